using System.Collections.Generic;
using DravoVanSoftware.Common.Data;
using DravoVanSoftware.Common.Data.GPS;
using DravoVanSoftware.Common.Visuals.Mapping;

namespace DravoVanSoftware.SportTracks.UI.Controls.Mapping {
  public class CachedGPSLocationsDrawInfo {
    private IList<ITimeValueEntry<IGPSPoint>> locations;
    private GPSLocationsDrawInfo routeDrawInfo;

    public CachedGPSLocationsDrawInfo(IList<ITimeValueEntry<IGPSPoint>> locations) {
      this.locations = locations;
      ClearCachedInfo();
    }

    /// <summary>
    /// Since this is just a wrapper for a list, it will be the task of the
    /// report creator (RouteView) may need to notify this object that the underlying 
    /// list of locations has changed and needs to recalculate - this method will do
    /// just that
    /// </summary>
    public void ClearCachedInfo() {
      // Empty placeholder with a null projection and zoom 0. A call with exactly those arguments
      // and a (0,0) center returns it unchanged.
      routeDrawInfo = new GPSLocationsDrawInfo(null, new GPSLocation(0f, 0f),
                                            0d, new ITimeValueEntry<IGPSPoint>[0]);
    }

    public GPSLocationsDrawInfo GetDrawInfo(IMapProjection projection, IGPSLocation center,
                                                    double zoom) {

      // Rebuilds only when the projection reference, center or zoom differs. Edits to the
      // locations list are not detected here.
      if (routeDrawInfo.MapProjection != projection || routeDrawInfo.Center.LatitudeDegrees != center.LatitudeDegrees || routeDrawInfo.Center.LongitudeDegrees != center.LongitudeDegrees || routeDrawInfo.Zoom != zoom) {
        routeDrawInfo = new GPSLocationsDrawInfo(projection, center, zoom, locations);
      }

      return routeDrawInfo;
    }
  }
}
