using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;

namespace DravoVanSoftware.Common.Visuals.Fitness
{
	/// <summary>
	/// Abstract action class that populates its list of actions in a context menu
	/// </summary>
	public abstract class ActionMenuAction : ActionBase
	{
		/// <summary>
		/// The direction of the popup menu relative to the action button
		/// </summary>
		public enum PopupAnchorDirections
		{
			Right,
			Bottom
		}

		/// <summary>
		/// Placeholder action that is called when the command list would be empty
		/// </summary>
		private class EmptyCommandListPlaceholderAction : ActionBase
		{
			public EmptyCommandListPlaceholderAction()
				: base()
			{
				// Disabled so the "no commands" entry is shown but cannot be clicked.
				Enabled = false;
			}

			public override string Title
			{
			    get { return DravoVanSoftware.Common.Properties.Resources.ActionMenuAction_NoCommands_Text; }
			}

			public override Image Image
			{
                get { return null; }
			}
		}

		/// <summary>
		/// Sub menu item list.  May contain Action or SubMenuItemList items.
		/// </summary>
		private class SubMenuItemList
		{
			public string MenuName = "";
			public ArrayList Items = new ArrayList(); //IAction or SubMenuItemList

			/// <summary>
			/// Sort the menu and any submenus
			/// </summary>
			public void Sort()
			{
				if (Items.Count == 0) return;
				Items.Sort(new NameComparer());
				foreach (object item in Items)
				{
					if (item is SubMenuItemList)
					{
						SubMenuItemList subMenu = (SubMenuItemList)item;
						if (subMenu.Items.Count > 0)
						{
							subMenu.Sort();
						}
					}
				}
			}

			/// <summary>
			/// Orders actions by Title and submenus by MenuName in one list, so submenus interleave
			/// alphabetically with plain entries.
			/// </summary>
			private class NameComparer : IComparer
			{
				public int Compare(Object x, Object y)
				{
					return ItemName(x).CompareTo(ItemName(y));
				}

				private string ItemName(object x)
				{
					if (x is IAction)
						return ((IAction)x).Title;
					else if (x is SubMenuItemList)
						return ((SubMenuItemList)x).MenuName;
					else
						return x.ToString();
				}
			}
		}

		private IApplication application;
		private IList<IAction> actions = new List<IAction>();
        private bool alwaysVisible = false;
        private Rectangle actionRect = Rectangle.Empty;
        private PopupAnchorDirections popupAnchorDirection = PopupAnchorDirections.Right;
        private int popupMenuMargin = 3;
        private bool isSorted = true;

        public ActionMenuAction(IApplication application)
        {
            this.application = application;
            // Menu actions always show the arrow; the base default is false.
            this.HasMenuArrow = true;
        }

        /// <summary>
        /// Gets/sets the alwaysVisible setting.
        /// </summary>
        /// <value>true if this action will always be displayed, even if it has no subactions.</value>
        public bool AlwaysVisible
        {
            get { return alwaysVisible; }
            // Visibility is recomputed at once, so turning this off hides the button when no
            // sub-action is visible.
            set { alwaysVisible = value; RefreshVisibility(); }
        }

