/*
 * Measures a set of layout items (nodes, InfoArray groups or plain rectangles) and splits the free
 * space around them into rectangles that orthogonal routing can use. The constructor that takes
 * items scans them once for size and position extremes. It then derives a preferred area and a
 * current working area, and runs two subdivision passes over the current area: one that keeps
 * full-width bands above and below each obstacle, and one that keeps full-height columns beside
 * it. Each pass splits free rectangles with Obstacle, records each new piece in the touching
 * node's runtime data under a side key, and adds the sorted result to LayoutTensor. LinkInfo reads
 * a link's end segments, and the three comparers order mixed items by area, size or rounded
 * position.
 */
using System;
using System.Collections;
using System.Drawing;

namespace Obvebex.MindFusion.Layout
{
	/// <summary>
	/// Holds the scan results for one item set; every statistic stays 0 and both areas stay Empty
	/// when the set is empty or its first item is of an unsupported kind.
	/// </summary>
	internal class AdditionalGraphProperty
	{
		/// <summary>
		/// Largest and smallest width*height among scanned items; both start at the first item's
		/// area.
		/// </summary>
		private float _maxSurfase;
		private float _minSurfase;
		private float _maxWidth;
		private float _minWidth;
		private float _maxHeight;
		private float _minHeight;
		private float _maxX;
		private float _minX;
		private float _maxY;
		private float _minY;
		/// <summary>
		/// Running sums of item heights and widths, divided by the item count later to get
		/// averages.
		/// </summary>
		private float _commonHeight;
		private float _commonWidth;
		/// <summary>
		/// Despite the name, the scan keeps the largest nearest-edge gap found between consecutive
		/// items.
		/// </summary>
		private double _minNodeDistance;
		private NodeCollection _objects;
		/// <summary>
		/// Pieces from both passes concatenated, the Width pass first, then the Height pass.
		/// </summary>
		private ArrayList _allEmptySpaces;
		/// <summary>
		/// Per-instance copy of the static key list, so replacing it through OrthogonalLayoutKeys
		/// affects only this instance.
		/// </summary>
		private ArrayList _orthKeys = new ArrayList();
		static string[] orthKeys = new string[] { "InitialAllSpaces", "Down", "InitialDown", "Right", "Left", "Top", "AllSpaces", "InitialTop", "InitialRight", "InitialLeft" };

		/// <summary>
		/// Both start Empty and are set only by a scan that reaches its end.
		/// </summary>
		RectangleF _preferedArea = RectangleF.Empty;
		RectangleF _currentArea = RectangleF.Empty;
		private ArrayList _emptySpaces = new ArrayList();
		/// <summary>
		/// Item rectangles in scan order, re-sorted together with _objects so that index i in both
		/// lists refers to the same item.
		/// </summary>
		private ArrayList _objectsBounds = new ArrayList();
		InfoTensor _tensor = new InfoTensor();

		/// <summary>
		/// Builds an empty instance with no scan; empty spaces and the tensor stay empty.
		/// </summary>
		public AdditionalGraphProperty()
		{
			_maxSurfase = 0;
			_minSurfase = 0;
			_maxWidth = 0;
			_minWidth = 0;
			_maxHeight = 0;
			_minHeight = 0;
			_maxX = 0;
			_minX = 0;
			_maxY = 0;
			_minY = 0;
			_emptySpaces = new ArrayList();
			_objectsBounds = new ArrayList();
			_objects = new NodeCollection();
			_commonHeight = 0;
			_commonWidth = 0;
			_minNodeDistance = 0;
			_allEmptySpaces = new ArrayList();
			_orthKeys.AddRange(orthKeys);
		}

		/// <summary>
		/// Scans objects at once, using size.Width and size.Height as the horizontal and vertical
		/// gap for the preferred area.
		/// </summary>
		public AdditionalGraphProperty(NodeCollection objects, SizeF size)
		{
			_maxSurfase = 0;
			_minSurfase = 0;
			_maxWidth = 0;
			_minWidth = 0;
			_maxHeight = 0;
			_minHeight = 0;
			_maxX = 0;
			_minX = 0;
			_maxY = 0;
			_minY = 0;
			_emptySpaces = new ArrayList();
			_objectsBounds = new ArrayList();
			_allEmptySpaces = new ArrayList();
			_objects = objects;
			_commonHeight = 0;
			_commonWidth = 0;
			_minNodeDistance = 0;
			_orthKeys.AddRange(orthKeys);

			CalculAddtnlGraphProp(_objects, size.Width, size.Height);
		}

		/// <summary>
		/// Smallest distance between any edge of one interval and any edge of the other; for [0,10]
		/// and [15,20] the candidates are 15, 20, 5 and 10, so the result is 5.
		/// </summary>
		private double ShortestCornerDistance(double rc1X, double rc1MaxX, double rc2X, double rc2MaxX)
		{
			return Math.Min(
				Math.Min(Math.Abs(rc1X - rc2X), Math.Abs(rc1X - rc2MaxX)),
				Math.Min(Math.Abs(rc1MaxX - rc2X), Math.Abs(rc1MaxX - rc2MaxX)));
		}

