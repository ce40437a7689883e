/*
 * Wraps one fixed-length record of a dBASE table as a byte buffer and decodes column values from
 * it on demand with code page 1252. A Row is created from the table's Database, which supplies the
 * record length and the column offsets. It is filled by LoadFrom and written back unchanged by
 * SaveTo. Through ICustomTypeDescriptor each column appears as a read-only string property, served
 * by RowPropertyDescriptor, so TypeDescriptor-based consumers can list the columns and read them
 * by name.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Text;

namespace Obvebex.MindFusion.Mapping
{
    /// <summary>
    /// Holds information about an element in an associated dBASE table.
    /// </summary>
    public class Row : ICustomTypeDescriptor
    {
        #region Fields

        /// <summary>
        /// Static, so the encoding is fetched once for the class; the RuntimePolicy getter
        /// registers the code-pages provider that code page 1252 needs.
        /// </summary>
        private static readonly Encoding CharEncoding = RuntimePolicy.CharEncoding;
        readonly Database database;
        /// <summary>
        /// Sized to the table's RowLength once; every LoadFrom overwrites it in place.
        /// </summary>
        readonly byte[] buffer;
        PropertyDescriptorCollection propDescriptors;
        /// <summary>
        /// Stays -1 until a caller assigns Index.
        /// </summary>
        private int index = -1;

        #endregion

        #region Construction

        internal Row(Database header)
        {
            database = header;
            buffer = new byte[header.RowLength];
        }

        #endregion

        internal bool LoadFrom(BinaryReader reader)
        {
            // Returns false when this single Read call delivers fewer than RowLength bytes, as at
            // the end of the table data. The buffer may then hold a mix of new and old bytes.
            return reader.Read(buffer, 0, buffer.Length) >= buffer.Length;
        }

        internal void SaveTo(BinaryWriter writer)
        {
            // Writes the raw bytes, so a row round-trips without being re-encoded.
            writer.Write(buffer, 0, buffer.Length);
        }

        /// <summary>
        /// Gets the column data as a string by index.
        /// </summary>
        public string this[int columnIndex]
        {
            get
            {
                var column = database[columnIndex];
                // Returns the field untrimmed, padding included, unlike the name and Column
                // indexers.
                return new string(CharEncoding.GetChars(buffer,
                    column.DataOffset, column.Length));
            }
        }

        /// <summary>
        /// Gets the column data as a string by name.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                var column = database[columnName];
                // An unknown column name comes back as null and is turned into an
                // ArgumentException.
                if (column == null)
                    throw new ArgumentException("Invalid column name.");

                // Trims both ends: a field "  ab  " reads as "ab" here, as "  ab  " by index, and
                // as "  ab" by Column.
                return new string(CharEncoding.GetChars(buffer,
                    column.DataOffset, column.Length)).Trim();
            }
        }

        /// <summary>
        /// Gets the column data as a string by the column object itself.
        /// </summary>
        public string this[Column column]
        {
            get
            {
                // Trims only trailing padding and does no lookup, so the Column must belong to
                // this row's table.
                return new string(CharEncoding.GetChars(buffer,
                    column.DataOffset, column.Length)).TrimEnd();
            }
        }

        /// <summary>
        /// Gets the index in the owning dBASE table of this element.
        /// </summary>
        public int Index
        {
            get
            {
                return index;
            }
            set
            {
                index = value;
            }
        }

        #region ICustomTypeDescriptor

        AttributeCollection ICustomTypeDescriptor.GetAttributes()
        {
            // Returns empty collections or null for everything except properties, so only the
            // column properties carry information.
            return new AttributeCollection(null);
        }

        string ICustomTypeDescriptor.GetClassName()
        {
            return null;
        }

        string ICustomTypeDescriptor.GetComponentName()
        {
            return null;
        }

        TypeConverter ICustomTypeDescriptor.GetConverter()
        {
            return null;
        }

        EventDescriptor ICustomTypeDescriptor.GetDefaultEvent()
        {
            return null;
        }

        PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty()
        {
            return null;
        }

        object ICustomTypeDescriptor.GetEditor(Type editorBaseType)
        {
            return null;
        }

        EventDescriptorCollection ICustomTypeDescriptor.GetEvents()
        {
            return new EventDescriptorCollection(null);
        }

        EventDescriptorCollection ICustomTypeDescriptor.GetEvents(Attribute[] attributes)
        {
            return new EventDescriptorCollection(null);
        }

        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties()
        {
            return ((ICustomTypeDescriptor)this).GetProperties(null);
        }

        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties(Attribute[] attributes)
        {
            // Built once per row and reused for every later call; the attribute filter is ignored.
            if (propDescriptors == null)
            {
                var result = new PropertyDescriptor[database.ColumnCount];
                for (var i = 0; i < database.ColumnCount; i++)
                {
                    var column = database.Columns[i];
                    // One descriptor per column, named after it; values are read back through the
                    // row's name indexer.
                    result[i] = new RowPropertyDescriptor(column.Name, null);
                }

                propDescriptors = new PropertyDescriptorCollection(result);
            }

            return propDescriptors;
        }

        object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }

        #endregion
    }

    internal class RowPropertyDescriptor : PropertyDescriptor
    {
        #region Construction

        public RowPropertyDescriptor(string name, Attribute[] attrs)
            : base(name, attrs)
        {
        }

        #endregion

        #region PropertyDescriptor

        public override bool CanResetValue(object component)
        {
            return false;
        }

        public override object GetValue(object component)
        {
            // Casts without a check, so the component must be a Row; the value comes from the
            // trimming name indexer.
            Row row = (Row)component;
            return row[Name];
        }

        public override void ResetValue(object component)
        {
        }

        /// <summary>
        /// Ignores writes, in line with IsReadOnly returning true.
        /// </summary>
        public override void SetValue(object component, object value)
        {
        }

        public override bool ShouldSerializeValue(object component)
        {
            return false;
        }

        public override Type ComponentType => typeof(Row);

        public override bool IsReadOnly => true;

        public override Type PropertyType => typeof(string);

        #endregion
    }
}
