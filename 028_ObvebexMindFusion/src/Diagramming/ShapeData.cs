namespace Obvebex.MindFusion.Diagramming
{
	using System;
	using System.IO;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Xml;


	/// <summary>
	/// Represents the shape of a ShapeNode.
	/// </summary>
	public class ShapeData : ICloneable, IPersists
	{
        public ShapeData(int numElements)
        {
            // The array has numElements slots, all null until InitData or SetData fills them.
            data = new float[numElements][];
        }

        int IPersists.GetClassId()
        {
            return GetClassId();    
        }


        void IPersists.SaveTo(BinaryWriter writer, PersistContext ctx)
        {
            SaveTo(writer, ctx);
        }

        void IPersists.LoadFrom(BinaryReader reader, PersistContext ctx)
        {
            LoadFrom(reader, ctx);
        }

        void IPersists.SetReference(int refId, object obj, PersistContext ctx)
        {
            SetReference(refId, obj);
        }

        /// <summary>
        /// This fixed class id identifies ShapeData in binary persistence.
        /// </summary>
        internal virtual int GetClassId() { return 27; }


        internal virtual void SaveTo(BinaryWriter writer, PersistContext ctx)
        {
            int count = data.GetLength(0);
            // The element count is written first so LoadFrom can size the array before reading the
            // per-element float arrays.
            writer.Write(count);
            for (int e = 0; e < count; e++)
                ctx.SaveFloatArray(data[e]);
        }

        internal virtual void LoadFrom(BinaryReader reader, PersistContext ctx)
        {
            int count = reader.ReadInt32();
            data = new float[count][];
            for (int e = 0; e < count; e++)
                data[e] = ctx.LoadFloatArray();
        }

        internal virtual void SetReference(int refId, object obj)
        {
        }

        /// <summary>
        /// Creates a clone copy of this shape.
        /// </summary>
        /// <returns>The shape data clone.</returns>
        public Object Clone()
        {
            // Each float array is copied, so changes to the clone do not reach the original. A
            // slot that is still null makes this throw. The bounds are not copied and stay empty
            // in the clone.
            ShapeData cloned = new ShapeData(this.data.GetLength(0));
            for (int e = 0; e < data.GetLength(0); e++)
                cloned.data[e] = (float[]) this.data[e].Clone();

            return cloned;
        }

        internal void InitData(int num, float[] elementData)
        {
            data[num] = elementData;
        }

        internal void SetData(int num, float[] element)
        {
            data[num] = element;
        }

        internal float[] GetData(int num)
        {
            return data[num];
        }

        internal void SetBounds(RectangleF bounds)
        {
            this.bounds = bounds;
        }

        internal RectangleF GetBounds()
        {
            return bounds;
        }

        /// <summary>
        /// Gets the width of the shape.
        /// </summary>
        public float Width
        {
            get { return bounds.Width; }
        }


        /// <summary>
        /// Gets the height of the shape.
        /// </summary>
        public float Height
        {
            get { return bounds.Height; }
        }


        private float[][] data;
        private RectangleF bounds;
	}

    /// <summary>
    /// Holds the X and Y values of a shape adjustment parameter.
    /// </summary>
    /// <seealso cref="ShapeControlPoint"/>
    /// <seealso cref="ElementTemplate"/>
    public class ShapeFormulaParam
    {
        /// <summary>
        /// Constructs an empty instance of ShapeFormulaParam.
        /// </summary>
        public ShapeFormulaParam()
        {
        }

        /// <summary>
        /// Constructs an instance with the specified values.
        /// </summary>
        /// <param name="x">X value</param>
        /// <param name="y">Y value</param>
        public ShapeFormulaParam(float x, float y)
        {
            this.X  = x;
            this.Y = y;
        }

        /// <summary>
        /// Gets or sets the value of parameter X.
        /// </summary>
        public float X { get; set; }


        /// <summary>
        /// Gets or sets the value of parameter Y.
        /// </summary>
        public float Y { get; set; }


        /// <summary>
        /// Creates a clone of this instance.
        /// </summary>
        /// <returns>The cloned instance.</returns>
        public ShapeFormulaParam Clone()
        {
            ShapeFormulaParam copy = new ShapeFormulaParam();
            copy.X = X;
            copy.Y = Y;

            return copy;
        }

        /// <summary>
        /// Saves the state of this instance in an existing XML element.
        /// </summary>
        /// <param name="xmlElement">The XML element where the state is saved.</param>
        /// <param name="context">The persist context to use for the saving.</param>
        public void SaveToXml(XmlElement xmlElement, XmlPersistContext context)
        {
            context.WriteFloat    ( X,     "X"     , xmlElement);
            context.WriteFloat    ( Y,     "Y"     , xmlElement);

        }


        /// <summary>
        /// Loads the state of this instance from an existing XML element.
        /// </summary>
        /// <param name="xmlElement">The XML element containing the state.</param>
        /// <param name="context">The persist context to use for the loading.</param>
        public void LoadFromXml(XmlElement xmlElement, XmlPersistContext context)
        {
            this.X =    context.ReadFloat ( "X"     , xmlElement);
            this.Y =    context.ReadFloat ( "Y"     , xmlElement);
        }

        internal void SaveTo(BinaryWriter writer, PersistContext context)
        {
            writer.Write(X);
            writer.Write(Y);
        }

        internal void LoadFrom(BinaryReader reader, PersistContext context)
        {
            X = reader.ReadSingle();
            Y = reader.ReadSingle();
        }
    }
}
