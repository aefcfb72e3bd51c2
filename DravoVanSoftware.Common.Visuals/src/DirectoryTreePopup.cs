/*
 * A borderless, topmost popup form that hosts a DirectoryTree filling its client area. Each change
 * in the tree's selection is re-raised as ItemSelected with the tree's SelectedPath. The popup
 * closes on a mouse release only when the matching press landed on a row body and the tree has a
 * selection afterwards; the isClosing flag carries that state from MouseDown to MouseUp. The
 * Height setter records maxHeight, which ResizePopupToContents uses as the popup's height before
 * widening it to fit the visible columns.
 */
using DravoVanSoftware.Common.Visuals;
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace DravoVanSoftware.Common.Visuals
{
    public class DirectoryTreePopup : PopupFormBase
	{
		private System.ComponentModel.IContainer components;
		
        private DirectoryTree tree;

		#region Constructor
		public DirectoryTreePopup()
		{
			InitializeComponent();

            // The handlers are attached after InitializeComponent because the tree field is only
            // created there; attaching them earlier would dereference null.
            tree.SelectedItemsChanged += new EventHandler(OnTreeSelectedChanged);
            tree.MouseDown+=new MouseEventHandler(OnTreeMouseDown);
            tree.MouseUp+=new MouseEventHandler(OnTreeMouseUp);
            tree.PreviewKeyDown+=new PreviewKeyDownEventHandler(OnControlPreviewKeyDown);

            // Seeds maxHeight from the designer height of 300, so the first ResizePopupToContents
            // has a height to restore.
            maxHeight = Height;
		}
		#endregion

		#region Dispose
		protected override void Dispose( bool disposing )
		{
			if(disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Windows Forms Designer generated code
		private void InitializeComponent()
		{
            this.tree = new DravoVanSoftware.Common.Visuals.DirectoryTree();
            this.SuspendLayout();
            // 
            // tree
            // 
            this.tree.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tree.BackColor = System.Drawing.Color.Transparent;
            this.tree.Border = DravoVanSoftware.Common.Visuals.ControlBorder.Style.SmallRound;
            this.tree.CheckBoxes = false;
            this.tree.DefaultIndent = 15;
            this.tree.DefaultRowHeight = -1;
            this.tree.HeaderRowHeight = 21;
            this.tree.Location = new System.Drawing.Point(0, 0);
            this.tree.MultiSelect = false;
            this.tree.Name = "tree";
            this.tree.NumHeaderRows = DravoVanSoftware.Common.Visuals.TreeList.HeaderRows.None;
            this.tree.NumLockedColumns = 0;
            this.tree.RowAlternatingColors = false;
            this.tree.RowHotlightColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(51)))), ((int)(((byte)(94)))), ((int)(((byte)(168)))));
            this.tree.RowHotlightColorText = System.Drawing.SystemColors.HighlightText;
            this.tree.RowHotlightMouse = true;
            this.tree.RowSelectedColor = System.Drawing.SystemColors.Highlight;
            this.tree.RowSelectedColorText = System.Drawing.SystemColors.HighlightText;
            this.tree.RowSeparatorLines = false;
            this.tree.SelectedPath = "";
            this.tree.ShowLines = false;
            this.tree.ShowPlusMinus = true;
            this.tree.Size = new System.Drawing.Size(220, 300);
            this.tree.TabIndex = 0;
            // 
            // DirectoryTreePopup
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(220, 300);
            this.ControlBox = false;
            this.Controls.Add(this.tree);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DirectoryTreePopup";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.TopMost = true;
            this.ResumeLayout(false);

		}
		#endregion

        #region Properties
        /// <summary>
        /// This hides the base Height rather than overriding it, so only assignments made through a
        /// DirectoryTreePopup reference update maxHeight; assignments through a base-typed
        /// reference do not.
        /// </summary>
        public new int Height
        {
            get
            {
                return base.Height;
            }
            set
            {
                base.Height = value;
                maxHeight = value;
            }
        }
        public DirectoryTree Tree
        {
            get
            {
                return tree;
            }
        }

        #endregion

        #region ItemSelected event
        public delegate void ItemSelectedEventHandler(object sender, ItemSelectedEventArgs e);
        public class ItemSelectedEventArgs : EventArgs
        {
            private string path;

            internal ItemSelectedEventArgs(string path)
            {
                this.path = path;
            }
            public string Path { get { return path; } }
        }
        private ItemSelectedEventHandler itemSelectedHandler;
        public event ItemSelectedEventHandler ItemSelected
        {
            // Synchronized add and remove take a lock on the instance, so concurrent subscriptions
            // do not lose handlers.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { itemSelectedHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { itemSelectedHandler -= value; }
        }
        protected virtual void OnItemSelected(ItemSelectedEventArgs e)
        {
            if (itemSelectedHandler != null)
                itemSelectedHandler(this, e);
        }
        #endregion

        #region ControlBase Overrides
        public override void ThemeChanged(ITheme visualTheme)
        {
            tree.ThemeChanged(visualTheme);
        }
        #endregion

        #region PopupFormBase Overrides
        public override void Popup(Rectangle rect)
        {
            // Clears a press recorded during an earlier showing, so that a stray mouse release
            // cannot close the new popup at once.
            isClosing = false;
            base.Popup(rect);
        }
        /// <summary>
        /// The width starts at a placeholder of 10 and is then widened. For example, visible
        /// columns of 150 and 100 give 250 + 20 = 270, and with rect.Width 200 the popup becomes
        /// 270 wide. Hidden columns are not counted.
        /// </summary>
        protected override void ResizePopupToContents(Rectangle rect)
        {
            Size = new Size(10, maxHeight);

            int columnsWidth = 0;
            foreach (TreeList.Column column in tree.Columns)
            {
                if (column.Visible)
                    columnsWidth += column.Width;
            }

            Width = Math.Max(rect.Width, columnsWidth + 20);
        }
        protected override void AdjustControlBounds()
        {
            base.AdjustControlBounds();
            // Under Mono the tree is explicitly sized to the whole client rectangle after the base
            // class adjusts the bounds.
            if (RuntimeEnvironment.IsMonoRunning)
            {
                tree.Bounds = new Rectangle(0, 0, this.ClientRectangle.Width, this.ClientRectangle.Height);
            }
        }
        #endregion

        #region Private Methods
        private void OnTreeSelectedChanged(Object sender, EventArgs e)
        {
            OnItemSelected(new ItemSelectedEventArgs(tree.SelectedPath));
        }
        private int maxHeight;
        private bool isClosing;
        /// <summary>
        /// Only a hit state of Row arms closing. A press on any other part, or on empty space,
        /// leaves the flag unchanged.
        /// </summary>
        private void OnTreeMouseDown(object sender, MouseEventArgs e)
        {
            TreeList.RowHitState state;
            object item = tree.RowHitTest(e.Location, out state);
            if (item != null && state == DravoVanSoftware.Common.Visuals.TreeList.RowHitState.Row)
                isClosing = true;
        }
        private void OnTreeMouseUp(object sender, MouseEventArgs e)
        {
            // With no selection, any armed close is cancelled, so the popup stays open.
            if (tree.Selected == null || tree.Selected.Count == 0)
            {
                isClosing = false;
                return;
            }

            if (isClosing)
                ClosePopup();
        }

        #endregion
    }
}
