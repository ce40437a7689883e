using System.Drawing;

namespace Obvebex.MindFusion.Layout
{
    /// <summary>
    /// Grids used for path search, each indexed by row and column.
    /// </summary>
    interface RoutingGrid
    {
        /// <summary>
        /// One byte of cost for each cell, so a cell's cost can be 0 to 255.
        /// </summary>
        byte[,] GetCostGrid();
        /// <summary>
        /// Closed and open grids hold the path nodes already done and those still to check.
        /// </summary>
        PathNode[,] GetClosedGrid();
        PathNode[,] GetOpenGrid();
        int RowCount { get; }
        int ColumnCount { get; }
    }

    /// <summary>
        /// Allows to specify the roll-off heuristic used during link routing, applicable in
        /// <see cref="SpringLayout"/> and other graph layouts.
        /// </summary>
        /// <param name="start">
        /// The predecessor of the rolling-off node. Starting from this point the distance is calculated.
        /// </param>
        /// <param name="end">
        /// The rolling-off node.
        /// </param>
        /// <returns>
        /// The distance between the two points in number of cells in the rerouting grid.
        /// </returns>
    public delegate int RouteHeuristics( Point start, Point end );

    /// <summary>
    /// Costs used to score routes, each from 0 to 255.
    /// </summary>
    public interface RoutingOptions
    {
        byte LengthCost { get; }
        byte TurnCost { get; }
        /// <summary>
        /// Size of a grid cell in diagram units; smaller cells give more cells to search.
        /// </summary>
        float GridSize { get; set; }
        byte NodeVicinityCost { get; }
        /// <summary>
        /// When true, routes may leave anchor points out.
        /// </summary>
        bool IgnoreAnchoring { get; }
    }
}
