using System.Collections.Generic;

namespace Obvebex.MindFusion.Scripting
{
    /// <summary>
    /// Represents a node in the parse tree.
    /// </summary>
    internal class ParseTreeNode
    {
        private Token token;                       // the token from the token list
        private List<ParseTreeNode> children;      // child nodes

        /// <summary>
        /// Creates a parse node instance.
        /// </summary>
        public ParseTreeNode() : this(null)
        {
        }

        /// <summary>
        /// Creates a parse node instance.
        /// </summary>
        public ParseTreeNode(Token token)
        {
            // The token may be null, as for the document root. Children starts as an empty list
            // and is never null.
            this.token = token;
            this.children = new List<ParseTreeNode>();
        }

        /// <summary>
        /// List of child nodes.
        /// </summary>
        public List<ParseTreeNode> Children
        {
            // The live list is returned, and the parser adds to it and reorders it directly.
            get { return this.children; }
        }

        /// <summary>
        /// Current instance's token.
        /// </summary>
        public Token Token
        {
            get { return this.token; }
        }
    }
}
