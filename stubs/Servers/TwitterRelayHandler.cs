// Stand-in for the vendor's Twitter relay that the Twitter plug-in calls, and for the Twitter
// sign-in page it leads to. Accounts, tokens and tweets are kept in memory.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml;

namespace DravoVanSoftware.Stubs.Servers
{
    /// <summary>
    /// Under /twitter/:
    /// sign-in.php (GET: the sign-in form; POST screen_name, name: signs the account in, issues a
    /// one-use request token and redirects to signed-in.php?oauth_token=...; "deny" redirects with
    /// denied=...), signed-in.php (the page the sign-in ends on),
    /// get-access-token.php?token= (exchanges a request token for an access token and secret),
    /// get-profile-info.php?token=&amp;token_secret= (the account the token belongs to),
    /// send-tweet.php?token=&amp;token_secret=&amp;text= (stores the tweet),
    /// revoke.php?token= (the account withdraws the token, as in its app settings),
    /// tweets[?screen_name=] (GET: every stored tweet as XML).
    /// The relay's answers are XML: a root with status OK, ERROR (with message) or LOGIN_ERROR.
    /// </summary>
    public class TwitterRelayHandler : IHandler
    {
        public const int MaxTweetLength = 140;
        private static readonly Regex ScreenNamePattern = new Regex("^[A-Za-z0-9_]{1,15}$");

        private class Grant
        {
            public string Secret;
            public string ScreenName;
        }

        private class Tweet
        {
            public long Id;
            public string ScreenName;
            public string Text;
            public DateTime Time;
        }

        private readonly object sync = new object();
        private readonly Dictionary<string, string> accountNames = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, string> requestTokens = new Dictionary<string, string>();
        private readonly Dictionary<string, Grant> accessTokens = new Dictionary<string, Grant>();
        private readonly List<Tweet> tweets = new List<Tweet>();
        private long nextTweetId = 1;

        public string Prefix
        {
            get { return "/twitter/"; }
        }

        public void Handle(HttpListenerContext context)
        {
            string call = context.Request.Url.AbsolutePath.Substring(Prefix.Length);
            NameValueCollection query = HttpUtility.ParseQueryString(context.Request.Url.Query);
            lock (sync)
            {
                switch (call)
                {
                    case "sign-in.php":
                        if (context.Request.HttpMethod == "POST")
                            SignIn(context, HttpUtility.ParseQueryString(Program.ReadBody(context)));
                        else
                            Program.Reply(context, 200, "text/html", SignInPage(""));
                        break;
                    case "signed-in.php":
                        Program.Reply(context, 200, "text/html", Page(query["oauth_token"] != null ? "You are signed in. You can close this window." : "The sign-in was cancelled."));
                        break;
                    case "get-access-token.php":
                        Program.Reply(context, 200, "text/xml", GetAccessToken(query["token"]));
                        break;
                    case "get-profile-info.php":
                        Program.Reply(context, 200, "text/xml", GetProfileInfo(query["token"], query["token_secret"]));
                        break;
                    case "send-tweet.php":
                        Program.Reply(context, 200, "text/xml", SendTweet(query["token"], query["token_secret"], query["text"]));
                        break;
                    case "revoke.php":
                        Program.Reply(context, 200, "text/xml", accessTokens.Remove(query["token"] ?? "") ? Answer("OK") : Error("No such token."));
                        break;
                    case "tweets":
                        Program.Reply(context, 200, "text/xml", ListTweets(query["screen_name"]));
                        break;
                    default:
                        Program.Reply(context, 404, "text/plain", "No Twitter relay call " + call);
                        break;
                }
            }
        }

        #region Sign-in
        /// <summary>
        /// This sign-in form asks for no password: any screen name of 1 to 15 letters, digits or
        /// underscores is signed in, and an account is created on first use under that name, or
        /// under the name field if one is given. Twitter's own sign-in page instead requires the
        /// account's password or an existing session. A non-empty name field also renames an
        /// existing account, which Twitter's sign-in page does not offer.
        /// </summary>
        private void SignIn(HttpListenerContext context, NameValueCollection form)
        {
            string signedIn = "http://" + context.Request.Url.Authority + Prefix + "signed-in.php";
            if (form["deny"] != null)
            {
                Redirect(context, signedIn + "?denied=1");
                return;
            }
            string screenName = (form["screen_name"] ?? "").Trim();
            if (!ScreenNamePattern.IsMatch(screenName))
            {
                Program.Reply(context, 200, "text/html", SignInPage("A screen name is 1 to 15 letters, digits or underscores."));
                return;
            }
            string name = (form["name"] ?? "").Trim();
            if (name.Length > 0 || !accountNames.ContainsKey(screenName))
                accountNames[screenName] = name.Length > 0 ? name : screenName;
            string requestToken = NewToken();
            requestTokens.Add(requestToken, screenName);
            Redirect(context, signedIn + "?oauth_token=" + requestToken + "&oauth_verifier=" + NewToken());
        }

