using System;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Obvebex.MindFusion.Diagramming.Components
{
    /// <summary>
    /// Represents a collection that raises change events.
    /// </summary>
    /// <typeparam name="T">Type of the collection items.</typeparam>
    public class ObservableCollection<T> : Collection<T>
    {
        /// <summary>
        /// Creates a new instance of the class.
        /// </summary>
        public ObservableCollection()
        {
        }

        /// <summary>
        /// Creates a new instance of the class.
        /// </summary>
        /// <param name="items">Collection items to add.</param>
        public ObservableCollection(ICollection<T> items)
        {
            // Items go through Add, so the event is raised once per item; nobody can be subscribed
            // yet during construction.
            AddRange(items);
        }

        /// <summary>
        /// Adds the items of the specified collection.
        /// </summary>
        /// <param name="items">Items to add.</param>
        public void AddRange(ICollection<T> items)
        {
            foreach (T item in items)
            {
                Add(item);
            }
        }

        /// <summary>
        /// Occurs when an item has been added, removed or replaced in the collection.
        /// </summary>
        public event EventHandler<NotifyCollectionChangedEventArgs<T>> CollectionChanged;

        /// <summary>
        /// Inserts an item at the specified index.
        /// </summary>
        /// <param name="index">Index of the item.</param>
        /// <param name="item">Collection item.</param>
        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);

            NotifyCollectionChangedEventArgs<T> e = new NotifyCollectionChangedEventArgs<T>();
            e.Action = NotifyCollectionChangedAction.Add;
            e.NewItems = new T[] { item };
            OnCollectionChanged(e);
        }

        /// <summary>
        /// Removes an item at the specified index.
        /// </summary>
        /// <param name="index">Index of the item.</param>
        protected override void RemoveItem(int index)
        {
            // The item is captured before removal because the index no longer refers to it
            // afterwards.
            T item = this[index];

            base.RemoveItem(index);

            NotifyCollectionChangedEventArgs<T> e = new NotifyCollectionChangedEventArgs<T>();
            e.Action = NotifyCollectionChangedAction.Remove;
            e.OldItems = new T[] { item };
            OnCollectionChanged(e);
        }

        /// <summary>
        /// Sets a new value to the item at the specified index.
        /// </summary>
        /// <param name="index">Index of the item.</param>
        /// <param name="item">Collection item.</param>
        protected override void SetItem(int index, T item)
        {
            // The replaced item is captured first so that handlers receive both the old and the
            // new item.
            T oldItem = this[index];

            base.SetItem(index, item);

            NotifyCollectionChangedEventArgs<T> e = new NotifyCollectionChangedEventArgs<T>();
            e.Action = NotifyCollectionChangedAction.Replace;
            e.NewItems = new T[] { item };
            e.OldItems = new T[] { oldItem };
            OnCollectionChanged(e);
        }

        /// <summary>
        /// Removes all items from the collection.
        /// </summary>
        protected override void ClearItems()
        {
            // A snapshot is taken before clearing so Reset handlers still receive the removed
            // items; an empty collection gives an empty array.
            T[] oldItems = new T[Count];
            CopyTo(oldItems, 0);

            base.ClearItems();

            NotifyCollectionChangedEventArgs<T> e = new NotifyCollectionChangedEventArgs<T>();
            e.Action = NotifyCollectionChangedAction.Reset;
            e.OldItems = oldItems;
            OnCollectionChanged(e);
        }

        /// <summary>
        /// Raises the CollectionChanged event.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs<T> e)
        {
            // Raised only after the base list has changed, so handlers see the collection in its
            // updated state.
            if (CollectionChanged != null)
                CollectionChanged(this, e);
        }
    }
}
