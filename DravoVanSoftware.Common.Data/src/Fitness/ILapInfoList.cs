using System;
using System.Collections.Generic;

namespace DravoVanSoftware.Common.Data.Fitness
{
    /// <summary>
    /// The recorded laps of an activity, in order of their start.
    /// </summary>
    public interface ILapInfoList : IList<ILapInfo>
    {
        /// <summary>
        /// Adds a lap that starts at the given time and lasts the given time.
        /// </summary>
        ILapInfo Add(DateTime startTime, TimeSpan totalTime);
    }
}
