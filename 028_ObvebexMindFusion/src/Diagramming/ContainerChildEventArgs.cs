namespace Obvebex.MindFusion.Diagramming
{
	/// <summary>
	/// Provides access to two of the nodes arguments in container node-child node events.
	/// </summary>
	public class ContainerChildEventArgs : NodeEventArgs
	{
		/// <summary>
		/// The base gets only the node, so the mouse position is empty and there is no handle.
		/// </summary>
		public ContainerChildEventArgs(ContainerNode container, DiagramNode node) : base (node)
		{
			this.container = container;
		}

		public ContainerNode Container
		{
			get { return container; }
			// Unlike Node, the container may be replaced by a handler.
			set { container = value; }
		}

		public override string ToString()
		{
			return string.Format("Node: {0}, Container: {1}", Node, container);
		}

		private ContainerNode container;
	}
}
