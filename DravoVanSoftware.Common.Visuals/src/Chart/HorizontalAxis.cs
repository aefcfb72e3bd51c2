/*
 * Draws the chart's horizontal axis and handles mouse input on it. It maps values to x pixels,
 * places its band at the bottom of the chart, and paints ticks, grid lines, markers and the axis
 * label. It also turns drags into pans and zooms. Layout must run before Paint and OnMouseDown,
 * because it sets bounds, the two font heights and the two-row flag that both of them read. The
 * inherited originValue and pixelsPerValue drive ValueToPixel, the tick loops and the zoom and
 * origin changes, and positions start pixelMargin in from bounds.Left.
 */
using System.Windows.Forms;
using System.Drawing;
using System;
using System.Drawing.Drawing2D;

namespace DravoVanSoftware.Common.Visuals.Chart
{
   public class HorizontalAxis : AxisBase, IAxis
   {
      /// <summary>
      /// Height in pixels of one row of tick labels, measured in Layout. It is also the height
      /// added when a second row is needed.
      /// </summary>
      protected int tickFontHeight;
      protected int labelFontHeight;

      /// <summary>
      /// Layout sets this when neighbouring tick labels would collide. Paint then alternates labels
      /// between two rows, and Layout grows bounds upward by one tick row.
      /// </summary>
      protected bool bTwoRows;      // Use two rows to prevent ticks from overlapping

      /// <summary>
      /// Minimum pixels per value.
      /// </summary>
      protected double minPixelsPerValue = Double.NegativeInfinity;

      public HorizontalAxis(ChartBase chart)
         : base(chart)
      {
         bounds = new Rectangle(0, 0, 0, 0);

         // Ticks start 5 px in from each end, so the usable width is bounds.Width - 10.
         pixelMargin = 5;
      }

