// Stand-in for the application that loads the plug-ins: starts the host with an optional logbook file.
using System;
using System.Windows.Forms;
using DravoVanSoftware.Common.Data.Fitness;

namespace DravoVanSoftware.SportTracks.Host
{
    public static class Program
    {
        /// <summary>
        /// Host.exe [logbook.xml]: loads the plug-ins beside the host, then shows the logbook.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            HostApplication application = new HostApplication();
            ActivityInfoCache.Instance.Options = new ActivityInfoOptions();
            PluginHost pluginHost = new PluginHost();
            pluginHost.LoadFolder(AppDomain.CurrentDomain.BaseDirectory, application);
            OpenLogbook(application, pluginHost, args.Length > 0 ? args[0] : null);
            MainForm form = new MainForm(application, pluginHost);
            Application.Run(form);
            pluginHost.WriteOptions(PluginHost.PreferencesFileFor(application.HostLogbook.FileName));
        }

        /// <summary>
        /// Opens a logbook file (a new logbook for null) and reads the plug-ins' options beside it.
        /// </summary>
        public static void OpenLogbook(HostApplication application, PluginHost pluginHost, string fileName)
        {
            application.HostLogbook = fileName != null ? LogbookFile.Read(fileName) : new Logbook();
            ActivityInfoCache.Instance.Options = ActivityInfoCache.Instance.Options;
            pluginHost.ReadOptions(PluginHost.PreferencesFileFor(fileName));
        }
    }
}
