/*
 * Reads a Garmin Training Center Database v2 XML file and adds one activity to the import results
 * for each Activity element that has at least one lap, including the legs of multisport sessions.
 * Import checks the root namespace, deserializes the file into the generated v2 types, counts the
 * activities for progress reporting, and then hands the list to ReadActivities. ReadActivities
 * sends each activity through ReadActivity and assigns a logbook category by sport. ReadActivity
 * sums the lap totals and adds laps and split markers. It then fills per-channel time series from
 * trackpoints and infers timer pauses from data gaps, new tracks and zero bike speed. The monitor,
 * results, category list and sport lookup are fields that Import sets, so the other methods depend
 * on being reached through Import.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using DravoVanSoftware.Common.Data;
using DravoVanSoftware.Common.Data.Algorithm;
using NumericTimeDataSeries = DravoVanSoftware.Common.Data.NumericTimeDataSeries;
using DravoVanSoftware.Common.Data.Fitness;
using DravoVanSoftware.Common.Data.GPS;
using DravoVanSoftware.Common.Visuals;
using DravoVanSoftware.Common.Visuals.Fitness;
using DravoVanSoftware.SportTracks.Device.GarminAPI.Xml;
using DravoVanSoftware.SportTracks.Device.GarminAPI.Xml.Garmin.v2;

namespace DravoVanSoftware.SportTracks.Device.GarminAPI
{
   class FileImporter_TCX: IFileImporter
    {
      /// <summary>
      /// Set by each Import call and read by ReadActivities (progress) and ReadActivity (creating
      /// activities).
      /// </summary>
      IJobMonitor monitor;
      IImportResults importResults;

      /// <summary>
      /// Starts as an empty list, so category matching finds nothing rather than failing when no
      /// logbook is available.
      /// </summary>
      IEnumerable<IActivityCategory> categories = new List<IActivityCategory>();
      /// <summary>
      /// Maps each sport to category-name prefixes, tried in array order; Import rebuilds it on
      /// every call.
      /// </summary>
      IDictionary<Sport_t, string[]> sportCategoryLookup = new Dictionary<Sport_t, string[]>();

      /// <summary>
      /// Progress counters: totalActivities comes from CountActivities before reading starts, and
      /// currentActivity advances once per visited activity.
      /// </summary>
      int totalActivities;
      int currentActivity;

      #region IFileImporter Members

      public Guid Id
      {
         get { return new Guid("f6e3e801-218c-4f45-8bae-1da0dd82bb88"); }
      }

      public string Name
      {
         get { return "Garmin Training Center Database v2"; }
      }

      public string FileExtension
      {
         get { return "tcx"; }
      }
      public Image Image { get { return GarminAPI.Properties.Resources.Image_24_FileGarmin; } }

      /// <summary>
      /// The configuration string is used directly as the file path. The method returns true
      /// whenever no exception escapes; a wrong namespace, malformed XML or deserialization failure
      /// throws instead.
      /// </summary>
      public bool Import(string configuration, IJobMonitor monitor, IImportResults importResults)
      {
         string file = configuration;
         this.monitor = monitor;
         this.importResults = importResults;

         sportCategoryLookup = new Dictionary<Sport_t, string[]>();
         sportCategoryLookup.Add(Sport_t.Running, new string[] { "Running" , "Run"});
         sportCategoryLookup.Add(Sport_t.Biking, new string[] { "Cycling", "Bike" });
         sportCategoryLookup.Add(Sport_t.Other, new string[] { "Other", "Misc" });

         XmlDocument xmlDoc = new XmlDocument();
         // With no resolver, loading does not fetch external resources such as DTDs referenced by
         // the file.
         xmlDoc.XmlResolver = null;
         xmlDoc.Load(file);
         XmlElement docElem = xmlDoc.DocumentElement;

         // Only the v2 namespace is accepted, because the serializer below is built for the v2
         // types; other files are rejected before any activity is created.
         if (docElem.NamespaceURI != "http://www.garmin.com/xmlschemas/TrainingCenterDatabase/v2")
         {
            throw new Exception("Incompatible file version.");
         }

         XmlTextReader xmlReader = null;  // declare this up here so we can close it no matter what exception we might get
         try
         {
            // The file is opened a second time, here as a stream for the serializer, separately
            // from the DOM used for the namespace check.
            xmlReader = new XmlTextReader(file);
            xmlReader.XmlResolver = null;
            Xml.Garmin.v2.TrainingCenterDatabase_t data;

            XmlSerializer serializer = new XmlSerializer(typeof(Xml.Garmin.v2.TrainingCenterDatabase_t));
            data = (Xml.Garmin.v2.TrainingCenterDatabase_t)serializer.Deserialize(xmlReader);

            // When there is no logbook, the categories field keeps its previous value, which is
            // empty on a fresh importer.
            if (Plugin.Instance.Application.Logbook != null)
            {
               categories = Plugin.Instance.Application.Logbook.ActivityCategories;
            }

            this.currentActivity = 0;
            // Counting must come before reading, because ReadActivities divides by this total
            // after each activity.
            this.totalActivities = this.CountActivities(data.Activities);

            this.ReadActivities(data.Activities);
         }
         finally
         {
            if (xmlReader != null)
            {
               xmlReader.Close();
            }
         }
         
         return true;
      }

      #endregion

      /// <summary>
      /// Counts exactly the items that ReadActivities visits, so PercentComplete reaches 1.0 after
      /// the last one. For example, 2 plain activities plus one session with a first sport and two
      /// next sports gives 5, and after the third item the progress is 0.6.
      /// </summary>
      private int CountActivities(ActivityList_t activities)
      {
         var count = 0;

         if (activities != null)
         {
            if (activities.Activity != null)
            {
               // Counts array length, including null entries, which ReadActivities also visits and
               // counts.
               count += activities.Activity.Length;
            }

            count += this.CountActivities(activities.MultiSportSession);
         }

         return count;
      }

      private int CountActivities(MultiSportSession_t[] sessions)
      {
         var count = 0;

         if (sessions != null)
         {
            foreach (var multiSportSession in sessions)
            {
               if ((multiSportSession.FirstSport != null) && (multiSportSession.FirstSport.Activity != null))
               {
                  count++;
               }

               if (multiSportSession.NextSport != null)
               {
                  foreach (NextSport_t nextSport in multiSportSession.NextSport)
                  {
                     if (nextSport.Activity != null)
                     {
                        count++;
                     }
                  }
               }
            }
         }

         return count;
      }

      /// <summary>
      /// Visits the plain activities first, then for each session its first sport followed by its
      /// next sports. Every visited item advances progress even when ReadActivity returns null; a
      /// total of zero means no item is visited, so the division never runs.
      /// </summary>
      private void ReadActivities(Xml.Garmin.v2.ActivityList_t activities)
      {
         

         if (activities == null)
         {
            return;
         }

         IActivity activity;

         if (activities.Activity != null)
         {
            foreach (Xml.Garmin.v2.Activity_t inActivity in activities.Activity)
            {
               activity = this.ReadActivity(inActivity);

               if (activity != null)
               {
                  this.SetActivityCategory(categories, inActivity.Sport, activity);
               }

               currentActivity++;
               this.monitor.PercentComplete = (float)currentActivity / (float)totalActivities;
            }
         }

         if (activities.MultiSportSession != null)
         {
            foreach (var multiSportSession in activities.MultiSportSession)
            {
               if ((multiSportSession.FirstSport != null) && (multiSportSession.FirstSport.Activity != null))
               {
                  var inActivity = multiSportSession.FirstSport.Activity;

                  activity = this.ReadActivity(inActivity);

                  if (activity != null)
                  {
                     this.SetActivityCategory(categories, inActivity.Sport, activity);
                  }

                  currentActivity++;
                  this.monitor.PercentComplete = (float)currentActivity / (float)totalActivities;
               }

               if (multiSportSession.NextSport != null)
               {
                  foreach (NextSport_t nextSport in multiSportSession.NextSport)
                  {
                     if (nextSport.Activity != null)
                     {
                        var inActivity = nextSport.Activity;

                        activity = this.ReadActivity(inActivity);

                        if (activity != null)
                        {
                           // Following legs are filed under their own sport.
                           this.SetActivityCategory(categories, inActivity.Sport, activity);
                        }

                        currentActivity++;
                        this.monitor.PercentComplete = (float)currentActivity / (float)totalActivities;
                     }
                  }
               }
            }
         }
      }

      private IActivity ReadActivity(Xml.Garmin.v2.Activity_t inActivity)
      {
         // Activities without laps produce nothing, because the start time is taken from the first
         // lap.
         if ((inActivity != null) && (inActivity.Lap != null) && (inActivity.Lap.Length > 0))
         {
            DateTime time = inActivity.Lap[0].StartTime;
            IActivity activity = importResults.AddActivity(time);
            activity.HasStartTime = true;
            
            // These two values carry across laps and tracks, so pause detection at the first point
            // of a later lap compares against the previous lap's last point.
            bool lastPauseState = false;
            DateTime lastTrackPointTime = DateTime.MinValue;

            // Every channel starts as an empty series so the trackpoint loop can append without
            // null checks; empty ones are set back to null after the loop.
            activity.ElevationMetersTrack = new NumericTimeDataSeries();
            activity.DistanceMetersTrack = new DistanceDataTrack();
            activity.HeartRatePerMinuteTrack = new NumericTimeDataSeries();
            activity.CadencePerMinuteTrack = new NumericTimeDataSeries();
            activity.PowerWattsTrack = new NumericTimeDataSeries();
            activity.Notes = inActivity.Notes;
            activity.Notes = activity.Notes;

            for (int l = 0; l < inActivity.Lap.Length; l++)
            {
               ActivityLap_t lap = inActivity.Lap[l];

               // Totals accumulate lap by lap. For example, laps of 600 s and 615.5 s give
               // TotalTimeEntered 1215.5 s.
               activity.TotalCalories += (float)lap.Calories;
               activity.TotalDistanceMetersEntered += (float)lap.DistanceMeters;
               activity.TotalTimeEntered = TimeSpan.FromSeconds(activity.TotalTimeEntered.TotalSeconds + lap.TotalTimeSeconds);

               // Add lap
               var lapInfo = activity.Laps.Add(lap.StartTime, TimeSpan.FromSeconds(lap.TotalTimeSeconds));
               lapInfo.TotalDistanceMeters = (float)lap.DistanceMeters;
               lapInfo.TotalCalories = (float)lap.Calories;
               // Only the Resting intensity marks a lap as rest.
               lapInfo.Rest = (lap.Intensity == Intensity_t.Resting);
               lapInfo.Notes = lap.Notes;

               if (lap.AverageHeartRateBpm != null)
               {
                  lapInfo.AverageHeartRatePerMinute = lap.AverageHeartRateBpm.Value;
               }

               // The Specified flag follows the serializer's pattern for optional value types;
               // without it, Cadence would read 0 when absent.
               if (lap.CadenceSpecified)
               {
                  lapInfo.AverageCadencePerMinute = lap.Cadence;
               }

               // A marker is added at the cumulative distance after every lap but the last. For
               // example, laps of 1000, 1000 and 500 m give markers at 1000 and 2000, with no
               // marker at 2500.
               if (l < inActivity.Lap.Length - 1)
               {
                  activity.DistanceMarkersMeters.Add(activity.TotalDistanceMetersEntered);
               }

               if (lap.Track != null)
               {
                  // Counts the tracks within this lap; any track after the first begins with a
                  // timer pause (see below).
                  int trackIndex = 0;

                  foreach (Xml.Garmin.v2.Track_t track in lap.Track)
                  {
                     var previousPauseDetected = false;

                     if (track.Trackpoint != null)
                     {
                        for (int p = 0; p < track.Trackpoint.Length; p++)
                        {
                           var point = track.Trackpoint[p];
                           // A point counts as paused unless at least one channel records a value
                           // from it, so a point with only a time stays paused.
                           bool isPaused = true;
                           bool pauseDetected = false;

                           // A point earlier than its predecessor is skipped, but
                           // lastTrackPointTime still moves to its time below, so the next point
                           // is compared against it; equal times are accepted.
                           if ((lastTrackPointTime == DateTime.MinValue) || (point.Time >= lastTrackPointTime))  // Ignore touch-and-go duplicates
                           {
                              if (point.Position != null)
                              {
                                 // Position points go to TrackUtil together with altitude and its
                                 // Specified flag; points with altitude but no position go
                                 // straight into the elevation series.
                                 TrackUtil.AddActivityPoint(activity, point.Time, true, point.AltitudeMeters, point.AltitudeMetersSpecified, point.Position.LatitudeDegrees, point.Position.LongitudeDegrees);
                                 isPaused = false;
                              }
                              else if (point.AltitudeMetersSpecified)
                              {
                                 AddTrackPoint(activity.ElevationMetersTrack, point.Time, (float)point.AltitudeMeters);
                                 isPaused = false;
                              }

                              if (point.DistanceMetersSpecified)
                              {
                                 // The previous point's time is passed so the first non-zero
                                 // distance can be anchored with a zero entry.
                                 AddDistanceTrackPoint(activity, lastTrackPointTime, point.Time, (float)point.DistanceMeters);
                                 isPaused = false;
                              }

                              if (point.HeartRateBpm != null)
                              {
                                 AddTrackPoint(activity.HeartRatePerMinuteTrack, point.Time, (float)point.HeartRateBpm.Value);
                                 isPaused = false;
                              }

                              if (point.CadenceSpecified)
                              {
                                 AddTrackPoint(activity.CadencePerMinuteTrack, point.Time, (float)point.Cadence);
                                 isPaused = false;
                              }

                              if (point.Extensions != null)
                              {
                                 XmlElement[] tus = point.Extensions.Any;
                                 if (tus != null)
                                 {
                                    // We have an extension!
                                    foreach (XmlElement tu in tus)
                                    {
                                       // Only TPX elements in the ActivityExtension v2 namespace
                                       // are read; any other extension element is ignored.
                                       if (tu.NamespaceURI == "http://www.garmin.com/xmlschemas/ActivityExtension/v2")
                                       {
                                          if (tu.LocalName == "TPX")
                                          {
                                             // Speed-based pause detection applies only when the
                                             // CadenceSensor attribute is exactly "Bike".
                                             bool isBiking = tu.GetAttribute("CadenceSensor") == "Bike";

                                             if (tu.ChildNodes != null)
                                             {
                                                foreach (XmlNode tputInternal in tu.ChildNodes)
                                                {
                                                   // Power
                                                   if (tputInternal.LocalName == "Watts")
                                                   {
                                                      try
                                                      {
                                                         // XmlConvert parses invariant XML number format; if
                                                         // a value fails to parse, the empty catch drops it
                                                         // and it does not clear isPaused.
                                                         float power = (float)XmlConvert.ToDouble(tputInternal.InnerText);
                                                         AddTrackPoint(activity.PowerWattsTrack, point.Time, power);
                                                         isPaused = false;
                                                      }
                                                      catch { }
                                                   }
                                                   // Run cadence
                                                   else if (tputInternal.LocalName == "RunCadence")
                                                   {
                                                      try
                                                      {
                                                         float runCadence = (float)XmlConvert.ToDouble(tputInternal.InnerText);
                                                         AddTrackPoint(activity.CadencePerMinuteTrack, point.Time, runCadence);
                                                         isPaused = false;
                                                      }
                                                      catch { }
                                                   }
                                                   // Pause for biking
                                                   else if (isBiking && tputInternal.LocalName == "Speed")
                                                   {
                                                      // 0 speed on a bike counts as paused
                                                      double speed = XmlConvert.ToDouble(tputInternal.InnerText);
                                                      // Zero speed only sets pauseDetected; it does not
                                                      // change isPaused, which depends on recorded data.
                                                      pauseDetected = speed == 0;
                                                   }
                                                }
                                             }
                                          }
                                       }
                                    }
                                 }
                              }

                              // Timer stop/start
                              bool newGroup = ((p > 0) || ((trackIndex == 0) && (l > 0)));
                              // A pause spans from the previous point's time to this one in two
                              // cases. The first is when the previous point was paused and this
                              // point is not the activity's first point. The second is when this
                              // is the first point of a lap's second or later track. For example,
                              // if track 1 ends at 10:05:00 and track 2 starts at 10:07:30, the
                              // pause is 10:05:00–10:07:30.
                              if ((lastPauseState && newGroup) || ((trackIndex > 0) && (p == 0)))
                              {
                                 activity.TimerPauses.Add(new ValueRange<DateTime>(lastTrackPointTime, point.Time));
                              }
                              else if (previousPauseDetected && !pauseDetected && !isPaused)
                              {
                                 if ((p == 0) || (p == track.Trackpoint.Length - 1))
                                 {
                                    activity.TimerPauses.Add(new ValueRange<DateTime>(lastTrackPointTime, point.Time));
                                 }
                              }
                           }
                           // Updated for every point, including skipped ones.
                           // previousPauseDetected is reset per track, while lastPauseState
                           // carries across tracks and laps.
                           lastTrackPointTime = point.Time;
                           lastPauseState = isPaused;
                           previousPauseDetected = pauseDetected;
                        }
                     }
                     trackIndex++;
                  }
               }
            }

            // Channels that received no values are set to null, so consumers see an absent track
            // rather than an empty one.
            if (activity.ElevationMetersTrack.Count == 0)
            {
               activity.ElevationMetersTrack = null;
            }

            if (activity.DistanceMetersTrack.Count == 0)
            {
               activity.DistanceMetersTrack = null;
            }

            if (activity.HeartRatePerMinuteTrack.Count == 0)
            {
               activity.HeartRatePerMinuteTrack = null;
            }

            if (activity.CadencePerMinuteTrack.Count == 0)
            {
               activity.CadencePerMinuteTrack = null;
            }

            if (activity.PowerWattsTrack.Count == 0)
            {
               activity.PowerWattsTrack = null;
            }

            // Update totals
            var activityInfo = ActivityInfoCache.Instance.GetInfo(activity);

            // When the laps gave zero time or distance, the totals fall back to values computed
            // from the filled tracks.
            if (activity.TotalTimeEntered.TotalSeconds == 0.0)
            {
               activity.TotalTimeEntered = activityInfo.Time;
            }

            if (activity.TotalDistanceMetersEntered == 0.0)
            {
               activity.TotalDistanceMetersEntered = (float)activityInfo.DistanceMeters;
            }

            // Drops the cached info for this activity once its totals have been taken.
            ActivityInfoCache.Instance.ClearInfo(activity);

            // Entered data is used only when there is no GPS route and none of the elevation,
            // distance, heart rate or cadence tracks; a power track alone does not change this.
            activity.UseEnteredData = ((activity.GPSRoute == null) && (activity.ElevationMetersTrack == null) &&
               (activity.DistanceMetersTrack == null) && (activity.HeartRatePerMinuteTrack == null) && (activity.CadencePerMinuteTrack == null));

            return activity;
         }

         return null;
      }
      
      private static void TrimAfter<T>(ITimeDataSeries<T> series, DateTime after)
      {
         if ((series == null) || (series.Count == 0) || (after >= series.StartTime.AddSeconds(series.TotalElapsedSeconds)))
            return;

         series.Add(after, series.GetInterpolatedValue(after).Value);
         int index = TimeDataSeries.FindPosOnOrBefore(series, after);
         if (index == -1)
            return;

         index++;
         while (index < series.Count)
            series.RemoveAt(index);
      }

      /// <summary>
      /// Searches depth-first, trying each prefix in order against every category and recursing
      /// into subcategories. The recursion starts again from the first prefix for those
      /// subcategories. Matching is a case-insensitive prefix test. For example, Running under
      /// "Training" with subcategory "Run intervals" matches through "Run". It returns false and
      /// leaves the category unchanged when the sport is not in the lookup or nothing matches.
      /// </summary>
      private bool SetActivityCategory(IEnumerable<IActivityCategory> categories, Sport_t sport, IActivity activity)
      {
         if (!sportCategoryLookup.ContainsKey(sport))
            return false;

         string[] matches = sportCategoryLookup[sport];

         foreach (string match in matches)
         {
            foreach (IActivityCategory category in categories)
            {
               if (category.Name.StartsWith(match, true, null))
               {
                  activity.Category = category;
                  return true;
               }

               if (category.SubCategories.Count > 0)
               {
                  bool found = SetActivityCategory(category.SubCategories, sport, activity);
                  if (found)
                     return true;
               }
            }
         }
         return false;
      }

      /// <summary>
      /// Appends only when the time is not earlier than the last entry, which keeps each series in
      /// time order; equal times are allowed.
      /// </summary>
      private static void AddTrackPoint(INumericTimeDataSeries track, DateTime time, float value)
      {
         if ((track.Count == 0) || (time >= track.EntryDateTime(track[track.Count - 1])))
            track.Add(time, value);
      }

      /// <summary>
      /// When the first distance value is non-zero and comes after the activity's StartTime, a zero
      /// entry is added first at the prior point's time, or at StartTime if there was none. For
      /// example, with a start at 10:00:00 and a first distance of 12 m at 10:00:05 after a point
      /// at 10:00:00, the series gets (10:00:00, 0) and then (10:00:05, 12).
      /// </summary>
      private static void AddDistanceTrackPoint(IActivity activity, DateTime priorTime, DateTime time, float value)
      {
         if ((value != 0) && (activity.DistanceMetersTrack.Count == 0) && (time > activity.StartTime))
         {
            if (priorTime == DateTime.MinValue)
               priorTime = activity.StartTime;

            if (priorTime != DateTime.MinValue)
               activity.DistanceMetersTrack.Add(priorTime, 0);
         }

         AddTrackPoint(activity.DistanceMetersTrack, time, value);
      }
   }
}
