using System;
using DravoVanSoftware.Common.Data.Fitness;

namespace DravoVanSoftware.Common.Visuals.Fitness
{
    /// <summary>
    /// A source of daily weather forecasts for the places activities take place at.
    /// </summary>
    public interface IWeatherProvider
    {
        /// <summary>
        /// Display name of the provider.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Finds the place the user typed, letting the user choose when several places match, and
        /// sets location to the found place's name. False when no place was found or chosen; the
        /// user has then been told why.
        /// </summary>
        bool ResolveLocation(ref string location);

        /// <summary>
        /// The forecast of a day at a place that ResolveLocation found; null when there is none.
        /// Throws when the weather service cannot be reached and nothing is stored for the day.
        /// </summary>
        DayForecastInfo GetForecast(string location, DateTime day);
    }
}
