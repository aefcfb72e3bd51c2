using System.Drawing;

namespace DravoVanSoftware.Common.Visuals
{
    /// <summary>
    /// A column that a list can show, as offered in ListColumnsArranger.
    /// </summary>
    public interface IListColumnDefinition
    {
        /// <summary>
        /// Unique id of the column.
        /// </summary>
        string Id { get; }
        /// <summary>
        /// Header text of the column for the list whose column set is given by columnId.
        /// </summary>
        string Text(string columnId);
        /// <summary>
        /// Name of the group the column is listed under.
        /// </summary>
        string GroupName { get; }
        /// <summary>
        /// Default width in pixels.
        /// </summary>
        int Width { get; }
        /// <summary>
        /// Alignment of the column's values.
        /// </summary>
        StringAlignment Align { get; }
    }
}
