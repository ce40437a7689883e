using System;
using System.Drawing;
using System.Collections;

namespace Obvebex.MindFusion.Layout
{
    /// <summary>
    /// Represents a collection of two objects, which can be individually accessed by index.
    /// </summary>
    public class Pair : IComparable
    {
        // Constructors
        public Pair()
        {
            // The default constructor leaves PairElements empty.
            _firstObject = null;
            _secondObject = null;
            _elements = new ArrayList();
        }

        public Pair(object obj1, object obj2)
        {
            _firstObject = obj1;
            _secondObject = obj2;
            _elements = new ArrayList();
            // PairElements is filled only here. The FirstObject and SecondObject setters do not
            // update it.
            _elements.Add(_firstObject);
            _elements.Add(_secondObject);
        }

        #region IComparable Members

        // IComparable interface implementation
        // Compares another object with the Pair object and returns specific integers
        public int CompareTo(object obj)
        {
            if (obj is Pair)
            {
                Pair p = (Pair)obj;
                if (_firstObject == p._firstObject &&
                    _secondObject == p._secondObject)
                    return 0;
                else
                    return 1;
            }
            else
                return 1;
        }

        #endregion

        // Determines whether the specified object is a pair holding equal objects.
        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            // Requires an exact type match, so a subclass instance never equals a plain Pair.
            if (this.GetType() != obj.GetType()) return false;
            Pair p = (Pair)obj;
            return (((_firstObject.Equals(p._firstObject)) && (_secondObject.Equals(p._secondObject))));
        }

        // Serves as a hash function for a particular type. 
        // GetHashCode is suitable for use in hashing algorithms and data structures like a hash table
        public override int GetHashCode()
        {
            // Sums both hashes, so a pair and its swapped copy hash alike even though Equals tells
            // them apart.
            return (_firstObject.GetHashCode() + _secondObject.GetHashCode());
        }

        // Fields
        private object _firstObject;
        private object _secondObject;
		private ArrayList _elements;

        /// <summary>
        /// Returns all the existing elements in the pair, i.e. both objects in an array
        /// </summary>
        public ArrayList PairElements
        {
            get { return _elements; }
        }

        /// <summary>
        /// Returns the first object of the pair
        /// </summary>
        public object FirstObject
        {
            get { return _firstObject; }
			set { _firstObject = value; }
        }

        /// <summary>
        /// Returns the second object of the pair
        /// </summary>
        public object SecondObject
        {
            get { return _secondObject; }
			set { _secondObject = value; }
        }
    }


    /// <summary>
    /// Provides Line Operations
    /// </summary>
    internal class LineOperations
    {
        /// <summary>
        /// Same rule as the point overload, applied to the two end centers.
        /// </summary>
        public static float AngleFactor(GraphLink link)
        {
            float x1, x2, y1, y2;
            // Coordinates that round to the same two decimals count as equal, e.g. 1.001 and
            // 1.004.
            x1 = (float)Math.Round(link.Origin.Center.X, 2);
            x2 = (float)Math.Round(link.Destination.Center.X, 2);
           
            y1 = (float)Math.Round(link.Origin.Center.Y, 2);
            y2 = (float)Math.Round(link.Destination.Center.Y, 2);

            // Horizontal and vertical lines both give 0, e.g. (0,0)-(5,0) and (0,0)-(0,5).
            // Otherwise the result is the slope, e.g. (0,0)-(2,4) gives 2.
            if (y1 == y2 || x1 == x2)
            {
                return 0;
            }
            else
                return (y1 - y2) / (x1 - x2);
        }

        public static float AngleFactor(PointF pStrt, PointF pEnd)
        {

            float x1, x2, y1, y2;
            x1 = (float)Math.Round(pStrt.X, 2);
            x2 = (float)Math.Round(pEnd.X, 2);
            
            y1 = (float)Math.Round(pStrt.Y, 2);
            y2 = (float)Math.Round(pEnd.Y, 2);

            if (y1 == y2 || x1 == x2)
            {
                return 0;
            }
            else
                return (y1 - y2) / (x1 - x2);
        }

        /// <summary>
        /// Needs at least two boxed PointF items. Only the first two are used.
        /// </summary>
        public static float AngleFactor(ArrayList pts)
        {
            PointF lineStrt = (PointF)pts[0];
            PointF lineEnd = (PointF)pts[1];

            return AngleFactor(lineStrt,lineEnd);
        }

    }
}
