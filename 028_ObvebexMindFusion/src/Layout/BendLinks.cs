/*
 * Computes bend points for flow-layout links and writes each route through SetLinkProp.
 * SetLinkProp hands the list to the link and also keeps it under the runtime key LinkAllPoints,
 * which the link-level crossing check reads back. The constructor feeds the graph's nodes to an
 * ITensor and fills orderRules, mapping every ordered pair of the four directions to a bend-method
 * name. GetCurrentBendFnctn narrows the candidate directions, looks the pair up and dispatches
 * through BendWithCurrentFunction to a Simple* method. Each Simple* method falls back to a plain
 * bend when its key is not a Pair. Anchor positions along node edges come from the coordinate
 * helpers, which spread a node's related links evenly along a side.
 */
using System;
using System.Collections;
using System.Drawing;
using Obvebex.MindFusion.Graphs;
using PointF = System.Drawing.PointF;

namespace Obvebex.MindFusion.Layout
{
	/// <summary>
	/// Computes the bend points of the links of a flow layout.
	/// </summary>	
	internal class BendLinks
	{
        #region Fields.
        /// <summary>
        /// The tempnary graph used in handeling the cross links.
        /// </summary>
        internal IGraph tempGraph;
        /// <summary>
        /// Nodes of the graph.
        /// </summary>
        internal NodeCollection nodes;
        /// <summary>
        /// Links of the graph.
        /// </summary>
        internal LinkCollection links;

        /// <summary>
        /// Logic id of control-flow links. TakeAllSideLinks compares the text of each link's
        /// LogicID trait with it, so a control-flow link gets its own anchor instead of sharing a
        /// side with other links.
        /// </summary>
        internal string cntrlFlow;
        /// <summary>
        /// Layout orientation. It decides which node edge some routes end on, and whether anchors
        /// are counted from the left or top edge or from the right or bottom edge.
        /// </summary>
        internal SimpleOrientation _simpleOrntsn;

        /// <summary>
        /// Built in the constructor from the node list. Its TakeCrrntXVctr and TakeCrrntYVctr
        /// results supply the node arrays that crossing checks test a route against.
        /// </summary>
        internal ITensor _tensor;
        /// <summary>
        /// Filled by RuleManagment with direction-pair keys mapped to bend-method names;
        /// GetCurrentBendFnctn is its reader here.
        /// </summary>
        internal LayoutRules orderRules = new LayoutRules();
        /// <summary>
        /// Only read in this class: the OrderingRule entry, the per-LogicID directions and the
        /// StandardCall flag all come from here, so its owner must fill it before links are bent.
        /// </summary>
        internal LayoutRules flowRules = new LayoutRules();
        #endregion
        #region Constructor.
        /// <summary>
        /// Constructor of the class.
        /// </summary>
        /// <param name="igraph">Graph instance.</param>
        /// <param name="CntrlFlow">Logic id of the control flow links.</param>
        /// <param name="simpleOrntsn">Orientation of the layout.</param>
        internal BendLinks(IGraph igraph, string CntrlFlow, SimpleOrientation simpleOrntsn)
        {
            // The graph and its node and link collections are cached for the life of the object.
            tempGraph = igraph;
            nodes = igraph.Nodes;
            links = igraph.Links;
            cntrlFlow = CntrlFlow;
            _simpleOrntsn = simpleOrntsn;
            // FillGraphTensorCntrfd takes an ArrayList, so the node collection is copied into one
            // first.
            ArrayList nodeList = new ArrayList();
            foreach (INode node in nodes)
                nodeList.Add(node);

            // The tensor is filled once here; the crossing checks in the bend methods use whatever
            // it holds from this point.
            _tensor = new ITensor();
            _tensor.FillGraphTensorCntrfd(nodeList);

            // orderRules is filled here, and GetCurrentBendFnctn depends on these entries to pick
            // a bend method.
            RuleManagment();
        }
       
        #endregion
        #region Methods
       
        //ZType.
        internal void Y_ZType_Bend(ILink l, object bendPos)
        {
            // Builds a four-point vertical Z route: down from the upper node, across at a middle
            // height, then down into the lower node. The upper node by center Y is used as origin
            // so the geometry is always built top to bottom, and order records whether that
            // matches the link's own direction.
            ArrayList pts = new ArrayList();
            INode origin, destination;

            Order order = Order.Reverse;

            // Equal center Y falls into the else branch, so the ends swap and the list is reversed
            // at the end.
            if (l.Origin.Center.Y < l.Destination.Center.Y)
            {
                order = Order.Right;
                origin = l.Origin;
                destination = l.Destination;

            }
            else
            {
                destination = l.Origin;
                origin = l.Destination;

            }

            float Bend;
            // Only a boxed float is taken as the offset below the upper node; null or any other
            // type, including a boxed double or int, gives half the vertical gap. Example: upper
            // bottom 100 and lower top 160 give Bend 30, so the horizontal run sits at y 130.
            if (bendPos == null || (bendPos is float) == false)
                Bend = (destination.Bounds.Top - origin.Bounds.Bottom) / 2;
            else
                Bend = (float)bendPos;


            // The anchor X on each node comes from the link's place among that node's grouped
            // links, so parallel links leave a side at distinct points.
            float x1 = LinkXPointCoordnte(l, origin);
            float x2 = LinkXPointCoordnte(l, destination);

            // Traced with x1 40, x2 90 and the numbers above: (40,100), (40,130), (90,130),
            // (90,160).
            PointF start = new PointF(x1, origin.Bounds.Bottom);
            PointF end1 = new PointF(x1, origin.Bounds.Bottom + Bend);
            PointF end = new PointF(x2, origin.Bounds.Bottom + Bend);
            PointF endAgain = new PointF(x2, destination.Bounds.Top);
            pts.Add(start);
            pts.Add(end1);
            pts.Add(end);
            pts.Add(endAgain);



            // Reversing puts the point list back into the link's own origin-to-destination order
            // when the nodes were swapped.
            if (order == Order.Reverse)
                pts.Reverse();

            SetLinkProp(l, pts);
        }

        internal void X_ZType_Bend(ILink l, object bendPos)
        {
            // Horizontal counterpart of the Z route: out of the left node's right edge, a vertical
            // run Bend past that edge, then into the right node's left edge. The left node by
            // center X is the origin; equal X swaps the ends and the list is reversed.
            ArrayList pts = new ArrayList();
            INode origin, destination;
            Order order = Order.Reverse;

            if (l.Origin.Center.X < l.Destination.Center.X)
            {
                order = Order.Right;
                origin = l.Origin;
                destination = l.Destination;

            }
            else
            {
                destination = l.Origin;
                origin = l.Destination;
            }

            float Bend;
            // The default is half the horizontal gap. For example, a left node with right edge 100
            // and a right node with left edge 160 give 30, so the vertical run is at x 130.
            if (bendPos == null || (bendPos is float) == false)
                Bend = (destination.Bounds.Left - origin.Bounds.Right) / 2;
            else
                Bend = (float)bendPos;

            // y1 is the anchor on the destination side and y2 the anchor on the origin side; the
            // first two points share y2 and the last two share y1.
            float y1 = LinkYPointCoordnte(l, destination);
            float y2 = LinkYPointCoordnte(l, origin);

            PointF start = new PointF(origin.Bounds.Right, y2);
            PointF end1 = new PointF(origin.Bounds.Right + Bend, y2);
            PointF end = new PointF(origin.Bounds.Right + Bend, y1);
            PointF endAgain = new PointF(destination.Bounds.Left, y1);
            pts.Add(start);
            pts.Add(end1);
            pts.Add(end);
            pts.Add(endAgain);



            if (order == Order.Reverse)
                pts.Reverse();

            SetLinkProp(l, pts);
        }

