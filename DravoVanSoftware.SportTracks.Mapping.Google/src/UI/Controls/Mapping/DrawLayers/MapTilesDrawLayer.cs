/*
 * Draws the base map tiles by passing each draw call to an IMapTileProvider, using the control's
 * current center and zoom rather than values from the draw context. It does nothing while the
 * provider or the control's center is null. Any exception from the provider is written to the
 * trace output instead of reaching the caller. The provider can be replaced at any time through
 * the write-only TileProvider property.
 */
using System;
using System.Diagnostics;
using DravoVanSoftware.Common.Visuals.Mapping;

namespace DravoVanSoftware.SportTracks.UI.Controls.Mapping.DrawLayers
{
    /// <summary>
    /// Draw layer to draw map tile DravoVanSoftware.SportTracks.UI.Controls.Mapping.DrawLayers.MapTilesDrawLayer
    /// </summary>
    class MapTilesDrawLayer : IMapDrawLayer
    {
        private IMapControl control;
        /// <summary>
        /// Passed through unchanged to the provider on every DrawMap call.
        /// </summary>
        private IMapImageReadyListener readyListener;
        private IMapTileProvider tileProvider;


        /// <summary>
        /// Create an instance of <see cref="DravoVanSoftware.SportTracks.UI.Controls.Mapping.DrawLayers.MapTilesDrawLayer"></see>
        /// </summary>
        /// <param name="control"></param>
        /// <param name="readyListener"></param>
        /// <param name="tileProvider"></param>
        public MapTilesDrawLayer(IMapControl control, IMapImageReadyListener readyListener, IMapTileProvider tileProvider) {
            this.control = control;
            this.readyListener = readyListener;
            this.tileProvider = tileProvider;
        }

        public IMapTileProvider TileProvider
        {
            set { this.tileProvider = value; }
        }

        public void RefreshMap() {
            // Asks the provider to refresh the whole client area at the current center and zoom;
            // it is skipped when there is no provider or no center.
            if (tileProvider != null && control.Center != null) tileProvider.Refresh(control.Control.ClientRectangle, control.Center, control.Zoom);
        }

        #region IMapDrawLayer Members
        public int ZOrder {
            // MinValue puts the tiles at the opposite end of the order from the legend layer's
            // int.MaxValue.
            get { return int.MinValue; }
        }

        public double DownloadStatus
        {
            get
            {
                // Reports the provider's download queue size as a double, or 0 when no provider is
                // set.
                if (tileProvider != null)
                    return tileProvider.DownloadQueueSize;
                else
                    return 0.0;
            }
        }

        public void Draw(IMapDrawContext drawContext) {
            if (tileProvider != null && control.Center != null) {
                try {
                    // Draws into the context's rectangle and clip area, but with the control's
                    // center and zoom.
                    tileProvider.DrawMap(readyListener, drawContext.Graphics, drawContext.DrawRectangle, drawContext.ClipRectangle, control.Center, control.Zoom);
                }
                catch (Exception e)
                {
                    Trace.WriteLine(e.ToString());
                }
            }
        }
        #endregion
    }
}
