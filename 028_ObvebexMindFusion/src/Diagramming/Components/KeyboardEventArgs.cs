/*
 * Event data for a keyboard notification about a component. One constructor carries a pressed key
 * with its modifier keys, and the other carries a typed character.
 */
namespace Obvebex.MindFusion.Diagramming.Components
{
    /// <summary>
    /// Event arguments for keyboard input.
    /// </summary>
    public class KeyboardEventArgs : ComponentEventArgs
    {
        public KeyboardEventArgs(ComponentBase component, Key key, Key modifiers) : base(component)
        {
            this.key = key;
            this.modifiers = modifiers;
        }

        /// <summary>
        /// This overload leaves Key and Modifiers at their default values, and the key overload
        /// leaves KeyChar at '\0'.
        /// </summary>
        public KeyboardEventArgs(ComponentBase component, char keyChar) : base(component)
        {
            this.keyChar = keyChar;
        }

        public Key Key
        {
            get
            {
                return key;
            }
        }

        public Key Modifiers
        {
            get
            {
                return modifiers;
            }
        }

        public char KeyChar
        {
            get
            {
                return keyChar;
            }
        }

        private Key key;
        private Key modifiers;
        private char keyChar;
    }
}
