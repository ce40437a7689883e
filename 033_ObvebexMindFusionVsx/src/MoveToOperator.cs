/*
 * Geometry operator that moves the pen: cloning copies its stored data into a new instance bound
 * to the given evaluator, and visiting reports its X and Y to the visitor.
 */
using System.IO;

namespace Obvebex.MindFusion.Vsx
{
	class MoveToOperator : GeometryOperator
	{
		internal MoveToOperator(IFormulaEvaluator evaluator) : base(evaluator) { }

		internal override GeometryStorage Clone(IFormulaEvaluator evaluator)
		{
			var clone = new MoveToOperator(evaluator);
			clone.CopyFrom(this);
			return clone;
		}

		internal override string GetGeometryType()
		{
			return "MoveTo";
		}

		internal override void SaveType(BinaryWriter writer)
		{
			writer.Write((byte)0x05);
		}

		internal override void Accept(GeometryVisitor geometryVisitor)
		{
			geometryVisitor.MoveTo(X, Y);
		}
	}
}
