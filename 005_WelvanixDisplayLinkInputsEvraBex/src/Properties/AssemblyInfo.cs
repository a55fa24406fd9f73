using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("DisplayLink.Tests")]
