using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Web;
using System.Windows.Forms;
using DravoVanSoftware.Common.Data.Fitness;
using DravoVanSoftware.Common.Data.Measurement;
using DravoVanSoftware.Common.Visuals;
using DravoVanSoftware.Common.Visuals.Fitness;
using DravoVanSoftware.SportTracks.Host;
using DravoVanSoftware.SportTracks.Sharing.TwitterPlugin;
using DravoVanSoftware.Stubs.Servers;
using Servers = DravoVanSoftware.Stubs.Servers.Program;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DravoVanSoftware.SportTracks.Sharing.TwitterPlugin.Tests
{
    /// <summary>
    /// The servers stand-in's relay handler on a free port, and the plug-in loaded by the
    /// host's PluginHost into a HostApplication with the sample logbook.
    /// </summary>
    public class Relay
    {
        /// <summary>
        /// Static, so the relay, application and host are shared by all tests; a test that changes
        /// the logbook must restore it.
        /// </summary>
        public static readonly string Base;
        public static readonly HostApplication Application = new HostApplication();
        public static readonly PluginHost Host = new PluginHost();

        /// <summary>
        /// Runs once, before the first use of any Relay member.
        /// </summary>
        static Relay()
        {
            TwitterRelayHandler handler = new TwitterRelayHandler();
            // Port 0 lets the system pick a free port. The handler's prefix, without its leading
            // slash, is appended to the base address, and every relay call below is built on Base.
            Base = Servers.BaseAddress(Servers.Serve(0, new IHandler[] { handler })) + handler.Prefix.TrimStart('/');
            TwitterService.RelayUrl = Base;
            ActivityInfoCache.Instance.Options = new ActivityInfoOptions();
            Application.HostLogbook = LogbookFile.Read(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample-logbook.xml"));
            Host.LoadAssembly(typeof(TwitterService).Assembly, Application);
        }

        public static string Get(string call)
        {
            // Relay calls answer with text, and tests search it for the tweets the relay stored.
            using (WebClient client = new WebClient()) return client.DownloadString(Base + call);
        }

        /// <summary>
        /// Signs in on the stand-in's page as a user would; returns the request token it hands on.
        /// </summary>
        public static string SignIn(string screenName, string name)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Base + "sign-in.php");
            request.Method = "POST";
            // Redirects are off so the Location header can be handed to TryGetSignedInToken
            // instead of being followed.
            request.AllowAutoRedirect = false;
            request.ContentType = "application/x-www-form-urlencoded";
            // Only the name is URL-encoded, so screen names passed here must already be safe in a
            // form body. allow=1 grants access on the page.
            byte[] body = Encoding.ASCII.GetBytes("screen_name=" + screenName + "&name=" + HttpUtility.UrlEncode(name) + "&allow=1");
            using (Stream stream = request.GetRequestStream()) stream.Write(body, 0, body.Length);
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            {
                string token;
                Assert.True(LoginDialog.TryGetSignedInToken(new Uri(response.Headers["Location"]), out token));
                return token;
            }
        }

        /// <summary>
        /// The logbook's settings, signed in with a token the stand-in issued.
        /// </summary>
        public static LogbookConfigurationSettings SignedIn(string screenName)
        {
            // This GUID keys the plug-in's settings in the logbook. Clearing it makes LoadSettings
            // start from defaults rather than from an earlier test's sign-in.
            Application.Logbook.SetExtensionText(new Guid("8ac09bab-3e7b-4fb7-af02-b2786bef19ed"), null);
            LogbookConfigurationSettings settings = LogbookConfigurationSettings.LoadSettings(Application.Logbook);
            // The service writes into the same ProfileInfo the settings hold, so SaveSettings
            // stores the exchanged token and the fetched names.
            TwitterService service = new TwitterService(settings.ProfileInfo);
            // Exchanges the request token from the sign-in page for an access token; the display
            // name is the screen name plus " Name".
            Assert.True(service.GetAccessToken(SignIn(screenName, screenName + " Name")));
            Assert.True(service.FetchProfileInfo());
            settings.SaveSettings();
            return settings;
        }
    }

    /// <summary>
    /// A minimal selection source for the share action. The setter raises SelectedItemsChanged,
    /// which is how the action learns that its Enabled state may change.
    /// </summary>
    public class Selection : ISelectionProvider
    {
        private IList items = new ArrayList();
        public event EventHandler SelectedItemsChanged;

        public IList SelectedItems
        {
            get { return items; }
            set { items = value; if (SelectedItemsChanged != null) SelectedItemsChanged(this, EventArgs.Empty); }
        }
    }

    /// <summary>
    /// Answers the modal dialogs a call shows: each new form is handed to the handler; message
    /// boxes are recorded and closed with Cancel.
    /// </summary>
    public static class Dialogs
    {
        /// <summary>
        /// Unlike a plain modal loop, any visible form is considered, modal or not. The timer ticks
        /// only while a modal dialog's message loop runs on this thread.
        /// </summary>
        public static List<string> Run(Action call, Action<Form> handler)
        {
            List<string> messages = new List<string>();
            HashSet<Form> seen = new HashSet<Form>();
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 200;
            timer.Tick += delegate
            {
                foreach (Form form in System.Windows.Forms.Application.OpenForms.Cast<Form>().ToList())
                {
                    // HashSet.Add returns false for a form already handled, so each form is dealt
                    // with once.
                    if (!form.Visible || !seen.Add(form)) continue;
                    // A form with a private instance field named msgbox_text is treated as a
                    // message box, and that field's value is recorded.
                    FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    if (form is MessageDialog || text != null)
                    {
                        // For a MessageDialog without the field, its label texts are joined with
                        // spaces.
                        messages.Add(text != null ? (string)text.GetValue(form) : string.Join(" ", form.Controls.OfType<Label>().Select(l => l.Text)));
                        // Message boxes are always closed with Cancel. Other forms go to the
                        // handler, which must close them itself.
                        form.DialogResult = DialogResult.Cancel;
                    }
                    else handler(form);
                }
            };
            timer.Start();
            // Stopped in finally so a failing call does not leave ticks firing later.
            try { call(); } finally { timer.Stop(); }
            return messages;
        }

        public static void Click(Form form, string text)
        {
            form.Controls.OfType<DravoVanSoftware.Common.Visuals.Button>().First(b => b.Text == text).PerformClick();
        }
    }

    public class TwitterPluginTests
    {
        static TwitterPluginTests()
        {
            // Sets the same address Relay's static constructor sets, after first touching
            // Relay.Base, which triggers that constructor.
            TwitterService.RelayUrl = Relay.Base;
        }

        private static ISharingServiceConnector Connector
        {
            // Single throws unless exactly one connector across all extensions is named Twitter.
            get { return Relay.Host.Extensions<IExtendSharingServiceConnectors>().SelectMany(e => e.SharingServiceConnectors).Single(c => c.Name == "Twitter"); }
        }

        private static IAction ShareAction(Selection selection)
        {
            Connector.SetEnabled(Relay.Application.Logbook, true);
            // Single also proves there is exactly one export-menu action in the plug-in.
            return Relay.Host.Extensions<IExtendViewActions>().SelectMany(e => e.GetActions(ExtendViewActions.Location.ExportMenu, selection)).Single();
        }

        private static Selection Select(params int[] indexes)
        {
            Selection selection = new Selection();
            // Assigning through the setter raises the change event before the selection reaches
            // the action.
            selection.SelectedItems = indexes.Select(i => Relay.Application.Logbook.Activities[i]).ToList();
            return selection;
        }

        /// <summary>
        /// Runs the action, sending what the dialog holds (after the edit, if any).
        /// </summary>
        private static List<string> Tweet(Selection selection, Action<SendTweetDialog> edit)
        {
            // Every non-message form is cast to SendTweetDialog. The edit runs before Share is
            // clicked, so it sees the filled template and can replace it.
            return Dialogs.Run(() => ShareAction(selection).Run(Rectangle.Empty), form =>
            {
                SendTweetDialog dialog = (SendTweetDialog)form;
                if (edit != null) edit(dialog);
                Dialogs.Click(dialog, CommonResources.Text.ActionShare);
                // If Share did not close the dialog, for example because the text is too long,
                // Cancel ends it so the call returns.
                if (dialog.DialogResult == DialogResult.None) dialog.DialogResult = DialogResult.Cancel;
            });
        }

        private static string Fill(string template, params int[] indexes)
        {
            // Uses the dialog's own template filling to build the text a test expects.
            return SendTweetDialog.FillTemplate(template, new ActivityFieldText(indexes.Select(i => Relay.Application.Logbook.Activities[i]).ToList()));
        }

        [Fact]
        public void SharingMenuListsTwitterAndTheActionShowsWhileEnabled()
        {
            Relay.SignedIn("lister");
            string username, profilename, url;
            Connector.GetUserInfo(Relay.Application.Logbook, out username, out profilename, out url);
            Assert.Equal("lister", username);
            Assert.Equal("lister Name", profilename);

            Selection selection = new Selection();
            Assert.Empty(Relay.Host.Extensions<IExtendViewActions>().SelectMany(e => e.GetActions(ExtendViewActions.Location.EditMenu, selection)));
            IAction action = ShareAction(selection);
            List<string> changed = new List<string>();
            // Records property names in order, so the assertion below shows exactly one Enabled
            // change, then one Visible change.
            action.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            Assert.Equal("Share Activity to Twitter", action.Title);
            // No activity is selected yet, so the action starts disabled.
            Assert.False(action.Enabled);
            selection.SelectedItems = new[] { Relay.Application.Logbook.Activities[0] };
            Assert.True(action.Enabled);
            Connector.SetEnabled(Relay.Application.Logbook, false);
            Assert.False(action.Visible);
            Assert.Equal(new[] { "Enabled", "Visible" }, changed);
        }

        [Fact]
        public void TweetForOneActivityIsStoredFromTheSingleTemplate()
        {
            LogbookConfigurationSettings settings = Relay.SignedIn("single");
            string sent = null;
            // The callback captures the text the dialog filled in before Share sends it.
            List<string> messages = Tweet(Select(0), d => sent = d.MessageText);
            Assert.Equal(Fill(settings.DefaultTweetTemplateSingle, 0), sent);
            Assert.StartsWith("I just completed my ", sent);
            Assert.Equal(new[] { "Successfully sent the tweet to Twitter" }, messages);
            // The relay lists the stored tweet as the sent text followed by " #sporttracks".
            Assert.Contains(">" + sent + " #sporttracks</tweet>", Relay.Get("tweets?screen_name=single"));
        }

        [Fact]
        public void TweetForTwoActivitiesUsesTheMultipleTemplate()
        {
            LogbookConfigurationSettings settings = Relay.SignedIn("multiple");
            string sent = null;
            Tweet(Select(0, 1), d => sent = d.MessageText);
            Assert.Equal(Fill(settings.DefaultTweetTemplateMultiple, 0, 1), sent);
            Assert.Contains(" of (" + CommonResources.Text.LabelMultiple + ") for ", sent);
            Assert.Contains(">" + sent + " #sporttracks</tweet>", Relay.Get("tweets?screen_name=multiple"));
        }

        [Fact]
        public void TextPastTheLimitCannotBeSentAndTheRelayRefusesIt()
        {
            LogbookConfigurationSettings settings = Relay.SignedIn("limit");
            // One character over the limit: the dialog cannot send it, so Tweet cancels and the
            // relay stores nothing for this user.
            Tweet(Select(0), d => d.MessageText = new string('x', TwitterService.MaxTweetLength + 1));
            Assert.DoesNotContain("limit", Relay.Get("tweets?screen_name=limit"));
            Tweet(Select(0), d => d.MessageText = new string('y', TwitterService.MaxTweetLength));
            // Only a stored tweet of exactly 126 y's matches here, so this shows MaxTweetLength is
            // 126, in line with CanSend below.
            Assert.Contains(">" + new string('y', 126) + " #sporttracks</tweet>", Relay.Get("tweets?screen_name=limit"));
            // Calling the service directly skips the dialog's limit, and the relay then refuses a
            // status over 140 characters.
            Exception e = Assert.Throws<Exception>(() => new TwitterService(settings.ProfileInfo).SendTweet(new string('z', 141)));
            Assert.Equal("Status is over 140 characters.", e.Message);
        }

        [Fact]
        public void RejectedTokenShowsTheReason()
        {
            LogbookConfigurationSettings settings = Relay.SignedIn("revoked");
            // The token is revoked on the relay inside the edit, after the dialog has opened but
            // before Share, so the send is refused.
            List<string> messages = Tweet(Select(0), d => Relay.Get("revoke.php?token=" + settings.ProfileInfo.OAuthToken.Token));
            Assert.Equal(new[] { "Sending Tweet to Twitter Failed: Invalid or expired token." }, messages);
            Assert.DoesNotContain("revoked", Relay.Get("tweets"));

            // With the rejected token stored, Run asks to sign in again; here the page cannot load.
            LoginDialog.DefaultTimeoutSeconds = 1;
            // The handler only checks the form type and leaves the dialog open; its timeout closes
            // it, and the failure message box follows.
            messages = Dialogs.Run(() => ShareAction(Select(0)).Run(Rectangle.Empty), form => Assert.IsType<LoginDialog>(form));
            Assert.Equal(new[] { "Connection to Twitter Failed: The sign in window has timed out." }, messages);
        }

        [Fact]
        public void SettingsDialogSignsOutAndKeepsTemplates()
        {
            Relay.SignedIn("settings");
            Dialogs.Run(() => Connector.OpenSettingsDialog(Relay.Application.Logbook), form =>
            {
                Dialogs.Click(form, "Sign out");
                // The first library TextBox holds the single-activity template.
                form.Controls.OfType<DravoVanSoftware.Common.Visuals.TextBox>().First().Text = "Done: {DIST}";
                Dialogs.Click(form, CommonResources.Text.ActionOk);
            });
            LogbookConfigurationSettings settings = LogbookConfigurationSettings.LoadSettings(Relay.Application.Logbook);
            Assert.True(settings.ProfileInfo.OAuthToken.IsEmpty);
            Assert.Equal("", settings.ProfileInfo.Username);
            Assert.Equal("Done: {DIST}", settings.DefaultTweetTemplateSingle);
        }

        [Fact]
        public void TemplateFieldsComeFromActivityFieldText()
        {
            IActivity run = Relay.Application.Logbook.Activities[0];
            ActivityFieldText fields = new ActivityFieldText(new[] { run });
            // Fields come from the activity info cache, so the time text matches what the cache
            // computes.
            Assert.Equal(Time.ToString(ActivityInfoCache.Instance.GetInfo(run).Time), fields.GetFieldText(ActivityFieldText.FieldType.Time));
            Assert.EndsWith(" km", fields.GetFieldText(ActivityFieldText.FieldType.Distance));
            // An unknown placeholder such as {PACE} is left as it is, while known ones are
            // replaced.
            Assert.Equal("Run / " + fields.GetFieldText(ActivityFieldText.FieldType.Distance) + " / {PACE}",
                SendTweetDialog.FillTemplate("{TYPE} / {DIST} / {PACE}", fields));
            float calories = run.TotalCalories;
            // A fractional total shows rounded with no decimals: 612.4 becomes "612" plus the
            // kilocalorie label.
            run.TotalCalories = 612.4f;
            // Restored in finally because the logbook is shared by every test.
            try { Assert.Equal((612).ToString("N0") + " " + Energy.Label(Energy.Units.Kilocalorie), fields.GetFieldText(ActivityFieldText.FieldType.TotalCalories)); }
            finally { run.TotalCalories = calories; }
            // 126 characters can be sent and 127 cannot; whitespace alone cannot be sent either.
            Assert.True(SendTweetDialog.CanSend(new string('a', 126)));
            Assert.False(SendTweetDialog.CanSend(new string('a', 127)));
            Assert.False(SendTweetDialog.CanSend("   "));
        }

        [Fact]
        public void SettingsRoundTripStoresOnlyChangedTemplates()
        {
            // A fresh logbook, so the shared one is not touched.
            Logbook logbook = new Logbook();
            LogbookConfigurationSettings settings = LogbookConfigurationSettings.LoadSettings(logbook);
            // The ampersand checks that the XML round trip escapes and restores the name.
            settings.ProfileInfo.Name = "A & B";
            settings.ProfileInfo.OAuthToken.Token = "t1";
            settings.ProfileInfo.OAuthToken.TokenSecret = "s1";
            settings.DefaultTweetTemplateMultiple = "Did {TIME}";
            settings.SaveSettings();
            string xml = logbook.GetExtensionText(new Guid("8ac09bab-3e7b-4fb7-af02-b2786bef19ed"));
            // Only the changed multiple-activity template is written, as ttm; the unchanged single
            // one (tts) is omitted and reads back as its default.
            Assert.Contains("ttm=", xml);
            Assert.DoesNotContain("tts=", xml);

            LogbookConfigurationSettings read = LogbookConfigurationSettings.LoadSettings(logbook);
            Assert.Equal("A & B", read.ProfileInfo.Name);
            Assert.Equal("s1", read.ProfileInfo.OAuthToken.TokenSecret);
            Assert.Equal("Did {TIME}", read.DefaultTweetTemplateMultiple);
            Assert.Equal(settings.DefaultTweetTemplateSingle, read.DefaultTweetTemplateSingle);

            // XML holding only a template, and no token, loads with an empty token.
            logbook.SetExtensionText(new Guid("8ac09bab-3e7b-4fb7-af02-b2786bef19ed"), "<twitter v=\"1\" ttm=\"x\"/>");
            Assert.True(LogbookConfigurationSettings.LoadSettings(logbook).ProfileInfo.OAuthToken.IsEmpty);
        }

        [Fact]
        public void RelayErrorPaths()
        {
            ProfileInfo profile = new ProfileInfo();
            TwitterService service = new TwitterService(profile);
            // A request token the relay never issued fails with a fixed sign-in error.
            Assert.Equal("There was problem communicating with Twitter to log in.", Assert.Throws<Exception>(() => service.GetAccessToken("unknown")).Message);
            string requestToken = Relay.SignIn("errors", "Err");
            Assert.True(service.GetAccessToken(requestToken));
            // A request token works only once: a second exchange of the same token throws.
            Assert.Throws<Exception>(() => new TwitterService(new ProfileInfo()).GetAccessToken(requestToken));
            Assert.True(service.SendTweet("first"));
            // The relay refuses a repeat of the same status.
            Assert.Equal("Status is a duplicate.", Assert.Throws<Exception>(() => service.SendTweet("first")).Message);
            profile.OAuthToken.TokenSecret = "wrong";
            // A wrong token secret makes the profile fetch fail, and the username stays empty.
            Assert.Equal("Invalid or expired token.", Assert.Throws<Exception>(() => service.FetchProfileInfo()).Message);
            Assert.Equal("", profile.Username);

            string token;
            // Only the signed-in page yields a token; the sign-in page itself gives false.
            Assert.False(LoginDialog.TryGetSignedInToken(new Uri(Relay.Base + "sign-in.php?oauth_token=x"), out token));
            // A denial on the signed-in page still returns true, but with a null token.
            Assert.True(LoginDialog.TryGetSignedInToken(new Uri(Relay.Base + "signed-in.php?denied=1"), out token));
            Assert.Null(token);
        }
    }
}
