namespace Obvebex.MindFusion.Diagramming
{
	using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Xml;

	using Obvebex.MindFusion.Drawing;

	/// <summary>
	/// Represents one of the decorations that are drawn on a shape.
	/// </summary>
	public class ShapeDecoration
	{
        /// <summary>
        /// Creates new instance of the class ShapeDecoration.
        /// </summary>
        /// <remarks>
        /// <para>
        /// Creates new instance of this class with specified array of shape templates, 
        /// which will be used for building the decoration.
        /// </para>
        /// </remarks>
        /// <param name="elements">The element templates for building the shape.</param>
        /// <param name="brush">The brush.</param>
        /// <param name="fillMode">The fill mode.</param>
        /// <param name="pen">The pen.</param>
        /// <seealso cref="ElementTemplate"/>
        public ShapeDecoration(ElementTemplate[] elements, MindFusion.Drawing.Brush brush, FillMode fillMode, MindFusion.Drawing.Pen pen)
        {
            this.elements = elements;
            this.brush    = brush;
            this.fillMode = fillMode;
            this.pen      = pen;
            CheckVaryingDecorations();
        }

        /// <summary>
        /// Sets varyingDecorations once, at construction or load, so that Draw does not rescan the
        /// elements on every paint. An element counts as varying unless it has all three defaults:
        /// Color.Empty, DashStyle.Custom and a width of -1. One such element is enough to set the
        /// flag.
        /// </summary>
        private void CheckVaryingDecorations()
        {
            // Dash-style, Width, Color
            // Init the varyingDecorations flag here to avoid doing this when drawing the shapes.

            if (elements == null)
                return;

            // The flag is never reset here. A LoadFromXml that replaces the elements keeps the
            // result of the earlier scan when that scan already found a varying element.
            if (!varyingDecorations)
            {
                for (int e = 0; e < elements.GetLength(0); e++)
                {
                    ElementTemplate line = elements[e];
                    // An element with its own color, dash style or width needs its own pen, so it
                    // cannot be stroked as part of one shared path.
                    if (!(
                        (line.Color == Color.Empty) &&
                        (line.DashStyle == System.Drawing.Drawing2D.DashStyle.Custom) &&
                            (line.Width == -1.0f)))
                    {
                        varyingDecorations = true;
                        break;
                    }
                }
            }
        }

		/// <summary>
		/// Obtains a GraphicsPath, which contains the shapes of this shape decoration, rotated
		/// to conform with the rotationAngle and orientation parameters. 
		/// </summary>
		/// <remarks>
		/// <para>
		/// This method calls GetHitPath internally and uses it as GraphicsPath when drawing the decorations.
		/// </para>
		/// </remarks>
		/// <param name="rc">The bounding rectangle of the decorated shape.</param>
		/// <param name="rotation">The rotation angle.</param>
		/// <param name="orientation">The orientation angle.</param>
		/// <seealso cref="GetHitPath"/>
		/// <returns>The path to be drawn.</returns>
		internal GraphicsPath GetDecorationPath(RectangleF rc, float rotation, float orientation)
		{
            return GetHitPath(rc, rotation, orientation);
        }

		/// <summary>
		/// Rotates and orients a path, which contains the shape decoration and can be used for hit testing.
		/// </summary>
		/// <remarks>
		/// <para>
		/// Obtains a GraphicsPath, which contains the shapes of this shape decoration, rotated
		/// to conform with the rotationAngle and orientation parameters. 
		/// </para>
		/// </remarks>
		/// <param name="rc">The bounding rectangle of the decorated shape.</param>
		/// <param name="rotationAngle">The rotation angle.</param>
		/// <param name="orientation">The orientation angle.</param>
		/// <seealso cref="GetHitPath"/>
		/// <returns>The path to be drawn.</returns>
		internal GraphicsPath GetHitPath(RectangleF rc, float rotationAngle, float orientation)
		{
			GraphicsPath path = new GraphicsPath(this.fillMode);

			// Every element is added to the same path, and only one figure is closed at the end.
			// With FillMode.Alternate, overlapping parts of the elements leave holes. With
			// Winding, they do not.
			for (int e = 0; e < elements.GetLength(0); e++)
                elements[e].AddToPath(path, rc, orientation);

            path.CloseFigure();

			// Rotation is applied after the path is built, around the center of rc. A rotation of
			// 0 leaves the path as it was built.
			RotatePath(rc, path, rotationAngle);

			return path;
		}

