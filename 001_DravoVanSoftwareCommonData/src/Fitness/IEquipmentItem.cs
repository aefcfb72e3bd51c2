using System;
using System.Collections.Generic;

namespace DravoVanSoftware.Common.Data.Fitness
{
    /// <summary>
    /// A piece of equipment of the logbook, with its expected life.
    /// </summary>
    public interface IEquipmentItem : IExtensionData
    {
        IList<IActivity> ActivitiesUsedWith { get; }
        bool InUse { get; set; }
        DateTime DatePurchased { get; set; }
        float ExpectedLifeMonths { get; set; }
        float ExpectedLifeHours { get; set; }
        float ExpectedLifeKilometers { get; set; }
        float ExtraKilometersUsed { get; set; }
    }
}
