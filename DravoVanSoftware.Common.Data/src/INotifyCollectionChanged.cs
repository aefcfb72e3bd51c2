namespace DravoVanSoftware.Common.Data
{
    /// <summary>
    /// What changed in a collection.
    /// </summary>
    public enum NotifyCollectionChangedAction
    {
        Add,
        Remove,
        Replace,
        Move,
        Reset
    }

    public delegate void NotifyCollectionChangedEventHandler<T>(object sender, NotifyCollectionChangedEventArgs<T> e);

    /// <summary>
    /// A collection that tells its listeners when its items change.
    /// </summary>
    public interface INotifyCollectionChanged<T>
    {
        event NotifyCollectionChangedEventHandler<T> CollectionChanged;
    }
}
