namespace DravoVanSoftware.Common.Visuals
{
    /// <summary>
    /// The state a page reports to the host (IDialogPage.Status). The host only passes it on.
    /// </summary>
    public interface IPageStatus
    {
    }
}
