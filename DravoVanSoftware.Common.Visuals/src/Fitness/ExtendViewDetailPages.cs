namespace DravoVanSoftware.Common.Visuals.Fitness
{
    /// <summary>
    /// Holds only the Location enum, which says where an extension's chart sits in a detail view.
    /// </summary>
    public class ExtendViewDetailPages
    {
        /// <summary>
        /// Location where the chart will be displayed in a detail view
        /// </summary>
        public enum Location
        {
            /// <summary>
            /// Display the chart on the left of the view
            /// </summary>
            LeftDetail,
            /// <summary>
            /// Display the chart on the right of the view
            /// </summary>
            RightDetail,
            /// <summary>
            /// Display the chart on the bottom of the view
            /// </summary>
            Bottom
        }
    }
}
