namespace Obvebex.MindFusion.Diagramming.Commands
{
	/// <summary>
	/// Describes a scroll container command.
	/// </summary>
	public class ScrollContainerCmd : ModifyItemCmd 
	{
		private ContainerNode node;
		private float		 oldScrollX, oldScrollY;
		private float		 newScrollX, newScrollY;
		
		/// <summary>
		/// Constructs a scroll container command.
		/// </summary>
		/// <param name="node">A container node.</param>
		public ScrollContainerCmd(ContainerNode node) : base(node)
		{
			// The base constructor takes only the node, so the title is set here instead.
			this.Title = "Scroll container";
			this.node = node;
			// The scroll position is read here, so the command must be created before scrolling
			// starts.
			oldScrollX = node.ScrollX;
			oldScrollY = node.ScrollY;
		}

		/// <summary>
		/// Performs an operation.
		/// </summary>
		/// <param name="undoEnabled">True when undo is enabled.</param>
		protected internal override void Execute(bool undoEnabled)
		{
			newScrollX = node.ScrollX;
			newScrollY = node.ScrollY;
			// OnEndScroll is called only from Execute. Undo and Redo set the positions directly
			// through SetScrollX and SetScrollY instead.
			node.OnEndScroll();

			foreach (Command cmd in SubCommands)
				cmd.Execute(undoEnabled);
		}

		/// <summary>
		/// Undoes the progress.
		/// </summary>
		protected internal override void Undo()
		{
			node.SetScrollX(oldScrollX, false);
			node.SetScrollY(oldScrollY, false);

			// Sub-commands are undone in reverse order.
			for (int i=SubCommands.Count-1; i>=0; i--)
				SubCommands[i].Undo();

			Context.Document.RaiseActionUndone(this);
		}

		/// <summary>
		/// Redoes the progress.
		/// </summary>
		protected internal override void Redo()
		{
			node.SetScrollX(newScrollX, false);
			node.SetScrollY(newScrollY, false);

			foreach (Command cmd in SubCommands)
				cmd.Redo();

			Context.Document.RaiseActionRedone(this);
		}

		/// <summary>
		/// Returns the container.
		/// </summary>
		public ContainerNode Container
		{
			get { return node; }
		}
	}
}
