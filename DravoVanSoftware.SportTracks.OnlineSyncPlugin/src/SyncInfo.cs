/*
 * Keeps one logbook's sync state for the plugin: login details, profile name and photo, default
 * privacy, the last sync and warning dates, UI progress text, and sets of remote ids for
 * activities and equipment deleted locally. The state is stored as a small XML document in the
 * logbook's extension data under the plugin's id. The public constructor first reloads any stored
 * state and then overlays fresh login info, while Load rebuilds only from stored data and returns
 * null when there is none. Nothing is written back until Save is called, and the deleted-id sets
 * are guarded by locking on the instance.
 */
using System;
using System.Collections.Generic;
using System.Text;
using DravoVanSoftware.Common.Data.Fitness;
using static DravoVanSoftware.SportTracks.OnlineSyncPlugin.Service.RemoteService;
using System.Xml;
using System.Diagnostics;

namespace DravoVanSoftware.SportTracks.OnlineSyncPlugin
{
    class SyncInfo
    {
        /// <summary>
        /// Save always stamps this value, so a state loaded with an older version is written back
        /// as the current one.
        /// </summary>
        private static int CURRENT_VERSION = 2;

        #region XML Tag Names

        /// <summary>
        /// Attribute and element names of the stored XML; renaming any of them makes previously
        /// saved state unreadable for that field.
        /// </summary>
        private class xmlTags
        {
            public static string rootElement = "sync";
            public static string email = "email";
            public static string pw = "pw";
            public static string photo = "photo";
            public static string name = "name";
            public static string privacy = "privacy";
            public static string syncDate = "syncDate";
            public static string gearSyncDate = "gearSyncDate";
            public static string expireDate = "expireDate";
            public static string pushDate = "pushDate";
            public static string errorText = "errorText";
            public static string signedIn = "signedIn";
            public static string version = "version";
            public static string deletedActivities = "deletedActivities";
            public static string activity = "activity";
            public static string deletedGear = "deletedGear";
            public static string gear = "gear";

            public static string id = "id";
        }

        #endregion

        /// <summary>
        /// Logbook whose extension data both LoadData reads from and Save writes to.
        /// </summary>
        private ILogbook logbook;

        /// <summary>
        /// Starts at the current version and is overwritten only when a stored version attribute
        /// parses; the loaded value is passed to Synchronizer.Instance.LoadedVersion.
        /// </summary>
        private int version = CURRENT_VERSION;
        private string email = "";
        private string password = "";
        /// <summary>
        /// Never written by Save, so an instance built by Load has no cookie until login info
        /// supplies one.
        /// </summary>
        private LoginCookie loginCookie;
        private bool readOnly;

        private string profilePhotoUrl;
        private string displayName = "";
        private Privacy defaultPrivacy;

        private DateTime? lastSyncDate = null;
        private DateTime? lastGearSyncDate = null;
        private DateTime? lastExpiredWarnDate = null;

        private string taskText = "";
        /// <summary>
        /// NaN until a caller sets a progress value; neither this nor taskText is persisted.
        /// </summary>
        private float progress = float.NaN;
        private string errorText = "";

        /// <summary>
        /// Starts true, but LoadData sets it false when the stored attribute is missing.
        /// </summary>
        private bool signedIn = true;
        /// <summary>
        /// Used as a set of remote activity ids; the bool value is always true and only the keys
        /// matter.
        /// </summary>
        private IDictionary<long, bool> removedActivities = new Dictionary<long, bool>();
        // Gear
        private IDictionary<long, bool> removedEquipment = new Dictionary<long, bool>();

