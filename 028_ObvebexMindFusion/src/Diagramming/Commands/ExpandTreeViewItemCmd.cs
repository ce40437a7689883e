namespace Obvebex.MindFusion.Diagramming.Commands
{
	/// <summary>
	/// Represents a command that expands a <see cref="TreeViewItem"/> when executed.
	/// This class is used when the user clicks the expand/collapse node to expand a subtree.
	/// </summary>
	public class ExpandTreeViewItemCmd : Command
	{
        /// <summary>
        /// Initializes a new instance of the <b>ExpandTreeViewItemCmd</b> class.
        /// </summary>
        /// <param name="node">The diagram node, that contains the <see cref="TreeViewItem"/>, that will be expanded.</param>
        /// <param name="item">The <see cref="TreeViewItem"/>, that will be expanded.</param>
        public ExpandTreeViewItemCmd(TreeViewNode node, TreeViewItem item) : base("Expand tree view item")
		{
			treeViewNode = node;
			this.item = item;
			oldExpanded = item.Expanded;
			// Placeholder only. Execute reads the actual state, after the caller has expanded the
			// item.
			newExpanded = false;

            // save state of all links from/to the node
            DiagramLinkCollection links = node.GetAllLinks();
            // Link commands are created now to capture link state before the expansion moves
            // anything.
            foreach (DiagramLink link in links)
                AddSubCmd(Diagram.CreateModifyCommand(link));
		}

		protected internal override void Execute(bool undoEnabled)
		{	
			newExpanded = item.Expanded;

            // Records each link's post-change state for Redo.
            foreach (Command subCmd in SubCommands)
                subCmd.Execute(undoEnabled);
		}

		protected internal override void Undo()
		{
			// The item is restored before its links, so the link states apply to the final layout.
			item.Expanded = oldExpanded;

			// undo changes to links
            foreach (Command subCmd in SubCommands)
                subCmd.Undo();

			Context.Document.RaiseActionUndone(this);
		}

		protected internal override void Redo()
		{
			item.Expanded = newExpanded;

			// restore changes to links
            foreach (Command subCmd in SubCommands)
                subCmd.Redo();

			Context.Document.RaiseActionRedone(this);
		}

        /// <summary>
        /// Gets the <see cref="TreeViewItem"/>, that this command affects.
        /// </summary>
        public TreeViewItem Item
        {
            get { return item; }
        }

		TreeViewNode treeViewNode;
		TreeViewItem item;
		bool oldExpanded;
		bool newExpanded;
	}
}
