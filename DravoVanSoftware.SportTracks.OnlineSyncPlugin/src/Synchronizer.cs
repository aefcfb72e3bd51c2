using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DravoVanSoftware.Common.Data.Fitness;
using DravoVanSoftware.Common.Visuals.Fitness;
using DravoVanSoftware.SportTracks.OnlineSyncPlugin.Service;
using DravoVanSoftware.SportTracks.OnlineSyncPlugin.Sync;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;
namespace DravoVanSoftware.SportTracks.OnlineSyncPlugin
{
    /// <summary>
    /// Single owner of sync state: the open logbook, its SyncInfo and the SyncWorker. Listeners get
    /// PropertyChanged with "SyncInfo" for state changes and "SyncWorker" for worker changes.
    /// </summary>
    class Synchronizer
    {
        /// <summary>
        /// The one and only Synchronizer object
        /// </summary>
        private static Synchronizer instance;
        /// <summary>
        /// Synchronizer singleton property
        /// </summary>
        public static Synchronizer Instance
        {
            get
            {
                // Created lazily on first read. The constructor is private, so this is the only
                // instance.
                if (instance == null)
                    instance = new Synchronizer();
                return instance;
            }
        }

        /// <summary>
        /// Handle for the sporttracks application object
        /// </summary>
        private IApplication application;
        /// <summary>
        /// Application property
        /// </summary>
        public IApplication Application
        {
            set
            {
                // Unhooks the previous application first. Only a licensed application is listened
                // to and has its logbook adopted; otherwise the current logbook is kept.
                if (this.application != null)
                    ((INotifyPropertyChanged)this.application).PropertyChanged -= new PropertyChangedEventHandler(OnApplicationPropertyChanged);
                this.application = value;
                // If there's an application object, change over to listen for logbook changes
                if (this.application != null && this.application.IsLicensed)
                {
                    ((INotifyPropertyChanged)this.application).PropertyChanged += new PropertyChangedEventHandler(OnApplicationPropertyChanged);
                    Logbook = this.application.Logbook;
                }
            }
        }

        /// <summary>
        /// Async worker thread
        /// </summary>
        private SyncWorker syncWorker = new SyncWorker();

        /// <summary>
        /// Change the internal savable version of the logbook
        /// </summary>
        public int LoadedVersion
        {
            set { syncWorker.LoadedVersion = value; }
        }

        /// <summary>
        /// Synchronizer modes
        /// </summary>
        public enum SyncMode { NoCredentials, Active, Inactive };

        /// <summary>
        /// Current synchronization mode
        /// </summary>
        public SyncMode Mode
        {
            get
            {
                // Order matters. A missing logbook wins over any SyncInfo, because SyncInfo is not
                // cleared when the logbook becomes null. Read-only access counts as Inactive even
                // when a cookie exists.
                if (logbook == null)
                    return SyncMode.NoCredentials;
                if (syncInfo == null)
                    return SyncMode.NoCredentials;
                else if (syncInfo.ReadOnlyAccess || syncInfo.LoginCookie == null)
                    return SyncMode.Inactive;
                else
                    return SyncMode.Active;
            }
        }

        /// <summary>
        /// Obtain login information for the supplied email and password
        /// </summary>
        /// <param name="email"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public static RemoteService.LoginInfo Signin(string email, string password)
        {
            RemoteService.SystemConnect();
            return RemoteService.UserLogin(email, password);
        }

        /// <summary>
        /// Sign in/setup with the supplied login info
        /// </summary>
        /// <param name="loginInfo"></param>
        public void Login(RemoteService.LoginInfo loginInfo)
        {
            // A null loginInfo or no open logbook drops SyncInfo, so Mode becomes NoCredentials.
            // The worker receives loginInfo either way.
            syncInfo = (logbook != null && loginInfo != null) ? new SyncInfo(logbook, loginInfo) : null;
            syncWorker.Login(loginInfo);
            RefreshSyncStatus();
        }

        /// <summary>
        /// Sign out
        /// </summary>
        public void Logout()
        {
            if (syncInfo != null)
                syncInfo.Logout();
            RefreshSyncStatus();
        }

        /// <summary>
        /// Queue a sync pull
        /// </summary>
        public void QueueSyncPull()
        {
            // Queue a sync pull
            syncWorker.SyncPull();
        }

        /// <summary>
        /// Get/set the date of the last successful sync
        /// </summary>
        public DateTime? LastSyncDate
        {
            get
            {
                return (syncInfo == null) ? null : syncInfo.LastSyncDate;
            }
            set
            {
                // Ignored when there is no SyncInfo. Otherwise every change is saved at once.
                if (syncInfo == null)
                    return;
                syncInfo.LastSyncDate = value;
                RefreshSyncStatus();
            }
        }

