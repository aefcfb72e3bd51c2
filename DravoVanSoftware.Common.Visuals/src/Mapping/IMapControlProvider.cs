using System;

namespace DravoVanSoftware.Common.Visuals.Mapping
{
    /// <summary>
    /// One kind of map that a plug-in offers (for example street or satellite).
    /// </summary>
    public interface IMapControlProvider
    {
        /// <summary>
        /// Identifies the kind of map; stays the same between runs.
        /// </summary>
        Guid Id { get; }

        /// <summary>
        /// The name shown to the user.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Creates a new map control of this kind.
        /// </summary>
        IMapControl CreateControl();
    }
}
