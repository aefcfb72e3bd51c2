/*
 * Dialog that lists devices by display name and reports which one the user chose. A caller sets
 * DevicesAvailable first, which rebuilds the list. It may then set Device to preselect an entry,
 * show the form, and read Device afterwards. Device maps the selected list index back into the
 * same collection, so item i always stands for devicesAvailable[i]. OK and Cancel close the form
 * through their DialogResult values, and double-clicking an item acts as OK.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using DravoVanSoftware.Common.Visuals;

namespace DravoVanSoftware.SportTracks.Device.GarminAPI
{
   /// <summary>
   /// Asks which of the connected devices to use when more than one is found.
   /// </summary>
   class PromptForDevice : Form
   {
      private ListBox deviceList = new ListBox();
      private System.Windows.Forms.Button okButton = new System.Windows.Forms.Button();
      private System.Windows.Forms.Button cancelButton = new System.Windows.Forms.Button();
      private IList<Device> devicesAvailable = new List<Device>();

      public PromptForDevice()
      {
         Text = CommonResources.Text.LabelDevice;
         FormBorderStyle = FormBorderStyle.FixedDialog;
         MinimizeBox = false;
         MaximizeBox = false;
         StartPosition = FormStartPosition.CenterParent;
         ClientSize = new Size(320, 200);

         deviceList.SetBounds(12, 12, 296, 140);
         deviceList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
         // Only an existing selection passes the guard, so a double-click with no item selected
         // leaves the dialog open instead of returning OK with a null Device.
         deviceList.DoubleClick += delegate { if (deviceList.SelectedIndex >= 0) okButton.PerformClick(); };
         okButton.Text = CommonResources.Text.ActionOk;
         okButton.DialogResult = DialogResult.OK;
         okButton.SetBounds(152, 164, 75, 24);
         cancelButton.Text = CommonResources.Text.ActionCancel;
         cancelButton.DialogResult = DialogResult.Cancel;
         cancelButton.SetBounds(233, 164, 75, 24);
         Controls.Add(deviceList);
         Controls.Add(okButton);
         Controls.Add(cancelButton);
         // Enter presses OK and Escape presses Cancel, so the keyboard ends the dialog with the
         // same results as the buttons.
         AcceptButton = okButton;
         CancelButton = cancelButton;
      }

      /// <summary>
      /// The devices to choose from, listed by their display names.
      /// </summary>
      public IList<Device> DevicesAvailable
      {
         get { return devicesAvailable; }
         set
         {
            devicesAvailable = value;
            // Clearing before refilling keeps list positions equal to collection positions, which
            // both the Device getter and setter rely on.
            deviceList.Items.Clear();
            foreach (Device device in devicesAvailable)
            {
               deviceList.Items.Add(device.DisplayName);
            }
         }
      }

      /// <summary>
      /// The chosen device; setting it selects it in the list.
      /// </summary>
      public Device Device
      {
         get { return deviceList.SelectedIndex >= 0 ? devicesAvailable[deviceList.SelectedIndex] : null; }
         // IndexOf gives -1 for a device not in the collection, or for null, and a SelectedIndex
         // of -1 clears the selection.
         set { deviceList.SelectedIndex = devicesAvailable.IndexOf(value); }
      }
   }
}
