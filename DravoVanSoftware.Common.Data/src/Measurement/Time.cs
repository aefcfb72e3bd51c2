/*
 * Time helpers for display and input: they sort a clock time into a part of the day, format a
 * TimeSpan to a pattern such as "0:00.0", parse typed durations and fetch localized labels. The
 * formatter takes field widths and decimal places from the pattern. It then builds the text from
 * the smallest unit up and forces the leading units to appear once the duration is large enough.
 * The two parsers accept either colon-separated values or a number with an optional unit word, and
 * they treat a bare number as minutes. Labels are resource lookups keyed by enum member names.
 */
using System;
using System.Text;
using DravoVanSoftware.Common.Data.Measurement;

namespace DravoVanSoftware.Common.Data.Measurement
{
    public class Time
    {
        #region Public Enumerations
        public enum TimeRange
        {
            Second,
            Minute,
            Hour,
            Day,
            Week,
            Month,
            Year
        }

        #endregion

        public enum TimeOfDay
        {
            Morning,
            Midday,
            Afternoon,
            Evening,
            Night,
            Unspecified,
        }

        #region Time
        public static TimeOfDay FromDateTime(DateTime date)
        {
            // The checks run from latest to earliest, so each test only needs a lower bound: 21:00
            // to 03:59 is Night, 17:30 to 20:59 Evening, 14:00 to 17:29 Afternoon, 11:00 to 13:59
            // Midday and 04:00 to 10:59 Morning; 17:15 falls through to Afternoon.
            if (date.Hour >= 21)
            {
                return TimeOfDay.Night;
            }
            if (date.Hour > 17 || (date.Hour == 17 && date.Minute >= 30))
            {
                return TimeOfDay.Evening;
            }
            if (date.Hour >= 14)
            {
                return TimeOfDay.Afternoon;
            }
            if (date.Hour >= 11)
            {
                return TimeOfDay.Midday;
            }
            if (date.Hour >= 4)
            {
                return TimeOfDay.Morning;
            }
            return TimeOfDay.Night;
        }

        public static string ToString(TimeSpan time)
        {
            return ToString(time, "");
        }

        // ##:##.#
        public static string ToString(TimeSpan time, string format)
        {
            if (format == null || format.Length == 0)
            {
                // An empty pattern means minutes and two-digit seconds, so 45 s prints as "0:45".
                format = "0:00";
            }
            int h = 0;
            int m = 0;
            int s = 0;
            int ms = 0;
            int decimalPos = format.LastIndexOf('.');
            if (decimalPos != -1)
            {
                // The number of characters after the last '.' sets the fraction length; only
                // lengths 1 to 3 produce digits below.
                ms = Math.Max(0, format.Length - decimalPos - 1);
                format = format.Substring(0, decimalPos);
                // Rounded here so that 5.96 s shown to tenths carries into the seconds: "0:06.0".
                double unit = Math.Pow(10, 3 - Math.Min(3, ms));
                time = TimeSpan.FromMilliseconds(Math.Round(time.TotalMilliseconds / unit) * unit);
            }
            // The parts before the fraction set the minimum widths: seconds and minutes are capped
            // at two digits, while the hours width is taken as written.
            string[] hmsParts = format.Split(new char[] { ':' });
            switch (hmsParts.Length)
            {
                case 1:
                    h = 0;
                    m = 0;
                    s = Math.Min(2, hmsParts[0].Length);
                    break;
                case 2:
                    h = 0;
                    m = Math.Min(2, hmsParts[0].Length);
                    s = Math.Min(2, hmsParts[1].Length);
                    break;
                case 3:
                    h = hmsParts[0].Length;
                    m = Math.Min(2, hmsParts[1].Length);
                    s = Math.Min(2, hmsParts[2].Length);
                    break;
                default:
                    break;
            }
            string timePart = "";
            
            if (ms != 0)
            {
                // The separator comes from the current culture's currency settings.
                timePart += System.Globalization.NumberFormatInfo.CurrentInfo.CurrencyDecimalSeparator;
                switch (ms)
                {
                    case 1:
                        // After the rounding above, Milliseconds holds a whole number of tenths or
                        // hundredths, so these divisions only pick out those digits.
                        timePart += Math.Round(time.Milliseconds / 100.0).ToString("0");
                        break;
                    case 2:
                        timePart += Math.Round(time.Milliseconds / 10.0).ToString("00");
                        break;
                    case 3:
                        timePart += time.Milliseconds.ToString("000");
                        break;
                }
            }
            // Once a larger unit is shown, the next smaller one is padded to two digits, so 1 h 2
            // min 5 s prints as "1:02:05" and not "1:2:5".
            if (time.TotalHours >= 1 || h > 0)
            {
                m = 2;
            }
            if (time.TotalMinutes >= 1 || m > 0)
            {
                s = 2;
            }
            if (time.TotalSeconds >= 1 || s > 0)
            {
                // The text is built outward from the seconds, with each unit put in front of what
                // is already there; a unit appears when the duration reaches it or when the
                // pattern gave it a width.
                timePart = time.Seconds.ToString(new string('0', s)) + timePart;
            }
            if (time.TotalMinutes >= 1 || m > 0)
            {
                timePart = time.Minutes.ToString(new string('0', m)) + ":" + timePart;
            }
            if (time.TotalHours >= 1 || h > 0)
            {
                // Hours use the floored total, so days fold into hours: 26 h prints as "26:00:00".
                timePart = Math.Floor(time.TotalHours).ToString(new string('0', h)) + ":" + timePart;
            }

            return timePart;
        }

