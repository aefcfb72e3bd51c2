using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;


namespace DravoVanSoftware.Common.Visuals
{
   /// <summary>
   /// A container for a tree list.
   /// </summary>
   public class TreeListPopup : PopupFormBase
   {
      private System.ComponentModel.IContainer components = null;
      private TreeList tree;
      /// <summary>
      /// True by default, so the popup shrinks to its rows unless a caller turns it off.
      /// </summary>
      private bool bFitContent = true;


      public event ItemSelectedEventHandler ItemSelected;

      /// <summary>
      /// Try to fit the height to the content elements (if FALSE, use the control's height)
      /// </summary>
      public bool FitContent
      {
         get
         {
            return bFitContent;
         }
         set
         {
            bFitContent = value;
         }
      }

      /// <summary>
      /// Clean up any resources being used.
      /// </summary>
      /// <param name="disposing"></param>
      protected override void Dispose(bool disposing)
      {
         if (disposing && (components != null))
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      /// <summary>
      /// Required method for Designer support - do not modify
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         this.tree = new DravoVanSoftware.Common.Visuals.TreeList();
         this.SuspendLayout();
         // 
         // tree
         // 
         this.tree.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                     | System.Windows.Forms.AnchorStyles.Left)
                     | System.Windows.Forms.AnchorStyles.Right;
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
         this.tree.ShowLines = false;
         this.tree.ShowPlusMinus = false;
         this.tree.Size = new System.Drawing.Size(220, 300);
         this.tree.TabIndex = 0;
         // 
         // TreeListPopup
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
         this.Name = "TreeListPopup";
         this.ShowIcon = false;
         this.ShowInTaskbar = false;
         this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
         this.TopMost = true;

         this.ResumeLayout(false);
      }

      private int maxHeight;

      /// <summary>
      /// Constructor.
      /// </summary>
      public TreeListPopup()
      {
         InitializeComponent();

         tree.SelectedItemsChanged += new EventHandler(OnTreeSelectedChanged);
         tree.MouseDown += new MouseEventHandler(OnTreeMouseDown);
         tree.MouseUp += new MouseEventHandler(OnTreeMouseUp);
         tree.PreviewKeyDown += new PreviewKeyDownEventHandler(OnControlPreviewKeyDown);

         // The designer height of 300 becomes the initial upper bound for fitting.
         maxHeight = this.Height;
      }

      /// <summary>
      /// Height of the popup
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
            // A caller's height also becomes the cap that ResizePopupToContents fits within.
            maxHeight = value;
         }
      }

      /// <summary>
      /// Get control for configuring the tree.
      /// </summary>
      public TreeList Tree
      {
         get { return tree; }
      }

      private bool isClosing; // Tracking if the item selected requires the popup to be destroyed.

      /// <summary>
      /// Set the theme on the tree (and any child elements).
      /// </summary>
      /// <param name="visualTheme"></param>
      public override void ThemeChanged(ITheme visualTheme)
      {
         tree.ThemeChanged(visualTheme);
      }

      /// <summary>
      /// Popup the control on the screen.
      /// </summary>
      public override void Popup(Rectangle rect)
      {
         // Cleared on each showing so a press left over from an earlier showing cannot close this
         // one.
         isClosing = false;

         base.Popup(rect);
      }

      /// <summary>
      /// Resize the popup control to fit the contents.
      /// </summary>
      protected override void ResizePopupToContents(Rectangle rect)
      {
         // Resize the height to fit contents
         Size = new Size(10, this.maxHeight);
         if (bFitContent)
         {
            // The Height setter also overwrites maxHeight, so the cap is saved and restored.
            // Otherwise each fit would lower the cap for later showings. Example: cap 300, fit 120
            // gives Height 120 and the cap stays 300. A fit of 10 is raised to the 40 minimum.
            int oldMax = maxHeight;
            Height = Math.Max(Math.Min(oldMax, tree.CalcFitHeight(this.maxHeight)), 40);
            maxHeight = oldMax;
         }

         // Get width of all visible columns
         int colsWidth = 0;
         // Example: visible columns 100 and 80 give 180, then 200 with padding. A source width of
         // 150 yields 200, and 250 yields 250.
         foreach (TreeList.Column c in tree.Columns)
         {
            if (c.Visible)
            {
               colsWidth += c.Width;
            }
         }

         // Use this width if it's bigger than the source rectangle, then
         // add some horizontal padding
         int newWidth = Math.Max(rect.Width, colsWidth + 20);
         this.Width = newWidth;
      } // ResizePopupToContents()

      protected override void AdjustControlBounds()
      {
         base.AdjustControlBounds();
         // Only under Mono is the tree set to fill the client area after the base adjusts bounds.
         if (RuntimeEnvironment.IsMonoRunning)
            tree.Bounds = new Rectangle(0, 0, this.ClientRectangle.Width, this.ClientRectangle.Height);
      }

      /// <summary>
      /// Pass along the selected item message
      /// </summary>
      /// <param name="e"></param>
      protected virtual void OnItemSelected(ItemSelectedEventArgs e)
      {
         if (ItemSelected != null)
            ItemSelected(this, e);
      }

      /// <summary>
      /// Raise the item selected event for the first selected item.
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      private void OnTreeSelectedChanged(object sender, EventArgs e)
      {
         IList selected = tree.Selected;
         // A null or empty selection raises nothing. With several selected items, only the first
         // is reported.
         if (selected != null && selected.Count > 0)
            OnItemSelected(new ItemSelectedEventArgs(selected[0]));
      }

      /// <summary>
      /// MouseDown on the tree represents an item selection.
      /// 
      /// MouseDown on areas other the the tree close the dropdown -- that's handled globally.  MouseUp is not used 
      /// because of a limitation in Windows/Mono where all visual elements are not getting matched Mouse up/downs.
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      private void OnTreeMouseDown(object sender, MouseEventArgs e)
      {
         TreeList.RowHitState hitState;
         object rowHit = tree.RowHitTest(e.Location, out hitState);
         // Only a hit on a row body arms closing; any other hit state leaves the popup open.
         if (rowHit != null && hitState == TreeList.RowHitState.Row)
            isClosing = true;
      }

      /// <summary>
      /// Catch the MouseUp even from the tree and, if isClosing, close the 
      /// popup.  Any MouseUp outside of the popup does not cause this event 
      /// to fire (see PopupFormBase.HookMessages).
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      private void OnTreeMouseUp(object sender, MouseEventArgs e)
      {
         // Releasing with nothing selected disarms a pending close.
         if (tree.Selected == null || tree.Selected.Count == 0)
         {
            isClosing = false;
            return;
         }
         else if (isClosing)
         {
            ClosePopup(); // Close on item selection click.
         }
      }

      /// <summary>
      /// Event args for the item selected event.
      /// </summary>
      public class ItemSelectedEventArgs : EventArgs
      {
         object item;

         internal ItemSelectedEventArgs(object item)
         {
            this.item = item;
         }

         public object Item
         {
            get { return item; }
         }
      } // ItemSelectedEventargs
      public delegate void ItemSelectedEventHandler(object sender, ItemSelectedEventArgs e);
   } // class TreeListPopup
} // namespace
