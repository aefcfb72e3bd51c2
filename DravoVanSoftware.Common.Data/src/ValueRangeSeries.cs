/*
 * Keeps ranges in ascending order with no two of them overlapping or touching, and reports each
 * change through CollectionChanged. Add copies the incoming range, walks the list from the highest
 * range down, absorbs each range it overlaps or touches, then stores the widened result through
 * InsertRange, which copies it again. Lookup and removal go by list position or by ValueRange<T>
 * equality, and events are raised only when a handler is attached.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DravoVanSoftware.Common.Data
{
  
  public class ValueRangeSeries<T> : IValueRangeSeries<T> where T : IComparable
  {
    /// <summary>
    /// Entries here are copies made by Add and InsertRange, never the objects callers passed in.
    /// </summary>
    private IList<ValueRange<T>> ranges = new List<ValueRange<T>>();

    public ValueRangeSeries()
    {
    }

    public override string ToString()
    {
      return "[numEntries=" + Count + "]";
    }

    public IValueRange<T> this[int index]
    {
      get { return ranges[index]; }
    }

    public int IndexOf(IValueRange<T> item)
    {
      // Only ValueRange<T> instances can match; since Add stores copies, whether a caller's range
      // is found depends on how ValueRange<T> defines equality.
      if (item is ValueRange<T>)
      {
        ValueRange<T> test = (ValueRange<T>)item;
        return ranges.IndexOf(test);
      }
      return -1;
    }

    public void RemoveAt(int index)
    {
      // The range is read before removal so the Remove event can report it as the old item.
      IValueRange<T> oldRange = ranges[index];

      ranges.RemoveAt(index);

      if (m_collectionChanged != null)
      {
        m_collectionChanged(this, new NotifyCollectionChangedEventArgs<IValueRange<T>>(
          NotifyCollectionChangedAction.Remove, null, new IValueRange<T>[] { oldRange }));
      }
    }

    /// <summary>
    /// A range whose bounds are equal is dropped without raising any event.
    /// </summary>
    public void Add(IValueRange<T> insertItem)
    {
      // Clone the incoming so we can mutate it if needed.
      ValueRange<T> item = new ValueRange<T>(insertItem.Lower, insertItem.Upper);    

      // Sanity check
      if (item.Lower.CompareTo(item.Upper) == 0)
      {
        return; // Nothing to do
      }

      // Example: with [0,5],[10,15],[20,25], adding [4,12] skips [20,25], absorbs [10,15] to
      // become [4,15], absorbs [0,5] to become [0,15], and finishes as [0,15],[20,25] with a Reset
      // event.
      bool merged = false;

      // Check incoming over existing ranges
      for (int i = Count - 1; i >= 0; i--)
      {
        ValueRange<T> r = ranges[i];

        // Make sure the incoming range comes after the current range in the list
        if (item.Lower.CompareTo(r.Upper) > 0)
        {
          // No overlap, dump the item in and return
          this.InsertRange(i + 1, item);

          // After any merge, ranges were removed as well as added, so a single Reset is raised
          // instead of an Add.
          if (m_collectionChanged != null)
          {
            m_collectionChanged(this, merged
              ? new NotifyCollectionChangedEventArgs<IValueRange<T>>(NotifyCollectionChangedAction.Reset, null, null)
              : new NotifyCollectionChangedEventArgs<IValueRange<T>>(
              NotifyCollectionChangedAction.Add, new IValueRange<T>[] { item }, null));
          }

          return;
        }
        // Otherwise, check for overlap, at which point the ranges get consolidated
        else if (item.Upper.CompareTo(r.Lower) >= 0)
        {
          // Equal bounds count as overlap, so [0,5] and [5,8] join into [0,8]; removing index i is
          // harmless because the loop only moves to lower indices afterwards.
          ranges.RemoveAt(i);
          merged = true;

          // Consolidate ranges
          if (item.Upper.CompareTo(r.Upper) < 0)
          {
            // Widen the upper bound to cover the absorbed range.
            item.SetUpper(r.Upper);
          }

          if (item.Lower.CompareTo(r.Lower) > 0)
          {
            // Widen the lower bound to cover the absorbed range.
            item.SetLower(r.Lower);
          }

          // I briefly thought about recursing here, but opted to continue iterating        
        }
      }

      // Reaching the end means we go at the lowest slot
      this.InsertRange(0, item);

      // This path raises Reset even without a merge, as when the series was empty or the new range
      // lies below every existing range.
      if (m_collectionChanged != null)
      {
        m_collectionChanged(this, new NotifyCollectionChangedEventArgs<IValueRange<T>>(
          NotifyCollectionChangedAction.Reset, null, null));
      }

    }

    public void Clear()
    {
      // Old entries are gathered only when a handler exists, because they are needed only for the
      // Remove event.
      IList<IValueRange<T>> added = new List<IValueRange<T>>();
      if (m_collectionChanged != null)
      {
        foreach (IValueRange<T> r in this.ranges)
        {
          added.Add(r);
        }
      }

      ranges.Clear();

      if (m_collectionChanged != null)
      {
        m_collectionChanged(this, new NotifyCollectionChangedEventArgs<IValueRange<T>>(
          NotifyCollectionChangedAction.Remove, new IValueRange<T>[] { }, added));
      }
    }

    public bool Contains(IValueRange<T> item)
    {
      if (item is ValueRange<T>)
      {
        ValueRange<T> test = (ValueRange<T>)item;
        return ranges.Contains(test);
      }
      return false;
    }

    public void CopyTo(IValueRange<T>[] array, int arrayIndex)
    {
      for (int i = 0; i < this.Count; i++)
      {
        array[arrayIndex + i] = ranges[i];
      }
    }

    public int Count
    {
      get { return this.ranges.Count; }
    }

    public bool IsReadOnly
    {
      get { return false; }
    }

    public bool Remove(IValueRange<T> item)
    {
      if (item is ValueRange<T>)
      {
        ValueRange<T> rangeToRemove = (ValueRange<T>)item;
        if (ranges.Remove(rangeToRemove))
        {
          if (m_collectionChanged != null)
          {
            m_collectionChanged(this, new NotifyCollectionChangedEventArgs<IValueRange<T>>(
              NotifyCollectionChangedAction.Remove, null, new IValueRange<T>[] { item }));
          }
          return true;
        }
      }
      return false;
    }

    public IEnumerator<IValueRange<T>> GetEnumerator()
    {
      foreach (ValueRange<T> range in ranges)
      {
        yield return range;
      }
    }

    IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
      return this.GetEnumerator();
    }


    #region Event Firing
    private NotifyCollectionChangedEventHandler<IValueRange<T>> m_collectionChanged;
    public event NotifyCollectionChangedEventHandler<IValueRange<T>> CollectionChanged
    {
      // Synchronized locks on this instance, so concurrent subscribe and unsubscribe calls do not
      // lose a handler.
      [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
      add
      {
        m_collectionChanged += value;
      }
      [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
      remove
      {
        m_collectionChanged -= value;
      }
    }
    #endregion

    #region Internal Methods

    /// <summary>
    /// When insertPos equals Count the copy is appended at the end of the list.
    /// </summary>
    private void InsertRange(int insertPos, IValueRange<T> range)
    {
      // Clone again, to be safe
      ValueRange<T> item = new ValueRange<T>(range.Lower, range.Upper);

      if (insertPos < this.Count)
      {
        this.ranges.Insert(insertPos, item);
      }
      else
      {
        this.ranges.Add(item);
      }
    }

    #endregion
  }
}
