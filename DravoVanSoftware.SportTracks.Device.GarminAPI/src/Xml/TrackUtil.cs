namespace DravoVanSoftware.SportTracks.Device.GarminAPI.Xml
{
	using System;
	using DravoVanSoftware.Common.Data;
	using DravoVanSoftware.Common.Data.Fitness;
	using DravoVanSoftware.Common.Data.GPS;

	/// <summary>
	/// Utility methods for manipulating GPS Activity routes and tracks
	/// </summary>
	class TrackUtil
	{
		public TrackUtil()
		{
		}

		/// <summary>
		/// Utility method to add a point to an activity.
		/// </summary>
		/// <param name="activity">The activity to add a point to</param>
		/// <param name="time">The time of the activity</param>
		/// <param name="timeSpecified">Indicates whether the given DateTime argument is valid; if not, the time of the activity's last point is used</param>
		/// <param name="elevationMeters">The elevationMeters of the point in meters</param>
		/// <param name="elevationSpecified">Indicates whether the given elevationMeters parameter is valid</param>
		/// <param name="latitude">The latitude of the point</param>
		/// <param name="longitude">The longitude of the point</param>
		/// <returns>The time that the activity was added at, or DateTime.MinValue if the point could not be added in time order</returns>
		internal static DateTime AddActivityPoint(IActivity activity, DateTime time, bool timeSpecified,
			double elevationMeters, bool elevationSpecified, double latitude, double longitude)
		{
			// With no time given, the point takes the last point's time, which the ordering check
			// below accepts as equal. On an empty route the point is added at DateTime.MinValue,
			// and that same value is returned.
			if (!timeSpecified)
			{
				// Set the time to be the activity's last point time, or
				// DateTime.MinValue if the activity has no points
				if (activity.GPSRoute != null && activity.GPSRoute.Count > 0)
				{
					time = activity.GPSRoute.EntryDateTime(activity.GPSRoute[activity.GPSRoute.Count - 1]);
				}
				else
				{
					time =  DateTime.MinValue;
				}
			}
			else
			{
				// DateTimeOffset supposedly does an implicit conversion from DateTime, but initial testing doesn't show that it does that
				if (time.Kind == DateTimeKind.Unspecified) 
				{
					// Assume local time to convert to UTC
					time = DateTime.SpecifyKind(time, DateTimeKind.Local).ToUniversalTime();
				}
				// When the route has no real start time yet, every existing point is re-added
				// stamped with this time. This gives later points a valid time to order against.
				if ( (activity.GPSRoute != null) && (activity.GPSRoute.StartTime == DateTime.MinValue))
				{
					// time is now constant - re-set up date time index for activity
					GPSRoute route = new GPSRoute();
					foreach (ITimeValueEntry<IGPSPoint> gpsLoc in activity.GPSRoute)
					{
						route.Add(time, gpsLoc.Value);
					}
					activity.GPSRoute = route;
				}
			}
			{
				// NaN marks a point with no elevation.
				float elevation = float.NaN;  // Elevation in meters
				if (elevationSpecified)
				{
					elevation = (float)elevationMeters;
				}
				IGPSPoint gpsPoint = new GPSPoint((float)latitude, (float)longitude, elevation);
				if ((activity.GPSRoute == null) || (activity.GPSRoute.Count == 0))
				{
					activity.GPSRoute = new GPSRoute();
					activity.GPSRoute.Add(time, gpsPoint);
				}
				else
				{
					// Equal times are accepted. An earlier time leaves the route unchanged and
					// returns DateTime.MinValue.
					if (time >= activity.GPSRoute.EntryDateTime(activity.GPSRoute[activity.GPSRoute.Count - 1]))
					{
						activity.GPSRoute.Add(time, gpsPoint);
					}
					else
					{
						return DateTime.MinValue;
					}
				}
				return time;
			}
		}
	}
}
