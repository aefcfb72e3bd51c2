using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: AssemblyTitle("DravoVanSoftware.SportTracks.OnlineSyncPlugin")]
[assembly: AssemblyVersion("1.0.0.0")]
// The tests drive the sync classes (internal) directly, behind the licence check.
[assembly: InternalsVisibleTo("DravoVanSoftware.SportTracks.OnlineSyncPlugin.Tests")]
