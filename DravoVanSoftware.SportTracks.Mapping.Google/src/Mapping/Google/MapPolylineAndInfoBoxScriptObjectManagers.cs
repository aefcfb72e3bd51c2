/*
 * Keeps map script objects in step with polygon, polyline and info box overlays. Each manager
 * creates its script object through the refresh context on RefreshScriptObjects, and once disposed
 * hands that object back to the context for removal. While an object exists, visibility, location
 * or content changes go straight to the map control, and mouse events from the map are passed on
 * to the overlay. The polyline manager rebuilds only when zoom or center changes around
 * DetailZoomLevel. At or below that level it clips the route to a padded view and sends one
 * polyline per visible run of points.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DravoVanSoftware.Common.Data.GPS;
using DravoVanSoftware.Common.Visuals.Mapping;

namespace DravoVanSoftware.SportTracks.Mapping.Google
{
    /// <summary>
    /// Shared base for line-shaped overlays that passes each mouse event from the map on to the
    /// overlay unchanged.
    /// </summary>
    public abstract class BaseMapPolylineScriptObjectManager<MarkerType> : MapOverlayScriptObjectManager<MarkerType>
        where MarkerType : MapPolyline
    {
        public BaseMapPolylineScriptObjectManager(GoogleMapsMapControl control, MarkerType overlay) : 
            base(control, overlay) { }

        public override void OnMouseEnter()
        {
            overlay.OnMouseEnter();
        }

        public override void OnMouseLeave()
        {
            overlay.OnMouseLeave();
        }

        public override void OnMouseDown(MouseEventArgs args)
        {
            overlay.OnMouseDown(args);
        }

        public override void OnMouseUp(MouseEventArgs args)
        {
            overlay.OnMouseUp(args);
        }

        public override void OnClick(MouseEventArgs args)
        {
            overlay.OnClick(args);
        }

        public override void OnDblClick(MouseEventArgs args)
        {
            overlay.OnDblClick(args);
        }
    }

    public class MapPolygonScriptObjectManager : BaseMapPolylineScriptObjectManager<MapPolygon>
    {
        /// <summary>
        /// Object created by the context for this polygon; null until the first refresh and again
        /// after disposal.
        /// </summary>
        private object scriptObject;

        public MapPolygonScriptObjectManager(GoogleMapsMapControl control, MapPolygon overlay) : 
            base(control, overlay)
        {
            AddEventHandlers();
        }

        public override void RefreshScriptObjects(IScriptObjectRefreshContext context)
        {
            // The object is queued for removal once and the field cleared, so a later refresh
            // after disposal queues nothing again.
            if (disposed)
            {
                if (scriptObject != null)
                {
                    context.AddRemovedObject(scriptObject);
                }
                scriptObject = null;
                return;
            }

            // Created on the first refresh only; after that just visibility is pushed, through
            // OnOverlayVisibleChanged.
            if (scriptObject == null)
            {
                scriptObject = context.AddPolygon(this, overlay.LineColor, overlay.LineWidth, overlay.FillColor, overlay.Locations);
            }
        }

        protected override void OnOverlayVisibleChanged(object sender, EventArgs e)
        {
            if (scriptObject != null)
            {
                control.SetOverlayVisibility(scriptObject, overlay.Visible);
            }
        }
    }

    public class MapPolylineScriptObjectManager : BaseMapPolylineScriptObjectManager<MapPolyline>
    {
        /// <summary>
        /// Zoom at or below which the route is clipped to the view and rebuilt on each pan or zoom
        /// change; above it a single encoded polyline covers the whole route.
        /// </summary>
        private static double DetailZoomLevel = 1.0;
        private IGPSLocation refreshCenter = null;
        /// <summary>
        /// MinValue makes the first NeedsRefresh check true for any real zoom, so the first refresh
        /// always builds objects.
        /// </summary>
        private double refreshZoom = double.MinValue;
        /// <summary>
        /// Objects now on the map for this overlay: one encoded polyline, or one plain polyline per
        /// visible run.
        /// </summary>
        private IList<object> scriptObjects = new List<object>();

        public MapPolylineScriptObjectManager(GoogleMapsMapControl control, MapPolyline overlay) :
            base(control, overlay)
        {
            AddEventHandlers();
        }

        public override void RefreshScriptObjects(IScriptObjectRefreshContext context)
        {
            if (disposed)
            {
                RemoveObjects(context);
                return;
            }

            // Old objects are removed before new ones are added, so they never pile up across
            // rebuilds.
            if (NeedsRefresh)
            {
                RemoveObjects(context);
                AddObjects(context);
            }
        }

        protected override void OnOverlayVisibleChanged(object sender, EventArgs e)
        {
            // Applied to every segment, since a clipped route is split over several objects.
            foreach (object o in scriptObjects)
            {
                control.SetOverlayVisibility(o, overlay.Visible);
            }
        }

        /// <summary>
        /// Has a side effect: when it returns true it records the current zoom and center, so an
        /// immediate second call returns false.
        /// </summary>
        private bool NeedsRefresh
        {
            get
            {
                double zoom = control.Zoom;
                IGPSLocation center = control.Center;

                // Example with DetailZoomLevel 1: refreshZoom 5 to zoom 3 gives false; 3 to 1
                // gives true; 1 to 3 gives true, rebuilding as one encoded line.
                bool newDetailZoom  = (zoom <= DetailZoomLevel || refreshZoom <= DetailZoomLevel) && zoom != refreshZoom;
                // At the detail level clipping depends on the view, so any change of center forces
                // a rebuild.
                bool movedDetailZoom = zoom <= DetailZoomLevel && !Equal(center, refreshCenter);

                if (newDetailZoom || movedDetailZoom)
                {
                    refreshZoom = zoom;
                    refreshCenter = center;
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Two nulls or the same reference count as equal; otherwise latitude and longitude must
        /// match exactly.
        /// </summary>
        private bool Equal(IGPSLocation lhs, IGPSLocation rhs)
        {
            if (lhs == rhs)
            {
                return true;
            }
            else if (lhs == null || rhs == null)
            {
                return false;
            }
            else
            {
                return lhs.LatitudeDegrees == rhs.LatitudeDegrees && lhs.LongitudeDegrees == rhs.LongitudeDegrees;
            }
        }

        private void RemoveObjects(IScriptObjectRefreshContext context)
        {
            // Hands every current object to the context for removal and empties the list for
            // AddObjects.
            context.AddRemovedObjects(scriptObjects);
            scriptObjects.Clear();
        }

        private void AddObjects(IScriptObjectRefreshContext context)
        {
            IList<IGPSPoint> globalLocations = overlay.Locations;

            // An empty route adds nothing, leaving scriptObjects empty until the next rebuild.
            if (globalLocations.Count < 1)
            {
                return;
            }
            else if (refreshZoom > DetailZoomLevel)
            {
                // refreshZoom was just set to the current zoom by NeedsRefresh.
                scriptObjects.Add(
                    context.AddEncodedPolyline(this, overlay.LineColor, overlay.LineWidth, globalLocations));
            }
            else
            {
                // when zoomed far out add only those segments of the polyline within the viewable map area
                Size mapSize = control.Size;

                // Padding shrinks as the map grows: width 300 gives 400, 600 gives 200, 900 gives
                // 100 (clamped to 100..400).
                int widthPad = Math.Max(100, Math.Min(400, 400 - (mapSize.Width - 400)));
                int heightPad = Math.Max(100, Math.Min(400, 400 - (mapSize.Height - 400)));

                mapSize = new Size(mapSize.Width + widthPad, mapSize.Height + heightPad);

                // Bounds of the padded size around the current center, so points just beyond the
                // visible edge still count as inside.
                IGPSBounds mapBounds = MapUtils.GetBounds(control.MapProjection, control.Zoom, control.Center, mapSize);

                IList<IList<IGPSPoint>> localLocations = new List<IList<IGPSPoint>>();
                IList<IGPSPoint> currentLocations = new List<IGPSPoint>();
                localLocations.Add(currentLocations);

                // Walks the route once, splitting it into runs that start or end at most one point
                // outside the bounds.
                IGPSPoint lastPoint = globalLocations[0];
                bool lastVisible = mapBounds.Contains(lastPoint);

                if (lastVisible)
                {
                    currentLocations.Add(lastPoint);
                }

                for (int i = 1; i < globalLocations.Count; i++)
                {
                    IGPSPoint currentPoint = globalLocations[i];
                    bool currentVisible = mapBounds.Contains(currentPoint);

                    if (currentVisible)
                    {
                        // Entering the view: the previous outside point is kept so the line
                        // reaches the edge.
                        if (!lastVisible)
                        {
                            currentLocations.Add(lastPoint);
                        }

                        currentLocations.Add(currentPoint);
                    }
                    else if (lastVisible)
                    {
                        // Leaving the view: the outside point closes this run and a new run
                        // begins. Example: A(out) B(in) C(in) D(out) E(out) F(in) gives [A,B,C,D]
                        // and [E,F].
                        currentLocations.Add(currentPoint);
                        currentLocations = new List<IGPSPoint>();
                        localLocations.Add(currentLocations);
                    }

                    lastPoint = currentPoint;
                    lastVisible = currentVisible;
                }

                // The last run may be empty when the route ends outside the view; AddPolyline
                // skips it.
                foreach (IList<IGPSPoint> locations in localLocations)
                {
                    AddPolyline(context, locations);
                }
            }
        }

        private void AddPolyline(IScriptObjectRefreshContext context, IList<IGPSPoint> locations)
        {
            if (locations == null || locations.Count == 0)
            {
                return;
            }

            scriptObjects.Add(context.AddPolyline(this, overlay.LineColor, overlay.LineWidth, locations));
        }
    }

    public class MapInfoBoxScriptObjectManager : MapOverlayScriptObjectManager<MapInfoBox>
    {
        /// <summary>
        /// Object created by the context for this info box; null until the first refresh and after
        /// disposal.
        /// </summary>
        private object scriptObject;

        public MapInfoBoxScriptObjectManager(GoogleMapsMapControl control, MapInfoBox overlay) : 
            base(control, overlay) 
        {
            AddEventHandlers();
        }

        public override void OnMouseEnter()
        {
            overlay.OnMouseEnter();
        }

        public override void OnMouseLeave()
        {
            overlay.OnMouseLeave();
        }

        public override void OnMouseDown(MouseEventArgs args)
        {
            overlay.OnMouseDown(args);
        }

        public override void OnMouseUp(MouseEventArgs args)
        {
            overlay.OnMouseUp(args);
        }

        public override void OnClick(MouseEventArgs args)
        {
            overlay.OnClick(args);
        }

        public override void OnDblClick(MouseEventArgs args)
        {
            overlay.OnDblClick(args);
        }

        public override void RefreshScriptObjects(IScriptObjectRefreshContext context)
        {
            if (disposed)
            {
                if (scriptObject != null)
                {
                    context.AddRemovedObject(scriptObject);
                }
                scriptObject = null;
                return;
            }

            if (scriptObject == null)
            {
                // Created once; later location and content changes reach it through the event
                // handlers below.
                scriptObject = context.AddInfoBox(this, overlay.Location, overlay.Caption, overlay.Text, overlay.ImageUrl);
            }
        }

        /// <summary>
        /// RemoveEventHandlers must unhook the same events, so the two methods change together.
        /// </summary>
        protected override void AddEventHandlers()
        {
            base.AddEventHandlers();
            overlay.LocationChanged += new EventHandler(OnOverlayLocationChanged);
            overlay.ContentChanged += new EventHandler(OnOverlayContentChanged);
        }

        protected override void RemoveEventHandlers()
        {
            base.RemoveEventHandlers();
            // A new delegate still unsubscribes, because delegates compare equal by target and
            // method.
            overlay.LocationChanged -= new EventHandler(OnOverlayLocationChanged);
            overlay.ContentChanged -= new EventHandler(OnOverlayContentChanged);
        }

        protected override void OnOverlayVisibleChanged(object sender, EventArgs e)
        {
            if (scriptObject != null)
            {
                control.SetOverlayVisibility(scriptObject, overlay.Visible);
            }
        }

        protected virtual void OnOverlayLocationChanged(object sender, EventArgs e)
        {
            // Changes made before the object exists are skipped here; creation reads the current
            // location and content.
            if (scriptObject != null)
            {
                control.SetMarkerLocation(scriptObject, overlay.Location);
            }
        }

        protected virtual void OnOverlayContentChanged(object sender, EventArgs e)
        {
            if (scriptObject != null)
            {
                control.SetInfoBoxText(scriptObject, overlay.Caption, overlay.Text, overlay.ImageUrl);
            }
        }
    }
}
