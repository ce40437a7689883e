namespace Obvebex.MindFusion.Diagramming.Commands
{
	/// <summary>
	/// Represents the context in which a command is executed.
	/// </summary>
	public class CommandContext
	{
        /// <summary>
        /// A context is bound to one diagram, and commands reach the document only through it.
        /// </summary>
        internal CommandContext(Diagram document)
		{
			this.document = document;
		}

        /// <summary>
        /// Gets the context <see cref="Diagram"/>.
        /// </summary>
        /// <value>The diagram where the command is executed.</value>
        public Diagram Document
        {
			get{return document;}
		}	

		private Diagram document;
	}
}
