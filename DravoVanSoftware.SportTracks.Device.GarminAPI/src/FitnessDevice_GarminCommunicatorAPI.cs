using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

using Common = DravoVanSoftware.Common;
using Data = DravoVanSoftware.Common.Data;
using Visuals = DravoVanSoftware.Common.Visuals;
using DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile;

namespace DravoVanSoftware.SportTracks.Device.GarminAPI
{
   /// <summary>
   /// Device is the Garmin USB Device. This class takes care of reading data from the device and 
   /// creating IActivity objects for SportTracks.
   /// 
   /// Reading data from device is done asynchronously.
   /// </summary>
   class FitnessDevice_GarminCommunicatorAPI : Visuals.Fitness.IFitnessDevice, Visuals.Fitness.IDataImporter
   {
      // true if import operation
      private bool doImport;

      // used for large file handling
      private IDeviceImportHandler importHandler;

      private Guid id;
      private string name;
      private Image image;

      public FitnessDevice_GarminCommunicatorAPI(Guid guid, string name, Image image)
      {
         this.id = guid;
         this.name = name;
         this.image = image;
      }

      #region IFitnessDevice memebers

      public Guid Id
      {
         get { return id; }
      }

      public string Name
      {
         get { return name; }
      }

      public Image Image
      {
         get { return image; }
      }

      #endregion

      #region IDataImporter members

