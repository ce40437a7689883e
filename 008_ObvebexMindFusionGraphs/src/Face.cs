/*
 * Models a face of a drawing as an ordered, wrap-around list of edges. EnumVertices, IsCycle and
 * EdgeFromVertex all walk consecutive pairs (i, i+1 mod count), so the list order is what they
 * rely on. ReplaceEdge keeps that order by orienting a spliced-in chain to fit its neighbours.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Obvebex.MindFusion.Graphs
{
    public class Face
    {
        List<Edge> edges;

        internal int index;

        List<Vertex> bigAngles;

        public Face()
        {
            edges = new List<Edge>();
        }

        /// <summary>
        /// Builds a new list holding the same Edge objects; index and BigAngles are not copied.
        /// </summary>
        public Face(Face prototype)
        {
            edges = new List<Edge>(prototype.edges);
        }

        public bool IncidentWith(Vertex v)
        {
            foreach (Edge e in edges)
                if (e.IncidentWith(v))
                    return true;
            return false;
        }


        /// <summary>
        /// Edges are matched with ==. GetCommonEdge runs the same scan and returns the first shared
        /// edge, or null.
        /// </summary>
        public bool AdjacentTo(Face face)
        {
            foreach (Edge edge in edges)
                foreach (Edge e in face.edges)
                    if (edge == e)
                        return true;

            return false;
        }


        public Edge GetCommonEdge(Face face)
        {
            foreach (Edge edge in edges)
                foreach (Edge e in face.edges)
                    if (edge == e)
                        return edge;

            return null;
        }


        public override string ToString()
        {
            string str = "";
            foreach (Edge e in edges)
                str += e.ToString() + " ";

            return str;
        }


        public List<Edge> Edges
        {
            get { return edges; }
            internal set { edges = value; }
        }


        public int Degree
        {
            get { return Edges.Count; }
        }


        public Set<Vertex> GetVertices()
        {
            var vertices = new Set<Vertex>();
            foreach (Edge edge in edges)
            {
                vertices.Add(edge.Origin);
                vertices.Add(edge.Destination);
            }

            return vertices;
        }


        /// <summary>
        /// Vertex i is the one shared by edge i and edge i+1, so edges [a-b, b-c, c-a] give [b, c,
        /// a]. An empty face gives an empty list.
        /// </summary>
        public List<Vertex> EnumVertices()
        {
            List<Vertex> vertices = new List<Vertex>();
            for (int i = 0; i < edges.Count; ++i)
            {
                Edge e1 = edges[i];
                Edge e2 = edges[(i + 1) % edges.Count];
                Vertex vertex = e1.GetCommonVertex(e2);
                vertices.Add(vertex);
            }
            return vertices;
        }


        /// <summary>
        /// A pair with equal destinations or equal origins means the edges point against each
        /// other. An empty face returns true.
        /// </summary>
        public bool IsCycle()
        {
            for (int i = 0; i < edges.Count; ++i)
            {
                Edge e1 = edges[i];
                Edge e2 = edges[(i + 1) % edges.Count];
                if (e1.Destination == e2.Destination ||
                    e1.Origin == e2.Origin)
                    return false;
            }
            return true;
        }


        /// <summary>
        /// Returns the edge that follows the vertex in face order (the second of the pair touching
        /// it), or null.
        /// </summary>
        public Edge EdgeFromVertex(Vertex vertex)
        {
            for (int i = 0; i < edges.Count; ++i)
            {
                Edge e1 = edges[i];
                Edge e2 = edges[(i + 1) % edges.Count];
                if (e1.IncidentWith(vertex) &&
                    e2.IncidentWith(vertex))
                    return e2;
            }

            return null;
        }


        /// <summary>
        /// Does nothing when edge is absent. Replacement must be non-empty, because its first
        /// element is read.
        /// </summary>
        public void ReplaceEdge(Edge edge, List<Edge> replacement)
        {
            int index = edges.IndexOf(edge);
            if (index == -1)
                return;

            int next = (index + 1) % edges.Count;
            // If the chain's first edge touches the edge after the removed one, the chain runs
            // backwards. A reversed copy is then spliced in, leaving the caller's list unchanged.
            bool reverse = replacement[0].AdjacentTo(edges[next]);
            if (reverse)
            {
                replacement = new List<Edge>(replacement);
                replacement.Reverse();
            }

            edges.RemoveAt(index);
            edges.InsertRange(index, replacement);
        }


        public List<Vertex> BigAngles
        {
            get
            {
                if (bigAngles == null)
                    bigAngles = new List<Vertex>();

                return bigAngles;
            }
        }
    }
}
