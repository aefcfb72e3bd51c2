/*
 * Posts a status update for the activities chosen in a selection provider. Each instance tracks
 * the selection to compute Enabled and raises PropertyChanged when that value flips. A static flag
 * drives Visible for all instances through a shared static event. Run loads the logbook settings,
 * checks or obtains an access token through a log-in dialog loop, saves the settings, then shows
 * the message dialog and posts with a retry loop.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using DravoVanSoftware.Common.Data.Fitness;
using DravoVanSoftware.Common.Visuals;
using DravoVanSoftware.Common.Visuals.Util;
using DravoVanSoftware.SportTracks.Sharing.FacebookPlugin.Properties;

namespace DravoVanSoftware.SportTracks.Sharing.FacebookPlugin
{
    /// <summary>
    /// Toolbar action that signs in when needed, asks for the message, and posts it for the
    /// selected activities.
    /// </summary>
    public class ShareActivityToFacebookAction : IAction, INotifyPropertyChanged
    {
        #region Static members

        /// <summary>
        /// Shared by all instances and false at start, so the action stays hidden until something
        /// sets SharingEnabled to true.
        /// </summary>
        private static bool sharingEnabled = false;
        public static bool SharingEnabled
        {
            get { return sharingEnabled; }
            // Firing only on a real change avoids needless Visible notifications from every
            // action.
            set {
                if (sharingEnabled == value)
                {
                    return;
                }
                sharingEnabled = value;
                // Fire event
                if (SharingEnabledChanged != null)
                {
                    // Sender is null because the event is static and has no owning instance; each
                    // subscribed action turns it into its own Visible notification.
                    SharingEnabledChanged(null, EventArgs.Empty);
                }
            }
        }

        public static event EventHandler SharingEnabledChanged;

        #endregion

        #region Member variables

        /// <summary>
        /// Replaced from the selection provider on each selection change; Enabled depends only on
        /// its count.
        /// </summary>
        private IList<IActivity> selectedActivities = new List<IActivity>();
        private ISelectionProvider selectionProvider;

        #endregion

        public ShareActivityToFacebookAction(ISelectionProvider selectionProvider)
        {
            this.selectionProvider = selectionProvider;
            selectionProvider.SelectedItemsChanged += new EventHandler(OnSelectedItemsChanged);
            // Takes an initial snapshot so Enabled is correct before the first
            // SelectedItemsChanged event arrives.
            selectedActivities = CollectionUtils.GetAllContainedItemsOfType<IActivity>(selectionProvider.SelectedItems);
            // The static event holds a reference to every action made, so they stay alive as long
            // as the type does.
            SharingEnabledChanged += new EventHandler(OnSharingEnabledChanged);
        }

        #region IAction Members

        public bool Enabled
        {
            get
            {
                // True when at least one activity is selected; for example, two selected
                // activities give a Count of 2 and enable the action.
                return selectedActivities.Count > 0;
            }
        }

        public bool HasMenuArrow
        {
            get
            {
                return false;
            }
        }

        public Image Image
        {
            get
            {
                return Resources.Image_16_Facebook;
            }
        }

        public IList<string> MenuPath
        {
            get
            {
                return null;
            }
        }

        public void Refresh()
        {
        }

        public void Run(Rectangle rectButton)
        {


            ILogbook logbook = Plugin.Instance.Application.Logbook;
            // Without an open logbook there are no settings to load or save, so Run does nothing.
            if (logbook == null)
            {
                return;
            }
            
            // Load settings from logbook
            LogbookConfigurationSettings settings = LogbookConfigurationSettings.LoadSettings(logbook);

            FacebookService service = new FacebookService(settings.ProfileInfo);

            bool logIn = true;
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                // A stored token is checked against the service before use; an empty token skips
                // the network call.
                logIn = settings.ProfileInfo.AccessTokenIsEmpty || !service.CheckAccessToken();
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }

            // Repeats until a token is obtained or the user cancels; a dialog result other than OK
            // or Cancel shows the log-in again.
            while (logIn)
            {
                LoginDialog loginDialog = new LoginDialog();
                DialogResult result = loginDialog.ShowDialog();
                if (result == DialogResult.Cancel)
                {
                    // OAuth cancelled, or error
                    if (loginDialog.ErrorReason != null)
                    {
                        // The error box appears only when the dialog gives a reason; a plain
                        // cancel returns silently.
                        MessageBox.Show(String.Format(ResourceLookup.ShareActivityToFacebookAction_ConnectError, loginDialog.ErrorReason), Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    return;
                }
                else if (result == DialogResult.OK)
                {
                    // User logged in, get these settings
                    settings.ProfileInfo.AccessToken = loginDialog.AccessToken;
                    settings.ProfileInfo.Id = loginDialog.UserId;
                    settings.ProfileInfo.Name = loginDialog.UserName;
                    settings.ProfileInfo.ProfilePictureUrl = loginDialog.ProfilePictureUrl;

                    // An OK result that still carries no token keeps logIn true, so the log-in
                    // dialog is shown again.
                    logIn = settings.ProfileInfo.AccessTokenIsEmpty;
                }
            }

            // Saves before posting so a new log-in is kept even if posting fails or is cancelled.
            settings.SaveSettings();
            
            PostStatusUpdateDialog updateDialog = new PostStatusUpdateDialog();
            // The dialog gets the settings, theme and selected activities before it is shown, so
            // it can fill its content from them.
            updateDialog.SetConfigurationSettings(settings);
            updateDialog.ThemeChanged(Plugin.Instance.Application.VisualTheme);
            updateDialog.SelectedActivities = selectedActivities;
            DialogResult sendResult = updateDialog.ShowDialog();

            // An empty message is never sent.
            if (sendResult == DialogResult.OK && updateDialog.StatusUpdateMessageText.Length > 0)
            {
                // Controls the retry loop; it is set to true only when posting throws and the user
                // picks Retry.
                bool resend;
                do
                {
                    resend = false;
                    try
                    {
                        Cursor.Current = Cursors.WaitCursor;
                        // If PostStatusUpdate returns false, no message is shown and the loop ends
                        // because resend stays false.
                        if (service.PostStatusUpdate(updateDialog.StatusUpdateMessageText))
                        {
                            MessageDialog.Show(ResourceLookup.ShareActivityToFacebookAction_Success, Title, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                    }
                    catch (Exception e)
                    {
                        // Reset here because the message box would otherwise show the wait cursor.
                        Cursor.Current = Cursors.Default;
                        // The error text includes the exception message, and the user chooses
                        // between Retry and Cancel.
                        DialogResult retry = MessageDialog.Show(String.Format(ResourceLookup.ShareActivityToFacebookAction_SendError, e.Message), Title, MessageBoxButtons.RetryCancel, MessageBoxIcon.Error);
                        // Retry sends the same message again.
                        if (retry == DialogResult.Cancel)
                        {
                            // Cancel leaves Run at once; the finally block still resets the
                            // cursor.
                            return;
                        }
                        resend = true;
                    }
                    finally
                    {
                        Cursor.Current = Cursors.Default;
                    }
                } while (resend);
            }
        }

        /// <summary>
        /// Also used as the caption of every message box that Run shows.
        /// </summary>
        public string Title
        {
            get
            {
                return ResourceLookup.ShareActivityToFacebookAction_Title;
            }
        }

        public bool Visible
        {
            get
            {
                // Mirrors the static flag, so setting SharingEnabled shows or hides every instance
                // together.
                return SharingEnabled;
            }
        }

        #endregion

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Raised with "Enabled" when the selection crosses between zero and non-zero activities,
        /// and with "Visible" when the static flag changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Callbacks

        private void OnSelectedItemsChanged(object sender, EventArgs e)
        {
            bool enabledbefore = Enabled;
            selectedActivities = CollectionUtils.GetAllContainedItemsOfType<IActivity>(selectionProvider.SelectedItems);
            // Only a change between zero and non-zero activities raises the event; for example,
            // going from one selected activity to three raises nothing.
            if (Enabled != enabledbefore)
            {
                OnPropertyChanged("Enabled");
            }
        }
            
        private void OnPropertyChanged(string propertyName)
        {
            // A null check is needed because there are no handlers until a subscriber attaches.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }


        private void OnSharingEnabledChanged(object sender, EventArgs e)
        {
            // Turns the shared static change into a per-instance notification, so each bound
            // control re-reads Visible.
            OnPropertyChanged("Visible");
        }

        #endregion
    }
}
