/*
 * Holds one decoded event record: a timestamp, an event kind and type that default to INVALID, and
 * optional data that stays null when absent.
 */
using System;
using DravoVanSoftware.Common.Visuals.Fitness;

namespace DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile
{
	public class EventData : IDataRecord
	{
		public DateTime Timestamp = DateTime.MinValue;
		public FitFileData.Events Event = FitFileData.Events.INVALID;
		public FitFileData.EventTypes EventType = FitFileData.EventTypes.INVALID;
		public uint? Data = null;
	}
}
