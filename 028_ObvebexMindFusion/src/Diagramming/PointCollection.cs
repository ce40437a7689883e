using System;
using System.IO;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using InternalUtils = Obvebex.MindFusion.Diagramming.InternalUtils;

namespace Obvebex.MindFusion.Diagramming
{
	/// <summary>
	/// Collection of Point objects. Can contain multiple points. 
	/// </summary>
	public class PointCollection : CollectionBase, IPersists
	{
		/// <summary>
		/// Creates new empty instance of the class with specified size.
		/// </summary>
		/// <param name="size">Number of points in the collection.</param>
		public PointCollection(int size)
		{
			// Every slot starts as the origin, so size 3 gives three (0,0) points; zero or a
			// negative size leaves the collection empty.
			InnerList.Clear();
			for (int I = 0; I < size; I++)
				InnerList.Add(new PointF(0, 0));
		}

		/// <summary>
		/// Copies the array's points in their order, so later changes to the array do not show
		/// here; a null array throws.
		/// </summary>
		public PointCollection(PointF[] points)
		{
			InnerList.Clear();
			foreach (PointF p in points)
				InnerList.Add(p);
		}

		int IPersists.GetClassId() { return GetClassId(); }

		void IPersists.SaveTo(BinaryWriter writer, PersistContext ctx)
		{
			 SaveTo(writer, ctx);
		}

		void IPersists.LoadFrom(BinaryReader reader, PersistContext ctx)
		{
			 LoadFrom(reader, ctx);
		}

		void IPersists.SetReference(int refId, object obj, PersistContext ctx)
		{
			 SetReference(refId, obj);
		}

		internal virtual int GetClassId()
		{
			return (int)Classes.PointCollection;
		}

		/// <summary>
		/// The format is an Int32 count followed by X and Y as doubles. Three points take 4 + 3 *
		/// 16 = 52 bytes. LoadFrom must read the same layout.
		/// </summary>
		internal virtual void SaveTo(BinaryWriter writer, PersistContext ctx)
		{
			writer.Write(this.List.Count);
			for (int i = 0; i < this.List.Count; i++)
			{
				writer.Write((double)this[i].X);
				writer.Write((double)this[i].Y);
			}
		}

		internal virtual void LoadFrom(BinaryReader reader, PersistContext ctx)
		{
			// A negative count can only come from damaged data, so it is rejected before anything
			// is allocated.
			int count = reader.ReadInt32();
			if (count < 0)
				throw new InvalidDataException("Invalid point count.");

			// The capacity is capped by the bytes left in the stream, so a huge count in damaged
			// data cannot reserve a huge list. For example, a count of 1,000,000 with 160 bytes
			// left reserves room for 10 points. Reads past the end still throw.
			Stream stream = reader.BaseStream;
			if (stream.CanSeek)
			{
				// each point is stored as two doubles
				long available = (stream.Length - stream.Position) / (2 * sizeof(double));
				this.InnerList.Capacity = (int)Math.Min((long)count, available);
			}
			// Points are appended to those the collection already holds; nothing is cleared first.
			for (int i = 0; i < count; i++)
			{
				// The doubles are narrowed back to float. Values written from floats by SaveTo
				// come back unchanged.
				float x = (float)reader.ReadDouble();
				float y = (float)reader.ReadDouble();
				this.InnerList.Add(new PointF(x, y));
			}
		}

		/// <summary>
		/// Points are plain values, so there are no references to resolve.
		/// </summary>
		internal virtual void SetReference(int refId, object obj)
		{
		}

		/// <summary>
		/// Creates a new collection with the same points.
		/// </summary>
		/// <returns>Returns the new collection.</returns>
		public PointCollection Clone()
		{
			// PointF is a struct, so the copy shares no state with this collection.
			PointCollection pc = new PointCollection(0);
			foreach (PointF p in InnerList)
				pc.Add(p);
			return pc;
		}

