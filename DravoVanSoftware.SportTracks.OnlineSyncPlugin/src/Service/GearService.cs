/*
 * Talks to the remote gear endpoint under baseUrl. It lists gear one page at a time, fetches,
 * creates, updates and deletes single items, and uploads an item's photo. JSON replies are parsed
 * into GearInfo, GetGearListResult and GearData. Outgoing bodies wrap an IEquipmentItem in
 * GearPostData, and its attached GearPostDataSerializer writes the JSON. A numeric remote id is
 * always taken from the last path segment of a uri. CreateGear posts the item first and then
 * uploads its photo using the id built from the uri the server returned.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;
using System.Drawing.Imaging;
using System.Diagnostics;

using DravoVanSoftware.Common.Data;
using DravoVanSoftware.Common.Data.Fitness;
using DravoVanSoftware.Common.Data.Measurement;
using DravoVanSoftware.Common.Visuals;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


namespace DravoVanSoftware.SportTracks.OnlineSyncPlugin.Service
{
	class GearService : RemoteService
	{
		/// <summary>
		/// One summary entry from a gear list page. Only "guid" is optional and defaults to empty.
		/// If name, created, changed or uri is missing, the JObject indexer returns null and the
		/// constructor throws.
		/// </summary>
		public class GearInfo
		{
			public string guid = "";
			public string name;
			public DateTime created;
			public DateTime changed;
			public string uri;
			public long id;

			public GearInfo(JObject info)
			{
				JToken token;

				if ( info.TryGetValue("guid", out token))
					guid = token.ToString();

				name = info["name"].ToString();
				created = (DateTime) info["created"];
				changed = (DateTime) info["changed"];
				uri = info["uri"].ToString();

				// The id is the text after the last '/', so ".../gear/42" gives 42. A uri with no
				// '/' leaves id at 0, and a non-numeric last segment makes XmlConvert throw
				// FormatException.
				int pos = uri.LastIndexOf('/');
				if (pos != -1)
				{
					id = XmlConvert.ToInt64(uri.Substring(pos + 1));
				}
			}
		}

		/// <summary>
		/// Parses one page of the gear listing: the "size" count, the required "items" array, and
		/// an optional "deleted" array of uris.
		/// </summary>
		public class GetGearListResult
		{
			public IList<GearInfo> GearItems = new List<GearInfo>();
			public int TotalGear;
			public IList<string> DeletedGearUris = new List<string>();

			public GetGearListResult(string json)
			{
				JObject obj = JObject.Parse(json);

				// XmlConvert parses the value as an invariant integer and throws on any
				// non-integer text.
				TotalGear = XmlConvert.ToInt32(obj["size"].ToString());
				JArray items = ((JArray)obj["items"]);
				foreach (JToken token in items)
				{
					JObject gearobj = (JObject)token;
					GearItems.Add(new GearService.GearInfo(gearobj));
				}

				JToken deleted;
				// "deleted" is optional and is read only when it is an array; any other token type
				// is ignored.
				if (obj.TryGetValue("deleted", out deleted))
				{
					if (deleted is JArray)
					{
						JArray array = deleted as JArray;
						foreach (JToken token in array)
						{
							DeletedGearUris.Add(token.ToString());
						}
					}
				}
			}
		}

		/// <summary>
		/// Full detail of one gear item. Each field keeps the default shown here when its key is
		/// absent from the response. expectedLife stays NaN when no "expected_life" is sent.
		/// </summary>
		public class GearData
		{
			public string uri;
			public long id;
			public long partOf = 0;
			public string type = "";
			public string brand = "";
			public string model = "";
			public float weight = 0f;
			public Weight.Units weightUnits;
			public DateTime purchaseDate = DateTime.MinValue;
			public string purchaseLocation = "";
			public string purchasePrice = "";
			public string notes = "";
			public bool inUse = true;
			public string useUnits = "DISTANCE";
			public float expectedLife = float.NaN;
			public float priorUse = 0;
			public string photoUrl;
			public IList<long> activities = new List<long>();

			public GearData(string uri, string json)
			{
				// Writes the raw response to the trace listeners before parsing.
				Trace.WriteLine(json);
				this.uri = uri;
				int pos = uri.LastIndexOf('/');
				if (pos != -1)
				{
					id = XmlConvert.ToInt64(uri.Substring(pos + 1));
				}

				JObject obj = JObject.Parse(json);
				JToken token;

				// Each optional key overrides its default. The numeric casts throw if the token
				// cannot be converted.
				if (obj.TryGetValue("part_of", out token))
					partOf = (long)token;
				if (obj.TryGetValue("type", out token))
					type = token.ToString();
				if (obj.TryGetValue("brand", out token))
					brand = token.ToString();
				if (obj.TryGetValue("model", out token))
					model = token.ToString();
				if (obj.TryGetValue("weight", out token))
					weight = (float)token;
				if (obj.TryGetValue("weight_units", out token))
					weightUnits = ToWeight(token.ToString());
				if (obj.TryGetValue("purchase_date", out token))
				{
					// Json.NET may already have parsed the value as a Date, or may hand it over as
					// a string. A failed TryParse leaves MinValue, which is treated as "no date"
					// and is not converted. Any other value is converted to UTC, and one with
					// Unspecified kind is treated as local time.
					if ( token.Type == JTokenType.Date )
						purchaseDate = (DateTime)token;
					else
						DateTime.TryParse(token.ToString(), out purchaseDate);
					if ( purchaseDate != DateTime.MinValue )
						purchaseDate = purchaseDate.ToUniversalTime();
				}
				if (obj.TryGetValue("purchase_location", out token))
					purchaseLocation = token.ToString();
				if (obj.TryGetValue("purchase_price", out token))
					purchasePrice = token.ToString();
				if (obj.TryGetValue("notes", out token))
					notes = token.ToString();
				// Any status other than exactly "ACTIVE" means not in use. A missing status keeps
				// the default of true.
				if (obj.TryGetValue("status", out token))
					inUse = token.ToString() == "ACTIVE";
				if (obj.TryGetValue("use_units", out token))
					useUnits = token.ToString();
				if (obj.TryGetValue("expected_life", out token))
					expectedLife = (float)token;
				if (obj.TryGetValue("prior_use", out token))
					priorUse = (float)token;
				if (obj.TryGetValue("photo_url", out token))
					photoUrl = token.ToString();
				// Activity ids are read only from an array, and each element must cast to long or
				// the constructor throws.
				if (obj.TryGetValue("activities", out token))
				{
					if (token is JArray)
					{
						foreach (JToken t in (JArray)token)
						{
							activities.Add((long)t);
						}
					}
				}
			}
		}

		/// <summary>
		/// serviceUrl is appended to baseUrl. ImagesSubfolder names the folder inside the common
		/// web files folder where cached item images are looked up.
		/// </summary>
		const string serviceUrl = "gear";
		internal const string ImagesSubfolder = "Images";

		/// <summary>
		/// Fetches one page of gear changed after the given time; without a time, a fixed early
		/// cutoff is used, so effectively everything is returned. For page 2 the query becomes
		/// "?pageSize=&lt;FetchSize&gt;&amp;page=2&amp;modifiedAfter=&lt;UTC xsd:dateTime&gt;".
		/// </summary>
		public static GetGearListResult GetGear(LoginCookie cookie, int page, DateTime? modified)
		{
			DateTime modAfter = new DateTime(2010,1,1);
			if (modified.HasValue)
				modAfter = modified.Value;

			string url = baseUrl + serviceUrl;
			url += "?pageSize=" + FetchSize + "&page=" + page + "&modifiedAfter=" + XmlConvert.ToString(modAfter, XmlDateTimeSerializationMode.Utc);

			HttpWebRequest request = CreateJSONRequest(url, "GET", cookie, null);
			string resultData = ReadToEnd(request);
			return new GetGearListResult(resultData);
		}

		/// <summary>
		/// Case-insensitive mapping of the server's unit names. Anything other than gram, kilogram
		/// or ounce, including "pound", becomes Pound.
		/// </summary>
		private static Weight.Units ToWeight(string weight)
		{
			weight = weight.ToLower();
			switch (weight)
			{
				case "gram": return Weight.Units.Gram;
				case "kilogram": return Weight.Units.Kilogram;
				case "ounce": return Weight.Units.Ounce;
				default: return Weight.Units.Pound;
			}
		}

		/// <summary>
		/// The uri must be the item's full uri, as found in GearInfo.uri, because GearData takes
		/// the id from its last segment.
		/// </summary>
		public static GearData GetGearItem(LoginCookie cookie, string uri)
		{
			HttpWebRequest request = CreateJSONRequest(uri, "GET", cookie, null);
			string resultData = ReadToEnd(request);

			return new GearData(uri, resultData);
		}

		/// <summary>
		/// Posts with Create=true so the item's ReferenceId goes out as "guid". If the reply has no
		/// "uri", CreateResult is built from an empty string. The photo request follows straight
		/// away and is sent even when the item has no photo.
		/// </summary>
		public static RemoteService.CreateResult CreateGear(LoginCookie cookie, IEquipmentItem item)
		{
			string url = baseUrl + serviceUrl;
			GearPostData postData = new GearPostData(true, item);
			HttpWebRequest request = CreateJSONRequest(url, "POST", cookie, postData);
			string resultData = ReadToEnd(request);
			string uri = "";
			JObject obj = JObject.Parse(resultData);
			JToken token;
			if (obj.TryGetValue("uri", out token))
				uri = token.ToString();

			CreateResult create = new CreateResult(uri);

			SetPhoto(cookie, create.Id, item);

			return create;
		}

		/// <summary>
		/// Cache path is &lt;CommonWebFilesFolder&gt;/Images/&lt;ReferenceId&gt;.png.
		/// </summary>
		static private string ImageCacheLocation(IWebImage image)
		{
			string pluginConfigBase = Plugin.Instance.Application.Configuration.CommonWebFilesFolder;
			string imageFolder = Path.Combine(pluginConfigBase, ImagesSubfolder);
			return Path.Combine(imageFolder, image.ReferenceId + ".png");
		}

		/// <summary>
		/// Prefers the full photo's Url and falls back to the thumbnail. Null and empty urls both
		/// count as absent, and null is returned when neither photo has one.
		/// </summary>
		static public string PhotoUrl(IEquipmentItem item)
		{
			string url = null;
			if (item != null)
			{
				if (item.Photo != null)
					url = item.Photo.Url;
				if (url == null || url.Length == 0)
				{
					if (item.PhotoThumbnail != null)
						url = item.PhotoThumbnail.Url;
				}
			}
			if (url != null && url.Length > 0)
				return url;
			return null;
		}

		/// <summary>
		/// Tries three sources in turn: the cached PNG, then the photo's Url loaded at up to
		/// 800x800, then the embedded no-picture resource. It returns null only for a null photo or
		/// an empty ReferenceId. Exceptions from the first two sources are swallowed so the next
		/// source is tried.
		/// </summary>
		private static System.Drawing.Image GetImage(DravoVanSoftware.Common.Data.IWebImage photo)
		{
			if (photo == null || photo.ReferenceId.Length == 0)
				return null;

			// check cache
			string cachedImageLocation = ImageCacheLocation(photo);
			if (File.Exists(cachedImageLocation))
			{
				try
				{
					return System.Drawing.Image.FromFile(cachedImageLocation);
				}
				catch (Exception) { } // cache is corrupted, reload
			}

			try
			{
				System.Drawing.Image image = null;
				// A false result from LoadImage also falls through to the default picture.
				if (ImageSelector.LoadImage(photo.Url, new System.Drawing.Size(800, 800), ref image))
					return image;
			}
			catch (Exception) { }

			//default item picture
			System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
			System.IO.Stream s = assembly.GetManifestResourceStream("DravoVanSoftware.SportTracks.OnlineSyncPlugin.Resources.no_picture.png");
			return System.Drawing.Image.FromStream(s);
		}

		/// <summary>
		/// Uploads the item's photo, or its thumbnail when Photo is null, as a single PNG part of a
		/// multipart/form-data POST to gear/&lt;id&gt;/photo.
		/// </summary>
		public static void SetPhoto(LoginCookie cookie, long id, IEquipmentItem item)
		{
			string uri = baseUrl + "gear/" + id + "/photo";
			HttpWebRequest request = CreateJSONRequest(uri, "POST", cookie, null);
			var photo = (item.Photo != null) ? item.Photo : item.PhotoThumbnail;
			var image = GetImage(photo);

			if (image != null)
			{
				MemoryStream ms = new MemoryStream();
				image.Save(ms, ImageFormat.Png);
				byte[] data = ms.ToArray();
				string formFieldName = "files[photo]";
				string filename = "gear-" + item.ReferenceId + ".png";
				string contentType = "image/png";
				string formDataBoundary = CreateFormDataBoundary();

				// The closing delimiter "--<boundary>--" is written after the part and is counted
				// in ContentLength.
				byte[] boundaryBytes = System.Text.Encoding.UTF8.GetBytes("--" + formDataBoundary + "--");
				request.ContentType = "multipart/form-data; boundary=" + formDataBoundary;
				// ContentLength must equal exactly the bytes written below: the part header as
				// sized by ContentHeaderLength, plus the PNG bytes, plus the closing boundary.
				// HttpWebRequest rejects a body whose length differs.
				request.ContentLength = ContentHeaderLength(formDataBoundary, filename, contentType, formFieldName) + data.Length + boundaryBytes.Length;
				Stream requestStream = request.GetRequestStream();
				WriteMultipartFormData(data, requestStream, formDataBoundary, filename, contentType, formFieldName);
				requestStream.Write(boundaryBytes, 0, boundaryBytes.Length);
				requestStream.Close();
			}
			// When no image was found, the POST goes out with no body, and the response is only
			// traced.
			string response = ReadToEnd(request);
			System.Diagnostics.Trace.WriteLine("Photo upload: " + response);
		}

		/// <summary>
		/// Puts with Create=false, so no "guid" is written. Returns true whenever ReadToEnd
		/// returns.
		/// </summary>
		public static bool UpdateGear(LoginCookie cookie, long id, IEquipmentItem item)
		{
			string uri = baseUrl+"gear/"+id;
			GearPostData postData = new GearPostData(false, item);
			var request = CreateJSONRequest(uri, "PUT", cookie, postData);
			ReadToEnd(request);
			return true;
		}

		public static bool DeleteGear(LoginCookie cookie, long id)
		{
			string uri = baseUrl+"gear/"+id;
			HttpWebRequest request = CreateJSONRequest(uri, "DELETE", cookie, null);
			// Reading the response is what completes the DELETE; returns true whenever ReadToEnd
			// returns.
			ReadToEnd(request);	// hack: workaround to ensure the request is completed
			return true;
		}

		/// <summary>
		/// Json.NET converter that writes a GearPostData as the gear JSON body. The keys it writes
		/// are the ones GearData reads back.
		/// </summary>
		public class GearPostDataSerializer : ObjectSerializer
		{
			public override bool CanConvert(Type objectType)
			{
				return typeof(GearPostData).IsAssignableFrom(objectType);
			}

			public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
			{
				GearPostData postData = value as GearPostData;
				IEquipmentItem item = postData.item;

				writer.WriteStartObject();
				if (postData.Create)
				{ // guid is not to be included when updating
					WriteNameStringValue(writer, "guid", item.ReferenceId);
				}

				// A component item sends its parent's remote id as "part_of", and only if the
				// parent has already been synced (RemoteId not 0). Otherwise it sends neither
				// "part_of" nor "type". A top-level item sends "type" instead.
				if (item.PartOf != null)
				{
					EquipmentSyncInfo syncInfo = new EquipmentSyncInfo(item.PartOf);
					if (syncInfo.RemoteId != 0)
					{
						writer.WritePropertyName("part_of");
						writer.WriteValue(syncInfo.RemoteId);
					}
				}
				else
				{
					WriteNameStringValue(writer, "type", item.Type);
				}
				WriteNameStringValue(writer, "brand", item.Brand);
				WriteNameStringValue(writer, "model", item.Model);
				// The weight value is always in kilograms. weight_units carries only the unit the
				// item is shown in.
				WriteNameFloatZeroValue(writer, "weight", item.WeightKilograms);
				Weight.Units units = item.WeightUnits;
				// The server's unit names are those ToWeight reads: gram, kilogram, ounce and
				// pound. Stone is therefore sent as pound.
				if (units == Weight.Units.Stone)
					units = Weight.Units.Pound;
				WriteNameStringValue(writer, "weight_units", units.ToString().ToLower());
				if (item.DatePurchased != DateTime.MinValue)
					WriteNameStringValue(writer, "purchase_date", ToDate(item.DatePurchased.ToLocalTime().Date));
				// Empty strings are left out of the body rather than sent as "".
				if (item.PurchaseLocation.Length > 0)
					WriteNameStringValue(writer, "purchase_location", item.PurchaseLocation);
				if (item.PurchasePrice.Length > 0)
					WriteNameStringValue(writer, "purchase_price", item.PurchasePrice);
				if (item.Notes.Length > 0)
					WriteNameStringValue(writer, "notes", item.Notes);
				string status = item.InUse ? "ACTIVE" : "INACTIVE";
				WriteNameStringValue(writer, "status", status);

				// Only the first non-NaN expected life is sent, tried in the order distance,
				// hours, months. prior_use goes out only with distance. When all three are NaN,
				// neither use_units nor expected_life is written.
				if (!float.IsNaN(item.ExpectedLifeKilometers))
				{
					WriteNameStringValue(writer, "use_units", "DISTANCE");
					WriteNameFloatValue(writer, "expected_life", item.ExpectedLifeKilometers);
					WriteNameFloatZeroValue(writer, "prior_use", item.ExtraKilometersUsed);
				}
				else if (!float.IsNaN(item.ExpectedLifeHours))
				{
					WriteNameStringValue(writer, "use_units", "TIME");
					WriteNameFloatValue(writer, "expected_life", item.ExpectedLifeHours);
				}
				else if (!float.IsNaN(item.ExpectedLifeMonths))
				{
					WriteNameStringValue(writer, "use_units", "AGE");
					WriteNameFloatValue(writer, "expected_life", item.ExpectedLifeMonths);
				}
				// Only activities that already have a remote id are listed. When none have one,
				// the "activities" key is left out.
				IList<long> activitiesList = new List<long>();
				foreach (IActivity activity in item.ActivitiesUsedWith)
				{
					ActivitySyncInfo syncInfo = new ActivitySyncInfo(activity);
					if (syncInfo.RemoteId != 0)
					{
						activitiesList.Add(syncInfo.RemoteId);
					}
				}
				if (activitiesList.Count > 0)
				{
					writer.WritePropertyName("activities");
					writer.WriteStartArray();
					foreach (long id in activitiesList)
					{
						writer.WriteValue(id);
					}
					writer.WriteEndArray();
				}
				writer.WriteEndObject();
			}
		}

		/// <summary>
		/// The attribute makes Json.NET use GearPostDataSerializer whenever a GearPostData is
		/// serialized.
		/// </summary>
		[JsonConverter(typeof(GearPostDataSerializer))]
		public class GearPostData
		{
			public bool Create;
			public IEquipmentItem item;

			public GearPostData(bool create, IEquipmentItem item)
			{
				Create = create;
				this.item = item;
			}
		}
	}
}
