/*
 * Exchanges fitness activities with a remote JSON service. Static methods build a URL from the
 * inherited base address, send a GET, POST, PUT or DELETE through the inherited request helpers,
 * and turn the response text into plain result objects. Outgoing activities are wrapped in
 * FitnessActivityPostData, whose JsonConverter attribute makes Json.NET write them through
 * FitnessActivityPostDataSerializer. Incoming activities are parsed by FitnessActivityData, which
 * hands each lap to FitnessActivityLapData.Create and each pool length to
 * FitnessActivityPoolLength. On the wire, tracks are flat arrays that alternate whole seconds from
 * the activity start with a value; the writer measures from activity.StartTime and the reader adds
 * the seconds back to start_time.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.IO;
using System.Xml;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Windows.Forms;
using DravoVanSoftware.Common.Visuals;
using DravoVanSoftware.Common.Data;
using DravoVanSoftware.Common.Data.Fitness;
using DravoVanSoftware.Common.Data.GPS;
using DravoVanSoftware.Common.Data.Measurement;

namespace DravoVanSoftware.SportTracks.OnlineSyncPlugin.Service
{
    /// <summary>
    /// Holds no instance state: every operation is a static method that takes the login cookie and
    /// builds its own request.
    /// </summary>
    class ActivityService : RemoteService
    {
        /// <summary>
        /// Fetches one page of activity summaries changed after a cutoff. The query carries the
        /// shared page size, the page number and the cutoff as an XML dateTime string. For example,
        /// page 2 gives "...&amp;page=2&amp;modifiedAfter=..." with the cutoff formatted by
        /// XmlConvert. The response text is handed unparsed to GetFitnessActivityListResult.
        /// </summary>
        public static GetFitnessActivityListResult GetFitnessActivities(LoginCookie cookie, int page, DateTime? modified)
        {
            // Fallback lower bound used when the caller passes no modification time, so the query
            // always carries a modifiedAfter value.
            DateTime modifiedAfter = new DateTime(2010, 1, 1);
            if (modified.HasValue)
            {
                modifiedAfter = modified.Value;
            }
            string url = baseUrl + "fitnessActivities";
            // XmlDateTimeSerializationMode.Utc converts local times to UTC before formatting, so
            // the cutoff is sent in UTC whatever the caller's time zone.
            url += "?pageSize=" + FetchSize + "&page=" + page.ToString() + "&modifiedAfter=" + XmlConvert.ToString(modifiedAfter, XmlDateTimeSerializationMode.Utc);
            HttpWebRequest request = CreateJSONRequest(url, "GET", cookie, null);
            string response = ReadToEnd(request);
            return new GetFitnessActivityListResult(response);
        }

        /// <summary>
        /// Requests the given URI exactly as passed, without prefixing baseUrl, so it must be a
        /// complete address such as FitnessActivityInfo.uri. The same URI is passed on so the
        /// parsed result can derive its numeric id from it.
        /// </summary>
        public static FitnessActivityData GetFitnessActivity(LoginCookie cookie, string uri)
        {
            HttpWebRequest request = CreateJSONRequest(uri, "GET", cookie, null);
            string response = ReadToEnd(request);
            return new FitnessActivityData(uri, response);
        }

        /// <summary>
        /// Posts a new activity and returns the address the service assigns to it. The response
        /// must be a JSON object, because JObject.Parse throws on anything else.
        /// </summary>
        public static CreateResult CreateFitnessActivity(LoginCookie cookie, IActivity activity)
        {
            string url = baseUrl + "fitnessActivities";
            FitnessActivityPostData postData = new FitnessActivityPostData(activity);
            HttpWebRequest request = CreateJSONRequest(url, "POST", cookie, postData);
            string json = ReadToEnd(request);
            string uri = "";
            JObject response = JObject.Parse(json);
            JToken uris;
            // The first entry of the "uris" array becomes the result. If the key is missing, is
            // not an array or is empty, the URI stays "" and the caller gets a CreateResult with
            // an empty address.
            if (response.TryGetValue("uris", out uris) && uris is JArray)
            {
                JArray uriList = uris as JArray;
                if (uriList.Count > 0)
                {
                    uri = uriList[0].ToString();
                }
            }
            return new CreateResult(uri);
        }

        /// <summary>
        /// Replaces the activity stored under the numeric id, for example baseUrl +
        /// "fitnessActivities/12345". The response body is read and discarded, and true is returned
        /// whenever ReadToEnd returns.
        /// </summary>
        public static bool UpdateFitnessActivity(LoginCookie cookie, long nid, IActivity activity)
        {
            string url = baseUrl + "fitnessActivities/" + nid;
            FitnessActivityPostData postData = new FitnessActivityPostData(activity);
            HttpWebRequest request = CreateJSONRequest(url, "PUT", cookie, postData);
            ReadToEnd(request);
            return true;
        }

        /// <summary>
        /// Deletes by numeric id at the same URL shape as the update. The body is not inspected,
        /// and the method returns true once ReadToEnd returns.
        /// </summary>
        public static bool DeleteFitnessActivity(LoginCookie cookie, long nid)
        {
            string url = baseUrl + "fitnessActivities/" + nid;
            HttpWebRequest request = CreateJSONRequest(url, "DELETE", cookie, null);
            ReadToEnd(request);
            return true;
        }

        /// <summary>
        /// One summary entry from the "items" array of a listing response.
        /// </summary>
        public class FitnessActivityInfo
        {
            public DateTime startTime;
            public string sportType;
            public string name;
            public DateTime created;
            public DateTime changed;
            public string uri;
            public long nid;

            public FitnessActivityInfo(JToken info)
            {
                // Every field read here is required: a missing key leaves a null token, and the
                // DateTime cast or ToString call then throws.
                startTime = (DateTime)info["start_time"];
                sportType = info["type"].ToString();
                name = info["name"].ToString();
                created = (DateTime)info["created"];
                changed = (DateTime)info["changed"];
                uri = info["uri"].ToString();
                // The numeric id is the last path segment of the URI, so
                // ".../fitnessActivities/12345" gives 12345. Without any '/' the id stays 0, and a
                // non-numeric last segment makes XmlConvert.ToInt64 throw.
                int lastSeparator = uri.LastIndexOf('/');
                if (lastSeparator != -1)
                {
                    nid = XmlConvert.ToInt64(uri.Substring(lastSeparator + 1));
                }
            }
        }

        /// <summary>
        /// A parsed listing page: the reported size, the summaries on this page and the URIs the
        /// service lists as deleted.
        /// </summary>
        public class GetFitnessActivityListResult
        {
            public int TotalActivities;
            public IList<FitnessActivityInfo> Activities = new List<FitnessActivityInfo>();
            public IList<string> DeletedActivityUris = new List<string>();

            public GetFitnessActivityListResult(string json)
            {
                JObject response = JObject.Parse(json);
                // "size" is parsed with XmlConvert, so the text is read the same way in every
                // culture. A non-integer value throws.
                TotalActivities = XmlConvert.ToInt32(response["size"].ToString());
                // "items" is required; if it is present but not an array, the cast throws.
                JArray activities = (JArray)response["items"];
                foreach (JToken activityInfo in activities)
                {
                    Activities.Add(new FitnessActivityInfo(activityInfo));
                }

                JToken summaries;
                // "deleted" is optional. When it is absent or not an array, DeletedActivityUris
                // stays empty.
                if (response.TryGetValue("deleted", out summaries) && summaries is JArray)
                {
                    JArray deletedSummaries = summaries as JArray;
                    foreach (JToken uri in deletedSummaries)
                    {
                        DeletedActivityUris.Add(uri.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Writes a FitnessActivityPostData as the JSON object the service accepts. It reads the
        /// wrapped activity and its computed ActivityInfo, and the writer helpers come from
        /// ObjectSerializer.
        /// </summary>
        public class FitnessActivityPostDataSerializer : ObjectSerializer
        {
            public override bool CanConvert(Type objectType)
            {
                // Accepts FitnessActivityPostData and any subclass, which matches the
                // JsonConverter attribute on that class.
                return typeof(FitnessActivityPostData).IsAssignableFrom(objectType);
            }

            /// <summary>
            /// Writes a GPS route as a flat array that alternates whole seconds with [latitude,
            /// longitude] pairs. This is the layout FitnessActivityData reads back with index += 2.
            /// Returns false without writing anything when the route is null or empty, so the
            /// property is left out.
            /// </summary>
            private bool WriteTrackData(JsonWriter writer, DateTime activityStart, string name, IGPSRoute route)
            {
                if (route == null || route.Count == 0) return false;

                TimeSpan offset = route.StartTime - activityStart;
                writer.WritePropertyName(name);
                writer.WriteStartArray();

                double seconds;
                foreach (var entry in route)
                {
                    // Seconds are shifted to the activity start and then truncated by the long
                    // cast. A route starting 5 s after the activity, with an entry at 9.8 s
                    // elapsed, gives 14.8 and is written as 14.
                    seconds = offset.TotalSeconds + entry.ElapsedSeconds;
                    // Points recorded before the activity start would get negative offsets, so
                    // they are left out.
                    if (seconds < 0) continue;

                    writer.WriteValue((long)seconds);
                    writer.WriteStartArray();
                    writer.WriteValue(entry.Value.LatitudeDegrees);
                    writer.WriteValue(entry.Value.LongitudeDegrees);
                    writer.WriteEndArray();
                }

                writer.WriteEndArray();

                return true;
            }

            /// <summary>
            /// Writes a numeric series as a flat array of seconds and values. The property name and
            /// array are opened only at the first non-NaN value, so a series that is all NaN writes
            /// nothing. The return value tells the caller whether anything was written, and
            /// WriteJson uses it to fall back to GPS distance.
            /// </summary>
            private bool WriteTrackData(JsonWriter writer, DateTime activityStart, string name, INumericTimeDataSeries dataSeries, bool intValue)
            {
                if (dataSeries == null || dataSeries.Count == 0) return false;

                bool hasValue = false;
                // Placeholder only; the real offset is assigned when the first usable value is
                // found.
                TimeSpan offset = TimeSpan.Zero;

                double seconds;
                foreach (var entry in dataSeries)
                {
                    if (float.IsNaN(entry.Value)) continue;

                    if (!hasValue)
                    {
                        hasValue = true;
                        // The offset is taken from the series start. Each entry's elapsed
                        // seconds are then added to it, so the times stay relative to the activity
                        // start.
                        offset = dataSeries.StartTime - activityStart;
                        writer.WritePropertyName(name);
                        writer.WriteStartArray();
                    }

                    seconds = offset.TotalSeconds + entry.ElapsedSeconds;
                    writer.WriteValue((long)seconds);

                    // Integer tracks are truncated toward zero, so a heart rate of 142.8 is
                    // written as 142.
                    if (intValue)
                    {
                        writer.WriteValue((int)entry.Value);
                    }
                    else
                    {
                        writer.WriteValue(entry.Value);
                    }
                }

                // Closes the array only if one was opened, which keeps the writer's nesting
                // balanced for series without values.
                if (hasValue)
                {
                    writer.WriteEndArray();
                }

                return hasValue;
            }

            /// <summary>
            /// Returns true as soon as any lap has pool lengths. WriteJson then treats the activity
            /// as a pool swim and leaves out cadence and power at activity level, at lap level and
            /// in the tracks.
            /// </summary>
            private bool HasPoolLengths(IActivity activity)
            {
                foreach (var lap in activity.Laps)
                {
                    if (lap.PoolLengths.Count > 0) return true;
                }
                return false;
            }

            /// <summary>
            /// Writes one JSON object in this order: summary figures, privacy, name and notes,
            /// calories and elevation, speed, heart rate, cadence and power, location name, timer
            /// stops, laps, then the time tracks. The serializer argument is not used.
            /// </summary>
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                IActivity activity = (value as FitnessActivityPostData).activity;
                writer.WriteStartObject();

                // Distance, time, averages and maxima come from the computed ActivityInfo for this
                // activity, not from raw activity fields.
                ActivityInfo info = ActivityInfoCache.Instance.GetInfo(activity);
                bool poolSwim = HasPoolLengths(activity);

                // The start time is formatted with the activity's own UTC offset, which is also
                // sent in hours. An offset of -05:30, for example, gives a timezone of -5.5.
                WriteNameStringValue(writer, "start_time", ToDateTime(activity.StartTime, activity.TimeZoneUtcOffset));
                WriteNameDoubleValue(writer, "timezone", activity.TimeZoneUtcOffset.TotalHours);
                WriteNameDoubleValue(writer, "total_distance", info.DistanceMeters);
                WriteNameDoubleValue(writer, "duration", info.Time.TotalSeconds);

                ActivityCategorySyncInfo categorySync = new ActivityCategorySyncInfo(activity.Category);
                // The sport comes from the category's sync settings, and DefaultSport is used when
                // the category has none.
                string type = categorySync.Sport ?? ActivityCategorySyncInfo.DefaultSport;
                WriteNameStringValue(writer, "type", type);

                ActivityCategorySyncInfo.Sharing? share = categorySync.Share;
                // Privacy is written only when the category sets a sharing level other than
                // Default. None and Private both become "private".
                if (share.HasValue && share != ActivityCategorySyncInfo.Sharing.Default)
                {
                    switch (share.Value)
                    {
                        case ActivityCategorySyncInfo.Sharing.None:
                        case ActivityCategorySyncInfo.Sharing.Private:
                            WriteNameStringValue(writer, "privacy", "private");
                            break;
                        case ActivityCategorySyncInfo.Sharing.Friends:
                            WriteNameStringValue(writer, "privacy", "friends");
                            break;
                        case ActivityCategorySyncInfo.Sharing.Public:
                            WriteNameStringValue(writer, "privacy", "public");
                            break;
                    }
                }

                string name = activity.Name;
                // An activity with an empty name is sent under its category path instead.
                if (name.Length==0) name = CategoryPrefiller.CategoryPath(activity.Category, false);
                WriteNameStringValue(writer, "name", name);

                WriteNameStringValue(writer, "notes", activity.Notes);
                // Calories are sent as kilojoules, so 500 kcal goes out as about 2092.
                // FitnessActivityData stores the value it reads back in the same unit.
                WriteNameDoubleValue(writer, "calories", Energy.Convert(activity.TotalCalories, Energy.Units.Kilocalorie, Energy.Units.Kilojoule));

                // Without a selected climb zone the user-entered ascent and descent totals are
                // sent. With one, the totals are computed through that zone. In both cases the
                // descent is sent negated.
                IZoneCategory climbZone = Plugin.Instance.Application.DisplayOptions.SelectedClimbZone;
                if (climbZone == null)
                {
                    WriteNameFloatValue(writer, "elevation_gain", activity.TotalAscendMetersEntered);
                    WriteNameFloatValue(writer, "elevation_loss", -activity.TotalDescendMetersEntered);
                }
                else
                {
                    WriteNameFloatValue(writer, "elevation_gain", (float)info.TotalAscendingMeters(climbZone));
                    WriteNameFloatValue(writer, "elevation_loss", (float)-info.TotalDescendingMeters(climbZone));
                }
                WriteNameDoubleValue(writer, "avg_speed", info.AverageSpeedMetersPerSecond);
                WriteNameDoubleValue(writer, "max_speed", info.FastestSpeedMetersPerSecond);
                WriteNameFloatZeroValue(writer, "avg_heartrate", info.AverageHeartRate);
                WriteNameFloatZeroValue(writer, "max_heartrate", info.MaximumHeartRate);
                // Cadence and power summaries are left out for pool swims; see HasPoolLengths.
                if (!poolSwim)
                {
                    WriteNameFloatZeroValue(writer, "avg_cadence", info.AverageCadence);
                    WriteNameFloatZeroValue(writer, "max_cadence", info.MaximumCadence);
                    WriteNameFloatZeroValue(writer, "avg_power", info.AveragePower);
                    WriteNameFloatZeroValue(writer, "max_power", info.MaximumPower);
                }
                WriteNameStringValue(writer, "location_name", activity.Location);

                // Each pause becomes a two-element [start, end] array of formatted times.
                // FitnessActivityData reads them back into ValueRange<DateTime> values.
                if (activity.TimerPauses.Count > 0)
                {
                    writer.WritePropertyName("timer_stops");
                    writer.WriteStartArray();
                    foreach (var range in activity.TimerPauses)
                    {
                        writer.WriteStartArray();
                        writer.WriteValue(ToDateTime(range.Lower, activity.TimeZoneUtcOffset));
                        writer.WriteValue(ToDateTime(range.Upper, activity.TimeZoneUtcOffset));
                        writer.WriteEndArray();
                    }
                    writer.WriteEndArray();
                }

                // Laps are numbered from 1. lapInfos is indexed in step with activity.Laps, so it
                // must hold at least as many entries as there are laps.
                if (activity.Laps.Count>0)
                {
                    writer.WritePropertyName("laps");
                    writer.WriteStartArray();
                    int lapIndex = 1;
                    IList<LapDetailInfo> lapInfos = info.LapDetailInfo(ActivityLapsType.RecordedLapsType);
                    for (int i = 0; i < activity.Laps.Count; i++)
                    {
                        LapDetailInfo lapInfo = lapInfos[i];
                        writer.WriteStartObject();
                        WriteNameFloatValue(writer, "number", lapIndex);
                        // The reader matches "rest" case-insensitively, so a lap sent here as
                        // "active" comes back with rest set to false.
                        WriteNameStringValue(writer, "type", lapInfo.Rest ? "rest" : "active");
                        WriteNameStringValue(writer, "start_time", ToDateTime(lapInfo.StartTime, activity.TimeZoneUtcOffset));
                        WriteNameFloatValue(writer, "distance", lapInfo.LapDistanceMeters);
                        WriteNameDoubleValue(writer, "duration", lapInfo.LapElapsed.TotalSeconds);
                        WriteNameDoubleValue(writer, "calories", Energy.Convert(activity.Laps[i].TotalCalories, Energy.Units.Kilocalorie, Energy.Units.Kilojoule));
                        // The average speed is written only for laps with positive elapsed time,
                        // which avoids a division by zero. For example, 1000 m in 250 s gives 4
                        // m/s.
                        if (lapInfo.LapElapsed.TotalSeconds>0) WriteNameDoubleValue(writer, "avg_speed", lapInfo.LapDistanceMeters / lapInfo.LapElapsed.TotalSeconds);
                        WriteNameFloatValue(writer, "avg_heartrate", lapInfo.AverageHeartRatePerMinute);
                        WriteNameFloatValue(writer, "max_heartrate", lapInfo.MaximumHeartRatePerMinute);
                        if (!poolSwim)
                        {
                            WriteNameFloatValue(writer, "avg_cadence", lapInfo.AverageCadencePerMinute);
                            WriteNameFloatValue(writer, "max_cadence", lapInfo.MaximumCadencePerMinute);
                            WriteNameFloatValue(writer, "avg_power", lapInfo.AveragePowerWatts);
                            WriteNameFloatValue(writer, "max_power", lapInfo.MaximumPowerWatts);
                        }

                        // Pool lengths are nested inside their lap. Each start is measured in
                        // seconds from the activity start, not the lap start, so a length
                        // beginning 90 s into the activity has start 90.
                        if (lapInfo.PoolLengths.Count > 0)
                        {
                            writer.WritePropertyName("pool_lengths");
                            writer.WriteStartArray();
                            foreach (IPoolLengthInfo poolLength in lapInfo.PoolLengths)
                            {
                                writer.WriteStartObject();

                                TimeSpan offset = poolLength.StartTime - activity.StartTime;
                                WriteNameDoubleValue(writer, "start", offset.TotalSeconds);
                                WriteNameDoubleValue(writer, "time", poolLength.TotalTime.TotalSeconds);
                                WriteNameFloatValue(writer, "dist", poolLength.TotalDistanceMeters);
                                WriteNameFloatValue(writer, "strokes", poolLength.StrokeCount);
                                // This mapping mirrors the one in the FitnessActivityPoolLength
                                // constructor. Any stroke type not listed is sent as
                                // "unspecified".
                                string poolType = "unspecified";
                                switch (poolLength.StrokeType)
                                {
                                    case SwimStroke.Type.Backstroke: poolType = "backstroke"; break;
                                    case SwimStroke.Type.Breaststroke: poolType = "breaststroke"; break;
                                    case SwimStroke.Type.Butterfly: poolType = "butterfly"; break;
                                    case SwimStroke.Type.Drill: poolType = "drill"; break;
                                    case SwimStroke.Type.Freestyle: poolType = "freestyle"; break;
                                    case SwimStroke.Type.Mixed: poolType = "mixed"; break;
                                }
                                WriteNameStringValue(writer, "type", poolType);
                                writer.WriteEndObject();
                            }
                            writer.WriteEndArray();
                        }

                        writer.WriteEndObject();
                        lapIndex++;
                    }
                    writer.WriteEndArray();
                }

                // The location track comes first, and its return value is not needed because no
                // fallback depends on it.
                WriteTrackData(writer, activity.StartTime, "location", activity.GPSRoute);
                {
                    // Without a GPS route, the activity's own elevation track is sent unchanged.
                    INumericTimeDataSeries filledInElevationTrack = activity.ElevationMetersTrack;
                    //if there's a GPS track, make sure we don't have any gaps
                    if (activity.GPSRoute != null && activity.GPSRoute.Count > 0)
                    {
                        // Each entry keeps its absolute time from EntryDateTime. The new series
                        // therefore starts at the first GPS point that has an elevation, and
                        // WriteTrackData measures its offsets from there.
                        filledInElevationTrack = new NumericTimeDataSeries();
                        foreach (var entry in activity.GPSRoute)
                        {
                            if (!float.IsNaN(entry.Value.ElevationMeters))
                            {
                                filledInElevationTrack.Add(activity.GPSRoute.EntryDateTime(entry), entry.Value.ElevationMeters);
                            }
                        }
                    }
                    WriteTrackData(writer, activity.StartTime, "elevation", filledInElevationTrack, false);
                }
                //If we don't have explicit distance, use the distance computed from the GPS
                if (!WriteTrackData(writer, activity.StartTime, "distance", activity.DistanceMetersTrack, false)
                    && activity.GPSRoute != null)
                {
                    // This fallback also runs when an explicit distance track exists but holds
                    // only NaN values, because WriteTrackData returns false in that case too.
                    WriteTrackData(writer, activity.StartTime, "distance", activity.GPSRoute.GetDistanceMetersTrack(), false);
                }
                // Heart rate, cadence and power are sent as whole numbers.
                WriteTrackData(writer, activity.StartTime, "heartrate", activity.HeartRatePerMinuteTrack, true);
                if (!poolSwim)
                {
                    WriteTrackData(writer, activity.StartTime, "cadence", activity.CadencePerMinuteTrack, true);
                    WriteTrackData(writer, activity.StartTime, "power", activity.PowerWattsTrack, true);
                }

                writer.WriteEndObject();
            }
        }

        /// <summary>
        /// Json.NET uses FitnessActivityPostDataSerializer whenever it serializes this type, so the
        /// wrapper needs no serializable members of its own.
        /// </summary>
        [JsonConverter(typeof(FitnessActivityPostDataSerializer))]
        public class FitnessActivityPostData
        {
            /// <summary>
            /// The activity to be sent; only the serializer reads it.
            /// </summary>
            public IActivity activity;

            public FitnessActivityPostData(IActivity activity)
            {
                this.activity = activity;
            }
        }

        /// <summary>
        /// A full activity parsed from the service's JSON. Optional figures keep NaN when the
        /// response leaves them out, so callers can tell "absent" from zero.
        /// </summary>
        public class FitnessActivityData
        {
            public string uri;															// read-only
            public long nid;															// read-only
            public string name = "";
            public string notes = "";
            public DateTime startTime;
            public float timezone;                   // hours
            public float totalDistance;               // meters
            public double duration;                    // seconds
            public string sportType;
            public float kilojoules;                  // kJ
            public float elevationGain = float.NaN;    // meters (egain)
            public float elevationLoss = float.NaN;    // meters (-eloss)
            public float avgSpeed = float.NaN;        // meters/second
            public float maxSpeed = float.NaN;        // meters/second
            public float avgHeartRate = float.NaN;    // bpm
            public float maxHeartRate = float.NaN;    // bpm
            public float avgCadence = float.NaN;      // rpm
            public float maxCadence = float.NaN;      // rpm
            public float avgPower = float.NaN;        // watts
            public float maxPower = float.NaN;        // watts
            public string locationName = "";
            public IList<FitnessActivityLapData> laps = new List<FitnessActivityLapData>();
            public IDictionary<string, INumericTimeDataSeries> dataTracks = new Dictionary<string, INumericTimeDataSeries>();
            public IGPSRoute gpsRoute;
            public IList<IValueRange<DateTime>> timerStops = new List<IValueRange<DateTime>>();

            public FitnessActivityData(string uri, string json)
            {
                this.uri = uri;
                // Derives the numeric id from the last URI segment, in the same way as
                // FitnessActivityInfo.
                int lastSeparator = uri.LastIndexOf('/');
                if (lastSeparator != -1)
                {
                    nid = XmlConvert.ToInt64(uri.Substring(lastSeparator + 1));
                }

                JObject entry = JObject.Parse(json);
                // Start time, timezone, total distance, duration and type are required; a missing
                // key makes the cast or ToString throw.
                startTime = (DateTime)entry["start_time"];
                timezone = (float)entry["timezone"];
                totalDistance = (float)entry["total_distance"];
                duration = (float)entry["duration"];
                sportType = entry["type"].ToString();

                JToken curElement;
                if (entry.TryGetValue("name", out curElement))
                {
                    name = curElement.ToString();
                }
                if (entry.TryGetValue("notes", out curElement))
                {
                    // Bare line feeds become CR LF pairs, so "a\nb" is stored as "a\r\nb".
                    notes = curElement.ToString().Replace("\n", "\r\n");
                }
                if (entry.TryGetValue("location_name", out curElement))
                {
                    locationName = curElement.ToString();
                }
                if (entry.TryGetValue("calories", out curElement))
                {
                    // Stored as it arrives, in kilojoules, which matches what the serializer
                    // sends.
                    kilojoules = (float)curElement;
                }
                if (entry.TryGetValue("elevation_gain", out curElement))
                {
                    elevationGain = (float)curElement;
                }
                if (entry.TryGetValue("elevation_loss", out curElement))
                {
                    elevationLoss = (float)curElement;
                }
                if (entry.TryGetValue("avg_speed", out curElement))
                {
                    avgSpeed = (float)curElement;
                }
                if (entry.TryGetValue("max_speed", out curElement))
                {
                    maxSpeed = (float)curElement;
                }
                if (entry.TryGetValue("avg_heartrate", out curElement))
                {
                    avgHeartRate = (float)curElement;
                }
                if (entry.TryGetValue("max_heartrate", out curElement))
                {
                    maxHeartRate = (float)curElement;
                }
                if (entry.TryGetValue("avg_cadence", out curElement))
                {
                    avgCadence = (float)curElement;
                }
                if (entry.TryGetValue("max_cadence", out curElement))
                {
                    maxCadence = (float)curElement;
                }
                if (entry.TryGetValue("avg_power", out curElement))
                {
                    avgPower = (float)curElement;
                }
                if (entry.TryGetValue("max_power", out curElement))
                {
                    maxPower = (float)curElement;
                }

                // Each element is cast to JObject. Create returns null for a lap without
                // start_time or with a missing or zero duration, and such laps are dropped.
                if (entry.TryGetValue("laps", out curElement) && curElement is JArray)
                {
                    foreach (JObject rawLap in (JArray)curElement)
                    {
                        FitnessActivityLapData lap = FitnessActivityLapData.Create(rawLap);
                        if (lap!=null) laps.Add(lap);
                    }
                }

                // Location is a flat array that alternates seconds with [lat, lon]. At least one
                // pair (count >= 2) is needed before a route is built, so gpsRoute stays null
                // otherwise.
                if (entry.TryGetValue("location", out curElement) && curElement is JArray)
                {
                    JArray locations = (JArray)curElement;
                    int index, count = locations.Count;
                    if (count >= 2)
                    {
                        // Elevations are indexed by whole second so that each GPS point can pick
                        // up the elevation recorded at the same second.
                        IDictionary<long, float> rawElevations = new Dictionary<long, float>();
                        if (entry.TryGetValue("elevation", out curElement) && curElement is JArray)
                        {
                            JArray elevations = (JArray)curElement;
                            int curCount = elevations.Count;
                            for (index = 0; index < curCount; index += 2)
                            {
                                // Seconds pass through float and are then truncated, so 12.9
                                // becomes 12 and matching is done per whole second.
                                long seconds = (long)(float)elevations[index];
                                float elevation = (float)elevations[index + 1];
                                // When two elevation samples truncate to the same second, the
                                // first one is kept.
                                if (!rawElevations.ContainsKey(seconds))
                                {
                                    rawElevations.Add(seconds, elevation);
                                }
                            }
                        }
                        gpsRoute = new GPSRoute();
                        for (index = 0; index < count; index += 2)
                        {
                            long seconds = (long)(float)locations[index];
                            JArray latlon = (JArray)locations[index + 1];
                            float elevation = float.NaN;
                            // A point with no elevation at its second gets NaN.
                            if (rawElevations.ContainsKey(seconds)) elevation = rawElevations[seconds];

                            // Offsets are added back to start_time, so an entry at 60 lands one
                            // minute after the activity start.
                            gpsRoute.Add(startTime.AddSeconds(seconds),
                                new GPSPoint((float)latlon[0], (float)latlon[1], elevation));
                        }
                    }
                }

                IList<string> dataTrackNames = new List<string>();
                dataTrackNames.Add("distance");
                dataTrackNames.Add("heartrate");
                dataTrackNames.Add("cadence");
                dataTrackNames.Add("power");
                // When a GPS route exists, elevation is already stored in its points, so it is not
                // loaded again as a separate series.
                if (gpsRoute == null)
                {
                    dataTrackNames.Add("elevation");
                }
                foreach (string dataTrackName in dataTrackNames)
                {
                    if (entry.TryGetValue(dataTrackName, out curElement) && curElement is JArray)
                    {
                        JArray stamps = (JArray)curElement;
                        int count = stamps.Count;
                        if (count >= 2)
                        {
                            // Distance gets a DistanceDataTrack; every other name gets a plain
                            // NumericTimeDataSeries.
                            INumericTimeDataSeries trackData = (dataTrackName=="distance") ? new DistanceDataTrack() :
                                new NumericTimeDataSeries();
                            for (int index = 0; index < count; index += 2)
                            {
                                long seconds = (long)(float)stamps[index];
                                float value = (float)stamps[index + 1];
                                trackData.Add(startTime.AddSeconds(seconds), value);
                            }
                            // Keyed by the wire name, for example "heartrate". Each name appears
                            // once in the list, so Add never meets a duplicate key.
                            dataTracks.Add(dataTrackName, trackData);
                        }
                    }
                }

                // Each element must be a two-element array of times. Its first and second entries
                // become the lower and upper bounds of the range.
                if (entry.TryGetValue("timer_stops", out curElement) && curElement is JArray)
                {
                    JArray stops = (JArray)curElement;
                    int count=stops.Count;
                    for(int index=0;index<count;index++)
                    {
                        JArray stop = (JArray)stops[index];
                        timerStops.Add(new ValueRange<DateTime>((DateTime)stop[0], (DateTime)stop[1]));
                    }
                }
            }
        }

        /// <summary>
        /// One swim length as read from a lap's "pool_lengths" array. StartSeconds is relative to
        /// the activity start, as the serializer writes it.
        /// </summary>
        public class FitnessActivityPoolLength
        {
            public float StartSeconds;
            public TimeSpan Duration;
            public float DistanceMeters;
            public int Strokes;
            /// <summary>
            /// Stays Unspecified for an empty or unrecognized type string, because the switch below
            /// has no default case.
            /// </summary>
            public SwimStroke.Type StrokeType = SwimStroke.Type.Unspecified;
            private bool Rest;

            public FitnessActivityPoolLength(float start, float seconds, float distance, int strokes, string type, bool rest)
            {
                StartSeconds = start;
                // For example, 32.5 seconds becomes a TimeSpan of 00:00:32.5.
                Duration = TimeSpan.FromSeconds(seconds);
                DistanceMeters = distance;
                Strokes = strokes;
                switch (type)
                {
                    case "backstroke": StrokeType = SwimStroke.Type.Backstroke; break;
                    case "breaststroke": StrokeType = SwimStroke.Type.Breaststroke; break;
                    case "butterfly": StrokeType = SwimStroke.Type.Butterfly; break;
                    case "drill": StrokeType = SwimStroke.Type.Drill; break;
                    case "freestyle": StrokeType = SwimStroke.Type.Freestyle; break;
                    case "mixed": StrokeType = SwimStroke.Type.Mixed; break;
                }
                Rest = rest;
            }
        }

        /// <summary>
        /// One lap as read from a "laps" array. Instances come only from Create, which refuses laps
        /// missing the fields the constructor needs.
        /// </summary>
        public class FitnessActivityLapData
        {
            public DateTime startTime;
            public float duration;                    // seconds
            public bool rest;
            public float distance;                    // meters
            public float kilojoules = float.NaN;       // kJ
            public float elevationGain = float.NaN;    // meters (egain)
            public float elevationLoss = float.NaN;    // meters (-eloss)
            public float avgSpeed = float.NaN;        // meters/second
            public float maxSpeed = float.NaN;        // meters/second
            public float avgHeartRate = float.NaN;    // bpm
            public float maxHeartRate = float.NaN;    // bpm
            public float avgCadence = float.NaN;      // rpm
            public float maxCadence = float.NaN;      // rpm
            public float avgPower = float.NaN;        // watts
            public float maxPower = float.NaN;        // watts
            public IList<FitnessActivityPoolLength> poolLengths = new List<FitnessActivityPoolLength>();

            public static FitnessActivityLapData Create(JObject lap)
            {
                JToken curElement, value;

                // A lap is rejected when start_time is missing, when duration is missing, or when
                // the duration is 0. The || short-circuits, so the duration is cast only if it is
                // present.
                if (!lap.TryGetValue("start_time", out value) ||
                    !lap.TryGetValue("duration", out curElement) || (float)curElement == 0) return null;

                FitnessActivityLapData item = new FitnessActivityLapData((DateTime)value, (float)curElement);
                if (lap.TryGetValue("type", out curElement))
                {
                    // Any type other than "rest", in any letter case, leaves the lap marked as
                    // active.
                    item.rest = curElement.ToString().Equals("rest", StringComparison.InvariantCultureIgnoreCase);
                }
                if (lap.TryGetValue("distance", out curElement))
                {
                    item.distance = (float)curElement;
                }
                if (lap.TryGetValue("calories", out curElement))
                {
                    item.kilojoules = (float)curElement;
                }
                if (lap.TryGetValue("elevation_gain", out curElement))
                {
                    item.elevationGain = (float)curElement;
                }
                if (lap.TryGetValue("elevation_loss", out curElement))
                {
                    item.elevationLoss = (float)curElement;
                }
                if (lap.TryGetValue("avg_speed", out curElement))
                {
                    item.avgSpeed = (float)curElement;
                }
                if (lap.TryGetValue("max_speed", out curElement))
                {
                    item.maxSpeed = (float)curElement;
                }
                if (lap.TryGetValue("avg_heartrate", out curElement))
                {
                    item.avgHeartRate = (float)curElement;
                }
                if (lap.TryGetValue("max_heartrate", out curElement))
                {
                    item.maxHeartRate = (float)curElement;
                }
                if (lap.TryGetValue("avg_cadence", out curElement))
                {
                    item.avgCadence = (float)curElement;
                }
                if (lap.TryGetValue("max_cadence", out curElement))
                {
                    item.maxCadence = (float)curElement;
                }
                if (lap.TryGetValue("avg_power", out curElement))
                {
                    item.avgPower = (float)curElement;
                }
                if (lap.TryGetValue("max_power", out curElement))
                {
                    item.maxPower = (float)curElement;
                }

                // Every pool-length field is optional. Missing values default to 0, "" or false,
                // and an empty type maps to Unspecified.
                if (lap.TryGetValue("pool_lengths", out curElement) && curElement is JArray)
                {
                    JArray rawPoolLengths = curElement as JArray;
                    foreach (JObject rawPoolLength in rawPoolLengths)
                    {
                        float start =0, time=0, dist=0;
                        int strokes = 0;
                        string type = "";
                        bool rest = false;
                        if (rawPoolLength.TryGetValue("start", out curElement))
                        {
                            start = (float)curElement;
                        }
                        if (rawPoolLength.TryGetValue("time", out curElement))
                        {
                            time = (float)curElement;
                        }
                        if (rawPoolLength.TryGetValue("dist", out curElement))
                        {
                            dist = (float)curElement;
                        }
                        if (rawPoolLength.TryGetValue("strokes", out curElement))
                        {
                            // The stroke count is read as a float and then truncated, so 12.7
                            // becomes 12.
                            strokes = (int)(float)curElement;
                        }
                        if (rawPoolLength.TryGetValue("type", out curElement))
                        {
                            type = curElement.ToString();
                        }
                        if (rawPoolLength.TryGetValue("rest", out curElement))
                        {
                            // Rest is true only when the value truncates to exactly 1, so 1 and
                            // 1.5 count as rest while 0 and 2 do not.
                            rest = (int)(float)curElement == 1;
                        }
                        item.poolLengths.Add(new FitnessActivityPoolLength(start, time, dist, strokes, type, rest));
                    }
                }

                return item;
            }

            /// <summary>
            /// Private so that a lap always starts with the start time and duration that Create has
            /// checked.
            /// </summary>
            private FitnessActivityLapData(DateTime startTime, float duration)
            {
                this.startTime = startTime;
                this.duration = duration;
            }
        }
    }
}
