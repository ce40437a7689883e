/*
 * Treats two GraphNode wrappers as equal when they wrap the same underlying Node, so dictionaries
 * key by that node.
 */
using System;
using System.Collections.Generic;

namespace Obvebex.MindFusion.Layout
{
    internal class GraphNodeComparer : IEqualityComparer<GraphNode>
    {
        public bool Equals(GraphNode x, GraphNode y)
        {
            return object.Equals(x.Node, y.Node);
        }

        public int GetHashCode(GraphNode obj)
        {
            return obj.Node.GetHashCode();
        }
    }
}
