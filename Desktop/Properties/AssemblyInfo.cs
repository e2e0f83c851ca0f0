using System.Runtime.CompilerServices;

// The tests drive the program's internal services and views.
[assembly: InternalsVisibleTo("Desktop.Tests")]
