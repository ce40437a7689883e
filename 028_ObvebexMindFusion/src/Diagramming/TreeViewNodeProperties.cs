/*
 * Holds a tree-view node's state for undo, on top of the general node snapshot. Root items are
 * stored like child items in TreeViewItemProperties: snapshots keyed by the item instance, plus a
 * separate list recording their order, alongside the node's caption height, scroll state,
 * connection style, image, styled-text flag and shape.
 */
using System.Collections.Generic;

using Obvebex.MindFusion.Common;
using Obvebex.MindFusion.Graphs;
using Obvebex.MindFusion.Diagramming.Visitors;
using Obvebex.MindFusion.Drawing;
using Obvebex.MindFusion.Text;
using Obvebex.MindFusion.Scripting;
using System.Drawing;
using Obvebex.MindFusion.Json;
using System.Drawing.Drawing2D;
using Brush = Obvebex.MindFusion.Drawing.Brush;
using Pen = Obvebex.MindFusion.Drawing.Pen;

namespace Obvebex.MindFusion.Diagramming
{
    internal class TreeViewNodeProperties: DiagramNodeProperties
    {
        #region Constructors

        public TreeViewNodeProperties()
        {
            rootItems = new Dictionary<TreeViewItem, TreeViewItemProperties>();
            childOrder = new List<TreeViewItem>();
        }

        #endregion

        internal Dictionary<TreeViewItem, TreeViewItemProperties> rootItems;
        /// <summary>
        /// Restoring root items in the order of this list matters, because the dictionary keeps no
        /// order.
        /// </summary>
        internal List<TreeViewItem> childOrder;
        internal float captionHeight;
        internal bool scrollable;
        internal float scrollPosition;
        internal TreeViewConnectionStyle connectionStyle;
        internal Image image;
        internal bool enableStyledText;
        internal SimpleShape shape;
    }
}
