namespace DravoVanSoftware.Common.Data
{
    using System;
    using System.Collections.Generic;
    using System.Collections;
    using System.Diagnostics;

    /// <summary>
    /// Entries hold whole-second offsets from startTime and are kept sorted by ElapsedSeconds.
    /// After any Add or RemoveAt(0) that changes the start, the first entry sits at offset 0.
    /// </summary>
    public class TimeDataSeries<T> : ITimeDataSeries<T>
    {
        /// <summary>
        /// Stays DateTime.MinValue while the series is empty. Add sets it to the UTC time of the
        /// earliest entry.
        /// </summary>
        protected DateTime startTime = DateTime.MinValue;
        protected IList<TimeValueEntry<T>> data = new List<TimeValueEntry<T>>();
        protected IInterpolateValues<T> interpolator;

        /// <summary>
        /// If the value is false, TimeDataSeries will not insert a new item at the same time as an existing entry.
        /// If false, there will only be one entry at each elapsed second.
        /// If true, duplicate elapsed times are allowed (and may be slightly slower)
        /// Default is false
        /// </summary>
        protected bool bAllowMultiple = false;

        public TimeDataSeries()
            : base()
        {
        }

        /// <summary>
        /// Entries are rebuilt through Add, so the copy has its own entry objects. Duplicate
        /// seconds in the source collapse to the last value, because bAllowMultiple starts false
        /// here. The interpolator is not carried over, so GetInterpolatedValue on the copy returns
        /// null.
        /// </summary>
        public TimeDataSeries(ITimeDataSeries<T> dataSeries)
            : this()
        {
            // need to make a new copy
            if (dataSeries.Count > 0)
            {
                DateTime entryTime = dataSeries.StartTime;
                foreach (ITimeValueEntry<T> entry in dataSeries)
                {
                    this.Add(entryTime.AddSeconds(entry.ElapsedSeconds), entry.Value);
                }
            }
        }

        public TimeDataSeries(IInterpolateValues<T> interpolator)
            : this()
        {
            this.interpolator = interpolator;
        }

        static public bool IsEmpty(ITimeDataSeries<T> series)
        {
            return (series == null) || (series.Count == 0);
        }

        public override string ToString()
        {
            return "[numEntries=" + Count + ", elapsed=" + TotalElapsedSeconds + "]";
        }

        #region ITimeDataSeries<T> Members

        public DateTime StartTime
        {
            get { return startTime; }
        }

        public uint TotalElapsedSeconds
        {
            get
            {
                // A single entry spans nothing, so fewer than two entries give 0.
                if (data.Count < 2)
                    return 0;
                else
                    return data[data.Count - 1].ElapsedSeconds - data[0].ElapsedSeconds;
            }
        }

        public int Count
        {
            get { return data.Count; }
        }

        public ITimeValueEntry<T> this[int index]
        {
            get
            {
                return data[index];
            }
        }

        public virtual void Add(DateTime time, T value)
        {
            // startTime is stored in UTC, so the incoming time must be UTC before offsets are
            // taken.
            time = time.ToUniversalTime();

            // new entry
            if (data.Count == 0)
            {
                startTime = time;
                data.Add(new TimeValueEntry<T>(0, value));
                return;
            }

            // add proper position
            int sec = (int)(time - startTime).TotalSeconds;

            // add in front
            if (sec < 0)
            {
                // shift over all the items
                startTime = time;
                // Moving the start earlier pushes every existing offset later by the same amount.
                // Example: entries at 0 and 3, new time 3 s before start: sec = -3, old entries
                // become 3 and 6, new entry at 0.
                foreach (TimeValueEntry<T> entry in data)
                {
                    entry.ElapsedSeconds += (uint)-sec;
                }

                data.Insert(0, new TimeValueEntry<T>(0, value));
                return;
            }

            // add in back
            if (sec > data[data.Count - 1].ElapsedSeconds)
            {
                data.Add(new TimeValueEntry<T>((uint)sec, value));
                return;
            }

            // otherwise, we need to do a search to find the proper place
            // the new entry is not in front of the first entry or at/in back of the last entry

            // first search the index of the entry that is on or before the new entry
            int pos = -1;
            // If the search throws, the exception is only traced, pos stays -1, and the entry is
            // appended at the back.
            try
            {
                pos = DravoVanSoftware.Common.Data.Algorithm.TimeDataSeries.FindPosOnOrBefore(this, time);
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.Message);
            }

            // Equal offsets are skipped only when multiples are allowed, so a new entry lands
            // after the existing ones at that second.
            if (pos != -1)
            {
                // keep skipping valid entries along the way until we hit one that is after us
                while ((pos < data.Count) && ((data[pos].ElapsedSeconds < sec) ||
                    (bAllowMultiple && data[pos].ElapsedSeconds == sec))) pos++;

                // we found a spot (it cannot be the same time as any entries because there would be an update)
                if (pos < data.Count)
                {
                    TimeValueEntry<T> entry = data[pos];

                    // if the element is the same time, it is an update
                    if (entry.ElapsedSeconds == sec && !bAllowMultiple)
                    {
                        // Same second with multiples off replaces the value in place; the count
                        // and offsets are unchanged.
                        entry.Value = value;
                        return;
                    }

                    // if the element is after us, insert before it
                    if (entry.ElapsedSeconds > sec)
                    {
                        data.Insert(pos, new TimeValueEntry<T>((uint)sec, value));
                        return;
                    }
                }
            }

