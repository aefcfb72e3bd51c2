namespace DravoVanSoftware.Common.Visuals.Fitness
{
    /// <summary>
    /// Imports data into the logbook.
    /// </summary>
    public interface IDataImporter
    {
        /// <summary>
        /// Imports what the configuration names (a file path for file importers). Returns false on
        /// failure, with the reason in the monitor's ErrorText.
        /// </summary>
        bool Import(string configurationInfo, IJobMonitor monitor, IImportResults importResults);
    }
}
