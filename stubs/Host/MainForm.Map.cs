// Stand-in for the application that loads the plug-ins: the Map menu and the map window.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using DravoVanSoftware.Common.Data;
using DravoVanSoftware.Common.Data.Fitness;
using DravoVanSoftware.Common.Data.GPS;
using DravoVanSoftware.Common.Data.Measurement;
using DravoVanSoftware.Common.Visuals.Fitness;
using DravoVanSoftware.Common.Visuals.Mapping;

namespace DravoVanSoftware.SportTracks.Host
{
    public partial class MainForm
    {
        private IMapControlProvider mapProvider;
        private MapWindow mapWindow;

        /// <summary>
        /// Map > Show map opens a window with the selected activity's route in a control of the
        /// chosen provider; Map > Map type lists every IMapControlProvider of the plug-ins.
        /// </summary>
        partial void JoinMap()
        {
            ToolStripMenuItem map = AddMenu("&Map");
            ToolStripMenuItem show = new ToolStripMenuItem("Show &map", null, delegate { ShowMap(); });
            show.ShortcutKeys = Keys.Control | Keys.M;
            map.DropDownItems.Add(show);
            ToolStripMenuItem types = new ToolStripMenuItem("Map &type");
            map.DropDownItems.Add(types);
            foreach (IExtendMapControlProviders extension in pluginHost.Extensions<IExtendMapControlProviders>())
            {
                foreach (IMapControlProvider provider in extension.MapControlProviders)
                {
                    IMapControlProvider chosen = provider;
                    ToolStripMenuItem item = new ToolStripMenuItem(provider.Name);
                    item.Click += delegate
                    {
                        foreach (ToolStripMenuItem other in types.DropDownItems)
                            other.Checked = other == item;
                        mapProvider = chosen;
                        if (mapWindow != null && !mapWindow.IsDisposed)
                            mapWindow.SetProvider(chosen);
                    };
                    if (mapProvider == null)
                    {
                        mapProvider = provider;
                        item.Checked = true;
                    }
                    types.DropDownItems.Add(item);
                }
            }
            if (mapProvider == null)
            {
                show.Enabled = false;
                types.DropDownItems.Add("(none)").Enabled = false;
            }
            activityList.SelectedItemsChanged += delegate
            {
                if (mapWindow != null && !mapWindow.IsDisposed)
                    mapWindow.ShowActivity(SelectedActivity);
            };
        }

        private IActivity SelectedActivity
        {
            get { return activityList.SelectedItems != null && activityList.SelectedItems.Count > 0 ? activityList.SelectedItems[0] as IActivity : null; }
        }

        /// <summary>
        /// Opens the map window, or brings it to the front, showing the selected activity.
        /// </summary>
        public MapWindow ShowMap()
        {
            if (mapProvider == null)
                return null;
            if (mapWindow == null || mapWindow.IsDisposed)
            {
                mapWindow = new MapWindow(application);
                mapWindow.Owner = this;
                mapWindow.Show();
                mapWindow.SetProvider(mapProvider);
            }
            mapWindow.ShowActivity(SelectedActivity);
            mapWindow.Activate();
            return mapWindow;
        }
    }

    /// <summary>
    /// A window with one map control: the activity's route as a polyline with start and end
    /// markers and an info box, zoomed to fit. Dragging pans and the wheel zooms (the control does
    /// both).
    /// </summary>
    public class MapWindow : Form
    {
        private HostApplication application;
        private IMapControl mapControl;
        private IActivity activity;
        private StatusStrip statusStrip = new StatusStrip();
        private ToolStripStatusLabel status = new ToolStripStatusLabel();

        public MapWindow(HostApplication application)
        {
            this.application = application;
            Text = "Map";
            Size = new Size(760, 560);
            StartPosition = FormStartPosition.Manual;
            Location = new Point(120, 80);
            // No map imagery is fetched: the route is drawn over this plain background.
            BackColor = Color.FromArgb(232, 228, 218);
            statusStrip.Items.Add(status);
            Controls.Add(statusStrip);
        }

        public IMapControl MapControl
        {
            get { return mapControl; }
        }

