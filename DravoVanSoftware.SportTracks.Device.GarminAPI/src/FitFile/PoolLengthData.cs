using System;

namespace DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile
{
    /// <summary>
    /// One pool length of a FIT swim. The file has no distance per length: the importer sets
    /// DistanceMeters to the running distance of the last record before the length.
    /// </summary>
    public class PoolLengthData : IDataRecord
    {
        public DateTime Timestamp = DateTime.MinValue;
        public DateTime StartTime = DateTime.MinValue;
        public TimeSpan TotalElapsedTime = TimeSpan.Zero;
        public TimeSpan TotalTimerTime = TimeSpan.Zero;
        public int NumStrokes;
        public FitFileData.StrokeTypes StrokeType;
        /// <summary>
        /// True only for a length marked as actively swum; unknown and idle lengths are false.
        /// </summary>
        public bool IsActive;
        public double DistanceMeters;
    }
}
