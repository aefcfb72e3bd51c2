/*
 * Builds HTTP requests from internet settings: a timeout, default credentials except on Unix, an
 * optional authenticated proxy, and a fixed user agent. It can also fetch a URL into an XML
 * document. HttpGetWithXmlResponse builds its request through CreateHttpWebRequest, reads the
 * whole response into memory, then parses it.
 */
using System;
using System.IO;
using System.Net;
using System.Xml;

namespace DravoVanSoftware.Common.Visuals.Util
{
   public class ConnectionUtils
   {
      public static HttpWebRequest CreateHttpWebRequest(Fitness.IInternetSettings settings, string url, int timeoutRequestSeconds)
      {
         HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
         // Converts seconds to milliseconds; for example, 30 becomes 30000.
         request.Timeout = timeoutRequestSeconds * 1000;

         if (Environment.OSVersion.Platform != PlatformID.Unix)
         {
            request.Credentials = CredentialCache.DefaultCredentials;
         }

         string proxyHost = "";
         int proxyPort = 0;

         // A custom proxy is used only when settings exist, UseProxy is set, the trimmed host is
         // non-empty and the port is non-zero. Otherwise the system default proxy applies.
         if (settings != null &&
            settings.UseProxy)
         {
            proxyHost = settings.ProxyHost.Trim();
            proxyPort = settings.ProxyPort;
         }
         
         if (proxyHost.Length > 0 &&
            proxyPort != 0)
         {
            // If building the proxy throws, the exception is swallowed and the request keeps the
            // proxy it already had.
            try
            {
               WebProxy proxy = new WebProxy(proxyHost, proxyPort);
               // Proxy credentials are set only when both the username and the password are
               // non-empty.
               if (settings != null &&
                  settings.ProxyUsername.Length > 0 &&
                  settings.ProxyPassword.Length > 0)
               {
                  proxy.Credentials = new NetworkCredential(settings.ProxyUsername, settings.ProxyPassword);
               }
               request.Proxy = proxy;
            }
            catch { }
         }
         else
         {
            request.Proxy = WebRequest.DefaultWebProxy;
         }

         request.UserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.1; SV1; .NET CLR 1.1.4322) ";

         return request;
      }

      public static XmlDocument HttpGetWithXmlResponse(Fitness.IInternetSettings settings, string url, int timeoutRequestSeconds)
      {
         WebRequest request = CreateHttpWebRequest(settings, url, timeoutRequestSeconds);

         using (Stream responseStream = request.GetResponse().GetResponseStream())
         {
            using (MemoryStream memoryStream = new MemoryStream())
            {
               Byte[] readBytes = new Byte[256];
               // Copies the response in 256-byte chunks until Read returns 0. The position is then
               // reset so Load reads from the start.
               int bytesRead = responseStream.Read(readBytes, 0, readBytes.Length);

               while (bytesRead > 0)
               {
                  memoryStream.Write(readBytes, 0, bytesRead);
                  bytesRead = responseStream.Read(readBytes, 0, readBytes.Length);
               }
               responseStream.Close();
               memoryStream.Position = 0;

               XmlDocument document = new XmlDocument();
               // With no resolver, Load does not fetch external references such as DTDs.
               document.XmlResolver = null;
               document.Load(memoryStream);
               return document;
            }
         }
      }
   }
}
