using System.Drawing;

namespace DravoVanSoftware.Common.Visuals
{
    /// <summary>
    /// Draws the background of an ActionBanner in each of its header styles (ActionBanner.DefaultRenderer).
    /// </summary>
    public interface IActionBannerRenderer
    {
        /// <summary>
        /// Draws a banner of style Header1.
        /// </summary>
        void DrawHeader1(ActionBanner banner, Graphics graphics, ITheme theme, Rectangle drawRect);
        /// <summary>
        /// Draws a banner of style Header2.
        /// </summary>
        void DrawHeader2(ActionBanner banner, Graphics graphics, ITheme theme, Rectangle drawRect);
        /// <summary>
        /// Draws a banner of style Header3.
        /// </summary>
        void DrawHeader3(ActionBanner banner, Graphics graphics, ITheme theme, Rectangle drawRect);
    }
}
