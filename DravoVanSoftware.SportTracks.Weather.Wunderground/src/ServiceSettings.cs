using System.Configuration;

namespace DravoVanSoftware.SportTracks.Weather.Wunderground
{
    /// <summary>
    /// The weather site's base address: the host's appSettings entry "Wunderground.ServiceUrl", or
    /// the public site. Read once, when the page classes first use it.
    /// </summary>
    internal class ServiceSettings
    {
        internal static string ServiceUrl = ConfigurationManager.AppSettings["Wunderground.ServiceUrl"] ?? "http://english.wunderground.com";
    }
}
