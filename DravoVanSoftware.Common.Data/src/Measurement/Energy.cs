namespace DravoVanSoftware.Common.Data.Measurement
{
    using System;

    using DravoVanSoftware.Common.Properties;

    /// <summary>
    /// A value and unit representing a quantity of an object.
    /// </summary>
    public class Energy
    {
        /// <summary>
        /// The measurement system to use when dealing with energy.
        /// </summary>
        public enum Units
        {
            /// <summary>
            /// Use Kilocalories.
            /// </summary>
            Kilocalorie,
            /// <summary>
            /// Use Kilojoule.
            /// </summary>
            Kilojoule,
        }

        #region Constants
        /// <summary>
        /// One kilocalorie is 4.184 kJ, so 418.4 kJ is 100 kcal.
        /// </summary>
        private const double Convert_Kilojoule_Kilocalorie = 1.0 / 4.184;
        private const double Convert_Kilocalorie_Kilojoule = 4.184;
        #endregion

        #region Private vars
        private double value;
        private Units units;
        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="value">value to represent</param>
        /// <param name="units">units of value used for representation</param>
        public Energy(double value, Units units)
        {
            this.value = value;
            this.units = units;
        }

        #region Public Properties
        /// <summary>
        /// Returns the value, based on the units.
        /// </summary>
        public double Value
        {
            get { return this.value; }
        }

        /// <summary>
        /// Returns the value and its units.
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
            return ToString("");
        }

        /// <summary>
        /// Returns the string representation of the value.
        /// </summary>
        /// <seealso cref="P:System.IFormattable.ToString"/>
        public string ToString(string format)
        {
            if (format == null || format.Length == 0)
            {
                format = "N1";
            }

            return value.ToString(format);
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

            // Convert to kilocalories
            switch (from)
            {
                case Units.Kilojoule:
                    // Kilojoules become kilocalories first; kilocalorie input already is.
                    value *= Convert_Kilojoule_Kilocalorie;
                    break;
            }

            // Convert to required units.
            switch (to)
            {
                case Units.Kilojoule:
                    // Dividing by the kJ-to-kcal factor multiplies by 4.184, so 100 kcal becomes
                    // 418.4 kJ.
                    value /= Convert_Kilojoule_Kilocalorie;
                    break;
            }

            return value;
        }

        /// <summary>
        /// Always returns kilocalories. Empty text, text with no digits, and any parse failure all
        /// give 0.
        /// </summary>
        public static double ParseEnergyKilocalories(string text, Units defaultUnits)
        {
            try
            {
                text = text.Trim();

                if (text.Length == 0)
                {
                    return 0.0;
                }

                // Everything after the last digit is treated as the unit suffix. In "250 kJ" the
                // last digit is at index 2, so the value is "250" and the suffix is "kj" after
                // trimming and lower-casing.
                int unitsStartIndex = text.LastIndexOfAny("0123456789".ToCharArray());
                double parsedValue;

                // No suffix, so defaultUnits applies.
                if (unitsStartIndex == text.Length - 1)
                {
                    parsedValue = double.Parse(text);
                    return Convert(parsedValue, defaultUnits, Energy.Units.Kilocalorie);
                }
                else
                {
                    string numberText = text.Substring(0, unitsStartIndex + 1);
                    if (numberText.Length > 0)
                    {
                        parsedValue = double.Parse(numberText);
                        Energy.Units convertFrom = defaultUnits;
                        string unitsAbbr = text.Substring(unitsStartIndex+1).Trim(" .".ToCharArray()).ToLower();
                        if (unitsAbbr == "kj")
                        {
                            convertFrom = Energy.Units.Kilojoule;
                        }
                        else if (unitsAbbr == "c" || unitsAbbr == "kc" || unitsAbbr == "kcal" || unitsAbbr == "cal" || unitsAbbr == "cals")
                        {
                            convertFrom = Energy.Units.Kilocalorie;
                        }
                        return Convert(parsedValue, convertFrom, Energy.Units.Kilocalorie);
                    }
                }
            }
            catch
            {
                // Nothing to do.
            }

            return 0;
        }

        #region Labels
        /// <summary>
        /// Return the label for the energy units.
        /// </summary>
        public static string Label(Units units)
        {
            return Resources.ResourceManager.GetString("Measurement_Energy_" + units.ToString());
        }
        #endregion
        #endregion
    }
}
