/*
 * A generic list that also carries the formula evaluator given to its constructor, exposed through
 * IShapePropertyList.
 */
using System.Collections.Generic;

namespace Obvebex.MindFusion.Vsx
{
    internal class ShapePropertyList<T> : List<T>, IShapePropertyList
    {
        public ShapePropertyList(IFormulaEvaluator evaluator)
        {
            Evaluator = evaluator;
        }

        public IFormulaEvaluator Evaluator { get; private set; }
    }
}
