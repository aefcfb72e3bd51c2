/*
 * Holds a latitude/longitude box given by its north-west and south-east corners and computes its
 * size, centre, containment, intersection and union. When the west edge is not less than the east
 * edge, the box is read as running east from west through the 180 meridian to east, and
 * LongitudeDegrees, Center and Contains all branch on that test. The static factories build the
 * smallest box around a sequence of points and choose the wrapped form when it spans fewer
 * degrees. The two corner references are set only in the constructor; Intersect and Union build
 * new boxes.
 */
using System;

namespace DravoVanSoftware.Common.Data.GPS
{
    public class GPSBounds : IGPSBounds
    {
        IGPSLocation northWest;
        IGPSLocation southEast;

        #region Constructors

        /// <summary>
        /// Both corners are required, but their order is not checked, so a north corner lying south
        /// of the south corner gives a negative LatitudeDegrees.
        /// </summary>
        public GPSBounds(IGPSLocation northWest, IGPSLocation southEast)
        {
            if (northWest == null) throw new Exception("Parameter 'northWest' cannot be null.");
            if (southEast == null) throw new Exception("Parameter 'southEast' cannot be null.");

            this.northWest = northWest;
            this.southEast = southEast;
        }

        #endregion

        #region IGPSBounds Members

        public IGPSLocation NorthWest
        {
            get { return northWest; }
        }

        public IGPSLocation SouthEast
        {
            get { return southEast; }
        }

        public IGPSLocation Center
        {
            get {
                // Example: south 40 and north 50 give latitude 45; west 170 and east -160 give
                // width 30 and longitude 170 + 15 = 185, which the next line folds to -175.
                float latitude = southEast.LatitudeDegrees + LatitudeDegrees / 2;
                float longitude = northWest.LongitudeDegrees + LongitudeDegrees / 2;
                if (longitude > 180.0f) longitude -= 360.0f;
                return new GPSLocation(latitude, longitude);
            }
        }

        public float NorthLatitudeDegrees
        {
            get { return northWest.LatitudeDegrees; }
        }

        public float WestLongitudeDegrees
        {
            get { return northWest.LongitudeDegrees; }
        }

        public float SouthLatitudeDegrees
        {
            get { return southEast.LatitudeDegrees; }
        }

        public float EastLongitudeDegrees
        {
            get { return southEast.LongitudeDegrees; }
        }

        /// <summary>
        /// Width in degrees; when west is not less than east the box crosses 180, e.g. west 170 and
        /// east -170 give (180 - 170) + (180 - 170) = 20.
        /// </summary>
        public float LongitudeDegrees
        {
            get {
                if (northWest.LongitudeDegrees < southEast.LongitudeDegrees)
                {
                    return southEast.LongitudeDegrees - northWest.LongitudeDegrees;
                }
                else
                {
                    float longDiff = (180 - northWest.LongitudeDegrees) + (180 + southEast.LongitudeDegrees);
                    if (longDiff < 0) longDiff += 360;
                    // Equal west and east produce 360 above, which this folds to 0, the width of a
                    // single-point box.
                    if (longDiff >= 360) longDiff -= 360;
                    return longDiff;
                }
            }
        }

        public float LatitudeDegrees
        {
            get { return northWest.LatitudeDegrees - southEast.LatitudeDegrees; }
        }

