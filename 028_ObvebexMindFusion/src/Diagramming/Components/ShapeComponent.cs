using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Xml;
using Obvebex.MindFusion.Drawing;
using Obvebex.MindFusion.Json;
using Brush = Obvebex.MindFusion.Drawing.Brush;
using Pen = Obvebex.MindFusion.Drawing.Pen;

namespace Obvebex.MindFusion.Diagramming.Components
{
    /// <summary>
	/// Represents a shape component.
	/// </summary>
	public class ShapeComponent : ComponentBase
	{
		/// <summary>
		/// Creates a new instance of the class.
		/// </summary>
		public ShapeComponent()
		{
		}

        /// <summary>
        /// Saves the runtime state of the component.
        /// </summary>
        /// <param name="writer">The binary writer to write to.</param>
        /// <param name="context">Current persisting context.</param>
        protected internal override void SaveTo(BinaryWriter writer, PersistContext context)
        {
            base.SaveTo(writer, context);

            if (shape != null)
            {
                // The marker 0 means a shape follows and -1 means none; LoadFrom checks for -1
                // only.
                writer.Write(0);

                writer.Write(shape.Id);

                // Shapes with an empty Id have no registry entry and are written out in full;
                // shapes that have an Id are saved by Id alone.
                if (shape.Id == "")
                    context.SaveObject(shape);
            }
            else
            {
                writer.Write((int)-1);
            }

            SaveObject(brush, writer, context);
            SaveObject(pen, writer, context);
            writer.Write(isOutline);
        }

        /// <summary>
        /// Loads the runtime state of the component.
        /// </summary>
        /// <param name="reader">The binary reader to read from.</param>
        /// <param name="context">Current persisting context.</param>
        protected internal override void LoadFrom(BinaryReader reader, PersistContext context)
        {
            base.LoadFrom(reader, context);

            int hasShape = reader.ReadInt32();

            if (hasShape != -1)
            {
                string id = reader.ReadString();

                if (id == "")
                {
                    shape = (Shape)context.LoadObject();
                }
                else
                {
                    // An unknown Id falls back to the "Rectangle" shape; shapes with an empty Id
                    // are cloned so that components do not share an instance.
                    Shape s = Shape.FromId(id);
                    Shape d = Shape.FromId("Rectangle");

                    if (s != null)
                        d = s;

                    if (d.Id == "")
                        shape = (Shape)d.Clone();
                    else
                        shape = d;
                }
            }

            brush = LoadObject<Brush>(reader, context);
            pen = LoadObject<Pen>(reader, context);

            // Files of version 50 or older have no outline flag, so the field keeps its default of
            // false.
            if (context.FileVersion > 50)
            {
                isOutline = reader.ReadBoolean();
            }
        }

        /// <summary>
        /// Saves the runtime state of the component.
        /// </summary>
        /// <param name="xmlElement">The XML element to write to.</param>
        /// <param name="context">Current persisting context.</param>
        protected internal override void SaveToXml(XmlElement xmlElement, XmlPersistContext context)
        {
            base.SaveToXml(xmlElement, context);

            context.WriteShape(shape, "Shape", xmlElement);
            context.WriteBrush(brush, "Brush", xmlElement);
            context.WritePen(pen, "Pen", xmlElement);
            context.WriteBool(isOutline, "IsOutline", xmlElement);
        }

        /// <summary>
        /// Loads the runtime state of the component.
        /// </summary>
        /// <param name="xmlElement">The XML element to read from.</param>
        /// <param name="context">Current persisting context.</param>
        protected internal override void LoadFromXml(XmlElement xmlElement, XmlPersistContext context)
        {
            base.LoadFromXml(xmlElement, context);

            shape = context.ReadShape("Shape", xmlElement);
            brush = context.ReadBrush("Brush", xmlElement);
            pen = context.ReadPen("Pen", xmlElement);
            isOutline = context.ReadBool("IsOutline", xmlElement);
        }

        /// <summary>
        /// Saves the runtime state of the component.
        /// </summary>
        /// <param name="obj">The JSON object to write into.</param>
        /// <param name="context">Current persisting context.</param>
        protected internal override void SaveToJson(JsonObject obj, JsonPersistContext context)
        {
            base.SaveToJson(obj, context);
            obj.Add("shape", context.WriteShape(shape));
            obj.Add("brush", context.WriteBrush(brush));
            obj.Add("pen", context.WritePen(pen));
            obj.Add("isOutline", isOutline);
        }

        /// <summary>
        /// Loads the runtime state of the component.
        /// </summary>
        /// <param name="obj">The JSON object to read from.</param>
        /// <param name="context">Current persisting context.</param>
        protected internal override void LoadFromJson(JsonObject obj, JsonPersistContext context)
        {
            base.LoadFromJson(obj, context);
            // Each key is optional, so JSON that lacks it keeps the current value.
            if (obj.GetValue("shape") != null)
                shape = context.ReadShape(obj["shape"]);
            if (obj.GetValue("brush") != null)
                brush = context.ReadBrush(obj["brush"]);
            if (obj.GetValue("pen") != null)
                pen = context.ReadPen(obj["pen"]);
            if (obj.GetValue("isOutline") != null)
                isOutline = (bool)obj["isOutline"];
        }

