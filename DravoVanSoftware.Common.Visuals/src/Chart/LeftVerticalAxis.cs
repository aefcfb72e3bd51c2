/*
 * Draws the left value axis and handles mouse input on it, with values rising from bounds.Bottom.
 * Layout sizes a column for the rotated axis label, the tick labels and the ticks, using the x
 * axis's band height. Paint fills stripes across the data area, marks hovered series values, then
 * draws ticks, grid lines and the rotated label. Drags become pans and zooms through the inherited
 * originValue and pixelsPerValue, capped by maxOriginFarValue. Ticks aim for 26 px spacing.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System;

namespace DravoVanSoftware.Common.Visuals.Chart
{
   public class LeftVerticalAxis : AxisBase, IAxis
   {
      /// <summary>
      /// Height of one tick label, measured in Layout.
      /// </summary>
      protected int tickFontHeight;
      protected int labelFontHeight;

      /// <summary>
      /// Minimum pixels per value.
      /// </summary>
      protected double minPixelsPerValue = Double.NegativeInfinity;

      public LeftVerticalAxis(ChartBase chart) : base(chart)
      {
         bounds = new Rectangle(0, 0, 0, 0);
      }

      public double MinPixelsPerValue
      {
         get
         {
            // With finite, distinct limits, the floor is the scale that fits the range into the
            // full height, with no margin. Example: height 300 and range 0..150 give 2. Otherwise
            // it returns NegativeInfinity, so no floor applies.
            if (minOriginValue != Double.NegativeInfinity && maxOriginFarValue != Double.PositiveInfinity &&
               minOriginValue != maxOriginFarValue)
            {
               double absoluteMin = (bounds.Height) / (maxOriginFarValue - minOriginValue);
               return Math.Max(absoluteMin, minPixelsPerValue);
            }
            else
            {
               return Double.NegativeInfinity;
            }
         }
         set
         {
            minPixelsPerValue = value;
         }
      }

      public int ValueToPixel(double value)
      {
         // Screen y grows downward, so values are subtracted from Bottom. Example: Bottom 400,
         // origin 0, 2 px per value; value 50 maps to 300.
         return (int)(bounds.Bottom - (value - originValue) * pixelsPerValue);
      }

      public Rectangle GetLabelBounds(double value, Graphics graphics)
      {
         int y = (int)(bounds.Bottom - (value - originValue) * pixelsPerValue);
         // The label is at least 18 px wide, plus 1 px.
         int LabelWidth = (int)Math.Max(18, Math.Ceiling((graphics.MeasureString(formatter.ValueLabel(value, graphics), chart.Font).Width + 1)));
         // The box is right-aligned to end just before the tick and is centred vertically on the
         // value.
         return new Rectangle(bounds.Right - TickSize - LabelWidth - 1, y - tickFontHeight / 2, LabelWidth + 4, tickFontHeight + 2);
      }

      public StringAlignment LabelAlignment
      {
         get { return StringAlignment.Far; }
      }

      public void Layout(Graphics graphics)
      {
         // The x axis band, including a second row if it has one, reduces this axis's height.
         int height = chart.DrawSize.Height - (chart.Padding.Top + chart.Padding.Bottom) - chart.xAxis.Bounds.Height;
         double tickValueSpacing = formatter.TickValueSpacing(26, pixelsPerValue);

         // The tick labels at the origin and at the top of the axis (origin + height /
         // pixelsPerValue) are both measured, and the wider one sets the width.
         string sSample = formatter.TickLabel(originValue, graphics);
         SizeF sizeSample = graphics.MeasureString(sSample, chart.Font);
         SizeF sizeLabel = graphics.MeasureString(label, chart.AxisLabelFont);
         tickFontHeight = (int)Math.Ceiling(sizeSample.Height);
         labelFontHeight = (int)Math.Ceiling(sizeLabel.Height);
         int labelWidth = (int)Math.Ceiling(sizeSample.Width);

         // Another label's width might be bigger in the end
         labelWidth = (int)Math.Max(labelWidth, Math.Ceiling(graphics.MeasureString(formatter.TickLabel(originValue + height / pixelsPerValue, graphics), chart.Font).Width));

         // The width is the rotated label column (labelFontHeight) plus the widest tick label plus
         // the tick length.
         bounds = new Rectangle(chart.Padding.Left, chart.Padding.Top, labelFontHeight + labelWidth + tickSize, height);
      }

      public ChartBase.CursorType Paint(Graphics graphics, bool bPrinting)
      {
         ChartBase.CursorType cursor = ChartBase.CursorType.Default;
         Point pointMouse = chart.PointToClient(Cursor.Position); // Mouse location reconciled with padding

         Rectangle dataRect = chart.ChartDataRect;

         // Stripes
         foreach (AxisStripe stripe in stripes)
         {
            // A NaN From starts the stripe 2 px above the data area's bottom. A NaN To ends it 2
            // px below the top.
            int stripeFrom = dataRect.Bottom - 2;
            if (!double.IsNaN(stripe.From))
               stripeFrom = ValueToPixel(stripe.From);

            int stripeTo = dataRect.Top + 2;
            if (!double.IsNaN(stripe.To))
               stripeTo = ValueToPixel(stripe.To);

            if ((stripeFrom <= dataRect.Bottom || stripeTo <= dataRect.Bottom) &&
               (stripeTo >= dataRect.Top || stripeFrom >= dataRect.Top))
            {
               // The To edge is kept before clamping. Its line is drawn only when it lies strictly
               // inside the data area.
               int stripeLine = stripeTo;
               stripeFrom = Math.Min(stripeFrom, dataRect.Bottom);
               stripeTo = Math.Max(stripeTo, dataRect.Top);

               if (stripeLine > dataRect.Top && stripeLine < dataRect.Bottom && stripe.LineColor.A > 0 && stripe.LineWidth > 0)
               {
                  using (Pen pen = new Pen(stripe.LineColor, stripe.LineWidth))
                  {
                     pen.DashStyle = stripe.LineStyle;
                     graphics.DrawLine(pen, dataRect.Left, stripeLine, dataRect.Right, stripeLine);
                  }
               }

               // The stripe is filled only when From is lower on screen than To.
               if (stripeFrom > stripeTo)
               {
                  if (stripe.Gradient)
                  {
                     // The gradient is capped at 50 px. At 90° it runs downward, from the stripe
                     // colour at the To edge to transparent.
                     Rectangle gradientRect = new Rectangle(dataRect.Left, stripeTo, dataRect.Width, Math.Min(50, stripeFrom - stripeTo));
                     using (Brush brush = new LinearGradientBrush(
                        gradientRect,
                        stripe.Color, Color.FromArgb(0, stripe.Color), 90f, false))
                     {
                        graphics.FillRectangle(brush, gradientRect);
                     }
                  }
                  else
                  {
                     using (Brush brush = new SolidBrush(stripe.Color))
                     {
                        graphics.FillRectangle(brush, dataRect.Left, stripeTo, dataRect.Width, stripeFrom - stripeTo);
                     }
                  }

                  if (stripe.Name.Length > 0)
                  {
                     // Names are drawn only when the stripe is at least 11 px tall. The font size
                     // is the stripe height minus 5, capped at 12.
                     int fontSize = Math.Min(12, stripeFrom - stripeTo - 5);
                     if (fontSize > 5)
                     {
                        using (Font font = new Font("Arial", fontSize, FontStyle.Bold | FontStyle.Italic))
                        {
                           using (Brush brush = new SolidBrush(Color.FromArgb(100, Color.Black)))
                           {
                              graphics.DrawString(stripe.Name, font, brush, dataRect.Left, stripeTo - 1);
                           }
                        }
                     }
                  }
               }
            }
         }

         // Bounds
         if (!bPrinting && dataRect.Contains(pointMouse))
         {
            // Converts mouse x to an x value by inverting HorizontalAxis.ValueToPixel. Each series
            // on this axis that has a value there gets a translucent 5 px bar in its own colour at
            // that y.
            float xValue = (float)(chart.xAxis.OriginValue + (pointMouse.X - chart.xAxis.Bounds.Left - chart.xAxis.PixelMargin) / chart.xAxis.PixelsPerValue);
            foreach (ChartDataSeries ds in chart.DataSeries)
            {
               if (ds.ValueAxis == this)
               {
                  float yValue = ds.GetYValueAtX(ref xValue);
                  if (!Single.IsNaN(yValue))
                  {
                     int y = (int)(bounds.Bottom - (yValue - originValue) * pixelsPerValue);
                     if (y > bounds.Top && y < bounds.Bottom)
                     {
                        using (Brush brush = new SolidBrush(Color.FromArgb(80, ds.LineColor)))
                        {
                           // The bar skips the label column.
                           graphics.FillRectangle(brush, bounds.Left + labelFontHeight, y - 2, bounds.Width - labelFontHeight, 5);
                        }
                     }
                  }
               }
            }
         }
         graphics.DrawLine(Pens.Black, bounds.Right, bounds.Top, bounds.Right, bounds.Bottom);

         // Grid
         Pen penLine = null;
         if (bChartLines)
         {
            penLine = new Pen(Color.Gray, 1);
            penLine.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
         }

         Pen penTick;
         // The tick area right of the label column is the pan handle that OnMouseDown uses.
         if (!bPrinting && pointMouse.X > bounds.Left + labelFontHeight && pointMouse.X < bounds.Right &&
            pointMouse.Y > bounds.Top && pointMouse.Y < bounds.Bottom)
         {
            penTick = new Pen(Color.Blue, 1);
            cursor = ChartBase.CursorType.SizeVertical;
         }
         else
         {
            penTick = new Pen(Color.Black, 1);
         }

         double tickSpacing = formatter.TickValueSpacing(26, pixelsPerValue);
         // At least 1 px per step, so the loop always climbs and ends.
         double pixelsPerTick = Math.Max(1, tickSpacing * pixelsPerValue);

         // The first tick is at or below the origin, and ticks below the band are skipped.
         double firstValue = Math.Floor(originValue / tickSpacing) * tickSpacing;
         float firstY = (float)(bounds.Bottom - (firstValue - originValue) * pixelsPerValue);

         Brush brushLabel = new SolidBrush(labelColor);
         while (firstY > bounds.Top + 10)
         {
            if (firstY <= bounds.Bottom)
            {
               string sTick = formatter.TickLabel(firstValue, graphics);
               if (sTick.Length > 0)
               {
                  graphics.DrawLine(penTick, bounds.Right - tickSize, firstY, bounds.Right, firstY);

                  StringFormat formatTick = new StringFormat();
                  formatTick.Alignment = StringAlignment.Far;
                  // The label is right-aligned to end at the tick and centred on its y.
                  Rectangle tickRect = new Rectangle(bounds.Left, (int)(firstY - tickFontHeight / 2), bounds.Width - tickSize, tickFontHeight);
                  graphics.DrawString(sTick, chart.Font, brushLabel, tickRect, formatTick);

                  if (bChartLines)
                  {
                     graphics.DrawLine(penLine, dataRect.Left, firstY, dataRect.Right, firstY);
                  }
               }
            }

            firstValue += tickSpacing;
            firstY -= (float)pixelsPerTick;
         }

         penTick.Dispose();
         if (penLine != null)
         {
            penLine.Dispose();
         }


         {
            // Label
            StringFormat format = new StringFormat(StringFormatFlags.NoWrap);
            format.Alignment = StringAlignment.Center;
            format.Trimming = StringTrimming.EllipsisCharacter;

            // The label is rotated 270° about the middle of its column's left edge, so it reads
            // bottom to top, centred on the axis height.
            Rectangle rect = new Rectangle(bounds.Left, bounds.Top, labelFontHeight, bounds.Height);
            Point pt = new Point(rect.X, rect.Y + rect.Height / 2);
            int labelLength = (int)graphics.MeasureString(label, chart.Font).Width;
            graphics.TranslateTransform(pt.X, pt.Y);
            graphics.RotateTransform(270);
            // The hover area is built in untransformed coordinates so it can be compared with
            // pointMouse. It is the label's measured width, centred vertically.
            Rectangle hot = new Rectangle(rect.Left, rect.Top + (rect.Height / 2) - (labelLength / 2), rect.Width, labelLength);
            if (!bPrinting && hot.Contains(pointMouse))
            {
               rect.Offset(-pt.X, -pt.Y);
               graphics.DrawString(label, chart.AxisLabelFont, Brushes.Blue, 0, 0, format);
               cursor = ChartBase.CursorType.Hyperlink;
            }
            else
            {
               rect.Offset(-pt.X, -pt.Y);
               graphics.DrawString(label, chart.AxisLabelFont, brushLabel, 0, 0, format);
            }
            // Undoes the rotation, then the translation, to restore the original transform for
            // later drawing.
            graphics.RotateTransform(90);
            graphics.TranslateTransform(-pt.X, -pt.Y);

            // Cleanup
            brushLabel.Dispose();
            return cursor;
         }
      }

      /// <summary>
      /// Uses the same regions Paint highlights. The tick area pans and the centred label reports a
      /// click. Otherwise it returns false.
      /// </summary>
      public bool OnMouseDown()
      {
         Point pointMouse = chart.PointToClient(Cursor.Position); // Mouse location reconciled with padding

         if (pointMouse.X > bounds.Left + labelFontHeight && pointMouse.X < bounds.Right &&
            pointMouse.Y > bounds.Top && pointMouse.Y < bounds.Bottom)
         {
            chart.PanAxis(this);
            return true;
         }

         Rectangle labelRect = new Rectangle(bounds.Left, bounds.Top, labelFontHeight, bounds.Height);
         Graphics graphics = chart.CreateGraphics();
         int labelLength = (int)graphics.MeasureString(label, chart.Font).Width;
         graphics.Dispose();
         Rectangle hot = new Rectangle(labelRect.Left, labelRect.Top + (labelRect.Height / 2) - (labelLength / 2), labelRect.Width, labelLength);
         if (hot.Contains(pointMouse))
         {
            chart.ClickAxisLabel(this);
            return true;
         }

         return false;
      }

      /// <summary>
      /// Example: Bottom 400, ptLast.Y 300, so yMagnify = 100. At 2 px per value with origin 0,
      /// valueMagnify = 50. Dragging up 20 px gives zoom 0.1 and scale 2.2, and the origin becomes
      /// 50 - 100 / 2.2 ≈ 4.55. Dragging up zooms in.
      /// </summary>
      public void ChangeAxisZoom(Point ptLast, Point ptMouse)
      {
         // Magnify about the point where the drag started,
         // keeping its value at the same position.
         int yMagnify = bounds.Bottom - ptLast.Y;
         double valueMagnify = originValue + yMagnify / pixelsPerValue;

         // How much did they change the zoom?
         int yChange = ptLast.Y - ptMouse.Y;
         // Change by .5% per pixel
         double zoom = yChange * 0.005;
         if (zoom >= 0)
            pixelsPerValue *= (1 + zoom);
         else
            pixelsPerValue /= (1 - zoom);
         pixelsPerValue = Math.Max(pixelsPerValue, MinPixelsPerValue);

         // Start the new view, but don't
         // go past our max boundary.
         double farOrigin = maxOriginFarValue - bounds.Height / pixelsPerValue;
         // The origin never passes the point where maxOriginFarValue reaches the top.
         OriginValue = Math.Min(farOrigin, valueMagnify - yMagnify / pixelsPerValue);
      }

      public void ChangeOrigin(Point pixelsChange)
      {
         double farOrigin = maxOriginFarValue - bounds.Height / pixelsPerValue;
         // Subtracts because screen y grows downward. For example, 20 px down at 2 px per value
         // lowers the origin by 10.
         OriginValue = Math.Min(farOrigin, OriginValue - pixelsChange.Y / pixelsPerValue);
      }
   }
}
