/*
 * Pairs an event-argument type, which wraps one route-control item read-only after construction,
 * with the delegate signature that handlers receiving it must match.
 */
namespace DravoVanSoftware.Common.Visuals.Mapping
{
    public class RouteControlEvents
    {
        public class ItemEventArgs
        {
            public ItemEventArgs(IRouteControlItem item)
            {
                this.item = item;
            }
            private IRouteControlItem item;
            public IRouteControlItem Item
            {
                get { return item; }
            }
        }

        public delegate void ItemEventHandler(object sender, ItemEventArgs e);
    }
}
