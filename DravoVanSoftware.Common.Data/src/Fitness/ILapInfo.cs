/*
 * Describes one lap through settable totals and averages; only its start time is fixed.
 */
using System;

namespace DravoVanSoftware.Common.Data.Fitness
{
    /// <summary>
    /// A recorded lap of an activity.
    /// </summary>
    public interface ILapInfo
    {
        DateTime StartTime { get; }
        TimeSpan TotalTime { get; set; }
        bool Rest { get; set; }
        string Notes { get; set; }
        float TotalDistanceMeters { get; set; }
        float ElevationChangeMeters { get; set; }
        float AverageHeartRatePerMinute { get; set; }
        float AverageCadencePerMinute { get; set; }
        float AveragePowerWatts { get; set; }
        float TotalCalories { get; set; }
        /// <summary>
        /// The lap's swim lengths, each added through the list's Add with its start and time.
        /// </summary>
        IPoolLengthInfoList PoolLengths { get; }
    }
}
