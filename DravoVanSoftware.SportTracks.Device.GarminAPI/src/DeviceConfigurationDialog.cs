/*
 * Builds a fixed-size dialog with a check box and a whole-hour spinner. The caller sets
 * ImportOnlyNew and HoursAdjustment before showing it and reads them back after OK, and
 * ThemeChanged recolors it for the host's visual theme.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using DravoVanSoftware.Common.Visuals;

namespace DravoVanSoftware.SportTracks.Device.GarminAPI
{
   /// <summary>
   /// Edits a device's import settings: whether only activities not yet in the logbook are
   /// imported, and how many hours are added to the device's times.
   /// </summary>
   class DeviceConfigurationDialog : Form
   {
      private CheckBox importOnlyNewCheckBox = new CheckBox();
      private Label hoursLabel = new Label();
      private NumericUpDown hoursUpDown = new NumericUpDown();
      private System.Windows.Forms.Button okButton = new System.Windows.Forms.Button();
      private System.Windows.Forms.Button cancelButton = new System.Windows.Forms.Button();

      public DeviceConfigurationDialog()
      {
         Text = CommonResources.Text.Devices.ConfigurationDialog_Title;
         FormBorderStyle = FormBorderStyle.FixedDialog;
         MinimizeBox = false;
         MaximizeBox = false;
         StartPosition = FormStartPosition.CenterParent;
         ClientSize = new Size(340, 120);

         importOnlyNewCheckBox.Text = ResourceLookup.DeviceConfigurationDlg_chkImportOnlyNew_Text;
         importOnlyNewCheckBox.SetBounds(12, 12, 316, 24);
         hoursLabel.Text = CommonResources.Text.Devices.ConfigurationDialog_HoursOffsetLabel_Text;
         hoursLabel.SetBounds(12, 46, 200, 20);
         // From -24 to 24; DecimalPlaces keeps its default of 0, so the spinner holds whole hours.
         hoursUpDown.Minimum = -24;
         hoursUpDown.Maximum = 24;
         hoursUpDown.SetBounds(218, 44, 60, 20);
         okButton.Text = CommonResources.Text.ActionOk;
         okButton.DialogResult = DialogResult.OK;
         okButton.SetBounds(172, 84, 75, 24);
         cancelButton.Text = CommonResources.Text.ActionCancel;
         cancelButton.DialogResult = DialogResult.Cancel;
         cancelButton.SetBounds(253, 84, 75, 24);
         Controls.Add(importOnlyNewCheckBox);
         Controls.Add(hoursLabel);
         Controls.Add(hoursUpDown);
         Controls.Add(okButton);
         Controls.Add(cancelButton);
         // Enter and Escape close the dialog with OK and Cancel through the buttons' DialogResult.
         AcceptButton = okButton;
         CancelButton = cancelButton;
      }

      public void ThemeChanged(ITheme visualTheme)
      {
         // Only the form's colors are set; child controls that have no colors of their own take
         // them from the form.
         BackColor = visualTheme.Control;
         ForeColor = visualTheme.ControlText;
      }

      public bool ImportOnlyNew
      {
         get { return importOnlyNewCheckBox.Checked; }
         set { importOnlyNewCheckBox.Checked = value; }
      }

      public int HoursAdjustment
      {
         // The cast drops any fraction, which the spinner cannot hold with no decimal places.
         get { return (int)hoursUpDown.Value; }
         // Clamps before assigning, since NumericUpDown throws for a value outside its range: 30
         // becomes 24 and -30 becomes -24.
         set { hoursUpDown.Value = Math.Max(hoursUpDown.Minimum, Math.Min(hoursUpDown.Maximum, value)); }
      }
   }
}
