/*
 * Draws ChartDataSeries against one horizontal axis, a left vertical axis and any number of right
 * vertical axes, and turns mouse input into panning, zooming, point and range selection and
 * vertical point dragging. Painting and input are coupled through the control's Cursor: each paint
 * hit-tests and sets the cursor, and OnMouseDown reads that cursor to decide which gesture starts.
 * Gesture state lives in fields that are set on mouse down, advanced on mouse move and cleared on
 * mouse up. BeginUpdate and EndUpdate gate painting through one flag, so batched axis changes
 * cause a single repaint. SaveImage reuses the same paint routines on a bitmap by temporarily
 * overriding the draw size.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using DravoVanSoftware.Common.Data;
using DravoVanSoftware.Common.Visuals;
using DravoVanSoftware.Common.Properties;

namespace DravoVanSoftware.Common.Visuals.Chart
{
    /// <summary>
    /// The axes are created in the constructor and are handed this control. Series are drawn and
    /// hit-tested in list order, and only the first series hit by a click becomes selected.
    /// </summary>
    public class ChartBase : UserControl
    {
        #region Public Types

        /// <summary>
        /// Shared by SelectData, raised when a selection is set or cleared, and SelectingData,
        /// raised on each mouse move while a selection is being dragged.
        /// </summary>
        public delegate void SelectDataHandler(object sender, SelectDataEventArgs e);

        /// <summary>
        /// DataSeries is null when a click or a pan-click without movement cleared every selection.
        /// </summary>
        public class SelectDataEventArgs : EventArgs
        {
            private ChartDataSeries dataSeries;

            public SelectDataEventArgs(ChartDataSeries dataSeries)
            {
                this.dataSeries = dataSeries;
            }

            public ChartDataSeries DataSeries
            {
                get { return dataSeries; }
            }
        }

        /// <summary>
        /// Raised while a point is dragged vertically; handlers may rewrite MousePoint.
        /// </summary>
        public delegate void MovingDataHandler(object sender, MovingDataEventArgs e);

        /// <summary>
        /// PriorPoint is the last cursor position the chart recorded and MousePoint is the current
        /// one, both in client coordinates.
        /// </summary>
        public class MovingDataEventArgs : EventArgs
        {
            private ChartDataSeries dataSeries;
            private Point ptPrior;
            private Point ptMouse;

            public MovingDataEventArgs(ChartDataSeries dataSeries, Point ptPrior, Point ptMouse)
            {
                this.dataSeries = dataSeries;
                this.ptPrior = ptPrior;
                this.ptMouse = ptMouse;
            }

            public ChartDataSeries DataSeries
            {
                get { return dataSeries; }
            }

            public Point PriorPoint
            {
                get { return ptPrior; }
            }

            public Point MousePoint
            {
                get { return ptMouse; }
                // After the event returns, the chart takes MousePoint as its new last position, so
                // a handler that changes it shifts the baseline for the next drag delta.
                set { ptMouse = value; }
            }
        }

        /// <summary>
        /// Raised through ClickAxisLabel, so an axis can report a click on its label through the
        /// chart.
        /// </summary>
        public delegate void SelectAxisLabelHandler(object sender, AxisEventArgs e);

        /// <summary>
        /// Raised after the private AutozoomAxis has set an axis's origin and scale.
        /// </summary>
        public delegate void ZoomAxisHandler(object sender, AxisEventArgs e);

        public class AxisEventArgs : EventArgs
        {
            private IAxis axis;

            public AxisEventArgs(IAxis axis)
            {
                this.axis = axis;
            }

            public IAxis Axis
            {
                get { return axis; }
            }
        }

        /// <summary>
        /// The numeric order is a priority: the paint routines combine their results with Math.Max
        /// over the underlying values, so a later member wins. For example, Select (5) beats
        /// SizeHorizontal (2), and MovePoint beats every other member.
        /// </summary>
        public enum CursorType
        {
            Default,
            SizeVertical,
            SizeHorizontal,
            MoveRange,
            Hyperlink,
            Select,
            MovePoint
        }

        /// <summary>
        /// PaintInfoTip gives Min and Max a triangle glyph; the other members are drawn alike.
        /// </summary>
        private enum LabelType
        {
            Point,
            Start,
            End,
            Min,
            Max,
            Avg,
            Diff
        }
		#endregion

        #region Private variables
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Backing delegates for the public events; they are combined and removed under the
        /// synchronized accessors below and invoked by the protected On* methods.
        /// </summary>
        private SelectDataHandler m_SelectData, m_SelectingData;
        private MovingDataHandler m_MovingData;
        private SelectAxisLabelHandler m_SelectAxisLabel;
        private ZoomAxisHandler m_ZoomAxis;
        /// <summary>
        /// Last theme passed to ThemeChanged, also used for the border color; it may be null.
        /// </summary>
        private ITheme theme;
        internal IAxis xAxis;
        protected IAxis yAxis;
        /// <summary>
        /// Any add or remove relays out the axes through OnYAxisRightPropertyChanged; LayoutAxes
        /// walks these from last to first.
        /// </summary>
        protected ObservableCollection<IAxis> yAxisRight = new ObservableCollection<IAxis>();
        protected IList<ChartDataSeries> dataSeries = new List<ChartDataSeries>();
        /// <summary>
        /// The color OnPaint fills with; base.BackColor stays transparent.
        /// </summary>
        private Color backColor = Color.Transparent; // Default is transparent
        private ControlBorder.Style border = ControlBorder.Style.SmallRoundShadow;
        /// <summary>
        /// The open hand marks a data area that can be panned, and the closed hand is shown while
        /// panning. Both are freed through disposableItems.
        /// </summary>
        private Cursor cursorHandOpen, cursorHandClose;
        /// <summary>
        /// panning is set on a mouse down over the data area while the open hand shows. panned
        /// records whether any move followed, so a press without a drag clears the selection on
        /// mouse up.
        /// </summary>
        private bool panning, panned;
        /// <summary>
        /// When set, mouse moves pan only this axis, and this takes precedence over every other
        /// gesture.
        /// </summary>
        private IAxis panAxis;
        private Point panLastPt;
        /// <summary>
        /// True during a vertical drag of a point of moveData.
        /// </summary>
        private bool moving;
        /// <summary>
        /// During selection the press point, used to detect a switch from selecting to moving;
        /// during a move, the last cursor position.
        /// </summary>
        private Point moveLastPt;
        private ChartDataSeries moveData;
        /// <summary>
        /// Series whose selection is being dragged. selectRangeValue is the fixed anchor x value,
        /// and the other end follows the cursor; NaN means no anchor.
        /// </summary>
        private ChartDataSeries selectRangeData;
        private float selectRangeValue = float.NaN;
        /// <summary>
        /// False while updates are batched; OnPaint and Refresh then do nothing. It is a flag, not
        /// a counter, so nested callers keep the value BeginUpdate returns and end the batch only
        /// if it was true.
        /// </summary>
        private bool bRedraw = true;
        /// <summary>
        /// Data-area size at the last accepted layout; ScaleAxisZooms scales PixelsPerValue by the
        /// ratio of the new size to this one.
        /// </summary>
        private Size lastChartDataSize = new Size(0, 0);
        /// <summary>
        /// Non-zero only during SaveImage, where it replaces the client size in DrawSize and
        /// DrawRectangle.
        /// </summary>
        private Size drawSize = new Size(0, 0);
        /// <summary>
        /// Built lazily by AxisLabelFont and dropped whenever Font is set.
        /// </summary>
        private Font axisLabelFont;
        /// <summary>
        /// Disposed and emptied by ChartBase_Disposed.
        /// </summary>
        private IList<IDisposable> disposableItems = new List<IDisposable>();
        #endregion

        #region Constructor
        /// <summary>
        /// Creates the default horizontal and left axes, turns on double buffering and transparent
        /// background support, loads the two hand cursors from resources, and hooks disposal and
        /// right-axis changes. Padding defaults to 5 pixels on every side.
        /// </summary>
        public ChartBase()
        {
            xAxis = new HorizontalAxis(this);
            yAxis = new LeftVerticalAxis(this);

            // Set some styles to reduce flickering when printing and animating
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);

            InitializeComponent();
            // The base color stays transparent; the visible color comes from the hiding BackColor
            // property, which OnPaint fills.
            base.BackColor = Color.Transparent;
            // Makes every resize invalidate the whole control.
            ResizeRedraw = true;

            // Initialize the custom cursors we use once
            disposableItems.Add(cursorHandOpen = CreateCursor(Resources.Cursor_HandOpen));
            disposableItems.Add(cursorHandClose = CreateCursor(Resources.Cursor_HandClose));

            // The cursors are freed in this handler, not in Dispose(bool).
            this.Disposed += new EventHandler(ChartBase_Disposed);
            this.yAxisRight.CollectionChanged += new NotifyCollectionChangedEventHandler<IAxis>(OnYAxisRightPropertyChanged);

            Padding = new Padding(5, 5, 5, 5);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-style setup with a default size of 317 by 170 pixels.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // LineChart
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "LineChart";
            this.Size = new System.Drawing.Size(317, 170);
            this.ResumeLayout(false);
        }
		#endregion

        #region Public Properties

        /// <summary>
        /// Hides Control.BackColor and invalidates only when the value actually changes.
        /// </summary>
        public new Color BackColor
        {
            get { return backColor; }
            set
            {
                if (this.backColor != value)
                {
                    this.backColor = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Passes straight through to the base property.
        /// </summary>
        public new Color ForeColor
        {
            get { return base.ForeColor; }
            set { base.ForeColor = value; }
        }

        /// <summary>
        /// A change calls Refresh, which relays out the axes and repaints unless updates are
        /// suspended.
        /// </summary>
        public ControlBorder.Style Border
        {
            get { return border; }
            set
            {
                if (this.border != value)
                {
                    this.border = value;
                    Refresh();
                }
            }
        }

        public IAxis XAxis
        {
            get { return this.xAxis; }
        }

        public IAxis YAxis
        {
            get { return this.yAxis; }
        }

        /// <summary>
        /// Returns the observable collection itself, so additions through this property still
        /// trigger a relayout.
        /// </summary>
        public IList<IAxis> YAxisRight
        {
            get { return this.yAxisRight; }
        }

        /// <summary>
        /// Derives the plot area from the axis bounds: the left edge is the left axis's right edge,
        /// the top and height come from the left axis, and the width comes from the horizontal
        /// axis. For example, y bounds (0,5,40,150) and an x width of 260 give (40,5,260,150).
        /// </summary>
        public Rectangle ChartDataRect
        {
            get { Rectangle rect = yAxis.Bounds; return new Rectangle(rect.Right, yAxis.Bounds.Top, xAxis.Bounds.Width, yAxis.Bounds.Height); }
        }

        public IList<ChartDataSeries> DataSeries
        {
            get { return dataSeries; }
        }

        /// <summary>
        /// All five events use synchronized accessors over the private delegate fields and are
        /// raised through the protected On* methods.
        /// </summary>
        public event SelectDataHandler SelectData
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { m_SelectData += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { m_SelectData -= value; }
        }

        public event SelectDataHandler SelectingData
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { m_SelectingData += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { m_SelectingData -= value; }
        }

        public event MovingDataHandler MovingData
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { m_MovingData += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { m_MovingData -= value; }
        }

        public event SelectAxisLabelHandler SelectAxisLabel
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { m_SelectAxisLabel += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { m_SelectAxisLabel -= value; }
        }

        public event ZoomAxisHandler ZoomAxis
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { m_ZoomAxis += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { m_ZoomAxis -= value; }
        }

        /// <summary>
        /// False between BeginUpdate and EndUpdate and for the duration of SaveImage.
        /// </summary>
        public bool Redraw
        {
            get { return bRedraw; }
        }

        /// <summary>
        /// Setting the font drops the cached axis label font, so the next AxisLabelFont read
        /// rebuilds it from the new font.
        /// </summary>
        public override Font Font
        {
            get { return base.Font; }
            set { base.Font = value; axisLabelFont = null; }
        }

        /// <summary>
        /// Bold font in the same family, two points larger than Font, built on first use; for
        /// example, 8.25 becomes 10.25.
        /// </summary>
        public Font AxisLabelFont
        {
            get
            {
                if (axisLabelFont == null)
                    axisLabelFont = new Font(Font.FontFamily, Font.Size + 2.0F, FontStyle.Bold);

                return axisLabelFont;
            }
        }

        #endregion

        #region Virtual methods
        /// <summary>
        /// Stores the theme and adopts its Window color as the background. The local copy of
        /// bRedraw shadows the field, so EndUpdate runs only if drawing was enabled on entry and an
        /// enclosing batch stays suspended.
        /// </summary>
        public virtual void ThemeChanged(ITheme visualTheme)
        {
            theme = visualTheme;
            if (theme != null)
            {
                bool bRedraw = this.bRedraw;
                try
                {
                    BeginUpdate();
                    BackColor = theme.Window;
                }
                finally
                {
                    if (bRedraw)
                    {
                        EndUpdate();
                    }
                }
            }
        }
		#endregion

        #region Public methods

        /// <summary>
        /// Fits every axis to the data. It gathers per-axis minima and maxima from each series'
        /// value axis and from every x value, then zooms the vertical axes to the data-area height.
        /// The axes are laid out again before the horizontal pass, so the x axis fits to the width
        /// read after the vertical axes were rezoomed, less its pixel margin on both sides.
        /// bSetAxisMinMax also sets the origin limits.
        /// </summary>
        public void AutozoomToData(bool bSetAxisMinMax)
        {
            LayoutChildren();

            IDictionary<IAxis, float> axisMin = new Dictionary<IAxis, float>();
            IDictionary<IAxis, float> axisMax = new Dictionary<IAxis, float>();
            // An axis shared by several series is scanned once per series; the repeats only widen
            // values that are already present, so the result is the same.
            foreach (ChartDataSeries data in dataSeries)
            {
                IAxis axis = data.ValueAxis;
                GetDataMinMax(axis, axisMin, axisMax);

                // x values are collected directly here, including XMin and XMax, even for series
                // without points.
                foreach (PointF point in data.Points.Values)
                {
                    AddMinPoint(xAxis, axisMin, point.X);
                    AddMaxPoint(xAxis, axisMax, point.X);
                }

                AddMinPoint(xAxis, axisMin, data.XMin);
                AddMaxPoint(xAxis, axisMax, data.XMax);
            }

            bool bRedrawThis = bRedraw;
            BeginUpdate();

            Rectangle rect = this.ChartDataRect;
            AutozoomAxis(rect.Height, yAxis, axisMin, axisMax, bSetAxisMinMax);
            foreach (IAxis axis in yAxisRight)
            {
                AutozoomAxis(rect.Height, axis, axisMin, axisMax, bSetAxisMinMax);
            }

            LayoutChildren();
            rect = this.ChartDataRect;
            // For example, a width of 300 and a margin of 10 leave 280 pixels for the x range.
            AutozoomAxis(rect.Width - xAxis.PixelMargin * 2, xAxis, axisMin, axisMax, bSetAxisMinMax);

            // EndUpdate runs only if drawing was on at entry, so an enclosing batch stays
            // suspended.
            if (bRedrawThis)
                EndUpdate();
        }

        /// <summary>
        /// Fits one axis: the horizontal axis to the data-area width less both margins, any other
        /// axis to the data-area height. Nothing changes if no data maps to the axis, because the
        /// private overload needs an entry in both dictionaries.
        /// </summary>
        public void AutozoomAxis(IAxis axis, bool bSetAxisMinMax)
        {
            IDictionary<IAxis, float> axisMin = new Dictionary<IAxis, float>();
            IDictionary<IAxis, float> axisMax = new Dictionary<IAxis, float>();
            GetDataMinMax(axis, axisMin, axisMax);

            bool bRedrawThis = bRedraw;
            BeginUpdate();

            Rectangle rect = this.ChartDataRect;
            if (axis == xAxis)
            {
                AutozoomAxis(rect.Width - xAxis.PixelMargin * 2, axis, axisMin, axisMax, bSetAxisMinMax);
            }
            else
            {
                AutozoomAxis(rect.Height, axis, axisMin, axisMax, bSetAxisMinMax);
            }

            if (bRedrawThis)
                EndUpdate();
        }

        /// <summary>
        /// Sets the origin limits from the data bounds without changing the zoom. For vertical axes
        /// the bounds are first moved 5% by sign: a max of 100 becomes 105, a max of -100 becomes
        /// -95, a min of 20 becomes 19, and a min of -20 becomes -21.
        /// </summary>
        public void SetOriginMinMax(IAxis axis)
        {
            IDictionary<IAxis, float> axisMin = new Dictionary<IAxis, float>();
            IDictionary<IAxis, float> axisMax = new Dictionary<IAxis, float>();
            GetDataMinMax(axis, axisMin, axisMax);

            if (axisMin.ContainsKey(axis) && axisMax.ContainsKey(axis))
            {
                bool bRedrawThis = bRedraw;
                BeginUpdate();

                float minValue = axisMin[axis];
                float maxValue = axisMax[axis];
                // A reversed pair falls back to the range 0 to 1.
                if (maxValue < minValue)
                {
                    minValue = 0;
                    maxValue = 1;
                }

                if (axis != xAxis)
                {
                    if (maxValue > 0) maxValue *= 1.05f;
                    if (maxValue < 0) maxValue *= 0.95f;
                    if (minValue > 0) minValue *= 0.95f;
                    if (minValue < 0) minValue *= 1.05f;
                }

                SetOriginMinMax(axis, minValue, maxValue);

                if (bRedrawThis)
                    EndUpdate();
            }
        }

        /// <summary>
        /// Does nothing while updates are suspended. Otherwise it lays out the axes and records the
        /// data-area size before the synchronous repaint.
        /// </summary>
        public override void Refresh()
        {
            if (!bRedraw)
                return;

            LayoutChildren();

            base.Refresh();
        }

        /// <summary>
        /// Returns the previous state so callers know whether to call EndUpdate. For example, if an
        /// outer call returns true and an inner call returns false, only the outer caller ends the
        /// batch.
        /// </summary>
        public bool BeginUpdate()
        {
            bool bRedrawPrior = bRedraw;
            bRedraw = false;

            return bRedrawPrior;
        }

        /// <summary>
        /// Re-enables drawing and invalidates once; when drawing is already enabled it does
        /// nothing.
        /// </summary>
        public void EndUpdate()
        {
            if (!bRedraw)
            {
                bRedraw = true;
                Invalidate();
            }
        }

        /// <summary>
        /// Starts panning a single axis from the current cursor position. OnMouseMove then shifts
        /// that axis until mouse up or mouse leave clears panAxis.
        /// </summary>
        public void PanAxis(IAxis axis)
        {
            panAxis = axis;
            panLastPt = PointToClient(Cursor.Position);
        }

        /// <summary>
        /// Lets an axis raise SelectAxisLabel through the chart.
        /// </summary>
        public void ClickAxisLabel(IAxis axis)
        {
            OnSelectAxisLabel(new AxisEventArgs(axis));
        }

        /// <summary>
        /// Simulates a 20-pixel diagonal drag, right and up, from the centre of the data area on
        /// every axis. For example, a data area of (40,10,300,200) gives a centre of (190,110) and
        /// an end point of (210,90).
        /// </summary>
        public void ZoomIn()
        {
            Rectangle rect = this.ChartDataRect;
            Point ptClick = new Point(rect.Left + rect.Width / 2, rect.Top + rect.Height / 2);
            Point ptClickPrior = new Point(ptClick.X, ptClick.Y);
            Point ptClickNext = new Point(ptClick.X + 20, ptClick.Y - 20);

            try
            {
                BeginUpdate();
                xAxis.ChangeAxisZoom(ptClickPrior, ptClickNext);
                yAxis.ChangeAxisZoom(ptClickPrior, ptClickNext);
                foreach (IAxis axis in yAxisRight)
                {
                    axis.ChangeAxisZoom(ptClickPrior, ptClickNext);
                }
            }
            finally
            {
                // Drawing is re-enabled even if a zoom call throws, whatever the state was on
                // entry.
                EndUpdate();
            }
        }

        /// <summary>
        /// Same as ZoomIn, but the simulated drag goes left and down, from the centre to 20 pixels
        /// in each direction.
        /// </summary>
        public void ZoomOut()
        {
            Rectangle rect = this.ChartDataRect;
            Point ptClick = new Point(rect.Left + rect.Width / 2, rect.Top + rect.Height / 2);
            Point ptClickPrior = new Point(ptClick.X, ptClick.Y);
            Point ptClickNext = new Point(ptClick.X - 20, ptClick.Y + 20);

            try
            {
                BeginUpdate();
                xAxis.ChangeAxisZoom(ptClickPrior, ptClickNext);
                yAxis.ChangeAxisZoom(ptClickPrior, ptClickNext);
                foreach (IAxis axis in yAxisRight)
                {
                    axis.ChangeAxisZoom(ptClickPrior, ptClickNext);
                }
            }
            finally
            {
                EndUpdate();
            }
        }

        /// <summary>
        /// Renders the chart at imageSize into a bitmap and saves it. drawSize makes DrawSize and
        /// DrawRectangle report the image size, bRedraw false keeps on-screen painting out, and
        /// ScaleAxisZooms rescales the axes so the same value range fills the image.
        /// </summary>
        public void SaveImage(Size imageSize, string filename, ImageFormat imageFormat)
        {
            Bitmap bitmap = new Bitmap(imageSize.Width, imageSize.Height);
            Graphics graphics = Graphics.FromImage(bitmap);

            drawSize = imageSize;
            bRedraw = false;
            try
            {
                // Rescaling comes first, and LayoutChildren then records the image-sized data area
                // as the new baseline.
                ScaleAxisZooms();
                LayoutChildren();

                Brush brush = new SolidBrush(BackColor);
                graphics.FillRectangle(brush, DrawRectangle);
                brush.Dispose();

                // The paint routines run with printing set to true; the cursor types they return
                // are discarded here.
                PaintData(graphics, true);
                PaintAxes(graphics, true);
                PaintSelected(graphics, true);

                Rectangle rect = DrawRectangle;
                graphics.SetClip(rect);
                // A fixed credit line in an 8-point font is drawn at the bottom left, 2 pixels in
                // from the edges.
                using (Font fontCopy = new Font("Arial", 8))
                {
                    Size txtSize = graphics.MeasureString("X", fontCopy).ToSize();
                    graphics.DrawString("Created by SportTracks", fontCopy, Brushes.Blue, 2, drawSize.Height - 2 - txtSize.Height);
                }

                // The rectangle is shrunk by one because DrawRectangle strokes width+1 by height+1
                // pixels; for a 400 by 300 image the frame then ends at x 399 and y 299.
                rect.Width -= 1;
                rect.Height -= 1;
                graphics.DrawRectangle(Pens.DimGray, rect);

                // Free graphics before saving image (for GDI+ errors)
                graphics.Dispose();
                // Nulling it tells the finally block that it is already released.
                graphics = null;

                bitmap.Save(filename, imageFormat);
            }
            finally
            {
                if (graphics != null) graphics.Dispose();
                bitmap.Dispose();

                // Clearing drawSize and rescaling again brings the axes back to the control's
                // size, scaled against the image-sized baseline recorded during export.
                drawSize = new Size(0, 0);
                ScaleAxisZooms();
                LayoutChildren();
                bRedraw = true;
            }
        }
		#endregion

        #region Event Handlers

        /// <summary>
        /// Frees the custom cursors and empties the list, so a second call finds nothing to
        /// dispose.
        /// </summary>
        private void ChartBase_Disposed(object sender, EventArgs e)
        {
            foreach (IDisposable disposable in disposableItems)
            {
                disposable.Dispose();
            }
            disposableItems.Clear();
        }

        /// <summary>
        /// Adding or removing a right axis changes the bounds of every axis, so all of them are
        /// laid out again.
        /// </summary>
        private void OnYAxisRightPropertyChanged(object sender, NotifyCollectionChangedEventArgs<IAxis> e)
        {
            LayoutChildren();
        }
		#endregion

        #region Control Overrides
        /// <summary>
        /// Keeps the visible value range on resize by scaling PixelsPerValue to the new data-area
        /// size. Drawing is suspended meanwhile, so only one invalidation follows, and only if
        /// drawing was on at entry.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            bool bRedraw = this.bRedraw;
            BeginUpdate();

            ScaleAxisZooms();

            if (bRedraw)
                EndUpdate();
        }

        /// <summary>
        /// Clips to the border outline when the style has one and fills the background unless it is
        /// transparent. It then draws the contents, resets the clip to the client area and draws
        /// the border over it.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (!bRedraw)
                return;

            base.OnPaint(e);
            Rectangle rectDraw = ControlBorder.GetClientRectangle(this.ClientRectangle, this.border);
            Point[] borderPoints = ControlBorder.GetBorderPoints(this.ClientRectangle, this.border);
            GraphicsPath path = null;

            try {
                if (borderPoints.Length > 0) {
                    path = new GraphicsPath();
                    path.AddPolygon(borderPoints);
                    e.Graphics.SetClip(path);
                }

                if (backColor != Color.Transparent) {
                    using (Brush brush = new SolidBrush(backColor)) {
                        e.Graphics.FillRectangle(brush, this.ClientRectangle);
                    }
                }

                // The path is rebuilt and the clip set again before the contents are drawn.
                if (borderPoints.Length > 0) {
                    path.Dispose();
                    path = new GraphicsPath();
                    path.AddPolygon(borderPoints);
                    e.Graphics.SetClip(path);
                }

                // Draw control contents
                DrawControl(e.Graphics, e.ClipRectangle, rectDraw);
            } finally {
                if (path != null) path.Dispose();
                // With the clip reset, DrawBorder can paint anywhere in the client area.
                e.Graphics.SetClip(this.ClientRectangle);
            }

            ControlBorder.DrawBorder(e.Graphics, this.ClientRectangle, this.border, ControlBorder.BorderColor(theme), Color.Transparent);
        }

        /// <summary>
        /// Advances the active gesture, checked in this order: single-axis pan, whole-chart pan,
        /// point move, then selection drag. With none of these it repaints, so hover state and the
        /// cursor update. Deltas are the last point minus the current one; moving from (100,50) to
        /// (110,50) gives (-10,0).
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            // The cursor position is read fresh rather than taken from the event arguments.
            Point ptClientCursor = PointToClient(Cursor.Position);
            if (panAxis != null)
            {
                BeginUpdate();

                panAxis.ChangeOrigin(new Point(panLastPt.X - ptClientCursor.X, panLastPt.Y - ptClientCursor.Y));

                panLastPt = ptClientCursor;

                EndUpdate();
            }
            else if (panning)
            {
                panned = true;
                BeginUpdate();
                Point pt = new Point(panLastPt.X - ptClientCursor.X, panLastPt.Y - ptClientCursor.Y);

                // Vertical axes move first, and LayoutChildren runs before the horizontal shift.
                yAxis.ChangeOrigin(pt);
                foreach (IAxis axis in yAxisRight)
                {
                    axis.ChangeOrigin(pt);
                }

                LayoutChildren();
                xAxis.ChangeOrigin(pt);

                panLastPt = ptClientCursor;

                EndUpdate();
            }
            else if (moving)
            {
                // Only vertical motion raises MovingData; horizontal-only moves still update
                // moveLastPt.
                Point dif = new Point(moveLastPt.X - ptClientCursor.X, moveLastPt.Y - ptClientCursor.Y);
                if (dif.Y != 0)
                {
                    BeginUpdate();
                    MovingDataEventArgs args = new MovingDataEventArgs(moveData, moveLastPt, ptClientCursor);
                    OnMovingData(args);
                    ptClientCursor = args.MousePoint;
                    EndUpdate();

                }
                moveLastPt = ptClientCursor;
            }
            else if (null != selectRangeData)
            {
                BeginUpdate();

                // Converts pixels to a value as (x - axis left - margin) / pixels per value +
                // origin. For example, a left edge of 40, a margin of 5, a cursor at 145, 2 pixels
                // per value and an origin of 10 give 60.
                float xValue = (float)(((ptClientCursor.X - xAxis.Bounds.Left - xAxis.PixelMargin) / xAxis.PixelsPerValue) + xAxis.OriginValue);
                // Clamped between the x of the first and last entries of Points, so the selection
                // end stays on the series.
                if (selectRangeData.Points.Count > 0)
                {
                    PointF pointValue = selectRangeData.Points.Values[0];
                    float xMin = pointValue.X;
                    float xMax = selectRangeData.Points.Values[selectRangeData.Points.Count - 1].X;
                    xValue = Math.Max(xValue, xMin);
                    xValue = Math.Min(xValue, xMax);
                }

                // GetYValueAtX takes xValue by reference. A NaN result keeps a single-point
                // selection at the anchor.
                float yValue = selectRangeData.GetYValueAtX(ref xValue);
                if (!float.IsNaN(yValue))
                {
                    float selectedRangeValue, selectedRangeValue2;
                    selectRangeData.GetSelectedRange(out selectedRangeValue, out selectedRangeValue2);

                    float yDiff = Math.Abs(ptClientCursor.Y - moveLastPt.Y);
                    // Switches from selecting to moving when all of these hold: the series allows
                    // moves, the cursor is more than 3 pixels vertically from the press point
                    // still held in moveLastPt, there is no second range value, and the last paint
                    // set the vertical-resize cursor.
                    if (selectRangeData.AllowMove && yDiff > 3 && float.IsNaN(selectedRangeValue2) && Cursor == Cursors.SizeNS)
                    {
                        moving = true;
                        moveData = selectRangeData;
                        MovingDataEventArgs args = new MovingDataEventArgs(moveData, moveLastPt, ptClientCursor);
                        OnMovingData(args);
                        ptClientCursor = args.MousePoint;
                        moveLastPt = ptClientCursor;
                    }
                    else
                    {
                        float min = Math.Min(selectRangeValue, xValue);
                        float max = Math.Max(selectRangeValue, xValue);
                        // A range is kept only when wider than 5 pixels. For example, 2 values at
                        // 2 pixels per value is 4 pixels, so the selection collapses back to the
                        // anchor point.
                        double pixelDiff = ((max - min) * xAxis.PixelsPerValue);
                        if (pixelDiff > 5)
                        {
                            selectRangeData.SetSelectedRange(min, max);
                        }
                        else
                        {
                            selectRangeData.SetSelectedRange(selectRangeValue, float.NaN);
                        }
                    }
                }
                else
                {
                    selectRangeData.SetSelectedRange(selectRangeValue, float.NaN);
                }

                // SelectingData fires on every move during a selection drag, and SelectData fires
                // on mouse up.
                OnSelectingData(new SelectDataEventArgs(selectRangeData));
                EndUpdate();
            }
            else
            {
                // base.Refresh skips the layout pass of the overridden Refresh; OnPaint still
                // returns early if updates are suspended.
                base.Refresh();
            }
        }

        /// <summary>
        /// Zooms as if the cursor had been dragged 20 pixels diagonally: right and up for a
        /// positive delta, left and down for a negative one. A zero delta leaves the two points
        /// equal and does nothing. Over the data area every axis zooms; elsewhere only the axis
        /// under the cursor zooms, checked in the order horizontal, left, then right axes.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);

            Point ptClickNext = this.PointToClient(Cursor.Position);
            Point ptClickPrior = new Point(ptClickNext.X, ptClickNext.Y);
            if (e.Delta > 0)
            {
                ptClickNext.Offset(20, -20);
            }
            else if (e.Delta < 0)
            {
                ptClickNext.Offset(-20, 20);
            }
            if (ptClickPrior.X != ptClickNext.X)
            {
                BeginUpdate();

                Rectangle dataRect = ChartDataRect;
                // The data area wins over the axis bounds, so a wheel turn there zooms every axis
                // together.
                if (dataRect.Contains(ptClickPrior))
                {
                    xAxis.ChangeAxisZoom(ptClickPrior, ptClickNext);
                    yAxis.ChangeAxisZoom(ptClickPrior, ptClickNext);
                    foreach (IAxis axis in yAxisRight)
                    {
                        axis.ChangeAxisZoom(ptClickPrior, ptClickNext);
                    }
                }
                else
                {
                    Rectangle rect = xAxis.Bounds;
                    if (rect.Contains(ptClickPrior))
                    {
                        xAxis.ChangeAxisZoom(ptClickPrior, ptClickNext);
                    }
                    else
                    {
                        Rectangle rectY = yAxis.Bounds;
                        if (rectY.Contains(ptClickPrior))
                        {
                            yAxis.ChangeAxisZoom(ptClickPrior, ptClickNext);
                        }
                        else
                        {
                            foreach (IAxis axis in yAxisRight)
                            {
                                if (axis.Bounds.Contains(ptClickPrior))
                                {
                                    axis.ChangeAxisZoom(ptClickPrior, ptClickNext);
                                    break;
                                }
                            }
                        }
                    }
                }
                EndUpdate();
            }
        }

        /// <summary>
        /// Ends a single-axis pan and repaints so the hover highlights and cursor reset; the other
        /// gesture fields stay until mouse up.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);

            panAxis = null;

            base.Refresh();
        }

        /// <summary>
        /// Chooses a gesture from the button and from the cursor set by the last paint. A left
        /// click goes first to the axes, which return true when they take it, and then to the data
        /// area. There the default cursor selects a point, horizontal resize grabs a range edge and
        /// vertical resize starts a move. If nothing took the click and the open hand shows over
        /// the data area, panning starts; a middle button skips straight to this check.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            // Only left clicking is supported for pan/select
            if (e.Button == MouseButtons.Right)
                return;

            Point ptCursor = PointToClient(Cursor.Position);

            // Check if we are clicking on an axis (origin label)
            bool bFound = false;

            if (e.Button == MouseButtons.Left)
            {
                // Axes are tried in the order horizontal, left, then right; the first to return
                // true stops the rest.
                bFound = xAxis.OnMouseDown();
                if (!bFound)
                    bFound = yAxis.OnMouseDown();

                foreach (IAxis axis in yAxisRight)
                {
                    if (bFound)
                        break;

                    bFound = axis.OnMouseDown();
                }
            }

            // Check if we are selecting a data point
            if (!bFound && e.Button == MouseButtons.Left)
            {
                Rectangle dataBounds = ChartDataRect;
                if (dataBounds.Contains(ptCursor))
                {
                    if (Cursor == Cursors.Default)
                    {
                        BeginUpdate();

                        // Select the point at the cursor
                        bool bFoundPoint = false;

                        // Every series is visited. The first whose HitData succeeds gets a
                        // single-point selection at the hit x and all others are cleared, so at
                        // most one series stays selected.
                        foreach (ChartDataSeries data in dataSeries)
                        {
                            PointF valueF;
                            if (!bFoundPoint && data.HitData(ptCursor, out valueF))
                            {
                                data.SetSelectedRange(valueF.X, float.NaN);
                                selectRangeData = data;
                                selectRangeValue = valueF.X;
                                moveLastPt = ptCursor;
                                bFoundPoint = true;
                            }
                            else
                            {
                                data.SetSelectedRange(float.NaN, float.NaN);
                            }
                        }

                        if (!bFoundPoint)
                        {
                            selectRangeData = null;
                            selectRangeValue = float.NaN;
                        }

                        // Fires even when nothing was hit, with a null series.
                        OnSelectData(new SelectDataEventArgs(selectRangeData));
                        EndUpdate();
                        bFound = true;
                    }
                    else if (Cursor == Cursors.SizeWE)
                    {
                        // A range edge counts when the cursor is within 2 pixels of it, since the
                        // bounds are strict plus or minus 3. The anchor becomes the opposite edge,
                        // so the grabbed edge follows the cursor. With no second edge, the single
                        // point is its own anchor.
                        Rectangle rectData = ChartDataRect;
                        foreach (ChartDataSeries data in dataSeries)
                        {
                            float selectedRangeValue, selectedRangeValue2;
                            data.GetSelectedRange(out selectedRangeValue, out selectedRangeValue2);
                            if (!float.IsNaN(selectedRangeValue))
                            {
                                Point pt = data.ValueToPixel(rectData, new PointF(selectedRangeValue, 0));
                                if (ptCursor.X > pt.X - 3 && ptCursor.X < pt.X + 3)
                                {
                                    selectRangeData = data;
                                    if (!float.IsNaN(selectedRangeValue2))
                                    {
                                        selectRangeValue = selectedRangeValue2;
                                    }
                                    else
                                    {
                                        selectRangeValue = selectedRangeValue;
                                    }
                                }

                                // The second edge is checked only if the first did not match;
                                // grabbing it anchors on the first edge.
                                if (null == selectRangeData && !float.IsNaN(selectedRangeValue2))
                                {
                                    pt = data.ValueToPixel(rectData, new PointF(selectedRangeValue2, 0));
                                    if (ptCursor.X > pt.X - 3 && ptCursor.X < pt.X + 3)
                                    {
                                        selectRangeData = data;
                                        selectRangeValue = selectedRangeValue;
                                    }
                                }

                                // Stops at the first series whose edge matched and reports it as
                                // selected.
                                if (null != selectRangeData)
                                {
                                    OnSelectData(new SelectDataEventArgs(selectRangeData));
                                    break;
                                }
                            }
                        }
                    }
                    else if (Cursor == Cursors.SizeNS)
                    {
                        // Starts a vertical move on the first series under the cursor; moveLastPt
                        // records the press point as the baseline for drag deltas.
                        foreach (ChartDataSeries data in dataSeries)
                        {
                            PointF valueF;
                            if (data.HitData(ptCursor, out valueF))
                            {
                                moving = true;
                                moveLastPt = ptCursor;
                                moveData = data;
                                bFound = true;
                                break;
                            }

                        }
                    }
                }
            }

            // cursorHandOpen is compared by reference, so only the cursor assigned by the last
            // paint counts.
            if (!bFound && Cursor == cursorHandOpen)
            {
                Rectangle rectData = ChartDataRect;
                if (rectData.Contains(ptCursor))
                {
                    panning = true;
                    panned = false;
                    panLastPt = ptCursor;
                    // The closed hand is set at once, without waiting for the next paint.
                    Cursor = cursorHandClose;
                }
            }
        }

        /// <summary>
        /// Finishes the gesture. A pan press that never moved acts as a click on empty space and
        /// clears every selection, while a selection drag sends its final SelectData. The gesture
        /// fields are then reset; moveData and panned are set again before they are next read.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            if (e.Button == MouseButtons.Right)
                return;

            this.PointToClient(Cursor.Position);

            if (panning && !panned)
            {
                BeginUpdate();

                // Remove highlight when there is not a pan
                foreach (ChartDataSeries data in dataSeries)
                {
                    data.SetSelectedRange(float.NaN, float.NaN);
                }
                // A null series tells subscribers that nothing is selected.
                OnSelectData(new SelectDataEventArgs(null));

                EndUpdate();
            }
            else if (null != selectRangeData)
            {
                OnSelectData(new SelectDataEventArgs(selectRangeData));
            }

            panAxis = null;
            panning = false;
            moving = false;
            selectRangeData = null;
            selectRangeValue = float.NaN;
        }

        /// <summary>
        /// A double click fits to the data without setting origin limits. The data area is shrunk
        /// by 5 pixels on each side, so clicks near its edge fall through to the axis checks:
        /// horizontal, left, then the first right axis that contains the point.
        /// </summary>
        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);

            Point pt = PointToClient(Cursor.Position);

            // Check if we are double clicking the chart area
            Rectangle dataBounds = ChartDataRect;
            dataBounds.Inflate(-5, -5);
            if (dataBounds.Contains(pt))
            {
                AutozoomToData(false);
            }
            else
            {
                Rectangle xBounds = xAxis.Bounds;
                if (xBounds.Contains(pt))
                {
                    AutozoomAxis(xAxis, false);
                }
                else
                {
                    Rectangle yBounds = yAxis.Bounds;
                    if (yBounds.Contains(pt))
                    {
                        AutozoomAxis(yAxis, false);
                    }
                    else
                    {
                        foreach (IAxis axis in yAxisRight)
                        {
                            if (axis.Bounds.Contains(pt))
                            {
                                AutozoomAxis(axis, false);
                                break;
                            }
                        }
                    }
                }
            }
        }
		#endregion

        #region Private methods
        /// <summary>
        /// Paints the data, axes and selection overlays, combines their cursor types by highest
        /// enum value, then sets the cursor. With no series nothing is drawn, not even the axes.
        /// Any exception thrown while drawing or choosing the cursor is caught, so the paint still
        /// finishes.
        /// </summary>
        private void DrawControl(Graphics graphics, Rectangle rectClip, Rectangle rectDraw)
        {
            if (dataSeries.Count == 0)
                return;

            try
            {
                Point tickScreenCursor = PointToClient(Cursor.Position);

                CursorType cursorType = PaintData(graphics, false);
                // Math.Max on the enum values keeps the higher-priority cursor type.
                cursorType = (CursorType)Math.Max((int)cursorType, (int)PaintAxes(graphics, false));
                cursorType = (CursorType)Math.Max((int)cursorType, (int)PaintSelected(graphics, false));

                // The second range value; NaN means the selection is a single point or there is
                // none.
                float selectedRangeValue2 = float.NaN;
                if (selectRangeData != null)
                {
                    float selectedRangeValue1;
                    selectRangeData.GetSelectedRange(out selectedRangeValue1, out selectedRangeValue2);
                }

                // Set the cursor based on the paint information
                if (panning)
                {
                    // Cursor precedence: an active pan; then a move, either active or a
                    // single-point selection on a movable series under a MovePoint hover; then an
                    // active range selection; then the hover type from painting.
                    Cursor = cursorHandClose;
                }
                else if (moving || (selectRangeData != null && selectRangeData.AllowMove && float.IsNaN(selectedRangeValue2) && cursorType == CursorType.MovePoint))
                {
                    Cursor = Cursors.SizeNS;
                }
                else if (null != selectRangeData && !float.IsNaN(selectedRangeValue2))
                {
                    Cursor = Cursors.SizeWE;
                }
                else
                {
                    switch (cursorType)
                    {
                        case CursorType.Default:
                            // The open hand shows only when the cursor is in the data area and
                            // CanPan finds a zoomed axis.
                            if (ChartDataRect.Contains(tickScreenCursor) && CanPan())
                                Cursor = cursorHandOpen;
                            else
                                Cursor = Cursors.Default;
                            break;
                        case CursorType.Select:
                            Cursor = Cursors.Default;
                            break;
                        case CursorType.SizeHorizontal:
                        case CursorType.MoveRange:
                            Cursor = Cursors.SizeWE;
                            break;
                        case CursorType.SizeVertical:
                        case CursorType.MovePoint:
                            Cursor = Cursors.SizeNS;
                            break;
                        case CursorType.Hyperlink:
                            Cursor = Cursors.Hand;
                            break;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Uses the export size when it is set and the client size otherwise, never smaller than
        /// 100 by 80. For example, a client size of 60 by 200 gives 100 by 200.
        /// </summary>
        internal Size DrawSize
        {
            get
            {
                int width = ClientSize.Width;
                int height = ClientSize.Height;
                if (drawSize.Width != 0)
                {
                    width = drawSize.Width;
                    height = drawSize.Height;
                }

                return new Size(Math.Max(100, width), Math.Max(80, height));
            }
        }

        /// <summary>
        /// The export rectangle during SaveImage, otherwise the client rectangle; unlike DrawSize
        /// it applies no minimum.
        /// </summary>
        internal Rectangle DrawRectangle
        {
            get
            {
                if (drawSize.Width != 0)
                {
                    return new Rectangle(0, 0, drawSize.Width, drawSize.Height);
                }
                else
                {
                    return this.ClientRectangle;
                }
            }
        }

        /// <summary>
        /// Lays out the axes and stores the data-area size as the baseline for ScaleAxisZooms. It
        /// stores it only when the area exceeds 60 by 60 or during export, so a collapsed control
        /// never becomes the baseline.
        /// </summary>
        private void LayoutChildren()
        {
            LayoutAxes();

            Size draw = ChartDataRect.Size;
            if (draw.Width > 60 && draw.Height > 60 || drawSize.Width > 0)
            {
                lastChartDataSize = draw;
            }
        }

        /// <summary>
        /// Rescales the axes so the visible value range survives a change in data-area size. For
        /// example, a width change from 200 to 300 multiplies the horizontal PixelsPerValue by 1.5,
        /// so 2 becomes 3; a height change scales every vertical axis. Sizes of 60 or less are
        /// skipped except during export, and a zero baseline means no scaling.
        /// </summary>
        private void ScaleAxisZooms()
        {
            LayoutAxes();

            Size newSize = ChartDataRect.Size;
            if (newSize.Width > 60 && newSize.Height > 60 || drawSize.Width > 0)
            {
                if (lastChartDataSize.Width != 0 && newSize.Width != lastChartDataSize.Width)
                {
                    double percent = (double)newSize.Width / lastChartDataSize.Width;
                    xAxis.PixelsPerValue = xAxis.PixelsPerValue * percent;
                    // The axes are laid out again and the size re-read after the horizontal
                    // change, before the height is compared.
                    LayoutAxes();
                    newSize = ChartDataRect.Size;
                }
                if (lastChartDataSize.Height != 0 && newSize.Height != lastChartDataSize.Height)
                {
                    double percent = (double)newSize.Height / lastChartDataSize.Height;
                    yAxis.PixelsPerValue = yAxis.PixelsPerValue * percent;
                    foreach (IAxis axis in yAxisRight)
                        axis.PixelsPerValue = axis.PixelsPerValue * percent;
                }

                lastChartDataSize = newSize;
            }
        }

        /// <summary>
        /// Uses the control's Graphics, even during export. The horizontal axis is laid out first
        /// and again last, so its final layout follows the vertical axes; right axes run from last
        /// to first.
        /// </summary>
        private void LayoutAxes()
        {
            using (Graphics graphics = CreateGraphics())
            {
                xAxis.Layout(graphics);
                yAxis.Layout(graphics);
                for (int i = yAxisRight.Count - 1; i >= 0; i--)
                {
                    IAxis axis = YAxisRight[i];
                    axis.Layout(graphics);
                }
                xAxis.Layout(graphics);
            }
        }

        /// <summary>
        /// Sets origin and scale so the range from min to max fills pixelSize pixels, then raises
        /// ZoomAxis. Vertical axes get padding of 5% of the span, or 5% of the max's magnitude when
        /// that is 0.01 or less, or 1 when that is zero. Zero ends stay zero, and a positive min
        /// never drops below zero. For example, 10 to 50 gives extra 2 and a range of 8 to 52; 5 to
        /// 5 gives 4.75 to 5.25.
        /// </summary>
        private void AutozoomAxis(int pixelSize, IAxis axis, IDictionary<IAxis, float> min, IDictionary<IAxis, float> max,
            bool bSetAxisMinMax)
        {
            // At least one pixel, so a collapsed area still gives a positive scale.
            pixelSize = Math.Max(1, pixelSize);

            if (min.ContainsKey(axis) && max.ContainsKey(axis))
            {
                float minValue = min[axis];
                float maxValue = max[axis];
                if (maxValue < minValue)
                {
                    minValue = 0;
                    maxValue = 1;
                }

                if (axis != xAxis)
                {
                    float extra = (maxValue - minValue) * 0.05f;
                    if (extra <= 0.01)
                    {
                        extra = Math.Abs(maxValue) * 0.05f;
                    }
                    if (extra == 0) {
                        extra = 1.0f;
                    }

                    if (maxValue != 0)
                        maxValue += extra;
                    if (minValue != 0)
                    {
                        if (minValue > 0)
                            minValue = Math.Max(0, minValue - extra);
                        else
                            minValue -= extra;
                    }
                }

                if (bSetAxisMinMax)
                {
                    SetOriginMinMax(axis, minValue, maxValue);
                }

                axis.OriginValue = minValue;
                float valueRange = maxValue - minValue;
                // A zero range, such as all values 0, keeps the old PixelsPerValue and avoids a
                // division by zero.
                if (valueRange != 0)
                {
                    // For example, 200 pixels over 8 to 52 gives 200/44, about 4.55 pixels per
                    // value.
                    axis.PixelsPerValue = pixelSize / valueRange;
                }

                OnZoomAxis(new AxisEventArgs(axis));
            }
        }

        /// <summary>
        /// Sets the axis origin limits. Horizontal limits always include zero, so data from 5 to 80
        /// gives 0 to 80. Vertical axes look only at signs: all non-negative allows 0 to positive
        /// infinity, all non-positive allows negative infinity to 0, and mixed signs are unbounded;
        /// 0 to 0 takes the first branch.
        /// </summary>
        private void SetOriginMinMax(IAxis axis, float minValue, float maxValue)
        {
            if (axis == xAxis)
            {
                axis.MinOriginValue = Math.Min(0, minValue);
                axis.MaxOriginFarValue = Math.Max(0, maxValue);
            }
            else
            {
                if (minValue >= 0 && maxValue >= 0)
                {
                    axis.MinOriginValue = 0;
                    axis.MaxOriginFarValue = Double.PositiveInfinity;
                }
                else if (minValue <= 0 && maxValue <= 0)
                {
                    axis.MinOriginValue = Double.NegativeInfinity;
                    axis.MaxOriginFarValue = 0;
                }
                else
                {
                    axis.MinOriginValue = Double.NegativeInfinity;
                    axis.MaxOriginFarValue = Double.PositiveInfinity;
                }
            }
        }

        /// <summary>
        /// Adds the axis's data range to the dictionaries. For the horizontal axis every point x
        /// and each series' XMin and XMax are used. For any other axis only series whose ValueAxis
        /// is that axis and that have at least one point count, and their YMin and YMax are always
        /// added.
        /// </summary>
        private void GetDataMinMax(IAxis axis, IDictionary<IAxis, float> min, IDictionary<IAxis, float> max)
        {
            if (axis == xAxis)
            {
                foreach (ChartDataSeries data in dataSeries)
                {
                    foreach (PointF point in data.Points.Values)
                    {
                        AddMinPoint(axis, min, point.X);
                        AddMaxPoint(axis, max, point.X);
                    }
                    AddMinPoint(axis, min, data.XMin);
                    AddMaxPoint(axis, max, data.XMax);
                }
            }
            else
            {
                foreach (ChartDataSeries data in dataSeries)
                {
                    if (data.ValueAxis == axis && data.Points.Values.Count > 0)
                    {
                        // Outlier filter: sort the y values, drop int(8% of the count) from each
                        // end, then accept points that lie within 1.6 times the remaining range
                        // beyond its opposite ends. For example, 50 values drop 4 at each end; if
                        // the rest span 10 to 20, y from 4 to 26 is accepted. Twelve or fewer
                        // values drop none, and fewer than two remaining accept everything.
                        if (axis.SmartZoom)
                        {
                            double satifiedPercent = .08;
                            double deviationMultiplier = 1.6;

                            List<double> yValues = new List<double>();
                            foreach (PointF point in data.Points.Values)
                            {
                                yValues.Add(point.Y);
                            }

                            yValues.Sort();

                            int temp = (int)(yValues.Count * satifiedPercent);
                            for (int i = 0; i < temp && yValues.Count > 0; i++)
                            {
                                yValues.RemoveAt(0);
                            }
                            for (int i = 0; i < temp && yValues.Count > 0; i++)
                            {
                                yValues.RemoveAt(yValues.Count - 1);
                            }

                            double minValid = double.NegativeInfinity;
                            double maxValid = double.PositiveInfinity;
                            if (yValues.Count > 1)
                            {
                                double range = (yValues[yValues.Count - 1] - yValues[0]);
                                minValid = yValues[yValues.Count - 1] - (range * deviationMultiplier);
                                maxValid = yValues[0] + (range * deviationMultiplier);
                            }

                            foreach (PointF point in data.Points.Values)
                            {
                                if (point.Y >= minValid && point.Y <= maxValid)
                                {
                                    AddMinPoint(axis, min, point.Y);
                                    AddMaxPoint(axis, max, point.Y);
                                }
                            }
                        }
                        else
                        {
                            foreach (PointF point in data.Points.Values)
                            {
                                AddMinPoint(axis, min, point.Y);
                                AddMaxPoint(axis, max, point.Y);
                            }
                        }

                        AddMinPoint(axis, min, data.YMin);
                        AddMaxPoint(axis, max, data.YMax);
                    }
                }
            }
        }

        /// <summary>
        /// The first value for an axis is inserted, and later values only lower it.
        /// </summary>
        private void AddMinPoint(IAxis axis, IDictionary<IAxis, float> min, float value)
        {
            if (!min.ContainsKey(axis))
                min.Add(axis, value);
            else if (min[axis] > value)
                min[axis] = value;
        }

        /// <summary>
        /// The first value for an axis is inserted, and later values only raise it.
        /// </summary>
        private void AddMaxPoint(IAxis axis, IDictionary<IAxis, float> max, float value)
        {
            if (!max.ContainsKey(axis))
                max.Add(axis, value);
            else if (max[axis] < value)
                max[axis] = value;
        }

        /// <summary>
        /// True when any axis's PixelsPerValue differs from its MinPixelsPerValue; when all sit at
        /// the minimum, the open hand is not offered.
        /// </summary>
        private bool CanPan()
        {
            if (xAxis.PixelsPerValue != xAxis.MinPixelsPerValue)
                return true;
            if (yAxis.PixelsPerValue != yAxis.MinPixelsPerValue)
                return true;
            foreach (IAxis axis in yAxisRight)
            {
                if (axis.PixelsPerValue != axis.MinPixelsPerValue)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Paints the left, horizontal, then right axes, keeping the highest cursor type any of
        /// them returns.
        /// </summary>
        private CursorType PaintAxes(Graphics graphics, bool bPrinting)
        {
            CursorType cursorType = CursorType.Default;

            cursorType = (CursorType)Math.Max((int)cursorType, (int)yAxis.Paint(graphics, bPrinting));
            cursorType = (CursorType)Math.Max((int)cursorType, (int)xAxis.Paint(graphics, bPrinting));
            foreach (IAxis axis in yAxisRight)
            {
                cursorType = (CursorType)Math.Max((int)cursorType, (int)axis.Paint(graphics, bPrinting));
            }

            return cursorType;
        }

        /// <summary>
        /// Series paint in list order, so later ones draw over earlier ones; each may report a
        /// hover cursor type.
        /// </summary>
        private CursorType PaintData(Graphics graphics, bool bPrinting)
        {
            CursorType cursorType = CursorType.Default;

            // Draw the data, selecting a point if hovering over one
            foreach (ChartDataSeries data in dataSeries)
            {
                cursorType = (CursorType)Math.Max((int)cursorType, (int)data.Paint(graphics, bPrinting));
            }

            return cursorType;
        }

        /// <summary>
        /// Draws the selection overlays: dashed drop lines to the horizontal axis, a range bar,
        /// guide lines to the value axis, x-value and difference tips above the horizontal axis,
        /// value tips at the average, and finally point markers with their value labels on top.
        /// Start, end and average values for each series come from GetSelectedValues, and label
        /// rectangles are spread by PushRects so they do not overlap. Returns MoveRange when the
        /// cursor is on a drop line.
        /// </summary>
        private CursorType PaintSelected(Graphics graphics, bool bPrinting)
        {
            CursorType cursorType = CursorType.Default;
            Point ptCursor = PointToClient(Cursor.Position);
            Rectangle dataBounds = ChartDataRect;

            IDictionary<ChartDataSeries, PointF> dataSelectionStart = new Dictionary<ChartDataSeries, PointF>();
            IDictionary<ChartDataSeries, PointF> dataSelectionEnd = new Dictionary<ChartDataSeries, PointF>();
            IDictionary<ChartDataSeries, PointF> dataSelectionMin = new Dictionary<ChartDataSeries, PointF>();
            IDictionary<ChartDataSeries, PointF> dataSelectionMax = new Dictionary<ChartDataSeries, PointF>();
            IDictionary<ChartDataSeries, PointF> dataSelectionAvg = new Dictionary<ChartDataSeries, PointF>();
            foreach (ChartDataSeries data in dataSeries)
            {
                PointF selectStart, selectEnd, selectMin, selectMax, selectAvg;
                data.GetSelectedValues(out selectStart, out selectEnd, out selectMin, out selectMax, out selectAvg);

                dataSelectionStart.Add(data, selectStart);
                dataSelectionEnd.Add(data, selectEnd);
                dataSelectionMin.Add(data, selectMin);
                dataSelectionMax.Add(data, selectMax);
                dataSelectionAvg.Add(data, selectAvg);
            }

            IList<KeyValuePair<ChartDataSeries, PointF>> dataSelection = new List<KeyValuePair<ChartDataSeries, PointF>>();
            IList<Point> dataSelectionPixel = new List<Point>();
            IList<Rectangle> dataSelectionLabelRect = new List<Rectangle>();

            // Start points go in first, then end points; all three lists are filled together, so
            // they stay index-aligned.
            foreach (KeyValuePair<ChartDataSeries, PointF> keyValue in dataSelectionStart)
            {
                AddDataSelection(graphics, keyValue, dataBounds, dataSelection, dataSelectionPixel, dataSelectionLabelRect);
            }
            foreach (KeyValuePair<ChartDataSeries, PointF> keyValue in dataSelectionEnd)
            {
                AddDataSelection(graphics, keyValue, dataBounds, dataSelection, dataSelectionPixel, dataSelectionLabelRect);
            }

            // Point labels are spread vertically in 2-pixel steps.
            PushRects(dataSelectionLabelRect, 0, 2, dataBounds);

            IDictionary<float, float> xAxisLines = new Dictionary<float, float>(); // Value of x-axis item, lowest pixel
            // Each distinct x value across all series gets one drop line; AddOrIncrease keeps the
            // smallest pixel y, which is the highest point on screen.
            AddXAxisPoints(dataBounds, xAxisLines, dataSelectionStart, dataSelectionAvg);
            AddXAxisPoints(dataBounds, xAxisLines, dataSelectionEnd, dataSelectionAvg);

            graphics.SetClip(dataBounds);

            // Draw dashed line from info tip down to xAxis
            Pen penDash = new Pen(Color.DimGray, 1);
            penDash.DashStyle = DashStyle.Dash;
            foreach (KeyValuePair<float, float> xAxisLine in xAxisLines)
            {
                float x = xAxisLine.Key;
                string label = this.xAxis.Formatter.ValueLabel(x, graphics);
                if (label.Length > 0)
                {
                    int pixelX = this.xAxis.ValueToPixel(x);
                    int pixelY = (int)xAxisLine.Value;

                    graphics.DrawLine(penDash, pixelX, pixelY, pixelX, xAxis.Bounds.Top);

                    // A cursor within 2 pixels of the line horizontally, and between 2 pixels
                    // above its top and the axis, marks the line as draggable.
                    if (ptCursor.X > pixelX - 3 && ptCursor.X < pixelX + 3 && ptCursor.Y > pixelY - 3 && ptCursor.Y < xAxis.Bounds.Top)
                    {
                        cursorType = CursorType.MoveRange;
                    }
                }
            }

            foreach (KeyValuePair<ChartDataSeries, PointF> kvp in dataSelectionAvg)
            {
                PointF dataValue = kvp.Value;
                if (!float.IsNaN(dataValue.X))
                {
                    ChartDataSeries data = kvp.Key;

                    if (dataSelectionStart.ContainsKey(data) && dataSelectionEnd.ContainsKey(data))
                    {
                        float xStart = dataSelectionStart[data].X;
                        float xEnd = dataSelectionEnd[data].X;

                        // Draw the selected range just above the xAxis
                        if (xAxis.Formatter.ValueLabel(xStart, graphics).Length > 0 && xAxis.Formatter.ValueLabel(xEnd, graphics).Length > 0)
                        {
                            int pixelStart = xAxis.ValueToPixel(xStart);
                            int pixelEnd = xAxis.ValueToPixel(xEnd);
                            Pen penRange = new Pen(Color.DimGray, 2);
                            graphics.SetClip(dataBounds);
                            // The range bar is 2 pixels thick and sits 4 pixels above the
                            // horizontal axis.
                            graphics.DrawLine(penRange, pixelStart, xAxis.Bounds.Top - 4, pixelEnd, xAxis.Bounds.Top - 4);
                            penRange.Dispose();
                        }

                        // Draw line from vertical axis to point
                        Pen penLine = new Pen(Color.FromArgb(100, data.LineColor), 2);

                        // Left-axis series draw the guide at the end x, at the average y or, for
                        // Change labels, at the mean of the start and end y. Right-axis series
                        // draw it at the start x. The line uses the series color at alpha 100.
                        if (data.ValueAxis == this.yAxis)
                        {
                            float y = dataValue.Y;
                            if (data.ValueAxisLabel == ChartDataSeries.ValueAxisLabelType.Change)
                            {
                                y = (dataSelectionStart[data].Y + dataSelectionEnd[data].Y) / 2f;
                            }

                            this.PaintLineToVerticalAxis(graphics, penLine, dataBounds, data, new PointF(xEnd, y));
                        }
                        else
                        {
                            this.PaintLineToVerticalAxis(graphics, penLine, dataBounds, data, new PointF(xStart, dataValue.Y));
                        }

                        penLine.Dispose();
                    }
                }
            }
            penDash.Dispose();

            IList<string> infoTipLabels = new List<string>();
            IList<Rectangle> infoTipRects = new List<Rectangle>();
            IList<LabelType> infoTipTypes = new List<LabelType>();

            foreach (KeyValuePair<float, float> xAxisLine in xAxisLines)
            {
                float x = xAxisLine.Key;
                string label = this.xAxis.Formatter.ValueLabel(x, graphics);
                if (label.Length > 0)
                {
                    int pixelX = this.xAxis.ValueToPixel(x);
                    if (pixelX >= dataBounds.Left && pixelX <= dataBounds.Right)
                    {
                        LabelType type = LabelType.Point;
                        Rectangle infoTipRect = xAxis.GetLabelBounds(x, graphics);
                        if (type == LabelType.Min || type == LabelType.Max)
                        {
                            infoTipRect.Inflate(3, 0);
                        }

                        // Clamped so the tip stays inside the data area horizontally; an x of 30
                        // with a left edge of 40 becomes 40.
                        infoTipRect.X = Math.Max(infoTipRect.X, dataBounds.Left);
                        infoTipRect.X = Math.Min(infoTipRect.X, dataBounds.Right - infoTipRect.Width - 1);

                        infoTipLabels.Add(label);
                        infoTipTypes.Add(type);
                        infoTipRects.Add(infoTipRect);
                    }
                }
            }

            // Paint Diff label
            IDictionary<float, float> sentDifference = new Dictionary<float, float>();
            foreach (KeyValuePair<ChartDataSeries, PointF> kvp in dataSelectionAvg)
            {
                PointF dataValue = kvp.Value;
                // One difference label per distinct average x, tracked in sentDifference.
                if (!float.IsNaN(dataValue.X) && !sentDifference.ContainsKey(dataValue.X))
                {
                    ChartDataSeries data = kvp.Key;

                    if (dataSelectionStart.ContainsKey(data) && dataSelectionEnd.ContainsKey(data))
                    {
                        float xVal = dataSelectionStart[data].X;
                        float xVal2 = dataSelectionEnd[data].X;

                        string infoTipLabel = xAxis.Formatter.DiffLabel((xVal2 - xVal), graphics);
                        if (infoTipLabel.Length > 0)
                        {
                            infoTipLabels.Add(infoTipLabel);
                            Rectangle infoTipRect = xAxis.GetLabelBounds(dataValue.X, graphics);
                            // Placed one label height above the x-value tip at the same x.
                            infoTipRect.Offset(0, -infoTipRect.Height);
                            infoTipRects.Add(infoTipRect);
                            infoTipTypes.Add(LabelType.Diff);

                            sentDifference.Add(dataValue.X, dataValue.X);
                        }
                    }
                }
            }

            // The x tips are spread horizontally in 2-pixel steps.
            PushRects(infoTipRects, 2, 0, dataBounds);

            using (Brush brushInfoShadow = new SolidBrush(Color.FromArgb(230, 240, 245)))
            using (Brush brushInfoTip = new SolidBrush(Color.FromArgb(60, 66, 52, 43)))
            {
                // The clip covers the horizontal axis's column at full height, so tips drawn above
                // the axis stay visible.
                graphics.SetClip(new Rectangle(xAxis.Bounds.Left, 0, xAxis.Bounds.Width, this.DrawSize.Height));
                for (int i = 0; i < infoTipLabels.Count; i++)
                {
                    string infoTipLabel = infoTipLabels[i];
                    Rectangle infoTipRect = infoTipRects[i];
                    PaintInfoTip(graphics, infoTipLabel, infoTipRect, infoTipTypes[i], brushInfoTip, brushInfoShadow, Brushes.Black);
                }

                // Paint info tips
                infoTipLabels.Clear();
                infoTipRects.Clear();
                foreach (KeyValuePair<ChartDataSeries, PointF> kvp in dataSelectionAvg)
                {
                    PointF dataValue = kvp.Value;
                    if (!float.IsNaN(dataValue.X))
                    {
                        ChartDataSeries data = kvp.Key;
                        IAxis axis = data.ValueAxis;

                        string infoTipLabel = axis.Formatter.ValueLabel(dataValue.Y, graphics);

                        float y = dataValue.Y;
                        Rectangle infoTipRect = Rectangle.Empty;

                        switch (data.ValueAxisLabel)
                        {
                            // Change labels get a plus sign when positive, widen the tip leftward
                            // by the sign's width plus 1, and move to the mean of the start and
                            // end y.
                            case ChartDataSeries.ValueAxisLabelType.Change:
                                if (dataValue.Y > 0)
                                    infoTipLabel = "+" + infoTipLabel;

                                // Move it to the center to add in any margin
                                infoTipRect = axis.GetLabelBounds(y, graphics);

                                // Adjust up and to the left with + sign, if necessary
                                if (dataValue.Y > 0)
                                {
                                    int widthPlus = (int)graphics.MeasureString("+", this.Font).Width + 1;
                                    infoTipRect.Width += widthPlus;
                                    infoTipRect.X -= widthPlus;
                                }

                                if (dataSelectionStart.ContainsKey(data) && dataSelectionEnd.ContainsKey(data))
                                {
                                    y = (dataSelectionStart[data].Y + dataSelectionEnd[data].Y) / 2;
                                    Rectangle rect = axis.GetLabelBounds(y, graphics);

                                    infoTipRect.Y = rect.Y;
                                }

                                break;
                            case ChartDataSeries.ValueAxisLabelType.Average:
                                // Move it to the center to add in any margin
                                infoTipRect = axis.GetLabelBounds(y, graphics);
                                break;
                        }

                        // A tip is added only when its y pixel lies strictly inside the data area,
                        // and it is then clamped vertically.
                        int yPixel = axis.ValueToPixel(y);
                        if (yPixel < dataBounds.Bottom && yPixel > dataBounds.Top)
                        {
                            infoTipLabels.Add(infoTipLabel);

                            infoTipRect.Y = Math.Max(infoTipRect.Y, dataBounds.Top);
                            infoTipRect.Y = Math.Min(infoTipRect.Y, dataBounds.Bottom - infoTipRect.Height - 1);
                            infoTipRects.Add(infoTipRect);
                        }
                    }
                }
                PushRects(infoTipRects, 0, 2, dataBounds);
                // Value tips are clipped to everything above the horizontal axis, so they may
                // overlap the vertical axes.
                graphics.SetClip(new Rectangle(0, 0, this.DrawSize.Width, xAxis.Bounds.Top));
                for (int i = 0; i < infoTipLabels.Count; i++)
                {
                    string infoTipLabel = infoTipLabels[i];
                    Rectangle infoTipRect = infoTipRects[i];
                    PaintInfoTip(graphics, infoTipLabel, infoTipRect, LabelType.Avg, brushInfoTip, brushInfoShadow, Brushes.Black);
                }

                graphics.SetClip(ChartDataRect);

                // Paint points over other classes
                for (int i = 0; i < dataSelection.Count; i++)
                {
                    // Markers and point labels are drawn last so they sit on top; the pixel and
                    // label lists are index-aligned with dataSelection.
                    KeyValuePair<ChartDataSeries, PointF> keyValue = dataSelection[i];
                    Point pixel = dataSelectionPixel[i];
                    Rectangle labelRect = dataSelectionLabelRect[i];
                    ChartDataSeries data = keyValue.Key;
                    PointF dataValue = keyValue.Value;

                    data.PaintSelected(graphics, pixel);
                    PaintInfoTip(graphics, data.ValueAxis.Formatter.ValueLabel(dataValue.Y, graphics), labelRect, LabelType.Point, brushInfoTip, brushInfoShadow, Brushes.Black);
                }

                graphics.SetClip(ChartDataRect);
            }

            return cursorType;
        }

        /// <summary>
        /// Draws a horizontal guide from the series' value axis to the point. For the left axis it
        /// starts at that axis's right edge; for a right axis it starts at that axis's left edge,
        /// with a clip that ends there. A NaN x draws nothing.
        /// </summary>
        private void PaintLineToVerticalAxis(Graphics graphics, Pen pen, Rectangle dataBounds, ChartDataSeries data, PointF value)
        {
            if (float.IsNaN(value.X))
                return;

            Point ptSelect = data.ValueToPixel(dataBounds, value);

            IAxis axis = data.ValueAxis;
            if (axis == yAxis)
            {
                graphics.SetClip(dataBounds);
                graphics.DrawLine(pen, yAxis.Bounds.Right, ptSelect.Y, ptSelect.X, ptSelect.Y);
            }
            else
            {
                graphics.SetClip(new Rectangle(dataBounds.Left, dataBounds.Top, axis.Bounds.Left - dataBounds.Left, dataBounds.Height));
                graphics.DrawLine(pen, axis.Bounds.Left, ptSelect.Y, ptSelect.X, ptSelect.Y);
            }

        }

        /// <summary>
        /// Draws a tip box: the first brush fills a copy offset 3 pixels right and down, the second
        /// fills the box itself, then a gray frame is drawn. The text is inset by 1 pixel, moved
        /// down 1 and aligned like horizontal-axis labels. Min and Max tips get a small triangle at
        /// the right, pointing down for Min and up for Max, and their text shifts 3 pixels left.
        /// </summary>
        private void PaintInfoTip(Graphics graphics, string label, Rectangle rect, LabelType type, Brush brushShadow, Brush brushBackground, Brush brushText)
        {
            rect.Offset(3, 3);
            graphics.FillRectangle(brushShadow, rect);
            rect.Offset(-3, -3);
            graphics.FillRectangle(brushBackground, rect);
            graphics.DrawRectangle(Pens.DimGray, rect);

            rect.Inflate(-1, -1);
            rect.Offset(0, 1);

            if (type == LabelType.Min || type == LabelType.Max)
            {
                if (type == LabelType.Min)
                {
                    Point[] triangle = new Point[3];
                    triangle[0].X = rect.Right - 9;
                    triangle[0].Y = rect.Top + 7;
                    triangle[1].X = rect.Right - 2;
                    triangle[1].Y = rect.Top + 7;
                    triangle[2].X = rect.Right - 6;
                    triangle[2].Y = rect.Top + 11;
                    graphics.FillPolygon(Brushes.Black, triangle);
                    graphics.DrawLine(Pens.Black, triangle[0].X, triangle[0].Y - 2, triangle[1].X - 1, triangle[0].Y - 2);
                }
                else
                {
                    Point[] triangle = new Point[3];
                    triangle[0].X = rect.Right - 10;
                    triangle[0].Y = rect.Top + 6;
                    triangle[1].X = rect.Right - 2;
                    triangle[1].Y = rect.Top + 6;
                    triangle[2].X = rect.Right - 6;
                    triangle[2].Y = rect.Top + 1;
                    graphics.FillPolygon(Brushes.Black, triangle);
                    graphics.DrawLine(Pens.Black, triangle[0].X + 1, triangle[0].Y + 1, triangle[1].X - 1, triangle[0].Y + 1);
                }
                rect.Offset(-3, 0);
            }

            StringFormat strformat = new StringFormat();
            strformat.Alignment = xAxis.LabelAlignment;
            graphics.DrawString(label, Font, brushText, rect, strformat);
        }

        /// <summary>
        /// Builds the label rectangle for one selected point and appends the point, its pixel and
        /// the rectangle together. The label sits 10 pixels left of and 8 pixels above the point,
        /// padded by 6 and 3; if that passes the left edge it moves 6 pixels right of the point.
        /// For example, a point at (150,100) with 40 by 13 text gives (100,79,46,16). A NaN x, an
        /// empty label or a point not strictly inside the vertical bounds adds nothing.
        /// </summary>
        private void AddDataSelection(Graphics graphics, KeyValuePair<ChartDataSeries, PointF> keyValue, Rectangle dataBounds,
                IList<KeyValuePair<ChartDataSeries, PointF>> dataSelection, IList<Point> dataSelectionPixel, IList<Rectangle> dataSelectionLabelRect)
        {
            PointF dataValue = keyValue.Value;

            if (float.IsNaN(dataValue.X))
                return;

            ChartDataSeries data = keyValue.Key;

            Point ptSelect = data.ValueToPixel(dataBounds, dataValue);

            string label = data.ValueAxis.Formatter.ValueLabel(dataValue.Y, graphics);
            if (label.Length > 0)
            {
                Size infoTipSize = graphics.MeasureString(label, Font).ToSize();

                // Draw it above/to the left,unless it won't be entirely on screen
                int left = ptSelect.X - infoTipSize.Width - 10;
                if (left < dataBounds.Left)
                {
                    left = ptSelect.X + 6;
                }

                Rectangle infoTipRect = new Rectangle(
                    left, ptSelect.Y - infoTipSize.Height - 8, infoTipSize.Width + 6, infoTipSize.Height + 3);

                if (ptSelect.Y < dataBounds.Bottom && ptSelect.Y > dataBounds.Top)
                {
                    dataSelection.Add(keyValue);
                    dataSelectionPixel.Add(ptSelect);

                    infoTipRect.Y = Math.Max(infoTipRect.Y, dataBounds.Top);
                    infoTipRect.Y = Math.Min(infoTipRect.Y, dataBounds.Bottom - infoTipRect.Height - 1);

                    dataSelectionLabelRect.Add(infoTipRect);
                }
            }
        }

        /// <summary>
        /// For each selected point with a real x, records the pixel y for its drop line: the
        /// point's own y, or the average's y if that is higher on screen.
        /// </summary>
        private void AddXAxisPoints(Rectangle dataBounds, IDictionary<float, float> xAxisLines,
            IDictionary<ChartDataSeries, PointF> points, IDictionary<ChartDataSeries, PointF> midPoints)
        {
            foreach (KeyValuePair<ChartDataSeries, PointF> kvp in points)
            {
                PointF dataPoint = kvp.Value;
                if (float.IsNaN(dataPoint.X))
                    continue;

                ChartDataSeries dataSeries = kvp.Key;
                Point ptSelect = dataSeries.ValueToPixel(dataBounds, dataPoint);
                // midPoints must hold every key in points; PaintSelected fills both from the same
                // series list.
                PointF midValue = midPoints[kvp.Key];

                if (!float.IsNaN(midValue.Y))
                {
                    Point ptMid = dataSeries.ValueToPixel(dataBounds, midValue);
                    if (ptMid.Y < ptSelect.Y)
                    {
                        ptSelect.Y = ptMid.Y;
                    }
                }

                // Draw dashed line from value to xAxis (store the hi point for display at the x coord)
                AddOrIncrease(xAxisLines, dataPoint.X, ptSelect.Y);
            }
        }

        /// <summary>
        /// Keeps the smallest y for each x and ignores a NaN x. For example, y 120 and then 90 for
        /// the same x leaves 90.
        /// </summary>
        private void AddOrIncrease(IDictionary<float, float> points, float x, float y)
        {
            if (!float.IsNaN(x))
            {
                if (!points.ContainsKey(x))
                {
                    points.Add(x, y);
                }
                else if (y < points[x])
                {
                    points[x] = y;
                }
            }
        }

        /// <summary>
        /// Moves overlapping rectangles apart in the caller's list, in steps of xChange and
        /// yChange. It repeats until a pass moves nothing or any rectangle passes plus or minus
        /// 2000. Within a group, each rectangle moves away from the group's mean centre. For
        /// example, with two identical boxes and a yChange of 2, both sit at the mean: the first
        /// moves up 2 and the second down 2, repeating until they no longer intersect.
        /// </summary>
        private void PushRects(IList<Rectangle> rects, int xChange, int yChange, Rectangle boundary)
        {
            // Do this loop until nothing is changed
            bool changed;
            do
            {
                // Clone the list so overlap comparison is with original values of all
                IList<Rectangle> newRects = new List<Rectangle>(rects.Count);
                // Overlaps are tested against this copy, so every rectangle in a pass is compared
                // with the positions from the start of that pass.
                foreach (Rectangle rect in rects)
                {
                    newRects.Add(new Rectangle(rect.Location, rect.Size));
                }

                IList<IList<int>> overlappingRects = new List<IList<int>>();
                for (int i = 0; i < newRects.Count; i++)
                {
                    Rectangle rect = newRects[i];
                    IList<int> rectsTouching = null;
                    // Grouping is greedy in index order: a rectangle is compared only with the
                    // groups built so far and joins the first match.
                    foreach (IList<int> list in overlappingRects)
                    {
                        foreach (int j in list)
                        {
                            Rectangle rectOverlap = newRects[j];
                            if (rect.IntersectsWith(rectOverlap))
                            {
                                rectsTouching = list;
                                break;
                            }
                        }
                        if (rectsTouching != null)
                            break;
                    }

                    if (rectsTouching != null)
                        rectsTouching.Add(i);
                    else
                    {
                        IList<int> list = new List<int>(1);
                        list.Add(i);
                        overlappingRects.Add(list);
                    }
                }

                foreach (IList<int> list in overlappingRects)
                {
                    if (list.Count > 1)
                    {
                        Point average = new Point(0, 0);
                        IList<Point> points = new List<Point>();
                        for (int i = 0; i < list.Count; i++)
                        {
                            int rectIndex = list[i];
                            Rectangle rectSortX = newRects[rectIndex];
                            Point pt = new Point(rectSortX.Left + rectSortX.Width / 2, rectSortX.Top + rectSortX.Height / 2);
                            points.Add(pt);

                            average.X += pt.X;
                            average.Y += pt.Y;
                        }
                        average.X = average.X / list.Count;
                        average.Y = average.Y / list.Count;

                        // Starting direction for rectangles exactly at the mean. It alternates,
                        // and after a rectangle moves to one side, the next centred one goes the
                        // other way.
                        int xDir = -xChange;
                        int yDir = -yChange;

                        for (int i = 0; i < list.Count; i++)
                        {
                            int rectIndex = list[i];
                            Rectangle rect = newRects[rectIndex];
                            Point pt = points[i];

                            if (pt.X < average.X)
                            {
                                rect.X -= xChange;
                                xDir = xChange;
                            }
                            else if (pt.X > average.X)
                            {
                                rect.X += xChange;
                                xDir = -xChange;
                            }
                            else
                            {
                                rect.X += xDir;
                                xDir = -xDir;
                            }

                            if (pt.Y < average.Y)
                            {
                                rect.Y -= yChange;
                                yDir = yChange;
                            }
                            else if (pt.Y > average.Y)
                            {
                                rect.Y += yChange;
                                yDir = -yChange;
                            }
                            else
                            {
                                rect.Y += yDir;
                                yDir = -yDir;
                            }

                            newRects[rectIndex] = rect;
                        }
                    }
                }

                // Moved rectangles are written back to the caller's list, and any move forces
                // another pass.
                changed = false;
                for (int i=0; i <newRects.Count; i++)
                {
                    Rectangle rect = newRects[i];
                    Rectangle rectOld = rects[i];
                    if (rect.X != rectOld.X || rect.Y != rectOld.Y)
                    {
                        rects[i] = rect;
                        changed = true;
                    }

                    // Don't let it do infinite loops causing weird results
                    if (rect.X < -2000 || rect.X > 2000 || rect.Y < -2000 || rect.Y > 2000)
                    {
                        return;
                    }
                }
            } while (changed);
        }

        /// <summary>
        /// Each On* method invokes its delegate only when a handler is attached; derived classes
        /// can override these to see each event before its subscribers.
        /// </summary>
        protected virtual void OnSelectingData(SelectDataEventArgs e)
        {
            if (null != m_SelectingData)
                m_SelectingData(this, e);
        }

        protected virtual void OnSelectData(SelectDataEventArgs e)
        {
            if (null != m_SelectData)
                m_SelectData(this, e);
        }

        protected virtual void OnMovingData(MovingDataEventArgs e)
        {
            if (null != m_MovingData)
                m_MovingData(this, e);
        }

        protected virtual void OnSelectAxisLabel(AxisEventArgs e)
        {
            if (null != m_SelectAxisLabel)
                m_SelectAxisLabel(this, e);
        }

        protected virtual void OnZoomAxis(AxisEventArgs e)
        {
            if (null != m_ZoomAxis)
                m_ZoomAxis(this, e);
        }

        /// <summary>
        /// Builds a cursor from resource bytes through a memory stream, which is closed even if the
        /// cursor constructor throws.
        /// </summary>
        private static Cursor CreateCursor(byte[] cursorBytes)
        {
            System.IO.Stream stream = null;

            try
            {
                stream = new System.IO.MemoryStream(cursorBytes);
                return new Cursor(stream);
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                    stream.Dispose();
                }
            }
        }
		#endregion
    }
}
