using System;
using DravoVanSoftware.Common.Data.GPS;

namespace DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile
{
    /// <summary>
    /// Summary of one FIT session. Distance, ascent, descent and calories default to zero and
    /// are added to the activity as they are; the averages and maximums stay NaN when the
    /// message did not carry them.
    /// </summary>
    public class SessionData : IDataRecord
    {
        public DateTime StartTime = DateTime.MinValue;
        public IGPSLocation StartLocation;
        public TimeSpan TotalElapsedTime = TimeSpan.Zero;
        public TimeSpan TotalTimerTime = TimeSpan.Zero;
        public FitFileData.SportType SportType;
        public ushort FirstLapIndex;
        public ushort NumLaps;
        public double DistanceMeters;
        public float Calories;
        public double AscendMeters;
        public double DescendMeters;
        public double AvgSpeedMetersPerSecond = double.NaN;
        public double MaxSpeedMetersPerSecond = double.NaN;
        public float AvgHeartRateBpm = float.NaN;
        public float MaxHeartRateBpm = float.NaN;
        public float AvgCadenceRpm = float.NaN;
        public float MaxCadenceRpm = float.NaN;
        public float AvgPowerWatts = float.NaN;
        public float MaxPowerWatts = float.NaN;
        /// <summary>
        /// Total training effect, for example 3.5; NaN when the session has none.
        /// </summary>
        public float TrainingEffect = float.NaN;
    }
}
