using System.Collections.Generic;

namespace DravoVanSoftware.Common.Visuals.Fitness
{
    /// <summary>
    /// A plug-in's pages for the host's settings.
    /// </summary>
    public interface IExtendSettingsPages
    {
        IList<ISettingsPage> SettingsPages { get; }
    }
}
