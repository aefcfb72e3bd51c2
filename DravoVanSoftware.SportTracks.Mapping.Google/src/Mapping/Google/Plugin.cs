/*
 * Holds the plugin's identity, its reference to the host application and the map type the user
 * last chose, and saves and loads that map type as attributes on the plugin's XML options node.
 * The constructor records the newest instance in a static field, so other code can reach the live
 * plugin's remembered map type through Instance. The map type starts as Satellite, and every
 * assignment, including the one made while reading options, goes through LastMapType, which never
 * stores GoogleMaps.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Xsl;
using DravoVanSoftware.Common.Data.Fitness;
using DravoVanSoftware.Common.Data.GPS;
using DravoVanSoftware.Common.Visuals;
using DravoVanSoftware.Common.Visuals.Fitness;
using DravoVanSoftware.Common.Visuals.Mapping;
using DravoVanSoftware.SportTracks.MapServer.Google.Util;

namespace DravoVanSoftware.SportTracks.Mapping.Google
{
    internal class Plugin: IPlugin
    {
        private class XmlTags
        {
            public static string version = "version";
            public static string mapType = "googlemap-mapType";
        }

        private static int XmlVersion = 1;
        /// <summary>
        /// Set by the constructor, so it holds the most recently constructed plugin, or null before
        /// any is built.
        /// </summary>
        private static Plugin instance = null;

        private IApplication application;
        private GoogleMapsMapControl.MapTypes mapType = GoogleMapsMapControl.MapTypes.Satellite;

        public Plugin()
        {
            instance = this;
        }

        #region IPlugin implementation

        public Guid Id
        {
            get { return new Guid("e363f85a-5f6a-4d10-8f0b-9f72faebea3d"); }
        }

        public IApplication Application
        {
            get { return application; }
            set { application = value; }
        }

        public string Name
        {
            get { return "SportTracks Map Provider for Google Maps"; }
        }

        public string Version
        {
            get { return GetType().Assembly.GetName().Version.ToString(3); }
        }

        public void ReadOptions(XmlDocument xmlDoc, XmlNamespaceManager nsmgr, XmlElement pluginNode)
        {
            string mt = pluginNode.GetAttribute(XmlTags.mapType);
            // A missing attribute reads as an empty string and leaves the current map type in
            // place.
            if (mt.Length > 0)
            {
                // Enum.Parse throws on a name that is not a member of MapTypes; the exception is
                // swallowed and the previous value is kept.
                try
                {
                    // Assigned through the property rather than the field, so a saved GoogleMaps
                    // value is dropped here as well.
                    LastMapType = (GoogleMapsMapControl.MapTypes)Enum.Parse(typeof(GoogleMapsMapControl.MapTypes), mt);
                }
                catch { }
            }
        }

        public void WriteOptions(XmlDocument xmlDoc, XmlElement pluginNode)
        {
            pluginNode.SetAttribute(XmlTags.version, XmlConvert.ToString(XmlVersion));
            pluginNode.SetAttribute(XmlTags.mapType, mapType.ToString());
        }

        #endregion

        public GoogleMapsMapControl.MapTypes LastMapType
        {
            get { return mapType; }
            set
            {
                // GoogleMaps is refused without error; the previously stored type stays current.
                if (value != GoogleMapsMapControl.MapTypes.GoogleMaps)
                {
                    mapType = value;
                }
            }
        }

        public static Plugin Instance
        {
            get { return instance; }
        }
    }
}
