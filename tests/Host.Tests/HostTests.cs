/*
 * Checks the host's fitness data layer on a sample logbook: the activity summary, heart rate
 * zones, equipment wear, the logbook file round trip, and how plug-ins are loaded and handed their
 * options. Every logbook test first resets the options of the shared ActivityInfoCache singleton,
 * so computed values do not depend on test order. TestPlugin and ExtendTest exist so that
 * PluginHost.LoadAssembly finds exactly one plug-in and one extension in this test assembly.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using DravoVanSoftware.Common.Data;
using DravoVanSoftware.Common.Data.Fitness;
using DravoVanSoftware.Common.Data.Measurement;
using DravoVanSoftware.Common.Visuals.Fitness;
using DravoVanSoftware.SportTracks.Host;
using Xunit;

namespace Host.Tests
{
    public class HostTests
    {
        static Logbook Sample()
        {
            // ActivityInfoCache.Instance is process-wide. New default options make its results
            // independent of earlier tests.
            ActivityInfoCache.Instance.Options = new ActivityInfoOptions();
            return LogbookFile.Read(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample-logbook.xml"));
        }

        [Fact]
        public void SummaryLeavesOutPausesAndSplitsLaps()
        {
            Logbook logbook = Sample();
            IActivity run = logbook.Activities[0];
            ActivityInfo info = ActivityInfoCache.Instance.GetInfo(run);
            // The track spans 10 minutes with a 1 minute pause, which leaves 9 minutes of moving
            // time.
            Assert.Equal(TimeSpan.FromMinutes(10), info.ActualTrackTime);
            Assert.Equal(TimeSpan.FromMinutes(1), info.TimePaused);
            Assert.Equal(TimeSpan.FromMinutes(9), info.Time);
            Assert.InRange(info.DistanceMeters, 2400, 2700);
            // Distance covered while paused is left out, so the summary distance is below the full
            // route distance.
            Assert.True(info.DistanceMeters < run.GPSRoute.TotalDistanceMeters);

            var laps = info.RecordedLapDetailInfo;
            Assert.Equal(2, laps.Count);
            Assert.Equal(TimeSpan.FromMinutes(5), laps[0].LapElapsed);
            // The two recorded laps together must add up to the summary distance, to the nearest
            // metre.
            Assert.Equal(info.DistanceMeters, laps[0].LapDistanceMeters + laps[1].LapDistanceMeters, 0);
            Assert.True(ActivityInfoCache.Instance.GetInfo(logbook.Activities[1]).RecordedLapDetailInfo[1].Rest);
        }

        [Fact]
        public void HeartRateZonesShareTheTime()
        {
            Logbook logbook = Sample();
            ActivityInfo info = ActivityInfoCache.Instance.GetInfo(logbook.Activities[0]);
            ZoneCategoryInfo zones = info.HeartRateZoneInfo(logbook.HeartRateZones);
            Assert.Same(logbook.HeartRateZones, zones.Category);
            TimeSpan total = TimeSpan.Zero;
            // Only the first entries, as many as the category defines, are summed.
            foreach (ZoneInfo zone in zones.Zones.Take(logbook.HeartRateZones.Zones.Count))
                total += zone.TotalTime;
            // The zone times together must match the moving time to the nearest second.
            Assert.Equal(info.Time.TotalSeconds, total.TotalSeconds, 0);
            Assert.True(zones.Zones[1].TotalTime > TimeSpan.Zero);
            string summary = MainForm.Summary(logbook.Activities[0], logbook, Length.Units.Kilometer);
            Assert.Contains("Zone 2", summary);
            Assert.Contains("Road shoes", summary);
        }

        [Fact]
        public void EquipmentLifeCountsTheActivitiesUsedWith()
        {
            Logbook logbook = Sample();
            EquipmentItem shoes = (EquipmentItem)logbook.Equipment[0];
            EquipmentInfo info = new EquipmentInfo(shoes);
            // Shoe use in kilometres equals the first activity's summary distance.
            double used = ActivityInfoCache.Instance.GetInfo(logbook.Activities[0]).DistanceMeters / 1000;
            Assert.Equal(used, info.CurrentUseKilometers, 3);
            // The remaining life is the 800 km expected life minus the use so far, rounded.
            Assert.Equal(Math.Round(800 - used), info.LifeRemainingKilometers);
            Assert.Equal(EquipmentInfo.LifeRemainingStatusType.OK, info.LifeRemainingStatus);
            // Adding 799 km of extra use pushes the shoes near the end of their life, so the
            // status must leave OK.
            shoes.ExtraKilometersUsed = 799;
            Assert.NotEqual(EquipmentInfo.LifeRemainingStatusType.OK, new EquipmentInfo(shoes).LifeRemainingStatus);
        }

        [Fact]
        public void LogbookFileRoundTripKeepsEverything()
        {
            Logbook logbook = Sample();
            // A fresh id keeps the extension entries from colliding with anything already in the
            // sample.
            Guid plugin = Guid.NewGuid();
            logbook.SetExtensionText(plugin, "<settings a=\"1\"/>");
            logbook.SetExtensionData(plugin, new byte[] { 1, 2, 3 });
            logbook.Activities[0].SetExtensionText(plugin, "id=7");
            logbook.Activities[0].Laps[0].PoolLengths.Add(logbook.Activities[0].StartTime, TimeSpan.FromSeconds(30)).StrokeType = SwimStroke.Type.Butterfly;
            int saves = 0;
            // BeforeSave must fire exactly once for one Save.
            logbook.BeforeSave += delegate { saves++; };
            logbook.FileName = Path.GetTempFileName();
            logbook.Save();
            Assert.Equal(1, saves);

            Logbook read = LogbookFile.Read(logbook.FileName);
            Assert.Equal("<settings a=\"1\"/>", read.GetExtensionText(plugin));
            Assert.Equal(new byte[] { 1, 2, 3 }, read.GetExtensionData(plugin));
            IActivity before = logbook.Activities[0], after = read.Activities[0];
            Assert.Equal("id=7", after.GetExtensionText(plugin));
            Assert.Equal(before.StartTime, after.StartTime);
            // After reading, the activity's category must be the same object as the read logbook's
            // category, not a separate copy.
            Assert.Same(read.ActivityCategories[0], after.Category);
            Assert.Equal(before.GPSRoute.Count, after.GPSRoute.Count);
            Assert.Equal(before.GPSRoute[5].Value.LatitudeDegrees, after.GPSRoute[5].Value.LatitudeDegrees);
            Assert.Equal(before.HeartRatePerMinuteTrack.Avg, after.HeartRatePerMinuteTrack.Avg);
            Assert.Equal(before.TimerPauses[0].Lower, after.TimerPauses[0].Lower);
            Assert.Equal(SwimStroke.Type.Butterfly, after.Laps[0].PoolLengths[0].StrokeType);
            // Equipment links back to the very activity object from the read logbook.
            Assert.Same(after, read.Equipment[0].ActivitiesUsedWith[0]);
            Assert.Equal(800, read.Equipment[0].ExpectedLifeKilometers);
            File.Delete(logbook.FileName);
        }

        [Fact]
        public void PluginsAreHandedTheApplicationAndTheirOptions()
        {
            HostApplication application = new HostApplication();
            PluginHost host = new PluginHost();
            // Loading this test assembly makes TestPlugin the only plug-in and ExtendTest the only
            // IExtendTest extension the host finds.
            host.LoadAssembly(typeof(HostTests).Assembly, application);
            TestPlugin plugin = (TestPlugin)host.Plugins.Single();
            Assert.Same(application, plugin.Application);
            Assert.Single(host.Extensions<IExtendTest>());
            Assert.False(application.IsLicensed);
            Assert.Null(application.LicenseId);

            string file = Path.GetTempFileName();
            plugin.Option = "kept";
            // Options go out to a file and come back into the same plug-in instance through its
            // ReadOptions.
            host.WriteOptions(file);
            plugin.Option = null;
            host.ReadOptions(file);
            Assert.Equal("kept", plugin.Option);
            File.Delete(file);
        }
    }

    /// <summary>
    /// Keeps its single option in an "option" attribute of the plug-in's XML node.
    /// </summary>
    internal class TestPlugin : IPlugin
    {
        public string Option;
        public Guid Id { get { return new Guid("0f1e2d3c-4b5a-6978-8796-a5b4c3d2e1f0"); } }
        public IApplication Application { get; set; }
        public string Name { get { return "Test"; } }
        public string Version { get { return "1.0"; } }
        /// <summary>
        /// XmlElement.GetAttribute returns an empty string when the attribute is absent, so Option
        /// is never null after reading.
        /// </summary>
        public void ReadOptions(XmlDocument xmlDoc, XmlNamespaceManager nsmgr, XmlElement pluginNode) { Option = pluginNode.GetAttribute("option"); }
        public void WriteOptions(XmlDocument xmlDoc, XmlElement pluginNode) { pluginNode.SetAttribute("option", Option); }
    }
}

namespace DravoVanSoftware.Common.Visuals.Fitness
{
    /// <summary>
    /// ExtendTest is the only implementation, which the Single assertion in the plug-in test
    /// depends on.
    /// </summary>
    public interface IExtendTest { }
    internal class ExtendTest : IExtendTest { }
}
