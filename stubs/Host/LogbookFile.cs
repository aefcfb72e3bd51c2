// Stand-in for the application that loads the plug-ins: reads and writes the logbook file (XML).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Xml;
using DravoVanSoftware.Common.Data;
using DravoVanSoftware.Common.Data.Fitness;
using DravoVanSoftware.Common.Data.GPS;

namespace DravoVanSoftware.SportTracks.Host
{
    /// <summary>
    /// The logbook file: activities with their tracks, laps, pool lengths and timer pauses;
    /// categories; equipment; and each plug-in's extension text and data.
    /// </summary>
    public static class LogbookFile
    {
        private static readonly string[] ActivityFields = { "Name", "Location", "Notes", "StartTime", "HasStartTime", "UseEnteredData", "CalcSpeedFromDistanceTrack",
            "TotalTimeEntered", "TotalDistanceMetersEntered", "TotalAscendMetersEntered", "TotalDescendMetersEntered", "AverageHeartRatePerMinuteEntered",
            "MaximumHeartRatePerMinuteEntered", "AverageCadencePerMinuteEntered", "MaximumCadencePerMinuteEntered", "AveragePowerWattsEntered",
            "MaximumPowerWattsEntered", "TotalCalories", "ReferenceId" };
        private static readonly string[] LapFields = { "Rest", "Notes", "TotalDistanceMeters", "ElevationChangeMeters", "AverageHeartRatePerMinute",
            "AverageCadencePerMinute", "AveragePowerWatts", "TotalCalories" };
        private static readonly string[] PoolLengthFields = { "TotalDistanceMeters", "StrokeType", "StrokeCount" };
        private static readonly string[] EquipmentFields = { "Name", "InUse", "DatePurchased", "ExpectedLifeMonths", "ExpectedLifeHours", "ExpectedLifeKilometers", "ExtraKilometersUsed",
            "ReferenceId", "Type", "Brand", "Model", "Notes", "PurchaseLocation", "PurchasePrice", "WeightKilograms", "WeightUnits", "PhotoUrl" };
        private static readonly string[] TrackNames = { "ElevationMetersTrack", "HeartRatePerMinuteTrack", "CadencePerMinuteTrack", "PowerWattsTrack", "DistanceMetersTrack" };

        #region Reading
        public static Logbook Read(string fileName)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(fileName);
            Logbook logbook = new Logbook();
            logbook.FileName = fileName;
            XmlElement root = doc.DocumentElement;
            if (root.HasAttribute("ReferenceId"))
                logbook.ReferenceId = root.GetAttribute("ReferenceId");
            foreach (XmlElement element in Children(root, "category"))
            {
                logbook.ActivityCategories.Add(ReadCategory(element));
            }
            foreach (XmlElement element in Children(root, "activity"))
            {
                logbook.Activities.Add(ReadActivity(element, logbook));
            }
            foreach (XmlElement element in Children(root, "equipment"))
            {
                EquipmentItem item = new EquipmentItem();
                ReadFields(element, item, EquipmentFields);
                ReadExtensions(element, item);
                foreach (XmlElement used in Children(element, "usedWith"))
                {
                    item.ActivitiesUsedWith.Add(logbook.Activities[XmlConvert.ToInt32(used.GetAttribute("activity"))]);
                }
                ReadModified(element, item.Metadata);
                logbook.Equipment.Add(item);
            }
            int index = 0;
            foreach (XmlElement element in Children(root, "equipment"))
            {
                if (element.HasAttribute("partOf"))
                    logbook.Equipment[index].PartOf = logbook.Equipment[XmlConvert.ToInt32(element.GetAttribute("partOf"))];
                index++;
            }
            ReadExtensions(root, logbook);
            foreach (XmlElement element in Children(root, "extensionData"))
            {
                logbook.SetExtensionData(new Guid(element.GetAttribute("plugin")), Convert.FromBase64String(element.InnerText));
            }
            return logbook;
        }