		/// <summary>
		/// Returns the smaller of the horizontal and vertical edge distances; the value is not
		/// squared despite the name.
		/// </summary>
		private double ShortestCornerDistanceSq(RectangleF bounds1, RectangleF bounds2)
		{
			double xDist = ShortestCornerDistance(bounds1.X, bounds1.Right, bounds2.X, bounds2.Right);
			double yDist = ShortestCornerDistance(bounds1.Y, bounds1.Bottom, bounds2.Y, bounds2.Bottom);

			return Math.Min(xDist, yDist);
		}


		/// <summary>
		/// Single pass over objects that fills the extremes, sums and _objectsBounds, then derives
		/// both areas and fills the empty-space lists.
		/// </summary>
		private void CalculAddtnlGraphProp(NodeCollection objects, float xGap, float yGap)
		{

			// An empty collection leaves every statistic at its constructor value.
			if (!(objects.Count > 0))
				return;

			object currentObject = objects[0];

			// Only four item kinds are measured; any other first item ends the scan before
			// anything is recorded.
			if (!(currentObject is RectangleF) &&
				!(currentObject is InfoArray) &&
				!(currentObject is Rectangle) &&
				!(currentObject is INode))
				return;

			RectangleF bounds;
			// Reads the first item's rectangle, which seeds every maximum, minimum and sum below.
			if (currentObject is INode)
				bounds = (currentObject as INode).Bounds;
			else if (currentObject is InfoArray)
				bounds = (currentObject as InfoArray).Bounds;
			else if (currentObject is RectangleF)
				bounds = (RectangleF)currentObject;
			else if (currentObject is Rectangle)
				bounds = (RectangleF)(Rectangle)currentObject;
			else
				return;

			//initial values
			_maxSurfase = (bounds.Width * bounds.Height);
			_minSurfase = (bounds.Width * bounds.Height);

			_maxWidth = bounds.Width;
			_minWidth = bounds.Width;

			_maxHeight = bounds.Height;
			_minHeight = bounds.Height;

			_maxX = bounds.Right;
			_minX = bounds.X;

			_maxY = bounds.Bottom;
			_minY = bounds.Y;

			// Sums start at the first item, so the loop adds only items 1 onward.
			_commonHeight = bounds.Height;
			_commonWidth = bounds.Width;
			_minNodeDistance = 0d;
			_objects = objects;

			RectangleF r1, r2;
			object previousObject = currentObject;
			_objectsBounds.Add(bounds);
			// Each step also reads the previous item so the gap between neighbours can be
			// measured.
			for (int i = 1; i < objects.Count; i++)
			{
				currentObject = objects[i];
				// The previous item is read as the same kind as the current one.
				previousObject = objects[i - 1];

				// An unsupported item stops the scan part-way, so the averages, both areas and the
				// empty spaces are not computed.
				if (!(currentObject is RectangleF) &&
					!(currentObject is InfoArray) &&
					!(currentObject is Rectangle) &&
					!(currentObject is INode))
					return;

				if (currentObject is INode)
				{
					r1 = (currentObject as INode).Bounds;
					r2 = (previousObject as INode).Bounds;
				}
				else if (currentObject is InfoArray)
				{
					r1 = (currentObject as InfoArray).Bounds;
					r2 = (previousObject as InfoArray).Bounds;
				}
				else if (currentObject is RectangleF)
				{
					r1 = (RectangleF)currentObject;
					r2 = (RectangleF)previousObject;
				}
				else if (currentObject is Rectangle)
				{
					r1 = (RectangleF)(Rectangle)currentObject;
					r2 = (RectangleF)(Rectangle)previousObject;
				}
				else
					return;

				// Added before the extremes are updated, so _objectsBounds keeps one entry per
				// item scanned.
				_objectsBounds.Add(r1);

				float space = (r1.Width * r1.Height);
				_commonWidth += r1.Width;
				_commonHeight += r1.Height;

				if (r1.Width > _maxWidth) _maxWidth = r1.Width;
				if (r1.Width < _minWidth) _minWidth = r1.Width;
				if (r1.Height > _maxHeight) _maxHeight = r1.Height;
				if (r1.Height < _minHeight) _minHeight = r1.Height;
				if (r1.Right > _maxX) _maxX = r1.Right;
				if (r1.X < _minX) _minX = r1.X;
				if (r1.Bottom > _maxY) _maxY = r1.Bottom;
				if (r1.Y < _minY) _minY = r1.Y;
				if (space > _maxSurfase) _maxSurfase = space;
				if (space < _minSurfase)
				{
					_minSurfase = space;
					bounds = r1;
				}

				// Gap between this item and the one before it; only the largest such gap is kept.
				double dist = this.ShortestCornerDistanceSq(r1, r2);
				if (_minNodeDistance < dist) _minNodeDistance = dist;
			}

			//avg space
			float avgWidth = _commonWidth / objects.Count;
			float avgHeigth = _commonHeight / objects.Count;

			//estimated space
			double estimatedWidth = (avgWidth + xGap) * Math.Ceiling(Math.Sqrt(objects.Count)) + xGap;
			// Example: four items with widths summing to 200 and xGap 10 give avgWidth 50 and
			// ceil(sqrt(4)) = 2, so estimatedWidth = (50+10)*2+10 = 130, as for a square grid.
			double estimatedHeigth = (avgHeigth + yGap) * Math.Ceiling(Math.Sqrt(objects.Count)) + yGap;

			//prefered area
			float newWidth = Math.Max(_maxWidth, (float)estimatedWidth);
			// The preferred size is never smaller than the largest item in that direction.
			float newHeight = Math.Max(_maxHeight, (float)estimatedHeigth);
			float differatialValue = 1;

			// The preferred area starts at the gap offsets, not at the items' own position.
			_preferedArea = new RectangleF(xGap, yGap, newWidth, newHeight);
			// Pads the items' extent by the smallest item size on every side, with each dimension
			// at least 1. Example: minX 0, maxX 100, minWidth 20 give X = -20 and width 140, so
			// the right edge lies at 120.
			_currentArea = new RectangleF(_minX - _minWidth,
										  _minY - _minHeight,
										  Math.Max(_maxX + 2 * _minWidth - _minX, differatialValue),
										  Math.Max(_maxY + 2 * _minHeight - _minY, differatialValue));

			//calculate free space
			CalculEmptySpaces();
		}

