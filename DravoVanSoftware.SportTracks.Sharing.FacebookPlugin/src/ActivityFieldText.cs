/*
 * Turns a list of activities into short display strings, one for each FieldType value.
 * GetFieldText hands each field to a private property, and each of those walks the whole activity
 * list again on every call. Distance and time come from ActivityInfoCache, while calories,
 * location and category come straight from the activities. Distance and pace units come from
 * CommonCategory, which is the single activity's category or otherwise the application's selected
 * category filter. Energy units come from system preferences. The constructor fixes the month/day
 * order once from the current culture. Plugin.Instance must already be set before any unit lookup
 * runs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using DravoVanSoftware.Common.Data.Fitness;
using DravoVanSoftware.Common.Data.Measurement;
using DravoVanSoftware.Common.Visuals;

namespace DravoVanSoftware.SportTracks.Sharing.FacebookPlugin
{
    class ActivityFieldText
    {
        private IList<IActivity> activities;
        /// <summary>
        /// This is the month-first default, which the constructor switches to day-first for
        /// cultures that put the day first. In a .NET custom format the slash is replaced by the
        /// culture's date separator.
        /// </summary>
        private string monthDayFormat = "MM/dd";

        public ActivityFieldText(IList<IActivity> activities)
        {
            this.activities = activities;

            string dateFormat = CultureInfo.CurrentCulture.DateTimeFormat.MonthDayPattern;
            // Day-first or month-first is decided by which letter appears earliest in the
            // culture's month-day pattern. For "MMMM d", m is 0 and d is 5, so MM/dd stays. For "d
            // MMMM", d is 0 and m is 2, so the format becomes dd/MM.
            int m = dateFormat.IndexOfAny("mM".ToCharArray());
            int d = dateFormat.IndexOfAny("dD".ToCharArray());
            if (d < m)
            {
                monthDayFormat = "dd/MM";
            }
        }

        public enum FieldType
        {
            NumActivities,
            DateRange,
            Distance,
            Time,
            Category,
            AveragePaceSpeed,
            Location,
            TotalCalories
        }

        /// <summary>
        /// Every case recomputes its value from the activity list each time it is called, and a
        /// value outside the enum yields an empty string.
        /// </summary>
        public string GetFieldText(FieldType type)
        {
            switch (type)
            {
                case FieldType.NumActivities:
                    return activities.Count.ToString();
                case FieldType.DateRange:
                    return DateRangeText;
                case FieldType.Distance:
                    return TotalDistanceText;
                case FieldType.Time:
                    return TotalTimeText;
                case FieldType.Category:
                    return CommonCategoryName;
                case FieldType.AveragePaceSpeed:
                    return AveragePaceSpeedText;
                case FieldType.Location:
                    return CommonLocation;
                case FieldType.TotalCalories:
                    return TotalCaloriesText;
                default:
                    // Not supported
                    return "";
            }
        }

        /// <summary>
        /// Spans the earliest to the latest calendar date among the start times, each taken in its
        /// own activity's local time. An empty list gives an empty string.
        /// </summary>
        private string DateRangeText
        {
            get
            {
                if (activities.Count == 0)
                {
                    return "";
                }
                else if (activities.Count == 1)
                {
                    return ShortDateString(LocalTime(activities[0], activities[0].StartTime));
                }
                else
                {
                    // Loop through the activities to find the start date and end date.
                    DateTime startTime = LocalTime(activities[0], activities[0].StartTime);
                    // Comparing .Date values makes activities on the same day collapse to a single
                    // date. For example, starts on 03/05 and 03/07 give "03/05 - 03/07", while two
                    // starts on 03/05 give just "03/05".
                    DateTime minDate = startTime.Date;
                    DateTime maxDate = minDate;
                    // The loop visits the first activity again, which changes nothing because that
                    // activity already seeded both bounds.
                    foreach (IActivity activity in activities)
                    {
                        DateTime nextTime = LocalTime(activity, activity.StartTime).Date;
                        if (nextTime < minDate)
                        {
                            minDate = nextTime;
                        }
                        if (nextTime > maxDate)
                        {
                            maxDate = nextTime;
                        }
                    }
                    if (minDate == maxDate)
                    {
                        return ShortDateString(minDate);
                    }
                    else
                    {
                        return ShortDateString(minDate) + " - " + ShortDateString(maxDate);
                    }
                }
            }
        }

        private string ShortDateString(DateTime date)
        {
            return date.ToString(monthDayFormat);
        }

        private string TotalDistanceText
        {
            get
            {
                double distanceMeters = 0;
                foreach (IActivity activity in activities)
                {
                    // Raw meters are summed first and converted once, so rounding applies only to
                    // the total.
                    distanceMeters += ActivityInfoCache.Instance.GetInfo(activity).DistanceMeters;
                }
                Length.Units units = DistanceUnits;
                return DistanceText(distanceMeters, units);
            }
        }

        private string TotalTimeText
        {
            get
            {
                TimeSpan time = TimeSpan.Zero;
                foreach (IActivity activity in activities)
                {
                    time += ActivityInfoCache.Instance.GetInfo(activity).Time;
                }
                // Because showZero is false, a zero total produces empty text rather than a zero
                // duration.
                return TimeText(time, false);
            }
        }

        private string CommonCategoryName
        {
            get
            {
                string commonName = "";
                foreach (IActivity activity in activities)
                {
                    // The root is left out of the path so a shared top-level category does not
                    // make names differ.
                    string name = CategoryPath(activity.Category, false);
                    // Names are compared only after a non-empty one has been stored. For example,
                    // an uncategorized activity (empty path) followed by two "Running" activities
                    // gives "Running". A different non-empty name, or an empty one after a stored
                    // name, returns the Multiple label.
                    if (commonName.Length > 0 && commonName != name)
                    {
                        // Multiple categories (as Multiple Sports are treated as different categories)
                        return "(" + CommonResources.Text.LabelMultiple + ")";
                    }
                    else
                    {
                        commonName = name;
                    }
                }
                return commonName;
            }
        }

        private string AveragePaceSpeedText
        {
            get
            {
                double distanceMeters = 0;
                TimeSpan time = TimeSpan.Zero;
                foreach (IActivity activity in activities)
                {
                    ActivityInfo info = ActivityInfoCache.Instance.GetInfo(activity);
                    double dist = info.DistanceMeters;
                    TimeSpan t = info.Time;
                    // Only activities with both positive distance and positive time contribute, so
                    // the result is the total distance over the total time of those activities.
                    // For example, 10 km in 50 min plus 5 km in 30 min gives 15 km in 80 min, and
                    // a 0 km activity of 40 min is left out rather than slowing the average.
                    if (dist > 0 && t.TotalSeconds > 0)
                    {
                        distanceMeters += dist;
                        time += t;
                    }
                }
                Speed.Units units;
                Length paceDistance, speedDistance;
                GetPaceSpeedUnits(out units, out paceDistance, out speedDistance);
                return SpeedText(distanceMeters, time, units, paceDistance, speedDistance);
            }
        }

        private string CommonLocation
        {
            get
            {
                string commonLocation = "";
                foreach (IActivity activity in activities)
                {
                    // The same first-non-empty rule as CommonCategoryName applies: comparison
                    // starts only once a non-empty location has been stored.
                    if (commonLocation.Length > 0 && commonLocation != activity.Location)
                    {
                        // Multiple locations
                        return "(" + CommonResources.Text.LabelMultiple + ")";
                    }
                    else
                    {
                        commonLocation = activity.Location;
                    }
                }
                return commonLocation;
            }
        }

        private string TotalCaloriesText
        {
            get
            {
                double calories = 0;
                foreach (IActivity activity in activities)
                {
                    // The sum is treated as kilocalories. EnergyText converts it to the preferred
                    // units and formats with N0, so 1234.6 shows as "1,235" in an en-US culture.
                    calories += activity.TotalCalories;
                }
                return EnergyText(calories, EnergyUnits);
            }
        }

        #region Helpers

        private IActivityCategory CommonCategory
        {
            get
            {
                // With several activities, the units follow the category filter selected in the
                // application, not the activities' own categories.
                return activities.Count == 1 ? activities[0].Category : Plugin.Instance.Application.DisplayOptions.SelectedCategoryFilter;
            }
        }

        private Length.Units DistanceUnits
        {
            get
            {
                return CommonCategory.DistanceUnits;
            }
        }

        private void GetPaceSpeedUnits(out Speed.Units speedUnits, out Length paceDistance, out Length speedDistance)
        {
            IActivityCategory category = CommonCategory;
            speedUnits = category.SpeedUnits;
            paceDistance = category.PaceDistance;
            speedDistance = category.SpeedDistance;
        }

        private Energy.Units EnergyUnits
        {
            get
            {
                return Plugin.Instance.Application.SystemPreferences.EnergyUnits;
            }
        }

        private string DistanceText(double meters, Length.Units units)
        {
            // A NaN distance renders as empty text instead of a number.
            if (! double.IsNaN(meters))
            {
                return Length.ToString(Length.Convert(meters, Length.Units.Meter, units), units) + " " + Length.LabelAbbr(units);
            }
            else
            {
                return "";
            }
        }

        public static DateTime LocalTime(IActivity activity, DateTime time)
        {
            // DateTime.MinValue passes through unchanged as the "no time" value, so no offset is
            // ever added to it. Adding a negative offset to it would throw.
            if (time == DateTime.MinValue)
            {
                return DateTime.MinValue;
            }
            else
            {
                // The time is shifted by the activity's UTC offset and marked Unspecified. For
                // example, 06:30 with a +02:00 offset gives 08:30.
                return DateTime.SpecifyKind(time.Add(activity.TimeZoneUtcOffset), DateTimeKind.Unspecified);
            }
        }

        private string TimeText(TimeSpan time, bool showZero)
        {
            if (showZero || time.TotalSeconds > 0)
            {
                return Time.ToString(time);
            }
            else
            {
                return "";
            }
        }

        private string SpeedText(double meters, TimeSpan time, Speed.Units speedUnits, Length paceDistance, Length speedDistance)
        {
            // Pace units use the pace distance and other units use the speed distance. The same
            // length goes to the label so the number and the unit agree.
            Length speedLength = (speedUnits == Speed.Units.Pace) ? paceDistance : speedDistance;
            return ToSpeedText(meters, time, speedUnits, speedLength, 0) + " " + Speed.Label(speedUnits, speedLength);
        }

        public static string ToSpeedText(double distanceMeters, TimeSpan duration, Speed.Units speedUnits, Length speedLength, int numSecondsDigits)
        {
            string formatting = "";
            // Extra seconds digits apply only to pace. With numSecondsDigits set to 2 the format
            // becomes "0:00.00". SpeedText passes 0, which leaves the formatting empty.
            if (speedUnits == Speed.Units.Pace && numSecondsDigits > 0)
            {
                // Use this formatting to force t.SS (2 seconds digits)
                formatting = "0:00." + new string('0', numSecondsDigits);
            }
            return Speed.ToString(distanceMeters, duration, speedUnits, speedLength, formatting);
        }

        private string EnergyText(double calories, Energy.Units units)
        {
            return Energy.Convert(calories, Energy.Units.Kilocalorie, units).ToString("N0") + " " + Energy.Label(units);
        }

        private static string CategoryPath(IActivityCategory category, bool includeRoot)
        {
            if (category == null)
            {
                return "";
            }
            string path = category.Name;
            IActivityCategory parent = category.Parent;
            // Walks up the parent chain, prefixing each ancestor with ": ", and skips the topmost
            // ancestor unless includeRoot is set. For Root > Running > Trail without the root,
            // path starts as "Trail". Running, whose parent exists, makes it "Running: Trail".
            // Root, which has no parent, is skipped.
            while (parent != null)
            {
                if (includeRoot || parent.Parent != null)
                {
                    path = parent.Name + ": " + path;
                }
                parent = parent.Parent;
            }
            return path.Trim();
        }

        #endregion
    }
}
