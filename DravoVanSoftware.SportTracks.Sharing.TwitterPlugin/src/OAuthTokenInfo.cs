/*
 * Holds an OAuth token and its secret; IsEmpty checks only the token, and Empty returns a fresh
 * blank instance on every call.
 */
namespace DravoVanSoftware.SportTracks.Sharing.TwitterPlugin
{
  public class OAuthTokenInfo
  {
    public string Token = "";
    public string TokenSecret = "";

    public static OAuthTokenInfo Empty { get { return new OAuthTokenInfo(); } }
    public bool IsEmpty { get { return Token.Length == 0; } }
    
  }
}
