using System;
using System.Drawing;
using System.Windows.Forms;

using DravoVanSoftware.Common.Visuals.Mapping;

namespace DravoVanSoftware.SportTracks.UI.Controls.Mapping
{
    /// <summary>
    /// Pans the map by the mouse movement between calls, starting from the position recorded in
    /// StartDragging. It also holds the hover and drag cursors.
    /// </summary>
    internal class MousePanDragHandler
    {
        IMapControl mapControl;

        private bool canDrag = true;
        public bool CanDrag
        {
            get { return canDrag; }
            set { canDrag = value; }
        }

        // Dragging cursor when hovering, but not dragging
        MapCursor draggableCursor = MapCursor.DefaultDraggableCursor;
        public MapCursor DraggableCursor
        {
            get { return draggableCursor; }
            set
            {
                // Cursors are compared by Css, so assigning an equal cursor keeps the current
                // proxy and its loaded cursor.
                if (draggableCursor.Css != value.Css)
                {
                    draggableCursorProxy.Dispose();
                    draggableCursor = value;
                    draggableCursorProxy = new MapCursorProxy(draggableCursor);
                    // Reading Cursor starts the background load now, so the cursor is ready before
                    // the drag begins.
                    Cursor tempCursor = draggableCursorProxy.Cursor;
                }
            }
        }
        MapCursorProxy draggableCursorProxy;
        public MapCursorProxy DraggableCursorProxy
        {
            get { return draggableCursorProxy; }
        }

        // Dragging cursor when dragging
        MapCursor draggingCursor = MapCursor.DefaultDraggingCursor;
        public MapCursor DraggingCursor
        {
            get { return draggingCursor; }
            set
            {
                if (draggingCursor.Css != value.Css)
                {
                    draggingCursorProxy.Dispose();
                    draggingCursor = value;
                    draggingCursorProxy = new MapCursorProxy(draggingCursor);
                    Cursor tempCursor = draggingCursorProxy.Cursor;
                }
            }
        }
        MapCursorProxy draggingCursorProxy;
        public MapCursorProxy DraggingCursorProxy
        {
            get { return draggingCursorProxy; }
        }

        internal class MouseDragInfo
        {
            public Point Last = new Point(0, 0);
            public bool HasMoved = false;

            public MouseDragInfo(Point pt)
            {
                this.Last.X = pt.X;
                this.Last.Y = pt.Y;
            }
        }
        private MouseDragInfo panDragInfo;

        public MousePanDragHandler(IMapControl mapControl)
        {
            this.mapControl = mapControl;
            draggableCursorProxy = new MapCursorProxy(draggableCursor);
            // Hack to attempt to remove the "gap" that we see on the top part of map on mouse drag on the first display(?)
            // Something to do with the cursor being loaded when the dragging first starts!
            Cursor tempCursor = draggableCursorProxy.Cursor;
            draggingCursorProxy = new MapCursorProxy(draggingCursor);
            tempCursor = draggingCursorProxy.Cursor;
        }

        /// <summary>
        /// True between StartDragging and EndDragging. StartDragging does nothing while CanDrag is
        /// false.
        /// </summary>
        public bool IsDragging
        {
            get { return this.panDragInfo != null; }
        }

        // Return true if the mouse has dragged a non-zero distanced
        public bool HasMoved
        {
            get { return this.panDragInfo != null && this.panDragInfo.HasMoved; }
        }

        public void StartDragging()
        {
            if (this.canDrag)
            {
                this.panDragInfo = new MouseDragInfo(System.Windows.Forms.Control.MousePosition);
            }
        }

        public bool HandleDragging()
        {
            if (this.panDragInfo == null)
            {
                return false;
            }

            try
            {
              System.Drawing.Point pt = System.Windows.Forms.Control.MousePosition;
              // The movement must exceed 2 pixels on either axis before the first pan, so a plain
              // click does not shift the map. Once panning starts, every movement counts.
              if (this.panDragInfo.HasMoved
                  || Math.Abs(this.panDragInfo.Last.X - pt.X) > 2
                  || Math.Abs(this.panDragInfo.Last.Y - pt.Y) > 2)
              {
                  Point offset = new Point(pt.X - this.panDragInfo.Last.X, pt.Y - this.panDragInfo.Last.Y);
                  float oldLat = mapControl.Center.LatitudeDegrees;
                  float oldLong = mapControl.Center.LongitudeDegrees;

                  DravoVanSoftware.Common.Data.GPS.IGPSLocation newLoc = MapUtils.CalculateOffsetLocation(mapControl.MapProjection, mapControl.Zoom, mapControl.Center, offset);

                  if (oldLat == newLoc.LatitudeDegrees && oldLong == newLoc.LongitudeDegrees)
                  {
                      // Location has not moved - can safely return false to abort bouncing 
                      // dragging message (i.e. message drawn while calculating using a stand-in tile when moving 
                      // the mouse around very slowly.
                      return false;
                  }

                  // Do the move - the event will be send from the MapControl telling us which point we have moved to
                  // (by our registering for onCenterChanged)
                  mapControl.PanBy(offset);

                  // Store the current location on the panDragInfo structure so the next drag is calculated relative to this
                  this.panDragInfo.Last.X = pt.X;
                  this.panDragInfo.Last.Y = pt.Y;

                  // Set the flag to tell us that we should record the zoom level and centre point on finishing
                  if (!this.panDragInfo.HasMoved)
                  {
                      this.panDragInfo.HasMoved = true;
                  }
              }
            }
            catch // For catching a weird .Net error where the point that MousePosition returns isn't a valid int!
            {
            }
			
            // Returns true while a drag is under way, including when the first 2 pixels of
            // movement are being ignored.
            return true;
        }

