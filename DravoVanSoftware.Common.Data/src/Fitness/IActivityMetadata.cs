namespace DravoVanSoftware.Common.Data.Fitness
{
    /// <summary>
    /// Facts about where an activity came from.
    /// </summary>
    public interface IActivityMetadata
    {
        /// <summary>
        /// Where the activity was imported from, for example the device's name.
        /// </summary>
        string Source { get; set; }

        /// <summary>
        /// When the item was last changed (UTC).
        /// </summary>
        System.DateTime Modified { get; set; }
    }
}
