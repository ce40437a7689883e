/*
 * Checks graph algorithms on small hand-built graphs. It tests planarity of K4, K5 and K3,3, a
 * circular order of a scrambled cycle, orthogonal edge routing, a tessellation's tile spans and
 * the split into edge-connected components. Complete builds the complete graph on n vertices and
 * returns them through vertices.
 */
using Obvebex.MindFusion.Graphs;
using Xunit;

public class GraphsTests
{
    /// <summary>
    /// Each unordered pair i &lt; j is joined once, giving n(n - 1) / 2 edges: 6 for K4 and 10 for
    /// K5.
    /// </summary>
    static Graph Complete(int n, out List<Vertex> vertices)
    {
        var graph = new Graph();
        vertices = Enumerable.Range(0, n).Select(_ => graph.AddVertex()).ToList();
        for (int i = 0; i < n; i++)
            for (int j = i + 1; j < n; j++)
                graph.AddEdge(vertices[i], vertices[j]);
        return graph;
    }

    [Fact]
    public void PlanarityTellsK4FromK5AndK33()
    {
        Assert.True(Complete(4, out _).IsPlanar());
        // K4 can be drawn without crossings, while K5 and K3,3 cannot.
        Assert.False(Complete(5, out _).IsPlanar());
        var k33 = new Graph();
        var left = Enumerable.Range(0, 3).Select(_ => k33.AddVertex()).ToList();
        var right = Enumerable.Range(0, 3).Select(_ => k33.AddVertex()).ToList();
        foreach (var a in left) foreach (var b in right) k33.AddEdge(a, b);
        Assert.False(k33.IsPlanar());
    }

    [Fact]
    public void CircularDrawingOrdersACycleWithoutCrossings()
    {
        var graph = new Graph();
        var ring = Enumerable.Range(0, 6).Select(_ => graph.AddVertex()).ToList();
        // The edges are added out of order, yet they form the cycle 0-1-2-3-4-5-0, with (i + 1) %
        // 6 closing it from 5 back to 0.
        foreach (int i in new[] { 0, 3, 1, 4, 2, 5 }) graph.AddEdge(ring[i], ring[(i + 1) % 6]);
        var order = new CircularDrawing(graph, 2).VertexOrder;
        Assert.Equal(6, order.Distinct().Count());
        // In a crossing-free circular order every cycle edge joins neighbours on the circle.
        foreach (var e in graph.Edges)
        {
            int d = Math.Abs(order.IndexOf(e.Origin) - order.IndexOf(e.Destination));
            // A distance of 5 covers the edge between the first and last positions of the order,
            // which are neighbours on the circle.
            Assert.True(d == 1 || d == 5);
        }
    }

    [Fact]
    public void OrthogonalDrawingRoutesEdgesWithStraightSegments()
    {
        var graph = Complete(4, out var vertices);
        var drawing = new OrthogonalDrawing(graph, false);
        // The four vertices must get four distinct points.
        Assert.Equal(4, vertices.Select(v => drawing.VertexPoints[v]).Distinct().Count());
        // Consecutive bend points share an x or a y, so each segment is horizontal or vertical.
        foreach (var points in drawing.EdgePoints.Values)
            for (int i = 1; i < points.Count; i++)
                Assert.True(points[i].X == points[i - 1].X || points[i].Y == points[i - 1].Y);
    }

    [Fact]
    public void TessellationSpansSourceAndSinkFromTheLeftToTheRightExternalFace()
    {
        var graph = new Graph();
        var v = Enumerable.Range(0, 4).Select(_ => graph.AddVertex()).ToList();
        // Vertex 0 is the source and 3 the sink. The edges 0-1, 0-2, 1-2, 1-3 and 2-3 give a
        // planar graph with two inner faces.
        foreach (var (a, b) in new[] { (0, 1), (0, 2), (1, 2), (1, 3), (2, 3) })
            graph.AddEdge(v[a], v[b]);
        var tessellation = new Tessellation(graph, true);
        // The tiles are private, so they are read through reflection, and each vertex maps to its
        // tile.
        var tiles = (Dictionary<object, Tile>)typeof(Tessellation).GetField("tiles", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(tessellation);
        // The dual's faces run from x 0 (left of the edge 0-1) to x 3; source 0 and sink 3 border both.
        Assert.Equal((0f, 3f), (tiles[v[0]].left, tiles[v[0]].right));
        Assert.Equal((0f, 3f), (tiles[v[3]].left, tiles[v[3]].right));
    }

    [Fact]
    public void EdgeConnectedComponentsKeepSeparatePartsApart()
    {
        var graph = new Graph();
        var v = Enumerable.Range(0, 6).Select(_ => graph.AddVertex()).ToList();
        // (j + 1) % 3 closes each triangle, 0-1-2 and 3-4-5, with no edge between them.
        foreach (int i in new[] { 0, 3 })
            for (int j = 0; j < 3; j++)
                graph.AddEdge(v[i + j], v[i + (j + 1) % 3]);
        var components = graph.GetEdgeConnectedComponents();
        Assert.Equal(new[] { 3, 3 }, components.Select(c => c.Vertices.Count).ToArray());
    }
}
