using System.Drawing;
using DravoVanSoftware.Common.Data.GPS;

namespace DravoVanSoftware.Common.Visuals.Mapping
{
    /// <summary>
    /// Turns GPS locations into pixel offsets on a map and back, at a map control's zoom.
    /// </summary>
    public interface IMapProjection
    {
        /// <summary>
        /// The pixel offset of gps from origin at the given zoom.
        /// </summary>
        Point GPSToPixel(IGPSLocation origin, double zoomLevel, IGPSLocation gps);

        /// <summary>
        /// The location that lies the given pixel offset away from origin at the given zoom.
        /// </summary>
        IGPSLocation PixelToGPS(IGPSLocation origin, double zoomLevel, Point pixel);
    }
}
