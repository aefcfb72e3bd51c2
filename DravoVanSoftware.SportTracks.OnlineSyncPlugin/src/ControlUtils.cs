/*
 * Builds and shows themed tree-list popups for choosing one item from a typed list, reporting the
 * choice through a typed callback; OpenListPopup and OpenTreeListPopup both build the popup
 * through ConfigureTreeListPopup and then show it at the control's screen rectangle.
 */
using System.Collections.Generic;
using DravoVanSoftware.Common.Visuals;
using System.Windows.Forms;
using DravoVanSoftware.SportTracks.OnlineSyncPlugin.Properties;

namespace DravoVanSoftware.SportTracks.OnlineSyncPlugin
{
    public class ControlUtils
    {
        public delegate void ItemSelectHandler<T>(T selected);
        
        /// <summary>
        /// Pops up a list of items from the given control.
        /// </summary>
        public static void OpenListPopup<T>(ITheme theme, IList<T> items, Control control, T selected, ItemSelectHandler<T> selectHandler)
        {
            ControlUtils.OpenTreeListPopup(theme, items, control, selected, selectHandler);
        }

        public static void OpenTreeListPopup<T>(ITheme theme, IList<T> items, Control control, T selected, ItemSelectHandler<T> selectHandler)
        {
            TreeListPopup popup = ControlUtils.ConfigureTreeListPopup(theme, items, control, selected, selectHandler);
            // Bounds are in the parent's coordinates, so the control must have a parent for this
            // conversion to screen coordinates.
            popup.Popup(control.Parent.RectangleToScreen(control.Bounds));
        }

        public static TreeListPopup ConfigureTreeListPopup<T>(ITheme theme, IList<T> items, Control control, T selected, ItemSelectHandler<T> selectHandler)
        {
            TreeListPopup popup = new TreeListPopup();
            popup.RightToLeft = control.RightToLeft;
            popup.ThemeChanged(theme);
            popup.Tree.Columns.Add(new TreeList.Column());
            popup.Tree.RowData = items;
            // A null selection leaves the tree with no preselected row.
            if (selected != null)
            {
                popup.Tree.Selected = new object[] { selected };
            }
            popup.ItemSelected += new TreeListPopup.ItemSelectedEventHandler(delegate(object sender, TreeListPopup.ItemSelectedEventArgs e)
                {
                    // Only items of type T reach the handler; any other row object is ignored.
                    if (e.Item is T)
                    {
                        selectHandler((T)e.Item);
                    }
                });
            return popup;
        }
    }
}
