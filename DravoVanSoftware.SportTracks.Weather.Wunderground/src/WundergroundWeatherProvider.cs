using System;
using System.Collections.Generic;
using System.IO;
using DravoVanSoftware.Common.Data.Fitness;
using DravoVanSoftware.Common.Visuals.Fitness;
using DravoVanSoftware.SportTracks.Weather.Wunderground.Database;

namespace DravoVanSoftware.SportTracks.Weather.Wunderground
{
    /// <summary>
    /// Forecasts from the Wunderground pages. A place is looked up once (LocationResolver) and then
    /// known by its name; each place's days are kept in its own cache file (LocationData), so a day
    /// already fetched is answered without asking the site.
    /// </summary>
    internal class WundergroundWeatherProvider : IWeatherProvider
    {
        /// <summary>
        /// Days kept in a cache file, counted back from today.
        /// </summary>
        public const int KeepDays = 30;

        /// <summary>
        /// A stored forecast for today or later is fetched again once its file is this old; days
        /// before today no longer change.
        /// </summary>
        public const int RefreshHours = 6;

        private IDictionary<string, string> locations = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private string cacheFolder = Path.Combine(Path.Combine(Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DravoVanSoftware"), "Weather"), "Wunderground");

        #region IWeatherProvider Members

        public string Name
        {
            get { return "Weather Underground"; }
        }

        /// <summary>
        /// A place found before is known at once; any other text is looked up on the site, with
        /// the chooser when several places match.
        /// </summary>
        public bool ResolveLocation(ref string location)
        {
            location = location.Trim();
            if (locations.ContainsKey(location))
            {
                return true;
            }

            string url = LocationResolver.ResolveLocation(ref location);
            if (url.Length == 0)
            {
                return false;
            }
            locations[location] = url;
            return true;
        }

        /// <summary>
        /// The stored day when it is final or fresh; otherwise the place's page is fetched and its
        /// days merged into the cache file. The pages cover yesterday to five days ahead, so other
        /// days are answered from the file alone. When the fetch fails, a stored day is still
        /// answered.
        /// </summary>
        public DayForecastInfo GetForecast(string location, DateTime day)
        {
            string url;
            if (!locations.TryGetValue(location.Trim(), out url))
            {
                return null;
            }
            day = day.Date;
            string file = CacheFile(location);

            DayForecastInfo forecast;
            if (LocationData.Read(file).TryGetValue(day, out forecast)
                && (day < DateTime.Today || File.GetLastWriteTime(file) > DateTime.Now.AddHours(-RefreshHours)))
            {
                return forecast;
            }
            if (day < DateTime.Today.AddDays(-1) || day > DateTime.Today.AddDays(5))
            {
                return forecast;
            }

            IDictionary<DateTime, DayForecastInfo> fetched;
            try
            {
                fetched = WeatherService.FetchForecast(url);
            }
            catch (Exception)
            {
                if (forecast != null)
                {
                    return forecast;
                }
                throw;
            }
            LocationData.Write(file, fetched, KeepDays);

            DayForecastInfo fetchedDay;
            if (fetched.TryGetValue(day, out fetchedDay))
            {
                return fetchedDay;
            }
            return forecast;
        }

        #endregion

        /// <summary>
        /// The found places: name to forecast page address.
        /// </summary>
        internal IDictionary<string, string> Locations
        {
            get { return locations; }
        }

        /// <summary>
        /// The folder of the cache files.
        /// </summary>
        internal string CacheFolder
        {
            get { return cacheFolder; }
            set { cacheFolder = value; }
        }

        /// <summary>
        /// The place's cache file: its name with the characters a file name cannot hold replaced.
        /// </summary>
        internal string CacheFile(string location)
        {
            string name = location.Trim();
            foreach (char c in Path.GetInvalidFileNameChars())
            {
                name = name.Replace(c, '_');
            }
            return Path.Combine(cacheFolder, name.Replace(':', '_').Replace('\\', '_') + ".xml");
        }
    }
}
