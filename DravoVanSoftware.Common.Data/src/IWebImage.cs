namespace DravoVanSoftware.Common.Data
{
    /// <summary>
    /// An image kept on the web.
    /// </summary>
    public interface IWebImage
    {
        string ReferenceId { get; }
        string Url { get; }
    }
}
