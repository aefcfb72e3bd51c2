/*
 * Holds a map projection, center, zoom and a list of timed track points, and projects the points
 * to pixels once, on first use. HitTest walks consecutive track segments and checks each segment
 * line against a square around the tested location. It returns information on the first segment
 * hit, together with the cumulative distance to that segment's start. A single-point track is
 * matched against that point alone. HitTestInfo later works out, on demand, how far along the
 * segment the test location lies, and interpolates a position and an elapsed time from that
 * fraction.
 */
using System.Collections.Generic;
using System.Drawing;
using DravoVanSoftware.Common.Data;
using DravoVanSoftware.Common.Data.GPS;
using DravoVanSoftware.Common.Visuals.Drawing;
using DravoVanSoftware.Common.Visuals.Mapping;

namespace DravoVanSoftware.SportTracks.UI.Controls.Mapping
{
  public class GPSLocationsDrawInfo
  {
    private IMapProjection projection;
    private IGPSLocation center;
    private double zoom;
    private IList<ITimeValueEntry<IGPSPoint>> locations;
    /// <summary>
    /// Filled on first read of LocationPoints and then reused; nothing resets it.
    /// </summary>
    private Point[] locationPoints;

    public GPSLocationsDrawInfo(IMapProjection projection, IGPSLocation center, double zoom, IList<ITimeValueEntry<IGPSPoint>> locations)
    {
      // A null list becomes empty, so LocationPoints is empty and HitTest returns null.
      if (locations == null) locations = new List<ITimeValueEntry<IGPSPoint>>();
      this.projection = projection;
      this.center = center;
      this.zoom = zoom;
      this.locations = locations;
    }

    public IMapProjection MapProjection { get { return projection; } }
    public IGPSLocation Center { get { return center; } }
    public double Zoom { get { return zoom; } }
    public IList<ITimeValueEntry<IGPSPoint>> Locations { get { return locations; } }
    public Point[] LocationPoints
    {
      get
      {
        if (locationPoints == null)
        {
          locationPoints = new Point[locations.Count];
          for (int i = 0; i < locations.Count; i++)
          {
            // Each entry is projected relative to the stored center and zoom, so the points' order
            // and indices match the locations list.
            locationPoints[i] = projection.GPSToPixel(center, zoom, locations[i].Value);
          }
        }
        return locationPoints;
      }
    }

    public HitTestInfo HitTest(IGPSLocation testLocation, int rectSize)
    {
      // Sizes below 2 are raised to 2. For rectSize 7, halfSize is 3, and the square spans from 3
      // pixels before the projected point to 3 after it.
      if (rectSize < 2) rectSize = 2;
      int halfSize = rectSize / 2;
      Point center = projection.GPSToPixel(this.center, zoom, testLocation);
      Rectangle hitRect = new Rectangle(center.X - halfSize, center.Y - halfSize, rectSize, rectSize);
      // The square grown by 2 pixels on each side, used only to decide whether a segment's vertex
      // counts as under the pointer.
      Rectangle outerRect = new Rectangle(hitRect.X - 2, hitRect.Y - 2, hitRect.Width + 4, hitRect.Height + 4);
      Point[] points = LocationPoints;
      // At loop step i this holds the meters from the first point to point i-1, the start of the
      // segment being tested.
      double distance = 0;
      for (int i = 1; i < points.Length; i++)
      {
        LineF testLine = new LineF(points[i - 1], points[i]);

        // If we hit anywhere in our dest rect, report the entire segment
        if (testLine.Intersects(hitRect))
        {
          ITimeValueEntry<IGPSPoint> overEntry = null;
          // The start vertex is preferred when both ends are within the outer square.
          if (outerRect.Contains(points[i - 1])) {
            overEntry = locations[i - 1];
          } else if (outerRect.Contains(points[i])) {
            overEntry = locations[i];
          }

          return new HitTestInfo(distance, locations[i-1], locations[i], overEntry, testLocation);
        }

        distance += locations[i].Value.DistanceMetersToPoint(locations[i - 1].Value);
      }

      // A single point forms no segment, so it is tested directly; that point then serves as
      // segment start, segment end and over entry.
      if ((points.Length == 1) && outerRect.Contains(points[0])) {
        ITimeValueEntry<IGPSPoint> overEntry = locations[0];
        return new HitTestInfo(0, overEntry, overEntry, overEntry, testLocation);
      }

      return null;
    }

