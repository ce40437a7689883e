using System.Collections.Generic;

namespace Obvebex.MindFusion.Graphs
{
    /// <summary>
    /// Stores lane and neighbor information for a bend of an edge.
    /// </summary>
    public class Bend
    {
        private readonly Edge edge;
        private int horizontalLane;
        private int maxHNeighbors;
        private int verticalLane;
        private int maxVNeighbors;
        /// <summary>
        /// The neighbour array starts as null and is only set through the NeighborPoints setter.
        /// </summary>
        private Point[] neighborPoints;

        /// <summary>
        /// Initializes a new Bend for a specific edge.
        /// </summary>
        /// <param name="edge"></param>
        public Bend(Edge edge)
        {
            this.edge = edge;
            // Both lanes start at -1, which lies outside any lane index, and the neighbour counts
            // start at 1.
            horizontalLane = -1;
            maxHNeighbors = 1;
            verticalLane = -1;
            maxVNeighbors = 1;
        }

        /// <summary>
        /// Gets the edge that represents the bend.
        /// </summary>
        public Edge Edge
        {
            get { return edge; }
        }

        /// <summary>
        /// Gets or sets the horizontal lane for the bend.
        /// </summary>
        public int HorizontalLane
        {
            get { return horizontalLane; }
            set { horizontalLane = value; }
        }

        /// <summary>
        /// Gets or sets the maximum number of horizontal neighbors of the bend.
        /// </summary>
        public int MaxHNeighbors
        {
            get { return maxHNeighbors; }
            set { maxHNeighbors = value; }
        }

        /// <summary>
        /// Gets or sets the vertical lane for the bend.
        /// </summary>
        public int VerticalLane
        {
            get { return verticalLane; }
            set { verticalLane = value; }
        }

        /// <summary>
        /// Gets or sets the maximum number of vertical neighbors of the bend.
        /// </summary>
        public int MaxVNeighbors
        {
            get { return maxVNeighbors; }
            set { maxVNeighbors = value; }
        }

        /// <summary>
        /// Gets or sets the neighbors of the bend.
        /// </summary>
        public Point[] NeighborPoints
        {
            get { return neighborPoints; }
            set { neighborPoints = value; }
        }
    }

    /// <summary>
    /// Stores the shapes of the edges of each face in an orthogonal
    /// representation.
    /// </summary>
    public class OrthogonalRepresentation
    {
        /// <summary>
        /// Gets or sets the shapes of the edges in faces.
        /// </summary>
        public Dictionary<Face, List<EdgeShape>> FaceShapes
        {
            get { return faceShapes; }
            set { faceShapes = value; }
        }

        /// <summary>
        /// Finds the shape of a specific edge in the specified face.
        /// </summary>
        public EdgeShape ShapeOfEdge(Face face, Edge edge)
        {
            // A face missing from the map throws; an edge not on the face returns null.
            List<EdgeShape> shapes = faceShapes[face];
            foreach (EdgeShape shape in shapes)
                if (shape.Edge == edge)
                    return shape;
            return null;
        }

        /// <summary>
        /// Retrieves the shape that follows after a specific edge in the specified face.
        /// </summary>
        public EdgeShape NextShape(Face face, Edge edge)
        {
            List<EdgeShape> shapes = faceShapes[face];
            for (int i = 0; i < shapes.Count; i++)
            {
                EdgeShape shape = shapes[i];
                if (shape.Edge == edge)
                {
                    // The shapes form a cycle around the face, so the edge after the last one is
                    // the first.
                    int next = (i + 1) % shapes.Count;
                    return shapes[next];
                }
            }
            return null;
        }

        /// <summary>
        /// Splits an edge into several segments.
        /// </summary>
        /// <param name="face">The face on which the split takes place.</param>
        /// <param name="edge">The edge from the face that will be replaced.</param>
        /// <param name="segment1">The first segment.</param>
        /// <param name="segment2">The second segment.</param>
        public void SplitEdge(Face face, Edge edge, Edge segment1, Edge segment2)
        {
            EdgeShape shape = ShapeOfEdge(face, edge);
            List<EdgeShape> shapes = faceShapes[face];
            int index = shapes.IndexOf(shape);
            EdgeShape shape1 = new EdgeShape(segment1);
            // The first segment gets a straight 180-degree angle at the new split point, and the
            // second keeps the angle the whole edge had.
            shape1.Angle = 180;
            EdgeShape shape2 = new EdgeShape(segment2);
            shape2.Angle = shape.Angle;
            shapes[index] = shape2;
            // After this, segment1 sits at the old index and segment2 right after it.
            shapes.Insert(index, shape1);
        }

        /// <summary>
        /// Retrieves a set of edges from a face.
        /// </summary>
        /// <param name="face">The face from which to construct a set of edges.</param>
        public List<Edge> EdgesFromShape(Face face)
        {
            List<Edge> edges = new List<Edge>();
            foreach (EdgeShape shape in faceShapes[face])
                edges.Add(shape.Edge);
            return edges;
        }

        private Dictionary<Face, List<EdgeShape>> faceShapes = new Dictionary<Face, List<EdgeShape>>();

    }

    /// <summary>
    /// Represents the shape of an edge.
    /// </summary>
    public class EdgeShape
    {
        /// <summary>
        /// Initializes a new EdgeShape instance for a specific edge.
        /// </summary>
        /// <param name="edge"></param>
        public EdgeShape(Edge edge)
        {
            this.edge = edge;
        }

        /// <summary>
        /// Gets or sets the edge represented by this shape.
        /// </summary>
        public Edge Edge
        {
            get { return edge; }
            set { edge = value; }
        }

        /// <summary>
        /// Gets or sets the angle of the edge shape.
        /// </summary>
        public int Angle
        {
            get { return angle; }
            set { angle = value; }
        }

        /// <summary>
        /// Gets or sets the bends of the edge.
        /// </summary>
        public List<int> Bends
        {
            get { return bends; }
            set { bends = value; }
        }

        private Edge edge;
        /// <summary>
        /// New shapes default to a 90-degree angle.
        /// </summary>
        private int angle = 90;
        private List<int> bends = new List<int>();
    }
}
