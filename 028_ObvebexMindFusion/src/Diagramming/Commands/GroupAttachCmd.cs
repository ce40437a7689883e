namespace Obvebex.MindFusion.Diagramming.Commands
{
	/// <summary>
	/// Represents a 'attach diagram item to group' action.
	/// </summary>
	/// <remarks>Instances of this class are created when the user attaches a new diagram item to
    /// a group.</remarks>
	public class GroupAttachCmd : Command
	{
        protected internal GroupAttachCmd(Group group, Group.Attachment attachment)
            : base("Attach to group")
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
            // The first run passes false and Redo passes true, and Detach's Undo also uses true.
            // Keep the flags distinct.
            group.AddAttachment(attachment, false);
		}

		protected internal override void Undo()
		{
            group.RemoveAttachment(attachment);	
			Context.Document.RaiseActionUndone(this);
		}

		protected internal override void Redo()
		{
			group.AddAttachment(attachment, true);
			Context.Document.RaiseActionRedone(this);
		}
        
        
        /// <summary>
        /// Gets the group, to which a diagram item is attached.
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
            // Reads the node through the attachment, so it reflects whatever the attachment holds.
            get { return attachment.Node; }
        }

        private Group group;
        private Group.Attachment attachment;
    }
}
