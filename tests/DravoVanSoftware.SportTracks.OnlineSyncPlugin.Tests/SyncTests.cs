using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using DravoVanSoftware.Common.Data.Fitness;
using DravoVanSoftware.SportTracks.Host;
using DravoVanSoftware.SportTracks.OnlineSyncPlugin.Service;
using DravoVanSoftware.Stubs.Servers;
using Xunit;

namespace DravoVanSoftware.SportTracks.OnlineSyncPlugin.Tests
{
    /// <summary>
    /// The jobs of the sync, through the Synchronizer against the stand-in: saving a logbook pushes
    /// it, a pull brings the account's changes into another logbook.
    /// </summary>
    public class SyncTests : SyncService
    {
        /// <summary>
        /// A fixed UTC start that the activity dates count from, so a run gives the same dates on
        /// any day.
        /// </summary>
        private static readonly DateTime Monday = new DateTime(2024, 5, 6, 7, 0, 0, DateTimeKind.Utc);

        private SyncHandler.Account Account
        {
            get { return Handler.FindAccount(Email); }
        }

        /// <summary>
        /// Two activities and a pair of shoes used on the first, in a logbook signed in and pushed.
        /// </summary>
        private Logbook PushedLogbook(out Activity first, out Activity second)
        {
            Logbook logbook = NewLogbook();
            // Every earlier push adds two activities to the shared account, so stepping a week per
            // stored activity gives this test start times that no earlier test used. For example,
            // with 4 stored activities the first start is Monday plus 28 days.
            first = AddActivity(logbook, Monday.AddDays(Account.Activities.Count * 7), "Intervals", 8000, 2400);
            second = AddActivity(logbook, first.StartTime.AddDays(1), "Long run", 21100, 7200);
            EquipmentItem shoes = (EquipmentItem)logbook.Equipment.Add();
            shoes.Brand = "Acme";
            // The ticks make the model unique, so a pull can tell this test's shoes from gear
            // pushed by earlier tests.
            shoes.Model = "Racer " + first.StartTime.Ticks;
            shoes.WeightKilograms = 0.25f;
            shoes.ExpectedLifeKilometers = 800;
            shoes.ActivitiesUsedWith.Add(first);
            SignIn(logbook);
            Push(logbook);
            return logbook;
        }

        /// <summary>
        /// Zero means the activity has no remote id, which these tests read as never uploaded.
        /// </summary>
        private static long RemoteId(IActivity activity)
        {
            return new ActivitySyncInfo(activity).RemoteId;
        }

        private SyncHandler.Item Stored(IActivity activity)
        {
            return Account.Activities.Find(delegate(SyncHandler.Item i) { return i.Id == RemoteId(activity); });
        }

        [Fact]
        public void PushUploadsActivitiesAndGear()
        {
            Activity first, second;
            Logbook logbook = PushedLogbook(out first, out second);
            Assert.Equal("", Synchronizer.Instance.ErrorText);
            Assert.Equal("Long run", (string)Stored(second).Data["name"]);
            Assert.Equal(21100.0, (double)Stored(second).Data["total_distance"]);
            Assert.Equal("Running", (string)Stored(first).Data["type"]);
            IEquipmentItem shoes = logbook.Equipment[0];
            SyncHandler.Item gear = Account.Gear.Find(delegate(SyncHandler.Item i) { return i.Id == new EquipmentSyncInfo(shoes).RemoteId; });
            Assert.Equal(shoes.ReferenceId, (string)gear.Data["guid"]);
            Assert.Equal(RemoteId(first), (long)gear.Data["activities"][0]);
        }

        [Fact]
        public void PullFillsAnEmptyLogbookPageByPage()
        {
            Activity first, second;
            Logbook pushed = PushedLogbook(out first, out second);
            // One item per page makes the pull fetch several pages. The SyncService constructor
            // sets the size back to 25 for the next test.
            RemoteService.FetchSize = 1;
            Logbook empty = NewLogbook();
            SignIn(empty);
            Pull();

            // The empty logbook ends up with every activity on the account, including those pushed
            // by earlier tests.
            Assert.Equal(Account.Activities.Count, empty.Activities.Count);
            IActivity copy = empty.Activities.First(delegate(IActivity a) { return a.StartTime == second.StartTime; });
            Assert.Equal("Long run", copy.Name);
            Assert.Equal(21100, copy.TotalDistanceMetersEntered);
            Assert.Equal(500, copy.TotalCalories, 1);
            Assert.Equal("Running", copy.Category.Name);
            IEquipmentItem shoes = empty.Equipment.First(delegate(IEquipmentItem e) { return e.Model == pushed.Equipment[0].Model; });
            Assert.Equal(0.25f, shoes.WeightKilograms);
            Assert.Equal(800, shoes.ExpectedLifeKilometers);
            Assert.Equal(first.StartTime, shoes.ActivitiesUsedWith.Single().StartTime);
        }

