/*
 * Describes a face of a layered planar drawing by two edge chains from a shared source to a shared
 * sink: a left border and a right border, each with a matching vertex path. The constructor traces
 * the borders through the sorted in/out edge lists of the vertices. Split, SplitFromRightApex and
 * SplitFromLeftApex carve a face into two or three smaller faces by assembling new edge lists and
 * then calling UpdateVertices to rebuild the paths. GetRange selects border edges by layer index,
 * so the code assumes layers increase strictly along every border path. GetApex uses vertex
 * coordinates to find a border bend, and CreateFace turns the borders into a single edge cycle.
 */
using System;
using System.Collections.Generic;

namespace Obvebex.MindFusion.Graphs
{
	/// <summary>Represents a face as a sequence of edges.</summary>
	class HierarchicalFace
	{
		/// <summary>The left path of the face (left border edges).</summary>
		public List<Vertex> leftPath = new List<Vertex>();

		/// <summary>The right path of the face (right border edges).</summary>
		public List<Vertex> rightPath = new List<Vertex>();

		/// <summary>The left border edges of the face.</summary>
		public List<Edge> leftEdges = new List<Edge>();

		/// <summary>The right border edges of the face.</summary>
		public List<Edge> rightEdges = new List<Edge>();

		/// <summary>
		/// Initializes an empty instance of the <see cref="HierarchicalFace"/> class.
		/// </summary>
		public HierarchicalFace() {}

		/// <summary>
		/// Initializes a new instance of the <see cref="HierarchicalFace"/> class.
		/// </summary>
		/// <param name="left">The left edge of the face <see cref="Edge"/>.</param>
		/// <param name="right">The right edge of the face <see cref="Edge"/>.</param>
		public HierarchicalFace(Edge left, Edge right)
		{
			Vertex v = left.Origin;
			if (v != right.Origin) throw new ArgumentException("Edges must have a common origin vertex.");

			// The shared origin starts both paths, which gives the face its single source.
			leftPath.Add(v);
			rightPath.Add(v);

			bool more;
			do
			{
				leftEdges.Add(left);
				Vertex u = left.Destination;
				leftPath.Add(u);

				// The left border continues through u only while the current edge is u's rightmost
				// in-edge; then it leaves by u's rightmost out-edge. Otherwise u is where the walk
				// stops, and u becomes the sink.
				more = (u.InEdges.IndexOf(left) == u.InEdges.Count - 1);
				if (more) left = u.OutEdges[u.OutEdges.Count - 1];
			} while (more);

			do
			{
				rightEdges.Add(right);
				Vertex u = right.Destination;
				rightPath.Add(u);

				// Mirror of the left walk: the right border goes on through u only while the
				// current edge is u's leftmost in-edge, and then leaves by u's leftmost out-edge.
				more = (u.InEdges.IndexOf(right) == 0);
				if (more) right = u.OutEdges[0];
			} while (more);
		}

		/// <summary>Gets the source of the face.</summary>
		/// <value>The source.</value>
		public Vertex Source => leftPath[0];

        /// <summary>Gets the sink of the face.</summary>
        /// <value>The sink.</value>
        public Vertex Sink => leftPath[leftPath.Count - 1];

        /// <summary>
        /// Determines whether the face is a triangle.
        /// </summary>
        /// <returns>True if the face is a triangle; false otherwise.</returns>
        public bool IsTriangle()
		{
			// A triangle has three border edges in total. The left and right edges must be
			// neighbors in the source's out-edge order, and again in the sink's in-edge order,
			// with the left one directly before the right one.
			var l0 = leftEdges[0];
			var ln = leftEdges[leftEdges.Count - 1];
			var r0 = rightEdges[0];
			var rn = rightEdges[rightEdges.Count - 1];

			var a = leftPath[0];
			var z = leftPath[leftPath.Count - 1];

			return (leftEdges.Count + rightEdges.Count == 3)
				&& (a.OutEdges.IndexOf(l0) + 1 == a.OutEdges.IndexOf(r0))
				&& (z.InEdges.IndexOf(ln) + 1 == z.InEdges.IndexOf(rn));
		}

