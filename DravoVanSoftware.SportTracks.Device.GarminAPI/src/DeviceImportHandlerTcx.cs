/*
 * Imports workouts from a fitness device as gzip-compressed, base64-encoded TCX data and turns
 * them into logbook activities. BeginReadData picks either one bulk history read or a file-based
 * flow. The file-based flow first reads a directory and then requests each listed activity one at
 * a time. HandleFinishReadFromDevice receives each read result and advances this flow through
 * readState, activitiesToReadDetail and activityBeingRead. When reading ends, a thread-pool worker
 * decodes the payloads and builds activities with laps, tracks and timer pauses. It assigns
 * categories by matching localized sport names and reports completion or failure through flags on
 * the base class.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using DravoVanSoftware.Common.Data.Fitness;
using DravoVanSoftware.Common.Visuals;
using DravoVanSoftware.Common.Visuals.Fitness;
using System.Xml;
using System.Xml.XPath;
using System.IO;
using System.Xml.Xsl;
using System.Threading;
using DravoVanSoftware.Common.Data;
using DravoVanSoftware.Common.Data.GPS;
using System.Xml.Serialization;
using System.IO.Compression;
using DravoVanSoftware.Common.Data.Measurement;
using DravoVanSoftware.SportTracks.Device.GarminAPI.Xml.Garmin.v2;

namespace DravoVanSoftware.SportTracks.Device.GarminAPI
{
   internal class DeviceImportHandlerTcx : DeviceImportHandlerBase, IDeviceImportHandler
   {
      #region Members
      /// <summary>
      /// ReadingDirectory and ReadingDetail belong to the file-based flow, and ReadAllHistory to
      /// the single bulk read; HandleFinishReadFromDevice branches on this value.
      /// </summary>
      private enum ReadState { ReadingDirectory, ReadingDetail, ReadAllHistory };

      private bool fileBasedImport;
      private bool doStatusUpdate = true;

      private ReadState readState;
      /// <summary>
      /// Holds the bulk-read payload. It stays null in the file-based flow, and that null is what
      /// makes ProcessActivitiesWorker take the per-activity path.
      /// </summary>
      private string allWorkoutsData;

      /// <summary>
      /// Maps a sport to the category-name prefixes tried by SetActivityCategory; sports without an
      /// entry never get a category.
      /// </summary>
      private IDictionary<Sport_t, string[]> sportCategoryLookup = new Dictionary<Sport_t, string[]>();

      private IEnumerable<IActivityCategory> categories = new List<IActivityCategory>();

      /// <summary>
      /// Size of the queue right after the directory was read, used as the denominator of the
      /// percent-complete value.
      /// </summary>
      private int totalActivitiesToRead;
      /// <summary>
      /// Activity id strings still to request, consumed from the front, one per read callback.
      /// </summary>
      private IList<string> activitiesToReadDetail = new List<string>();
      /// <summary>
      /// Id whose detail read is outstanding; an empty value means the next callback carries no
      /// activity data to store.
      /// </summary>
      private string activityBeingRead = "";
      /// <summary>
      /// Raw compressed payloads keyed by activity id, decoded later by the parameterless
      /// ProcessTcxData.
      /// </summary>
      private IDictionary<string, string> readActivitiesCompressedXmlData = new Dictionary<string, string>();

      /// <summary>
      /// Lowercase prefixes, compared in this order against category names by SetActivityCategory.
      /// </summary>
      private string[] runCategoryNames = new string[] { "running", "run", "córrer", "course à pied", "corsa", "corrida", "běh", "beh", "bieg", "lěh", "laufen", "løping", "löpning", "juoksu", "ランニング", "달리기", "hardlopen", "tek", "跑", "跑步" };
      private string[] bikeCategoryNames = new string[] { "bike", "cycling", "ciclisme", "ciclismo", "cyklistika", "cykling", "sykling", "zyklus", "pyöräily", "vélo", "自転車", "사이클링", "fietsen", "kolarstwo", "kolesarjenje", "骑自行车", "自行車" };
      #endregion

      #region Constr
      public DeviceImportHandlerTcx(DeviceConfigurationInfo configInfo, Device device, IJobMonitor monitor, IImportResults importResults, GarminDeviceControl deviceControl)
         : base(configInfo, device, monitor, importResults, deviceControl)
      {
         // Running and Biking are the only sports added to the lookup, so activities of any other
         // sport keep no category.
         sportCategoryLookup.Add(Sport_t.Running, runCategoryNames);
         sportCategoryLookup.Add(Sport_t.Biking, bikeCategoryNames);
      }
      #endregion

      #region IDeviceImportHandler members
      /// <summary>
      /// Must be set before BeginReadData, which reads it to choose between the directory flow and
      /// the bulk read.
      /// </summary>
      public bool FileBasedImport
      {
         get
         {
            return fileBasedImport;
         }
         set
         {
            fileBasedImport = value;
         }
      }

      public bool DoStatusUpdate
      {
         get
         {
            return doStatusUpdate;
         }
      }

      public void BeginReadData()
      {
         if (fileBasedImport)
         {
            // First read the tcx directory on the device
            readState = ReadState.ReadingDirectory;
            // The directory result returns through HandleFinishReadFromDevice while readState is
            // ReadingDirectory.
            deviceControl.ReadFitnessDirectory(device);
         }
         else
         {
            readState = ReadState.ReadAllHistory;
            // The whole history arrives in one HandleFinishReadFromDevice call, which hands it
            // straight to the worker.
            deviceControl.ReadTcxHistory(device);
         }
      }

      /// <summary>
      /// Handles each completed device read. In the file-based flow, the first call gets the
      /// directory and queues its ids. Each later call stores its data under activityBeingRead and
      /// then requests the next queued id. Requests and callbacks therefore alternate one for one.
      /// Once the queue is empty, decoding and import move to a thread-pool worker.
      /// </summary>
      public void HandleFinishReadFromDevice(string data)
      {
         if (readState == ReadState.ReadAllHistory)
         {
            allWorkoutsData = data;
            if (allWorkoutsData == null)
            {
               // A null result becomes an empty string so that allWorkoutsData is non-null and
               // ProcessActivitiesWorker picks the bulk path.
               allWorkoutsData = "";
            }

            doStatusUpdate = true;
            monitor.StatusText = CommonResources.Text.Devices.ImportJob_Status_ImportComplete;
            // Processing runs on a pool thread so this callback returns at once; this instance is
            // passed as the worker's state.
            ThreadPool.QueueUserWorkItem(new WaitCallback(ProcessActivitiesWorker), this);
            return;
         }
         else if (readState == ReadState.ReadingDirectory)
         {
            // Kept false while detail reads run, because this method sets percent complete and
            // status text itself.
            doStatusUpdate = false;

            // Once all the activity directory has been read, then start
            // reading each activity
            readState = ReadState.ReadingDetail;

            ProcessReadDirectoryResults(data);

            // Cleared so that the directory payload skips the storage step below and is not saved
            // as activity data.
            activityBeingRead = "";
            // Captured after the queue is filled, so progress is measured against the full list.
            totalActivitiesToRead = activitiesToReadDetail.Count;
         }

         // if this was a detail read, then store this data
         if (activityBeingRead.Length > 0)
         {
            if (readActivitiesCompressedXmlData.ContainsKey(activityBeingRead))
            {
               readActivitiesCompressedXmlData.Remove(activityBeingRead);
            }

            // A repeated id keeps only its latest payload.
            readActivitiesCompressedXmlData[activityBeingRead] = data;
            System.Diagnostics.Trace.WriteLine("Save activity data");
         }

         if (activitiesToReadDetail.Count > 0)
         {
            // Dequeues from the front, so activities are read in directory order.
            activityBeingRead = activitiesToReadDetail[0];
            activitiesToReadDetail.RemoveAt(0);

            // Update percentage complete
            if (totalActivitiesToRead > 0)
            {
               // With 4 queued activities, the first dequeue leaves 3, so the value is (4-3)/4 =
               // 0.25; the last dequeue gives 1.0. The value is set when a read starts, not when
               // it finishes.
               float percent = (float)(totalActivitiesToRead - activitiesToReadDetail.Count) / (float)totalActivitiesToRead;
               monitor.PercentComplete = percent;
               string detailText = "(" + activityBeingRead + ")";
               monitor.StatusText = string.Format(CommonResources.Text.Devices.ImportJob_Status_Reading, detailText);
            }

            System.Diagnostics.Trace.WriteLine("Start read of activity " + activityBeingRead);
            // The next callback carries this activity's data, which the storage step above files
            // under activityBeingRead.
            deviceControl.ReadTcxHistory(device, activityBeingRead);
         }
         else
         {
            // Reached when the queue is empty, including a directory with no activities, in which
            // case the worker processes zero payloads.
            doStatusUpdate = true;
            monitor.StatusText = CommonResources.Text.Devices.ImportJob_Status_ImportComplete;
            ThreadPool.QueueUserWorkItem(new WaitCallback(ProcessActivitiesWorker), this);
         }
      }

      /// <summary>
      /// Decodes the directory payload the same way as activity payloads. It then queues the id of
      /// each activity that passes the ImportOnlyNew filter.
      /// </summary>
      private void ProcessReadDirectoryResults(string data)
      {
         data = TrimCompressedXml(data);

         using (MemoryStream memoryStream = new MemoryStream(Convert.FromBase64String(data)))
         {
            // Disposing the StreamReader below also closes this gzip stream and the memory stream
            // under it.
            GZipStream gzipStream = new GZipStream(memoryStream, System.IO.Compression.CompressionMode.Decompress);

            using (TextReader tr = new StreamReader(gzipStream))
            {
               XmlSerializer xs = new XmlSerializer(typeof(TrainingCenterDatabase_t));

               TrainingCenterDatabase_t database = (TrainingCenterDatabase_t)xs.Deserialize(tr);

               // A directory with no activities queues nothing, and the caller then goes straight
               // to the worker.
               if ((database.Activities != null) && (database.Activities.Activity != null))
               {
                  foreach (Activity_t activity in database.Activities.Activity)
                  {
                     DateTime time = activity.Id;
                     // The id string is formatted from the unadjusted UTC value, so the later read
                     // request uses the device's own id. The hours-adjusted time below serves only
                     // the existence check.
                     string timeString = XmlConvert.ToString(time, XmlDateTimeSerializationMode.Utc);

                     // Apply the hours adjustment to get the correct time under local timezone
                     time = time.AddHours(configInfo.HoursAdjustment);

                     // evaluate filter settings
                     if (configInfo.ImportOnlyNew && ActivityExists(time))
                     {
                        // This activity is already downloaded
                     }
                     else
                     {
                        // The filter and configuration indicate that we should import this activity
                        activitiesToReadDetail.Add(timeString);
                     }
                  }
               }
            }
         }

         System.Diagnostics.Trace.WriteLine("Directory has " + activitiesToReadDetail.Count + " activities");
      }

      /// <summary>
      /// Runs on a pool thread. A non-null allWorkoutsData means the bulk flow; null means the
      /// file-based flow, where payloads were collected per activity. diht is the same instance
      /// passed as state.
      /// </summary>
      private void ProcessActivitiesWorker(object state)
      {
         DeviceImportHandlerTcx diht = state as DeviceImportHandlerTcx;
         if (allWorkoutsData != null)
         {
            diht.ProcessTcxData(allWorkoutsData);
         }
         else
         {
            diht.ProcessTcxData();
         }
      }

      /// <summary>
      /// Bulk path: decodes one payload that holds every activity, sets TotalActivities and lets
      /// ReadActivities advance CurrentActivity per activity. Any exception, including bad base64,
      /// gzip or XML, sets the error text and the failed flag instead of the completed flag.
      /// </summary>
      private void ProcessTcxData(string data)
      {
         try
         {
            if (Plugin.Instance.Application != null && Plugin.Instance.Application.Logbook != null)
            {
               // Categories are fetched on the worker just before use. Without an application or
               // logbook, the empty list from the field initializer stays and no category matches.
               categories = Plugin.Instance.Application.Logbook.ActivityCategories;
            }

            data = TrimCompressedXml(data);
            using (MemoryStream memoryStream = new MemoryStream(Convert.FromBase64String(data)))
            {
               GZipStream gzipStream = new GZipStream(memoryStream, System.IO.Compression.CompressionMode.Decompress);

               using (TextReader tr = new StreamReader(gzipStream))
               {
                  XmlSerializer xs = new XmlSerializer(typeof(TrainingCenterDatabase_t));

                  TrainingCenterDatabase_t database = (TrainingCenterDatabase_t)xs.Deserialize(tr);
                  // Counts activity elements the same way ReadActivities advances CurrentActivity,
                  // so progress ends exactly at the total.
                  TotalActivities = CountActivities(database.Activities);

                  ReadActivities(database.Activities, true);
               }
            }

            SetAsyncImportCompletedFlag();
         }
         catch (Exception ex)
         {
            monitor.StatusText = CommonResources.Text.Devices.ImportJob_Status_ImportError;
            monitor.ErrorText = ex.Message;
            SetAsyncImportFailedFlag();
         }
      }

      /// <summary>
      /// File-based path: each stored payload is decoded on its own, and progress counts payloads
      /// rather than activities, so ReadActivities is told not to advance CurrentActivity. One bad
      /// payload aborts the whole import through the catch.
      /// </summary>
      private void ProcessTcxData()
      {
         try
         {
            if (Plugin.Instance.Application != null && Plugin.Instance.Application.Logbook != null)
            {
               categories = Plugin.Instance.Application.Logbook.ActivityCategories;
            }

            CurrentActivity = 0;
            TotalActivities = readActivitiesCompressedXmlData.Count;
            System.Diagnostics.Trace.WriteLine("ProcessTcxData for " + readActivitiesCompressedXmlData.Count + " activities");

            foreach (string activityData in readActivitiesCompressedXmlData.Values)
            {
               using (MemoryStream memoryStream = new MemoryStream(Convert.FromBase64String(TrimCompressedXml(activityData))))
               {
                  GZipStream gzipStream = new GZipStream(memoryStream, System.IO.Compression.CompressionMode.Decompress);

                  using (TextReader tr = new StreamReader(gzipStream))
                  {
                     XmlSerializer xs = new XmlSerializer(typeof(TrainingCenterDatabase_t));
                     TrainingCenterDatabase_t database = (TrainingCenterDatabase_t)xs.Deserialize(tr);

                     ReadActivities(database.Activities, false);
                  }
               }

               // Advances once per stored payload, matching the TotalActivities set above.
               CurrentActivity++;
            }

            SetAsyncImportCompletedFlag();
         }
         catch (Exception ex)
         {
            monitor.StatusText = CommonResources.Text.Devices.ImportJob_Status_ImportError;
            monitor.ErrorText = ex.Message;
            SetAsyncImportFailedFlag();
         }
      }

      /// <summary>
      /// Imports plain activities first, then each multisport session's first sport and every
      /// following sport. Each activity that ReadActivity returns gets a category. With
      /// updateCurrentActivity true, CurrentActivity advances once for each activity element
      /// present, including elements skipped as already imported. This matches how CountActivities
      /// counts them.
      /// </summary>
      private void ReadActivities(ActivityList_t activities, bool updateCurrentActivity)
      {
         if (activities == null)
         {
            return;
         }

         // Look at 'regular' activities first
         if (activities.Activity != null)
         {
            foreach (Activity_t activity in activities.Activity)
            {
               IActivity importedActivity = ReadActivity(activity);
               if (importedActivity != null)
               {
                  // Only activities actually created get a category; skipped ones return null
                  // here.
                  SetActivityCategory(categories, activity.Sport, importedActivity);
               }

               if (updateCurrentActivity)
               {
                  CurrentActivity++;
               }
            }
         }

         // Multi-sport sessions have a first sport and then other secondary sports to handle brick/transision cases
         if (activities.MultiSportSession != null)
         {
            foreach (MultiSportSession_t activity in activities.MultiSportSession)
            {
               if (activity.FirstSport != null &&
                   activity.FirstSport.Activity != null)
               {
                  IActivity act = ReadActivity(activity.FirstSport.Activity);
                  if (act != null)
                  {
                     SetActivityCategory(categories, activity.FirstSport.Activity.Sport, act);
                  }

                  if (updateCurrentActivity)
                  {
                     CurrentActivity++;
                  }
               }

               if (activity.NextSport != null)
               {
                  foreach (NextSport_t nextSportActivity in activity.NextSport)
                  {
                     if (nextSportActivity.Activity != null)
                     {
                        IActivity act = ReadActivity(nextSportActivity.Activity);
                        if (act != null)
                        {
                           SetActivityCategory(categories, nextSportActivity.Activity.Sport, act);
                        }

                        if (updateCurrentActivity)
                        {
                           CurrentActivity++;
                        }
                     }
                  }
               }
            }
         }
      }

      /// <summary>
      /// Builds one activity from its laps, or returns null when there are no laps. It also returns
      /// null when ImportOnlyNew is set and an activity already exists at the adjusted start time.
      /// Lap totals are summed into the entered totals, and trackpoints fill one series per data
      /// channel. Gaps between points become timer pauses, and empty series are dropped at the end.
      /// </summary>
      private IActivity ReadActivity(Activity_t inActivity)
      {
         if (inActivity != null && inActivity.Lap != null && inActivity.Lap.Length > 0)
         {
            // The first lap's start, not the activity id, is both the filter key and the new
            // activity's start; with HoursAdjustment -5, 15:00 becomes 10:00.
            DateTime time = inActivity.Lap[0].StartTime;

            // Apply the hours adjustment to get the correct time under local timezone
            time = time.AddHours(configInfo.HoursAdjustment);

            // evaluate filter settings
            if (configInfo.ImportOnlyNew && ActivityExists(time))
            {
               // Don't wish to import this activity since it is already in the system
               return null;
            }
            else
            {
               // The filter and configuration indicate that we should import this activity
               IActivity activity = importResults.AddActivity(time);
               activity.Metadata.Source = string.Format(CommonResources.Text.Devices.ImportJob_ActivityImportSource, device.DisplayName);

               activity.HasStartTime = true;

               // Initialize a few things
               bool previousPointHadNoData = false;
               // MinValue marks that no point has been seen yet. Like previousPointHadNoData, it
               // carries across laps and tracks, so pause spans can bridge lap and track
               // boundaries.
               DateTime lastImportedTime = DateTime.MinValue;

               activity.ElevationMetersTrack = new NumericTimeDataSeries();
               activity.DistanceMetersTrack = new DistanceDataTrack();
               activity.HeartRatePerMinuteTrack = new NumericTimeDataSeries();
               activity.CadencePerMinuteTrack = new NumericTimeDataSeries();
               activity.PowerWattsTrack = new NumericTimeDataSeries();

               activity.Notes = inActivity.Notes;
               if (activity.Notes != null)
               {
                  activity.Notes = activity.Notes.Replace("\n", Environment.NewLine);
               }

               for (int i = 0; i < inActivity.Lap.Length; i++)
               {
                  ActivityLap_t lap = inActivity.Lap[i];

                  // Put the lap in the activity
                  activity.TotalCalories += lap.Calories;
                  activity.TotalDistanceMetersEntered += (float)lap.DistanceMeters;
                  // Accumulated in seconds; laps of 600 and 420.5 seconds give 1020.5 seconds.
                  activity.TotalTimeEntered = TimeSpan.FromSeconds(activity.TotalTimeEntered.TotalSeconds + lap.TotalTimeSeconds);

                  DateTime lapStartTime = lap.StartTime;
                  lapStartTime = lapStartTime.AddHours(configInfo.HoursAdjustment);
                  ILapInfo newLap = activity.Laps.Add(lapStartTime, TimeSpan.FromSeconds(lap.TotalTimeSeconds));
                  newLap.TotalDistanceMeters = (float)lap.DistanceMeters;
                  newLap.TotalCalories = (float)lap.Calories;
                  newLap.Rest = lap.Intensity == Intensity_t.Resting;
                  newLap.Notes = lap.Notes;
                  if (lap.AverageHeartRateBpm != null)
                  {
                     newLap.AverageHeartRatePerMinute = (float)lap.AverageHeartRateBpm.Value;
                  }
                  if (lap.CadenceSpecified)
                  {
                     newLap.AverageCadencePerMinute = (float)lap.Cadence;
                  }

                  // A marker is placed at the running distance after every lap except the last, so
                  // three 1000 m laps give markers at 1000 and 2000.
                  if (i < inActivity.Lap.Length - 1)
                  {
                     activity.DistanceMarkersMeters.Add(activity.TotalDistanceMetersEntered);
                  }

                  if (lap.Track != null)
                  {
                     // Restarts at zero for every lap, so the track-boundary pause below only
                     // fires between tracks of the same lap.
                     int trackNumber = 0;

                     foreach (Track_t track in lap.Track)
                     {
                        // Reset per track, unlike previousPointHadNoData, which carries over from
                        // the previous track.
                        bool previousPauseDetected = false;

                        if (track.Trackpoint != null)
                        {
                           for (int j = 0; j < track.Trackpoint.Length; j++)
                           {
                              Trackpoint_t trackpoint = track.Trackpoint[j];

                              bool pointHasNoData = true;
                              bool pauseDetected = false;

                              DateTime currentTime = trackpoint.Time;
                              // Every point time gets the same hours adjustment as the lap and
                              // activity start times.
                              currentTime = currentTime.AddHours(configInfo.HoursAdjustment);

                              // Make sure not to duplicate points
                              // Skip any point that is earlier than the previous point.
                              if (lastImportedTime == DateTime.MinValue || currentTime >= lastImportedTime)
                              {
                                 // A point with a position goes to the GPS route through
                                 // AddActivityPoint, together with its altitude. Elevation is
                                 // added to the elevation series directly only when the position
                                 // is missing.
                                 if (trackpoint.Position != null) //lat and long
                                 {
                                    AddActivityPoint(activity, currentTime, true, trackpoint.AltitudeMeters, trackpoint.AltitudeMetersSpecified, trackpoint.Position.LatitudeDegrees, trackpoint.Position.LongitudeDegrees);
                                    pointHasNoData = false;
                                 }
                                 else if (trackpoint.AltitudeMetersSpecified)
                                 {
                                    AddTrackPoint(activity.ElevationMetersTrack, currentTime, (float)trackpoint.AltitudeMeters);
                                    pointHasNoData = false;
                                 }
                                 if (trackpoint.DistanceMetersSpecified)
                                 {
                                    AddTrackPoint(activity.DistanceMetersTrack, currentTime, (float)trackpoint.DistanceMeters);
                                    pointHasNoData = false;
                                 }

                                 if (trackpoint.HeartRateBpm != null)
                                 {
                                    AddTrackPoint(activity.HeartRatePerMinuteTrack, currentTime, (float)trackpoint.HeartRateBpm.Value);
                                    pointHasNoData = false;
                                 }

                                 if (trackpoint.CadenceSpecified)
                                 {
                                    AddTrackPoint(activity.CadencePerMinuteTrack, currentTime, (float)trackpoint.Cadence);
                                    pointHasNoData = false;
                                 }

                                 if (trackpoint.Extensions != null)
                                 {
                                    XmlElement[] otherElements = trackpoint.Extensions.Any;
                                    if (otherElements != null)
                                    {
                                       foreach (XmlElement otherElement in otherElements)
                                       {
                                          // Only the TPX extension element is read. Watts feed the
                                          // power series and RunCadence the cadence series; Speed
                                          // is read only when the CadenceSensor attribute is Bike.
                                          if (otherElement.NamespaceURI == "http://www.garmin.com/xmlschemas/ActivityExtension/v2")
                                          {
                                             if (otherElement.LocalName == "TPX")
                                             {
                                                bool cadenceSensorBike = otherElement.GetAttribute("CadenceSensor") == "Bike";
                                                if (otherElement.ChildNodes != null)
                                                {
                                                   foreach (XmlNode node in otherElement.ChildNodes)
                                                   {
                                                      if (node.LocalName == "Watts")
                                                      {
                                                         // A Watts or RunCadence value that fails to parse is
                                                         // skipped without marking the point as having data.
                                                         try
                                                         {
                                                            float watts = (float)XmlConvert.ToDouble(node.InnerText);
                                                            AddTrackPoint(activity.PowerWattsTrack, currentTime, watts);
                                                            pointHasNoData = false;
                                                         }
                                                         catch
                                                         {
                                                         }
                                                      }
                                                      else if (node.LocalName == "RunCadence")
                                                      {
                                                         try
                                                         {
                                                            float cadence = (float)XmlConvert.ToDouble(node.InnerText);
                                                            AddTrackPoint(activity.CadencePerMinuteTrack, currentTime, cadence);
                                                            pointHasNoData = false;
                                                         }
                                                         catch
                                                         {
                                                         }
                                                      }
                                                      else if (cadenceSensorBike && node.LocalName == "Speed")
                                                      {
                                                         // A Speed value that fails to parse throws out of
                                                         // ReadActivity and ends the import through the catch
                                                         // in ProcessTcxData.
                                                         double speed = XmlConvert.ToDouble(node.InnerText);
                                                         // Zero speed marks the point as paused but does not
                                                         // count as data for the point.
                                                         pauseDetected = speed == 0.0;
                                                      }
                                                   }

                                                }
                                             }
                                          }
                                       }
                                    }
                                 }

                                 // Add a timer pause under these conditions:
                                 // Case 1: The previous point carried no data, and this is not the first point of the activity.
                                 // Case 2: This is the first point in a track, but not the first track in the lap.
                                 bool notFirstPointOfActivity = j > 0 || (trackNumber == 0 && i > 0);
                                 // A pause spans from the previous point's time to this one.
                                 if ((previousPointHadNoData && notFirstPointOfActivity) || (trackNumber > 0 && j == 0))
                                 {
                                    // The pause runs from the previous point to this one. For
                                    // example, a previous point at 100 s carried no data and this
                                    // one is at 160 s, so the pause covers 100 to 160 s. Between
                                    // tracks, it covers the previous track's last point to this
                                    // track's first.
                                    activity.TimerPauses.Add(new ValueRange<DateTime>(lastImportedTime, currentTime));
                                 }
                                 else if (previousPauseDetected && !pauseDetected && !pointHasNoData)
                                 {
                                    // Add a timer pause under these conditions:
                                    // Case 1: This is the first point in a track.
                                    // Case 2: This is the last point in a track.
                                    if (j == 0 || j == track.Trackpoint.Length - 1)
                                    {
                                       // Reached when the previous point was paused, at zero bike
                                       // speed, and this one moves and carries data. It fires only
                                       // at a track's first or last point; a resume in the middle
                                       // of a track adds no pause.
                                       activity.TimerPauses.Add(new ValueRange<DateTime>(lastImportedTime, currentTime));
                                    }
                                 }
                              }

                              // Updated for every point, including out-of-order points that were
                              // not added, so the next comparison and pause start use this point's
                              // time.
                              lastImportedTime = currentTime;

                              previousPointHadNoData = pointHasNoData;
                              previousPauseDetected = pauseDetected;
                           }
                        }

                        // A later track in the same lap makes its first point start a pause from
                        // the previous track's last point.
                        trackNumber++;
                     }
                  }
               }

               if (activity.ElevationMetersTrack.Count == 0)
               {
                  // Empty series become null so the activity carries no blank tracks;
                  // UseEnteredData below tests these nulls.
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

               // When importing an activity that is exclusively described with
               // a an enterted total time and distance, the actual recorded data
               // is then discarded, leaving no record of the "total time" in the
               // activity.  Avoid this by saving off this information
               ActivityInfo info = ActivityInfoCache.Instance.GetInfo(activity);

               // The lap sums take precedence. Values computed from the recorded data fill in only
               // when a lap total came out zero.
               if (activity.TotalTimeEntered.TotalSeconds == 0)
               {
                  activity.TotalTimeEntered = info.Time;
               }
               if (activity.TotalDistanceMetersEntered == 0)
               {
                  activity.TotalDistanceMetersEntered = (float)info.DistanceMeters;
               }

               ActivityInfoCache.Instance.ClearInfo(activity);
               // True only when there is no GPS route and no elevation, distance, heart-rate or
               // cadence series; a power series alone does not prevent it.
               activity.UseEnteredData = activity.GPSRoute == null && activity.ElevationMetersTrack == null && activity.DistanceMetersTrack == null && activity.HeartRatePerMinuteTrack == null && activity.CadencePerMinuteTrack == null;

               return activity;
            }
         }

         return null;
      }

      /// <summary>
      /// For each name prefix of the sport, scans the given categories in order and recurses into
      /// subcategories; the first category found is assigned. Returns false for sports without a
      /// lookup entry or when nothing matches, leaving the activity's category unchanged.
      /// </summary>
      private bool SetActivityCategory(IEnumerable<IActivityCategory> categories, Sport_t sport, IActivity activity)
      {
         if (!sportCategoryLookup.ContainsKey(sport))
         {
            return false;
         }

         string[] possibleCategoryNames = sportCategoryLookup[sport];

         // Find the right category
         foreach (string categoryName in possibleCategoryNames)
         {
            foreach (IActivityCategory category in categories)
            {
               // Names are lowercased and compared case-insensitively under the current culture,
               // so "Running - Trail" matches "running" and "Run Club" matches "run".
               if (category.Name.ToLower().StartsWith(categoryName, true, null))
               {
                  activity.Category = category;
                  return true;
               }
               else
               {
                  // Recurse into a category's subcategories
                  if (category.SubCategories.Count > 0)
                  {
                     // The recursive call tries every prefix on the subcategories. A nested match
                     // on a later prefix can therefore win over a later top-level match on an
                     // earlier prefix; Running prefixes against [Sports > Run, Running] pick Run.
                     if (SetActivityCategory(category.SubCategories, sport, activity))
                     {
                        return true;
                     }
                  }
               }
            }
         }

         return false;
      }

      /// <summary>
      /// Counts plain activity elements plus multisport parts whose activity is present, mirroring
      /// the increments in ReadActivities. A null list counts as zero.
      /// </summary>
      private int CountActivities(ActivityList_t activities)
      {
         int activityCount = 0;
         if (activities != null)
         {
            if (activities.Activity != null)
            {
               activityCount += activities.Activity.Length;
            }

            activityCount += CountActivities(activities.MultiSportSession);
         }

         return activityCount;
      }

      /// <summary>
      /// A session adds one for a present first sport and one for each following sport that has an
      /// activity.
      /// </summary>
      private int CountActivities(MultiSportSession_t[] sessions)
      {
         int activityCount = 0;
         if (sessions != null)
         {
            foreach (MultiSportSession_t session in sessions)
            {
               if (session.FirstSport != null && session.FirstSport.Activity != null)
               {
                  activityCount++;
               }

               if (session.NextSport != null)
               {
                  foreach (NextSport_t nextSport in session.NextSport)
                  {
                     if (nextSport.Activity != null)
                     {
                        activityCount++;
                     }
                  }
               }
            }
         }

         return activityCount;
      }
      #endregion


   }
}
