/*
 * Keeps, for each layer of a layered graph, the left-to-right order of its vertices in two forms:
 * a list per layer and a vertex-to-index dictionary per layer. Crossing tests and edge sorting
 * read the dictionaries. The two must agree: Exchange updates both together, while Remove leaves
 * later indices stale until UpdatePositions recomputes them from the lists. SortGraphLinks orders
 * each vertex's in- and out-edges by the current positions of their other ends, and the first/last
 * edge lookups in HierarchicalFace rely on that order.
 */
using System;
using System.Collections.Generic;

namespace Obvebex.MindFusion.Graphs
{
	/// <summary>Represents a planar embedding of the vertices of a hierarchical graph with respect to their layering.</summary>
	public class HierarchicalEmbedding
	{
		Graph graph;
		/// <summary>
		/// One dictionary per layer index, mapping each vertex of that layer to its slot in the
		/// matching list in layers.
		/// </summary>
		List<Dictionary<Vertex, int>> vertexPositions;
		List<List<Vertex>> layers;

		/// <summary>
		/// Initializes a new instance of the <see cref="HierarchicalEmbedding"/> class.
		/// </summary>
		/// <param name="graph">The graph.</param>
		public HierarchicalEmbedding(Graph graph)
		{
			this.graph = graph;
			vertexPositions = new List<Dictionary<Vertex, int>>();
			// The list returned by GetLayers is kept and later mutated by Exchange and Remove.
			layers = graph.GetLayers();

			for (int l = 0; l < graph.Layers; l++)
			{
				vertexPositions.Add(new Dictionary<Vertex, int>());
				List<Vertex> layer = layers[l];
				for (int i = 0; i < layer.Count; i++)
					vertexPositions[l][layer[i]] = i;
			}
		}

		/// <summary>
		/// Determines whether the specified edges cross.
		/// </summary>
		/// <param name="e1">The first edge.</param>
		/// <param name="e2">The second edge.</param>
		/// <returns>true if the specifed edges cross, false otherwise.</returns>
		public bool EdgesCross(Edge e1, Edge e2)
		{
			var layer1 = e1.Origin.layer;
			var layer2 = e1.Destination.layer;

			// All four lookups use e1's layers, so e2 must span the same two layers; otherwise its
			// vertices are missing from those dictionaries and the lookup throws.
			var v1Pos = vertexPositions[layer1][e1.Origin];
			var v2Pos = vertexPositions[layer2][e1.Destination];

			var u1Pos = vertexPositions[layer1][e2.Origin];
			var u2Pos = vertexPositions[layer2][e2.Destination];

			// The edges cross when their ends swap order between the layers. Example: v1Pos=0,
			// v2Pos=2, u1Pos=1, u2Pos=1 gives (1)(-1) < 0, so they cross. A shared endpoint makes
			// one factor 0, which counts as no crossing.
			return (u1Pos - v1Pos) * (u2Pos - v2Pos) < 0;
		}

		/// <summary>
		/// Exchanges the specified vertices.
		/// </summary>
		/// <param name="u">The first <see cref="Vertex"/>.</param>
		/// <param name="v">The second <see cref="Vertex"/>.</param>
		public void Exchange(Vertex u, Vertex v)
		{
			// Both vertices are looked up in u's layer, so they must lie in the same layer.
			var positions = vertexPositions[u.layer];

            var vPos = positions[v];
            var uPos = positions[u];

            positions[u] = vPos;
            positions[v] = uPos;

            // The list slots are swapped as well, so list order and dictionary indices stay
            // consistent.
            layers[u.layer][vPos] = u;
            layers[u.layer][uPos] = v;
		}

		/// <summary>
		/// Removes the specified vertex.
		/// </summary>
		/// <param name="v">The <see cref="Vertex"/>.</param>
		public void Remove(Vertex v)
		{
			layers[v.layer].Remove(v);
            // Vertices after v in the list shift left, but their dictionary indices do not change
            // until UpdatePositions runs.
            vertexPositions[v.layer].Remove(v);
		}

		/// <summary>
		/// Updates the positions.
		/// </summary>
		/// <param name="initLists">if set to <c>true</c> [initialize the lists of the positions].</param>
		public void UpdatePositions(bool initLists)
		{
			if (initLists)
			{
				// Fresh dictionaries also drop entries of vertices no longer in any layer; with
				// false, indices are only overwritten.
				vertexPositions = new List<Dictionary<Vertex, int>>();
                for (int i = 0; i < layers.Count; i++)
                    vertexPositions.Add(new Dictionary<Vertex, int>());
			}

			for (int l = 0; l < layers.Count; l++)
			{
				var layer = layers[l];
				for (int i = 0; i < layer.Count; i++)
					vertexPositions[l][layer[i]] = i;
			}
		}

		/// <summary>
		/// Sorts the in- and out- edges of each vertex.
		/// </summary>
		public void SortGraphLinks()
		{
			foreach (Vertex v in graph.Vertices)
			{
				// In-edges are ordered by origin position and out-edges by destination position,
				// so index 0 is the leftmost neighbor and the last index is the rightmost.
				v.InEdges.Sort(SortByOrigin);
				v.OutEdges.Sort(SortByDestination);
			}
		}

		int SortByOrigin(Edge e1, Edge e2)
		{
			var v1 = vertexPositions[e1.Origin.layer][e1.Origin];
			var v2 = vertexPositions[e1.Origin.layer][e2.Origin];

			return v1.CompareTo(v2);
		}

		int SortByDestination(Edge e1, Edge e2)
		{
			var v1 = vertexPositions[e1.Destination.layer][e1.Destination];
            var v2 = vertexPositions[e1.Destination.layer][e2.Destination];

			return v1.CompareTo(v2);
		}

		/// <summary>
		/// Gets the layers collection.
		/// </summary>
		/// <value>The layers.</value>
		public List<List<Vertex>> Layers => layers;

		/// <summary>
		/// Gets the vertex positions.
		/// </summary>
		/// <value>The vertex positions.</value>
		public List<Dictionary<Vertex, int>> VertexPositions => vertexPositions;
	}
}
