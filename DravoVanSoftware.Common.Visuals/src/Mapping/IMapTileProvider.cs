using System.Drawing;
using DravoVanSoftware.Common.Data.GPS;

namespace DravoVanSoftware.Common.Visuals.Mapping
{
    /// <summary>
    /// Supplies the map imagery drawn beneath a rendered map's overlays.
    /// </summary>
    public interface IMapTileProvider
    {
        /// <summary>
        /// The number of tiles still waiting to be fetched.
        /// </summary>
        int DownloadQueueSize { get; }

        /// <summary>
        /// Asks for the tiles that cover the given area at the given center and zoom.
        /// </summary>
        void Refresh(Rectangle drawRect, IGPSLocation center, double zoom);

        /// <summary>
        /// Draws the tiles it has for the area; readyListener is told of images that arrive later.
        /// </summary>
        void DrawMap(IMapImageReadyListener readyListener, Graphics graphics, Rectangle drawRect, Rectangle clipRect, IGPSLocation center, double zoom);
    }
}
