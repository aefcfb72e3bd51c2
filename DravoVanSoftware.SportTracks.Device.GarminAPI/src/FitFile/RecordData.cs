/*
 * Holds one record's readings: position, distance, time, altitude, speed, power, heart rate and
 * cadence. Unset readings stay NaN, and an unset timestamp stays DateTime.MinValue.
 */
using System;
using DravoVanSoftware.Common.Data.GPS;

namespace DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile
{
    public class RecordData : IDataRecord 
    {
        public IGPSLocation Location;
        public double DistanceMeters;
        public DateTime Timestamp = DateTime.MinValue;
        public double AltitudeMeters = double.NaN;
        public double SpeedMetersPerSecond = double.NaN;
        public float PowerWatts = float.NaN;
        public float HeartRateBpm = float.NaN;
        public float CadenceRpm = float.NaN;
    }
}
