using System;
using System.Windows.Forms;

namespace DravoVanSoftware.Common.Visuals.Mapping
{
    /// <summary>
    /// Something drawn over a map (marker, polyline, info box). The map control forwards mouse
    /// activity to it through the On* methods.
    /// </summary>
    public interface IMapOverlay
    {
        /// <summary>
        /// False hides the overlay.
        /// </summary>
        bool Visible { get; set; }
        /// <summary>
        /// Raised when Visible changes.
        /// </summary>
        event EventHandler VisibleChanged;
        /// <summary>
        /// Raised when the mouse enters the overlay.
        /// </summary>
        event EventHandler MouseEnter;
        /// <summary>
        /// Raised when the mouse leaves the overlay.
        /// </summary>
        event EventHandler MouseLeave;
        /// <summary>
        /// Raised when the overlay is clicked.
        /// </summary>
        event MouseEventHandler Click;
        /// <summary>
        /// Called by the map when the mouse enters the overlay.
        /// </summary>
        void OnMouseEnter();
        /// <summary>
        /// Called by the map when the mouse leaves the overlay.
        /// </summary>
        void OnMouseLeave();
        /// <summary>
        /// Called by the map when the overlay is clicked.
        /// </summary>
        void OnClick(MouseEventArgs e);
        /// <summary>
        /// Called by the map when the overlay is double-clicked.
        /// </summary>
        void OnDblClick(MouseEventArgs e);
        /// <summary>
        /// Called by the map when a mouse button is pressed over the overlay.
        /// </summary>
        void OnMouseDown(MouseEventArgs e);
        /// <summary>
        /// Called by the map when a mouse button is released over the overlay.
        /// </summary>
        void OnMouseUp(MouseEventArgs e);
    }
}
