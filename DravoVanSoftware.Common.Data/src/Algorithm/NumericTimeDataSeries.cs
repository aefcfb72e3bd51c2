namespace DravoVanSoftware.Common.Data.Algorithm
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Static utility methods for summarizing and smoothing <see cref="T:DravoVanSoftware.Common.Data.INumericTimeDataSeries"/>'s.
    /// </summary>
    public class NumericTimeDataSeries
    {
        private NumericTimeDataSeries()
        {
        }

        #region Summary Methods
        /// <summary>
        /// The lowest value, or NaN for an empty series.
        /// </summary>
        public static float Min(INumericTimeDataSeries data)
        {
            float min = float.NaN;
            foreach (ITimeValueEntry<float> entry in data)
            {
                if (float.IsNaN(min) || entry.Value < min)
                    min = entry.Value;
            }
            return min;
        }

        /// <summary>
        /// The highest value, or NaN for an empty series.
        /// </summary>
        public static float Max(INumericTimeDataSeries data)
        {
            float max = float.NaN;
            foreach (ITimeValueEntry<float> entry in data)
            {
                if (float.IsNaN(max) || entry.Value > max)
                    max = entry.Value;
            }
            return max;
        }

        /// <summary>
        /// The time-weighted average: each step between two entries counts with the mean of its
        /// two values. A single entry is its own average; an empty series gives NaN.
        /// </summary>
        public static float Avg(INumericTimeDataSeries data)
        {
            if (data.Count == 0)
                return float.NaN;
            double sum = 0;
            double seconds = 0;
            for (int i = 1; i < data.Count; i++)
            {
                double step = data[i].ElapsedSeconds - (double)data[i - 1].ElapsedSeconds;
                sum += step * (data[i].Value + data[i - 1].Value) / 2;
                seconds += step;
            }
            if (seconds == 0)
            {
                foreach (ITimeValueEntry<float> entry in data)
                    sum += entry.Value;
                return (float)(sum / data.Count);
            }
            return (float)(sum / seconds);
        }

        /// <summary>
        /// The interpolated value at a time; before the start the first value, after the end the
        /// last one, NaN for an empty series.
        /// </summary>
        public static double ValueAtTime(DateTime time, INumericTimeDataSeries data)
        {
            if (data == null || data.Count == 0)
                return double.NaN;
            ITimeValueEntry<float> entry = data.GetInterpolatedValue(time);
            if (entry != null)
                return entry.Value;
            int pos = TimeDataSeries.FindPosOnOrBefore(data, time);
            return pos < 0 ? data[0].Value : data[pos].Value;
        }

        /// <summary>
        /// Summarizes the part of a series from start to end, leaving out the paused times.
        /// Entries below the cutoff (unless it is NaN) are left out of min, max and avg. The
        /// average is weighted by the unpaused seconds each entry holds until the next one. Every
        /// output is NaN when nothing is left.
        /// </summary>
        public static void MinMaxAvgRange(INumericTimeDataSeries data, DateTime start, DateTime end, IValueRangeSeries<DateTime> pauses, float cutoff,
            out float startValue, out float endValue, out float min, out float max, out float avg)
        {
            startValue = endValue = min = max = avg = float.NaN;
            if (data == null || data.Count == 0)
                return;
            startValue = (float)ValueAtTime(start, data);
            endValue = (float)ValueAtTime(end, data);

            double sum = 0, seconds = 0, plainSum = 0;
            int count = 0;
            for (int i = 0; i < data.Count; i++)
            {
                DateTime time = data.EntryDateTime(data[i]);
                if (time < start || time > end || (pauses != null && DateTimeRangeSeries.IsPaused(time, pauses)))
                    continue;
                float value = data[i].Value;
                if (float.IsNaN(value) || (!float.IsNaN(cutoff) && value < cutoff))
                    continue;
                if (count == 0 || value < min)
                    min = value;
                if (count == 0 || value > max)
                    max = value;
                count++;
                plainSum += value;
                DateTime next = i + 1 < data.Count ? data.EntryDateTime(data[i + 1]) : time;
                if (next > end)
                    next = end;
                double weight = pauses != null ? DateTimeRangeSeries.TimeNotPaused(time, next, pauses).TotalSeconds : (next - time).TotalSeconds;
                sum += value * weight;
                seconds += weight;
            }
            if (count > 0)
                avg = seconds > 0 ? (float)(sum / seconds) : (float)(plainSum / count);
        }
        #endregion

        #region Smoothing
        /// <summary>
        /// A trailing moving average: each entry becomes the mean of the entries of the seconds
        /// before it, itself included. Returns the lowest and highest smoothed values.
        /// </summary>
        public static INumericTimeDataSeries Smooth(INumericTimeDataSeries data, int seconds, out float min, out float max)
        {
            min = max = float.NaN;
            INumericTimeDataSeries result = new DravoVanSoftware.Common.Data.NumericTimeDataSeries();
            if (data == null || data.Count == 0)
                return result;
            result.AllowMultipleAtSameTime = data.AllowMultipleAtSameTime;
            Queue<ITimeValueEntry<float>> window = new Queue<ITimeValueEntry<float>>();
            double sum = 0;
            foreach (ITimeValueEntry<float> entry in data)
            {
                window.Enqueue(entry);
                sum += entry.Value;
                while (entry.ElapsedSeconds - window.Peek().ElapsedSeconds > seconds)
                {
                    sum -= window.Dequeue().Value;
                }
                float value = (float)(sum / window.Count);
                if (float.IsNaN(min) || value < min)
                    min = value;
                if (float.IsNaN(max) || value > max)
                    max = value;
                result.Add(data.EntryDateTime(entry), value);
            }
            return result;
        }
        #endregion
    }
}
