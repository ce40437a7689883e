using System;
using System.Collections;
using System.Collections.Generic;

namespace Obvebex.MindFusion.Diagramming
{
	/// <summary>
	/// While notifyParent is true, Add, Insert, Remove, RemoveAt and Clear leave the list untouched
	/// and only raise events. The list changes only if a handler changes it.
	/// </summary>
	public class GroupCollection: PersistableCollection<Group>
	{
        protected bool notifyParent;
        protected GroupEventArgs groupEventArgs;

        /// <summary>
        /// Creates an empty collection.
        /// </summary>
        public GroupCollection()
        {
            // defaults to false - used when creating new copy
            this.NotifyParent = false;
        }

        internal GroupCollection(bool notifyParent)
        {
            this.NotifyParent = notifyParent;
        }

        /// <summary>
        /// Identifies this collection in binary files and must stay unchanged.
        /// </summary>
        internal override int GetClassId()
        {
            return 14;
        }

        /// <summary>
        /// Shallow copy with notifications off, so each Add goes straight into the list.
        /// </summary>
        public GroupCollection Clone()
        {
            GroupCollection collection = new GroupCollection();

            foreach (Group group in this)
                collection.Add(group);

            return collection;
        }

        #region IList implementation

        /// <summary>
        /// Adds a group to the collection.
        /// </summary>
        /// <param name="group">The group to add.</param>
        public override void Add(Group group)
        {
            this.Add(group, this.notifyParent);
        }

        internal void Add(Group group, bool raiseEvents)
        {
            if (raiseEvents)
                this.RaiseAdding(group);
            else
                this.InnerList.Add(group);
        }

        /// <summary>
        /// Inserts a group at a specific index.
        /// </summary>
        /// <param name="index">The index to insert the group at.</param>
        /// <param name="group">The group to insert.</param>
        public override void Insert(int index, Group group)
        {
            this.Insert(index, group, this.notifyParent);
        }

        internal void Insert(int index, Group group, bool raiseEvents)
        {
            if (raiseEvents)
                this.RaiseInserting(group, index);
            else
                this.InnerList.Insert(index, group);
        }

        /// <summary>
        /// Gets a group at a specific index.
        /// </summary>
        /// <param name="index">The index of the group to return.</param>
        /// <returns>The requested group.</returns>
        public Group GetAt(int index)
        {
            // An index at or past Count returns null. A negative index still throws from the list.
            if (index >= this.Count)
                return null;
            else
                return this.InnerList[index];
        }

        /// <summary>
        /// Removes a specific group from the collection.
        /// </summary>
        /// <param name="group">The group to remove.</param>
        public override bool Remove(Group group)
        {
            return this.Remove(group, this.notifyParent);
        }

        internal bool Remove(Group group, bool raiseEvents)
        {
            if (raiseEvents)
            {
                // With events on, the result is true whether or not a handler actually removed the
                // group.
                this.RaiseRemoving(group);
                return true;
            }
            else
                return this.InnerList.Remove(group);
        }

        /// <summary>
        /// Removes the group at a specific index.
        /// </summary>
        /// <param name="index">The index of the group to remove.</param>
        public override void RemoveAt(int index)
        {
            this.RemoveAt(index, this.notifyParent);
        }

        internal void RemoveAt(int index, bool raiseEvents)
        {
            // this[index] throws for an out-of-range index before any event is raised.
            if (raiseEvents)
                this.RaiseRemoving(this[index]);
            else
                this.InnerList.RemoveAt(index);
        }

        /// <summary>
        /// Removes all groups from the collection.
        /// </summary>
        public override void Clear()
        {
            this.Clear(this.notifyParent);
        }

        internal void Clear(bool raiseEvents)
        {
            // Clearing carries no group, only EventArgs.Empty.
            if (raiseEvents)
                this.Clearing(this, EventArgs.Empty);
            else
                this.InnerList.Clear();
        }

        protected void RaiseAdding(Group group)
        {
            // One args object is reused for every event. Index -1 marks add and remove, and the
            // group is reset to null after the handlers return, so handlers must not keep the
            // args.
            this.groupEventArgs.SetGroup(group);
            this.groupEventArgs.SetIndex(-1);
            this.Adding(this, this.groupEventArgs);
            this.groupEventArgs.SetGroup(null);
        }

        protected void RaiseInserting(Group group, int index)
        {
            this.groupEventArgs.SetGroup(group);
            this.groupEventArgs.SetIndex(index);
            this.Inserting(this, this.groupEventArgs);
            this.groupEventArgs.SetGroup(null);
        }

        protected void RaiseRemoving(Group group)
        {
            this.groupEventArgs.SetGroup(group);
            this.groupEventArgs.SetIndex(-1);
            this.Removing(this, this.groupEventArgs);
            this.groupEventArgs.SetGroup(null);
        }

        internal event EventHandler<GroupEventArgs> Adding;
        internal event EventHandler<GroupEventArgs> Inserting;
        internal event EventHandler<GroupEventArgs> Removing;
        internal event EventHandler Clearing;

        internal bool NotifyParent
        {
            get
            {
                return this.notifyParent;
            }
            set
            {
                notifyParent = value;
                // The args object exists only while notifications are on. Every assignment
                // replaces it.
                groupEventArgs = (notifyParent) ? new GroupEventArgs(null) : null;
            }
        }

        #endregion
    }
}
