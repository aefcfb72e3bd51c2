/*
 * Dialog telling the user the account may no longer sync; Renew opens RemoteService.WebsiteUrl and
 * closes with OK, while Close or Escape closes with Cancel. ThemeChanged stores the theme that
 * OnPaint passes on to draw the button row.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using DravoVanSoftware.Common.Visuals;
using DravoVanSoftware.SportTracks.OnlineSyncPlugin.Service;

namespace DravoVanSoftware.SportTracks.OnlineSyncPlugin
{
	/// <summary>
	/// Tells the user the account may no longer sync. Renew opens the service's web site, where
	/// the subscription is managed.
	/// </summary>
	class SubscriptionExpiredDialog : Form
	{
		/// <summary>
		/// Null until ThemeChanged is called.
		/// </summary>
		private ITheme theme;

		public SubscriptionExpiredDialog()
		{
			InitializeComponent();
			Text = ResourceLookup.UI_Text_CloudSync;
			titleLabel.Text = ResourceLookup.UI_Text_OhNo;
			infoLabel.Text = ResourceLookup.UI_Text_SubscriptionExpired;
			renewButton.Text = ResourceLookup.UI_Text_RenewSubscription;
			closeButton.Text = CommonResources.Text.ActionClose;
			renewButton.Click += new EventHandler(OnRenewButtonClick);
		}

		public void ThemeChanged(ITheme visualTheme)
		{
			theme = visualTheme;
			// A null theme is still stored for OnPaint, but the colours keep their last values.
			if (visualTheme == null) return;
			BackColor = visualTheme.Control;
			titleLabel.ForeColor = visualTheme.MainHeader;
			infoLabel.ForeColor = visualTheme.ControlText;
			closeButton.ForeColor = visualTheme.ControlText;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			MessageDialog.DrawButtonRowBackground(e.Graphics, this, theme);
		}

		private void OnRenewButtonClick(object sender, EventArgs e)
		{
			// A failure to open the web site is only traced; the dialog still closes with OK.
			try
			{
				Process.Start(RemoteService.WebsiteUrl);
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.ToString());
			}
			DialogResult = DialogResult.OK;
			Close();
		}

		#region Embedded controls
		private Label titleLabel;
		private Label infoLabel;
		private RenewButton renewButton;
		private DravoVanSoftware.Common.Visuals.Button closeButton;

		private void InitializeComponent()
		{
			this.titleLabel = new Label();
			this.infoLabel = new Label();
			this.renewButton = new RenewButton();
			this.closeButton = new DravoVanSoftware.Common.Visuals.Button();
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
			this.infoLabel.Location = new Point(12, 48);
			this.infoLabel.Name = "infoLabel";
			this.infoLabel.Size = new Size(380, 48);
			this.infoLabel.TabIndex = 1;
			// 
			// renewButton
			// 
			this.renewButton.Location = new Point(12, 100);
			this.renewButton.Name = "renewButton";
			this.renewButton.Size = new Size(180, 30);
			this.renewButton.TabIndex = 2;
			this.renewButton.TextAlign = StringAlignment.Center;
			// 
			// closeButton
			// 
			this.closeButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
			this.closeButton.BackColor = Color.Transparent;
			this.closeButton.CenterImage = null;
			this.closeButton.DialogResult = DialogResult.Cancel;
			this.closeButton.HyperlinkStyle = false;
			this.closeButton.ImageMargin = 2;
			this.closeButton.LeftImage = null;
			this.closeButton.Location = new Point(312, 148);
			this.closeButton.Name = "closeButton";
			this.closeButton.PushStyle = true;
			this.closeButton.RightImage = null;
			this.closeButton.Size = new Size(80, 23);
			this.closeButton.TabIndex = 3;
			this.closeButton.TextAlign = StringAlignment.Center;
			this.closeButton.TextLeftMargin = 2;
			this.closeButton.TextRightMargin = 2;
			// 
			// SubscriptionExpiredDialog
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.closeButton;
			this.ClientSize = new Size(404, 183);
			this.Controls.Add(this.titleLabel);
			this.Controls.Add(this.infoLabel);
			this.Controls.Add(this.renewButton);
			this.Controls.Add(this.closeButton);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SubscriptionExpiredDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
