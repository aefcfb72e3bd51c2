using DravoVanSoftware.Common.Data.GPS;

namespace DravoVanSoftware.Common.Data.Fitness
{
    /// <summary>
    /// A planned route of the logbook.
    /// </summary>
    public interface IRoute : IGPSRouteItem
    {
        string Name { get; set; }
        string Notes { get; set; }
        float TotalDistanceMeters { get; }
    }
}
