namespace DravoVanSoftware.Common.Data.Fitness
{
    /// <summary>
    /// The athlete's sex; Unknown when not given.
    /// </summary>
    public enum AthleteSex
    {
        Unknown,
        Male,
        Female
    }
}
