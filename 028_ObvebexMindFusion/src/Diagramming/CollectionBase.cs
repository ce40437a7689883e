using System;
using System.Collections;
using System.Collections.Generic;

namespace Obvebex.MindFusion.Diagramming
{
	/// <summary>
	/// Exposes the IList interface as a base class for typed collections.
	/// </summary>
	public abstract class CollectionBase<T>: IList<T>
        where T: class
	{
        /// <summary>
        /// IList implements
        /// </summary>
        public abstract void Add(T item);

        ///<summary>
        ///Removes all objects from the CollectionBase instance.
        ///</summary>
        /// <seealso cref="System.Collections.IList.Clear"/>
        public abstract void Clear();

        /// <summary>
        /// Removes the specified item.
        /// </summary>
        public abstract bool Remove(T item);

        /// <summary>
        /// Whether this raises events or writes the list directly is left to derived classes.
        /// </summary>
        public abstract void Insert(int index, T item);

        /// <summary>
        /// Removes the item at the specified index.
        /// </summary>
        /// <param name="index">The index of the item to remove.</param>
        public abstract void RemoveAt(int index);

        #region IEnumerable<T> Members

        /// <summary>
        /// Provides a generic enumerator.
        /// </summary>
        /// <returns>The enumerator.</returns>
        public IEnumerator<T> GetEnumerator()
        {
            // Enumeration follows List<T> rules: changing the list during a foreach throws
            // InvalidOperationException.
            return (IEnumerator<T>)this.InnerList.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        /// <summary>
        /// Provides an enumerator.
        /// </summary>
        /// <returns>The enumerator.</returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion

        #region ICollection<T> Members

        /// <summary>
        /// Returns whether the collection contains a specific item.
        /// </summary>
        /// <param name="item">the item to search for.</param>
        /// <returns>True if found, false otherwise.</returns>
        public bool Contains(T item)
        {
            // Lookup uses T's default equality.
            return this.InnerList.Contains(item);
        }

        /// <summary>
        /// Copies the items to an external array, with an optional offset.
        /// </summary>
        /// <param name="array">The array to copy to.</param>
        /// <param name="arrayIndex">The start index in the external array from where the items are to be copied.</param>
        public void CopyTo(T[] array, int arrayIndex)
        {
            this.InnerList.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Sorts the collection and moves the items accordingly.
        /// </summary>
        /// <param name="comparer">The comparer to invoke in order to perform the sort.</param>
        public void Sort(IComparer<T> comparer)
        {
            // List<T>.Sort is not stable, so items that compare equal may swap places.
            this.InnerList.Sort(comparer);
        }

        /// <summary>
        /// Sorts the collection and moves the items accordingly.
        /// </summary>
        /// <param name="comparison">The comparison that performs the sort.</param>
        public void Sort(Comparison<T> comparison)
        {
            this.InnerList.Sort(comparison);
        }

        /// <summary>
        /// Gets the number of items in the collection.
        /// </summary>
        public int Count
        {
            get { return this.InnerList.Count; }
        }

        /// <summary>
        /// Indicates whether the collection is a read-only collection. 
        /// </summary>
        public bool IsReadOnly
        {
            get { return false; }
        }
        #endregion

        #region IList<T> Members

        public int IndexOf(T item)
        {
            return this.InnerList.IndexOf(item);
        }

        /// <summary>
        /// The setter writes straight to the list, bypassing any Add or Insert override and its
        /// notifications.
        /// </summary>
        public T this[int index]
        {
            get
            {
                return this.InnerList[index];
            }
            set
            {
                this.InnerList[index] = value;
            }
        }

        /// <summary>
        /// Derived classes that write here directly skip any events their public members raise.
        /// </summary>
        protected List<T> InnerList = new List<T>();
        #endregion
    }
}
