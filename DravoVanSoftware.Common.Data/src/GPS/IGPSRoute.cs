using System;

namespace DravoVanSoftware.Common.Data.GPS
{
    /// <summary>
    /// Represents a geographic route or course over which a person has travelled.
    /// </summary>
	public interface IGPSRoute : ITimeDataSeries<IGPSPoint>
	{
		/// <summary>
		/// Inserts a timed point at a given index instead of appending; the bool return reports
		/// whether the insertion happened.
		/// </summary>
		bool InsertAtPosition(int index, DateTime time, IGPSPoint point);

        /// <summary>
        /// Total distance covered in the route.
        /// </summary>
        float TotalDistanceMeters { get;}

		/// <summary>
		/// Returns a track of distance in meters along the route, built from its points.
		/// </summary>
		IDistanceDataTrack GetDistanceMetersTrack();
	}
}
