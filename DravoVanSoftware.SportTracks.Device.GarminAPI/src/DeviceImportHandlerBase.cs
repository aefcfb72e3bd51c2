using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;

using DravoVanSoftware.Common.Data;
using DravoVanSoftware.Common.Data.Fitness;
using DravoVanSoftware.Common.Data.GPS;
using DravoVanSoftware.Common.Visuals;
using DravoVanSoftware.Common.Visuals.Fitness;

namespace DravoVanSoftware.SportTracks.Device.GarminAPI
{
    /// <summary>
    /// Base class for receiving import header data from the device 
    /// </summary>
    class DeviceImportHandlerBase
    {
        /// <summary>
        /// These fields are set once in the constructor and shared by the derived import handlers.
        /// </summary>
        protected DeviceConfigurationInfo configInfo;
        protected Device device;
        protected IJobMonitor monitor;
        protected IImportResults importResults;
        protected GarminDeviceControl deviceControl;

        IDictionary<DateTime, bool> logbookActivityTimes;

        int currentActivity;
        int totalActivities;
        protected int CurrentActivity
        {
            get { return currentActivity; }
            set 
            {
                currentActivity = value;
                // The float cast avoids integer division. For example, 3 of 4 gives 0.75 rather
                // than 0. The zero guard skips the update until a total is known.
                if (totalActivities != 0)
                    monitor.PercentComplete = (((float)currentActivity) / totalActivities);
            }
        }
        protected int TotalActivities
        {
            set 
            { 
                totalActivities = value;
                // The current activity can be set before the total, so progress is recomputed once
                // the total arrives.
                if (totalActivities != 0)
                    monitor.PercentComplete = (((float)currentActivity) / totalActivities);    
            }
        }

        public DeviceImportHandlerBase(DeviceConfigurationInfo configInfo, Device device, 
            IJobMonitor monitor, IImportResults importResults, GarminDeviceControl deviceControl)
        {
            this.configInfo = configInfo;
            this.device = device;
            this.monitor = monitor;
            this.importResults = importResults;
            this.deviceControl = deviceControl;
        }

        ///<summary>
        /// Trim the text response xml by removing the trailing '\n' and '\0' characters.
        /// This is important since the XmlReader will return an exception
        /// saying it's reached the end of the doc but still needs data
        ///</summary>
        protected string TrimTextXml(string xmlData)
        {
            // Only trailing '\n' and '\0' characters are removed. Newlines inside the text are
            // kept.
            xmlData = xmlData.TrimEnd('\n', '\0');
            xmlData = xmlData.Replace("\u0004", "");
            return xmlData;
        }
        ///<summary>
        /// Trim the compressed xml response xml by removing unuseful details.
        ///</summary>
        protected string TrimCompressedXml(string xmlData)
        {
            /* Remove everything before the first \n
             * Garmin inserts the compression method and byte-count before the xml so the xmlreader fails
             * Remove the last part of xml which is not needed
             */
            int pos = xmlData.IndexOf("\n");
            // Everything from the first newline onward is kept, including that newline, which is
            // removed below. For example, "hdr\n<a/>\n</results>" becomes "\n<a/>\n</results>".
            // With no newline, the text is kept whole.
            if (pos != -1)
                xmlData = xmlData.Substring(pos);

            // remove the last part of xml, </results>, which is unneeded
            pos = xmlData.LastIndexOf("\n");
            // This cuts from the last newline to the end, so the example becomes "\n<a/>". After
            // the newlines are removed, it is "<a/>".
            if (pos != -1)
                xmlData = xmlData.Remove(pos);
            
            // Remove all newlines
            xmlData = xmlData.Replace("\n", "");
            return xmlData;
        }

        /// <summary>
        /// Causes the foreground thread that has made the call into the async completed, failed or cancelled callback,
        /// to continue execution 
        /// </summary>
        protected void SetCallForegroundThreadFlag()
        {
            //The first set is redundant; we do it solely to trigger setter code in the sync object.
            monitor.PercentComplete = 0.0f;

            // The first write only triggers the setter. The monitor must see 0.0 before -1.0, so
            // the two writes must stay in this order.
            monitor.PercentComplete = -1.0f;
        }