    public class HitTestInfo
    {
      private double segmentStartDistanceMeters;
      private ITimeValueEntry<IGPSPoint> segmentStart;
      private ITimeValueEntry<IGPSPoint> segmentEnd;
      private ITimeValueEntry<IGPSPoint> overEntry;
      private IGPSLocation testLocation;
      private IGPSPoint hitLocation;
      private ITimeValueEntry<IGPSPoint> hitEntry;

      public HitTestInfo(double segmentStartDistanceMeters, ITimeValueEntry<IGPSPoint> segmentStart, ITimeValueEntry<IGPSPoint> segmentEnd,
        ITimeValueEntry<IGPSPoint> overEntry,
        IGPSLocation testLocation)
      {
        this.segmentStartDistanceMeters = segmentStartDistanceMeters;
        this.segmentStart = segmentStart;
        this.segmentEnd = segmentEnd;
        this.overEntry = overEntry;
        this.testLocation = testLocation;
      }

      public IGPSPoint HitLocation
      {
        get
        {
          ComputeHitLocation(); 
          return hitLocation; 
        }
      }

      public ITimeValueEntry<IGPSPoint> OverEntry { get { return overEntry; } }

      public ITimeValueEntry<IGPSPoint> HitEntry
      {
        get
        {
          ComputeHitLocation();
          return hitEntry;
        }
      }

      /// <summary>
      /// Reading HitLocation triggers the lazy computation before the distance is measured.
      /// </summary>
      public double HitDistanceMeters { get { return segmentStartDistanceMeters + this.HitLocation.DistanceMetersToPoint(this.segmentStart.Value); } }

      public double OverDistanceMeters { 
        get { 
            ComputeHitLocation();
            if (overEntry != null) return segmentStartDistanceMeters + this.overEntry.Value.DistanceMetersToPoint(this.segmentStart.Value);
            // NaN when neither segment vertex was near the pointer.
            return double.NaN;
        }
      }

      private void ComputeHitLocation()
      {
        // Computed only once per instance; later reads reuse the cached point and entry.
        if (hitLocation != null) return;

        // Find where hit location point falls on segment
        IGPSPoint hitPoint = new GPSPoint(testLocation.LatitudeDegrees, testLocation.LongitudeDegrees, float.NaN);
        double numerator = hitPoint.DistanceMetersToPoint(segmentStart.Value);
        double denominator = segmentEnd.Value.DistanceMetersToPoint(segmentStart.Value);
        // The fraction is the straight distance from the segment start to the test point, divided
        // by the segment length. For a test point 30 m from the start of a 120 m segment this
        // gives 0.25. A zero-length segment gives 0, and the value is not clamped.
        double percentage = (denominator == 0 ? 0 : numerator / denominator);

        hitLocation = SportTracks.MapServer.Google.Util.GPSUtils.GetPointOnSegment(segmentStart.Value, segmentEnd.Value, percentage);
        double totalTime = segmentEnd.ElapsedSeconds - segmentStart.ElapsedSeconds;
        // The time is interpolated with the same fraction. With a start of 100 s, an end of 140 s
        // and 0.25, the elapsed time is 40 × 0.25 = 10, giving 110 s; the cast drops any
        // fractional second.
        hitEntry = new TimeValueEntry<IGPSPoint>((uint) (totalTime * percentage) + segmentStart.ElapsedSeconds, hitLocation);
      }

    }
  }
}
