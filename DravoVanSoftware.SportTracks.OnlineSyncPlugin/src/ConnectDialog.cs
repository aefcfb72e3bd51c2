/*
 * Collects an e-mail, a password and, when opening an account, a full name, checks them locally,
 * then calls the service on the UI thread. RefreshMode rebuilds the mode-dependent texts and
 * fields whenever signup or canSignup changes, whether from the properties or the mode link. A
 * click on the first button runs CheckEntries, then UserSignup in sign-up mode, then
 * Synchronizer.Signin in both modes. Only a writable account sets loginInfo and closes the dialog
 * with OK, so callers set the properties before ShowDialog and read LoginInfo afterwards.
 */
using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DravoVanSoftware.Common.Visuals;
using DravoVanSoftware.SportTracks.OnlineSyncPlugin.Service;

namespace DravoVanSoftware.SportTracks.OnlineSyncPlugin
{
	/// <summary>
	/// Signs in to the sync service, or opens an account and then signs in. The dialog closes with
	/// OK only once LoginInfo holds a signed-in account; every refusal is shown in the dialog.
	/// </summary>
	class ConnectDialog : Form
	{
		#region Members
		private bool signup;
		/// <summary>
		/// Starts true, so the mode link is shown unless a caller turns it off.
		/// </summary>
		private bool canSignup = true;
		private RemoteService.LoginInfo loginInfo;
		private ITheme theme;
		#endregion

		public ConnectDialog()
		{
			InitializeComponent();
			Text = ResourceLookup.ConnectDialog_Title;
			titleLabel.Text = ResourceLookup.ConnectDialog_titleLabel_Text;
			emailLabel.Text = ResourceLookup.ConnectDialog_emailLabel_Text;
			fullnameLabel.Text = ResourceLookup.ConnectDialog_fullnameLabel_Text;
			passwordLabel.Text = ResourceLookup.ConnectDialog_passwordLabel_Text;
			cancelButton.Text = CommonResources.Text.ActionCancel;
			okButton.Click += new EventHandler(OnOkButtonClick);
			modeLink.LinkClicked += new LinkLabelLinkClickedEventHandler(OnModeLinkClicked);
			RefreshMode();
		}

		#region Properties
		/// <summary>
		/// True to open an account, false to sign in.
		/// </summary>
		public bool Signup
		{
			set { signup = value; RefreshMode(); }
		}

		/// <summary>
		/// Whether the user may switch between signing in and signing up.
		/// </summary>
		public bool CanSignup
		{
			set { canSignup = value; RefreshMode(); }
		}

		public string Email
		{
			set { emailTextBox.Text = value ?? ""; }
		}

		/// <summary>
		/// The signed-in account after OK; otherwise null.
		/// </summary>
		internal RemoteService.LoginInfo LoginInfo
		{
			get { return loginInfo; }
		}
		#endregion

		public void ThemeChanged(ITheme visualTheme)
		{
			theme = visualTheme;
			if (visualTheme == null) return;
			BackColor = visualTheme.Control;
			ForeColor = visualTheme.ControlText;
			titleLabel.ForeColor = visualTheme.MainHeader;
			okButton.ForeColor = visualTheme.ControlText;
			cancelButton.ForeColor = visualTheme.ControlText;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			MessageDialog.DrawButtonRowBackground(e.Graphics, this, theme);
		}

		private void RefreshMode()
		{
			infoLabel.Text = signup ? ResourceLookup.ConnectDialog_signupLabel_Text : ResourceLookup.ConnectDialog_signinLabel_Text;
			fullnameLabel.Visible = signup;
			fullnameTextBox.Visible = signup;
			okButton.Text = signup ? ResourceLookup.UI_Text_SignUp : ResourceLookup.UI_Text_SignIn;
			modeLink.Visible = canSignup;
			modeLink.Text = signup ? ResourceLookup.ConnectDialog_modeSigninLink_Text : ResourceLookup.ConnectDialog_modeSignupLink_Text;
			// Clearing the status here drops a message that belonged to the other mode.
			ShowError("");
		}

		private void OnModeLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			signup = !signup;
			RefreshMode();
		}

		private void ShowError(string text)
		{
			statusLabel.ForeColor = Color.Red;
			statusLabel.Text = text;
		}