		/// <summary>
		/// Gets the top- or bottom-most vertex of the face.
		/// </summary>
		/// <param name="drawing">The current placements of the vertices</param>
		/// <returns>The apex <see cref="Vertex"/>.</returns> 
		public Vertex GetApex(Dictionary<Vertex, PointD> drawing)
		{
            // The right border is tried first. Null comes back only when both borders are straight
            // in the drawing.
            Vertex apex = GetRightApex(drawing);
            return (apex != null) ? apex : GetLeftApex(drawing);
		}

		/// <summary>
		/// Gets the right apex of the face.
		/// </summary>
		/// <param name="drawing">The drawing.</param>
		/// <returns>The apex <see cref="Vertex"/>.</returns>
		public Vertex GetRightApex(Dictionary<Vertex, PointD> drawing) => GetApex(rightPath, drawing);

		/// <summary>
		/// Gets the left apex of the face.
		/// </summary>
		/// <param name="drawing">The drawing.</param>
		/// <returns>The apex <see cref="Vertex"/>.</returns>
		public Vertex GetLeftApex(Dictionary<Vertex, PointD> drawing) => GetApex(leftPath, drawing);

		/// <summary>
		/// Gets the apex of the face.
		/// </summary>
		/// <param name="vertices">The vertices.</param>
		/// <param name="drawing">The drawing.</param>
		/// <returns>The apex <see cref="Vertex"/>.</returns>
		public Vertex GetApex(List<Vertex> vertices, Dictionary<Vertex, PointD> drawing)
		{
			// eps absorbs rounding in the area test below. A smaller value treats nearly collinear
			// vertices as bends.
			const double eps = 0.00000001;
			// Paths with fewer than three vertices skip the loop and yield null.
			for (int i = 0; i < vertices.Count - 2; i++)
			{
				var v1 = vertices[i];
                var v2 = vertices[i + 1];
                var v3 = vertices[i + 2];

				var p1 = drawing[v1];
                var p2 = drawing[v2];
                var p3 = drawing[v3];

				// Twice the signed area of the triangle p1 p2 p3. Example: (0,0),(1,1),(2,2) gives
				// 0*(-1)+1*2+2*(-1)=0, so the points are collinear. Replacing the third point with
				// (0,2) gives 0+2+0=2, so (1,1) is returned as the bend.
				var diff = p1.X * (p2.Y - p3.Y) + p2.X * (p3.Y - p1.Y) + p3.X * (p1.Y - p2.Y);
				if (Math.Abs(diff) > eps)
                    return v2;
			}

			return null;
		}

		/// <summary>
		/// Gets an ordered set of the vertices of the face.
		/// </summary>
		/// <returns>A <see cref="Set{Vertex}"/>.</returns>
		public Set<Vertex> GetVertices()
		{
			var vertices = new Set<Vertex>();
			foreach (Vertex v in leftPath)
				vertices.Add(v);
			// The first and last right-path vertices are skipped because they are the source and
			// sink already added from the left path.
			for (int i = 1; i < rightPath.Count - 1; i++)
				vertices.Add(rightPath[i]);

			return vertices;
		}

		/// <summary>
		/// Gets an unordered set of the edges of the face.
		/// </summary>
		/// <returns>A <see cref="Set{Edge}"/>.</returns>
		public Set<Edge> GetEdges()
		{
			var edges = new Set<Edge>();
			foreach (Edge e in leftEdges)
				edges.Add(e);
			foreach (Edge e in rightEdges)
				edges.Add(e);

			return edges;
		}