        internal void Y_ZType_Bend(ILink l, object bendPos, OrderDirection nod)
        {

            /* Legaltabb ket bendpoint esete */
            INodeInfoArray arrAboveOrg = new INodeInfoArray();
            // The plain Z is routed first so that LinkAllPoints holds the route that the crossing
            // test below inspects. The later branches replace that route only when it hits a node.
            INodeInfoArray arrAboveDst = new INodeInfoArray();
            Y_ZType_Bend(l,bendPos);
            
            // o and d are chosen from the requested direction. For Upward, o is the lower node;
            // for Downward, the upper one. The list built from o is reversed when o is not the
            // link's origin. Any other direction keeps the link's own ends and order.
            INode o, d;
            Order order = Order.Right;
            if (nod==OrderDirection.Upward)
            {
                if (l.Origin.Bounds.Y > l.Destination.Bounds.Y)
                {
                    o = l.Origin; d = l.Destination;
                }
                else
                {
                    d = l.Origin; o = l.Destination;
                    order = Order.Reverse;
                }

            }
            else if (nod==OrderDirection.Downward)
            {
                if (l.Origin.Bounds.Y < l.Destination.Bounds.Y)
                {
                    o = l.Origin; d = l.Destination;
                }
                else
                {
                    d = l.Origin; o = l.Destination;
                    order = Order.Reverse;
                }

            }
            else
            {
                o = l.Origin; d = l.Destination;
            }




            // Without a node array for o, or when the plain Z meets no node in that array other
            // than the link's ends, the plain Z route is kept.
            bool original = _tensor.TakeCrrntXVctr(o, out arrAboveOrg);

            if (original)
            {
                //first foldered
                if (IsCrossed(l, arrAboveOrg.NodeArray))
                {
                    // Reroutes as an L: horizontally from o's side at o's center Y to d's center
                    // X, then vertically into d. The left edge is used when o lies right of d, and
                    // the right edge in the else branch.
                    ArrayList arr = new ArrayList();
                    if (o.Bounds.X > d.Bounds.X)
                    {

                        arr.Add(new PointF(o.Bounds.X, o.Center.Y));
                        arr.Add(new PointF(d.Center.X, o.Center.Y));

                        float fl;
                        // d is entered at its bottom edge when d is wholly above o, otherwise at
                        // its top edge.
                        if (d.Bounds.Bottom < o.Bounds.Y)
                            fl = d.Bounds.Bottom;
                        else
                            fl = d.Bounds.Top;

                        arr.Add(new PointF(d.Center.X, fl));
                        // This L is stored before the next test so that IsCrossed checks it rather
                        // than the plain Z.
                        SetLinkProp(l, arr);

                        INodeInfoArray arrDstBellowOrg;
                        

                        /* másodlagos törése */
                        if (_tensor.TakeCrrntXVctr(d, out arrAboveDst))
                        {
                            // If the L still hits a node in d's X array or in o's Y array, the
                            // route is rebuilt as the other L: vertical from o first, then
                            // horizontal into d's right edge (its left edge in the else branch).
                            if (IsCrossed(l, arrAboveDst.NodeArray)
                                || (_tensor.TakeCrrntYVctr(o, out arrDstBellowOrg) && IsCrossed(l, arrDstBellowOrg.NodeArray)))
                            {
                                // The route leaves o through its bottom when o is wholly above d,
                                // otherwise through its top.
                                if (o.Bounds.Bottom < d.Bounds.Y)
                                    fl = o.Bounds.Bottom;
                                else
                                    fl = o.Bounds.Top;
                                arr = new ArrayList();

                                arr.Add(new PointF(o.Center.X, fl));
                                arr.Add(new PointF(o.Center.X, d.Center.Y));
                                arr.Add(new PointF(d.Bounds.Right, d.Center.Y));
                            }
                        }
                    }
                    else
                    {

                        // Same first L as above, but leaving o's right edge because o is not to
                        // the right of d.
                        arr.Add(new PointF(o.Bounds.Right, o.Center.Y));
                        arr.Add(new PointF(d.Center.X, o.Center.Y));

                        float fl;
                        if (d.Bounds.Bottom < o.Bounds.Y)
                            fl = d.Bounds.Bottom;
                        else
                            fl = d.Bounds.Top;

                        arr.Add(new PointF(d.Center.X, fl));
                        SetLinkProp(l, arr);

                        /* másodlagos törése */
                        if (_tensor.TakeCrrntXVctr(d, out arrAboveDst))
                        {
                            INodeInfoArray arrDstBellowOrg;
                            // Same second test as in the first branch; a hit switches to the
                            // vertical-first L ending on d's left edge.
                            if (IsCrossed(l, arrAboveDst.NodeArray)
                                || (_tensor.TakeCrrntYVctr(o, out arrDstBellowOrg) && IsCrossed(l, arrDstBellowOrg.NodeArray)))
                            {
                                if (o.Bounds.Bottom < d.Bounds.Y)
                                    fl = o.Bounds.Bottom;
                                else
                                    fl = o.Bounds.Top;
                                arr = new ArrayList();

                                arr.Add(new PointF(o.Center.X, fl));
                                arr.Add(new PointF(o.Center.X, d.Center.Y));
                                arr.Add(new PointF(d.Bounds.Left, d.Center.Y));
                            }
                        }

                    }
                    // Restores the link's order and stores the final L. When the second test did
                    // not fire, this is the first L stored again after reversal.
                    if (order == Order.Reverse)
                        arr.Reverse();
                    SetLinkProp(l, arr);

                }
            }
            /* Legaltabb ket bendpoint */

        }

        internal void X_ZType_Bend(ILink l, object bendPos, OrderDirection nod)
        {
            
            INodeInfoArray arrAboveOrg = new INodeInfoArray();
            INodeInfoArray arrAboveDst = new INodeInfoArray();
            // Horizontal counterpart: the plain horizontal Z is laid first so the crossing tests
            // below have points to examine.
            X_ZType_Bend(l, bendPos);

            // For Leftward, o is the node further left; for Rightward, the node further right. The
            // reversal flag restores the link's direction afterwards, and any other direction
            // keeps the link's ends.
            INode o, d;
            Order order = Order.Right;
            if (nod == OrderDirection.Leftward)
            {
                if (l.Origin.Bounds.X < l.Destination.Bounds.X)
                {
                    o = l.Origin; d = l.Destination;
                }
                else
                {
                    d = l.Origin; o = l.Destination;
                    order = Order.Reverse;
                }

            }
            else if (nod == OrderDirection.Rightward)
            {
                if (l.Origin.Bounds.X > l.Destination.Bounds.X)
                {
                    o = l.Origin; d = l.Destination;
                }
                else
                {
                    d = l.Origin; o = l.Destination;
                    order = Order.Reverse;
                }

            }
            else
            {
                o = l.Origin; d = l.Destination;
            }


            // The first check here uses o's Y array, and the fallback check uses o's X array,
            // mirroring the vertical version.
            bool original = _tensor.TakeCrrntYVctr(o, out arrAboveOrg);
            
            
            //first foldered
            if (original)
            {
                if (IsCrossed(l, arrAboveOrg.NodeArray))
                {
                    ArrayList arr = new ArrayList();
                    // First L: vertical from o's top when o lies lower than d (from its bottom
                    // otherwise) to d's center Y, then horizontal into d's right edge if d is
                    // wholly left of o, else into its left edge.
                    if (o.Bounds.Y > d.Bounds.Y)
                    {

                        arr.Add(new PointF(o.Center.X, o.Bounds.Top));
                        arr.Add(new PointF(o.Center.X, d.Center.Y));
                        
                        float fl;
                        if (d.Bounds.Right < o.Bounds.X)
                            fl = d.Bounds.Right;
                        else
                            fl = d.Bounds.Left;

                        arr.Add(new PointF(fl, d.Center.Y));
                        SetLinkProp(l, arr);

                        INodeInfoArray arrDstBellowOrg;
                        /* másodlagos törése */
                        if (_tensor.TakeCrrntYVctr(d, out arrAboveDst))
                        {
                            if (IsCrossed(l, arrAboveDst.NodeArray)
                                || (_tensor.TakeCrrntXVctr(o, out arrDstBellowOrg) && IsCrossed(l, arrDstBellowOrg.NodeArray)))
                            {
                                // The second L starts horizontally from o's right edge if o is
                                // wholly left of d, else from its left edge, then drops vertically
                                // into d's bottom (its top in the else branch).
                                if (o.Bounds.Right < d.Bounds.X)
                                    fl = o.Bounds.Right;
                                else
                                    fl = o.Bounds.Left;
                                arr = new ArrayList();
                                arr.Add(new PointF(fl, o.Center.Y));
                                arr.Add(new PointF(d.Center.X, o.Center.Y));
                                arr.Add(new PointF(d.Center.X, d.Bounds.Bottom));
                            }
                        }
                    }
                    else
                    {
                        // o is at or above d here, so the first L leaves o's bottom edge.
                        arr.Add(new PointF(o.Center.X, o.Bounds.Bottom));
                        arr.Add(new PointF(o.Center.X, d.Center.Y));

                        float fl;
                        if (d.Bounds.Right < o.Bounds.X)
                            fl = d.Bounds.Right;
                        else
                            fl = d.Bounds.Left;

                        arr.Add(new PointF(fl, d.Center.Y));
                        SetLinkProp(l, arr);

                        /* másodlagos törése */

                        if (_tensor.TakeCrrntYVctr(d, out arrAboveDst))
                        {
                            INodeInfoArray arrDstBellowOrg;
                            if (IsCrossed(l, arrAboveDst.NodeArray)
                                || (_tensor.TakeCrrntXVctr(o, out arrDstBellowOrg) && IsCrossed(l, arrDstBellowOrg.NodeArray)))
                            {
                                if (o.Bounds.Right < d.Bounds.X)
                                    fl = o.Bounds.Right;
                                else
                                    fl = o.Bounds.Left;
                                arr = new ArrayList();
                                arr.Add(new PointF(fl, o.Center.Y));
                                arr.Add(new PointF(d.Center.X, o.Center.Y));
                                arr.Add(new PointF(d.Center.X, d.Bounds.Top));
                            }
                        }


                    }
                    // Reversal and final store work as in the vertical version.
                    if (order == Order.Reverse)
                        arr.Reverse();
                    SetLinkProp(l, arr);
                        

                }
            }
        }

