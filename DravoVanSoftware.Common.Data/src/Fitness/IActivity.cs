using System;
using System.Collections.Generic;

namespace DravoVanSoftware.Common.Data.Fitness
{
    /// <summary>
    /// One recorded or entered activity of the logbook. The host application implements it.
    /// </summary>
    public interface IActivity : IGPSRouteItem, IExtensionData
    {
        string Name { get; set; }
        string Location { get; set; }
        string Notes { get; set; }
        IActivityCategory Category { get; set; }
        DateTime StartTime { get; set; }

        /// <summary>
        /// The offset from UTC of the place where the activity was done.
        /// </summary>
        TimeSpan TimeZoneUtcOffset { get; set; }
        bool HasStartTime { get; set; }

        /// <summary>
        /// When true the entered totals are used instead of the recorded tracks.
        /// </summary>
        bool UseEnteredData { get; set; }
        bool CalcSpeedFromDistanceTrack { get; set; }

        TimeSpan TotalTimeEntered { get; set; }
        float TotalDistanceMetersEntered { get; set; }
        float TotalAscendMetersEntered { get; set; }
        float TotalDescendMetersEntered { get; set; }
        float AverageHeartRatePerMinuteEntered { get; set; }
        float MaximumHeartRatePerMinuteEntered { get; set; }
        float AverageCadencePerMinuteEntered { get; set; }
        float MaximumCadencePerMinuteEntered { get; set; }
        float AveragePowerWattsEntered { get; set; }
        float MaximumPowerWattsEntered { get; set; }
        float TotalCalories { get; set; }

        IValueRangeSeries<DateTime> TimerPauses { get; }
        INumericTimeDataSeries ElevationMetersTrack { get; set; }
        INumericTimeDataSeries HeartRatePerMinuteTrack { get; set; }
        INumericTimeDataSeries CadencePerMinuteTrack { get; set; }
        INumericTimeDataSeries PowerWattsTrack { get; set; }
        IDistanceDataTrack DistanceMetersTrack { get; set; }

        ILapInfoList Laps { get; }

        /// <summary>
        /// Distances, in meters, at which custom laps start.
        /// </summary>
        IList<float> DistanceMarkersMeters { get; }

        /// <summary>
        /// Where the activity came from.
        /// </summary>
        IActivityMetadata Metadata { get; }
    }
}
