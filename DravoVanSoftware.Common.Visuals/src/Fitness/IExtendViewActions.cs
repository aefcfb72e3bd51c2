using System.Collections.Generic;

namespace DravoVanSoftware.Common.Visuals.Fitness
{
    /// <summary>
    /// A plug-in's actions on what the user has selected in a view of the host.
    /// </summary>
    public interface IExtendViewActions
    {
        /// <summary>
        /// The actions to show at a location, working on the given selection.
        /// </summary>
        IList<IAction> GetActions(ExtendViewActions.Location location, ISelectionProvider selectionProvider);
    }
}
