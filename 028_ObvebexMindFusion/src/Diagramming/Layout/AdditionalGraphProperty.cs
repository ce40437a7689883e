/*
 * Gathers size statistics over a list of node rectangles and derives a preferred layout area from
 * them. CalculAddtnlGraphProp fills every field in one pass. The properties then expose the
 * results and can also overwrite them, though the next call recomputes all of them.
 */
using System;
using System.Collections;
using System.Drawing;

namespace Obvebex.MindFusion.Diagramming.Layout
{
	internal class AdditionalGraphProperty
	{
		#region Fields
		private float _maxSurfase;
		private float _minSurfase;
		private float _maxWidth;
		private float _minWidth;
		private float _maxHeight;
		private float _minHeight;
		private float _commonHeight;
		private float _commonWidth;
		/// <summary>
		/// Stays RectangleF.Empty until a call with at least one node.
		/// </summary>
		private RectangleF _preferedArea = RectangleF.Empty;
		#endregion

		#region Constructor
		public AdditionalGraphProperty()
		{
			_maxSurfase = 0;
			_minSurfase = 0;
			_maxWidth = 0;
			_minWidth = 0;
			_maxHeight = 0;
			_minHeight = 0;
			_commonHeight = 0;
			_commonWidth = 0;
		}
		#endregion
		#region Methods
		/// <summary>
		/// Calculates the additional graph properties for given node collection 
		/// </summary>
		/// <param name="nodes">Collection of RectangleF - surfaces </param>
		/// <param name="xGap">Gap in horizontal direction</param>
		/// <param name="yGap">Gap in vertical direction</param>
		public void CalculAddtnlGraphProp(ArrayList nodes, float xGap, float yGap)
		{
			// An empty list returns at once and leaves every value from the constructor or the
			// previous call in place.
			if (nodes.Count <= 0)
				return;
			// The minima and maxima are seeded with the first rectangle rather than zero, so the
			// minimum comparisons below can move. Each element must be a RectangleF or the cast
			// throws.
			RectangleF minNode = (RectangleF)nodes[0];
			_maxSurfase = minNode.Width * minNode.Height;
			_minSurfase = minNode.Width * minNode.Height;
			_maxWidth = minNode.Width;
			_minWidth = minNode.Width;
			_maxHeight = minNode.Height;
			_minHeight = minNode.Height;
			// The sums restart at zero so that repeated calls do not accumulate.
			_commonHeight = 0;
			_commonWidth = 0;

			foreach (RectangleF node in nodes)
			{
				var currentSurfase = node.Width * node.Height;
				// Each node adds its size plus one gap, so the sums and the averages below already
				// include the gaps.
				_commonWidth += node.Width + xGap;
				_commonHeight += node.Height + yGap;

				if (node.Width > _maxWidth)
					_maxWidth = node.Width;
				if (node.Width < _minWidth)
					_minWidth = node.Width;
				if (node.Height > _maxHeight)
					_maxHeight = node.Height;
				if (node.Height < _minHeight)
					_minHeight = node.Height;
				if (currentSurfase > _maxSurfase)
					_maxSurfase = currentSurfase;
				if (currentSurfase < _minSurfase)
				{
					_minSurfase = currentSurfase;
					minNode = node;
				}
			}
			var averageWidth = _commonWidth / nodes.Count;
			var averageHeight = _commonHeight / nodes.Count;

			// The nodes are treated as a square grid with ceil(sqrt(n)) columns. Example: four 10
			// by 20 nodes with gaps of 5 give an average width of 15 and an average height of 25,
			// so Wd = (15 + 5) * 2 + 5 = 45 and Hd = (25 + 5) * 2 + 5 = 65.
			var Wd = (averageWidth + xGap) * Math.Ceiling(Math.Sqrt(nodes.Count)) + xGap;
			var Hd = (averageHeight + yGap) * Math.Ceiling(Math.Sqrt(nodes.Count)) + yGap;

			// The widest or tallest single node is a lower bound, so one large node still fits.
			var PerfWidth = Math.Max(_maxWidth, (float)Wd);
			var PerfHeight = Math.Max(_maxHeight, (float)Hd);

			// The area starts one gap in from the origin and gets twice the computed height; in
			// the example above it is (5, 5, 45, 130).
			_preferedArea = new RectangleF(xGap, yGap, PerfWidth, PerfHeight * 2);
			
		}
		#endregion
		#region Properties
		public RectangleF PreferedArea
		{
			get { return _preferedArea; }
			set { _preferedArea = value; }
		}
		public float MaxNodeSurface
		{
			get { return _maxSurfase; }
			set { _maxSurfase = value; }
		}
		public float MinNodeSurface
		{
			get { return _minSurfase; }
			set { _minSurfase = value; }
		}
		public float MaxNodeWidth
		{
			get { return _maxWidth; }
			set { _maxWidth = value; }
		}
		public float MinNodeWidth
		{
			get { return _minWidth; }
			set { _minWidth = value; }
		}
		public float MaxNodeHeight
		{
			get { return _maxHeight; }
			set { _maxHeight = value; }
		}
		public float MinNodeHeight
		{
			get { return _minHeight; }
			set { _minHeight = value; }
		}
		public float CommonHeigth
		{
			get { return _commonHeight; }
			set { _commonHeight = value; }
		}
		public float CommonWidth
		{
			get { return _commonWidth; }
			set { _commonWidth = value; }
		}
		#endregion
	}
}
