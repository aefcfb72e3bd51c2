using System.Collections.Generic;

namespace DravoVanSoftware.Common.Visuals.Fitness
{
    /// <summary>
    /// A plug-in's fitness devices.
    /// </summary>
    public interface IExtendFitnessDevices
    {
        IList<IFitnessDevice> FitnessDevices { get; }
    }
}
