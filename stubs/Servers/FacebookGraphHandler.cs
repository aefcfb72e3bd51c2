// Stand-in for Facebook: the Graph calls the Facebook plug-in makes (an account by id or "me", posting to and reading a feed) and a plain
// log-in page in place of Facebook's web log-in, which issues the access tokens the Graph calls accept.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Net;
using System.Text;
using System.Web;

namespace DravoVanSoftware.Stubs.Servers
{
    /// <summary>
    /// Serves /facebook/:
    ///   GET  dialog/oauth?redirect_uri=...   the log-in page (a name is enough); its POST creates or
    ///        finds the account, issues a token and redirects to redirect_uri#access_token=...;
    ///        Cancel redirects with error=access_denied.
    ///   GET  {id|me}?access_token=T           the account {"id","name"}; any valid token may read it.
    ///   POST {id|me}/feed (access_token, message, ...) stores a post on the token's own feed and
    ///        answers {"id":"{user}_{n}"}.
    ///   GET  {id|me}/feed?access_token=T      {"data":[...]} the posts, newest first.
    /// Errors answer {"error":{"message","type","code"}}, as the Graph does. All state is in memory.
    /// </summary>
    public class FacebookGraphHandler : IHandler
    {
        private class Account
        {
            public string Id;
            public string Name;
            public List<Post> Feed = new List<Post>();
        }

        private class Post
        {
            public string Id;
            public string Message;
            public DateTime Created;
        }

        private readonly object sync = new object();
        private readonly Dictionary<string, Account> accountsById = new Dictionary<string, Account>();
        private readonly Dictionary<string, Account> accountsByName = new Dictionary<string, Account>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, Account> accountsByToken = new Dictionary<string, Account>();
        private int nextId = 100001;
        private int nextPost = 1;

        public string Prefix
        {
            get { return "/facebook/"; }
        }

        public void Handle(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath.Substring(Prefix.Length).Trim('/');
            bool post = context.Request.HttpMethod == "POST";
            NameValueCollection values = post ? HttpUtility.ParseQueryString(Program.ReadBody(context)) : new NameValueCollection();
            values.Add(context.Request.QueryString);
            string[] parts = path.Split('/');
            lock (sync)
            {
                if (path == "dialog/oauth")
                {
                    LogIn(context, post, values);
                    return;
                }
                Account caller;
                if (!accountsByToken.TryGetValue(values["access_token"] ?? "", out caller))
                {
                    Error(context, 400, "Invalid OAuth access token.", 190);
                    return;
                }
                Account account = parts[0] == "me" ? caller : null;
                if (account == null && !accountsById.TryGetValue(parts[0], out account))
                {
                    Error(context, 404, "(#803) Some of the aliases you requested do not exist: " + parts[0], 803);
                }
                else if (parts.Length == 1 && !post)
                {
                    Program.Reply(context, 200, "application/json", "{\"id\":" + Quote(account.Id) + ",\"name\":" + Quote(account.Name) + "}");
                }
                else if (parts.Length == 2 && parts[1] == "feed")
                {
                    Feed(context, post, values, caller, account);
                }
                else
                {
                    Error(context, 400, "Unsupported " + context.Request.HttpMethod + " request.", 100);
                }
            }
        }

