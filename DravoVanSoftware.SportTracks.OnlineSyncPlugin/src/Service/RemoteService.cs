using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Text;
using DravoVanSoftware.Common.Data.Fitness;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DravoVanSoftware.SportTracks.OnlineSyncPlugin.Service
{
	/// <summary>
	/// Client side of the sync service: JSON over HTTP below one base address. It holds the sign-in
	/// calls and the request helpers that the activity, gear and logbook services build on.
	/// </summary>
	class RemoteService
	{
		#region Types

		/// <summary>
		/// The session token the service hands out at sign-in. It is sent with every request and is
		/// never saved.
		/// </summary>
		public class LoginCookie
		{
			private string token;

			public LoginCookie(string token)
			{
				this.token = token;
			}

			public string Token
			{
				get { return token; }
			}
		}

		/// <summary>
		/// The account a sign-in returned.
		/// </summary>
		public class LoginInfo
		{
			private string email = "";
			private string password = "";
			private LoginCookie cookie;
			private bool readOnly;
			private string picture;
			private string fullName = "";
			private string username = "";
			private Privacy defaultPrivacy = Privacy.Default;
			private DateTime dateOfBirth = DateTime.MinValue;
			private AthleteSex sex = AthleteSex.Unknown;

			public string Email
			{
				get { return email; }
				set { email = value; }
			}

			/// <summary>
			/// The password that was signed in with; it is kept (encrypted) to sign in again.
			/// </summary>
			public string Password
			{
				get { return password; }
				set { password = value; }
			}

			public LoginCookie Cookie
			{
				get { return cookie; }
				set { cookie = value; }
			}

			/// <summary>
			/// True when the account may read but not sync, such as after its subscription ended.
			/// </summary>
			public bool ReadOnly
			{
				get { return readOnly; }
				set { readOnly = value; }
			}

			/// <summary>
			/// Address of the profile photo; null for none.
			/// </summary>
			public string Picture
			{
				get { return picture; }
				set { picture = value; }
			}

			/// <summary>
			/// Never null; empty when the account has no full name.
			/// </summary>
			public string FullName
			{
				get { return fullName; }
				set { fullName = value ?? ""; }
			}

			public string Username
			{
				get { return username; }
				set { username = value ?? ""; }
			}

			public Privacy DefaultPrivacy
			{
				get { return defaultPrivacy; }
				set { defaultPrivacy = value; }
			}

			/// <summary>
			/// DateTime.MinValue when not known.
			/// </summary>
			public DateTime DateOfBirth
			{
				get { return dateOfBirth; }
				set { dateOfBirth = value; }
			}

			/// <summary>
			/// AthleteSex.Unknown when not known.
			/// </summary>
			public AthleteSex Sex
			{
				get { return sex; }
				set { sex = value; }
			}
		}

		/// <summary>
		/// The address of an item the service created. Its id is the address's last path segment.
		/// </summary>
		public class CreateResult
		{
			private string uri;
			private long id;

			public CreateResult(string uri)
			{
				this.uri = uri ?? "";
				// ".../fitnessActivities/42" gives 42. An empty or non-numeric end gives 0, which
				// callers take as a failed create.
				int pos = this.uri.LastIndexOf('/');
				long value;
				if (long.TryParse(this.uri.Substring(pos + 1), out value))
					id = value;
			}

			public string Uri
			{
				get { return uri; }
			}

			public long Id
			{
				get { return id; }
			}
		}

		/// <summary>
		/// The account's default sharing. The names after none match ActivityCategorySyncInfo.Sharing,
		/// so both find the same Text_Sharing_ texts.
		/// </summary>
		public enum Privacy
		{
			none,
			Default,
			Private,
			Friends,
			Public,
		}

		/// <summary>
		/// Codes the service answers a sign-up with.
		/// </summary>
		public enum SignupResult
		{
			Ok,
			EmailExists,
			InvalidLicense,
			AccountMaxExceeded,
			Error,
		}

		#endregion

		#region Settings

		/// <summary>
		/// appSettings key of the service's base address.
		/// </summary>
		internal const string BaseUrlSetting = "OnlineSync.BaseUrl";

		/// <summary>
		/// The service's base address, ending with '/'. Read from the host's appSettings; the
		/// default is the local servers stand-in.
		/// </summary>
		internal static string baseUrl = ReadBaseUrl();

		/// <summary>
		/// Number of items asked for per page of a list.
		/// </summary>
		public static int FetchSize = 25;

		/// <summary>
		/// Seconds a request may take.
		/// </summary>
		const int TimeoutSeconds = 30;

		private static string ReadBaseUrl()
		{
			string url = null;
			try
			{
				url = ConfigurationManager.AppSettings[BaseUrlSetting];
			}
			catch (ConfigurationErrorsException)
			{
			}
			if (url == null || url.Length == 0)
				url = "http://127.0.0.1:8089/sync/";
			if (!url.EndsWith("/"))
				url += "/";
			return url;
		}

		/// <summary>
		/// The service's web site (scheme, host and port of the base address). Files it serves,
		/// such as gear photos, have addresses that start with it.
		/// </summary>
		public static string WebsiteUrl
		{
			get { return new Uri(baseUrl).GetLeftPart(UriPartial.Authority) + "/"; }
		}

		#endregion

		#region Account calls

		/// <summary>
		/// Asks the service whether a licence includes sync. Any failure counts as no.
		/// </summary>
		public static bool CanSync(string licenseId)
		{
			try
			{
				HttpWebRequest request = CreateJSONRequest(baseUrl + "license/" + Uri.EscapeDataString(licenseId ?? ""), "GET", null, null);
				JObject result = JObject.Parse(ReadToEnd(request));
				JToken sync;
				return result.TryGetValue("sync", out sync) && sync.Type == JTokenType.Boolean && (bool)sync;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Checks that the service answers; throws with a readable message when it does not.
		/// </summary>
		public static void SystemConnect()
		{
			HttpWebRequest request = CreateJSONRequest(baseUrl + "system", "GET", null, null);
			JObject result = JObject.Parse(ReadToEnd(request));
			JToken status;
			if (!result.TryGetValue("status", out status) || status.ToString() != "ok")
				throw new Exception(ResourceLookup.UI_Text_CouldNotAccessAccount);
		}

		/// <summary>
		/// Signs in. Returns null when the service refuses the e-mail and password; throws on any
		/// other failure.
		/// </summary>
		public static LoginInfo UserLogin(string email, string password)
		{
			JObject post = new JObject();
			post["email"] = email;
			post["password"] = password;
			HttpWebRequest request = CreateJSONRequest(baseUrl + "user/login", "POST", null, post);
			JObject result;
			try
			{
				result = JObject.Parse(ReadToEnd(request));
			}
			catch (RemoteException e)
			{
				if (e.StatusCode == HttpStatusCode.Unauthorized || e.StatusCode == HttpStatusCode.Forbidden)
					return null;
				throw;
			}

			LoginInfo info = new LoginInfo();
			info.Email = email;
			info.Password = password;
			info.Cookie = new LoginCookie(result["token"].ToString());
			JToken token;
			if (result.TryGetValue("read_only", out token) && token.Type == JTokenType.Boolean)
				info.ReadOnly = (bool)token;
			if (result.TryGetValue("picture", out token) && token.Type == JTokenType.String)
				info.Picture = token.ToString();
			if (result.TryGetValue("full_name", out token))
				info.FullName = token.ToString();
			if (result.TryGetValue("username", out token))
				info.Username = token.ToString();
			if (result.TryGetValue("privacy", out token))
				info.DefaultPrivacy = ToPrivacy(token.ToString());
			if (result.TryGetValue("birth_date", out token) && token.Type != JTokenType.Null)
				info.DateOfBirth = ((DateTime)token).Date;
			if (result.TryGetValue("sex", out token))
			{
				switch (token.ToString().ToLowerInvariant())
				{
					case "male": info.Sex = AthleteSex.Male; break;
					case "female": info.Sex = AthleteSex.Female; break;
				}
			}
			return info;
		}

		/// <summary>
		/// Opens an account. The licence id goes with it, since the service only opens accounts
		/// for licences that include sync.
		/// </summary>
		public static SignupResult UserSignup(string email, string fullName, string password, string licenseId)
		{
			JObject post = new JObject();
			post["email"] = email;
			post["full_name"] = fullName;
			post["password"] = password;
			post["license"] = licenseId;
			HttpWebRequest request = CreateJSONRequest(baseUrl + "user/signup", "POST", null, post);
			JObject result = JObject.Parse(ReadToEnd(request));
			JToken status, code;
			if (result.TryGetValue("status", out status) && status.ToString() == "ok")
				return SignupResult.Ok;
			string text = result.TryGetValue("code", out code) ? code.ToString() : "";
			switch (text)
			{
				case "email_exists": return SignupResult.EmailExists;
				case "invalid_license": return SignupResult.InvalidLicense;
				case "account_max": return SignupResult.AccountMaxExceeded;
			}
			return SignupResult.Error;
		}

		/// <summary>
		/// The service's privacy name ("friends", ...) as Privacy; unknown names give none.
		/// </summary>
		private static Privacy ToPrivacy(string text)
		{
			switch (text.ToLowerInvariant())
			{
				case "default": return Privacy.Default;
				case "private": return Privacy.Private;
				case "friends": return Privacy.Friends;
				case "public": return Privacy.Public;
			}
			return Privacy.none;
		}

		#endregion

		#region Request helpers

		/// <summary>
		/// A failed request: the service's status and its message (the "message" of a JSON reply,
		/// else the HTTP error).
		/// </summary>
		public class RemoteException : Exception
		{
			private HttpStatusCode statusCode;

			public RemoteException(HttpStatusCode statusCode, string message, Exception inner)
				: base(message, inner)
			{
				this.statusCode = statusCode;
			}

			public HttpStatusCode StatusCode
			{
				get { return statusCode; }
			}
		}

		/// <summary>
		/// A request to url with the session cookie. With postData, the data is written as JSON
		/// (Json.NET, so [JsonConverter] classes write themselves). Without, the body is left to the
		/// caller, who may set its own content type and write it.
		/// </summary>
		protected static HttpWebRequest CreateJSONRequest(string url, string method, LoginCookie cookie, object postData)
		{
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
			request.Method = method;
			request.Timeout = TimeoutSeconds * 1000;
			request.Accept = "application/json";
			request.KeepAlive = false;
			if (cookie != null)
				request.Headers[HttpRequestHeader.Cookie] = "session=" + cookie.Token;
			if (postData != null)
			{
				byte[] body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(postData));
				request.ContentType = "application/json";
				request.ContentLength = body.Length;
				using (Stream stream = request.GetRequestStream())
				{
					stream.Write(body, 0, body.Length);
				}
			}
			return request;
		}

		/// <summary>
		/// Sends the request and returns the reply's text. A failed request throws RemoteException
		/// with a message fit to show.
		/// </summary>
		protected static string ReadToEnd(HttpWebRequest request)
		{
			// A POST or PUT whose body nobody wrote is sent empty.
			if (request.Method != "GET" && request.Method != "DELETE" && request.ContentLength < 0)
				request.ContentLength = 0;
			try
			{
				using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
				using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
				{
					return reader.ReadToEnd();
				}
			}
			catch (WebException e)
			{
				HttpWebResponse response = e.Response as HttpWebResponse;
				if (response == null)
					throw new RemoteException(0, e.Message, e);
				string message = e.Message;
				try
				{
					using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
					{
						JToken text;
						if (JObject.Parse(reader.ReadToEnd()).TryGetValue("message", out text))
							message = text.ToString();
					}
				}
				catch (Exception)
				{
				}
				finally
				{
					response.Close();
				}
				throw new RemoteException(response.StatusCode, message, e);
			}
		}

		/// <summary>
		/// A boundary for a multipart body that no PNG data will contain.
		/// </summary>
		protected static string CreateFormDataBoundary()
		{
			return "----------" + Guid.NewGuid().ToString("N");
		}

		/// <summary>
		/// The bytes WriteMultipartFormData writes besides the data: the part's header before it and
		/// the line break after it.
		/// </summary>
		protected static long ContentHeaderLength(string boundary, string filename, string contentType, string formFieldName)
		{
			return Encoding.UTF8.GetByteCount(PartHeader(boundary, filename, contentType, formFieldName)) + 2;
		}

		/// <summary>
		/// Writes one file part of a multipart/form-data body: header, data and a line break. The
		/// caller writes the closing "--boundary--".
		/// </summary>
		protected static void WriteMultipartFormData(byte[] data, Stream stream, string boundary, string filename, string contentType, string formFieldName)
		{
			byte[] header = Encoding.UTF8.GetBytes(PartHeader(boundary, filename, contentType, formFieldName));
			stream.Write(header, 0, header.Length);
			stream.Write(data, 0, data.Length);
			stream.Write(new byte[] { 13, 10 }, 0, 2);
		}

		private static string PartHeader(string boundary, string filename, string contentType, string formFieldName)
		{
			return "--" + boundary + "\r\n"
				+ "Content-Disposition: form-data; name=\"" + formFieldName + "\"; filename=\"" + filename + "\"\r\n"
				+ "Content-Type: " + contentType + "\r\n\r\n";
		}

		#endregion
	}
}
