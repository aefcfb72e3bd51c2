using System;
using System.Collections.Generic;
using System.Diagnostics;

using DravoVanSoftware.Common.Data.Fitness;
using DravoVanSoftware.SportTracks.OnlineSyncPlugin.Service;

namespace DravoVanSoftware.SportTracks.OnlineSyncPlugin.Sync
{
	/// <summary>
	/// State shared by the operations of one worker run. Account and dates are read from the
	/// Synchronizer on each access; the maps from remote ids to the logbook's activities and
	/// equipment are built on first use and grow as the operations add items.
	/// </summary>
	class WorkerContext
	{
		#region Members
		private Synchronizer synchronizer;
		private SyncWorker worker;
		private IDictionary<long, IActivity> activities;
		private IDictionary<long, IEquipmentItem> equipment;
		#endregion

		#region Constructor
		public WorkerContext(Synchronizer synchronizer, SyncWorker worker)
		{
			this.synchronizer = synchronizer;
			this.worker = worker;
		}
		#endregion

		#region Sign-in
		/// <summary>
		/// Signs in again with the e-mail and password stored for the logbook, so the run has a
		/// fresh session (the session itself is never saved). A refused sign-in or a read-only
		/// account tells the user (Synchronizer.LoginFailedReadOnly) and returns false, as does a
		/// service that cannot be reached (its message becomes the error text). False ends the run.
		/// </summary>
		public bool TryServiceLogin()
		{
			string email = synchronizer.UserEmail;
			string password = synchronizer.UserPassword;
			if (email.Length == 0 || password.Length == 0)
				return false;

			RemoteService.LoginInfo loginInfo;
			try
			{
				loginInfo = Synchronizer.Signin(email, password);
			}
			catch (Exception e)
			{
				Trace.WriteLine(e.ToString());
				synchronizer.ErrorText = e.Message;
				return false;
			}

			if (loginInfo == null)
			{
				synchronizer.ErrorText = ResourceLookup.UI_Text_IncorrectUsernamePassword;
				synchronizer.LoginFailedReadOnly();
				return false;
			}

			// Login builds its SyncInfo from the logbook's saved data; saving first keeps the
			// deletions recorded since the last save.
			synchronizer.LastSyncDate = synchronizer.LastSyncDate;
			synchronizer.Login(loginInfo);
			if (loginInfo.ReadOnly)
			{
				synchronizer.LoginFailedReadOnly();
				return false;
			}
			return true;
		}
		#endregion

		#region Properties
		public int LoadedVersion
		{
			get { return worker.LoadedVersion; }
		}

		public ILogbook Logbook
		{
			get { return synchronizer.Logbook; }
		}

		public RemoteService.LoginCookie LoginCookie
		{
			get { return synchronizer.LoginCookie; }
		}

		public DateTime? LastSyncDate
		{
			get { return synchronizer.LastSyncDate; }
		}

		public DateTime? LastGearSyncDate
		{
			get { return synchronizer.LastGearSyncDate; }
		}

		public bool Canceled
		{
			get { return worker.Canceled; }
		}
		#endregion

		#region Activities
		/// <summary>
		/// The logbook's activity with this remote id, or null.
		/// </summary>
		public IActivity GetExistingActivity(long nid)
		{
			lock (this)
			{
				IActivity activity;
				ActivityMap().TryGetValue(nid, out activity);
				return activity;
			}
		}

		/// <summary>
		/// True when an activity of the logbook starts within the same second (UTC).
		/// </summary>
		public bool HasActivitySameStartTime(DateTime startTime)
		{
			ILogbook logbook = Logbook;
			if (logbook == null)
				return false;
			foreach (IActivity activity in new List<IActivity>(logbook.Activities))
			{
				if (Math.Abs((activity.StartTime.ToUniversalTime() - startTime.ToUniversalTime()).TotalSeconds) < 1)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Binds a remote id to an activity. False when the id is already bound to another one.
		/// </summary>
		public bool AddExistingActivity(long nid, IActivity activity)
		{
			lock (this)
			{
				IDictionary<long, IActivity> map = ActivityMap();
				IActivity bound;
				if (map.TryGetValue(nid, out bound) && bound != activity)
					return false;
				map[nid] = activity;
				return true;
			}
		}

		public IList<long> GetDeletedActivitiesList()
		{
			return synchronizer.GetDeletedActivitiesList();
		}

		public void RemoveDeletedActivity(long nid)
		{
			synchronizer.RemoveDeletedActivity(nid);
		}

		private IDictionary<long, IActivity> ActivityMap()
		{
			if (activities == null)
			{
				activities = new Dictionary<long, IActivity>();
				if (Logbook != null)
				{
					foreach (IActivity activity in new List<IActivity>(Logbook.Activities))
					{
						long id = new ActivitySyncInfo(activity).RemoteId;
						// Negative ids mark a clash and are not bound; the first holder of an id keeps it.
						if (id > 0 && !activities.ContainsKey(id))
							activities.Add(id, activity);
					}
				}
			}
			return activities;
		}
		#endregion

		#region Equipment
		/// <summary>
		/// The logbook's item with this remote id, else the one whose ReferenceId is guid (an
		/// item this logbook uploaded), else null.
		/// </summary>
		public IEquipmentItem GetExistingEquipment(long id, string guid)
		{
			lock (this)
			{
				IEquipmentItem item;
				if (EquipmentMap().TryGetValue(id, out item))
					return item;
			}
			if (guid != null && guid.Length > 0 && Logbook != null)
			{
				foreach (IEquipmentItem candidate in new List<IEquipmentItem>(Logbook.Equipment))
				{
					if (candidate.ReferenceId == guid)
						return candidate;
				}
			}
			return null;
		}

		/// <summary>
		/// Binds a remote id to an item. False when the id is already bound to another one.
		/// </summary>
		public bool AddExistingEquipment(long id, IEquipmentItem item)
		{
			lock (this)
			{
				IDictionary<long, IEquipmentItem> map = EquipmentMap();
				IEquipmentItem bound;
				if (map.TryGetValue(id, out bound) && bound != item)
					return false;
				map[id] = item;
				return true;
			}
		}

		public IList<long> GetDeletedEquipmentList()
		{
			return synchronizer.GetDeletedEquipmentList();
		}

		public void RemoveDeletedEquipment(long id)
		{
			synchronizer.RemoveDeletedEquipment(id);
		}

		private IDictionary<long, IEquipmentItem> EquipmentMap()
		{
			if (equipment == null)
			{
				equipment = new Dictionary<long, IEquipmentItem>();
				if (Logbook != null)
				{
					foreach (IEquipmentItem item in new List<IEquipmentItem>(Logbook.Equipment))
					{
						long id = new EquipmentSyncInfo(item).RemoteId;
						if (id > 0 && !equipment.ContainsKey(id))
							equipment.Add(id, item);
					}
				}
			}
			return equipment;
		}
		#endregion
	}
}
