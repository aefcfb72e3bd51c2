// Stand-in for the online sync service that the OnlineSyncPlugin talks to: accounts, linked logbooks, activities and gear, in memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DravoVanSoftware.Stubs.Servers
{
    /// <summary>
    /// Serves /sync/. Accounts come from SyncAccounts.txt ("e-mail|password|full name" lines) or
    /// POST /sync/accounts; sign-in (POST user/login) hands out a session token that every data
    /// request carries as the "session" cookie (401 without it). Each account keeps its linked
    /// logbooks (POST logbook), its activities (fitnessActivities) and gear (gear, gear/{id}/photo)
    /// as posted, stamped with created/changed times; lists are paged, sorted by last change and
    /// report the deletions made after modifiedAfter. The licence check (GET license/{id}) always
    /// refuses, and so sign-up, which needs a licence with sync, always fails. GET /sync/ lists what
    /// is stored.
    /// </summary>
    public class SyncHandler : IHandler
    {
        public const string AccountsFile = "SyncAccounts.txt";

        public class Account
        {
            public string Email;
            public string Password;
            public string FullName;
            public string Privacy = "private";
            public bool ReadOnly;
            public Dictionary<string, DateTime> Logbooks = new Dictionary<string, DateTime>();
            public List<Item> Activities = new List<Item>();
            public List<Item> Gear = new List<Item>();
            public List<Deletion> DeletedActivities = new List<Deletion>();
            public List<Deletion> DeletedGear = new List<Deletion>();
        }

        /// <summary>
        /// One stored activity or gear item: its JSON as posted, with the service's times.
        /// </summary>
        public class Item
        {
            public long Id;
            public JObject Data;
            public DateTime Created;
            public DateTime Changed;
            public byte[] Photo;
        }

        public class Deletion
        {
            public long Id;
            public DateTime Time;
        }

        private List<Account> accounts = new List<Account>();
        private Dictionary<string, Account> sessions = new Dictionary<string, Account>();
        private long nextId = 1;
        private DateTime lastStamp = DateTime.MinValue;

        public SyncHandler()
        {
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, AccountsFile);
            if (File.Exists(file))
            {
                foreach (string line in File.ReadAllLines(file))
                {
                    string[] parts = line.Split('|');
                    if (parts.Length >= 3 && !line.StartsWith("#"))
                        AddAccount(parts[0].Trim(), parts[1].Trim(), parts[2].Trim());
                }
            }
        }

        public string Prefix
        {
            get { return "/sync/"; }
        }

        /// <summary>
        /// Opens an account (as the service's own administration would).
        /// </summary>
        public Account AddAccount(string email, string password, string fullName)
        {
            lock (this)
            {
                Account account = new Account();
                account.Email = email;
                account.Password = password;
                account.FullName = fullName;
                accounts.Add(account);
                return account;
            }
        }

        public Account FindAccount(string email)
        {
            lock (this)
            {
                return accounts.Find(delegate(Account a) { return string.Equals(a.Email, email, StringComparison.OrdinalIgnoreCase); });
            }
        }

        public void Handle(HttpListenerContext context)
        {
            lock (this)
            {
                string path = context.Request.Url.AbsolutePath.Substring(Prefix.Length).TrimEnd('/');
                string[] parts = path.Length > 0 ? path.Split('/') : new string[0];
                string method = context.Request.HttpMethod;
                string baseUrl = context.Request.Url.GetLeftPart(UriPartial.Authority) + Prefix;

                if (parts.Length == 0 && method == "GET")
                {
                    Json(context, 200, Listing());
                    return;
                }
                switch (parts[0])
                {
                    case "system":
                        Json(context, 200, new JObject(new JProperty("status", "ok")));
                        return;
                    case "license":
                        // No licence includes sync here.
                        Json(context, 200, new JObject(new JProperty("sync", false)));
                        return;
                    case "user":
                        if (parts.Length == 2 && parts[1] == "login" && method == "POST")
                            Login(context, ReadJson(context));
                        else if (parts.Length == 2 && parts[1] == "signup" && method == "POST")
                            Signup(context, ReadJson(context));
                        else
                            NotFound(context);
                        return;
                    case "accounts":
                        if (method == "POST")
                        {
                            JObject post = ReadJson(context);
                            Account account = AddAccount((string)post["email"], (string)post["password"], (string)post["full_name"] ?? "");
                            account.ReadOnly = post["read_only"] != null && (bool)post["read_only"];
                            Json(context, 200, new JObject(new JProperty("status", "ok")));
                        }
                        else
                            NotFound(context);
                        return;
                    case "files":
                        Photo(context, parts.Length == 2 ? parts[1] : "");
                        return;
                }

                Account user = SignedIn(context);
                if (user == null)
                {
                    Error(context, 401, "Not signed in");
                    return;
                }
                switch (parts[0])
                {
                    case "logbook":
                        if (method == "POST") RegisterLogbook(context, user, ReadJson(context));
                        else NotFound(context);
                        return;
                    case "fitnessActivities":
                        Items(context, user, user.Activities, user.DeletedActivities, parts, baseUrl + "fitnessActivities/", false);
                        return;
                    case "gear":
                        if (parts.Length == 3 && parts[2] == "photo" && method == "POST")
                            SetPhoto(context, user, parts[1], baseUrl);
                        else
                            Items(context, user, user.Gear, user.DeletedGear, parts, baseUrl + "gear/", true);
                        return;
                }
                NotFound(context);
            }
        }

        #region Accounts
        private void Login(HttpListenerContext context, JObject post)
        {
            Account account = FindAccount((string)post["email"]);
            if (account == null || account.Password != (string)post["password"])
            {
                Error(context, 401, "Incorrect e-mail or password");
                return;
            }
            string token = Guid.NewGuid().ToString("N");
            sessions[token] = account;
            JObject reply = new JObject();
            reply["token"] = token;
            reply["username"] = account.Email;
            reply["full_name"] = account.FullName;
            reply["privacy"] = account.Privacy;
            reply["read_only"] = account.ReadOnly;
            Json(context, 200, reply);
        }

        private void Signup(HttpListenerContext context, JObject post)
        {
            string code = FindAccount((string)post["email"]) != null ? "email_exists" : "invalid_license";
            Json(context, 200, new JObject(new JProperty("status", "error"), new JProperty("code", code)));
        }

        private Account SignedIn(HttpListenerContext context)
        {
            Cookie cookie = context.Request.Cookies["session"];
            Account account;
            if (cookie != null && sessions.TryGetValue(cookie.Value, out account))
                return account;
            return null;
        }

        /// <summary>
        /// A logbook is linked to one account; linking it again to that account is fine.
        /// </summary>
        private void RegisterLogbook(HttpListenerContext context, Account user, JObject post)
        {
            string id = (string)post["logbook_id"];
            if (id == null || id.Length == 0)
            {
                Json(context, 200, new JObject(new JProperty("status", "error"), new JProperty("message", "No logbook id")));
                return;
            }
            foreach (Account other in accounts)
            {
                if (other != user && other.Logbooks.ContainsKey(id))
                {
                    Json(context, 200, new JObject(new JProperty("status", "exists"), new JProperty("link_time", Stamp(other.Logbooks[id]))));
                    return;
                }
            }
            if (!user.Logbooks.ContainsKey(id))
                user.Logbooks.Add(id, Now());
            Json(context, 200, new JObject(new JProperty("status", "ok")));
        }
        #endregion

        #region Activities and gear
        /// <summary>
        /// The list (GET), one item (GET id), create (POST), update (PUT id) and delete (DELETE id)
        /// of activities or gear.
        /// </summary>
        private void Items(HttpListenerContext context, Account user, List<Item> items, List<Deletion> deleted, string[] parts, string itemsUrl, bool gear)
        {
            string method = context.Request.HttpMethod;
            if (parts.Length == 1 && method == "GET")
            {
                List(context, items, deleted, itemsUrl, gear);
                return;
            }
            if (parts.Length == 1 && method == "POST")
            {
                JObject data = ReadJson(context);
                string error = Complete(data, gear);
                if (error != null)
                {
                    Error(context, 400, error);
                    return;
                }
                Item item = new Item();
                item.Id = nextId++;
                item.Data = data;
                item.Created = Now();
                item.Changed = item.Created;
                items.Add(item);
                if (gear)
                    Json(context, 201, new JObject(new JProperty("uri", itemsUrl + item.Id)));
                else
                    Json(context, 201, new JObject(new JProperty("uris", new JArray(itemsUrl + item.Id))));
                return;
            }

            long id;
            Item found = null;
            if (parts.Length == 2 && long.TryParse(parts[1], out id))
                found = items.Find(delegate(Item i) { return i.Id == id; });
            else
                id = 0;
            if (method == "DELETE" && parts.Length == 2)
            {
                // Deleting what is already gone is not an error.
                if (found != null)
                {
                    items.Remove(found);
                    Deletion deletion = new Deletion();
                    deletion.Id = found.Id;
                    deletion.Time = Now();
                    deleted.Add(deletion);
                }
                Json(context, 200, new JObject(new JProperty("status", "ok")));
                return;
            }
            if (found == null)
            {
                NotFound(context);
                return;
            }
            if (method == "GET")
            {
                JObject data = (JObject)found.Data.DeepClone();
                if (found.Photo != null)
                    data["photo_url"] = context.Request.Url.GetLeftPart(UriPartial.Authority) + Prefix + "files/gear-" + found.Id + ".png";
                Json(context, 200, data);
            }
            else if (method == "PUT")
            {
                JObject data = ReadJson(context);
                string error = Complete(data, gear);
                if (error != null)
                {
                    Error(context, 400, error);
                    return;
                }
                // The guid is sent on create only; it stays with the item.
                if (found.Data["guid"] != null && data["guid"] == null)
                    data["guid"] = found.Data["guid"];
                found.Data = data;
                found.Changed = Now();
                Json(context, 200, new JObject(new JProperty("status", "ok")));
            }
            else
            {
                NotFound(context);
            }
        }

        /// <summary>
        /// Checks a posted item and fills in what every activity has (zero distance and time, sport
        /// "Other", UTC); null when it can be stored, else why not.
        /// </summary>
        private static string Complete(JObject data, bool gear)
        {
            if (gear)
                return null;
            if (data["start_time"] == null)
                return "start_time is required";
            if (data["timezone"] == null) data["timezone"] = 0;
            if (data["total_distance"] == null) data["total_distance"] = 0;
            if (data["duration"] == null) data["duration"] = 0;
            if (data["type"] == null) data["type"] = "Other";
            return null;
        }

        /// <summary>
        /// Items changed after modifiedAfter, oldest change first, one page of pageSize; size is the
        /// count of all of them. deleted lists the items deleted after modifiedAfter.
        /// </summary>
        private void List(HttpListenerContext context, List<Item> items, List<Deletion> deleted, string itemsUrl, bool gear)
        {
            int pageSize = ParseInt(context.Request.QueryString["pageSize"], 25);
            int page = ParseInt(context.Request.QueryString["page"], 0);
            DateTime after = DateTime.MinValue;
            string modifiedAfter = context.Request.QueryString["modifiedAfter"];
            if (modifiedAfter != null && modifiedAfter.Length > 0)
                after = DateTime.Parse(modifiedAfter, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);

            List<Item> changed = items.FindAll(delegate(Item i) { return i.Changed > after; });
            changed.Sort(delegate(Item a, Item b) { int c = a.Changed.CompareTo(b.Changed); return c != 0 ? c : a.Id.CompareTo(b.Id); });

            JArray list = new JArray();
            for (int i = page * pageSize; i < changed.Count && i < (page + 1) * pageSize; i++)
            {
                Item item = changed[i];
                JObject entry = new JObject();
                if (gear)
                {
                    entry["name"] = ((string)item.Data["brand"] + " " + (string)item.Data["model"]).Trim();
                    if (item.Data["guid"] != null) entry["guid"] = item.Data["guid"];
                }
                else
                {
                    entry["start_time"] = item.Data["start_time"];
                    entry["type"] = item.Data["type"];
                    entry["name"] = item.Data["name"] ?? "";
                }
                entry["created"] = Stamp(item.Created);
                entry["changed"] = Stamp(item.Changed);
                entry["uri"] = itemsUrl + item.Id;
                list.Add(entry);
            }
            JArray gone = new JArray();
            foreach (Deletion deletion in deleted)
            {
                if (deletion.Time > after)
                    gone.Add(itemsUrl + deletion.Id);
            }
            Json(context, 200, new JObject(new JProperty("size", changed.Count), new JProperty("items", list), new JProperty("deleted", gone)));
        }

        /// <summary>
        /// Takes the file part of a multipart body as the gear's photo; an empty body leaves the
        /// photo as it is.
        /// </summary>
        private void SetPhoto(HttpListenerContext context, Account user, string idText, string baseUrl)
        {
            long id;
            Item item = long.TryParse(idText, out id) ? user.Gear.Find(delegate(Item i) { return i.Id == id; }) : null;
            if (item == null)
            {
                NotFound(context);
                return;
            }
            MemoryStream body = new MemoryStream();
            context.Request.InputStream.CopyTo(body);
            byte[] data = body.ToArray();
            string contentType = context.Request.ContentType ?? "";
            int at = contentType.IndexOf("boundary=");
            if (data.Length > 0 && at >= 0)
            {
                byte[] boundary = Encoding.ASCII.GetBytes("\r\n--" + contentType.Substring(at + 9).Trim('"'));
                int start = IndexOf(data, Encoding.ASCII.GetBytes("\r\n\r\n"), 0);
                int end = start < 0 ? -1 : IndexOf(data, boundary, start + 4);
                if (end < 0)
                {
                    Error(context, 400, "Malformed multipart body");
                    return;
                }
                item.Photo = new byte[end - start - 4];
                Array.Copy(data, start + 4, item.Photo, 0, item.Photo.Length);
                item.Changed = Now();
            }
            Json(context, 200, new JObject(new JProperty("status", "ok"), new JProperty("photo_url", item.Photo != null ? baseUrl + "files/gear-" + item.Id + ".png" : "")));
        }

        private void Photo(HttpListenerContext context, string name)
        {
            foreach (Account account in accounts)
            {
                foreach (Item item in account.Gear)
                {
                    if (item.Photo != null && name == "gear-" + item.Id + ".png")
                    {
                        context.Response.StatusCode = 200;
                        context.Response.ContentType = "image/png";
                        context.Response.ContentLength64 = item.Photo.Length;
                        context.Response.OutputStream.Write(item.Photo, 0, item.Photo.Length);
                        context.Response.OutputStream.Close();
                        return;
                    }
                }
            }
            NotFound(context);
        }

        private static int IndexOf(byte[] data, byte[] pattern, int from)
        {
            for (int i = from; i <= data.Length - pattern.Length; i++)
            {
                int j = 0;
                while (j < pattern.Length && data[i + j] == pattern[j])
                    j++;
                if (j == pattern.Length)
                    return i;
            }
            return -1;
        }
        #endregion

        #region Listing
        private JObject Listing()
        {
            JArray list = new JArray();
            foreach (Account account in accounts)
            {
                JObject entry = new JObject();
                entry["email"] = account.Email;
                entry["full_name"] = account.FullName;
                entry["read_only"] = account.ReadOnly;
                entry["logbooks"] = new JArray(account.Logbooks.Keys);
                entry["activities"] = Summaries(account.Activities);
                entry["gear"] = Summaries(account.Gear);
                JArray gone = new JArray();
                foreach (Deletion deletion in account.DeletedActivities) gone.Add(deletion.Id);
                entry["deleted_activities"] = gone;
                gone = new JArray();
                foreach (Deletion deletion in account.DeletedGear) gone.Add(deletion.Id);
                entry["deleted_gear"] = gone;
                list.Add(entry);
            }
            return new JObject(new JProperty("accounts", list));
        }

        private static JArray Summaries(List<Item> items)
        {
            JArray list = new JArray();
            foreach (Item item in items)
            {
                JObject entry = (JObject)item.Data.DeepClone();
                entry.Remove("location");
                entry.Remove("elevation");
                entry.Remove("distance");
                entry.Remove("heartrate");
                entry.Remove("cadence");
                entry.Remove("power");
                entry["id"] = item.Id;
                entry["created"] = Stamp(item.Created);
                entry["changed"] = Stamp(item.Changed);
                entry["has_photo"] = item.Photo != null;
                list.Add(entry);
            }
            return list;
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Now, made later than the last stamp handed out, so a change always gets a newer time
        /// than the item's creation.
        /// </summary>
        private DateTime Now()
        {
            DateTime now = DateTime.UtcNow;
            if (now <= lastStamp)
                now = lastStamp.AddMilliseconds(1);
            lastStamp = now;
            return now;
        }

        private static string Stamp(DateTime time)
        {
            return time.ToString("yyyy-MM-ddTHH:mm:ss.fffffffZ", CultureInfo.InvariantCulture);
        }

        private static int ParseInt(string text, int otherwise)
        {
            int value;
            return int.TryParse(text, out value) ? value : otherwise;
        }

        /// <summary>
        /// The body as JSON, with dates kept as the text that was sent.
        /// </summary>
        private static JObject ReadJson(HttpListenerContext context)
        {
            string body = Program.ReadBody(context);
            JsonTextReader reader = new JsonTextReader(new StringReader(body.Length > 0 ? body : "{}"));
            reader.DateParseHandling = DateParseHandling.None;
            return JObject.Load(reader);
        }

        private static void Json(HttpListenerContext context, int status, JObject body)
        {
            Program.Reply(context, status, "application/json", body.ToString(Formatting.None));
        }

        private static void Error(HttpListenerContext context, int status, string message)
        {
            Json(context, status, new JObject(new JProperty("status", "error"), new JProperty("message", message)));
        }

        private static void NotFound(HttpListenerContext context)
        {
            Error(context, 404, "No such item: " + context.Request.Url.AbsolutePath);
        }
        #endregion
    }
}
