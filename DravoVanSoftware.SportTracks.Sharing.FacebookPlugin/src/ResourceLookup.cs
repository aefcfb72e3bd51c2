using System;
using System.Threading;
using DravoVanSoftware.SportTracks.Sharing.FacebookPlugin.Properties;

namespace DravoVanSoftware.SportTracks.Sharing.FacebookPlugin
{
    /// <summary>
    /// Looks up localized strings by prefixing the resource id with parts of the UI culture name;
    /// translations are extra keys in the same resources.
    /// </summary>
    internal class ResourceLookup
    {
        internal static string ShareActivityToFacebookAction_Title
        {
            get { return GetString("ShareActivityToFacebookAction_Title"); }
        }

        internal static string ShareActivityToFacebookAction_ConnectError
        {
            get { return GetString("ShareActivityToFacebookAction_ConnectError"); }
        }

        internal static string ShareActivityToFacebookAction_SendError
        {
            get { return GetString("ShareActivityToFacebookAction_SendError"); }
        }

        internal static string ShareActivityToFacebookAction_Success
        {
            get { return GetString("ShareActivityToFacebookAction_Success"); }
        }

        internal static string PostStatusUpdateDialog_Title
        {
            get { return GetString("PostStatusUpdateDialog_Title"); }
        }

        internal static string PostStatusUpdateDialog_addLabel_Text
        {
            get { return GetString("PostStatusUpdateDialog_addLabel_Text"); }
        }

        internal static string PostStatusUpdateDialog_DefaultMessageTemplateSingle
        {
            get { return GetString("PostStatusUpdateDialog_DefaultMessageTemplateSingle"); }
        }

        internal static string PostStatusUpdateDialog_DefaultMessageTemplateMultiple
        {
            get { return GetString("PostStatusUpdateDialog_DefaultMessageTemplateMultiple"); }
        }

        internal static string FacebookSettingsDialog_Title
        {
            get { return GetString("FacebookSettingsDialog_Title"); }
        }

        internal static string FacebookSettingsDialog_logInButton_Text
        {
            get { return GetString("FacebookSettingsDialog_logInButton_Text"); }
        }

        internal static string FacebookSettingsDialog_logOutButton_Text
        {
            get { return GetString("FacebookSettingsDialog_logOutButton_Text"); }
        }

        internal static string FacebookSettingsDialog_singleActivityDefaultLabel_Text
        {
            get { return GetString("FacebookSettingsDialog_singleActivityDefaultLabel_Text"); }
        }

        internal static string FacebookSettingsDialog_multipleActivitiesDefaultLabel_Text
        {
            get { return GetString("FacebookSettingsDialog_multipleActivitiesDefaultLabel_Text"); }
        }

        internal static string LoginDialog_Timeout_Text
        {
            get { return GetString("LoginDialog_Timeout_Text"); }
        }

        /// <summary>
        /// For "pt-BR" this tries "pt_BR_id", then "pt_id", then the plain id; if none is found
        /// it gives "[MISSING: id]".
        /// </summary>
        internal static string GetString(string resourceId)
        {
            string[] lang = Thread.CurrentThread.CurrentUICulture.Name.Split('-');

            string localized = null;
            // Language and country first, then the language alone, then the English text.
            if (lang.Length > 1)
            {
                localized = Resources.ResourceManager.GetString(lang[0] + "_" + lang[1] + "_" + resourceId);
            }
            if (localized == null && lang.Length > 0)
            {
                localized = Resources.ResourceManager.GetString(lang[0] + "_" + resourceId);
            }
            if (localized == null)
            {
                localized = Resources.ResourceManager.GetString(resourceId);
            }
            if (localized == null)
            {
                localized = "[MISSING: " + resourceId + "]";
            }
            return localized;
        }
    }
}
