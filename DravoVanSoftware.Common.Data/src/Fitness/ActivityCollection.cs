using System;

namespace DravoVanSoftware.Common.Data.Fitness
{
    /// <summary>
    /// The logbook's activities. The host makes new activities of its own kind through Add.
    /// </summary>
    public abstract class ActivityCollection : ObservableCollection<IActivity>
    {
        /// <summary>
        /// Makes a new activity starting at startTime (UTC), adds it and returns it.
        /// </summary>
        public abstract IActivity Add(DateTime startTime);
    }

    /// <summary>
    /// The logbook's equipment. The host makes new items of its own kind through Add.
    /// </summary>
    public abstract class EquipmentCollection : ObservableCollection<IEquipmentItem>
    {
        /// <summary>
        /// Makes a new item, adds it and returns it.
        /// </summary>
        public abstract IEquipmentItem Add();
    }
}