        //GType.
        internal void RT_GType_Bend(ILink l, object bendPos)
        {
            // Single-bend L: horizontal from the left node's right edge at its center Y, then
            // vertical into the other node. The default offset puts the vertical leg at the
            // destination's center X. For example, origin right edge 100 and destination center
            // 220 give Bend 120, so the leg is at x 220.
            ArrayList pts = new ArrayList();
            INode origin, destination;
            Order order = Order.Reverse;
            if (l.Origin.Center.X < l.Destination.Center.X)
            {
                order = Order.Right;
                origin = l.Origin;
                destination = l.Destination;

            }
            else
            {
                destination = l.Origin;
                origin = l.Destination;
            }

            float Bend;
            if (bendPos == null || (bendPos is float) == false)
                Bend = destination.Center.X - origin.Bounds.Right;
            else
                Bend = (float)bendPos;

            
            PointF start = new PointF(origin.Bounds.Right, origin.Center.Y);
            PointF end1 = new PointF(origin.Bounds.Right + Bend, origin.Center.Y);
            PointF end2;
            // TopToBottom enters the destination from its top; any other orientation enters from
            // its bottom.
            if (_simpleOrntsn == SimpleOrientation.TopToBottom)
                end2 = new PointF(origin.Bounds.Right + Bend, destination.Bounds.Top);
            else
                end2 = new PointF(origin.Bounds.Right + Bend, destination.Bounds.Bottom);

            pts.Add(start);
            pts.Add(end1);
            pts.Add(end2);
            if (order == Order.Reverse)
                pts.Reverse();
            SetLinkProp(l, pts);
        }
        internal void LT_GType_Bend(ILink l, object bendPos)
        {
            // Mirror of the RT route: the right node is the origin and the route leaves its left
            // edge. The default Bend is negative; for example, origin left edge 300 and
            // destination center 180 give -120, so the leg is at x 180. This route always ends on
            // the destination's top.
            ArrayList pts = new ArrayList();
            INode origin, destination;
            Order order = Order.Reverse;
            if (l.Origin.Center.X > l.Destination.Center.X)
            {
                order = Order.Right;
                origin = l.Origin;
                destination = l.Destination;

            }
            else
            {
                destination = l.Origin;
                origin = l.Destination;
            }

            float Bend;
            if (bendPos == null || (bendPos is float) == false)
                Bend = destination.Center.X - origin.Bounds.Left;
            else
                Bend = (float)bendPos;


            PointF start = new PointF(origin.Bounds.Left, origin.Center.Y);
            PointF end1 = new PointF(origin.Bounds.Left + Bend, origin.Center.Y);
            PointF end2 = new PointF(origin.Bounds.Left + Bend, destination.Bounds.Top);
            pts.Add(start);
            pts.Add(end1);
            pts.Add(end2);
            if (order == Order.Reverse)
                pts.Reverse();
            SetLinkProp(l, pts);
        }
        



        internal void RD_GType_Bend(ILink l, object bendPos)
        {
            // Uses a straight YStrt route when the center-Y difference is below half the width
            // difference. For example, widths 120 and 80 give a limit of 20, so centers 10 apart
            // go straight. Equal widths give a limit of 0 and never take this branch.
            if (Math.Abs(l.Origin.Center.Y - l.Destination.Center.Y) < 
                Math.Abs(l.Origin.Bounds.Width-l.Destination.Bounds.Width)/2)
                YStrt(l);
            else
            {
                ArrayList pts = new ArrayList();
                INode origin, destination;
                Order order = Order.Reverse;
                // The left node is the origin; the horizontal leg leaves its right edge at a
                // spread Y anchor.
                if (l.Origin.Center.X < l.Destination.Center.X)
                {
                    order = Order.Right;
                    origin = l.Origin;
                    destination = l.Destination;

                }
                else
                {
                    destination = l.Origin;
                    origin = l.Destination;
                }

                float Bend;
                if (bendPos == null || (bendPos is float) == false)
                    Bend = destination.Center.X - origin.Bounds.Right;
                else
                    Bend = (float)bendPos;

                float by;
                // The destination is entered through its bottom when it sits higher than the
                // origin, otherwise through its top.
                if (destination.Center.Y < origin.Center.Y)
                    by = destination.Bounds.Bottom;
                else
                    by = destination.Bounds.Top;

                float Y = LinkYPointCoordnte(l, origin);
                PointF start = new PointF(origin.Bounds.Right, Y);
                PointF end1 = new PointF(origin.Bounds.Right + Bend, Y);
                PointF end2 = new PointF(origin.Bounds.Right + Bend, by);
                pts.Add(start);
                pts.Add(end1);
                pts.Add(end2);
                if (order == Order.Reverse)
                    pts.Reverse();
                SetLinkProp(l, pts);
            }
        }

        internal void LD_GType_Bend(ILink l, object bendPos)
        {
            // Uses a straight XStrt route when the center-X difference is below half the width
            // difference, the same test as the RD route with the axes swapped.
            if (Math.Abs(l.Origin.Center.X - l.Destination.Center.X) < 
                Math.Abs(l.Origin.Bounds.Width-l.Destination.Bounds.Width)/2)
                XStrt(l);
            else
            {
                ArrayList pts = new ArrayList();
                INode origin, destination;
                Order order = Order.Reverse;
                // In LeftToRight the right node is the origin and the route leaves its left edge.
                // In other orientations the left node is the origin and the route leaves its right
                // edge.
                if (_simpleOrntsn == SimpleOrientation.LeftToRight)
                {
                    if (l.Origin.Center.X > l.Destination.Center.X)
                    {
                        order = Order.Right;
                        origin = l.Origin;
                        destination = l.Destination;

                    }
                    else
                    {
                        destination = l.Origin;
                        origin = l.Destination;
                    }
                }
                else
                {
                    if (l.Origin.Center.X < l.Destination.Center.X)
                    {
                        order = Order.Right;
                        origin = l.Origin;
                        destination = l.Destination;

                    }
                    else
                    {
                        destination = l.Origin;
                        origin = l.Destination;
                    }
                }
                float Bend;
                if (bendPos == null || (bendPos is float) == false)
                {
                    // The default Bend brings the vertical leg to the destination's center X from
                    // whichever edge the route leaves.
                    if (_simpleOrntsn == SimpleOrientation.LeftToRight)
                        Bend = destination.Center.X - origin.Bounds.Left;
                    else
                        Bend = destination.Center.X - origin.Bounds.Right;
                }
                else
                    Bend = (float)bendPos;

                float by;
                if (destination.Center.Y < origin.Center.Y)
                    by = destination.Bounds.Bottom;
                else
                    by = destination.Bounds.Top;

                PointF start;
                PointF end1;
                PointF end2;

                // The signed anchor is nonzero only when the StandardCall rule is true; otherwise
                // Y is 0.
                float Y = LinkYPointCoordnte(l, origin, -1);
                if (_simpleOrntsn == SimpleOrientation.LeftToRight)
                {
                    start = new PointF(origin.Bounds.Left, Y);
                    end1 = new PointF(origin.Bounds.Left + Bend, Y);
                    end2 = new PointF(origin.Bounds.Left + Bend, by);
                }
                else
                {
                    start = new PointF(origin.Bounds.Right, Y);
                    end1 = new PointF(origin.Bounds.Right + Bend, Y);
                    end2 = new PointF(origin.Bounds.Right + Bend, by);
                }
                pts.Add(start);
                pts.Add(end1);
                pts.Add(end2);
                if (order == Order.Reverse)
                    pts.Reverse();
                SetLinkProp(l, pts);

            }
        }

        internal void LD_GType_Bend(ILink l, object bendPos2, object bendPos1)
        {
            // Five-point route with two offsets: out sideways by Bend2, vertically to a line Bend1
            // below the destination's bottom, across to the destination's X anchor, then into its
            // bottom. The origin is chosen as in the single-bend LD route.
            ArrayList pts = new ArrayList();
            INode origin, destination;
            Order order = Order.Reverse;
            if (_simpleOrntsn == SimpleOrientation.LeftToRight)
            {
                if (l.Origin.Center.X > l.Destination.Center.X)
                {
                    order = Order.Right;
                    origin = l.Origin;
                    destination = l.Destination;

                }
                else
                {
                    destination = l.Origin;
                    origin = l.Destination;
                }
            }
            else
            {
                if (l.Origin.Center.X < l.Destination.Center.X)
                {
                    order = Order.Right;
                    origin = l.Origin;
                    destination = l.Destination;

                }
                else
                {
                    destination = l.Origin;
                    origin = l.Destination;
                }
            }
            float Bend1;
            // The default Bend1 is half the gap between the origin's top and the destination's
            // bottom. For example, 180 and 100 give 40, so the crossing line is at y 140.
            if (bendPos1 == null || (bendPos1 is float) == false)
                Bend1 = (origin.Bounds.Top - destination.Bounds.Bottom) / 2;
            else
                Bend1 = (float)bendPos1;

            float Bend2;
            // The default Bend2 is half the distance from the origin's left edge to the
            // destination's center X, and it is also used when the route leaves the right edge.
            if (bendPos2 == null || (bendPos2 is float) == false)
                Bend2 = (destination.Center.X - origin.Bounds.Left) / 2;
            else
                Bend2 = (float)bendPos2;

            float x1 = LinkXPointCoordnte(l, destination);
            float y1 = LinkYPointCoordnte(l, origin);

            PointF Pt1;
            PointF Pt2;
            PointF Pt3;
            if (_simpleOrntsn == SimpleOrientation.LeftToRight)
            {
                Pt1 = new PointF(origin.Bounds.Left, y1);
                Pt2 = new PointF(origin.Bounds.Left + Bend2, y1);
                Pt3 = new PointF(origin.Bounds.Left + Bend2, destination.Bounds.Bottom + Bend1);
            }
            else
            {
                Pt1 = new PointF(origin.Bounds.Right, y1);
                Pt2 = new PointF(origin.Bounds.Right + Bend2, y1);
                Pt3 = new PointF(origin.Bounds.Right + Bend2, destination.Bounds.Bottom + Bend1);
            }
            PointF Pt4 = new PointF(x1, destination.Bounds.Bottom + Bend1);
            PointF Pt5 = new PointF(x1, destination.Bounds.Bottom);
            pts.Add(Pt1);
            pts.Add(Pt2);
            pts.Add(Pt3);
            pts.Add(Pt4);
            pts.Add(Pt5);
            if (order == Order.Reverse)
                pts.Reverse();
            SetLinkProp(l, pts);
        }

