using System.Collections.Generic;
using System.Collections;

namespace Obvebex.MindFusion.Diagramming
{
	/// <summary>
	/// Represents a collection of paths between nodes in the diagram.
	/// </summary>
	public sealed class PathCollection : CollectionBase
	{
		/// <summary>
		///  Initializes a new instance of the <see cref="PathCollection">PathCollection</see> class.
		/// </summary>
		public PathCollection()
			: base()
		{
		}

		/// <summary>
		/// Wraps each layout path in order, converting its items to diagram objects.
		/// </summary>
		internal PathCollection(Obvebex.MindFusion.Layout.PathList paths)
		{
			foreach (Obvebex.MindFusion.Layout.Path item in paths)
				Add(new Path(item));
		}

		/// <summary>
		/// Adds a path of diagram nodes to the collection.
		/// </summary>		
		/// <param name="path">The <see cref="Path">Path</see> to add to the collection.</param>
		public void Add(Path path)
		{
			List.Add(path);
		}

		/// <summary>
		/// Inserts a path of diagram nodes into the collection at the specified index.
		/// </summary>
		/// <param name="index">The location in the <see cref="PathCollection">PathCollection</see>
		///  at which to insert value.</param>
		/// <param name="path">The <see cref="Path">Path</see> to add to the collection.</param>
		public void Insert(int index, Path path)
		{
			List.Insert(index, path);
		}

		/// <summary>
		/// Gets the Path at a specified index.
		/// </summary>
		/// <param name="index">The index of the Path to get. Must be a valid index.</param>
		public Path GetAt(int index)
		{
			// An index at or past Count gives null, but a negative index is not guarded and
			// throws.
			if (index >= Count)
				return null;
			return List[index] as Path;
		}

		/// <summary>
		/// Removes the specified path from the collection.
		/// </summary>
		/// <param name="path">The <see cref="Path">Path</see> to remove.</param>
		public void Remove(Path path)
		{
			List.Remove(path);
		}

		/// <summary>
		/// Removes all the paths of diagram nodes stored in the collection.
		/// </summary>
		public void Clear()
		{
			List.Clear();
		}

		/// <summary>
		/// Gets or sets the path of the diagram nodes located at the specified index.
		/// </summary>
		public Path this[int index]
		{
			// Unlike GetAt, this indexer throws for any index outside the list.
			get { return List[index] as Path; }
			set { List[index] = value; }
		}
	}
}
