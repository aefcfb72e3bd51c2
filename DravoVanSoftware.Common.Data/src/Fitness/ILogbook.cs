using System;
using System.Collections.Generic;
using DravoVanSoftware.Common.Data.Fitness.CustomData;

namespace DravoVanSoftware.Common.Data.Fitness
{
    /// <summary>
    /// The athlete's logbook. The host application implements it.
    /// </summary>
    public interface ILogbook : IExtensionData
    {
        ActivityCollection Activities { get; }
        IList<IActivityCategory> ActivityCategories { get; }
        EquipmentCollection Equipment { get; }
        ICustomDataFieldDefinitionList CustomDataFieldDefinitions { get; }

        /// <summary>
        /// The athlete whose logbook it is.
        /// </summary>
        IAthlete Athlete { get; }

        /// <summary>
        /// Stable id of the logbook, kept in its file.
        /// </summary>
        string ReferenceId { get; }

        /// <summary>
        /// The data the plug-in stored, or null.
        /// </summary>
        byte[] GetExtensionData(Guid pluginId);

        void SetExtensionData(Guid pluginId, byte[] data);

        /// <summary>
        /// Saves the logbook to its file.
        /// </summary>
        void Save();

        /// <summary>
        /// Raised before the logbook is written, so that plug-ins can store their data.
        /// </summary>
        event EventHandler BeforeSave;
    }
}
