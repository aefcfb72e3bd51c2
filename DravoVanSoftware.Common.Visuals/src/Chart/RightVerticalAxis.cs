/*
 * Draws a vertical value axis on the right of a chart and turns mouse actions on it into pans,
 * zooms and label clicks. Layout measures the labels to size the axis and stacks it among the axes
 * in chart.YAxisRight. Paint uses those bounds to draw ticks, grid lines, the rotated label and
 * hover highlights, and returns the cursor to show. Values grow upward from originValue at
 * bounds.Bottom, and ChangeOrigin and ChangeAxisZoom adjust originValue and pixelsPerValue.
 */
using System;

namespace DravoVanSoftware.Common.Visuals.Chart
{
   public class RightVerticalAxis : AxisBase, IAxis
   {
      protected int tickFontHeight;
      protected int labelFontHeight;
      protected double minPixelsPerValue = double.NegativeInfinity;

      public RightVerticalAxis(ChartBase chart) : base (chart)
      {
         bounds = new System.Drawing.Rectangle(0, 0, 0, 0);
         bChartLines = false;
      }

      /// <summary>
      /// Zoom-out limit. When both origin limits are finite and differ, the whole span may not take
      /// fewer pixels than the axis height: height 200 with limits 0 to 100 gives at least 2 pixels
      /// per value, or minPixelsPerValue if that is larger. Otherwise it returns negative infinity,
      /// which sets no limit.
      /// </summary>
      public double MinPixelsPerValue
      {
         get
         {
            if (minOriginValue != double.NegativeInfinity &&
                maxOriginFarValue != double.PositiveInfinity &&
                minOriginValue != maxOriginFarValue)
            {
               double viewMinimum = bounds.Height / (maxOriginFarValue - minOriginValue);
               return Math.Max(viewMinimum, minPixelsPerValue);
            } else {
               return double.NegativeInfinity;
            }
         }
         set
         {
            minPixelsPerValue = value;
         }
      }
      /// <summary>
      /// With Bottom 300, origin 10 and 2 pixels per value, value 30 maps to 300 - 40 = 260.
      /// </summary>
      public int ValueToPixel(double value)
      {
         return (int)(bounds.Bottom - (value - originValue) * pixelsPerValue);
      }
      /// <summary>
      /// The box is centered on the value's pixel and starts 3 pixels left of the tick end. It is
      /// at least 18 plus 4 pixels wide and one tick font height plus 2 tall. It measures
      /// formatter.ValueLabel, not TickLabel.
      /// </summary>
      public System.Drawing.Rectangle GetLabelBounds(double value, System.Drawing.Graphics graphics)
      {
         int pixel = (int)(bounds.Bottom - (value - originValue) * pixelsPerValue);
         int tickWidth = (int)Math.Max(18, Math.Ceiling((double)graphics.MeasureString(formatter.ValueLabel(value, graphics), chart.Font).Width));
         return new System.Drawing.Rectangle(bounds.Left + TickSize - 3, pixel - tickFontHeight/2, tickWidth + 4, tickFontHeight + 2);
      }
      public System.Drawing.StringAlignment LabelAlignment
      {
         get
         {
            return System.Drawing.StringAlignment.Near;
         }
      }
      public void Layout(System.Drawing.Graphics graphics)
      {
         double tickValueSpacing = formatter.TickValueSpacing(26, pixelsPerValue);
         String topLabel = formatter.TickLabel(originValue, graphics);
         // Labels at the origin and at the value at the top of the draw area are both measured,
         // and the wider one sets the tick text width.
         String bottomLabel = formatter.TickLabel(originValue +
             chart.DrawSize.Height / pixelsPerValue, graphics);
         System.Drawing.SizeF size = graphics.MeasureString(topLabel, chart.Font);
         System.Drawing.SizeF labelSize = graphics.MeasureString(label, chart.AxisLabelFont);
         tickFontHeight = (int)Math.Ceiling(size.Height);
         labelFontHeight = (int)Math.Ceiling(labelSize.Height);
         int tickWidth = (int)Math.Ceiling(size.Width);
         size = graphics.MeasureString(bottomLabel, chart.Font);
         tickWidth = (int)Math.Max(tickWidth, Math.Ceiling(size.Width));
         System.Drawing.Size drawSize = chart.DrawSize;
        
         // figure out where we are on our right edge
         int thisIndex=0;
         // If this axis is not in the list, thisIndex stays 0.
         foreach (IAxis item in chart.YAxisRight)
         {
            if (item == this)
            {
               thisIndex = chart.YAxisRight.IndexOf(item);
               break;
            }
         }
         // The last axis in the list sits against the right padding. Any other axis ends 2 pixels
         // left of the next axis's current Bounds, so that axis's layout must already be current.
         int rightEdge = drawSize.Width - chart.Padding.Right;
         if (thisIndex + 1 < chart.YAxisRight.Count)
         {
            System.Drawing.Rectangle myEdge = chart.YAxisRight[thisIndex+1].Bounds;
            rightEdge = myEdge.Left-2;
         }
        
         // The width holds one line height for the rotated label plus the tick text and tick
         // marks. The height leaves room for the padding and the x axis.
         int totalWidth = (labelFontHeight + tickWidth + tickSize);
         bounds = new System.Drawing.Rectangle(
            rightEdge - totalWidth,
            chart.Padding.Top,
            totalWidth,
            drawSize.Height-(chart.Padding.Top+chart.Padding.Bottom)-chart.xAxis.Bounds.Height);
      }
      public ChartBase.CursorType Paint(System.Drawing.Graphics graphics, bool bPrinting)
      {
         ChartBase.CursorType cursorType = ChartBase.CursorType.Default;
         System.Drawing.Point p = chart.PointToClient(System.Windows.Forms.Cursor.Position);
         System.Drawing.Rectangle area = chart.ChartDataRect;
         
         if (!bPrinting && area.Contains(p))
         {
            // highlight plots associated with us on x axis
            float valueX = (float)(chart.xAxis.OriginValue + (p.X - chart.xAxis.Bounds.Left - chart.xAxis.PixelMargin)/chart.xAxis.PixelsPerValue); 
            // The cursor X is turned into an x-axis value. For each series bound to this axis, a
            // translucent band in its line color marks its Y at that X, unless Y is NaN or off the
            // axis.
            foreach (ChartDataSeries item in chart.DataSeries)
            {
               if (item.ValueAxis == this)
               {
                  float valueY = item.GetYValueAtX(ref valueX);
                     
                  if (!float.IsNaN(valueY))
                  {
                     int pixelY = (int)(bounds.Bottom - (valueY-originValue)*pixelsPerValue);
                     if (pixelY > bounds.Top && pixelY < bounds.Bottom)
                     {   
                        System.Drawing.Brush highlightBrush = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(80, item.LineColor));
                        graphics.FillRectangle(highlightBrush, bounds.Left, pixelY-2, bounds.Width-labelFontHeight, 5);
                        highlightBrush.Dispose();
                     }
                  }
               }
            }
            
         }
         
