// Stand-in for the application that loads the plug-ins: a plain in-memory activity.
using System;
using System.Collections.Generic;
using DravoVanSoftware.Common.Data;
using DravoVanSoftware.Common.Data.Fitness;
using DravoVanSoftware.Common.Data.Fitness.CustomData;
using DravoVanSoftware.Common.Data.GPS;

namespace DravoVanSoftware.SportTracks.Host
{
    /// <summary>
    /// An activity of the host's logbook.
    /// </summary>
    public class Activity : ExtensionDataItem, IActivity, ICustomDataValueCollection, IRoute
    {
        private string name = "";
        private string location = "";
        private string notes = "";
        private IActivityCategory category;
        private DateTime startTime;
        private bool hasStartTime = true;
        private bool useEnteredData;
        private bool calcSpeedFromDistanceTrack = true;
        private TimeSpan totalTimeEntered;
        private float totalDistanceMetersEntered;
        private float totalAscendMetersEntered = float.NaN;
        private float totalDescendMetersEntered = float.NaN;
        private float averageHeartRatePerMinuteEntered = float.NaN;
        private float maximumHeartRatePerMinuteEntered = float.NaN;
        private float averageCadencePerMinuteEntered = float.NaN;
        private float maximumCadencePerMinuteEntered = float.NaN;
        private float averagePowerWattsEntered = float.NaN;
        private float maximumPowerWattsEntered = float.NaN;
        private float totalCalories = float.NaN;
        private IGPSRoute gpsRoute;
        private INumericTimeDataSeries elevationMetersTrack;
        private INumericTimeDataSeries heartRatePerMinuteTrack;
        private INumericTimeDataSeries cadencePerMinuteTrack;
        private INumericTimeDataSeries powerWattsTrack;
        private IDistanceDataTrack distanceMetersTrack;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string Location
        {
            get { return location; }
            set { location = value; }
        }

        public string Notes
        {
            get { return notes; }
            // Like the application's, an activity's notes are never null ("" when there are none).
            set { notes = value != null ? value : ""; }
        }

        public IActivityCategory Category
        {
            get { return category; }
            set { category = value; }
        }

        public DateTime StartTime
        {
            get { return startTime; }
            set { startTime = value; }
        }

        private TimeSpan timeZoneUtcOffset = TimeSpan.Zero;

        public TimeSpan TimeZoneUtcOffset
        {
            get { return timeZoneUtcOffset; }
            set { timeZoneUtcOffset = value; }
        }

        public bool HasStartTime
        {
            get { return hasStartTime; }
            set { hasStartTime = value; }
        }

        public bool UseEnteredData
        {
            get { return useEnteredData; }
            set { useEnteredData = value; }
        }

        public bool CalcSpeedFromDistanceTrack
        {
            get { return calcSpeedFromDistanceTrack; }
            set { calcSpeedFromDistanceTrack = value; }
        }

        public TimeSpan TotalTimeEntered
        {
            get { return totalTimeEntered; }
            set { totalTimeEntered = value; }
        }

        public float TotalDistanceMetersEntered
        {
            get { return totalDistanceMetersEntered; }
            set { totalDistanceMetersEntered = value; }
        }

        public float TotalAscendMetersEntered
        {
            get { return totalAscendMetersEntered; }
            set { totalAscendMetersEntered = value; }
        }

        public float TotalDescendMetersEntered
        {
            get { return totalDescendMetersEntered; }
            set { totalDescendMetersEntered = value; }
        }

        public float AverageHeartRatePerMinuteEntered
        {
            get { return averageHeartRatePerMinuteEntered; }
            set { averageHeartRatePerMinuteEntered = value; }
        }

        public float MaximumHeartRatePerMinuteEntered
        {
            get { return maximumHeartRatePerMinuteEntered; }
            set { maximumHeartRatePerMinuteEntered = value; }
        }

