/*
 * Supplies chart axis formatters that turn a minimum pixel gap and a pixels-per-value scale into a
 * rounded tick step, and then turn values into label text. Each formatter's TickValueSpacing
 * stores what it decided (decimal places, whether to show hundredths, which date pattern) in
 * instance fields, and its TickLabel reads those fields back. Spacing must therefore be computed
 * before labels are drawn, and sharing one instance between axes mixes their settings. Default
 * holds the 1-2-2.5-5-10 step rule that General and Percent share. SecondsToTime, DaysToDate and
 * Category use their own step tables.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Threading;

namespace DravoVanSoftware.Common.Visuals.Chart
{
	public class Formatter
	{
		public class Default
		{
			/// <summary>
			/// Divides the pixel gap by the scale to get the smallest acceptable step in value
			/// units. It splits that into a mantissa in [1,10) and a power of ten, then rounds the
			/// mantissa up to 1, 2, 2.5, 5 or 10. Each division below 1 adds a decimal to both
			/// precisions, a 2.5 step below 10 needs one more tick decimal, and rounding up to 10
			/// removes one from both.
			/// </summary>
			public static double TickValueSpacing(int minPixelSpacing, double pixelsPerValue, 
				out int tickPrecision, out int valuePrecision)
			{
				double spacing = minPixelSpacing / pixelsPerValue;
				double mantissa;
				double exponent;
				tickPrecision = 0;
				valuePrecision = 1;

				// Example: 40 px at 0.5 px per value gives spacing 80, so mantissa 8 and exponent
				// 10; the last branch returns 100 with tickPrecision -1, which TickLabel treats as
				// zero decimals.
				if (spacing >= 10)
				{
					mantissa = spacing;
					exponent = 1;
					while (mantissa >= 10)
					{
						mantissa /= 10;
						exponent *= 10;
					}
				}
				else if (spacing >= 1.0)
				{
					mantissa = spacing;
					exponent = 1;
				}
				else
				{
					// Example: spacing 0.03 loops twice to mantissa 3 and exponent 0.01, leaving
					// tickPrecision 2 and valuePrecision 3; the 5 branch then returns 0.05.
					mantissa = spacing;
					exponent = 1;
					while (mantissa < 1)
					{
						mantissa *= 10;
						exponent /= 10;
						tickPrecision++;
						valuePrecision++;
					}
				}

				double spacing2 = 1;

				if (mantissa == 1)
				{
					spacing2 = exponent;
				}
				else if (mantissa <= 2)
				{
					spacing2 = 2 * exponent;
				}
				else if (mantissa <= 2.5)
				{
					spacing2 = 2.5 * exponent;
					// Steps of 2.5 or 0.25 carry one more digit than their exponent shows, e.g.
					// spacing 2.5 returns 2.5 with tickPrecision 1, while 25 needs no extra digit.
					if (exponent <= 1)
					{
						tickPrecision++;
					}
				}
				else if (mantissa <= 5)
				{
					spacing2 = 5 * exponent;
				}
				else
				{
					spacing2 = 10 * exponent;
					tickPrecision--;
					valuePrecision--;
				}

				return spacing2;
			}

			/// <summary>
			/// Builds a custom pattern of 0 followed by tickPrecision zeros after a point, so
			/// precision 2 gives 0.00; zero or negative precision prints whole numbers.
			/// </summary>
			public static string TickLabel(double value, int tickPrecision)
			{
				string tmpLabel = "0";
				if (tickPrecision > 0)
				{
					tmpLabel += "." + new string('0', tickPrecision);
				}
				return value.ToString(tmpLabel);
			}
		}

		public class General : IAxisFormatter
		{
			private string format="0.";
			private int tickPrecision;
			private int  valuePrecision = 1;
			private int minPrecision;

			public General() : this(0)
			{
			}

			public General(int minPrecision)
			{
				this.minPrecision = minPrecision;
			}

			public int MinPrecision
			{
				get
				{
					return minPrecision;
				}
				set
				{
					minPrecision = value;
				}
			}

			/// <summary>
			/// Stores the precisions from the shared rule for later Label calls, so it must run
			/// before labels are requested.
			/// </summary>
			public virtual double TickValueSpacing(int minPixelSpacing, double pixelsPerValue)
			{
				return Default.TickValueSpacing(minPixelSpacing, pixelsPerValue, 
					out tickPrecision, out valuePrecision);
			}

			public virtual string TickLabel(double value, Graphics graphics)
			{
				return this.Label(value, tickPrecision);
			}

			public virtual string ValueLabel(double value, Graphics graphics)
			{
				return this.Label(value, tickPrecision);
			}

			public virtual string DiffLabel(double value, Graphics graphics)
			{
				return this.ValueLabel(value, graphics);
			}

			/// <summary>
			/// Uses the standard N format with the larger of the given precision and MinPrecision,
			/// e.g. precision 1 and MinPrecision 2 give N2, so 1234.5 shows as 1,234.50 in an
			/// English culture; a negative precision becomes N0.
			/// </summary>
			private string Label(double value, int precision)
			{
				precision = Math.Max(precision, minPrecision);

				string format = "N";
				if (precision > 0)
				{
					format += precision;
				}
				else
				{
					format += "0";
				}
				return value.ToString(format);
			}
		}

		/// <summary>
		/// Appends a percent sign to the value as given, without scaling by 100. Tick labels use
		/// the tick precision and value labels the value precision, which is one decimal more
		/// except after a 2.5 or 0.25 step, where they match.
		/// </summary>
		public class Percent : IAxisFormatter
		{
			private int tickPrecision;
			private int  valuePrecision = 1;

			public double TickValueSpacing(int minPixelSpacing, double pixelsPerValue)
			{
				return Default.TickValueSpacing(minPixelSpacing, pixelsPerValue, 
					out tickPrecision, out valuePrecision);
			}

			public string TickLabel(double value, Graphics graphics)
			{
				return Default.TickLabel(value, tickPrecision) + " %";
			}

			public string ValueLabel(double value, Graphics graphics)
			{
				return Default.TickLabel(value, valuePrecision) + " %";
			}

			public string DiffLabel(double value, Graphics graphics)
			{
				return this.ValueLabel(value, graphics);
			}
		}

		public class SecondsToTime : IAxisFormatter
		{
			private bool bShowFraction;

			/// <summary>
			/// Picks a step that divides a minute or hour evenly. Below half a second it uses a
			/// decimal fraction and turns on hundredths in labels, up to 60 s a fraction of a
			/// minute, up to 60 min the same table in minutes, and beyond that 2, 5 or 10 hours.
			/// Example: 90 s becomes 1.5 min, rounded up to 2, so 120 s.
			/// </summary>
			public virtual double TickValueSpacing(int minPixelSpacing, double pixelsPerValue)
			{
				double spacing = minPixelSpacing / pixelsPerValue;
				bShowFraction = false;

				if (spacing <= 0.5) 
				{
					bShowFraction = true;
					if (spacing <= 0.01) return 0.01;
					if (spacing <= 0.02) return 0.02;
					if (spacing <= 0.05) return 0.05;
					if (spacing <= 0.1) return 0.1;
					if (spacing <= 0.2) return 0.2;
					if (spacing <= 0.25) return 0.25;
					return 0.5;
				}

				if (spacing <= 60) 
				{
					return FractionOfSixty(spacing);
				}

				spacing /= 60;
				if (spacing <= 60) 
				{
					return FractionOfSixty(spacing) * 60;
				}

				spacing /= 60;
				if (spacing < 2) return 2*3600;
				if (spacing < 5) return 5*3600;
				return 10*3600;
			}

			public virtual string TickLabel(double value, Graphics graphics)
			{
				if (bShowFraction)
				{
					// Rounding first stops the split below from truncating, e.g. 59.6 becomes 60
					// and prints as 1:00 rather than 0:59.
					value = Math.Round(value, 2);
				}
				else
				{
					value = Math.Round(value);
				}

				string negative = "";
				if (value < 0)
				{
					negative = "-";
					value = - value;
				}

				// Example: 3725 s gives h 1, m 2, s 5 and the label 1:02:05; with fractions on,
				// 65.37 gives 1:05.37.
				int h = (int) (value / 3600);
				int m = (int) (value - h *60 * 60) / 60;
				int s = (int) (value - h * 60 * 60 - m * 60);

				string fraction = "";
				if (bShowFraction)
				{
					double tmp = 100 * (value - (h * 60 * 60 + m * 60 + s));
					fraction = "." + tmp.ToString("00");
				}

				try
				{
					// Any exception while building the TimeSpan yields an empty label instead of
					// propagating.
					TimeSpan ts = new TimeSpan(0, h, m, s, 0);

					if (value < 600) return negative + ts.Minutes.ToString("0") + ":" + ts.Seconds.ToString("00") + fraction;
					if (value < 3600) return negative + ts.Minutes.ToString("00") + ":" + ts.Seconds.ToString("00") + fraction;
					if (value < 36000) return negative + ts.Hours.ToString("0") + ":" +
						ts.Minutes.ToString("00") + ":"  + ts.Seconds.ToString("00")  + fraction;

					// TimeSpan.Hours wraps at 24, so long durations use the floored TotalHours,
					// e.g. 90000 s prints 25:00:00.
					return negative + ((int) Math.Floor(ts.TotalHours)).ToString("0") + ":" +
						ts.Minutes.ToString("00") + ":" + ts.Seconds.ToString("00") + fraction;
				}
				catch (Exception  ) 
				{
					return "";
				}
			}

			public string ValueLabel(double value, Graphics graphics)
			{
				return this.TickLabel(value, graphics);
			}

			public string DiffLabel(double value, Graphics graphics)
			{
				return this.ValueLabel(value, graphics);
			}


			/// <summary>
			/// Rounds up to the next of 1, 2, 5, 10, 15, 20, 30 or 60, each a divisor of 60, so
			/// ticks land on whole minutes or hours.
			/// </summary>
			protected double FractionOfSixty(double value)
			{
				if (value <= 1) return 1;
				if (value <= 2) return 2;
				if (value <= 5) return 5;
				if (value <= 10) return 10;
				if (value <= 15) return 15;
				if (value <= 20) return 20;
				if (value <= 30) return 30;
				return 60;
			}
		}

		public class DaysToDate : IAxisFormatter
		{
			protected DateTime epoch;
			private string monthDayFormat = "MM/dd";
			protected enum LabelFormat { DayMonth, MonthYear, MonthYr, Year}
			protected LabelFormat labelFormat;

			/// <summary>
			/// Values are day offsets from epoch. When the first d or D in the culture's month-day
			/// pattern has a lower index than the first m or M, labels use dd/MM instead of MM/dd.
			/// </summary>
			public DaysToDate(DateTime epoch)
			{
				this.epoch = epoch;
				string pattern = Thread.CurrentThread.CurrentCulture.DateTimeFormat.MonthDayPattern;
				int i1 = pattern.IndexOfAny("mM".ToCharArray());
				int i2 = pattern.IndexOfAny("dD".ToCharArray());
				if (i2 < i1) 
				{
					monthDayFormat = "dd/MM";
				}
			}

			/// <summary>
			/// Returns a January 1 that falls on the given weekday (1940 on a Monday, 1970 on a
			/// Thursday and so on), so day offset 0 and every multiple of 7 land on that weekday.
			/// </summary>
			public static DateTime Epoch(DayOfWeek dow)
			{
				switch (dow)
				{
					case DayOfWeek.Monday:
						return new DateTime(1940, 1, 1);
					case DayOfWeek.Tuesday:
						return new DateTime(1980, 1, 1);
					case DayOfWeek.Wednesday:
						return new DateTime(1930, 1, 1);
					case DayOfWeek.Thursday:
						return new DateTime(1970, 1, 1);
					case DayOfWeek.Friday:
						return new DateTime(1960, 1, 1);
					case DayOfWeek.Saturday:
						return new DateTime(1910, 1, 1);
					case DayOfWeek.Sunday:
					default:
						return new DateTime(1950, 1, 1);
				}
			}

			/// <summary>
			/// Steps use average lengths, with 30.4375 days per month (365.25 / 12). Within each
			/// month band the label switches from MMM yyyy to the shorter MMM yy when spacing is
			/// close to the step, because ticks are then only just wider than the minimum gap.
			/// Example: spacing 30 returns one month with MonthYr.
			/// </summary>
			public double TickValueSpacing(int minPixelSpacing, double pixelsPerValue)
			{
				double spacing = minPixelSpacing/pixelsPerValue;
        
				if (spacing <= 1.3) 
				{
					labelFormat = LabelFormat.DayMonth;
					return 1; // days
				}
				if (spacing <= 10) 
				{
					labelFormat = LabelFormat.DayMonth;
					return 7; // week
				}
				if (spacing <= 26) 
				{
					labelFormat = LabelFormat.MonthYear;
					return 30.4375; // month
				}
				if (spacing <= 34) 
				{
					labelFormat = LabelFormat.MonthYr;
					return 30.4375; // month
				}
				if (spacing <= 84) 
				{
					labelFormat = LabelFormat.MonthYear;
					return 30.4375 * 3; // 3 months
				}
				if (spacing <= 103) 
				{
					labelFormat = LabelFormat.MonthYr;
					return 30.4375 * 3; // 3 months
				}
				if (spacing <= 178) 
				{
					labelFormat = LabelFormat.MonthYear;
					return 30.4375 * 6; // 6 months
				}
				if (spacing <= 230) 
				{
					labelFormat = LabelFormat.MonthYr;
					return 30.4375 * 6; // 6 months
				}
				if (spacing <= 450) 
				{
					labelFormat = LabelFormat.Year;
					return 365.25; // year
				}
				if (spacing <= 900) 
				{
					labelFormat = LabelFormat.Year;
					return 2 * 365.25; // 2 years
				}
				labelFormat = LabelFormat.Year;
				return 5 * 365.25; // 5 years
			}

			public string TickLabel(double value, Graphics graphics)
			{
				switch (labelFormat)
				{
					case LabelFormat.DayMonth:
						DateTime dt1 = this.epoch.AddDays(value);
						return (dt1.ToString(monthDayFormat));
					case LabelFormat.MonthYear:
						DateTime dt2 = this.epoch.AddDays(value + 5);	// a good average
						return (dt2.ToString("MMM yyyy"));
					case LabelFormat.MonthYr:
						DateTime dt3 = this.epoch.AddDays(value + 5);	// a good average
						return (dt3.ToString("MMM yy"));
					case LabelFormat.Year:
					default:
						return (this.epoch.AddDays(value + 5)).ToString("yyyy");
				}
			}

			public string ValueLabel(double value, Graphics graphics)
			{
				// Adding half a day before taking the date rounds a fractional offset to the
				// nearest day instead of truncating it.
				return (this.epoch.AddDays(value + 0.5)).ToShortDateString();
			}

			public string DiffLabel(double value, Graphics graphics)
			{
				// Differences are shown as plain day counts, rounded.
				return Math.Round(value).ToString();
			}
		}

		public class Category : IAxisFormatter
		{
			private ArrayList categoryLabels = new ArrayList();
			private ArrayList keys = new ArrayList();

			public Category(ArrayList categoryLabels)
			{
				this.categoryLabels = categoryLabels;
			}

			/// <summary>
			/// The one-argument constructor leaves Keys as an empty list; keys are stored and
			/// exposed but not read by the label methods.
			/// </summary>
			public Category(ArrayList categoryLabels, ArrayList keys)
			{
				this.categoryLabels = categoryLabels;
				this.keys = keys;
			}

			public double TickValueSpacing(int minPixelSpacing, double pixelsPerValue)
			{
				return 1; // every category
			}

			/// <summary>
			/// Truncates the value to an index into categoryLabels, so with a step of 1 each whole
			/// value names one category; indexes outside the list give an empty string.
			/// </summary>
			public string TickLabel(double value, Graphics graphics)
			{
				int index = (int) value;
				if (index >= 0 && index < categoryLabels.Count)
				{
					return categoryLabels[index].ToString();
				}
				else
				{
					return "";
				}
			}

			public string ValueLabel(double value, Graphics graphics)
			{
				return "";
			}

			public string DiffLabel(double value, Graphics graphics)
			{
				return "";
			}

			public ArrayList CategoryLabels
			{
				get {return this.categoryLabels;}
			}

			public ArrayList Keys
			{
				get {return this.keys;}
			}
		}
	}
}
