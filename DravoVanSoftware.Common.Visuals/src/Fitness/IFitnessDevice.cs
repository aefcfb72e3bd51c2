using System;
using System.Drawing;

namespace DravoVanSoftware.Common.Visuals.Fitness
{
    /// <summary>
    /// A device that activities are imported from.
    /// </summary>
    public interface IFitnessDevice
    {
        Guid Id { get; }
        string Name { get; }
        Image Image { get; }

        /// <summary>
        /// Lets the user change the device's configuration; returns the new one, or null when
        /// cancelled.
        /// </summary>
        string Configure(string configurationInfo);

        /// <summary>
        /// Describes a configuration in words.
        /// </summary>
        string ConfiguredDescription(string configurationInfo);
    }
}
