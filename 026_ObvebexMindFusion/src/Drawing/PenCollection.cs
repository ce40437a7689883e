using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using SysDrawing = System.Drawing;

namespace Obvebex.MindFusion.Drawing
{
    /// <summary>
    /// Represents the method that will handle the <see cref="PenCollection.PenAdded"/> event.
    /// </summary>
    public delegate void PenAddedEventHandler(object sender, PenEventArgs e);

    /// <summary>
    /// Represents the method that will handle the <see cref="PenCollection.PenRemoved"/> event.
    /// </summary>
    public delegate void PenRemovedEventHandler(object sender, PenEventArgs e);

    /// <summary>
    /// Represents the method that will handle the <see cref="PenCollection.PenChanged"/> event.
    /// </summary>
    public delegate void PenChangedEventHandler(object sender, PenEventArgs e);

    /// <summary>
    /// A list of Pen objects that raises PenAdded, PenRemoved and PenChanged before each change
    /// made through its typed members. Changes made through IList or Clear bypass these members and
    /// raise no events.
    /// </summary>
    [TypeConverter(typeof(Obvebex.MindFusion.Drawing.Design.PenCollectionTypeConverter))]
    public class PenCollection : CollectionBase, ICloneable
    {
        #region Constructors
        public PenCollection()
        {
        }

        public PenCollection(string representation)
        {
            // Null or empty text gives an empty collection.
            if (string.IsNullOrEmpty(representation))
                this.InnerList.Clear();
            else
            {
                // Entries are split on ',', so no stored pen text may contain a comma. An entry
                // with an unknown prefix is added as null.
                string[] items = representation.Split(new char[] { ',' });
                foreach (string s in items)
                    this.InnerList.Add(GraphicObject.Deserialize(s));
            }
        }
        #endregion

        #region ICloneable Members
        ///<inheritdoc/>
        public object Clone()
        {
            PenCollection clone = new PenCollection();

            // The clone holds the same Pen instances, not copies, and it has none of the event
            // subscribers.
            foreach (Pen p in this.InnerList)
                clone.InnerList.Add(p);

            return clone;
        }
        #endregion

        /// <summary>
        /// Occurs when a <see cref="Pen"/> is added to the collection.
        /// </summary>
        public event PenAddedEventHandler PenAdded;

        /// <summary>
        /// Occurs when a <see cref="Pen"/> is removed from the collection.
        /// </summary>
        public event PenRemovedEventHandler PenRemoved;

        /// <summary>
        /// Occurs when a <see cref="Pen"/> is changed.
        /// </summary>
        public event PenChangedEventHandler PenChanged;

        /// <summary>
        /// Inserts a <see cref="Pen"/> to the collection.
        /// </summary>
        public int Add(Pen value)
        {
            // The event fires before the list changes, so handlers see the old contents. An
            // exception thrown by a handler stops the add.
            PenEventArgs e = new PenEventArgs(value);
            OnPenAdded(e);
            return this.InnerList.Add(value);
        }

        /// <summary>
        /// Removes the specified <see cref="Pen"/> from the collection.
        /// </summary>
        public void Remove(Pen value)
        {
            PenEventArgs e = new PenEventArgs(value);
            // This is raised even when the pen is not in the list.
            OnPenRemoved(e);
            // ArrayList.Remove matches with Equals and removes only the first match.
            this.InnerList.Remove(value);
        }

        /// <summary>
        /// Removes the <see cref="Pen"/> at the specified index from the collection.
        /// </summary>
        public void RemoveAt(int index)
        {
            // An out-of-range index raises no event. InnerList.RemoveAt then throws
            // ArgumentOutOfRangeException.
            if (index < this.InnerList.Count && index >= 0)
            {
                Pen p = this.InnerList[index] as Pen;
                PenEventArgs e = new PenEventArgs(p);
                OnPenRemoved(e);
            }

            this.InnerList.RemoveAt(index);
        }

        /// <summary>
        /// Determines if the collection contains the specified <see cref="Pen"/>.
        /// </summary>
        public bool Contains(Pen value)
        {
            return this.InnerList.Contains(value);
        }

        /// <summary>
        /// Determines the index of the specified <see cref="Pen"/> object in the collection.
        /// </summary>
        public int IndexOf(Pen value)
        {
            return this.InnerList.IndexOf(value);
        }

        /// <summary>
        /// Adds the specified <see cref="Pen"/> at the specified index to the collection.
        /// </summary>
        public void Insert(int index, Pen value)
        {
            PenEventArgs e = new PenEventArgs(value);
            OnPenAdded(e);

            this.InnerList.Insert(index, value);
        }

        /// <summary>
        /// Gets/Sets the <see cref="Pen"/> at the specified index.
        /// </summary>
        public Pen this[int index]
        {
            get { return this.InnerList[index] as Pen; }
            set
            {
                Pen p = this.InnerList[index] as Pen;
                // This is a reference comparison. Assigning the same instance raises nothing,
                // while a distinct but equal pen still raises PenChanged with the new pen.
                if ((object)p != (object)value)
                {
                    PenEventArgs e = new PenEventArgs(value);
                    OnPenChanged(e);
                }

                this.InnerList[index] = value;
            }
        }

        #region Events invokers
        /// <summary>
        /// Raises the <see cref="PenAdded"/> event.
        /// </summary>
        /// <param name="e">An <see cref="PenEventArgs"/> that contains the event data.</param>
        protected virtual void OnPenAdded(PenEventArgs e)
        {
            // Copying to a local makes the null check and the call use the same delegate, even if
            // a handler unsubscribes in between.
            PenAddedEventHandler handler = PenAdded;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Raises the <see cref="PenChanged"/> event.
        /// </summary>
        /// <param name="e">An <see cref="PenEventArgs"/> that contains the event data.</param>
        protected virtual void OnPenChanged(PenEventArgs e)
        {
            PenChangedEventHandler handler = PenChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Raises the <see cref="PenRemoved"/> event.
        /// </summary>
        /// <param name="e">An <see cref="PenEventArgs"/> that contains the event data.</param>
        protected virtual void OnPenRemoved(PenEventArgs e)
        {
            PenRemovedEventHandler handler = PenRemoved;
            if (handler != null)
            {
                handler(this, e);
            }
        }
        #endregion 
    }
}
