/*
 * Declares the contract between map overlay managers and a refresh pass. A manager receives mouse
 * events and rebuilds its script objects through a refresh context. The context queues old script
 * objects for removal and creates markers, info boxes, polygons and polylines, returning each
 * created object as a plain object handle; AddFastMarker returns nothing.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DravoVanSoftware.Common.Data.GPS;
using System.Drawing;

using DravoVanSoftware.Common.Visuals.Mapping;

namespace DravoVanSoftware.SportTracks.Mapping.Google
{
    public interface IScriptObjectRefreshContext
    {
        void AddRemovedObject(object scriptObject);
        void AddRemovedObjects(IList<object> scriptObjects);

        object AddMapMarker(MapMarkerScriptObjectManager marker);
        object AddInfoBox(MapInfoBoxScriptObjectManager infobox, IGPSLocation location, string caption, string[] text, string imageUrl);
        object AddPolygon(MapPolygonScriptObjectManager polygon, Color lineColor, int lineWidth, Color fillColor, IList<IGPSPoint> locations);
        object AddEncodedPolyline(MapPolylineScriptObjectManager polyline, Color lineColor, int lineWidth, IList<IGPSPoint> locations);
        object AddPolyline(MapPolylineScriptObjectManager polyline, Color lineColor, int lineWidth, IList<IGPSPoint> locations);
        void AddFastMarker(FastMapMarkerScriptObjectManager marker);
    }

    public interface IMapOverlayScriptObjectManager : IDisposable
    {
        void OnMouseEnter();
        void OnMouseLeave();
        void OnMouseDown(MouseEventArgs args);
        void OnMouseUp(MouseEventArgs args);
        void OnClick(MouseEventArgs args);
        void OnDblClick(MouseEventArgs args);

        void RefreshScriptObjects(IScriptObjectRefreshContext context);
    }
}
