using System;
using System.Collections.Generic;

namespace Obvebex.MindFusion.Graphs
{
    /// <summary>
    /// Represents an algorithm for hierarchical graph drawings, based on Simulation of Topology principle.
    /// 
    /// The graph is split into biconnected components which are drawn one by one and appended to the
    /// previously drawn ones. For each component, the leftmost and rightmost paths are placed on a half circle
    /// with the radius (n-1) * levelDistance/2, where n is the number of component layers, and each layer
    /// lies levelDistance apart in vertical direction. The inner faces are then split and their vertices
    /// positioned on lines between already drawn vertices.
    /// 
    /// P.S: The algorithm outcome could be a non-planar graph for some isomorphic inputs (graphs
    ///      with same edges and vertices set, but different or random(!) order of algorithm input enumerables: 
    ///      graph vertices, edges and in/out correspondent edge collections). Also, the layout of also planar 
    ///      graph could still be not the most optimal result with respect to minimal edge length criterion.
    /// </summary>           
    public class HierarchicalDrawing
    {
        #region Internal fields        

        // calculated drawing for graph
        private readonly Dictionary<Vertex, PointD> drawing = new Dictionary<Vertex, PointD>();
        #endregion

        #region Public properties
        public Dictionary<Vertex, PointD> VertexPoints
        {
            get { return drawing; }
        }
        #endregion

        #region Constructors
        public HierarchicalDrawing(Graph graph, double levelDistance)
        {
            // Layers of -1 indicate new dummy source or sink vertices
            graph.NormalizeLayers();

            HierarchicalEmbedding cpe = 
                graph.GetLevelPlanarEmbedding(true, null);

            // Eliminate intermediate sources and sinks
            graph.EliminateIntermediateSourcesAndSinks(cpe, null);

            // Layer 0 after normalization holds the sources; with more than one, a single
            // super-source is added so each component has one top vertex.
            List<Vertex> firstLayer = cpe.Layers[0];

            // For the sake of algorithm - to work with multiple sources through a single source - introduce
            // a new source and than later drop it from drawing
            if (firstLayer.Count > 1)
            {
                Vertex newSource = new Vertex();
                // Layer -1 puts the new source above the first layer.
                newSource.layer = -1;
                graph.Vertices.Add(newSource);
                foreach (Vertex v in firstLayer)
                    graph.AddEdge(newSource, v);
            }            
            
            List<Vertex> lastLayer = cpe.Layers[cpe.Layers.Count - 1];

            // For the sake of algorithm - to work with multiple sinks through a single sink - introduce 
            // a new sink and than later drop it from drawing
            if (lastLayer.Count > 1)
            {
                Vertex newSink = new Vertex();
                // cpe.Layers.Count is one past the last layer index, so the new sink sits directly
                // below it.
                newSink.layer = cpe.Layers.Count;
                graph.Vertices.Add(newSink);
                foreach (Vertex v in lastLayer)                
                    graph.AddEdge(v, newSink);                
            }

            // BCCs consist of supersets of vertices - this needed for the algorithm - all the vertices not being 
            // isolated must be a part of at least one BCC
            List<Graph> bccs = new List<Graph>(graph.GetBiconnectedComponents(true));

            // Vertices are ordered by original layer number, - BCC with the highest level is later drawn as appended 
            // to the previously drawn BCC from HierarchicalDrawing
            bccs.Sort(new OriginalLayerComparer());

            int componentIndex = 0;
            foreach (Graph component in bccs)
            {
                component.NormalizeLayers();
                HierarchicalEmbedding embedding = 
                    component.GetLevelPlanarEmbedding(false, null);

                // Triangulation can double the coordinate scale, so every point is halved
                // afterwards when it returned true.
                bool triangulated = component.Triangulate(embedding);

                // Now lay out the biconnected component's drawing
                HierarchicalDrawing hd = 
                    new HierarchicalDrawing(embedding, levelDistance, component);

                double deltaX = 0;
                double deltaY = 0;

                // calculate delta X and Y to append the drawn and updated graph to the prev drawn BCC
                if (componentIndex > 0)
                {                    
                    // The top vertex of this component is assumed to be already drawn by an
                    // earlier component; its absolute position anchors the translation.
                    Vertex v = embedding.Layers[0][0];
                    Vertex componentDrawingVertex = component.vertexCopyToOrigMap[v];                                           

                    PointD vp = hd.VertexPoints[v];
                    if (triangulated)
                    {
                        // Remove the additional space created by triangulation
                        (vp.X) /= 2;
                        (vp.Y) /= 2;
                    }

                    // determine delta X and Y going from vp (rel) to (abs) drawingVertexPoint
                    PointD drawingVertexPoint = drawing[componentDrawingVertex];
                    deltaX = drawingVertexPoint.X - vp.X;
                    deltaY = drawingVertexPoint.Y - vp.Y;
                }

                // add and adjust new points to full drawing
                foreach (Vertex cv in component.Vertices)
                {
                    // If this is a newly added source or sink (only possible when drawing the first, king of, BCC), ignore it
                    if (!component.vertexCopyToOrigMap.ContainsKey(cv))
                        continue;

                    Vertex v = component.vertexCopyToOrigMap[cv];

                    PointD p = hd.VertexPoints[cv];
                    if (triangulated)
                    {
                        p.X /= 2;
                        p.Y /= 2;
                    }

                    // The shared anchor vertex ends at its earlier position because deltaX and
                    // deltaY were derived from it.
                    drawing[v] = new PointD(deltaX + p.X, deltaY + p.Y);
                }

                // next component is appended to the drawing
                componentIndex++;
            }
        }

