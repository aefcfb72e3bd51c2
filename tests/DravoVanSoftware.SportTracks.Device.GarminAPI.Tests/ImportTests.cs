/*
 * Runs the plug-in's file importers through a fresh host for each test. The constructor reads a
 * sample logbook, loads the plug-in assembly into a plug-in host and builds the main form. Each
 * test writes a FIT, TCX or HST file into its own temporary folder and imports it with the form's
 * ImportFile. ImportOne requires a single added activity and no error, and the FIT tests build
 * their input with FitWriter and check the scaled values after import. Dispose releases the form
 * and deletes both folders. The assembly attribute runs tests one at a time, since instances share
 * the fixed device folder and the static activity cache.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DravoVanSoftware.Common.Data;
using DravoVanSoftware.Common.Data.Fitness;
using DravoVanSoftware.SportTracks.Host;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DravoVanSoftware.SportTracks.Device.GarminAPI.Tests
{
    /// <summary>
    /// The plug-in's jobs as the host runs them: files imported through ExtendFileImporters here,
    /// devices and the route export in DeviceTests.cs.
    /// </summary>
    public partial class ImportTests : IDisposable
    {
        /// <summary>
        /// FIT base type bytes for field definitions; the multi-byte types carry the 0x80 bit that
        /// marks them as dependent on byte order.
        /// </summary>
        const byte Enum = 0x00, UInt8 = 0x02, UInt16 = 0x84, SInt32 = 0x85, UInt32 = 0x86;
        /// <summary>
        /// All test times are offsets from this UTC instant.
        /// </summary>
        static readonly DateTime Start = new DateTime(2026, 5, 4, 7, 0, 0, DateTimeKind.Utc);
        protected HostApplication application = new HostApplication();
        protected PluginHost pluginHost = new PluginHost();
        protected MainForm form;
        /// <summary>
        /// A GUID in N form keeps each test instance's folder separate.
        /// </summary>
        protected string folder = Path.Combine(Path.GetTempPath(), "garmin-tests-" + Guid.NewGuid().ToString("N"));

        public ImportTests()
        {
            Directory.CreateDirectory(folder);
            // The info cache is a static instance, so its options are reset for every test.
            ActivityInfoCache.Instance.Options = new ActivityInfoOptions();
            application.HostLogbook = LogbookFile.Read(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample-logbook.xml"));
            pluginHost.LoadAssembly(typeof(DravoVanSoftware.SportTracks.Device.GarminAPI.Device).Assembly, application);
            form = new MainForm(application, pluginHost);
        }

        public void Dispose()
        {
            form.Dispose();
            Directory.Delete(folder, true);
            if (Directory.Exists(deviceFolder))
                Directory.Delete(deviceFolder, true);
        }

        IActivity ImportOne(string path)
        {
            string error;
            // ImportFile returns the added activities and reports failure through the error text.
            IList<IActivity> added = form.ImportFile(path, out error);
            Assert.Null(error);
            Assert.Single(added);
            Assert.Contains(added[0], application.Logbook.Activities);
            return added[0];
        }

        string Write(string name, string text)
        {
            string path = Path.Combine(folder, name);
            File.WriteAllText(path, text);
            return path;
        }

        static string Iso(int seconds)
        {
            // Start is UTC, so the Z suffix is correct; Iso(90) gives a time of 07:01:30Z.
            return Start.AddSeconds(seconds).ToString("yyyy-MM-ddTHH:mm:ssZ");
        }

        [Fact]
        public void FitRunGivesLapsTracksAndTheAthletesWeight()
        {
            // Local 0 defines records (timestamp, latitude, longitude, distance, heart rate,
            // cadence, altitude); local 1 defines laps, local 2 the session and local 3 a
            // weight-scale entry.
            FitWriter fit = new FitWriter()
                .Define(0, 20, false, 253, 4, UInt32, 0, 4, SInt32, 1, 4, SInt32, 5, 4, UInt32, 3, 1, UInt8, 4, 1, UInt8, 2, 2, UInt16)
                .Define(1, 19, false, 253, 4, UInt32, 2, 4, UInt32, 8, 4, UInt32, 9, 4, UInt32, 11, 2, UInt16, 15, 1, UInt8)
                .Define(2, 18, false, 253, 4, UInt32, 2, 4, UInt32, 5, 1, Enum, 8, 4, UInt32, 9, 4, UInt32, 11, 2, UInt16, 16, 1, UInt8)
                .Define(3, 30, false, 253, 4, UInt32, 0, 2, UInt16, 1, 2, UInt16);
            for (int i = 0; i < 4; i++)
            {
                // 0xFF is FIT's "no value": the third point has no heart rate.
                fit.Data(0, FitWriter.Time(Start.AddSeconds(30 * i)), FitWriter.Semicircles(47.0 + i * 0.001), FitWriter.Semicircles(8.0),
                    (uint)(i * 11100), i == 2 ? (byte)0xFF : (byte)(140 + i), (byte)(80 + i), (ushort)((500 + 20 + i) * 5));
                // Lap messages after points 1 and 3 give laps starting at 0 and 60 s, each 60000
                // ms and 22200 cm, which is 60 s and 222 m.
                if (i == 1 || i == 3)
                    fit.Data(1, FitWriter.Time(Start.AddSeconds(30 * i)), FitWriter.Time(Start.AddSeconds(i == 1 ? 0 : 60)), 60000u, 22200u, (ushort)20, (byte)141);
            }
            // The session is 90 s, 333 m and 40 calories, and sport 1 becomes Run. The weight
            // values 7250 and 2150 are read in hundredths as 72.5 kg and 21.5 %.
            fit.Data(2, FitWriter.Time(Start.AddSeconds(90)), FitWriter.Time(Start), (byte)1, 90000u, 33300u, (ushort)40, (byte)142)
               .Data(3, FitWriter.Time(Start), (ushort)7250, (ushort)2150);

            IActivity run = ImportOne(fit.Save(Path.Combine(folder, "run.fit")));

            Assert.Equal(Start, run.StartTime);
            Assert.Equal("Run", run.Category.Name);
            Assert.Equal(TimeSpan.FromSeconds(90), run.TotalTimeEntered);
            Assert.Equal(333, run.TotalDistanceMetersEntered, 1);
            Assert.Equal(40, run.TotalCalories);
            Assert.Equal(2, run.Laps.Count);
            Assert.Equal(Start.AddSeconds(60), run.Laps[1].StartTime);
            Assert.Equal(222, run.Laps[1].TotalDistanceMeters, 1);
            Assert.Equal(4, run.GPSRoute.Count);
            Assert.Equal(47.003, run.GPSRoute[3].Value.LatitudeDegrees, 4);
            Assert.Equal(23, run.GPSRoute[3].Value.ElevationMeters, 1);
            // The point with 0xFF heart rate is left out, so 3 of the 4 points have one.
            Assert.Equal(3, run.HeartRatePerMinuteTrack.Count);
            Assert.Equal(83, run.CadencePerMinuteTrack[3].Value);
            Assert.Equal(333, run.DistanceMetersTrack[3].Value, 1);
            // The one distance marker sits where the first lap ends, at 222 m.
            Assert.Equal(new float[] { 222 }, run.DistanceMarkersMeters);

            IAthleteInfoEntry entry = application.Logbook.Athlete.InfoEntries.EntryForDate(Start);
            Assert.Equal(72.5f, entry.WeightKilograms, 2);
            Assert.Equal(21.5f, entry.BodyFatPercentage, 2);
        }

        [Fact]
        public void FitPoolSwimGivesLengthsWithTheirStrokes()
        {
            // Global 101 is the pool length message, holding start, elapsed and timer time, stroke
            // count, stroke type and length type.
            FitWriter fit = new FitWriter()
                .Define(0, 20, false, 253, 4, UInt32, 5, 4, UInt32)
                .Define(1, 101, false, 253, 4, UInt32, 2, 4, UInt32, 3, 4, UInt32, 4, 4, UInt32, 5, 2, UInt16, 7, 1, Enum, 12, 1, Enum)
                .Define(2, 19, false, 253, 4, UInt32, 2, 4, UInt32, 8, 4, UInt32, 9, 4, UInt32, 10, 4, UInt32, 25, 1, Enum)
                .Define(3, 18, false, 253, 4, UInt32, 2, 4, UInt32, 5, 1, Enum, 8, 4, UInt32, 9, 4, UInt32);
            for (int i = 0; i < 2; i++)
            {
                // Records at 40 and 80 s carry 2500 and 5000 cm, which is 25 and 50 m. The two
                // 40-second lengths use stroke codes 0 and 2, read as freestyle and breaststroke.
                fit.Data(0, FitWriter.Time(Start.AddSeconds(40 * i + 40)), (uint)(2500 * (i + 1)))
                   .Data(1, FitWriter.Time(Start.AddSeconds(40 * i + 40)), FitWriter.Time(Start.AddSeconds(40 * i)), 40000u, 40000u, (ushort)(18 + i), (byte)(i == 0 ? 0 : 2), (byte)1);
            }
            // Lap and session both cover 80 s and 50 m; session sport 5 is swimming.
            fit.Data(2, FitWriter.Time(Start.AddSeconds(80)), FitWriter.Time(Start), 80000u, 5000u, 37u, (byte)5)
               .Data(3, FitWriter.Time(Start.AddSeconds(80)), FitWriter.Time(Start), (byte)5, 80000u, 5000u);

            IActivity swim = ImportOne(fit.Save(Path.Combine(folder, "swim.fit")));

            Assert.Equal(Start, swim.StartTime);
            ILapInfo lap = Assert.Single(swim.Laps);
            Assert.False(lap.Rest);
            Assert.Equal(2, lap.PoolLengths.Count);
            // 50 m split over two lengths puts 25 m on each.
            Assert.Equal(25, lap.PoolLengths[1].TotalDistanceMeters);
            Assert.Equal(19, lap.PoolLengths[1].StrokeCount);
            Assert.Equal(SwimStroke.Type.Freestyle, lap.PoolLengths[0].StrokeType);
            Assert.Equal(SwimStroke.Type.Breaststroke, lap.PoolLengths[1].StrokeType);
            Assert.Equal(50, swim.DistanceMetersTrack[swim.DistanceMetersTrack.Count - 1].Value);
        }

        [Fact]
        public void FitReaderReadsEachDefinitionsByteOrderAndLongerHeaders()
        {
            // The session is defined big-endian: its global number (18) is read in that order.
            FitWriter fit = new FitWriter()
                .Define(0, 20, false, 253, 4, UInt32, 3, 1, UInt8)
                .Define(1, 18, true, 5, 1, Enum, 16, 1, UInt8, 17, 1, UInt8);
            // The session values are single bytes, so big-endian order changes only how its global
            // number is read. Sport 2 gives Bike, and 135 and 150 are the average and maximum
            // heart rate.
            fit.Data(0, FitWriter.Time(Start), (byte)120).Data(0, FitWriter.Time(Start.AddSeconds(5)), (byte)150)
               .Data(1, (byte)2, (byte)135, (byte)150);
            // A 14-byte header: the reader skips what follows the 12 bytes it knows.
            string path = fit.Save(Path.Combine(folder, "ride.fit"));
            List<byte> bytes = new List<byte>(File.ReadAllBytes(path));
            // Byte 0 holds the header length. Two padding bytes go in after byte 12, while the
            // data size in bytes 4 to 7 stays the same.
            bytes[0] = 14;
            bytes.InsertRange(12, new byte[2]);
            File.WriteAllBytes(path, bytes.ToArray());

            IActivity ride = ImportOne(path);

            Assert.Equal("Bike", ride.Category.Name);
            Assert.Equal(135, ride.AverageHeartRatePerMinuteEntered);
            Assert.Equal(150, ride.MaximumHeartRatePerMinuteEntered);
            Assert.Equal(2, ride.HeartRatePerMinuteTrack.Count);
        }

        [Fact]
        public void TcxLapsBecomeLapsWithRestMarkersAndPauses()
        {
            string points = "";
            // Points 0 to 2, at 0, 30 and 60 s, form the first lap. Point 3 closes it and opens a
            // resting lap at 100 s lasting 40 s over 100 m. Point 4, at 120 s, starts a new track.
            for (int i = 0; i < 6; i++)
            {
                if (i == 0 || i == 3) points += (i == 3 ? "</Track></Lap><Lap StartTime=\"" + Iso(100) + "\"><TotalTimeSeconds>40</TotalTimeSeconds><DistanceMeters>100</DistanceMeters><Calories>5</Calories><Intensity>Resting</Intensity><TriggerMethod>Manual</TriggerMethod>" : "") + "<Track>";
                if (i == 4) points += "</Track><Track>";
                int t = i < 3 ? i * 30 : 100 + (i - 3) * 20;
                points += "<Trackpoint><Time>" + Iso(t) + "</Time><Position><LatitudeDegrees>" + (47 + i * 0.001) + "</LatitudeDegrees><LongitudeDegrees>8</LongitudeDegrees></Position>" +
                    "<AltitudeMeters>" + (400 + i) + "</AltitudeMeters><DistanceMeters>" + (i * 50) + "</DistanceMeters><HeartRateBpm><Value>" + (130 + i) + "</Value></HeartRateBpm></Trackpoint>";
            }
            // The first lap, 60 s and 150 m, opens here; the last track and lap are closed after
            // the points.
            string tcx = "<?xml version=\"1.0\"?><TrainingCenterDatabase xmlns=\"http://www.garmin.com/xmlschemas/TrainingCenterDatabase/v2\"><Activities><Activity Sport=\"Running\"><Id>" + Iso(0) + "</Id>" +
                "<Lap StartTime=\"" + Iso(0) + "\"><TotalTimeSeconds>60</TotalTimeSeconds><DistanceMeters>150</DistanceMeters><Calories>12</Calories><AverageHeartRateBpm><Value>131</Value></AverageHeartRateBpm><Intensity>Active</Intensity><TriggerMethod>Manual</TriggerMethod>" +
                points + "</Track></Lap><Notes>Two laps</Notes></Activity></Activities></TrainingCenterDatabase>";

            IActivity run = ImportOne(Write("run.tcx", tcx));

            Assert.Equal(Start, run.StartTime);
            Assert.Equal("Two laps", run.Notes);
            Assert.Equal(2, run.Laps.Count);
            Assert.Equal(131, run.Laps[0].AverageHeartRatePerMinute);
            Assert.True(run.Laps[1].Rest);
            // Totals add up the laps, 60 + 40 s and 150 + 100 m; the marker falls at the 150 m end
            // of the first lap.
            Assert.Equal(TimeSpan.FromSeconds(100), run.TotalTimeEntered);
            Assert.Equal(250, run.TotalDistanceMetersEntered);
            Assert.Equal(new float[] { 150 }, run.DistanceMarkersMeters);
            Assert.Equal(6, run.GPSRoute.Count);
            Assert.Equal(6, run.HeartRatePerMinuteTrack.Count);
            // The second lap's second track starts after a pause.
            IValueRange<DateTime> pause = Assert.Single(run.TimerPauses);
            Assert.Equal(Start.AddSeconds(100), pause.Lower);
            Assert.Equal(Start.AddSeconds(120), pause.Upper);

            // Each leg of a multisport session is filed under its own sport.
            Func<int, string, string> leg = (minutes, sport) => System.Text.RegularExpressions.Regex.Match(TcxActivity(minutes, sport), "<Activity .*</Activity>").Value;
            string error;
            IList<IActivity> legs = form.ImportFile(Write("brick.tcx", "<?xml version=\"1.0\"?><TrainingCenterDatabase xmlns=\"http://www.garmin.com/xmlschemas/TrainingCenterDatabase/v2\"><Activities><MultiSportSession><FirstSport>" +
                leg(20, "Running") + "</FirstSport><NextSport>" + leg(30, "Biking") + "</NextSport></MultiSportSession></Activities></TrainingCenterDatabase>"), out error);
            Assert.Equal(new[] { "Run", "Bike" }, legs.Select(a => a.Category.Name));
        }

        [Fact]
        public void HstRunsImportWithPausesBetweenTracks()
        {
            string track = "";
            // Points at 0 and 30 s fill the first track and points at 120 and 150 s fill the
            // second, so the gap from 30 to 120 s becomes the pause.
            for (int i = 0; i < 4; i++)
            {
                if (i == 2) track += "</Track><Track>";
                track += "<Trackpoint><Time>" + Iso(i * 30 + (i >= 2 ? 60 : 0)) + "</Time><Position><LatitudeDegrees>" + (47 + i * 0.001) + "</LatitudeDegrees><LongitudeDegrees>8</LongitudeDegrees></Position>" +
                    "<AltitudeMeters>400</AltitudeMeters><HeartRateBpm>" + (120 + i) + "</HeartRateBpm></Trackpoint>";
            }
            // The v1 schema nests runs under History/Running and writes heart rates as plain
            // numbers without a Value element.
            string hst = "<?xml version=\"1.0\"?><TrainingCenterDatabase xmlns=\"http://www.garmin.com/xmlschemas/TrainingCenterDatabase/v1\"><History><Running><Run>" +
                "<Lap StartTime=\"" + Iso(0) + "\"><TotalTimeSeconds>150</TotalTimeSeconds><DistanceMeters>330</DistanceMeters><Calories>20</Calories><AverageHeartRateBpm>121</AverageHeartRateBpm><Intensity>Active</Intensity><TriggerMethod>Manual</TriggerMethod>" +
                "<Track>" + track + "</Track></Lap><Notes>Old watch</Notes></Run></Running></History></TrainingCenterDatabase>";

            IActivity run = ImportOne(Write("old.hst", hst));

            Assert.Equal(Start, run.StartTime);
            Assert.Equal("Run", run.Category.Name);
            Assert.Equal(121, Assert.Single(run.Laps).AverageHeartRatePerMinute);
            Assert.Equal(330, run.TotalDistanceMetersEntered);
            Assert.Equal(4, run.GPSRoute.Count);
            Assert.Equal(4, run.HeartRatePerMinuteTrack.Count);
            IValueRange<DateTime> pause = Assert.Single(run.TimerPauses);
            Assert.Equal(Start.AddSeconds(30), pause.Lower);
            Assert.Equal(Start.AddSeconds(120), pause.Upper);
        }

        /// <summary>
        /// The cases are an empty FIT file, truncated XML, an empty v1 document, and an extension
        /// that no importer takes.
        /// </summary>
        [Theory]
        [InlineData("empty.fit", "")]
        [InlineData("broken.tcx", "<TrainingCenterDatabase")]
        [InlineData("v1.tcx", "<TrainingCenterDatabase xmlns=\"http://www.garmin.com/xmlschemas/TrainingCenterDatabase/v1\"/>")]
        [InlineData("notes.txt", "hello")]
        public void BrokenFilesReportAnErrorAndAddNothing(string name, string text)
        {
            int before = application.Logbook.Activities.Count;
            string error;
            // A failed import returns null; the error starts with the file name, or says that no
            // importer fits.
            Assert.Null(form.ImportFile(Write(name, text), out error));
            Assert.StartsWith(name.EndsWith(".txt") ? "No importer" : name + ": ", error);
            Assert.Equal(before, application.Logbook.Activities.Count);
        }
    }
}
