using System.Collections.Generic;

namespace DravoVanSoftware.Common.Data.Fitness
{
    /// <summary>
    /// A category of activities, with its sub-categories.
    /// </summary>
    public interface IActivityCategory
    {
        string Name { get; set; }
        IList<IActivityCategory> SubCategories { get; }

        /// <summary>
        /// Below this speed the athlete counts as stopped.
        /// </summary>
        float StoppedMetersPerSecond { get; set; }
    }
}
