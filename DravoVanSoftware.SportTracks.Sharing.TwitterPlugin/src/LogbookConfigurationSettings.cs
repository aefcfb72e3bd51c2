/*
 * Loads and saves per-logbook settings as a small XML string stored in the logbook under the
 * plugin's Id: the signed-in profile, its OAuth token and two default tweet templates.
 * LoadSettings builds the object by reading that XML, and SaveSettings writes a fresh document
 * back. Templates start from the localized resource defaults and are stored only when they differ,
 * so untouched templates keep following the UI language.
 */
using System;
using System.Xml;
using System.Diagnostics;
using DravoVanSoftware.Common.Data.Fitness;

namespace DravoVanSoftware.SportTracks.Sharing.TwitterPlugin
{

  public class LogbookConfigurationSettings
  {

    /// <summary>
    /// Written as the root's version attribute; loading parses it but does not use the result.
    /// </summary>
    private const int version = 1;
    private ILogbook logbook;

    #region xml tags

    /// <summary>
    /// Attribute and element names of the stored XML; loading relies on the same names, so changing
    /// them leaves earlier saved settings unreadable.
    /// </summary>
    private class xmlTags
    {
      public const string root = "twitter";
      public const string version = "v";

      public const string settings = "s";

      public const string name = "n";
      public const string username = "u";
      public const string profileurl = "p";
      public const string token = "t";
      public const string tokensecret = "ts";

      public const string tweettemplate_single = "tts";
      public const string tweettemplate_multiple = "ttm";

    }
    #endregion

    public static LogbookConfigurationSettings LoadSettings(ILogbook logbook)
    {
      return new LogbookConfigurationSettings(logbook);
    }

    private ProfileInfo profileInfo = new ProfileInfo();
    public ProfileInfo ProfileInfo
    {
      get { return profileInfo; }
    }

    private string defaultTweetTemplateSingle;
    public string DefaultTweetTemplateSingle
    {
      get { return defaultTweetTemplateSingle; }
      set { defaultTweetTemplateSingle = value; }
    }

    private string defaultTweetTemplateMultiple;
    public string DefaultTweetTemplateMultiple
    {
      get { return defaultTweetTemplateMultiple; }
      set { defaultTweetTemplateMultiple = value; }
    }

    private LogbookConfigurationSettings(ILogbook logbook)
    {
      this.logbook = logbook;

      defaultTweetTemplateSingle = ResourceLookup.SendTweetDialog_DefaultMessageTemplateSingle;
      defaultTweetTemplateMultiple = ResourceLookup.SendTweetDialog_DefaultMessageTemplateMultiple;

      // A missing or empty extension text leaves an empty profile and the default templates.
      string xmltext = logbook.GetExtensionText(Plugin.Instance.Id);
      if ((xmltext != null) && (xmltext.Length > 0))
      {
        try
        {
          XmlDocument doc = new XmlDocument();
          // With a null resolver, the parser does not fetch external DTDs or entities.
          doc.XmlResolver = null;

          doc.LoadXml(xmltext);
          XmlElement root = doc.DocumentElement;

          try { XmlConvert.ToInt32(root.GetAttribute(xmlTags.version)); }
          catch {}
          
          // A missing settings element makes this null, so the next line throws and the catch
          // below keeps whatever was read up to that point.
          XmlElement twitterElement = (XmlElement) root.SelectSingleNode(xmlTags.settings);
          profileInfo.Name = twitterElement.GetAttribute(xmlTags.name);
          profileInfo.Username = twitterElement.GetAttribute(xmlTags.username);
          profileInfo.ProfilePictureUrl = twitterElement.GetAttribute(xmlTags.profileurl);
          profileInfo.OAuthToken.Token = twitterElement.GetAttribute(xmlTags.token);
          profileInfo.OAuthToken.TokenSecret = twitterElement.GetAttribute(xmlTags.tokensecret);

          string text = root.GetAttribute(xmlTags.tweettemplate_single);
          if (text.Length > 0) defaultTweetTemplateSingle = text;

          text = root.GetAttribute(xmlTags.tweettemplate_multiple);
          if (text.Length > 0) defaultTweetTemplateMultiple = text;
        }
        catch (Exception ex)
        {
          // Any parse or read failure is only traced, and the object is still returned with the
          // values read before the failure.
          Trace.WriteLine(ex.Message);
        }          
      }

    }

    public void SaveSettings()
    {
      XmlDocument doc = new XmlDocument();
      XmlElement root = doc.CreateElement(xmlTags.root);
      root.SetAttribute(xmlTags.version, XmlConvert.ToString(version));

      XmlElement twitterElement = doc.CreateElement(xmlTags.settings);
      root.AppendChild(twitterElement);
      twitterElement.SetAttribute(xmlTags.name, profileInfo.Name);
      twitterElement.SetAttribute(xmlTags.username, profileInfo.Username);
      twitterElement.SetAttribute(xmlTags.profileurl, profileInfo.ProfilePictureUrl);
      twitterElement.SetAttribute(xmlTags.token, profileInfo.OAuthToken.Token);
      twitterElement.SetAttribute(xmlTags.tokensecret, profileInfo.OAuthToken.TokenSecret);

      // Compares against the current localized default, so an unchanged template is left out and a
      // later UI language shows its own default.
      if (defaultTweetTemplateSingle !=
        ResourceLookup.SendTweetDialog_DefaultMessageTemplateSingle)
      {
        root.SetAttribute(xmlTags.tweettemplate_single, defaultTweetTemplateSingle);
      }

      if (defaultTweetTemplateMultiple !=
        ResourceLookup.SendTweetDialog_DefaultMessageTemplateMultiple)
      {
        root.SetAttribute(xmlTags.tweettemplate_multiple, defaultTweetTemplateMultiple);
      }
      
      // Replaces the whole stored text, so nothing from the previous XML survives unless it was
      // written above.
      logbook.SetExtensionText(Plugin.Instance.Id, root.OuterXml);
    }

  }


}
