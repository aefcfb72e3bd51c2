namespace DravoVanSoftware.Common.Data
{
    /// <summary>
    /// A time series of numbers, with its summary values.
    /// </summary>
    public interface INumericTimeDataSeries : ITimeDataSeries<float>
    {
        #region ISummaryData
        float Min { get; }
        float Max { get; }
        /// <summary>
        /// The time-weighted average.
        /// </summary>
        float Avg { get; }
        #endregion
    }
}
