/*
 * Draws callout-style information boxes on a map control, each with an optional bold caption, text
 * lines and an image thumbnail, plus a stem whose tip sits on the box's GPS location. Added boxes
 * are kept in a list, and handlers are attached to their events so that any change repaints only
 * the affected area. Layout rectangles come from a two-level cache: CachedInfoBoxesDrawInfo is
 * rebuilt whenever the set of boxes or a box's content or location changes, and it replaces its
 * inner InfoBoxesDrawInfo whenever map size, projection, center or zoom changes; that inner layout
 * is measured lazily on first use. Thumbnails come from an HttpImageCache; a camera icon is
 * measured and drawn until the image arrives, and the download event then resizes and repaints the
 * matching boxes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DravoVanSoftware.Common.Data.GPS;
using DravoVanSoftware.Common.Visuals;
using DravoVanSoftware.Common.Visuals.Mapping;
using DravoVanSoftware.SportTracks.MapServer.Google.Util;

namespace DravoVanSoftware.SportTracks.UI.Controls.Mapping.DrawLayers
{
    internal class MapInfoBoxDrawLayer: IMapDrawLayer, IMapOverlayContainer, IDisposable
    {
        private IMapControl control;
        private int zOrder;
        /// <summary>
        /// List order is paint order, so a box added later is drawn over earlier ones.
        /// </summary>
        private IList<MapInfoBox> infoBoxes = new List<MapInfoBox>();
        /// <summary>
        /// The delegates are kept per box so exactly the same instances can be unsubscribed in
        /// RemoveEventHandlers.
        /// </summary>
        private IDictionary<IMapOverlay, EventHandler> visibleChangeHandlers = new Dictionary<IMapOverlay, EventHandler>();
        private IDictionary<IMapOverlay, EventHandler> boundsChangeHandlers = new Dictionary<IMapOverlay, EventHandler>();

        // Cache the image for the markers drawn on the map
        private HttpImageCache imageCache = new HttpImageCache();
        /// <summary>
        /// Replaced after every add, remove, clear and box change, because the inner layout it
        /// holds is computed once and would not reflect later changes to the list.
        /// </summary>
        private CachedInfoBoxesDrawInfo infoBoxesDrawInfo;

        public MapInfoBoxDrawLayer(IMapControl control, int zOrder)
        {
            this.control = control;
            this.zOrder = zOrder;
            imageCache.ImageDownloaded += delegate(object sender, HttpImageCache.ImageDownloadedEventArgs e)
            {
                InvalidateImagesWithUrl(control, e.Url);
            };
            // Starts with an empty array, so any layout request before the first Add yields no
            // rectangles.
            infoBoxesDrawInfo = new CachedInfoBoxesDrawInfo(control.Control, imageCache, new MapInfoBox[0]);
        }

        #region IMapDrawLayer Members

        public int ZOrder
        {
            get { return zOrder; }
        }

        public void Draw(IMapDrawContext drawContext)
        {
            if (infoBoxes.Count == 0) return;

            List<InfoBoxDrawInfo> drawInfo = GetVisibleDrawInfo(drawContext.ClipRectangle, infoBoxes);
            // Must match the line height used by CalculateRectangle, or the text would overflow
            // the measured box.
            int infoLineHeight = control.Control.Font.Height + 1;

            // Captured once and restored after every stem, so only the stem polygon is
            // anti-aliased and the rectangular parts stay crisp.
            SmoothingMode originalMode = drawContext.Graphics.SmoothingMode;
            // The shadow is black at alpha 40, and the stem uses the body colour at alpha 120 so
            // the map shows through it.
            using (Pen shadowPen = new Pen(Color.FromArgb(40, 0, 0, 0)))
            using (Pen borderPen = new Pen(Color.FromArgb(123, 114, 108)))
            using (Pen thumbnailBorderPen = new Pen(Color.FromArgb(183, 190, 194)))
            using (Brush infoBrush = new SolidBrush(Color.FromArgb(230, 240, 245)))
            using (Brush stemBrush = new SolidBrush(Color.FromArgb(120, 230, 240, 245)))
            using (Font boldFont = new Font(control.Control.Font, FontStyle.Bold))
            {
                foreach (InfoBoxDrawInfo info in drawInfo)
                {
                    // Draw the shadow
                    drawContext.Graphics.DrawLines(shadowPen, GetShadowPoints(info.InfoRectangle));
                    // The finally block restores the smoothing mode even if filling the stem
                    // throws.
                    try
                    {
                        // Smooth the edges of the inverted triangle between the information box and the tip of the stem
                        drawContext.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                        // Draw the stem transparently
                        drawContext.Graphics.FillPolygon(stemBrush, GetStemPoints(info.InfoRectangle));
                    }
                    finally
                    {
                        // Put the smoothing back to whatever it was
                        drawContext.Graphics.SmoothingMode = originalMode;
                    }

                    // Draw the information box body
                    drawContext.Graphics.FillRectangle(infoBrush, info.InfoRectangle.Left + 1, info.InfoRectangle.Top + 1, info.InfoRectangle.Width - 2, info.InfoRectangle.Height - 2);
                    // Draw the information box border
                    drawContext.Graphics.DrawPolygon(borderPen, GetBorderPoints(info.InfoRectangle));

                    // Draw the information box contents
                    Point contentLocation = new Point(info.InfoRectangle.Left + InfoBoxPaddingTopLeft.Width, info.InfoRectangle.Top + InfoBoxPaddingTopLeft.Height);
                    // A caption takes 2 px of top offset, one line, a separator line drawn from 2
                    // px inside the left to 7 px before the right edge, and a 3 px gap before the
                    // text.
                    if (info.InfoBox.Caption.Length > 0)
                    {
                        contentLocation.Y += 2;
                        drawContext.Graphics.DrawString(info.InfoBox.Caption, boldFont, Brushes.Black, contentLocation);
                        contentLocation.Y += infoLineHeight;
                        drawContext.Graphics.DrawLine(borderPen, contentLocation.X + 2, contentLocation.Y, info.InfoRectangle.Right - 7, contentLocation.Y);
                        contentLocation.Y += 3;
                    }
                    foreach (string line in info.InfoBox.Text)
                    {
                        // Empty lines are skipped here and in CalculateRectangle, so they take no
                        // height.
                        if (line.Length > 0)
                        {
                            drawContext.Graphics.DrawString(line, control.Control.Font, Brushes.Black, contentLocation);
                            contentLocation.Y += infoLineHeight;
                        }
                    }
                    if (info.InfoBox.ImageUrl.Length > 0)
                    {
                        Image image = imageCache.GetImage(info.InfoBox.ImageUrl);
                        // When the cache has no image yet the camera icon stands in, and the flag
                        // suppresses the thumbnail border.
                        bool downloaded = true;
                        if (image == null)
                        {
                            image = CommonResources.Images.Camera32;
                            downloaded = false;
                        }
                        if (image != null && image.Width > 0)
                        {
                            contentLocation.Y += 4;
                            Size thumbnailSize = InfoBoxImageThumbnailSize(image);
                            // Centres the thumbnail: with the box left at 100 (content X 102), a
                            // box width of 107 and a thumbnail width of 90, thumbLeft is 102 + 8 -
                            // 1 = 109.
                            int thumbLeft = contentLocation.X + (info.InfoRectangle.Width - thumbnailSize.Width) / 2 - 1;
                            drawContext.Graphics.DrawImage(image, thumbLeft, contentLocation.Y, thumbnailSize.Width, thumbnailSize.Height);
                            if (downloaded)
                            {
                                // Only downloaded images get bottom and right edge lines.
                                drawContext.Graphics.DrawLine(thumbnailBorderPen, thumbLeft, contentLocation.Y + thumbnailSize.Height, thumbLeft + thumbnailSize.Width, contentLocation.Y + thumbnailSize.Height);
                                drawContext.Graphics.DrawLine(thumbnailBorderPen, thumbLeft + thumbnailSize.Width, contentLocation.Y, thumbLeft + thumbnailSize.Width, contentLocation.Y + thumbnailSize.Height);
                            }
                        }
                    }
                }
            }
        }

        public void Add(ICollection<IMapOverlay> overlays)
        {
            foreach (IMapOverlay overlay in overlays)
            {
                Add(overlay);
            }
        }

        public void Remove(ICollection<IMapOverlay> overlays)
        {
            foreach (IMapOverlay overlay in overlays)
            {
                Remove(overlay);
            }
        }

        /// <summary>
        /// Each box's old area is invalidated while the cached layout still contains it, and only
        /// then is the list emptied; the result reports whether any box was present.
        /// </summary>
        public bool Clear()
        {
            bool changed = (infoBoxes.Count > 0);
            foreach (MapInfoBox infoBox in infoBoxes)
            {
                InvalidateInfoBoxRect(infoBox);
                RemoveEventHandlers(infoBox);
            }
            infoBoxes.Clear();
            // The new wrapper references the same, now empty, list.
            infoBoxesDrawInfo = new CachedInfoBoxesDrawInfo(control.Control, imageCache, infoBoxes);
            return changed;
        }

        /// <summary>
        /// Always returns null, so no info box is ever reported as hit.
        /// </summary>
        public IMapOverlay HitTest(Point ptClient)
        {
            return null;
        }

        #region IDisposable Members

        /// <summary>
        /// Clear runs first so every box's handlers are detached before the image cache is
        /// disposed.
        /// </summary>
        public void Dispose()
        {
            Clear();
            imageCache.Dispose();
        }

        #endregion
        #endregion

        #region Private
        /// <summary>
        /// Overlays that are not MapInfoBox, and boxes already in the list, are ignored and return
        /// false.
        /// </summary>
        private bool Add(IMapOverlay overlay)
        {
            if (overlay is MapInfoBox)
            {
                MapInfoBox infoBox = ((MapInfoBox)overlay);
                if (!infoBoxes.Contains(infoBox))
                {
                    infoBoxes.Add(infoBox);

                    EventHandler visibleHandler = delegate(Object sender, EventArgs e) { InvalidateInfoBoxRect(infoBox); };
                    infoBox.VisibleChanged += visibleHandler;
                    visibleChangeHandlers.Add(infoBox, visibleHandler);

                    // The order matters: the old area is invalidated from the old cache, the cache
                    // is rebuilt, and then the new area is invalidated, so a moved or resized box
                    // is repainted at both places.
                    EventHandler boundsChangedHandler = delegate(Object sender, EventArgs e)
                    {
                        InvalidateInfoBoxRect(infoBox);
                        infoBoxesDrawInfo = new CachedInfoBoxesDrawInfo(control.Control, imageCache, infoBoxes);
                        InvalidateInfoBoxRect(infoBox);
                    };
                    infoBox.LocationChanged += boundsChangedHandler;
                    infoBox.ContentChanged += boundsChangedHandler;
                    boundsChangeHandlers.Add(infoBox, boundsChangedHandler);

                    // The cache is rebuilt before invalidating, because the new box's rectangle is
                    // found only in a layout that includes it.
                    infoBoxesDrawInfo = new CachedInfoBoxesDrawInfo(control.Control, imageCache, infoBoxes);
                    InvalidateInfoBoxRect(infoBox);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Invalidates before removing and rebuilding, since afterwards the box's rectangle can no
        /// longer be found; returns false for other overlay types or boxes not present.
        /// </summary>
        private bool Remove(IMapOverlay overlay)
        {
            if (overlay is MapInfoBox)
            {
                MapInfoBox infoBox = (MapInfoBox)overlay;
                if (infoBoxes.Contains(infoBox))
                {
                    InvalidateInfoBoxRect(infoBox);
                    RemoveEventHandlers(infoBox);
                    infoBoxes.Remove(infoBox);
                    infoBoxesDrawInfo = new CachedInfoBoxesDrawInfo(control.Control, imageCache, infoBoxes);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Builds a fresh list with a new GPSLocation copy of each box's coordinates, in list
        /// order.
        /// </summary>
        private IList<IGPSLocation> MarkerGpsLocations
        {
            get
            {
                IList<IGPSLocation> list = new List<IGPSLocation>();
                foreach (MapInfoBox infoBox in infoBoxes)
                {
                    list.Add(new GPSLocation(infoBox.Location.LatitudeDegrees, infoBox.Location.LongitudeDegrees));
                }
                return list;
            }
        }

        /// <summary>
        /// Pairs a box with its anchor point and the box rectangle, and derives Rectangle, the full
        /// area covering body, shadow and stem that is used for invalidation and clipping tests.
        /// </summary>
        private class InfoBoxDrawInfo
        {
            /// <summary>
            /// Screen Y grows downward, so ascending anchor Y orders boxes from north to south;
            /// SouthToNorthComparer reverses the comparison.
            /// </summary>
            public class NorthToSouthComparer : IComparer<InfoBoxDrawInfo>
            {
                #region IComparer<InfoBoxDrawInfo> Members
                public int Compare(InfoBoxDrawInfo x, InfoBoxDrawInfo y)
                {
                    return x.Location.Y.CompareTo(y.Location.Y);
                }
                #endregion
            }

            public class SouthToNorthComparer : IComparer<InfoBoxDrawInfo>
            {
                #region IComparer<InfoBoxDrawInfo> Members
                public int Compare(InfoBoxDrawInfo x, InfoBoxDrawInfo y)
                {
                    return y.Location.Y.CompareTo(x.Location.Y);
                }
                #endregion
            }

            private MapInfoBox infoBox;
            private Point location; // in client coordinates
            private Rectangle infoRectangle;
            private Rectangle rectangle;

            public InfoBoxDrawInfo(MapInfoBox infoBox, Point location, Rectangle infoRectangle)
            {
                this.infoBox = infoBox;
                this.location = location;
                this.infoRectangle = infoRectangle;
                // Width + 1 covers the shadow drawn at the rectangle's right edge, and the height
                // runs down to 6 px below the anchor. With StemOffset the box bottom is anchor Y -
                // 10, the stem tip is at bottom + 15 = anchor Y + 5, so the area ends just past
                // the tip.
                this.rectangle = new Rectangle(infoRectangle.Location, new Size(infoRectangle.Width + 1, location.Y + 6 - infoRectangle.Top));
            }

            public MapInfoBox InfoBox
            {
                get { return infoBox; }
            }

            public Point Location
            {
                get { return location; }
            }

            public Rectangle InfoRectangle
            {
                get { return infoRectangle; }
                // Recomputes Rectangle with the same rule, so both stay consistent when a box is
                // resized after an image download.
                set
                {
                    infoRectangle = value;
                    this.rectangle = new Rectangle(infoRectangle.Location, new Size(infoRectangle.Width + 1, location.Y + 6 - infoRectangle.Top));
                }
            }

            public Rectangle Rectangle
            {
                get { return rectangle; }
            }
        }
        #endregion

        // Calculate the drawn size of an image thumbnail, limiting its width to 90 pixels
        private static Size InfoBoxImageThumbnailSize(Image image)
        {
            int width = image.Width;
            int height = image.Height;
            if (width > 90)
            {
                width = 90;
                height = (int)((double)90 * image.Height / image.Width);
            }
            return new Size(width, height);
        }

        /// <summary>
        /// Places the box's left edge 20 px left of the anchor and its bottom 10 px above it, which
        /// puts the stem tip across anchor X - 3 to X + 3.
        /// </summary>
        private static Point StemOffset = new Point(-20, -10);
        private static Size InfoBoxPaddingTopLeft = new Size(2, 1);
        private static Size InfoBoxPaddingBottomRight = new Size(15, 3);

        /// <summary>
        /// Holds a reference to the layer's box list and the latest layout, handing back that same
        /// layout object until the view changes.
        /// </summary>
        private class CachedInfoBoxesDrawInfo
        {
            private Control control;
            private HttpImageCache imageCache;
            private IList<MapInfoBox> infoBoxes;
            private InfoBoxesDrawInfo infoBoxesDrawInfo;

            public CachedInfoBoxesDrawInfo(Control control, HttpImageCache imageCache, IList<MapInfoBox> infoBoxes)
            {
                this.control = control;
                this.imageCache = imageCache;
                this.infoBoxes = infoBoxes;
                ClearCachedInfo();
            }

            public void ClearCachedInfo()
            {
                // Clear the draw info
                infoBoxesDrawInfo = new InfoBoxesDrawInfo(control, imageCache, Size.Empty, null, new GPSLocation(0, 0), 0, new MapInfoBox[0]);
            }

            /// <summary>
            /// The projection is compared by reference, so a different projection object forces a
            /// rebuild even if it maps the same way; the center is compared by its degree values.
            /// </summary>
            public InfoBoxesDrawInfo GetDrawInfo(Size mapSize, IMapProjection projection, IGPSLocation center, double zoom)
            {
                // Determine if there were any changes that require re-calculation
                if (infoBoxesDrawInfo.MapSize != mapSize
                    || !Object.ReferenceEquals(infoBoxesDrawInfo.MapProjection, projection)
                    || infoBoxesDrawInfo.Center.LatitudeDegrees != center.LatitudeDegrees
                    || infoBoxesDrawInfo.Center.LongitudeDegrees != center.LongitudeDegrees
                    || infoBoxesDrawInfo.Zoom != zoom)
                {
                    infoBoxesDrawInfo = new InfoBoxesDrawInfo(control, imageCache, mapSize, projection, center, zoom, infoBoxes);
                }
                return infoBoxesDrawInfo;
            }
        }

        private class InfoBoxesDrawInfo
        {
            private Control control;
            private HttpImageCache imageCache;
            private Size mapSize;
            private IMapProjection projection;
            private IGPSLocation center;
            private double zoom;
            private IList<MapInfoBox> infoBoxes;
            private List<InfoBoxDrawInfo> drawInfo;

            public InfoBoxesDrawInfo(Control control, HttpImageCache imageCache, Size mapSize, IMapProjection projection, IGPSLocation center, double zoom, IList<MapInfoBox> infoBoxes)
            {
                // A null list is treated as empty.
                if (infoBoxes == null) infoBoxes = new List<MapInfoBox>();
                
                this.control = control;
                this.imageCache = imageCache;
                this.mapSize = mapSize;
                this.projection = projection;
                this.center = center;
                this.zoom = zoom;
                this.infoBoxes = infoBoxes;
            }

            public Size MapSize
            {
                get { return mapSize; }
            }

            public IMapProjection MapProjection
            {
                get { return projection; }
            }

            public IGPSLocation Center
            {
                get { return center; }
            }

            public double Zoom
            {
                get { return zoom; }
            }

            // The rectangles are calculated on first use, since they can't be done up front at draw time
            public List<InfoBoxDrawInfo> DrawInfo
            {
                get
                {
                    // Measuring text needs a Graphics from the control, so the layout is built on
                    // first access and then reused for the life of this instance.
                    if (drawInfo == null)
                    {
                        drawInfo = new List<InfoBoxDrawInfo>();
                        if (infoBoxes.Count == 0) return drawInfo;
                        // Calculate the center of the map in client coordinates
                        Point mapCenterInClient = new Point(mapSize.Width / 2, mapSize.Height / 2);

                        using (Graphics graphics = control.CreateGraphics())
                        using (Font boldFont = new Font(control.Font, FontStyle.Bold))
                        {
                            foreach (MapInfoBox infoBox in infoBoxes)
                            {
                                // Calculate the map pixel location of each information box
                                Point location = projection.GPSToPixel(center, zoom, infoBox.Location);
                                // The projection's pixel result is shifted by half the map size:
                                // on an 800 × 600 map, a result of (-100, 50) becomes client point
                                // (300, 350).
                                location.Offset(mapCenterInClient.X, mapCenterInClient.Y);

                                // Calculate the area that the information box will use in map pixel coordinates
                                Rectangle infoRectangle = CalculateRectangle(infoBox, location, graphics, control.Font, boldFont);

                                // Build the draw info
                                drawInfo.Add(new InfoBoxDrawInfo(infoBox, location, infoRectangle));
                            }
                        }
                    }
                    return drawInfo;
                }
            }

            /// <summary>
            /// Starts from 4 px of vertical padding and a minimum content width of 30, then adds
            /// caption and text lines and the thumbnail, finally adding 17 px of horizontal
            /// padding. With a 12 px font (13 px lines), a caption and two lines give a height of 4
            /// + 17 + 26 = 47, and a box at anchor (300, 350) spans from (280, 293) with size 47 ×
            /// 47 if nothing is wider than 30 px.
            /// </summary>
            public Rectangle CalculateRectangle(MapInfoBox infoBox, Point location, Graphics graphics, Font font, Font boldFont)
            {
                int infoLineHeight = font.Height + 1;
                int height = InfoBoxPaddingTopLeft.Height + InfoBoxPaddingBottomRight.Height;
                int width = 30;
                if (infoBox.Caption.Length > 0)
                {
                    SizeF captionSize = graphics.MeasureString(infoBox.Caption, boldFont);
                    int stringWidth = (int)captionSize.Width;
                    width = Math.Max(width, stringWidth);
                    height += infoLineHeight + 4;
                }
                foreach (string line in infoBox.Text)
                {
                    if (line.Length > 0)
                    {
                        int stringWidth = (int)graphics.MeasureString(line, font).Width;
                        width = Math.Max(width, stringWidth);
                        height += infoLineHeight;
                    }
                }
                if (infoBox.ImageUrl.Length > 0)
                {
                    // Until the image is cached the camera icon is measured instead, which is why
                    // the rectangle is recomputed once the download completes.
                    Image image = imageCache.GetImage(infoBox.ImageUrl);
                    if (image == null)
                    {
                        image = CommonResources.Images.Camera32;
                    }
                    if (image != null && image.Width > 0)
                    {
                        Size thumbnailSize = InfoBoxImageThumbnailSize(image);
                        // The 9 px and 11 px margins leave room around the thumbnail and its
                        // border lines.
                        width = Math.Max(width, thumbnailSize.Width + 9);
                        height += thumbnailSize.Height + 11;
                    }
                }
                width += InfoBoxPaddingTopLeft.Width + InfoBoxPaddingBottomRight.Width;

                Rectangle rect = new Rectangle(location, new Size(width, height));
                rect.Offset(StemOffset.X, StemOffset.Y - rect.Height);
                return rect;
            }
        }

        /// <summary>
        /// Only boxes that are visible within the client area and use the downloaded URL are
        /// updated. Their InfoBoxDrawInfo objects are the ones held by the cached layout, so
        /// setting InfoRectangle changes the cache in place; each box is invalidated at its old and
        /// new size.
        /// </summary>
        private void InvalidateImagesWithUrl(IMapControl control, string url)
        {
            // Find all info boxes that have matching URLs
            List<InfoBoxDrawInfo> drawInfo = GetVisibleDrawInfo(control.Control.ClientRectangle, infoBoxes);
            IList<InfoBoxDrawInfo> downloads = new List<InfoBoxDrawInfo>();
            foreach (InfoBoxDrawInfo info in drawInfo)
            {
                if (info.InfoBox.ImageUrl == url)
                {
                    downloads.Add(info);
                }
            }

            if (downloads.Count > 0)
            {
                // Calculate the center of the map in client coordinates
                Point mapCenterInClient = new Point(control.Control.Width / 2, control.Control.Height / 2);

                // Recalculate their rectangle now that we have their size, so we can draw the thumbnails when required
                InfoBoxesDrawInfo drawing = infoBoxesDrawInfo.GetDrawInfo(control.Control.Size, control.MapProjection, control.Center, control.Zoom);
                using (Graphics graphics = control.Control.CreateGraphics())
                using (Font boldFont = new Font(control.Control.Font, FontStyle.Bold))
                {
                    foreach (InfoBoxDrawInfo info in downloads)
                    {
                        control.Control.Invalidate(info.Rectangle);
                        // Calculate the map pixel location of each information box
                        Point location = control.MapProjection.GPSToPixel(control.Center, control.Zoom, info.InfoBox.Location);
                        location.Offset(mapCenterInClient.X, mapCenterInClient.Y);

                        // Calculate the area that the information box will use in map pixel coordinates
                        info.InfoRectangle = drawing.CalculateRectangle(info.InfoBox, location, graphics, control.Control.Font, boldFont);
                        control.Control.Invalidate(info.Rectangle);
                    }
                }
            }
        }

        /// <summary>
        /// An empty rectangle means the box is not in the current layout, so nothing is
        /// invalidated.
        /// </summary>
        private void InvalidateInfoBoxRect(MapInfoBox infoBox)
        {
            Rectangle bounds = GetPixelRect(infoBox);
            if (!bounds.IsEmpty)
            {
                control.Control.Invalidate(bounds);
            }
        }

        /// <summary>
        /// Scans the cached layout linearly; Rectangle.Empty comes back when the box is absent, and
        /// with duplicates the last match would win.
        /// </summary>
        private Rectangle GetPixelRect(MapInfoBox infoBox)
        {
            // try to retrieve it from cached data
            Rectangle value = Rectangle.Empty;
            // Get draw info from the chcaed info boxes draw info
            List<InfoBoxDrawInfo> drawInfo = infoBoxesDrawInfo.GetDrawInfo(control.Control.Size, control.MapProjection, control.Center, control.Zoom).DrawInfo;
            foreach (InfoBoxDrawInfo info in drawInfo)
            {
                if (info.InfoBox == infoBox)
                {
                    value = info.Rectangle;
                }
            }
            return value;
        }

        /// <summary>
        /// The same bounds delegate was attached to both LocationChanged and ContentChanged, so it
        /// is detached from both.
        /// </summary>
        private void RemoveEventHandlers(MapInfoBox infoBox)
        {
            if (visibleChangeHandlers.ContainsKey(infoBox))
            {
                infoBox.VisibleChanged -= visibleChangeHandlers[infoBox];
                visibleChangeHandlers.Remove(infoBox);
            }
            if (boundsChangeHandlers.ContainsKey(infoBox))
            {
                infoBox.LocationChanged -= boundsChangeHandlers[infoBox];
                infoBox.ContentChanged -= boundsChangeHandlers[infoBox];
                boundsChangeHandlers.Remove(infoBox);
            }
        }

        /// <summary>
        /// A box qualifies only when it is visible and its full area, including stem and shadow,
        /// touches the clip rectangle.
        /// </summary>
        private List<InfoBoxDrawInfo> GetVisibleDrawInfo(Rectangle clipRect, IList<MapInfoBox> markers)
        {
            // Get draw info from the cached info boxes draw info
            List<InfoBoxDrawInfo> drawInfo = infoBoxesDrawInfo.GetDrawInfo(control.Control.Size, control.MapProjection, control.Center, control.Zoom).DrawInfo;

            List<InfoBoxDrawInfo> visibleInfoBoxes = new List<InfoBoxDrawInfo>();
            foreach (InfoBoxDrawInfo info in drawInfo)
            {
                // Skip if it's not visible or if it's totally outside the visible rectangle
                if (info.InfoBox.Visible && clipRect.IntersectsWith(info.Rectangle))
                {
                    visibleInfoBoxes.Add(info);
                }
            }

            return visibleInfoBoxes;
        }

        /// <summary>
        /// An open polyline down the right edge and along the bottom with 3 px bevelled corners,
        /// lying one pixel outside the border polygon.
        /// </summary>
        private Point[] GetShadowPoints(Rectangle rect)
        {
            return new Point[] {
                new Point(rect.Right, rect.Top + 3),
                new Point(rect.Right, rect.Bottom - 3),
                new Point(rect.Right - 3, rect.Bottom),
                new Point(rect.Left + 3, rect.Bottom)
            };
        }

        /// <summary>
        /// A trapezoid under the box, 26 px wide at its top (left + 7 to left + 33) narrowing to 6
        /// px (left + 17 to left + 23) at 14 px below.
        /// </summary>
        private Point[] GetStemPoints(Rectangle rect)
        {
            Point[] points = new Point[4];
            points[0] = new Point(rect.Left + 7, rect.Bottom + 1);
            points[1] = new Point(points[0].X + 26, points[0].Y);
            points[2] = new Point(points[0].X + 16, points[0].Y + 14);
            points[3] = new Point(points[0].X + 10, points[0].Y + 14);
            return points;
        }

        /// <summary>
        /// An octagon inset to the rectangle's last pixel row and column, with 2 px diagonal corner
        /// cuts, matching the body filled 1 px inside.
        /// </summary>
        private Point[] GetBorderPoints(Rectangle rect)
        {
            return new Point[] {
                new Point(rect.Left + 2, rect.Top),
                new Point(rect.Right - 3, rect.Top),
                new Point(rect.Right - 1, rect.Top + 2),
                new Point(rect.Right - 1, rect.Bottom - 3),
                new Point(rect.Right - 3, rect.Bottom - 1),
                new Point(rect.Left + 2, rect.Bottom - 1),
                new Point(rect.Left, rect.Bottom - 3),
                new Point(rect.Left, rect.Top + 2)
            };
        }
    }
}
