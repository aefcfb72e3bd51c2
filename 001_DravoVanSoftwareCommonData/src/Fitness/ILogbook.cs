using System.Collections.Generic;
using DravoVanSoftware.Common.Data.Fitness.CustomData;

namespace DravoVanSoftware.Common.Data.Fitness
{
    /// <summary>
    /// The athlete's logbook. The host application implements it.
    /// </summary>
    public interface ILogbook
    {
        IList<IActivity> Activities { get; }
        IList<IActivityCategory> ActivityCategories { get; }
        IList<IEquipmentItem> Equipment { get; }
        ICustomDataFieldDefinitionList CustomDataFieldDefinitions { get; }
    }
}
