using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using DravoVanSoftware.Common.Visuals;
using DravoVanSoftware.SportTracks.OnlineSyncPlugin.Service;

namespace DravoVanSoftware.SportTracks.OnlineSyncPlugin
{
	/// <summary>
	/// First-time setup of a newly linked logbook. Its page's Start button signs the logbook in with
	/// LoginInfo and starts the first sync; the page then follows the sync's progress. Cancel before
	/// Start leaves the logbook signed out.
	/// </summary>
	public class SyncSettingsWizard : Wizard
	{
		private RemoteService.LoginInfo loginInfo;
		private SyncSettingsPage_SyncProgress progressPage;
		private PropertyChangedEventHandler synchronizerChanged;

		public SyncSettingsWizard()
		{
			Text = ResourceLookup.SyncSettingsWizard_Title;
			progressPage = new SyncSettingsPage_SyncProgress(this);
			progressPage.UICultureChanged(CultureInfo.CurrentUICulture);
			IList<IWizardPage> pages = new List<IWizardPage>();
			pages.Add(progressPage);
			Pages = pages;

			synchronizerChanged = new PropertyChangedEventHandler(OnSynchronizerPropertyChanged);
			Synchronizer.Instance.PropertyChanged += synchronizerChanged;
		}

		/// <summary>
		/// The account the logbook is signed in with when the sync starts.
		/// </summary>
		internal RemoteService.LoginInfo LoginInfo
		{
			set { loginInfo = value; }
		}

		/// <summary>
		/// Signs the logbook in and queues the first pull. The push follows when the logbook is
		/// saved after the wizard.
		/// </summary>
		public void StartSync()
		{
			Synchronizer.Instance.Login(loginInfo);
			Synchronizer.Instance.QueueSyncPull();
		}

		/// <summary>
		/// Synchronizer changes come from the worker thread; the page is refreshed on this form's
		/// thread.
		/// </summary>
		private void OnSynchronizerPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (IsDisposed || !IsHandleCreated) return;
			if (InvokeRequired)
				BeginInvoke(new MethodInvoker(progressPage.RefreshControls));
			else
				progressPage.RefreshControls();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				Synchronizer.Instance.PropertyChanged -= synchronizerChanged;
			base.Dispose(disposing);
		}
	}
}
