using System.Drawing;
using System.Drawing.Drawing2D;

namespace Obvebex.MindFusion.Diagramming
{
	/// <summary>
	/// Represents a node being dragged in a diagram.
	/// </summary>
    public class DraggedNode
    {
        /// <summary>
        /// Initializes a new instance of the DraggedNode class.
        /// </summary>
        /// <param name="node">The DiagramNode being dragged.</param>
        /// <param name="size">Size of the DiagramNode being dragged.</param>
        public DraggedNode(DiagramNode node, SizeF size)
            : this(node, size, "")
        {
        }

        /// <summary>
        /// Initializes a new instance of the DraggedNode class.
        /// </summary>
        /// <param name="node">The DiagramNode being dragged.</param>
        /// <param name="size">Size of the DiagramNode being dragged.</param>
        /// <param name="label">Label, associated with the node.</param>
        public DraggedNode(DiagramNode node, SizeF size, string label)
        {
            // The short constructor passes an empty label, so Label is never null from it.
            Node = node;
            Size = size;
            Label = label;
        }

        /// <summary>
        /// Gets or sets the node being dragged.
        /// </summary>
        public DiagramNode Node
        {
            get { return node; }
            set { node = value; }
        }

        /// <summary>
        /// Gets or sets the size of the node being dragged.
        /// </summary>
        public SizeF Size
        {
            get { return size; }
            set { size = value; }
        }
    
        /// <summary>
        /// Gets or sets the label, associated with the node.
        /// </summary>
        public string Label
        {
            get { return label; }
            set { label = value; }
        }

        /// <summary>
        /// Plain holder; setters do no checks, so any field may be set to null or changed after
        /// construction.
        /// </summary>
        private DiagramNode node;
        private SizeF size;
        private string label;
    }
}
