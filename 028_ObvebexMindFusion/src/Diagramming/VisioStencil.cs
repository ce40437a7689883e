using Obvebex.MindFusion.Vsx;
using System.Drawing;
using System.IO;
using System.Xml;
using Color = System.Drawing.Color;

using Obvebex.MindFusion.Json;
using System.Collections.Generic;

namespace Obvebex.MindFusion.Diagramming
{
	/// <summary>
	/// Represents a Visio stencil.
	/// </summary>
	public class VisioStencil
	{
		/// <summary>
		/// Color and Image are bound to System.Drawing through the helper class below.
		/// </summary>
		Stencil<Color, Image> stencil;

		class PlatformHelper : IPlatformHelper<Color, Image>
		{
			public Color CreateColor(int a, int r, int g, int b)
			{
				return Color.FromArgb(a, r, g, b);
			}

			public Color CreateColor(int r, int g, int b)
			{
				return Color.FromArgb(r, g, b);
			}

			public Color CreateColor(string value)
			{
				// Parses HTML-style color strings, the same format ToString writes.
				return ColorTranslator.FromHtml(value);
			}

			public string ToString(Color color)
			{
				return ColorTranslator.ToHtml(color);
			}

			public Image CreateImage(System.IO.Stream stream)
			{
				return Image.FromStream(stream);
			}

			public void SaveImage(System.IO.Stream stream, Image image)
			{
				// Images are always saved as PNG, whatever format they were loaded from.
				image.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
			}

			public int GetA(Color color)
			{
				return color.A;
			}

			public int GetB(Color color)
			{
				return color.B;
			}

			public int GetG(Color color)
			{
				return color.G;
			}

			public int GetR(Color color)
			{
				return color.R;
			}
		}

		/// <summary>
		/// Initializes an empty VisioStencil.
		/// </summary>
		private VisioStencil()
		{
			stencil = new Stencil<Color, Image>(new PlatformHelper());
		}

		/// <summary>
		/// Initializes a Visio stencil based on the given file.
		/// </summary>
		/// <param name="fileName">Name of the file to load the stencil from.</param>
		private VisioStencil(string fileName)
		{
			stencil = new Stencil<Color, Image>(new PlatformHelper());
			// A file that cannot be read or parsed fails here, while the stencil is being built.
			stencil.LoadFromXml(fileName);
		}

		/// <summary>
		/// Creates an empty stencil, to be filled by the LoadFrom methods.
		/// </summary>
		internal static VisioStencil Create()
		{
			return new VisioStencil();
		}

		/// <summary>
		/// Creates a Visio stencil from the given file.
		/// </summary>
		/// <param name="fileName">Name of the file to load the stencil from.</param>
		/// <returns>Newly created VisioStencil that is based on the given file.</returns>
		public static VisioStencil LoadFromXml(string fileName)
		{
			return new VisioStencil(fileName);
		}

		internal void SaveTo(XmlElement xmlElement)
		{
			stencil.SaveTo(xmlElement);
		}

		internal void LoadFrom(XmlElement xmlElement)
		{
			stencil.LoadFrom(xmlElement);
		}

		internal void SaveTo(BinaryWriter writer)
		{
			stencil.SaveTo(writer);
		}

		internal void LoadFrom(BinaryReader reader)
		{
			stencil.LoadFrom(reader);
		}

        /// <summary>
        /// Writes nothing, so the stencil is left out of JSON output.
        /// </summary>
        internal void SaveToJson(JsonObject obj)
        {
        }

        /// <summary>
        /// Reads nothing, leaving the stencil as it was.
        /// </summary>
        internal void LoadFromJson(JsonObject obj)
        {
        }

		/// <summary>
		/// Gets the ordered collection of Master's in this stencil.
		/// </summary>
		public IList<Master<Color, Image>> Masters
		{
			// Returns the stencil's own list, so changes made through it reach the stencil.
			get { return stencil.Masters; }
		}

		internal IDictionary<string, Master<Color, Image>> MastersByName
		{
			// Lookup used by VisioContent.Create and by Clone.
			get { return stencil.MastersByName; }
		}
	}
}
