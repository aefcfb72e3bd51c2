namespace DravoVanSoftware.Common.Data.Measurement
{
    using System;

    using DravoVanSoftware.Common.Properties;

    /// <summary>
    /// Units of weight.
    /// </summary>
    public class Weight
    {
        /// <summary>
        /// The measurement system to use when dealing with weight.
        /// </summary>
        public enum Units
        {
            Gram,
            Kilogram,
            Ounce,
            Pound,
            Stone,
        }

        #region Constants
        /// <summary>
        /// Kilograms in one of each unit, in the order of <see cref="Units"/>.
        /// </summary>
        private static readonly double[] KilogramsPerUnit = { 0.001, 1.0, 0.028349523125, 0.45359237, 6.35029318 };
        #endregion

        private Weight()
        {
        }

        #region Public Methods
        /// <summary>
        /// Converts the measurement in the from units to the to units.
        /// </summary>
        public static double Convert(double value, Units from, Units to)
        {
            if (from == to)
            {
                return value;
            }
            return value * KilogramsPerUnit[(int)from] / KilogramsPerUnit[(int)to];
        }

        #region Labels
        /// <summary>
        /// Return the label for the weight units.
        /// </summary>
        public static string Label(Units units)
        {
            return Resources.ResourceManager.GetString("Measurement_Weight_" + units.ToString());
        }

        /// <summary>
        /// Return the abbreviated label for the weight units.
        /// </summary>
        public static string LabelAbbr(Units units)
        {
            return Resources.ResourceManager.GetString("Measurement_Weight_" + units.ToString() + "_Abbr");
        }
        #endregion
        #endregion
    }
}
