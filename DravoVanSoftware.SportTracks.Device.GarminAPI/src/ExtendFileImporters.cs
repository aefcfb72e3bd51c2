/*
 * Offers the HST, TCX and FIT file importers to the host's import extension point; the before and
 * after import hooks do nothing.
 */
using System.Collections;
using System.Collections.Generic;

using DravoVanSoftware.Common.Visuals.Fitness;

namespace DravoVanSoftware.SportTracks.Device.GarminAPI
{
   class ExtendFileImporters : IExtendDataImporters
   {

      #region IExtendDataImporters Members

      public IList<IFileImporter> FileImporters
      {
         // Each read builds a new three-element array.
         get { return new IFileImporter[]
         {
            new FileImporter_HST(),
            new FileImporter_TCX(),
            new FileImporter_FIT()
         };
         }
      }
      public void BeforeImport(IList items)
      {
      }

      public void AfterImport(IList added, IList updated)
      {
      }

      #endregion
   }
}
