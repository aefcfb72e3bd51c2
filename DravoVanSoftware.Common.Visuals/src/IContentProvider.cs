using System.Collections;

namespace DravoVanSoftware.Common.Visuals
{
    /// <summary>
    /// Supplies the rows of a TreeList: the top level elements of its input (TreeList.RowData) and
    /// the children of each element.
    /// </summary>
    public interface IContentProvider
    {
        /// <summary>
        /// Called when the list gets a new input.
        /// </summary>
        void InputChanged(object oldInput, object newInput);
        /// <summary>
        /// The top level elements of an input.
        /// </summary>
        IList GetElements(object input);
        /// <summary>
        /// The children of an element, or null for none.
        /// </summary>
        IList GetChildren(object parent);
        /// <summary>
        /// The parent of an element, or null for a top level element.
        /// </summary>
        object GetParent(object element);
        /// <summary>
        /// True when the element has children, so that it shows a plus sign before they are read.
        /// </summary>
        bool HasChildren(object element);
    }
}
