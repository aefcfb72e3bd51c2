using System.ComponentModel;
using DravoVanSoftware.Common.Data.Measurement;

namespace DravoVanSoftware.Common.Visuals.Fitness
{
    /// <summary>
    /// The user's preferences in the host. PropertyChanged names the preference that changed.
    /// </summary>
    public interface ISystemPreferences : INotifyPropertyChanged
    {
        IInternetSettings InternetSettings { get; }

        Length.Units DistanceUnits { get; }

        Energy.Units EnergyUnits { get; }
    }
}
