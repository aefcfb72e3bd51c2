/*
 * Talks to the Facebook Graph API for one profile, whose Id and AccessToken are set at
 * construction and used by every request. CheckAccessToken fetches the profile with a GET and
 * reports whether that succeeded. PostStatusUpdate URL-encodes a message into a form body, POSTs
 * it to the profile's feed, and counts a JSON reply carrying an "id" as success. Both methods pass
 * any WebException to ParseErrorMessage, which reads error.message from the Graph JSON error body.
 * HttpGet builds its request through ConnectionUtils with the application's internet settings,
 * while HttpPost uses WebRequest directly and first installs a process-wide certificate callback.
 */
using System.Net;
using System.IO;
using Procurios.Public;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System;
using System.Text;
using DravoVanSoftware.Common.Data.Fitness;
using System.Web;
using System.Collections;
using System.Configuration;

namespace DravoVanSoftware.SportTracks.Sharing.FacebookPlugin
{
    class FacebookService
    {
        private const int RequestTimeoutSeconds = 30;

        /// <summary>
        /// The Graph base address: the host's "FacebookGraphUrl" setting, else Facebook's own.
        /// </summary>
        internal static String GraphUrl = ConfigurationManager.AppSettings["FacebookGraphUrl"] ?? "https://graph.facebook.com/";
        private static String GetProfileUrl { get { return GraphUrl + "{0}?access_token={1}"; } }
        private const String ProfileImageUrl = "http://graph.facebook.com/{0}/picture?type=square";
        private static String FeedUrl { get { return GraphUrl + "{0}/feed"; } }

        /// <summary>
        /// PostStatusUpdate fills these slots in order and the string is sent verbatim as an
        /// application/x-www-form-urlencoded body, so each value it fills in must already be
        /// URL-encoded.
        /// </summary>
        private const String FeedCreateParams = "access_token={0}&message={1}&picture={2}&link={3}&name={4}&caption={5}&description={6}";
        
        
        /// <summary>
        /// Keys read from decoded Graph JSON: "id" in a successful post reply, and "error" then
        /// "message" in a failure body.
        /// </summary>
        private const String JSON_Name = "name";
        private const String JSON_Error = "error";
        private const String JSON_Message = "message";
        private const String JSON_Id = "id";

        ProfileInfo profile;

        public FacebookService(ProfileInfo profile)
        {
            this.profile = profile;
        }

