/*
 * Hosts a Google Maps web page in an embedded WebBrowser and exposes it as an IMapControl. Most
 * property sets and calls become calls to named functions in the page's script, and the page
 * reports map and mouse events back through the public On... methods. Until the page calls
 * OnMapLoad, settings are only stored in fields and script calls are skipped; OnMapLoad then
 * pushes the stored state to the new map. Overlays are held as script-object managers keyed by
 * overlay, and their script objects are created or removed lazily: adding or removing only
 * invalidates the control, and the Paint handler or a move or zoom callback runs a refresh pass
 * whose context batches removals and fast-marker clusters into single script calls. Control zoom
 * runs opposite to Google zoom, converted as 19 minus the control zoom.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using DravoVanSoftware.Common.Data;
using DravoVanSoftware.Common.Data.GPS;
using DravoVanSoftware.Common.Visuals.Fitness;
using DravoVanSoftware.Common.Visuals.Mapping;
using System.Web;
using System.Threading;

namespace DravoVanSoftware.SportTracks.Mapping.Google
{
   /// <summary>
   /// ComVisible(true) is what allows this instance to be assigned to
   /// WebBrowser.ObjectForScripting, so the page script can call its public methods such as
   /// OnMapLoad and OnOverlayClick.
   /// </summary>
   [ComVisible(true)]
   public class GoogleMapsMapControl : UserControl, DravoVanSoftware.Common.Visuals.Mapping.IMapControl
   {
      /// <summary>
      /// Largest control zoom and the pivot for converting zoom: Google zoom = 19 - control zoom,
      /// used by GMapZoomLevel and GoogleMapsProjection. Control zoom 19 is Google zoom 0, the
      /// widest view.
      /// </summary>
      private static int MAXIMUM_ZOOM = 19;
      
      #region Methods called via embedded JavaScript
      /// <summary>
      /// Names of functions defined in the loaded page's script. Each GMap2_ method passes one of
      /// these to InvokeScript, so a name here must match a function in the HTML page.
      /// </summary>
      private static string WebScript_setHelpText = "setHelpText";
      private static string WebScript_getCurrentMapType = "getCurrentMapType";
      private static string WebScript_setMapType = "setMapType";
      private static string WebScript_setShowGoogleMapsControls = "setShowGoogleMapsControls";
      private static string WebScript_setDraggingEnabled = "setDraggingEnabled";
      private static string WebScript_setDraggableCursor = "setDraggableCursor";
      private static string WebScript_setDraggingCursor = "setDraggingCursor";
      private static string WebScript_getCenter = "getCenter";
      private static string WebScript_setCenter = "setCenter";
      private static string WebScript_panTo = "panTo";
      private static string WebScript_panBy = "panBy";
      private static string WebScript_getZoom = "getZoom";
      private static string WebScript_setZoom = "setZoom";
      private static string WebScript_zoomIn = "zoomIn";
      private static string WebScript_zoomOut = "zoomOut";
      private static string WebScript_zoomInLocation = "zoomInLocation";
      private static string WebScript_zoomOutLocation = "zoomOutLocation";
      private static string WebScript_setCenterAndZoom = "setCenterAndZoom";
      private static string WebScript_addMarkerOverlay = "addMarkerOverlay";
      private static string WebScript_addPolygonOverlay = "addPolygonOverlay";
      private static string WebScript_addEncodedPolylineOverlay = "addEncodedPolylineOverlay";
      private static string WebScript_addPolylineOverlay = "addPolylineOverlay";
      private static string WebScript_addInfoBoxOverlay = "addInfoBoxOverlay";
      private static string WebScript_setFastMarkerClusters = "setFastMarkerClusters";
      private static string WebScript_setOverlayVisibility = "setOverlayVisibility";
      private static string WebScript_setMarkerLocation = "setMarkerLocation";
      private static string WebScript_setInfoBoxText = "setInfoBoxText";
      private static string WebScript_removeOverlays = "removeOverlays";
      private static string WebScript_clearOverlays = "clearOverlays";
      #endregion

      /// <summary>
      /// Backing field of IsBrowserReady; in this class it becomes true only in OnMapLoad and is
      /// cleared by RefreshMap and on disposal.
      /// </summary>
      private bool browserReady;
      private MapTypes mapType = MapTypes.Street;
      /// <summary>
      /// Last center and zoom this control believes in. Center and Zoom return them until the page
      /// is ready, and OnMapLoad re-applies them. The initial zoom of 2 is Google zoom 17.
      /// </summary>
      private IGPSLocation center = new GPSLocation(0f, 0f);
      private double zoom = 2;
      /// <summary>
      /// Each live overlay with its script-object manager; RemoveOverlays and ClearOverlays dispose
      /// the managers taken from here.
      /// </summary>
      private IDictionary<IMapOverlay, IMapOverlayScriptObjectManager> overlays =
         new Dictionary<IMapOverlay, IMapOverlayScriptObjectManager>();
      /// <summary>
      /// Managers already disposed by RemoveOverlays. They still get every refresh pass, and are
      /// dropped only by ClearOverlays.
      /// </summary>
      private IList<IMapOverlayScriptObjectManager> disposedOverlays = new List<IMapOverlayScriptObjectManager>();
      /// <summary>
      /// Reverse lookup from a script object handed back by the page to the manager that owns it,
      /// used by the OnOverlay... callbacks to route mouse events.
      /// </summary>
      private IDictionary<object, IMapOverlayScriptObjectManager> overlaysByScriptObject =
         new Dictionary<object, IMapOverlayScriptObjectManager>();
      /// <summary>
      /// Maps a UI culture name or two-letter language to the suffix inserted into the HTML page
      /// name; filled in the constructor.
      /// </summary>
      private IDictionary<string, string> localeCodes = new Dictionary<string, string>();
      /// <summary>
      /// While true, the next refresh pass sends the whole set of fast-marker clusters; set when a
      /// fast marker is added and on page load, cleared by the refresh context.
      /// </summary>
      private bool fastMarkersChanged;
      /// <summary>
      /// Buttons captured at an overlay mouse down, reused for the later overlay up, click and
      /// double-click events.
      /// </summary>
      private MouseButtons mouseDownButtons;
      /// <summary>
      /// Caches of the zoom and center last read from the script. NaN and null mean not cached, and
      /// each setter and each move or zoom callback resets them.
      /// </summary>
      private double gmapZoom = double.NaN;
      private IGPSLocation gmapCenter;
      /// <summary>
      /// Last dragging state sent to the script, so GMap2_SetDraggingEnabled can skip repeated
      /// calls.
      /// </summary>
      private bool gmapDraggingEnabled = true;
      private IContainer components;
      private WebBrowser browser;

      public GoogleMapsMapControl()
      {
         // Runs first because the lines below use the browser it creates.
         InitializeComponent();

         // Allow script access to browser control
         this.browser.ObjectForScripting = this;

         // On navigating to new content, make sure the proxy configuration is correct
         this.browser.Navigating += new WebBrowserNavigatingEventHandler(browser_Navigating);

         // Whenever the browser gets focus, focus is moved to the control three levels up this
         // control's parent chain.
         this.browser.GotFocus += delegate(object sender, EventArgs e)
         {
            this.Parent.Parent.Parent.Focus();
         };

         // GetInfoBoxDetails measures info box text with this font, and the caption with its bold
         // form.
         this.Font = new Font("Arial", 11.5f, GraphicsUnit.Pixel);

         // The ready flag is cleared before ClearOverlays, so the clear only disposes managers and
         // empties the maps and makes no script call.
         this.Disposed += delegate(object sender, EventArgs e)
         {
            IsBrowserReady = false;
            ClearOverlays();
         };

         // Paint drives overlay synchronisation: AddOverlays, RemoveOverlays and
         // FastMarkersChanged only invalidate, and the refresh pass that creates or removes script
         // objects runs here on the next paint.
         this.Paint += delegate(object sender, PaintEventArgs e)
         {
            if (this.IsBrowserReady)
            {
               RefreshMapOverlays();
            }
         };

         // Example: culture "fr-FR" misses on its full name, then matches "fr" and yields ".fr";
         // "zh-CN" matches on its full name.
         localeCodes.Add("ca", ".ca");
         localeCodes.Add("cs", ".cs");
         localeCodes.Add("da", ".da");
         localeCodes.Add("de", ".de");
         localeCodes.Add("en", ".en");
         localeCodes.Add("es", ".es");
         localeCodes.Add("fi", ".fi");
         localeCodes.Add("fr", ".fr");
         localeCodes.Add("it", ".it");
         localeCodes.Add("nl", ".nl");
         localeCodes.Add("no", ".no");
         localeCodes.Add("pl", ".pl");
         localeCodes.Add("pt", ".pt");
         localeCodes.Add("ru", ".ru");
         localeCodes.Add("sk", ".sk");
         localeCodes.Add("sv", ".sv");
         localeCodes.Add("zh-CN", ".zh-CN");

         // WebBrowser navigation is asynchronous; the map is usable only once the page script
         // calls OnMapLoad.
         NavigateToMapUrl(GetHtmlPageName());
      }

      #region IMapControl Members
      /// <summary>
      /// Write-only. The value is stored so OnMapLoad can reapply it and MinimumZoom can depend on
      /// it.
      /// </summary>
      public MapTypes MapType
      {
         set
         {
            mapType = value;
            GMap2_SetMapType(mapType);
         }
      }

      /// <summary>
      /// Always reports 0; DownloadStatusChanged is never raised in this class.
      /// </summary>
      public double DownloadStatus
      {
         get { return 0; }
      }

      private string helpText = "";
      public string HelpText
      {
         get
         {
            return helpText;
         }
         set
         {
            // Null is treated as empty, and text equal to the current value is not resent to the
            // script.
            if (value == null)
            {
               value = "";
            }
            if (this.helpText != value)
            {
               this.helpText = value;
               GMap2_SetHelpText(this.helpText);
            }
         }
      }

      private bool canDrag = true;
      public bool CanMouseDrag
      {
         get
         {
            return canDrag;
         }
         // The value is stored for OnMapLoad; GMap2_SetDraggingEnabled drops it when it equals the
         // state last sent.
         set
         {
            canDrag = value;
            GMap2_SetDraggingEnabled(canDrag);
         }
      }

      private MapCursor draggableCursor = MapCursor.DefaultDraggableCursor;
      public MapCursor DraggableCursor
      {
         get
         {
            return draggableCursor;
         }
         // Stored for OnMapLoad; only the cursor's Css string reaches the script.
         set
         {
            this.draggableCursor = value;
            GMap2_SetDraggableCursor(draggableCursor);
         }
      }

      private MapCursor draggingCursor = MapCursor.DefaultDraggingCursor;
      public MapCursor DraggingCursor
      {
         get
         {
            return draggingCursor;
         }
         set
         {
            this.draggingCursor = value;
            GMap2_SetDraggingCursor(draggingCursor);
         }
      }

      public System.Windows.Forms.Control Control
      {
         get { return this; }
      }

      /// <summary>
      /// Converts between pixels and coordinates at a control zoom; MapBounds, ComputeZoomToFit,
      /// PanBy and the mouse zoom all compute locally with it.
      /// </summary>
      private IMapProjection mapProjection = new GoogleMapsProjection();
      public virtual IMapProjection MapProjection
      {
         get { return this.mapProjection; }
      }

      public IGPSLocation Center
      {
         get
         {
            // Need to track what we think the location is after a navigation, but before
            // the map initialisation fully completes.
            if (!IsBrowserReady)
            {
               return center;
            }

            try
            {
               // The result is cached in gmapCenter until the next set or move callback, so
               // repeated reads cost one script call.
               return GMap2_GetCenter();
            }
            catch (Exception)
            {
               // GetCenter can cause an exception if the map is in the "pre-loaded" state but not fully
               // loaded.  In that case, we'll just swallow the exception.
               return this.center;
            }
         }
         set
         {
            // Overlays are refreshed first; the new center is then stored for use before the page
            // is ready and sent to the script, which also drops the cached center.
            RefreshMapOverlays();
            center = this.center = value;
            GMap2_SetCenter(value);
         }
      }

      public void PanTo(IGPSLocation location)
      {
         RefreshMapOverlays();
         center = this.center = location;
         GMap2_PanTo(location);
      }

      public void PanBy(Point pixels)
      {
         RefreshMapOverlays();
         // The new center is predicted locally from the pixel offset at the current zoom and
         // center, so the stored center stays right even when the script call is skipped.
         center = this.center = MapUtils.CalculateOffsetLocation(this.MapProjection, this.Zoom, this.Center, pixels);
         GMap2_PanBy(pixels);
      }

      public double Zoom
      {
         get
         {
            // Need to track what we think the zoom is after a navigation, but before
            // the map initialisation fully completes.
            if (!IsBrowserReady)
            {
               return zoom;
            }

            // The script's zoom is converted back with GMapZoomLevel, which is its own inverse:
            // Google 15 gives control 19 - 15 = 4.
            return GMap2_GetZoom();
         }
         set
         {
            RefreshMapOverlays();
            zoom = this.zoom = value;
            GMap2_SetZoom(value);
         }
      }

      public double MaximumZoom
      {
         get { return MAXIMUM_ZOOM; }
      }

      public void ZoomIn()
      {
         RefreshMapOverlays();
         // Lower control zoom means more detail, so zooming in subtracts one, clamped to
         // MinimumZoom..MaximumZoom. Example: a street map at -2 stays at -2; ZoomOut at 19 stays
         // at 19.
         zoom = this.zoom = Math.Min(this.MaximumZoom, Math.Max(this.MinimumZoom, this.zoom - 1));
         GMap2_ZoomIn();
      }

      public void ZoomOut()
      {
         RefreshMapOverlays();
         zoom = this.zoom = Math.Min(this.MaximumZoom, Math.Max(this.MinimumZoom, this.zoom + 1));
         GMap2_ZoomOut();
      }

      public void SetLocation(IGPSLocation center, double zoom)
      {
         RefreshMapOverlays();
         this.center = center;
         // Zoom is truncated toward zero, 5.75 to 5 and -1.5 to -1, so the stored zoom matches
         // what is sent.
         int zoomInt = (int) zoom;
         this.zoom = zoomInt;
         GMap2_SetLocation(center, zoomInt);
      }

      public IGPSBounds MapBounds
      {
         // Computed locally from the projection over the full control size, not asked of the
         // script.
         get { return MapUtils.GetBounds(this.MapProjection, this.Zoom, this.Center, this.Size); }
      }

      /// <summary>
      /// Scans from MinimumZoom, the closest view, one whole level at a time, and returns the first
      /// level whose view around the bounds' center, two pixels larger than the control in each
      /// dimension, contains both the north-west and south-east corners. If no level below 19 fits,
      /// 19, the widest view, is returned. Example: a street map tries -2, -1, 0 and so on.
      /// </summary>
      public double ComputeZoomToFit(IGPSBounds bounds)
      {
         IGPSLocation boundsCenter = bounds.Center;
         Size size = new Size(this.Width + 2, this.Height + 2);
         for (double zoomLevel = this.MinimumZoom; zoomLevel < this.MaximumZoom; zoomLevel++)
         {
            IGPSBounds zoomBounds = MapUtils.GetBounds(this.MapProjection, zoomLevel, boundsCenter, size);
            if (zoomBounds.Contains(bounds.NorthWest) && zoomBounds.Contains(bounds.SouthEast))
            {
               return zoomLevel;
            }
         }
         return this.MaximumZoom;
      }

      public void AddOverlay(IMapOverlay overlay)
      {
         IList<IMapOverlay> overlayList = new List<IMapOverlay>();
         overlayList.Add(overlay);
         // A one-item list lets the single and batch paths share AddOverlays.
         AddOverlays(overlayList);
      }

      /// <summary>
      /// Adds the overlays to this Google Maps control 
      /// </summary>
      /// <param name="overlays">the overlays</param>
      public void AddOverlays(ICollection<IMapOverlay> overlaysToAdd)
      {
         // An empty batch returns without invalidating.
         if (overlaysToAdd.Count == 0)
            return;

         // The invalidation makes the Paint handler run a refresh pass, where the new managers
         // create their script objects.
         this.Invalidate();

         foreach (IMapOverlay overlay in overlaysToAdd)
         {
            IMapOverlayScriptObjectManager omgr = null;

            if (overlay is MapMarker)
            {
               MapMarker m = (MapMarker) overlay;
               // Check marker requirements to determine which type to initialise and
               // to mark that we need to refresh the set of fast markers.
               if (!m.Clickable && m.Icon.ShadowUrl.Length == 0)
               {
                  FastMarkersChanged = true;
                  omgr = new FastMapMarkerScriptObjectManager(this, m);
               }
               else
               {
                  omgr = new MapMarkerScriptObjectManager(this, m);
               }
            }
            else if (overlay is MapPolygon)
            {
               omgr = new MapPolygonScriptObjectManager(this, (MapPolygon) overlay);
            }
            else if (overlay is MapPolyline)
            {
               omgr = new MapPolylineScriptObjectManager(this, (MapPolyline) overlay);
            }
            else if (overlay is MapInfoBox)
            {
               omgr = new MapInfoBoxScriptObjectManager(this, (MapInfoBox) overlay);
            }

            // Overlays of any other type get no manager and are ignored. Adding an overlay already
            // present makes Dictionary.Add throw ArgumentException.
            if (omgr != null)
            {
               this.overlays.Add(overlay, omgr);
            }
         }
      }

      public void RemoveOverlay(IMapOverlay overlay)
      {
         IList<IMapOverlay> overlayList = new List<IMapOverlay>();
         overlayList.Add(overlay);
         RemoveOverlays(overlayList);
      }

      /// <summary>
      /// Removes the overlays from this Google Maps control
      /// </summary>
      /// <param name="overlays">the overlays</param>
      public void RemoveOverlays(ICollection<IMapOverlay> overlaysToRemove)
      {
         if (overlaysToRemove.Count == 0)
            return;

         this.Invalidate();

         foreach (IMapOverlay overlay in overlaysToRemove)
         {
            IMapOverlayScriptObjectManager omgr;

            // Overlays not present are skipped. The disposed manager is moved to disposedOverlays
            // so refresh passes still reach it after it leaves overlays.
            if (this.overlays.TryGetValue(overlay, out omgr))
            {
               omgr.Dispose();
               this.disposedOverlays.Add(omgr);
               this.overlays.Remove(overlay);
            }
         }
      }

      public void ClearOverlays()
      {
         // Disposes every manager, empties all three maps and clears the page in one script call
         // when ready; no refresh pass runs here, so the disposed managers do not get one.
         foreach (IMapOverlayScriptObjectManager omgr in this.overlays.Values)
         {
            omgr.Dispose();
         }

         this.overlays.Clear();
         this.disposedOverlays.Clear();
         this.overlaysByScriptObject.Clear();
         GMap2_ClearOverlays();
      }

      public void RefreshMap()
      {
         // Order matters: center and zoom are read while the page is still ready, so they come
         // from the script; after the flag drops the getters would only return these fields.
         this.center = Center;
         this.zoom = Zoom;

         IList<IMapOverlay> list = new List<IMapOverlay>(this.overlays.Keys);

         ClearOverlays();

         this.IsBrowserReady = false;

         // The overlays are re-added as fresh managers, whose script objects are created only by
         // refresh passes after the new page's OnMapLoad.
         AddOverlays(list);
         NavigateToMapUrl(GetHtmlPageName());
      }
      #endregion IMapControl Implementation

      /// <summary>
      /// Gets whether the browser has navigated to its document and is fully loaded and initialized.
      /// </summary>
      public bool IsBrowserReady
      {
         get { return browserReady; }
         // BrowserReadyChanged is raised only on an actual change.
         set
         {
            if (this.browserReady != value)
            {
               this.browserReady = value;
               if (BrowserReadyChanged != null)
               {
                  BrowserReadyChanged(this,new EventArgs());
               }
            }
         }
      }

      #region Events
      public event EventHandler DownloadStatusChanged;
      public event EventHandler CenterMoveStart;
      public event EventHandler CenterMove;
      public event EventHandler CenterMoveEnd;
      public event EventHandler ZoomChanged;
      public event EventHandler MouseEnter;
      public event EventHandler MouseLeave;
      public event EventHandler DoubleClick;
      public event MouseEventHandler MouseDown;
      public event MouseEventHandler MouseUp;
      public event MouseEventHandler MouseMove;

      public event EventHandler BrowserReadyChanged;

      /// <summary>
      /// The interface's KeyDown, KeyUp and Resize forward to the Control events of the same name;
      /// OnKeyDown(int) and OnKeyUp(int) raise them for keys pressed inside the page.
      /// </summary>
      event KeyEventHandler DravoVanSoftware.Common.Visuals.Mapping.IMapControl.KeyDown
      {
         add { this.KeyDown += value; }
         remove { this.KeyDown -= value; }
      }

      event KeyEventHandler DravoVanSoftware.Common.Visuals.Mapping.IMapControl.KeyUp
      {
         add { this.KeyUp += value; }
         remove { this.KeyUp -= value; }
      }

      event EventHandler DravoVanSoftware.Common.Visuals.Mapping.IMapControl.Resize
      {
         add { this.Resize += value; }
         remove { this.Resize -= value; }
      }
      #endregion

      /// <summary>
      /// Sets the step of mouse and key zoom: false gives whole levels, a derived class returning
      /// true gets steps of 0.25.
      /// </summary>
      protected virtual bool SupportsFractionalZoom
      {
         get { return false; }
      }

      /// <summary>
      /// Smallest control zoom, the closest view, per map type: street -2 (Google 21), satellite
      /// and hybrid -1 (Google 20), terrain 2 (Google 17), all others 0 (Google 19).
      /// </summary>
      private int MinimumZoom
      {
         get
         {
            switch(mapType)
            {
               case MapTypes.Street:
                  return -2;
               case MapTypes.Satellite:
               case MapTypes.SatelliteHybrid:
                  return -1;
               case MapTypes.Terrain:
                  return 2;
               default:
                  return 0;
            }
         }
      }

      private void browser_Navigating(object sender, WebBrowserNavigatingEventArgs e)
      {
         IInternetSettings internetSettings = Plugin.Instance.Application.SystemPreferences.InternetSettings;
         // Runs before each navigation; when a proxy is enabled with a non-empty host, the proxy
         // is set as "host:port".
         if (internetSettings.UseProxy && internetSettings.ProxyHost.Length > 0)
         {
            InternetProxy.SetProxyInfo(internetSettings.ProxyHost + ':' + internetSettings.ProxyPort);
         }
      }

      /// <summary>
      /// Construct the URL based on the current locale
      /// </summary>
      /// <returns></returns>
      private string GetHtmlPageName()
      {
         string locale = "";
         // The full culture name is tried first, then the two-letter language, so "de-AT" falls
         // back to "de" and gives "google-maps-control.de.html"; no match gives
         // "google-maps-control.html".
         if (localeCodes.ContainsKey(Thread.CurrentThread.CurrentUICulture.Name))
         {
            locale = localeCodes[Thread.CurrentThread.CurrentUICulture.Name];
         }
         else if (localeCodes.ContainsKey(Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName))
         {
           locale = localeCodes[Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName];
         }


         return "google-maps-control" + locale + ".html";
      }

      private void NavigateToMapUrl(string htmlControlFile)
      {
         // The page file is looked up in the folder of this assembly's location.
         Uri url = new Uri("file://" + Path.Combine(Path.GetDirectoryName(this.GetType().Assembly.Location), htmlControlFile));
         if (url != null)
         {
            try
            {
               IInternetSettings internetSettings = Plugin.Instance.Application.SystemPreferences.InternetSettings;
               // With a proxy user name, navigation carries a Basic Authorization header holding
               // the base64 of "username:password"; otherwise setting Url navigates without extra
               // headers. Exceptions from navigation are swallowed.
               if (internetSettings.UseProxy && internetSettings.ProxyUsername.Length > 0)
               {
                  string headers = "Authorization: Basic " +
                     Convert.ToBase64String(Encoding.ASCII.GetBytes(internetSettings.ProxyUsername + ':' + internetSettings.ProxyPassword))
                     + Environment.NewLine;
                  browser.Navigate(url, null, null, headers);
               }
               else
               {
                  browser.Url = url;
               }
            }
            catch (Exception)
            {
            }
         }
      }

      protected override void OnMouseWheel(MouseEventArgs e)
      {
         base.OnMouseWheel(e);

         // Prevent exceptions which can occur if we try to zoom before the control
         // is fully initialized.  Also ignore zero length wheel deltas.
         if (this.center == null || e.Delta == 0)
         {
            return;
         }

         // A positive delta, wheel forward, zooms in; Control.MousePosition is in screen
         // coordinates, as ZoomAtMousePosition expects.
         ZoomAtMousePosition(e.Delta > 0, Control.MousePosition);
      }

      /// <summary>
      /// Performs a zoom in or out around the mouse point.  This means that that part of the
      /// map that is currently under the mouse pointer remains stationary.  This operation
      /// is used for both the mouse wheel zoom support, and also keyboard zooming.
      /// </summary>
      /// <param name="zoomIn">Whether to zoom in or out</param>
      /// <param name="mousePosition">Position of the mouse pointer in screen coordinates.</param>
      private void ZoomAtMousePosition(bool zoomIn, Point mousePosition)
      {
         Point ptMouse = this.PointToClient(mousePosition);

         // Ignore zooms if the center is not initialized, or if the mouse
         // pointer is not within the control area.
         if (this.center == null || !this.ClientRectangle.Contains(ptMouse))
         {
            return;
         }

         // Example: zoom in with whole steps gives -1 times 1 = -1, so control zoom 5 becomes 4;
         // zoom out with fractional steps gives +0.25.
         double zoomStep = (zoomIn ? -1 : 1) * (SupportsFractionalZoom ? 0.25 : 1);
         double newZoom = this.Zoom + zoomStep;

         // So, first of all, subtract off one-half the length to get the coordinates relative
         // to the center of the map.
         ptMouse.Offset(-Width / 2, -Height / 2);

         // Get the geo coordinates for the mouse location.
         IGPSLocation loc = MapProjection.PixelToGPS(this.Center, this.Zoom, ptMouse);

         // Calculate the new geo coordinates so that the map center will still remain in the
         // same position relative to the mouse coordinates (stays under the mouse position).
         IGPSLocation centerLoc = MapProjection.PixelToGPS(loc, newZoom, new Point(-ptMouse.X, -ptMouse.Y));
         // Stored center and zoom are local predictions; the script receives only the location
         // under the mouse.
         this.center = centerLoc;
         this.zoom = newZoom;

         // Invoke the javascript required to zoom the map.
         if (zoomIn)
         {
            GMap2_ZoomInLocation(loc);
         }
         else
         {
            GMap2_ZoomOutLocation(loc);
         }
      }

      /// <summary>
      /// One refresh pass: each live manager and each disposed one gets the same context, which
      /// gathers removed script objects and fast-marker locations, and Complete then sends them in
      /// batches.
      /// </summary>
      private void RefreshMapOverlays()
      {
         ScriptObjectRefreshContext ctx = new ScriptObjectRefreshContext(this);
         foreach (IMapOverlayScriptObjectManager omgr in this.overlays.Values)
         {
            omgr.RefreshScriptObjects(ctx);
         }
         foreach (IMapOverlayScriptObjectManager omgr in this.disposedOverlays)
         {
            omgr.RefreshScriptObjects(ctx);
         }
         ctx.Complete();
      }

      internal bool FastMarkersChanged
      {
         get { return this.fastMarkersChanged; }
         set
         {
            // Only a false-to-true change invalidates, so a paint-driven refresh pass soon resends
            // the clusters.
            if (value && !this.fastMarkersChanged)
            {
               this.Invalidate();
            }
            this.fastMarkersChanged = value;
         }
      }

      /// <summary>
      /// Hooks used by the managers; each forwards to a script call that is skipped until the page
      /// is ready.
      /// </summary>
      internal void SetOverlayVisibility(object scriptObject, bool visible)
      {
         GMap2_SetOverlayVisibility(scriptObject, visible);
      }

      internal void SetMarkerLocation(object scriptObject, IGPSLocation location)
      {
         GMap2_SetMarkerLocation(scriptObject, location);
      }

      internal void SetInfoBoxText(object scriptObject, string caption, string[] text, string imageUrl)
      {
         GMap2_SetInfoBoxText(scriptObject, caption, text, imageUrl);
      }

      private void AddScriptObject(object scriptObject, IMapOverlayScriptObjectManager manager)
      {
         // Removing first lets a script object be registered again, even for another manager,
         // without Dictionary.Add throwing on a duplicate key.
         overlaysByScriptObject.Remove(scriptObject);
         overlaysByScriptObject.Add(scriptObject, manager);
      }

      private void RemoveScriptObjects(IList<object> scriptObjects)
      {
         // Only the reverse map is touched; the page's objects are removed separately by
         // GMap2_RemoveOverlays.
         foreach (object scriptObject in scriptObjects)
         {
            overlaysByScriptObject.Remove(scriptObject);
         }
      }

      #region Methods called via embedded JavaScript

      // These methods are called from JavaScript within Google Maps

      public void OnMapLoad()
      {
         // The flag is set first because every GMap2_ call below is skipped while not ready.
         // Dragging is sent directly and gmapDraggingEnabled synced, bypassing the equality check
         // that would drop a value equal to the one cached before load.
         IsBrowserReady = true;

         gmapDraggingEnabled = canDrag;
         if (IsBrowserReady)
         {
            InvokeScript(browser.Document, WebScript_setDraggingEnabled, canDrag);
         }

         GMap2_SetMapType(this.mapType);
         GMap2_SetDraggableCursor(this.draggableCursor);
         GMap2_SetDraggingCursor(this.draggingCursor);
         GMap2_SetHelpText(this.helpText);
         // Going through the properties both sends the stored center and zoom to the new map and
         // runs refresh passes that create script objects for the existing overlays.
         Center = center;
         Zoom = zoom;
         // Forces the clusters to be sent on the next paint-driven refresh even if no fast marker
         // was added since load.
         FastMarkersChanged = true;
         Invalidate();
      }

      // User's Google Maps-relative mouse position
      public void OnMapMouseDown()
      {
         // The script passes no coordinates, so the cursor's screen position is converted to
         // client coordinates and the current button state read; click count 1, wheel delta 0.
         Point p = this.PointToClient(Control.MousePosition);
         if (MouseDown != null)
         {
            MouseDown(this,
               new MouseEventArgs(Control.MouseButtons, 1, p.X, p.Y, 0));
         }
      }

      public void OnMapMouseUp()
      {
         Point p = this.PointToClient(Control.MousePosition);
         if (MouseUp != null)
         {
            MouseUp(this,
               new MouseEventArgs(Control.MouseButtons, 1, p.X, p.Y, 0));
         }
      }

      public void OnMapDblClick()
      {
         if (DoubleClick != null)
         {
            DoubleClick(this, new EventArgs());
         }
      }

      public void OnMapMoveStart()
      {
         // Each move callback drops the cached center so the next Center read asks the script.
         gmapCenter = null;

         if (CenterMoveStart != null)
         {
            CenterMoveStart(this, new EventArgs());
         }
      }

      public void OnMapMove()
      {
         gmapCenter = null;

         if (CenterMove != null)
         {
            CenterMove(this, new EventArgs());
         }
      }

      public void OnMapMoveEnd()
      {
         gmapCenter = null;

         if (CenterMoveEnd != null)
         {
            CenterMoveEnd(this, new EventArgs());
         }

         // Once a move ends, overlays are refreshed against the new view.
         if (IsBrowserReady)
         {
            RefreshMapOverlays();
         }
      }

      public void OnZoomEnd()
      {
         // The cached zoom is dropped so the next Zoom read asks the script.
         gmapZoom = double.NaN;

         if (ZoomChanged != null)
         {
            ZoomChanged(this, new EventArgs());
         }

         if (IsBrowserReady)
         {
            RefreshMapOverlays();
         }
      }

      public void OnMouseOver()
      {
         if (MouseEnter != null)
         {
            MouseEnter(this, new EventArgs());
         }
      }

      public void OnMouseMove()
      {
         FireMouseMoveEvent();
      }

      private void FireMouseMoveEvent()
      {
         // Create a new MouseEventArgs object since the Google Maps's MouseEventArgs don't seem to come through properly
         if (MouseMove != null)
         {
            Point p = this.PointToClient(Control.MousePosition);
            MouseMove(this, new MouseEventArgs(Control.MouseButtons, 1, p.X, p.Y, 0));
         }
      }

      public void OnMouseOut()
      {
         if (MouseLeave != null)
         {
            MouseLeave(this, new EventArgs());
         }
      }

      public void OnOverlayMouseMove(object overlayImpl)
      {
         // Mouse movement over an overlay raises the control's MouseMove exactly as movement over
         // the map does.
         FireMouseMoveEvent();
      }

      public void OnOverlayMouseOver(object overlayScriptObject)
      {
         IMapOverlayScriptObjectManager omgr;
         // Script objects not in the reverse map, for example ones already removed, are ignored;
         // the other overlay callbacks follow the same pattern.
         if (overlaysByScriptObject.TryGetValue(overlayScriptObject, out omgr))
         {
            omgr.OnMouseEnter();
         }
      }

      public void OnOverlayMouseOut(object overlayScriptObject)
      {
         IMapOverlayScriptObjectManager omgr;
         if (overlaysByScriptObject.TryGetValue(overlayScriptObject, out omgr))
         {
            omgr.OnMouseLeave();
         }
      }

      public void OnOverlayMouseDown(object overlayScriptObject)
      {
         IMapOverlayScriptObjectManager omgr;
         if (overlaysByScriptObject.TryGetValue(overlayScriptObject, out omgr))
         {
            Point p = this.PointToClient(Control.MousePosition);
            // These buttons are reused by OnOverlayMouseUp, OnOverlayClick and OnOverlayDblClick,
            // which do not read Control.MouseButtons themselves.
            this.mouseDownButtons = Control.MouseButtons;
            omgr.OnMouseDown(new MouseEventArgs(this.mouseDownButtons, 1, p.X, p.Y, 0));
         }
      }

      public void OnOverlayMouseUp(object overlayScriptObject)
      {
         IMapOverlayScriptObjectManager omgr;
         if (overlaysByScriptObject.TryGetValue(overlayScriptObject, out omgr))
         {
            Point p = this.PointToClient(Control.MousePosition);
            omgr.OnMouseUp(new MouseEventArgs(this.mouseDownButtons, 1, p.X, p.Y, 0));
         }
      }

      public void OnOverlayClick(object overlayScriptObject)
      {
         IMapOverlayScriptObjectManager omgr;
         if (overlaysByScriptObject.TryGetValue(overlayScriptObject, out omgr))
         {
            Point p = this.PointToClient(Control.MousePosition);
            omgr.OnClick(new MouseEventArgs(this.mouseDownButtons, 1, p.X, p.Y, 0));
         }
      }

      public void OnOverlayDblClick(object overlayScriptObject)
      {
         IMapOverlayScriptObjectManager omgr;
         if (overlaysByScriptObject.TryGetValue(overlayScriptObject, out omgr))
         {
            Point p = this.PointToClient(Control.MousePosition);
            // Click count 2 marks the double click.
            omgr.OnDblClick(new MouseEventArgs(this.mouseDownButtons, 2, p.X, p.Y, 0));
         }
      }

      public void OnKeyDown(int keyCode)
      {
         // Prevent exceptions which can occur if we try to zoom before the control
         // is fully initialized.
         if (this.center == null)
         {
            return;
         }

         // Convert browser key code to CLR Keys enumeration
         Keys keyData = Keys.None;
         // Browser key codes for the arrows equal the Keys values 37 to 40, so the casts match.
         // Each arrow pans by a sixth of the client size, 100 pixels on a 600-pixel-wide control,
         // and raises no KeyDown.
         switch (keyCode)
         {
            case (int)Keys.Left:
               this.PanBy(new Point(this.ClientSize.Width / 6, 0));
               break;
            case (int)Keys.Up:
               this.PanBy(new Point(0, this.ClientSize.Height / 6));
               break;
            case (int)Keys.Right:
               this.PanBy(new Point(-this.ClientSize.Width / 6, 0));
               break;
            case (int)Keys.Down:
               this.PanBy(new Point(0, -this.ClientSize.Height / 6));
               break;
            // 0xbd and 0xbb, 189 and 187, zoom around the mouse and then raise KeyDown as Subtract
            // or Add even when the zoom is skipped because the cursor is outside the control.
            case 0xbd: // -
               ZoomAtMousePosition(false, Control.MousePosition);
               keyData = Keys.Subtract;
               break;
            case 0xbb: // =  Apparently this is the code for '+' as well on some machines.
               ZoomAtMousePosition(true, Control.MousePosition);
               keyData = Keys.Add;
               break;
            case 46: // .
               keyData = Keys.Delete;
               break;
            case 188: // Ignore W3C keydown event for '<'
               break;
            case 16: // Shift
               keyData = Keys.ShiftKey;
               break;
            case 17: // Ctrl
               keyData = Keys.ControlKey;
               break;
         }
         // Only mapped keys reach handlers, through Control.OnKeyDown, which raises the KeyDown
         // event the interface forwards.
         if (keyData != Keys.None)
         {
            KeyEventArgs keyEventArgs = new KeyEventArgs(keyData);
            this.OnKeyDown(keyEventArgs);
         }
      }

      public void OnKeyUp(int keyCode)
      {
         Keys keyData = Keys.None;
         // Codes 65 to 90 equal Keys.A to Keys.Z, so they are cast directly; only letters, Shift,
         // Ctrl and Delete are reported on key up.
         if (keyCode >= 65 && keyCode <= 90) // a-z
         {
            keyData = (Keys) keyCode; // Translate ascii codes
         }
         else
         {
            // Convert browser key code to CLR Keys enumeration
            switch (keyCode)
            {
               case 16:
                  keyData = Keys.ShiftKey;
                  break;
               case 17:
                  keyData = Keys.ControlKey;
                  break;
               case 46:
                  keyData = Keys.Delete;
                  break;
            }
         }
         if (keyData != Keys.None)
         {
            KeyEventArgs keyEventArgs = new KeyEventArgs(keyData);
            this.OnKeyUp(keyEventArgs);
         }
      }

      public void OnMapTypeChanged()
      {
         // -1 means the page is not ready, so nothing is saved. A number matching no MapTypes
         // member keeps the type saved before; the saved type is what GMap2_SetMapType uses for
         // GoogleMaps mode.
         int actualMapType = GMap2_GetCurrentMapType();
         if (actualMapType != -1)
         {
            MapTypes mapType = Plugin.Instance.LastMapType;
            foreach (MapTypes enumValue in Enum.GetValues(typeof(MapTypes)))
            {
               if ((int) enumValue == actualMapType)
               {
                  mapType = enumValue;
                  break;
               }
            }
            Plugin.Instance.LastMapType = mapType;
         }
      }
      #endregion

      #region Javascript connection layer

      // These methods are javascript calls

      private void GMap2_SetHelpText(string helpText)
      {
         // Only the copy sent to the script is encoded, so "<" is sent as "&lt;". The property
         // keeps the raw text.
         helpText = HttpUtility.HtmlEncode(helpText);
         if (IsBrowserReady)
         {
            InvokeScript(browser.Document, WebScript_setHelpText, helpText);
         }
      }

      private void GMap2_SetMapType(MapTypes mapType)
      {
         // GoogleMaps mode shows Google's own type controls and starts from the type last saved by
         // OnMapTypeChanged; any other type is set directly with those controls hidden. The enum
         // is sent as its int value.
         if (mapType == MapTypes.GoogleMaps)
         {
            GMap2_SetActualMapType((int)Plugin.Instance.LastMapType);
            GMap2_SetShowGoogleMapsControls(true);
         }
         else
         {
            GMap2_SetActualMapType((int) mapType);
            GMap2_SetShowGoogleMapsControls(false);
         }
      }

      private int GMap2_GetCurrentMapType()
      {
         int mapType = -1;
         if (IsBrowserReady)
         {
            mapType = (int) ScriptConvert.ToDouble(InvokeScript(browser.Document, WebScript_getCurrentMapType));
         }
         return mapType;
      }

      private void GMap2_SetActualMapType(int mapType)
      {
         if (IsBrowserReady)
         {
            InvokeScript(browser.Document, WebScript_setMapType, mapType);
         }
      }

      private void GMap2_SetShowGoogleMapsControls(bool showMapSelectionControls)
      {
         if (IsBrowserReady)
         {
            InvokeScript(browser.Document, WebScript_setShowGoogleMapsControls, showMapSelectionControls);
         }
      }

      // NOTE: If the map is disabled, the scroll wheel behavior will break.  Only allow map to be
      // enabled when it's needed (clicking on map, for example)
      public void GMap2_SetDraggingEnabled(bool enabled)
      {
         // The check compares with the state last sent, not canDrag, and the new state is recorded
         // even when the page is not ready.
         if (gmapDraggingEnabled == enabled)
         {
            return;
         }

         gmapDraggingEnabled = enabled;
         if (IsBrowserReady)
         {
            InvokeScript(browser.Document, WebScript_setDraggingEnabled, enabled);
         }
      }

      public void GMap2_SetDraggableCursor(MapCursor cursor)
      {
         if (IsBrowserReady)
         {
            InvokeScript(browser.Document, WebScript_setDraggableCursor, cursor.Css);
         }
      }

      public void GMap2_SetDraggingCursor(MapCursor cursor)
      {
         if (IsBrowserReady)
         {
            InvokeScript(browser.Document, WebScript_setDraggingCursor, cursor.Css);
         }
      }

      private IGPSLocation GMap2_GetCenter()
      {
         // Cache the center for the duration of the current thread
         if (gmapCenter == null)
         {
            // The script returns a single string that ScriptConvert parses with '|' as separator.
            gmapCenter = ScriptConvert.ToGpsLocation(
            	(string)InvokeScript(browser.Document, WebScript_getCenter), '|');
         }
         return gmapCenter;
      }

      private void GMap2_SetCenter(IGPSLocation center)
      {
         // The cache is dropped even when not ready, so the first read after load asks the script.
         this.gmapCenter = null;
         if (IsBrowserReady)
         {
            InvokeScript(browser.Document, WebScript_setCenter, center.LatitudeDegrees, center.LongitudeDegrees);
         }
      }

      private void GMap2_PanTo(IGPSLocation location)
      {
         this.gmapCenter = null;
         if (IsBrowserReady)
         {
            InvokeScript(browser.Document, WebScript_panTo, location.LatitudeDegrees, location.LongitudeDegrees);
         }
      }

      private void GMap2_PanBy(Point pixels)
      {
         this.gmapCenter = null;
         if (IsBrowserReady)
         {
            InvokeScript(browser.Document, WebScript_panBy, pixels.X, pixels.Y);
         }
      }

      private double GMap2_GetZoom()
      {
         // Cache the zoom level for the duration of the current thread
         if (double.IsNaN(this.gmapZoom))
         {
            // Example: a script zoom of 15 is cached as control zoom 4.
            this.gmapZoom = GMapZoomLevel(ScriptConvert.ToDouble(InvokeScript(
                  browser.Document, WebScript_getZoom)));
         }
         return gmapZoom;
      }

      private void GMap2_SetZoom(double zoom)
      {
         this.gmapZoom = double.NaN;
         if (IsBrowserReady)
         {
            // Example: control zoom 2 is sent as Google zoom 17.
            InvokeScript(browser.Document, WebScript_setZoom, GMapZoomLevel(zoom));
         }
      }

      private void GMap2_ZoomIn()
      {
         this.gmapZoom = double.NaN;
         if (IsBrowserReady)
         {
            InvokeScript(browser.Document, WebScript_zoomIn);
         }
      }

      private void GMap2_ZoomOut()
      {
         this.gmapZoom = double.NaN;
         if (IsBrowserReady)
         {
            InvokeScript(browser.Document, WebScript_zoomOut);
         }
      }

      private void GMap2_SetLocation(IGPSLocation center, int zoom)
      {
         // Both caches are dropped because one script call changes center and zoom together.
         this.gmapCenter = null;
         this.gmapZoom = double.NaN;
         if (IsBrowserReady)
         {
            InvokeScript(browser.Document, WebScript_setCenterAndZoom,
               center.LatitudeDegrees, center.LongitudeDegrees, GMapZoomLevel(zoom));
         }
      }

      private void GMap2_RemoveOverlays(IList<object> overlays)
      {
         // An empty list makes no script call; others are wrapped in a ScriptObjectList to pass to
         // the script.
         if (overlays.Count == 0)
         {
            return;
         }
         if (IsBrowserReady)
         {
            InvokeScript(browser.Document, WebScript_removeOverlays, new ScriptObjectList(overlays));
         }
      }

      private void GMap2_ClearOverlays()
      {
         if (IsBrowserReady)
         {
            InvokeScript(browser.Document, WebScript_clearOverlays);
         }
      }

      private void GMap2_ZoomInLocation(IGPSLocation location)
      {
         this.gmapZoom = double.NaN;
         if (IsBrowserReady)
         {
            InvokeScript(browser.Document, WebScript_zoomInLocation, location.LatitudeDegrees, location.LongitudeDegrees);
         }
      }

      private void GMap2_ZoomOutLocation(IGPSLocation location)
      {
         this.gmapZoom = double.NaN;
         if (IsBrowserReady)
         {
            InvokeScript(browser.Document, WebScript_zoomOutLocation, location.LatitudeDegrees, location.LongitudeDegrees);
         }
      }

      private object GMap2_AddMarkerOverlay(string markerInfo)
      {
         // The Add...Overlay methods return null when the page is not ready, creating no script
         // object.
         if (!IsBrowserReady)
         {
            return null;
         }
         return InvokeScript(browser.Document, WebScript_addMarkerOverlay, markerInfo);
      }

      private object GMap2_AddPolygonOverlay(Color lineColor, int lineWidth, Color fillColor, IList<IGPSPoint> locations)
      {
         if (!IsBrowserReady)
         {
            return null;
         }

         // Each color is split into an opaque HTML color and an opacity from 0 to 1; ARGB
         // (128,255,0,0) gives "#FF0000" and 128/255, about 0.502.
         String html = ColorTranslator.ToHtml(Color.FromArgb(255, lineColor));
         double lineAlpha = lineColor.A / 255.00;
         String fillHtml = ColorTranslator.ToHtml(Color.FromArgb(255, fillColor));
         double fillAlpha = fillColor.A / 255.00;

         // The outline is sent in encoded form: the points string, zoom factor, levels and level
         // count computed by GLatLng.
         EncodedPolyline encoded = GLatLng.GetEncodedLocations(locations);

         return InvokeScript(browser.Document, WebScript_addPolygonOverlay,
            html, lineWidth, lineAlpha,
            fillHtml, fillAlpha,
            encoded.Points, encoded.ZoomFactor, encoded.Levels, encoded.NumLevels);
      }

      private object GMap2_AddEncodedPolylineOverlay(Color lineColor, int lineWidth, IList<IGPSPoint> locations)
      {
         if (!IsBrowserReady)
         {
            return null;
         }

         String html = ColorTranslator.ToHtml(Color.FromArgb(255, lineColor));
         double alpha = lineColor.A / 255.00;
         // Same color split and encoding as polygons, without fill.
         EncodedPolyline encoded = GLatLng.GetEncodedLocations(locations);

         return InvokeScript(browser.Document, WebScript_addEncodedPolylineOverlay,
            html, lineWidth, alpha,
            encoded.Points, encoded.ZoomFactor, encoded.Levels, encoded.NumLevels);
      }

      private object GMap2_AddPolylineOverlay(Color lineColor, int lineWidth, IList<IGPSPoint> locations)
      {
         if (!IsBrowserReady)
         {
            return null;
         }

         String html = ColorTranslator.ToHtml(Color.FromArgb(255, lineColor));
         double alpha = lineColor.A / 255.00;
         StringBuilder sb = new StringBuilder();
         bool isFirst = true;
         // XmlConvert writes culture-invariant numbers, so decimals use '.' under any UI culture;
         // two points give "45.5,-122.6|45.6,-122.7".
         foreach (IGPSPoint p in locations)
         {
            if (!isFirst)
            {
               sb.Append("|");
            }
            sb.Append(XmlConvert.ToString((double)p.LatitudeDegrees));
            sb.Append(",");
            sb.Append(XmlConvert.ToString((double)p.LongitudeDegrees));
            isFirst = false;
         }
         string encodedLocations = sb.ToString();
         return InvokeScript(browser.Document, WebScript_addPolylineOverlay,
            html, lineWidth, alpha, encodedLocations);
      }

      private object GMap2_AddInfoBoxOverlay(IGPSLocation location, string caption, string[] text, string imageUrl)
      {
         if (!IsBrowserReady)
         {
            return null;
         }
         string html;
         int textWidth;
         // HTML and width come from GetInfoBoxDetails, the same as in GMap2_SetInfoBoxText.
         GetInfoBoxDetails(caption, text, imageUrl, out html, out textWidth);
         return InvokeScript(browser.Document, WebScript_addInfoBoxOverlay,
            location.LatitudeDegrees, location.LongitudeDegrees,
            html, textWidth);
      }

      private void GMap2_SetFastMarkerClusters(ScriptObjectList clusters)
      {
         if (!IsBrowserReady)
         {
            return;
         }
         // The whole ScriptObjectList of cluster strings is passed in one call.
         InvokeScript(browser.Document, WebScript_setFastMarkerClusters, clusters);
      }

      private void GMap2_SetOverlayVisibility(object overlay, bool visible)
      {
         if (IsBrowserReady)
         {
            InvokeScript(browser.Document, WebScript_setOverlayVisibility, overlay, visible);
         }
      }

      private void GMap2_SetMarkerLocation(object marker, IGPSLocation location)
      {
         if (IsBrowserReady)
         {
            // Coordinates are passed as double to the script.
            InvokeScript(browser.Document, WebScript_setMarkerLocation, marker, (double)location.LatitudeDegrees, (double)location.LongitudeDegrees);
         }
      }

      private void GMap2_SetInfoBoxText(object marker, string caption, string[] text, string imageUrl)
      {
         if (!IsBrowserReady)
         {
            return;
         }
         string html;
         int textWidth;
         GetInfoBoxDetails(caption, text, imageUrl, out html, out textWidth);
         InvokeScript(browser.Document, WebScript_setInfoBoxText,
            marker, html, textWidth);
      }

      /// <summary>
      /// The overload without arguments serves functions taking none; the other passes args as an
      /// object array to HtmlDocument.InvokeScript, which returns the function's result.
      /// </summary>
      private static object InvokeScript(HtmlDocument document, string scriptName)
      {
         return document.InvokeScript(scriptName);
      }

      private static object InvokeScript(HtmlDocument document, string scriptName, params object[] args)
      {
         return document.InvokeScript(scriptName, args);
      }

      /// <summary>
      /// Builds the info box HTML and a width: the width starts at 30, each non-empty line raises
      /// it to its measured width minus 10, and an image raises it to at least 90. Example: a
      /// caption measuring 120 pixels in bold gives 110. Caption and lines are HTML-encoded, empty
      /// lines skipped; caption, text and imageUrl must be non-null.
      /// </summary>
      private void GetInfoBoxDetails(string caption, string[] text, string imageUrl, out string html, out int textWidth)
      {
         html = "";
         textWidth = 30;
         using (Graphics g = this.CreateGraphics())
         {
            if (caption.Length > 0)
            {
               using (Font boldFont = new Font(this.Font, FontStyle.Bold))
               {
                  SizeF captionSize = g.MeasureString(caption, boldFont);
                  int captionWidth = (int)(captionSize.Width);
                  textWidth = Math.Max(textWidth, captionWidth - 10);
                  html = html + "<p class='captionline' style='margin: 2 10 2 0;'>" + HttpUtility.HtmlEncode(caption) + "</p>";
               }
            }
            foreach (string s in text)
            {
               if (s.Length > 0)
               {
                  int width = (int)(g.MeasureString(s, this.Font).Width);
                  textWidth = Math.Max(textWidth, width - 10);
                  html = html + "<p>" + HttpUtility.HtmlEncode(s) + "</p>";
               }
            }
            if (imageUrl.Length > 0)
            {
               textWidth = Math.Max(textWidth, 90);
               html = html + "<div style='text-align:center;margin: 4 6 4 0'><img class='infoboximage' src=\"" +
                  imageUrl + "\"></img></div>";
            }
         }
      }

      // Convert from control zoom to Google Maps zoom
      private double GMapZoomLevel(double mapControlZoom)
      {
         // The conversion is its own inverse: 19 - (19 - z) = z.
         return MAXIMUM_ZOOM - mapControlZoom;
      }
      #endregion

      protected override void Dispose(bool disposing)
      {
         // Disposes designer components only when called from Dispose(), then lets the base class
         // release the rest.
         if (disposing && components != null)
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      /// <summary>
      /// Designer setup: the browser fills the control with drag-and-drop, context menu, script
      /// error dialogs and scroll bars turned off.
      /// </summary>
      private void InitializeComponent()
      {
         this.browser = new System.Windows.Forms.WebBrowser();
         this.SuspendLayout();
         // 
         // browser
         // 
         this.browser.AllowWebBrowserDrop = false;
         this.browser.Dock = System.Windows.Forms.DockStyle.Fill;
         this.browser.IsWebBrowserContextMenuEnabled = false;
         this.browser.Location = new System.Drawing.Point(0, 0);
         this.browser.MinimumSize = new System.Drawing.Size(20, 20);
         this.browser.Name = "browser";
         this.browser.ScriptErrorsSuppressed = true;
         this.browser.ScrollBarsEnabled = false;
         this.browser.Size = new System.Drawing.Size(526, 386);
         this.browser.TabIndex = 0;
         // 
         // GoogleMapsMapControl
         // 
         this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.Controls.Add(this.browser);
         this.Name = "GoogleMapsMapControl";
         this.Size = new System.Drawing.Size(526, 386);
         this.ResumeLayout(false);

      }

      /// <summary>
      /// Collects one refresh pass's work: removed script objects, deleted in one batch, and
      /// fast-marker locations grouped by icon and z-index. The Add... methods for single overlays
      /// create script objects at once and register them in the reverse map.
      /// </summary>
      private class ScriptObjectRefreshContext : IScriptObjectRefreshContext
      {
         private GoogleMapsMapControl control;
         private List<Object> toRemove = new List<Object>();
         private int totalFastMarkers;
         IDictionary<FastMarkerClusterInfo, IList<IGPSLocation>> fastMarkerClusters =
            new Dictionary<FastMarkerClusterInfo, IList<IGPSLocation>>();

         public ScriptObjectRefreshContext(GoogleMapsMapControl control)
         {
            this.control = control;
         }

         public void Complete()
         {
            // Removals go to the page and the reverse map first; clusters are sent only when
            // flagged, and contain only the fast markers added to this context during the pass.
            if (toRemove.Count > 0)
            {
               control.GMap2_RemoveOverlays(toRemove);
               control.RemoveScriptObjects(toRemove);
            }

            if (control.FastMarkersChanged)
            {
               ScriptObjectList clusters = new ScriptObjectList();
               foreach (KeyValuePair<FastMarkerClusterInfo, IList<IGPSLocation>> entry
                  in this.fastMarkerClusters)
               {
                  // Example: icon "a.png" 16 by 16 anchored at (8,16), z-index 0 and two locations
                  // give "a.png|16|16|8|16|0|2|45.5,-122.6|45.6,-122.7".
                  MapIcon icon = entry.Key.Icon;
                  StringBuilder sb = new StringBuilder();
                  sb.Append(icon.ImageUrl);
                  sb.Append('|');
                  sb.Append(icon.ImageWidth.ToString());
                  sb.Append('|');
                  sb.Append(icon.ImageHeight.ToString());
                  sb.Append('|');
                  sb.Append(icon.ImageAnchorX.ToString());
                  sb.Append('|');
                  sb.Append(icon.ImageAnchorY.ToString());
                  sb.Append('|');
                  sb.Append(entry.Key.ZIndex.ToString());
                  sb.Append('|');
                  IList<IGPSLocation> locs = entry.Value;
                  sb.Append(locs.Count.ToString());
                  foreach (IGPSLocation loc in locs)
                  {
                     sb.Append('|');
                     sb.Append(XmlConvert.ToString((double)loc.LatitudeDegrees));
                     sb.Append(',');
                     sb.Append(XmlConvert.ToString((double)loc.LongitudeDegrees));
                  }
                  string clusterInfo = sb.ToString();
                  clusters.Add(clusterInfo);
               }
               control.FastMarkersChanged = false;
               control.GMap2_SetFastMarkerClusters(clusters);
            }
         }

         public void AddRemovedObject(object scriptObject)
         {
            this.toRemove.Add(scriptObject);
         }

         public void AddRemovedObjects(IList<object> scriptObjects)
         {
            this.toRemove.AddRange(scriptObjects);
         }

         public object AddMapMarker(MapMarkerScriptObjectManager marker)
         {
            // Flag digit: 1 for clickable plus 2 for visible, so a clickable visible marker gives
            // 3 and neither gives 0.
            int p = 0;
            if (marker.Clickable)
            {
               ++p;
            }
            if (marker.Visible)
            {
               p += 2;
            }

            MapIcon icon = marker.Icon;
            // Fields are '|'-separated: flags, "lat,lng", icon URL, width, height, anchor x and y,
            // z-index, shadow URL, width and height; the page script reads them in this order.
            StringBuilder sb = new StringBuilder();
            sb.Append(p.ToString());
            sb.Append('|');
            sb.Append(XmlConvert.ToString((double)marker.Location.LatitudeDegrees));
            sb.Append(',');
            sb.Append(XmlConvert.ToString((double)marker.Location.LongitudeDegrees));
            sb.Append('|');
            sb.Append(icon.ImageUrl);
            sb.Append('|');
            sb.Append(icon.ImageWidth.ToString());
            sb.Append('|');
            sb.Append(icon.ImageHeight.ToString());
            sb.Append('|');
            sb.Append(icon.ImageAnchorX.ToString());
            sb.Append('|');
            sb.Append(icon.ImageAnchorY.ToString());
            sb.Append('|');
            sb.Append(marker.ZIndex.ToString());
            sb.Append('|');
            sb.Append(icon.ShadowUrl);
            sb.Append('|');
            sb.Append(icon.ShadowWidth.ToString());
            sb.Append('|');
            sb.Append(icon.ShadowHeight.ToString());
            string markerInfo = sb.ToString();
            // The returned script object is registered so overlay mouse callbacks reach this
            // marker's manager.
            object mo = control.GMap2_AddMarkerOverlay(markerInfo);
            control.AddScriptObject(mo, marker);
            return mo;

         }

         public object AddInfoBox(MapInfoBoxScriptObjectManager infobox,
            IGPSLocation location, string caption, string[] text, string imageUrl)
         {
            object scriptObject = control.GMap2_AddInfoBoxOverlay(location, caption, text, imageUrl);
            control.AddScriptObject(scriptObject, infobox);
            return scriptObject;
         }

         public object AddPolygon(MapPolygonScriptObjectManager polygon, Color lineColor, int lineWidth, Color fillColor,
            IList<IGPSPoint> locations)
         {
            object scriptObject = control.GMap2_AddPolygonOverlay(lineColor, lineWidth, fillColor, locations);
            control.AddScriptObject(scriptObject, polygon);
            return scriptObject;
         }

         public object AddEncodedPolyline(MapPolylineScriptObjectManager polyline, Color lineColor, int lineWidth, IList<IGPSPoint> locations)
         {
            object scriptObject = control.GMap2_AddEncodedPolylineOverlay(lineColor, lineWidth, locations);
            control.AddScriptObject(scriptObject, polyline);
            return scriptObject;
         }

         public object AddPolyline(MapPolylineScriptObjectManager polyline, Color lineColor, int lineWidth, IList<IGPSPoint> locations)
         {
            object scriptObject = control.GMap2_AddPolylineOverlay(lineColor, lineWidth, locations);
            control.AddScriptObject(scriptObject, polyline);
            return scriptObject;
         }
         public void AddFastMarker(FastMapMarkerScriptObjectManager marker)
         {
            // Markers with equal z-index and icon image fields share one list; a new key starts a
            // new list.
            FastMarkerClusterInfo info =
               new FastMarkerClusterInfo(marker.ZIndex, marker.Icon);

            IList<IGPSLocation> locations;
            if (!this.fastMarkerClusters.TryGetValue(info, out locations))
            {
               locations = new List<IGPSLocation>();
               this.fastMarkerClusters.Add(info, locations);
            }

            locations.Add(marker.Location);
            ++totalFastMarkers;
         }

         /// <summary>
         /// Cluster key: equality compares the z-index and the icon's image URL, size and anchor,
         /// ignoring shadow fields, and GetHashCode mixes the same fields so equal keys hash alike.
         /// </summary>
         private class FastMarkerClusterInfo
         {
            private int zIndex;
            private MapIcon icon;

            public FastMarkerClusterInfo(int zIndex, MapIcon icon)
            {
               this.zIndex = zIndex;
               this.icon = icon;
            }

            public override bool Equals(object obj)
            {
               FastMarkerClusterInfo other = obj as FastMarkerClusterInfo;
               if (other == null)
               {
                  return false;
               }
               return (this.zIndex == other.zIndex
                  && this.icon.ImageUrl == other.icon.ImageUrl
                  && this.icon.ImageWidth == other.icon.ImageWidth
                  && this.icon.ImageHeight == other.icon.ImageHeight
                  && this.icon.ImageAnchorX == other.icon.ImageAnchorX
                  && this.icon.ImageAnchorY == other.icon.ImageAnchorY);
            }

            public override int GetHashCode()
            {
               int code = zIndex;
               code = code * 32 + icon.ImageUrl.GetHashCode();
               code = code * 23 + icon.ImageWidth;
               code = code * 23 + icon.ImageHeight;
               code = code * 23 + icon.ImageAnchorX;
               code = code * 23 + icon.ImageAnchorY;
               return code;
            }

            public int ZIndex
            {
               get { return this.zIndex; }
            }

            public MapIcon Icon
            {
               get { return this.icon; }
            }
         }
      }

      /// <summary>
      /// The map projection for Google Maps uses a maximum zoom of 19 and a tile size of 256.
      /// This implementation is an adapter over the MercatorMapProjection to give the correct behavior.
      /// </summary>
      private class GoogleMapsProjection : IMapProjection
      {
         /// <summary>
         /// Google tiles are 256 pixels square.
         /// </summary>
         private static int TILE_SIZE = 256;
         
         public Point GPSToPixel(IGPSLocation origin, double zoomLevel, IGPSLocation gps)
         {
            // Control zoom is converted to Google zoom before the Mercator math: control 2 becomes
            // 17.
            return MercatorMapProjection.GPSToPixel(TILE_SIZE, origin, GoogleMapsMapControl.MAXIMUM_ZOOM - zoomLevel, gps);
         }

         public IGPSLocation PixelToGPS(IGPSLocation origin, double zoomLevel, Point pixel)
         {
            return MercatorMapProjection.PixelToGPS(TILE_SIZE, origin, GoogleMapsMapControl.MAXIMUM_ZOOM - zoomLevel, pixel);
         }
      }

      /// <summary>
      /// Return codes for the currently selected base map type
      ///    -1 for the GMap2 control driven selections
      ///    1 for streets / normal-map
      ///    2 for Satellite images
      ///    3 for Satellite hybrid images.
      ///    4 for Terrain
      ///    5 for Satellite 3D
      /// </summary>
      public enum MapTypes
      {
         /// <summary>
         /// Values are cast to and from the ints the page script uses, so the numbers must stay as
         /// the page expects; -1 is also what GMap2_GetCurrentMapType returns when the page is not
         /// ready.
         /// </summary>
         GoogleMaps = -1,
         Street = 1,
         Satellite = 2,
         SatelliteHybrid = 3,
         Terrain = 4,
         Satellite3D = 5,
      }
   }
}
