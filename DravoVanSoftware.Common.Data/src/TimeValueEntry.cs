namespace DravoVanSoftware.Common.Data
{
    /// <summary>
    /// The entry class that <see cref="TimeDataSeries{T}"/> stores.
    /// </summary>
    public class TimeValueEntry<T> : ITimeValueEntry<T>
    {
        /// <summary>
        /// Unsigned, so an offset can never be negative. The largest value, 4294967295 seconds, is
        /// about 136 years.
        /// </summary>
        private uint elapsedSeconds;
        private T value;

        public TimeValueEntry(uint elapsedSeconds, T value)
        {
            this.elapsedSeconds = elapsedSeconds;
            this.value = value;
        }

        public uint ElapsedSeconds
        {
            get { return elapsedSeconds; }
            set { elapsedSeconds = value; }
        }

        public T Value
        {
            get { return value; }
            set { this.value = value; }
        }
    }
}
