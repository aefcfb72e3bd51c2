using System;
using System.Collections.Generic;

namespace DravoVanSoftware.Common.Visuals
{
    /// <summary>
    /// A page shown in the host's detail area or settings, such as the options page a custom data type
    /// hands out (Fitness.CustomData.CustomDataTypeUI.IUIHandler). This library only passes it on.
    /// </summary>
    public interface IDetailPage : IDialogPage
    {
        /// <summary>
        /// Stable id of the page.
        /// </summary>
        Guid Id { get; }
        /// <summary>
        /// Whether the page's menu entry can be chosen.
        /// </summary>
        bool MenuEnabled { get; }
        /// <summary>
        /// Where the host lists the page in its menus; null for the default place.
        /// </summary>
        IList<string> MenuPath { get; }
        /// <summary>
        /// Whether the page has a menu entry.
        /// </summary>
        bool MenuVisible { get; }
        /// <summary>
        /// Whether the page fills the detail area.
        /// </summary>
        bool PageMaximized { get; set; }
    }
}