        internal void LT_GType_Bend(ILink l, object bendPos2, object bendPos1)
        {
            // Same five-point shape, with the right node as origin, center points as anchors, and
            // the route ending on the destination's top edge at its center X.
            ArrayList pts = new ArrayList();
            INode origin, destination;
            Order order = Order.Reverse;
            if (l.Origin.Center.X > l.Destination.Center.X)
            {
                order = Order.Right;
                origin = l.Origin;
                destination = l.Destination;

            }
            else
            {
                destination = l.Origin;
                origin = l.Destination;
            }
            float Bend1;
            if (bendPos1 == null || (bendPos1 is float) == false)
                Bend1 = (origin.Bounds.Top - destination.Bounds.Bottom) / 2;
            else
                Bend1 = (float)bendPos1;

            float Bend2;
            if (bendPos2 == null || (bendPos2 is float) == false)
                Bend2 = (destination.Center.X - origin.Bounds.Left) / 2;
            else
                Bend2 = (float)bendPos2;

            PointF Pt1 = new PointF(origin.Bounds.Left, origin.Center.Y);
            PointF Pt2 = new PointF(origin.Bounds.Left + Bend2, origin.Center.Y);
            PointF Pt3 = new PointF(origin.Bounds.Left + Bend2, destination.Bounds.Bottom + Bend1);
            PointF Pt4 = new PointF(destination.Center.X, destination.Bounds.Bottom + Bend1);
            PointF Pt5 = new PointF(destination.Center.X, destination.Bounds.Top);
            pts.Add(Pt1);
            pts.Add(Pt2);
            pts.Add(Pt3);
            pts.Add(Pt4);
            pts.Add(Pt5);
            if (order == Order.Reverse)
                pts.Reverse();
            SetLinkProp(l, pts);
        }
        internal void DL_GType_Bend(ILink l, object bendPos2, object bendPos1)
        {
            // The lower node by center Y is the origin. Points go out of its left edge, to a line
            // Bend1 from its top, back to its left edge, then to the destination's bottom, so the
            // last leg stays at the origin's left X. Bend1 is negative when the destination is
            // higher; for example, origin top 200 and destination bottom 120 give -40, so the line
            // is at y 160.
            ArrayList pts = new ArrayList();
            INode origin, destination;
            Order order = Order.Reverse;
            if (l.Origin.Center.Y > l.Destination.Center.Y)
            {
                order = Order.Right;
                origin = l.Origin;
                destination = l.Destination;

            }
            else
            {
                destination = l.Origin;
                origin = l.Destination;
            }
            float Bend1;
            if (bendPos1 == null || (bendPos1 is float) == false)
                Bend1 = (destination.Bounds.Bottom - origin.Bounds.Top) / 2;
            else
                Bend1 = (float)bendPos1;

            float Bend2;
            if (bendPos2 == null || (bendPos2 is float) == false)
                Bend2 = (destination.Center.X - origin.Bounds.Left) / 2;
            else
                Bend2 = (float)bendPos2;

            PointF Pt1 = new PointF(origin.Bounds.Left, origin.Center.Y);
            PointF Pt2 = new PointF(origin.Bounds.Left + Bend2, origin.Center.Y);
            PointF Pt3 = new PointF(origin.Bounds.Left + Bend2, origin.Bounds.Top + Bend1);
            PointF Pt4 = new PointF(origin.Bounds.Left, origin.Bounds.Top + Bend1);
            PointF Pt5 = new PointF(origin.Bounds.Left, destination.Bounds.Bottom);
            pts.Add(Pt1);
            pts.Add(Pt2);
            pts.Add(Pt3);
            pts.Add(Pt4);
            pts.Add(Pt5);
            if (order == Order.Reverse)
                pts.Reverse();
            SetLinkProp(l, pts);
        }

        internal void RT_GType_Bend(ILink l, object bendPos2, object bendPos1)
        {
            // The left node is the origin. The route leaves its right edge at a spread Y anchor
            // and ends at the destination's spread X anchor, entering from the top in TopToBottom
            // and from the bottom otherwise.
            ArrayList pts = new ArrayList();
            INode origin, destination;
            Order order = Order.Reverse;
            if (l.Origin.Center.X < l.Destination.Center.X)
            {
                order = Order.Right;
                origin = l.Origin;
                destination = l.Destination;

            }
            else
            {
                destination = l.Origin;
                origin = l.Destination;
            }
            float Bend1;
            // Bend1 is measured from the origin's top to the destination's bottom, but it is added
            // to the destination's top or bottom below, so its sign follows that gap.
            if (bendPos1 == null || (bendPos1 is float) == false)
                Bend1 = (destination.Bounds.Bottom - origin.Bounds.Top) / 2;
            else
                Bend1 = (float)bendPos1;

            float Bend2;
            if (bendPos2 == null || (bendPos2 is float) == false)
                Bend2 = (destination.Center.X - origin.Bounds.Right) / 2;
            else
                Bend2 = (float)bendPos2;

            float x1 = LinkXPointCoordnte(l, destination);
            float y1 = LinkYPointCoordnte(l, origin);
            PointF Pt1 = new PointF(origin.Bounds.Right, y1);
            PointF Pt2 = new PointF(origin.Bounds.Right + Bend2, y1);
            PointF Pt3;
            PointF Pt4;
            PointF Pt5;
            if (_simpleOrntsn == SimpleOrientation.TopToBottom)
            {
                Pt3 = new PointF(origin.Bounds.Right + Bend2, destination.Bounds.Top + Bend1);
                Pt4 = new PointF(x1, destination.Bounds.Top + Bend1);
                Pt5 = new PointF(x1, destination.Bounds.Top);
            }
            else
            {
                Pt3 = new PointF(origin.Bounds.Right + Bend2, destination.Bounds.Bottom + Bend1);
                Pt4 = new PointF(x1, destination.Bounds.Bottom + Bend1);
                Pt5 = new PointF(x1, destination.Bounds.Bottom);
            }
            pts.Add(Pt1);
            pts.Add(Pt2);
            pts.Add(Pt3);
            pts.Add(Pt4);
            pts.Add(Pt5);
            if (order == Order.Reverse)
                pts.Reverse();
            SetLinkProp(l, pts);
        }
        internal void TR_GType_Bend(ILink l, object bendPos2, object bendPos1)
        {
            // Right-side twin of the DL route: the lower node is the origin, and the route leaves
            // and returns along the origin's right edge before rising to the destination's bottom.
            ArrayList pts = new ArrayList();
            INode origin, destination;
            Order order = Order.Reverse;
            if (l.Origin.Center.Y > l.Destination.Center.Y)
            {
                order = Order.Right;
                origin = l.Origin;
                destination = l.Destination;

            }
            else
            {
                destination = l.Origin;
                origin = l.Destination;
            }
            float Bend1;
            if (bendPos1 == null || (bendPos1 is float) == false)
                Bend1 = (destination.Bounds.Bottom - origin.Bounds.Top) / 2;
            else
                Bend1 = (float)bendPos1;

            float Bend2;
            if (bendPos2 == null || (bendPos2 is float) == false)
                Bend2 = (destination.Center.X - origin.Bounds.Right) / 2;
            else
                Bend2 = (float)bendPos2;
            PointF Pt1 = new PointF(origin.Bounds.Right, origin.Center.Y);
            PointF Pt2 = new PointF(origin.Bounds.Right + Bend2, origin.Center.Y);
            PointF Pt3 = new PointF(origin.Bounds.Right + Bend2, origin.Bounds.Top + Bend1);
            PointF Pt4 = new PointF(origin.Bounds.Right, origin.Bounds.Top + Bend1);
            PointF Pt5 = new PointF(origin.Bounds.Right, destination.Bounds.Bottom);
            pts.Add(Pt1);
            pts.Add(Pt2);
            pts.Add(Pt3);
            pts.Add(Pt4);
            pts.Add(Pt5);
            if (order == Order.Reverse)
                pts.Reverse();
            SetLinkProp(l, pts);
        }



