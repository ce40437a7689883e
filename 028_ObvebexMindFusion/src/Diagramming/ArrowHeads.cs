namespace Obvebex.MindFusion.Diagramming
{
    /// <summary>
    /// Provides access to predefined arrow heads.
    /// </summary>
    public static class ArrowHeads
    {
        /// <summary>Draws empty head.</summary>
        public static Shape None = null;

        /// <summary>Draws an arrowhead.</summary>
        public static Shape Arrow = Shape.FromId("Arrow");

        /// <summary>Draws a triangular arrowhead.</summary>
        public static Shape Triangle = Shape.FromId("Triangle");

        /// <summary>Draws a circular arrowhead.</summary>
        public static Shape Circle = Shape.FromId("Circle");

        /// <summary>Draws a tetrangular arrowhead.</summary>
        public static Shape Tetragon = Shape.FromId("Tetragon");

        /// <summary>Draws a rhombical arrowhead.</summary>
        public static Shape Rhombus = Shape.FromId("Rhombus");

        /// <summary>Draws a bow and arrow.</summary>
        public static Shape BowArrow = Shape.FromId("BowArrow");

        /// <summary>Draws a pointer arrow.</summary>
        public static Shape PointerArrow = Shape.FromId("PointerArrow");

        /// <summary>Draws a pentangular arrowhead.</summary>
        public static Shape Pentagon = Shape.FromId("PentagonArrow");

        /// <summary>Draws a double arrow.</summary>
        public static Shape DoubleArrow = Shape.FromId("DoubleArrow");

        /// <summary>Reverses the direction of the arrow.</summary>
        public static Shape Reversed = Shape.FromId("Reversed");

        /// <summary>Draws a reversed triangular arrowhead.</summary>
        public static Shape RevTriangle = Shape.FromId("RevTriangle");

        /// <summary>Draws a reversed circular arrowhead.</summary>
        public static Shape Quill = Shape.FromId("Quill");

        /// <summary>Draws a reversed arrowhead with a line.</summary>
        public static Shape RevWithLine = Shape.FromId("RevWithLine");

        /// <summary>Draws a reversed arrowhead with a circle.</summary>
        public static Shape RevWithCirc = Shape.FromId("RevWithCirc");

        /// <summary>Draws a backslash.</summary>
        public static Shape BackSlash = Shape.FromId("BackSlash");

        /// <summary>Draws a slash.</summary>
        public static Shape Slash = Shape.FromId("Slash");

        /// <summary>Draws the default flow arrowhead.</summary>
        public static Shape DefaultFlow = Shape.FromId("DefaultFlow");

        /// <summary>
        /// The position in this array is the old numeric head id read by HeadShapeFromOldId.
        /// Reordering entries would change what old ids load as, so new entries belong at the end.
        /// "PentagonArrow" is the id behind the Pentagon field.
        /// </summary>
        internal static string[] HeadShapes = {
			"None", "Arrow", "Triangle", "Circle", "Tetragon", "Rhombus",
			"BowArrow", "PointerArrow", "PentagonArrow", "DoubleArrow", "Reversed",
			"RevTriangle", "Quill", "RevWithLine", "RevWithCirc",
			"BackSlash", "Slash", "DefaultFlow"
		};

        /// <summary>
        /// Flags every listed shape as an arrowhead. "None" is skipped because the None field is
        /// null and not a shape.
        /// </summary>
        static ArrowHeads()
        {
            // mark all arrow heads from
            // the the built-in shape collection
            // as arrow heads.
            foreach (string sHead in HeadShapes)
                if (!("None".Equals(sHead)))
                    Shape.FromId(sHead).IsArrowhead = true;
        }

        /// <summary>
        /// Valid ids run from 0 to 17. Any other value throws IndexOutOfRangeException.
        /// </summary>
        internal static Shape HeadShapeFromOldId(int id)
        {
            return Shape.FromId(HeadShapes[id]);
        }
    }
}
