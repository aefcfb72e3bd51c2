using System.Collections;
using System.Collections.Generic;

namespace DravoVanSoftware.Common.Visuals.Fitness
{
    /// <summary>
    /// A plug-in's file importers.
    /// </summary>
    public interface IExtendDataImporters
    {
        IList<IFileImporter> FileImporters { get; }

        /// <summary>
        /// Called before an import with the items it will import into.
        /// </summary>
        void BeforeImport(IList items);

        /// <summary>
        /// Called after an import with the items it added and updated.
        /// </summary>
        void AfterImport(IList added, IList updated);
    }
}
