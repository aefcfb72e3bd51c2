/*
 * Paints tool strips and context menus in the colours of an ITheme. Backgrounds and highlights are
 * horizontal gradients that are mirrored for right-to-left strips. If the theme is null, most
 * overrides draw nothing, while text and images fall back to the base renderer. With
 * ShowRowSelectedWhenChecked set, checked items are not drawn with a check image. Instead they get
 * the theme's Selected background and text colours in both OnRenderMenuItemBackground and
 * OnRenderItemText.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using DravoVanSoftware.Common.Properties;

namespace DravoVanSoftware.Common.Visuals
{
  /// <remarks>To customize tool strip renderers override the following methods RenderItemText, 
  /// RenderItemBackground, RenderButtonBackground, RenderItemCheck, RenderItemImage, RenderArrow
  /// </remarks>
  public class ThemedContextMenuStripRenderer : ToolStripRenderer
  {
    #region Private members
    ITheme theme;
    #endregion
    #region Public interface

    public ThemedContextMenuStripRenderer(ITheme theme)
    {
      this.theme = theme;
    }

    /// <summary>
    /// When true, check marks are not drawn and checked buttons or menu items are painted as
    /// selected rows.
    /// </summary>
    private bool showRowSelectedWhenChecked = false;
    public bool ShowRowSelectedWhenChecked
    {
      get { return showRowSelectedWhenChecked; }
      set { showRowSelectedWhenChecked = value; }
    }
    #endregion
    #region ToolStripRenderer overrides

    protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
    {
      // Fades from the theme's Window colour to white, from the leading edge toward the trailing
      // edge.
      if (theme != null)
        RenderItemBackgroundGradient(e.ToolStrip, e.Graphics, e.AffectedBounds, theme.Window, Color.White);
    }

    protected override void OnRenderImageMargin(ToolStripRenderEventArgs e)
    {
      if (theme != null)
        RenderItemBackgroundGradient(e.ToolStrip, e.Graphics, e.AffectedBounds, theme.Control, Color.FromArgb(40, theme.Control));
    }

    protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
    {
      if (theme != null)
      {
        // Width and height are reduced by one because DrawRectangle covers one extra pixel on the
        // right and bottom.
        using (Pen p = new Pen(theme.Border, 1))
          e.Graphics.DrawRectangle(p, new Rectangle(e.AffectedBounds.Location,
            new Size(e.AffectedBounds.Width - 1, e.AffectedBounds.Height - 1)));
      }
    }

    protected override void OnRenderItemCheck(ToolStripItemImageRenderEventArgs e)
    {
      if (!showRowSelectedWhenChecked)
      {
        Image checkImage = Resources.Image_13_CheckboxChecked;

        // Centres the check image in the slot. For example, a 20-pixel slot and a 14-pixel image
        // give an offset of (20 - 14) / 2 = 3.
        Rectangle imageRectangle = new Rectangle(
         e.ImageRectangle.X + (e.ImageRectangle.Width - checkImage.Width) / 2,
         e.ImageRectangle.Y + (e.ImageRectangle.Height - checkImage.Height) / 2,
         checkImage.Width, checkImage.Height);
         e.Graphics.DrawImage(checkImage, imageRectangle);
      }
    }

    protected override void OnRenderItemImage(ToolStripItemImageRenderEventArgs e)
    {
      if (e.Item is ToolStripLabel && e.Image != null)
      {
        Rectangle upper = e.ImageRectangle;
        // Label images are drawn three pixels left of the rectangle the framework supplies.
        Rectangle lower = new Rectangle(upper.X - 3, e.ImageRectangle.Y, e.ImageRectangle.Width, e.ImageRectangle.Height);
        if (e.Item.Enabled)
          e.Graphics.DrawImage(e.Image, lower);
        else
        {
          // This matrix leaves red, green and blue unchanged and scales alpha to 0.35, so a
          // disabled label's image looks faded. Matrix44 must stay 1 for the matrix to pass
          // colours through.
          ColorMatrix m = new ColorMatrix();
          m.Matrix00 = m.Matrix11 = m.Matrix22 = m.Matrix44 = 1F;
          m.Matrix33 = 0.35F;
          ImageAttributes a = new ImageAttributes();
          a.SetColorMatrix(m);
          e.Graphics.DrawImage(e.Image, lower, 0, 0, e.Image.Width, e.Image.Height, GraphicsUnit.Pixel, a);
        }
      }
      else
        base.OnRenderItemImage(e);
    }

    protected override void OnRenderMenuItemBackground(ToolStripItemRenderEventArgs e)
    {
      if (theme != null)
      {
        // Counts as checked only when the option is on and the item is a checked ToolStripButton
        // or ToolStripMenuItem.
        bool isChecked = showRowSelectedWhenChecked && ((e.Item is ToolStripButton && ((ToolStripButton)e.Item).Checked) ||
          (e.Item is ToolStripMenuItem && ((ToolStripMenuItem)e.Item).Checked));

        if (e.Item.Selected || e.Item.Pressed || isChecked)
        {
          Color color1 = theme.Highlight;
          Color color2 = theme.HighlightText;

          if (isChecked)
          {
            color1 = theme.Selected;
            color2 = theme.SelectedText;
          }

          // Item-local coordinates, inset by two pixels on each side. The fill fades from the
          // chosen colour to a 40-alpha copy of it, and the outline uses the text colour at alpha
          // 100.
          Rectangle r = new Rectangle(0, 0, e.Item.Width, e.Item.Height);
          r.Inflate(-2, 0);
          RenderItemBackgroundGradient(e.ToolStrip, e.Graphics, r, color1, Color.FromArgb(40, color1));

          using (Pen p = new Pen(Color.FromArgb(100, color2)))
          {
            r.Width -= 1;
            r.Height -= 1;
            e.Graphics.DrawRectangle(p, r);
          }
        }
      }
    }

    protected override void OnRenderSeparator(ToolStripSeparatorRenderEventArgs e)
    {
      if (theme != null)
      {
        // A horizontal rule across the item's vertical middle, inset by two pixels at each end.
        int halfHeight = e.Item.Height / 2;
        using (Pen p = new Pen(theme.Border))
          e.Graphics.DrawLine(p, 2, halfHeight, e.Item.Width - 2, halfHeight);
      }
    }

    protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
    {
      if (theme != null)
      {
        // Adjust rect to align vertically to the center
        int h = e.TextFont.Height;
        // Moves the text down by half the spare height. For example, a 22-pixel rectangle with a
        // 15-pixel font gives an offset of (22 - 15) / 2 = 3.
        Rectangle rect = new Rectangle(e.TextRectangle.X - 1,
          e.TextRectangle.Y + (e.TextRectangle.Height - h) / 2,
          e.TextRectangle.Width, e.TextRectangle.Height);

        bool isChecked = showRowSelectedWhenChecked && ((e.Item is ToolStripButton && ((ToolStripButton)e.Item).Checked) ||
          (e.Item is ToolStripMenuItem && ((ToolStripMenuItem)e.Item).Checked));

        if (e.Item.Selected || e.Item.Pressed || isChecked)
        {
          // Highlighted link labels use the hyperlink hover colour instead of the theme's text
          // colour.
          if (e.Item is ToolStripLabel && ((ToolStripLabel)e.Item).IsLink)
          {
            using (Brush b = new SolidBrush(Button.HyperlinkHoverColor))
              DrawItemString(e, e.TextFont, b, rect);
          }
          else
          {
            Color textColor = theme.HighlightText;
            if (isChecked)
              textColor = theme.SelectedText;
            using (Brush b = new SolidBrush(textColor))
              DrawItemString(e, e.TextFont, b, rect);
          }
        }
        else
        {
          // Text that is not highlighted is forced to the regular style. A disabled item uses its
          // fore colour at alpha 120.
          using (Font plainFont = new Font(e.TextFont, FontStyle.Regular))
          {
            Color textColor = e.Item.Enabled ? e.Item.ForeColor : Color.FromArgb(120, e.Item.ForeColor);
            using (Brush b = new SolidBrush(textColor))
              DrawItemString(e, plainFont, b, rect);
          }
        }
      }
      else
        base.OnRenderItemText(e);
    }

    protected override void OnRenderArrow(ToolStripArrowRenderEventArgs e)
    {
      // Ignore color theme for arrow color
      e.ArrowColor = Color.Black;
      base.OnRenderArrow(e);
    }

    #endregion

    #region Helpers

    private static void RenderItemBackgroundGradient(ToolStrip toolStrip, Graphics g, Rectangle r, Color fromColor, Color toColor)
    {
      // Any RightToLeft other than No swaps the ends of the gradient. Only an explicit Yes shifts
      // the brush rectangle one pixel left, while the fill still covers r.
      Color colorLeft = toolStrip.RightToLeft == RightToLeft.No ? fromColor : toColor;
      Color colorRight = toolStrip.RightToLeft == RightToLeft.No ? toColor : fromColor;

      Rectangle rect = r;
      if (toolStrip.RightToLeft == RightToLeft.Yes)
        rect.Offset(-1, 0);

      using (LinearGradientBrush b = new LinearGradientBrush(rect, colorLeft, colorRight, LinearGradientMode.Horizontal))
        g.FillRectangle(b, r);
    }

    /// <summary>
    /// Shrinks the rectangle to the measured text plus one pixel. In right-to-left mode the right
    /// edge stays fixed. For example, Right 100 and a measured width of 40.6 give width 41 and X
    /// 59.
    /// </summary>
    static void DrawItemString(ToolStripItemTextRenderEventArgs e, Font font, Brush brush, Rectangle rect)
    {
      SizeF stringSize = e.Graphics.MeasureString(e.Text, font);

      rect.Height = (int)(stringSize.Height) + 1;

      if (e.ToolStrip.RightToLeft == RightToLeft.No)
        rect.Width = (int)(stringSize.Width + 1);
      else
      {
        int right = rect.Right;
        rect.Width = (int)(stringSize.Width + 1);
        rect.X = right - rect.Width;
      }

      StringFormat format = StringFormat.GenericDefault;

      // Near alignment for left-to-right strips and Far alignment for right-to-left ones, matching
      // the anchored edge above.
      format.Alignment = e.ToolStrip.RightToLeft == RightToLeft.No ?
        StringAlignment.Near : StringAlignment.Far;

      e.Graphics.DrawString(e.Text, font, brush, rect, format);
    }

    #endregion
  }
}