        public void EndDragging()
        {
            this.panDragInfo = null;
        }

        public class MapCursorProxy
        {
            // Support for loading cursor URLs on demand now. Also lets us reference remote
            // cursors.
            [System.Runtime.InteropServices.DllImport("user32.dll")]
            private static extern IntPtr LoadCursorFromFile(string fileName);

            MapCursor mapCursor;

            Object cursorLock = new Object();

            // If we're creating one of our own, we need to dispose it later.
            bool disposeCursor;
            Cursor cursor;
            public MapCursorProxy(MapCursor mapCursor)
            {
                this.mapCursor = mapCursor;
            }

            public void Dispose()
            {
                lock (cursorLock)
                {
                    if (disposeCursor && cursor != null)
                    {
                        disposeCursor = false;
                        cursor.Dispose();
                        cursor = null;
                    }
                }
            }

            public Cursor Cursor
            {
                get
                {
                    if (mapCursor.StandardCursor != null)
                    {
                        return mapCursor.StandardCursor;
                    }
                    // disposeCursor is set only after a loaded cursor has been stored, so this is
                    // the path taken once loading has finished.
                    if (disposeCursor)
                    {
                        // If we've already loaded the cursor, return it.
                        return cursor;
                    }
                    lock (cursorLock)
                    {
                        // This guard queues a load only once. While the load runs, cursor holds
                        // AppStarting and is not null, and a failed load leaves it that way.
                        if (cursor == null)
                        {
                            // If we haven't got a cursor yet, give the user some feedback 
                            // and set things in motion so they can use it next time

                            cursor = Cursors.AppStarting;
                            // Schedule the load of the cursor to occur shortly/whenever the thread pool
                            // gets around to it.

                            System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(LoadCursor));
                        }
                    }
                    return cursor;
                }
            }

            private void LoadCursor(object state)
            {
                String url = mapCursor.CursorUrl;
                // An empty URL is left alone, so the AppStarting cursor stays in place.
                if (url.Length == 0)
                {
                    return;
                }
                if (url.StartsWith("file://"))
                {
                    System.Uri uri = new System.Uri(url);
                    url = uri.LocalPath;
                    IntPtr handle = LoadCursorFromFile(url);
                    if (handle == IntPtr.Zero)
                    {
                        return;
                    }
                    lock (cursorLock)
                    {
                        this.cursor = new System.Windows.Forms.Cursor(handle);
                        disposeCursor = true;
                    }
                    return;
                }
                System.IO.MemoryStream cursorStream = null;
                try
                {
                    bool LoadOK = true;
                    // Get the cursor out of the web
                    System.IO.Stream inputStream = null;
                    try
                    {
                        System.Net.HttpWebRequest request = DravoVanSoftware.SportTracks.MapServer.Google.Util.ConnectionUtils.CreateHttpWebRequest(
                             DravoVanSoftware.SportTracks.Mapping.Google.Plugin.Instance.Application.SystemPreferences.InternetSettings,
                             url, 30); // Timeout after 30 seconds of no response from the server!
                        inputStream = request.GetResponse().GetResponseStream();

                        // String in a memory stream. We need to do this so we can know the initial
                        // size of the cursor file.
                        cursorStream = new System.IO.MemoryStream();
                        byte[] bytes = new byte[256];
                        int read = inputStream.Read(bytes, 0, bytes.Length);
                        DateTime StartTime = DateTime.Now;
                        while (read > 0 && LoadOK != false)
                        {
                            cursorStream.Write(bytes, 0, read);
                            read = inputStream.Read(bytes, 0, bytes.Length);

                            // Check the timeout value. If we're still attempting to download after the second
                            // timeout, just give up and try again next time.
                            TimeSpan timeSpan = (DateTime.Now - StartTime);
                            // This is a whole-download limit of 30 seconds, separate from the
                            // 30-second request timeout. Once it passes, the data is dropped and
                            // the cursor is not replaced.
                            if ((timeSpan.TotalSeconds) > 30)
                            {
                                LoadOK = false;
                            }
                        }
                    }
                    finally
                    {
                        if (inputStream != null)
                        {
                            inputStream.Close();
                        }
                    }

                    if (LoadOK && cursorStream != null)
                    {
                        cursorStream.Position = 0;
                        lock (cursorLock)
                        {
                            this.cursor = new System.Windows.Forms.Cursor(cursorStream);
                            disposeCursor = true;
                        }
                    }
                }
                catch
                {
                    // Ignore any exceptions when downloading these. If the server/network happens
                    // to be offline, we get a .NET timeout otherwise! Trapping the exception means
                    // that we just display the spinner and carry on!
                }
                finally
                {
                    if (cursorStream != null)
                    {
                        cursorStream.Close();
                    }
                }
            }
        }
    }
}