        /// <summary>
        /// Get/set the date of the last successful equipment sync
        /// </summary>
        public DateTime? LastGearSyncDate
        {
            get
            {
                return (syncInfo == null) ? null : syncInfo.LastGearSyncDate;
            }
            set
            {
                if (syncInfo == null)
                    return;
                syncInfo.LastGearSyncDate = value;
                RefreshSyncStatus();
            }
        }

        /// <summary>
        /// Get/set current synchronization task
        /// </summary>
        public string TaskText
        {
            get
            {
                return (syncInfo == null) ? "" : syncInfo.TaskText;
            }
            set
            {
                // Precondition: a SyncInfo must exist, since unlike the date setters there is no
                // null check. This notifies without saving, so task text is not persisted.
                syncInfo.TaskText = value;
                OnPropertyChanged("SyncInfo");
            }
        }

        /// <summary>
        /// Handle for the current sync progress status
        /// </summary>
        public float SyncProgress
        {
            get
            {
                // NaN means there is no SyncInfo. Test with float.IsNaN, since NaN never equals
                // itself.
                return syncInfo == null ? float.NaN : syncInfo.Progress;
            }
            set
            {
                // Same precondition as TaskText, and the value is not saved.
                syncInfo.Progress = value;
                OnPropertyChanged("SyncInfo");
            }
        }

        /// <summary>
        /// Handle for the current sync error status
        /// </summary>
        public string ErrorText
        {
            get
            {
                return (syncInfo == null) ? "" : syncInfo.ErrorText;
            }
            set
            {
                // Same precondition. Unlike TaskText and SyncProgress, errors go through
                // RefreshSyncStatus and are saved.
                syncInfo.ErrorText = value;
                RefreshSyncStatus();
            }
        }

        /// <summary>
        /// Return the current user's profile photo URL
        /// </summary>
        public string UserProfilePhotoUrl
        {
            get
            {
                return syncInfo == null ? null : syncInfo.ProfilePhotoUrl;
            }
        }


        /// <summary>
        /// Return the current login email
        /// </summary>
        public string UserEmail
        {
            get {
                return syncInfo == null ? "" : syncInfo.Email;
            }
        }

        /// <summary>
        /// Return the current login display name
        /// </summary>
        public string UserDisplayName
        {
            get
            {
                return syncInfo == null ? "" : syncInfo.DisplayName;
            }
        }

        /// <summary>
        /// Return the current login password
        /// </summary>
        public string UserPassword
        {
            get
            {
                return syncInfo == null ? "" : syncInfo.Password;
            }
        }

        /// <summary>
        /// Return the last sync date
        /// </summary>
        public string LastSyncDateText
        {
            get
            {
                return syncInfo == null ? ResourceLookup.UI_Text_LastSyncNever : syncInfo.LastSyncDateText;
            }
        }

        /// <summary>
        /// Return default privacy
        /// </summary>
        public RemoteService.Privacy DefaultPrivacy
        {
            get
            {
                return syncInfo == null ? RemoteService.Privacy.Default : syncInfo.DefaultPrivacy;
            }
        }

        /// <summary>
        /// Return flag indicating whether sync can start
        /// </summary>
        public bool CanStartSync
        {
            get
            {
                // Stricter than Mode: Active only needs a cookie, while starting a sync also needs
                // SignedIn.
                return syncInfo != null && !syncInfo.ReadOnlyAccess && syncInfo.SignedIn;
            }
        }

        /// <summary>
        /// Handle to the login cookie in use
        /// </summary>
        public RemoteService.LoginCookie LoginCookie
        {
            get
            {
                // Read-only access hides any stored cookie from callers.
                if (syncInfo == null)
                    return null;
                else if (syncInfo.ReadOnlyAccess)
                    return null;
                else
                    return syncInfo.LoginCookie;
            }
        }

        /// <summary>
        /// Return the NIDs of activities deleted since our last successful sync
        /// </summary>
        /// <returns></returns>
        public IList<long> GetDeletedActivitiesList()
        {
            // Returns a new empty list rather than null, so callers can iterate without checks.
            // Read-only users never get deletions to push.
            if (syncInfo == null 
                || syncInfo.ReadOnlyAccess) // Don't update deleted activities if we're read-only for this user
                return new List<long>();
            return syncInfo.GetDeletedActivitiesList();
        }

        /// <summary>
        /// Remove an entry from the deleted activities list
        /// </summary>
        /// <param name="nid"></param>
        public void RemoveDeletedActivity(long nid)
        {
            if (syncInfo == null || syncInfo.ReadOnlyAccess)
                return;
            // Each removal is saved immediately rather than at the end of a sync.
            syncInfo.RemoveDeletedActivity(nid);
            RefreshSyncStatus();
        }

