using System;
using System.Collections.Generic;

namespace Obvebex.MindFusion.Graphs
{
    /// <summary>
    /// Represents a planar grid drawing for non-hierarchical graphs, based on the visibility representation
    /// of plane graphs. The input graph is planarized, made biconnected and triangulated, and the vertices
    /// are then placed in canonical order, building contour lines and storing relative x offsets that are
    /// finally accumulated into absolute grid coordinates.
    /// 
    /// USAGE:
    /// drawing.VertexPoints provides a dictionary between a graph vertex and its position in grid coordinates.
    /// If the drawing is horizontal, the x and y coordinates of every vertex are swapped.
    /// 
    /// ASSUMPTIONS:
    /// 1. Expects a valid graph with 3 edges at least, which is biconnected, triangulated and without
    ///    separating triangles
    /// 2. Edges cannot be connected to their own source and target vertices, the graph have to be planar            
    /// </summary>    
    public class GridDrawing
    {
        #region Internal fields

        // original graph edge -> path of edges replacing it after planarization; used for crossings
        private readonly Dictionary<Edge, List<Edge>> nonplanarReplacement; 

        // vertex points in grid coordinates as a result of current drawing algorithm
        private readonly Dictionary<Vertex, Point> vertexPoints = new Dictionary<Vertex, Point>();

        #endregion

        #region Internal auxiliary fields
        // After computing the contour lines and updating the dx offset dictionary, we need to explicitly
        // accumulate all the children offsets to the parent downwards starting from the outermost
        // left and right vertices: left = Dictionary<vertex, left vertex>(); right = Dictionary<vertex, right vertex>()
        private Dictionary<Vertex, Vertex> left = new Dictionary<Vertex, Vertex>();        
        /// <summary>
        /// Each vertex hangs at most one child on each side, so left and right form a binary tree
        /// rooted at v1 that AccumulateOffsets walks to turn relative dx values into absolute x.
        /// </summary>
        private Dictionary<Vertex, Vertex> right = new Dictionary<Vertex, Vertex>();

        // contains delta-x offsets for each vertex which needs to be explicitly updated
        // during the contour lines construction; after proceeding to the next contour line, 
        // the offsets are explicitly accumulated down through the left and right vertices (see above)
        private Dictionary<Vertex, int> dx = new Dictionary<Vertex, int>(); 
        /// <summary>
        /// Absolute y per vertex; unlike dx it is never relative and needs no accumulation.
        /// </summary>
        private Dictionary<Vertex, int> y = new Dictionary<Vertex, int>();
        #endregion

