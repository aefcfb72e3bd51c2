/*
 * A WinForms panel that paints its own background inside a border shape. At paint time it clips to
 * the polygon from ControlBorder, fills its own back colour, adds up to four edge gradients that
 * fade to transparent, and draws an optional heading band with text. It then lifts the clip and
 * draws the border. Most property setters invalidate the control. BeginUpdate and EndUpdate share
 * the bRedraw flag, which makes OnPaint skip drawing until updates end.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DravoVanSoftware.Common.Visuals
{
  public class Panel : System.Windows.Forms.Panel
  {
    /// <summary>
    /// Created in InitializeComponent and disposed in Dispose.
    /// </summary>
    private System.ComponentModel.Container components = null;

    // Colors
    private ITheme theme = DefaultTheme.Instance();

    // Border
    private ControlBorder.Style border = ControlBorder.Style.SmallRoundShadow;
    /// <summary>
    /// Drawn by DrawControl instead of the base class; Transparent means the fill step is skipped.
    /// </summary>
    private Color backColor = Color.Transparent;
    private Color borderColor = Color.Gray;
    private Color borderShadowColor = Color.Black;
    
    // Gradient
    private Color topGradientColor = Color.Transparent;
    /// <summary>
    /// Each percent is a fraction of client height (top/bottom) or width (left/right), clamped to
    /// 0..1 by its setter.
    /// </summary>
    private double topGradientPercent = 0.50;
    private Color bottomGradientColor = Color.Transparent;
    private double bottomGradientPercent = 0.50;
    private Color leftGradientColor = Color.Transparent;
    private double leftGradientPercent = 0.50;
    private Color rightGradientColor = Color.Transparent;
    private double rightGradientPercent = 0.50;

    // Heading
    private string headingText;
    /// <summary>
    /// Overwritten from the theme by ThemeChanged.
    /// </summary>
    private Color headingBackColor = Color.LightBlue;
    private Color headingTextColor = Color.Black;
    /// <summary>
    /// When null, painting falls back to the control's Font.
    /// </summary>
    private Font headingFont = null;
    /// <summary>
    /// Offsets of the heading text rectangle from the top-left corner; they do not change the
    /// height of the heading band.
    /// </summary>
    private int headingLeftMargin = 0;
    private int headingTopMargin = 3;

    /// <summary>
    /// While false, OnPaint draws nothing; cleared by BeginUpdate and set again by EndUpdate.
    /// </summary>
    private bool bRedraw = true;

    public Panel() : base()
    {
      // SupportsTransparentBackColor is required before base.BackColor can be set to Transparent
      // below. Double buffering together with all painting in WM_PAINT lets the whole surface be
      // drawn in one pass.
      SetStyle(ControlStyles.SupportsTransparentBackColor, true);      
      SetStyle(ControlStyles.OptimizedDoubleBuffer, true);      
      SetStyle(ControlStyles.AllPaintingInWmPaint, true);
      
      InitializeComponent();
      
      // Needed to make the control paint properly
      base.BackColor = Color.Transparent;
      // Gradients, heading width and border all depend on the client size, so every resize
      // triggers a full repaint.
      this.ResizeRedraw = true;
    }

    /// <summary>
    /// Hides the base BackColor, which stays Transparent. Only code that sees the type as this
    /// Panel reaches this value, and it is filled inside the border clip.
    /// </summary>
    public new System.Drawing.Color BackColor
    {
      get { return backColor; }
      set 
      {
        // Invalidates only on an actual change.
        if(backColor != value)
        {
          backColor = value;
          this.Invalidate();
        }
      }
    }

    /// <summary>
    /// The setter does not invalidate, so a new style appears at the next repaint.
    /// </summary>
    [Category("Border")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [DefaultValue(ControlBorder.Style.SmallRoundShadow)]
    public ControlBorder.Style Border
    {
      get { return border; }
      set { border = value; }
    }
    [Category("Border")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public System.Drawing.Color BorderColor    
    {
      get { return borderColor; }
      set { borderColor = value; }
    }
    [Category("Border")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [DefaultValue(typeof(Color), "Black")]
    public System.Drawing.Color BorderShadowColor    
    {
      get { return borderShadowColor; }
      set { borderShadowColor = value; }
    }

    [Category("Background Effect")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [DefaultValue(typeof(Color), "Transparent")]
    public System.Drawing.Color TopGradientColor
    {
      get { return topGradientColor; }
      set
      {
        topGradientColor = value;
        this.Invalidate();
      }
    }
    /// <summary>
    /// Clamped, so 1.5 is stored as 1.0 and −0.2 as 0.0.
    /// </summary>
    [Category("Background Effect")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [DefaultValue((double) 0.50)]
    public double TopGradientPercent
    {
      get { return topGradientPercent; }
      set
      {
        topGradientPercent = System.Math.Max(0.0, System.Math.Min(1.0, value));
        this.Invalidate();
      }
    }
    [Category("Background Effect")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [DefaultValue(typeof(Color), "Transparent")]
    public System.Drawing.Color BottomGradientColor
    {
      get { return bottomGradientColor; }
      set
      {
        bottomGradientColor = value;
        this.Invalidate();
      }
    }
    [Category("Background Effect")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [DefaultValue((double) 0.50)]
    public double BottomGradientPercent
    {
      get { return bottomGradientPercent; }
      set
      {
        bottomGradientPercent = System.Math.Max(0.0, System.Math.Min(1.0, value));
        this.Invalidate();
      }
    }
    [Category("Background Effect")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [DefaultValue(typeof(Color), "Transparent")]
    public System.Drawing.Color LeftGradientColor
    {
      get { return leftGradientColor; }
      set
      {
        leftGradientColor = value;
        this.Invalidate();
      }
    }
    [Category("Background Effect")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [DefaultValue((double) 0.50)]
    public double LeftGradientPercent
    {
      get { return leftGradientPercent; }
      set
      {
        leftGradientPercent = System.Math.Max(0.0, System.Math.Min(1.0, value));
        this.Invalidate();
      }
    }
    [Category("Background Effect")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [DefaultValue(typeof(Color), "Transparent")]
    public System.Drawing.Color RightGradientColor
    {
      get { return rightGradientColor; }
      set
      {
        rightGradientColor = value;
        this.Invalidate();
      }
    }
    [Category("Background Effect")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [DefaultValue((double) 0.50)]
    public double RightGradientPercent
    {
      get { return rightGradientPercent; }
      set
      {
        rightGradientPercent = System.Math.Max(0.0, System.Math.Min(1.0, value));
        this.Invalidate();
      }
    }

    /// <summary>
    /// A null value hides the heading. An empty string still draws a band sized as if for one line
    /// of text.
    /// </summary>
    public string HeadingText
    {
      get { return headingText; }
      set
      {
        if(headingText != value)
        {
          headingText = value;
          this.Invalidate();
        }
      }
    }
    /// <summary>
    /// The heading setters repaint only when a heading is shown, because with null text these
    /// values are not used.
    /// </summary>
    public Color HeadingBackColor
    {
      get { return headingBackColor; }
      set
      {
        if(headingBackColor != value)
        {
          headingBackColor = value;
          if(headingText != null)
            this.Invalidate();
        }
      }
    }
    public Color HeadingTextColor
    {
      get { return headingTextColor; }
      set
      {
        if(headingTextColor != value)
        {
          headingTextColor = value;
          if(headingText != null)
            this.Invalidate();
        }
      }
    }
    public Font HeadingFont
    {
      get { return headingFont; }
      set
      {
        if(headingFont != value)
        {
          headingFont = value;
          if(headingText != null)
            this.Invalidate();
        }
      }
    }
    public int HeadingLeftMargin
    {
      get { return headingLeftMargin; }
      set
      {
        if(headingLeftMargin != value)
        {
          headingLeftMargin = value;
          if(headingText != null)
            this.Invalidate();
        }
      }
    }
    public int HeadingTopMargin
    {
      get { return headingTopMargin; }
      set
      {
        if(headingTopMargin != value)
        {
          headingTopMargin = value;
          if(headingText != null)
            this.Invalidate();
        }
      }
    }

    /// <summary>
    /// Takes theme colours for the heading. The border colour is read from the theme field at each
    /// paint.
    /// </summary>
    public virtual void ThemeChanged(ITheme visualTheme)
    {
      theme = DefaultTheme.Instance(visualTheme);

      // Both setters may call Invalidate. EndUpdate then re-enables drawing and invalidates once
      // more, so the final paint uses both new colours.
      BeginUpdate();
      this.HeadingTextColor = theme.MainHeaderText;
      this.HeadingBackColor = theme.MainHeader;
      EndUpdate();
    }

    /// <summary>
    /// A single flag, not a counter: the return value reports whether drawing was enabled before,
    /// and one EndUpdate re-enables it however many times BeginUpdate was called.
    /// </summary>
    public bool BeginUpdate()
    {
      bool result = bRedraw;
      bRedraw = false;

      return result;
    }
    public void EndUpdate()
    {
      // Invalidates only when drawing had been suppressed.
      if(!bRedraw)
      {
        bRedraw = true;
        this.Invalidate();
      }
    }

    #region Component Designer generated code
    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
    }
    #endregion

    protected override void Dispose( bool disposing )
    {
      // Managed components are released only on an explicit Dispose, not from the finalizer path.
      if( disposing )
      {
        if(components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      // base.OnPaint is not called, so this override does not raise the Paint event.
      if (!bRedraw)
        return;

      DrawControl(e.Graphics, this.ClientRectangle);            
    }

    /// <summary>
    /// Fills are clipped to the border polygon; the finally block restores the clip to the full
    /// rectangle before the border is drawn.
    /// </summary>
    private void DrawControl(Graphics graphics, Rectangle drawRect)
    {
      // Allows us to draw a nice graphics path without worrying about panel shape
      Point[] polyPoints = ControlBorder.GetBorderPoints(drawRect, border);      
      GraphicsPath workingPath = null;
      try
      {
        // An empty point array leaves the clip unchanged, so the fills cover the whole rectangle.
        if (polyPoints.Length > 0)
        {
          workingPath = new GraphicsPath();
          workingPath.AddPolygon(polyPoints);
          graphics.SetClip(workingPath);
        }

        // Fill background
        if (backColor != Color.Transparent)
          using (Brush backBrush = new SolidBrush(backColor))
            graphics.FillRectangle(backBrush, drawRect);

        // Gradients
        if(topGradientColor != Color.Transparent)
        {
          // For example, a height of 200 at 0.5 gives y = 100, and rows 0–99 fade from the colour
          // to transparent. The brush rectangle is y+1 high so it is never zero-height when the
          // percent is 0, since LinearGradientBrush rejects an empty rectangle.
          int y = (int) (this.ClientSize.Height * topGradientPercent);

          using (Brush gradientBrush = new LinearGradientBrush(
            new Rectangle(0, 0, this.ClientSize.Width, y + 1),
            topGradientColor, Color.Transparent, LinearGradientMode.Vertical))
            graphics.FillRectangle(gradientBrush, 0, 0, this.ClientSize.Width, y);
        }
        if(bottomGradientColor != Color.Transparent)
        {
          // Here the percent is where the fade starts, not how much it covers: a height of 200 at
          // 0.8 gives y = 160, so only rows 160–199 fade from transparent to the colour. The brush
          // starts one pixel above y so it stays non-empty at 100%.
          int y = (int) (this.ClientSize.Height * bottomGradientPercent);

          using (Brush gradientBrush = new LinearGradientBrush(
            new Rectangle(0, y - 1, this.ClientSize.Width, this.ClientSize.Height - y + 1),
            Color.Transparent, bottomGradientColor, LinearGradientMode.Vertical))
            graphics.FillRectangle(gradientBrush,
              0, y, this.ClientSize.Width, this.ClientSize.Height - y);
        }
        if(leftGradientColor != Color.Transparent)
        {
          // Horizontal counterpart of the top gradient: columns 0..x−1 fade from the colour to
          // transparent.
          int x = (int) (this.ClientSize.Width * leftGradientPercent);

          using (Brush gradientBrush = new LinearGradientBrush(
            new Rectangle(0, 0, x + 1, this.ClientSize.Height),
            leftGradientColor, Color.Transparent, LinearGradientMode.Horizontal))
            graphics.FillRectangle(gradientBrush, 0, 0, x, this.ClientSize.Height);
        }
        if(rightGradientColor != Color.Transparent)
        {
          // Columns x to the right edge fade from transparent to the colour; at 0.25 on a width of
          // 400 that is columns 100–399.
          int x = (int) (this.ClientSize.Width * rightGradientPercent);

          using (Brush gradientBrush = new LinearGradientBrush(
            new Rectangle(x - 1, 0, this.ClientSize.Width - x + 1, this.ClientSize.Height),
            Color.Transparent, rightGradientColor, LinearGradientMode.Horizontal))
            graphics.FillRectangle(gradientBrush,
              x, 0, this.ClientSize.Width - x, this.ClientSize.Height);
        }

        // Header
        if(headingText != null)
        {
          // This local shadows the field and falls back to the control Font when no heading font
          // is set.
          Font headingFont = this.HeadingFont;
          if(headingFont == null)
            headingFont = this.Font;

          string headingTestText = this.HeadingText;
          // An empty heading is measured as "X" so the band keeps the height of one line instead
          // of collapsing.
          if(headingTestText.Length==0)
            headingTestText = "X";
          SizeF stringMeasurement = graphics.MeasureString(headingTestText, headingFont);

          using(Brush headerBrush = new SolidBrush(HeadingBackColor))
          {
            // The band spans the full width and is the text height plus 6 pixels, independent of
            // the margins.
            Rectangle headerRect = new Rectangle(0, 0, this.ClientSize.Width, (int) (stringMeasurement.Height + 6));
            graphics.FillRectangle(headerBrush, headerRect);

            // Semi-transparent white (alpha 150) fading to transparent down the band gives a
            // lighter top edge over the heading colour.
            using (Brush headerGlossyBrush = new LinearGradientBrush(headerRect,
              Color.FromArgb(150, 255, 255, 255), Color.Transparent, LinearGradientMode.Vertical))
              graphics.FillRectangle(headerGlossyBrush, headerRect);
          }
          using (Brush headingTextBrush = new SolidBrush(HeadingTextColor))
          {              
            // The text starts at the margins, is as wide as the client width minus the left margin
            // and 2, and is as high as the smaller of the remaining client height and the text
            // height plus 2.
            Rectangle stringRect = new Rectangle(this.headingLeftMargin, this.headingTopMargin,
              this.ClientSize.Width - (headingLeftMargin + 2),
              (int) Math.Min(this.ClientSize.Height - (headingTopMargin + 2), stringMeasurement.Height + 2));
            
            // NoClip lets the glyphs extend past stringRect. In right-to-left mode the direction
            // flag is added as well.
            StringFormat stringFormat = new StringFormat(this.RightToLeft == RightToLeft.No ? StringFormatFlags.NoClip : StringFormatFlags.NoClip | StringFormatFlags.DirectionRightToLeft);
            stringFormat.LineAlignment = (this.RightToLeft == RightToLeft.No ? StringAlignment.Near : StringAlignment.Far);
            graphics.DrawString(headingText, headingFont, headingTextBrush, stringRect, stringFormat);
          }
        }
      }
      finally
      {
        if (workingPath != null)
          workingPath.Dispose();
        // The path is disposed here even if a fill throws. Resetting the clip to the whole
        // rectangle lets the border, drawn next, reach outside the polygon.
        graphics.SetClip(drawRect);
      }

      // Border
      ControlBorder.DrawBorder(graphics, drawRect, border,
        ControlBorder.BorderColor(theme),
        Color.Transparent);
    }
  }
}
