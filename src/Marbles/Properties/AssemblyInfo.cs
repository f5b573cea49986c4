using System.Runtime.CompilerServices;

// Stage and MyPanel are internal; the tests drive them directly.
[assembly: InternalsVisibleTo("Marbles.Tests")]