        /// <summary>
        /// Run command
        /// </summary>
        /// <param name="rectButton">Button rectangle in screen coordinates (for menus)</param>
        public override void Run(Rectangle rectButton)
        {
            actionRect = rectButton;

            IList<IAction> actions = this.Actions;

            // A null list is treated as empty.
            if (actions == null) actions = new List<IAction>();

            //remove unused actions;
            IList<IAction> usedActions = new List<IAction>();
            foreach (IAction action in actions)
            {
                // Hidden actions are dropped. If none remain, a single disabled placeholder is
                // shown instead of an empty menu.
                if (!action.Visible) continue;
                usedActions.Add(action);
            }

            //add placeholder if empty
            if (usedActions.Count == 0) usedActions.Add(new EmptyCommandListPlaceholderAction());

            //build submenus
            SubMenuItemList root = new SubMenuItemList();
            foreach (IAction action in usedActions)
            {
                SubMenuItemList item = root;
                IList<string> menuPath = action.MenuPath;
                if ((menuPath != null) && (menuPath.Count > 0))
                {
                    // Copied because segments are consumed with RemoveAt, which leaves the
                    // action's own MenuPath list untouched.
                    menuPath = new List<string>(menuPath);
                    while (menuPath.Count > 0)
                    {
                        string path = menuPath[0].Trim();
                        menuPath.RemoveAt(0);
                        // Segments are trimmed and blank ones skipped. So { " Tools ", "" } files
                        // the action under "Tools", and a path of only blanks leaves it at the
                        // root.
                        if (path.Length == 0) continue;

                        // Search for an already created submenu with this name:
                        SubMenuItemList foundSubMenuItemList = null;
                        // Reuse a submenu of the same name at this level so actions sharing a path
                        // prefix share submenus. Names must match exactly, case included.
                        foreach (object o in item.Items)
                            if (o is SubMenuItemList && ((SubMenuItemList)o).MenuName == path)
                            {
                                foundSubMenuItemList = (SubMenuItemList)o;
                                break;
                            }
                        // If not found, create a new one:
                        if (foundSubMenuItemList == null)
                        {
                            foundSubMenuItemList = new SubMenuItemList();
                            foundSubMenuItemList.MenuName = path;
                            item.Items.Add(foundSubMenuItemList);
                        }
                        item = foundSubMenuItemList;
                    }
                }
                // The action goes into the deepest submenu reached.
                item.Items.Add(action);
            }
            // Must happen before AddMenuItems, which adds items in list order.
            if (IsSorted)
                root.Sort();

            //build context menu
            ContextMenuStrip menu = new ContextMenuStrip();
            menu.Renderer = new ThemedContextMenuStripRenderer(application.VisualTheme);

            // Used only to measure item text widths, and released before the menu is shown.
            Graphics graphics = menu.CreateGraphics();
            try
            {
                AddMenuItems(menu.Items, graphics, root.Items);
            }
            finally
            {
                graphics.Dispose();
            }

            // Image and check margins are hidden throughout the menu tree.
            SetImageMargins(menu, false, false);

            //display menu
            Point pos = Point.Empty;
            // Example: a button at (100, 50, 80, 20) with margin 3 opens at (183, 50) for Right
            // and at (100, 73) for Bottom.
            switch (popupAnchorDirection)
            {
                case PopupAnchorDirections.Right:
                    pos = new Point(rectButton.Right + popupMenuMargin, rectButton.Top);
                    break;
                case PopupAnchorDirections.Bottom:
                    pos = new Point(rectButton.Left, rectButton.Bottom + popupMenuMargin);
                    break;
            }

            menu.Show(pos.X, pos.Y);
        }

        /// <summary>
        /// Gets/sets the location of the popup menu relative to the menu action
        /// </summary>
        /// <value>The direction of the popup.</value>
        public PopupAnchorDirections PopupAnchorDirection
        {
            set { popupAnchorDirection = value; }
            get { return popupAnchorDirection; }
        }

        /// <summary>
        /// Gets/sets the margin between the popup menu and the menu action
        /// </summary>
        public int PopupMenuMargin
        {
            set { popupMenuMargin = value; }
            get { return popupMenuMargin; }
        }

		/// <summary>
		/// Gets or sets the list of Commands
		/// </summary>
		public IList<IAction> Actions
		{
            get { return actions; }
            // Old actions are unhooked first so their Visible changes no longer toggle this menu.
            set {
                // Unhook old event handlers
                foreach (IAction action in actions)
                    action.PropertyChanged -= this.OnActionPropertyChanged;

                // Store new list
			    actions = value;

                // Hook new event handlers
                foreach (IAction action in actions)
                    action.PropertyChanged += OnActionPropertyChanged;

                RefreshVisibility();
                }
		}

