using System;

namespace Obvebex.MindFusion.Layout
{
    /// <summary>
    /// Represents a point in 3D space.
    /// </summary>
    [Serializable]
    public struct Point3D
    {
        float x;
        float y;
        float z;

        public Point3D(float x,float y,float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        /// <summary>
        /// Gets or sets the X coordinate of the current <see cref="Point3D"/> instance.
        /// </summary>
        public float X
        {
            get { return x; }
            set { x = value; }
        }

        /// <summary>
        /// Gets or sets the Y coordinate of the current <see cref="Point3D"/> instance.
        /// </summary>
        public float Y
        {
            get { return y; }
            set { y = value; }
        }

        /// <summary>
        /// Gets or sets the Z coordinate of the current <see cref="Point3D"/> instance.
        /// </summary>
        public float Z
        {
            get { return z; }
            set { z = value; }
        }
    }
}
