using System;
using System.Collections;
using System.Drawing;
using Obvebex.MindFusion.Layout;

namespace Obvebex.MindFusion.Layout
{
    /// <summary>
    /// Compares nodes, info arrays and rectangles by the centers of their bounds,
    /// primarily by the vertical coordinate
    /// </summary>
    internal class YBoundsCenterComparer : IComparer
    {
        /// <summary>
        /// Declares the sorting algorithms
        /// </summary>
        public enum SortOrder
        {
            Ascending = 0,
            Descending = 1
        }
        
        private SortOrder _sortOrder;
        
        /// <summary>
        /// Initializes an instance of the comparer for default sorting order
        /// </summary>
		public YBoundsCenterComparer()
        {
            _sortOrder = SortOrder.Ascending;
        }
        
        /// <summary>
        /// Initializes an instance of the comparer for specified sorting order
        /// </summary>
        /// <param name="sortOrder"></param>
		public YBoundsCenterComparer(SortOrder sortOrder)
        {
            _sortOrder = sortOrder;
        }
        
        /// <summary>
        /// Executes the comparison and the return the result
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
		public int Compare(object x, object y)
        {
            // The same reference, or two nulls, compare equal; a null sorts before any non-null
            // value.
            if (x == y) return 0;
            if (x == null) return -1;
            if (y == null) return 1;
            // An object of an unsupported type reports -1 whichever side it is on, so such pairs
            // give no consistent order.
            if (!(y is RectangleF || y is InfoArray || y is Rectangle || y is INode)) return -1;
            if (!(x is RectangleF || x is InfoArray || x is Rectangle || x is INode)) return -1;
                
            // r1 comes from y and r2 from x, so the comparisons below read with the arguments
            // swapped.
            RectangleF r1;
            if (y is INode) 
                r1 = ( y as INode).Bounds;
            else if (y is InfoArray) 
                r1 = ( y as InfoArray).Bounds;
            else if (y is RectangleF) 
                r1 = ( RectangleF)y;
            else if (y is Rectangle)
                r1 = ( RectangleF)(Rectangle)y;
            else
                r1 = RectangleF.Empty;

            RectangleF r2;
            if (x is INode) 
                r2 = ( x as INode).Bounds;
            else if (x is InfoArray) 
                r2 = ( x as InfoArray).Bounds;
            else if (x is RectangleF) 
                r2 = ( RectangleF)x;
            else if (x is Rectangle)
                r2 = ( RectangleF)(Rectangle)x;
            else
                r2 = RectangleF.Empty;

            // Centers are rounded to two decimals so that values such as 10.004 and 10.001 count
            // as equal and fall through to the other axis.
            float f1X = (float)Math.Round(RectangleOperations.Center(r1).X,2);
            float f2X = (float)Math.Round(RectangleOperations.Center(r2).X,2);
                
            float f1Y = (float)Math.Round(RectangleOperations.Center(r1).Y,2);
            float f2Y = (float)Math.Round(RectangleOperations.Center(r2).Y,2);

            // With Descending, r1 (from y) is compared to r2 (from x) on Y, which sorts centers by
            // decreasing Y; the X tie-break is also taken from y first.
            if (_sortOrder == SortOrder.Descending)
            {
                if (f1Y == f2Y)
                    return Comparer.Default.Compare(f1X, f2X);

                return Comparer.Default.Compare(f1Y, f2Y);
            }

            // With Ascending the Y arguments are reversed again, so smaller Y sorts first and the
            // X tie-break is also taken from x first.
            if (f1Y == f2Y)
                return Comparer.Default.Compare(f2X, f1X);

            return Comparer.Default.Compare(f2Y, f1Y);
        }
    }

    /// <summary>
    /// Compares nodes, info arrays and rectangles by the centers of their bounds,
    /// primarily by the horizontal coordinate
    /// </summary>
    internal class XBoundsCenterComparer : IComparer
    {
        /// <summary>
        /// Declares the sorting algorithms
        /// </summary>
        public enum SortOrder
        {
            Ascending = 0,
            Descending = 1
        }
        
        private SortOrder _sortOrder;
        
        /// <summary>
        /// Initializes an instance of the comparer for default sorting order
        /// </summary>
		public XBoundsCenterComparer()
        {
            _sortOrder = SortOrder.Ascending;
        }
        
        /// <summary>
        /// Initializes an instance of the comparer for specified sorting order
        /// </summary>
        /// <param name="sortOrder"></param>
		public XBoundsCenterComparer(SortOrder sortOrder)
        {
            _sortOrder = sortOrder;
        }
        
        /// <summary>
        /// Executes the comparison and the return the result
        /// </summary>
        /// <param name="y"></param>
        /// <param name="x"></param>
        /// <returns></returns>
		public int Compare(object y, object x)
        {
            if (y == x) return 0;
            if (y == null) return -1;
            if (x == null) return 1;
            if (!(y is RectangleF || y is InfoArray || y is Rectangle || y is INode)) return -1;
            if (!(x is RectangleF || x is InfoArray || x is Rectangle || x is INode)) return -1;  
            RectangleF r1;

            if (y is INode) 
                r1 = ( y as INode).Bounds;
            else if (y is InfoArray) 
                r1 = ( y as InfoArray).Bounds;
            else if (y is RectangleF) 
                r1 = ( RectangleF)y;
            else if (y is Rectangle)
                r1 = ( RectangleF)(Rectangle)y;
            else
                r1 = RectangleF.Empty;

            RectangleF r2;
            if (x is INode) 
                r2 = ( x as INode).Bounds;
            else if (x is InfoArray) 
                r2 = ( x as InfoArray).Bounds;
            else if (x is RectangleF) 
                r2 = ( RectangleF)x;
            else if (x is Rectangle)
                r2 = ( RectangleF)(Rectangle)x;
            else
                r2 = RectangleF.Empty;

            float f1X = (float)Math.Round(RectangleOperations.Center(r1).X,2);
            float f2X = (float)Math.Round(RectangleOperations.Center(r2).X,2);
                
            float f1Y = (float)Math.Round(RectangleOperations.Center(r1).Y,2);
            float f2Y = (float)Math.Round(RectangleOperations.Center(r2).Y,2);

            // Ascending orders by increasing center X and breaks ties by increasing center Y.
            if (_sortOrder == SortOrder.Ascending)
            {
                if (f1X == f2X)
                    return Comparer.Default.Compare(f1Y, f2Y);

                return Comparer.Default.Compare(f1X, f2X);
            }

            // Descending orders by decreasing center X, but ties still go by increasing center Y.
            if (f1X == f2X)
                return Comparer.Default.Compare(f1Y, f2Y);

            return Comparer.Default.Compare(f2X, f1X);
        }
    }
}
