using System.Collections.Generic;
using DravoVanSoftware.Common.Visuals.Fitness;

namespace DravoVanSoftware.SportTracks.Sharing.FacebookPlugin
{
    /// <summary>
    /// Hands the host the Facebook sharing service.
    /// </summary>
    public class ExtendSharingServiceConnectors : IExtendSharingServiceConnectors
    {
        #region IExtendSharingServiceConnectors Members

        public IList<ISharingServiceConnector> SharingServiceConnectors
        {
            // A new connector on every read: it holds no state and reloads the settings from the
            // logbook each time.
            get { return new ISharingServiceConnector[] { new FacebookConnector() }; }
        }

        #endregion
    }
}
