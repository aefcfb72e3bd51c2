using System;
using System.Text;
using System.Resources;
using System.Threading;
using DravoVanSoftware.SportTracks.Weather.Wunderground.Properties;

namespace DravoVanSoftware.SportTracks.Weather.Wunderground
{
    /// <summary>
    /// This class is used to look up strings and optionally translates those
    /// strings into the current user's language.
    /// </summary>
    internal class ResourceLookup
    {
        #region Properties
        internal static string LocationResolver_Message_LocationNotFound_Text {
            get { return GetString("LocationResolver_Message_LocationNotFound_Text"); }
        }
        internal static string LocationResolver_Message_ServerError_Text {
            get { return GetString("LocationResolver_Message_ServerError_Text"); }
        }
        internal static string UI_ResolveMultipleLocationsForm_labelExplanation_Text {
            get { return GetString("UI_ResolveMultipleLocationsForm_labelExplanation_Text"); }
        }
        internal static string UI_ResolveMultipleLocationsForm_Title {
            get { return GetString("UI_ResolveMultipleLocationsForm_Title"); }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Lookup order for a culture such as "de-CH": "de_CH_&lt;id&gt;", then "de_&lt;id&gt;",
        /// then the plain "&lt;id&gt;". The first resource found wins. If none exists, the result
        /// is "[MISSING: &lt;id&gt;]", so this method never returns null.
        /// </summary>
        internal static string GetString(string resourceId) {
            string lang = System.Threading.Thread.CurrentThread.CurrentUICulture.Name;
            string[] langSplit = lang.Split('-');

            string s = null;
            // both language and region
            if (langSplit.Length > 1) {
                s = Properties.Resources.ResourceManager.GetString(langSplit[0] + "_" + langSplit[1] + "_" + resourceId);
            }
            // only language. If the user selected en-US, this will look for en.
            if (s == null && langSplit.Length > 0) {
                s = Properties.Resources.ResourceManager.GetString(langSplit[0] + "_" + resourceId);
            }
            // fallback to the default language
            if (s == null) {
                s = Properties.Resources.ResourceManager.GetString(resourceId);
            }
            // or mark it as a missing resource
            if (s == null) {
                // The visible marker makes an untranslated key show up in the UI instead of
                // failing.
                s = "[MISSING: " + resourceId + "]";
            }
            return s;
        }
        #endregion
    }
}
