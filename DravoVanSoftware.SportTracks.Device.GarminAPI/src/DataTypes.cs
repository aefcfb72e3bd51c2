namespace DravoVanSoftware.SportTracks.Device.GarminAPI
{
	using System.Xml.Serialization;

	/// <summary>
	/// Container class for multiple data types
	/// </summary>
	public class DataTypes
	{
		/// <summary>
		/// Multiple data types
		/// </summary>
		private DataType[] dataTypes = new DataType[0];

		/// <summary>
		/// Formatter-enabled constructor
		/// </summary>
		public DataTypes()
		{
		}

		[System.Xml.Serialization.XmlElementAttribute("DataType")]
		public DataType[] DataType
		{
			get
			{
				return this.dataTypes;
			}
			set
			{
				// DataType is never null. A null assignment becomes an empty array, so callers can
				// loop over it without checking.
				if(value ==null)
				{
					value = new DataType[0];
				}
				this.dataTypes = value;
			}
		}
	}
}
