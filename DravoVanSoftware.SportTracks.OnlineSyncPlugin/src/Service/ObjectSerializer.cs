/*
 * Write-only Json.NET converter base for upload payloads. Its helpers omit a property entirely
 * when the value is NaN, zero or an empty string. It also formats dates and offset timestamps as
 * strings.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;  

namespace DravoVanSoftware.SportTracks.OnlineSyncPlugin.Service
{
	abstract class ObjectSerializer : JsonConverter
	{
		/// <summary>
		/// The serializers only write upload data; replies are read as JObject.
		/// </summary>
		public override bool CanRead
		{
			get { return false; }
		}

		/// <summary>
		/// Since CanRead is false, Json.NET does not route deserialization here; reaching this
		/// throws.
		/// </summary>
		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Skips zero and, through WriteNameFloatValue, NaN as well, so a value of 0 produces no
		/// property at all.
		/// </summary>
		protected void WriteNameFloatZeroValue(JsonWriter writer, string name, float value)
		{
			if (value == 0) return;
			WriteNameFloatValue(writer, name, value);
		}

		protected void WriteNameFloatValue(JsonWriter writer, string name, float value)
      {
			if (float.IsNaN(value)) return;
         writer.WritePropertyName(name);
         writer.WriteValue(value);
		}

		protected void WriteNameDoubleValue(JsonWriter writer, string name, double value)
      {
			if (double.IsNaN(value)) return;
         writer.WritePropertyName(name);
         writer.WriteValue(value);
      }

      /// <summary>
      /// An empty string writes nothing, so the name is not emitted either.
      /// </summary>
      protected void WriteNameStringValue(JsonWriter writer, string name, string value)
		{
			if (value.Length == 0) return;
         writer.WritePropertyName(name);
         writer.WriteValue(value);
      }

      /// <summary>
      /// Formats as year-month-day with zero-padded month and day, such as "2010-03-07".
      /// </summary>
      protected static string ToDate(DateTime date)
      {
			return date.Year.ToString() + "-" + date.Month.ToString("00") + "-" + date.Day.ToString("00");
		}

		/// <summary>
		/// Shifts the time by the offset before formatting. For example, 10:00:00 with +90 minutes
		/// gives "…T11:30:00+01:30", and -330 minutes gives hours 5, minutes 30 and a "-05:30"
		/// suffix.
		/// </summary>
		protected static string ToDateTime(DateTime time, TimeSpan timezone)
		{
			time = time.AddMinutes(timezone.TotalMinutes);
			string str = time.Year.ToString() + "-" + time.Month.ToString("00") + "-" + time.Day.ToString("00") + "T" +
				time.Hour.ToString("00") + ":" + time.Minute.ToString("00") + ":" + time.Second.ToString("00");
			int offsetMinutes = (int)timezone.TotalMinutes;
			str += offsetMinutes >= 0 ? "+" : "-";
			offsetMinutes = Math.Abs(offsetMinutes);
			int offsetHours = offsetMinutes / 60;
			offsetMinutes -= offsetHours * 60;
			str += offsetHours.ToString("00") + ":" + offsetMinutes.ToString("00");
			return str;
		}
	}
}