         graphics.DrawLine(System.Drawing.Pens.Black, bounds.Left, bounds.Top, bounds.Left, bounds.Bottom);

         System.Drawing.Pen lightPen = null;
         if (bChartLines)
         {
            lightPen = new System.Drawing.Pen(System.Drawing.Color.Gray, 1);
            lightPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
         }
         
         System.Drawing.Pen darkPen;
         // Hovering the axis body, minus the label strip on the right, turns ticks blue and asks
         // for a vertical-resize cursor. OnMouseDown pans on the same region.
         if (!bPrinting && p.X > bounds.Left && p.X < bounds.Right-labelFontHeight && p.Y > bounds.Top && p.Y < bounds.Bottom)
         {
            darkPen = new System.Drawing.Pen(System.Drawing.Color.Blue, 1);
            cursorType = ChartBase.CursorType.SizeVertical;
         } else {
            darkPen = new System.Drawing.Pen(System.Drawing.Color.Black, 1);
         }
         
         double tickValueSpacing, tickDrawSpacing, firstValue;
         float tickDraw;

         // The formatter keeps ticks at least 26 pixels apart. The first tick is the spacing
         // multiple at or below the origin: origin 13 with spacing 5 starts at 10, which lies
         // below bounds.Bottom and is skipped.
         tickValueSpacing = formatter.TickValueSpacing(26, pixelsPerValue);
         tickDrawSpacing = tickValueSpacing * pixelsPerValue;
         firstValue = Math.Floor(originValue/tickValueSpacing) * tickValueSpacing;
         tickDraw = (float)(bounds.Bottom - (firstValue-originValue)*pixelsPerValue);
 
