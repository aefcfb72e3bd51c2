/*
 * Builds an HttpWebRequest for a URL with a timeout, the process's default credentials on non-Unix
 * platforms, either the configured proxy or the system default proxy, and a fixed user agent
 * string.
 */
using System;
using System.Net;
using DravoVanSoftware.Common.Visuals.Fitness;

namespace DravoVanSoftware.SportTracks.MapServer.Google.Util
{
  class ConnectionUtils
  {
    public static HttpWebRequest CreateHttpWebRequest(IInternetSettings settings, string url, int timeoutRequestSeconds)
    {
      HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
      // The setting is in seconds but Timeout takes milliseconds, so 30 becomes 30000.
      request.Timeout = timeoutRequestSeconds * 1000; // [ms]

      if (Environment.OSVersion.Platform != PlatformID.Unix)
      {
        request.Credentials = CredentialCache.DefaultCredentials;
      }
      string proxyAddress = "";
      int proxyPort = 0;
      if (settings.UseProxy)
      {
        proxyAddress = settings.ProxyHost.Trim();
        proxyPort = settings.ProxyPort;
      }

      // The configured proxy is used only when proxy use is on and both a non-blank host and a
      // non-zero port are set. Proxy credentials are attached only when both username and password
      // are non-empty.
      if ((proxyAddress.Length > 0) && (proxyPort != 0))
      {
        try
        {
          WebProxy proxy = new WebProxy(proxyAddress, proxyPort);
          if ((settings.ProxyUsername.Length > 0) && (settings.ProxyPassword.Length > 0))
          {
            proxy.Credentials = new NetworkCredential(settings.ProxyUsername, settings.ProxyPassword);
          }
          request.Proxy = proxy;
        }
        catch
        {

        }
      }
      else
      {
        request.Proxy = WebRequest.DefaultWebProxy;
      }
      request.UserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.1; SV1; .NET CLR 1.1.4322) ";
      return request;
    }
  }
}
