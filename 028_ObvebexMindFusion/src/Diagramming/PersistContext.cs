/*
 * Holds the per-file state for writing or reading the diagram binary format: a header with a
 * signature, a format number and a class version table, then object records written by SaveObject,
 * plus the helpers that each item's SaveTo and LoadFrom call for fonts, pens, images, tags and
 * other values. Objects get integer ids when first seen. A reference writes only the target's id,
 * and WriteReferencedObjects later appends every referenced object not yet written. Reading
 * mirrors this: LoadObject and LoadRemainingObjects fill an id-to-object map, LoadReference queues
 * pending links, and SetReferences resolves them once everything is loaded. Each Load method must
 * read exactly the fields its Save counterpart wrote, in the same order and widths.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Reflection;
using System.Xml;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace Obvebex.MindFusion.Diagramming
{
	/// <summary>
	/// Used internally to hold the state during serialization.
	/// </summary>
	public class PersistContext
	{
		/// <summary>
		/// Next id handed out by IdForObject; it starts at 1 because 0 stands for a null object in
		/// the stream.
		/// </summary>
		private int nextId;
		private Stream stream;
		private BinaryWriter writer;
		private BinaryReader reader;
		/// <summary>
		/// Fallback serializer for tag values of types SaveTag has no tag for; LoadTag also uses it
		/// for every value in files at format 23 or below.
		/// </summary>
		private BinaryFormatter fmt;
		/// <summary>
		/// Write side: maps an object to its assigned id, so an object that is saved or referenced
		/// twice keeps one id.
		/// </summary>
		IDictionary objIds;
		/// <summary>
		/// Write side: true once SaveObject has written the object, false while it is only
		/// referenced; WriteReferencedObjects saves the false entries.
		/// </summary>
		IDictionary objRefs;
		/// <summary>
		/// Read side: maps a stream id to the loaded object (the wrapped graphic object for
		/// GfxSerializer), consulted by SetReferences.
		/// </summary>
		IDictionary idObjs;
		/// <summary>
		/// Read side: maps a referer to an ArrayList of RefInfo entries waiting for SetReferences.
		/// </summary>
		IDictionary references;
		/// <summary>
		/// The image, SVG and stencil maps keep one id per direction; ids are Count + 1, so they
		/// start at 1 and never collide with the 0 null marker or the -1 back-reference marker.
		/// </summary>
		IDictionary imageIds;
		IDictionary idImages;
		IDictionary svgIds;
		IDictionary idSvgs;
		IDictionary stencilIds;
		IDictionary idStencils;
        IItemFactory factory;
        /// <summary>
        /// Read by ReadHeader and stays 0 on a writing context; the Load methods compare it to
        /// decide which fields an older file lacks.
        /// </summary>
        int fileVersion = 0; // File versions can differ from the global versions
        /// <summary>
        /// Class id string to class version from the header; null until ReadHeader runs, and empty
        /// for files at format 35 or below.
        /// </summary>
        Hashtable versionTable;

		/// <summary>
		/// A 0,0 pair for class id and object id means null, 1 as class id means a registered class
		/// whose string id follows, and -1 in place of a class id ends the referenced-object list.
		/// Numeric class ids from GetClassId must therefore differ from 1 and -1.
		/// </summary>
		const int ObjectAvailableMarker = 1;
		const int ObjectUnavailableMarker = 0;
		const int ReferenceListEndMarker = -1;
		/// <summary>
		/// Written into every header; ReadHeader rejects any file that claims a higher number.
		/// </summary>
		static readonly int SaveFileFormat = 65;

        /// <summary>
        /// When set, LoadRemainingObjects logs and swallows exceptions, keeping whatever objects
        /// loaded before the failure.
        /// </summary>
        static internal bool HandleCorruption { get; set; }
		/// <summary>
		/// Static values handed out by GetObsoleteValue under the ids BehaviorLoaded and Behavior.
		/// </summary>
		internal static bool obsoleteBehaviorLoaded;
		internal static Behavior obsoleteBehavior;

		/// <summary>
		/// Used internally for serialization.
		/// </summary>
		/// <param name="stream"></param>
		/// <param name="factory"></param>
		/// <param name="customBinder"></param>
		internal PersistContext(Stream stream, IItemFactory factory, SerializationBinder customBinder)
		{
			this.stream = stream;
			this.factory = factory;

			// Every map starts empty and the formatter is built here, so SaveTag and LoadTag work
			// whichever constructor is used; reader and writer stay null until an overload,
			// ReadHeader or WriteHeader sets them.
			objIds = new HybridDictionary();
			objRefs = new HybridDictionary();
			idObjs = new HybridDictionary();
			references = new HybridDictionary();
			imageIds = new HybridDictionary();
			idImages = new HybridDictionary();
			svgIds = new HybridDictionary();
			idSvgs = new HybridDictionary();
			stencilIds = new HybridDictionary();
			idStencils = new HybridDictionary();
			
			fmt = new BinaryFormatter();
			fmt.Binder = new DeserializationHack(customBinder);
			nextId = 1;
		}

		/// <summary>
		/// Used internally for serialization.
		/// </summary>
		/// <param name="stream"></param>
		/// <param name="factory"></param>
		/// <param name="customBinder"></param>
		/// <param name="reader"></param>
		internal PersistContext(Stream stream, IItemFactory factory, SerializationBinder customBinder, BinaryReader reader)
			: this(stream, factory, customBinder)
		{
			// ReadHeader replaces this reader with a new one over the same stream if it is called
			// afterwards.
			this.reader = reader;
		}

		/// <summary>
		/// Used internally for serialization.
		/// </summary>
		/// <param name="stream"></param>
		/// <param name="factory"></param>
		/// <param name="customBinder"></param>
		/// <param name="writer"></param>
		internal PersistContext(Stream stream, IItemFactory factory, SerializationBinder customBinder, BinaryWriter writer)
			: this(stream, factory, customBinder)
		{
			// WriteHeader replaces this writer with a new one over the same stream if it is called
			// afterwards.
			this.writer = writer;
		}
				
		public void WriteHeader()
		{
			// Replaces any writer passed to the constructor; every later Save call writes through
			// this one.
			writer = new BinaryWriter(stream);

			// BinaryWriter prefixes a string with its length, so this four-character signature
			// begins with the byte 4 that ReadHeader peeks at.
			string idStr = "FcX!";
			writer.Write(idStr);
			writer.Write(SaveFileFormat);

			// Class table: a count, then each registered class's string id and version, read back
			// into VersionTable.
			writer.Write(factory.TypeTable.Count);
			foreach (ClassDescriptor cd in factory.TypeTable.Values)
			{
				writer.Write(cd.ClassId);
				writer.Write(cd.ClassVersion);
			}
		}
		
		public void ReadHeader()
		{
			// The file name only enriches the exception; streams that are not files report an
			// empty name.
			FileStream fileStream = stream as FileStream; ;
			string sFileName = fileStream != null ? fileStream.Name : "";
	
			string exName = "Unsupported file format";
					
			reader = new BinaryReader(stream);			
			// Rejects other input before a string is read: a valid file begins with the length
			// prefix 4 of the signature.
			if (reader.PeekChar() != 4)
				throw new FileLoadException(exName, sFileName);

			string idStr = reader.ReadString();
			if (idStr != "FcX!")
				throw new FileLoadException(exName, sFileName);

			fileVersion = reader.ReadInt32();
			// Files from a newer format than this code writes are refused; older ones load, and
			// later reads branch on fileVersion.
			if (fileVersion > SaveFileFormat)
				throw new FileLoadException(exName, sFileName);

            versionTable = new Hashtable();
            // Only formats above 35 carry the class version table.
            if (fileVersion > 35)
            {
                int clsCount = reader.ReadInt32();
                for (int i=0; i<clsCount; i++)
                {
                    string clsId = reader.ReadString();
                    int clsVersion = reader.ReadInt32();
                    versionTable.Add(clsId, clsVersion);
                }
            }
		} 

		/// <summary>
		/// Queues a link for SetReferences; the referer gets its list on first use, and entries
		/// keep their read order.
		/// </summary>
		void SetObjRef(IPersists referer, int objId, int refId)
		{
			if (!references.Contains(referer))
				references[referer] = new ArrayList();

			RefInfo info = new RefInfo(objId, refId);
			ArrayList list = references[referer] as ArrayList;
			list.Add(info);
		}

		/// <summary>
		/// Returns 0 for null, otherwise the id already given to obj or the next free one; e.g. the
		/// first three distinct objects get 1, 2 and 3, and a repeat of the first gets 1 again.
		/// </summary>
		int IdForObject(IPersists obj)
		{
			if (obj == null)
				return 0;

			if (objIds.Contains(obj))
			{
				return (int)objIds[obj];
			}
			else
			{
				int objId = nextId++;
				objIds.Add(obj, objId);
				return objId;
			}
		}

		/// <summary>
		/// Record layout: class id, object id, the registered class's string id when the class id
		/// is 1, then the object's own SaveTo data. A null object, or a GfxSerializer wrapping
		/// nothing, is written as the 0,0 pair.
		/// </summary>
		public void SaveObject(IPersists obj)
		{
			GfxSerializer gtmp = obj as GfxSerializer;
			if (obj == null ||
				(gtmp != null && gtmp.WrappedItem == null))
			{
				writer.Write(ObjectUnavailableMarker);
				writer.Write(ObjectUnavailableMarker);
			}
			else
			{				
				const int UndescribedClassId = ObjectAvailableMarker;

				int clsId = UndescribedClassId;

				Type clsType = obj.GetType();

				// Classes in the factory's TypeTable keep class id 1 and are identified by their
				// string ClassId; all others write their own numeric GetClassId.
				if (!factory.TypeTable.ContainsKey(clsType))
					clsId = obj.GetClassId();

				writer.Write(clsId);
				writer.Write(IdForObject(obj));

				if (clsId == UndescribedClassId)
				{
					ClassDescriptor cd = factory.TypeTable[clsType] as ClassDescriptor;
					if (cd == null)
					{
						throw(new InvalidOperationException("Class " + clsType.Name + " is not registered for serialization. Use the Diagram.RegisterItemClass() method to do that."));
					}

					writer.Write(cd.ClassId);
				}

				// Set after SaveTo, overwriting any false entry that a self-reference added during
				// SaveTo, so WriteReferencedObjects will not write obj again.
				obj.SaveTo(writer, this);
				objRefs[obj] = true;				
			}
		}
		
		/// <summary>
		/// Reads one SaveObject record; the id is entered in idObjs only after LoadFrom returns.
		/// </summary>
		public object LoadObject()
		{
			int clsId = reader.ReadInt32();
			int objId = reader.ReadInt32();

			if (clsId == ObjectUnavailableMarker && objId == ObjectUnavailableMarker) return null;

			IPersists pobj = CreateObject(clsId);		
			pobj.LoadFrom(reader, this);

			GfxSerializer gtmp = pobj as GfxSerializer;
			// Graphic objects travel wrapped in GfxSerializer; callers and idObjs get the wrapped
			// pen or brush itself.
			object dobj = (gtmp != null) ? gtmp.WrappedItem : pobj;
			
			idObjs[objId] = dobj;
			return dobj;
		}

		/// <summary>
		/// Class id 1 means a string class id follows, which must be in ClsidTable. The factory is
		/// asked first; failing that, reflection tries a constructor taking a Diagram, passing the
		/// factory, and then a parameterless one.
		/// </summary>
		private IPersists CreateObject(int clsId)
		{
			IPersists obj = null;

			if (clsId == ObjectAvailableMarker)
			{
				string typeName = reader.ReadString();
				if (!factory.ClsidTable.ContainsKey(typeName))
				{
					throw(new InvalidOperationException("The class " + typeName + " is not registered for serialization."));
				}
	
				obj = factory.CreateItem(typeName);
				
				if (obj == null)
				{
                    ClassDescriptor cd = factory.ClsidTable[typeName] as ClassDescriptor;

					ConstructorInfo ci = cd.ClassType.GetConstructor(new Type [] { typeof(Diagram)} );
					if (ci != null)
						obj = ci.Invoke(new object [] { factory }) as IPersists;

					if (obj == null)
					{
						ci = cd.ClassType.GetConstructor(Type.EmptyTypes);
						if (ci != null)
							obj = ci.Invoke(null) as IPersists;
					}

					if (obj == null)
					{
                        throw new FileLoadException("Cannot create an object of type "+typeName+". Make sure the class provides a constructor with the appropriate prototype.");
					}

					// Items built by reflection are attached to the factory as parent; when the
					// factory is not a Diagram, the as-cast passes null.
					DiagramItem clip = obj as DiagramItem;
					if (clip != null)
						clip.SetParent(factory as Diagram);
				}
			}
			else
			{
				// Numeric class ids are left entirely to the factory.
				obj = factory.CreateItem(clsId);
			}

			return obj;
		}

		/// <summary>
		/// Writes only the target's id and refId, with 0 in place of the id for a null target. An
		/// unknown target is queued in objRefs as unsaved, so WriteReferencedObjects appends its
		/// record later.
		/// </summary>
		public void SaveReference(IPersists referer, IPersists pobj, int refId)
		{
			GfxSerializer gtmp = pobj as GfxSerializer;
			if (pobj == null ||
				(gtmp != null && gtmp.WrappedItem == null))
			{
				writer.Write(ObjectUnavailableMarker);
				writer.Write(refId);
			}
			else
			{
				if (!objRefs.Contains(pobj))
				{
					objRefs.Add(pobj, false);
				}

				int referId = IdForObject(referer);
				int objId = IdForObject(pobj);

				writer.Write(objId);
				writer.Write(refId);
			}
		}

		/// <summary>
		/// Mirror of SaveReference; nothing is resolved here, and the pair is queued for
		/// SetReferences because the target may appear later in the stream.
		/// </summary>
		public void LoadReference(IPersists referer)
		{
			int objId = reader.ReadInt32();
			int refId = reader.ReadInt32();

			SetObjRef(referer, objId, refId);
		}

		/// <summary>
		/// Must run after all objects are loaded. Id 0 yields null, and an id missing from idObjs
		/// also yields null because the HybridDictionary indexer returns null for absent keys.
		/// </summary>
		public void SetReferences()
		{
			foreach (IPersists ipobj in references.Keys)
			{
				ArrayList list = (ArrayList)references[ipobj];
				foreach (RefInfo ri in list)
				{
					if (ri.ObjId == 0)
						ipobj.SetReference(ri.RefId, null, this);
					else
						ipobj.SetReference(ri.RefId, idObjs[ri.ObjId], this);
				}
			}
		}

		public void WriteReferencedObjects()
		{
			// objRefs[dobj] is true if the saveTo() method was called
			// loop until all requested references are saved
			ArrayList savList = new ArrayList();
			bool needsSave;
			do
			{
				needsSave = false;

				savList.Clear();
				// Example: saving A, which references B, which references C, takes one pass that
				// writes B, one that writes C, and a third that finds nothing and ends the loop.
				foreach (IPersists ipobj in objRefs.Keys)
				{
					bool bsaved = (bool)objRefs[ipobj];
					if (!bsaved)
					{							// add to a list for saving
						savList.Add(ipobj);		// we cannot call save here, because the 
						needsSave = true;		// object may request other references during save()
					}
				}

				foreach (IPersists ipobj in savList)
					SaveObject(ipobj);
			} while (needsSave);

			// Terminator that TryLoadRemainingObjects reads in place of a class id.
			writer.Write(ReferenceListEndMarker);
		}

        static public object GetObsoleteValue(string id)
        {
            if (id == "BehaviorLoaded") return obsoleteBehaviorLoaded;
            else if (id == "Behavior") return obsoleteBehavior;
            else return null;
        }

		public void LoadRemainingObjects()
		{
            // Without HandleCorruption, any exception reaches the caller.
            if (!HandleCorruption)
            {
                TryLoadRemainingObjects();
                return;
            }

            try
            {
                TryLoadRemainingObjects();
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message);
            }
		}

        /// <summary>
        /// Reads the records that WriteReferencedObjects appended, up to the -1 end marker. A 0,0
        /// pair creates nothing and maps id 0 to null.
        /// </summary>
        public void TryLoadRemainingObjects()
        {
            while (true)
            {
                int clsId = reader.ReadInt32();
                if (clsId == ReferenceListEndMarker)
                    return;

                int objId = reader.ReadInt32();

                IPersists pobj = null;
                if (clsId != ObjectUnavailableMarker || objId != ObjectUnavailableMarker)
                {
                    pobj = CreateObject(clsId);
                    pobj.LoadFrom(reader, this);
                }

                GfxSerializer gtmp = pobj as GfxSerializer;
                idObjs[objId] = (gtmp != null) ? gtmp.WrappedItem : pobj;
            }
        }

		/// <summary>
		/// Layout: an int flag, the GDI charset byte, the vertical flag, the name, the size as a
		/// double, a second double always written as 0.0, then style and unit as ints.
		/// </summary>
		public void SaveFont(Font font)
		{
			if (font == null)
			{
				writer.Write(0);
				return;
			}

			writer.Write(1);
			writer.Write(font.GdiCharSet);
			writer.Write(font.GdiVerticalFont);
			writer.Write(font.Name);
			writer.Write((double)font.Size);
			writer.Write((double)0.0);
			writer.Write((int)font.Style);
			writer.Write((int)font.Unit);
		}

		public Font LoadFont()
		{
			int isNull = reader.ReadInt32();
			if (isNull == 0)
				return null;

			byte gdiCharSet = reader.ReadByte();
			bool gdiVerticalFont = reader.ReadBoolean();
			string name = reader.ReadString();
			float size = (float)reader.ReadDouble();
			// Read only to stay aligned with the second double from SaveFont; its value is not
			// used.
			float sizeInPoints = (float)reader.ReadDouble();
			FontStyle style = (FontStyle)reader.ReadInt32();
			GraphicsUnit unit = (GraphicsUnit)reader.ReadInt32();

			return new Font(name, size, style, unit, gdiCharSet, gdiVerticalFont);
		}

		/// <summary>
		/// Uses a byte flag, unlike the int flags elsewhere, then a full object record. Each call
		/// wraps the pen in a new GfxSerializer, so the pen gets a new id and is written inline
		/// rather than shared.
		/// </summary>
		public void SavePen(Obvebex.MindFusion.Drawing.Pen pen)
		{
			if (pen == null)
			{
				writer.Write((byte)0);
				return;
			}

			writer.Write((byte)1);
			SaveObject(new GfxSerializer(pen));
		}
		
		public Obvebex.MindFusion.Drawing.Pen LoadPen()
		{
			byte isNull = reader.ReadByte();
			if (isNull == 0) return null;
			
			// Yields null if the record holds something other than a pen.
			return LoadObject() as Obvebex.MindFusion.Drawing.Pen;
		}

		/// <summary>
		/// Same layout as SavePen, for brushes.
		/// </summary>
		public void SaveBrush(Obvebex.MindFusion.Drawing.Brush brush)
		{
			if (brush == null)
			{
				writer.Write((byte)0);
				return;
			}
			
			writer.Write((byte)1);
			SaveObject(new GfxSerializer(brush));
		}
		
		public Obvebex.MindFusion.Drawing.Brush LoadBrush()
		{
			byte isNull = reader.ReadByte();
			if (isNull == 0) return null;
			
			return LoadObject() as Obvebex.MindFusion.Drawing.Brush;
		}

		/// <summary>
		/// Layout: 0 for null or for an image that could not be encoded; -1 plus the earlier id for
		/// an image already written; otherwise a new id, the byte length and the encoded bytes.
		/// </summary>
		public void SaveImage(Image image)
		{
			if (image == null)
			{
				writer.Write(0);
				return;
			}

			// save this image by reference
			if (imageIds.Contains(image))
			{
				writer.Write(-1);
				writer.Write((int)imageIds[image]);
				return;
			}
			
			// save the image contents
			byte[] b;
			// The image's own format is tried first; if that encoding throws, PNG is the fallback.
			try
			{
				MemoryStream ms = new MemoryStream();
				image.Save(ms, image.RawFormat);
				b = ms.ToArray();
				ms.Close();
			}
			catch (Exception)
			{
				b = null;
			}

			if (b == null)
			{
				try
				{
					MemoryStream ms = new MemoryStream();
					image.Save(ms, ImageFormat.Png);
					b = ms.ToArray();
					ms.Close();
				}
				catch (Exception)
				{
					b = null;
				}
			}

			if (b == null)
			{
				writer.Write(0);
				return;
			}

			// Ids go only to images actually written, so the first is 1 and the second is 2.
			int imageId = imageIds.Count + 1;
			imageIds[image] = imageId;

			writer.Write(imageId);
			writer.Write(b.Length);		
			writer.Write(b);
		}

		public Image LoadImage()
		{
			int id = reader.ReadInt32();
			if (id == 0) return null;

			// stored by reference
			if (id == -1)
			{
				// load by reference
				id = reader.ReadInt32();
				// A back-reference to an id not registered yet returns null.
				return idImages[id] as Image;
			}

			int len = reader.ReadInt32();
			byte[] b = reader.ReadBytes(len);
			MemoryStream ms = new MemoryStream(b);
			// The MemoryStream is left open because the returned Image reads from it.
			Image image = Image.FromStream(ms);

			// Only files above format 32 register loaded images for later back-references.
			if (fileVersion > 32)
				idImages[id] = image;

			return image;
		}

        /// <summary>
        /// Same null, back-reference and id scheme as SaveImage, with the SVG element's outer XML
        /// as the payload.
        /// </summary>
        public void SaveSvg(Obvebex.MindFusion.Svg.SvgContent svg)
        {
            if (svg == null)
            {
                writer.Write(0);
                return;
            }

            // save this svg by reference
            if (svgIds.Contains(svg))
            {
                writer.Write(-1);
                writer.Write((int)svgIds[svg]);
                return;
            }

            int svgId = svgIds.Count + 1;
            svgIds[svg] = svgId;

            writer.Write(svgId);
            writer.Write(svg.SvgElement.OuterXml);
        }

        public Obvebex.MindFusion.Svg.SvgContent LoadSvg()
        {
            int id = reader.ReadInt32();
            if (id == 0) return null;

            // stored by reference
            if (id == -1)
            {
                // load by reference
                id = reader.ReadInt32();
                return idSvgs[id] as Obvebex.MindFusion.Svg.SvgContent;
            }

            // The XML is parsed into a document and then into a new SvgContent, which is
            // registered for back-references whatever the file version.
            string s = reader.ReadString();
            StringReader sr = new StringReader(s);
            XmlDocument xd = new XmlDocument();
            xd.Load(sr);

            Obvebex.MindFusion.Svg.SvgContent svg = new Obvebex.MindFusion.Svg.SvgContent();
            svg.Parse(xd);

            idSvgs[id] = svg;
            return svg;
        }

        /// <summary>
        /// Stencils are shared. The first use writes a new id, the master's universal name and the
        /// stencil body; later uses write -1, the stencil's id and the name. Both forms end with
        /// the length-prefixed local state bytes.
        /// </summary>
        public void SaveVisioContent(VisioContent content)
        {
            if (content == null)
            {
                writer.Write(0);
                return;
            }

            // serialize the stencil
            if (stencilIds.Contains(content.Stencil))
            {
                writer.Write(-1);
                writer.Write((int)stencilIds[content.Stencil]);
                writer.Write(content.Master.UniversalName);
            }
            else
            {
                int id = stencilIds.Count + 1;
                stencilIds[content.Stencil] = id;

                writer.Write(id);
                writer.Write(content.Master.UniversalName);

                content.Stencil.SaveTo(writer);
            }

            byte[] data = content.SaveLocalState();
            writer.Write(data.Length);
            writer.Write(data);
        }

        public VisioContent LoadVisioContent()
        {
            int id = reader.ReadInt32();
            if (id == 0) return null;

            VisioContent content = null;

            // stencil is serialized by reference
            if (id == -1)
            {
                id = reader.ReadInt32();
                // A back-reference to an unknown id passes a null stencil on to content creation.
                VisioStencil stencil = idStencils[id] as VisioStencil;
                string uid = reader.ReadString();
                content = VisioContent.Create(stencil, uid);
            }
            else
            {
                string uid = reader.ReadString();
                VisioStencil stencil = VisioStencil.Create();
                stencil.LoadFrom(reader);
                idStencils[id] = stencil;
                content = VisioContent.Create(stencil, uid);
            }

            int dataLength = reader.ReadInt32();
            byte[] data = reader.ReadBytes(dataLength);
            content.LoadLocalState(data);

            return content;
        }

        /// <summary>
        /// Writes an int flag, then the whole theme as one string, which LoadTheme rebuilds with
        /// LoadFromString.
        /// </summary>
        public void SaveTheme(Theme theme)
        {
            if (theme == null)
            {
                writer.Write(0);
            }
            else
            {
                writer.Write(1);
                writer.Write(theme.SaveToString());
            }
        }

        public Theme LoadTheme()
        {
            int used = reader.ReadInt32();
            if (used == 0) return null;
            
            string xml = reader.ReadString();
            Theme theme = new Theme();
            theme.LoadFromString(xml);
            return theme;
        }

		/// <summary>
		/// Four bytes in A, R, G, B order, matching the arguments of Color.FromArgb in LoadColor;
		/// named or system colors come back as plain ARGB values.
		/// </summary>
		public void SaveColor(System.Drawing.Color clr)
		{
			writer.Write(clr.A);
			writer.Write(clr.R);
			writer.Write(clr.G);
			writer.Write(clr.B);
		}

		public System.Drawing.Color LoadColor()
		{
			byte a = reader.ReadByte();
			byte r = reader.ReadByte();
			byte g = reader.ReadByte();
			byte b = reader.ReadByte();

			return System.Drawing.Color.FromArgb(a, r, g, b);
		}

		/// <summary>
		/// After an int flag come alignment, digit substitution language and method, format flags,
		/// hotkey prefix, line alignment and trimming as ints, then the first tab offset and the
		/// tab stop count, with each stop as a double.
		/// </summary>
		public void SaveStringFormat(StringFormat sf)
		{
			if (sf == null)
			{
				writer.Write(0);
				return;
			}
			
			writer.Write(1);

			StringAlignment alignment = sf.Alignment;
			int digitSubLang = sf.DigitSubstitutionLanguage;
			StringDigitSubstitute digitSubMethod = sf.DigitSubstitutionMethod;
			StringFormatFlags flags = sf.FormatFlags;
			HotkeyPrefix hkPrefix = sf.HotkeyPrefix;
			StringAlignment lineAlignment = sf.LineAlignment;
			StringTrimming trimming = sf.Trimming;
			float tabStop;
			float[] tabStops = sf.GetTabStops(out tabStop);
			
			writer.Write((int)alignment);
			writer.Write(digitSubLang);
			writer.Write((int)digitSubMethod);
			writer.Write((int)flags);
			writer.Write((int)hkPrefix);
			writer.Write((int)lineAlignment);
			writer.Write((int)trimming);
			writer.Write((double)tabStop);
			writer.Write(tabStops.GetLength(0));
			foreach (float f in tabStops)
				writer.Write((double)f);
		}

		public StringFormat LoadStringFormat()
		{
			int isNull = reader.ReadInt32();
			if (isNull == 0) return null;

			StringAlignment alignment = (StringAlignment)reader.ReadInt32();

			int digitSubLanguage = reader.ReadInt32();
			StringDigitSubstitute digitSubMethod = (StringDigitSubstitute)reader.ReadInt32();

			StringFormatFlags formatFlags = (StringFormatFlags)reader.ReadInt32();
			HotkeyPrefix hkPrefix = (HotkeyPrefix)reader.ReadInt32();
			StringAlignment lineAlignment = (StringAlignment)reader.ReadInt32();
			StringTrimming trimming = (StringTrimming)reader.ReadInt32();
			float tabStop = (float)reader.ReadDouble();
			float[] tabStops;

			int tabStopsLength = reader.ReadInt32();
			tabStops = new float[tabStopsLength];
			for (int i=0; i<tabStopsLength; i++)
				tabStops[i] = (float)reader.ReadDouble();

			// Format flags go to the constructor and the rest is set afterwards; digit
			// substitution and tab stops go through their setter methods because each takes two
			// values.
			StringFormat sf = new StringFormat(formatFlags);
			sf.Alignment = alignment;
			sf.LineAlignment = lineAlignment;
			sf.SetDigitSubstitution(digitSubLanguage, digitSubMethod);
			sf.HotkeyPrefix = hkPrefix;
			sf.Trimming = trimming;
			sf.SetTabStops(tabStop, tabStops);

			return sf;
		}

		/// <summary>
		/// Floats are widened to doubles in the stream and narrowed back on load.
		/// </summary>
		public void SaveRectF(RectangleF rect)
		{
			writer.Write((double)rect.X);
			writer.Write((double)rect.Y);
			writer.Write((double)rect.Width);
			writer.Write((double)rect.Height);
		}

		public RectangleF LoadRectF()
		{
			float x = (float)reader.ReadDouble();
			float y = (float)reader.ReadDouble();
			float w = (float)reader.ReadDouble();
			float h = (float)reader.ReadDouble();
			
			return new RectangleF(x, y, w, h);
		}

		/// <summary>
		/// LoadThickness reads four singles, so the values written here must stay 4-byte floats;
		/// unlike SaveRectF, nothing is widened.
		/// </summary>
		public void SaveThickness(Thickness thickness)
		{
			writer.Write(thickness.Left);
			writer.Write(thickness.Top);
			writer.Write(thickness.Right);
			writer.Write(thickness.Bottom);
		}

		public Thickness LoadThickness()
		{
			float l = reader.ReadSingle();
			float t = reader.ReadSingle();
			float r = reader.ReadSingle();
			float b = reader.ReadSingle();

			return new Thickness(l, t, r, b);
		}

		/// <summary>
		/// SizeF components are floats and go out as 4-byte singles.
		/// </summary>
		public void SaveSizeF(SizeF size)
		{
			writer.Write(size.Width);
			writer.Write(size.Height);
		}

		public SizeF LoadSizeF()
		{
			float width = reader.ReadSingle();
			float height = reader.ReadSingle();
			return new SizeF(width, height);
		}

		/// <summary>
		/// Integer rectangle written as four ints.
		/// </summary>
		public void SaveRect(System.Drawing.Rectangle rect)
		{
			writer.Write(rect.X);
			writer.Write(rect.Y);
			writer.Write(rect.Width);
			writer.Write(rect.Height);
		}

		public System.Drawing.Rectangle LoadRect()
		{
			int x = reader.ReadInt32();
			int y = reader.ReadInt32();
			int w = reader.ReadInt32();
			int h = reader.ReadInt32();

			return new System.Drawing.Rectangle(x, y, w, h);
		}
		
		/// <summary>
		/// Layout: an int flag, the count, then X and Y of each point as doubles. An empty array
		/// writes flag 1 and count 0 and loads back as an empty array, not null.
		/// </summary>
		public void SavePtfArray(PointF[] pts)
		{
			if (pts == null)
			{
				writer.Write(0);
				return;
			}
			
			writer.Write(1);
			writer.Write(pts.GetLength(0));
			for (int i=0; i<pts.GetLength(0); i++)
			{
				writer.Write((double)pts[i].X);
				writer.Write((double)pts[i].Y);
			}
		}
		
		public PointF[] loadPtfArray()
		{
			int isNull = reader.ReadInt32();
			if (isNull == 0) return null;
			
			int len = reader.ReadInt32();
			PointF[] arr = new PointF [len];
			for (int i=0; i<len; i++)
			{
				float x = (float)reader.ReadDouble();
				float y = (float)reader.ReadDouble();
				arr[i] = new PointF(x, y);
			}
			return arr;
		}

		/// <summary>
		/// Same layout as SavePtfArray, with one double per element.
		/// </summary>
		public void SaveFloatArray(float[] arr)
		{
			if (arr == null)
			{
				writer.Write(0);
				return;
			}
			
			writer.Write(1);
			writer.Write(arr.GetLength(0));
			for (int i=0; i<arr.GetLength(0); i++)
				writer.Write((double)arr[i]);
		}
		
		public float[] LoadFloatArray()
		{
			int isNull = reader.ReadInt32();
			if (isNull == 0) return null;
			
			int len = reader.ReadInt32();
			float[] arr = new float [len];
			for (int i=0; i<len; i++)
				arr[i] = (float)reader.ReadDouble();
			
			return arr;
		}

		/// <summary>
		/// An int flag and the count, then four ARGB bytes per color via SaveColor.
		/// </summary>
		public void SaveColorArray(System.Drawing.Color[] arr)
		{
			if (arr == null)
			{
				writer.Write(0);
				return;
			}
			
			writer.Write(1);
			writer.Write(arr.GetLength(0));
			for (int i=0; i<arr.GetLength(0); i++)
				SaveColor(arr[i]);
		}
		
		public System.Drawing.Color[] LoadColorArray()
		{
			int isNull = reader.ReadInt32();
			if (isNull == 0) return null;
			
			int len = reader.ReadInt32();
			System.Drawing.Color[] arr = new System.Drawing.Color [len];
			for (int i=0; i<len; i++)
				arr[i] = LoadColor();
			
			return arr;
		}

		/// <summary>
		/// Writes one type tag byte, 1 to 14 for string, bool and the numeric primitives, followed
		/// by the value in its BinaryWriter form. Any other value gets tag 0 and goes to the
		/// BinaryFormatter, which writes to the underlying stream rather than through writer.
		/// </summary>
		public void SaveTag(object obj)
		{
			byte tag = (byte)0;

			// Each boxed value matches exactly one branch, because an is-test on a boxed primitive
			// needs the exact type; a boxed int is never taken as a long.
			if (obj is string)
			{
				tag = (byte)1;
				string s = (string)obj;

				writer.Write(tag);
				writer.Write(s);
			}
			else if (obj is bool)
			{
				tag = (byte)2;
				bool b = (bool)obj;

				writer.Write(tag);
				writer.Write(b);
			}
			else if (obj is byte)
			{
				tag = (byte)3;
				byte n = (byte)obj;

				writer.Write(tag);
				writer.Write(n);
			}
			else if (obj is char)
			{
				tag = (byte)4;
				char n = (char)obj;

				writer.Write(tag);
				writer.Write(n);
			}
			else if (obj is decimal)
			{
				tag = (byte)5;
				decimal n = (decimal)obj;

				writer.Write(tag);
				writer.Write(n);
			}
			else if (obj is double)
			{
				tag = (byte)6;
				double n = (double)obj;

				writer.Write(tag);
				writer.Write(n);
			}
			else if (obj is short)
			{
				tag = (byte)7;
				short n = (short)obj;

				writer.Write(tag);
				writer.Write(n);
			}
			else if (obj is int)
			{
				tag = (byte)8;
				int n = (int)obj;

				writer.Write(tag);
				writer.Write(n);
			}
			else if (obj is long)
			{
				tag = (byte)9;
				long n = (long)obj;

				writer.Write(tag);
				writer.Write(n);
			}
			else if (obj is sbyte)
			{
				tag = (byte)10;
				sbyte n = (sbyte)obj;

				writer.Write(tag);
				writer.Write(n);
			}
			else if (obj is float)
			{
				tag = (byte)11;
				float n = (float)obj;

				writer.Write(tag);
				writer.Write(n);
			}
			else if (obj is ushort)
			{
				tag = (byte)12;
				ushort n = (ushort)obj;

				writer.Write(tag);
				writer.Write(n);
			}
			else if (obj is uint)
			{
				tag = (byte)13;
				uint n = (uint)obj;

				writer.Write(tag);
				writer.Write(n);
			}
			else if (obj is ulong)
			{
				tag = (byte)14;
				ulong n = (ulong)obj;

				writer.Write(tag);
				writer.Write(n);
			}
			else
			{
				writer.Write(tag);
				fmt.Serialize(stream, obj);
			}
		}

		public object LoadTag()
		{
            // Files above format 23 start each value with the tag byte. Tags 1 to 14 are read
            // directly, and tag 0 or any unknown tag falls through to the formatter; older files
            // have no tag byte, and every value comes from the formatter.
            if (fileVersion > 23)
            {
                byte tag = reader.ReadByte();

                if (tag == 1) return reader.ReadString();
                if (tag == 2) return reader.ReadBoolean();
                if (tag == 3) return reader.ReadByte();
                if (tag == 4) return reader.ReadChar();
                if (tag == 5) return reader.ReadDecimal();
                if (tag == 6) return reader.ReadDouble();
                if (tag == 7) return reader.ReadInt16();
                if (tag == 8) return reader.ReadInt32();
                if (tag == 9) return reader.ReadInt64();
                if (tag == 10) return reader.ReadSByte();
                if (tag == 11) return reader.ReadSingle();
                if (tag == 12) return reader.ReadUInt16();
                if (tag == 13) return reader.ReadUInt32();
                if (tag == 14) return reader.ReadUInt64();
            }
            
            return fmt.Deserialize(stream);
		}

		public void SaveAnchorPattern(AnchorPattern ap)
		{
			if (ap == null)
			{
				// Null writes only the NoAnchorPattern sentinel.
				writer.Write(Constants.NoAnchorPattern);
				return;
			}

			// Writes the registration index and the Id; the pattern body follows only when it is
			// neither registered (-1) nor identified by a non-empty Id.
			int regIndex = ap.GetRegIndex();
			writer.Write(regIndex);

			string id = ap.Id;
			writer.Write(id);

			if (regIndex == -1 && id == "")
				((IPersists)ap).SaveTo(writer, this);
		}

		public AnchorPattern LoadAnchorPattern()
		{
			AnchorPattern ap = null;
			int regIndex = reader.ReadInt32();
			// A non-empty Id wins, then a registration index, then an inline body. Files at format
			// 32 or below carry no Id, so sid stays empty and the index decides.
			if (regIndex != Constants.NoAnchorPattern)
			{
                string sid = "";
                if (fileVersion > 32)
                {
				    sid = reader.ReadString();
                }
				if (sid != "")
					ap = AnchorPattern.FromId(sid);
				else if (regIndex != -1)
					ap = AnchorPattern.GetRegisteredPattern(regIndex);
				else
					((IPersists)(ap = new AnchorPattern())).LoadFrom(reader, this);
			}

			return ap;
		}

		public void SaveHashtable(Hashtable hashtable)
		{
			// Only entries whose key and value types are serializable are written; a null, empty
			// or fully filtered table writes count 0. Each entry is a key tag followed by a value
			// tag.
			Hashtable ht = GetSerializebleItems(hashtable);
			if (ht == null || ht.Count == 0)
			{
				int null_hashtable = 0;
				writer.Write(null_hashtable);
			}
			else
			{
				writer.Write(ht.Count);
				foreach (DictionaryEntry de in ht)
				{
					SaveTag(de.Key);
					SaveTag(de.Value);
				}
			}
		}

		public Hashtable LoadHashtable()
		{
			int count = reader.ReadInt32();

			// Count 0 returns null, so an empty table comes back as null rather than empty. A
			// repeated key keeps its last value.
			if (count == 0)
				return null;
			else
			{
				Hashtable ht = new Hashtable(count);
				for (int i=0; i<count; i++)
				{
					object key = LoadTag();
					object value = LoadTag();
					ht[key] = value;
				}

				return ht;
			}
		}

		/// <summary>
		/// Returns null for a null or empty source; otherwise a new table holding only entries
		/// whose key and value are non-null and of a type marked serializable, e.g. {"a":1,
		/// "b":null} becomes {"a":1}.
		/// </summary>
		internal static Hashtable GetSerializebleItems(Hashtable source)
		{
			Hashtable ht = null;
			if (source != null && source.Count > 0)
			{
				ht = new Hashtable();
				foreach (DictionaryEntry de in source)
				{
					bool bkey = false;
					if (de.Key != null)
						bkey = de.Key.GetType().IsSerializable;

					bool bval = false;
					if (de.Value != null)
						bval = de.Value.GetType().IsSerializable;

					if (bkey && bval)
						ht.Add(de.Key, de.Value);
				}
			}

			return ht;
		}

		public void SaveShape(Shape shape)
		{
			// A shape writes an int 0 and then its Id, while null writes -1. Shapes with an empty
			// Id are written inline as a full object record; the others are found again through
			// Shape.FromId.
			if (shape != null)
			{
				writer.Write(0);		// flag
				writer.Write(shape.Id);
				if (shape.Id == "")
					SaveObject(shape);
			}
			else
			{
				writer.Write(-1);
			}
		}
		
		public Shape LoadShape()
		{
			int flag = reader.ReadInt32();
			if (flag != -1)
			{
				string id = reader.ReadString();
				if (id == "")
					return (Shape)LoadObject();
				else
					return Shape.FromId(id);
			}
			else return null;
		}

		internal void SavePropertyBag(PropertyBag bag)
		{
			// Saves the property bag data in two parts.
			// Part 1: <nameCount><nameString><nameIndex>(...)
			//		This is an index table of strings used for property names.
			//		We just write each property name and its insequent order number.
			//		
			// Part 2: <hasValue><nameString><valTag>();
			//		For each property we write whether it has a specified value
			//		if this value is true then we write the property name as a string,
			//		and then the property value
			//		might be written in various manner depending on its type.
			//		Each property is tagged to identify which method is used for storing its value.
			//		The tags are specified in enum PropertyValTag
			
			// preserve order of keys
			int iter = 0;
			// Name-to-index map built in GetProperties order; a repeated name keeps the later
			// index and a single table entry.
			Dictionary<string, int> nameIndices = new Dictionary<string, int>();
			foreach(IProperty prop in bag.GetProperties())
				nameIndices[prop.Name] = iter++;

			// save index table
			writer.Write(nameIndices.Count);
			foreach(KeyValuePair<string, int> kvp in nameIndices)
			{
				writer.Write(kvp.Key);
				writer.Write(kvp.Value);
			}

			foreach(IProperty prop in bag.GetProperties())
			{
				if (!(prop.HasValue))
				{
					writer.Write(false);
				}
				else
				{
					writer.Write(true);
					writer.Write(prop.Name);

					object data = prop.GetValue();
					if (data == null)
					{
						writer.Write((int)PropertyValTag.NullValue);
					}
					else
					{
						writer.Write((int)PropertyValTag.UniqueValue);
						// Objects and graphic objects are saved as references whose refId is the
						// property's name index, which LoadPropertyBag maps back through the table
						// it gives PropertyBagUpdater. The targets themselves are written later by
						// WriteReferencedObjects.
						if (data is IPersists)
						{
							writer.Write((byte)PersistsSaveMethod.Reference);
							SaveReference(null, data as IPersists, nameIndices[prop.Name]);
						}
						else if (data is Obvebex.MindFusion.Drawing.GraphicObject)
						{
							writer.Write((byte)PersistsSaveMethod.Reference);
							SaveReference(null, new GfxSerializer(data), nameIndices[prop.Name]);
						}
						else if (data is IList)
						{
							// Lists write their count and then each element as a reference, via
							// SaveReferences.
							writer.Write((byte)PersistsSaveMethod.List);
							SaveReferences(data as IList);
						}
						else
						{
							writer.Write((byte)PersistsSaveMethod.Tag);
							SaveTag(data);
						}
					}
				}
			}
		}

		internal void LoadPropertyBag(PropertyBag bag)
		{
			// Reads the index table in index-to-name form, then one entry per name. Names the bag
			// no longer has (GetProperty returning null) are skipped for null and tag values;
			// reference values go through bagUpdater and take effect only when SetReferences runs.
			Dictionary<int, string> nameIndices = new Dictionary<int, string>();

			int nameCount = reader.ReadInt32();
			for(int i = 0; i < nameCount; ++i)
			{
				string name = reader.ReadString();
				int index = reader.ReadInt32();
				nameIndices.Add(index, name);
			}

			PropertyBagUpdater bagUpdater = new PropertyBagUpdater(bag, nameIndices);

			for(int i = 0; i < nameCount; ++i)
			{
				// if the prop has no values then there's nothing to read
				if (!reader.ReadBoolean()) continue; 

				string propName = reader.ReadString();
				IProperty prop = bag.GetProperty(propName);

				int valTag = reader.ReadInt32();
				switch ((PropertyValTag)valTag)
				{
					case PropertyValTag.NullValue:
						if (prop != null)
						{
							prop.SetValue(null);
							// only set value, never create anything,
							// because we could have valTag of list, but an non-list current value
						}
						break;
					default:
						byte saveMethod = reader.ReadByte();

						switch((PersistsSaveMethod)saveMethod)
						{
							case PersistsSaveMethod.Reference:
								LoadReference(bagUpdater); // this will call prop.SetValue when the load is finished
								break;
							case PersistsSaveMethod.List:
								// The property's current list is filled in place: LoadReferences
								// clears it, and the resolved elements arrive later.
								IList listVal = prop.GetValue() as IList;
								LoadReferences(listVal);
								break;
							default:
								object data = LoadTag();
								if (prop != null) prop.SetValue(data);
								break;
						}
						break;
				}
			}
		}

		internal void SaveReferences(IList list)
		{
			// Writes the count, then each element as a reference with its position as refId; every
			// element must implement IPersists, or the cast throws.
			writer.Write(list.Count);
			for(int i = 0; i < list.Count; ++i)
				SaveReference(null, (IPersists)list[i], i);
		}

		internal void LoadReferences(IList list)
		{
			// The list is cleared now; the refCount entries are queued against
			// ListOfReferencesUpdater and arrive only when SetReferences runs.
			list.Clear();

			int refCount = reader.ReadInt32();
			ListOfReferencesUpdater refUpdater = new ListOfReferencesUpdater(list, refCount);

			for(int i = 0; i < refCount; ++i)
				LoadReference(refUpdater);
		}

        public int FileVersion { get { return fileVersion; } }

        public BinaryWriter Writer
        {
            // Null until a constructor overload or WriteHeader supplies one.
            get { return writer; }
        }

        public BinaryReader Reader
        {
            // Null until a constructor overload or ReadHeader supplies one.
            get { return reader; }
        }

        public Hashtable VersionTable
        {
            get { return versionTable; }
        }

        /// <summary>
        /// One pending link: the target's stream id (0 for null) and the referer-specific refId
        /// that is passed back to SetReference.
        /// </summary>
        private class RefInfo
		{
			public int RefId;
			public int ObjId;

			public RefInfo(int objId, int refId)
			{
				ObjId = objId;
				RefId = refId;
			}
		}
	}
}
