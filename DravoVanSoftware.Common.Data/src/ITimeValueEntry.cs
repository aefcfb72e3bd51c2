namespace DravoVanSoftware.Common.Data
{
    /// <summary>
    /// One value of a time series, stored as whole seconds elapsed from the series start.
    /// </summary>
    public interface ITimeValueEntry<T>
    {
        /// <summary>
        /// Seconds elapsed from the start of the series.
        /// </summary>
        uint ElapsedSeconds { get; }

        /// <summary>
        /// The value at that time.
        /// </summary>
        T Value { get; }
    }
}
