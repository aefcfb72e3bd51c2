/*
 * Paints a glossy look over an already drawn rectangle using three translucent vertical gradients:
 * a white wash fading downward over the whole area, a dark tint on the bottom quarter and a
 * stronger white highlight on the top half.
 */
namespace DravoVanSoftware.Common
{
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using DravoVanSoftware.Common.Visuals;

/// <summary>
/// Class with static methods that provide visual effect functions.
/// </summary>
internal class VisualEffects
{
   public static void DrawShiny(Graphics graphics, Rectangle rect)
   {
      using (Brush brush = new LinearGradientBrush(rect, Color.FromArgb(80, 255, 255, 255), 
                                                    Color.Transparent, 90f, false))
         graphics.FillRectangle(brush, rect);
      // The bottom band starts at 75% of the height and is 2 px taller for the brush but filled 1
      // px shorter, e.g. height 40 gives a 12 px brush and an 11 px fill.
      Rectangle rectBottom = new Rectangle(
         rect.X, (int)(rect.Y + rect.Height * 0.75), rect.Width, (int)(rect.Height * 0.25) + 2);
      using (Brush brush = new LinearGradientBrush(
                  rectBottom, Color.Transparent, Color.FromArgb(20, 20, 20, 80), 90f, false))
      {
         rectBottom.Height -= 1;
         graphics.FillRectangle(brush, rectBottom);
      }
      Rectangle rectTop = new Rectangle(rect.X, rect.Y, rect.Width, (int)(rect.Height * 0.5));
      using (Brush brush = new LinearGradientBrush(rectTop, Color.FromArgb(100, 255, 255, 255), 
         Color.FromArgb(30, 255, 255, 255), 90f, false))
         graphics.FillRectangle(brush, rectTop);
   }
}

}
