/*
 * A fixed-size modal offer with a title, one line of text and two buttons; the caller reads the
 * ShowDialog result, where the first button gives OK and the second Cancel, and Enter and Escape
 * give the same two results.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DravoVanSoftware.Common.Visuals;

namespace DravoVanSoftware.SportTracks.OnlineSyncPlugin
{
	/// <summary>
	/// The offer shown once the licence is found to include sync. OK means the user wants to
	/// connect; "No thanks" cancels.
	/// </summary>
	class AvailableNowDialog : Form
	{
		private ITheme theme;

		public AvailableNowDialog()
		{
			InitializeComponent();
			Text = ResourceLookup.UI_Text_CloudSync;
			titleLabel.Text = ResourceLookup.UI_Text_AvailableNow;
			infoLabel.Text = ResourceLookup.Page_GetStarted_accessAnywhereLabel_Text;
			okButton.Text = ResourceLookup.UI_Text_GetStarted;
			noThanksButton.Text = ResourceLookup.UI_Text_NoThanks;
		}

		public void ThemeChanged(ITheme visualTheme)
		{
			// The theme is stored before the null check, so OnPaint passes the latest value, null
			// included, to DrawButtonRowBackground.
			theme = visualTheme;
			if (visualTheme == null) return;
			BackColor = visualTheme.Control;
			titleLabel.ForeColor = visualTheme.MainHeader;
			infoLabel.ForeColor = visualTheme.ControlText;
			okButton.ForeColor = visualTheme.ControlText;
			noThanksButton.ForeColor = visualTheme.ControlText;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			MessageDialog.DrawButtonRowBackground(e.Graphics, this, theme);
		}

		#region Embedded controls
		private Label titleLabel;
		private Label infoLabel;
		private DravoVanSoftware.Common.Visuals.Button okButton;
		private DravoVanSoftware.Common.Visuals.Button noThanksButton;

		/// <summary>
		/// The buttons close the dialog through their DialogResult alone; no click handlers are
		/// attached.
		/// </summary>
		private void InitializeComponent()
		{
			this.titleLabel = new Label();
			this.infoLabel = new Label();
			this.okButton = new DravoVanSoftware.Common.Visuals.Button();
			this.noThanksButton = new DravoVanSoftware.Common.Visuals.Button();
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
			// okButton
			// 
			this.okButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
			this.okButton.BackColor = Color.Transparent;
			this.okButton.CenterImage = null;
			this.okButton.DialogResult = DialogResult.OK;
			this.okButton.HyperlinkStyle = false;
			this.okButton.ImageMargin = 2;
			this.okButton.LeftImage = null;
			this.okButton.Location = new Point(176, 110);
			this.okButton.Name = "okButton";
			this.okButton.PushStyle = true;
			this.okButton.RightImage = null;
			this.okButton.Size = new Size(130, 23);
			this.okButton.TabIndex = 2;
			this.okButton.TextAlign = StringAlignment.Center;
			this.okButton.TextLeftMargin = 2;
			this.okButton.TextRightMargin = 2;
			// 
			// noThanksButton
			// 
			this.noThanksButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
			this.noThanksButton.BackColor = Color.Transparent;
			this.noThanksButton.CenterImage = null;
			this.noThanksButton.DialogResult = DialogResult.Cancel;
			this.noThanksButton.HyperlinkStyle = false;
			this.noThanksButton.ImageMargin = 2;
			this.noThanksButton.LeftImage = null;
			this.noThanksButton.Location = new Point(312, 110);
			this.noThanksButton.Name = "noThanksButton";
			this.noThanksButton.PushStyle = true;
			this.noThanksButton.RightImage = null;
			this.noThanksButton.Size = new Size(80, 23);
			this.noThanksButton.TabIndex = 3;
			this.noThanksButton.TextAlign = StringAlignment.Center;
			this.noThanksButton.TextLeftMargin = 2;
			this.noThanksButton.TextRightMargin = 2;
			// 
			// AvailableNowDialog
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.noThanksButton;
			this.ClientSize = new Size(404, 145);
			this.Controls.Add(this.titleLabel);
			this.Controls.Add(this.infoLabel);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.noThanksButton);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AvailableNowDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
