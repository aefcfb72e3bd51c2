/*
 * A WinForms control that draws a segmented progress bar: a rounded, bordered background, then a
 * row of fixed-width bars, each filled with a solid color and overlaid with a translucent vertical
 * gradient. Setting Percent clamps it to 0..1 and repaints. StartAnimation and StopAnimation
 * enable and disable a timer that steps the stored value and wraps it to zero, and both paths are
 * drawn by the same OnPaint.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DravoVanSoftware.Common.Visuals
{
  /*
   * To use: 
   *   1) StartAnimation
   *   2) Change Percent as often as desired
   *      Note: Every time value changes, the progress bar is redrawn
   *   3) StopAnimation
   */
  public class ProgressBar : System.Windows.Forms.UserControl
  {
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Timer timer;

    private ITheme theme = DefaultTheme.Instance();
    private Color backColor = Color.FromKnownColor(KnownColor.Window);
    private Color borderColor = ControlBorder.Border;
    private Color barColor = Color.Blue;
    private float percent = 0.0f;
    private int barWidth = 6;

    public ProgressBar()
    {
      SetStyle(ControlStyles.SupportsTransparentBackColor, true);
      SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
      InitializeComponent();
      // The control's own background is transparent; the color kept in backColor is instead passed
      // to the border drawing in OnPaintBackground.
      base.BackColor = Color.Transparent;
      this.ResizeRedraw = true;
      this.timer.Tick += new System.EventHandler(this.timer_Tick);
    }

    #region Public Properties
    /// <summary>
    /// This hides Control.BackColor rather than overriding it, so a caller holding a Control
    /// reference sets the base color, not this field.
    /// </summary>
    public Color BackColor
    {
      set
      {
        if (this.backColor != value)
        {
          this.backColor = value;
          this.Invalidate();
        }
      }
      get
      {
        return this.backColor;
      }
    }

    public float Percent
    {
      set
      {
        // Out-of-range values are clamped rather than rejected: 1.3 becomes 1.0 and -0.2 becomes
        // 0.
        value = Math.Max(0.0f, Math.Min(1.0f, value));

        if (this.percent != value)
        {
          this.percent = value;
          this.Invalidate();
        }
      }
      get
      {
        return this.percent;
      }
    }

    public int AnimateSpeedMs
    {
      set
      {
        this.timer.Interval = value;
      }
      get
      {
        return this.timer.Interval;
      }
    }
    #endregion

    public virtual void ThemeChanged(ITheme visualTheme)
    {
      this.theme = DefaultTheme.Instance(visualTheme);
      this.borderColor = theme.Border;
      this.backColor = theme.Window;
      this.barColor = theme.MainHeader;
      Invalidate();
    }

    public void StartAnimation()
    {
      timer.Enabled = true;
    }

    public void StopAnimation()
    {
      timer.Enabled = false;
    }

    protected override void OnPaintBackground(PaintEventArgs e)
    {
      base.OnPaintBackground(e);
      ControlBorder.DrawBorder(e.Graphics, this.ClientRectangle,
        ControlBorder.Style.SmallRound,
        this.borderColor,
        this.backColor);
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);

      // At zero only the background and border are drawn.
      if (percent == 0.0f)
      {
        return;
      }

      // For the default width of 203: (203 - 5) / 7 = 28 bars.
      int totalBars = ((Width - 1 - 5 + 1) / (barWidth + 1));

      int i = 3;
      using (Brush barBrush = new SolidBrush(barColor))
      using (Brush barBrushGrad = new System.Drawing.Drawing2D.LinearGradientBrush(new Rectangle(0, 4, barWidth, Math.Max(1, Height - 4 - 4 - 2)), Color.FromArgb(180, theme.SubHeader), Color.Transparent, System.Drawing.Drawing2D.LinearGradientMode.Vertical))
      {
        // Each bar is drawn only while its midpoint lies below percent. With 28 bars and percent
        // 0.5, bar k has midpoint (2k+1)/56, so bars 0 to 13 are drawn: 14 in all.
        float p = (1.0f / totalBars) / 2;
        for (int bar = 0; bar < totalBars && p < this.percent; p += 1.0f / totalBars, bar++)
        {
          e.Graphics.FillRectangle(barBrush, i, 3, barWidth, Height - 3 - 3);
          e.Graphics.FillRectangle(barBrushGrad, i, 3 + 1, barWidth, Height - 3 - 3 - 4);
          i += barWidth + 1;
        }
      }
    }

    private void timer_Tick(object sender, EventArgs e)
    {
      // The Percent setter is skipped, so there is no clamping. At the default 200 ms interval,
      // the value wraps to zero after about 20 ticks, roughly four seconds.
      this.percent += 0.05f;

      if (this.percent > 0.99)
      {
        this.percent = 0.0f;
      }

      Invalidate();
    }

    #region Component Designer generated code
    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      // components owns the timer, so disposing it also disposes the timer.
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
      this.components = new System.ComponentModel.Container();
      this.timer = new System.Windows.Forms.Timer(this.components);
      this.SuspendLayout();
      // 
      // timer
      // 
      this.timer.Interval = 200;
      // 
      // ProgressBar
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Name = "ProgressBar";
      this.Size = new System.Drawing.Size(203, 20);
      this.ResumeLayout(false);
    }
    #endregion
  }
}
