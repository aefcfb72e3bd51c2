// Stand-in for the vendor's browser-hosted device communicator and the GPS device on its USB cable:
// a folder on this machine is the connected device. The host's appSettings key "GarminDeviceFolder"
// names the folder (relative to the program's folder, default "GarminDevice"). The device is
// described by Device.xml in the folder (a serialized Device), or else is a TCX/GPX device named
// after the folder; its history is the folder's *.tcx (TCX v2) and *.gpx (GPX 1.1) files, and
// courses written to it are saved there as Course-<name>.tcx.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;
using DravoVanSoftware.Common.Data.GPS;

namespace DravoVanSoftware.SportTracks.Device.GarminAPI
{
    /// <summary>
    /// Answers like the communicator does: every call returns at once and its result comes later
    /// as an event, on the thread that made the control (the UI thread in the host).
    /// </summary>
    class GarminDeviceControl
    {
        private const string TcxNamespace = "http://www.garmin.com/xmlschemas/TrainingCenterDatabase/v2";
        private const string GpxNamespace = "http://www.topografix.com/GPX/1/1";
        private const string TrackPointExtensionNamespace = "http://www.garmin.com/xmlschemas/TrackPointExtension/v1";

        private SynchronizationContext context;
        private bool cancelled;

        public class FinishFindDevicesEventArgs : EventArgs
        {
            public Device[] Devices;
        }

        public class TransferProgressEventArgs : EventArgs
        {
            public string Title;
            public double Percent;
        }

        public class TransferCompleteEventArgs : EventArgs
        {
            public bool Success;
            public string XmlData;
        }

        public event EventHandler ReadyChanged;
        public event EventHandler<FinishFindDevicesEventArgs> FinishFindDevices;
        public event EventHandler<TransferProgressEventArgs> ProgressReadFromDevice;
        public event EventHandler<TransferCompleteEventArgs> FinishReadFromDevice;
        public event EventHandler<TransferCompleteEventArgs> FinishWriteToDevice;

        /// <summary>
        /// Becomes ready once the creator has attached its handlers, as the browser control does
        /// after it has loaded.
        /// </summary>
        public GarminDeviceControl()
        {
            context = SynchronizationContext.Current != null ? SynchronizationContext.Current : new SynchronizationContext();
            Later(delegate { if (ReadyChanged != null) ReadyChanged(this, EventArgs.Empty); });
        }

        /// <summary>
        /// Why the control could not start; "" when it started.
        /// </summary>
        public string ErrorText
        {
            get { return ""; }
        }

        /// <summary>
        /// The folder that stands for the connected device.
        /// </summary>
        public static string DeviceFolder
        {
            get
            {
                string folder = ConfigurationManager.AppSettings["GarminDeviceFolder"];
                if (string.IsNullOrEmpty(folder))
                    folder = "GarminDevice";
                return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, folder);
            }
        }

        public bool Initialize()
        {
            return true;
        }

        /// <summary>
        /// Finds the device the folder describes; none when the folder does not exist.
        /// </summary>
        public void FindDevices()
        {
            Later(delegate
            {
                List<Device> devices = new List<Device>();
                if (Directory.Exists(DeviceFolder))
                    devices.Add(DescribeDevice());
                if (FinishFindDevices != null)
                {
                    FinishFindDevicesEventArgs e = new FinishFindDevicesEventArgs();
                    e.Devices = devices.ToArray();
                    FinishFindDevices(this, e);
                }
            });
        }

        public void CancelReadFromDevice()
        {
            cancelled = true;
        }

        /// <summary>
        /// The activities' ids and lap summaries, without their tracks.
        /// </summary>
        public void ReadFitnessDirectory(Device device)
        {
            Read(delegate { return Compressed(History(null, false)); });
        }

        /// <summary>
        /// Every activity with its tracks.
        /// </summary>
        public void ReadTcxHistory(Device device)
        {
            Read(delegate { return Compressed(History(null, true)); });
        }

        /// <summary>
        /// The one activity whose Id is the given UTC time.
        /// </summary>
        public void ReadTcxHistory(Device device, string activityIdUtc)
        {
            Read(delegate { return Compressed(History(activityIdUtc, true)); });
        }

        /// <summary>
        /// The tracks of the folder's GPX files in one GPX document, as plain text.
        /// </summary>
        public void ReadGpxHistory(Device device)
        {
            Read(delegate
            {
                XmlDocument gpx = new XmlDocument();
                XmlElement root = gpx.CreateElement("gpx", GpxNamespace);
                root.SetAttribute("version", "1.1");
                root.SetAttribute("creator", device.DisplayName);
                gpx.AppendChild(root);
                foreach (XmlDocument file in Files("*.gpx"))
                {
                    foreach (XmlElement trk in file.GetElementsByTagName("trk", GpxNamespace))
                        root.AppendChild(gpx.ImportNode(trk, true));
                }
                return gpx.OuterXml + "\n";
            });
        }

