/*
 * Implements the sharing connector this plugin offers to the host: a fixed Id and name, the stored
 * profile details, an enable switch and the settings dialog. Each call that needs settings reloads
 * them from the logbook it is given instead of keeping them.
 */
using System;
using DravoVanSoftware.Common.Visuals.Fitness;
using DravoVanSoftware.Common.Data.Fitness;

namespace DravoVanSoftware.SportTracks.Sharing.TwitterPlugin
{
  public class TwitterConnector : ISharingServiceConnector
  {

    #region ISharingServiceConnector Members

    public Guid Id
    {
      get { return new Guid("823dff55-91fc-4326-8f8b-360317b63594"); }
    }

    public string Name
    {
      get { return "Twitter"; }
    }

    public void GetUserInfo(ILogbook logbook, out string username, out string profilename, out string profileurl)
    {
      LogbookConfigurationSettings settings = LogbookConfigurationSettings.LoadSettings(logbook);

      username = settings.ProfileInfo.Username;
      profilename = settings.ProfileInfo.Name;
      profileurl = settings.ProfileInfo.ProfilePictureUrl;
    }

    public void SetEnabled(ILogbook logbook, bool enabled)
    {
      // The logbook argument is ignored; the flag is static, so it applies to every logbook.
      ShareActivityToTwitterAction.SharingEnabled = enabled;
    }

    public void OpenSettingsDialog(ILogbook logbook)
    {
      LogbookConfigurationSettings settings = LogbookConfigurationSettings.LoadSettings(logbook);

      TwitterSettingsDialog dialog = new TwitterSettingsDialog();

      dialog.SetConfigurationSettings(settings);
      dialog.ThemeChanged(Plugin.Instance.Application.VisualTheme);
      // Settings are written back only when the dialog closes with OK; any other result leaves the
      // stored XML unchanged.
      if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK) settings.SaveSettings();
    }
    #endregion
  }
}