        /// <summary>
        /// Returns true whenever the GET completes without an exception, since the body is never
        /// inspected. On failure the result is always false, and a WebException's error body is
        /// parsed but its message is not returned.
        /// </summary>
        public bool CheckAccessToken()
        {
            string url = String.Format(FacebookService.GetProfileUrl, profile.Id, profile.AccessToken);
            
            try {
                string response = HttpGet(url);
            } catch (WebException ex) {
                this.ParseErrorMessage(ex);
                return false;
            }
            catch {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns true only when the reply decodes to a JSON object holding "id", and false for
        /// any other reply. A WebException with a readable Graph message is rethrown as a plain
        /// Exception carrying that text, and any other exception is rethrown.
        /// </summary>
        public bool PostStatusUpdate(String message)
        {
            string picture = "";
            string link= "";
            string name= "";
            string caption = "";
            string description = "";

            // Encoding keeps '&' or '=' in a value from splitting the form body, e.g. "a&b"
            // becomes "a%26b".
            message = System.Web.HttpUtility.UrlEncode(message);
            picture = System.Web.HttpUtility.UrlEncode(picture);
            link = System.Web.HttpUtility.UrlEncode(link);
            name = System.Web.HttpUtility.UrlEncode(name);
            caption = System.Web.HttpUtility.UrlEncode(caption);
            description = System.Web.HttpUtility.UrlEncode(description);
            
            // The token travels in the POST body rather than the URL, e.g. GraphUrl + "123/feed".
            String url = String.Format(FacebookService.FeedUrl, profile.Id);
            String postData = String.Format(FacebookService.FeedCreateParams, profile.AccessToken, message, picture, link, name, caption, description);

            try
            {
                string response = HttpPost(url, postData);

                Hashtable jsonResult = JSON.JsonDecode(response) as Hashtable;
                if (jsonResult != null && jsonResult.ContainsKey(JSON_Id))
                {
                    return true;
                }

            }
            catch (WebException ex)
            {
                String parsed = this.ParseErrorMessage(ex);
                if (parsed != null)
                {
                    throw new Exception(parsed);
                }
                throw ex;
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return false;
        }

        /// <summary>
        /// Copies the whole response into memory in 256-byte chunks, then decodes it with
        /// StreamReader, which defaults to UTF-8 and honours a byte-order mark. The finally block
        /// closes the response stream even when a read throws.
        /// </summary>
        private string HttpGet(string url) 
        {
            Stream respStream = null;
            try {
                WebRequest req = ConnectionUtils.CreateHttpWebRequest(Plugin.Instance.Application.SystemPreferences.InternetSettings, url, defaultTimeout);
                respStream = req.GetResponse().GetResponseStream();

                MemoryStream blobWriter = new MemoryStream();
                byte[] writeBuff = new byte[256];

                int bytesRead = respStream.Read(writeBuff, 0, writeBuff.Length);
                while (bytesRead > 0)
                {
                    blobWriter.Write(writeBuff, 0, bytesRead);

                    bytesRead = respStream.Read(writeBuff, 0, writeBuff.Length);
                }

                respStream.Close();
                blobWriter.Position = 0;
                StreamReader reader = new StreamReader(blobWriter);
                return reader.ReadToEnd();
            }
            finally {
                if (respStream != null) {
                    respStream.Close();
                }
            }
        }


        /// <summary>
        /// Once HttpPost installs this, it is the validation callback for every later
        /// ServicePointManager connection in the process.
        /// </summary>
        public static bool AcceptValidCertificates(object sender, X509Certificate certification, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            // A certificate is accepted only when the platform reported no policy errors.
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        private string HttpPost(string url, string postData) 
        {
            // Assigning the callback replaces any callback already set anywhere in the process.
            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(AcceptValidCertificates);
            Stream respStream = null;
            MemoryStream blobWriter = null;

            bool failedConnection = false;

            try 
            {
            
                // UrlEncode output is pure ASCII, so encoded fields pass through unchanged, while
                // any non-ASCII character elsewhere in postData becomes '?'.
                ASCIIEncoding encoding = new ASCIIEncoding();
                byte[] buffer = encoding.GetBytes(postData);
            
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
                req.KeepAlive = false;
                req.Method = "POST";
                // Must equal the byte count written to the request stream below, because the body
                // is written once before GetResponse.
                req.ContentLength = buffer.Length;
                req.ContentType = "application/x-www-form-urlencoded";

                Stream dataStream = req.GetRequestStream();
                dataStream.Write(buffer, 0, buffer.Length);
                dataStream.Close();
                using (HttpWebResponse response = (HttpWebResponse)req.GetResponse()) {
                    respStream = response.GetResponseStream();

                    blobWriter = new MemoryStream();
                    byte[] writeBuff = new byte[256];

                    int bytesRead = respStream.Read(writeBuff, 0, writeBuff.Length);
                    // Timing starts after the first read and is checked after each later chunk.
                    // Timeout is never set here, so it keeps HttpWebRequest's default of 100000
                    // ms: a body still arriving after 100 s sets failedConnection and is
                    // discarded.
                    DateTime start = DateTime.Now;
                    while (bytesRead > 0 && !failedConnection)
                    {
                        blobWriter.Write(writeBuff, 0, bytesRead);

                        bytesRead = respStream.Read(writeBuff, 0, writeBuff.Length);

                        if ((DateTime.Now - start).TotalMilliseconds > req.Timeout)
                        {
                            failedConnection = true;
                        }
                    }
                }
            }
            finally {
                if (respStream != null) {
                    respStream.Close();
                }
            }

            if (blobWriter != null)
            {
                if (!failedConnection)
                {
                    blobWriter.Position = 0;
                    StreamReader reader = new StreamReader(blobWriter);
                    return reader.ReadToEnd();
                }
            }
            
            // Any exception from the request has already propagated, so control only gets here
            // when the read loop timed out.
            throw new Exception("Error connecting to host.");
        }

        /// <summary>
        /// Expects a body like {"error":{"message":"..."}} and returns that message text. A missing
        /// response, a non-JSON body, or a missing or non-string message throws into the catch or
        /// fails a check, and either way null is returned.
        /// </summary>
        private String ParseErrorMessage(WebException ex)
        {
            try
            {
                StreamReader reader = new StreamReader(ex.Response.GetResponseStream());
                string response = reader.ReadToEnd();

                Hashtable jsonResult = JSON.JsonDecode(response) as Hashtable;
                if (jsonResult != null && jsonResult.ContainsKey(JSON_Error))
                {
                    Hashtable jsonError = jsonResult[JSON_Error] as Hashtable;
                    if (jsonError != null && jsonError.ContainsKey(JSON_Message))
                    {
                        return jsonError[JSON_Message] as String;
                    }
                }
            }
            catch
            {
                // suppress, no message can be read from the response
            }
            return null;
        }

        /// <summary>
        /// Used only by HttpGet, as the timeout handed to ConnectionUtils.
        /// </summary>
        private static int defaultTimeout = 10;
    }
}
