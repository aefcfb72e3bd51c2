using DravoVanSoftware.Common.Data.GPS;

namespace DravoVanSoftware.Common.Data.Fitness
{
    /// <summary>
    /// An item that holds a GPS route.
    /// </summary>
    public interface IGPSRouteItem
    {
        IGPSRoute GPSRoute { get; set; }

        /// <summary>
        /// Stable id of the item, kept in the logbook file.
        /// </summary>
        string ReferenceId { get; }

        /// <summary>
        /// When the item was changed, and where it came from.
        /// </summary>
        IActivityMetadata Metadata { get; }
    }
}