        /// <summary>
        /// Replaces the map control by a new one from the provider, keeping the activity shown.
        /// </summary>
        public void SetProvider(IMapControlProvider provider)
        {
            if (mapControl != null)
            {
                Controls.Remove(mapControl.Control);
                mapControl.Control.Dispose();
            }
            mapControl = provider.CreateControl();
            mapControl.CanMouseDrag = true;
            mapControl.Control.Dock = DockStyle.Fill;
            mapControl.Control.MouseEnter += delegate { mapControl.Control.Focus(); };
            mapControl.ZoomChanged += delegate { ShowStatus(); };
            mapControl.CenterMoveEnd += delegate { ShowStatus(); };
            Controls.Add(mapControl.Control);
            mapControl.Control.BringToFront();
            Text = "Map - " + provider.Name;
            ShowActivity(activity);
        }

        /// <summary>
        /// Shows the activity's route zoomed to fit, or an empty map with a note for an activity
        /// without GPS (or none).
        /// </summary>
        public void ShowActivity(IActivity activity)
        {
            this.activity = activity;
            if (mapControl == null)
                return;
            mapControl.ClearOverlays();
            IGPSRoute route = activity != null ? activity.GPSRoute : null;
            if (route == null || route.Count == 0)
            {
                mapControl.HelpText = activity == null ? "No activity selected" : "This activity has no GPS track";
                mapControl.RefreshMap();
                ShowStatus();
                return;
            }
            mapControl.HelpText = "";
            List<IGPSPoint> points = new List<IGPSPoint>();
            foreach (ITimeValueEntry<IGPSPoint> entry in route)
                points.Add(entry.Value);
            IGPSPoint start = points[0];
            IGPSPoint end = points[points.Count - 1];
            List<IMapOverlay> overlays = new List<IMapOverlay>();
            overlays.Add(new MapPolyline(points, 3, Color.FromArgb(220, 200, 0, 0)));
            overlays.Add(new MapMarker(start, MarkerIcon("start", Color.ForestGreen), true, 1));
            overlays.Add(new MapMarker(end, MarkerIcon("end", Color.Firebrick), true, 2));
            overlays.Add(new MapInfoBox(end, activity.Name, InfoText(activity, route), ""));
            mapControl.AddOverlays(overlays);
            // Fitted with a fifth of the route's size to spare on each side, so the markers and the
            // info box stay in view.
            IGPSBounds track = GPSBounds.FromGPSPoints(points);
            float dLat = (track.NorthLatitudeDegrees - track.SouthLatitudeDegrees) * 0.2f;
            float dLon = (track.EastLongitudeDegrees - track.WestLongitudeDegrees) * 0.2f;
            IGPSBounds bounds = new GPSBounds(new GPSLocation(track.NorthLatitudeDegrees + dLat, track.WestLongitudeDegrees - dLon),
                new GPSLocation(track.SouthLatitudeDegrees - dLat, track.EastLongitudeDegrees + dLon));
            mapControl.SetLocation(bounds.Center, mapControl.ComputeZoomToFit(bounds));
            mapControl.RefreshMap();
            ShowStatus();
        }

        private string[] InfoText(IActivity activity, IGPSRoute route)
        {
            Length.Units units = application.SystemPreferences.DistanceUnits;
            return new string[]
            {
                activity.StartTime.ToLocalTime().ToString("g"),
                Length.ToString(Length.Convert(route.TotalDistanceMeters, Length.Units.Meter, units), units) + " " + Length.LabelAbbr(units)
                    + ", " + Time.ToString(TimeSpan.FromSeconds(route.TotalElapsedSeconds))
            };
        }

        private void ShowStatus()
        {
            IGPSLocation center = mapControl.Center;
            status.Text = (activity != null ? activity.Name + "  " : "") + "center " + center.LatitudeDegrees.ToString("0.0000") + ", "
                + center.LongitudeDegrees.ToString("0.0000") + "  zoom " + mapControl.Zoom.ToString("0.##");
        }

        /// <summary>
        /// A round marker image (written once to the temp folder), anchored at its middle.
        /// </summary>
        private static MapIcon MarkerIcon(string name, Color color)
        {
            string path = Path.Combine(Path.GetTempPath(), "host-map-" + name + ".png");
            if (!File.Exists(path))
            {
                using (Bitmap bitmap = new Bitmap(16, 16, PixelFormat.Format32bppArgb))
                using (Graphics g = Graphics.FromImage(bitmap))
                using (Brush fill = new SolidBrush(color))
                using (Pen outline = new Pen(Color.White, 2))
                {
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    g.Clear(Color.Transparent);
                    g.FillEllipse(fill, 1, 1, 13, 13);
                    g.DrawEllipse(outline, 1, 1, 13, 13);
                    bitmap.Save(path, ImageFormat.Png);
                }
            }
            return new MapIcon(path, new Size(16, 16), new Point(8, 8), "", Size.Empty);
        }
    }
}
