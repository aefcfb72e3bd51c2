/*
 * Talks to a web relay that brokers Twitter access on behalf of one ProfileInfo. Each call fills a
 * relay URL template, downloads the XML reply and checks its status element. GetAccessToken swaps
 * an oauth token for a token and secret that it stores on the profile. FetchProfileInfo and
 * SendTweet then send that stored pair. Relay errors become exceptions, and an unrecognised status
 * makes the call return false.
 */
using System;
using System.Xml;
using System.Net;
using System.IO;
using System.Web;
using System.Configuration;
using DravoVanSoftware.Common.Visuals.Util;

namespace DravoVanSoftware.SportTracks.Sharing.TwitterPlugin
{
    public class TwitterService
    {		
        // This is the entry point we use to authenticate with Twitter on behalf
		// of all users.
        /// <summary>
        /// The relay's base address: the host's "TwitterRelayUrl" setting, else the vendor's own.
        /// </summary>
        internal static string RelayUrl = ConfigurationManager.AppSettings["TwitterRelayUrl"] ?? "https://www.plugin-api.example/api/twitter/";
        /// <summary>
        /// The placeholders are filled by string.Format; only SendTweet URL-encodes what it
        /// inserts, so token values go into the query as they are.
        /// </summary>
        private static string GetAccessTokenUrl { get { return RelayUrl + "get-access-token.php?token={0}"; } }
	    private static string GetProfileInfoUrl { get { return RelayUrl + "get-profile-info.php?token={0}&token_secret={1}"; } }
        private static string SendTweetUrl { get { return RelayUrl + "send-tweet.php?token={0}&token_secret={1}&text={2}"; } }

        private static int absoluteMaxTweetLength = 140;
		private static int defaultTimeout = 10;
				
		private ProfileInfo profile;

        public TwitterService(ProfileInfo profile)
        {
            this.profile = profile;
        }

        /// <summary>
        /// Return the maximum tweet length minus the postfix length (if it exists)
        /// </summary>
        public static int MaxTweetLength 
        {
            get 
            {
                int maxLength = absoluteMaxTweetLength;
                if (TweetPostfix.Length > 0)
                {
                    // With the postfix " #sporttracks" (13 characters) this gives 140 - (13 + 1) =
                    // 126.
                    maxLength -= TweetPostfix.Length + 1; // one additional space character necessary between tweet and postfix
                }
                return maxLength;
            }
        }

        /// <summary>
        /// This can be used to force all of our tweets to end up with a specific string on them, such as to include a
        /// hashtag refering to our product
        /// </summary>
        public static string TweetPostfix
        {
            get { return " #sporttracks";  }
        }

		public bool FetchProfileInfo()
		{
			// build url
			string url = string.Format(GetProfileInfoUrl, 
				profile.OAuthToken.Token,
                profile.OAuthToken.TokenSecret);

			// Network and XML parse failures are not caught here and reach the caller as
			// exceptions.
			XmlDocument response = GetUrlXmlResponse(url);
			XmlElement rootElem = response.DocumentElement;
			if (CheckStatusError(rootElem))
			{
				// profile_image_url
				XmlNode node = rootElem.SelectSingleNode("profile_image_url");
				// Missing or empty elements leave the profile's earlier values in place, so a
				// partial reply never blanks a field.
				if (node != null && node.InnerText.Length > 0)
				{
					profile.ProfilePictureUrl = node.InnerText;
				}
												
				// update name
				node = rootElem.SelectSingleNode("name");
				if (node != null && node.InnerText.Length > 0)
				{
					profile.Name = node.InnerText;
				}

				// update username
				node = rootElem.SelectSingleNode("screen_name");
				if (node != null && node.InnerText.Length > 0)
				{
					profile.Username = node.InnerText;
				}

				return true;
			}

			return false;
		}

