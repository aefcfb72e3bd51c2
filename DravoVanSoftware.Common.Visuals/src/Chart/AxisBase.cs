/*
 * Holds the state shared by chart axes: label, formatter, origin and scale limits, tick size,
 * grid-line flag, stripes, markers and the bounds set during layout. Most setters call
 * chart.Refresh so the change is redrawn at once, while LabelColor, Data and SmartZoom only store
 * the value. Derived axes turn values into pixels from originValue and pixelsPerValue.
 */
using System; 
using System.Collections.Generic; 

namespace DravoVanSoftware.Common.Visuals.Chart {
  public class AxisBase {
    protected ChartBase chart;
    protected string label = "";
    protected IAxisFormatter formatter = new Formatter.General();
    protected System.Drawing.Color labelColor = System.Drawing.Color.Black;
    protected double originValue = 0;
    protected double minOriginValue = double.NegativeInfinity;
    protected double maxOriginFarValue = double.PositiveInfinity;
    protected int pixelMargin = 0;
    protected double pixelsPerValue = 1;
    protected int tickSize = 4;
    protected bool bChartLines = true;
    protected IList<AxisStripe> stripes = new List<AxisStripe>();  
    protected System.Drawing.Rectangle bounds;
    protected object data;
    protected bool smartZoom = false;
    protected IList<AxisMarker> markers = new List<AxisMarker>();
    public AxisBase(ChartBase chart) { 
      this.chart = chart; 
    }

    public string Label {
      get { return label; }
      set { label = value; chart.Refresh(); }
    }
    public IAxisFormatter Formatter {
      get { return formatter; }
      set { formatter = value; chart.Refresh(); }
    }
    public System.Drawing.Color LabelColor {
      get { return labelColor; }
      set { labelColor = value; }
    }
    public double OriginValue {
      get { return originValue; }
      // Clamped from below only. With a MinOriginValue of 0, a request of -5 stores 0.
      set { originValue = Math.Max (minOriginValue, value); chart.Refresh(); }
    }
    public double MinOriginValue {
      get { return minOriginValue; }
      set { minOriginValue = value; chart.Refresh(); }
    }
    public double MaxOriginFarValue {
      get { return maxOriginFarValue; }
      set { maxOriginFarValue = value; chart.Refresh(); }
    }
    public int PixelMargin {
      get { return pixelMargin; }
    }
    public double PixelsPerValue {
      get { return pixelsPerValue; }
      // Floored at 1e-11 so the scale stays positive and the divisions by it in axis code never
      // divide by zero or flip direction.
      set { pixelsPerValue = Math.Max (1e-11, value); chart.Refresh(); }
    }
    public int TickSize {
      get { return tickSize; }
      set { tickSize = value; chart.Refresh(); }
    }
    public bool ChartLines {
      get { return bChartLines; }
      set { bChartLines = value; chart.Refresh(); }
    }
    /// <summary>
    /// Stripes and Markers return the live lists. Adding to them does not refresh the chart.
    /// </summary>
    public IList<AxisStripe> Stripes {
      get { return stripes; }
    }
    public System.Drawing.Rectangle Bounds {
      get { return bounds; }
    }
    public Object Data {
      get { return data; }
      set { data = value; }
    }
    public bool SmartZoom {
      get { return smartZoom; }
      set { smartZoom = value; }
    }
    public IList<AxisMarker> Markers {
      get { return markers; }
    }

  }
}
