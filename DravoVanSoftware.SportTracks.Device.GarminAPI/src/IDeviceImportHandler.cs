namespace DravoVanSoftware.SportTracks.Device.GarminAPI
{
    /// <summary>
    /// Implemented by a class that takes a device read and reports on its progress.
    /// </summary>
    interface IDeviceImportHandler
    {
       /// <summary>
       /// Tells us if this handler wants to do status updates
       /// </summary>
       bool DoStatusUpdate
       {
          get;
       }

       /// <summary>
       /// Tells the status update class to begin the update
       /// </summary>
       void BeginReadData();

       /// <summary>
       /// Called when the activity is done being read from the device.
       /// </summary>
       /// <param name="data">The file saved from the device</param>
       void HandleFinishReadFromDevice(string data);
    }
}