		/// <summary>
		/// Splits the face along the specified chord.
		/// </summary>
		/// <param name="chord">The chord <see cref="Edge"/>.</param>
		public HierarchicalFace[] Split(Edge chord)
		{
			// s and t are the source and sink, which both paths share.
			Vertex s = leftPath[0];
			Vertex t = leftPath[leftPath.Count - 1];

			HierarchicalFace f1 = new HierarchicalFace();
            HierarchicalFace f2 = new HierarchicalFace();

			if (chord.Joins(s, t))
			{
				// The original list is assigned, not copied, so f1 and this face share the same
				// left edge list.
				f1.leftEdges = leftEdges;
				f1.rightEdges.Add(chord);

				f2.rightEdges = rightEdges;
				f2.leftEdges.Add(chord);
			}
			else if (leftPath.Contains(chord.Origin) && leftPath.Contains(chord.Destination))
			{
				f1.leftEdges = GetLeftRange(chord.Origin, chord.Destination);
				f1.rightEdges.Add(chord);

				f2.rightEdges = rightEdges;
				f2.leftEdges.AddRange(GetLeftRange(s, chord.Origin));
				f2.leftEdges.Add(chord);
				f2.leftEdges.AddRange(GetLeftRange(chord.Destination, t));
			}
			else if (rightPath.Contains(chord.Origin) && rightPath.Contains(chord.Destination))
			{
				f1.rightEdges = GetRightRange(chord.Origin, chord.Destination);
				f1.leftEdges.Add(chord);

				f2.leftEdges = leftEdges;
				f2.rightEdges.AddRange(GetRightRange(s, chord.Origin));
				f2.rightEdges.Add(chord);
				f2.rightEdges.AddRange(GetRightRange(chord.Destination, t));
			}
			else if (leftPath.Contains(chord.Origin) && rightPath.Contains(chord.Destination))
			{
				f1.leftEdges.AddRange(GetLeftRange(s, chord.Origin));
				f1.leftEdges.Add(chord);
				f1.rightEdges.AddRange(GetRightRange(s, chord.Destination));

				f2.leftEdges.AddRange(GetLeftRange(chord.Origin, t));
				f2.rightEdges.Add(chord);
				f2.rightEdges.AddRange(GetRightRange(chord.Destination, t));
			}
			else
			{
				// The remaining case is a chord from the right border to the left border, handled
				// as the mirror of the previous case.
				f1.leftEdges.AddRange(GetLeftRange(s, chord.Destination));
				f1.rightEdges.AddRange(GetRightRange(s, chord.Origin));
				f1.rightEdges.Add(chord);

				f2.leftEdges.Add(chord);
				f2.leftEdges.AddRange(GetLeftRange(chord.Destination, t));
				f2.rightEdges.AddRange(GetRightRange(chord.Origin, t));
			}

			// The paths are rebuilt from the newly assembled edge lists; without this, the new
			// faces would have empty paths.
			f1.UpdateVertices();
			f2.UpdateVertices();

			return new[] { f1, f2 };
		}

