using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
namespace DravoVanSoftware.Common.Visuals
{
    /// <summary>
    /// Use this class to draw borders around UI elements.
    /// Use SetControlBorderRegion with a Control and Style to round the corners, and add a shadow
    /// to any UserControl.
    /// Use DrawBorder with a Graphics object, Rectangle, and Style to take control over the border drawing.
    /// Use GetClientRectangle/GetBorderPoints for custom border handling
    /// </summary>
    public class ControlBorder
    {
        /// <summary>
        /// Border color (if no theme passed in)
        /// </summary>
        public static Color Border = Color.FromArgb( 123, 114, 108 );

        /// <summary>
        /// If your app has a UI theme, use this method to get the border color, whether it is custom or the standard color
        /// </summary>
        public static Color BorderColor( ITheme theme )
        {
            // A null theme falls back to the static Border colour, which callers may reassign.
            return theme != null ? theme.Border : Border;
        }

        /// <summary>
        /// The constructor is private because every member is static.
        /// </summary>
        private ControlBorder()
        {
        }

        /// <summary>
        /// An enumeration of styles that can be used to draw a border.
        /// </summary>
        public enum Style
        {
            None, //Border of 0 width
            Square, //Sharp corners
            SmallRound, //Rounded corners
            Round, //Same as small round, but more segmented corners for better appearance with the shadow
            SquareShadow, //Sharp corners with a shadow around them
            SmallRoundShadow, //Rounded corners with a shadow around them
            RoundShadow //Same as small round, but more segmented corners for better appearance with the shadow
        };

        /// <summary>
        /// Trace the border using a new Graphics draw context
        /// </summary>
        /// <param name="g">The graphics context to do the drawing on</param>
        /// <param name="rectDraw">The rectangle to draw from</param>
        /// <param name="style">Illustrate a border of this style</param>
        /// <param name="borderColor">The color of the border lines.</param>
        /// <param name="fillColor">The color of the inside of the border</param>
        public static void DrawBorder(Graphics g, Rectangle rectDraw, ControlBorder.Style style, Color borderColor, Color fillColor)
        {
            ImplDrawBorder(g, rectDraw, style, borderColor, fillColor);
        }

        /// <summary>
        /// Gets points for the border based on the style, and the graphics context
        /// </summary>
        /// <param name="rectDraw">Rectangle around the area to get points for a border</param>
        /// <param name="style">Border style being asked for</param>
        public static Point[] GetBorderPoints( Rectangle rectDraw, ControlBorder.Style style )
        {
            // None and any unknown value return an empty array. Callers must handle zero points,
            // because a polygon with no points cannot be drawn or turned into a region.
            if (style == ControlBorder.Style.None)
                return new Point[0];
            if (style == ControlBorder.Style.Square || style == ControlBorder.Style.SquareShadow)
            {
                // SquareShadow leaves a two-pixel band on the right and bottom, where
                // ImplDrawBorder draws the shadow.
                int shadow = 0;
                if (style == ControlBorder.Style.SquareShadow)
                    shadow = 2;
                // The first point is repeated at the end so the outline is closed when drawn as
                // lines. The -1 turns the exclusive Right and Bottom into the last pixel inside
                // the rectangle.
                return new Point[] { new Point(rectDraw.Left, rectDraw.Top),
                    new Point(rectDraw.Right - shadow - 1, rectDraw.Top), 
                    new Point(rectDraw.Right - shadow - 1, rectDraw.Bottom - shadow - 1), 
                    new Point(rectDraw.Left, rectDraw.Bottom - shadow - 1),
                    new Point(rectDraw.Left, rectDraw.Top) };
            }
            else if (style == ControlBorder.Style.SmallRound || 
                style == ControlBorder.Style.Round ||
                style == ControlBorder.Style.SmallRoundShadow ||
                style == ControlBorder.Style.RoundShadow)
            {
                // How far the outline is pulled in from the right and bottom for the shadow: 2 for
                // RoundShadow, 1 for SmallRoundShadow, 0 otherwise. This must match the shadow
                // lines in ImplDrawBorder and the shrink in GetClientRectangle.
                int right = 0;
                if (style == ControlBorder.Style.RoundShadow)
                    right = 2;
                if (style == ControlBorder.Style.SmallRoundShadow)
                    right = 1;
                // The depth of the diagonal cut at each corner. Every style that reaches this
                // branch overrides the starting value of 1, so the result is only ever 2 or 3.
                int pixelOffset = 1;
                if (style == ControlBorder.Style.SmallRound || style == ControlBorder.Style.SmallRoundShadow)
                    pixelOffset = 2;
                else if (style == ControlBorder.Style.Round || style == ControlBorder.Style.RoundShadow)
                    pixelOffset = 3;
                // Eight corner points plus a repeat of the first close the outline. Each corner is
                // cut diagonally by pixelOffset, and the right and bottom edges are pulled in by
                // right to leave room for the shadow. Example: Round on a 100x50 rect at (0,0)
                // runs from (3,0) to (96,0), then (99,3).
                return new Point[] { 
                    new Point(rectDraw.Left + pixelOffset, rectDraw.Top), 
                    new Point(rectDraw.Right - pixelOffset - right - 1, rectDraw.Top), 
                    new Point(rectDraw.Right - right - 1, rectDraw.Top + pixelOffset), 
                    new Point(rectDraw.Right - right - 1, rectDraw.Bottom - pixelOffset - right - 1), 
                    new Point(rectDraw.Right - right - pixelOffset - 1, rectDraw.Bottom - right - 1), 
                    new Point(rectDraw.Left + pixelOffset, rectDraw.Bottom - right - 1), 
                    new Point(rectDraw.Left, rectDraw.Bottom - pixelOffset - right - 1), 
                    new Point(rectDraw.Left, rectDraw.Top + pixelOffset),
                    new Point(rectDraw.Left + pixelOffset, rectDraw.Top) };
            }
            else
                return new Point[0];
        }

