/*
 * Shows the chosen color as a swatch and replaces the base list popup with a ColorSelectorPopup.
 * Selected reads and writes the base SelectedItem, so changes go through the base setter, which
 * repaints and raises SelectedChanged. ShowPopup seeds the popup with the current color, copies
 * back only non-empty picks, and returns focus to this control when the popup closes.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace DravoVanSoftware.Common.Visuals
{
   /// <summary>
   /// Color selector control
   /// </summary>
   public class ColorSelector : ItemSelectorBase
   {
      /// <summary>
      /// Color selector control
      /// </summary>
      public ColorSelector()
      {
         // Default color is empty
         SelectedItem = Color.Empty;
      }

      /// <summary>
      /// The currently selected color - or Color.Empty
      /// </summary>
      public Color Selected
      {
         get
         {
            // The constructor stores Color.Empty so this unbox has a Color to read; a null
            // SelectedItem would throw here.
            return (Color) SelectedItem;
         }
         set
         {
            SelectedItem = value;
         }
      }

      /// <summary>
      /// Paint an item
      /// </summary>
      /// <param name="graphics"></param>
      /// <param name="clientRect"></param>
      /// <param name="item"></param>
      protected override void PaintItem(Graphics graphics, Rectangle clientRect, object item, TreeList.DrawItemState itemState)
      {
         if (SelectedItem == null)
            return;

         // Draws the control's own SelectedItem rather than the item argument.
         Color color = (Color) SelectedItem;
         {
            // Color.Empty draws nothing, leaving the area blank.
            if (color.IsEmpty == false)
            {
               using(Brush brush = new SolidBrush(color))
                  graphics.FillRectangle(brush, clientRect.X + 1, 3, clientRect.Width - 1, Height - 6);
               // Picks the outline that contrasts with the swatch: Navy (lightness about 0.25)
               // gets black, pure black (0) gets white.
               if (color.GetBrightness() > 0.1)
               {
                  using (Pen blackPen = new Pen(Color.Black))
                     graphics.DrawRectangle(blackPen, clientRect.X + 1, 3, clientRect.Width - 2, Height - 7);
               }
               else
               {
                  using (Pen whitePen = new Pen(Color.White))
                     graphics.DrawRectangle(whitePen, clientRect.X + 1, 3, clientRect.Width - 2, Height - 7);
               }
            }
         }
      }

      /// <summary>
      /// Override to show the color popup instead
      /// </summary>
      protected override void ShowPopup()
      {
         ColorSelectorPopup popup = new ColorSelectorPopup();
         popup.RightToLeft = RightToLeft;
         popup.ThemeChanged(Theme);
         popup.Selected = Selected;
         popup.ItemSelected +=new ColorSelectorPopup.ItemSelectedEventHandler(popup_ItemSelected);
         popup.PopupClosed += new EventHandler(popup_PopupClosed);
         // Anchors the popup to this control's bounds in screen coordinates, so it needs a parent.
         popup.Popup(Parent.RectangleToScreen(Bounds));
      }

      /// <summary>
      /// Propogate a selection from the popup into this control
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      private void popup_ItemSelected(object sender, ColorSelectorPopup.ItemSelectedEventArgs e)
      {
         // An empty pick is ignored, so the previous color stays selected.
         if (e.Item.IsEmpty == false)
            Selected = e.Item;
      }

      /// <summary>
      /// When the popup is closed
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      private void popup_PopupClosed(object sender, EventArgs e)
      {
         // Returns keyboard focus here, so Alt+Up or Alt+Down can reopen the popup.
         Focus();
      }

      #region VS UserControl
      protected override void Dispose(bool disposing)
      {
         if (disposing && (components != null))
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      private System.ComponentModel.IContainer components;
      private Button buttonCombo;

      private void InitializeComponent()
      {
         this.buttonCombo = new Button();
         this.SuspendLayout();
         // 
         // buttonCombo
         // 
         this.buttonCombo.BackColor = System.Drawing.Color.Transparent;
         this.buttonCombo.BorderColor = System.Drawing.Color.FromArgb(100, 40, 50, 120);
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
