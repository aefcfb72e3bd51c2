using System.Collections.Generic;

using DravoVanSoftware.Common.Visuals;
using DravoVanSoftware.Common.Visuals.Fitness;

namespace DravoVanSoftware.SportTracks.Device.GarminAPI
{
   /// <summary>
   /// Hands the host the route export for a view's selection, on the Export menu.
   /// </summary>
   class ExtendActions : IExtendViewActions
   {
      private ISelectionProvider lastSelectionProvider;
      private ExportRouteToDevice lastAction;

      #region IExtendViewActions Members

      /// <summary>
      /// The same selection gets the same action back, since each action stays subscribed to its
      /// selection's changes.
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
            lastAction = new ExportRouteToDevice(selectionProvider);
         }
         return new IAction[] { lastAction };
      }

      #endregion
   }
}