		/// <summary>
		/// Runs the Width pass, then the Height pass; each pass starts again from the whole current
		/// area, and the second replaces _emptySpaces with a new list, so the InfoArray added first
		/// keeps its own pieces.
		/// </summary>
		private void CalculEmptySpaces()
		{
			// Width pass results go to YInfoTensor after a YBoundsComparer sort.
			CalculEmptySpacesByDirections("Width", 1);
			_emptySpaces.Sort(new YBoundsComparer(YBoundsComparer.SortOrder.Ascending));
			_allEmptySpaces.AddRange(_emptySpaces);
			InfoArray xInfoTensor = new InfoArray();
			xInfoTensor.InfoArrayList = _emptySpaces;
			LayoutTensor.YInfoTensor.Add(xInfoTensor);


			// Height pass results go to XInfoTensor after an XBoundsComparer sort.
			CalculEmptySpacesByDirections("Height", 1);
			_emptySpaces.Sort(new XBoundsComparer(XBoundsComparer.SortOrder.Ascending));
			_allEmptySpaces.AddRange(_emptySpaces);
			xInfoTensor = new InfoArray();
			xInfoTensor.InfoArrayList = _emptySpaces;
			LayoutTensor.XInfoTensor.Add(xInfoTensor);
		}

		/// <summary>
		/// Starts with the current area as one free rectangle and, for each obstacle in sorted
		/// order, splits every free rectangle it hits. Returns false only for a flag other than
		/// "Width" or "Height"; CalculEmptySpaces ignores the result.
		/// </summary>
		private bool CalculEmptySpacesByDirections(string flag, float restiction)
		{
			_emptySpaces = new ArrayList();
			_emptySpaces.Add(_currentArea);

			// Maps each free rectangle, by value, to the items known to touch it, so the pieces
			// that replace it can be passed on to those items.
			Hashtable shortHt = new Hashtable();
			ArrayList itemList = new ArrayList();
			ArrayList emptySpaces = new ArrayList();

			bool needToDeleteEntry = false;

			// Both lists are sorted with the same comparer so that _objects[i] is the item whose
			// rectangle is _objectsBounds[i].
			_objectsBounds.Sort(new YBoundsComparer(YBoundsComparer.SortOrder.Ascending));
			_objects.Sort(new YBoundsComparer(YBoundsComparer.SortOrder.Ascending));

			for (int i = 0; i < _objectsBounds.Count; i++)
			{
				RectangleF currentObstacle = (RectangleF)_objectsBounds[i];

				ArrayList rectangleList = new ArrayList();
				// Hits are collected first and split in a second loop, because splitting changes
				// _emptySpaces and it cannot be changed while it is being enumerated.
				foreach (RectangleF bounds in _emptySpaces)
				{
					RectangleF pr = bounds;
					pr.Intersect(currentObstacle);
					// RectangleF.Intersect gives an empty rectangle when there is no overlap,
					// while an edge contact of positive length has one non-zero side and still
					// counts as a hit.
					if (pr.Width != 0.0f || pr.Height != 0.0f)
					{
						rectangleList.Add(bounds);

						if (shortHt.Contains(bounds))
							itemList = (ArrayList)shortHt[bounds];
						else
							itemList = new ArrayList();

						// Records this item as touching the free rectangle, even when the overlap
						// later turns out too small to split.
						itemList.Add(_objects[i]);
						shortHt[bounds] = itemList;
					}
				}
				foreach (RectangleF mdmBounds in rectangleList)
				{

					RectangleF overlap = currentObstacle;
					overlap.Intersect(mdmBounds);

					Obstacle ob = new Obstacle();

					ob.Bounds = overlap;

					// An overlap smaller than the restriction in both directions leaves the free
					// rectangle whole.
					if (overlap.Width < restiction && overlap.Height < restiction)
						continue;

					ob.EmptySpace = mdmBounds;

					// The hit rectangle is replaced by the pieces the obstacle leaves free around
					// itself.
					_emptySpaces.Remove(ob.EmptySpace);
					if (flag == "Width")
						emptySpaces = ob.RecalculEmptySpacesWidth(_objects[i], restiction);
					else if (flag == "Height")
						emptySpaces = ob.RecalculEmptySpacesHeight(_objects[i], restiction);
					else
						return false;

					foreach (RectangleF newBounds in emptySpaces)
					{
						// Value equality keeps identical pieces from being listed twice.
						if (!_emptySpaces.Contains(newBounds))
							_emptySpaces.Add(newBounds);

						if (shortHt.Contains(newBounds))
							itemList = (ArrayList)shortHt[newBounds];
						else
							itemList = new ArrayList();

						if (!itemList.Contains(_objects[i]))
							itemList.Add(_objects[i]);

						shortHt[newBounds] = itemList;
					}

					// Items that touched the replaced rectangle must swap it for the new pieces in
					// their runtime data.
					if (shortHt.Contains(mdmBounds))
					{
						needToDeleteEntry = false;
						itemList = (ArrayList)shortHt[mdmBounds];
						for (int h = 0; h < itemList.Count; h++)
						{
							if (itemList[h] is INode)
							{
								IDictionary emptyHt = (itemList[h] as INode).RuntimeData;
								RectangleF bounds = (itemList[h] as INode).Bounds;
								// Iterates over a copy, because the loop writes back into
								// RuntimeData and a Hashtable cannot be changed while it is being
								// enumerated.
								IDictionary copyEmptyHt = new Hashtable(emptyHt);
								foreach (DictionaryEntry entry in copyEmptyHt)
								{
									// Only entries whose key is in OrthogonalLayoutKeys hold lists
									// of free rectangles.
									if (!(OrthogonalLayoutKeys.Contains(entry.Key)))
										continue;

									ArrayList mdmEmptyList = (ArrayList)entry.Value;
									bool entryReplaced = false;
									if (mdmEmptyList.Contains(mdmBounds))
									{
										foreach (RectangleF newBounds in emptySpaces)
										{
											RectangleF internalOverlap = newBounds;
											// Probe rectangle moved left and up by the
											// restriction; its width and height grow by the same
											// amount, so its right and bottom edges stay at the
											// node's own edges.
											RectangleF ovle = new RectangleF(bounds.X - restiction, bounds.Y - restiction, bounds.Width + restiction, bounds.Height + restiction);
											internalOverlap.Intersect(ovle);
											// A new piece is handed to the node only if it touches
											// the probe rectangle around the node.
											if (internalOverlap.Width != 0.0f || internalOverlap.Height != 0.0f)
											{
												if (!mdmEmptyList.Contains(newBounds))
												{
													mdmEmptyList.Add(newBounds);
													needToDeleteEntry = true;
													entryReplaced = true;
													ArrayList ittemList;
													if (shortHt.Contains(newBounds))
														ittemList = (ArrayList)shortHt[newBounds];
													else
														ittemList = new ArrayList();

													// Also registers the node as touching the new piece,
													// so a later split of that piece reaches this node.
													if (ittemList.Count == 0 || !(ittemList.Contains(itemList[h])))
													{
														ittemList.Add(itemList[h]);
														shortHt[newBounds] = ittemList;
													}
												}
											}
										}
										// The replaced rectangle leaves the node's list only when
										// at least one new piece took its place.
										if (entryReplaced)
										{
											mdmEmptyList.Remove(mdmBounds);
											if (itemList[h] is INode)
												(itemList[h] as INode).RuntimeData[entry.Key] = mdmEmptyList;
										}
									}
								}
							}
						}
						// The hashtable entry of the replaced rectangle is removed only if some
						// node's list received a new piece.
						if (needToDeleteEntry)
							shortHt.Remove(mdmBounds);
					}
					else
						needToDeleteEntry = false;
				}
			}
			return true;
		}


