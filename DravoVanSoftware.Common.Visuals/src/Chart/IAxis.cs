using System;
using System.Collections.Generic;
using System.Drawing;

namespace DravoVanSoftware.Common.Visuals.Chart
{
    /// <summary>
    /// An axis of a ChartBase (HorizontalAxis, LeftVerticalAxis, RightVerticalAxis): the mapping of
    /// values to pixels, its labels and how it is zoomed and panned.
    /// </summary>
    public interface IAxis
    {
        /// <summary>
        /// Axis title.
        /// </summary>
        string Label { get; set; }
        /// <summary>
        /// Color of the axis title.
        /// </summary>
        Color LabelColor { get; set; }
        /// <summary>
        /// Formats tick and value labels.
        /// </summary>
        IAxisFormatter Formatter { get; set; }
        /// <summary>
        /// The value at the axis origin (left or bottom end).
        /// </summary>
        double OriginValue { get; set; }
        /// <summary>
        /// The least value the origin may take.
        /// </summary>
        double MinOriginValue { get; set; }
        /// <summary>
        /// The greatest value the far end of the axis may show.
        /// </summary>
        double MaxOriginFarValue { get; set; }
        /// <summary>
        /// The least scale, at which the whole range from MinOriginValue to MaxOriginFarValue fits.
        /// </summary>
        double MinPixelsPerValue { get; }
        /// <summary>
        /// Pixels kept free at each end of the axis.
        /// </summary>
        int PixelMargin { get; }
        /// <summary>
        /// The scale of the axis.
        /// </summary>
        double PixelsPerValue { get; set; }
        /// <summary>
        /// Length of the tick marks in pixels.
        /// </summary>
        int TickSize { get; set; }
        /// <summary>
        /// True draws a grid line at each tick across the chart.
        /// </summary>
        bool ChartLines { get; set; }
        /// <summary>
        /// Bands of values shaded across the chart.
        /// </summary>
        IList<AxisStripe> Stripes { get; }
        /// <summary>
        /// Values marked on the axis.
        /// </summary>
        IList<AxisMarker> Markers { get; }
        /// <summary>
        /// Where the axis is drawn, set by Layout.
        /// </summary>
        Rectangle Bounds { get; }
        /// <summary>
        /// Free data kept with the axis.
        /// </summary>
        Object Data { get; set; }
        /// <summary>
        /// True lets zooming snap to round tick values.
        /// </summary>
        bool SmartZoom { get; set; }
        /// <summary>
        /// Alignment of the labels along the axis.
        /// </summary>
        StringAlignment LabelAlignment { get; }
        /// <summary>
        /// The pixel position of a value.
        /// </summary>
        int ValueToPixel(double value);
        /// <summary>
        /// The rectangle the tick label of a value takes.
        /// </summary>
        Rectangle GetLabelBounds(double value, Graphics graphics);
        /// <summary>
        /// Computes Bounds from the chart's size.
        /// </summary>
        void Layout(Graphics graphics);
        /// <summary>
        /// Draws the axis and returns the cursor for the mouse position.
        /// </summary>
        ChartBase.CursorType Paint(Graphics graphics, bool bPrinting);
        /// <summary>
        /// Handles a mouse press; true when the axis takes it (to zoom or pan).
        /// </summary>
        bool OnMouseDown();
        /// <summary>
        /// Zooms the axis by a mouse drag from ptLast to ptMouse.
        /// </summary>
        void ChangeAxisZoom(Point ptLast, Point ptMouse);
        /// <summary>
        /// Moves the origin by a mouse drag of pixelsChange.
        /// </summary>
        void ChangeOrigin(Point pixelsChange);
    }
}
