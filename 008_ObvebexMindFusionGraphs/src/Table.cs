/*
 * Models a vertex that carries an ordered list of attributes, where each attribute keeps its own
 * edge list, a height and an untyped data object.
 */
using System.Collections.ObjectModel;namespace Obvebex.MindFusion.Graphs;

public class Table : Vertex
{
    public List<Attribute> Attributes => attributes;

    readonly List<Attribute> attributes = new();
}

public class Attribute
{
    public List<Edge> Edges => edges;
    private readonly List<Edge> edges = new();

    public double Height
    {
        get { return height; }
        set { height = value; }
    }

    /// <summary>
    /// Height starts at 1 until set.
    /// </summary>
    private double height = 1;

    public object Data {
        get { return data; }
        set { data = value; }
    }
    private object data;

}
