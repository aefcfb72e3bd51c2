using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Windows.Forms;
using System.Xml.Serialization;
using DravoVanSoftware.Common.Data;
using DravoVanSoftware.Common.Data.Fitness;
using DravoVanSoftware.Common.Data.Fitness.CustomData;
using DravoVanSoftware.Common.Data.GPS;
using DravoVanSoftware.Common.Data.Measurement;
using DravoVanSoftware.Common.Visuals;
using DravoVanSoftware.Common.Visuals.Fitness;
using DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile;
using DravoVanSoftware.SportTracks.Device.GarminAPI.Properties;

namespace DravoVanSoftware.SportTracks.Device.GarminAPI
{
	internal class FileImporter_FIT : IFileImporter, IDataImporter
	{
		private IJobMonitor monitor;

		private IImportResults importResults;

		private IEnumerable<DravoVanSoftware.Common.Data.Fitness.IActivityCategory> categories = new List<DravoVanSoftware.Common.Data.Fitness.IActivityCategory>();

		private IDictionary<DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile.FitFileData.SportType, string[]> sportCategoryLookup = new Dictionary<DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile.FitFileData.SportType, string[]>();

		private static Guid TrainingEffectFieldId = new Guid("ab32b8ce-30e2-4795-a21b-51c7c481f8f5");

		private static Guid ActivityRecoveryHRFieldId = new Guid("8afa9751-2842-43a5-984f-41998cf9aa86");

		private static Guid ActivityRecoveryHRDecreaseFieldId = new Guid("517a29f4-3e6b-403e-94b3-aa7198b300ab");

		private static Guid AthleteRecoveryHRDecreaseFieldId = new Guid("ebf46daa-1640-4da3-b25a-b70b212814af");

		public Guid Id => new Guid("a464a063-dcb4-4eb4-8a59-778b9e4e1e1d");

		public string Name => "Garmin FIT file";

		public string FileExtension => "fit";

		public Image Image => Resources.Image_24_FileGarmin;

