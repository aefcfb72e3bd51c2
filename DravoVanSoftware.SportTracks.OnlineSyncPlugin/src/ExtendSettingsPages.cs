/*
 * Supplies the plugin's settings pages as one lazily built static list holding a single
 * SettingsPage, so every instance returns the same list and the same page.
 */
using System.Collections.Generic;
using DravoVanSoftware.Common.Visuals;
using DravoVanSoftware.Common.Visuals.Fitness;

namespace DravoVanSoftware.SportTracks.OnlineSyncPlugin
{
    class ExtendSettingsPages : IExtendSettingsPages
    {
        static IList<ISettingsPage> pages;
        public IList<ISettingsPage> SettingsPages
        {
            get
            {
                this.LoadPages();
                return pages;
            }
        }

        static SettingsPage settingsPage;
        private void LoadPages()
        {
            // The list was built on an earlier call, so it is never rebuilt.
            if (pages != null)
            {
                return;
            }
            settingsPage = new SettingsPage();
            pages = new List<ISettingsPage>();
            pages.Add(settingsPage);
        }
    }
}
