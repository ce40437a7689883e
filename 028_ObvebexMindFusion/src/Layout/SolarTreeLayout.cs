/*
 * Lays out a tree radially: each node's children are spread around it in a circle, and links can
 * then be bent into curves around the branches in their way. The public Arrange builds a Tree from
 * the root node and runs a post-order recursive Arrange. That pass first finishes every child
 * subtree, then picks an angle for each child and pushes the whole child branch outward until it
 * clears the branches already placed. Helpers walk subtrees with MethodCallVisitor callbacks that
 * share data through object keys. The Interval class records blocked distance ranges along a ray.
 * Finally, Apply copies the computed bounds back to the real nodes.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using Obvebex.MindFusion.Geometry;

namespace Obvebex.MindFusion.Layout
{
	[Access(AccessType.Public)]
	internal class SolarTreeLayout : ITreeLayout
	{
		#region ITreeLayout Members

		/// <summary>
		/// Set by every public Arrange call and read by the private helpers. GetBranchBounds and
		/// OffsetBranch walk _tree, so they work only after Arrange has built it.
		/// </summary>
		private TreeLayoutInfo _info;
		private Tree _tree;

		public bool Arrange(INode rootNode, TreeLayoutInfo info)
		{
			return Arrange(rootNode, info, null);
		}

		public bool Arrange(INode rootNode, TreeLayoutInfo info, LayoutProgress progress)
		{
			//init base
			_info = info;
			// If Build returns false, nothing is moved and the layout reports failure.
			_tree = new Tree(info.Balance, info.BalanceFunction);
			if (!_tree.Build(rootNode, false, false, false))
				return false;
			TreeNode root = _tree.Root;
			// Node bounds are changed only on TreeNode copies until the layout succeeds; Apply
			// then writes them to the INode objects. Link points are edited directly during the
			// pass.
			if (Arrange(root))
			{
				// apply arrangement
				_tree.WalkTree(_tree.Root, new MethodCallVisitor(Apply));
				
				return true;
			}
			return false;
		}

		private bool Arrange(TreeNode root)
		{
			//arrange subbranches
			//we should get bounds of all children, so we can spred the branches evenly around
			foreach (TreeNode child in root.Children)
			{
				// Leaves are not recursed into. Because the recursion is post-order, a child
				// branch already has its final internal shape when this level measures and moves
				// it as a unit.
				if (child.Children.Count > 0)
					Arrange(child);
			}

			// MakeSquare widens the shorter side about the centre, so the root centre stays where
			// it was.
			RectangleF bounds = MakeSquare(root.Bounds);
			PointF rootCenter = Center(bounds);

			// Keyed by angle in degrees, so the branches below are placed in ascending angle
			// order. Keys must be unique, which is why clashing angles are nudged below.
			SortedList<float,TreeNode> kids = new SortedList<float,TreeNode>();

			if (_info.HonorInitialNodeDisposition)
			{
				for (int i = 0; i < root.Children.Count; i++)
				{
					TreeNode child = root.Children[i];
					PointF branchCenter = GetBranchCenter(child);
					// Each child is expected to have at least one incoming link; only the first is
					// used.
					ILink link = child.Node.InLinks[0];
					PointF linkPoint = ReferenceEquals(link.Origin, root.Node) ? link.Points.First : link.Points.Last;
					System.Drawing.PointF intVir = new System.Drawing.PointF(linkPoint.X - rootCenter.X, linkPoint.Y - rootCenter.Y);
					float ang = 0;
					float rad = 0;
					// The angle of the link's attachment point as seen from the root centre. If
					// that point coincides with the centre (radius 0), the direction of the branch
					// centre is used instead.
					Geometry.Geometry2D.Convert.CartesianToPolar(rootCenter, new System.Drawing.PointF(rootCenter.X + intVir.X, rootCenter.Y + intVir.Y), ref ang, ref rad);
					if (rad == 0)
						Geometry.Geometry2D.Convert.CartesianToPolar(rootCenter, branchCenter, ref ang, ref rad);

					if (ang < 0)
						ang = ang + 360; //now between 0 and 360
					while (ang > 360)
						ang = ang - 360; //now between 0 and 360
					while (kids.ContainsKey(ang))
					{
						// A clash is moved 0.71 degrees further on, repeatedly, until the key is
						// free. For example, two children both at 90 get 90 and 90.71.
						ang = ang + .71f; //take next angle, already in use
						if (ang > 360)
							ang = ang - 360; //not more than 360 degree 
					}
					kids[ang] = child;
				}
			}
			else
			{
				if (root.Children.Count > 0)
				{
					float ang = 0;
					// Even spread starting at 0 degrees: with 4 children the angles are 0, 90, 180
					// and 270.
					float step = 360f / root.Children.Count;
					for (int i = 0; i < root.Children.Count; i++)
					{
						kids.Add(ang, root.Children[i]);
						ang = ang + step;
					}
				}
			}
			
			PointF offsetPoint = rootCenter; 

			//arrange each branch - place it on the calculated angle and save it bounds
			//then use this info to arrange next branch so it should not intersect the other
			if (kids.Count > 0)
			{
				// Squares around the centres of the branches already placed at this level. Later
				// branches are kept out of them.
				List<RectangleF> kidsBounds = new List<RectangleF>();
				for (int i = 0; i < kids.Keys.Count; i++)
				{
					float ang = kids.Keys[i];
					TreeNode child = kids[ang];

					float branchRad = GetBranchRadius(child);

					// The first candidate distance from the root centre. For example, a root
					// radius of 50, LevelDistance 40 and branchRad 30 give 120.
					float branchDist = Radius(root) + _info.LevelDistance + branchRad;

					child.Text = i.ToString();

					System.Drawing.PointF vPoint = System.Drawing.PointF.Empty;
					// A point one unit away at angle ang, so offsetPoint→vPoint gives the
					// direction of the ray.
					Geometry.Geometry2D.Convert.PolarToCartesian(offsetPoint, ang, 1, ref vPoint);
					Interval intr = new Interval();
					foreach (RectangleF b in kidsBounds)
					{
						RectangleF bb = b;
						// The stored square has half-side equal to the earlier branch's radius.
						// After inflating, its inscribed circle has radius prevRad + branchRad +
						// NodeDistance, so a centre outside it keeps the two branch circles at
						// least NodeDistance apart.
						bb.Inflate(branchRad + _info.NodeDistance, branchRad + _info.NodeDistance);
						// Adds the signed distance range along the ray where the inflated circle
						// lies; ranges behind the root come out negative.
						IntersectEllipse(bb, offsetPoint, vPoint, intr);
					}
					
					// If the candidate distance falls inside a blocked range, it jumps to that
					// range's end. Because Interval merges overlapping ranges, the result is never
					// inside another blocked range.
					branchDist = intr.NextFree(branchDist);
					System.Drawing.PointF newBranchPoint = System.Drawing.PointF.Empty;
					Geometry.Geometry2D.Convert.PolarToCartesian(offsetPoint, ang, branchDist, ref newBranchPoint);

					PointF curBranchCenter = GetBranchCenter(child);
					PointF kidLinkPt = child.Node.InLinks[0].Points.Last;
					float dx = 0;
					float dy = 0;
					dx = newBranchPoint.X - curBranchCenter.X;
					dy = newBranchPoint.Y - curBranchCenter.Y;
					// The whole branch moves rigidly: node bounds and link points alike. The
					// layout done in the recursive call is therefore kept.
					OffsetBranch(child, dx, dy);

					// A square of side 2·branchRad around the new centre stands for this branch
					// when later siblings are placed.
					kidsBounds.Add(new RectangleF(newBranchPoint.X - branchRad, 
						newBranchPoint.Y - branchRad, branchRad * 2, branchRad * 2));
				}

				//after we have fixed the kids bounds, bend the links
				if (_info.BendLinks)
				{
					foreach (TreeNode child in root.Children)
					{
						ILink link = child.Node.InLinks[0];
						TreeNode referenceNode = root;
						TreeNode textNode = child;
						// When the child's first in-link points into root, the roles swap, so that
						// inter1 and inter2 follow the link's own direction.
						if (root.Node == link.Destination)
						{
							referenceNode = child;
							textNode = root;
						}
						PointF inter1 = referenceNode.Center;
						PointF inter2 = textNode.Center;
						//find angle on which linking will be placed
						float angle = 0;
						float rad = 0;
						Geometry.Geometry2D.Convert.CartesianToPolar(inter1, inter2, ref angle, ref rad);
						angle = Normalize(angle);
						// Both ends are pulled inward along the centre line by each node's
						// half-diagonal, so the curve starts and ends on the nodes' enclosing
						// circles rather than at their centres.
						inter1 = AwayFrom(inter2, inter1, -Radius(referenceNode)); //make sure link will not go in node
						inter2 = AwayFrom(inter1, inter2, -Radius(textNode));

						float limit = _info.NodeDistance / 2; //linking curve can cross ellipse with at most limit value

						//treat each node branch as ellipse on the way of the link - calculate intersection and if intersection exist
						//(than curve cross it) then create link so it pass above it
						Interval one = new Interval();
						Interval two = new Interval();
						Dictionary<PointF,PointF> potential = new Dictionary<PointF, PointF>();
						Dictionary<PointF,PointF> near = new Dictionary<PointF, PointF>();
						// Every descendant of root is treated as an obstacle, not only the direct
						// children.
						List<TreeNode> nodes = AllChildren(root);
						foreach (TreeNode n in nodes)
						{
							if (ReferenceEquals(n, referenceNode) || ReferenceEquals(n, textNode))
								continue;

							// The circle that encloses the branch. A hit records the signed
							// distance pair along inter1→inter2, and the same pair is used as the
							// dictionary key.
							RectangleF rect = GetContainingCircleBounds(GetBranchBounds(n));
							PointF v = IntersectEllipse(rect, inter1, inter2, one);
							if (!v.IsEmpty)
							{
								potential[v] = Center(rect);
							}
							else
							{
								// A branch the line misses is retried with a circle grown by
								// limit. Hits there are "near" cases, which bend the link only
								// along the grown circle.
								rect.Inflate(limit, limit);
								v = IntersectEllipse(rect, inter1, inter2, one);
								if (!v.IsEmpty)
									near[v] = Center(rect);
							}
						}

						//now start composing the curve for each collision
						link.Points.Clear();
						link.Points.Add(inter1);
						// Every straight stretch gets control points one unit in from its ends.
						// Points come in fours that share endpoints, with each arc adding a start,
						// two controls and an end.
						link.Points.Add(AwayFrom(inter2, inter1, -1));
						double rad1 = 0;
						double rad2 = Math.Sqrt(Math.Pow(inter1.X - inter2.X, 2) + Math.Pow(inter1.Y - inter2.Y, 2));
						// Only merged ranges lying wholly between the two endpoints are returned;
						// an obstacle that covers an end is not bent around. A range is bent only
						// if its (from, to) pair exactly matches one circle's entry. Ranges merged
						// from circles with a different extent find no entry and stay straight.
						float[] angles = one.GetRanges((float)rad1, (float)rad2);
						for (int i = 0; i < angles.Length; i = i + 2) //pairs
						{
							float from = angles[i];
							float to = angles[i + 1];
							PointF center = PointF.Empty;
							if (potential.TryGetValue(new PointF(from, to), out center))
							{
								// case we cross a foot
								PointF s = PointF.Empty;
								PointF e = PointF.Empty;
								Geometry.Geometry2D.Convert.PolarToCartesian(inter1, angle, from, ref s);
								Geometry.Geometry2D.Convert.PolarToCartesian(inter1, angle, to, ref e);
								PointF mid = PointF.Empty;
								Geometry.Geometry2D.Convert.PolarToCartesian(inter1, angle, (from + to) / 2, ref mid);
								float r = Distance(s, center);
								float newAngle = 0;
								float d = 0;
								// The output order here is angle first, then distance. d therefore
								// receives the direction of mid from the centre, and newAngle
								// receives the distance from the centre to mid.
								Geometry.Geometry2D.Convert.CartesianToPolar(center, mid, ref d, ref newAngle);
								// The arc is pushed out past the circle in proportion to how far
								// the line passes from the centre. For example, r=10, distance 6
								// and limit 5 give r2=3, so the arc apex sits at radius 13.
								float r2 = newAngle / r * limit;
								newAngle = r + r2;
								PointF arcMid = PointF.Empty;
								Geometry.Geometry2D.Convert.PolarToCartesian(center, d, newAngle, ref arcMid);

								// The difference between the half-chords of the enlarged and the
								// original circle along the line. Continuing the example:
								// sqrt(169−36) − 8 ≈ 3.53. This widens from and to so that the
								// curve leaves and rejoins the line where it meets the radius-13
								// circle.
								float alpha = (float)(Math.Sqrt(Math.Pow(r + r2, 2) - Math.Pow(Distance(mid, center), 2)) - (Math.Abs(from - to) / 2));
								from = from - alpha;
								to = to + alpha;

								Geometry.Geometry2D.Convert.PolarToCartesian(inter1, angle, from, ref s);
								Geometry.Geometry2D.Convert.PolarToCartesian(inter1, angle, to, ref e);

								// AwayFrom(inter2, s, 1) steps one unit back toward inter1. This
								// ends the straight stretch that arrives at s.
								link.Points.Add(AwayFrom(inter2, s, 1));
								link.Points.Add(s);
								PointF[] bezPoints = BezierFromArc(center, s, arcMid);
								link.Points.Add(bezPoints[1]);
								link.Points.Add(bezPoints[2]);
								link.Points.Add(arcMid);
								bezPoints = BezierFromArc(center, arcMid, e);
								link.Points.Add(bezPoints[1]);
								link.Points.Add(bezPoints[2]);
								link.Points.Add(e);
								link.Points.Add(AwayFrom(inter1, e, 1));
							}
							else if (near.TryGetValue(new PointF(from, to), out center))
							{
								// case near cross
								PointF s = PointF.Empty;
								PointF e = PointF.Empty;
								Geometry.Geometry2D.Convert.PolarToCartesian(inter1, angle, from, ref s);
								Geometry.Geometry2D.Convert.PolarToCartesian(inter1, angle, to, ref e);
								PointF mid = PointF.Empty;
								Geometry.Geometry2D.Convert.PolarToCartesian(inter1, angle, (from + to) / 2, ref mid);
								float r = Distance(s, center);
								float newAngle = 0;
								float d = 0;
								Geometry.Geometry2D.Convert.CartesianToPolar(center, mid, ref d, ref newAngle);
								PointF arcMid = PointF.Empty;
								// Here r is already the radius of the grown circle, because s lies
								// on it. The apex therefore stays on that circle, with no extra
								// push outward.
								Geometry.Geometry2D.Convert.PolarToCartesian(center, d, r, ref arcMid);

								link.Points.Add(AwayFrom(inter2, s, 1));
								link.Points.Add(s);
								PointF[] bezPoints = BezierFromArc(center, s, arcMid);
								link.Points.Add(bezPoints[1]);
								link.Points.Add(bezPoints[2]);
								link.Points.Add(arcMid);
								bezPoints = BezierFromArc(center, arcMid, e);
								link.Points.Add(bezPoints[1]);
								link.Points.Add(bezPoints[2]);
								link.Points.Add(e);
								link.Points.Add(AwayFrom(inter1, e, 1));
							}
						}
						link.Points.Add(AwayFrom(inter1, inter2, -1));
						link.Points.Add(inter2);
						// Marks the link so that its replaced point list is taken up.
						link.IsModified = true;
					}
				}
			}

			return true;
		}

		private List<TreeNode> AllChildren(TreeNode node)
		{
			List<TreeNode> retlist = new List<TreeNode>();
			CollectChildren(node, retlist);
			return retlist;
		}

		/// <summary>
		/// Depth-first pre-order. The starting node itself is not added.
		/// </summary>
		private void CollectChildren(TreeNode node, List<TreeNode> children)
		{
			foreach (TreeNode child in node.Children)
			{
				children.Add(child);
				CollectChildren(child, children);
			}
		}

		private RectangleF GetBranchBounds(TreeNode node)
		{
			// CalcBounds folds every visited node's bounds into one rectangle stored under
			// _CalcBoundsData. It starts as null, so the first node's bounds seed it.
			MethodCallVisitor visitor = new MethodCallVisitor(CalcBounds);
			_tree.WalkTree(node, visitor);
			RectangleF bounds = (RectangleF)visitor.GetData(_CalcBoundsData);
			return bounds;
		}

		private RectangleF GetContainingCircleBounds(RectangleF rect)
		{
			// The result is the square around the circle that passes through the rectangle's
			// corners. For example, 60×80 at (0,0) has r=50 and gives (-20,-10,100,100).
			float r = Radius(rect);
			return new RectangleF(rect.X + rect.Width / 2 - r, rect.Y + rect.Height / 2 - r,
				r * 2, r * 2);
		}

		private void OffsetBranch(TreeNode node, float dx, float dy)
		{
			// Nodes and links visited in the walk are both moved by the same dx and dy, passed
			// through the visitor under the two offset keys.
			MethodCallVisitor visitor = new MethodCallVisitor(OffsetNode, OffsetLink);
			visitor.SetData(_XOffsetData, dx);
			visitor.SetData(_YOffsetData, dy);
			_tree.WalkTree(node, visitor);
		}

		/// <summary>
		/// Object identity is the key for visitor data, so the key never clashes with other data on
		/// the same visitor.
		/// </summary>
		private readonly object _CalcBoundsData = new object();

		private void CalcBounds(TreeNode node, MethodCallVisitor visitor)
		{
			object data = visitor.GetData(_CalcBoundsData);
			RectangleF bounds;
			if (data == null)
				bounds = node.Bounds;
			else
				bounds = RectangleF.Union((RectangleF)data, node.Bounds);
			visitor.SetData(_CalcBoundsData, bounds);
		}

		private readonly object _XOffsetData = new object();
		private readonly object _YOffsetData = new object();
		
		private void OffsetNode(TreeNode node, MethodCallVisitor visitor)
		{
			float x = (float)visitor.GetData(_XOffsetData);
			float y = (float)visitor.GetData(_YOffsetData);
			RectangleF bounds = node.Bounds;
			bounds.Offset(x, y);
			node.Bounds = bounds;
		}

		private void OffsetLink(ILink link, MethodCallVisitor visitor)
		{
			float x = (float)visitor.GetData(_XOffsetData);
			float y = (float)visitor.GetData(_YOffsetData);
			for (int i = 0; i < link.Points.Count; i++)
			{
				PointF point = link.Points[i];
				point.X += x;
				point.Y += y;
				link.Points[i] = point;
			}
		}

		private PointF GetBranchCenter(TreeNode node)
		{
			RectangleF bounds = GetBranchBounds(node);
			return Center(bounds);
		}

		private RectangleF MakeSquare(RectangleF rect)
		{
			if (rect.Width < rect.Height)
				return new RectangleF(rect.X + rect.Width / 2 - rect.Height / 2, rect.Y, rect.Height, rect.Height);
			else
				return new RectangleF(rect.X, rect.Y + rect.Height / 2 - rect.Width / 2, rect.Width, rect.Width);
		}

		/// <summary>
		/// Finds where the infinite line through start and end meets the ellipse inscribed in the
		/// rectangle. The two hits are turned into signed distances from start: a hit whose
		/// direction differs from start→end by more than 0.001 degrees is taken as lying behind
		/// start and made negative. The (min, max) pair is added to the interval and returned. A
		/// miss yields NaN and returns PointF.Empty without adding anything.
		/// </summary>
		private PointF IntersectEllipse(RectangleF ellipse, PointF start, PointF end, Interval e)
		{
			float angle = 0;
			float rad = 0;
			
			Geometry.Geometry2D.Convert.CartesianToPolar(start, end, ref angle, ref rad);
			angle = Normalize(angle);

			PointF p1 = PointF.Empty;
			PointF p2 = PointF.Empty;
			GetEllipseIntr(ellipse, start, end, ref p1, ref p2);
			if (float.IsNaN(p1.X) || float.IsNaN(p1.Y) || float.IsNaN(p2.X) || float.IsNaN(p2.Y))
				return PointF.Empty;

			float rad1 = 0;
			float rad2 = 0;
			float ang1 = 0;
			float ang2 = 0;
			Geometry.Geometry2D.Convert.CartesianToPolar(start, p1, ref ang1, ref rad1);
			Geometry.Geometry2D.Convert.CartesianToPolar(start, p2, ref ang2, ref rad2);
			ang1 = Normalize(ang1);
			ang2 = Normalize(ang2);
			if (Math.Abs(ang1 - angle) > 0.001)
				rad1 = -rad1;
			if (Math.Abs(ang2 - angle) > 0.001)
				rad2 = -rad2;

			float min = Math.Min(rad1, rad2);
			float max = Math.Max(rad1, rad2);
			e.Add(min, max);
			return new PointF(min, max);
		}

		private static float Distance(PointF a, PointF b)
		{
			return (float)Math.Sqrt(Math.Pow(a.X - b.X, 2) + Math.Pow(a.Y - b.Y, 2));
		}

		/// <summary>
		/// Moves point along the line from center by distance; a negative distance moves it toward
		/// center. For example, center (0,0), point (10,0) and −3 give (7,0).
		/// </summary>
		private static PointF AwayFrom(PointF center, PointF point, float distance)
		{
			float ang = 0;
			float rad = 0;
			Geometry.Geometry2D.Convert.CartesianToPolar(center, point, ref ang, ref rad);
			rad = rad + distance;
			PointF res = PointF.Empty;
			Geometry.Geometry2D.Convert.PolarToCartesian(center, ang, rad, ref res);
			return res;
		}

		/// <summary>
		/// Builds the four points of a cubic Bezier approximating the arc from start to end around
		/// center. Each control point leaves its endpoint at right angles to the radius, on the
		/// side facing the other endpoint.
		/// </summary>
		private static PointF[] BezierFromArc(PointF center, PointF start, PointF end)
		{
			float r = Distance(start, center);
			float kappa = 0;
			float alpha = 0;
			float gamma = 0;
			float delta = 0;
			float rho = 0;
			Geometry.Geometry2D.Convert.CartesianToPolar(start, center, ref kappa, ref rho);
			Geometry.Geometry2D.Convert.CartesianToPolar(start, end, ref gamma, ref rho);
			Geometry.Geometry2D.Convert.CartesianToPolar(end, start, ref delta, ref rho);
			Geometry.Geometry2D.Convert.CartesianToPolar(end, center, ref alpha, ref rho);
			kappa = Normalize(kappa);
			gamma = Normalize(gamma);
			delta = Normalize(delta);
			alpha = Normalize(alpha);
			float par = 0; //parallel angle for start point
			float opar = 0; //parallel angle for end point
			if (Ccw(kappa, gamma))
			{
				par = kappa + 90;
				opar = alpha - 90;
			}
			else
			{
				par = kappa - 90;
				opar = alpha + 90;
			}

			float arcAngle = 0;
			if (Ccw(kappa, alpha))
				arcAngle = Normalize(alpha - kappa);
			else
				arcAngle = Normalize(kappa - alpha);
			// The control distance is the arc length divided by 2.9. For example, a 90 degree arc
			// with r=10 has length 15.71, which gives about 5.42.
			float dist = (float)(arcAngle / 180f * Math.PI * r / 2.9);
			PointF pt1 = PointF.Empty;
			PointF pt2 = PointF.Empty;
			Geometry.Geometry2D.Convert.PolarToCartesian(start, par, dist, ref pt1);
			Geometry.Geometry2D.Convert.PolarToCartesian(end, opar, dist, ref pt2);
			return new PointF[] { start, pt1, pt2, end };
		}

		/// <summary>
		/// True when going from a to b by increasing angle takes less than 180 degrees. Ccw(350,
		/// 10) is true (340 is not below 180), and Ccw(10, 350) is false.
		/// </summary>
		private static bool Ccw(float a, float b)
		{
			if (a < b)
			{
				if (b - a < 180)
				   return true;
				else
					return false;
			}
			else
			{
				if (a - b < 180)
					return false;
				else
					return true;
			}
		}

		/// <summary>
		/// Adds or removes whole turns. For example, −30 becomes 330 and 370 becomes 10; exactly
		/// 360 is left as is.
		/// </summary>
		private static float Normalize(float angle)
		{

			if (angle < 0)
				angle = angle + 360 * ((int)angle/360 + 1);
			if (angle > 360)
				angle = angle - 360 * ((int)angle / 360);
			return angle;
		}

		private static PointF Center(RectangleF rect)
		{
			return new PointF(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
		}

		private static void GetEllipseIntr(RectangleF rcBox, PointF pt1, PointF pt2, ref PointF r1, ref PointF r2)
		{
			/*************************************************************************************

			The line:
			y = a * x + b (if x1 != x2)
			
			this line intersect the circle :
			( x - xc ) ^ 2 + ( y - yc ) ^ 2 = R ^ 2 (circle with center xc, yc (or ellipse) )
			x = ( -o +- sqrt ( o ^ 2 - 4 * n * p ) ) / 2 * n
			
			so we compute the formula, with these values:
			
			n = R ^ 2 + a ^ 2 * R ^ 2
			o = 2 * a * ( b - yc ) * R ^ 2 - 2 * xc * Ry ^ 2
			p = Ry ^ 2 * xc ^ 2 + R ^ 2 * (b - yc) ^ 2 - R ^ 2 * Ry ^ 2
			
			we find this formula : d = sqrt( o ^ 2 - 4 * n * p ) 
			if d > 0, there are two solution, else none
			
			then, each solution corresponds to a value of x: x = ( -o +- d) / 2 * n
			y can be done with the line equation: y = a * x + b
			***************************************************************************************/

			RectangleF segment = RectangleF.FromLTRB(Math.Min(pt1.X, pt2.X), Math.Min(pt1.Y, pt2.Y), Math.Max(pt1.X, pt2.X), Math.Max(pt1.Y, pt2.Y));

			float x1 = pt1.X;
			float y1 = pt1.Y;
			float x2 = pt2.X;
			float y2 = pt2.Y;

			// A non-vertical line is solved as y = a·x + b substituted into the ellipse equation.
			// A negative discriminant makes Math.Sqrt return NaN, which IntersectEllipse treats as
			// no intersection.
			if (Math.Abs(x1 - x2) > 0.0001)
			{
				//=========================================	
				// line: parameters
				//
				//	equation: y = a * x + b
				//		x1 * y2 - x2 * y1
				//	b = ----------------------
				//		x1 - x2

				//	y1 - y2
				//	a = -------
				//	x1 - x2
				//=========================================

				// center of the ellipse
				float xc = (rcBox.Left + rcBox.Right) / 2;
				float yc = (rcBox.Top + rcBox.Bottom) / 2;

				// half width and half height 
				float rx = (rcBox.Right - rcBox.Left) / 2;		//horizontal
				float ry = (rcBox.Bottom - rcBox.Top) / 2;	//vertical

				// long computation to get a, b, the line parameters
				float a = (y1 - y2) / (x1 - x2);
				float b = (x1 * y2 - x2 * y1) / (x1 - x2);

				// now compute n, o, p (cf. formulae above)
				double n = (ry * ry) + (a * a) * (rx * rx);
				double o = 2 * a * (b - yc) * rx * rx - 2 * xc * ry * ry;
				double p = ry * ry * (xc * xc) + rx * rx * ((b - yc) * (b - yc)) - (rx * rx) * (ry * ry);	// to simplify calcul, do: Ry^2 * Rx^2 

				// d
				float xs, xs2, ys, ys2;
				double sqrtData = Math.Sqrt(o * o - 4 * n * p);
				xs = (float)((-o + sqrtData) / (2 * n));
				xs2 = (float)((-o - sqrtData) / (2 * n));

				// line equation to get intersection point
				ys = a * xs + b;
				ys2 = a * xs2 + b;

				r1.X = xs;
				r1.Y = ys;
				r2.X = xs2;
				r2.Y = ys2;
			}
			else
			{
				// x1 - x2 = 0
				// line is vertical, no slope, line equation can't be applied...

				// center of the ellipse
				float xc = (rcBox.Left + rcBox.Right) / 2;
				float yc = (rcBox.Top + rcBox.Bottom) / 2;

				// half width and half height 
				float rx = (rcBox.Right - rcBox.Left) / 2;		//horizontal
				float ry = (rcBox.Bottom - rcBox.Top) / 2;	//vertical

				float xs = x1;	// == pt2.x;
				// For a vertical line, x is fixed and the two y values come from the ellipse
				// equation. If the line lies outside the ellipse's width, the square root gets a
				// negative argument and gives NaN.
				float ys = yc - (float)Math.Sqrt((1 - ((xs - xc) * (xs - xc)) / (rx * rx)) * ry * ry);
				float ys2 = yc + (float)Math.Sqrt((1 - ((xs - xc) * (xs - xc)) / (rx * rx)) * ry * ry);

				r1.X = xs;
				r1.Y = ys;
				r2.X = xs;
				r2.Y = ys2;
			}
		}

		private float GetBranchRadius(TreeNode node)
		{
			RectangleF bounds = GetBranchBounds(node);
			return Radius(bounds);
		}

		private float Radius(TreeNode node)
		{
			return Radius(node.Bounds);
		}

		private float Radius(RectangleF bounds)
		{
			// Half the diagonal, i.e. the radius of the circle through the rectangle's corners.
			// For example, 60×80 gives 50.
			return (float)Math.Sqrt(Math.Pow(bounds.Width / 2, 2) + Math.Pow(bounds.Height / 2, 2));
		}

		/// <summary>
		/// Copies the layout result onto the underlying node; it is called for each TreeNode in the
		/// final walk.
		/// </summary>
		private void Apply(TreeNode node, MethodCallVisitor visitor)
		{
			node.Node.Bounds = node.Bounds;
		}

		/// <summary>
		/// A sorted, flat list of disjoint [start, end] pairs, stored as start, end, start, end. It
		/// is used to record blocked distances along a ray.
		/// </summary>
		class Interval
		{
			public Interval()
			{
				inner = new List<float>();
			}

			List<float> inner;

			/// <summary>
			/// Every stored pair that overlaps or touches the new range is absorbed into it.
			/// Because the pairs are sorted and disjoint, those pairs are contiguous and are
			/// removed as one block. The merged pair is then inserted before the first value
			/// greater than its end. For example, [1,3, 5,7, 10,12] with Add(2,6) becomes [1,7,
			/// 10,12].
			/// </summary>
			public void Add(float start, float end)
			{
				float toadd1 = start;
				float toadd2 = end;
				int cstart = -1;
				int cend = -1;
				for (int i = 0; i < inner.Count; i = i + 2)
				{
					float istart = inner[i];
					float iend = inner[i + 1];
					if (istart <= toadd2 && iend >= toadd1)
					{
						if (cstart == -1)
							cstart = i;
						cend = i + 1;
						if (istart < toadd1)
							toadd1 = istart;
						if (iend > toadd2)
							toadd2 = iend;
					}
				}
				if (cstart != -1)
				{
					for (int i = cstart; i <= cend; i++)
					{
						inner.RemoveAt(cstart);
					}
				}
				int insPos = inner.Count;
				for (int i = 0; i < inner.Count; i++)
				{
					if (inner[i] > toadd2)
					{
						insPos = i;
						break;
					}
				}
				inner.Insert(insPos, toadd1);
				inner.Insert(insPos + 1, toadd2);
			}

			public float[] GetRanges(float from, float to)
			{
				List<float> retlist = new List<float>();
				for (int i = 0; i < inner.Count; i = i + 2)
				{
					// A pair is returned only if both its ends lie within [from, to].
					if (inner[i] >= from && inner[i] <= to && inner[i + 1] >= from && inner[i + 1] <= to)
					{
						retlist.Add(inner[i]);
						retlist.Add(inner[i + 1]);
					}
				}
				return retlist.ToArray();
			} 

			/// <summary>
			/// Returns from unless it lies inside a stored pair (start ≤ from &lt; end), in which
			/// case that pair's end is returned. With [3,8, 10,15], NextFree(5) is 8 and
			/// NextFree(9) is 9.
			/// </summary>
			public float NextFree(float from)
			{
				if (inner.Count == 0)
					return from;
				else
				if (inner[0] > from)
					return from;
				for (int i = 0; i < inner.Count; i = i + 2)
				{
					if (inner[i] > from)
						return from;
					if (inner[i + 1] > from)
						return inner[i + 1];
				}
				return from;
			}
		
		}

		#endregion
	}
}
