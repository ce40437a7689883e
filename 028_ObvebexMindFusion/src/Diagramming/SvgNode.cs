/*
 * A shape node that draws parsed SVG content inside its image rectangle, placed by an ImageAlign
 * setting, and keeps the URL the content was loaded from. The three fields content, contentAlign
 * and svgUrl travel together through the copy constructor, the SvgNodeProperties snapshot used by
 * SaveProperties and RestoreProperties, and the binary, XML and JSON persistence methods. Setting
 * SvgUrl to a non-empty value reparses the content from that location, and a parse failure leaves
 * the content null. Drawing clips to the shape outline unless the node is transparent, then
 * restores the previous clip and transform.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml;
using Obvebex.MindFusion.Drawing;
using Obvebex.MindFusion.Json;
using Obvebex.MindFusion.Svg;
using ImageAlign = Obvebex.MindFusion.Drawing.ImageAlign;

namespace Obvebex.MindFusion.Diagramming
{
	public class SvgNode : ShapeNode
	{
		/// <summary>
		/// May be null, in which case DrawContent draws nothing.
		/// </summary>
		private SvgContent content;
		private ImageAlign contentAlign = ImageAlign.Fit;

		/// <summary>
		/// Starts empty rather than null, but setters and loaders can still assign null, so SaveTo
		/// substitutes an empty string when writing.
		/// </summary>
		private string svgUrl = "";

		/// <summary>
		/// Initializes a new instance if the SvgNode class.
		/// </summary>
		public SvgNode()
		{
		}
		
		/// <summary>
		/// Initializes a new instance if the SvgNode class.
		/// </summary>
		public SvgNode(Diagram parent)
			: base(parent)
		{
		}

		/// <summary>
		/// Copying c-tor.
		/// </summary>
		public SvgNode(SvgNode prototype)
			: base(prototype)
		{
			// The content instance is shared with the prototype by reference rather than parsed
			// again.
			content = prototype.content;
			contentAlign = prototype.contentAlign;

			svgUrl = prototype.svgUrl;
		}

		internal override void DrawContent(IGraphics graphics)
		{
			if (content == null)
				return;

			System.Drawing.RectangleF boundingBox = GetLocalBounds();
			System.Drawing.Region oldClip = graphics.Clip;

			// Transparent nodes are not clipped, so the SVG may spill past the shape outline;
			// otherwise drawing is limited to the shape's region within the local bounds.
			System.Drawing.Region clipToShape = Transparent ? null : GetRgnInRect(boundingBox, true);
			if (clipToShape != null)
				graphics.SetClip(clipToShape, System.Drawing.Drawing2D.CombineMode.Intersect);
			
			// The current transform is kept so it can be put back after drawing; only the clone is
			// modified.
			System.Drawing.Drawing2D.Matrix transform = graphics.Transform;
			System.Drawing.Drawing2D.Matrix outerTransform = transform.Clone();

			System.Drawing.RectangleF imageRect = GetImageRect(true);
			System.Drawing.RectangleF contentRect = content.GetBounds();
			System.Drawing.RectangleF rect;
			// With RotateImage off, the clone is rotated by the negated node angle around the
			// local center, so the content is counter-rotated by the node's angle; for example, a
			// node at 30 degrees draws its content with an extra -30 degree rotation about its
			// center.
			if (!RotateImage)
			{
				System.Drawing.PointF center = GetLocalCenter();
				outerTransform.Translate(center.X, center.Y);
				outerTransform.Rotate(-GetRotationAngle());
				outerTransform.Translate(-center.X, -center.Y);
			}
				
			// The destination rectangle is derived from the content's own size, the node's image
			// rectangle and the alignment mode.
			rect = contentRect.Size.AlignRect(imageRect, contentAlign);
			graphics.Transform = outerTransform;
			content.Draw(graphics, rect);
			graphics.Transform = transform;

			// The clip is reset only when this method changed it, and the region created here is
			// disposed afterwards.
			if (clipToShape != null)
			{
				graphics.SetClip(oldClip, System.Drawing.Drawing2D.CombineMode.Replace);
				clipToShape.Dispose();
			}
		}

		protected internal override DiagramItemProperties CreateProperties()
		{
			return new SvgNodeProperties();
		}

		protected internal override void SaveProperties(DiagramItemProperties props)
		{
			base.SaveProperties(props);

			// The cast expects the object produced by CreateProperties; any other properties type
			// throws InvalidCastException.
			SvgNodeProperties svgProps = (SvgNodeProperties)props;
			svgProps.content = content;
			svgProps.contentAlign = contentAlign;
			svgProps.svgUrl = svgUrl;
		}

		protected internal override void RestoreProperties(DiagramItemProperties props)
		{
			// Own fields are restored before the base class runs its part of the restore.
			SvgNodeProperties svgProps = (SvgNodeProperties)props;
			content = svgProps.content;
			contentAlign = svgProps.contentAlign;
			svgUrl = svgProps.svgUrl;

			base.RestoreProperties(props);
		}

		/// <summary>
		/// Serializes the item to a binary writer.
		/// </summary>
		/// <param name="writer">The BinaryWriter</param>
		/// <param name="context">A PersistContext instance.</param>
		protected internal override void SaveTo(BinaryWriter writer, PersistContext context)
		{
			base.SaveTo(writer, context);

			// The write order (SVG through the context, alignment as an int, then URL) must match
			// the read order in LoadFrom.
			context.SaveSvg(content);
			writer.Write((int)contentAlign);
			writer.Write(svgUrl ?? "");
		}

		/// <summary>
		/// Deserializes the item from a binary reader.
		/// </summary>
		/// <param name="reader">The BinaryReader.</param>
		/// <param name="context">A PersistContext instance.</param>
		protected internal override void LoadFrom(BinaryReader reader, PersistContext context)
		{
			base.LoadFrom(reader, context);
			int fileVersion = (int)context.VersionTable["std:SvgNode"]; 
			
			content = context.LoadSvg();

			// Files at SvgNode version 1 hold only the SVG content, so alignment and URL keep
			// their current values (Fit and empty on a new node).
			if (fileVersion > 1)
			{
				contentAlign = (ImageAlign)reader.ReadInt32();
				svgUrl = reader.ReadString();
			}
		}

		protected internal override void SaveToXml(XmlElement xmlElement, XmlPersistContext context)
		{
			base.SaveToXml(xmlElement, context);

			context.WriteEnum(contentAlign, "ContentAlign", xmlElement);
			context.WriteSvg(content, "Content", xmlElement);
			context.WriteString(svgUrl, "SvgUrl", xmlElement);
		}

		protected internal override void LoadFromXml(XmlElement xmlElement, XmlPersistContext context)
		{
			base.LoadFromXml(xmlElement, context);

			this.contentAlign = (ImageAlign)context.ReadEnum("ContentAlign", xmlElement);
			// Assigning through Content is the same as setting the field, so no reparse or repaint
			// happens here.
			this.Content = context.ReadSvg("Content", xmlElement);
			this.svgUrl = context.ReadString("SvgUrl", xmlElement);
		}

		protected internal override void SaveToJson(JsonObject obj, JsonPersistContext context)
		{
			base.SaveToJson(obj, context);

			// The URL is written even when it is null or empty.
			obj.Add("contentFile", SvgUrl);
			// Content is emitted only when it has a parsed SVG element; InplaceImages chooses
			// between inline data under "svgData" and an index under "svgIndex".
			if (Content != null)
			{
				if (Content.SvgElement != null)
					obj.Add(context.InplaceImages ? "svgData" : "svgIndex", context.WriteSvg(Content));
			}
			obj.Add("contentAlign", context.WriteEnum(ContentAlign));
		}

		protected internal override void LoadFromJson(JsonObject obj, JsonPersistContext context)
		{
			base.LoadFromJson(obj, context);

			// Setting SvgUrl through the property reparses the file; any embedded content read
			// below then overwrites it, with "svgData" winning over "svgIndex" because it is read
			// last.
			if (obj.GetValue("contentFile") != null)
				SvgUrl = obj["contentFile"].ToString();

			if (obj.GetValue("svgIndex") != null)
				Content = context.ReadSvg(obj["svgIndex"]);

			if (obj.GetValue("svgData") != null)
				Content = context.ReadSvg(obj["svgData"]);

			if (obj.GetValue("style") != null)
			{
				// A present "style" entry replaces the node style with a fresh ShapeNodeStyle
				// filled from the JSON.
				Style = new ShapeNodeStyle();
				context.ReadStyle(obj["style"], Style);
			}

			// Assigned to the field directly, so unlike the ContentAlign setter this marks nothing
			// dirty and requests no repaint.
			if (obj.GetValue("contentAlign") != null)
				contentAlign = (ImageAlign)context.ReadEnum(obj["contentAlign"]);
		}

		/// <summary>
		/// Gets or sets the SVG content of the node.
		/// </summary>
		public SvgContent Content
		{
			get { return content; }
			// Unlike ContentAlign and SvgUrl, this setter neither marks the diagram dirty nor
			// repaints.
			set { content = value; }
		}

		/// <summary>
		/// Gets or sets the alignment of the node's image. You can
		/// alter the alignment to arrange the image to one of the
		/// borders and corners of the node.
		/// </summary>
		public ImageAlign ContentAlign
		{
			get { return contentAlign; }
			set
			{
				// Setting the same value is a no-op, so no dirty flag or repaint is triggered.
				if (contentAlign != value)
				{
					contentAlign = value;
					SetDiagramDirty();
					Repaint();
				}
			}
		}

		public string SvgUrl
		{
			get
			{
				return svgUrl;
			}
			set
			{
				if (svgUrl != value)
				{
					svgUrl = value;
					// A null or empty URL leaves the existing content in place; any other new URL
					// replaces it with the parsed result or null.
					if (!string.IsNullOrEmpty(svgUrl))
						content = TryLoadContent(svgUrl);

					SetDiagramDirty();
					Repaint();
				}
			}
		}

		/// <summary>
		/// Any exception from parsing is swallowed and reported as a null result.
		/// </summary>
		private static SvgContent TryLoadContent(string url)
		{
			try
			{
				SvgContent content = new SvgContent();
				content.Parse(url);
				return content;
			}
			catch (Exception)
			{
				return null;
			}
		}
	}

	public class SvgNodeProperties : ShapeNodeProperties
	{
		internal SvgContent content;
		internal ImageAlign contentAlign;
		internal string svgUrl;
	}
}
