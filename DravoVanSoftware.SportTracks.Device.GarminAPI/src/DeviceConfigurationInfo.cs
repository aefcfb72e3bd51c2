/*
 * Holds two import settings and turns them into, and back from, one XML element whose attributes
 * carry the values. Parse starts from the field defaults and overwrites them from the string, and
 * ToString writes them back in the same attribute format, so its output parses to the same values.
 */
using System;

using DravoVanSoftware.Common.Visuals;
using DravoVanSoftware.Common.Visuals.Fitness;
using DravoVanSoftware.Common.Data.Fitness;
using DravoVanSoftware.SportTracks.Device.GarminAPI;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace DravoVanSoftware.SportTracks.Device.GarminAPI
{
    /// <summary>
    /// Device Configuration information.
    /// </summary>
    internal class DeviceConfigurationInfo
    {
        // Config settings
        public bool ImportOnlyNew = true;
        public int HoursAdjustment = 0;


        /// <summary>
        /// Initialize.
        /// </summary>
        /// <param name="configurationInfo"></param>
        public static DeviceConfigurationInfo Parse(string configurationInfo)
        {
            DeviceConfigurationInfo config = new DeviceConfigurationInfo();

            // Null or empty input skips parsing and returns the defaults: import only new is true
            // and the hours adjustment is 0.
            if (configurationInfo != null && configurationInfo.Length > 0)
            {
                try
                {
                    System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                    doc.LoadXml(configurationInfo);
                    System.Xml.XmlElement root = doc.DocumentElement;
                    string sVersion = root.GetAttribute(xmlTags.version);

                    // The import flag is read before the hours value. A missing or malformed
                    // attribute throws and stops parsing there. For example, importNewOnly="false"
                    // with hoursAdjustment="x" yields false and 0.
                    config.ImportOnlyNew = System.Xml.XmlConvert.ToBoolean(root.GetAttribute(xmlTags.importNewOnly));
                    config.HoursAdjustment = System.Xml.XmlConvert.ToInt32(root.GetAttribute(xmlTags.hoursAdjustment));
                }
                catch (Exception e)
                {
                    // Errors are only traced, so callers always get an instance.
                    System.Diagnostics.Trace.WriteLine(e.Message);
                }
            }
            return config;
        }

        /// <summary>
        /// Only used by Parse(string).
        /// </summary>
        private DeviceConfigurationInfo()
        {
        }

        /// <summary>
        /// Writes configuration info to string.
        /// </summary>
        public override string ToString()
        {
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            System.Xml.XmlElement root = doc.CreateElement(xmlTags.root);
            root.SetAttribute(xmlTags.version, "1");

            // XmlConvert writes lowercase true or false and culture-invariant integers, which is
            // the form Parse reads back.
            root.SetAttribute(xmlTags.importNewOnly, System.Xml.XmlConvert.ToString(ImportOnlyNew));
            root.SetAttribute(xmlTags.hoursAdjustment, System.Xml.XmlConvert.ToString(HoursAdjustment));

            // The result looks like <config version="1" importNewOnly="true" hoursAdjustment="0"
            // />.
            return root.OuterXml;
        }

        private class xmlTags
        {
            public const string root = "config";
            public const string version = "version";
            public const string importNewOnly = "importNewOnly";
            public const string hoursAdjustment = "hoursAdjustment";
        };
    }
}
