namespace DravoVanSoftware.Common.Data.Fitness
{
    /// <summary>
    /// The athlete whose logbook it is.
    /// </summary>
    public interface IAthlete
    {
        /// <summary>
        /// The athlete's measurements by day.
        /// </summary>
        IAthleteInfo InfoEntries { get; }

        string Name { get; set; }

        /// <summary>
        /// DateTime.MinValue when not known.
        /// </summary>
        System.DateTime DateOfBirth { get; set; }

        AthleteSex Sex { get; set; }
    }
}
