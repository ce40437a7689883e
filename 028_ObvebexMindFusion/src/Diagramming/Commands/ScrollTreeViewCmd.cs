namespace Obvebex.MindFusion.Diagramming.Commands
{
	/// <summary>
	/// Describes a scroll treeview command.
	/// </summary>
	public class ScrollTreeViewCmd : Command
	{
		private TreeViewNode	node;
		private float			oldScrPos;
		private float			newScrPos;

		/// <summary>
		/// Constructs a scroll treeview command.
		/// </summary>
		/// <param name="node">A treeview node.</param>
		public ScrollTreeViewCmd(TreeViewNode node)
			: base("Scroll treeview")
		{
			this.node = node;
			// The position is captured at construction, so the command must be created before the
			// tree view scrolls.
			this.oldScrPos = node.ScrollPosition;

			// Attached links are recorded so that undo and redo restore their geometry along with
			// the scroll position.
			DiagramLinkCollection links = node.GetAllLinks();
			foreach (DiagramLink link in links)
				AddSubCmd(Diagram.CreateModifyCommand(link));
		}

		/// <summary>
		/// Executes the operation.
		/// </summary>
		protected internal override void Execute(bool undoEnabled)
		{
			// Execute runs after scrolling, so the current position is the one Redo restores.
			newScrPos = node.ScrollPosition;

			foreach (Command cmd in SubCommands)
				cmd.Execute(undoEnabled);
		}

		/// <summary>
		/// Undoes the progress.
		/// </summary>
		protected internal override void Undo()
		{
			node.ScrollPosition = oldScrPos;

			// Sub-commands are undone in reverse order of creation.
			for (int i = SubCommands.Count - 1; i >= 0; i--)
				SubCommands[i].Undo();

			Context.Document.RaiseActionUndone(this);
		}

		/// <summary>
		/// Redoes the progress.
		/// </summary>
		protected internal override void Redo()
		{
			node.ScrollPosition = newScrPos;

			foreach (Command cmd in SubCommands)
				cmd.Redo();

			Context.Document.RaiseActionRedone(this);
		}

		/// <summary>
		/// Returns the treeview node.
		/// </summary>
		public TreeViewNode TreeViewNode
		{
			get { return node; }
		}
	}
}
