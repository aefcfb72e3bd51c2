using System;
using System.Collections.Generic;
using DravoVanSoftware.Common.Data.Algorithm;

namespace DravoVanSoftware.Common.Data
{
    /// <summary>
    /// TimeDataSeries::<float> is 4 times bigger than byte, this one uses byte until it needs a float value, in which
    /// case it switches to a TimeDataSeries::<float> version internally.
    /// Note, it only does this if values are non-negative, because we store it as a byte.  If any negatives show up,
    /// it will switch to a TimeDataSeries::<float> version, even if any are 0..255.
    /// </summary>
    public class NumericTimeDataSeries : INumericTimeDataSeries
    {
        /// <summary>
        /// Exactly one store is non-null at a time: byteData until some value does not fit a byte,
        /// then floatData for good. Readers pick the store by testing byteData for null.
        /// </summary>
        private TimeDataSeries<float> floatData;
        private TimeDataSeries<byte> byteData = new TimeDataSeries<byte>();

        public NumericTimeDataSeries() {}

        public NumericTimeDataSeries(INumericTimeDataSeries dataSeries)
        {
            AllowMultipleAtSameTime = dataSeries.AllowMultipleAtSameTime;
            if (dataSeries.Count > 0) 
            {
                DateTime startTime = dataSeries.StartTime;
                foreach (ITimeValueEntry<float> entry in dataSeries) 
                {   Add(startTime.AddSeconds(entry.ElapsedSeconds), entry.Value);
                }
            }
        }

        public override string ToString()
        {
            return "[numEntries=" + Count + ", elapsed=" + TotalElapsedSeconds + "]";
        }
        #region ISummaryData
        /// <summary>
        /// The minimum value in the data series
        /// </summary>
        public float Min
        {
            get {   return Algorithm.NumericTimeDataSeries.Min(this);   }
        }

        /// <summary>
        /// The maximum value in the data series
        /// </summary>
        public float Max
        {
            get {   return Algorithm.NumericTimeDataSeries.Max(this);   }
        }
        /// <summary>
        /// The average value in the data series (uses time weighting)
        /// </summary>
        public float Avg
        {
            get {   return Algorithm.NumericTimeDataSeries.Avg(this);   }
        }
        #endregion

        #region ITimeDataSeries<float>

        /// <summary>
        /// The start time of this data series
        /// </summary>
        public System.DateTime StartTime
        {   get { lock (this) { 
                return byteData!=null ? byteData.StartTime : floatData.StartTime; 
        }}}
        
        /// <summary>
        /// The length of time for this data series in seconds
        /// </summary>
        public uint TotalElapsedSeconds
        {   get { lock (this) { 
                return byteData!=null ? byteData.TotalElapsedSeconds : floatData.TotalElapsedSeconds; 
        }}}
       
        /// <summary>
        /// The number of data elements in this collection
        /// </summary>
        public int Count
        {   get { lock (this) { 
                return byteData!=null ? byteData.Count : floatData.Count; 
        }}}
 
        /// <summary>
        /// If true, multiple entries at the same time value is allowed.  If false, an error
        /// is thrown when you attempt to add a second entry at a given time value.
        /// </summary>
        public bool AllowMultipleAtSameTime
        {   get { lock (this) { 
                return byteData!=null ? byteData.AllowMultipleAtSameTime : floatData.AllowMultipleAtSameTime;        
            }}
            set { lock (this) { 
                if (byteData!=null) 
                    byteData.AllowMultipleAtSameTime = value; 
                else
                    floatData.AllowMultipleAtSameTime = value; 
        }}}
        
        /// <summary>
        /// Insert a new point into the dataseries at the given time.
        /// </summary>
        public void Add(System.DateTime time, float value)
        {   lock (this) {
                if (byteData!=null) {
                    bool bSaved = false;
                    // Only whole numbers from 0 to 255 are stored as bytes; 3.5, -1 or 300 trigger
                    // the switch to float storage. NaN fails the comparisons and switches too.
                    if (value >= 0 && value <= byte.MaxValue) {
                        // This prevents out-of-range values from being cast to a byte: 
                        byte byteValue = (byte) value;
                        // Casting truncates, so comparing back rejects fractions, e.g. 3.5 casts
                        // to 3, which is not equal to 3.5.
                        if (byteValue==value) {
                            bSaved = true;
                            byteData.Add(time, byteValue);
                        }
                    }
                    // After the conversion floatData is set, so the check below stores the value
                    // there.
                    if (!bSaved)
                        CreateFloatData();
                }
                if (floatData!=null)
                    floatData.Add(time, value);
        }}

