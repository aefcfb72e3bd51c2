/*
 * Helpers for GPS routes. They turn time-stamped entries into point lists and cumulative distance
 * tracks, interpolate a point between two entries, and convert between a distance along a route
 * and the time and location reached. They also find which entry indexes fall inside a distance or
 * time range. The methods are static and share no state. The index lookups expect a list like the
 * one DistanceMetersTrack returns, one running total per route entry.
 */
using System;
using System.Collections.Generic;

using DravoVanSoftware.Common.Data;
using DravoVanSoftware.Common.Data.GPS;

namespace DravoVanSoftware.SportTracks.MapServer.Google.Util
{
    internal class GPSUtils
    {
        public static IList<IGPSPoint> ToList(IEnumerable<ITimeValueEntry<IGPSPoint>> route)
        {
            List<IGPSPoint> points = new List<IGPSPoint>();
            foreach (ITimeValueEntry<IGPSPoint> point in route)
            {
                points.Add(point.Value);
            }
            return points;
        }

        /// <summary>
        /// Linear interpolation where distance is a fraction of the segment, not meters. For
        /// example, latitudes 10 and 20 with distance 0.25 give 12.5. A NaN elevation at one end
        /// makes the known end's elevation win; if from is NaN, to's elevation is used even if it
        /// is also NaN.
        /// </summary>
        public static IGPSPoint GetPointOnSegment(IGPSPoint from, IGPSPoint to, double distance)
        {
            double lat = from.LatitudeDegrees + (to.LatitudeDegrees - from.LatitudeDegrees) * distance;
            double lon = from.LongitudeDegrees + (to.LongitudeDegrees - from.LongitudeDegrees) * distance;
            float ele = float.NaN;
            if (!float.IsNaN(from.ElevationMeters))
            {
                if (!float.IsNaN(to.ElevationMeters))
                {
                    ele = from.ElevationMeters + (float)((to.ElevationMeters - from.ElevationMeters) * distance);
                }
                else
                {
                    ele = from.ElevationMeters;
                }
            }
            else
            {
                ele = to.ElevationMeters;
            }
            return new GPSPoint((float)lat, (float)lon, ele);
        }

        /// <summary>
        /// Walks the segments, adding up their lengths until the running total reaches
        /// actualDistanceMeters. An empty route or a negative distance leaves location null, time
        /// MinValue and routeIndex -1. A one-point route gives the first point and StartTime with
        /// index -1. A distance past the end gives the last point and its time.
        /// </summary>
        public static void LocateActualTime(IGPSRoute route, double actualDistanceMeters, out DateTime time, out IGPSPoint location, out int routeIndex)
        {
            location = null;
            time = DateTime.MinValue;
            routeIndex = -1;
            double priorDistanceMeters = 0;

            if (route.Count == 0 || actualDistanceMeters < 0)
            {
                return;
            }

            location = route[0].Value;
            time = route.StartTime;
            for (int i = 1; i < route.Count; i++)
            {
                routeIndex = i;
                location = route[i].Value;
                double entryDistanceMeters = location.DistanceMetersToPoint(route[i - 1].Value);

                // The target lies beyond this segment, so its length is added and the search goes
                // on; time tracks this entry in case the loop ends here.
                if (actualDistanceMeters > priorDistanceMeters + entryDistanceMeters)
                {
                    priorDistanceMeters += entryDistanceMeters;
                    time = route.StartTime.AddSeconds(route[i].ElapsedSeconds);
                    continue;
                }
                else if (actualDistanceMeters == priorDistanceMeters + entryDistanceMeters)
                {
                    priorDistanceMeters += entryDistanceMeters;
                    time = route.StartTime.AddSeconds(route[i].ElapsedSeconds);
                    return;
                }

                // Fraction of this segment still to cover. For example, prior 100 m, segment 50 m
                // and target 120 m give 0.4. A zero-length segment keeps 0, so the earlier point
                // is used and a divide by zero is avoided.
                double metersOffset = 0;
                if (entryDistanceMeters > 0)
                {
                    metersOffset = (actualDistanceMeters - priorDistanceMeters) / entryDistanceMeters;
                }

                IGPSPoint intermediate = GetPointOnSegment(route[i - 1].Value, route[i].Value, metersOffset);
                if (intermediate == null)
                {
                    break;
                }
                else
                {
                    location = intermediate;
                    TimeSpan elapsedSpan = TimeSpan.FromSeconds(route[i].ElapsedSeconds - route[i - 1].ElapsedSeconds);
                    // Time is spread over the segment by the same fraction. With the 0.4 example
                    // and entries at 60 s and 70 s, the result is StartTime plus 64 s.
                    time = route.StartTime.AddSeconds(route[i - 1].ElapsedSeconds + TimeSpan.FromSeconds(elapsedSpan.TotalSeconds * metersOffset).TotalSeconds);
                    return;
                }
            }
        }

