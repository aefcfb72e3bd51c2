using System.Collections.Generic;

namespace DravoVanSoftware.Common.Visuals.Util
{
    /// <summary>
    /// A group of items, such as a folder of activities, whose items CollectionUtils collects
    /// through its items and sub groups.
    /// </summary>
    public interface IGroupedItem<T>
    {
        /// <summary>
        /// The items directly in this group, or null.
        /// </summary>
        IEnumerable<T> Items { get; }
        /// <summary>
        /// The groups nested in this group, or null.
        /// </summary>
        IEnumerable<IGroupedItem<T>> SubGroups { get; }
    }
}
