using System;
using DravoVanSoftware.Common.Data.Fitness;

namespace DravoVanSoftware.Common.Visuals.Fitness
{
    /// <summary>
    /// Where an importer puts what it imports.
    /// </summary>
    public interface IImportResults
    {
        /// <summary>
        /// Creates a new activity that starts at the given time and returns it for filling in.
        /// </summary>
        IActivity AddActivity(DateTime startTime);
    }
}
