using System;
using DravoVanSoftware.Common.Data.Fitness;

namespace DravoVanSoftware.Common.Visuals.Fitness
{
    /// <summary>
    /// A service that activities can be shared to, such as a social network.
    /// </summary>
    public interface ISharingServiceConnector
    {
        Guid Id { get; }
        string Name { get; }

        /// <summary>
        /// The account the logbook is signed in with; empty strings when none.
        /// </summary>
        void GetUserInfo(ILogbook logbook, out string username, out string profilename, out string profileurl);

        /// <summary>
        /// Turns sharing to the service on or off.
        /// </summary>
        void SetEnabled(ILogbook logbook, bool enabled);

        /// <summary>
        /// Shows the service's settings for the logbook.
        /// </summary>
        void OpenSettingsDialog(ILogbook logbook);
    }
}
