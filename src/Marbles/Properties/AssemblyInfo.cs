using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: AssemblyTitle("Marbles")]
[assembly: AssemblyVersion("1.0.0.0")]
// Stage and MyPanel are internal; the tests drive them directly.
[assembly: InternalsVisibleTo("Marbles.Tests")]
