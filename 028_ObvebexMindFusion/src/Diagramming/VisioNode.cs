using System;
using System.IO;
using System.Xml;
using System.Drawing;
using System.Collections.Generic;

using Obvebex.MindFusion.Vsx;
using Obvebex.MindFusion.Drawing;
using Drawing2D = System.Drawing.Drawing2D;
using Obvebex.MindFusion.Json;
using Brush = System.Drawing.Brush;
using SolidBrush = System.Drawing.SolidBrush;
using Pen = System.Drawing.Pen;

namespace Obvebex.MindFusion.Diagramming
{
	/// <summary>
	/// Represents a shapeless node that can contain Visio content.
	/// </summary>
	/// <remarks>
	/// This class lets you imitate drag-drop stencil usage. Procedure is:
	/// - Create VisioStencil by loading a XML file.
	/// - Assign Content using a VisioStencil and VisioContent that you need. You can use the same instance of content in several nodes.
	/// Built-in Visio stencils use string identifiers instead of numeric.
	/// </remarks>
	public class VisioNode : DiagramNode
	{
		/// <summary>
		/// Null means the node draws only its base appearance and text.
		/// </summary>
		private VisioContent content;

		/// <summary>
		/// Initializes an empty VisioNode.
		/// </summary>
		public VisioNode() {}

		/// <summary>
		/// Initializes a new VisioNode and assignes it to the given Diagram.
		/// </summary>
		/// <param name="parent">The Diagram where this node will be placed.</param>
		public VisioNode(Diagram parent)
			: base(parent)
		{			
		}
		
		/// <summary>
		/// Initializes VisioNode as a copy of a VisioNode object.
		/// </summary>
		/// <param name="prototype">The VisioNode object to copy.</param>
		public VisioNode(VisioNode prototype)
			: base(prototype)
		{
			// clone the content (a master) but don't modify the original master
			if (prototype.content != null) Content = prototype.content.Clone();
		}
        
        /// <summary>
        /// Called by diagram to draw the shadow of this node.
        /// </summary>
        /// <param name="graphics">IGraphics interface to draw with.</param>
        /// <param name="options">Current render options.</param>
        public override void DrawShadowLocal( IGraphics graphics, RenderOptions options )
        {
            // Visio nodes do not draw shadows
        }

		/// <summary>
		/// Called by diagram to draw this node.
		/// </summary>
		/// <param name="graphics">IGraphics interface to draw with.</param>
		/// <param name="options">Current render options.</param>
		public override void DrawLocal(IGraphics graphics, RenderOptions options)
		{
			// The base drawing runs before the Y flip below, so it stays upright.
			base.DrawLocal(graphics, options);

			if (content != null)
			{
				RectangleF target = GetLocalBounds();

				// Visio shapes are drawn upside down and we have to adjust cache specifically each time.
				float center = target.Y + target.Height / 2;
				Drawing2D.GraphicsState flipState = graphics.Save();
				// Flips about the horizontal center line: with Y = 10 and Height = 20, center = 20
				// and a point at y = 15 maps to y = 25.
				graphics.TranslateTransform(0, center);
				graphics.ScaleTransform(1, -1);
				graphics.TranslateTransform(0, -center);

				// Each top-level shape draws into the whole local bounds of the node.
				foreach (Shape<Color, Image> shape in content.Master.Shapes)
				{
					DrawShape(graphics, options, shape, target);
				}
				graphics.Restore(flipState);
			}

			// Text is drawn only when the scale is above 1.
			if (options.EnableText && options.Scale > 1 && Text.Length > 0)
				DrawText(graphics, GetLocalBounds());
		}

