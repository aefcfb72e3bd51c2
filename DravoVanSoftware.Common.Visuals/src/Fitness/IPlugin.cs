using System;
using System.Xml;

namespace DravoVanSoftware.Common.Visuals.Fitness
{
    /// <summary>
    /// The entry class of a plug-in. The host creates it, sets Application, and reads and writes the
    /// plug-in's options with it.
    /// </summary>
    public interface IPlugin
    {
        /// <summary>
        /// Unique id of the plug-in.
        /// </summary>
        Guid Id { get; }
        /// <summary>
        /// The host application, set by the host after creating the plug-in.
        /// </summary>
        IApplication Application { get; set; }
        /// <summary>
        /// Display name of the plug-in.
        /// </summary>
        string Name { get; }
        /// <summary>
        /// Version of the plug-in.
        /// </summary>
        string Version { get; }
        /// <summary>
        /// Reads the plug-in's options from the host's preferences document.
        /// </summary>
        void ReadOptions(XmlDocument xmlDoc, XmlNamespaceManager nsmgr, XmlElement pluginNode);
        /// <summary>
        /// Writes the plug-in's options into the host's preferences document.
        /// </summary>
        void WriteOptions(XmlDocument xmlDoc, XmlElement pluginNode);
    }
}
