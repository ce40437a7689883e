namespace Obvebex.MindFusion.Diagramming
{
	using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.IO;

    using Obvebex.MindFusion.Drawing;
    using Obvebex.MindFusion.Geometry;

	/// <summary>
	/// Represents an AdjustmentHandle, which is used to change
	/// the shape of a ShapeNode, while it is permanently selected.
	/// </summary>
    public class ShapeAdjustmentHandle : AdjustmentHandle
	{
		/// <summary>
		/// Constructs a new instance of ShapeAdjustmentHandle.
		/// </summary>
        public ShapeAdjustmentHandle(ShapeControlPoint controlPoint, ShapeFormulaParam formulaParam)
		{
            ControlPoint = controlPoint;
            FormulaParam = formulaParam;
		}

		/// <summary>
		/// Gets the control point, which is modified when 
		/// the user moves the handle.
		/// </summary>
		public ShapeControlPoint ControlPoint { get; set; }


        public ShapeFormulaParam FormulaParam{ get; set; }
    }

    internal class ShapeConnectionPoint : ConnectionPoint
    {
        public ShapeConnectionPoint(ShapeNode node, DiagramLink link, bool incoming)
            : base(node, link, incoming)
        {
        }

        public ShapeConnectionPoint()
            : base()
        { 
        }

        protected internal override int GetClassId()
		{
            // A fixed class id identifies this type in binary persistence. Changing it breaks
            // files that were already saved.
            return 6;
        }

        public override PointF GetInitialPoint()
        {
			// Use the same algorithm as when routing the link to avoid
            // losing the connection when changing the node's Z-order.
            var folded = ContainerNode.GetFoldedContainer(Node);
            // When the node sits inside a folded container, the link attaches to the container's
            // center instead.
            if (folded != null)
                return folded.GetCenter();

            PointF c = this.ShapeNode.GetCenter();

            // For concave shapes the bounding-box center can fall outside the outline. A point
            // inside the polygon is taken instead when it has at least 3 vertices. Otherwise the
            // center is used anyway.
            if (!this.ShapeNode.ContainsPoint(c))
            {
                Geometry.Geometry2D.PointList list = this.ShapeNode.GetPolygon();

                if (list != null && list.Count > 2)
                {
                    Geometry.Geometry2D.Polygon p = new Geometry.Geometry2D.Polygon(list);
                    return p.GetInternalPoint();
                }
            }
            return c;
        }

		/// <summary>
		/// Returns the node part of this connection point.
		/// </summary>
        public ShapeNode ShapeNode
        {
            get { return this.Node as ShapeNode; }
        }
    }

    /// <summary>
    /// Defines a control point, which can be dragged within a shape to
    /// customize it.
    /// </summary>
    public class ShapeControlPoint
    {
        private float defaultX;
        private UnitType xUnit;
        private float minX;
        private float maxX;
        private float defaultY;
        private UnitType yUnit;
        private float minY;
        private float maxY;

        internal ShapeControlPoint()
        {
        }

        /// <summary>
        /// Creates a new instance of the ShapeControlPoint class.
        /// </summary>
        public ShapeControlPoint(
            string paramName, 
            float defaultX, 
            float minX, 
            float maxX, 
            UnitType xUnit, 
            float defaultY, 
            float minY, 
            float maxY, 
            UnitType yUnit)
        {
            this.ParamName  = paramName;
            this.defaultX   = defaultX;
            this.xUnit      = xUnit;
            this.minX       = minX;
            this.maxX       = maxX;
            this.defaultY   = defaultY;
            this.yUnit      = yUnit;
            this.minY       = minY;
            this.maxY       = maxY;
        }

        /// <summary>
        /// Creates a copy of the control point.
        /// </summary>
        /// <returns>The cloned control point.</returns>
        public ShapeControlPoint Clone()
        {
            ShapeControlPoint copy = new ShapeControlPoint();
            copy.ParamName              = this.ParamName;
            copy.defaultX               = defaultX;
            copy.xUnit                  = xUnit;
            copy.minX                   = minX;
            copy.maxX                   = maxX;
            copy.defaultY               = defaultY;
            copy.yUnit                  = yUnit;
            copy.minY                   = minY;
            copy.maxY                   = maxY;
            copy.MaxXRelativeToWidth    = this.MaxXRelativeToWidth;
            copy.MaxYRelativeToHeight   = this.MaxYRelativeToHeight;
            return copy;
        }

        /// <summary>
        /// Only the default X and Y are used; nodeSize is not read. A new parameter therefore
        /// starts at the default in the control point's own units.
        /// </summary>
        internal ShapeFormulaParam CreateShapeParam(SizeF nodeSize)
        {
            ShapeFormulaParam param = new ShapeFormulaParam();
            param.X = defaultX;
            param.Y = defaultY;

            return param;
        }

        internal void UpdateParam(PointF pointerPos, SizeF nodeSize, ShapeFormulaParam param)
        {
            // The pointer position is relative to the node. In percentage units it is scaled to 0
            // to 100 of the node size. For example, X=30 on a node 120 wide gives 25.
            if (this.xUnit == UnitType.Percentage)
                param.X = 100 * (pointerPos.X / nodeSize.Width);
            else
                param.X = pointerPos.X;

            if (this.yUnit == UnitType.Percentage)
                param.Y = 100 * (pointerPos.Y / nodeSize.Height);
            else
                param.Y = pointerPos.Y;
                        
            // The minimum is applied first and the maximum last, so when the minimum is larger
            // than the maximum, the maximum wins. A node width or height of 0 gives infinity or
            // NaN before the clamp.
            param.X = Math.Min(GetMaxX(nodeSize), Math.Max(this.minX, param.X));                
            param.Y = Math.Min(GetMaxY(nodeSize), Math.Max(this.minY, param.Y));
        }

        /// <summary>
        /// Calculates the position where the handle should appear, 
        /// </summary>
        internal PointF ParamPosition(SizeF nodeSize, ShapeFormulaParam param)
        {
            PointF pos = new PointF();

            // This is the inverse of UpdateParam's unit conversion. A parameter of 25 percent on a
            // node 120 wide gives X=30.
            if (xUnit == UnitType.Percentage)
                pos.X = nodeSize.Width * param.X / 100;
            else
                pos.X = param.X;

            if (this.yUnit == UnitType.Percentage)
                pos.Y = nodeSize.Height * param.Y / 100;
            else
                pos.Y = param.Y;

            return pos;
        }

        private float GetMaxX(SizeF nodeSize)
        {
            if (!MaxXRelativeToWidth)
                return maxX;

            // A relative maximum acts as an offset from the full extent. A maxX of -10 in
            // percentage units gives 90. In absolute units on a node 120 wide, it gives 110.
            if (xUnit == UnitType.Percentage)
                return 100 + this.maxX;

            return nodeSize.Width + maxX;
        }

        private float GetMaxY(SizeF nodeSize)
        {
            if (!MaxYRelativeToHeight)
                return maxY;

            if (yUnit == UnitType.Percentage)
                return 100 + maxY;

            return nodeSize.Height + maxY;
        }

        internal void SaveTo(BinaryWriter writer, PersistContext context)
        {
            // LoadFrom reads these fields in exactly this order and with these types. The two
            // orders must change together.
            writer.Write(this.ParamName);
            writer.Write(this.MaxXRelativeToWidth);
            writer.Write(this.MaxYRelativeToHeight);
            writer.Write(this.defaultX);
            writer.Write((int)this.xUnit);
            writer.Write(this.minX);
            writer.Write(this.maxX);
            writer.Write(this.defaultY);
            writer.Write((int)this.yUnit);
            writer.Write(this.minY);
            writer.Write(this.maxY);
        }

        internal void LoadFrom(BinaryReader reader, PersistContext context)
        {
            // ReadString expects the length-prefixed form that BinaryWriter.Write(string)
            // produces. A null ParamName cannot be written by SaveTo.
            this.ParamName              = reader.ReadString();
            this.MaxXRelativeToWidth    = reader.ReadBoolean();
            this.MaxYRelativeToHeight   = reader.ReadBoolean();
            this.defaultX               = reader.ReadSingle();
            this.xUnit                  = (UnitType)reader.ReadInt32();
            this.minX                   = reader.ReadSingle();
            this.maxX                   = reader.ReadSingle();
            this.defaultY               = reader.ReadSingle();
            this.yUnit                  = (UnitType)reader.ReadInt32();
            this.minY                   = reader.ReadSingle();
            this.maxY                   = reader.ReadSingle();
        }

		/// <summary>
		/// Gets or sets the adjustment parameter name associated with this control point.
		/// </summary>
		public string ParamName { get; set; }

		/// <summary>
		/// Gets or sets whether the maximum value of X is relative to the node width.
		/// </summary>
		public bool MaxXRelativeToWidth { get; set; }

		/// <summary>
		/// Gets or sets whether the maximum value of Y is relative to the node height.
		/// </summary>
		public bool MaxYRelativeToHeight { get; set; }


        internal float DefaultX
        {
            get { return defaultX; }
        }

        internal float DefaultY
        {
            get { return defaultY; }
        }
    }
}
