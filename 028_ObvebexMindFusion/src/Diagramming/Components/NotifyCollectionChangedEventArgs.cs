using System;

namespace Obvebex.MindFusion.Diagramming.Components
{
    /// <summary>
    /// Represents a collection-changed event arguments.
    /// </summary>
    /// <typeparam name="T">Type of the collection items.</typeparam>
    public class NotifyCollectionChangedEventArgs<T> : EventArgs
    {
        /// <summary>
        /// Which item arrays are set depends on the action: Add sets only NewItems, Remove and
        /// Reset set only OldItems, Replace sets both.
        /// </summary>
        private NotifyCollectionChangedAction action;
        /// <summary>
        /// Null when the action adds no items; otherwise each array holds one item, except a Reset,
        /// which holds all removed items.
        /// </summary>
        private T[] newItems;
        private T[] oldItems;

        /// <summary>
        /// Creates a new instance of the class.
        /// </summary>
        public NotifyCollectionChangedEventArgs() 
        {
        }

        /// <summary>
        /// Gets the change action.
        /// </summary>
        public NotifyCollectionChangedAction Action
        {
            get { return action; }
            set { action = value; }
        }

        /// <summary>
        /// Gets the new items.
        /// </summary>
        public T[] NewItems
        {
            get { return newItems; }
            set { newItems = value; }
        }

        /// <summary>
        /// Gets the old items.
        /// </summary>
        public T[] OldItems
        {
            get { return oldItems; }
            set { oldItems = value; }
        }
	}
}