        [Fact]
        public void ChangeIsPushedAndReachesAnotherLogbook()
        {
            Activity first, second;
            Logbook pushed = PushedLogbook(out first, out second);
            Logbook other = NewLogbook();
            SignIn(other);
            Pull();

            SignIn(pushed);
            first.Name = "Hill intervals";
            // Sets the modified time a second past now, which is later than the earlier push.
            first.Metadata.Modified = DateTime.UtcNow.AddSeconds(1);
            Push(pushed);
            Assert.Equal("Hill intervals", (string)Stored(first).Data["name"]);
            Assert.NotEqual(Stored(first).Created, Stored(first).Changed);

            SignIn(other);
            Pull();
            Assert.Equal("Hill intervals", other.Activities.Single(delegate(IActivity a) { return a.StartTime == first.StartTime; }).Name);
        }

        [Fact]
        public void DeletionIsPushedAndReportedToALaterPull()
        {
            Activity first, second;
            Logbook pushed = PushedLogbook(out first, out second);
            long id = RemoteId(second);
            Logbook other = NewLogbook();
            SignIn(other);
            Pull();
            Assert.Contains(other.Activities, delegate(IActivity a) { return RemoteId(a) == id; });

            SignIn(pushed);
            // Signing in can start a job, and waiting here keeps the removals out of that run.
            WaitIdle();
            long gearId = new EquipmentSyncInfo(pushed.Equipment[0]).RemoteId;
            pushed.Activities.Remove(second);
            pushed.Equipment.RemoveAt(0);
            Push(pushed);
            Assert.DoesNotContain(Account.Activities, delegate(SyncHandler.Item i) { return i.Id == id; });
            Assert.DoesNotContain(Account.Gear, delegate(SyncHandler.Item i) { return i.Id == gearId; });
            // Once the push has sent the deletions, the Synchronizer has none left in its list.
            Assert.Empty(Synchronizer.Instance.GetDeletedActivitiesList());

            SignIn(other);
            Pull();
            Assert.DoesNotContain(other.Activities, delegate(IActivity a) { return RemoteId(a) == id; });
        }

        [Fact]
        public void RefusedSignInEndsTheRunAndKeepsLocalData()
        {
            // A wrong password gets no sign-in result at all.
            Assert.Null(Synchronizer.Signin(Email, "wrong"));

            Logbook logbook = NewLogbook();
            SignIn(logbook);
            Activity activity = AddActivity(logbook, Monday.AddYears(-1), "Offline", 1000, 600);
            Handler.FindAccount(Email).Password = "changed";
            try
            {
                Push(logbook);
            }
            finally
            {
                // The account is shared with the other tests, so the password is put back even if
                // the push throws.
                Handler.FindAccount(Email).Password = Password;
            }
            Assert.Equal(0, RemoteId(activity));
            // The timer in SyncService closed the dialog and recorded it as the only notice.
            Assert.IsType<SubscriptionExpiredDialog>(Notices.Single());
            Assert.Equal(ResourceLookup.UI_Text_IncorrectUsernamePassword, Synchronizer.Instance.ErrorText);

            // The refused run left nothing queued, so the next save pushes.
            Push(logbook);
            Assert.NotEqual(0, RemoteId(activity));
        }

        [Fact]
        public void StoppedRunLeavesNothingQueuedForTheNextSave()
        {
            Logbook logbook = NewLogbook();
            SignIn(logbook);
            WaitIdle();
            Activity activity = AddActivity(logbook, Monday.AddYears(-2), "Stopped", 1000, 600);

            // The run is stopped as it starts, once the save has queued a push behind the pull.
            ManualResetEvent pushQueued = new ManualResetEvent(false);
            // Makes the handler stop only the first run, so the later pushes in this test run
            // through.
            bool stop = true;
            PropertyChangedEventHandler stopper = delegate(object sender, PropertyChangedEventArgs e)
            {
                // Any SyncInfo change is taken as the save having queued its push.
                if (e.PropertyName == "SyncInfo") pushQueued.Set();
                if (e.PropertyName == "SyncWorker" && stop && Synchronizer.Instance.IsWorking)
                {
                    stop = false;
                    Synchronizer.Instance.StopWorking();
                    // Waits up to five seconds for that push to be queued, so the stop happens
                    // with the push already waiting behind the pull.
                    pushQueued.WaitOne(5000);
                }
            };
            Synchronizer.Instance.PropertyChanged += stopper;
            try
            {
                // The pull is queued first so that the push lands behind it.
                Synchronizer.Instance.QueueSyncPull();
                Push(logbook);
            }
            finally
            {
                Synchronizer.Instance.PropertyChanged -= stopper;
            }
            // The stopped run uploaded nothing.
            Assert.Equal(0, RemoteId(activity));

            Push(logbook);
            Assert.NotEqual(0, RemoteId(activity));
        }
    }
}