		/// <summary>
		/// Splits the face from right apex.
		/// </summary>
		/// <param name="apex">The apex <see cref="Vertex"/>.</param>
		/// <param name="inside">One of the border neighbors of the apex <see cref="Vertex"/>.</param>
		/// <param name="upPath">The list of edges <see cref="List{Edge}"/> from the apex to the top of the border path.</param>
		/// <param name="downPath">The list of edges <see cref="List{Edge}"/> from the bottom of the border path to the apex.</param>
		public HierarchicalFace[] SplitFromRightApex(Vertex apex, Vertex inside, List<Edge> upPath, List<Edge> downPath)
		{
			// leftmost and rightmost are the face's source and sink.
			var leftmost = leftPath[0];
			var rightmost = leftPath[leftPath.Count - 1];
			// outsideTop and outsideBottom are the far ends of the supplied paths; the case chosen
			// below depends on which border each of them lies on.
			var outsideTop = upPath[upPath.Count - 1].Destination;
			var outsideBottom = downPath[0].Origin;
            // chord is the edge linking apex and inside, obtained through GetCommonEdge.
            var chord = apex.GetCommonEdge(inside);

			var f1 = new HierarchicalFace();
			var f2 = new HierarchicalFace();
			var f3 = new HierarchicalFace();

			// f1 is bounded by downPath and upPath together with the border stretch they cut off.
			// f2 and f3 lie below and above the chord, which separates them.
			if (leftPath.Contains(outsideBottom) && leftPath.Contains(outsideTop))
			{
				f1.leftEdges.AddRange(GetLeftRange(outsideBottom, outsideTop));
				f1.rightEdges.AddRange(downPath);
                f1.rightEdges.AddRange(upPath);

				f2.leftEdges.AddRange(GetLeftRange(leftmost, outsideBottom));
				f2.leftEdges.AddRange(downPath);
                f2.rightEdges.AddRange(GetRightRange(leftmost, apex));
                // When apex has the lower layer index, the chord goes on f2's right side and on
                // f3's left side; otherwise the sides swap. This keeps the chord between the two
                // faces.
                if (apex.layer < inside.layer) f2.rightEdges.Add(chord); else f2.leftEdges.Add(chord);

                if (apex.layer < inside.layer) f3.leftEdges.Add(chord); else f3.rightEdges.Add(chord);
				f3.leftEdges.AddRange(upPath);
                f3.leftEdges.AddRange(GetLeftRange(outsideTop, rightmost));
                f3.rightEdges.AddRange(GetRightRange(apex, rightmost));
			}
			else if (leftPath.Contains(outsideBottom) && rightPath.Contains(outsideTop))
			{
				f1.leftEdges.AddRange(GetLeftRange(outsideBottom, rightmost));
                f1.rightEdges.AddRange(downPath);
                f1.rightEdges.AddRange(upPath);
				f1.rightEdges.AddRange(GetRightRange(outsideTop, rightmost));

				f2.leftEdges.AddRange(GetLeftRange(leftmost, outsideBottom));
				f2.leftEdges.AddRange(downPath);
                f2.rightEdges.AddRange(GetRightRange(leftmost, apex));
                if (apex.layer < inside.layer) f2.rightEdges.Add(chord); else f2.leftEdges.Add(chord);

                if (apex.layer < inside.layer) f3.leftEdges.Add(chord); else f3.rightEdges.Add(chord);
				f3.leftEdges.AddRange(upPath);
                f3.rightEdges.AddRange(GetRightRange(apex, outsideTop));
			}
			else if (rightPath.Contains(outsideBottom) && leftPath.Contains(outsideTop))
			{
                f1.leftEdges.AddRange(GetLeftRange(leftmost, outsideTop));
				f1.rightEdges.AddRange(GetRightRange(leftmost, outsideBottom));
                f1.rightEdges.AddRange(downPath);
                f1.rightEdges.AddRange(upPath);

				f2.leftEdges.AddRange(downPath);
				f2.rightEdges.AddRange(GetRightRange(outsideBottom, apex));
                if (apex.layer < inside.layer) f2.rightEdges.Add(chord); else f2.leftEdges.Add(chord);

                if (apex.layer < inside.layer) f3.leftEdges.Add(chord); else f3.rightEdges.Add(chord);
				f3.leftEdges.AddRange(upPath);
                f3.leftEdges.AddRange(GetLeftRange(outsideTop, rightmost));
                f3.rightEdges.AddRange(GetRightRange(apex, rightmost));
			}
			else 
			{
				// Both ends of the supplied paths lie on the right border here, so f1 keeps the
				// whole left border (shared list, not a copy).
				f1.leftEdges = leftEdges;
				f1.rightEdges.AddRange(GetRightRange(leftmost, outsideBottom));
                f1.rightEdges.AddRange(downPath);
                f1.rightEdges.AddRange(upPath);
				f1.rightEdges.AddRange(GetRightRange(outsideTop, rightmost));

				f2.leftEdges.AddRange(downPath);
				f2.rightEdges.AddRange(GetRightRange(outsideBottom, apex));
                if (apex.layer < inside.layer) f2.rightEdges.Add(chord); else f2.leftEdges.Add(chord);

				if (apex.layer < inside.layer) f3.leftEdges.Add(chord); else f3.rightEdges.Add(chord);
				f3.leftEdges.AddRange(upPath);
                f3.rightEdges.AddRange(GetRightRange(apex, outsideTop));
			}

			f1.UpdateVertices();
			f2.UpdateVertices();
            f3.UpdateVertices();

			return new[] { f1, f2, f3 };
		}

