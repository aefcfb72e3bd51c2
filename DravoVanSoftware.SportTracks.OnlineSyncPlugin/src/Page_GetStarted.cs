/*
 * A settings page shown while no account is linked. It says whether sync is available and, if so,
 * offers buttons that open ConnectDialog in sign-up or sign-in mode. RefreshControls re-reads
 * Plugin.AllowSync on construction, ShowPage and UICultureChanged, so the offer follows the
 * licence state at those moments. A successful dialog hands its LoginInfo to
 * LoginCompleteHandler.FinishLogin together with the current logbook.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using System.Drawing;
using DravoVanSoftware.Common.Visuals;

namespace DravoVanSoftware.SportTracks.OnlineSyncPlugin
{
	/// <summary>
	/// Sync page for a logbook with no account. Sign-up and sign-in are offered only when the
	/// licence is known to include sync (Plugin.AllowSync); otherwise the page says it does not.
	/// </summary>
	public class Page_GetStarted : UserControl, IDialogPage, INotifyPropertyChanged
	{
		private PropertyChangedEventHandler propertyChanged;
		private ITheme theme;

		private IContainer components = null;
		private TableLayoutPanel tableLayoutPanel;
		private Label titleLabel;
		private Label accessAnywhereLabel;
		private Label availabilityLabel;
		private DravoVanSoftware.Common.Visuals.Button signUpButton;
		private DravoVanSoftware.Common.Visuals.Button signInButton;

		public Page_GetStarted()
		{
			InitializeComponent();
			signUpButton.Click += new EventHandler(OnSignUpButtonClick);
			signInButton.Click += new EventHandler(OnSignInButtonClick);
			RefreshControls();
		}

		#region IPage Members

		public string Title
		{
			get { return PageName; }
		}

		public Control CreatePageControl()
		{
			return this;
		}

		/// <summary>
		/// The licence check may have finished since the page was last shown, so the offer is
		/// looked at again.
		/// </summary>
		public void ShowPage(string bookmark)
		{
			RefreshControls();
		}

		public IPageStatus Status
		{
			get { return null; }
		}

		public bool HidePage()
		{
			return true;
		}

		public void ThemeChanged(ITheme visualTheme)
		{
			this.theme = visualTheme;
			if (visualTheme == null) return;
			titleLabel.ForeColor = visualTheme.MainHeader;
			accessAnywhereLabel.ForeColor = visualTheme.ControlText;
			availabilityLabel.ForeColor = visualTheme.ControlText;
			signUpButton.ForeColor = visualTheme.ControlText;
			signInButton.ForeColor = visualTheme.ControlText;
		}

		public void UICultureChanged(CultureInfo culture)
		{
			// The localized texts are set only here; until the host calls this, the designer's
			// English defaults show and accessAnywhereLabel stays empty.
			titleLabel.Text = ResourceLookup.UI_Text_GetStarted;
			accessAnywhereLabel.Text = ResourceLookup.Page_GetStarted_accessAnywhereLabel_Text;
			signUpButton.Text = ResourceLookup.UI_Text_SignUp;
			signInButton.Text = ResourceLookup.UI_Text_SignIn;
			RefreshControls();
		}

		public string PageName
		{
			get { return ResourceLookup.UI_Text_GetStarted; }
		}

		#endregion

		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged
		{
			add { propertyChanged += value; }
			remove { propertyChanged -= value; }
		}

		#endregion

		/// <summary>
		/// Read fresh on every access; false while the plugin instance is not yet set.
		/// </summary>
		private bool AllowSync
		{
			get { return Plugin.Instance != null && Plugin.Instance.AllowSync; }
		}

		private void RefreshControls()
		{
			availabilityLabel.Text = AllowSync ? ResourceLookup.UI_Text_AvailableNow : ResourceLookup.UI_Text_Licensing_Error_SyncNotAvailable;
			// Both buttons hide together, so Connect can only be reached while AllowSync was true
			// at the last refresh.
			signUpButton.Visible = AllowSync;
			signInButton.Visible = AllowSync;
		}

		private void OnSignUpButtonClick(object sender, EventArgs e)
		{
			Connect(true);
		}

		private void OnSignInButtonClick(object sender, EventArgs e)
		{
			Connect(false);
		}

		/// <summary>
		/// Either button opens the connect dialog in its mode; the user may switch modes there.
		/// </summary>
		private void Connect(bool signup)
		{
			ConnectDialog dialog = new ConnectDialog();
			// The page's stored theme is passed on, so the dialog matches the page; a null theme
			// leaves the dialog's default colours.
			dialog.ThemeChanged(theme);
			dialog.CanSignup = true;
			dialog.Signup = signup;
			// Cancel, or OK without an account, changes nothing.
			if (dialog.ShowDialog() == DialogResult.OK && dialog.LoginInfo != null)
				LoginCompleteHandler.FinishLogin(Plugin.Instance.Application.Logbook, dialog.LoginInfo);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Column 0 is a fixed 100-pixel indent and the last column takes the remaining width. The
		/// labels spanning columns 1 to 3 and the two buttons in columns 1 and 2 therefore sit
		/// left-aligned after the indent.
		/// </summary>
		private void InitializeComponent()
		{
			this.tableLayoutPanel = new TableLayoutPanel();
			this.titleLabel = new Label();
			this.accessAnywhereLabel = new Label();
			this.availabilityLabel = new Label();
			this.signUpButton = new DravoVanSoftware.Common.Visuals.Button();
			this.signInButton = new DravoVanSoftware.Common.Visuals.Button();
			this.tableLayoutPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// tableLayoutPanel
			// 
			this.tableLayoutPanel.ColumnCount = 4;
			this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 100F));
			this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
			this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
			this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			this.tableLayoutPanel.Controls.Add(this.titleLabel, 1, 0);
			this.tableLayoutPanel.Controls.Add(this.accessAnywhereLabel, 1, 1);
			this.tableLayoutPanel.Controls.Add(this.availabilityLabel, 1, 2);
			this.tableLayoutPanel.Controls.Add(this.signUpButton, 1, 3);
			this.tableLayoutPanel.Controls.Add(this.signInButton, 2, 3);
			this.tableLayoutPanel.Dock = DockStyle.Fill;
			this.tableLayoutPanel.Location = new Point(0, 0);
			this.tableLayoutPanel.Name = "tableLayoutPanel";
			this.tableLayoutPanel.RowCount = 5;
			this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 65F));
			this.tableLayoutPanel.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			this.tableLayoutPanel.Size = new Size(600, 400);
			this.tableLayoutPanel.TabIndex = 0;
			// 
			// titleLabel
			// 
			this.titleLabel.Anchor = ((AnchorStyles)(((AnchorStyles.Bottom | AnchorStyles.Left)
				| AnchorStyles.Right)));
			this.titleLabel.AutoSize = true;
			this.tableLayoutPanel.SetColumnSpan(this.titleLabel, 3);
			this.titleLabel.Font = new Font("Tahoma", 21.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this.titleLabel.Location = new Point(103, 30);
			this.titleLabel.Name = "titleLabel";
			this.titleLabel.Size = new Size(494, 35);
			this.titleLabel.TabIndex = 0;
			this.titleLabel.Text = "Get Started";
			this.titleLabel.TextAlign = ContentAlignment.BottomLeft;
			// 
			// accessAnywhereLabel
			// 
			this.accessAnywhereLabel.AutoSize = true;
			this.tableLayoutPanel.SetColumnSpan(this.accessAnywhereLabel, 3);
			this.accessAnywhereLabel.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.accessAnywhereLabel.Location = new Point(100, 75);
			this.accessAnywhereLabel.Margin = new Padding(0, 10, 3, 3);
			this.accessAnywhereLabel.MaximumSize = new Size(480, 0);
			this.accessAnywhereLabel.Name = "accessAnywhereLabel";
			this.accessAnywhereLabel.Size = new Size(0, 16);
			this.accessAnywhereLabel.TabIndex = 1;
			// 
			// availabilityLabel
			// 
			this.availabilityLabel.AutoSize = true;
			this.tableLayoutPanel.SetColumnSpan(this.availabilityLabel, 3);
			this.availabilityLabel.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this.availabilityLabel.Location = new Point(100, 100);
			this.availabilityLabel.Margin = new Padding(0, 10, 3, 3);
			this.availabilityLabel.Name = "availabilityLabel";
			this.availabilityLabel.Size = new Size(0, 16);
			this.availabilityLabel.TabIndex = 2;
			// 
			// signUpButton
			// 
			this.signUpButton.AutoSize = true;
			this.signUpButton.BackColor = Color.Transparent;
			this.signUpButton.BorderColor = Color.FromArgb(((int)(((byte)(100)))), ((int)(((byte)(40)))), ((int)(((byte)(50)))), ((int)(((byte)(120)))));
			this.signUpButton.CenterImage = null;
			this.signUpButton.DialogResult = DialogResult.None;
			this.signUpButton.HyperlinkStyle = false;
			this.signUpButton.ImageMargin = 2;
			this.signUpButton.LeftImage = null;
			this.signUpButton.Location = new Point(103, 130);
			this.signUpButton.Margin = new Padding(3, 15, 3, 3);
			this.signUpButton.Name = "signUpButton";
			this.signUpButton.PushStyle = true;
			this.signUpButton.RightImage = null;
			this.signUpButton.Size = new Size(75, 22);
			this.signUpButton.TabIndex = 3;
			this.signUpButton.Text = "Sign Up";
			this.signUpButton.TextAlign = StringAlignment.Center;
			this.signUpButton.TextLeftMargin = 2;
			this.signUpButton.TextRightMargin = 2;
			// 
			// signInButton
			// 
			this.signInButton.AutoSize = true;
			this.signInButton.BackColor = Color.Transparent;
			this.signInButton.BorderColor = Color.FromArgb(((int)(((byte)(100)))), ((int)(((byte)(40)))), ((int)(((byte)(50)))), ((int)(((byte)(120)))));
			this.signInButton.CenterImage = null;
			this.signInButton.DialogResult = DialogResult.None;
			this.signInButton.HyperlinkStyle = false;
			this.signInButton.ImageMargin = 2;
			this.signInButton.LeftImage = null;
			this.signInButton.Location = new Point(184, 130);
			this.signInButton.Margin = new Padding(3, 15, 3, 3);
			this.signInButton.Name = "signInButton";
			this.signInButton.PushStyle = true;
			this.signInButton.RightImage = null;
			this.signInButton.Size = new Size(75, 22);
			this.signInButton.TabIndex = 4;
			this.signInButton.Text = "Sign In";
			this.signInButton.TextAlign = StringAlignment.Center;
			this.signInButton.TextLeftMargin = 2;
			this.signInButton.TextRightMargin = 2;
			// 
			// Page_GetStarted
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.tableLayoutPanel);
			this.MaximumSize = new Size(600, 400);
			this.Name = "Page_GetStarted";
			this.Size = new Size(600, 400);
			this.tableLayoutPanel.ResumeLayout(false);
			this.tableLayoutPanel.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}
