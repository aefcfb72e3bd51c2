using System.Collections.Generic;
using DravoVanSoftware.Common.Visuals;
using DravoVanSoftware.Common.Visuals.Fitness;

namespace DravoVanSoftware.SportTracks.Sharing.FacebookPlugin
{
    /// <summary>
    /// Hands the host the share action for a view's selection, on the Export menu.
    /// </summary>
    class ExtendActions : IExtendViewActions
    {
        private ISelectionProvider lastSelectionProvider;
        private ShareActivityToFacebookAction lastAction;

        #region IExtendViewActions Members

        /// <summary>
        /// The same selection gets the same action back: every action made stays subscribed to
        /// the static SharingEnabledChanged event, so one is kept per selection instead of one per
        /// call.
        /// </summary>
        public IList<IAction> GetActions(ExtendViewActions.Location location, ISelectionProvider selectionProvider)
        {
            if (location != ExtendViewActions.Location.ExportMenu)
            {
                return new IAction[0];
            }
            if (lastAction == null || lastSelectionProvider != selectionProvider)
            {
                lastSelectionProvider = selectionProvider;
                lastAction = new ShareActivityToFacebookAction(selectionProvider);
            }
            return new IAction[] { lastAction };
        }

        #endregion
    }
}
