using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DravoVanSoftware.Common.Visuals;

namespace DravoVanSoftware.SportTracks.OnlineSyncPlugin
{
	/// <summary>
	/// Shown while a save waits for the sync worker. It follows the task and progress, closes by
	/// itself once the worker stops, and offers to finish the sync later (the worker stops after
	/// the item it is on).
	/// </summary>
	class SyncProgressDialog : Form
	{
		private ITheme theme;
		private Timer timer;

		public SyncProgressDialog()
		{
			InitializeComponent();
			Text = ResourceLookup.SyncProgressDialog_Title;
			laterButton.Text = ResourceLookup.Text_FinishSyncLater;
			laterButton.Click += new EventHandler(OnLaterButtonClick);
			// The worker's own events may come before the dialog has a handle, so it also looks
			// every quarter second.
			timer = new Timer();
			timer.Interval = 250;
			timer.Tick += new EventHandler(OnTimerTick);
		}

		public void ThemeChanged(ITheme visualTheme)
		{
			theme = visualTheme;
			if (visualTheme == null) return;
			BackColor = visualTheme.Control;
			taskLabel.ForeColor = visualTheme.ControlText;
			progressBar.ThemeChanged(visualTheme);
			laterButton.ForeColor = visualTheme.ControlText;
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			RefreshControls();
			timer.Start();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			MessageDialog.DrawButtonRowBackground(e.Graphics, this, theme);
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			timer.Stop();
			base.OnFormClosed(e);
		}

		private void OnTimerTick(object sender, EventArgs e)
		{
			RefreshControls();
		}

		private void OnLaterButtonClick(object sender, EventArgs e)
		{
			Synchronizer.Instance.StopWorking();
			laterButton.Enabled = false;
		}

		private void RefreshControls()
		{
			if (!Synchronizer.Instance.IsWorking)
			{
				DialogResult = Synchronizer.Instance.WorkerCanceled ? DialogResult.Cancel : DialogResult.OK;
				Close();
				return;
			}
			taskLabel.Text = Synchronizer.Instance.TaskText;
			float progress = Synchronizer.Instance.SyncProgress;
			if (float.IsNaN(progress) || float.IsPositiveInfinity(progress))
			{
				progressBar.StartAnimation();
			}
			else
			{
				progressBar.StopAnimation();
				progressBar.Percent = progress;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				timer.Dispose();
			base.Dispose(disposing);
		}

		#region Embedded controls
		private Label taskLabel;
		private DravoVanSoftware.Common.Visuals.ProgressBar progressBar;
		private DravoVanSoftware.Common.Visuals.Button laterButton;

		private void InitializeComponent()
		{
			this.taskLabel = new Label();
			this.progressBar = new DravoVanSoftware.Common.Visuals.ProgressBar();
			this.laterButton = new DravoVanSoftware.Common.Visuals.Button();
			this.SuspendLayout();
			// 
			// taskLabel
			// 
			this.taskLabel.Location = new Point(12, 15);
			this.taskLabel.Name = "taskLabel";
			this.taskLabel.Size = new Size(360, 32);
			this.taskLabel.TabIndex = 0;
			// 
			// progressBar
			// 
			this.progressBar.Location = new Point(12, 52);
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new Size(360, 22);
			this.progressBar.TabIndex = 1;
			// 
			// laterButton
			// 
			this.laterButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
			this.laterButton.BackColor = Color.Transparent;
			this.laterButton.CenterImage = null;
			this.laterButton.DialogResult = DialogResult.None;
			this.laterButton.HyperlinkStyle = false;
			this.laterButton.ImageMargin = 2;
			this.laterButton.LeftImage = null;
			this.laterButton.Location = new Point(272, 96);
			this.laterButton.Name = "laterButton";
			this.laterButton.PushStyle = true;
			this.laterButton.RightImage = null;
			this.laterButton.Size = new Size(100, 23);
			this.laterButton.TabIndex = 2;
			this.laterButton.TextAlign = StringAlignment.Center;
			this.laterButton.TextLeftMargin = 2;
			this.laterButton.TextRightMargin = 2;
			// 
			// SyncProgressDialog
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(384, 131);
			this.ControlBox = false;
			this.Controls.Add(this.taskLabel);
			this.Controls.Add(this.progressBar);
			this.Controls.Add(this.laterButton);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.Name = "SyncProgressDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.ResumeLayout(false);
		}
		#endregion
	}
}
