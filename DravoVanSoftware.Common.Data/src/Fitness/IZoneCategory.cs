using System.Collections.Generic;

namespace DravoVanSoftware.Common.Data.Fitness
{
    /// <summary>
    /// A named set of zones, such as heart rate zones.
    /// </summary>
    public interface IZoneCategory
    {
        string Name { get; set; }
        IList<INamedLowHighZone> Zones { get; }
    }
}
