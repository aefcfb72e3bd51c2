/*
 * Derives life status, remaining life, a predicted replacement date, usage frequency and display
 * text for one equipment item from the activities it was used with. The constructor stores the
 * item. Every property recomputes its value on each read by scanning ActivitiesUsedWith and
 * fetching per-activity distance and time through ActivityInfoCache, and this class stores no
 * result. ExpectedLife picks the mode (months, hours or distance) from NaN checks, and that choice
 * steers the status, remaining-life, replacement and text members. Usage frequency comes from a
 * per-week average in which negative sentinels (-3, -2, -1) mark retired, never-used and used-once
 * items.
 */
using System;
using System.Text;
using DravoVanSoftware.Common.Data.Measurement;
using DravoVanSoftware.Common.Data.Fitness;

namespace DravoVanSoftware.Common.Data.Fitness
{
	/// <summary>
	/// Additional calculations about an equipment item that work for all types of data sources
	/// </summary>
	public class EquipmentInfo
	{
		/// <summary>
		/// Read by every member. Set only by the constructor; null is passed through unchecked.
		/// </summary>
		private IEquipmentItem equipmentItem;

		public EquipmentInfo(IEquipmentItem equipmentItem)
		{
			this.equipmentItem = equipmentItem;
		}

		/// <summary>
		/// Compares use against expected life in the unit chosen by ExpectedLife: Expired at 105%
		/// or more, ExpirationNear at 90% or more. Example: 12 months gives a life of 364.8 days. A
		/// first use 330 days ago is at least 328.32, so the status is ExpirationNear; 384 days is
		/// at least 383.04, so it is Expired.
		/// </summary>
		public LifeRemainingStatusType LifeRemainingStatus
		{
			get
			{
				// If no activities, all is well
				if (equipmentItem.ActivitiesUsedWith.Count == 0)
					return LifeRemainingStatusType.OK;

				double daysOrHoursUsed = 0;
				double daysOrHoursLife = 0;
				// Life remaining
				switch (ExpectedLife)
				{
					case ExpectedLifeType.Months:
						// A zero expected life in the chosen unit is treated as no limit. Without
						// this return, any use would reach 0 × 1.05 and report Expired.
						if (equipmentItem.ExpectedLifeMonths == 0)
							return LifeRemainingStatusType.OK;

						DateTime firstUsed = FirstUsed;
						if (firstUsed != DateTime.MinValue)
						{
							// Counts wall-clock days since the earliest activity, even for retired
							// items.
							TimeSpan daySpan = DateTime.Now - FirstUsed;
							daysOrHoursUsed = daySpan.TotalDays;
						}
						// A month is taken as 30.4 days, the same factor LifeRemainingDays uses,
						// so the status and the remaining days agree.
						daysOrHoursLife = 30.4 * equipmentItem.ExpectedLifeMonths;
						break;
					case ExpectedLifeType.Hours:
						if (equipmentItem.ExpectedLifeHours == 0)
							return LifeRemainingStatusType.OK;

						TimeSpan timeUsed = CurrentUseTime;
						daysOrHoursUsed = timeUsed.TotalHours;
						daysOrHoursLife = equipmentItem.ExpectedLifeHours;
						break;
					case ExpectedLifeType.Distance:
						if (equipmentItem.ExpectedLifeKilometers == 0)
							return LifeRemainingStatusType.OK;
				
						// Includes ExtraKilometersUsed as well as activity distances.
						daysOrHoursUsed = CurrentUseKilometers;
						daysOrHoursLife = equipmentItem.ExpectedLifeKilometers;
						break;
					case ExpectedLifeType.None:
						return LifeRemainingStatusType.OK;
				}

				if (daysOrHoursUsed >= daysOrHoursLife * 1.05)
					return LifeRemainingStatusType.Expired;
				else if (daysOrHoursUsed >= daysOrHoursLife * 0.9)
					return LifeRemainingStatusType.ExpirationNear;
				
				return LifeRemainingStatusType.OK;
			}
		}

