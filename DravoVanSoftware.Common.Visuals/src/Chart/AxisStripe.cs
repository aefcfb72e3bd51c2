using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace DravoVanSoftware.Common.Visuals.Chart
{
   /// <summary>
   /// AxisStripe - defines a horizontal band across a horizontal linear axis - or
   /// a vertical band across a vertical linear axis
   /// </summary>
   public class AxisStripe
   {
      /// <summary>
      /// Values are in axis units. The constructor does not require From to be less than To.
      /// </summary>
      public double From;
      public double To;
      /// <summary>
      /// The fill color of the band
      /// </summary>
      public Color Color;
      /// <summary>
      /// Defaults to a gradient fill.
      /// </summary>
      public Boolean Gradient = true;
      public String Name = "";
      /// <summary>
      /// The color of a line to draw on the edge of the band
      /// </summary>
      public Color LineColor = Color.Transparent;
      /// <summary>
      /// Pen width to use for the line - or 0 if not visible
      /// </summary>
      public float LineWidth;
      /// <summary>
      /// Line dash style to use for drawing the line
      /// </summary>
      public DashStyle LineStyle;

      /// <summary>
      /// The edge line starts invisible, since LineColor is Transparent and LineWidth is 0.
      /// LineStyle defaults to DashStyle.Solid, the zero value.
      /// </summary>
      public AxisStripe(double from, double to, Color color)
      {
         From = from;
         To = to;
         Color = color;
      }
   }
}
