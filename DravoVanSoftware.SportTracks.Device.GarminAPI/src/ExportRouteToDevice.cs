namespace DravoVanSoftware.SportTracks.Device.GarminAPI
{
	using System;
	using System.Collections.Generic;
	using System.Text;
	using System.Xml;
	using System.Drawing;
	using System.ComponentModel;
	using System.IO;
	using System.Windows.Forms;

	using DravoVanSoftware.Common.Data;
	using DravoVanSoftware.Common.Visuals;
	using DravoVanSoftware.Common.Data.Fitness;
	using DravoVanSoftware.Common.Visuals.Util;
	using DravoVanSoftware.Common.Data.GPS;

	using DravoVanSoftware.SportTracks.Device.GarminAPI.Xml.Garmin.v2;

	/// <summary>
	/// Implementation of IAction to export a route to a device
	/// </summary>
	class ExportRouteToDevice :
		IAction, INotifyPropertyChanged
	{
		#region IAction Members

		public IList<string> MenuPath
		{
			get
			{
				// Returning null, means this action will be on the top menu
				return null;
			}
		}

		public bool Enabled
		{
			get
			{
				// Action will only be enable when there is a valid single route selected
				IRoute route = SelectedRoute;
				// A zero-length route stays visible but disabled, because a course built from it
				// would have no distance or time.
				return route != null && route.TotalDistanceMeters > 0;
			}
		}
		public bool Visible
		{
			get
			{
				// Action is only visible when there is a single route selected
				return SelectedRoute != null;
			}
		}

		public bool HasMenuArrow
		{
			get
			{
				// We don't have a sub-menu for route export
				return false;
			}
		}

		public System.Drawing.Image Image
		{
			get
			{
				return Properties.Resources.Image_16_Device;
			}
		}

		public void Refresh()
		{
		}

		/// <summary>
		/// The flow is: read the selected route, ask for a speed, build a one-course TCX document,
		/// then hand it to the device transfer. Cancelling the dialog leaves nothing sent.
		/// </summary>
		public void Run(System.Drawing.Rectangle rectButton)
		{
			// Run command to export single course
			IRoute route = SelectedRoute;
			if (route == null)
			{
				return;
			}
			// Prompt for export config
			CourseExportConfiguration config = new CourseExportConfiguration();
			config.Route = route;
			if (config.ShowDialog() != DialogResult.OK)
			{
				// user canceled - so abort
				return;
			}
			TrainingCenterDatabase_t tcx = new TrainingCenterDatabase_t();
			tcx.Courses = new Course_t[1];
			// Create new course from route
			tcx.Courses[0] = CreateCourseFromRoute(route, config.MetersPerSecond);
			SendCourseToDevice(tcx);
		}

		public string Title
		{
			get
			{
				return CommonResources.Text.LabelDevice;
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		#endregion

		#region Private Members

		/// <summary>
		/// Constructor for sending the course to the device
		/// </summary>
		public ExportRouteToDevice(ISelectionProvider selectionProvider)
		{
			// setup our variables
			this.selectionProvider = selectionProvider;
			// setup our event handlers
			selectionProvider.SelectedItemsChanged += delegate
			{
				// Both properties depend only on the selection, so both are raised on every
				// selection change.
				OnPropertyChanged("Enabled");
				OnPropertyChanged("Visible");
			};
		}


		/// <summary>
		/// Raises the PropertyChanged event
		/// </summary>
		/// <param name="propertyName">Property that changed.</param>
		private void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}


		/// <summary>
		/// Get the selected single route
		/// </summary>
		private IRoute SelectedRoute
		{
			get
			{
				// Enabled, Visible and Run all read the route through this, so they always act on
				// the same selection.
				return CollectionUtils.GetSingleItemOfType<IRoute>(selectionProvider.SelectedItems);
			}
		}


		/// <summary>
		/// Create and initialize a course from an SportTracks route
		/// </summary>
		/// <param name="route">The route object to create the corse from</param>
		/// <param name="metersPerSecond">The speed we are going on our course</param>
		/// <returns>The new course_t object</returns>
		private Course_t CreateCourseFromRoute(IRoute route, double metersPerSecond)
		{
			Course_t course = new Course_t();
			// 15 char name limit
			course.Name = route.Name.Substring(0, Math.Min(15, route.Name.Length));
			course.Notes = route.Notes;
			// Create Course Object
			Track_t track = new Track_t();
			course.Track = new Track_t[1];
			course.Track[0] = track;
			// There is one trackpoint per route point. The lap below reads the first and last
			// entries, so the route needs at least one point.
			track.Trackpoint = new Trackpoint_t[route.GPSRoute.Count];
			// All courses start NOW
			DateTime now = DateTime.Now; 
			DateTime childTime = now; 
			int childID = 0;
			// Course distance and total time counters
			double courseDistance = 0;
			double courseTotalTime = 0;
			// calculate the time for each segment in the course
			IGPSPoint lastPoint = null;
			foreach (ITimeValueEntry<IGPSPoint> child in route.GPSRoute)
			{
				if (lastPoint != null)
				{
					// Update total time and distance for this track
					float dis = child.Value.DistanceMetersToPoint(lastPoint);
					// Segment time is distance over the chosen speed. For example, 250 m at 2.5
					// m/s gives 100 s.
					double secs = dis / metersPerSecond;
					courseDistance += dis;
					courseTotalTime += secs;
					// Update current time for this track point
					childTime = childTime.AddSeconds(secs);	
				}
				track.Trackpoint[childID] = new Trackpoint_t();
				track.Trackpoint[childID].Time = childTime;
				track.Trackpoint[childID].Position = new Position_t();
				track.Trackpoint[childID].Position.LatitudeDegrees = child.Value.LatitudeDegrees;
				track.Trackpoint[childID].Position.LongitudeDegrees = child.Value.LongitudeDegrees;
				// This is the distance covered so far, so the first point gets 0 and the last gets
				// the whole course length.
				track.Trackpoint[childID].DistanceMeters = courseDistance;
				track.Trackpoint[childID].DistanceMetersSpecified = true;
				lastPoint = child.Value;
				childID++;
			}
			course.Lap = new CourseLap_t[1];
			course.Lap[0] = new CourseLap_t();
			// The lap totals are the sums over all segments, so the lap distance equals the last
			// trackpoint's distance.
			course.Lap[0].DistanceMeters = courseDistance;
			course.Lap[0].TotalTimeSeconds = courseTotalTime;
			course.Lap[0].BeginPosition = new Position_t();
			course.Lap[0].BeginPosition.LatitudeDegrees = track.Trackpoint[0].Position.LatitudeDegrees;
			course.Lap[0].BeginPosition.LongitudeDegrees = track.Trackpoint[0].Position.LongitudeDegrees;
			course.Lap[0].EndPosition = new Position_t();
			course.Lap[0].EndPosition.LatitudeDegrees = track.Trackpoint[track.Trackpoint.Length - 1].Position.LatitudeDegrees;
			course.Lap[0].EndPosition.LongitudeDegrees = track.Trackpoint[track.Trackpoint.Length - 1].Position.LongitudeDegrees;
			return course;
		}

		/// <summary>
		/// Sends a single course to the device.  It looks for all availabe devices, and if more than one is found, then
		/// it prompts for which one to send to.
		/// </summary>
		/// <param name="tcx">The tcs document</param>
		private void SendCourseToDevice(TrainingCenterDatabase_t tcx)
		{
			GarminDeviceControl control = new GarminDeviceControl();

			// A control that already reports an error after construction cannot be used, so the
			// user is told and nothing more is wired.
			if (control.ErrorText.Length > 0)
			{
				MessageDialog.Show(control.ErrorText, 
					DravoVanSoftware.Common.Visuals.CommonResources.Text.ActionExport,
					MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			// Write out completed message
			control.FinishFindDevices += delegate(object sender, GarminDeviceControl.FinishFindDevicesEventArgs e)
			{
				Device selectedDevice = null;
				IList<Device> devicesAvailable = new List<Device>();

				if (e.Devices.Length > 0)
				{
					foreach (Device d in e.Devices)
					{
						// Check for valid devices
						if ((d.SoftwareVersion.Length > 0) && (d.SoftwareVersion != "0"))
						{
							devicesAvailable.Add(d);
							if (selectedDevice == null)
							{
								selectedDevice = d;
							}
						}
					}
				}

				// Show the prompt if we have more than one device
				if (devicesAvailable.Count > 1)
				{
					PromptForDevice dlg = new PromptForDevice();
					dlg.DevicesAvailable = devicesAvailable;
					dlg.Device = selectedDevice;
					dlg.Text = CommonResources.Text.ActionExport;
					if (dlg.ShowDialog() == DialogResult.OK)
					{
						selectedDevice = dlg.Device;
					}
					else
					{
						return;
					}
				}

				// Create export document and send it to the device
				if (selectedDevice != null)
				{
					// The TCX document is serialized as UTF-8 and decoded with the same encoding
					// to get the text the control's write call takes.
					MemoryStream ms = new MemoryStream();
					System.Xml.Serialization.XmlSerializer ser = new System.Xml.Serialization.XmlSerializer(tcx.GetType());
					System.Xml.XmlTextWriter wr = new System.Xml.XmlTextWriter(ms, Encoding.UTF8);

					ser.Serialize(wr, tcx);
					ms = (MemoryStream)wr.BaseStream;
					string courseXml = new UTF8Encoding().GetString(ms.ToArray());
					System.Diagnostics.Trace.WriteLine(courseXml);
					control.WriteCourse(selectedDevice, courseXml, "1");
					// This is shown right after WriteCourse returns. A failed transfer is reported
					// separately by the FinishWriteToDevice handler.
					MessageDialog.Show(CommonResources.Text.MessageExportComplete, CommonResources.Text.ActionExport);
				}
				else
				{
					// No valid device
					MessageDialog.Show(DravoVanSoftware.Common.Visuals.CommonResources.Text.Devices.ImportJob_Status_CouldNotOpenDeviceError, 
						DravoVanSoftware.Common.Visuals.CommonResources.Text.ActionExport,
						MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			};

			// Write out error message
			control.FinishWriteToDevice += delegate(object sender, GarminDeviceControl.TransferCompleteEventArgs e)
			{
				// Only failures are reported here. Success is already announced when the course is
				// handed over.
				if (e.Success == false)
				{
					MessageDialog.Show("Course Export Failed", DravoVanSoftware.Common.Visuals.CommonResources.Text.ActionExport, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			};

			// Define how to interact with the control once it's ready
			control.ReadyChanged += delegate(object sender, EventArgs e)
			{
				// Check if we can initialize COM first...
				if (control.Initialize() == false)
				{
					// Error has been encountered, perhaps the Garmin Communocator plugin isn't installed?
					string error = control.ErrorText.Length > 0 ?
						control.ErrorText : ResourceLookup.Communicator_Plugin_Initialize_Error;
					MessageDialog.Show(error, CommonResources.Text.ActionExport, MessageBoxButtons.OK, MessageBoxIcon.Error);
					return; // No reason to carry on
				}

				// Onwards and upwards...
				control.FindDevices();
			};
			
		}

		private ISelectionProvider selectionProvider;
		#endregion
	}
}
