/*
 * Holds a length value with its unit and converts any unit to any other by scaling to meters and
 * then out of meters, with direct integer shortcuts from larger to smaller imperial units.
 * Formatting turns a format string with an optional unit-label suffix into a number plus a
 * localized label looked up by a key built from the enum name. Parsing reads a leading number and
 * an optional unit word, returns meters, and updates the caller's running default unit. LargeUnits
 * and DefaultDecimalPrecision choose a display unit and a digit count.
 */
using System;
using System.Collections.Generic;
using System.Text;
using DravoVanSoftware.Common.Properties;

namespace DravoVanSoftware.Common.Data.Measurement
{
    public class Length
    {
        public enum Units
        {
            Centimeter,
            Meter,
            Kilometer,
            Inch,
            Foot,
            Yard,
            Mile,
            NauticalMile
        }
        /// <summary>
        /// Each *_Meter factor is multiplied to reach meters in the first step of Convert and
        /// divided to leave meters in the second.
        /// </summary>
        const double Convert_Centimeter_Meter  = 0.01;              // 100cm per meter
        const double Convert_Inch_Meter        = 0.0254000000001016;// 2.54cm per inch
        const double Convert_Foot_Meter        = 0.3048000000012192;// 12in per foot (* Convert_Inch_Meter)
        const double Convert_Yard_Meter        = 0.9144000000036575;// 3ft per yard (*Convert_Foot_Meter)
        const double Convert_Mile_Meter        = 1609.344;          // 5280ft per mile (*Convert_Foot_Meter)
        const double Convert_NauticalMile_Meter= 1852.0;            // Nautical miles, not standard miles, but instead based on how long a minute of the globe is.
        const double Convert_Foot_Inch         = 12;                // 12in per foot
        const double Convert_Yard_Foot         = 3;                 // 3ft per yard
        const double Convert_Mile_Foot         = 5280;              // 5280ft per mile
        const double Convert_Meter_Centimeter  = 100;               // 100cm per meter
        const double Convert_Kilometer_Meter   = 1000;              // 1000m per km
        const double Convert_Meter_Foot        = 3.280839895;       // Original converter uses this so keeping for compatability

        const double Convert_Mile_Kilometer    = 1.609344;          // Original converter uses this so keeping for compatability
        
        private double value;
        private Units  units;

        public Length(double value, Units units)
        {
            this.value = value;
            this.units = units;
        }

        public double Value
        {   get { return value; }
        }
        
        public Units ValueUnits
        {   get { return units; }
        }

        public override string ToString()
        {   return ToString("");
        }
        public string ToString(string format)
        {   return ToString(value, units, format);
        }

        /// <summary>
        /// Groups units by system: any metric unit maps to Kilometer, any imperial unit to Mile,
        /// and NauticalMile to itself, so Yard gives Mile.
        /// </summary>
        public static Units LargeUnits(Units units)
        {   switch(units) {
            case Units.Centimeter:
            case Units.Meter:
            case Units.Kilometer:
                return Units.Kilometer;
            case Units.Inch:
            case Units.Foot:
            case Units.Yard:
            case Units.Mile:
                return Units.Mile; 
            case Units.NauticalMile:
                return Units.NauticalMile;
            default:
                return units;
            }
        }

        /// <summary>
        /// Meter needs no case in either switch, since it passes through unchanged as the
        /// intermediate unit. For example, 2 miles to yards returns early as 2 * (5280 / 3) = 3520,
        /// while 1 kilometer to miles becomes 1000 meters and then 1000 / 1609.344, about 0.6214.
        /// </summary>
        public static double Convert(double value, Units from, Units to)
        {
            if (from==to) return value;
            switch(from) {                    
            case Units.Centimeter: value *= Convert_Centimeter_Meter; break;
            case Units.Kilometer:  value *= Convert_Kilometer_Meter; break;
            case Units.Inch:       value *= Convert_Inch_Meter; break;
            // These early returns use exact integer ratios between imperial units, so the round
            // trip through meters with its long factors is skipped.
            case Units.Foot:       if (to==Units.Inch) return value * Convert_Foot_Inch;
                                   value *= Convert_Foot_Meter; break;
            case Units.Yard:       if (to==Units.Inch) return value * Convert_Yard_Foot * Convert_Foot_Inch;
                                   if (to==Units.Foot) return value * Convert_Yard_Foot;
                                   value *= Convert_Yard_Meter; break;
            case Units.Mile:       if (to==Units.Inch) return value * Convert_Mile_Foot * Convert_Foot_Inch;
                                   if (to==Units.Foot) return value * Convert_Mile_Foot;          
                                   if (to==Units.Yard) return value * (Convert_Mile_Foot / Convert_Yard_Foot);
                                   value *= Convert_Mile_Meter; break;
            case Units.NauticalMile: value *= Convert_NauticalMile_Meter; break;
            }
            // Result is in meters now
            switch(to) {            
            case Units.Centimeter: return value / Convert_Centimeter_Meter;
            case Units.Kilometer:  return value / Convert_Kilometer_Meter;
            case Units.Inch:       return value / Convert_Inch_Meter; 
            case Units.Foot:       return value / Convert_Foot_Meter;
            case Units.Yard:       return value / Convert_Yard_Meter;
            case Units.Mile:       return value / Convert_Mile_Meter;
            case Units.NauticalMile:return value / Convert_NauticalMile_Meter;
            default:              return value;
            }  
        }
 
