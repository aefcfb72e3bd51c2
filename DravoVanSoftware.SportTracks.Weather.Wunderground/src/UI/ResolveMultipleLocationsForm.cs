/*
 * Modal dialog that lets the user pick one of several locations found by LocationFinder. The
 * caller assigns Locations, shows the form, and after OK reads SelectedLocation and
 * SelectedLocationUrl. OK stays disabled until exactly one Location row is selected. The window
 * size is kept in a static field, so the next dialog opens at the size it had when last closed
 * with OK or Cancel.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DravoVanSoftware.Common.Visuals;

namespace DravoVanSoftware.SportTracks.Weather.Wunderground.UI {
    public partial class ResolveMultipleLocationsForm : Form {
        public ResolveMultipleLocationsForm() {
            InitializeComponent();

            labelExplanation.Text = ResourceLookup.UI_ResolveMultipleLocationsForm_labelExplanation_Text;

            this.btnOk.Text = CommonResources.Text.ActionOk;
            this.btnCancel.Text = CommonResources.Text.ActionCancel;
            this.Text = ResourceLookup.UI_ResolveMultipleLocationsForm_Title;
            btnOk.Click += new EventHandler(btnOk_Click);
            btnCancel.Click += new EventHandler(btnCancel_Click);
            btnOk.Enabled = false;

            // Applies the remembered size, which is 380 by 380 until a dialog has been closed with
            // a button.
            this.Size = windowSize;

            treeLocations.Columns.Add(new TreeList.Column());
            treeLocations.SelectedItemsChanged += new EventHandler(treeLocations_SelectedChanged);

            // Initialize the root
            treeLocations.RowData = locations;
        }

        #region Public methods
        internal IList<LocationFinder.Location> Locations {
            set {
                locations = value;
                // Rebinding RowData is what makes the tree show the new list; the constructor
                // bound only an empty one.
                treeLocations.RowData = locations;
            }
        }

        public string SelectedLocation {
            get {
                return selectedLocation;
            }
        }

        public string SelectedLocationUrl
        {
            get
            {
                return selectedUrl;
            }
        }

        /// <summary>
        /// The theme is stored because OnPaint draws the button row background from it.
        /// </summary>
        public void ThemeChanged(ITheme theme) {
            this.theme = theme;
            this.BackColor = theme.Control;
            this.labelExplanation.ForeColor = theme.ControlText;

            this.treeLocations.ThemeChanged(theme);
        }
        #endregion

        #region Overridden methods
        protected override void OnPaint(PaintEventArgs e) {
            base.OnPaint(e);
            MessageDialog.DrawButtonRowBackground(e.Graphics, this.ClientRectangle, theme);
        }
        #endregion

        #region Control event handlers
        private void treeLocations_SelectedChanged(object sender, EventArgs e) {
            // A selection that is not exactly one Location disables OK but leaves the last stored
            // name and URL in place.
            if (treeLocations.Selected.Count == 1 && treeLocations.Selected[0] is LocationFinder.Location) {
                LocationFinder.Location location = (LocationFinder.Location)treeLocations.Selected[0];
                selectedLocation = location.Name;
                selectedUrl = location.Url;
                btnOk.Enabled = true;
            }
            else {
                btnOk.Enabled = false;
            }
        }

        private void btnOk_Click(object sender, EventArgs e) {
            // The size is recorded only when a button closes the dialog; closing it from the
            // window frame keeps the previous value.
            windowSize = this.Size;

            this.DialogResult = btnOk.DialogResult;
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e) {
            windowSize = this.Size;

            this.DialogResult = btnCancel.DialogResult;
            Close();
        }
        #endregion

        private ITheme theme;
        private string selectedLocation = "";
        private string selectedUrl = "";
        private IList<LocationFinder.Location> locations = new List<LocationFinder.Location>();
        /// <summary>
        /// Static, so the value is shared by all instances of the dialog for the life of the
        /// process.
        /// </summary>
        private static Size windowSize = new Size(380, 380);
    }
}
