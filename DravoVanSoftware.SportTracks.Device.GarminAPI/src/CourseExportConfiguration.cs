/*
 * Shows a fixed-size dialog that asks for the speed at which an exported route is to be followed,
 * in the user's distance unit per hour, and turns it into meters per second. The caller sets Route
 * so the label names the route and its length, shows the dialog, and on OK reads MetersPerSecond.
 * Both use the same units field, so the length shown and the speed read agree.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using DravoVanSoftware.Common.Data.Fitness;
using DravoVanSoftware.Common.Data.Measurement;
using DravoVanSoftware.Common.Visuals;

namespace DravoVanSoftware.SportTracks.Device.GarminAPI
{
   /// <summary>
   /// Asks for the speed at which the exported course is to be followed; the course's times are
   /// worked out from it.
   /// </summary>
   class CourseExportConfiguration : Form
   {
      private Label routeLabel = new Label();
      private Label speedLabel = new Label();
      private NumericUpDown speedUpDown = new NumericUpDown();
      private Label unitsLabel = new Label();
      private System.Windows.Forms.Button okButton = new System.Windows.Forms.Button();
      private System.Windows.Forms.Button cancelButton = new System.Windows.Forms.Button();
      /// <summary>
      /// Kilometers unless the host's distance preference can be read when the dialog is built; it
      /// is read only there.
      /// </summary>
      private Length.Units units = Length.Units.Kilometer;
      private IRoute route;

      public CourseExportConfiguration()
      {
         // When either is null, kilometers stay.
         if (Plugin.Instance != null && Plugin.Instance.Application != null)
         {
            units = Plugin.Instance.Application.SystemPreferences.DistanceUnits;
         }
         Text = CommonResources.Text.ActionExport;
         FormBorderStyle = FormBorderStyle.FixedDialog;
         MinimizeBox = false;
         MaximizeBox = false;
         StartPosition = FormStartPosition.CenterParent;
         ClientSize = new Size(340, 120);

         routeLabel.SetBounds(12, 12, 316, 20);
         speedLabel.Text = CommonResources.Text.LabelSpeed + ":";
         speedLabel.SetBounds(12, 46, 100, 20);
         // One decimal place from 0.1 to 100, starting at 10, so the speed can never be zero or
         // negative.
         speedUpDown.DecimalPlaces = 1;
         speedUpDown.Minimum = 0.1M;
         speedUpDown.Maximum = 100;
         speedUpDown.Value = 10;
         speedUpDown.SetBounds(118, 44, 70, 20);
         // The distance abbreviation, a slash and the hour label; it is built from units, so it
         // must come after the preference is read.
         unitsLabel.Text = Length.LabelAbbr(units) + "/" + CommonResources.Text.LabelHour_lower;
         unitsLabel.SetBounds(194, 46, 134, 20);
         okButton.Text = CommonResources.Text.ActionOk;
         okButton.DialogResult = DialogResult.OK;
         okButton.SetBounds(172, 84, 75, 24);
         cancelButton.Text = CommonResources.Text.ActionCancel;
         cancelButton.DialogResult = DialogResult.Cancel;
         cancelButton.SetBounds(253, 84, 75, 24);
         Controls.Add(routeLabel);
         Controls.Add(speedLabel);
         Controls.Add(speedUpDown);
         Controls.Add(unitsLabel);
         Controls.Add(okButton);
         Controls.Add(cancelButton);
         // Enter and Escape close the dialog with OK and Cancel through the buttons' DialogResult.
         AcceptButton = okButton;
         CancelButton = cancelButton;
      }

      /// <summary>
      /// The route to export, shown with its length.
      /// </summary>
      public IRoute Route
      {
         get { return route; }
         set
         {
            route = value;
            // Reads Name and TotalDistanceMeters at once, so value must not be null; the meters
            // are shown converted to the dialog's unit.
            routeLabel.Text = CommonResources.Text.LabelRoute + ": " + route.Name + " (" +
               Length.ToString(Length.Convert(route.TotalDistanceMeters, Length.Units.Meter, units), units) + " " + Length.LabelAbbr(units) + ")";
         }
      }

      /// <summary>
      /// The chosen speed in meters per second.
      /// </summary>
      public double MetersPerSecond
      {
         // Converts the number per hour from the dialog's unit to meters, then divides by 3600
         // seconds: 10 km/h gives 10000 m per hour, about 2.78 m/s.
         get { return Length.Convert((double)speedUpDown.Value, units, Length.Units.Meter) / 3600.0; }
      }
   }
}
