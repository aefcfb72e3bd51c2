using System;
using System.Collections;

namespace DravoVanSoftware.Common.Visuals
{
    /// <summary>
    /// Something that shows items and lets the user select some of them, such as a TreeList.
    /// </summary>
    public interface ISelectionProvider
    {
        /// <summary>
        /// The selected items, in selection order.
        /// </summary>
        IList SelectedItems { get; set; }
        /// <summary>
        /// Raised after SelectedItems changed.
        /// </summary>
        event EventHandler SelectedItemsChanged;
    }
}
