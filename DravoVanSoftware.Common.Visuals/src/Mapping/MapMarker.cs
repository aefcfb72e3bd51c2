using System;
using DravoVanSoftware.Common.Data.GPS;
using System.Windows.Forms;

namespace DravoVanSoftware.Common.Visuals.Mapping
{
    /// <summary>
    /// Map marker.
    /// </summary>
    public class MapMarker : IMapOverlay
    {
        /// <summary>
        /// Location of the marker
        /// </summary>
        private IGPSPoint location;

        /// <summary>
        /// Icon to draw the marker.
        /// </summary>
        private MapIcon icon;

        /// <summary>
        /// Indicates that Click events should be propagated.
        /// </summary>
        private bool clickable;

        /// <summary>
        /// True to make the marker visible
        /// </summary>
        private bool visible = true;

        /// <summary>
        /// Zindex for the marker.
        /// </summary>
        private int zIndex;

        /// <summary>
        /// Creates a new map marker.  Location is the initial location of the marker.
        /// </summary>
        public MapMarker(IGPSPoint location, MapIcon icon, bool clickable) :
            this(location, icon, clickable, 0)
        {
        }

        /// <summary>
        /// Creates a new map marker.  Location is the initial location of the marker.
        /// </summary>
        public MapMarker(IGPSPoint location, MapIcon icon, bool clickable, int zIndex)
        {
            // The Location setter reads the current location's coordinates, so the initial
            // location must not be null if Location is assigned later.
            this.location = location;
            this.icon = icon;
            this.clickable = clickable;
            this.zIndex = zIndex;
        }

        /// <summary>
        /// True to make the marker visible.
        /// </summary>
        public bool Visible
        {
            get { return visible; }
            set
            {
                // VisibleChanged is raised only on an actual change, so assigning the current
                // value does nothing.
                if (visible != value)
                {
                    visible = value;
                    if (VisibleChanged != null)
                        VisibleChanged(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// GPS location of the top-left corner of the icon.
        /// </summary>
        public IGPSPoint Location
        {
            get { return location; }
            set
            {
                // Only latitude and longitude are compared. Assigning a different point with the
                // same coordinates keeps the old object and raises no LocationChanged. The new
                // value must not be null.
                if (location.LatitudeDegrees != value.LatitudeDegrees ||
                    location.LongitudeDegrees != value.LongitudeDegrees)
                {
                    location = value;
                    if (LocationChanged != null)
                        LocationChanged(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Icon to be displayed for this marker.
        /// </summary>
        public MapIcon Icon
        {
            get { return icon; }
        }

        /// <summary>
        /// Indicates that Click events should be propagated.
        /// </summary>
        public bool Clickable
        {
            // OnClick raises Click whatever this flag holds, so any filtering on Clickable is left
            // to the caller.
            get { return clickable; }
        }

        /// <summary>
        /// Sort order to use when drawing markers.  Markers with a higher
        /// numbered ZIndex will be drawn on top of markers with a lower numbered
        /// ZIndex.
        /// 
        /// Note that the map control must be told to re-sort and re-draw the markers
        /// after its ZIndex property is changed. Changing a marker's location does not
        /// require a re-sort, only an update.
        /// </summary>
        public int ZIndex
        {
            // ZIndex has no setter and is fixed for the marker's lifetime.
            get { return zIndex; }
        }

        /// <summary>
        /// Called when the marker visibility changes.
        /// </summary>
        public event EventHandler VisibleChanged;

        /// <summary>
        /// Called when the marker location changes.
        /// </summary>
        public event EventHandler LocationChanged;

        /// <summary>
        /// Called when the mouse enters the marker.
        /// </summary>
        public event EventHandler MouseEnter;

        /// <summary>
        /// Called when the mouse leaves the marker.
        /// </summary>
        public event EventHandler MouseLeave;

        /// <summary>
        /// Called when the marker is clicked.
        /// </summary>
        public event MouseEventHandler Click;

        /// <summary>
        /// Called when the marker is double-clicked.
        /// </summary>
        public event MouseEventHandler DoubleClick;

        /// <summary>
        /// Called when the mouse is down on the marker.
        /// </summary>
        public event MouseEventHandler MouseDown;

        /// <summary>
        /// Called when the mouse is up on the marker.
        /// </summary>
        public event MouseEventHandler MouseUp;

        /// <summary>
        /// These public On* methods let the owner forward mouse activity to the marker. Each one
        /// raises its event only when a handler is attached. The marker does no hit-testing of its
        /// own.
        /// </summary>
        public void OnMouseEnter()
        {
            if (MouseEnter != null)
                MouseEnter(this, new EventArgs());
        }

        public void OnMouseLeave()
        {
            if (MouseLeave != null)
                MouseLeave(this, new EventArgs());
        }

        /// <summary>
        /// The mouse arguments are passed through unchanged, and the marker is the sender.
        /// </summary>
        public void OnClick(MouseEventArgs e)
        {
            if (Click != null)
                Click(this, e);
        }

        public void OnDblClick(MouseEventArgs e)
        {
            if (DoubleClick != null)
                DoubleClick(this, e);
        }

        public void OnMouseDown(MouseEventArgs e)
        {
            if (MouseDown != null)
                MouseDown(this, e);
        }

        public void OnMouseUp(MouseEventArgs e)
        {
            if (MouseUp != null)
                MouseUp(this, e);
        }
    }
}
