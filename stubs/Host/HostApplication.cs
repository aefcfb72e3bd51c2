// Stand-in for the application that loads the plug-ins: the IApplication that the plug-ins are handed.
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DravoVanSoftware.Common.Data.Fitness;
using DravoVanSoftware.Common.Data.Measurement;
using DravoVanSoftware.Common.Visuals;
using DravoVanSoftware.Common.Visuals.Fitness;

namespace DravoVanSoftware.SportTracks.Host
{
    /// <summary>
    /// The host as the plug-ins see it. It runs unlicensed: IsLicensed is false and there is no
    /// licence id.
    /// </summary>
    public class HostApplication : IApplication
    {
        private ITheme visualTheme = DefaultTheme.Instance();
        private Logbook logbook = new Logbook();
        private SystemPreferences systemPreferences = new SystemPreferences();
        private DisplayOptions displayOptions = new DisplayOptions();
        private Form mainWindow;

        public event PropertyChangedEventHandler PropertyChanged;

        public ITheme VisualTheme
        {
            get { return visualTheme; }
        }

        public ILogbook Logbook
        {
            get { return logbook; }
        }

        /// <summary>
        /// The host's own logbook class, for its file commands.
        /// </summary>
        public Logbook HostLogbook
        {
            get { return logbook; }
            set
            {
                logbook = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Logbook"));
                }
            }
        }

        public ISystemPreferences SystemPreferences
        {
            get { return systemPreferences; }
        }

        public IDisplayOptions DisplayOptions
        {
            get { return displayOptions; }
        }

        public Form MainWindow
        {
            get { return mainWindow; }
            set { mainWindow = value; }
        }

        public event EventHandler MainWindowShown;

        /// <summary>
        /// Called by the main window once it is first shown.
        /// </summary>
        public void OnMainWindowShown()
        {
            if (MainWindowShown != null)
            {
                MainWindowShown(this, EventArgs.Empty);
            }
        }

        private HostConfiguration configuration = new HostConfiguration();

        public IConfiguration Configuration
        {
            get { return configuration; }
        }

        public bool IsLicensed
        {
            get { return false; }
        }

        public string LicenseId
        {
            get { return null; }
        }
    }

    /// <summary>
    /// The user's preferences: metric units and a direct internet connection.
    /// </summary>
    public class SystemPreferences : ISystemPreferences
    {
        private InternetSettings internetSettings = new InternetSettings();
        private Length.Units distanceUnits = Length.Units.Kilometer;
        private Energy.Units energyUnits = Energy.Units.Kilocalorie;
        private Temperature.Units temperatureUnits = Temperature.Units.Celsius;

        public event PropertyChangedEventHandler PropertyChanged;

        public IInternetSettings InternetSettings
        {
            get { return internetSettings; }
        }

        public Length.Units DistanceUnits
        {
            get { return distanceUnits; }
            set
            {
                distanceUnits = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("DistanceUnits"));
                }
            }
        }

        public Energy.Units EnergyUnits
        {
            get { return energyUnits; }
        }

        /// <summary>
        /// The units temperatures are shown in.
        /// </summary>
        public Temperature.Units TemperatureUnits
        {
            get { return temperatureUnits; }
            set
            {
                temperatureUnits = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("TemperatureUnits"));
                }
            }
        }
    }

    /// <summary>
    /// No proxy.
    /// </summary>
    public class InternetSettings : IInternetSettings
    {
        public bool UseProxy
        {
            get { return false; }
        }

        public string ProxyHost
        {
            get { return null; }
        }

        public int ProxyPort
        {
            get { return 0; }
        }

        public string ProxyUsername
        {
            get { return null; }
        }

        public string ProxyPassword
        {
            get { return null; }
        }
    }

    /// <summary>
    /// The host's folders: web files are cached in WebFiles beside the host.
    /// </summary>
    public class HostConfiguration : IConfiguration
    {
        public string CommonWebFilesFolder
        {
            get { return System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WebFiles"); }
        }
    }

    /// <summary>
    /// The activity list shows every category.
    /// </summary>
    public class DisplayOptions : IDisplayOptions
    {
        private ActivityCategory allActivities = new ActivityCategory("My Activities");

        /// <summary>
        /// Every category is shown, so the filter is the root category, whose units (km) the
        /// plug-ins use for a summary of several activities.
        /// </summary>
        public IActivityCategory SelectedCategoryFilter
        {
            get { return allActivities; }
        }

        /// <summary>
        /// No climb zones: climbs are the entered totals.
        /// </summary>
        public IZoneCategory SelectedClimbZone
        {
            get { return null; }
        }
    }

    /// <summary>
    /// The settings that activity summaries are worked out with.
    /// </summary>
    public class ActivityInfoOptions : IActivityInfoOptions
    {
        public bool IncludeStopped
        {
            get { return true; }
        }

        public bool IncludePaused
        {
            get { return false; }
        }

        public int SpeedSmoothingSeconds
        {
            get { return 5; }
        }

        public int ElevationSmoothingSeconds
        {
            get { return 5; }
        }

        public int HeartRateSmoothingSeconds
        {
            get { return 5; }
        }

        public int CadenceSmoothingSeconds
        {
            get { return 5; }
        }

        public int PowerSmoothingSeconds
        {
            get { return 5; }
        }

        public float CadenceCutoff
        {
            get { return 0; }
        }

        public float PowerCutoff
        {
            get { return 0; }
        }
    }
}