		/// <summary>
		/// Runtime-data keys whose list values are rewritten when a free rectangle is split.
		/// </summary>
		public ArrayList OrthogonalLayoutKeys
		{
			get { return _orthKeys; }
			set { _orthKeys = value; }
		}

		/// <summary>
		/// Pieces from both passes; filled only by a completed scan.
		/// </summary>
		public ArrayList AllEmptySpaces
		{
			get { return _allEmptySpaces; }
			set { _allEmptySpaces = value; }
		}

		/// <summary>
		/// Receives one InfoArray per pass, in YInfoTensor and XInfoTensor.
		/// </summary>
		public InfoTensor LayoutTensor
		{
			get { return _tensor; }
			set { _tensor = value; }
		}

		public ArrayList ObjectsBounds
		{
			get { return _objectsBounds; }
			set { _objectsBounds = value; }
		}

		/// <summary>
		/// Gap-offset rectangle sized for a square grid of average items; Empty until a scan
		/// completes.
		/// </summary>
		public RectangleF PreferedArea
		{
			get { return _preferedArea; }
			set { _preferedArea = value; }
		}

		/// <summary>
		/// Padded extent of all items in which the free spaces are computed.
		/// </summary>
		public RectangleF CurrentArea
		{
			get { return _currentArea; }
			set { _currentArea = value; }
		}

