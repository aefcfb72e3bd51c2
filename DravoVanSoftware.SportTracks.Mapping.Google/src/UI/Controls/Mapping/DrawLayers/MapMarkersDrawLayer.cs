/*
 * Paints map markers as icon and shadow images on a map control, projecting each marker's GPS
 * location to client pixels at draw time. Add, Remove and Clear change the markers dictionary
 * under a lock, adjust image-cache usage for both icon URLs, attach or detach visibility and
 * location handlers, rebuild the cached location list and invalidate the affected screen area.
 * GetDrawInfo pairs that cached list with locationMarkers by index, so both must come from the
 * same CreateDrawInfo call. While an animated image is on screen, a 90 ms timer posts repaints to
 * the UI thread, and finished downloads repaint areas showing that URL.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

using DravoVanSoftware.Common.Data;
using DravoVanSoftware.Common.Data.GPS;
using DravoVanSoftware.Common.Visuals.Mapping;

using DravoVanSoftware.SportTracks.MapServer.Google.Util;

namespace DravoVanSoftware.SportTracks.UI.Controls.Mapping.DrawLayers
{
    /// <summary>
    /// Acts as both the draw layer and the overlay container for markers; Draw and HitTest both go
    /// through GetDrawInfo, so clicks are tested against the same projected positions that were
    /// painted.
    /// </summary>
    class MapMarkersDrawLayer : IMapDrawLayer, IMapOverlayContainer, IDisposable
    {
        /// <summary>
        /// Per-call snapshot of one marker: its images and its top-left pixel position. Image or
        /// Shadow may be null, for example after GetVisibleDrawInfo culls a part outside the clip.
        /// </summary>
        private class MarkerDrawInfo
        {
            private MapMarker marker;
            private Point location;
            private Image image;
            private Image shadow;
            private Rectangle imageRectangle;
            private Rectangle shadowRectangle;

            public MarkerDrawInfo(MapMarker marker, Image image, Image shadow, Point location)
            {
                this.marker = marker;
                this.image = image;
                this.shadow = shadow;
                this.location = location;

                // Both rectangles share the same top-left point; the shadow is not offset from the
                // icon and may differ only in size.
                imageRectangle = new Rectangle(location, marker.Icon.ImageSize);
                shadowRectangle = new Rectangle(location, marker.Icon.ShadowSize);
            }

            public MapMarker Marker
            {
                get
                {
                    return marker;
                }
            }

            public Image Image
            {
                get
                {
                    return image;
                }
            }

            public Image Shadow
            {
                get
                {
                    return shadow;
                }
            }

            public Point Location
            {
                get
                {
                    return location;
                }
            }

            public Rectangle ImageRectangle
            {
                get
                {
                    return imageRectangle;
                }
            }

            public Rectangle ShadowRectangle
            {
                get
                {
                    return shadowRectangle;
                }
            }

            /// <summary>
            /// Paint order is ascending ZIndex, then ascending screen Y. Higher-z markers, and
            /// within one z level the markers lower on screen, are drawn last and end up on top.
            /// </summary>
            public class NorthToSouthComparer : IComparer<MarkerDrawInfo>
            {
                #region IComparer<MarkerDrawInfo> Members

                public int Compare(MarkerDrawInfo x, MarkerDrawInfo y)
                {
                    int compare = x.Marker.ZIndex.CompareTo(y.Marker.ZIndex);
                    if (compare == 0)
                    {
                        compare = x.Location.Y.CompareTo(y.Location.Y);
                    }
                    return compare;
                }

                #endregion
            }

            /// <summary>
            /// Exact reverse of NorthToSouthComparer, used by HitTest so the marker drawn on top is
            /// tested first.
            /// </summary>
            public class SouthToNorthComparer : IComparer<MarkerDrawInfo>
            {
                #region IComparer<MarkerDrawInfo> Members

                public int Compare(MarkerDrawInfo x, MarkerDrawInfo y)
                {
                    int compare = y.Marker.ZIndex.CompareTo(x.Marker.ZIndex);
                    if (compare == 0)
                    {
                        compare = y.Location.Y.CompareTo(x.Location.Y);
                    }
                    return compare;
                }

                #endregion
            }
        }
        /// <summary>
        /// Markers in the same order as the locations inside markersDrawInfo, so index i here
        /// belongs to location i there. Both are replaced together in CreateDrawInfo.
        /// </summary>
        private IList<MapMarker> locationMarkers = new List<MapMarker>();

        private IMapControl control;
        /// <summary>
        /// Keyed by overlay, with the same object as the value; holds only overlays that are
        /// MapMarker instances. Also serves as the lock object for all marker state.
        /// </summary>
        private IDictionary<IMapOverlay, MapMarker> markers = new Dictionary<IMapOverlay, MapMarker>();
        /// <summary>
        /// Delegates are kept per marker so that the exact same instances can be detached in
        /// RemoveEventHandlers.
        /// </summary>
        private IDictionary<IMapOverlay, EventHandler> visibleChangeHandlers = new Dictionary<IMapOverlay, EventHandler>();
        private IDictionary<IMapOverlay, EventHandler> boundsChangeHandlers = new Dictionary<IMapOverlay, EventHandler>();
        /// <summary>
        /// Usage is raised on Add and lowered on Remove and Clear, for both the icon URL and the
        /// shadow URL of each marker.
        /// </summary>
        private HttpImageCache imageCache = new HttpImageCache();
        /// <summary>
        /// Starts empty so GetDrawInfo has a valid cache to project before the first marker is
        /// added.
        /// </summary>
        private CachedGPSLocationsDrawInfo markersDrawInfo = new CachedGPSLocationsDrawInfo(new ITimeValueEntry<IGPSPoint>[] { });
        private int zOrder;
        private System.Threading.Timer animatedMarkersTimer;
        /// <summary>
        /// Mirrors whether StartAnimationTimer has given the timer a period; set back to false by
        /// StopAnimationTimer.
        /// </summary>
        private bool animationTimerStarted = false;

        public MapMarkersDrawLayer(IMapControl control, int zOrder)
        {
            this.control = control;
            this.zOrder = zOrder;
            // Repaints the on-screen markers that use a URL once its image has arrived, through
            // the control passed in.
            imageCache.ImageDownloaded += delegate(object sender, HttpImageCache.ImageDownloadedEventArgs e)
                {
                    InvalidateImagesWithUrl(control, e.Url);
                };
            // Created stopped, with an infinite due time and period. The layer itself is passed as
            // the state because the callback is static.
            animatedMarkersTimer = new System.Threading.Timer(RefreshAnimatedMarkersCallback, this, Timeout.Infinite, Timeout.Infinite);
        }

        #region IMapDrawLayer Members

        public int ZOrder
        {
            get
            {
                return zOrder;
            }
        }

        /// <summary>
        /// Paints in two passes so that every shadow lies beneath every icon, even the icon of a
        /// marker drawn earlier. Sorting with NorthToSouthComparer makes later markers overlap
        /// earlier ones.
        /// </summary>
        public void Draw(IMapDrawContext drawContext)
        {
            // Returns before GetVisibleDrawInfoForDraw, so an empty layer neither projects
            // locations nor starts or stops the animation timer.
            if (markers.Count == 0) return;

            List<MarkerDrawInfo> visibleMarkers = GetVisibleDrawInfoForDraw(drawContext);
            visibleMarkers.Sort(new MarkerDrawInfo.NorthToSouthComparer());

            // Draw shadows
            foreach (MarkerDrawInfo markerDrawInfo in visibleMarkers)
            {
                if (markerDrawInfo.Shadow != null)
                {
                    DrawImage(drawContext.Graphics, markerDrawInfo.Shadow, markerDrawInfo.Location, markerDrawInfo.Marker.Icon.ShadowWidth, markerDrawInfo.Marker.Icon.ShadowHeight);
                }
            }

            // Draw markers
            foreach (MarkerDrawInfo markerDrawInfo in visibleMarkers)
            {
                if (markerDrawInfo.Image != null)
                {
                    DrawImage(drawContext.Graphics, markerDrawInfo.Image, markerDrawInfo.Location, markerDrawInfo.Marker.Icon.ImageWidth, markerDrawInfo.Marker.Icon.ImageHeight);
                }
            }
        }

        #endregion

        #region IMapOverlayContainer Members

        /// <summary>
        /// Adds only MapMarker overlays that are not already present; other overlay types and
        /// duplicates are ignored.
        /// </summary>
        public void Add(ICollection<IMapOverlay> overlays)
        { 
            if (overlays.Count == 0) return;

            IList<MapMarker> addedMarkers;
            lock (markers)
            {
                addedMarkers = new List<MapMarker>();
                foreach (IMapOverlay overlay in overlays)
                {
                    if (!markers.ContainsKey(overlay))
                    {
                        if (overlay is MapMarker)
                        {
                            MapMarker marker = (MapMarker)overlay;
                            markers.Add(overlay, marker);
                            imageCache.IncrementUsage(marker.Icon.ImageUrl);
                            imageCache.IncrementUsage(marker.Icon.ShadowUrl);

                            // A visibility change does not move the marker, so only its current
                            // area needs a repaint.
                            EventHandler visibleHandler = delegate(object sender, EventArgs e)
                            {
                                InvalidateMarkerRect(marker, GetDrawInfo());
                            };
                            marker.VisibleChanged += visibleHandler;
                            visibleChangeHandlers.Add(marker, visibleHandler);

                            // Order matters here. The old area is invalidated with the old cached
                            // positions, then the cache is rebuilt, then the new area is
                            // invalidated, so both the previous and the current position get
                            // repainted.
                            EventHandler boundsHandler = delegate(object sender, EventArgs e)
                            {
                                InvalidateMarkerRect(marker, GetDrawInfo());
                                markersDrawInfo = CreateDrawInfo();
                                InvalidateMarkerRect(marker, GetDrawInfo());
                            };
                            marker.LocationChanged += boundsHandler;
                            boundsChangeHandlers.Add(marker, boundsHandler);

                            addedMarkers.Add(marker);
                        }
                    }
                }

                // Returning here leaves the lock; with nothing added, there is no need to rebuild
                // positions or repaint.
                if (addedMarkers.Count == 0) return;

                // The cache must be rebuilt before invalidating, because GetPixelRect only finds
                // markers that are present in the projected draw info.
                markersDrawInfo = CreateDrawInfo();
                InvalidateOverlays(addedMarkers);
            }
        }

        /// <summary>
        /// Overlays that are not present, or that are not MapMarker instances, are ignored.
        /// </summary>
        public void Remove(ICollection<IMapOverlay> overlays)
        {
            if (overlays.Count == 0) return;

            lock (markers)
            {
                IList<MapMarker> removedMarkers = new List<MapMarker>();
                foreach (IMapOverlay overlay in overlays)
                {
                    if (markers.ContainsKey(overlay))
                    {
                        MapMarker marker = overlay as MapMarker;
                        if (marker != null)
                        {
                            imageCache.DecrementUsage(marker.Icon.ImageUrl);
                            imageCache.DecrementUsage(marker.Icon.ShadowUrl);
                            RemoveEventHandlers(marker);
                            removedMarkers.Add(marker);
                        }
                    }
                }

                // Invalidated while the removed markers are still in markers and in the cached
                // positions. Otherwise GetPixelRect would not find them, would return empty
                // rectangles, and their old area would not be repainted.
                InvalidateOverlays(removedMarkers);
                foreach (MapMarker marker in removedMarkers)
                {
                    // Each MapMarker is the same object as its overlay key, so this removes its
                    // entry.
                    markers.Remove(marker);
                }

                markersDrawInfo = CreateDrawInfo();
            }
        }

        /// <summary>
        /// Returns true when at least one marker was present. Releases image usage and handlers for
        /// all markers, repaints their area and then empties the layer.
        /// </summary>
        public bool Clear()
        {
            lock (markers)
            {
                bool changed = markers.Count > 0;
                foreach (MapMarker marker in markers.Values)
                {
                    if (marker != null)
                    {
                        imageCache.DecrementUsage(marker.Icon.ImageUrl);
                        imageCache.DecrementUsage(marker.Icon.ShadowUrl);
                    }
                    RemoveEventHandlers(marker);
                }

                List<MapMarker> removedMarkers = new List<MapMarker>(markers.Values);
                // The repaint happens before markers.Clear for the same reason as in Remove.
                InvalidateOverlays(removedMarkers);
                markers.Clear();
                markersDrawInfo = CreateDrawInfo();
                return changed;
            }
        }

        /// <summary>
        /// Checks only the icon rectangle, never the shadow, and skips markers that are not
        /// clickable. The first hit in top-most-first order wins; returns null when nothing
        /// matches.
        /// </summary>
        public IMapOverlay HitTest(Point ptClient)
        {
            // Uses the whole client area as the clip, so every on-screen marker is a candidate.
            List<MarkerDrawInfo> visibleMarkers = GetVisibleDrawInfo(control.Control.ClientRectangle);
            visibleMarkers.Sort(new MarkerDrawInfo.SouthToNorthComparer());

            foreach (MarkerDrawInfo markerDrawInfo in visibleMarkers)
            {
                if (markerDrawInfo.ImageRectangle.Contains(ptClient) && markerDrawInfo.Marker.Clickable)
                {
                    return markerDrawInfo.Marker;
                }
            }

            return null;
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Clear releases image usage and detaches all handlers before the cache itself is
        /// disposed.
        /// </summary>
        public void Dispose()
        {
            Clear();
            imageCache.Dispose();
        }

        #endregion

        /// <summary>
        /// Invalidates one bounding box around all given markers instead of one rectangle each.
        /// Example: a rectangle at (10,10) sized 20x30 and one at (50,5) sized 10x10 give minX 10,
        /// maxX 60, minY 5 and maxY 40. The area at (10,5) sized 50x35 is repainted.
        /// </summary>
        private void InvalidateOverlays(IList<MapMarker> overlays)
        {
            int minY = int.MaxValue;
            int maxY = int.MinValue;
            int minX = int.MaxValue;
            int maxX = int.MinValue;

            IDictionary<MapMarker, MarkerDrawInfo> drawInfo = GetDrawInfo();
            foreach (MapMarker marker in overlays)
            {
                Rectangle pixelRect = GetPixelRect(marker, drawInfo);
                if (!pixelRect.IsEmpty)
                {
                    minY = Math.Min(minY, pixelRect.Top);
                    maxY = Math.Max(maxY, pixelRect.Bottom);
                    minX = Math.Min(minX, pixelRect.Left);
                    maxX = Math.Max(maxX, pixelRect.Right);
                }
            }

            // None of the given markers was found in the draw info, so nothing is repainted.
            if (minY == int.MaxValue || minX == int.MaxValue) return;
            control.Control.Invalidate(new Rectangle(minX, minY, maxX - minX, maxY - minY));
        }

        /// <summary>
        /// Runs on a thread-pool timer thread, so the work is posted to the control's UI thread
        /// with BeginInvoke. Any exception from posting is swallowed.
        /// </summary>
        private static void RefreshAnimatedMarkersCallback(Object state)
        {
            MapMarkersDrawLayer layer = (MapMarkersDrawLayer)state;
            try
            {
                layer.control.Control.BeginInvoke((MethodInvoker)delegate { layer.RefreshAnimatedMarkers(); });
            }
            catch
            {
            }
        }

        /// <summary>
        /// Repaints only visible markers whose animated icon or shadow intersects the client area;
        /// Draw then picks the frame for the current time. An error for one marker is swallowed so
        /// the remaining markers are still processed.
        /// </summary>
        private void RefreshAnimatedMarkers()
        {
            Rectangle clientRect = control.Control.ClientRectangle;
            IDictionary<MapMarker, MarkerDrawInfo> drawInfos = GetDrawInfo();

            foreach (MarkerDrawInfo markerDrawInfo in drawInfos.Values)
            {
                if (!markerDrawInfo.Marker.Visible) continue;

                try
                {
                    Image image = markerDrawInfo.Image;
                    Image shadow = markerDrawInfo.Shadow;

                    if ((image != null && clientRect.IntersectsWith(markerDrawInfo.ImageRectangle) && IsAnimated(image)) ||
                        (shadow != null && clientRect.IntersectsWith(markerDrawInfo.ShadowRectangle) && IsAnimated(shadow)))
                    {
                        InvalidateMarkerRect(markerDrawInfo.Marker, drawInfos);
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Draws one image; for a multi-frame image, the frame is chosen from the wall clock, so
        /// every paint of the same image at the same moment shows the same frame. Returns whether
        /// the image has more than one frame.
        /// </summary>
        private static bool DrawImage(Graphics graphics, Image image, Point location, int width, int height)
        {
            FrameDimension dim = new FrameDimension(image.FrameDimensionsList[0]);
            int frameCount = image.GetFrameCount(dim);
            if (frameCount == 1)
            {
                graphics.DrawImage(image, location.X, location.Y, width, height);
                return false;
            }

            int totalDuration = 0;
            // Reads the image's per-frame delay values, four bytes per frame. Each is multiplied
            // by 10 and compared with millisecond offsets, and anything under 100 is raised to
            // 100. So with at least two frames, totalDuration is at least 200 and the modulo below
            // cannot divide by zero.
            byte[] delayPropertyBytes = image.GetPropertyItem(0x5100).Value;
            int[] frameDelays = new int[delayPropertyBytes.Length / 4];
            int i;
            for (i = 0; i < frameCount; ++i)
            {
                frameDelays[i] = BitConverter.ToInt32(delayPropertyBytes, 4 * i) * 10;
                if (frameDelays[i] < 100)
                {
                    frameDelays[i] = 100;
                }
                totalDuration += frameDelays[i];
            }

            // Position within one loop of the animation. Example: raw delays 5, 20 and 5 become
            // 100, 200 and 100, for a total of 400. At offset 250 the loop subtracts 100 (150
            // left, index 1), then 200 (-50, stop), so frame 1 is shown; an offset of 0 selects
            // frame 0.
            long msOffset = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond % totalDuration;

            int activeFrameIndex = 0;
            for (i = 0; i < frameDelays.Length; ++i)
            {
                msOffset -= frameDelays[i];
                if (msOffset <= 0) break;
                ++activeFrameIndex;
            }

            if (activeFrameIndex >= frameCount)
            {
                activeFrameIndex = frameCount - 1;
            }

            // SelectActiveFrame changes the state of the Image object itself, so the frame is
            // selected right before drawing.
            image.SelectActiveFrame(dim, activeFrameIndex);
            graphics.DrawImage(image, location.X, location.Y, width, height);
            return true;
        }

        /// <summary>
        /// Rebuilds the projected-location cache from all markers. locationMarkers and the returned
        /// list are filled in one pass over markers.Values, which keeps index i of both on the same
        /// marker. The lock is re-entrant, so Add, Remove and Clear can call this while already
        /// holding it.
        /// </summary>
        private CachedGPSLocationsDrawInfo CreateDrawInfo()
        {
            lock (markers)
            {
                locationMarkers = new List<MapMarker>();
                List<ITimeValueEntry<IGPSPoint>> locations = new List<ITimeValueEntry<IGPSPoint>>();
                foreach (MapMarker marker in markers.Values)
                {
                    locationMarkers.Add(marker);
                    // Only latitude, longitude and elevation are copied; the entry time is always
                    // 0.
                    locations.Add(new TimeValueEntry<IGPSPoint>(0, new GPSPoint(marker.Location.LatitudeDegrees, marker.Location.LongitudeDegrees, marker.Location.ElevationMeters)));
                }

                return new CachedGPSLocationsDrawInfo(locations);
            }
        }

        /// <summary>
        /// Projects every cached location with the control's current projection, center and zoom
        /// and returns a new map from each marker to its draw info; the map is empty when there are
        /// no markers. Because it is rebuilt on each call, the results follow panning and zooming.
        /// </summary>
        private IDictionary<MapMarker, MarkerDrawInfo> GetDrawInfo()
        {
            lock (markers)
            {
                if (markers.Count == 0) return new Dictionary<MapMarker, MarkerDrawInfo>();

                IDictionary<MapMarker, MarkerDrawInfo> drawInfos = new Dictionary<MapMarker, MarkerDrawInfo>();

                Rectangle rectangle = control.Control.ClientRectangle;
                // Projected points are shifted by half the client size, which places the map
                // center in the middle of the control.
                Point center = new Point(rectangle.Width / 2, control.Control.ClientRectangle.Height / 2);
                GPSLocationsDrawInfo drawInfo = markersDrawInfo.GetDrawInfo(control.MapProjection, control.Center, control.Zoom);

                for (int i = 0; i < drawInfo.Locations.Count; i++)
                {
                    MapMarker marker = locationMarkers[i];
                    Point point = new Point(drawInfo.LocationPoints[i].X, drawInfo.LocationPoints[i].Y);
                    // Subtracting the anchor puts the icon's anchor pixel on the location.
                    // Example: an 800x600 client gives center (400,300); a projected point of
                    // (-50,20) with anchor (10,32) yields top-left (340,288).
                    point.Offset(center.X - marker.Icon.ImageAnchorX, center.Y - marker.Icon.ImageAnchorY);
                    drawInfos.Add(
                        marker,
                        new MarkerDrawInfo(marker, imageCache.GetImage(marker.Icon.ImageUrl), imageCache.GetImage(marker.Icon.ShadowUrl), point));
                }

                return drawInfos;
            }
        }

        /// <summary>
        /// Works like GetVisibleDrawInfo but also decides whether the animation timer runs.
        /// Animation is detected against the full DrawRectangle while images are culled against
        /// ClipRectangle, so a partial repaint that misses an on-screen animated marker does not
        /// stop the timer.
        /// </summary>
        private List<MarkerDrawInfo> GetVisibleDrawInfoForDraw(IMapDrawContext drawContext)
        {
            IDictionary<MapMarker, MarkerDrawInfo> allDrawInfos = GetDrawInfo();
            allDrawInfos = GetDrawInfo();

            List<MarkerDrawInfo> visibleDrawInfos = new List<MarkerDrawInfo>();

            Rectangle clipRect = drawContext.ClipRectangle;

            Rectangle drawRect = drawContext.DrawRectangle;

            bool hasAnimation = false;
            foreach (MarkerDrawInfo markerDrawInfo in allDrawInfos.Values)
            {
                if (!markerDrawInfo.Marker.Visible) continue;

                Image image = markerDrawInfo.Image;
                Image shadow = markerDrawInfo.Shadow;

                if (!hasAnimation)
                {
                    hasAnimation = image != null && drawRect.IntersectsWith(markerDrawInfo.ImageRectangle) && IsAnimated(image);
                }
                if (!hasAnimation)
                {
                    hasAnimation = shadow != null && drawRect.IntersectsWith(markerDrawInfo.ShadowRectangle) && IsAnimated(shadow);
                }
                // Icon and shadow are dropped separately; a marker stays in the list if either
                // part lies inside the clip.
                if (image != null && !clipRect.IntersectsWith(markerDrawInfo.ImageRectangle))
                {
                    image = null;
                }
                if (shadow != null && !clipRect.IntersectsWith(markerDrawInfo.ShadowRectangle))
                {
                    shadow = null;
                }

                if (image == null && shadow == null) continue;

                visibleDrawInfos.Add(new MarkerDrawInfo(markerDrawInfo.Marker, image, shadow, markerDrawInfo.Location));
            }

            if (hasAnimation)
            {
                // Starting only when stopped keeps Change(0, 90) from resetting the schedule on
                // every paint.
                if (!animationTimerStarted)
                {
                    StartAnimationTimer();
                }
            }
            else
            {
                StopAnimationTimer();
            }

            return visibleDrawInfos;
        }

        private void StartAnimationTimer()
        {
            animationTimerStarted = true;
            // First tick immediately, then one tick every 90 ms.
            animatedMarkersTimer.Change(0, 90);
        }

        private void StopAnimationTimer()
        {
            animationTimerStarted = false;
            animatedMarkersTimer.Change(Timeout.Infinite, Timeout.Infinite);
        }

        /// <summary>
        /// Counts the frames in the image's first frame dimension; more than one means the image
        /// needs periodic repainting.
        /// </summary>
        private static bool IsAnimated(Image image)
        {
            FrameDimension dimension = new FrameDimension(image.FrameDimensionsList[0]);
            return image.GetFrameCount(dimension) > 1;
        }

        /// <summary>
        /// Returns snapshots of visible markers whose icon or shadow intersects clipRect, with any
        /// part outside clipRect set to null. The order follows the dictionary, so callers sort the
        /// result themselves.
        /// </summary>
        private List<MarkerDrawInfo> GetVisibleDrawInfo(Rectangle clipRect)
        {
            IDictionary<MapMarker, MarkerDrawInfo> allDrawInfos = GetDrawInfo();
            allDrawInfos = GetDrawInfo();

            List<MarkerDrawInfo> visibleDrawInfos = new List<MarkerDrawInfo>();
            foreach (MarkerDrawInfo markerDrawInfo in allDrawInfos.Values)
            {
                if (!markerDrawInfo.Marker.Visible) continue;

                Image image = markerDrawInfo.Image;
                if (image != null && !clipRect.IntersectsWith(markerDrawInfo.ImageRectangle))
                {
                    image = null;
                }
                Image shadow = markerDrawInfo.Shadow;
                if (shadow != null && !clipRect.IntersectsWith(markerDrawInfo.ShadowRectangle))
                {
                    shadow = null;
                }

                if (image == null && shadow == null) continue;

                visibleDrawInfos.Add(new MarkerDrawInfo(markerDrawInfo.Marker, image, shadow, markerDrawInfo.Location));
            }

            return visibleDrawInfos;
        }

        /// <summary>
        /// Invalidate the visible areas showing the image with the given url
        /// </summary>
        /// <param name="control">map control hosting the drawer</param>
        /// <param name="url">url of the image that was updated in the cache</param>
        private void InvalidateImagesWithUrl(IMapControl control, String url)
        {
            // Uses the culled snapshots, so parts that are off screen come back null and are
            // skipped.
            List<MarkerDrawInfo> visibleMarkerDrawInfo = GetVisibleDrawInfo(control.Control.ClientRectangle);
            foreach (MarkerDrawInfo markerDrawInfo in visibleMarkerDrawInfo)
            {
                if (markerDrawInfo.Marker.Icon.ShadowUrl == url && markerDrawInfo.Shadow != null)
                {
                    control.Control.Invalidate(markerDrawInfo.ShadowRectangle);
                }

                if (markerDrawInfo.Marker.Icon.ImageUrl == url && markerDrawInfo.Image != null)
                {
                    control.Control.Invalidate(markerDrawInfo.ImageRectangle);
                }
            }
        }

        /// <summary>
        /// Repaints the marker's combined icon and shadow area, if the marker is present in
        /// drawInfo.
        /// </summary>
        private void InvalidateMarkerRect(MapMarker marker, IDictionary<MapMarker, MarkerDrawInfo> drawInfo)
        {
            Rectangle pixelRect = GetPixelRect(marker, drawInfo);
            if (!pixelRect.IsEmpty)
            {
                control.Control.Invalidate(pixelRect);
            }
        }

        /// <summary>
        /// With an icon, the icon rectangle is widened to the shadow's size, since both start at
        /// the same point; for example, icon 20x34 and shadow 37x34 give 37x34. Without an icon,
        /// the shadow rectangle is returned whether or not a shadow image exists. Rectangle.Empty
        /// is returned when the marker is not in drawInfo.
        /// </summary>
        private Rectangle GetPixelRect(MapMarker marker, IDictionary<MapMarker, MarkerDrawInfo> drawInfo)
        {
            Rectangle rect = Rectangle.Empty;
            if (drawInfo.ContainsKey(marker))
            {
                MarkerDrawInfo markerDrawInfo = drawInfo[marker];
                if (markerDrawInfo.Image != null)
                {
                    rect = markerDrawInfo.ImageRectangle;
                    if (markerDrawInfo.Shadow != null)
                    {
                        rect = new Rectangle(rect.Location, new Size(
                            Math.Max(rect.Width, markerDrawInfo.Marker.Icon.ShadowWidth),
                            Math.Max(rect.Height, markerDrawInfo.Marker.Icon.ShadowHeight)));
                    }
                    return rect;
                }
                else
                {
                    rect = markerDrawInfo.ShadowRectangle;
                }
            }

            return rect;
        }

        /// <summary>
        /// Detaches the stored delegates and forgets them; a marker with no stored handler is left
        /// as it is.
        /// </summary>
        private void RemoveEventHandlers(MapMarker marker)
        {
            if (visibleChangeHandlers.ContainsKey(marker))
            {
                marker.VisibleChanged -= visibleChangeHandlers[marker];
                visibleChangeHandlers.Remove(marker);
            }
            if (boundsChangeHandlers.ContainsKey(marker))
            {
                marker.LocationChanged -= boundsChangeHandlers[marker];
                boundsChangeHandlers.Remove(marker);
            }
        }
    }
}
