/*
 * Shows a drop-down list of the framework's named colours, each row painted as a solid swatch,
 * plus a button that opens the standard colour dialog. The constructor builds the list once,
 * ordered by hue and then brightness, and hands it to a TreeList with a custom row renderer. A
 * pick in the list or an OK in the dialog stores selectedColor and raises ItemSelected.
 * RefreshPopupSelection moves the list back to the stored colour. An isSelectingFromDialog flag
 * holds back the base close notification while the modal dialog is open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DravoVanSoftware.Common.Visuals
{
  public class ColorSelectorPopup : PopupFormBase
  {
    #region Types
    /// <summary>
    /// Wraps a Color so the constructor's SortedList can order the entries with CompareTo.
    /// </summary>
    class ColorItem : IComparable<ColorItem>
    {
       public Color Color;

      public ColorItem(Color color)
      {
        Color = color;
      }
      public override string ToString()
      {
        return Color.Name;
      }

      /// <summary>
      /// Orders by ascending hue, then by descending brightness. For example, White and Red both
      /// have hue 0, but White's brightness is 1 and Red's is 0.5, so White sorts first. It returns
      /// 0 only for equal colours, so SortedList.Add in the constructor does not see distinct
      /// colours as duplicate keys.
      /// </summary>
      public int CompareTo(ColorItem other)
      {
        if (Color == other.Color)
          return 0;

        float hue = Color.GetHue();
        float otherHue = other.Color.GetHue();
        if (hue < otherHue)
          return -1;
        if (hue > otherHue)
          return 1;

        // Same or approximately the same hue, sort by brightness
        float brightness = Color.GetBrightness();
        float otherBrightness = other.Color.GetBrightness();
        if (brightness > otherBrightness)
          return -1;

        // Same or approximately the same brightness, just sort randomly
        return 1;
      }
    }
    #endregion
    #region ColorRowDataRenderer
    private class ColorRowDataRenderer : TreeList.DefaultRowDataRenderer
    {
      public ColorRowDataRenderer(TreeList tree) : base(tree) { }
      /// <summary>
      /// Fills the whole cell with the item's colour. Instead of the usual row highlight, a hot row
      /// gets a one-pixel outline.
      /// </summary>
      protected override void DrawCell(Graphics graphics, TreeList.DrawItemState rowState, object element, TreeList.Column column, Rectangle cellRect)
      {
        
        if (element is ColorItem)
        {
          Color color = ((ColorItem)element).Color;

          using (Brush brush = new SolidBrush(color))
            graphics.FillRectangle(brush, cellRect);

          if (rowState.Hotlight)
          {
            // DrawRectangle paints one pixel past the width and height, so both are shrunk to keep
            // the outline inside the cell.
            cellRect.Width -= 1;
            cellRect.Height -= 1;
            // Very dark swatches (brightness 0.1 or less) get a white outline so it stays visible.
            // All others get black.
            if (color.GetBrightness() > 0.1)
            {
              using (Pen pen = new Pen(Color.Black))
                graphics.DrawRectangle(pen, cellRect);
            }
            else
            {
              using (Pen pen = new Pen(Color.White))
                graphics.DrawRectangle(pen, cellRect);
            }
          }
        }
      }
    }
    #endregion
    #region ColorSelectedEventArgs
    public class ItemSelectedEventArgs : EventArgs
    {
      private Color item;
      
      internal ItemSelectedEventArgs(Color item)
      {
        this.item = item;
      }
      public Color Item
      {
        get 
        {
          return item;
        }
      }
    }
    #endregion
    #region Public interface

    #region Public Events

    public delegate void ItemSelectedEventHandler(Object sender, ItemSelectedEventArgs e);
    public event ItemSelectedEventHandler ItemSelected;

    #endregion

    #region Public Members

    public int Height
    {
      get { return base.Height; }
      // The setter also records the value as maxHeight, the height that ResizePopupToContents
      // starts from.
      set { base.Height = value; maxHeight = value; }
    }

    public Color Selected
    {
      get { return selectedColor; }
      set { selectedColor = value; }
    }

    #endregion

    #endregion
    #region Private members

    private int maxHeight;
    Color backColor = Color.FromKnownColor(KnownColor.Window);
    Color borderColor = ControlBorder.Border;

    System.ComponentModel.IContainer components;
    TreeList tree;
    Button selectButton;
    bool isSelectingFromDialog;
    Color selectedColor = Color.Empty;
    List<ColorItem> rowData = new List<ColorItem>();

    #endregion

    #region Constructor + Dispose
    
    public ColorSelectorPopup()
    {
      InitializeComponent();

      // The list is kept sorted by ColorItem.CompareTo. Only its keys are used, and the byte
      // values are placeholders.
      IDictionary<ColorItem, byte> rowDictionary = new SortedList<ColorItem, byte>();

      foreach (KnownColor colorName in Enum.GetValues(typeof(KnownColor)))
      {
        Color color = Color.FromKnownColor(colorName);
        // Keeps named colours that are fully opaque and are not system colours. This drops
        // Transparent and theme-dependent entries such as Window.
        if (color.IsNamedColor && color.A == 255 && !color.IsSystemColor)
          rowDictionary.Add(new ColorItem(color), 0);
      }

      tree.RowDataRenderer = new ColorRowDataRenderer(tree);
      rowData.AddRange(rowDictionary.Keys);
      tree.RowData = rowData;
      tree.SelectedItemsChanged +=new EventHandler(OnTreeSelectedChanged);
      tree.MouseUp += new MouseEventHandler(OnTreeMouseUp);
      tree.PreviewKeyDown += new PreviewKeyDownEventHandler(OnControlPreviewKeyDown);
      tree.Columns.Add(new TreeList.Column());

      // Takes the designer height as the starting maximum, because InitializeComponent has already
      // set ClientSize.
      maxHeight = Height;

      selectButton.Click +=new EventHandler(OnSelectButtonClick);
      selectButton.Text = Properties.Resources.ColorSelectorPopup_btnSelect_Text;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
        components.Dispose();
      base.Dispose(disposing);
    }
    #endregion
    #region Private methods

    public override void ThemeChanged(ITheme visualTheme)
    {
      // The incoming theme is passed through DefaultTheme.Instance before its colours are read.
      // The button takes the tree's back colour after the tree has applied the theme.
      visualTheme = DefaultTheme.Instance(visualTheme);
      this.borderColor = visualTheme.Border;
      this.backColor = visualTheme.Window;
      tree.ThemeChanged(visualTheme);
      selectButton.BackColor = tree.BackColor;
      this.Invalidate();
    }

    /// <summary>
    /// Resets to the remembered maxHeight, then sizes for ten rows plus the button. Setting Height
    /// through this class would overwrite maxHeight, so the value is saved and restored to keep it
    /// stable across calls. The width is the larger of the owner rectangle and the visible columns
    /// plus 20. For example, a 150-pixel owner and a 100-pixel column give 150.
    /// </summary>
    protected override void ResizePopupToContents(Rectangle rect)
    {
      Size = new Size(10, this.maxHeight);
      int oldMaxHeight = this.maxHeight;
      this.Height = tree.RowDataRenderer.RowHeight(null) * 10 + selectButton.Height;
      this.maxHeight = oldMaxHeight;

      int totalWidth = 0;
      foreach (TreeList.Column column in tree.Columns)
      {
        if (column.Visible)
          totalWidth += column.Width;
      }
      Width = Math.Max(rect.Width, totalWidth + 20);
    }

    protected override void AdjustControlBounds()
    {
      base.AdjustControlBounds();
      // Workaround needed on Mono
      if (RuntimeEnvironment.IsMonoRunning)
      {
        // Leaves a one-pixel border around the tree and reserves the bottom 22 pixels for the
        // button, which spans the full width.
        tree.Bounds = new Rectangle(1, 1, this.ClientRectangle.Width - 2, this.ClientRectangle.Height - 22);
        selectButton.Bounds = new Rectangle(0, this.ClientRectangle.Height - 21, this.ClientRectangle.Width, 22);
      }
    }

    protected override void RefreshPopupSelection()
    {
      if (selectedColor.IsEmpty)
        return;

      // Linear search for the stored colour. The scroll position is clamped to the scrollbar
      // maximum so an index near the end cannot go out of range.
      for (int i=0; i<rowData.Count; i++)
      {
        ColorItem nextItem = rowData[i];
        if (nextItem.Color == selectedColor)
        {
          tree.Selected = new object[] { nextItem };
          tree.EnsureVisible(nextItem);
          tree.VScrollBar.Value = Math.Min(i, tree.VScrollBar.Maximum);
          return;
        }
      }
    }

    private void InitializeComponent()
    {
      this.selectButton = new Button();
      this.tree = new TreeList();
      this.SuspendLayout();
      // 
      // btnSelect
      // 
      this.selectButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right));
      this.selectButton.BackColor = Color.Transparent;
      this.selectButton.BorderColor = Color.FromArgb(((int)(((byte)(100)))), ((int)(((byte)(40)))), ((int)(((byte)(50)))), ((int)(((byte)(120)))));
      this.selectButton.CenterImage = null;
      this.selectButton.DialogResult = DialogResult.None;
      this.selectButton.HyperlinkStyle = false;
      this.selectButton.ImageMargin = 2;
      this.selectButton.LeftImage = null;
      this.selectButton.Location = new Point(0, 229);
      this.selectButton.Name = "btnSelect";
      this.selectButton.PushStyle = true;
      this.selectButton.RightImage = null;
      this.selectButton.Size = new Size(200, 22);
      this.selectButton.TabIndex = 1;
      this.selectButton.Text = "Select...";
      this.selectButton.TextAlign = StringAlignment.Center;
      this.selectButton.TextLeftMargin = 2;
      this.selectButton.TextRightMargin = 2;
      // 
      // tree
      // 		
      this.tree.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
															| AnchorStyles.Left)
															| AnchorStyles.Right)));
      this.tree.BackColor = Color.Transparent;
      this.tree.Border = DravoVanSoftware.Common.Visuals.ControlBorder.Style.None;
      this.tree.CheckBoxes = false;
      this.tree.DefaultIndent = 15;
      this.tree.DefaultRowHeight = -1;
      this.tree.HeaderRowHeight = 21;
      this.tree.Location = new Point(1, 1);
      this.tree.MultiSelect = false;
      this.tree.Name = "tree";
      this.tree.NumHeaderRows = TreeList.HeaderRows.None;
      this.tree.NumLockedColumns = 0;
      this.tree.RowAlternatingColors = false;
      this.tree.RowHotlightColor = Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(51)))), ((int)(((byte)(94)))), ((int)(((byte)(168)))));
      this.tree.RowHotlightColorText = SystemColors.HighlightText;
      this.tree.RowHotlightMouse = true;
      this.tree.RowSelectedColor = SystemColors.Highlight;
      this.tree.RowSelectedColorText = SystemColors.HighlightText;
      this.tree.RowSeparatorLines = false;
      this.tree.ShowLines = false;
      this.tree.ShowPlusMinus = false;
      this.tree.Size = new Size(198, 228);
      this.tree.TabIndex = 0;
      // 
      // Root
      // 
      this.AutoScaleDimensions = new SizeF(6F, 13F);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.BackColor = SystemColors.Control;
      this.ClientSize = new Size(200, 250);
      this.ControlBox = false;
      this.Controls.Add(this.selectButton);
      this.Controls.Add(this.tree);
      this.FormBorderStyle = FormBorderStyle.None;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "ColorSelectorPopup";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.SizeGripStyle = SizeGripStyle.Hide;
      this.StartPosition = FormStartPosition.Manual;
      this.TopMost = true;
      this.ResumeLayout(false);

    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      // Draws the rounded border in the theme colours, then a faint separator line (alpha 100)
      // along the top edge of the button.
      ControlBorder.DrawBorder(e.Graphics, this.ClientRectangle, ControlBorder.Style.SmallRound, borderColor, backColor);

      using (Pen p = new Pen(Color.FromArgb(100, borderColor)))
        e.Graphics.DrawLine(p, 1, selectButton.Top, this.Width - 1, selectButton.Top);
    }

    protected virtual void OnItemSelected(ItemSelectedEventArgs e)
    {
      if (ItemSelected != null)
      {
        ItemSelected(this, e);
      }
    }

    protected override void OnPopupClosed()
    {
      // While the colour dialog is open, the base close handling is skipped. OnSelectButtonClick
      // calls it once the dialog returns.
      if (!isSelectingFromDialog)
        base.OnPopupClosed();
    }

    private void OnTreeSelectedChanged(object sender, EventArgs e)
    {
      // Selection changes that occur while IsShowing is true raise no ItemSelected.
      if (this.IsShowing)
        return;

      IList selected = tree.Selected;
      
      if (selected != null && selected.Count > 0)
      {
        selectedColor = ((ColorItem)selected[0]).Color;
        OnItemSelected(new ItemSelectedEventArgs(selectedColor));
      }
    }

    /// <summary>
    /// Any mouse release on the tree closes the popup, whether or not it changed the selection.
    /// </summary>
    private void OnTreeMouseUp(object sender, MouseEventArgs e)
    {
      ClosePopup();
    }

    private void OnSelectButtonClick(object sender, EventArgs e)
    {
      // The flag is set before Close so that OnPopupClosed suppresses the base notification. The
      // finally block clears it and calls OnPopupClosed itself. The base therefore sees the close
      // only after the dialog ends and any ItemSelected has been raised, even if the dialog
      // throws.
      isSelectingFromDialog = true;
      Close();
      ColorDialog dialog = new ColorDialog();
      dialog.AnyColor = true;
      dialog.FullOpen = true;
      dialog.SolidColorOnly = true;
      dialog.Color = selectedColor;
      try
      {
        if (dialog.ShowDialog() == DialogResult.OK)
        {
          selectedColor = dialog.Color;
          OnItemSelected(new ItemSelectedEventArgs(selectedColor));
        }
      }
      finally
      {
        isSelectingFromDialog = false;
        OnPopupClosed();
      }
    }
    #endregion
  }
}
