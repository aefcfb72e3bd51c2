namespace DravoVanSoftware.Common.Data.Measurement
{
    using System;

    using DravoVanSoftware.Common.Properties;

    /// <summary>
    /// A value and unit representing a quantity of an object.
    /// </summary>
    public class Temperature
    {
        /// <summary>
        /// The measurement system to use when dealing with temperature.
        /// </summary>
        public enum Units
        {
            /// <summary>
            /// Use the English system.
            /// </summary>
            Fahrenheit,
            /// <summary>
            /// Use the Metric system.
            /// </summary>
            Celsius,
        }

        #region Private vars
        private double value;
        private Units units;
        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="value">value to represent</param>
        /// <param name="units">units of value used for representation</param>
        public Temperature(double value, Units units)
        {
            this.value = value;
            this.units = units;
        }

        #region Public Properties
        /// <summary>
        /// Returns the value in the units specified.
        /// </summary>
        public double Value
        {
            get { return this.value; }
        }

        /// <summary>
        /// Returns the value and units.
        /// </summary>
        public Units ValueUnits
        {
            get { return this.units; }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Returns the string representation of the value.
        /// </summary>
        public override string ToString()
        {
            return this.ToString("");
        }

        /// <summary>
        /// Returns the string representation of the value.
        /// </summary>
        /// <seealso cref="P:System.IFormattable.ToString"/>
        public string ToString(string format)
        {
            return ToString(this.value, this.units, format);
        }

        /// <summary>
        /// Converts the measurement in the from units to the to units.
        /// </summary>
        public static double Convert(double value, Units from, Units to)
        {
            if (from == to)
            {
                return value;
            }

            // Convert to celsius.
            switch (from)
            {
                case Units.Fahrenheit:
                    // Fahrenheit input becomes Celsius first: 212 gives (212 - 32) * 5/9 = 100.
                    // Celsius input needs no step here.
                    value = (value - 32) * (5.0 / 9.0);
                    break;
            }

            // Convert to required units.
            switch (to)
            {
                case Units.Fahrenheit:
                    // Celsius to Fahrenheit: 100 gives 1.8 * 100 + 32 = 212. With a Celsius target
                    // the value stays in Celsius.
                    value = 1.8 * value + 32;
                    break;
            }

            return value;
        }

        /// <summary>
        /// Returns the string representation of a value in the specified units.
        /// </summary>
        public static string ToString(double value, Units from)
        {
            return ToString(value, from, "");
        }

        /// <summary>
        /// Returns the string representation of a temperature in the specified units.
        /// </summary>
        /// <param name="value">temperature amount</param>
        /// <param name="from">units of temperature</param>
        /// <param name="format">string format, appended with 'U' to display the units beside the value</param>
        public static string ToString(double value, Units from, string format)
        {
            // A trailing 'U' asks for the full unit label and a trailing 'u' for the abbreviation.
            // Only one of them can match, and it is stripped before the numeric format is used.
            bool includeUnits = format.EndsWith("U");
            bool includeUnitsAbbr = format.EndsWith("u");

            if (includeUnits || includeUnitsAbbr)
            {
                format = format.Remove(format.Length - 1, 1);
            }

            // Output the value formatted.
            string valueString = value.ToString(format);

            if (includeUnits)
            {
                valueString += " " + Temperature.Label(from);
            }
            else if (includeUnitsAbbr)
            {
                valueString += " " + Temperature.LabelAbbr(from);
            }

            return valueString;
        }

        /// <summary>
        /// The units argument is only a default. A unit abbreviation found in the text, with or
        /// without '°' and in either case, overrides it. The result is always in Celsius, and
        /// whitespace-only text gives NaN.
        /// </summary>
        public static float ParseTemperatureCelsiusText(string text, Temperature.Units units)
        {
            string unitsText;
            foreach (Temperature.Units temperatureUnits in Enum.GetValues(typeof(Temperature.Units)))
            {
                unitsText = Temperature.LabelAbbr(temperatureUnits);
                // The degree sign is dropped from the label, so "20C" and "20°C" both match. Any
                // remaining '°' is removed after the loop.
                unitsText = unitsText.Replace("°", "");
                if (text.Contains(unitsText))
                {
                    units = temperatureUnits;
                    text = text.Replace(unitsText, "");
                }
                // A lower-case pass as well, so "20c" is recognised.
                unitsText = unitsText.ToLower();
                if (text.Contains(unitsText))
                {
                    units = temperatureUnits;
                    text = text.Replace(unitsText, "");
                }
            }
            text = text.Replace("°", "");
            text = text.Trim();

            if (text.Length == 0)
            {
                return float.NaN;
            }

            // double.Parse uses the current culture and throws on text that is not a number.
            return (float)Convert(double.Parse(text), units, Temperature.Units.Celsius);
        }

        #region Labels
        /// <summary>
        /// Return the label for the temperature units.
        /// </summary>
        public static string Label(Units units)
        {
            return Resources.ResourceManager.GetString("Measurement_Temperature_" + units.ToString());
        }

        /// <summary>
        /// Return the abbreviated label for the temperature units.
        /// </summary>
        public static string LabelAbbr(Units units)
        {
            return Resources.ResourceManager.GetString("Measurement_Temperature_" + units.ToString() + "_Abbr");
        }
        #endregion
        #endregion
    }
}
