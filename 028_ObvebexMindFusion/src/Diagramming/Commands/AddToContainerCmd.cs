using System.Collections.Generic;


namespace Obvebex.MindFusion.Diagramming.Commands
{
	#region AddToContainerCmd

	/// <summary>
	/// Represents an 'add to container' action. Instances of <b>AddToContainerCmd</b> are usually created everytime when a diagram node
    /// is added to a container, with a call to the <see cref="ContainerNode.AddNode"/> method, or when a node
    /// is added to a container via the user interface.
	/// </summary>
	public class AddToContainerCmd : Command
	{
        /// <summary>
        /// Initializes a new instance of the <see cref="AddToContainerCmd"/> class.
        /// </summary>
        /// <param name="container">The container to which the specified nodes should be added.</param>
        /// <param name="nodes">The nodes to add.</param>
        /// <param name="interactive">Whether the change to the container is caused by user interface actions.</param>
        protected internal AddToContainerCmd(ContainerNode container, DiagramNodeCollection nodes, bool interactive)
            : base("Add to container")
        {
            // The folded flag and the container state are captured at construction, before any
            // node is added, and Undo restores both.
            this.container = container;
            this.nodes = nodes;
            this.interactive = interactive;

            wasFolded = container.Folded;
            oldState = container.CreateState();
            container.SaveState(oldState);
            nodeAdded = false;
            executing = false;
            linkStates = new List<ModifyItemCmd>();
        }

        /// <summary>
        /// Returns whether any node was accepted. Without a parent diagram the command runs
        /// directly and is not recorded.
        /// </summary>
        internal bool Execute()
        {
            if (container.Parent != null)
                container.Parent.UndoManager.ExecuteCommand(this);
            else Execute(false);

            return nodeAdded;
        }

		protected internal override void Execute(bool undoEnabled)
		{	
			executing = true;
            // Reset so that the result reflects only this pass.
            nodeAdded = false;

            // some container nodes, such as AlternatingNode might not accept all nodes in the collection
            // in this case, this collection will contain only the accepted nodes	
            if (nodes != null)
            {
                // Only nodes that DoAddNode accepts are collected here, and only they get
                // ContainerChildAdded events.
                DiagramNodeCollection acceptedNodes = new DiagramNodeCollection();
                foreach (DiagramNode node in nodes)
                {
                    if (container.DoAddNode(node, acceptedNodes))
                        nodeAdded = true;
                }

                if (nodeAdded)
                {
                    // Link states are captured before the unfold and the bounds update, so the
                    // link changes those steps cause can be undone.
                    foreach (DiagramLink link in container.GetAllLinks())
                        linkStates.Add(Context.Document.CreateModifyItemCmd(link));

                    if (container.Folded)
                        container.Folded = false;

                    container.UpdateBoundsImpl(true);

                    // Runs after UpdateBoundsImpl, so each link command saves the post-change
                    // state that Redo restores.
                    foreach (ModifyItemCmd cmd in linkStates)
                        cmd.Execute(undoEnabled);
                }

                if (container.Parent != null)
                {
                    foreach (DiagramNode node in acceptedNodes)
                        container.Parent.RaiseContainerChildAdded(container, node);
                }
            }

			// executing is true only inside Execute, so IsContainerOf claims attach commands only
			// while this call is running.
			executing = false;
		}

		protected internal override void Undo()
		{	
			base.Undo();

			// The container is restored first, then the nodes are removed, the adopted command is
			// undone, and the links are reverted last.
			container.RestoreState(oldState);
            
			foreach (DiagramNode node in nodes)
				container.DoRemoveNode(node, false);

            if (adoptedCommand != null)
                adoptedCommand.Undo();
			
			if (wasFolded)
			{
				foreach (DiagramNode node in nodes)
					node.Visible = true;
			}

            // Link states are reverted after the container geometry is back in place.
            foreach (ModifyItemCmd cmd in linkStates)
                cmd.Undo();

            if(Context != null)
			{
				Context.Document.RaiseActionUndone(this);
				Context.Document.InvalidateZOrder();
			}
		}

		protected internal override void Redo()
		{		
            foreach (DiagramNode node in nodes)
                container.DoAddNode(node, null);

			if (adoptedCommand != null)
                adoptedCommand.Redo();

            base.Redo();

			// Bounds are recomputed only if the original run accepted at least one node.
			if (nodeAdded)
				container.UpdateBoundsImpl(true);

			foreach(ModifyItemCmd cmd in linkStates)
				cmd.Redo();

			if (Context != null)
			{
				Context.Document.RaiseActionRedone(this);
				Context.Document.InvalidateZOrder();
			}
		}

		protected internal override bool IsContainerOf(Command command)
		{	
			if (executing)
			{
				// Matched by title. Only attach commands arising during Execute are nested under
				// this one.
				if (command.Title == "_fcnet_AttachTo")
					return true;
			}

			return false;
		}

		protected internal override bool Adopt(Command command)
		{	
			// Only interactive additions adopt, and only a ModifyItemCmd. There is one slot, so a
			// later adoption replaces an earlier one.
			if(interactive == true && command is ModifyItemCmd)
			{
                adoptedCommand = command;
				return true;
			}
			else return false;
		}

		private ContainerNode container;
		private DiagramItemState oldState;
		private DiagramNodeCollection nodes;
		private bool nodeAdded;
		private bool executing;
		private bool interactive;
		private bool wasFolded;
		private Command adoptedCommand;
        private List<ModifyItemCmd> linkStates;

        /// <summary>
        /// Gets the container, to which the nodes are added.
        /// </summary>
        public ContainerNode Container
        {
            get { return container; }
        }

        /// <summary>
        /// Gets the nodes, added to the container.
        /// </summary>
        public DiagramNodeCollection Nodes
        {
            get { return nodes; }
        }
	}
	#endregion
}
