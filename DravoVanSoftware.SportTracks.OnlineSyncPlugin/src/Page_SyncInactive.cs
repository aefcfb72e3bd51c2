/*
 * A user control page that shows the signed-in user's photo, name, last sync date, current task
 * and error text, all read from the shared Synchronizer. It refreshes these whenever the
 * Synchronizer raises PropertyChanged, moving the refresh onto the UI thread when needed. Its
 * sign-in button opens a ConnectDialog and passes any login it returns to
 * LoginCompleteHandler.FinishLogin with the application's logbook.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using System.Drawing;
using DravoVanSoftware.Common.Visuals;
using DravoVanSoftware.SportTracks.OnlineSyncPlugin.Properties;

namespace DravoVanSoftware.SportTracks.OnlineSyncPlugin
{
	public class Page_SyncInactive : UserControl, IDialogPage, INotifyPropertyChanged
	{
		/// <summary>
		/// Backing delegate for the explicit PropertyChanged event.
		/// </summary>
		private PropertyChangedEventHandler propertyChanged;
		/// <summary>
		/// Kept from ThemeChanged so the sign-in dialog can use the same theme; it is null until
		/// ThemeChanged runs.
		/// </summary>
		private ITheme theme;

		private IContainer components = null;
		private TableLayoutPanel tableLayoutPanel;
		private PictureBox pictureBox;
		private Label titleLabel;
		private PictureBox userPictureBox;
		private Label nameLabel;
		private Label lastSyncLabel;
		private DravoVanSoftware.Common.Visuals.Button signInButton;
		private Label errorLabel;
		private Label taskLabel;

      public Page_SyncInactive()
      {
      	InitializeComponent();
         signInButton.Click += new EventHandler(OnSignInButtonClick);
         // These images are used by the PictureBox while a remote profile photo loads and when
         // loading it fails.
         userPictureBox.InitialImage = CommonResources.Images.Hourglass16;
         userPictureBox.ErrorImage = CommonResources.Images.Error16;
			// Subscribes to the singleton, so Synchronizer changes reach this page for as long as
			// the handler stays attached.
			Synchronizer.Instance.PropertyChanged += new PropertyChangedEventHandler(SynchronizerPropertyChanged);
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

      public void ShowPage(string bookmark)
      {
      	RefreshControls();
      }

      /// <summary>
      /// No status is reported for this page.
      /// </summary>
      public IPageStatus Status
      {
         get { return null; }
      }

      /// <summary>
      /// Returning true always lets the page be hidden.
      /// </summary>
      public bool HidePage()
      {
         return true;
      }

      public void ThemeChanged(ITheme visualTheme)
      {
         this.theme = visualTheme;
         titleLabel.ForeColor = visualTheme.MainHeader;
		   nameLabel.ForeColor = visualTheme.ControlText;
		   lastSyncLabel.ForeColor = visualTheme.ControlText;
			taskLabel.ForeColor = visualTheme.ControlText;
		   signInButton.ForeColor = visualTheme.ControlText;
      }

      public void UICultureChanged(CultureInfo culture)
      {
         titleLabel.Text = ResourceLookup.UI_Text_SyncInactive;
		   // The last sync date text is read at the moment the culture changes.
		   lastSyncLabel.Text = string.Format(ResourceLookup.UI_Text_LastSyncDate, Synchronizer.Instance.LastSyncDateText);
		   signInButton.Text = ResourceLookup.UI_Text_SignIn;
      }

      public string PageName
      {
         get { return ResourceLookup.UI_Text_SyncInactive; }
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
		/// The Synchronizer may raise events off the UI thread; BeginInvoke queues the refresh onto
		/// the control's thread without blocking the caller.
		/// </summary>
		private void SynchronizerPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (InvokeRequired)
			{
				MethodInvoker r = delegate
				{
					RefreshControls();
				};
				BeginInvoke(r);
				return;
			}

			RefreshControls();
		}

		/// <summary>
		/// Sign-up is turned off, and a known email is filled in so the user only has to enter the
		/// password.
		/// </summary>
		private void OnSignInButtonClick(object sender, EventArgs e)
		{
			ConnectDialog dialog = new ConnectDialog();
			dialog.ThemeChanged(theme);
			dialog.Signup = false;
			dialog.CanSignup = false;
			if (Synchronizer.Instance.UserEmail != null)
				dialog.Email = Synchronizer.Instance.UserEmail;
			// The login is finished only when the dialog returns OK and also produced login info.
			if (dialog.ShowDialog() == DialogResult.OK && dialog.LoginInfo != null)
				LoginCompleteHandler.FinishLogin(Plugin.Instance.Application.Logbook, dialog.LoginInfo);
		}

		/// <summary>
		/// Called from the constructor, ShowPage and every Synchronizer change, so the labels
		/// always reflect the Synchronizer's current values.
		/// </summary>
		private void RefreshControls()
		{
			string url = Synchronizer.Instance.UserProfilePhotoUrl;
			// A photo URL is loaded by location; without one, the bundled placeholder image is
			// shown.
			if (url != null)
				userPictureBox.ImageLocation = url;
			else
				userPictureBox.Image = Resources.NoProfilePhoto;
			nameLabel.Text = Synchronizer.Instance.UserDisplayName;
			lastSyncLabel.Text = string.Format(ResourceLookup.UI_Text_LastSyncDate, Synchronizer.Instance.LastSyncDateText);
			// The task and error labels are hidden when their text is empty, so empty rows take no
			// space.
			taskLabel.Visible = Synchronizer.Instance.TaskText.Length > 0;
			taskLabel.Text = Synchronizer.Instance.TaskText;
			errorLabel.Visible = Synchronizer.Instance.ErrorText.Length > 0;
			errorLabel.Text = string.Format(ResourceLookup.UI_Text_SyncError, Synchronizer.Instance.ErrorText);
		}

		private void OnPropertyChanged(string propertyName)
		{
			if (propertyChanged != null)
				propertyChanged(this, new PropertyChangedEventArgs(propertyName));
	   }

		/// <summary>
		/// Disposes the designer container, if one exists, before the base control.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Lays out a 3-column, 7-row table with a fixed 100-pixel column for the images. The user
		/// photo spans rows 1 and 2, and the final percentage row takes up the leftover height.
		/// </summary>
		private void InitializeComponent()
		{
			this.tableLayoutPanel = new TableLayoutPanel();
			this.errorLabel = new Label();
			this.taskLabel = new Label();
			this.pictureBox = new PictureBox();
			this.titleLabel = new Label();
			this.userPictureBox = new PictureBox();
			this.nameLabel = new Label();
			this.lastSyncLabel = new Label();
			this.signInButton = new DravoVanSoftware.Common.Visuals.Button();
			this.tableLayoutPanel.SuspendLayout();
			((ISupportInitialize)(this.pictureBox)).BeginInit();
			((ISupportInitialize)(this.userPictureBox)).BeginInit();
			this.SuspendLayout();
			// 
			// tableLayoutPanel
			// 
			this.tableLayoutPanel.ColumnCount = 3;
			this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 100F));
			this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
			this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			this.tableLayoutPanel.Controls.Add(this.errorLabel, 1, 4);
			this.tableLayoutPanel.Controls.Add(this.taskLabel, 1, 3);
			this.tableLayoutPanel.Controls.Add(this.pictureBox, 0, 0);
			this.tableLayoutPanel.Controls.Add(this.titleLabel, 1, 0);
			this.tableLayoutPanel.Controls.Add(this.userPictureBox, 0, 1);
			this.tableLayoutPanel.Controls.Add(this.nameLabel, 1, 1);
			this.tableLayoutPanel.Controls.Add(this.lastSyncLabel, 1, 2);
			this.tableLayoutPanel.Controls.Add(this.signInButton, 1, 5);
			this.tableLayoutPanel.Dock = DockStyle.Fill;
			this.tableLayoutPanel.Location = new Point(0, 0);
			this.tableLayoutPanel.Name = "tableLayoutPanel";
			this.tableLayoutPanel.RowCount = 7;
			this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 65F));
			this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 45F));
			this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 35F));
			this.tableLayoutPanel.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			this.tableLayoutPanel.Size = new Size(600, 400);
			this.tableLayoutPanel.TabIndex = 1;
			// 
			// errorLabel
			// 
			this.errorLabel.AutoSize = true;
			this.tableLayoutPanel.SetColumnSpan(this.errorLabel, 2);
			this.errorLabel.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this.errorLabel.ForeColor = Color.Red;
			this.errorLabel.Location = new Point(100, 167);
			this.errorLabel.Margin = new Padding(0, 3, 3, 3);
			this.errorLabel.Name = "errorLabel";
			this.errorLabel.Size = new Size(0, 16);
			this.errorLabel.TabIndex = 8;
			// 
			// taskLabel
			// 
			this.taskLabel.AutoSize = true;
			this.tableLayoutPanel.SetColumnSpan(this.taskLabel, 2);
			this.taskLabel.Location = new Point(100, 148);
			this.taskLabel.Margin = new Padding(0, 3, 3, 3);
			this.taskLabel.Name = "taskLabel";
			this.taskLabel.Size = new Size(0, 13);
			this.taskLabel.TabIndex = 7;
			// 
			// pictureBox
			// 
			this.pictureBox.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
				| AnchorStyles.Left)
				| AnchorStyles.Right)));
			this.pictureBox.Image = Resources.BrokenCloudSmall;
			this.pictureBox.Location = new Point(0, 0);
			this.pictureBox.Margin = new Padding(0);
			this.pictureBox.Name = "pictureBox";
			this.pictureBox.Size = new Size(100, 65);
			this.pictureBox.TabIndex = 0;
			this.pictureBox.TabStop = false;
			// 
			// titleLabel
			// 
			this.titleLabel.Anchor = ((AnchorStyles)(((AnchorStyles.Bottom | AnchorStyles.Left)
				| AnchorStyles.Right)));
			this.titleLabel.AutoSize = true;
			this.tableLayoutPanel.SetColumnSpan(this.titleLabel, 2);
			this.titleLabel.Font = new Font("Tahoma", 21.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this.titleLabel.Location = new Point(103, 30);
			this.titleLabel.Name = "titleLabel";
			this.titleLabel.Size = new Size(494, 35);
			this.titleLabel.TabIndex = 1;
			this.titleLabel.Text = "CloudSync Inactive";
			this.titleLabel.TextAlign = ContentAlignment.BottomLeft;
			// 
			// userPictureBox
			// 
			this.userPictureBox.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
				| AnchorStyles.Left)
				| AnchorStyles.Right)));
			this.userPictureBox.Location = new Point(20, 75);
			this.userPictureBox.Margin = new Padding(20, 10, 20, 10);
			this.userPictureBox.Name = "userPictureBox";
			this.tableLayoutPanel.SetRowSpan(this.userPictureBox, 2);
			this.userPictureBox.Size = new Size(60, 60);
			this.userPictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
			this.userPictureBox.TabIndex = 2;
			this.userPictureBox.TabStop = false;
			// 
			// nameLabel
			// 
			this.nameLabel.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
				| AnchorStyles.Left)
				| AnchorStyles.Right)));
			this.nameLabel.AutoSize = true;
			this.tableLayoutPanel.SetColumnSpan(this.nameLabel, 2);
			this.nameLabel.Font = new Font("Microsoft Sans Serif", 15.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.nameLabel.Location = new Point(100, 71);
			this.nameLabel.Margin = new Padding(0, 6, 3, 6);
			this.nameLabel.Name = "nameLabel";
			this.nameLabel.Size = new Size(497, 33);
			this.nameLabel.TabIndex = 3;
			this.nameLabel.TextAlign = ContentAlignment.BottomLeft;
			// 
			// lastSyncLabel
			// 
			this.lastSyncLabel.AutoSize = true;
			this.tableLayoutPanel.SetColumnSpan(this.lastSyncLabel, 2);
			this.lastSyncLabel.Location = new Point(100, 113);
			this.lastSyncLabel.Margin = new Padding(0, 3, 3, 3);
			this.lastSyncLabel.Name = "lastSyncLabel";
			this.lastSyncLabel.Size = new Size(55, 13);
			this.lastSyncLabel.TabIndex = 4;
			this.lastSyncLabel.Text = "Last sync:";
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
			this.signInButton.Location = new Point(103, 189);
			this.signInButton.Name = "signInButton";
			this.signInButton.PushStyle = true;
			this.signInButton.RightImage = null;
			this.signInButton.Size = new Size(52, 22);
			this.signInButton.TabIndex = 5;
			this.signInButton.Text = "Sign In";
			this.signInButton.TextAlign = StringAlignment.Center;
			this.signInButton.TextLeftMargin = 2;
			this.signInButton.TextRightMargin = 2;
			// 
			// Page_SyncInactive
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.tableLayoutPanel);
			this.MaximumSize = new Size(600, 400);
			this.Name = "Page_SyncInactive";
			this.Size = new Size(600, 400);
			this.tableLayoutPanel.ResumeLayout(false);
			this.tableLayoutPanel.PerformLayout();
			((ISupportInitialize)(this.pictureBox)).EndInit();
			((ISupportInitialize)(this.userPictureBox)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
