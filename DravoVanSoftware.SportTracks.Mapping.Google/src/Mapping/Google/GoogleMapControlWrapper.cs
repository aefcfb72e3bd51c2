/*
 * A user control that presents one map interface by forwarding most calls to one of two child
 * controls: a locally rendered map, active from construction, and a browser-backed Google map. The
 * Google map takes over once its browser reports ready and hands back if readiness is lost. The
 * wrapper keeps its own overlay list, so SetMapControl can clear the outgoing control and reload
 * every overlay into the incoming one, along with drag settings, cursors, help text and the
 * visible area. Events from the active control are re-raised through the wrapper's own events.
 * Listeners are detached before each switch and reattached after it, and both children are
 * disposed with the wrapper.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DravoVanSoftware.Common.Data.GPS;
using DravoVanSoftware.Common.Visuals.Mapping;
using DravoVanSoftware.SportTracks.UI.Controls.Mapping;

namespace DravoVanSoftware.SportTracks.Mapping.Google
{
  public class GoogleMapControlWrapper : UserControl, IMapControl
  {
    /// <summary>
    /// Fallback map, visible until the Google control's browser reports ready.
    /// </summary>
    private Rendered2DMapControl renderedControl;
    private GoogleMapsMapControl googleControl;
    /// <summary>
    /// Active child that the interface members forward to; it stays null only until the
    /// constructor's first SetMapControl call.
    /// </summary>
    private IMapControl mapControl;
    /// <summary>
    /// Master copy of all overlays. A switch clears the outgoing control's overlays, so this list
    /// is the only source for restoring them on the incoming control.
    /// </summary>
    private List<IMapOverlay> overlays;

    #region Event Handler Methods

    /// <summary>
    /// Each forwarder re-raises the child's event with the child's sender, so subscribers see the
    /// child control rather than the wrapper as the sender.
    /// </summary>
    private void mapControl_CenterMove(object sender, EventArgs e)
    {
      if (CenterMove != null) CenterMove(sender, e);
    }

    private void mapControl_CenterMoveEnd(object sender, EventArgs e)
    {
      if (CenterMoveEnd != null) CenterMoveEnd(sender, e);
    }

    private void mapControl_CenterMoveStart(object sender, EventArgs e)
    {
      if (CenterMoveStart != null) CenterMoveStart(sender, e);
    }

    private void mapControl_DoubleClick(object sender, EventArgs e)
    {
      if (DoubleClick != null) DoubleClick(sender, e);
    }

    private void mapControl_DownloadStatusChanged(object sender, EventArgs e)
    {
      if (DownloadStatusChanged != null) DownloadStatusChanged(sender, e);
    }

    private void mapControl_KeyDown(object sender, KeyEventArgs e)
    {
      if (KeyDown != null) KeyDown(sender, e);
    }

    private void mapControl_KeyUp(object sender, KeyEventArgs e)
    {
      if (KeyUp != null) KeyUp(sender, e);
    }

    private void mapControl_MouseDown(object sender, MouseEventArgs e)
    {
      if (MouseDown != null) MouseDown(sender, e);
    }

    private void mapControl_MouseEnter(object sender, EventArgs e)
    {
      if (MouseEnter != null) MouseEnter(sender, e);
    }

    private void mapControl_MouseLeave(object sender, EventArgs e)
    {
      if (MouseLeave != null) MouseLeave(sender, e);
    }

    private void mapControl_MouseMove(object sender, MouseEventArgs e)
    {
      if (MouseMove != null) MouseMove(sender, e);
    }

    private void mapControl_MouseUp(object sender, MouseEventArgs e)
    {
      if (MouseUp != null) MouseUp(sender, e);
    }

    private void mapControl_Resize(object sender, EventArgs e)
    {
      if (Resize != null) Resize(sender, e);
    }

    private void mapControl_ZoomChanged(object sender, EventArgs e)
    {
      if (ZoomChanged != null) ZoomChanged(sender, e);
    }

    private void googleControl_BrowserReadyChanged(object sender, EventArgs e)
    {
      // Readiness can change while the wrapper or a child is disposing or disposed; in that case
      // no visibility change or switch is attempted.
      if (IsDisposed || renderedControl.Disposing || renderedControl.IsDisposed || googleControl.Disposing || googleControl.IsDisposed) return;

      // The Google control's visibility serves as the record of which child is currently active.
      bool previouslyUsingGoogle = googleControl.Visible;
      // The wrapper acts only when readiness differs from that record, so a repeated notification
      // with the same state does nothing. For example, if readiness becomes true while Google is
      // hidden, Google is shown, the rendered map is hidden and Google becomes active.
      if (previouslyUsingGoogle != googleControl.IsBrowserReady)
      {
        googleControl.Visible = googleControl.IsBrowserReady;
        renderedControl.Visible = !googleControl.IsBrowserReady;
        // The cast gives both branches of the conditional the common interface type.
        SetMapControl(googleControl.IsBrowserReady ? googleControl : (IMapControl) renderedControl);
      }
    }

    #endregion Event Handler Methods

    public GoogleMapControlWrapper()
    {
      // Created before InitializeComponent and SetMapControl, because SetMapControl reads this
      // list.
      overlays = new List<IMapOverlay>();

      InitializeComponent();

      renderedControl = new Rendered2DMapControl();
      renderedControl.Dock = DockStyle.Fill;
      renderedControl.Visible = true;
      Controls.Add(renderedControl);

      googleControl = new GoogleMapsMapControl();
      googleControl.BrowserReadyChanged += new EventHandler(googleControl_BrowserReadyChanged);

      googleControl.Dock = DockStyle.Fill;
      googleControl.Visible = false;
      Controls.Add(googleControl);

      // With no previous control, SetMapControl skips the copy-from-old branch and only loads the
      // still-empty overlay list and wires the events.
      SetMapControl(renderedControl);

      // May have to switch to the Google control as soon as its available, since it can take over a minute to load on certain machines
      googleControl_BrowserReadyChanged(this, new EventArgs());

      // Detaches forwarding from the active child, then disposes each child not already disposed.
      this.Disposed += delegate(object sender, EventArgs e)
      {
        RemoveMapControlEventListeners();
        if (!renderedControl.IsDisposed) renderedControl.Dispose();
        if (!googleControl.IsDisposed) googleControl.Dispose();
      };
    }

    public GoogleMapsMapControl.MapTypes MapType
    {
      // Write-only. It always goes to the Google control, even while the rendered map is active,
      // so the type is already set when Google takes over.
      set { googleControl.MapType = value; }
    }

    #region IMapControl Members

    public bool CanMouseDrag
    {
      get { return mapControl.CanMouseDrag; }
      set { mapControl.CanMouseDrag = value; }
    }

    public MapCursor DraggableCursor
    {
      get { return mapControl.DraggableCursor; }
      set { mapControl.DraggableCursor = value; }
    }

    public MapCursor DraggingCursor
    {
      get { return mapControl.DraggingCursor; }
      set { mapControl.DraggingCursor = value; }
    }

    public IGPSLocation Center
    {
      get { return mapControl.Center; }
      set { mapControl.Center = value; }
    }

    public Control Control
    {
      // Returns the wrapper itself rather than the active child, so hosts place the wrapper and
      // keep it across switches.
      get { return this; }
    }

    public double DownloadStatus
    {
      get { return mapControl.DownloadStatus; }
    }

    public string HelpText
    {
      get { return mapControl.HelpText; }
      set { mapControl.HelpText = value; }
    }

    public IGPSBounds MapBounds
    {
      get { return mapControl.MapBounds; }
    }

    public IMapProjection MapProjection
    {
      get { return mapControl.MapProjection; }
    }

    public double MaximumZoom
    {
      get { return mapControl.MaximumZoom; }
    }

    public double Zoom
    {
      get { return mapControl.Zoom; }
      set { mapControl.Zoom = value; }
    }

    public event EventHandler CenterMove;

    public event EventHandler CenterMoveEnd;

    public event EventHandler CenterMoveStart;

    public event EventHandler DoubleClick;

    public event EventHandler DownloadStatusChanged;

    /// <summary>
    /// These events are declared with new and hide the base Control events. Code that subscribes
    /// through a Control-typed reference gets the base events, not the forwarded ones.
    /// </summary>
    public new event KeyEventHandler KeyDown;

    public new event KeyEventHandler KeyUp;

    public new event MouseEventHandler MouseDown;

    public new event EventHandler MouseEnter;

    public new event EventHandler MouseLeave;

    public new event MouseEventHandler MouseMove;

    public new event MouseEventHandler MouseUp;

    public new event EventHandler Resize;

    public event EventHandler ZoomChanged;

    public void AddOverlay(IMapOverlay overlay)
    {
      // Recorded in the master list as well as on the active control, so a later switch restores
      // it.
      overlays.Add(overlay);
      mapControl.AddOverlay(overlay);
    }

    public void AddOverlays(ICollection<IMapOverlay> overlays)
    {
      // The parameter shadows the field, hence the this qualifier.
      this.overlays.AddRange(overlays);
      mapControl.AddOverlays(overlays);
    }

    public void ClearOverlays()
    {
      overlays.Clear();
      mapControl.ClearOverlays();
    }

    public double ComputeZoomToFit(IGPSBounds bounds)
    {
      return mapControl.ComputeZoomToFit(bounds);
    }

    public void PanBy(Point pixels)
    {
      mapControl.PanBy(pixels);
    }

    public void PanTo(IGPSLocation location)
    {
      mapControl.PanTo(location);
    }

    // Called when there are changes to our map overlays
    public void RefreshMap()
    {
      mapControl.RefreshMap();
      // When the rendered map is active, the hidden Google control is refreshed as well.
      if (mapControl != googleControl) googleControl.RefreshMap();
    }

    public void RemoveOverlay(IMapOverlay overlay)
    {
      // List.Remove drops only the first match, so an overlay added twice leaves one copy in the
      // master list.
      overlays.Remove(overlay);
      mapControl.RemoveOverlay(overlay);
    }

    public void RemoveOverlays(ICollection<IMapOverlay> overlays)
    {
      // One occurrence is removed per item passed in, matching RemoveOverlay.
      foreach (IMapOverlay overlay in overlays)
        this.overlays.Remove(overlay);

      mapControl.RemoveOverlays(overlays);
    }

    public void SetLocation(IGPSLocation center, double zoom)
    {
      mapControl.SetLocation(center, zoom);
    }

    public void ZoomIn()
    {
      mapControl.ZoomIn();
    }

    public void ZoomOut()
    {
      mapControl.ZoomOut();
    }

    #endregion IMapControl Members

    /// <summary>
    /// Sets which map control to use and keeps all event listeners updated
    /// </summary>
    private void SetMapControl(IMapControl newMapControl)
    {
      // Must run before the field is replaced, because the removal works on whatever mapControl
      // currently holds.
      RemoveMapControlEventListeners();
      IMapControl old = this.mapControl;

      mapControl = newMapControl;

      // If we already had a map, copy its beginning location and restore it with the new map control
      if (old != null)
      {
        // Center and bounds are read from the old control before anything on it is changed.
        IGPSLocation center = old.Center;
        IGPSBounds bounds = old.MapBounds;

        // Remove from old
        old.ClearOverlays();

        // Add to new
        mapControl.CanMouseDrag = old.CanMouseDrag;
        mapControl.DraggableCursor = old.DraggableCursor;
        mapControl.DraggingCursor = old.DraggingCursor;
        // The new zoom is not copied from the old control. It is computed by fitting the old
        // visible bounds with the new control.
        mapControl.SetLocation(center, mapControl.ComputeZoomToFit(bounds));
        mapControl.HelpText = old.HelpText;
      }

      // Set overlays
      mapControl.ClearOverlays();
      // Clearing and then loading the master list leaves the new control with exactly the
      // wrapper's overlays.
      mapControl.AddOverlays(overlays);

      // Attached last, so events that the new control raises during the setup calls above are not
      // forwarded.
      AddMapControlEventListeners();
    }

    /// <summary>
    /// Remove our events from whatever the old control was
    /// </summary>
    private void RemoveMapControlEventListeners()
    {
      // mapControl is still null on the first SetMapControl call.
      if (mapControl == null) return;

      mapControl.CenterMove -= mapControl_CenterMove;
      mapControl.CenterMoveEnd -= mapControl_CenterMoveEnd;
      mapControl.CenterMoveStart -= mapControl_CenterMoveStart;
      mapControl.DoubleClick -= mapControl_DoubleClick;
      mapControl.DownloadStatusChanged -= mapControl_DownloadStatusChanged;
      mapControl.KeyDown -= mapControl_KeyDown;
      mapControl.KeyUp -= mapControl_KeyUp;
      mapControl.MouseDown -= mapControl_MouseDown;
      mapControl.MouseEnter -= mapControl_MouseEnter;
      mapControl.MouseLeave -= mapControl_MouseLeave;
      mapControl.MouseMove -= mapControl_MouseMove;
      mapControl.MouseUp -= mapControl_MouseUp;
      mapControl.Resize -= mapControl_Resize;
      mapControl.ZoomChanged -= mapControl_ZoomChanged;
    }

    /// <summary>
    /// Add our events to the current control
    /// </summary>
    private void AddMapControlEventListeners()
    {
      if (mapControl == null) return;

      mapControl.CenterMove += new EventHandler(mapControl_CenterMove);
      mapControl.CenterMoveEnd += new EventHandler(mapControl_CenterMoveEnd);
      mapControl.CenterMoveStart += new EventHandler(mapControl_CenterMoveStart);
      mapControl.DoubleClick += new EventHandler(mapControl_DoubleClick);
      mapControl.DownloadStatusChanged += new EventHandler(mapControl_DownloadStatusChanged);
      mapControl.KeyDown += new KeyEventHandler(mapControl_KeyDown);
      mapControl.KeyUp += new KeyEventHandler(mapControl_KeyUp);
      mapControl.MouseDown += new MouseEventHandler(mapControl_MouseDown);
      mapControl.MouseEnter += new EventHandler(mapControl_MouseEnter);
      mapControl.MouseLeave += new EventHandler(mapControl_MouseLeave);
      mapControl.MouseMove += new MouseEventHandler(mapControl_MouseMove);
      mapControl.MouseUp += new MouseEventHandler(mapControl_MouseUp);
      mapControl.Resize += new EventHandler(mapControl_Resize);
      mapControl.ZoomChanged += new EventHandler(mapControl_ZoomChanged);
    }

    #region Component Designer generated code

    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      // Only the designer container is disposed here; the two children are disposed by the
      // Disposed handler set in the constructor.
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
    }

    #endregion Component Designer generated code
  }
}
