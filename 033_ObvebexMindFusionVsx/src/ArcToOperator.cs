/*
 * Arc-to step in a shape's geometry: Clone builds a new operator on the given evaluator and fills
 * it through CopyFrom, and Accept hands the X, Y and A values to the visitor's ArcTo method.
 */
using System.IO;

namespace Obvebex.MindFusion.Vsx
{
    internal class ArcToOperator : GeometryOperator
    {
        internal ArcToOperator(IFormulaEvaluator evaluator)
            : base(evaluator)
        {

        }
        internal override GeometryStorage Clone(IFormulaEvaluator evaluator)
        {
            ArcToOperator st = new ArcToOperator(evaluator);
            st.CopyFrom(this);
            return st;
        }

        internal override string GetGeometryType()
        {
            return "ArcTo";
        }
        internal override void SaveType(BinaryWriter writer)
        {
            writer.Write((byte)1);
        }
        internal override void Accept(GeometryVisitor geometryVisitor)
        {
            geometryVisitor.ArcTo(X, Y, A);
        }
    }
}
