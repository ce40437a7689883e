namespace Obvebex.MindFusion.Diagramming.Commands
{
	/// <summary>
	/// Represents the command used to resize table rows.
	/// </summary>
	public class ResizeTableRowCmd : Command 
	{
		private TableNode tableNode;
		private TableNode.Row row;
		private float oldHeight, newHeight;

		/// <summary>
		/// Constructs a ResizeTableRow object.
		/// </summary>
		/// <param name="tableNode">A table node.</param>
		/// <param name="row">A table row.</param>
		public ResizeTableRowCmd(TableNode tableNode, TableNode.Row row) 
			: base("Resize table row")
		{
			this.tableNode = tableNode;
			this.row = row;
			// The old height is read here, so the command must be created before the row is
			// resized.
			this.oldHeight = row.Height;

			// Attached links are recorded as sub-commands so that their geometry follows the row
			// on undo and redo.
			DiagramLinkCollection links = tableNode.GetAllLinks();
			foreach (DiagramLink link in links)
				AddSubCmd(Diagram.CreateModifyCommand(link));
		}

		/// <summary>
		/// Executes the row resizing operation.
		/// </summary>
		protected internal override void Execute(bool undoEnabled)
		{
			// The row already has its new height when Execute runs, and Redo replays that height.
			this.newHeight = row.Height;

			foreach (Command cmd in SubCommands)
				cmd.Execute(undoEnabled);
		}

		/// <summary>
		/// Undoes the progress.
		/// </summary>
		protected internal override void Undo()
		{
			row.Height = oldHeight;

			// Sub-commands are undone in reverse order of creation.
			for (int i=SubCommands.Count-1; i>=0; i--)
				SubCommands[i].Undo();

			Context.Document.RaiseActionUndone(this);
		}

		/// <summary>
		/// Redoes the progress.
		/// </summary>
		protected internal override void Redo()
		{
			row.Height = newHeight;

			foreach (Command cmd in SubCommands)
				cmd.Redo();

			Context.Document.RaiseActionRedone(this);
		}

		/// <summary>
		/// Returns a table node.
		/// </summary>
		public TableNode TableNode
		{
			get { return tableNode; }
		}
	}
}
