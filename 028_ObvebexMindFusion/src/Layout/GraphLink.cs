/*
 * Holds one link between two GraphNodes and registers itself in the origin's OutLinks and the
 * destination's InLinks, so that adjacency lists stay matched. Setting Origin or Destination moves
 * it between those lists. Offsets record where the link's end points sat relative to the node
 * centers when it was built. Reverse swaps the endpoints and toggles IsReversed.
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing;


namespace Obvebex.MindFusion.Layout
{	
	[Access(AccessType.Internal)]
	internal class GraphLink
	{
		public GraphLink(ILink link, GraphNode origin, GraphNode destination)
		{
			_link = link;
			_origin = origin;
			_destination = destination;

			// Offset is the first point minus the origin center: point (110,50) with center
			// (100,40) gives (10,10). Points must hold at least one point.
			PointF p1 = _link.Points.First;
			PointF p2 = _origin.Center;
			_originOffset = new SizeF(p1.X - p2.X, p1.Y - p2.Y);

			PointF p3 = _link.Points.Last;
			PointF p4 = _destination.Center;
			_destinationOffset = new SizeF(p3.X - p4.X, p3.Y - p4.Y);

			_origin.OutLinks.Add(this);
			_destination.InLinks.Add(this);
		}

		/// <summary>
		/// Creates a link with no ILink behind it and zero offsets.
		/// </summary>
		public GraphLink(GraphNode origin, GraphNode destination)
		{
			_link = null;
			_origin = origin;
			_destination = destination;
			_originOffset = new SizeF(0, 0);
			_destinationOffset = new SizeF(0, 0);

			_origin.OutLinks.Add(this);
			_destination.InLinks.Add(this);
		}

		public object GetData(int key)
		{
			return _data[key];
		}

		public void SetData(int key, object data)
		{
			_data[key] = data;
		}

		/// <summary>
		/// Calling it twice restores both the direction and the flag. The offsets are not swapped.
		/// </summary>
		public void Reverse()
		{
			reversed = !reversed;

			GraphNode node = this.Origin;
			this.Origin = this.Destination;
			this.Destination = node;
		}

		public ILink Link
		{
			get
			{
				return _link;
			}
		}

		public GraphNode Origin
		{
			get
			{
				return _origin;
			}
			set
			{
				// The link leaves the old node's list before it joins the new one, so it is never
				// listed on both.
				_origin.OutLinks.Remove(this);
				_origin = value;
				_origin.OutLinks.Add(this);
			}
		}

		public GraphNode Destination
		{
			get
			{
				return _destination;
			}
			set
			{
				_destination.InLinks.Remove(this);
				_destination = value;
				_destination.InLinks.Add(this);
			}
		}

		public SizeF OriginOffset
		{
			get
			{
				return _originOffset;
			}
		}

		public SizeF DestinationOffset
		{
			get
			{
				return _destinationOffset;
			}
		}

		public bool IsReversed
		{
			get
			{
				return reversed;
			}
		}

		private ILink _link;
		private GraphNode _origin;
		private GraphNode _destination;
		private SizeF _originOffset;
		private SizeF _destinationOffset;
		private Hashtable _data = new Hashtable();

		/// <summary>
		/// Separate from the _data table reached through GetData/SetData.
		/// </summary>
		internal object Data;
		bool reversed;
	}
}
