using System.Runtime.CompilerServices;

// The tests reach the service, the dialogs and the field texts, which are internal.
[assembly: InternalsVisibleTo("DravoVanSoftware.SportTracks.Sharing.TwitterPlugin.Tests")]
