using System;
using System.Drawing;
using System.Windows.Forms;

namespace DravoVanSoftware.Common.Visuals
{
    /// <summary>
    /// Borderless form shown next to a source rectangle. Losing focus, or certain keys once wired
    /// up, close it, and closing also disposes it.
    /// </summary>
    public class PopupFormBase : System.Windows.Forms.Form
    {
        private bool isShowing;
        private bool isClosing;

        public PopupFormBase()
        { }

        #region Public Properties
        public bool IsShowing
        {
            get { return isShowing; }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Callback for visual theme changes.
        /// </summary>
        /// <param name="visualTheme">The new theme.</param>
        public virtual void ThemeChanged(ITheme visualTheme)
        { }
        /// <summary>
        /// Pop up the window, showing it next to rect, and adjusting for screen edges.
        /// </summary>
        /// <param name="rect">The source rect to align to.</param>
        public virtual void Popup(Rectangle rect)
        {
            // The order matters. The form is sized first, then bounds and selection are set, so
            // PopupLocation uses the final Width and Height.
            ResizePopupToContents(rect);
            int originalWidth = Width;

            // If layout doesn't handle anchoring, need to figure height/width at runtime.
            AdjustControlBounds();
            RefreshPopupSelection();
            ShowPopup(PopupLocation(rect));

            // Width goes back to its value before AdjustControlBounds. Height is not restored.
            this.Width = originalWidth;
        }
        #endregion

        #region Public Events
        public event EventHandler PopupClosed;
        #endregion

        #region Popup Sizing Methods
        /// <summary>
        /// Resize the popup (form) to optimally display its content.
        /// </summary>
        /// <param name="rect">The source rect to align to.</param>
        protected virtual void ResizePopupToContents(Rectangle rect)
        { }
        /// <summary>
        /// Override this method to calculate layout of the controls as they are anchored.
        /// This is only necessary to better support Mono, that only calls OnSizeChanged on this PopupFormBase.
        /// </summary>
        protected virtual void AdjustControlBounds()
        {
            if (DravoVanSoftware.Common.Visuals.RuntimeEnvironment.IsMonoRunning)
            {
                // Grows the form by its border size, once per call. Example: Width 160 with a
                // client width of 150 gives a margin of 10 and a new Width of 170.
                int marginWidth = this.Width - this.ClientRectangle.Width;
                int marginHeight = this.Height - this.ClientRectangle.Height;

                this.Width += marginWidth;
                this.Height += marginHeight;
            }
        }
        /// <summary>
        /// Call this to refresh the state of the popup's current selection.
        /// </summary>
        protected virtual void RefreshPopupSelection()
        { }
        /// <summary>
        /// Get the position of the popup below (or above) rect and adjust for screens edges.
        /// </summary>
        /// <param name="rect">The source rect to align to.</param>
        /// <returns>The dropdown list position.</returns>
        protected virtual Point PopupLocation(Rectangle rect)
        {
            // Calculate initial position
            Point location = new Point(
                    RightToLeft == RightToLeft.No ? rect.Left : rect.Right - Width,
                    rect.Bottom - 1);
            // The popup is left-aligned to rect, or right-aligned when RightToLeft is set, and
            // overlaps rect's bottom edge by one pixel. Only the vertical position is fitted to
            // the screen. Example: rect runs from Y 680 to 700, Height is 150 and the working area
            // ends at 800. Since 699 + 150 passes 800, Y becomes 680 - 150 + 1 = 531.
            Rectangle bounds = Screen.GetWorkingArea(rect);
            if (location.Y + Height > bounds.Bottom)
            {
                // Too low, so show it above the source rect instead.
                if (rect.Top - Height > 0)
                    location.Y = rect.Top - Height + 1;
                else
                    location.Y = bounds.Bottom - Height - 1;
            }
            return location;
        }
        /// <summary>
        /// Show the popup window.
        /// </summary>
        /// <param name="location">The location for the popup window.</param>
        protected virtual void ShowPopup(Point location)
        {
            // Move over source control
            Location = location;
            // While this is set, OnSizeChanged skips base handling, covering the region change and
            // Show.
            isShowing = true;
            ControlBorder.SetControlBorderRegion(this, ControlBorder.Style.SmallRound);
            Show();
            isShowing = false;
        }
        /// <summary>
        /// Close the popup and free all resources.
        /// </summary>
        protected virtual void ClosePopup()
        {
            // Hide before raising PopupClosed, then close and dispose. Handlers must not reuse
            // this form afterwards.
            if (isClosing)
                return;
            isClosing = true;
            Hide();
            OnPopupClosed();
            Close();
            Dispose();
        }
        /// <summary>
        /// Executes the PopupClosed event and event handler code that was added by users.
        /// </summary>
        protected virtual void OnPopupClosed()
        {
            if (PopupClosed != null)
            {
                // Fire event to eventhandlers
                PopupClosed(this, new EventArgs());
            }
        }
        #endregion

        #region Callbacks
        /// <summary>
        /// Skips the size change handling while the popup is being shown.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSizeChanged(EventArgs e)
        {
            if (!isShowing)
                base.OnSizeChanged(e);
        }

        /// <summary>
        /// Any loss of focus closes and disposes the popup.
        /// </summary>
        protected override void OnDeactivate(EventArgs e)
        {
            base.OnDeactivate(e);
            // Close popup when losing focus
            Hide();
            ClosePopup();
        }
        #endregion

        /// <summary>
        /// Alt+Up, Alt+Down, Enter, Escape and Tab close the popup, but plain Up and Down do not.
        /// This handler is not attached here; subclasses hook it to their child controls.
        /// </summary>
        protected virtual void OnControlPreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if ((e.KeyCode == Keys.Up) || (e.KeyCode == Keys.Down))
            {
                if ((e.Modifiers & Keys.Alt) == Keys.Alt)
                    ClosePopup();
            }
            if ((e.KeyCode == Keys.Return) || (e.KeyCode == Keys.Escape) || (e.KeyCode == Keys.Tab))
                ClosePopup();
        }
    }
}