        /// <summary>
        /// Saves the course document in the folder, named after its first course.
        /// </summary>
        public void WriteCourse(Device device, string tcxXml, string count)
        {
            Later(delegate
            {
                TransferCompleteEventArgs e = new TransferCompleteEventArgs();
                try
                {
                    XmlDocument course = new XmlDocument();
                    course.LoadXml(tcxXml.TrimStart('\uFEFF'));
                    XmlNamespaceManager ns = new XmlNamespaceManager(course.NameTable);
                    ns.AddNamespace("tcx", TcxNamespace);
                    XmlNode name = course.SelectSingleNode("//tcx:Courses/tcx:Course/tcx:Name", ns);
                    string fileName = "Course-" + (name != null ? name.InnerText : "course");
                    foreach (char c in Path.GetInvalidFileNameChars())
                        fileName = fileName.Replace(c, '_');
                    course.Save(Path.Combine(DeviceFolder, fileName + ".tcx"));
                    e.Success = true;
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine(ex.Message);
                }
                if (FinishWriteToDevice != null)
                    FinishWriteToDevice(this, e);
            });
        }

        #region The folder as a device

        private Device DescribeDevice()
        {
            string description = Path.Combine(DeviceFolder, "Device.xml");
            if (File.Exists(description))
            {
                using (StreamReader reader = new StreamReader(description))
                {
                    return (Device)new XmlSerializer(typeof(Device)).Deserialize(reader);
                }
            }
            Device device = new Device();
            device.Description = "Folder device";
            device.DisplayName = Path.GetFileName(DeviceFolder.TrimEnd(Path.DirectorySeparatorChar));
            device.SoftwareVersion = "1.0";
            device.DataTypes.DataType = new DataType[] { NewDataType("FitnessHistory", "tcx"), NewDataType("GPSData", "gpx") };
            return device;
        }

        private static DataType NewDataType(string type, string extension)
        {
            DataType dataType = new DataType();
            dataType.Type = type;
            dataType.Extension = extension;
            dataType.CanRead = true;
            return dataType;
        }

        private static IList<XmlDocument> Files(string pattern)
        {
            List<XmlDocument> documents = new List<XmlDocument>();
            string[] paths = Directory.GetFiles(DeviceFolder, pattern);
            Array.Sort(paths);
            foreach (string path in paths)
            {
                if (Path.GetFileName(path).StartsWith("Course-"))
                    continue;
                XmlDocument document = new XmlDocument();
                document.XmlResolver = null;
                document.Load(path);
                documents.Add(document);
            }
            return documents;
        }

        /// <summary>
        /// A TCX v2 document of the folder's activities: those of its TCX files, and one for each
        /// track of its GPX files. With an id, only that activity; without tracks, a directory.
        /// </summary>
        private static XmlDocument History(string activityIdUtc, bool withTracks)
        {
            XmlDocument tcx = new XmlDocument();
            XmlElement root = tcx.CreateElement("TrainingCenterDatabase", TcxNamespace);
            tcx.AppendChild(root);
            XmlElement activities = (XmlElement)root.AppendChild(tcx.CreateElement("Activities", TcxNamespace));
            List<XmlElement> found = new List<XmlElement>();
            foreach (XmlDocument file in Files("*.tcx"))
            {
                foreach (XmlElement activity in file.GetElementsByTagName("Activity", TcxNamespace))
                    found.Add((XmlElement)tcx.ImportNode(activity, true));
            }
            foreach (XmlDocument file in Files("*.gpx"))
            {
                foreach (XmlElement trk in file.GetElementsByTagName("trk", GpxNamespace))
                {
                    XmlElement activity = ActivityFromTrack(tcx, trk);
                    if (activity != null)
                        found.Add(activity);
                }
            }
            foreach (XmlElement activity in found)
            {
                XmlElement id = activity["Id", TcxNamespace];
                if (activityIdUtc != null && (id == null || XmlConvert.ToDateTime(id.InnerText, XmlDateTimeSerializationMode.Utc) != XmlConvert.ToDateTime(activityIdUtc, XmlDateTimeSerializationMode.Utc)))
                    continue;
                if (!withTracks)
                {
                    foreach (XmlNode track in new List<XmlNode>(NodeList(activity.GetElementsByTagName("Track", TcxNamespace))))
                        track.ParentNode.RemoveChild(track);
                }
                activities.AppendChild(activity);
            }
            return tcx;
        }

        private static IEnumerable<XmlNode> NodeList(XmlNodeList list)
        {
            foreach (XmlNode node in list)
                yield return node;
        }

