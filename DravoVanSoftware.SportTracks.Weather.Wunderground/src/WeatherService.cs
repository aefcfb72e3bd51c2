/*
 * Fetches a forecast web page and scrapes daily forecasts out of its HTML. FetchForecast downloads
 * the page with QueryServer, then ProcessHtml cuts out the forecast section, splits it into day
 * blocks with FindForecastDay and reads a weekday name, high and low temperatures and a conditions
 * string from each. Weekday names are turned into real dates relative to today, temperatures are
 * held in Fahrenheit while parsing and returned in Celsius, and the conditions text is mapped to a
 * weather type by ParseConditionsText, which also strips the words it recognised. Network errors
 * reach the caller; missing markup just yields fewer days.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections.Generic;

using DravoVanSoftware.Common.Data.Fitness;
using DravoVanSoftware.Common.Data.GPS;
using DravoVanSoftware.Common.Data.Measurement;

using DravoVanSoftware.SportTracks.Weather.Wunderground.Database;

namespace DravoVanSoftware.SportTracks.Weather.Wunderground
{
   internal class WeatherService
    {
        /// <summary>
        /// Read once from the service settings and sent as the Referer header of each request.
        /// </summary>
        private static string ServiceUrl = ServiceSettings.ServiceUrl;

        /// <summary>
        /// Literal markup fragments that delimit the parts of the page; matching is exact text
        /// search, so any change in the page's markup makes the matching step find nothing.
        /// </summary>
        private class htmlTags
        {
            public static string Start_5Day = "id=\"fct_days\"";
            public static string End_5Day = "id=\"fct_details\"";

            public static string Start_ForecastDay = "<div id=\"fct_day_";

            public static string Start_DayOfWeek = "<div class=\"fctDayDate\">";
            public static string End_DayOfWeek = ","; // we only want the name, not the date "day of the month"

            public static string Start_HiLowTemp = "<div class=\"fctHiLow\">";
            public static string End_HiLowTemp = "</div>";

            public static string Start_Conditions = "<div class=\"fctDayConditions\">";
            public static string End_Conditions = "</div>";
         }

        /// <summary>
        /// Returns an empty dictionary when the page lacks the forecast markers; download failures
        /// propagate as exceptions.
        /// </summary>
        public static IDictionary<DateTime, DayForecastInfo> FetchForecast(string url)
        {
            string html = QueryServer(url);
            return ProcessHtml(html);
        }

        /// <summary>
        /// Downloads the whole response body as text; the response stream is closed in the finally
        /// block whether or not reading succeeds.
        /// </summary>
        private static string QueryServer(string url)
        {
            Stream stream = null;

            try
            {
               // Requests time out after 30 seconds.
               HttpWebRequest webRequest = ConnectionUtils.CreateHttpWebRequest(url, 30); //  30 second timeout
               webRequest.Referer = ServiceUrl;

               stream = webRequest.GetResponse().GetResponseStream();

               // Create temp stream as we need to be able to seek the
               // stream and the GetResponseStream stream does not
               // support this
               MemoryStream memoryStream = new MemoryStream();

               // Copies the response in 256-byte chunks until Read returns 0, which marks the end
               // of the stream.
               byte[] buf = new byte[256];
               int bytesRead = stream.Read(buf, 0, buf.Length);
               while (bytesRead > 0)
               {
                  memoryStream.Write(buf, 0, bytesRead);
                  bytesRead = stream.Read(buf, 0, buf.Length);
               }
               memoryStream.Position = 0;

               // The reader uses its default encoding detection on the buffered bytes.
               StreamReader reader = new StreamReader(memoryStream);
		         return reader.ReadToEnd();
            }
            catch (Exception ex)
            {
               // Exceptions are passed on to the caller of FetchForecast rather than handled here.
               throw ex;
            }
            finally
            {
               if (stream != null)
                  stream.Close();
            }
        }

       /// <summary>
       /// Walks the forecast section once, filling four parallel lists with one entry per
       /// recognised day, then converts them into DayForecastInfo values keyed by date.
       /// </summary>
       private static IDictionary<DateTime, DayForecastInfo> ProcessHtml(string html)
       {
           IDictionary<DateTime, DayForecastInfo> results =
               new Dictionary<DateTime, DayForecastInfo>();

           // find forecast section

           int forecastStartIdx = html.IndexOf(htmlTags.Start_5Day);
           // Without both markers there is no forecast section to parse, so the result is empty.
           if (forecastStartIdx == -1)
               return results;

           int forecastEndIdx = html.IndexOf(htmlTags.End_5Day, forecastStartIdx);
           if (forecastEndIdx == -1)
               return results;

           // create dictionary from textual day name to actual day

            IDictionary<String, DateTime> dayOfWeekMap = new Dictionary<String, DateTime>();
            // Maps each English weekday name to one of seven consecutive days starting yesterday;
            // for example, if today is Wednesday, "Tuesday" means yesterday and "Monday" means
            // five days from now.
            DateTime date = DateTime.Today.AddDays(-1);
            for (int i = 1; i <= 7; i++, date = date.AddDays(1))
            {
                switch (date.DayOfWeek)
                {
                    case DayOfWeek.Sunday:
                        dayOfWeekMap.Add("Sunday", date);
                        break;
                    case DayOfWeek.Monday:
                        dayOfWeekMap.Add("Monday", date);
                        break;
                    case DayOfWeek.Tuesday:
                        dayOfWeekMap.Add("Tuesday", date);
                        break;
                    case DayOfWeek.Wednesday:
                        dayOfWeekMap.Add("Wednesday", date);
                        break;
                    case DayOfWeek.Thursday:
                        dayOfWeekMap.Add("Thursday", date);
                        break;
                    case DayOfWeek.Friday:
                        dayOfWeekMap.Add("Friday", date);
                        break;
                    case DayOfWeek.Saturday:
                        dayOfWeekMap.Add("Saturday", date);
                        break;
                }
            }

           // loop through results

            IList<DateTime> dateList = new List<DateTime>();
            // The four lists stay the same length: a day is appended to all of them at once with
            // NaN and empty placeholders, and later steps overwrite the last slot.
            IList<float> lowList = new List<float>();
            IList<float> highList = new List<float>();
            IList<string> conditionsList = new List<string>();

            // Only the text between the start and end markers is searched, so positions below are
            // relative to this substring.
            string forecasts = html.Substring(forecastStartIdx, forecastEndIdx - forecastStartIdx);

            int currentPos = 0;
            int forecastCount = 0;
            // Each call moves currentPos just past the next day marker; a block runs from there to
            // the next marker or the end of the section.
            bool findResult = FindForecastDay(forecasts, ref currentPos);
            while (findResult)
            {
                int nextDayPos = forecasts.IndexOf(htmlTags.Start_ForecastDay, currentPos);
                string forecastDay = (nextDayPos == -1) ? forecasts.Substring(currentPos) : forecasts.Substring(currentPos, nextDayPos - currentPos);

                // find date
               int dayStartIdx = forecastDay.IndexOf(htmlTags.Start_DayOfWeek);
               if (dayStartIdx != -1)
               {
                  dayStartIdx += htmlTags.Start_DayOfWeek.Length;
                  // The name ends at the first comma after the opening div, so "Monday, 5" yields
                  // "Monday".
                  int dayEndIdx = forecastDay.IndexOf(htmlTags.End_DayOfWeek, dayStartIdx + 1);
                  if (dayEndIdx != -1)
                  {
                     string dayOfWeek = forecastDay.Substring(dayStartIdx, dayEndIdx - dayStartIdx);
                     // A name not in the map, including a different case or language, skips the
                     // whole block, so no placeholders are added for it.
                     if (dayOfWeekMap.ContainsKey(dayOfWeek))
                     {
                        dateList.Add(dayOfWeekMap[dayOfWeek]);
                        lowList.Add(float.NaN);
                        highList.Add(float.NaN);
                        conditionsList.Add("");

                        // find temperature
                        int hiLowTempStartIdx = forecastDay.IndexOf(htmlTags.Start_HiLowTemp);
                        // Temperatures and then conditions are only looked for when this div and
                        // its closing tag are both found.
                        if (hiLowTempStartIdx != -1)
                        {
                           hiLowTempStartIdx += htmlTags.Start_HiLowTemp.Length;
                           int hiLowTempEndIdx = forecastDay.IndexOf(htmlTags.End_HiLowTemp, hiLowTempStartIdx + 1);
                           if (hiLowTempEndIdx != -1)
                           {
                              string hiLowTemp = forecastDay.Substring(hiLowTempStartIdx, hiLowTempEndIdx - hiLowTempStartIdx);

                              // Group 1 is the high, group 3 the low, group 7 the unit letter;
                              // "<span>20</span> | 12 &deg;C" gives 20, 12 and "C".
                              string Pattern = "<span.*>([-]?\\d*[.]?\\d?)</span>( \\| )?([-]?\\d*)?( )?(&deg;)?( )?([FCfc])?";
                              // Groups that do not take part in the match give an empty value,
                              // which TryParse rejects, so that temperature stays NaN.
                              Match result = Regex.Match(hiLowTemp, Pattern);
                              if (result.Success)
                              {
                                    // Writes every captured group to the trace output.
                                    for (int i = 0; i < result.Groups.Count; i++)
                                       Trace.Write("G#" + i + "= " + result.Groups [i].Value);

                                 // The pattern has seven groups, so Groups.Count is 8 and these
                                 // count checks pass on every match.
                                 if (result.Groups.Count > 1)
                                 {
                                    double tmp;
                                    if (Double.TryParse(result.Groups[1].Value, out tmp))
                                       highList[highList.Count - 1] = (float)tmp;
                                 }
                                 if (result.Groups.Count > 3)
                                 {
                                    double tmp;
                                    if (Double.TryParse(result.Groups[3].Value, out tmp))
                                       lowList[lowList.Count - 1] = (float)tmp;
                                 }

                                 // If measurement in C, convert from C to F
                                 if (result.Groups.Count > 6)
                                     {
                                     // An absent unit gives an empty string, so those values are
                                     // kept as Fahrenheit.
                                     string uom = result.Groups [7].Value.Trim().ToLower();
                                     // Celsius values are converted to Fahrenheit here so all
                                     // stored values share one unit; for "20 | 12 &deg;C" the
                                     // lists hold 68 and about 53.6, which the final loop turns
                                     // back into 20 and 12.
                                     if (uom == "c")
                                        {
                                        if (!float.IsNaN(highList [highList.Count - 1]))
                                           highList[highList.Count - 1] = (float)Temperature.Convert((double)highList [highList.Count - 1], Temperature.Units.Celsius, Temperature.Units.Fahrenheit);

                                         if (!float.IsNaN(lowList [lowList.Count - 1]))
                                            lowList [lowList.Count - 1] = (float)Temperature.Convert((double)lowList [lowList.Count - 1], Temperature.Units.Celsius, Temperature.Units.Fahrenheit);
                                        }
                                     }
                              }

                              // find conditions
                              int conditionsStartIdx = forecastDay.IndexOf(htmlTags.Start_Conditions);
                              // The conditions text, if found, replaces the empty placeholder for
                              // this day.
                              if (conditionsStartIdx != -1)
                              {
                                 conditionsStartIdx += htmlTags.Start_Conditions.Length;
                                 int conditionsEndIdx = forecastDay.IndexOf(htmlTags.End_Conditions, conditionsStartIdx + 1);
                                 if (conditionsEndIdx != -1)
                                 {
                                    string conditions = forecastDay.Substring(conditionsStartIdx, conditionsEndIdx - conditionsStartIdx);

                                    // Removes the tabs, newlines and spaces that surround the text
                                    // inside the div.
                                    conditions = conditions.Trim(new char[] { '\t', '\n', ' ' });
                                    conditionsList[conditionsList.Count - 1] = conditions;
                                 }
                              }
                           }
                        }
                     }
                  }
               }

               // After each block the count goes up, and once it exceeds 5 the loop stops, so at
               // most six day blocks are examined.
               findResult = FindForecastDay(forecasts, ref currentPos);
               forecastCount++;
               if (forecastCount > 5)
                  findResult = false; // stop endless loop, we only want 5 days
            }

            // Converts each collected day; all four lists have the same length, so the index
            // checks always hold.
            for (int i = 0; i < dateList.Count; i++)
            {
               date = dateList[i].Date;

               float low = float.NaN;
               float high = float.NaN;
               WeatherConditions.Type conditions = WeatherConditions.Type.Unknown;
               string conditionsText = "";

               // Stored values are Fahrenheit, so they are converted to Celsius for the result;
               // NaN stays NaN.
               if (i < highList.Count && !float.IsNaN(highList[i]))
                  high = (float)Temperature.Convert((double)highList[i], Temperature.Units.Fahrenheit, Temperature.Units.Celsius);
               if (i < lowList.Count && !float.IsNaN(lowList[i]))
                  low = (float)Temperature.Convert((double)lowList[i], Temperature.Units.Fahrenheit, Temperature.Units.Celsius);
               if (i < conditionsList.Count)
               {
                  conditionsText = conditionsList[i];
                  // ParseConditionsText maps the text to a type and also shortens conditionsText
                  // to the words it did not recognise.
                  conditions = ParseConditionsText(ref conditionsText);
               }

               // A day with no temperature, no type and no text is left out of the result.
               if (!float.IsNaN(low) ||
                        !float.IsNaN(high) ||
                        conditions != WeatherConditions.Type.Unknown ||
                        conditionsText.Length > 0)
               {
                  // Add throws if two blocks map to the same date; that exception goes to the
                  // caller of FetchForecast.
                  results.Add(date, new DayForecastInfo(low, high, conditions, conditionsText));
               }
            }

            return results;
        }

       /// <summary>
       /// Returns true when the text contains "chance" in any case; only the exact-case prefixes
       /// below are removed, so the text may keep other forms.
       /// </summary>
       private static bool CheckAndStripChanceOfText(ref string conditionsText)
        {
           String searchText = conditionsText.ToLower();

           // Longer prefixes are removed first so "Chance of Heavy Rain" becomes "Rain" rather
           // than "Heavy Rain".
           if (searchText.Contains("chance"))
           {
              conditionsText = conditionsText.Replace("Chance of Heavy ", "");
              conditionsText = conditionsText.Replace("Chance of Light ", "");
              conditionsText = conditionsText.Replace("Chance of ", "");
              return true;
           }

           return false;
        }

        /// <summary>
        /// Picks the first keyword group that appears, in the order below, and removes the matched
        /// words so only unrecognised words remain in conditionsText; for example "Chance of Light
        /// Rain" gives RainChance and empty text.
        /// </summary>
        private static WeatherConditions.Type ParseConditionsText(ref string conditionsText)
        {
           string searchText = conditionsText.ToLower();

           WeatherConditions.Type wc = WeatherConditions.Type.Unknown;

           // Order of the checks decides mixed text: "Rain and Snow" contains "snow" and is
           // classed as Snow before rain is considered.
           if (searchText.Contains("snow"))
           {
              CheckAndStripChanceOfText(ref conditionsText);
              wc = WeatherConditions.Type.Snow;
              conditionsText = conditionsText.Replace("Snow", "");
           }
           else if (searchText.Contains("haze"))
           {
              CheckAndStripChanceOfText(ref conditionsText);
              wc = WeatherConditions.Type.Haze;
              conditionsText = conditionsText.Replace("Haze", "");
           }
           else if (searchText.Contains("fog"))
           {
              CheckAndStripChanceOfText(ref conditionsText);
              wc = WeatherConditions.Type.Fog;
              conditionsText = conditionsText.Replace("Fog", "");
           }
           else if (searchText.Contains("storm") || searchText.Contains("thunder"))
           {
              // A chance phrase makes this the chance variant; otherwise the plain type is used.
              if (CheckAndStripChanceOfText(ref conditionsText))
                 wc = WeatherConditions.Type.ThunderstormsChance;
              else
                 wc = WeatherConditions.Type.Thunderstorms;
              conditionsText = conditionsText.Replace("T-storms", "");
              conditionsText = conditionsText.Replace("Thunder", "");
           }
           else if (searchText.Contains("rain"))
           {
              // A chance phrase takes precedence over heavy or light, so "Chance of Heavy Rain" is
              // RainChance.
              if (CheckAndStripChanceOfText(ref conditionsText))
                 wc = WeatherConditions.Type.RainChance;
              else if (searchText.Contains("heavy"))
              {
                 wc = WeatherConditions.Type.RainHeavy;
                 conditionsText = conditionsText.Replace("Heavy ", "");
              }
              else if (searchText.Contains("light") || searchText.Contains("scatter"))
              {
                 wc = WeatherConditions.Type.RainLight;
                 conditionsText = conditionsText.Replace("Light ", "");
                 conditionsText = conditionsText.Replace("Scattered ", "");
              }
              else
                 wc = WeatherConditions.Type.Rain;

              conditionsText = conditionsText.Replace("Rain", "");
           }
           else if (searchText.Contains("cloud"))
           {
              // "scatter", "most" and "part" are tested in that order; "Mostly Cloudy" gives
              // MostlyCloudy and empty text.
              if (searchText.Contains("scatter"))
              {
                 wc = WeatherConditions.Type.ScatteredClouds;
                 conditionsText = conditionsText.Replace("Scattered ", "");
              }
              else if (searchText.Contains("most"))
              {
                 wc = WeatherConditions.Type.MostlyCloudy;
                 conditionsText = conditionsText.Replace("Mostly ", "");
              }
              else if (searchText.Contains("part"))
              {
                 wc = WeatherConditions.Type.PartlyCloudy;
                 conditionsText = conditionsText.Replace("Partly ", "");
              }
              else
                 wc = WeatherConditions.Type.Cloudy;

              conditionsText = conditionsText.Replace("Clouds", "");
              conditionsText = conditionsText.Replace("Cloudy", "");
           }
           else if (searchText.Contains("overcast"))
           {
              wc = WeatherConditions.Type.Overcast;
              conditionsText = conditionsText.Replace("Overcast", "");
           }
           else if (searchText.Contains("sun") || searchText.Contains("clear"))
           {
              // Text with "sun" or "clear" but no earlier keyword is Clear, so "Mostly Sunny"
              // gives Clear with "Mostly" left over.
              wc = WeatherConditions.Type.Clear;
              conditionsText = conditionsText.Replace("Sunny", "");
              conditionsText = conditionsText.Replace("Clear", "");
           }

           // Collapses the double spaces left where a word was removed from the middle, then trims
           // the ends.
           conditionsText = conditionsText.Replace("  ", " ");
           conditionsText = conditionsText.Trim();

           return wc;
        }

        /// <summary>
        /// Returns false, leaving currentPos unchanged, when no further day marker exists at or
        /// after currentPos.
        /// </summary>
        private static bool FindForecastDay(string html, ref int currentPos)
       {
           int dayPos = html.IndexOf(htmlTags.Start_ForecastDay, currentPos);
           if (dayPos == -1)
               return false;

           // Moves past the marker so the next search finds the following day instead of this one
           // again.
           currentPos = dayPos + htmlTags.Start_ForecastDay.Length;

           return true;
       }
    }
}
