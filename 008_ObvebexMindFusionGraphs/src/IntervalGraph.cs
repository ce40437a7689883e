/*
 * Builds a graph with one vertex per interval and an edge for every intersecting pair. A maximum
 * weighted independent set of that graph is found through its complement: disjoint pairs become
 * edges, each edge points from the interval with the smaller Min to the other, and
 * MaxWeightedCliqueOfTransitiveDAG is run on the result. The clique's vertices are then mapped
 * back to this graph by index.
 */
using System;
using System.Collections.Generic;

namespace Obvebex.MindFusion.Graphs
{
	/// <summary>
	/// Represents an interval graph.
	/// </summary>
	public class IntervalGraph : Graph 
	{
		internal IList<Interval> intervals;

		/// <summary>
		/// Maps each Interval object to the vertex created for it.
		/// </summary>
		internal Dictionary<Interval, Vertex> intervalVertices;

		/// <summary>
		/// Initializes a new instance of the <see cref="IntervalGraph"/> class.
		/// </summary>
		/// <param name="intervals">The intervals.</param>
		public IntervalGraph(IList<Interval> intervals) 
		{
			intervalVertices = new Dictionary<Interval, Vertex>();

			foreach(Interval i in intervals) 
			{
				Vertex v = new Vertex();
				vertices.Add(v);
				intervalVertices[i] = v;
			}

			// Each pair is tested once (i < j). vertices[i] is the vertex for intervals[i] because
			// the vertices were appended in interval order, which relies on the vertex list
			// starting empty.
			for(int i = 0; i < intervals.Count - 1; i++) 
			{
				for(int j = i + 1; j < intervals.Count; j++) 
				{
					Interval i1 = intervals[i];
					Interval i2 = intervals[j];
					if(i1.Intersects(i2)) AddEdge(vertices[i], vertices[j]);
				}
			}

			this.intervals = new List<Interval>(intervals);
		}

		/// <summary>
		/// Gets a maximum weighted independent set.
		/// </summary>
		/// <returns>A <see cref="List{Vertex}"/> of the vertices of the set.</returns>
		public List<Vertex> MaxWeightedIndependentSet() 
		{
			Graph graph = new Graph();
			foreach(Vertex v in vertices) 
			{
				Vertex newV = graph.AddVertex(v.debugId);
				newV.Weight = v.Weight;
			}
			for(int i = 0; i < vertices.Count - 1; i++) 
			{
				for(int j = i + 1; j < vertices.Count; j++) 
				{
					// Pairs that are not adjacent here are disjoint intervals, so the copy holds
					// exactly the complement edges.
					if(!vertices[i].AdjacentTo(vertices[j]))
						graph.AddEdge(graph.Vertices[i], graph.Vertices[j]);
				}
			}
			// Indices must be assigned before the orientation loop and the mapping back read them.
			graph.SetItemIndices();
			
			foreach(Edge e in graph.Edges) 
			{
				int o = e.Origin.index;
				int t = e.Destination.index;
				// Disjoint intervals are ordered by Min, so orienting each edge toward the larger
				// Min makes every edge point left to right along the line.
				if(intervals[o].Min > intervals[t].Min) e.Reverse();
			}
			
			List<Vertex> cliv = graph.MaxWeightedCliqueOfTransitiveDAG();
			List<Vertex> result = new List<Vertex>();
			
			foreach(Vertex u in cliv) 
			{
				// Vertices were copied in the same order, so index u.index identifies the matching
				// original vertex.
				Vertex vert = this.vertices[u.index];
				result.Add(vert);
			}
			
			return result;
		}
		
		/// <summary>
		/// Gets the list of the intervals.
		/// </summary>
		/// <value>The intervals.</value>
		public IList<Interval> Intervals
		{
			get
			{
				return intervals;
			}
		}
	}
}
