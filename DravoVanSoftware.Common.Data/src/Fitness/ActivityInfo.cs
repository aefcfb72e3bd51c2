/*
 * Derives summary statistics for one fitness activity, either from its recorded tracks or, when
 * the activity is flagged to use entered data or has no usable samples, from its entered totals
 * and laps. The statistics cover time moving, stopped and paused, distances, speed, elevation and
 * grade, heart rate, cadence, power, zone breakdowns and per-lap details. Each public member locks
 * the instance and calls a Calculate method that fills a cache field on first use and returns at
 * once on later calls. The distance calculation sits at the centre: its moving distance track and
 * non-moving time ranges feed the speed, grade, lap-splitting and min/max/average passes. The
 * options given at construction decide whether stopped and paused time count and how much each
 * track is smoothed.
 */
using System;
using System.Collections.Generic;
using DravoVanSoftware.Common.Data.GPS;

namespace DravoVanSoftware.Common.Data.Fitness {
    /// <summary>
    /// Results are computed lazily and kept: nothing in this class clears a filled cache except the
    /// fixed-distance lap list, which is rebuilt when a different lap distance is requested. Every
    /// public member locks on this instance. Monitor locks are re-entrant, so a getter that calls
    /// other getters on the same thread does not block itself.
    /// </summary>
    public class ActivityInfo {
        private IActivity activity;
        private IActivityInfoOptions options;
        /// <summary>
        /// DateTime.MinValue means the bound has not been found. CalculateTrackEarliestLatest
        /// rescans while either bound is still MinValue, so an activity with no track samples
        /// repeats the scan on every call.
        /// </summary>
        private DateTime allTrackEarliest = DateTime.MinValue;
        private DateTime allTrackLatest = DateTime.MinValue;
        /// <summary>
        /// Becomes non-null as soon as CalculateDistanceTrack starts. That method treats it as its
        /// "already done" flag for every time and distance total below, so those totals are only
        /// meaningful once it has run.
        /// </summary>
        private IDistanceDataTrack actualDistanceTrack = null;
        private IDistanceDataTrack movingDistanceTrack = null;
        /// <summary>
        /// Ranges between consecutive distance samples whose speed fell below the category's
        /// stopped threshold. CalculateDistanceTrack fills it, and NonMovingTimes merges it with
        /// the timer pauses.
        /// </summary>
        private IValueRangeSeries<DateTime> nonMovingTimes = null;
        private TimeSpan totalTimeMoving = TimeSpan.Zero;
        private TimeSpan totalTimeStoppedNotPaused = TimeSpan.Zero;
        private TimeSpan totalTimePaused = TimeSpan.Zero;
        private IDictionary<IZoneCategory, ZoneCategoryInfo> climbZoneInfo = new Dictionary<IZoneCategory, ZoneCategoryInfo>();
        /// <summary>
        /// For each zone category, a two-element array with total ascent at index 0 and total
        /// descent at index 1, filled in the same step as climbZoneInfo.
        /// </summary>
        private IDictionary<IZoneCategory, double[]> ascendDescendInfo = new Dictionary<IZoneCategory, double[]>();
        private double totalDistanceNonPaused = 0;
        private double totalDistanceMoving = 0;
        private INumericTimeDataSeries smoothedElevationTrack = null;
        private INumericTimeDataSeries smoothedGradeTrack = null;
        /// <summary>
        /// Grade values are rise over run, so 0.05 is a five percent slope; NaN means not yet
        /// computed or no usable segment.
        /// </summary>
        private float minimumGrade = float.NaN;
        private float maximumGrade = float.NaN;
        private float averageGrade = float.NaN;
        private float startingElevation = float.NaN;
        private float endingElevation = float.NaN;
        private float lowestElevation = float.NaN;
        private float highestElevation = float.NaN;
        private float averageElevation = float.NaN;
        private INumericTimeDataSeries smoothedSpeedTrack = null;
        /// <summary>
        /// Both stay NaN until the speed track is built, and stay NaN afterwards if no speed point
        /// could be computed.
        /// </summary>
        private double fastestSpeed = double.NaN;
        private double slowestSpeed = double.NaN;
        private IDictionary<IZoneCategory, ZoneCategoryInfo> speedZoneInfo = new Dictionary<IZoneCategory, ZoneCategoryInfo>();
        private INumericTimeDataSeries smoothedHeartRateTrack = null;
        private float minimumHeartRate = float.NaN;
        private float maximumHeartRate = float.NaN;
        private float averageHeartRate = float.NaN;
        private IDictionary<IZoneCategory, ZoneCategoryInfo> heartRateZoneInfo = new Dictionary<IZoneCategory, ZoneCategoryInfo>();
        private INumericTimeDataSeries smoothedCadenceTrack = null;
        private float minimumCadence = float.NaN;
        private float maximumCadence = float.NaN;
        private float averageCadence = float.NaN;
        private IDictionary<IZoneCategory, ZoneCategoryInfo> cadenceZoneInfo = new Dictionary<IZoneCategory, ZoneCategoryInfo>();
        private INumericTimeDataSeries smoothedPowerTrack = null;
        private float minimumPower = float.NaN;
        private float maximumPower = float.NaN;
        private float averagePower = float.NaN;
        private IDictionary<IZoneCategory, ZoneCategoryInfo> powerZoneInfo = new Dictionary<IZoneCategory, ZoneCategoryInfo>();
        /// <summary>
        /// Built together with restLapsTotalDetail and activeLapsTotalDetail by
        /// CalculateRecordedLapDetailInfo; null means not yet built.
        /// </summary>
        private IList<LapDetailInfo> recordedLapDetailInfo = null;
        private LapDetailInfo activeLapsTotalDetail = null;
        private LapDetailInfo restLapsTotalDetail = null;
        private LapDetailInfo allActivityLapDetail = null;
        private IList<LapDetailInfo> customDistanceLapDetailInfo = null;
        private IList<LapDetailInfo> distanceLapDetailInfo = null;
        /// <summary>
        /// The lap distance that distanceLapDetailInfo was last built for. Only one distance is
        /// cached at a time.
        /// </summary>
        private double distanceLapMeters = double.NaN;

        /// <summary>
        /// Only stores the references; no track is read until a member is first accessed.
        /// </summary>
        public ActivityInfo(IActivity activity, IActivityInfoOptions options) {
            this.activity = activity;
            this.options = options;
        }

        public IActivity Activity {
            get { return activity; }
        }

        /// <summary>
        /// With a non-empty name, returns the name followed by the local short start date.
        /// Otherwise it joins the category name, the location if present, and the date, separated
        /// by spaces.
        /// </summary>
        public string Description {
            get {
                lock (this) {
                    if (activity.Name.Length > 0) {
                        return activity.Name + " " + activity.StartTime.ToLocalTime().ToShortDateString();
                    }
                    String description = activity.Category.Name;
                    if (activity.Location.Length > 0) {
                        description += " " + activity.Location;
                    }
                    description += " " + activity.StartTime.ToLocalTime().ToShortDateString();
                    return description;
                }
            }
        }

