namespace Obvebex.MindFusion.Diagramming.Commands
{
	/// <summary>
	/// Represents the command used to resize table columns.
	/// </summary>
	public class ResizeTableColumnCmd : Command
	{
		private TableNode tableNode;
		private TableNode.Column column;
        private ColumnStyle oldStyle;
        private ColumnStyle newStyle;
        private float oldWidth, newWidth;

		/// <summary>
		/// Constructs a ResizeTableColumnCmd object.
		/// </summary>
		/// <param name="tableNode">A table node.</param>
		/// <param name="column">A table column.</param>
		public ResizeTableColumnCmd(TableNode tableNode, TableNode.Column column)
			: base("Resize table column")
		{
			this.tableNode = tableNode;
			this.column = column;
			// The old width and style are read here, so the command must be created before the
			// column is resized.
			this.oldWidth = column.Width;
			this.oldStyle = column.ColumnStyle;

			// Each link attached to the table gets its own modify sub-command, so undo and redo
			// can restore the connectors together with the column.
			DiagramLinkCollection links = tableNode.GetAllLinks();
			foreach (DiagramLink link in links)
				AddSubCmd(Diagram.CreateModifyCommand(link));
		}

		/// <summary>
		/// Executes the column resizing operation.
		/// </summary>
		protected internal override void Execute(bool undoEnabled)
		{
            // Execute runs after the resize has happened, so the current width and style become
            // the values that Redo replays.
            this.newWidth = this.column.Width;
            this.newStyle = this.column.ColumnStyle;

			foreach (Command cmd in SubCommands)
				cmd.Execute(undoEnabled);
		}

		/// <summary>
		/// Undoes the progress.
		/// </summary>
		protected internal override void Undo()
		{
            this.column.Width = this.oldWidth;
            this.column.ColumnStyle = this.oldStyle;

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
            // Redo sets the style before the width, which is the reverse of the order Undo uses.
            this.column.ColumnStyle = this.newStyle;
            this.column.Width = this.newWidth;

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
