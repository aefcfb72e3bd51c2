/*
 * Holds an ordered pair of comparable bounds; the constructor swaps the arguments when lower
 * compares greater than upper, so (5, 2) becomes [2, 5].
 */
using System;

namespace DravoVanSoftware.Common.Data
{
    public class ValueRange<T> : IValueRange<T> where T : IComparable
    {
        public override string ToString()
        {
            return "[" + lower.ToString() + ", " + upper.ToString() + "]";
        }

        public ValueRange(T lower, T upper)
        {
            if (lower.CompareTo(upper) > 0)
            {
                this.lower = upper;
                this.upper = lower;
            }
            else
            {
                this.lower = lower;
                this.upper = upper;
            }
        }

        T lower;
        public T Lower
        {
            get { return this.lower; }
        }
        /// <summary>
        /// Unlike the constructor, the internal setters neither compare nor swap, so callers must
        /// keep lower not above upper themselves.
        /// </summary>
        internal void SetLower(T lower)
        {
            this.lower = lower;
        }

        T upper;
        public T Upper
        {
            get { return upper; }
        }
        internal void SetUpper(T upper)
        {
            this.upper = upper;
        }
    }
}
