/*
 * Registers the plugin with the host and keeps the most recently constructed instance in a static
 * field. Other classes read it through Plugin.Instance to reach the host application and the
 * plugin Id.
 */
using System;
using System.Xml;
using DravoVanSoftware.Common.Visuals.Fitness;

namespace DravoVanSoftware.SportTracks.Sharing.TwitterPlugin
{
  class Plugin : IPlugin
  {
    private static Plugin instance;
    private IApplication application;

    public Plugin() { instance = this; }

    public static Plugin Instance
    {
      get { return instance; }
    }

    public Guid Id
    {
      get { return new Guid("8ac09bab-3e7b-4fb7-af02-b2786bef19ed"); }
    }

    public IApplication Application
    {
      get { return application; }
      set { application = value; }
    }

    public string Name
    {
      get { return "SportTracks Twitter Plugin"; }
    }

    public string Version
    {
      get { return GetType().Assembly.GetName().Version.ToString(3); }
    }

    public void ReadOptions(XmlDocument xmlDoc, XmlNamespaceManager nsmgr, XmlElement pluginNode)
    {
    }

    public void WriteOptions(XmlDocument xmlDoc, XmlElement pluginNode)
    {
    }
  }
}
