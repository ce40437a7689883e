/*
 * Ellipse element in a shape's geometry: Clone makes a copy bound to the given evaluator through
 * CopyFrom, and Accept hands six stored values, X, Y, A, B, C and D in that order, to the
 * visitor's Ellipse method.
 */
using System.IO;

namespace Obvebex.MindFusion.Vsx
{
    internal class EllipseOperator : GeometryOperator
    {
        internal EllipseOperator(IFormulaEvaluator evaluator)
            : base(evaluator)
        {

        }

        internal override GeometryStorage Clone(IFormulaEvaluator evaluator)
        {
            EllipseOperator st = new EllipseOperator(evaluator);
            st.CopyFrom(this);
            return st;
        }

        internal override string GetGeometryType()
        {
            return "Ellipse";
        }
        internal override void SaveType(BinaryWriter writer)
        {
            writer.Write((byte)2);
        }
        internal override void Accept(GeometryVisitor geometryVisitor)
        {
            geometryVisitor.Ellipse(X, Y, A, B, C, D);
        }
    }
}
