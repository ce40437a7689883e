/*
 * Holds one shape of a stencil as a node in a tree. Each node has child shapes, geometry and
 * scratch sections, user values, controls, connections, properties, actions, and scalar cells for
 * line, fill, transform, 1D endpoints and image placement. Every scalar cell has three layers: a
 * raw value or Formula loaded from a file, a lazily evaluated cache, and an optional local
 * override that the getters check first. Raw cells come from VDX XML through LoadFromXml, or
 * round-trip through a paired XML or binary format via SaveTo and LoadFrom, while overrides travel
 * separately through SaveLocalState and LoadLocalState against a tree that is already loaded.
 * Invalidate clears the caches down the tree and ResetLocalValues drops the overrides; both then
 * invalidate the raw formulas so the next read re-evaluates through this shape's Context.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Globalization;
using Obvebex.MindFusion.Scripting;

namespace Obvebex.MindFusion.Vsx
{
	/// <summary>
	/// Implements IFormulaEvaluator so that formulas in its cells are evaluated against this
	/// shape's own Context. TColor is constrained to a struct so the color caches and color
	/// overrides can be nullable.
	/// </summary>
	public class Shape<TColor, TImage> : IFormulaEvaluator where TColor: struct
    {
		/// <summary>
		/// The owning stencil is passed on to every child and every clone. It supplies the style
		/// sheets, the color table, the platform helper, and the image and color readers and
		/// writers.
		/// </summary>
		Stencil<TColor, TImage> stencil;

		/// <summary>
		/// Geometry and scratch sections keep file order in lists. The binary format and the
		/// local-state format both depend on that order, because they match entries by position.
		/// </summary>
		ShapePropertyList<Geometry> geometries;
		ShapePropertyList<GeometryStorage> scratchValues;
		/// <summary>
		/// Named sections live in maps keyed by name, each with a separate IdMap keyed by numeric
		/// Id. Loaders and Clone add an entry to the name map only when the name is non-empty, and
		/// to IdMap only when Id has a value.
		/// </summary>
		ShapePropertyMap<UserValue> userValues;
		ShapePropertyMap<Control> controls;
		/// <summary>
		/// Connection rows are kept in a plain list in file order; the binary loader clears the
		/// list before reading when version is greater than 1.
		/// </summary>
		List<Connection> connections;
		ShapePropertyMap<Property> properties;
		ShapePropertyMap<Action> actions;

		/// <summary>
		/// Read from ForeignData in VDX, or from the Image element or binary stream in the paired
		/// formats. Clone assigns this field directly rather than passing it through CloneValue.
		/// </summary>
		TImage image;

		// VDX shape properties
		int lineStyle, fillStyle;
		/// <summary>
		/// These fields cache the results of evaluating the raw cells further down; null means not
		/// yet computed, and Invalidate sets every one of them back to null. The lineStyle and
		/// fillStyle fields above are indexes into stencil.StyleSheets, and they stay 0 unless the
		/// source sets them.
		/// </summary>
		TColor? lineColor;
		double? lineColorTransparency;
		double? lineWeight;
		int? linePattern;
		double? lineRounding;
		int? lineBeginArrow;
		int? lineEndArrow;

		double? width;
		double? height;
		double? pinX;
		double? pinY;
		double? locPinX;
		double? locPinY;
		double? angle;

		bool? flipX;
		bool? flipY;

		TColor? backgroundColor;
		double? backgroundColorTransparency;
		TColor? foregroundColor;
		double? foregroundColorTransparency;
		int? fillPattern;

		double? beginX, beginY;
		double? endX, endY;

		double? imageOffsetX;
		double? imageOffsetY;
		double? imageWidth;
		double? imageHeight;
		

		// VSTX local overrides
		TColor? lineColorLocal;
		/// <summary>
		/// These are local overrides, starting with lineColorLocal above; when one has a value, its
		/// getter returns it before looking at the cache or the raw cell. The property setters and
		/// LoadLocalState fill them, SaveLocalState writes them, and ResetLocalValues clears them.
		/// The fill pattern has no override.
		/// </summary>
		double? lineColorTransparencyLocal;
		double? lineWeightLocal;
		int? linePatternLocal;
		double? lineRoundingLocal;
		int? lineBeginArrowLocal;
		int? lineEndArrowLocal;

		double? widthLocal;
		double? heightLocal;
		double? pinXLocal;
		double? pinYLocal;
		double? locPinXLocal;
		double? locPinYLocal;
		double? angleLocal;

		bool? flipXLocal;
		bool? flipYLocal;

		TColor? backgroundColorLocal;
		double? backgroundColorTransparencyLocal;
		TColor? foregroundColorLocal;
		double? foregroundColorTransparencyLocal;

		double? beginXLocal, beginYLocal;
		double? endXLocal, endYLocal;

		double? imageOffsetXLocal;
		double? imageOffsetYLocal;
		double? imageWidthLocal;
		double? imageHeightLocal;


		/// <summary>
		/// Raw cells as loaded, each holding a constant, a Formula or null. A null line or fill
		/// cell makes its getter fall back to the matching raw cell of the line or fill style
		/// sheet. These cells are what Clone copies and what SaveTo and LoadFrom persist.
		/// </summary>
		object lineColorRaw;
		object lineColorTransparencyRaw;
		object lineWeightRaw;
		object linePatternRaw;
		object lineRoundingRaw;
		object lineBeginArrowRaw;
		object lineEndArrowRaw;
		object widthRaw;
		object heightRaw;
		object pinXRaw;
		object pinYRaw;
		object locPinXRaw;
		object locPinYRaw;
		object angleRaw;
		object flipXRaw;
		object flipYRaw;
		object backgroundColorRaw;
		object backgroundColorTransparencyRaw;
		object foregroundColorRaw;
		object foregroundColorTransparencyRaw;
		object fillPatternRaw;
		object beginXRaw;
		object beginYRaw;
		object endXRaw;
		object endYRaw;

		object imageOffsetXRaw;
		object imageOffsetYRaw;
		object imageWidthRaw;
		object imageHeightRaw;

		/// <summary>
		/// Every collection starts empty with this shape as its owner, and Context is built from
		/// this instance, so any formula read through this shape evaluates against it. Parent, Id
		/// and Text stay unset until Clone, a loader, or a parent's loader assigns them.
		/// </summary>
		internal Shape(Stencil<TColor, TImage> stencil)
        {
			Shapes = new List<Shape<TColor, TImage>>();
			this.geometries = new ShapePropertyList<Geometry>(this);
			this.scratchValues = new ShapePropertyList<GeometryStorage>(this);
			this.userValues = new ShapePropertyMap<UserValue>(this);
			this.controls = new ShapePropertyMap<Control>(this);
			this.connections = new List<Connection>();
			this.properties = new ShapePropertyMap<Property>(this);
			this.actions = new ShapePropertyMap<Action>(this);
			this.Context = Formula.CreateContext<TColor, TImage>(this);
			this.stencil = stencil;
        }

		/// <summary>
		/// Shows the Id, so a shape whose Id is 5 prints as Shape: 5.
		/// </summary>
		public override string ToString()
		{
			return string.Format("Shape: {0}", Id);
		}

		/// <summary>
		/// Deep-copies this shape under the given parent. Raw cells go through
		/// Utilities.CloneValue, and section objects whose Clone takes an owner receive the new
		/// shape. Caches and local overrides are not copied, so the clone starts with nothing
		/// cached and no overrides, and it evaluates its cells through its own Context.
		/// </summary>
		internal Shape<TColor, TImage> Clone(Shape<TColor, TImage> parent)
		{
			var shape = new Shape<TColor, TImage>(this.stencil) { Parent = parent };
			shape.Id = Id;
			shape.Text = Text;
			shape.image = image;
			shape.fillStyle = fillStyle;
			shape.lineStyle = lineStyle;

			// Each child is cloned with the new shape as its parent, so FindShape on a cloned
			// child climbs to the cloned root and never reaches the source tree.
			foreach (var shp in Shapes)
				shape.Shapes.Add(shp.Clone(shape));

			foreach (var geom in geometries)
				shape.geometries.Add(geom.Clone(shape));

			foreach (var scratch in scratchValues)
				shape.scratchValues.Add(scratch.Clone(shape));

			// The same name-map and IdMap rule as the loaders applies here; an entry with an empty
			// name but an Id can only be reached through IdMap.
			foreach (var ud in userValues.AllValues())
			{
				var userValue = ud.Clone();
				if (!string.IsNullOrEmpty(userValue.Name))
					shape.userValues.Add(userValue.Name, userValue);
				if (userValue.Id != null)
					shape.userValues.IdMap.Add(userValue.Id.Value, userValue);
			}

			foreach (var ctr in controls.AllValues())
			{
				var control = ctr.Clone(shape);
				if (!string.IsNullOrEmpty(control.Name))
					shape.controls.Add(control.Name, control);
                if (control.Id != null)
					shape.controls.IdMap.Add(control.Id.Value, control);
			}

			foreach (var con in connections)
			{
				var connection = con.Clone(shape);
				shape.connections.Add(connection);
			}

			foreach (var prp in properties.AllValues())
			{
				var property = prp.Clone();
				if (!string.IsNullOrEmpty(property.Name))
					shape.properties.Add(property.Name, property);
                if (property.Id != null)
					shape.properties.IdMap.Add(property.Id.Value, property);
			}

			foreach (var act in actions.AllValues())
			{
				var action = act.Clone(shape);
				if (!string.IsNullOrEmpty(action.Name))
					shape.actions.Add(action.Name, action);
                if (action.Id != null)
					shape.actions.IdMap.Add(action.Id.Value, action);
			}

			// Raw cells are copied last; the stencil, Id, Text, image and style indexes were
			// already assigned directly above.
			shape.lineColorRaw           = Utilities.CloneValue(this.lineColorRaw);
			shape.lineColorTransparencyRaw = Utilities.CloneValue(this.lineColorTransparencyRaw);
			shape.lineWeightRaw          = Utilities.CloneValue(this.lineWeightRaw);
			shape.linePatternRaw         = Utilities.CloneValue(this.linePatternRaw);
			shape.lineRoundingRaw        = Utilities.CloneValue(this.lineRoundingRaw);
			shape.lineBeginArrowRaw      = Utilities.CloneValue(this.lineBeginArrowRaw);
			shape.lineEndArrowRaw        = Utilities.CloneValue(this.lineEndArrowRaw);
			shape.widthRaw               = Utilities.CloneValue(this.widthRaw);
			shape.heightRaw              = Utilities.CloneValue(this.heightRaw);
			shape.pinXRaw                = Utilities.CloneValue(this.pinXRaw);
			shape.pinYRaw                = Utilities.CloneValue(this.pinYRaw);
			shape.locPinXRaw             = Utilities.CloneValue(this.locPinXRaw);
			shape.locPinYRaw             = Utilities.CloneValue(this.locPinYRaw);
			shape.angleRaw               = Utilities.CloneValue(this.angleRaw);
			shape.flipXRaw               = Utilities.CloneValue(this.flipXRaw);
			shape.flipYRaw               = Utilities.CloneValue(this.flipYRaw);
			shape.backgroundColorRaw     = Utilities.CloneValue(this.backgroundColorRaw);
			shape.backgroundColorTransparencyRaw	= Utilities.CloneValue(this.backgroundColorTransparencyRaw);
			shape.foregroundColorRaw     = Utilities.CloneValue(this.foregroundColorRaw);
			shape.foregroundColorTransparencyRaw	= Utilities.CloneValue(this.foregroundColorTransparencyRaw);
			shape.fillPatternRaw		 = Utilities.CloneValue(this.fillPatternRaw);
			shape.beginXRaw              = Utilities.CloneValue(this.beginXRaw);
			shape.beginYRaw              = Utilities.CloneValue(this.beginYRaw);
			shape.endXRaw                = Utilities.CloneValue(this.endXRaw);
			shape.endYRaw                = Utilities.CloneValue(this.endYRaw);

			shape.imageOffsetXRaw	     = Utilities.CloneValue(this.imageOffsetXRaw);
	        shape.imageOffsetYRaw        = Utilities.CloneValue(this.imageOffsetYRaw);
	        shape.imageWidthRaw          = Utilities.CloneValue(this.imageWidthRaw);
	        shape.imageHeightRaw		 = Utilities.CloneValue(this.imageHeightRaw);

			return shape;
		}

		/// <summary>
		/// Searches the whole tree, not just this subtree. For example, if root A has children B
		/// and D, and B has child C, then FindShape("C") called on D climbs to A, checks A, then B,
		/// then C, and returns C.
		/// </summary>
		internal Shape<TColor, TImage> FindShape(string id)
		{
			var fragment = this;
			while (fragment.Parent != null)
				fragment = fragment.Parent;

			return fragment.DoFindShape(id);
		}

		/// <summary>
		/// Runs a depth-first, pre-order search that compares Id with ordinal string equality. It
		/// returns the first match, or null when neither this shape nor any descendant has that Id.
		/// </summary>
		Shape<TColor, TImage> DoFindShape(string id)
		{
			if (this.Id == id)
				return this;

			foreach(var shape in Shapes)
			{
				var ret = shape.DoFindShape(id);
				if (ret != null)
					return ret;
			}

			return null;
		}

        /// <summary>
        /// Reads one VDX Shape element; ns must map the vdx prefix used in every query, and the ID
        /// attribute must be present. All section elements are optional: a missing Line, Fill,
        /// XForm, XForm1D or Foreign block leaves its raw cells as they were, and missing child
        /// lists add nothing.
        /// </summary>
        internal void LoadFromXml(XmlElement shapeElement, XmlNamespaceManager ns)
        {
			Id = shapeElement.Attributes["ID"].Value;

			var fatt = shapeElement.Attributes["FillStyle"];
			if (fatt != null)
			{
				var val = fatt.Value;
				// TryParse sets the result to 0 when the text does not parse, so a malformed
				// FillStyle selects style sheet 0 instead of failing; LineStyle below behaves the
				// same way.
				int.TryParse(val, NumberStyles.Any, CultureInfo.InvariantCulture, out this.fillStyle);
			}

			var att = shapeElement.Attributes["LineStyle"];
			if (att != null)
			{
				var val = att.Value;
				int.TryParse(val, NumberStyles.Any, CultureInfo.InvariantCulture, out this.lineStyle);
			}

			var textNode = shapeElement.SelectSingleNode("vdx:Text", ns);
			if (textNode != null)
			{
				// This code fixes an issue with Text that contains additional XmlElements.
				// Literals in the text are represented with an XmlText element, while
				// contents of additional XmlElements are represented with XmlEntity
				// elements (which have no contents). Therefore, we skip all XmlEntity
				// nodes and extract the literals.
				foreach (var node in textNode.ChildNodes)
				{
					// Each XmlText child replaces Text, so when several literal runs sit between
					// embedded elements, the last trimmed run is the one kept.
					if (node is XmlText)
						Text = ((XmlText)node).Value.Trim();
				}
			}

			var lineNode = shapeElement.SelectSingleNode("vdx:Line", ns);
			if (lineNode != null)
			{
				var lineColorNode = lineNode.SelectSingleNode("vdx:LineColor", ns);
				// In the Line block every cell is assigned, and SelectSingleNode returns null for
				// an absent element, so a missing child passes null to the reader. The Fill block
				// below instead leaves a cell untouched when its element is missing.
				lineColorRaw = stencil.ColorFromElement(lineColorNode);

				var lineColorTransparencyNode = lineNode.SelectSingleNode("vdx:LineColorTrans", ns);
				lineColorTransparencyRaw = Utilities.ValueFromElement(lineColorTransparencyNode);

				var lineWeightNode = lineNode.SelectSingleNode("vdx:LineWeight", ns);
				lineWeightRaw = Utilities.ValueFromElement(lineWeightNode);

				var linePatternNode = lineNode.SelectSingleNode("vdx:LinePattern", ns);
				linePatternRaw = Utilities.ValueFromElement(linePatternNode);
	
				var lineRoundingNode = lineNode.SelectSingleNode("vdx:Rounding", ns);
				lineRoundingRaw = Utilities.ValueFromElement(lineRoundingNode);				

				var lineBeginArrowNode = lineNode.SelectSingleNode("vdx:BeginArrow", ns);
				lineBeginArrowRaw = Utilities.ValueFromElement(lineBeginArrowNode);

				var lineEndArrowNode = lineNode.SelectSingleNode("vdx:EndArrow", ns);
				lineEndArrowRaw = Utilities.ValueFromElement(lineEndArrowNode);
			}

			var fillNode = shapeElement.SelectSingleNode("vdx:Fill", ns);
			if (fillNode != null)
			{				
				var backgroundColorNode = fillNode.SelectSingleNode("vdx:FillBkgnd", ns);
				if (backgroundColorNode != null)
					backgroundColorRaw = stencil.ColorFromElement(backgroundColorNode);

				var backgroundColorTransparencyNode = fillNode.SelectSingleNode("vdx:FillBkgndTrans", ns);
				if (backgroundColorTransparencyNode != null)
				        backgroundColorTransparencyRaw = Utilities.ValueFromElement(backgroundColorTransparencyNode);
				
				var foregroundColorNode = fillNode.SelectSingleNode("vdx:FillForegnd", ns);
				if (foregroundColorNode != null)
				        foregroundColorRaw = stencil.ColorFromElement(foregroundColorNode);

				var foregroundColorTransparencyNode = fillNode.SelectSingleNode("vdx:FillForegndTrans", ns);
				if (foregroundColorTransparencyNode != null)
				        foregroundColorTransparencyRaw = Utilities.ValueFromElement(foregroundColorTransparencyNode);

				var fillPatternNode = fillNode.SelectSingleNode("vdx:FillPattern", ns);
				if (fillPatternNode != null)
				        fillPatternRaw = Utilities.ValueFromElement(fillPatternNode);
			}

			// XForm supplies the 2D placement cells that HasPositionInfo tests; XForm1D below
			// supplies the begin and end point cells.
			var xformNode = shapeElement.SelectSingleNode("vdx:XForm", ns);
			if (xformNode != null)
			{
				var pinXNode = xformNode.SelectSingleNode("vdx:PinX", ns);
				var pinYNode = xformNode.SelectSingleNode("vdx:PinY", ns);
				var locPinXNode = xformNode.SelectSingleNode("vdx:LocPinX", ns);
				var locPinYNode = xformNode.SelectSingleNode("vdx:LocPinY", ns);
				var widthNode  = xformNode.SelectSingleNode("vdx:Width", ns);
				var heightNode = xformNode.SelectSingleNode("vdx:Height", ns);
				var angleNode  = xformNode.SelectSingleNode("vdx:Angle", ns);
				var flipXNode  = xformNode.SelectSingleNode("vdx:FlipX", ns);
				var flipYNode  = xformNode.SelectSingleNode("vdx:FlipY", ns);

				pinXRaw = Utilities.ValueFromElement(pinXNode);
				pinYRaw = Utilities.ValueFromElement(pinYNode);
				locPinXRaw = Utilities.ValueFromElement(locPinXNode);
				locPinYRaw = Utilities.ValueFromElement(locPinYNode);
				widthRaw  = Utilities.ValueFromElement(widthNode);
				heightRaw = Utilities.ValueFromElement(heightNode);
				angleRaw  = Utilities.ValueFromElement(angleNode);
				flipXRaw  = Utilities.ValueFromElement(flipXNode);
				flipYRaw  = Utilities.ValueFromElement(flipYNode);
			}

			var xform1DNode = shapeElement.SelectSingleNode("vdx:XForm1D", ns);
			if (xform1DNode != null)
			{
				var beginXNode = xform1DNode.SelectSingleNode("vdx:BeginX", ns);
				var beginYNode = xform1DNode.SelectSingleNode("vdx:BeginY", ns);
				var endXNode = xform1DNode.SelectSingleNode("vdx:EndX", ns);
				var endYNode = xform1DNode.SelectSingleNode("vdx:EndY", ns);

				beginXRaw = Utilities.ValueFromElement(beginXNode);
				beginYRaw = Utilities.ValueFromElement(beginYNode);
				endXRaw = Utilities.ValueFromElement(endXNode);
				endYRaw = Utilities.ValueFromElement(endYNode);
			}

			var foreignNode = shapeElement.SelectSingleNode("vdx:Foreign", ns);
			if (foreignNode != null)
			{
				var offsetXNode = foreignNode.SelectSingleNode("vdx:ImgOffsetX", ns);
				var offsetYNode = foreignNode.SelectSingleNode("vdx:ImgOffsetY", ns);
				var widthNode = foreignNode.SelectSingleNode("vdx:ImgWidth", ns);
				var heightNode = foreignNode.SelectSingleNode("vdx:ImgHeight", ns);

				imageOffsetXRaw = Utilities.ValueFromElement(offsetXNode);
				imageOffsetYRaw = Utilities.ValueFromElement(offsetYNode);
				imageWidthRaw = Utilities.ValueFromElement(widthNode);
				imageHeightRaw = Utilities.ValueFromElement(heightNode);
			}

			// The image is read from ForeignData whether or not a Foreign block supplied placement
			// cells.
			image = stencil.ReadImage(shapeElement, "vdx:ForeignData", ns);
			
			// Geom elements are appended in document order through Geometries, which exposes this
			// same list.
			var geomNodes = shapeElement.SelectNodes("vdx:Geom", ns);
			foreach(XmlElement geomElement in geomNodes)
			{
				var geometry = new Geometry(this);
				geometry.LoadFromXml(geomElement, ns);
				Geometries.Add(geometry);
			}

			var ud = shapeElement.SelectNodes("vdx:User", ns);
            foreach (XmlElement userElement in ud)
            {
				UserValue userValue = new UserValue();
				userValue.LoadFromXml(userElement, ns);
				if (!string.IsNullOrEmpty(userValue.Name))
					userValues[userValue.Name] = userValue;
				if (userValue.Id != null)
					userValues.IdMap.Add(userValue.Id.Value, userValue);
            }

			var acts = shapeElement.SelectNodes("vdx:Act", ns);
			foreach (XmlElement actElement in acts)
			{
				Action action = new Action(this);
				action.LoadFromXml(actElement, ns);
				if (!string.IsNullOrEmpty(action.Name))
					actions.Add(action.Name, action);
                if (action.Id != null)
					actions.IdMap.Add(action.Id.Value, action);
			}

			var props = shapeElement.SelectNodes("vdx:Prop", ns);
			foreach (XmlElement propElement in props)
			{
				Property property = new Property();
				property.LoadFromXml(propElement, ns);
				if (!string.IsNullOrEmpty(property.Name))
					properties[property.Name] = property;
                if (property.Id != null)
					properties.IdMap.Add(property.Id.Value, property);
			}

			var scratchNodes = shapeElement.SelectNodes("vdx:Scratch", ns);
			foreach(XmlElement scratchElement in scratchNodes)
			{
				var scratch = new GeometryStorage(this);
				scratch.LoadFromXml(scratchElement, ns);
				this.scratchValues.Add(scratch);
			}

			var controlNodes = shapeElement.SelectNodes("vdx:Control", ns);
			foreach (XmlElement ctrlElement in controlNodes)
			{
				Control control = new Control(this);
				control.LoadFromXml(ctrlElement, ns);
				if (!string.IsNullOrEmpty(control.Name))
					controls[control.Name] = control;
                if (control.Id != null)
					controls.IdMap.Add(control.Id.Value, control);
			}

			var conNodes = shapeElement.SelectNodes("vdx:Connection", ns);
			foreach (XmlElement connectionElement in conNodes)
			{
				Connection connection = new Connection(this);
				connection.LoadFromXml(connectionElement, ns);
				this.connections.Add(connection);
			}

			// Only direct Shapes/Shape children are selected here; deeper levels are reached when
			// each child loads itself. Parent is set only after the child has finished loading.
			var subshapeNodes = shapeElement.SelectNodes("vdx:Shapes/vdx:Shape", ns);
            foreach (XmlElement subshapeElement in subshapeNodes)
            {
				var subShape = new Shape<TColor, TImage>(this.stencil);
				subShape.LoadFromXml(subshapeElement, ns);
				subShape.Parent = this;

                Shapes.Add(subShape);
            }
        }

        /// <summary>
        /// Writes this shape in the library's own XML layout, which LoadFrom(XmlElement) reads
        /// back; it is not VDX. Id and both style indexes become attributes, every section gets a
        /// container element even when empty, and raw cells are written unevaluated, so formulas
        /// persist as formulas.
        /// </summary>
        internal void SaveTo(XmlElement element)
        {
            element.SetAttribute("Id", Id);
            // Text is omitted when it is null or empty, and LoadFrom then reads it back as an
            // empty string, because GetAttribute returns empty for a missing attribute.
            if (!string.IsNullOrEmpty(Text))
                element.SetAttribute("Text", Text);

            element.SetAttribute("FillStyle", Convert.ToString(this.fillStyle, CultureInfo.InvariantCulture));
            element.SetAttribute("LineStyle", Convert.ToString(this.lineStyle, CultureInfo.InvariantCulture));

            stencil.WriteImage(element, "Image", this.image);

			var shapesNode = Utilities.AddChildElement(element, "Shapes");
			foreach (var shape in Shapes)
				shape.SaveTo(Utilities.AddChildElement(shapesNode, "Shape"));

			var geomsNode = Utilities.AddChildElement(element, "Geometries");
			foreach (var geometry in geometries)
				geometry.SaveTo(Utilities.AddChildElement(geomsNode, "Geometry"));

			var scratchNode = Utilities.AddChildElement(element, "ScratchValues");
			foreach (var scratch in scratchValues)
				scratch.SaveTo(Utilities.AddChildElement(scratchNode, "ScratchValue"));

			var userNode = Utilities.AddChildElement(element, "UserValues");
			foreach (var userValue in userValues.AllValues())
				userValue.SaveTo(Utilities.AddChildElement(userNode, "UserValue"));

			var controlsNode = Utilities.AddChildElement(element, "Controls");
			foreach (var control in controls.AllValues())
				control.SaveTo(Utilities.AddChildElement(controlsNode, "Control"));

			var connectionsNode = Utilities.AddChildElement(element, "Connections");
            foreach (Connection con in connections)
				con.SaveTo(Utilities.AddChildElement(connectionsNode, "Connection"));

			var propsNode = Utilities.AddChildElement(element, "Properties");
			foreach (Property prop in properties.AllValues())
				prop.SaveTo(Utilities.AddChildElement(propsNode, "Property"));

			var actsNode = Utilities.AddChildElement(element, "Actions");
			foreach (Action act in actions.AllValues())
				act.SaveTo(Utilities.AddChildElement(actsNode, "Action"));
		
		    // Only raw cells are written here, never caches or overrides, and each element name
		    // must match the name LoadFrom(XmlElement) reads.
		    stencil.WriteColorValue(element, "LineColor", this.lineColorRaw);
		    Utilities.WriteValue(element, "LineColorTransparency", this.lineColorTransparencyRaw);
		    Utilities.WriteValue(element, "LineWeight", this.lineWeightRaw);
		    Utilities.WriteValue(element, "LinePattern", this.linePatternRaw);
		    Utilities.WriteValue(element, "LineRounding", this.lineRoundingRaw);

		    Utilities.WriteValue(element, "LineBeginArrow", this.lineBeginArrowRaw);
		    Utilities.WriteValue(element, "LineEndArrow", this.lineEndArrowRaw);

		    Utilities.WriteValue(element, "Width", this.widthRaw);
		    Utilities.WriteValue(element, "Height", this.heightRaw);

		    Utilities.WriteValue(element, "PinX", this.pinXRaw);
		    Utilities.WriteValue(element, "PinY", this.pinYRaw);
		    Utilities.WriteValue(element, "LocPinX", this.locPinXRaw);
		    Utilities.WriteValue(element, "LocPinY", this.locPinYRaw);

		    Utilities.WriteValue(element, "Angle", this.angleRaw);

		    Utilities.WriteValue(element, "FlipX", this.flipXRaw);
		    Utilities.WriteValue(element, "FlipY", this.flipYRaw);

		    stencil.WriteColorValue(element, "BackgroundColor", this.backgroundColorRaw);
		    Utilities.WriteValue(element, "BackgroundColorTransparency", this.backgroundColorTransparencyRaw);
		    stencil.WriteColorValue(element, "ForegroundColor", this.foregroundColorRaw);
		    Utilities.WriteValue(element, "ForegroundColorTransparency", this.foregroundColorTransparencyRaw);
		    Utilities.WriteValue(element, "FillPattern", this.fillPatternRaw);

		    Utilities.WriteValue(element, "BeginX", this.beginXRaw);
		    Utilities.WriteValue(element, "BeginY", this.beginYRaw);
		    Utilities.WriteValue(element, "EndX", this.endXRaw);
		    Utilities.WriteValue(element, "EndY", this.endYRaw);

			Utilities.WriteValue(element, "ImageOffsetX", this.imageOffsetXRaw);
			Utilities.WriteValue(element, "ImageOffsetY", this.imageOffsetYRaw);
			Utilities.WriteValue(element, "ImageWidth", this.imageWidthRaw);
			Utilities.WriteValue(element, "ImageHeight", this.imageHeightRaw);
		}

		/// <summary>
		/// Reverses SaveTo(XmlElement). FillStyle and LineStyle must be integer attributes. The
		/// Shapes, Geometries, ScratchValues, UserValues, Controls, Properties and Actions
		/// containers are used without a null check and must exist; Connections is the only
		/// optional container.
		/// </summary>
		internal void LoadFrom(XmlElement element)
        {
			Id = element.GetAttribute("Id");
			Text = element.GetAttribute("Text");
			fillStyle = Convert.ToInt32(element.GetAttribute("FillStyle"), CultureInfo.InvariantCulture);
			lineStyle = Convert.ToInt32(element.GetAttribute("LineStyle"), CultureInfo.InvariantCulture);

			// An Image element's text is decoded from base64 and passed to the platform helper as
			// a stream, which is disposed as soon as CreateImage returns.
			var imageNode = element.SelectSingleNode("Image");
			if (imageNode != null)
			{
				string imageString = imageNode.InnerText.Trim();
				byte[] data = Convert.FromBase64String(imageString);

				using (var stream = new MemoryStream(data))
				{
					this.image = PlatformHelper.CreateImage(stream);
				}
			}
			image = stencil.ReadImage(element, "Image");

			var shapesNode = element.SelectSingleNode("Shapes");
			foreach (XmlElement shapeElement in shapesNode.SelectNodes("Shape"))
			{
				Shape<TColor, TImage> shape = new Shape<TColor, TImage>(this.stencil);
				shape.LoadFrom(shapeElement);
				shape.Parent = this;

				Shapes.Add(shape);
			}

			var geomsNode = element.SelectSingleNode("Geometries");
			foreach (XmlElement geometryElement in geomsNode.SelectNodes("Geometry"))
			{
				var geometry = new Geometry(this);
				geometry.LoadFrom(geometryElement);
				geometries.Add(geometry);
			}

			var scratchNode = element.SelectSingleNode("ScratchValues");
			foreach (XmlElement scratchElement in scratchNode.SelectNodes("ScratchValue"))
			{
				var scratch = new GeometryStorage(this);
				scratch.LoadFrom(scratchElement);
				scratchValues.Add(scratch);
			}

			var userNode = element.SelectSingleNode("UserValues");
			foreach (XmlElement userValueElement in userNode.SelectNodes("UserValue"))
			{
				var userValue = new UserValue();
				userValue.LoadFrom(userValueElement);
				if (!string.IsNullOrEmpty(userValue.Name))
					userValues.Add(userValue.Name, userValue);
                if (userValue.Id != null)
					userValues.IdMap.Add(userValue.Id.Value, userValue);
			}

			var controlsNode = element.SelectSingleNode("Controls");
			foreach (XmlElement controlElement in controlsNode.SelectNodes("Control"))
			{
				Control control = new Control(this);
				control.LoadFrom(controlElement);
				if (!string.IsNullOrEmpty(control.Name))
					controls.Add(control.Name, control);
                if (control.Id != null)
					controls.IdMap.Add(control.Id.Value, control);
			}

			var connectionsNode = element.SelectSingleNode("Connections");
			if (connectionsNode != null)
			{
				foreach (XmlElement connectionElement in connectionsNode.SelectNodes("Connection"))
				{
					Connection connection = new Connection(this);
					connection.LoadFrom(connectionElement);
					connections.Add(connection);
				}
			}

			var propsNode = element.SelectSingleNode("Properties");
			foreach (XmlElement propElement in propsNode.SelectNodes("Property"))
			{
				Property property = new Property();
				property.LoadFrom(propElement);
				if (!string.IsNullOrEmpty(property.Name))
					properties.Add(property.Name, property);
                if (property.Id != null)
					properties.IdMap.Add(property.Id.Value, property);
			}

			var actsNode = element.SelectSingleNode("Actions");
			foreach (XmlElement actElement in actsNode.SelectNodes("Action"))
			{
				Action action = new Action(this);
				action.LoadFrom(actElement);
				if (!string.IsNullOrEmpty(action.Name))
					actions.Add(action.Name, action);
                if (action.Id != null)
					actions.IdMap.Add(action.Id.Value, action);
			}

			lineColorRaw = stencil.ReadColorValue(element, "LineColor");
			lineColorTransparencyRaw = Utilities.ReadValue(element, "LineColorTransparency");
			lineWeightRaw = Utilities.ReadValue(element, "LineWeight");
			linePatternRaw = Utilities.ReadValue(element, "LinePattern");
			lineRoundingRaw = Utilities.ReadValue(element, "LineRounding");

			// Both arrow cells are read only when a LineBeginArrow element exists. Without it both
			// stay null, and the getters fall back to the line style sheet.
			if (element.SelectSingleNode("LineBeginArrow") != null)
			{
				lineBeginArrowRaw = Utilities.ReadValue(element, "LineBeginArrow");
				lineEndArrowRaw = Utilities.ReadValue(element, "LineEndArrow");
			}

			widthRaw = Utilities.ReadValue(element, "Width");
			heightRaw = Utilities.ReadValue(element, "Height");
			
			pinXRaw = Utilities.ReadValue(element, "PinX");
			pinYRaw = Utilities.ReadValue(element, "PinY");
			locPinXRaw = Utilities.ReadValue(element, "LocPinX");
			locPinYRaw = Utilities.ReadValue(element, "LocPinY");

			angleRaw = Utilities.ReadValue(element, "Angle");

			flipXRaw = Utilities.ReadValue(element, "FlipX");
			flipYRaw = Utilities.ReadValue(element, "FlipY");

			backgroundColorRaw = stencil.ReadColorValue(element, "BackgroundColor");
			backgroundColorTransparencyRaw = Utilities.ReadValue(element, "BackgroundColorTransparency");
			foregroundColorRaw = stencil.ReadColorValue(element, "ForegroundColor");
			foregroundColorTransparencyRaw = Utilities.ReadValue(element, "ForegroundColorTransparency");
			fillPatternRaw = Utilities.ReadValue(element, "FillPattern");

			beginXRaw = Utilities.ReadValue(element, "BeginX");
			beginYRaw = Utilities.ReadValue(element, "BeginY");
			endXRaw = Utilities.ReadValue(element, "EndX");
			endYRaw = Utilities.ReadValue(element, "EndY");

			imageOffsetXRaw = Utilities.ReadValue(element, "ImageOffsetX");
			imageOffsetYRaw = Utilities.ReadValue(element, "ImageOffsetY");
			imageWidthRaw = Utilities.ReadValue(element, "ImageWidth");
			imageHeightRaw = Utilities.ReadValue(element, "ImageHeight");
		}

        /// <summary>
        /// Binary counterpart of SaveTo(XmlElement): a fixed sequence with no tags, so
        /// LoadFrom(BinaryReader) must read in exactly this order. Each collection is preceded by
        /// its Int32 count. Connections and the two arrow cells come last, and LoadFrom reads that
        /// trailing block only when version is greater than 1.
        /// </summary>
        internal void SaveTo(BinaryWriter writer)
		{
			// Can't write null strings with BinaryWriter
			Utilities.WriteStringValue(writer, Id);
			Utilities.WriteStringValue(writer, Text);

			// The style indexes are written as four-byte Int32 values and read back with
			// ReadInt32.
			writer.Write(this.fillStyle);
			writer.Write(this.lineStyle);

			stencil.WriteImage(writer, image);

			writer.Write(Shapes.Count);
			foreach (var shape in Shapes)
				shape.SaveTo(writer);

			writer.Write(geometries.Count);
			foreach(var geometry in geometries)
				geometry.SaveTo(writer);

			writer.Write(scratchValues.Count);
			foreach (var scratch in scratchValues)
                scratch.SaveTo(writer);

			// Named sections are written from AllValues, and the count written is that same list's
			// Count, so the count and the loop that follows always agree.
			var ud = userValues.AllValues();
			writer.Write(ud.Count);
			foreach (var userValue in ud)
				userValue.SaveTo(writer);

			var ctrls = controls.AllValues();
			writer.Write(ctrls.Count);
			foreach (var control in ctrls)
				control.SaveTo(writer);

			var props = properties.AllValues();
			writer.Write(props.Count);
			foreach (var property in props)
				property.SaveTo(writer);

			var acts = actions.AllValues();
			writer.Write(acts.Count);
			foreach (var action in acts)
				action.SaveTo(writer);


			// Raw cells follow in a fixed order: line, size, pins, angle, flips, fill, endpoints,
			// image placement. Adding a cell means adding it at the same position in LoadFrom.
			stencil.WriteColorValue(writer, this.lineColorRaw);
			Utilities.WriteValue(writer, this.lineColorTransparencyRaw);
			Utilities.WriteValue(writer, this.lineWeightRaw);
			Utilities.WriteValue(writer, this.linePatternRaw);
			Utilities.WriteValue(writer, this.lineRoundingRaw);

			Utilities.WriteValue(writer, this.widthRaw);
			Utilities.WriteValue(writer, this.heightRaw);

			Utilities.WriteValue(writer, this.pinXRaw);
			Utilities.WriteValue(writer, this.pinYRaw);
			Utilities.WriteValue(writer, this.locPinXRaw);
			Utilities.WriteValue(writer, this.locPinYRaw);

			Utilities.WriteValue(writer, this.angleRaw);

			Utilities.WriteValue(writer, this.flipXRaw);
			Utilities.WriteValue(writer, this.flipYRaw);

			stencil.WriteColorValue(writer, this.backgroundColorRaw);
			Utilities.WriteValue(writer, this.backgroundColorTransparencyRaw);
			stencil.WriteColorValue(writer, this.foregroundColorRaw);
			Utilities.WriteValue(writer, this.foregroundColorTransparencyRaw);
			Utilities.WriteValue(writer, this.fillPatternRaw);

			Utilities.WriteValue(writer, this.beginXRaw);
			Utilities.WriteValue(writer, this.beginYRaw);
			Utilities.WriteValue(writer, this.endXRaw);
			Utilities.WriteValue(writer, this.endYRaw);

			Utilities.WriteValue(writer, this.imageOffsetXRaw);
			Utilities.WriteValue(writer, this.imageOffsetYRaw);
			Utilities.WriteValue(writer, this.imageWidthRaw);
			Utilities.WriteValue(writer, this.imageHeightRaw);

			writer.Write(connections.Count);
			foreach(var connection in connections)
				connection.SaveTo(writer);

			Utilities.WriteValue(writer, lineBeginArrowRaw);
			Utilities.WriteValue(writer, lineEndArrowRaw);
		}

		/// <summary>
		/// Reads what SaveTo(BinaryWriter) wrote, and passes version down to every child so nested
		/// readers can branch the same way. A count read as 0 simply skips its loop.
		/// </summary>
		internal void LoadFrom(BinaryReader reader, int version)
		{
			Id = Utilities.ReadStringValue(reader);
			Text = Utilities.ReadStringValue(reader);
			fillStyle = reader.ReadInt32();
			lineStyle = reader.ReadInt32();

			image = stencil.ReadImage(reader);

			int count = reader.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				Shape<TColor, TImage> shape = new Shape<TColor, TImage>(this.stencil);
				shape.LoadFrom(reader, version);
				shape.Parent = this;

				Shapes.Add(shape);
			}

			count = reader.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				var geometry = new Geometry(this);
				geometry.LoadFrom(reader, version);
				geometries.Add(geometry);
			}

			count = reader.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				var scratch = new GeometryStorage(this);
				scratch.LoadFrom(reader, version);
				scratchValues.Add(scratch);
			}

			count = reader.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				var userValue = new UserValue();
				userValue.LoadFrom(reader, version);
				if (!string.IsNullOrEmpty(userValue.Name))
					userValues.Add(userValue.Name, userValue);
                if (userValue.Id != null)
					userValues.IdMap.Add(userValue.Id.Value, userValue);
			}

			count = reader.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				var control = new Control(this);
				control.LoadFrom(reader, version);
				if (!string.IsNullOrEmpty(control.Name))
					controls.Add(control.Name, control);
                if (control.Id != null)
					controls.IdMap.Add(control.Id.Value, control);
			}

			count = reader.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				var property = new Property();
				property.LoadFrom(reader, version);
				if (!string.IsNullOrEmpty(property.Name))
					properties.Add(property.Name, property);
                if (property.Id != null)
					properties.IdMap.Add(property.Id.Value, property);
			}

			count = reader.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				var action = new Action(this);
				action.LoadFrom(reader, version);
				if (!string.IsNullOrEmpty(action.Name))
					actions.Add(action.Name, action);
                if (action.Id != null)
					actions.IdMap.Add(action.Id.Value, action);
			}

			lineColorRaw = stencil.ReadColorValue(reader);
			lineColorTransparencyRaw = Utilities.ReadValue(reader);
			lineWeightRaw = Utilities.ReadValue(reader);
			linePatternRaw = Utilities.ReadValue(reader);
			lineRoundingRaw = Utilities.ReadValue(reader);

			widthRaw = Utilities.ReadValue(reader);
			heightRaw = Utilities.ReadValue(reader);

			pinXRaw = Utilities.ReadValue(reader);
			pinYRaw = Utilities.ReadValue(reader);
			locPinXRaw = Utilities.ReadValue(reader);
			locPinYRaw = Utilities.ReadValue(reader);

			angleRaw = Utilities.ReadValue(reader);

			flipXRaw = Utilities.ReadValue(reader);
			flipYRaw = Utilities.ReadValue(reader);

			backgroundColorRaw = stencil.ReadColorValue(reader);
			backgroundColorTransparencyRaw = Utilities.ReadValue(reader);
			foregroundColorRaw = stencil.ReadColorValue(reader);
			foregroundColorTransparencyRaw = Utilities.ReadValue(reader);
			fillPatternRaw = Utilities.ReadValue(reader);

			beginXRaw = Utilities.ReadValue(reader);
			beginYRaw = Utilities.ReadValue(reader);
			endXRaw = Utilities.ReadValue(reader);
			endYRaw = Utilities.ReadValue(reader);

			imageOffsetXRaw = Utilities.ReadValue(reader);
			imageOffsetYRaw = Utilities.ReadValue(reader);
			imageWidthRaw = Utilities.ReadValue(reader);
			imageHeightRaw = Utilities.ReadValue(reader);

			// Version 1 streams end after the image cells; for them the connection list and both
			// arrow cells are left as they were.
			if (version > 1)
			{
				// Earlier versions could erroneously save connections twice
				// when a master was used. Version 2 correctly clears the
				// connection list when a master is used.
				connections.Clear();

				count = reader.ReadInt32();
				for (int i = 0; i < count; i++)
				{
					var connection = new Connection(this);
					connection.LoadFrom(reader, version);
					connections.Add(connection);
				}

				lineBeginArrowRaw = Utilities.ReadValue(reader);
				lineEndArrowRaw = Utilities.ReadValue(reader);
			}
		}

		/// <summary>
		/// Explicit interface entry point that forwards to the internal EvaluateFormula.
		/// </summary>
		object IFormulaEvaluator.EvaluateFormula(object formula)
		{
			return EvaluateFormula(formula);
		}

		/// <summary>
		/// A Formula is evaluated against this shape's Context; any other value, including null, is
		/// returned unchanged, so a constant raw cell is passed straight through.
		/// </summary>
		internal object EvaluateFormula(object value)
		{
			if (value is Formula)
				return ((Formula)value).GetValue(Context);
			else
				return value;
		}

		internal double EvaluateFormulaToDouble(object value)
		{
			return Convert.ToDouble(EvaluateFormula(value), CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// A null cell gives 0, and a double is rounded to the nearest integer with ties to even,
		/// so 2.5 gives 2 and 3.5 gives 4.
		/// </summary>
		internal int EvaluateFormulaToInt(object value)
		{
			return Convert.ToInt32(EvaluateFormula(value), CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// A null cell gives false, so a shape without a flip cell reads as not flipped; a number
		/// gives true when it is nonzero, so 1 gives true and 0 gives false.
		/// </summary>
		internal bool EvaluateFormulaToBool(object value)
		{
			return Convert.ToBoolean(EvaluateFormula(value), CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Writes only the override layer, as counts followed by each child's local state, so it
		/// can be applied again with LoadLocalState to a tree of the same structure. Named sections
		/// are taken from Values, not AllValues, and LoadLocalState walks the same Values. Scratch
		/// values and the fill pattern carry no local state here.
		/// </summary>
		internal void SaveLocalState(BinaryWriter writer)
		{
			writer.Write(Shapes.Count);
			foreach (var shape in Shapes)
				shape.SaveLocalState(writer);
			// Geometries are written by list order, which LoadLocalState matches with an indexed
			// loop.
			writer.Write(geometries.Count);
			foreach (var geometry in geometries)
				geometry.SaveLocalState(writer);

			var ud = userValues.Values;
			writer.Write(ud.Count);
			foreach (var userValue in ud)
				userValue.SaveLocalState(writer);

			var ctrls = controls.Values;
			writer.Write(ctrls.Count);
			foreach (var control in ctrls)
				control.SaveLocalState(writer);

			var props = properties.Values;
			writer.Write(props.Count);
			foreach (var property in props)
				property.SaveLocalState(writer);

			var acts = actions.Values;
			writer.Write(acts.Count);
			foreach (var action in acts)
				action.SaveLocalState(writer);

			// The write call is made for every slot, with or without a value; LoadLocalState reads
			// them back in this same order and casts each one to its nullable type.
			stencil.WriteColorValue(writer, this.lineColorLocal);
			Utilities.WriteValue(writer, lineColorTransparencyLocal);
			Utilities.WriteValue(writer, lineWeightLocal);
			Utilities.WriteValue(writer, linePatternLocal);
			Utilities.WriteValue(writer, lineRoundingLocal);
			Utilities.WriteValue(writer, widthLocal);
			Utilities.WriteValue(writer, heightLocal);
			Utilities.WriteValue(writer, pinXLocal);
			Utilities.WriteValue(writer, pinYLocal);
			Utilities.WriteValue(writer, locPinXLocal);
			Utilities.WriteValue(writer, locPinYLocal);
			Utilities.WriteValue(writer, angleLocal);
			Utilities.WriteValue(writer, flipXLocal);
			Utilities.WriteValue(writer, flipYLocal);

			stencil.WriteColorValue(writer, backgroundColorLocal);
			Utilities.WriteValue(writer, backgroundColorTransparencyLocal);
			stencil.WriteColorValue(writer, foregroundColorLocal);
			Utilities.WriteValue(writer, foregroundColorTransparencyLocal);

			Utilities.WriteValue(writer, beginXLocal);
			Utilities.WriteValue(writer, beginYLocal);
			Utilities.WriteValue(writer, endXLocal);
			Utilities.WriteValue(writer, endYLocal);

			Utilities.WriteValue(writer, imageOffsetXLocal);
			Utilities.WriteValue(writer, imageOffsetYLocal);
			Utilities.WriteValue(writer, imageWidthLocal);
			Utilities.WriteValue(writer, imageHeightLocal);

			// Connections and arrow overrides come last, and LoadLocalState reads them only when
			// version is greater than 1.
			writer.Write(connections.Count);
			foreach (var connection in connections)
				connection.SaveLocalState(writer);

			Utilities.WriteValue(writer, lineBeginArrowLocal);
			Utilities.WriteValue(writer, lineEndArrowLocal);
		}

		/// <summary>
		/// Applies overrides saved by SaveLocalState onto this already loaded tree. Before each
		/// section it compares the stored count with the current one and throws
		/// InvalidOperationException on any difference. For example, a stream holding three
		/// geometries applied to a shape with two fails at that section instead of reading data
		/// into the wrong objects.
		/// </summary>
		internal void LoadLocalState(BinaryReader reader, int version)
		{
			int count = reader.ReadInt32();
			if (count != Shapes.Count)
				throw new InvalidOperationException("The structure of this object has changed.");
			// Children and geometries are matched by position, so reordering them between save and
			// load mixes up their overrides even when the counts agree.
			for (int i = 0; i < count; i++)
				Shapes[i].LoadLocalState(reader, version);

			count = reader.ReadInt32();
			if (count != geometries.Count)
				throw new InvalidOperationException("The structure of this object has changed.");
			for (int i = 0; i < count; i++)
				geometries[i].LoadLocalState(reader, version);

			count = reader.ReadInt32();
			var ud = userValues.Values;
			if (count != ud.Count)
				throw new InvalidOperationException("The structure of this object has changed.");
			// Named sections are matched by the enumeration order of Values, in the same way
			// SaveLocalState wrote them.
			foreach (var userValue in ud)
				userValue.LoadLocalState(reader, version);

			count = reader.ReadInt32();
			var ctrls = controls.Values;
			if (count != ctrls.Count)
				throw new InvalidOperationException("The structure of this object has changed.");
			foreach (var control in ctrls)
				control.LoadLocalState(reader, version);

			count = reader.ReadInt32();
			var props = properties.Values;
			if (count != props.Count)
				throw new InvalidOperationException("The structure of this object has changed.");
			foreach (var property in props)
				property.LoadLocalState(reader, version);

			count = reader.ReadInt32();
			var acts = actions.Values;
			if (count != acts.Count)
				throw new InvalidOperationException("The structure of this object has changed.");
			foreach (var action in acts)
				action.LoadLocalState(reader, version);

			// Each result is unboxed straight to the field's nullable type, so the stored value
			// must have exactly that type; a boxed int where double? is expected throws
			// InvalidCastException.
			lineColorLocal = (TColor?)stencil.ReadColorValue(reader);
			lineColorTransparencyLocal = (double?)Utilities.ReadValue(reader);
			lineWeightLocal = (double?)Utilities.ReadValue(reader);
			linePatternLocal = (int?)Utilities.ReadValue(reader);
			lineRoundingLocal = (double?)Utilities.ReadValue(reader);
			widthLocal = (double?)Utilities.ReadValue(reader);
			heightLocal = (double?)Utilities.ReadValue(reader);
			pinXLocal = (double?)Utilities.ReadValue(reader);
			pinYLocal = (double?)Utilities.ReadValue(reader);
			locPinXLocal = (double?)Utilities.ReadValue(reader);
			locPinYLocal = (double?)Utilities.ReadValue(reader);
			angleLocal = (double?)Utilities.ReadValue(reader);
			flipXLocal = (bool?)Utilities.ReadValue(reader);
			flipYLocal = (bool?)Utilities.ReadValue(reader);

			backgroundColorLocal = (TColor?)stencil.ReadColorValue(reader);
			backgroundColorTransparencyLocal = (double?)Utilities.ReadValue(reader);
			foregroundColorLocal = (TColor?)stencil.ReadColorValue(reader);
			foregroundColorTransparencyLocal = (double?)Utilities.ReadValue(reader);

			beginXLocal = (double?)Utilities.ReadValue(reader);
			beginYLocal = (double?)Utilities.ReadValue(reader);
			endXLocal = (double?)Utilities.ReadValue(reader);
			endYLocal = (double?)Utilities.ReadValue(reader);

			imageOffsetXLocal = (double?)Utilities.ReadValue(reader);
			imageOffsetYLocal = (double?)Utilities.ReadValue(reader);
			imageWidthLocal = (double?)Utilities.ReadValue(reader);
			imageHeightLocal = (double?)Utilities.ReadValue(reader);

			// For version 1 data, the connection overrides and the arrow overrides are left
			// untouched.
			if (version > 1)
			{
				count = reader.ReadInt32();
				if (count != connections.Count)
					throw new InvalidOperationException("The structure of this object has changed.");
				foreach (var connection in connections)
					connection.LoadLocalState(reader, version);

				lineBeginArrowLocal = (int?)Utilities.ReadValue(reader);
				lineEndArrowLocal = (int?)Utilities.ReadValue(reader);
			}
		}

		/// <summary>
		/// Drops every override on this shape, then recurses into children and section objects
		/// before invalidating the raw formulas. The evaluated caches are not cleared here; that is
		/// Invalidate's job.
		/// </summary>
		internal void ResetLocalValues()
		{
			lineColorLocal = null;
			lineColorTransparencyLocal = null;
			lineWeightLocal = null;
			linePatternLocal = null;
			lineRoundingLocal = null;
			lineBeginArrowLocal = null;
			lineEndArrowLocal = null;

			pinXLocal = null;
			pinYLocal = null;
			locPinXLocal = null;
			locPinYLocal = null;
			widthLocal = null;
			heightLocal = null;
			angleLocal = null;

			flipXLocal= null;
			flipYLocal = null;

			foregroundColorLocal = null;
			foregroundColorTransparencyLocal = null;

			backgroundColorLocal = null;
			backgroundColorTransparencyLocal = null;

			beginXLocal = null;
			beginYLocal = null;
			endXLocal = null;
			endYLocal = null;

			imageOffsetXLocal = null;
			imageOffsetYLocal = null;
			imageWidthLocal = null;
			imageHeightLocal = null;

			// The recursion covers child shapes and every section except scratch values, and then
			// InvalidateFormulas runs on this shape.
			foreach (var shape in Shapes)
				shape.ResetLocalValues();
			foreach (var geometry in geometries)
				geometry.ResetLocalValues();
			foreach (var userValue in userValues.AllValues())
				userValue.ResetLocalValues();
			foreach (var control in controls.AllValues())
				control.ResetLocalValues();
			foreach (var connection in connections)
				connection.ResetLocalValues();
			foreach (var property in properties.AllValues())
				property.ResetLocalValues();
			foreach (var action in actions.AllValues())
				action.ResetLocalValues();

			InvalidateFormulas();
		}

		/// <summary>
		/// Clears every cached evaluation on this shape and its descendants, so the next getter
		/// call re-evaluates from the raw cells; overrides survive. Only child shapes, geometries
		/// and scratch values are invalidated directly, and InvalidateFormulas then covers the
		/// remaining sections.
		/// </summary>
		internal void Invalidate()
		{
			lineColor = null;
			lineColorTransparency = null;
			lineWeight = null;
			linePattern = null;
			lineRounding = null;
			lineBeginArrow = null;
			lineEndArrow = null;

			pinX = null;
			pinY = null;
			locPinX = null;
			locPinY = null;
			width = null;
			height = null;
			angle = null;

			flipX= null;
			flipY = null;

			foregroundColor = null;
			foregroundColorTransparency = null;

			backgroundColor = null;
			backgroundColorTransparency = null;
			fillPattern = null;

			beginX = null;
			beginY = null;
			endX = null;
			endY = null;

			imageOffsetX = null;
			imageOffsetY = null;
			imageWidth = null;
			imageHeight = null;

			foreach (var shape in Shapes)
				shape.Invalidate();
			foreach (var geometry in geometries)
				geometry.Invalidate();
			foreach (var scratch in scratchValues)
				scratch.Invalidate();

			InvalidateFormulas();
		}

		/// <summary>
		/// Invalidates every raw cell that holds a Formula, and the formulas of each section, so
		/// the next evaluation recomputes; the type test skips constant cells. Child shapes are not
		/// visited here, because Invalidate and ResetLocalValues already recurse into them and each
		/// child calls this for itself.
		/// </summary>
		void InvalidateFormulas()
		{
			if (this.lineColorRaw is Formula)
				((Formula)this.lineColorRaw).Invalidate();
			if (this.lineColorTransparencyRaw is Formula)
				((Formula)this.lineColorTransparencyRaw).Invalidate();
			if (this.lineWeightRaw is Formula)
				((Formula)this.lineWeightRaw).Invalidate();
			if (this.linePatternRaw is Formula)
				((Formula)this.linePatternRaw).Invalidate();
			if (this.lineRoundingRaw is Formula)
				((Formula)this.lineRoundingRaw).Invalidate();
			if (this.lineBeginArrowRaw is Formula)
				((Formula)this.lineBeginArrowRaw).Invalidate();
			if (this.lineEndArrowRaw is Formula)
				((Formula)this.lineEndArrowRaw).Invalidate();
			if (this.widthRaw is Formula)
				((Formula)this.widthRaw).Invalidate();
			if (this.heightRaw is Formula)
				((Formula)this.heightRaw).Invalidate();
			if (this.pinXRaw is Formula)
				((Formula)this.pinXRaw).Invalidate();
			if (this.pinYRaw is Formula)
				((Formula)this.pinYRaw).Invalidate();
			if (this.locPinXRaw is Formula)
				((Formula)this.locPinXRaw).Invalidate();
			if (this.locPinYRaw is Formula)
				((Formula)this.locPinYRaw).Invalidate();
			if (this.angleRaw is Formula)
				((Formula)this.angleRaw).Invalidate();
			if (this.flipXRaw is Formula)
				((Formula)this.flipXRaw).Invalidate();
			if (this.flipYRaw is Formula)
				((Formula)this.flipYRaw).Invalidate();
			if (this.backgroundColorRaw is Formula)
				((Formula)this.backgroundColorRaw).Invalidate();
			if (this.backgroundColorTransparencyRaw is Formula)
				((Formula)this.backgroundColorTransparencyRaw).Invalidate();
			if (this.foregroundColorRaw is Formula)
				((Formula)this.foregroundColorRaw).Invalidate();
			if (this.foregroundColorTransparencyRaw is Formula)
				((Formula)this.foregroundColorTransparencyRaw).Invalidate();
			if (this.fillPatternRaw is Formula)
				((Formula)this.fillPatternRaw).Invalidate();
			if (this.beginXRaw is Formula)
				((Formula)this.beginXRaw).Invalidate();
			if (this.beginYRaw is Formula)
				((Formula)this.beginYRaw).Invalidate();
			if (this.endXRaw is Formula)
				((Formula)this.endXRaw).Invalidate();
			if (this.endYRaw is Formula)
				((Formula)this.endYRaw).Invalidate();
			if (this.imageOffsetXRaw is Formula)
				((Formula)this.imageOffsetXRaw).Invalidate();
			if (this.imageOffsetYRaw is Formula)
				((Formula)this.imageOffsetYRaw).Invalidate();
			if (this.imageWidthRaw is Formula)
				((Formula)this.imageWidthRaw).Invalidate();
			if (this.imageHeightRaw is Formula)
				((Formula)this.imageHeightRaw).Invalidate();

			foreach (var geometry in geometries)
				geometry.InvalidateFormulas();
			foreach (var scratch in scratchValues)
				scratch.InvalidateFormulas();
			foreach (var userValue in userValues.AllValues())
				userValue.InvalidateFormulas();
			foreach (var control in controls.AllValues())
				control.InvalidateFormulas();
			foreach (var connection in connections)
				connection.InvalidateFormulas();
			foreach (var property in properties.AllValues())
				property.InvalidateFormulas();
			foreach (var action in actions.AllValues())
				action.InvalidateFormulas();
		}

        /// <summary>
        /// Gets the ID of the Shape element.
        /// </summary>
        public string Id { get; private set; }

        /// <summary>
        /// Gets the parent of the Shape element.
        /// </summary>
        public Shape<TColor, TImage> Parent { get; private set; }

        /// <summary>
        /// Gets the Shape elements that belong to this Shape.
        /// </summary>
        public List<Shape<TColor, TImage>> Shapes { get; private set; }

        /// <summary>
        /// Gets the geometry of this Shape element.
        /// </summary>
        public IList<Geometry> Geometries
        {
            // Returns the live list, not a copy, so changes made through it are what Clone, the
            // savers and Invalidate see.
            get { return geometries; }
        }

        /// <summary>
        /// Gets the scratch values that appear in the Shape element.
        /// </summary>
        public IList<GeometryStorage> ScratchValues
        {
            get { return scratchValues; }
        }

        /// <summary>
        /// Gets the custom user values that appear in the Shape element.
        /// </summary>
        public IDictionary<string, UserValue> UserValues
        {
            get { return userValues; }
        }

        /// <summary>
        /// Gets the controls that appear in the Shape element.
        /// </summary>
        public IDictionary<string, Control> Controls
        {
            get { return controls; }
        }

        /// <summary>
        /// Gets the formulas that belong to connection points in the shape.
        /// </summary>
        public List<Connection> Connections
        {
            // Returns the live List, so callers can add or remove connection rows directly, and
            // the savers write whatever it holds.
            get { return connections; }
        }

        /// <summary>
        /// Gets the custom properties of the Shape element.
        /// </summary>
        public IDictionary<string, Property> Properties
        {
            get { return properties; }
        }

        /// <summary>
        /// Gets the custom actions of the Shape element.
        /// </summary>
        public IDictionary<string, Action> Actions
        {
            get { return actions; }
        }

        /// <summary>
        /// Gets the text that appears in the Shape element.
        /// </summary>
        public string Text { get; private set; }

        /// <summary>
        /// True only when all seven raw cells PinX, PinY, LocPinX, LocPinY, Width, Height and Angle
        /// were supplied; the flip cells are not checked, and neither are overrides or caches.
        /// </summary>
        public bool HasPositionInfo
        {
            get
            {
		return pinXRaw != null && pinYRaw != null && 
			locPinXRaw != null && locPinYRaw != null &&
			widthRaw != null && heightRaw != null && angleRaw != null;
            }
        }

        /// <summary>
        /// Gets the line color of the Shape element.
        /// </summary>
        public TColor LineColor
        {
            // Resolution order is override, then cache, then the shape's raw cell, or the line
            // style sheet's raw cell when that is null. A convertible result is used as an index
            // into stencil.ColorTable, so a formula yielding 4 picks ColorTable[4]. Any other
            // result leaves the cache null, returns default(TColor), and retries evaluation on the
            // next call.
            get
            {
				if (lineColorLocal != null)
					return lineColorLocal.Value;
				if (lineColor == null)
				{
					var rawValue = lineColorRaw ?? LineStyleSheet.LineColorRaw;
					var value = EvaluateFormula(rawValue);
					if (value is TColor)
						lineColor = (TColor)value;
					else if (value is TColor?)
						lineColor = (TColor?)value;
					else if (value is IConvertible)
						lineColor = stencil.ColorTable[((IConvertible)value).ToInt32(CultureInfo.InvariantCulture)];
				}

				if (lineColor == null)
					return default(TColor);

                return lineColor.Value;
            }
            // The private setter writes the override, not the raw cell.
            private set { lineColorLocal = value; }
        }

        /// <summary>
        /// Gets the line color transparency of the Shape element.
        /// </summary>
        public double LineColorTransparency
        {
            // Uses the same layering as LineColor with the line style sheet as fallback; when both
            // the shape's cell and the sheet's cell are null, the result is 0.
            get
            {
				if (lineColorTransparencyLocal != null)
					return lineColorTransparencyLocal.Value;
				if (lineColorTransparency == null)
				{
					object rawValue = lineColorTransparencyRaw ?? LineStyleSheet.LineColorTransparencyRaw;
					lineColorTransparency = EvaluateFormulaToDouble(rawValue);
				}

				if (lineColorTransparency == null)
					return 0;

                return lineColorTransparency.Value;
            }
            private set { lineColorTransparencyLocal = value; }
        }

        /// <summary>
        /// Gets the line weight of the Shape element.
        /// </summary>
        public double LineWeight
        {
            // Same layering again, converted to double; the cached weight stays in place until
            // Invalidate, even if the style sheet's formula would now give another value.
            get
            {
				if (lineWeightLocal != null)
					return lineWeightLocal.Value;
				if (lineWeight == null)
				{
					var rawValue = lineWeightRaw ?? LineStyleSheet.LineWeightRaw;
					lineWeight = EvaluateFormulaToDouble(rawValue);
				}

				if (lineWeight == null)
					return 0;

				return lineWeight.Value;
			}
            private set { lineWeightLocal = value; }
        }

        /// <summary>
        /// Gets the line pattern of the Shape element.
        /// </summary>
        public int LinePattern
        {
            // Evaluated through EvaluateFormulaToInt, so a double result is rounded with ties to
            // even: 1.5 becomes 2 and 0.5 becomes 0.
            get
            {
				if (linePatternLocal != null)
					return linePatternLocal.Value;
				if (linePattern == null)
				{
					object rawValue = linePatternRaw ?? LineStyleSheet.LinePatternRaw;
					linePattern = EvaluateFormulaToInt(rawValue);
				}

				if (linePattern == null)
					return 0;

				return linePattern.Value;
			}
            private set { linePatternLocal = value; }
        }

        /// <summary>
        /// Gets the line rounding of the Shape element.
        /// </summary>
        public double LineRounding
        {
            get
            {
				if (lineRoundingLocal != null)
					return lineRoundingLocal.Value;
				if (lineRounding == null)
				{
					object rawValue = lineRoundingRaw ?? LineStyleSheet.LineRoundingRaw;
					lineRounding = EvaluateFormulaToDouble(rawValue);
				}

				if (lineRounding == null)
					return 0;
				
				return lineRounding.Value;
			}
            private set { lineRoundingLocal = value; }
        }

        /// <summary>
        /// Gets the line begin arrow style of the Shape element.
        /// </summary>
        public int LineBeginArrow
        {
            // The arrow cells follow the same pattern; when the file never supplied them, or the
            // binary data was version 1, the line style sheet decides.
            get
            {
				if (lineBeginArrowLocal != null)
					return lineBeginArrowLocal.Value;
				if (lineBeginArrow == null)
				{
					object rawValue = lineBeginArrowRaw ?? LineStyleSheet.LineBeginArrowRaw;
					lineBeginArrow = EvaluateFormulaToInt(rawValue);
				}

				if (lineBeginArrow == null)
					return 0;
				
				return lineBeginArrow.Value;
			}
            private set { lineBeginArrowLocal = value; }
        }

        /// <summary>
        /// Gets the line end arrow style of the Shape element.
        /// </summary>
        public int LineEndArrow
        {
            get
            {
				if (lineEndArrowLocal != null)
					return lineEndArrowLocal.Value;
				if (lineEndArrow == null)
				{
					object rawValue = lineEndArrowRaw ?? LineStyleSheet.LineEndArrowRaw;
					lineEndArrow = EvaluateFormulaToInt(rawValue);
				}

				if (lineEndArrow == null)
					return 0;
				
				return lineEndArrow.Value;
			}
            private set { lineEndArrowLocal = value; }
        }

        /// <summary>
        /// Gets the width of the bounding rectangle of the Shape element.
        /// </summary>
        public double Width
        {
            // Size and position cells have no style-sheet fallback: a null raw width evaluates to
            // 0, and that 0 stays cached until Invalidate. The public setter writes only the
            // override, which SaveLocalState persists but SaveTo does not.
            get
            {
				if (widthLocal != null)
					return widthLocal.Value;
				if (width == null)
					width = EvaluateFormulaToDouble(widthRaw);
				return width.Value;
			}
			set { widthLocal = value; }
        }

        /// <summary>
        /// Gets the height of the bounding rectangle of the Shape element.
        /// </summary>
        public double Height
        {
            get
            {
				// The valid flag only controls the override. When the raw height is a Formula
				// whose expression text contains GUARD, heightLocal is ignored and the cached or
				// freshly evaluated result is returned instead. Contains is an ordinal,
				// case-sensitive test, so a lower-case guard does not match.
				bool valid = true;

				// Exception to Height formulas with GUARD(Height) within them, in these cases we invalidate the cached value.
				Formula cachedValue = heightRaw as Formula;
				if (cachedValue != null && cachedValue.Expression.Contains("GUARD"))
					valid = false;

				if (heightLocal != null && valid)
					return heightLocal.Value;
				if (height == null)
					height = EvaluateFormulaToDouble(heightRaw);
				return height.Value;
			}
			set { heightLocal = value; }
        }

        /// <summary>
        /// Gets the X coordinate of pin located at the center of the Shape element.
        /// </summary>
        public double PinX
        {
            // Pin and LocPin values come straight from their raw cells, with null giving 0;
            // HasPositionInfo tells whether all of them were supplied.
            get
            {
				if (pinXLocal != null)
					return pinXLocal.Value;
				if (pinX == null)
					pinX = EvaluateFormulaToDouble(pinXRaw);
				return pinX.Value;
			}
            private set { pinXLocal = value; }
        }

        /// <summary>
        /// Gets the Y coordinate of pin located at the center of the Shape element.
        /// </summary>
        public double PinY
        {
            get
            {
				if (pinYLocal != null)
					return pinYLocal.Value;
				if (pinY == null)
					pinY = EvaluateFormulaToDouble(pinYRaw);
				return pinY.Value;
			}
            private set { pinYLocal = value; }
        }

        /// <summary>
        /// Gets the X coordinate of pin located at the center of gravity of the Shape element.
        /// </summary>
        public double LocPinX
        {
            get
            {
				if (locPinXLocal != null)
					return locPinXLocal.Value;
				if (locPinX == null)
					locPinX = EvaluateFormulaToDouble(locPinXRaw);
				return locPinX.Value;
			}
            private set { locPinXLocal = value; }
        }

        /// <summary>
        /// Gets the Y coordinate of pin located at the center of gravity of the Shape element.
        /// </summary>
        public double LocPinY
        {
            get
            {
				if (locPinYLocal != null)
					return locPinYLocal.Value;
				if (locPinY == null)
					locPinY = EvaluateFormulaToDouble(locPinYRaw);
				return locPinY.Value;
			}
            private set { locPinYLocal = value; }
        }

        /// <summary>
        /// Gets the angle of rotation of the Shape element.
        /// </summary>
        public double Angle
        {
            // The angle is cached as evaluated; no unit conversion is applied here.
            get
            {
				if (angleLocal != null)
					return angleLocal.Value;
				if (angle == null)
					angle = EvaluateFormulaToDouble(angleRaw);
				return angle.Value;
			}
            private set { this.angleLocal = value; }
        }

        /// <summary>
        /// Gets whether the Shape element is horizontally flipped.
        /// </summary>
        public bool FlipX
        {
            get
            {
				if (flipXLocal != null)
					return flipXLocal.Value;
				// The flip is evaluated once and cached; a nonzero numeric result means flipped.
				if (flipX == null)
					flipX = EvaluateFormulaToBool(flipXRaw);
				return flipX.Value;
			}
            private set { flipXLocal = value; }
        }

        /// <summary>
        /// Gets whether the Shape element is vertically flipped
        /// </summary>
        public bool FlipY
        {
            get
            {
				if (flipYLocal != null)
					return flipYLocal.Value;
				if (flipY == null)
					flipY = EvaluateFormulaToBool(flipYRaw);
				return flipY.Value;

			}
            private set { flipYLocal = value; }
        }

        /// <summary>
        /// Gets the background color of the Shape element.
        /// </summary>
        public TColor BackgroundColor
        {
            // Resolves like LineColor but falls back to the fill style sheet selected by
            // fillStyle. The public setter stores an override that takes precedence over both the
            // raw cell and the sheet.
            get
            {
				if (backgroundColorLocal != null)
					return backgroundColorLocal.Value;
				if (backgroundColor == null)
				{
					var rawValue = backgroundColorRaw ?? FillStyleSheet.BackgroundColorRaw;
					var value = EvaluateFormula(rawValue);
					if (value is TColor)
						backgroundColor = (TColor)value;
					else if (value is TColor?)
						backgroundColor = (TColor?)value;
					else if (value is IConvertible)
						backgroundColor = stencil.ColorTable[((IConvertible)value).ToInt32(CultureInfo.InvariantCulture)];
				}

				return backgroundColor.Value;
			}
			set { backgroundColorLocal = value; }
        }

        /// <summary>
        /// Gets the background color transparency of the Shape element.
        /// </summary>
        public double BackgroundColorTransparency
        {
            // Same layering with the fill style sheet as fallback; when both raw cells are null,
            // the result is 0.
            get
            {
				if (backgroundColorTransparencyLocal != null)
					return backgroundColorTransparencyLocal.Value;
				if (backgroundColorTransparency == null)
				{
					object rawValue = backgroundColorTransparencyRaw ?? FillStyleSheet.BackgroundColorTransparencyRaw;
					backgroundColorTransparency = EvaluateFormulaToDouble(rawValue);
				}

				if (backgroundColorTransparency == null)
					return 0;

				return backgroundColorTransparency.Value;
			}
			set { backgroundColorTransparencyLocal = value; }
        }

        /// <summary>
        /// Gets the foreground color of the Shape element.
        /// </summary>
        public TColor ForegroundColor
        {
            // Mirrors BackgroundColor, using the fill style sheet's foreground cell as the
            // fallback.
            get
            {
				if (foregroundColorLocal != null)
					return foregroundColorLocal.Value;
				if (foregroundColor == null)
				{
					var rawValue = foregroundColorRaw ?? FillStyleSheet.ForegroundColorRaw;
					var value = EvaluateFormula(rawValue);
					if (value is TColor)
						foregroundColor = (TColor)value;
					else if (value is TColor?)
						foregroundColor = (TColor?)value;
					else if (value is IConvertible)
						foregroundColor = stencil.ColorTable[((IConvertible)value).ToInt32(CultureInfo.InvariantCulture)];
				}	

				return foregroundColor.Value;
			}
			set { foregroundColorLocal = value; }
        }

        /// <summary>
        /// Gets the foreground color transparency of the Shape element.
        /// </summary>
        public double ForegroundColorTransparency
        {
            // Same layering; the public setter writes only the override slot, which SaveLocalState
            // persists.
            get
            {
				if (foregroundColorTransparencyLocal != null)
					return foregroundColorTransparencyLocal.Value;
				if (foregroundColorTransparency == null)
				{
					object rawValue = foregroundColorTransparencyRaw ?? FillStyleSheet.ForegroundColorTransparencyRaw;
					foregroundColorTransparency = EvaluateFormulaToDouble(rawValue);
				}

				if (foregroundColorTransparency == null)
					return 0;

				return foregroundColorTransparency.Value;
			}
			set { foregroundColorTransparencyLocal = value; }
        }

        /// <summary>
        /// Gets the fill pattern of the Shape element.
        /// </summary>
        public int FillPattern
        {
            // The fill pattern has no override, so only the cache and raw layers apply. A null
            // evaluation result is cached as 0; any other result is converted with the invariant
            // culture.
            get
            {
				if (fillPattern == null)
				{
					object rawValue = fillPatternRaw ?? FillStyleSheet.FillPatternRaw;
					object value = EvaluateFormula(rawValue);
					if (value == null)
						fillPattern = 0;
					else
						fillPattern = Convert.ToInt32(value, CultureInfo.InvariantCulture);
				}

				return fillPattern.Value;
			}
        }

        /// <summary>
        /// Endpoint cells default to 0 when their raw cell is null, through Convert's handling of
        /// null; an override still takes precedence.
        /// </summary>
        internal double BeginX
        {
            get
            {
				if (beginXLocal != null)
					return beginXLocal.Value;
				if (beginX == null)
					beginX = EvaluateFormulaToDouble(beginXRaw);
				
				if (beginX == null)
					beginX = 0;

				return beginX.Value;
			}
            private set { beginXLocal = value; }
        }

        internal double BeginY
        {
            get
            {
				if (beginYLocal != null)
					return beginYLocal.Value;
				if (beginY == null)
					beginY = EvaluateFormulaToDouble(beginYRaw);
				
				if (beginY == null)
					beginY = 0;

				return beginY.Value;
			}
			private set { beginYLocal = value; }
        }

        internal double EndX
        {
            get
            {
				if (endXLocal != null)
					return endXLocal.Value;
				if (endX == null)
					endX = EvaluateFormulaToDouble(endXRaw);
				
				if (endX == null)
					endX = 0;

				return endX.Value;
			}
			private set { endXLocal = value; }
        }

        internal double EndY
        {
            get
            {
				if (endYLocal != null)
					return endYLocal.Value;
				if (endY == null)
					endY = EvaluateFormulaToDouble(endYRaw);
				
				if (endY == null)
					endY = 0;

				return endY.Value;
			}
			private set { endYLocal = value; }
        }

        /// <summary>
        /// Gets the image associated with the Shape element.
        /// </summary>
        public TImage Image { get { return image; } }

        /// <summary>
        /// Evaluates only when a raw cell exists. With no cell it returns 0 without caching
        /// anything, so the raw cell is checked again on every call.
        /// </summary>
        public double ImageOffsetX
		{
			get
			{
				if (imageOffsetXLocal != null)
					return imageOffsetXLocal.Value;
				if (imageOffsetX == null && imageOffsetXRaw != null)
					imageOffsetX = EvaluateFormulaToDouble(imageOffsetXRaw);

				if (imageOffsetX == null)
					return 0;

				return imageOffsetX.Value;
			}
			private set { imageOffsetXLocal = value; }
		}

		public double ImageOffsetY
		{
			get
			{
				if (imageOffsetYLocal != null)
					return imageOffsetYLocal.Value;
				if (imageOffsetY == null && imageOffsetYRaw != null)
					imageOffsetY = EvaluateFormulaToDouble(imageOffsetYRaw);

				if (imageOffsetY == null)
					return 0;

				return imageOffsetY.Value;
			}
			private set { imageOffsetYLocal = value; }
		}

		/// <summary>
		/// Same rule as ImageOffsetX: 0 without a raw cell, otherwise the evaluated and cached
		/// value unless an override is set.
		/// </summary>
		public double ImageWidth
		{
			get
			{
				if (imageWidthLocal != null)
					return imageWidthLocal.Value;
				if (imageWidth == null && imageWidthRaw != null)
					imageWidth = EvaluateFormulaToDouble(imageWidthRaw);

				if (imageWidth == null)
					return 0;

				return imageWidth.Value;
			}
			private set { imageWidthLocal = value; }
		}

		public double ImageHeight
		{
			get
			{
				if (imageHeightLocal != null)
					return imageHeightLocal.Value;
				if (imageHeight == null && imageHeightRaw != null)
					imageHeight = EvaluateFormulaToDouble(imageHeightRaw);

				if (imageHeight == null)
					return 0;

				return imageHeight.Value;
			}
			private set { imageHeightLocal = value; }
		}

		/// <summary>
		/// Created once in the constructor from this shape and never replaced; every formula read
		/// through EvaluateFormula uses it.
		/// </summary>
		internal EvaluationContext Context { get; private set; }

		EvaluationContext IFormulaEvaluator.Context
		{
			get { return Context; }
		}

		/// <summary>
		/// Delegates to the stencil, so all shapes of one stencil share the helper that
		/// LoadFrom(XmlElement) uses to build images.
		/// </summary>
		internal IPlatformHelper<TColor, TImage> PlatformHelper
		{
			get { return this.stencil.PlatformHelper; }
		}

		/// <summary>
		/// Indexes stencil.StyleSheets by fillStyle on every access, so a different fillStyle
		/// switches the fallback immediately, while values already cached from the previous sheet
		/// remain until Invalidate.
		/// </summary>
		StyleSheet<TColor, TImage> FillStyleSheet
		{
			get { return stencil.StyleSheets[fillStyle]; }
		}

		/// <summary>
		/// Same lookup by lineStyle, used by every line getter whose own raw cell is null.
		/// </summary>
		StyleSheet<TColor, TImage> LineStyleSheet
		{
			get { return stencil.StyleSheets[lineStyle]; }
		}
	}
}