        /// <summary>
        /// Reverse of LocateActualTime: distance travelled and position at a given time. A time
        /// before StartTime, or an empty route, leaves distance 0, location null and index -1.
        /// </summary>
        public static void LocationActualDistanceMeters(IGPSRoute route, DateTime actualTime, out double distanceMeters, out IGPSPoint location, out int routeIndex)
        {
            location = null;
            distanceMeters = 0;
            routeIndex = -1;

            if (route.Count == 0 || actualTime < route.StartTime)
            {
                return;
            }

            location = route[0].Value;
            // At or after the last entry, the route's own TotalDistanceMeters is returned rather
            // than a sum of the segments.
            if (actualTime >= route.StartTime.AddSeconds(route[route.Count - 1].ElapsedSeconds))
            {
                location = route[route.Count - 1].Value;
                distanceMeters = route.TotalDistanceMeters;
                routeIndex = route.Count - 1;
                return;
            }

            double elapsed = (actualTime - route.StartTime).TotalSeconds;
            for (int i = 1; i < route.Count; i++)
            {
                routeIndex = i;
                location = route[i].Value;
                if (elapsed > route[i].ElapsedSeconds)
                {
                    distanceMeters += location.DistanceMetersToPoint(route[i - 1].Value);
                }
                else if (elapsed == route[i].ElapsedSeconds)
                {
                    distanceMeters += location.DistanceMetersToPoint(route[i - 1].Value);
                    return;
                }
                else
                {
                    // The time falls inside this segment, so the route's interpolation gives the
                    // position. Only the part from the previous entry to that position is added.
                    ITimeValueEntry<IGPSPoint> entry = route.GetInterpolatedValue(actualTime);
                    if (entry == null)
                    {
                        break;
                    }
                    else
                    {
                        location = entry.Value;
                        distanceMeters += location.DistanceMetersToPoint(route[i - 1].Value);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Returns one running total per entry, starting at 0. For example, segments of 5 m and 3 m
        /// give [0, 5, 8].
        /// </summary>
        public static IList<double> DistanceMetersTrack(IEnumerable<ITimeValueEntry<IGPSPoint>> gpsPoints)
        {
            IList<double> distanceMeters = new List<double>();
            double distanceMetersSum = 0;
            IGPSPoint previousPoint = null;

            foreach (ITimeValueEntry<IGPSPoint> gpsPoint in gpsPoints)
            {
                if (previousPoint == null)
                {
                    distanceMeters.Add(0);
                }
                else
                {
                    distanceMetersSum += gpsPoint.Value.DistanceMetersToPoint(previousPoint);
                    distanceMeters.Add(distanceMetersSum);
                }
                previousPoint = gpsPoint.Value;
            }

            return distanceMeters;
        }

        /// <summary>
        /// Gives the first index at or past Lower and the last index not past Upper; index 0 is
        /// chosen only when a bound is at or below 0. With [0, 5, 8, 12] and a range of 4 to 9, the
        /// result is 1 to 2. With a range of 6 to 7, no entry lies inside, so null is returned.
        /// </summary>
        public static IValueRange<int> EntryIndexesInsideDistanceRange(IList<double> distanceMeters, IValueRange<double> rangeMeters)
        {
            int indexLower = rangeMeters.Lower <= 0 ? 0 : -1;
            int indexUpper = rangeMeters.Upper <= 0 ? 0 : -1;

            for (int i = 1; i < distanceMeters.Count; i++)
            {
                if (indexLower == -1 && distanceMeters[i] >= rangeMeters.Lower)
                {
                    indexLower = i;
                }
                if (distanceMeters[i] <= rangeMeters.Upper && indexLower != -1)
                {
                    indexUpper = i;
                }
                // Values are cumulative and never decrease, so no later entry can fall under Upper
                // once it has been reached.
                if (distanceMeters[i] >= rangeMeters.Upper)
                {
                    break;
                }
            }

            if (indexLower != -1 && indexUpper != -1)
            {
                return new ValueRange<int>(indexLower, indexUpper);
            }
            return null;
        }

        /// <summary>
        /// Scans ascending totals. With [0, 5, 8], a value of 6 gives 1 and 5 gives 1. A value past
        /// the last total gives -1, and a negative value also gives -1, because index 0 already
        /// exceeds it.
        /// </summary>
        public static int EntryIndexOnOrBeforeDistance(IList<double> distanceMeters, double meters)
        {
            for (int i = 0; i < distanceMeters.Count; i++)
            {
                if (distanceMeters[i] > meters)
                {
                    return i - 1;
                }
                else if (distanceMeters[i] == meters)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Same search as EntryIndexesInsideDistanceRange, on elapsed seconds measured from
        /// StartTime. It returns null for an empty route, for a range ending before the start, and
        /// when no entry lies inside the range.
        /// </summary>
        public static IValueRange<int> EntryIndexesInsideTimeRange(IGPSRoute route, IValueRange<DateTime> rangeTime)
        {
            if (route.Count == 0 || rangeTime.Upper < route.StartTime)
            {
                return null;
            }

            // Both bounds are turned into seconds after StartTime, so a Lower before the start
            // turns negative and selects index 0.
            IValueRange<double> rangeSecs = new ValueRange<double>((rangeTime.Lower - route.StartTime).TotalSeconds, (rangeTime.Upper - route.StartTime).TotalSeconds);

            int indexLower = rangeSecs.Lower <= 0 ? 0 : -1;
            int indexUpper = rangeSecs.Upper <= 0 ? 0 : -1;

            for (int i = 1; i < route.Count; i++)
            {
                if (indexLower == -1 && route[i].ElapsedSeconds >= rangeSecs.Lower)
                {
                    indexLower = i;
                }
                if (route[i].ElapsedSeconds <= rangeSecs.Upper && indexLower != -1)
                {
                    indexUpper = i;
                }
                if (route[i].ElapsedSeconds >= rangeSecs.Upper)
                {
                    break;
                }
            }

            if (indexLower != -1 && indexUpper != -1)
            {
                return new ValueRange<int>(indexLower, indexUpper);
            }
            return null;
        }
    }
}