        private static ActivityCategory ReadCategory(XmlElement element)
        {
            ActivityCategory category = new ActivityCategory(element.GetAttribute("Name"));
            if (element.HasAttribute("ReferenceId"))
                category.ReferenceId = element.GetAttribute("ReferenceId");
            if (element.HasAttribute("StoppedMetersPerSecond"))
            {
                category.StoppedMetersPerSecond = XmlConvert.ToSingle(element.GetAttribute("StoppedMetersPerSecond"));
            }
            ReadExtensions(element, category);
            foreach (XmlElement sub in Children(element, "category"))
            {
                category.AddSubCategory(ReadCategory(sub));
            }
            return category;
        }

        private static Activity ReadActivity(XmlElement element, Logbook logbook)
        {
            Activity activity = new Activity();
            ReadFields(element, activity, ActivityFields);
            activity.Category = FindCategory(logbook.ActivityCategories, element.GetAttribute("Category"));
            ReadExtensions(element, activity);
            ReadModified(element, activity.Metadata);
            foreach (XmlElement pause in Children(element, "pause"))
            {
                activity.TimerPauses.Add(new ValueRange<DateTime>(ReadTime(pause.GetAttribute("start")), ReadTime(pause.GetAttribute("end"))));
            }
            foreach (XmlElement marker in Children(element, "distanceMarker"))
            {
                activity.DistanceMarkersMeters.Add(XmlConvert.ToSingle(marker.InnerText));
            }
            foreach (XmlElement track in Children(element, "track"))
            {
                string name = track.GetAttribute("name");
                INumericTimeDataSeries series = name == "DistanceMetersTrack" ? new DistanceDataTrack() : new NumericTimeDataSeries();
                DateTime start = ReadTime(track.GetAttribute("start"));
                foreach (string[] entry in Entries(track.InnerText))
                {
                    series.Add(start.AddSeconds(XmlConvert.ToDouble(entry[0])), XmlConvert.ToSingle(entry[1]));
                }
                typeof(Activity).GetProperty(name).SetValue(activity, series, null);
            }
            foreach (XmlElement gps in Children(element, "gpsRoute"))
            {
                GPSRoute route = new GPSRoute();
                DateTime start = ReadTime(gps.GetAttribute("start"));
                foreach (string[] entry in Entries(gps.InnerText))
                {
                    route.Add(start.AddSeconds(XmlConvert.ToDouble(entry[0])),
                        new GPSPoint(XmlConvert.ToSingle(entry[1]), XmlConvert.ToSingle(entry[2]), XmlConvert.ToSingle(entry[3])));
                }
                activity.GPSRoute = route;
            }
            foreach (XmlElement lapElement in Children(element, "lap"))
            {
                ILapInfo lap = activity.Laps.Add(ReadTime(lapElement.GetAttribute("StartTime")), XmlConvert.ToTimeSpan(lapElement.GetAttribute("TotalTime")));
                ReadFields(lapElement, lap, LapFields);
                foreach (XmlElement lengthElement in Children(lapElement, "poolLength"))
                {
                    IPoolLengthInfo length = lap.PoolLengths.Add(ReadTime(lengthElement.GetAttribute("StartTime")), XmlConvert.ToTimeSpan(lengthElement.GetAttribute("TotalTime")));
                    ReadFields(lengthElement, length, PoolLengthFields);
                }
            }
            return activity;
        }

