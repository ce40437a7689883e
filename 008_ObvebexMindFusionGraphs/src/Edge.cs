using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Obvebex.MindFusion.Graphs
{
      /// <summary>
      /// Graph edge carrying layout weight and min-cost flow values; reversed marks a copy made to
      /// walk the other direction.
      /// </summary>
      public class Edge
      {

            public string debugId;

            /// <summary> 
            /// Creates an edge. 
            /// </summary> 
            /// <param name="origin">Edge origin.</param> 
            /// <param name="destination">Edge destination.</param> 
            public Edge(Vertex origin, Vertex destination)
            {
                  this.origin = origin;
                  this.destination = destination;
                  weight = 1;
                  reversed = false;
                  temporary = false;
                  cost = 0;
                  capacity = 0;
                  flow = 0;
                  lowerFlowBound = 0;
            }

            /// <summary>
            /// Copies weight and flow values from the prototype but never its reversed or temporary
            /// flags.
            /// </summary>
            public Edge(Vertex origin, Vertex destination, Edge prototype)
            {
                  this.origin = origin;
                  this.destination = destination;
                  weight = prototype.weight;
                  reversed = false;
                  temporary = false;
                  cost = prototype.cost;
                  capacity = prototype.capacity;
                  flow = prototype.flow;
                  lowerFlowBound = prototype.lowerFlowBound;
            }
            /// <summary> 
            /// Creates an edge. 
            /// </summary> 
            /// <param name="origin">Edge origin.</param> 
            /// <param name="destination">Edge destination.</param> 
            /// <param name="setEdges">If set to true the adjacent edges of both origin and destination 
            /// vertices are updated by adding the current edge instance</param> 
            public Edge(Vertex origin, Vertex destination, bool setEdges)
            {
                  this.origin = origin;
                  this.destination = destination;
                  if (setEdges)
                  {
                        if (!this.origin.Edges.Contains(this))
                              this.origin.Edges.Add(this);
                        if (!this.origin.OutEdges.Contains(this))
                              this.origin.OutEdges.Add(this);

                        if (!this.destination.Edges.Contains(this))
                              this.destination.Edges.Add(this);
                        if (!this.destination.InEdges.Contains(this))
                              this.destination.InEdges.Add(this);
                  }
                  weight = 1;
                  reversed = false;
                  temporary = false;
                  cost = 0;
                  capacity = 0;
                  flow = 0;
                  lowerFlowBound = 0;
            }

            /// <summary> 
            /// Returns the other end of the edge, given one of its ends. 
            /// </summary> 
            /// <param name="vertex">One end of the edge. Must be either the origin or the destination 
            /// of the edge.</param> 
            /// <returns>The opposite end of the edge.</returns> 
            public Vertex GetOtherEnd(Vertex vertex)
            {
                  if (origin == vertex)
                        return destination;
                  return origin;
            }

            /// <summary> 
            /// Finds and returns the vertex, common to the supplied edge and the current edge. 
            /// </summary> 
            /// <param name="edge">The edge adjacent to the current edge.</param> 
            /// <returns>The vertex, common to the supplied edge and the current edge. Null if 
            /// the specified edge is not adjacent to the current edge.</returns> 
            public Vertex GetCommonVertex(Edge edge)
            {
                  if (origin == edge.origin || origin == edge.destination)
                        return origin;
                  else
                        if (destination == edge.origin || destination == edge.destination)
                        return destination;
                  else
                        return null;
            }

            /// <summary> 
            /// Determines whether the specified vertices are either the origin and the destination of the 
            /// current edge, or vice versa. 
            /// </summary> 
            /// <param name="node1">Vertex.</param> 
            /// <param name="node2">Vertex.</param> 
            public bool Joins(Vertex node1, Vertex node2)
            {
                  // True for both directions: origin-destination or destination-origin.
                  if ((origin != node1) || (destination != node2))
                         if ((origin != node2) || (destination != node1))
                              return false;

                  return true;
            }

            /// <summary> 
            /// Returns the two ends of the edge. 
            /// </summary> 
            /// <returns>An array containing the origin and the destination of the edge.</returns> 
            public Vertex[] GetEnds()
            {
                  return new Vertex[] { origin, destination };
            }

            /// <summary> 
            /// Determines whether the specified Vertex is an end of the edge. 
            /// </summary> 
            /// <param name="vertex">The node to test for.</param> 
            /// <returns>True if the specified Vertex is an end of the edge; otherwise false.</returns> 
            public bool IncidentWith(Vertex vertex)
            {
                  return (origin == vertex || destination == vertex);
            }

            /// <summary> 
            /// Determines whether the specified edge has a common end with 
            /// the current edge. 
            /// </summary> 
            /// <param name="edge">Edge.</param> 
            public bool AdjacentTo(Edge edge)
            {
                  return origin.Edges.Contains(edge) || destination.Edges.Contains(edge);
            }

            public override string ToString()
            {
                  return origin.index.ToString() + "-" + destination.index.ToString();
            }

            /// <summary> 
            /// Changes the origin of this edge. 
            /// </summary> 
            /// <param name="v">Vertex.</param> 
            public void ChangeOrigin(Vertex v)
            {
                  if (origin != null)
                  {
                        origin.Edges.Remove(this);
                        origin.OutEdges.Remove(this);
                  }
                  v.Edges.Add(this);
                  v.OutEdges.Add(this);
                  origin = v;
            }

            /// <summary> 
            /// Changes the destination of this edge. 
            /// </summary> 
            /// <param name="v">Vertex.</param> 
            public void ChangeDestination(Vertex v)
            {
                  if (destination != null)
                  {
                        destination.Edges.Remove(this);
                        destination.InEdges.Remove(this);
                  }
                  v.Edges.Add(this);
                  v.InEdges.Add(this);
                  destination = v;
            }

            /// <summary> 
            /// Changes the specified end of an edge. 
            /// </summary> 
            /// <param name="oldVertex">The end to replace.</param> 
            /// <param name="newVertex">The new value for the end.</param> 
            public void ChangeEnd(Vertex oldVertex, Vertex newVertex)
            {
                  if (origin == oldVertex)
                        ChangeOrigin(newVertex);
                  else if (destination == oldVertex)
                        ChangeDestination(newVertex);
            }

            /// <summary> 
            /// Switches the origin and the destination of the current edge, and updates 
            /// the in and out edge lists of the corresponding vertices. 
            /// </summary> 
            public void Reverse()
            {
                  Vertex oldOrigin = origin;
                  Vertex oldDestination = destination;

                  // switch origin and destination
                  origin = oldDestination;

                  oldOrigin.OutEdges.Remove(this);
                  origin.OutEdges.Add(this);

                  // switch origin and destination
                  destination = oldOrigin;

                  oldDestination.InEdges.Remove(this);
                  destination.InEdges.Add(this);
            }

            /// <summary>
            /// The reverse is a new object with copied values and is not registered with any
            /// vertex.
            /// </summary>
            public Edge CreateReverseEdge()
            {
                  Edge rev = new Edge(destination, origin, this);
                  rev.reversed = true;
                  return rev;
            }

            public void OrientTo(Vertex vertex)
            {
                  Debug.Assert(IncidentWith(vertex));
                  if (vertex == origin)
                        Reverse();
            }

            public void OrientFrom(Vertex vertex)
            {
                  Debug.Assert(IncidentWith(vertex));
                  if (vertex == destination)
                        Reverse();
            }

            public Vertex Origin
            {
                  get { return origin; }
                  set { origin = value; }
            }

            public Vertex Destination
            {
                  get { return destination; }
                  set { destination = value; }
            }

            public float Weight
            {
                  get { return weight; }
                  set { weight = value; }
            }

            public int LowerFlowBound
            {
                  get { return lowerFlowBound; }
                  set { lowerFlowBound = value; }
            }

            public int Flow
            {
                  get { return flow; }
                  set { flow = value; }
            }

            public int Capacity
            {
                  get { return capacity; }
                  set { capacity = value; }
            }

            public int Cost
            {
                  get { return cost; }
                  set { cost = value; }
            }

            /// <summary>
            /// Example: capacity 5 with flow 3 leaves 2; a flow above capacity gives a negative
            /// value.
            /// </summary>
            public int ResidualCapacity
            {
                  get { return Capacity - Flow; }
            }

            public bool IsLoop
            {
                  get { return origin == destination; }
            }

            internal int index;
            internal float weight;
            Vertex origin;
            Vertex destination;
            int cost;
            int capacity;
            int flow;
            int lowerFlowBound;

            internal bool reversed;
            internal bool temporary;

      }
}
