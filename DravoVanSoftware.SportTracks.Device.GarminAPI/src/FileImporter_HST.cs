/*
 * Imports workouts from a Garmin Training Center v1 history file into the application's import
 * results. Import checks the root namespace, deserializes the whole file, counts every run in the
 * running, biking, other and multisport folders, then walks the same folders recursively and turns
 * each run into one activity, updating the job monitor's progress after each. ReadActivity builds
 * an activity from laps and trackpoints and keeps each data series in time order.
 * SetActivityCategory picks the category by matching name prefixes against the category tree. The
 * monitor, results, progress counters and categories are instance fields that Import must set
 * before the reading methods run.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using DravoVanSoftware.SportTracks.Device.GarminAPI.Xml.Garmin.v1;
using DravoVanSoftware.SportTracks.Device.GarminAPI.Xml;
using DravoVanSoftware.SportTracks.Device.GarminAPI.Properties;
using System.Drawing;
using DravoVanSoftware.Common.Visuals;
using DravoVanSoftware.Common.Visuals.Fitness;
using DravoVanSoftware.Common.Data;
using DravoVanSoftware.Common.Data.Fitness;
using DravoVanSoftware.Common.Data.GPS;

namespace DravoVanSoftware.SportTracks.Device.GarminAPI
{
    class FileImporter_HST : IFileImporter
    {
        #region IFileImporter Members

	    /// <summary>
	    /// Kept in fields so the recursive readers can report progress and add activities without
	    /// passing these down.
	    /// </summary>
	    private IJobMonitor monitor;
	    private IImportResults importResults;
        /// <summary>
        /// The CountRuns pass fixes totalActivities before reading starts, and currentActivity
        /// rises by one per run visited, so 3 of 12 runs gives a PercentComplete of 0.25.
        /// </summary>
        private int totalActivities;
        private int currentActivity;


        /// <summary>
        /// A new Guid is built from the same constant on each call, so the importer's identity
        /// stays stable.
        /// </summary>
        public Guid Id
		{
			get { return new Guid("314bcfbd-491e-4c31-900d-cf624b64124e"); }
		}

		public string Name
		{
			get { return "Garmin Training Center Database v1"; }
		}

		/// <summary>
		/// Given without a leading dot.
		/// </summary>
		public string FileExtension
		{
			get { return "hst"; }

		}

		public Image Image
		{
			get { return Resources.Image_24_FileGarmin; }
		}

		/// <summary>
		/// The configuration string is used directly as the file path. Parse and deserialization
		/// errors propagate to the caller, and the reader is still closed by the finally block.
		/// </summary>
		public bool Import(string configuration, IJobMonitor monitor, IImportResults importResults)
		{
            this.monitor = monitor;
			this.importResults = importResults;
            string filePath = configuration;

            // Check whether we're the right version.
            XmlDocument document = new XmlDocument();
            // With no resolver, loading fetches no external DTDs or entities.
            document.XmlResolver = null;
            document.Load(filePath);
            XmlElement root = document.DocumentElement;
            // A file from another schema version throws here, before any deserialization or
            // import.
            if (root.NamespaceURI != "http://www.garmin.com/xmlschemas/TrainingCenterDatabase/v1")
                throw new Exception("Incompatible file version.");

            // The file is read a second time, this time as a stream for the serializer.
            XmlTextReader reader = null;
            try
            {
                reader  = new XmlTextReader(filePath);
                reader.XmlResolver = null;

                TrainingCenterDatabase_t trainingCenterDatabase;
                XmlSerializer serializer = new XmlSerializer(typeof(TrainingCenterDatabase_t));
                trainingCenterDatabase = (TrainingCenterDatabase_t) serializer.Deserialize(reader);

                // A file without a History element counts as a successful import that adds
                // nothing.
                if (trainingCenterDatabase.History == null)
                    return true;

                // Without a logbook, categories stays the empty list, so no activity gets a
                // category.
                if (Plugin.Instance.Application.Logbook != null)
                    categories = Plugin.Instance.Application.Logbook.ActivityCategories;

                this.currentActivity = 0;
                // This total must match the increments made in ReadActivities, so that progress
                // ends at exactly 1.
                this.totalActivities = CountRuns(trainingCenterDatabase.History.Running) +
                  CountRuns(trainingCenterDatabase.History.Biking) +
                  CountRuns(trainingCenterDatabase.History.Other) +
                  CountRuns(trainingCenterDatabase.History.MultiSport);

                // Each group passes its own prefixes, which are tried in the order listed when
                // choosing a category.
                ReadActivities(trainingCenterDatabase.History.Running, new string[] { "Running", "Run" });
                ReadActivities(trainingCenterDatabase.History.Biking, new string[] { "Biking", "Bike", "Cycling", "Cycle" });
                ReadActivities(trainingCenterDatabase.History.Other, new string[] { "Other", "Misc" });
                ReadActivities(trainingCenterDatabase.History.MultiSport, new string[] { "Multisport", "Multi" });
            }
            finally
            {
                if (reader != null)
                    reader.Close();
            }

			return true;
		}

        /// <summary>
        /// Counts runs in a folder and all its subfolders, recursively; a null folder counts as
        /// zero.
        /// </summary>
        private int CountRuns(HistoryFolder_t folder)
        {
            int count = 0;

            if (folder != null)
            {
                // Every array element is counted, including runs that ReadActivity later rejects,
                // because ReadActivities also advances progress for each element.
                if (folder.Run != null)
                    count += folder.Run.Length;

                if (folder.Folder != null)
                {
                    foreach (HistoryFolder_t subfolder in folder.Folder)
                        count += CountRuns(subfolder);
                }
            }

            return count;
        }

        /// <summary>
        /// Counts one run for the first sport and one for each next sport that has a run, across
        /// the whole folder tree.
        /// </summary>
        private int CountRuns(MultiSportFolder_t folder)
        {
            int count = 0;

            if (folder != null)
            {
                if (folder.MultiSportSession != null)
                {
                    foreach (MultiSportSession_t session in folder.MultiSportSession)
                    {
                        // This is the same test ReadActivities applies, which keeps the count and
                        // the progress steps in step.
                        if (session.FirstSport != null &&
                            session.FirstSport.Run != null)
                        {
                            count ++;
                        }

                        if (session.NextSport != null)
                        {
                            foreach (NextSport_t sport in session.NextSport)
                            {
                                if (sport.Run != null)
                                    count ++;
                            }
                        }
                    }
                }

                if (folder.Folder != null)
                {
                    foreach (MultiSportFolder_t subfolder in folder.Folder)
                        count += CountRuns(subfolder);
                }
            }

            return count;
        }

        /// <summary>
        /// Imports each run in this folder before recursing into subfolders, so the import order is
        /// depth-first.
        /// </summary>
        private void ReadActivities(HistoryFolder_t folder, string[] categoryNamePrefills)
        {
            if (folder != null)
            {
                if (folder.Run != null)
                {
                    foreach (Run_t activity in folder.Run)
                    {
                        IActivity activityReadResult = this.ReadActivity(activity);
                        // A run with no laps yields null; it gets no category but still advances
                        // progress.
                        if (activityReadResult != null)
                            SetActivityCategory(this.categories, activityReadResult, categoryNamePrefills);

                        this.currentActivity++;
                        // The float cast keeps the division fractional; integer division would
                        // give 0 until the last run.
                        this.monitor.PercentComplete = (float)this.currentActivity / this.totalActivities;
                    }
                }

                if (folder.Folder != null)
                {
                    foreach (HistoryFolder_t subfolder in folder.Folder)
                        this.ReadActivities(subfolder, categoryNamePrefills);
                }
            }
        }

        /// <summary>
        /// Imports the first-sport run and then each next-sport run of every session, so all legs
        /// share the multisport prefixes.
        /// </summary>
        private void ReadActivities(MultiSportFolder_t folder, string[] categoryNamePrefills)
        {
            if (folder != null)
            {
                if (folder.MultiSportSession != null)
                {
                    foreach (MultiSportSession_t session in folder.MultiSportSession)
                    {
                        if (session.FirstSport != null &&
                            session.FirstSport.Run != null)
                        {
                            IActivity activityReadResult = this.ReadActivity(session.FirstSport.Run);
                            if (activityReadResult != null)
                                SetActivityCategory(this.categories, activityReadResult, categoryNamePrefills);

                            this.currentActivity ++;
                            this.monitor.PercentComplete = (float)this.currentActivity / this.totalActivities;
                        }

                        if (session.NextSport != null)
                        {
                            foreach (NextSport_t sport in session.NextSport)
                            {
                                if (sport.Run != null)
                                {
                                    IActivity activityReadResult = this.ReadActivity(sport.Run);
                                    if (activityReadResult != null)
                                        SetActivityCategory(this.categories, activityReadResult, categoryNamePrefills);

                                    this.currentActivity ++;
                                    this.monitor.PercentComplete = (float)this.currentActivity / this.totalActivities;
                                }
                            }
                        }
                    }
                }

                if (folder.Folder != null)
                {
                    foreach (MultiSportFolder_t subfolder in folder.Folder)
                        this.ReadActivities(subfolder, categoryNamePrefills);
                }
            }
        }

        /// <summary>
        /// Returns null for a null run or one without laps. Otherwise it adds an activity at the
        /// first lap's start time, sums the lap totals, and fills the GPS and time series from
        /// trackpoints.
        /// </summary>
        private IActivity ReadActivity(Run_t run)
		{
			// Both flags are fixed locals here; timerPauses being true makes the pause condition
			// below always hold.
			bool timeDuplicates = false;
            bool timerPauses = true;

            if (run != null && run.Lap != null && run.Lap.Length > 0)
            {
                DateTime time = run.Lap[0].StartTime;

                // The activity is added to the results before any data is read, and it stays there
                // even if every series ends up empty.
                IActivity activity = this.importResults.AddActivity(time);

                activity.HasStartTime = true;
                // MinValue marks that no data point has been taken yet.
                DateTime prevTime = DateTime.MinValue;

                // All four series start empty; those still empty after reading are set to null
                // further down.
                activity.ElevationMetersTrack = new NumericTimeDataSeries();
                activity.DistanceMetersTrack = new DistanceDataTrack();
                activity.HeartRatePerMinuteTrack = new NumericTimeDataSeries();
                activity.CadencePerMinuteTrack = new NumericTimeDataSeries();

                activity.Notes = run.Notes;

                for (int lap_no = 0; lap_no < run.Lap.Length; lap_no++)
				{
                    ActivityLap_t lap = run.Lap[lap_no];
                    // The entered totals are the sums over all laps; the time is kept as a
                    // TimeSpan by adding seconds.
                    activity.TotalCalories		  += lap.Calories;
					activity.TotalDistanceMetersEntered += (float)lap.DistanceMeters;
					activity.TotalTimeEntered = TimeSpan.FromSeconds(activity.TotalTimeEntered.TotalSeconds + lap.TotalTimeSeconds);

                    ILapInfo lapInfo = activity.Laps.Add(lap.StartTime, TimeSpan.FromSeconds(lap.TotalTimeSeconds));
                    lapInfo.TotalDistanceMeters = (float)lap.DistanceMeters;
                    lapInfo.TotalCalories = (float)lap.Calories;

                    if (lap.AverageHeartRateBpmSpecified)
                        lapInfo.AverageHeartRatePerMinute = (float)lap.AverageHeartRateBpm;
                    if (lap.CadenceSpecified)
                        lapInfo.AverageCadencePerMinute = (float)lap.Cadence;

                    // A marker goes after every lap but the last, at the running distance total;
                    // laps of 1000, 1200 and 800 m give markers at 1000 and 2200.
                    if (lap_no < run.Lap.Length - 1)
						activity.DistanceMarkersMeters.Add(activity.TotalDistanceMetersEntered);

					if (lap.Track != null)
					{
						foreach (Track_t track in lap.Track)
						{
							if (track.Trackpoint != null)
							{
								// This resets for each Track_t, so at most one pause is recorded
								// per track.
								DateTime startPause = DateTime.MinValue;
								for(int point_no = 0; point_no < track.Trackpoint.Length; point_no ++)
								{
									Trackpoint_t trackpoint = track.Trackpoint[point_no];
									bool hasNoData = true;

									// Points earlier than the last accepted data point are skipped
									// entirely, which keeps every series in time order.
									if (prevTime == DateTime.MinValue || trackpoint.Time >= prevTime)
									{
										if (trackpoint.Position != null)
										{
											// When a position is present, the altitude travels
											// with it and is not added to the elevation series.
											TrackUtil.AddActivityPoint(activity, trackpoint.Time, true,
												trackpoint.AltitudeMeters, trackpoint.AltitudeMetersSpecified,
												trackpoint.Position.LatitudeDegrees, trackpoint.Position.LongitudeDegrees);
											hasNoData = false;
										}
										else if (trackpoint.AltitudeMetersSpecified)
										{
											AddTrackPoint(activity.ElevationMetersTrack, trackpoint.Time, (float)trackpoint.AltitudeMeters);
											hasNoData = false;
										}
										if (trackpoint.DistanceMetersSpecified)
										{
											AddTrackPoint(activity.DistanceMetersTrack, trackpoint.Time, (float)trackpoint.DistanceMeters);
											hasNoData = false;
										}
										if (trackpoint.HeartRateBpmSpecified)
										{
											AddTrackPoint(activity.HeartRatePerMinuteTrack, trackpoint.Time, trackpoint.HeartRateBpm);
											hasNoData = false;
										}
										if (trackpoint.CadenceSpecified)
										{
											AddTrackPoint(activity.CadencePerMinuteTrack, trackpoint.Time, trackpoint.Cadence);
											hasNoData = false;
										}

										//previous had no data, end pause:
										if (!hasNoData || timerPauses)
										{
											// The first in-order point of a track closes a pause
											// that starts at the previous data point. If one track
											// ends at 10:00:00 and the next starts at 10:05:00,
											// the pause covers 10:00 to 10:05; the first track of
											// a run records none.
											if (startPause == DateTime.MinValue)
											{
												startPause = trackpoint.Time;
												if (prevTime != DateTime.MinValue)
												{
													activity.TimerPauses.Add(new ValueRange<DateTime>(prevTime, startPause));
												}
											}
										}
									}

									// hasNoData is false when the point fed any series, so prevTime
									// only advances on points that carried data; timeDuplicates is
									// never set here, so data-less points leave prevTime
									// unchanged.
									if (!hasNoData || timeDuplicates)
									{
										prevTime = trackpoint.Time;
									}
								}
							}
						}
					}
				}

                // With a GPS route, the distance series is emptied, and the emptiness check below
                // then sets it to null.
                if (activity.GPSRoute != null && activity.GPSRoute.Count > 0
                    && activity.DistanceMetersTrack != null)
                    activity.DistanceMetersTrack.Clear();

                // Empty series become null, which UseEnteredData relies on further down.
                if (activity.ElevationMetersTrack.Count == 0)
                    activity.ElevationMetersTrack = null;
                if (activity.DistanceMetersTrack.Count == 0)
                    activity.DistanceMetersTrack = null;
                if (activity.HeartRatePerMinuteTrack.Count == 0)
                    activity.HeartRatePerMinuteTrack = null;
                if (activity.CadencePerMinuteTrack.Count == 0)
                    activity.CadencePerMinuteTrack = null;

                // The computed info only fills totals that the laps left at zero, for example when
                // every lap reports zero time.
                ActivityInfo info = ActivityInfoCache.Instance.GetInfo(activity);
                if (activity.TotalTimeEntered.TotalSeconds == 0)
                    activity.TotalTimeEntered = info.Time;
                if (activity.TotalDistanceMetersEntered == 0)
                    activity.TotalDistanceMetersEntered = (float)info.DistanceMeters;

                // The cached info serves only the two totals above and is cleared once they are
                // set.
                ActivityInfoCache.Instance.ClearInfo(activity);

                // The entered totals are used only when no series or route survived.
                activity.UseEnteredData = (activity.GPSRoute == null && activity.ElevationMetersTrack == null
                    && activity.DistanceMetersTrack == null && activity.HeartRatePerMinuteTrack == null
                    && activity.CadencePerMinuteTrack == null);

                return activity;
            }

            // Runs without laps add no activity.
            return null;
		}

        /// <summary>
        /// For each prefix in turn, walks the categories in order, matching case-insensitively with
        /// the current culture. A category that matches is taken without looking at its children;
        /// one that does not is searched with all prefixes. Returns whether a category was set.
        /// </summary>
        private static bool SetActivityCategory(IEnumerable<IActivityCategory> categories, IActivity activity, string[] categoryNamePrefills)
        {
            foreach (string categoryNamePrefill in categoryNamePrefills)
            {
                foreach (IActivityCategory category in categories)
                {
                    if (category.Name.StartsWith(categoryNamePrefill, true, null))
                    {
                        activity.Category = category;
                        return true;
                    }
                    else if (category.SubCategories.Count > 0)
                    {
                        // Because the subtree gets every prefix, a child named Cycle road under a
                        // non-matching parent wins over a later top-level category named Biking.
                        bool found = SetActivityCategory(category.SubCategories, activity, categoryNamePrefills);
                        if (found)
                            return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Appends a GPS point to the route, creating the route if needed, and drops points older
        /// than the route's last entry.
        /// </summary>
        private static void AddRoutePoint(IRoute route, DateTime time, bool timeSpecified,
            double elevationMeters, bool elevationSpecified,
            double latitude, double longitude)
        {
            // A point without a time takes the last route entry's time, or MinValue when there is
            // no route.
            if (!timeSpecified)
            {
                if (route.GPSRoute != null)
                    time = route.GPSRoute.EntryDateTime(route.GPSRoute[route.GPSRoute.Count - 1]);
                else
                    time = DateTime.MinValue;
            }
            else if (route.GPSRoute != null && route.GPSRoute.StartTime == DateTime.MinValue)
            {
                // Start time of the GPS route is set from the GPS points. Since these points
                // are parsed after the track points, all of the time values will be at min
                // value. After we know the first time of any track point, we can set all
                // the time values and make it a valid route.
                GPSRoute gpsRoute = new GPSRoute();
                foreach (ITimeValueEntry<IGPSPoint> point in route.GPSRoute)
                    gpsRoute.Add(time, point.Value);
                route.GPSRoute = gpsRoute;
            }

            // An unspecified elevation is stored as NaN, not as zero.
            float elevationMetersFloat = float.NaN;
            if (elevationSpecified)
                elevationMetersFloat = (float)elevationMeters;

            IGPSPoint point_info = new GPSPoint((float)latitude, (float)longitude, elevationMetersFloat);

            // An empty or missing route is replaced by a new route holding this point.
            if (route.GPSRoute == null || route.GPSRoute.Count == 0)
            {
                route.GPSRoute = new GPSRoute();
                route.GPSRoute.Add(time, point_info);
            }
            else if (time >= route.GPSRoute.EntryDateTime(route.GPSRoute[route.GPSRoute.Count - 1]))
                route.GPSRoute.Add(time, point_info);
        }

        /// <summary>
        /// Appends only when the series is empty or the time is not before the last entry, so equal
        /// times are kept and older ones are dropped.
        /// </summary>
        private static void AddTrackPoint(INumericTimeDataSeries track, DateTime time, float value)
        {
            if (track.Count == 0 || time >= track.EntryDateTime(track[track.Count - 1]))
                track.Add(time, value);
        }

        /// <summary>
        /// An empty list until Import replaces it with the logbook's categories.
        /// </summary>
        IEnumerable<IActivityCategory> categories = new List<IActivityCategory>();

		#endregion
	}
}
