/*
 * Defines a sync operation as a single parameterless Do action.
 */
namespace DravoVanSoftware.SportTracks.OnlineSyncPlugin.Sync
{
    interface ISyncOperation
    {
        void Do();
    }
}
