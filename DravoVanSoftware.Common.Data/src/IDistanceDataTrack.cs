using System;

namespace DravoVanSoftware.Common.Data
{
    /// <summary>
    /// A series of cumulative distances in meters.
    /// </summary>
    public interface IDistanceDataTrack : INumericTimeDataSeries
    {
        /// <summary>
        /// The time at which the given distance was reached.
        /// </summary>
        DateTime GetTimeAtDistanceMeters(double distance);
    }
}