        private static IActivityCategory FindCategory(IEnumerable<IActivityCategory> categories, string name)
        {
            foreach (IActivityCategory category in categories)
            {
                if (category.Name == name)
                    return category;
                IActivityCategory found = FindCategory(category.SubCategories, name);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// Entries of a track, written as "seconds:value:value ..." separated by spaces.
        /// </summary>
        private static IEnumerable<string[]> Entries(string text)
        {
            foreach (string entry in text.Split(new char[] { ' ', '\n', '\r', '\t' }, StringSplitOptions.RemoveEmptyEntries))
            {
                yield return entry.Split(':');
            }
        }

        private static void ReadFields(XmlElement element, object item, string[] fields)
        {
            foreach (string field in fields)
            {
                if (!element.HasAttribute(field))
                    continue;
                PropertyInfo property = item.GetType().GetProperty(field);
                string text = element.GetAttribute(field);
                object value;
                Type type = property.PropertyType;
                if (type == typeof(string)) value = text;
                else if (type == typeof(bool)) value = XmlConvert.ToBoolean(text);
                else if (type == typeof(float)) value = XmlConvert.ToSingle(text);
                else if (type == typeof(int)) value = XmlConvert.ToInt32(text);
                else if (type == typeof(DateTime)) value = ReadTime(text);
                else if (type == typeof(TimeSpan)) value = XmlConvert.ToTimeSpan(text);
                else value = Enum.Parse(type, text);
                property.SetValue(item, value, null);
            }
        }

        private static void ReadExtensions(XmlElement element, ExtensionDataItem item)
        {
            foreach (XmlElement extension in Children(element, "extension"))
            {
                item.SetExtensionText(new Guid(extension.GetAttribute("plugin")), extension.InnerText);
            }
        }

        /// <summary>
        /// An item's last change; an item without one keeps the time it was read.
        /// </summary>
        private static void ReadModified(XmlElement element, IActivityMetadata metadata)
        {
            if (element.HasAttribute("Modified"))
                metadata.Modified = ReadTime(element.GetAttribute("Modified"));
        }

        private static DateTime ReadTime(string text)
        {
            return XmlConvert.ToDateTime(text, XmlDateTimeSerializationMode.Utc);
        }

        private static IEnumerable<XmlElement> Children(XmlElement parent, string name)
        {
            foreach (XmlNode node in parent.ChildNodes)
            {
                if (node is XmlElement && node.Name == name)
                    yield return (XmlElement)node;
            }
        }
        #endregion

        #region Writing
        public static void Write(Logbook logbook, string fileName)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("logbook");
            doc.AppendChild(root);
            root.SetAttribute("ReferenceId", logbook.ReferenceId);
            foreach (IActivityCategory category in logbook.ActivityCategories)
            {
                WriteCategory(root, category);
            }
            foreach (IActivity activity in logbook.Activities)
            {
                WriteActivity(root, activity);
            }
            foreach (IEquipmentItem item in logbook.Equipment)
            {
                XmlElement element = Add(root, "equipment");
                WriteFields(element, item, EquipmentFields);
                element.SetAttribute("Modified", WriteTime(item.Metadata.Modified));
                if (item.PartOf != null)
                    element.SetAttribute("partOf", XmlConvert.ToString(logbook.Equipment.IndexOf(item.PartOf)));
                WriteExtensions(element, item);
                foreach (IActivity activity in item.ActivitiesUsedWith)
                {
                    Add(element, "usedWith").SetAttribute("activity", XmlConvert.ToString(logbook.Activities.IndexOf(activity)));
                }
            }
            WriteExtensions(root, logbook);
            foreach (KeyValuePair<Guid, byte[]> data in logbook.ExtensionData)
            {
                XmlElement element = Add(root, "extensionData");
                element.SetAttribute("plugin", data.Key.ToString());
                element.InnerText = Convert.ToBase64String(data.Value);
            }
            doc.Save(fileName);
        }

        private static void WriteCategory(XmlElement parent, IActivityCategory category)
        {
            XmlElement element = Add(parent, "category");
            element.SetAttribute("Name", category.Name);
            element.SetAttribute("ReferenceId", category.ReferenceId);
            element.SetAttribute("StoppedMetersPerSecond", XmlConvert.ToString(category.StoppedMetersPerSecond));
            WriteExtensions(element, category);
            foreach (IActivityCategory sub in category.SubCategories)
            {
                WriteCategory(element, sub);
            }
        }

        private static void WriteActivity(XmlElement parent, IActivity activity)
        {
            XmlElement element = Add(parent, "activity");
            WriteFields(element, activity, ActivityFields);
            element.SetAttribute("Modified", WriteTime(activity.Metadata.Modified));
            if (activity.Category != null)
            {
                element.SetAttribute("Category", activity.Category.Name);
            }
            WriteExtensions(element, activity);
            foreach (IValueRange<DateTime> pause in activity.TimerPauses)
            {
                XmlElement pauseElement = Add(element, "pause");
                pauseElement.SetAttribute("start", WriteTime(pause.Lower));
                pauseElement.SetAttribute("end", WriteTime(pause.Upper));
            }
            foreach (float marker in activity.DistanceMarkersMeters)
            {
                Add(element, "distanceMarker").InnerText = XmlConvert.ToString(marker);
            }
            foreach (string name in TrackNames)
            {
                INumericTimeDataSeries series = (INumericTimeDataSeries)typeof(IActivity).GetProperty(name).GetValue(activity, null);
                if (series == null || series.Count == 0)
                    continue;
                StringBuilder text = new StringBuilder();
                foreach (ITimeValueEntry<float> entry in series)
                {
                    text.Append(entry.ElapsedSeconds).Append(':').Append(XmlConvert.ToString(entry.Value)).Append(' ');
                }
                XmlElement track = Add(element, "track");
                track.SetAttribute("name", name);
                track.SetAttribute("start", WriteTime(series.StartTime));
                track.InnerText = text.ToString().TrimEnd();
            }
            if (activity.GPSRoute != null && activity.GPSRoute.Count > 0)
            {
                StringBuilder text = new StringBuilder();
                foreach (ITimeValueEntry<IGPSPoint> entry in activity.GPSRoute)
                {
                    text.Append(entry.ElapsedSeconds).Append(':').Append(XmlConvert.ToString(entry.Value.LatitudeDegrees)).Append(':')
                        .Append(XmlConvert.ToString(entry.Value.LongitudeDegrees)).Append(':').Append(XmlConvert.ToString(entry.Value.ElevationMeters)).Append(' ');
                }
                XmlElement gps = Add(element, "gpsRoute");
                gps.SetAttribute("start", WriteTime(activity.GPSRoute.StartTime));
                gps.InnerText = text.ToString().TrimEnd();
            }
            foreach (ILapInfo lap in activity.Laps)
            {
                XmlElement lapElement = Add(element, "lap");
                lapElement.SetAttribute("StartTime", WriteTime(lap.StartTime));
                lapElement.SetAttribute("TotalTime", XmlConvert.ToString(lap.TotalTime));
                WriteFields(lapElement, lap, LapFields);
                foreach (IPoolLengthInfo length in lap.PoolLengths)
                {
                    XmlElement lengthElement = Add(lapElement, "poolLength");
                    lengthElement.SetAttribute("StartTime", WriteTime(length.StartTime));
                    lengthElement.SetAttribute("TotalTime", XmlConvert.ToString(length.TotalTime));
                    WriteFields(lengthElement, length, PoolLengthFields);
                }
            }
        }

        /// <summary>
        /// Writes the named properties as attributes; null strings and NaN numbers are left out.
        /// </summary>
        private static void WriteFields(XmlElement element, object item, string[] fields)
        {
            foreach (string field in fields)
            {
                object value = item.GetType().GetProperty(field).GetValue(item, null);
                string text;
                if (value == null || (value is float && float.IsNaN((float)value))) continue;
                else if (value is bool) text = XmlConvert.ToString((bool)value);
                else if (value is float) text = XmlConvert.ToString((float)value);
                else if (value is DateTime) text = WriteTime((DateTime)value);
                else if (value is TimeSpan) text = XmlConvert.ToString((TimeSpan)value);
                else text = Convert.ToString(value, CultureInfo.InvariantCulture);
                element.SetAttribute(field, text);
            }
        }

        private static void WriteExtensions(XmlElement element, object item)
        {
            ExtensionDataItem extensions = item as ExtensionDataItem;
            if (extensions == null)
                return;
            foreach (KeyValuePair<Guid, string> text in extensions.ExtensionTexts)
            {
                if (text.Value == null)
                    continue;
                XmlElement extension = Add(element, "extension");
                extension.SetAttribute("plugin", text.Key.ToString());
                extension.InnerText = text.Value;
            }
        }

        private static string WriteTime(DateTime time)
        {
            return XmlConvert.ToString(time, XmlDateTimeSerializationMode.Utc);
        }

        private static XmlElement Add(XmlElement parent, string name)
        {
            XmlElement element = parent.OwnerDocument.CreateElement(name);
            parent.AppendChild(element);
            return element;
        }
        #endregion
    }
}
