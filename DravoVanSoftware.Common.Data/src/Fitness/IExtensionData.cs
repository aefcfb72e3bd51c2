using System;

namespace DravoVanSoftware.Common.Data.Fitness
{
    /// <summary>
    /// An item of the logbook that keeps text for each plug-in, by the plug-in's id.
    /// </summary>
    public interface IExtensionData
    {
        /// <summary>
        /// The text the plug-in stored, or null.
        /// </summary>
        string GetExtensionText(Guid pluginId);

        void SetExtensionText(Guid pluginId, string text);
    }
}
