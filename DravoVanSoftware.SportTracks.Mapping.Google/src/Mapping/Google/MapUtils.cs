using System;
using System.Collections.Generic;
using System.Drawing;
using DravoVanSoftware.Common.Data.GPS;
using DravoVanSoftware.Common.Visuals.Mapping;
using DravoVanSoftware.Common.Data.Fitness;

namespace DravoVanSoftware.SportTracks.Mapping.Google
{
  public class MapUtils
  {
    /// <summary>
    /// Compute a new GPS location, which is double the distance from the given end of zoom to the given GPS location.
    /// </summary>
    /// <param name="pixels">one end of zoom, e.g. top-left or bottom-right corner</param>
    public static IGPSLocation CalculateOffsetLocation(
      IMapProjection mapProjection, double zoom, IGPSLocation location, Point pixels)
    {
      // compute the distance from the given end of zoom to the given location
      IGPSLocation endLocation = mapProjection.PixelToGPS(location, zoom, pixels);

      // double distance between the given end of zoom and the given location
      float lat = location.LatitudeDegrees + (location.LatitudeDegrees - endLocation.LatitudeDegrees);
      // Latitude is clamped to -80 to 80 degrees; longitude is not clamped or wrapped.
      lat = Math.Min(80f, Math.Max(-80f, lat));
      float lon = location.LongitudeDegrees + (location.LongitudeDegrees - endLocation.LongitudeDegrees);

      return new GPSLocation(lat, lon);
    }

    /// <summary>
    /// Compute the bounds with the center GPS location and width of the image size centered around it.
    /// </summary>
    public static IGPSBounds GetBounds(IMapProjection mapProjection, double zoom, IGPSLocation center, Size size)
    {
      // determine the bounds that are visible (i.e. the viewport bounds)
      Point imgCenter = new Point(size.Width / 2, size.Height / 2);
      Point imgTopLeft = new Point(-imgCenter.X, -imgCenter.Y);
      IGPSBounds bounds = new GPSBounds(
        mapProjection.PixelToGPS(center, zoom, imgTopLeft),
        mapProjection.PixelToGPS(center, zoom, imgCenter));

      return bounds;
    }

    /// <param name="distance">value in 0...1</param>
    public static IGPSPoint GetPointOnSegment(IGPSPoint from, IGPSPoint to, double distance)
    {
      double lat = from.LatitudeDegrees + (to.LatitudeDegrees - from.LatitudeDegrees) * distance;
      double lon = from.LongitudeDegrees + (to.LongitudeDegrees - from.LongitudeDegrees) * distance;
      float elev = float.NaN;
      if (!(float.IsNaN(from.ElevationMeters)))
      {
        if (!(float.IsNaN(to.ElevationMeters)))
        {
          elev = from.ElevationMeters + (float)((to.ElevationMeters - from.ElevationMeters) * distance);
        }
        else
        {
          elev = from.ElevationMeters;
        }
      }
      else
      {
        elev = to.ElevationMeters;
      }

      return new GPSPoint((float)lat, (float)lon, elev);
    }

    public static IList<IGPSLocation> ToLocations(IList<IGPSPoint> points)
    {
      IList<IGPSLocation> result = new List<IGPSLocation>();
      foreach (IGPSPoint p in points)
      {
        result.Add(p);
      }
      return result;
    }
  }
}
