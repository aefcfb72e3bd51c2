/*
 * Draws map polylines and polygons as one overlay layer, hit-tests them and asks the map control
 * to repaint the pixel areas they cover. Added polylines are held as a set, and each gets a
 * VisibleChanged handler that is stored so it can be detached on removal or Clear. Draw, hit
 * testing and invalidation each rebuild client pixel geometry from the control's projection,
 * center and zoom. That rebuild reuses cached per-polyline location data, which is dropped
 * whenever the set of polylines changes. Removal and Clear invalidate before dropping polylines,
 * because the repaint area is computed from the polylines still held.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using DravoVanSoftware.SportTracks.MapServer.Google.Util;
using DravoVanSoftware.Common.Visuals;
using DravoVanSoftware.Common.Visuals.Mapping;
using DravoVanSoftware.Common.Data;
using DravoVanSoftware.Common.Data.GPS;
using DravoVanSoftware.Common.Data.Fitness;

namespace DravoVanSoftware.SportTracks.UI.Controls.Mapping.DrawLayers
{
  class MapPolylinesDrawLayer : IMapDrawLayer, IMapOverlayContainer, IDisposable
  {
    /// <summary>
    /// Pairs a polyline with its client-pixel points and the bounding box of those points, which
    /// the constructor computes once.
    /// </summary>
    private class PolylineDrawInfo
    {
      private MapPolyline polyline;
      private Point[] points;

      private Point location;
      private Size size;

      public PolylineDrawInfo(MapPolyline polyline, Point[] points)
      {
        this.polyline = polyline;
        this.points = points;

        ComputeSize();
      }

      public MapPolyline Polyline
      {
        get { return polyline; }
      }

      public Color LineColor
      {
        get { return polyline.LineColor; }
      }

      public int LineWidth
      {
        get { return polyline.LineWidth; }
      }

      public Point[] Points
      {
        get { return points; }
      }

      public Point Location
      {
        get { return location; }
      }

      public Size Size
      {
        get { return size; }
      }

      /// <summary>
      /// Builds a square of side LineWidth centred on the point: width 4 at (100,50) gives the
      /// rectangle (98,48,4,4).
      /// </summary>
      public bool IntersectsWith(Point point)
      {
        Rectangle pointRect = new Rectangle(
          point.X - LineWidth / 2,
          point.Y - LineWidth / 2,
          LineWidth, LineWidth);

        // Each consecutive pair of points is one segment. A single-point polyline has no segments
        // and so never matches.
        for (int i = 1; i < points.Length; i++)
        {
          Common.Visuals.Drawing.LineF line = new Common.Visuals.Drawing.LineF(
            points[i - 1], points[i]);
          if (line.Intersects(pointRect))
          {
            return true;
          }
        }

        return false;
      }

      /// <summary>
      /// Finds the min and max corners of the points. For example, (5,10), (2,14) and (8,7) give a
      /// location of (2,7) and a size of (6,7).
      /// </summary>
      private void ComputeSize()
      {
        if (points.Length == 0)
        {
          location = Point.Empty;
          size = Size.Empty;
          return;
        }

        location = new Point(points[0].X, points[0].Y);
        Point max = new Point(location.X, location.Y);
        for (int i = 1; i < points.Length; i++)
        {
          location.X = Math.Min(location.X, points[i].X);
          location.Y = Math.Min(location.Y, points[i].Y);
          max.X = Math.Max(max.X, points[i].X);
          max.Y = Math.Max(max.Y, points[i].Y);
        }

        size = new Size(
          max.X - location.X,
          max.Y - location.Y);
      }
    }

    private IMapControl control;
    private int zOrder;
    /// <summary>
    /// Keyed by the polyline itself, so the dictionary acts as a set for membership checks.
    /// </summary>
    private IDictionary<MapPolyline, MapPolyline> polylines = new Dictionary<MapPolyline, MapPolyline>();
    /// <summary>
    /// Keeps the exact delegate subscribed to each polyline so that the same instance can later be
    /// unsubscribed.
    /// </summary>
    private IDictionary<IMapOverlay, EventHandler> visibleChangeHandlers = new Dictionary<IMapOverlay, EventHandler>();
    /// <summary>
    /// Per-polyline cache of location draw data, reused across redraws until the polyline set
    /// changes.
    /// </summary>
    private IDictionary<MapPolyline, CachedGPSLocationsDrawInfo> markersDrawInfo =
      new Dictionary<MapPolyline, CachedGPSLocationsDrawInfo>();

    public MapPolylinesDrawLayer(IMapControl control, int zOrder)
    {
      this.control = control;
      this.zOrder = zOrder;
    }

    #region IMapDrawLayer members

    public int ZOrder
    {
      get { return zOrder; }
    }

    public void Draw(IMapDrawContext drawContext)
    {
      if (polylines.Count == 0)
      {
        return;
      }

      List<PolylineDrawInfo> drawInfos = GetVisibleDrawInfo(drawContext.ClipRectangle, polylines.Values);
      // The old mode is restored in the finally block so that the shared Graphics leaves this
      // layer unchanged, even if drawing throws.
      SmoothingMode smooth = drawContext.Graphics.SmoothingMode;
      drawContext.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
      try
      {
        foreach (PolylineDrawInfo drawInfo in drawInfos)
        {
          using (GraphicsPath path = new GraphicsPath())
          {
            path.AddLines(drawInfo.Points);

            // Polygons are filled first so the outline drawn next stays on top of the fill.
            if (drawInfo.Polyline is MapPolygon)
            {
              // just fill the path with the polylines fill color
              MapPolygon poly = (MapPolygon)drawInfo.Polyline;
              using (Brush borderBrush = new SolidBrush(poly.FillColor))
              {
                drawContext.Graphics.FillPath(borderBrush, path);
              }
            }
            using (Pen linePen = new Pen(drawInfo.LineColor, drawInfo.LineWidth))
            {
              // Round caps and joins keep thick lines from showing square ends or spiky corners.
              linePen.EndCap = LineCap.Round;
              linePen.StartCap = LineCap.Round;
              linePen.LineJoin = LineJoin.Round;
              drawContext.Graphics.DrawPath(linePen, path);
            }
          }
        }
      }
      finally
      {
        drawContext.Graphics.SmoothingMode = smooth;
      }
    }

    public void Add(ICollection<IMapOverlay> overlays)
    {
      AddOverlays(overlays);
    }

    public void Remove(ICollection<IMapOverlay> overlays)
    {
      RemoveOverlays(overlays);
    }

    /// <summary>
    /// Returns false without doing anything when no polylines are held.
    /// </summary>
    public bool Clear()
    {
      if (polylines.Count == 0)
      {
        return false;
      }

      // first remove the visible change event handlers
      foreach (MapPolyline polyline in polylines.Values)
      {
        if (visibleChangeHandlers.ContainsKey(polyline))
        {
          polyline.VisibleChanged -= visibleChangeHandlers[polyline];
          visibleChangeHandlers.Remove(polyline);
        }
      }

      // A copy is invalidated before the polylines are cleared, because the repaint area is
      // derived from the polylines currently held.
      List<MapPolyline> toInvalidate = new List<MapPolyline>(polylines.Values);
      InvalidateOverlays(toInvalidate);
      polylines.Clear();
      markersDrawInfo.Clear();
      return true;
    }

    /// <summary>
    /// Returns the first visible polyline, in dictionary order, whose segments touch the point, or
    /// null when none does.
    /// </summary>
    public IMapOverlay HitTest(Point ptClient)
    {
      List<PolylineDrawInfo> drawInfos = GetVisibleDrawInfo(
        control.Control.ClientRectangle, polylines.Values);

      foreach (PolylineDrawInfo drawInfo in drawInfos)
      {
        if (drawInfo.IntersectsWith(ptClient))
        {
          return drawInfo.Polyline;
        }
      }

      return null;
    }

    #endregion

    #region IDisposable members

    /// <summary>
    /// Clearing also unsubscribes every VisibleChanged handler, so the polylines stop calling back
    /// into this layer.
    /// </summary>
    public void Dispose()
    {
      Clear();
    }

    #endregion

    #region Private methods

    private bool AddOverlays(ICollection<IMapOverlay> overlays)
    {
      IList<MapPolyline> toInvalidate = new List<MapPolyline>();
      foreach (IMapOverlay overlay in overlays)
      {
        EventHandler visibleChangedHandler = null;
        if (overlay is MapPolyline)
        {
          MapPolyline polyline = (MapPolyline)overlay;
          // A polyline that is already held is skipped, so adding it twice neither subscribes
          // again nor repaints.
          if (!(polylines.ContainsKey(polyline)))
          {
            polylines.Add(polyline, polyline);
            if (visibleChangedHandler == null)
            {
              // When visibility toggles, the handler rebuilds draw info at that moment and
              // repaints the polyline's current pixel area.
              visibleChangedHandler = delegate(object sender, EventArgs e)
              {
                InvalidatePolylineRect(polyline, GetDrawInfo());
              };
            }
            EventHandler capHandler = visibleChangedHandler;
            polyline.VisibleChanged += capHandler;
            visibleChangeHandlers.Add(polyline, capHandler);

            toInvalidate.Add(polyline);
          }
        }
      }

      if (toInvalidate.Count == 0)
      {
        return false;
      }

      // The cache is dropped only when something was added. The new polylines are already in the
      // set, so their area can be invalidated.
      markersDrawInfo.Clear();
      InvalidateOverlays(toInvalidate);
      return true;
    }

    private bool RemoveOverlays(ICollection<IMapOverlay> overlays)
    {
      IList<MapPolyline> toInvalidate = new List<MapPolyline>();
      foreach (IMapOverlay overlay in overlays)
      {
        if (overlay is MapPolyline)
        {
          MapPolyline polyline = (MapPolyline)overlay;
          if (polylines.ContainsKey(polyline))
          {
            if (visibleChangeHandlers.ContainsKey(polyline))
            {
              polyline.VisibleChanged -= visibleChangeHandlers[polyline];
              visibleChangeHandlers.Remove(polyline);
            }

            toInvalidate.Add(polyline);
          }
        }
      }

      if (toInvalidate.Count == 0)
      {
        return false;
      }

      // The area is invalidated while the polylines are still held; removing them first would
      // leave no draw info to compute it from.
      InvalidateOverlays(toInvalidate);

      foreach (MapPolyline polyline in toInvalidate)
      {
        polylines.Remove(polyline);
      }

      markersDrawInfo.Clear();
      return true;
    }

    private void InvalidateOverlays(IList<MapPolyline> overlays)
    {
      // Sentinels that any real rectangle replaces; they are still set only when every rectangle
      // was empty.
      int top = int.MaxValue;
      int bottom = int.MinValue;
      int left = int.MaxValue;
      int right = int.MinValue;

      IDictionary<MapPolyline, PolylineDrawInfo> drawInfo = GetDrawInfo();
      foreach (MapPolyline polyline in overlays)
      {
        Rectangle r = GetPixelRect(polyline, drawInfo);
        if (!r.IsEmpty)
        {
          top = Math.Min(top, r.Top);
          bottom = Math.Max(bottom, r.Bottom);
          left = Math.Min(left, r.Left);
          right = Math.Max(right, r.Right);
        }
      }

      // No polyline produced a non-empty rectangle, so there is nothing to repaint.
      if (top == int.MaxValue || left == int.MaxValue)
      {
        return;
      }

      control.Control.Invalidate(new Rectangle(left, top, right - left, bottom - top));
    }

    private IDictionary<MapPolyline, PolylineDrawInfo> GetDrawInfo()
    {
      if (polylines.Count == 0)
      {
        return new Dictionary<MapPolyline, PolylineDrawInfo>();
      }

      Dictionary<MapPolyline, PolylineDrawInfo> result = new Dictionary<MapPolyline, PolylineDrawInfo>();

      // Projected points are relative to the view centre. In an 800x600 client, (-10,20) is offset
      // by (400,300) to (390,320).
      Point centerOffset = new Point(
          control.Control.ClientRectangle.Width / 2,
          control.Control.ClientRectangle.Height / 2);

      foreach (MapPolyline polyline in polylines.Values)
      {
        if (polyline.Locations.Count > 0)
        {
          // A cache entry is created the first time a polyline is drawn after the cache was
          // cleared.
          if (!(markersDrawInfo.ContainsKey(polyline)))
          {
            markersDrawInfo.Add(polyline, new CachedGPSLocationsDrawInfo(PolylineLocations(polyline)));
          }

          GPSLocationsDrawInfo locDrawInfo = markersDrawInfo[polyline].GetDrawInfo(
            control.MapProjection, control.Center, control.Zoom);

          Point[] points = new Point[locDrawInfo.Locations.Count];
          for (int i = 0; i < locDrawInfo.Locations.Count; i++)
          {
            points[i] = new Point(locDrawInfo.LocationPoints[i].X, locDrawInfo.LocationPoints[i].Y);

            // Convert center-base coordinates to upper-left-base coordinates
            points[i].Offset(centerOffset);
          }

          PolylineDrawInfo dInfo = new PolylineDrawInfo(polyline, points);

          // When all points share one pixel, the box is 0x0. The points are replaced with a
          // one-pixel horizontal segment so the polyline still has an area to draw, hit-test and
          // invalidate.
          if (dInfo.Size.Width < 1)
          {
            // make sure polyline has width
            if (dInfo.Size.Height < 1)
            {
              points = new Point[2];
              points[0] = dInfo.Points[0];
              points[1] = new Point(points[0].X + 1, points[0].Y);
              dInfo = new PolylineDrawInfo(polyline, points);
            }
          }

          result.Add(polyline, dInfo);
        }
      }

      return result;
    }

    private static IList<ITimeValueEntry<IGPSPoint>> PolylineLocations(MapPolyline polyline)
    {
      IList<ITimeValueEntry<IGPSPoint>> result = new List<ITimeValueEntry<IGPSPoint>>();
      // dummy timestamp values (will not be used anywhere)
      uint i = 0; // duration offset
      // Points are numbered 0, 1, 2… in list order, which only preserves their sequence.
      foreach (IGPSPoint loc in polyline.Locations)
      {
        result.Add(new TimeValueEntry<IGPSPoint>(i, loc));
        i++;
      }
      return result;
    }

    private List<PolylineDrawInfo> GetVisibleDrawInfo(Rectangle clipRect, IEnumerable<MapPolyline> polylines)
    {
      IDictionary<MapPolyline, PolylineDrawInfo> drawInfo = GetDrawInfo();

      List<PolylineDrawInfo> result = new List<PolylineDrawInfo>();

      foreach (PolylineDrawInfo info in drawInfo.Values)
      {
        // Only visible polylines are drawn or hit-tested; hidden ones still keep their draw info.
        if (info.Polyline.Visible)
        {
          result.Add(info);
        }
      }

      return result;
    }

    private void InvalidatePolylineRect(MapPolyline polyline, IDictionary<MapPolyline, PolylineDrawInfo> drawInfo)
    {
      Rectangle pixelRect = GetPixelRect(polyline, drawInfo);
      if (!(pixelRect.IsEmpty))
      {
        control.Control.Invalidate(pixelRect);
      }
    }

    private Rectangle GetPixelRect(MapPolyline polyline, IDictionary<MapPolyline, PolylineDrawInfo> drawInfo)
    {
      if (drawInfo.ContainsKey(polyline))
      {
        PolylineDrawInfo info = drawInfo[polyline];
        Rectangle imgRect = new Rectangle(info.Location, info.Size);
        // Inflate grows each side by LineWidth+2, which covers the stroke and round caps. A box at
        // (2,7) of 6x7 with width 3 becomes (-3,2,16,17).
        imgRect.Inflate(info.LineWidth + 2, info.LineWidth + 2);
        return imgRect;
      }

      return Rectangle.Empty;
    }

    #endregion
  }
}
