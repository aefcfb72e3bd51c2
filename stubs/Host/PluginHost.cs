// Stand-in for the application that loads the plug-ins: finds the plug-ins and keeps their options.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using DravoVanSoftware.Common.Visuals.Fitness;

namespace DravoVanSoftware.SportTracks.Host
{
    /// <summary>
    /// Loads every plug-in assembly in the host's folder, creates each IPlugin and collects every
    /// IExtend* class. The plug-ins' entry classes are internal, so all types are searched.
    /// </summary>
    public class PluginHost
    {
        private const string ExtensionNamespace = "DravoVanSoftware.Common.Visuals.Fitness";
        private IList<IPlugin> plugins = new List<IPlugin>();
        private IList<object> extensions = new List<object>();

        public IList<IPlugin> Plugins
        {
            get { return plugins; }
        }

        /// <summary>
        /// Loads the plug-ins of every assembly in the folder, handing each the application.
        /// </summary>
        public void LoadFolder(string folder, IApplication application)
        {
            foreach (string file in Directory.GetFiles(folder, "*.dll"))
            {
                Assembly assembly;
                try
                {
                    assembly = Assembly.LoadFrom(file);
                }
                catch (BadImageFormatException)
                {
                    continue;
                }
                LoadAssembly(assembly, application);
            }
        }

        public void LoadAssembly(Assembly assembly, IApplication application)
        {
            Type[] types;
            try
            {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                Console.Error.WriteLine("Skipping " + assembly.GetName().Name + ": " + e.LoaderExceptions[0].Message);
                return;
            }
            foreach (Type type in types)
            {
                if (type.IsAbstract || type.IsInterface || type.ContainsGenericParameters)
                    continue;
                bool isPlugin = typeof(IPlugin).IsAssignableFrom(type);
                bool isExtension = Array.Exists(type.GetInterfaces(), delegate(Type i) { return i.Namespace == ExtensionNamespace && i.Name.StartsWith("IExtend"); });
                if (!isPlugin && !isExtension)
                    continue;
                object instance = Activator.CreateInstance(type, true);
                if (isPlugin)
                {
                    IPlugin plugin = (IPlugin)instance;
                    plugin.Application = application;
                    plugins.Add(plugin);
                }
                if (isExtension)
                {
                    extensions.Add(instance);
                }
            }
        }

        /// <summary>
        /// Every collected extension of the given kind.
        /// </summary>
        public IList<T> Extensions<T>()
        {
            List<T> found = new List<T>();
            foreach (object extension in extensions)
            {
                if (extension is T)
                    found.Add((T)extension);
            }
            return found;
        }

        #region Options
        /// <summary>
        /// Hands each plug-in its element of the preferences file, if the file has one.
        /// </summary>
        public void ReadOptions(string fileName)
        {
            if (!File.Exists(fileName))
                return;
            XmlDocument doc = new XmlDocument();
            doc.Load(fileName);
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(doc.NameTable);
            foreach (IPlugin plugin in plugins)
            {
                XmlElement node = (XmlElement)doc.DocumentElement.SelectSingleNode("plugin[@id='" + plugin.Id + "']");
                if (node != null)
                {
                    plugin.ReadOptions(doc, nsmgr, node);
                }
            }
        }

        /// <summary>
        /// Writes each plug-in's options to its own element of the preferences file.
        /// </summary>
        public void WriteOptions(string fileName)
        {
            XmlDocument doc = new XmlDocument();
            doc.AppendChild(doc.CreateElement("preferences"));
            foreach (IPlugin plugin in plugins)
            {
                XmlElement node = doc.CreateElement("plugin");
                node.SetAttribute("id", plugin.Id.ToString());
                doc.DocumentElement.AppendChild(node);
                plugin.WriteOptions(doc, node);
            }
            doc.Save(fileName);
        }

        /// <summary>
        /// The preferences file beside a logbook file, or in the host's folder for a new logbook.
        /// </summary>
        public static string PreferencesFileFor(string logbookFileName)
        {
            if (logbookFileName == null)
                return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Preferences.xml");
            return Path.ChangeExtension(logbookFileName, ".preferences.xml");
        }
        #endregion
    }
}
