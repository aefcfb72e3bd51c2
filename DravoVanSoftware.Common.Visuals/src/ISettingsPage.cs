using System;
using System.Collections.Generic;

namespace DravoVanSoftware.Common.Visuals
{
    /// <summary>
    /// A page of the host's settings (see Fitness.IExtendSettingsPages).
    /// </summary>
    public interface ISettingsPage : IDialogPage
    {
        /// <summary>
        /// Stable id of the page.
        /// </summary>
        Guid Id { get; }
        /// <summary>
        /// Pages listed under this one; null for none.
        /// </summary>
        IList<ISettingsPage> SubPages { get; }
    }
}
