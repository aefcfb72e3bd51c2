/*
 * A Windows Forms map control that keeps a GPS center and a zoom level and paints a stack of draw
 * layers for each paint request, then a help-text strip on top. Overlay containers (polylines,
 * markers, info boxes) receive added and removed overlays and are hit-tested under the mouse
 * pointer to pick one highlighted overlay. Mouse, keyboard and wheel input changes the center or
 * zoom through the Center and Zoom setters, which raise change events, redo the hit test and
 * repaint. Pointer events go to the highlighted overlay by calling its handler methods by name at
 * runtime. Zoom runs backwards: lower values show more detail, so zooming in subtracts from Zoom.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using DravoVanSoftware.Common.Data.GPS;
using DravoVanSoftware.Common.Visuals.Mapping;
using DravoVanSoftware.SportTracks.UI.Controls.Mapping.DrawLayers;
using DravoVanSoftware.Common.Visuals;

namespace DravoVanSoftware.SportTracks.UI.Controls.Mapping
{
  /// <summary>
  /// Map control class that paints map layers with overlays.
  /// </summary>
  public class Rendered2DMapControl : UserControl, IMapControl
  {
#region TiledImageMapProjection
    /// <summary>
    /// Projection used unless a subclass overrides MapProjection. It turns the control's zoom into
    /// a Mercator level by subtracting it from MaximumZoom. For example, Zoom 14 with MaximumZoom
    /// 17 passes 3, and Zoom -4 passes 21.
    /// </summary>
    private class DefaultMapProjection : IMapProjection
    {
      readonly private int tileSize;
      /// <summary>
      /// Kept so that the virtual MaximumZoom is read on each call, so a subclass that overrides it
      /// changes the projection too.
      /// </summary>
      readonly private Rendered2DMapControl mapControl;

      public DefaultMapProjection(int tileSize, Rendered2DMapControl mapControl)
      {
        this.tileSize = tileSize;
        this.mapControl = mapControl;
      }

      public Point GPSToPixel(IGPSLocation origin, double zoomLevel, IGPSLocation gps)
      {
        return MercatorMapProjection.GPSToPixel(tileSize, origin, mapControl.MaximumZoom - zoomLevel, gps);
      }

      public IGPSLocation PixelToGPS(IGPSLocation origin, double zoomLevel, Point pixel)
      {
        return MercatorMapProjection.PixelToGPS(tileSize, origin, mapControl.MaximumZoom - zoomLevel, pixel);
      }
    }
#endregion

#region Public Methods and Properties
    /// <summary>
    /// Create a new map control
    /// </summary>
    public Rendered2DMapControl()
    {
      // Double buffering together with painting only in WM_PAINT keeps repaints from flickering.
      // Transparent back color support is needed for the BackColor assignment below.
      SetStyle(ControlStyles.SupportsTransparentBackColor, true);
      SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
      SetStyle(ControlStyles.AllPaintingInWmPaint, true);

      bRedraw = true;
      helpText = "";

      InitializeComponent();

      this.Font = new Font("Arial", 11.5f, GraphicsUnit.Pixel);

      BackColor = Color.Transparent;
      ResizeRedraw = true;
      
      // Built after InitializeComponent and before any layer, because layers and hit tests reach
      // the projection through MapProjection.
      defaultProjection = new DefaultMapProjection(TILE_SIZE, this);

      // center must be set before the layers are added and before any input arrives. The Center
      // setter reads its degrees, and the key handlers test it for null.
      center = new GPSLocation(0.0f, 0.0f);
      zoom = 14;

      drawLayers = new List<IMapDrawLayer>();
      overlayContainers = new List<IMapOverlayContainer>();
      disposableItems = new List<IDisposable>();

      // Layers and containers that implement IDisposable are collected by AddDrawLayer and
      // AddMapOverlayContainer and disposed together when the control is disposed.
      this.Disposed += delegate(object sender, EventArgs e) { DisposeItems(); };
      panDragHandler = new MousePanDragHandler(this);
      // The number is the layer's z order. Layers paint in ascending order and are hit-tested in
      // descending order, so info boxes (2000) sit above markers (1000), which sit above polylines
      // (100). Each of these objects is registered both as a draw layer and as an overlay
      // container.
      MapPolylinesDrawLayer polyLayer = new MapPolylinesDrawLayer(this, 100);
      AddDrawLayer(polyLayer);
      AddMapOverlayContainer(polyLayer);

      MapMarkersDrawLayer markerLayer = new MapMarkersDrawLayer(this, 1000);
      AddDrawLayer(markerLayer);
      AddMapOverlayContainer(markerLayer);

      MapInfoBoxDrawLayer infoLayer = new MapInfoBoxDrawLayer(this, 2000);
      AddDrawLayer(infoLayer);
      AddMapOverlayContainer(infoLayer);

      AddDrawLayer(new LegendDrawLayer(this));
    }

    /// <summary>
    /// While suspended, OnPaint skips drawing. The flag is not counted: one EndUpdate resumes
    /// painting however many BeginUpdate calls came before it.
    /// </summary>
    public void BeginUpdate()
    {
      bRedraw = false;
    }

    public void EndUpdate()
    {
      // Invalidates only when painting was actually suspended, so a lone EndUpdate does not force
      // a repaint.
      if (!bRedraw)
      {
        bRedraw = true;
        Invalidate();
      }
    }

    public double DownloadStatus
    {
      get
      {
        return downloadStatus;
      }
      set
      {
        // DownloadStatusChanged fires only when the value really changes, so setting the same
        // value again is silent.
        if (downloadStatus != value)
        {
          downloadStatus = value;
          if (DownloadStatusChanged != null)
          {
            DownloadStatusChanged(this, new EventArgs());
          }
        }
      }
    }

    public string HelpText
    {
      get
      {
        return helpText;
      }
      set
      {
        // Null is stored as an empty string. DrawHelpText treats an empty string as "no help
        // strip".
        if (value == null) { value = ""; }
        if (helpText != value)
        {
          helpText = value;
          // Only the strip along the top edge is repainted, not the whole map.
          Invalidate(HelpTextRectangle);
        }
      }
    }
    
    /// <summary>
    /// Indicates whether the map can be dragged with the mouse.
    /// </summary>
    public bool CanMouseDrag
    {
      get
      {
        return panDragHandler.CanDrag;
      }
      set
      {
        panDragHandler.CanDrag = value;
      }
    }

    public MapCursor DraggableCursor
    {
      get
      {
        return panDragHandler.DraggableCursor;
      }
      set
      {
        panDragHandler.DraggableCursor = value;
      }
    }

    public MapCursor DraggingCursor
    {
      get
      {
        return panDragHandler.DraggingCursor;
      }
      set
      {
        panDragHandler.DraggingCursor = value;
      }
    }

    public Control Control
    {
      get
      {
        return this;
      }
    }

    public virtual IMapProjection MapProjection
    {
      get
      {
        return defaultProjection;
      }
    }

    public IGPSLocation Center
    {
      get
      {
        return center;
      }
      set
      {
        // A null center resets the map to latitude 0, longitude 0 rather than throwing.
        if (value == null) { value = new GPSLocation(0.0f, 0.0f); }
        if ((center.LatitudeDegrees != value.LatitudeDegrees) ||
            (center.LongitudeDegrees != value.LongitudeDegrees))
        {
          // Stores its own GPSLocation built from the degrees, not the caller's instance.
          center = new GPSLocation(value.LatitudeDegrees, value.LongitudeDegrees);
          if (CenterMove != null)
          {
            CenterMove(this, new EventArgs());
          }
          // During a mouse drag, CenterMoveEnd is held back on each step. FinishPanDrag raises it
          // once when the drag ends, and only if the map moved.
          if (!panDragHandler.IsDragging)
          {
            if (CenterMoveEnd != null)
            {
              CenterMoveEnd(this, new EventArgs());
            }
          }
          // SetLocation sets ignoreSetHighlighted so that hit testing runs once, after both center
          // and zoom have changed.
          if (!ignoreSetHighlighted)
          {
            SetHighlighted(HitTestOverlayContainers());
            UpdateCursor();
          }
          Invalidate();
        }
      }
    }

    public void PanTo(IGPSLocation location)
    {
      Center = location;
    }

    /// <summary>
    /// Move the map center by the specified number of pixels.
    /// Takes map projection and the zoom level into account
    /// when figuring out the move direction and amount.
    /// </summary>
    /// <param name="pixels">Number of pixels to move the map center</param>
    public void PanBy(Point pixels)
    {
      // The first pan step of a drag (dragging but not yet moved) raises CenterMoveStart before
      // the center changes. Keyboard pans never raise it.
      if (panDragHandler.IsDragging && !panDragHandler.HasMoved)
      {
        if (CenterMoveStart != null)
        {
          CenterMoveStart(this, new EventArgs());
        }
      }
      Center = MapUtils.CalculateOffsetLocation(MapProjection, zoom, center, pixels);
    }

    public double Zoom
    {
      get
      {
        return zoom;
      }
      set
      {
        // Clamps into [MinimumZoom, MaximumZoom]. With the defaults, 20 becomes 17 and -5 becomes
        // -4. Events fire only if the clamped value differs.
        value = Math.Max(Math.Min(value, MaximumZoom), MinimumZoom);
        if (zoom != value)
        {
          zoom = value;
          if (ZoomChanged != null)
          {
            ZoomChanged(this, new EventArgs());
          }
          if (!ignoreSetHighlighted)
          {
            SetHighlighted(HitTestOverlayContainers());
            UpdateCursor();
          }
          Invalidate();
        }
      }
    }

    public virtual double MaximumZoom {
      get
      {
        return 17;
      }
    }

    public void ZoomIn()
    {
      // Zooming in lowers the zoom value. With fractional zoom the step is a quarter level: 14
      // becomes 13.75.
      double zoomStep = SupportsFractionalZoom ? 0.25 : 1.0;
      Zoom -= zoomStep;
    }

    public void ZoomOut()
    {
      double zoomStep = SupportsFractionalZoom ? 0.25 : 1.0;
      Zoom += zoomStep;
    }

    public void SetLocation(IGPSLocation center, double zoom)
    {
      // The previous flag is restored in finally, so a caller that already suppressed highlighting
      // stays suppressed. In that case the SetHighlighted call below returns without doing
      // anything.
      bool previousIgnoreSetHighlighted = ignoreSetHighlighted;
      try
      {
        ignoreSetHighlighted = true;
        Center = center;
        Zoom = zoom;
      }
      finally
      {
        ignoreSetHighlighted = previousIgnoreSetHighlighted;
      }
      SetHighlighted(HitTestOverlayContainers());
      UpdateCursor();
    }

    public IGPSBounds MapBounds
    {
      get
      {
        return MapUtils.GetBounds(MapProjection, Zoom, Center, Size);
      }
    }

    public double ComputeZoomToFit(IGPSBounds bounds)
    {
      IGPSLocation center = bounds.Center;
      // Two extra pixels per axis make the fit a little stricter than the visible area.
      Size controlPixelBounds = new Size(this.Width + 2, this.Height + 2);
      double zoomStep = SupportsFractionalZoom ? 0.25 : 1.0;
      // Searches from the most detailed zoom toward the least and returns the first level whose
      // view, centered on the bounds, holds both the north-west and the south-east corners. With
      // fractional zoom it tries -4, -3.75, -3.5 and so on. If nothing below MaximumZoom fits,
      // MaximumZoom itself is returned without being tested.
      for (double newZoom = MinimumZoom; newZoom < MaximumZoom; newZoom += zoomStep)
      {
        IGPSBounds newBounds = MapUtils.GetBounds(MapProjection, newZoom, center, controlPixelBounds);
        if (newBounds.Contains(bounds.NorthWest) && newBounds.Contains(bounds.SouthEast))
        {
          return newZoom;
        }
      }
      return MaximumZoom;
    }

    public void AddOverlay(IMapOverlay overlay)
    {
      AddOverlays(new IMapOverlay[] { overlay });
    }

    public void AddOverlays(ICollection<IMapOverlay> overlays)
    {
      // Each overlay is offered to every container. The containers are outside this code, so which
      // overlay types each one keeps is up to them.
      foreach (IMapOverlayContainer overlayContainer in overlayContainers)
      {
        overlayContainer.Add(overlays);
      }
    }

    public void RemoveOverlay(IMapOverlay overlay)
    {
      // The highlight is dropped first so the overlay gets its mouse-leave call while it is still
      // on the map.
      if (highlighted == overlay)
      {
        SetHighlighted(null);
      }
      RemoveOverlays(new IMapOverlay[] { overlay });
    }

    public void RemoveOverlays(ICollection<IMapOverlay> overlays)
    {
      foreach (IMapOverlayContainer overlayContainer in overlayContainers)
      {
        overlayContainer.Remove(overlays);
      }
    }

    public void ClearOverlays()
    {
      // Clears the highlight before emptying the containers, so no removed overlay stays
      // highlighted.
      SetHighlighted(null);
      foreach (IMapOverlayContainer overlayContainer in overlayContainers)
      {
        overlayContainer.Clear();
      }
    }

    public virtual void RefreshMap()
    {
    }

    public event EventHandler DownloadStatusChanged;
    public event EventHandler CenterMoveStart;
    public event EventHandler CenterMove;
    public event EventHandler CenterMoveEnd;
    public event EventHandler ZoomChanged;

    /// <summary>
    /// The explicit IMapControl events forward to the matching Control events, so subscribers
    /// through the interface get the same notifications as direct subscribers.
    /// </summary>
    event KeyEventHandler IMapControl.KeyDown
    {
      add
      {
        KeyDown += value;
      }
      remove
      {
        KeyDown -= value;
      }
    }

    event KeyEventHandler IMapControl.KeyUp
    {
      add
      {
        KeyUp += value;
      }
      remove
      {
        KeyUp -= value;
      }
    }

    event EventHandler IMapControl.Resize
    {
      add
      {
        Resize += value;
      }
      remove
      {
        Resize -= value;
      }
    }

    event EventHandler IMapControl.MouseEnter
    {
      add
      {
        MouseEnter += value;
      }
      remove
      {
        MouseEnter -= value;
      }
    }

    event EventHandler IMapControl.MouseLeave
    {
      add
      {
        MouseLeave += value;
      }
      remove
      {
        MouseLeave -= value;
      }
    }

    event EventHandler IMapControl.DoubleClick
    {
      add
      {
        DoubleClick += value;
      }
      remove
      {
        DoubleClick -= value;
      }
    }

    event MouseEventHandler IMapControl.MouseDown
    {
      add
      {
        MouseDown += value;
      }
      remove
      {
        MouseDown -= value;
      }
    }

    event MouseEventHandler IMapControl.MouseUp
    {
      add
      {
        MouseUp += value;
      }
      remove
      {
        MouseUp -= value;
      }
    }

    event MouseEventHandler IMapControl.MouseMove
    {
      add
      {
        MouseMove += value;
      }
      remove
      {
        MouseMove -= value;
      }
    }

    #endregion

#region Formatting Constants
    /// <summary>
    /// Pixel size of one map tile, passed to the Mercator projection.
    /// </summary>
    private static int TILE_SIZE = 256;
    
    /// <summary>
    /// Alpha 140 makes the help strip a semi-transparent black band over the map.
    /// </summary>
    private static Color helpTextBackColor = Color.FromArgb(140, 0, 0, 0);
    private static Color helpTextForeColor =  Color.FromArgb(255, 255, 255);
    private static Size helpTextMargin = new Size(1, 1);
    private static int helpTextHeight = 22;
#endregion

#region Protected Methods and Properties
    /// <summary>
    /// Decides the step used by ZoomIn, ZoomOut, the mouse wheel and ComputeZoomToFit: 0.25 when
    /// true, 1.0 when false.
    /// </summary>
    protected virtual bool SupportsFractionalZoom
    {
      get 
      { 
        return true; 
      }
    }

    protected virtual double MinimumZoom
    {
      get
      {
        return -4;
      }
    }

    internal void AddDrawLayer(IMapDrawLayer drawLayer)
    {
      drawLayers.Add(drawLayer);
      // Re-sorted on each add so that DrawControlContent can paint in list order. List.Sort is not
      // stable, so layers with equal ZOrder may swap places.
      drawLayers.Sort(new ZOrderMapDrawLayerComparer());
      // The same object is often added both as a layer and as a container. The Contains check
      // keeps it from being disposed twice.
      if (drawLayer is IDisposable && !disposableItems.Contains((IDisposable)drawLayer))
      {
        disposableItems.Add((IDisposable)drawLayer);
      }
    }

    internal void AddMapOverlayContainer(IMapOverlayContainer overlayContainer)
    {
      overlayContainers.Add(overlayContainer);
      // Ascending ZOrder. HitTestOverlayContainers walks this list from the end so the topmost
      // container wins.
      overlayContainers.Sort(new ZOrderMapOverlayContainerComparer());
      if (overlayContainer is IDisposable && !disposableItems.Contains((IDisposable)overlayContainer))
      {
        disposableItems.Add((IDisposable)overlayContainer);
      }
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      // base.OnPaint still runs while updates are suspended, so Paint subscribers are notified
      // even when the map is not drawn.
      if (!bRedraw) { return; }
      DrawControl(e.Graphics, ClientRectangle, e.ClipRectangle);
    }

    /// <summary>
    /// Handles map zoom (+/-) key presses
    /// </summary>
    protected override void OnKeyPress(KeyPressEventArgs e)
    {
      if (center == null)
      {
        return;
      }
      double zoomOld = Zoom;
      switch (e.KeyChar)
      {
        case '-': ZoomOut(); break;
        case '+':
        case '=': ZoomIn(); break;
      }
      // Marked handled only if the zoom really changed. At a zoom limit the key stays unhandled.
      e.Handled = zoomOld != Zoom;
    }

    /// <summary>
    /// Handles map panning (arrow) key presses.  Without this method here,
    /// those key events wouldn't even make it to the appropriate
    /// event handler.
    /// </summary>
    protected override bool IsInputKey(Keys keyData)
    {
      switch (keyData)
      {
        case Keys.Up:
        case Keys.Down:
        case Keys.Left:
        case Keys.Right: 
          return true;
      }
      return base.IsInputKey(keyData);
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
      if (center == null)
      {
        return;
      }
      // Refreshed first so that pressing Shift shows the draggable cursor at once.
      UpdateCursor();
      switch (e.KeyCode)
      {
        case Keys.Up:
          // Each arrow pans by one sixth of the client size, with opposite signs for opposite
          // keys. For a 346x258 control, Up pans by (0, 43) and Left by (57, 0).
          PanBy(new Point(0, ClientSize.Height / 6));
          e.Handled = true;
          break;
        case Keys.Down:
          PanBy(new Point(0, -ClientSize.Height / 6));
          e.Handled = true;
          break;
        case Keys.Left:
          PanBy(new Point(ClientSize.Width / 6, 0));
          e.Handled = true;
          break;
        case Keys.Right:
          PanBy(new Point(-ClientSize.Width / 6, 0));
          e.Handled = true;
          break;
        case Keys.F5:
          RefreshMap();
          e.Handled = true;
          break;
        case Keys.ShiftKey:
          break;
      }
      // Keys handled here never reach base.OnKeyDown, so KeyDown subscribers do not see arrows or
      // F5.
      if (!e.Handled)
      {
        base.OnKeyDown(e);
      }
    }

    protected override void OnKeyUp(KeyEventArgs e)
    {
      UpdateCursor();
      switch (e.KeyCode)
      {
        // Shift releases are not passed on to the base handler, so KeyUp subscribers never see
        // them. They only refresh the cursor above.
        case Keys.ShiftKey:
          break;
        default:
          base.OnKeyUp(e);
          break;
      }
    }

    protected override void OnMouseEnter(EventArgs e)
    {
      SetHighlighted(HitTestOverlayContainers());
      UpdateCursor();
      base.OnMouseEnter(e);
    }

    protected override void OnMouseLeave(EventArgs e)
    {
      SetHighlighted(null);
      // Leaving the control ends any drag in progress, which raises CenterMoveEnd if the map
      // moved.
      FinishPanDrag();
      UpdateCursor();
      base.OnMouseLeave(e);
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      DateTime mouseDownTime = DateTime.Now;
      SetHighlighted(HitTestOverlayContainers());
      // Only MapMarker overlays take mouse-down. A press on any other overlay, or on empty map,
      // goes to the base handler. In that case a drag starts only when CanMouseDrag is true.
      if (highlighted != null && CanOverlayMouseDown(highlighted))
      {
        // If this press completes a double click, the marker does not get a second mouse-down.
        // Dragging may still start.
        if (!lastClick.IsDoubleClick(mouseDownTime, e))
        {
          OnOverlayMouseDown(highlighted);
        }
        if (CanMouseDrag)
        {
          panDragHandler.StartDragging();
        }
      }
      else
      {
        base.OnMouseDown(e);
        if (CanMouseDrag)
        {
          panDragHandler.StartDragging();
        }
      }
      UpdateCursor();
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      DateTime mouseUpTime = DateTime.Now;
      // Checked before the current click is recorded, so the comparison is against the previous
      // click.
      bool isDoubleClick = lastClick.IsDoubleClick(mouseUpTime, e);
      lastClick.RecordClick(mouseUpTime, e);
      SetHighlighted(HitTestOverlayContainers());
      if (highlighted != null && CanOverlayMouseUp(highlighted))
      {
        if (!isDoubleClick)
        {
          OnOverlayMouseUp(highlighted);
        }
      }
      else
      {
        base.OnMouseUp(e);
      }
      // Click notifications go to any highlighted overlay, not only markers, unless this release
      // is part of a double click.
      if (highlighted != null && !isDoubleClick)
      {
        OnOverlayClick(highlighted, GetGpsLocation(e.Location));
      }
      // Ending the drag after the overlay callbacks means CenterMoveEnd fires last.
      FinishPanDrag();
      UpdateCursor();
    }

    protected override void OnMouseDoubleClick(MouseEventArgs e)
    {
      if (highlighted != null)
      {
        // Delivers the mouse-up that OnMouseUp held back for the second click, then the
        // double-click call.
        OnOverlayMouseUp(highlighted);
        OnOverlayDblClick(highlighted, GetGpsLocation(e.Location));
      }
      else
      {
        base.OnMouseDoubleClick(e);
      }
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
      // While dragging, MouseMove subscribers are not notified.
      if (!panDragHandler.IsDragging)
      {
        base.OnMouseMove(e);
      }
      // When the drag handler reports that it is panning, hit testing is skipped.
      if (panDragHandler.HandleDragging())
      {
        UpdateCursor();
      }
      else
      {
        SetHighlighted(HitTestOverlayContainers());
        UpdateCursor();
      }
    }

    protected override void OnMouseWheel(MouseEventArgs e)
    {
      base.OnMouseWheel(e);
      if (center == null || e.Delta == 0 || !ClientRectangle.Contains(e.Location))
      {
        return;
      }
      
      // Wheel toward the user (negative delta) zooms out. For example, delta -120 at zoom 14 with
      // fractional zoom gives 14.25.
      double zoomDelta = (e.Delta < 0 ? 1 : -1) * (SupportsFractionalZoom ? 0.25 : 1.0);
      double newZoom = Math.Max(Math.Min(zoom + zoomDelta, MaximumZoom), MinimumZoom);
      if (newZoom == zoom)
      {
        return;
      }

      // Offset of the pointer from the control's center in pixels. For a 400x300 control with the
      // pointer at (300, 100) this is (100, -50).
      Point cursorOffset = this.PointToClient(MousePosition);
      cursorOffset.Offset(-Width / 2, -Height / 2);

      // Keeps the ground under the pointer fixed. It finds the GPS point under the pointer at the
      // old zoom, then picks as new center the point that lies the opposite offset from it at the
      // new zoom.
      IGPSLocation gpsCenter = MapProjection.PixelToGPS(center, zoom, cursorOffset);
      IGPSLocation newCenter = MapProjection.PixelToGPS(gpsCenter, newZoom, new Point(-cursorOffset.X, -cursorOffset.Y));
      SetLocation(newCenter, newZoom);
      UpdateCursor();
    }

    protected virtual void DrawControl(Graphics graphics, Rectangle drawRect, Rectangle clipRect)
    {
      // A minimized or zero-size control paints nothing.
      if (drawRect.Width <= 0 || drawRect.Height <= 0) { return; }

      DrawControlContent(graphics, drawRect, clipRect);

      // Drawn after the layers so the help strip sits above all map content.
      DrawHelpText(graphics, drawRect, clipRect);
    }

    protected virtual void DrawControlContent(Graphics graphics, Rectangle drawRect, Rectangle clipRect)
    {
      // One context per paint carries the paint Graphics and a snapshot of center and zoom. Each
      // layer therefore draws with the same values, even if one of them changes the center during
      // the pass.
      using (MapDrawContext mapDrawContext = new MapDrawContext(graphics, drawRect, clipRect, center, zoom, this, MapProjection))
      {
        foreach (IMapDrawLayer drawLayer in drawLayers)
        {
          drawLayer.Draw(mapDrawContext);
        }
      }
    }

    private void DrawHelpText(Graphics graphics, Rectangle drawRect, Rectangle clipRect)
    {
      if (helpText.Length == 0) { return; }
      
      Rectangle helpRect = HelpTextRectangle;
      
      using (Brush back = new SolidBrush(helpTextBackColor))
      {
        graphics.FillRectangle(back, helpRect);
      }
      
      StringFormat format = new StringFormat(StringFormatFlags.NoWrap);
      format.Alignment = StringAlignment.Center;
      format.LineAlignment = StringAlignment.Center;
      using (Brush fore = new SolidBrush(helpTextForeColor))
      {
        using (Font font = new Font("Arial", 14, GraphicsUnit.Pixel))
        {
          graphics.DrawString(helpText, font, fore, helpRect, format);
        }
      }
    }

    private Rectangle HelpTextRectangle
    {
      get
      {
        // A full-width strip inset by the margin. For Width 346 this is x 1, y 1, width 344,
        // height 22.
        return new Rectangle(helpTextMargin.Width, helpTextMargin.Height, Width - 2 * helpTextMargin.Width, helpTextHeight);
      }
    }
#endregion

#region Private Methods
    private IGPSLocation GetGpsLocation(Point pixel)
    {
      // Converts a client pixel to GPS by measuring it from the control's center. At 346x258,
      // pixel (200, 100) becomes offset (27, -29).
      return MapProjection.PixelToGPS(Center, Zoom, new Point(pixel.X - Width / 2, pixel.Y - Height / 2));
    }

    private void FinishPanDrag()
    {
      if (panDragHandler.IsDragging)
      {
        if (panDragHandler.HasMoved)
        {
          if (CenterMoveEnd != null)
          {
            CenterMoveEnd(this, new EventArgs());
          }
        }
        panDragHandler.EndDragging();
          
      }
    }
  
    private void UpdateCursor()
    {
      // The last branch below computes the same value again when nothing else applies.
      Cursor newCursor = CanMouseDrag ? panDragHandler.DraggableCursorProxy.Cursor : Cursors.Default;
      // Priority order: the dragging cursor, then Shift held (draggable cursor), then a hand over
      // a highlighted overlay, then the default.
      if (panDragHandler.IsDragging)
      {
        newCursor = panDragHandler.DraggingCursorProxy.Cursor;
      }
      else if ((ModifierKeys & Keys.Shift) != 0)
      {
        newCursor = panDragHandler.DraggableCursorProxy.Cursor;
      }
      else if (highlighted != null)
      {
        newCursor = Cursors.Hand;
      }
      else
      {
        newCursor = CanMouseDrag ? panDragHandler.DraggableCursorProxy.Cursor : Cursors.Default;
      }
      Cursor = newCursor;
    }
    
    private void DisposeItems()
    {
      // Each collected layer and container is disposed once, and then the list is emptied.
      foreach (IDisposable disposableItem in disposableItems)
      {
        disposableItem.Dispose();
      }
      disposableItems.Clear();
    }

    private IMapOverlay HitTestOverlayContainers()
    {
      IMapOverlay overlay = null;
      Point point = PointToClient(MousePosition);
      // Walks the containers from highest ZOrder down and returns the first hit. The result is
      // null if the pointer is over no overlay.
      for (int i = overlayContainers.Count - 1; i >= 0; --i)
      {
        overlay = overlayContainers[i].HitTest(point);
        if (overlay != null)
        {
          break;
        }
      }
      return overlay;
    }

    private void SetHighlighted(IMapOverlay overlay)
    {
      // No-op while suppressed or when the overlay is unchanged. This keeps enter and leave calls
      // paired: one leave for the old overlay, then one enter for the new one.
      if (ignoreSetHighlighted || highlighted == overlay)
      {
        return;
      }
      if (highlighted != null)
      {
        OnOverlayMouseOut(highlighted);
      }
      highlighted = overlay;
      if (highlighted != null)
      {
        OnOverlayMouseOver(highlighted);
      }
    }

    private bool CanOverlayMouseDown(IMapOverlay overlay)
    {
      // Only markers take mouse-down and mouse-up. Presses on other overlays go to the control's
      // own handlers.
      return overlay is MapMarker;
    }

    private bool CanOverlayMouseUp(IMapOverlay overlay)
    {
      return overlay is MapMarker;
    }

    private void OnOverlayClick(IMapOverlay overlay, IGPSLocation location)
    {
      Point cursorPosition = PointToClient(MousePosition);
      // The MouseEventArgs use the buttons saved at the last marker mouse-down, because
      // OnOverlayMouseDown is the only place that sets mouseDownButtons.
      InvokeMethod(overlay, "OnClick", new object[] { new MouseEventArgs(mouseDownButtons, 1, cursorPosition.X, cursorPosition.Y, 0) });
    }

    private void OnOverlayDblClick(IMapOverlay overlay, IGPSLocation location)
    {
      Point cursorPosition = PointToClient(MousePosition);
      InvokeMethod(overlay, "OnDblClick", new object[] { new MouseEventArgs(mouseDownButtons, 2, cursorPosition.X, cursorPosition.Y, 0) });
    }

    private void OnOverlayMouseOver(IMapOverlay overlay)
    {
      InvokeMethod(overlay, "OnMouseEnter", null);
    }

    private void OnOverlayMouseOut(IMapOverlay overlay)
    {
      InvokeMethod(overlay, "OnMouseLeave", null);
    }

    private void OnOverlayMouseDown(IMapOverlay overlay)
    {
      // Saved for the later up, click and double-click calls. By then MouseButtons may no longer
      // show the released button.
      mouseDownButtons = MouseButtons;
      Point cursorPosition = PointToClient(MousePosition);
      InvokeMethod(overlay, "OnMouseDown", new object[] { new MouseEventArgs(mouseDownButtons, 1, cursorPosition.X, cursorPosition.Y, 0) });
    }

    private void OnOverlayMouseUp(IMapOverlay overlay)
    {
      Point cursorPosition = PointToClient(MousePosition);
      InvokeMethod(overlay, "OnMouseUp", new object[] { new MouseEventArgs(mouseDownButtons, 1, cursorPosition.X, cursorPosition.Y, 0) });
    }

    private object InvokeMethod(object obj, string methodName, object[] args)
    {
      if (obj == null)
      {
        return null;
      }

      try
      {
        // Calls a handler by name at runtime, so overlays need no shared interface for it. An
        // overlay without the method, or one whose handler throws, is ignored and the result is
        // null.
        return obj.GetType().InvokeMember(methodName, BindingFlags.InvokeMethod, null, obj, args);
      }
      catch (Exception)
      {
      }
      return null;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      SuspendLayout();
      // 
      // TiledImageMapControl
      // 
      this.Name = "TiledImageMapControl";
      this.Size = new System.Drawing.Size(346, 258);
      this.ResumeLayout(false);
    }
#endregion

#region Protected Types
    private class ZOrderMapDrawLayerComparer : IComparer<IMapDrawLayer>
    {
      #region IComparer<IMapDrawLayer> Members

      public int Compare(IMapDrawLayer x, IMapDrawLayer y)
      {
        // Ascending ZOrder, so lower values paint first and end up underneath.
        return x.ZOrder.CompareTo(y.ZOrder);
      }

      #endregion
    }

    private class ZOrderMapOverlayContainerComparer : IComparer<IMapOverlayContainer>
    {
      #region IComparer<IMapOverlayContainer> Members

      public int Compare(IMapOverlayContainer x, IMapOverlayContainer y)
      {
        return x.ZOrder.CompareTo(y.ZOrder);
      }

      #endregion
    }

    protected class MapDrawContext : IDisposable, IMapDrawContext
    {
      /// <summary>
      /// This overload takes center and zoom from the control and leaves graphics null, so the
      /// Graphics property creates one on first use.
      /// </summary>
      public MapDrawContext(Rectangle drawRect, Rectangle clipRect, IMapControl control, IMapProjection projection)
      {
        this.graphics = null;
        this.drawRect = drawRect;
        this.clipRect = clipRect;
        center = control.Center;
        zoomLevel = control.Zoom;
        this.control = control;
        this.projection = projection;
      }

      public MapDrawContext(Graphics graphics, Rectangle drawRect, Rectangle clipRect, IGPSLocation center, double zoomLevel, IMapControl control, IMapProjection projection)
      {
        this.graphics = graphics;
        this.drawRect = drawRect;
        this.clipRect = clipRect;
        this.center = center;
        this.zoomLevel = zoomLevel;
        this.control = control;
        this.projection = projection;
      }

      #region Private Members
      private Graphics graphics;
      private bool bCreatedGraphics;
      private Rectangle drawRect;
      private Rectangle clipRect;
      private IGPSLocation center;
      private double zoomLevel;
      private IMapControl control;
      private IMapProjection projection;
      #endregion

      #region IDisposable Members

      public void Dispose()
      {
        // Disposes only a Graphics this context created itself. A paint Graphics passed in is left
        // to its owner.
        if ((bCreatedGraphics) && (graphics != null))
        {
          graphics.Dispose();
        }
      }

      #endregion

      #region IMapDrawContext Members

      public Graphics Graphics
      {
        get
        {
          // Creates the Graphics lazily and remembers it, so later reads return the same instance
          // until Dispose.
          if (graphics == null)
          {
            bCreatedGraphics = true;
            graphics = control.Control.CreateGraphics();
          }
          return graphics;
        }
      }

      public Rectangle DrawRectangle
      {
        get
        {
          return drawRect;
        }
      }

      public Rectangle ClipRectangle
      {
        get
        {
          return clipRect;
        }
      }

      public Font Font
      {
        get
        {
          // Reads the control's current font, which the constructor sets to 11.5-pixel Arial.
          return control.Control.Font;
        }
      }

      public IMapProjection Projection
      {
        get
        {
          return projection;
        }
      }

      public IGPSLocation Center
      {
        get
        {
          return center;
        }
      }

      public double Zoom
      {
        get
        {
          return zoomLevel;
        }
      }
      #endregion
    }
#endregion

#region Fields
    /// <summary>
    /// False between BeginUpdate and EndUpdate. While false, OnPaint skips map drawing.
    /// </summary>
    private bool bRedraw;

    private IMapProjection defaultProjection;

    private double downloadStatus;

    private string helpText;
    
    private IGPSLocation center;
    private double zoom;
    
    private List<IMapDrawLayer> drawLayers;
    private List<IMapOverlayContainer> overlayContainers;

    private MousePanDragHandler panDragHandler;

    /// <summary>
    /// Set only inside SetLocation. While true, the Center and Zoom setters and SetHighlighted
    /// leave the highlight alone.
    /// </summary>
    private bool ignoreSetHighlighted;
    /// <summary>
    /// The overlay currently under the pointer, or null. It is the target of mouse callbacks and
    /// decides the hand cursor.
    /// </summary>
    private IMapOverlay highlighted;

    private IList<IDisposable> disposableItems;

    private MouseButtons mouseDownButtons;
    /// <summary>
    /// Remembers the previous mouse-up so that presses and releases can be told apart from double
    /// clicks.
    /// </summary>
    private ClickInfo lastClick = new ClickInfo();

    private System.ComponentModel.IContainer components;
#endregion
  }
}
