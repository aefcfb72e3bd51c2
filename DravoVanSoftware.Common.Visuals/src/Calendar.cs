/*
 * Implements a WinForms calendar control that draws one or more month grids stacked vertically,
 * lets the user page between months, and reports clicked or keyed days through the DayClick event.
 * The Calendar owns all shared state: the first visible month, the selection range, marked dates
 * per marker style, the colors and the font metrics. It forwards painting, mouse, wheel and key
 * input to whichever ICalendarMode is current. MonthDetailMode draws the day grids and turns
 * clicks into dates. MonthListMode shows a scrolling list of months; when one is picked, it moves
 * FirstMonth and the selection, then switches back. FontMetricsInfo measures the font after each
 * font change and supplies the sizes that both modes and the scrolling logic lay out with, so
 * paint and hit-test arithmetic must stay in step.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Resources;
using System.Windows.Forms;
using DravoVanSoftware.Common.Properties;

namespace DravoVanSoftware.Common.Visuals
{
    /// <summary>
    /// Calendar Control derived from UserControl allows users to interactively selected or mark
    /// dates within a calendar.  Supports monthly and arbitrary date
    /// range navigation.  Hooks for user marked dates. 
    /// </summary>
    [DefaultEvent("DayClick")]
    public class Calendar : UserControl {

        /// <summary>
        /// Define delegate for day click event.
        /// </summary>
        public delegate void DayClickHandler(object sender, DayClickEventArgs e);
        /// <summary>
        /// Style of the marked date.
        /// </summary>
        public enum MarkerStyle {
            None,
            /// <summary>
            /// Normal marks get a filled background, a thin border and a bold number in the detail
            /// grid. They also feed the dot indicator in the month list.
            /// </summary>
            Normal,
            /// <summary>
            /// Draws a small red triangle in the cell's top-left corner. It can be combined with
            /// Normal on the same date, since each style keeps its own list.
            /// </summary>
            RedTriangle
        }
        /// <summary>
        /// Keys into the modes dictionary. The default value, Calendar, is the mode the control
        /// starts in, because selectMode is not assigned before the constructor calls StartMode.
        /// </summary>
        public enum SelectModeType {
            Calendar,
            MonthList
        }

        /// <summary>
        /// Day click event handler.
        /// </summary>
        public event DayClickHandler DayClick;
        /// <summary>
        /// Background color of the calendar.
        /// </summary>
        private Color backColor = Color.Transparent;
        /// <summary>
        /// Border for the calendar.
        /// </summary>
        private ControlBorder.Style border = ControlBorder.Style.RoundShadow;

        /// <summary>
        /// Replaced by ThemeChanged, which the constructor calls. The border color and the month
        /// border pen are read from it at paint time, not from a property.
        /// </summary>
        private ITheme theme = DefaultTheme.Instance();

        /// <summary>
        /// Current selection mode for the calendar.
        /// </summary>
        private SelectModeType selectMode;
        /// <summary>
        /// Month detail mode, also used for hit testing.
        /// </summary>
        private MonthDetailMode monthDetailMode;
        /// <summary>
        /// Designer components.
        /// </summary>
        private IContainer components;
        /// <summary>
        /// Available select modes.
        /// </summary>
        private IDictionary<SelectModeType, ICalendarMode> modes = new Dictionary<SelectModeType, ICalendarMode>();
        /// <summary>
        /// First month in calendar display.
        /// </summary>
        private DateTime firstMonth = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
        /// <summary>
        /// Control if OneMonthOnly.
        /// </summary>
        private bool oneMonthOnly;
        /// <summary>
        /// Fonts and metric used to drawn the calendar.
        /// </summary>
        private FontMetricsInfo fontMetricsInfo = new FontMetricsInfo();
        /// <summary>
        /// First day of the week to display.
        /// </summary>
        private DayOfWeek startOfWeek = DayOfWeek.Monday;
        /// <summary>
        /// Start date of a user-selected date range.
        /// </summary>
        private DateTime startSelection = DateTime.MinValue;
        /// <summary>
        /// End date of a user-selected date range.
        /// </summary>
        private DateTime endSelection = DateTime.MinValue;
        /// <summary>
        /// Collection of marked dates, each with its own Marker Style.
        /// </summary>
        private IDictionary<MarkerStyle, ICollection<DateTime>> markedDates =
            new Dictionary<MarkerStyle, ICollection<DateTime>>();

        /// <summary>
        /// Color of the month title header.
        /// </summary>
        private Color monthTitleColor = Color.FromKnownColor(KnownColor.Control);
        /// <summary>
        /// Color of the month title header text.
        /// </summary>
        private Color monthTitleColorText = Color.Black;
        /// <summary>
        /// Color of selected dates.
        /// </summary>
        private Color selectedColor = Color.FromKnownColor(KnownColor.Control);
        /// <summary>
        /// Color of the selected date text.
        /// </summary>
        private Color selectedColorText = Color.Black;
        /// <summary>
        /// Color of marked dates.
        /// </summary>
        private Color markedColor = Color.FromKnownColor(KnownColor.Control);
        /// <summary>
        /// Color of marked date text.
        /// </summary>
        private Color markedColorText = Color.Black;

        /// <summary>
        /// Control redraw status allow multiple date changes before single redraw.
        /// </summary>
        private bool bRedraw = true;

        /// <summary>
        /// Initializes a new Calendar and sets the initial selected date to today.
        /// </summary>
        public Calendar()
        {
            // Transparent back colors must be allowed before base.BackColor is set to Transparent
            // below; otherwise WinForms throws an ArgumentException.
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            // Always use a double buffer
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            // The WM_ERASEBKGND is unnecessary. All painting is handled through OnPaint()
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);

            // Only sets Name inside a suspended layout; no child controls are created.
            InitializeComponent();

            // SetStyle() wants us to do this after InitializeComponent()
            base.BackColor = Color.Transparent;

            // Any resize invalidates the whole client area. Month centering, list row count and
            // how many months fit all depend on ClientSize.
            ResizeRedraw = true;

            // The detail mode is also kept in its own field, because DateHitTest queries it
            // directly whatever mode is current.
            monthDetailMode = new MonthDetailMode(this);
            modes.Add(SelectModeType.Calendar, monthDetailMode);

            modes.Add(SelectModeType.MonthList, new MonthListMode(this));
            // selectMode still holds its default, Calendar, so this starts the detail mode. Both
            // modes must be registered before any lookup in modes.
            modes[selectMode].StartMode();

            // Receives this control; no reference to the new object is kept here.
            new UserControlRightToLeftManager(this);

            // Runs the same color setup that a later theme change runs, with null as the requested
            // theme.
            ThemeChanged(null);
        }

        /// <summary>
        /// Each color setter below invalidates on its own. The closing Invalidate also covers the
        /// border color, which OnPaint reads from the stored theme rather than from a property.
        /// </summary>
        public virtual void ThemeChanged(ITheme visualTheme)
        {
			theme = DefaultTheme.Instance(visualTheme);

            MonthTitleColor = theme.SubHeader;
            MonthTitleColorText = theme.SubHeaderText;
            SelectedColor = theme.Selected;
            SelectedColorText = theme.SelectedText;
            MarkedColor = theme.Highlight;
            MarkedColorText = theme.HighlightText;
            // Sets this class's BackColor, which fills inside the border. Control.BackColor is not
            // touched and stays Transparent from the constructor.
            BackColor = theme.Window;

			Invalidate();
		}

        #region Properties
        /// <summary>
        /// Hides the inherited Control.BackColor instead of overriding it. Code that holds the
        /// control as a Control reaches the base value, which stays Transparent. This value is what
        /// OnPaint passes to ControlBorder.DrawBorder as the fill.
        /// </summary>
        public Color BackColor {
            get {
                return backColor;
            }
            set {
                // Equal values are skipped so no repaint is scheduled. Border, SelectMode and
                // StartOfWeek use the same guard; the color setters always invalidate.
                if (backColor == value) return;
                backColor = value;
                Invalidate();
            }
        }

        public ControlBorder.Style Border {
            get {
                return border;
            }
            // The style is handed to ControlBorder.DrawBorder at the start of every paint, before
            // the current mode draws its content.
            set {
                if (border == value) return;
                border = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Calendar selection mode.
        /// </summary>
        public SelectModeType SelectMode {
            get {
                return selectMode;
            }
            set {
                // Order matters: the outgoing mode's EndMode runs before selectMode changes, then
                // the incoming mode's StartMode runs. MonthListMode.StartMode resets its scroll
                // position to FirstMonth and clears the hover highlight every time the list is
                // entered.
                if (selectMode == value) return;
                modes[selectMode].EndMode();
                selectMode = value;
                modes[selectMode].StartMode();
                Invalidate();
            }
        }

        /// <summary>
        /// Calendar first month to be shown
        /// </summary>
        internal DateTime FirstMonth {
            get {
                return firstMonth;
            }
            // No Invalidate here. The Prev/Next buttons, the wheel, keyboard navigation and the
            // month list repaint after changing it, which lets the month list step it one month at
            // a time without repainting between steps.
            set {
                firstMonth = value;
                
            }
        }
        /// <summary>
        /// Just one month displayed.
        /// </summary>
        public bool OneMonthOnly {
            get {
                return oneMonthOnly;
            }
            // When set, the detail view draws and hit-tests only FirstMonth and skips the month
            // outline. Key navigation also moves FirstMonth to follow the selection.
            set {
                oneMonthOnly = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Start of user-selected date range.
        /// </summary>
        public DateTime StartSelection {
            get {
                return startSelection;
            }
            // Internal setters do not invalidate; keyboard and month-list code set both ends and
            // then repaint. From outside the assembly, SetSelected is the way to change the range.
            internal set {
                startSelection = value;
            }
        }

        /// <summary>
        /// End of user-selected date range.
        /// </summary>
        public DateTime EndSelection {
            get {
                return endSelection;
            }
            // DateTime.MinValue in either end counts as no selection. DrawMonth highlights nothing
            // until both ends are set.
            internal set {
                endSelection = value;
            }
        }

        /// <summary>
        /// First day of the week for display.
        /// </summary>
        public DayOfWeek StartOfWeek {
            get {
                return startOfWeek;
            }
            // Changes the column of every weekday and the number of rows each month needs. Through
            // MonthDetailSize, it also changes how many months fit.
            set {
                if (startOfWeek == value) return;
                startOfWeek = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Color of the month title header
        /// </summary>
        public Color MonthTitleColor {
            get {
                return monthTitleColor;
            }
            // Also tints the weekday label band, which is drawn with this color at alpha 50. The
            // month list fills unselected rows with it.
            set {
                monthTitleColor = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Color of the month title header text
        /// </summary>
        public Color MonthTitleColorText {
            get {
                return monthTitleColorText;
            }
            // Used for the month name text in the detail header and in unselected month-list rows.
            set {
                monthTitleColorText = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Color of selected dates
        /// </summary>
        public Color SelectedColor {
            get {
                return selectedColor;
            }
            // Fills selected day cells. In the month list it fills the row of FirstMonth, or the
            // arrow row that stands in for it when FirstMonth is scrolled out of view.
            set {
                selectedColor = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Color of the selected date text
        /// </summary>
        public Color SelectedColorText {
            get {
                return selectedColorText;
            }
            // When a day is both selected and marked, this color wins over MarkedColorText, but
            // the number is still drawn bold.
            set {
                selectedColorText = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Color of marked dates.
        /// </summary>
        public Color MarkedColor {
            get {
                return markedColor;
            }
            // Background of Normal-marked days that are not selected, and of the hovered row in
            // the month list.
            set {
                markedColor = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Color of the marked date text
        /// </summary>
        public Color MarkedColorText {
            get {
                return markedColorText;
            }
            // Also draws the marked-count dots on the hovered month-list row.
            set {
                markedColorText = value;
                Invalidate();
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Suspends control redrawing.  EndUpdate must also be invoked to resume redrawing.
        /// </summary>
        /// <returns>Return the current bRedraw status.</returns>
        public bool BeginUpdate() {
            // Returns the previous state so a caller can tell whether drawing was already
            // suspended. The flag is a plain bool, not a counter, so calls do not stack and one
            // EndUpdate resumes drawing.
            bool result = bRedraw;
            // While false, OnPaint still refreshes the font metrics but draws nothing.
            bRedraw = false;
            return result;
        }

        /// <summary>
        /// Resume redrawing if suspended (should be paired to BeginUpdate).
        /// </summary>
        public void EndUpdate() {
            // Only the change from suspended to active schedules a repaint. Calling it while
            // already active does nothing.
            if (bRedraw) return;
            bRedraw = true;
            Invalidate();
        }

        /// <summary>
        /// Set the selected date; used to mark a single date.
        /// </summary>
        /// <param name="date">The desired date.</param>
        public void SetSelected(DateTime date) {
            // A single day is a range whose two ends are equal.
            SetSelected(date, date);
        }

        /// <summary>
        /// Set the date range to be marked include the selected dates.
        /// </summary>
        /// <param name="from">Beginning of the range.</param>
        /// <param name="to">End of the range.</param>
        public void SetSelected(DateTime from, DateTime to) {
            // There is no ordering check. If from is later than to, DrawMonth's inclusive test
            // start <= day <= end matches no day, so nothing is highlighted.
            startSelection = from;
            endSelection = to;
            // Scrolling is based on the month of from only; the rest of a long range is not
            // scrolled into view.
            DateTime monthYear = new DateTime(from.Year, from.Month, 1);
            // Example: with FirstMonth March and from in January, TopMonthVisible returns January,
            // which moves to the top. If from is already fully on screen, FirstMonth stays.
            DateTime lastFirstMonth = TopMonthVisible(monthYear);
            if (lastFirstMonth != firstMonth) { /* scroll that month to be visible */
                firstMonth = lastFirstMonth;
            }
            Invalidate();
        }

        /// <summary>
        /// A calendar reached with the keyboard has no selection yet; it then starts at the first
        /// day of FirstMonth.
        /// </summary>
        internal void InitSelection() {
            // Acts only while EndSelection is unset. A lone StartSelection becomes a one-day
            // range; with neither end set, both become day 1 of FirstMonth.
            if (EndSelection == DateTime.MinValue) {
                if (StartSelection != DateTime.MinValue) {
                    EndSelection = StartSelection;
                } else {
                    StartSelection = new DateTime(FirstMonth.Year, FirstMonth.Month, 1);
                    EndSelection = new DateTime(FirstMonth.Year, FirstMonth.Month, 1);
                }
            }
        }

        /// <summary>
        /// Marked one selected date boldly.
        /// </summary>
        /// <param name="date">The desired date.</param>
        public void AddMarkedDate(DateTime date) {
            // Normal is the style the detail grid draws with background, border and bold text.
            AddMarkedDateStyle(date, MarkerStyle.Normal);
        }

        /// <summary>
        /// Unmark the selected date.
        /// </summary>
        /// <param name="date">The desired date.</param>
        public void RemoveMarkedDate(DateTime date) {
            RemoveMarkedDateStyle(date, MarkerStyle.Normal);
        }

        /// <summary>
        /// Clear all marked date.
        /// </summary>
        public void RemoveAllMarkedDates() {
            // Removes only the Normal list; RedTriangle marks are left in place.
            RemoveAllMarkedDatesStyle(MarkerStyle.Normal);
        }

        /// <summary>
        /// Marked all the dates in the given collection boldly.
        /// </summary>
        /// <param name="dates">The collection of desired dates to be marked.</param>
        /// <param name="style">The style used to mark the dates.</param>
        public void SetMarkedDates(IList<DateTime> dates, MarkerStyle style) {
            // While suspended, OnPaint draws nothing. EndUpdate in the finally block turns drawing
            // back on and invalidates once, even if enumeration throws. The value returned by
            // BeginUpdate is not kept, so drawing ends up enabled here even if the caller had
            // suspended it earlier.
            try {
                BeginUpdate();
                // The style's list is replaced, not merged. A null or empty list leaves the style
                // with no marked dates, and other styles keep theirs.
                RemoveAllMarkedDatesStyle(style);
                if (dates != null) {
                    foreach (DateTime date in dates) {
                        // The list is created with its first date, so an empty input leaves no
                        // dictionary entry for the style, the same state RemoveAllMarkedDatesStyle
                        // produces.
                        if (!markedDates.ContainsKey(style)) {
                            ICollection<DateTime> list = new List<DateTime>();
                            list.Add(date);
                            markedDates.Add(style, list);
                        } else {
                            ICollection<DateTime> list = markedDates[style];
                            // Duplicates in the input are stored once. Equality is exact DateTime
                            // equality, so a date that carries a time of day will not match the
                            // midnight dates DrawMonth looks up.
                            if (!list.Contains(date)) list.Add(date);
                        }
                    }
                }
            } finally {
                EndUpdate();
            }
        }

        /// <summary>
        /// Mark the selected date.
        /// </summary>
        /// <param name="date">The desired date.</param>
        public void AddMarkedDateStyle(DateTime date, MarkerStyle style) {
            // Repaints only when the date is new to that style's list, so re-adding an existing
            // mark costs nothing.
            bool isChange = false;
            if (!markedDates.ContainsKey(style)) {
                ICollection<DateTime> list = new List<DateTime>();
                list.Add(date);
                markedDates.Add(style, list);
                isChange = true;
            } else {
                ICollection<DateTime> list = markedDates[style];
                if (!list.Contains(date)) {
                    list.Add(date);
                    isChange = true;
                }
            }
            if (isChange) {
                Invalidate();
            }
        }

        /// <summary>
        /// Unmark the selected date.
        /// </summary>
        /// <param name="date">The desired date.</param>
        public void RemoveMarkedDateStyle(DateTime date, MarkerStyle style) {
            // Removing a date that isn't marked, or from a style never used, changes nothing and
            // schedules no repaint. An emptied list stays in the dictionary.
            if (markedDates.ContainsKey(style)) {
                ICollection<DateTime> list = markedDates[style];
                if (list.Contains(date)) {
                    list.Remove(date);
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Clear all marked date.
        /// </summary>
        public void RemoveAllMarkedDatesStyle(MarkerStyle style) {
            // Drops the whole list for the style, so IsMarked returns false for every date of that
            // style afterwards.
            if (markedDates.ContainsKey(style)) {
                markedDates.Remove(style);
                Invalidate();
            }
        }

        /// <summary>
        /// Check if a date has been marked?
        /// </summary>
        /// <param name="date">The desired date.</param>
        public bool IsMarked(DateTime date, MarkerStyle style) {
            // A date counts as marked only if its value equals a stored one exactly. Contains
            // scans the list linearly, and DrawMonth calls this once per day cell and per style on
            // every paint.
            if (markedDates.ContainsKey(style)) {
                ICollection<DateTime> list = markedDates[style];
                if (list.Contains(date)) return true;
            }
            return false;
        }

        /// <summary>
        /// Validate if a calendar date is being pointed to.
        /// </summary>
        /// <param name="ptMouseClient">Point to test.</param>
        /// <returns>Status of test.</returns>
        public bool DateHitTest(Point ptMouseClient) {
            // Uses the detail mode's button rectangles whatever mode is current. Returns true
            // whenever the point is outside the Prev, Next and month-title areas, including empty
            // space, not only when it is over a day cell.
            MonthDetailMode.CalendarButton hit = monthDetailMode.HitTest(ptMouseClient);
            return hit == MonthDetailMode.CalendarButton.None;
        }

        #endregion /* Methods */

        #region Event handlers
        /// <summary>
        /// When the font changes, forces the font metrics to be recalculated.
        /// </summary>
        /// <param name="e">Event.</param>
        protected override void OnFontChanged(EventArgs e) {
            // Clearing the cached font makes the next OnPaint re-measure the day and month text,
            // so cell sizes, row heights and hit tests follow the new font.
            base.OnFontChanged(e);
            fontMetricsInfo.ForceRecalculation();
            Invalidate();
        }

        /// <summary>
        /// When calendar control is being repainted.
        /// </summary>
        /// <param name="e">Event.</param>
        protected override void OnPaint(PaintEventArgs e) {
            // Runs before the redraw check, so metrics used by hit tests and TopMonthVisible
            // follow the current font even while drawing is suspended. Calculate returns at once
            // when the same Font object is passed again.
            fontMetricsInfo.Calculate(e.Graphics, Font);
            if (!bRedraw) return;
            base.OnPaint(e);

            // Border and background come first; the mode then draws its content on top.
            ControlBorder.DrawBorder(e.Graphics, ClientRectangle, border, ControlBorder.BorderColor(theme), backColor);

            // The detail mode draws month grids and arrows; the list mode draws month rows.
            modes[selectMode].OnPaint(e);
        }

        /// <summary>
        /// With standard double-click handling, the second click of a pair raises DoubleClick
        /// instead of Click. Routing it through OnClick makes rapid clicks on the arrows or days
        /// each take effect, while base still raises DoubleClick.
        /// </summary>
        protected override void OnDoubleClick(EventArgs e) {
            base.OnDoubleClick(e);
            OnClick(e);
        }

        protected override bool IsInputKey(Keys keyData) {
            // A mode returns null to defer to the default decision. The detail mode claims the
            // arrow keys so they reach OnKeyDown instead of moving focus.
            bool? result = modes[selectMode].IsInputKey(keyData);
            return result.HasValue ? result.Value : base.IsInputKey(keyData);
        }

        /// <summary>
        /// User key input.
        /// </summary>
        /// <param name="e">Event args.</param>
        protected override void OnKeyDown(KeyEventArgs e) {
            // All key handling goes to the current mode. base.OnKeyDown is not called, so KeyDown
            // event subscribers are not notified by this control.
            modes[selectMode].OnKeyDown(e);
        }

        /// <summary>
        /// User mouse click on the Calendar.
        /// </summary>
        /// <param name="e">Event args.</param>
        protected override void OnClick(EventArgs e) {
            // Base runs first, so Click subscribers are notified before the mode acts. The mode
            // may then switch modes or raise DayClick.
            base.OnClick(e);
            modes[selectMode].OnClick(e);
        }

        protected override void OnMouseMove(MouseEventArgs e) {
            base.OnMouseMove(e);
            modes[selectMode].OnMouseMove(e);
        }

        protected override void OnMouseLeave(EventArgs e) {
            base.OnMouseLeave(e);
            // In list mode, leaving the control switches back to the detail view; the detail mode
            // ignores it.
            modes[selectMode].OnMouseLeave(e);
        }

        protected override void OnMouseWheel(MouseEventArgs e) {
            base.OnMouseWheel(e);
            // Each mode scrolls by its own step: one month in the detail view, three months in the
            // list.
            modes[selectMode].OnMouseWheel(e);
        }

        /// <summary>
        /// Invoke OnDayClick.
        /// </summary>
        /// <param name="e">Date selected.</param>
        protected virtual void OnDayClick(DayClickEventArgs e) {
            // Raised for clicked days, keyboard moves and month-list picks that changed the month.
            // Nothing here changes the selection; handlers receive the date and decide.
            if (DayClick != null) DayClick(this, e);
        }
        #endregion /* Event handlers */

        /// <summary>
        /// Lets MonthDetailMode take the month border color from the current theme.
        /// </summary>
        internal ITheme Theme {
            get {
                return theme;
            }
        }

        /// <summary>
        /// Shared by both modes. Until the first paint has measured the font, the field defaults
        /// apply: an 8x12 day and a 56x12 month title.
        /// </summary>
        internal FontMetricsInfo FontMetrics {
            get {
                return fontMetricsInfo;
            }
        }

        /// <summary>
        /// Centers the month column horizontally, but never left of MonthMargin.Left, which is 0.
        /// Example: a ClientSize.Width of 200 and a MonthDetailWidth of 126 give (200 - 126) / 2 =
        /// 37. A client narrower than the grid gives a negative value, which Max clamps to 0.
        /// </summary>
        internal int MonthDetailLeftPosition {
            get {
                return Math.Max(fontMetricsInfo.MonthMargin.Left,
                    (ClientSize.Width - fontMetricsInfo.MonthDetailWidth) / 2);
            }
        }

        /// <summary>
        /// Returns the month to show at the top so that monthYear is visible. It keeps FirstMonth
        /// when monthYear is already fully on screen, and moves up to monthYear when it lies above.
        /// Otherwise it picks the top month that places monthYear fully at the bottom. Heights come
        /// from MonthDetailSize, so the result depends on the font, StartOfWeek and ClientSize.
        /// </summary>
        private DateTime TopMonthVisible(DateTime monthYear) {
            // if currently first month use that
            if (firstMonth == monthYear) return firstMonth;

            // if month is earlier than first month use that
            if (monthYear < firstMonth) return monthYear;

            // if the calendar is taller than clientsize, use first month
            int y = fontMetricsInfo.OuterMargin.Top;
            // The first pass walks down from FirstMonth, adding each month's height plus the
            // 10-pixel MonthMargin. It stops at the first month whose bottom would reach
            // ClientSize.Height, so every month before that one is fully visible.
            DateTime month = firstMonth;
            int h = fontMetricsInfo.MonthDetailSize(month, startOfWeek).Height;
            while (y + h < ClientSize.Height) {
                y += fontMetricsInfo.MonthMargin.Top +
                    fontMetricsInfo.MonthMargin.Bottom + h;
                month = month.AddMonths(1);
                h = fontMetricsInfo.MonthDetailSize(month, startOfWeek).Height;
            }
            // Example: with FirstMonth March and room for two full months, the loop stops at May.
            // April therefore returns March, while June goes on to the second pass.
            if (monthYear < month) return firstMonth;
            
            {
                // The second pass stacks months upward, starting with monthYear itself and using
                // the same spacing. It ends one step past the last month that fits, hence the
                // AddMonths(1). Example: with room for two months and monthYear June, June and May
                // fit and April does not, so May becomes the top and June the bottom.
                y = fontMetricsInfo.OuterMargin.Top;
                month = monthYear;
                h = fontMetricsInfo.MonthDetailSize(month, startOfWeek).Height;
                while (y + h < ClientSize.Height) {
                    y += fontMetricsInfo.MonthMargin.Top +
                        fontMetricsInfo.MonthMargin.Bottom + h;
                    month = month.AddMonths(-1);
                    h = fontMetricsInfo.MonthDetailSize(month, startOfWeek).Height;
                }
                return month.AddMonths(1);
            }
        }

        protected override void Dispose(bool disposing) {
            // components is released only on explicit disposal, not on the finalizer path, where
            // disposing is false.
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.SuspendLayout();
            this.Name = "Calendar";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Caches measurements of the control font and derives the cell, title and month sizes that
        /// both modes lay out with. The paddings and margins are static and shared by every
        /// calendar; only the measured sizes and the cached font belong to each instance.
        /// </summary>
        internal class FontMetricsInfo {
            private static Padding outerMargin = new Padding(0, 6, 0, 0);
            private static Padding dayPadding = new Padding(0, 0, 0, 0);
            /// <summary>
            /// The 3-pixel right and bottom margins space the day cells. DaySize and dayRowHeight
            /// add them to the measured text size.
            /// </summary>
            private static Padding dayMargin = new Padding(0, 0, 3, 3);
            private static Padding monthPadding = new Padding(0, 2, 0, 2);
            /// <summary>
            /// The 10-pixel bottom margin is the gap between stacked months, both in the detail
            /// view and in TopMonthVisible.
            /// </summary>
            private static Padding monthMargin = new Padding(0, 0, 0, 10);
            private Font font;
            /// <summary>
            /// Defaults used until the first Calculate, for example when a layout value is read
            /// before the control has painted.
            /// </summary>
            private Size dayMinimumSize = new Size(8, 12);
            private Size monthMinimumSize = new Size(56, 12);
            public FontMetricsInfo() { }

            /// <summary>
            /// Dropping the cached font makes the next Calculate re-measure, even if the same Font
            /// object comes back.
            /// </summary>
            public void ForceRecalculation() {
                font = null;
            }

            public void Calculate(Graphics graphics, Font font) {
                // Font does not overload ==, so this compares references. A new Font instance is
                // always re-measured; the same instance is re-measured only after
                // ForceRecalculation.
                if (this.font == font) {
                    return;
                }

                this.font = font;

                // Two digits set the width of a day cell, since day numbers have at most two
                // digits. The text height sets the row height.
                dayMinimumSize = graphics.MeasureString("00", font).ToSize();
                // The title width comes from the default DateTime formatted with the same pattern
                // and current culture that headers are drawn with.
                monthMinimumSize = graphics.MeasureString(
                    new DateTime().ToString("MMMM yyyy"), font).ToSize();
            }

            public Size DayMinimumSize {
                get {
                    // dayPadding is all zeros, so this equals the measured size of "00".
                    return new Size(dayMinimumSize.Width +
                        dayPadding.Left + dayPadding.Right, dayMinimumSize.Height +
                        dayPadding.Top + dayPadding.Bottom);
                }
            }

            public Size MonthMinimumSize {
                get {
                    return new Size(monthMinimumSize.Width +
                        monthPadding.Left + monthPadding.Right, monthMinimumSize.Height +
                        monthPadding.Top + monthPadding.Bottom);
                }
            }

            /// <summary>
            /// Seven columns of cell plus horizontal margin. Example: if "00" measures 15 pixels
            /// wide, the width is (15 + 0 + 3) * 7 = 126.
            /// </summary>
            public int MonthDetailWidth {
                get {
                    return (DayMinimumSize.Width +
                        dayMargin.Left + dayMargin.Right) * 7;
                }
            }

            public Size MonthDetailSize(DateTime month, DayOfWeek startOfWeek) {
                // Column of the given date's weekday, counted from startOfWeek and wrapped into
                // 0..6. Example: a Wednesday (3) with a Monday (1) start gives 2. A Sunday (0)
                // with a Monday start gives -1, which wraps to 6.
                int daysFromStart = (int) month.DayOfWeek - (int) startOfWeek;
                if (daysFromStart < 0) daysFromStart += 7;

                // Days left after the first row, which holds 7 - daysFromStart days.
                int numDaysVisible = DateTime.DaysInMonth(month.Year, month.Month) - (7 - daysFromStart);

                // One row for the first week plus enough full rows for the rest. Example: a 31-day
                // month starting on Wednesday, with a Monday start, leaves 31 - 5 = 26 days;
                // ceil(26 / 7) = 4, so 5 rows. A 28-day February starting on the first weekday
                // leaves 21, so 1 + 3 = 4 rows.
                int numWeeksInMonth = (int)(1 + Math.Ceiling((double) (numDaysVisible / 7f)));

                // Equals DaySize.Height in MonthDetailMode, which DrawMonth and ClickDay step rows
                // by.
                int dayRowHeight = DayMinimumSize.Height + dayMargin.Top + dayMargin.Bottom;

                // Title height, weekday-label row and its bottom margin, then the day rows.
                // DrawMonth and ClickDay add the same parts, so all three must agree, or months
                // would overlap and clicks would land on the wrong day.
                return new Size(MonthDetailWidth,
                    MonthMinimumSize.Height + DayMinimumSize.Height + dayMargin.Bottom
                    + (dayRowHeight * numWeeksInMonth));
            }

            public Padding OuterMargin {
                get {
                    return outerMargin;
                }
            }
            public Padding DayMargin {
                get {
                    return dayMargin;
                }
            }
            public Padding MonthPadding {
                get {
                    return monthPadding;
                }
            }
            public Padding MonthMargin {
                get {
                    return monthMargin;
                }
            }
        }


        /// <summary>
        /// Shared size of the arrow buttons in both modes. Detail arrows are btnHeight / 2 wide and
        /// btnHeight tall; list arrows are btnHeight wide and btnHeight / 2 tall.
        /// </summary>
        private static int btnHeight = 10;

        /// <summary>
        /// Every paint and input override of Calendar forwards to the current mode through this
        /// interface. StartMode and EndMode bracket the time a mode is current, and IsInputKey
        /// returns null to let the control's default decide.
        /// </summary>
        internal interface ICalendarMode {
            void StartMode();
            void EndMode();
            void OnPaint(PaintEventArgs e);
            bool? IsInputKey(Keys keyData);
            void OnKeyDown(KeyEventArgs e);
            void OnClick(EventArgs e);
            void OnMouseLeave(EventArgs e);
            void OnMouseMove(MouseEventArgs e);
            void OnMouseWheel(MouseEventArgs e);
        }

        /// <summary>
        /// Shows a vertical list of month names around monthListTop, with up and down arrow rows at
        /// the ends. Picking a month moves FirstMonth and the selection to it and returns to the
        /// detail view. monthListTop is the scroll position and monthListHotlight the hovered
        /// month, with MinValue meaning none.
        /// </summary>
        internal class MonthListMode : ICalendarMode {
            private Calendar calendar;
            private DateTime monthListTop;
            private DateTime monthListHotlight;

            public MonthListMode(Calendar calendar) {
                this.calendar = calendar;
            }

            public void StartMode() {
                // Each entry into the list starts scrolled to the month at the top of the detail
                // view.
                monthListTop = calendar.FirstMonth;
                monthListHotlight = DateTime.MinValue;
            }

            public void EndMode() {
            }

            public void OnPaint(PaintEventArgs e) {
                int leftPosition;
                int topPosition;
                int monthWidth;
                int monthHeight;
                int numMonths;
                // Recomputed on every paint, so the row count follows the current height and font.
                CalcMonthListBounds(out leftPosition, out topPosition, out monthWidth,
                    out monthHeight, out numMonths);

                // Row 0 holds the month numMonths / 2 - 1 before monthListTop. Example: with 7
                // rows, row 0 is two months before monthListTop. Rows 0 and 6 are arrows, so the
                // named months run from monthListTop - 1 to monthListTop + 3. HitTestMonthListItem
                // must use the same start.
                DateTime month = monthListTop.AddMonths(1 - numMonths / 2);
                // firstMonth and lastMonth are the months behind the two arrow rows. They decide
                // whether an arrow row stands in for a FirstMonth scrolled out of view.
                DateTime firstMonth = new DateTime(month.Year, month.Month, month.Day);
                DateTime lastMonth = firstMonth.AddMonths(numMonths - 1);
                using (Brush monthBrush = new SolidBrush(calendar.MonthTitleColor))
                using (Brush monthTextBrush = new SolidBrush(calendar.MonthTitleColorText))
                using (Brush selectedBrush = new SolidBrush(calendar.SelectedColor))
                using (Brush selectedTextBrush = new SolidBrush(calendar.SelectedColorText))
                using (Brush markedTextBrush = new SolidBrush(calendar.MarkedColorText)) {
                    for (int i = 0; i < numMonths; i++) {
                        Brush textBrush;
                        // The row equal to FirstMonth gets the selected fill. When FirstMonth lies
                        // above or below the listed range, the matching arrow row is filled
                        // instead, pointing toward it.
                        if ((month == calendar.FirstMonth)
                            || ((i == 0) && (calendar.FirstMonth < firstMonth))
                            || ((i == numMonths - 1) && (calendar.FirstMonth > lastMonth))) {
                            textBrush = selectedTextBrush;
                            e.Graphics.FillRectangle(selectedBrush, leftPosition, topPosition,
                                monthWidth, monthHeight);
                        } else if (month == monthListHotlight) {
                            textBrush = markedTextBrush;
                            using (Brush markedBrush = new SolidBrush(calendar.MarkedColor)) {
                                e.Graphics.FillRectangle(markedBrush, leftPosition, topPosition,
                                    monthWidth, monthHeight);
                            }
                            using (Pen borderPen = new Pen(Color.Gray)) {
                                borderPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                                e.Graphics.DrawRectangle(borderPen, leftPosition, topPosition,
                                    monthWidth, monthHeight);
                            }
                        } else {
                            textBrush = monthTextBrush;
                            e.Graphics.FillRectangle(monthBrush, leftPosition, topPosition,
                                monthWidth, monthHeight);
                        }

                        // Arrow rows skip the indicator. Up to four 3x3 dots in the row's lower
                        // left show the share of Normal-marked days, with thresholds above 0, 25,
                        // 50 and 75 percent. Example: 10 marked days in a 30-day month is 0.33,
                        // which gives two dots.
                        if ((i != 0) && (i != numMonths - 1)) {
                            double markedCount = 0;
                            DateTime markDate;
                            // Walks every day of the month at midnight, so the count uses the same
                            // exact-date matching as the grid.
                            for (markDate = new DateTime(month.Year, month.Month, 1);
                                markDate.Month == month.Month;
                                markDate = markDate.AddDays(1)) {
                                if (calendar.IsMarked(markDate, MarkerStyle.Normal)) markedCount++;
                            }
                            double markedFraction = markedCount / DateTime.DaysInMonth(month.Year, month.Month);
                            if (markedFraction > 0) e.Graphics.FillRectangle(textBrush, leftPosition + 2, topPosition + monthHeight - 9, 3, 3);
                            if (markedFraction > 0.25) e.Graphics.FillRectangle(textBrush, leftPosition + 2, topPosition + monthHeight - 14, 3, 3);
                            if (markedFraction > 0.5) e.Graphics.FillRectangle(textBrush, leftPosition + 7, topPosition + monthHeight - 9, 3, 3);
                            if (markedFraction > 0.75) e.Graphics.FillRectangle(textBrush, leftPosition + 7, topPosition + monthHeight - 14, 3, 3);
                        }

                        // Row 0 draws an upward triangle centered in the control width. With
                        // btnHeight 10, it is 10 wide and 5 tall.
                        if (i == 0) {
                            int left = calendar.ClientSize.Width / 2;
                            Rectangle btnRect = new Rectangle(left - btnHeight / 2,
                                topPosition + monthHeight / 2 - btnHeight / 4,
                                btnHeight, btnHeight / 2);

                            Point[] points = new Point[3];
                            points[0].X = btnRect.Right;
                            points[0].Y = btnRect.Bottom;
                            points[1].X = btnRect.Left + btnRect.Width / 2;
                            points[1].Y = btnRect.Top;
                            points[2].X = btnRect.Left;
                            points[2].Y = btnRect.Bottom;
                            e.Graphics.FillPolygon(Brushes.Black, points);
                        } else if (i == numMonths - 1) {
                            int left = calendar.ClientSize.Width / 2;
                            Rectangle btnRect = new Rectangle(left - btnHeight / 2,
                                topPosition + monthHeight / 2 - btnHeight / 4,
                                btnHeight, btnHeight / 2);

                            Point[] points = new Point[3];
                            points[0].X = btnRect.Right;
                            points[0].Y = btnRect.Top;
                            points[1].X = btnRect.Left + btnRect.Width / 2;
                            points[1].Y = btnRect.Bottom;
                            points[2].X = btnRect.Left;
                            points[2].Y = btnRect.Top;
                            e.Graphics.FillPolygon(Brushes.Black, points);
                        } else {
                            // Month names use the control font, centered horizontally and 2 pixels
                            // below the row top.
                            string monthName = month.ToString("MMMM yyyy");
                            SizeF monthSize = e.Graphics.MeasureString(monthName, calendar.Font);
                            e.Graphics.DrawString(monthName, calendar.Font, textBrush,
                                leftPosition + (monthWidth - monthSize.Width) / 2, topPosition + 2);
                        }
                        // Rows are separated by MonthMarginHeight, which here is the 3-pixel
                        // DayMargin sum, not the 10-pixel month margin of the detail view.
                        topPosition += monthHeight + MonthMarginHeight;
                        month = month.AddMonths(1);
                    }
                }
            }

            /// <summary>
            /// No keys are claimed in list mode, and OnKeyDown ignores all keys.
            /// </summary>
            public bool? IsInputKey(Keys keyData) {
                return null;
            }

            public void OnKeyDown(KeyEventArgs e) {
            }

            public void OnClick(EventArgs args) {
                // Click carries no position, so the cursor is read when the click is handled and
                // converted from screen to client coordinates.
                Point pt = Control.MousePosition;
                Point ptMouse = new Point(pt.X, Control.MousePosition.Y);
                ptMouse = calendar.PointToClient(ptMouse);
                DateTime monthClicked;
                int numItems;
                int index = HitTestMonthListItem(ptMouse, out monthClicked, out numItems);
                // -1 means the click missed every row.
                if (index == -1) return;
                if (index == 0) {
                    // The arrow rows scroll by three months and stay in list mode.
                    monthListTop = monthListTop.AddMonths(-3);
                    calendar.Invalidate();
                    return;
                }
                if (index == numItems - 1) {
                    monthListTop = monthListTop.AddMonths(3);
                    calendar.Invalidate();
                    return;
                }

                /* if calendar reached with keyboard, startselection is empty; set startselection to firstmonth and 
                 * triggers DayClick event with firstmonth */
                calendar.InitSelection();

                // Tracks whether FirstMonth moved. Picking the month already at the top only
                // switches back, without raising DayClick.
                bool monthChanged = false;

                /* if calendar is being set to a new month, let's adjust the selection start and end to same day of
                 * the new month. */
                if (monthClicked > calendar.FirstMonth) {
                    monthChanged = true;
                    // FirstMonth and both selection ends move one month per step, so the selection
                    // keeps its day of month where possible. AddMonths clamps at each step:
                    // January 31 stepped twice becomes February 28 or 29, then March 28 or 29, not
                    // March 31.
                    while (calendar.FirstMonth < monthClicked) {
                        calendar.FirstMonth = calendar.FirstMonth.AddMonths(1);
                        calendar.StartSelection = calendar.StartSelection.AddMonths(1);
                        calendar.EndSelection = calendar.EndSelection.AddMonths(1);
                    }
                } else if (monthClicked < calendar.FirstMonth) {
                    monthChanged = true;
                    // The same stepping backward, one month at a time, with the same clamping.
                    while (calendar.FirstMonth > monthClicked) {
                        calendar.FirstMonth = calendar.FirstMonth.AddMonths(-1);
                        calendar.StartSelection = calendar.StartSelection.AddMonths(-1);
                        calendar.EndSelection = calendar.EndSelection.AddMonths(-1);
                    }
                }

                /* change select mode back to calendar */
                calendar.SelectMode = SelectModeType.Calendar;

                /* if month has changed, relevant event is fired throughout the process above, so now it's necessary 
                 * to trigger DayClick to notify clients */
                if (monthChanged) calendar.OnDayClick(new DayClickEventArgs(calendar.StartSelection));
            }

            public void OnMouseMove(MouseEventArgs e) {
                Point pt = Control.MousePosition;
                Point ptMouse = new Point(pt.X, Control.MousePosition.Y);
                ptMouse = calendar.PointToClient(ptMouse);
                DateTime monthClicked;
                int numItems;
                int index = HitTestMonthListItem(ptMouse, out monthClicked, out numItems);
                // Arrow rows and misses (-1 is also <= 0) clear the hover. Row 0 must be excluded
                // as well, because the hit test leaves that row's month in monthClicked.
                if ((index <= 0) || (index >= numItems - 1)) monthClicked = DateTime.MinValue;

                // Repaints only when the hovered month changes, not on every mouse move.
                if (monthListHotlight != monthClicked) {
                    monthListHotlight = monthClicked;
                    calendar.Invalidate();
                }
            }

            public void OnMouseLeave(EventArgs e) {
                // Setting SelectMode runs this mode's EndMode and the detail mode's StartMode,
                // then invalidates.
                calendar.SelectMode = SelectModeType.Calendar;
            }

            public void OnMouseWheel(MouseEventArgs e) {
                // Wheel up scrolls toward earlier months by three, like the arrow rows. A zero
                // delta only repaints.
                if (e.Delta > 0) {
                    monthListTop = monthListTop.AddMonths(-3);
                } else if (e.Delta < 0) {
                    monthListTop = monthListTop.AddMonths(3);
                }
                calendar.Invalidate();
            }

            /// <summary>
            /// Walks the rows with the same geometry as OnPaint. On a hit, month holds that row's
            /// month and the row index is returned. On a miss, month ends one past the last row and
            /// -1 is returned, so callers check the index before using month.
            /// </summary>
            private int HitTestMonthListItem(Point ptMouse, out DateTime month, out int numMonths) {
                int leftPosition;
                int topPosition;
                int monthWidth;
                int monthHeight;
                CalcMonthListBounds(out leftPosition, out topPosition, out monthWidth,
                    out monthHeight, out numMonths);

                // Must match the start offset in OnPaint, or clicks would pick the month above or
                // below the one drawn.
                month = monthListTop.AddMonths(1 - numMonths / 2);
                int index = -1;
                for (int i = 0; i < numMonths; i++) {
                    Rectangle monthRect = new Rectangle(leftPosition, topPosition,
                        monthWidth, monthHeight);
                    if (monthRect.Contains(ptMouse)) {
                        index = i;
                        break;
                    }
                    topPosition += monthHeight + MonthMarginHeight;
                    month = month.AddMonths(1);
                }
                return index;
            }

            /// <summary>
            /// Fits as many rows as the height allows and centers the block vertically. Example
            /// with a ClientSize.Height of 150 and a 16-pixel title: heightPadding is 6 and
            /// heightAvail 144. numMonths is (144 + 3) / (16 + 3) = 7, the block height 16 * 7 + 3
            /// * 6 = 130, and topPosition (144 - 130) / 2 + 2 = 9.
            /// </summary>
            private void CalcMonthListBounds(out int leftPosition, out int topPosition, out int monthWidth, out int monthHeight, out int numMonths) {
                leftPosition = calendar.MonthDetailLeftPosition;
                monthHeight = calendar.FontMetrics.MonthMinimumSize.Height;
                monthWidth = calendar.FontMetrics.MonthDetailWidth;

                /* magic number - the clientsize looks to include the calendar border */
                int heightPadding = calendar.FontMetrics.OuterMargin.Top - calendar.FontMetrics.OuterMargin.Bottom;
                int monthSpace = MonthMarginHeight;
                int heightAvail = calendar.ClientSize.Height - heightPadding;

                // Adding one spacing to the available height accounts for n rows needing only n -
                // 1 gaps. Heights too small for three rows leave no month between the arrows to
                // pick.
                numMonths = (heightAvail + monthSpace) / (monthHeight + monthSpace);
                int height = monthHeight * numMonths + monthSpace * (numMonths - 1);
                topPosition = (heightAvail - height) / 2 + 2;
            }

            /// <summary>
            /// 3 pixels with the static DayMargin.
            /// </summary>
            private int MonthMarginHeight {
                get {
                    return calendar.FontMetrics.DayMargin.Top + calendar.FontMetrics.DayMargin.Bottom;
                }
            }
        }

        /// <summary>
        /// Draws the stacked month grids from FirstMonth down, with Prev/Next arrows on the top
        /// header, and maps clicks, keys and the wheel to month paging or dates. It holds no state
        /// beyond the calendar reference, so StartMode and EndMode do nothing. All positions are
        /// recomputed from FontMetrics and ClientSize on each call.
        /// </summary>
        internal class MonthDetailMode : ICalendarMode {
            /// <summary>
            /// Lazily creates the brushes, pens and bold font that one paint needs, and disposes
            /// them all when the paint ends. Each object is built on first use from the calendar's
            /// colors at that moment and reused for the rest of the paint.
            /// </summary>
            private class DrawContext : IDisposable {
                private Calendar calendar;
                private Graphics graphics;

                private Brush blackBrush;
                private Brush monthBrush;
                private Brush monthTextBrush;
                private Brush dayOfWeekBackgroundBrush;

                private Brush selectedBrush;
                private Brush selectedTextBrush;

                private Brush markedBrush;
                private Brush markedTextBrush;
                private Brush redTriangleBrush;
                private Font markedFont;
                private Pen markedPen;

                private Pen dayOfWeekBorderPen;

                private Pen monthBorderPen;

                /// <summary>
                /// Everything the getters create is registered here so Dispose can release it.
                /// </summary>
                private IList<IDisposable> disposables = new List<IDisposable>();
                public DrawContext(Calendar calendar, Graphics graphics) {
                    this.calendar = calendar;
                    this.graphics = graphics;
                }

                public Graphics Graphics {
                    get {
                        return graphics;
                    }
                }

                /// <summary>
                /// The fields are nulled after disposal, so a getter called later builds a fresh
                /// object instead of returning a disposed one.
                /// </summary>
                public void Dispose() {
                    foreach (IDisposable disposable in disposables) {
                        disposable.Dispose();
                    }
                    disposables.Clear();

                    blackBrush = null;
                    monthBrush = null;
                    monthTextBrush = null;
                    dayOfWeekBackgroundBrush = null;
                    selectedBrush = null;
                    selectedTextBrush = null;
                    markedBrush = null;
                    markedTextBrush = null;
                    redTriangleBrush = null;
                    markedFont = null;
                    markedPen = null;
                    dayOfWeekBorderPen = null;
                    monthBorderPen = null;
                }

                public Brush BlackBrush {
                    get {
                        return CreateSolidBrush(ref blackBrush, Color.Black);
                    }
                }
                public Brush MonthBrush {
                    get {
                        return CreateSolidBrush(ref monthBrush, calendar.MonthTitleColor);
                    }
                }
                public Brush MonthTextBrush {
                    get {
                        return CreateSolidBrush(ref monthTextBrush, calendar.MonthTitleColorText);
                    }
                }
                public Brush DayOfWeekBackgroundBrush {
                    get {
                        // Alpha 50 of the title color gives a light band behind the weekday names.
                        return CreateSolidBrush(ref dayOfWeekBackgroundBrush, Color.FromArgb(50, calendar.MonthTitleColor));
                    }
                }
                public Brush SelectedBrush {
                    get {
                        return CreateSolidBrush(ref selectedBrush, calendar.SelectedColor);
                    }
                }
                public Brush SelectedTextBrush {
                    get {
                        return CreateSolidBrush(ref selectedTextBrush, calendar.SelectedColorText);
                    }
                }
                public Brush MarkedBrush {
                    get {
                        return CreateSolidBrush(ref markedBrush, calendar.MarkedColor);
                    }
                }
                public Brush MarkedTextBrush {
                    get {
                        return CreateSolidBrush(ref markedTextBrush, calendar.MarkedColorText);
                    }
                }
                public Brush RedTriangleBrush {
                    get {
                        return CreateSolidBrush(ref redTriangleBrush, Color.Red);
                    }
                }
                public Font MarkedFont {
                    get {
                        if (markedFont == null) {
                            // Bold variant of the control font, used for Normal-marked day
                            // numbers.
                            markedFont = new Font(calendar.Font, FontStyle.Bold);
                            disposables.Add(markedFont);
                        }
                        return markedFont;
                    }
                }
                public Pen MarkedPen {
                    get {
                        // Faint solid gray at alpha 60, used for the outline around marked days.
                        return CreatePen(ref markedPen, Color.FromArgb(60, Color.Gray), DashStyle.Solid);
                    }
                }
                public Pen DayOfWeekBorderPen {
                    get {
                        // Dotted line separating the weekday labels from the day rows.
                        return CreatePen(ref dayOfWeekBorderPen, Color.FromArgb(60, Color.Black), DashStyle.Dot);
                    }
                }
                public Pen MonthBorderPen {
                    get {
                        return CreatePen(ref monthBorderPen, Color.FromArgb(120, ControlBorder.BorderColor(calendar.Theme)), DashStyle.Solid);
                    }
                }

                /// <summary>
                /// The ref parameter lets one helper fill whichever field it is given. The color is
                /// read only when the object is first created within a paint.
                /// </summary>
                private Brush CreateSolidBrush(ref Brush brush, Color color) {
                    if (brush == null) {
                        brush = new SolidBrush(color);
                        disposables.Add(brush);
                    }
                    return brush;
                }

                private Pen CreatePen(ref Pen pen, Color color, DashStyle dashStyle) {
                    if (pen == null) {
                        pen = new Pen(color);
                        pen.DashStyle = dashStyle;
                        disposables.Add(pen);
                    }
                    return pen;
                }
            }

            /// <summary>
            /// Results of HitTest. Month is the clickable title area between the arrows; None is
            /// everything else.
            /// </summary>
            internal enum CalendarButton {
                Next,
                Prev,
                Month,
                None
            }

            private Calendar calendar;

            public MonthDetailMode(Calendar calendar) {
                this.calendar = calendar;
            }

            public void StartMode() {
            }

            public void EndMode() {
            }

            public void OnPaint(PaintEventArgs e) {
                int yPos;
                DateTime month;
                yPos = calendar.FontMetrics.OuterMargin.Top;
                month = calendar.FirstMonth;
                // Zero lets the first month draw whenever its top is inside the client area.
                // Afterwards it holds the next month's height plus the 3-pixel DayMargin.Bottom,
                // so a later month is drawn only if it fits.
                int monthMarginHeight = 0;
                using (DrawContext drawContext = new DrawContext(calendar,
                    e.Graphics)) {
                    while (yPos + monthMarginHeight < calendar.ClientSize.Height) {
                        DrawMonth(drawContext, month, yPos);
                        // Steps past the drawn month and the 10-pixel MonthMargin. ClickDay and
                        // TopMonthVisible use the same spacing.
                        yPos += calendar.FontMetrics.MonthDetailSize(
                            month, calendar.StartOfWeek).Height + MonthMarginHeight;
                        // OneMonthOnly draws FirstMonth alone, whatever space remains.
                        if (calendar.OneMonthOnly) break;
                        month = month.AddMonths(1);
                        monthMarginHeight = calendar.FontMetrics.MonthDetailSize(
                            month, calendar.StartOfWeek).Height + calendar.FontMetrics.DayMargin.Bottom;
                    }
                }
                // back/next buttons
                // the right one first
                Rectangle btnRectangle = ButtonRect(IsRightToLeft ?
                    CalendarButton.Next : CalendarButton.Prev);
                // ButtonRect swaps Next and Prev again in right-to-left layout, so the two swaps
                // cancel. This left-pointing triangle always lands in the left rectangle, and the
                // next one, pointing right, in the right rectangle. Only their meaning changes,
                // through HitTest.
                Point[] points = new Point[3];
                points[0].X = btnRectangle.Right;
                points[0].Y = btnRectangle.Top;
                points[1].X = btnRectangle.Left;
                points[1].Y = btnRectangle.Top + btnRectangle.Height / 2;
                points[2].X = btnRectangle.Right;
                points[2].Y = btnRectangle.Bottom;
                // Arrows are drawn after the month loop, over the first header only.
                e.Graphics.FillPolygon(Brushes.Black, points);

                Rectangle btnRectangle1 = ButtonRect(IsRightToLeft ?
                    CalendarButton.Prev : CalendarButton.Next);
                Point[] points1 = new Point[3];
                points1[0].X = btnRectangle1.Left;
                points1[0].Y = btnRectangle1.Top;
                points1[1].X = btnRectangle1.Right;
                points1[1].Y = btnRectangle1.Top + btnRectangle1.Height / 2;
                points1[2].X = btnRectangle1.Left;
                points1[2].Y = btnRectangle1.Bottom;
                e.Graphics.FillPolygon(Brushes.Black, points1);
            }

            /// <summary>
            /// Arrow keys must be declared input keys, or WinForms uses them for focus navigation
            /// and OnKeyDown never sees them. PageUp and PageDown are not listed and fall back to
            /// the default decision.
            /// </summary>
            public bool? IsInputKey(Keys keyData) {
                switch (keyData) {
                    case Keys.Up:
                    case Keys.Down:
                    case Keys.Left:
                    case Keys.Right:
                        return true;
                }
                return null;
            }

            public void OnKeyDown(KeyEventArgs e) {
                switch (e.KeyCode) {
                    case Keys.Up:
                        // InitSelection turns an empty selection into day 1 of FirstMonth, or a
                        // one-day range from StartSelection, before moving it.
                        calendar.InitSelection();
                        // Both ends move by a week, so a multi-day range keeps its length.
                        calendar.StartSelection = calendar.StartSelection.AddDays(-7);
                        calendar.EndSelection = calendar.EndSelection.AddDays(-7);
                        e.Handled = true;
                        break;

                    case Keys.Down:
                        // Down, Right and PageDown move the range as it stands, without calling
                        // InitSelection.
                        calendar.StartSelection = calendar.StartSelection.AddDays(7);
                        calendar.EndSelection = calendar.EndSelection.AddDays(7);
                        e.Handled = true;
                        break;
                    case Keys.Left:
                        calendar.InitSelection();
                        calendar.StartSelection = calendar.StartSelection.AddDays(-1);
                        calendar.EndSelection = calendar.EndSelection.AddDays(-1);
                        e.Handled = true;
                        break;
                    case Keys.Right:
                        calendar.StartSelection = calendar.StartSelection.AddDays(1);
                        calendar.EndSelection = calendar.EndSelection.AddDays(1);
                        e.Handled = true;
                        break;
                    case Keys.PageUp:
                        calendar.InitSelection();
                        // AddMonths clamps to the month's last day: March 31 moves to February 28
                        // or 29.
                        calendar.StartSelection = calendar.StartSelection.AddMonths(-1);
                        calendar.EndSelection = calendar.EndSelection.AddMonths(-1);
                        calendar.Invalidate();
                        e.Handled = true;
                        break;
                    case Keys.PageDown:
                        calendar.StartSelection = calendar.StartSelection.AddMonths(1);
                        calendar.EndSelection = calendar.EndSelection.AddMonths(1);
                        calendar.Invalidate();
                        e.Handled = true;
                        break;
                }
                // Only the six handled keys reach here. Other keys leave the view and the
                // selection untouched and raise no DayClick.
                if (e.Handled) {
                    /* if monthonly show new month */
                    if (calendar.OneMonthOnly) {
                        // In the one-month view, the display follows the selection to its month.
                        // With several months shown, FirstMonth stays put even if the selection
                        // moves off the visible months.
                        calendar.FirstMonth = new DateTime(
                            calendar.StartSelection.Year, calendar.StartSelection.Month, 1);
                    }

                    calendar.Invalidate();
                    // Keyboard moves report the new StartSelection through DayClick, as a clicked
                    // day does.
                    calendar.OnDayClick(new DayClickEventArgs(calendar.StartSelection));
                }
            }

            public void OnClick(EventArgs args) {
                // Click carries no position, so the cursor is read and converted to client
                // coordinates.
                Point pt = Control.MousePosition;
                Point ptMouse = new Point(pt.X, Control.MousePosition.Y);
                ptMouse = calendar.PointToClient(ptMouse);
                CalendarButton hit = HitTest(ptMouse);
                switch (hit) {
                    case CalendarButton.Prev:
                        // Prev and Next move the view one month and leave the selection alone.
                        calendar.FirstMonth = calendar.FirstMonth.AddMonths(-1);
                        calendar.Invalidate();
                        break;
                    case CalendarButton.Next:
                        calendar.FirstMonth = calendar.FirstMonth.AddMonths(1);
                        calendar.Invalidate();
                        break;
                    case CalendarButton.Month:
                        // The month title opens the month list, whose StartMode scrolls it to
                        // FirstMonth.
                        calendar.SelectMode = SelectModeType.MonthList;
                        break;
                    default:
                        // Anything else, including empty space, is tried as a day cell.
                        ClickDay(ptMouse);
                        break;
                }
            }

            public void OnMouseMove(MouseEventArgs e) {
            }

            public void OnMouseLeave(EventArgs e) {
            }

            public void OnMouseWheel(MouseEventArgs e) {
                if (e.Delta > 0) {
                    // Wheel up shows the previous month, wheel down the next.
                    calendar.FirstMonth = calendar.FirstMonth.AddMonths(-1);
                } else if (e.Delta < 0) {
                    calendar.FirstMonth = calendar.FirstMonth.AddMonths(1);
                }
                calendar.Invalidate();
            }

            /// <summary>
            /// Checks Prev, then Next, then the title, so overlaps resolve in that order. The arrow
            /// rectangles grow by 5 pixels on every side, so a 5x10 arrow accepts clicks in a 15x20
            /// area. In right-to-left layout, ButtonRect(Prev) returns the right-hand rectangle, so
            /// the right arrow pages back.
            /// </summary>
            internal CalendarButton HitTest(Point ptMouse) {
                Rectangle btnRectangle = ButtonRect(CalendarButton.Prev);
                btnRectangle.Inflate(5, 5);
                if (btnRectangle.Contains(ptMouse)) {
                    return CalendarButton.Prev;
                }
                btnRectangle = ButtonRect(CalendarButton.Next);
                btnRectangle.Inflate(5, 5);
                if (btnRectangle.Contains(ptMouse)) {
                    return CalendarButton.Next;
                }
                btnRectangle = ButtonRect(CalendarButton.Month);
                if (btnRectangle.Contains(ptMouse)) {
                    return CalendarButton.Month;
                }
                return CalendarButton.None;
            }

            /// <summary>
            /// All three rectangles are placed relative to OuterMargin.Top, the top of the first
            /// month, so only the top header has buttons. Example with a 126-pixel grid, a 15x16
            /// day text size and left position 37: Prev is at x 42 and Next at 37 + 126 - 15 + 5 =
            /// 153, both at y 6 + 2 + (16 - 10) / 2 = 11 and 5x10. The title starts at x 57 with
            /// width 126 - 15 - 20 - 5 = 86 and height 20.
            /// </summary>
            private Rectangle ButtonRect(CalendarButton btn) {
                int leftPosition = calendar.MonthDetailLeftPosition;
                int calendarWidth = calendar.FontMetrics.MonthDetailWidth;
                // In right-to-left layout, Next is placed at the left edge and Prev at the right.
                if (IsRightToLeft) {
                    // the right and left were exchanged
                    if (btn == CalendarButton.Next) {
                        btn = CalendarButton.Prev;
                    } else if (btn == CalendarButton.Prev) {
                        btn = CalendarButton.Next;
                    }
                }
                int monthTopPosition = calendar.FontMetrics.OuterMargin.Top;
                switch (btn) {
                    case CalendarButton.Next:
                        return new Rectangle(leftPosition + calendarWidth -
                            calendar.FontMetrics.DayMinimumSize.Width + 5,
                            monthTopPosition + 2 + (calendar.FontMetrics.DayMinimumSize.Height -
                            btnHeight) / 2, btnHeight / 2, btnHeight);
                    case CalendarButton.Prev:
                        return new Rectangle(leftPosition + 5, monthTopPosition + 2 +
                            (calendar.FontMetrics.DayMinimumSize.Height - btnHeight) / 2,
                            btnHeight / 2, btnHeight);
                    case CalendarButton.Month:
                        return new Rectangle(leftPosition + 15 + btnHeight / 2,
                            monthTopPosition - 3 +(calendar.FontMetrics.DayMinimumSize.Height - btnHeight) / 2,
                            calendarWidth - calendar.FontMetrics.DayMinimumSize.Width - 20 -
                            btnHeight / 2, btnHeight + 10);
                }
                // Reached only for None, which has no rectangle. An empty rectangle contains no
                // point.
                return new Rectangle();
            }

            /// <summary>
            /// Closed outline of the header with two-pixel diagonal cuts on the top corners.
            /// DrawMonthBorder reuses its first points so the month outline follows the same shape.
            /// </summary>
            private Point[] MonthHeaderPoints(Rectangle rectMonthName) {
                return new Point[] {
                    new Point(rectMonthName.Left, rectMonthName.Top + 2),
                    new Point(rectMonthName.Left + 2, rectMonthName.Top),
                    new Point(rectMonthName.Right - 1, rectMonthName.Top),
                    new Point(rectMonthName.Right + 1, rectMonthName.Top + 2),
                    new Point(rectMonthName.Right + 1, rectMonthName.Bottom),
                    new Point(rectMonthName.Left, rectMonthName.Bottom),
                    new Point(rectMonthName.Left, rectMonthName.Top + 2)};
            }

            private Rectangle DrawMonthName(DrawContext drawContext,
                    DateTime month, int yPos) {
                int monthDetailWidth = calendar.FontMetrics.MonthDetailWidth;
                int leftPosition = calendar.MonthDetailLeftPosition;
                Rectangle rectMonthName = new Rectangle(leftPosition,
                    yPos, monthDetailWidth, calendar.FontMetrics.MonthMinimumSize.Height);
                Point[] points = MonthHeaderPoints(rectMonthName);

                using (GraphicsPath path = new GraphicsPath()) {
                    path.AddPolygon(points);
                    // The existing clip is saved and restored in finally, so clipping to the
                    // header shape for the fill and shine does not carry into later drawing.
                    Region region = drawContext.Graphics.Clip;
                    try {
                        drawContext.Graphics.SetClip(path);
                        drawContext.Graphics.FillPolygon(drawContext.MonthBrush, points);
                        // Because of the clip, the shine stays inside the cut corners rather than
                        // filling the full rectangle.
                        VisualEffects.DrawShiny(drawContext.Graphics, rectMonthName);
                    } finally {
                        drawContext.Graphics.Clip = region;
                    }
                }

                // Formatted from day 1 with the current culture, the same pattern measured for
                // MonthMinimumSize.
                string monthName = new DateTime(month.Year, month.Month, 1).ToString("MMMM yyyy");
                SizeF monthNameSize = drawContext.Graphics.MeasureString(
                    monthName, calendar.Font);
                // Centered horizontally in the grid width and placed MonthPadding.Top (2) below
                // the header top.
                float labelOffsetLeft = leftPosition + (monthDetailWidth - monthNameSize.Width) / 2;
                float labelOffsetTop = yPos + calendar.FontMetrics.MonthPadding.Top;
                drawContext.Graphics.DrawString(monthName, calendar.Font,
                    drawContext.MonthTextBrush, labelOffsetLeft, labelOffsetTop);
                // Returned so the weekday labels and the outline can be placed under and around
                // it.
                return rectMonthName;
            }

            private void DrawDayOfWeekLabels(DrawContext drawContext,
                    Rectangle rectMonthName) {
                // The band is the day text height plus 3, matching the DayMargin.Bottom that
                // DrawMonth skips before the first row.
                drawContext.Graphics.FillRectangle(drawContext.DayOfWeekBackgroundBrush,
                    rectMonthName.Left, rectMonthName.Bottom, rectMonthName.Width,
                    calendar.FontMetrics.DayMinimumSize.Height + 3);

                int leftPosition = rectMonthName.Left;
                int bottomPosition = rectMonthName.Bottom;
                int monthDetailWidth = rectMonthName.Width;

                // Column pitch. With DayMargin (0, 0, 3, 3) it equals DaySize.Width, which
                // DrawMonth steps by, so labels line up with day columns as long as top plus
                // bottom equals left plus right.
                int dayAndMargin = calendar.FontMetrics.DayMinimumSize.Width +
                    calendar.FontMetrics.DayMargin.Top + calendar.FontMetrics.DayMargin.Bottom;
                int i;

                // The defaults 0 and 2 take the first two characters of each day name when the
                // resource values don't parse as integers.
                int start = 0;
                int length = 2;
                try {
                    start = Int32.Parse(Resources.Calendar_Month_DOW_Start);
                    length = Int32.Parse(Resources.Calendar_Month_DOW_Length);
                } catch (Exception) { }
                string[] abbrs = new string[0];
                // A comma-separated list of exactly seven names replaces the substrings; any other
                // count is ignored.
                if (Resources.Calendar_Month_DOW_Abbrs.Length > 0) {
                    abbrs = Resources.Calendar_Month_DOW_Abbrs.Split(new char[] { ',' });
                }

                for (i = 0; i < 7; i++) {
                    // Index i follows DayOfWeek order, Sunday first, which matches
                    // DateTimeFormatInfo.DayNames and the resource list.
                    string dayStr = DateTimeFormatInfo.CurrentInfo.DayNames[i].Substring(start, length);
                    if (abbrs.Length == 7) {
                        dayStr = abbrs[i];
                    }
                    SizeF daySize = drawContext.Graphics.MeasureString(dayStr, calendar.Font);
                    // Column is (weekday - StartOfWeek) mod 7. Example: with a Monday start,
                    // Sunday (0) gives -1, which wraps to column 6.
                    int nth = (i - (int)calendar.StartOfWeek);
                    if (nth < 0) nth += 7;
                    int daysToSkip = (nth * dayAndMargin);
                    // Left to right adds 2 pixels from the edge; right to left counts columns from
                    // the right edge. In both cases the label is then centered within the day text
                    // width.
                    float labelOffsetLeft = !IsRightToLeft
                        ? leftPosition + 2 + daysToSkip
                        : leftPosition + monthDetailWidth - daysToSkip - dayAndMargin;
                    labelOffsetLeft += (calendar.FontMetrics.DayMinimumSize.Width - daySize.Width) / 2;
                    float labelOffsetTop = bottomPosition + 2;
                    drawContext.Graphics.DrawString(dayStr, calendar.Font,
                        drawContext.BlackBrush, labelOffsetLeft, labelOffsetTop);
                }

                bottomPosition += calendar.FontMetrics.DayMinimumSize.Height;

                // Dotted rule just above the first row of days.
                drawContext.Graphics.DrawLine(drawContext.DayOfWeekBorderPen,
                    leftPosition, bottomPosition + calendar.FontMetrics.DayMargin.Bottom - 1,
                    monthDetailWidth + leftPosition,
                    bottomPosition + calendar.FontMetrics.DayMargin.Bottom - 1);
            }

            private void DrawMonthBorder(DrawContext drawContext,
                Rectangle rectMonthName, int monthBottomPosition) {
                // The one-month view draws no outline.
                if (!calendar.OneMonthOnly) {
                    int leftPosition = calendar.MonthDetailLeftPosition;
                    Point[] points = MonthHeaderPoints(rectMonthName);

                    // Starts at the header's top-left cut, one pixel further left, and crosses the
                    // top to the right cut. It then drops to two pixels below the last row, runs
                    // back left and closes, so one outline wraps header and grid together.
                    Point[] points1 = new Point[] {
                            new Point(points[0].X - 1, points[0].Y),
                            new Point(points[1].X - 1, points[1].Y),
                            points[2], points[3],
                            new Point(calendar.FontMetrics.MonthDetailWidth + leftPosition + 1,
                                monthBottomPosition + 2),
                            new Point(leftPosition - 1, monthBottomPosition + 2),
                            new Point(points[0].X - 1, points[0].Y)
                        };
                    drawContext.Graphics.DrawLines(drawContext.MonthBorderPen, points1);
                }
            }

            /// <summary>
            /// Draws one month starting at yPos: header, weekday labels, then day cells row by row.
            /// Finally it draws the outline, whose bottom comes from the rows actually drawn.
            /// </summary>
            private void DrawMonth(DrawContext drawContext, DateTime month, int yPos) {
                /* show year and month name */
                Rectangle rectMonthName = DrawMonthName(drawContext, month, yPos);

                DrawDayOfWeekLabels(drawContext, rectMonthName);

                // Skips the title, the label row and its 3-pixel margin; ClickDay adds the same
                // offset before testing rows.
                yPos += calendar.FontMetrics.MonthMinimumSize.Height +
                    calendar.FontMetrics.DayMinimumSize.Height +
                    calendar.FontMetrics.DayMargin.Bottom;

                DateTime firstDay = new DateTime(month.Year, month.Month, 1);

                int day = 1;
                // Starting column of day 1, wrapped into 0..6 as in MonthDetailSize and ClickDay.
                int dayOfWeek = (int) firstDay.DayOfWeek - (int) calendar.StartOfWeek;
                if (dayOfWeek < 0) dayOfWeek += 7;

                int daysInMonth = DateTime.DaysInMonth(firstDay.Year, firstDay.Month);

                int leftPosition = calendar.MonthDetailLeftPosition;
                int monthDetailWidth = rectMonthName.Width;

                // Horizontal offset of day 1's cell from the row start. Right to left, it is
                // measured from the right edge and the cell's own width is subtracted.
                int dayAndMargin = DaySize.Width * dayOfWeek;
                int xPos = !IsRightToLeft
                    ? leftPosition + dayAndMargin
                    : leftPosition + monthDetailWidth - dayAndMargin - DaySize.Width;

                while (day <= daysInMonth) {
                    string strDay = day.ToString();
                    SizeF daySize = drawContext.Graphics.MeasureString(strDay, calendar.Font);

                    bool isSelected = false;
                    // Inclusive at both ends and requires both ends set. firstDay is at midnight,
                    // so a StartSelection with a time of day excludes its own date.
                    if ((calendar.StartSelection != DateTime.MinValue) &&
                            (calendar.EndSelection != DateTime.MinValue) &&
                            firstDay >= calendar.StartSelection &&
                            firstDay <= calendar.EndSelection) {
                        isSelected = true;
                        // The selected fill is drawn first, inset one pixel so neighbouring cells
                        // stay visually separate.
                        drawContext.Graphics.FillRectangle(drawContext.SelectedBrush,
                            1 + xPos, 1 + yPos, DaySize.Width - 1, DaySize.Height - 1);
                    }

                    bool isMarked = calendar.IsMarked(firstDay, MarkerStyle.Normal);
                    bool isRedTriangle = calendar.IsMarked(firstDay, MarkerStyle.RedTriangle);

                    /* draw background for marked days except for the selected ones */
                    if (isMarked && !isSelected) {
                        // Selected days keep the selected fill; for them, marking only changes the
                        // font.
                        drawContext.Graphics.FillRectangle(drawContext.MarkedBrush, xPos + 1,
                            yPos + 1, DaySize.Width - 1, DaySize.Height - 1);
                    }

                    if (isRedTriangle) {
                        // The triangle is a 6-pixel right angle at the cell's top left, in both
                        // reading directions.
                        int possibleRedRight = 6;
                        int possibleRedBottom = 6;
                        Point[] points = new Point[3];
                        points[0].X = xPos + 1;
                        points[0].Y = yPos + 1;
                        points[1].X = xPos + possibleRedRight + 1;
                        points[1].Y = yPos + 1;
                        points[2].X = xPos + 1;
                        points[2].Y = yPos + possibleRedBottom + 1;
                        drawContext.Graphics.FillPolygon(drawContext.RedTriangleBrush, points);
                    }

                    /* draw border */
                    if (isMarked && !isSelected) {
                        drawContext.Graphics.DrawRectangle(drawContext.MarkedPen, xPos + 1, yPos + 1,
                            DaySize.Width - 2, DaySize.Height - 2);
                    }

                    /* draw day */
                    if (isMarked) {
                        // Marked days use the bold font; the selected text color takes precedence
                        // over the marked text color.
                        if (isSelected) {
                            drawContext.Graphics.DrawString(strDay, drawContext.MarkedFont,
                                drawContext.SelectedTextBrush, 1 + xPos +
                                (calendar.FontMetrics.DayMinimumSize.Width - daySize.Width) / 2,
                                yPos + 2);
                        } else {
                            drawContext.Graphics.DrawString(strDay, drawContext.MarkedFont,
                                drawContext.MarkedTextBrush,
                                1 + xPos + (calendar.FontMetrics.DayMinimumSize.Width - daySize.Width) / 2, yPos + 2);
                        }
                    } else if (isSelected) {
                        drawContext.Graphics.DrawString(strDay, calendar.Font,
                            drawContext.SelectedTextBrush, 1 + xPos +
                            (calendar.FontMetrics.DayMinimumSize.Width - daySize.Width) / 2,
                            yPos + 2);
                    } else {
                        // Plain days use black text regardless of theme.
                        drawContext.Graphics.DrawString(strDay, calendar.Font,
                            drawContext.BlackBrush, 1 + xPos +
                            (calendar.FontMetrics.DayMinimumSize.Width - daySize.Width) / 2,
                            yPos + 2);
                    }

                    // Advance one cell; after the seventh column, wrap to the next row.
                    day++;
                    dayOfWeek++;
                    firstDay = firstDay.AddDays(1);
                    xPos = !IsRightToLeft
                        ? xPos + DaySize.Width
                        : xPos - DaySize.Width;
                    if (dayOfWeek > 6) {
                        // The row advances only while days remain, so after the loop yPos is the
                        // top of the last row, and the height added next completes the grid.
                        if (day <= daysInMonth) yPos += DaySize.Height;
                        dayOfWeek = 0;
                        if (!IsRightToLeft) {
                            xPos = leftPosition;
                        } else {
                            xPos = leftPosition + monthDetailWidth - DaySize.Width;
                        }
                    }
                }

                /* it needs to sum the last day height, in order to make the
                 * month table height complete */
                yPos += DaySize.Height;

                /* draws month borders */
                DrawMonthBorder(drawContext, rectMonthName, yPos);
            }

            /// <summary>
            /// Converts a client point into a date by repeating OnPaint's month stacking. For each
            /// month it skips header and labels, finds the grid's bottom, then either resolves the
            /// clicked row and column or moves to the next month. Only a hit on a real day raises
            /// DayClick; the selection is not changed here.
            /// </summary>
            private void ClickDay(Point ptMouse) {
                int leftPosition = calendar.MonthDetailLeftPosition;
                int calendarWidth = calendar.FontMetrics.MonthDetailWidth;
                Size daySize = DaySize;
                // Points left or right of the grid do nothing.
                if (ptMouse.X >= leftPosition && ptMouse.X <= leftPosition + calendarWidth) {
                    // Column from the x offset. Right to left, column 0 is the rightmost, so the
                    // index is mirrored.
                    int o = (ptMouse.X - leftPosition) / daySize.Width;
                    if (IsRightToLeft) o = 6 - o;
                    int yPos = calendar.FontMetrics.OuterMargin.Top;
                    DateTime month = calendar.FirstMonth;
                    while (yPos < calendar.ClientSize.Height) {
                        yPos += calendar.FontMetrics.MonthMinimumSize.Height +
                            calendar.FontMetrics.DayMinimumSize.Height +
                            calendar.FontMetrics.DayMargin.Bottom;
                        int daysInMonth = DateTime.DaysInMonth(month.Year, month.Month);
                        // d0_V is day 1's column and d0 its negation, 0 when day 1 is in column 0.
                        // Example: with a Monday start and day 1 on a Wednesday, d0_V = 2 and d0 =
                        // -2.
                        int d0_V = (int) month.DayOfWeek - (int) calendar.StartOfWeek;
                        if (d0_V < 0) d0_V += 7;
                        int d0 = (int) calendar.StartOfWeek - (int) month.DayOfWeek;
                        if (d0 > 0) d0 -= 7;
                        // Rows = ceil((days + leading blanks) / 7), the same count as
                        // MonthDetailSize's 1 + ceil(remaining / 7), so yMax is the bottom of the
                        // grid OnPaint drew. Example: 31 days with 2 blanks gives ceil(33 / 7) = 5
                        // rows.
                        int yMax = (int) Math.Ceiling((daysInMonth + d0_V) /
                            7f) * daySize.Height + yPos;
                        if (ptMouse.Y >= yPos && ptMouse.Y <= yMax) {
                            // Day = column + 7 * row + d0 + 1. Continuing the example, column 4,
                            // row 2 gives 4 + 14 - 2 + 1 = 17. Column 0, row 0 gives -1, a blank
                            // cell, so nothing is reported.
                            int dayClick = o + (ptMouse.Y - yPos) / daySize.Height * 7 + d0 + 1;
                            if (dayClick < 1 || dayClick > daysInMonth) break;
                            DayClickEventArgs e = new DayClickEventArgs(new DateTime(
                                month.Year, month.Month, dayClick));
                            calendar.OnDayClick(e);
                            break;
                        } else {
                            // In the one-month view only FirstMonth is tested.
                            if (calendar.OneMonthOnly) break;
                            // The next month starts after this grid plus the 10-pixel month
                            // margin, the spacing OnPaint uses.
                            yPos = yMax + MonthMarginHeight;
                            month = month.AddMonths(1);
                        }
                    }
                }
            }

            /// <summary>
            /// Mirrors the layout only when the control's RightToLeft property reads Yes.
            /// </summary>
            private bool IsRightToLeft {
                get {
                    return calendar.RightToLeft == RightToLeft.Yes;
                }
            }

            /// <summary>
            /// Cell pitch for drawing and clicks: the text size of "00" plus the 3-pixel right and
            /// bottom margins.
            /// </summary>
            private Size DaySize {
                get {
                    return new Size(
                        calendar.FontMetrics.DayMinimumSize.Width +
                        calendar.FontMetrics.DayMargin.Left +
                        calendar.FontMetrics.DayMargin.Right,
                        calendar.FontMetrics.DayMinimumSize.Height +
                        calendar.FontMetrics.DayMargin.Top +
                        calendar.FontMetrics.DayMargin.Bottom);
                }
            }

            /// <summary>
            /// 10 pixels between stacked months, distinct from MonthListMode's 3-pixel row gap.
            /// </summary>
            private int MonthMarginHeight {
                get {
                    return calendar.FontMetrics.MonthMargin.Top + calendar.FontMetrics.MonthMargin.Bottom;
                }
            }
        }

        /// <summary>
        /// Class used to package a day click event.
        /// </summary>
        public class DayClickEventArgs : EventArgs {

            /// <summary>
            /// Date clicked.
            /// </summary>
            private DateTime dateClicked;

            /// <summary>
            /// Create a new day-click event param.
            /// </summary>
            /// <param name="clicked">Date clicked.</param>
            internal DayClickEventArgs(DateTime clicked)
                : base() {
                // The constructor is internal, so only this assembly creates these arguments.
                dateClicked = clicked;
            }

            /// <summary>
            /// For clicks it is midnight of the clicked day; after keyboard and month-list changes
            /// it is the new StartSelection.
            /// </summary>
            public DateTime DateClicked {
                get {
                    return dateClicked;
                }
            }
        }
    }
}