        public float AverageCadencePerMinuteEntered
        {
            get { return averageCadencePerMinuteEntered; }
            set { averageCadencePerMinuteEntered = value; }
        }

        public float MaximumCadencePerMinuteEntered
        {
            get { return maximumCadencePerMinuteEntered; }
            set { maximumCadencePerMinuteEntered = value; }
        }

        public float AveragePowerWattsEntered
        {
            get { return averagePowerWattsEntered; }
            set { averagePowerWattsEntered = value; }
        }

        public float MaximumPowerWattsEntered
        {
            get { return maximumPowerWattsEntered; }
            set { maximumPowerWattsEntered = value; }
        }

        public float TotalCalories
        {
            get { return totalCalories; }
            set { totalCalories = value; }
        }

        public IGPSRoute GPSRoute
        {
            get { return gpsRoute; }
            set { gpsRoute = value; }
        }

        public INumericTimeDataSeries ElevationMetersTrack
        {
            get { return elevationMetersTrack; }
            set { elevationMetersTrack = value; }
        }

        public INumericTimeDataSeries HeartRatePerMinuteTrack
        {
            get { return heartRatePerMinuteTrack; }
            set { heartRatePerMinuteTrack = value; }
        }

        public INumericTimeDataSeries CadencePerMinuteTrack
        {
            get { return cadencePerMinuteTrack; }
            set { cadencePerMinuteTrack = value; }
        }

        public INumericTimeDataSeries PowerWattsTrack
        {
            get { return powerWattsTrack; }
            set { powerWattsTrack = value; }
        }

        public IDistanceDataTrack DistanceMetersTrack
        {
            get { return distanceMetersTrack; }
            set { distanceMetersTrack = value; }
        }

        private IValueRangeSeries<DateTime> timerPauses = new ValueRangeSeries<DateTime>();
        private LapInfoList laps = new LapInfoList();
        private IList<float> distanceMarkersMeters = new List<float>();
        private IDictionary<ICustomDataFieldDefinition, object> customDataValues = new Dictionary<ICustomDataFieldDefinition, object>();

        public IValueRangeSeries<DateTime> TimerPauses
        {
            get { return timerPauses; }
        }

        public ILapInfoList Laps
        {
            get { return laps; }
        }

        public IList<float> DistanceMarkersMeters
        {
            get { return distanceMarkersMeters; }
        }

        /// <summary>
        /// The host has no route list of its own: an activity's GPS track is the route that route
        /// actions (such as sending a course to a device) work on, named by the activity.
        /// </summary>
        string IRoute.Name
        {
            get { return !string.IsNullOrEmpty(name) ? name : startTime.ToLocalTime().ToString("yyyy-MM-dd HHmm"); }
            set { name = value; }
        }

        public float TotalDistanceMeters
        {
            get { return gpsRoute != null ? gpsRoute.TotalDistanceMeters : 0; }
        }

        private ActivityMetadata metadata = new ActivityMetadata();
        private string referenceId = Guid.NewGuid().ToString();

        /// <summary>
        /// A new activity gets a new id; the file keeps it.
        /// </summary>
        public string ReferenceId
        {
            get { return referenceId; }
            set { referenceId = value; }
        }

        public IActivityMetadata Metadata
        {
            get { return metadata; }
        }

        public object GetCustomDataValue(ICustomDataFieldDefinition fieldDefinition)
        {
            object value;
            customDataValues.TryGetValue(fieldDefinition, out value);
            return value;
        }

        public void SetCustomDataValue(ICustomDataFieldDefinition fieldDefinition, object value)
        {
            customDataValues[fieldDefinition] = value;
        }
    }

    /// <summary>
    /// Where an activity came from.
    /// </summary>
    public class ActivityMetadata : IActivityMetadata
    {
        private string source;
        private DateTime modified = DateTime.UtcNow;

        public string Source
        {
            get { return source; }
            set { source = value; }
        }

