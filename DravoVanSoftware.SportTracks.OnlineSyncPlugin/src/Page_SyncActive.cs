/*
 * A settings page for a linked account that mirrors the Synchronizer singleton: each refresh
 * re-reads the photo URL, display name, last sync text, current task, progress and error text from
 * it. The page subscribes to the singleton's PropertyChanged in the constructor and unsubscribes
 * in Dispose. SynchronizerPropertyChanged brings each change onto the UI thread before
 * RefreshControls runs. Sign-out only calls Synchronizer.Instance.Logout, and the display follows
 * from the resulting change notification.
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
	/// <summary>
	/// Signed-in sync page: the account, the last sync, the running task with its progress and
	/// the last error, all read from the Synchronizer singleton, and sign-out.
	/// </summary>
	public class Page_SyncActive : UserControl, IDialogPage, INotifyPropertyChanged
	{
		private PropertyChangedEventHandler propertyChanged;

		private IContainer components = null;
		private TableLayoutPanel tableLayoutPanel;
		private Label titleLabel;
		private PictureBox userPictureBox;
		private Label nameLabel;
		private Label lastSyncLabel;
		private Label taskLabel;
		private DravoVanSoftware.Common.Visuals.ProgressBar progressBar;
		private Label errorLabel;
		private DravoVanSoftware.Common.Visuals.Button signOutButton;

		public Page_SyncActive()
		{
			InitializeComponent();
			signOutButton.Click += new EventHandler(OnSignOutButtonClick);
			// PictureBox shows InitialImage while the photo at ImageLocation loads, and ErrorImage
			// if loading fails.
			userPictureBox.InitialImage = CommonResources.Images.Hourglass16;
			userPictureBox.ErrorImage = CommonResources.Images.Error16;
			// Changes come from the worker thread too; the handler marshals to the UI thread.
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
			if (visualTheme == null) return;
			titleLabel.ForeColor = visualTheme.MainHeader;
			nameLabel.ForeColor = visualTheme.ControlText;
			lastSyncLabel.ForeColor = visualTheme.ControlText;
			taskLabel.ForeColor = visualTheme.ControlText;
			progressBar.ThemeChanged(visualTheme);
			signOutButton.ForeColor = visualTheme.ControlText;
		}

		public void UICultureChanged(CultureInfo culture)
		{
			titleLabel.Text = ResourceLookup.UI_Text_SyncActive;
			signOutButton.Text = ResourceLookup.UI_Text_SignOut;
			RefreshControls();
		}

		public string PageName
		{
			get { return ResourceLookup.UI_Text_SyncActive; }
		}

		#endregion

		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged
		{
			add { propertyChanged += value; }
			remove { propertyChanged -= value; }
		}

		#endregion

		private void SynchronizerPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// A notification that races with Dispose is ignored.
			if (IsDisposed) return;
			if (InvokeRequired)
			{
				// BeginInvoke needs a window handle, so without one the change is dropped and the
				// next ShowPage or UICultureChanged refreshes the page. BeginInvoke does not wait,
				// so the worker thread is not held up by the UI.
				if (IsHandleCreated)
					BeginInvoke(new MethodInvoker(RefreshControls));
				return;
			}
			RefreshControls();
		}

		/// <summary>
		/// The session ends; e-mail and password stay, so the page turns to Sync Inactive, where
		/// the user can sign in again.
		/// </summary>
		private void OnSignOutButtonClick(object sender, EventArgs e)
		{
			Synchronizer.Instance.Logout();
		}

		/// <summary>
		/// Progress follows SyncSettingsPage_SyncProgress: NaN means idle (no bar), +Infinity
		/// means not yet known (animated bar), anything else is the done fraction.
		/// </summary>
		private void RefreshControls()
		{
			string url = Synchronizer.Instance.UserProfilePhotoUrl;
			// A null or empty URL shows the bundled placeholder instead of loading anything.
			if (url != null && url.Length > 0)
				userPictureBox.ImageLocation = url;
			else
				userPictureBox.Image = Resources.NoProfilePhoto;
			nameLabel.Text = Synchronizer.Instance.UserDisplayName;
			lastSyncLabel.Text = string.Format(ResourceLookup.UI_Text_LastSyncDate, Synchronizer.Instance.LastSyncDateText);
			taskLabel.Visible = Synchronizer.Instance.TaskText.Length > 0;
			taskLabel.Text = Synchronizer.Instance.TaskText;
			float progress = Synchronizer.Instance.SyncProgress;
			// Traced: NaN hides the bar and only stops animation; +Infinity shows it animated; 0.4
			// stops animation and sets Percent to 0.4.
			progressBar.Visible = !float.IsNaN(progress);
			if (float.IsPositiveInfinity(progress))
			{
				progressBar.StartAnimation();
			}
			else
			{
				progressBar.StopAnimation();
				if (!float.IsNaN(progress)) progressBar.Percent = progress;
			}
			// errorLabel keeps the red colour from InitializeComponent, because ThemeChanged does
			// not recolour it. Its text is formatted even while the label is hidden.
			errorLabel.Visible = Synchronizer.Instance.ErrorText.Length > 0;
			errorLabel.Text = string.Format(ResourceLookup.UI_Text_SyncError, Synchronizer.Instance.ErrorText);
		}

		private void OnPropertyChanged(string propertyName)
		{
			if (propertyChanged != null)
				propertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// A new delegate for the same method and target removes the earlier one, because
				// delegates compare by both. Without this, the singleton would keep a reference to
				// the page and keep calling its handler.
				Synchronizer.Instance.PropertyChanged -= new PropertyChangedEventHandler(SynchronizerPropertyChanged);
				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The 60-pixel photo spans rows 1 and 2 in the 100-pixel column 0, beside the name and
		/// last-sync rows. The task, progress, error and sign-out controls take the auto-sized rows
		/// 3 to 6.
		/// </summary>
		private void InitializeComponent()
		{
			this.tableLayoutPanel = new TableLayoutPanel();
			this.titleLabel = new Label();
			this.userPictureBox = new PictureBox();
			this.nameLabel = new Label();
			this.lastSyncLabel = new Label();
			this.taskLabel = new Label();
			this.progressBar = new DravoVanSoftware.Common.Visuals.ProgressBar();
			this.errorLabel = new Label();
			this.signOutButton = new DravoVanSoftware.Common.Visuals.Button();
			this.tableLayoutPanel.SuspendLayout();
			((ISupportInitialize)(this.userPictureBox)).BeginInit();
			this.SuspendLayout();
			// 
			// tableLayoutPanel
			// 
			this.tableLayoutPanel.ColumnCount = 3;
			this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 100F));
			this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 300F));
			this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			this.tableLayoutPanel.Controls.Add(this.titleLabel, 1, 0);
			this.tableLayoutPanel.Controls.Add(this.userPictureBox, 0, 1);
			this.tableLayoutPanel.Controls.Add(this.nameLabel, 1, 1);
			this.tableLayoutPanel.Controls.Add(this.lastSyncLabel, 1, 2);
			this.tableLayoutPanel.Controls.Add(this.taskLabel, 1, 3);
			this.tableLayoutPanel.Controls.Add(this.progressBar, 1, 4);
			this.tableLayoutPanel.Controls.Add(this.errorLabel, 1, 5);
			this.tableLayoutPanel.Controls.Add(this.signOutButton, 1, 6);
			this.tableLayoutPanel.Dock = DockStyle.Fill;
			this.tableLayoutPanel.Location = new Point(0, 0);
			this.tableLayoutPanel.Name = "tableLayoutPanel";
			this.tableLayoutPanel.RowCount = 8;
			this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 65F));
			this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 45F));
			this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 35F));
			this.tableLayoutPanel.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			this.tableLayoutPanel.Size = new Size(600, 400);
			this.tableLayoutPanel.TabIndex = 1;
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
			this.titleLabel.TabIndex = 0;
			this.titleLabel.Text = "CloudSync Active";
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
			this.userPictureBox.TabIndex = 1;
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
			this.nameLabel.TabIndex = 2;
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
			this.lastSyncLabel.TabIndex = 3;
			this.lastSyncLabel.Text = "Last sync:";
			// 
			// taskLabel
			// 
			this.taskLabel.AutoSize = true;
			this.tableLayoutPanel.SetColumnSpan(this.taskLabel, 2);
			this.taskLabel.Location = new Point(100, 148);
			this.taskLabel.Margin = new Padding(0, 3, 3, 3);
			this.taskLabel.Name = "taskLabel";
			this.taskLabel.Size = new Size(0, 13);
			this.taskLabel.TabIndex = 4;
			// 
			// progressBar
			// 
			this.progressBar.Location = new Point(100, 167);
			this.progressBar.Margin = new Padding(0, 3, 3, 3);
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new Size(285, 22);
			this.progressBar.TabIndex = 5;
			// 
			// errorLabel
			// 
			this.errorLabel.AutoSize = true;
			this.tableLayoutPanel.SetColumnSpan(this.errorLabel, 2);
			this.errorLabel.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this.errorLabel.ForeColor = Color.Red;
			this.errorLabel.Location = new Point(100, 195);
			this.errorLabel.Margin = new Padding(0, 3, 3, 3);
			this.errorLabel.Name = "errorLabel";
			this.errorLabel.Size = new Size(0, 16);
			this.errorLabel.TabIndex = 6;
			// 
			// signOutButton
			// 
			this.signOutButton.AutoSize = true;
			this.signOutButton.BackColor = Color.Transparent;
			this.signOutButton.BorderColor = Color.FromArgb(((int)(((byte)(100)))), ((int)(((byte)(40)))), ((int)(((byte)(50)))), ((int)(((byte)(120)))));
			this.signOutButton.CenterImage = null;
			this.signOutButton.DialogResult = DialogResult.None;
			this.signOutButton.HyperlinkStyle = false;
			this.signOutButton.ImageMargin = 2;
			this.signOutButton.LeftImage = null;
			this.signOutButton.Location = new Point(103, 220);
			this.signOutButton.Name = "signOutButton";
			this.signOutButton.PushStyle = true;
			this.signOutButton.RightImage = null;
			this.signOutButton.Size = new Size(60, 22);
			this.signOutButton.TabIndex = 7;
			this.signOutButton.Text = "Sign Out";
			this.signOutButton.TextAlign = StringAlignment.Center;
			this.signOutButton.TextLeftMargin = 2;
			this.signOutButton.TextRightMargin = 2;
			// 
			// Page_SyncActive
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.tableLayoutPanel);
			this.MaximumSize = new Size(600, 400);
			this.Name = "Page_SyncActive";
			this.Size = new Size(600, 400);
			this.tableLayoutPanel.ResumeLayout(false);
			this.tableLayoutPanel.PerformLayout();
			((ISupportInitialize)(this.userPictureBox)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
