using System.ComponentModel;
using System.Drawing;

namespace DravoVanSoftware.Common.Data.Fitness
{
    /// <summary>
    /// A zone from <see cref="Low"/> up to <see cref="High"/>.
    /// </summary>
    public interface INamedLowHighZone : INotifyPropertyChanged
    {
        string Name { get; set; }
        Color Color { get; set; }
        float Low { get; set; }
        float High { get; set; }
    }
}