		/// <summary>
		/// Formats total use in the unit of the expected-life mode. Months mode gives elapsed
		/// months, plus summed activity hours through the EquipmentInfo_UseText format when they
		/// round to at least 1. In months mode the result is "" when there are no activities. The
		/// final else also covers the None mode.
		/// </summary>
		public string TotalUseText(Length.Units distanceUnits)
		{
			if (ExpectedLife == ExpectedLifeType.Months)
			{
				DateTime firstUsed = FirstUsed;
				if (firstUsed != DateTime.MinValue)
				{
					string totalText = "";
					DateTime startDate = DateTime.Now;
					// If no longer inuse, show the use since first/last use
					if (!equipmentItem.InUse)
						startDate = LastUsed;
					// startDate is the end of the span: now for in-use items, the latest activity
					// start for retired ones.
					TimeSpan totalUseSpan = startDate - FirstUsed;
					// Example: 20 days gives "< 1" month, 45 days gives "1" month, and 100 days
					// gives floor(100 / 30.4) = 3 with the plural label.
					if (totalUseSpan.TotalDays < 30)
						totalText = "< 1 " + DravoVanSoftware.Common.Properties.Resources.Measurement_Time_Month;
					else if (totalUseSpan.TotalDays < 61)
						totalText = "1 " + DravoVanSoftware.Common.Properties.Resources.Measurement_Time_Month;
					else
					{
						int numMonths = (int)Math.Floor(totalUseSpan.TotalDays / 30.4);
						totalText = numMonths.ToString() + " " + DravoVanSoftware.Common.Properties.Resources.Measurement_Time_Month_Plural;
					}
					TimeSpan currentUse = CurrentUseTime;
					// Rounds to the nearest hour, so 0.4 hours becomes 0 and the hours part is
					// left out.
					int currentUseInt = (int)Math.Round(currentUse.TotalHours, 0);
					if (currentUseInt > 0)
					{
						string currentUseText = currentUseInt.ToString();
						if (currentUseInt == 1)
							currentUseText += " " + DravoVanSoftware.Common.Properties.Resources.Measurement_Time_Hour;
						else
							currentUseText += " " + DravoVanSoftware.Common.Properties.Resources.Measurement_Time_Hour_Plural;

						totalText = String.Format(DravoVanSoftware.Common.Properties.Resources.EquipmentInfo_UseText, totalText, currentUseText);
					}
					return totalText;
				}
				return "";
			}
			else if (ExpectedLife == ExpectedLifeType.Hours)
			{
				// The singular label is used only when the rounded total is exactly 1.
				double currentUse = Math.Round(CurrentUseTime.TotalHours, 0);
				if (currentUse == 1)
					return currentUse.ToString() + " " + DravoVanSoftware.Common.Data.Measurement.Time.Label(DravoVanSoftware.Common.Data.Measurement.Time.TimeRange.Hour);
				else
					return currentUse.ToString() + " " + DravoVanSoftware.Common.Data.Measurement.Time.LabelPlural(DravoVanSoftware.Common.Data.Measurement.Time.TimeRange.Hour);
			}
			else
			{
				// Sums in kilometers, converts to the requested unit, then rounds before
				// formatting with the "N0U" pattern understood by Length.ToString.
				double currentUse = Math.Round(Length.Convert(CurrentUseKilometers, Length.Units.Kilometer, distanceUnits), 0);
				return Length.ToString(currentUse, distanceUnits, "N0U");
			}

		}

		/// <summary>
		/// Total kilometers logged while this equipment was in use, including extra kms logged to the equipment.
		/// </summary>
		public double CurrentUseKilometers
		{
			get
			{
				// Include whatever distance was already logged to the equipment
				double kmSum = equipmentItem.ExtraKilometersUsed;

				foreach (IActivity activity in equipmentItem.ActivitiesUsedWith)
				{
					ActivityInfo activityInfo = ActivityInfoCache.Instance.GetInfo(activity);
					kmSum += activityInfo.DistanceMeters / 1000;
				}
				return kmSum;
			}
		}