        /// <summary>
        /// Causes the foreground thread for an async method, that is inside a PercentComplete loop, to exit gracefully 
        /// when the async method completes successfully
        /// </summary>
        protected void SetAsyncImportCompletedFlag()
        {
            // The completion value is written first, then -2.0. Failure uses the same pattern with
            // -3.0, which is the only thing that tells the two outcomes apart.
            monitor.PercentComplete = 1.0f;
            monitor.PercentComplete = -2.0f;
        }

        /// <summary>
        /// Causes the foreground thread for an async method, that is inside a PercentComplete loop, to exit gracefully 
        /// when the async method fails
        /// </summary>
        protected void SetAsyncImportFailedFlag()
        {
            monitor.PercentComplete = 1.0f;
            monitor.PercentComplete = -3.0f;
        }

        protected bool ActivityExists(DateTime time)
        {
            if (logbookActivityTimes == null)
            {
                logbookActivityTimes = new Dictionary<DateTime, bool>();
                // With no logbook open, the set stays empty and every time is reported as new.
                if (Plugin.Instance.Application.Logbook != null)
                {
                    foreach (IActivity act in Plugin.Instance.Application.Logbook.Activities)
                    {
                        DateTime activityTime = act.StartTime;
                        // Several logbook activities can share a start time. Dictionary.Add would
                        // throw on the duplicate key, so only the first one is stored.
                        if (!logbookActivityTimes.ContainsKey(activityTime))
                            logbookActivityTimes.Add(activityTime, true);
                    }
                }
            }

            // The set is built only once, on the first call. Activities added to the logbook
            // afterwards are not seen by this handler.
            return logbookActivityTimes.ContainsKey(time);
        }

        /// <summary>
        /// Will add GPS points, elevation and timestamps for activity data, and create a GPS Series
        /// and elevation series.
        /// The route may be changed to a new instance.
        /// </summary>
        protected static DateTime AddActivityPoint(ref IGPSRoute gpsRoute, DateTime time, bool timeSpecified, double elevationMeters, bool elevationSpecified, double latitude, double longitude)
        {
            // A point without its own time takes the time of the route's last point, so it passes
            // the ordering check below.
            if (!timeSpecified)
            {
                if (gpsRoute != null)
                    time = gpsRoute.EntryDateTime(gpsRoute[gpsRoute.Count - 1]);
                else
                    time = DateTime.MinValue;
            }
            else
            {
                // We don't know what time we recorded.  Sometimes I get back timevalues with Kind=Unspecified.  We do know that
                // we downloaded from the device in local time because that's the only thing our bluetooth interface understands.
                if (time.Kind == DateTimeKind.Unspecified)
                    time = DateTime.SpecifyKind(time, DateTimeKind.Local).ToUniversalTime();

                // If the GPSRoute hasn't started, if the new time is before our old startime,
                // we need to create a new IGPSRoute and restart the starttime to the new time.
                if (gpsRoute != null && gpsRoute.StartTime == DateTime.MinValue)
                {
                    // The rebuilt route stamps every earlier point with the new time, so all
                    // points recorded before the first real timestamp share that one time.
                    IGPSRoute temp = new GPSRoute();
                    foreach (ITimeValueEntry<IGPSPoint> t in gpsRoute)
                        temp.Add(time, t.Value);

                    // The caller's reference now points to the new route instance. That is why the
                    // route is passed by ref.
                    gpsRoute = temp;

                }
            }


            // NaN marks missing elevation, so a missing value is not mistaken for zero meters.
            float elev = float.NaN;
            if (elevationSpecified)
                elev = (float)elevationMeters;
            
            IGPSPoint p = new GPSPoint((float)latitude, (float)longitude, elev);

            // Add GPS point
            if (gpsRoute == null || gpsRoute.Count == 0)
            {
                gpsRoute = new GPSRoute();
                gpsRoute.Add(time, p);
                // The first point sets the route's start time.
                return time;
            }
            else if (time >= gpsRoute.EntryDateTime(gpsRoute[gpsRoute.Count - 1]))
            {
                // Equal times are accepted, so consecutive points with the same timestamp are all
                // kept.
                gpsRoute.Add(time, p);
                return time;
            }

            // Ignore any bogus nodes as not all devices store these properly
            // Technically the only way to do this is to make a whole new GPSRoute object.
            return DateTime.MinValue;
        }

