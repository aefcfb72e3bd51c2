using System.Collections.Generic;

namespace DravoVanSoftware.Common.Visuals.Fitness
{
    /// <summary>
    /// A plug-in's weather providers.
    /// </summary>
    public interface IExtendWeatherProviders
    {
        IList<IWeatherProvider> WeatherProviders { get; }
    }
}
