using System;
using System.Collections.Generic;

namespace DravoVanSoftware.Common.Data.Fitness
{
    /// <summary>
    /// The pool lengths swum in a lap, in order of their start.
    /// </summary>
    public interface IPoolLengthInfoList : IList<IPoolLengthInfo>
    {
        /// <summary>
        /// Adds a length that starts at the given time and lasts the given time.
        /// </summary>
        IPoolLengthInfo Add(DateTime startTime, TimeSpan totalTime);
    }
}
