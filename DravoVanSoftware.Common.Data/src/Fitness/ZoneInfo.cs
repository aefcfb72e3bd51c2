/*
 * Holds the intervals assigned to one zone and the figures derived from them: time outside pauses,
 * distance covered, elevation change and heart rate. The caller adds intervals to Times and
 * accumulates elevation first. CalculateTotals then turns the intervals into totals and adds time,
 * distance and elevation into a shared total ZoneInfo. Percent compares this zone's time with that
 * total, so it is only meaningful after every zone that shares the total has been calculated.
 */
using System;
using DravoVanSoftware.Common.Data.Algorithm;

namespace DravoVanSoftware.Common.Data.Fitness
{
    public class ZoneInfo
    {
        #region Private Members
        /// <summary>
        /// Time ranges spent in the zone; the unpaused duration of each range feeds the totals.
        /// </summary>
        private IValueRangeSeries<DateTime> times = new ValueRangeSeries<DateTime>();
        private INamedLowHighZone zone;
        private TimeSpan totalTime = TimeSpan.Zero;
        private double totalDistance;
        /// <summary>
        /// The aggregate that this zone's sums are added into; it refers to this same instance when
        /// the zone is itself the total.
        /// </summary>
        private ZoneInfo totalInfo;
        private double elevationChangeMeters;
        private double averageHeartRate;
        private double maximumHeartRate;
        #endregion

        #region Constructors
        public ZoneInfo(INamedLowHighZone zone, ZoneInfo totalInfo)
        {
            this.zone = zone;
            if (totalInfo == null)
            {
                // A zone without a parent is its own total, so its Percent is 1 whenever it has
                // any time.
                totalInfo = this;
            }
            this.totalInfo = totalInfo;
        }
        #endregion
        #region Public Properties
        public INamedLowHighZone Zone
        {
            get { return zone; }
        }
        public string Name
        {
            get { return zone.Name; }
        }
        public IValueRangeSeries<DateTime> Times
        {
            get { return times; }
        }
        public TimeSpan TotalTime
        {
            get { return totalTime; }
            internal set {totalTime = value;}
        }

        public double TotalDistanceMeters
        {
            get { return totalDistance; }
            internal set { totalDistance = value; }
        }

        public double ElevationChangeMeters
        {
            get { return elevationChangeMeters; }
            internal set { elevationChangeMeters = value; }
        }
        public double AverageHeartRate
        {
            get { return averageHeartRate; }
            internal set { averageHeartRate = value; }
        }
        public double MaximumHeartRate
        {
            get { return maximumHeartRate; }
            internal set { maximumHeartRate = value; }
        }
        public double Percent
        {
            get
            {
                // Returns a fraction from 0 to 1, not a percentage: 600 s in this zone against
                // 2400 s in the total gives 0.25. With no total time it returns 0 instead of
                // dividing by zero.
                if (totalInfo.TotalTime.TotalSeconds > 0)
                {
                    return TotalTime.TotalSeconds / totalInfo.TotalTime.TotalSeconds;
                }
                return 0;
            }
        }
        public ZoneInfo TotalInfo
        {
            get { return totalInfo; }
        }
        #endregion

        #region Internal Members

        // should be called only after all intervals and times are set in the Zone Info
        internal void CalculateTotals(IValueRangeSeries<DateTime> pauses, INumericTimeDataSeries movingDistanceTrack, INumericTimeDataSeries smoothedHeartRateTrack)
        {
            // Time and distance are reset here, but elevation, maximum heart rate and the total's
            // sums are not, so a second call on the same zone would count those again.
            totalTime = TimeSpan.Zero;
            totalDistance = 0;
            DateTime lastTime = DateTime.MinValue;
            if (movingDistanceTrack != null && movingDistanceTrack.Count > 0)
            {
                // The time of the last distance sample; ranges are clipped to it so interpolation
                // is never asked for a time after the final sample.
                lastTime = movingDistanceTrack.EntryDateTime(movingDistanceTrack[movingDistanceTrack.Count - 1]);
            }

            double totalHRSeconds = 0;
            double totalHR = 0;
            foreach (IValueRange<DateTime> range in times)
            {
                // Only the part of the range outside pauses counts; a fully paused range adds
                // nothing to time, distance or heart rate.
                TimeSpan timeDelta = DateTimeRangeSeries.TimeNotPaused(range.Lower, range.Upper, pauses);
                if (timeDelta.TotalSeconds > 0)
                {
                    totalTime += timeDelta;

                    // calculate distance for this range, capping it at the Stop Time
                    if (movingDistanceTrack != null && movingDistanceTrack.Count > 0)
                    {
                        DateTime lower = range.Lower;
                        DateTime upper = range.Upper;
                        if (lower < movingDistanceTrack.StartTime) lower = movingDistanceTrack.StartTime;
                        if (upper > lastTime) upper = lastTime;

                        ITimeValueEntry<float> startDistance = movingDistanceTrack.GetInterpolatedValue(lower);
                        ITimeValueEntry<float> endDistance = movingDistanceTrack.GetInterpolatedValue(upper);
                        // Only forward progress is added, so a flat or falling stretch of the
                        // distance track adds nothing for the range.
                        if (startDistance != null && endDistance != null && endDistance.Value > startDistance.Value)
                        {
                            totalDistance += endDistance.Value - startDistance.Value;
                        }
                    }

                    // calculate HR for the range
                    if (smoothedHeartRateTrack != null && smoothedHeartRateTrack.Count > 0)
                    {
                        float startValue = 0;
                        float endValue = 0;
                        float minimum = 0;
                        float timeSeriesMax = 0;
                        float timeSeriesAvg = 0;

                        // Gets the minimum, maximum and average heart rate over the range with
                        // pauses excluded; NaN is passed as the fallback and is checked below, so
                        // ranges with no usable heart rate are skipped.
                        Algorithm.NumericTimeDataSeries.MinMaxAvgRange(smoothedHeartRateTrack, range.Lower, range.Upper, pauses, Single.NaN, out startValue, out endValue, out minimum, out timeSeriesMax, out timeSeriesAvg);
                        if (!Single.IsNaN(timeSeriesMax))
                        {
                            // The maximum starts at 0, so the first real value always replaces it.
                            MaximumHeartRate = Math.Max(MaximumHeartRate, timeSeriesMax);
                        }
                        if (!Single.IsNaN(timeSeriesAvg))
                        {
                            // The average is weighted by unpaused seconds: 60 s at 140 and 120 s
                            // at 150 give (8400 + 18000) / 180 ≈ 146.7.
                            totalHR += timeSeriesAvg * timeDelta.TotalSeconds;
                            totalHRSeconds += timeDelta.TotalSeconds;
                        }
                    }
                }
            }

            // With no heart-rate data the average keeps its previous value, which is 0 for a new
            // instance.
            if (totalHRSeconds > 0)
            {
                averageHeartRate = totalHR / totalHRSeconds;
            }

            // Adds this zone's sums into the shared total that Percent divides by.
            totalInfo.ElevationChangeMeters += ElevationChangeMeters;
            totalInfo.TotalDistanceMeters += TotalDistanceMeters;
            totalInfo.TotalTime += TotalTime;
        }
        #endregion
    }
}