        /// <summary>
        /// Restores any saved state first, so fields the login info leaves unset (photo, display
        /// name) keep their stored values.
        /// </summary>
        public SyncInfo(ILogbook logbook, LoginInfo loginInfo)
        {
            this.logbook = logbook;
            byte[] data = logbook.GetExtensionData(Plugin.Instance.Id);
            if (data != null && data.Length > 0)
            {
                LoadData(data);
            }

            // Captured before the overlay so a change of account can be detected below.
            string oldemail = email;

            email = loginInfo.Email;
            password = loginInfo.Password;
            loginCookie = loginInfo.Cookie;
            readOnly = loginInfo.ReadOnly;

            if (loginInfo.Picture != null)
            {
                profilePhotoUrl = loginInfo.Picture;
            }

            // Prefers a non-empty full name, falls back to the username, and otherwise keeps the
            // loaded name.
            if (loginInfo.FullName != null && loginInfo.FullName.Length > 0)
            {
                displayName = loginInfo.FullName;
            }
            else if (loginInfo.Username != null)
            {
                displayName = loginInfo.Username;
            }

            defaultPrivacy = loginInfo.DefaultPrivacy;

            // Check if user changed logins
            if (email != oldemail)
            {
                // A different account invalidates the sync history, so the dates are cleared and
                // the next sync starts from scratch; the deleted-id sets are left intact.
                lastSyncDate = null;
                lastGearSyncDate = null;
                lastExpiredWarnDate = null;
                // Allow user to manage deleted activities/equipment
            }

            // Overrides whatever LoadData read, because this constructor is only given fresh login
            // info.
            signedIn = true;
            // Reports the version that was on disk, or CURRENT_VERSION when nothing was stored or
            // it failed to parse.
            Synchronizer.Instance.LoadedVersion = version;
         }

        /// <summary>
        /// Returns null for a null logbook or empty extension data, so callers must handle the
        /// never-synced case.
        /// </summary>
        public static SyncInfo Load(ILogbook logbook)
        {
            if (logbook == null)
            {
                return null;
            }

            byte[] data = logbook.GetExtensionData(Plugin.Instance.Id);
            if (data == null || data.Length == 0)
            {
                // Not enough data to load a sync info
                return null;
            }

            // Loads a saved sync info
            return new SyncInfo(logbook, data);
        }

        public int Version
        {
            get { return version; }
        }

        public string Email
        {
            get { return email; }
        }

        public string Password
        {
            get { return password; }
        }

        public LoginCookie LoginCookie
        {
            get { return loginCookie; }
        }

        public bool ReadOnlyAccess
        {
            get { return readOnly; }
        }

        public string ProfilePhotoUrl
        {
            get { return profilePhotoUrl; }
        }

        public string DisplayName
        {
            get { return displayName; }
        }

        public Privacy DefaultPrivacy
        {
            get { return defaultPrivacy; }
        }

        public DateTime? LastSyncDate
        {
            get { return lastSyncDate; }
            set { lastSyncDate = value; }
        }

        public DateTime? LastGearSyncDate
        {
            get { return lastGearSyncDate; }
            set { lastGearSyncDate = value; }
        }

        public DateTime? LastSubscriptionExpiredWarningDate
        {
            get { return lastExpiredWarnDate; }
            set { lastExpiredWarnDate = value; }
        }

        /// <summary>
        /// Just a little convenience function for the UI - picks a string that represents the last sync date
        /// </summary>
        /// <returns>the date and time of the last sync, or text to let the user know they've never synced</returns>
        public string LastSyncDateText
        {
            // Example: with no sync date, the resource text for "never" is returned; otherwise the
            // stored date is converted to local time and formatted as short date, " - ", short
            // time, using the current culture.
            get
            {
                if (!lastSyncDate.HasValue)
                {
                    return ResourceLookup.UI_Text_LastSyncNever;
                }

                DateTime dt = lastSyncDate.Value.ToLocalTime();
                return dt.ToShortDateString() + " - " + dt.ToShortTimeString();
            }
        }

        public string TaskText
        {
            get { return taskText; }
            set { taskText = value; }
        }

        public float Progress
        {
            get { return progress; }
            set { progress = value; }
        }

