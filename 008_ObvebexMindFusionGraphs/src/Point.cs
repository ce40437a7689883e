using System;

namespace Obvebex.MindFusion.Graphs
{
	/// <summary>
	/// Identifies a point with integer coordinates.
	/// </summary>
    public struct Point
    {
		/// <summary>
		/// Horizontal component of the vector.
		/// </summary>
        public int X;

		/// <summary>
		/// Vertical component of the vector.
		/// </summary>
        public int Y;
        
		/// <summary>
		/// Initializes the vector with specified 
		/// components.
		/// </summary>
		/// <param name="x">Horizontal component.</param>
		/// <param name="y">Vertical component.</param>
		public Point(int x, int y)
        {
            X = x;
            Y = y;
        }

        public int ManhDistance(Point p)
        {
            int dist = 0;
            // Distance along grid lines: for example, (1,2) to (4,0) is 3 + 2 = 5.
            dist += Math.Abs(X - p.X);
            dist += Math.Abs(Y - p.Y);
            return dist;
        }

        public override bool Equals(object obj)
        {
            // The cast throws when obj is not a Point, and unboxing a null throws as well.
            Point p = (Point)obj;
            return X == p.X && Y == p.Y;
        }

        public override int GetHashCode()
        {
            // Points that satisfy X + 50Y = c share a hash; for example, (50,0) and (0,1) both
            // give 50.
            return X + Y * 50;
        }

        public override string ToString()
        {
            return X.ToString() + "," + Y.ToString();
        }
    }
}
