/*
 * Looks up a place name on the weather service by requesting its forecast search page and
 * classifying the returned HTML by the marker strings it contains. FindLocation sends the query
 * through QueryServer, then parses a list of matching links, reads the heading of a single
 * forecast page, or reports not found or an error. Parsed results go into the locations field
 * exposed by Locations, each pairing a display name with an absolute URL. Call FindLocation before
 * reading Locations: the list is null until a page yielding at least one entry has been parsed.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Web;
using DravoVanSoftware.Common.Visuals.Fitness;

namespace DravoVanSoftware.SportTracks.Weather.Wunderground {
    internal class LocationFinder {

        public class Location {
            private string name;
            private string url;

            public Location(string name, string url)
            {
                this.name = name;
                this.url = url;
            }

            /// <summary>
            /// Returning Name means any list control that shows Location objects displays the place
            /// name.
            /// </summary>
            public override string ToString() {
                return Name;
            }

            public string Name {
                get {
                    return this.name;
                }
            }

            public string Url {
                get {
                    return this.url;
                }
            }
        }

        public enum FindLocationResult {
            Error,
            None,
            One,
            Multiple
        };

        public LocationFinder() {
        }

        /// <summary>
        /// Returns Error for an empty name, for any exception, and for a page that matches none of
        /// the markers.
        /// </summary>
        public FindLocationResult FindLocation(string locationName) {
            FindLocationResult result = FindLocationResult.Error;

            if (locationName.Length > 0) {
                try {
                    string url = string.Format("{0}/cgi-bin/findweather/hdfForecast?query={1}",
                        ServiceUrl, HttpUtility.UrlEncode(locationName));
                    string html = QueryServer(url);
                    // The checks run in this order, so a page that contains both the
                    // multiple-results marker and a forecast marker is treated as Multiple.
                    if (html.IndexOf(htmlTags.Start_MultipleLocations) != -1) {
                        ReadMultipleLocations(html);
                        result = FindLocationResult.Multiple;
                    }
                    else if (html.IndexOf(htmlTags.Start_SingleLocation) != -1
                        || (html.IndexOf(htmlTags.Start_SingleLocation2) != -1)) {
                        // The search URL itself becomes the location's URL, because the server
                        // answered directly with that place's forecast page.
                        ReadSingleLocation(url, html);
                        result = FindLocationResult.One;
                    }
                    else if (html.IndexOf(htmlTags.Start_NotFound) != -1) {
                        result = FindLocationResult.None;
                    }
                    else {
                        // An unrecognised page is written to the trace output for diagnosis, and
                        // the result stays Error.
                        System.Diagnostics.Trace.WriteLine("RESPONSE SIZE:" + html.Length + " BYTES");
                        System.Diagnostics.Trace.WriteLine("RESPONSE DATA:");
                        System.Diagnostics.Trace.WriteLine(html);
                    }
                }
                catch (System.Exception ex) {
                    // Failures, including network errors rethrown by QueryServer, are shown to the
                    // user in a dialog instead of being passed to the caller.
                    Common.Visuals.MessageDialog.Show(ex.ToString());
                    result = FindLocationResult.Error;
                }
            }
            return result;
        }

        public IList<Location> Locations {
            get {
                return locations;
            }
        }

        #region Server query
        /// <summary>
        /// Copies the whole response body into memory in 256-byte chunks, then decodes it with
        /// StreamReader's default encoding (UTF-8 unless a byte order mark says otherwise). The
        /// response stream is closed in the finally block, even when reading fails.
        /// </summary>
        internal static string QueryServer(string url) {
            Stream stream = null;

            try {
                HttpWebRequest webReq = ConnectionUtils.CreateHttpWebRequest(url, 30);
                webReq.Referer = ServiceUrl;

                stream = webReq.GetResponse().GetResponseStream();

                MemoryStream ms = new MemoryStream();
                byte[] response = new byte[256];
                int n = stream.Read(response, 0, response.Length);
                while (n > 0) {
                    ms.Write(response, 0, n);
                    n = stream.Read(response, 0, response.Length);
                }
                ms.Position = 0;
                StreamReader reader = new StreamReader(ms);
                return reader.ReadToEnd();
            }
            catch (System.Exception ex) {
                throw ex;
            }
            finally {
                if (stream != null)
                    stream.Close();
            }
        }
        #endregion

        #region Html parsing routines
        /// <summary>
        /// Prefixed to the relative hrefs scraped from result lists, and sent as the Referer on
        /// every query.
        /// </summary>
        private static string ServiceUrl = ServiceSettings.ServiceUrl;
        private IList<Location> locations;

        /// <summary>
        /// Literal text searched for in the returned HTML; a Start_ marker opens the region to
        /// parse and an End_ marker closes it.
        /// </summary>
        private class htmlTags {
            public static string Start_MultipleLocations = "Search Results";
            public static string End_MultipleLocations = "blueBottom";
            public static string Start_MultipleLocationHref = "<td><a href=\"";
            public static string End_MultipleLocationHref = "\">";
            public static string End_MultipleLocationName = "</a>";
            public static string Start_SingleLocation = "-Day Forecast";
            public static string Start_SingleLocation2 = "-Day Weather Forecast";
            public static string Start_LocationReport = "<h1 id=\"locationName\"";
            public static string End_LocationReport = "</h1>";
            public static string Start_NotFound = "City Not Found";
        }

        /// <summary>
        /// Parses the text from "Search Results" up to the next "blueBottom", or to the end of the
        /// page if that is absent. For example, the fragment &lt;td&gt;&lt;a
        /// href="/q/abc"&gt;Springfield&lt;/a&gt; yields the name "Springfield" and the URL
        /// ServiceUrl + "/q/abc". Entries are appended to any existing list, so repeated calls on
        /// one finder accumulate results.
        /// </summary>
        private void ReadMultipleLocations(string html) {
            // get the node containing the locations
            int start = html.IndexOf(htmlTags.Start_MultipleLocations);
            int end = html.IndexOf(htmlTags.End_MultipleLocations, start);
            if (end == -1) {
                end = html.Length;
            }
            if (end != -1) {
                html = html.Substring(start, end - start);

                // for each result, store an html blob
                int i = 0;
                int j;
                int k = html.IndexOf(htmlTags.Start_MultipleLocationHref, i);
                while (k != -1) {
                    // k moves past the opening marker to the first character of the href, and j
                    // finds the closing quote and bracket.
                    k += htmlTags.Start_MultipleLocationHref.Length;
                    j = html.IndexOf(htmlTags.End_MultipleLocationHref, k);
                    string url = ServiceUrl + html.Substring(k, j - k);

                    k = j + htmlTags.End_MultipleLocationHref.Length;
                    j = html.IndexOf(htmlTags.End_MultipleLocationName, k);
                    string name = html.Substring(k, j - k);

                    if (locations == null) {
                        locations = new List<Location>();
                    }
                    locations.Add(new Location(name.Trim(), url.Trim()));

                    // The next search resumes from the start of the name just read, so each pass
                    // moves forward to the following entry.
                    i = k;
                    k = html.IndexOf(htmlTags.Start_MultipleLocationHref, i);
                }
            }
        }

        /// <summary>
        /// Takes the name from the text between the end of the locationName h1 opening tag and
        /// "&lt;/h1&gt;"; if the heading or its closing bracket is missing, it returns without
        /// touching the list. On success it replaces the list with this single entry.
        /// </summary>
        private void ReadSingleLocation(string url, string html) {
            System.Diagnostics.Trace.WriteLine(html);

            // we got one location. try to get the url and the location name

            int start = html.IndexOf(htmlTags.Start_LocationReport);
            if (start == -1) {
                return;
            }
            start += htmlTags.Start_LocationReport.Length;
            // The marker leaves the opening tag unterminated, so any further attributes are
            // skipped by jumping to the next '>'.
            start = html.IndexOf('>', start);
            if (start == -1) {
                return;
            }
            start++;
            int end = html.IndexOf(htmlTags.End_LocationReport, start);
            string name = html.Substring(start, end - start);

            locations = new List<Location>();
            Location location = new Location(name.Trim(), url.Trim());
            locations.Add(location);
        }
        #endregion
    }
}
