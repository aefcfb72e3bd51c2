namespace DravoVanSoftware.Common.Data.GPS
{
    using System;
    /// <summary>
    /// Several points may share a second. totalDistanceMeters caches the route length, and NaN
    /// means it must be recomputed.
    /// </summary>
    public class GPSRoute : TimeDataSeries<IGPSPoint>, IGPSRoute
    {
		private float totalDistanceMeters = float.NaN;
		
		/// <summary>
		/// Initializes a new instance of <see cref="GPSRoute"/>.
		/// </summary>
		public GPSRoute(): base(new GPSPoint.ValueInterpolator())
		{
            // Goes through the overriding setter, which also resets the distance cache.
            AllowMultipleAtSameTime = true;
		}
		
		/// <summary>
		/// Initializes a new instance of <see cref="GPSRoute"/> from an <see cref="IGPSRoute"/>.
		/// </summary>
		/// <param name="route"></param>
		public GPSRoute(IGPSRoute route): this()
		{
			if(route.Count > 0)
			{
				DateTime entryTime = route.StartTime;
				foreach(ITimeValueEntry<IGPSPoint> entry in route)
				{
					// Each point is rebuilt from latitude, longitude and elevation only.
					this.Add(entryTime.AddSeconds(entry.ElapsedSeconds), new GPSPoint(entry.Value.LatitudeDegrees, entry.Value.LongitudeDegrees, entry.Value.ElevationMeters));
				}
			}
		}

        /// <summary>
        /// Returns false for a negative index or for a time that would come before the last point
        /// when appending, or after the point at index or before the one ahead of it when inserting.
        /// An earlier time at index 0 goes through Add, which rebases the start.
        /// </summary>
        public bool InsertAtPosition(int index, DateTime time, IGPSPoint point)
        {
            if (index < 0)
                return false;
            // The route start is stored in UTC, as in Add.
            time = time.ToUniversalTime();

            if (index >= Count) // need to add onto end
            {
                if (Count == 0) // doesn't matter, as long as it starts at appropriate place
                {
                    this.Add(time, point);
                }
                else // make sure previous filled to here, too
                {
                    TimeSpan delta = time - this.StartTime;
                    long elapsed = (long)delta.TotalSeconds;
                    // A time equal to the last offset is accepted.
                    if (elapsed < data[Count - 1].ElapsedSeconds)
                        return false;

                    this.Add(time, point);
                }
            }
            else
            {
                long elapsed = (long)(time - this.StartTime).TotalSeconds;
                if (elapsed > data[index].ElapsedSeconds)
                    return false;
                if (index > 0 && elapsed < data[index - 1].ElapsedSeconds)
                    return false;

                if (index == 0 && elapsed < data[index].ElapsedSeconds)
                {
                    this.Add(time, point);
                }
                else
                {
                    uint secs = (uint)elapsed;
                    // data.Insert bypasses the overridden Add, so the cache has to be reset here.
                    ClearCachedData();
                    data.Insert(index, new TimeValueEntry<IGPSPoint>(secs, point));
                }
            }

            return true;
        }
		/// <summary>
		/// Total distance along all points of the <see cref="GPSRoute"/>.
		/// </summary>
		public float TotalDistanceMeters
		{
			get
			{
				// With fewer than two points the result is 0 and nothing is cached.
				if(data.Count < 2) return 0.0f;
				
				// Sums the straight distances between consecutive points once, then reuses the sum
				// until a change clears it.
				if(Single.IsNaN(totalDistanceMeters))
				{
				    totalDistanceMeters = 0;

                    IGPSPoint prev = null;
                    foreach (TimeValueEntry<IGPSPoint> entry in data)
                    {
                        if (prev != null)
                            totalDistanceMeters += entry.Value.DistanceMetersToPoint(prev);
                        prev = entry.Value;
                    }
				}
				return totalDistanceMeters;
			}
		}
		
        public IDistanceDataTrack GetDistanceMetersTrack()
        {
            IDistanceDataTrack track = new DravoVanSoftware.Common.Data.DistanceDataTrack();
            // Needed so GPS points sharing a second each get a distance entry.
            track.AllowMultipleAtSameTime = true;

            IGPSPoint prev = null;
            // The distance is cumulative: the first point is 0 and each later point adds the step
            // from the previous one.
            float dist = 0;
            foreach (ITimeValueEntry<IGPSPoint> entry in this)
            {
                DateTime time = EntryDateTime(entry);
                if (prev == null)
                    track.Add(time, 0);
                else
                {
                    dist += prev.DistanceMetersToPoint(entry.Value);
                    track.Add(time, dist);
                }
                prev = entry.Value;
            }
            return track;
        }

        public override bool AllowMultipleAtSameTime
        {
            set
            {
                // Turning multiples off can drop points, so the cached length is reset first.
                ClearCachedData();
                base.AllowMultipleAtSameTime = value;
            }
        }
        public override void Add(DateTime time, IGPSPoint value)
		{
		    ClearCachedData();
			base.Add(time, value);				
		}

        public override void SetValueAt(int index, IGPSPoint value)
        {
            ClearCachedData();
            base.SetValueAt(index, value);
        }

		public override void RemoveAt(int index)
		{
			ClearCachedData();
			base.RemoveAt(index);
		}
		
		public override void Clear()
		{
			ClearCachedData();
			base.Clear();
		}
		
		private void ClearCachedData()
		{
			totalDistanceMeters = float.NaN;
		}
    }
}
