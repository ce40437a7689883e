using System;
namespace Obvebex.Common.Graph
{
    #region Data Structure
    public class NodeList<T> : System.Collections.ObjectModel.Collection<Node<T>>
    {
        public NodeList() : base() { }

        /// <summary>
        /// Fills the list with default (null) entries, so the count equals initialSize before any
        /// real node is set.
        /// </summary>
        public NodeList(int initialSize)
        {
            // Add the specified number of items
            for (int i = 0; i < initialSize; i++)
                Items.Add(default(Node<T>));
        }

        /// <summary>
        /// Returns the first node whose value equals the given value, or null if none does. A null
        /// entry in the list throws here, which includes the placeholders added by the sized
        /// constructor.
        /// </summary>
        public Node<T> FindByValue(T value)
        {
            // search the list for the value
            foreach (Node<T> node in Items)
                if (node.Value.Equals(value))
                    return node;

            // if we reached here, we didn't find a matching node
            return null;
        }
    }
    #endregion
}