        /// <summary>
        /// Gets the control's client region (minus border space) given a style and rectangle of draw space
        /// </summary>
        /// <param name="rectDraw">Rectangle showing visible area</param>
        /// <param name="style">The style of the border</param>
        public static Rectangle GetClientRectangle( Rectangle rectDraw, ControlBorder.Style style)
        {
            // The client area always starts one pixel in, past the border line. Width and height
            // shrink by 2 for the border on both sides, plus the shadow band (1 or 2). No check is
            // made, so a very small rectangle can end up with a negative size. None and unknown
            // styles return rectDraw unchanged.
            Rectangle rectClient = rectDraw;
            switch (style)
            {
                case ControlBorder.Style.Square:
                case ControlBorder.Style.SmallRound:
                case ControlBorder.Style.Round:
                    rectClient.X += 1;
                    rectClient.Width -= 2;
                    rectClient.Y += 1;
                    rectClient.Height -= 2;
                    break;
                case ControlBorder.Style.SmallRoundShadow:
                    rectClient.X += 1;
                    rectClient.Width -= 3;
                    rectClient.Y += 1;
                    rectClient.Height -= 3;
                    break;
                case ControlBorder.Style.SquareShadow:
                case ControlBorder.Style.RoundShadow:
                    rectClient.X += 1;
                    rectClient.Width -= 4;
                    rectClient.Y += 1;
                    rectClient.Height -= 4;
                    break;
            }
            return rectClient;
        }

        /// <summary>
        /// Sets the control border on a Control
        /// </summary>
        /// <param name="control">Control whose border should be set</param>
        /// <param name="style">Style of border to set</param>
        public static void SetControlBorderRegion(Control control, ControlBorder.Style style)
        {
            //Mono does not support borders
            if (RuntimeEnvironment.IsMonoRunning)
                return;

            //Get the visible area of the control
            Rectangle rectBounds = control.ClientRectangle;
            // The size is grown by one pixel because GetBorderPoints subtracts one from Right and
            // Bottom to reach the last drawn pixel, while a region built from a polygon excludes
            // its right and bottom edge. The extra pixel keeps the outermost border row and column
            // inside the region.
            Rectangle rectControl = new Rectangle(rectBounds.Location, new Size(control.ClientRectangle.Width + 1, control.ClientRectangle.Height + 1));
            
            //Find the points to draw in order to draw the border for this style
            Point[] pts = GetBorderPoints(rectControl, style);
            if (pts.Length == 0)
            {
                control.Region = null;
                return;
            }

            //Create a path to draw the region with
            using (System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath())
            {
                // Under None, pts is empty and the method has already returned above.
                path.AddPolygon(pts);
                //Set the control's area to just that path
                control.Region = new System.Drawing.Region(path);
            }
        }

        #region Drawing Code

