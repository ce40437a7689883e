using Obvebex.MindFusion.Json;
using System;

namespace Obvebex.MindFusion.Diagramming
{
    /// <summary>
    /// Used as parameter of the OnJsonSerialize and OnJsonDeserialize events of the diagram.
    /// </summary>
    public class JsonSerializeTagEventArgs : EventArgs
    {
        private object item;
        private object tag;
        private JsonObject representation;
        private JsonPersistContext context;
        private bool handled;
        private string propertyName;

        /// <summary>
        /// Handled always starts false, so the diagram's own tag handling runs unless an event
        /// handler sets it to true.
        /// </summary>
        internal JsonSerializeTagEventArgs(object item, object tag, string propertyName, JsonObject obj, JsonPersistContext context)
        {
            this.item = item;
            this.tag = tag;
            representation = obj;
            this.context = context;
            this.propertyName = propertyName;
            this.handled = false;
        }

        /// <summary>
        /// Gets the diagram object (a node or link), being serialized or deserialized.
        /// </summary>
        public object Object
        {
            get { return item; }
        }

        /// <summary>
        /// Gets or sets the tag object of the node or link.
        /// </summary>
        public object Tag
        {
            // The setter lets a deserialization handler replace the tag with an object it rebuilds
            // from Representation.
            get { return tag; }
            set { tag = value; }
        }

        /// <summary>
        /// Gets or sets the JSON representation of the tag object.
        /// </summary>
        public JsonObject Representation
        {
            // A serialization handler may swap in a new JsonObject rather than filling the one
            // passed in.
            get { return representation; }
            set { representation = value; }
        }

        /// <summary>
        /// Gets or sets whether the serialization or deserialization operation has handled
        /// successfully the tag property. If this property is set to true, the diagram will
        /// not react to the OnSerialize or OnDeserialize events.
        /// </summary>
        public bool Handled
        {
            get { return handled; }
            set { handled = value; }
        }

        /// <summary>
        /// Gets the object, containing additional information about the
        /// deserialization process, the diagram being loaded and the version
        /// of the serialized diagram.
        /// </summary>
        public JsonPersistContext Context
        {
            get { return context; }
        }

        /// <summary>
        /// Gets the name of the property whose content is current being serialized or deserialized.
        /// </summary>
        public string PropertyName
        {
            // This tells apart different tag-like properties of the same item that go through one
            // event.
            get { return propertyName; }
        }
    }
}
