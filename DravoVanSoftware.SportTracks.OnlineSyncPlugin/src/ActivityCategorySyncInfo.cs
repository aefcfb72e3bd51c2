using System;
using System.Text;
using System.Xml.Serialization;
using DravoVanSoftware.Common.Data;
using DravoVanSoftware.Common.Data.Fitness;
using System.Diagnostics;

namespace DravoVanSoftware.SportTracks.OnlineSyncPlugin
{
    /// <summary>
    /// Manages storing custom data in activity categories with mapping for sync info.
    /// </summary>
    class ActivityCategorySyncInfo
    {
        /// <summary>
        /// Stored by name in the category's extension text, so renaming a member makes saved values
        /// fail to parse and fall back to unset.
        /// </summary>
        public enum Sharing
        {
            None,
            /// <summary>
            /// Default defers to the service-wide privacy; GetSharingText appends that setting in
            /// brackets unless it is none.
            /// </summary>
            Default,
            Private,
            Friends,
            Public,
        }

        IActivityCategory category;
        string sport;
        public static string DefaultSport = "Other";
        /// <summary>
        /// Null means not set on this category, so the Share getter inherits from the parent.
        /// </summary>
        Sharing? share = null;

        /// <summary>
        /// Determines if one category is a child of another - used for inheritance.
        /// </summary>
        public static bool IsDecendant(IActivityCategory parent, IActivityCategory decendant)
        {
            // The check includes the descendant itself, so a category counts as its own
            // descendant.
            IActivityCategory cat = decendant;
            while (cat != null)
            {
                if (parent == cat)
                {
                    return true;
                }
                cat = cat.Parent;
            }
            return false;
        }

        /// <summary>
        /// A friendly string for sharing settings can use a default value if necessary.
        /// </summary>
        public static string GetSharingText(Sharing? shareInfo)
        {
            // A null setting is shown as Default, the same text an explicit Default gets.
            Sharing share = shareInfo ?? Sharing.Default;
            string text =  ResourceLookup.GetString("Text_Sharing_" + share.ToString());
            if (share == Sharing.Default)
            {
                if (Synchronizer.Instance.DefaultPrivacy != Service.RemoteService.Privacy.none)
                {
                    text += " (" + ResourceLookup.GetString("Text_Sharing_" + Synchronizer.Instance.DefaultPrivacy.ToString()) + ")";
                }
            }
            return text;
        }


        /// <summary>
        /// Create the wrapper based on the category's stored data.
        /// </summary>
        public ActivityCategorySyncInfo(IActivityCategory category)
        {
            this.category = category;
            try
            {
                // Extension text looks like "sport=Running|share=Public"; pairs are split on '|'
                // and then on '='.
                string data = ((IExtensionData)category).GetExtensionText(Plugin.Instance.Id);
                if (data != null && data.Length > 0)
                {
                    string[] values = data.Split('|');
                    foreach (string pair in values)
                    {
                        string[] parts = pair.Split('=');
                        // Unknown keys and pairs with no '=' are ignored, so extra or damaged
                        // entries don't stop the rest loading.
                        switch (parts[0])
                        {
                            case "sport":
                                if (parts.Length > 1)
                                {
                                    this.sport = parts[1];
                                }
                                break;
                            case "share":
                                if (parts.Length > 1)
                                {
                                    try
                                    {
                                        // A bad or renamed sharing name leaves share null, so the
                                        // value is inherited instead of failing.
                                        this.share = (Sharing)Enum.Parse(typeof(Sharing), parts[1]);
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                                break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure only leaves the fields unset; the wrapper is still usable.
                Trace.WriteLine(e.ToString());
            }
        }


        /// <summary>
        /// Save the instance info.  You must do this to update settings.
        /// </summary>
        public void Save()
        {
            // An empty string is written when nothing is set, which reads back as no data.
            string val = "";
            if (this.sport != null)
            {
                val += "sport=" + this.sport;
            }
            if (share != null)
            {
                // The '|' separator is written even when sport is null, giving "|share=Private";
                // the reader skips the empty first pair.
                val += "|share=" + share;
            }
            ((IExtensionData)category).SetExtensionText(Plugin.Instance.Id, val);
        }

        /// <summary>
        /// The sharing mode for this category - can use a default if not exists.
        /// </summary>
        public Sharing? Share
        {
            get
            {
                if (this.share != null)
                {
                    return this.share;
                }
                else if (category.Parent != null)
                {
                    // Each read builds a new wrapper for the parent and parses its stored text
                    // again, walking up until a set value or the root.
                    ActivityCategorySyncInfo parentCat = new ActivityCategorySyncInfo(category.Parent);
                    return parentCat.Share;
                }
                return null;
            }
            set
            {
                share = value;
            }
        }

        /// <summary>
        /// The sport map for this category.  Can use a default if not configured.
        /// </summary>
        public string Sport
        {
            get
            {
                if (this.sport != null)
                {
                    return sport;
                }
                else if (category.Parent != null)
                {
                    ActivityCategorySyncInfo parentCat = new ActivityCategorySyncInfo(category.Parent);
                    return parentCat.Sport;
                }
                // Null reaches callers when no ancestor has a sport; DefaultSport is not applied
                // here.
                return null; // default value.
            }
            set
            {
                this.sport = value;
            }
        }
    }
}
