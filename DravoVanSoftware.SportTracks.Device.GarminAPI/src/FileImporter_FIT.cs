/*
 * Imports a FIT file into activities: each session message becomes one activity, built from the
 * laps, pool lengths, records and events listed before it since the previous session. Import walks
 * the records once, buckets laps and their pool lengths per session and collects weight-scale
 * entries for the athlete. ProcessRecords then fills an activity's totals, laps, pool lengths,
 * data tracks and timer pauses, and stores training effect and recovery heart rate in custom data
 * fields it creates on first use. SetActivityCategory picks a category by name prefix for the
 * session's sport. The fields carry the current import's results, categories and prefix table from
 * Import to the helpers, so ProcessRecords depends on Import having set them.
 */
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

		/// <summary>
		/// Set by Import and used by ProcessRecords to add each activity; it holds only the current
		/// call's results.
		/// </summary>
		private IImportResults importResults;

		/// <summary>
		/// The logbook's categories, searched by SetActivityCategory; stays empty when there is no
		/// logbook.
		/// </summary>
		private IEnumerable<IActivityCategory> categories = new List<IActivityCategory>();

		/// <summary>
		/// Maps a sport to category name prefixes, tried in order; Import rebuilds it on every
		/// call.
		/// </summary>
		private IDictionary<FitFileData.SportType, string[]> sportCategoryLookup = new Dictionary<FitFileData.SportType, string[]>();

		/// <summary>
		/// Identify the custom data fields this importer writes; FindFieldDefinition looks each up
		/// by id, so a logbook gets one definition per id, reused by later imports.
		/// </summary>
		private static Guid TrainingEffectFieldId = new Guid("ab32b8ce-30e2-4795-a21b-51c7c481f8f5");

		private static Guid ActivityRecoveryHRFieldId = new Guid("8afa9751-2842-43a5-984f-41998cf9aa86");

		private static Guid ActivityRecoveryHRDecreaseFieldId = new Guid("517a29f4-3e6b-403e-94b3-aa7198b300ab");

		private static Guid AthleteRecoveryHRDecreaseFieldId = new Guid("ebf46daa-1640-4da3-b25a-b70b212814af");

		public Guid Id => new Guid("a464a063-dcb4-4eb4-8a59-778b9e4e1e1d");

		public string Name => "Garmin FIT file";

		public string FileExtension => "fit";

		public Image Image => Resources.Image_24_FileGarmin;

		public bool Import(string configuration, IJobMonitor monitor, IImportResults importResults)
		{
			this.monitor = monitor;
			this.importResults = importResults;
			// Prefixes are compared case-insensitively with StartsWith, so "Run" also matches a
			// name such as "Running - Trail".
			sportCategoryLookup = new Dictionary<FitFileData.SportType, string[]>();
			sportCategoryLookup.Add(FitFileData.SportType.RUNNING, new string[2]
			{
				"Running",
				"Run"
			});
			sportCategoryLookup.Add(FitFileData.SportType.CYCLING, new string[2]
			{
				"Cycling",
				"Bike"
			});
			sportCategoryLookup.Add(FitFileData.SportType.SWIMMING, new string[2]
			{
				"Swimmin",
				"Swim"
			});
			ILogbook logbook = Plugin.Instance.Application.Logbook;
			if (logbook != null)
			{
				categories = logbook.ActivityCategories;
			}
			// The loop below reads the records in list order, so each session message closes the
			// records listed before it.
			FitFileReader fitFileReader = new FitFileReader(configuration);
			FitFileData fitFileData = fitFileReader.Read();
			SessionData sessionData = null;
			int rangeStart = 0;
			IList<LapData> laps = new List<LapData>();
			IList<WeightScaleData> weightEntries = new List<WeightScaleData>();
			IList<PoolLengthData> pendingPoolLengths = new List<PoolLengthData>();
			IDictionary<LapData, IList<PoolLengthData>> lapPoolLengths = new Dictionary<LapData, IList<PoolLengthData>>();
			// Holds the latest RecordData so a following pool length can take its distance; it is
			// not reset between sessions.
			RecordData recordData = null;
			// Pool lengths gather in pendingPoolLengths until the next lap arrives, so each lap owns
			// the lengths recorded just before it. Weight entries are collected across all sessions.
			for (int i = 0; i < fitFileData.Records.Count; i++)
			{
				IDataRecord dataRecord = fitFileData.Records[i];
				// Activity messages carry nothing this import uses and are passed over.
				if (dataRecord is ActivityData)
				{
					continue;
				}
				if (dataRecord is SessionData)
				{
					sessionData = dataRecord as SessionData;
					// The session closes the records from rangeStart to i - 1: a session at index
					// 5 after one at index 0 covers 1 to 4. The range is processed only when it
					// holds at least two records; if it is skipped, its laps and lengths are
					// dropped with it.
					int rangeEnd = i - 1;
					if (rangeEnd > rangeStart)
					{
						ProcessRecords(sessionData, laps, lapPoolLengths, fitFileData.Records, rangeStart, rangeEnd);
					}
					rangeStart = i + 1;
					laps = new List<LapData>();
					pendingPoolLengths = new List<PoolLengthData>();
					lapPoolLengths = new Dictionary<LapData, IList<PoolLengthData>>();
				}
				else if (dataRecord is LapData)
				{
					LapData lapData = (LapData)dataRecord;
					// The lap takes the lengths gathered since the previous lap, possibly an empty
					// list, so every lap has a key in lapPoolLengths.
					lapPoolLengths.Add(lapData, pendingPoolLengths);
					laps.Add(lapData);
					pendingPoolLengths = new List<PoolLengthData>();
				}
				else if (dataRecord is WeightScaleData)
				{
					weightEntries.Add((WeightScaleData)dataRecord);
				}
				else
				{
					if (!(dataRecord is PoolLengthData))
					{
						if (dataRecord is RecordData)
						{
							recordData = (RecordData)dataRecord;
						}
						continue;
					}
					PoolLengthData poolLengthData = (PoolLengthData)dataRecord;
					// The length's DistanceMeters is replaced by the latest record's distance when
					// that is nonzero; ProcessRecords then treats it as the distance covered so
					// far and takes each length's own distance as the difference from the previous
					// one.
					if (recordData != null)
					{
						double distanceMeters = recordData.DistanceMeters;
						if (distanceMeters != 0.0)
						{
							poolLengthData.DistanceMeters = distanceMeters;
						}
					}
					pendingPoolLengths.Add(poolLengthData);
				}
			}
			if (logbook != null)
			{
				foreach (WeightScaleData weightEntry in weightEntries)
				{
					// Entries without a timestamp are skipped; weight and body fat are each
					// written only when present, to the athlete's entry for that date, replacing
					// what it held.
					if (weightEntry.Timestamp != DateTime.MinValue)
					{
						if (!double.IsNaN(weightEntry.WeightKilograms))
						{
							logbook.Athlete.InfoEntries.EntryForDate(weightEntry.Timestamp).WeightKilograms = (float)weightEntry.WeightKilograms;
						}
						if (!double.IsNaN(weightEntry.BodyFatPercentage))
						{
							logbook.Athlete.InfoEntries.EntryForDate(weightEntry.Timestamp).BodyFatPercentage = (float)weightEntry.BodyFatPercentage;
						}
					}
				}
			}
			// Trailing records after the last session message are imported only if at least one
			// lap followed it and a session was seen. They are attributed to the last session seen.
			if (rangeStart < fitFileData.Records.Count && laps.Count > 0 && sessionData != null)
			{
				// Unlike the ranges closed by a session, this one is processed even when it holds
				// a single record.
				ProcessRecords(sessionData, laps, lapPoolLengths, fitFileData.Records, rangeStart, fitFileData.Records.Count - 1);
			}
			// Returns true once the whole file has been walked; nothing in this method returns
			// false.
			return true;
		}

		private void ProcessRecords(SessionData session, IList<LapData> laps, IDictionary<LapData, IList<PoolLengthData>> lapPoolLengths, IList<IDataRecord> records, int firstRecord, int lastRecord)
		{
			// The activity starts at the session's start time; the session's totals are written as
			// entered values, and useEnteredData tracks whether any measured point is stored
			// below.
			IActivity activity = importResults.AddActivity(session.StartTime);
			activity.HasStartTime = true;
			double recoveryHeartRate = double.NaN;
			bool isSwimming = session.SportType == FitFileData.SportType.SWIMMING;
			bool isTransition = session.SportType == FitFileData.SportType.TRANSITION;
			FitFileData.SportType sport = session.SportType;
			SetActivityCategory(categories, sport, activity);
			// New empty tracks are filled below and set back to null at the end if they stay
			// empty.
			activity.DistanceMetersTrack = new DistanceDataTrack();
			activity.ElevationMetersTrack = new NumericTimeDataSeries();
			activity.GPSRoute = new GPSRoute();
			activity.HeartRatePerMinuteTrack = new NumericTimeDataSeries();
			activity.CadencePerMinuteTrack = new NumericTimeDataSeries();
			activity.PowerWattsTrack = new NumericTimeDataSeries();
			bool useEnteredData = true;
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
				// Keeps the larger of the activity's current value and the session's.
				activity.MaximumHeartRatePerMinuteEntered = Math.Max(activity.MaximumHeartRatePerMinuteEntered, session.MaxHeartRateBpm);
			}
			// Cadence is not taken for swimming or transition sessions, here or for their laps.
			if (!isSwimming && !isTransition)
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
			// lapDistanceTotal holds cumulative lap distance, previousLapDistanceTotal the previous
			// total, and previousLengthDistance the cumulative distance at the end of the last length.
			// nextLengthStart is where the next length's distance step begins.
			float lapDistanceTotal = 0f;
			float previousLapDistanceTotal = -1f;
			DateTime nextLengthStart = DateTime.MinValue;
			double previousLengthDistance = 0.0;
			for (int i = 0; i < laps.Count; i++)
			{
				LapData lapData = laps[i];
				if (i == 0 && lapPoolLengths.ContainsKey(lapData) && lapPoolLengths[lapData].Count > 0)
				{
					nextLengthStart = lapPoolLengths[lapData][0].StartTime;
				}
				ILapInfo lapInfo = activity.Laps.Add(lapData.StartTime, lapData.TotalTimerTime);
				lapInfo.TotalDistanceMeters = (float)lapData.DistanceMeters;
				lapInfo.TotalCalories = lapData.Calories;
				// Any intensity other than ACTIVE marks the lap as rest.
				lapInfo.Rest = lapData.Intensity != FitFileData.LapIntensity.ACTIVE;
				if (!float.IsNaN(lapData.AvgHeartRateBpm))
				{
					lapInfo.AverageHeartRatePerMinute = lapData.AvgHeartRateBpm;
				}
				if (!isSwimming && !isTransition)
				{
					// Ascent minus descent: 120 m up and 80 m down gives 40.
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
				lapDistanceTotal += lapInfo.TotalDistanceMeters;
				// A distance marker goes at each lap's cumulative end except the last lap's, and
				// is skipped when a lap adds no distance: laps of 1000, 0 and 1000 m give one
				// marker at 1000. previousLapDistanceTotal starts at -1 so that a first lap of 0 m
				// still gets a marker at 0.
				if (i < laps.Count - 1 && lapDistanceTotal != previousLapDistanceTotal)
				{
					activity.DistanceMarkersMeters.Add(lapDistanceTotal);
				}
				previousLapDistanceTotal = lapDistanceTotal;
				if (!lapPoolLengths.ContainsKey(lapData) || lapPoolLengths[lapData].Count <= 0)
				{
					continue;
				}
				IList<PoolLengthData> poolLengths = lapPoolLengths[lapData];
				TimeSpan lengthsTimerTotal = TimeSpan.Zero;
				foreach (PoolLengthData poolLength in poolLengths)
				{
					lengthsTimerTotal = lengthsTimerTotal.Add(poolLength.TotalTimerTime);
				}
				// Laps whose lengths add up to no time get no lengths and no length points.
				if (!(lengthsTimerTotal.TotalSeconds > 0.0))
				{
					continue;
				}
				// Length times are scaled to fill the lap's timer time: a 120 s lap whose lengths
				// sum to 100 s gives 1.2, so a first length of 50 s ends 60 s after the first
				// length's start. Offsets are rounded to whole seconds.
				double stretchFactor = lapData.TotalTimerTime.TotalSeconds / lengthsTimerTotal.TotalSeconds;
				double lengthSecondsSoFar = 0.0;
				DateTime firstLengthStart = poolLengths[0].StartTime;
				for (int j = 0; j < poolLengths.Count; j++)
				{
					PoolLengthData poolLengthData = poolLengths[j];
					useEnteredData = false;
					lengthSecondsSoFar += poolLengthData.TotalTimerTime.TotalSeconds;
					double scaledOffsetSeconds = Math.Round(lengthSecondsSoFar * stretchFactor, 0);
					DateTime lengthEnd = firstLengthStart.AddSeconds(scaledOffsetSeconds);
					// Each length adds two distance points, the distance reached so far at its
					// start and its cumulative distance at its end, so the track climbs across the
					// length; the next length starts one second after this one ends, keeping the
					// two times apart.
					activity.DistanceMetersTrack.Add(nextLengthStart, (float)previousLengthDistance);
					activity.DistanceMetersTrack.Add(lengthEnd, (float)poolLengthData.DistanceMeters);
					if (poolLengthData.TotalElapsedTime.TotalSeconds > 0.0)
					{
						// Strokes per minute over the length's elapsed time: 20 strokes in 40 s
						// gives 30, written at both ends of the length.
						float strokesPerMinute = (float)(poolLengthData.NumStrokes / poolLengthData.TotalElapsedTime.TotalSeconds * 60.0);
						activity.CadencePerMinuteTrack.Add(nextLengthStart, strokesPerMinute);
						activity.CadencePerMinuteTrack.Add(lengthEnd, strokesPerMinute);
					}
					IPoolLengthInfo poolLengthInfo = lapInfo.PoolLengths.Add(poolLengthData.StartTime, poolLengthData.TotalTimerTime);
					// The length's own distance is its cumulative distance minus the previous one,
					// for example 75 - 50 = 25 m.
					poolLengthInfo.TotalDistanceMeters = (float)(poolLengthData.DistanceMeters - previousLengthDistance);
					poolLengthInfo.StrokeCount = poolLengthData.NumStrokes;
					// Stroke types without a match here become Mixed.
					switch (poolLengthData.StrokeType)
					{
					case FitFileData.StrokeTypes.FREESTYLE:
						poolLengthInfo.StrokeType = SwimStroke.Type.Freestyle;
						break;
					case FitFileData.StrokeTypes.BACKSTROKE:
						poolLengthInfo.StrokeType = SwimStroke.Type.Backstroke;
						break;
					case FitFileData.StrokeTypes.BREASTSTROKE:
						poolLengthInfo.StrokeType = SwimStroke.Type.Breaststroke;
						break;
					case FitFileData.StrokeTypes.BUTTERFLY:
						poolLengthInfo.StrokeType = SwimStroke.Type.Butterfly;
						break;
					default:
						poolLengthInfo.StrokeType = SwimStroke.Type.Mixed;
						break;
					}
					previousLengthDistance = poolLengthData.DistanceMeters;
					nextLengthStart = lengthEnd.AddSeconds(1.0);
				}
			}
			DateTime pauseStart = DateTime.MinValue;
			DateTime lastRecordTime = DateTime.MinValue;
			DateTime firstTimerStart = DateTime.MinValue;
			for (int k = firstRecord; k <= lastRecord; k++)
			{
				IDataRecord dataRecord = records[k];
				if (dataRecord is RecordData)
				{
					RecordData recordData = (RecordData)dataRecord;
					// A record is stored only while the timer runs, when it has a timestamp and
					// when it is not earlier than the record before it; lastRecordTime is updated
					// from every record, stored or not.
					if (pauseStart == DateTime.MinValue && recordData.Timestamp != DateTime.MinValue && (lastRecordTime == DateTime.MinValue || recordData.Timestamp >= lastRecordTime))
					{
						if (!double.IsNaN(recordData.DistanceMeters))
						{
							float recordDistance = (float)recordData.DistanceMeters;
							// Distance may only stay level or grow against the track's last point,
							// which can be a pool length point; a smaller value is dropped. The
							// first nonzero distance is preceded by 0 at the session start so the
							// track begins at zero.
							if (activity.DistanceMetersTrack.Count == 0 || recordDistance >= activity.DistanceMetersTrack[activity.DistanceMetersTrack.Count - 1].Value)
							{
								useEnteredData = false;
								if (recordDistance != 0f && activity.DistanceMetersTrack.Count == 0)
								{
									activity.DistanceMetersTrack.Add(session.StartTime, 0f);
								}
								activity.DistanceMetersTrack.Add(recordData.Timestamp, recordDistance);
							}
						}
						if (recordData.Location != null)
						{
							float altitude = float.NaN;
							if (!double.IsNaN(recordData.AltitudeMeters))
							{
								altitude = (float)recordData.AltitudeMeters;
							}
							// With a location, altitude goes into the GPS point, NaN if missing;
							// the elevation track only takes altitudes of records without a
							// location.
							activity.GPSRoute.Add(recordData.Timestamp, new GPSPoint(recordData.Location.LatitudeDegrees, recordData.Location.LongitudeDegrees, altitude));
							useEnteredData = false;
						}
						else if (!double.IsNaN(recordData.AltitudeMeters))
						{
							useEnteredData = false;
							activity.ElevationMetersTrack.Add(recordData.Timestamp, (float)recordData.AltitudeMeters);
						}
						if (!float.IsNaN(recordData.HeartRateBpm))
						{
							useEnteredData = false;
							activity.HeartRatePerMinuteTrack.Add(recordData.Timestamp, recordData.HeartRateBpm);
						}
						if (!float.IsNaN(recordData.CadenceRpm))
						{
							useEnteredData = false;
							activity.CadencePerMinuteTrack.Add(recordData.Timestamp, recordData.CadenceRpm);
						}
						if (!float.IsNaN(recordData.PowerWatts))
						{
							useEnteredData = false;
							activity.PowerWattsTrack.Add(recordData.Timestamp, recordData.PowerWatts);
						}
					}
					lastRecordTime = recordData.Timestamp;
				}
				else
				{
					if (!(dataRecord is EventData))
					{
						continue;
					}
					EventData eventData = (EventData)dataRecord;
					switch (eventData.Event)
					{
					case FitFileData.Events.TIMER:
						// A start closes the open pause as a timer pause from the stop to this
						// start and notes the first start; a stop or stop-all opens a pause at its
						// time, during which records are not stored. A second stop before a start
						// moves the pause's start later.
						if (eventData.EventType == FitFileData.EventTypes.START)
						{
							if (firstTimerStart == DateTime.MinValue)
							{
								firstTimerStart = eventData.Timestamp;
							}
							if (pauseStart != DateTime.MinValue)
							{
								activity.TimerPauses.Add(new ValueRange<DateTime>(pauseStart, eventData.Timestamp));
							}
							pauseStart = DateTime.MinValue;
						}
						else if (eventData.EventType == FitFileData.EventTypes.STOP || eventData.EventType == FitFileData.EventTypes.STOP_ALL)
						{
							pauseStart = eventData.Timestamp;
						}
						break;
					case FitFileData.Events.RECOVERY_HR:
						if (eventData.Data.HasValue)
						{
							// The last recovery heart rate event with a value wins.
							recoveryHeartRate = eventData.Data.Value;
						}
						break;
					}
				}
			}
			// Time between the activity's start and the first timer start counts as a pause, and
			// the distance track gets 0 at that first start.
			if (firstTimerStart != DateTime.MinValue && firstTimerStart > activity.StartTime)
			{
				activity.TimerPauses.Add(new ValueRange<DateTime>(activity.StartTime, firstTimerStart));
				activity.DistanceMetersTrack.Add(firstTimerStart, 0f);
			}
			// Tracks left empty are set to null so the activity carries none.
			if (activity.DistanceMetersTrack.Count == 0)
			{
				activity.DistanceMetersTrack = null;
			}
			if (activity.ElevationMetersTrack.Count == 0)
			{
				activity.ElevationMetersTrack = null;
			}
			if (activity.GPSRoute.Count == 0)
			{
				activity.GPSRoute = null;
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
			// Stays true only when no pool length and no record point was stored.
			activity.UseEnteredData = useEnteredData;
			ILogbook logbook = Plugin.Instance.Application.Logbook;
			// With no logbook there is nowhere to define custom fields, so the values below are
			// not stored.
			if (logbook == null)
			{
				return;
			}
			if (!float.IsNaN(session.TrainingEffect))
			{
				ICustomDataFieldDefinition customDataFieldDefinition = FindFieldDefinition(logbook, TrainingEffectFieldId);
				if (customDataFieldDefinition == null)
				{
					// Created once, as a number field with maximum as its group aggregation; later
					// imports find it through FindFieldDefinition.
					customDataFieldDefinition = logbook.CustomDataFieldDefinitions.Add(TrainingEffectFieldId, CustomDataFieldDefinitions.StandardObjectType(typeof(IActivity)), CustomDataFieldDefinitions.StandardDataType(CustomDataFieldDefinitions.StandardDataTypes.NumberDataTypeId), ResourceLookup.Label_Total_Training_Effect);
					customDataFieldDefinition.GroupAggregation = CustomDataFieldGroupAggregation.AggregationType.Maximum;
					customDataFieldDefinition.Options = "#$x02|1|1";
				}
				((ICustomDataValueCollection)activity).SetCustomDataValue(customDataFieldDefinition, (double?)session.TrainingEffect);
			}
			if (!double.IsNaN(recoveryHeartRate))
			{
				double recoveryHeartRateDecrease = double.NaN;
				if (activity.HeartRatePerMinuteTrack != null && activity.HeartRatePerMinuteTrack.Count > 0)
				{
					// The decrease is the last heart rate in the track minus the recovery value:
					// 150 and 110 give 40. With no heart rate track it stays NaN and only the
					// recovery value is stored.
					float lastHeartRate = activity.HeartRatePerMinuteTrack[activity.HeartRatePerMinuteTrack.Count - 1].Value;
					recoveryHeartRateDecrease = lastHeartRate - recoveryHeartRate;
				}
				ICustomDataFieldDefinition customDataFieldDefinition = FindFieldDefinition(logbook, ActivityRecoveryHRFieldId);
				if (customDataFieldDefinition == null)
				{
					customDataFieldDefinition = logbook.CustomDataFieldDefinitions.Add(ActivityRecoveryHRFieldId, CustomDataFieldDefinitions.StandardObjectType(typeof(IActivity)), CustomDataFieldDefinitions.StandardDataType(CustomDataFieldDefinitions.StandardDataTypes.NumberDataTypeId), ResourceLookup.Label_Recovery_HeartRate);
					customDataFieldDefinition.GroupAggregation = CustomDataFieldGroupAggregation.AggregationType.Sum;
					customDataFieldDefinition.Options = "#$x02|1|1";
				}
				((ICustomDataValueCollection)activity).SetCustomDataValue(customDataFieldDefinition, recoveryHeartRate);
				if (!double.IsNaN(recoveryHeartRateDecrease))
				{
					customDataFieldDefinition = FindFieldDefinition(logbook, ActivityRecoveryHRDecreaseFieldId);
					if (customDataFieldDefinition == null)
					{
						customDataFieldDefinition = logbook.CustomDataFieldDefinitions.Add(ActivityRecoveryHRDecreaseFieldId, CustomDataFieldDefinitions.StandardObjectType(typeof(IActivity)), CustomDataFieldDefinitions.StandardDataType(CustomDataFieldDefinitions.StandardDataTypes.NumberDataTypeId), ResourceLookup.Label_Recovery_HeartRate_Decrease);
						customDataFieldDefinition.GroupAggregation = CustomDataFieldGroupAggregation.AggregationType.Sum;
						customDataFieldDefinition.Options = "#$x02|1|1";
					}
					((ICustomDataValueCollection)activity).SetCustomDataValue(customDataFieldDefinition, recoveryHeartRateDecrease);
					customDataFieldDefinition = FindFieldDefinition(logbook, AthleteRecoveryHRDecreaseFieldId);
					if (customDataFieldDefinition == null)
					{
						// This definition belongs to athlete info entries, so the decrease is also
						// stored on the athlete's entry for the activity's start date.
						customDataFieldDefinition = logbook.CustomDataFieldDefinitions.Add(AthleteRecoveryHRDecreaseFieldId, CustomDataFieldDefinitions.StandardObjectType(typeof(IAthleteInfoEntry)), CustomDataFieldDefinitions.StandardDataType(CustomDataFieldDefinitions.StandardDataTypes.NumberDataTypeId), ResourceLookup.Label_Recovery_HeartRate_Decrease);
						customDataFieldDefinition.GroupAggregation = CustomDataFieldGroupAggregation.AggregationType.Sum;
						customDataFieldDefinition.Options = "#$x02|1|1";
					}
					((ICustomDataValueCollection)logbook.Athlete.InfoEntries.EntryForDate(activity.StartTime)).SetCustomDataValue(customDataFieldDefinition, recoveryHeartRateDecrease);
				}
			}
		}

		private ICustomDataFieldDefinition FindFieldDefinition(ILogbook logbook, Guid id)
		{
			// Linear search by id; null when the logbook has no such field yet.
			foreach (ICustomDataFieldDefinition customDataFieldDefinition in logbook.CustomDataFieldDefinitions)
			{
				if (customDataFieldDefinition.Id == id)
				{
					return customDataFieldDefinition;
				}
			}
			return null;
		}

		private bool SetActivityCategory(IEnumerable<IActivityCategory> categories, FitFileData.SportType sport, IActivity activity)
		{
			// Sports missing from the table, such as TRANSITION, leave the category as it is and
			// return false.
			if (!sportCategoryLookup.ContainsKey(sport))
			{
				return false;
			}
			string[] categoryPrefixes = sportCategoryLookup[sport];
			// Each prefix is tried in turn over the categories in order; a category that does not
			// match has its sub-categories searched with every prefix before the next category is
			// tried, and the first match wins.
			foreach (string prefix in categoryPrefixes)
			{
				foreach (IActivityCategory category in categories)
				{
					if (category.Name.StartsWith(prefix, ignoreCase: true, null))
					{
						activity.Category = category;
						return true;
					}
					if (category.SubCategories.Count <= 0)
					{
						continue;
					}
					bool found = SetActivityCategory(category.SubCategories, sport, activity);
					if (found)
					{
						return true;
					}
				}
			}
			return false;
		}

		private static void TrimAfter<T>(ITimeDataSeries<T> series, DateTime after)
		{
			if (series == null || series.Count == 0 || after >= series.StartTime.AddSeconds(series.TotalElapsedSeconds))
			{
				return;
			}
			series.Add(after, series.GetInterpolatedValue(after).Value);
			int index = DravoVanSoftware.Common.Data.Algorithm.TimeDataSeries.FindPosOnOrBefore<T>(series, after);
			if (index == -1)
			{
				return;
			}
			index++;
			while (index < series.Count)
			{
				series.RemoveAt(index);
			}
		}
	}
}
