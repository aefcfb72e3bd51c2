/*
 * Keeps this plugin's settings for each logbook, namely the connected profile and two status
 * message templates. They are stored as a small XML string in the logbook's extension text under
 * Plugin.Instance.Id. LoadSettings constructs an instance, and the constructor sets resource
 * defaults before parsing any stored string, so missing or unreadable data leaves those defaults
 * in place. Callers change ProfileInfo or the template properties and then call SaveSettings.
 * SaveSettings rebuilds the XML from scratch and overwrites the stored text.
 */
using System;
using System.Xml;
using System.Diagnostics;
using System.Xml.XPath;
using DravoVanSoftware.Common.Data.Fitness;

namespace DravoVanSoftware.SportTracks.Sharing.FacebookPlugin
{
    public class LogbookConfigurationSettings
    {
        /// <summary>
        /// These are the element and attribute names in the stored XML. Loading looks values up by
        /// the same names, so changing one makes values already saved in logbooks unreadable.
        /// </summary>
        private class xmlTags
        {
            public const string root = "twitter";
            public const string version = "v";
            public const string settings = "s";
            public const string accesstoken = "t";
            public const string id = "i";
            public const string name = "n";
            public const string profileurl = "p";
            public const string statusupdatetemplate_single = "suts";
            public const string statusupdatetemplate_multiple = "sutm";   
        }

        /// <summary>
        /// Written to the root's version attribute on each save.
        /// </summary>
        private const int version = 1;

        private ILogbook logbook;
        private ProfileInfo profileInfo = new ProfileInfo();
        private string defaultStatusTemplateSingle;
        private string defaultStatusTemplateMultiple;

        /// <summary>
        /// Load the settings for the given logbook
        /// </summary>
        /// <param name="logbook"></param>
        /// <returns></returns>
        public static LogbookConfigurationSettings LoadSettings(ILogbook logbook)
        {
            return new LogbookConfigurationSettings(logbook);
        }

        public ProfileInfo ProfileInfo
        {
            get { return profileInfo; }
        }
        
        public string DefaultStatusTemplateSingle
        {
            get { return defaultStatusTemplateSingle; }
            set { defaultStatusTemplateSingle = value; }
        }

        public string DefaultStatusTemplateMultiple
        {
            get { return defaultStatusTemplateMultiple; }
            set { defaultStatusTemplateMultiple = value; }
        }


        /// <summary>
        /// Save the settings to the logbook.
        /// </summary>
        public void SaveSettings()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement(xmlTags.root);
            root.SetAttribute(xmlTags.version, XmlConvert.ToString(version));
            XmlElement settings = doc.CreateElement(xmlTags.settings);
            root.AppendChild(settings);

            settings.SetAttribute(xmlTags.accesstoken, profileInfo.AccessToken);
            settings.SetAttribute(xmlTags.id, profileInfo.Id);
            settings.SetAttribute(xmlTags.name, profileInfo.Name);
            settings.SetAttribute(xmlTags.profileurl, profileInfo.ProfilePictureUrl);
            // A template is stored only when it differs from the resource default. An untouched
            // template is therefore not written, and on load it falls back to whatever the
            // resources currently provide.
            if (defaultStatusTemplateSingle != ResourceLookup.PostStatusUpdateDialog_DefaultMessageTemplateSingle)
            {
                root.SetAttribute(xmlTags.statusupdatetemplate_single, defaultStatusTemplateSingle);
            }
            if (defaultStatusTemplateMultiple != ResourceLookup.PostStatusUpdateDialog_DefaultMessageTemplateMultiple)
            {
                root.SetAttribute(xmlTags.statusupdatetemplate_multiple, defaultStatusTemplateMultiple);
            }

            // Replaces any extension text this plugin stored earlier in the same logbook.
            logbook.SetExtensionText(Plugin.Instance.Id, root.OuterXml);
        }

        /// <summary>
        /// Construct the LogbookConfigurationSettings object.
        /// </summary>
        /// <param name="logbook">Logbook to get settings from</param>
        private LogbookConfigurationSettings(ILogbook logbook)
        {
            this.logbook = logbook;
            

            // Load defaults
            defaultStatusTemplateSingle = ResourceLookup.PostStatusUpdateDialog_DefaultMessageTemplateSingle;
            defaultStatusTemplateMultiple = ResourceLookup.PostStatusUpdateDialog_DefaultMessageTemplateMultiple;

            // The defaults above are assigned before this read, so an empty extension text or a
            // parse failure below still leaves usable templates.
            String xmlString = logbook.GetExtensionText(Plugin.Instance.Id);
            if (xmlString == null || xmlString.Length == 0)
            {
                return;
            }

            try
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.LoadXml(xmlString);

                XmlElement root = doc.DocumentElement;

                int newVersion = 0;
                try // Ignore XmlExceptions
                {
                    // A missing or non-numeric version attribute makes ToInt32 throw. The inner
                    // catch keeps newVersion at 0 and loading continues.
                    newVersion = XmlConvert.ToInt32(root.GetAttribute(xmlTags.version));
                }
                catch
                {
                }

                // Load in settings
                XmlElement settings = (XmlElement) root.SelectSingleNode(xmlTags.settings);

                // If the root has no settings child, the cast yields null and this line throws.
                // The outer catch then traces it, so the template attributes below are not read
                // either.
                profileInfo.AccessToken = settings.GetAttribute(xmlTags.accesstoken);
                profileInfo.Id = settings.GetAttribute(xmlTags.id);
                profileInfo.Name = settings.GetAttribute(xmlTags.name);
                profileInfo.ProfilePictureUrl = settings.GetAttribute(xmlTags.profileurl);

                string attribValue = root.GetAttribute(xmlTags.statusupdatetemplate_single);
                // GetAttribute returns an empty string for a missing attribute, so a missing
                // attribute keeps the resource default.
                if (attribValue.Length > 0)
                {
                    defaultStatusTemplateSingle = attribValue;
                }

                attribValue = root.GetAttribute(xmlTags.statusupdatetemplate_multiple);
                if (attribValue.Length > 0)
                {
                    defaultStatusTemplateMultiple = attribValue;
                }
            }
            catch (Exception ex)
            {
                // Any failure is only traced. Fields already assigned keep their loaded values and
                // the rest stay at their defaults.
                Trace.WriteLine(ex.Message);
            }
        }
    }
}
