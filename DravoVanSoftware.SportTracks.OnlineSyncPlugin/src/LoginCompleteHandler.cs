/*
 * Completes a sign-in against a SportTracks logbook. A logbook without stored SyncInfo is
 * registered with the remote service under its ReferenceId. Its categories are then given default
 * sport mappings by matching their names against localized category names, and the settings wizard
 * is shown before the logbook is saved. A logbook that already has SyncInfo skips all of this and
 * instead logs the shared Synchronizer in and queues a pull.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DravoVanSoftware.Common.Data.Fitness;
using DravoVanSoftware.Common.Visuals;
using DravoVanSoftware.SportTracks.OnlineSyncPlugin.Service;

namespace DravoVanSoftware.SportTracks.OnlineSyncPlugin
{
	class LoginCompleteHandler
	{
		/// <summary>
		/// Returns false for a null logbook, a failed registration or a canceled wizard; true
		/// otherwise.
		/// </summary>
		public static bool FinishLogin(ILogbook logbook, RemoteService.LoginInfo loginInfo)
		{
			if (logbook == null)
				return false;

			// See if logbook is currently registered
			SyncInfo syncInfo = SyncInfo.Load(logbook);
			if (syncInfo == null)
			{
				// Register logbook
				try
				{
					// The wait cursor is restored on both the success and failure paths, because
					// the remote call can throw.
					Cursor.Current = Cursors.WaitCursor;
					LogbookService.RegisterLogbook(loginInfo.Cookie, logbook.ReferenceId);
					Cursor.Current = Cursors.Default;
				}
				catch (Exception ex)
				{
					Cursor.Current = Cursors.Default;
					MessageDialog.Show(ex.Message, ResourceLookup.UI_Text_CouldNotSignin, MessageBoxButtons.OK, MessageBoxIcon.Error);
					return false;
				}

				// Default category mappings
				PrefillCategorySports(logbook);

				// There is no stored equipment, category, or sport map.
				// Ask the user how they'd like to sync
				SyncSettingsWizard wizard = new SyncSettingsWizard();
				wizard.LoginInfo = loginInfo;
				wizard.ThemeChanged(Plugin.Instance.Application.VisualTheme);
				// On cancel the registration and the saved category mappings have already
				// happened, but logbook.Save is not called.
				if (wizard.ShowDialog() == DialogResult.Cancel)
					return false;
				logbook.Save();
				return true;
			}

			// Sync
			Synchronizer.Instance.Login(loginInfo);
			Synchronizer.Instance.QueueSyncPull();

			return true;
		}

		#region Categories determine sport

		// Prefill the category<->sport mappings based on category name...
		private static void PrefillCategorySports(ILogbook logbook)
		{
			// Maps a sport key to the localized category names that imply it; Strength accepts two
			// names.
			IDictionary<string, IList<string>> sportPrefills = new Dictionary<string, IList<string>>();
			sportPrefills.Add("Running", new string[] { ResourceLookup.Category_Name_Running });
			sportPrefills.Add("Cycling", new string[] { ResourceLookup.Category_Name_Cycling });
			sportPrefills.Add("Swimming", new string[] { ResourceLookup.Category_Name_Swimming });
			sportPrefills.Add("Walking", new string[] { ResourceLookup.Category_Name_Walking });
			sportPrefills.Add("Hiking", new string[] { ResourceLookup.Category_Name_Hiking });
			sportPrefills.Add("Skiing", new string[] { ResourceLookup.Category_Name_Skiing });
			sportPrefills.Add("Rowing", new string[] { ResourceLookup.Category_Name_Rowing });
			sportPrefills.Add("Skating", new string[] { ResourceLookup.Category_Name_Skating });
			sportPrefills.Add("Other", new string[] { ResourceLookup.Category_Name_Other });
			sportPrefills.Add("Strength", new string[] { ResourceLookup.Category_Name_Strength, ResourceLookup.Category_Name_Weight });
			foreach (IActivityCategory category in logbook.ActivityCategories)
				PrefillCategorySports(category, sportPrefills);
		}

		/// <summary>
		/// Visits the given category and then all its subcategories, so every level of the tree is
		/// checked.
		/// </summary>
		private static void PrefillCategorySports(IActivityCategory category, IDictionary<string, IList<string>> sportPrefills)
		{
			string sport = GetCategorySport(category, sportPrefills);
			// A category with no matching name keeps whatever sync info it already had.
			if (sport != null)
			{
				ActivityCategorySyncInfo categoryInfo = new ActivityCategorySyncInfo(category);
				categoryInfo.Sport = sport;
				categoryInfo.Save();
			}

			// Recurse
			foreach (IActivityCategory subcategory in category.SubCategories)
				PrefillCategorySports(subcategory, sportPrefills);
		}

		/// <summary>
		/// Compares the category name to each candidate without regard to case or culture and
		/// returns the key of the first hit, or null.
		/// </summary>
		private static string GetCategorySport(IActivityCategory category, IDictionary<string, IList<string>> sportPrefills)
		{
			foreach (KeyValuePair<string, IList<string>> kvp in sportPrefills)
				foreach (string s in kvp.Value)
					if (category.Name.Equals(s, StringComparison.InvariantCultureIgnoreCase))
						return kvp.Key;
			return null;
		}
		#endregion
	}
}
