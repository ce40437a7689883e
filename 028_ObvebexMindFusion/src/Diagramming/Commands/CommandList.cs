using System;
using System.Collections;


namespace Obvebex.MindFusion.Diagramming.Commands
{


	/// <summary>
	/// Represents a collection of <see cref="Command"/> objects.
	/// </summary>
	public class CommandList : ICollection
	{
        /// <summary>
        /// Initializes a new instance of the <b>CommandList</b> class.
        /// </summary>
        /// <param name="innerCollection"><see cref="CommandCollection"/> instance that provides commands for this list.</param>
		public CommandList(CommandCollection innerCollection)
		{
			// get underlying ArrayList object of the strongly typed array
			innerList = innerCollection.GetInnerList();
		}

        /// <summary>
        /// Gets the command at the specified index.
        /// </summary>
        /// <value>A <see cref="Command"/> object.</value>
		public Command this[int index]
		{	
			// Throws for an index out of range.
			get { return innerList[index] as Command; }
		}

        /// <summary>
        /// Determines the index of a specific command in the collection.
        /// </summary>
        /// <param name="value">Command to locate.</param>
        /// <returns>Index of the command in the collection.</returns>
		public int IndexOf(Command value)
		{
			return innerList.IndexOf(value);
		}

        /// <summary>
        /// Determines whether a command is in the collection.
        /// </summary>
        /// <param name="value">The command to search for.</param>
        /// <returns>True if the command is found, false otherwise.</returns>
		public bool Contains(Command value)
		{
			return innerList.Contains(value);
		}

        /// <summary>
        /// Copies the entire collection objects to a compatible one-dimensional array.
        /// </summary>
        /// <param name="array">Destination array.</param>
        /// <param name="index">Starting index.</param>
		public void CopyTo(Array array, int index)
		{
			innerList.CopyTo(array, index);
		}

        /// <summary>
        /// Returns an enumerator that can iterate through the collection.
        /// </summary>
        /// <returns>An IEnumerator instance.</returns>
		public IEnumerator GetEnumerator()
		{
			// The enumerator is the inner list's own, so changing the CommandCollection while
			// enumerating throws InvalidOperationException.
			return innerList.GetEnumerator();
		}

        /// <summary>
        /// Gets the number of elements contained in the collection.
        /// </summary>
		public int Count
		{
			get { return innerList.Count; }
		}

        /// <summary>
        /// Gets an object that can be used to synchronize access to the collection.
        /// </summary>
		public object SyncRoot
		{
			// Shares the inner ArrayList's lock object, so locking here also locks the wrapped
			// collection.
			get { return innerList.SyncRoot; }
		}

        /// <summary>
        /// Gets a value indicating whether access to the collection is synchronized (thread-safe).
        /// </summary>
		public bool IsSynchronized
		{
			get { return innerList.IsSynchronized; }
		}

		/// <summary>
		/// A read-only view over the CommandCollection's own list, not a copy. Additions and
		/// removals made there are visible here at once.
		/// </summary>
		private ArrayList innerList;
	}

}
