/*
 * Queues pull and push sync operations and runs them one at a time on a thread-pool thread,
 * sharing one WorkerContext per run. SyncPull and SyncPush add at most one pending operation of
 * each kind under a lock on this instance. The call that finds the worker idle also creates the
 * context and starts DoSync. DoSync logs in to the service, then drains the list until it is empty
 * or canceled, and raises IsWorking changes as it starts and finishes. Login copies account
 * details onto the logbook's athlete.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading;

using DravoVanSoftware.Common.Data;
using DravoVanSoftware.Common.Data.Fitness;
using static DravoVanSoftware.SportTracks.OnlineSyncPlugin.Service.RemoteService;

namespace DravoVanSoftware.SportTracks.OnlineSyncPlugin.Sync
{
    class SyncWorker
    {
        /// <summary>
        /// Pending operations, read and changed only under lock(this); the first element runs next.
        /// </summary>
        private IList<ISyncOperation> operations = new List<ISyncOperation>();
        private WorkerContext workerContext;
        private bool canceled;
        /// <summary>
        /// Starts at -1; this class only stores the value for callers.
        /// </summary>
        private int loadedVersion = -1;

        public SyncWorker()
        {
        }

        public int LoadedVersion
        {
            get
            {
                return loadedVersion;
            }
            set
            {
                loadedVersion = value;
            }
        }

        public void Login(LoginInfo loginInfo)
        {
            SyncAthleteInfo(loginInfo);
        }

        public void SyncPull()
        {
            lock (this)
            {
                if (!Synchronizer.Instance.CanStartSync) return;

                // A pull that is already running has been removed from the list, so another pull
                // can still be queued behind it.
                foreach (ISyncOperation operation in operations)
                {
                    if (operation is PullOperation) return;
                }

                // IsWorking is read before adding, so only a call that finds the worker idle
                // queues DoSync; calls made during a run append to the list the running loop
                // drains.
                bool wasWorking = IsWorking;
                if (!wasWorking)
                {
                    workerContext = new WorkerContext(Synchronizer.Instance, this);
                }

                operations.Add(new PullOperation(workerContext));
                if (!wasWorking)
                {
                    ThreadPool.QueueUserWorkItem(new WaitCallback(DoSync));
                }
            }
        }

        public void SyncPush()
        {
            lock (this)
            {
                if (!Synchronizer.Instance.CanStartSync) return;

                foreach (ISyncOperation operation in operations)
                {
                    if (operation is PushOperation) return;
                }
                
                bool wasWorking = IsWorking;
                if (!wasWorking)
                {
                    workerContext = new WorkerContext(Synchronizer.Instance, this);
                }

                operations.Add(new PushOperation(workerContext));
                if (!wasWorking)
                {
                    ThreadPool.QueueUserWorkItem(new WaitCallback(DoSync));
                }
            }
        }

        public bool IsWorking
        {
            get { return workerContext != null; }
        }

        /// <summary>
        /// Only sets a flag: the current operation finishes, and DoSync checks the flag before
        /// fetching the next one.
        /// </summary>
        public void StopWorking()
        {
            canceled = true;
        }

        public bool Canceled
        {
            get { return canceled; }
        }


        private event PropertyChangedEventHandler propertyChangedEvent;

        public event PropertyChangedEventHandler PropertyChanged
        {
            // Synchronized locks on the instance, the same lock that lock(this) takes elsewhere in
            // this class.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { propertyChangedEvent += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { propertyChangedEvent -= value; }
        }

        private void OnPropertyChanged(string propertyName)
        {
            if (propertyChangedEvent != null)
            {
                propertyChangedEvent(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private void DoSync(object state)
        {
            canceled = false;
            OnPropertyChanged("IsWorking");

            // On a failed login every queued operation is dropped and the worker goes idle, so the
            // next SyncPull or SyncPush starts a new run with a fresh context.
            if (!workerContext.TryServiceLogin())
            {
                Synchronizer.Instance.SyncProgress = float.NaN;
                Synchronizer.Instance.TaskText = "";

                lock (this)
                {
                    workerContext = null;
                    operations.Clear();
                }
                OnPropertyChanged("IsWorking");
                return;
            }

            while (true)
            {
                // Fetch next operation from list
                ISyncOperation operation = null;
                lock (this)
                {
                    // Once canceled, the loop stops and the remaining operations, bound to this
                    // run's context, are dropped with it.
                    if (operations.Count > 0 && !canceled)
                    {
                        // Operations run in the order queued; a pull queued before a push runs
                        // first.
                        operation = operations[0];
                        operations.RemoveAt(0);
                    }

                    if (operation == null)
                    {
                        // Going idle under the same lock as the enqueue means a concurrent
                        // SyncPull or SyncPush sees IsWorking false and starts a new DoSync rather
                        // than appending to a list nobody drains.
                        workerContext = null;
                        operations.Clear();
                        OnPropertyChanged("IsWorking");
                        break;
                    }
                }

                // Perform operation
                try
                {
                    // An exception stops only its own operation; the loop goes on, and the error
                    // text is cleared before each operation.
                    Synchronizer.Instance.ErrorText = "";
                    operation.Do();
                }
                catch (System.Exception ex)
                {
                    Synchronizer.Instance.ErrorText = ex.Message;
                    Trace.WriteLine(ex.ToString());
                    Logger.GetLogger(GetType()).Error(ex);
                }
                finally
                {
                    // Progress and task text are reset after every operation, whether it completed
                    // or threw.
                    Synchronizer.Instance.SyncProgress = float.NaN;
                    Synchronizer.Instance.TaskText = "";
                }
            }
        }

        private void SyncAthleteInfo(LoginInfo login)
        {
            ILogbook logbook = Synchronizer.Instance.Logbook;
            if (logbook == null) return;

            logbook.Athlete.Name = login.Username;
            // A non-empty full name replaces the username; with username "runner1" and an empty
            // full name the name stays "runner1".
            if (login.FullName.Length > 0) logbook.Athlete.Name = login.FullName;

            // MinValue and Unknown mark missing values and leave the athlete's existing fields
            // unchanged.
            if (login.DateOfBirth != System.DateTime.MinValue) logbook.Athlete.DateOfBirth = login.DateOfBirth;
            if (login.Sex != AthleteSex.Unknown) logbook.Athlete.Sex = login.Sex;
        }
    }
}
