using System.Collections.Generic;

namespace Obvebex.MindFusion.Graphs
{
	/// <summary>
	/// Performs vertex sifting in order to minimize edge crossings on a circle layout.
	/// </summary>
	public class CircularDrawing
	{
		private Graph graph;
		private List<Vertex> vertexOrder;
		private Set<Vertex> unplacedVertices;
		private SortedDictionary<int, Vertex> insertionOrder;

		/// <summary>
		/// Creates a new <see cref="CircularDrawing"/> instance and performs vertex sifting for the specified graph.
		/// </summary>
		public CircularDrawing(Graph graph, int siftingRounds)
		{
			this.graph = graph;
			// Item indices are set first because the insertion keys below use current.index.
			graph.SetItemIndices();
			vertexOrder = new List<Vertex>(graph.Vertices.Count);
			unplacedVertices = new Set<Vertex>(graph.Vertices);
			insertionOrder = new SortedDictionary<int, Vertex>();

			if (graph.Vertices.Count == 0)
				return;

			// The first vertex is placed directly, so its neighbors' counts start with it already
			// placed.
			Vertex first = graph.Vertices[0];
			vertexOrder.Add(first);
			unplacedVertices.Remove(first);

			// this key is meant to impose some kind of total
			// ordering on the vertices
			int graphVertices = graph.Vertices.Count;
			for (int i = 1; i < graphVertices; i++)
			{
				Vertex current = graph.Vertices[i];
				// Keys equal n times the unplaced-neighbor count plus the index, so they are
				// unique and sort by count, then index; with n = 5, two unplaced neighbors and
				// index 3 give 13.
				insertionOrder.Add(
					(graphVertices * CountUnplacedNeighbors(current)) + current.index, current);
			}

			// fix up vertex order
			while (unplacedVertices.Count > 0)
			{
				// get a vertex that has a maximum possible total degree of the edges
				// considered placed after it is placed
				SortedDictionary<int, Vertex>.Enumerator en = insertionOrder.GetEnumerator();
				// The smallest key is taken, which is the vertex with the fewest unplaced
				// neighbors.
				en.MoveNext();
				Vertex toPlace = en.Current.Value;
				unplacedVertices.Remove(toPlace);
				insertionOrder.Remove(en.Current.Key);
				UpdateInsertionOrder(toPlace);

				int openDegree = 0;
				foreach (Edge edge in toPlace.Edges)
				{
					Vertex neighbor = edge.GetOtherEnd(toPlace);
					if (!unplacedVertices.Contains(neighbor))
						openDegree++;
				}

				// vertices are going to be placed at the front or
				// the back of the partial order, and a simple crossing
				// count will determine where the vertex is placed

				int fromFrontCrossings = CountCrossings(toPlace, openDegree, 0, 1);
				int fromBackCrossings = CountCrossings(toPlace, openDegree, vertexOrder.Count - 1, -1);
				// On a tie the vertex goes to the back.
				if (fromFrontCrossings < fromBackCrossings)
					vertexOrder.Insert(0, toPlace);
				else
					vertexOrder.Add(toPlace);
			}

			for (int round = 0; round < siftingRounds; round++)
			{
				foreach (Vertex v in graph.Vertices)
				{
					// Positions are rebuilt for every vertex because the previous step may have
					// moved vertices.
					Dictionary<Vertex, int> vertexPositions = new Dictionary<Vertex, int>();
					for (int i = 0; i < graph.Vertices.Count; i++)
						vertexPositions[vertexOrder[i]] = i;

					Dictionary<Vertex, List<Vertex>> lessThanV = new Dictionary<Vertex, List<Vertex>>();
					foreach (Vertex u in graph.Vertices)
						lessThanV[u] = new List<Vertex>();

					int vPos = vertexPositions[v];
					int n = graph.Vertices.Count;
					for (int j = 0; j < n; j++)
					{
						Vertex u = vertexOrder[(vPos + j) % n];
						foreach (Edge e in u.Edges)
							lessThanV[e.GetOtherEnd(u)].Add(u);
					}

					// compute CN_v(T) for all valid placements T
					int bestCount = 0;
					int runningCount = 0;
					// The default best position is the slot just before v, which means v stays
					// where it is unless a lower count is found.
					int bestPos = (vPos + n - 1) % n;
					for (int i = 1; i < n; i++)
					{
						int lambda = (vPos + i) % n;
						Vertex l = vertexOrder[lambda];

						// compare with relevance to current position;
						List<Vertex> aLessV =
							GetOrderFrom(lessThanV[v], vertexPositions, lambda, l);
						List<Vertex> lessAv =
							GetOrderFrom(lessThanV[l], vertexPositions, lambda, v);
						int aPrime = aLessV.Count;
						int bPrime = lessAv.Count;

						int tp1Count = 0;
						int j = 0, k = 0;
						while (j < aPrime && k < bPrime)
						{
							if (PrecedesInCircLayout(aLessV[j], lessAv[k], l, n, vertexPositions))
							{
								// every open edge adjacent to l will get a crossing with (a,v)
								tp1Count -= bPrime - k;
								j++;
							}
							else if (PrecedesInCircLayout(lessAv[k], aLessV[j], l, n, vertexPositions))
							{
								// every open edge adjacent to v will get a crossing with (a,v)
								tp1Count += aPrime - j;
								k++;
							}
							else
							{
								// opposite effects
								tp1Count = tp1Count - (bPrime - k) + (aPrime - j);
								j++; k++;
							}
						}
						// Counts accumulate as v moves one step further around the circle, so each
						// value is relative to v's current place.
						runningCount += tp1Count;

						// check if current count is the best so far
						if (runningCount < bestCount)
						{
							bestCount = runningCount;
							bestPos = (vPos + i) % n;
						}
					}

					// set position if valid for best (lowest) count
					if (bestPos % n != (vPos - 1) % n)
					{
						vertexOrder.RemoveAt(vPos);
						// Removing v shifts later indexes down by one, so the target index is
						// shifted only when it lay before v.
						vertexOrder.Insert(bestPos < vPos ? bestPos + 1 : bestPos, v);
					}
				}
			}
		}