        internal void YStrt(ILink l)
        {
            // Straight horizontal route at the origin's center Y, from the left node's right edge
            // to the right node's left edge. The midpoint is inserted twice, giving four points
            // with the middle two equal; for example, ends at x 100 and 160 give two points at x
            // 130.
            ArrayList pts = new ArrayList();
            INode origin, destination;
            Order order = Order.Reverse;
            if (l.Origin.Center.X < l.Destination.Center.X)
            {
                order = Order.Right;
                origin = l.Origin;
                destination = l.Destination;

            }
            else
            {
                destination = l.Origin;
                origin = l.Destination;
            }
            PointF start = new PointF(origin.Bounds.Right, origin.Center.Y);
            PointF end = new PointF(destination.Bounds.Left, origin.Center.Y);
            pts.Add(start);
            pts.Add(end);
            if (order == Order.Reverse)
                pts.Reverse();
            // The midpoint is taken after reversal from whichever end now comes first; being
            // halfway, it is the same either way.
            PointF start1 = (PointF)pts[0];
            PointF end1 = (PointF)pts[1];
            PointF middlePt = new PointF(start1.X + (end1.X - start1.X) / 2, start1.Y);
            pts.Insert(1, middlePt);
            pts.Insert(2, middlePt);

            SetLinkProp(l, pts);
        }
        internal void XStrt(ILink l)
        {
            // Vertical counterpart: the upper node by center Y is the origin. The line runs at its
            // center X from its bottom to the other node's top, and the doubled midpoint gives
            // four points.
            ArrayList pts = new ArrayList();
            INode origin, destination;
            Order order = Order.Reverse;
            if (l.Origin.Center.Y < l.Destination.Center.Y)
            {
                order = Order.Right;
                origin = l.Origin;
                destination = l.Destination;

            }
            else
            {
                destination = l.Origin;
                origin = l.Destination;
            }
            PointF start = new PointF(origin.Center.X, origin.Bounds.Bottom);
            PointF end = new PointF(origin.Center.X, destination.Bounds.Top);
            pts.Add(start);
            pts.Add(end);
            if (order == Order.Reverse)
                pts.Reverse();
            PointF start1 = (PointF)pts[0];
            PointF end1 = (PointF)pts[1];
            PointF middlePt = new PointF(start1.X, start1.Y + (end1.Y - start1.Y) / 2);
            pts.Insert(1, middlePt);
            pts.Insert(2, middlePt);

            SetLinkProp(l, pts);
        }

        internal void YStrtAddBend(ILink l, float bend)
        {
            // Detours a same-row link around nodes lying between its ends. Without a Y array for
            // the origin, or when the origin and destination sit next to each other in that array
            // after sorting by X center, a straight YStrt route is used.
            INodeInfoArray arr = new INodeInfoArray();
            if (!_tensor.TakeCrrntYVctr(l.Origin, out arr))
            {
                YStrt(l);
                return;
            }
            // Sorting makes neighbours in the array neighbours in space, which the index test in
            // IsCrossed relies on.
            arr.NodeArray.Sort(new XBoundsCenterComparer());
            if (!IsCrossed(l.Origin, l.Destination, arr.NodeArray))
            {
                YStrt(l);
                return;
            }
           
            object ord;
            // The ordering rule defaults to an empty string here, so without an entry neither
            // connector-rules test can match.
            string orderingRule = "";
            if (flowRules.GetLayoutRule(FlowLayoutTraits.OrderingRule, out ord))
                orderingRule = ord.ToString();
            ArrayList pts = new ArrayList();
            // The route goes below both nodes when connector rules give this link's logic id
            // Downward or NotSpecified, or when the origin is right of the destination and no
            // per-link rule applies. Rule values for a logic id are cast to OrderDirection, so
            // they must be stored as that type.
            if (orderingRule == PreferredRules.ConnectorRules.ToString() && l.Traits.Contains(FlowLayoutTraits.LogicID)
                && flowRules.GetLayoutRule(l.Traits[FlowLayoutTraits.LogicID].ToString(), out ord) &&
                ((OrderDirection)ord == OrderDirection.Downward
                || (OrderDirection)ord == OrderDirection.NotSpecified)
                ||
                (l.Origin.Center.X > l.Destination.Center.X &&
                ((orderingRule != PreferredRules.ConnectorRules.ToString()) ||
                (orderingRule == PreferredRules.ConnectorRules.ToString() &&
                 l.Traits.Contains(FlowLayoutTraits.LogicID)
                && !flowRules.GetLayoutRule(l.Traits[FlowLayoutTraits.LogicID].ToString(), out ord))))
                )
            {
                // The horizontal leg runs bend below the lower of the two bottoms; for example,
                // bottoms 200 and 240 with bend 20 give y 260.
                float BelowY = Math.Max(l.Origin.Bounds.Bottom, l.Destination.Bounds.Bottom);
                
                pts.Add(new PointF(l.Origin.Center.X, l.Origin.Bounds.Bottom));
                pts.Add(new PointF(l.Origin.Center.X, BelowY + bend));
                pts.Add(new PointF(l.Destination.Center.X, BelowY + bend));
                pts.Add(new PointF(l.Destination.Center.X, l.Destination.Bounds.Bottom));
            }
            else if (
                (orderingRule == PreferredRules.ConnectorRules.ToString() && l.Traits.Contains(FlowLayoutTraits.LogicID) &&
                flowRules.GetLayoutRule(l.Traits[FlowLayoutTraits.LogicID].ToString(), out ord) &&
                ((OrderDirection)ord == OrderDirection.Upward ||
                (OrderDirection)ord == OrderDirection.Rightward)) ||
                (orderingRule != PreferredRules.ConnectorRules.ToString() || (orderingRule == PreferredRules.ConnectorRules.ToString() &&
                 l.Traits.Contains(FlowLayoutTraits.LogicID) && !flowRules.GetLayoutRule(l.Traits[FlowLayoutTraits.LogicID].ToString(), out ord))))
            {
                // Otherwise the leg runs bend above the higher top; for example, tops 50 and 80
                // with bend 20 give y 30. A Leftward rule, or a connector-rules link with no
                // LogicID trait, matches neither branch and gets an empty point list.
                float AboveY = Math.Min(l.Origin.Bounds.Top, l.Destination.Bounds.Top);
                
                pts.Add(new PointF(l.Origin.Center.X, l.Origin.Bounds.Top));
                pts.Add(new PointF(l.Origin.Center.X, AboveY - bend));
                pts.Add(new PointF(l.Destination.Center.X, AboveY - bend));
                pts.Add(new PointF(l.Destination.Center.X, l.Destination.Bounds.Top));
            }

            SetLinkProp(l, pts);

        }
        internal void XStrtAddBend(ILink l, float bend)
        {

            // Vertical counterpart for a same-column link. Without an X array for the origin, or
            // when the ends are neighbours after sorting by Y center, XStrt is used.
            INodeInfoArray arr = new INodeInfoArray();
            if (!_tensor.TakeCrrntXVctr(l.Origin, out arr))
            {
                XStrt(l);
                return;
            }
            arr.NodeArray.Sort(new YBoundsCenterComparer());
            if (!IsCrossed(l.Origin, l.Destination, arr.NodeArray))
            {
                XStrt(l);
                return;
            }
            object ord;
            string orderingRule = "";
            if (flowRules.GetLayoutRule(FlowLayoutTraits.OrderingRule, out ord))
                orderingRule = ord.ToString();
            ArrayList pts = new ArrayList();
            // The detour goes left of both nodes for Downward or NotSpecified connector rules, or
            // when the origin is above the destination and no per-link rule applies. Rightward or
            // Upward rules, or no applicable rule otherwise, send it to the right.
            if (orderingRule == PreferredRules.ConnectorRules.ToString() && l.Traits.Contains(FlowLayoutTraits.LogicID)
                && flowRules.GetLayoutRule(l.Traits[FlowLayoutTraits.LogicID].ToString(), out ord) &&
                ((OrderDirection)ord == OrderDirection.NotSpecified || (OrderDirection)ord == OrderDirection.Downward)
                ||
                (l.Origin.Center.Y < l.Destination.Center.Y &&
                ((orderingRule != PreferredRules.ConnectorRules.ToString()) ||
                (orderingRule == PreferredRules.ConnectorRules.ToString() &&
                 l.Traits.Contains(FlowLayoutTraits.LogicID)
                && !flowRules.GetLayoutRule(l.Traits[FlowLayoutTraits.LogicID].ToString(), out ord))))
                )
            {
                // The vertical leg runs bend left of the leftmost edge; for example, lefts 40 and
                // 60 with bend 10 give x 30.
                float min = Math.Min(l.Origin.Bounds.Left, l.Destination.Bounds.Left);
                pts.Add(new PointF(l.Origin.Bounds.Left, l.Origin.Center.Y));
                pts.Add(new PointF(min - bend, l.Origin.Center.Y));
                pts.Add(new PointF(min - bend, l.Destination.Center.Y));
                pts.Add(new PointF(l.Destination.Bounds.Left, l.Destination.Center.Y));
            }
            else if (
                (orderingRule == PreferredRules.ConnectorRules.ToString() && l.Traits.Contains(FlowLayoutTraits.LogicID) &&
                flowRules.GetLayoutRule(l.Traits[FlowLayoutTraits.LogicID].ToString(), out ord) &&
                ((OrderDirection)ord == OrderDirection.Rightward ||
                (OrderDirection)ord == OrderDirection.Upward)) ||
                (orderingRule != PreferredRules.ConnectorRules.ToString() || (orderingRule == PreferredRules.ConnectorRules.ToString() &&
                 l.Traits.Contains(FlowLayoutTraits.LogicID) && !flowRules.GetLayoutRule(l.Traits[FlowLayoutTraits.LogicID].ToString(), out ord))))
            {
                // The leg runs bend right of the rightmost edge. A Leftward rule, or a
                // connector-rules link without LogicID, reaches neither branch and stores an empty
                // list.
                float max = Math.Max(l.Origin.Bounds.Right, l.Destination.Bounds.Right);
                
                pts.Add(new PointF(l.Origin.Bounds.Right, l.Origin.Center.Y));
                pts.Add(new PointF(max + bend, l.Origin.Center.Y));
                pts.Add(new PointF(max + bend, l.Destination.Center.Y));
                pts.Add(new PointF(l.Destination.Bounds.Right, l.Destination.Center.Y));

            }

            SetLinkProp(l, pts);
        }


