using System;
using DravoVanSoftware.Common.Data.GPS;

namespace DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile
{
    /// <summary>
    /// One FIT lap. Distance, ascent, descent and calories default to zero; the averages and
    /// maximums stay NaN when the message did not carry them. A lap is active unless the file
    /// says otherwise.
    /// </summary>
    public class LapData : IDataRecord
    {
        public DateTime StartTime = DateTime.MinValue;
        public IGPSLocation StartLocation;
        public IGPSLocation EndLocation;
        public TimeSpan TotalElapsedTime = TimeSpan.Zero;
        public TimeSpan TotalTimerTime = TimeSpan.Zero;
        public FitFileData.SportType SportType;
        public FitFileData.LapIntensity Intensity = FitFileData.LapIntensity.ACTIVE;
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
    }
}
