using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace Obvebex.MindFusion.Mapping {
	/// <summary>
	/// Encodes column type.
	/// </summary>
	public enum ColumnType {
		Character,
		Number,
		Boolean,
		Date,
		Memo,
		Binary,
		FloatingPoint,
		Integer
	}

	/// <summary>
	/// Stores info for a single column in the table.
	/// </summary>
	public class Column {
		internal Column() {
		}

		public override string ToString() {
			return Name;
		}

		internal int DataOffset { get; set; }

		/// <summary>
		/// Name of the column.
		/// </summary>
		public string Name { get; internal set; }

		/// <summary>
		/// Type of the column..
		/// </summary>
		public ColumnType Type {
			get; internal set;
		}

		/// <summary>
		/// Length in bytes of column raw data.
		/// </summary>
		public int Length {
			get; internal set;
		}

		/// <summary>
		/// Gets and sets the number of the decimal digits for floating point numbers
		/// in the column.
		/// </summary>
		public byte Decimals { get; set; }
		internal static ColumnType TypeFromId(char c) {
			switch (Char.ToUpper(c)) {
				case 'C': return ColumnType.Character;
				case 'N': return ColumnType.Number;
				case 'L': return ColumnType.Boolean;
				case 'D': return ColumnType.Date;
				case 'M': return ColumnType.Memo;
				case 'B': return ColumnType.Binary;
				case 'F': return ColumnType.FloatingPoint;
				case 'I': return ColumnType.Integer;
				default: throw new NotSupportedException("Unknown field type: " + c);
			}
		}

		internal static char IdFromType(ColumnType type) {
			switch (type) {
				case ColumnType.Character: return 'C';
				case ColumnType.Number: return 'N';
				case ColumnType.Boolean: return 'L';
				case ColumnType.Date: return 'D';
				case ColumnType.Memo: return 'M';
				case ColumnType.Binary: return 'B';
				case ColumnType.FloatingPoint: return 'F';
				case ColumnType.Integer: return 'I';
				default: return '\0';
			}
		}
	}

	/// <summary>
	/// Represents a table of columns and rows, stored in the dBase file format.
	/// </summary>
	public class Database : IListSource {
		/// <summary>
		/// ASCII is used for names and text, so characters outside ASCII do not round-trip.
		/// </summary>
		static Encoding CharEnchoding = Encoding.ASCII;
		/// <summary>
		/// A 32-byte fixed header plus the 1-byte terminator that follows the column descriptors.
		/// </summary>
		const int DatabaseHeaderLength = 33;
		const int ColumnHeaderLength = 32;

		uint rowCountRead;
		/// <summary>
		/// The default of 1 covers the delete-flag byte when there are no columns.
		/// </summary>
		short rowLength = 1;


		public Database(Database schema) {
			// The Column objects are shared with the schema database. The new database starts with
			// no rows.
			Columns = new List<Column>(schema.Columns);
			Rows = new List<Row>();
			rowLength = schema.rowLength;
		}

		public Database(string fileName) {
			LoadFrom(fileName);
		}

		public Database(BinaryReader reader) {
			LoadFrom(reader);
		}


		#region Properties and indexers
		/// <summary>
		/// Gets a collection describing database columns.
		/// </summary>
		public List<Column> Columns { get; private set; }

		/// <summary>
		/// Gets the collection of all database rows.
		/// </summary>
		public List<Row> Rows { get; private set; }

		/// <summary>
		/// Gets a column at specified index.
		/// </summary>
		/// <param name="nIndex">Index of the column to access.</param>
		/// <returns>A reference to the column at specified index.</returns>
		public Column this[int nIndex] {
			get {
				return Columns[nIndex];
			}
		}

		/// <summary>
		/// Gets a column with specified name.
		/// </summary>
		/// <param name="name">Name of the column to access.</param>
		/// <returns>A reference to the column with specified name.</returns>
		public Column this[string name] {
			get {
				return GetColumn(name);
			}
		}

		Column GetColumn(string columnName) {
			foreach (Column col in Columns)
				if (columnName == col.Name)
					return col;
			return null;
		}

		/// <summary>
		/// Gets the number of columns in the database.
		/// </summary>
		public int ColumnCount {
			get { return Columns.Count; }
		}

		/// <summary>
		/// Gets the length of each row in the database.
		/// </summary>
		public int RowLength {
			get { return rowLength; }
		}
		#endregion

		#region IListSource Members

		/// <exclude/>
		public IList GetList() {
			return Rows;
		}

		/// <exclude/>
		public bool ContainsListCollection {
			get { return false; }
		}
		#endregion

		#region Save and load database
		/// <summary>
		/// Writes the database into a file.
		/// </summary>
		/// <param name="fileName">Name of the target file.</param>
		public void SaveTo(string fileName) {
			using (FileStream fs = new FileStream(fileName, FileMode.Create)) {
				using (BinaryWriter writer = new BinaryWriter(fs, CharEnchoding)) {
					SaveTo(writer);
				}
			}
		}

		/// <summary>
		/// Writes the database into a binary writer.
		/// </summary>
		/// <param name="writer">Target stream.</param>
		public void SaveTo(BinaryWriter writer) {
			WriteHeader(writer);
			foreach (Row row in Rows)
				row.SaveTo(writer);
		}

		/// <summary>
		/// Loads the database from a file.
		/// </summary>
		/// <param name="fileName">Name of the source file.</param>
		public void LoadFrom(string fileName) {
			using (FileStream fs = new FileStream(fileName, FileMode.Open)) {
				using (BinaryReader reader = new BinaryReader(fs, CharEnchoding)) {
					LoadFrom(reader);
				}
			}
		}

		/// <summary>
		/// Reads the database from a binary stream (file).
		/// </summary>
		/// <param name="reader">Source stream.</param>
		public void LoadFrom(BinaryReader reader) {
			ReadHeader(reader);
			Rows = new List<Row>();
			// The row count comes from the header. A stream holding fewer rows throws at end of
			// stream.
			for (int i = 0; i < rowCountRead; i++)
				LoadRow(reader);
		}

		void LoadRow(BinaryReader reader) {
			Row row = new Row(this);
			row.LoadFrom(reader);
			// Index is the row's position in Rows at load time.
			row.Index = Rows.Count;
			Rows.Add(row);
		}

		void ReadHeader(BinaryReader reader) {
			// header
			byte signature = reader.ReadByte();
			// Only signature 0x03 is accepted; any other value throws.
			if (signature != 0x03) throw new NotSupportedException("Unknown file format " + signature);
			// year, month and day of the last update
			reader.ReadByte();
			reader.ReadByte();
			reader.ReadByte();
			rowCountRead = reader.ReadUInt32();

			ushort dataOffset = reader.ReadUInt16();
			rowLength = reader.ReadInt16();

			reader.ReadBytes(20);

			// column count depends on header size. Header is followed by header terminator (1 byte)
			int count = (dataOffset - DatabaseHeaderLength) / ColumnHeaderLength;

			// Offsets start at 1 because each row begins with a delete-flag byte. They are built
			// from column lengths, not from the stored per-column offset.
			int currentOffset = 1; // first col is delete flag
			Columns = new List<Column>(count);
			for (int i = 0; i < count; i++) {
				Column col = new Column();

				char[] buf = reader.ReadChars(11);
				col.Name = new string(buf);
				// The name is cut at the first null character.
				int nullTermIndex = col.Name.IndexOf('\0');
				if (nullTermIndex != -1)
					col.Name = col.Name.Substring(0, nullTermIndex);

				char typeId = (char)reader.ReadByte();
				col.Type = Column.TypeFromId(typeId);

				int virtualOffset = reader.ReadInt32();

				// Character columns read their length as 16 bits, spanning both the length byte
				// and the decimals byte. Other types read one byte for each.
				if (col.Type == ColumnType.Character) {
					col.Length = reader.ReadUInt16();
				} else {
					col.Length = reader.ReadByte();
					col.Decimals = reader.ReadByte();
				}

				// 14 bytes reserved:
				reader.ReadBytes(14);


				col.DataOffset = currentOffset;
				currentOffset += col.Length;

				Columns.Add(col);
			}

			reader.ReadByte(); // read header terminator 0x0d

			// These are padding bytes beyond the descriptors. The terminator is already counted in
			// the 33. Example: 97 - 33 - 2*32 = 0 bytes.
			int readHeaderSize = dataOffset - DatabaseHeaderLength - ColumnHeaderLength * Columns.Count;
			if (readHeaderSize > 0)   // can be < 0
                _ = reader.ReadBytes(readHeaderSize); // some padding bytes

		}

		void WriteHeader(BinaryWriter writer) {
			// write signature of the file
			writer.Write((byte)0x03);

			// write the last modification date
			DateTime now = DateTime.Now;
			// The year is stored as an offset from 1900, for example 2024 becomes 124.
			writer.Write((byte)(now.Year - 1900));
			writer.Write((byte)now.Month);
			writer.Write((byte)now.Day);

			// number of the records
			writer.Write((uint)Rows.Count);

			// length of the header structure
			ushort headerLength = (ushort)(DatabaseHeaderLength + ColumnCount * ColumnHeaderLength);
			// The header length is 33 + 32 per column and must match what ReadHeader uses to count
			// columns. The ushort cast fits up to 2046 columns.
			writer.Write(headerLength);

			// record length
			writer.Write(rowLength);

			// reserved, filled with 0s
			writer.Write(new byte[20]);

			// now write the info for each field
			foreach (Column col in Columns) {
				// field name, should be exactly 11 bytes written
				char[] name = col.Name.PadRight(11, '\0').ToCharArray();
				// Names must be at most 11 characters, because PadRight pads but never truncates.
				writer.Write(name);

				// field type
				writer.Write((byte)Column.IdFromType(col.Type));

				// displacement of the column from record start
				writer.Write(col.DataOffset);

				// field length
				if (col.Type == ColumnType.Character) {
					// This mirrors the read side. Character lengths take 16 bits; other types take
					// a length byte followed by a decimals byte.
					ushort loadedColumnSize = (ushort)(col.Length);
					writer.Write(loadedColumnSize);
				} else {
					byte loadedColumnLength = (byte)col.Length;
					writer.Write(loadedColumnLength);
					writer.Write(col.Decimals);   // number of the decimal digits
				}

				// reserved space for 14 bytes
				writer.Write(new byte[14]);

			}

			// write the header terminator
			writer.Write((byte)0x0d);
		}
		#endregion
	}
}