		/// <summary>
		/// Uses a comparer to sort the points collection.
		/// </summary>
		/// <param name="comparer">The comparer</param>
		internal void Sort(IComparer comparer)
		{
			// Sorts InnerList in place, without running the CollectionBase On* hooks.
			InnerList.Sort(comparer);
		}

		/// <summary>
		/// Adds a new point to the end of the collection.
		/// </summary>
		/// <param name="point">The new point.</param>
		public void Add(PointF point)
		{
			List.Add(point);
		}

		/// <summary>
		/// Adds a collection of new points to the end of the collection.
		/// </summary>
		/// <param name="c">The points collection.</param>
		public void AddRange(ICollection c)
		{
			// Items go straight into InnerList, without the CollectionBase On* hooks that List.Add
			// runs.
			InnerList.AddRange(c);
		}

		/// <summary>
		/// Inserts a point into the collection.
		/// </summary>
		/// <param name="index">Index of the new point.</param>
		/// <param name="point">The new point.</param>
		public void Insert(int index, PointF point)
		{
			List.Insert(index, point);
		}

		/// <summary>
		/// Gets the point at the specified location.
		/// </summary>
		/// <param name="index">Index of the point.</param>
		/// <returns>Returns the point.</returns>
		public PointF GetAt(int index)
		{
			// An index at or past Count yields (0,0) instead of throwing. A negative index still
			// throws.
			if (index >= this.Count)
				return (new PointF(0,0));

			return (PointF)List[index];
		}

		/// <summary>
		/// Sets a point ad the specified index.
		/// </summary>
		/// <param name="index">The desired index.</param>
		/// <param name="point">Value of the new point.</param>
		public void SetAt(int index, PointF point)
		{
			// Unlike GetAt, an out-of-range index here throws.
			List[index] = point;
		}

		/// <summary>
		/// Removes a point from the collection.
		/// </summary>
		/// <param name="point">The point to remove.</param>
		public void Remove(PointF point)
		{
			// Points are matched by value, and the first equal point is removed.
			List.Remove(point);
		}

  	/// <summary>
		/// Removes all points from the collection.
		/// </summary>
		public void Clear()
		{
		    List.Clear();
		}

		/// <summary>
		/// Retrieves an array with all the points in the collection.
		/// </summary>
		/// <returns>The array of points.</returns>
		public PointF[] GetArray()
		{
			// The array is a snapshot; later changes to the collection do not show in it.
			PointF[] a = new PointF[Count];
			for (int i = 0; i < Count; i++)
				a[i] = this[i];
			return a;
		}

		/// <summary>
		/// Reverses the order of the points in the collection.
		/// </summary>
		/// <returns></returns>
		public PointCollection Reverse()
		{
			// Returns a new collection and leaves this one in its original order.
			PointF[] points = GetArray();
			Array.Reverse(points);
			return new PointCollection(points);
		}

		/// <summary>
		/// Gets or sets the point at the specified location.
		/// </summary>
		public PointF this[int index]
		{
			get
			{
				return (PointF) List[index];
			}
			set
			{
				List[index] = value;
			}
		}
	}

	/// <summary>
	/// Collection of strongly typed <see cref="AnchorPoint">AnchorPoint</see> objects. 
	/// </summary>
	/// <remarks>
	/// <para>An object of this class can hold an unlimited number of points, or none at all. Individual points can be 
	/// retrieved or replaced using array syntax:</para>
	/// <para><c>AnchorPointCollection pointcoll = new AnchorPointCollection();</c></para>
	/// <para>  <c>pointcoll.Add(new AnchorPoint(10, 20) );</c></para>
	/// <para>  <c>pointcoll[0] = new AnchorPoint(x, y);</c></para>
	/// </remarks>
	public class AnchorPointCollection : PersistableCollection<AnchorPoint>
	{
		/// <summary>
		/// Creates an empty collection.
		/// </summary>
		public AnchorPointCollection() : base() {}

