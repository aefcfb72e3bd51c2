/*
 * Lets a user pick and order list columns using two tree lists: one of available column
 * definitions, grouped by GroupName, and one of chosen columns in display order. The choice is
 * kept only as an ordered list of Ids in selectedItemIds. Every add, remove or move edits that
 * list and then calls RefreshLists, which rebuilds both tree lists from allItems, itemsById and
 * selectedItemIds and then updates which buttons are enabled. The available list is a tree:
 * ContentProvider supplies group children and parents, and RowDataRenderer draws group rows as
 * italic headers. Selecting rows in one list clears the selection in the other, and each user
 * change is reported through SelectedColumnsChanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DravoVanSoftware.Common.Visuals.Util;

namespace DravoVanSoftware.Common.Visuals
{
    public class ListColumnsArranger : UserControl
    {
        /// <summary>
        /// Raised after each add, remove or move made through the buttons or double-clicks, with
        /// null event arguments. It is not raised when AvailableColumns or SelectedColumns are
        /// assigned.
        /// </summary>
        public event EventHandler SelectedColumnsChanged;

        /// <summary>
        /// Designer-created controls; availableTreeList sits in the first layout column and
        /// selectedTreeList in the third.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
        private TreeList selectedTreeList;
        private System.Windows.Forms.Label selectedLabel;
        private System.Windows.Forms.Label availableLabel;
        private TreeList availableTreeList;
        private System.Windows.Forms.Panel panelColumnsInList;
        private Button downButton;
        private Button upButton;
        private Button removeButton;
        private Button addButton;
        private System.Windows.Forms.Panel panelLeft;
        private System.Windows.Forms.Panel panelRight;

        /// <summary>
        /// Every definition the caller supplied, in the caller's order and including any with
        /// repeated Ids; RefreshLists walks this to build the available tree.
        /// </summary>
        ICollection<IListColumnDefinition> allItems =
            new List<IListColumnDefinition>();
        /// <summary>
        /// Lookup from Id to definition, rebuilt by the AvailableColumns setter; when several
        /// definitions share an Id, the first one in allItems wins.
        /// </summary>
        IDictionary<string, IListColumnDefinition> itemsById =
            new Dictionary<string, IListColumnDefinition>();
        /// <summary>
        /// Ordered Ids of the chosen columns, and the order shown in selectedTreeList. Ids with no
        /// matching definition stay here but are not shown.
        /// </summary>
        IList<string> selectedItemIds = new List<string>();

        /// <summary>
        /// A named bucket of column definitions used as a parent row in the available tree.
        /// RefreshLists also uses one with a null name for ungrouped items, which is never added as
        /// a row.
        /// </summary>
        private class ItemGroup
        {
            string name;
            List<IListColumnDefinition> items = new List<IListColumnDefinition>();

            /// <summary>
            /// Orders items by display text, then by Id, so items with equal text still get a fixed
            /// order.
            /// </summary>
            private class NameSorter : IComparer<IListColumnDefinition>
            {
                public int Compare(IListColumnDefinition x, IListColumnDefinition y)
                {
                    int ret =
                        x.Text(x.Id).CompareTo(y.Text(y.Id));
                    if(ret == 0)
                    {
                        ret = x.Id.CompareTo(y.Id);
                    }
                    return ret;
                }
            }

            public ItemGroup(string name)
            {
                this.name = name;
            }

            public string Name
            {
                get
                {
                    return name;
                }
            }

            public IList<IListColumnDefinition> Items
            {
                get
                {
                    return items;
                }
            }

            /// <summary>
            /// AvailableRowsComparer sorts top-level rows by ToString, so a group's name is its
            /// sort key; a null name yields an empty string so the comparer never calls ToLower on
            /// null.
            /// </summary>
            public override string ToString()
            {
                if(name != null)
                {
                    return name;
                }
                else
                {
                    return "";
                }
            }

            /// <summary>
            /// Re-sorts after every insertion, so Items is always in NameSorter order and
            /// GetChildren hands out children already sorted.
            /// </summary>
            public void AddItem(IListColumnDefinition item)
            {
                items.Add(item);
                items.Sort(
                    new NameSorter());
            }
        }

        /// <summary>
        /// Shared with availableTreeList as its content provider; RefreshLists replaces its groups
        /// on every refresh.
        /// </summary>
        ContentProvider contentProvider =
            new ContentProvider();

        /// <summary>
        /// Sorts the top-level rows of the available list, which mix ungrouped definitions and
        /// group rows, by lower-cased ToString; for example a group named "Dates" sorts after a
        /// definition whose ToString is "amount".
        /// </summary>
        private class AvailableRowsComparer : IComparer
        {
            public int Compare(object x, object y)
            {
                return x.ToString().ToLower().CompareTo(y.ToString().ToLower());
            }
        }

        /// <summary>
        /// Placeholder put into a group that has no unchosen items left. Its empty Id keeps it out
        /// of LeftSelected and RightSelected and stops the renderer from painting it as selected.
        /// </summary>
        private class EmptyInfoItem : IListColumnDefinition
        {
            public override string ToString()
            {
                return "";
            }

            public string Id
            {
                get { return ""; }
            }

            public string Text(string columnId)
            {
                return "";
            }

            public string GroupName
            {
                get { return ""; }
            }

            public int Width
            {
                get { return 0; }
            }

            public StringAlignment Align
            {
                get { return StringAlignment.Near; }
            }
        }

        /// <summary>
        /// Wires both tree lists before the first RefreshLists call: selectedTreeList is a flat
        /// list labelled by TreeLabelProvider, while availableTreeList gets the ContentProvider for
        /// its group tree and RowDataRenderer for group rows.
        /// </summary>
        public ListColumnsArranger()
        {
            InitializeComponent();

            downButton.CenterImage = CommonResources.Images.MoveDown16;
            upButton.CenterImage = CommonResources.Images.MoveUp16;
            removeButton.LeftImage = CommonResources.Images.Delete16;
            addButton.LeftImage = CommonResources.Images.DocumentAdd16;
            selectedLabel.Text =
                DravoVanSoftware.Common.Properties.Resources.ListColumnsArranger_selectedLabel_Text;
            availableLabel.Text =
                DravoVanSoftware.Common.Properties.Resources.ListColumnsArranger_availableLabel_Text;
            addButton.Text =
                DravoVanSoftware.Common.Properties.Resources.ListColumnsArranger_addButton_Text;
            removeButton.Text = CommonResources.Text.ActionRemove;

            selectedTreeList.Columns.Add(new TreeList.Column());
            selectedTreeList.LabelProvider = new TreeLabelProvider();
            availableTreeList.Columns.Add(new TreeList.Column());
            availableTreeList.RowDataRenderer = new RowDataRenderer(availableTreeList);
            availableTreeList.ContentProvider = contentProvider;

            selectedTreeList.SelectedItemsChanged +=
                new EventHandler(
                    OnSelectedTreeListSelectedItemsChanged);
            selectedTreeList.DoubleClick +=
                new EventHandler(
                    OnSelectedTreeListDoubleClick);
            availableTreeList.SelectedItemsChanged +=
                new EventHandler(
                    OnAvailableTreeListSelectedItemsChanged);
            availableTreeList.DoubleClick +=
                new EventHandler(
                    OnAvailableTreeListDoubleClick);
            addButton.Click +=
                new EventHandler(
                    OnAddButtonClick);
            removeButton.Click +=
                new EventHandler(
                    OnRemoveButtonClick);
            upButton.Click +=
                new EventHandler(
                    OnUpButtonClick);
            downButton.Click +=
                new EventHandler(
                    OnDownButtonClick);

            // Builds both lists from the still-empty data, which also sets the initial button
            // states.
            RefreshLists();
        }

        [System.ComponentModel.DesignerSerializationVisibility(
             System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(
            false)]
        public ICollection<IListColumnDefinition>
            AvailableColumns
        {
            get
            {
                return allItems;
            }
            set
            {
                // The collection is kept by reference, not copied; a null value makes the foreach
                // below throw.
                allItems = value;
                itemsById.Clear();
                foreach (IListColumnDefinition column in allItems)
                {
                    // For a repeated Id, the first definition is kept here and later ones exist
                    // only in allItems.
                    if (!itemsById.ContainsKey(column.Id))
                    {
                        itemsById.Add(column.Id, column);
                    }
                }
                // selectedItemIds is left as is, so the current choice carries over to the new
                // definitions by Id.
                RefreshLists();
            }
        }

        [System.ComponentModel.DesignerSerializationVisibility(
             System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(
            false)]
        public IList<string>
            SelectedColumns
        {
            get
            {
                return selectedItemIds;
            }
            set
            {
                // Stored by reference: the buttons add to, remove from and reorder this same list,
                // so the caller's list is edited in place and the getter returns the live list.
                selectedItemIds = value;
                RefreshLists();
            }
        }

        [System.ComponentModel.Browsable(
            false)]
        [System.ComponentModel.DesignerSerializationVisibility(
             System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public string SelectedItemListLabel
        {
            set
            {
                selectedLabel.Text =
                    value;
            }
        }

        [System.ComponentModel.DesignerSerializationVisibility(
             System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(
            false)]
        public string AddButtonLabel
        {
            set
            {
                addButton.Text = value;
            }
        }

        /// <summary>
        /// When false, Remove refuses any removal that would leave selectedItemIds empty.
        /// </summary>
        private bool bAllowZeroSelected = false;
        public bool AllowZeroSelected
        {
            get
            {
                return bAllowZeroSelected;
            }
            set
            {
                bAllowZeroSelected = value;
            }
        }

        /// <summary>
        /// Pushes theme colors to the labels, buttons and both tree lists, and hands the theme to
        /// the renderer so group rows use the theme's border color. The cast needs the renderer set
        /// in the constructor to still be in place.
        /// </summary>
        public void
            ThemeChanged(ITheme theme)
        {
            this.BackColor = theme.Control;
            availableLabel.ForeColor = theme.ControlText;
            availableTreeList.ThemeChanged(theme);
            selectedLabel.ForeColor = theme.ControlText;
            selectedTreeList.ThemeChanged(theme);
            addButton.ForeColor = theme.ControlText;
            removeButton.ForeColor = theme.ControlText;
            ((RowDataRenderer)availableTreeList.RowDataRenderer).ThemeChanged(theme);
        }

        /// <summary>
        /// Selecting in selectedTreeList clears availableTreeList, so the buttons are judged
        /// against one list; an empty selection leaves the other list alone.
        /// </summary>
        protected virtual void OnSelectedTreeListSelectedItemsChanged(
            object sender,
            EventArgs e)
        {
            if(selectedTreeList.Selected != null &&
                selectedTreeList.Selected.Count > 0)
            {
                availableTreeList.Selected = null;
            }
            RefreshButtons();
        }

        /// <summary>
        /// Removing through the Remove button's handler applies the same minimum-count rule as a
        /// click.
        /// </summary>
        protected virtual void OnSelectedTreeListDoubleClick(
            object sender,
            EventArgs e)
        {
            if (selectedTreeList.Selected != null &&
                selectedTreeList.Selected.Count > 0)
            {
                removeButton.PerformClick();
            }
        }

        /// <summary>
        /// Mirror of the selectedTreeList handler: a selection here clears the chosen list's
        /// selection.
        /// </summary>
        protected virtual void OnAvailableTreeListSelectedItemsChanged(
            object sender,
            EventArgs e)
        {
            if(availableTreeList.Selected != null &&
                availableTreeList.Selected.Count > 0)
            {
                selectedTreeList.Selected = null;
            }
            RefreshButtons();
        }

        /// <summary>
        /// Adding through the Add button's handler, so group rows and placeholders are filtered the
        /// same way.
        /// </summary>
        protected virtual void OnAvailableTreeListDoubleClick(
            object sender,
            EventArgs e)
        {
            if (availableTreeList.Selected != null &&
                availableTreeList.Selected.Count > 0)
            {
                addButton.PerformClick();
            }
        }

        /// <summary>
        /// Appends the picked available items to the end of selectedItemIds, skipping Ids already
        /// present, then rebuilds both lists and selects the added items in selectedTreeList. If
        /// only group rows or placeholders are picked, RightSelected is empty and nothing happens.
        /// </summary>
        protected virtual void OnAddButtonClick(
            object sender,
            EventArgs e)
        {
            IList<IListColumnDefinition> selectedItemsRight =
                RightSelected;
            if (selectedItemsRight.Count > 0)
            {
                // newItems keeps every picked item, including ones whose Id was already chosen, so
                // all of them end up selected.
                object[] newItems = new object[selectedItemsRight.Count];
                for(int i = 0; i < selectedItemsRight.Count; i++)
                {
                    if(!selectedItemIds.Contains(selectedItemsRight[i].Id))
                    {
                        selectedItemIds.Add(
                            selectedItemsRight[i].Id);
                    }
                    newItems[i] = selectedItemsRight[i];
                }
                // The rebuild, reselection and event all run between BeginUpdate and EndUpdate,
                // and the finally block ends the update even if RefreshLists or an event
                // subscriber throws.
                try
                {
                    selectedTreeList.BeginUpdate();
                    availableTreeList.BeginUpdate();
                    RefreshLists();
                    selectedTreeList.Selected = newItems;
                    OnSelectedColumnsChanged();
                }
                finally
                {
                    selectedTreeList.EndUpdate();
                    availableTreeList.EndUpdate();
                }
            }
        }

        /// <summary>
        /// Removes the picked Ids from selectedItemIds and moves the selection to the same items in
        /// availableTreeList. The Id count includes Ids that have no definition.
        /// </summary>
        protected virtual void OnRemoveButtonClick(
            object sender,
            EventArgs e)
        {
            IList<IListColumnDefinition> selectedItemsLeft =
                LeftSelected;
            if (selectedItemsLeft.Count > 0)
            {
                // Unless AllowZeroSelected is set, at least one Id must remain: with 3 Ids and all
                // 3 rows picked, 3 > 3 fails and nothing happens.
                if(selectedItemIds.Count > selectedItemsLeft.Count ||
                    bAllowZeroSelected)
                {
                    object[] newItems = new object[selectedItemsLeft.Count];
                    for (int i = 0; i < selectedItemsLeft.Count; i++)
                    {
                        selectedItemIds.Remove(
                            selectedItemsLeft[i].Id);
                        newItems[i] = selectedItemsLeft[i];
                    }
                    try
                    {
                        selectedTreeList.BeginUpdate();
                        availableTreeList.BeginUpdate();
                        RefreshLists();
                        // The chosen list's selection is cleared before the removed items are
                        // selected in availableTreeList, where RefreshLists has just placed them.
                        selectedTreeList.Selected = null;
                        availableTreeList.Selected = newItems;
                        OnSelectedColumnsChanged();
                    }
                    finally
                    {
                        selectedTreeList.EndUpdate();
                        availableTreeList.EndUpdate();
                    }
                }
            }
        }

        /// <summary>
        /// Moves the LeftSingleSelected item one place earlier. With [a, b, c] and c picked: idx =
        /// 2 - 1 = 1, removing c gives [a, b], inserting at 1 gives [a, c, b]. At index 0 idx would
        /// be -1, which Insert rejects; RefreshButtons keeps upButton disabled there.
        /// </summary>
        protected virtual void OnUpButtonClick(
            object sender,
            EventArgs e)
        {
            IListColumnDefinition selectedItem =
                LeftSingleSelected;
            if(selectedItem != null)
            {
                int idx =
                    selectedItemIds.IndexOf(
                    selectedItem.Id) - 1;
                selectedItemIds.Remove(
                    selectedItem.Id);
                selectedItemIds.Insert(
                    idx,
                    selectedItem.Id);
                try
                {
                    selectedTreeList.BeginUpdate();
                    availableTreeList.BeginUpdate();
                    RefreshLists();
                    OnSelectedColumnsChanged();
                }
                finally
                {
                    selectedTreeList.EndUpdate();
                    availableTreeList.EndUpdate();
                }
            }
        }

        /// <summary>
        /// Moves one place later. With [a, b, c] and b picked: idx = 1 + 1 = 2, removing b gives
        /// [a, c], inserting at 2 gives [a, c, b]. The +1 is taken before removal, and removal
        /// shifts the following item down by one. On the last item idx would lie past the end after
        /// removal, so RefreshButtons disables downButton there.
        /// </summary>
        protected virtual void OnDownButtonClick(
            object sender,
            EventArgs e)
        {
            IListColumnDefinition selectedItem =
                LeftSingleSelected;
            if (selectedItem != null)
            {
                int idx =
                    selectedItemIds.IndexOf(
                        selectedItem.Id) + 1;
                selectedItemIds.Remove(
                    selectedItem.Id);
                selectedItemIds.Insert(
                    idx,
                    selectedItem.Id);
                try
                {
                    selectedTreeList.BeginUpdate();
                    availableTreeList.BeginUpdate();
                    RefreshLists();
                    OnSelectedColumnsChanged();
                }
                finally
                {
                    selectedTreeList.EndUpdate();
                    availableTreeList.EndUpdate();
                }
            }
        }

        /// <summary>
        /// Raises SelectedColumnsChanged with this control as sender and null EventArgs, so
        /// subscribers must not read e.
        /// </summary>
        protected void OnSelectedColumnsChanged()
        {
            if(SelectedColumnsChanged != null)
            {
                SelectedColumnsChanged(
                    this, null);
            }
        }

        /// <summary>
        /// Labels rows of the flat selectedTreeList, which has no group rows, by prefixing the
        /// group name: GroupName "Dates" and text "Created" give "Dates - Created"; a null or empty
        /// GroupName gives just the text.
        /// </summary>
        private class TreeLabelProvider : TreeList.ILabelProvider
        {
            public Image GetImage(
                object element,
                TreeList.Column column)
            {
                return null;
            }

            public string GetText(
                object element,
                TreeList.Column column)
            {
                if (element is IListColumnDefinition)
                {
                    IListColumnDefinition listColumnDefinition =
                        (IListColumnDefinition)element;
                    string name =
                        listColumnDefinition.Text(
                            listColumnDefinition.Id);
                    if (listColumnDefinition.GroupName != null &&
                        listColumnDefinition.GroupName.Length > 0)
                    {
                        name = listColumnDefinition.GroupName +
                            " - " +
                            name;
                    }
                    return name;
                }
                else
                {
                    return element.ToString();
                }
            }
        }

        /// <summary>
        /// Draws availableTreeList rows: group rows as an italic header with a line under them, and
        /// other rows through the default renderer.
        /// </summary>
        private class RowDataRenderer : TreeList.DefaultRowDataRenderer
        {
            Font groupFont;
            ITheme theme;

            /// <summary>
            /// The italic font is derived once from the tree list's font and disposed when the tree
            /// list is disposed, so later font changes on the tree list are not reflected in group
            /// rows.
            /// </summary>
            public RowDataRenderer(TreeList treeList)
                : base(treeList)
            {
                this.groupFont = new Font(treeList.Font, FontStyle.Italic);
                treeList.Disposed += new EventHandler(treeList_Disposed);
            }

            public void ThemeChanged(ITheme theme)
            {
                this.theme = theme;
            }

            /// <summary>
            /// Paints the selection fill row by row, starting at the first visible row
            /// (VScrollBarPos) and stopping at the bottom of rectDraw, only for rows that intersect
            /// clipRect. Rows that are not column definitions with a non-empty Id, such as group
            /// headers and placeholders, never get the fill.
            /// </summary>
            protected override void DrawRowBackground(
                Graphics graphics,
                Rectangle clipRect,
                Rectangle rectDraw)
            {
                IList rows =
                    GetRows();
                Brush brushFill = null;
                Brush brush = null;
                try
                {
                    for (int y = rectDraw.Top, i = VScrollBarPos;
                        (i < rows.Count && y < rectDraw.Bottom);
                        i++)
                    {
                        int nHeight = RowHeight(i);
                        Rectangle rectItem = new Rectangle(rectDraw.Left,
                            y, rectDraw.Width, nHeight);

                        if (clipRect.IntersectsWith(rectItem))
                        {
                            TreeList.DrawItemState rowState =
                                RowItemState(i);
                            if (rowState.Selected &&
                                rows[i] is IListColumnDefinition &&
                                ((IListColumnDefinition)rows[i]).Id.Length > 0)
                            {
                                // The fill brush is created on first need and disposed in the
                                // finally block.
                                if (brushFill == null)
                                {
                                    brushFill =
                                        new System.Drawing.SolidBrush(RowSelectedColor);
                                }
                                graphics.FillRectangle(brushFill, rectItem);
                            }
                            if (brush != null)
                                graphics.FillRectangle(brush, rectItem);
                        }
                        y += nHeight;
                    }
                }
                finally
                {
                    if (brushFill != null)
                        brushFill.Dispose();
                }
            }

            /// <summary>
            /// Group rows are drawn by hand: the name in black italic, then a one-pixel line along
            /// the cell's bottom edge in the theme border color, or black before any theme is set.
            /// </summary>
            protected override void DrawCell(
                Graphics graphics,
                TreeList.DrawItemState rowState,
                object element,
                TreeList.Column column,
                Rectangle cellRect)
            {
                if (element is ItemGroup)
                {
                    ItemGroup itemGroup =
                        (ItemGroup)element;
                    graphics.DrawString(
                        itemGroup.Name,
                        groupFont,
                        System.Drawing.Brushes.Black,
                        cellRect);
                    Color borderColor = Color.Black;
                    if(theme != null)
                    {
                        borderColor = ControlBorder.BorderColor(theme);
                    }
                    using(Pen pen = new Pen(borderColor))
                    {
                        graphics.DrawLine(
                            pen,
                            cellRect.Left,
                            cellRect.Bottom,
                            cellRect.Right,
                            cellRect.Bottom);
                    }
                }
                else
                {
                    base.DrawCell(
                        graphics,
                        rowState,
                        element,
                        column,
                        cellRect);
                }
            }

            /// <summary>
            /// Nulls the font after disposing it so a second Disposed call does not dispose it
            /// again.
            /// </summary>
            private void treeList_Disposed(object sender, EventArgs e)
            {
                if (groupFont != null)
                {
                    groupFont.Dispose();
                    groupFont = null;
                }
            }
        }

        /// <summary>
        /// Supplies the tree shape of availableTreeList: groups are parents, their Items are
        /// children, and itemParents maps each child back to its group.
        /// </summary>
        private class ContentProvider : TreeList.DefaultContentProvider
        {
            IList<ItemGroup> groups =
                new List<ItemGroup>();
            IDictionary<IListColumnDefinition, ItemGroup> itemParents =
                new Dictionary<IListColumnDefinition, ItemGroup>();

            /// <summary>
            /// Replacing the groups rebuilds the parent map. Dictionary.Add would throw if one
            /// definition object sat in two groups; RefreshLists puts each item in at most one
            /// group.
            /// </summary>
            public IList<ItemGroup> Groups
            {
                set
                {
                    groups = value;
                    itemParents.Clear();
                    foreach (ItemGroup itemGroup in groups)
                    {
                        foreach (IListColumnDefinition item in itemGroup.Items)
                        {
                            itemParents.Add(item, itemGroup);
                        }
                    }
                }
            }

            /// <summary>
            /// Returns a new ArrayList copy of a known group's items, or null for anything else,
            /// including group objects from an earlier refresh.
            /// </summary>
            public override IList
                GetChildren(object parentElement)
            {
                if (parentElement is ItemGroup &&
                    groups.Contains((ItemGroup)parentElement))
                {
                    System.Collections.ArrayList ret =
                        new System.Collections.ArrayList();
                    ret.AddRange((ICollection)((ItemGroup)parentElement).Items);
                    return ret;
                }
                return null;
            }

            /// <summary>
            /// Only known groups with at least one item have children, and a placeholder counts as
            /// an item.
            /// </summary>
            public override bool
                HasChildren(object element)
            {
                return (element is ItemGroup &&
                    groups.Contains((ItemGroup)element) &&
                        ((ItemGroup)element).Items.Count > 0);
            }

            /// <summary>
            /// Ungrouped items and unknown elements have no parent.
            /// </summary>
            public override object
                GetParent(object element)
            {
                if (element is IListColumnDefinition &&
                    itemParents.ContainsKey((IListColumnDefinition)element))
                {
                    return itemParents[(IListColumnDefinition)element];
                }
                return null;
            }
        }

        /// <summary>
        /// Reads SelectedItems of selectedTreeList through CollectionUtils; used for moves and for
        /// the Up and Down button states.
        /// </summary>
        private IListColumnDefinition LeftSingleSelected
        {
            get
            {
                return
                    CollectionUtils.GetFirstItemOfType<IListColumnDefinition>(
                        selectedTreeList.SelectedItems);
            }
        }

        /// <summary>
        /// Column definitions picked in selectedTreeList, skipping other row types and empty-Id
        /// placeholders; it returns an empty list, not null, when nothing is picked.
        /// </summary>
        private IList<IListColumnDefinition> LeftSelected
        {
            get
            {
                IList<IListColumnDefinition> selectedItems =
                    new List<IListColumnDefinition>();

                IList itemsLeft = selectedTreeList.Selected;
                if (itemsLeft != null && itemsLeft.Count > 0)
                {
                    foreach(object item in itemsLeft)
                    {
                        if (item is IListColumnDefinition &&
                            ((IListColumnDefinition)item).Id.Length > 0)
                        {
                            selectedItems.Add(
                                (IListColumnDefinition)item);
                        }
                    }
                }
                return selectedItems;
            }
        }

        /// <summary>
        /// Same filter applied to availableTreeList, so group header rows and placeholders are
        /// never added.
        /// </summary>
        private IList<IListColumnDefinition> RightSelected
        {
            get
            {
                IList<IListColumnDefinition> selectedItems =
                    new List<IListColumnDefinition>();

                IList itemsRight = availableTreeList.Selected;
                if (itemsRight != null && itemsRight.Count > 0)
                {
                    foreach (object item in itemsRight)
                    {
                        if (item is IListColumnDefinition &&
                            ((IListColumnDefinition)item).Id.Length > 0)
                        {
                            selectedItems.Add(
                                (IListColumnDefinition)item);
                        }
                    }
                }
                return selectedItems;
            }
        }

        /// <summary>
        /// Rebuilds both lists from allItems, itemsById and selectedItemIds. The chosen list is the
        /// selected Ids resolved in order, skipping Ids with no definition. Ungrouped definitions
        /// all go into commonItems and are filtered afterwards, while grouped ones are filtered as
        /// they are added, so each group holds only unchosen items.
        /// </summary>
        private void RefreshLists()
        {
            IList<IListColumnDefinition> leftItems =
                new List<IListColumnDefinition>();
            foreach (string id in selectedItemIds)
            {
                if (itemsById.ContainsKey(id))
                {
                    leftItems.Add(itemsById[id]);
                }
            }

            // commonItems itself never becomes a row; only its unchosen items become top-level
            // rows.
            ItemGroup commonItems =
                new ItemGroup(null);
            SortedList<string, ItemGroup> itemGroups =
                new SortedList<string, ItemGroup>();
            foreach (IListColumnDefinition item in allItems)
            {
                string groupName =
                    item.GroupName;
                if (groupName == null || groupName.Length == 0)
                {
                    commonItems.AddItem(item);
                }
                else
                {
                    ItemGroup itemGroup = null;
                    if (itemGroups.ContainsKey(groupName))
                    {
                        itemGroup = itemGroups[groupName];
                    }
                    else
                    {
                        itemGroup = new ItemGroup(groupName);
                        itemGroups.Add(
                            groupName, itemGroup);
                    }
                    if (!selectedItemIds.Contains(item.Id))
                    {
                        itemGroup.AddItem(item);
                    }
                }
            }

            ArrayList rightItems =
                new ArrayList();
            foreach (IListColumnDefinition item in commonItems.Items)
            {
                if (!selectedItemIds.Contains(item.Id))
                {
                    rightItems.Add(
                        item);
                }
            }
            // Groups left with no unchosen items get a placeholder and are neither shown as a
            // top-level row nor expanded; other groups are shown and listed for expansion.
            IList expandedItems = new ArrayList();
            foreach (ItemGroup itemGroup in itemGroups.Values)
            {
                if (itemGroup.Items.Count == 0)
                {
                    itemGroup.AddItem(new EmptyInfoItem());
                }
                else
                {
                    rightItems.Add(
                        itemGroup);
                    expandedItems.Add(itemGroup);
                }
            }
            rightItems.Sort(
                new AvailableRowsComparer());

            selectedTreeList.RowData = leftItems;
            // The provider gets the new group objects before availableTreeList gets its rows, so
            // child lookups for those groups find them in groups.
            contentProvider.Groups = itemGroups.Values;

            // RowData is cleared first; expand records whether the list then reports no rows, and
            // if so the shown groups are expanded after the new rows are set.
            availableTreeList.RowData = null;
            bool expand = availableTreeList.RowData == null;
            availableTreeList.RowData = rightItems;
            if(expand)
            {
                availableTreeList.Expanded = expandedItems;
            }

            // Button states depend on the new contents, so they are recomputed last.
            RefreshButtons();
        }

        /// <summary>
        /// Enables each button only when its handler would act: Add needs a definition picked in
        /// availableTreeList; Remove needs a picked definition and, unless AllowZeroSelected, more
        /// Ids than picked rows; Up needs an index above 0; Down needs an index below the last.
        /// With 3 Ids, index 0 enables Down but not Up, and index 2 enables Up but not Down.
        /// </summary>
        private void RefreshButtons()
        {
            IListColumnDefinition selectedLeftSingle =
                LeftSingleSelected;
            int indexSelectedLeft =
                -1;
            if (selectedLeftSingle != null)
            {
                indexSelectedLeft = selectedItemIds.IndexOf(
                    selectedLeftSingle.Id);
            }
            IList<IListColumnDefinition> selectedLeft =
                LeftSelected;

            addButton.Enabled =
                RightSelected.Count > 0;
            removeButton.Enabled =
                (selectedLeft.Count > 0 &&
                    (selectedItemIds.Count > selectedLeft.Count ||
                        bAllowZeroSelected));
            upButton.Enabled =
                indexSelectedLeft > 0;
            downButton.Enabled =
                indexSelectedLeft != -1 &&
                indexSelectedLeft < selectedItemIds.Count - 1;
        }

        /// <summary>
        /// Disposes designer components; the renderer's font is released separately through the
        /// tree list's Disposed event.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a 3-column table (50%, 6-pixel gap, 50%) with 4 rows (16-pixel labels, filling
        /// lists, 4-pixel gap, 21-pixel buttons). availableTreeList and panelRight with the Add
        /// button are in the first column; selectedTreeList and panelLeft with Up, Down and Remove
        /// are in the third.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.selectedTreeList = new TreeList();
            this.selectedLabel = new System.Windows.Forms.Label();
            this.availableLabel = new System.Windows.Forms.Label();
            this.availableTreeList = new TreeList();
            this.panelColumnsInList = new System.Windows.Forms.Panel();
            this.panelLeft = new System.Windows.Forms.Panel();
            this.removeButton = new Button();
            this.downButton = new Button();
            this.upButton = new Button();
            this.panelRight = new System.Windows.Forms.Panel();
            this.addButton = new Button();
            this.tableLayoutPanel.SuspendLayout();
            this.panelLeft.SuspendLayout();
            this.panelRight.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.ColumnCount = 3;
            this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 6F));
            this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel.Controls.Add(this.panelColumnsInList, 1, 1);
            this.tableLayoutPanel.Controls.Add(this.panelRight, 0, 3);
            this.tableLayoutPanel.Controls.Add(this.panelLeft, 2, 3);
            this.tableLayoutPanel.Controls.Add(this.selectedTreeList, 2, 1);
            this.tableLayoutPanel.Controls.Add(this.availableTreeList, 0, 1);
            this.tableLayoutPanel.Controls.Add(this.selectedLabel, 2, 0);
            this.tableLayoutPanel.Controls.Add(this.availableLabel, 0, 0);
            this.tableLayoutPanel.Dock = DockStyle.Fill;
            this.tableLayoutPanel.Location = new Point(0, 0);
            this.tableLayoutPanel.Margin = new Padding(0);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 4;
            this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 16F));
            this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 4F));
            this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 21F));
            this.tableLayoutPanel.Size = new Size(651, 489);
            this.tableLayoutPanel.TabIndex = 0;
            // 
            // selectedTreeList
            // 
            this.selectedTreeList.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                | AnchorStyles.Left)
                | AnchorStyles.Right)));
            this.selectedTreeList.BackColor = Color.Transparent;
            this.selectedTreeList.Border = ControlBorder.Style.SmallRoundShadow;
            this.selectedTreeList.CheckBoxes = false;
            this.selectedTreeList.DefaultIndent = 15;
            this.selectedTreeList.DefaultRowHeight = -1;
            this.selectedTreeList.HeaderRowHeight = 21;
            this.selectedTreeList.Location = new Point(328, 16);
            this.selectedTreeList.Margin = new Padding(0);
            this.selectedTreeList.MultiSelect = true;
            this.selectedTreeList.Name = "selectedTreeList";
            this.selectedTreeList.NumHeaderRows = TreeList.HeaderRows.None;
            this.selectedTreeList.NumLockedColumns = 0;
            this.selectedTreeList.RowAlternatingColors = false;
            this.selectedTreeList.RowHotlightColor = Color.FromArgb(200, 49, 106, 197);
            this.selectedTreeList.RowHotlightColorText = SystemColors.HighlightText;
            this.selectedTreeList.RowHotlightMouse = false;
            this.selectedTreeList.RowSelectedColor = SystemColors.Highlight;
            this.selectedTreeList.RowSelectedColorText = SystemColors.HighlightText;
            this.selectedTreeList.RowSeparatorLines = false;
            this.selectedTreeList.ShowLines = false;
            this.selectedTreeList.ShowPlusMinus = false;
            this.selectedTreeList.Size = new Size(323, 448);
            this.selectedTreeList.TabIndex = 4;
            // 
            // selectedLabel
            // 
            this.selectedLabel.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                | AnchorStyles.Right)));
            this.selectedLabel.Location = new Point(331, 0);
            this.selectedLabel.Name = "selectedLabel";
            this.selectedLabel.Size = new Size(317, 16);
            this.selectedLabel.TabIndex = 3;
            this.selectedLabel.Text = "Columns in list:";
            // 
            // availableLabel
            // 
            this.availableLabel.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                | AnchorStyles.Right)));
            this.availableLabel.Location = new Point(3, 0);
            this.availableLabel.Name = "availableLabel";
            this.availableLabel.Size = new Size(316, 16);
            this.availableLabel.TabIndex = 0;
            this.availableLabel.Text = "Available:";
            // 
            // availableTreeList
            // 
            this.availableTreeList.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                | AnchorStyles.Left)
                | AnchorStyles.Right)));
            this.availableTreeList.BackColor = Color.Transparent;
            this.availableTreeList.Border = ControlBorder.Style.SmallRoundShadow;
            this.availableTreeList.CheckBoxes = false;
            this.availableTreeList.DefaultIndent = 15;
            this.availableTreeList.DefaultRowHeight = -1;
            this.availableTreeList.HeaderRowHeight = 21;
            this.availableTreeList.Location = new Point(0, 16);
            this.availableTreeList.Margin = new Padding(0);
            this.availableTreeList.MultiSelect = true;
            this.availableTreeList.Name = "availableTreeList";
            this.availableTreeList.NumHeaderRows = TreeList.HeaderRows.None;
            this.availableTreeList.NumLockedColumns = 0;
            this.availableTreeList.RowAlternatingColors = false;
            this.availableTreeList.RowHotlightColor = Color.FromArgb(200, 49, 106, 197);
            this.availableTreeList.RowHotlightColorText = SystemColors.HighlightText;
            this.availableTreeList.RowHotlightMouse = false;
            this.availableTreeList.RowSelectedColor = SystemColors.Highlight;
            this.availableTreeList.RowSelectedColorText = SystemColors.HighlightText;
            this.availableTreeList.RowSeparatorLines = false;
            this.availableTreeList.ShowLines = false;
            this.availableTreeList.ShowPlusMinus = false;
            this.availableTreeList.Size = new Size(322, 448);
            this.availableTreeList.TabIndex = 1;
            // 
            // panelColumnsInList
            // 
            this.panelColumnsInList.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                | AnchorStyles.Left)
                | AnchorStyles.Right)));
            this.panelColumnsInList.Location = new Point(322, 16);
            this.panelColumnsInList.Margin = new Padding(0);
            this.panelColumnsInList.Name = "panelColumnsInList";
            this.panelColumnsInList.Size = new Size(6, 448);
            this.panelColumnsInList.TabIndex = 4;
            // 
            // panelLeft
            // 
            this.panelLeft.Controls.Add(this.removeButton);
            this.panelLeft.Controls.Add(this.downButton);
            this.panelLeft.Controls.Add(this.upButton);
            this.panelLeft.Location = new Point(328, 468);
            this.panelLeft.Margin = new Padding(0);
            this.panelLeft.Name = "panelLeft";
            this.panelLeft.Size = new Size(137, 21);
            this.panelLeft.TabIndex = 5;
            // 
            // removeButton
            // 
            this.removeButton.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                | AnchorStyles.Right)));
            this.removeButton.BackColor = Color.Transparent;
            this.removeButton.BorderColor = Color.FromArgb(100, 40, 50, 120);
            this.removeButton.CenterImage = null;
            this.removeButton.DialogResult = DialogResult.None;
            this.removeButton.HyperlinkStyle = false;
            this.removeButton.ImageMargin = 2;
            this.removeButton.Location = new Point(50, 0);
            this.removeButton.Name = "removeButton";
            this.removeButton.PushStyle = true;
            this.removeButton.RightImage = null;
            this.removeButton.Size = new Size(87, 21);
            this.removeButton.TabIndex = 7;
            this.removeButton.Text = "Remove";
            this.removeButton.TextAlign = StringAlignment.Near;
            this.removeButton.TextLeftMargin = 2;
            this.removeButton.TextRightMargin = 2;
            // 
            // downButton
            // 
            this.downButton.BackColor = Color.Transparent;
            this.downButton.BorderColor = Color.FromArgb(100, 40, 50, 120);
            this.downButton.DialogResult = DialogResult.None;
            this.downButton.HyperlinkStyle = false;
            this.downButton.ImageMargin = 2;
            this.downButton.LeftImage = null;
            this.downButton.Location = new Point(26, 0);
            this.downButton.Name = "downButton";
            this.downButton.PushStyle = true;
            this.downButton.RightImage = null;
            this.downButton.Size = new Size(21, 21);
            this.downButton.TabIndex = 6;
            this.downButton.TextAlign = StringAlignment.Center;
            this.downButton.TextLeftMargin = 2;
            this.downButton.TextRightMargin = 2;
            // 
            // upButton
            // 
            this.upButton.BackColor = Color.Transparent;
            this.upButton.BorderColor = Color.FromArgb(100, 40, 50, 120);
            this.upButton.DialogResult = DialogResult.None;
            this.upButton.HyperlinkStyle = false;
            this.upButton.ImageMargin = 2;
            this.upButton.LeftImage = null;
            this.upButton.Location = new Point(0, 0);
            this.upButton.Name = "upButton";
            this.upButton.PushStyle = true;
            this.upButton.RightImage = null;
            this.upButton.Size = new Size(21, 21);
            this.upButton.TabIndex = 5;
            this.upButton.TextAlign = StringAlignment.Center;
            this.upButton.TextLeftMargin = 2;
            this.upButton.TextRightMargin = 2;
            // 
            // panelRight
            // 
            this.panelRight.Controls.Add(this.addButton);
            this.panelRight.Location = new Point(0, 468);
            this.panelRight.Margin = new Padding(0);
            this.panelRight.Name = "panelRight";
            this.panelRight.Size = new Size(127, 21);
            this.panelRight.TabIndex = 6;
            // 
            // addButton
            // 
            this.addButton.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                | AnchorStyles.Right)));
            this.addButton.BackColor = Color.Transparent;
            this.addButton.BorderColor = Color.FromArgb(100, 40, 50, 120);
            this.addButton.CenterImage = null;
            this.addButton.DialogResult = DialogResult.None;
            this.addButton.HyperlinkStyle = false;
            this.addButton.ImageMargin = 2;
            this.addButton.Location = new Point(6, 0);
            this.addButton.Name = "addButton";
            this.addButton.PushStyle = true;
            this.addButton.RightImage = null;
            this.addButton.Size = new Size(121, 21);
            this.addButton.TabIndex = 2;
            this.addButton.Text = "Add Column";
            this.addButton.TextAlign = StringAlignment.Near;
            this.addButton.TextLeftMargin = 2;
            this.addButton.TextRightMargin = 2;
            // 
            // ListColumnsArranger
            // 
            this.Controls.Add(this.tableLayoutPanel);
            this.Name = "ListColumnsArranger";
            this.Size = new Size(651, 489);
            this.tableLayoutPanel.ResumeLayout(false);
            this.panelLeft.ResumeLayout(false);
            this.panelRight.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