        /// <summary>
        /// Return the ids of equipment items deleted since our last successful sync
        /// </summary>
        /// <returns></returns>
        public IList<long> GetDeletedEquipmentList()
        {
            if (syncInfo == null
                || syncInfo.ReadOnlyAccess) // Don't update if we're read-only for this user
                return new List<long>();
            return syncInfo.GetDeletedEquipmentList();
        }

        /// <summary>
        /// Remove an entry from the deleted equipment list
        /// </summary>
        /// <param name="id"></param>
        public void RemoveDeletedEquipment(long id)
        {
            if (syncInfo == null || syncInfo.ReadOnlyAccess)
                return;
            syncInfo.RemoveDeletedEquipment(id);
            RefreshSyncStatus();
        }

        /// <summary>
        /// Returns  true if the worker thread is busy doing something
        /// </summary>
        public bool IsWorking { get { return this.syncWorker.IsWorking; } }

        /// <summary>
        /// Stop the worker thread as soon as possible
        /// </summary>
        public void StopWorking()
        {
            this.syncWorker.StopWorking();
        }

        /// <summary>
        /// Returns true if the worker thread was canceled
        /// </summary>
        public bool WorkerCanceled { get { return this.syncWorker.Canceled; } }

        /// <summary>
        /// Notify user that we couldn't log in for some reason
        /// </summary>
        public void LoginFailedReadOnly()
        {
            if (this.application == null)
                return;
            // The dialog is marshalled to the main window. Without a usable window there is no
            // warning and no date update.
            if (this.application.MainWindow.IsDisposed || this.application.MainWindow.Disposing)
                return;
            if (this.syncInfo == null)
                return;

            // Notify the user about auth issues about once per week
            DateTime nowTime = DateTime.Now;
            // At most one warning per 7 days of local time. If the user was warned on a Monday at
            // 10:00, the next warning is due from the following Monday at 10:00. The date is saved
            // before the dialog is queued, so it counts even if the dialog never appears.
            if (this.syncInfo.LastSubscriptionExpiredWarningDate == null
                || this.syncInfo.LastSubscriptionExpiredWarningDate.Value.AddDays(7.0) <= nowTime)
            {
                this.syncInfo.LastSubscriptionExpiredWarningDate = nowTime;
                this.syncInfo.Save();
                this.application.MainWindow.BeginInvoke((MethodInvoker)delegate()
                {
                    NotifySubscriptionExpired();
                });
            }
        }

        #region Notifications

        /// <summary>
        /// Notify the user that their account is bad
        /// </summary>
        private void NotifySubscriptionExpired()
        {
            SubscriptionExpiredDialog sdDialog = new SubscriptionExpiredDialog();
            sdDialog.ThemeChanged(this.application.VisualTheme);
            sdDialog.ShowDialog();
        }

        private PropertyChangedEventHandler propertyChanged;
        public event PropertyChangedEventHandler PropertyChanged
        {
            // Synchronized on an instance accessor locks this object, which serialises subscribe
            // and unsubscribe.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                propertyChanged += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { propertyChanged -= value; }
        }


        /// <summary>
        /// Raised on the thread that made the change. Handlers that touch controls must marshal to
        /// the UI thread themselves.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (this.propertyChanged != null)
                this.propertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        private void OnSyncWorkerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged("SyncWorker");
        }

