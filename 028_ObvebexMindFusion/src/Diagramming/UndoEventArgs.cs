using System;
namespace Obvebex.MindFusion.Diagramming
{
	/// <summary>
	/// Event data naming the command being undone.
	/// </summary>
	public class UndoEventArgs : System.EventArgs
	{
		public UndoEventArgs(Commands.Command command)
		{
			// Stored as given; null is not rejected.
			this.command = command;
		}

		/// <summary>
		/// Gets the command thats is being undone.
		/// </summary>
		public Commands.Command Command
		{
			get { return command; }
		}

		private Commands.Command command;
	}
}
