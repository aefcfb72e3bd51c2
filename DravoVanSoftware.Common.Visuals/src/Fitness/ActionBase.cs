/*
 * Holds the shared state of an action: abstract Title and Image, a MenuPath that is null by
 * default, and the Enabled, Visible, Greyed and HasMenuArrow flags. Each flag setter raises
 * PropertyChanged only when the value really changes. Refresh and Run do nothing here, so
 * subclasses override what they need.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

namespace DravoVanSoftware.Common.Visuals.Fitness
{
	/// <summary>
	/// Abstract action base class
	/// </summary>
    public abstract class ActionBase : IAction, INotifyPropertyChanged
    {
        /// <summary>
        /// Names passed to PropertyChanged, so listeners can compare against constants. Title and
        /// Image have entries, but this class raises events only for the four flags.
        /// </summary>
        public class PropertyName
        {
            public const string Title = "Title";
            public const string Image = "Image";
            public const string HasMenuArrow = "HasMenuArrow";
            public const string Enabled = "Enabled";
            public const string Visible = "Visible";
            public const string Greyed = "Greyed";
        }

        /// <summary>
        /// Actions start enabled and visible; Greyed and HasMenuArrow start false.
        /// </summary>
        private bool bEnabled = true;
        private bool bVisible = true;

        public abstract string Title
        {
            get;
        }

        public abstract Image Image
        {
            get;
        }

        /// <summary>
        /// Null puts the action at the top level of a menu rather than inside a submenu.
        /// </summary>
        public virtual IList<string> MenuPath
        {
            get { return null; }
        }

        public virtual bool Enabled
        {
            get { return bEnabled; }
			// The equality check stops repeated assignment of the same value from raising events.
			set { if (bEnabled != value) { bEnabled = value; OnPropertyChanged(PropertyName.Enabled); } }
        }

        public virtual bool Visible
        {
            get { return bVisible; }
			set { if (bVisible != value) { bVisible = value; OnPropertyChanged(PropertyName.Visible); } }
        }

        private bool bGreyed = false;
        public virtual bool Greyed
        {
            get { return bGreyed; }
            set { if (bGreyed != value) { bGreyed = value; OnPropertyChanged(PropertyName.Greyed); } }
        }   

        private bool bHasMenuArrow = false;
        public virtual bool HasMenuArrow
        {
            get { return bHasMenuArrow; }
            set { if (bHasMenuArrow != value) { bHasMenuArrow = value; OnPropertyChanged(PropertyName.HasMenuArrow); } }
        }

        /// <summary>
        /// refresh command before run
        /// </summary>
        public virtual void Refresh()
        {
        }

        /// <summary>
        /// Run command
        /// </summary>
        /// <param name="rect">Button rectangle in screen coordinates (for menus)</param>
		public virtual void Run(Rectangle rect)
        {
            //do nothing
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate first means a handler removed between the null check and the
            // call cannot cause a null reference.
            PropertyChangedEventHandler onPropertyChangedCopy = PropertyChanged;
            if (onPropertyChangedCopy != null)
            {
                onPropertyChangedCopy(this, new PropertyChangedEventArgs(propertyName));
            }
        }
	}
}