		/// <summary>
		/// Splits the file's message stream into sessions. Session messages appear to close a run
		/// of records, so laps and records seen before a session are imported with that session.
		/// Returns true whenever reading finishes; failures surface only as exceptions.
		/// </summary>
		public bool Import(string configuration, IJobMonitor monitor, IImportResults importResults)
		{
			string text = configuration;
			this.monitor = monitor;
			this.importResults = importResults;
			// Rebuilt on every import, so earlier runs never leave entries behind. Each sport maps
			// to name prefixes, tried in order against category names.
			sportCategoryLookup = new Dictionary<DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile.FitFileData.SportType, string[]>();
			sportCategoryLookup.Add(DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile.FitFileData.SportType.RUNNING, new string[2]
			{
				"Running",
				"Run"
			});
			sportCategoryLookup.Add(DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile.FitFileData.SportType.CYCLING, new string[2]
			{
				"Cycling",
				"Bike"
			});
			sportCategoryLookup.Add(DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile.FitFileData.SportType.SWIMMING, new string[2]
			{
				"Swimmin",
				"Swim"
			});
			DravoVanSoftware.Common.Data.Fitness.ILogbook logbook = Plugin.Instance.Application.Logbook;
			if (logbook != null)
			{
				categories = logbook.ActivityCategories;
			}
			FitFileReader fitFileReader = new FitFileReader(text);
			FitFileData fitFileData = fitFileReader.Read();
			DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile.SessionData sessionData = null;
			int num = 0;
			IList<DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile.LapData> list = new List<DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile.LapData>();
			IList<DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile.WeightScaleData> list2 = new List<DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile.WeightScaleData>();
			IList<DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile.PoolLengthData> list3 = new List<DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile.PoolLengthData>();
			IDictionary<DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile.LapData, IList<DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile.PoolLengthData>> dictionary = new Dictionary<DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile.LapData, IList<DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile.PoolLengthData>>();
			DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile.RecordData recordData = null;
			// Pool lengths gather in list3 until the next lap arrives, so each lap owns the
			// lengths recorded just before it. Weight entries are collected across all sessions.
			for (int i = 0; i < fitFileData.Records.Count; i++)
			{
				DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile.IDataRecord dataRecord = fitFileData.Records[i];
				if (dataRecord is DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile.ActivityData)
				{
					continue;
				}
				if (dataRecord is DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile.SessionData)
				{
					sessionData = dataRecord as DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile.SessionData;
					// The range runs from just after the previous session message to just before
					// this one. With one record or none in between, nothing is imported for it.
					int num2 = i - 1;
					if (num2 > num)
					{
						ProcessRecords(sessionData, list, dictionary, fitFileData.Records, num, num2);
					}
					// The next session's range starts after this message. Lap and length buffers
					// are reset so they never carry into the next activity.
					num = i + 1;
					list = new List<DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile.LapData>();
					list3 = new List<DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile.PoolLengthData>();
					dictionary = new Dictionary<DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile.LapData, IList<DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile.PoolLengthData>>();
				}
				else if (dataRecord is DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile.LapData)
				{
					DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile.LapData lapData = (DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile.LapData)dataRecord;
					// Add throws if the same lap object appears twice. That can't happen here,
					// because every record is a separate entry.
					dictionary.Add(lapData, list3);
					list.Add(lapData);
					list3 = new List<DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile.PoolLengthData>();
				}
				else if (dataRecord is DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile.WeightScaleData)
				{
					list2.Add((DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile.WeightScaleData)dataRecord);
				}
				else
				{
					if (!(dataRecord is DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile.PoolLengthData))
					{
						if (dataRecord is DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile.RecordData)
						{
							recordData = (DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile.RecordData)dataRecord;
						}
						continue;
					}
					DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile.PoolLengthData poolLengthData = (DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile.PoolLengthData)dataRecord;
					// A length takes the distance of the latest record seen before it, if that is
					// non-zero. It is a running total, not a per-length distance. ProcessRecords
					// subtracts the previous total later.
					if (recordData != null)
					{
						double distanceMeters = recordData.DistanceMeters;
						if (distanceMeters != 0.0)
						{
							poolLengthData.DistanceMeters = distanceMeters;
						}
					}
					list3.Add(poolLengthData);
				}
			}
			if (logbook != null)
			{
				foreach (DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile.WeightScaleData item in list2)
				{
					// Entries without a timestamp are skipped, since they can't be placed on a
					// date. A NaN weight or body fat leaves the existing value unchanged.
					if (item.Timestamp != DateTime.MinValue)
					{
						if (!double.IsNaN(item.WeightKilograms))
						{
							logbook.Athlete.InfoEntries.EntryForDate(item.Timestamp).WeightKilograms = (float)item.WeightKilograms;
						}
						if (!double.IsNaN(item.BodyFatPercentage))
						{
							logbook.Athlete.InfoEntries.EntryForDate(item.Timestamp).BodyFatPercentage = (float)item.BodyFatPercentage;
						}
					}
				}
			}
			// Trailing records after the last session message are imported only if at least one
			// lap followed it and a session was seen. They are attributed to the last session seen.
			if (num < fitFileData.Records.Count && list.Count > 0 && sessionData != null)
			{
				ProcessRecords(sessionData, list, dictionary, fitFileData.Records, num, fitFileData.Records.Count - 1);
			}
			return true;
		}

