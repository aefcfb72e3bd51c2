namespace DravoVanSoftware.SportTracks.OnlineSyncPlugin
{
	partial class SyncSettingsPage_SyncProgress
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.errorLabel = new System.Windows.Forms.Label();
			this.taskLabel = new System.Windows.Forms.Label();
			this.labelInfo = new System.Windows.Forms.Label();
			this.startButton = new DravoVanSoftware.Common.Visuals.Button();
			this.progressBar = new DravoVanSoftware.Common.Visuals.ProgressBar();
			this.tableLayoutPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// tableLayoutPanel
			// 
			this.tableLayoutPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.tableLayoutPanel.ColumnCount = 5;
			this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
			this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
			this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
			this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
			this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
			this.tableLayoutPanel.Controls.Add(this.errorLabel, 1, 4);
			this.tableLayoutPanel.Controls.Add(this.taskLabel, 1, 2);
			this.tableLayoutPanel.Controls.Add(this.labelInfo, 1, 0);
			this.tableLayoutPanel.Controls.Add(this.startButton, 2, 1);
			this.tableLayoutPanel.Controls.Add(this.progressBar, 1, 3);
			this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel.Name = "tableLayoutPanel";
			this.tableLayoutPanel.RowCount = 5;
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel.Size = new System.Drawing.Size(480, 290);
			this.tableLayoutPanel.TabIndex = 0;
			// 
			// errorLabel
			// 
			this.errorLabel.AutoSize = true;
			this.tableLayoutPanel.SetColumnSpan(this.errorLabel, 3);
			this.errorLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.errorLabel.ForeColor = System.Drawing.Color.Red;
			this.errorLabel.Location = new System.Drawing.Point(96, 167);
			this.errorLabel.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
			this.errorLabel.Name = "errorLabel";
			this.errorLabel.Size = new System.Drawing.Size(0, 16);
			this.errorLabel.TabIndex = 12;
			// 
			// taskLabel
			// 
			this.taskLabel.AutoSize = true;
			this.tableLayoutPanel.SetColumnSpan(this.taskLabel, 3);
			this.taskLabel.Location = new System.Drawing.Point(96, 120);
			this.taskLabel.Margin = new System.Windows.Forms.Padding(0, 10, 3, 3);
			this.taskLabel.Name = "taskLabel";
			this.taskLabel.Size = new System.Drawing.Size(0, 13);
			this.taskLabel.TabIndex = 9;
			// 
			// labelInfo
			// 
			this.labelInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.labelInfo.AutoSize = true;
			this.tableLayoutPanel.SetColumnSpan(this.labelInfo, 3);
			this.labelInfo.Location = new System.Drawing.Point(99, 3);
			this.labelInfo.Margin = new System.Windows.Forms.Padding(3);
			this.labelInfo.Name = "labelInfo";
			this.labelInfo.Size = new System.Drawing.Size(282, 39);
			this.labelInfo.TabIndex = 0;
			this.labelInfo.Text = "Click to sync workout information to the sporttracks website. If you have a lot o" +
				"f workouts, this could take several minutes to finish.";
			this.labelInfo.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// startButton
			// 
			this.startButton.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.startButton.BackColor = System.Drawing.Color.Transparent;
			this.startButton.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(100)))), ((int)(((byte)(40)))), ((int)(((byte)(50)))), ((int)(((byte)(120)))));
			this.startButton.CenterImage = null;
			this.startButton.DialogResult = System.Windows.Forms.DialogResult.None;
			this.startButton.HyperlinkStyle = false;
			this.startButton.ImageMargin = 2;
			this.startButton.LeftImage = null;
			this.startButton.Location = new System.Drawing.Point(195, 75);
			this.startButton.Margin = new System.Windows.Forms.Padding(3, 30, 3, 3);
			this.startButton.Name = "startButton";
			this.startButton.PushStyle = true;
			this.startButton.RightImage = null;
			this.startButton.Size = new System.Drawing.Size(90, 32);
			this.startButton.TabIndex = 1;
			this.startButton.Text = "Start Sync";
			this.startButton.TextAlign = System.Drawing.StringAlignment.Center;
			this.startButton.TextLeftMargin = 2;
			this.startButton.TextRightMargin = 2;
			// 
			// progressBar
			// 
			this.progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.progressBar.AnimateSpeedMs = 200;
			this.progressBar.BackColor = System.Drawing.SystemColors.Window;
			this.tableLayoutPanel.SetColumnSpan(this.progressBar, 3);
			this.progressBar.Location = new System.Drawing.Point(96, 139);
			this.progressBar.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
			this.progressBar.Name = "progressBar";
			this.progressBar.Percent = 0F;
			this.progressBar.Size = new System.Drawing.Size(285, 22);
			this.progressBar.TabIndex = 11;
			// 
			// SyncSettingsPage_SyncProgress
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tableLayoutPanel);
			this.Name = "SyncSettingsPage_SyncProgress";
			this.Size = new System.Drawing.Size(480, 290);
			this.tableLayoutPanel.ResumeLayout(false);
			this.tableLayoutPanel.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
		private System.Windows.Forms.Label labelInfo;
		private DravoVanSoftware.Common.Visuals.Button startButton;
		private System.Windows.Forms.Label taskLabel;
		private Common.Visuals.ProgressBar progressBar;
		private System.Windows.Forms.Label errorLabel;
	}
}
