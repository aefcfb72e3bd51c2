/*
 * Checks GPS routes with their distance tracks, bounds and text, numeric time series with
 * interpolation and summaries, trailing-window smoothing, range summaries that leave out pauses
 * and low values, and the merging of pause ranges with the time arithmetic built on them. Every
 * sample sits at a whole-second offset from one fixed UTC start, so each expected time and
 * weighted average can be worked out by hand.
 */
using System;
using System.Linq;
using DravoVanSoftware.Common.Data.Algorithm;
using DravoVanSoftware.Common.Data.GPS;
using Xunit;

namespace DravoVanSoftware.Common.Data.Tests
{
    public class SeriesTests
    {
        /// <summary>
        /// A fixed UTC start keeps every timestamp the same on each run, whatever the local clock
        /// or time zone.
        /// </summary>
        static readonly DateTime Start = new DateTime(2026, 5, 1, 8, 0, 0, DateTimeKind.Utc);

        [Fact]
        public void GpsRouteGivesDistanceTrackBoundsAndText()
        {
            GPSRoute route = new GPSRoute();
            route.Add(Start, new GPSPoint(47f, 8f, 400));
            route.Add(Start.AddSeconds(60), new GPSPoint(47.01f, 8f, 410));
            route.Add(Start.AddSeconds(120), new GPSPoint(47.01f, 8.01f, 420));

            IDistanceDataTrack track = route.GetDistanceMetersTrack();
            Assert.Equal(3, track.Count);
            // 0.01° of latitude is about 1.11 km, so the cumulative distance at the second point
            // must fall between 1100 and 1125 m.
            Assert.InRange(track[1].Value, 1100, 1125);
            // The last entry of the distance track equals the route's total distance.
            Assert.Equal(route.TotalDistanceMeters, track[2].Value, 1);
            // Half the first leg's distance is reached halfway through its 60 seconds, so the
            // lookup interpolates to 30 s.
            Assert.Equal(Start.AddSeconds(30), track.GetTimeAtDistanceMeters(track[1].Value / 2));

            GPSBounds bounds = GPSBounds.FromGPSRoute(route);
            // North is the largest latitude, 47.01, and west is the smallest longitude, 8.
            Assert.Equal(47.01f, bounds.NorthLatitudeDegrees, 4);
            Assert.Equal(8f, bounds.WestLongitudeDegrees, 4);
            Assert.True(bounds.Contains(new GPSLocation(47.005f, 8.005f)));
            Assert.False(bounds.Contains(new GPSLocation(46.9f, 8.005f)));

            // 47.5° is 47° 30'. The "m0" text is split at its comma, and only the latitude part is
            // checked.
            Assert.Equal("47° 30' 00'' N", GPSLocation.ToString(new GPSLocation(47.5f, 8f), "m0").Split(',')[0].Trim());
            // At 30 s the point lies halfway between the first two samples: latitude (47 + 47.01)
            // / 2 = 47.005 and elevation (400 + 410) / 2 = 405.
            IGPSPoint middle = route.GetInterpolatedValue(Start.AddSeconds(30)).Value;
            Assert.Equal(47.005f, middle.LatitudeDegrees, 4);
            Assert.Equal(405f, middle.ElevationMeters, 3);
        }

        [Fact]
        public void NumericSeriesSwitchesStorageInterpolatesAndSummarizes()
        {
            NumericTimeDataSeries series = new NumericTimeDataSeries();
            series.Add(Start, 100);
            series.Add(Start.AddSeconds(10), 120);
            series.Add(Start.AddSeconds(20), 140.5f);
            Assert.Equal(140.5f, series[2].Value);
            // 5 s lies halfway between 100 and 120, which gives 110.
            Assert.Equal(110f, series.GetInterpolatedValue(Start.AddSeconds(5)).Value);
            // 30 s is past the last sample at 20 s, and the series gives null there instead of
            // extrapolating.
            Assert.Null(series.GetInterpolatedValue(Start.AddSeconds(30)));
            Assert.Equal(100f, series.Min);
            Assert.Equal(140.5f, series.Max);
            // The average is weighted by time: each 10 s interval counts at its mean, (100 + 120)
            // / 2 = 110 and (120 + 140.5) / 2 = 130.25, over 20 s in all.
            Assert.Equal((110 * 10 + 130.25 * 10) / 20, series.Avg, 3);
            Assert.Equal(20u, series.TotalElapsedSeconds);
            // 15 s falls between the samples at 10 s and 20 s, so the last one on or before it is
            // index 1.
            Assert.Equal(1, Algorithm.TimeDataSeries.FindPosOnOrBefore(series, Start.AddSeconds(15)));
        }