        /// <summary>
        /// Returns null when the angle is 0, because nothing is pushed onto the graphics state. A
        /// caller must restore only a non-null state.
        /// </summary>
        private GraphicsState ApplyRotation(IGraphics graphics, PointF pivot, float rotationAngle)
        {
            GraphicsState state = null;
            if (rotationAngle != 0.0f)
            {
                state = graphics.Save();
                // The translate, rotate and translate-back steps rotate the drawing about pivot
                // rather than about the origin. For example, with pivot (50,50) and a 90 degree
                // angle, the point (60,50) maps to (50,60).
                graphics.TranslateTransform(pivot.X, pivot.Y);
				graphics.RotateTransform(rotationAngle);
                graphics.TranslateTransform(-pivot.X, -pivot.Y);
            }
            return state;
        }


        private void RotatePath(
            RectangleF rc, 
            GraphicsPath path, 
            float rotationAngle)
		{
			if (rotationAngle != 0.0f)
			{
				Matrix m = new Matrix();
				m.RotateAt(rotationAngle, InternalUtils.GetCenter(rc));
				path.Transform(m);
				m.Dispose();
			}
        }

		/// <summary>
		/// Clones this instance of shape decoration.
		/// </summary>
		/// <remarks>
		/// <para>
		/// The new instance of shape decoration is exact copy of this instance (same brush, fill mode, pen and shape elements).
		/// </para>
		/// </remarks>
		/// <returns>The clone.</returns>
		public Object Clone()
		{
			// Elements, brush and pen are each cloned, so the copy shares none of them with the
			// original. This throws if elements is null.
			ElementTemplate[] cloneElements = new ElementTemplate[this.elements.Length];
			for (int e = 0; e < elements.GetLength(0); e++)
				cloneElements[e] = elements[e].Clone() as ElementTemplate;

			MindFusion.Drawing.Brush cloneBrush   = brush != null ? brush.Clone() as MindFusion.Drawing.Brush : null;
			MindFusion.Drawing.Pen   clonePen     = pen != null ? pen.Clone() as MindFusion.Drawing.Pen : null;
			ShapeDecoration cloned = new ShapeDecoration(cloneElements, cloneBrush, this.fillMode, clonePen);

            return cloned;
        }

		/// <summary>
		/// Draws one shape decoration with the specified graphics, pen, shadow flag, bounding rectangle and orientation angle.
		/// </summary>
		/// <remarks>
		/// <para>
		/// This function shoul be called often if more then one decorations are contained in the shape. 
		/// </para>
		/// </remarks>
		/// <param name="graphics">The graphics.</param>
		/// <param name="defaultPen">The default pen.</param>
		/// <param name="shadow">if set to <c>true</c> - indicates if it's a shadow.</param>
		/// <param name="rc">The rectangle.</param>
		/// <param name="orientation">The orientation.</param>
		internal void Draw( IGraphics graphics, 
                            System.Drawing.Pen defaultPen, 
                            bool shadow, 
                            RectangleF rc,
                            float orientation)
		{
            // The fill and the outline use the same path built from elements, so the two always
            // line up.
            GraphicsPath path = Shape.CreatePath(elements, rc, orientation, true);

            // A shadow is filled with the default pen's brush rather than the decoration's own
            // brush, so every shadow has one uniform color.
            if (shadow)
				graphics.FillPath(defaultPen.Brush, path);
            else
            {
                // The GDI brush is created from an empty rectangle. It is disposed right after the
                // fill because the graphics object does not keep it.
                using (System.Drawing.Brush tmpBrush = brush.CreateGdiBrush(RectangleF.Empty))
                {
                    graphics.FillPath(tmpBrush, path);
                }
            }

            // The decoration's own pen is used only for a non-shadow draw with a pen set. Every
            // other case strokes with defaultPen.
            System.Drawing.Pen borderPen = (!shadow && pen != null) ? 
                pen.CreateGdiPen(graphics) : defaultPen;

            // With varying elements, each element is stroked on its own so its color, dash and
            // width apply. Otherwise one DrawPath call strokes the whole outline.
            if (HasVaryingDecorations())
				Shape.Draw(elements, graphics, borderPen, rc, orientation, false);
			else
				graphics.DrawPath(borderPen, path);

            // Only the pen created above is disposed. defaultPen belongs to the caller and must
            // stay alive.
            if (borderPen != defaultPen)
                borderPen.Dispose();
		}

        internal bool HasVaryingDecorations()
        {
            return varyingDecorations;
        }

		/// <summary>
		/// Gets or sets the Brush, which will be used for filling or shadow colouring of the shape decoration.
		/// </summary>
		/// <seealso cref="SolidBrush"/>
		/// <value>The brush.</value>
		public MindFusion.Drawing.Brush Brush
		{
            get { return brush;  }
            set { brush = value; }
        }

		/// <summary>
		/// Gets or sets the fill mode.
		/// </summary>
		/// <value>The fill mode.</value>
		public FillMode FillMode
		{
            get { return fillMode;   }
            set { fillMode = value; }
        }