         System.Drawing.Brush textBrush = new System.Drawing.SolidBrush(labelColor);
         // Steps upward one spacing per pass and stops 10 pixels short of the top.
         while (tickDraw > bounds.Top+10)
         {
            if (tickDraw <= bounds.Bottom)
            {        
               String label = formatter.TickLabel(firstValue, graphics);
               if (label.Length > 0)
               {
                  // draw the tick line
                  graphics.DrawLine(darkPen, (float)bounds.Left, tickDraw,
                                             (float)(bounds.Left + TickSize), tickDraw);
                     
                  // draw the tick text
                  System.Drawing.StringFormat format = new System.Drawing.StringFormat();
                  format.Alignment = System.Drawing.StringAlignment.Near;
                  System.Drawing.Rectangle textDest = new System.Drawing.Rectangle(bounds.Left + TickSize, (int)(tickDraw - tickFontHeight / 2), bounds.Width - TickSize, tickFontHeight);
                  graphics.DrawString(label, chart.Font, textBrush, textDest, format);
                     
                  // draw dotted lines going backwards
                  if (bChartLines)
                     graphics.DrawLine(lightPen,(float)area.Left,tickDraw,(float)area.Right,tickDraw);
               }
            }
            // move backwards
            firstValue += tickValueSpacing;
            tickDraw -= (float)tickDrawSpacing;
         }
         darkPen.Dispose();
            
         if (lightPen!=null)
            lightPen.Dispose();

         // draw the vertical axis label
         System.Drawing.StringFormat centeredFormat = new System.Drawing.StringFormat(System.Drawing.StringFormatFlags.NoWrap);
         centeredFormat.Alignment = System.Drawing.StringAlignment.Center;
         centeredFormat.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;
         System.Drawing.Rectangle labelArea = new System.Drawing.Rectangle(bounds.Left, bounds.Top, labelFontHeight, bounds.Height);
         System.Drawing.Point upperleft = new System.Drawing.Point(labelArea.X, labelArea.Y+labelArea.Height/2);
         labelArea.Offset(bounds.Width-labelFontHeight,0);
         int labelWidth = (int)graphics.MeasureString(label, chart.Font).Width;
         // The label is rotated 270 degrees about the middle of the axis's left edge, so it reads
         // bottom to top. The y offset bounds.Width - labelFontHeight in rotated space lands it in
         // the rightmost column.
         graphics.TranslateTransform(upperleft.X, upperleft.Y);
         graphics.RotateTransform(270);
         // The clickable area, in client coordinates, is the label column as tall as the label is
         // wide and centered vertically. Hovering it draws the label blue and overrides the resize
         // cursor with a hyperlink cursor.
         System.Drawing.Rectangle clickable = new System.Drawing.Rectangle(labelArea.Left, labelArea.Top + labelArea.Height / 2 - labelWidth / 2, labelArea.Width, labelWidth);
         if (!bPrinting && clickable.Contains(p))
         {
            labelArea.Offset(-upperleft.X, -upperleft.Y);
            graphics.DrawString(label, chart.AxisLabelFont, System.Drawing.Brushes.Blue, (float)0, (float)(bounds.Width - labelFontHeight), centeredFormat);
            cursorType = ChartBase.CursorType.Hyperlink;
         } else {
            labelArea.Offset(-upperleft.X, -upperleft.Y);
            graphics.DrawString(label, chart.AxisLabelFont, textBrush, (float)0, (float)(bounds.Width - labelFontHeight), centeredFormat);
         }
         graphics.RotateTransform(90);
         graphics.TranslateTransform(-upperleft.X, -upperleft.Y);
         textBrush.Dispose();

