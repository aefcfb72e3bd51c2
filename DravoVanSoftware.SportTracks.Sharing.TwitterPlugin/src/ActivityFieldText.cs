/*
 * Builds short text values for a list of activities, one per FieldType: the count, the date range,
 * summed distance, time and calories, the average pace or speed, and the category and location
 * when every activity agrees. GetFieldText sends each type to a private property, and each
 * property walks the same list kept from construction. Per-activity distance and time come from
 * ActivityInfoCache. Units come from the lone activity's category or, for any other count, from
 * the application's selected category filter. Dates use a month/day format whose order is fixed
 * once in the constructor from the current culture.
 */
using System;
using System.Collections.Generic;
using DravoVanSoftware.Common.Data.Fitness;
using DravoVanSoftware.Common.Data.Measurement;
using DravoVanSoftware.Common.Visuals;
using System.Threading;

namespace DravoVanSoftware.SportTracks.Sharing.TwitterPlugin
{
  internal class ActivityFieldText
  {
    /// <summary>
    /// Selects which summary GetFieldText returns; a value outside these cases yields an empty
    /// string.
    /// </summary>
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
    /// Keeps a reference to the list, so later changes to it show in every field, and chooses
    /// day-first or month-first date text.
    /// </summary>
    public ActivityFieldText(IList<IActivity> activities)
    {
      this.activities = activities;

      // We can't show month and day using the culture's short date time pattern,
      // since it might include year and would then not produce a concise result.
      string format = Thread.CurrentThread.CurrentCulture.DateTimeFormat.MonthDayPattern;
      int monthPos = format.IndexOfAny("mM".ToCharArray());
      int dayPos = format.IndexOfAny("dD".ToCharArray());
      // Example: a pattern such as "d MMMM" gives dayPos 0 and monthPos 2, so "dd/MM" is used. A
      // pattern with no day letter gives dayPos -1 and also picks day-first.
      if (dayPos < monthPos) monthDayFormat = "dd/MM";
    }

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
        return "";
      }
    }

    /// <summary>
    /// Empty for no activities; otherwise the earliest and latest local start dates, collapsed to
    /// one date when they match, so two activities on 03/05 give "03/05" rather than "03/05 -
    /// 03/05".
    /// </summary>
    private string DateRangeText
    {
      get
      {
        if (activities.Count == 0) return "";

        if (activities.Count == 1)
        {
          return ShortDateString(LocalTime(activities[0], activities[0].StartTime));
        }

        // We know there is at least two activities in the list at this point.
        DateTime firstDate = LocalTime(activities[0], activities[0].StartTime).Date;
        DateTime minDate = firstDate, maxDate = firstDate;
        // The first activity is visited again here, which only compares its date with itself.
        foreach (IActivity activity in activities)
        {
          DateTime date = LocalTime(activity, activity.StartTime).Date;

          if (date < minDate) minDate = date;

          if (date > maxDate) maxDate = date;
        }

        if (minDate == maxDate) return ShortDateString(minDate);

        return ShortDateString(minDate) + " - " + ShortDateString(maxDate);
      }
    }

    /// <summary>
    /// Shows month and day only, so a range that crosses a year boundary shows no year.
    /// </summary>
    private string ShortDateString(DateTime date)
    {
      return date.ToString(monthDayFormat);
    }

    /// <summary>
    /// Sums the cached distances in meters, then converts once to the display unit.
    /// </summary>
    private string TotalDistanceText
    {
      get
      {
        double meters = 0;
        foreach (IActivity activity in activities)
        {
          meters += ActivityInfoCache.Instance.GetInfo(activity).DistanceMeters;
        }

        return DistanceText(meters, DistanceUnits);
      }
    }

    private string TotalTimeText
    {
      get
      {
        TimeSpan time = TimeSpan.Zero;
        foreach (IActivity activity in activities) time += ActivityInfoCache.Instance.GetInfo(activity).Time;

        // Passing false turns a zero total, as for an empty list, into an empty string.
        return TimeText(time, false);
      }
    }

    /// <summary>
    /// Returns the shared category path, or the multiple label as soon as two paths differ; for no
    /// activities it returns an empty string.
    /// </summary>
    private string CommonCategoryName
    {
      get
      {
        string name = "";
        foreach (IActivity activity in activities)
        {
          string currentName = CategoryPath(activity.Category, false);
          if ((name.Length > 0) && (name != currentName))
          {
            return "(" + CommonResources.Text.LabelMultiple + ")";
          }
          name = currentName;
        }

        return name;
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

          double d = info.DistanceMeters;
          TimeSpan t = info.Time;
          // Only activities with both a positive distance and a positive time count. Example: 10
          // km in 50 min plus 5 km with no time averages as 10 km over 50 min, not 15 km over 50
          // min.
          if ((d > 0) && (t.TotalSeconds > 0))
          {
            distanceMeters += d;
            time += t;
          }
        }

        Speed.Units speedUnits;
        Length paceDist, speedDist;

        GetPaceSpeedUnits(out speedUnits, out paceDist, out speedDist);
        return
          SpeedText(distanceMeters, time, speedUnits, paceDist, speedDist);
      }
    }

    /// <summary>
    /// Follows the same scheme as CommonCategoryName but compares the raw location strings.
    /// </summary>
    private string CommonLocation
    {
      get
      {
        string location = "";
        foreach (IActivity activity in activities)
        {
          if ((location.Length > 0) && (location != activity.Location))
          {
            return "(" + CommonResources.Text.LabelMultiple + ")";
          }
          location = activity.Location;
        }

        return location;
      }
    }

    private string TotalCaloriesText
    {
      get
      {
        double calories = 0;
        foreach (IActivity activity in activities)
        {
          // The sum is treated as kilocalories, because EnergyText converts from that unit.
          calories += activity.TotalCalories;
        }

        return EnergyText(calories, EnergyUnits);
      }
    }

    /// <summary>
    /// Supplies unit settings: a lone activity uses its own category, while zero or several
    /// activities use the category filter currently selected in the application.
    /// </summary>
    private IActivityCategory CommonCategory
    {
      get
      {
        if (activities.Count == 1) return activities[0].Category;

        return Plugin.Instance.Application.DisplayOptions.SelectedCategoryFilter;
      }
    }

    private Length.Units DistanceUnits
    {
      get { return CommonCategory.DistanceUnits; }
    }

    private void GetPaceSpeedUnits(out Speed.Units speedUnits, out Length paceDistance, out Length speedDistance)
    {
      IActivityCategory cat = CommonCategory;

      speedUnits = cat.SpeedUnits;
      paceDistance = cat.PaceDistance;
      speedDistance = cat.SpeedDistance;
    }

    private Energy.Units EnergyUnits
    {
      get { return Plugin.Instance.Application.SystemPreferences.EnergyUnits; }
    }

    private string DistanceText(double meters, Length.Units units)
    {
      // A NaN distance yields empty text instead of a NaN number.
      if (!double.IsNaN(meters))
      {
        double display = Length.Convert(meters, Length.Units.Meter, units);
        string text = Length.ToString(display, units) + " " + Length.LabelAbbr(units);
        return text;
      }
      return "";
    }

    /// <summary>
    /// Shifts a stored time by the activity's own UTC offset and marks the result Unspecified, so
    /// it is treated as neither UTC nor local. DateTime.MinValue passes through unchanged as the
    /// no-time marker.
    /// </summary>
    public static DateTime LocalTime(IActivity activity, DateTime time)
    {
      if (time == DateTime.MinValue) return DateTime.MinValue;
      DateTime offsetTime = time.Add(activity.TimeZoneUtcOffset);
      return DateTime.SpecifyKind(offsetTime, DateTimeKind.Unspecified);
    }

    private string TimeText(TimeSpan time, bool showZero)
    {
      if (showZero || (time.TotalSeconds > 0)) return Time.ToString(time);
      return "";
    }

    private string SpeedText(double meters, TimeSpan time, Speed.Units speedUnits, Length paceDistance, Length speedDistance)
    {
      // Pace uses the category's pace distance and any speed unit uses its speed distance; the
      // same distance also goes into the label.
      Length distance = (speedUnits == Speed.Units.Pace ? paceDistance : speedDistance);
      string speedText = ToSpeedText(meters, time, speedUnits, distance, 0);
      return speedText + " " + Speed.Label(speedUnits, distance);
    }

    public static string ToSpeedText(double distanceMeters, TimeSpan duration, Speed.Units speedUnits, Length speedLength, int numSecondsDigits)
    {
      // Pace may show a number of decimals
      string secondsFormat = "";
      // Example: numSecondsDigits 2 gives "0:00.00". For speed units or zero digits the empty
      // format is passed on.
      if (speedUnits == Speed.Units.Pace && numSecondsDigits > 0)
        secondsFormat = "0:00." + new string('0', numSecondsDigits);

      return Speed.ToString(distanceMeters, duration, speedUnits, speedLength, secondsFormat);
    }

    private string EnergyText(double calories, Energy.Units units)
    {
      double display = Energy.Convert(calories, Energy.Units.Kilocalorie, units);

      // N0 rounds to whole units with the culture's group separator, so 1234.6 shows as "1,235"
      // under an English culture.
      string text = display.ToString("N0") + " " + Energy.Label(units);
      return text;
    }

    /// <summary>
    /// With includeRoot false the top ancestor, whose Parent is null, is left out. Example: Root
    /// &gt; Running &gt; Trail gives "Running: Trail".
    /// </summary>
    private static string CategoryPath(IActivityCategory category, bool includeRoot)
    {
      if (category == null) return "";

      string text = category.Name;
      for (IActivityCategory parent = category.Parent; parent != null; parent = parent.Parent)
      {
        if (includeRoot || (parent.Parent != null))
        {
          text = parent.Name + ": " + text;
        }
      }
      return text.Trim();
    }

    private IList<IActivity> activities;
    /// <summary>
    /// Month-first by default; the constructor switches to day-first when the culture's month/day
    /// pattern puts the day first.
    /// </summary>
    private string monthDayFormat = "MM/dd";
  }
}
