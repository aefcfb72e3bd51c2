using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DravoVanSoftware.Common.Data.GPS;

namespace DravoVanSoftware.Common.Visuals.Mapping
{
    /// <summary>
    /// A map that a map-control provider creates: a location and zoom, overlays drawn over it, and
    /// the mouse and keyboard events of its control.
    /// </summary>
    public interface IMapControl
    {
        /// <summary>
        /// True lets the user pan the map by dragging it with the mouse.
        /// </summary>
        bool CanMouseDrag { get; set; }

        /// <summary>
        /// The cursor over a draggable map.
        /// </summary>
        MapCursor DraggableCursor { get; set; }

        /// <summary>
        /// The cursor while the map is dragged.
        /// </summary>
        MapCursor DraggingCursor { get; set; }

        /// <summary>
        /// The location at the middle of the map.
        /// </summary>
        IGPSLocation Center { get; set; }

        /// <summary>
        /// The control to place in a form.
        /// </summary>
        Control Control { get; }

        /// <summary>
        /// How much map imagery is still being fetched; 0 when none.
        /// </summary>
        double DownloadStatus { get; }

        /// <summary>
        /// A line of help shown over the map; null or empty for none.
        /// </summary>
        string HelpText { get; set; }

        /// <summary>
        /// The area now in view.
        /// </summary>
        IGPSBounds MapBounds { get; }

        /// <summary>
        /// The projection between locations and pixels at this map's zoom.
        /// </summary>
        IMapProjection MapProjection { get; }

        /// <summary>
        /// The largest zoom value, which shows the most of the world.
        /// </summary>
        double MaximumZoom { get; }

        /// <summary>
        /// The zoom: 0 shows the most detail, larger values show more of the world.
        /// </summary>
        double Zoom { get; set; }

        event EventHandler CenterMove;

        event EventHandler CenterMoveEnd;

        event EventHandler CenterMoveStart;

        event EventHandler DoubleClick;

        event EventHandler DownloadStatusChanged;

        event KeyEventHandler KeyDown;

        event KeyEventHandler KeyUp;

        event MouseEventHandler MouseDown;

        event EventHandler MouseEnter;

        event EventHandler MouseLeave;

        event MouseEventHandler MouseMove;

        event MouseEventHandler MouseUp;

        event EventHandler Resize;

        event EventHandler ZoomChanged;

        void AddOverlay(IMapOverlay overlay);

        void AddOverlays(ICollection<IMapOverlay> overlays);

        void ClearOverlays();

        /// <summary>
        /// The zoom at which the whole of bounds fits in the map.
        /// </summary>
        double ComputeZoomToFit(IGPSBounds bounds);

        /// <summary>
        /// Moves the map by the given number of pixels.
        /// </summary>
        void PanBy(Point pixels);

        /// <summary>
        /// Moves the map's center to the location.
        /// </summary>
        void PanTo(IGPSLocation location);

        /// <summary>
        /// Draws the map again after its overlays changed.
        /// </summary>
        void RefreshMap();

        void RemoveOverlay(IMapOverlay overlay);

        void RemoveOverlays(ICollection<IMapOverlay> overlays);

        /// <summary>
        /// Sets the center and the zoom at once.
        /// </summary>
        void SetLocation(IGPSLocation center, double zoom);

        void ZoomIn();

        void ZoomOut();
    }
}