        internal void SimpleLD_GType_Bend(ILink l, object key)
        {
            // When key is a Pair, its first object names the origin's direction: Leftward keeps
            // the link's ends, and anything else swaps them and reverses the list at the end. A
            // key that is not a Pair falls back to the single-bend LD_GType_Bend.
            if (key != null && key is Pair)
            {
                float origin, origin1;
                float destination, destination1;
                INode o, d;
                Order order = Order.Right;
                if ((key as Pair).FirstObject.ToString() == OrderDirection.Leftward.ToString())
                {
                    o = l.Origin;
                    d = l.Destination;
                }
                else
                {
                    order = Order.Reverse;
                    o = l.Destination;
                    d = l.Origin;
                }
                // Three points: o's left edge at its spread Y anchor, across to d's spread X
                // anchor, then vertically to d's top or bottom.
                origin1 = LinkYPointCoordnte(l, o);
                origin = o.Bounds.Left;
                destination = LinkXPointCoordnte(l, d);
                // d is entered from the top when the second direction is Upward, or when the ends
                // were swapped and the first direction is Upward; otherwise it is entered from the
                // bottom.
                if ((key as Pair).SecondObject.ToString() == OrderDirection.Upward.ToString() || 
                    (order == Order.Reverse && (key as Pair).FirstObject.ToString() == OrderDirection.Upward.ToString()))
                    destination1 = d.Bounds.Top;
                else
                    destination1 = d.Bounds.Bottom;
                PointF Pt1 = new PointF(origin, origin1);
                PointF Pt2 = new PointF(destination, origin1);
                PointF Pt3 = new PointF(destination, destination1);
                ArrayList pts = new ArrayList();
                pts.Add(Pt1);
                pts.Add(Pt2);
                pts.Add(Pt3);

                if (order == Order.Reverse)
                    pts.Reverse();
                SetLinkProp(l, pts);
            }
            else
                LD_GType_Bend(l, null);
        }
        internal void SimpleRD_GType_Bend(ILink l, object key)
        {
            // Same as the LD version, but the route leaves o's right edge and keeps the link's
            // ends only when the first direction is Rightward. Keys that are not a Pair fall back
            // to RD_GType_Bend.
            if (key != null && key is Pair)
            {
                float origin, origin1;
                float destination, destination1;
                INode o, d;
                Order order = Order.Right;
                if ((key as Pair).FirstObject.ToString() == OrderDirection.Rightward.ToString())
                {
                    o = l.Origin;
                    d = l.Destination;
                }
                else
                {
                    order = Order.Reverse;
                    o = l.Destination;
                    d = l.Origin;
                }
                origin1 = LinkYPointCoordnte(l, o);
                origin = o.Bounds.Right;
                destination = LinkXPointCoordnte(l, d);
                if ((key as Pair).SecondObject.ToString() == OrderDirection.Upward.ToString() ||
                    (order==Order.Reverse && (key as Pair).FirstObject.ToString()==OrderDirection.Upward.ToString()))
                    destination1 = d.Bounds.Top;
                else
                    destination1 = d.Bounds.Bottom;
 
 
                PointF Pt1 = new PointF(origin, origin1);
                PointF Pt2 = new PointF(destination, origin1);
                PointF Pt3 = new PointF(destination, destination1);
                ArrayList pts = new ArrayList();
                pts.Add(Pt1);
                pts.Add(Pt2);
                pts.Add(Pt3);
                
                if (order == Order.Reverse)
                    pts.Reverse();
                SetLinkProp(l,pts);
            }
            else
                RD_GType_Bend(l, null);
        }

