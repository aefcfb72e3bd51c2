using DravoVanSoftware.Common.Data.GPS;

namespace DravoVanSoftware.Common.Data.Fitness
{
    /// <summary>
    /// An item that holds a GPS route.
    /// </summary>
    public interface IGPSRouteItem
    {
        IGPSRoute GPSRoute { get; set; }
    }
}
