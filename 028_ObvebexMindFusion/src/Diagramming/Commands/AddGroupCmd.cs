using System.Collections.Generic;


namespace Obvebex.MindFusion.Diagramming.Commands
{
	/// <summary>
	/// Represents an action that adds group definition to <see cref="Diagram.Groups"/> collection.
    /// Instances of this class are created when a user creates group with <see cref="Diagram.Group"/>
    /// method.
	/// </summary>
	public class AddGroupCmd : Command
	{
        /// <summary>
        /// Initializes a new instance of the <see cref="AddGroupCmd"/> class.
        /// </summary>
        /// <param name="item">The diagram item that is used as reference for positioning and scaling 
        /// of attached diagram items.</param>
        /// <param name="group">The group to define.</param>
        public AddGroupCmd(DiagramItem item, Group group)
            : base("Group")
        {
            this.item = item;
            this.group = group;
        }

        /// <summary>
        /// With saveAttachments the attachments are copied now so Redo can reattach them. The
        /// public constructor leaves the list null, so its Redo reattaches none.
        /// </summary>
        internal AddGroupCmd(DiagramItem item, Group group, bool saveAttachments)
            : base("Group")
        {
            this.item = item;
            this.group = group;

            if (saveAttachments)
                attachments = new List<Group.Attachment>(group.Attachments);
        }

		protected internal override void Execute(bool undoEnabled)
		{	
			// The first run only adds the group to the collection. Attachments are not touched
			// here.
			Context.Document.Groups.Add(group, false);
		}

		protected internal override void Undo()
		{	
			// OnDelete runs while the group is still in the collection, and removal follows.
			group.OnDelete();
			Context.Document.Groups.Remove(group, false);

			Context.Document.RaiseActionUndone(this);
		}

		protected internal override void Redo()
		{	
			// The main item is set and the group re-added before the saved attachments are
			// reattached, so they attach to a registered group.
			group.SetMainItem(item);
			Context.Document.Groups.Add(group, false);
		
            if (attachments != null)
            {
                foreach (Group.Attachment att in attachments)
                    group.AddAttachment(att, true);
            }

			Context.Document.RaiseActionRedone(this);
		}


        /// <summary>
        /// Gets the group whose addition to the <see cref="Diagram.Groups"/> collection
        /// this action represents.
        /// </summary>
        public Group Group
        {
            get { return group; }
        }


        /// <summary>
        /// Gets the diagram item that is used as reference for positioning and scaling 
        /// of attached diagram items.
        /// </summary>
        public DiagramItem Item
        {
            get { return item; }
        }

		private DiagramItem item;
        private Group group;
        private List<Group.Attachment> attachments;
	}
}
