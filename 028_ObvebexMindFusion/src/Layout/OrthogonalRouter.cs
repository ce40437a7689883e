/*
 * Arranges a graph and then routes its links as orthogonal polylines through empty rectangular
 * spaces around the nodes, then spreads out and untangles links that share one space. One Arrange
 * overload only places nodes, using a tree, grid or layered layout. The other overload clears
 * per-node runtime data, builds an AdditionalGraphProperty from the collected nodes, filters each
 * node's empty-space rectangles, bends every link, stretches the border spaces to the final bounds
 * and runs the refine passes. Those passes share linksContainer, a table from each empty-space
 * rectangle to the LinkInfo entries of links with a segment inside it. It is filled by the
 * FillRefineHash methods and read by the recalculation, crossing and split methods, so it has to
 * be rebuilt whenever link points move. _addProp is also shared state: its LayoutTensor supplies
 * the X and Y rectangle sets that every refine pass walks.
 */
using System;
using System.Collections;
using System.Drawing;
using Obvebex.MindFusion.Diagramming.Layout;
using Obvebex.MindFusion.Diagramming;

namespace Obvebex.MindFusion.Layout
{
    /// <summary>
    /// Routes links from starting to ending orientation. Orientation can be top,bottom,left or right.
    /// </summary>
    internal class OrthogonalRouter
    {
        /// <summary>
        /// When true, the routing Arrange skips the BendLink pass over all links, so only the
        /// refine passes change link points.
        /// </summary>
        private bool _splitOnly;
        /// <summary>
        /// Created in the constructor; no method here reads it.
        /// </summary>
        private Random _random;
        /// <summary>
        /// Built anew on each routing Arrange call; supplies the empty-space rectangles, the
        /// current area, the minimum node distance and the X/Y layout tensors that the other
        /// methods read.
        /// </summary>
        private AdditionalGraphProperty _addProp;
        /// <summary>
        /// Nodes are only ever added to this collection, so a second Arrange call on the same
        /// router adds to what the earlier call left.
        /// </summary>
        private NodeCollection _nodes;
        /// <summary>
        /// Maps an empty-space RectangleF to an ArrayList of LinkInfo for links passing through it.
        /// RectangleF compares by value, so two equal rectangles from different tensor lists share
        /// one entry.
        /// </summary>
        private Hashtable linksContainer = new Hashtable();

        /// <summary>
        /// Creates a new OrthogonalRouter object.
        /// </summary>
        ///
        public OrthogonalRouter()
        {
            // The default is a full routing pass; callers change it through SplitOnly.
            _random = new Random();
            _nodes = new NodeCollection();
            _splitOnly = false;
        }

        /// <summary>
        /// Arranges the specified graph using the specified base layout.
        /// </summary>
        /// <param name="fGraph">IGraph which is going to be arranged.</param>
        /// <param name="routerInfo">OrthogonalRouterInfo which give us info on how routing is going to be made.</param>
        public bool Arrange(IGraph fGraph, OrthogonalRouterInfo routerInfo, BaseLayout baseLayout, LayoutProgress progress, bool fixStartpts)
        {
            // Layout graph in cascading way if that is base for orthogonal routing
            if (baseLayout == BaseLayout.Cascading)
            {
                // Cascading base: a BorderTreeLayout arranges the tree rooted at the first node of
                // the graph, with routerInfo's layer and node spacing as the level and node
                // distances.
                BorderTreeLayout layout = new BorderTreeLayout();
                TreeLayoutInfo layoutInfo = new TreeLayoutInfo();
                layoutInfo.LevelDistance = routerInfo.LayerDistance;
                layoutInfo.NodeDistance = routerInfo.NodeDistance;
                INode bigNode = fGraph.Nodes[0];
                layout.Arrange(bigNode, layoutInfo);
            }
            // Layout graph in grid if that is base for orthogonal routing
            if (baseLayout == BaseLayout.Grid)
            {
                // Grid base: the grid layout uses routerInfo's grid size, margins and random seed,
                // so the same seed gives the same placement.
                GridLayout layout = new GridLayout();
                GridLayoutInfo layoutInfo = new GridLayoutInfo(1, routerInfo.GridSize, routerInfo.Margins);
                layoutInfo.RandomSeed = routerInfo.RandomSeed;
                layout.Arrange(fGraph, layoutInfo);
            }
            // Layout graph in layered way if that is base for orthogonal routing
            if (baseLayout == BaseLayout.Layered)
            {
                // Layered base: orientation, layer distance, node distance, margins and direction
                // all come from routerInfo.
                LayeredLayout layout = new LayeredLayout();
                LayeredLayoutInfo layoutInfo = new LayeredLayoutInfo(routerInfo.GraphOrientation, routerInfo.LayerDistance, routerInfo.NodeDistance, routerInfo.Margins);
                layoutInfo.Direction = routerInfo.GraphDirection;
                layout.Arrange(fGraph, layoutInfo);
            }

            // Returns true for every base layout, including ones that match none of the three
            // branches, which leave the graph unchanged.
            return true;

        }

