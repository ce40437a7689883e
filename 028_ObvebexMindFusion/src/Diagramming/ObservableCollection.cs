using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace Obvebex.MindFusion.Diagramming
{
	/// <summary>
	/// Represents a generic collection that notifies observers
	/// when its items have changed.
	/// </summary>
	/// <typeparam name="T">The type of items contained in the collection.</typeparam>
	public class ObservableCollection<T> : Collection<T>, INotifyCollectionChanged
	{
		#region ObservableCollection<T> Members

		/// <summary>
		/// Creates a new instance of the ObservableCollection class.
		/// </summary>
		public ObservableCollection()
		{
		}

		/// <summary>
		/// Creates a new instance of the ObservableCollection class.
		/// </summary>
		public ObservableCollection(ICollection<T> items)
		{
			AddRange(items);
		}

		/// <summary>
		/// Adds new items to the collection.
		/// </summary>
        public void AddRange(ICollection<T> items)
		{
			// Each item goes through Add, so one CollectionChanged event is raised per item, not
			// one for the range.
			foreach(T item in items)
				Add(item);
		}

		/// <summary>
		/// Occurs when the collection changes.
		/// </summary>
		public event EventHandler<NotifyCollectionChangedEventArgs<T>> CollectionChanged;
		event EventHandler<NotifyCollectionChangedEventArgs> INotifyCollectionChanged.CollectionChanged
		{
			// The non-generic interface event is stored separately and receives an untyped copy of
			// each notification.
			add { collectionChanged += value; }
			remove { collectionChanged -= value; }
		}
		EventHandler<NotifyCollectionChangedEventArgs> collectionChanged;

		#endregion

		#region Collection<T> Members

		/// <summary>
		/// Inserts a new item.
		/// </summary>
		/// <param name="index">The index where to insert the item.</param>
		/// <param name="item">The new item.</param>
		protected override void InsertItem(int index, T item)
		{
			base.InsertItem(index, item);
            NotifyCollectionChangedEventArgs<T> e =
				new NotifyCollectionChangedEventArgs<T>();
			e.Action = NotifyCollectionChangedAction.Add;
			e.NewItems = new [] { item };
			OnCollectionChanged(e);
		}

		/// <summary>
		/// Removes an item.
		/// </summary>
		/// <param name="index">The index of the item to remove.</param>
		protected override void RemoveItem(int index)
		{
			// The item is read before removal so it can be reported in OldItems.
			T item = this[index];
			base.RemoveItem(index);
            NotifyCollectionChangedEventArgs<T> e =
				new NotifyCollectionChangedEventArgs<T>();
			e.Action = NotifyCollectionChangedAction.Remove;
			e.OldItems = new [] { item };
			OnCollectionChanged(e);
		}

		/// <summary>
		/// Changes a value.
		/// </summary>
		/// <param name="index">The index of the item to change.</param>
		/// <param name="item">Specifies new value for the item.</param>
		protected override void SetItem(int index, T item)
		{
			T old = this[index];
			base.SetItem(index, item);
			NotifyCollectionChangedEventArgs<T> e =
				new NotifyCollectionChangedEventArgs<T>();
			e.Action = NotifyCollectionChangedAction.Replace;
			e.NewItems = new [] { item };
			e.OldItems = new [] { old };
			OnCollectionChanged(e);
		}

		/// <summary>
		/// Removes all items.
		/// </summary>
		protected override void ClearItems()
		{
			// Items are copied before clearing because Reset here reports the removed items in
			// OldItems; an empty collection reports an empty array.
			T[] items = new T[Count];
			CopyTo(items, 0);
			base.ClearItems();
			NotifyCollectionChangedEventArgs<T> e =
				new NotifyCollectionChangedEventArgs<T>();
			e.Action = NotifyCollectionChangedAction.Reset;
			e.OldItems = items;
			OnCollectionChanged(e);
		}

		/// <summary>
		/// Raises the <see cref="CollectionChanged"/> event.
		/// </summary>
		/// <param name="e">An <see cref="NotifyCollectionChangedEventArgs"/> object.</param>
		protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs<T> e)
		{
			// Generic subscribers are notified before interface subscribers.
			if (CollectionChanged != null)
				CollectionChanged(this, e);
			if (collectionChanged != null)
				collectionChanged(this, new NotifyCollectionChangedEventArgs(e.Action,
					e.OldItems, e.NewItems));
		}

		#endregion
	}

	/// <summary>
	/// Occurs when the contents of an <see cref="ObservableCollection&lt;T&gt;"/>
	/// object changes.
	/// </summary>
	/// <typeparam name="T">The type of an item stored in the collection.</typeparam>
	public class NotifyCollectionChangedEventArgs<T> : EventArgs
	{
		#region Members

		/// <summary>
		/// Creates a new instance of the NotifyCollectionChangedEventArgs class.
		/// </summary>
		public NotifyCollectionChangedEventArgs()
		{
		}

		NotifyCollectionChangedAction action;
		/// <summary>
		/// Gets or sets an action.
		/// </summary>
		public NotifyCollectionChangedAction Action
		{
			get
			{
				return action;
			}
			set
			{
				action = value;
			}
		}

		T[] newItems;
		/// <summary>
		/// Gets or sets the new items.
		/// </summary>
		public T[] NewItems
		{
			get
			{
				return newItems;
			}
			set
			{
				newItems = value;
			}
		}

		T[] oldItems;
		/// <summary>
		/// Gets or sets the old items.
		/// </summary>
		public T[] OldItems
		{
			get
			{
				return oldItems;
			}
			set
			{
				oldItems = value;
			}
		}

		#endregion
	}

	class NotifyCollectionChangedEventArgs : EventArgs
	{
		public NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction action,
			System.Collections.IList oldItems, System.Collections.IList newItems)
		{
			this.action = action;
			this.oldItems = oldItems;
			this.newItems = newItems;
		}

		public NotifyCollectionChangedAction Action
		{
			get
			{
				return action;
			}
		}

		public System.Collections.IList NewItems
		{
			get
			{
				return newItems;
			}
		}

		public System.Collections.IList OldItems
		{
			get
			{
				return oldItems;
			}
		}

		NotifyCollectionChangedAction action;
		System.Collections.IList newItems;
		System.Collections.IList oldItems;
	}
}