        /// <summary>
        /// Updates a point within the dataseries at the given time.  This will throw an
        /// exception if the index is invalid.
        /// </summary>
        public void SetValueAt(int index, float value)
        {   lock (this) {
                // Same byte-fit test as Add; a value that does not fit converts the whole series
                // to float before the update.
                if (byteData!=null) {
                    bool bSaved = false;
                    if (value >= 0 && value <= byte.MaxValue) {
                        // This prevents out-of-range values from being cast to a byte: 
                        byte byteValue = (byte) value;
                        if (byteValue==value) {
                            bSaved = true;
                            byteData.SetValueAt(index, byteValue);
                        }
                    }
                    if (!bSaved)
                        CreateFloatData();
                }
                if (floatData!=null)
                    floatData.SetValueAt(index, value);
        }}


        /// <summary>
        /// Remove the point at the given index.  If the index is invalid, an exception is thrown.
        /// </summary>
        public void RemoveAt(int index)
        {   lock (this) {
                if (byteData!=null) 
                    byteData.RemoveAt(index);
                else 
                    floatData.RemoveAt(index);
        }}


        /// <summary>
        /// Clears all points from the dataseries
        /// </summary>
        public void Clear()
        {   lock (this) {
                if (byteData!=null) 
                    byteData.Clear();
                else 
                    floatData.Clear();
        }}


        /// <summary>
        /// Returns an item in the DataSeries
        /// </summary>
        public ITimeValueEntry<float> this[int index]
        {   get { 
                lock (this) {
                    // Byte entries are wrapped into new float entries on every access, so the same
                    // index yields different objects each time.
                    return byteData!=null ? 
                        new TimeValueEntry<float>(byteData[index].ElapsedSeconds, byteData[index].Value) : 
                        floatData[index]; 
        }}}


        /// <summary>
        /// Returns index of provided item (or -1 if not found)
        /// </summary>
        public int IndexOf(ITimeValueEntry<float> item)
        {   lock (this) {
                if (byteData!=null) {
                    for (int i=0; i<byteData.Count; i++) {
                        ITimeValueEntry<byte> entry = byteData[i];
                        // Matches on elapsed time and value, not on the reference, because
                        // byte-backed entries are created fresh.
                        if (entry.ElapsedSeconds==item.ElapsedSeconds && entry.Value==item.Value)
                            return i;
                    }
                    return -1;
                }
                return floatData.IndexOf(item);
        }}


        /// <summary>
        /// Returns the values from the time series without the elapsed seconds.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<float> GetValueEnumerator() 
        {   lock (this) {
                if (byteData!=null) 
                    foreach(ITimeValueEntry<byte> entry in byteData) 
                        yield return entry.Value;
                else
                    foreach(ITimeValueEntry<float> entry in floatData)
                        yield return entry.Value;
        }}


        /// <summary>
        /// Return the time associated with the the given entry.
        /// </summary>
        public System.DateTime EntryDateTime(ITimeValueEntry<float> entry)
        {   return StartTime.AddSeconds(entry.ElapsedSeconds);
        }
 

        /// <summary>
        /// Returns an entry that exactly matches the given time, or interpolates between two entries
        /// to find a new point in time.
        /// </summary>
        public ITimeValueEntry<float> GetInterpolatedValue(DateTime time)
        {   lock (this) {
                // Interpolation always goes through float storage, so this call converts a
                // byte-backed series permanently.
                CreateFloatData();
                return floatData.GetInterpolatedValue(time);
        }}

        /// <summary>
        /// Enumerate all data points from a dataseries
        /// </summary>
        public IEnumerator<ITimeValueEntry<float>> GetEnumerator()
        {
            // Inside an iterator the lock is taken on the first MoveNext and held until
            // enumeration ends or the enumerator is disposed.
            lock (this) 
            {
                if (byteData!=null) {
                    foreach(ITimeValueEntry<byte> entry in byteData) 
                        yield return new TimeValueEntry<float>(entry.ElapsedSeconds, entry.Value);
                } else {
                    foreach(ITimeValueEntry<float> entry in floatData)
                        yield return entry;
                }
            }
        }

        /// <summary>
        /// Enumerate all data points from a dataseries
        /// </summary>
        System.Collections.IEnumerator
            System.Collections.IEnumerable.GetEnumerator()
        {   lock (this) 
                return GetEnumerator();
        }
        #endregion
        
        /// <summary>
        /// One-way conversion: copies every byte entry at its absolute time, keeps the
        /// duplicate-time setting, then drops byteData. Calling it again does nothing.
        /// </summary>
        private void CreateFloatData()
        {   lock (this) {
                if (floatData !=null) return;
                
                // The float store gets a float interpolator; the byte store is built without one,
                // which is why interpolation needs the conversion.
                floatData = new TimeDataSeries<float>(new InterpolateValues.Float()); 
                if (byteData!=null) {                    
                    floatData.AllowMultipleAtSameTime = byteData.AllowMultipleAtSameTime;                
                    if (byteData.Count>0) {
                        foreach (ITimeValueEntry<byte> entry in byteData)
                            floatData.Add(byteData.StartTime.AddSeconds(entry.ElapsedSeconds), entry.Value);
                    }
                    byteData = null;
                }
        }}
    }
}
