namespace DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile
{
	using System;

	/// <summary>
	/// Stores the weight data read from Fit files
	/// </summary>
	class WeightScaleData : IDataRecord
	{
		/// <summary>
		/// MinValue and NaN mean the reading did not include that field.
		/// </summary>
		public DateTime Timestamp = DateTime.MinValue;
		public double WeightKilograms = double.NaN; 
		public double BodyFatPercentage = double.NaN;
	}
}
