namespace Obvebex.MindFusion.Diagramming.Commands
{
	/// <summary>
	/// Represents an action that folds a <see cref="ContainerNode"/>.
	/// </summary>
	public class FoldContainerCmd : Command
	{
        /// <summary>
        /// Initializes a new instance of the <see cref="FoldContainerCmd"/> class.
        /// </summary>
        /// <param name="container">The container to fold.</param>
		public FoldContainerCmd(ContainerNode container) : base("Fold container")
		{
			this.container = container;
			// Undo reapplies this state and Redo applies the opposite, so the change being
			// recorded is assumed to be a toggle.
			wasFolded = container.Folded;

            // save state of links to/from the folded container
            DiagramLinkCollection links = container.GetAllLinks();
            // Link states are captured before the fold changes anything.
            foreach (DiagramLink link in links)
                AddSubCmd(Diagram.CreateModifyCommand(link));
		}

		/// <summary>
		/// Does not fold. The caller changes the container, and this only records the resulting
		/// link states.
		/// </summary>
		protected internal override void Execute(bool undoEnabled)
		{	
            foreach (Command subCmd in SubCommands)
                subCmd.Execute(undoEnabled);
        }

		protected internal override void Undo()
		{
			if(wasFolded)
				container.DoFold();
			else container.DoUnfold();

            // The container is refolded or unfolded first, then the links revert in reverse order.
            for (int i = SubCommands.Count - 1; i >= 0; i--)
                SubCommands[i].Undo();

			Context.Document.RaiseActionUndone(this);
        }

		protected internal override void Redo()
		{
            if (!wasFolded)
				container.DoFold();
			else container.DoUnfold();

            foreach (Command subCmd in SubCommands)
                subCmd.Redo();

			Context.Document.RaiseActionRedone(this);
        }

        /// <summary>
        /// Gets the container that is being folded or unfolded.
        /// </summary>
        public ContainerNode Container
        {
            get { return container; }
        }

		private ContainerNode container;	
		private bool wasFolded;
	}
}
