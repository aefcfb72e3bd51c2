namespace DravoVanSoftware.Common.Visuals.Mapping
{
    /// <summary>
    /// An item shown on a route control (a map or chart of a route), named by
    /// RouteControlEvents.ItemEventArgs. The host supplies the items.
    /// </summary>
    public interface IRouteControlItem
    {
    }
}
