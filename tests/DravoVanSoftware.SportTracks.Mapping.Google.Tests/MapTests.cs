/*
 * Tests the Google map plug-in as the host loads it. Each test gets its own HostApplication and
 * PluginHost, loads the plug-in assembly in the constructor, and reaches the map providers through
 * the host's extension list. The tests cover the map window opened from the main form, provider
 * names in each UI culture, the zoom and projection of the rendered map, how overlays are drawn
 * and repainted, the polyline encoder, how the map type is kept in the host's options file, and
 * the HTML page the browser control scripts against. Checks on pixels read colors back through
 * DrawToBitmap instead of the screen.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using DravoVanSoftware.Common.Data;
using DravoVanSoftware.Common.Data.Fitness;
using DravoVanSoftware.Common.Data.GPS;
using DravoVanSoftware.Common.Visuals.Fitness;
using DravoVanSoftware.Common.Visuals.Mapping;
using DravoVanSoftware.SportTracks.Host;
using DravoVanSoftware.SportTracks.Mapping.Google;
using DravoVanSoftware.SportTracks.UI.Controls.Mapping;
using Xunit;

namespace DravoVanSoftware.SportTracks.Mapping.Google.Tests
{
    public class MapTests
    {
        /// <summary>
        /// xUnit builds a new MapTests for each test, so every test starts with a fresh host and
        /// plug-in host.
        /// </summary>
        private HostApplication application = new HostApplication();
        private PluginHost pluginHost = new PluginHost();

        public MapTests()
        {
            // As the host does: the plug-in (and so Plugin.Instance) exists before any map control.
            pluginHost.LoadAssembly(typeof(GoogleMapControlWrapper).Assembly, application);
        }

        /// <summary>
        /// Single() throws unless exactly one IExtendMapControlProviders extension is registered,
        /// so the test fails if the plug-in registers none or several.
        /// </summary>
        private IList<IMapControlProvider> Providers()
        {
            return pluginHost.Extensions<IExtendMapControlProviders>().Single().MapControlProviders;
        }

        private static IGPSPoint Gps(float lat, float lon)
        {
            // The NaN elevation gives a point with a position only, as a route point without
            // altitude.
            return new GPSPoint(lat, lon, float.NaN);
        }

        [Fact]
        public void MapCommandShowsTheSelectedRouteZoomedToFitAndAnEmptyMapWithoutGps()
        {
            // Resets the options of the shared activity info cache so that routes and bounds are
            // computed with default options, whatever ran before.
            ActivityInfoCache.Instance.Options = new ActivityInfoOptions();
            // The sample logbook is read from the test output folder. The test needs its first two
            // activities to have GPS routes, and the first one to have at least six points,
            // because route point 5 is used below.
            application.HostLogbook = LogbookFile.Read(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample-logbook.xml"));
            Activity noGps = new Activity();
            noGps.Name = "Treadmill";
            application.HostLogbook.Activities.Add(noGps);
            using (MainForm form = new MainForm(application, pluginHost))
            {
                form.Show();
                IActivity run = application.Logbook.Activities[0];
                // The selection is set before ShowMap, so the map opens on this run's route.
                form.ActivityList.SelectedItems = new[] { run };
                MapWindow window = form.ShowMap();
                // Lets queued window messages run so the map window has finished showing and
                // laying out before its state is read.
                Application.DoEvents();

                IMapControl map = window.MapControl;
                Assert.IsType<GoogleMapControlWrapper>(map);
                // The window title is "Map - " followed by the first provider's name.
                Assert.Equal("Map - Google Street", window.Text);
                // No browser engine under Mono: the wrapper keeps its rendered map.
                Rendered2DMapControl rendered = map.Control.Controls.OfType<Rendered2DMapControl>().Single();
                Assert.True(rendered.Visible);
                IGPSBounds route = GPSBounds.FromGPSRoute(run.GPSRoute);
                // Both corners of the route's bounding box must lie inside the visible area, so
                // the whole route is in view.
                Assert.True(map.MapBounds.Contains(route.NorthWest) && map.MapBounds.Contains(route.SouthEast));
                // A larger zoom number shows more ground (see the next test), so the window sits
                // 0.25 to 1 step farther out than the tightest fit. For example, a fit of 4.5
                // allows zooms from 4.75 to 5.5.
                Assert.InRange(map.Zoom - map.ComputeZoomToFit(route), 0.25, 1);

                // The red route is painted over the blank background.
                using (Bitmap bitmap = new Bitmap(rendered.Width, rendered.Height))
                {
                    rendered.DrawToBitmap(bitmap, new Rectangle(Point.Empty, bitmap.Size));
                    // GPSToPixel gives an offset from the map center, which is 0,0 for the center
                    // itself, so half the control's size is added to turn it into bitmap
                    // coordinates.
                    Point start = rendered.MapProjection.GPSToPixel(map.Center, map.Zoom, run.GPSRoute[5].Value);
                    Color c = bitmap.GetPixel(start.X + rendered.Width / 2, start.Y + rendered.Height / 2);
                    // The pixel counts as red when R is above 150 and G below 100. The color goes
                    // into the failure message.
                    Assert.True(c.R > 150 && c.G < 100, c.ToString());
                }

                // The same map control follows the new selection. An activity with no GPS route
                // leaves it showing the help text.
                form.ActivityList.SelectedItems = new[] { noGps };
                Assert.Equal("This activity has no GPS track", map.HelpText);
                form.ActivityList.SelectedItems = new[] { application.Logbook.Activities[1] };
                // Selecting an activity with a route clears the help text and moves the map, so
                // the center of the second route comes into view.
                Assert.Equal("", map.HelpText);
                Assert.True(map.MapBounds.Contains(GPSBounds.FromGPSRoute(application.Logbook.Activities[1].GPSRoute).Center));
                // The window is closed before the form disposes, as a user would close it.
                window.Close();
            }
        }

        [Fact]
        public void ProvidersAreNamedFromTheResourcesInTheUserLanguage()
        {
            IList<IMapControlProvider> providers = Providers();
            // The providers come in this order: street, satellite, terrain. Later indexes rely on
            // it.
            Assert.Equal(new[] { "Google Street", "Google Satellite", "Google Terrain" }, providers.Select(p => p.Name));
            // The second provider's Id is compared with a constant, so it is the same value on
            // every load.
            Assert.Equal(new Guid("6c08463b-8ee5-47d8-996a-254ab002af9d"), providers[1].Id);
            // The provider list is read-only: Add throws NotSupportedException.
            Assert.Throws<NotSupportedException>(() => providers.Add(providers[0]));
            // Name is read again under each UI culture on the same provider objects, so the names
            // follow the current culture and are not fixed when the providers are made.
            CultureInfo culture = Thread.CurrentThread.CurrentUICulture;
            try
            {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("de-AT");
                Assert.Equal("Google Straße", providers[0].Name);
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("zh-TW");
                Assert.Equal("Google 衛星", providers[1].Name);
                // Hebrew has no terrain name: the neutral text stands in.
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("he-IL");
                Assert.Equal("Google Terrain", providers[2].Name);
            }
            finally
            {
                // Restores the culture so that later tests on this thread see the original
                // language.
                Thread.CurrentThread.CurrentUICulture = culture;
            }
        }

        [Fact]
        public void RenderedMapZoomsToTheTightestFitAndProjectsRoutePixels()
        {
            using (Rendered2DMapControl map = new Rendered2DMapControl())
            {
                // The control must have a size before ComputeZoomToFit, because the fit depends on
                // the control's pixel size.
                map.Size = new Size(400, 300);
                // The box spans 0.05 degrees of latitude and 0.1 degrees of longitude.
                IGPSBounds bounds = new GPSBounds(new GPSLocation(47.40f, 8.50f), new GPSLocation(47.35f, 8.60f));
                double zoom = map.ComputeZoomToFit(bounds);
                // Fitted zooms are multiples of a quarter step.
                Assert.Equal(0, zoom % 0.25);
                // The bounds are measured over an area two pixels larger than the control.
                Size padded = new Size(402, 302);
                IGPSBounds fit = MapUtils.GetBounds(map.MapProjection, zoom, bounds.Center, padded);
                IGPSBounds closer = MapUtils.GetBounds(map.MapProjection, zoom - 0.25, bounds.Center, padded);
                Assert.True(fit.Contains(bounds.NorthWest) && fit.Contains(bounds.SouthEast));
                // The fitted zoom holds both corners, but a quarter step closer does not, so the
                // zoom is the tightest quarter step that fits.
                Assert.False(closer.Contains(bounds.NorthWest) && closer.Contains(bounds.SouthEast));

                // Level = 17 - zoom on 256 pixel tiles: 0.1 degree of longitude spans 256 * 2^level / 3600 pixels.
                map.SetLocation(bounds.Center, zoom);
                Point east = map.MapProjection.GPSToPixel(map.Center, map.Zoom, new GPSLocation(map.Center.LatitudeDegrees, map.Center.LongitudeDegrees + 0.05f));
                // 0.05 degrees is 1/7200 of 360. For example, at zoom 4 the level is 13, and 256 *
                // 8192 / 7200 gives about 291 pixels, compared here to zero decimal places.
                Assert.Equal(256 * Math.Pow(2, 17 - zoom) / 7200, east.X, 0);
                // A point on the center's latitude has no vertical offset.
                Assert.Equal(0, east.Y);
                Point north = map.MapProjection.GPSToPixel(map.Center, map.Zoom, new GPSLocation(map.Center.LatitudeDegrees + 0.01f, map.Center.LongitudeDegrees));
                // North gives a negative Y, since screen Y grows downward. Longitude is unchanged,
                // so X stays 0.
                Assert.True(north.Y < 0 && north.X == 0);
                IGPSLocation back = map.MapProjection.PixelToGPS(map.Center, map.Zoom, east);
                // PixelToGPS undoes GPSToPixel to within 3 decimals. Rounding to whole pixels
                // causes the small loss.
                Assert.Equal(map.Center.LongitudeDegrees + 0.05, back.LongitudeDegrees, 3);

                // Dragging pans by the mouse offset: the old center ends up that far from the new one.
                IGPSLocation before = map.Center;
                map.PanBy(new Point(120, 0));
                // The window of 119 to 121 allows one pixel of rounding.
                Assert.InRange(map.MapProjection.GPSToPixel(map.Center, map.Zoom, before).X, 119, 121);
                map.Zoom = 100;
                // The zoom setter clamps values above MaximumZoom instead of keeping them.
                Assert.Equal(map.MaximumZoom, map.Zoom);
            }
        }

        [Fact]
        public void OverlaysAreDrawnOnlyWhileAddedAndVisible()
        {
            using (Form form = new Form())
            {
                // The first provider's control, with its rendered map inside, is hosted in a plain
                // form the way a plug-in user would host it.
                IMapControl map = Providers()[0].CreateControl();
                map.Control.Dock = DockStyle.Fill;
                form.ClientSize = new Size(300, 200);
                form.Controls.Add(map.Control);
                form.Show();
                Rendered2DMapControl rendered = map.Control.Controls.OfType<Rendered2DMapControl>().Single();
                // Centers the map at 10, 20 with zoom 5.
                map.SetLocation(new GPSLocation(10, 20), 5);
                // The 5-pixel blue line runs from just south-west to just north-east of the
                // center, so it crosses the center pixel.
                MapPolyline line = new MapPolyline(new IGPSPoint[] { Gps(9.99f, 19.9f), Gps(10.01f, 20.1f) }, 5, Color.Blue);
                // Paints the rendered map into a new bitmap on every call and tests whether the
                // center pixel is strongly blue, so each assertion sees the current overlay state.
                Func<bool> blueAtCenter = delegate
                {
                    using (Bitmap bitmap = new Bitmap(rendered.Width, rendered.Height))
                    {
                        rendered.DrawToBitmap(bitmap, new Rectangle(0, 0, bitmap.Width, bitmap.Height));
                        Color c = bitmap.GetPixel(rendered.Width / 2, rendered.Height / 2);
                        return c.B > 200 && c.R < 80;
                    }
                };
                Assert.False(blueAtCenter());
                map.AddOverlay(line);
                Assert.True(blueAtCenter());
                // The line is hidden but not removed: being in the overlay list alone does not
                // draw it.
                line.Visible = false;
                Assert.False(blueAtCenter());
                line.Visible = true;
                // The line is visible again but removed, so removal alone keeps it off the map.
                map.RemoveOverlay(line);
                Assert.False(blueAtCenter());

                // Clearing repaints where the overlays were, so none stays on the screen.
                MapMarker marker = new MapMarker(Gps(10f, 20f), new MapIcon(Path.GetTempFileName(), new Size(8, 8)), false);
                // The line is added again, together with a marker, so that ClearOverlays has two
                // overlays to remove.
                map.AddOverlays(new IMapOverlay[] { line, marker });
                Rectangle repainted = Rectangle.Empty;
                // Collects the union of every area the control invalidates while the overlays are
                // cleared.
                rendered.Invalidated += (sender, e) => repainted = Rectangle.Union(repainted, e.InvalidRect);
                map.ClearOverlays();
                // A point 20 pixels left of center is near the polyline's path and outside the 8
                // by 8 marker, so the repainted area must cover the line and not only the marker.
                Assert.True(repainted.Contains(rendered.Width / 2 - 20, rendered.Height / 2), repainted.ToString());
            }
        }

        [Fact]
        public void PolylineEncoderEncodesAKnownTrackAndDropsStraightPoints()
        {
            // Three points go through the encoder. The expected Points text is a fixed value to
            // match, and Levels has one character for each kept point.
            EncodedPolyline encoded = GLatLng.GetEncodedLocations(new IGPSPoint[] { Gps(38.5f, -120.25f), Gps(40.75f, -121f), Gps(43.25f, -126.5f) });
            Assert.Equal("_p~iFni}|UomvLnnqC_hgN~eq`@", encoded.Points);
            Assert.Equal("PPP", encoded.Levels);
            Assert.Equal(18, encoded.NumLevels);
            // These three points lie on a straight line with equal 0.5 degree steps. The middle
            // one is dropped, so only two levels remain.
            EncodedPolyline straight = GLatLng.GetEncodedLocations(new IGPSPoint[] { Gps(10f, 20f), Gps(10.5f, 20.5f), Gps(11f, 21f) });
            Assert.Equal("_c`|@_gayB_ibE_ibE", straight.Points);
            Assert.Equal("PP", straight.Levels);
        }

        [Fact]
        public void MapTypeIsKeptThroughTheHostsOptionsFile()
        {
            string file = Path.GetTempFileName();
            try
            {
                // Writes the options of every loaded plug-in. The Google map plug-in's node is
                // then found by its id.
                pluginHost.WriteOptions(file);
                XmlDocument doc = new XmlDocument();
                doc.Load(file);
                XmlElement node = (XmlElement)doc.SelectSingleNode("/preferences/plugin[@id='e363f85a-5f6a-4d10-8f0b-9f72faebea3d']");
                Assert.Equal("1", node.GetAttribute("version"));
                // A newly loaded plug-in writes Satellite as its map type.
                Assert.Equal("Satellite", node.GetAttribute("googlemap-mapType"));

                node.SetAttribute("googlemap-mapType", "Terrain");
                doc.Save(file);
                // Reading the edited file back and writing it again shows that Terrain was taken
                // up and is kept.
                pluginHost.ReadOptions(file);
                pluginHost.WriteOptions(file);
                doc.Load(file);
                Assert.Equal("Terrain", doc.SelectSingleNode("//plugin/@googlemap-mapType").Value);

                // GoogleMaps is never kept, nor a name that is no map type.
                foreach (string kept in new[] { "GoogleMaps", "Hybrid" })
                {
                    ((XmlElement)doc.SelectSingleNode("//plugin")).SetAttribute("googlemap-mapType", kept);
                    doc.Save(file);
                    // The rejected value is ignored when read, so the plug-in keeps Terrain from
                    // the previous read and writes it again.
                    pluginHost.ReadOptions(file);
                    pluginHost.WriteOptions(file);
                    doc.Load(file);
                    Assert.Equal("Terrain", doc.SelectSingleNode("//plugin/@googlemap-mapType").Value);
                }
            }
            finally
            {
                // The temp file is deleted even when an assertion fails.
                File.Delete(file);
            }
        }

        [Fact]
        public void PageBesideTheAssemblyHasEveryScriptFunctionAndCallsOnlyControlMethods()
        {
            // The page ships beside the plug-in and so lands in the folder of whatever references it (here the tests).
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            string page = File.ReadAllText(Path.Combine(folder, "google-maps-control.html"));
            // The zh-CN page must be identical to the neutral one.
            Assert.Equal(page, File.ReadAllText(Path.Combine(folder, "google-maps-control.zh-CN.html")));
            // Apart from the http-equiv meta attribute, the page contains no text "http".
            Assert.DoesNotContain("http", page.Replace("http-equiv", ""));
            // Collects the non-public static WebScript_ fields. Each holds the name of a script
            // function that the control calls in the page.
            FieldInfo[] names = typeof(GoogleMapsMapControl).GetFields(BindingFlags.NonPublic | BindingFlags.Static)
                .Where(f => f.Name.StartsWith("WebScript_")).ToArray();
            Assert.Equal(29, names.Length);
            foreach (FieldInfo name in names)
                Assert.Contains("function " + name.GetValue(null) + "(", page);
            // Finds each distinct callback the page makes as x.OnName(.
            var callbacks = System.Text.RegularExpressions.Regex.Matches(page, @"x\.(On\w+)\(").Cast<System.Text.RegularExpressions.Match>()
                .Select(m => m.Groups[1].Value).Distinct().ToList();
            Assert.Contains("OnMapLoad", callbacks);
            Assert.True(callbacks.Count >= 20);
            foreach (string callback in callbacks)
                Assert.NotNull(typeof(GoogleMapsMapControl).GetMethod(callback, BindingFlags.Public | BindingFlags.Instance));
        }
    }
}
