namespace Obvebex.MindFusion.Diagramming.Commands
{
	/// <summary>
	/// Represents a command that removes diagram node from a container node.
	/// </summary>
	public class RemoveFromContainerCmd : Command
	{
		/// <summary>
		/// Initializes a new instance of the RemoveFromContainerCmd class.
		/// </summary>
		/// <param name="container">The container from which to remove a node.</param>
		/// <param name="node">The node to remove.</param>
        /// <param name="interactive">Specifies whether the command is saved when a user interacts with the diagram.</param>
        protected internal RemoveFromContainerCmd(ContainerNode container, DiagramNode node, bool interactive)
            : base("Remove from container")
        {
			this.container = container;
			this.node = node;
            this.interactive = interactive;

			// save the initial state of the container
			oldState = container.CreateState();
			// The container state is captured at construction, before the node leaves.
			container.SaveState(oldState);
			
			// Defaults to true. When false, Undo skips restoring the saved state and Redo skips
			// the bounds update.
			this.updateBounds = true;
		}

        internal void Execute()
        {
            // Without a parent diagram the command runs directly and is not recorded.
            if (container.Parent != null)
                container.Parent.UndoManager.ExecuteCommand(this);
            else Execute(false);
        }


		protected internal override void Execute(bool undoEnabled)
		{	
			container.DoRemoveNode(this.node, updateBounds);
		}

		protected internal override void Undo()
		{	
			base.Undo();

			// The node is re-added before the adopted command is undone. The saved state is
			// restored last, so its geometry overrides any bounds change from re-adding.
			container.DoAddNode(this.node, null);

            if (adoptedCommand != null)
                adoptedCommand.Undo();

			if(this.updateBounds == true)
				container.RestoreState(this.oldState);

            if(Context.Document != null)
			{
				Context.Document.RaiseActionUndone(this);
				Context.Document.InvalidateZOrder();
			}
		}

		protected internal override void Redo()
		{	
			// Same order as Execute, followed by the adopted command, base.Redo and the bounds
			// update.
			container.DoRemoveNode(this.node, updateBounds);

            if (adoptedCommand != null)
                adoptedCommand.Redo();

            base.Redo();

            if (updateBounds == true)
				container.UpdateBoundsImpl(true);

            if(Context.Document != null)
			{
				Context.Document.RaiseActionRedone(this);
				Context.Document.InvalidateZOrder();
			}
		}

		protected internal override bool Adopt(Command command)
		{	
			if(interactive == true)
			{
                RemoveFromContainerCmd cmd = command as RemoveFromContainerCmd;
				// Adopts only when interactive, and only removals from the same container. A later
				// one replaces an earlier one.
				if(cmd != null &&
					cmd.Container == this.container)
				{
					adoptedCommand = command;
					return true;
				}
			}

			return false;
		}

        /// <summary>
        /// Gets the container node from which a node is or was removed.
        /// </summary>
        public ContainerNode Container 
        {
            get { return container; }
        }

        /// <summary>
        /// Gets the removed node.
        /// </summary>
		public DiagramNode Node
		{	
			get{return node;}
		}

		internal bool UpdateBounds
		{	
			get{return updateBounds;}
			set{updateBounds = value;}
		}

		internal bool Interactive
		{	
			get{return interactive;}
		}
		
		private ContainerNode container;
		private DiagramItemState oldState;
		private DiagramNode node;

		private bool interactive;
		private bool updateBounds;
		private Command adoptedCommand;
	}
}