		private List<Vertex> GetOrderFrom(
			List<Vertex> list, Dictionary<Vertex, int> vertexPositions, int start, Vertex skip)
		{
			// get first encountered element
			int min = int.MaxValue;
			int minIndex = -1;
			for (int i = 0; i < list.Count; i++)
			{
				int pos = vertexPositions[list[i]] - start;
				// Offsets wrap around the circle, so the list is rotated to start from the element
				// first met after start.
				if (pos < 0)
					pos += vertexPositions.Count;
				if (pos < min)
				{
					minIndex = i;
					min = pos;
				}
			}

			List<Vertex> ordered = new List<Vertex>();
			for (int i = 0; i < list.Count; i++)
			{
				Vertex v = list[(i + minIndex) % list.Count];
				if (v != skip)
					ordered.Add(v);
			}
			return ordered;
		}

		private int CountUnplacedNeighbors(Vertex vertex)
		{
			int neighbors = 0;
			foreach (Edge edge in vertex.Edges)
			{
				Vertex neighbor = edge.GetOtherEnd(vertex);
				if (unplacedVertices.Contains(neighbor))
					neighbors++;
			}
			return neighbors;
		}

		private void UpdateInsertionOrder(Vertex placedVertex)
		{
			int graphVertices = graph.Vertices.Count;
			foreach (Edge edge in placedVertex.Edges)
			{
				Vertex neighbor = edge.GetOtherEnd(placedVertex);
				if (unplacedVertices.Contains(neighbor))
				{
					// The old key is recomputed from the dictionary, since the unplaced count has
					// just dropped and the key has to change with it.
					insertionOrder.Remove(IndexOfValue(insertionOrder, neighbor));
					insertionOrder.Add(
						(graphVertices * CountUnplacedNeighbors(neighbor)) +
						neighbor.index, neighbor);
				}
			}
		}

		private static int IndexOfValue(SortedDictionary<int, Vertex> dic, Vertex v)
		{
			foreach (KeyValuePair<int, Vertex> kv in dic)
				if (kv.Value == v)
					return kv.Key;
			return -1;
		}

		private bool IsEdgeOpen(Edge edge)
		{
			return
				unplacedVertices.Contains(edge.Origin) ||
				unplacedVertices.Contains(edge.Destination);
		}

		private int CrossingNumber(int u1, int v1, int u2, int v2)
		{
			int du1v1 = (u1 - u1) % vertexOrder.Count;
			int dv1v1 = (v1 - u1) % vertexOrder.Count;
			int du2v1 = (u2 - u1) % vertexOrder.Count;
			int dv2v1 = (v2 - u1) % vertexOrder.Count;

			// the checked choices ensure us a closed interval; by shifting starting point,
			// we can ensure all checks fall in a closed interval
			if (du1v1 < du2v1 && du2v1 < dv1v1 && dv1v1 < dv2v1)
				return 1;
			return 0;
		}

		private bool PrecedesInCircLayout(
			Vertex u, Vertex v, Vertex s, int n, Dictionary<Vertex, int> vertexPositions)
		{
			int uPos = vertexPositions[u];
			int vPos = vertexPositions[v];
			int sPos = vertexPositions[s];

			// compute "circular" offset from the target to the positions of the candidates
			int duS = uPos - sPos;
			while (duS < 0)
				duS += n;
			int dvS = vPos - sPos;
			while (dvS < 0)
				dvS += n;

			// the vertex with the lowest "circular" offset to the target position
			// comes first in the circular layout
			return (duS % n) < (dvS % n);
		}

		private int CountCrossings(Vertex vertex, int crossingsPerOpenEdge, int position, int step)
		{
			int crossings = 0;
			for (int i = position; i >= 0 && i < vertexOrder.Count; i += step)
			{
				Vertex cmp = vertexOrder[i];
				// Each placed neighbor passed closes one open edge of the vertex, lowering the
				// crossings charged for later edges.
				if (vertex.AdjacentTo(cmp))
					crossingsPerOpenEdge--;

				foreach (Edge outEdge in cmp.Edges)
					if (IsEdgeOpen(outEdge))
						crossings += crossingsPerOpenEdge;
			}
			return crossings;
		}

		/// <summary>
		/// Retrieves the ordered list of vertices.
		/// </summary>
		public List<Vertex> VertexOrder { get { return vertexOrder; } }
	}
}
