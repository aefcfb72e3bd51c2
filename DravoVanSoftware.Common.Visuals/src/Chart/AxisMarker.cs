#region Using directives
using System.Drawing;
using System.Drawing.Drawing2D;
#endregion

namespace DravoVanSoftware.Common.Visuals.Chart
{
    /// <summary>
    /// Class for displaying and marking particular locations on a chart axis
    /// </summary>
    public class AxisMarker
    {
        /// <summary>
        /// Only the location and image are set here. Both hanglines stay invisible until a colour
        /// is given, because their colours default to Transparent.
        /// </summary>
        public AxisMarker(double location, Image markerImage)
        {
            // Fields are public and unvalidated, so any value, including a negative width or a
            // null image, is accepted as given.
            Location = location;
            MarkerImage = markerImage;
        }

        /// <summary>
        /// Axis location of the point to mark
        /// </summary>
        public double Location;

        /// <summary>
        /// Image to display at the location
        /// </summary>
        public Image MarkerImage;

        /// <summary>
        /// Style of the first hangline, ignored if width is 0
        /// </summary>
        public DashStyle Line1Style;

        /// <summary>
        /// Width of the first hangline, in pixel. Set to 0 to hide
        /// </summary>
        public float Line1Width = 1;

        /// <summary>
        /// Color of the first haning line. Set to transparent to hide
        /// </summary>
        public Color Line1Color = Color.Transparent;

        /// <summary>
        /// Location of the first hangline, in pixels, below (or right) if at the top (or left) of the axis, above (or left) if at the bottom (or right) of the axis
        /// </summary>
        public int Line1Offset;

        /// <summary>
        /// Style of the second hangline
        /// </summary>
        public DashStyle Line2Style;

        /// <summary>
        ///  Width of the second hangline, in pixel. Set to 0 to hide
        /// </summary>
        public float Line2Width = 1;

        /// <summary>
        /// Color of the second haning line. Set to transparent to hide
        /// </summary>
        public Color Line2Color = Color.Transparent;

        /// <summary>
        /// Location of the seconds hangline, in pixels, above (or left) if at the top (or left) of the axis, below (or right) if at the bottom (or right) of the axis
        /// </summary>
        public int Line2Offset;
    }
}