        public string ErrorText
        {
            get { return errorText; }
            set { errorText = value; }
        }

        public bool SignedIn
        {
            get { return signedIn; }
            set { signedIn = value; }
        }

        /// <summary>
        /// Clears saved login token, sets signed in = false
        /// </summary>
        public void Logout()
        {
            // Only the cookie and the flag are cleared; email, password, dates and deleted ids
            // remain and are still written by a later Save.
            loginCookie = null;
            signedIn = false;
            // Don't clear deleted activities info
        }

        /// <summary>
        /// Each activity is wrapped in ActivitySyncInfo to read its remote id; ids of 0 are skipped
        /// and duplicates are ignored.
        /// </summary>
        public void AddDeleted(IList<IActivity> activities)
        {
            lock (this)
            {
                // Add the activities if not already there
                foreach (IActivity activity in activities)
                {
                    ActivitySyncInfo info = new ActivitySyncInfo(activity);
                    if (info.RemoteId != 0 && !removedActivities.ContainsKey(info.RemoteId))
                    {
                        removedActivities.Add(info.RemoteId, true);
                    }
                }
            }
        }

        /// <summary>
        /// An id of 0 returns at once, before taking the lock; an id not in the set is ignored.
        /// </summary>
        public void RemoveDeletedActivity(long nid)
        {
            if (nid == 0)
            {
                return;
            }

            lock (this)
            {
                if (removedActivities.ContainsKey(nid))
                {
                    removedActivities.Remove(nid);
                }
            }
        }

        /// <summary>
        /// Returns a copy taken under the lock, so the caller can iterate it while other threads
        /// add or remove ids.
        /// </summary>
        public IList<long> GetDeletedActivitiesList()
        {
            IList<long> list = new List<long>();
            lock (this)
            {
                foreach (long nid in removedActivities.Keys)
                {
                    list.Add(nid);
                }
            }

            return list;
        }

        // Gear
        public void AddDeleted(IList<IEquipmentItem> items)
        {
            // Equipment counterpart of the activity overload: ids come from EquipmentSyncInfo, and
            // ids of 0 or already present are skipped.
            lock (this)
            {
                // Add the equipments if not already there
                foreach (IEquipmentItem item in items)
                {
                    EquipmentSyncInfo info = new EquipmentSyncInfo(item);
                    if (info.RemoteId != 0 && !removedEquipment.ContainsKey(info.RemoteId))
                    {
                        removedEquipment.Add(info.RemoteId, true);
                    }
                }
            }
        }

        /// <summary>
        /// Zero is ignored, and removing an id that is not present has no effect.
        /// </summary>
        public void RemoveDeletedEquipment(long id)
        {
            if (id == 0)
            {
                return;
            }

            lock (this)
            {
                if (removedEquipment.ContainsKey(id))
                {
                    removedEquipment.Remove(id);
                }
            }
        }

        /// <summary>
        /// Snapshot copy of the deleted equipment ids, built under the lock.
        /// </summary>
        public IList<long> GetDeletedEquipmentList()
        {
            IList<long> list = new List<long>();
            lock (this)
            {
                foreach (long id in removedEquipment.Keys)
                {
                    list.Add(id);
                }
            }

            return list;
        }