		/// <summary>
		/// Builds one activity from a session, its laps and pool lengths, and the records in
		/// [firstRecord, lastRecord] inclusive. Each track starts empty and is set to null at the
		/// end if it stays empty.
		/// </summary>
		private void ProcessRecords(DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile.SessionData session, IList<DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile.LapData> laps, IDictionary<DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile.LapData, IList<DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile.PoolLengthData>> lapPoolLengths, IList<DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile.IDataRecord> records, int firstRecord, int lastRecord)
		{
			DravoVanSoftware.Common.Data.Fitness.IActivity activity = importResults.AddActivity(session.StartTime);
			activity.HasStartTime = true;
			double num = double.NaN;
			bool flag = session.SportType == DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile.FitFileData.SportType.SWIMMING;
			bool flag2 = session.SportType == DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile.FitFileData.SportType.TRANSITION;
			DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile.FitFileData.SportType sport = session.SportType;
			SetActivityCategory(categories, sport, activity);
			activity.DistanceMetersTrack = new DistanceDataTrack();
			activity.ElevationMetersTrack = new NumericTimeDataSeries();
			((DravoVanSoftware.Common.Data.Fitness.IGPSRouteItem)activity).GPSRoute = (DravoVanSoftware.Common.Data.GPS.IGPSRoute)new GPSRoute();
			activity.HeartRatePerMinuteTrack = new NumericTimeDataSeries();
			activity.CadencePerMinuteTrack = new NumericTimeDataSeries();
			activity.PowerWattsTrack = new NumericTimeDataSeries();
			// Stays true only while no track data or pool length is imported. It then becomes
			// UseEnteredData, so summary values are used only when there is nothing recorded.
			bool flag3 = true;
			activity.TotalTimeEntered += session.TotalTimerTime;
			activity.TotalDistanceMetersEntered += (float)session.DistanceMeters;
			activity.TotalCalories += session.Calories;
			activity.TotalAscendMetersEntered += (float)session.AscendMeters;
			activity.TotalDescendMetersEntered -= (float)session.DescendMeters;
			if (!float.IsNaN(session.AvgHeartRateBpm))
			{
				activity.AverageHeartRatePerMinuteEntered = session.AvgHeartRateBpm;
			}
			if (!float.IsNaN(session.MaxHeartRateBpm))
			{
				activity.MaximumHeartRatePerMinuteEntered = Math.Max(activity.MaximumHeartRatePerMinuteEntered, session.MaxHeartRateBpm);
			}
			// Cadence totals are skipped for swimming and transition. For swims, stroke rate comes
			// from pool lengths instead.
			if (!flag && !flag2)
			{
				if (!float.IsNaN(session.AvgCadenceRpm))
				{
					activity.AverageCadencePerMinuteEntered = session.AvgCadenceRpm;
				}
				if (!float.IsNaN(session.MaxCadenceRpm))
				{
					activity.MaximumCadencePerMinuteEntered = Math.Max(activity.MaximumCadencePerMinuteEntered, session.MaxCadenceRpm);
				}
			}
			if (!float.IsNaN(session.MaxPowerWatts))
			{
				activity.MaximumPowerWattsEntered = Math.Max(activity.MaximumPowerWattsEntered, session.MaxPowerWatts);
			}
			if (!float.IsNaN(session.AvgPowerWatts))
			{
				activity.AveragePowerWattsEntered = session.AvgPowerWatts;
			}
			// num2 holds cumulative lap distance, num3 the previous total, and num4 the cumulative
			// distance at the end of the last length. startTime is where the next length's
			// distance step begins.
			float num2 = 0f;
			float num3 = -1f;
			DateTime startTime = DateTime.MinValue;
			double num4 = 0.0;
			for (int i = 0; i < laps.Count; i++)
			{
				DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile.LapData lapData = laps[i];
				// The first length of the first lap anchors the start of the swim distance track.
				if (i == 0 && lapPoolLengths.ContainsKey(lapData) && lapPoolLengths[lapData].Count > 0)
				{
					startTime = lapPoolLengths[lapData][0].StartTime;
				}
				DravoVanSoftware.Common.Data.Fitness.ILapInfo lapInfo = activity.Laps.Add(lapData.StartTime, lapData.TotalTimerTime);
				lapInfo.TotalDistanceMeters = (float)lapData.DistanceMeters;
				lapInfo.TotalCalories = lapData.Calories;
				lapInfo.Rest = lapData.Intensity != DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile.FitFileData.LapIntensity.ACTIVE;
				if (!float.IsNaN(lapData.AvgHeartRateBpm))
				{
					lapInfo.AverageHeartRatePerMinute = lapData.AvgHeartRateBpm;
				}
				if (!flag && !flag2)
				{
					lapInfo.ElevationChangeMeters = (float)(lapData.AscendMeters - lapData.DescendMeters);
					if (!float.IsNaN(lapData.AvgCadenceRpm))
					{
						lapInfo.AverageCadencePerMinute = lapData.AvgCadenceRpm;
					}
				}
				if (!float.IsNaN(lapData.AvgPowerWatts))
				{
					lapInfo.AveragePowerWatts = lapData.AvgPowerWatts;
				}
				num2 += lapInfo.TotalDistanceMeters;
				// A marker goes between laps only, never after the last lap. Zero-distance laps
				// repeat the same total, so they add no duplicate marker. Laps of 1000, 1000 and
				// 500 m give markers at 1000 and 2000.
				if (i < laps.Count - 1 && num2 != num3)
				{
					activity.DistanceMarkersMeters.Add(num2);
				}
				num3 = num2;
				if (!lapPoolLengths.ContainsKey(lapData) || lapPoolLengths[lapData].Count <= 0)
				{
					continue;
				}
				IList<DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile.PoolLengthData> list = lapPoolLengths[lapData];
				TimeSpan timeSpan = TimeSpan.Zero;
				foreach (DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile.PoolLengthData item in list)
				{
					timeSpan = timeSpan.Add(item.TotalTimerTime);
				}
				if (!(timeSpan.TotalSeconds > 0.0))
				{
					continue;
				}
				// Stretches the length timer times so they fill the lap timer time. For a lap of
				// 120 s with lengths of 50 s and 50 s, the factor is 1.2, so the lengths end 60 s
				// and 120 s after the first length starts.
				double num5 = lapData.TotalTimerTime.TotalSeconds / timeSpan.TotalSeconds;
				double num6 = 0.0;
				DateTime firstLengthStart = list[0].StartTime;
				for (int j = 0; j < list.Count; j++)
				{
					DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile.PoolLengthData poolLengthData = list[j];
					flag3 = false;
					num6 += poolLengthData.TotalTimerTime.TotalSeconds;
					// Rounded to whole seconds. Timestamps are offsets from the first length's
					// start, not from each length's own StartTime.
					double num7 = Math.Round(num6 * num5, 0);
					DateTime dateTime = firstLengthStart.AddSeconds(num7);
					// Two points per length: the previous total at the step start and the new
					// total at the length end. The next step starts 1 s after the end, so
					// timestamps never repeat.
					activity.DistanceMetersTrack.Add(startTime, (float)num4);
					activity.DistanceMetersTrack.Add(dateTime, (float)poolLengthData.DistanceMeters);
					if (poolLengthData.TotalElapsedTime.TotalSeconds > 0.0)
					{
						// Strokes per minute over elapsed time. For example, 20 strokes in 40 s
						// gives 30. Lengths with no elapsed time add no cadence.
						float num8 = (float)(poolLengthData.NumStrokes / poolLengthData.TotalElapsedTime.TotalSeconds * 60.0);
						activity.CadencePerMinuteTrack.Add(startTime, num8);
						activity.CadencePerMinuteTrack.Add(dateTime, num8);
					}
					DravoVanSoftware.Common.Data.Fitness.IPoolLengthInfo poolLengthInfo = lapInfo.PoolLengths.Add(poolLengthData.StartTime, poolLengthData.TotalTimerTime);
					// Length distance is the cumulative total minus the previous total. For
					// example, 75 - 50 gives 25 m.
					poolLengthInfo.TotalDistanceMeters = (float)(poolLengthData.DistanceMeters - num4);
					poolLengthInfo.StrokeCount = poolLengthData.NumStrokes;
					switch (poolLengthData.StrokeType)
					{
					case DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile.FitFileData.StrokeTypes.FREESTYLE:
						poolLengthInfo.StrokeType = DravoVanSoftware.Common.Data.Fitness.SwimStroke.Type.Freestyle;
						break;
					case DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile.FitFileData.StrokeTypes.BACKSTROKE:
						poolLengthInfo.StrokeType = DravoVanSoftware.Common.Data.Fitness.SwimStroke.Type.Backstroke;
						break;
					case DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile.FitFileData.StrokeTypes.BREASTSTROKE:
						poolLengthInfo.StrokeType = DravoVanSoftware.Common.Data.Fitness.SwimStroke.Type.Breaststroke;
						break;
					case DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile.FitFileData.StrokeTypes.BUTTERFLY:
						poolLengthInfo.StrokeType = DravoVanSoftware.Common.Data.Fitness.SwimStroke.Type.Butterfly;
						break;
					default:
						poolLengthInfo.StrokeType = DravoVanSoftware.Common.Data.Fitness.SwimStroke.Type.Mixed;
						break;
					}
					num4 = poolLengthData.DistanceMeters;
					startTime = dateTime.AddSeconds(1.0);
				}
			}
			DateTime dateTime2 = DateTime.MinValue;
			DateTime dateTime3 = DateTime.MinValue;
			DateTime dateTime4 = DateTime.MinValue;
			for (int k = firstRecord; k <= lastRecord; k++)
			{
				DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile.IDataRecord dataRecord = records[k];
				if (dataRecord is DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile.RecordData)
				{
					DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile.RecordData recordData = (DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile.RecordData)dataRecord;
					// Record samples are taken only while the timer is running (no pending stop).
					// They must also have a timestamp no earlier than the previous record, so
					// out-of-order samples are dropped.
					if (dateTime2 == DateTime.MinValue && recordData.Timestamp != DateTime.MinValue && (dateTime3 == DateTime.MinValue || recordData.Timestamp >= dateTime3))
					{
						if (!double.IsNaN(recordData.DistanceMeters))
						{
							float num9 = (float)recordData.DistanceMeters;
							// Distance must never decrease. A lower reading is dropped rather than
							// added.
							if (activity.DistanceMetersTrack.Count == 0 || num9 >= activity.DistanceMetersTrack[activity.DistanceMetersTrack.Count - 1].Value)
							{
								flag3 = false;
								// If the first distance is non-zero, a 0 is added at the session
								// start so the track begins from zero.
								if (num9 != 0f && activity.DistanceMetersTrack.Count == 0)
								{
									activity.DistanceMetersTrack.Add(session.StartTime, 0f);
								}
								activity.DistanceMetersTrack.Add(recordData.Timestamp, num9);
							}
						}
						if (recordData.Location != null)
						{
							float altitude = float.NaN;
							if (!double.IsNaN(recordData.AltitudeMeters))
							{
								altitude = (float)recordData.AltitudeMeters;
							}
							((DravoVanSoftware.Common.Data.Fitness.IGPSRouteItem)activity).GPSRoute.Add(recordData.Timestamp, (DravoVanSoftware.Common.Data.GPS.IGPSPoint)new GPSPoint(recordData.Location.LatitudeDegrees, recordData.Location.LongitudeDegrees, altitude));
							flag3 = false;
						}
						else if (!double.IsNaN(recordData.AltitudeMeters))
						{
							flag3 = false;
							activity.ElevationMetersTrack.Add(recordData.Timestamp, (float)recordData.AltitudeMeters);
						}
						if (!float.IsNaN(recordData.HeartRateBpm))
						{
							flag3 = false;
							activity.HeartRatePerMinuteTrack.Add(recordData.Timestamp, recordData.HeartRateBpm);
						}
						if (!float.IsNaN(recordData.CadenceRpm))
						{
							flag3 = false;
							activity.CadencePerMinuteTrack.Add(recordData.Timestamp, recordData.CadenceRpm);
						}
						if (!float.IsNaN(recordData.PowerWatts))
						{
							flag3 = false;
							activity.PowerWattsTrack.Add(recordData.Timestamp, recordData.PowerWatts);
						}
					}
					// Updated even for skipped samples, so the ordering check compares against the
					// last record seen.
					dateTime3 = recordData.Timestamp;
				}
				else
				{
					if (!(dataRecord is DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile.EventData))
					{
						continue;
					}
					DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile.EventData eventData = (DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile.EventData)dataRecord;
					switch (eventData.Event)
					{
					case DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile.FitFileData.Events.TIMER:
						// The first timer start is remembered. A start after a stop closes a pause
						// from the stop to this start.
						if (eventData.EventType == DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile.FitFileData.EventTypes.START)
						{
							if (dateTime4 == DateTime.MinValue)
							{
								dateTime4 = eventData.Timestamp;
							}
							if (dateTime2 != DateTime.MinValue)
							{
								((ICollection<IValueRange<DateTime>>)activity.TimerPauses).Add((IValueRange<DateTime>)new ValueRange<DateTime>(dateTime2, eventData.Timestamp));
							}
							dateTime2 = DateTime.MinValue;
						}
						else if (eventData.EventType == DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile.FitFileData.EventTypes.STOP || eventData.EventType == DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile.FitFileData.EventTypes.STOP_ALL)
						{
							dateTime2 = eventData.Timestamp;
						}
						break;
					// Only the last recovery heart rate event in the range is kept.
					case DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile.FitFileData.Events.RECOVERY_HR:
						if (eventData.Data.HasValue)
						{
							num = eventData.Data.Value;
						}
						break;
					}
				}
			}
			// Applies only when the first timer start comes after the activity start time.
			if (dateTime4 != DateTime.MinValue && dateTime4 > activity.StartTime)
			{
				((ICollection<IValueRange<DateTime>>)activity.TimerPauses).Add((IValueRange<DateTime>)new ValueRange<DateTime>(activity.StartTime, dateTime4));
				activity.DistanceMetersTrack.Add(dateTime4, 0f);
			}
			if (activity.DistanceMetersTrack.Count == 0)
			{
				activity.DistanceMetersTrack = null;
			}
			if (activity.ElevationMetersTrack.Count == 0)
			{
				activity.ElevationMetersTrack = null;
			}
			if (((DravoVanSoftware.Common.Data.Fitness.IGPSRouteItem)activity).GPSRoute.Count == 0)
			{
				((DravoVanSoftware.Common.Data.Fitness.IGPSRouteItem)activity).GPSRoute = null;
			}
			if (activity.HeartRatePerMinuteTrack.Count == 0)
			{
				activity.HeartRatePerMinuteTrack = null;
			}
			if (activity.CadencePerMinuteTrack.Count == 0)
			{
				activity.CadencePerMinuteTrack = null;
			}
			if (activity.PowerWattsTrack.Count == 0)
			{
				activity.PowerWattsTrack = null;
			}
			activity.UseEnteredData = flag3;
			DravoVanSoftware.Common.Data.Fitness.ILogbook logbook = Plugin.Instance.Application.Logbook;
			if (logbook == null)
			{
				return;
			}
			if (!float.IsNaN(session.TrainingEffect))
			{
				// Custom fields are looked up by a fixed Guid and created on first use. Later
				// imports reuse the same definition and settings.
				DravoVanSoftware.Common.Data.Fitness.CustomData.ICustomDataFieldDefinition customDataFieldDefinition = FindFieldDefinition(logbook, TrainingEffectFieldId);
				if (customDataFieldDefinition == null)
				{
					customDataFieldDefinition = logbook.CustomDataFieldDefinitions.Add(TrainingEffectFieldId, CustomDataFieldDefinitions.StandardObjectType(typeof(DravoVanSoftware.Common.Data.Fitness.IActivity)), CustomDataFieldDefinitions.StandardDataType(CustomDataFieldDefinitions.StandardDataTypes.NumberDataTypeId), ResourceLookup.Label_Total_Training_Effect);
					customDataFieldDefinition.GroupAggregation = DravoVanSoftware.Common.Data.Fitness.CustomData.CustomDataFieldGroupAggregation.AggregationType.Maximum;
					customDataFieldDefinition.Options = "#$x02|1|1";
				}
				((DravoVanSoftware.Common.Data.Fitness.CustomData.ICustomDataValueCollection)activity).SetCustomDataValue(customDataFieldDefinition, (object)(double?)session.TrainingEffect);
			}
			if (!double.IsNaN(num))
			{
				double num10 = double.NaN;
				if (activity.HeartRatePerMinuteTrack != null && activity.HeartRatePerMinuteTrack.Count > 0)
				{
					float value = activity.HeartRatePerMinuteTrack[activity.HeartRatePerMinuteTrack.Count - 1].Value;
					// Decrease is the last heart rate sample minus the recovery value. For
					// example, 150 - 110 gives 40. With no heart rate samples, no decrease is
					// stored.
					num10 = value - num;
				}
				DravoVanSoftware.Common.Data.Fitness.CustomData.ICustomDataFieldDefinition customDataFieldDefinition = FindFieldDefinition(logbook, ActivityRecoveryHRFieldId);
				if (customDataFieldDefinition == null)
				{
					customDataFieldDefinition = logbook.CustomDataFieldDefinitions.Add(ActivityRecoveryHRFieldId, CustomDataFieldDefinitions.StandardObjectType(typeof(DravoVanSoftware.Common.Data.Fitness.IActivity)), CustomDataFieldDefinitions.StandardDataType(CustomDataFieldDefinitions.StandardDataTypes.NumberDataTypeId), ResourceLookup.Label_Recovery_HeartRate);
					customDataFieldDefinition.GroupAggregation = DravoVanSoftware.Common.Data.Fitness.CustomData.CustomDataFieldGroupAggregation.AggregationType.Sum;
					customDataFieldDefinition.Options = "#$x02|1|1";
				}
				((DravoVanSoftware.Common.Data.Fitness.CustomData.ICustomDataValueCollection)activity).SetCustomDataValue(customDataFieldDefinition, (object)num);
				if (!double.IsNaN(num10))
				{
					customDataFieldDefinition = FindFieldDefinition(logbook, ActivityRecoveryHRDecreaseFieldId);
					if (customDataFieldDefinition == null)
					{
						customDataFieldDefinition = logbook.CustomDataFieldDefinitions.Add(ActivityRecoveryHRDecreaseFieldId, CustomDataFieldDefinitions.StandardObjectType(typeof(DravoVanSoftware.Common.Data.Fitness.IActivity)), CustomDataFieldDefinitions.StandardDataType(CustomDataFieldDefinitions.StandardDataTypes.NumberDataTypeId), ResourceLookup.Label_Recovery_HeartRate_Decrease);
						customDataFieldDefinition.GroupAggregation = DravoVanSoftware.Common.Data.Fitness.CustomData.CustomDataFieldGroupAggregation.AggregationType.Sum;
						customDataFieldDefinition.Options = "#$x02|1|1";
					}
					((DravoVanSoftware.Common.Data.Fitness.CustomData.ICustomDataValueCollection)activity).SetCustomDataValue(customDataFieldDefinition, (object)num10);
					customDataFieldDefinition = FindFieldDefinition(logbook, AthleteRecoveryHRDecreaseFieldId);
					if (customDataFieldDefinition == null)
					{
						customDataFieldDefinition = logbook.CustomDataFieldDefinitions.Add(AthleteRecoveryHRDecreaseFieldId, CustomDataFieldDefinitions.StandardObjectType(typeof(DravoVanSoftware.Common.Data.Fitness.IAthleteInfoEntry)), CustomDataFieldDefinitions.StandardDataType(CustomDataFieldDefinitions.StandardDataTypes.NumberDataTypeId), ResourceLookup.Label_Recovery_HeartRate_Decrease);
						customDataFieldDefinition.GroupAggregation = DravoVanSoftware.Common.Data.Fitness.CustomData.CustomDataFieldGroupAggregation.AggregationType.Sum;
						customDataFieldDefinition.Options = "#$x02|1|1";
					}
					((DravoVanSoftware.Common.Data.Fitness.CustomData.ICustomDataValueCollection)logbook.Athlete.InfoEntries.EntryForDate(activity.StartTime)).SetCustomDataValue(customDataFieldDefinition, (object)num10);
				}
			}
		}

