namespace Obvebex.MindFusion.Graphs
{
	/// <summary>
	/// Identifies a point with float coordinates.
	/// </summary>
    public struct PointF
    {
		/// <summary>
		/// Horizontal component of the vector.
		/// </summary>
        public float X;

		/// <summary>
		/// Vertical component of the vector.
		/// </summary>
        public float Y;

		/// <summary>
		/// Initializes the vector with specified 
		/// components.
		/// </summary>
		/// <param name="x">Horizontal component.</param>
		/// <param name="y">Vertical component.</param>
        public PointF(float x, float y)
        {
            X = x;
            Y = y;
        }

        public override bool Equals(object obj)
        {
			// Coordinates are compared exactly, so values that differ by rounding do not compare
			// equal.
			PointF p = (PointF)obj;
            return X == p.X && Y == p.Y;
        }

        public override int GetHashCode()
        {
            // The sum is cut to an int, so nearby points that share that truncated value also
            // share a hash.
            return (int) (X + Y * 50);
        }

        public override string ToString()
        {
            return X.ToString() + "," + Y.ToString();
        }
    }
}
