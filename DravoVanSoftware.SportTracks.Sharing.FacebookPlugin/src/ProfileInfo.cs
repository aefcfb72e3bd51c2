using System;

namespace DravoVanSoftware.SportTracks.Sharing.FacebookPlugin
{
    /// <summary>
    /// The Facebook account a logbook is logged in with: its access token, user id, name and
    /// picture address. Every value is an empty string until set, as the settings write them as
    /// XML attributes.
    /// </summary>
    public class ProfileInfo
    {
        private string accessToken = "";
        private string id = "";
        private string name = "";
        private string profilePictureUrl = "";

        public string AccessToken
        {
            get { return accessToken; }
            set { accessToken = value; }
        }

        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string ProfilePictureUrl
        {
            get { return profilePictureUrl; }
            set { profilePictureUrl = value; }
        }

        /// <summary>
        /// True when no token is held (null or empty), so a log-in is needed before posting.
        /// </summary>
        public bool AccessTokenIsEmpty
        {
            get { return String.IsNullOrEmpty(accessToken); }
        }
    }
}
