/*
 * Typed collection of diagram links; GetClassId returns 10 to mark it for persistence.
 */
namespace Obvebex.MindFusion.Diagramming
{
    public class DiagramLinkCollection : ItemCollectionBase<DiagramLink>
    {
        public DiagramLinkCollection() 
            : base(false)
        {
        }

        internal DiagramLinkCollection(bool notifyParent) 
            : base(notifyParent)
        {
        }

        internal override int GetClassId()
        {
            return 10;
        }

        /// <summary>
        /// Shallow copy: the new collection holds the same link references and is built with
        /// notifyParent false.
        /// </summary>
        public DiagramLinkCollection Clone()
        {
            DiagramLinkCollection collection = new DiagramLinkCollection();

            foreach (DiagramLink link in this)
                collection.Add(link);

            return collection;
        }
    }
}
