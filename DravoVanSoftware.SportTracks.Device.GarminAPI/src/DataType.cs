namespace DravoVanSoftware.SportTracks.Device.GarminAPI
{
	/// <summary>
	/// One data type a device supports, for example Type "FitnessHistory" with Extension "tcx"
	/// </summary>
	public class DataType
	{
		/// <summary>
		/// Data type name, such as "FitnessHistory", "FITBinary" or "GPSData"
		/// </summary>
		private string type = "";

		/// <summary>
		/// File extension of the data, such as "tcx", "fit" or "gpx"
		/// </summary>
		private string extension = "";

		/// <summary>
		/// Whether the data can be read from the device
		/// </summary>
		private bool canRead;

		/// <summary>
		/// Formatter-enabled constructor
		/// </summary>
		public DataType()
		{
		}

		public string Type
		{
			get
			{
				return this.type;
			}
			set
			{
				this.type = value;
			}
		}

		public string Extension
		{
			get
			{
				return this.extension;
			}
			set
			{
				this.extension = value;
			}
		}

		public bool CanRead
		{
			get
			{
				return this.canRead;
			}
			set
			{
				this.canRead = value;
			}
		}
	}
}
