// Stand-in for the weather site that the Wunderground plug-in reads: its place search and its 5-day forecast pages.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using System.Xml;

namespace DravoVanSoftware.Stubs.Servers
{
    /// <summary>
    /// Serves /weather/. The search (cgi-bin/findweather/hdfForecast?query=) answers with the
    /// place's forecast page when one place matches, a results list when several do, and "City Not
    /// Found" when none does. Forecast pages are rendered from a data file of places and daily
    /// forecasts (WeatherPlaces.xml), a day's offset counting from today. GET /weather/ lists the
    /// places and the requests served.
    /// </summary>
    public class WeatherHandler : IHandler
    {
        public const string SearchPath = "/cgi-bin/findweather/hdfForecast";

        private List<Place> places = new List<Place>();
        private List<string> requests = new List<string>();

        public class Place
        {
            public string Name;
            public string Path;
            public string Units;
            public SortedList<int, Day> Days = new SortedList<int, Day>();
        }

        public class Day
        {
            public int High;
            public int Low;
            public string Conditions;
        }

        /// <summary>
        /// Reads WeatherPlaces.xml beside this program.
        /// </summary>
        public WeatherHandler()
            : this(Path.Combine(Path.GetDirectoryName(typeof(WeatherHandler).Assembly.Location), "WeatherPlaces.xml"))
        {
        }

        /// <summary>
        /// Reads the places from a data file: &lt;place name path units="F|C"&gt; holding
        /// &lt;day offset high low conditions/&gt;.
        /// </summary>
        public WeatherHandler(string dataFile)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(dataFile);
            foreach (XmlElement element in doc.DocumentElement.SelectNodes("place"))
            {
                Place place = new Place();
                place.Name = element.GetAttribute("name");
                place.Path = element.GetAttribute("path");
                place.Units = element.GetAttribute("units") == "C" ? "C" : "F";
                foreach (XmlElement dayElement in element.SelectNodes("day"))
                {
                    Day day = new Day();
                    day.High = XmlConvert.ToInt32(dayElement.GetAttribute("high"));
                    day.Low = XmlConvert.ToInt32(dayElement.GetAttribute("low"));
                    day.Conditions = dayElement.GetAttribute("conditions");
                    place.Days.Add(XmlConvert.ToInt32(dayElement.GetAttribute("offset")), day);
                }
                places.Add(place);
            }
        }

        public string Prefix
        {
            get { return "/weather/"; }
        }

        /// <summary>
        /// The requests served so far, oldest first, such as "search Springfield: 3 places".
        /// </summary>
        public IList<string> Requests
        {
            get
            {
                lock (requests)
                {
                    return requests.ToArray();
                }
            }
        }

        public void Handle(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath.Substring(Prefix.Length - 1);
            if (path == "/")
            {
                Program.Reply(context, 200, "text/html", Listing());
                return;
            }
            if (path == SearchPath)
            {
                NameValueCollection query = HttpUtility.ParseQueryString(context.Request.Url.Query, Encoding.UTF8);
                string text = (query["query"] ?? "").Trim();
                List<Place> found = Search(text);
                Log("search " + text + ": " + found.Count + (found.Count == 1 ? " place" : " places"));
                if (found.Count == 1)
                    Program.Reply(context, 200, "text/html", ForecastPage(found[0], DateTime.Today));
                else if (found.Count > 1)
                    Program.Reply(context, 200, "text/html", ResultsPage(text, found));
                else
                    Program.Reply(context, 200, "text/html", NotFoundPage(text));
                return;
            }
            Place place = places.Find(delegate(Place p) { return p.Path == path; });
            Log("page " + path + (place == null ? ": not found" : ""));
            if (place == null)
                Program.Reply(context, 404, "text/html", NotFoundPage(path));
            else
                Program.Reply(context, 200, "text/html", ForecastPage(place, DateTime.Today));
        }

