using System;
using System.Collections.Generic;
using System.Linq;

namespace Obvebex.MindFusion.Graphs
{
	/// <summary>
	/// Represents a representation with embedding of an stGraph with
	/// methods to easily get faces around vertices.
	/// </summary>
	public class Representation
	{
		#region Members
		// public:

		/// <summary>
		/// Gets the dual graph.
		/// </summary>
		public DualGraph DualGraph
		{ 
			get { return this.d; } 
		}

		/// <summary>
		/// Gets the source vertex of the stGraph.
		/// </summary>
		public Vertex Source
		{ 
			get { return this.s; }
		}

		/// <summary>
		/// Gets the sink vertex of the stGraph.
		/// </summary>
		public Vertex Sink
		{ 
			get { return this.t; }
		}

		/// <summary>
		/// Gets topological sorting of the reperesentation.
		/// </summary>
		public int[] TopologicalSort
		{ 
			get { return this.stsort; }
		}

		// protected:
		protected float[] X;
		protected float[] Y;
		protected DualGraph d;
		protected DualGraph planarGraph => d;
		private int[] stsort;

		protected Vertex s;
		protected Vertex t;
		#endregion

		/// <summary>
		/// Initializes a new instance of the class Representation.
		/// </summary>
		public Representation(Graph stGraph, bool weighted)
			: this(stGraph, weighted, null) { }

		/// <summary>
		/// Initializes a new instance of the class Representation.
		/// </summary>
		public Representation(Graph stGraph, bool weighted, StEmbedding stEmbedding)
		{
			// topological sorting
			this.stsort = stGraph.TopologicalSort();

			if (weighted)
				this.Y = stGraph.GetWeightedTopologicalNumbering(this.stsort, 0.0f);
			else
			{
				// Unweighted heights are the rank in the topological order, so vertex stsort[i]
				// sits at height i.
				this.Y = new float[stGraph.Vertices.Count];
				for (int i = 0; i < stGraph.Vertices.Count; i++)
					this.Y[this.stsort[i]] = i;
			}
			
			if (stEmbedding == null)
			{
				// get the target and source of the sorted graph 
				// for convenience of use (targets and sinks are well defined in st-graph)
				this.s = stGraph.Vertices[this.stsort[0]];
				this.t = stGraph.Vertices[this.stsort[this.stsort.Length - 1]];

				// split external face to left face and right face 
				// very useful to count things on the left and right of the drawing
				this.d = stGraph.GetDualGraph(true);
				// Splitting at s and t gives separate left and right external faces, so faces to
				// either side of the drawing are told apart.
				this.d.SplitExternalFace(this.s, this.t);
			}
			else
			{
				this.s = stEmbedding.S;
				this.t = stEmbedding.T;
				this.d = stGraph.GetDualGraph(stEmbedding.Embedding, this.s, this.t);
			}
		}

		/// <summary>
		/// Initializes a new instance of the class Representation.
		/// </summary>
		public Representation(Graph stGraph, bool weighted, bool xOrdering)
			: this(stGraph, weighted, xOrdering, null) { }
		
		/// <summary>
		/// Initializes a new instance of the class Representation.
		/// </summary>
		public Representation(Graph stGraph, bool weighted, bool xOrdering, StEmbedding stEmbedding)
			: this(stGraph, weighted, stEmbedding)
		{
			// x-ordering
			if (xOrdering)
			{
				if (weighted)
					this.X = this.d.GetWeightedTopologicalNumbering();
				else
				{
					// The dual's order from left to right gives each face its x rank.
					int[] yorder = this.d.TopologicalSort();
					this.X = new float[this.d.Vertices.Count];
					for (int i = 0; i < this.d.Vertices.Count; i++)
						this.X[yorder[i]] = i;
				}
			}
		}
		#region Methods

		internal Face Left(Edge e)
		{
			// A reversed edge stores its faces under its twin, so the lookups are swapped.
			return e.reversed ? this.d.edgeToFaceMap[this.d.Embedding.GetReverse(e)] : this.d.edgeToFaceMap[e];
		}
		internal Face Right(Edge e)
		{
			return e.reversed ? this.d.edgeToFaceMap[e] : this.d.edgeToFaceMap[this.d.Embedding.GetReverse(e)];
		}

		internal Face Left(Vertex v)
		{
			// Both ends border the two external faces; the left one is the face left of the
			// source's leftmost out-edge (see LeftMostOutgoing).
			if (v == this.s || v == this.t)
				return this.d.leftExFace;
			// iterate around vertex
			List<Edge> embedding = this.d.Embedding[v];
			for (int i = 0; i < embedding.Count; i++)
			{
				Edge e1 = embedding[i];
				Edge e2 = embedding[(i + 1) % embedding.Count];

				// if (e1 is directed into V AND e2 is directed away from V) then 
				// the left is to the e2; get it and return
				if (this.Y[v.index] > this.Y[e1.GetOtherEnd(v).index] && this.Y[v.index] < this.Y[e2.GetOtherEnd(v).index])
					return this.Left(e2);
			}
			return null;
		}
		