        #region Constructor
        public GridDrawing(Graph graph, bool horizontal, bool recordVirtualPositions)
        {
            nonplanarReplacement = 
                new Dictionary<Edge, List<Edge>>();
            // Planarization fills nonplanarReplacement, so the map must exist before this call;
            // crossings become new vertices in the planar copy.
            Graph planar = graph.Planarize(nonplanarReplacement);
            List<Edge> added = planar.PlanarMakeBiconnected();
		    planar.Triangulate();

		    // The loop below reads order[0..2], so the canonical order must hold at least three
		    // vertices.
		    List<Vertex> order = planar.GetCanonicalOrder();
		    Vertex v1 = order[0];
		    Vertex v2 = order[1];
		    Vertex v3 = order[2];

            // Initial face (v1, v2, v3)
            dx[v1] = 0;
            y[v1] = 0;
            right[v1] = v3;
            left[v1] = null;

            // v2 sits one unit right of v3 and v3 one unit right of v1, giving v1=(0,0), v3=(1,1),
            // v2=(2,0) after accumulation.
            dx[v2] = 1;
            y[v2] = 0;
            right[v2] = null;
            left[v2] = null;            

            dx[v3] = 1;       
            y[v3] = 1;
            right[v3] = v2;
            left[v3] = null;

            // Build contour line with initial face (v1, v3, v2)
            List<Vertex> cl = new List<Vertex>();
            cl.Add(v1); cl.Add(v3); cl.Add(v2);

            // Main algorithm loop
            for (int i = 3; i < order.Count; i++)
            {
                Vertex vk = order[i];
                // cv collects the contour neighbours of vk; leftmost and rightmost are their
                // extreme positions on the contour.
                Set<Vertex> cv = new Set<Vertex>();
                int leftmost = int.MaxValue;
                int rightmost = int.MinValue;
                foreach (Edge edge in vk.Edges)
                {
                    Vertex pk = edge.GetOtherEnd(vk);
                    int index = cl.IndexOf(pk);
                    if (index > -1)
                    {
                        cv.Add(pk);
                        leftmost = Math.Min(leftmost, index);
                        rightmost = Math.Max(rightmost, index);
                    }
                }

                // In a canonical order every new vertex has at least two contour neighbours, so
                // leftmost < rightmost and cl[leftmost+1] exists.
                Vertex wp = cl[leftmost];
                Vertex wp1 = cl[leftmost+1];
                // Since we're adding a vertex between wp and wp+1, we've to update their absolute positions
                Vertex wq = cl[rightmost];
                // Widening by one on each side of the covered span keeps the edges from wp and wq
                // to vk at slopes of plus or minus one.
                dx[wp1]++;
                dx[wq]++;

                // vertices between the outermost left and right ones should also be updated according to
                // our simulation solution
                int cvOffset = 0;
                // Summing dx from wp+1 through wq gives the x distance from wp to wq, because
                // contour offsets are relative to the left neighbour.
                for (int j = leftmost+1; j <= rightmost; j++)
                    cvOffset += dx[cl[j]];

                // Update all the contour vertices offset according to our simulation approach
                // Note that the outermost left and right vertex for the current contour line
                // are updated immediately, while the vertices in between downwards through the
                // left and right paths, except when just two of them, in the case of a new vertex
                // without ancestors (see the next condition)                   
                dx[vk] = (-y[wp] + cvOffset + y[wq]) / 2;
                y[vk] = (y[wp] + cvOffset + y[wq]) / 2;
                // wq is now measured from vk rather than from wp, so its offset becomes the
                // remainder of the span.
                dx[wq] = cvOffset - dx[vk];
                // With only one covered vertex wp1 equals wq and was just reset, so subtracting
                // again would apply the shift twice.
                if (leftmost+1 != rightmost)
                    dx[wp1] = dx[wp1] - dx[vk];

                // New drawing
                right[wp] = vk;
                right[vk] = wq;
                if (leftmost+1 != rightmost) 
                {
                    // special case when a new partially drawn graph (p1, vk, p2) isn't just a polygon (p1, vk, p2) 
                    // but a polygon (v1, ..., pn, vk, p1, ..., pm), thus no other previous vertex connected to it
                    left[vk] = wp1;
                    // The covered vertices leave the contour; cutting the right link of the last
                    // one keeps wq reachable only through vk in the offset tree.
                    right[cl[rightmost-1]] = null;
                } 
                else 
                {
                    // triangle (wp, vk, wp+1)
                    left[vk] = null;                     
                }

                // New contour lines                
                List<Vertex> newCl = new List<Vertex>();
                // The new contour keeps everything up to wp, inserts vk, then continues from wq,
                // dropping the covered vertices.
                for (int j = 0; j <= leftmost; j++)
                    newCl.Add(cl[j]);
                newCl.Add(vk);
                for (int j = rightmost; j < cl.Count; j++)
                    newCl.Add(cl[j]);
                cl = newCl;

            }

            // Accumulate explicitly stored offsets
            AccumulateOffsets(v1, 0);

            // Remove the edges added to make the planar graph biconnected
            foreach (Edge item in added)
                planar.RemoveEdge(item);

            // Finally adjust all the original graph vertex points depending on the draw
            // orientation - swap coordinates if horizontal is true, otherwise keep them in place
            foreach (Vertex vertex in graph.Vertices)
            {
                // Coordinates were computed on the planar copy, so each original vertex is looked
                // up through its copy.
                Vertex planarVertex = planar.vertexOrigToCopyMap[vertex];
                vertexPoints[vertex] =
                    horizontal ? new Point(y[planarVertex] /*x*/, dx[planarVertex] /*y*/) : new Point(dx[planarVertex] /*x*/, y[planarVertex] /*y*/);
            } 

            // Optionally record virtual nodes positions creates as a consequence of planarization, for test purposes
            if (recordVirtualPositions)
            {
                // Dummy crossing vertices exist only in the planar copy and are written into the
                // same map as the original vertices.
                foreach (KeyValuePair<Edge, List<Edge>> item in nonplanarReplacement)
                {                                                                         
                    foreach(Edge vertexPlanaPath in item.Value)
                    {
                        Vertex origin = vertexPlanaPath.Origin;
                        vertexPoints[origin] = 
                            horizontal ? new Point(y[origin] /*x*/, dx[origin] /*y*/) : new Point(dx[origin] /*x*/, y[origin] /*y*/);

                        Vertex target = vertexPlanaPath.Destination;
                        vertexPoints[target] =
                            horizontal ? new Point(y[target] /*x*/, dx[target] /*y*/) : new Point(dx[target] /*x*/, y[target] /*y*/);
                    }                     
                }
            }            
        }

        private void AccumulateOffsets(Vertex vertex, int delta)
        {
            // Null marks a missing child and ends the recursion.
            if (vertex != null) 
            {
                dx[vertex] = dx[vertex] + delta;
                // Children receive the parent's already absolute x, so each stored dx is added
                // exactly once along the path from v1.
                AccumulateOffsets(left[vertex], dx[vertex]);
                AccumulateOffsets(right[vertex], dx[vertex]);
            }
        }
        #endregion

        #region Public properties
        public Dictionary<Vertex, Point> VertexPoints
        {
            get { return vertexPoints; }
        }

        // Original graph edge -> planar path of new edges replacing it after planarization
        public Dictionary<Edge, List<Edge>> NonplanarReplacement
        {
            get { return nonplanarReplacement; }
        }
        #endregion
    }
}
