/*
 * Checks what the plug-in sends to the sync service and what it reads back. Post data objects are
 * serialized and loaded as JSON so that single fields can be checked. Gear replies are parsed into
 * GearData. The tests also check that a refused licence keeps sync off and that the service
 * refuses a logbook already linked to another account.
 */
using System;
using System.Linq;
using DravoVanSoftware.Common.Data.Fitness;
using DravoVanSoftware.Common.Data.Measurement;
using DravoVanSoftware.SportTracks.Host;
using DravoVanSoftware.SportTracks.OnlineSyncPlugin.Service;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DravoVanSoftware.SportTracks.OnlineSyncPlugin.Tests
{
    /// <summary>
    /// How activities and gear are written for the service and read back, and the licence check.
    /// </summary>
    public class RuleTests : SyncService
    {
        private static JObject Upload(object postData)
        {
            JsonTextReader reader = new JsonTextReader(new System.IO.StringReader(JsonConvert.SerializeObject(postData)));
            // Date parsing is turned off, so start_time stays a string and its offset can be
            // compared exactly as written.
            reader.DateParseHandling = DateParseHandling.None;
            return JObject.Load(reader);
        }

        private static JObject Upload(IActivity activity)
        {
            return Upload(new ActivityService.FitnessActivityPostData(activity));
        }

        private static JObject Upload(IEquipmentItem item, bool create)
        {
            return Upload(new GearService.GearPostData(create, item));
        }

        [Fact]
        public void ActivityIsWrittenInLocalTimeKilojoulesAndCategoryTerms()
        {
            Logbook logbook = NewLogbook();
            // The activity starts at 07:00 UTC and covers 5000 m in 1500 s.
            Activity activity = AddActivity(logbook, new DateTime(2024, 5, 6, 7, 0, 0, DateTimeKind.Utc), "", 5000, 1500);
            // -330 minutes is an offset of -5:30.
            activity.TimeZoneUtcOffset = TimeSpan.FromMinutes(-330);
            activity.TotalDescendMetersEntered = 40;
            activity.Category = Category(logbook, 1);

            JObject json = Upload(activity);
            // 07:00 UTC minus 5:30 gives 01:30 local time, written with its -05:30 offset.
            Assert.Equal("2024-05-06T01:30:00-05:30", (string)json["start_time"]);
            Assert.Equal(-5.5, (double)json["timezone"]);
            // The 500 kcal set by AddActivity times 4.184 gives 2092 kJ.
            Assert.Equal(2092, (double)json["calories"], 0);
            // Descent is sent as a negative elevation change.
            Assert.Equal(-40, (double)json["elevation_loss"]);
            // An empty name is sent as the category path; Default sharing sends no privacy.
            Assert.Equal("Cycling", (string)json["name"]);
            Assert.Equal("Cycling", (string)json["type"]);
            Assert.Null(json["privacy"]);
            // With no heart rate track, no average heart rate field is sent.
            Assert.Null(json["avg_heartrate"]);

            ActivityCategorySyncInfo info = new ActivityCategorySyncInfo(activity.Category);
            info.Share = ActivityCategorySyncInfo.Sharing.None;
            // Save stores the sharing choice. The next upload reads it from there.
            info.Save();
            Assert.Equal("private", (string)Upload(activity)["privacy"]);
            info.Share = ActivityCategorySyncInfo.Sharing.Friends;
            info.Save();
            Assert.Equal("friends", (string)Upload(activity)["privacy"]);

            // A track that starts with a gap keeps each sample at its own time.
            activity.HeartRatePerMinuteTrack = new DravoVanSoftware.Common.Data.NumericTimeDataSeries();
            // The NaN sample at the start is dropped.
            activity.HeartRatePerMinuteTrack.Add(activity.StartTime, float.NaN);
            activity.HeartRatePerMinuteTrack.Add(activity.StartTime.AddSeconds(10), 130);
            // The remaining sample keeps its offset of 10 seconds and is not moved to 0.
            Assert.Equal(new long[] { 10, 130 }, ((JArray)Upload(activity)["heartrate"]).Select(t => (long)t));
        }

        [Fact]
        public void GearSendsItsGuidOnCreateAndAPartItsParent()
        {
            Logbook logbook = NewLogbook();
            EquipmentItem bike = (EquipmentItem)logbook.Equipment.Add();
            bike.Type = "Bike";
            // Weight in stone is sent as "pound".
            bike.WeightUnits = Weight.Units.Stone;
            // An expected life in hours is sent with use_units "TIME".
            bike.ExpectedLifeHours = 300;
            EquipmentItem chain = (EquipmentItem)logbook.Equipment.Add();
            chain.Type = "Chain";
            chain.PartOf = bike;
            EquipmentSyncInfo parent = new EquipmentSyncInfo(bike);
            parent.RemoteId = 77;
            // The bike's saved remote id is what the chain's part_of refers to.
            parent.Save();

            JObject created = Upload(bike, true);
            Assert.Equal(bike.ReferenceId, (string)created["guid"]);
            Assert.Equal("Bike", (string)created["type"]);
            Assert.Equal("pound", (string)created["weight_units"]);
            Assert.Equal("TIME", (string)created["use_units"]);
            Assert.Null(created["prior_use"]);
            // The guid is sent only when the item is created.
            Assert.Null(Upload(bike, false)["guid"]);

            JObject part = Upload(chain, false);
            Assert.Equal(77, (long)part["part_of"]);
            // A part does not send its type.
            Assert.Null(part["type"]);
        }

        [Fact]
        public void GearIsReadWithItsUnitsAndStatus()
        {
            // The id comes from the last segment of the URL, which is 12.
            GearService.GearData data = new GearService.GearData("http://x/sync/gear/12",
                "{\"part_of\":3,\"weight\":9.5,\"weight_units\":\"stone\",\"status\":\"INACTIVE\",\"use_units\":\"AGE\",\"expected_life\":24,\"activities\":[5,6]}");
            Assert.Equal(12, data.id);
            Assert.Equal(3, data.partOf);
            // Stone is read as Pound.
            Assert.Equal(Weight.Units.Pound, data.weightUnits);
            // A status of INACTIVE means the item is not in use.
            Assert.False(data.inUse);
            Assert.Equal("AGE", data.useUnits);
            Assert.Equal(new long[] { 5, 6 }, data.activities);
            // An empty reply gives a create result with Id 0.
            Assert.Equal(0, new RemoteService.CreateResult("").Id);
        }

        [Fact]
        public void RefusedLicenceKeepsSyncOff()
        {
            // The licence is refused whatever the key is, so the plug-in does not allow sync.
            Assert.False(RemoteService.CanSync("any-licence"));
            Assert.False(Plugin.Instance.AllowSync);

            // An unlicensed application's logbook is not taken up, even one that was signed in.
            Logbook logbook = NewLogbook();
            SignIn(logbook);
            // The logbook is cleared and Application is set again, as the host does on startup.
            Synchronizer.Instance.Logbook = null;
            Application.HostLogbook = logbook;
            Synchronizer.Instance.Application = Application;
            // An unlicensed application's logbook is not picked up, and the mode stays without
            // credentials.
            Assert.Null(Synchronizer.Instance.Logbook);
            Assert.Equal(Synchronizer.SyncMode.NoCredentials, Synchronizer.Instance.Mode);
            AddActivity(logbook, DateTime.UtcNow, "Not synced", 1000, 300);
            logbook.Save();
            // Saving the logbook starts no sync work.
            Assert.False(Synchronizer.Instance.IsWorking);
        }

        [Fact]
        public void LogbookLinkedToAnotherAccountIsRefused()
        {
            // Adds a second account on the service.
            Handler.AddAccount("other@example.com", "pw2", "Other");
            Logbook logbook = NewLogbook();
            // The logbook is first registered under the main account.
            LogbookService.RegisterLogbook(Synchronizer.Signin(Email, Password).Cookie, logbook.ReferenceId);
            // Registering the same logbook under the other account throws.
            Exception e = Assert.ThrowsAny<Exception>(delegate { LogbookService.RegisterLogbook(Synchronizer.Signin("other@example.com", "pw2").Cookie, logbook.ReferenceId); });
            // The message is the already-linked text with today's UTC date in short date format.
            Assert.Equal(string.Format(ResourceLookup.UI_Text_AlreadyLinked, DateTime.UtcNow.ToShortDateString()), e.Message);
        }
    }
}