		/// <summary>
		/// Number of days elapsed since firstused,or 0 if no activities.
		/// This should be equivalent to (LastUsed-FirstUsed).TotalDays, but should work if the equipment is currently in use
		/// (because LastUsed would return DateTime.Min value)
		/// </summary>
		public double CurrentUseDays
		{
			get
			{
				DateTime firstUsed = FirstUsed;
				if (firstUsed != DateTime.MinValue)
				{
					return (DateTime.Now - FirstUsed).TotalDays;
				}
				return 0;
			}
		}

		/// <summary>
		/// Current use time
		/// </summary>
		public TimeSpan CurrentUseTime
		{
			get
			{
				// Sums recorded activity durations rather than elapsed calendar time. An empty
				// list gives TimeSpan.Zero.
				TimeSpan timeSum = TimeSpan.Zero;
				foreach (IActivity activity in equipmentItem.ActivitiesUsedWith)
				{
					ActivityInfo activityInfo = ActivityInfoCache.Instance.GetInfo(activity);
					timeSum += activityInfo.Time;
				}
				return timeSum;
			}
		}

		/// <summary>
		/// Returns the earliest activity StartTime. DateTime.MinValue marks "no activities", and
		/// callers test for it before computing spans. The seed reads element 0, so the collection
		/// must be indexable.
		/// </summary>
		public DateTime FirstUsed
		{
			get
			{
				if (equipmentItem.ActivitiesUsedWith.Count == 0)
					return DateTime.MinValue;

				DateTime firstUsed = equipmentItem.ActivitiesUsedWith[0].StartTime;
				foreach (IActivity activity in equipmentItem.ActivitiesUsedWith)
				{
					if (activity.StartTime < firstUsed)
						firstUsed = activity.StartTime;
				}

				return firstUsed;
			}
		}

		/// <summary>
		/// Returns the latest activity StartTime, not its end time, or DateTime.MinValue when there
		/// are no activities.
		/// </summary>
		public DateTime LastUsed
		{
			get
			{
				if (equipmentItem.ActivitiesUsedWith.Count == 0)
					return DateTime.MinValue;

				DateTime lastUsed = equipmentItem.ActivitiesUsedWith[0].StartTime;
				foreach (IActivity activity in equipmentItem.ActivitiesUsedWith)
				{
					if (activity.StartTime > lastUsed)
						lastUsed = activity.StartTime;
				}
				return lastUsed;
			}
		}

		/// <summary>
		/// Average number of usages per week over DefaultUsageDateRange.  
		/// If equipment is retired after last usage, use LastUsed instead of Now
		/// </summary>
		public double UsagePerWeek
		{
			// The result may be a negative sentinel rather than a rate; GetUsageFrequency maps
			// these sentinels to categories.
			get { return GetUsagePerWeek(DefaultUsageDateRange); }
		}

		public UsageFrequencyType UsageFrequency
		{
			get	{ return GetUsageFrequency(UsagePerWeek); }
		}

		public string UsageText
		{
			get
			{
				try
				{
					// The resource key is built from the enum name, for example
					// "EquipmentInfo_UsageFrequencyType_OnceWeek". ResourceManager.GetString
					// returns null for a missing key; the catch only covers thrown exceptions.
					return	DravoVanSoftware.Common.Properties.Resources.ResourceManager.GetString("EquipmentInfo_UsageFrequencyType_" + UsageFrequency);
				}
				catch
				{
					return "";
				}
			}
		}

		/// <summary>
		/// Subtracts days since first use from 30.4 × ExpectedLifeMonths, rounds, and floors at 0.
		/// Example: 6 months is 182.4 days; after 100.2 days used, round(82.2) = 82. With no
		/// activities the full life is returned. Other modes give 0.
		/// </summary>
		public double LifeRemainingDays
		{
			get
			{
				if(ExpectedLife == ExpectedLifeType.Months )
				{
					double daysUsed = 0;
					DateTime firstUsed = FirstUsed;
					if (firstUsed != DateTime.MinValue)
					{
						daysUsed = (DateTime.Now - firstUsed).TotalDays;
					}
					double life = 30.4 * equipmentItem.ExpectedLifeMonths;
					return Math.Max(0, Math.Round(life - daysUsed));
				}
				return 0;
			}
		}
		
