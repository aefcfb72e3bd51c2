namespace DravoVanSoftware.Common.Visuals.Fitness
{
    /// <summary>
    /// The host's view of the activity categories; its selection is the categories chosen.
    /// </summary>
    public interface IActivityCategoryView
    {
        ISelectionProvider SelectionProvider { get; }
    }
}