        [Fact]
        public void SmoothingAveragesTheTrailingWindow()
        {
            NumericTimeDataSeries series = new NumericTimeDataSeries();
            float[] values = { 10, 20, 30, 40 };
            for (int i = 0; i < values.Length; i++)
                series.Add(Start.AddSeconds(i * 5), values[i]);
            float min, max;
            // With samples 5 s apart and a 5 s window, each value averages itself with the one
            // before it: (10 + 20) / 2 = 15, then 25, then 35. The first has no earlier sample and
            // stays 10. min and max are taken over the smoothed values.
            INumericTimeDataSeries smooth = Algorithm.NumericTimeDataSeries.Smooth(series, 5, out min, out max);
            Assert.Equal(new float[] { 10, 15, 25, 35 }, smooth.Select(e => e.Value).ToArray());
            Assert.Equal(10, min);
            Assert.Equal(35, max);
        }

        [Fact]
        public void RangeSummaryLeavesOutPausesAndValuesBelowCutoff()
        {
            NumericTimeDataSeries cadence = new NumericTimeDataSeries();
            cadence.Add(Start, 80);
            cadence.Add(Start.AddSeconds(10), 0);
            cadence.Add(Start.AddSeconds(20), 90);
            cadence.Add(Start.AddSeconds(30), 200);
            cadence.Add(Start.AddSeconds(40), 90);
            ValueRangeSeries<DateTime> pauses = new ValueRangeSeries<DateTime>();
            // The pause covers 25–35 s, so the sample of 200 at 30 s falls inside it.
            pauses.Add(new ValueRange<DateTime>(Start.AddSeconds(25), Start.AddSeconds(35)));

            float first, last, min, max, avg;
            // The cutoff of 1 drops the 0 sample at 10 s.
            Algorithm.NumericTimeDataSeries.MinMaxAvgRange(cadence, Start, Start.AddSeconds(40), pauses, 1, out first, out last, out min, out max, out avg);
            Assert.Equal(80, first);
            Assert.Equal(90, last);
            Assert.Equal(80, min);
            Assert.Equal(90, max);
            // The expected average counts 80 for 10 s and 90 for 5 s: 1250 / 15 ≈ 83.333.
            Assert.Equal((80 * 10 + 90 * 5) / 15f, avg, 3);

            // An empty series with a NaN cutoff leaves the results as NaN instead of zeros.
            Algorithm.NumericTimeDataSeries.MinMaxAvgRange(new NumericTimeDataSeries(), Start, Start, pauses, float.NaN, out first, out last, out min, out max, out avg);
            Assert.True(float.IsNaN(avg) && float.IsNaN(first));
        }

        [Fact]
        public void RangeSeriesMergesAndPausesAreSubtracted()
        {
            ValueRangeSeries<DateTime> pauses = new ValueRangeSeries<DateTime>();
            int events = 0;
            pauses.CollectionChanged += delegate { events++; };
            // Each Add raises CollectionChanged, even the one that merges ranges, which gives
            // three events.
            pauses.Add(new ValueRange<DateTime>(Start.AddSeconds(10), Start.AddSeconds(30)));
            pauses.Add(new ValueRange<DateTime>(Start.AddSeconds(50), Start.AddSeconds(70)));
            // This range is given upper bound first and overlaps both earlier ranges, so all three
            // join into one range from 10 to 70 s.
            pauses.Add(new ValueRange<DateTime>(Start.AddSeconds(60), Start.AddSeconds(20)));
            Assert.Single(pauses);
            Assert.Equal(Start.AddSeconds(10), pauses[0].Lower);
            Assert.Equal(Start.AddSeconds(70), pauses[0].Upper);
            Assert.Equal(3, events);

            pauses.Add(new ValueRange<DateTime>(Start.AddSeconds(100), Start.AddSeconds(110)));
            // The pauses are now 10–70 s (60 s) and 100–110 s (10 s), which is 70 s paused within
            // 0–200 s.
            Assert.Equal(TimeSpan.FromSeconds(70), DateTimeRangeSeries.TimePaused(Start, Start.AddSeconds(200), pauses));
            // Within 0–105 s the paused time is 60 + 5 = 65 s, which leaves 40 s not paused.
            Assert.Equal(TimeSpan.FromSeconds(40), DateTimeRangeSeries.TimeNotPaused(Start, Start.AddSeconds(105), pauses));
            Assert.True(DateTimeRangeSeries.IsPaused(Start.AddSeconds(40), pauses));
            // The lower bound itself, 10 s, counts as not paused.
            Assert.False(DateTimeRangeSeries.IsPaused(Start.AddSeconds(10), pauses));
            // Adding 25 s of unpaused time to Start: 10 s run before the first pause, the pause
            // from 10 to 70 s is skipped, and the remaining 15 s end at 85 s.
            Assert.Equal(Start.AddSeconds(85), DateTimeRangeSeries.AddTimeAndPauses(Start, TimeSpan.FromSeconds(25), pauses));
        }
    }
}
