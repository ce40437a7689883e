namespace Obvebex.MindFusion.Diagramming.Commands
{
	/// <summary>
	/// Represents a 'modify item' command.
	/// </summary>
    /// <remarks>
    /// You use this method when you want to save state of a diagram item before some change.
    /// Because the change is performed by you, you need to call the <see cref="Diagram.Modify(DiagramItem)"/> 
    /// method and then call Command's <see cref="Execute"/> to execute the command.
    /// The command stores state of the diagram item at the time <see cref="UndoManager.BeginTransaction"/>
    /// was called. You can perform as many changes as you need and call <see cref="Diagram.Modify(DiagramItem)"/>
    /// and Command's <see cref="Execute"/> multiple times.    
    /// </remarks>
	public class ModifyItemCmd : Command
	{
        /// <summary>
        /// Initializes a new instance of the <see cref="ModifyItemCmd"/> class.
        /// </summary>
        /// <param name="item">The diagram item to be modified.</param>
        public ModifyItemCmd(DiagramItem item) : base("Modify")
		{
			this.item = item;
			// The initial state is saved at construction, so the command must exist before the
			// item is modified.
			initialState = item.CreateState();
			this.item.SaveState(initialState);
		}


		protected internal override void Execute(bool undoEnabled)
		{
			// save the actual state of the object
			resultState = item.CreateState();
			item.SaveState(resultState);
				
			foreach(Command cmd in SubCommands)
				cmd.Execute(undoEnabled);
		}

		protected internal override void Undo()
		{
            // reverse the order in which commands that are
            // added by the system module are processed
            // - any command added after this one will be undone
            // before this command
            //
            // this is necessary to undo the action in volted order, i.e.
            // first unnest and then delete nodes from the document, for example
            if (adoptedCommand != null)
                adoptedCommand.Undo();

			// Subcommands are undone in reverse, then the item is restored last so its saved state
			// wins over their side effects.
			for(int i = SubCommands.Count - 1; i>= 0; i--)
				SubCommands[i].Undo(); 

			item.RestoreState(this.initialState);

			// raise ActionUndone event
			if(Context != null)
				Context.Document.RaiseActionUndone(this);
		}

		protected internal override void Redo()
		{
			// restore original command state
			item.RestoreState(resultState);

			foreach(Command cmd in SubCommands)
				cmd.Redo();

			// execute 'adopted' commands after 'real' ones
			if (adoptedCommand != null)
				adoptedCommand.Redo();

			// raise ActionRedone event
			if(Context != null)
				Context.Document.RaiseActionRedone(this);
		}

		protected internal override bool Adopt(Command command)
		{
			// when interacting with container nodes - remove child commands
			// should be grouped under a single parent command
			RemoveFromContainerCmd cmd = command as RemoveFromContainerCmd;
			// Only interactive container removals are adopted. There is one slot, so a second
			// adoption replaces the first.
			if(cmd != null && cmd.Interactive)
			{
				this.adoptedCommand = command;
				return true;
			}
			else return false;
		}

        /// <summary>
        /// Gets the modified diagram item.
        /// </summary>
        public DiagramItem Item
        {
            get { return item; }
        }

		private DiagramItem item;
		private DiagramItemState initialState;
		private DiagramItemState resultState;
		private Command adoptedCommand;
	}
}
