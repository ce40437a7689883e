/*
 * Gives typed collections binary persistence. Saving writes the item count and then one reference
 * per item. Loading reads the count, adds that many empty slots, and asks the context to load each
 * reference. Each loaded item later arrives through SetReference, and its refId selects the slot
 * it goes into.
 */
using System.IO;

namespace Obvebex.MindFusion.Diagramming
{
    public abstract class PersistableCollection<T> : CollectionBase<T>, IPersists
        where T: class
    {
        #region IItemPersists Members

        internal abstract int GetClassId();

        #endregion

        #region IPersists Members

        int IPersists.GetClassId()
        {
            return this.GetClassId();
        }

        void IPersists.SaveTo(BinaryWriter writer, PersistContext ctx)
        {
            this.SaveTo(writer, ctx);
        }

        void IPersists.LoadFrom(BinaryReader reader, PersistContext ctx)
        {
            this.LoadFrom(reader, ctx);
        }

        void IPersists.SetReference(int refId, object item, PersistContext ctx)
        {
            this.SetReference(refId, item);
        }

        #endregion

        #region IPersistable Members

        internal virtual void SaveTo(
            BinaryWriter writer,
            PersistContext ctx)
        {
            writer.Write(this.InnerList.Count);
            // The index k is passed as the refId, so loading can put each item back in its
            // original position.
            for (int k = 0; k < this.InnerList.Count; k++)
                ctx.SaveReference(this, (IPersists)this.InnerList[k], k);
        }

        internal virtual void LoadFrom(
            BinaryReader reader,
            PersistContext ctx)
        {
            int itemCount = reader.ReadInt32();
            // This assumes the list starts empty, because setting Capacity below the current Count
            // throws.
            this.InnerList.Capacity = itemCount;

            for (int k = 0; k < itemCount; k++)
            {
                // Adds a null slot, since T is a class, so that index k already exists when
                // SetReference fills it, even if that call comes later.
                this.InnerList.Add(default(T));
                ctx.LoadReference(this);
            }
        }

        internal virtual void SetReference(int refId, object item)
        {
            // Throws InvalidCastException if the item is not a T, and ArgumentOutOfRangeException
            // if refId is not an existing slot.
            this.InnerList[refId] = (T)item;
        }

        #endregion
    }
}
