using System.Runtime.InteropServices;using System.Reflection.Metadata.Ecma335;namespace Obvebex.MindFusion.Graphs;

/// <summary>
/// Vertices are used together with edges to construct a Graph.
/// </summary>
public class Vertex
{
    List<Edge> edges;
    List<Edge> inEdges;
    List<Edge> outEdges;
    System.Collections.Hashtable traits;

    public int layer = -1;

    /// <summary>
    /// Default constructor.
    /// </summary>
    public Vertex()
    {
        edges = new List<Edge>();
        outEdges = new List<Edge>();
        inEdges = new List<Edge>();
        weight = 1;
    }

    /// <summary>
    /// Construct a copy of another vertex.
    /// </summary>
    public Vertex(Vertex prototype) : this()
    {
        layer = prototype.layer;
        debugId = prototype.debugId;
        weight = prototype.weight;
        balance = prototype.balance;
    }

    /// <summary>
    /// Remove edge end that lies in this vertex.
    /// Actually only sets Edge to null and does
    /// not remove the vertex from the Graph.
    /// </summary>
    public void RemoveEdge(Edge edge)
    {
        // Both branches can run, so a self-loop is detached from both ends.
        if(edge.Origin == this)
        {
            edges.Remove(edge);
            outEdges.Remove(edge);
            // Only the edge end is cleared; the edge stays in the other vertex's lists.
            edge.Origin = null;
        }

        if(edge.Destination == this)
        {
            edges.Remove(edge);
            inEdges.Remove(edge);
            edge.Destination = null;
        }		
    }

    /// <summary>
    /// Check for incidence.
    /// </summary>
    public bool IncidentWith(Edge edge)
    {
        return edges.Contains(edge);
    }

    /// <summary>
    /// Check for adjacency.
    /// </summary>
    public bool AdjacentTo(Vertex vertex)
    {
        foreach(Edge e in edges)
            if(e.GetOtherEnd(this) == vertex)
                return true;
        return false;
    }

    /// <summary>
    /// Get edge connecting this and specified vertices.
    /// </summary>
    public Edge GetCommonEdge(Vertex vertex)
    {
        foreach(Edge e in edges)
        {
            if(e.GetOtherEnd(this) == vertex)
                return e;
        }
        return null;
    }

    /// <summary>
    /// Get edge directed from this to specified vertex.
    /// </summary>
    public Edge EdgeTo(Vertex vertex)
    {
        foreach(Edge e in outEdges)
        {
            if(e.Destination == vertex)
                return e;
        }
        return null;
    }

    /// <summary>
    /// Returns a list of all adjacent vertices
    /// </summary>
    public List<Vertex> GetNeighbors()
    {
        List<Vertex> neighs = new List<Vertex>();
        // A neighbour joined by several edges is listed once per edge.
        foreach(Edge e in inEdges)
            neighs.Add(e.GetOtherEnd(this));
        foreach(Edge e in outEdges)
            neighs.Add(e.GetOtherEnd(this));
        return neighs;
    }

    /// <summary>
    /// Return the highest edge which comes up to a vertex with equal or
    /// higher layer index.
    /// </summary>
    public Edge HighestUpEdge()
    {
        // Starts at this vertex, so if no out-neighbour has a higher layer, the lookup is for an
        // edge to itself and usually gives null.
        Vertex best = this;
        foreach(Edge e in OutEdges)
        {
            // Strictly greater: among ties in layer, the first out-edge met wins.
            if(e.Destination.layer > best.layer)
                best = e.Destination;
        }
        // GetCommonEdge searches all edges, so the edge returned may not be an out-edge when
        // several edges join the same pair.
        return GetCommonEdge(best);
    }

    /// <summary>
    /// Return the lowest edge which comes down to a vertex with equal or
    /// lower layer index.
    /// </summary>
    public Edge LowestDownEdge()
    {
        var best = this;
        foreach(Edge e in InEdges)
        {
            // Strictly lower: among ties in layer, the first in-edge met wins.
            if(e.Origin.layer < best.layer)
                best = e.Origin;
        }
        return GetCommonEdge(best);
    }

    /// <summary>
    /// Returns a list of all edges in which this vertex is incident with.
    /// </summary>
    public List<Edge> Edges => edges;

    /// <summary>
    /// Returns a list of all edges pointed toward the vertex.
    /// </summary>
    public List<Edge> InEdges => inEdges;

    /// <summary>
    /// Returns a list of all edges originating in the vertex.
    /// </summary>
    public List<Edge> OutEdges => outEdges;
    

    /// <summary>
    /// Number of edges in which this vertex is incident with.
    /// </summary>
    public int Degree => edges.Count;

    /// <summary>
    /// Shows index, which is only meaningful after the graph assigns indices.
    /// </summary>
    public override string ToString()
    {
        return index.ToString();
    }

    public float Weight
    {
        get { return weight; }
        set { weight = value; }
    }

    internal float weight;

    public object? Data {
        get { return data; }
        set { data = value; }
    }

    private object? data = null;

    public int index;

    public string debugId;

    public int Balance
    {
        get { return balance; }
        set { balance = value; }
    }

    private int balance;

    /// <summary>
    /// Created lazily on first access.
    /// </summary>
    public System.Collections.Hashtable Traits => traits ??= new System.Collections.Hashtable();
}

/// <summary>
/// A delegate that returns an integer.
/// Use with Graph.ApplyStaticProperties.
/// </summary>
public delegate int VertexIntFunction(Vertex v);

/// <summary>
/// A delegate that returns a Size instance.
/// Use with Graph.ApplyStaticProperties.
/// </summary>
public delegate Size VertexSizeFunction(Vertex vertex);
