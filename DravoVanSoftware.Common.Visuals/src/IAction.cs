using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

namespace DravoVanSoftware.Common.Visuals
{
    /// <summary>
    /// A command shown as a button or menu item. Changes of its properties are announced through
    /// PropertyChanged with the names in Fitness.ActionBase.PropertyName.
    /// </summary>
    public interface IAction : INotifyPropertyChanged
    {
        /// <summary>
        /// Text of the button or menu item.
        /// </summary>
        string Title { get; }
        /// <summary>
        /// Image of the button or menu item, or null.
        /// </summary>
        Image Image { get; }
        /// <summary>
        /// Sub menu titles the action is placed under, or null for the top level.
        /// </summary>
        IList<string> MenuPath { get; }
        /// <summary>
        /// False shows the action greyed out.
        /// </summary>
        bool Enabled { get; }
        /// <summary>
        /// False leaves the action out of menus.
        /// </summary>
        bool Visible { get; }
        /// <summary>
        /// True when running the action opens a menu.
        /// </summary>
        bool HasMenuArrow { get; }
        /// <summary>
        /// Brings Title, Enabled and the other properties up to date before the action is shown or run.
        /// </summary>
        void Refresh();
        /// <summary>
        /// Runs the action.
        /// </summary>
        /// <param name="rectButton">Button rectangle in screen coordinates (for menus)</param>
        void Run(Rectangle rectButton);
    }
}
