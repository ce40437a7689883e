/*
 * Holds one named shape property whose value is a formula or a constant, plus a separate local
 * override of value and format that wins on read. The base data is loaded from VDX XML or from
 * this library's own XML and binary layouts and saved back to the latter two. SaveLocalState,
 * LoadLocalState and ResetLocalValues work only on the overrides, so a caller can keep user edits
 * apart from the loaded definition.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml;

namespace Obvebex.MindFusion.Vsx
{
	/// <summary>
	/// Represents a shape property.
	/// </summary>
	/// <remarks>
	/// Property values could be constant or formulas.
	/// </remarks>
	public class Property
	{
		#region constructor
		internal Property()
		{
		}
		#endregion
		
		#region object overrides
		/// <summary>
		/// Returns a string that represents the current object.
		/// </summary>
		/// <returns>A string that represents the current object.</returns>
		public override string ToString()
		{
			// Shows the loaded value, not a local override.
			return string.Format("{0}={1}", Name, value);
		}
		#endregion

		#region methods
		/// <summary>
		/// The copy gets the loaded id, name, format and value but no local overrides.
		/// </summary>
		internal Property Clone()
		{
			var result = new Property();
			result.Id = Id;
			result.Name = Name;
			result.format = format;
			result.value = Utilities.CloneValue(value);

			return result;
		}

		internal void LoadFromXml(XmlElement propertyElement, XmlNamespaceManager ns)
		{
			XmlAttribute nameAttr = propertyElement.Attributes["NameU"];
			if (nameAttr != null)
				Name = nameAttr.Value;

			XmlAttribute idAttr = propertyElement.Attributes["ID"];
			if (idAttr != null)
			{
				int idValue;
				if (int.TryParse(idAttr.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out idValue))
					Id = idValue;
			}

			object value = null;
			var valueNode = propertyElement.SelectSingleNode("vdx:Value", ns);

			// An F attribute makes the value a formula; otherwise Unit picks the type,
			// case-insensitively: bool maps the text "0" to false and any other text to true, str
			// keeps the text, any other unit leaves the value null, and no Unit at all keeps the
			// raw text.
			XmlAttribute valueFormula = valueNode.Attributes["F"];
			if (valueFormula != null)
				value = Formula.FromXml(valueNode);
			else
			{
				XmlAttribute valueUnit = valueNode.Attributes["Unit"];
				if (valueUnit != null)
				{
					switch (valueUnit.Value.ToLower())
					{
						case "bool":
							value = (valueNode.InnerXml == "0" ? false : true);
							break;

						case "str":
							value = valueNode.InnerXml;
							break;
					}
				}
				else
					value = valueNode.InnerXml;
			}

			this.value = value;

			var formatNode = propertyElement.SelectSingleNode("vdx:Format", ns);
			if (formatNode != null)
				format = formatNode.InnerXml;
		}

		internal void SaveTo(XmlElement element)
		{
			// Id, Name and Format are written only when set, and LoadFrom below reads each back
			// only when present, so unset members stay null after a round trip.
			if (Id.HasValue)
				element.SetAttribute("Id", Convert.ToString(Id.Value, CultureInfo.InvariantCulture));
			if (Name != null)
				element.SetAttribute("Name", Name);
			if (format != null)
				element.SetAttribute("Format", format);

			Utilities.WriteValue(element, "Value", value);
		}

		internal void LoadFrom(XmlElement element)
		{
			string idAttr = element.GetAttribute("Id");
			if (!string.IsNullOrEmpty(idAttr))
				Id = Convert.ToInt32(idAttr, CultureInfo.InvariantCulture);
			if (element.HasAttribute("Name"))
				Name = element.GetAttribute("Name");
			if (element.HasAttribute("Format"))
				format = element.GetAttribute("Format");

			value = Utilities.ReadValue(element, "Value");
		}

		internal void SaveTo(BinaryWriter writer)
		{
			// Field order here must match LoadFrom(BinaryReader) exactly, since the reader has no
			// markers to resynchronize.
			Utilities.WriteIntValue(writer, Id);
			Utilities.WriteStringValue(writer, Name);
			Utilities.WriteStringValue(writer, this.format);
			Utilities.WriteValue(writer, value);
		}

		internal void LoadFrom(BinaryReader reader, int version)
		{
			Id = Utilities.ReadIntValue(reader);
			Name = Utilities.ReadStringValue(reader);
			this.format = Utilities.ReadStringValue(reader);
			this.value = Utilities.ReadValue(reader);
		}

		internal void SaveLocalState(BinaryWriter writer)
		{
			// Only the overrides are stored, in the order LoadLocalState reads them.
			Utilities.WriteValue(writer, this.valueLocal);
			Utilities.WriteStringValue(writer, this.formatLocal);
		}

		internal void LoadLocalState(BinaryReader reader, int version)
		{
			this.valueLocal = Utilities.ReadValue(reader);
			this.formatLocal = Utilities.ReadStringValue(reader);
		}

		internal void ResetLocalValues()
		{
			this.valueLocal = null;
			this.formatLocal = null;
		}

		internal void InvalidateFormulas()
		{
			if (value is Formula)
				((Formula)value).Invalidate();
		}
		#endregion

		#region properties
		/// <summary>
		/// Gets the name of this property.
		/// </summary>
		public string Name { get; private set; }
		/// <summary>
		/// Gets the identifier of this property.
		/// </summary>
		public int? Id { get; private set; }

		/// <summary>
		/// Gets the value of this property.
		/// </summary>
		public object Value 
		{ 
			get 
			{
				// A null override falls through to the loaded value; the setter writes only the
				// override, and ResetLocalValues restores the loaded value by nulling it.
				if (this.valueLocal != null)
					return this.valueLocal; 
				return this.value;
			}
			set
			{
				this.valueLocal = value;
			}
		}

		/// <summary>
		/// Gets a format string that can be used to format the value of this property.
		/// </summary>
		/// <remarks>
		/// Typically this property is used with .NET enumerations.
		/// </remarks>
		public string Format 
		{ 
			get
			{
				if (this.formatLocal != null)	
					return this.formatLocal;
				return this.format;
			}
			set
			{
				this.formatLocal = value;
			}
		}
		
		object value;
		string format;

		object valueLocal;
		string formatLocal;
		#endregion
	}
}