            // after all that, nothing was a better spot (all elements are non-overlapping and before), so add us at back
            data.Add(new TimeValueEntry<T>((uint)sec, value));
        }

        /// <summary>
        /// Sets a value at a location, 
        /// Does not change the time (TimeDataSeries will not reorder value)
        /// If more extensive changed needed, user should call Remove then Add (or create a new data series).
        /// </summary>
        /// <remarks>If the value is a reference type, user should use an immutable object (ie. if we were
        /// to change the time, it would not be updated properly).</remarks>
        public virtual void SetValueAt(int index, T value)
        {
            // Only the value changes. The entry keeps its offset, so ordering is unaffected.
            data[index].Value = value;
        }

        public virtual void RemoveAt(int index)
        {
            data.RemoveAt(index);

            // first item removed, so we need to change the start time
            if (index == 0)
            {
                if (Count == 0)
                {
                    // Matches Clear, so an emptied series looks the same either way.
                    startTime = DateTime.MinValue;
                }
                else if (this[0].ElapsedSeconds != 0)
                {
                    long fudge = this[0].ElapsedSeconds;
                    startTime = startTime.AddSeconds(fudge);

                    foreach (TimeValueEntry<T> entry in data)
                        entry.ElapsedSeconds -= (uint)fudge;
                }
            }
        }

        public virtual void Clear()
        {
            data.Clear();
            startTime = DateTime.MinValue;
        }

        public int IndexOf(ITimeValueEntry<T> entry)
        {
            // Uses the entry's Equals, so the match is whatever equality TimeValueEntry defines.
            for (int i = 0; i < Count; i++)
                if (data[i].Equals(entry))
                    return i;
            return -1;
        }
        
        public IEnumerable<T> GetValueEnumerator()
        {
            foreach (TimeValueEntry<T> entry in data)
                yield return entry.Value;
        }

        #endregion
        #region INumericTimeDataSeries members
        public DateTime EntryDateTime(ITimeValueEntry<T> entry)
        {
            return StartTime.AddSeconds(entry.ElapsedSeconds);
        }

        public ITimeValueEntry<T> GetInterpolatedValue(DateTime time)
        {
            if (interpolator == null) return null;

            // startTime is stored in UTC, so the query time must be UTC as in Add.
            time = time.ToUniversalTime();

            // The cast truncates toward zero, so fractions of a second are dropped. Times outside
            // the first-to-last span give null.
            int sec = (int)(time - startTime).TotalSeconds;
            if ((sec < 0) || (sec > TotalElapsedSeconds))
                return null;

            int pos = DravoVanSoftware.Common.Data.Algorithm.TimeDataSeries.FindPosOnOrBefore(this, time);
            if ((pos < 0) || (pos > Count - 1))
                return null;

            ITimeValueEntry<T> r1 = data[pos];
            // An exact hit returns the stored entry itself, not a new one.
            if (r1.ElapsedSeconds == sec)
                return r1;

            if (pos < this.Count - 1)
            {
                TimeValueEntry<T> r2 = data[pos + 1];
                long difference = r2.ElapsedSeconds - r1.ElapsedSeconds;
                if (difference > 0)
                {
                    // Example: r1 at 10 s, r2 at 20 s, sec 13: percent = 3 / 10 = 0.3.
                    double percent = (double)(sec - (long)r1.ElapsedSeconds) / (double)(difference);

                    T value = interpolator.Interpolate(r1.Value, r2.Value, percent);
                    // A null interpolated value makes the method return null rather than an entry.
                    if (value != null) // might have interpolated
                        return new TimeValueEntry<T>((uint)sec, value);
                }
            }
            return null;
        }
        #endregion
        #region IEnumerable<ITimeValueEntry<T>> Members

        public IEnumerator<ITimeValueEntry<T>> GetEnumerator()
        {
            foreach (TimeValueEntry<T> entry in data)
                yield return entry;
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            // Enumerates the underlying list directly, yielding TimeValueEntry<T> objects.
            return this.data.GetEnumerator();
        }

        #endregion

        #region ITimeDataSeries<T> Members

        public virtual bool AllowMultipleAtSameTime
        {
            get
            {
                return bAllowMultiple;
            }
            set
            {
                bAllowMultiple = value;
                // Data is sorted, so equal seconds are adjacent. Each later entry in a run is
                // dropped and the first is kept. Example: offsets 0, 5, 5, 5, 8 become 0, 5, 8.
                if (!bAllowMultiple && this.Count > 0)
                {
                    // need to go through and remove entries at the same time
                    IList<int> removeIndices = new List<int>();
                    uint secs = data[0].ElapsedSeconds;
                    for (int a = 1; a < this.Count; a++)
                    {
                        TimeValueEntry<T> entry = data[a];
                        if (entry.ElapsedSeconds == secs)
                        {
                            removeIndices.Add(a);
                        }
                        secs = entry.ElapsedSeconds;
                    }

                    // remove in reverse order so array indices don't shift
                    for (int i=removeIndices.Count-1; i>=0; i--)
                        data.RemoveAt(removeIndices[i]);
                }

            }
        }

        #endregion


    }
}
