using System;
using System.Collections;


namespace Obvebex.MindFusion.Layout
{
	/// <summary>
	/// Represents a collection of IElement objects that can 
	/// be individually accessed by index.
	/// </summary>
	[Access(AccessType.Public)]
	internal class ElementCollection : CollectionBase, ICloneable
	{
		/// <summary>
		/// Initializes a new instance of the ElementCollection class that
		/// is empty.
		/// </summary>
		public ElementCollection()
		{
		}

		/// <summary>
		/// Shallow copy that holds the same element references in the same order.
		/// </summary>
		public virtual object Clone()
		{
			ElementCollection cloned = new ElementCollection();
			foreach (IElement elem in this.List)
				cloned.Add(elem);
			return cloned;
		}

		/// <summary>
		/// Adds an element to the end of the ElementCollection.
		/// </summary>
		/// <param name="element">
		/// The node to be added to the end of the ElementCollection. 
		/// The value can be null.
		/// </param>
		public void Add(IElement element)
		{
			List.Add(element);
		}

		/// <summary>
		/// Adds the elements of a collection to the end of the ElementCollection.
		/// </summary>
		/// <param name="elements">
		/// An System.Collections.ICollection containing objects
		/// to be added to the end of the ElementCollection.
		/// </param>
		public void AddRange(ICollection elements)
		{
			// This goes through InnerList, so the CollectionBase insert hooks are skipped and
			// items of any type get in. The indexer and GetAt then return null for items that are
			// not IElement.
			InnerList.AddRange(elements);
		}

		/// <summary>
		/// Inserts an element into the ElementCollection at the specified 
		/// index.
		/// </summary>
		/// <param name="index">
		/// The zero-based index at which value should be inserted.
		/// </param>
		/// <param name="element">
		/// The node to insert. 
		/// The value can be null.
		/// </param>
		public void Insert(int index, IElement element)
		{
			List.Insert(index, element);
		}

		/// <summary>
		/// Gets the element with the specified index.
		/// </summary>
		/// <param name="index">
		/// The zero-based index of the element to get.
		/// </param>
		public IElement GetAt(int index)
		{
			// Only an index past the end gives null. A negative index still throws
			// ArgumentOutOfRangeException.
			if (index >= this.Count)
				return null;
			return List[index] as IElement;
		}

		/// <summary>
		/// Removes the first occurrence of a element from the ElementCollection.
		/// </summary>
		/// <param name="element">
		/// The node to be removed from the ElementCollection. 
		/// The value can be null.
		/// </param>
		public void Remove(IElement element)
		{
			// Throws ArgumentException when the element is not in the collection.
			List.Remove(element);
		}

		/// <summary>
		/// Removes all elements from the ElementCollection.
		/// </summary>
		public void Clear()
		{
			List.Clear();
		}

		/// <summary>
		/// Determines whether an element is in the ElementCollection.
		/// </summary>
		/// <param name="element">
		/// The node to locate in the ElementCollection. 
		/// The value can be null.
		/// </param>
		public bool Contains(IElement element)
		{
			return List.Contains(element);
		}

		public int IndexOf(IElement element)
		{
			return List.IndexOf(element);
		}
		
		/// <summary>
		/// Gets or sets the element at the specified index.
		/// </summary>
		public IElement this[int index]
		{
			get { return List[index] as IElement; }
			set { List[index] = value; }
		}		

		/// <summary>
		/// Sorts the elements in the entire ElementCollection using the specified comparer.
		/// </summary>
		/// <param name="comparer">The System.Collections.IComparer implementation to use when comparing nodes, or null to use the default comparer System.Collections.Comparer.</param>
		public void Sort(IComparer comparer)
		{
			// Sorts InnerList directly. With a null comparer every item must implement
			// IComparable. The sort is unstable, so equal items may change order.
			InnerList.Sort(comparer);
		}
	}
}
