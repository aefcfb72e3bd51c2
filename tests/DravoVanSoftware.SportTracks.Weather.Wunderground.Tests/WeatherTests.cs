/*
 * Runs the Wunderground weather provider against a local HTTP server that serves forecasts from a
 * generated places file, with the plug-in loaded through the same PluginHost path the host uses.
 * WeatherSite builds that server once, and every test in WeatherTests shares it. Each test gets
 * the provider with its Locations cleared and a fresh cache folder. Tests resolve place names,
 * sometimes answering the dialogs that resolving opens. They then read forecasts and check both
 * the returned values and the requests the handler logged. The last tests exercise the cache file
 * rules of LocationData directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using DravoVanSoftware.Common.Data.Fitness;
using DravoVanSoftware.Common.Visuals;
using DravoVanSoftware.Common.Visuals.Fitness;
using DravoVanSoftware.SportTracks.Host;
using DravoVanSoftware.SportTracks.Weather.Wunderground;
using DravoVanSoftware.SportTracks.Weather.Wunderground.Database;
using DravoVanSoftware.SportTracks.Weather.Wunderground.UI;
using DravoVanSoftware.Stubs.Servers;
using Servers = DravoVanSoftware.Stubs.Servers.Program;
using Xunit;

namespace DravoVanSoftware.SportTracks.Weather.Wunderground.Tests
{
    /// <summary>
    /// The weather site stand-in on a free port, with its own places, and the plug-in loaded the
    /// way the host loads it.
    /// </summary>
    public class WeatherSite : IDisposable
    {
        /// <summary>
        /// A unique temporary folder per fixture holds the places file and every test's cache
        /// folder, so Dispose can remove everything with one recursive delete.
        /// </summary>
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "wunderground-" + Guid.NewGuid().ToString("N"));
        public readonly WeatherHandler Handler;
        public readonly IPlugin Plugin;
        public readonly IWeatherProvider Provider;
        private HttpListener listener;

        public WeatherSite()
        {
            Directory.CreateDirectory(Folder);
            string data = Path.Combine(Folder, "places.xml");
            // Each place lists consecutive days starting at firstOffset. Fahrenheit places start
            // at today and the Celsius place starts at yesterday, which the tests rely on when
            // they ask for past or later days.
            File.WriteAllText(data, "<places>"
                + Place("Boulder, Colorado", "/US/CO/Boulder.html", "F", 0, "68:41:Partly Cloudy", "59:37:Chance of T-storms", "45:28:Chance of Snow")
                + Place("Springfield, Illinois", "/US/IL/Springfield.html", "F", 0, "75:58:T-storms")
                + Place("Springfield, Missouri", "/US/MO/Springfield.html", "F", 0, "81:63:Clear")
                + Place("Oslo, Norway", "/global/01492.html", "C", -1, "-2:-9:Chance of Snow", "3:-1:Rain and Snow", "5:1:Chance of Heavy Rain",
                    "7:2:Chance of T-storms", "6:0:Mostly Cloudy", "4:-3:Flurries")
                + "</places>");
            Handler = new WeatherHandler(data);

            // The base address is read back from the listener after serving, so the service URL
            // matches whatever port the listener got.
            listener = Servers.Serve(0, new IHandler[] { Handler });
            // ServiceUrl is set through the type, so it is static and affects every provider
            // instance. It is assigned before the plug-in is loaded.
            ServiceSettings.ServiceUrl = Servers.BaseAddress(listener) + "weather";

            PluginHost host = new PluginHost();
            host.LoadAssembly(typeof(WundergroundWeatherProvider).Assembly, new HostApplication());
            // Indexing at 0 assumes the plug-in assembly contributes exactly the plug-in and
            // weather provider the tests expect as the first entries.
            Plugin = host.Plugins[0];
            Provider = host.Extensions<IExtendWeatherProviders>()[0].WeatherProviders[0];
        }

        /// <summary>
        /// Each day string must be "high:low:conditions". For example, Place("Oslo, Norway", ...,
        /// -1, "-2:-9:Chance of Snow", ...) emits a first day with offset -1, high -2 and low -9,
        /// and the next day gets offset 0.
        /// </summary>
        private static string Place(string name, string path, string units, int firstOffset, params string[] days)
        {
            string xml = "<place name=\"" + name + "\" path=\"" + path + "\" units=\"" + units + "\">";
            for (int i = 0; i < days.Length; i++)
            {
                string[] day = days[i].Split(':');
                xml += "<day offset=\"" + (firstOffset + i) + "\" high=\"" + day[0] + "\" low=\"" + day[1] + "\" conditions=\"" + day[2] + "\"/>";
            }
            return xml + "</place>";
        }

        public void Dispose()
        {
            listener.Close();
            Directory.Delete(Folder, true);
        }
    }

    /// <summary>
    /// xUnit creates one WeatherSite for all tests in this class, but it runs this constructor
    /// before each test. Handler.Requests therefore keeps growing across tests, which is why tests
    /// compare against a snapshot of Asked rather than fixed counts.
    /// </summary>
    public class WeatherTests : IClassFixture<WeatherSite>
    {
        private WeatherSite site;
        private WundergroundWeatherProvider provider;

        public WeatherTests(WeatherSite site)
        {
            this.site = site;
            provider = (WundergroundWeatherProvider)site.Provider;
            provider.Locations.Clear();
            // A new cache folder per test means no test finds forecast files written by another.
            provider.CacheFolder = Path.Combine(site.Folder, Guid.NewGuid().ToString("N"));
        }

        #region Helpers
        /// <summary>
        /// The running total of requests the handler has logged. Tests snapshot it to prove that a
        /// later step made no new request.
        /// </summary>
        private int Asked
        {
            get { return site.Handler.Requests.Count; }
        }

        /// <summary>
        /// Answers the first dialog of type T that opens, from inside its modal loop.
        /// </summary>
        private static System.Windows.Forms.Timer Answer<T>(Action<T> answer) where T : Form
        {
            // ResolveLocation can show a modal dialog that blocks the test's call. A Windows Forms
            // timer ticks on the message loop that the modal dialog pumps, so the tick can reach
            // the open form. The timer stops before answering, so only the first matching visible
            // form is answered. The caller disposes it afterwards, which also ends the polling
            // when no dialog appeared.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 100;
            timer.Tick += delegate
            {
                foreach (Form form in Application.OpenForms)
                {
                    if (form is T && form.Visible)
                    {
                        timer.Stop();
                        answer((T)form);
                        return;
                    }
                }
            };
            timer.Start();
            return timer;
        }

        /// <summary>
        /// Searches depth first: each child is added before its own descendants, so the result
        /// follows the visual tree order.
        /// </summary>
        private static List<T> Find<T>(Control parent) where T : Control
        {
            List<T> found = new List<T>();
            foreach (Control control in parent.Controls)
            {
                if (control is T)
                    found.Add((T)control);
                found.AddRange(Find<T>(control));
            }
            return found;
        }

        private static DayForecastInfo Day(float low, float high, WeatherConditions.Type conditions, string text)
        {
            return new DayForecastInfo(low, high, conditions, text);
        }
        #endregion

        #region Jobs
        [Fact]
        public void OnePlaceGivesItsForecastInCelsius()
        {
            // Spaces and lower case are accepted. The resolved value is replaced with the full
            // place name.
            string location = " boulder ";
            Assert.True(site.Provider.ResolveLocation(ref location));
            Assert.Equal("Boulder, Colorado", location);

            DayForecastInfo today = site.Provider.GetForecast(location, DateTime.Today);
            // Boulder's first day is 68/41 Fahrenheit, and (41 - 32) * 5 / 9 = 5 and (68 - 32) * 5
            // / 9 = 20.
            Assert.Equal(5, today.LowCelsius, 3);
            Assert.Equal(20, today.HighCelsius, 3);
            Assert.Equal(WeatherConditions.Type.PartlyCloudy, today.Conditions);
            // A condition that maps fully to a type leaves the conditions text empty.
            Assert.Equal("", today.ConditionsText);
            // A fetched forecast is written to the location's cache file.
            Assert.True(File.Exists(provider.CacheFile(location)));
        }

        [Fact]
        public void SeveralPlacesArePickedInTheChooser()
        {
            string location = "Springfield";
            System.Windows.Forms.Timer timer = Answer<ResolveMultipleLocationsForm>(delegate(ResolveMultipleLocationsForm form)
            {
                TreeList tree = Find<TreeList>(form)[0];
                // Both Springfields are offered. Row 1 is expected to be the Missouri entry.
                Assert.Equal(2, ((IList)tree.RowData).Count);
                tree.Selected = new object[] { ((IList)tree.RowData)[1] };
                Find<DravoVanSoftware.Common.Visuals.Button>(form).Find(delegate(DravoVanSoftware.Common.Visuals.Button b) { return b.DialogResult == DialogResult.OK; }).PerformClick();
            });
            Assert.True(site.Provider.ResolveLocation(ref location));
            timer.Dispose();
            Assert.Equal("Springfield, Missouri", location);
            Assert.Equal(WeatherConditions.Type.Clear, site.Provider.GetForecast(location, DateTime.Today).Conditions);
            // The last logged request must be the page of the chosen place.
            Assert.Equal("page /US/MO/Springfield.html", site.Handler.Requests[Asked - 1]);

            location = "Springfield";
            // Cancelling the chooser makes ResolveLocation return false and leaves the ref
            // argument unchanged.
            timer = Answer<ResolveMultipleLocationsForm>(delegate(ResolveMultipleLocationsForm form) { form.DialogResult = DialogResult.Cancel; });
            Assert.False(site.Provider.ResolveLocation(ref location));
            timer.Dispose();
            Assert.Equal("Springfield", location);
        }

        [Fact]
        public void AnUnknownPlaceIsReported()
        {
            string location = "Atlantis";
            string shown = null;
            System.Windows.Forms.Timer timer = Answer<MessageDialog>(delegate(MessageDialog dialog)
            {
                // The message text is gathered from every label on the dialog before it is closed.
                shown = string.Join(" ", Find<Label>(dialog).ConvertAll(delegate(Label l) { return l.Text; }).ToArray());
                dialog.DialogResult = DialogResult.OK;
            });
            Assert.False(site.Provider.ResolveLocation(ref location));
            timer.Dispose();
            Assert.Contains("could not be found", shown);
            Assert.Equal("search Atlantis: 0 places", site.Handler.Requests[Asked - 1]);
            // A name that never resolved has no forecast, so the result is null.
            Assert.Null(site.Provider.GetForecast(location, DateTime.Today));
        }

        [Fact]
        public void ASecondAskIsAnsweredFromTheCache()
        {
            string location = "Boulder, Colorado";
            Assert.True(site.Provider.ResolveLocation(ref location));
            site.Provider.GetForecast(location, DateTime.Today);
            // Snapshot after the first fetch; from here on nothing may reach the server.
            int asked = Asked;

            // The found place is kept with the plug-in's options.
            XmlDocument doc = new XmlDocument();
            XmlElement node = doc.CreateElement("plugin");
            // The resolved place and its page address are written into the plug-in's options and
            // read back after Locations is cleared. That is how the later resolve succeeds without
            // a search request.
            site.Plugin.WriteOptions(doc, node);
            provider.Locations.Clear();
            site.Plugin.ReadOptions(doc, new XmlNamespaceManager(doc.NameTable), node);

            Assert.True(site.Provider.ResolveLocation(ref location));
            DayForecastInfo later = site.Provider.GetForecast(location, DateTime.Today.AddDays(2));
            Assert.Equal(WeatherConditions.Type.Snow, later.Conditions);
            // The day two ahead is 45/28 Fahrenheit, and (28 - 32) * 5 / 9 ≈ -2.22.
            Assert.Equal(-2.22, later.LowCelsius, 2);
            Assert.Equal(asked, Asked);
        }
        #endregion

        #region Rules
        [Fact]
        public void CelsiusPagesAndConditionsTextAreRead()
        {
            string location = "Oslo";
            Assert.True(site.Provider.ResolveLocation(ref location));
            // Oslo's pages cover offsets -1 to 4, so these six requests span yesterday through
            // four days ahead.
            DayForecastInfo[] days = new DayForecastInfo[6];
            for (int i = 0; i < 6; i++)
                days[i] = site.Provider.GetForecast(location, DateTime.Today.AddDays(i - 1));

            Assert.Equal(-9, days[0].LowCelsius, 3);
            Assert.Equal(-2, days[0].HighCelsius, 3);
            // The expected mapping: "Rain and Snow" becomes Snow and keeps "Rain and" as text,
            // "Chance of Heavy Rain" becomes RainChance, and "Flurries" has no type, so it stays
            // Unknown with its full text.
            Assert.Equal(new[] {
                WeatherConditions.Type.Snow, WeatherConditions.Type.Snow, WeatherConditions.Type.RainChance,
                WeatherConditions.Type.ThunderstormsChance, WeatherConditions.Type.MostlyCloudy, WeatherConditions.Type.Unknown },
                Array.ConvertAll(days, delegate(DayForecastInfo d) { return d.Conditions; }));
            Assert.Equal(new[] { "", "Rain and", "", "", "", "Flurries" }, Array.ConvertAll(days, delegate(DayForecastInfo d) { return d.ConditionsText; }));
        }

        [Fact]
        public void OnlyFreshOrPastDaysAreTakenFromTheCache()
        {
            string location = "Oslo, Norway";
            Assert.True(site.Provider.ResolveLocation(ref location));
            site.Provider.GetForecast(location, DateTime.Today);
            int asked = Asked;

            // Days the pages do not cover are not asked for.
            Assert.Null(site.Provider.GetForecast(location, DateTime.Today.AddDays(-3)));
            Assert.Null(site.Provider.GetForecast(location, DateTime.Today.AddDays(9)));
            Assert.Equal(asked, Asked);

            // An old file still answers for yesterday, but today is fetched again.
            File.SetLastWriteTime(provider.CacheFile(location), DateTime.Now.AddHours(-WundergroundWeatherProvider.RefreshHours - 1));
            Assert.NotNull(site.Provider.GetForecast(location, DateTime.Today.AddDays(-1)));
            Assert.Equal(asked, Asked);
            Assert.NotNull(site.Provider.GetForecast(location, DateTime.Today));
            Assert.Equal(asked + 1, Asked);

            // When the site cannot be reached, a stored day is still answered; with none it throws.
            File.SetLastWriteTime(provider.CacheFile(location), DateTime.Now.AddDays(-1));
            provider.Locations[location] = "http://127.0.0.1:1/closed";
            Assert.Equal(3, site.Provider.GetForecast(location, DateTime.Today).HighCelsius, 3);
            provider.Locations["Nowhere"] = "http://127.0.0.1:1/closed";
            Assert.ThrowsAny<WebException>(delegate { site.Provider.GetForecast("Nowhere", DateTime.Today); });
        }

        [Fact]
        public void CacheFileKeepsRecentDaysAndMergesNewOnes()
        {
            string file = Path.Combine(provider.CacheFolder, "Round trip.xml");
            DateTime today = DateTime.Today;
            // With 30 as the last argument, the day 40 back is dropped while writing, which is why
            // only two days are read later.
            LocationData.Write(file, new Dictionary<DateTime, DayForecastInfo> {
                { today.AddDays(-40), Day(1, 2, WeatherConditions.Type.Fog, "") },
                { today, Day(float.NaN, 12.5f, WeatherConditions.Type.Unknown, "Flurries") },
                { today.AddDays(1), Day(3, 9, WeatherConditions.Type.RainLight, "") } }, 30);
            // A second write merges into the file: the new entry for tomorrow replaces the old
            // one, and today stays untouched.
            LocationData.Write(file, new Dictionary<DateTime, DayForecastInfo> {
                { today.AddDays(1), Day(4, 10, WeatherConditions.Type.Overcast, "") } }, 30);

            IDictionary<DateTime, DayForecastInfo> read = LocationData.Read(file);
            Assert.Equal(2, read.Count);
            // A missing low survives the round trip as NaN.
            Assert.True(float.IsNaN(read[today].LowCelsius));
            Assert.Equal(12.5f, read[today].HighCelsius);
            Assert.Equal(WeatherConditions.Type.Unknown, read[today].Conditions);
            Assert.Equal("Flurries", read[today].ConditionsText);
            Assert.Equal(WeatherConditions.Type.Overcast, read[today.AddDays(1)].Conditions);
            Assert.Equal(4, read[today.AddDays(1)].LowCelsius);

            // Unparseable content and a missing file both read back as an empty dictionary rather
            // than throwing.
            File.WriteAllText(file, "not xml");
            Assert.Empty(LocationData.Read(file));
            Assert.Empty(LocationData.Read(Path.Combine(provider.CacheFolder, "missing.xml")));
        }
        #endregion
    }
}
