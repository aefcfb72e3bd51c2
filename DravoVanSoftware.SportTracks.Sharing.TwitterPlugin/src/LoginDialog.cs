using System;
using System.Drawing;
using System.Web;
using System.Windows.Forms;
using DravoVanSoftware.Common.Visuals;

namespace DravoVanSoftware.SportTracks.Sharing.TwitterPlugin
{
  /// <summary>
  /// Web sign-in with Twitter through the relay. The page at the relay's sign-in address ends on
  /// its "signed-in" address with the authorised request token in the query (oauth_token); the
  /// dialog then closes with OK and OauthToken holds that token, for TwitterService.GetAccessToken.
  /// Cancel closes it with ErrorReason null; when the sign-in does not finish in time it closes
  /// with Cancel and the timeout text as ErrorReason.
  /// </summary>
  internal class LoginDialog : Form
  {
    /// <summary>
    /// How long a new dialog waits for the sign-in to finish.
    /// </summary>
    internal static int DefaultTimeoutSeconds = 120;

    private string oauthToken;
    private string errorReason;
    private int timeoutSeconds = DefaultTimeoutSeconds;

    private WebBrowser browser;
    private System.Windows.Forms.Label addressLabel;
    private DravoVanSoftware.Common.Visuals.Button cancelButton;
    private Timer timeoutTimer;

    public LoginDialog()
    {
      InitializeComponent();
      Text = ResourceLookup.TwitterSettingsDialog_signInButton_Text;
      cancelButton.Text = CommonResources.Text.ActionCancel;
      addressLabel.Text = SignInUrl;
      browser.Navigating += new WebBrowserNavigatingEventHandler(OnBrowserNavigating);
      timeoutTimer.Tick += new EventHandler(OnTimeoutTimerTick);
      cancelButton.Click += new EventHandler(OnCancelButtonClick);
    }

    /// <summary>
    /// The page the sign-in starts on.
    /// </summary>
    internal static string SignInUrl
    {
      get { return TwitterService.RelayUrl + "sign-in.php"; }
    }

    /// <summary>
    /// The address the sign-in page ends on; its query carries oauth_token, or denied.
    /// </summary>
    internal static string SignedInUrl
    {
      get { return TwitterService.RelayUrl + "signed-in.php"; }
    }

    /// <summary>
    /// The authorised request token; null until the sign-in has finished.
    /// </summary>
    public string OauthToken
    {
      get { return oauthToken; }
    }

    /// <summary>
    /// Why the sign-in ended without a token (the timeout text); null when it finished or the user
    /// cancelled.
    /// </summary>
    public string ErrorReason
    {
      get { return errorReason; }
    }

    /// <summary>
    /// How long the sign-in may take before the dialog gives up.
    /// </summary>
    public int TimeoutSeconds
    {
      get { return timeoutSeconds; }
      set { timeoutSeconds = value; }
    }

    public void ThemeChanged(ITheme theme)
    {
      BackColor = theme.Control;
      addressLabel.ForeColor = theme.ControlText;
    }

    /// <summary>
    /// Takes the token from the address the sign-in page ends on. Returns false for any other
    /// address; a denied sign-in gives true with a null token.
    /// </summary>
    internal static bool TryGetSignedInToken(Uri url, out string token)
    {
      token = null;
      string address = url.GetLeftPart(UriPartial.Path);
      if (!string.Equals(address, SignedInUrl, StringComparison.OrdinalIgnoreCase))
        return false;
      string value = HttpUtility.ParseQueryString(url.Query)["oauth_token"];
      if (value != null && value.Length > 0)
        token = value;
      return true;
    }

    protected override void OnShown(EventArgs e)
    {
      base.OnShown(e);
      timeoutTimer.Interval = Math.Max(1, timeoutSeconds) * 1000;
      timeoutTimer.Start();
      browser.Navigate(SignInUrl);
    }

    protected override void OnFormClosed(FormClosedEventArgs e)
    {
      timeoutTimer.Stop();
      base.OnFormClosed(e);
    }

    #region Event handlers
    private void OnBrowserNavigating(object sender, WebBrowserNavigatingEventArgs e)
    {
      string token;
      if (e.Url == null || !TryGetSignedInToken(e.Url, out token))
        return;
      e.Cancel = true;
      oauthToken = token;
      DialogResult = token != null ? DialogResult.OK : DialogResult.Cancel;
    }

    private void OnTimeoutTimerTick(object sender, EventArgs e)
    {
      timeoutTimer.Stop();
      errorReason = ResourceLookup.LoginDialog_Timeout_Text;
      DialogResult = DialogResult.Cancel;
    }

    private void OnCancelButtonClick(object sender, EventArgs e)
    {
      DialogResult = DialogResult.Cancel;
    }
    #endregion

    #region Component Designer generated code
    private void InitializeComponent()
    {
      this.browser = new WebBrowser();
      this.addressLabel = new System.Windows.Forms.Label();
      this.cancelButton = new DravoVanSoftware.Common.Visuals.Button();
      this.timeoutTimer = new Timer();
      this.SuspendLayout();
      //
      // addressLabel
      //
      this.addressLabel.AutoEllipsis = true;
      this.addressLabel.Location = new Point(8, 8);
      this.addressLabel.Size = new Size(584, 18);
      this.addressLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      //
      // browser
      //
      this.browser.Location = new Point(8, 30);
      this.browser.Size = new Size(584, 400);
      this.browser.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      //
      // cancelButton
      //
      this.cancelButton.Location = new Point(512, 438);
      this.cancelButton.Size = new Size(80, 24);
      this.cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      this.cancelButton.DialogResult = DialogResult.Cancel;
      //
      // LoginDialog
      //
      this.CancelButton = this.cancelButton;
      this.ClientSize = new Size(600, 470);
      this.Controls.Add(this.addressLabel);
      this.Controls.Add(this.browser);
      this.Controls.Add(this.cancelButton);
      this.MinimizeBox = false;
      this.MaximizeBox = false;
      this.ShowInTaskbar = false;
      this.StartPosition = FormStartPosition.CenterParent;
      this.ResumeLayout(false);
    }
    #endregion
  }
}
