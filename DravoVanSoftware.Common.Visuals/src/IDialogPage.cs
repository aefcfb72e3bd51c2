using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

namespace DravoVanSoftware.Common.Visuals
{
    /// <summary>
    /// A page the host shows in one of its dialogs or panes, such as a settings page or a detail
    /// page. The host creates the page's control once, then calls ShowPage and HidePage as the page
    /// comes and goes.
    /// </summary>
    public interface IDialogPage : INotifyPropertyChanged
    {
        /// <summary>
        /// Short name, as in a list of pages.
        /// </summary>
        string PageName { get; }
        /// <summary>
        /// Shown above the page.
        /// </summary>
        string Title { get; }
        /// <summary>
        /// The page's state for the host's status line; null for none.
        /// </summary>
        IPageStatus Status { get; }
        /// <summary>
        /// Creates (or returns) the page's control.
        /// </summary>
        Control CreatePageControl();
        /// <summary>
        /// Called when the page is shown; bookmark names a place on the page, or is empty.
        /// </summary>
        void ShowPage(string bookmark);
        /// <summary>
        /// Called before the page is left; false keeps it shown.
        /// </summary>
        bool HidePage();
        /// <summary>
        /// Applies a theme to the page's control.
        /// </summary>
        void ThemeChanged(ITheme visualTheme);
        /// <summary>
        /// Applies a UI culture to the page's texts.
        /// </summary>
        void UICultureChanged(CultureInfo culture);
    }
}