        internal void SimpleY_ZType_Bend(ILink l, object key)
        {
            // A Pair key gives a four-point vertical Z from o's bottom. A first direction of
            // Downward keeps the link's ends, and any other swaps them. Keys that are not a Pair
            // fall back to the plain vertical Z.
            if (key != null && key is Pair)
            {
                float origin, origin1;
                float destination, destination1;
                
                INode o, d;
                Order order = Order.Right;
                if ((key as Pair).FirstObject.ToString() == OrderDirection.Downward.ToString())
                {
                    o = l.Origin;
                    d = l.Destination;
                }
                else
                {
                    order = Order.Reverse;
                    o = l.Destination;
                    d = l.Origin;
                }
                // The route starts at o's bottom, and both vertical legs use spread X anchors on
                // their nodes.
                origin1 = o.Bounds.Bottom;
                origin = LinkXPointCoordnte(l, o);
                destination = LinkXPointCoordnte(l, d);
                if ((key as Pair).SecondObject.ToString() == OrderDirection.Upward.ToString() ||
                    (order == Order.Reverse && (key as Pair).FirstObject.ToString() == OrderDirection.Upward.ToString()))
                    destination1 = d.Bounds.Top;
                else
                    destination1 = d.Bounds.Bottom;
                
                
                // Half the gap from o's bottom to d's top; for example, 100 and 160 give 30, so
                // the horizontal run is at y 130. With the ends swapped the gap can be negative,
                // and the run then lies above o's bottom.
                float dX = (d.Bounds.Top - o.Bounds.Bottom ) / 2;
                PointF Pt1 = new PointF(origin, origin1);
                PointF Pt2 = new PointF(origin, origin1 + dX);
                PointF Pt3 = new PointF(destination, origin1 + dX);
                PointF Pt4 = new PointF(destination, destination1);
                ArrayList pts = new ArrayList();
                pts.Add(Pt1);
                pts.Add(Pt2);
                pts.Add(Pt3);
                pts.Add(Pt4);
                
                if (order == Order.Reverse)
                    pts.Reverse();
                SetLinkProp(l, pts);
            }
            else
                Y_ZType_Bend(l, null);
        }
        internal void SimpleX_ZType_Bend(ILink l, object key)
        {
            // Horizontal version: Rightward as the first direction keeps the link's ends. The
            // route leaves o's right edge at a spread Y anchor, and d is entered at its left edge
            // under the Leftward test below, else at its right edge.
            if (key != null && key is Pair)
            {
                float origin, origin1;
                float destination, destination1;
                
                INode o, d;
                Order order = Order.Right;
                if ((key as Pair).FirstObject.ToString() == OrderDirection.Rightward.ToString())
                {
                    o = l.Origin;
                    d = l.Destination;
                }
                else
                {
                    order = Order.Reverse;
                    o = l.Destination;
                    d = l.Origin;
                }
                origin = o.Bounds.Right;
                origin1 = LinkYPointCoordnte(l, o);
                destination1 = LinkYPointCoordnte(l, d);
                if ((key as Pair).SecondObject.ToString() == OrderDirection.Leftward.ToString() ||
                    (order == Order.Reverse && (key as Pair).FirstObject.ToString() == OrderDirection.Leftward.ToString()))
                    destination = d.Bounds.Left;
                else
                    destination = d.Bounds.Right;
                
                // Offset is half the gap from o's right to d's left, e.g. right 100, left 160 gives
                // 30 from o's right edge.
                float dX = (d.Bounds.Left - o.Bounds.Right) / 2;
                PointF Pt1 = new PointF(origin, origin1);
                PointF Pt2 = new PointF(origin + dX, origin1);
                PointF Pt3 = new PointF(origin + dX, destination1);
                PointF Pt4 = new PointF(destination, destination1);
                ArrayList pts = new ArrayList();
                pts.Add(Pt1);
                pts.Add(Pt2);
                pts.Add(Pt3);
                pts.Add(Pt4);
                
                if (order == Order.Reverse)
                    pts.Reverse();
                SetLinkProp(l, pts);
            }
            else
            {
                X_ZType_Bend(l, null);
            }
        }
        void RuleManagment()
        {
            // Registers 16 keys, one for every ordered pair of the four directions. Pairs mixing
            // Leftward with a vertical direction map to LD_GType_Bend, and Rightward with a
            // vertical direction to RD_GType_Bend. Two horizontal directions map to X_ZType_Bend,
            // and two vertical ones to Y_ZType_Bend. BendWithCurrentFunction matches the stored
            // names as text.
            object key;
            key = orderRules.BuildKey(OrderDirection.Leftward.ToString(), OrderDirection.Upward.ToString());
            orderRules.AddLayoutRule(key, "LD_GType_Bend");

            key = orderRules.BuildKey(OrderDirection.Leftward.ToString(), OrderDirection.Downward.ToString());
            orderRules.AddLayoutRule(key, "LD_GType_Bend");

            key = orderRules.BuildKey(OrderDirection.Downward.ToString(), OrderDirection.Leftward.ToString());
            orderRules.AddLayoutRule(key, "LD_GType_Bend");

            key = orderRules.BuildKey(OrderDirection.Upward.ToString(), OrderDirection.Leftward.ToString());
            orderRules.AddLayoutRule(key, "LD_GType_Bend");

            key = orderRules.BuildKey(OrderDirection.Rightward.ToString(), OrderDirection.Upward.ToString());
            orderRules.AddLayoutRule(key, "RD_GType_Bend");

            key = orderRules.BuildKey(OrderDirection.Rightward.ToString(), OrderDirection.Downward.ToString());
            orderRules.AddLayoutRule(key, "RD_GType_Bend");

            key = orderRules.BuildKey(OrderDirection.Downward.ToString(), OrderDirection.Rightward.ToString());
            orderRules.AddLayoutRule(key, "RD_GType_Bend");

            key = orderRules.BuildKey(OrderDirection.Upward.ToString(), OrderDirection.Rightward.ToString());
            orderRules.AddLayoutRule(key, "RD_GType_Bend");

            key = orderRules.BuildKey(OrderDirection.Rightward.ToString(), OrderDirection.Leftward.ToString());
            orderRules.AddLayoutRule(key, "X_ZType_Bend");

            key = orderRules.BuildKey(OrderDirection.Leftward.ToString(), OrderDirection.Rightward.ToString());
            orderRules.AddLayoutRule(key, "X_ZType_Bend");

            key = orderRules.BuildKey(OrderDirection.Leftward.ToString(), OrderDirection.Leftward.ToString());
            orderRules.AddLayoutRule(key, "X_ZType_Bend");

            key = orderRules.BuildKey(OrderDirection.Rightward.ToString(), OrderDirection.Rightward.ToString());
            orderRules.AddLayoutRule(key, "X_ZType_Bend");


            key = orderRules.BuildKey(OrderDirection.Downward.ToString(), OrderDirection.Upward.ToString());
            orderRules.AddLayoutRule(key, "Y_ZType_Bend");

            key = orderRules.BuildKey(OrderDirection.Upward.ToString(), OrderDirection.Downward.ToString());
            orderRules.AddLayoutRule(key, "Y_ZType_Bend");


            key = orderRules.BuildKey(OrderDirection.Upward.ToString(), OrderDirection.Upward.ToString());
            orderRules.AddLayoutRule(key, "Y_ZType_Bend");

            key = orderRules.BuildKey(OrderDirection.Downward.ToString(), OrderDirection.Downward.ToString());
            orderRules.AddLayoutRule(key, "Y_ZType_Bend");
        }
        internal bool GetCurrentBendFnctn(ILink l, object orgnPssblePos, object dstntnPssblepos)
        {
            // Returns false when either side gives no direction, and also when no direction pair
            // has a rule; true means a bend method was run on the link.
            if (orgnPssblePos == null || dstntnPssblepos == null)
                return false;
            
            string orPos = "";
            string destPos = "";
            object ruleValue;
            object key = null;
            ArrayList orgnPosList = new ArrayList();
            // A list holding both horizontal directions is narrowed by geometry: a destination
            // wholly right of the origin keeps Rightward, wholly left keeps Leftward, and
            // overlapping keeps the whole list. For example, origin X 0 to 100 and destination X
            // 150 leave only Rightward. A list holding both pairs is only narrowed horizontally.
            if (orgnPssblePos is ArrayList)
            {
                ArrayList posList = orgnPssblePos as ArrayList;
                if (posList.Contains(OrderDirection.Rightward) && posList.Contains(OrderDirection.Leftward))
                {
                    if (l.Destination.Bounds.X > l.Origin.Bounds.Right)
                        orgnPosList.Add(OrderDirection.Rightward);
                    else if (l.Destination.Bounds.Right < l.Origin.Bounds.X)
                        orgnPosList.Add(OrderDirection.Leftward);
                    else
                        orgnPosList.AddRange(posList);
                }
                else if (posList.Contains(OrderDirection.Upward) && posList.Contains(OrderDirection.Downward))
                {
                    if (l.Destination.Bounds.Top > l.Origin.Bounds.Bottom)
                        orgnPosList.Add(OrderDirection.Downward);
                    else if (l.Destination.Bounds.Bottom < l.Origin.Bounds.Top)
                        orgnPosList.Add(OrderDirection.Upward);
                    else
                        orgnPosList.AddRange(posList);
                }
                else
                    orgnPosList.AddRange(posList);
            }
            else
                orgnPosList.Add(orgnPssblePos.ToString());
            
            
            ArrayList destPosList = new ArrayList();
            // The destination side is narrowed the same way from the destination's view: an origin
            // wholly right of the destination keeps Rightward.
            if (dstntnPssblepos is ArrayList)
            {
                ArrayList posList = dstntnPssblepos as ArrayList;
                if (posList.Contains(OrderDirection.Rightward) && posList.Contains(OrderDirection.Leftward))
                {
                    if (l.Origin.Bounds.X > l.Destination.Bounds.Right)
                        destPosList.Add(OrderDirection.Rightward);
                    else if (l.Origin.Bounds.Right < l.Destination.Bounds.X)
                        destPosList.Add(OrderDirection.Leftward);
                    else
                        destPosList.AddRange(posList);
                }
                else if (posList.Contains(OrderDirection.Upward) && posList.Contains(OrderDirection.Downward))
                {
                    if (l.Origin.Bounds.Top > l.Destination.Bounds.Bottom)
                        destPosList.Add(OrderDirection.Downward);
                    else if (l.Origin.Bounds.Bottom < l.Destination.Bounds.Top)
                        destPosList.Add(OrderDirection.Upward);
                    else
                        destPosList.AddRange(posList);
                }
                else
                    destPosList.AddRange(posList);
            }
            else
                destPosList.Add(dstntnPssblepos.ToString());

            // Pairs are tried in list order, with origin directions in the outer loop, and the
            // first pair that has a rule is dispatched. Enum values and strings both reduce to the
            // same names through ToString.
            foreach (object op in orgnPosList)
            {
                orPos = op.ToString();
                foreach (object dp in destPosList)
                {
                    destPos = dp.ToString();
                    key = orderRules.BuildKey(orPos, destPos);
                    if (orderRules.GetLayoutRule(key, out ruleValue))
                        return BendWithCurrentFunction(l, key, ruleValue.ToString());
                }
            }
            return false;
        }
        
        internal bool BendWithCurrentFunction(ILink l, object key, string str)
        {
            // Maps a rule name to its Simple* method and passes the key on, so that method can
            // read the direction pair. Unknown names return false without touching the link.
            if (str == "LD_GType_Bend")
            {
                 SimpleLD_GType_Bend(l, key);
                 return true;
            }
            else if (str == "RD_GType_Bend")
            {
                SimpleRD_GType_Bend(l, key);
                return true;
            }
            else if (str == "Y_ZType_Bend")
            {
                SimpleY_ZType_Bend(l, key);
                return true;
            }
            else if (str == "X_ZType_Bend")
            {
                SimpleX_ZType_Bend(l, key);
                return true;
            }
            else
                return false;
        }
        
        
        private bool IsCrossed(INode o, INode d, ArrayList arr)
		{
            // Reports no crossing only when o and d sit at adjacent indices. A missing node has
            // index -1, so an absent o with d at index 0 also counts as adjacent, while both
            // absent give 0 and count as crossed.
            int org=arr.IndexOf(o);
            int dst=arr.IndexOf(d);
            if (Math.Abs(org-dst)==1)
                return false;
            return true;
		}
		private bool IsCrossed(RectangleF rf, INode o, INode d, ArrayList arr)
		{
            INode node;
            bool isIntersect=false;
            // Returns true if any node in arr other than the link's two ends intersects the
            // rectangle; the ends are skipped so a route is not flagged for meeting its own nodes.
            for (int i=0;i<arr.Count;++i)
            {
                node=(INode)arr[i];
                if (node==o || node==d)
                    continue;
                if (node.Bounds.IntersectsWith(rf))
                {
                    isIntersect=true;
                    break;
                }

            }
            return isIntersect;
		}
        private bool IsCrossed(ILink l, ArrayList arry)
		{
            ArrayList arrLnkPts=new ArrayList();
            // Reads the last route stored by SetLinkProp; if none is stored, it tests the straight
            // line between the two centers.
            if (!l.RuntimeData.Contains("LinkAllPoints"))
            {
                arrLnkPts.Add(l.Origin.Center);
                arrLnkPts.Add(l.Destination.Center);
            }
            else
                arrLnkPts=(ArrayList)l.RuntimeData["LinkAllPoints"];

            bool isIntersect=false;
            
            PointF lPointOne=(PointF)arrLnkPts[0];
            PointF lPointTwo;

            for (int i=1;i<arrLnkPts.Count;++i)
            {
                lPointTwo=(PointF)arrLnkPts[i];
                RectangleF rf=new RectangleF(0,0,0,0);
                // A segment within 2*Constants.E of horizontal or vertical becomes a rectangle 0.1
                // thick and 0.1 longer than the segment. A segment that is neither keeps the
                // zero-size rectangle at the origin.
                if (Math.Abs(lPointOne.Y-lPointTwo.Y)<=2*Constants.E)
                    rf=new RectangleF(Math.Min(lPointOne.X,lPointTwo.X),lPointOne.Y,Math.Abs(lPointTwo.X-lPointOne.X)+0.1f,0.1f);
                else if (Math.Abs(lPointOne.X-lPointTwo.X)<=2*Constants.E)
                    rf=new RectangleF(lPointOne.X,Math.Min(lPointOne.Y,lPointTwo.Y),0.1f,Math.Abs(lPointTwo.Y-lPointOne.Y)+0.1f);
                if (IsCrossed(rf, l.Origin, l.Destination, arry))
                {
                    isIntersect=true;
                    break;
                }
                // Segments are checked in order, and the first hit stops the scan.
                lPointOne=lPointTwo;
            }
            return isIntersect;
            
        }

