namespace Obvebex.MindFusion.Graphs
{
    /// <summary>
    /// Identifies a point with double coordinates.
    /// </summary>
    public struct PointD
    {
        /// <summary>
        /// Horizontal component of the vector.
        /// </summary>
        public double X;

        /// <summary>
        /// Vertical component of the vector.
        /// </summary>
        public double Y;

        /// <summary>
        /// Initializes the vector with specified 
        /// components.
        /// </summary>
        /// <param name="x">Horizontal component.</param>
        /// <param name="y">Vertical component.</param>
        public PointD(double x, double y)
        {
            X = x;
            Y = y;
        }

        public override bool Equals(object obj)
        {
            // The cast throws when obj is not a PointD, and unboxing a null throws as well.
            PointD p = (PointD)obj;
            return X == p.X && Y == p.Y;
        }

        public override int GetHashCode()
        {
            // Equal points give equal hashes; distinct points with the same truncated X + 50Y
            // collide.
            return (int)(X + Y * 50);
        }

        public override string ToString()
        {
            return X.ToString() + "," + Y.ToString();
        }

    }
}