		/// <summary>
		/// Example: a 100-hour life with 37.6 summed activity hours gives round(62.4) = 62. Other
		/// modes give 0.
		/// </summary>
		public double LifeRemainingHours
		{
			get
			{
				if(ExpectedLife == ExpectedLifeType.Hours )
				{
					TimeSpan hoursUsed = CurrentUseTime;
					double life = equipmentItem.ExpectedLifeHours;
					return Math.Max(0, Math.Round(life - hoursUsed.TotalHours));
				}
				return 0;
			}
		}

		/// <summary>
		/// Kilometers used include ExtraKilometersUsed. Other modes give 0.
		/// </summary>
		public double LifeRemainingKilometers
		{
			get
			{
				if(ExpectedLife == ExpectedLifeType.Distance )
				{
					double kmUsed = CurrentUseKilometers;
					double lifekm = equipmentItem.ExpectedLifeKilometers;
					return Math.Max(0, Math.Round(lifekm - kmUsed));
				}
				return 0;
			}
		}

		/// <summary>
		/// Returns "" for retired items. Months are shown as age-style text through AgeText, and
		/// hours always use the plural label. Distance, and the None fallback, use the requested
		/// unit. A remaining value of zero yields the "none" resource text.
		/// </summary>
		public string LifeRemainingText(Length.Units distanceUnits)
		{
			if (!equipmentItem.InUse)
				return "";

			if( ExpectedLife == ExpectedLifeType.Months )
			{
				double daysRemaining = LifeRemainingDays;
				if( daysRemaining > 0 )
					return AgeText(daysRemaining);

				return DravoVanSoftware.Common.Properties.Resources.EquipmentInfo_LifeRemainingText_None;
			}
			else if( ExpectedLife == ExpectedLifeType.Hours )
			{
				double hoursRemaining = LifeRemainingHours;
				if( hoursRemaining > 0 )
					return hoursRemaining.ToString() + " " + DravoVanSoftware.Common.Data.Measurement.Time.LabelPlural(DravoVanSoftware.Common.Data.Measurement.Time.TimeRange.Hour);
				
				return DravoVanSoftware.Common.Properties.Resources.EquipmentInfo_LifeRemainingText_None;
			}

			double kmRemaining = LifeRemainingKilometers;
			if (kmRemaining > 0)
				return Length.ToString(Length.Convert(kmRemaining, Length.Units.Kilometer, distanceUnits), distanceUnits, "N0U");

			return DravoVanSoftware.Common.Properties.Resources.EquipmentInfo_LifeRemainingText_None;
		}

		/// <summary>
		/// DateTime.MaxValue means no date can be predicted. That covers retired items, months mode
		/// with neither first use nor purchase date, and no usage in the last three months.
		/// </summary>
		public DateTime ReplacementDate
		{
			get
			{
                if (!equipmentItem.InUse)
					return DateTime.MaxValue;
				
				if (ExpectedLife == ExpectedLifeType.Months)
				{
					DateTime firstUsed = FirstUsed;
					if (firstUsed != DateTime.MinValue)
					{
						// Uses calendar months through AddMonths, and the cast truncates
						// fractional months (18.5 becomes 18). The result can therefore differ
						// slightly from the 30.4-day arithmetic in LifeRemainingDays.
						return firstUsed.AddMonths((int)equipmentItem.ExpectedLifeMonths);
					}
					else if (equipmentItem.DatePurchased != DateTime.MinValue)
					{
						DateTime purchaseDate = equipmentItem.DatePurchased;
						return purchaseDate.AddMonths((int)equipmentItem.ExpectedLifeMonths);
					}
				}
				else if (ExpectedLife == ExpectedLifeType.Hours)
				{
					double hoursRemaining = LifeRemainingHours;
                    // The rate is averaged over activities in the three months ending today.
                    double usagePerWeek = GetUsageHoursPerWeek(new ValueRange<DateTime>(DateTime.Today.AddMonths(-3), DateTime.Today));
                    if (usagePerWeek > 0)
                    {
                        // Example: 50 hours remaining at 5 hours a week is 10 weeks, or 70 days.
                        // Predictions beyond 3650 days are capped at ten years. Zero remaining
                        // life gives today.
                        double daysRemaining = (hoursRemaining / usagePerWeek) * 7;
                        if (daysRemaining > 10 * 365)
                            return DateTime.Today.AddYears(10);
                        else
                            return DateTime.Today.AddDays(daysRemaining);
                    }
				}
				else if (ExpectedLife == ExpectedLifeType.Distance)
				{
					double kmRemaining = LifeRemainingKilometers;
					// The rate excludes ExtraKilometersUsed, which only counts toward the total
					// used.
					double usagePerWeek = GetUsageKilometersPerWeek(new ValueRange<DateTime>(DateTime.Today.AddMonths(-3), DateTime.Today));
					if (usagePerWeek > 0)
					{
						double daysRemaining = (kmRemaining / usagePerWeek) * 7;
						if (daysRemaining > 10 * 365)
							return DateTime.Today.AddYears(10);
						else
							return DateTime.Today.AddDays(daysRemaining);
					}
				}
				return DateTime.MaxValue;
			}
		}
		
