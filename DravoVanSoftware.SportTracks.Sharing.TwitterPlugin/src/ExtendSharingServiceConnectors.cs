/*
 * Gives the host one sharing connector, building a new array and TwitterConnector each time the
 * property is read.
 */
using System.Collections.Generic;
using DravoVanSoftware.Common.Visuals.Fitness;

namespace DravoVanSoftware.SportTracks.Sharing.TwitterPlugin
{
    public class ExtendSharingServiceConnectors : IExtendSharingServiceConnectors
    {
        #region IExtendSharingServiceConnectors Members

        public IList<ISharingServiceConnector> SharingServiceConnectors
        {
            get { return new ISharingServiceConnector[] { new TwitterConnector() }; }
        }

        #endregion
    }
}