		/// <summary>
		/// The first missing or malformed entry, as a message; null when all is well.
		/// </summary>
		private string CheckEntries()
		{
			string email = emailTextBox.Text.Trim();
			if (email.Length == 0)
				return ResourceLookup.UI_Text_EmailRequired;
			if (!Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$"))
				return ResourceLookup.UI_Text_InvalidEmail;
			if (signup && fullnameTextBox.Text.Trim().Length == 0)
				return ResourceLookup.UI_Text_FullnameRequired;
			// The password is checked untrimmed, so spaces alone count as an entry.
			if (passwordTextBox.Text.Length == 0)
				return ResourceLookup.UI_Text_PasswordRequired;
			return null;
		}

		private void OnOkButtonClick(object sender, EventArgs e)
		{
			string error = CheckEntries();
			if (error != null)
			{
				ShowError(error);
				return;
			}

			string email = emailTextBox.Text.Trim();
			string password = passwordTextBox.Text;
			statusLabel.ForeColor = ForeColor;
			statusLabel.Text = ResourceLookup.UI_Text_LoggingIn;
			// The service calls below block the UI thread, so the label is repainted now;
			// otherwise the new text would not appear until they return.
			statusLabel.Refresh();
			Cursor.Current = Cursors.WaitCursor;
			try
			{
				// After a successful sign-up, control falls through to the sign-in below with the
				// same e-mail and password, so the new account is signed in without a second
				// click.
				if (signup)
				{
					// With no plugin or application, the licence id is passed on as null.
					string licenseId = (Plugin.Instance != null && Plugin.Instance.Application != null) ? Plugin.Instance.Application.LicenseId : null;
					RemoteService.SignupResult result = RemoteService.UserSignup(email, fullnameTextBox.Text.Trim(), password, licenseId);
					if (result != RemoteService.SignupResult.Ok)
					{
						ShowError(SignupErrorText(result));
						return;
					}
					MessageDialog.Show(ResourceLookup.UI_Text_SignupSuccessful, ResourceLookup.ConnectDialog_Title, MessageBoxButtons.OK, MessageBoxIcon.Information);
				}

				RemoteService.LoginInfo info = Synchronizer.Signin(email, password);
				if (info == null)
				{
					ShowError(ResourceLookup.UI_Text_IncorrectUsernamePassword);
					return;
				}
				// A read-only account cannot sync, so it is not taken.
				if (info.ReadOnly)
				{
					ShowError(ResourceLookup.UI_Text_ReadOnlyAccess);
					return;
				}
				loginInfo = info;
				DialogResult = DialogResult.OK;
				Close();
			}
			catch (Exception ex)
			{
				// Any exception from the service calls is shown with its message, and the dialog
				// stays open for another try.
				ShowError(ResourceLookup.UI_Text_CouldNotAccessAccount + " " + ex.Message);
			}
			finally
			{
				// This also runs on each early return inside try, so the wait cursor is reset on
				// every path.
				Cursor.Current = Cursors.Default;
			}
		}

		private static string SignupErrorText(RemoteService.SignupResult result)
		{
			switch (result)
			{
				case RemoteService.SignupResult.EmailExists: return ResourceLookup.UI_Text_SignupError_EmailExists;
				case RemoteService.SignupResult.InvalidLicense: return ResourceLookup.UI_Text_SignupError_InvalidLicense;
				case RemoteService.SignupResult.AccountMaxExceeded: return ResourceLookup.UI_Text_SignupError_AccountMaxExceeded;
			}
			// Any other result, including values not listed, gets the generic sign-up message.
			return ResourceLookup.UI_Text_CouldNotSignup;
		}

		#region Embedded controls
		private Label titleLabel;
		private Label infoLabel;
		private Label emailLabel;
		private System.Windows.Forms.TextBox emailTextBox;
		private Label fullnameLabel;
		private System.Windows.Forms.TextBox fullnameTextBox;
		private Label passwordLabel;
		private System.Windows.Forms.TextBox passwordTextBox;
		private LinkLabel modeLink;
		private Label statusLabel;
		private DravoVanSoftware.Common.Visuals.Button okButton;
		private DravoVanSoftware.Common.Visuals.Button cancelButton;

		/// <summary>
		/// okButton has DialogResult.None, so Enter or a click runs OnOkButtonClick without closing
		/// the form; only that handler sets DialogResult to OK. The full-name row sits below the
		/// password row and is hidden in sign-in mode.
		/// </summary>
		private void InitializeComponent()
		{
			this.titleLabel = new Label();
			this.infoLabel = new Label();
			this.emailLabel = new Label();
			this.emailTextBox = new System.Windows.Forms.TextBox();
			this.fullnameLabel = new Label();
			this.fullnameTextBox = new System.Windows.Forms.TextBox();
			this.passwordLabel = new Label();
			this.passwordTextBox = new System.Windows.Forms.TextBox();
			this.modeLink = new LinkLabel();
			this.statusLabel = new Label();
			this.okButton = new DravoVanSoftware.Common.Visuals.Button();
			this.cancelButton = new DravoVanSoftware.Common.Visuals.Button();
			this.SuspendLayout();
			// 
			// titleLabel
			// 
			this.titleLabel.AutoSize = true;
			this.titleLabel.Font = new Font("Tahoma", 14.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this.titleLabel.Location = new Point(12, 12);
			this.titleLabel.Name = "titleLabel";
			this.titleLabel.TabIndex = 0;
			// 
			// infoLabel
			// 
			this.infoLabel.Location = new Point(12, 45);
			this.infoLabel.Name = "infoLabel";
			this.infoLabel.Size = new Size(370, 30);
			this.infoLabel.TabIndex = 1;
			// 
			// emailLabel
			// 
			this.emailLabel.AutoSize = true;
			this.emailLabel.Location = new Point(12, 83);
			this.emailLabel.Name = "emailLabel";
			this.emailLabel.TabIndex = 2;
			// 
			// emailTextBox
			// 
			this.emailTextBox.Location = new Point(110, 80);
			this.emailTextBox.Name = "emailTextBox";
			this.emailTextBox.Size = new Size(270, 20);
			this.emailTextBox.TabIndex = 3;
			// 
			// fullnameLabel
			// 
			this.fullnameLabel.AutoSize = true;
			this.fullnameLabel.Location = new Point(12, 139);
			this.fullnameLabel.Name = "fullnameLabel";
			this.fullnameLabel.TabIndex = 6;
			// 
			// fullnameTextBox
			// 
			this.fullnameTextBox.Location = new Point(110, 136);
			this.fullnameTextBox.Name = "fullnameTextBox";
			this.fullnameTextBox.Size = new Size(270, 20);
			this.fullnameTextBox.TabIndex = 7;
			// 
			// passwordLabel
			// 
			this.passwordLabel.AutoSize = true;
			this.passwordLabel.Location = new Point(12, 111);
			this.passwordLabel.Name = "passwordLabel";
			this.passwordLabel.TabIndex = 4;
			// 
			// passwordTextBox
			// 
			this.passwordTextBox.Location = new Point(110, 108);
			this.passwordTextBox.Name = "passwordTextBox";
			this.passwordTextBox.Size = new Size(270, 20);
			this.passwordTextBox.TabIndex = 5;
			this.passwordTextBox.UseSystemPasswordChar = true;
			// 
			// modeLink
			// 
			this.modeLink.AutoSize = true;
			this.modeLink.Location = new Point(110, 166);
			this.modeLink.Name = "modeLink";
			this.modeLink.TabIndex = 8;
			this.modeLink.TabStop = true;
			// 
			// statusLabel
			// 
			this.statusLabel.Location = new Point(12, 188);
			this.statusLabel.Name = "statusLabel";
			this.statusLabel.Size = new Size(370, 32);
			this.statusLabel.TabIndex = 9;
			// 
			// okButton
			// 
			this.okButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
			this.okButton.BackColor = Color.Transparent;
			this.okButton.CenterImage = null;
			this.okButton.DialogResult = DialogResult.None;
			this.okButton.HyperlinkStyle = false;
			this.okButton.ImageMargin = 2;
			this.okButton.LeftImage = null;
			this.okButton.Location = new Point(224, 234);
			this.okButton.Name = "okButton";
			this.okButton.PushStyle = true;
			this.okButton.RightImage = null;
			this.okButton.Size = new Size(75, 23);
			this.okButton.TabIndex = 10;
			this.okButton.TextAlign = StringAlignment.Center;
			this.okButton.TextLeftMargin = 2;
			this.okButton.TextRightMargin = 2;
			// 
			// cancelButton
			// 
			this.cancelButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
			this.cancelButton.BackColor = Color.Transparent;
			this.cancelButton.CenterImage = null;
			this.cancelButton.DialogResult = DialogResult.Cancel;
			this.cancelButton.HyperlinkStyle = false;
			this.cancelButton.ImageMargin = 2;
			this.cancelButton.LeftImage = null;
			this.cancelButton.Location = new Point(305, 234);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.PushStyle = true;
			this.cancelButton.RightImage = null;
			this.cancelButton.Size = new Size(75, 23);
			this.cancelButton.TabIndex = 11;
			this.cancelButton.TextAlign = StringAlignment.Center;
			this.cancelButton.TextLeftMargin = 2;
			this.cancelButton.TextRightMargin = 2;
			// 
			// ConnectDialog
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new Size(394, 269);
			this.Controls.Add(this.titleLabel);
			this.Controls.Add(this.infoLabel);
			this.Controls.Add(this.emailLabel);
			this.Controls.Add(this.emailTextBox);
			this.Controls.Add(this.passwordLabel);
			this.Controls.Add(this.passwordTextBox);
			this.Controls.Add(this.fullnameLabel);
			this.Controls.Add(this.fullnameTextBox);
			this.Controls.Add(this.modeLink);
			this.Controls.Add(this.statusLabel);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.cancelButton);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ConnectDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
