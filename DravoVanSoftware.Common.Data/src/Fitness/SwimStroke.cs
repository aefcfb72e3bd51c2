using System;
using System.Text;
using DravoVanSoftware.Common.Properties;

namespace DravoVanSoftware.Common.Data.Fitness
{
  /// <summary>
  /// Types of swimming strokes that SwimStroke can indicate.
  /// </summary>
  public class SwimStroke
  {
    /// <summary>
    /// String for corresponding to a type of SwimStroke
    /// </summary>
    /// <param name="type">SwimStroke to label</param>
    /// <returns>Label string for the types of SwimStroke</returns>
    public static String Label(Type type)
    {
      // The resource key is the enum name appended, for example "SwimStroke_Type_Freestyle". A
      // value with no name produces a number in the key instead.
      try
      {
        return Resources.ResourceManager.GetString("SwimStroke_Type_" + type.ToString());
      }
      catch { }
      // Reached only when the lookup throws. A key that is simply missing returns whatever
      // GetString gives.
      return "";
    }

    public enum Type
    {
      Freestyle = 0,
      Backstroke,
      Breaststroke,
      Butterfly,
      Drill,
      Mixed,
      /// <summary>
      /// This value stands apart from the 0 to 5 sequence. New strokes can be added before it
      /// without renumbering it.
      /// </summary>
      Unspecified = 254
    }
  }
}
