using System;


namespace Obvebex.MindFusion.Diagramming.Commands
{
	#region CompositeCmd

	/// <summary>
	/// Represents a command that can contain multiple sub-commands to execute on <see cref="Command.Execute"/>
	/// call.
	/// </summary>
	/// <remarks>Usually you don't use instances of this class, rather than that instances of the class
    /// are created automatically by the system. After creating a new instance of the class, use the
    /// <see cref="SubCommands"/> collection to add sub-commands.
	/// </remarks>
	public class CompositeCmd : Command
	{
        /// <summary>
        /// Initializes a new instance of the <see cref="CompositeCmd"/> class.
        /// </summary>
        /// <param name="diagram">The <see cref="Diagram"/> in which this command is registered.</param>
        /// <param name="title">An unique identifier for this command (like a name). Can be used for 
        /// UI needs (like a text in the Edit-&gt;Undo menu item).</param>
        public CompositeCmd(Diagram diagram, string title)
            : this(diagram, title, false)
        {}

        /// <summary>
        /// Initializes a new instance of the <see cref="CompositeCmd"/> class.
        /// </summary>
        /// <param name="diagram">The <see cref="Diagram"/> in which this command is registered.</param>
        /// <param name="title">An unique identifier for this command (like a name). Can be used for 
        /// UI needs (like a text in the Edit-&gt;Undo menu item).</param>
        /// <param name="saveZOrder">Whether to save the Z-order of the items</param>
        public CompositeCmd(
            Diagram diagram, 
            string title, bool
            saveZOrder) : base(title)
        {
            this.diagram = diagram;
            zOrder = null;
            // The z-order snapshot is taken at construction, before any subcommand runs.
            if (saveZOrder)
                zOrder = diagram.Items.Clone();
        }


        /// <summary>
        /// Executes this command in the current context.
        /// </summary>
        public void Execute()
        {
            // Goes through the undo manager so the command is recorded.
            diagram.UndoManager.ExecuteCommand(this);
        }

        protected internal override void Execute(bool undoEnabled)
        {
            foreach (Command subCmd in SubCommands)
                subCmd.Execute(undoEnabled);
        }

        protected internal override void Undo()
        {
            // Subcommands are undone in reverse order, so later ones, which may depend on earlier
            // ones, are reverted first.
            for (int i = SubCommands.Count - 1; i >= 0; i--)
                SubCommands[i].Undo();

            // The z-order is restored only if the item count still matches. A snapshot of 5 items
            // is skipped when the diagram holds 6. A clone is passed so the snapshot can be reused
            // on a later undo.
            if (zOrder != null && zOrder.Count == diagram.Items.Count)
                diagram.SetZOrder(zOrder.Clone());

            diagram.RaiseActionUndone(this);
        }

        protected internal override void Redo()
        {
            // Redo does not reapply the saved z-order.
            foreach (Command subCmd in SubCommands)
                subCmd.Redo();

            diagram.RaiseActionRedone(this);
        }

		/// <summary>
		/// Gets the collection of subcommands of this command.
		/// </summary>
		/// <value>A <see cref="CommandCollection"/> object.</value>
        public new CommandCollection SubCommands
        {
			get{return base.SubCommands;}
		}

        private Diagram diagram;
        private DiagramItemCollection zOrder;
    }

	#endregion
}
