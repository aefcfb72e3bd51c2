/*
 * Keeps a per-location cache of daily forecasts in an XML file. Read loads the days into a
 * dictionary keyed by date. Write merges new days into what Read returns, drops days older than a
 * cutoff and rewrites the whole file. Both methods swallow all exceptions, so a missing or
 * malformed file reads as empty or partial data and a failed write reports nothing to the caller.
 * The attribute names in the nested tag class are used by both methods, so they define the file
 * format in one place.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

using DravoVanSoftware.Common.Data.Fitness;

namespace DravoVanSoftware.SportTracks.Weather.Wunderground.Database
{
    internal class LocationData
   {
      /// <summary>
      /// Element and attribute names of the cache file; Read and Write both use these constants, so
      /// renaming one changes the format for both directions.
      /// </summary>
      private class xmlTags
        {
            public const string rootElement = "WeatherDatabase";
            public const string date = "date";
            public const string low = "low";
            public const string high = "high";
            public const string conditions = "conditions";
            public const string conditionsText = "conditionsText";
            public const string Forecast = "Forecast";
            public const string Day = "Day";
        }

        /// <summary>
        /// Returns an empty dictionary when the file is absent or cannot be loaded; otherwise one
        /// entry per distinct parseable Day element, with missing or bad values left as NaN or
        /// Unknown.
        /// </summary>
        public static IDictionary<DateTime, DayForecastInfo> Read(string filename)
        {
           IDictionary<DateTime, DayForecastInfo> results = 
               new Dictionary<DateTime, DayForecastInfo>();

            // A missing file is the normal first-run case, not an error, so it yields an empty
            // result without entering the try block.
            if (!File.Exists(filename))
                return results;

            try
            {
                XmlDocument xmldoc = new XmlDocument();
                // With no resolver, loading does not fetch external DTDs or entities referenced by
                // the file.
                xmldoc.XmlResolver = null;
                xmldoc.Load(filename);
                XmlElement root = xmldoc.DocumentElement;

                XmlNamespaceManager nsmgr = new XmlNamespaceManager(xmldoc.NameTable);
                nsmgr.AddNamespace("ns", "urn:uuid:D0EB2ED5-49B6-44e3-B13C-CF15BE7DD7DD");
                // The Forecast and Day elements are matched only in this namespace, the same URN
                // that Write puts on the root element as its xmlns attribute.
                XmlNodeList nodeList = root.SelectNodes("ns:Forecast/ns:Day", nsmgr);

                foreach (XmlElement xmlDay in nodeList)
                {
                    // GetAttribute returns an empty string for an absent attribute, which is why
                    // the values below are tested with Length rather than for null.
                    string date = xmlDay.GetAttribute(xmlTags.date);
                    string low = xmlDay.GetAttribute(xmlTags.low);
                    string high = xmlDay.GetAttribute(xmlTags.high);
                    string cond = xmlDay.GetAttribute(xmlTags.conditions);
                    string condicionTexto = xmlDay.GetAttribute(xmlTags.conditionsText);

                    // Dates are stored as year.month.day without zero padding, the form Write
                    // produces; any other shape skips the element.
                    string[] parts = date.Split('.');
                    if (parts.Length == 3)
                    {
                        // A non-numeric or out-of-range part throws here and is caught by the
                        // outer handler, which ends the loop but keeps the days already added.
                        DateTime day = new DateTime(int.Parse(parts[0]),
                                                    int.Parse(parts[1]),
                                                    int.Parse(parts[2])).Date;

                        // If the file lists the same date twice, the first element wins and later
                        // ones are ignored.
                        if (!results.ContainsKey(day))
                        {
                            // NaN and Unknown are the "no value" markers that Write leaves out of
                            // the file, so absent attributes read back as the same markers.
                            float Low = float.NaN;
                            float High = float.NaN;
                            WeatherConditions.Type Conditions = WeatherConditions.Type.Unknown;

                            if (low.Length > 0)
                            {
                                try
                                {
                                    // XmlConvert parses culture-independently, matching the
                                    // XmlConvert.ToString used by Write; a bad value leaves Low as
                                    // NaN instead of dropping the day.
                                    Low = System.Xml.XmlConvert.ToSingle(low);
                                }
                                catch { }
                            }
                            if (high.Length > 0)
                            {
                                try
                                {
                                    High = System.Xml.XmlConvert.ToSingle(high);
                                }
                                catch { }
                            }
                            if (cond.Length > 0)
                            {
                                try
                                {
                                    // Enum.Parse expects the enum name as Write stores it via
                                    // ToString; an unrecognised name leaves the type Unknown.
                                    Conditions = (WeatherConditions.Type)(Enum.Parse(typeof(WeatherConditions.Type), cond));
                                }
                                catch { }
                            }

                            results.Add(day,
                                new DayForecastInfo(Low, 
                                    High, 
                                    Conditions,
                                    condicionTexto));
                        }
                    }
                }
            }
            catch (Exception) 
            { }

            return results;
        }

        /// <summary>
        /// Merges newData over the existing file contents and rewrites the file, keeping only days
        /// on or after today minus keepDays; a keepDays of zero means the provider-wide default.
        /// </summary>
        public static void Write(string filename, 
                                 IDictionary<DateTime, DayForecastInfo> newData,
                                 int keepDays)
        {
            // With nothing new to add the file is left untouched, so expired days are only pruned
            // when fresh data arrives.
            if (newData.Count == 0)
                return;

            try
            {
                // read any existing data
                IDictionary<DateTime, DayForecastInfo> data = Read(filename);

                // add or update new/existing days
                foreach (KeyValuePair<DateTime, DayForecastInfo> day in newData)
                {
                    // For a day already on file the four values from newData are set on the entry
                    // returned by Read; days not in newData keep their stored values.
                    if (data.ContainsKey(day.Key))
                    {
                        DayForecastInfo existingDay = data[day.Key];

                        existingDay.LowCelsius = day.Value.LowCelsius;
                        existingDay.HighCelsius = day.Value.HighCelsius;
                        existingDay.Conditions = day.Value.Conditions;
                        existingDay.ConditionsText = day.Value.ConditionsText;
                    }
                    else
                    {
                        data.Add(day.Key, day.Value);
                    }
                }

                // write data, removing expired days (older than keepDays)

                if (keepDays == 0)
                    keepDays = WundergroundWeatherProvider.KeepDays;

                // The cutoff is inclusive: with keepDays 10, a day exactly 10 days before today is
                // still written, and one 11 days before is dropped.
                DateTime oldestDate = DateTime.Today.AddDays(-keepDays);

               // Ensures the cache folder exists before saving; any failure here is swallowed by
               // the catch below.
               System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(filename));

               XmlDocument xmldoc = new XmlDocument();
                XmlDeclaration xmldecl = xmldoc.CreateXmlDeclaration("1.0", "utf-8", null);
                // The document has no element yet, so the declaration is inserted as the only
                // child and stays ahead of the root appended later.
                xmldoc.InsertBefore(xmldecl, xmldoc.DocumentElement);

                XmlElement root = xmldoc.CreateElement(xmlTags.rootElement);
                // Puts the same URN on the root that Read uses to select Forecast and Day.
                root.SetAttribute("xmlns", "urn:uuid:D0EB2ED5-49B6-44e3-B13C-CF15BE7DD7DD");
                
                XmlElement forecastEl = xmldoc.CreateElement(xmlTags.Forecast);
                root.AppendChild(forecastEl);
                
                foreach (KeyValuePair<DateTime, DayForecastInfo> entry in data)
                {
                    // Expired days are filtered here rather than removed from the dictionary, so
                    // the in-memory merge is complete but the file is pruned.
                    if (entry.Key >= oldestDate)
                    {
                        XmlElement row = xmldoc.CreateElement(xmlTags.Day);
                        forecastEl.AppendChild(row);
                        // Month and day are written unpadded, so month 3 gives "3", which the dot
                        // split and int.Parse in Read accept.
                        row.SetAttribute(xmlTags.date, entry.Key.Year.ToString() + "." + entry.Key.Month.ToString() + "." + entry.Key.Day.ToString());
                        // NaN temperatures and an Unknown type are omitted as attributes; Read
                        // restores them as the same defaults.
                        if (!float.IsNaN(entry.Value.LowCelsius))
                            row.SetAttribute(xmlTags.low, XmlConvert.ToString(entry.Value.LowCelsius));
                        if (!float.IsNaN(entry.Value.HighCelsius))
                            row.SetAttribute(xmlTags.high, XmlConvert.ToString(entry.Value.HighCelsius));
                        if (entry.Value.Conditions != WeatherConditions.Type.Unknown)
                            row.SetAttribute(xmlTags.conditions, entry.Value.Conditions.ToString());
                        // The text is always written, possibly empty, so Read always finds the
                        // attribute.
                        row.SetAttribute(xmlTags.conditionsText, entry.Value.ConditionsText);
                    }
                }
                // The root is attached only after all rows are built, and the save replaces the
                // whole file.
                xmldoc.AppendChild(root);
                xmldoc.Save(filename);
            }
            catch
            { }
        }
   }
}
