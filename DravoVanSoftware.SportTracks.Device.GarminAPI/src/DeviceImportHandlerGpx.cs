/*
 * Imports GPX track history from a Garmin device. BeginReadData starts the read, and
 * HandleFinishReadFromDevice receives the XML text, trims it, stores it in xmlData and queues
 * ProcessGpxData on the thread pool. The worker deserializes the text into gpxType and turns each
 * track into at most one activity. Each activity gets a GPS route plus heart-rate and cadence
 * series read from Garmin TrackPointExtension elements, with every time shifted by the configured
 * hours adjustment. The worker ends by setting either the completed flag or the failed flag of the
 * base class.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Threading;
using DravoVanSoftware.Common.Visuals;
using DravoVanSoftware.Common.Visuals.Fitness;
using DravoVanSoftware.Common.Data;
using DravoVanSoftware.Common.Data.Fitness;
using DravoVanSoftware.Common.Data.GPS;
using DravoVanSoftware.Common.Data.Measurement;
using DravoVanSoftware.SportTracks.Device.GarminAPI.Xml.Topografix.Gpx11;

namespace DravoVanSoftware.SportTracks.Device.GarminAPI
{
	/// <summary>
	/// Handle data import for Garmin GPX units
	/// </summary>
	internal class DeviceImportHandlerGpx : DeviceImportHandlerBase, IDeviceImportHandler
	{
		/// <summary>
		/// Trimmed GPX text, handed from the read callback to the worker thread.
		/// </summary>
		private string xmlData;

		public DeviceImportHandlerGpx(DeviceConfigurationInfo configInfo, Device device, IJobMonitor monitor, IImportResults importResults, GarminDeviceControl deviceControl)
			: base (configInfo, device, monitor, importResults, deviceControl)
		{
		}

		#region IDeviceImportHandler Members

		/// <summary>
		/// Tell the caller that we do want it to update our status, as we don't have
		/// good transparency into the compilation steps used in the device base class.
		/// </summary>
		public bool DoStatusUpdate { get { return true;  } }

		public void BeginReadData()
		{
			deviceControl.ReadGpxHistory(device);
		}

		public void HandleFinishReadFromDevice(string data)
		{
			monitor.StatusText = CommonResources.Text.Devices.ImportJob_Status_ImportComplete;
			// The text is stored before the work item is queued, so the worker never reads it
			// unset.
			xmlData = TrimTextXml(data);

			// put work on thread pool so user can't cancel
			// therefore we don't have to deal with cancellation inside the callback
			ThreadPool.QueueUserWorkItem(new WaitCallback(ProcessActivitiesWorker), this);
		}

		private void ProcessActivitiesWorker(Object state)
		{
			// state is this same instance, passed in by QueueUserWorkItem.
			DeviceImportHandlerGpx me = state as DeviceImportHandlerGpx;
			me.ProcessGpxData();
		}

		private void ProcessGpxData()
		{
			try
			{
				// Progress counters: CurrentActivity advances once per track and TotalActivities
				// becomes the number of tracks.
				CurrentActivity = 0;

				XmlSerializer GpxDocumentSerializer = new XmlSerializer(typeof(gpxType));
				gpxType gpxDoc = null;
				using (TextReader textReader = new StringReader(xmlData))
				{
					gpxDoc = (gpxType)GpxDocumentSerializer.Deserialize(textReader);
				}

				// A document with no trk elements still ends as a completed import with no
				// activities.
				if (gpxDoc != null && gpxDoc.trk != null)
				{
					TotalActivities = gpxDoc.trk.Length;
					// Shared by all tracks and created from the first TrackPointExtension element
					// seen, so only that element's prefix is registered.
					XmlNamespaceManager nsmgr = null;
					foreach (trkType track in gpxDoc.trk)
					{
						// The returned activity is not used here, because ReadActivity already
						// adds it through importResults.AddActivity.
						ReadActivity(ref nsmgr, track);
						CurrentActivity++;
					}
				}

				SetAsyncImportCompletedFlag();
			}
			catch (Exception e)
			{
				// Any exception, including XML that fails to deserialize, sets the error text and
				// the failed flag instead of the completed flag.
				monitor.StatusText = CommonResources.Text.Devices.ImportJob_Status_ImportError;
				monitor.ErrorText = e.Message;
				SetAsyncImportFailedFlag();
			}
		}

		private IActivity ReadActivity(ref XmlNamespaceManager nsmgr, trkType track)
		{
			// A missing track or segment list yields no activity.
			if (track == null || track.trkseg == null) return null;

			IGPSRoute route = null;
			INumericTimeDataSeries track_hr = null;
			INumericTimeDataSeries track_cad = null;

			for (int ii = 0; ii < track.trkseg.Length; ii++)
			{
				trksegType segment = track.trkseg[ii];
				if (segment.trkpt == null) continue;

				// We have to manually add all the points, in case we have some that
				// are missing coordinates (ST will not accept this, and will try 
				// to automatically remove unknown points)
				// Since we're here, also pull any embedded hr / cadence data - not 
				// all GPS units can record this so it's not guaranteed to exist
				foreach (wptType wp in segment.trkpt)
				{
					DateTime time = AddActivityPoint(ref route, wp.time, wp.timeSpecified, (double)wp.ele, wp.eleSpecified, (double)wp.lat, (double)wp.lon);

					if (wp.extensions != null && wp.extensions.Any != null)
					{
						foreach (System.Xml.XmlElement element in wp.extensions.Any)
						{
							if (element.NamespaceURI == "http://www.garmin.com/xmlschemas/TrackPointExtension/v1" && element.LocalName == "TrackPointExtension")
							{
								if (nsmgr == null)
								{
									nsmgr = new XmlNamespaceManager(element.OwnerDocument.NameTable);
									nsmgr.AddNamespace(element.Prefix, element.NamespaceURI);
								}

								// Heart rate and cadence are only recorded for points whose
								// returned time is not DateTime.MinValue.
								if (time != DateTime.MinValue)
								{
									AddElementTrackPoint(nsmgr, element, "hr", ref track_hr, time);
									AddElementTrackPoint(nsmgr, element, "cad", ref track_cad, time);
								}
							}
						}
					}
				}
			}

			// The start time is the earliest start among the route, heart-rate and cadence series,
			// using only those that are non-empty. For example, a route starting 10:00:05 and
			// heart rate starting 10:00:00 give 10:00:00.
			DateTime currentActivityTime = DateTime.MinValue;
			if(route!=null && route.Count>0)
				currentActivityTime = route.StartTime;
			if (track_hr != null && track_hr.Count > 0)
			{
				if (currentActivityTime == DateTime.MinValue || track_hr.StartTime < currentActivityTime)
				{
					currentActivityTime = track_hr.StartTime;
				}
			}
			if (track_cad != null && track_cad.Count > 0)
			{
				if (currentActivityTime == DateTime.MinValue || track_cad.StartTime < currentActivityTime)
				{
					currentActivityTime = track_cad.StartTime;
				}
			}

			// If all three series are empty, no activity is added and null is returned.
			if (currentActivityTime != DateTime.MinValue)
			{
				// With HoursAdjustment -2, a start of 12:00 becomes 10:00. The same shift is
				// applied to every copied entry below.
				currentActivityTime = currentActivityTime.AddHours(configInfo.HoursAdjustment);

				IActivity activity = importResults.AddActivity(currentActivityTime);
				activity.Metadata.Source = string.Format(CommonResources.Text.Devices.ImportJob_ActivityImportSource, device.DisplayName);

				if (route!=null && route.Count > 0)
				{
					// Each series is copied entry by entry into a new one so that each entry's
					// time can be shifted.
					activity.GPSRoute = new GPSRoute();
					foreach (ITimeValueEntry<IGPSPoint> entry in route)
					{
						activity.GPSRoute.Add(route.EntryDateTime(entry).AddHours(configInfo.HoursAdjustment), entry.Value);
					}
				}

				if (track_hr != null && track_hr.Count > 0)
				{
					activity.HeartRatePerMinuteTrack = new NumericTimeDataSeries();
					foreach (ITimeValueEntry<float> entry in track_hr)
					{
						activity.HeartRatePerMinuteTrack.Add(track_hr.EntryDateTime(entry).AddHours(configInfo.HoursAdjustment), entry.Value);
					}
				}
				if (track_cad != null && track_cad.Count > 0)
				{
					activity.CadencePerMinuteTrack = new NumericTimeDataSeries();
					foreach (ITimeValueEntry<float> entry in track_cad)
					{
						activity.CadencePerMinuteTrack.Add(track_cad.EntryDateTime(entry).AddHours(configInfo.HoursAdjustment), entry.Value);
					}
				}

				// The cached summary fills total time and distance only where they are still zero.
				// The cache entry is cleared afterwards, so later reads compute it again from the
				// final tracks.
				ActivityInfo info = ActivityInfoCache.Instance.GetInfo(activity);

				if (activity.TotalTimeEntered.TotalSeconds == 0)
				{
					activity.TotalTimeEntered = info.Time;
				}

				if (activity.TotalDistanceMetersEntered == 0f)
				{
					activity.TotalDistanceMetersEntered = (float)info.DistanceMeters;
				}

				ActivityInfoCache.Instance.ClearInfo(activity);
				// Entered totals are used only when no recorded track of any kind is attached.
				activity.UseEnteredData = activity.GPSRoute == null
					&& activity.ElevationMetersTrack == null
					&& activity.DistanceMetersTrack == null
					&& activity.HeartRatePerMinuteTrack == null
					&& activity.CadencePerMinuteTrack == null;

				return activity;
			}
			else
			{
				return null;
			}
		}

		#endregion

	}
}
