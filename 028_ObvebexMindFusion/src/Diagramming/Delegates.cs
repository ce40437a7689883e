/*
 * Delegate types for making a node's outline path from its bounds, testing an item against a
 * rectangle, style-change callbacks and visiting items or nodes.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Obvebex.MindFusion.Diagramming
{
	public delegate GraphicsPath CreatePathDelegate(RectangleF nodeBounds);

	internal delegate bool ItemRectFunction(DiagramItem item, RectangleF rect);

	internal delegate void StylePropertyChangedCallback(object sender, StylePropertyChangedInfo e);

	internal delegate void VisitItem(DiagramItem item);

	public delegate bool VisitNode(DiagramNode node, DiagramItem relatedItem);
}
