namespace DravoVanSoftware.SportTracks.Weather.Wunderground.UI {
	partial class ResolveMultipleLocationsForm {
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.btnOk = new DravoVanSoftware.Common.Visuals.Button();
            this.btnCancel = new DravoVanSoftware.Common.Visuals.Button();
            this.btnUpFolder = new DravoVanSoftware.Common.Visuals.Button();
            this.labelExplanation = new System.Windows.Forms.Label();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.treeLocations = new DravoVanSoftware.Common.Visuals.TreeList();
            this.SuspendLayout();
            //
            // btnOk
            //
            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOk.BackColor = System.Drawing.Color.Transparent;
            this.btnOk.BorderColor = System.Drawing.Color.FromArgb(((int) (((byte) (100)))), ((int) (((byte) (40)))), ((int) (((byte) (50)))), ((int) (((byte) (120)))));
            this.btnOk.CenterImage = null;
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.HyperlinkStyle = false;
            this.btnOk.ImageMargin = 2;
            this.btnOk.LeftImage = null;
            this.btnOk.Location = new System.Drawing.Point(206, 360);
            this.btnOk.Name = "btnOk";
            this.btnOk.PushStyle = true;
            this.btnOk.RightImage = null;
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 9;
            this.btnOk.Text = "Ok";
            this.btnOk.TextAlign = System.Drawing.StringAlignment.Center;
            this.btnOk.TextLeftMargin = 2;
            this.btnOk.TextRightMargin = 2;
            //
            // btnCancel
            //
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.BackColor = System.Drawing.Color.Transparent;
            this.btnCancel.BorderColor = System.Drawing.Color.FromArgb(((int) (((byte) (100)))), ((int) (((byte) (40)))), ((int) (((byte) (50)))), ((int) (((byte) (120)))));
            this.btnCancel.CenterImage = null;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.HyperlinkStyle = false;
            this.btnCancel.ImageMargin = 2;
            this.btnCancel.LeftImage = null;
            this.btnCancel.Location = new System.Drawing.Point(287, 360);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.PushStyle = true;
            this.btnCancel.RightImage = null;
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 10;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.TextAlign = System.Drawing.StringAlignment.Center;
            this.btnCancel.TextLeftMargin = 2;
            this.btnCancel.TextRightMargin = 2;
            //
            // btnUpFolder
            //
            this.btnUpFolder.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnUpFolder.BackColor = System.Drawing.Color.Transparent;
            this.btnUpFolder.BorderColor = System.Drawing.Color.FromArgb(((int) (((byte) (100)))), ((int) (((byte) (40)))), ((int) (((byte) (50)))), ((int) (((byte) (120)))));
            this.btnUpFolder.CenterImage = null;
            this.btnUpFolder.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnUpFolder.HyperlinkStyle = false;
            this.btnUpFolder.ImageMargin = 2;
            this.btnUpFolder.LeftImage = null;
            this.btnUpFolder.Location = new System.Drawing.Point(339, 10);
            this.btnUpFolder.Name = "btnUpFolder";
            this.btnUpFolder.PushStyle = true;
            this.btnUpFolder.RightImage = null;
            this.btnUpFolder.Size = new System.Drawing.Size(23, 23);
            this.btnUpFolder.TabIndex = 13;
            this.btnUpFolder.TextAlign = System.Drawing.StringAlignment.Center;
            this.btnUpFolder.TextLeftMargin = 2;
            this.btnUpFolder.TextRightMargin = 2;
            //
            // labelExplanation
            //
            this.labelExplanation.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.labelExplanation.Location = new System.Drawing.Point(12, 14);
            this.labelExplanation.Name = "labelExplanation";
            this.labelExplanation.Size = new System.Drawing.Size(350, 48);
            this.labelExplanation.TabIndex = 11;
            this.labelExplanation.Text = "Several locations were found which match the text you entered. Select one of the" +
                " locations from the list below:";
            //
            // treeLocations
            //
            this.treeLocations.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.treeLocations.BackColor = System.Drawing.Color.Transparent;
            this.treeLocations.Border = DravoVanSoftware.Common.Visuals.ControlBorder.Style.Square;
            this.treeLocations.CheckBoxes = false;
            this.treeLocations.DefaultIndent = 15;
            this.treeLocations.DefaultRowHeight = -1;
            this.treeLocations.HeaderRowHeight = 21;
            this.treeLocations.Location = new System.Drawing.Point(15, 65);
            this.treeLocations.MultiSelect = false;
            this.treeLocations.Name = "treeLocations";
            this.treeLocations.NumHeaderRows = DravoVanSoftware.Common.Visuals.TreeList.HeaderRows.None;
            this.treeLocations.NumLockedColumns = 0;
            this.treeLocations.RowAlternatingColors = false;
            this.treeLocations.RowHotlightColor = System.Drawing.Color.FromArgb(((int) (((byte) (200)))), ((int) (((byte) (51)))), ((int) (((byte) (94)))), ((int) (((byte) (168)))));
            this.treeLocations.RowHotlightColorText = System.Drawing.SystemColors.HighlightText;
            this.treeLocations.RowHotlightMouse = false;
            this.treeLocations.RowSelectedColor = System.Drawing.SystemColors.Highlight;
            this.treeLocations.RowSelectedColorText = System.Drawing.SystemColors.HighlightText;
            this.treeLocations.RowSeparatorLines = false;
            this.treeLocations.ShowLines = false;
            this.treeLocations.ShowPlusMinus = false;
            this.treeLocations.Size = new System.Drawing.Size(347, 278);
            this.treeLocations.TabIndex = 14;
            //
            // ResolveMultipleLocationsForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(374, 388);
            this.Controls.Add(this.treeLocations);
            this.Controls.Add(this.labelExplanation);
            this.Controls.Add(this.btnUpFolder);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ResolveMultipleLocationsForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Multiple Locations Found";
            this.ResumeLayout(false);

		}

		#endregion
        protected DravoVanSoftware.Common.Visuals.Button btnOk;
        protected DravoVanSoftware.Common.Visuals.Button btnCancel;
        private DravoVanSoftware.Common.Visuals.Button btnUpFolder;
        private System.Windows.Forms.Label labelExplanation;
        private System.Windows.Forms.ToolTip toolTip;
        private DravoVanSoftware.Common.Visuals.TreeList treeLocations;
    }
}