		/// <summary>
		/// Returns -1 when there is no purchase date; AgeText turns that sentinel into "".
		/// </summary>
		public double AgeDays
		{
			get
			{
				if (equipmentItem.DatePurchased != DateTime.MinValue)
					return (DateTime.Today - equipmentItem.DatePurchased).TotalDays;

				return -1;
			}
		}

		public string Age
		{
			get
			{
				return AgeText(AgeDays);
			}
		}

		/// <summary>
		/// Builds text from the configured expected life, not from use. Months use "N0" formatting
		/// and hours use plain ToString. The None mode matches no case and gives "".
		/// </summary>
		public string ExpectedLifeText(Length.Units distanceUnits)
		{
			string lifeText = "";
			switch (ExpectedLife)
			{
				case ExpectedLifeType.Months:
					lifeText = equipmentItem.ExpectedLifeMonths.ToString("N0") + " ";
					if (equipmentItem.ExpectedLifeMonths == 1)
						lifeText += DravoVanSoftware.Common.Properties.Resources.Measurement_Time_Month;
					else
						lifeText += DravoVanSoftware.Common.Properties.Resources.Measurement_Time_Month_Plural;
					break;
				case ExpectedLifeType.Distance:
					double distance = Math.Round(Length.Convert(equipmentItem.ExpectedLifeKilometers, Length.Units.Kilometer, distanceUnits), 0);
					lifeText = distance.ToString("N0") + " " + Length.LabelPlural(distanceUnits);
					break;
				case ExpectedLifeType.Hours:
					lifeText = equipmentItem.ExpectedLifeHours.ToString() + " ";
					if (equipmentItem.ExpectedLifeHours == 1)
						lifeText += DravoVanSoftware.Common.Data.Measurement.Time.Label(DravoVanSoftware.Common.Data.Measurement.Time.TimeRange.Hour);
					else
						lifeText += DravoVanSoftware.Common.Data.Measurement.Time.LabelPlural(DravoVanSoftware.Common.Data.Measurement.Time.TimeRange.Hour);
					break;
			}
			return lifeText;
		}

		private enum ExpectedLifeType { None, Distance, Months, Hours }
		public enum LifeRemainingStatusType { OK, ExpirationNear, Expired }
		/// <summary>
		/// Member names become part of the resource keys in UsageText, so renaming a member changes
		/// which string is looked up.
		/// </summary>
		public enum UsageFrequencyType
		{
			EveryDay,
			SeveralTimesWeek,
			OnceWeek,
			EveryCoupleWeeks,
			OnceMonth,
			HardlyEver,
			Once,
			NotInUse,
			Never
		}

