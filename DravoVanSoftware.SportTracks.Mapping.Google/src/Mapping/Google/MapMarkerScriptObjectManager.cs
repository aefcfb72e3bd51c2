/*
 * Links one MapMarker overlay to its script object in a GoogleMapsMapControl. Mouse events arrive
 * here and are forwarded unchanged to the overlay. The overlay's state is exposed through
 * read-only properties. The script object is created lazily during a refresh and reported for
 * removal after disposal. Visibility and location changes on the overlay are pushed to the
 * control, but only while a script object exists.
 */
using System;
using System.Windows.Forms;
using DravoVanSoftware.Common.Data.GPS;
using DravoVanSoftware.Common.Visuals.Mapping;

namespace DravoVanSoftware.SportTracks.Mapping.Google {
  public class MapMarkerScriptObjectManager : MapOverlayScriptObjectManager<MapMarker> {
    private Object scriptObject;

    public MapMarkerScriptObjectManager(GoogleMapsMapControl control, MapMarker overlay)
      : base(control, overlay) {
      AddEventHandlers();
    }

    public override void OnMouseEnter() {
      overlay.OnMouseEnter();
    }

    public override void OnMouseLeave() {
      overlay.OnMouseLeave();
    }

    public override void OnMouseDown(MouseEventArgs args) {
      overlay.OnMouseDown(args);
    }

    public override void OnMouseUp(MouseEventArgs args) {
      overlay.OnMouseUp(args);
    }

    public override void OnClick(MouseEventArgs args) {
      overlay.OnClick(args);
    }

    public override void OnDblClick(MouseEventArgs args) {
      overlay.OnDblClick(args);
    }

    /// <summary>
    /// Once disposed, the script object is reported for removal a single time and then cleared, so
    /// later refreshes add nothing and remove nothing.
    /// </summary>
    public override void RefreshScriptObjects(IScriptObjectRefreshContext context) {
      if (disposed) {
        if (scriptObject != null) {
          context.AddRemovedObject(scriptObject);
        }
        scriptObject = null;
        return;
      }

      // The script object is created only on the first refresh after construction, by passing this
      // manager itself to the context.
      if (scriptObject == null) {
        scriptObject = context.AddMapMarker(this);
      }
    }

    public bool Visible {
      get { return overlay.Visible; }
    }

    public IGPSLocation Location {
      get { return overlay.Location; }
    }

    public int ZIndex {
      get { return overlay.ZIndex; }
    }

    public MapIcon Icon {
      get { return overlay.Icon; }
    }

    public bool Clickable {
      get { return overlay.Clickable; }
    }

    /// <summary>
    /// Called from the constructor; RemoveEventHandlers must undo the same subscriptions.
    /// Unsubscribing with a new delegate works because delegates to the same target and method
    /// compare equal.
    /// </summary>
    protected override void AddEventHandlers() {
      base.AddEventHandlers();
      overlay.LocationChanged += new EventHandler(OnOverlayLocationChanged);
    }

    protected override void RemoveEventHandlers() {
      base.RemoveEventHandlers();
      overlay.LocationChanged -= new EventHandler(OnOverlayLocationChanged);
    }

    /// <summary>
    /// A change that fires before the first refresh is not sent to the control.
    /// </summary>
    protected override void OnOverlayVisibleChanged(object sender, EventArgs e) {
      if (scriptObject != null) {
        control.SetOverlayVisibility(scriptObject, overlay.Visible);
      }
    }

    protected virtual void OnOverlayLocationChanged(object sender, EventArgs e) {
      if (scriptObject != null) {
        control.SetMarkerLocation(scriptObject, overlay.Location);
      }
    }

  }
}
