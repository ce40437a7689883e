using System;
using System.Collections;

namespace Obvebex.MindFusion.Diagramming.Commands
{
	/// <summary>
	/// Represents a strongly typed collection of commands.
	/// </summary>
	public class CommandCollection : CollectionBase
	{
        /// <summary>
        /// Initializes a new instance of the <see cref="CommandCollection"/> class.
        /// </summary>
        public CommandCollection()
        {}

		/// <summary>
		/// Initializes a new instance of the <see cref="CommandCollection"/> class.
		/// </summary>
		/// <param name="capacity">Initial capacity of the collection.</param>
		public CommandCollection(int capacity)
		{
			// Preallocates only. Count stays zero.
			InnerList.Capacity = capacity;
		}

        internal ArrayList GetInnerList()
        {
            // Returns the live list rather than a copy. CommandList wraps it, so changes here show
            // through there.
            return InnerList;
        }

		/// <summary>
		/// Adds a command to the collection.
		/// </summary>
		/// <param name="cmd">The command to add.</param>
		public void Add(Command cmd)
		{
			List.Add(cmd);
		}

        /// <summary>
        /// Gets the command at the specified position.
        /// </summary>
        /// <param name="i">The position of the command within the collection.</param>
        public Command GetAt(int i)
        {
            // Indexes past the end return null, but a negative index still throws from List.
            if (i >= this.Count)
                return null;

            return (Command)List[i];
        }

        /// <summary>
        /// Gets the command at the specified position.
        /// </summary>
        /// <param name="i">The position of the command within the collection.</param>
        public Command this[int i]
        {
            // Out-of-range indexes throw, unlike GetAt.
            get { return List[i] as Command; }
            set { List[i] = value; }
        }

		/// <summary>
		/// Removes the specified command from the collection.
		/// </summary>
		/// <param name="cmd">The command to remove.</param>
		public void Remove(Command cmd)
		{
			// Through CollectionBase, removing a command that is not in the list throws
			// ArgumentException.
			List.Remove(cmd);
		}

		/// <summary>
		/// Removes the specified range of objects from the <see cref="CommandCollection"/>.
		/// </summary>
        /// <param name="index">The zero-based starting index of the range of elements to remove.</param>
        /// <param name="count">The number of elements to remove.</param>
		public void RemoveRange(int index, int count)
		{
			// Goes straight to InnerList, so CollectionBase's OnRemove hooks do not run, unlike
			// Remove.
			InnerList.RemoveRange(index, count);
		}

        /// <summary>
        /// Removes all objects from the collection.
        /// </summary>
        public new void Clear()
        {
            // Hides CollectionBase.Clear. A call through a CollectionBase reference still reaches
            // the base method.
            List.Clear();
        }

		/// <summary>
		/// Determines whether the value is in the collection.
		/// </summary>
		/// <param name="cmd">The command to check.</param>
		/// <returns>True if the command is found, false otherwise.</returns>
		public bool Contains(Command cmd)
		{
			return List.Contains(cmd);
		}
	}
}
