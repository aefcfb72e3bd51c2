using DravoVanSoftware.Common.Data.Fitness;

namespace DravoVanSoftware.Common.Visuals.Fitness
{
    /// <summary>
    /// What the host's views show at the moment.
    /// </summary>
    public interface IDisplayOptions
    {
        /// <summary>
        /// The category the activity list is filtered by; the root category when it shows all.
        /// </summary>
        IActivityCategory SelectedCategoryFilter { get; }

        /// <summary>
        /// The zone category that climbs are counted by; null for the entered totals.
        /// </summary>
        IZoneCategory SelectedClimbZone { get; }
    }
}
