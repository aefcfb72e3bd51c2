namespace DravoVanSoftware.Common.Data.GPS
{
    /// <summary>
    /// Represents a portion of some distance between two geographic points.
    /// </summary>
    interface IGPSSegment
    {
        /// <summary>
        /// Starting location, or available movement.
        /// </summary>
        IGPSPoint From { get; }
        /// <summary>
        /// Ending location, or available movement.
        /// </summary>
        IGPSPoint To { get; }
    }
}