		/// <summary>
		/// Creates a collection initialized with points from an array.
		/// </summary>
		/// <param name="array">The array of points.</param>
		public AnchorPointCollection(AnchorPoint[] array)
		{
			// A null array throws.
			foreach (AnchorPoint point in array)
			{
				InnerList.Add(point);
			}
		}

		internal override int GetClassId()
		{
			return (int)Classes.AnchorPointCollection;
		}

		/// <summary>
		/// Adds a point to the collection.
		/// </summary>
		/// <param name="point">The new point.</param>
		public override void Add(AnchorPoint point)
		{
			InnerList.Add(point);
		}

		/// <summary>
		/// Inserts a point into the collection at the specified position.
		/// </summary>
		/// <param name="index">Location of the new point.</param>
		/// <param name="point">The new point.</param>
		public override void Insert(int index, AnchorPoint point)
		{
			InnerList.Insert(index, point);
		}

		/// <summary>
		/// Removes a point at the specified location.
		/// </summary>
		/// <param name="index">Index of the point to remove.</param>
		public override void RemoveAt(int index)
		{
			InnerList.RemoveAt(index);
		}

		/// <summary>
		/// Gets the point at the specified location.
		/// </summary>
		/// <param name="index">Location of the point.</param>
		/// <returns>Returns the point.</returns>
		public AnchorPoint GetAt(int index)
		{
			// An index at or past Count yields null. A negative index still throws.
			if (index >= this.Count)
				return null;

			return InnerList[index];
		}

		/// <summary>
		/// Removes an anchor point from the collection.
		/// </summary>
		/// <param name="point">the point to remove.</param>
		/// <returns>Returns whether removal succeded.</returns>
		public override bool Remove(AnchorPoint point)
		{
			return InnerList.Remove(point);
		}

		/// <summary>
		/// Removes all points from the collection.
		/// </summary>
		public override void Clear()
		{
			InnerList.Clear();
		}
	}

	/// <summary>
	/// Collection of <see cref="Shape">Shape</see> objects. Can contain multiple shapes. 
	/// </summary>
	/// <remarks>
	/// <para>An object of this class can hold an unlimited number of shapes, or none at all. This class is typically used internally.</para>
	/// <para>  <c>ShapeCollection shapelist = new ShapeCollection();</c></para>
	/// <para>  <c>shapelist.Add(shape);</c></para>
	/// <para>  <c>shapelist.Remove(shape);</c></para>
	/// </remarks>
	public class ShapeCollection : ICollection
	{
		ArrayList inner;

		internal ShapeCollection()
		{
			inner = new ArrayList();
		}

		internal ShapeCollection(ICollection array)
		{
			// The elements are copied into a new list, so later changes to the source collection
			// are not seen.
			inner = new ArrayList(array);
		}

		internal ShapeCollection(Shape[] array)
		{
			inner = new ArrayList();
			foreach (Shape s in array)
				inner.Add(s);
		}

		/// <summary>
		/// Gets the shape at the specified location.
		/// </summary>
		/// <param name="index">Index of the shape.</param>
		/// <returns>Returns the shape.</returns>
		public Shape GetAt(int index)
		{
			if (index >= this.Count)
				return null;

			// The "as" cast yields null for an element that is not a Shape, while the indexer's
			// cast throws.
			return inner[index] as Shape;
		}

		/// <summary>
		/// Determines whether a shape is present in the collection.
		/// </summary>
		/// <param name="shape">The shape in question.</param>
		/// <returns>True if the shape is present.</returns>
		public bool Contains(Shape shape)
		{
			return inner.Contains(shape);
		}

		/// <summary>
		/// Copies the shapes in the collection to an array.
		/// </summary>
		/// <param name="array">The target array.</param>
		/// <param name="index">The starting index.</param>
		public void CopyTo(Array array, int index)
		{
			inner.CopyTo(array, index);
		}