		/// <summary>
		/// Saves the graphics state up front so every transform made here for this shape and its
		/// children is undone at the end.
		/// </summary>
		private void DrawShape(IGraphics graphics, RenderOptions options, Shape<Color, Image> shape, RectangleF target)
		{
			Drawing2D.GraphicsState state = graphics.Save();
			
			// Place this shape in the space the parent shape occupies.
			graphics.TranslateTransform(target.X, target.Y);

			// Obtain the target "rectangle" of this shape.
			// It will differ from target if the shape has geometry and
			// contains it's own PinX etc.
			RectangleF br = target;

			// Without position info the shape fills the target rectangle it was given.
			if (shape.HasPositionInfo)
			{
				// Position info is given in inches
				double pinX = MeasureUnit.Inch.Convert( shape.PinX, Parent.MeasureUnit );
				// Stencil coordinates are in inches; each one is turned into the diagram's unit
				// before use.
				double pinY = MeasureUnit.Inch.Convert( shape.PinY, Parent.MeasureUnit );
				double locPinX = MeasureUnit.Inch.Convert( shape.LocPinX, Parent.MeasureUnit );
				double locPinY = MeasureUnit.Inch.Convert( shape.LocPinY, Parent.MeasureUnit );
				double width = MeasureUnit.Inch.Convert( shape.Width, Parent.MeasureUnit );
				double height = MeasureUnit.Inch.Convert( shape.Height, Parent.MeasureUnit );

				double angle = InternalUtils.Deg(shape.Angle);
				bool fx = shape.FlipX;
				bool fy = shape.FlipY;

				// If no parent, the shape's origin is the center
				if (shape.Parent == null) { pinX = width / 2; pinY = height / 2; }

				// transforming a shape involves four steps
				// 1. translating it to its desired position
				if (shape.Parent == null) br = new RectangleF((float)(pinX - width / 2), (float)(pinY - height / 2), (float)width, (float)height);
				else br = new RectangleF((float)(pinX - locPinX), (float)(pinY - locPinY), (float)width, (float)height);

				// Offsets only when the shape's rectangle differs from the one passed in.
				if (br != target)
				{
					graphics.TranslateTransform(br.X, br.Y);
					target = br;
				}

				// 2. translating its transformation pin to the origin
				// 3. scaling and rotating it
				// 4. translating pin back to initial position
				bool rotate = Math.Abs(angle) > 1e-6;
				// The flip and rotation happen about the local pin, so the pin stays in place.
				if (rotate || fx || fy)
				{
					graphics.TranslateTransform((float)locPinX, (float)locPinY);
					if (fx|| fy) graphics.ScaleTransform(fx ? -1 : 1, fy ? -1 : 1);
						
					// A single flip reverses the turning direction, so the angle is negated; two
					// flips cancel out.
					if (rotate) graphics.RotateTransform((float)(angle * (fx ^ fy ? -1 : 1)));
					
					graphics.TranslateTransform( (float)-locPinX, (float)-locPinY);
				}
			}

			// Translate target rectangle to the shape's 0,0 so that cached shapes and geometries
			// are cached at the new origin.
			target.X = 0;
			// Children and geometry are drawn relative to this shape's own origin.
			target.Y = 0;

			// Recursively draw sub shapes
			foreach (Shape<Color, Image> sub in shape.Shapes)
				DrawShape(graphics, options, sub, target);

			// Place the image
			if (shape.Image != null)
			{
				// Image offset etc. are also given in inches
				double ofsx = MeasureUnit.Inch.Convert( shape.ImageOffsetX, Parent.MeasureUnit );
				// Image geometry is also converted from inches.
				double ofsy = MeasureUnit.Inch.Convert( shape.ImageOffsetY, Parent.MeasureUnit );
				double w = MeasureUnit.Inch.Convert( shape.ImageWidth, Parent.MeasureUnit );
				double h = MeasureUnit.Inch.Convert( shape.ImageHeight, Parent.MeasureUnit );

				// Images are drawn like the shapes are - reversed about their x, y middle.
				Drawing2D.GraphicsState istate = graphics.Save();
				// Flips the image back about its own center, because the whole node is drawn
				// upside down.
				graphics.TranslateTransform((float)(ofsx + w / 2), (float)(ofsy + h / 2));
				graphics.ScaleTransform(1, -1);
				graphics.TranslateTransform((float)-(ofsx + w / 2), (float)-(ofsy + h / 2));

				graphics.DrawImage(shape.Image, (float)ofsx, (float)ofsy, (float)w, (float)h);
				// Only undoes the image flip, so the geometry that follows keeps the shape's
				// transform.
				graphics.Restore(istate);
			}
	
			// Draw shape's own geometries
			Dictionary<Vsx.Geometry, Drawing2D.GraphicsPath> paths = new Dictionary<Vsx.Geometry, Drawing2D.GraphicsPath>();
			foreach (Vsx.Geometry g in shape.Geometries)
			{
				// Hidden geometries produce no path, so they are neither filled nor outlined.
				if ( g.NoShow ) continue;

				// Generate path from every visible geometry.
				GeneratePathVisitor visitor = new GeneratePathVisitor(Parent);
				visitor.Visit(g);
				visitor.CloseFigure();
				
				// Fills are drawn in a first pass and outlines in a second, so outlines stay on
				// top of every fill.
				paths.Add(g, visitor.Path);
			}

			// Fill geometry paths
			foreach (Vsx.Geometry g in paths.Keys)
			{
				bool brushCreated = false;
				Brush brush = null;

				bool hasFill = g.NoFill;
				// With interior drawing turned off, the transparent brush still keeps the
				// rounded-polyline call below supplied.
				if (!options.EnableInterior || hasFill)
					brush = Brushes.Transparent;

				if (brush == null && !hasFill && shape.FillPattern != 0)
				{
					// A transparency of 0 gives alpha 255, and 0.5 gives alpha 127.
					Color color = Color.FromArgb((int)((1 - shape.ForegroundColorTransparency) * 255), shape.ForegroundColor);
					brush = new SolidBrush(color);
					brushCreated = true;
				}

				Drawing2D.GraphicsPath path = paths[g];
				// Line rounding is applied only to polygonal paths; curved paths are filled as
				// they are.
				double round = MeasureUnit.Inch.Convert( shape.LineRounding, Parent.MeasureUnit );

                if ( Math.Abs( round ) > 1e-6 && InternalUtils.IsPolygonal( path ) )
                {
                    InternalUtils.DrawRoundedPolyline( graphics, null, brush, path.PathPoints, (float) round, true, -1, null );
                }
                else
                {
                    if (brush != null) graphics.FillPath(brush, path);
                }

				// Only brushes created here are disposed; the shared Brushes.Transparent must not
				// be.
				if (brush != null && brushCreated) brush.Dispose();
			}

			// Draw geometry outlines
			foreach (Vsx.Geometry g in paths.Keys)
			{
				bool penCreated = false;
				Pen pen = null;

				bool hasLine = g.NoLine;
				
				if (pen == null && !hasLine && shape.LinePattern != 0)
				{
					Color color = Color.FromArgb((int)((1 - shape.LineColorTransparency) * 255), shape.LineColor);
					float weight = (float)MeasureUnit.Inch.Convert( shape.LineWeight, Parent.MeasureUnit );
					// Turns the converted weight into a pen width that suits the current graphics.
					weight = Utilities.AdjustPenWidth(weight, graphics);

					pen = new Pen(color, weight);
					pen.LineJoin = Drawing2D.LineJoin.Round;

					// Patterns above 6 are clamped to 6; pattern 1 maps to enum value 0.
					pen.DashStyle = (Drawing2D.DashStyle)(Math.Min( shape.LinePattern, 6 ) - 1);
					penCreated = true;
				}

				Drawing2D.GraphicsPath path = paths[g];
				double round = MeasureUnit.Inch.Convert( shape.LineRounding, Parent.MeasureUnit );

                if ( Math.Abs( round ) > 1e-6 && InternalUtils.IsPolygonal( path ) )
                {
                    InternalUtils.DrawRoundedPolyline( graphics, pen, null, path.PathPoints, (float) round, true, -1, null );
                }
                else
                {
                    if (pen != null) graphics.DrawPath(pen, path);
                }
				
				if (pen != null && penCreated) pen.Dispose();
				// Paths are disposed only after the outline pass, because the fill pass uses them
				// first.
				path.Dispose();
			}

			// Undoes every transform made for this shape, so sibling shapes start from the same
			// state.
			graphics.Restore(state);
		}

