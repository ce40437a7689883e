using System;
using System.Drawing;
using System.IO;
using Obvebex.MindFusion.Drawing;
using Obvebex.MindFusion.Json;
using Obvebex.MindFusion.Diagramming;
using System.Xml;

namespace Obvebex.MindFusion.Diagramming.Components
{
	/// <summary>
	/// Represents an image component.
	/// </summary>
	public class ImageComponent : ComponentBase
	{
		private Image image;
		private ImageAlign imageAlign;
		private string imageUrl = "";

		/// <summary>
		/// Initializes a new instance of the ImageComponent class.
		/// </summary>
		public ImageComponent()
			: base()
		{
		}

		/// <summary>
		/// Saves this component's state to a stream.
		/// </summary>
		protected internal override void SaveTo(
			BinaryWriter writer, 
			PersistContext context)
		{
			base.SaveTo (writer, context);
			// The image goes through the context rather than this writer, and the alignment is
			// written after it; LoadFrom reads them in the same order.
			context.SaveImage(image);
			writer.Write((int)imageAlign);
		}

		/// <summary>
		/// Loads this component's state from a stream.
		/// </summary>
		/// <param name="reader">BinaryReader that is connected to the stream.</param>
		/// <param name="context">PersistContext that provides conversion methods.</param>
		protected internal override void LoadFrom(
			BinaryReader reader, 
			PersistContext context)
		{
			base.LoadFrom (reader, context);
			image = context.LoadImage();
			imageAlign = (ImageAlign)reader.ReadInt32();
		}

		/// <summary>
		/// Saves this component's state into an XmlElement.
		/// </summary>
		/// <param name="xmlElement">XmlElement into which component's state is saved.</param>
		/// <param name="context">XmlPersistContext to use.</param>
		protected internal override void SaveToXml(XmlElement xmlElement, XmlPersistContext context)
		{
			base.SaveToXml (xmlElement, context);

			context.WriteImage(image, "Image", xmlElement);
			context.WriteInt((int)imageAlign, "ImageAlign", xmlElement);
		}

		/// <summary>
		/// Loads this component's state from an XmlElement.
		/// </summary>
		/// <param name="xmlElement">XmlElement from which component's state is loaded.</param>
		/// <param name="context">XmlPersistContext to use.</param>
		protected internal override void LoadFromXml(XmlElement xmlElement, XmlPersistContext context)
		{
			base.LoadFromXml (xmlElement, context);

			image = context.ReadImage("Image", xmlElement);
			imageAlign = (ImageAlign)context.ReadInt("ImageAlign", xmlElement);
		}

		/// <summary>
		/// Saves this component's state into a JsonObject.
		/// </summary>
		/// <param name="obj">JsonObject into which component's state is saved.</param>
		/// <param name="context">JsonPersistContext to use.</param>
		protected internal override void SaveToJson(JsonObject obj, JsonPersistContext context)
		{
			base.SaveToJson (obj, context);

			obj.Add("image", context.WriteImage(image));
			obj.Add("imageAlign", context.WriteEnum(imageAlign));
		}

		/// <summary>
		/// Loads this component's state from an JsonObject.
		/// </summary>
		/// <param name="obj">JsonObject from which component's state is loaded.</param>
		/// <param name="context">JsonPersistContext to use.</param>
		protected internal override void LoadFromJson(JsonObject obj, JsonPersistContext context)
		{
			base.LoadFromJson (obj, context);

			// Missing keys leave the current image and alignment unchanged, so older JSON without
			// them still loads.
			if (obj.GetValue("image") != null)
				image = context.ReadImage(obj["image"]);

			if (obj.GetValue("imageAlign") != null)
				imageAlign = (ImageAlign)context.ReadEnum(obj["imageAlign"]);
		}

		/// <summary>
		/// Draws this component using the specified graphics.
		/// </summary>
		/// <param name="graphics">IGraphics implementation.</param>
		/// <param name="options">RenderOptions that specify rendering parameters.</param>
		public override void Draw(IGraphics graphics, RenderOptions options)
		{
			// Hidden components draw nothing, and an image-less component draws nothing even when
			// visible.
			if (!Visible) return;

			if (image != null)
			{
				InternalUtils.DrawImage(graphics, image, Bounds, imageAlign, 0, PointF.Empty, options.Scale);
			}
		}

		/// <summary>
		/// Returns the size that this component determines it needs during arrange.
		/// </summary>
		/// <param name="availableSize">SizeF that specifies the available space.</param>
		/// <param name="graphics">IGraphics object that specifies, among other, the measuring resolution.</param>
		/// <returns>A SizeF that contains the width and the height of the desired size.</returns>
		public override SizeF GetDesiredSize(SizeF availableSize, IGraphics graphics)
		{
			// Without an image the desired size is zero unless Width or Height is set.
			float width = 0;
			float height = 0;

			if (image != null)
			{
				// Pixel size is divided by the image's own DPI and multiplied by the device DPI,
				// so a 96-pixel-wide image at 96 DPI on a 192 DPI device measures 192 device
				// units, before conversion to document units.
				RectangleF devRect = RectangleF.FromLTRB(
					0, 0,
					image.Width / image.HorizontalResolution * graphics.DpiX,
					image.Height / image.VerticalResolution * graphics.DpiY);
				RectangleF docRect = Utilities.DeviceToDoc(graphics, devRect);

				width = docRect.Width;
				height = docRect.Height;
			}

			// An explicit Width or Height overrides the size taken from the image; NaN means the
			// value is not set.
			if (!float.IsNaN(Width)) width = Width;
			if (!float.IsNaN(Height)) height = Height;

			return new SizeF(width, height);
		}

		/// <summary>
		/// Handles mouse down event. Checks whether component has been clicked.
		/// </summary>
		/// <param name="point">Mouse point.</param>
		public override void OnMouseDown(PointF point)
		{
			base.OnMouseDown(point);

			// Clicked fires on every mouse down that reaches this component, after the base
			// handling.
			OnClicked(EventArgs.Empty);
		}

		/// <summary>
		/// Raises the Clicked event.
		/// </summary>
		/// <param name="e">Event arguments.</param>
		protected virtual void OnClicked(EventArgs e)
		{
			if (Clicked != null) Clicked(this, e);
		}

		/// <summary>
		/// Gets or sets image that will be rendered by this component.
		/// </summary>
		public Image Image
		{
			get { return image; }
			set { image = value; }
		}
		
		/// <summary>
		/// Gets or sets value that specifies how image will be fit in available space.
		/// </summary>
		public ImageAlign ImageAlign
		{
			get { return imageAlign; }
			set { imageAlign = value;}
		}

		/// <summary>
		/// Gets or sets URL of image that will be rendered.
		/// </summary>
		public string ImageUrl
		{
			get { return imageUrl; }
			set { imageUrl = value; }
		}

		/// <summary>
		/// Occurs when the user clicks this component.
		/// </summary>
		public event EventHandler Clicked;
	}
}