        private void Feed(HttpListenerContext context, bool post, NameValueCollection values, Account caller, Account account)
        {
            if (post)
            {
                if (account != caller)
                {
                    Error(context, 403, "(#200) The user hasn't authorized the application to perform this action", 200);
                    return;
                }
                string message = (values["message"] ?? "").Trim();
                // link only lets a post with no message pass this check. It is not stored with the
                // post, whereas Facebook keeps a posted link as part of the post and returns it
                // when the feed is read.
                if (message.Length == 0 && String.IsNullOrEmpty(values["link"]))
                {
                    Error(context, 400, "(#100) Missing message or attachment", 100);
                    return;
                }
                Post item = new Post();
                item.Id = account.Id + "_" + nextPost++;
                item.Message = message;
                item.Created = DateTime.UtcNow;
                account.Feed.Insert(0, item);
                Console.WriteLine("Facebook: " + account.Name + " posted " + item.Id + ": " + message);
                Program.Reply(context, 200, "application/json", "{\"id\":" + Quote(item.Id) + "}");
                return;
            }
            StringBuilder data = new StringBuilder();
            foreach (Post item in account.Feed)
            {
                data.Append(data.Length > 0 ? "," : "").Append("{\"id\":").Append(Quote(item.Id)).Append(",\"message\":").Append(Quote(item.Message))
                    .Append(",\"created_time\":").Append(Quote(item.Created.ToString("yyyy-MM-dd'T'HH:mm:ss+0000", CultureInfo.InvariantCulture)))
                    .Append(",\"from\":{\"id\":").Append(Quote(account.Id)).Append(",\"name\":").Append(Quote(account.Name)).Append("}}");
            }
            Program.Reply(context, 200, "application/json", "{\"data\":[" + data + "]}");
        }

        /// <summary>
        /// The log-in page, and its answer: a redirect carrying a new token for the named account.
        /// </summary>
        private void LogIn(HttpListenerContext context, bool post, NameValueCollection values)
        {
            string redirect = values["redirect_uri"] ?? "";
            // Only the form of redirect_uri is checked here, and client_id is never read.
            // Facebook's log-in dialog requires a client_id and accepts only a redirect address
            // registered for that app.
            if (!Uri.IsWellFormedUriString(redirect, UriKind.Absolute))
            {
                Error(context, 400, "Invalid redirect_uri: " + redirect, 191);
                return;
            }
            string name = (values["name"] ?? "").Trim();
            if (post && values["cancel"] != null)
            {
                Redirect(context, redirect + "?error_reason=user_denied&error=access_denied&error_description=Permissions+error");
            }
            else if (post && name.Length > 0)
            {
                Account account;
                if (!accountsByName.TryGetValue(name, out account))
                {
                    account = new Account();
                    account.Id = (nextId++).ToString(CultureInfo.InvariantCulture);
                    account.Name = name;
                    accountsById[account.Id] = account;
                    accountsByName[name] = account;
                }
                string token = Guid.NewGuid().ToString("N");
                accountsByToken[token] = account;
                Console.WriteLine("Facebook: " + name + " (" + account.Id + ") logged in, token " + token);
                // expires_in is only passed on in the redirect. The token stays valid in
                // accountsByToken until the process ends, whereas Facebook rejects an access token
                // once it has expired.
                Redirect(context, redirect + "#access_token=" + token + "&expires_in=5183999");
            }
            else
            {
                string encoded = HttpUtility.HtmlAttributeEncode(redirect);
                Program.Reply(context, 200, "text/html", "<html><head><title>Log in</title></head><body><h2>Log in to Facebook</h2>"
                    + (post ? "<p>Enter your name.</p>" : "")
                    + "<form method=\"post\"><input type=\"hidden\" name=\"redirect_uri\" value=\"" + encoded + "\"/>"
                    + "<p>Name <input name=\"name\"/></p><input type=\"submit\" value=\"Log In\"/> <input type=\"submit\" name=\"cancel\" value=\"Cancel\"/>"
                    + "</form></body></html>");
            }
        }

        private static void Redirect(HttpListenerContext context, string location)
        {
            context.Response.RedirectLocation = location;
            Program.Reply(context, 302, "text/plain", location);
        }

        private static void Error(HttpListenerContext context, int status, string message, int code)
        {
            Program.Reply(context, status, "application/json", "{\"error\":{\"message\":" + Quote(message) + ",\"type\":\"OAuthException\",\"code\":" + code + "}}");
        }

        private static string Quote(string text)
        {
            StringBuilder quoted = new StringBuilder("\"");
            foreach (char c in text)
            {
                if (c == '"' || c == '\\')
                    quoted.Append('\\').Append(c);
                else if (c < ' ')
                    quoted.AppendFormat(CultureInfo.InvariantCulture, "\\u{0:x4}", (int)c);
                else
                    quoted.Append(c);
            }
            return quoted.Append('"').ToString();
        }
    }
}
