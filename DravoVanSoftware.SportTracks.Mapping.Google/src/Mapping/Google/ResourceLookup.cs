/*
 * Looks up localized display strings for the Google map providers from the assembly's resources,
 * trying the most specific culture key first.
 */
namespace DravoVanSoftware.SportTracks.Mapping.Google {
  using System;
  using System.Threading;

  class ResourceLookup {
    internal static string SatelliteMapProvider_Name_Text {
      get { return GetString("SatelliteMapProvider_Name_Text"); }
    }
    internal static string StreetMapProvider_Name_Text {
      get { return GetString("StreetMapProvider_Name_Text"); }
    }
    internal static string TerrainMapProvider_Name_Text {
      get { return GetString("TerrainMapProvider_Name_Text"); }
    }
    internal static string GoogleMapsMapProvider_Name_Text {
      get { return GetString("GoogleMapsMapProvider_Name_Text"); }
    }



    /// <summary>
    /// For the UI culture "fr-CA", the lookup tries "fr_CA_&lt;id&gt;", then "fr_&lt;id&gt;", then
    /// the bare id. If none of these exists, it returns "[MISSING: &lt;id&gt;]", so the result is
    /// never null.
    /// </summary>
    internal static string GetString(string resourceId) {
      string[] parts = Thread.CurrentThread.CurrentUICulture.Name.Split('-');
      string result = null;
      if (parts.Length > 1) {
        result = Google.Properties.Resources.ResourceManager.GetString(parts[0] + "_"
          + parts[1] + "_" + resourceId);
      }

      if (result == null && parts.Length > 0) {
        result = Google.Properties.Resources.ResourceManager.GetString(parts[0] + "_" + resourceId);
      }

      if (result == null) {
        result = Google.Properties.Resources.ResourceManager.GetString(resourceId);
      }

      if (result == null) {
        result = "[MISSING: " + resourceId + "]";
      }

      return result;
    }
  }
}
