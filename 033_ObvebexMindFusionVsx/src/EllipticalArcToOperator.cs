/*
 * Elliptical arc-to step in a shape's geometry: Clone builds a new operator on the given evaluator
 * and fills it with CopyFrom, and Accept forwards six stored values to the visitor's
 * EllipticalArcTo method.
 */
using System.IO;

namespace Obvebex.MindFusion.Vsx
{
    internal class EllipticalArcToOperator : GeometryOperator
    {
        internal EllipticalArcToOperator(IFormulaEvaluator evaluator)
            : base(evaluator)
        {

        }

        internal override GeometryStorage Clone(IFormulaEvaluator evaluator)
        {
            EllipticalArcToOperator st = new EllipticalArcToOperator(evaluator);
            st.CopyFrom(this);
            return st;
        }

        internal override string GetGeometryType()
        {
            return "EllipticalArcTo";
        }
        internal override void SaveType(BinaryWriter writer)
        {
            writer.Write((byte)3);
        }
        internal override void Accept(GeometryVisitor geometryVisitor)
        {
            // The argument order is A, B, X, Y, C, D, unlike the X-first order the Ellipse
            // operator passes.
            geometryVisitor.EllipticalArcTo(A, B, X, Y, C, D);
        }
    }
}
