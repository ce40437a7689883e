using System;
using System.Collections;


namespace Obvebex.MindFusion.Layout
{
	/// <summary>
	/// Represents a collection of INode objects that can be individually accessed by index.
	/// </summary>
	[Access(AccessType.Public)]
	internal class NodeCollection : CollectionBase, ICloneable
	{
		/// <summary>
		/// Initializes a new instance of the NodeCollection class that
		/// is empty.
		/// </summary>
		public NodeCollection()
		{
		}

		/// <summary>
		/// Shallow copy that holds the same node references in the same order.
		/// </summary>
		public virtual object Clone()
		{
			NodeCollection cloned = new NodeCollection();
			foreach (INode node in this.List)
				cloned.Add(node);
			return cloned;
		}

		/// <summary>
		/// Adds a node to the end of the NodeCollection.
		/// </summary>
		/// <param name="node">
		/// The node to be added to the end of the NodeCollection. 
		/// The value can be null.
		/// </param>
		public void Add(INode node)
		{
			List.Add(node);
		}

		/// <summary>
		/// Adds the nodes of a collection to the end of the NodeCollection.
		/// </summary>
		/// <param name="nodes">
		/// An System.Collections.ICollection containing objects
		/// to be added to the end of the NodeCollection.
		/// </param>
		public void AddRange(ICollection nodes)
		{
			// Bypasses the CollectionBase insert hooks, so objects of any type are stored. Reading
			// them back with "as INode" gives null for non-nodes.
			InnerList.AddRange(nodes);
		}

		/// <summary>
		/// Inserts a node into the NodeCollection at the specified index.
		/// </summary>
		/// <param name="index">
		/// The zero-based index at which value should be inserted.
		/// </param>
		/// <param name="node">
		/// The node to insert. 
		/// The value can be null.
		/// </param>
		public void Insert(int index, INode node)
		{
			List.Insert(index, node);
		}

		/// <summary>
		/// Gets the node with the specified index.
		/// </summary>
		/// <param name="index">
		/// The zero-based index of the node to get.
		/// </param>
		public INode GetAt(int index)
		{
			// Indexes past the end give null, but a negative index throws
			// ArgumentOutOfRangeException.
			if (index >= this.Count)
				return null;
			return List[index] as INode;
		}

		/// <summary>
		/// Removes the first occurrence of a node from the NodeCollection.
		/// </summary>
		/// <param name="node">
		/// The node to be removed from the NodeCollection. 
		/// The value can be null.
		/// </param>
		public void Remove(INode node)
		{
			// Throws ArgumentException if the node is absent.
			List.Remove(node);
		}
		
		/// <summary>
		/// Removes all nodes from the NodeCollection.
		/// </summary>
		public void Clear()
		{
			List.Clear();
		}
		
		/// <summary>
		/// Determines whether a node is in the NodeCollection.
		/// </summary>
		/// <param name="node">
		/// The node to locate in the NodeCollection. 
		/// The value can be null.
		/// </param>
		public bool Contains(INode node)
		{
			return List.Contains(node);
		}
		
		/// <summary>
		/// Gets or sets the node at the specified index.
		/// </summary>
		public INode this[int index]
		{
		    get { return List[index] as INode; }
			set { List[index] = value; }
		}		

		/// <summary>
		/// Sorts the elements in the entire NodeCollection using the specified comparer.
		/// </summary>
		/// <param name="comparer">The System.Collections.IComparer implementation to use when comparing nodes, or null to use the default comparer System.Collections.Comparer.</param>
		public void Sort(IComparer comparer)
		{
			// Unstable sort over InnerList. A null comparer requires every node to implement
			// IComparable.
			InnerList.Sort(comparer);
		}
	}
}