		/// <summary>
		/// Gets or sets the Pen to be used when drawing the borders of the shape.
		/// </summary>
		/// <seealso cref="Pen"/>
		/// <value>The pen.</value>
		public MindFusion.Drawing.Pen Pen
		{
            get { return pen;   }
            set { pen = value; }
        }

		/// <summary>
		/// Returns the array of element templates, which constitute the shape.
		/// </summary>
		/// <value>The elements.</value>
		public ElementTemplate[] Elements
		{
            get { return elements;  }
        }

        /// <summary>
        /// Saves all settings of this instance of the decoration to the specified XML element.
        /// </summary>
        /// <remarks>
        /// <para>
        /// This member is intended to support the internal infrastructure and is not for use in your code.
        /// </para>
        /// </remarks>
        /// <param name="xmlElement">The XML element.</param>
        /// <param name="context">The context for persisting objects, that have cyclic references.</param>
        public void SaveToXml(XmlElement xmlElement, XmlPersistContext context)
        {
            // The layout is a shape-decoration element that holds decorations, brush, pen and
            // fill-mode. LoadFromXml is passed this shape-decoration element and reads the same
            // child names.
            XmlElement decorationElement = context.AddChildElement("shape-decoration", xmlElement);            
            this.SaveTemplateElements(this.elements, decorationElement, "decorations", context);

            // The brush element is written even when brush is null, so an empty brush element can
            // be read back. On load, a brush is read whenever the element is present.
            XmlElement brushElement = context.AddChildElement("brush", decorationElement);            
            if (this.brush != null)
                context.WriteBrushContent(brushElement, this.brush);

            context.WritePen(this.pen, "pen", decorationElement);            
            context.WriteInt((int)this.fillMode, "fill-mode", decorationElement);            
        }

        /// <summary>
        /// Loads all settings for this instance of the shape decoration 
        /// from the specified XML element.
        /// </summary>
        /// <remarks>
        /// <para>
        /// This member is intended to support the internal infrastructure and is not for use in your code.
        /// </para>
        /// </remarks>
        /// <param name="xmlElement">The XML element.</param>
        /// <param name="context">The context for persisting objects, that have cyclic references.</param>
        public void LoadFromXml(XmlElement xmlElement, XmlPersistContext context)
        {
            // If no decorations child exists, elements becomes null. Draw and GetHitPath would
            // then fail on a decoration loaded this way.
            this.elements = this.LoadTemplateElements(xmlElement, "decorations", context);

            XmlElement brushElement = context.SelectNode(xmlElement, "brush");
            if (brushElement != null)
                this.brush = context.ReadBrushContent(brushElement);
            
            this.pen = context.ReadPen("pen", xmlElement);
            this.fillMode = (FillMode)context.ReadInt("fill-mode", xmlElement);

            // The flag is rescanned after loading, because the loaded elements may differ from
            // those given at construction.
            this.CheckVaryingDecorations();
        }

        private void SaveTemplateElements(
            ElementTemplate[] templates,
            XmlElement parentElement,
            string name,
            XmlPersistContext context)
        {
            // Null templates write no decorations element at all, which LoadTemplateElements reads
            // back as null.
            if (templates == null)
                return;
                
            XmlElement elementsElement = context.AddChildElement(name, parentElement);
            foreach (ElementTemplate e in templates)
            {
                XmlElement templateElement = context.AddChildElement(e.XmlName, elementsElement);
                e.SaveToXml(templateElement, context);
            }
        }

        private ElementTemplate[] LoadTemplateElements(
            XmlElement parentElement,
            string name,
            XmlPersistContext context)
        {
            if (parentElement == null)
                return null;

            XmlElement elementsElement = context.SelectNode(parentElement, name);
            if (elementsElement == null)
                return null;

            System.Collections.Generic.List<ElementTemplate> templates = new System.Collections.Generic.List<ElementTemplate>();

            // Child element names choose the template type. Names that FromXmlName does not know
            // are skipped, so the result can be shorter than the saved list.
            foreach (XmlElement templateElement in elementsElement.ChildNodes)
            {
                ElementTemplate template = ElementTemplate.FromXmlName(templateElement.Name);
                if (template == null)
                    continue;

                template.LoadFromXml(templateElement, context);
                templates.Add(template);
            }

            return templates.ToArray();
        }

		private ElementTemplate[] elements;
		private System.Drawing.Drawing2D.FillMode fillMode;

		private MindFusion.Drawing.Brush brush;
		private MindFusion.Drawing.Pen pen;

        internal int offsetElements = 0;
        private bool varyingDecorations = false;
    }
}
