using System.ComponentModel;
using System.Windows.Forms;
using DravoVanSoftware.Common.Data.Fitness;

namespace DravoVanSoftware.Common.Visuals.Fitness
{
    /// <summary>
    /// The host application as the plug-ins see it. PropertyChanged tells of a new "Logbook".
    /// </summary>
    public interface IApplication : INotifyPropertyChanged
    {
        /// <summary>
        /// The theme the host draws with.
        /// </summary>
        ITheme VisualTheme { get; }

        /// <summary>
        /// The logbook that is open.
        /// </summary>
        ILogbook Logbook { get; }

        ISystemPreferences SystemPreferences { get; }

        IDisplayOptions DisplayOptions { get; }

        /// <summary>
        /// The host's main window, for dialogs and for calls back to the UI thread.
        /// </summary>
        Form MainWindow { get; }

        /// <summary>
        /// Raised once, after the main window is first shown.
        /// </summary>
        event System.EventHandler MainWindowShown;

        /// <summary>
        /// Where the host keeps its files.
        /// </summary>
        IConfiguration Configuration { get; }

        /// <summary>
        /// Whether the host runs under a valid licence.
        /// </summary>
        bool IsLicensed { get; }

        /// <summary>
        /// The licence's id; null when unlicensed.
        /// </summary>
        string LicenseId { get; }
    }
}
