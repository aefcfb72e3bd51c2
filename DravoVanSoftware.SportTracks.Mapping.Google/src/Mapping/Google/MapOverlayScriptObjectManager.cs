/*
 * Ties one overlay to the Google map control. The abstract base supplies empty virtual mouse and
 * refresh hooks and a subscription to the overlay's visibility changes. The fast-marker subclass
 * reports itself to a refresh context only while it is undisposed and its overlay is visible. It
 * sets the control's FastMarkersChanged flag when the overlay's visibility or location changes,
 * and again when the manager is disposed. The base constructor does not subscribe to anything, so
 * subclasses call AddEventHandlers themselves. Dispose detaches the handlers and marks the manager
 * disposed.
 */
using System;
using System.Windows.Forms;
using DravoVanSoftware.Common.Visuals.Mapping;

namespace DravoVanSoftware.SportTracks.Mapping.Google
{
  /// <summary>
  /// Backing class for overlay script objects
  /// </summary>
  public abstract class MapOverlayScriptObjectManager<MarkerType> : IMapOverlayScriptObjectManager, IDisposable
    where MarkerType : IMapOverlay
  {
    protected GoogleMapsMapControl control;
    protected MarkerType overlay;

    /// <summary>
    /// Set by Dispose; RefreshScriptObjects checks it so a disposed manager no longer reports its
    /// marker.
    /// </summary>
    protected bool disposed;

    public MapOverlayScriptObjectManager(GoogleMapsMapControl control, MarkerType overlay)
    {
      this.control = control;
      this.overlay = overlay;
    }

    public virtual void OnMouseEnter() {
    }

    public virtual void OnMouseLeave() {
    }

    public virtual void OnMouseDown(MouseEventArgs args) {
    }

    public virtual void OnMouseUp(MouseEventArgs args) {
    }

    public virtual void OnClick(MouseEventArgs args) {
    }

    public virtual void OnDblClick(MouseEventArgs args) {
    }

    public virtual void RefreshScriptObjects(IScriptObjectRefreshContext context)
    {
    }

    public virtual void Dispose()
    {
      RemoveEventHandlers();
      disposed = true;
    }

    protected virtual void AddEventHandlers()
    {
      overlay.VisibleChanged += OnOverlayVisibleChanged;
    }

    protected virtual void RemoveEventHandlers()
    {
      overlay.VisibleChanged -= OnOverlayVisibleChanged;
    }

    protected virtual void OnOverlayVisibleChanged(object sender, EventArgs e)
    {
    }
  }

  public class FastMapMarkerScriptObjectManager : MapOverlayScriptObjectManager<MapMarker>
  {
    public FastMapMarkerScriptObjectManager(GoogleMapsMapControl control, MapMarker overlay)
      : base(control, overlay)
    {
      // The subscription happens here, after the base constructor has stored the overlay, which
      // AddEventHandlers dereferences.
      AddEventHandlers();
    }

    public override void Dispose()
    {
      // Flags the control's fast-marker set as changed, because this marker will stop reporting
      // itself once disposed.
      control.FastMarkersChanged = true;
      base.Dispose();
    }

    public int ZIndex { get { return overlay.ZIndex; } }

    public MapIcon Icon { get { return overlay.Icon; } }

    public DravoVanSoftware.Common.Data.GPS.IGPSLocation Location { get { return overlay.Location; } }

    public override void RefreshScriptObjects(IScriptObjectRefreshContext context)
    {
      if (!disposed && overlay.Visible)
      {
        context.AddFastMarker(this);
      }
    }

    protected override void AddEventHandlers()
    {
      base.AddEventHandlers();
      // Location changes are tracked in addition to the base visibility subscription;
      // RemoveEventHandlers mirrors both.
      overlay.LocationChanged += OnOverlayLocationChanged;
    }

    protected override void RemoveEventHandlers()
    {
      base.RemoveEventHandlers();
      overlay.LocationChanged -= OnOverlayLocationChanged;
    }

    protected override void OnOverlayVisibleChanged(object sender, EventArgs e)
    {
      this.control.FastMarkersChanged = true;
    }

    protected virtual void OnOverlayLocationChanged(object sender, EventArgs e)
    {
      this.control.FastMarkersChanged = true;
    }
  }
}
