namespace Obvebex.MindFusion.Layout
{
	/// <summary>
	/// Contains parameters, controlling the way particular layout algorithms are placed together.
	/// </summary>
	[AccessAttribute(AccessType.Public)]
	internal class CompositeLayoutInfo
	{
		public CompositeLayoutInfo()
		{
			// The defaults are: biconnected components, subgraphs of about 32 items, a tolerance
			// of 0.2, and trees emphasized. All callbacks start as null.
			partitionMethod = PartitionMethod.BiconnectedComponents;
			desiredSubgraphSize = 32;
			tolerance = 0.2f;
			unitsPerPixel = 1;
			emphasizeTrees = true;

			// layout callbacks
			masterLayout = null;
			subtreeLayout = null;
			midtreeLayout = null;
			subgraphLayout = null;
			customLayout = null;
			rotateSubgraphs = true;
			useAdditionalPartitioning = false;
		}

		/// <summary>
		/// Gets the partition method used to partition the graph into smaller subgraphs.
		/// </summary>
		public PartitionMethod PartitionMethod
		{
			get { return partitionMethod; }
			set { partitionMethod = value; }
		}
		
		/// <summary>
		/// Gets the size of the desired subgraph. The more elements it contains the longer the layout would take but the result might be better.
		/// </summary>
		public int DesiredSubgraphSize
		{
			// A larger value means longer layout time, in exchange for a possibly better result.
			get { return desiredSubgraphSize; }
			set { desiredSubgraphSize = value; }
		}

		/// <summary>
		/// Gets the tolerance (delta) used only with PartitionMethod.AdpativeSubgraphs.
		/// </summary>
		public float Tolerance
		{
			// Tolerance applies only to adaptive subgraph partitioning.
			get { return tolerance; }
			set { tolerance = value; }
		}

		/// <summary>
		/// Gets true if the acylic subgraphs would be arranged with a specialized layout algorithm.
		/// </summary>
		public bool EmphasizeTrees
		{
			get { return emphasizeTrees; }
			set { emphasizeTrees = value; }
		}

		/// <summary>
		/// Gets the layout arranging the meta graph.
		/// </summary>
		public LayoutCallback MasterLayout
		{
			get { return masterLayout; }
			set { masterLayout = value; }
		}

		/// <summary>
		/// Gets the layout arranging subtrees. Used only when the emphasizeTrees is set to true.
		/// </summary>
		public LayoutCallback SubtreeLayout
		{
			// SubtreeLayout is used only while EmphasizeTrees is true.
			get { return subtreeLayout; }
			set { subtreeLayout = value; }
		}

		/// <summary>
		/// Gets the layout arranging single children. Used only when the emphasizeTrees is set to true.
		/// </summary>
		public LayoutCallback MidtreeLayout
		{
			// MidtreeLayout is also used only while EmphasizeTrees is true.
			get { return midtreeLayout; }
			set { midtreeLayout = value; }
		}

		/// <summary>
		/// Gets the layout arranging single children. Used only when the partitionMethod is set to DevidePerItems.
		/// </summary>
		public LayoutCallback SubgraphLayout
		{
			get { return subgraphLayout; }
			set{ subgraphLayout = value; }
		}

		/// <summary>
		/// Gets the asynchronous subgraph layout method. 
		/// </summary>
		/// <remarks>
		/// <para>
		/// Assign this layout if you want the subgraph layout to be performed asynchronously. If both AsyncSubgraphLayout and <see cref="SubgraphLayout"/> are specified
		/// <see cref="AsyncSubgraphLayout"/> is preferred.
		/// </para>
		/// </remarks>
		/// <seealso cref="SubgraphLayout"/>
		public AsyncLayoutCallback AsyncSubgraphLayout
		{
			// If both this and SubgraphLayout are set, this one is used.
			get { return subgraphLayoutAsync; }
			set { subgraphLayoutAsync = value; }
		}

		/// <summary>
		/// Gets the layout arranging different parts of the system that are not reachable one from the other.
		/// </summary>
		public LayoutCallback CustomLayout
		{
			get { return customLayout;}
			set{ customLayout = value; }
		}

		/// <summary>
		/// Gets the flag that signals if the subgraphs would be rotated, nice for the grid layout.
		/// </summary>
		public bool RotateSubgraphs
		{
			get { return rotateSubgraphs; }
			set { rotateSubgraphs = value; }
		}

		/// <summary>
		/// Gets a value indicating whether to keep the virtual items created during the
		/// operation. The default value is true.
		/// </summary>
		public bool KeepVirtualItems
		{
			// This defaults to true through its field initializer, because the constructor does
			// not set it.
			get { return keepVirtualItems; }
			set { keepVirtualItems = value; }
		}

		/// <summary>
		/// Gets a value indicating whether to apply additional graph partitioning
		/// on top of biconnected components. The default value is false.
		/// </summary>
		public bool UseAdditionalPartitioning
		{
			get { return useAdditionalPartitioning; }
			set { useAdditionalPartitioning = value; }
		}

		/// <summary>
		/// Gets the number of pixels per unit. The default value is 1.
		/// </summary>
		public float UnitsPerPixel
		{
			get { return unitsPerPixel; }
			set { unitsPerPixel = value; }
		}

		private PartitionMethod partitionMethod;
		private int desiredSubgraphSize;
		private float tolerance;
		private bool emphasizeTrees;
		private LayoutCallback masterLayout;
		private LayoutCallback subtreeLayout;
		private LayoutCallback midtreeLayout;
		private LayoutCallback subgraphLayout;
		private AsyncLayoutCallback subgraphLayoutAsync;
		private LayoutCallback customLayout;
		private bool rotateSubgraphs;
		/// <summary>
		/// These fields are initialized here, not in the constructor, which leaves them untouched.
		/// </summary>
		private bool keepVirtualItems = true;
		private float unitsPerPixel = 1;
		private bool useAdditionalPartitioning = false;
	}
}
