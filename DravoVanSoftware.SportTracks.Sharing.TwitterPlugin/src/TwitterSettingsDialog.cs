using System;
using System.Drawing;
using System.Windows.Forms;
using DravoVanSoftware.Common.Visuals;

namespace DravoVanSoftware.SportTracks.Sharing.TwitterPlugin
{
  /// <summary>
  /// The logbook's Twitter settings: the account it is signed in with (sign in, sign out) and the
  /// tweet templates for one and for several activities. Sign-in and sign-out change the settings'
  /// profile at once; the templates are taken on OK. The caller saves the settings on OK.
  /// </summary>
  internal class TwitterSettingsDialog : Form
  {
    private LogbookConfigurationSettings settings;

    private System.Windows.Forms.Label accountLabel;
    private DravoVanSoftware.Common.Visuals.Button signInOutButton;
    private System.Windows.Forms.Label singleActivityDefaultLabel;
    private DravoVanSoftware.Common.Visuals.TextBox singleActivityDefaultTextBox;
    private System.Windows.Forms.Label multipleActivitiesDefaultLabel;
    private DravoVanSoftware.Common.Visuals.TextBox multipleActivitiesDefaultTextBox;
    private DravoVanSoftware.Common.Visuals.Button okButton;
    private DravoVanSoftware.Common.Visuals.Button cancelButton;

    public TwitterSettingsDialog()
    {
      InitializeComponent();
      Text = ResourceLookup.TwitterSettingsDialog_Title;
      singleActivityDefaultLabel.Text = ResourceLookup.TwitterSettingsDialog_singleActivityDefaultLabel_Text;
      multipleActivitiesDefaultLabel.Text = ResourceLookup.TwitterSettingsDialog_multipleActivitiesDefaultLabel_Text;
      okButton.Text = CommonResources.Text.ActionOk;
      cancelButton.Text = CommonResources.Text.ActionCancel;
      signInOutButton.Click += new EventHandler(OnSignInOutButtonClick);
      okButton.Click += new EventHandler(OnOkButtonClick);
      cancelButton.Click += new EventHandler(OnCancelButtonClick);
    }

    public void SetConfigurationSettings(LogbookConfigurationSettings settings)
    {
      this.settings = settings;
      singleActivityDefaultTextBox.Text = settings.DefaultTweetTemplateSingle;
      multipleActivitiesDefaultTextBox.Text = settings.DefaultTweetTemplateMultiple;
      UpdateAccount();
    }

    public void ThemeChanged(ITheme theme)
    {
      BackColor = theme.Control;
      accountLabel.ForeColor = theme.ControlText;
      singleActivityDefaultLabel.ForeColor = theme.ControlText;
      multipleActivitiesDefaultLabel.ForeColor = theme.ControlText;
      singleActivityDefaultTextBox.ThemeChanged(theme);
      multipleActivitiesDefaultTextBox.ThemeChanged(theme);
    }

    /// <summary>
    /// Signs in through the LoginDialog: its token is exchanged for an access token and the
    /// account's profile is read. Errors are shown with their reason; the profile is then left as
    /// it was.
    /// </summary>
    internal void SignIn()
    {
      LoginDialog loginDialog = new LoginDialog();
      if (loginDialog.ShowDialog(this) != DialogResult.OK)
      {
        if (loginDialog.ErrorReason != null)
          ShowConnectError(loginDialog.ErrorReason);
        return;
      }
      ProfileInfo profile = new ProfileInfo();
      TwitterService service = new TwitterService(profile);
      try
      {
        Cursor.Current = Cursors.WaitCursor;
        if (service.GetAccessToken(loginDialog.OauthToken) && service.FetchProfileInfo())
          CopyProfile(profile, settings.ProfileInfo);
      }
      catch (Exception ex)
      {
        Cursor.Current = Cursors.Default;
        ShowConnectError(ex.Message);
      }
      finally { Cursor.Current = Cursors.Default; }
      UpdateAccount();
    }

    /// <summary>
    /// Forgets the account and its token.
    /// </summary>
    internal void SignOut()
    {
      settings.ProfileInfo.Clear();
      UpdateAccount();
    }

    private static void CopyProfile(ProfileInfo from, ProfileInfo to)
    {
      to.Name = from.Name;
      to.Username = from.Username;
      to.ProfilePictureUrl = from.ProfilePictureUrl;
      to.OAuthToken.Token = from.OAuthToken.Token;
      to.OAuthToken.TokenSecret = from.OAuthToken.TokenSecret;
    }

