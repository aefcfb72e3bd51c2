using System;
using System.Windows.Forms;
using DravoVanSoftware.Common.Data.Fitness;
using DravoVanSoftware.Common.Visuals.Fitness;

namespace DravoVanSoftware.SportTracks.Sharing.FacebookPlugin
{
    /// <summary>
    /// The Facebook entry of the host's sharing services: the account a logbook is logged in
    /// with, sharing on or off, and the settings dialog.
    /// </summary>
    public class FacebookConnector : ISharingServiceConnector
    {
        #region ISharingServiceConnector Members

        public Guid Id
        {
            get { return new Guid("238c836a-1bce-492d-94a5-29efe0ef0768"); }
        }

        public string Name
        {
            get { return "Facebook"; }
        }

        /// <summary>
        /// Settings are reloaded from the logbook on every call. Facebook accounts have no user
        /// name in the stored profile, so the user id stands for it; all are empty when logged out.
        /// </summary>
        public void GetUserInfo(ILogbook logbook, out string username, out string profilename, out string profileurl)
        {
            LogbookConfigurationSettings settings = LogbookConfigurationSettings.LoadSettings(logbook);

            username = settings.ProfileInfo.Id;
            profilename = settings.ProfileInfo.Name;
            profileurl = settings.ProfileInfo.ProfilePictureUrl;
        }

        /// <summary>
        /// The logbook is not used: the enabled state is one static flag for all logbooks.
        /// </summary>
        public void SetEnabled(ILogbook logbook, bool enabled)
        {
            ShareActivityToFacebookAction.SharingEnabled = enabled;
        }

        public void OpenSettingsDialog(ILogbook logbook)
        {
            LogbookConfigurationSettings settings = LogbookConfigurationSettings.LoadSettings(logbook);

            FacebookSettingsDialog dialog = new FacebookSettingsDialog();
            dialog.SetConfigurationSettings(settings);
            dialog.ThemeChanged(Plugin.Instance.Application.VisualTheme);
            // Settings are a fresh copy per call and are written back only on OK, so Cancel
            // discards the dialog's changes, a log-in or log-out included.
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                settings.SaveSettings();
            }
        }

        #endregion
    }
}
