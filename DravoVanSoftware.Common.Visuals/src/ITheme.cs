using System.Drawing;

namespace DravoVanSoftware.Common.Visuals
{
    /// <summary>
    /// The colors of a visual theme. Every themed control takes one in ThemeChanged; DefaultTheme
    /// maps them to the system colors.
    /// </summary>
    public interface ITheme
    {
        /// <summary>
        /// Background of windows and lists.
        /// </summary>
        Color Window { get; }
        /// <summary>
        /// Background of controls.
        /// </summary>
        Color Control { get; }
        /// <summary>
        /// Text drawn on Window or Control.
        /// </summary>
        Color ControlText { get; }
        /// <summary>
        /// Borders of controls and separators.
        /// </summary>
        Color Border { get; }
        /// <summary>
        /// Background of a main header (banner style Header1).
        /// </summary>
        Color MainHeader { get; }
        /// <summary>
        /// Text on MainHeader.
        /// </summary>
        Color MainHeaderText { get; }
        /// <summary>
        /// Background of a sub header (banner styles Header2 and Header3).
        /// </summary>
        Color SubHeader { get; }
        /// <summary>
        /// Text on SubHeader.
        /// </summary>
        Color SubHeaderText { get; }
        /// <summary>
        /// Background of selected rows and items.
        /// </summary>
        Color Selected { get; }
        /// <summary>
        /// Text on Selected.
        /// </summary>
        Color SelectedText { get; }
        /// <summary>
        /// Background of the item under the mouse.
        /// </summary>
        Color Highlight { get; }
        /// <summary>
        /// Text on Highlight.
        /// </summary>
        Color HighlightText { get; }
        /// <summary>
        /// Display name of the theme.
        /// </summary>
        string Name { get; }
        /// <summary>
        /// Stable id of the theme, the same on every call.
        /// </summary>
        string ReferenceId { get; }
    }
}
