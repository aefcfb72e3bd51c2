using System;
namespace DravoVanSoftware.Common.Data.Fitness
{
  /// <summary>
  /// Summary of one lap. Laps link backwards through PriorLap, and most values are set only within
  /// the assembly.
  /// </summary>
  public class LapDetailInfo
  {
    private LapDetailInfo priorLap;
    private bool rest = false;    
    private DateTime startTime = DateTime.MinValue;
    private DateTime endTime = DateTime.MinValue;
    private TimeSpan startElapsed = TimeSpan.Zero;
    private TimeSpan lapElapsed = TimeSpan.Zero;
    private float startDistanceMeters = 0;
    private float lapDistanceMeters = 0;
    private float elevationChangeMeters = 0;
    /// <summary>
    /// Heart rate, cadence and power start as NaN, so a missing sensor reads as NaN rather than as
    /// 0.
    /// </summary>
    private float startHeartRate = float.NaN;
    private float endHeartRate = float.NaN;
    private float minHeartRate = float.NaN;
    private float maxHeartRate = float.NaN;
    private float avgHeartRate = float.NaN;
    private float minCadence = float.NaN;
    private float maxCadence = float.NaN;
    private float avgCadence = float.NaN;
    private float minPower = float.NaN;
    private float maxPower = float.NaN;
    private float avgPower = float.NaN;
    private string notes = "";
    private System.Collections.Generic.IList<IPoolLengthInfo> poolLengths = 
                                            new System.Collections.Generic.List<IPoolLengthInfo>();

    internal LapDetailInfo()
    {
    }
    
    /// <summary>
    /// Numbered from 1 by walking the PriorLap chain, so each read costs time in proportion to the
    /// lap's position.
    /// </summary>
    public int LapNumber 
    {   get 
        {   int number = 1;
            for (LapDetailInfo lap = PriorLap; lap!=null; lap = lap.PriorLap) 
                number++;
            return number; 
    }}

    /// <summary>
    /// Gets the prior lap
    /// </summary>
    public LapDetailInfo PriorLap
    {
      get{return priorLap;}
      internal set{priorLap = value;}
    }


    /// <summary>
    /// Gets or sets a value indicating if this lap was a rest
    /// </summary>
    public bool Rest
    {
      get{return rest;}
      set{rest = value;}
    }

    /// <summary>
    /// Gets the start time
    /// </summary>
    public DateTime StartTime
    {
      get{return startTime;}
      internal set{startTime = value;}
    }

    /// <summary>
    /// Gets the end time
    /// </summary>
    public DateTime EndTime
    {
      get{return endTime;}
      internal set{endTime = value;}
    }

    /// <summary>
    /// Gets the start time (offset from the start of the activity)
    /// </summary>
    public TimeSpan StartElapsed
    {
      get{return startElapsed;}
      internal set{startElapsed = value;}
    }

    /// <summary>
    /// Gets the lap duration
    /// </summary>
    public TimeSpan LapElapsed
    {
      get{return lapElapsed; }
      internal set{lapElapsed = value;}
    }  

    /// <summary>
    /// Gets the end time elapsed (offsetfrom the start of the activity)
    /// </summary>
    public TimeSpan EndElapsed
    {
      // End values are computed from start plus lap amount, so they follow any change to either.
      get{return this.StartElapsed + LapElapsed;}
    }



    /// <summary>
    /// Gets the start distance offset in meters
    /// </summary>
    public float StartDistanceMeters
    {
      get{return startDistanceMeters;}
      internal set{startDistanceMeters = value;}
    }

    /// <summary>
    /// Gets the lap distance in meters
    /// </summary>
    public float LapDistanceMeters
    {
      get{return lapDistanceMeters; }
      internal set{lapDistanceMeters = value; }
    }  

    /// <summary>
    /// Gets the end distance offset in meters
    /// </summary>
    public float EndDistanceMeters
    {
      get{return this.StartDistanceMeters + this.LapDistanceMeters;}
    }

    /// <summary>
    /// Gets the apparent elevation change
    /// </summary>
    public float ElevationChangeMeters
    {
      get{return elevationChangeMeters;}
      internal set{elevationChangeMeters = value;}
    }

    /// <summary>
    /// Gets the starting heart rate
    /// </summary>
    public float StartingHeartRatePerMinute
    {
      get{return startHeartRate;}
      internal set{startHeartRate = value; }
    }

    /// <summary>
    /// Gets the ending heart rate
    /// </summary>
    public float EndingHeartRatePerMinute
    {
      get{return endHeartRate;}
      internal set{endHeartRate = value; }
    }

            /// <summary>
		/// Gets the minimum heartrate
		/// </summary>
        public float MinimumHeartRatePerMinute
        {
            get { return minHeartRate; }
            internal set { minHeartRate = value; }
        }

        /// <summary>
        /// Gets the maximum heartrate
        /// </summary>
        public float MaximumHeartRatePerMinute
        {
            get { return maxHeartRate; }
            internal set { maxHeartRate = value;}
        }

        /// <summary>
        /// Gets the average heartrate
        /// </summary>
        public float AverageHeartRatePerMinute
        {
            get { return avgHeartRate; }
            internal set { avgHeartRate = value;}
        }

        /// <summary>
        /// Gets the minimum cadence
        /// </summary>
        public float MinimumCadencePerMinute
        {
            get { return minCadence;}
            internal set { minCadence = value; }
        }       

        /// <summary>
        /// Gets the maximum cadence
        /// </summary>
        public float MaximumCadencePerMinute
        {
            get { return maxCadence; }
            internal set { maxCadence = value; }
        }

        /// <summary>
        /// Gets the average cadence
        /// </summary>
        public float AverageCadencePerMinute
        {
            get { return avgCadence; }
            internal set { avgCadence = value; }
        }

        /// <summary>
        /// Gets the minimum power
        /// </summary>
        public float MinimumPowerWatts
        {
            get { return minPower; }
            internal set { minPower = value; }
        }

        /// <summary>
        /// Gets the maximum power
        /// </summary>
        public float MaximumPowerWatts
        {
            get { return maxPower; }
            internal set { maxPower = value; }
        }

        /// <summary>
        /// Gets the avgerage power
        /// </summary>
        public float AveragePowerWatts
        {
            get { return avgPower; }
            internal set { avgPower = value; }
        }

        /// <summary>
        /// Gets the user's notes for this lap
        /// </summary>
        public string Notes
        {
            get { return notes; }
            internal set { notes = value; }
        }

        /// <summary>
        /// Gets pool swim distances
        /// </summary>
        public System.Collections.Generic.IList<IPoolLengthInfo> PoolLengths
        {
            get { return poolLengths; }
            internal set { poolLengths = value; }
        }    
    }
}
