/*
 * Small value holders for layout. They are an integer rectangle given by its four sides, a float
 * width and height pair, and an edge segment with lane bookkeeping.
 */
namespace Obvebex.MindFusion.Graphs
{
      public struct Rectangle
      {
            private int left;
            private int top;
            private int right;
            private int bottom;
            /// <summary>
            /// No order between the sides is checked, so left may exceed right.
            /// </summary>
            public Rectangle(int left, int top, int right, int bottom)
            {
                  this.left = left;
                  this.top = top;
                  this.right = right;
                  this.bottom = bottom;
            }

            public int Left
            {
                  get { return left; }
                  set { left = value; }

            }

            public int Top
            {
                  get { return top; }
                  set { top = value; }
            }
            public int Right
            {
                  get { return right; }
                  set { right = value; }
            }
            public int Bottom
            {
                  get { return bottom; }
                  set { bottom = value; }
            }
      }

      public struct Size
      {
            /// <summary>
            /// Both fields are public and writable, so a copy can be changed directly.
            /// </summary>
            public float Width, Height;

            public Size(float width, float height)
            {
                  Width = width; Height = height;
            }
      }

      /// <summary>
      /// An abstraction of a bend.
      /// </summary>
      internal class EdgeSegment
      {
            Edge edge;
            int dx, dy;
            int lane;
            int maxNeighbors;

            /// <summary>
            /// Lane starts at -1 and MaxNeighbors at 1 until a caller sets them.
            /// </summary>
            public EdgeSegment(Edge edge, int dx, int dy)
            {
                  this.edge = edge;
                  this.dx = dx;
                  this.dy = dy;
                  this.lane = -1;
                  this.maxNeighbors = 1;
            }

            public Edge Edge
            {
                  get { return edge; }
            }

            public int DX
            {
                  get { return dx; }
            }

            public int DY
            {
                  get { return dy; }
            }

            public bool Horizontal
            {
                  // Only DY decides, so a segment whose DX and DY are both zero still counts as
                  // horizontal.
                  get { return DY == 0; }
            }

            public int Lane
            {
                  get { return lane; }
                  set { lane = value; }
            }

            public int MaxNeighbors
            {
                  get { return maxNeighbors; }
                  set { maxNeighbors = value; }
            }
      }
}
