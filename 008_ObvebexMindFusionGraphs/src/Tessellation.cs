/*
 * Turns a graph into rectangle tiles from the inherited X and Y arrays, keeping the tiles for
 * vertices, edges and faces together in one dictionary keyed by the item itself.
 */
namespace Obvebex.MindFusion.Graphs;

public class Tessellation : Representation
{
    public Tessellation(Graph stGraph, bool weighted) : base(stGraph, weighted, true)
    {
        tiles = new Dictionary<object,Tile>();

        foreach(Vertex v in stGraph.Vertices)
        {
			Tile tile = new Tile();
			// Left and right come from the X values of the vertices that stand for the faces on
			// either side; top equals bottom, so vertex tiles have zero height.
			tile.left = X[planarGraph.faceToVertexMap[Left(v)].index];
			tile.right = X[planarGraph.faceToVertexMap[Right(v)].index];
			tile.top = Y[v.index];
			tile.bottom = Y[v.index];

			tiles[v] = tile;
        }

		foreach(Edge e in stGraph.Edges)
        {
			Tile tile = new Tile();
			tile.left = X[planarGraph.faceToVertexMap[Left(e)].index];
			tile.right = X[planarGraph.faceToVertexMap[Right(e)].index];
			// Edge tiles span vertically from the origin's Y to the destination's Y.
			tile.top = Y[Orig(e).index];
			tile.bottom = Y[Dest(e).index];

			tiles[e] = tile;
        }

		foreach(Face f in planarGraph.faces)
        {
			Tile tile = new Tile();
			// Both sides use the face's own X, so face tiles have zero width.
			tile.left = X[planarGraph.faceToVertexMap[f].index];
			tile.right = X[planarGraph.faceToVertexMap[f].index];
			tile.top = Y[Orig(f).index];
			tile.bottom = Y[Dest(f).index];

			tiles[f] = tile;
        }
    }

    Dictionary<object, Tile> tiles;
}

public class Tile
{
    public override string ToString()
    {
        return left + " " + top + " " + right + " " + bottom;
    }
    public float left;
    public float right;
    public float top;
    public float bottom;
}