        public static string ToString(TimeOfDay timeOfDay)
        {
            // The key is Measurement_Time_TimeOfDay_ plus the member name, so Unspecified needs
            // its own resource as well.
            return DravoVanSoftware.Common.Properties.Resources.ResourceManager.GetString("Measurement_Time_TimeOfDay_" + timeOfDay.ToString());
        }

        // formats include h, m, s
        public static TimeSpan ParseTimeSpan(string text, bool allowPositiveOnly)
        {
            // Whitespace-only text means zero; null text throws on Trim.
            if (text.Trim().Length == 0) return TimeSpan.Zero;

            if (allowPositiveOnly)
            {
                // Removing every '-' turns "-5" into 5 minutes instead of a negative span.
                text = text.Replace("-", "");
            }

            if (text.IndexOf(':') >= 0)
            {
                // Any parse failure inside this block is swallowed and the method returns zero.
                try
                {
                    // HH:MM:SS.sss
                    string[] splits = text.Split(new char[] { ':' });
                    // Text that holds a colon splits into at least two parts, so the two-part and
                    // three-part branches do the work; four or more parts fall through to zero.
                    if (splits.GetLength(0) == 1)
                    {
                        // M
                        int m = 0;
                        if (splits[0].Length > 0)
                        {
                            m = int.Parse(splits[0]);
                        }
                        return new TimeSpan(0, m, 0);
                    }
                    else if (splits.GetLength(0) == 2)
                    {
                        // M:SS.sss
                        int m = 0;
                        int s = 0;
                        int ms = 0;
                        if (splits[0].Length > 0)
                        {
                            m = int.Parse(splits[0]);
                        }
                        if (splits[1].Length > 0)
                        {
                            // Seconds may carry a fraction, which is truncated to whole
                            // milliseconds: "3:25.5" gives 3 min 25 s 500 ms.
                            double secs = Double.Parse(splits[1]);
                            s = (int)secs;
                            ms = (int)((secs - s) * 1000);
                        }
                        return new TimeSpan(0, 0, m, s, ms);
                    }
                    else if (splits.GetLength(0) == 3)
                    {
                        // H:MM:SS.sss
                        int h = 0;
                        int m = 0;
                        int s = 0;
                        int ms = 0;
                        if (splits[0].Length > 0)
                        {
                            h = int.Parse(splits[0]);
                        }
                        if (splits[1].Length > 0)
                        {
                            m = int.Parse(splits[1]);
                        }
                        if (splits[2].Length > 0)
                        {
                            double secs = Double.Parse(splits[2]);
                            s = (int)secs;
                            ms = (int)((secs - s) * 1000);
                        }
                        // For example, "1:05:30" gives 1 h 5 min 30 s.
                        return new TimeSpan(0, h, m, s, ms);
                    }
                }
                catch { }
            }
            else
            {
                // The number ends at the last digit, and anything after it is taken as the unit
                // word.
                int index = text.LastIndexOfAny("0123456789".ToCharArray());
                if (index == -1) return TimeSpan.Zero;

                // No colons - units will be specified
                long multiplier = TimeSpan.TicksPerSecond;
                if (index == (text.Length - 1))
                {
                    // No units specified - assume minutes
                    multiplier *= 60;
                }
                else
                {
                    // Spaces and dots are trimmed and case is ignored, so "Hrs." counts as hours;
                    // a suffix that matches neither list, such as "s" or "sec", leaves the
                    // multiplier at seconds.
                    string suffix = text.Substring(index+1).Trim(" .".ToCharArray()).ToLower();
                    if (suffix == "m" || suffix == "min" || suffix == "mins")
                    {
                        multiplier *= 60;
                    }
                    else if (suffix == "h" || suffix == "hr" || suffix == "hour" || suffix == "hs" || suffix == "hrs" || suffix == "hours")
                    {
                        multiplier *= 60*60;
                    }
                }
                // For example, "1.5 h" has its last digit at index 2, so 1.5 × 3600 s gives 90
                // minutes. This parse is outside any try, so text such as "abc5" throws
                // FormatException instead of returning zero.
                return new TimeSpan((long)(Double.Parse(text.Substring(0, index + 1)) * multiplier));
            }

            return TimeSpan.Zero;
        }

