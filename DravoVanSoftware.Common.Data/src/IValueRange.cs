namespace DravoVanSoftware.Common.Data
{
    /// <summary>
    /// A closed range from <see cref="Lower"/> to <see cref="Upper"/>.
    /// </summary>
    public interface IValueRange<T>
    {
        T Lower { get; }
        T Upper { get; }
    }
}
