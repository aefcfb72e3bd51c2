namespace DravoVanSoftware.SportTracks.Sharing.TwitterPlugin
{
  /// <summary>
  /// The Twitter account a logbook is signed in with: its names, picture and the OAuth token the
  /// relay issued for it. Every value starts empty; OAuthToken is never null.
  /// </summary>
  public class ProfileInfo
  {
    private string name = "";
    private string username = "";
    private string profilePictureUrl = "";
    private OAuthTokenInfo oauthToken = OAuthTokenInfo.Empty;

    /// <summary>
    /// The account's display name.
    /// </summary>
    public string Name
    {
      get { return name; }
      set { name = value; }
    }

    /// <summary>
    /// The account's screen name.
    /// </summary>
    public string Username
    {
      get { return username; }
      set { username = value; }
    }

    public string ProfilePictureUrl
    {
      get { return profilePictureUrl; }
      set { profilePictureUrl = value; }
    }

    /// <summary>
    /// Its fields are set in place by the settings and the service.
    /// </summary>
    public OAuthTokenInfo OAuthToken
    {
      get { return oauthToken; }
    }

    /// <summary>
    /// Forgets the account: names, picture and token become empty (signing out).
    /// </summary>
    public void Clear()
    {
      name = "";
      username = "";
      profilePictureUrl = "";
      oauthToken = OAuthTokenInfo.Empty;
    }
  }
}
