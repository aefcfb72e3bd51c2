namespace DravoVanSoftware.Common.Data.Fitness
{
    /// <summary>
    /// The settings that <see cref="ActivityInfo"/> works with.
    /// </summary>
    public interface IActivityInfoOptions
    {
        bool IncludeStopped { get; }
        bool IncludePaused { get; }
        int SpeedSmoothingSeconds { get; }
        int ElevationSmoothingSeconds { get; }
        int HeartRateSmoothingSeconds { get; }
        int CadenceSmoothingSeconds { get; }
        int PowerSmoothingSeconds { get; }

        /// <summary>
        /// Cadence below this is left out of the averages.
        /// </summary>
        float CadenceCutoff { get; }

        /// <summary>
        /// Power below this is left out of the averages.
        /// </summary>
        float PowerCutoff { get; }
    }
}
