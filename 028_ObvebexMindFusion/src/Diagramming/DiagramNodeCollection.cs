/*
 * Typed collection of diagram nodes; GetClassId returns 12 to mark it for persistence.
 */
namespace Obvebex.MindFusion.Diagramming
{
    public class DiagramNodeCollection : ItemCollectionBase<DiagramNode>
    {
        public DiagramNodeCollection()
            : base(false)
        {
        }

        internal DiagramNodeCollection(bool notifyParent)
            : base(notifyParent)
        {
        }

        #region IPersists Implementation

        internal override int GetClassId()
        {
            return 12;
        }
        #endregion

        /// <summary>
        /// Shallow copy: the new collection holds the same node references and is built with
        /// notifyParent false, whatever this one uses.
        /// </summary>
        public DiagramNodeCollection Clone()
        {
            DiagramNodeCollection collection = new DiagramNodeCollection();

            foreach (DiagramNode node in this)
                collection.Add(node);

            return collection;
        }
    }
}
