using System;
using System.Collections.Generic;

namespace DravoVanSoftware.Common.Data
{
    /// <summary>
    /// A series of values over time, kept in order of elapsed seconds from <see cref="StartTime"/>.
    /// </summary>
    public interface ITimeDataSeries<T> : IEnumerable<ITimeValueEntry<T>>
    {
        /// <summary>
        /// The UTC time of the first entry.
        /// </summary>
        DateTime StartTime { get; }

        /// <summary>
        /// Seconds from the first entry to the last.
        /// </summary>
        uint TotalElapsedSeconds { get; }

        int Count { get; }

        ITimeValueEntry<T> this[int index] { get; }

        /// <summary>
        /// Whether two entries may share one elapsed second.
        /// </summary>
        bool AllowMultipleAtSameTime { get; set; }

        void Add(DateTime time, T value);

        void SetValueAt(int index, T value);

        void RemoveAt(int index);

        void Clear();

        int IndexOf(ITimeValueEntry<T> entry);

        IEnumerable<T> GetValueEnumerator();

        /// <summary>
        /// The time at which an entry of this series stands.
        /// </summary>
        DateTime EntryDateTime(ITimeValueEntry<T> entry);

        /// <summary>
        /// The value at a time, interpolated between the entries around it; null outside the series.
        /// </summary>
        ITimeValueEntry<T> GetInterpolatedValue(DateTime time);
    }
}
