using System;

namespace Obvebex.MindFusion.Scripting
{
    /// <summary>
    /// Represents a token recognized by the tokenizer.
    /// A token is a meaningful sequence of characters.
    /// </summary>
    internal class Token
    {
        private string text;       // keeps the token's text
        private TokenType type;    // defines token categories

        /// <summary>
        /// Initializes the token with the specified type and text.
        /// </summary>
        public Token(string text, TokenType type)
        {
            this.text = text;
            this.type = type;
        }

        /// <summary>
        /// Token's text.
        /// </summary>
        public string Text
        {
            get { return this.text; }
        }

        /// <summary>
        /// Gets or sets this token's type.
        /// </summary>
        public TokenType Type
        {
            get { return this.type; }
            // The setter is needed because the parser retypes an Identifier to FunctionCall on the
            // shared instance.
            set { this.type = value; }
        }

        /// <summary>
        /// Creates readable representation of the token.
        /// </summary>
        public override string ToString()
        {
            // For text abc of type Identifier this gives "abc" [Identifier].
            return string.Format("\"{0}\" [{1}]", this.text, this.type);
        }
    }
}
