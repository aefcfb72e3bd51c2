/*
 * Wrapper class for ANT FIT Activity Data.
 */
using System;

namespace DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile
{
   public class ActivityData : IDataRecord
   {
      /// <summary>
      /// Left unassigned, the session count is zero.
      /// </summary>
      public int NumSessions;

      #region members
      /// <summary>
      /// Until assigned, Timestamp holds DateTime.MinValue and TotalTimerTime holds TimeSpan.Zero.
      /// </summary>
      public System.DateTime Timestamp = System.DateTime.MinValue;
      public System.TimeSpan TotalTimerTime = System.TimeSpan.Zero;
      #endregion
   }

}
