using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Obvebex.MindFusion.Vsx
{
	/// <summary>
	/// Represents a VDX master that contains a set of shapes.
	/// </summary>
	/// <typeparam name="TColor">The type that represents a color on this platform.</typeparam>
	/// <typeparam name="TImage">The type that represents an image on this platform.</typeparam>
	public class Master<TColor, TImage> where TColor : struct
	{
		#region constructors
		/// <summary>
		/// The stencil is kept so that images can be read and written through it, and it is passed
		/// on to every shape created during loading.
		/// </summary>
		internal Master(Stencil<TColor, TImage> stencil)
		{
			this.stencil = stencil;
			Shapes = new List<Shape<TColor, TImage>>();
		}
		#endregion
		
		#region object overrides
		/// <summary>
		/// Returns a string that represents the current object.
		/// </summary>
		/// <returns>A string that represents the current object.</returns>
		public override string ToString()
		{
			return string.Format("{0}, Id: {1}", UniversalName, Id);
		}
		#endregion 

		#region methods
		/// <summary>
		/// Returns a copy of this object.
		/// </summary>
		/// <returns>The copy of this object</returns>
		public Master<TColor, TImage> Clone()
		{
			// The clone shares the stencil and the icon instance, while each shape is cloned
			// separately, so the new shape list can change without touching this master.
			var master = new Master<TColor, TImage>(stencil);
			master.Id = Id;
			master.UniversalName = UniversalName;
			master.Icon = Icon;
			foreach(Shape<TColor, TImage> s in Shapes)
				master.Shapes.Add(s.Clone(null));

			return master;
		}

		internal void LoadFromXml(XmlElement masterElement, XmlNamespaceManager ns)
		{
			XmlAttribute nameAttr = masterElement.Attributes["NameU"];
			if (nameAttr != null)
				UniversalName = nameAttr.Value;
			
			XmlAttribute idAttr = masterElement.Attributes["ID"];
			if (idAttr != null)
				Id = idAttr.Value;

			// The icon is read before the shapes, although its position among the child elements
			// does not matter for XML loading.
			Icon = stencil.ReadImage(masterElement, "vdx:Icon", ns);

			var nodes = masterElement.SelectNodes("vdx:Shapes/vdx:Shape", ns);
			foreach (XmlElement shapeElement in nodes)
			{
				var shape = new Shape<TColor, TImage>(stencil);
				shape.LoadFromXml(shapeElement, ns);
				Shapes.Add(shape);
			}
		}

		internal void SaveTo(XmlElement element)
		{
			// In the cache XML the identifier and name are stored under "Id" and "Name", not under
			// the stencil's "ID" and "NameU" attributes.
			element.SetAttribute("Id", Id);
			element.SetAttribute("Name", UniversalName);

			stencil.WriteImage(element, "Icon", Icon);

			var shapesElement = Utilities.AddChildElement(element, "Shapes");
			foreach (Shape<TColor, TImage> shape in Shapes)
			{
				var shapeElement = Utilities.AddChildElement(shapesElement, "Shape");
				shape.SaveTo(shapeElement);
			}
		}

		internal void LoadFrom(XmlElement element)
		{
			// GetAttribute returns an empty string when an attribute is missing, so Id and
			// UniversalName are never null after this call.
			Id = element.GetAttribute("Id");
			UniversalName = element.GetAttribute("Name");
			Icon = stencil.ReadImage(element, "Icon");

			// This assumes a Shapes child exists; without one, SelectNodes is called on null.
			var shapesElement = element.SelectSingleNode("Shapes");
			var nodes = shapesElement.SelectNodes("Shape");

			foreach (XmlElement shapeElement in nodes)
			{
				var shape = new Shape<TColor, TImage>(stencil);
				shape.LoadFrom(shapeElement);
				Shapes.Add(shape);
			}
		}

		/// <summary>
		/// The field order here (Id, name, icon, shape count, shapes) must match
		/// LoadFrom(BinaryReader, int) exactly.
		/// </summary>
		internal void SaveTo(BinaryWriter writer)
		{
			// BinaryWriter.Write(string) throws on null, so Id and UniversalName must be set
			// before saving.
			writer.Write(Id);
			writer.Write(UniversalName);
			stencil.WriteImage(writer, Icon);
			writer.Write(Shapes.Count);
			foreach (var shape in Shapes)
				shape.SaveTo(writer);
		}

		internal void LoadFrom(BinaryReader reader, int version)
		{
			Id = reader.ReadString();
			UniversalName = reader.ReadString();
			Icon = stencil.ReadImage(reader);

			// Loaded shapes are added to the existing Shapes list, which is not cleared first.
			int count = reader.ReadInt32();			
			for (int i = 0; i < count; i++)
			{
				var shape = new Shape<TColor, TImage>(stencil);
				shape.LoadFrom(reader, version);
				Shapes.Add(shape);
			}
		}

		/// <summary>
		/// Saves the local state of this object to binary stream.
		/// </summary>
		/// <param name="writer">The <see cref="BinaryWriter"/> for storing the state.</param>
		public void SaveLocalState(BinaryWriter writer)
		{
			// The version is written first so that LoadLocalState can pass it on to every shape.
			writer.Write(LocalStateVersion);
			writer.Write(Shapes.Count);
			foreach (var shape in Shapes)
				shape.SaveLocalState(writer);
		}

		/// <summary>
		/// Restores the local state of this object from binary stream.
		/// </summary>
		/// <param name="reader">The <see cref="BinaryReader"/> for loading the state.</param>
		public void LoadLocalState(BinaryReader reader)
		{
			int version = reader.ReadInt32();
			int count = reader.ReadInt32();
			// Local state is matched to shapes by position only, so a different shape count means
			// the stream cannot be applied.
			if (count != Shapes.Count)
				throw new InvalidOperationException("The structure of this object has changed.");

			for (int i = 0; i < count; i++)
				Shapes[i].LoadLocalState(reader, version);
		}

		/// <summary>
		/// Clears value-properties and line/fill overrides of this Master and its child shapes.
		/// </summary>
		public void ResetLocalValues()
		{
			foreach (var shape in Shapes)
				shape.ResetLocalValues();
		}

		/// <summary>
		/// Invalidates this Master and all child shapes.
		/// </summary>
		public void Invalidate()
		{
			foreach (var shape in Shapes)
				shape.Invalidate();
		}
		#endregion

		#region properties
		const int LocalStateVersion = 1;

		/// <summary>
		/// Gets the universal name of this master.
		/// </summary>
		public string UniversalName { get; private set; }
		
		/// <summary>
		/// Gets the identifier of this master.
		/// </summary>
		public string Id { get; private set; }

		/// <summary>
		/// Gets the collection of shapes that comprise this vector image.
		/// </summary>
		public List<Shape<TColor, TImage>> Shapes { get; private set; }

		/// <summary>
		/// Gets a small image that describes this master.
		/// </summary>
		public TImage Icon { get; private set; }

		private Stencil<TColor, TImage> stencil;
		#endregion
	}
}
