using System;

namespace DravoVanSoftware.Common.Data.Fitness
{
    /// <summary>
    /// One length swum in a pool.
    /// </summary>
    public interface IPoolLengthInfo
    {
        DateTime StartTime { get; }
        TimeSpan TotalTime { get; set; }
        float TotalDistanceMeters { get; set; }
        SwimStroke.Type StrokeType { get; set; }
        int StrokeCount { get; set; }
    }
}
