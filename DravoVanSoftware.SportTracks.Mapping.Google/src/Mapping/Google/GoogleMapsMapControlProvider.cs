/*
 * Describes one Google map choice to the mapping host. It keeps an id and a map type that are
 * fixed in the constructor, reports a localized display name for that type, and builds a
 * GoogleMapControlWrapper set to that type each time CreateControl is called.
 */
using System;
using DravoVanSoftware.Common.Data.GPS;
using DravoVanSoftware.Common.Visuals.Mapping;

namespace DravoVanSoftware.SportTracks.Mapping.Google {
    /// <summary>
    /// Adapts the MapMapControl to the IMapControlProvider interface.
    /// </summary>
    class GoogleMapsMapControlProvider : IMapControlProvider {
        /// <summary>
        /// Returned unchanged by Id; several providers with different types can be told apart only
        /// by it.
        /// </summary>
        private Guid id;
        private GoogleMapsMapControl.MapTypes type;

        /// <summary>
        /// Creates a GoogleMaps map control.
        /// </summary>
        /// <param name="id">unique id of the map</param>
        /// <param name="type">initial type of the map</param>
        public GoogleMapsMapControlProvider(Guid id, GoogleMapsMapControl.MapTypes type) {
            this.id = id;
            this.type = type;
        }

        #region IMapControlProvider Members

        public Guid Id {
            get { return id; }
        }

        public string Name {
            get {
                // Satellite and SatelliteHybrid share one name, and Satellite3D reuses that name
                // with a " (3D)" suffix; any type not listed gives an empty string.
                switch (type) {
                    case GoogleMapsMapControl.MapTypes.GoogleMaps:
                        return ResourceLookup.GoogleMapsMapProvider_Name_Text;
                    case GoogleMapsMapControl.MapTypes.Street:
                        return ResourceLookup.StreetMapProvider_Name_Text;
                    case GoogleMapsMapControl.MapTypes.Satellite:
                    case GoogleMapsMapControl.MapTypes.SatelliteHybrid:
                        return ResourceLookup.SatelliteMapProvider_Name_Text;
                    case GoogleMapsMapControl.MapTypes.Terrain:
                        return ResourceLookup.TerrainMapProvider_Name_Text;
                    case GoogleMapsMapControl.MapTypes.Satellite3D:
                        return ResourceLookup.SatelliteMapProvider_Name_Text + " (3D)";
                    default:
                        return "";
                }
            }

        }

        public IMapControl CreateControl() {
            // Each call returns a new wrapper instance, so every created control starts with this
            // provider's map type.
            return new GoogleMapControlWrapper() { MapType = type };
        }

        #endregion




    }
}