        /// <summary>
        /// The place named exactly (ignoring case), else every place whose name holds the text.
        /// Blank text matches nothing.
        /// </summary>
        public List<Place> Search(string text)
        {
            List<Place> found = new List<Place>();
            if (text.Length == 0)
                return found;
            Place exact = places.Find(delegate(Place p) { return string.Equals(p.Name, text, StringComparison.OrdinalIgnoreCase); });
            if (exact != null)
            {
                found.Add(exact);
                return found;
            }
            foreach (Place place in places)
            {
                if (place.Name.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0)
                    found.Add(place);
            }
            return found;
        }

        #region Pages
        /// <summary>
        /// The place's heading and one block per day: the weekday before a comma, the high in a
        /// span, " | low &amp;deg;F", and the conditions.
        /// </summary>
        public static string ForecastPage(Place place, DateTime today)
        {
            StringBuilder html = new StringBuilder();
            html.Append("<html><head><title>" + Encode(place.Name) + " Forecast</title></head><body>\n");
            html.Append("<h1 id=\"locationName\" class=\"brTop\">" + Encode(place.Name) + "</h1>\n");
            html.Append("<h2>" + place.Days.Count + "-Day Forecast</h2>\n");
            html.Append("<div id=\"fct_days\">\n");
            int n = 0;
            foreach (KeyValuePair<int, Day> entry in place.Days)
            {
                DateTime date = today.AddDays(entry.Key);
                html.Append("<div id=\"fct_day_" + n++ + "\" class=\"fctDay\">\n");
                html.Append("<div class=\"fctDayDate\">" + date.ToString("dddd, MMMM d", CultureInfo.InvariantCulture) + "</div>\n");
                html.Append("<div class=\"fctHiLow\"><span class=\"b\">" + entry.Value.High.ToString(CultureInfo.InvariantCulture) + "</span> | "
                    + entry.Value.Low.ToString(CultureInfo.InvariantCulture) + " &deg;" + place.Units + "</div>\n");
                html.Append("<div class=\"fctDayConditions\">" + Encode(entry.Value.Conditions) + "</div>\n");
                html.Append("</div>\n");
            }
            html.Append("</div>\n<div id=\"fct_details\"></div>\n</body></html>\n");
            return html.ToString();
        }

        /// <summary>
        /// One row per place, its link relative to the site's base address.
        /// </summary>
        public static string ResultsPage(string text, IList<Place> found)
        {
            StringBuilder html = new StringBuilder();
            html.Append("<html><head><title>Search Results</title></head><body>\n");
            html.Append("<h1>Search Results for " + Encode(text) + "</h1>\n<table>\n");
            foreach (Place place in found)
                html.Append("<tr><td><a href=\"" + Encode(place.Path) + "\">" + Encode(place.Name) + "</a></td></tr>\n");
            html.Append("</table>\n<div class=\"blueBottom\"></div>\n</body></html>\n");
            return html.ToString();
        }

        public static string NotFoundPage(string text)
        {
            return "<html><head><title>City Not Found</title></head><body>\n<h1>City Not Found</h1>\n<p>No place matches "
                + Encode(text) + ".</p>\n</body></html>\n";
        }

        private string Listing()
        {
            StringBuilder html = new StringBuilder("<html><body>\n<h1>Places</h1>\n<ul>\n");
            foreach (Place place in places)
                html.Append("<li><a href=\"/weather" + Encode(place.Path) + "\">" + Encode(place.Name) + "</a> (" + place.Days.Count + " days, &deg;" + place.Units + ")</li>\n");
            html.Append("</ul>\n<h1>Requests</h1>\n<ol>\n");
            foreach (string request in Requests)
                html.Append("<li>" + Encode(request) + "</li>\n");
            html.Append("</ol>\n</body></html>\n");
            return html.ToString();
        }

        private static string Encode(string text)
        {
            return HttpUtility.HtmlEncode(text);
        }
        #endregion

        private void Log(string request)
        {
            lock (requests)
            {
                requests.Add(request);
            }
            Console.WriteLine("weather: " + request);
        }
    }
}
