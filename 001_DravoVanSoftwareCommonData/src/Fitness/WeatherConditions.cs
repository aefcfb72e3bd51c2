namespace DravoVanSoftware.Common.Data.Fitness
{
    /// <summary>
    /// The weather of an activity.
    /// </summary>
    public class WeatherConditions
    {
        /// <summary>
        /// Kinds of weather.
        /// </summary>
        public enum Type
        {
            Unknown,
            Clear,
            ScatteredClouds,
            PartlyCloudy,
            MostlyCloudy,
            Cloudy,
            Overcast,
            Haze,
            Fog,
            RainChance,
            RainLight,
            Rain,
            RainHeavy,
            ThunderstormsChance,
            Thunderstorms,
            Snow,
        }

        private WeatherConditions()
        {
        }
    }
}