    private void ShowConnectError(string reason)
    {
      MessageDialog.Show(string.Format(ResourceLookup.ShareActivityToTwitterAction_ConnectError, reason), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
    }

    private void UpdateAccount()
    {
      ProfileInfo profile = settings.ProfileInfo;
      bool signedIn = !profile.OAuthToken.IsEmpty;
      if (signedIn && profile.Username.Length > 0)
        accountLabel.Text = profile.Name + " (@" + profile.Username + ")";
      else
        accountLabel.Text = profile.Name;
      signInOutButton.Text = signedIn ? ResourceLookup.TwitterSettingsDialog_signOutButton_Text : ResourceLookup.TwitterSettingsDialog_signInButton_Text;
    }

    #region Event handlers
    private void OnSignInOutButtonClick(object sender, EventArgs e)
    {
      if (settings.ProfileInfo.OAuthToken.IsEmpty)
        SignIn();
      else
        SignOut();
    }

    /// <summary>
    /// An emptied template box goes back to the resource default.
    /// </summary>
    private void OnOkButtonClick(object sender, EventArgs e)
    {
      string single = singleActivityDefaultTextBox.Text.Trim();
      string multiple = multipleActivitiesDefaultTextBox.Text.Trim();
      settings.DefaultTweetTemplateSingle = single.Length > 0 ? single : ResourceLookup.SendTweetDialog_DefaultMessageTemplateSingle;
      settings.DefaultTweetTemplateMultiple = multiple.Length > 0 ? multiple : ResourceLookup.SendTweetDialog_DefaultMessageTemplateMultiple;
      DialogResult = DialogResult.OK;
    }

    private void OnCancelButtonClick(object sender, EventArgs e)
    {
      DialogResult = DialogResult.Cancel;
    }
    #endregion

    #region Component Designer generated code
    private void InitializeComponent()
    {
      this.accountLabel = new System.Windows.Forms.Label();
      this.signInOutButton = new DravoVanSoftware.Common.Visuals.Button();
      this.singleActivityDefaultLabel = new System.Windows.Forms.Label();
      this.singleActivityDefaultTextBox = new DravoVanSoftware.Common.Visuals.TextBox();
      this.multipleActivitiesDefaultLabel = new System.Windows.Forms.Label();
      this.multipleActivitiesDefaultTextBox = new DravoVanSoftware.Common.Visuals.TextBox();
      this.okButton = new DravoVanSoftware.Common.Visuals.Button();
      this.cancelButton = new DravoVanSoftware.Common.Visuals.Button();
      this.SuspendLayout();
      //
      // accountLabel
      //
      this.accountLabel.AutoEllipsis = true;
      this.accountLabel.Location = new Point(8, 14);
      this.accountLabel.Size = new Size(264, 18);
      this.accountLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      //
      // signInOutButton
      //
      this.signInOutButton.Location = new Point(280, 8);
      this.signInOutButton.Size = new Size(152, 24);
      this.signInOutButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      //
      // singleActivityDefaultLabel
      //
      this.singleActivityDefaultLabel.AutoSize = true;
      this.singleActivityDefaultLabel.Location = new Point(8, 48);
      //
      // singleActivityDefaultTextBox
      //
      this.singleActivityDefaultTextBox.Location = new Point(8, 68);
      this.singleActivityDefaultTextBox.Size = new Size(424, 22);
      this.singleActivityDefaultTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      //
      // multipleActivitiesDefaultLabel
      //
      this.multipleActivitiesDefaultLabel.AutoSize = true;
      this.multipleActivitiesDefaultLabel.Location = new Point(8, 100);
      //
      // multipleActivitiesDefaultTextBox
      //
      this.multipleActivitiesDefaultTextBox.Location = new Point(8, 120);
      this.multipleActivitiesDefaultTextBox.Size = new Size(424, 22);
      this.multipleActivitiesDefaultTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      //
      // okButton
      //
      this.okButton.Location = new Point(264, 160);
      this.okButton.Size = new Size(80, 24);
      this.okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      this.okButton.DialogResult = DialogResult.OK;
      //
      // cancelButton
      //
      this.cancelButton.Location = new Point(352, 160);
      this.cancelButton.Size = new Size(80, 24);
      this.cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      this.cancelButton.DialogResult = DialogResult.Cancel;
      //
      // TwitterSettingsDialog
      //
      this.AcceptButton = this.okButton;
      this.CancelButton = this.cancelButton;
      this.ClientSize = new Size(440, 192);
      this.Controls.Add(this.accountLabel);
      this.Controls.Add(this.signInOutButton);
      this.Controls.Add(this.singleActivityDefaultLabel);
      this.Controls.Add(this.singleActivityDefaultTextBox);
      this.Controls.Add(this.multipleActivitiesDefaultLabel);
      this.Controls.Add(this.multipleActivitiesDefaultTextBox);
      this.Controls.Add(this.okButton);
      this.Controls.Add(this.cancelButton);
      this.FormBorderStyle = FormBorderStyle.FixedDialog;
      this.MinimizeBox = false;
      this.MaximizeBox = false;
      this.ShowInTaskbar = false;
      this.StartPosition = FormStartPosition.CenterParent;
      this.ResumeLayout(false);
    }
    #endregion
  }
}