        /// <summary>
        /// Routes the links of the specified graph orthogonally.
        /// </summary>
        /// <param name="fGraph">IGraph which is going to be routed.</param>
        /// <param name="routerInfo">OrthogonalRouterInfo which give us info on how routing is going to be made.</param>
        public bool Arrange(IGraph fGraph, OrthogonalRouterInfo routerInfo, BaseLayout baseLayout, bool fixStartpts, RoutingOptions routingOptions, ProcessLink processLink)
        {
            // Names of our runtime datas stored in nodes.
            string[] LayersOfRuntimeData = { "InitialAllSpaces", "Down", "InitialDown", "Right", "Left", "Top", "AllSpaces", "InitialTop", "InitialRight", "InitialLeft" };

            // Per-direction keys whose rectangle lists are filtered below. "AllSpaces" is both in
            // this list and the target of the union saved after the loop.
            string[] Directions = { "AllSpaces", "Down", "Right", "Left", "Top" };

            // Local variables
            int n;
            // Take all nodes and save them in local variable.

            foreach (INode node in fGraph.Nodes)
            {
                if (_splitOnly || !_splitOnly)
                    _nodes.Add(node);

                // Every runtime-data key this method writes is removed first, so values from an
                // earlier run cannot be read as current ones.
                for (int i = 0; i < LayersOfRuntimeData.Length; i++)
                    node.RuntimeData.Remove(LayersOfRuntimeData[i]);
            }

            // Get Additional Graph Properties

            _addProp = new AdditionalGraphProperty(_nodes, routerInfo.Margins);
            // Move punctured empty rectangles from computed empty rectangles.
            foreach (INode node in _nodes)
            {
                // Union of this node's rectangles over all directions, deduplicated by value,
                // later saved under AllSpaces.
                ArrayList spaces = new ArrayList();

                for (int i = 0; i < Directions.Length; i++)
                {
                    // Directions with no entry in RuntimeData are skipped, so a node gets Initial
                    // copies only for directions that exist.
                    if (node.RuntimeData.Contains(Directions[i]))
                    {
                        // Determines if a node have input links.
                        bool containInLink = node.InLinks.Count > 0;
                        ArrayList fromFarmula = new ArrayList();
                        // Works on a copy, so the filtering below never edits the stored list in
                        // place.
                        fromFarmula.AddRange((ArrayList)node.RuntimeData[Directions[i]]);

                        // If it is chosen to fix starting points then we need start points of links that starts from
                        // this node and end points of links that ends in this node. If links starts and ends in the same node
                        // then we need all points that is not in a node itself but nearest to it.

                        // Once we have been built empty spaces in above manner we need to subtract from them each rectangle
                        // in which start and end points of are contained.
                        if (fixStartpts)
                        {
                            // Points of links that links origin and destination are not the same.
                            ArrayList linkPoints = new ArrayList();
                            // Points of links that origin and destination of link are the same.
                            ArrayList reflexiveLinkPoints = new ArrayList();

                            //--Filling above two lists with needed points--
                            // Process links that input that node
                            foreach (ILink fLink in node.InLinks)
                            {
                                // For an incoming link, the point is taken from the destination
                                // end, the first point along the link that lies outside this node.
                                PointF ptTakeOutside = TakeOutsideNodeSegmentPoint(fLink, false);
                                if (fLink.Origin != fLink.Destination)
                                    linkPoints.Add(ptTakeOutside);
                                else
                                    reflexiveLinkPoints.Add(ptTakeOutside);
                            }

                            // Process links that starts in that node.
                            foreach (ILink fLink in node.OutLinks)
                            {
                                // For an outgoing link, the point is taken from the origin end. A
                                // self-loop is visited in both loops, so it adds two reflexive
                                // points.
                                PointF ptTakeOutside = TakeOutsideNodeSegmentPoint(fLink, true);
                                if (fLink.Origin != fLink.Destination)
                                    linkPoints.Add(ptTakeOutside);
                                else
                                    reflexiveLinkPoints.Add(ptTakeOutside);
                            }

                            bool remove = false;
                            bool containRefPointsOnly = false;
                            // Rectangles are removed from this clone while fromFarmula is being
                            // enumerated, since the enumerated list itself cannot change during
                            // the foreach.
                            ArrayList temporaryArray = (ArrayList)fromFarmula.Clone();

                            if (linkPoints.Count == 0)
                            {
                                // With no ordinary link points, the reflexive points stand in and
                                // containRefPointsOnly is set. The inner test below then never
                                // marks a rectangle, so every rectangle of this direction is
                                // dropped.
                                linkPoints = reflexiveLinkPoints;
                                containRefPointsOnly = true;
                            }

                            // Process each empty space rectangle for all links that starts or input in this node.

                            foreach (RectangleF rect in fromFarmula)
                            {
                                foreach (PointF fPoint in linkPoints)
                                {
                                    // The flag is reset for each link point. A rectangle is kept
                                    // if it contains some link point, which stops the scan, or if
                                    // a reflexive point lies in it when the last link point is
                                    // tested. Otherwise it is taken out of the copy.
                                    remove = false;
                                    if (!containRefPointsOnly)
                                    {
                                        if (!RectangleOperations.ContainsPointF(rect, fPoint))
                                        {
                                            foreach (PointF reflexiveLinkPoint in reflexiveLinkPoints)
                                            {
                                                if (RectangleOperations.ContainsPointF(rect, reflexiveLinkPoint))
                                                {
                                                    remove = true;
                                                    break;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            remove = true;
                                            break;
                                        }
                                    }
                                }

                                if (!remove)
                                    temporaryArray.Remove(rect);
                            }
                            // Once every rectangle has been dropped, the whole direction key is
                            // removed. A node with no links at all ends up here for every
                            // direction whenever fixStartpts is set.
                            if (temporaryArray.Count == 0)
                            {
                                node.RuntimeData.Remove(Directions[i]);
                                fromFarmula = new ArrayList();
                            }
                            else
                            {
                                fromFarmula = temporaryArray;
                                // The filtered list replaces the direction's stored rectangles.
                                DataOperations.Set(node, Directions[i], fromFarmula);
                            }
                        }
                        // Save a copy of empty spaces in the Initial runtime data of a node.
                        // Save for all directions.
                        if (fromFarmula.Count > 0)
                            DataOperations.Set(node, ("Initial" + Directions[i]), fromFarmula);

                        // Equal rectangles from different directions are kept once in the union.
                        foreach (RectangleF rect in fromFarmula)
                            if (!spaces.Contains(rect))
                                spaces.Add(rect);
                    }
                }
                // Save empty spaces in AllSpaces and a copy in InitialAllSpaces runtime data of a node.

                if (spaces.Count > 0)
                {
                    // Index 6 is "AllSpaces" and index 0 is "InitialAllSpaces". The initial copy
                    // is a separate list, so later edits to AllSpaces do not reach it.
                    DataOperations.Set(node, LayersOfRuntimeData[6], spaces);
                    DataOperations.Set(node, LayersOfRuntimeData[0], spaces.Clone());
                }
            }

            #region Process links
            // Each link passes through the processLink callback, if one is given, and is then bent
            // into an orthogonal path across the global empty spaces.
            if (!_splitOnly)
            {
                foreach (ILink fLink in fGraph.Links)
                {
                    if (processLink != null)
                        processLink(fLink);
                    // Arrange link from current orientation to desired orientation .

                    BendLink(fixStartpts, routerInfo.StartOrientation, routerInfo.EndOrientation, routingOptions, fLink, _addProp.AllEmptySpaces);
                }
            }
            #endregion

            // Get the size of the area and resize graph area to the surface of all empty spaces.
            RectangleF currentAreaSize = fGraph.GetBounds(true);
            // Top-left of the union of the graph bounds and the area the empty spaces were
            // computed for. Example: bounds (0,0,500,400) and current area (10,-20,480,450) give
            // the corner (0,-20).
            PointF ptLT = new PointF(Math.Min(currentAreaSize.X, _addProp.CurrentArea.X), Math.Min(currentAreaSize.Y,
                _addProp.CurrentArea.Y));
            // Bottom-right of the same union. For the example above: right max(500,490)=500,
            // bottom max(400,430)=430.
            PointF ptBR = new PointF(Math.Max(currentAreaSize.Right, _addProp.CurrentArea.Right), Math.Max(currentAreaSize.Bottom,
                _addProp.CurrentArea.Bottom));
            // The rectangle spanned by the two corners: (0,-20) to (500,430) in the example.
            RectangleF newRect = RectangleOperations.Segment(ptLT, ptBR);

            // Border spaces are stretched only when the combined bounds differ from the old area
            // and enclose it.
            if (newRect != _addProp.CurrentArea)
                if (newRect.Contains(_addProp.CurrentArea))
                    ResizeBorderEmptySpaces(newRect, _addProp.CurrentArea);


            #region Refine

            // A fresh table, since the rectangles and link points differ from any earlier run.
            linksContainer = new Hashtable();

            // Count of crossed links in y and x directions.
            int crossedInYDir = 0, crossedInXDir = 0;
            // Count of crossed links.
            int crossed = 0;
            // Count of crossed links in round before.
            int crossedBefore;

            // First fill: records which links have a segment inside each X and Y rectangle.
            FillRefineHashX(fixStartpts, fGraph);
            FillRefineHashY(fixStartpts, fGraph);

            // Spreads links that share a rectangle evenly across it. Points move, so the table is
            // cleared and filled again straight after.
            RecalculXSidePoints(fGraph);
            RecalculYSidePoints(fGraph);
            linksContainer = new Hashtable();

            FillRefineHashX(fixStartpts, fGraph);
            FillRefineHashY(fixStartpts, fGraph);

            // Counts crossing pairs inside shared rectangles before any split, and uses that sum
            // as the baseline for the loop.
            CrossedY(fGraph, out crossedInYDir);
            CrossedX(fGraph, out crossedInXDir);

            crossed = crossedInYDir + crossedInXDir;
            crossedBefore = crossed;

            // One split pass in each direction before the loop: it swaps the displacements of
            // crossing links.
            SplitX(fGraph);
            SplitY(fGraph);

            crossed = crossedInYDir + crossedInXDir;
            n = 0;

            // Repeats counting and splitting while crossings remain. It stops when a round brings
            // no decrease, and after at most five rounds, because n > 4 breaks once n reaches 5.
            while (crossed > 0)
            {
                n++;

                CrossedY(fGraph, out crossedInYDir);
                CrossedX(fGraph, out crossedInXDir);

                crossedBefore = crossed;
                crossed = crossedInYDir + crossedInXDir;

                // Fewer crossings than the round before: split again, with odd rounds doing Y
                // first and even rounds doing X first, so neither direction always goes first.
                if (crossed < crossedBefore)
                {
                    if (n % 2 != 0)
                    {
                        SplitY(fGraph);
                        SplitX(fGraph);
                    }
                    else
                    {
                        SplitX(fGraph);
                        SplitY(fGraph);
                    }
                }
                else if (crossed == crossedBefore)
                {
                    // No change in the count: one final X-then-Y split and then the loop ends. A
                    // rise in the count ends the loop with no split at all.
                    SplitX(fGraph);
                    SplitY(fGraph);
                    break;
                }
                else
                    break;
                if (n > 4)
                    break;

            }
            #endregion
            // Always reports success; the outcome is seen only in the changed link points.
            return true;
        }

        /// <summary>
        /// Returns a point on the link just outside the chosen end node: the origin when originFlag
        /// is set, the destination otherwise. The two-point fix-up below changes the link itself.
        /// </summary>
        private PointF TakeOutsideNodeSegmentPoint(ILink fLink, bool originFlag)
        {
            // The node whose boundary is being left.
            INode charNode;
            if (originFlag)
                charNode = fLink.Origin;
            else
                charNode = fLink.Destination;
            var points = fLink.Points;

            // A straight two-point link gets a middle point first, so there is always an interior
            // point to step to.
            if (points.Count == 2)
            {
                PointOperations.AddMiddlePoint(points);
                fLink.Points = points;
            }
            float dist;
            // if need to take outside point from orgin then we use this part of code.
            if (originFlag)
            {
                // Walks segments from the start. If the segment's first point is already outside
                // the node, that point is returned. If it is inside, a point half the segment's
                // length from it (from CertainDistancePoint) is tried, and returned if that lies
                // outside.
                for (int j = 0; j < points.Count - 1; j++)
                {
                    var fPoint1 = points[j];
                    var fPoint2 = points[j + 1];
                    PointF middlePoint = PointOperations.MiddlePoint(fPoint1, fPoint2);
                    dist = PointOperations.PointsDistance(fPoint1, middlePoint);
                    PointF pt = PointOperations.CertainDistancePoint(fPoint1, fPoint2, dist, originFlag);
                    if (charNode.Bounds.Contains(fPoint1))
                    {
                        if (!charNode.Bounds.Contains(pt))
                            return pt;
                    }
                    else
                        return fPoint1;
                }
            }

            // if need to take outside point from destination then we use this part of code.
            if (!originFlag)
            {
                // Mirror walk from the last point backwards. The loop stops at j == 2, so the
                // segment between points 1 and 0 is never examined here.
                for (int j = points.Count - 1; j > 1; j--)
                {
                    var fPoint1 = points[j];
                    var fPoint2 = points[j - 1];
                    PointF middlePoint = PointOperations.MiddlePoint(fPoint1, fPoint2);
                    dist = PointOperations.PointsDistance(fPoint1, middlePoint);
                    PointF pt = PointOperations.CertainDistancePoint(fPoint1, fPoint2, dist, originFlag);
                    if (charNode.Bounds.Contains(fPoint1))
                    {
                        if (!charNode.Bounds.Contains(pt))
                            return pt;
                    }
                    else
                        return fPoint1;
                }
            }
            // This part of code is used only for links that have the same origin and destination.
            // Here we bring start points to first point of link points collection.
            return points[0];
        }

        /// <summary>
        /// Replaces every rectangle in both layout tensors with its resized version, working in
        /// place on each InfoArrayList.
        /// </summary>
        private void ResizeBorderEmptySpaces(RectangleF newRect, RectangleF currentfGraphArea)
        {
            foreach (InfoArray infoTensor in _addProp.LayoutTensor.XInfoTensor)
            {
                for (int i = 0; i < infoTensor.InfoArrayList.Count; i++)
                {
                    // Assignment by index is allowed here, unlike inside a foreach over the same
                    // list.
                    infoTensor.InfoArrayList[i] = ResizeEmptySpace((RectangleF)infoTensor.InfoArrayList[i], newRect, currentfGraphArea);
                }
            }
            #region Process YInfoTensor
            foreach (InfoArray infoTensor in _addProp.LayoutTensor.YInfoTensor)
            {
                for (int i = 0; i < infoTensor.InfoArrayList.Count; i++)
                {
                    infoTensor.InfoArrayList[i] = ResizeEmptySpace((RectangleF)infoTensor.InfoArrayList[i], newRect, currentfGraphArea);
                }
            }
            #endregion

        }

        /// <summary>
        /// Stretches a rectangle whose edge lies on an edge of the old area (within 2·E) out to the
        /// matching edge of newRect. Inner rectangles come back unchanged.
        /// </summary>
        private RectangleF ResizeEmptySpace(RectangleF rect, RectangleF newRect, RectangleF currentfGraphArea)
        {
            PointF location = new PointF(rect.X, rect.Y);
            SizeF size = new SizeF(rect.Width, rect.Height);

            //    |---------------------|
            //    |				        |
            //____|				        |
            //    |_________|           |
            if (Math.Abs(rect.Y - currentfGraphArea.Y) <= 2 * Constants.E)
            {
                // Example: old top 0, new top -20, rect Y=0 with Height=50 becomes Y=-20,
                // Height=70, so its bottom stays at 50.
                location.Y = newRect.Y;
                // This uses the original bottom. The bottom check below then measures from the
                // updated top, so a rectangle touching both edges spans the whole new height.
                size.Height = rect.Bottom - location.Y;
            }

            //    |----------------------|
            //    |_________|            |
            //           |			    |
            //      _____|                |
            //           |				|
            if (Math.Abs(rect.Bottom - currentfGraphArea.Bottom) <= 2 * Constants.E)
                size.Height = newRect.Bottom - location.Y;

            //           |_________|
            //           |		    |
            //     _______          |
            //    |	   |		    |
            //    |      |		    |
            if (Math.Abs(rect.X - currentfGraphArea.X) <= 2 * Constants.E)
            {
                // Same as the top case along X: the left edge moves out and the right edge stays
                // where it was.
                location.X = newRect.X;
                size.Width = rect.Right - location.X;
            }

            //    |_________|
            //    |		  |
            //    |		  |
            //    |________ |
            //             |
            //             |
            if (Math.Abs(rect.Right - currentfGraphArea.Right) <= 2 * Constants.E)
                size.Width = newRect.Right - location.X;

            // Built from the adjusted location and size; the input rect is never modified.
            return new RectangleF(location, size);
        }

        /// <summary>
        /// Bends a link with Auto orientation at both ends, which leaves the endpoint snapping in
        /// BendLink unused.
        /// </summary>
        private void BendReflexLink(bool fixStartpts, ILink flink)
        {
            OrthogonalBendLinks.IsBended(fixStartpts, Obvebex.MindFusion.Diagramming.Orientation.Auto, Obvebex.MindFusion.Diagramming.Orientation.Auto, flink);
        }

        /// <summary>
        /// Routes one link orthogonally unless OrthogonalBendLinks reports it already bent.
        /// routingOptions.GridSize is lowered for the duration of the call and restored before
        /// returning.
        /// </summary>
        private void BendLink(bool fixStartpts, Obvebex.MindFusion.Diagramming.Orientation startOrientation, Obvebex.MindFusion.Diagramming.Orientation endOrientation, RoutingOptions routingOptions, ILink link, ArrayList AllSpaces)
        {

            //we make a temporary change in the grid size but save the original value
            float gridSizeTemp = routingOptions.GridSize;
            // Example: MinNodeDistance 8 and grid size 20 make the router work on an 8-unit grid,
            // fine enough to pass between the closest nodes.
            float iniGridSize = Math.Min((float)_addProp.MinNodeDistance, gridSizeTemp);
            routingOptions.GridSize = iniGridSize;



            // Check if link already bended. If it is we are done.
            if (!OrthogonalBendLinks.IsBended(fixStartpts, startOrientation, endOrientation, link))
            {
                // With free endpoints, each end moves to a side midpoint of its node, picked by
                // the requested orientation. Orientations other than Horizontal and Vertical leave
                // that end where it is.
                if (!fixStartpts)
                {
                    // Set start point of a link to middle point of some of node sides depending on starting orientation.
                    if (startOrientation == Obvebex.MindFusion.Diagramming.Orientation.Horizontal)
                        SetNearestPoint(link, true, true);
                    if (startOrientation == Obvebex.MindFusion.Diagramming.Orientation.Vertical)
                        SetNearestPoint(link, false, true);
                    // Set end point of a link to middle point of some of node sides depending on ending orientation.
                    if (endOrientation == Obvebex.MindFusion.Diagramming.Orientation.Horizontal)
                        SetNearestPoint(link, true, false);
                    if (endOrientation == Obvebex.MindFusion.Diagramming.Orientation.Vertical)
                        SetNearestPoint(link, false, false);
                }
                ArrayList points = new ArrayList();
                points.AddRange(link.Points);

                // Router.Route and PathFind are given at least three points.
                if (points.Count <= 2)
                    PointOperations.AddMiddlePoint(points);
                link.SetPoints(points);

                // The general router is tried first. A null result falls back to PathFind over the
                // collected empty spaces, which updates the link itself; its out list is not used
                // here.
                var pointsPathFill = Router.Route(link);

                if (pointsPathFill == null)
                {
                    ArrayList doubleListPoints;
                    OrthogonalBendLinks.PathFind(fixStartpts, link, AllSpaces, out doubleListPoints);
                }
                else
                {
                    ArrayList pthFinderPoints = new ArrayList();
                    pthFinderPoints.AddRange(pointsPathFill);
                    link.SetPoints(pthFinderPoints);
                }

            }
            else
            {
                // A link already bent only has its middle segment point removed.
                Obvebex.MindFusion.Diagramming.Layout.Layout.RemoveMidleSegmentPoint(link, true);
            }

            // Restores the caller's grid size, because routingOptions is shared and is not owned
            // by this method.
            routingOptions.GridSize = gridSizeTemp;
        }

        /// <summary>
        /// For each X-tensor rectangle used by two or more links, moves the X of each link's points
        /// inside it to evenly spaced positions across the rectangle's width, in table order.
        /// </summary>
        private bool RecalculXSidePoints(IGraph fGraph)
        {
            for (int infoTensorCount = 0; infoTensorCount < _addProp.LayoutTensor.XInfoTensor.Count; infoTensorCount++)
            {
                InfoArray infoTensor = _addProp.LayoutTensor.XInfoTensor[infoTensorCount] as InfoArray;
                foreach (RectangleF rect in infoTensor.InfoArrayList)
                {

                    ArrayList spaceLinks = new ArrayList();

                    // Rectangles with no recorded links are skipped; a rectangle with one link has
                    // nothing to spread.
                    if (linksContainer.Contains(rect))
                        spaceLinks = (ArrayList)linksContainer[rect];
                    else
                        continue;
                    if (spaceLinks.Count <= 1)
                        continue;



                    // Add points to links that pass through one empty area in horizontal direction.
                    float distToCorner = rect.Width / (spaceLinks.Count + 1);

                    for (int i = 0; i < spaceLinks.Count; i++)
                    {
                        LinkInfo linkInfo = spaceLinks[i] as LinkInfo;
                        ILink link = linkInfo._link;
                        int xFirst = linkInfo.xFirst;
                        int xLast = linkInfo.xLast;
                        #region Reflexive Links
                        // A self-loop on a single side, Top or Bottom, is rescaled as a whole
                        // instead of point by point.
                        if (link.Origin == link.Destination)
                        {
                            if (linkInfo.IsSingleSideReflexive && (linkInfo.SingleSide == "Top" || linkInfo.SingleSide == "Bottom"))
                            {
                                float min = float.MaxValue, max = float.MinValue;
                                foreach (var fPoint in link.Points)
                                {
                                    min = Math.Min(fPoint.X, min);
                                    max = Math.Max(fPoint.X, max);
                                }
                                // A loop with no horizontal extent cannot be rescaled, because
                                // dividing by max - min would divide by zero.
                                if (min == max)
                                    continue;
                                // The loop is squeezed into 90% of its slot. Example: slot centre
                                // X+30 with width 30 gives start X+16.5 and end X+43.5.
                                float start = rect.X + (i + 1) * distToCorner - distToCorner * 0.45f;
                                float end = rect.X + (i + 1) * distToCorner + distToCorner * 0.45f;
                                for (int pointCount = 0; pointCount < link.Points.Count; pointCount++)
                                {
                                    PointF pt = link.Points[pointCount];
                                    // Linear map from [min,max] to [start,end]. Example: min 10,
                                    // max 50, X 30 gives the midpoint between start and end.
                                    pt.X = start + (end - start) * (pt.X - min) / (max - min);
                                    link.Points[pointCount] = pt;
                                }
                                continue;
                            }
                        }
                        #endregion
                        // "Right" links are walked forward over [xFirst, xLast) and others
                        // backward. Either way only points inside the rectangle take the slot's X.
                        if ((spaceLinks[i] as LinkInfo)._flag == "Right")
                        {
                            for (int j = xFirst; j < xLast; j++)
                            {
                                PointF pt = link.Points[j];
                                if (RectangleOperations.ContainsPointF(rect, pt))
                                {
                                    pt.X = rect.X + (i + 1) * distToCorner;
                                    (spaceLinks[i] as LinkInfo)._link.Points[j] = pt;

                                }
                            }
                        }
                        else
                        {
                            // Reverse walk over the same index range, from xLast-1 down to xFirst.
                            for (int j = xLast - 1; j >= xFirst; j--)
                            {
                                PointF pt = link.Points[j];
                                if (RectangleOperations.ContainsPointF(rect, pt))
                                {
                                    pt.X = rect.X + (i + 1) * distToCorner;
                                    (spaceLinks[i] as LinkInfo)._link.Points[j] = pt;
                                }
                            }
                        }

                    }
                }
            }
            // Always returns true.
            return true;
        }
        /// <summary>
        /// Y counterpart of RecalculXSidePoints: spreads the Y of link points across the height of
        /// each shared Y-tensor rectangle, and rescales single-side Left or Right self-loops.
        /// </summary>
        private bool RecalculYSidePoints(IGraph fGraph)
        {
            // Recalculate Points for links that pass through empty spaces in vertical direction.
            for (int infoTensorCount = 0; infoTensorCount < _addProp.LayoutTensor.YInfoTensor.Count; infoTensorCount++)
            {
                InfoArray infoTensor = _addProp.LayoutTensor.YInfoTensor[infoTensorCount] as InfoArray;
                foreach (RectangleF rect in infoTensor.InfoArrayList)
                {
                    ArrayList spaceLinks = new ArrayList();

                    if (linksContainer.Contains(rect))
                        spaceLinks = (ArrayList)linksContainer[rect];
                    else
                        continue;
                    if (spaceLinks.Count <= 1)
                        continue;



                    // Add points to links that pass through one empty area in vertical direction.
                    float distToCorner = rect.Height / (spaceLinks.Count + 1);
                    for (int i = 0; i < spaceLinks.Count; i++)
                    {
                        LinkInfo linkInfo = spaceLinks[i] as LinkInfo;
                        ILink link = linkInfo._link;
                        int yFirst = linkInfo.yFirst;
                        int yLast = linkInfo.yLast;
                        #region Reflexive Links
                        if (link.Origin == link.Destination)
                        {
                            if (linkInfo.IsSingleSideReflexive && (linkInfo.SingleSide == "Left" || linkInfo.SingleSide == "Right"))
                            {
                                float min = float.MaxValue, max = float.MinValue;
                                foreach (var fPoint in link.Points)
                                {
                                    min = Math.Min(fPoint.Y, min);
                                    max = Math.Max(fPoint.Y, max);
                                }
                                // A loop with no vertical extent is left alone, which avoids
                                // dividing by zero below.
                                if (min == max)
                                    continue;
                                float start = rect.Y + (i + 1) * distToCorner - distToCorner * 0.45f;
                                float end = rect.Y + (i + 1) * distToCorner + distToCorner * 0.45f;
                                for (int pointCount = 0; pointCount < link.Points.Count; pointCount++)
                                {
                                    PointF pt = link.Points[pointCount];
                                    // Maps the loop's Y range onto 90% of its slot, as in the X
                                    // pass.
                                    pt.Y = start + (end - start) * (pt.Y - min) / (max - min);
                                    link.Points[pointCount] = pt;
                                }
                                continue;
                            }
                        }
                        #endregion
                        // Direction flag set when the table was filled; it decides whether indices
                        // are walked forward or backward.
                        if ((spaceLinks[i] as LinkInfo)._flag == "Right")
                        {
                            for (int j = yFirst; j < yLast; j++)
                            {
                                PointF pt = link.Points[j];
                                if (RectangleOperations.ContainsPointF(rect, pt))
                                {
                                    pt.Y = rect.Y + (i + 1) * distToCorner;
                                    (spaceLinks[i] as LinkInfo)._link.Points[j] = pt;

                                }
                            }
                        }
                        else
                        {
                            for (int j = yLast - 1; j >= yFirst; j--)
                            {
                                PointF pt = link.Points[j];
                                if (RectangleOperations.ContainsPointF(rect, pt))
                                {
                                    pt.Y = rect.Y + (i + 1) * distToCorner;
                                    (spaceLinks[i] as LinkInfo)._link.Points[j] = pt;
                                }
                            }
                        }

                    }
                }
            }
            // Always returns true.
            return true;
        }

        /// <summary>
        /// Counts crossings among the links that share each X-tensor rectangle and adds them up
        /// over all rectangles into crossed. The table itself is not changed.
        /// </summary>
        private void CrossedX(IGraph fGraph, out int crossed)
        {
            crossed = 0;
            for (int infoTensorCount = 0; infoTensorCount < _addProp.LayoutTensor.XInfoTensor.Count; infoTensorCount++)
            {
                InfoArray infoTensor = _addProp.LayoutTensor.XInfoTensor[infoTensorCount] as InfoArray;
                foreach (RectangleF rect in infoTensor.InfoArrayList)
                {
                    // Local variables.
                    ArrayList spaceLinks = new ArrayList();

                    // Copied into a local list, so the removals below do not reach the shared
                    // table.
                    if (linksContainer.Contains(rect))
                        spaceLinks.AddRange((ArrayList)linksContainer[rect]);
                    else
                        continue;
                    if (spaceLinks.Count <= 1)
                        continue;

                    #region If find links that cross each other then move one of them outside of empty space

                    // Compares each link with every other link in the same rectangle.
                    for (int j1 = 0; j1 < spaceLinks.Count; j1++)
                    {
                        LinkInfo linkInfo = spaceLinks[j1] as LinkInfo;
                        ILink link = linkInfo._link;
                        for (int j2 = 0; j2 < spaceLinks.Count; j2++)
                        {
                            // if link is link itself go to next link in set,
                            LinkInfo tempLinkInfo = spaceLinks[j2] as LinkInfo;
                            ILink tempLink = tempLinkInfo._link;
                            // The same link can appear twice when two equal rectangles were filled
                            // separately; such pairs are skipped.
                            if (j2 == j1 || tempLink == link)
                                continue;

                            // if link intersects link in set then remove link from set and move it.
                            for (int k = 0; k < tempLink.Points.Count - 1; k++)
                            {
                                PointF pt1 = tempLink.Points[k];
                                PointF pt2 = tempLink.Points[k + 1];
                                // Bounding box of one segment, at least E wide and high, so that a
                                // purely horizontal or vertical segment still has area for the
                                // intersection test.
                                RectangleF newRect = new RectangleF(Math.Min(pt1.X, pt2.X),
                                    Math.Min(pt1.Y, pt2.Y), Math.Max(Math.Abs(pt2.X - pt1.X), Constants.E),
                                    Math.Max(Math.Abs(pt2.Y - pt1.Y), Constants.E));
                                // Skips segments whose two ends coincide.
                                if (newRect.Height <= Constants.E && newRect.Width <= Constants.E)
                                    continue;

                                // A crossing is counted once and the crossing link leaves the
                                // local list, so it is not counted again against the rest. j1 is
                                // reset to 0, which the loop increment turns into 1.
                                if (link.Intersects(newRect))
                                {
                                    crossed++;
                                    spaceLinks.Remove(linkInfo);
                                    j1 = 0;
                                    break;
                                }
                            }
                        }

                    }
                    #endregion
                }
            }
        }
        /// <summary>
        /// Y-tensor counterpart of CrossedX: sums crossings among links sharing each Y rectangle
        /// into crossed.
        /// </summary>
        private void CrossedY(IGraph fGraph, out int crossed)
        {
            crossed = 0;
            for (int infoTensorCount = 0; infoTensorCount < _addProp.LayoutTensor.YInfoTensor.Count; infoTensorCount++)
            {
                InfoArray infoTensor = _addProp.LayoutTensor.YInfoTensor[infoTensorCount] as InfoArray;
                foreach (RectangleF rect in infoTensor.InfoArrayList)
                {
                    // Local variables.
                    ArrayList spaceLinks = new ArrayList();
                    // A local copy again, so the shared table keeps every entry for the split
                    // pass.
                    if (linksContainer.Contains(rect))
                        spaceLinks.AddRange((ArrayList)linksContainer[rect]);
                    else
                        continue;
                    if (spaceLinks.Count <= 1)
                        continue;

                    #region If find links that cross each other then move one of them outside of empty space
                    for (int j1 = 0; j1 < spaceLinks.Count; j1++)
                    {

                        LinkInfo linkInfo = spaceLinks[j1] as LinkInfo;
                        ILink link = linkInfo._link;
                        for (int j2 = 0; j2 < spaceLinks.Count; j2++)
                        {
                            // if link is link itself go to next link in set,
                            LinkInfo tempLinkInfo = spaceLinks[j2] as LinkInfo;
                            ILink tempLink = tempLinkInfo._link;
                            if (j2 == j1 || tempLink == link)
                                continue;

                            // if link intersects link in set then remove link from set and move it.
                            for (int k = 0; k < tempLink.Points.Count - 1; k++)
                            {
                                PointF pt1 = tempLink.Points[k];
                                PointF pt2 = tempLink.Points[k + 1];
                                // Segment box padded to at least E in each dimension, as in
                                // CrossedX.
                                RectangleF newRect = new RectangleF(Math.Min(pt1.X, pt2.X),
                                    Math.Min(pt1.Y, pt2.Y), Math.Max(Math.Abs(pt2.X - pt1.X), Constants.E),
                                    Math.Max(Math.Abs(pt2.Y - pt1.Y), Constants.E));
                                if (newRect.Width <= Constants.E && newRect.Height <= Constants.E)
                                    continue;

                                // Same handling as in CrossedX: the crossing link is removed from
                                // the copy, counted once, and the outer index is reset.
                                if (link.Intersects(newRect))
                                {
                                    spaceLinks.Remove(linkInfo);
                                    j1 = 0;
                                    crossed++;
                                    break;
                                }
                            }

                        }

                    }
                    #endregion
                }
            }
        }
        /// <summary>
        /// For each X-tensor rectangle, swaps the X displacement of two links whose paths cross
        /// inside it. The intent is that the links change sides and stop crossing. Only links
        /// sharing a rectangle are compared.
        /// </summary>
        private void SplitX(IGraph fGraph)
        {
            // Local Variables.
            for (int infoTensorCount = 0; infoTensorCount < _addProp.LayoutTensor.XInfoTensor.Count; infoTensorCount++)
            {
                InfoArray infoTensor = _addProp.LayoutTensor.XInfoTensor[infoTensorCount] as InfoArray;

                foreach (RectangleF rect in infoTensor.InfoArrayList)
                {
                    // Local variables.
                    ArrayList spaceLinks = new ArrayList();

                    // Works on a copy; shrinking it below never changes linksContainer.
                    if (linksContainer.Contains(rect))
                        spaceLinks.AddRange((ArrayList)linksContainer[rect]);
                    else
                        continue;
                    int countLinksBefore = spaceLinks.Count;
                    if (spaceLinks.Count <= 1)
                        continue;
                    float disp1 = 0, disp2 = 0;
                    bool changed = false;
                    int counter = 0;
                    // charLink is tested against every segment of every other link in the
                    // rectangle.
                    for (int m = 0; m < spaceLinks.Count; m++)
                    {
                        counter++;
                        LinkInfo linkinfo1 = spaceLinks[m] as LinkInfo;
                        ILink charLink = linkinfo1._link;
                        int countPoint = charLink.Points.Count;
                        // charLink's current X offset within this rectangle, as computed by
                        // LinkInfo.
                        disp1 = linkinfo1.GetDisplacement(rect, "X");
                        for (int n = 0; n < spaceLinks.Count; n++)
                        {
                            LinkInfo linkInfo = spaceLinks[n] as LinkInfo;
                            ILink link = linkInfo._link;
                            if (n == m || link == charLink)
                                continue;

                            changed = false;
                            for (int i = 0; i < link.Points.Count - 1; i++)
                            {
                                PointF pt = link.Points[i];
                                PointF ptN = link.Points[i + 1];
                                // Bounding rectangle of the partner's segment, used for the
                                // intersection test.
                                RectangleF newRect = RectangleOperations.Segment(pt, ptN);
                                if (newRect.Height <= Constants.E && newRect.Width <= Constants.E)
                                    continue;

                                if (charLink.Intersects(newRect))
                                {
                                    disp2 = linkInfo.GetDisplacement(rect, "X");
                                    // Offsets that differ by less than one unit are not swapped,
                                    // because moving a link by that little would not separate the
                                    // two links.
                                    if (disp2 == disp1 || Math.Abs(disp2 - disp1) < 1)
                                        continue;

                                    // The swap: charLink takes the partner's offset and the
                                    // partner takes charLink's. disp1 then follows charLink's new
                                    // position for any later crossing.
                                    ChangeX(rect, linkinfo1, disp2);
                                    ChangeX(rect, linkInfo, disp1);
                                    disp1 = disp2;
                                    changed = true;
                                }
                            }
                        }
                        // A swapped link is removed from the local list so it is not swapped
                        // again, and the scan index is reset.
                        if (changed)
                        {
                            spaceLinks.Remove(linkinfo1);
                            m = 0;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Y counterpart of SplitX: swaps the Y displacements of crossing links inside each
        /// Y-tensor rectangle.
        /// </summary>
        private void SplitY(IGraph fGraph)
        {
            // Local Variables.
            for (int infoTensorCount = 0; infoTensorCount < _addProp.LayoutTensor.YInfoTensor.Count; infoTensorCount++)
            {
                // Local Variables.
                InfoArray infoTensor = _addProp.LayoutTensor.YInfoTensor[infoTensorCount] as InfoArray;
                foreach (RectangleF rect in infoTensor.InfoArrayList)
                {

                    // Local variables.
                    ArrayList spaceLinks = new ArrayList();

                    // Local copy of the rectangle's link list; removals stay local.
                    if (linksContainer.Contains(rect))
                        spaceLinks.AddRange((ArrayList)linksContainer[rect]);
                    else
                        continue;
                    int countLinksBefore = spaceLinks.Count;
                    if (spaceLinks.Count <= 1)
                        continue;
                    float disp1 = 0, disp2 = 0;
                    bool changed = false;

                    for (int m = 0; m < spaceLinks.Count; m++)
                    {
                        LinkInfo linkinfo1 = spaceLinks[m] as LinkInfo;
                        ILink charLink = linkinfo1._link;
                        disp1 = linkinfo1.GetDisplacement(rect, "Y");
                        for (int n = 0; n < spaceLinks.Count; n++)
                        {
                            LinkInfo linkInfo = spaceLinks[n] as LinkInfo;
                            ILink link = linkInfo._link;
                            if (n == m || link == charLink)
                                continue;

                            changed = false;
                            for (int i = 0; i < link.Points.Count - 1; i++)
                            {
                                PointF pt = link.Points[i];
                                PointF ptN = link.Points[i + 1];
                                // Segment rectangle of the partner link, checked against charLink
                                // below.
                                RectangleF newRect = RectangleOperations.Segment(pt, ptN);
                                if (newRect.Height <= Constants.E && newRect.Width <= Constants.E)
                                    continue;

                                if (charLink.Intersects(newRect))
                                {
                                    disp2 = linkInfo.GetDisplacement(rect, "Y");
                                    // Only exactly equal Y offsets are skipped here; there is no
                                    // one-unit tolerance as in SplitX.
                                    if (disp2 == disp1)
                                        continue;

                                    // Exchanges the two links' Y offsets, then carries charLink's
                                    // new offset forward in disp1.
                                    ChangeY(rect, linkinfo1, disp2);
                                    ChangeY(rect, linkInfo, disp1);
                                    disp1 = disp2;
                                    changed = true;
                                }
                            }
                        }
                        // Once a link has been swapped it is dropped from consideration, and the
                        // scan restarts near the front.
                        if (changed)
                        {
                            spaceLinks.Remove(linkinfo1);
                            m = 0;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Sets to x the X of a run of points of one link inside the rectangle, within [xFirst,
        /// xLast). Single-side self-loops are left alone. Returns whether any point changed.
        /// </summary>
        private bool ChangeX(RectangleF rect, LinkInfo lInfo, float x)
        {
            // Local variables.
            if (lInfo.IsSingleSideReflexive)
                return false;
            int first = lInfo.xFirst;
            int last = lInfo.xLast;
            bool retVal = false;

            // Forward walk for "Right" links. At each point inside the rectangle, the remembered X
            // (ini) identifies the vertical run to move: every later point up to xLast-1 with that
            // same X is set to x.
            if (lInfo._flag == "Right")
            {
                for (int i = first; i < last; i++)
                {
                    PointF pt = lInfo._link.Points[i];
                    float ini = pt.X;
                    if (RectangleOperations.ContainsPointF(rect, pt))
                    {
                        for (int j = i; j < last; j++)
                        {
                            pt = lInfo._link.Points[j];
                            // Exact float equality picks out points on the same vertical line,
                            // which the orthogonal routing keeps at identical X.
                            if (ini == pt.X)
                            {
                                pt.X = x;
                                lInfo._link.Points[j] = pt;
                                retVal = true;
                            }
                        }
                    }
                }
            }
            else
            {
                // Reverse walk for other links: it starts at xLast-1 and moves matching points
                // back down to xFirst.
                for (int i = last - 1; i >= first; i--)
                {
                    PointF pt = lInfo._link.Points[i];
                    float ini = pt.X;
                    if (RectangleOperations.ContainsPointF(rect, pt))
                    {
                        for (int j = i; j >= first; j--)
                        {
                            pt = lInfo._link.Points[j];
                            if (ini == pt.X)
                            {
                                pt.X = x;
                                lInfo._link.Points[j] = pt;
                                retVal = true;
                            }
                        }
                    }
                }
            }

            // False when no point of the link in [xFirst, xLast) lies inside the rectangle.
            return retVal;
        }


        /// <summary>
        /// Y counterpart of ChangeX: sets to y the Y of points in the rectangle that share the
        /// first matched point's Y, within [yFirst, yLast).
        /// </summary>
        private bool ChangeY(RectangleF rect, LinkInfo lInfo, float y)
        {
            // Local variables.
            if (lInfo.IsSingleSideReflexive)
                return false;
            int first = lInfo.yFirst;
            int last = lInfo.yLast;
            bool retVal = false;

            // "Right" links are walked forward from yFirst, others backward from yLast-1.
            if (lInfo._flag == "Right")
            {
                for (int i = first; i < last; i++)
                {
                    PointF pt = lInfo._link.Points[i];
                    float ini = pt.Y;
                    if (RectangleOperations.ContainsPointF(rect, pt))
                    {
                        for (int j = i; j < last; j++)
                        {
                            pt = lInfo._link.Points[j];
                            // Exact equality picks out points on the same horizontal line.
                            if (ini == pt.Y)
                            {
                                pt.Y = y;
                                lInfo._link.Points[j] = pt;
                                retVal = true;
                            }
                        }
                    }
                }
            }
            else
            {
                for (int i = last - 1; i >= first; i--)
                {
                    PointF pt = lInfo._link.Points[i];
                    float ini = pt.Y;
                    if (RectangleOperations.ContainsPointF(rect, pt))
                    {
                        for (int j = i; j >= first; j--)
                        {
                            pt = lInfo._link.Points[j];
                            if (ini == pt.Y)
                            {
                                pt.Y = y;
                                lInfo._link.Points[j] = pt;
                                retVal = true;
                            }
                        }
                    }
                }
            }

            // True if at least one point moved.
            return retVal;
        }

        /// <summary>
        /// Records in linksContainer, for each X-tensor rectangle, every link that has a segment
        /// lying inside it, together with the link's direction and, with fixed start points, the
        /// index range later passes may edit.
        /// </summary>
        private void FillRefineHashX(bool fixStartpts, IGraph fGraph)
        {
            // Process XInfoTensor
            foreach (InfoArray infoTensor in _addProp.LayoutTensor.XInfoTensor)
            {
                foreach (RectangleF rect in infoTensor.InfoArrayList)
                {

                    // Every link is tested against every rectangle, so the cost grows with
                    // rectangles × links × points.
                    foreach (ILink link in fGraph.Links)
                    {
                        // This variable will hold information about link.
                        // Left to right or right to left.
                        string flag = "";

                        int first = 0;
                        // The scan covers segments i to i+1 for i in [first, last).
                        int last = link.Points.Count - 1;
                        // If fix start points wee do not need to check segments that contains the starting and
                        // ending points.
                        if (fixStartpts)
                        {
                            // With fixed start points, the segments touching the first and last
                            // points are not considered, so a link is never recorded for a
                            // rectangle through its attached end segments alone.
                            first++;
                            last--;
                        }
                        for (int i = first; i < last; i++)
                        {
                            PointF pTotal = link.Points[i];
                            PointF p1 = link.Points[i + 1];
                            // Points segment of a link that is just after the first link point.

                            // Process empty spaces which are vertical lines
                            RectangleF rectVertical = RectangleOperations.Segment(pTotal, p1);
                            // Process empty spaces which are horizontal lines
                            if ((rectVertical.Width > Constants.E || rectVertical.Height > Constants.E) && RectangleOperations.ContainsSegment(rect, rectVertical))
                            {
                                // Check direction of link.
                                if (pTotal.Y <= p1.Y)
                                    flag = "Right";
                                else
                                    flag = "Reverse";

                                LinkInfo info = new LinkInfo(link, flag);

                                // With fixed start points the editable range narrows. If the first
                                // segment is not horizontal (Y differs) and the link has more than
                                // two points, editing starts at index 2. If the last segment is
                                // not horizontal, it ends at count-2. Example: 5 points with a
                                // vertical first segment give xFirst=2.
                                if (fixStartpts)
                                {
                                    int countPoints = link.Points.Count;
                                    if (link.Points[0].Y != link.Points[1].Y && countPoints > 2)
                                        info.xFirst = 2;
                                    if (link.Points[countPoints - 1].Y != link.Points[countPoints - 2].Y && countPoints > 2)
                                        info.xLast = countPoints - 2;
                                }

                                // Adds the entry under this rectangle's key. The break that
                                // follows records each link at most once per rectangle in one
                                // fill.
                                BendOperations.FillHash(linksContainer, rect, info);
                                break;
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Y counterpart of FillRefineHashX: records the links that have a segment inside each
        /// Y-tensor rectangle, with the direction taken from X and the yFirst/yLast edit range.
        /// </summary>
        private void FillRefineHashY(bool fixStartpts, IGraph fGraph)
        {
            // Process YInftoTensor
            foreach (InfoArray infoTensor in _addProp.LayoutTensor.YInfoTensor)
            {
                foreach (RectangleF rect in infoTensor.InfoArrayList)
                {

                    foreach (ILink link in fGraph.Links)
                    {
                        // This variable will hold information about link.
                        // Left to right or right to left.
                        string flag = "";
                        int first = 0;
                        // Points of a link that are processed now.
                        PointF p0;
                        //Points of a link that are just after p0.
                        PointF p1;
                        // Points segment of a link that is just after the first link point.
                        RectangleF rectSeg;
                        // Segments i to i+1 for i in [first, last) are tested.
                        int last = link.Points.Count - 1;
                        // If fix startpoints we do not need to check segments that contain infix, and last points.
                        if (fixStartpts)
                        {
                            // With fixed start points, the segments attached to the end points are
                            // excluded.
                            first += 1;
                            last -= 1;
                        }
                        for (int i = first; i < last; i++)
                        {
                            p0 = link.Points[i];
                            p1 = link.Points[i + 1];
                            rectSeg = RectangleOperations.Segment(p0, p1);
                            // The test requires a segment with length in some direction, fully
                            // inside the rectangle.
                            if ((rectSeg.Width > Constants.E || rectSeg.Height > Constants.E) && RectangleOperations.ContainsSegment(rect, rectSeg))
                            {
                                // Check direction of link.
                                if (p0.X <= p1.X)
                                    flag = "Right";
                                else
                                    flag = "Reverse";

                                LinkInfo info = new LinkInfo(link, flag);
                                // Narrows the Y edit range when the end segments are not vertical
                                // (X differs). Example: 4 points whose last segment is horizontal
                                // give yLast = 2.
                                if (fixStartpts)
                                {
                                    int countPoints = link.Points.Count;
                                    if (link.Points[0].X != link.Points[1].X && countPoints > 2)
                                        info.yFirst = 2;
                                    if (link.Points[countPoints - 1].X != link.Points[countPoints - 2].X && countPoints > 2)
                                        info.yLast = countPoints - 2;
                                }

                                // One entry per link per rectangle, because of the break below.
                                BendOperations.FillHash(linksContainer, rect, info);
                                break;
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Set the nearest node side middle point for start or end point of a link.
        /// </summary>
        /// <param name="link">ILink whose start(end) end point is computed.</param>
        /// <param name="hrzntl">Indicates if start or end point of a link is computed with horizontal orientation or vertical</param>
        /// <param name="strtPt">Indicates if start or end point of a link is computed</param>
        private void SetNearestPoint(ILink link, bool hrzntl, bool strtPt)
        {
            // for starting point.
            PointF current;
            // Between the two side midpoints, this picks the one nearer to the link's opposite end
            // and writes it as the start or end point.
            INode node;
            PointF pt1, pt2, pt;
            if (strtPt)
            {
                // Store current start point of a link.
                current = link.Points[0];
                // Store origin node of the link.
                node = link.Origin;
                // last point of link.
                pt = link.Points[link.Points.Count - 1];
            }
            else
            {
                // Store current end point of a link.
                current = link.Points[link.Points.Count - 1];
                // Store destination node of the link.
                node = link.Destination;
                // first point of link.
                pt = link.Points[0];
            }
            if (hrzntl)		// horizontal orientation.
            {
                // Horizontal orientation uses the left and right midpoints. Example: bounds Left
                // 0, Right 100, centre Y 50; with the other end at (300,80), (100,50) is nearer,
                // so the right side is chosen.
                pt1 = new PointF(node.Bounds.Left, node.Center.Y);
                pt2 = new PointF(node.Bounds.Right, node.Center.Y);
            }
            else			// vertical orientation
            {
                // Vertical orientation uses the bottom midpoint as pt1 and the top midpoint as
                // pt2.
                pt1 = new PointF(node.Center.X, node.Bounds.Bottom);
                pt2 = new PointF(node.Center.X, node.Bounds.Top);
            }

            // On equal distances the strict comparison picks pt2: the right side, or the top.
            if (PointOperations.PointsDistance(pt, pt1) < PointOperations.PointsDistance(pt, pt2))
                // replace start point or end point with pt1.
                SetLinkPoint(pt1, link, strtPt);
            else
                // replace start point or end point with pt2.
                SetLinkPoint(pt2, link, strtPt);
        }

        /// <summary>
        /// Writes pt over the link's first point when strtPt is set, otherwise over its last point;
        /// all other points stay as they are.
        /// </summary>
        private void SetLinkPoint(PointF pt, ILink link, bool strtPt)
        {
            if (strtPt)
                link.Points[0] = pt;
            else
                link.Points[link.Points.Count - 1] = pt;
        }
        /// <summary>
        /// Exposes the property object that the routing Arrange builds. Setting it has effect only
        /// until the next routing call, which replaces it.
        /// </summary>
        internal AdditionalGraphProperty AddtnlLayoutProperty
        {
            get { return _addProp; }
            set { _addProp = value; }
        }
        /// <summary>
        /// When set, the routing Arrange skips bending and only refines the existing link points.
        /// </summary>
        internal bool SplitOnly
        {
            get { return _splitOnly; }
            set { _splitOnly = value; }
        }
    }
}