        // Draws a single biconnected component
        public HierarchicalDrawing(HierarchicalEmbedding embedding, double levelDistance, Graph component)
        {
            // Special case for low vertex count
            if (component.Vertices.Count < 3)
            {
                foreach (Vertex single in component.Vertices)
                    drawing[single] = new PointD(0, single.layer * levelDistance);

                return;
            }

            // Encircle the instance with left and right path, placed on the left and right half
            // of the circle with the radius of amount levelDistance / 2 * (levels - 1)
            HierarchicalFace face = new HierarchicalFace();

            // Extract a single running path from canonical graph layers from 
            // a single source vertex in layer 0, going in a downarc
            List<List<Vertex>> layers = embedding.Layers;                       

            // The component is assumed to have one source in layer 0 and one sink in the last
            // layer; both boundary walks end on that sink.
            Vertex v = layers[0][0];
            face.leftPath.Add(v);         

            do               
            {
                // The first out-edge gives the leftmost boundary path and the last out-edge the
                // rightmost, which relies on the embedding order.
                Edge vqe = v.OutEdges[0];
                face.leftEdges.Add(vqe);
                face.leftPath.Add(vqe.Destination);

                v = vqe.Destination;                
            } while (v.layer != layers.Count-1);

            v = layers[0][0];
            face.rightPath.Add(v);

            do               
            {
                Edge vqe = v.OutEdges[v.OutEdges.Count-1];
                face.rightEdges.Add(vqe);
                face.rightPath.Add(vqe.Destination);

                v = vqe.Destination;                
            } while (v.layer != layers.Count-1);

            // h levels span a diameter of h * levelDistance, so the top and bottom vertices land
            // on the circle's poles at x = 0.
            int h = layers.Count - 1;
            double radius = h * levelDistance / 2;

            // Left path
            foreach (Vertex p in face.leftPath)
            {
                // y is the distance of the layer to the circle center
                double y = p.layer * levelDistance - radius;
                double x = -System.Math.Sqrt(radius * radius - y * y);

                // move the circle center to (0, radius)
                drawing[p] = new PointD(x, y + radius);
            }
                                    
            
            // Right path  
            foreach (Vertex p in face.rightPath)
            {
                double y = p.layer * levelDistance - radius;
                double x = System.Math.Sqrt(radius * radius - y * y);

                drawing[p] = new PointD(x, y + radius);
            }

            // Stopping condition - if the graph enclosed in the face has a 'triangle' form, it's obviously planar
            if (face.IsTriangle())
                return;

            // Simulate contour lines, using the "Uniformity of the lines" property proven in the paper
            Queue<HierarchicalFace> q = new Queue<HierarchicalFace>();
            q.Enqueue(face);

            // Our testing revealed that this algorithm is best processed in clockwise direction starting from the rightmost vertex
            bool clockwise = false;

            // Each dequeued face is split into smaller faces and only non-triangles are queued
            // again, so the loop ends once every face is a triangle.
            while (q.Count > 0)
            {
                HierarchicalFace current = q.Dequeue();

                Vertex p1, p2;                

                Vertex farsightedApex;
                
                // clockwise alternation
                if (!clockwise)
                {
                    farsightedApex = current.GetRightApex(drawing);
                    if (farsightedApex != null)
                    {        
                        clockwise = true;

                        // Right apexes take their first in and out edges and left apexes the last,
                        // matching the boundary walks above.
                        p1 = farsightedApex.InEdges[0].Origin;
                        p2 = farsightedApex.OutEdges[0].Destination;
                    }
                    else
                    {
                        clockwise = false;

                        farsightedApex = current.GetLeftApex(drawing);
                        p1 = farsightedApex.InEdges[farsightedApex.InEdges.Count - 1].Origin;
                        p2 = farsightedApex.OutEdges[farsightedApex.OutEdges.Count - 1].Destination;
                    }
                } 
                else
                {
                    farsightedApex = current.GetLeftApex(drawing);
                    if (farsightedApex != null)
                    {
                        clockwise = false;

                        p1 = farsightedApex.InEdges[farsightedApex.InEdges.Count - 1].Origin;
                        p2 = farsightedApex.OutEdges[farsightedApex.OutEdges.Count - 1].Destination;
                    }
                    else
                    {
                        clockwise = true;

                        farsightedApex = current.GetRightApex(drawing);
                        p1 = farsightedApex.InEdges[0].Origin;
                        p2 = farsightedApex.OutEdges[0].Destination;
                    }
                }                

                Set<Vertex> activePathVertices = current.GetVertices();
                Set<Edge> activePathEdges = current.GetEdges();

                HierarchicalFace[] subfaces;

                // Two cases: - if both p1 and p2 is a part of the drawn [PQ] path - then
                // we need to slit them with non-path edge ([PQ] must always containt a fragment  (p1, fa, p2),
                // and that's the situation we need to comply with
                if (activePathVertices.Contains(p1) && activePathVertices.Contains(p2))
                {
                    // Determine two active path edges
                    Edge splitter = null;

                    Edge candidate = farsightedApex.GetCommonEdge(p1);
                    if (!activePathEdges.Contains(candidate))
                        splitter = candidate;
                    else
                    {
                        candidate = farsightedApex.GetCommonEdge(p2);
                        if (!activePathEdges.Contains(candidate))
                            splitter = candidate;

                        // special case - an edge directly connecting p1 and p2, bypassing the 
                        // farsighted apex
                        if (splitter == null)
                            splitter = p1.GetCommonEdge(p2);
                    }

                    subfaces = current.Split(splitter);
                } 
                else
                {
                    // otherwise, just take the the vertex that is not in the paths
                    Vertex other = activePathVertices.Contains(p1) ? p2 : p1;

                    // Path from the other vertex up to the next drawn vertex
                    List<Edge> p1FaHighestEdges = new List<Edge>();

                    // Path from the nearest drawn vertex down to the other vertex
                    List<Edge> p2FaLowestEdges = new List<Edge>();

                    // Determine the topmost vertices going from the other vertex
                    Vertex qp1 = other;
                    do
                    {
                        Edge dragEdge = qp1.HighestUpEdge();
                        qp1 = dragEdge.Destination;

                        p1FaHighestEdges.Add(dragEdge);
                    } while (!activePathVertices.Contains(qp1));

                    // Now determine the lowest vertices going from the other vertex
                    qp1 = other;
                    do
                    {
                        Edge dragEdge = qp1.LowestDownEdge();
                        qp1 = dragEdge.Origin;
                        // Inserting at the front keeps the edges ordered from the drawn vertex
                        // downward.
                        p2FaLowestEdges.Insert(0, dragEdge);
                    } while (!activePathVertices.Contains(qp1));

                    // Update X using a linear approach:
                    PointD fap = drawing[farsightedApex];

                    Vertex qfap = p2FaLowestEdges[0].Origin;
                    PointD qhp = drawing[qfap];

                    Vertex qapex = p1FaHighestEdges[p1FaHighestEdges.Count-1].Destination;
                    PointD qlp = drawing[qapex];


                    double pY = other.layer * levelDistance;

                    double pX;
                    // And now we need some more "simulation of topology" soulution finesse:
                    if (other.layer < farsightedApex.layer)
                        pX = (SolveX(pY, qhp, qlp)+SolveX(pY, qhp, fap))/2;                      
                    else
                        pX = (SolveX(pY, qhp, qlp)+SolveX(pY, fap, qlp))/2;
                        

                    drawing[other] = new PointD(pX, pY);

                    // d is the x step per layer from the lower drawn vertex to the new vertex, so
                    // the undrawn chain between them lies on a straight line.
                    double d = (drawing[other].X - qhp.X) / (other.layer - qfap.layer);

                    foreach (Edge drag in p2FaLowestEdges)
                    {
                        // Vertices already drawn keep their position.
                        if (drawing.ContainsKey(drag.Origin))
                            continue;

                        drawing[drag.Origin] = new PointD(drawing[qfap].X + d * (drag.Origin.layer - qfap.layer), 
                            drag.Origin.layer * levelDistance);
                    }

                    // This is a symmetrical operation - we need to draw all vertices between
                    // the other vertex and the upper drawn vertex

                    double k = (qlp.X - drawing[other].X) / (qapex.layer - other.layer);
                    
                    foreach (Edge drag in p1FaHighestEdges)
                    {
                        if (drawing.ContainsKey(drag.Destination))
                            continue;

                        drawing[drag.Destination] = new PointD(drawing[other].X + k * (drag.Destination.layer - other.layer), 
                            drag.Destination.layer * levelDistance);
                    }

                    if (clockwise)
                        subfaces = current.SplitFromRightApex(farsightedApex, other, p1FaHighestEdges, p2FaLowestEdges);
                    else
                        subfaces = current.SplitFromLeftApex(farsightedApex, other, p1FaHighestEdges, p2FaLowestEdges);
                }

                foreach (HierarchicalFace sub in subfaces)
                    if (!sub.IsTriangle()) 
                        q.Enqueue(sub);                                                              
            }
        }
        #endregion

        #region Internal methods

        // Special case for situations where the estimated line direction is often 
        // horizontal or vertical
        private static double SolveX(double y, PointD p1, PointD p2)
        {
            if (p1.X == p2.X)
                return p1.X;
            else
            {
	            // A horizontal line gives a slope of 0, and the division below then yields an
	            // infinite or NaN x.
	            double a = (p2.Y - p1.Y) / (p2.X - p1.X);
	            double b = p2.Y - a * p2.X;

	            return (y - b) / a;
            }
        }
        #endregion
    }
}