		/// <summary>
		/// Largest nearest-edge gap between consecutive items, not the smallest.
		/// </summary>
		public double MinNodeDistance
		{
			get { return _minNodeDistance; }
			set { _minNodeDistance = value; }
		}

		public float MaxRectSurface
		{
			get { return _maxSurfase; }
			set { _maxSurfase = value; }
		}

		public float MinRectSurface
		{
			get { return _minSurfase; }
			set { _minSurfase = value; }
		}

		public float MaxRectWidth
		{
			get { return _maxWidth; }
			set { _maxWidth = value; }
		}

		public float MinRectWidth
		{
			get { return _minWidth; }
			set { _minWidth = value; }
		}

		public float MaxRectHeight
		{
			get { return _maxHeight; }
			set { _maxHeight = value; }
		}

		public float MinRectHeight
		{
			get { return _minHeight; }
			set { _minHeight = value; }
		}

		public float MaxRectX
		{
			get { return _maxX; }
			set { _maxX = value; }
		}

		public float MinRectX
		{
			get { return _minX; }
			set { _minX = value; }
		}

		public float MaxRectY
		{
			get { return _maxY; }
			set { _maxY = value; }
		}

		public float MinRectY
		{
			get { return _minY; }
			set { _minY = value; }
		}

		/// <summary>
		/// Sum of all item heights, not an average.
		/// </summary>
		public float CommonHeigth
		{
			get { return _commonHeight; }
			set { _commonHeight = value; }
		}

		public float CommonWidth
		{
			get { return _commonWidth; }
			set { _commonWidth = value; }
		}

	}

	/// <summary>
	/// Pairs a free rectangle (EmptySpace) with the part of an obstacle inside it (Bounds) and
	/// splits the rectangle into up to four free pieces.
	/// </summary>
	internal class Obstacle
	{
		RectangleF obstacle;
		RectangleF emptySpace;

		public Obstacle()
		{
			emptySpace = RectangleF.Empty;
			obstacle = RectangleF.Empty;
		}

		/// <summary>
		/// Splits into full-height strips to the right and left of the overlap, plus pieces below
		/// and above it that are only as wide as the overlap. Each kept piece is returned and also
		/// appended, without duplicates, to the node's list under "Right", "Down", "Left" or "Top".
		/// </summary>
		public ArrayList RecalculEmptySpacesHeight(INode node, float restriction)
		{
			object value;
			ArrayList list = new ArrayList();
			ArrayList recalculatedList = new ArrayList();

			// Each extent is raised to at least restriction, and the strict greater-than test then
			// drops it; for example, with restriction 1 a 0.5-wide strip becomes 1 wide and is
			// discarded, and a negative extent is discarded the same way.
			RectangleF top = new RectangleF(Bounds.Right,
											EmptySpace.Y,
											Math.Max(restriction, EmptySpace.Right - Bounds.Right),
											EmptySpace.Height);

			// Stored under "Right": the strip between the overlap's right edge and the free
			// rectangle's right edge.
			if (top.Width > restriction && top.Height > restriction)
			{
				recalculatedList.Add(top);
				if (!(DataOperations.Get(node, "Right", out value)))
					list = new ArrayList();
				else
					list = (ArrayList)value;

				if (list.Count == 0 || !(list.Contains(top)))
					list.Add(top);

				DataOperations.Set(node, "Right", list);
			}

			RectangleF right = new RectangleF(Bounds.X,
											  Bounds.Bottom,
											  Bounds.Width,
											  Math.Max(restriction, EmptySpace.Bottom - Bounds.Bottom));

			// Stored under "Down": the part below the overlap, in the overlap's column only.
			if (right.Height > restriction && right.Width > restriction)
			{
				recalculatedList.Add(right);
				if (!(DataOperations.Get(node, "Down", out value)))
					list = new ArrayList();
				else
					list = (ArrayList)value;

				if (list.Count == 0 || !(list.Contains(right)))
					list.Add(right);

				DataOperations.Set(node, "Down", list);
			}

			RectangleF down = new RectangleF(EmptySpace.X,
											 EmptySpace.Y,
											 Math.Max(restriction, Bounds.Left - EmptySpace.X),
											 EmptySpace.Height);

			// Stored under "Left": the full-height strip left of the overlap.
			if (down.Width > restriction && down.Height > restriction)
			{
				recalculatedList.Add(down);
				if (!(DataOperations.Get(node, "Left", out value)))
					list = new ArrayList();
				else
					list = (ArrayList)value;

				if (list.Count == 0 || !(list.Contains(down)))
					list.Add(down);

				DataOperations.Set(node, "Left", list);
			}

			RectangleF left = new RectangleF(Bounds.X,
											 EmptySpace.Y,
											 Bounds.Width,
											 Math.Max(restriction, Bounds.Top - EmptySpace.Y));

			// Stored under "Top": the part above the overlap, in the overlap's column only.
			if (left.Height > restriction && left.Width > restriction)
			{

				recalculatedList.Add(left);
				if (!(DataOperations.Get(node, "Top", out value)))
					list = new ArrayList();
				else
					list = (ArrayList)value;

				if (list.Count == 0 || !(list.Contains(left)))
					list.Add(left);

				DataOperations.Set(node, "Top", list);
			}
			return recalculatedList;
		}

