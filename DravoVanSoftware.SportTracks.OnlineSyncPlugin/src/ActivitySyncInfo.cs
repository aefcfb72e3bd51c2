/*
 * Wraps an activity for sync tracking: the constructor hands the activity to ItemSyncInfo and then
 * calls Load, so members such as RemoteId are ready once construction returns.
 */
using DravoVanSoftware.Common.Data;
using DravoVanSoftware.Common.Data.Fitness;
using DravoVanSoftware.Common.Data.GPS;
using DravoVanSoftware.SportTracks.OnlineSyncPlugin.Service;

namespace DravoVanSoftware.SportTracks.OnlineSyncPlugin
{
	class ActivitySyncInfo : ItemSyncInfo
	{
		public ActivitySyncInfo(IActivity activity) : base(activity)
		{
			Load();
		}
	}
}
