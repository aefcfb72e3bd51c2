namespace DravoVanSoftware.Common.Visuals.Fitness
{
    /// <summary>
    /// The host's proxy settings for internet access (Util.ConnectionUtils).
    /// </summary>
    public interface IInternetSettings
    {
        /// <summary>
        /// True sends requests through the proxy.
        /// </summary>
        bool UseProxy { get; }
        /// <summary>
        /// Host name of the proxy.
        /// </summary>
        string ProxyHost { get; }
        /// <summary>
        /// Port of the proxy.
        /// </summary>
        int ProxyPort { get; }
        /// <summary>
        /// User name for the proxy, or empty for none.
        /// </summary>
        string ProxyUsername { get; }
        /// <summary>
        /// Password for the proxy.
        /// </summary>
        string ProxyPassword { get; }
    }
}
