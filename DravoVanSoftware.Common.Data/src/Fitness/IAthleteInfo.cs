using System;

namespace DravoVanSoftware.Common.Data.Fitness
{
    /// <summary>
    /// The athlete's measurements, one entry per day.
    /// </summary>
    public interface IAthleteInfo
    {
        /// <summary>
        /// The entry of the day the date falls on; it is made when there is none yet.
        /// </summary>
        IAthleteInfoEntry EntryForDate(DateTime date);
    }
}
