namespace DravoVanSoftware.Common.Data.GPS
{
    /// <summary>
    /// Represents a geopgraphic point on Earth, including the elevation at the given location.
    /// </summary>
    public interface IGPSPoint : IGPSLocation
    {
        /// <summary>
        /// Elevation in meters.
        /// </summary>
        float ElevationMeters { get; }
        /// <summary>
        /// Gets the distance in meters between this point and another point.
        /// </summary>
        /// <param name="point">A GPS point.</param>
        /// <returns></returns>
        float DistanceMetersToPoint(IGPSPoint point);
    }
}
