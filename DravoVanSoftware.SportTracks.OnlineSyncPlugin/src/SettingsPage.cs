/*
 * Hosts three settings sub-pages and shows exactly one, chosen from Synchronizer.Instance.Mode:
 * get-started when there are no credentials, otherwise the active or the inactive page. The
 * sub-pages are built on the first ShowPage, which also subscribes to synchronizer property
 * changes. Each change re-runs page selection, marshalled onto the UI thread when needed. Theme
 * and culture are cached so that pages created later receive them, and ShowPage, HidePage and
 * Status pass through to the current page.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using DravoVanSoftware.Common.Visuals;

namespace DravoVanSoftware.SportTracks.OnlineSyncPlugin
{
	public class SettingsPage : UserControl, ISettingsPage, INotifyPropertyChanged
	{
		#region Members

		private System.ComponentModel.IContainer components;
		private System.ComponentModel.PropertyChangedEventHandler propertyChangedDelegate;

		#endregion Members

		#region Constructors

		public SettingsPage()
		{
			InitializeComponent();
		}

		#endregion Constructors

		#region IPage interface

		/// <summary>
		/// Set at the end of CreatePages so that pages and the synchronizer subscription are
		/// created only once.
		/// </summary>
		private bool initializedPages;
		/// <summary>
		/// Culture and theme may arrive before the pages exist; they are cached here and replayed
		/// in CreatePages.
		/// </summary>
		private CultureInfo culture;
		private ITheme theme;
		private Page_GetStarted pageGetStarted;
		private Page_SyncActive pageSyncActive;
		private Page_SyncInactive pageSyncInactive;
		/// <summary>
		/// The current sub-page and the control it returned, swapped together in SetActivePage.
		/// </summary>
		private IDialogPage activePage;
		private Control activePageControl;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.MinimumSize = new System.Drawing.Size(500, 400);
			this.Name = "SettingsPage";
			this.Size = new System.Drawing.Size(500, 400);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Stays empty until CreatePages, so early ThemeChanged and UICultureChanged calls only
		/// update the cache.
		/// </summary>
		private IList<IDialogPage> allPages = new List<IDialogPage>();

		public Guid Id
		{
			get { return new Guid("2837d5cb-649c-4020-91aa-34f6e6e51d4b"); }
		}

		public string PageName
		{
			get { return (ResourceLookup.UI_Text_CloudSync); }
		}

		public string Title
		{
			get { return this.PageName; }
		}

		public void ShowPage(string bookmark)
		{
			// On the first call the chosen page is already shown with an empty bookmark inside
			// CreatePages, and is then shown again with the given bookmark.
			if (!this.initializedPages) CreatePages();
			if (this.activePage != null) this.activePage.ShowPage(bookmark);
		}

		public IPageStatus Status
		{
			get { return (this.activePage == null) ? null : this.activePage.Status; }
		}

		public bool HidePage()
		{
			// With no active page, hiding is allowed; otherwise the active page decides.
			return (this.activePage == null) || this.activePage.HidePage();
		}

		private void CreatePages()
		{
			Synchronizer.Instance.PropertyChanged += new PropertyChangedEventHandler(SynchronizerPropertyChanged);

			// Membership pages
			this.pageGetStarted = new Page_GetStarted();
			this.pageGetStarted.Dock = DockStyle.Fill;
			this.pageGetStarted.Visible = false;
			this.Controls.Add(pageGetStarted);
			allPages.Add(pageGetStarted);

			this.pageSyncActive = new Page_SyncActive();
			this.pageSyncActive.Dock = DockStyle.Fill;
			this.pageSyncActive.Visible = false;
			this.Controls.Add(pageSyncActive);
			allPages.Add(pageSyncActive);

			this.pageSyncInactive = new Page_SyncInactive();
			this.pageSyncInactive.Dock = DockStyle.Fill;
			this.pageSyncInactive.Visible = false;
			this.Controls.Add(pageSyncInactive);
			allPages.Add(pageSyncInactive);
			
			// Initialize the sub-pages
			foreach (IDialogPage page in allPages)
			{
				// The cached theme and culture are null here if neither was set before the first
				// ShowPage.
				page.ThemeChanged(this.theme);
				page.UICultureChanged(this.culture);
			}

			// Show the active page
			RefreshActivePage();

			this.initializedPages = true;
		}

		public void ThemeChanged(ITheme visualTheme)
		{
			this.theme = visualTheme;
			foreach (IDialogPage page in allPages)
				page.ThemeChanged(visualTheme);
		}

		public void UICultureChanged(CultureInfo culture)
		{
			this.culture = culture;
			foreach (IDialogPage page in this.allPages)
				page.UICultureChanged(culture);
		}

		public IList<ISettingsPage> SubPages
		{
			get { return null; }
		}

		public System.Windows.Forms.Control CreatePageControl()
		{
			return this;
		}
		#endregion

		#region INotifyPropertyChanged
		private void OnPropertyChanged(string propertyName)
		{
			if (this.propertyChangedDelegate != null)
				this.propertyChangedDelegate(this, new PropertyChangedEventArgs(propertyName));
		}

		private void RefreshControls()
		{
			RefreshActivePage();
		}

		private void RefreshActivePage()
		{
			IDialogPage page = null;

			// A mode other than these three leaves the page null, which hides the current page and
			// shows nothing.
			switch (Synchronizer.Instance.Mode)
			{
				case Synchronizer.SyncMode.NoCredentials: page = this.pageGetStarted; break;
				case Synchronizer.SyncMode.Active: page = this.pageSyncActive; break;
				case Synchronizer.SyncMode.Inactive: page = this.pageSyncInactive; break;
			}

			SetActivePage(page);
		}

		private void SetActivePage(IDialogPage page)
		{
			// Reselecting the current page does nothing, so it is not shown again.
			if (this.activePage == page) return;

			// The old page's HidePage result is ignored; its control is hidden regardless.
			if (this.activePage != null) this.activePage.HidePage();
			if (this.activePageControl != null) this.activePageControl.Visible = false;

			this.activePage = page;
			this.activePageControl = null;

			if (this.activePage != null) this.activePageControl = this.activePage.CreatePageControl();

			// ShowPage runs before the control becomes visible.
			if (this.activePage != null) this.activePage.ShowPage("");
			if (this.activePageControl != null) this.activePageControl.Visible = true;
		}

		public event PropertyChangedEventHandler PropertyChanged
		{
			add { propertyChangedDelegate += value; }
			remove { propertyChangedDelegate -= value; }
		}

		#endregion

		#region Synchronizer
		private void SynchronizerPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Change notifications may come from another thread, so the refresh is queued with
			// BeginInvoke without waiting.
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new MethodInvoker(delegate { RefreshControls(); }));
			}
			else
			{
				RefreshControls();
			}
		}
		#endregion
	}
}