        public static string ToString(double value, Units from)
        {   return ToString(value, from, "");
        }

        /// <summary>
        /// A format ending in U adds the full unit label and one ending in u adds the abbreviation;
        /// the suffix is stripped before numeric formatting. With nothing left, the format becomes
        /// N plus the default precision, so ToString(1.5, Mile, "u") formats with N2 as 1.50 and
        /// then appends the mile abbreviation.
        /// </summary>
        public static string ToString(double value, Units from, string format)
        {
            // A null format sets neither flag and then falls through to the default precision.
            bool singleUnit = (format != null && format.EndsWith("U"));
            bool abbv = (format != null && format.EndsWith("u"));
            if (singleUnit || abbv) 
                format = format.Remove(format.Length-1, 1);
            if (format==null || format.Length==0) 
                format = "N" + DefaultDecimalPrecision(from);
            string s = value.ToString(format);
            if (singleUnit) {
                // The singular label is chosen only when the unformatted value is exactly 1.0,
                // whatever the rounded text shows.
                if (value==1.0)
                    s = s + " " + Label(from);
                else
                    s = s + " " + LabelPlural(from);
            } else if (abbv) {
                s = s + " " + LabelAbbr(from);
            }
            return s;
        }
        
        /// <summary>
        /// Returns 0 for blank text or text with no digit, comma or period. Any exception,
        /// including one from a null text or an unparsable number, is caught and gives NaN. The
        /// default unit is updated only when a unit suffix follows the number.
        /// </summary>
        public static double ParseDistanceMeters(string text, ref Units defaultUnits)
        {
            try {
                text = text.Trim();
                if (text.Length==0) return 0;

                // Number is the whole leading number
                int split = text.TrimEnd('.').LastIndexOfAny("0123456789,.".ToCharArray());
                if (split==-1)
                    return 0;
                // Text that ends in a number carries no unit, so the whole text is parsed in the
                // default unit and that default is left as it is.
                if (split==text.Length-1) {
                    // If no units, use the default
                    double number = double.Parse(text);
                    return Convert(number, defaultUnits, Units.Meter);                    
                }

                // Use discovered units - if valid, and use these for new running default
                Units units = defaultUnits;
                string numberText = text.Substring(0, split+1);
                if (numberText.Length>0) {
                    double number = double.Parse(numberText);
                    string unitString = text.Substring(split+1).Trim(" .".ToCharArray()).ToLower();
                    // An unrecognized suffix leaves units at the default, so the number is read in
                    // the default unit and the default stays the same.
                    if (unitString=="m" || unitString=="meter" || unitString=="meters") 
                        units = Units.Meter;
                    else if (unitString=="k" || unitString=="km" || unitString=="kilo" || unitString=="kilometer" || 
                        unitString=="kms" || unitString=="kilos" || unitString=="kilometers") 
                        units = Units.Kilometer;
                    else if (unitString=="ft" || unitString=="feet") 
                        units = Units.Foot;
                    else if (unitString=="y" || unitString=="yd" || unitString=="yds" || unitString=="yards") 
                        units = Units.Yard;
                    else if (unitString=="mi" || unitString=="mile" || unitString=="miles") 
                        units = Units.Mile;
                    else if (unitString=="nm" || unitString=="nautical mile" || unitString=="nautical miles") 
                        units = Units.NauticalMile;
                    // The ref parameter is reassigned so that later calls without a suffix reuse
                    // this unit.
                    defaultUnits = units;
                    return Convert(number, units, Units.Meter);                    
                }
            } catch {}   
            return double.NaN;   
        }

        /// <summary>
        /// Mile, Kilometer and NauticalMile get 2 decimals, Meter gets 1, and every other unit gets
        /// 0.
        /// </summary>
        public static int DefaultDecimalPrecision(Units units)
        {   if (units==Units.Mile || units==Units.Kilometer || units==Units.NauticalMile) 
                return 2;
            else if (units==Units.Meter)
                return 1;
            return 0;
        }

        /// <summary>
        /// The key is built from the enum name, so Units.Foot looks up Measurement_Length_Foot, and
        /// the other label methods add _Plural, _Abbr or _Caps; ResourceManager.GetString returns
        /// null when no resource matches the key.
        /// </summary>
        public static string Label(Units units)
        {
            return Resources.ResourceManager.GetString("Measurement_Length_" + units);
        }
        public static string LabelPlural(Units units)
        {
            return Resources.ResourceManager.GetString("Measurement_Length_" + units + "_Plural");
        }
        public static string LabelAbbr(Units units)
        {
            return Resources.ResourceManager.GetString("Measurement_Length_" + units + "_Abbr");
        }
        public static string LabelCap(Units units)
        {
            return Resources.ResourceManager.GetString("Measurement_Length_" + units + "_Caps");
        }
    }

}
