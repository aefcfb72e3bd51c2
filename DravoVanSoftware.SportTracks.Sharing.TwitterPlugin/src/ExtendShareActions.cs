using System.Collections.Generic;
using DravoVanSoftware.Common.Visuals;
using DravoVanSoftware.Common.Visuals.Fitness;

namespace DravoVanSoftware.SportTracks.Sharing.TwitterPlugin
{
    /// <summary>
    /// Hands the host the Twitter share action for a view's selection, on the Export menu: sharing
    /// sends the activities out of the logbook. One action is kept per selection provider, since
    /// each action listens to its provider and to the sharing flag for as long as it lives.
    /// </summary>
    public class ExtendShareActions : IExtendViewActions
    {
        private IDictionary<ISelectionProvider, ShareActivityToTwitterAction> actions = new Dictionary<ISelectionProvider, ShareActivityToTwitterAction>();

        #region IExtendViewActions Members

        public IList<IAction> GetActions(ExtendViewActions.Location location, ISelectionProvider selectionProvider)
        {
            if (location != ExtendViewActions.Location.ExportMenu || selectionProvider == null)
                return new IAction[0];
            ShareActivityToTwitterAction action;
            if (!actions.TryGetValue(selectionProvider, out action))
            {
                action = new ShareActivityToTwitterAction(selectionProvider);
                actions.Add(selectionProvider, action);
            }
            return new IAction[] { action };
        }

        #endregion
    }
}