		/// <summary>
		/// Sentinels are checked before any rate: -3 for retired, -2 for no activities, -1 for
		/// exactly one activity, whatever the range. Otherwise the method counts activities whose
		/// StartTime is inside the inclusive range and divides by the weeks from the earliest such
		/// day to the range end, with a minimum of 1. Example: 10 uses with the earliest 35 days
		/// before the end is 5 weeks, giving 2 per week. If none fall in range, the span is 0 and
		/// the result is 0.
		/// </summary>
		private double GetUsagePerWeek(IValueRange<DateTime> dates)
		{
			if (!equipmentItem.InUse)
				return -3;

			if (equipmentItem.ActivitiesUsedWith.Count == 0)
				return -2;

			if (equipmentItem.ActivitiesUsedWith.Count == 1)
				return -1;

			int useCount = 0;
			DateTime firstEquipmentUse = dates.Upper.Date;
			foreach (IActivity a in equipmentItem.ActivitiesUsedWith)
			{
				ActivityInfo info = ActivityInfoCache.Instance.GetInfo(a);
				if (a.StartTime >= dates.Lower && a.StartTime <= dates.Upper)
				{
					useCount++;
					if (a.StartTime.Date < firstEquipmentUse)
						firstEquipmentUse = a.StartTime.Date;
				}
			}
			TimeSpan daySpan = dates.Upper.Date - firstEquipmentUse;
			// average, including first use day which doesn't quite count
			double weeksUsed = Math.Max(daySpan.TotalDays / 7, 1);
			return useCount / weeksUsed;
		}

		/// <summary>
		/// Sentinels are matched by exact equality before the thresholds. Boundaries: 0.15 is
		/// OnceMonth, 1.8 is OnceWeek and 4.8 is EveryDay.
		/// </summary>
		private UsageFrequencyType GetUsageFrequency(double usagePerWeek)
		{
			if (usagePerWeek == -3)
				return UsageFrequencyType.NotInUse;
			if (usagePerWeek == -2)
				return UsageFrequencyType.Never;
			if (usagePerWeek == -1)
				return UsageFrequencyType.Once;
			if (usagePerWeek < .15)
				return UsageFrequencyType.HardlyEver;
			if (usagePerWeek < .4)
				return UsageFrequencyType.OnceMonth;
			if (usagePerWeek < .8)
				return UsageFrequencyType.EveryCoupleWeeks;
			if (usagePerWeek <= 1.8)
				return UsageFrequencyType.OnceWeek;
			if (usagePerWeek < 4.8)
				return UsageFrequencyType.SeveralTimesWeek;

			return UsageFrequencyType.EveryDay;
		}

		/// <summary>
		/// Covers six months back from the end date. For in-use items with activities, the end is
		/// LastUsed, including its time of day; otherwise it is today. Retired items never reach
		/// this range in GetUsagePerWeek because the -3 sentinel is returned first.
		/// </summary>
		private IValueRange<DateTime> DefaultUsageDateRange
		{
			get
			{	// If equipment isn't in use until today, show stats for 6 months from last usage, or from today if no last uses
				DateTime endDate = LastUsed;
				if (!equipmentItem.InUse || endDate == DateTime.MinValue)
					endDate = DateTime.Today.Date;
				return new ValueRange<DateTime>(endDate.AddMonths(-6), endDate);
			}
		}

		/// <summary>
		/// NaN marks an unset life. Months win over hours when both are set. Anything else is
		/// Distance without checking ExpectedLifeKilometers; a NaN there makes every comparison in
		/// LifeRemainingStatus false, so the status is OK. None is returned only for a null item.
		/// </summary>
		private ExpectedLifeType ExpectedLife
		{
			get
			{
				if (equipmentItem == null)
					return ExpectedLifeType.None;
				else if (!float.IsNaN(equipmentItem.ExpectedLifeMonths))
					return ExpectedLifeType.Months;
				else if (!float.IsNaN(equipmentItem.ExpectedLifeHours))
					return ExpectedLifeType.Hours;
				
				return ExpectedLifeType.Distance;
			}
		}

