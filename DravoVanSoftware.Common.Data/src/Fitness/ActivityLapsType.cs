namespace DravoVanSoftware.Common.Data.Fitness
{
  /// <summary>
  /// Describes a kind of lap marking for an activity.
  /// </summary>
  /// <remarks>
  /// Specific processing or UI may be done for specific types.  Available types include
  /// laps recorded with a watch/device, customized laps by the user, or laps at a set distance.
  /// </remarks>
  public class ActivityLapsType
  {
    /// <summary>
    /// The kinds of lap markers possible
    /// </summary>
    public enum LapKind
    {
      /// <summary>
      /// The activity has the designated laps recorded with the activity.
      /// The lap structure should be the complete structure of the activity.
      /// </summary>
      RecordedLaps = 0,
      /// <summary>
      /// The user has made up a set of laps.
      /// </summary>
      CustomDistance = 1,
      /// <summary>
      /// Laps at a specific distance.  Specific distance is remembered in fields below
      /// </summary>
      RegularDistance = 2,
    }

    /// <summary>
    /// Faster way to get a LapsType object for recorded laps.
    /// </summary>
    public static ActivityLapsType RecordedLapsType
    {
      // Each access builds a new object, so callers may change the result without affecting anyone
      // else.
      get
      {
        ActivityLapsType type = new ActivityLapsType();
        type.Kind = LapKind.RecordedLaps;
        return type;
      }
    }

    /// <summary>
    /// Faster way to get a LapsType object for custom laps.
    /// </summary>
    public static ActivityLapsType CustomDistanceType
    {
      get
      {
        ActivityLapsType type = new ActivityLapsType();
        type.Kind = LapKind.CustomDistance;
        return type;
      }
    }

    /// <summary>
    /// Faster way to get a LapsType object for regular laps.
    /// </summary>
    /// <param name="meters">The distance of the lap</param>
    public static ActivityLapsType RegularDistanceType(double meters)
    {
      // Sets DistanceMeters without checking it. For this kind it sets the lap length in meters.
      ActivityLapsType type = new ActivityLapsType();
      type.Kind = LapKind.RegularDistance;
      type.DistanceMeters = meters;
      return type;
    }

    /// <summary>
    /// The defaults are RecordedLaps, since it is 0, and a distance of 0.
    /// </summary>
    private LapKind kind;
    private double meters;

    /// <summary>
    /// The kind of lap marking being used for this activity.
    /// </summary>
    public LapKind Kind
    {
      get { return kind; }
      set { kind = value; }
    }

    /// <summary>
    /// The distance in meters for regular distance lap markers.
    /// </summary>
    public double DistanceMeters
    {
      get { return meters; }
      set { meters = value; }
    }
  }
}
