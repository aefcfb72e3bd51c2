/*
 * Stores a latitude and longitude pair and formats positions as text. The constructor keeps
 * latitude within ±85 degrees and shifts longitude by one full turn when it reaches ±180. The
 * static ToString reads flags and a precision from a short format string. It then formats each
 * coordinate through AbsoluteDegreeToString, either as decimal degrees or as degrees, minutes and
 * seconds, and adds a sign or a compass letter.
 */
using System;
using DravoVanSoftware.Common.Data.GPS;

namespace DravoVanSoftware.Common.Data.GPS
{
    public class GPSLocation : IGPSLocation
    {
        #region Private Members
        private float latitudeDegrees;
        private float longitudeDegrees;
        #endregion

        #region Public Enums
        public enum Units
        {
            Decimal3,
            Decimal4,
            Minutes,
            MinutesSeconds,
        }
        #endregion

        #region Constructors
        public GPSLocation(float latitudeDegrees, float longitudeDegrees)
        {
            this.latitudeDegrees = latitudeDegrees;
            this.longitudeDegrees = longitudeDegrees;

            // Latitude is clamped, not wrapped: 90 becomes 85 and -100 becomes -85.
            this.latitudeDegrees = Math.Min(85, this.latitudeDegrees);
            this.latitudeDegrees = Math.Max(-85, this.latitudeDegrees);
            // Longitude is shifted by 360 at most once in each direction, so 190 becomes -170;
            // both 180 and -180 end up as 180 after the two checks.
            if (this.longitudeDegrees >= 180)
            {
                this.longitudeDegrees -= 360;
            }
            if (this.longitudeDegrees <= -180)
            {
                this.longitudeDegrees += 360;
            }
        }
        #endregion

        #region Object Overrides
        public override string ToString()
        {
            return "[lat:" + latitudeDegrees + ", lon:" + longitudeDegrees + "]";
        }
        #endregion

        #region Public Properties
        public float LatitudeDegrees
        {
            get { return latitudeDegrees; }
        }

        public float LongitudeDegrees
        {
            get { return longitudeDegrees; }
        }
        #endregion

        #region Static methods
        public static string ToString(IGPSLocation location, string format)
        {
            // The flags can appear anywhere in the string: '+' replaces the N/S/E/W letter with a
            // leading minus sign, and 'm' switches to degrees, minutes and seconds.
            bool skipSuffix = format.Contains("+");
            bool minutes = format.Contains("m");

            // Format takes the format "*+m2" - contains + if skip suffix, m if force minutes, 
            // 0-8 precision at end
            int precision = 4;
            // Precision is everything from the first digit or '-' to the end of the string, so
            // "m2" gives 2 and "+m-1" gives -1; if that text does not parse as an integer, the
            // default of 4 stays.
            int pos = format.IndexOfAny(new char[] { '-', '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' });
            if (pos >= 0)
            {
                string digits = format.Substring(pos);
                try
                {
                    precision = int.Parse(digits);
                }
                catch (Exception) { }
            }

            // Construct the value:
            string value = "";
            // AbsoluteDegreeToString drops the sign, so it is added back here when no suffix is
            // shown.
            if (skipSuffix && location.LatitudeDegrees < 0)
            {
                value += "-";
            }
            value += AbsoluteDegreeToString(location.LatitudeDegrees, minutes, precision);
            if (!skipSuffix)
            {
                // Zero is not greater than zero, so a latitude of 0 is labelled S and a longitude
                // of 0 is labelled W.
                value += location.LatitudeDegrees > 0 ? " N" : " S";
            }
            value += ", ";

            if (skipSuffix && location.LongitudeDegrees < 0)
            {
                value += "-";
            }
            value += AbsoluteDegreeToString(location.LongitudeDegrees, minutes, precision);
            if (!skipSuffix)
            {
                value += location.LongitudeDegrees > 0 ? " E" : " W";
            }

            return value;
        }

        public static string AbsoluteDegreeToString(float degrees, bool bMinutes, int precision)
        {
            degrees = Math.Abs(degrees);
            long d, m;
            float s1;
            double s, s2;
            if (bMinutes)
            {
                // In minutes mode precision runs from -2 to 8: -2 shows only rounded degrees, -1
                // adds rounded minutes, 0 adds whole seconds, and larger values add that many
                // decimals to the seconds.
                precision = Math.Max(-2, Math.Min(precision, 8));

                // Degrees and minutes are truncated so that the remainder carries into the next
                // unit; 12.5 gives d = 12, m = 30 and 0 seconds, and prints at precision 0 as 12°
                // 30' 00''.
                d = (long)degrees;
                if (precision == -2) d = (long)Math.Round(degrees);
                s = degrees - d;
                m = (long)(s * 60);
                if (precision == -1) m = (long)Math.Round(s * 60);
                s = degrees - d - (m / 60.000000000000000d);

                s2 = s * 60 * 60;
                s1 = (float)(s2);
                if (precision == 0) s1 = (long)Math.Round(s * 60 * 60);

                // A seconds value that rounds up to 60 is shown as 00 and carried into the
                // minutes.
                if (s1 == 60)
                {
                    s1 = 0;
                    m++;
                }
                string ret = string.Format("{0}°", d.ToString("0"));
                if (precision >= -1)
                {
                    ret += string.Format(" {0}'", m.ToString("00"));
                    if (precision >= 0)
                    {
                        string ss = "00";
                        if (precision > 0) ss += "."+new string('0', precision);
                        ret += string.Format(" {0}''", s1.ToString(ss));
                    }
                }
                return ret;
            }
            else
            {
                // Decimal mode allows 0 to 8 places, so 12.34567 at precision 3 gives "12.346" in
                // the current culture's number format.
                precision = Math.Max(0, Math.Min(precision, 8));

                if (precision == 0) return degrees.ToString("0");
                string numberstring = new String('0', precision);
                return degrees.ToString("0." + numberstring);
            }
        }

        #endregion
        #region IGPSLocation interface implementation
        public string ToString(string format)
        {
            return ToString(this, format);
        }
        #endregion
    }
}
