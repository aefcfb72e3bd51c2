namespace DravoVanSoftware.Common.Data.Fitness
{
    /// <summary>
    /// The athlete's measurements of one day.
    /// </summary>
    public interface IAthleteInfoEntry
    {
        float WeightKilograms { get; set; }
        float BodyFatPercentage { get; set; }
    }
}
