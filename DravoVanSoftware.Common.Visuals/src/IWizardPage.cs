using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

namespace DravoVanSoftware.Common.Visuals
{
    /// <summary>
    /// One page of a Wizard. The wizard watches PropertyChanged for "Title", "CanPrev", "CanNext" and
    /// "CanFinish" to update its banner and buttons.
    /// </summary>
    public interface IWizardPage : INotifyPropertyChanged
    {
        /// <summary>
        /// Shown in the wizard's banner.
        /// </summary>
        string Title { get; }
        /// <summary>
        /// True when the user may go back from this page.
        /// </summary>
        bool CanPrev { get; }
        /// <summary>
        /// True when the user may go on from this page.
        /// </summary>
        bool CanNext { get; }
        /// <summary>
        /// True when the user may finish the wizard on this page.
        /// </summary>
        bool CanFinish { get; }
        /// <summary>
        /// Creates the page's control; called once, when the page is first shown.
        /// </summary>
        Control CreatePageControl();
        /// <summary>
        /// Called when the page is shown; bookmark names a place on the page, or is null.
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
