namespace DravoVanSoftware.SportTracks.Device.GarminAPI
{
	/// <summary>
	/// One device found by the device control: its model, name, software version and the data
	/// types it can transfer.
	/// </summary>
	public class Device
	{
		/// <summary>
		/// Model description, for example "Forerunner305"
		/// </summary>
		private string description = "";

		/// <summary>
		/// Name shown to the user
		/// </summary>
		private string displayName = "";

		/// <summary>
		/// Software version; "" or "0" when the device gave no valid information
		/// </summary>
		private string softwareVersion = "";

		/// <summary>
		/// Data types the device supports
		/// </summary>
		private DataTypes dataTypes = new DataTypes();

		/// <summary>
		/// Formatter-enabled constructor
		/// </summary>
		public Device()
		{
		}

		public string Description
		{
			get
			{
				return this.description;
			}
			set
			{
				this.description = value;
			}
		}

		public string DisplayName
		{
			get
			{
				return this.displayName;
			}
			set
			{
				this.displayName = value;
			}
		}

		public string SoftwareVersion
		{
			get
			{
				return this.softwareVersion;
			}
			set
			{
				this.softwareVersion = value;
			}
		}

		public DataTypes DataTypes
		{
			get
			{
				return this.dataTypes;
			}
			set
			{
				this.dataTypes = value;
			}
		}
	}
}
