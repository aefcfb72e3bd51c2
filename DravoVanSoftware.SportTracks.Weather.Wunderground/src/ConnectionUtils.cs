/*
 * Builds an HttpWebRequest with a timeout, default Windows credentials when not running on Unix,
 * and a proxy taken from the host application's internet settings; LocationFinder.QueryServer gets
 * every server request from here.
 */
using System.Net;

namespace DravoVanSoftware.SportTracks.Weather.Wunderground
{
    public class ConnectionUtils
    {
        public static HttpWebRequest CreateHttpWebRequest(string url, int timeoutRequestSeconds) {
            Common.Visuals.Fitness.IInternetSettings settings = Plugin.Instance.Application.SystemPreferences.InternetSettings;

            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
            // The argument is in seconds and Timeout takes milliseconds, so 30 becomes 30000.
            req.Timeout = timeoutRequestSeconds * 1000;

            // Windows OS uses windows credentials; mono (non-Windows OS) doesn't use credentials
            if (System.Environment.OSVersion.Platform != System.PlatformID.Unix)
                req.Credentials = CredentialCache.DefaultCredentials;

            string proxyHost = "";
            int proxyPort = 0;
            if (settings.UseProxy) { 
                proxyHost = settings.ProxyHost.Trim();
                proxyPort = settings.ProxyPort;
            }

            // A custom proxy is used only when it is enabled and has both a non-blank host and a
            // nonzero port; in every other case the system default proxy is assigned.
            if (proxyHost.Length > 0 && proxyPort != 0) {
                try
                {
                    WebProxy wp = new WebProxy(proxyHost, proxyPort);
                    // Proxy credentials are attached only when the username and the password are
                    // both non-empty.
                    if (settings.ProxyUsername.Length > 0 && settings.ProxyPassword.Length > 0)
                        wp.Credentials = new NetworkCredential(settings.ProxyUsername, settings.ProxyPassword);
                    req.Proxy = wp;
                } catch {}
            } else {
                req.Proxy = WebRequest.DefaultWebProxy;
            }

            req.UserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.1; SV1; .NET CLR 1.1.4322) ";

            return req;
        }
    }
}
