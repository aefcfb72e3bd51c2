/*
 * Contracts the map control uses for its layers. A draw layer paints itself through a context that
 * carries the graphics, the full draw area, the current clip, a font, and the map projection,
 * center and zoom. An overlay container adds, removes and clears overlays and hit-tests them by
 * client point.
 */
using System.Collections.Generic;

using System.Drawing;

using DravoVanSoftware.Common.Data.GPS;
using DravoVanSoftware.Common.Visuals.Mapping;

namespace DravoVanSoftware.SportTracks.UI.Controls.Mapping
{
    interface IMapDrawLayer
    {
        int ZOrder { get; }

        void Draw(IMapDrawContext drawContext);
    }

    interface IMapDrawContext
    {
        Graphics Graphics { get; }

        Rectangle DrawRectangle { get; }

        Rectangle ClipRectangle { get; }

        Font Font { get; }

        IMapProjection Projection { get; }

        IGPSLocation Center { get; }

        double Zoom { get; }
    }

    interface IMapOverlayContainer
    {
        int ZOrder { get; }

        void Add(ICollection<IMapOverlay> overlays);

        void Remove(ICollection<IMapOverlay> overlays);

        bool Clear();

        IMapOverlay HitTest(Point ptClient);
    }
}
