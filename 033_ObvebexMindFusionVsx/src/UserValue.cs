/*
 * Holds one named user cell: an optional Id, a name, a stored value read from stencil XML or the
 * internal layouts, and a local override that takes precedence when read through Value.
 * Serialization, cloning, ToString and InvalidateFormulas all work on the stored value, while
 * ResetLocalValues drops the override.
 */
using System;
using System.Xml;
using System.Globalization;
using System.IO;

namespace Obvebex.MindFusion.Vsx
{
    public class UserValue
    {
        private object value;
        /// <summary>
        /// Override set through Value; no method here writes it out.
        /// </summary>
        private object valueLocal;

        public override string ToString()
        {
            return String.Format("{0}={1}", Name, value);
        }

        /// <summary>
        /// The clone starts without an override, and a stored Formula goes through CloneValue
        /// instead of being shared by reference.
        /// </summary>
        internal UserValue Clone()
        {
            UserValue clone = new UserValue();
            clone.Name = Name;
            clone.Id = Id;
            clone.value = Utilities.CloneValue(value);
            return clone;
        }

        internal void LoadFromXml(XmlElement userElement, XmlNamespaceManager ns)
        {
            XmlAttribute nameAttr = userElement.Attributes["NameU"];
            // Name stays null when the NameU attribute is absent.
            if (nameAttr != null)
                Name = nameAttr.Value;

            XmlAttribute iDAttr = userElement.Attributes["ID"];
            if (iDAttr != null)
            {
                int index;
                // Id stays null when ID is missing or not an integer.
                if (int.TryParse(iDAttr.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out index))
                    Id = index;
            }

            XmlNode valueElem = userElement.SelectSingleNode("vdx:Value", ns);
            value = Utilities.ValueFromElement(valueElem);
        }

        internal void SaveTo(XmlElement element)
        {
            // A null Id or Name is left out as an attribute, and LoadFrom then leaves it unset.
            if (Id.HasValue)
                element.SetAttribute("Id", System.Convert.ToString(Id.Value, CultureInfo.InvariantCulture));

            if (Name != null)
                element.SetAttribute("Name", Name);

            Utilities.WriteValue(element, "Value", value);
        }

        internal void LoadFrom(XmlElement element)
        {
            string id = element.GetAttribute("Id");
            if (!string.IsNullOrEmpty(id))
                Id = System.Convert.ToInt32(id, CultureInfo.InvariantCulture);

            if (element.HasAttribute("Name"))
                Name = element.GetAttribute("Name");

            value = Utilities.ReadValue(element, "Value");
        }

        internal void SaveTo(BinaryWriter writer)
        {
            // The order Id, Name, value must match LoadFrom, and the marker bytes keep a null Id
            // or Name distinct from 0 or an empty string.
            Utilities.WriteIntValue(writer, Id);
            Utilities.WriteStringValue(writer, Name);
            Utilities.WriteValue(writer, value);
        }

        internal void LoadFrom(BinaryReader reader, int version)
        {
            Id = Utilities.ReadIntValue(reader);
            Name = Utilities.ReadStringValue(reader);
            value = Utilities.ReadValue(reader);
        }

        internal void SaveLocalState(BinaryWriter writer)
        {
            // Writes the stored value alone, without Id or Name, so LoadLocalState expects an
            // object that already has those.
            Utilities.WriteValue(writer, value);
        }

        internal void LoadLocalState(BinaryReader reader, int version)
        {
            value = Utilities.ReadValue(reader);
        }

        internal void ResetLocalValues()
        {
            valueLocal = null;
        }

        internal void InvalidateFormulas()
        {
            // Only the stored value is checked; an override is left as it is.
            if (value is Formula)
                ((Formula)value).Invalidate();
        }


        public string Name { get; private set; }

        public int? Id { get; private set; }

        public object Value
        {
            // A null override falls back to the stored value, so assigning null undoes an earlier
            // assignment: with a stored 5.0, setting "x" makes Value return "x", and setting null
            // makes it return 5.0 again.
            get { return valueLocal != null ? valueLocal : value; }
            set { valueLocal = value; }
        }
    }
}