        /// <summary>
        /// Helper function to modify a track point
        /// </summary>
        protected static void AddElementTrackPoint(XmlNamespaceManager nsmgr, XmlElement element, string name, ref INumericTimeDataSeries track, DateTime time)
        {
            // The child is looked up under the parent element's own prefix, so nsmgr must define
            // that prefix.
            XmlNode node = element.SelectSingleNode("./" + element.Prefix + ":" + name, nsmgr);
            if (node != null)
            {
                try
                {
                    // XmlConvert parses with invariant culture, so "1.5" reads the same on any
                    // locale. Any parse failure skips only this one value.
                    float value = (float)XmlConvert.ToDouble(node.InnerText);
                    AddActivityTrackPoint(ref track, time, value);
                }
                catch
                {
                    // Do nothing
                }
            }
        }

        private static void AddActivityTrackPoint(ref INumericTimeDataSeries track, DateTime time, float value)
        {
            // The series is created lazily. A track whose element is never present stays null.
            if (track == null)
                track = new NumericTimeDataSeries();

            track.Add(time, value);
        }
        /// <summary>
        /// Will add GPS points, elevation and timestamps for activity data, and create a GPS Series
        /// and elevation series.  
        /// The route may be changed to a new instance.
        /// </summary>
        protected static DateTime AddActivityPoint(IActivity activity, 
            DateTime time, bool timeSpecified, 
            double elevationMeters, bool elevationSpecified,
            double latitude, double longitude)
        {
            if (!timeSpecified)
            {
                if (activity.GPSRoute != null)
                    time = activity.GPSRoute.EntryDateTime(activity.GPSRoute[activity.GPSRoute.Count - 1]);
                else
                    time = DateTime.MinValue;
            }
            else
            {
                // If the gpsRoute hasn't started, if the new time is before our old startime,
                // we need to create a new IGPSRoute and restart the starttime to the new time.
                if (activity.GPSRoute != null && activity.GPSRoute.StartTime == DateTime.MinValue)
                {
                    IGPSRoute temp = new GPSRoute();
                    foreach (ITimeValueEntry<IGPSPoint> t in activity.GPSRoute)
                        temp.Add(time, t.Value);

                    // The activity gets a new route object here, so any reference to the old route
                    // held elsewhere no longer matches the activity.
                    activity.GPSRoute = temp;

                }
            }

            

            float elev = float.NaN;
            if (elevationSpecified)
                elev = (float)elevationMeters;
            
            IGPSPoint p = new GPSPoint((float)latitude, (float)longitude, elev);

            // Add GPS point
            if (activity.GPSRoute == null || activity.GPSRoute.Count == 0)
            {
                activity.GPSRoute = new GPSRoute();
                activity.GPSRoute.Add(time, p);
                return time;
            }
            else if (time >= activity.GPSRoute.EntryDateTime(activity.GPSRoute[activity.GPSRoute.Count - 1]))
            {
                activity.GPSRoute.Add(time, p);
                return time;
            }

            // Ignore any bogus nodes date/time as not all devices store these values properly
            // Technically the only way to do this is to make a whole new GPSRoute object.
            return DateTime.MinValue;
        }

        /// <summary>
        /// Common code used to modify a track point by adding it
        /// </summary>
        protected static void AddTrackPoint(INumericTimeDataSeries track, DateTime time, float value)
        {
            // Points that are older than the series' last entry are silently dropped, so the
            // series stays in time order. Equal times are kept.
            if (track.Count == 0 || time >= track.EntryDateTime(track[track.Count - 1]))
                track.Add(time, value);
        }
    }
}