        /// <summary>
        /// Builds the XML as attributes on a single root element, with child lists only for
        /// non-empty deleted sets, and stores it as UTF-8 bytes in the logbook.
        /// </summary>
        public void Save()
        {
            XmlDocument doc = new XmlDocument();
            XmlDeclaration xmldecl = doc.CreateXmlDeclaration("1.0", "utf-8", null);
            // DocumentElement is still null here, so the declaration becomes the first node and
            // the root appended later follows it.
            doc.InsertBefore(xmldecl, doc.DocumentElement);

            XmlElement e = doc.CreateElement(xmlTags.rootElement);
            // The stored version is always the current one, not the value read by LoadData.
            e.SetAttribute(xmlTags.version, CURRENT_VERSION.ToString());

            if (email != null && email.Length > 0)
            {
                e.SetAttribute(xmlTags.email, email);
            }

            if (password != null && password.Length > 0)
            {
                // Empty passwords are not written at all; non-empty ones are stored only in their
                // PasswordCrypto.Encrypt form.
                e.SetAttribute(xmlTags.pw, PasswordCrypto.Encrypt(password));
            }

            if (profilePhotoUrl != null && profilePhotoUrl.Length > 0)
            {
                e.SetAttribute(xmlTags.photo, profilePhotoUrl);
            }

            if (displayName != null && displayName.Length > 0)
            {
                e.SetAttribute(xmlTags.name, displayName);
            }

            // Written unconditionally as the enum name, so LoadData always finds a value for files
            // written by this method.
            e.SetAttribute(xmlTags.privacy, defaultPrivacy.ToString());

            if (lastSyncDate.HasValue)
            {
                // Local serialization mode matches the mode LoadData uses when reading the value
                // back.
                e.SetAttribute(xmlTags.syncDate, XmlConvert.ToString(lastSyncDate.Value, XmlDateTimeSerializationMode.Local));
            }

            if (lastGearSyncDate.HasValue)
            {
                e.SetAttribute(xmlTags.gearSyncDate, XmlConvert.ToString(lastGearSyncDate.Value, XmlDateTimeSerializationMode.Local));
            }

            if (lastExpiredWarnDate.HasValue)
            {
                e.SetAttribute(xmlTags.expireDate, XmlConvert.ToString(lastExpiredWarnDate.Value, XmlDateTimeSerializationMode.Local));
            }

            if (errorText != null && errorText.Length > 0)
            {
                e.SetAttribute(xmlTags.errorText, errorText);
            }

            // Written even when false, so a reload distinguishes a signed-out state from a missing
            // attribute.
            e.SetAttribute(xmlTags.signedIn, XmlConvert.ToString(signedIn));

            // Produces a deletedActivities element holding one activity element with an id
            // attribute per stored id.
            if (removedActivities.Count > 0)
            {
                XmlElement actlist = doc.CreateElement(xmlTags.deletedActivities);
                e.AppendChild(actlist);

                foreach (long nid in removedActivities.Keys)
                {
                    XmlElement item = doc.CreateElement(xmlTags.activity);
                    actlist.AppendChild(item);
                    item.SetAttribute(xmlTags.id, nid.ToString());
                }
            }

            if (removedEquipment.Count > 0)
            {
                XmlElement gearlist = doc.CreateElement(xmlTags.deletedGear);
                e.AppendChild(gearlist);

                foreach (long id in removedEquipment.Keys)
                {
                    XmlElement item = doc.CreateElement(xmlTags.gear);
                    gearlist.AppendChild(item);
                    item.SetAttribute(xmlTags.id, id.ToString());
                }
            }

            // The root is attached only after all attributes and children are set; it becomes the
            // document's only element.
            doc.AppendChild(e);

            // OuterXml includes the declaration, which names utf-8, matching the encoding used
            // here and in LoadData.
            byte[] data = UTF8Encoding.UTF8.GetBytes(doc.OuterXml);
            logbook.SetExtensionData(Plugin.Instance.Id, data);
#pragma warning disable 219
            // Reassigning the athlete name to itself is there to raise the logbook's DataChanged
            // notification, so the new extension data is treated as a change.
            logbook.Athlete.Name = logbook.Athlete.Name; // Force DataChanged
#pragma warning restore 219
        }

        /// <summary>
        /// Used only by Load; no login info is applied, so the cookie stays null and readOnly stays
        /// false.
        /// </summary>
        private SyncInfo(ILogbook logbook, byte[] data)
        {
            this.logbook = logbook;
            LoadData(data);
            Synchronizer.Instance.LoadedVersion = version;
        }

