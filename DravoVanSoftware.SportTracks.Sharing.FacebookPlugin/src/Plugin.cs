/*
 * Entry point that the host creates and then hands an IApplication through the Application setter.
 * The constructor stores the newest instance in a static field, so other classes reach the
 * application and the Id through Plugin.Instance. That property is null until an instance is
 * constructed. Id also serves as the key for this plugin's logbook extension text.
 */
using System;
using System.Xml;
using DravoVanSoftware.Common.Visuals.Fitness;

namespace DravoVanSoftware.SportTracks.Sharing.FacebookPlugin
{
    class Plugin : IPlugin
    {
        public Plugin()
        {
            instance = this;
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

        #region IPlugin Members

        public Guid Id
        {
            get
            {
                // A fixed value. Saved logbook settings are keyed by it, so a different value
                // would no longer find them.
                return new Guid("79596b04-eb3d-42e8-b96b-490b77392b67");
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
            get { return "SportTracks Facebook Plugin"; }
        }

        public string Version
        {
            get
            {
                // ToString(3) keeps only the major, minor and build components of the assembly
                // version.
                return GetType().Assembly.GetName().Version.ToString(3);
            }
        }

        /// <summary>
        /// Nothing is read or written here, because this plugin keeps its settings in each logbook
        /// instead.
        /// </summary>
        public void ReadOptions(XmlDocument xmlDoc, XmlNamespaceManager nsmgr, XmlElement pluginNode)
        {
        }

        public void WriteOptions(XmlDocument xmlDoc, XmlElement pluginNode)
        {
        }

        #endregion
    }
}
