using System.Drawing;
using System;

namespace DravoVanSoftware.Common.Visuals.Drawing
{
   /// <summary>
   /// Segment between two points. Intersection and Intersects treat it as bounded by its end
   /// points, while Angle and ExtendTo use only its direction.
   /// </summary>
   public class LineF
   {
      PointF p1;
      PointF p2;

      public LineF(Point p1, Point p2)
      {
         this.p1 = new PointF(p1.X, p1.Y);
         this.p2 = new PointF(p2.X, p2.Y);
      }

      public LineF(PointF p1, PointF p2)
      {
         this.p1 = p1;
         this.p2 = p2;
      }

      /// <summary>
      /// Return the intersection of two lines, if any
      /// </summary>
      /// <param name="line">Intersect against this line</param>
      /// <returns>Intersection point or PointF.Empty if none</returns>
      public PointF Intersection(LineF line)
      {
         // Each line is written as A*x + B*y = C, with A = dy negated and B = dx. For (0,0)-(2,2):
         // A1 = -2, B1 = 2, C1 = 0.
         float A1 = this.p1.Y - this.p2.Y;
         float B1 = this.p2.X - this.p1.X;
         float C1 = A1 * this.p1.X + B1 * this.p1.Y;

         float A2 = line.p1.Y - line.p2.Y;
         float B2 = line.p2.X - line.p1.X;
         float C2 = A2 * line.p1.X + B2 * line.p1.Y;

         // A zero denominator means the lines are parallel or collinear. Overlapping collinear
         // segments also give PointF.Empty.
         float denominator = A1 * B2 - A2 * B1;

         if (denominator == 0)
         {
            return PointF.Empty;
         }

         // Cramer's rule. Segments (0,0)-(2,2) and (0,2)-(2,0) give a denominator of -8, so x =
         // -8/-8 = 1 and y = 1.
         float intersectX = (float)((B2 * C1 - B1 * C2) / denominator);
         float intersectY = (float)((A1 * C2 - A2 * C1) / denominator);

         // Validate within bounds of both lines
         bool onLine = 
            Math.Min(this.p1.X, this.p2.X) <= intersectX && intersectX <= Math.Max(this.p1.X, this.p2.X) &&
            Math.Min(line.p1.X, line.p2.X) <= intersectX && intersectX <= Math.Max(line.p1.X, line.p2.X) &&
            Math.Min(this.p1.Y, this.p2.Y) <= intersectY && intersectY <= Math.Max(this.p1.Y, this.p2.Y) &&
            Math.Min(line.p1.Y, line.p2.Y) <= intersectY && intersectY <= Math.Max(line.p1.Y, line.p2.Y);
         
         
         // The point is kept only if it lies inside the bounding box of both segments. A genuine
         // crossing at (0,0) cannot be told apart from "none", because PointF.Empty is (0,0).
         if (onLine)
         {
            return new PointF(intersectX, intersectY);
         }

         return PointF.Empty;
      }

      /// <summary>
      /// Extend Line past its end point by the given distance, and return the new end point.
      /// </summary>
      /// <param name="distance">Distance to extend past the end point</param>
      /// <returns>New end point</returns>
      public PointF ExtendTo(float distance)
      {
         // A zero-length line has no direction, so the end point is returned unchanged.
         if (p1.X == p2.X && p1.Y == p2.Y)
         {
            return new PointF(p1.X, p1.Y);
         }

         // find length of the line, using pythagorean theorem
         float length = (float) Math.Sqrt((p2.Y - p1.Y) * (p2.Y - p1.Y) + (p2.X - p1.X) * (p2.X - p1.X));
         // ratio of the part we want and the total line
         float scaleY;
         // The pure vertical and pure horizontal cases use a unit sign instead of the ratio. For
         // diagonal lines the ratios make the offset exactly "distance" long. Example: (0,0)-(3,4)
         // with distance 5 gives (6,8).
         if (p1.X != p2.X)
         {
            scaleY = (p2.Y - p1.Y) / length;
         }
         else
         {
            scaleY = (p2.Y > p1.Y) ? +1f : -1f;
         }
         float scaleX;
         if (p1.Y != p2.Y)
         {
            scaleX = (p2.X - p1.X) / length;
         }
         else
         {
            scaleX = (p2.X > p1.X) ? +1f : -1f;
         }
         
         float newY = p2.Y + (scaleY * distance);
         float newX = p2.X + (scaleX * distance);

         return new PointF(newX, newY);
      }

      /// <summary>
      /// Does the line intersect a given rectangle?
      /// </summary>
      /// <param name="rect">Rectangle</param>
      /// <returns>True if the line intersects the rectangle, false otherwise</returns>
      public bool Intersects(RectangleF rect)
      {
         // The rectangle's four edges are tested one by one. A segment lying wholly inside the
         // rectangle touches no edge, so its end points are checked for containment as well.
         if (Intersection(new LineF(new PointF(rect.Left, rect.Top), new PointF(rect.Right, rect.Top))) != PointF.Empty)
         {
            return true;
         }
         if (Intersection(new LineF(new PointF(rect.Left, rect.Bottom), new PointF(rect.Right, rect.Bottom))) != PointF.Empty)
         {
            return true;
         }
         if (Intersection(new LineF(new PointF(rect.Left, rect.Top), new PointF(rect.Left, rect.Bottom))) != PointF.Empty)
         {
            return true;
         }
         if (Intersection(new LineF(new PointF(rect.Right, rect.Top), new PointF(rect.Right, rect.Bottom))) != PointF.Empty)
         {
            return true;
         }
         if (rect.Contains(p1) || rect.Contains(p2))
         {
            return true;
         }

         return false;
      }

      /// <summary>
      /// Gets the line's rotation, in degrees between -180 and 180. 
      /// 
      /// Null lines return NaN.
      /// </summary>
      /// <returns>Line rotation</returns>
      public float Angle()
      {
         if (p1.X == p2.X && p1.Y == p2.Y)
         {
            return Single.NaN;
         }

         float result = 0;
         // Vertical lines are handled here to avoid dividing by zero in the slope. Y grows
         // downward in screen space, so 90 means pointing down the screen.
         if (p1.X == p2.X)
         {
            if (p1.Y < p2.Y)
            {
               result = 90f;
            }
            else
            {
               result = -90f;
            }
         }
         else
         {
            try
            {
               // The float division gives a finite slope here because X differs. Atan covers
               // -90..90, and leftward lines are shifted by 180 to stay within -180..180. So
               // (0,0)-(-1,1) gives -45 + 180 = 135, and (0,0)-(-1,-1) gives 45 - 180 = -135.
               double Slope = (p2.Y - p1.Y) / (p2.X - p1.X);
               double Angle = Math.Atan(Slope) / (2 * Math.PI) * 360;
               if (p1.X > p2.X)
               {
                  Angle += (Angle > 0) ? -180 : 180;
               }

               result = (float)Angle;
            }
            catch
            {
            }
         }

         return result;
      }
   }
}