        private static void Redirect(HttpListenerContext context, string url)
        {
            context.Response.Redirect(url);
            context.Response.Close();
        }

        private static string SignInPage(string message)
        {
            return Page("<h1>Sign in to Twitter</h1><p>The Twitter plug-in asks to use your account.</p>"
                + (message.Length > 0 ? "<p style=\"color:red\">" + HttpUtility.HtmlEncode(message) + "</p>" : "")
                + "<form method=\"post\" action=\"sign-in.php\">"
                + "<p>Screen name: <input name=\"screen_name\"/></p><p>Name: <input name=\"name\"/></p>"
                + "<p><input type=\"submit\" name=\"allow\" value=\"Authorize app\"/> <input type=\"submit\" name=\"deny\" value=\"Cancel\"/></p></form>");
        }

        private static string Page(string body)
        {
            return "<html><head><title>Twitter</title></head><body>" + body + "</body></html>";
        }
        #endregion

        #region Relay calls
        private string GetAccessToken(string requestToken)
        {
            string screenName;
            if (requestToken == null || !requestTokens.TryGetValue(requestToken, out screenName))
                return Answer("LOGIN_ERROR");
            requestTokens.Remove(requestToken);
            Grant grant = new Grant();
            grant.Secret = NewToken();
            grant.ScreenName = screenName;
            string accessToken = NewToken();
            accessTokens.Add(accessToken, grant);
            return Answer("OK", "oauth_token", accessToken, "oauth_token_secret", grant.Secret);
        }

        private string GetProfileInfo(string token, string secret)
        {
            Grant grant = Authorize(token, secret);
            if (grant == null)
                return Error("Invalid or expired token.");
            return Answer("OK", "name", accountNames[grant.ScreenName], "screen_name", grant.ScreenName);
        }

        /// <summary>
        /// Takes a tweet of 1 to 140 characters that is not the account's last tweet again.
        /// </summary>
        private string SendTweet(string token, string secret, string text)
        {
            Grant grant = Authorize(token, secret);
            if (grant == null)
                return Error("Invalid or expired token.");
            text = (text ?? "").Trim();
            if (text.Length == 0)
                return Error("Missing status text.");
            if (text.Length > MaxTweetLength)
                return Error("Status is over " + MaxTweetLength + " characters.");
            Tweet last = tweets.FindLast(delegate(Tweet t) { return t.ScreenName == grant.ScreenName; });
            if (last != null && last.Text == text)
                return Error("Status is a duplicate.");
            Tweet tweet = new Tweet();
            tweet.Id = nextTweetId++;
            tweet.ScreenName = grant.ScreenName;
            tweet.Text = text;
            tweet.Time = DateTime.UtcNow;
            tweets.Add(tweet);
            return Answer("OK", "id", tweet.Id.ToString());
        }

        private Grant Authorize(string token, string secret)
        {
            Grant grant;
            if (token == null || !accessTokens.TryGetValue(token, out grant) || grant.Secret != secret)
                return null;
            return grant;
        }

        private string ListTweets(string screenName)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("tweets");
            doc.AppendChild(root);
            foreach (Tweet tweet in tweets)
            {
                if (screenName != null && !string.Equals(screenName, tweet.ScreenName, StringComparison.OrdinalIgnoreCase))
                    continue;
                XmlElement element = doc.CreateElement("tweet");
                element.SetAttribute("id", tweet.Id.ToString());
                element.SetAttribute("screen_name", tweet.ScreenName);
                element.SetAttribute("time", XmlConvert.ToString(tweet.Time, XmlDateTimeSerializationMode.Utc));
                element.InnerText = tweet.Text;
                root.AppendChild(element);
            }
            return doc.OuterXml;
        }
        #endregion

        private static string Error(string message)
        {
            return Answer("ERROR", "message", message);
        }

        /// <summary>
        /// A relay answer: the status, then name/value pairs as elements.
        /// </summary>
        private static string Answer(string status, params string[] fields)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("root");
            doc.AppendChild(root);
            root.AppendChild(doc.CreateElement("status")).InnerText = status;
            for (int i = 0; i + 1 < fields.Length; i += 2)
                root.AppendChild(doc.CreateElement(fields[i])).InnerText = fields[i + 1];
            return doc.OuterXml;
        }

        private static string NewToken()
        {
            byte[] bytes = new byte[16];
            using (RandomNumberGenerator random = RandomNumberGenerator.Create())
                random.GetBytes(bytes);
            return BitConverter.ToString(bytes).Replace("-", "").ToLowerInvariant();
        }
    }
}
