namespace DravoVanSoftware.Common.Data.Measurement
{
    using System;

    using DravoVanSoftware.Common.Properties;

    /// <summary>
    /// A value and its units representing how far something has moved in some quantity of time.
    /// </summary>
    public class Speed
    {
        public enum Units
        {
            Speed,
            Pace
        }

        public static string ToString(double distanceMeters, TimeSpan duration, Units speedUnits, Length speedLength, string format)
        {
            switch (speedUnits)
            {
                case Units.Pace:
                    return ToPaceString(distanceMeters, duration, speedLength, format);
                case Units.Speed:
                    return ToSpeedString(distanceMeters, duration, speedLength, format);
            }

            return "";
        }

        public static string ToPaceString(double distanceMeters, TimeSpan duration, Length speedLength, string format)
        {
            // Round the specified distance to account for possible rounding
            // on clock distance-and-duration that could result in 1/3600 rounded
            // times (hh:mm:ss.0001)
            if (duration.TotalSeconds > 1.0 && distanceMeters > 1.0)
            {
                distanceMeters = Math.Round(distanceMeters, 2);
            }

            // From here on, distanceMeters holds the distance in speedLength's units.
            distanceMeters = Length.Convert(distanceMeters, Length.Units.Meter, speedLength.ValueUnits);

            if (duration.TotalSeconds == 0.0 || distanceMeters == 0.0)
            {
                return "-";
            }

            // Minutes per speedLength. For 10 km in 50 minutes with a 1 km length: 50 / (10 / 1) =
            // 5 minutes per km.
            double minutePerDistancePace = (duration.TotalMinutes / (distanceMeters / speedLength.Value));
            
            if (double.IsNaN(minutePerDistancePace))
            {
                return "-";
            }

            int fraction = 0;
            int decimalIndex = format.IndexOf('.');
            // The count of format characters after '.' sets how many decimal places the seconds
            // are rounded to. For "mm:ss.f" that is 1.
            if ((decimalIndex >= 0) && (decimalIndex < format.Length))
            {
                // Number of digits beyond the decimal controls the precision on the seconds string.
                fraction = format.Length - decimalIndex - 1;
            }

            return Time.ToString(TimeSpan.FromSeconds(Math.Round(TimeSpan.FromMinutes(minutePerDistancePace).TotalSeconds, fraction)), format);
        }

        public static string ToSpeedString(double distanceMeters, TimeSpan duration, Length speedLength, string format)
        {
            // Round the specified distance to 2 decimals and the default format to be 2 decimals,
            // to handle the occasional "flash" in the UI displaying bad data.
            // Eg Computers that calculate distance with rounding seconds will be 1/3600 less
            // than expected.
            if (duration.TotalSeconds > 1.0 && distanceMeters > 1.0)
            {
                distanceMeters = Math.Round(distanceMeters, 2);
            }

            // Convert to the units of the speed length.
            distanceMeters = Length.Convert(distanceMeters, Length.Units.Meter, speedLength.ValueUnits);

            double distancePerHourSpeed = 0;
            if (duration.TotalSeconds != 0.0 && distanceMeters != 0.0)
            {
                // Convert to distance per hour for speed.
                distancePerHourSpeed = distanceMeters / speedLength.Value / duration.TotalHours;
            }
            if (format == null || format.Length == 0)
            {
                // Match string formatting used by length.
                format = "N1";
            }

            return distancePerHourSpeed.ToString(format);
        }

        /// <summary>
        /// Returns the label for the units.
        /// </summary>
        public static string Label(Units speedUnits, Length speedLength)
        {
            return Label(speedUnits, speedLength, true);
        }

        /// <summary>
        /// Returns the label for the units - with an option to NOT show the minute part, if appropriate.
        /// </summary>
        public static string Label(Units speedUnits, Length speedLength, bool hideMinutes)
        {
            double distanceValue = speedLength.Value;
            Length.Units distanceUnits = speedLength.ValueUnits;

            // Some sanity checks.
            if (double.IsNaN(distanceValue) || distanceValue == 0.0)
            {
                distanceValue = 1.0;
            }
            // Rounded to 2 decimals so the equality test below ignores small float noise.
            distanceValue = Math.Round(distanceValue, 2);

            // First step, try to find a standardized value if one exists.
            // Otherwise, use some hard-coded English rules, w/ possible support
            // for default pace/speed formats in specialized cultures' Resources.
            if (distanceValue == 1.0)
            {
                // For a unit length, a resource string such as "Measurement_Speed_Pace_Kilometer"
                // overrides the generic format.
                string specialName = "Measurement_Speed_" + speedUnits.ToString() + "_" + distanceUnits.ToString();
                string special = Resources.ResourceManager.GetString(specialName);
                if (special != null && special.Length > 0)
                {
                    return special;
                }
            }

            // No cultural rules - just create something simple.
            string minute = (speedUnits == Units.Pace) ? Time.LabelAbbr(Time.TimeRange.Minute) : "";
            string slash = "/";

            string multiplier = "";
            // For a length other than 1, the number is put before the unit, as in "5 km". When
            // hideMinutes is true, pace also drops its minute label and slash.
            if (distanceValue != 1.0)
            {
                if (hideMinutes)
                {
                    minute = "";
                    slash = "";
                }
                multiplier = distanceValue.ToString() + " ";
            }

            switch (speedUnits)
            {
                case Units.Speed:
                    return String.Format(Resources.Measurement_Speed_Speed_Format, multiplier, Length.LabelAbbr(distanceUnits), Time.LabelAbbr(Time.TimeRange.Hour));

                case Units.Pace:
                    return String.Format(Resources.Measurement_Speed_Pace_Format, multiplier, Length.LabelAbbr(distanceUnits), minute, slash);

                default:
                    return "";
            }
        }
    }
}
