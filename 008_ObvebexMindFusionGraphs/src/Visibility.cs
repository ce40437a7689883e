/*
 * Builds a visibility drawing from the inherited X and Y arrays: each vertex becomes a horizontal
 * segment at its own Y between the X values of its left and right faces, and each edge a vertical
 * segment at its left face's X running between its end vertices' Y values.
 */
namespace Obvebex.MindFusion.Graphs;

public class Visibility : Representation
{
    /// <summary>
    /// Passes a null embedding to the base constructor.
    /// </summary>
    public Visibility(Graph stGraph) : this(stGraph, null) { }
    public Visibility(Graph stGraph, StEmbedding stEmbedding)
        : base(stGraph, true, true, stEmbedding)
    {
        hSegments = new Dictionary<Vertex,HSegment>();
        vSegments = new Dictionary<Edge,VSegment>();

        foreach(Vertex v in stGraph.Vertices)
        {
            HSegment seg = new HSegment();
            seg.y = Y[v.index];
            float x1 = X[planarGraph.faceToVertexMap[Left(v)].index];
            float x2 = X[planarGraph.faceToVertexMap[Right(v)].index];
            // Min and max keep x1 at most x2 whichever face lies further left; the right end is
            // pulled in by 1, so faces at X 2 and 5 give a segment from 2 to 4.
            seg.x1 = Math.Min(x1,x2);
            seg.x2 = Math.Max(x1,x2) - 1;
            hSegments[v] = seg;
        }

        foreach(Edge e in stGraph.Edges)
        {
            VSegment seg = new VSegment();
            seg.x = X[planarGraph.faceToVertexMap[Left(e)].index];
            // y1 comes from the origin and y2 from the destination.
            seg.y1 = Y[Orig(e).index];
            seg.y2 = Y[Dest(e).index];
            vSegments[e] = seg;
        }
    }

    public Dictionary<Vertex, HSegment> VertexSegments => hSegments;
    public Dictionary<Edge, VSegment> EdgeSegments => vSegments;

    Dictionary<Vertex, HSegment> hSegments;
    Dictionary<Edge, VSegment> vSegments;
}

public class HSegment
{
    public float y;
    public float x1;
    public float x2;
}

public class VSegment
{
    public float x;
    public float y1;
    public float y2;
}