		/// <summary>
		/// Mirror of the height split: full-width bands above and below the overlap, plus side
		/// pieces only as tall as the overlap, stored under the same four keys.
		/// </summary>
		public ArrayList RecalculEmptySpacesWidth(INode node, float restriction)
		{
			ArrayList list = new ArrayList();
			ArrayList recalculatedList = new ArrayList();

			// Stored under "Right": right of the overlap, limited to the overlap's rows.
			RectangleF top = new RectangleF(Bounds.Right,
											Bounds.Y,
											Math.Max(restriction, EmptySpace.Right - Bounds.Right),
											Bounds.Height);

			if (top.Width > restriction && top.Height > restriction)
			{
				recalculatedList.Add(top);

				object value;
				if (!(DataOperations.Get(node, "Right", out value)))
					list = new ArrayList();
				else
					list = (ArrayList)value;

				if (list.Count == 0 || !(list.Contains(top)))
					list.Add(top);

				DataOperations.Set(node, "Right", list);
			}

			// Stored under "Down": a full-width band from the overlap's bottom to the free
			// rectangle's bottom.
			RectangleF right = new RectangleF(EmptySpace.X,
											  Bounds.Bottom,
											  EmptySpace.Width,
											  Math.Max(restriction, EmptySpace.Bottom - Bounds.Bottom));

			if (right.Height > restriction && right.Width > restriction)
			{
				recalculatedList.Add(right);
				object value;
				if (!(DataOperations.Get(node, "Down", out value)))
					list = new ArrayList();
				else
					list = (ArrayList)value;

				if (list.Count == 0 || !(list.Contains(right)))
					list.Add(right);

				DataOperations.Set(node, "Down", list);
			}

			// Stored under "Left": left of the overlap, limited to the overlap's rows.
			RectangleF down = new RectangleF(EmptySpace.X,
											 Bounds.Y,
											 Math.Max(restriction, Bounds.Left - EmptySpace.X),
											 Bounds.Height);

			if (down.Width > restriction && down.Height > restriction)
			{
				recalculatedList.Add(down);

				object value;
				if (!(DataOperations.Get(node, "Left", out value)))
					list = new ArrayList();
				else
					list = (ArrayList)value;

				if (list.Count == 0 || !(list.Contains(down)))
					list.Add(down);

				DataOperations.Set(node, "Left", list);
			}

			// Stored under "Top": a full-width band from the free rectangle's top to the overlap's
			// top.
			RectangleF left = new RectangleF(EmptySpace.X,
											 EmptySpace.Y,
											 EmptySpace.Width,
											 Math.Max(restriction, Bounds.Top - EmptySpace.Y));

			if (left.Height > restriction && left.Width > restriction)
			{
				recalculatedList.Add(left);

				object value;
				if (!(DataOperations.Get(node, "Top", out value)))
					list = new ArrayList();
				else
					list = (ArrayList)value;

				if (list.Count == 0 || !(list.Contains(left)))
					list.Add(left);

				DataOperations.Set(node, "Top", list);
			}

			return recalculatedList;
		}

		public RectangleF Bounds
		{
			get { return obstacle; }
			set { obstacle = value; }
		}

		public RectangleF EmptySpace
		{
			get { return emptySpace; }
			set { emptySpace = value; }
		}
	}

	/// <summary>
	/// Per-link summary of which end segments move in X or Y, and whether a self-loop leaves and
	/// enters on one side.
	/// </summary>
	internal class LinkInfo
	{
		public ILink _link;
		public string _flag;
		/// <summary>
		/// 1 when the first segment changes X (or Y) and 0 otherwise; the Last values are the point
		/// count, or one less when the last segment changes that coordinate.
		/// </summary>
		public int xFirst;
		public int yFirst;
		public int xLast;
		public int yLast;
		public bool IsSingleSideReflexive;
		public string SingleSide;