         return cursorType;
      }
      /// <summary>
      /// Returns true if it handled the press: the axis body starts a pan, and the label reports a
      /// label click.
      /// </summary>
      public bool OnMouseDown()
      {
         System.Drawing.Point p = chart.PointToClient(System.Windows.Forms.Cursor.Position);
         // verify mouse is down on axis
         if (p.X > bounds.Left && p.X < bounds.Right-labelFontHeight && p.Y > bounds.Top && p.Y < bounds.Bottom)
         {
            // click -> pan axis!
            chart.PanAxis(this);
            return true;
         }
         // is in label area?
         System.Drawing.Rectangle labelArea = new System.Drawing.Rectangle(bounds.Left, bounds.Top, labelFontHeight, bounds.Height);
         labelArea.Offset(bounds.Width-labelFontHeight,0);
         System.Drawing.Graphics graphics = chart.CreateGraphics();
         int labelWidth = (int)graphics.MeasureString(label, chart.Font).Width;
         graphics.Dispose();
         
         System.Drawing.Rectangle clickable = new System.Drawing.Rectangle(labelArea.Left, labelArea.Top + labelArea.Height / 2 - labelWidth / 2, labelArea.Width, labelWidth);
         if (clickable.Contains(p))
         {
            chart.ClickAxisLabel(this);
            return true;
         }
         return false;
      }
      /// <summary>
      /// Zooms about the drag's start point. The value under ptLast is recorded and the scale is
      /// changed, then the origin is recomputed so that value stays at the same pixel.
      /// </summary>
      public void ChangeAxisZoom(System.Drawing.Point ptLast, System.Drawing.Point ptMouse)
      {
         // figure out what value our mouse started at
         int myPixel = bounds.Bottom - ptLast.Y;
         double originalValue = originValue + myPixel / pixelsPerValue;

         // change our pixels per value kinda log scale
         int change = ptLast.Y - ptMouse.Y;
         // Dragging 20 pixels up multiplies the scale by 1.1, and dragging 20 down divides it by
         // 1.1, so a drag up and back cancels out.
         double changeFactor = change*.005;
         if (changeFactor >= 0)
            pixelsPerValue *= 1 + changeFactor;
         else
            pixelsPerValue /= 1 - changeFactor;
         // The zoom-out limit is applied first. The origin is then capped so the top of the axis
         // stays within MaxOriginFarValue, and the OriginValue setter floors it at MinOriginValue,
         // which wins if the two conflict.
         pixelsPerValue = Math.Max(pixelsPerValue, MinPixelsPerValue);

         // fix up origin if we're zoomed too far out
         double maxOriginValue = maxOriginFarValue - bounds.Height/pixelsPerValue;
         OriginValue = Math.Min(maxOriginValue, (originalValue - myPixel / pixelsPerValue));
      }
      /// <summary>
      /// Pans by turning pixels into values: 10 pixels at 2 pixels per value moves the origin by 5,
      /// with the same cap and floor as zooming.
      /// </summary>
      public void ChangeOrigin(System.Drawing.Point pixelsChange)
      {
         double maxOriginValue = maxOriginFarValue - bounds.Height/pixelsPerValue;
         OriginValue = Math.Min(maxOriginValue, OriginValue - (pixelsChange.Y / pixelsPerValue));
      }

   }
}
