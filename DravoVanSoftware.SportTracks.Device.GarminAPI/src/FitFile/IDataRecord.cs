namespace DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile
{
    /// <summary>
    /// Marks one decoded FIT message in FitFileData.Records. It has no members; readers of the
    /// list test each entry for its concrete record class.
    /// </summary>
    public interface IDataRecord
    {
    }
}
