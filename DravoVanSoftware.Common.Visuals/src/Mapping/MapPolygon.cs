/*
 * Builds a filled map shape by passing a closed copy of its GPS points to the polyline base and
 * keeping a fill color.
 */
using System.Collections.Generic; 
using System.Drawing; 
using DravoVanSoftware.Common.Data.GPS; 
using System.Drawing.Design; 

namespace DravoVanSoftware.Common.Visuals.Mapping {
  public class MapPolygon : MapPolyline {
    private Color fillColor;
    public MapPolygon(IList<IGPSPoint> locations, int lineWidth, Color lineColor,
        Color fillColor)
      : base(ClosePath(locations), lineWidth, lineColor) {
        this.fillColor = fillColor;
      }
    public Color FillColor {
      get { return fillColor; }
    }
    /// <summary>
    /// It is static because it runs inside the base constructor call. It copies the list, so the
    /// caller's list is not changed, and appends the first point again when the ends differ in
    /// latitude or longitude. Elevation is not compared.
    /// </summary>
    private static IList<IGPSPoint> ClosePath(IList<IGPSPoint> locations) {
      locations = new List<IGPSPoint>(locations);
      // If needed, close the loop
      if (locations.Count > 1) {
        if (locations[0].LatitudeDegrees != locations[locations.Count - 1].LatitudeDegrees
          || locations[0].LongitudeDegrees != locations[locations.Count - 1].LongitudeDegrees) {
          locations.Add(new GPSPoint(locations[0].LatitudeDegrees,
              locations[0].LongitudeDegrees, locations[0].ElevationMeters));
        }
      }
      return locations;
    }
  }
}
