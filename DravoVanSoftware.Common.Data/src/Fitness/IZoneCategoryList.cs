/*
 * An ordered, observable list of zone categories. It creates its own entries through Add or
 * AddCopy, and callers reorder them with MoveUp and MoveDown.
 */
using System.Collections.Generic;

namespace DravoVanSoftware.Common.Data.Fitness
{
	public interface IZoneCategoryList: IEnumerable<IZoneCategory>, INotifyCollectionChanged<IZoneCategory>
	{
        int Count { get; }
        void Clear();
        bool Contains(IZoneCategory item);
        bool Remove(IZoneCategory item);

        IZoneCategory this[int index] { get; }
        int IndexOf(IZoneCategory item);
        void RemoveAt(int index);

		IZoneCategory Add();
		IZoneCategory Add(string name);
        /// <summary>
        /// Uses an existing category as the template for the new entry.
        /// </summary>
        IZoneCategory AddCopy(IZoneCategory zoneCategory);

		bool MoveUp(IZoneCategory zoneCategory);

		bool MoveDown(IZoneCategory zoneCategory);

	}
}
