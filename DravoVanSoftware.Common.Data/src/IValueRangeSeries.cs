using System.Collections.Generic;

namespace DravoVanSoftware.Common.Data
{
    /// <summary>
    /// Sorted ranges that never overlap: adding a range merges it with those it touches.
    /// </summary>
    public interface IValueRangeSeries<T> : ICollection<IValueRange<T>>, INotifyCollectionChanged<IValueRange<T>>
    {
        IValueRange<T> this[int index] { get; }

        int IndexOf(IValueRange<T> item);

        void RemoveAt(int index);
    }
}
