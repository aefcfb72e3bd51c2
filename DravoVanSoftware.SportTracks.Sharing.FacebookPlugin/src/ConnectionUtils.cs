/*
 * Builds HTTP requests that follow the application's internet settings and fetches a reply as XML.
 * HttpGetWithXmlResponse calls CreateHttpWebRequest, buffers the whole response body in memory and
 * then parses it into an XmlDocument. The finally block closes the response stream whenever one
 * was opened, including when reading or parsing throws.
 */
using System;
using System.IO;
using System.Xml;
using System.Net;
using DravoVanSoftware.Common.Visuals.Fitness;

namespace DravoVanSoftware.SportTracks.Sharing.FacebookPlugin
{
    public class ConnectionUtils
    {
        public static XmlDocument HttpGetWithXmlResponse(IInternetSettings settings, String url, int timeoutRequestSeconds)
        {
            Stream responseStream = null;
            try
            {
                //Make method request to create the response stream
                HttpWebRequest request = CreateHttpWebRequest(settings, url, timeoutRequestSeconds);
                // GetResponse throws on a timeout or an error status, and that exception goes to
                // the caller. No stream exists yet at that point.
                responseStream  = request.GetResponse().GetResponseStream();

                // Load the response stream into an XML document
                MemoryStream ms = new MemoryStream();
                byte[] bytes = new byte[256];
                int count = responseStream.Read(bytes, 0, bytes.Length);
                while (count > 0)
                {
                    ms.Write(bytes, 0, count);
                    count = responseStream.Read(bytes, 0, bytes.Length);
                }
                responseStream.Close();
                // Rewinding is needed so that Load reads the buffered bytes from the start rather
                // than from the end.
                ms.Position = 0;
            
                XmlDocument doc = new XmlDocument();
                // A null resolver keeps the parser from fetching external DTDs or entities that
                // the reply refers to.
                doc.XmlResolver = null;
                doc.Load(ms);
                return doc;
            }
            finally
            {
                if (responseStream != null)
                {
                    responseStream.Close();
                }
            }
        }
 
        public static HttpWebRequest CreateHttpWebRequest(IInternetSettings settings, String url, int timeoutRequestSeconds)
        {
            HttpWebRequest m = (HttpWebRequest)HttpWebRequest.Create(url);
            // Timeout is in milliseconds, so 30 seconds becomes 30000.
            m.Timeout = timeoutRequestSeconds * 1000;

            // GDI+ hosting of WebBrowser doesn't allow Credentials (access denied)
            if (Environment.OSVersion.Platform != PlatformID.Unix)
            {
                m.Credentials = CredentialCache.DefaultCredentials;
            }
            String proxyHost = "";
            int proxyPort = 0;
            if (settings.UseProxy)
            {
                proxyHost = settings.ProxyHost.Trim();
                proxyPort = settings.ProxyPort;
            }
            // A proxy is built only when proxy use is on and both host and port are set. Otherwise
            // the system default proxy applies. Proxy credentials are attached only when the
            // username and the password are both non-empty.
            if (proxyHost.Length > 0 && proxyPort != 0)
            {
                try
                {
                    WebProxy proxy = new WebProxy(proxyHost, proxyPort);
                    if (settings.ProxyUsername.Length > 0 && settings.ProxyPassword.Length > 0)
                    {
                        proxy.Credentials = new NetworkCredential(settings.ProxyUsername, settings.ProxyPassword);
                    }
                    m.Proxy = proxy;
                }
                catch
                {
                }
            }
            else
            {
                m.Proxy = WebRequest.DefaultWebProxy;
            }
            
            m.UserAgent = @"Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.1; SV1; .NET CLR 1.1.4322) ";
            return m;
        }
    }
}
