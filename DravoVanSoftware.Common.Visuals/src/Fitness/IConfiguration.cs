namespace DravoVanSoftware.Common.Visuals.Fitness
{
    /// <summary>
    /// Where the host keeps its files.
    /// </summary>
    public interface IConfiguration
    {
        /// <summary>
        /// Folder shared by the plug-ins for files fetched from the web (a cache).
        /// </summary>
        string CommonWebFilesFolder { get; }
    }
}
