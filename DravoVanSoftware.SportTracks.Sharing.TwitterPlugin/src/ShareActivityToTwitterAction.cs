/*
 * Offers a menu action that posts a tweet about the activities currently selected through a
 * selection provider. The constructor keeps a list of the selected activities, which drives
 * Enabled, and subscribes to the static SharingEnabledChanged event, which drives Visible; changes
 * to either are reported through PropertyChanged. Run loads the logbook's settings and checks the
 * stored Twitter profile, looping through a login dialog until a profile fetch succeeds. It then
 * saves the settings, shows a compose dialog and sends the text, offering a retry on each failure.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using DravoVanSoftware.Common.Data;
using DravoVanSoftware.Common.Data.Fitness;
using DravoVanSoftware.Common.Data.GPS;
using DravoVanSoftware.Common.Visuals;
using DravoVanSoftware.Common.Visuals.Chart;
using DravoVanSoftware.Common.Visuals.Fitness;
using DravoVanSoftware.Common.Visuals.Util;
using System.Drawing;
using DravoVanSoftware.SportTracks.Sharing.TwitterPlugin.Properties;

namespace DravoVanSoftware.SportTracks.Sharing.TwitterPlugin
{
    public class ShareActivityToTwitterAction : DravoVanSoftware.Common.Visuals.IAction, INotifyPropertyChanged
    {
        /// <summary>
        /// Raised whenever the 'SharingEnabled' status changes
        /// </summary>
        public static event EventHandler SharingEnabledChanged;

        private static bool sharingEnabled = false;
        /// <summary>
        /// Gets or sets whether sharing is enabled.
        /// </summary>
        public static bool SharingEnabled
        {
            set
            {
                // Setting the current value again raises nothing, so listeners hear only real
                // changes.
                if (value != sharingEnabled)
                {
                    sharingEnabled = value;
                    if (SharingEnabledChanged != null)
                    {
                        // The event is static, so there is no instance to pass as sender.
                        SharingEnabledChanged(null, EventArgs.Empty);
                    }
                }
            }

            get { return sharingEnabled; }
        }

        #region Private Members
        private IList<IActivity> selectedActivities = new List<IActivity>();
        private ISelectionProvider selectionProvider;
        #endregion

        public ShareActivityToTwitterAction(ISelectionProvider selectionProvider)
        {
            this.selectionProvider = selectionProvider;
            // The activity list is rebuilt on every selection change, keeping Enabled current.
            selectionProvider.SelectedItemsChanged += new EventHandler(OnSelectedItemsChanged);
            selectedActivities = CollectionUtils.GetAllContainedItemsOfType<IActivity>(selectionProvider.SelectedItems);
            // Because the event is static, one change to SharingEnabled reaches every constructed
            // action.
            SharingEnabledChanged += new EventHandler(OnSharingEnabledChanged);
        }

        public bool Enabled
        {
            // At least one selected activity is needed before the action can run.
            get { return selectedActivities.Count > 0; }
        }

        public bool HasMenuArrow
        {
            get { return false; }
        }

        public Image Image
        {
            get { return Resources.Image_16_Twitter; }
        }

        public IList<string> MenuPath
        {
            get { return null; }
        }

        public void Refresh()
        {
        }

        public void Run(Rectangle rectButton)
        {
            ILogbook logbook = Plugin.Instance.Application.Logbook;
            // Without an open logbook there are no settings to load, so nothing happens.
            if (logbook == null)
                return;
            LogbookConfigurationSettings settings = LogbookConfigurationSettings.LoadSettings(logbook);
            TwitterService twitterService = new TwitterService(settings.ProfileInfo);
            bool needToUpdateInfo = true;
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                // Stays true when there is no stored token or the profile fetch fails. An
                // exception swallowed here leaves the initial true in place, which also forces a
                // login.
                needToUpdateInfo = (settings.ProfileInfo.OAuthToken.IsEmpty || !twitterService.FetchProfileInfo());
            }
            catch { }
            finally { Cursor.Current = Cursors.Default; }
            // Leaves only when a profile fetch succeeds or through one of the return statements
            // below.
            while (needToUpdateInfo)
            {
                LoginDialog loginDialog = new LoginDialog();
                DialogResult result = loginDialog.ShowDialog();
                if (result == DialogResult.Cancel)
                {
                    // A cancel with an ErrorReason reports the failure; a plain cancel returns
                    // silently.
                    if (loginDialog.ErrorReason != null)
                        MessageBox.Show(string.Format(ResourceLookup.ShareActivityToTwitterAction_ConnectError, loginDialog.ErrorReason), Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                string oauthToken = loginDialog.OauthToken;
                try
                {
                    Cursor.Current = Cursors.WaitCursor;
                    // Exchanges the token from the login dialog, then re-applies the same check as
                    // before the loop.
                    twitterService.GetAccessToken(oauthToken);
                    needToUpdateInfo = (settings.ProfileInfo.OAuthToken.IsEmpty || !twitterService.FetchProfileInfo());
                }
                catch (Exception ex)
                {
                    // Restores the normal cursor before the modal prompt. On Retry,
                    // needToUpdateInfo is still true, so the login dialog opens again.
                    Cursor.Current = Cursors.Default;
                    if (MessageDialog.Show(string.Format(ResourceLookup.ShareActivityToTwitterAction_ConnectError, ex.Message), Title, MessageBoxButtons.RetryCancel, MessageBoxIcon.Error) == DialogResult.Cancel)
                        return;
                }
                finally { Cursor.Current = Cursors.Default; }
            }
            // Reached only after a successful fetch; every cancel path returns without saving.
            settings.SaveSettings();
            SendTweetDialog sendTweetDialog = new SendTweetDialog();
            sendTweetDialog.SetConfigurationSettings(settings);
            sendTweetDialog.ThemeChanged(Plugin.Instance.Application.VisualTheme);
            sendTweetDialog.SelectedActivities = selectedActivities;
            // An empty tweet text is treated like a cancel and sends nothing.
            if (sendTweetDialog.ShowDialog() == DialogResult.OK && sendTweetDialog.TweetText.Length > 0)
            {
            // Retry target: a failed send jumps back here and resends the same text.
            sendTweet:
                try
                {
                    Cursor.Current = Cursors.WaitCursor;
                    // A false result shows no message, neither success nor error.
                    if (twitterService.SendTweet(sendTweetDialog.TweetText))
                    {
                        MessageDialog.Show(ResourceLookup.ShareActivityToTwitterAction_Success, Title, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
                catch (Exception ex)
                {
                    Cursor.Current = Cursors.Default;
                    if (MessageDialog.Show(string.Format(ResourceLookup.ShareActivityToTwitterAction_SendError, ex.Message), Title, MessageBoxButtons.RetryCancel, MessageBoxIcon.Error) == DialogResult.Cancel)
                        return;
                    // Repeats until the send stops throwing or the user chooses Cancel.
                    goto sendTweet;
                }
                finally { Cursor.Current = Cursors.Default; }
            }
        }

        public string Title
        {
            get { return ResourceLookup.ShareActivityToTwitterAction_Title; }
        }

        public bool Visible
        {
            // Visibility follows the static SharingEnabled flag shared by all instances.
            get { return SharingEnabled; }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        #region Events handlers
        private void OnSelectedItemsChanged(object sender, EventArgs e)
        {
            // The old value is captured so that "Enabled" is raised only when it flips. Going from
            // 0 to 2 activities raises it; going from 2 to 3 does not.
            bool oldEnabled = this.Enabled;
            this.selectedActivities = CollectionUtils.GetAllContainedItemsOfType<IActivity>(selectionProvider.SelectedItems);
            if (Enabled != oldEnabled)
            {
                OnPropertyChanged("Enabled");
            }
        }
        #endregion

        private void OnPropertyChanged(String propertyName)
        {
            // Without subscribers there is no one to notify.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private void OnSharingEnabledChanged(object sender, EventArgs e)
        {
            // Relays the static change as this instance's "Visible" property notification.
            OnPropertyChanged("Visible");
        }
    }
}
