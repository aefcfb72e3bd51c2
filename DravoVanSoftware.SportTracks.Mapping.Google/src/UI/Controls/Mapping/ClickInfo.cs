using System.Windows.Forms;
using System;
using System.Drawing;

namespace DravoVanSoftware.SportTracks.UI.Controls.Mapping
{
  /// <summary>
  /// Utility class to help track single and double clicks. 
  /// 
  /// Unfortunately, Google Maps itself will send a double click event if a user double clicks and then
  /// quickly drags. We just need the pure double click events for our purposes, so we use this class 
  /// to filter out events that include drags
  /// </summary>
  class ClickInfo
  {
    /// <summary>
    /// Ticks of the last recorded click.
    /// </summary>
    private long clickTime;
    private Rectangle clickRect = Rectangle.Empty;

    public ClickInfo()
    {
    }

    /// <summary>
    /// Record a click
    /// </summary>
    /// <param name="clickTime">Time of click</param>
    /// <param name="args">Event args</param>
    public void RecordClick(DateTime clickTime, MouseEventArgs args)
    {
      this.clickTime = clickTime.Ticks;
      // The rectangle is centered on the click and sized by the system double-click size. For
      // example, 4x4 at (100,50) spans X 98 to 101 and Y 48 to 51, since Contains excludes the
      // right and bottom edges.
      Size fullDouble = SystemInformation.DoubleClickSize;

      // We have to match the full double click rect and time for this to be considered a double click
      clickRect = new Rectangle(args.X - fullDouble.Width / 2, args.Y - fullDouble.Height / 2, fullDouble.Width, fullDouble.Height);
    }

    /// <summary>
    /// Given a click event, determine if we should treat it as a double click
    /// </summary>
    /// <param name="clickTime">Time of click</param>
    /// <param name="args">Event args</param>
    public bool IsDoubleClick(DateTime clickTime, MouseEventArgs args)
    {
      // Empty until the first RecordClick. IsDoubleClick never clears the recorded click; only
      // RecordClick replaces it.
      if (clickRect.IsEmpty) return false;

      // Check to see if we are outside the double click time
      if ((clickTime.Ticks - this.clickTime) / TimeSpan.TicksPerMillisecond > SystemInformation.DoubleClickTime) return false;

      // We have to match the full double click rect and time for this to be considered a double click
      return clickRect.Contains(args.Location);
    }
  }
}