        /// <summary>
        /// Called when application properties have changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnApplicationPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a logbook switch is acted on; other application properties are ignored.
            if (e.PropertyName == "Logbook" && application != null)
                this.Logbook = application.Logbook;
        }

        /// <summary>
        /// Saves first, then notifies even when there is no SyncInfo, so listeners also see the
        /// signed-out state.
        /// </summary>
        private void RefreshSyncStatus()
        {
            if (this.syncInfo != null)
                this.syncInfo.Save();
            this.OnPropertyChanged("SyncInfo");
        }

        private Synchronizer()
        {
            // This subscription lasts for the life of the singleton and is never removed.
            syncWorker.PropertyChanged += new PropertyChangedEventHandler(this.OnSyncWorkerPropertyChanged);
        }

        /// <summary>
        /// Logbook that's being synchronized
        /// </summary>
        private ILogbook logbook;
        /// <summary>
        /// Sync logbook property
        /// </summary>
        internal ILogbook Logbook
        {
            get { return this.logbook; }
            set
            {
                // Handlers are detached before the worker is stopped, so the outgoing logbook no
                // longer feeds deletions or pushes into the sync state.
                if (this.logbook != null)
                {
                    logbook.BeforeSave -= new EventHandler(this.OnLogbookBeforeSave);
                    logbook.Activities.CollectionChanged -= new DravoVanSoftware.Common.Data.NotifyCollectionChangedEventHandler<DravoVanSoftware.Common.Data.Fitness.IActivity>(this.OnLogbookActivitiesCollectionChanged);
                    logbook.Equipment.CollectionChanged -= new DravoVanSoftware.Common.Data.NotifyCollectionChangedEventHandler<DravoVanSoftware.Common.Data.Fitness.IEquipmentItem>(this.OnLogbookEquipmentCollectionChanged);

                    // Shutdown worker context
                    this.StopWorking();
                    // Wait for the worker to finish
                    if (this.syncWorker.IsWorking)
                        Thread.CurrentThread.Join(500);
                    // Blocks the caller until the worker stops: one 500 ms wait, then 2 s waits
                    // with no upper limit. Join on the current thread never completes, so it acts
                    // as a timed wait.
                    while (this.syncWorker.IsWorking)
                        Thread.CurrentThread.Join(2000); // Wait indefinitely
                }
                this.logbook = value;
                // A null logbook leaves the old SyncInfo in place. Mode still reports
                // NoCredentials because it checks logbook first.
                if (this.logbook == null)
                {
                    OnPropertyChanged("SyncInfo");
                    return;
                }
                // Order: hook events, load this logbook's SyncInfo, save and notify, then queue
                // the opening pull last.
                logbook.Activities.CollectionChanged += new DravoVanSoftware.Common.Data.NotifyCollectionChangedEventHandler<DravoVanSoftware.Common.Data.Fitness.IActivity>(this.OnLogbookActivitiesCollectionChanged);
                logbook.Equipment.CollectionChanged += new DravoVanSoftware.Common.Data.NotifyCollectionChangedEventHandler<DravoVanSoftware.Common.Data.Fitness.IEquipmentItem>(this.OnLogbookEquipmentCollectionChanged);
                logbook.BeforeSave += new EventHandler(this.OnLogbookBeforeSave);
                syncInfo = SyncInfo.Load(logbook);
                RefreshSyncStatus();
                LogbookOpenSync();
            }
        }

        private void OnLogbookBeforeSave(object sender, EventArgs e)
        {
            // Every save triggers a push first and can hold up the save; see LogbookCloseSync.
            this.LogbookCloseSync();
        }

        private void OnLogbookActivitiesCollectionChanged(object sender, DravoVanSoftware.Common.Data.NotifyCollectionChangedEventArgs<IActivity> e)
        {
            switch (e.Action)
            {
                case DravoVanSoftware.Common.Data.NotifyCollectionChangedAction.Remove:
                    // Only removals are recorded as deletions; additions and edits are ignored.
                    // With no SyncInfo, a removal is not recorded at all.
                    if (this.syncInfo != null)
                        this.syncInfo.AddDeleted(e.OldItems);
                    break;
            }
        }

        private void OnLogbookEquipmentCollectionChanged(object sender, DravoVanSoftware.Common.Data.NotifyCollectionChangedEventArgs<IEquipmentItem> e)
        {
            switch (e.Action)
            {
                case DravoVanSoftware.Common.Data.NotifyCollectionChangedAction.Remove:
                    // Same rule as for activities: only removals are recorded, and only while a
                    // SyncInfo exists.
                    if (this.syncInfo != null)
                        this.syncInfo.AddDeleted(e.OldItems);
                    break;
            }
        }

        /// <summary>
        /// Sign-in info for the current logbook
        /// </summary>
        private SyncInfo syncInfo;

        /// <summary>
        /// The logbook has been opened, do any necessary synchronization
        /// </summary>
        private void LogbookOpenSync()
        {
            // Queue a sync pull
            syncWorker.SyncPull();
            OnPropertyChanged("SyncInfo");
        }

        /// <summary>
        /// The logbook is going to be closed, do any necessary synchronization
        /// </summary>
        private void LogbookCloseSync()
        {
            // Queue a sync push
            syncWorker.SyncPush();
            // The save waits up to 500 ms for the push. If the worker is still busy, a modal
            // progress dialog keeps the save waiting until the dialog is closed.
            OnPropertyChanged("SyncInfo");

            // Wait a bit for the sync worker to finish
            if (this.syncWorker.IsWorking)
                Thread.CurrentThread.Join(500);
            // If it's still working, pop up the cloud sync dialog
            if (this.syncWorker.IsWorking)
            {
                SyncProgressDialog syncDialog = new SyncProgressDialog();
                syncDialog.ThemeChanged(Plugin.Instance.Application.VisualTheme);
                syncDialog.ShowDialog();
            }
        }
    }
}