		/// <summary>
		/// Splits the face from left apex.
		/// </summary>
		/// <param name="apex">The apex <see cref="Vertex"/>.</param>
		/// <param name="inside">One of the border neighbors of the apex <see cref="Vertex"/>.</param>
		/// <param name="upPath">The list of edges <see cref="List{Edge}"/> from the apex to the top of the border path.</param>
		/// <param name="downPath">The list of edges <see cref="List{Edge}"/> from the bottom of the border path to the apex.</param>
		public HierarchicalFace[] SplitFromLeftApex(Vertex apex, Vertex inside, List<Edge> upPath, List<Edge> downPath)
		{
			// In this mirror of SplitFromRightApex, left and right roles swap throughout: the apex
			// sits on the left border and the supplied paths bound f1 on its left side.
			var leftmost = rightPath[0];
			var rightmost = rightPath[rightPath.Count - 1];
			var outsideTop = upPath[upPath.Count - 1].Destination;
			var outsideBottom = downPath[0].Origin;
            var chord = apex.GetCommonEdge(inside);

			var f1 = new HierarchicalFace();
			var f2 = new HierarchicalFace();
			var f3 = new HierarchicalFace();

			if (rightPath.Contains(outsideBottom) && rightPath.Contains(outsideTop))
			{
				f1.rightEdges.AddRange(GetRightRange(outsideBottom, outsideTop));
                f1.leftEdges.AddRange(downPath);
                f1.leftEdges.AddRange(upPath);

                f2.rightEdges.AddRange(GetRightRange(leftmost, outsideBottom));
                f2.rightEdges.AddRange(downPath);
                f2.leftEdges.AddRange(GetLeftRange(leftmost, apex));
                if (apex.layer < inside.layer) f2.leftEdges.Add(chord); else f2.rightEdges.Add(chord);

                if (apex.layer < inside.layer) f3.rightEdges.Add(chord); else f3.leftEdges.Add(chord);
				f3.rightEdges.AddRange(upPath);
                f3.rightEdges.AddRange(GetRightRange(outsideTop, rightmost));
                f3.leftEdges.AddRange(GetLeftRange(apex, rightmost));
			}
			else if (rightPath.Contains(outsideBottom) && leftPath.Contains(outsideTop))
			{
                f1.rightEdges.AddRange(GetRightRange(outsideBottom, rightmost));
                f1.leftEdges.AddRange(downPath);
                f1.leftEdges.AddRange(upPath);
				f1.leftEdges.AddRange(GetLeftRange(outsideTop, rightmost));

                f2.rightEdges.AddRange(GetRightRange(leftmost, outsideBottom));
                f2.rightEdges.AddRange(downPath);
                f2.leftEdges.AddRange(GetLeftRange(leftmost, apex));
                if (apex.layer < inside.layer) f2.leftEdges.Add(chord); else f2.rightEdges.Add(chord);

				if (apex.layer < inside.layer) f3.rightEdges.Add(chord); else f3.leftEdges.Add(chord);
				f3.rightEdges.AddRange(upPath);
                f3.leftEdges.AddRange(GetLeftRange(apex, outsideTop));
			}
			else if (leftPath.Contains(outsideBottom) && rightPath.Contains(outsideTop))
			{
                f1.rightEdges.AddRange(GetRightRange(leftmost, outsideTop));
                f1.leftEdges.AddRange(GetLeftRange(leftmost, outsideBottom));
                f1.leftEdges.AddRange(downPath);
                f1.leftEdges.AddRange(upPath);

                f2.rightEdges.AddRange(downPath);
                f2.leftEdges.AddRange(GetLeftRange(outsideBottom, apex));
                if (apex.layer < inside.layer) f2.leftEdges.Add(chord); else f2.rightEdges.Add(chord);

                if (apex.layer < inside.layer) f3.rightEdges.Add(chord); else f3.leftEdges.Add(chord);
				f3.rightEdges.AddRange(upPath);
                f3.rightEdges.AddRange(GetRightRange(outsideTop, rightmost));
                f3.leftEdges.AddRange(GetLeftRange(apex, rightmost));
			}
			else 
			{
				// Both ends of the supplied paths lie on the left border here, so f1 keeps the
				// whole right border (shared list, not a copy).
				f1.rightEdges = rightEdges;
				f1.leftEdges.AddRange(GetLeftRange(leftmost, outsideBottom));
                f1.leftEdges.AddRange(downPath);
                f1.leftEdges.AddRange(upPath);
				f1.leftEdges.AddRange(GetLeftRange(outsideTop, rightmost));

                f2.rightEdges.AddRange(downPath);
                f2.leftEdges.AddRange(GetLeftRange(outsideBottom, apex));
                if (apex.layer < inside.layer) f2.leftEdges.Add(chord); else f2.rightEdges.Add(chord);

                if (apex.layer < inside.layer) f3.rightEdges.Add(chord); else f3.leftEdges.Add(chord);
				f3.rightEdges.AddRange(upPath);
                f3.leftEdges.AddRange(GetLeftRange(apex, outsideTop));
			}

			f1.UpdateVertices();
			f2.UpdateVertices();
            f3.UpdateVertices();

			return new[] { f1, f2, f3 };
		}

