using Obvebex.MindFusion.Diagramming.Commands;

namespace Obvebex.MindFusion.Diagramming
{
	/// <summary>
	/// Provides data for undo and redo validation events.
	/// </summary>
	public class UndoValidationEventArgs : UndoEventArgs
	{
		/// <summary>
		/// Starts false, so the undo or redo goes ahead unless a handler sets Cancel to true.
		/// </summary>
		private bool cancel;

		/// <summary>
		/// Initializes a new instance of the <see cref="UndoValidationEventArgs"/> class.
		/// </summary>
		/// <param name="command">The command being validated.</param>
		public UndoValidationEventArgs(Command command)
			: base(command)
		{
			this.cancel = false;
		}

		/// <summary>
		/// Gets or sets a value indicating whether to cancel the undo or redo operation.
		/// </summary>
		/// <value>
		/// <b>true</b> to cancel the operation; otherwise <b>false</b>.
		/// </value>
		public bool Cancel
		{
			// Plain field access; only the raiser of the event reads this back once the handlers
			// have run.
			get { return this.cancel; }
			set { this.cancel = value; }
		}
	}
}
