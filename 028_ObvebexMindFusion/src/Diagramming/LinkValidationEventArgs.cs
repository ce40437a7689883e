namespace Obvebex.MindFusion.Diagramming
{
    using System.Drawing;

    /// <summary>
	/// Enables to cancel the event.
	/// </summary>
    public class LinkValidationEventArgs : LinkEventArgs
    {
	    /// <summary>
	    /// Set only by the full constructor; null for the short ones.
	    /// </summary>
	    private DiagramNode node;
	    private bool cancel = false;
	    private bool cancelDrag = false;
	    /// <summary>
	    /// -1 means no anchor or table row was given.
	    /// </summary>
	    private int anchorIndex = -1;
	    private int tableRow = -1;
	    /// <summary>
	    /// Empty unless the selection-rectangle constructor is used.
	    /// </summary>
	    private RectangleF selectionRectangle = RectangleF.Empty;

        /// <summary>
        /// Initializes a new instance of the LinkValidationEventArgs class. 
        /// </summary>
        /// <param name="link">The link involved in the event.</param>
        public LinkValidationEventArgs(DiagramLink link)
            : this(link, PointF.Empty, -1, null, -1, -1)
        {
        }

        /// <summary>
		/// Initializes a new instance of the LinkValidationEventArgs class. 
		/// </summary>
		/// <param name="link">The link involved in the event.</param>
		/// <param name="mousePosition">The current position of the mouse.</param>
		/// <param name="adjustmentHandle">Used to distinguish whether the origin or the destination was being changed.</param>
		/// <param name="node">The origin or destination being changed.</param>
        /// <param name="anchorIndex">Anchor index on the node.</param>
        /// <param name="tableRow">Table row where the link updates.</param>
        public LinkValidationEventArgs(DiagramLink link, PointF mousePosition, int adjustmentHandle, DiagramNode node, int anchorIndex, int tableRow)
            : base(link, mousePosition, adjustmentHandle)
        {
            this.anchorIndex = anchorIndex;
            this.tableRow = tableRow;
            this.node = node;
        }

        /// <summary>
        /// Initializes a new instance of the LinkValidationEventArgs class.
        /// </summary>
        /// <param name="link">The link being involved in the event.</param>
        /// <param name="selectionRectangle">Rectangle bounds, containing the entire selection.</param>
        public LinkValidationEventArgs(DiagramLink link, RectangleF selectionRectangle) 
            : this (link)
        {
            this.selectionRectangle = selectionRectangle;
        }

        /// <summary>
        ///  Prevents dragging
        /// </summary>
        public void CancelDrag()
        {
            cancelDrag = true;
        }
	    /// <summary>
	    /// Read by the caller after the event to decide whether dragging stops.
	    /// </summary>
	    internal bool ShouldCancelDrag()
        {
            return cancelDrag;
        }


        /// <summary>
        /// Node the link is started or ended at.
        /// </summary>
        /// <value> Node the link is started or ended at. </value>
        /// <remarks> This property is set only when the link origin or destination is dragged from the GUI.
        /// It is not set a program-wide one end point modification.</remarks>
        public DiagramNode Node
        {
            get { return node; }
        }

        /// <summary>
        /// Element of the node the link's target connection is attached to.
        /// </summary>
        public object NodeElement
        {
            // Null when the link has no target connection.
            get { return Link.TargetConnection != null ? Link.TargetConnection.Element : null; }
        }

        /// <summary>
		/// Gets the origin node of the link.
		/// </summary>
		public DiagramNode Origin
        {
            get 
            {
				// While an end is dragged, the candidate node replaces the link's current one.
				if (ChangingOrigin) 
					return node;
				return Link == null ? null : Link.Origin;
			}
        }

		/// <summary>
		/// Gets the destination node of the link.
		/// </summary>
		public DiagramNode Destination
		{
			get 
			{ 
				if (ChangingDestination) 
					return node; 
				return Link == null ? null : Link.Destination; 
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the event should be canceled.
		/// </summary>
        public bool Cancel
        {
            get { return cancel; }
            set { cancel = value; }
        }

		/// <summary>
		/// Gets the anchor index of the link end that has been dragged.
		/// </summary>
        public int AnchorIndex
        {
            get { return anchorIndex; }
        }

		/// <summary>
		/// Gets the table row of the link end that has been dragged.
		/// </summary>
		public int TableRow
		{
			get { return tableRow; }
		} 

		/// <summary>
		/// Gets a flag, defining whether the origin of the link is going to be changed.
		/// </summary>
		public bool ChangingOrigin
		{
			// Handle 0 is the first control point, the origin end.
			get { return AdjustmentHandle == 0; }
		}

		/// <summary>
		/// Gets a flag, defining whether the destination of the link is going to be changed.
		/// </summary>
		public bool ChangingDestination
		{
			get 
			{ 
				if (Link == null) 
					return false; 
				
				// The last control point is the destination; a link with one control point counts
				// as changing both ends.
				return AdjustmentHandle == Link.ControlPoints.Count - 1;
			}
		}

		public RectangleF SelectionRectangle
		{
			get 
			{ 
				return selectionRectangle;
			}
		}

        /// <summary>
        /// Gets the overlay label.
        /// </summary>
        public LinkLabel Label { get; set; }
	}
}
