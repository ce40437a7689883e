using System.IO;
using System.Xml;
using System.Drawing.Text;
using Obvebex.MindFusion.Drawing;

using Obvebex.MindFusion.Json;

namespace Obvebex.MindFusion.Diagramming
{
	/// <summary>
	/// Represents a node that displays a Video.
	/// </summary>
	public class VideoNode : DiagramNode
	{
		/// <summary>
		/// Starts as an empty string rather than null so the binary writer and the XML writer
		/// always get a value on save.
		/// </summary>
		private string videoLocation = "";

		/// <summary>
		/// Initializes an empty VideoNode.
		/// </summary>
		public VideoNode() {}

        /// <summary>
        /// Initializes a new VideoNode and assignes it to the given Diagram.
        /// </summary>
        /// <param name="parent">The Diagram where this node will be placed.</param>
        public VideoNode(Diagram parent)
			: base(parent)
		{			
		}

		/// <summary>
		/// Initializes VideoNode as a copy of a VideoNode object.
		/// </summary>
		/// <param name="prototype">The VideoNode object to copy.</param>
		public VideoNode(VideoNode prototype)
			: base(prototype)
		{
            // Reads through the property getter but writes the field, so copying never marks the
            // diagram dirty or repaints.
            videoLocation = prototype.VideoLocation;
		}

        /// <summary>
        /// Saves this DiagramNode to binary stream.
        /// </summary>
        /// <param name="writer">BinaryWriter object that writes to persistent storage.</param>
        protected internal override void SaveTo(BinaryWriter writer, PersistContext context)
        {
            base.SaveTo(writer, context);
            // Written after the base fields; LoadFrom must read in this same order or every later
            // field shifts.
            writer.Write(videoLocation);
        }

        /// <summary>
        /// Loads this DiagramNode from binary stream.
        /// </summary>
        /// <param name="reader">BinaryReader that reads from persistent storage.</param>
        /// <param name="context">PersistContext where persist operation is in progress.</param>
        protected internal override void LoadFrom(BinaryReader reader, PersistContext context)
        {
            base.LoadFrom(reader, context);
            // Reads the length-prefixed string that BinaryWriter.Write(string) produced in SaveTo.
            videoLocation = reader.ReadString();
        }

        /// <summary>
        /// Saves this DiagramNode to XmlElement.
        /// </summary>
        /// <param name="xmlElement">XmlElement to save to.</param>
        /// <param name="context">XmlPersistContext  where persist operation is in progress.</param>
        protected internal override void SaveToXml(XmlElement xmlElement, XmlPersistContext context)
        {
            base.SaveToXml(xmlElement, context);
            // The element name "VideoLocation" must match the one read in LoadFromXml.
            context.WriteString(videoLocation, "VideoLocation", xmlElement);
        }

        /// <summary>
        /// Loads this DiagramNode from XmlElement.
        /// </summary>
        /// <param name="xmlElement">XmlElement to load from.</param>
        /// <param name="context">XmlPersistContext  where persist operation is in progress.</param>
        protected internal override void LoadFromXml(XmlElement xmlElement, XmlPersistContext context)
        {
            base.LoadFromXml(xmlElement, context);
            videoLocation = context.ReadString("VideoLocation", xmlElement);
        }

        /// <summary>
        /// Serializes this DiagramNode into JsonObject.
        /// </summary>
        /// <param name="obj">JsonObject to serialize into.</param>
        /// <param name="context">JsonPersistContext  where persist operation is in progress.</param>
        protected internal override void SaveToJson(JsonObject obj, JsonPersistContext context)
        {
            base.SaveToJson(obj, context);
            // The JSON key is camel-cased "videoLocation", unlike the XML element name.
            obj.Add("videoLocation", VideoLocation);
        }

        /// <summary>
        /// Deserialized this DiagramNode from JsonObject.
        /// </summary>
        /// <param name="obj">JsonObject to deserialize from.</param>
        /// <param name="context">JsonPersistContext  where persist operation is in progress.</param>
        protected internal override void LoadFromJson(JsonObject obj, JsonPersistContext context)
        {
            base.LoadFromJson(obj, context);
            // A missing key keeps the current location; going through the setter marks the diagram
            // dirty when the value differs.
            if (obj.GetValue("videoLocation") != null) VideoLocation = obj["videoLocation"].ToString();
        }
		
        /// <summary>
        /// Gets or sets the location of the video that will be played in the node.
        /// </summary>
		public string VideoLocation
		{
			get{ return videoLocation; }
			set
			{
				// Assigning the same value returns early and skips dirtying and repainting.
				if (videoLocation == value)
					return;
				videoLocation = value;
				SetDiagramDirty();
				Repaint();
			}
		}
	}
}
