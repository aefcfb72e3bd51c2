namespace DravoVanSoftware.Common.Data.GPS
{
    /// <summary>
    /// Represents a geographic region.
    /// </summary>
    public interface IGPSBounds
    {
        /// <summary>
        /// Location in the north west region.
        /// </summary>
        IGPSLocation NorthWest { get; }
        /// <summary>
        /// Location in the south east region.
        /// </summary>
        IGPSLocation SouthEast { get; }
        /// <summary>
        /// Location in the center of the region.
        /// </summary>
        IGPSLocation Center { get; }

        /// <summary>
        /// Latitude coordinate for the northernmost region.
        /// </summary>
        float NorthLatitudeDegrees { get; }
        /// <summary>
        /// Longitude coordinate for the westernmost region.
        /// </summary>
        float WestLongitudeDegrees { get; }
        /// <summary>
        /// Latitude coordinate for the southernmost region.
        /// </summary>
        float SouthLatitudeDegrees { get; }
        /// <summary>
        /// Longitude coordinate for the easternmost region.
        /// </summary>
        float EastLongitudeDegrees { get; }
        /// <summary>
        /// Longitude coordinate for the center of the region.
        /// </summary>
        float LongitudeDegrees { get; }
        /// <summary>
        /// Latitude coordinate for the center of the region.
        /// </summary>
        float LatitudeDegrees { get; }
        /// <summary>
        /// Indicates the given location is contained within the boundaries of this region.
        /// </summary>
        /// <param name="location">A location point.</param>
        /// <returns>True if the point is completely contained within this region; otherwise false</returns>
        bool Contains(IGPSLocation location);
        /// <summary>
        /// Indicates the given region is completely contained within this region.
        /// </summary>
        /// <param name="location">A location bounds.</param>
        /// <returns>True if the region is completely contained by this region; otherwise false</returns>
        bool Contains(IGPSBounds location);
        /// <summary>
        /// Creates a new region that represents the intersection of this and another region.
        /// </summary>
        /// <param name="bounds">A region to compare to this region.</param>
        /// <returns>New region instance completely contained by both this and the compared region, or null if none exists.</returns>
        IGPSBounds Intersect(IGPSBounds bounds);
        /// <summary>
        /// Creates a new region greater than or equal to the size of both this and another region.
        /// </summary>
        /// <param name="bounds">A region to compare to this region.</param>
        /// <returns>New region instance completely containing both this and the compared region.</returns>
        IGPSBounds Union(IGPSBounds bounds);
    }
}
