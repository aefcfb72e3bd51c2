/*
 * Static helpers measure how a span from start to end relates to a series of pause ranges. They
 * give the total paused time, the total unpaused time, the unpaused sub-ranges, the time reached
 * after a given amount of unpaused time, and whether one instant lies inside a pause. TimePaused
 * checks every pause. The other pause-walking methods stop at the first pause past the point of
 * interest, so they rely on the series being ordered by lower bound. No state is shared between
 * calls; each one reads only its arguments.
 */
using System;

namespace DravoVanSoftware.Common.Data.Algorithm
{
    public class DateTimeRangeSeries
    {
        /// <summary>
        /// The private constructor keeps callers from creating instances; every member is static.
        /// </summary>
        private DateTimeRangeSeries()
        {
        }

        public static TimeSpan TimePaused(DateTime start, DateTime end, IValueRangeSeries<DateTime> pauses)
        {
            TimeSpan pausedTime = TimeSpan.Zero;
            if (pauses.Count > 0)
            {
                // need to go through and count all of the paused times
                foreach (IValueRange<DateTime> pause in pauses)
                {
                    DateTime pauseStart = pause.Lower;
                    DateTime pauseEnd = pause.Upper;

                    // cap to start and end time
                    DateTime minTime = start;
                    // Each pause is clipped to the span, so a pause from 9:50 to 10:10 against a
                    // span starting at 10:00 adds 10 minutes. When start >= end, minTime >=
                    // maxTime for every pause and the result is zero.
                    if (pauseStart > minTime) minTime = pauseStart;
                    DateTime maxTime = end;
                    if (pauseEnd < maxTime) maxTime = pauseEnd;

                    // only count if there is any overlap
                    if (minTime < maxTime)
                        pausedTime += maxTime - minTime;
                }
            }
            return pausedTime;
        }

        public static TimeSpan TimeNotPaused(DateTime start, DateTime end, IValueRangeSeries<DateTime> pauses)
        {
            if (start >= end)
                return TimeSpan.Zero;

            TimeSpan pausedTime = TimeSpan.Zero;
            DateTime minTime, maxTime;
            foreach (IValueRange<DateTime> pause in pauses)
            {
                // Pauses are taken to be ordered by lower bound, so once one starts at or after
                // end, no later one can overlap the span.
                if (pause.Lower >= end)
                    break;

                if (pause.Upper > start)
                {
                    // cap to start and end time
                    minTime = pause.Lower;
                    if (start > minTime)
                        minTime = start;

                    maxTime = pause.Upper;
                    if (end < maxTime)
                        maxTime = end;

                    pausedTime += maxTime - minTime;
                }
            }
            // The result is the span length minus the clipped pause overlaps; for example,
            // 10:00–11:00 with a pause from 10:50 to 11:10 gives 60 - 10 = 50 minutes.
            return (end - start) - pausedTime;
        }

        public static IValueRangeSeries<DateTime> TimesNotPaused(DateTime start, DateTime end, IValueRangeSeries<DateTime> pauses)
        {
            if (start >= end)
                return new ValueRangeSeries<DateTime>();

            IValueRangeSeries<DateTime> timesNotPaused = new ValueRangeSeries<DateTime>();
            if (pauses.Count == 0)
            {
                timesNotPaused.Add(new ValueRange<DateTime>(start, end));
                return timesNotPaused;
            }
            // lastTimeNotPaused marks where the current unpaused stretch began. For a span of
            // 10:00–11:00 with pauses 10:10–10:20 and 10:50–11:10, the output is 10:00–10:10 and
            // 10:20–10:50. The second pause moves the marker to 11:10, which ends the loop and
            // skips the trailing range.
            DateTime lastTimeNotPaused = start, pauseTime;
            foreach (IValueRange<DateTime> pause in pauses)
            {
                if (pause.Lower >= end)
                    break;

                if (pause.Upper > start)
                {
                    pauseTime = pause.Lower;
                    // A pause that begins at or before the marker, such as one straddling start,
                    // adds no range and only moves the marker to its upper bound.
                    if (pauseTime > lastTimeNotPaused)
                        timesNotPaused.Add(new ValueRange<DateTime>(lastTimeNotPaused, pauseTime));
                    lastTimeNotPaused = pause.Upper;
                    if (lastTimeNotPaused >= end)
                        break;
                }
            }
            if (lastTimeNotPaused < end)
                timesNotPaused.Add(new ValueRange<DateTime>(lastTimeNotPaused, end));

            return timesNotPaused;
        }

        public static DateTime AddTimeAndPauses(DateTime start, TimeSpan elapsed, IValueRangeSeries<DateTime> pauses)
        {
            // end walks forward over the pauses while left holds the unpaused time still to be
            // spent. The result is start plus elapsed plus every pause that falls before the
            // running finish.
            DateTime end = start;
            TimeSpan left = elapsed;
            DateTime fakeEnd;
            foreach (IValueRange<DateTime> pause in pauses)
            {
                fakeEnd = end.Add(left);
                // fakeEnd is the finish if no further pause intervened; a pause starting at or
                // after it cannot delay the result.
                if (pause.Lower >= fakeEnd)
                    break;

                if (pause.Upper > end)
                {
                    // Only the stretch before the pause uses up elapsed time. For start 10:00,
                    // elapsed 30 min and a pause from 10:10 to 10:20, left drops to 20 min, end
                    // jumps to 10:20, and the result is 10:40. A pause already under way at end
                    // uses up nothing and just moves end to its upper bound.
                    if (pause.Lower > end)
                        left -= (pause.Lower - end);
                    end = pause.Upper;
                }
            }
            end = end.Add(left);
            return end;
        }

        public static bool IsPaused(DateTime time, IValueRangeSeries<DateTime> pauses)
        {
            foreach (IValueRange<DateTime> pause in pauses)
            {
                // Both bounds are exclusive, so a time exactly at a pause's start or end counts as
                // not paused.
                if (time > pause.Lower && time < pause.Upper)
                    return true;
                if (time < pause.Lower)
                    break;
            }
            return false;
        }

        public static DateTime Earliest(DateTime date1, DateTime date2)
        {
            // On equal dates, both Earliest and Latest return date1.
            if (date2 < date1)
                return date2;
            return date1;
        }

        public static DateTime Latest(DateTime date1, DateTime date2)
        {
            if (date2 > date1)
                return date2;
            return date1;
        }
    }
}