        /// <summary>
        /// Drawing.
        /// </summary>
        /// <param name="g">The graphics context to do the drawing on</param>
        /// <param name="rectDraw">The rectangle to draw from</param>
        /// <param name="style">Illustrate a border of this style</param>
        private static void ImplDrawBorder( Graphics g, Rectangle rectDraw, ControlBorder.Style style, Color borderColor, Color fillColor )
        {
            //Draw the background
            if (style == ControlBorder.Style.None)
            {
                // Transparent is compared as a named colour, so a transparent colour created
                // another way is still filled. That fill draws nothing visible.
                if (fillColor != Color.Transparent)
                    using (Brush b = new SolidBrush(fillColor))
                        g.FillRectangle(b, rectDraw);
            }
            else
            {
                // This is reached only for styles other than None. It returns early if the style
                // has no outline.
                Point[] pts = GetBorderPoints(rectDraw, style);

                if (pts.Length == 0)
                    return;

                //Draw the polygon
                if (fillColor != Color.Transparent)
                    using (Brush b = new SolidBrush(fillColor))
                        g.FillPolygon(b, pts);
                // The outline is drawn after the fill so the fill does not cover the border
                // pixels.
                if (borderColor != Color.Transparent)
                    using (Pen p = new Pen(borderColor))
                        g.DrawPolygon(p, pts);

                // Shadow lines are drawn last, in the band that GetBorderPoints left outside the
                // outline. The darker line sits next to the border and the lighter one sits
                // farther out.
                if (style == ControlBorder.Style.SquareShadow)
                {
                    // A dark line runs one pixel inside the outer edge, and a light line runs
                    // along the outermost row and column. The light lines stop short of the
                    // corners so they end in a soft taper.
                    using (Pen p = new Pen(ShadowDarkBorderColor(borderColor)))
                    using (Pen ps1 = new Pen(ShadowLightBorderColor(style, borderColor)))
                    {
                        g.DrawLines(p,
                            new Point[]{ 
                            new Point(rectDraw.Left + 1, rectDraw.Bottom - 2),
                            new Point(rectDraw.Right - 2, rectDraw.Bottom - 2),
                            new Point(rectDraw.Right - 2, rectDraw.Top + 1)});
                        g.DrawLine(ps1, rectDraw.Left + 2, rectDraw.Bottom - 1,
                            rectDraw.Right - 3, rectDraw.Bottom - 1);
                        g.DrawLine(ps1, rectDraw.Right - 1, rectDraw.Top + 2,
                            rectDraw.Right - 1, rectDraw.Bottom - 3);
                    }
                }
                else if (style == ControlBorder.Style.SmallRoundShadow)
                {
                    // A single light line sits in the one-pixel band left by SmallRoundShadow. It
                    // follows the rounded bottom-right corner.
                    using (Pen ps1 = new Pen(ShadowLightBorderColor(style, borderColor)))
                    {
                        g.DrawLines(ps1,
                            new Point[]{ 
                                new Point(rectDraw.Left + 3, rectDraw.Bottom - 1),
                                new Point(rectDraw.Right - 4, rectDraw.Bottom - 1),
                                new Point(rectDraw.Right - 1, rectDraw.Bottom - 4),
                                new Point(rectDraw.Right - 1, rectDraw.Top + 3)});
                    }
                }
                else if (style == ControlBorder.Style.RoundShadow)
                {
                    // There are two shadow rows: a dark one at offset 2 and a light one at offset
                    // 1. The medium pen redraws the diagonal corner in between so the rounded
                    // corner blends in.
                    using (Pen pd = new Pen(ShadowDarkBorderColor(borderColor)))
                    using (Pen ps1 = new Pen(ShadowLightBorderColor(style, borderColor)))
                    using (Pen ps2 = new Pen(ShadowMedDarkBorderColor(borderColor)))
                    {
                        g.DrawLines(pd,
                            new Point[]{ 
                                new Point(rectDraw.Left + 4, rectDraw.Bottom - 2),
                                new Point(rectDraw.Right - 6, rectDraw.Bottom - 2),
                                new Point(rectDraw.Right - 2, rectDraw.Bottom - 6),
                                new Point(rectDraw.Right - 2, rectDraw.Top + 4)});
                        g.DrawLines(ps2,
                            new Point[]{ 
                            new Point(rectDraw.Right - 5, rectDraw.Bottom - 2),
                            new Point(rectDraw.Right - 2, rectDraw.Bottom - 5)
                        });
                        g.DrawLines(ps1,
                            new Point[]{ 
                                new Point(rectDraw.Left + 5, rectDraw.Bottom - 1),
                                new Point(rectDraw.Right - 5, rectDraw.Bottom - 1),
                                new Point(rectDraw.Right - 1, rectDraw.Bottom - 5),
                                new Point(rectDraw.Right - 1, rectDraw.Top + 5)});
                    }
                }

            }
        }
        /// <summary>
        /// Very light shade color, for edges of light shade
        /// </summary>
        private static Color ShadowLightBorderColor( ControlBorder.Style style, Color borderColor )
        {
            // The wider shadow styles use a fainter outer line (alpha 30) than SmallRoundShadow
            // (alpha 50). This is because their outer line sits next to a darker inner shadow row.
            if (style == ControlBorder.Style.SquareShadow || style == ControlBorder.Style.RoundShadow)
                return Color.FromArgb( 30, borderColor );
            else
                return Color.FromArgb(50, borderColor);
        }
        /// <summary>
        /// The alpha values run 30 or 50, then 60, then 90, from the outermost shadow line to the
        /// innermost, so the shadow darkens toward the border. All of them keep the RGB of
        /// borderColor.
        /// </summary>
        private static Color ShadowMedDarkBorderColor(Color borderColor)
        {
            return Color.FromArgb(60, borderColor);
        }
        private static Color ShadowDarkBorderColor(Color borderColor)
        {
            return Color.FromArgb(90, borderColor);
        }
        #endregion
    }
}
