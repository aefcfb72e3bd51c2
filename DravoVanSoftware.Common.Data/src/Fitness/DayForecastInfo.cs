/*
 * Holds one day's forecast as four values that the constructor and setters store as given. Nothing
 * ties the low to the high, or the text to the kind of weather.
 */
namespace DravoVanSoftware.Common.Data.Fitness
{
    /// <summary>
    /// The weather forecast of one day. Temperatures are in degrees Celsius, NaN when unknown.
    /// </summary>
    public class DayForecastInfo
    {
        private float lowCelsius;
        private float highCelsius;
        private WeatherConditions.Type conditions;
        private string conditionsText;

        /// <summary>
        /// Pass NaN for a temperature that is not known, as the class summary allows.
        /// </summary>
        public DayForecastInfo(float lowCelsius, float highCelsius, WeatherConditions.Type conditions, string conditionsText)
        {
            this.lowCelsius = lowCelsius;
            this.highCelsius = highCelsius;
            this.conditions = conditions;
            this.conditionsText = conditionsText;
        }

        public float LowCelsius
        {
            get { return lowCelsius; }
            set { lowCelsius = value; }
        }

        public float HighCelsius
        {
            get { return highCelsius; }
            set { highCelsius = value; }
        }

        public WeatherConditions.Type Conditions
        {
            get { return conditions; }
            set { conditions = value; }
        }

        /// <summary>
        /// Kept apart from Conditions, so it need not match the label that WeatherConditions.Label
        /// gives for that kind.
        /// </summary>
        public string ConditionsText
        {
            get { return conditionsText; }
            set { conditionsText = value; }
        }
    }
}
