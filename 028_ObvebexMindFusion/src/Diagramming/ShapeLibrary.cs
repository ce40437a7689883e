using System;
using System.Collections.Generic;

namespace Obvebex.MindFusion.Diagramming
{
	using System.ComponentModel;
	using System.Xml;
	using System.Drawing.Drawing2D;

    using Obvebex.MindFusion.Drawing;


	/// <summary>
	/// Defines the shape library format for storing custom shapes.
	/// </summary>
	public class ShapeLibrary
	{
		private const int FileFormatVersion = 2;

		/// <summary>
		/// Initializes an empty shape library.
		/// </summary>
		public ShapeLibrary() : this(null) {}
		
		/// <summary>
		/// Creates a library initialized with a set of shapes.
		/// </summary>
		/// <param name="shapes">The shapes to initialize the library with.</param>
		public ShapeLibrary(Shape [] shapes)
		{
			this.shapes = shapes;
		}

		/// <summary>
		/// Saves the shapes defined in the library to the XML format.
		/// </summary>
		/// <param name="fileName">The path of the file to save to.</param>
		public void SaveToXml(string fileName)
		{
			XmlDocument doc = new XmlDocument();
			SaveToXml(doc, fileName);
			doc.Save(fileName);
		}

		/// <summary>
		/// Saves the shapes defined in the library to the XmlDocument.
		/// </summary>
		/// <param name="document">The XmlDocument to save to.</param>
		public void SaveToXml(XmlDocument document)
		{
			SaveToXml(document, String.Empty);
		}

		/// <summary>
		/// Saves the shapes defined in the library to the XmlDocument.
		/// <param name="document">The XmlDocument to save to.</param>
        /// <param name="libraryFileName">A string containing an URI to use when resolving relative paths.</param>
		/// </summary>
		public void SaveToXml(XmlDocument document, string libraryFileName)
		{
			XmlPersistContext ctx = new XmlPersistContext(null, document, XmlPersistContext.LatestFormat);
			ctx.BaseURI = libraryFileName;
            
			XmlDeclaration decl = document.CreateXmlDeclaration("1.0", "utf-8", null);
			document.AppendChild(decl);

			XmlElement    shapes = document.CreateElement("shapes");
			document.AppendChild(shapes);

			// The format version is written as an attribute of the root shapes element.
			shapes.SetAttribute("version", FileFormatVersion.ToString());

			// A library created with no shapes is saved with an empty shapes element.
			foreach(Shape s in this.shapes ?? new Shape[0])
			{
				XmlElement e = ctx.AddChildElement("shape", shapes);
				s.SaveToXml(e, ctx);
			}
		}

		/// <summary>
		/// Instantiates a shape library from the specified file.
		/// </summary>
		/// <returns>An instance of the ShapeLibrary class containing shapes from the file.</returns>
		public static ShapeLibrary LoadFrom(string fileName)
		{
			ShapeLibrary sl = new ShapeLibrary();
			sl.LoadFromXml(fileName);
			return sl;
		}

		/// <summary>
		/// Loads shapes in this library from a specified XML file.
		/// </summary>
		/// <param name="fileName">The path of the XML file to load shapes from.</param>
        public void LoadFromXml(string fileName)
        {
            XmlDocument doc = new XmlDocument();
            // Setting XmlResolver to null stops the loader from fetching external DTDs or entities
            // while reading the file.
            doc.XmlResolver = null;
            doc.Load(fileName);
            LoadFromXml(doc, fileName);
        }

		/// <summary>
		/// Loads shapes in this library from the specified XmlDocument.
		/// </summary>
		/// <param name="document">The XmlDocument containing the shapes.</param>
		public void LoadFromXml(XmlDocument document)
		{
            LoadFromXml(document, String.Empty);
		}

        /// <summary>
        /// Loads shapes in this library from the specified XmlDocument.
        /// </summary>
        /// <param name="document">The XmlDocument containing the shapes.</param>
        /// <param name="libraryPath">A string containing an URI to use when resolving relative paths.</param>
        public void LoadFromXml(XmlDocument document, string libraryPath)
        {

			// A document in the older namespace is first rewritten without its namespace by an
			// XSLT. That way the tag lookups below find the unqualified names.
			if (document.DocumentElement.NamespaceURI == "http://Obvebex.MindFusion.org/flowchart")
			{
				System.Xml.Xsl.XslCompiledTransform trans = new System.Xml.Xsl.XslCompiledTransform();
				System.IO.StringReader sr = new System.IO.StringReader(Strings.RemoveNamespaceXslt);
				System.Xml.XmlReader xr = new XmlTextReader(sr);

				trans.Load(xr);
				System.IO.StringWriter outputWriter = new System.IO.StringWriter();
				trans.Transform(document.CreateNavigator(), null, outputWriter);

				string newDocumentContent = outputWriter.ToString();
				document = new XmlDocument();
				document.LoadXml(newDocumentContent);
			}
			XmlPersistContext ctx = new XmlPersistContext(null, document, XmlPersistContext.LatestFormat);
			ctx.BaseURI = libraryPath;
            
			// When there is no shapes element, the method returns early and the library keeps its
			// previous shapes.
			XmlNodeList nl = document.GetElementsByTagName("shapes");
			if (nl.Count == 0)
				return;

			XmlElement shapes = nl[0] as XmlElement;
			if (shapes == null)
				return;

            List<Shape> shapeList = new List<Shape>();

			// Only element children are loaded. A comment or a text node between shape elements
			// is skipped.
			foreach(XmlNode n in shapes.ChildNodes)
			{
				XmlElement e = n as XmlElement;
				if (e == null)
					continue;
				Shape s = new Shape(null, FillMode.Winding);
				s.LoadFromXml(e, ctx);

				// Every loaded shape is registered globally as it is read, so it can be found by
				// id, including from ShapeConverter, even if a later child fails to load.
				Shape.RegisterDefaultShape(s);
                shapeList.Add(s);
			}

            this.shapes = shapeList.ToArray();
		}

		/// <summary>
		/// Gets or sets the shapes contained in the library.
		/// </summary>
		[ Description("The shapes contained in the library.") ]
		public Shape[] Shapes
		{
			get { return shapes; }
			set { shapes = value; }
		}

		/// <summary>
		/// Contains the shapes defined in this library. 
		/// </summary>
		private Shape[] shapes = null;
	}
}