		internal Face Right(Vertex v)
		{
			if (v == this.s || v == this.t)
				return this.d.rightExFace;
			// iterate around vertex
			List<Edge> embedding = this.d.Embedding[v];
			for (int i = 0; i < embedding.Count; i++)
			{
				Edge e1 = embedding[i];
				Edge e2 = embedding[(i + 1) % embedding.Count];

				// if (e1 is directed into V AND e2 is directed away from V) then 
				// the right is to the e1; get it and return
				if (this.Y[v.index] < this.Y[e1.GetOtherEnd(v).index] && this.Y[v.index] > this.Y[e2.GetOtherEnd(v).index])
					return this.Right(e1);
			}
			return null;
		}
		protected Vertex Orig(Edge e)
		{
			return e.Origin;
		}
		protected Vertex Dest(Edge e)
		{
			return e.Destination;
		}
		/// <summary>
		/// External faces start at s; any other face starts at its lowest boundary origin by Y.
		/// </summary>
		protected Vertex Orig(Face f)
		{
			if (f == this.d.leftExFace || f == this.d.rightExFace)
				return this.s;
			// iterate every vertex around left/right face 
			// and test who is the lowest
			Vertex v = f.Edges[0].Origin;
			foreach (Edge ed in f.Edges)
			{
				if (this.Y[v.index] > this.Y[ed.Origin.index])
					v = ed.Origin;
			}
			return v;
		}
		protected Vertex Dest(Face f)
		{
			if (f == this.d.leftExFace || f == this.d.rightExFace)
				return this.t;
			// iterate every vertex around left/right face 
			// and test who is the hightest
			Vertex v = f.Edges[0].Origin;
			foreach (Edge ed in f.Edges)
			{
				if (this.Y[v.index] < this.Y[ed.Origin.index])
					v = ed.Origin;
			}
			return v;
		}
		// most left incoming edge of vertex
		// NOTE: if the incoming edges appear instead outgoing Embedding should be rewritten
		public Edge LeftMostIncoming(Vertex v)
		{
			if (v == this.t)
			{
				foreach (Edge e in this.t.InEdges)
					if (this.d.edgeToFaceMap[e] == this.d.leftExFace)
						return e;
			}
			// iterate around vertex
			List<Edge> embedding = this.d.Embedding[v];
			for (int i = 0; i < embedding.Count; i++)
			{
				Edge e1 = embedding[i];
				Edge e2 = embedding[(i + 1) % embedding.Count];

				// if (e1 is directed into V AND e2 is directed away from V) then 
				// the left is to the e1; get it and return
				if (this.Y[v.index] > this.Y[e1.GetOtherEnd(v).index] && this.Y[v.index] < this.Y[e2.GetOtherEnd(v).index])
					return this.d.Embedding.GetReverse(e1);
			}
			return null;
		}

		// most left outgoing edge of vertex
		// NOTE: if the outgoing edges appear instead incoming Embedding should be rewritten
		public Edge LeftMostOutgoing(Vertex v)
		{
			if (v == this.s)
			{
				foreach (Edge e in this.s.OutEdges)
					if (this.d.edgeToFaceMap[e] == this.d.leftExFace)
						return e;
			}

			// iterate around vertex
			List<Edge> embedding = this.d.Embedding[v];
			for (int i = 0; i < embedding.Count; i++)
			{
				Edge e1 = embedding[i];
				Edge e2 = embedding[(i + 1) % embedding.Count];

				// if (e1 is directed into V AND e2 is directed away from V) then 
				// the left is to the e1; get it and return
				if (this.Y[v.index] > this.Y[e1.GetOtherEnd(v).index] && this.Y[v.index] < this.Y[e2.GetOtherEnd(v).index])
					return e2;
			}
			return null;
		}

		// most right outgoing edge of vertex
		// NOTE: if the outgoing edges appear instead incoming Embedding should be rewritten
		public Edge RightMostOutgoing(Vertex v)
		{
			List<Edge> embedding = this.d.Embedding[v];
			for (int i = 0; i < embedding.Count; i++)
			{
				Edge e1 = embedding[i];
				Edge e2 = embedding[(i + 1) % embedding.Count];

				// if (e1 is directed into V AND e2 is directed away from V) then 
				// the left is to the e1; get it and return
				if (this.Y[v.index] < this.Y[e1.GetOtherEnd(v).index] && this.Y[v.index] > this.Y[e2.GetOtherEnd(v).index])
					return e1;
			}
			return null;
		}

		public List<Edge> GetOutEdges(Vertex v)
		{
			List<Edge> outEdges = new List<Edge>();

			// get left most outgoing edge
			Edge e = this.LeftMostOutgoing(v);
			if (e != null)
			{
				bool outEdgeEmbeddedToV;
				do
				{		
					outEdges.Add(e);

					// rotate around vertex
					e = this.d.Embedding.GetNext(v, e);
					// The walk also stops after the out-degree count, so a rotation that never
					// leaves the out-edges cannot loop forever.
					outEdgeEmbeddedToV = (e.Origin == v) && (outEdges.Count < v.OutEdges.Count);
				}
				while (outEdgeEmbeddedToV);
			}

			return outEdges;
		}
		public List<Edge> GetInEdges(Vertex v)
		{
			List<Edge> outEdges = new List<Edge>();

			// get left most outgoing edge
			Edge e = this.LeftMostIncoming(v);
			if (e != null)
			{
				bool outEdgeEmbeddedToV;
				do
				{
					outEdges.Add(e);

					// rotate around vertext
					e = this.d.Embedding.GetPrevious(v, e);
					outEdgeEmbeddedToV = (e.Destination == v) && (outEdges.Count < v.InEdges.Count);
				}
				while (outEdgeEmbeddedToV);
			}

			return outEdges;
		}
		public Edge GetOutMedian(Vertex v)
		{
			List<Edge> list = this.GetOutEdges(v);
			// For an even count this takes the upper of the two middle edges, for example index 2
			// of 4. It throws when the list is empty.
			return list[list.Count / 2];
		}
		public Edge GetInMedian(Vertex v)
		{
			List<Edge> list = this.GetInEdges(v);
			return list[list.Count / 2];
		}
		#endregion
	}

    public class StEmbedding
    {
        public Embedding Embedding;
        public Vertex S;
        public Vertex T;
    }
}
