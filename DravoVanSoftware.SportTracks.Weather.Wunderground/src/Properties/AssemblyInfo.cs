using System.Runtime.CompilerServices;

// The tests reach the page and cache classes directly.
[assembly: InternalsVisibleTo("DravoVanSoftware.SportTracks.Weather.Wunderground.Tests")]
