using System.Drawing;

namespace DravoVanSoftware.Common.Visuals.Chart
{
    /// <summary>
    /// Turns axis values into tick spacing and label text (the Formatter classes).
    /// </summary>
    public interface IAxisFormatter
    {
        /// <summary>
        /// The value step between ticks so that ticks are at least minPixelSpacing pixels apart.
        /// </summary>
        double TickValueSpacing(int minPixelSpacing, double pixelsPerValue);
        /// <summary>
        /// Label of a tick at a value.
        /// </summary>
        string TickLabel(double value, Graphics graphics);
        /// <summary>
        /// Label of a single value, such as the one under the cursor.
        /// </summary>
        string ValueLabel(double value, Graphics graphics);
        /// <summary>
        /// Label of a difference between two values.
        /// </summary>
        string DiffLabel(double value, Graphics graphics);
    }
}