        public bool GetAccessToken(string oauthToken)
        {
            // build url
			string url = string.Format(GetAccessTokenUrl, 
				oauthToken);

			XmlDocument response = GetUrlXmlResponse(url);
			XmlElement rootElem = response.DocumentElement;
			if (CheckStatusError(rootElem))
			{
                // The parameter is reused to hold the token from the reply. The profile changes
                // only when both token and secret come back non-empty; otherwise the method
                // returns false and the old pair stays.
                oauthToken = null;
                string oauthTokenSecret = null;

                XmlNode node = rootElem.SelectSingleNode("oauth_token");
                if (node != null && node.InnerText.Length > 0)
                {
                    oauthToken = node.InnerText;
                }
                node = rootElem.SelectSingleNode("oauth_token_secret");
				if (node != null && node.InnerText.Length > 0)
				{
                    oauthTokenSecret = node.InnerText;
				}
                if (oauthToken != null && oauthToken.Length > 0 && oauthTokenSecret != null && oauthTokenSecret.Length > 0)
                {
                    profile.OAuthToken.Token = oauthToken;
                    profile.OAuthToken.TokenSecret = oauthTokenSecret;
					return true;
                }                
			}

			return false;
        }

		public bool SendTweet(string tweetText)
		{			
		    // tweetText must be url encoded
			tweetText = System.Web.HttpUtility.UrlEncode(tweetText);

			// build url
			string url = string.Format(SendTweetUrl,
				profile.OAuthToken.Token,
                profile.OAuthToken.TokenSecret,
				tweetText);

			XmlDocument response = GetUrlXmlResponse(url);
			XmlElement rootElem = response.DocumentElement;
			return CheckStatusError(rootElem);			
		}

		private XmlDocument GetUrlXmlResponse(string url)
		{
			Stream stream = null;
			try
			{
				// The request is built from the application's internet settings with the default
				// timeout, and GetResponse throws on HTTP failures.
				WebRequest request = ConnectionUtils.CreateHttpWebRequest(Plugin.Instance.Application.SystemPreferences.InternetSettings, url, defaultTimeout);
				using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
				{
					stream = response.GetResponseStream();

					// Convert to a stream we can use ...
					MemoryStream mem = new MemoryStream();
					// The body is copied in 256-byte chunks until Read returns 0, so the whole
					// reply is buffered before parsing.
					byte[] buf = new byte[256];
					int count = stream.Read(buf, 0, buf.Length);
					while (count > 0)
					{
						mem.Write(buf, 0, count);                    
						count = stream.Read(buf, 0, buf.Length);
					}
					stream.Close();
					// The buffer must be rewound after writing, or Load would start at the end and
					// see no content.
					mem.Position = 0;

					// load as xml
					XmlDocument responseXml = new XmlDocument();
					// A null resolver stops the parser from fetching external DTDs or entities
					// that the reply refers to.
					responseXml.XmlResolver = null;
					responseXml.Load(mem);
					return responseXml;
				}
			}
			finally
			{
				// This closes the stream when an exception occurs before the explicit Close;
				// closing a stream twice does no harm.
				if (stream != null)
					stream.Close();
			}      
		}

		/// <summary>
		/// Returns true only for status "OK", and false for any other value besides "ERROR" and
		/// "LOGIN_ERROR", which throw.
		/// </summary>
		private bool CheckStatusError(XmlElement responseRootElement)
		{
			XmlNode statusNode = responseRootElement.SelectSingleNode("status");
			if (statusNode != null)
			{
				string status = statusNode.InnerText;
				if (status == "ERROR")
				{					
					XmlNode errorNode = responseRootElement.SelectSingleNode("message");					
					// An ERROR reply without a message element falls back to a generic localized
					// text.
					string errorMsg = ResourceLookup.TwitterService_ErrorAProblemOccurred;
					if (errorNode != null)
						errorMsg = errorNode.InnerText;

					throw new Exception(errorMsg);
				}
				else if (status == "LOGIN_ERROR")
				{					
					throw new Exception(ResourceLookup.TwitterService_ErrorLoginProblem);
				}
				else
				{
					return (status == "OK");
				}
			}
			else
			{
				// A reply with no status element is treated as malformed and throws rather than
				// returning false.
				throw new Exception(ResourceLookup.TwitterService_ErrorNullStatus);
			}

		}
    }
}
