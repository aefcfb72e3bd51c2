using System.Collections.Generic;
using DravoVanSoftware.Common.Visuals.Mapping;

namespace DravoVanSoftware.Common.Visuals.Fitness
{
    /// <summary>
    /// A plug-in's kinds of map.
    /// </summary>
    public interface IExtendMapControlProviders
    {
        IList<IMapControlProvider> MapControlProviders { get; }
    }
}