        // assumes minutes if no units specified, and 
        // assumes "M:SS" if : exists.
        public static TimeSpan ParseTimeSpanMinutes(string text)
        {
            // Minus signs are always stripped here, while ParseTimeSpan strips them only on
            // request.
            text = text.Replace("-", "");
            if (text.IndexOf(':') >= 0)
            {
                // Only M:SS with whole seconds is accepted: "3:25.5" fails int.Parse, the error is
                // swallowed and zero is returned, and the same happens for H:MM:SS.
                try
                {
                    // Support M:SS
                    string[] splits = text.Split(new char[] { ':' });
                    if (splits.GetLength(0) == 1)
                    {
                        // M
                        int m = 0;
                        if (splits[0].Length > 0)
                        {
                            m = int.Parse(splits[0]);
                        }
                        return new TimeSpan(0, m, 0);
                    }
                    else if (splits.GetLength(0) == 2)
                    {
                        // M:SS
                        int m = 0;
                        int s = 0;
                        if (splits[0].Length > 0)
                        {
                            m = int.Parse(splits[0]);
                        }
                        if (splits[1].Length > 0)
                        {
                            s = int.Parse(splits[1]);
                        }
                        return new TimeSpan(0, m, s);
                    }
                }
                catch { }
            } 
            else
            {
                // Without a colon, the text is parsed just as in ParseTimeSpan: a bare number
                // means minutes, and the same unit suffixes apply.
                int index = text.LastIndexOfAny("0123456789".ToCharArray());
                if (index == -1) return TimeSpan.Zero;

                // No colons - units will be specified
                long multiplier = TimeSpan.TicksPerSecond;
                if (index == (text.Length - 1))
                {
                    // No units specified - assume minutes
                    multiplier *= 60;
                }
                else
                {
                    string suffix = text.Substring(index + 1).Trim(" .".ToCharArray()).ToLower();
                    if (suffix == "m" || suffix == "min" || suffix == "mins")
                    {
                        multiplier *= 60;
                    }
                    else if (suffix == "h" || suffix == "hr" || suffix == "hour" || suffix == "hs" || suffix == "hrs" || suffix == "hours")
                    {
                        multiplier *= 60 * 60;
                    }
                }
                // As in ParseTimeSpan, this parse is outside any try, so a prefix that is not a
                // number throws FormatException.
                return new TimeSpan((long)(Double.Parse(text.Substring(0, index + 1)) * multiplier));
            }

            return TimeSpan.Zero;
        }


        #endregion

        #region Label/Abbr
        /// <summary>
        /// Looks up "Measurement_Time_" plus the member name, so Hour gives Measurement_Time_Hour;
        /// LabelPlural and LabelAbbr add _Plural and _Abbr to the same key.
        /// </summary>
        public static string Label(TimeRange timeRange)
        {
            return DravoVanSoftware.Common.Properties.Resources.ResourceManager.GetString("Measurement_Time_" + timeRange.ToString());
        }

        public static string LabelPlural(TimeRange timeRange)
        {
            return DravoVanSoftware.Common.Properties.Resources.ResourceManager.GetString("Measurement_Time_" + timeRange.ToString() + "_Plural");
        }

        public static string LabelAbbr(TimeRange units)
        {
            return DravoVanSoftware.Common.Properties.Resources.ResourceManager.GetString("Measurement_Time_" + units.ToString() + "_Abbr");
        }
        #endregion
    }

 
}