		/// <summary>
		/// Linear search by Id. Returns null when the logbook has no field with this Guid.
		/// </summary>
		private DravoVanSoftware.Common.Data.Fitness.CustomData.ICustomDataFieldDefinition FindFieldDefinition(DravoVanSoftware.Common.Data.Fitness.ILogbook logbook, Guid id)
		{
			foreach (DravoVanSoftware.Common.Data.Fitness.CustomData.ICustomDataFieldDefinition customDataFieldDefinition in logbook.CustomDataFieldDefinitions)
			{
				if (customDataFieldDefinition.Id == id)
				{
					return customDataFieldDefinition;
				}
			}
			return null;
		}

		/// <summary>
		/// Depth-first search. Each alias is tried in order across all categories and their
		/// subcategories, and the first case-insensitive prefix match wins. Returns false for
		/// sports without an entry, leaving the activity's category untouched.
		/// </summary>
		private bool SetActivityCategory(IEnumerable<DravoVanSoftware.Common.Data.Fitness.IActivityCategory> categories, DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile.FitFileData.SportType sport, DravoVanSoftware.Common.Data.Fitness.IActivity activity)
		{
			if (!sportCategoryLookup.ContainsKey(sport))
			{
				return false;
			}
			string[] array = sportCategoryLookup[sport];
			foreach (string value in array)
			{
				foreach (DravoVanSoftware.Common.Data.Fitness.IActivityCategory category in categories)
				{
					if (category.Name.StartsWith(value, ignoreCase: true, null))
					{
						activity.Category = category;
						return true;
					}
					if (category.SubCategories.Count <= 0)
					{
						continue;
					}
					bool num = SetActivityCategory(category.SubCategories, sport, activity);
					if (num)
					{
						return true;
					}
				}
			}
			return false;
		}

		private static void TrimAfter<T>(ITimeDataSeries<T> series, DateTime after)
		{
			// Does nothing for a null or empty series, or when the cutoff is at or after the
			// series end.
			if (series == null || series.Count == 0 || after >= series.StartTime.AddSeconds(series.TotalElapsedSeconds))
			{
				return;
			}
			// Adds an interpolated point at the cutoff, so the series ends exactly there. Every
			// point after it is then removed.
			series.Add(after, series.GetInterpolatedValue(after).Value);
			int num = DravoVanSoftware.Common.Data.Algorithm.TimeDataSeries.FindPosOnOrBefore<T>(series, after);
			if (num == -1)
			{
				return;
			}
			num++;
			while (num < series.Count)
			{
				series.RemoveAt(num);
			}
		}
	}
}