		/// <summary>
		/// Called by diagram to update the space this node occupies.
		/// </summary>
		/// <param name="sizeChanged">True, if the node changes its width or height; otherwise false.</param>
		protected override void OnUpdateBounds(bool sizeChanged)
		{
			base.OnUpdateBounds(sizeChanged);

			if (sizeChanged && content != null)
			{
				// Invalidates the master before new sizes are written, so cached geometry is not
				// reused at the old size.
				content.Master.Invalidate();

				RectangleF b = GetBounds();
				foreach (Shape<Color, Image> shape in content.Master.Shapes)
				{
					// Sizes go back to the master in inches; only top-level shapes are resized.
					shape.Width = Parent.MeasureUnit.Convert((double)b.Width, MeasureUnit.Inch);
					shape.Height = Parent.MeasureUnit.Convert((double)b.Height, MeasureUnit.Inch);
				}
			}
		}

		/// <summary>
		/// Called by ArchivePropertyChange to create a DiagramItemProperties instance of
		/// the type appropriate for this DiagramItem.
		/// </summary>
		/// <returns>A newly created properties object.</returns>
		protected internal override DiagramItemProperties CreateProperties()
		{
			return new VisioNodeProperties();
		}
				
		/// <summary>
		/// Saves this node's properties to a DiagramItemProperties object.
		/// </summary>
		/// <param name="props">Object that takes the node's properties.</param>
		/// <exception cref="ArgumentNullException">If <B>props</B> is null.</exception>
		protected internal override void SaveProperties( DiagramItemProperties props )
		{
			base.SaveProperties( props );
			
			VisioNodeProperties vnp = (VisioNodeProperties) props;
			// Stores a snapshot of the bytes, so a later change to the master does not alter the
			// saved properties.
			if (content != null) vnp.LocalState = content.SaveLocalState();
			
			// Legacy support
			vnp.Content = content;
		}

