/*
 * Maps a distance back to the time it was reached, on a track whose values are distances in
 * meters, by linear interpolation between the two neighboring entries. The search scans forward
 * for the first entry at or past the distance, so it relies on values never decreasing along the
 * series. Out-of-range distances are clamped to the start time or to the last entry's time.
 */
using System;

namespace DravoVanSoftware.Common.Data
{
    public class DistanceDataTrack: NumericTimeDataSeries, IDistanceDataTrack
    {
        public DistanceDataTrack()
            : base()
        {
        }

        public DistanceDataTrack(INumericTimeDataSeries dataSeries)
            : base(dataSeries)
        {
        }

        public DateTime GetTimeAtDistanceMeters(double distance)
        {
            // Negative distances and tracks with fewer than two entries return the start time.
            if (distance < 0 || Count < 2)
                return StartTime;

            if (distance > this[Count-1].Value)
                return StartTime.AddSeconds(this[Count-1].ElapsedSeconds);


            for (int i = 1; i < Count; i++)
            {
                if (this[i].Value == distance)
                    return StartTime.AddSeconds(this[i].ElapsedSeconds);

                if (this[i].Value > distance)
                {
                    float from = this[i - 1].Value;
                    float to = this[i].Value;
                    // A flat segment gives no single time, so the later entry's time is used.
                    if (from == to)
                        return StartTime.AddSeconds(this[i].ElapsedSeconds);

                    // For entries (0 s, 0 m) and (10 s, 100 m) with distance 25, percent is 0.25
                    // and the result is 2.5 s after start.
                    double percent = (distance - from) / (to - from);
                    double fromSecs = this[i-1].ElapsedSeconds;
                    double toSecs = this[i].ElapsedSeconds;

                    return StartTime.AddSeconds(fromSecs).AddSeconds(percent * (toSecs - fromSecs));
                }
            }
            return StartTime.AddSeconds(this[Count-1].ElapsedSeconds);
        }
    }
}
