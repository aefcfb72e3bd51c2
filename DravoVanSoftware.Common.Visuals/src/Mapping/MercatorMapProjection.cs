/*
 * Converts between latitude/longitude and pixel offsets on a Mercator tiled map of a given tile
 * size and zoom, measured from a GPS origin. GPSToPixel projects the origin and the point and
 * returns their difference, choosing the copy of the point nearest across the 180th meridian.
 * PixelToGPS adds a pixel offset to the projected origin and inverts the projection.
 */
using System;
using System.Drawing;
using DravoVanSoftware.Common.Data.GPS;

namespace DravoVanSoftware.Common.Visuals.Mapping
{
  public class MercatorMapProjection
  {
    public static IGPSLocation PixelToGPS(int tileSize, IGPSLocation gpsOrigin, double zoom,
      System.Drawing.Point pixel)
    {
      double M_2PI = 2.0 * Math.PI;
      double M_PI_180 = Math.PI / 180.0;

      // The whole world spans tileSize·2^zoom pixels, so with tileSize 256 at zoom 0 one degree of
      // longitude is about 0.711 px and one unit of Mercator y is about 40.74 px.
      double degreeToPixelHorizontal = tileSize * Math.Pow(2, zoom) / 360;
      double degreeToPixelVertical = tileSize * Math.Pow(2, zoom) / M_2PI;

      double centerX = gpsOrigin.LongitudeDegrees * degreeToPixelHorizontal;
      // Mercator y is 0.5·ln((1+sin φ)/(1−sin φ)), which is 0 at the equator; it is negated
      // because screen y grows downward, so northern latitudes get negative pixel y.
      double centerY = 0.5 * Math.Log((1.0 + Math.Sin(gpsOrigin.LatitudeDegrees * M_PI_180)) /
        (1.0 - Math.Sin(gpsOrigin.LatitudeDegrees * M_PI_180)), Math.E) * -degreeToPixelVertical;

      centerX = centerX + pixel.X;
      centerY = centerY + pixel.Y;

      float lon = (float)(centerX / degreeToPixelHorizontal);
      double lat = (float)(centerY / -degreeToPixelVertical);

      // Inverse Mercator: 2·atan(e^y) − π/2 gives the latitude in radians, and dividing by π/180
      // turns it into degrees.
      lat = (2 * Math.Atan(Math.Exp(lat)) - 0.5 * Math.PI) / M_PI_180;

      return new GPSLocation((float)lat, (float)lon);
    }

    public static Point GPSToPixel(int tileSize, IGPSLocation gpsOrigin, double zoom, IGPSLocation gps)
    {
      double M_2PI = 2.0 * Math.PI;
      double M_PI_180 = Math.PI / 180.0;

      double degreeToPixelHorizontal = tileSize * Math.Pow(2, zoom) / 360;
      double degreeToPixelVertical = tileSize * Math.Pow(2, zoom) / M_2PI;

      Point center = new Point((int)(gpsOrigin.LongitudeDegrees * degreeToPixelHorizontal),
        (int)(0.5 * Math.Log((1.0 + Math.Sin(gpsOrigin.LatitudeDegrees * M_PI_180)) /
        (1.0 - Math.Sin(gpsOrigin.LatitudeDegrees * M_PI_180))) * -degreeToPixelVertical));

      Point pos = new Point((int)(gps.LongitudeDegrees * degreeToPixelHorizontal),
        (int)(0.5 * Math.Log((1.0 + Math.Sin(gps.LatitudeDegrees * M_PI_180)) /
        (1.0 - Math.Sin(gps.LatitudeDegrees * M_PI_180))) * -degreeToPixelVertical));

      // The point is also tried shifted by ±360 degrees. With the origin at 170° and the point at
      // −170°, the offsets are −340°, +20° and −700° times the scale, so the +20° copy east of the
      // origin is chosen.
      int posX0 = pos.X - center.X;                                     // normal  location
      int posX1 = (int)((gps.LongitudeDegrees + 360) * degreeToPixelHorizontal) - center.X; // move right by 360
      int posX2 = (int)((gps.LongitudeDegrees - 360) * degreeToPixelHorizontal) - center.X; // move left by 360

      // Find X (horizontal) value closest to 0
      int abs0 = posX0 < 0 ? -posX0 : posX0;
      int abs1 = posX1 < 0 ? -posX1 : posX1;
      int abs2 = posX2 < 0 ? -posX2 : posX2;

      // Each shifted value lies 360 degrees from posX0, so at most one of them can be nearer to
      // zero than abs0.
      if (abs1 < abs0)
        posX0 = posX1;
      if (abs2 < abs0)
        posX0 = posX2;

      return new Point(posX0, pos.Y - center.Y);
    }
  }
}
