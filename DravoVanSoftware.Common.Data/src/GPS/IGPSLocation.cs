using System;

namespace DravoVanSoftware.Common.Data.GPS
{
    /// <summary>
    /// Represents a geopgraphic point on Earth.
    /// </summary>
    public interface IGPSLocation
    {
        /// <summary>
        /// Latitude in degrees. Positive degrees are North, negative degrees are South.
        /// </summary>
        float LatitudeDegrees { get; }
        /// <summary>
        /// Longitude in degrees. Positive degrees are East, negative degrees are West.
        /// </summary>
        float LongitudeDegrees { get; }
        /// <summary>
        /// Gets a string representation of the location.
        /// </summary>
        /// <param name="format">The numeric format of the coordinates.</param>
        /// <returns>String representation of the location.</returns>
        string ToString(string format);
    }
}
