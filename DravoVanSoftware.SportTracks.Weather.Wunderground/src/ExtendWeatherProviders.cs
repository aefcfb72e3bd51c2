using System.Collections.Generic;
using DravoVanSoftware.Common.Visuals.Fitness;

namespace DravoVanSoftware.SportTracks.Weather.Wunderground
{
    class ExtendWeatherProviders : IExtendWeatherProviders
    {
        #region IExtendWeatherProviders Members

        /// <summary>
        /// Specify a list of IWeatherProviders to be used in the weather plug-in.
        /// </summary>
        public IList<IWeatherProvider> WeatherProviders {
            // Returns the Plugin singleton's current list on every call, so changes to it are
            // visible to the host.
            get {
                return Plugin.Instance.WeatherProviders;
            }
        }

        #endregion
    }
}
