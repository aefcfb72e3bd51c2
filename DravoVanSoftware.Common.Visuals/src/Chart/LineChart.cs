/*
 * Declares a line chart type that adds nothing to ChartBase beyond an empty constructor.
 */
using System.Windows.Forms;


namespace DravoVanSoftware.Common.Visuals.Chart
{    
  public class LineChart : ChartBase
  {    
    #region Constructor

    public LineChart()
    {
    }

    #endregion
  }
}
