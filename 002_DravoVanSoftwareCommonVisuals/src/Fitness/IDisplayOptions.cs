using DravoVanSoftware.Common.Data.Fitness;

namespace DravoVanSoftware.Common.Visuals.Fitness
{
    /// <summary>
    /// What the host's views show at the moment.
    /// </summary>
    public interface IDisplayOptions
    {
        /// <summary>
        /// The category the activity list is filtered by; null for all.
        /// </summary>
        IActivityCategory SelectedCategoryFilter { get; }
    }
}
