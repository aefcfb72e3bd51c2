using System;
using System.Collections.Generic;
using DravoVanSoftware.Common.Data;

namespace DravoVanSoftware.Common.Visuals.Util
{
    /// <summary>
    /// A set of utility methods to aid in dealing with collections, which may be lists, collections, or enumerables (such as what's returned
    /// from DravoVanSoftware.Common.Data.CurrentItemsUtils).
    /// </summary>
    public class CollectionUtils
    {
        /// <summary>
        /// Get all items in the given enumerable collection (actual collection or a query result in an enumerable form) 
        /// that are of a given type (if items or the enumerable are null, an empty list is returned) 
        /// </summary>
        public static IList<ItemType> GetItemsOfType<ItemType>(System.Collections.IEnumerable genericItems)
        {
            // Always a fresh list, even for null input, so callers can add to it or iterate it
            // without a null check.
            IList<ItemType> result = new List<ItemType>();
            if (genericItems != null)
            {
                foreach (object item in genericItems)
                {
                    // The is test is false for null elements, so nulls are skipped; input order
                    // and duplicates are kept.
                    if (item is ItemType)
                    {
                        result.Add((ItemType)item);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Given an enumerable collection, return the first item in the collection that is of a certain type, or return null if
        /// there isn't one or if the enumerable itself is null
        /// </summary>
        public static ItemType GetFirstItemOfType<ItemType>(System.Collections.IEnumerable genericItems)
        {
            if (genericItems != null)
            {
                foreach (object item in genericItems)
                {
                    if (item is ItemType) return (ItemType)item;
                }
            }
            // For a value type this is its zero value rather than null, so a missing match and a
            // real zero look the same.
            return default(ItemType);
        }

        /// <summary>
        /// Given an enumerable collection, return the single item in the collection of that type - i.e., if the collection contains only one
        /// item of a given type, return that item.  If there's more than one item (or no items) of that type, return null instead.  If the
        /// enumerable is null, also return null.
        /// 
        /// Especially useful when dealing with 3rd party applications that only operate on a single object at a time.
        /// </summary>
        public static ItemType GetSingleItemOfType<ItemType>(System.Collections.IEnumerable genericItems)
        {
            if (genericItems == null) return default(ItemType);

            ItemType result = default(ItemType);
            int itemCount = 0;
            foreach (object item in genericItems)
            {
                // Every element counts toward the limit, whatever its type, so a second element of
                // any kind ends the search with the default value.
                itemCount++;

                // stop early as soon as we hit more than 1 defined object
                if (itemCount == 2) return default(ItemType);

                if (item is ItemType)
                {
                    result = (ItemType) item;
                }
            }

            return result;
        }

        /// <summary>
        /// Get all items in the given grouped collection (which may have items of interest at any sub group level) 
        /// that are of a given type (if items or the collection are null, an empty list is returned) 
        /// </summary>
        public static IList<ItemType> GetAllContainedItemsOfType<ItemType>(System.Collections.IEnumerable genericItems)
        {
            Set<ItemType> itemSet = new Set<ItemType>();
            if (genericItems == null) return itemSet.GetMemberList();
            foreach (object item in genericItems)
            {
                // An element that is both ItemType and a group is taken as an item, and its
                // children are not visited.
                if (item is ItemType)
                {
                    ItemType itemOfType = (ItemType) item;
                    itemSet.Add(itemOfType);
                } 
                else if (item is IGroupedItem<ItemType>)
                {
                    AddGroupedItemsRecursively<ItemType>(itemSet, (IGroupedItem<ItemType>) item);
                }
            }
            return itemSet.GetMemberList();
        }
        /// <summary>
        /// Walks Items, then SubGroups, depth-first. Items are added without a type test, since
        /// they are already typed.
        /// </summary>
        private static void AddGroupedItemsRecursively<ItemType>(Set<ItemType> resultSet, IGroupedItem<ItemType> groupedItems)
        {
            if (groupedItems.Items != null)
            {
                foreach(ItemType item in groupedItems.Items) 
                {
                    resultSet.Add(item);
                }
            }
            if (groupedItems.SubGroups != null)
            {
                foreach (IGroupedItem<ItemType> subGroup in groupedItems.SubGroups)
                {
                    AddGroupedItemsRecursively<ItemType>(resultSet, subGroup);
                }
            }
        }
        /// <summary>
        /// Buckets items by hash code and checks equality within a bucket, so Equals and
        /// GetHashCode decide what counts as a duplicate. Items must be non-null, as Add calls
        /// GetHashCode on them.
        /// </summary>
        private class Set<ItemType>
        {
            public void Add(ItemType item)
            {
                int hash = item.GetHashCode();
                if (!myBuckets.ContainsKey(hash))
                {
                    myBuckets.Add(hash, new List<ItemType>());
                }
                if (!myBuckets[hash].Contains(item))
                {
                    myBuckets[hash].Add(item);
                }
            }
            /// <summary>
            /// Output follows dictionary enumeration, not insertion order.
            /// </summary>
            public IList<ItemType> GetMemberList()
            {
                IList<ItemType> result = new List<ItemType>();
                foreach(IList<ItemType> bucket in myBuckets.Values)
                {
                    foreach (ItemType item in bucket)
                    {
                        result.Add(item);
                    }
                }
                return result;
            }
            private IDictionary<int, IList<ItemType>> myBuckets = new Dictionary<int, IList<ItemType>>();
        }

    }
}
