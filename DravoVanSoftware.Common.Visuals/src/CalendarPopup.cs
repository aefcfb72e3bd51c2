/*
 * Shows a Calendar in a borderless, topmost popup form with no taskbar entry and turns the
 * calendar's day clicks into this form's ItemSelected event, which carries the clicked date. The
 * constructor wires the calendar's DayClick, MouseUp and PreviewKeyDown events to this form's
 * handlers. A mouse-up on a date closes the popup through the base ClosePopup. Key presses go to
 * the base key handler, which decides which keys close it.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Resources;

namespace DravoVanSoftware.Common.Visuals
{
    public class CalendarPopup : PopupFormBase
    {
        System.ComponentModel.IContainer components;
        private Calendar calendar;
        public delegate void ItemSelectedEventHandler(object sender, ItemSelectedEventArgs e);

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
            this.calendar = new DravoVanSoftware.Common.Visuals.Calendar();
            this.SuspendLayout();
            // 
            // calendar
            // 
            this.calendar.BackColor = System.Drawing.Color.Transparent;
            this.calendar.Border = DravoVanSoftware.Common.Visuals.ControlBorder.Style.SmallRound;
            this.calendar.Location = new System.Drawing.Point(0, 0);
            this.calendar.MarkedColor = System.Drawing.SystemColors.Control;
            this.calendar.MarkedColorText = System.Drawing.Color.Black;
            this.calendar.MonthTitleColor = System.Drawing.SystemColors.Control;
            this.calendar.MonthTitleColorText = System.Drawing.Color.Black;
            this.calendar.Name = "calendar";
            this.calendar.OneMonthOnly = true;
            this.calendar.SelectedColor = System.Drawing.SystemColors.Control;
            this.calendar.SelectedColorText = System.Drawing.Color.Black;
            this.calendar.SelectMode = DravoVanSoftware.Common.Visuals.Calendar.SelectModeType.Calendar;
            this.calendar.Size = new System.Drawing.Size(150, 150);
            this.calendar.StartOfWeek = System.DayOfWeek.Monday;
            this.calendar.TabIndex = 0;
            // 
            // CalendarPopup
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(150, 150);
            this.ControlBox = false;
            this.Controls.Add(this.calendar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CalendarPopup";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.TopMost = true;
            this.ResumeLayout(false);
        }

        /// <summary>
        /// The handlers can only be attached after InitializeComponent, because that call creates
        /// the calendar field.
        /// </summary>
        public CalendarPopup()
        {
            InitializeComponent();

            calendar.DayClick += new DravoVanSoftware.Common.Visuals.Calendar.DayClickHandler(OnCalendarDayClick);
            calendar.MouseUp += new MouseEventHandler(OnCalendarMouseUp);
            calendar.PreviewKeyDown += new PreviewKeyDownEventHandler(OnControlPreviewKeyDown);
        }

        #region Public Properties
        public event ItemSelectedEventHandler ItemSelected;

        public Calendar Calendar
        {
            get { return calendar; }
        }
        #endregion

        #region Public Methods
        public override void ThemeChanged(ITheme visualTheme)
        {
            calendar.ThemeChanged(visualTheme);
        }
        #endregion

        #region Popup Sizing Methods
        /// <summary>
        /// Left empty so the popup keeps its designer client size of 150 by 150 instead of being
        /// sized to the rect.
        /// </summary>
        protected override void ResizePopupToContents(Rectangle rect)
        {
        }
        /// <summary>
        /// In the case of Mono, have to directly set size of child control bounds (anchoring doesn't work)
        /// </summary>
        protected override void AdjustControlBounds()
        {
            base.AdjustControlBounds();
            if (DravoVanSoftware.Common.Visuals.RuntimeEnvironment.IsMonoRunning)
            {
                // Makes the calendar fill the whole client area directly, since the base Mono
                // branch only grows the form.
                calendar.Bounds = new Rectangle(0, 0, this.ClientRectangle.Width, this.ClientRectangle.Height);
            }
        }

        #endregion

        #region Private Methods
        protected virtual void OnItemSelected(ItemSelectedEventArgs e)
        {
            if (ItemSelected != null)
            {
                // Fire event to eventhandlers
                ItemSelected(this, e);
            }
        }
        #endregion

        #region Callbacks
        private void OnCalendarDayClick(Object sender, Calendar.DayClickEventArgs e)
        {
            OnItemSelected(new ItemSelectedEventArgs(e.DateClicked));
        }

        /// <summary>
        /// Closes only in Calendar select mode and only when the release point is on a date; a
        /// release elsewhere, such as on the month title, leaves the popup open.
        /// </summary>
        private void OnCalendarMouseUp(Object sender, MouseEventArgs e)
        {
            // If clicked on a date, close the popup
            if ((calendar.SelectMode == Calendar.SelectModeType.Calendar) && (calendar.DateHitTest(e.Location)))
                ClosePopup();
        }
        #endregion

        #region EventArgs
        public class ItemSelectedEventArgs : EventArgs
        {
            DateTime item;
            internal ItemSelectedEventArgs(DateTime item)
            {
                this.item = item;
            }
            public DateTime Item
            {
                get { return item; }
            }
        }
        #endregion

    }
}
