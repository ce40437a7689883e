using System.Collections.Generic;
using System.Drawing;
using Brush = Obvebex.MindFusion.Drawing.Brush;

namespace Obvebex.MindFusion.Diagramming
{
    /// <summary>
    /// Holds local extent of a <see cref="Obvebex.MindFusion.Diagramming.TreeViewItem"/>,
    /// that should be undone.
    /// </summary>
    internal class TreeViewItemProperties
    {
        #region Constructors

        /// <summary>
        /// Creates a new instance of the TreeViewItemProperties class.
        /// </summary>
        public TreeViewItemProperties()
        {
            // Built empty so that SaveProperties can fill them in without null checks.
            children = new Dictionary<TreeViewItem, TreeViewItemProperties>();
            childOrder = new List<TreeViewItem>();
        }

        #endregion

        /// <summary>
        /// Maps each direct child to its own snapshot, so a saved tree has the same shape as the
        /// live one.
        /// </summary>
        internal Dictionary<TreeViewItem, TreeViewItemProperties> children;
        /// <summary>
        /// Gives the order of the children for restoring, since the dictionary above does not keep
        /// order. Each entry must also be a key in children, or the restore lookup throws.
        /// </summary>
        internal List<TreeViewItem> childOrder;

        internal bool expanded;
        internal float height;
        internal Image image;
        internal string label;
        internal string imageUrl;
        internal Brush labelBrush;
        internal Font labelFont;
    }
}
