/*
 * Converts values received from script into GPS locations and doubles, parsing text with
 * XmlConvert so the decimal separator is always a point whatever the culture.
 */
#region Using directives
using System;
using System.Reflection;
using System.Xml;
using DravoVanSoftware.Common.Data.GPS;
#endregion

namespace DravoVanSoftware.SportTracks.Mapping.Google
{
    internal class ScriptConvert
    {
        public static IGPSLocation ToGpsLocation(string glatlng, char separator)
        {
            // Example: "51.5,4.2" with ',' gives latitude 51.5 and longitude 4.2 as floats; fewer
            // than two parts give (0,0), and any parts after the second are ignored.
            string[] points = glatlng.Split(separator);
            if (points.Length < 2) return new GPSLocation(0, 0);

            return new GPSLocation((float)XmlConvert.ToDouble(points[0]), (float)XmlConvert.ToDouble(points[1]));
        }

        public static double ToDouble(object val)
        {
            // Boxed doubles and ints are unboxed directly; anything else goes through ToString and
            // XmlConvert, which throws on non-numeric text.
            if (val is double)
                return (double)val;
            else if (val is int)
                return (int)val;
            else
                return XmlConvert.ToDouble(val.ToString());
        }

        private static object InvokeGetMethod(object obj, string methodName)
        {
            return obj.GetType().InvokeMember(methodName, BindingFlags.InvokeMethod, null, obj, null);
        }
    }
}