		/// <summary>
		/// Restores this node's properties from a DiagramItemProperties object.
		/// </summary>
		/// <param name="props">Object that provides the node's properties.</param>
		/// <exception cref="ArgumentNullException">If <B>props</B> is null.</exception>
		protected internal override void RestoreProperties( DiagramItemProperties props )
		{
			VisioNodeProperties vnp = (VisioNodeProperties) props;
			// Content is assigned before the local state is loaded so the state lands on the
			// restored master.
			Content = vnp.Content;
			// Loads the saved state onto the master before the base restore runs.
			if (content != null) content.LoadLocalState(vnp.LocalState);

			base.RestoreProperties( props );
		}

        /// <summary>
        /// Saves this DiagramNode to binary stream.
        /// </summary>
        /// <param name="writer">BinaryWriter object that writes to persistent storage.</param>
        protected internal override void SaveTo(BinaryWriter writer, PersistContext context)
        {
            base.SaveTo(writer, context);
            // The stencil and master are written by the persist context rather than inline.
            context.SaveVisioContent(content);
        }

        /// <summary>
        /// Loads this DiagramNode from binary stream.
        /// </summary>
        /// <param name="reader">BinaryReader that reads from persistent storage.</param>
        /// <param name="context">PersistContext where persist operation is in progress.</param>
        protected internal override void LoadFrom(BinaryReader reader, PersistContext context)
        {
            base.LoadFrom(reader, context);
            // Goes through the setter so the loaded master is resized to the node's bounds.
            Content = context.LoadVisioContent();
        }

        /// <summary>
        /// Saves this DiagramNode to XmlElement.
        /// </summary>
        /// <param name="xmlElement">XmlElement to save to.</param>
        /// <param name="context">XmlPersistContext  where persist operation is in progress.</param>
        protected internal override void SaveToXml(XmlElement xmlElement, XmlPersistContext context)
        {
            base.SaveToXml(xmlElement, context);
            context.WriteVisioContent(content, "Content", xmlElement);
        }

        /// <summary>
        /// Loads this DiagramNode from XmlElement.
        /// </summary>
        /// <param name="xmlElement">XmlElement to load from.</param>
        /// <param name="context">XmlPersistContext  where persist operation is in progress.</param>
        protected internal override void LoadFromXml(XmlElement xmlElement, XmlPersistContext context)
        {
            base.LoadFromXml(xmlElement, context);
            // Uses the setter for the same resizing as the binary load.
            Content = context.ReadVisioContent("Content", xmlElement);
        }

        /// <summary>
        /// Serializes this DiagramNode into JsonObject.
        /// </summary>
        /// <param name="obj">JsonObject to serialize into.</param>
        /// <param name="context">JsonPersistContext  where persist operation is in progress.</param>
        protected internal override void SaveToJson(JsonObject obj, JsonPersistContext context)
        {
            // Saving to JSON always throws for this node type.
            throw new NotImplementedException("JSON serialization of Visio nodes is not supported");
        }

        /// <summary>
        /// Deserialized this DiagramNode from JsonObject.
        /// </summary>
        /// <param name="obj">JsonObject to deserialize from.</param>
        /// <param name="context">JsonPersistContext  where persist operation is in progress.</param>
        protected internal override void LoadFromJson(JsonObject obj, JsonPersistContext context)
        {
            throw new NotImplementedException("JSON serialization of Visio nodes is not supported");
        }

		/// <summary>
		/// Gets or sets the VisioContent object that describes what shall the node display.
		/// </summary>
		public VisioContent Content 
		{
			get{ return content; }
			set
			{
				content = value;
				// Runs every time, even for null or the same content, and sizes the new master to
				// the node.
				OnUpdateBounds(true);
			}
		}
	}
}
