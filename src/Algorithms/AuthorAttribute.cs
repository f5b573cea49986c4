/*
 * Marks classes or methods with an author name, repeatably; the constructor keeps no value.
 */
using System;

namespace Algorithms
{
    [System.AttributeUsage(System.AttributeTargets.Method |
                   System.AttributeTargets.Class,
                   AllowMultiple = true)]  
    class AuthorAttribute : System.Attribute
    {
        public AuthorAttribute(string authorName) { }
    }
}
