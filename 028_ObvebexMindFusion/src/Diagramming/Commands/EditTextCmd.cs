namespace Obvebex.MindFusion.Diagramming.Commands
{
	/// <summary>
	/// Represents an 'edit text' action. Instances of <b>EditTextCmd</b> are created
    /// when a user edits the text label of a <see cref="TextItem"/> or changes the text
    /// of a <see cref="TextNode"/>.
	/// </summary>
	public class EditTextCmd : Command
	{
        /// <summary>
        /// Initializes a new instance of the <b>EditTextCmd</b> class.
        /// </summary>
        /// <param name="item">An <see cref="InplaceEditable"/> item to change.</param>
        /// <param name="newText">The new text.</param>
		public EditTextCmd(InplaceEditable item, string newText) : base("Edit text")
		{
			Item = item;
            this.newText = newText;
            // The old text is read here, so the command must be created before the text changes.
            this.oldText = item.GetTextToEdit();
		}

        /// <summary>
        /// Gets <see cref="InplaceEditable"/> item whose text this action changes.
        /// </summary>
        public InplaceEditable Item
        {
            get;
            internal set;
        }
        
		protected internal override void Execute(bool undoEnabled)
		{
			Item.SetEditedText(newText);
		}

		protected internal override void Undo()
		{
			Item.SetEditedText(oldText);
			Context.Document.RaiseActionUndone(this);
		}

		protected internal override void Redo()
		{
			Item.SetEditedText(newText);
			Context.Document.RaiseActionRedone(this);
		}
        
		private string oldText;
		private string newText;
	}
}