        private ArrayList TakeAllSideLinks(INode inode, ILink l)
        {
            // Returns the sorted group of links at inode that share a side with l; the anchor
            // helpers use l's index in it. The ordering rule defaults to NodeRules here, and any
            // other rule returns a list holding only l, which centers the anchor.
            object ord;
            string orderingRule = PreferredRules.NodeRules.ToString();
            if (flowRules.GetLayoutRule(FlowLayoutTraits.OrderingRule, out ord))
                orderingRule = ord.ToString();

            if (orderingRule == PreferredRules.NodeRules.ToString())
            {
                object LogicIDObj = l.Traits[FlowLayoutTraits.LogicID];
                // A control-flow link is not grouped with others, so its anchor falls at the
                // node's middle; for example, one link over a width of 120 gives X + 60.
                if (LogicIDObj!=null && LogicIDObj.ToString() == cntrlFlow)
                {
                    ArrayList lArr = new ArrayList();
                    lArr.Add(l);
                    return lArr;
                }

                ArrayList semilevelLink = new ArrayList();
                // The nodes to keep apart come from the LEVEL_NEXT entry when it is present.
                // Otherwise LeftToRight layouts take the IN lists when inode is the upper end of
                // l, and the OUT lists when it is not.
                if (DataOperations.Get(inode, InternalKeys.LEVEL_NEXT, out ord))
                    semilevelLink = ord as ArrayList;
                else if (_simpleOrntsn == SimpleOrientation.LeftToRight)
                {

                    if ((inode == l.Origin && inode.Center.Y < l.Destination.Center.Y) ||
                        (inode == l.Destination && inode.Center.Y < l.Origin.Center.Y))
                    {
                        if (DataOperations.Get(inode, InternalKeys.SEMILEVEL_IN, out ord))
                            semilevelLink.AddRange(ord as ArrayList);

                        if (DataOperations.Get(inode, InternalKeys.LEVEL_IN, out ord))
                            semilevelLink.AddRange(ord as ArrayList);

                    }
                    else
                    {

                        if (DataOperations.Get(inode, InternalKeys.SEMILEVEL_OUT, out ord))
                            semilevelLink.AddRange(ord as ArrayList);

                        if (DataOperations.Get(inode, InternalKeys.LEVEL_OUT, out ord))
                            semilevelLink.AddRange(ord as ArrayList);

                    }
                }

                ArrayList arrIn = new ArrayList();
                ArrayList arrOut = new ArrayList();

                // A link whose LogicID is set and differs from cntrlFlow, and whose far end is not
                // in that list, joins arrIn; every other link, including those without a LogicID,
                // joins arrOut. Out-links are split by the same test using their destination.
                foreach (ILink lnk in inode.InLinks)
                {
                    object LogicIDObj2 = lnk.Traits[FlowLayoutTraits.LogicID];
                    if (LogicIDObj2 != null &&  LogicIDObj2.ToString() != cntrlFlow && !semilevelLink.Contains(lnk.Origin))
                        arrIn.Add(lnk);
                    else
                        arrOut.Add(lnk);
                }

                foreach (ILink lnk in inode.OutLinks)
                {

                    object LogicIDObj2 = lnk.Traits[FlowLayoutTraits.LogicID];
                    if (LogicIDObj2 != null && LogicIDObj2.ToString() != cntrlFlow && !semilevelLink.Contains(lnk.Destination))
                        arrIn.Add(lnk);
                    else
                        arrOut.Add(lnk);
                }

                // The group containing l is sorted with FlowLayout.LinkComparer. If l is in
                // neither group an empty list is returned, so callers find index -1.
                if (arrOut.Contains(l))
                {
                    arrOut.Sort(new FlowLayout.LinkComparer(inode, _simpleOrntsn));
                    return arrOut;
                }
                else if (arrIn.Contains(l))
                {
                    arrIn.Sort(new FlowLayout.LinkComparer(inode, _simpleOrntsn));
                    return arrIn;
                }
                else
                    return new ArrayList();
            }
            else
            {
                ArrayList arr= new ArrayList();
                arr.Add(l);
                return arr;
            }
        }
        
        private float LinkXPointCoordnte(ILink l, INode n)
        {
            
            // Spreads anchors evenly: index k of n links sits at (k+1)/(n+1) of the width. It
            // counts from the left in LeftToRight and TopToBottom, and from the right otherwise.
            // For example, X 0, width 120, three links and index 1 give 60; index 0 gives 30 from
            // the left or 90 from the right. A link missing from its group gets 0.
            ArrayList tempArr = TakeAllSideLinks(n, l);

            
            int startPoint=tempArr.IndexOf(l);
            if (startPoint >= 0)
            {
                if (_simpleOrntsn == SimpleOrientation.LeftToRight || _simpleOrntsn == SimpleOrientation.TopToBottom)
                    return n.Bounds.X + (startPoint + 1) * n.Bounds.Width / (tempArr.Count + 1);
                else
                    return n.Bounds.Right - (startPoint + 1) * n.Bounds.Width / (tempArr.Count + 1);
            }
            return 0;
        }
        
        private float LinkYPointCoordnte(ILink l, INode n)
        {
            // Same spreading along the height, counted from the top in LeftToRight and TopToBottom
            // and from the bottom otherwise; 0 when l is not in its group.
            ArrayList tempArr = TakeAllSideLinks(n, l);

            int startPoint=tempArr.IndexOf(l);
            if (startPoint >= 0)
            {
                if (_simpleOrntsn == SimpleOrientation.LeftToRight || _simpleOrntsn == SimpleOrientation.TopToBottom)
                    return n.Bounds.Y + (startPoint + 1) * n.Bounds.Height / (tempArr.Count + 1);
                else
                    return n.Bounds.Bottom - (startPoint + 1) * n.Bounds.Height / (tempArr.Count + 1);
            }
            return 0;
        }

        internal float LinkXPointCoordnte(ILink l, INode n, ArrayList nLinks)
        {
            // Overload for a link list supplied by the caller, measured from the left edge
            // whatever the orientation; 0 when l is not listed.
            int startPoint = nLinks.IndexOf(l);
            if (startPoint >= 0)
            {
                return n.Bounds.X + (startPoint + 1) * n.Bounds.Width / (nLinks.Count + 1);
            }
            return 0;
        }

        internal float LinkYPointCoordnte(ILink l, INode n, ArrayList nLinks)
        {
            // Height counterpart of the list overload, measured from the top edge; 0 when l is not
            // listed.
            int startPoint = nLinks.IndexOf(l);
            if (startPoint >= 0)
            {
                return n.Bounds.Y + (startPoint + 1) * n.Bounds.Height / (nLinks.Count + 1);
            }
            return 0;
        }

        
        private float LinkYPointCoordnte(ILink l, INode n, int sign)
        {
            // Runs only when flowRules holds StandardCall as true, and the stored value must be a
            // bool for the cast; otherwise it returns 0. It counts from the bottom edge scaled by
            // sign, or from the top in other orientations. For example, bottom 200, height 60, two
            // links, index 0 and sign -1 give 180.
            bool fl = false;
            object o;
            if (flowRules.GetLayoutRule("StandardCall", out o))
                fl = (bool)o;
            if (fl)
            {
                ArrayList tempArr = TakeAllSideLinks(n, l);


                int startPoint = tempArr.IndexOf(l);
                if (startPoint >= 0)
                {
                    if (_simpleOrntsn == SimpleOrientation.LeftToRight || _simpleOrntsn == SimpleOrientation.TopToBottom)
                        return n.Bounds.Bottom + sign * (startPoint + 1) * n.Bounds.Height / (tempArr.Count + 1);
                    else
                        return n.Bounds.Y - sign * (startPoint + 1) * n.Bounds.Height / (tempArr.Count + 1);
                }
            }
            return 0;
        }
        #endregion
        public void SetLinkProp(ILink l, ArrayList pts)
        {
            // Hands pts to the link and stores the same list object under LinkAllPoints, replacing
            // any earlier one; the link-level IsCrossed reads that entry on its next check.
            l.SetPoints(pts);
            if (l.RuntimeData.Contains("LinkAllPoints"))
                l.RuntimeData["LinkAllPoints"] = pts;
            else
                l.RuntimeData.Add("LinkAllPoints", pts);
        }
	}
}
