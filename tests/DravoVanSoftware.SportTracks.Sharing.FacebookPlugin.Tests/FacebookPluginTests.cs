using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using DravoVanSoftware.Common.Data.Fitness;
using DravoVanSoftware.Common.Data.Measurement;
using DravoVanSoftware.Common.Visuals;
using DravoVanSoftware.Common.Visuals.Fitness;
using DravoVanSoftware.SportTracks.Host;
using DravoVanSoftware.SportTracks.Sharing.FacebookPlugin;
using DravoVanSoftware.Stubs.Servers;
using Servers = DravoVanSoftware.Stubs.Servers.Program;
using Procurios.Public;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DravoVanSoftware.SportTracks.Sharing.FacebookPlugin.Tests
{
    public class FacebookPluginTests
    {
        /// <summary>
        /// A static field initializer, so StartGraph runs once, before the first test instance is
        /// built. Besides giving the address, it sets FacebookService.GraphUrl, which the plug-in's
        /// own requests use.
        /// </summary>
        private static readonly string graphUrl = StartGraph();
        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets its own host application
        /// and plug-in host.
        /// </summary>
        private HostApplication application = new HostApplication();
        private PluginHost pluginHost = new PluginHost();

        /// <summary>
        /// The Graph stand-in's handler on a free port, with the service pointed at it.
        /// </summary>
        private static string StartGraph()
        {
            // Port 0 lets the system pick a free port; the returned listener gives the base
            // address, to which "facebook/" is appended.
            HttpListener listener = Servers.Serve(0, new IHandler[] { new FacebookGraphHandler() });
            FacebookService.GraphUrl = Servers.BaseAddress(listener) + "facebook/";
            return FacebookService.GraphUrl;
        }

        public FacebookPluginTests()
        {
            // The cache is a shared singleton, so its options are reset before each test reads the
            // logbook.
            ActivityInfoCache.Instance.Options = new ActivityInfoOptions();
            // The tests rely on this file's first activity being of type Run and on the first two
            // activities spanning a date range.
            application.HostLogbook = LogbookFile.Read(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample-logbook.xml"));
            // Loads the assembly holding ProfileInfo, bound to this test's application; Connector
            // and the share action both come from this host.
            pluginHost.LoadAssembly(typeof(ProfileInfo).Assembly, application);
        }

        private ISharingServiceConnector Connector
        {
            // Takes the first connector of the first extension, so the plug-in is expected to
            // offer exactly one connector here.
            get { return pluginHost.Extensions<IExtendSharingServiceConnectors>()[0].SharingServiceConnectors[0]; }
        }

        /// <summary>
        /// Logs in on the stand-in's log-in page as a browser would, and gives the address it
        /// redirects to.
        /// </summary>
        private static Uri LogInPage(string form)
        {
            // Posts the form as a browser would. Callers must already escape the values in form;
            // only the redirect URL is escaped here.
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(graphUrl + "dialog/oauth");
            request.Method = "POST";
            // With redirects off, the Location header can be read rather than followed; it points
            // at the plug-in's redirect URL, which is not a real page.
            request.AllowAutoRedirect = false;
            request.ContentType = "application/x-www-form-urlencoded";
            using (StreamWriter writer = new StreamWriter(request.GetRequestStream()))
                writer.Write(form + "&redirect_uri=" + Uri.EscapeDataString(LoginDialog.RedirectUrl));
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                return new Uri(response.Headers["Location"]);
        }

        /// <summary>
        /// A log-in the stand-in issued, kept in the logbook's settings.
        /// </summary>
        private ProfileInfo SignIn(string name)
        {
            // HandleAddress returns true once it sees the redirect. On success it sets
            // DialogResult to OK and exposes the token, user id and name.
            LoginDialog login = new LoginDialog();
            Assert.True(login.HandleAddress(LogInPage("name=" + Uri.EscapeDataString(name))));
            Assert.Equal(DialogResult.OK, login.DialogResult);
            LogbookConfigurationSettings settings = LogbookConfigurationSettings.LoadSettings(application.Logbook);
            settings.ProfileInfo.AccessToken = login.AccessToken;
            settings.ProfileInfo.Id = login.UserId;
            settings.ProfileInfo.Name = login.UserName;
            // Saved into the logbook so the plug-in's connector and action read the same profile.
            // A later SignIn overwrites it, but the returned object stays usable.
            settings.SaveSettings();
            return settings.ProfileInfo;
        }

        private static ArrayList Feed(ProfileInfo profile)
        {
            // The feed's JSON is decoded into a Hashtable whose "data" entry lists one Hashtable
            // per post, each with a "message" key.
            using (WebClient client = new WebClient())
                return (ArrayList)((Hashtable)JSON.JsonDecode(client.DownloadString(graphUrl + "me/feed?access_token=" + profile.AccessToken)))["data"];
        }

        private IAction ShareAction(int selected)
        {
            TreeList list = new TreeList();
            // The selection size decides the template: one activity uses the single template, two
            // use the multiple one.
            list.RowData = application.Logbook.Activities;
            list.SelectedItems = application.Logbook.Activities.Take(selected).ToList();
            // Sharing must be enabled on the connector, or the action is hidden and the assertion
            // below fails.
            Connector.SetEnabled(application.Logbook, true);
            IAction action = pluginHost.Extensions<IExtendViewActions>()[0].GetActions(ExtendViewActions.Location.ExportMenu, list)[0];
            Assert.True(action.Visible && action.Enabled);
            return action;
        }

        /// <summary>
        /// Runs the code while answering each dialog it shows in turn; an answer of None leaves the
        /// dialog to close itself. Gives the dialogs' types with the message or caption they held.
        /// </summary>
        private static List<string> Answer(Action run, params Func<Form, DialogResult>[] answers)
        {
            List<Form> seen = new List<Form>();
            List<string> shown = new List<string>();
            // A WinForms timer ticks only while a message loop runs. Here that is the modal loop
            // of whichever dialog run has opened on this thread, so each answer is applied from
            // inside ShowDialog.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 100;
            timer.Tick += delegate
            {
                // Copied to a list because closing a form changes OpenForms during the loop.
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    // The seen list keeps a form from being answered again on a later tick while
                    // it is still closing.
                    if (!form.Visible || !form.Modal || seen.Contains(form))
                        continue;
                    seen.Add(form);
                    PostStatusUpdateDialog post = form as PostStatusUpdateDialog;
                    MessageDialog message = form as MessageDialog;
                    // Answers are used in order of appearance; forms beyond them get Cancel. For
                    // example, with Ok, Ok, a third dialog would be cancelled. The answer runs
                    // before the text is recorded, so edits it makes show in the result.
                    DialogResult result = seen.Count <= answers.Length ? answers[seen.Count - 1](form) : DialogResult.Cancel;
                    shown.Add(form.GetType().Name + ": " + (post != null ? post.StatusUpdateMessageText : message != null ? string.Concat(form.Controls.OfType<Label>().Select(l => l.Text)) : form.Text));
                    // Setting DialogResult on a modal form closes it; None leaves it open so its
                    // own button can close it.
                    if (result != DialogResult.None)
                        form.DialogResult = result;
                }
            };
            timer.Start();
            try { run(); }
            finally { timer.Dispose(); }
            return shown;
        }

        private static DialogResult Ok(Form form) { return DialogResult.OK; }

        private static void Click(Form form, string text)
        {
            // Searches only the form's direct child controls of the library's Button type; First
            // throws if no button has that text.
            form.Controls.OfType<DravoVanSoftware.Common.Visuals.Button>().First(b => b.Text == text).PerformClick();
        }

        [Fact]
        public void SharesOneActivityWithTheSingleTemplate()
        {
            ProfileInfo profile = SignIn("Sam Runner");
            // A known calorie total lets the message's end be checked exactly.
            application.Logbook.Activities[0].TotalCalories = 250;
            // Two dialogs are expected: the status dialog, then the success message.
            List<string> shown = Answer(() => ShareAction(1).Run(Rectangle.Empty), Ok, Ok);
            ArrayList feed = Feed(profile);
            Assert.Single(feed);
            string message = (string)((Hashtable)feed[0])["message"];
            Assert.StartsWith("Went for a workout with Run during ", message);
            Assert.EndsWith(" while burning 250 " + Energy.Label(Energy.Units.Kilocalorie) + " calories.", message);
            // The recorded sequence also proves no third dialog, such as an error, was shown.
            Assert.Equal(new[] { "PostStatusUpdateDialog: " + message, "MessageDialog: " + ResourceLookup.ShareActivityToFacebookAction_Success }, shown);
        }

        [Fact]
        public void SharesTwoActivitiesWithTheMultipleTemplate()
        {
            ProfileInfo profile = SignIn("Pat Rider");
            Answer(() => ShareAction(2).Run(Rectangle.Empty), Ok, Ok);
            string message = (string)((Hashtable)Feed(profile)[0])["message"];
            // With two activities, the activity type field becomes the common "multiple" label.
            Assert.StartsWith("I went for a workout using (" + CommonResources.Text.LabelMultiple + "). New stats are ", message);
        }

        [Fact]
        public void AnEmptyMessageIsNotSent()
        {
            ProfileInfo profile = SignIn("Kim Blank");
            List<string> shown = Answer(() => ShareAction(1).Run(Rectangle.Empty), form =>
            {
                // Whitespace only: the expected result is no success message and no post.
                form.Controls.OfType<System.Windows.Forms.TextBox>().Single().Text = "  ";
                return DialogResult.OK;
            });
            Assert.Equal(new[] { "PostStatusUpdateDialog: " }, shown);
            Assert.Empty(Feed(profile));
        }

        [Fact]
        public void ARefusedTokenAsksForTheLogInAgainAndCancelEndsIt()
        {
            LogbookConfigurationSettings settings = LogbookConfigurationSettings.LoadSettings(application.Logbook);
            settings.ProfileInfo.AccessToken = "not-issued";
            settings.ProfileInfo.Id = "100001";
            settings.SaveSettings();
            // Cancelling the log-in dialog ends the action without any further dialog, and the
            // stored token stays unchanged.
            List<string> shown = Answer(() => ShareAction(1).Run(Rectangle.Empty), form => DialogResult.Cancel);
            Assert.Equal(new[] { "LoginDialog: Facebook" }, shown);
            Assert.Equal("not-issued", LogbookConfigurationSettings.LoadSettings(application.Logbook).ProfileInfo.AccessToken);
        }

        [Fact]
        public void SettingsDialogLogsOutAndKeepsTheTemplates()
        {
            SignIn("Lee Settings");
            string username, profilename, url;
            Connector.GetUserInfo(application.Logbook, out username, out profilename, out url);
            Assert.Equal("Lee Settings", profilename);
            // The dialog is edited and closed through its own buttons; returning None keeps the
            // helper from overriding the result.
            Answer(() => Connector.OpenSettingsDialog(application.Logbook), form =>
            {
                Click(form, ResourceLookup.FacebookSettingsDialog_logOutButton_Text);
                // The last text box holds the multiple-activity template; {7} is the activity
                // count, as the template test below shows.
                form.Controls.OfType<System.Windows.Forms.TextBox>().Last().Text = "{7} workouts: {2}";
                Click(form, CommonResources.Text.ActionOk);
                return DialogResult.None;
            });
            Connector.GetUserInfo(application.Logbook, out username, out profilename, out url);
            // After logging out, user name, profile name and URL are all empty strings.
            Assert.Equal("", username + profilename + url);
            LogbookConfigurationSettings settings = LogbookConfigurationSettings.LoadSettings(application.Logbook);
            Assert.True(settings.ProfileInfo.AccessTokenIsEmpty);
            Assert.Equal("{7} workouts: {2}", settings.DefaultStatusTemplateMultiple);
            // The single template was not touched, so it still holds the resource default.
            Assert.Equal(ResourceLookup.PostStatusUpdateDialog_DefaultMessageTemplateSingle, settings.DefaultStatusTemplateSingle);
        }

        [Fact]
        public void LogInEndsOnItsTimeout()
        {
            // Nothing answers this dialog, so only its one-second timeout can end ShowDialog.
            LoginDialog login = new LoginDialog();
            login.TimeoutSeconds = 1;
            Assert.Equal(DialogResult.Cancel, login.ShowDialog());
            Assert.Equal("The Facebook log-in timed out.", login.ErrorReason);
        }

        [Fact]
        public void LogInAddressesEndTheDialogOnlyAtTheRedirect()
        {
            LoginDialog login = new LoginDialog();
            // An address that is not the redirect returns false and leaves the dialog running.
            Assert.False(login.HandleAddress(new Uri(graphUrl + "dialog/oauth")));
            Assert.True(login.HandleAddress(LogInPage("cancel=Cancel")));
            Assert.Equal(DialogResult.Cancel, login.DialogResult);
            Assert.Null(login.ErrorReason);

            login = new LoginDialog();
            // The error description comes from the query, with "+" decoded to a space.
            login.HandleAddress(new Uri(LoginDialog.RedirectUrl + "?error=server_error&error_description=Try+later"));
            Assert.Equal("Try later", login.ErrorReason);

            login = new LoginDialog();
            login.HandleAddress(new Uri(LoginDialog.RedirectUrl + "#access_token=forged"));
            Assert.Equal(DialogResult.Cancel, login.DialogResult);
            Assert.Equal("Invalid OAuth access token.", login.ErrorReason);
        }

        [Fact]
        public void PostingToAnotherFeedThrowsTheGraphsMessage()
        {
            ProfileInfo other = SignIn("Other One");
            ProfileInfo me = SignIn("Me Myself");
            me.Id = other.Id;
            // PostStatusUpdate surfaces the Graph's error message as a plain Exception.
            Exception error = Assert.Throws<Exception>(() => new FacebookService(me).PostStatusUpdate("hello"));
            Assert.StartsWith("(#200)", error.Message);
            Assert.Empty(Feed(other));
        }

        [Fact]
        public void TemplatesFillEveryFieldAndKeepABadFormat()
        {
            IList<IActivity> both = application.Logbook.Activities.Take(2).ToList();
            // An unknown placeholder makes the format fail, and the template comes back unchanged,
            // including the valid {2}.
            Assert.Equal("{oops} {2}", PostStatusUpdateDialog.FormatMessage("{oops} {2}", both));
            // Split on '|', so fields[4] holds {7}, the activity count: "2" for two activities.
            string[] fields = PostStatusUpdateDialog.FormatMessage("{0}|{1}|{5}|{6}|{7}", both).Split('|');
            Assert.Equal(new ActivityFieldText(both).GetFieldText(ActivityFieldText.FieldType.DateRange), fields[0]);
            Assert.Contains(" - ", fields[0]);
            Assert.Equal("2", fields[4]);
        }

        [Fact]
        public void ActionIsOnTheExportMenuOnlyAndHiddenWhileSharingIsOff()
        {
            IExtendViewActions extension = pluginHost.Extensions<IExtendViewActions>()[0];
            TreeList list = new TreeList();
            Assert.Empty(extension.GetActions(ExtendViewActions.Location.EditMenu, list));
            IAction action = extension.GetActions(ExtendViewActions.Location.ExportMenu, list)[0];
            // Asking twice gives the same action object, so its Visible and Enabled follow later
            // changes.
            Assert.Same(action, extension.GetActions(ExtendViewActions.Location.ExportMenu, list)[0]);
            // The list has no selection here, so the action is disabled even though it exists.
            Assert.False(action.Enabled);
            Connector.SetEnabled(application.Logbook, false);
            Assert.False(action.Visible);
            Connector.SetEnabled(application.Logbook, true);
            Assert.True(action.Visible);
        }
    }
}
