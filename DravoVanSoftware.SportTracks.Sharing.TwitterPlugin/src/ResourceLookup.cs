/*
 * Returns localized UI strings by key: each property passes a fixed resource name to GetString.
 * GetString picks a resource variant from the current thread's UI culture at the time of each
 * read. Nothing is cached, so a change of culture on the thread takes effect on the next access.
 */
using System;
using System.Threading;
using DravoVanSoftware.SportTracks.Sharing.TwitterPlugin.Properties;

namespace DravoVanSoftware.SportTracks.Sharing.TwitterPlugin
{
  internal class ResourceLookup
  {
    internal static string ShareActivityToTwitterAction_Title
    {
      get { return GetString("ShareActivityToTwitterAction_Title"); }
    }
    
    internal static string ShareActivityToTwitterAction_ConnectError
    {
      get { return GetString("ShareActivityToTwitterAction_ConnectError"); }
    }

    internal static string ShareActivityToTwitterAction_SendError
    {
      get { return GetString("ShareActivityToTwitterAction_SendError"); }
    }

    internal static string ShareActivityToTwitterAction_Success
    {
      get { return GetString("ShareActivityToTwitterAction_Success"); }
    }
    
    internal static string TwitterService_ErrorAProblemOccurred
    {
      get { return GetString("TwitterService_ErrorAProblemOccurred"); }
    }
    
    internal static string TwitterService_ErrorLoginProblem
    {
      get { return GetString("TwitterService_ErrorLoginProblem"); }
    }

    internal static string TwitterService_ErrorNullStatus
    {
      get { return GetString("TwitterService_ErrorNullStatus"); }
    }

    internal static string SendTweetDialog_Title
    {
      get { return GetString("SendTweetDialog_Title"); }
    }
    
    internal static string SendTweetDialog_addLabel_Text
    {
      get { return GetString("SendTweetDialog_addLabel_Text"); }
    }
    
    internal static string SendTweetDialog_DefaultMessageTemplateSingle
    {
      get { return GetString("SendTweetDialog_DefaultMessageTemplateSingle"); }
    }
    
    internal static string SendTweetDialog_DefaultMessageTemplateMultiple
    {
      get { return GetString("SendTweetDialog_DefaultMessageTemplateMultiple"); }
    }
    
    internal static string TwitterSettingsDialog_Title
    {
      get { return GetString("TwitterSettingsDialog_Title"); }
    }
    
    internal static string TwitterSettingsDialog_signOutButton_Text
    {
      get { return GetString("TwitterSettingsDialog_signOutButton_Text"); }
    }
    
    internal static string TwitterSettingsDialog_signInButton_Text
    {
      get { return GetString("TwitterSettingsDialog_signInButton_Text"); }
    }
    
    internal static string TwitterSettingsDialog_singleActivityDefaultLabel_Text
    {
      get { return GetString("TwitterSettingsDialog_singleActivityDefaultLabel_Text"); }
    }
    
    internal static string TwitterSettingsDialog_multipleActivitiesDefaultLabel_Text
    {
      get { return GetString("TwitterSettingsDialog_multipleActivitiesDefaultLabel_Text"); }
    }
    
    internal static string LoginDialog_Timeout_Text
    {
      get { return GetString("LoginDialog_Timeout_Text"); }
    }

    /// <summary>
    /// Tries the key prefixed by language and region, then by language alone, then the bare key.
    /// Example: culture "fr-CA" with id "X" tries "fr_CA_X", then "fr_X", then "X", and finally
    /// returns "[MISSING: X]", so a gap shows in the UI instead of a null. Only the first two name
    /// parts are used, and the invariant culture's empty name gives one empty part, so it tries
    /// "_X" before "X".
    /// </summary>
    internal static string GetString(string resourceId)
    {
      string fullLanguage = Thread.CurrentThread.CurrentUICulture.Name;
      string[] lang = fullLanguage.Split('-');

      // Try full culture name (language + country)
      string localized = null;
      if (lang.Length > 1) localized = Resources.ResourceManager.GetString(lang[0] + "_" + lang[1] + "_" + resourceId);
      // Then try with just language
      if (localized == null && lang.Length > 0) localized = Resources.ResourceManager.GetString(lang[0] + "_" + resourceId);
      // Then fall back on English
      if (localized == null) localized = Resources.ResourceManager.GetString(resourceId);

      // And if nothing is found, just indicate there is a lookup problem
      if (localized == null) localized = "[MISSING: " + resourceId + "]";

      return localized;
    }
  }
}