        public bool Contains(IGPSLocation location)
        {
            // All edge tests are inclusive.
            if (location.LatitudeDegrees >= southEast.LatitudeDegrees &&
                location.LatitudeDegrees <= northWest.LatitudeDegrees)
            {
                if (northWest.LongitudeDegrees < southEast.LongitudeDegrees)
                {
                    if (location.LongitudeDegrees >= northWest.LongitudeDegrees &&
                        location.LongitudeDegrees <= southEast.LongitudeDegrees)
                    {
                        return true;
                    }
                }
                else
                {
                    // Wrapping box: the point lies either on the west part up to 180 or on the
                    // east part from -180.
                    if ((location.LongitudeDegrees >= northWest.LongitudeDegrees &&
                         location.LongitudeDegrees <= 180.0f) ||
                        (location.LongitudeDegrees <= southEast.LongitudeDegrees &&
                         location.LongitudeDegrees >= -180.0f))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public bool Contains(IGPSBounds location)
        {
            return Contains(location.NorthWest) && Contains(location.SouthEast) &&
                Contains(new GPSLocation(NorthLatitudeDegrees, EastLongitudeDegrees)) && 
                Contains(new GPSLocation(SouthLatitudeDegrees, WestLongitudeDegrees));
        }

        /// <summary>
        /// Handles only boxes that both do not wrap; a wrapping box on either side, or no overlap,
        /// returns null. Longitudes -10..10 and 5..20 give 5..10, and edges that only touch give a
        /// zero-width box because the test uses &lt;=.
        /// </summary>
        public IGPSBounds Intersect(IGPSBounds bounds)
        {
            if (WestLongitudeDegrees < EastLongitudeDegrees &&
                bounds.WestLongitudeDegrees < bounds.EastLongitudeDegrees)
            {
                float westLongitude = Math.Max(WestLongitudeDegrees, bounds.WestLongitudeDegrees);
                float eastLongitude = Math.Min(EastLongitudeDegrees, bounds.EastLongitudeDegrees);
                float southLatitude = Math.Max(SouthLatitudeDegrees, bounds.SouthLatitudeDegrees);
                float northLatitude = Math.Min(NorthLatitudeDegrees, bounds.NorthLatitudeDegrees);
                if (westLongitude <= eastLongitude && southLatitude <= northLatitude)
                {
                    return new GPSBounds(new GPSLocation(northLatitude, westLongitude), new GPSLocation(southLatitude, eastLongitude));
                }
            }
            return null;
        }

        public IGPSBounds Union(IGPSBounds bounds)
        {
            // Each edge is the plain numeric min or max of the two boxes, e.g. -10..10 and 5..20
            // give -10..20, with no wrap test.
            float westLongitude = Math.Min(WestLongitudeDegrees, bounds.WestLongitudeDegrees);
            float eastLongitude = Math.Max(EastLongitudeDegrees, bounds.EastLongitudeDegrees);
            float southLatitude = Math.Min(SouthLatitudeDegrees, bounds.SouthLatitudeDegrees);
            float northLatitude = Math.Max(NorthLatitudeDegrees, bounds.NorthLatitudeDegrees);
            return new GPSBounds(new GPSLocation(northLatitude, westLongitude), new GPSLocation(southLatitude, eastLongitude));
        }

        public static GPSBounds FromGPSRoute(IGPSRoute route)
        {
            // A null or empty route gives null without reaching the shared builder.
            if (route != null && route.Count > 0)
            {
                return FromGPSLocationList(route.GetValueEnumerator());
            }
            return null;
        }

        public static GPSBounds FromGPSLocations(System.Collections.Generic.IEnumerable<IGPSLocation> locations)
        {
            return FromGPSLocationList(locations);
        }
        
        public static GPSBounds FromGPSPoints(System.Collections.Generic.IEnumerable<IGPSPoint> points)
        {
            return FromGPSLocationList(points);
        }

        /// <summary>
        /// Takes the non-generic IEnumerable so that location, point and route inputs share one
        /// body and each element is cast to IGPSLocation. The sequence is read twice, once to fetch
        /// the first element as a seed and once in full. A null or empty sequence returns null.
        /// </summary>
        private static GPSBounds FromGPSLocationList(System.Collections.IEnumerable locations)
        {
            IGPSLocation first = null;
            
            // Enumerator.
            System.Collections.IEnumerator enumerator = locations != null ? locations.GetEnumerator() : null;
            if (enumerator != null && enumerator.MoveNext())
            {
                first = (IGPSLocation)enumerator.Current;
            }

            if (locations != null && (first != null))
            {
                float north = first.LatitudeDegrees;
                float south = first.LatitudeDegrees;
                float west = first.LongitudeDegrees;
                float east = first.LongitudeDegrees;
                // A second longitude scale moves each positive longitude down by 360, so points
                // just east of 180 sit beside points just west of it; for example, 170 becomes
                // -190, next to -170.
                float firstShifted = first.LongitudeDegrees > 0 ? first.LongitudeDegrees - 360 : first.LongitudeDegrees;
                float minLong = firstShifted;
                float maxLong = firstShifted;
                float long2;

                // The first element is visited again here, which leaves the mins and maxes
                // unchanged.
                foreach (IGPSLocation location in locations)
                {
                    north = Math.Max(north, location.LatitudeDegrees);
                    south = Math.Min(south, location.LatitudeDegrees);

                    long2 = location.LongitudeDegrees;
                    west = Math.Min(west, long2);
                    east = Math.Max(east, long2);

                    if (long2 > 0)
                    {
                        long2 -= 360;
                    }
                    minLong = Math.Min(minLong, long2);
                    maxLong = Math.Max(maxLong, long2);
                }

                // Keeps whichever form spans less, and ties go to the plain form. Points at 170
                // and -170 span 340 plainly but 20 shifted (-190 to -170), so the shifted branch
                // is taken; points at 10 and 20 span 10 either way and stay plain.
                if (Math.Abs(east - west) <= Math.Abs(maxLong - minLong))
                {
                    return new GPSBounds(new GPSLocation(north, west), new GPSLocation(south, east));
                }
                else
                {
                    // Undoes the shift on the chosen edges: -190 returns to 170 while -170 stays,
                    // giving west 170 above east -170, which the wrap logic reads as crossing 180.
                    if (minLong <= -180) minLong += 360;
                    if (maxLong <= -180) maxLong += 360;
                    return new GPSBounds(new GPSLocation(north, minLong), new GPSLocation(south, maxLong));
                }
            }

            return null;
        }

        #endregion
    }
}
