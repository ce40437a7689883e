using System.Collections.Generic;

namespace Obvebex.MindFusion.Graphs
{
	/// <summary>
	/// Represents a binary tree.
	/// </summary>
	/// <typeparam name="T">Type of the data associated with the tree nodes.</typeparam>
	public class BinaryTree<T>
	{
		/// <summary>
		/// Represents a node of a <see cref="BinaryTree{T}"/>.
		/// </summary>
		public class Node
		{
			/// <summary>
			/// Contains the left subtree of this node.
			/// </summary>
			public Node Left;

			/// <summary>
			/// Contains the right subtree of this node.
			/// </summary>
			public Node Right;

			/// <summary>
			/// Data item of this node.
			/// </summary>
			public T item;

			/// <summary>
			/// Initializes a new instance of the <see cref="BinaryTree{T}.Node"/> class.
			/// </summary>
			/// <param name="item">The <see cref="BinaryTree{T}.Node"/> data item.</param>
			public Node(T item)
			{
				this.item = item;
			}

			/// <summary>
			/// Adds this node left and right child.
			/// </summary>
			/// <param name="left">The <see cref="BinaryTree{T}.Node"/> left node's data item.</param>
			/// <param name="right">The <see cref="BinaryTree{T}.Node"/> right node's data item.</param>
			public void AddChildren(T left, T right)
			{
				// Both children are always replaced together, so any existing subtrees under this
				// node are dropped and every internal node has exactly two children.
				Left = new Node(left);
				Right = new Node(right);
			}

			/// <summary>
			/// Retrieves a list of leaves.
			/// </summary>
			/// <returns>A <see cref="List{T}"/> containing the leaves of this <see cref="BinaryTree{T}.Node"/>.</returns>
			public List<T> GetLeaves()
			{
				List<T> leaves = new();
				GetLeaves(leaves);
				return leaves;
			}

			/// <summary>
			/// Retrieves a list of leaves.
			/// </summary>
			/// <param name="leaves">The list where leaves will be stored in.</param>
			public void GetLeaves(List<T> leaves)
			{
				// A node with no children is a leaf; leaves are collected left subtree first, then
				// right, so the list runs left to right.
				if (Left == null && Right == null)
					leaves.Add(item);
				if (Left != null)
					Left.GetLeaves(leaves);
				if (Right != null)
					Right.GetLeaves(leaves);
			}
		}

		/// <summary>
		/// Contains the root of this <see cref="BinaryTree{T}"/>
		/// </summary>
		public Node Root;

		/// <summary>
		/// Initializes a new instance of the <see cref="BinaryTree{T}"/> class.
		/// </summary>
		/// <param name="item">The tree root data.</param>
		public BinaryTree(T item)
		{
			Root = new Node(item);
		}

		/// <summary>
		/// Retrieves a list of leaves.
		/// </summary>
		/// <returns>A <see cref="List{T}"/> containing the tree leaves.</returns>
		public List<T> GetLeaves()
		{
			// A tree with only a root returns a one-element list holding the root's item.
			return Root.GetLeaves();
		}
	}
}
