/*
 * A string-keyed dictionary that also carries a formula evaluator and a second, integer-keyed
 * IdMap holding values of the same type.
 */
using System.Collections.Generic;

namespace Obvebex.MindFusion.Vsx
{
    internal class ShapePropertyMap<T> : Dictionary<string, T>, IShapePropertyMap
    {
        public ShapePropertyMap(IFormulaEvaluator evaluator)
        {
            Evaluator = evaluator;
            IdMap = new Dictionary<int, T>();
        }

        public ICollection<T> AllValues()
        {
            // The dictionary serves as a set: each value becomes a key once, so a value stored in
            // both maps is returned a single time.
            Dictionary<T, object> result = new Dictionary<T, object>();

            foreach (T value in Values)
                result[value] = null;
            
            foreach (T value in IdMap.Values)
                result[value] = null;

            return result.Keys;
        }

        public IFormulaEvaluator Evaluator { get; private set; }

        System.Collections.IDictionary IShapePropertyMap.IdMap
        {
            get { return IdMap; }
        }

        public Dictionary<int, T> IdMap { get; private set; }
    }
}