        /// <summary>
        /// A GPX track as a TCX activity: one lap, one track per segment, the distance summed
        /// from the points, heart rate and cadence from the TrackPointExtension.
        /// </summary>
        private static XmlElement ActivityFromTrack(XmlDocument tcx, XmlElement trk)
        {
            XmlNamespaceManager ns = new XmlNamespaceManager(trk.OwnerDocument.NameTable);
            ns.AddNamespace("gpx", GpxNamespace);
            ns.AddNamespace("tpx", TrackPointExtensionNamespace);
            XmlNodeList times = trk.SelectNodes("gpx:trkseg/gpx:trkpt/gpx:time", ns);
            if (times.Count == 0)
                return null;
            DateTime start = XmlConvert.ToDateTime(times[0].InnerText, XmlDateTimeSerializationMode.Utc);
            DateTime end = XmlConvert.ToDateTime(times[times.Count - 1].InnerText, XmlDateTimeSerializationMode.Utc);

            XmlElement activity = tcx.CreateElement("Activity", TcxNamespace);
            activity.SetAttribute("Sport", "Other");
            Append(activity, "Id", XmlConvert.ToString(start, XmlDateTimeSerializationMode.Utc));
            XmlElement lap = Append(activity, "Lap", null);
            lap.SetAttribute("StartTime", XmlConvert.ToString(start, XmlDateTimeSerializationMode.Utc));
            Append(lap, "TotalTimeSeconds", XmlConvert.ToString((end - start).TotalSeconds));
            XmlElement lapDistance = Append(lap, "DistanceMeters", "0");
            Append(lap, "Calories", "0");
            Append(lap, "Intensity", "Active");
            Append(lap, "TriggerMethod", "Manual");
            double distance = 0;
            GPSPoint previous = null;
            foreach (XmlElement trkseg in trk.SelectNodes("gpx:trkseg", ns))
            {
                XmlElement track = Append(lap, "Track", null);
                foreach (XmlElement trkpt in trkseg.SelectNodes("gpx:trkpt[gpx:time]", ns))
                {
                    float lat = (float)XmlConvert.ToDouble(trkpt.GetAttribute("lat"));
                    float lon = (float)XmlConvert.ToDouble(trkpt.GetAttribute("lon"));
                    GPSPoint point = new GPSPoint(lat, lon, float.NaN);
                    if (previous != null)
                        distance += point.DistanceMetersToPoint(previous);
                    previous = point;
                    XmlElement trackpoint = Append(track, "Trackpoint", null);
                    Append(trackpoint, "Time", trkpt["time", GpxNamespace].InnerText);
                    XmlElement position = Append(trackpoint, "Position", null);
                    Append(position, "LatitudeDegrees", trkpt.GetAttribute("lat"));
                    Append(position, "LongitudeDegrees", trkpt.GetAttribute("lon"));
                    if (trkpt["ele", GpxNamespace] != null)
                        Append(trackpoint, "AltitudeMeters", trkpt["ele", GpxNamespace].InnerText);
                    Append(trackpoint, "DistanceMeters", XmlConvert.ToString(Math.Round(distance, 2)));
                    XmlNode hr = trkpt.SelectSingleNode("gpx:extensions/tpx:TrackPointExtension/tpx:hr", ns);
                    if (hr != null)
                        Append(Append(trackpoint, "HeartRateBpm", null), "Value", hr.InnerText);
                    XmlNode cad = trkpt.SelectSingleNode("gpx:extensions/tpx:TrackPointExtension/tpx:cad", ns);
                    if (cad != null)
                        Append(trackpoint, "Cadence", cad.InnerText);
                }
            }
            lapDistance.InnerText = XmlConvert.ToString(Math.Round(distance, 2));
            XmlElement name = trk["name", GpxNamespace];
            if (name != null)
                Append(activity, "Notes", name.InnerText);
            return activity;
        }

        private static XmlElement Append(XmlElement parent, string name, string text)
        {
            XmlElement element = parent.OwnerDocument.CreateElement(name, TcxNamespace);
            if (text != null)
                element.InnerText = text;
            parent.AppendChild(element);
            return element;
        }

        /// <summary>
        /// As the communicator sends it: a header line with the method and the byte count, the
        /// base64 of the gzipped document in lines, and a closing line.
        /// </summary>
        private static string Compressed(XmlDocument document)
        {
            byte[] xml = new UTF8Encoding(false).GetBytes(document.OuterXml);
            MemoryStream gzipped = new MemoryStream();
            using (GZipStream gzip = new GZipStream(gzipped, CompressionMode.Compress))
            {
                gzip.Write(xml, 0, xml.Length);
            }
            string base64 = Convert.ToBase64String(gzipped.ToArray(), Base64FormattingOptions.InsertLineBreaks).Replace("\r\n", "\n");
            return "gzip " + xml.Length + "\n" + base64 + "\n</compressed>";
        }

        #endregion

        #region Asynchronous answers

        private delegate string ReadCall();

        private void Read(ReadCall read)
        {
            cancelled = false;
            Later(delegate
            {
                if (ProgressReadFromDevice != null)
                {
                    TransferProgressEventArgs progress = new TransferProgressEventArgs();
                    progress.Title = DeviceFolder;
                    progress.Percent = 0.5;
                    ProgressReadFromDevice(this, progress);
                }
                TransferCompleteEventArgs e = new TransferCompleteEventArgs();
                if (!cancelled)
                {
                    try
                    {
                        e.XmlData = read();
                        e.Success = true;
                    }
                    catch (Exception ex)
                    {
                        System.Diagnostics.Trace.WriteLine(ex.Message);
                    }
                }
                if (FinishReadFromDevice != null)
                    FinishReadFromDevice(this, e);
            });
        }

        private void Later(SendOrPostCallback call)
        {
            context.Post(call, null);
        }

        #endregion
    }
}
