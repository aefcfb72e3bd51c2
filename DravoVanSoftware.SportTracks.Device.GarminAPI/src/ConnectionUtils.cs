/*
 * Builds an HttpWebRequest for a URL and returns it without sending it. The request gets a
 * timeout, default credentials except on Unix platforms, and a proxy taken from the application's
 * internet settings. When a proxy host and a non-zero port are configured, a WebProxy is attached;
 * otherwise the system default proxy is used.
 */
using System;
using DravoVanSoftware.Common.Data.Fitness;
using DravoVanSoftware.Common.Visuals;

namespace DravoVanSoftware.SportTracks.Device.GarminAPI
{
   class ConnectionUtils
   {
      public static System.Net.HttpWebRequest CreateHttpWebRequest(string url, int timeoutRequestSeconds)
      {
         DravoVanSoftware.Common.Visuals.Fitness.IInternetSettings internetSettings = Plugin.Instance.Application.SystemPreferences.InternetSettings;

         // Move needed settings to the webrequest object
         System.Net.HttpWebRequest httpWebRequest = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(url);
         httpWebRequest.Timeout = timeoutRequestSeconds * 1000;   // Convert from seconds to milliseconds

         // Support kerberos auth on platforms that support it (e.g. Windows)
         if (Environment.OSVersion.Platform != PlatformID.Unix)
         {
            httpWebRequest.Credentials = System.Net.CredentialCache.DefaultCredentials;
         }

         // An empty host and a zero port mean that no proxy is configured, so with UseProxy off
         // the code falls through to the default-proxy branch below.
         string proxyHost = "";
         int proxyPort = 0;

         if (internetSettings.UseProxy)
         {
            proxyHost = internetSettings.ProxyHost.Trim();
            proxyPort = internetSettings.ProxyPort;
         }

         // Support proxies
         if (proxyHost.Length > 0 && proxyPort != 0)
         {
            // Ignore invalid inputs
            try
            {
               // If building the proxy throws, the empty catch leaves Proxy at whatever
               // WebRequest.Create assigned, because the default-proxy else branch is not reached.
               System.Net.WebProxy proxy = new System.Net.WebProxy(proxyHost, proxyPort);

               // Credentials are attached only when both username and password are non-empty; if
               // only one is filled in, the proxy is used without credentials.
               if (internetSettings.ProxyUsername.Length > 0 && internetSettings.ProxyPassword.Length > 0)
               {
                  proxy.Credentials = new System.Net.NetworkCredential(internetSettings.ProxyUsername, internetSettings.ProxyPassword);
               }

               httpWebRequest.Proxy = proxy;
            }
            catch
            {
            }
         }
         else
         {
            // Use the default proxy that has been configured in IE.
            httpWebRequest.Proxy = System.Net.WebRequest.DefaultWebProxy;
         }

         httpWebRequest.UserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.1; SV1; .NET CLR 1.1.4322) ";

         return httpWebRequest;
      }
   }
}
