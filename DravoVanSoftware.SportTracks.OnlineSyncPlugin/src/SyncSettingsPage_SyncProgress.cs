/*
 * Wizard page that starts a sync and then shows its progress. Before the start it shows an info
 * text and a start button. A click swaps these for the task label, the progress bar and the error
 * label, lets the wizard finish, calls wizard.StartSync and raises PropertyChanged for CanFinish.
 * RefreshControls copies the current state of Synchronizer.Instance into the controls and must be
 * called from outside whenever that state changes.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

using DravoVanSoftware.Common.Visuals;
using DravoVanSoftware.SportTracks.OnlineSyncPlugin.Service;
using DravoVanSoftware.Common.Data.Measurement;

namespace DravoVanSoftware.SportTracks.OnlineSyncPlugin
{
	public partial class SyncSettingsPage_SyncProgress : UserControl, IWizardPage
	{
		public SyncSettingsPage_SyncProgress(SyncSettingsWizard wizard)
		{
			this.wizard = wizard;
			InitializeComponent();

			startButton.Click += new EventHandler(OnStartButtonClick);

			taskLabel.Visible = false;
			progressBar.Visible = false;
			errorLabel.Visible = false;

			// The page shows whatever the synchronizer reports at construction time, even before
			// any sync has started.
			RefreshControls();
		}

		public string Title
		{
			get { return ResourceLookup.UI_Text_SyncWithSportTracksMobi; }
		}

		public void ThemeChanged(ITheme visualTheme)
		{
			labelInfo.ForeColor = visualTheme.ControlText;
			startButton.ForeColor = visualTheme.ControlText;
			taskLabel.ForeColor = visualTheme.ControlText;
			progressBar.ThemeChanged(visualTheme);
			errorLabel.ForeColor = visualTheme.ControlText;
		}

		public void UICultureChanged(System.Globalization.CultureInfo culture)
		{
			labelInfo.Text = ResourceLookup.UI_Text_SyncProgressLabelInfo;
			startButton.Text = ResourceLookup.UI_Text_SyncProgressStartSync;
		}

		private SyncSettingsWizard wizard;
		private bool canFinish;

		#region IWizardPage Members

		public bool CanFinish
		{
			get
			{
				return canFinish;
			}
		}

		public bool CanNext
		{
			get { return true; }
		}

		public bool CanPrev
		{
			get { return true; }
		}

		public Control CreatePageControl()
		{
			return this;
		}

		public void ShowPage(string bookmark)
		{
			startButton.Focus();
		}

		public bool HidePage()
		{
			return true;
		}

		#endregion

		/// <summary>
		/// canFinish is set before StartSync, and the CanFinish notification is raised after it, so
		/// listeners read the new value.
		/// </summary>
		private void OnStartButtonClick(object sender, EventArgs e)
		{
			labelInfo.Visible = false;
			startButton.Visible = false;
			taskLabel.Visible = true;
			progressBar.Visible = true;
			errorLabel.Visible = true;
			canFinish = true;
			wizard.StartSync();
			OnPropertyChanged("CanFinish");
		}

		#region IDialogPage Members

		public string PageName
		{
			get { return this.Title; }
		}

		public IPageStatus Status
		{
			// The page reports no status object.
			get { return null; }
		}

		#endregion

		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;

		private void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}

		#endregion

		#region refresh

		internal void RefreshControls()
		{
			// The progress value is a fraction in 0..1 with two sentinels. NaN means the sync has
			// finished: the bar is shown full and the completed text replaces the task text.
			// Positive infinity means the progress is unknown, so the bar animates. Any other
			// value, such as 0.4, is shown directly as Percent 0.4.
			taskLabel.Text = Synchronizer.Instance.TaskText;
			float progress = Synchronizer.Instance.SyncProgress;
			if (float.IsNaN(progress))
			{
				progressBar.StopAnimation();
				progressBar.Percent = 1.0f;
				taskLabel.Text = ResourceLookup.UI_Text_SyncCompleted;
			}
			else if (float.IsPositiveInfinity(progress))
			{
				progressBar.StartAnimation();
			}
			else
			{
				progressBar.StopAnimation();
				progressBar.Percent = progress;
			}

			// An empty ErrorText clears the label. Otherwise the error text is formatted into
			// UI_Text_SyncError.
			string error = (Synchronizer.Instance.ErrorText.Length > 0) ? String.Format(ResourceLookup.UI_Text_SyncError, Synchronizer.Instance.ErrorText) : "";
			errorLabel.Text = error;
		}

		#endregion
	}
}
