/*
 * Supplies the map control providers for the Google Maps mapping extension: one
 * GoogleMapsMapControlProvider each for the street, satellite and terrain map types, each bound to
 * a fixed Guid.
 */
namespace DravoVanSoftware.SportTracks.Mapping.Google {
  using System;
  using System.Collections.Generic;
  using DravoVanSoftware.Common.Visuals.Fitness;
  using DravoVanSoftware.Common.Visuals.Mapping;
  class ExtendMapControlProviders : IExtendMapControlProviders {
    /// <summary>
    /// The array is built once per instance and handed out directly as the IList, so callers see
    /// these same three objects; being an array, the list has a fixed size and Add or Remove on it
    /// throws NotSupportedException.
    /// </summary>
    private IMapControlProvider[] mapControlProviders = {
      new GoogleMapsMapControlProvider(
          new Guid("b74408ae-41b3-49e9-85cf-b5701dd59eea"),
          GoogleMapsMapControl.MapTypes.Street),
      new GoogleMapsMapControlProvider(
          new Guid("6c08463b-8ee5-47d8-996a-254ab002af9d"),
          GoogleMapsMapControl.MapTypes.Satellite),
      new GoogleMapsMapControlProvider(
          new Guid("aaffbc3a-25c9-4742-a859-0ccbd6c9b870"),
          GoogleMapsMapControl.MapTypes.Terrain)
    };

    #region IExtendMapControlProviders Members

    public IList<IMapControlProvider> MapControlProviders {
      get { return mapControlProviders; }
    }

    #endregion
  }
}
