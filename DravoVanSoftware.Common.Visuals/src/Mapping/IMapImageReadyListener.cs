namespace DravoVanSoftware.Common.Visuals.Mapping
{
    /// <summary>
    /// Handed to a tile provider when it draws, for whoever waits on images that are still loading.
    /// </summary>
    public interface IMapImageReadyListener
    {
    }
}
