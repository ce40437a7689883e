namespace Obvebex.MindFusion.Diagramming.Commands
{
	/// <summary>
	/// Represents an action that removes a group definition from <see cref="Diagram.Groups"/>
    /// collection.
	/// </summary>
    /// <remarks>Instances of this class are created when a user calls the <see cref="Diagram.Ungroup(Group)"/>
    /// method.
    /// </remarks>
	public class RemoveGroupCmd : Command
	{
        /// <summary>
        /// Initializes a new instance of the <see cref="RemoveGroupCmd"/> class.
        /// </summary>
        /// <param name="item">The diagram item that is used as reference for positioning and scaling
        /// of diagram items, attached to the group.</param>
        /// <param name="group">The group to remove.</param>
        public RemoveGroupCmd(DiagramItem item, Group group): base("Ungroup")
		{
			this.item = item;
			this.group = group;
		}

        public void Execute()
        {
            group.Parent.UndoManager.ExecuteCommand(this);
        }

		protected internal override void Execute(bool undoEnabled)
		{	
			// The first run passes false and Redo passes true.
			group.DestroySelf(false);
		}

		protected internal override void Undo()
		{	
			// The main item is set and the group re-registered before subcommands are undone in
			// reverse.
			group.SetMainItem(item);
			Context.Document.Groups.Add(group, false);

            for (int i = SubCommands.Count - 1; i >= 0; i--)
                SubCommands[i].Undo();

			Context.Document.RaiseActionUndone(this);
		}

		protected internal override void Redo()
		{	
            // Subcommands are redone before the group is destroyed, the reverse of Undo's order.
            foreach (Command subCmd in SubCommands)
                subCmd.Redo();

			group.DestroySelf(true);
			Context.Document.RaiseActionRedone(this);
		}

        /// <summary>
        /// Gets the group being removed.
        /// </summary>
        public Group Group
        {
            get { return group; }
        }

        
        /// <summary>
        /// Gets the diagram item, attached to the group.
        /// </summary>
        public DiagramItem Item
        {
            get { return item; }
        }

		private DiagramItem item;
        private Group group;
    }
}
