using System;
using System.Collections.Generic;
using System.Xml;
using DravoVanSoftware.Common.Visuals.Fitness;

namespace DravoVanSoftware.SportTracks.Weather.Wunderground
{
    /// <summary>
    /// Entry point loaded by the host; the constructor stores the instance so other classes reach
    /// the application and the providers through Plugin.Instance. The places the provider has found
    /// are kept with the plug-in's options, so they are not looked up again.
    /// </summary>
    class Plugin : IPlugin
    {
        public Plugin()
        {
            instance = this;
            weatherProviders.Add(provider);
        }

        static private Plugin instance;
        static public Plugin Instance
        {
            get
            {
                return instance;
            }
        }

        private IApplication application;
        private WundergroundWeatherProvider provider = new WundergroundWeatherProvider();
        private IList<IWeatherProvider> weatherProviders = new List<IWeatherProvider>();

        /// <summary>
        /// The same list on every call, so the host sees any change to it.
        /// </summary>
        public IList<IWeatherProvider> WeatherProviders
        {
            get
            {
                return weatherProviders;
            }
        }

        #region IPlugin Members

        public Guid Id
        {
            get
            {
                return new Guid("b305137e-9057-4442-afe4-f91121d8843f");
            }
        }

        public IApplication Application
        {
            get
            {
                return application;
            }
            set
            {
                application = value;
            }
        }

        public string Name
        {
            get { return "Wunderground Weather Plugin"; }
        }

        public string Version
        {
            get
            {
                // Three fields give major.minor.build.
                return GetType().Assembly.GetName().Version.ToString(3);
            }
        }

        /// <summary>
        /// Reads the found places: &lt;location name="..." url="..."/&gt; elements.
        /// </summary>
        public void ReadOptions(XmlDocument xmlDoc, XmlNamespaceManager nsmgr, XmlElement pluginNode)
        {
            provider.Locations.Clear();
            foreach (XmlNode node in pluginNode.ChildNodes)
            {
                XmlElement location = node as XmlElement;
                if (location != null && location.Name == xmlTags.location)
                {
                    string name = location.GetAttribute(xmlTags.name);
                    string url = location.GetAttribute(xmlTags.url);
                    if (name.Length > 0 && url.Length > 0)
                    {
                        provider.Locations[name] = url;
                    }
                }
            }
        }

        public void WriteOptions(XmlDocument xmlDoc, XmlElement pluginNode)
        {
            foreach (KeyValuePair<string, string> entry in provider.Locations)
            {
                XmlElement location = xmlDoc.CreateElement(xmlTags.location);
                location.SetAttribute(xmlTags.name, entry.Key);
                location.SetAttribute(xmlTags.url, entry.Value);
                pluginNode.AppendChild(location);
            }
        }

        #endregion

        private class xmlTags
        {
            public const string location = "location";
            public const string name = "name";
            public const string url = "url";
        }
    }
}