        /// <summary>
        /// Gets/sets whether the menuitems should be sorted according to their names.
        /// Defaults to true.
        /// </summary>
        public bool IsSorted
        {
            get { return isSorted; }
            set { isSorted = value; }
        }

        protected virtual void OnActionPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only Visible matters here. Titles, images and Enabled are read fresh on each Run.
            if (e.PropertyName == PropertyName.Visible)
                RefreshVisibility();
        }

        private void RefreshVisibility()
        {
            // Visible when AlwaysVisible is set or at least one action is visible, which is the
            // same filter Run uses.
            bool anyActionsVisible = alwaysVisible;
            for (int i = 0; i < Actions.Count; i++)
            {
                if (Actions[i].Visible)
                {
                    anyActionsVisible = true;
                    break;
                }
            }

            Visible = anyActionsVisible;
        }

        /// <summary>
        /// Adds the given list of items to the given item collection
        /// </summary>
        private void AddMenuItems(IList menuItemCollection, Graphics graphics, IList itemList)
		{
		    foreach (object item in itemList)
		    {
                if (item is IAction)
                {
                    IAction action = (IAction)item;
                    ToolStripLabel menuItem = new ToolStripLabel(action.Title,action.Image,true);
                    // The rectangle handed to the sub-action is offset from this button by the
                    // item's bounds. For example, button right 180, top 50 and item bounds (2, 30,
                    // 120, 22) give (182, 80, 120, 22).
                    menuItem.Click += delegate(object sender,EventArgs e) {
                        try
                        {
                            action.Run(
                                new Rectangle(actionRect.Right + menuItem.Bounds.X,
                                              actionRect.Top + menuItem.Bounds.Y,
                                              menuItem.Bounds.Width,
                                              menuItem.Bounds.Height));
                        }
                        catch (Exception exception)
                        {
                            // A failing action is reported in a message box titled with its name
                            // instead of escaping the click handler.
                            MessageDialog.Show(exception.Message, action.Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    };
                    menuItem.Padding = new Padding(10,0,5,0);							
                    menuItem.Margin = new Padding(0,3,0,3);							
                    menuItem.Enabled = action.Enabled;
					if (action is ActionBase)
						menuItem.ForeColor = ((ActionBase)action).Greyed ? Color.FromArgb(100, Color.Black) : Color.Black;
                    // Width is the measured text plus 3 pixels.
                    menuItem.Width = (int)graphics.MeasureString(menuItem.Text, menuItem.Font).Width + 3;
                    menuItemCollection.Add(menuItem);
                }
                else if (item is SubMenuItemList)
                {
                    SubMenuItemList subMenuList = (SubMenuItemList)item;
                    List<ToolStripItem> subMenuItemCollection = new List<ToolStripItem>();
                    AddMenuItems(subMenuItemCollection, graphics, subMenuList.Items);
                    ToolStripMenuItem newItem = new ToolStripMenuItem(subMenuList.MenuName,null,subMenuItemCollection.ToArray()); // Do not show images in submenus
                    menuItemCollection.Add(newItem);
                }
		    }
		}


        /// <summary>
        /// Sets the visibility of image margins for ToolStripMenus
        /// </summary>
        private void SetImageMargins(ToolStripDropDownMenu target, bool imageMargin, bool checkMargin)
        {
            target.ShowImageMargin = imageMargin;
            target.ShowCheckMargin = checkMargin;
            foreach (ToolStripItem item in target.Items)
            {
                ToolStripMenuItem menu = item as ToolStripMenuItem;
                if (menu != null)
                {
                    // Only submenu items carry drop-downs. Plain entries are labels and are
                    // skipped.
                    if (menu.HasDropDownItems)
                    {
                        SetImageMargins((ToolStripDropDownMenu)menu.DropDown, imageMargin, checkMargin);
                    }
                }
            }
        }
	}
}