      /// <summary>
      /// Imports data from a Garmin fitness device.
      /// </summary>
      public bool Import(string configurationInfo, Visuals.IJobMonitor monitor, Visuals.Fitness.IImportResults importResults)
      {
         DeviceConfigurationInfo configInfo = DeviceConfigurationInfo.Parse(configurationInfo);

         // Note: Import is called two times and between them our monitor object is the same.
         //   The first time we do something on the UI thread - it blocks while we wait for device detection to complete and shows this in the dialog.
         //   The second time we do work on a background thread. If user closes dialog, monitor.Cancelled become true to communiocate this to background thread.
         //   We must return from both calls in order for dialog to close properly.

         if (!doImport)
         {
            doImport = true;
            monitor.StatusText = Visuals.CommonResources.Text.Devices.ImportJob_Status_OpeningDevice;

            // Returning true with the -1 signal makes the host call Import a second time; the next
            // call finds doImport set and does the device work.
            SetCallForegroundThreadFlag(monitor);
            return true;
         }
         // Done with UI thread work
         doImport = false;

         GarminDeviceControl control = new GarminDeviceControl();
         // The control could not start, so nothing is attached and false stops this device from
         // being tried again.
         if (control.ErrorText.Length > 0)
         {
            string errMsg = ResourceLookup.Communicator_Plugin_Initialize_Error + "\r\n\r\n" + control.ErrorText;
            Visuals.MessageDialog.Show(errMsg,
                                       Visuals.CommonResources.Text.ActionImport,
                                       MessageBoxButtons.OK,
                                       MessageBoxIcon.Error);
            return false; // user canceled this device and don't try again
         }

         // 2. After search has found devices
         control.FinishFindDevices += delegate(object sender, GarminDeviceControl.FinishFindDevicesEventArgs e)
         {
            try
            {
               Device device = null;

               // Get the list of devices with valid info
               IList<Device> filteredDeviceList = new List<Device>();
               if (e.Devices.Length > 0)
               {
                  foreach(Device dev in e.Devices)
                  {
                     // A device reporting an empty software version or "0" is treated as having no
                     // valid info and is not offered.
                     if (dev.SoftwareVersion.Length > 0 && dev.SoftwareVersion != "0") // 404, Forerunner 201
                     {
                        filteredDeviceList.Add(dev);
                        // The first valid device becomes the default selection, and it is used
                        // directly when it is the only one.
                        if (device == null)
                           device = dev;
                     }
                  }
               }
               // Show dialog to user on list of devices to select
               if (filteredDeviceList.Count > 1)
               {
                  PromptForDevice dialog = new PromptForDevice();
                  dialog.DevicesAvailable = filteredDeviceList;
                  dialog.Device = device;
                  if (dialog.ShowDialog() == DialogResult.OK)
                  {
                     device = dialog.Device;
                  }
                  // No device selected
                  else
                  {
                     monitor.StatusText = Visuals.CommonResources.Text.Devices.ImportJob_Status_Cancelled;
                     // Closing the device prompt without OK ends the import as failed, so the
                     // dialog can close.
                     SetAsyncImportFailedFlag(monitor);
                     return;
                  }
               }

               // 3. Start actually reading the device
               if (device != null)
               {
                  // See what formats the device supports and choose format to import from prioritized list.
                  bool importTCX = false;
                  bool importFIT = false;
                  bool importGPX = false;
                  foreach (DataType dataType in device.DataTypes.DataType)
                  {
                     Trace.WriteLine("DataType.Extension:" + dataType.Extension);
                     Trace.WriteLine("DataType.Type:" + dataType.Type);
                     
                     //Newer Devices
                     if (dataType.Type.Equals("fitnesshistory", StringComparison.InvariantCultureIgnoreCase) &&
                        dataType.Extension.Equals("tcx", StringComparison.InvariantCultureIgnoreCase) &&
                        dataType.CanRead)
                        importTCX = true;

                     if (dataType.Type.Equals("fitbinary", StringComparison.InvariantCultureIgnoreCase) &&
                        dataType.Extension.Equals("fit", StringComparison.InvariantCultureIgnoreCase) &&
                        dataType.CanRead)
                        importFIT = true;

                     //Older Devices
                     if (dataType.Type.Equals("gpsdata", StringComparison.InvariantCultureIgnoreCase) &&
                        dataType.Extension.Equals("gpx", StringComparison.InvariantCultureIgnoreCase) && 
                        dataType.CanRead)
                        importGPX = true;
                  }
                  Trace.WriteLine("importTCX:" + importTCX);
                  Trace.WriteLine("importFIT:" + importFIT);
                  Trace.WriteLine("importGPX:" + importGPX);
                  importHandler = null;
                  // For now we pick the most prioritized!
                  if (importTCX)
                  {
                     DeviceImportHandlerTcx handler = new DeviceImportHandlerTcx(configInfo, device, monitor, importResults, control);
                     bool usbDeviceModel = false;
                     foreach (String modelName in usbDeviceModelNames)
                     {
                        if (device.Description.Contains(modelName))
                        {
                           usbDeviceModel = true;
                           break;
                        }
                     }
                     // Models in usbDeviceModelNames are read over USB; every other TCX device
                     // uses file-based import.
                     handler.FileBasedImport = !usbDeviceModel;
                     importHandler = handler;
                  }
                  else if (!importFIT && importGPX)
                     importHandler = new DeviceImportHandlerGpx(configInfo, device, monitor, importResults, control);

                  // This exception is caught below, and its message becomes the monitor's error
                  // text.
                  if (importHandler == null && importFIT)
                     throw new Exception("Device upload for FIT files not supported. Please use file upload and navigate to the device folder.");

                  // The percentage is reset before each read so an earlier import's value does not
                  // show at the start.
                  importPercentComplete = 0;
                  UpdateReadingProgress(monitor);
                  if (importHandler != null)
                     importHandler.BeginReadData();
                  else
                  {
                     // With no readable format there is nothing to read, so the import is ended as
                     // failed.
                     monitor.StatusText = Visuals.CommonResources.Text.Devices.ImportJob_Status_ImportComplete;
                     SetAsyncImportFailedFlag(monitor);
                  }
               }
               else
               {
                  monitor.StatusText = Visuals.CommonResources.Text.Devices.ImportJob_Status_ImportComplete;
                  monitor.ErrorText = ResourceLookup.No_Devices_Found;
                  SetAsyncImportFailedFlag(monitor);
               }
            }
            catch (Exception ex)
            {
               monitor.StatusText = Visuals.CommonResources.Text.Devices.ImportJob_Status_ImportComplete;
               monitor.ErrorText = ex.Message;
               SetAsyncImportFailedFlag(monitor);
            }
         };

         // Status update as we are reading from the device
         control.ProgressReadFromDevice += delegate(object sender, GarminDeviceControl.TransferProgressEventArgs e)
         {
            string oldTitle  = importStepTitle;
            // Titles containing "0%" are not kept, so the step text only changes when the device
            // reports a new step.
            if (!e.Title.Contains("0%"))
               importStepTitle = e.Title;
            if (oldTitle != importStepTitle)
               UpdateReadingProgress(monitor);

            // Only fractions from 0 to 1 reach the progress bar; NaN and out-of-range reports are
            // dropped. For example, 0.25 shows as 25%.
            if (!double.IsNaN(e.Percent) && e.Percent >= 0.0 && e.Percent <= 1.0)
            {
               importPercentComplete = e.Percent;
               UpdatePercentComplete(monitor);
            }

            // Cancellation is checked on each progress report, because that is the only point
            // where the read can be stopped.
            if (monitor.Cancelled)
               control.CancelReadFromDevice();
         };

         // Finish status update as we are reading from the device
         control.FinishReadFromDevice += delegate(object sender, GarminDeviceControl.TransferCompleteEventArgs e)
         {
            // A failed transfer ends the import before the handler sees any data.
            if (!e.Success)
            {
               monitor.StatusText = Visuals.CommonResources.Text.Devices.ImportJob_Status_ImportComplete;
               monitor.ErrorText = Visuals.CommonResources.Text.Devices.ImportJob_Status_ImportError;
               SetAsyncImportFailedFlag(monitor);
               return;
            }

            UpdateReadingProgress(monitor);

            // 4. And processing results
            try
            {
               if (importHandler != null)
                  importHandler.HandleFinishReadFromDevice(e.XmlData);
            }
            catch (Exception ex2)
            {
               Trace.WriteLine(ex2.Message);
               monitor.StatusText = Visuals.CommonResources.Text.Devices.ImportJob_Status_ImportComplete;
               monitor.ErrorText = Visuals.CommonResources.Text.Devices.ImportJob_Status_ImportError;
               SetAsyncImportFailedFlag(monitor);
            }
         };

         // 1. Start by waiting for device
         control.ReadyChanged += delegate(object sender, System.EventArgs e)
         {
            if (control.Initialize())
            {
               control.FindDevices();
            }
            else
            {
               // user canceled - close dialog
               string errMsg = ResourceLookup.Communicator_Plugin_Initialize_Error;
               if (control.ErrorText.Length > 0)
               {
                  errMsg += "\r\n\r\n" + control.ErrorText;
               }

               monitor.StatusText = Visuals.CommonResources.Text.Devices.ImportJob_Status_ImportComplete;
               monitor.ErrorText = errMsg;
               SetAsyncImportFailedFlag(monitor);
            }
         };

         // The second call returns right away; the outcome is signalled later through the monitor
         // flags set by the event handlers.
         return true;
      }