		/// <summary>
		/// Retrieves an enumerator for the shape collection.
		/// </summary>
		/// <returns>The enumerator.</returns>
		public IEnumerator GetEnumerator()
		{
			return inner.GetEnumerator();
		}

		/// <summary>
		/// Gets the shape at the specified location.
		/// </summary>
		public Shape this[int index] { get { return (Shape)inner[index]; } }

		/// <summary>
		/// Gets whether the collection is synchronized.
		/// </summary>
		public bool IsSynchronized { get { return inner.IsSynchronized; } }

		/// <summary>
		/// Gets the number of shapes in the collection.
		/// </summary>
		public int Count { get { return inner.Count; } }

		/// <summary>
		/// Gets the value to use for thread synchronization.
		/// </summary>
		public object SyncRoot { get { return inner.SyncRoot; } }
	}


	/// <summary>
	/// ReadOnlyCollection filters all non-read-only methods.
	/// </summary>
	public class ReadOnlyCollection<T> : ICollection
	{
		/// <summary>
		/// The collection is wrapped, not copied, so changes to the inner collection show through
		/// this view.
		/// </summary>
		private ICollection<T> innerCollection;

		/// <summary>
		/// Creates a new instance of the ReadOnlyCollection class.
		/// </summary>
		/// <param name="innerCollection"></param>
		public ReadOnlyCollection(ICollection<T> innerCollection)
		{
			this.innerCollection = innerCollection;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return innerCollection.GetEnumerator();
		}

		/// <summary>
		/// Gets an enumerator for the nodes in the collection.
		/// </summary>
		public IEnumerator<T> GetEnumerator()
		{
			return innerCollection.GetEnumerator();
		}

		/// <summary>
		/// The target array must be a T[], or the cast throws.
		/// </summary>
		public void CopyTo(Array array, int index)
		{
			List<T> items = new List<T>(innerCollection);
			items.CopyTo((T[])array, index);
		}

		public int Count { get { return innerCollection.Count; } }

		/// <summary>
		/// The wrapped collection itself serves as the lock object.
		/// </summary>
		public object SyncRoot { get { return innerCollection; } }

		public bool IsSynchronized { get { return false; } }
	}

	/// <summary>
	/// ReadOnlyDiagramItemCollection provides a readonly view to a DiagramItemCollection.
	/// </summary>
	/// <remarks>
	/// ReadOnlyDiagramItemCollection filters all non-read-only methods.
	/// </remarks>
	public class ReadOnlyDiagramItemCollection : ReadOnlyCollection<DiagramItem>
	{
		/// <summary>
		/// A typed reference is kept for IndexOf, Contains and the indexer, which
		/// ICollection&lt;T&gt; lacks.
		/// </summary>
		private DiagramItemCollection innerCollection;

		/// <summary>
		/// Creates a new instance of the ReadOnlyDiagramItemCollection class.
		/// </summary>
		/// <param name="innerCollection"></param>
		public ReadOnlyDiagramItemCollection(DiagramItemCollection innerCollection)
			: base(innerCollection)
		{
			this.innerCollection = innerCollection;
		}

		/// <summary>
		/// Retrieves the index of a specified node in the collection.
		/// </summary>
		/// <param name="item">The node to find.</param>
		/// <returns>The index of the node.</returns>
		public int IndexOf(DiagramItem item)
		{
			return innerCollection.IndexOf(item);
		}

		/// <summary>
		/// Determines whether a node is present in the collection.
		/// </summary>
		/// <param name="item">The node in question</param>
		/// <returns>True if the node is present; False otherwise.</returns>
		public bool Contains(DiagramItem item)
		{
			return innerCollection.Contains(item);
		}

		/// <summary>
		/// Gets a node from the collection.
		/// </summary>
		/// <param name="index">The index of the node.</param>
		/// <returns>The node at the specified index.</returns>
		public DiagramItem this[int index] 
		{ 
			get { return innerCollection[index]; }
		}

