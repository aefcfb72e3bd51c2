/*
 * Stores per-item plugin data as one extension text string on an IExtensionData item, keyed by the
 * plugin's Id. Load splits that text into key=value pairs and passes them to the virtual
 * SetValues, which subclasses extend. Save rebuilds the text through the virtual GetValueText and
 * writes it on the main window's thread. The base constructor does not call Load, while
 * EquipmentSyncInfo does and also carries a photo value.
 */
using System;
using System.Collections.Generic;
using DravoVanSoftware.Common.Visuals.Fitness;
using DravoVanSoftware.Common.Data.Fitness;
using System.Diagnostics;
using System.Windows.Forms;
using System.Xml;

namespace DravoVanSoftware.SportTracks.OnlineSyncPlugin
{
	/// <summary>
	/// Used to load and hold the Sync extension data for any item
	/// </summary>
	class ItemSyncInfo
	{
		#region Member
		protected IExtensionData item;
		protected long remoteId;
		/// <summary>
		/// Raw pairs from the last Load; each Load replaces the whole dictionary.
		/// </summary>
		protected IDictionary<string, string> values = new Dictionary<string, string>();
		protected DateTime? syncDate = null;
		#endregion

		#region Constructor
		public ItemSyncInfo(IExtensionData item)
		{
			this.item = item;
		}
		#endregion

		#region Methods
		/// <summary>
		/// Load the raw extension data fromm the item
		/// </summary>
		public void Load()
		{
			values = new Dictionary<string, string>();

			try
			{
				string text = item.GetExtensionText(Plugin.Instance.Id);
				if (text != null && text.Length > 0)
				{
					// Example: "id=42|photo=a=b|junk|id=7" gives id "42" and photo "a". A piece
					// without '=' is skipped, only the text between the first and second '=' is
					// kept, and the first occurrence of a key wins.
					string[] raw_values = text.Split(new char[] { '|' });
					foreach (string raw_value in raw_values)
					{
						string[] segments = raw_value.Split(new char[] { '=' });
						if (segments.Length >= 2)
							if (!values.ContainsKey(segments[0]))
								values.Add(segments[0], segments[1]);
					}
				}
			}
			catch (Exception exception) { Trace.WriteLine(exception.ToString()); }

			// SetValues runs even after a read failure, using the pairs parsed so far. It sits
			// outside the try, so a malformed id or sync value throws out of Load.
			SetValues(values);
		}

		/// <summary>
		/// Save the information into the extension data for the item
		/// </summary>
		public void Save()
		{
			IApplication application = Plugin.Instance.Application;
			// The write happens only while the main window is alive and is skipped silently
			// otherwise; Invoke blocks until the UI thread has run it.
			if (!application.MainWindow.IsDisposed && !application.MainWindow.Disposing)
			{
				application.MainWindow.Invoke(new MethodInvoker(delegate
				{ item.SetExtensionText(Plugin.Instance.Id, GetValueText()); }));
			}
		}
		#endregion

		#region Virtual Methods
		/// <summary>
		/// Load the raw values into the structured data
		/// </summary>
		/// <param name="values"></param>
		protected virtual void SetValues(IDictionary<string, string> values)
		{
			foreach (KeyValuePair<string, string> pair in values)
			{
				switch (pair.Key)
				{
					// Both "nid" and "id" set remoteId; if both appear, the one enumerated last
					// wins.
					case "nid":
					case "id":
						if (pair.Value.Length > 0)
							remoteId = XmlConvert.ToInt64(pair.Value);
						break;
					case "sync":
						if (pair.Value.Length > 0)
							syncDate = XmlConvert.ToDateTime(pair.Value, XmlDateTimeSerializationMode.Utc);
						break;
				}
			}
		}

		/// <summary>
		/// Convert the sttructured data back into raw values
		/// </summary>
		/// <returns></returns>
		protected virtual string GetValueText()
		{
			// The id is always written, as 0 if it was never set. Keys other than id and sync are
			// not written back, so "nid=5" is saved as "id=5".
			string text = String.Format("id={0}", remoteId);
			if (syncDate.HasValue) text += "|sync=" + XmlConvert.ToString(syncDate.Value, XmlDateTimeSerializationMode.Utc);
			return text;
		}


		#endregion

		#region Properties
		public long RemoteId
		{
			get { return remoteId; }
			set { remoteId = value; }
		}

		public DateTime? SyncDate
		{
			get { return syncDate; }
			set { syncDate = value; }
		}
		#endregion Properties
	}

	class EquipmentSyncInfo : ItemSyncInfo
	{
		public EquipmentSyncInfo(IEquipmentItem item)
			: base(item)
		{
			// Loading in the constructor makes RemoteId, SyncDate and PhotoUrl usable as soon as
			// the object exists.
			Load();
		}

		protected override void SetValues(IDictionary<string, string> values)
		{
			base.SetValues(values);

			// The photo value is kept as stored, including an empty string.
			foreach (KeyValuePair<string, string> pair in values)
				if (pair.Key == "photo") photoUrl = pair.Value;
		}

		public string PhotoUrl
		{
			get { return photoUrl; }
			set { photoUrl = value; }
		}

		protected override string GetValueText()
		{
			string text = base.GetValueText();
			// A null or empty photo is omitted from the saved text.
			if (photoUrl != null && photoUrl.Length > 0)
				text += "|photo=" + photoUrl;
			return text;
		}

		private string photoUrl;
	}
}
