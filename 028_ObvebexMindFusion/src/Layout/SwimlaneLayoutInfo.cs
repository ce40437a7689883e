/*
 * Holds the settings SwimlaneLayout.Arrange reads: orientation and direction of lanes and levels,
 * an optional grid to read and resize, margins and spacing, and switches for compaction,
 * empty-lane handling, keeping grid lane sizes and custom node order. The properties only store
 * values, without validation.
 */
using System.Drawing;

namespace Obvebex.MindFusion.Layout
{
    /// <summary>
    /// Specifies settings for SwimlaneLayout.
    /// </summary>
	[AccessAttribute(AccessType.Public)]
    internal class SwimlaneLayoutInfo
    {
        private Orientation _orientation;
        private Direction _direction;
        private ISwimlaneGrid _swimlaneGrid;
        
        private SizeF _margins;
        private float _laneDistance;
        private float _nodeDistance;
        private bool _collapseEmptyLanes;
        private bool _compactNodes;
        private bool _keepLaneSizes;
		private bool _customSortOrder;

        /// <summary>
        /// Initializes the default settings.
        /// </summary>
        public SwimlaneLayoutInfo()
        {
            // Lanes default to columns, with levels in increasing order; all other settings start
            // at zero, false or null.
            _orientation = Orientation.Vertical;
            _direction = Direction.Straight;
        }

        public Orientation Orientation
        {
            get { return _orientation; }
            set { _orientation = value; }
        }

        public Direction Direction
        {
            get { return _direction; }
            set { _direction = value; }
        }

        /// <summary>
        /// When null, the layout neither reads lane sizes from a grid nor resizes one.
        /// </summary>
        public ISwimlaneGrid SwimlaneGrid
        {
            get { return _swimlaneGrid; }
            set { _swimlaneGrid = value; }
        }

        /// <summary>
        /// Width is added to node X and Height to node Y, and both are passed to the grid as its
        /// left and top margins.
        /// </summary>
        public SizeF Margins
        {
            get { return _margins; }
            set { _margins = value; }
        }

        public float LaneDistance
        {
            get { return _laneDistance; }
            set { _laneDistance = value; }
        }

        public float NodeDistance
        {
            get { return _nodeDistance; }
            set { _nodeDistance = value; }
        }

        public bool CollapseEmptyLanes
        {
            get { return _collapseEmptyLanes; }
            set { _collapseEmptyLanes = value; }
        }

        public bool CompactNodes
        {
            get { return _compactNodes; }
            set { _compactNodes = value; }
        }

        /// <summary>
        /// Takes effect only when SwimlaneGrid has at least one row or column per lane.
        /// </summary>
        public bool KeepLaneSizes
        {
            get { return _keepLaneSizes; }
            set { _keepLaneSizes = value; }
        }

		/// <summary>
		/// Gets or sets whether to use custom sort order of the nodes.
		/// </summary>
		public bool CustomSortOrder
		{
			get { return _customSortOrder; }
			set { _customSortOrder = value; }
		}
	}
}
