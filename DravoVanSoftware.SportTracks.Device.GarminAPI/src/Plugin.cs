using System;
using DravoVanSoftware.Common.Visuals.Fitness;
using DravoVanSoftware.Common.Data.Fitness;
using DravoVanSoftware.Common.Data.Measurement;
using DravoVanSoftware.Common.Visuals;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Xml;

namespace DravoVanSoftware.SportTracks.Device.GarminAPI
{
   /// <summary>
   /// Plugin entry point; the static instance gives the importer access to the host application.
   /// </summary>
   class Plugin : IPlugin
   {
      private static Plugin instance;

      private IApplication application;

      #region IPlugin Members

      public Guid Id
      {
         get { return new Guid("64c67771-aec3-4434-9ef1-ad6cabc1479e"); }
      }

      public IApplication Application
      {
         get { return application; }
         set { application = value; }
      }

      public string Name
      {
         get { return "SportTracks Garmin GPS Plugin"; }
      }

      public string Version
      {
         // Three parts, for example 2.1.5.
         get { return this.GetType().Assembly.GetName().Version.ToString(3); }
      }

      public void ReadOptions(XmlDocument xmlDoc, XmlNamespaceManager nsmgr, XmlElement pluginNode)
      {
      }

      public void WriteOptions(XmlDocument xmlDoc, XmlElement pluginNode)
      {
      }

      #endregion

      public Plugin()
      {
         // The constructor sets the static instance, so Instance is null until the host creates
         // the plugin.
         instance = this;

         // Find regasm.exe, located in .NET framework directory
         string regAsm = RuntimeEnvironment.GetRuntimeDirectory() + "regasm.exe";
         // Find this assembly, with full path
         string thisDLL = this.GetType().Assembly.Location;
         // Start regasm in codebase mode, to register the new
         // assembly name in the registry.
         ProcessStartInfo psi = new ProcessStartInfo(regAsm, "/codebase \"" + thisDLL + "\"");
         psi.WindowStyle = ProcessWindowStyle.Hidden;
         psi.ErrorDialog = false;
         // Where there is no regasm (Mono has none), there is no COM to register with.
         if (System.IO.File.Exists(regAsm))
            Process.Start(psi);
      }

      public static Plugin Instance
      {
         get { return instance; }
      }
   }
}
