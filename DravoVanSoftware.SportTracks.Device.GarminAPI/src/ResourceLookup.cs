namespace DravoVanSoftware.SportTracks.Device.GarminAPI 
{
	using System.Threading;
	using DravoVanSoftware.SportTracks.Device.GarminAPI.Properties;

	/// <summary>
	/// Handles some resource lookup
	/// </summary>
	class ResourceLookup
	{
		/// <summary>
		/// Each property looks up its text on every read, so it follows the UI culture in effect at
		/// that moment.
		/// </summary>
		internal static string Communicator_Plugin_Initialize_Error { get { return GetString("Communicator_Plugin_Initialize_Error"); } }
		internal static string Communicator_Plugin_Initialize_NoInternet { get { return GetString("Communicator_Plugin_Initialize_NoInternet"); } }
		internal static string No_Devices_Found { get { return GetString("No_Devices_Found"); } }
		internal static string DeviceConfigurationDlg_chkImportOnlyNew_Text { get { return GetString("DeviceConfigurationDlg_chkImportOnlyNew_Text"); } }
		internal static string Label_Total_Training_Effect { get { return GetString("Label_Total_Training_Effect"); } }
		internal static string Label_Recovery_HeartRate { get { return GetString("Label_Recovery_HeartRate"); } }
		internal static string Label_Recovery_HeartRate_Decrease { get { return GetString("Label_Recovery_HeartRate_Decrease"); } }

		/// <summary>
		/// This method looks up a specific string resource in a
		/// specific manner.
		/// It will check to see if resources exist for the current
		/// culture language and country (i.e. en-US), then the 
		/// current culture's language part (i.e. en),
		/// and finally the default set of resources (no culture set)
		/// </summary>
		/// <param name="resourceId">The resourceId to lookup</param>
		/// <returns>The resource specified, or a message stating the resource could not be found</returns>
		internal static string GetString(string resourceId)
		{
			// For example, "de-CH" tries de_CH_Id, then de_Id, then Id. Names with more than two
			// parts use only the first two.
			string[] culture = Thread.CurrentThread.CurrentUICulture.Name.Split('-');
			string str = null;
			// Let's try to find xx_XX_ResourceID (i.e. en_US_ResourceID)
			if (culture.Length > 1)
			{
				str = Resources.ResourceManager.GetString(
					culture[0] + "_" + culture[1] + "_" + resourceId);
			}
			if ((str == null) && (culture.Length > 0))
			{
				// Ok, now let's look for xx_ResourceID (i.e. en_ResourceID)
				str = Resources.ResourceManager.GetString(culture[0] + "_" + resourceId);
			}
			if (str == null)
			{
				// Finally default to default and try to load ResourceID
				str = Resources.ResourceManager.GetString(resourceId);
			}
			// This method never returns null. A missing key shows up as a visible marker rather
			// than as blank text.
			if (str == null)
			{
				// Make sure we return a string stating that this plugin
				// is missing a resource from its resource file if all else fails
				str = "[MISSING: " + resourceId + "]";
			}

			return str;			
		}
	}

}
