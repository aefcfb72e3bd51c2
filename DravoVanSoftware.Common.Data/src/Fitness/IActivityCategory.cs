using System.Collections.Generic;
using DravoVanSoftware.Common.Data.Measurement;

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

        /// <summary>
        /// The category this one is a sub-category of; null for a top category.
        /// </summary>
        IActivityCategory Parent { get; }

        /// <summary>
        /// Stable id of the category, kept in the logbook file.
        /// </summary>
        string ReferenceId { get; }

        /// <summary>
        /// The units distances of this category's activities are shown in.
        /// </summary>
        Length.Units DistanceUnits { get; set; }

        /// <summary>
        /// Whether this category's activities show a speed or a pace.
        /// </summary>
        Speed.Units SpeedUnits { get; set; }

        /// <summary>
        /// The distance a pace is given for (time per this distance).
        /// </summary>
        Length PaceDistance { get; set; }

        /// <summary>
        /// The distance a speed is given for (this distance per hour).
        /// </summary>
        Length SpeedDistance { get; set; }
    }
}
