/*
 * GPSPoint adds an elevation, set only by the constructor, to a latitude and longitude. It
 * measures surface distance to another point with the haversine formula. Its nested
 * ValueInterpolator blends two points field by field.
 */
using System;

namespace DravoVanSoftware.Common.Data.GPS
{
    /// <summary>
    /// A location on Earth with its elevation.
    /// </summary>
    public class GPSPoint : GPSLocation, IGPSPoint
    {
        /// <summary>
        /// Mean radius of the Earth in meters.
        /// </summary>
        private const double EarthRadiusMeters = 6371000.0;

        private float elevationMeters;

        public GPSPoint(float latitudeDegrees, float longitudeDegrees, float elevationMeters)
            : base(latitudeDegrees, longitudeDegrees)
        {
            this.elevationMeters = elevationMeters;
        }

        public float ElevationMeters
        {
            get { return elevationMeters; }
        }

        /// <summary>
        /// The great-circle distance (haversine formula); elevation is left out.
        /// </summary>
        public float DistanceMetersToPoint(IGPSPoint point)
        {
            double lat1 = LatitudeDegrees * Math.PI / 180;
            double lat2 = point.LatitudeDegrees * Math.PI / 180;
            double dLat = lat2 - lat1;
            // Angles are converted to radians because Math.Sin and Math.Cos take radians.
            double dLon = (point.LongitudeDegrees - LongitudeDegrees) * Math.PI / 180;
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(lat1) * Math.Cos(lat2) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            // Rounding can push sqrt(a) just above 1, where Asin gives NaN, so it is clamped.
            // Example: points one degree of latitude apart give 6371000 × π/180 ≈ 111195 m.
            return (float)(2 * EarthRadiusMeters * Math.Asin(Math.Min(1, Math.Sqrt(a))));
        }

        /// <summary>
        /// Interpolates latitude, longitude and elevation in a straight line.
        /// </summary>
        public class ValueInterpolator : IInterpolateValues<IGPSPoint>
        {
            public IGPSPoint Interpolate(IGPSPoint from, IGPSPoint to, double percent)
            {
                // Exact ends return the given object itself, not a new point.
                if (percent == 0)
                    return from;
                if (percent == 1)
                    return to;
                // Percent is not clamped, so values outside 0 to 1 extrapolate past either point.
                return new GPSPoint((float)(from.LatitudeDegrees + (to.LatitudeDegrees - from.LatitudeDegrees) * percent),
                                    (float)(from.LongitudeDegrees + (to.LongitudeDegrees - from.LongitudeDegrees) * percent),
                                    (float)(from.ElevationMeters + (to.ElevationMeters - from.ElevationMeters) * percent));
            }
        }
    }
}
