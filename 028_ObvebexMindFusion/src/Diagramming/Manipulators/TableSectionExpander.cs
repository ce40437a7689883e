using System.Drawing;
using System.Drawing.Drawing2D;

using Obvebex.MindFusion.Drawing;


namespace Obvebex.MindFusion.Diagramming.Manipulators
{
    #region TableSectionExpander

    /// <summary>
    /// Represents a manipulator, used to expand/collapse table rows group.
    /// </summary>
    /// <remarks>This class must not be used directly, use <see cref="Controller"/>-derived classes
    /// to provide clients with interface to manipulate diagram items.
    /// </remarks>
    internal class TableSectionExpander : Manipulator
    {
        /// <summary>
        /// rowIndex is fixed at construction and has to stay a valid index into table.Rows until
        /// the click arrives.
        /// </summary>
        public TableSectionExpander(DiagramItem item, int rowIndex)
            : base(item)
        {
            this.rowIndex = rowIndex;
        }

        int rowIndex;

        /// <summary>
        /// Draws this manipulator.
        /// </summary>
        /// <param name="graphics">The <see cref="Obvebex.MindFusion.Drawing.IGraphics"/> to draw on.</param>
        public override void Draw(IGraphics graphics)
        {
       }

        /// <summary>
        /// Enlarges the specified rectangle, if necessary, to cover
        /// space occupied by this manipulator.
        /// </summary>
        /// <param name="rect">Rectangle to enlarge.</param>
        public override void AddToRepaintRect(ref RectangleF rect)
        {
      
        }

        /// <summary>
        /// Performs handling of the <see cref="Control.Click"/> event.
        /// </summary>
        /// <param name="point">Position of the last mouse click.</param>
        public override void OnClick(PointF point)
        {
            TableNode table = (TableNode)Item;
            TableNode.Row row = table.Rows[rowIndex];

            // Toggles the row's section. The event goes out only while the table belongs to a
            // diagram, and it carries the new state.
            row.Expanded = !row.Expanded;
            if (table.Parent != null)
                table.Parent.RaiseTableSectionEvent(table, rowIndex, row.Expanded);
        }


        public override bool HitTest(PointF pt)
        {
            // Always false, and Draw paints nothing, so this manipulator never claims a point on
            // its own.
            return false;
        }


        /// <summary>
        /// Checks whether this manipulator supports clipping.
        /// </summary>
        /// <returns>True, if this manipulator supports clipping.</returns>
        public override bool SupportClipping()
        {
            // Opposite of Scroller, which allows clipping.
            return false;
        }
    }
    #endregion
}