		/// <summary>
		/// Reads the first two and last two points, so the link needs at least two points.
		/// </summary>
		public LinkInfo(ILink link, string flag)
		{
			_link = link;
			_flag = flag;

			var pCount = link.Points.Count;

			xFirst = 0;
			yFirst = 0;
			xLast = pCount;
			yLast = pCount;

			if (_link.Points[0].X != _link.Points[1].X)
				xFirst = 1;

			if (_link.Points[0].Y != _link.Points[1].Y)
				yFirst = 1;

			if (_link.Points[_link.Points.Count - 1].X != _link.Points[_link.Points.Count - 2].X)
				xLast = pCount - 1;

			if (_link.Points[_link.Points.Count - 1].Y != _link.Points[_link.Points.Count - 2].Y)
				yLast = pCount - 1;

			// Origin and destination are compared as references.
			if (link.Origin == link.Destination)//reflexive
			{
				object origin = null;
				object dest = null;

				OrthogonalBendLinks.GetFixedSide(link, true, out origin);
				OrthogonalBendLinks.GetFixedSide(link, false, out dest);

				// Both fixed sides are typed object, so == here compares references, not string
				// contents.
				if (origin == dest)
				{
					IsSingleSideReflexive = true;
					SingleSide = origin as string;
				}
			}
		}

		/// <summary>
		/// Returns the X ("X") or Y (any other flag) of the first inner point inside rect, else of
		/// the last point, else of the first point, and returns 0 when no point lies inside.
		/// </summary>
		public float GetDisplacement(RectangleF rect, string flag)
		{
			PointF point;

			// Inner points are checked before the end points, so a bend inside rect takes
			// precedence over an endpoint.
			for (int i = 1; i < _link.Points.Count - 1; i++)
			{
				point = _link.Points[i];
				if (RectangleOperations.ContainsPointF(rect, point))
				{
					if (flag == "X")
						return point.X;
					else
						return point.Y;
				}

			}

			point = _link.Points[_link.Points.Count - 1];
			if (RectangleOperations.ContainsPointF(rect, point))
			{
				if (flag == "X")
					return point.X;
				else
					return point.Y;
			}
			else
			{
				point = _link.Points[0];
				if (RectangleOperations.ContainsPointF(rect, point))
				{
					if (flag == "X")
						return point.X;
					else
						return point.Y;
				}
				else
					return 0;
			}
		}
	}


	/// <summary>
	/// Orders items by rectangle area, width or height; items of any unsupported kind are reported
	/// as smaller.
	/// </summary>
	internal class MaxBoundsComparer : IComparer
	{
		public enum SortOrder
		{
			AscendingSurface,
			DescendingSurface,
			AscendingWidth,
			DescendingWidth,
			AscendingHeight,
			DescendingHeight
		};
		SortOrder _sortOrder;

		public MaxBoundsComparer()
		{
			this._sortOrder = SortOrder.AscendingSurface;
		}

		public MaxBoundsComparer(SortOrder sortOrder)
		{
			this._sortOrder = sortOrder;
		}

		/// <summary>
		/// Boxed rectangles are compared by reference first, so two equal values in separate boxes
		/// still go on to the size comparison.
		/// </summary>
		public int Compare(object x, object y)
		{
			if (x == y)
				return 0;
			else if (x == null)
				return -1;
			else if (y == null)
				return 1;

			else if (!(y is RectangleF) &&
				!(y is InfoArray) &&
				!(y is Rectangle) &&
				!(y is INode))
				return -1;

			else if (!(x is RectangleF) &&
				!(x is InfoArray) &&
				!(x is Rectangle) &&
				!(x is INode))
				return -1;

			// The fallback to Empty cannot be reached, because unsupported kinds returned earlier.
			RectangleF ry;
			if (y is INode)
				ry = (y as INode).Bounds;
			else if (y is InfoArray)
				ry = (y as InfoArray).Bounds;
			else if (y is RectangleF)
				ry = (RectangleF)y;
			else if (y is Rectangle)
				ry = (RectangleF)(Rectangle)y;
			else
				ry = RectangleF.Empty;

			RectangleF rx;
			if (x is INode)
				rx = (x as INode).Bounds;
			else if (x is InfoArray)
				rx = (x as InfoArray).Bounds;
			else if (x is RectangleF)
				rx = (RectangleF)x;
			else if (x is Rectangle)
				rx = (RectangleF)(Rectangle)x;
			else
				rx = RectangleF.Empty;

			float sx = rx.Width * rx.Height;
			float sy = ry.Width * ry.Height;

			// Surface orders follow their names, but the width and height branches compare y
			// before x. For example, AscendingWidth puts a 50-wide item before a 30-wide one.
			if (this._sortOrder == SortOrder.AscendingSurface)
				return Comparer.Default.Compare(sx, sy);
			else if (this._sortOrder == SortOrder.DescendingSurface)
				return Comparer.Default.Compare(sy, sx);
			else if (this._sortOrder == SortOrder.AscendingWidth)
				return Comparer.Default.Compare(ry.Width, rx.Width);
			else if (this._sortOrder == SortOrder.DescendingWidth)
				return Comparer.Default.Compare(rx.Width, ry.Width);
			else if (this._sortOrder == SortOrder.AscendingHeight)
				return Comparer.Default.Compare(ry.Height, rx.Height);
			else
				return Comparer.Default.Compare(rx.Height, ry.Height);
		}

	}

	/// <summary>
	/// Orders items by Y, rounded to two decimals, then by X; ties on rounded values count as
	/// equal.
	/// </summary>
	internal class YBoundsComparer : IComparer
	{
		public enum SortOrder { Ascending, Descending }
		SortOrder _sortOrder;