        /// <summary>
        /// Draws the component in the specified graphics.
        /// </summary>
        /// <param name="graphics">Graphics object.</param>
        /// <param name="options">Current render options. This parameter commonly has zero value (RenderOptions.None)
        /// but it can also have one or more of the RenderOptions flags, if any component have requested additional information.</param>
        public override void Draw(IGraphics graphics, RenderOptions options)
        {
            if (!Visible)
                return;

            // Without a shape there is no path to fill, and the GDI objects below are never
            // created.
            if (shape == null)
                return;

            GraphicsPath graphicsPath = CreateGraphicsPath();

            System.Drawing.Pen gdiPen = CreatePen(graphics);
            System.Drawing.Brush systemBrush = CreateBrush(Bounds);

            IComponentHost host = ParentHost;
            DiagramNode.DrawParams ds = null;

            // Effects run only for a host; the cast may give a null node, which DrawParams and the
            // rotation call would receive.
            if (host != null)
            {
                DiagramNode node = host as DiagramNode;

                ds = new DiagramNode.DrawParams(node);
                ds.Graphics = graphics;
                ds.Shadow = false;
                ds.Options = options;
                ds.Brush = brush;
                ds.Pen = pen;
                ds.IsEllipse = shape != null && shape.IsEllipse;
                ds.BrushBounds = Bounds;
                ds.SystemBrush = systemBrush;
                ds.SystemPen = gdiPen;
                ds.OriginalBounds = Bounds;
                ds.Path = graphicsPath;

                RectangleF h = host.Bounds;
                RectangleF i = GetDocumentBounds();
                // Document bounds are made relative to the host before rotating them around the
                // host's local center.
                i.X -= h.X;
                i.Y -= h.Y;

                i = DiagramNode.GetRotatedBounds(i, node.GetLocalCenter(), node.RotationAngle);
                ds.RotatedBounds = i;
            }

            if (ds != null) host.ApplyEffects(this, ds, EffectPhase.BeforeFill);

            if (ds != null)
            {
                // An effect can suppress the default fill or clear the brush; the fill and outline
                // phases are checked separately.
                if (!ds.SkipDefaultDrawing && ds.SystemBrush != null)
                    graphics.FillPath(ds.SystemBrush, graphicsPath);
            }
            else
            {
                graphics.FillPath(systemBrush, graphicsPath);
            }

            if (host != null) host.ApplyEffects(this, ds, EffectPhase.AfterFill);

            if (ds != null)
            {
                if (!ds.SkipDefaultDrawing && ds.SystemPen != null)
                    graphics.DrawPath(ds.SystemPen, graphicsPath);
            }
            else
            {
                graphics.DrawPath(gdiPen, graphicsPath);
            }

            if (host != null) host.ApplyEffects(this, ds, EffectPhase.AfterOutline);

            // Every GDI object made in this method is disposed here, so they must not be kept by
            // effects.
            if (ds != null) ds.Dispose();

            systemBrush.Dispose();
            gdiPen.Dispose();

            graphicsPath.Dispose();
        }

        internal override GraphicsPath CreateOutlinePath(RectangleF bounds, float rotationAngle)
        {
            if (shape == null) 
                return null;

            GraphicsPath p = shape.GetHitPath(bounds, 0f, 0f, false, false);

            IComponentHost host = ParentHost;

            if (p != null && rotationAngle != 0 && host != null)
            {
                RectangleF hbounds = host.Bounds;

                // Zeroing the origin rotates around the host's local center, matching the
                // component's host-relative bounds.
                hbounds.X = 0;
                hbounds.Y = 0;

                PointF localCenter = new PointF(hbounds.X + hbounds.Width / 2, hbounds.Y + hbounds.Height / 2);

                System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix();
                matrix.RotateAt(rotationAngle, localCenter);

                p.Transform(matrix);
            }

            return p;
        }

        /// <summary>
        /// Internal method used to get a graphics path, which outlines the shape of this diagram node.
        /// It is not intented for public use, only for internal purposes.
        /// </summary>
        /// <returns>A GraphicsPath object, which outlines the shape.</returns>
        protected GraphicsPath CreateGraphicsPath()
        {
            if (shape == null)
                return null;

            return shape.GetRenderingPath(Bounds, 0, 0);
        }
        
        private System.Drawing.Pen CreatePen(IGraphics graphics)
        {
            if (pen != null)
            {
                return pen.CreateGdiPen(graphics);
            }
            else
            {
                // With no pen set the outline is drawn black at width 0, which GDI+ renders one
                // pixel wide.
                return (new Pen(Color.Black, 0)).CreateGdiPen(graphics);
            }
        }

        /// <summary>
        /// Helper method to create an actual GDI brush from node's desccription.
        /// </summary>
        /// <param name="bounds">Brush area.</param>
        /// <returns>Brush to use to fill the element.</returns>
        private System.Drawing.Brush CreateBrush(RectangleF bounds)
        {
            if (brush != null)
            {
                return brush.CreateGdiBrush(bounds);
            }
            else
            {
                // Without a brush the shape is filled white, not left transparent.
                return new System.Drawing.SolidBrush(Color.White);
            }
        }

        /// <summary>
        /// Gets or sets the shape of this component.
        /// </summary>
        public Shape Shape
        {
            get { return shape; }
            set { shape = value; }
        }

        /// <summary>
        /// Gets or sets the pen used to draw the outline of the component.
        /// </summary>
        public Pen Pen
        {
            get { return pen; }
            set { pen = value; }
        }

        /// <summary>
        /// Gets or sets the brush used to fill the interior of the component.
        /// </summary>
        public Brush Brush
        {
            get { return brush; }
            set { brush = value; }
        }

        /// <summary>
        /// Gets or sets whether to show the shape as an outline or as a filled area.
        /// </summary>
        public bool IsOutline
        {
            get { return isOutline; }
            set { isOutline = value; }
        }

        private Shape shape;
        private Pen pen;
        private Brush brush;
        private bool isOutline;
    }
}
