/*
 * Drives the sync plug-in's screens through their WinForms controls against the local sync service
 * that the SyncService base class sets up. Controls are found by name anywhere below a parent, and
 * buttons are pressed with PerformClick, so the tests go through the same handlers as a user. The
 * tests cover the settings page switching sub-pages as the sync state changes, the connect
 * dialog's error messages, the setup wizard clicked through by a timer while the login finishes,
 * and the category options page writing its choices into the category's sync info.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DravoVanSoftware.Common.Data.Fitness;
using DravoVanSoftware.Common.Visuals;
using DravoVanSoftware.SportTracks.Host;
using Xunit;

namespace DravoVanSoftware.SportTracks.OnlineSyncPlugin.Tests
{
    /// <summary>
    /// The settings page, the connect dialog, the setup wizard and the category page, behind the
    /// licence check as in SyncTests.
    /// </summary>
    public class PageTests : SyncService
    {
        /// <summary>
        /// Searches all descendants. Single() fails the test if the name matches no control or more
        /// than one.
        /// </summary>
        private static Control Find(Control parent, string name)
        {
            return parent.Controls.Find(name, true).Single();
        }

        /// <summary>
        /// The cast lets any button type be pressed. It fails if the named control is not a button.
        /// </summary>
        private static void Click(Control parent, string name)
        {
            ((IButtonControl)Find(parent, name)).PerformClick();
        }

        [Fact]
        public void SettingsPageShowsTheSubPageOfTheSyncState()
        {
            // The host's page, which the plug-in keeps (and which keeps listening) for good.
            ISettingsPage page = new ExtendSettingsPages().SettingsPages[0];
            using (Form window = new Form())
            {
                Control control = page.CreatePageControl();
                window.Controls.Add(control);
                window.Show();
                // The theme is set and the page is shown before its sub-pages are checked, as the
                // host does when it opens a page.
                page.ThemeChanged(Application.VisualTheme);
                page.ShowPage("");
                // Exactly one sub-page is visible at a time. The check fails if none or several
                // are.
                Func<Control> shown = delegate { return control.Controls.Cast<Control>().Single(c => c.Visible); };

                Assert.IsType<Page_GetStarted>(shown());
                // Unlicensed: no sign-up or sign-in is offered.
                Assert.False(Find(shown(), "signInButton").Visible);

                // Signing in switches the page to the active sub-page.
                SignIn(NewLogbook());
                Assert.IsType<Page_SyncActive>(shown());
                Synchronizer.Instance.Logout();
                // Logging out leads to the inactive sub-page, not back to the start page.
                Assert.IsType<Page_SyncInactive>(shown());
                // The control is removed before the form is disposed. Disposing a form disposes
                // its child controls, and the page keeps this control.
                window.Controls.Remove(control);
            }
        }

        [Fact]
        public void FailedSignInLeavesNoAccount()
        {
            ConnectDialog dialog = new ConnectDialog();
            dialog.Signup = false;
            // An address without the ".com" of the account's address is rejected as invalid.
            dialog.Email = "runner@example";
            Find(dialog, "passwordTextBox").Text = "wrong";
            Click(dialog, "okButton");
            Assert.Equal(ResourceLookup.UI_Text_InvalidEmail, Find(dialog, "statusLabel").Text);

            dialog.Email = Email;
            Click(dialog, "okButton");
            // The right address with a wrong password gives the wrong-credentials message. It sets
            // no login info, and the synchronizer stays without credentials.
            Assert.Equal(ResourceLookup.UI_Text_IncorrectUsernamePassword, Find(dialog, "statusLabel").Text);
            Assert.Null(dialog.LoginInfo);
            Assert.Equal(Synchronizer.SyncMode.NoCredentials, Synchronizer.Instance.Mode);

            Find(dialog, "passwordTextBox").Text = Password;
            Click(dialog, "okButton");
            Assert.Equal(DialogResult.OK, dialog.DialogResult);
            // The full name comes from the account that SyncService adds.
            Assert.Equal("Robin Runner", dialog.LoginInfo.FullName);
        }

        [Fact]
        public void WizardStartsTheSyncOfANewLogbook()
        {
            Logbook logbook = NewLogbook();
            // Walking is added after NewLogbook, so it has no sport set. Only registration can
            // give it one.
            ActivityCategory walking = new ActivityCategory("Walking");
            ((ActivityCategory)logbook.ActivityCategories[0]).AddSubCategory(walking);
            Activity activity = AddActivity(logbook, DateTime.UtcNow.Date.AddYears(-2), "Walk", 3000, 1800);
            activity.Category = walking;
            Synchronizer.Instance.Logbook = logbook;

            bool started = false;
            // This timer ticks on the UI thread while FinishLogin runs. It clicks Start once the
            // wizard is open, then Finish once the synchronizer is no longer working.
            Timer driver = new Timer();
            driver.Interval = 100;
            driver.Tick += delegate
            {
                SyncSettingsWizard wizard = System.Windows.Forms.Application.OpenForms.OfType<SyncSettingsWizard>().FirstOrDefault();
                // The wizard may not be open yet. The next tick tries again.
                if (wizard == null) return;
                if (!started) { Click(wizard, "startButton"); started = true; }
                else if (!Synchronizer.Instance.IsWorking) Click(wizard, "btnFinish");
            };
            driver.Start();
            bool finished = LoginCompleteHandler.FinishLogin(logbook, Synchronizer.Signin(Email, Password));
            // The timer is stopped before waiting, so it no longer clicks.
            driver.Dispose();
            // Waits for the push that follows the wizard.
            WaitIdle();

            Assert.True(finished);
            // The logbook is now registered under the account on the service.
            Assert.Contains(logbook.ReferenceId, Handler.FindAccount(Email).Logbooks.Keys);
            Assert.Equal(Synchronizer.SyncMode.Active, Synchronizer.Instance.Mode);
            Assert.NotNull(Synchronizer.Instance.LastSyncDate);
            // Registration gave the category its sport; the save after the wizard pushed the walk.
            Assert.True(new ActivitySyncInfo(activity).RemoteId > 0);
            Assert.Equal("Walking", new ActivityCategorySyncInfo(walking).Sport);
        }

        [Fact]
        public void CategoryChoicesReachItsSyncInfo()
        {
            Logbook logbook = NewLogbook();
            // Index 1 is Cycling.
            IActivityCategory cycling = Category(logbook, 1);
            Activity ride = AddActivity(logbook, DateTime.UtcNow, "Ride", 40000, 5400);
            ride.Category = cycling;
            // The Modified time is set a day back, so the final check can see that the category
            // change updated it.
            DateTime before = ride.Metadata.Modified = DateTime.UtcNow.AddDays(-1);
            Application.HostLogbook = logbook;

            MainForm.CategoryView view = new MainForm.CategoryView(logbook);
            CategorySyncOptionsPage page = new CategorySyncOptionsPage();
            page.View = view;
            using (Form window = new Form())
            {
                window.Controls.Add(page);
                window.Show();
                page.ThemeChanged(Application.VisualTheme);
                // Selecting Cycling in the tree makes it the category the page edits.
                view.Tree.SelectedItems = new object[] { cycling };

                ((ItemSelectorBase)Find(page, "sportSelector")).SelectedItem = "Rowing";
                // Calls the private handler of the sharing box's button through reflection. It
                // opens the sharing popup.
                typeof(CategorySyncOptionsPage).GetMethod("OnSharingTextBoxButtonClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(page, new object[] { null, EventArgs.Empty });
                TreeListPopup popup = System.Windows.Forms.Application.OpenForms.OfType<TreeListPopup>().Single();
                // Selects the row whose item is Public.
                popup.Tree.Selected = ((IList)popup.Tree.RowData).Cast<LabeledItem<ActivityCategorySyncInfo.Sharing>>()
                    .Where(i => i.Item == ActivityCategorySyncInfo.Sharing.Public).ToArray();
                popup.Close();
                window.Controls.Remove(page);
            }

            // New sync info objects are read from the category, so the sport and sharing must have
            // been saved, not only shown.
            ActivityCategorySyncInfo info = new ActivityCategorySyncInfo(cycling);
            Assert.Equal("Rowing", info.Sport);
            Assert.Equal(ActivityCategorySyncInfo.Sharing.Public, info.Share);
            // The ride in that category gets a newer Modified stamp.
            Assert.True(ride.Metadata.Modified > before);
        }
    }
}
