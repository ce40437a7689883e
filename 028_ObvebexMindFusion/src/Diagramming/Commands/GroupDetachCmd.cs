namespace Obvebex.MindFusion.Diagramming.Commands
{
	/// <summary>
	/// Represents a 'detach diagram item from group' action.
	/// </summary>
    /// <remarks>Instances of this class are created when the user detaches diagram item from a group.</remarks>
	public class GroupDetachCmd : Command
	{
        protected internal GroupDetachCmd(Group group, Group.Attachment attachment)
            : base("Detach from group")
        {
            this.group = group;
            this.attachment = attachment;
        }

        internal void Execute()
        {
            group.Parent.UndoManager.ExecuteCommand(this);
        }

		protected internal override void Execute(bool undoEnabled)
		{
            group.RemoveAttachment(attachment);
		}

		protected internal override void Undo()
		{
            // Re-adds the same attachment object with the flag Redo uses in GroupAttachCmd.
            group.AddAttachment(attachment, true);
            Context.Document.RaiseActionUndone(this);
		}

		protected internal override void Redo()
		{
			// Redo reuses Execute. The flag is not read there.
			Execute(true);	
			Context.Document.RaiseActionRedone(this);
		}

        /// <summary>
        /// Gets the group, from which a diagram item is detached.
        /// </summary>
        public Group Group
        {
            get { return group; }
        }

        
        /// <summary>
        /// Gets the diagram item, detached from the group.
        /// </summary>
        public DiagramItem Item
        {
            get { return attachment.Node; }
        }

        private Group group;
        private Group.Attachment attachment;
    }
}
