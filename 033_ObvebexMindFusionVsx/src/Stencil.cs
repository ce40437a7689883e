/*
 * Holds the contents of a stencil: a color table, style sheets keyed by id, and the masters as a
 * list plus a name index. LoadFromXml fills these from a stencil XML file, reading colors first
 * because style sheets resolve color indexes through ColorFromElement while they load. The SaveTo
 * and LoadFrom pairs write and read the same three collections, in order, in an internal XML
 * layout or a versioned binary layout. The internal helpers let StyleSheet and the other loaders
 * convert colors and images to and from text or bytes through the IPlatformHelper given to the
 * constructor.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;


namespace Obvebex.MindFusion.Vsx
{
    /// <summary>
    /// Provides access to elements from Visio stencils.
    /// </summary>
    /// <typeparam name="TColor">The color type.</typeparam>
    /// <typeparam name="TImage">The image type.</typeparam>
    /// <remarks>
    /// Call <see cref="LoadFromXml"/> to load a stencil file and <see cref="Masters"/>
    /// to get the shapes inside the stencil file.
    /// You can then use the various <b>LoadShape</b> methods from any of the Visio lite library
    /// to load the shapes in your diagram.
    /// Only one <b>Stencil</b> object is needed to load shapes for any number of 
    /// <b>DiagramView</b>s in you application.
    /// </remarks>
    public class Stencil<TColor, TImage> where TColor : struct
    {
        #region Private Fields

        // Increase when internal format is changed
        const int Version = 2;

        #endregion


        #region Public Constructors

        /// <summary>
        /// Creates a new instance of the <b>Stencil</b> class.
        /// </summary>
        /// <param name="platformHelper">The object providing access to platform-specific APIs.</param>
        public Stencil(IPlatformHelper<TColor, TImage> platformHelper)
        {
            // A null helper is rejected at once, so every later PlatformHelper call can assume it
            // is set.
            if (platformHelper == null)
                throw new System.ArgumentNullException();

            PlatformHelper = platformHelper;
            // The four collections are created only here and never replaced, since their setters
            // are private; the load methods fill them and LoadFromXml clears them.
            Masters = new List<Master<TColor, TImage>>();
            MastersByName = new Dictionary<string, Master<TColor, TImage>>();
            ColorTable = new List<TColor>();
            StyleSheets = new Dictionary<int, StyleSheet<TColor, TImage>>();
        }

        #endregion


        #region Public Methods

        /// <summary>
        /// Loads a Visio XML stencil file.
        /// </summary>
        /// <param name="filePath">Path to a Visio XML stencil (.vsx) file.</param>
        public void LoadFromXml(string filePath)
        {
            // Clearing first makes a second call replace the earlier stencil contents instead of
            // adding to them.
            Masters.Clear();
            MastersByName.Clear();
            ColorTable.Clear();
            StyleSheets.Clear();

            XmlDocument doc = new XmlDocument();
            // With no resolver, the loader does not fetch external DTDs or entities that the file
            // refers to.
            doc.XmlResolver = null;
            doc.Load(filePath);
            XmlNamespaceManager ns = new XmlNamespaceManager(doc.NameTable);
            // Every XPath query below uses this prefix to reach elements in the stencil's
            // namespace, and the manager is passed on to StyleSheet and Master so their queries
            // can use the same prefix.
            ns.AddNamespace("vdx", "http://schemas.microsoft.com/visio/2003/core");
            
            // Colors are read before style sheets because StyleSheet.LoadFromXml resolves numeric
            // color cells as indexes into ColorTable; SelectNodes returns ColorEntry elements in
            // document order, so each entry's position in the list is its index.
            XmlNodeList nodes = doc.DocumentElement.SelectNodes("vdx:Colors/vdx:ColorEntry", ns);
            foreach (XmlElement node in nodes)
                ColorTable.Add(PlatformHelper.CreateColor(node.Attributes["RGB"].Value));
           
            nodes = doc.DocumentElement.SelectNodes("vdx:StyleSheets/vdx:StyleSheet", ns);
            foreach (XmlElement node in nodes)
            {
                // Each sheet keeps a reference back to this stencil for its color lookups.
                StyleSheet<TColor, TImage> sheet = new StyleSheet<TColor, TImage>(this);
                sheet.LoadFromXml(node, ns);
                // Dictionary.Add throws ArgumentException when two sheets share an Id, which
                // includes two sheets whose ID attribute is missing or unparsable and so both stay
                // 0.
                StyleSheets.Add(sheet.Id, sheet);
            }

            nodes = doc.DocumentElement.SelectNodes("vdx:Masters/vdx:Master", ns);
            foreach (XmlElement node in nodes)
            {
                Master<TColor, TImage> master = new Master<TColor, TImage>(this);
                master.LoadFromXml(node, ns);
                // Masters keeps every master in document order, whether or not it has a name.
                Masters.Add(master);

                // The indexer overwrites, so when two masters share a UniversalName the later one
                // wins in MastersByName while both stay in Masters; masters with a null or empty
                // name are reachable only through Masters.
                if (!string.IsNullOrEmpty(master.UniversalName))
                    MastersByName[master.UniversalName] = master;
            }
        }

        /// <summary>
        /// Serializes the stencil state into an XML element.
        /// </summary>
        /// <param name="element">The target <see cref="XmlElement"/>.</param>
        public void SaveTo(XmlElement element)
        {
            // The element names written here are the ones LoadFrom(XmlElement) looks up, so the
            // two methods must change together.
            XmlElement tableElem = Utilities.AddChildElement(element, "ColorTable");
            
            foreach(TColor color in ColorTable)
            {
                XmlElement colorElem = Utilities.AddChildElement(tableElem, "Color");
                colorElem.InnerText = PlatformHelper.ToString(color);
            }
            
            XmlElement stylesElem = Utilities.AddChildElement(element, "StyleSheets");
            // Dictionary enumeration order is not defined, but each sheet writes its own Id, so
            // the order does not affect how LoadFrom keys them.
            foreach(StyleSheet<TColor, TImage> style in StyleSheets.Values)
            {
                XmlElement styleElem = Utilities.AddChildElement(stylesElem, "StyleSheet");
                style.SaveTo(styleElem);
            }

            XmlElement mastersElem = Utilities.AddChildElement(element, "Masters");
            foreach(Master<TColor, TImage> master in Masters)
            {
                XmlElement masterElem = Utilities.AddChildElement(mastersElem, "Master");
                master.SaveTo(masterElem);
            }
        }

        /// <summary>
        /// Deserializes the stencil state from an XML element.
        /// </summary>
        /// <param name="element">The target <see cref="XmlElement"/>.</param>
        public void LoadFrom(XmlElement element)
        {
            // All three section elements must exist, since a missing one makes SelectSingleNode
            // return null and the following SelectNodes call throw. Unlike LoadFromXml, nothing is
            // cleared first, so loaded entries are appended to whatever the collections already
            // hold.
            XmlNode colorTable = element.SelectSingleNode("ColorTable");
            foreach (XmlElement colorElem in colorTable.SelectNodes("Color"))
                ColorTable.Add(PlatformHelper.CreateColor(colorElem.InnerText));

            XmlNode styles = element.SelectSingleNode("StyleSheets");
            foreach (XmlElement styleElem in styles.SelectNodes("StyleSheet"))
            {
                StyleSheet<TColor, TImage> style = new StyleSheet<TColor, TImage>(this);
                style.LoadFrom(styleElem);
                StyleSheets.Add(style.Id, style);
            }

            XmlNode masters = element.SelectSingleNode("Masters");
            foreach (XmlElement masterElem in masters.SelectNodes("Master"))
            {
                Master<TColor, TImage> master = new Master<TColor, TImage>(this);
                master.LoadFrom(masterElem);
                Masters.Add(master);
                
                if (!string.IsNullOrEmpty(master.UniversalName))
                    MastersByName[master.UniversalName] = master;
            }
        }

        /// <summary>
        /// Serializes the stencil state into a binary stream.
        /// </summary>
        /// <param name="writer">The target <see cref="BinaryWriter"/>.</param>
        public void SaveTo(BinaryWriter writer)
        {
            // The format version goes first so LoadFrom can hand it to each StyleSheet and Master;
            // StyleSheet.LoadFrom, for example, reads its arrow values only when the version is
            // above 1.
            writer.Write(Version);

            // Each section is a count followed by that many items; colors are written as nullable
            // strings in ColorTable order.
            writer.Write(ColorTable.Count);
            
            foreach (TColor color in ColorTable)
                Utilities.WriteStringValue(writer, PlatformHelper.ToString(color));
            
            writer.Write(StyleSheets.Count);
            foreach (StyleSheet<TColor, TImage> style in StyleSheets.Values)
                style.SaveTo(writer);

            writer.Write(Masters.Count);
            foreach (Master<TColor, TImage> master in Masters)
                master.SaveTo(writer);
        }

        /// <summary>
        /// Deserializes the stencil state from a binary stream.
        /// </summary>
        /// <param name="reader">The target <see cref="BinaryReader"/>.</param>
        public void LoadFrom(BinaryReader reader)
        {
            // The version is not checked here, only forwarded, so each child decides which fields
            // a given version carries.
            int version = reader.ReadInt32();

            // The reads mirror SaveTo(BinaryWriter) step by step, so any change to the field order
            // on one side must be matched on the other; counts come from the stream and entries
            // are appended to the existing collections.
            int count = reader.ReadInt32();
            
            for (int i = 0; i < count; i++)
                ColorTable.Add(PlatformHelper.CreateColor(Utilities.ReadStringValue(reader)));
            
            count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                StyleSheet<TColor, TImage> style = new StyleSheet<TColor, TImage>(this);
                style.LoadFrom(reader, version);
                StyleSheets.Add(style.Id, style);
            }

            count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                Master<TColor, TImage> master = new Master<TColor, TImage>(this);
                master.LoadFrom(reader, version);
                Masters.Add(master);

                if (!string.IsNullOrEmpty(master.UniversalName))
                    MastersByName[master.UniversalName] = master;
            }
        }

        /// <summary>
        /// Resolves a stencil cell to a color: the result is null, a Formula kept unevaluated, or a
        /// boxed TColor, which callers store as object.
        /// </summary>
        internal object ColorFromElement(XmlNode element)
        {
            object value = Utilities.ValueFromElement(element);

            // A missing cell element arrives here as null from ValueFromElement.
            if (value == null)
                return null;
            else if (value is Formula)
                return value;
            else if (value is int)
            {
                // use 'value' as index
                return ColorTable[(int)value];
            }
            else
            {
                // ValueFromElement gives numeric text as a double, so a cell holding 3 arrives as
                // 3.0, formats as "3", parses as index 3 and returns ColorTable[3]; text such as
                // #FF0000 does not parse as an integer and is handed to CreateColor instead.
                string text = System.Convert.ToString(value, CultureInfo.InvariantCulture);
                int index;
                // An index outside ColorTable makes the List indexer throw
                // ArgumentOutOfRangeException.
                if (int.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out index))
                    // use 'value' as index
                    return ColorTable[index];
                else
                    // use 'value' as color
                    return PlatformHelper.CreateColor(text);
            }
        }

        /// <summary>
        /// A boxed TColor is written with the tag T="c", which no Utilities tag uses, so
        /// ReadColorValue can tell it apart; nulls, formulas and numbers go through
        /// Utilities.WriteValue.
        /// </summary>
        internal void WriteColorValue(XmlElement element, string name, object value)
        {
            if (value is TColor)
            {
                XmlElement child = Utilities.AddChildElement(element, name);
                child.SetAttribute("T", "c");
                child.InnerText = PlatformHelper.ToString((TColor)value);
            }
            else
            {
                Utilities.WriteValue(element, name, value);
            }
        }

        internal object ReadColorValue(XmlElement element, string name)
        {
            // The named child must exist, as the node is dereferenced without a null check;
            // StyleSheet.SaveTo writes one for every color property, null included.
            XmlNode node = element.SelectSingleNode(name);
            XmlAttribute attr = node.Attributes["T"];
            
            if (attr != null && attr.Value == "c")
            {
                return PlatformHelper.CreateColor(node.InnerText);
            }
            else
            {
                return Utilities.ReadValue(element, name);
            }
        }

        /// <summary>
        /// Byte 6 lies outside the flags 0 to 5 that Utilities.WriteValue emits, so ReadColorValue
        /// can tell a color from any other value by its first byte.
        /// </summary>
        internal void WriteColorValue(BinaryWriter writer, object value)
        {
            if (value is TColor)
            {
                writer.Write((byte)6);
                Utilities.WriteStringValue(writer, PlatformHelper.ToString((TColor)value));
            }
            else
            {
                Utilities.WriteValue(writer, value);
            }
        }

        internal object ReadColorValue(BinaryReader reader)
        {
            // The flag byte is consumed here, so other values go to the Utilities.ReadValue
            // overload that takes the flag already read.
            byte flag = reader.ReadByte();

            if (flag == 6)
            {
                return PlatformHelper.CreateColor(Utilities.ReadStringValue(reader));
            }
            else
            {
                return Utilities.ReadValue(reader, flag);
            }
        }

        internal void WriteImage(System.Xml.XmlElement element, string name, TImage value)
        {
            // A null image adds no element, which ReadImage reads back as default(TImage).
            if (value != null)
            {
                XmlElement child = Utilities.AddChildElement(element, "Image");

                using (MemoryStream stream = new MemoryStream())
                {
                    PlatformHelper.SaveImage(stream, value);
                    stream.Flush();
                    // Writing advances the position past the data, so it is moved back to 0 before
                    // Read copies the bytes into the buffer.
                    stream.Seek(0, SeekOrigin.Begin);
                    byte[] buffer = new byte[stream.Length];
                    stream.Read(buffer, 0, (int)stream.Length);
                    child.InnerText = System.Convert.ToBase64String(buffer);
                }
            }
        }

        internal TImage ReadImage(System.Xml.XmlElement element, string name)
        {
            // Without a namespace manager the name is matched with no prefix, as in the internal
            // XML layout.
            return ReadImage(element, name, null);
        }

        internal TImage ReadImage(System.Xml.XmlElement element, string name, XmlNamespaceManager ns)
        {
            // A manager is passed when reading stencil XML, whose element names carry the vdx
            // prefix.
            XmlNode node = ns != null ? element.SelectSingleNode(name, ns) : element.SelectSingleNode(name);

            if (node != null)
            {
                // Trim removes whitespace around the Base64 text; malformed text makes
                // FromBase64String throw FormatException.
                string base64 = node.InnerText.Trim();
                byte[] bytes = System.Convert.FromBase64String(base64);

                // The stream is disposed as soon as CreateImage returns, so the helper has to read
                // all it needs within that call.
                using (MemoryStream stream = new MemoryStream(bytes))
                {
                    return PlatformHelper.CreateImage(stream);
                }
            }
            else
            {
                return default(TImage);
            }
        }

        internal void WriteImage(BinaryWriter writer, TImage image)
        {
            if (image != null)
            {
                // Binary layout: a marker byte 1, the byte count as an int, then the bytes; a null
                // image is the single byte 0.
                writer.Write((byte)1);

                using (MemoryStream stream = new MemoryStream())
                {
                    PlatformHelper.SaveImage(stream, image);
                    stream.Flush();
                    stream.Seek(0, SeekOrigin.Begin);
                    byte[] buffer = new byte[stream.Length];
                    stream.Read(buffer, 0, (int)stream.Length);
                    writer.Write(buffer.Length);
                    writer.Write(buffer);
                }
            }
            else
            {
                writer.Write((byte)0);
            }
        }

        internal TImage ReadImage(BinaryReader reader)
        {
            // Only a 0 marker means no image; any other byte is treated as present.
            bool empty = reader.ReadByte() == 0;
            if (empty)
                return default(TImage);

            int length = reader.ReadInt32();
            byte[] bytes = reader.ReadBytes(length);

            using (MemoryStream stream = new MemoryStream(bytes))
            {
                return PlatformHelper.CreateImage(stream);
            }
        }

        #endregion


        #region Public Properties

        /// <summary>
        /// Gets the list of all <see cref="Master"/>s in the Stencil.
        /// </summary>
        public List<Master<TColor, TImage>> Masters { get; private set; }

        /// <summary>
        /// Gets the <see cref="Master"/>s in the Stencil keyed by their universal names.
        /// </summary>
        public Dictionary<string, Master<TColor, TImage>> MastersByName { get; private set; }

        #endregion


        #region Internal Properties

        /// <summary>
        /// Colors in stencil order; a color cell holding a number N resolves to the entry at
        /// position N.
        /// </summary>
        internal List<TColor> ColorTable { get; private set; }

        /// <summary>
        /// Style sheets keyed by their Id, which must be unique for Add to succeed.
        /// </summary>
        internal Dictionary<int, StyleSheet<TColor, TImage>> StyleSheets { get; private set; }

        /// <summary>
        /// Set once by the constructor and never null.
        /// </summary>
        internal IPlatformHelper<TColor, TImage> PlatformHelper { get; private set; }

        #endregion
    }
}
