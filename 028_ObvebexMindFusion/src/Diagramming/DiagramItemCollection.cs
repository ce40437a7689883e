/*
 * Typed collection of diagram items; GetClassId returns 13 to mark it for persistence.
 */
namespace Obvebex.MindFusion.Diagramming
{
    public class DiagramItemCollection : ItemCollectionBase<DiagramItem>
    {
        public DiagramItemCollection()
            : base(false)
        {
        }

        internal DiagramItemCollection(bool notifyParent)
            : base(notifyParent)
        {
        }

        internal override int GetClassId()
        {
            return 13;
        }

        /// <summary>
        /// Shallow copy: the new collection holds the same item references and is built with
        /// notifyParent false.
        /// </summary>
        public DiagramItemCollection Clone()
        {
            DiagramItemCollection items = new DiagramItemCollection();

            foreach (DiagramItem item in this)
                items.Add(item);

            return items;
        }
    }
}
