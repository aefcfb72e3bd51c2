/*
 * Converts between pixel offsets and GPS positions on a map through an IMapProjection at a given
 * zoom.
 */
using System;
using System.Drawing;
using DravoVanSoftware.Common.Data.GPS;
using DravoVanSoftware.Common.Visuals.Mapping;

namespace DravoVanSoftware.SportTracks.UI.Controls.Mapping {
  class MapUtils {

    public static IGPSLocation CalculateOffsetLocation(IMapProjection mapProjection, double zoom, IGPSLocation location, Point pixels) {
      IGPSLocation relativeXYLocation = mapProjection.PixelToGPS(location, zoom, pixels);
      // Adds the pixel-derived difference in the opposite direction: if location is at latitude 10
      // and the offset point is at 12, the result is at 8.
      float lat = location.LatitudeDegrees + (location.LatitudeDegrees - relativeXYLocation.LatitudeDegrees);
      // Only latitude is clamped, to the range -80 to 80; longitude is passed through unchanged.
      lat = Math.Min(80, Math.Max(-80, lat));
      float lon = location.LongitudeDegrees + (location.LongitudeDegrees - relativeXYLocation.LongitudeDegrees);
      return new GPSLocation(lat, lon);
    }

    /// <summary>
    /// The corners are the centre shifted by minus half and plus half of the size. Integer division
    /// means a width of 101 gives offsets of -50 and +50.
    /// </summary>
    public static IGPSBounds GetBounds(IMapProjection mapProjection, double zoom, IGPSLocation center, Size size) {
      Point centerOffset = new Point(size.Width / 2, size.Height / 2);
      Point topLeftCenterOffset = new Point(-centerOffset.X, -centerOffset.Y);
      return new GPSBounds(
        mapProjection.PixelToGPS(center, zoom, topLeftCenterOffset),
        mapProjection.PixelToGPS(center, zoom, centerOffset));
    }


  }
}