      public double MinPixelsPerValue
      {
         get
         {
            // When both origin limits are finite and differ, the floor is the larger of the set
            // minimum and the scale that fits the whole range into the usable width. For example,
            // width 210 with range 0..100 gives (210 - 10) / 100 = 2 px per value. Otherwise it
            // returns NegativeInfinity, and the Math.Max in ChangeAxisZoom then leaves the scale
            // untouched.
            if (minOriginValue != Double.NegativeInfinity && maxOriginFarValue != Double.PositiveInfinity &&
               minOriginValue != maxOriginFarValue)
            {
               double absoluteMin = (bounds.Width - pixelMargin * 2) / (maxOriginFarValue - minOriginValue);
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

      /// <summary>
      /// X Value to pixel point locator
      /// </summary>
      /// <param name="value">Value in current units</param>
      /// <returns>Graph location in pixels</returns>
      public int ValueToPixel(double value)
      {
         // Example: Left 40, origin 10, 2 px per value; value 25 maps to 40 + 5 + 15 * 2 = 75. The
         // cast truncates toward zero.
         return (int)(bounds.Left + pixelMargin + (value - originValue) * pixelsPerValue);
      }

      public Rectangle GetLabelBounds(double value, Graphics graphics)
      {
         // The box is centred on the value's pixel. Its x is shifted 3 px left and its width grown
         // by 6, which pads it by 3 px on each side. The label width is at least 20 px.
         int x = (int)(bounds.Left + pixelMargin + (value - originValue) * pixelsPerValue - 3);
         int labelWidth = (int)Math.Max(20, Math.Ceiling(graphics.MeasureString(formatter.ValueLabel(value, graphics), chart.Font).Width));
         // The box sits just under the tick line, 2 px above the tick label row.
         return new Rectangle(x - labelWidth / 2, bounds.Top + TickSize - 2, labelWidth + 6, tickFontHeight + 2);
      }

      public StringAlignment LabelAlignment
      {
         get { return StringAlignment.Center; }
      }

      /// <summary>
      /// Measures the fonts, places the band, then replays Paint's tick loop without drawing to
      /// decide whether one row of labels is enough.
      /// </summary>
      public void Layout(Graphics graphics)
      {
         // Measure fonts
         SizeF sizeSample = graphics.MeasureString("XX", chart.Font);
         SizeF sizeLabel = graphics.MeasureString(label, chart.AxisLabelFont);
         tickFontHeight = (int)Math.Ceiling(sizeSample.Height);
         labelFontHeight = (int)Math.Ceiling(sizeLabel.Height);

         // Bounds
         Size sizeDraw = chart.DrawSize;
         // The band starts after the left padding and the left axis's width, using whatever bounds
         // that axis last computed.
         int x = chart.Padding.Left + chart.YAxis.Bounds.Width;
         // The bottom sits on the bottom padding. The height covers the tick, one tick-label row
         // and the axis label row.
         int y = sizeDraw.Height - chart.Padding.Bottom - tickFontHeight - labelFontHeight - tickSize;
         // This holds a right-edge x coordinate, not a width. Without right axes it is the drawing
         // width minus the left padding; with right axes it is the first right axis's left edge.
         int width = sizeDraw.Width - chart.Padding.Left;
         if (chart.YAxisRight.Count > 0)
         {
            width = chart.YAxisRight[0].Bounds.Left;
         }

         // The subtraction turns the right-edge coordinate into a width.
         bounds = new Rectangle(x, y, width - x, tickSize + tickFontHeight + labelFontHeight);

         // Determine overlap
         {
            bTwoRows = false;
            // Uses the same 50 px target spacing as Paint, so the collision test matches what is
            // drawn.
            double tickValueSpacing = formatter.TickValueSpacing(50, pixelsPerValue);
            double pixelsPerTick = tickValueSpacing * pixelsPerValue;

            // The first tick is the multiple of the spacing at or below the origin, so it may fall
            // left of the band. Example: origin 13 and spacing 5 give tick 10, placed 3 values
            // before the margin.
            double tickValue = Math.Floor(originValue / tickValueSpacing) * tickValueSpacing;
            float xPos = (float)(bounds.Left + pixelMargin + (tickValue - originValue) * pixelsPerValue);

            // Holds the right x of the previous label. Starting at Int32.MinValue means the first
            // label never collides.
            int yTickEnd = Int32.MinValue;
            while (xPos < bounds.Right - 10)
            {
               string sTick = formatter.TickLabel(tickValue, graphics);
               // Empty labels neither collide nor move the previous label's end.
               if (sTick.Length > 0)
               {
                  int tickLength = (int)Math.Ceiling(graphics.MeasureString(sTick, chart.Font).Width);
                  // The left edge includes a 2 px gap. Example: 30 px labels 25 px apart; the
                  // previous label ends at x + 15 and the next starts at x + 25 - 15 - 2 = x + 8,
                  // which is at or before x + 15, so two rows are used.
                  int tickStart = (int)xPos - tickLength / 2 - 2;

                  // If we can't fit this tick after the last one off, use two rows instead
                  if (tickStart <= yTickEnd)
                  {
                     bTwoRows = true;
                     break;
                  }

                  yTickEnd = (int)xPos + tickLength / 2;
               }

               tickValue += tickValueSpacing;
               xPos += (float)pixelsPerTick;
            }

            if (bTwoRows)
            {
               // The band grows upward, so its bottom stays on the padding.
               bounds.Height += tickFontHeight;
               bounds.Y -= tickFontHeight;
            }
         }
      }

      /// <summary>
      /// Returns the cursor the mouse position calls for. Drawing runs in this order: axis line,
      /// hover highlight, ticks, labels and grid lines, then markers, then the axis label.
      /// </summary>
      public ChartBase.CursorType Paint(Graphics graphics, bool bPrinting)
      {
         ChartBase.CursorType cursor = ChartBase.CursorType.Default;
         // The pointer is read when painting, so hover effects follow the live mouse.
         Point pointMouse = chart.PointToClient(Cursor.Position); // Mouse location reconciled with padding

         // Axis line
         graphics.DrawLine(Pens.Black, bounds.Left, bounds.Top, bounds.Right, bounds.Top);

         // Highlight mouse location
         Rectangle dataRect = chart.ChartDataRect;
         if (!bPrinting && dataRect.Contains(pointMouse))
         {
            using (Brush brushMouse = new SolidBrush(Color.FromArgb(80, Color.Black)))
            {
               // The highlight is a 5 px strip centred on the mouse x. It spans the band except
               // the axis label row.
               graphics.FillRectangle(brushMouse, pointMouse.X - 2, bounds.Top, 5, bounds.Height - labelFontHeight);
            }
         }

         Pen penLine = null;
         if (bChartLines)
         {
            penLine = new Pen(Color.Gray, 1);
            penLine.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
         }

         Pen penTick;
         // This is the same tick region that OnMouseDown treats as a pan handle. Only one tick row
         // high counts, even when two rows are drawn.
         if (!bPrinting && pointMouse.X > bounds.Left && pointMouse.X < bounds.Right &&
            pointMouse.Y > bounds.Top && pointMouse.Y < bounds.Top + tickSize + tickFontHeight)
         {
            penTick = new Pen(Color.Blue, 1);
            cursor = ChartBase.CursorType.SizeHorizontal;
         }
         else
         {
            penTick = new Pen(Color.Black, 1);
         }


         double tickValueSpacing = formatter.TickValueSpacing(50, pixelsPerValue);
         double pixelsPerTick = tickValueSpacing * pixelsPerValue;

         double tickValue = Math.Floor(originValue / tickValueSpacing) * tickValueSpacing;
         float xPos = (float)(bounds.Left + pixelMargin + (tickValue - originValue) * pixelsPerValue);

         // Draw labels and ticks
         bool bOuterRow = true;
         // Used for both tick labels and the axis label, and disposed at the end.
         Brush brushLabel = new SolidBrush(labelColor);
         while (xPos < bounds.Right - 10)
         {
            // Ticks left of the band are skipped, but the loop still advances through them.
            if (xPos >= bounds.Left)
            {
               string sTick = formatter.TickLabel(tickValue, graphics);
               if (sTick.Length > 0)
               {
                  SizeF sizeSample = graphics.MeasureString(sTick, chart.Font);
                  int tickLength = (int)Math.Ceiling(sizeSample.Width);

                  // The outer row lies next to the axis line. In two-row mode, alternate labels
                  // drop one row and their ticks lengthen to reach them. Only non-empty labels
                  // switch the row.
                  if (bOuterRow)
                  {
                     graphics.DrawLine(penTick, xPos, bounds.Top, xPos, bounds.Top + tickSize);
                     graphics.DrawString(sTick, chart.Font, brushLabel, xPos - tickLength / 2, bounds.Top + tickSize);
                  }
                  else
                  {
                     graphics.DrawLine(penTick, xPos, bounds.Top, xPos, bounds.Top + tickSize + tickFontHeight);
                     graphics.DrawString(sTick, chart.Font, brushLabel, xPos - tickLength / 2, bounds.Top + tickSize + tickFontHeight);
                  }

                  if (bChartLines)
                  {
                     graphics.DrawLine(penLine, xPos, dataRect.Top, xPos, dataRect.Bottom);
                  }

                  if (bTwoRows)
                  {
                     bOuterRow = !bOuterRow;
                  }
               }
            }

            tickValue += tickValueSpacing;
            xPos += (float)pixelsPerTick;
         }

         // Cleanup
         penTick.Dispose();
         if (penLine != null)
         {
            penLine.Dispose();
         }

         // Draw markers
         if (Markers.Count > 0)
         {
            // Clips from the data area's top to the band's bottom, so marker lines and images stay
            // within the band's width. The old clip is restored in finally.
            Region oldClip = graphics.Clip;
            try
            {
               graphics.Clip = new Region(new Rectangle(bounds.Left, chart.ChartDataRect.Top, bounds.Width, bounds.Bottom - chart.ChartDataRect.Top));
               foreach (AxisMarker marker in Markers)
               {
                  // Each of the two lines is drawn only if its colour is not fully transparent and
                  // its width is non-zero. It runs from the axis up to the top of the data area,
                  // shifted sideways by its offset.
                  int nValuePixels = ValueToPixel(marker.Location);

                  if (marker.Line1Color.A != 0 && marker.Line1Width != 0)
                  {
                     using (Pen penMarkerLine = new Pen(marker.Line1Color, marker.Line1Width))
                     {
                        penMarkerLine.DashStyle = marker.Line1Style;
                        graphics.DrawLine(penMarkerLine, nValuePixels + marker.Line1Offset, bounds.Top,
                           nValuePixels + marker.Line1Offset, chart.ChartDataRect.Top);
                     }
                  }
                  if (marker.Line2Color.A != 0 && marker.Line2Width != 0)
                  {
                     using (Pen penMarkerLine = new Pen(marker.Line2Color, marker.Line2Width))
                     {
                        penMarkerLine.DashStyle = marker.Line2Style;
                        graphics.DrawLine(penMarkerLine, nValuePixels + marker.Line2Offset, bounds.Top,
                           nValuePixels + marker.Line2Offset, chart.ChartDataRect.Top);
                     }
                  }
                  if (marker.MarkerImage != null)
                  {
                     // Center the marker on the line's location
                     int markerX = nValuePixels - marker.MarkerImage.Width / 2;
                     if (markerX + marker.MarkerImage.Width > bounds.Left || markerX - marker.MarkerImage.Width < bounds.Right)
                     {
                        // The image is centred vertically on the axis line.
                        Point markerLocation = new Point(markerX, bounds.Top - marker.MarkerImage.Height / 2);
                        graphics.DrawImage(marker.MarkerImage, markerLocation);
                     }
                  }
               }
            }
            finally
            {
               graphics.Clip = oldClip;
            }
         }

         {
            // Label
            StringFormat format = new StringFormat(StringFormatFlags.NoWrap);
            format.Alignment = StringAlignment.Center;
            format.Trimming = StringTrimming.EllipsisCharacter;

            // The label occupies the bottom row. Its hover area is the label's measured width
            // (using chart.Font), centred in that row.
            Rectangle rect = new Rectangle(bounds.Left, bounds.Bottom - labelFontHeight, bounds.Width, labelFontHeight);
            int labelLength = (int)graphics.MeasureString(label, chart.Font).Width;
            Rectangle hot = new Rectangle(rect.Left + (rect.Width / 2) - (labelLength / 2), rect.Top, labelLength, rect.Height);
            if (!bPrinting && hot.Contains(pointMouse))
            {
               graphics.DrawString(label, chart.AxisLabelFont, Brushes.Blue, rect, format);
               // Hovering the label overrides any cursor chosen earlier in this method.
               cursor = ChartBase.CursorType.Hyperlink;
            }
            else
            {
               graphics.DrawString(label, chart.AxisLabelFont, brushLabel, rect, format);
            }
         }

         // Cleanup
         brushLabel.Dispose();

         return cursor;
      }

      /// <summary>
      /// Uses the same regions Paint highlights. The tick rows start a pan, and the centred label
      /// reports a click. It returns false so the caller can handle clicks elsewhere.
      /// </summary>
      public bool OnMouseDown()
      {
         Point pointMouse = chart.PointToClient(Cursor.Position); // Mouse location reconciled with padding

         if (pointMouse.X > bounds.Left && pointMouse.X < bounds.Right &&
            pointMouse.Y > bounds.Top && pointMouse.Y < bounds.Top + tickSize + tickFontHeight)
         {
            chart.PanAxis(this);
            return true;
         }

         Rectangle labelRect = new Rectangle(bounds.Left, bounds.Bottom - labelFontHeight, bounds.Width, labelFontHeight);
         // A temporary Graphics is created only for measuring, and is disposed right away.
         Graphics graphics = chart.CreateGraphics();
         int labelLength = (int)graphics.MeasureString(label, chart.Font).Width;
         graphics.Dispose();
         Rectangle hot = new Rectangle(labelRect.Left + (labelRect.Width / 2) - (labelLength / 2), labelRect.Top, labelLength, labelRect.Height);
         if (hot.Contains(pointMouse))
         {
            chart.ClickAxisLabel(this);
            return true;
         }

         return false;
      }

      /// <summary>
      /// Example: ptLast.X = Left + 5 + 100, 2 px per value, origin 0, so xMagnify = 100 and
      /// valueMagnify = 50. Dragging 20 px left gives zoom -0.1 and scale 2 / 1.1 ≈ 1.818, and the
      /// origin becomes 50 - 100 / 1.818 = -5. Multiplying or dividing by the same factor makes a
      /// drag back restore the scale.
      /// </summary>
      public void ChangeAxisZoom(Point ptLast, Point ptMouse)
      {
         // Magnify about the point where the drag started,
         // keeping its value at the same position.
         int xMagnify = ptLast.X - bounds.Left - pixelMargin;
         double valueMagnify = originValue + xMagnify / pixelsPerValue;

         // How much did they change the zoom?
         int xChange = ptLast.X - ptMouse.X;
         // Change by .5% per pixel. We want to go both ways.
         double zoom = -xChange * 0.005;
         if (zoom >= 0)
            pixelsPerValue *= (1 + zoom);
         else
            pixelsPerValue /= (1 - zoom);
         pixelsPerValue = Math.Max(pixelsPerValue, MinPixelsPerValue);

         // Start the new view, but don't
         // go past our max boundary.
         double farOrigin = maxOriginFarValue - (bounds.Width - pixelMargin * 2) / pixelsPerValue;
         // farOrigin is the origin that puts maxOriginFarValue at the right margin, and the new
         // origin never exceeds it.
         OriginValue = Math.Min(farOrigin, valueMagnify - xMagnify / pixelsPerValue);
      }

      /// <summary>
      /// Moves the origin by X / pixelsPerValue. For example, 20 px at 2 px per value adds 10.
      /// </summary>
      public void ChangeOrigin(Point pixelsChange)
      {            
         double farOrigin = maxOriginFarValue - (bounds.Width - pixelMargin * 2) / pixelsPerValue;
         OriginValue = Math.Min(farOrigin, OriginValue + pixelsChange.X / pixelsPerValue);
      }
   }
}