        /// <summary>
        /// Any exception is traced and swallowed, leaving fields assigned before the failure with
        /// their new values and the rest at their previous ones.
        /// </summary>
        private void LoadData(byte[] data)
        {
            try
            {
                string t;

                XmlDocument doc = new XmlDocument();
                // Disables external resolution while parsing, so loading never fetches external
                // entities or DTDs.
                doc.XmlResolver = null;
                doc.LoadXml(UTF8Encoding.UTF8.GetString(data));

                XmlElement e = doc.DocumentElement;
                // Parsed first; a missing or non-numeric version throws, and then no other field
                // is loaded.
                version = XmlConvert.ToInt32(e.GetAttribute(xmlTags.version));
                email = e.GetAttribute(xmlTags.email);
                // A missing pw attribute yields an empty string, which is still passed to Decrypt.
                password = PasswordCrypto.Decrypt(e.GetAttribute(xmlTags.pw));
                profilePhotoUrl = e.GetAttribute(xmlTags.photo);
                displayName = e.GetAttribute(xmlTags.name);
                defaultPrivacy = XmlUtils.ReadEnumAttrib(e, xmlTags.privacy, Privacy.Default);

                // Dates are reset before parsing so a missing attribute leaves null instead of a
                // value from an earlier load.
                lastSyncDate = null;
                lastGearSyncDate = null;
                lastExpiredWarnDate = null;

                t = e.GetAttribute(xmlTags.syncDate);
                if (t.Length > 0)
                {
                    try
                    {
                        // A malformed date is swallowed by the empty catch, leaving this date null
                        // while the rest of the load continues.
                        lastSyncDate = XmlConvert.ToDateTime(t, XmlDateTimeSerializationMode.Local);
                    }
                    catch
                    {
                    }
                }

                t = e.GetAttribute(xmlTags.gearSyncDate);
                if (t.Length > 0)
                {
                    try
                    {
                        lastGearSyncDate = XmlConvert.ToDateTime(t, XmlDateTimeSerializationMode.Local);
                    }
                    catch
                    {
                    }
                }

                t = e.GetAttribute(xmlTags.expireDate);
                if (t.Length > 0)
                {
                    try
                    {
                        lastExpiredWarnDate = XmlConvert.ToDateTime(t, XmlDateTimeSerializationMode.Local);
                    }
                    catch
                    {
                    }
                }

                errorText = e.GetAttribute(xmlTags.errorText);

                t = e.GetAttribute(xmlTags.signedIn);
                // A missing attribute counts as signed out; a non-boolean value throws and stops
                // the remaining load.
                signedIn = (t.Length > 0) ? XmlConvert.ToBoolean(t) : false;

                removedActivities.Clear();

                // Relative path from the root: deletedActivities/activity, one element per stored
                // id.
                XmlNodeList rmv = e.SelectNodes(xmlTags.deletedActivities + "/" + xmlTags.activity);
                foreach (XmlElement item in rmv)
                {
                    // Each id must parse as Int64; duplicate ids in the XML are collapsed by the
                    // ContainsKey check.
                    long nid = XmlConvert.ToInt64(item.GetAttribute(xmlTags.id));
                    if (!removedActivities.ContainsKey(nid))
                    {
                        removedActivities.Add(nid, true);
                    }
                }

                // Gear
                rmv = e.SelectNodes(xmlTags.deletedGear + "/" + xmlTags.gear);
                // Cleared only after the query succeeds, so if the activity loop throws earlier
                // the old equipment set is kept.
                removedEquipment.Clear();
                foreach (XmlElement item in rmv)
                {
                    long id = XmlConvert.ToInt64(item.GetAttribute(xmlTags.id));
                    if (!removedEquipment.ContainsKey(id))
                    {
                        removedEquipment.Add(id, true);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures only go to the trace output; callers are not told that loading was
                // incomplete.
                Trace.WriteLine(ex.ToString());
            }
        }
    }
}
