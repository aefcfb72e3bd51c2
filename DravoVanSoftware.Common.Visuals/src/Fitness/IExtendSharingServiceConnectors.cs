using System.Collections.Generic;

namespace DravoVanSoftware.Common.Visuals.Fitness
{
    /// <summary>
    /// A plug-in's sharing services.
    /// </summary>
    public interface IExtendSharingServiceConnectors
    {
        IList<ISharingServiceConnector> SharingServiceConnectors { get; }
    }
}