		public YBoundsComparer()
		{
			this._sortOrder = SortOrder.Ascending;
		}

		public YBoundsComparer(SortOrder sortOrder)
		{
			this._sortOrder = sortOrder;
		}

		/// <summary>
		/// Null sorts first, and an unsupported x or y makes the result -1 either way.
		/// </summary>
		public int Compare(object x, object y)
		{
			if (x == y)
				return 0;
			else if (x == null)
				return -1;
			else if (y == null)
				return 1;

			else if (!(y is RectangleF) &&
				!(y is InfoArray) &&
				!(y is Rectangle) &&
				!(y is INode))
				return -1;

			else if (!(x is RectangleF) &&
				!(x is InfoArray) &&
				!(x is Rectangle) &&
				!(x is INode))
				return -1;

			RectangleF ry;
			if (y is INode)
				ry = (y as INode).Bounds;
			else if (y is InfoArray)
				ry = (y as InfoArray).Bounds;
			else if (y is RectangleF)
				ry = (RectangleF)y;
			else if (y is System.Drawing.Rectangle)
				ry = (RectangleF)(Rectangle)y;
			else
				ry = RectangleF.Empty;

			RectangleF rx;
			if (x is INode)
				rx = (x as INode).Bounds;
			else if (x is InfoArray)
				rx = (x as InfoArray).Bounds;
			else if (x is RectangleF)
				rx = (RectangleF)x;
			else if (x is Rectangle)
				rx = (RectangleF)(Rectangle)x;
			else
				rx = RectangleF.Empty;

			// Rounding to two decimals makes near-equal coordinates tie, so the tie-break on X
			// decides their order.
			float xx = (float)Math.Round(rx.X, 2);
			float xy = (float)Math.Round(ry.X, 2);
			float yx = (float)Math.Round(rx.Y, 2);
			float yy = (float)Math.Round(ry.Y, 2);

			// Ascending compares y's Y before x's, so the larger Y comes first, while Descending
			// puts the smaller Y first. Both break ties with the larger X first.
			if (this._sortOrder == SortOrder.Ascending)
			{
				if (yx == yy)
					return Comparer.Default.Compare(xy, xx);
				else
					return Comparer.Default.Compare(yy, yx);
			}
			else
			{
				if (yx == yy)
					return Comparer.Default.Compare(xy, xx);
				else
					return Comparer.Default.Compare(yx, yy);
			}
		}
	}


	/// <summary>
	/// Orders items by X, rounded to two decimals, then by Y.
	/// </summary>
	internal class XBoundsComparer : IComparer
	{
		public enum SortOrder { Ascending, Descending }
		SortOrder _sortOrder;

		public XBoundsComparer()
		{
			this._sortOrder = SortOrder.Ascending;
		}

		public XBoundsComparer(SortOrder sortOrder)
		{
			this._sortOrder = sortOrder;
		}

		/// <summary>
		/// The parameters are named y and x in that order, so y is the first argument and supplies
		/// ry.
		/// </summary>
		public int Compare(object y, object x)
		{
			if (y == x)
				return 0;
			else if (y == null)
				return -1;
			else if (x == null)
				return 1;

			else if (!(y is RectangleF) &&
				!(y is InfoArray) &&
				!(y is Rectangle) &&
				!(y is INode))
				return -1;

			else if (!(x is RectangleF) &&
				!(x is InfoArray) &&
				!(x is Rectangle) &&
				!(x is INode))
				return -1;

			RectangleF ry;
			if (y is INode)
				ry = (y as INode).Bounds;
			else if (y is InfoArray)
				ry = (y as InfoArray).Bounds;
			else if (y is RectangleF)
				ry = (RectangleF)y;
			else if (y is System.Drawing.Rectangle)
				ry = (RectangleF)(Rectangle)y;
			else
				ry = RectangleF.Empty;

			RectangleF rx;
			if (x is INode)
				rx = (x as INode).Bounds;
			else if (x is InfoArray)
				rx = (x as InfoArray).Bounds;
			else if (x is RectangleF)
				rx = (RectangleF)x;
			else if (x is Rectangle)
				rx = (RectangleF)(Rectangle)x;
			else
				rx = RectangleF.Empty;

			float xx = (float)Math.Round(rx.X, 2);
			float xy = (float)Math.Round(ry.X, 2);
			float yx = (float)Math.Round(rx.Y, 2);
			float yy = (float)Math.Round(ry.Y, 2);

			// Ascending sorts by X from smallest and breaks ties by Y from smallest. Descending
			// puts the largest X first and still breaks ties by Y from smallest.
			if (this._sortOrder == SortOrder.Ascending)
			{
				if (xx == xy)
					return Comparer.Default.Compare(yy, yx);
				else
					return Comparer.Default.Compare(xy, xx);
			}
			else
			{
				if (xx == xy)
					return Comparer.Default.Compare(yy, yx);
				else
					return Comparer.Default.Compare(xx, xy);
			}
		}
	}
}