      #endregion

      #region IDataConfigurable members

      public string Configure(string configurationInfo)
      {
         DeviceConfigurationInfo info = DeviceConfigurationInfo.Parse(configurationInfo);
         DeviceConfigurationDialog dlg = new DeviceConfigurationDialog();
         dlg.ThemeChanged(Plugin.Instance.Application.VisualTheme);
         dlg.ImportOnlyNew = info.ImportOnlyNew;
         dlg.HoursAdjustment = info.HoursAdjustment;

         // null means the dialog was cancelled; otherwise the settings are re-serialized, and the
         // other fields are kept as parsed.
         if (dlg.ShowDialog() == DialogResult.OK)
         {
            info.ImportOnlyNew = dlg.ImportOnlyNew;
            info.HoursAdjustment = dlg.HoursAdjustment;

            return info.ToString();
         }
         else
         {
            return null;
         }
      }

      #endregion

      #region IDataConfigurationDescriber members

      public string ConfiguredDescription(string configurationInfo)
      {
         // The description is the device name alone, whatever the configuration holds.
         return Name;
      }

      #endregion

      #region Private/internal methods and fields

      /// <summary>
      /// Setting 0 and then a negative code signals the host through PercentComplete. -1 asks for
      /// the second Import call, -2 marks completion and -3 marks failure.
      /// </summary>
      private void SetCallForegroundThreadFlag(Visuals.IJobMonitor monitor)
      {
         // The value is written twice, likely so the host registers a change even if it already
         // held the code.
         monitor.PercentComplete = 0f;
         monitor.PercentComplete = -1f;
      }

      private void SetAsyncImportCompletedFlag(Visuals.IJobMonitor monitor)
      {
         monitor.PercentComplete = 1f;
         monitor.PercentComplete = -2f;
      }

      private void SetAsyncImportFailedFlag(Visuals.IJobMonitor monitor)
      {
         monitor.PercentComplete = 1f;
         monitor.PercentComplete = -3f;
      }

      double importPercentComplete;
      string importStepTitle = "";

      /// <summary>
      /// Update the monitor status text with the current step title
      /// </summary>
      private void UpdateReadingProgress(Visuals.IJobMonitor monitor)
      {
         // If import progress is disabled (for example in USB import mode the progress reports are wrong),
         // then don't update status text - bypass it.
         if (importHandler != null && !importHandler.DoStatusUpdate)
            return;

         // An empty step title leaves the parenthesized part blank in the Reading status.
         string strStep = "";
         if (importStepTitle.Length > 0)
            strStep = "(" + importStepTitle + ")";

         monitor.StatusText = string.Format(Visuals.CommonResources.Text.Devices.ImportJob_Status_Reading, strStep);
      }

      /// <summary>
      /// Update the monitor hourglass bar with 0-100% complete
      /// </summary>
      private void UpdatePercentComplete(Visuals.IJobMonitor monitor)
      {
         // If import progress is disabled (for example in USB import mode the progress reports are wrong),
         // then don't update the progress bar - bypass it.
         if (importHandler != null && !importHandler.DoStatusUpdate)
            return;

         // This cast can never send a negative value, because only 0 to 1 reaches here, so the
         // flag codes are not triggered by accident.
         monitor.PercentComplete = (float)importPercentComplete;
      }

      // Devices that support import via USB only
      static String[] usbDeviceModelNames = new String[] { "Forerunner305", "Forerunner205", "Forerunner201", "Forerunner301", "Edge205" , "Edge305" };

      #endregion
   }
}
