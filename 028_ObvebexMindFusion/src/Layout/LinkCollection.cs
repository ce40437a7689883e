using System;
using System.Collections;



namespace Obvebex.MindFusion.Layout
{
	/// <summary>
	/// Represents a collection of ILink objects that can be individually accessed by index.
	/// </summary>
	[Access(AccessType.Public)]
	internal class LinkCollection : CollectionBase, ICloneable
	{
		/// <summary>
		/// Initializes a new instance of the LinkCollection class that
		/// is empty.
		/// </summary>
		public LinkCollection()
		{
		}

		/// <summary>
		/// Shallow copy that keeps the same link references and order.
		/// </summary>
		public virtual object Clone()
		{
			LinkCollection cloned = new LinkCollection();
			foreach (ILink link in this.List)
				cloned.Add(link);
			return cloned;
		}
		
		/// <summary>
		/// Adds a link to the end of the LinkCollection.
		/// </summary>
		/// <param name="link">
		/// The link to be added to the end of the LinkCollection. 
		/// The value can be null.
		/// </param>
		public void Add(ILink link)
		{
			List.Add(link);
		}

		/// <summary>
		/// Adds the links of a collection to the end of the LinkCollection.
		/// </summary>
		/// <param name="links">
		/// An System.Collections.ICollection containing objects
		/// to be added to the end of the LinkCollection.
		/// </param>
		public void AddRange(ICollection links)
		{
			// Skips the CollectionBase insert hooks, so non-link objects can enter and later read
			// back as null.
			InnerList.AddRange(links);
		}

		/// <summary>
		/// Inserts a link into the LinkCollection at the specified index.
		/// </summary>
		/// <param name="index">
		/// The zero-based index at which value should be inserted.
		/// </param>
		/// <param name="link">
		/// The link to insert. 
		/// The value can be null.
		/// </param>
		public void Insert(int index, ILink link)
		{
			List.Insert(index, link);
		}

		/// <summary>
		/// Gets the link with the specified index.
		/// </summary>
		/// <param name="index">
		/// The zero-based index of the link to get.
		/// </param>
		public ILink GetAt(int index)
		{
			// A negative index still throws. Only indexes at or past Count return null.
			if (index >= this.Count)
				return null;
			return List[index] as ILink;
		}

		/// <summary>
		/// Removes the first occurrence of a link from the LinkCollection.
		/// </summary>
		/// <param name="link">
		/// The link to be removed from the LinkCollection. 
		/// The value can be null.
		/// </param>
		public void Remove(ILink link)
		{
			// Throws ArgumentException if the link is absent.
			List.Remove(link);
		}

		/// <summary>
		/// Removes all links from the LinkCollection.
		/// </summary>
		public void Clear()
		{
			List.Clear();
		}

		/// <summary>
		/// Determines whether a link is in the LinkCollection.
		/// </summary>
		/// <param name="link">
		/// The link to locate in the LinkCollection. 
		/// The value can be null.
		/// </param>
		public bool Contains(ILink link)
		{
			return List.Contains(link);
		}
		
		/// <summary>
		/// Gets or sets the link at the specified index.
		/// </summary>
		public ILink this[int index]
		{
			// Because reads go through GetAt, an index past the end gives null instead of
			// throwing. Setting such an index throws.
			get { return GetAt(index); }
			set { List[index] = value; }
		}		
	}
}