        /// <summary>
        /// Set by whoever changes the item (the host stand-in has no editing of its own).
        /// </summary>
        public DateTime Modified
        {
            get { return modified; }
            set { modified = value; }
        }
    }

    /// <summary>
    /// The laps of an activity.
    /// </summary>
    public class LapInfoList : List<ILapInfo>, ILapInfoList
    {
        public ILapInfo Add(DateTime startTime, TimeSpan totalTime)
        {
            LapInfo lap = new LapInfo(startTime, totalTime);
            Add(lap);
            return lap;
        }
    }

    /// <summary>
    /// A lap of an activity.
    /// </summary>
    public class LapInfo : ILapInfo
    {
        private DateTime startTime;
        private TimeSpan totalTime;
        private bool rest;
        private string notes;
        private float totalDistanceMeters = float.NaN;
        private float elevationChangeMeters = float.NaN;
        private float averageHeartRatePerMinute = float.NaN;
        private float averageCadencePerMinute = float.NaN;
        private float averagePowerWatts = float.NaN;
        private float totalCalories = float.NaN;
        private PoolLengthInfoList poolLengths = new PoolLengthInfoList();

        public LapInfo(DateTime startTime, TimeSpan totalTime)
        {
            this.startTime = startTime;
            this.totalTime = totalTime;
        }

        public DateTime StartTime
        {
            get { return startTime; }
        }

        public TimeSpan TotalTime
        {
            get { return totalTime; }
            set { totalTime = value; }
        }

        public bool Rest
        {
            get { return rest; }
            set { rest = value; }
        }

        public string Notes
        {
            get { return notes; }
            set { notes = value; }
        }

        public float TotalDistanceMeters
        {
            get { return totalDistanceMeters; }
            set { totalDistanceMeters = value; }
        }

        public float ElevationChangeMeters
        {
            get { return elevationChangeMeters; }
            set { elevationChangeMeters = value; }
        }

        public float AverageHeartRatePerMinute
        {
            get { return averageHeartRatePerMinute; }
            set { averageHeartRatePerMinute = value; }
        }

        public float AverageCadencePerMinute
        {
            get { return averageCadencePerMinute; }
            set { averageCadencePerMinute = value; }
        }

        public float AveragePowerWatts
        {
            get { return averagePowerWatts; }
            set { averagePowerWatts = value; }
        }

        public float TotalCalories
        {
            get { return totalCalories; }
            set { totalCalories = value; }
        }

        public IPoolLengthInfoList PoolLengths
        {
            get { return poolLengths; }
        }
    }

    /// <summary>
    /// The pool lengths of a lap.
    /// </summary>
    public class PoolLengthInfoList : List<IPoolLengthInfo>, IPoolLengthInfoList
    {
        public IPoolLengthInfo Add(DateTime startTime, TimeSpan totalTime)
        {
            PoolLengthInfo length = new PoolLengthInfo(startTime, totalTime);
            Add(length);
            return length;
        }
    }

    /// <summary>
    /// One pool length.
    /// </summary>
    public class PoolLengthInfo : IPoolLengthInfo
    {
        private DateTime startTime;
        private TimeSpan totalTime;
        private float totalDistanceMeters = float.NaN;
        private SwimStroke.Type strokeType;
        private int strokeCount;

        public PoolLengthInfo(DateTime startTime, TimeSpan totalTime)
        {
            this.startTime = startTime;
            this.totalTime = totalTime;
        }

        public DateTime StartTime
        {
            get { return startTime; }
        }

        public TimeSpan TotalTime
        {
            get { return totalTime; }
            set { totalTime = value; }
        }

        public float TotalDistanceMeters
        {
            get { return totalDistanceMeters; }
            set { totalDistanceMeters = value; }
        }

        public SwimStroke.Type StrokeType
        {
            get { return strokeType; }
            set { strokeType = value; }
        }

        public int StrokeCount
        {
            get { return strokeCount; }
            set { strokeCount = value; }
        }
    }
}
