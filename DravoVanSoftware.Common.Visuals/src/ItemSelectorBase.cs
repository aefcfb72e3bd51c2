using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections;
using System.Drawing.Drawing2D;

namespace DravoVanSoftware.Common.Visuals
{
   /// <summary>
   /// Base class for selectors - specializes for a given type
   /// </summary>
   public class ItemSelectorBase : UserControl
   {
      /// <summary>
      /// Raised only from the SelectedItem setter, and only when the stored reference changes.
      /// </summary>
      public event EventHandler SelectedChanged;

      /// <summary>
      /// Selected item
      /// </summary>
      private object selectedItem;

      /// <summary>
      /// The items to show in the popup for selection
      /// </summary>
      private IList popupItems;

      /// <summary>
      /// The item renderer to render tree items
      /// </summary>
      private IItemRenderer itemRenderer;

      /// <summary>
      /// Default row height for tree popup.
      /// </summary>
      private int defaultTreeRowHeight;

      /// <summary>
      /// Interface for formatting and drawing items in the list
      /// </summary>
      public interface IItemRenderer
      {
         /// <summary>
         /// Paint a tree item
         /// </summary>
         /// <param name="graphics"></param>
         /// <param name="itemRect"></param>
         /// <param name="item"></param>
         /// <param name="itemState"></param>
         void PaintItem(Graphics graphics, Rectangle itemRect, object item, TreeList.DrawItemState itemState);
      }

      /// <summary>
      /// RowDataRenderer to draw items in the tree for selecting
      /// </summary>
      private class RowDataRenderer : TreeList.DefaultRowDataRenderer
      {
         /// <summary>
         /// The renderer to handle the items
         /// </summary>
         private IItemRenderer itemRenderer;

         /// <summary>
         /// itemRenderer may be null, in which case every popup cell is left empty.
         /// </summary>
         public RowDataRenderer(TreeList tree, IItemRenderer itemRenderer)
            : base(tree)
         {
            this.itemRenderer = itemRenderer;
         }

         /// <summary>
         /// Replaces the default cell drawing entirely, so the item renderer alone decides what a
         /// popup row shows.
         /// </summary>
         protected override void DrawCell(Graphics graphics, TreeList.DrawItemState rowState, object element, TreeList.Column column, Rectangle cellRect)
         {
            if (itemRenderer != null)
               itemRenderer.PaintItem(graphics, cellRect, element, rowState);
         }
      }

      /// <summary>
      /// Selector base control
      /// </summary>
      public ItemSelectorBase()
      {
         // Selectable lets the control take focus, which the focus-dependent border and the
         // Alt+Up/Down shortcut rely on.
         this.SetStyle(ControlStyles.Selectable, true);
         this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
         // The border and the item are painted in separate passes, so both are buffered together
         // to avoid flicker.
         this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
         this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);

         InitializeComponent();

         // Needed to ensure inheriting controls paint ok when the parent does
         base.BackColor = Color.Transparent;
         ResizeRedraw = true;

         // Must run after InitializeComponent creates the button; with no CenterImage this only
         // hides it.
         SetChildControlLocations();

         buttonCombo.Click += OnButtonComboClick;
         rtlManager = new UserControlRightToLeftManager(this);
      }

      #region Public Properties

      /// <summary>
      /// Replaced by ThemeChanged and handed on to every popup this control opens.
      /// </summary>
      ITheme theme = DefaultTheme.Instance();
      /// <summary>
      /// Background color
      /// </summary>
      private Color backColor = Color.FromKnownColor(KnownColor.Window);
      /// <summary>
      /// Hides Control.BackColor, so the base colour stays Transparent and this value is used only
      /// as the fill inside the drawn border.
      /// </summary>
      public Color BackColor
      {
         get { return backColor; }
         set 
         { 
            if (backColor != value)
            {
               backColor = value;
               Invalidate();
            }
         }
      }

