/*
 * Produces positions for a graph's vertices and the bend points of its edges, along with the
 * DrawingGrid built over them. A graph with no vertices or no edges gets each vertex at a default
 * Point and empty edge data; any other graph is handed to OrthogonalDrawing, whose results are
 * exposed unchanged. ConstructFlowNetwork classifies the angle at each interior bend of every edge
 * polyline.
 */
using System;
using System.Collections.Generic;

namespace Obvebex.MindFusion.Graphs
{
    internal class FlowNetwork
    {
        Dictionary<Vertex, Point> vertexPoints;
        Dictionary<Edge, List<Point>> edgePoints;
        DrawingGrid drawingGrid;

        Dictionary<Edge, double[]> bendAngles;


        public FlowNetwork(Graph graph)
        {
            // With nothing to route, the orthogonal layout is skipped and the grid is built from
            // the empty maps.
            if (graph.Vertices.Count == 0 || graph.Edges.Count == 0)
            {
                vertexPoints = new Dictionary<Vertex, Point>();
                foreach (Vertex vertex in graph.Vertices)
                    vertexPoints.Add(vertex, new Point());

                edgePoints = new Dictionary<Edge, List<Point>>();
                bendAngles = new Dictionary<Edge, double[]>();

                drawingGrid = new DrawingGrid(graph, vertexPoints, edgePoints);
            }
            else
            {
                var orthogonalDrawing = new OrthogonalDrawing(graph, false);
                edgePoints = orthogonalDrawing.EdgePoints;
                drawingGrid = orthogonalDrawing.DrawingGrid;
                vertexPoints = orthogonalDrawing.VertexPoints;
            }
        }


        void ConstructFlowNetwork()
        {
            foreach (var pair in edgePoints)
            {
                var edge = pair.Key;
                var points = pair.Value;
                // There is one slot per interior point, since an n-point polyline has n-2 bends.
                // Fewer than two points makes the length negative, which throws.
                var p1 = points.Count - 1;
                var p2 = p1 - 1;
                var angles = new double[p2];

                for (int i = 0; i < points.Count - 2; ++i)
                {
                    var p = points[i];
                    // i stops at Count-3, so i+2 stays in range and the modulo never wraps.
                    var c = points[(i + 1) % points.Count];
                    var n = points[(i + 2) % points.Count];
                    // This is the z component of the cross product of the incoming segment (c-p)
                    // and the outgoing segment (n-c); its sign tells the turning direction. For
                    // p=(0,0), c=(1,0), n=(1,1) it is 1·1-0·0 = 1.
                    var turn = (c.X - p.X) * (n.Y - c.Y) - (c.Y - p.Y) * (n.X - c.X);

                    // A leftward run gives π when straight, a rightward run gives 0. Otherwise
                    // both map a positive turn to π/2 and a negative turn to 3π/2, so the example
                    // above gives π/2.
                    if (p.X > n.X)
                    {
                        if (p.Y == n.Y)
                            angles[i] = Math.PI;
                        else if (turn > 0)
                            angles[i] = Math.PI / 2;
                        else
                            angles[i] = 3 * Math.PI / 2;
                    }
                    else if (p.X < n.X)
                    {
                        if (p.Y == n.Y)
                            angles[i] = 0;
                        else if (turn < 0)
                            angles[i] = 3 * Math.PI / 2;
                        else
                            angles[i] = Math.PI / 2;
                    }
                    else
                    {
                        // This vertical case also covers p == n, which gives 0.
                        if (p.Y == n.Y)
                            angles[i] = 0;
                        else if (p.Y < n.Y)
                            angles[i] = 0;
                        else
                            angles[i] = Math.PI;
                    }
                }
            }
        }


        public Dictionary<Vertex, Point> VertexPoints
        {
            get { return vertexPoints; }
        }


        public Dictionary<Edge, List<Point>> EdgePoints
        {
            get { return edgePoints; }
        }


        public DrawingGrid DrawingGrid
        {
            get { return drawingGrid; }
        }


        public double UnitFlowAngle
        {
            get { return Math.PI / 2; }
        }
    }
}
