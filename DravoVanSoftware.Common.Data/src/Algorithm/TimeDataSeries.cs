namespace DravoVanSoftware.Common.Data.Algorithm
{
    using System;

    /// <summary>
    /// Static utility methods for manipulating <see cref="T:DravoVanSoftware.Common.Data.Algorithm.ITimeDataSeries`1"/>'s.
    /// </summary>
    public class TimeDataSeries
    {
        private TimeDataSeries()
        {
        }

        #region Find Methods
        /// <summary>
        /// For a time-sorted data series, find the item at or before the specified time.
        /// </summary>
        /// <typeparam name="T">the type of data in the series</typeparam>
        /// <param name="data">the series to search</param>
        /// <param name="date">the time to search for</param>
        /// <returns>index of the matched position/item, or -1 if not available</returns>
        public static int FindPosOnOrBefore<T>(ITimeDataSeries<T> data, DateTime date)
        {
            if (data == null || data.Count == 0)
            {
                return -1;
            }

            // The series start is stored in UTC, so the time is compared in UTC as in Add.
            date = date.ToUniversalTime();
            if (date < data.StartTime)
            {
                return -1;
            }

            // Whole seconds since the series start; a fractional part is truncated, so 2.9 s
            // searches as 2 s. Dates before the start already returned -1.
            int elapsedSecondsAtStart = (int)(date - data.StartTime).TotalSeconds;

            int left = 0;
            int middle = 0;
            int right = data.Count - 1;

            // Binary split to find the element desired.
            while (left <= right)
            {
                middle = (left + right) / 2;
                // Elapsed seconds are compared as unsigned, so the series is assumed to be sorted
                // by non-negative elapsed time.
                if ((uint)data[middle].ElapsedSeconds > elapsedSecondsAtStart)
                {
                    right = middle - 1;
                }
                else if ((uint)data[middle].ElapsedSeconds < elapsedSecondsAtStart)
                {
                    left = middle + 1;
                }
                else
                {
                    return middle;
                }
            }

            // Step back when the last probe landed after the requested time.
            if ((uint)data[middle].ElapsedSeconds >= elapsedSecondsAtStart && middle > 0)
            {
                middle--;
            }

            // Sanity check
            if ((uint)data[middle].ElapsedSeconds >= elapsedSecondsAtStart)
            {
                throw new Exception("FindPosOnOrBefore: Didn't find element properly.");
            }

            return middle;
        }
        #endregion
    }
}