      /// <summary>
      /// Border color
      /// </summary>
      private Color borderColor = ControlBorder.Border;
      public Color BorderColor
      {
         get { return borderColor; }
         set
         {
            if (borderColor != value)
            {
               borderColor = value;
               Invalidate();
            }
         }
      }

      /// <summary>
      /// Color to use when the control is readonly
      /// </summary>
      Color readOnlyColor = Color.FromKnownColor(KnownColor.Control);
      public Color ReadOnlyColor
      {
         get { return readOnlyColor; }
         set 
         {
            if (readOnlyColor != value)
            {
               readOnlyColor = value;
               Invalidate();
            }
         }
      }

      /// <summary>
      /// Color to use for text when the control is readonly
      /// </summary>
      Color readOnlyTextColor = Color.FromKnownColor(KnownColor.ControlLight);

      /// <summary>
      /// Image to show in the button 
      /// </summary>
      public Image ButtonImage
      {
         // The image also controls the button's visibility and the width left for the item; null
         // hides the button.
         get
         {
            return buttonCombo.CenterImage;
         }
         set
         {
            if (buttonCombo.CenterImage != value)
            {
               buttonCombo.CenterImage = value;
               SetChildControlLocations();
               this.Invalidate();
            }
         }
      }

      /// <summary>
      /// The items to show for selection in the popup
      /// </summary>
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
      Browsable(false)]
      public virtual IList PopupItems
      {
         // A null or empty list makes the base ShowPopup do nothing.
         get { return popupItems; }
         set { popupItems = value; }
      }

      /// <summary>
      /// Default row height for the tree for the selector popup.
      /// </summary>
      [Browsable(false)]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public virtual int DefaultTreeRowHeight
      {
         // Zero keeps the tree's own default row height.
         get { return defaultTreeRowHeight; }
         set { defaultTreeRowHeight = value; }
      }

      /// <summary>
      /// The currently selected item
      /// </summary>
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
      Browsable(false)]
      public object SelectedItem
      {
         get { return selectedItem; }
         set 
         { 
            // object != compares references, so a newly boxed value type such as a Color counts as
            // a change even when it is equal.
            if (selectedItem != value)
            {
               selectedItem = value;
               Invalidate();
               // Raised after the field is stored, so handlers that read SelectedItem see the new
               // value.
               OnSelectedChanged();
            }
         }
      }

      /// <summary>
      /// Tree item renderer to handle rendering and formatting items
      /// </summary>
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
      Browsable(false)]
      public IItemRenderer ItemRenderer
      {
         get { return itemRenderer; }
         // Repaints even when the same renderer is assigned again.
         set { itemRenderer = value; Invalidate(); }
      }
      #endregion

      #region ThemeChanged
      /// <summary>
      /// Change the theme to the new theme. This should propogate to child controls.
      /// </summary>
      /// <param name="visualTheme"></param>
      public virtual void ThemeChanged(ITheme visualTheme)
      {
         theme = DefaultTheme.Instance(visualTheme);

         // Captured before BeginUpdate so that, if a caller had already suspended drawing,
         // EndUpdate is not called and the caller's update stays open.
         Boolean originalRedraw = bRedraw;
         try
         {
            BeginUpdate();
            // Fields are set directly to skip the per-property repaint; one repaint follows at
            // EndUpdate.
            borderColor = theme.Border;
            backColor = theme.Window;
            ReadOnlyColor = theme.Control;
         }
         finally
         {
            if (originalRedraw)
               EndUpdate();
         }
      }

      protected ITheme Theme
      {
         get { return theme;  }
      }
      #endregion

      #region Operations
      /// <summary>
      /// While false, OnPaint and OnPaintBackground return straight after the base call.
      /// </summary>
      Boolean bRedraw = true;
      /// <summary>
      /// Not counted: any number of BeginUpdate calls are ended by a single EndUpdate. The return
      /// value is the previous state so callers can tell whether to end it.
      /// </summary>
      public Boolean BeginUpdate()
      {
         Boolean originalRedraw = bRedraw;
         bRedraw = false;
         return originalRedraw;
      }
      public void EndUpdate()
      {
         // Calling EndUpdate when no update is open does nothing and does not repaint.
         if (bRedraw == false)
         {
            bRedraw = true;
            Invalidate();
         }
      }

      public Boolean IsUpdating
      {
         get
         {
            return bRedraw == false;
         }
      }

      /// <summary>
      /// Paint an item
      /// </summary>
      /// <param name="graphics"></param>
      /// <param name="itemRect"></param>
      /// <param name="item"></param>
      protected virtual void PaintItem(Graphics graphics, Rectangle itemRect, object item, TreeList.DrawItemState itemState)
      {
         // With no renderer the selected item is not drawn, and only the border shows.
         if (itemRenderer != null)
            itemRenderer.PaintItem(graphics, itemRect, item, itemState);
      }

      /// <summary>
      /// Show the item selection popup
      /// </summary>
      protected virtual void ShowPopup()
      {
         // Nothing opens when there are no items.
         IList items = PopupItems;
         if (items != null && items.Count > 0)
         {
            // A new popup is built on every open, with one column whose cells are drawn by the
            // item renderer.
            TreeListPopup popup = new TreeListPopup();
            popup.RightToLeft = RightToLeft;
            popup.ThemeChanged(Theme);
            popup.Tree.Columns.Add(new TreeList.Column());
            popup.Tree.RowDataRenderer =
               new RowDataRenderer(popup.Tree, itemRenderer);
            popup.Tree.RowData = items;
            if (defaultTreeRowHeight != 0)
               popup.Tree.DefaultRowHeight = defaultTreeRowHeight;

            // One cannot set Selected directly as the tree isn't visible yet
            if (selectedItem != null)
            {
               // The first item that Equals the current selection is preselected; if none matches,
               // nothing is selected.
               foreach (object o in items)
               {
                  if (selectedItem.Equals(o))
                  {
                     popup.Tree.Selected = new object[] { o };
                     break;
                  }
               }
            }

            popup.ItemSelected += new TreeListPopup.ItemSelectedEventHandler(popup_ItemSelected);
            popup.PopupClosed += new EventHandler(popup_PopupClosed);
            // The popup is positioned from the control's screen bounds, so the control must have a
            // Parent.
            popup.Popup(Parent.RectangleToScreen(Bounds));
         }
      }

      protected void OnSelectedChanged()
      {
         if (SelectedChanged != null)
            SelectedChanged(this, new EventArgs());
      }
      #endregion

      #region Events
      /// <summary>
      /// Paint the background of the control
      /// </summary>
      /// <param name="e"></param>
      protected override void OnPaintBackground(PaintEventArgs e)
      {
         base.OnPaintBackground(e);

         // The base background is still painted while updating; only the border is skipped.
         if (bRedraw == false) return;

         Rectangle clientRect = ClientRectangle;
         // Slightly adjust to avoid an artefact between this control and the button
         clientRect.X -= 1;
         // Width grows by the same pixel so the right edge stays in place.
         clientRect.Width += 1;

         Color borderColorToUse = borderColor;
         // When unfocused, the border is drawn at alpha 160 of 255, about 63% opacity.
         if (!Focused)
            borderColorToUse = Color.FromArgb(160, borderColor);

         // When disabled, the border is always faded and the fill uses readOnlyColor, whatever the
         // focus.
         if (Enabled)
            ControlBorder.DrawBorder(e.Graphics, clientRect, ControlBorder.Style.SmallRound, borderColorToUse, backColor);
         else
            ControlBorder.DrawBorder(e.Graphics, clientRect, ControlBorder.Style.SmallRound, Color.FromArgb(160, borderColor), readOnlyColor);

         // Draw a small line to the right of the image
         if (borderColor != Color.Transparent)
         {
            using (Pen pen = new Pen(borderColorToUse))
               e.Graphics.DrawLine(pen, 0, 1, 0, this.Height - 2);
         }
      }

      /// <summary>
      /// Paint the control
      /// </summary>
      /// <param name="e"></param>
      protected override void OnPaint(PaintEventArgs e)
      {
         base.OnPaint(e);

         if (bRedraw == false) return;

         int contentWidth = Width - 5;
         if (buttonCombo.CenterImage != null)
         {
            contentWidth -= buttonCombo.CenterImage.Width + 6;

            using (Pen borderPen = new Pen(borderColor))
            {
               // Separator just left of the button. With Width 100 and a 16-pixel image it is at x
               // = 78; in right-to-left it mirrors to 100 - 78 - 1 = 21.
               int xToDrawAt = Width - buttonCombo.CenterImage.Width - 6;
               if(RightToLeft == RightToLeft.Yes)
                  xToDrawAt = Width - xToDrawAt - 1;
               e.Graphics.DrawLine(borderPen, xToDrawAt, 1, xToDrawAt, this.Height - 2);
            }
         }

         // Item area. With Width 100 and a 16-pixel image, X = 2 and width = 93 - 19 = 74, ending
         // at 76 before the separator at 78. In right-to-left, X = 100 - 76 - 1 = 23, just past
         // the separator at 21.
         Rectangle r = ClientRectangle;
         r.X += 2;
         r.Width = Width - 7;
         if (buttonCombo.CenterImage != null)
            r.Width -= buttonCombo.CenterImage.Width + 3;
         if (RightToLeft == RightToLeft.Yes)
            r.X = Width - r.Right - 1;

         // Always painted in the default state, whether or not the control has focus.
         PaintItem(e.Graphics, r, selectedItem, new TreeList.DrawItemState(TreeList.DrawItemState.DrawItemStateBits.Default));
      }

      /// <summary>
      /// Update our controls when we become enabled
      /// </summary>
      /// <param name="e"></param>
      protected override void OnEnabledChanged(EventArgs e)
      {
         base.OnEnabledChanged(e);
         // Keeps the button clickable only while the control is enabled.
         buttonCombo.Enabled = Enabled;
         Invalidate();
      }

      /// <summary>
      /// When sizing, reposition the selector button accordingly
      /// </summary>
      /// <param name="e"></param>
      protected override void OnResize(EventArgs e)
      {
         base.OnResize(e);
         SetChildControlLocations();
      }

      /// <summary>
      /// Repaint when we become active
      /// </summary>
      /// <param name="e"></param>
      protected override void OnGotFocus(EventArgs e)
      {
         base.OnGotFocus(e);
         // Repaints so the border switches between full and faded opacity.
         Invalidate();
      }

      /// <summary>
      /// Repaint when we are deactivate
      /// </summary>
      /// <param name="e"></param>
      protected override void OnLostFocus(EventArgs e)
      {
         base.OnLostFocus(e);
         Invalidate();
      }

      /// <summary>
      /// Handle key presses under key down
      /// </summary>
      /// <param name="e"></param>
      protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e)
      {
         // Alt+Up/Down is marked as an input key so it reaches OnKeyDown and is not used for
         // navigation. All other keys take the normal path.
         if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
         {
            if ((e.Modifiers & Keys.Alt) == Keys.Alt)
            {
               e.IsInputKey = true;
               return;
            }
         } 
         base.OnPreviewKeyDown(e);
      }

      /// <summary>
      /// Handle key presses under key down
      /// </summary>
      /// <param name="e"></param>
      protected override void OnKeyDown(KeyEventArgs e)
      {
         base.OnKeyDown(e);
         // Alt+Up or Alt+Down opens the popup, as in a standard combobox
         if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
         {
            if ((e.Modifiers & Keys.Alt) == Keys.Alt)
            {
               // Opens the popup the same way a mouse click on the button does.
               buttonCombo.PerformClick();
            }
         }
      }

      /// <summary>
      /// Update the position of our children if we become righttoleft
      /// </summary>
      /// <param name="e"></param>
      protected override void OnRightToLeftChanged(EventArgs e)
      {
         base.OnRightToLeftChanged(e);
         SetChildControlLocations();
      }

      /// <summary>
      /// When they push the combo, show the popup
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      protected virtual void OnButtonComboClick(object sender, EventArgs e)
      {
         ShowPopup();
      }
      #endregion

      #region Private
      /// <summary>
      /// Set the location of the selector button to ensure it is laid out correctly
      /// </summary>
      private void SetChildControlLocations()
      {
         // Update the location of the selector button...
         if (buttonCombo.CenterImage != null)
         {
            // With Width 100 and a 16-pixel image the button is at X = 78 with width 23, so it
            // extends one pixel past the right edge and one below. In right-to-left, X = 100 - 101
            // + 1 = 0.
            Rectangle r = new Rectangle(Width - buttonCombo.CenterImage.Width - 6, 0,
               buttonCombo.CenterImage.Width + 7, Height + 1);
            if(RightToLeft == RightToLeft.Yes)
               r.X = Width - r.Right + 1;
            buttonCombo.Bounds = r;
         }
         // With no image the button is hidden, and the item uses the full width.
         buttonCombo.Visible = buttonCombo.CenterImage != null;
      }

      /// <summary>
      /// When items are selected in the popup, resync our objects with the popup
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      private void popup_ItemSelected(object sender, TreeListPopup.ItemSelectedEventArgs e)
      {
         // Assigned through the property so SelectedChanged is raised.
         SelectedItem = e.Item;
      }

      /// <summary>
      /// When the popup is closed
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      private void popup_PopupClosed(object sender, EventArgs e)
      {
         // Returns focus to the control so keyboard use can continue after the popup closes.
         Focus();
      }

      #endregion

      #region VS UserControl
      protected override void Dispose( bool disposing )
      {
         if( disposing && (components != null) )
         {
            components.Dispose();
         }
         base.Dispose( disposing );
      }

      private System.ComponentModel.IContainer components;
      private Button buttonCombo;
      private UserControlRightToLeftManager rtlManager;

      private void InitializeComponent()
      {
         this.buttonCombo = new Button();
         this.SuspendLayout();
         // 
         // buttonCombo
         // 
         this.buttonCombo.BackColor = System.Drawing.Color.Transparent;
         this.buttonCombo.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(100)))), ((int)(((byte)(40)))), ((int)(((byte)(50)))), ((int)(((byte)(120)))));
         this.buttonCombo.CenterImage = null;
         this.buttonCombo.DialogResult = System.Windows.Forms.DialogResult.None;
         this.buttonCombo.ForeColor = System.Drawing.Color.LightCyan;
         this.buttonCombo.HyperlinkStyle = false;
         this.buttonCombo.ImageMargin = 2;
         this.buttonCombo.LeftImage = null;
         this.buttonCombo.Location = new System.Drawing.Point(69, 2);
         this.buttonCombo.Name = "buttonCombo";
         this.buttonCombo.PushStyle = true;
         this.buttonCombo.RightImage = null;
         this.buttonCombo.Size = new System.Drawing.Size(30, 17);
         this.buttonCombo.TabIndex = 0;
         this.buttonCombo.TabStop = false;
         this.buttonCombo.TextAlign = System.Drawing.StringAlignment.Center;
         this.buttonCombo.TextLeftMargin = 2;
         this.buttonCombo.TextRightMargin = 2;
         // 
         // ColorSelector
         // 
         this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.BackColor = System.Drawing.Color.Transparent;
         this.Controls.Add(this.buttonCombo);
         this.Name = "ColorSelector";
         this.Size = new System.Drawing.Size(100, 20);
         this.ResumeLayout(false);
      }
      #endregion
   }
}