		/// <summary>
		/// Years are counted as 365 days and months as 30.41 days. Example: 500 days gives 1 year
		/// and (500 − 365) / 30.41 = 4.4, so 4 months. Exactly 365 days goes to the under-a-year
		/// branch as 12 months and 0 days. Zero days yields "".
		/// </summary>
		private string AgeText(double ageDays)
		{
			if (ageDays == -1)
				return "";

			if (ageDays > 365)
			{
				// The day count is truncated before the integer division by 365.
				int numYears = (int)(ageDays) / 365;
				int numMonths = (int)((ageDays - (numYears * 365)) / 30.41);
				string aText = "";
				if (numYears == 1)
					aText += DravoVanSoftware.Common.Properties.Resources.Common_Label_Time_OneYear;
				else
					aText += String.Format(DravoVanSoftware.Common.Properties.Resources.Common_Label_Time_NYears, numYears);

				if (numMonths > 0)
				{
					aText += ", ";
					if (numMonths == 1)
						aText += DravoVanSoftware.Common.Properties.Resources.Common_Label_Time_OneMonth;
					else
						aText += String.Format(DravoVanSoftware.Common.Properties.Resources.Common_Label_Time_NMonths, numMonths);
				}
				return aText;
			}
			else
			{
				int numMonths = (int)(ageDays / 30.41);
				// Example: 75 days is 2 months, and 75 − 60.82 truncates to 14 days.
				int numDays = (int)(ageDays - (numMonths * 30.41));
				string aText = "";
				if (numMonths > 0)
				{
					if (numMonths == 1)
						aText += DravoVanSoftware.Common.Properties.Resources.Common_Label_Time_OneMonth;
					else
						aText += String.Format(DravoVanSoftware.Common.Properties.Resources.Common_Label_Time_NMonths, numMonths);
				}
				if (numDays > 0)
				{
					if (aText.Length > 0)
						aText += ", ";
					aText += String.Format(DravoVanSoftware.Common.Properties.Resources.Common_Label_Time_NDays, numDays);
				}
				return aText;
			}

		}

		/// <summary>
		/// Average distance logged per week, in kilometers, including only with activities within the specified date range
		/// </summary>
		/// <param name="dates"></param>
		/// <returns></returns>
		private double GetUsageKilometersPerWeek(IValueRange<DateTime> dates)
		{
			if (!equipmentItem.InUse)
				return 0;

			double kmSum = 0;
			DateTime firstUsed = dates.Upper.Date;
			foreach (IActivity a in equipmentItem.ActivitiesUsedWith)
			{
				if (a.StartTime >= dates.Lower && a.StartTime <= dates.Upper)
				{
					ActivityInfo info = ActivityInfoCache.Instance.GetInfo(a);
					kmSum += info.DistanceMeters / 1000;
					if (a.StartTime.Date < firstUsed)
						firstUsed = a.StartTime.Date;
				}
			}
			TimeSpan daySpan = dates.Upper.Date - firstUsed;
			// average, including first use day which doesn't quite count
			double weeksUsed = Math.Max(daySpan.TotalDays / 7, 1);
			return kmSum / weeksUsed;
		}

		/// <summary>
		/// Average hours logged per week, including only with activities within the specified date range
		/// </summary>
		/// <param name="dates"></param>
		/// <returns></returns>
		private double GetUsageHoursPerWeek(IValueRange<DateTime> dates)
		{
			if (!equipmentItem.InUse)
				return 0;

			double hourSum = 0;
			DateTime firstUsed = dates.Upper.Date;
			foreach (IActivity a in equipmentItem.ActivitiesUsedWith)
			{
				if (a.StartTime >= dates.Lower && a.StartTime <= dates.Upper)
				{
					ActivityInfo info = ActivityInfoCache.Instance.GetInfo(a); 
					hourSum += info.Time.TotalHours;
					if (a.StartTime.Date < firstUsed)
						firstUsed = a.StartTime.Date;
				}
			}
			TimeSpan daySpan = dates.Upper.Date - firstUsed;
			// average, including first use day which doesn't quite count
			double weeksUsed = Math.Max(daySpan.TotalDays / 7, 1);
			return hourSum / weeksUsed;
		}
	}
}
