/*
 * Names the kinds of weather that an activity or forecast can have, and turns each kind into a
 * localized label from the resources. The class holds no state, and its private constructor keeps
 * it from being made, so Label is only called statically.
 */
namespace DravoVanSoftware.Common.Data.Fitness
{
    using DravoVanSoftware.Common.Properties;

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
            /// <summary>
            /// As the first member, Unknown is the enum's default value; Label gives it the
            /// unspecified text.
            /// </summary>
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
            /// <summary>
            /// A kind added after this one also needs a case in Label, or it gets the unspecified
            /// text.
            /// </summary>
            Snow,
        }

        private WeatherConditions()
        {
        }

        /// <summary>
        /// Returns a label for the kind of weather. The resource names differ from the enum's, so
        /// each kind is mapped by hand.
        /// </summary>
        public static string Label(Type type)
        {
            // Each named kind maps to its own resource. Unknown, and any number outside the enum
            // such as one cast from an int, fall to the default case.
            switch (type)
            {
                case Type.Clear: return Resources.WeatherConditions_Type_Clear;
                case Type.ScatteredClouds: return Resources.WeatherConditions_Type_ScatterClouds;
                case Type.PartlyCloudy: return Resources.WeatherConditions_Type_PartClouds;
                case Type.MostlyCloudy: return Resources.WeatherConditions_Type_MostClouds;
                case Type.Cloudy: return Resources.WeatherConditions_Type_Clouds;
                case Type.Overcast: return Resources.WeatherConditions_Type_Overcast;
                case Type.Haze: return Resources.WeatherConditions_Type_Haze;
                case Type.Fog: return Resources.WeatherConditions_Type_Fog;
                case Type.RainChance: return Resources.WeatherConditions_Type_ChanceRain;
                case Type.RainLight: return Resources.WeatherConditions_Type_LightRain;
                case Type.Rain: return Resources.WeatherConditions_Type_Rain;
                case Type.RainHeavy: return Resources.WeatherConditions_Type_HeavyRain;
                case Type.ThunderstormsChance: return Resources.WeatherConditions_Type_ChanceThunder;
                case Type.Thunderstorms: return Resources.WeatherConditions_Type_Thunder;
                case Type.Snow: return Resources.WeatherConditions_Type_Snow;
                default: return Resources.WeatherConditions_Type_Unspecified;
            }
        }
    }
}