		/// <summary>
		/// Orders edges by the layer index of their origin, lower layers first.
		/// </summary>
		int CompareByOriginLayer(Edge e1, Edge e2) => e1.Origin.layer.CompareTo(e2.Origin.layer);

		/// <summary>
        /// Creates a <see cref="Face"/> instance from a face data structure.
        /// </summary>
        /// <returns>A <see cref="Face"/> instance. </returns>
        public Face CreateFace()
		{
			// The resulting edge cycle runs up the left border from source to sink. It then comes
			// back down the right border, using the edges returned by CreateReverseEdge for the
			// right edges, visited in reverse order.
			Face f = new Face();
			foreach (Edge e in leftEdges)
				f.Edges.Add(e);
			for (int i = rightEdges.Count - 1; i >= 0; i--)
			{
				Edge e = rightEdges[i].CreateReverseEdge();
				f.Edges.Add(e);
			}
			
			return f;
		}

		/// <summary>
		/// Gets the list of the left border edges between the specified vertices.
		/// </summary>
		/// <param name="v1">The first <see cref="Vertex"/>.</param>
		/// <param name="v2">The second <see cref="Vertex"/>.</param>
		/// <returns>A <see cref="List{Edge}"/> of the left border edges between the specified vertices.</returns>
		public List<Edge> GetLeftRange(Vertex v1, Vertex v2) => GetRange(leftEdges, v1, v2);

		/// <summary>
		/// Gets the list of the right border edges between the specified vertices.
		/// </summary>
		/// <param name="v1">The first <see cref="Vertex"/>.</param>
		/// <param name="v2">The second <see cref="Vertex"/>.</param>
		/// <returns>A <see cref="List{Edge}"/> of the right border edges between the specified vertices.</returns>
		public List<Edge> GetRightRange(Vertex v1, Vertex v2) => GetRange(rightEdges, v1, v2);

		/// <summary>
		/// Gets the range of edges between the specified vertices.
		/// </summary>
		/// <param name="edges">The edges.</param>
		/// <param name="v1">The first <see cref="Vertex"/>.</param>
		/// <param name="v2">The second <see cref="Vertex"/>.</param>
		/// <returns>A <see cref="List{Edge}"/> of the edges between the specified vertices.</returns>
		public List<Edge> GetRange(List<Edge> edges, Vertex v1, Vertex v2)
		{
			var range = new List<Edge>();
			foreach (Edge e in edges)
			{
				// Edges are chosen by layer, not by position in the list. Example: on a border
				// with layers 0→1→2→3, v1 at layer 1 and v2 at layer 3 give the edges 1→2 and 2→3.
				// The bounds are inclusive, and v1 must not be below v2.
				if (e.Origin.layer >= v1.layer && e.Destination.layer <= v2.layer)
					range.Add(e);
			}

			return range;
		}

		/// <summary>
		/// Regenerates vertices lists.
		/// </summary>
		void UpdateVertices()
		{
			// Both edge lists must be non-empty, or indexing element 0 throws.
			leftPath.Clear();
			leftPath.Add(leftEdges[0].Origin);

			foreach (Edge e in leftEdges)
				leftPath.Add(e.Destination);

			rightPath.Clear();
			rightPath.Add(rightEdges[0].Origin);

			foreach (Edge e in rightEdges)
				rightPath.Add(e.Destination);
		}
	}
}
