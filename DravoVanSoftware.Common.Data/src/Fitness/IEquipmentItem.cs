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

        /// <summary>
        /// Stable id of the item, kept in the logbook file.
        /// </summary>
        string ReferenceId { get; }

        /// <summary>
        /// The name shown for the item.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// The item this one is a part of; null for a top item.
        /// </summary>
        IEquipmentItem PartOf { get; set; }

        string Type { get; set; }
        string Brand { get; set; }
        string Model { get; set; }

        /// <summary>
        /// Never null ("" when empty), as are PurchaseLocation and PurchasePrice.
        /// </summary>
        string Notes { get; set; }
        string PurchaseLocation { get; set; }
        string PurchasePrice { get; set; }

        float WeightKilograms { get; set; }

        /// <summary>
        /// The units the weight is shown in.
        /// </summary>
        Measurement.Weight.Units WeightUnits { get; set; }

        /// <summary>
        /// The item's picture; null for none.
        /// </summary>
        IWebImage Photo { get; set; }

        /// <summary>
        /// A small copy of the picture; null for none.
        /// </summary>
        IWebImage PhotoThumbnail { get; }

        /// <summary>
        /// When the item was last changed.
        /// </summary>
        IActivityMetadata Metadata { get; }
    }
}
