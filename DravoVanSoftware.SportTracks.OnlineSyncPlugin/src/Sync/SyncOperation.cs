/*
 * Base class for sync steps. Each step reads and updates one shared WorkerContext through these
 * forwarding members: the logbook, login cookie, loaded version, last sync dates, lookups of known
 * activities and equipment by remote id, deletion lists and the cancel flag.
 */
using System;
using System.Collections.Generic;
using DravoVanSoftware.Common.Data.Fitness;
using DravoVanSoftware.Common.Data.GPS;
using DravoVanSoftware.Common.Data;
using Lib = DravoVanSoftware.Common.Data;
using DravoVanSoftware.SportTracks.OnlineSyncPlugin.Service;

namespace DravoVanSoftware.SportTracks.OnlineSyncPlugin.Sync
{
	class SyncOperation
	{
		private WorkerContext context;

		/// <summary>
		/// The context is held, not copied, so every member reads the context's state at the moment
		/// it is called.
		/// </summary>
		public SyncOperation(WorkerContext context)
		{
			this.context = context;
		}

		protected int LoadedVersion { get { return context.LoadedVersion; } }
		protected ILogbook Logbook { get { return context.Logbook; } }
		protected RemoteService.LoginCookie LoginCookie { get { return context.LoginCookie; } }
		protected DateTime? LastSyncDate { get { return context.LastSyncDate; } }
		protected DateTime? LastGearSyncDate { get { return context.LastGearSyncDate; } }

		protected IActivity GetExistingActivity(long nid) { return context.GetExistingActivity(nid); }
		protected bool HasActivitySameStartTime(DateTime startTime) { return context.HasActivitySameStartTime(startTime); }
		protected bool AddExistingActivity(long nid, IActivity activity) { return context.AddExistingActivity(nid, activity); }
		protected IList<long> GetDeletedActivitiesList() { return context.GetDeletedActivitiesList(); }
		public void RemoveDeletedActivity(long nid) { context.RemoveDeletedActivity(nid); }

		/// <summary>
		/// Equipment is looked up by both a numeric id and a guid string, unlike activities, which
		/// use only a numeric id.
		/// </summary>
		protected IEquipmentItem GetExistingEquipment(long id, string guid) { return context.GetExistingEquipment(id, guid); }
		protected bool AddExistingEquipment(long id, IEquipmentItem item) { return context.AddExistingEquipment(id, item); }
		protected IList<long> GetDeletedEquipmentList() { return context.GetDeletedEquipmentList(); }
		public void RemoveDeletedEquipment(long id) { context.RemoveDeletedEquipment(id); }

		/// <summary>
		/// Read through on each access, so long-running steps can poll it to stop early.
		/// </summary>
		public bool Canceled { get { return context.Canceled; } }
	}
}
