/*
 * Drives the plug-in's device import and route export through the host's main form. This part of
 * ImportTests shares its host, form, logbook, Start time and Iso helper. Tests fill a device
 * folder under the test binaries with TCX and GPX files, run the import, and pump window messages
 * until the import reports Finished or 20 seconds pass. The export test selects an activity and
 * runs the export action while a timer answers every modal dialog, then waits for the course file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using DravoVanSoftware.Common.Data.Fitness;
using DravoVanSoftware.Common.Visuals;
using DravoVanSoftware.Common.Visuals.Fitness;
using DravoVanSoftware.SportTracks.Host;
using Xunit;

namespace DravoVanSoftware.SportTracks.Device.GarminAPI.Tests
{
    public partial class ImportTests
    {
        // The device stand-in's folder when the settings name none.
        string deviceFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GarminDevice");

        /// <summary>
        /// Takes the single device extension the host loaded and returns its last device; Single
        /// fails the test if there is not exactly one such extension.
        /// </summary>
        IFitnessDevice Device()
        {
            return pluginHost.Extensions<IExtendFitnessDevices>().Single().FitnessDevices.Last();
        }

        /// <summary>
        /// Runs the host's device import and waits for it, handling events as the window does.
        /// </summary>
        MainForm.DeviceImport ImportFromDevice()
        {
            form.Show();
            MainForm.DeviceImport import = form.ImportFromDevice(Device(), null);
            DateTime until = DateTime.Now.AddSeconds(20);
            // DoEvents lets work queued to the window run while the test waits. The 20-second
            // limit, together with the assert below, turns a stuck import into a failure instead
            // of a hang.
            while (!import.Finished && DateTime.Now < until)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
            Assert.True(import.Finished);
            return import;
        }

        /// <summary>
        /// Builds one activity with a single 60-second, 300-metre lap that starts the given number
        /// of minutes after Start. The second point is 0.0027 degrees north of the first, about 300
        /// m, which matches the lap distance.
        /// </summary>
        string TcxActivity(int minutes, string sport)
        {
            string t0 = Iso(minutes * 60), t1 = Iso(minutes * 60 + 60);
            return "<?xml version=\"1.0\"?><TrainingCenterDatabase xmlns=\"http://www.garmin.com/xmlschemas/TrainingCenterDatabase/v2\"><Activities><Activity Sport=\"" + sport + "\"><Id>" + t0 + "</Id>" +
                "<Lap StartTime=\"" + t0 + "\"><TotalTimeSeconds>60</TotalTimeSeconds><DistanceMeters>300</DistanceMeters><Calories>9</Calories><Intensity>Active</Intensity><TriggerMethod>Manual</TriggerMethod><Track>" +
                "<Trackpoint><Time>" + t0 + "</Time><Position><LatitudeDegrees>47</LatitudeDegrees><LongitudeDegrees>8</LongitudeDegrees></Position><DistanceMeters>0</DistanceMeters></Trackpoint>" +
                "<Trackpoint><Time>" + t1 + "</Time><Position><LatitudeDegrees>47.0027</LatitudeDegrees><LongitudeDegrees>8</LongitudeDegrees></Position><DistanceMeters>300</DistanceMeters></Trackpoint>" +
                "</Track></Lap></Activity></Activities></TrainingCenterDatabase>";
        }

        [Fact]
        public void DeviceImportReadsTheFolderAndAddsNothingTwice()
        {
            Directory.CreateDirectory(deviceFolder);
            // Activities at minutes 0 and 120 give the expected starts of Start and Start plus two
            // hours.
            File.WriteAllText(Path.Combine(deviceFolder, "a.tcx"), TcxActivity(0, "Running"));
            File.WriteAllText(Path.Combine(deviceFolder, "b.tcx"), TcxActivity(120, "Biking"));
            string points = "";
            // Three GPX points 10 s apart, starting at minute 300 (Start plus five hours), each
            // 0.001 degrees north of the last, with heart rates 110 to 112.
            for (int i = 0; i < 3; i++)
                points += "<trkpt lat=\"" + (47 + i * 0.001) + "\" lon=\"8\"><ele>400</ele><time>" + Iso(300 * 60 + i * 10) + "</time><extensions><tpx:TrackPointExtension><tpx:hr>" + (110 + i) + "</tpx:hr></tpx:TrackPointExtension></extensions></trkpt>";
            File.WriteAllText(Path.Combine(deviceFolder, "walk.gpx"), "<gpx xmlns=\"http://www.topografix.com/GPX/1/1\" xmlns:tpx=\"http://www.garmin.com/xmlschemas/TrackPointExtension/v1\" version=\"1.1\"><trk><name>Walk</name><trkseg>" + points + "</trkseg></trk></gpx>");

            MainForm.DeviceImport import = ImportFromDevice();

            Assert.Null(import.Error);
            IList<IActivity> added = import.Added;
            Assert.Equal(new[] { Start, Start.AddHours(2), Start.AddHours(5) }, added.Select(a => a.StartTime));
            Assert.All(added, a => Assert.Contains(a, application.Logbook.Activities));
            // Sports map to categories: Running to Run and Biking to Bike.
            Assert.Equal("Run", added[0].Category.Name);
            Assert.Equal("Bike", added[1].Category.Name);
            Assert.EndsWith("GarminDevice", added[0].Metadata.Source);
            Assert.Equal(300, added[1].TotalDistanceMetersEntered);
            // The GPX track name becomes the activity notes.
            Assert.Equal("Walk", added[2].Notes);
            Assert.Equal(3, added[2].GPSRoute.Count);
            Assert.Equal(112, added[2].HeartRatePerMinuteTrack[2].Value);
            // Two steps of 0.001 degrees latitude, about 111.2 m each, give the expected 222 m to
            // the nearest metre.
            Assert.Equal(222, added[2].TotalDistanceMetersEntered, 0);

            // Reading the same folder again adds nothing, so activities that were already imported
            // are recognised.
            Assert.Empty(ImportFromDevice().Added);
        }

        [Fact]
        public void DeviceImportTellsOfAnEmptyOrMissingDevice()
        {
            // Before the folder exists, the import reports the plug-in's own no-devices text.
            MainForm.DeviceImport missing = ImportFromDevice();
            Assert.Equal(ResourceLookupText("No_Devices_Found"), missing.Error);

            // A folder that exists but is empty is no error and adds nothing.
            Directory.CreateDirectory(deviceFolder);
            MainForm.DeviceImport empty = ImportFromDevice();
            Assert.Null(empty.Error);
            Assert.Empty(empty.Added);
        }

        /// <summary>
        /// Reads a plug-in resource string in the invariant culture, so the test checks the
        /// plug-in's text without repeating it.
        /// </summary>
        static string ResourceLookupText(string key)
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager("DravoVanSoftware.SportTracks.Device.GarminAPI.Properties.Resources", typeof(DravoVanSoftware.SportTracks.Device.GarminAPI.Device).Assembly);
            return resources.GetString(key, System.Globalization.CultureInfo.InvariantCulture);
        }

        [Fact]
        public void RouteExportWritesACourseForTheSelectedActivity()
        {
            Directory.CreateDirectory(deviceFolder);
            form.Show();
            IActivity run = application.Logbook.Activities[0];
            form.ActivityList.SelectedItems = new[] { run };
            // Gathers the export-menu actions of every view extension for the activity list, and
            // keeps the one that has an image and is titled with the device label.
            IAction export = pluginHost.Extensions<IExtendViewActions>()
                .SelectMany(e => e.GetActions(ExtendViewActions.Location.ExportMenu, form.ActivityList))
                .Single(a => a.Image != null && a.Title == CommonResources.Text.LabelDevice);
            Assert.True(export.Visible && export.Enabled);

            // The speed dialog (10 km/h) and the completion message are answered with OK.
            Timer ok = new Timer();
            ok.Interval = 50;
            // The timer ticks on the UI thread, also inside a modal dialog's own message loop, and
            // sets OK on each open modal form, which closes it.
            ok.Tick += delegate
            {
                foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                    dialog.DialogResult = DialogResult.OK;
            };
            ok.Start();
            export.Run(System.Drawing.Rectangle.Empty);
            string path = Path.Combine(deviceFolder, "Course-Morning run.tcx");
            DateTime until = DateTime.Now.AddSeconds(20);
            // The course file appearing marks the end of the export; the wait has the same
            // 20-second limit.
            while (!File.Exists(path) && DateTime.Now < until)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
            ok.Stop();

            XmlDocument course = new XmlDocument();
            course.Load(path);
            XmlNamespaceManager ns = new XmlNamespaceManager(course.NameTable);
            ns.AddNamespace("t", "http://www.garmin.com/xmlschemas/TrainingCenterDatabase/v2");
            Assert.Equal(run.GPSRoute.Count, course.SelectNodes("//t:Course/t:Track/t:Trackpoint", ns).Count);
            double meters = XmlConvert.ToDouble(course.SelectSingleNode("//t:Course/t:Lap/t:DistanceMeters", ns).InnerText);
            double seconds = XmlConvert.ToDouble(course.SelectSingleNode("//t:Course/t:Lap/t:TotalTimeSeconds", ns).InnerText);
            Assert.Equal(run.GPSRoute.TotalDistanceMeters, meters, 0);
            // Lap time is the distance at 10 km/h, which is 10 / 3.6 ≈ 2.78 m/s; 1000 m would give
            // 360 s.
            Assert.Equal(meters / (10 / 3.6), seconds, 0);
            // The last trackpoint's running distance must equal the lap distance to one decimal,
            // and its latitude must match the route's last point.
            Assert.Equal(meters, XmlConvert.ToDouble(course.SelectSingleNode("//t:Course/t:Track/t:Trackpoint[last()]/t:DistanceMeters", ns).InnerText), 1);
            XmlNode last = course.SelectSingleNode("//t:Course/t:Track/t:Trackpoint[last()]/t:Position/t:LatitudeDegrees", ns);
            Assert.Equal(run.GPSRoute[run.GPSRoute.Count - 1].Value.LatitudeDegrees, XmlConvert.ToDouble(last.InnerText), 4);
        }
    }
}