		// The Add method is not included because we do not want any direct manipulations with diagram items.
		// When a diagram item is added to the diagram with any of the methods CreateNode, CreateLink, MoveTo, 
		// etc it is automatically added to the collection.
	}

	/// <summary>
	/// ReadOnlyDiagramNodeCollection provides a readonly view to a DiagramNodeCollection.
	/// </summary>
	/// <remarks>
	/// ReadOnlyDiagramNodeCollection filters all non-read-only methods.
	/// </remarks>
	public class ReadOnlyDiagramNodeCollection : ReadOnlyCollection<DiagramNode>
	{
		private DiagramNodeCollection innerCollection;

		/// <summary>
		/// Creates a new instance of the ReadOnlyDiagramNodeCollection class.
		/// </summary>
		/// <param name="innerCollection"></param>
		public ReadOnlyDiagramNodeCollection(DiagramNodeCollection innerCollection)
			: base(innerCollection)
		{
			this.innerCollection = innerCollection;
		}

		/// <summary>
		/// Retrieves the index of a specified node in the collection.
		/// </summary>
		/// <param name="node">The node to find.</param>
		/// <returns>The index of the node.</returns>
		public int IndexOf(DiagramNode node)
		{
			return innerCollection.IndexOf(node);
		}

		/// <summary>
		/// Determines whether a node is present in the collection.
		/// </summary>
		/// <param name="node">The node in question</param>
		/// <returns>True if the node is present; False otherwise.</returns>
		public bool Contains(DiagramNode node)
		{
			return innerCollection.Contains(node);
		}

		/// <summary>
		/// Gets a node from the collection.
		/// </summary>
		/// <param name="index">The index of the node.</param>
		/// <returns>The node at the specified index.</returns>
		public DiagramNode this[int index] 
		{ 
			get { return innerCollection[index]; }
		}

		// The Add method is not included because we do not want any direct manipulations with diagram nodes.
		// When a node is added to the diagram with any of the methods CreateNode, CreateLink, MoveTo, etc
		// it is automatically added to the collection.
	}

	/// <summary>
	/// ReadOnlyDiagramLinkCollection provides a readonly view to a DiargamLinkCollection.
	/// </summary>
	/// <remarks>
	/// ReadOnlyDiagramLinkCollection filters all non-read-only methods.
	/// </remarks>
	public class ReadOnlyDiagramLinkCollection : ReadOnlyCollection<DiagramLink>
	{
		private DiagramLinkCollection innerCollection;

		/// <summary>
		/// Creates a new instance of the ReadOnlyDiagramLinkCollection class.
		/// </summary>
		/// <param name="innerCollection"></param>
		public ReadOnlyDiagramLinkCollection(DiagramLinkCollection innerCollection)
			: base(innerCollection)
		{
			this.innerCollection = innerCollection;
		}

		/// <summary>
		/// Retrieves the index of a specified node in the collection.
		/// </summary>
		/// <param name="link">The node to find.</param>
		/// <returns>The index of the node.</returns>
		public int IndexOf(DiagramLink link)
		{
			return innerCollection.IndexOf(link);
		}

		/// <summary>
		/// Determines whether a node is present in the collection.
		/// </summary>
		/// <param name="link">The node in question</param>
		/// <returns>True if the node is present; False otherwise.</returns>
		public bool Contains(DiagramLink link)
		{
			return innerCollection.Contains(link);
		}

		/// <summary>
		/// Gets a node from the collection.
		/// </summary>
		/// <param name="index">The index of the node.</param>
		/// <returns>The node at the specified index.</returns>
		public DiagramLink this[int index] 
		{ 
			get { return innerCollection[index]; }
		}

		// The Add method is not included because we do not want any direct manipulations with diagram links.
		// When a link is added to the diagram with any of the methods CreateNode, CreateLink, MoveTo, etc
		// it is automatically added to the collection.
	}
}
