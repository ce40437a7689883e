using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Obvebex.MindFusion.Diagramming {
	/// <summary>
	/// Implements spatial indexing and supports hit testing queries for a set of bounded items.
	/// </summary>
	/// <typeparam name="Item">The type of the item to index.</typeparam>
	internal class SpatialIndex<Item> {
		/// <summary>
		/// The index bounds
		/// </summary>
		RectangleF bounds;

		/// <summary>
		/// The capacity of the division nodes.
		/// </summary>
		int leafCapacity;

		/// <summary>
		/// A mapping between an item and its associated rect.
		/// </summary>
		internal Dictionary<Item, RectangleF> ItemRects { get; set; }

		/// <summary>
		/// The spatial index structure
		/// </summary>
		Division division;

		/// <summary>
		/// Initializes a new instance of the <see cref="SpatialIndex{Item}" /> class.
		/// </summary>
		/// <param name="itemRects">A mapping between an item and its associated rect.</param>
		/// <param name="bounds">The index bounds.</param>
		/// <param name="leafCapacity">The desired capacity of each leaf node in the quadtree.</param>
		public SpatialIndex(Dictionary<Item, RectangleF> itemRects, RectangleF bounds, int leafCapacity) {
			// The dictionary is kept as passed, not copied, so RemoveItem and SetItemRect change
			// the caller's map too.
			ItemRects = itemRects;
			this.bounds = bounds;
			this.leafCapacity = leafCapacity;

			// Items whose rects are not wholly inside the index bounds are also kept apart here,
			// because a query that reaches outside the bounds must still find them.
			outOfBounds = new Dictionary<Item, RectangleF>();
			foreach (var kvp in itemRects) {
				var rect = kvp.Value;
				var item = kvp.Key;
				if (!bounds.Contains(rect))
					outOfBounds[item] = rect;
			}

			// Depth is the floor of log base 4 of items per leaf, and never below 1. For example,
			// 1000 items with leafCapacity 10 gives 100 per leaf, log4(100) ≈ 3.32, so depth 3.
			// With 30 items and capacity 10, log4(3) ≈ 0.79 rounds to 0 and is raised to 1.
			// leafCapacity must be nonzero, since it divides the count.
			int depth = 1;
			var division = itemRects.Count / leafCapacity;
			if (division > 0) {
				double log = Math.Log(division, 4);
				depth = (int)log;
				if (depth == 0)
					depth = 1;
			}

			// MaxDepth is always at least 1, so the root never stores items itself; only leaves
			// do.
			MaxDepth = depth;
			Rebuild();
		}

		/// <summary>
		/// Determines whether the spatial index should be reindexed.
		/// </summary>
		/// <param name="itemCount">The item count.</param>
		/// <param name="newBounds">The new bounds.</param>
		public bool ShouldReindex(int itemCount, RectangleF newBounds) {
			  // we will reindex the splaital index if it's items have grown outside
			  // the bounds of the index (and the bounds of the index are not the same)
			  // or if the maximum tree depth for the current division capacity is surpassed.
			if (outOfBounds.Count > leafCapacity && bounds != newBounds) {
				return true;
			}

			// This uses the same depth formula as the constructor, so the index is rebuilt only
			// when the item count would call for a deeper tree than the one built.
			int depth = 1;
			var division = itemCount / leafCapacity;
			if (division > 0) {
				double log = Math.Log(division, 4);
				depth = (int)log;
				if (depth == 0)
					depth = 1;
			}

			return depth > MaxDepth;
		}

		/// <summary>
		/// Removes the specified item.
		/// </summary>
		/// <param name="item">The item.</param>
		public void RemoveItem(Item item) {
			// The item leaves the mapping only if it was indexed; an unknown item changes nothing.
			if (RemoveInternal(item)) {
				ItemRects.Remove(item);
			}
		}

		/// <summary>
		/// Removes the item without physically removing it from the mapping.
		/// </summary>
		/// <param name="item">The item.</param>
		/// <returns>Whether the item was removed or not.</returns>
		bool RemoveInternal(Item item) {
			// Leaves are found through the rect stored in the mapping, so this must run before
			// that rect is replaced.
			var itemRect = default(RectangleF);
			if (ItemRects.TryGetValue(item, out itemRect)) {
				// An item overlapping several quarters sits in every leaf its rect touches, so it
				// is removed from each one.
				foreach (var leaf in EnumLeafNodes(itemRect)) {
					if (leaf.itemRects != null) {
						leaf.itemRects.Remove(item);
					}
				}

				outOfBounds.Remove(item);
				return true;
			}
			else {
				return false;
			}
		}

		/// <summary>
		/// Updates the rect and index of the specified item.
		/// </summary>
		/// <param name="item">The item.</param>
		/// <param name="rect">The new item rect.</param>
		public void SetItemRect(Item item, RectangleF rect) {
			// Removal runs first, while ItemRects still holds the old rect, so the stale leaf
			// entries are found and dropped before the new rect is stored.
			RemoveInternal(item);
			ItemRects[item] = rect;

			// Walking the leaves creates any missing quarters down to MaxDepth, so a rect over an
			// empty area still gets a leaf.
			foreach (var leaf in EnumLeafNodes(rect)) {
				if (leaf.itemRects == null) {
					leaf.itemRects = new Dictionary<Item, RectangleF>();
				}

				leaf.itemRects.Add(item, rect);
			}

			// An out-of-bounds entry left by RemoveInternal is cleared there, so a rect moved back
			// inside the bounds is not kept here.
			if (!bounds.Contains(rect))
				outOfBounds[item] = rect;
		}

		/// <summary>
		/// Filters all indexed items that intersect the given point.
		/// </summary>
		/// <param name="point">The point to filter by</param>
		public IEnumerable<Item> HitTest(PointF point) {
			// Out-of-bounds items are searched only when the query itself reaches outside the
			// bounds.
			bool checkOutOfBounds = !bounds.Contains(point);
			return Filter(itemRect => itemRect.Contains(point), checkOutOfBounds);
		}

		/// <summary>
		/// Filters all indexed items that intersect the given rect.
		/// </summary>
		/// <param name="rect">The rectangle to filter by</param>
		public IEnumerable<Item> HitTest(RectangleF rect) {
			bool checkOutOfBounds = !bounds.Contains(rect);
			return Filter(itemRect => itemRect.IntersectsWith(rect), checkOutOfBounds);
		}

		/// <summary>
		/// Filters all indexed items that intersect the given point list.
		/// </summary>
		/// <param name="points">The list of points to filter by</param>
		public IEnumerable<Item> HitTest(IList<PointF> points) {
			// for polylines, we can check if one of it's points is in bounds
			return Filter((itemRect) => {
				// A polyline may leave the bounds between its points, so out-of-bounds items are
				// always checked.
				return Utilities.PolylineIntersectsRect(itemRect, points);
			}, true);
		}

		/// <summary>
        /// Filters all indexed items that pass the given predicate.
        /// </summary>
        /// <param name="predicate">The predicate by which to filter.</param>
        /// <param name="checkOutOfBounds">Whether to check for rects that are out of bounds.</param>
		IEnumerable<Item> Filter(Func<RectangleF, bool> predicate, bool checkOutOfBounds) {
			// The visited set is shared and cleared at each query, while the results are produced
			// lazily. Finish enumerating one result before starting another query.
			visited.Clear(); // reuse cached dictionary to avoid memory reallocation
			
			// This is the most performance-affecting point in the spatial
			// indexing - we must enumerate the filtered items as soon as possible
			// because every time a division is enumerated, it calls the yield return
			// operators from all of his divisions. This means that some of them will
			// be yielded mutliple times.
			var items = division.Filter(predicate);
			// The visited set also keeps an item that is both in a leaf and out of bounds from
			// being returned twice.
			if (checkOutOfBounds) {
				// The index must maintain a list of rects that are out of bounds
				// because they would be ignored by the quad tree when filtering items.
				items = items.Concat(FilterOutOfBounds(predicate));
			}

			return items;
		}

		IEnumerable<Item> FilterOutOfBounds(Func<RectangleF, bool> predicate) {
			foreach (var kvp in outOfBounds) {
				var itemRect = kvp.Value;
				var item = kvp.Key;

				if (!visited.ContainsKey(item)
						&& predicate.Invoke(itemRect)) {
					visited[item] = true;
					yield return item;
				}
			}
		}

		/// <summary>
        /// The cached visited dictionary to avoid memory reallocations.
        /// </summary>
		static Dictionary<Item, bool> visited = new Dictionary<Item, bool>();

		/// <summary>
		/// The maximum depth of the index.
		/// </summary>
		int MaxDepth { get; set; }

		/// <summary>
		/// Rebuilds the spatial index.
		/// </summary>
		void Rebuild() {
			division = new Division();
			division.bounds = bounds;
			// The build starts at depth 0 and splits until it reaches MaxDepth.
			division.Rebuild(0, MaxDepth, ItemRects);
		}

		/// <summary>
		/// Traverses the indexing structure and enumerates the leaf nodes returned by the given filter.
		/// </summary>
		/// <param name="testRect">The rectangle to filter by</param>
		IEnumerable<Division> EnumLeafNodes(RectangleF testRect) {
			// This descends from the root at depth 0, so leaves are always found at MaxDepth.
			foreach (var leaf in division.EnumLeafNodes(0, MaxDepth, testRect))
				yield return leaf;
		}

		/// <summary>
        /// Holds a reference to indexing items that are out of the real index bounds
        /// and should not be treated by the index structure.
        /// </summary>
		Dictionary<Item, RectangleF> outOfBounds;

		/// <summary>
		/// The division part of the index. Used to memoize a node or to divide it into more nodes.
		/// </summary>
		private class Division {
			/// <summary>
			/// The item rects that are indexed within this division.
			/// </summary>
			internal Dictionary<Item, RectangleF> itemRects;

			/// <summary>
			/// The nested division rects under this one
			/// </summary>
			internal List<Division> divisions;

			/// <summary>
			/// The bounds of the current division
			/// </summary>
			internal RectangleF bounds;

			/// <summary>
			/// Rebuilds this division.
			/// </summary>
			/// <param name="currentDepth">The current depth.</param>
			/// <param name="maxDepth">The max depth.</param>
			/// <param name="itemRects">The item rects to store in this divisions.</param>
			internal void Rebuild(int currentDepth, int maxDepth, Dictionary<Item, RectangleF> itemRects) {
				// if we have reached maximum depth, memoize all
				// item rects
				if (currentDepth == maxDepth) {
					// At the deepest level the subset dictionary is stored as it is and becomes
					// this leaf's item map.
					this.itemRects = itemRects;
				}
				else if (itemRects.Count > 0) {
					// if there are items in the division, divide the division
					// into four more sub-divisions
					divisions = new List<Division>();
					// Empty divisions are not split here; EnsureDivisions creates their quarters
					// later when an item is added.
					foreach (var quarter in EnumQuarters(bounds)) {
						var division = new Division();
						division.bounds = quarter;

						// construct the divions
						division.Rebuild(currentDepth + 1, maxDepth, Subset(itemRects, quarter));
						divisions.Add(division);
					}
				}
			}

			/// <summary>
			/// Filters all stored items by the given predicate.
			/// </summary>
			/// <param name="predicate">The predicate to filter by</param>
			internal IEnumerable<Item> Filter(Func<RectangleF, bool> predicate) {
				// If the division's bounds fail the predicate, the whole subtree is skipped; only
				// items inside these bounds can match.
				if (predicate.Invoke(bounds)) {
					if (divisions != null) {
						foreach (var division in divisions) {
							foreach (var item in division.Filter(predicate))
								yield return item;
						}
					}

					if (itemRects != null) {
						foreach (var kvp in itemRects) {
							var itemRect = kvp.Value;
							var item = kvp.Key;
						
							// The same item can sit in several leaves, so visited makes each item
							// come out once per query.
							if (!visited.ContainsKey(item)
									&& predicate.Invoke(itemRect)) {
								visited[item] = true;
								yield return item;
							}
						}
					}
				}
			}

			/// <summary>
			/// Enumerates all leaf nodes in the division
			/// </summary>
			/// <param name="currentDepth">Current recursion depth</param>
			/// <param name="maxDepth">Maximum recursion depth</param>
			/// <param name="testRect">The predicate by which to test leaf nodes.</param>
			internal IEnumerable<Division> EnumLeafNodes(int currentDepth, int maxDepth, RectangleF testRect) {
				if (bounds.IntersectsWith(testRect)) {
					if (currentDepth == maxDepth) {
						// if we have reached the leaf node, return it
						yield return this;
					}
					else {
						// if not, iterate deeper within
						EnsureDivisions();
						foreach (var div in divisions) {
							foreach (var leaf in div.EnumLeafNodes(currentDepth + 1, maxDepth, testRect))
								yield return leaf;
						}
					}
				}
			}

			/// <summary>
			/// Ensures the quad tree divisions for this node
			/// </summary>
			void EnsureDivisions() {
				if (divisions == null) {
					divisions = new List<Division>();
					foreach (var quarter in EnumQuarters(bounds)) {
						var division = new Division();
						division.bounds = quarter;
						divisions.Add(division);
					}
				}
			}
		}

		/// <summary>
		/// Enumerates the quarters of the rectangle, splitting it in four
		/// equal rectangles.
		/// </summary>
		/// <param name="rect">The rect to split.</param>
		static IEnumerable<RectangleF> EnumQuarters(RectangleF rect) {
			float l = rect.Left;
			float t = rect.Top;
			float r = rect.Right;
			float b = rect.Bottom;

			// For example, the rect (0,0)-(100,50) gives centre (50,25) and quarters in the order
			// top-left, top-right, bottom-left, bottom-right.
			float cx = (l + r) / 2f;
			float cy = (t + b) / 2f;

			yield return RectangleF.FromLTRB(l, t, cx, cy);
			yield return RectangleF.FromLTRB(cx, t, r, cy);
			yield return RectangleF.FromLTRB(l, cy, cx, b);
			yield return RectangleF.FromLTRB(cx, cy, r, b);
		}

		/// <summary>
		/// Splits the set by the entries that are contained by the given rectangle bounds.
		/// </summary>
		/// <param name="set">The collection to split.</param>
		/// <param name="bounds">The bounds by which to split the collection.</param>
		static Dictionary<Item, RectangleF> Subset(Dictionary<Item, RectangleF> set, RectangleF bounds) {
			var subset = new Dictionary<Item, RectangleF>();
			foreach (var kvp in set) {
				var rect = kvp.Value;
				var item = kvp.Key;

				// Items crossing a quarter line pass the test for each quarter they overlap and
				// are stored in all of them.
				if (bounds.IntersectsWith(rect))
					subset[item] = rect;
			}

			return subset;
		}
	}
}