        /// <summary>
        /// Uses the entered total time when the activity is flagged to use entered data or has no
        /// samples in any track. Otherwise IncludeStopped picks between non-paused time, which
        /// keeps stopped-but-running time, and moving time, which drops it.
        /// </summary>
        public TimeSpan Time {
            get {
                lock (this) {
                    if (activity.UseEnteredData || !HasAnyTrackData) {
                        return activity.TotalTimeEntered;
                    } else {
                        CalculateDistanceTrack();
                        if (options.IncludeStopped) {
                            return TimeNonPaused;
                        } else {
                            return TimeMoving;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Takes the later of the last track sample and start time plus Time, so an entered or
        /// computed duration that runs past the recorded data still extends the end. Example: track
        /// ends 10:50, start 10:00, Time 55 minutes gives 10:55. Without a start time the track end
        /// is returned, which is MinValue when there are no tracks.
        /// </summary>
        public DateTime EndTime {
            get {
                lock (this) {
                    DateTime endTime = ActualTrackEnd;
                    if (activity.HasStartTime) {
                        DateTime calculatedEndTime = activity.StartTime.Add(Time);
                        if (calculatedEndTime > endTime) {
                            endTime = calculatedEndTime;
                        }
                    }
                    return endTime;
                }
            }
        }
        
        /// <summary>
        /// With IncludePaused set, timer pauses count as stopped together with slow segments;
        /// without it, only slow segments outside pauses count.
        /// </summary>
        public TimeSpan StoppedTime {
            get {
                lock (this) {
                    CalculateDistanceTrack();
                    if (options.IncludePaused) {
                        return TimeNotMoving;
                    } else {
                        return TimeNotMovingNonPaused;
                    }
                }
            }
        }

        public TimeSpan TimePaused {
            get {
                lock (this) {
                    CalculateDistanceTrack();
                    return totalTimePaused;
                }
            }
        }

        /// <summary>
        /// The span across all tracks minus paused time. Example: tracks from 9:00 to 10:00 with 5
        /// minutes paused give 55 minutes.
        /// </summary>
        public TimeSpan TimeNonPaused {
            get {
                lock (this) {
                    CalculateDistanceTrack();
                    return ActualTrackTime - TimePaused;
                }
            }
        }

        public TimeSpan TimeMoving {
            get {
                lock (this) {
                    CalculateDistanceTrack();
                    return totalTimeMoving;
                }
            }
        }

        /// <summary>
        /// Slow-but-running time plus timer-paused time; StoppedTime picks between this and
        /// TimeNotMovingNonPaused.
        /// </summary>
        public TimeSpan TimeNotMoving {
            get {
                lock (this) {
                    CalculateDistanceTrack();
                    return totalTimeStoppedNotPaused + totalTimePaused;
                }
            }
        }

        public TimeSpan TimeNotMovingNonPaused {
            get {
                lock (this) {
                    CalculateDistanceTrack();
                    return totalTimeStoppedNotPaused;
                }
            }
        }

        /// <summary>
        /// Zero when no track has samples, because both bounds then stay MinValue.
        /// </summary>
        public TimeSpan ActualTrackTime {
            get {
                lock (this) {
                    CalculateTrackEarliestLatest();
                    if (allTrackEarliest != DateTime.MinValue && allTrackLatest != DateTime.MinValue) {
                        return allTrackLatest - allTrackEarliest;
                    }
                    return TimeSpan.Zero;
                }
            }
        }

        public DateTime ActualTrackStart {
            get {
                lock (this) {
                    CalculateTrackEarliestLatest();
                    return allTrackEarliest;
                }
            }
        }

        public DateTime ActualTrackEnd {
            get {
                lock (this) {
                    CalculateTrackEarliestLatest();
                    return allTrackLatest;
                }
            }
        }

        /// <summary>
        /// When stopped time is excluded and slow ranges exist, builds a new series holding every
        /// timer pause followed by every slow range. Otherwise it returns the activity's own
        /// TimerPauses object itself, not a copy. Smoothing, speed and the min/max/average passes
        /// treat this series as the time to skip.
        /// </summary>
        public IValueRangeSeries<System.DateTime> NonMovingTimes {
            get {
                lock (this) {
                    CalculateDistanceTrack();
                    IValueRangeSeries<System.DateTime> pauses = activity.TimerPauses;
                    if (!options.IncludeStopped && nonMovingTimes.Count > 0) {
                        pauses = new ValueRangeSeries<System.DateTime>();
                        foreach (IValueRange<System.DateTime> pause in activity.TimerPauses) {
                            pauses.Add(pause);
                        }
                        foreach (IValueRange<System.DateTime> entry in nonMovingTimes) {
                            pauses.Add(entry);
                        }
                    }
                    return pauses;
                }
            }
        }

        /// <summary>
        /// Uses the entered distance when flagged or when there is neither a GPS route nor a
        /// distance track; HasDistanceData does not count the synthetic track built from entered
        /// laps.
        /// </summary>
        public double DistanceMeters {
            get {
                lock (this) {
                    if (activity.UseEnteredData || !HasDistanceData) {
                        return activity.TotalDistanceMetersEntered;
                    } else {
                        if (options.IncludeStopped) {
                            return DistanceMetersNonPaused;
                        } else {
                            return DistanceMetersMoving;
                        }
                    }
                }
            }
        }

        public double DistanceMetersNonPaused {
            get {
                lock (this) {
                    CalculateDistanceTrack();
                    return totalDistanceNonPaused;
                }
            }
        }

        public double DistanceMetersMoving {
            get {
                lock (this) {
                    CalculateDistanceTrack();
                    return totalDistanceMoving;
                }
            }
        }

        /// <summary>
        /// Cumulative distance per sample, summing non-paused distance when IncludeStopped is set
        /// and moving-only distance otherwise.
        /// </summary>
        public IDistanceDataTrack MovingDistanceMetersTrack {
            get {
                lock (this) {
                    CalculateDistanceTrack();
                    return movingDistanceTrack;
                }
            }
        }

        public IDistanceDataTrack ActualDistanceMetersTrack {
            get {
                lock (this) {
                    CalculateDistanceTrack();
                    return actualDistanceTrack;
                }
            }
        }

        public INumericTimeDataSeries SmoothedSpeedTrack {
            get {
                lock (this) {
                    CalculateSmoothedSpeedTrack();
                    return smoothedSpeedTrack;
                }
            }
        }

        /// <summary>
        /// Divides DistanceMeters by Time, so both follow the same entered-versus-track rules.
        /// Example: 10000 m over 3000 s gives about 3.33 m/s; NaN when Time is zero.
        /// </summary>
        public double AverageSpeedMetersPerSecond {
            get {
                lock (this) {
                    TimeSpan time = Time;
                    if (time.TotalSeconds > 0) {
                        return DistanceMeters / time.TotalSeconds;
                    } else {
                        return double.NaN;
                    }
                }
            }
        }

        public double FastestSpeedMetersPerSecond {
            get {
                lock (this) {
                    CalculateSmoothedSpeedTrack();
                    return fastestSpeed;
                }
            }
        }

        public double SlowestSpeedMetersPerSeconds {
            get {
                lock (this) {
                    CalculateSmoothedSpeedTrack();
                    return slowestSpeed;
                }
            }
        }

        /// <summary>
        /// The result is cached per category, so repeated calls with the same category return the
        /// same object.
        /// </summary>
        public ZoneCategoryInfo SpeedZoneInfo(IZoneCategory category) {
            lock (this) {
                CalculateSpeedZoneInfo(category);
                return speedZoneInfo[category];
            }
        }

        public INumericTimeDataSeries SmoothedElevationTrack {
            get {
            lock (this) {
                    CalculateSmoothedElevationTrack();
                    return smoothedElevationTrack;
                }
            }
        }

        public INumericTimeDataSeries SmoothedGradeTrack {
            get {
                lock (this) {
                    CalculateSmoothedGradeTrack();
                    return smoothedGradeTrack;
                }
            }
        }

        public ZoneCategoryInfo ClimbZoneInfo(IZoneCategory category) {
            lock (this) {
                CalculateClimbZoneInfo(category);
                return climbZoneInfo[category];
            }
        }

        /// <summary>
        /// Returns the entered ascent, or 0 when it is NaN, for entered-data activities or those
        /// without GPS or elevation track. Otherwise it returns the summed elevation change of the
        /// category's zones lying wholly above zero grade, so the figure depends on how that
        /// category's zones are bounded.
        /// </summary>
        public double TotalAscendingMeters(IZoneCategory category) {
            lock (this) {
                if (activity.UseEnteredData || !HasElevationTrackData) {
                    if (!float.IsNaN(activity.TotalAscendMetersEntered)) {
                        return activity.TotalAscendMetersEntered;
                    } else {
                        return 0;
                    }
                } else {
                    CalculateClimbZoneInfo(category);
                    return ascendDescendInfo[category][0];
                }
            }
        }

        /// <summary>
        /// Mirror of TotalAscendingMeters, using the zones lying wholly below zero grade, read from
        /// index 1 of the cached array.
        /// </summary>
        public double TotalDescendingMeters(IZoneCategory category) {
            lock (this) {
                if (activity.UseEnteredData || !HasElevationTrackData) {
                    if (!float.IsNaN(activity.TotalDescendMetersEntered)) {
                        return activity.TotalDescendMetersEntered;
                    } else {
                        return 0;
                    }
                } else {
                    CalculateClimbZoneInfo(category);
                    return ascendDescendInfo[category][1];
                }
            }
        }

        public float AverageGrade {
            get {
                lock (this) {
                    CalculateSmoothedGradeTrack();
                    return averageGrade;
                }
            }
        }

        public float MaximumGrade {
            get {
                lock (this) {
                    CalculateSmoothedGradeTrack();
                    return maximumGrade;
                }
            }
        }

        public INumericTimeDataSeries SmoothedHeartRateTrack {
            get {
            lock (this) {
                    CalculateSmoothedHeartRateTrack();
                    return smoothedHeartRateTrack;
                }
            }
        }

        /// <summary>
        /// Falls back to the entered value when flagged or when the heart-rate track is null or
        /// empty. The computed average skips the ranges in NonMovingTimes.
        /// </summary>
        public float AverageHeartRate {
            get {
                lock (this) {
                    if (activity.UseEnteredData || activity.HeartRatePerMinuteTrack == null || activity.HeartRatePerMinuteTrack.Count == 0) {
                        return activity.AverageHeartRatePerMinuteEntered;
                    } else {
                        CalculateSmoothedHeartRateTrack();
                        return averageHeartRate;
                    }
                }
            }
        }

        public float MaximumHeartRate {
            get {
                lock (this) {
                    if (activity.UseEnteredData || activity.HeartRatePerMinuteTrack == null || activity.HeartRatePerMinuteTrack.Count == 0) {
                        return activity.MaximumHeartRatePerMinuteEntered;
                    } else {
                        CalculateSmoothedHeartRateTrack();
                        return maximumHeartRate;
                    }
                }
            }
        }

        public ZoneCategoryInfo HeartRateZoneInfo(IZoneCategory category) {
            lock (this) {
                CalculateHeartRateZoneInfo(category);
                return heartRateZoneInfo[category];
            }
        }

        public INumericTimeDataSeries SmoothedCadenceTrack {
            get {
            lock (this) {
                    CalculateSmoothedCadenceTrack();
                    return smoothedCadenceTrack;
                }
            }
        }

        /// <summary>
        /// Same fallback rule as heart rate. The computed average also passes the cadence cutoff
        /// option to the min/max/average helper when that option is positive.
        /// </summary>
        public float AverageCadence {
            get {
                lock (this) {
                    if (activity.UseEnteredData || activity.CadencePerMinuteTrack == null || activity.CadencePerMinuteTrack.Count == 0) {
                        return activity.AverageCadencePerMinuteEntered;
                    } else {
                        CalculateSmoothedCadenceTrack();
                        return averageCadence;
                    }
                }
            }
        }

        public float MaximumCadence {
            get {
                lock (this) {
                    if (activity.UseEnteredData || activity.CadencePerMinuteTrack == null || activity.CadencePerMinuteTrack.Count == 0) {
                        return activity.MaximumCadencePerMinuteEntered;
                    } else {
                        CalculateSmoothedCadenceTrack();
                        return maximumCadence;
                    }
                }
            }
        }

        public ZoneCategoryInfo CadenceZoneInfo(IZoneCategory category) {
            lock (this) {
                CalculateCadenceZoneInfo(category);
                return cadenceZoneInfo[category];
            }
        }

        public INumericTimeDataSeries SmoothedPowerTrack {
            get {
                lock (this) {
                    CalculateSmoothedPowerTrack();
                    return smoothedPowerTrack;
                }
            }
        }

        /// <summary>
        /// Same fallback rule as cadence, with the power cutoff option in place of the cadence
        /// cutoff.
        /// </summary>
        public float AveragePower {
            get {
                lock (this) {
                    if (activity.UseEnteredData || activity.PowerWattsTrack == null || activity.PowerWattsTrack.Count == 0) {
                        return activity.AveragePowerWattsEntered;
                    } else {
                        CalculateSmoothedPowerTrack();
                        return averagePower;
                    }
                }
            }
        }

        public float MaximumPower {
            get {
                lock (this) {
                    if (activity.UseEnteredData || activity.PowerWattsTrack == null || activity.PowerWattsTrack.Count == 0) {
                        return activity.MaximumPowerWattsEntered;
                    } else {
                        CalculateSmoothedPowerTrack();
                        return maximumPower;
                    }
                }
            }
        }

        public ZoneCategoryInfo PowerZoneInfo(IZoneCategory category) {
            lock (this) {
                CalculatePowerZoneInfo(category);
                return powerZoneInfo[category];
            }
        }

        /// <summary>
        /// True if any of the six tracks has a sample. Unlike HasDistanceData and
        /// HasElevationTrackData, a heart-rate, cadence or power track on its own is enough.
        /// </summary>
        public bool HasAnyTrackData {
            get {
                lock (this) {
                    return (activity.GPSRoute != null && activity.GPSRoute.Count > 0) || (activity.ElevationMetersTrack != null && activity.ElevationMetersTrack.Count > 0) || (activity.DistanceMetersTrack != null && activity.DistanceMetersTrack.Count > 0) || (activity.HeartRatePerMinuteTrack != null && activity.HeartRatePerMinuteTrack.Count > 0) || (activity.CadencePerMinuteTrack != null && activity.CadencePerMinuteTrack.Count > 0) || (activity.PowerWattsTrack != null && activity.PowerWattsTrack.Count > 0);
                }
            }
        }

        public bool HasDistanceData {
            get {
                lock (this) {
                    return (activity.GPSRoute != null && activity.GPSRoute.Count > 0) || (activity.DistanceMetersTrack != null && activity.DistanceMetersTrack.Count > 0);
                }
            }
        }

        public bool HasElevationTrackData {
            get {
                lock (this) {
                    return (activity.GPSRoute != null && activity.GPSRoute.Count > 0) || (activity.ElevationMetersTrack != null && activity.ElevationMetersTrack.Count > 0);
                }
            }
        }

        /// <summary>
        /// One entry per recorded lap, in the activity's lap order, with lap figures refined from
        /// the smoothed tracks.
        /// </summary>
        public IList<LapDetailInfo> RecordedLapDetailInfo {
            get {
                lock (this) {
                    CalculateRecordedLapDetailInfo();
                    return recordedLapDetailInfo;
                }
            }
        }

        public LapDetailInfo RestLapsTotalDetail {
            get {
                lock (this) {
                    CalculateRecordedLapDetailInfo();
                    return restLapsTotalDetail;
                }
            }
        }

        public LapDetailInfo ActiveLapsTotalDetail {
            get {
                lock (this) {
                    CalculateRecordedLapDetailInfo();
                    return activeLapsTotalDetail;
                }
            }
        }

        /// <summary>
        /// Built on first read and then kept. Minimum heart rate, cadence and power come straight
        /// from the smoothed-track fields, while maximum and average go through the public
        /// properties, which return entered values for entered-data activities. Each block is
        /// filled only when its smoothed track has samples. Pool lengths from every recorded lap
        /// are appended in lap order.
        /// </summary>
        public LapDetailInfo AllActivityLapDetail {
            get {
                lock (this) {
                    if (allActivityLapDetail == null) {
                        allActivityLapDetail = new LapDetailInfo();
                        allActivityLapDetail.StartTime = activity.StartTime;
                        allActivityLapDetail.EndTime = EndTime;
                        allActivityLapDetail.LapElapsed = Time;
                        allActivityLapDetail.LapDistanceMeters = (float)DistanceMeters;
                        // The getter builds the series before Count is read, so an activity
                        // without elevation gives an empty series here rather than null.
                        if (SmoothedElevationTrack.Count > 0) {
                            allActivityLapDetail.ElevationChangeMeters = (SmoothedElevationTrack[SmoothedElevationTrack.Count - 1].Value - SmoothedElevationTrack[0].Value);
                        }
                        if (SmoothedHeartRateTrack.Count > 0) {
                            allActivityLapDetail.StartingHeartRatePerMinute = SmoothedHeartRateTrack[0].Value;
                            allActivityLapDetail.EndingHeartRatePerMinute = SmoothedHeartRateTrack[SmoothedHeartRateTrack.Count - 1].Value;
                            allActivityLapDetail.MinimumHeartRatePerMinute = minimumHeartRate;
                            allActivityLapDetail.MaximumHeartRatePerMinute = MaximumHeartRate;
                            allActivityLapDetail.AverageHeartRatePerMinute = AverageHeartRate;
                        }
                        if (SmoothedCadenceTrack.Count > 0) {
                            allActivityLapDetail.MinimumCadencePerMinute = minimumCadence;
                            allActivityLapDetail.MaximumCadencePerMinute = MaximumCadence;
                            allActivityLapDetail.AverageCadencePerMinute = AverageCadence;
                        }
                        if (SmoothedPowerTrack.Count > 0) {
                            allActivityLapDetail.MinimumPowerWatts = minimumPower;
                            allActivityLapDetail.MaximumPowerWatts = MaximumPower;
                            allActivityLapDetail.AveragePowerWatts = AveragePower;
                        }
                        foreach (ILapInfo lapInfo in activity.Laps) {
                            foreach (IPoolLengthInfo poolLengthInfo in lapInfo.PoolLengths) {
                                allActivityLapDetail.PoolLengths.Add(poolLengthInfo);
                            }
                        }
                    }
                    return allActivityLapDetail;
                }
            }
        }

        public IList<LapDetailInfo> CustomDistanceLapDetailInfo {
            get {
                lock (this) {
                    CalculateCustomDistanceLapDetailInfo();
                    return customDistanceLapDetailInfo;
                }
            }
        }

        /// <summary>
        /// Any kind other than recorded laps or custom distance is treated as fixed-distance laps,
        /// using the type's DistanceMeters.
        /// </summary>
        public IList<LapDetailInfo> LapDetailInfo(ActivityLapsType type) {
            lock (this) {
                switch (type.Kind) {
                    case ActivityLapsType.LapKind.RecordedLaps:
                        return RecordedLapDetailInfo;
                    case ActivityLapsType.LapKind.CustomDistance:
                        return CustomDistanceLapDetailInfo;
                    default:
                        return DistanceLapDetailInfo(type.DistanceMeters);
                }
            }
        }

        /// <summary>
        /// Returns the cached list. A later call with another distance builds a new list object, so
        /// lists handed out earlier are left as they were.
        /// </summary>
        public IList<LapDetailInfo> DistanceLapDetailInfo(double lapDistanceMeters) {
            lock (this) {
                CalculateDistanceLapDetailInfo(lapDistanceMeters);
                return distanceLapDetailInfo;
            }
        }

        /// <summary>
        /// Merges the first and last timestamps of all six tracks into one span. Example: GPS from
        /// 9:00 to 10:00 and heart rate from 8:58 to 10:03 give 8:58 to 10:03.
        /// </summary>
        private void CalculateTrackEarliestLatest() {
            if (allTrackEarliest == DateTime.MinValue || allTrackLatest == DateTime.MinValue) {
                allTrackEarliest = DateTime.MinValue;
                allTrackLatest = DateTime.MinValue;
                SetEarliestLatest(activity.GPSRoute, ref allTrackEarliest, ref allTrackLatest);
                SetEarliestLatest(activity.ElevationMetersTrack, ref allTrackEarliest, ref allTrackLatest);
                SetEarliestLatest(activity.DistanceMetersTrack, ref allTrackEarliest, ref allTrackLatest);
                SetEarliestLatest(activity.HeartRatePerMinuteTrack, ref allTrackEarliest, ref allTrackLatest);
                SetEarliestLatest(activity.CadencePerMinuteTrack, ref allTrackEarliest, ref allTrackLatest);
                SetEarliestLatest(activity.PowerWattsTrack, ref allTrackEarliest, ref allTrackLatest);
            }
        }

        /// <summary>
        /// A series ends at the timestamp of its last entry; null or empty series leave the bounds
        /// unchanged.
        /// </summary>
        private void SetEarliestLatest<T>(ITimeDataSeries<T> data, ref DateTime earliest, ref DateTime latest) {
            if (data != null && data.Count > 0) {
                SetEarliestLatest(data.StartTime, data.EntryDateTime(data[data.Count - 1]), ref earliest, ref latest);
            }
        }

        /// <summary>
        /// Because MinValue means unset, the first series to arrive always sets both bounds, and
        /// later ones only widen them.
        /// </summary>
        private void SetEarliestLatest(DateTime start, DateTime end, ref DateTime earliest, ref DateTime latest) {
            if (earliest == DateTime.MinValue || start < earliest) {
                earliest = start;
            }
            if (latest == DateTime.MinValue || end > latest) {
                latest = end;
            }
        }

        /// <summary>
        /// Picks a distance source, walks its samples in pairs, classifies each segment as moving
        /// or stopped, removes any timer-paused share of the segment, and accumulates distances,
        /// second counts and the cumulative moving distance track. With no samples it builds a
        /// synthetic track from laps and entered totals instead.
        /// </summary>
        private void CalculateDistanceTrack() {
            if (actualDistanceTrack != null) {
                return;
            }

            actualDistanceTrack = new DistanceDataTrack();
            movingDistanceTrack = new DistanceDataTrack();
            nonMovingTimes = new ValueRangeSeries<System.DateTime>();

            // With CalcSpeedFromDistanceTrack, the recorded distance track is preferred over
            // distances derived from the GPS route; otherwise the GPS route is preferred. If the
            // flag is set but neither exists, the empty track created above remains and the
            // entered-information path below is taken.
            if (activity.CalcSpeedFromDistanceTrack) {
              if (activity.DistanceMetersTrack != null) {
                actualDistanceTrack = activity.DistanceMetersTrack;
              } else if (activity.GPSRoute != null) {
                actualDistanceTrack = activity.GPSRoute.GetDistanceMetersTrack();
              }
            } else if (activity.GPSRoute != null) {
                actualDistanceTrack = activity.GPSRoute.GetDistanceMetersTrack();
            } else if (activity.DistanceMetersTrack != null) {
                actualDistanceTrack = activity.DistanceMetersTrack;
            }
            // actualDistanceTrack is already non-null at this point, so a nested call that reaches
            // CalculateDistanceTrack while the synthetic track is being built returns at once
            // instead of recursing.
            if (actualDistanceTrack == null || actualDistanceTrack.Count == 0) {
                CalculateDistanceTrackFromEnteredInformation();
                return;
            }

            // Whole seconds only: each segment's remaining time is truncated by an int cast, so a
            // 2.7 s segment adds 2.
            int movingSeconds = 0;
            int stoppedButNotPausedSeconds = 0;

            // Go through the pauses one at a time in parallel
            int pauseIndex = 0;
            // The current timer pause. Pauses are walked forward alongside the samples, so this
            // relies on TimerPauses being in ascending time order.
            IValueRange<System.DateTime> pause = null;
            if (pauseIndex < activity.TimerPauses.Count) {
                pause = activity.TimerPauses[pauseIndex];
            }

            ITimeValueEntry<float> priorDistance = null;
            DateTime priorDateTime = DateTime.MinValue;
            foreach (ITimeValueEntry<float> distance in actualDistanceTrack) {
                DateTime currentDateTime = actualDistanceTrack.EntryDateTime(distance);

                if (priorDistance != null) {
                    // A segment with zero or negative elapsed time keeps moving = true. Example:
                    // 12 m in 4 s is 3 m/s, which counts as moving whenever the category's stopped
                    // threshold is at or below that.
                    float elapsedSeconds = distance.ElapsedSeconds - priorDistance.ElapsedSeconds;
                    float distanceMetersChange = distance.Value - priorDistance.Value;
                    bool moving = true;
                    if (elapsedSeconds > 0f) {
                        float metersPerSecond = distanceMetersChange / elapsedSeconds;
                        moving = metersPerSecond >= activity.Category.StoppedMetersPerSecond;
                    }
                    if (!moving) {
                        // A slow segment is recorded as a range from the prior sample's time to
                        // the current one.
                        nonMovingTimes.Add(new ValueRange<DateTime>(priorDateTime, currentDateTime));
                    }

                    // remainingElapsedSeconds starts as the whole segment and loses each paused
                    // share. The loop handles every pause that began before the current sample,
                    // and stops once a pause runs past this sample or no time is left.
                    float remainingElapsedSeconds = elapsedSeconds;
                    bool incrementPauses = true;
                    while (pause != null && currentDateTime > pause.Lower) {
                        if (!incrementPauses || remainingElapsedSeconds <= 0f) {
                            break;
                        }

                        if (currentDateTime <= pause.Upper) {
                            // We're entirely in the middle of the pause:
                            // Count only the portion of the elapsed since the start of the pause (time is paused)
                            if (priorDateTime <= pause.Lower) {
                                // Example: prior 10:00:00, current 10:00:10, pause 10:00:08 to
                                // 10:00:30 gives 10 - 2 = 8 s; the pause is kept for the next
                                // segment.
                                remainingElapsedSeconds -= (float)(currentDateTime - pause.Lower).TotalSeconds;
                            } else { // something has screwed up -- we somehow skipped all the time in a pause?
                                remainingElapsedSeconds = 0;
                            }
                        } else {
                            // Apply the distance and time consumed by the pause
                            if (priorDateTime <= pause.Lower) {
                                // The pause lies wholly inside the segment. Example: a pause from
                                // 10:00:04 to 10:00:06 in a 10 s segment leaves 8 s.
                                remainingElapsedSeconds -= (float)(pause.Upper - pause.Lower).TotalSeconds;
                            } else { // pick up after the beginning of the pause
                                if (priorDateTime <= pause.Upper) { // only if we're still before the end
                                    // The pause began in an earlier segment and ends in this one.
                                    // Example: prior 10:00:10, current 10:00:40, pause ending
                                    // 10:00:30 removes 20 s and leaves 10 s.
                                    remainingElapsedSeconds -= (float)(pause.Upper - priorDateTime).TotalSeconds;
                                }
                            }
                        }

                        // A pause moves on only once it has ended by the current sample. Otherwise
                        // it stays current for the next segment, and incrementPauses ends this
                        // loop.
                        if (currentDateTime >= pause.Upper) {
                            // move to the next portion
                            pauseIndex++;
                            if (pauseIndex < activity.TimerPauses.Count) {
                                pause = activity.TimerPauses[pauseIndex];
                            } else {
                                pause = null;
                            }
                        } else {
                            incrementPauses = false;
                        }
                    }

                    // adjust stopped distance for time taken in user-defined pauses
                    float remainingFraction = 1f;
                    // Distance is scaled by the unpaused share of the segment. Example: 20 m over
                    // 10 s with 8 s unpaused adds 16 m. With zero elapsed time, the full change
                    // counts.
                    if (elapsedSeconds > 0f) {
                        remainingFraction = remainingElapsedSeconds / elapsedSeconds;
                    }
                    totalDistanceNonPaused += (distanceMetersChange * remainingFraction);

                    if (moving) {
                        totalDistanceMoving += (distanceMetersChange * remainingFraction);
                        movingSeconds += (int)remainingElapsedSeconds;
                    } else {
                        stoppedButNotPausedSeconds += (int)remainingElapsedSeconds;
                    }
                }

                // Every sample, the first included, adds a cumulative point, and the totals start
                // at 0. The first point therefore has value 0 at the first sample's time.
                if (options.IncludeStopped) {
                    movingDistanceTrack.Add(currentDateTime, (float)totalDistanceNonPaused);
                } else {
                    movingDistanceTrack.Add(currentDateTime, (float)totalDistanceMoving);
                }

                priorDistance = distance;
                priorDateTime = currentDateTime;
            }

            // Paused time is measured over the span of all tracks, not only the distance track, by
            // passing that span and the timer pauses to the TimePaused helper.
            totalTimeStoppedNotPaused = TimeSpan.FromSeconds(stoppedButNotPausedSeconds);
            CalculateTrackEarliestLatest();
            totalTimePaused = DravoVanSoftware.Common.Data.Algorithm.DateTimeRangeSeries.TimePaused(allTrackEarliest, allTrackLatest, activity.TimerPauses);
            totalTimeMoving = TimeSpan.FromSeconds(movingSeconds);

            // Must run after totalTimeMoving and totalTimePaused are set, because it adds to the
            // first and, when there are no distance samples, subtracts the second.
            AddTrackTimeOusideDistanceTrack();
        }

        /// <summary>
        /// When other tracks start earlier or end later than the distance samples, the unpaused
        /// part of those stretches is added to moving time. Example: heart rate from 8:55, distance
        /// from 9:00, no pauses adds 5 minutes. Without usable distance samples, the whole span
        /// minus paused time is added.
        /// </summary>
        private void AddTrackTimeOusideDistanceTrack() {
            if (allTrackEarliest != DateTime.MinValue && allTrackLatest != DateTime.MinValue) {
                if (actualDistanceTrack.Count > 0 && actualDistanceTrack.StartTime != DateTime.MinValue) {
                    DateTime distanceStart = actualDistanceTrack.StartTime;
                    DateTime distanceEnd = actualDistanceTrack.EntryDateTime(actualDistanceTrack[actualDistanceTrack.Count - 1]);
                    if (allTrackEarliest < distanceStart) {
                        totalTimeMoving += DravoVanSoftware.Common.Data.Algorithm.DateTimeRangeSeries.TimeNotPaused(allTrackEarliest, distanceStart, activity.TimerPauses);
                    }
                    if (allTrackLatest > distanceEnd) {
                        totalTimeMoving += DravoVanSoftware.Common.Data.Algorithm.DateTimeRangeSeries.TimeNotPaused(distanceEnd, allTrackLatest, activity.TimerPauses);
                    }
                } else {
                    totalTimeMoving += allTrackLatest - allTrackEarliest - totalTimePaused;
                }
            }
       }

        /// <summary>
        /// Builds a synthetic cumulative distance track from recorded laps, or from entered totals
        /// when there are no laps, placing flat stretches over timer pauses. It then derives moving
        /// and paused time from that track. It resets every total first, so a partial earlier
        /// result cannot leak through.
        /// </summary>
        private void CalculateDistanceTrackFromEnteredInformation() {
            actualDistanceTrack = new DistanceDataTrack();
            movingDistanceTrack = new DistanceDataTrack();
            nonMovingTimes = new ValueRangeSeries<System.DateTime>();

            totalDistanceNonPaused = 0;
            totalDistanceMoving = 0;

            totalTimeStoppedNotPaused = TimeSpan.Zero;
            totalTimePaused = TimeSpan.Zero;
            totalTimeMoving = TimeSpan.Zero;

            DateTime startTime = ActualTrackStart;
            DateTime endTime = ActualTrackEnd;

            // determine the time
            if (startTime == DateTime.MinValue || endTime == DateTime.MinValue) {
                startTime = activity.StartTime;
                endTime = activity.StartTime + activity.TotalTimeEntered;
            }
            if (startTime == DateTime.MinValue || endTime == DateTime.MinValue) {
                return;
            }
            TimeSpan trackTime = DravoVanSoftware.Common.Data.Algorithm.DateTimeRangeSeries.TimeNotPaused(startTime, endTime, activity.TimerPauses);

            // don't even bother if there is no time and distance information
            if (activity.Laps.Count == 0) {
                // With no laps, a zero unpaused duration or a zero entered distance leaves the
                // tracks empty and all totals at zero.
                if (trackTime.TotalSeconds == 0 || activity.TotalDistanceMetersEntered == 0) {
                    return;
                }
            }

            IList<LapDetailInfo> lapDetails = BuildLapDetailInfoFromRecordedLaps();

            // If any lap carries its own distance, the entered total is not spread across laps.
            // Laps without a distance then end up with 0.
            float totalDistanceMetersEntered = activity.TotalDistanceMetersEntered;
            foreach (LapDetailInfo lapDetail in lapDetails) {
                if (!float.IsNaN(lapDetail.LapDistanceMeters)) {
                    totalDistanceMetersEntered = 0;
                }
            }

            // Chains each lap's start elapsed time to the prior lap's end, recomputes the lap's
            // unpaused time, and prorates a missing lap distance.
            foreach (LapDetailInfo lapDetail in lapDetails) {
                if (lapDetail.PriorLap != null) {
                    lapDetail.StartElapsed = lapDetail.PriorLap.EndElapsed;
                }
                lapDetail.LapElapsed = DravoVanSoftware.Common.Data.Algorithm.DateTimeRangeSeries.TimeNotPaused(lapDetail.StartTime, lapDetail.EndTime, activity.TimerPauses);
                AdjustEmptyLapDetailLapDistance(lapDetail, totalDistanceMetersEntered, trackTime);
            }

            // With no recorded laps, one lap covering the entered duration and entered distance
            // stands in for them.
            if (lapDetails.Count == 0) {
                LapDetailInfo onlyLapDetail = new LapDetailInfo();
                onlyLapDetail.StartTime = activity.StartTime;
                onlyLapDetail.EndTime = activity.StartTime + activity.TotalTimeEntered;
                onlyLapDetail.LapDistanceMeters = activity.TotalDistanceMetersEntered;
                lapDetails.Add(onlyLapDetail);
            }

            // generate the actual time and distances for the track from the lap-based statistics
            actualDistanceTrack.Add(startTime, 0);
            // For each lap, adds a point at the lap end. Then, for each pause overlapping the lap,
            // it adds a flat pair at the pause start and end, at the distance reached at a
            // constant rate over the unpaused seconds. Example: a 100 s lap of 400 m with a pause
            // from 40 s to 60 s gives 5 m/s over 80 s, so the pair sits at 200 m.
            DateTime priorLapEnd = startTime;
            float distanceMetersPriorLapEnd = 0;
            foreach (LapDetailInfo lapDetail in lapDetails) {
                actualDistanceTrack.Add(lapDetail.EndTime, lapDetail.EndDistanceMeters);
                DateTime lastActualDateTime = actualDistanceTrack.EntryDateTime(actualDistanceTrack[actualDistanceTrack.Count - 1]);
                double totalLapPauseSeconds = 0;
                IValueRangeSeries<DateTime> lapPauses = new ValueRangeSeries<DateTime>();
                foreach (IValueRange<DateTime> pause in activity.TimerPauses) {
                    if (pause.Lower > lastActualDateTime) {
                        // The early break relies on TimerPauses being in ascending time order.
                        break; // sorted, so we can break here
                    } else {
                        DateTime overlapLower = DravoVanSoftware.Common.Data.Algorithm.DateTimeRangeSeries.Latest(pause.Lower, priorLapEnd);
                        DateTime overlapUpper = DravoVanSoftware.Common.Data.Algorithm.DateTimeRangeSeries.Earliest(pause.Upper, lastActualDateTime);
                        if (overlapLower < overlapUpper) {
                            lapPauses.Add(new ValueRange<DateTime>(overlapLower, overlapUpper));
                            totalLapPauseSeconds += (overlapUpper - overlapLower).TotalSeconds;
                        }
                    }
                }
                if (totalLapPauseSeconds > 0) {
                    double totalLapSeconds = (lastActualDateTime - priorLapEnd).TotalSeconds;
                    double totalLapSecondsNonPaused = totalLapSeconds - totalLapPauseSeconds;
                    // A lap that is entirely paused gets no pause points, which avoids dividing by
                    // zero.
                    if (totalLapSecondsNonPaused > 0) {
                        double metersPerNonPausedSecond = (lapDetail.EndDistanceMeters - distanceMetersPriorLapEnd) / totalLapSecondsNonPaused;
                        DateTime lastDateTime = priorLapEnd;
                        double lastElapsedSeconds = 0;
                        foreach (IValueRange<DateTime> pause in lapPauses) {
                            lastElapsedSeconds += (pause.Lower - lastDateTime).TotalSeconds;
                            float metersByStartOfPause = (float)(distanceMetersPriorLapEnd + metersPerNonPausedSecond * lastElapsedSeconds);
                            actualDistanceTrack.Add(pause.Lower, metersByStartOfPause);
                            actualDistanceTrack.Add(pause.Upper, metersByStartOfPause);
                            lastDateTime = pause.Upper;
                        }
                    }
                }
                priorLapEnd = lastActualDateTime;
                distanceMetersPriorLapEnd = lapDetail.EndDistanceMeters;
            }

            // Reads the last entry added, which may be a pause point rather than a lap end.
            double startingElapsedSeconds = 0;
            double startingMeters = 0;
            if (actualDistanceTrack.Count > 0) {
                startingMeters = actualDistanceTrack[actualDistanceTrack.Count - 1].Value;
                startingElapsedSeconds = actualDistanceTrack[actualDistanceTrack.Count - 1].ElapsedSeconds;
            }

            // ensure that the distance is exact
            if (startingMeters < activity.TotalDistanceMetersEntered + 10 /* meters extra */ || startingElapsedSeconds < activity.TotalTimeEntered.TotalSeconds + 2 /* seconds extra */) {
                float newMeters = (float)Math.Max(startingMeters, (double)activity.TotalDistanceMetersEntered);
                double newElapsedSeconds = Math.Max(startingElapsedSeconds, activity.TotalTimeEntered.TotalSeconds);

                // The closing point's time is measured from the track start, which is the first
                // entry added above.
                DateTime lastActualLapDateTime = activity.StartTime;
                if (actualDistanceTrack.Count > 0) {
                    lastActualLapDateTime = actualDistanceTrack.StartTime;
                }
                lastActualLapDateTime = lastActualLapDateTime.AddSeconds(newElapsedSeconds);
                actualDistanceTrack.Add(lastActualLapDateTime, newMeters);
            }

            // update the DistanceTrack with the calculated information from the lap track
            foreach (ITimeValueEntry<float> distance in actualDistanceTrack) {
                movingDistanceTrack.Add(actualDistanceTrack.EntryDateTime(distance), distance.Value);
            }
            totalDistanceNonPaused = movingDistanceTrack[movingDistanceTrack.Count - 1].Value;
            totalDistanceMoving = totalDistanceNonPaused;

            // update the Paused and Moving times from the DistanceTrack calculation
            DateTime startTrackTime = movingDistanceTrack.StartTime;
            DateTime endTrackTime = startTrackTime.AddSeconds(movingDistanceTrack.TotalElapsedSeconds);
            totalTimeMoving = DravoVanSoftware.Common.Data.Algorithm.DateTimeRangeSeries.TimeNotPaused(startTrackTime, endTrackTime, activity.TimerPauses);
            totalTimePaused = DravoVanSoftware.Common.Data.Algorithm.DateTimeRangeSeries.TimePaused(startTrackTime, endTrackTime, activity.TimerPauses);

            AddTrackTimeOusideDistanceTrack();
        }

        /// <summary>
        /// Builds a speed series on the moving distance track and records its fastest and slowest
        /// values. Speeds are measured over unpaused time from NonMovingTimes, so stopped ranges
        /// are skipped when stopped time is excluded. It needs at least two distance points.
        /// </summary>
        private void CalculateSmoothedSpeedTrack() {
            if (smoothedSpeedTrack != null) {
                return;
            }
            smoothedSpeedTrack = new NumericTimeDataSeries();
            if (MovingDistanceMetersTrack != null && MovingDistanceMetersTrack.Count > 1) {
                IValueRangeSeries<System.DateTime> pauses = NonMovingTimes;

                fastestSpeed = double.MinValue;
                slowestSpeed = double.MaxValue;
                double smoothingSeconds = options.SpeedSmoothingSeconds;
                for (int i = 0; i < movingDistanceTrack.Count; i++) {
                    ITimeValueEntry<float> distance = movingDistanceTrack[i];
                    DateTime distanceTime = movingDistanceTrack.EntryDateTime(distance);
                    float metersPerSecond = float.NaN;
                    // Without a GPS route or distance track, the distance points come from laps.
                    // Each point then gets the average speed of the segment ending there, and
                    // segments with no distance gain or no unpaused time give no point.
                    if (!HasDistanceData) { // cannot smooth and can only determine between points
                        if (i > 0) {
                            double deltaMeters = distance.Value - movingDistanceTrack[i - 1].Value;
                            TimeSpan timeSpan = DravoVanSoftware.Common.Data.Algorithm.DateTimeRangeSeries.TimeNotPaused(movingDistanceTrack.EntryDateTime(movingDistanceTrack[i - 1]), movingDistanceTrack.EntryDateTime(distance), pauses);

                            if (deltaMeters > 0 && timeSpan.TotalSeconds > 0) {
                                metersPerSecond = (float)(deltaMeters / timeSpan.TotalSeconds);
                                // The first segment's speed is also placed at the track start, so
                                // the series begins at the first distance point.
                                if (i == 1) {
                                    smoothedSpeedTrack.Add(movingDistanceTrack.StartTime, metersPerSecond);
                                }
                            }
                        }
                    } else {
                        DateTime startTime, endTime;
                        // With no smoothing, the window runs from the previous point to the next
                        // one. Otherwise it runs smoothingSeconds either side of this point.
                        if (smoothingSeconds == 0) {
                            startTime = movingDistanceTrack.EntryDateTime(movingDistanceTrack[Math.Max(0, i - 1)]);
                            endTime = movingDistanceTrack.EntryDateTime(movingDistanceTrack[Math.Min(movingDistanceTrack.Count - 1, i + 1)]);
                        } else {
                            startTime = distanceTime.AddSeconds(-smoothingSeconds);
                            endTime = distanceTime.AddSeconds(smoothingSeconds);
                        }

                        metersPerSecond = MetersPerSecond(startTime, endTime, pauses, smoothingSeconds);
                    }
                    if (!float.IsNaN(metersPerSecond)) {
                        smoothedSpeedTrack.Add(distanceTime, metersPerSecond);
                        // Fastest and slowest are read back from the stored entry, so they match
                        // the values in the series exactly.
                        fastestSpeed = Math.Max(fastestSpeed, (double)smoothedSpeedTrack[smoothedSpeedTrack.Count - 1].Value);
                        slowestSpeed = Math.Min(slowestSpeed, (double)smoothedSpeedTrack[smoothedSpeedTrack.Count - 1].Value);
                    }
                }
                // The sentinels mean no speed point was added, and they are turned into NaN.
                if (fastestSpeed == double.MinValue) {
                    fastestSpeed = double.NaN;
                }
                if (slowestSpeed == double.MaxValue) {
                    slowestSpeed = double.NaN;
                }
            }
        }

        /// <summary>
        /// Clamps the window to the distance track, then divides the interpolated distance change
        /// by the unpaused seconds in the window. Example: a window from 50 s to 70 s with 20
        /// unpaused seconds and 50 m covered gives 2.5 m/s. NaN means no result.
        /// </summary>
        private float MetersPerSecond(DateTime startTime, DateTime endTime, IValueRangeSeries<DateTime> pauses, double minimumSpan) {
            if (startTime < movingDistanceTrack.StartTime) {
                startTime = movingDistanceTrack.StartTime;
            }
            DateTime trackEnd = movingDistanceTrack.StartTime.AddSeconds(movingDistanceTrack[movingDistanceTrack.Count - 1].ElapsedSeconds);
            if (endTime > trackEnd) {
                endTime = trackEnd;
            }
            double elapsedSecondsNonPaused = DravoVanSoftware.Common.Data.Algorithm.DateTimeRangeSeries.TimeNotPaused(startTime, endTime, pauses).TotalSeconds;
            if (elapsedSecondsNonPaused > 0) {
                // Short unpaused spans are only used when the window lies within twice minimumSpan
                // of either end of the track. With minimumSpan 0, any positive span passes.
                if (elapsedSecondsNonPaused > minimumSpan || (startTime < movingDistanceTrack.StartTime.AddSeconds(minimumSpan * 2) || endTime > trackEnd.AddSeconds(-minimumSpan * 2))) { // only calculate over short durations if start/end
                    float startDistance = movingDistanceTrack.GetInterpolatedValue(startTime).Value;
                    float endDistance = movingDistanceTrack.GetInterpolatedValue(endTime).Value;
                    return (float)((endDistance - startDistance) / elapsedSecondsNonPaused);
                }
            }
            return float.NaN;
        }

        private void CalculateSmoothedElevationTrack() {
            if (smoothedElevationTrack != null) {
                return;
            }
            smoothedElevationTrack = new NumericTimeDataSeries();

            // prefer GPS entries
            if (activity.GPSRoute != null) {
                // Once a GPS route exists, the elevation track is ignored. A route whose points
                // all lack elevation therefore gives an empty series even when an elevation track
                // exists.
                foreach (ITimeValueEntry<IGPSPoint> entry in activity.GPSRoute) {
                    if (!float.IsNaN(entry.Value.ElevationMeters)) {
                        smoothedElevationTrack.Add(activity.GPSRoute.EntryDateTime(entry), entry.Value.ElevationMeters);
                    }
                }
            } else if (activity.ElevationMetersTrack != null) {
                foreach (ITimeValueEntry<float> entry in activity.ElevationMetersTrack) {
                    if (!float.IsNaN(entry.Value)) {
                        smoothedElevationTrack.Add(activity.ElevationMetersTrack.EntryDateTime(entry), entry.Value);
                    }
                }
            }
            // Smoothing replaces the series. Its minimum and maximum outputs are not used.
            if (options.ElevationSmoothingSeconds > 0) {
                float unusedMin;
                float unusedMax;
                smoothedElevationTrack = DravoVanSoftware.Common.Data.Algorithm.NumericTimeDataSeries.Smooth(smoothedElevationTrack, options.ElevationSmoothingSeconds, out unusedMin, out unusedMax);
            }
            // determine min/max/beginning/end
            if (smoothedElevationTrack.Count > 0) {
                float unusedStartValue, unusedEndValue;
                // The lowest, highest and average values skip NonMovingTimes. The starting and
                // ending elevations are the raw first and last values of the final series.
                DravoVanSoftware.Common.Data.Algorithm.NumericTimeDataSeries.MinMaxAvgRange(smoothedElevationTrack, smoothedElevationTrack.StartTime, smoothedElevationTrack.StartTime.AddSeconds(smoothedElevationTrack[smoothedElevationTrack.Count - 1].ElapsedSeconds), NonMovingTimes, float.NaN, out unusedStartValue, out unusedEndValue, out lowestElevation, out highestElevation, out averageElevation);
                startingElevation = smoothedElevationTrack[0].Value;
                endingElevation = smoothedElevationTrack[smoothedElevationTrack.Count - 1].Value;
            }
        }

        /// <summary>
        /// Derives grade at each smoothed elevation point as elevation change over moving distance
        /// within a window around that point. It tracks the minimum and maximum grade and a
        /// time-weighted average. It needs at least one distance point and two elevation points.
        /// </summary>
        private void CalculateSmoothedGradeTrack() {
            if (smoothedGradeTrack != null) {
                return;
            }
            smoothedGradeTrack = new NumericTimeDataSeries();
            if (MovingDistanceMetersTrack != null && MovingDistanceMetersTrack.Count > 0 && SmoothedElevationTrack != null && SmoothedElevationTrack.Count > 1) {
                DateTime distanceEnd = movingDistanceTrack.StartTime.AddSeconds(movingDistanceTrack[movingDistanceTrack.Count - 1].ElapsedSeconds);
                DateTime elevationEnd = smoothedElevationTrack.StartTime.AddSeconds(smoothedElevationTrack[smoothedElevationTrack.Count - 1].ElapsedSeconds);
                IValueRangeSeries<System.DateTime> pauses = NonMovingTimes;

                minimumGrade = float.NaN;
                maximumGrade = float.NaN;
                averageGrade = float.NaN;
                double averageGradeMetersPerSecond = 0;
                double averageGradeTotalTime = 0;
                for (int x = 0; x < smoothedElevationTrack.Count; x++) {
                    ITimeValueEntry<float> elevationPoint = smoothedElevationTrack[x];
                    DateTime elevationTime = smoothedElevationTrack.EntryDateTime(elevationPoint);

                    // the smoothed elevation has a lag of "smoothness" -- because the grade moves backwards, the polarity is also significant in the grade calculation, so cannot just correct by using the moment of the climb (there are false minimums and maximums in the transitions).
                    // I attempt to counteract the bad smoothing by adding some distance estimations, based off of the smoothing window size (as we don't know the window size, I use a ratio [might not be spot on]).
                    double expectedLag = 0;
                    // The look-ahead and look-behind grow with smoothing. Example: 30 s of
                    // elevation smoothing gives 5 + 10 = 15 s either side.
                    if (options.ElevationSmoothingSeconds > 0) {
                        expectedLag = 5.0 + (options.ElevationSmoothingSeconds / 3.0);
                    }
                    DateTime endKeyBefore;
                    DateTime endKeyAfter;
                    if (expectedLag == 0) {
                        // Without smoothing, the window runs from the previous elevation point to
                        // this one. At index 0 both ends coincide and no grade is produced.
                        endKeyBefore = smoothedElevationTrack.EntryDateTime(smoothedElevationTrack[Math.Max(0, x - 1)]);
                        endKeyAfter = smoothedElevationTrack.EntryDateTime(smoothedElevationTrack[Math.Min(smoothedElevationTrack.Count - 1, x)]);
                    } else {
                        endKeyBefore = elevationTime.AddSeconds(-expectedLag);
                        endKeyAfter = elevationTime.AddSeconds(expectedLag);
                    }
                    // The window is clamped to the part covered by both the distance and the
                    // elevation series.
                    if (endKeyBefore < movingDistanceTrack.StartTime) endKeyBefore = movingDistanceTrack.StartTime;
                    if (endKeyAfter > distanceEnd) endKeyAfter = distanceEnd;

                    if (endKeyBefore < smoothedElevationTrack.StartTime) endKeyBefore = smoothedElevationTrack.StartTime;
                    if (endKeyAfter > elevationEnd) endKeyAfter = elevationEnd;

                    if (endKeyBefore < endKeyAfter) {
                        ITimeValueEntry<float> distanceStart = movingDistanceTrack.GetInterpolatedValue(endKeyBefore);
                        ITimeValueEntry<float> distanceEnd2 = movingDistanceTrack.GetInterpolatedValue(endKeyAfter);
                        ITimeValueEntry<float> elevationStart = smoothedElevationTrack.GetInterpolatedValue(endKeyBefore);
                        ITimeValueEntry<float> elevationEnd2 = smoothedElevationTrack.GetInterpolatedValue(endKeyAfter);

                        if (distanceStart != null && distanceEnd2 != null && elevationStart != null && elevationEnd2 != null) {
                            float distanceMetersDelta = distanceEnd2.Value - distanceStart.Value;
                            // Windows covering less than 1.5 m of distance give no grade, which
                            // keeps near-stationary stretches from producing extreme ratios.
                            if (distanceMetersDelta >= 1.5) { // must have moved a little bit
                                float elevationMetersDelta = elevationEnd2.Value - elevationStart.Value;
                                float gradeAverage = elevationMetersDelta / distanceMetersDelta;

                                smoothedGradeTrack.Add(smoothedElevationTrack.EntryDateTime(elevationPoint), gradeAverage);
                                if (float.IsNaN(minimumGrade) || gradeAverage < minimumGrade) {
                                    minimumGrade = gradeAverage;
                                }
                                if (float.IsNaN(maximumGrade) || gradeAverage > maximumGrade) {
                                    maximumGrade = gradeAverage;
                                }
                                // Each grade is weighted by its window length. Example: 0.04 over
                                // 30 s and 0.02 over 10 s average to (1.2 + 0.2) / 40 = 0.035.
                                double includeTotalTime = (endKeyAfter - endKeyBefore).TotalSeconds;
                                averageGradeTotalTime += includeTotalTime;
                                averageGradeMetersPerSecond += (gradeAverage * includeTotalTime);
                            }
                        }
                    }
                }

                if (averageGradeTotalTime > 0) {
                    averageGrade = (float)(averageGradeMetersPerSecond / averageGradeTotalTime);
                }
            }
        }

        private void CalculateSpeedZoneInfo(IZoneCategory category) {
            if (!speedZoneInfo.ContainsKey(category)) {
                // Calculated once per category and kept. The track passes through its getter, so
                // the speed series is built first if needed.
                speedZoneInfo.Add(category, ZoneCategoryInfo.Calculate(
                    this,
                    category,
                    SmoothedSpeedTrack,
                    1.0f));
            }
        }

        private void CalculateClimbZoneInfo(IZoneCategory category) {
            if (!climbZoneInfo.ContainsKey(category)) {
                // The grade series is passed with a factor of 100 where the other zone
                // calculations pass 1.
                ZoneCategoryInfo info = ZoneCategoryInfo.Calculate(
                    this,
                    category,
                    SmoothedGradeTrack,
                    100.0f);
                climbZoneInfo.Add(category, info);

                double totalAscendMeters = 0;
                double totalDescendMeters = 0;
                // Zones lying wholly above zero add to ascent and zones wholly below zero add to
                // descent. A zone spanning zero, such as -1 to 1, adds to neither.
                foreach (ZoneInfo zoneInfo in info.Zones) {
                    if (zoneInfo.Zone.Low > 0) {
                        totalAscendMeters += zoneInfo.ElevationChangeMeters;
                    } else if (zoneInfo.Zone.High < 0) {
                        totalDescendMeters += zoneInfo.ElevationChangeMeters;
                    }
                }
                ascendDescendInfo.Add(category, new double[] { totalAscendMeters, totalDescendMeters });
            }
        }

        /// <summary>
        /// When smoothing is off, the series is the activity's own heart-rate track object, not a
        /// copy. The minimum, maximum and average skip NonMovingTimes and use no cutoff.
        /// </summary>
        private void CalculateSmoothedHeartRateTrack() {
            if (smoothedHeartRateTrack != null) {
                return;
            }
            smoothedHeartRateTrack = new NumericTimeDataSeries();
            if (activity.HeartRatePerMinuteTrack != null && activity.HeartRatePerMinuteTrack.Count > 0) {
                if (options.HeartRateSmoothingSeconds > 0) {
                    float unusedMin;
                    float unusedMax;
                    smoothedHeartRateTrack = DravoVanSoftware.Common.Data.Algorithm.NumericTimeDataSeries.Smooth(activity.HeartRatePerMinuteTrack, options.HeartRateSmoothingSeconds, out unusedMin, out unusedMax);
                } else if (activity.HeartRatePerMinuteTrack != null && activity.HeartRatePerMinuteTrack.Count > 0) {
                    smoothedHeartRateTrack = activity.HeartRatePerMinuteTrack;
                }

                if (smoothedHeartRateTrack.Count > 0) {
                    float unusedStartValue, unusedEndValue;
                    DravoVanSoftware.Common.Data.Algorithm.NumericTimeDataSeries.MinMaxAvgRange(smoothedHeartRateTrack, smoothedHeartRateTrack.StartTime, smoothedHeartRateTrack.StartTime.AddSeconds(smoothedHeartRateTrack[smoothedHeartRateTrack.Count - 1].ElapsedSeconds), NonMovingTimes, float.NaN, out unusedStartValue, out unusedEndValue, out minimumHeartRate, out maximumHeartRate, out averageHeartRate);
                }
            }
        }

        private void CalculateHeartRateZoneInfo(IZoneCategory category) {
            if (!heartRateZoneInfo.ContainsKey(category)) {
                heartRateZoneInfo.Add(category, ZoneCategoryInfo.Calculate(
                    this,
                    category,
                    SmoothedHeartRateTrack,
                    1.0f));
            }
        }

        private void CalculateCadenceZoneInfo(IZoneCategory category) {
            if (!cadenceZoneInfo.ContainsKey(category)) {
                cadenceZoneInfo.Add(category, ZoneCategoryInfo.Calculate(
                    this,
                    category,
                    SmoothedCadenceTrack,
                    1.0f));
            }
        }

        private void CalculatePowerZoneInfo(IZoneCategory category) {
            if (!powerZoneInfo.ContainsKey(category)) {
                powerZoneInfo.Add(category, ZoneCategoryInfo.Calculate(
                    this,
                    category,
                    SmoothedPowerTrack,
                    1.0f));
            }
        }

        /// <summary>
        /// The rest and active totals are reset before the laps are rebuilt, since the summary step
        /// writes into them.
        /// </summary>
        private void CalculateRecordedLapDetailInfo() {
            if (recordedLapDetailInfo != null) {
                return;
            }
            restLapsTotalDetail = new LapDetailInfo();
            activeLapsTotalDetail = new LapDetailInfo();
            recordedLapDetailInfo = BuildLapDetailInfoFromRecordedLaps();
            CalculateRecordedLapSummaryStatistics(recordedLapDetailInfo);
        }

        /// <summary>
        /// Converts each recorded lap into a detail entry chained to the previous one, with
        /// cumulative start distance and the lap's own elevation change, heart rate and notes where
        /// these are not NaN. Laps with a NaN distance add nothing to the running start distance.
        /// </summary>
        private IList<LapDetailInfo> BuildLapDetailInfoFromRecordedLaps() {
            IList<LapDetailInfo> lapDetailInfo = new List<LapDetailInfo>();
            if (activity.Laps.Count > 0) {
                LapDetailInfo priorLapInfo = null;
                float distanceMetersRun = 0;
                foreach (ILapInfo info in activity.Laps) {
                    LapDetailInfo lapInfo = new LapDetailInfo();
                    lapInfo.StartTime = info.StartTime;
                    lapInfo.LapElapsed = info.TotalTime;
                    // The lap's end is its start plus its timer time, extended by any timer
                    // pauses, using the AddTimeAndPauses helper.
                    lapInfo.EndTime = DravoVanSoftware.Common.Data.Algorithm.DateTimeRangeSeries.AddTimeAndPauses(info.StartTime, lapInfo.LapElapsed, activity.TimerPauses);
                    lapInfo.PriorLap = priorLapInfo;
                    lapInfo.StartElapsed = (priorLapInfo != null) ? priorLapInfo.EndElapsed : TimeSpan.Zero;
                    lapInfo.Rest = info.Rest;
                    lapInfo.StartDistanceMeters = distanceMetersRun;
                    lapInfo.LapDistanceMeters = info.TotalDistanceMeters;

                    if (!float.IsNaN(info.ElevationChangeMeters)) {
                        lapInfo.ElevationChangeMeters = info.ElevationChangeMeters;
                    }
                    if (!float.IsNaN(info.AverageHeartRatePerMinute)) {
                        lapInfo.AverageHeartRatePerMinute = info.AverageHeartRatePerMinute;
                    }
                    if (!float.IsNaN(lapInfo.LapDistanceMeters)) {
                        distanceMetersRun += lapInfo.LapDistanceMeters;
                    }

                    lapInfo.Notes = info.Notes;


                    foreach (IPoolLengthInfo poolLengthInfo in info.PoolLengths) {
                        lapInfo.PoolLengths.Add(poolLengthInfo);
                    }

                    lapDetailInfo.Add(lapInfo);

                    if (priorLapInfo != null) {
                        // The previous lap's end is moved to this lap's start, so any gap between
                        // recorded laps becomes part of the earlier lap.
                        priorLapInfo.EndTime = lapInfo.StartTime;
                    }

                    priorLapInfo = lapInfo;

                }
                LapDetailInfo lastLap = lapDetailInfo[lapDetailInfo.Count - 1];
                // Only extends the last lap. Reading EndTime runs the distance calculation if it
                // has not yet run.
                if (this.EndTime > lastLap.EndTime) {
                    lastLap.EndTime = this.EndTime; // can run longer/shorter than last lap end time
                }
            }
            return lapDetailInfo;
        }

        /// <summary>
        /// Splits the moving distance track at the activity's distance markers, interpolating each
        /// crossing time. It then appends a closing lap for any distance left after the last marker
        /// and fills in per-lap statistics. The markers are expected in ascending order.
        /// </summary>
        private void CalculateCustomDistanceLapDetailInfo() {
            if (customDistanceLapDetailInfo != null) {
                return;
            }
            customDistanceLapDetailInfo = new List<LapDetailInfo>();
            if (MovingDistanceMetersTrack != null && MovingDistanceMetersTrack.Count > 0 && activity.DistanceMarkersMeters.Count > 0) {
                DateTime startTime = movingDistanceTrack.StartTime;
                LapDetailInfo priorLap = null;
                // The track index advances on every pass. So at most one marker is placed per
                // track point, and two markers within one segment put the second at a later point.
                for (int distanceCheckpointsIndex = 0, distanceTrackIndex = 0; distanceCheckpointsIndex < activity.DistanceMarkersMeters.Count && distanceTrackIndex < movingDistanceTrack.Count; distanceTrackIndex++) {
                    // go through checkpoint distances and determine their time
                    DateTime markerTime = DateTime.MinValue;
                    if (movingDistanceTrack[distanceTrackIndex].Value == activity.DistanceMarkersMeters[distanceCheckpointsIndex]) {
                        markerTime = movingDistanceTrack.StartTime.AddSeconds(movingDistanceTrack[distanceTrackIndex].ElapsedSeconds);
                    } else if (distanceTrackIndex > 0 && movingDistanceTrack[distanceTrackIndex].Value > activity.DistanceMarkersMeters[distanceCheckpointsIndex]) {
                        double valueSpan = movingDistanceTrack[distanceTrackIndex].Value - movingDistanceTrack[distanceTrackIndex - 1].Value;
                        if (valueSpan > 0) {
                            // Example: the prior point is 900 m at 300 s, this one is 1100 m at
                            // 360 s, and the marker is 1000 m. The fraction is 0.5, so the
                            // crossing is at 330 s.
                            double fractionSpan = (activity.DistanceMarkersMeters[distanceCheckpointsIndex] - movingDistanceTrack[distanceTrackIndex - 1].Value) / valueSpan;
                            double secondsApplied = movingDistanceTrack[distanceTrackIndex - 1].ElapsedSeconds + fractionSpan * (movingDistanceTrack[distanceTrackIndex].ElapsedSeconds - movingDistanceTrack[distanceTrackIndex - 1].ElapsedSeconds);
                            markerTime = movingDistanceTrack.StartTime.AddSeconds(secondsApplied);
                        }
                    }
                    if (markerTime != DateTime.MinValue) {
                        // We found a marker time, so set a custom distance lap for it
                        LapDetailInfo lap = new LapDetailInfo();
                        lap.EndTime = markerTime;
                        if (priorLap == null) {
                            lap.StartTime = startTime;
                        } else {
                            lap.StartTime = priorLap.EndTime;
                            lap.StartDistanceMeters = priorLap.StartDistanceMeters + priorLap.LapDistanceMeters;
                            lap.PriorLap = priorLap;
                        }
                        // Each lap's distance is its marker minus its start distance, floored at
                        // 0.
                        lap.LapDistanceMeters = Math.Max(0, activity.DistanceMarkersMeters[distanceCheckpointsIndex] - lap.StartDistanceMeters);

                        customDistanceLapDetailInfo.Add(lap);
                        priorLap = lap;
                        distanceCheckpointsIndex++; // done with this distance checkpoint, so move on to the next one until we run out
                    }
                }
                CalculateDistanceLapSummaryStatistics(customDistanceLapDetailInfo);
            }
        }

        /// <summary>
        /// Splits the moving distance track every distanceLapMeters, interpolating crossing times.
        /// It skips crossings that would make a lap under 10 m lasting no more than a second, then
        /// adds a closing lap and per-lap statistics. A zero or negative distance gives an empty
        /// list.
        /// </summary>
        private void CalculateDistanceLapDetailInfo(double distanceLapMeters) { // distance should be in meters
            if (this.distanceLapMeters == distanceLapMeters && distanceLapDetailInfo != null) {
                return;
            }
            this.distanceLapMeters = distanceLapMeters;
            distanceLapDetailInfo = new List<LapDetailInfo>();
            if (MovingDistanceMetersTrack != null && MovingDistanceMetersTrack.Count > 0 && distanceLapMeters > 0) {
                DateTime startTime = movingDistanceTrack.StartTime;
                LapDetailInfo priorLap = null;
                double distanceMetersNextMarker = distanceLapMeters;
                // The index only advances when this segment holds no further marker. One long
                // segment can therefore yield several laps. Example: with 1000 m laps, a 1900 m to
                // 3100 m segment yields crossings at 2000 m and 3000 m before moving on.
                for (int distanceTrackIndex = 0;distanceTrackIndex < movingDistanceTrack.Count;) {
                    // go through checkpoint distances and determine their time
                    DateTime markerTime = DateTime.MinValue;
                    if (movingDistanceTrack[distanceTrackIndex].Value == distanceMetersNextMarker) {
                        markerTime = movingDistanceTrack.StartTime.AddSeconds(movingDistanceTrack[distanceTrackIndex].ElapsedSeconds);
                        distanceTrackIndex++;
                    } else if (distanceTrackIndex > 0 && movingDistanceTrack[distanceTrackIndex].Value > distanceMetersNextMarker) {
                        double valueSpan = movingDistanceTrack[distanceTrackIndex].Value - movingDistanceTrack[distanceTrackIndex - 1].Value;
                        if (valueSpan > 0) {
                            double fractionSpan = (distanceMetersNextMarker - movingDistanceTrack[distanceTrackIndex - 1].Value) / valueSpan;
                            double secondsApplied = movingDistanceTrack[distanceTrackIndex - 1].ElapsedSeconds + fractionSpan * (movingDistanceTrack[distanceTrackIndex].ElapsedSeconds - movingDistanceTrack[distanceTrackIndex - 1].ElapsedSeconds);
                            markerTime = movingDistanceTrack.StartTime.AddSeconds(secondsApplied);
                        } else { // this distance data coming from where??? stopped but moving?? too close
                            distanceTrackIndex++;
                        }
                    } else {
                        distanceTrackIndex++;
                    }
                    if (markerTime != DateTime.MinValue) {
                        // We found a marker time, so set a lap time for it if it has enough distance and elapsed time
                        DateTime markerTimeStart = priorLap == null ? startTime : priorLap.EndTime;
                        float markerDistanceMetersStart = priorLap == null ? 0 : priorLap.StartDistanceMeters + priorLap.LapDistanceMeters; // priorLap is equivalent to distanceMetersNextMarker - distanceLapMeters
                        float markerLapDistanceMeters = (float)Math.Max(0, distanceMetersNextMarker - markerDistanceMetersStart); // will be inaccurate at the end if have not broken distanceMetersNextMarker boundary
                        TimeSpan markerLapElapsed = markerTime - markerTimeStart;
                        // A skipped crossing still moves the next marker on. The following lap
                        // then begins at the last kept lap's end and covers the skipped span.
                        if (markerLapDistanceMeters >= 10 || markerLapElapsed.TotalSeconds > 1.0) {
                            LapDetailInfo lap = new LapDetailInfo();
                            lap.EndTime = markerTime;
                            lap.StartTime = markerTimeStart;
                            if (priorLap != null) {
                                lap.StartDistanceMeters = markerDistanceMetersStart;
                                lap.PriorLap = priorLap;
                            }
                            lap.LapDistanceMeters = markerLapDistanceMeters;
                            distanceLapDetailInfo.Add(lap);
                            priorLap = lap;
                        }
                        distanceMetersNextMarker += distanceLapMeters;
                    }
                }

                CalculateDistanceLapSummaryStatistics(distanceLapDetailInfo);
            }

        }

        /// <summary>
        /// Adds a closing lap from the last lap's end, or the track start, to the track end when
        /// distance remains past the last lap. It keeps that lap only if it is at least 10 m or
        /// longer than a second, then fills statistics with elapsed times recomputed. The moving
        /// distance track must have at least one point.
        /// </summary>
        private void CalculateDistanceLapSummaryStatistics(
      IList<LapDetailInfo> laps) { // track only
            LapDetailInfo priorLap = null;
            if (laps.Count > 0) {
                priorLap = laps[laps.Count - 1];
            }
            DateTime startTime = movingDistanceTrack.StartTime;
            float priorEndDistanceMeters = 0;
            if (priorLap != null) {
                priorEndDistanceMeters = priorLap.StartDistanceMeters + priorLap.LapDistanceMeters;
            }
            if (movingDistanceTrack[movingDistanceTrack.Count - 1].Value > priorEndDistanceMeters) { // adjust for not hitting an exact marker
                DateTime debugCheck = priorLap != null ? priorLap.EndTime : startTime;
                DateTime elapsedExtraEnd = movingDistanceTrack.StartTime.AddSeconds(movingDistanceTrack[movingDistanceTrack.Count - 1].ElapsedSeconds);
                TimeSpan elapsedExtra = elapsedExtraEnd - debugCheck;
                float distanceExtraStart = priorLap != null ? priorLap.StartDistanceMeters + priorLap.LapDistanceMeters : 0;
                float distanceExtra = (float)Math.Max(0, movingDistanceTrack[movingDistanceTrack.Count - 1].Value - distanceExtraStart);
                if (distanceExtra >= 10 || elapsedExtra.TotalSeconds > 1.0) {
                    LapDetailInfo lap = new LapDetailInfo();
                    lap.EndTime = elapsedExtraEnd;
                    lap.StartTime = debugCheck;
                    if (priorLap != null) {
                        lap.StartDistanceMeters = priorLap.StartDistanceMeters + priorLap.LapDistanceMeters;
                        lap.PriorLap = priorLap;
                    }
                    lap.LapDistanceMeters = (float)Math.Max(0, movingDistanceTrack[movingDistanceTrack.Count - 1].Value - lap.StartDistanceMeters);
                    laps.Add(lap);
                }
            }
            CalculateLapSummaryStatistics(laps, true);
      }

      /// <summary>
      /// The distance track must exist first, because the summary reads movingDistanceTrack
      /// directly. Recorded laps keep their own timer-based elapsed times.
      /// </summary>
      private void CalculateRecordedLapSummaryStatistics(
          IList<LapDetailInfo> laps) {
          CalculateDistanceTrack();
          CalculateLapSummaryStatistics(laps, false);
          CalculateRestActiveLapTotals(laps);
      }

      /// <summary>
      /// Splits laps by their Rest flag into two totals: the earliest start, the latest end, summed
      /// time, distance and elevation change, the NaN-ignoring minimum and maximum, and
      /// time-weighted averages. Pool lengths are collected per group in lap order.
      /// </summary>
      private void CalculateRestActiveLapTotals(IList<LapDetailInfo> laps) {
          TimeSpan activeTimeRun = TimeSpan.Zero;

          LapAverages restAverages = new LapAverages();
          LapAverages activeAverages = new LapAverages();
          restLapsTotalDetail = new LapDetailInfo();
          activeLapsTotalDetail = new LapDetailInfo();

          IList<IPoolLengthInfo> restLapPools = new List<IPoolLengthInfo>();
          IList<IPoolLengthInfo> activeLapPools = new List<IPoolLengthInfo>();

          foreach (LapDetailInfo lap in laps) {
              LapAverages lapAverage = lap.Rest ? restAverages : activeAverages;
              LapDetailInfo lapTotalDetail = lap.Rest ? restLapsTotalDetail : activeLapsTotalDetail;
              lapTotalDetail.Rest = lap.Rest;

              if (lapTotalDetail.StartTime == DateTime.MinValue || lapTotalDetail.StartTime > lap.StartTime) {
                  lapTotalDetail.StartTime = lap.StartTime;
              }
              if (lapTotalDetail.EndTime == DateTime.MinValue || lapTotalDetail.EndTime < lap.EndTime) {
                  lapTotalDetail.EndTime = lap.EndTime;
              }

              lapTotalDetail.LapElapsed += lap.LapElapsed;
              lapTotalDetail.LapDistanceMeters += lap.LapDistanceMeters;
              lapTotalDetail.ElevationChangeMeters += lap.ElevationChangeMeters;
              lapAverage.HeartRate.Add(lap.LapElapsed, lap.AverageHeartRatePerMinute);
              lapTotalDetail.MinimumHeartRatePerMinute = SafeMinimum(lapTotalDetail.MinimumHeartRatePerMinute, lap.MinimumHeartRatePerMinute);
              lapTotalDetail.MaximumHeartRatePerMinute = SafeMaximum(lapTotalDetail.MaximumHeartRatePerMinute, lap.MaximumHeartRatePerMinute);
              lapAverage.Cadence.Add(lap.LapElapsed, lap.AverageCadencePerMinute);
              lapTotalDetail.MinimumCadencePerMinute = SafeMinimum(lapTotalDetail.MinimumCadencePerMinute, lap.MinimumCadencePerMinute);
              lapTotalDetail.MaximumCadencePerMinute = SafeMaximum(lapTotalDetail.MaximumCadencePerMinute, lap.MaximumCadencePerMinute);
              lapAverage.Power.Add(lap.LapElapsed, lap.AveragePowerWatts);
              lapTotalDetail.MinimumPowerWatts = SafeMinimum(lapTotalDetail.MinimumPowerWatts, lap.MinimumPowerWatts);
              lapTotalDetail.MaximumPowerWatts = SafeMaximum(lapTotalDetail.MaximumPowerWatts, lap.MaximumPowerWatts);
              // activeTimeRun sums LapElapsed over every lap, rest and active alike, and both
              // SetAverages calls below compare against it.
              activeTimeRun = activeTimeRun.Add(lap.LapElapsed);

              if (lap.Rest) { // pools
                  foreach (IPoolLengthInfo poolLengthInfo in lap.PoolLengths) {
                      restLapPools.Add(poolLengthInfo);
                  }
              } else {
                  foreach (IPoolLengthInfo poolLengthInfo in lap.PoolLengths) {
                      activeLapPools.Add(poolLengthInfo);
                  }
              }
          }

          // GetAverage returns the activity-wide average only when the time covered by non-NaN lap
          // values equals the total passed in. Otherwise it returns the time-weighted lap mean.
          restAverages.SetAverages(activeTimeRun, this, restLapsTotalDetail);
          activeAverages.SetAverages(activeTimeRun, this, activeLapsTotalDetail);

          // Set pool totals
          restLapsTotalDetail.PoolLengths = restLapPools;
          activeLapsTotalDetail.PoolLengths = activeLapPools;

      }

      /// <summary>
      /// NaN counts as absent: SafeMinimum(NaN, 140) is 140, SafeMinimum(130, 140) is 130,
      /// SafeMinimum(130, NaN) is 130.
      /// </summary>
      private static float SafeMinimum(float minA, float minB) {
          if (!float.IsNaN(minB) && (float.IsNaN(minA) || minA > minB)) {
              return minB;
          }
          return minA;
      }

      /// <summary>
      /// Same rule as SafeMinimum for the larger value: SafeMaximum(NaN, 170) is 170.
      /// </summary>
      private static float SafeMaximum(float maxA, float maxB) {
          if (!float.IsNaN(maxB) && (float.IsNaN(maxA) || maxA < maxB)) {
              return maxB;
          }
          return maxA;
      }

      /// <summary>
      /// Chains the start distance to the previous lap. A missing lap distance is prorated from the
      /// total by the share of time elapsed at the lap's end. Example: 10000 m over 3600 s, a lap
      /// ending at 900 s that starts at 2000 m gives 2500 m, so the lap is 500 m. A result below
      /// the start, or no total, leaves 0.
      /// </summary>
      private static void AdjustEmptyLapDetailLapDistance(
          LapDetailInfo lapDetail, float totalDistanceMeters, TimeSpan totalTime) {
          if (lapDetail.PriorLap != null) {
              lapDetail.StartDistanceMeters = lapDetail.PriorLap.EndDistanceMeters;
          }
          if (float.IsNaN(lapDetail.LapDistanceMeters)) {
              if (totalDistanceMeters > 0 && totalTime.TotalSeconds > 0) {
                  double percent = lapDetail.EndElapsed.TotalSeconds / totalTime.TotalSeconds;
                  double distanceMeters = totalDistanceMeters * percent;
                  if (distanceMeters >= lapDetail.StartDistanceMeters) {
                      lapDetail.LapDistanceMeters = (float)Math.Max(0, distanceMeters - lapDetail.StartDistanceMeters);
                  }
              }
              if (float.IsNaN(lapDetail.LapDistanceMeters)) {
                  lapDetail.LapDistanceMeters = 0; // better than returning NaN mostly
              }
          }
      }

      /// <summary>
      /// For each lap, optionally recomputes start and lap elapsed time against NonMovingTimes and
      /// chains the start distance. It fills a missing distance from the track or by proration,
      /// then overwrites elevation change, heart rate, cadence and power figures with values
      /// measured over the lap's time span. Values that come back NaN leave the existing figures in
      /// place.
      /// </summary>
      private void CalculateLapSummaryStatistics(
          IList<LapDetailInfo> laps,
          bool setLapElapsedInfo) {

          if (laps.Count == 0) {
              return;
          }
          IValueRangeSeries<System.DateTime> pauses = NonMovingTimes;
          // Start elapsed times are measured from the first lap's start, not from the activity's
          // start time.
          DateTime activityStart = laps[0].StartTime;

          // The passes below read the cache fields directly, so each smoothed series is built here
          // first.
          CalculateSmoothedElevationTrack();
          CalculateSmoothedHeartRateTrack();
          CalculateSmoothedCadenceTrack();
          CalculateSmoothedPowerTrack();

          float totalDistanceMetersEntered = activity.TotalDistanceMetersEntered;
          foreach (LapDetailInfo lapDetail in laps) {
              if (!float.IsNaN(lapDetail.LapDistanceMeters)) {
                  totalDistanceMetersEntered = 0;
              }
          }

          foreach (LapDetailInfo lapDetail in laps) {
            if (setLapElapsedInfo) {
                // Example: with a 2-minute stopped range inside a 10-minute lap, LapElapsed
                // becomes 8 minutes when stopped time is excluded.
                lapDetail.StartElapsed = DravoVanSoftware.Common.Data.Algorithm.DateTimeRangeSeries.TimeNotPaused(activityStart, lapDetail.StartTime, pauses);
                lapDetail.LapElapsed = DravoVanSoftware.Common.Data.Algorithm.DateTimeRangeSeries.TimeNotPaused(lapDetail.StartTime, lapDetail.EndTime, pauses);
            }
            if (lapDetail.PriorLap != null) {
              lapDetail.StartDistanceMeters = lapDetail.PriorLap.EndDistanceMeters;
            }
            if (this.HasDistanceData) {
              if (float.IsNaN(lapDetail.LapDistanceMeters)) {
                // With track distance, a missing lap distance is the track value at the lap's end
                // minus the chained start distance, floored at 0.
                double endDistanceMeters = DravoVanSoftware.Common.Data.Algorithm.NumericTimeDataSeries.ValueAtTime(lapDetail.EndTime, movingDistanceTrack);
                lapDetail.LapDistanceMeters = (float)Math.Max(0, endDistanceMeters - lapDetail.StartDistanceMeters);
              }
            } else {
              AdjustEmptyLapDetailLapDistance(lapDetail, totalDistanceMetersEntered, this.Time);
            }
            if (smoothedElevationTrack != null && smoothedElevationTrack.Count > 0) {
              float lapStartingElevation = float.NaN;
              float lapEndingElevation = float.NaN;
              float minimumForbidden = float.NaN;
              float maximumForbidden = float.NaN;
              float averageForbidden = float.NaN;
              // Only the lap's start and end elevations are used. Their difference becomes the
              // lap's elevation change, and the minimum, maximum and average outputs are dropped.
              DravoVanSoftware.Common.Data.Algorithm.NumericTimeDataSeries.MinMaxAvgRange(smoothedElevationTrack, lapDetail.StartTime, lapDetail.EndTime, pauses, float.NaN, out lapStartingElevation, out lapEndingElevation, out minimumForbidden, out maximumForbidden, out averageForbidden);
              if (!float.IsNaN(lapStartingElevation) && !float.IsNaN(lapEndingElevation)) {
                lapDetail.ElevationChangeMeters = lapEndingElevation - lapStartingElevation;
              }
            }
            if (this.smoothedHeartRateTrack != null && smoothedHeartRateTrack.Count > 0) {
              float startingHeartRatePerMinute = float.NaN;
              float endingHeartRatePerMinute = float.NaN;
              float minimumHeartRatePerMinute = float.NaN;
              float maximumHeartRatePerMinute = float.NaN;
              float averageHeartRatePerMinute = float.NaN;
              DravoVanSoftware.Common.Data.Algorithm.NumericTimeDataSeries.MinMaxAvgRange(smoothedHeartRateTrack, lapDetail.StartTime, lapDetail.EndTime, pauses, float.NaN, out startingHeartRatePerMinute, out endingHeartRatePerMinute, out minimumHeartRatePerMinute, out maximumHeartRatePerMinute, out averageHeartRatePerMinute);
              if (!float.IsNaN(startingHeartRatePerMinute)) {
                lapDetail.StartingHeartRatePerMinute = startingHeartRatePerMinute;
              }
              if (!float.IsNaN(endingHeartRatePerMinute)) {
                lapDetail.EndingHeartRatePerMinute = endingHeartRatePerMinute;
              }
              if (!float.IsNaN(minimumHeartRatePerMinute)) {
                lapDetail.MinimumHeartRatePerMinute = minimumHeartRatePerMinute;
              }
              if (!float.IsNaN(maximumHeartRatePerMinute)) {
                lapDetail.MaximumHeartRatePerMinute = maximumHeartRatePerMinute;
              }
              if (!float.IsNaN(averageHeartRatePerMinute)) {
                lapDetail.AverageHeartRatePerMinute = averageHeartRatePerMinute;
              }
            }
            if (this.smoothedCadenceTrack != null && smoothedCadenceTrack.Count > 0) {
              // NaN is passed as the cutoff when the option is zero or negative.
              float cutoff = float.NaN;
              if (options.CadenceCutoff > 0) {
                cutoff = options.CadenceCutoff;
              }
              float startingCadenceRevolutionsPerMinute = float.NaN;
              float endingCadenceRevolutionsPerMinute = float.NaN;
              float minimumCadenceRevolutionsPerMinute = float.NaN;
              float maximumCadenceRevolutionsPerMinute = float.NaN;
              float averageCadenceRevolutionsPerMinute = float.NaN;
              DravoVanSoftware.Common.Data.Algorithm.NumericTimeDataSeries.MinMaxAvgRange(smoothedCadenceTrack, lapDetail.StartTime, lapDetail.EndTime, pauses, cutoff, out startingCadenceRevolutionsPerMinute, out endingCadenceRevolutionsPerMinute, out minimumCadenceRevolutionsPerMinute, out maximumCadenceRevolutionsPerMinute, out averageCadenceRevolutionsPerMinute);
              if (!float.IsNaN(minimumCadenceRevolutionsPerMinute)) {
                lapDetail.MinimumCadencePerMinute = minimumCadenceRevolutionsPerMinute;
              }
              if (!float.IsNaN(maximumCadenceRevolutionsPerMinute)) {
                lapDetail.MaximumCadencePerMinute = maximumCadenceRevolutionsPerMinute;
              }
              if (!float.IsNaN(averageCadenceRevolutionsPerMinute)) {
                lapDetail.AverageCadencePerMinute = averageCadenceRevolutionsPerMinute;
              }
            }
            if (this.smoothedPowerTrack != null && smoothedPowerTrack.Count > 0) {
              float cutoff = float.NaN;
              if (options.PowerCutoff > 0) {
                cutoff = options.PowerCutoff;
              }
              float startingPowerWatts = float.NaN;
              float endingPowerWatts = float.NaN;
              float minimumPowerWatts = float.NaN;
              float maximumPowerWatts = float.NaN;
              float averagePowerWatts = float.NaN;
              DravoVanSoftware.Common.Data.Algorithm.NumericTimeDataSeries.MinMaxAvgRange(smoothedPowerTrack, lapDetail.StartTime, lapDetail.EndTime, pauses, cutoff, out startingPowerWatts, out endingPowerWatts, out minimumPowerWatts, out maximumPowerWatts, out averagePowerWatts);
              if (!float.IsNaN(minimumPowerWatts)) {
                lapDetail.MinimumPowerWatts = minimumPowerWatts;
              }
              if (!float.IsNaN(maximumPowerWatts)) {
                lapDetail.MaximumPowerWatts = maximumPowerWatts;
              }
              if (!float.IsNaN(averagePowerWatts)) {
                lapDetail.AveragePowerWatts = averagePowerWatts;
              }
            }
          }
        }

        /// <summary>
        /// When smoothing is off, the series is the activity's own cadence track object. The
        /// minimum, maximum and average skip NonMovingTimes and apply the cadence cutoff when that
        /// option is positive.
        /// </summary>
        private void CalculateSmoothedCadenceTrack() {
            if (smoothedCadenceTrack != null) {
                return;
            }
            smoothedCadenceTrack = new NumericTimeDataSeries();
            if (activity.CadencePerMinuteTrack != null && activity.CadencePerMinuteTrack.Count > 0) {
                if (options.CadenceSmoothingSeconds > 0) {
                    float unusedMin;
                    float unusedMax;
                    smoothedCadenceTrack = DravoVanSoftware.Common.Data.Algorithm.NumericTimeDataSeries.Smooth(activity.CadencePerMinuteTrack, options.CadenceSmoothingSeconds, out unusedMin, out unusedMax);
                } else {
                    smoothedCadenceTrack = activity.CadencePerMinuteTrack;
                }

                if (smoothedCadenceTrack.Count > 0) {
                    float cutoff = float.NaN;
                    if (options.CadenceCutoff > 0) {
                        cutoff = options.CadenceCutoff;
                    }
                    float startForbidden, endForbidden;
                    DravoVanSoftware.Common.Data.Algorithm.NumericTimeDataSeries.MinMaxAvgRange(smoothedCadenceTrack, smoothedCadenceTrack.StartTime, smoothedCadenceTrack.StartTime.AddSeconds(smoothedCadenceTrack[smoothedCadenceTrack.Count - 1].ElapsedSeconds), NonMovingTimes, cutoff, out startForbidden, out endForbidden, out minimumCadence, out maximumCadence, out averageCadence);
                }
            }
        }

        /// <summary>
        /// Mirrors the cadence calculation for power, with the power smoothing and cutoff options.
        /// </summary>
        private void CalculateSmoothedPowerTrack() {
            if (smoothedPowerTrack != null) {
                return;
            }
            smoothedPowerTrack = new NumericTimeDataSeries();
            if (activity.PowerWattsTrack != null && activity.PowerWattsTrack.Count > 0) {
                if (options.PowerSmoothingSeconds > 0) {
                    float unusedMin;
                    float unusedMax;
                    smoothedPowerTrack = DravoVanSoftware.Common.Data.Algorithm.NumericTimeDataSeries.Smooth(activity.PowerWattsTrack, options.PowerSmoothingSeconds, out unusedMin, out unusedMax);
                } else {
                    smoothedPowerTrack = activity.PowerWattsTrack;
                }

                if (smoothedPowerTrack.Count > 0) {
                    float cutoff = float.NaN;
                    if (options.PowerCutoff > 0) {
                        cutoff = options.PowerCutoff;
                    }
                    float startForbidden, endForbidden;
                    DravoVanSoftware.Common.Data.Algorithm.NumericTimeDataSeries.MinMaxAvgRange(smoothedPowerTrack, smoothedPowerTrack.StartTime, smoothedPowerTrack.StartTime.AddSeconds(smoothedPowerTrack[smoothedPowerTrack.Count - 1].ElapsedSeconds), NonMovingTimes, cutoff, out startForbidden, out endForbidden, out minimumPower, out maximumPower, out averagePower);
                }
            }
        }

        /// <summary>
        /// Three running time-weighted totals, for heart rate, cadence and power, used for one
        /// group of laps.
        /// </summary>
        private class LapAverages {
            public ActivityInfo.TimeValueTotal HeartRate = new ActivityInfo.TimeValueTotal();
            public ActivityInfo.TimeValueTotal Cadence = new ActivityInfo.TimeValueTotal();
            public ActivityInfo.TimeValueTotal Power = new ActivityInfo.TimeValueTotal();

            /// <summary>
            /// Writes each average into the given lap detail, passing the activity-wide figure for
            /// GetAverage to use when it applies.
            /// </summary>
            public void SetAverages(TimeSpan lapTotalTime, ActivityInfo activityInfo, LapDetailInfo lapInfo) {
                lapInfo.AverageHeartRatePerMinute = HeartRate.GetAverage(lapTotalTime, activityInfo.AverageHeartRate);
                lapInfo.AverageCadencePerMinute = Cadence.GetAverage(lapTotalTime, activityInfo.AverageCadence);
                lapInfo.AveragePowerWatts = Power.GetAverage(lapTotalTime, activityInfo.AveragePower);
            }

        }

        private class TimeValueTotal {
            private double value = 0;
            private TimeSpan time = TimeSpan.Zero;

            /// <summary>
            /// NaN lap values are skipped entirely, so they add neither time nor weight.
            /// </summary>
            public void Add(TimeSpan lapTime, float lapValue) {
                if (!float.IsNaN(lapValue)) {
                    time = time.Add(lapTime);
                    value += lapValue * lapTime.TotalSeconds;
                }
            }

            public TimeSpan TotalTime {
                get { return time; }
            }

            /// <summary>
            /// Example: laps of 600 s at 150 and 300 s at 120 give (90000 + 36000) / 900 = 140 when
            /// their time differs from lapTotalTime. If nothing was added, the result is NaN.
            /// </summary>
            public float GetAverage(TimeSpan lapTotalTime, float activityAverage) {
                if (time.TotalSeconds == lapTotalTime.TotalSeconds) {
                    return activityAverage;
                } else if (time.TotalSeconds > 0) {
                    return (float)(value / time.TotalSeconds);
                }
                return float.NaN;
            }

        }



    }
}
