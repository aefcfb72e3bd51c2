/*
 * Dialog form that steps through a list of IWizardPage objects with Prev, Next, Finish and Cancel
 * buttons. Setting Pages shows the first page unless the current page is still in the list.
 * ShowPage asks the visible page to hide, which it can refuse, then shows the new page. Each
 * page's control is created on first display, cached, and docked into panelMain. The wizard
 * subscribes to each shown page's PropertyChanged so the banner text and button states follow the
 * page. Closing through Finish or Cancel sets DialogResult from that button.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Globalization;
using System.Threading;

namespace DravoVanSoftware.Common.Visuals
{
    public class Wizard : Form
    {

        /// <summary>
        /// Stays null until ThemeChanged is called; ShowCurrentPage applies a theme to a page only
        /// when one is set.
        /// </summary>
        private ITheme theme = null;

        /// <summary>
        /// Set before the page is shown, so it can briefly differ from currentVisiblePage.
        /// </summary>
        private IWizardPage currentPage = null; // The page to display, or null if the wizard has not started.
        private IWizardPage currentVisiblePage = null; // The subcontrol currently displayed.
        private IList<IWizardPage> pages = new List<IWizardPage>();
        /// <summary>
        /// Page controls are created once and kept for the wizard's lifetime, so revisiting a page
        /// reuses its control and state.
        /// </summary>
        private IDictionary<IWizardPage, Control> pageControls = new Dictionary<IWizardPage, Control>();

        /// <summary>
        /// One stored delegate instance lets ShowCurrentPage unsubscribe and resubscribe the same
        /// handler without stacking duplicates.
        /// </summary>
        private PropertyChangedEventHandler pagePropertyChangedHandler; // Set in constructor

        public Wizard()
        {
            InitializeComponent();

            SetStyle(ControlStyles.ResizeRedraw, true);

            btnPrev.Click += new EventHandler(btnPrev_Click);
            btnNext.Click += new EventHandler(btnNext_Click);
            btnFinish.Click += new EventHandler(btnFinish_Click);
            btnCancel.Click += new EventHandler(btnCancel_Click);

            btnPrev.Text = CommonResources.Text.ActionBack;
            btnNext.Text = CommonResources.Text.ActionNext;
            btnFinish.Text = CommonResources.Text.ActionFinish;
            btnCancel.Text = CommonResources.Text.ActionCancel;

            pagePropertyChangedHandler = new PropertyChangedEventHandler(page_PropertyChanged);

            // With no pages and no current page, all three buttons start disabled: ActivePageNum
            // is -1, so both position checks fail, and CanFinish needs a page.
            RefreshButtons();
        }

        public IWizardPage ActivePage
        {
            get { return currentPage; }
        }

        public IList<IWizardPage> Pages
        {
            set
            {
                // A null assignment becomes an empty list, so later code never checks pages for
                // null.
                if (value == null) value = new List<IWizardPage>();
                pages = value;
            
                if (pages.Count > 0)
                {
                    // Keeps the current page when it is still in the new list. For example, if B
                    // is shown and the new list is A, B, C, B stays shown. Otherwise the first
                    // page is shown.
                    if (currentPage == null || !pages.Contains(currentPage))
                    {
                        ShowPage(pages[0]);
                        return;
                    }
                }
                // Reached when the current page is kept or the list is empty; the buttons still
                // need recomputing for the new list.
                RefreshButtons();
            }
        }

        public virtual void ThemeChanged(ITheme theme)
        {
            this.theme = theme;
            bannerPage.ThemeChanged(theme);
            BackColor = theme.Control;
            SetCurrentPageTheme(theme);
        }

        /// <summary>
        /// NOTE: This function can block until the user chooses to proceed
        /// </summary>
        /// <param name="page"></param>
        public void ShowPage(IWizardPage page)
        {
            // Showing the page already current does nothing. If the visible page refuses to hide,
            // currentPage is left unchanged.
            if (currentPage != page)
                if (HideCurrentPage())
                {
                    currentPage = page;
                    ShowCurrentPage();
                }
        }

        public void GoPrev()
        {
            // Goes through the button's click so overrides of PrevClicked and NextClicked run just
            // as for a user click.
            if (CanPrev)
                btnPrev.PerformClick();
        }

        public void GoNext()
        {
            if (CanNext)
                btnNext.PerformClick();
        }

        protected int ActivePageNum
        {
            get
            {
                // Stays -1 when there is no current page or it is not in pages; the match is by
                // reference.
                int i = -1;
                int count = 0;
                foreach (IWizardPage page in pages)
                {
                    if (currentPage == page)
                    {
                        i = count;
                        break;
                    }
                    count++;
                }
                return i;
            }
        }

        protected virtual bool CanPrev
        {
            // With three pages, index 0 disables Prev and index 2 disables Next, because 2 < 3 - 1
            // fails. The page itself can also veto.
            get { return (ActivePageNum > 0) && (currentPage == null || currentPage.CanPrev); }
        }

        protected virtual bool CanNext
        {
            get { return (ActivePageNum < pages.Count - 1) && (currentPage == null || currentPage.CanNext); }
        }

        protected virtual bool CanFinish
        {
            // Finish depends only on the page, not on its position, so any page can allow
            // finishing.
            get { return (currentPage != null && currentPage.CanFinish); }
        }

        protected virtual void PrevClicked()
        {
            // A current page not found in the list (-1) moves nowhere.
            int num = ActivePageNum;
            if (num > 0)
            {
                num--;
                ShowPage(pages[num]);
            }
        }

        protected virtual void NextClicked()
        {
            int num = ActivePageNum;
            if (num < pages.Count - 1)
            {
                num++;
                ShowPage(pages[num]);
            }
        }

        protected virtual void FinishClicked()
        {
            // Finish carries DialogResult.OK and Cancel carries DialogResult.Cancel from the
            // designer, so a ShowDialog caller receives it.
            DialogResult = btnFinish.DialogResult;
            Close();
        }

        protected virtual void CancelClicked()
        {
            DialogResult = btnCancel.DialogResult;
            Close();
        }

        protected void RefreshButtons()
        {
            // Recomputes all three from the current state rather than changing them one at a time.
            btnPrev.Enabled = CanPrev;
            btnNext.Enabled = CanNext;
            btnFinish.Enabled = CanFinish;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // For consistency with other forms, we draw the colored row at the button:
            MessageDialog.DrawButtonRowBackground(e.Graphics, this, theme);
        }

        protected override void
        OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Buttons line up right to left, 12 px from the right, 5 px from the bottom and 6 px apart.
            // At 553 x 410 with 75 x 23 buttons this gives Cancel 466, Finish 385, Next 304 and Prev
            // 223, all at top 382.
            int left = ClientRectangle.Width - btnCancel.Width - 12;
            int top = ClientRectangle.Height - btnCancel.Height - 5;
            // Cancel is placed first because the other buttons chain their positions off its Left
            // and Top.
            btnCancel.Location = new Point(left, top);
            btnFinish.Location = new Point(btnCancel.Left - btnFinish.Width - 6, btnCancel.Top);
            btnNext.Location = new Point(btnFinish.Left - btnNext.Width - 6, btnCancel.Top);
            btnPrev.Location = new Point(btnNext.Left - btnPrev.Width - 6, btnCancel.Top);
        }

        private void page_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The handler stays attached to pages that have been hidden, so this check ignores
            // their events.
            if (currentPage == sender)
            {
                // Property names are matched as literal strings and must equal what the pages
                // raise.
                if (e.PropertyName == "Title")
                {
                    RefreshPageBannerText();
                }
                else if (e.PropertyName == "CanPrev")
                {
                    btnPrev.Enabled = CanPrev;
                }
                else if (e.PropertyName == "CanNext")
                {
                    btnNext.Enabled = CanNext;
                }
                else if (e.PropertyName == "CanFinish")
                {
                    btnFinish.Enabled = CanFinish;
                }
            }
        }

        private void btnPrev_Click(object sender, EventArgs e)
        {
            PrevClicked();
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            NextClicked();
        }

        private void btnFinish_Click(object sender, EventArgs e)
        {
            FinishClicked();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            CancelClicked();
        }

        private void RefreshPageBannerText()
        {
            if (currentPage != null)
                bannerPage.Text = currentPage.Title;
            else
                bannerPage.Text = "";
        }

        private void SetCurrentPageTheme(ITheme theme)
        {
            if (currentPage != null)
                currentPage.ThemeChanged(theme);
        }

        private void SetCurrentPageUICulture(CultureInfo culture)
        {
            if (currentPage != null)
                currentPage.UICultureChanged(culture);
        }

        /// <summary>
        /// Show the current page.
        /// Assumes:
        ///     Current page is not already visible
        ///     Hide existing page should have been called already with success
        ///     Current page is not null
        /// </summary>
        private void ShowCurrentPage()
        {
            // Removing the handler before adding it keeps exactly one subscription, even when a
            // page is shown again.
            currentPage.PropertyChanged -= pagePropertyChangedHandler;
            currentPage.PropertyChanged += pagePropertyChangedHandler;

            // Nothing more is done when the page is already the one displayed.
            if (currentPage != currentVisiblePage)
            {
                //create a control for the page if necessary
                if (!pageControls.ContainsKey(currentPage))
                {
                    Control pageControl = null;
                    try
                    {
                        // The null check throws into the catch below, so a null result and a
                        // failing CreatePageControl both end with an empty Panel in its place.
                        pageControl = currentPage.CreatePageControl();
                        if (pageControl == null)
                        {
                            Exception ex = new Exception("PageControl() returned a null control.");
                            throw ex;
                        }
                    }
                    catch
                    {
                        pageControl = new Panel();
                    }

                    // The fallback Panel is cached too, so a failed page control is not retried on
                    // later visits.
                    pageControls.Add(currentPage, pageControl);

                    if (pageControl != null)
                    {
                        pageControl.Dock = DockStyle.Fill;
                        // Hidden until the page's ShowPage has run, then made visible below.
                        pageControl.Visible = false;
                        this.panelMain.Controls.Add(pageControl);
                    }
                }

                if (theme != null)
                    SetCurrentPageTheme(theme);
                // Passes the page the culture of the calling thread each time it is shown.
                SetCurrentPageUICulture(Thread.CurrentThread.CurrentUICulture);
                currentPage.ShowPage(null);
                if (pageControls.ContainsKey(currentPage))
                {
                    Control currentPageControl = pageControls[currentPage];
                    currentPageControl.Visible = true;

                    // Hides the previous page's control after the new one is visible.
                    if (currentVisiblePage != null && pageControls.ContainsKey(currentVisiblePage))
                        pageControls[currentVisiblePage].Visible = false;

                    // Updated only once a control exists for the page.
                    currentVisiblePage = currentPage;
                }

                RefreshPageBannerText();
                RefreshButtons();		
            }
        }

        /// <summary>
        /// Returns true if no page is visible or the visible page was hidden successfully
        /// </summary>
        private bool HideCurrentPage()
        {
            // No page has been displayed yet, so there is nothing that could refuse.
            if (currentVisiblePage == null) return true;
            // A false result from the page vetoes navigation and leaves its control visible.
            if (currentVisiblePage.HidePage())
            {
                // Hide the control on display
                if (pageControls.ContainsKey(currentVisiblePage))
                {
                    Control previousPageControl = pageControls[currentVisiblePage];
                    previousPageControl.Visible = false;
                }

                return true;
            }
            return false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Protected so subclasses can reach the buttons, the page panel and the banner.
        /// </summary>
        protected Button btnCancel;
        protected Button btnNext;
        protected System.Windows.Forms.Panel panelMain;
        protected Button btnPrev;
        protected Button btnFinish;
        protected ActionBanner bannerPage;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnCancel = new Button();
            this.btnNext = new Button();
            this.panelMain = new System.Windows.Forms.Panel();
            this.btnPrev = new Button();
            this.btnFinish = new Button();
            this.bannerPage = new ActionBanner();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((AnchorStyles)(AnchorStyles.None));
            this.btnCancel.BackColor = Color.Transparent;
            this.btnCancel.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(100)))), ((int)(((byte)(40)))), ((int)(((byte)(50)))), ((int)(((byte)(120)))));
            this.btnCancel.CausesValidation = false;
            this.btnCancel.CenterImage = null;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.HyperlinkStyle = false;
            this.btnCancel.ImageMargin = 2;
            this.btnCancel.LeftImage = null;
            this.btnCancel.Location = new Point(466, 382);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.PushStyle = true;
            this.btnCancel.RightImage = null;
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.TextAlign = StringAlignment.Center;
            this.btnCancel.TextLeftMargin = 2;
            this.btnCancel.TextRightMargin = 2;
            // 
            // btnNext
            // 
            this.btnNext.Anchor = ((AnchorStyles)(AnchorStyles.None));
            this.btnNext.BackColor = Color.Transparent;
            this.btnNext.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(100)))), ((int)(((byte)(40)))), ((int)(((byte)(50)))), ((int)(((byte)(120)))));
            this.btnNext.CenterImage = null;
            this.btnNext.DialogResult = DialogResult.None;
            this.btnNext.HyperlinkStyle = false;
            this.btnNext.ImageMargin = 2;
            this.btnNext.LeftImage = null;
            this.btnNext.Location = new Point(304, 382);
            this.btnNext.Name = "btnNext";
            this.btnNext.PushStyle = true;
            this.btnNext.RightImage = null;
            this.btnNext.Size = new Size(75, 23);
            this.btnNext.TabIndex = 2;
            this.btnNext.Text = "Next >";
            this.btnNext.TextAlign = StringAlignment.Center;
            this.btnNext.TextLeftMargin = 2;
            this.btnNext.TextRightMargin = 2;
            // 
            // panelMain
            // 
            this.panelMain.Anchor = (((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right);
            this.panelMain.Location = new Point(12, 47);
            this.panelMain.Name = "panelMain";
            this.panelMain.Size = new Size(529, 311);
            this.panelMain.TabIndex = 0;
            // 
            // btnPrev
            // 
            this.btnPrev.Anchor = ((AnchorStyles)(AnchorStyles.None));
            this.btnPrev.BackColor = Color.Transparent;
            this.btnPrev.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(100)))), ((int)(((byte)(40)))), ((int)(((byte)(50)))), ((int)(((byte)(120)))));
            this.btnPrev.CenterImage = null;
            this.btnPrev.DialogResult = DialogResult.None;
            this.btnPrev.HyperlinkStyle = false;
            this.btnPrev.ImageMargin = 2;
            this.btnPrev.LeftImage = null;
            this.btnPrev.Location = new Point(223, 382);
            this.btnPrev.Name = "btnPrev";
            this.btnPrev.PushStyle = true;
            this.btnPrev.RightImage = null;
            this.btnPrev.Size = new Size(75, 23);
            this.btnPrev.TabIndex = 1;
            this.btnPrev.Text = "< Prev";
            this.btnPrev.TextAlign = StringAlignment.Center;
            this.btnPrev.TextLeftMargin = 2;
            this.btnPrev.TextRightMargin = 2;
            // 
            // btnFinish
            // 
            this.btnFinish.Anchor = ((AnchorStyles)(AnchorStyles.None));
            this.btnFinish.BackColor = Color.Transparent;
            this.btnFinish.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(100)))), ((int)(((byte)(40)))), ((int)(((byte)(50)))), ((int)(((byte)(120)))));
            this.btnFinish.CenterImage = null;
            this.btnFinish.DialogResult = DialogResult.OK;
            this.btnFinish.HyperlinkStyle = false;
            this.btnFinish.ImageMargin = 2;
            this.btnFinish.LeftImage = null;
            this.btnFinish.Location = new Point(385, 382);
            this.btnFinish.Name = "btnFinish";
            this.btnFinish.PushStyle = true;
            this.btnFinish.RightImage = null;
            this.btnFinish.Size = new Size(75, 23);
            this.btnFinish.TabIndex = 3;
            this.btnFinish.Text = "Finish";
            this.btnFinish.TextAlign = StringAlignment.Center;
            this.btnFinish.TextLeftMargin = 2;
            this.btnFinish.TextRightMargin = 2;
            // 
            // bannerPage
            // 
            this.bannerPage.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.bannerPage.BackColor = Color.Transparent;
            this.bannerPage.HasMenuButton = false;
            this.bannerPage.Location = new Point(3, 3);
            this.bannerPage.Name = "bannerPage";
            this.bannerPage.Size = new Size(548, 40);
            this.bannerPage.Style = ActionBanner.BannerStyle.Header1;
            this.bannerPage.TabIndex = 5;
            this.bannerPage.UseStyleFont = true;
            // 
            // Wizard
            // 
            this.AcceptButton = this.btnFinish;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(553, 410);
            this.Controls.Add(this.bannerPage);
            this.Controls.Add(this.btnFinish);
            this.Controls.Add(this.btnPrev);
            this.Controls.Add(this.panelMain);
            this.Controls.Add(this.btnNext);
            this.Controls.Add(this.btnCancel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new Size(340, 300);
            this.Name = "Wizard";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }
        #endregion
    }
}
