/*
 * Splits an activity's data track into per-zone time intervals for one zone category and
 * summarises each zone. Calculate creates a ZoneInfo for each zone in the category, and all of
 * them are tied to one shared total ZoneInfo. It then walks the track and assigns each gap between
 * consecutive samples to the zones that its scaled value falls in, adding elevation change along
 * the way. Once every interval is in place, each zone's CalculateTotals turns its intervals into
 * time, distance and heart-rate figures and adds its sums into the shared total. The total is
 * appended last, with the activity-wide heart rate.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using DravoVanSoftware.Common.Data.Algorithm;
using DravoVanSoftware.Common.Properties;

namespace DravoVanSoftware.Common.Data.Fitness
{
    public class ZoneCategoryInfo
    {
        #region Private Members
        private IZoneCategory category;
        /// <summary>
        /// One entry per category zone, in category order, with the total zone added at the end
        /// when there is track data.
        /// </summary>
        private IList<ZoneInfo> zones = new List<ZoneInfo>();
        #endregion

        #region Static Methods
        public static ZoneCategoryInfo Calculate(ActivityInfo activityInfo, IZoneCategory category, INumericTimeDataSeries dataTrack, float factor)
        {
            ZoneCategoryInfo zoneCategoryInfo = new ZoneCategoryInfo(category);

            // The total gets no parent, so ZoneInfo makes it its own total; every category zone
            // points to it and later adds its sums into it.
            ZoneInfo totalInfo = new ZoneInfo(new TotalZone(), null);
            foreach (INamedLowHighZone zone in category.Zones)
            {
                zoneCategoryInfo.Zones.Add(new ZoneInfo(zone, totalInfo));
            }

            // With fewer than two samples there is no interval to classify, so the zones come back
            // with no times and the total zone is not appended.
            if (dataTrack == null || dataTrack.Count <= 1)
            {
                return zoneCategoryInfo;
            }

            // add moving intervals into the zones for that category:
            ITimeValueEntry<float> start = null;
            DateTime startTime = DateTime.MinValue;
            foreach (ITimeValueEntry<float> entry in dataTrack)
            {
                DateTime stopTime = dataTrack.EntryDateTime(entry);
                if (start != null)
                {
                    // Each interval runs from the previous sample's time to this one and is
                    // classified by the value at its end, scaled by factor. With factor 1 and a
                    // zone of Low 120 and High 140, a sample of 130 at 10 s puts the span ending
                    // at 10 s into that zone. Low is inclusive and High exclusive, and if zones
                    // overlap the span goes into each matching zone.
                    float value = entry.Value * factor;
                    foreach (ZoneInfo zone in zoneCategoryInfo.Zones)
                    {
                        if (value >= zone.Zone.Low && value < zone.Zone.High)
                        {
                            zone.Times.Add(new ValueRange<DateTime>(startTime, stopTime));

                            // Elevation change for the span comes from interpolating the smoothed
                            // elevation track at both ends; if either lookup returns null, the
                            // span adds no elevation.
                            ITimeValueEntry<float> startElevationEntry = activityInfo.SmoothedElevationTrack.GetInterpolatedValue(startTime);
                            ITimeValueEntry<float> endElevationEntry = activityInfo.SmoothedElevationTrack.GetInterpolatedValue(stopTime);
                            if (startElevationEntry != null && endElevationEntry != null)
                            {
                                zone.ElevationChangeMeters += endElevationEntry.Value - startElevationEntry.Value;
                            }
                        }
                    }
                }
                // The interval start moves forward whether or not any zone matched, so unmatched
                // spans are simply dropped.
                start = entry;
                startTime = stopTime;
            }

            IValueRangeSeries<DateTime> pauses = activityInfo.NonMovingTimes;
            // Totals run only now, after every interval is in place; each call adds into
            // totalInfo, so each zone must be calculated exactly once.
            foreach (ZoneInfo zone in zoneCategoryInfo.Zones)
            {
                zone.CalculateTotals(pauses, activityInfo.MovingDistanceMetersTrack, activityInfo.SmoothedHeartRateTrack);
            }
            
            // special "Total Zone" that has the overall heart rate for min/max/avg
            totalInfo.AverageHeartRate = activityInfo.AverageHeartRate;
            totalInfo.MaximumHeartRate = activityInfo.MaximumHeartRate;
            // The total zone is appended only after the loop above, because CalculateTotals on it
            // would reset its time and distance to zero, since it holds no intervals of its own.
            zoneCategoryInfo.Zones.Add(totalInfo);

            return zoneCategoryInfo;
        }
        #endregion
        
        /// <summary>
        /// A fixed zone that covers every value from negative to positive infinity and serves only
        /// as the aggregate; every setter throws NotSupportedException.
        /// </summary>
        private class TotalZone : INamedLowHighZone
        {
            #region INamedLowHighZone interface implementation
            public string Name
            {
                get { return Resources.Common_Label_Total; }
                set { throw new NotSupportedException(); }
            }

            public Color Color
            {
                get { return Color.Empty; }
                set { throw new NotSupportedException(); }
            }

            public float Low
            {
                get { return float.NegativeInfinity; }
                set { throw new NotSupportedException(); }
            }

            public float High
            {
                get { return float.PositiveInfinity; }
                set { throw new NotSupportedException(); }
            }
            #endregion

            #region INotifyPropertyChanged interface implementation
            public event PropertyChangedEventHandler PropertyChanged;

            private void OnPropertyChanged(string propertyName)
            {
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                }
            }
            #endregion
}

        #region Constructors
        /// <summary>
        /// Private, so instances come only from Calculate.
        /// </summary>
        private ZoneCategoryInfo(IZoneCategory category)
        {
            this.category = category;
        }
        #endregion

        #region Public Properties
        public IZoneCategory Category
        {
            get { return category; }
        }

        public IList<ZoneInfo> Zones
        {
            get { return zones; }
        }
        #endregion
    }
}
