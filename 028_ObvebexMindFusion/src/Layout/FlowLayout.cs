/*
 * Lays out an IGraph's nodes as chains of groups, each opened by a node whose LogicID is a start
 * type and filled by recursive link walks up to the next border nodes. Arrange checks the rules,
 * clears node runtime keys, loads rule fields through RuleManagment, assigns nodes to lanes,
 * builds groups, places them through ArrangeGraphs and ArrangeSubGroup, lets the nested
 * EnlargeGraph push overlapping rows or columns apart, and straightens links. Methods share state
 * through node RuntimeData keys such as ordered, main_group and linked_to_othr_grp, and through
 * the scratch field obj. ReziseLanes, BendLinks and InsertDeleteNode work on the state a layout
 * leaves behind.
 */
using System;
using System.Collections;
using System.Drawing;

namespace Obvebex.MindFusion.Layout
{      
    /// <summary>
    /// Represents the flow layout algorithm.
    /// </summary>
    internal class FlowLayout
    {
        
        
        /// <summary>
        /// Groups built by DefineGroups in discovery order; Arrange later replaces the list with
        /// one ordered lane by lane, and ArrangeGraphs sorts it with GroupComparer.
        /// </summary>
        private ArrayList _graphGroups;
        /// <summary>
        /// Graph being laid out; it is also reached through the iGraph property, which
        /// CorrectDistances, InsertDeleteNode and the bending code read instead of this field.
        /// </summary>
        private IGraph _graph;
        /// <summary>
        /// Layout settings that several methods write back into: the second constructor and
        /// CorrectDistances enlarge the group offsets, and the six-argument OrderSubNodes doubles
        /// them for a while and then restores them.
        /// </summary>
        private FlowLayoutInfo _fInfo;
        /// <summary>
        /// Tensor taken over from BendLinks when links are bent; the layout itself builds its
        /// tensors inside EnlargeGraph instead.
        /// </summary>
        private ITensor _tensor;
        /// <summary>
        /// LogicID values admitted into groups under node rules; RuleManagment refills it from the
        /// start, end and first-level rule lists and leaves it empty under the other rule types.
        /// </summary>
        private ArrayList _possibleNodeLogic = new ArrayList();
        /// <summary>
        /// Receives the combined node list of each run of chained groups found by DefineGroups.
        /// </summary>
        private ArrayList _cnnctdGraph;
        /// <summary>
        /// RuntimeData keys that RemoveInternalKeys strips from every node before a fresh layout,
        /// so flags from an earlier run cannot leak into the next one.
        /// </summary>
        private ArrayList _internalKeys;
        /// <summary>
        /// LogicID values that open a group, read from the StartGroupNode rule by RuleManagment.
        /// </summary>
        private ArrayList strtNode_ls = new ArrayList();
        /// <summary>
        /// LogicID values that close a group, read from the EndGroupNode rule; filled only under
        /// node rules.
        /// </summary>
        private ArrayList endNode_ls = new ArrayList();
        /// <summary>
        /// Start types followed by end types; the traversals stop expanding when they reach a node
        /// whose LogicID is in this list.
        /// </summary>
        private ArrayList groupBorderNode_ls = new ArrayList();
        /// <summary>
        /// Nodes taking part in the current layout: the filtered graph nodes, or the nodes of all
        /// lanes when lanes exist.
        /// </summary>
        private ArrayList _nodes;
        /// <summary>
        /// Lanes supplied by the caller; both constructors start it empty.
        /// </summary>
        private ArrayList _lanes;
        private string _nonLogic;
        /// <summary>
        /// Scratch slot used as the out target of GetLayoutRule and DataOperations.Get in most
        /// methods; every such call overwrites it, so its value has to be read right after the call
        /// that filled it.
        /// </summary>
        private object obj;
        private Hashtable internalData = new Hashtable();
        /// <summary>
        /// Rule set that drives the layout; Arrange and RuleManagment reload it from the rules each
        /// time.
        /// </summary>
        private PreferredRules _ruleType;

        /// <summary>
        /// Main flow orientation, loaded from the MainConnectorOrientation rule with LeftToRight as
        /// the fallback. SetGraphTempOrnttn overwrites it while connector-typed nodes are ordered,
        /// and the new value stays after that.
        /// </summary>
        SimpleOrientation mcOrnttn = SimpleOrientation.None;
        /// <summary>
        /// LogicID of the links that form the main path inside a group; under connector rules it
        /// holds the text of the NotSpecified trait.
        /// </summary>
        string mainConnector = "NotSpecified";

        #region Construction
        /// <summary>
        /// Initializes a new instance of the FlowLayout class.
        /// </summary>
        [Access(AccessType.Public)]
        public FlowLayout()
        {
            // Builds an empty layout with default settings and connector rules preferred; the
            // graph to lay out is supplied later through Arrange.
            if (internalData == null)
                internalData = new Hashtable();
            _graphGroups = new ArrayList();
            _cnnctdGraph = new ArrayList();
            _nodes = new ArrayList();
            _lanes = new ArrayList();
            _fInfo = new FlowLayoutInfo();
            _tensor = new ITensor();
            _nonLogic = "NotSpecified";
            _internalKeys = new ArrayList();
            // Keys removed from every node by RemoveInternalKeys before a layout.
            _internalKeys.Add("ordered");
            _internalKeys.Add("main_group");
            _internalKeys.Add("56");
            _internalKeys.Add("35");
            _internalKeys.Add("linked_to_othr_grp");
            _internalKeys.Add("moved_distance");

            _possibleNodeLogic = new ArrayList();
            _ruleType = PreferredRules.ConnectorRules;
        }

        /// <summary>
        /// Initializes a new instance of the FlowLayout class.
        /// </summary>
        /// <param name="iGraph">The Graph that have to be laid out.</param>
        /// <param name="fInfo">Atributes that exist to produce layout.</param>
        [Access(AccessType.Public)]
        internal FlowLayout(IGraph iGraph, FlowLayoutInfo fInfo)
        {
            // Prepares a layout for a given graph. All graph nodes are copied into the node list,
            // and the width of the widest node is added to both group offsets of fInfo so groups
            // end up at least one node width further apart; a widest node of 80, for example,
            // turns a horizontal group offset of 40 into 120.
            _graphGroups = new ArrayList();
            _cnnctdGraph = new ArrayList();
            _graph = iGraph;
            _nodes = new ArrayList();
            float max = 0;
            // max ends as the largest node width, or 0 for a graph without nodes.
            foreach (INode node in _graph.Nodes)
            {
                _nodes.Add(node);
                if (node.Bounds.Width > max)
                    max = node.Bounds.Width;
            }

            _lanes = new ArrayList();
            _fInfo = fInfo;
            _fInfo.HorizontalGroupOffset += max;
            _fInfo.VerticalGroupOffset += max;
            _tensor = new ITensor();
            
            _nonLogic = "NotSpecified";
            _internalKeys = new ArrayList();
            _internalKeys.Add("ordered");
            _internalKeys.Add("main_group");
            _internalKeys.Add("56");
            _internalKeys.Add("35");
            _internalKeys.Add("linked_to_othr_grp");
            _internalKeys.Add("moved_distance");
            _possibleNodeLogic = new ArrayList();
            _ruleType = PreferredRules.ConnectorRules;
        }

        /// <summary>
        /// Removes every internal key from the node's RuntimeData; keys the node does not hold are
        /// simply not there to remove.
        /// </summary>
        private void RemoveInternalKeys(INode iNode)
        {
            foreach (object key in _internalKeys)
                iNode.RuntimeData.Remove(key);
        }

        /// <summary>
        /// Removes the internal keys except those listed in keys.
        /// </summary>
        private void RemoveInternalKeys(INode iNode, ArrayList keys)
        {
            foreach (object key in _internalKeys)
                if (!keys.Contains(key))
                    iNode.RuntimeData.Remove(key);
        }
        #endregion

        #region Operations

        /// <summary>
        /// Lay out the nodes of the graph
        /// </summary>
        /// <param name="iGraph">Graph to be laid out.</param>
        /// <param name="chngLaneDmnsns">Boolean parameter that set whether Lanes will be resized.</param>
        /// <returns>True if the flow layout is succesfully completed, false otherwise.</returns>
        [Access(AccessType.Public)]
        internal bool Arrange(IGraph iGraph, bool chngLaneDmnsns)
        {
            // Reuses the settings stored in this instance and reports no progress.
            return Arrange(iGraph, _fInfo, chngLaneDmnsns, null);
        }

        /// <summary>
        /// Lay out the nodes of the graph
        /// </summary>
        /// <param name="iGraph">Graph to be laid out.</param>
        /// <param name="fInfo">Atributes that exist to produce layout.</param>
        /// <param name="chngLaneDmnsns">Boolean parameter that set whether Lanes will be resized.</param>
        /// <param name="progress">Progress indicator object.</param>
        /// <returns>True if the flow layout is succesfully completed, false otherwise.</returns>
        public bool Arrange(IGraph iGraph, FlowLayoutInfo fInfo, bool chngLaneDmnsns, LayoutProgress progress)
        {
            // Returns false before touching the graph when the rules fail validation or, under
            // connector rules, when no connector rule is defined; after that it returns false only
            // when no node is left to lay out.
            bool ok = true;
            _fInfo = fInfo;          
            // Validation is skipped when no rule set is preferred.
            _ruleType = _fInfo.FlowLayoutRules.PreferredRules;
            if (_ruleType != PreferredRules.NonPriority)
                if (!_fInfo.FlowLayoutRules.ValidateRules(_fInfo.UsedKeys))
                    return false;
            
            if (_ruleType == PreferredRules.ConnectorRules)
            {
                // Under connector rules at least one name listed in Possible_ConnectorRules must
                // have a rule of its own. For example, with two names listed and neither defined,
                // cnt stays 0 and Arrange returns false.
                ArrayList possibleConnectorRules = new ArrayList();
                if (_fInfo.FlowLayoutRules.GetLayoutRule("Possible_ConnectorRules", out obj))
                    possibleConnectorRules.AddRange((ArrayList)obj);
                if (possibleConnectorRules.Count <= 0)
                    return false;
                int cnt = 0;
                foreach (string key in possibleConnectorRules)
                {
                    if (_fInfo.FlowLayoutRules.GetLayoutRule(key, out obj))
                        cnt++;
                }
                if (cnt == 0)
                    return false;
            }
            
            if (ok == true) 
            {
                _graph = iGraph;

                // Clears flags from any earlier layout so grouping starts from unmarked nodes.
                foreach (INode node in iGraph.Nodes)
                    RemoveInternalKeys(node);
               
                // Loads orientation, main connector and the start, end and admitted LogicID lists;
                // everything below reads these fields.
                RuleManagment();               

                bool vrtclGrpAlgnd = false;
                if (_fInfo.FlowLayoutRules.GetLayoutRule(FlowLayoutTraits.VerticalSubgroupsAlignment, out obj))
                    vrtclGrpAlgnd = (bool)obj;
                // Raises the group offsets to at least node distance plus the largest node size:
                // connector rules along both axes, node rules with vertical subgroup alignment
                // only along one axis, vertical for None and RightToLeft, horizontal otherwise.
                if (_ruleType == PreferredRules.ConnectorRules)
                    CorrectDistances("all");
                if (vrtclGrpAlgnd && _ruleType == PreferredRules.NodeRules)
                {
                    if (mcOrnttn == SimpleOrientation.None || mcOrnttn == SimpleOrientation.RightToLeft)                                       
                        CorrectDistances("vertical");                        
                    else
                        CorrectDistances("horizontal");
                        
                }
                // Rebuilds the node list. Because && binds before ||, connector rules admit every
                // node while node rules admit only nodes whose LogicID is in PossibleNodeLogic; a
                // node without LogicID is tested as an empty string.
                Nodes.Clear();
                NodeCollection iGraphNodes = (NodeCollection)_graph.Nodes.Clone();
                foreach (INode node in iGraphNodes)
                {
                    string currentLogic = "";
                    if (node.Traits.Contains(FlowLayoutTraits.LogicID))
                        currentLogic = node.Traits[FlowLayoutTraits.LogicID].ToString();

                    if (PossibleNodeLogic.Contains(currentLogic) && _ruleType == PreferredRules.NodeRules || _ruleType == PreferredRules.ConnectorRules)
                        _nodes.Add(node);
                }
              
                
                // Sorting first makes each lane's OrderNumber equal its position in the list,
                // which integer Lane traits are resolved against below.
                Lanes.Sort(new LaneComparer(mcOrnttn));               

                ArrayList rstOfNodes = (ArrayList)Nodes.Clone();
                
                for (int i = 0; i < Lanes.Count; i++)
                {
                    Lane l = (Lane)Lanes[i];
                    l.OrderNumber = i;
                }
                ArrayList forSrtng = new ArrayList();
                bool flag = false;
                
                // A node's Lane trait may hold a lane index or a Lane object; either form is
                // resolved to the sorted lane, the node is added to it and the trait is rewritten
                // to the Lane object. Unresolved nodes, including out-of-range indexes and nodes
                // already listed in that lane, go to forSrtng.
                foreach (INode node in rstOfNodes)
                {
                    flag = false;
                    obj = node.Traits[FlowLayoutTraits.Lane];
                    if (obj != null)
                    {
                        if (obj is int)
                        {
                            int laneNo = (int)obj;
                            // Indexes outside 0 to Lanes.Count - 1 are not resolved here and are
                            // left to the geometric fallback.
                            if (laneNo < Lanes.Count && laneNo >= 0)
                            {
                                if (!((Lane)Lanes[laneNo]).LaneNodes.Contains(node))
                                {
                                    ((Lane)Lanes[laneNo]).LaneNodes.Add(node);
                                    node.Traits[FlowLayoutTraits.Lane] = Lanes[laneNo];
                                    flag = true;
                                }
                            }
                        }
                        else if (obj is Lane && ((Lane)obj).OrderNumber >= 0 && ((Lane)obj).OrderNumber < Lanes.Count)
                        {
                            // A Lane object is matched through its OrderNumber, so it maps onto
                            // whichever sorted lane sits at that index.
                            int index = ((Lane)obj).OrderNumber;
                            if (!((Lane)Lanes[index]).LaneNodes.Contains(node))
                            {
                                ((Lane)Lanes[index]).LaneNodes.Add(node);
                                node.Traits[FlowLayoutTraits.Lane] = Lanes[index];
                                flag = true;
                            }
                        }
                    }
                    if (!flag)
                        forSrtng.Add(node);                    
                }
                // Geometric fallback: each remaining node joins every lane its bounds intersect,
                // so a node straddling two lanes is listed in both and its trait ends on the later
                // lane.
                foreach (Lane lane in _lanes)
                {
                    foreach (INode node in forSrtng)
                        if (!lane.LaneNodes.Contains(node) && lane.Bounds.IntersectsWith(node.Bounds))
                        {

                            node.Traits[FlowLayoutTraits.Lane] = lane;
                            lane.LaneNodes.Add(node);
                        }
                }
                
                // With lanes present the node list is rebuilt from lane membership, so nodes
                // outside every lane drop out of the layout and a node listed in two lanes appears
                // twice.
                bool lneMd = false;
                if (_lanes.Count > 0)
                {
                    _nodes = new ArrayList();
                    lneMd = true;
                }
                foreach (Lane l in _lanes)
                {
                    if (lneMd)
                        _nodes.AddRange(l.LaneNodes);
                }
                if (_nodes.Count > 0)
                {
                    // Grouping skips the position sort when lanes exist, which keeps the lane
                    // order built above.
                    SeparateGraphGroups(_graph, lneMd);
                    // Every node starts unplaced and unmoved; the placement steps flip ordered to
                    // Yes as they position nodes.
                    foreach (INode node in Nodes)
                    {
                        DataOperations.Set(node, "ordered", Moved.No);
                        DataOperations.Set(node, "moved_distance", 0);
                    }
                    // Groups are reordered lane by lane: each lane repeatedly takes the first
                    // remaining group whose start node lies in it. Groups left over match no lane;
                    // their nodes are flagged as already placed and the groups are dropped from
                    // GraphGroups, so the steps below leave them where they are.
                    if (_lanes.Count > 0)
                    {
                        Group group = new Group();
                        ArrayList crrntGraphGrps = (ArrayList)GraphGroups.Clone();
                        ArrayList orderedGraphGrps = new ArrayList();
                        foreach (Lane l in Lanes)
                            while (FindLaneProcess(crrntGraphGrps, l, out group))
                            {
                                crrntGraphGrps.Remove(group);
                                orderedGraphGrps.Add(group);
                            }
                        GraphGroups.Clear();

                        foreach (Group gr in crrntGraphGrps)
                        {
                            foreach (INode node in gr.Nodes)
                                DataOperations.Set(node, "ordered", Moved.Yes);
                        }
                        GraphGroups = orderedGraphGrps;                        
                    }
                    
                    // Places every group together with the groups chained from its end nodes.
                    ArrangeGraphs();

                    // Per lane, EnlargeGraph pushes apart overlapping rows or columns of the
                    // lane's nodes; its constructor re-sorts LaneNodes by Y center in place. Node
                    // rules spread only across the flow, connector rules along both axes.
                    foreach (Lane l in _lanes)
                    {
                        FlowLayout.EnlargeGraph enGraph = new FlowLayout.EnlargeGraph(l.LaneNodes, mainConnector, mcOrnttn);
                        if (_ruleType == PreferredRules.NodeRules)
                        {
                            if (mcOrnttn == SimpleOrientation.None || mcOrnttn == SimpleOrientation.RightToLeft)
                                enGraph.RearrangeInYDrctn(_fInfo.VerticalNodeDistance);                            
                            else if (mcOrnttn == SimpleOrientation.TopToBottom || mcOrnttn == SimpleOrientation.BottomToTop)
                                enGraph.RearrangeInXDrctn(_fInfo.HorizontalNodeDistance);                            
                        }
                        else if (_ruleType == PreferredRules.ConnectorRules)
                        {
                            enGraph.RearrangeInYDrctn(_fInfo.VerticalNodeDistance);                            
                            enGraph.RearrangeInXDrctn(_fInfo.HorizontalNodeDistance);
                        }
                       
                    }
                    
                    // Each link is reset to a straight two-point line between its node centers;
                    // bends are added later through BendLinks.
                    for (int i = 0; i < _graph.Links.Count; i++)
                    {
                        ArrayList points = new ArrayList();
                        ILink link = _graph.Links[i];
                        points.Add(new PointF(link.Origin.Center.X, link.Origin.Center.Y));
                        points.Add(new PointF(link.Destination.Center.X, link.Destination.Center.Y));
                        link.SetPoints(points);                        
                    }
                    return true;
                }
                else
                    return false;
            }
            else
                return false;
        }

        /// <summary>
        /// Makes sure groups are spaced at least one node distance plus the largest node size
        /// apart; offsets only grow. Example: HorizontalNodeDistance 20 and widest node 100 give
        /// 120, so a HorizontalGroupOffset of 50 becomes 120 while 150 stays. flag selects all,
        /// horizontal or vertical; a graph without nodes changes nothing.
        /// </summary>
        private void CorrectDistances(string flag)
        {
            if (iGraph.Nodes.Count > 0)
            {
                float hMax = iGraph.Nodes[0].Bounds.Width;
                float vMax = iGraph.Nodes[0].Bounds.Height;
                foreach (INode n in iGraph.Nodes)
                {
                    if (n.Bounds.Width > hMax)
                        hMax = n.Bounds.Width;
                    if (n.Bounds.Height > vMax)
                        vMax = n.Bounds.Height;
                }
                                
                float curHMax = _fInfo.HorizontalNodeDistance + hMax;
                float curVMax = _fInfo.VerticalNodeDistance + vMax;
                if (flag == "all" || flag == "horizontal")
                if (_fInfo.HorizontalGroupOffset < curHMax)
                    _fInfo.HorizontalGroupOffset = curHMax;
                if (flag == "all" || flag == "vertical")
                if (_fInfo.VerticalGroupOffset < curVMax)
                    _fInfo.VerticalGroupOffset = curVMax;

            }

        }
        /// <summary>
        /// Fits each lane around its nodes, stretches all lanes to a common span and stacks them
        /// one after another. Nothing happens when chngLaneDmnsns is false.
        /// </summary>
        public void ReziseLanes(bool chngLaneDmnsns)
        {
            if (chngLaneDmnsns)
            {
                // Connector rules reload the orientation and re-sort the lanes so the stacking
                // below follows their position order.
                if (_ruleType == PreferredRules.ConnectorRules)
                {
                    _fInfo.FlowLayoutRules.GetLayoutRule("MainConnectorOrientation", out obj);
                    if (obj is SimpleOrientation)
                        mcOrnttn = (SimpleOrientation)obj;
                    else
                        mcOrnttn = SimpleOrientation.LeftToRight;                 
                    
                    Lanes.Sort(new LaneComparer(mcOrnttn));                   
                }
                
                // Lanes holding nodes shrink or grow to their nodes plus LevelOffset on each side;
                // empty lanes collapse to a thickness of 0.1, in width for None and RightToLeft
                // and in height otherwise.
                foreach (Lane l in _lanes)
                    if (l.LaneNodes.Count > 0)
                        EnlargeLane(l);
                    else
                    {
                        if (mcOrnttn == SimpleOrientation.None || mcOrnttn == SimpleOrientation.RightToLeft)
                            l.Bounds = new RectangleF(l.Bounds.X, l.Bounds.Y, 0.1f, l.Bounds.Height);
                        else
                            l.Bounds = new RectangleF(l.Bounds.X, l.Bounds.Y, l.Bounds.Width, 0.1f);
                    }

                // Extents are seeded from the first lane that holds nodes; when no lane holds any,
                // all four stay 0.
                float max = 0;
                float min = 0;
                float maxV = 0;
                float minV = 0;
                if (_lanes.Count > 0)
                {
                    for (int i = 0; i < _lanes.Count; i++)
                    {
                        Lane l = (Lane)_lanes[i];
                        if (l.LaneNodes.Count > 0)
                        {
                            max = l.Bounds.Right;
                            min = l.Bounds.X;
                            maxV = l.Bounds.Bottom;
                            minV = l.Bounds.Y;
                            break;
                        }

                    }
                }

                // Only lanes holding nodes widen the common span. Horizontal orientations collect
                // the far right edge, vertical ones the bottom edge, and both collect the near
                // left and top edges.
                foreach (Lane l in _lanes)
                {
                    if (l.LaneNodes.Count == 0)
                        continue;
                    if (mcOrnttn == SimpleOrientation.None || mcOrnttn == SimpleOrientation.RightToLeft)
                    {
                        if (l.Bounds.Right > max)
                            max = l.Bounds.Right;
                        if (l.Bounds.X < min)
                            min = l.Bounds.X;
                        if (l.Bounds.Y < minV)
                            minV = l.Bounds.Y;
                    }
                    if (mcOrnttn == SimpleOrientation.TopToBottom || mcOrnttn == SimpleOrientation.BottomToTop)
                    {
                        if (l.Bounds.Bottom > maxV)
                            maxV = l.Bounds.Bottom;
                        if (l.Bounds.X < min)
                            min = l.Bounds.X;
                        if (l.Bounds.Y < minV)
                            minV = l.Bounds.Y;
                    }
                        
                }
                // Every lane, empty or not, is stretched to the common span along the flow.
                // Example with None: lanes spanning X 10 to 200 and 40 to 300 both become X 10
                // with width 290.
                foreach (Lane  l in _lanes)
                    if (mcOrnttn == SimpleOrientation.None || mcOrnttn == SimpleOrientation.RightToLeft)
                        l.Bounds = new RectangleF(min, l.Bounds.Y, Math.Abs(max - min), l.Bounds.Height);
                    else
                        if (mcOrnttn == SimpleOrientation.TopToBottom || mcOrnttn == SimpleOrientation.BottomToTop)
                        l.Bounds = new RectangleF(l.Bounds.X, minV, l.Bounds.Width, Math.Abs(maxV - minV));
                // Stacking: the first lane stays, each next lane is moved to start LaneDistance
                // past the end of the one before, and its nodes move with it. Example: lane 0
                // bottom 200, LaneDistance 10 and lane 1 top 180 give delta 30, so lane 1 and its
                // nodes move down 30.
                Lane prvLane = new Lane();
                float lnPos = 0;
                Lane crrLane = new Lane();
                if (_lanes.Count > 0)
                {
                    crrLane = (_lanes[0] as Lane);
                    if (mcOrnttn == SimpleOrientation.None || mcOrnttn == SimpleOrientation.RightToLeft)
                        lnPos = crrLane.Bounds.Bottom + _fInfo.LaneDistance;
                    else if (mcOrnttn == SimpleOrientation.TopToBottom || mcOrnttn == SimpleOrientation.BottomToTop)
                        lnPos = crrLane.Bounds.Right + _fInfo.LaneDistance;

                }
                for (int i = 1; i < Lanes.Count; i++)
                {
                    crrLane = (Lane)Lanes[i];
                   
                    
                    float delta = 0f;
                    if (mcOrnttn == SimpleOrientation.None || mcOrnttn == SimpleOrientation.RightToLeft)
                        delta = lnPos - crrLane.Bounds.Y;
                    else if (mcOrnttn == SimpleOrientation.TopToBottom || mcOrnttn == SimpleOrientation.BottomToTop)
                        delta = lnPos - crrLane.Bounds.X;
                    RectangleF rect = crrLane.Bounds; 
                    if (mcOrnttn == SimpleOrientation.None || mcOrnttn == SimpleOrientation.RightToLeft)
                        rect.Offset(0, delta);
                    else if (mcOrnttn == SimpleOrientation.TopToBottom || mcOrnttn == SimpleOrientation.BottomToTop)
                        rect.Offset(delta, 0);
                    crrLane.Bounds = rect;
                    foreach (INode n in crrLane.LaneNodes)
                    {
                        rect = n.Bounds;
                        if (mcOrnttn == SimpleOrientation.None || mcOrnttn == SimpleOrientation.RightToLeft)
                            rect.Offset(0, delta);
                        else if (mcOrnttn == SimpleOrientation.TopToBottom || mcOrnttn == SimpleOrientation.BottomToTop)
                            rect.Offset(delta, 0);
                        n.Bounds = rect;
                    }
                    if (mcOrnttn == SimpleOrientation.None || mcOrnttn == SimpleOrientation.RightToLeft)
                        lnPos = crrLane.Bounds.Bottom + _fInfo.LaneDistance;
                    else if (mcOrnttn == SimpleOrientation.TopToBottom || mcOrnttn == SimpleOrientation.BottomToTop)
                        lnPos = crrLane.Bounds.Right + _fInfo.LaneDistance;

                }
            }
                
                
        }

        /// <summary>
        /// Loads the rule-derived fields read by grouping and placement; Arrange and
        /// InsertDeleteNode call it before grouping, and BendLinks on request.
        /// </summary>
        private void RuleManagment()
        {
            _ruleType = _fInfo.FlowLayoutRules.PreferredRules;

            // Node rules: the main connector comes from MainGroupConnector, group borders from the
            // start and end lists, and only border and first-level LogicIDs are admitted.
            if (_ruleType == PreferredRules.NodeRules)
            {
                _fInfo.FlowLayoutRules.GetLayoutRule("MainConnectorOrientation", out obj);
                if (obj is SimpleOrientation)
                    mcOrnttn = (SimpleOrientation)obj;
                else
                    mcOrnttn = SimpleOrientation.LeftToRight;

                // mainConnector keeps the text form of the rule value, which is compared with link
                // LogicIDs throughout.
                _fInfo.FlowLayoutRules.GetLayoutRule("MainGroupConnector", out obj);
                mainConnector = obj.ToString();
               
                strtNode_ls = new ArrayList();
                endNode_ls = new ArrayList();
                groupBorderNode_ls = new ArrayList();

                _fInfo.FlowLayoutRules.GetLayoutRule("StartGroupNode", out obj);
                if (obj is ArrayList)
                    strtNode_ls = (ArrayList)obj;
                _fInfo.FlowLayoutRules.GetLayoutRule("EndGroupNode", out obj);
                if (obj is ArrayList)
                    endNode_ls = (ArrayList)obj;
                
                // Border list holds the start types first, then the end types.
                groupBorderNode_ls.AddRange(strtNode_ls);
                groupBorderNode_ls.AddRange(endNode_ls);

                // Admitted LogicIDs are the border types plus the negative and positive
                // first-level types when those rules hold lists.
                PossibleNodeLogic = new ArrayList();
                PossibleNodeLogic.AddRange(groupBorderNode_ls);
                if (_fInfo.FlowLayoutRules.GetLayoutRule("FirstGroupLevelNgtv", out obj))
                    if (obj is ArrayList)
                        PossibleNodeLogic.AddRange((ArrayList)obj);
                if (_fInfo.FlowLayoutRules.GetLayoutRule("FirstGroupLevelPstv", out obj))
                    if (obj is ArrayList)
                        PossibleNodeLogic.AddRange((ArrayList)obj);
                // Vertical subgroup alignment defaults to on, and the default is written into the
                // rules so every later read sees it.
                if (!_fInfo.FlowLayoutRules.GetLayoutRule(FlowLayoutTraits.VerticalSubgroupsAlignment, out obj))
                   _fInfo.FlowLayoutRules.AddLayoutRule(FlowLayoutTraits.VerticalSubgroupsAlignment, true);
            }

            else
            {
                // Other rule types: no main connector, no end types, and the start rule may be a
                // single string or a list; PossibleNodeLogic stays empty because connector rules
                // admit nodes without it.
                _fInfo.FlowLayoutRules.GetLayoutRule("MainConnectorOrientation", out obj);
                if (obj is SimpleOrientation)
                    mcOrnttn = (SimpleOrientation)obj;
                else
                    mcOrnttn = SimpleOrientation.LeftToRight;
               
                mainConnector = FlowLayoutTraits.NotSpecified.ToString();
                strtNode_ls = new ArrayList();
                endNode_ls = new ArrayList();
                groupBorderNode_ls = new ArrayList();

                _fInfo.FlowLayoutRules.GetLayoutRule("StartGroupNode", out obj);
                if (obj is ArrayList)
                    strtNode_ls = (ArrayList)obj;
                else
                if (obj is string)
                    strtNode_ls.Add(obj);
                groupBorderNode_ls.AddRange(strtNode_ls);
                PossibleNodeLogic = new ArrayList();

            }           
        }

        /// <summary>
        /// Groups the current node list. The flag works inversely: the copy is sorted by
        /// NodeComparer only when sort is false, which is the case without lanes.
        /// </summary>
        private void SeparateGraphGroups(IGraph iGraph, bool sort)
        {
            
            ArrayList _rstOdNds = (ArrayList)Nodes.Clone();
            if (!sort)
                _rstOdNds.Sort(new NodeComparer(mcOrnttn));            
            DefineGroups(_rstOdNds, mcOrnttn);
        }

        /// <summary>
        /// Splits node_ls into groups until no node is left. A fresh pass picks a start node; a
        /// chained pass builds groups from the end nodes recorded in the previous pass. len mirrors
        /// how many nodes remain and drops only when nodes are removed.
        /// </summary>
        private void DefineGroups(ArrayList node_ls, SimpleOrientation mcOrnttn)
        {
            ArrayList _endGrNodes = new ArrayList();
            int len = node_ls.Count;
            // mrFrm is set when the last pass recorded groups, making the next pass chain from
            // their end nodes; mrTm is the result of the last fresh DefineGroup.
            bool mrFrm = false;
            ArrayList cnnctGrph = new ArrayList();
            bool mrTm = true;
            while (len > 0)
            {
                Group gr = new Group();
                ArrayList Group_ls = new ArrayList();
                ArrayList gro = new ArrayList();
                // A fresh start also opens a new combined node list for the run.
                if (!mrFrm)
                {
                    mrTm = DefineGroup(null, node_ls, out gr);
                    cnnctGrph = new ArrayList();
                }
                else
                    DefineGroup("OutList", _endGrNodes, node_ls, out Group_ls);
                // The single & evaluates both sides; with a valid fresh group gro holds just that
                // group, otherwise the groups built in the chained pass.
                if (mrFrm == false & mrTm)
                    gro.Add(gr);
                else
                    gro = (ArrayList)Group_ls.Clone();
                // A refused start node, whose LogicID is not admitted, is dropped so the next pass
                // picks another one.
                if (!mrTm)
                {
                    if (node_ls.Contains(gr.StartGroupNode))
                    {
                        node_ls.Remove(gr.StartGroupNode);
                        len--;
                    }

                }
                // End nodes are collected afresh for each pass.
                _endGrNodes = new ArrayList();
                
                // A pass that yields no group falls back to a fresh start.
                if (!(gro.Count > 0))
                    mrFrm = false;
                // A group counts only if it removed at least one node from node_ls. Inner nodes
                // are removed; an end node is removed unless its LogicID is a start type, so
                // start-type end nodes stay available to open the next chained group. End nodes
                // without LogicID also stay.
                foreach (Group item in gro)
                {
                    mrFrm = false;
                    for (int i = 0; i < item.Nodes.Count; i++)
                    {
                        INode node = (INode)item.Nodes[i];
                        bool rmv;
                        if (node_ls.Contains(node))
                            if (item.EndGroupNodes.Contains(node))
                                if ((obj = node.Traits[FlowLayoutTraits.LogicID]) != null)
                                    rmv = !strtNode_ls.Contains(obj.ToString());
                                else rmv = false;
                            else rmv = true;
                        else rmv = false;
                        if (rmv)
                        {
                            node_ls.Remove(node);
                            len--;
                            mrFrm = true;
                        }
                    }
                    // Kept groups are recorded, their nodes join the run's combined list, and
                    // their end nodes seed the next chained pass.
                    if (mrFrm)
                    {
                        _graphGroups.Add(item);
                        cnnctGrph.AddRange(item.Nodes);                            
                        _endGrNodes.AddRange(item.EndGroupNodes);
                    }
                }
               
                // Each pass with a non-empty run list appends that list to _cnnctdGraph.
                if (cnnctGrph.Count > 0)
                    _cnnctdGraph.Add(cnnctGrph);
            }
        }
 
        /// <summary>
        /// Builds one group per start node against a shrinking copy of inGraph, so each node is
        /// claimed by the first group that reaches it; a group that claims no new node is left out
        /// of Group_ls.
        /// </summary>
        private void DefineGroup(string Str, ArrayList startNodes_ls, ArrayList inGraph,out ArrayList Group_ls)
        {
            Group_ls = new ArrayList();
            Group gr;
            ArrayList atrbtNds = (ArrayList)inGraph.Clone();            
            foreach (INode stGrNode in startNodes_ls)
            {
                bool nonempC = DefineGroup(stGrNode, atrbtNds, out gr);
                bool rmv = false;
                if (nonempC)
                    for (int i = 0; i < gr.Nodes.Count; i++)
                    {
                        INode node = (INode)gr.Nodes[i];
                        if (atrbtNds.Contains(node))
                        {
                            atrbtNds.Remove(node);
                            rmv = true;
                        }

                    }
                if (rmv)
                    Group_ls.Add(gr);

            }

        }
 
        /// <summary>
        /// Builds the group starting at stGrNode, or at a node chosen by TakeStartNode when it is
        /// null. Returns false only when, under node rules, the chosen start node's LogicID is not
        /// admitted; StartGroupNode is still set so the caller can drop that node.
        /// </summary>
        private bool DefineGroup(object stGrNode, ArrayList inGraph, out Group mGroup)
        {
            mGroup = new Group();
            INode strtGrNode;
            ArrayList Grp_ls = new ArrayList();

            if (stGrNode == null)
            {
                strtGrNode = TakeStartNode(inGraph, strtNode_ls, groupBorderNode_ls, mainConnector);
                if (strtGrNode.Traits[FlowLayoutTraits.LogicID] as string != null)
                    if ((string)strtGrNode.Traits[FlowLayoutTraits.LogicID] != null && _ruleType == PreferredRules.NodeRules && !PossibleNodeLogic.Contains((string)strtGrNode.Traits[FlowLayoutTraits.LogicID]))
                        {
                            mGroup.StartGroupNode = strtGrNode;
                            return false;
                        }

            }
            else
                strtGrNode = (INode)stGrNode;
            Grp_ls.Add(strtGrNode);


            // Start-node flag transitions: absent or NotSpecified become No, No becomes Yes, Yes
            // stays. A start node already reached, and so marked No, by an earlier group's
            // traversal thus ends as Yes, meaning it is linked to another group.
            DataOperations.Get(strtGrNode, "linked_to_othr_grp", out obj);
            if (obj != null && obj is LinkedToOtherProcessGroup)
            {
                LinkedToOtherProcessGroup linkedToOtherGroup = (LinkedToOtherProcessGroup)obj;
                if (linkedToOtherGroup == LinkedToOtherProcessGroup.No)
                    DataOperations.Set(strtGrNode, "linked_to_othr_grp", LinkedToOtherProcessGroup.Yes);
                else if (linkedToOtherGroup == LinkedToOtherProcessGroup.NotSpecified)
                    DataOperations.Set(strtGrNode, "linked_to_othr_grp", LinkedToOtherProcessGroup.No);
            }
            else
            {
                DataOperations.Set(strtGrNode, "linked_to_othr_grp", LinkedToOtherProcessGroup.No);
            }

            // Collection order: nodes reachable without crossing main-connector links, walked
            // upstream and downstream, then nodes upstream over any admitted link; every node
            // added is marked No.
            ArrayList ordCnnctdNds = new ArrayList();           
            ordCnnctdNds = ConnectedInNodesToSpclNode(strtGrNode, ordCnnctdNds, groupBorderNode_ls, mainConnector);
            ordCnnctdNds = ConnectedOutNodesToSpclNode(strtGrNode, ordCnnctdNds, groupBorderNode_ls, mainConnector);
            ordCnnctdNds = ConnectedInNodes(strtGrNode, ordCnnctdNds, groupBorderNode_ls);

            Grp_ls.AddRange(ordCnnctdNds);
            // Then everything downstream of the start node is added, with the start node and the
            // nodes found so far as the visited set.
            ArrayList trny = new ArrayList();
            trny.Add(strtGrNode);
            trny.AddRange(ordCnnctdNds);
            trny = ConnectedOutNodes(strtGrNode, trny, groupBorderNode_ls);
            foreach (INode node in trny)
                if (!Grp_ls.Contains(node))
                    Grp_ls.Add(node);
            ArrayList _endGrNodes = new ArrayList();
            // End nodes are taken from the collected nodes by Common.TakeEndNode against the
            // border list, and the node list is deduplicated.
            _endGrNodes = Common.TakeEndNode(strtGrNode, Grp_ls, groupBorderNode_ls);
            mGroup.StartGroupNode = strtGrNode;
            mGroup.EndGroupNodes = _endGrNodes;
            Grp_ls = ArrayListOperations.Unique(Grp_ls);
            mGroup.Nodes = Grp_ls;
            // Each node records this group as main_group unless it already belongs to a group and
            // is flagged Yes, so a start node shared with another group keeps its first group.
            foreach (INode node in mGroup.Nodes)
            {
                DataOperations.Get(node, "main_group", out obj);
                Group currentNodesGroup = obj as Group;
                if (currentNodesGroup != null)
                {
                    DataOperations.Get(node, "linked_to_othr_grp", out obj);
                    if (obj != null && obj is LinkedToOtherProcessGroup)
                    {
                        LinkedToOtherProcessGroup linkedToOtherGroup = (LinkedToOtherProcessGroup)obj;
                        if (linkedToOtherGroup == LinkedToOtherProcessGroup.Yes)
                            continue;
                    }
                }
                DataOperations.Set(node, "main_group", mGroup);
            }


            return true;
        }
        
        /// <summary>
        /// True when walking from any in-link origin through non-border nodes reaches a node of a
        /// border type. prrtyCnctdNds is the visited set shared by all in-links and begins with
        /// node itself, so the walk never passes back through it.
        /// </summary>
        private bool IsConnectedToOtherGroup(INode node, ArrayList groupStrtBorderNode_ls, string ControlFlow)
        {
            bool _isCntd = false;
            
            ArrayList prrtyCnctdNds = new ArrayList();
            prrtyCnctdNds.Add(node);  
            foreach (ILink link in node.InLinks)
            {
                ArrayList nonPrrtyCnctdNds = ConnectedAllSpcfcNodes(link.Origin, prrtyCnctdNds, groupStrtBorderNode_ls, new ArrayList());
                if (nonPrrtyCnctdNds.Count > 0) //it is linked to unwanted logic
                {
                    _isCntd = true;
                    break;
                }               
            }

            return _isCntd;
        }

        /// <summary>
        /// Picks the first node whose LogicID is a start type and which is not reached upstream
        /// from another border node; if none qualifies, the first node of the list. The list must
        /// not be empty.
        /// </summary>
        private INode TakeStartNode(ArrayList Nodes, ArrayList groupStrtBorderNode_ls, ArrayList groupBorderNode_ls, string ControlFlow)
        {
            INode _crr=(INode)Nodes[0];
            foreach (INode node in Nodes)
            {
                string nodeLogic = node.Traits[FlowLayoutTraits.LogicID] as string;
                if (nodeLogic != null && groupStrtBorderNode_ls.Contains(nodeLogic)
                    && !IsConnectedToOtherGroup(node, groupStrtBorderNode_ls, ControlFlow))           
                {
                    _crr = node;
                    break;
                }

            }

            return _crr;

        }
        
        /// <summary>
        /// Depth-first walk along out-links that adds admitted destinations to CnnctNode_ls.
        /// Because &amp;&amp; binds before ||, connector rules admit every destination, while node
        /// rules need an unvisited node with an admitted LogicID that either has no main-connector
        /// in-link or whose main-connector predecessor is another node already collected.
        /// </summary>
        private ArrayList ConnectedOutNodes(INode node, ArrayList CnnctNode_ls, ArrayList groupBorderNode_ls)
        {

            INode ctrlFlw;
            foreach (ILink link in node.OutLinks)
            {
                string lnkTrt = link.Destination.Traits[FlowLayoutTraits.LogicID] as string;

                if (!CnnctNode_ls.Contains(link.Destination) && lnkTrt != null && PossibleNodeLogic.Contains(lnkTrt) && _ruleType == PreferredRules.NodeRules
                    && (CntrlFlowNode(link.Destination, out ctrlFlw) && ctrlFlw != link.Destination && CnnctNode_ls.Contains(ctrlFlw) || !CntrlFlowNode(link.Destination, out ctrlFlw))
                    || _ruleType == PreferredRules.ConnectorRules)
                {
                    // The linked flag doubles as a visited mark: No or Yes means already taken and
                    // the link is skipped; NotSpecified or absent means the node is added and
                    // marked No.
                    DataOperations.Get(link.Destination, "linked_to_othr_grp", out obj);
                    if (obj != null && obj is LinkedToOtherProcessGroup)
                    {
                        LinkedToOtherProcessGroup linkedToOtherGroup = (LinkedToOtherProcessGroup)obj;
                        if (linkedToOtherGroup == LinkedToOtherProcessGroup.No || linkedToOtherGroup == LinkedToOtherProcessGroup.Yes)
                            continue;
                        else if (linkedToOtherGroup == LinkedToOtherProcessGroup.NotSpecified)
                        {
                            CnnctNode_ls.Add(link.Destination);
                            DataOperations.Set(link.Destination, "linked_to_othr_grp", LinkedToOtherProcessGroup.No);
                        }
                    }
                    else
                    {
                        CnnctNode_ls.Add(link.Destination);
                        DataOperations.Set(link.Destination, "linked_to_othr_grp", LinkedToOtherProcessGroup.No);
                    }

                    // Border nodes are added but not expanded, so a group stops at its border
                    // nodes.
                    lnkTrt = link.Destination.Traits[FlowLayoutTraits.LogicID] as string;
                    if (lnkTrt != null && groupBorderNode_ls.Contains(lnkTrt))                        
                        continue;                        
                    // Expands from the new node upstream and downstream; the list returned is the
                    // same list grown.
                    CnnctNode_ls = ConnectedInNodes(link.Destination, CnnctNode_ls, groupBorderNode_ls);
                    CnnctNode_ls = ConnectedOutNodes(link.Destination, CnnctNode_ls, groupBorderNode_ls);
                }

            }

            return CnnctNode_ls;
        }

        /// <summary>
        /// Upstream mirror of ConnectedOutNodes with the same admission test.
        /// </summary>
        private ArrayList ConnectedInNodes(INode node, ArrayList CnnctNode_ls, ArrayList groupBorderNode_ls)
        {
            
            INode ctrlFlw;
            string lnkTrt;
            LinkedToOtherProcessGroup linkedToOtherGroup;
            foreach (ILink link in node.InLinks)
            {
                lnkTrt = link.Origin.Traits[FlowLayoutTraits.LogicID] as string;
                if (!CnnctNode_ls.Contains(link.Origin) && lnkTrt != null && PossibleNodeLogic.Contains(lnkTrt) && _ruleType == PreferredRules.NodeRules
                    && (CntrlFlowNode(link.Origin, out ctrlFlw) && ctrlFlw != link.Origin && CnnctNode_ls.Contains(ctrlFlw) || !CntrlFlowNode(link.Origin, out ctrlFlw))
                    || _ruleType == PreferredRules.ConnectorRules)
                {
                    // If reading or unboxing the flag throws, as happens when the node carries no
                    // such flag, the catch adds the origin and marks it No; No or Yes skip it.
                    try
                    {
                        DataOperations.Get(link.Origin, "linked_to_othr_grp", out obj);
                        linkedToOtherGroup = (LinkedToOtherProcessGroup)obj;
                        if (linkedToOtherGroup == LinkedToOtherProcessGroup.No || linkedToOtherGroup == LinkedToOtherProcessGroup.Yes)
                            continue;
                        else if (linkedToOtherGroup == LinkedToOtherProcessGroup.NotSpecified)
                        {
                            CnnctNode_ls.Add(link.Origin);
                            DataOperations.Set(link.Origin, "linked_to_othr_grp", LinkedToOtherProcessGroup.No);
                        }
                       
                    }
                    catch
                    {
                        CnnctNode_ls.Add(link.Origin);
                        DataOperations.Set(link.Origin, "linked_to_othr_grp", LinkedToOtherProcessGroup.No);
                    }

                    lnkTrt = link.Origin.Traits[FlowLayoutTraits.LogicID] as string;
                    if (lnkTrt != null && groupBorderNode_ls.Contains(lnkTrt))                        
                        continue;                        
                    CnnctNode_ls = ConnectedInNodes(link.Origin, CnnctNode_ls, groupBorderNode_ls);
                    CnnctNode_ls = ConnectedOutNodes(link.Origin, CnnctNode_ls, groupBorderNode_ls);
                }
            }
            return CnnctNode_ls;
        }

        /// <summary>
        /// Downstream walk like ConnectedOutNodes that never crosses links whose own LogicID equals
        /// ControlFlow, the main connector: such a destination is neither added nor expanded from
        /// here.
        /// </summary>
        private ArrayList ConnectedOutNodesToSpclNode(INode node, ArrayList CnnctNode_ls, ArrayList groupBorderNode_ls, string ControlFlow)
        {
            
            INode ctrlFlwJ;
            foreach (ILink link in node.OutLinks)
            {      
                if (!CnnctNode_ls.Contains(link.Destination) && link.Destination.Traits[FlowLayoutTraits.LogicID] as string != null && PossibleNodeLogic.Contains((string)link.Destination.Traits[FlowLayoutTraits.LogicID]) && _ruleType == PreferredRules.NodeRules
                    && (CntrlFlowNode(link.Destination, out ctrlFlwJ) && ctrlFlwJ != link.Destination && CnnctNode_ls.Contains(ctrlFlwJ) || !CntrlFlowNode(link.Origin, out ctrlFlwJ))
                    || _ruleType == PreferredRules.ConnectorRules)
                {
                    // A link without LogicID is compared as an empty string.
                    string currentLogic = link.Traits[FlowLayoutTraits.LogicID] as string;
                    if (currentLogic == null)
                        currentLogic = "";
                    DataOperations.Get(link.Destination, "linked_to_othr_grp", out obj);
                    if (obj != null &&  obj is LinkedToOtherProcessGroup)
                    {
                        LinkedToOtherProcessGroup linkedToOtherGroup = (LinkedToOtherProcessGroup)obj;
                        // A main-connector link is skipped when its destination is already
                        // flagged, and even an unflagged destination is not added over it.
                        if (currentLogic.ToString() == ControlFlow || linkedToOtherGroup == LinkedToOtherProcessGroup.No || linkedToOtherGroup == LinkedToOtherProcessGroup.Yes)
                            continue;
                        else if (linkedToOtherGroup == LinkedToOtherProcessGroup.NotSpecified)
                        {
                            CnnctNode_ls.Add(link.Destination);
                            DataOperations.Set(link.Destination, "linked_to_othr_grp", LinkedToOtherProcessGroup.No);
                        }
                    }
                    else
                    {
                        if (currentLogic != ControlFlow)
                        {
                            CnnctNode_ls.Add(link.Destination);
                            DataOperations.Set(link.Destination, "linked_to_othr_grp", LinkedToOtherProcessGroup.No);
                        }
                    }
                    
                    if (currentLogic.ToString() == ControlFlow)
                        continue;
                    // Border destinations are kept but not expanded further.
                    if (link.Destination.Traits[FlowLayoutTraits.LogicID] as string != null && groupBorderNode_ls.Contains((string)link.Destination.Traits[FlowLayoutTraits.LogicID]))
                        continue;
                    else
                    {
                        CnnctNode_ls = ConnectedInNodesToSpclNode(link.Destination, CnnctNode_ls, groupBorderNode_ls, ControlFlow);
                        CnnctNode_ls = ConnectedOutNodesToSpclNode(link.Destination, CnnctNode_ls, groupBorderNode_ls, ControlFlow);
                    }
                }
            }

            return CnnctNode_ls;
        }

        /// <summary>
        /// Upstream mirror of ConnectedOutNodesToSpclNode with the same main-connector rule.
        /// </summary>
        private ArrayList ConnectedInNodesToSpclNode(INode node, ArrayList CnnctNode_ls, ArrayList groupBorderNode_ls, string ControlFlow)
        {
           
            INode ctrlFlwJ;
            foreach (ILink link in node.InLinks)
            {
                if (!CnnctNode_ls.Contains(link.Origin) && link.Origin.Traits[FlowLayoutTraits.LogicID] as string != null && PossibleNodeLogic.Contains((string)link.Origin.Traits[FlowLayoutTraits.LogicID]) && _ruleType == PreferredRules.NodeRules
                    && (CntrlFlowNode(link.Origin, out ctrlFlwJ) && ctrlFlwJ != link.Origin && CnnctNode_ls.Contains(ctrlFlwJ) || !CntrlFlowNode(link.Origin, out ctrlFlwJ))
                    || _ruleType == PreferredRules.ConnectorRules)
                {
                    // A link without LogicID is compared as an empty string.
                    string currentLogic = link.Traits[FlowLayoutTraits.LogicID] as string;
                    if (currentLogic == null)
                        currentLogic = "";
                    DataOperations.Get(link.Origin, "linked_to_othr_grp", out obj);
                    if (obj != null && obj is LinkedToOtherProcessGroup)
                    {
                        LinkedToOtherProcessGroup linkedToOtherGroup = (LinkedToOtherProcessGroup)obj;
                        if (currentLogic.ToString() == ControlFlow || linkedToOtherGroup == LinkedToOtherProcessGroup.No || linkedToOtherGroup == LinkedToOtherProcessGroup.Yes)
                            continue;
                        else if (linkedToOtherGroup == LinkedToOtherProcessGroup.NotSpecified)
                        {
                            CnnctNode_ls.Add(link.Origin);
                            DataOperations.Set(link.Origin, "linked_to_othr_grp", LinkedToOtherProcessGroup.No);
                        }
                    }
                    else
                    {
                        if (currentLogic != ControlFlow)
                        {
                            CnnctNode_ls.Add(link.Origin);
                            DataOperations.Set(link.Origin, "linked_to_othr_grp", LinkedToOtherProcessGroup.No);
                        }
                    }

                    if (currentLogic == ControlFlow)
                        continue;
                    if (link.Origin.Traits[FlowLayoutTraits.LogicID] as string != null && groupBorderNode_ls.Contains((string)link.Origin.Traits[FlowLayoutTraits.LogicID]))
                        continue;
                    else
                    {
                        CnnctNode_ls = ConnectedInNodesToSpclNode(link.Origin, CnnctNode_ls, groupBorderNode_ls, ControlFlow);
                        CnnctNode_ls = ConnectedOutNodesToSpclNode(link.Origin, CnnctNode_ls, groupBorderNode_ls, ControlFlow);
                    }
                }
            }

            return CnnctNode_ls;
        }
 
        /// <summary>
        /// Walks links in both directions from node and returns the border-type nodes reached. A
        /// neighbour needs a LogicID and must pass the same admission test as the other walks;
        /// reaching a border node records it and stops scanning the rest of this node's links,
        /// while other neighbours are marked visited in CnnctNode_ls and walked in turn.
        /// </summary>
        private ArrayList ConnectedAllSpcfcNodes(INode node, ArrayList CnnctNode_ls, ArrayList groupBorderNode_ls, ArrayList AllSpcfc)
        {
            
            INode NextControlFlowNode;
            INode ctrlFlwJ;
            ArrayList compLinks = new ArrayList();
            compLinks.AddRange(node.InLinks);
            compLinks.AddRange(node.OutLinks);

            foreach (ILink link in compLinks)
            {
                // For each link the other end is the neighbour, whatever the link's direction.
                if (link.Destination == node)
                    NextControlFlowNode = link.Origin;
                else
                    NextControlFlowNode = link.Destination;
                string currentNodeLogic = NextControlFlowNode.Traits[FlowLayoutTraits.LogicID] as string;
                if (!CnnctNode_ls.Contains(NextControlFlowNode) && currentNodeLogic != null && (PossibleNodeLogic.Contains(currentNodeLogic) && _ruleType == PreferredRules.NodeRules && (CntrlFlowNode(NextControlFlowNode, out ctrlFlwJ) && ctrlFlwJ != NextControlFlowNode && CnnctNode_ls.Contains(ctrlFlwJ) || !CntrlFlowNode(NextControlFlowNode, out ctrlFlwJ)) || _ruleType == PreferredRules.ConnectorRules)) 
                {
                    if (currentNodeLogic != null && groupBorderNode_ls.Contains(currentNodeLogic))
                    {
                        AllSpcfc.Add(NextControlFlowNode);
                        break;
                    }
                    else
                    {
                        CnnctNode_ls.Add(NextControlFlowNode);
                        ConnectedAllSpcfcNodes(NextControlFlowNode, CnnctNode_ls, groupBorderNode_ls, AllSpcfc);
                    }
                }
            }
            return AllSpcfc;
        }
      
        /// <summary>
        /// Positions the groups one after another along the flow. Each round takes the next group
        /// not reached from another group, places it and the groups chained from its end nodes,
        /// resolves overlaps, then moves the start point past everything placed in that round.
        /// </summary>
        private void ArrangeGraphs()
        {
            
            // The working copy is taken before the sort below, so round order comes from
            // FindFirstLaneProcess over the unsorted copy while _graphGroups itself ends sorted.
            ArrayList crrGrpss = (ArrayList)_graphGroups.Clone();
            Group gr = new Group();

            float ftHrzDst = 0.0f;
            float ftVrtclDst = 0.0f;
            Lane ls = new Lane();
            Lane crLane = new Lane();
            _graphGroups.Sort(new GroupComparer(mcOrnttn));
            while (crrGrpss.Count > 0)
            {
                bool isFirst = false;
                bool isFirstVrt = false;
                // Picks the first remaining group whose start node is not linked to another group.
                gr = FindFirstLaneProcess(crrGrpss);
                // A coordinate of 0 marks the start point as not set yet; in the first round it
                // comes from the start node or, for None, RightToLeft and TopToBottom flows, from
                // the top of its lane plus LevelOffset when that lane is not a document lane. A
                // real coordinate of exactly 0 is also read as unset.
                if (ftVrtclDst == 0)
                {
                    isFirstVrt = true;
                    ftVrtclDst = gr.StartGroupNode.Bounds.Y;
                    obj = gr.StartGroupNode.Traits[FlowLayoutTraits.Lane] as Lane;
                    if (obj != null && !((Lane)obj).DocLane && (mcOrnttn == SimpleOrientation.RightToLeft 
                        || mcOrnttn == SimpleOrientation.None || mcOrnttn == SimpleOrientation.TopToBottom))
                        ftVrtclDst = ((Lane)obj).Bounds.Y + _fInfo.LevelOffset;
                    else if (mcOrnttn == SimpleOrientation.TopToBottom && !((Lane)obj).DocLane)
                        ftVrtclDst = ((Lane)obj).Bounds.Bottom - _fInfo.LevelOffset - gr.StartGroupNode.Bounds.Height;

                    else
                        ftVrtclDst = gr.StartGroupNode.Bounds.Y;
                }
                // Along X the left edge of the lane plus LevelOffset is used for BottomToTop,
                // TopToBottom and LeftToRight flows, and for RightToLeft the right edge minus
                // LevelOffset and the node width.
                if (ftHrzDst == 0)
                {
                    isFirst = true;
                    ftHrzDst = gr.StartGroupNode.Bounds.X;
                    obj = gr.StartGroupNode.Traits[FlowLayoutTraits.Lane] as Lane;
                    if (obj != null && !((Lane)obj).DocLane && (mcOrnttn == SimpleOrientation.BottomToTop || mcOrnttn == SimpleOrientation.TopToBottom
                        || mcOrnttn == SimpleOrientation.LeftToRight))
                        ftHrzDst = ((Lane)obj).Bounds.X + _fInfo.LevelOffset;
                    else if (mcOrnttn == SimpleOrientation.RightToLeft && !((Lane)obj).DocLane)
                        ftHrzDst = ((Lane)obj).Bounds.Right - _fInfo.LevelOffset - gr.StartGroupNode.Bounds.Width;


                    else
                        ftHrzDst = gr.StartGroupNode.Bounds.X;
                }
                // In later rounds the cross-axis coordinate snaps to the group's own lane: its top
                // plus LevelOffset for None and RightToLeft, its left edge plus LevelOffset for
                // vertical flows.
                obj = gr.StartGroupNode.Traits[FlowLayoutTraits.Lane] as Lane;
                if (obj != null)
                {
                    crLane = obj as Lane;
                    if (!isFirstVrt)
                        if (mcOrnttn == SimpleOrientation.None || mcOrnttn == SimpleOrientation.RightToLeft)
                            ftVrtclDst = crLane.Bounds.Y + _fInfo.LevelOffset;
                    if (!isFirst)
                        if (mcOrnttn == SimpleOrientation.TopToBottom || mcOrnttn == SimpleOrientation.BottomToTop)
                            ftHrzDst = ((Lane)obj).Bounds.X + _fInfo.LevelOffset;
                }
                // With both coordinates unset, ArrangeSubGroup derives them from the start node's
                // current bounds.
                if (ftVrtclDst == 0 && ftHrzDst == 0)
                    ArrangeSubGroup(gr);
                else
                    ArrangeSubGroup(gr, ftHrzDst, ftVrtclDst);
               
                // ordrdNds gathers this round's nodes, used for the next start point.
                ArrayList ordrdNds = new ArrayList();
                ordrdNds.AddRange(gr.Nodes);

                // Groups opened by this group's end nodes are placed next and returned in
                // placement order.
                ArrayList rcrEnds = gr.EndGroupNodes;
                crrGrpss.Remove(gr);

                ArrayList orderedGraphGroups = new ArrayList();
                orderedGraphGroups = ArrangeLinkedGroups(gr, rcrEnds, mcOrnttn, orderedGraphGroups);

                // Node rules: walk the main path in order and compare the area of each main node's
                // attached nodes with that of the previous main node; if they overlap along the
                // flow, the current subtree is shifted clear. Example for LeftToRight: previous
                // area right edge 300, current area left 260 and HorizontalNodeDistance 20 give
                // delta 60.
                if (_ruleType == PreferredRules.NodeRules)
                {
                    ArrayList allCnnctdNodes;
                    ArrayList dt = new ArrayList();
                    ArrayList orderedNds = OrderedControlFlowNodes(gr);
                    bool vrtclGrpAlgnd = false;
                    if (_fInfo.FlowLayoutRules.GetLayoutRule(FlowLayoutTraits.VerticalSubgroupsAlignment, out obj))
                        vrtclGrpAlgnd = (bool)obj;
                    foreach (INode node in orderedNds)
                    {
                        ArrayList prvsNds = dt;
                        // With vertical alignment the overlap is measured on nodes reached without
                        // crossing border nodes, but the shift moves everything connected,
                        // including groups chained from this group's end nodes.
                        if (vrtclGrpAlgnd)
                        {
                            dt = Common.TakeAllCnnctd(node, groupBorderNode_ls);
                            allCnnctdNodes = Common.TakeAllCnnctd(node);
                            ArrayList endGrIntrSct = Common.Intersection(allCnnctdNodes, gr.EndGroupNodes);
                             allCnnctdNodes = TakeAllLinkedGroups(endGrIntrSct, allCnnctdNodes);
                            allCnnctdNodes=ArrayListOperations.Unique(allCnnctdNodes);
                        }


                        else
                        {
                            dt = Common.TakeAllCnnctd(node);
                            ArrayList endGrIntrSct = Common.Intersection(dt, gr.EndGroupNodes);
                            dt = TakeAllLinkedGroups(endGrIntrSct, dt);
                            dt = ArrayListOperations.Unique(dt);
                            allCnnctdNodes = dt;

                        }
                            

                        // prevMax holds the current subtree's area and currMax the previous one's;
                        // a previous area of zero size causes no shift.
                        RectangleF prevMax = Common.OccupiedArea(dt);
                        RectangleF currMax = Common.OccupiedArea(prvsNds);
                        float delta = 0;
                        if (mcOrnttn == SimpleOrientation.LeftToRight)
                        {
                            if (currMax.Width > 0 && currMax.Right > prevMax.X)
                            {
                                delta = Math.Abs(currMax.Right - prevMax.X) + _fInfo.HorizontalNodeDistance;
                                foreach (INode n in allCnnctdNodes)
                                    n.Bounds = new RectangleF(n.Bounds.X + delta, n.Bounds.Y, n.Bounds.Width, n.Bounds.Height);

                            }
                        }
                        else if (mcOrnttn == SimpleOrientation.TopToBottom)
                        {
                            // TopToBottom and BottomToTop use VerticalGroupOffset as the gap,
                            // while LeftToRight and RightToLeft use HorizontalNodeDistance.
                            if (currMax.Height > 0 && currMax.Bottom > prevMax.Y)
                            {
                                delta = Math.Abs(currMax.Bottom - prevMax.Y) + _fInfo.VerticalGroupOffset;
                                foreach (INode n in allCnnctdNodes)
                                    n.Bounds = new RectangleF(n.Bounds.X, n.Bounds.Y + delta, n.Bounds.Width, n.Bounds.Height);

                            }
                        }
                        else if (mcOrnttn == SimpleOrientation.RightToLeft)
                        {
                            if (currMax.Width > 0 && currMax.Left < prevMax.Right)
                            {
                                delta = Math.Abs(currMax.Left - prevMax.Right) + _fInfo.HorizontalNodeDistance;
                                foreach (INode n in allCnnctdNodes)
                                    n.Bounds = new RectangleF(n.Bounds.X - delta, n.Bounds.Y, n.Bounds.Width, n.Bounds.Height);

                            }
                        }
                        else if (mcOrnttn == SimpleOrientation.BottomToTop)
                        {
                            if (currMax.Height > 0 && currMax.Top < prevMax.Bottom)
                            {
                                delta = Math.Abs(currMax.Top - prevMax.Bottom) + _fInfo.VerticalGroupOffset;
                                foreach (INode n in allCnnctdNodes)
                                    n.Bounds = new RectangleF(n.Bounds.X, n.Bounds.Y - delta, n.Bounds.Width, n.Bounds.Height);

                            }
                        }
                    }
                    // First spreading pass over the group's rows or columns, keeping each parent's
                    // children in a list of their own; hDsplsmnt is the gap between siblings.
                    FlowLayout.EnlargeGraph enGraph = new FlowLayout.EnlargeGraph(mainConnector, mcOrnttn);
                    float hDsplsmnt;
                    if (mcOrnttn == SimpleOrientation.None || mcOrnttn == SimpleOrientation.RightToLeft)
                        hDsplsmnt = _fInfo.HorizontalNodeDistance;
                    else
                        hDsplsmnt = _fInfo.VerticalNodeDistance;
                    enGraph.Arrange("NotOrdered", gr.StartGroupNode, null, gr.Nodes, hDsplsmnt);
                    // Vertical alignment: the groups whose start node is in this group's lane,
                    // this one and those chained from it, are sorted across the flow and stacked
                    // with a group offset between them. End nodes and nodes in other lanes are
                    // left out of each measured area.
                    if (vrtclGrpAlgnd)
                    {
                        ArrayList crrGrNC =(ArrayList) orderedGraphGroups.Clone();
                        ArrayList ord = new ArrayList();
                        crrGrNC.Add(gr);
                        // Groups are collected only when the start node has a Lane trait;
                        // otherwise ord stays empty and nothing is stacked.
                        if (gr.StartGroupNode.Traits[FlowLayoutTraits.Lane] != null)
                        {
                            Lane lane = (Lane)gr.StartGroupNode.Traits[FlowLayoutTraits.Lane];
                            Group otherGr = new Group();
                            while (FindLaneProcess(crrGrNC, lane, out otherGr))
                            {
                                crrGrNC.Remove(otherGr);
                                ord.Add(otherGr);
                            }
                        }
                        // Order across the flow: top to bottom for horizontal flows, left to right
                        // for vertical ones.
                        if (mcOrnttn == SimpleOrientation.None || mcOrnttn == SimpleOrientation.RightToLeft)
                            ord.Sort(new GroupComparer(SimpleOrientation.TopToBottom));
                        else
                            ord.Sort(new GroupComparer(SimpleOrientation.LeftToRight));

                        // prvPos 0 means no stacking position is set yet; the first group only
                        // sets it, unless its start node is an end type.
                        float prvPos = 0f;
                        if (ord.Count > 0)
                        {
                            Group grpFr = ord[0] as Group;
                            // The start node's LogicID is converted with ToString here, so it must
                            // be set.
                            if (!endNode_ls.Contains(grpFr.StartGroupNode.Traits[FlowLayoutTraits.LogicID].ToString()))
                            {
                                ArrayList segNds = (ArrayList)grpFr.Nodes.Clone();
                                if (grpFr.StartGroupNode.Traits[FlowLayoutTraits.Lane] != null)
                                {
                                    Lane lane = grpFr.StartGroupNode.Traits[FlowLayoutTraits.Lane] as Lane;
                                    foreach (INode n in grpFr.Nodes)
                                        if (n.Traits[FlowLayoutTraits.Lane] != null && lane != (Lane)n.Traits[FlowLayoutTraits.Lane])
                                            segNds.Remove(n);
                                }
                                foreach (INode n in grpFr.EndGroupNodes)
                                    segNds.Remove(n);
                                RectangleF occupiedArea = Common.OccupiedArea(segNds);

                                if (mcOrnttn == SimpleOrientation.None || mcOrnttn == SimpleOrientation.RightToLeft)
                                    prvPos = occupiedArea.Bottom + _fInfo.VerticalGroupOffset;
                                else if (mcOrnttn == SimpleOrientation.TopToBottom || mcOrnttn == SimpleOrientation.BottomToTop)
                                    prvPos = occupiedArea.Right + _fInfo.HorizontalGroupOffset;
                            }
                        }
                        // Each later group, unless it starts at an end-type node or no position is
                        // set yet, is shifted so its lane-local nodes begin at prvPos; its end
                        // nodes of a start type stay where they are.
                        for (int i = 1; i < ord.Count; i++)
                        {
                            Group group = ord[i] as Group;

                            ArrayList crrGrpNods = (ArrayList)group.Nodes.Clone();
                            if (group.StartGroupNode.Traits[FlowLayoutTraits.Lane] != null)
                            {
                                Lane lane = group.StartGroupNode.Traits[FlowLayoutTraits.Lane] as Lane;
                                foreach (INode n in group.Nodes)
                                    if (n.Traits[FlowLayoutTraits.Lane] != null && lane != (Lane)n.Traits[FlowLayoutTraits.Lane])
                                        crrGrpNods.Remove(n);
                            }
                            if (!endNode_ls.Contains(group.StartGroupNode.Traits[FlowLayoutTraits.LogicID].ToString()) && prvPos!=0)
                            {
                                RectangleF prvMx = Common.OccupiedArea(crrGrpNods);
                                float delta =0f;
                                if (mcOrnttn == SimpleOrientation.None || mcOrnttn == SimpleOrientation.RightToLeft)
                                    delta = prvPos - prvMx.Y;
                                else if (mcOrnttn == SimpleOrientation.TopToBottom || mcOrnttn == SimpleOrientation.BottomToTop)
                                    delta = prvPos - prvMx.X;

                                
                                foreach (INode n in group.EndGroupNodes)
                                    if (strtNode_ls.Contains(n.Traits[FlowLayoutTraits.LogicID].ToString()))
                                        crrGrpNods.Remove(n);
                                foreach (INode node in crrGrpNods)
                                {
                                    RectangleF bounds = node.Bounds;
                                    if (mcOrnttn == SimpleOrientation.None || mcOrnttn == SimpleOrientation.RightToLeft)
                                        bounds.Offset(0, delta);
                                    else if (mcOrnttn == SimpleOrientation.TopToBottom || mcOrnttn == SimpleOrientation.BottomToTop)
                                        bounds.Offset(delta, 0);
                                    node.Bounds = bounds;
                                }
                            }
                            // prvPos advances past this group's lane-local nodes, end nodes
                            // excluded, plus the group offset.
                            foreach (INode n in group.EndGroupNodes)
                                crrGrpNods.Remove(n);
                            RectangleF prvsMx = Common.OccupiedArea(crrGrpNods);
                            if (mcOrnttn == SimpleOrientation.None || mcOrnttn == SimpleOrientation.RightToLeft)
                                prvPos = prvsMx.Bottom + _fInfo.VerticalGroupOffset;
                            else if (mcOrnttn == SimpleOrientation.TopToBottom || mcOrnttn == SimpleOrientation.BottomToTop)
                                prvPos = prvsMx.Right + _fInfo.HorizontalGroupOffset;
                        }
                    }
                    // Second spreading pass, with all children of a line treated as one list.
                    enGraph.Arrange("Ordered", gr.StartGroupNode, null, gr.Nodes, hDsplsmnt);



                }
                // Chained groups placed this round leave the work list and count toward the extent
                // used for the next start point.
                foreach (Group links in orderedGraphGroups)
                    if (crrGrpss.Contains(links))
                    {
                        ordrdNds.AddRange(links.Nodes);
                        crrGrpss.Remove(links);
                    }
                
                // Next start point: past the farthest node placed this round plus the group offset
                // along the flow, and at the start node's center across it. Example for the
                // default branch: farthest right edge 500 and HorizontalGroupOffset 120 give X
                // 620.
                switch (mcOrnttn)
                {
                    case SimpleOrientation.RightToLeft:
                        float d = gr.StartGroupNode.Bounds.X;
                        foreach (INode node in ordrdNds)
                            if (node.Bounds.X < d)
                                d = node.Bounds.X;
                        ftHrzDst = d - _fInfo.HorizontalGroupOffset - gr.StartGroupNode.Bounds.Width;
                        ftVrtclDst = gr.StartGroupNode.Center.Y;
                        break;
                    case SimpleOrientation.TopToBottom:
                        float max = gr.StartGroupNode.Bounds.Bottom;
                        foreach (INode node in ordrdNds)
                            if (node.Bounds.Bottom > max)
                                max = node.Bounds.Bottom;
                        ftVrtclDst = max + _fInfo.VerticalGroupOffset;
                        ftHrzDst = gr.StartGroupNode.Center.X;
                        break;
                    case SimpleOrientation.BottomToTop:
                        d = gr.StartGroupNode.Bounds.Top;
                        foreach (INode node in ordrdNds)
                            if (node.Bounds.Top < d)
                                d = node.Bounds.Top;
                        ftVrtclDst = d - _fInfo.VerticalGroupOffset - gr.StartGroupNode.Bounds.Height;
                        ftHrzDst = gr.StartGroupNode.Center.X;
                        break;
                    default:
                        max = gr.StartGroupNode.Bounds.Right;
                        foreach (INode node in ordrdNds)
                            if (node.Bounds.Right > max)
                                max = node.Bounds.Right;
                        ftHrzDst = max + _fInfo.HorizontalGroupOffset;
                        ftVrtclDst = gr.StartGroupNode.Center.Y;
                        break;
                }
                ls = crLane;

            }

        }
        
        /// <summary>
        /// Places, depth first, every group opened by one of endNodes_ls and every group chained
        /// after it, appending them to orderedGroups. A group goes to its opening end node's
        /// position or, if that end node was already placed, beside the content of prvsGr as
        /// ReturnPosX and ReturnPosY compute it.
        /// </summary>
        private ArrayList ArrangeLinkedGroups(Group prvsGr, ArrayList endNodes_ls, SimpleOrientation mcOrnttn, ArrayList orderedGroups)
        {
            float xPos;
            float yPos;
            Group current = new Group();
            foreach (INode node in endNodes_ls)
                if (TakeCurrentGroup(node, out current))
                {
                    float yPsTm = node.Bounds.Y;
                    float xPsTm = node.Bounds.X;
                    // ordered Yes means the end node was already placed, so the group is set
                    // beside the previous group's content instead of onto the end node.
                    if (DataOperations.Get(node, "ordered", out obj))
                        if ((Moved)obj == Moved.Yes)
                        {
                            yPsTm = ReturnPosY(prvsGr, node);
                            xPsTm = ReturnPosX(prvsGr, node);
                        }
                    yPos = yPsTm;
                    xPos = xPsTm;
                    ArrangeSubGroup(current, xPos, yPos);
                    orderedGroups.Add(current);
                    // Recursion continues into the groups opened by this group's own end nodes.
                    ArrangeLinkedGroups(current, current.EndGroupNodes, mcOrnttn, orderedGroups);
                   
                   
                }
            // Then, from the last placed group back to the first, main-path subtrees that overlap
            // along the flow are shifted apart as in ArrangeGraphs. Each nested call repeats this
            // pass over the groups collected so far.
            bool vrtclGrpAlgnd = false;
            if (_fInfo.FlowLayoutRules.GetLayoutRule(FlowLayoutTraits.VerticalSubgroupsAlignment, out obj))
                vrtclGrpAlgnd = (bool)obj;
            for (int i = (orderedGroups.Count - 1); i >= 0; i--)
            {
                ArrayList arrprsNds;
                ArrayList crrNds = new ArrayList();
                ArrayList dt;
                Group nGroup = (Group)orderedGroups[i];
                ArrayList orderedNds = OrderedControlFlowNodes(nGroup);
                foreach (INode node in orderedNds)
                {
                    arrprsNds = crrNds;
                    if (vrtclGrpAlgnd)
                    {
                        crrNds = Common.TakeAllCnnctd(node, groupBorderNode_ls);
                        dt = Common.TakeAllCnnctd(node);
                        ArrayList endGrIntrSct = Common.Intersection(dt, prvsGr.EndGroupNodes);
                        dt = TakeAllLinkedGroups(endGrIntrSct, dt);
                        dt = ArrayListOperations.Unique(dt);

                    }
                    else
                    {
                        crrNds = Common.TakeAllCnnctd(node);
                            ArrayList endGrIntrSct = Common.Intersection(crrNds, nGroup.EndGroupNodes);
                            crrNds = TakeAllLinkedGroups(endGrIntrSct, crrNds);
                            crrNds = ArrayListOperations.Unique(crrNds);
                            dt = crrNds;
                    }
                    RectangleF dm = Common.OccupiedArea(crrNds);

                   

                    RectangleF prvPos = Common.OccupiedArea(arrprsNds);
                    float delta = 0;
                    if (mcOrnttn == SimpleOrientation.LeftToRight)
                    {
                        // Same shift rule as ArrangeGraphs; dm is the current subtree's area and
                        // prvPos the previous one's.
                        if (prvPos.Width > 0 && prvPos.Right > dm.X)
                        {
                            delta = Math.Abs(prvPos.Right - dm.X) + _fInfo.HorizontalNodeDistance;
                            foreach (INode n in dt)
                                n.Bounds = new RectangleF(n.Bounds.X + delta, n.Bounds.Y, n.Bounds.Width, n.Bounds.Height);

                        }
                    }
                    else if (mcOrnttn == SimpleOrientation.TopToBottom)
                    {
                        if (prvPos.Height > 0 && prvPos.Bottom > dm.Y)
                        {
                            delta = Math.Abs(prvPos.Bottom - dm.Y) + _fInfo.VerticalGroupOffset;
                            foreach (INode n in dt)
                                n.Bounds = new RectangleF(n.Bounds.X, n.Bounds.Y + delta, n.Bounds.Width, n.Bounds.Height);

                        }
                    }
                    else if (mcOrnttn == SimpleOrientation.RightToLeft)
                    {
                        if (prvPos.Width > 0 && prvPos.Left < dm.Right)
                        {
                            delta = Math.Abs(prvPos.Left - dm.Right) + _fInfo.HorizontalNodeDistance;
                            foreach (INode n in dt)
                                n.Bounds = new RectangleF(n.Bounds.X - delta, n.Bounds.Y, n.Bounds.Width, n.Bounds.Height);

                        }
                    }
                    else if (mcOrnttn == SimpleOrientation.BottomToTop)
                    {
                        if (prvPos.Height > 0 && prvPos.Top < dm.Bottom)
                        {
                            delta = Math.Abs(prvPos.Top - dm.Bottom) + _fInfo.VerticalGroupOffset;
                            foreach (INode n in dt)
                                n.Bounds = new RectangleF(n.Bounds.X, n.Bounds.Y - delta, n.Bounds.Width, n.Bounds.Height);

                        }
                    }
                }

                
            }
           
            
            return orderedGroups;
        }

        /// <summary>
        /// Appends to linkedGroups the nodes of every group opened by one of endNodes_ls,
        /// recursively through those groups' own end nodes, and returns the same list.
        /// </summary>
        private ArrayList TakeAllLinkedGroups(ArrayList endNodes_ls, ArrayList linkedGroups)
        {
            Group current = new Group();
            foreach (INode node in endNodes_ls)
                if (TakeCurrentGroup(node, out current))
                {
                    linkedGroups.AddRange(current.Nodes);
                    TakeAllLinkedGroups(current.EndGroupNodes, linkedGroups);
                }
            return linkedGroups;

        }
        
        /// <summary>
        /// Returns the first group whose start node is flagged No, meaning not linked to another
        /// group; groups whose flag cannot be read are skipped, and if none matches the first group
        /// is returned. groups_ls must not be empty.
        /// </summary>
        private Group FindFirstLaneProcess(ArrayList groups_ls)
        {
            Group fr = (Group)groups_ls[0];
            foreach (Group gr in groups_ls)
            {
                try
                {
                    DataOperations.Get(gr.StartGroupNode, "linked_to_othr_grp", out obj);
                    LinkedToOtherProcessGroup linkedToOtherGroup = (LinkedToOtherProcessGroup)obj;
                    if (linkedToOtherGroup == LinkedToOtherProcessGroup.No)
                    {
                        fr = gr;
                        break;
                    }
                }
                catch
                {
                }
            }
            return fr;
        }

        /// <summary>
        /// Finds the first group whose start node's Lane trait is the same Lane object as l. A
        /// group whose start flag cannot be read or unboxed throws inside the try and is skipped;
        /// grp is a new empty Group when nothing matches.
        /// </summary>
        private bool FindLaneProcess(ArrayList groups_ls, Lane l, out Group grp)
        {
            bool found = false;
            grp = new Group();
            foreach (Group gr in groups_ls)
            {
                try
                {
                    DataOperations.Get(gr.StartGroupNode, "linked_to_othr_grp", out obj);
                    LinkedToOtherProcessGroup linkedToOtherGroup = (LinkedToOtherProcessGroup)obj;
                    if ((obj = gr.StartGroupNode.Traits[FlowLayoutTraits.Lane]) != null)
                        if (l == obj as Lane)
                        {
                            grp = gr;
                            found = true;
                            break;
                        }  
                    
                }
                catch
                {
                }
            }
            return found;
        }

        /// <summary>
        /// Returns the first group whose start node's in-link origins are all flagged No; a start
        /// node without in-links qualifies. Falls back to the first group.
        /// </summary>
        private Group FindFirstLaneProcess()
        {
            Group fr = (Group)_graphGroups[0];
            foreach (Group gr in _graphGroups)
            {
                ArrayList StrtNdf = new ArrayList();

                ArrayList prevConns = new ArrayList();
                INode curNode = gr.StartGroupNode;

                foreach (ILink link in curNode.InLinks)
                    prevConns.Add(link.Origin);
                if (!CnnctToOtherGroup(prevConns))
                {
                    fr = gr;
                    break;
                }
             
            }
            return fr;
        }

        /// <summary>
        /// Cross-axis position for a group hung off an already placed end node: the extreme edge of
        /// the surrounding nodes plus VerticalGroupOffset. Example for None: end node top 100,
        /// lowest bottom 260 and offset 40 give 300.
        /// </summary>
        private float ReturnPosY(Group gr, INode strtGrNode)
        {
            INode rot = FindRoot(strtGrNode);
            bool vrtclGrpAlgnd = false;
            if (_fInfo.FlowLayoutRules.GetLayoutRule(FlowLayoutTraits.VerticalSubgroupsAlignment, out obj))
                vrtclGrpAlgnd = (bool)obj;

            ArrayList dt = new ArrayList();
            // Lane-local nodes of the previous group, border nodes excluded, are measured only
            // with vertical alignment and an orientation other than TopToBottom and BottomToTop;
            // otherwise all nodes connected to the end node's root.
            if (!(vrtclGrpAlgnd && mcOrnttn != SimpleOrientation.TopToBottom && mcOrnttn != SimpleOrientation.BottomToTop))
                dt = Common.TakeAllCnnctd(rot);
            else
            {
                dt = (ArrayList)gr.Nodes.Clone();
                if (strtGrNode.Traits[FlowLayoutTraits.Lane] != null)
                {
                    Lane lane = (Lane)strtGrNode.Traits[FlowLayoutTraits.Lane];
                    foreach (INode n in gr.Nodes)
                        if ((n.Traits[FlowLayoutTraits.Lane] != null && lane != (Lane)n.Traits[FlowLayoutTraits.Lane]) || groupBorderNode_ls.Contains(n.Traits[FlowLayoutTraits.LogicID].ToString()))
                            dt.Remove(n);
                }
                // The end node and the previous group's start node are left out of the measured
                // set.
                dt.Remove(strtGrNode);
                dt.Remove(gr.StartGroupNode);
                dt = ArrayListOperations.Unique(dt);
            }

            // None and RightToLeft start from the node's top and TopToBottom from its bottom, and
            // they take the lowest bottom edge; the rest start from and take the highest top edge.
            float lowPoint;
            if (mcOrnttn == SimpleOrientation.None || mcOrnttn == SimpleOrientation.RightToLeft)
                lowPoint = strtGrNode.Bounds.Y;
            else if (mcOrnttn == SimpleOrientation.TopToBottom)
                lowPoint = strtGrNode.Bounds.Bottom;
            else
                lowPoint = strtGrNode.Bounds.Top;

            foreach (INode node in dt)
            {
                if (mcOrnttn == SimpleOrientation.None || mcOrnttn == SimpleOrientation.RightToLeft)
                {
                    if (node.Bounds.Bottom > lowPoint)
                        lowPoint = node.Bounds.Bottom;
                }
                else if (mcOrnttn == SimpleOrientation.TopToBottom)
                {
                    if (node.Bounds.Bottom > lowPoint)
                        lowPoint = node.Bounds.Bottom;
                }
                else 
                {
                    if (node.Bounds.Top < lowPoint)
                        lowPoint = node.Bounds.Top;
                }

            }
            // BottomToTop, when that edge lies above the node's top, moves above it by the offset
            // plus the node height; the others add the offset only when the edge lies below the
            // node's top.
            if (mcOrnttn == SimpleOrientation.BottomToTop)
            {
                if (lowPoint < strtGrNode.Bounds.Y)
                    lowPoint -= _fInfo.VerticalGroupOffset + strtGrNode.Bounds.Height;
            }
            else
            {
                if (lowPoint > strtGrNode.Bounds.Y)
                    lowPoint += _fInfo.VerticalGroupOffset;
            }
            return lowPoint;
        }

        /// <summary>
        /// Flow-axis counterpart of ReturnPosY: past the farthest right edge plus
        /// HorizontalGroupOffset, or for RightToLeft before the farthest left edge minus the offset
        /// and the node width. Example: node right 200, farthest right 350 and offset 120 give 470.
        /// </summary>
        private float ReturnPosX(Group gr, INode strtGrNode)
        {
           
            INode rot = FindRoot(strtGrNode);
            bool vrtclGrpAlgnd = false;
            if (_fInfo.FlowLayoutRules.GetLayoutRule(FlowLayoutTraits.VerticalSubgroupsAlignment, out obj))
                vrtclGrpAlgnd = (bool)obj;

            ArrayList dt = new ArrayList();
            // Lane-local nodes are measured only with vertical alignment and an orientation other
            // than None and RightToLeft; otherwise all nodes connected to the end node's root.
            if (!(vrtclGrpAlgnd && (mcOrnttn != SimpleOrientation.None && mcOrnttn != SimpleOrientation.RightToLeft)))
                dt = Common.TakeAllCnnctd(rot);
            else
            {
                dt = (ArrayList)gr.Nodes.Clone();
                if (strtGrNode.Traits[FlowLayoutTraits.Lane] != null)
                {
                    Lane lane = (Lane)strtGrNode.Traits[FlowLayoutTraits.Lane];
                    foreach (INode n in gr.Nodes)
                        if ((n.Traits[FlowLayoutTraits.Lane] != null && lane != (Lane)n.Traits[FlowLayoutTraits.Lane]) || (n.Traits[FlowLayoutTraits.LogicID] != null && groupBorderNode_ls.Contains(n.Traits[FlowLayoutTraits.LogicID].ToString()) ))
                        dt.Remove(n);
                }
                dt.Remove(strtGrNode);
                dt.Remove(gr.StartGroupNode);
                dt = ArrayListOperations.Unique(dt);
            }
                       
            float lowPoint;
            if (mcOrnttn == SimpleOrientation.RightToLeft)
                lowPoint = strtGrNode.Bounds.X;
            else 
                lowPoint = strtGrNode.Bounds.Right;
            foreach (INode node in dt)
            {
                if (mcOrnttn == SimpleOrientation.RightToLeft)
                {
                    if (node.Bounds.Left < lowPoint)
                        lowPoint = node.Bounds.Left;
                }
                else 
                {
                    if (node.Bounds.Right > lowPoint)
                        lowPoint = node.Bounds.Right;
                }

            }
            if (mcOrnttn == SimpleOrientation.RightToLeft)
            {
                if (lowPoint < strtGrNode.Bounds.X)
                    lowPoint -= _fInfo.HorizontalGroupOffset + strtGrNode.Bounds.Width;
            }
            else
            {
                if (lowPoint > strtGrNode.Bounds.Right)
                    lowPoint += _fInfo.HorizontalGroupOffset;
            }
            return lowPoint;

        }

        /// <summary>
        /// Follows ROOT entries from node to node until one has none; a node without ROOT is its
        /// own root.
        /// </summary>
        private INode FindRoot(INode strtGrNode)
        {
            INode rot = strtGrNode;
            while (DataOperations.Get(rot, InternalKeys.ROOT, out obj))
                rot = obj as INode;
            return rot;
        }

        /// <summary>
        /// True unless every node is flagged No; a node whose flag cannot be read counts as linked.
        /// An empty list returns false.
        /// </summary>
        private bool CnnctToOtherGroup(ArrayList prcssNodes)
        {
            int i = 0;
            foreach (INode node in prcssNodes)
            {
                try
                {
                    DataOperations.Get(node, "linked_to_othr_grp", out obj);
                    LinkedToOtherProcessGroup linkedToOtherGroup = (LinkedToOtherProcessGroup)obj;
                    if (linkedToOtherGroup == LinkedToOtherProcessGroup.No)
                        i++;
                }
                catch
                {
                }
          
            }
            if (i == prcssNodes.Count)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Returns the group recorded as the node's main_group when that group also lists the node,
        /// otherwise the first group of _graphGroups; a failed read leaves cur matching no listed
        /// group.
        /// </summary>
        private Group TakeCurrentGroup(INode node)
        {
            Group NxtGrp = (Group)_graphGroups[0];
            Group cur = new Group();
            try
            {
                DataOperations.Get(node, "main_group", out obj);
                cur = (Group)obj;
               INode st =  cur.StartGroupNode;
            }
            catch
            {
            }
            foreach (Group gr in _graphGroups)
            {
                if (gr.Nodes.Contains(node))
                    if (cur == gr)
                    {
                        NxtGrp = gr;
                        break;
                    }
            }
            return NxtGrp;
        }

        /// <summary>
        /// Finds the group whose start node is strtNode; crrntGroup is a new empty Group when none
        /// matches.
        /// </summary>
        private bool TakeCurrentGroup(INode strtNode, out Group crrntGroup)
        {
            crrntGroup = new Group();
            bool found = false;
            foreach (Group gr in _graphGroups)
                if (gr.StartGroupNode == strtNode)
                {
                    crrntGroup = gr;
                    found = true;
                    break;
                }
            return found;

        }

        /// <summary>
        /// Finds the first group listing node among its end nodes.
        /// </summary>
        private bool TakeCurrentGroup(string str, INode node,  out Group crrntGroup)
        {
            crrntGroup = new Group();
            
            bool found = false;
            foreach (Group gr in _graphGroups)
                if (gr.EndGroupNodes.Contains(node))
                {
                    crrntGroup = gr;
                    found = true;
                    break;                     
                }
            return found;
        }
       
        /// <summary>
        /// Places one group with its start node at (strtX, strtY); a start node of an end type or
        /// without LogicID stays where it is. Connector rules order neighbours by connector type,
        /// node rules lay out the main path as a line and hang the other nodes off it in levels.
        /// </summary>
        private void ArrangeSubGroup(Group gr, float strtX, float strtY)
        {
            INode stGrNde = gr.StartGroupNode;
            string strtGrNodeLogicID = stGrNde.Traits[FlowLayoutTraits.LogicID] as string;
            if (strtGrNodeLogicID != null && !endNode_ls.Contains(strtGrNodeLogicID))
                stGrNde.Bounds = new RectangleF(strtX, strtY, stGrNde.Bounds.Width, stGrNde.Bounds.Height);

            // The start node counts as placed from here on.
            DataOperations.Set(stGrNde, "ordered", Moved.Yes);
            ArrayList sub = new ArrayList();
            sub = (ArrayList)gr.Nodes.Clone();
            sub.Remove(gr.StartGroupNode);
            if (_ruleType == PreferredRules.ConnectorRules)
            {

                // Connector rules: ordering spreads recursively from the start node, one connector
                // type at a time.
                ArrayList allCnnctors = new ArrayList();
                if (_fInfo.FlowLayoutRules.GetLayoutRule("Possible_ConnectorRules", out obj))
                    allCnnctors.AddRange((ArrayList)obj);
                ArrayList ordrd = new ArrayList();
                ordrd.Add(stGrNde);
                OrderCnnctdTpdNodes(stGrNde, allCnnctors, ordrd);               
            }
            else
            {
                
                // Main path: follow out-links from the start node through the group's main-path
                // nodes, building an ordered chain.
                ArrayList satisfactoryNodes = new ArrayList();
                INode prvNode = stGrNde;
                ArrayList prrtyNodes = new ArrayList();
                foreach (INode node in sub)
                {
                    if (CntrlFlowNode(node, gr))
                        prrtyNodes.Add(node);
                }
                int len = prrtyNodes.Count;
                while (len > 0)
                {
                    // TakeNextCntrlFlowNode returns prvNode itself when no listed successor
                    // follows, which ends the chain even if listed nodes remain.
                    INode nextNode = TakeNextCntrlFlowNode(prvNode, prrtyNodes);
                    if (nextNode == prvNode)
                        break;
                    prrtyNodes.Remove(nextNode);
                    len--;
                    prvNode = nextNode;
                    satisfactoryNodes.Add(nextNode);
                }
                // The chain nodes are flagged unplaced; OrderSubNodes flags each one Yes as it
                // places it, so later level passes do not pick them up as neighbours.
                foreach (INode node in satisfactoryNodes)
                {
                    DataOperations.Set(node, "ordered", Moved.No);

                }
                // Lays the chain out in a line after the start node, then puts the start node at
                // its head for the level passes.
                OrderSubNodes(gr.StartGroupNode, satisfactoryNodes);
                ArrayList nodeIn;
                ArrayList nodeOut;
                satisfactoryNodes.Insert(0, gr.StartGroupNode);
                ArrayList semiLvlRule = new ArrayList();
                _fInfo.FlowLayoutRules.GetLayoutRule("SemiLevel", out obj);
                if (obj is ArrayList)
                    semiLvlRule = (ArrayList)obj;
                // Semi-level pass: for each chain node, the neighbours whose type is in the
                // SemiLevel rule are placed first, upstream ones with -1 and downstream ones with
                // 1, and stored as SEMILEVEL_IN and SEMILEVEL_OUT. ROOT is added only when
                // missing, so a node keeps its first parent.
                if (semiLvlRule.Count > 0)
                {
                    
                    // Position order along the flow decides which chain node claims a shared
                    // semi-level neighbour first.
                    satisfactoryNodes.Sort(new NodeComparer(mcOrnttn));
                    for (int i = 0; i < satisfactoryNodes.Count; i++)
                    {
                        INode node = (INode)satisfactoryNodes[i];

                        OrderSubNodes(node, gr, satisfactoryNodes, semiLvlRule, out nodeIn, out nodeOut);
                        if (nodeIn.Count > 0)
                        {
                            DataOperations.Set(node, InternalKeys.SEMILEVEL_IN, nodeIn);
                            foreach (INode nd in nodeIn)
                                if (!DataOperations.Contains(nd, InternalKeys.ROOT))
                                    nd.RuntimeData.Add(InternalKeys.ROOT, node);
                        }
                        if (nodeOut.Count > 0)
                        {
                            DataOperations.Set(node, InternalKeys.SEMILEVEL_OUT, nodeOut);
                            foreach (INode nd in nodeOut)
                                if (!DataOperations.Contains(nd, InternalKeys.ROOT))
                                    nd.RuntimeData.Add(InternalKeys.ROOT, node);
                        }
                      
                        OrderSubNodes(gr, nodeIn, -1);
                        OrderSubNodes(gr, nodeOut, 1);
                        ReorderSubLevels(nodeIn, mcOrnttn);
                        ReorderSubLevels(nodeOut, mcOrnttn);
                    }
                }
                // Normal level pass with the semi-level filter emptied.
                semiLvlRule = new ArrayList();

                ArrayList sNode_In = new ArrayList();
                ArrayList sNode_Out = new ArrayList();
                ArrayList semiChekcDbl = new ArrayList();

                for (int i = 0; i < satisfactoryNodes.Count; i++)
                {
                    INode node = (INode)satisfactoryNodes[i];

                    // The two flags are written into the shared rule set for each chain node, so
                    // OrderSubNodes doubles the offsets on a side that already holds semi-level
                    // nodes; the flags stay in the rules afterwards.
                    _fInfo.FlowLayoutRules.AddLayoutRule("SEMILEVEL_INLINE", "No");
                    _fInfo.FlowLayoutRules.AddLayoutRule("SEMILEVEL_OUTLINE", "No");
                    if (node.RuntimeData.Contains(InternalKeys.SEMILEVEL_IN))
                        _fInfo.FlowLayoutRules.AddLayoutRule("SEMILEVEL_INLINE", "Yes");
                    if (node.RuntimeData.Contains(InternalKeys.SEMILEVEL_OUT))
                        _fInfo.FlowLayoutRules.AddLayoutRule("SEMILEVEL_OUTLINE", "Yes");
                    OrderSubNodes(node, gr, satisfactoryNodes, semiLvlRule, out nodeIn, out nodeOut);

                    // Level lists are stored as LEVEL_IN and LEVEL_OUT, and all first-level nodes
                    // are gathered for the deeper levels.
                    sNode_In.AddRange(nodeIn);
                    sNode_Out.AddRange(nodeOut);
                    if (nodeIn.Count > 0)
                    {
                        DataOperations.Set(node, InternalKeys.LEVEL_IN, nodeIn);
                        foreach (INode nd in nodeIn)
                            if (!DataOperations.Contains(nd, InternalKeys.ROOT))
                                nd.RuntimeData.Add(InternalKeys.ROOT, node);
                    }
                    if (nodeOut.Count > 0)
                    {
                        DataOperations.Set(node, InternalKeys.LEVEL_OUT, nodeOut);
                        foreach (INode nd in nodeOut)
                            if (!DataOperations.Contains(nd, InternalKeys.ROOT))
                                nd.RuntimeData.Add(InternalKeys.ROOT, node);
                    }
                   
                }
                // Deeper levels: -1 expands upstream levels, 1 downstream ones.
                OrderSubNodes(gr, sNode_In, -1);
                OrderSubNodes(gr, sNode_Out, 1);
                
            }
        }

        /// <summary>
        /// Connector-rule ordering around one node: its unplaced neighbours are bucketed by the
        /// LogicID of the joining link and stored on the node as ConnectorTypedNodes. Each type
        /// with a direction rule is placed in that direction, earlier placed nodes are pushed aside
        /// to make room, and the recursion then continues from each placed neighbour.
        /// </summary>
        private void OrderCnnctdTpdNodes(INode strtOrdrNode, ArrayList allCnnctors, ArrayList ordrd)
        {
            Hashtable connTypPrty = FillConnectorNodeHashTable(strtOrdrNode, allCnnctors);

            DataOperations.Set(strtOrdrNode, InternalKeys.ConnectorTypedNodes, connTypPrty);
            foreach (string type in allCnnctors)
            {
                ArrayList nodesToOrdr = new ArrayList();
                if (connTypPrty.Contains(type))
                    nodesToOrdr = connTypPrty[type] as ArrayList;
                if (nodesToOrdr.Count > 0)
                {
                    OrderDirection nod = OrderDirection.NotSpecified;
                    // The rule value must be an OrderDirection; it also sets mcOrnttn, which keeps
                    // that value afterwards.
                    if (_fInfo.FlowLayoutRules.GetLayoutRule(type, out obj))
                    {
                        nod = (OrderDirection)obj;
                        int sign = SetGraphTempOrnttn(nod);
                        OrderSubNodes(strtOrdrNode, nodesToOrdr, new ArrayList(), sign);
                        INodeInfoArray prcssedArr = new INodeInfoArray();
                        // The batch's bounds tell EnlargeGraph where room is needed.
                        prcssedArr.NodeArray = (ArrayList)nodesToOrdr.Clone();
                        RectangleF bounds = prcssedArr.Bounds;
                        FlowLayout.EnlargeGraph enGraph = new FlowLayout.EnlargeGraph(ordrd, mainConnector, mcOrnttn);
                        // NotSpecified and Rightward make room along X, Downward and Upward along
                        // Y; Leftward makes no room here.
                        if (nod == OrderDirection.NotSpecified || nod == OrderDirection.Rightward)
                            enGraph.RearrangeInXDrctn(_fInfo.HorizontalGroupOffset, prcssedArr, nod);
                        else if (nod == OrderDirection.Downward || nod == OrderDirection.Upward)
                            enGraph.RearrangeInYDrctn(_fInfo.VerticalNodeDistance, prcssedArr, nod);
                        // Placed nodes join the set that later batches are spread against.
                        ordrd.AddRange(nodesToOrdr);
                    }
                }
            }
            // Recursion visits types in name order and skips Random, the bucket of links without a
            // listed type, so nodes reached through those links are not expanded from here.
            ArrayList names = new ArrayList();
            foreach (DictionaryEntry entry in connTypPrty)            
                if (entry.Key.ToString() != "Random")
                    names.Add(entry.Key);              
            names.Sort();
            foreach (string key in names)
            {
                ArrayList currentList = (ArrayList)connTypPrty[key];
                foreach (INode node in currentList)
                    OrderCnnctdTpdNodes(node, allCnnctors, ordrd);

            }
        }

        /// <summary>
        /// Buckets the node's unplaced neighbours by the LogicID of the joining link. A name with
        /// no unplaced neighbour gets no entry; links left after every listed name has claimed its
        /// own go to a Random bucket, which is added even if it ends up empty.
        /// </summary>
        private Hashtable FillConnectorNodeHashTable(INode node, ArrayList possibleConnectors)
        {
            
            ArrayList lnks = new ArrayList();
                    
            lnks.AddRange(node.InLinks);
            lnks.AddRange(node.OutLinks);
            Hashtable connectorTypedNodes = new Hashtable();

            foreach (string name in possibleConnectors)
            {
                ArrayList allLinked = TakeAllLinkedTyped(node, lnks, name);
                if (allLinked.Count > 0)
                    connectorTypedNodes.Add(name, allLinked);
                // Links of this type leave the pool, so what remains for Random are links whose
                // type is not listed.
                ArrayList lnksClone = (ArrayList)lnks.Clone();
                for (int j = 0; j < lnksClone.Count;j++)
                {
                    ILink link = lnksClone[j] as ILink;
                    string lgc = link.Traits[FlowLayoutTraits.LogicID] as string;
                    if (lgc != null && lgc == name)
                        lnks.Remove(link);
                }
            }
            if (lnks.Count > 0)
            {
                ArrayList otherLinked = TakeAllLinkedTyped(node, lnks);
                connectorTypedNodes.Add("Random", otherLinked);
            }
            return connectorTypedNodes;
        }

        /// <summary>
        /// Other end of each link of the given type, taken only when its ordered flag reads No;
        /// nodes without the flag are left out.
        /// </summary>
        private ArrayList TakeAllLinkedTyped(INode node, ArrayList links, string type)
        {
            ArrayList stls = new ArrayList();
            foreach (ILink link in links)
            {
              string prrtyLgc = link.Traits[FlowLayoutTraits.LogicID] as string;
                if (prrtyLgc != null && prrtyLgc == type)
                    if (link.Origin == node)
                    {
                        if (DataOperations.Get(link.Destination, "ordered", out obj))
                            if ((Moved)obj == Moved.No)
                            {
                                stls.Add(link.Destination);
                                
                            }
                    }
                    else
                    {
                        if (DataOperations.Get(link.Origin, "ordered", out obj))
                            if ((Moved)obj == Moved.No)
                            {
                                stls.Add(link.Origin);
                                
                            }
                    }
            }
            return stls;
        }

        /// <summary>
        /// Same as the typed overload without the type filter.
        /// </summary>
        private ArrayList TakeAllLinkedTyped(INode node, ArrayList links)
        {
            ArrayList stls = new ArrayList();
            foreach (ILink link in links)
            {
                if (link.Origin == node)
                {
                    if (DataOperations.Get(link.Destination, "ordered", out obj))
                        if ((Moved)obj == Moved.No)
                            stls.Add(link.Destination);
                }
                else
                {
                    if (DataOperations.Get(link.Origin, "ordered", out obj))
                        if ((Moved)obj == Moved.No)
                            stls.Add(link.Origin);
                }

            }
            return stls;
        }

        /// <summary>
        /// Maps a direction to a temporary orientation and a sign: Downward to LeftToRight and 1,
        /// Upward to RightToLeft and -1, Leftward to BottomToTop and -1, Rightward to TopToBottom
        /// and 1. NotSpecified keeps mcOrnttn and returns 1.
        /// </summary>
        private int SetGraphTempOrnttn(OrderDirection nod)
        {
            int sign=1;
            if (nod == OrderDirection.Downward)
                mcOrnttn = SimpleOrientation.LeftToRight;
            else if (nod == OrderDirection.Upward)
            {
                mcOrnttn = SimpleOrientation.RightToLeft;
                sign = -1;
            }
            else if (nod == OrderDirection.Leftward)
            {
                mcOrnttn = SimpleOrientation.BottomToTop;
                sign = -1;
            }
            else if (nod == OrderDirection.Rightward)
                mcOrnttn = SimpleOrientation.TopToBottom;
            return sign;
        }

        /// <summary>
        /// Places a group from the start node's own position; despite the names, ftVrtclDst carries
        /// X and ftHrzDst carries Y. RightToLeft moves X forward by the main path's combined width
        /// plus a gap, BottomToTop moves Y by the combined height plus a gap. Example: two main
        /// nodes 60 wide, distance 20: 60 + 80 + 20 = 160.
        /// </summary>
        private void ArrangeSubGroup(Group gr)
        {
            ArrayList cntrlFlw_ls = new ArrayList();
            foreach (INode node in gr.Nodes)
                if (CntrlFlowNode(node, gr))
                    cntrlFlw_ls.Add(node);
            float ftVrtclDst = gr.StartGroupNode.Bounds.X ;
            float ftHrzDst = gr.StartGroupNode.Bounds.Y;
            if (mcOrnttn == SimpleOrientation.RightToLeft)
            {

                float wdth = TakeCmmnNodeWidth(cntrlFlw_ls);
                ftVrtclDst += wdth + _fInfo.HorizontalNodeDistance;
            }
            else if (mcOrnttn == SimpleOrientation.BottomToTop)
            {
                float hght = TakeCmmnNodeHeight(cntrlFlw_ls);
                ftHrzDst += hght + _fInfo.VerticalNodeDistance;

            }
               
            ArrangeSubGroup(gr, ftVrtclDst, ftHrzDst);
        }
        /// <summary>
        /// Nodes whose ordered flag is No; nodes whose flag cannot be read are skipped.
        /// </summary>
        private ArrayList TakeNotMvdNodes(ArrayList Nodes)
        {
            ArrayList _notMvdNds = new ArrayList();
            foreach (INode node in Nodes)
            {
                try
                {
                    DataOperations.Get(node, "ordered", out obj);
                    Moved ord = (Moved)obj;
                    if (ord == Moved.No)
                        _notMvdNds.Add(node);
                }
                catch
                {
                }
            }
            return _notMvdNds;
        }
        /// <summary>
        /// First out-link destination found in Ctrl_ls; returns node itself when there is none,
        /// which callers take as the end of the chain.
        /// </summary>
        private INode TakeNextCntrlFlowNode(INode node, ArrayList Ctrl_ls)
        {
            INode _nxtCntrlFlwNd = node;
            foreach (ILink lnk in node.OutLinks)
                if (Ctrl_ls.Contains(lnk.Destination))
                {
                    _nxtCntrlFlwNd = lnk.Destination;
                    break;
                }
            return _nxtCntrlFlwNd;
        }
        /// <summary>
        /// True when the node touches a main-connector link of this group: an in-link from a node
        /// of the group or from its start node, or an out-link to a node of the group or leaving
        /// from the start node itself. False when no MainGroupConnector rule exists.
        /// </summary>
        private bool CntrlFlowNode(INode node, Group mGroup)
        {
            string mainCntrlPthLogicID;
            if (_fInfo.FlowLayoutRules.GetLayoutRule("MainGroupConnector", out obj))
                mainCntrlPthLogicID = obj.ToString();
            else
                return false;
            bool intrn = false;
            foreach (ILink lnk in node.InLinks)
            {
                try
                {
                    // A link without LogicID throws on ToString and is skipped by the empty catch.
                    string logicGrp = lnk.Traits[FlowLayoutTraits.LogicID].ToString();
                    DataOperations.Get(lnk.Origin, "main_group", out obj);
                    Group _lnkGroup = (Group)obj;
                    if (logicGrp == mainCntrlPthLogicID && (_lnkGroup == mGroup || mGroup.StartGroupNode == lnk.Origin))
                    {
                        intrn = true;
                        break;
                    }
                }

                catch
                {
                }
            }
            // Out-links are checked only when no matching in-link was found.
            if (!intrn)
                foreach (ILink lnk in node.OutLinks)
                {
                    try
                    {
                        string logicGrp = lnk.Traits[FlowLayoutTraits.LogicID].ToString();
                        DataOperations.Get(lnk.Destination, "main_group", out obj);
                        Group _lnkGroup = (Group)obj;
                        if (logicGrp == mainCntrlPthLogicID && (_lnkGroup == mGroup || mGroup.StartGroupNode == lnk.Origin))
                        {
                            intrn = true;
                            break;
                        }
                    }

                    catch
                    {
                    }

                }
            return intrn;
        }
        /// <summary>
        /// True when any in- or out-link carries the main connector's LogicID, whatever group it
        /// belongs to.
        /// </summary>
        private bool CntrlFlowNode(INode node)
        {
            _fInfo.FlowLayoutRules.GetLayoutRule("MainGroupConnector", out obj);
            string mainCntrlPthLogicID = obj.ToString();
            bool intrn = false;
            foreach (ILink lnk in node.InLinks)
            {
                try
                {
                    string logicGrp = lnk.Traits[FlowLayoutTraits.LogicID].ToString();
                    if (logicGrp == mainCntrlPthLogicID )
                    {
                        intrn = true;
                        break;
                    }
                }

                catch
                {
                }
            }
            if (!intrn)
                foreach (ILink lnk in node.OutLinks)
                {
                    try
                    {
                        string logicGrp = lnk.Traits[FlowLayoutTraits.LogicID].ToString();
                        if (logicGrp == mainCntrlPthLogicID )
                        {
                            intrn = true;
                            break;
                        }
                    }

                    catch
                    {
                    }

                }
            return intrn;
        }
        /// <summary>
        /// Checks in-links only and hands back the origin of the first main-connector in-link, the
        /// node's predecessor on the main path; otherwise returns false and the node itself.
        /// </summary>
        private bool CntrlFlowNode(INode node, out INode cntrlFlowNode)
        {
            cntrlFlowNode = node;
            _fInfo.FlowLayoutRules.GetLayoutRule("MainGroupConnector", out obj);
            string mainCntrlPthLogicID = obj.ToString();
            bool intrn = false;
            foreach (ILink lnk in node.InLinks)
            {
                try
                {
                    string logicGrp = lnk.Traits[FlowLayoutTraits.LogicID].ToString();
                    if (logicGrp == mainCntrlPthLogicID)
                    {
                        intrn = true;
                        cntrlFlowNode = lnk.Origin;
                        break;
                    }
                }

                catch
                {
                }
            }
           
            return intrn;
        }
        /// <summary>
        /// True when some neighbour on the chosen side, in-links for -1 and out-links for 1, is not
        /// on the group's main path; any other id checks nothing and returns false.
        /// </summary>
        private bool IsLinkedToOtherLevel(INode node, Group gr, int id)
        {
            bool _intr = false;
            ArrayList conns = new ArrayList();
            if (id == -1)
                conns.AddRange(node.InLinks);
            if (id == 1)
                conns.AddRange(node.OutLinks);
            foreach (ILink lnk in conns)
            {
                try
                {
                    INode otr;
                    if (id == -1)
                        otr = lnk.Origin;
                    else
                        otr = lnk.Destination;

                    if (!CntrlFlowNode(otr, gr))
                    {
                        _intr = true;
                        break;
                    }
                }
                catch
                {

                }
            }
            return _intr;
        }
        /// <summary>
        /// Expands a line of nodes level by level: for each node, unplaced neighbours in the same
        /// group joined by non-main links become its next level, are placed with the four-argument
        /// OrderSubNodes and stored as LEVEL_NEXT, with ROOT set when missing. Gathered nodes are
        /// then expanded the same way; the loop ends once a pass finds no unplaced neighbour.
        /// </summary>
        private void OrderSubNodes(Group gr ,ArrayList NodesLine, int sign)
        {
            bool isEnded = false;
            ArrayList ordrdNds = new ArrayList();
            while (!isEnded)
            {
                int lvlWhlNCntd = 0;
                foreach (INode node in NodesLine)
                {

                    ArrayList allLinks = new ArrayList();
                    foreach (ILink link in node.InLinks)
                    {
                        try
                        {
                            // Reading StartGroupNode throws when the neighbour has no group, and
                            // the catch then skips it, as it does links without LogicID.
                            DataOperations.Get(link.Origin, "main_group", out obj);
                            Group _lnkGroup = (Group)obj;
                            INode start = _lnkGroup.StartGroupNode;
                            DataOperations.Get(link.Origin, "ordered", out obj);
                            Moved ord = (Moved)obj;
                            string logicGrp = link.Traits[FlowLayoutTraits.LogicID].ToString();
                            // Admits same-group, unplaced neighbours over links other than the
                            // main connector.
                            if (_lnkGroup == gr && logicGrp != mainConnector && ord == Moved.No)
                                allLinks.Add(link.Origin);
                        }
                        catch
                        {
                        }
                    }
                    foreach (ILink link in node.OutLinks)
                    {
                        try
                        {
                            DataOperations.Get(link.Destination, "main_group", out obj);
                            Group _lnkGroup = (Group)obj;
                            INode start = _lnkGroup.StartGroupNode;
                            DataOperations.Get(link.Destination, "ordered", out obj);
                            Moved ord = (Moved)obj;
                            string logicGrp = link.Traits[FlowLayoutTraits.LogicID].ToString();
                            if (_lnkGroup == gr && logicGrp != mainConnector && ord == Moved.No)
                                allLinks.Add(link.Destination);
                        }
                        catch
                        {
                        }

                    }
                    if (allLinks.Count > 0)
                    {
                        lvlWhlNCntd++;
                        // Each node's next level is placed right after it is found, with the
                        // current line as the previous level for centering.
                        OrderSubNodes(node, allLinks, NodesLine, sign);
                        DataOperations.Set(node, InternalKeys.LEVEL_NEXT, allLinks);
                        foreach (INode nd in allLinks)
                            if (!DataOperations.Contains(nd, InternalKeys.ROOT))
                                nd.RuntimeData.Add(InternalKeys.ROOT, node);
                        ordrdNds.AddRange(allLinks);
                    }
                }
                if (lvlWhlNCntd == 0)
                    isEnded = true;
                else
                    OrderSubNodes(gr, ordrdNds, sign);
            }
        }
        /// <summary>
        /// Finds a node's first-level neighbours. In-nodes: with a FirstGroupLevelNgtv list,
        /// neighbours on either side whose type is in it; without it, in-link origins. Out-nodes
        /// likewise from FirstGroupLevelPstv or out-link destinations. All must be in the group,
        /// unplaced and joined by a non-main link; a non-empty semiLvlRule further keeps only its
        /// types and marks them SemiLevel.
        /// </summary>
        private void OrderSubNodes(INode node, Group gr, ArrayList PrvLvl, ArrayList semiLvlRule, out ArrayList inNodes, out ArrayList outNodes)
        {
            inNodes = new ArrayList();

            _fInfo.FlowLayoutRules.GetLayoutRule("FirstGroupLevelNgtv", out obj);
            string consString;
            bool doubleApplied;
            float temp_vertical;
            float temp_horizontal;
            if (obj is ArrayList)
            {
                ArrayList firstLvlNgtv = (ArrayList)obj;
                foreach (ILink lnk in node.InLinks)
                {
                    try
                    {
                        DataOperations.Get(lnk.Origin, "main_group", out obj);
                        Group _lnkGroup = (Group)obj;
                        INode start = _lnkGroup.StartGroupNode;
                        DataOperations.Get(lnk.Origin, "ordered", out obj);
                        Moved ord = (Moved)obj;
                        string logicGrp = lnk.Traits[FlowLayoutTraits.LogicID].ToString();
                        string logNode = lnk.Origin.Traits[FlowLayoutTraits.LogicID].ToString();
                        if(firstLvlNgtv.Contains(logNode) && _lnkGroup == gr && logicGrp != mainConnector && ord == Moved.No)
                            if (semiLvlRule.Count > 0)
                            {
                                if (semiLvlRule.Contains(logNode))
                                {
                                    inNodes.Add(lnk.Origin);
                                    // A second SemiLevel mark throws inside the try after the node
                                    // is already listed, so the node is still kept.
                                    lnk.Origin.RuntimeData.Add("SemiLevel", "Yes");
                                }
                            }
                            else
                                inNodes.Add(lnk.Origin);
                    }
                    catch
                    {
                    }
                }
                foreach (ILink lnk in node.OutLinks)
                {
                    try
                    {
                        DataOperations.Get(lnk.Destination, "main_group", out obj);
                        Group _lnkGroup = (Group)obj;
                        INode start = _lnkGroup.StartGroupNode;
                        DataOperations.Get(lnk.Destination, "ordered", out obj);
                        Moved ord = (Moved)obj;
                        string logicGrp = lnk.Traits[FlowLayoutTraits.LogicID].ToString();
                        string logNode = lnk.Destination.Traits[FlowLayoutTraits.LogicID].ToString();
                        if (firstLvlNgtv.Contains(logNode) && _lnkGroup == gr && logicGrp != mainConnector && ord == Moved.No)
                            if (semiLvlRule.Count > 0)
                            {
                                if (semiLvlRule.Contains(logNode))
                                {
                                    inNodes.Add(lnk.Destination);
                                    lnk.Destination.RuntimeData.Add("SemiLevel", "Yes");
                                }
                            }
                            else
                                inNodes.Add(lnk.Destination);
                    }
                    catch
                    {
                    }

                }

            }
            else
                foreach (ILink lnk in node.InLinks)
                {
                    try
                    {
                        DataOperations.Get(lnk.Origin, "main_group", out obj);
                        Group _lnkGroup = (Group)obj;
                        INode start = _lnkGroup.StartGroupNode;
                        DataOperations.Get(lnk.Origin, "ordered", out obj);
                        Moved ord = (Moved)obj;
                        string logicGrp = lnk.Traits[FlowLayoutTraits.LogicID].ToString();
                        if (_lnkGroup == gr && logicGrp != mainConnector && ord == Moved.No)
                            inNodes.Add(lnk.Origin);
                    }
                    catch
                    {
                    }
                }
            _fInfo.FlowLayoutRules.GetLayoutRule("FirstGroupLevelPstv", out obj);
           outNodes = new ArrayList();
            if (obj is ArrayList)
            {
                ArrayList firstLvlPstv = (ArrayList)obj;
                foreach (ILink lnk in node.OutLinks)
                {
                    try
                    {
                        DataOperations.Get(lnk.Destination, "main_group", out obj);
                        Group _lnkGroup = (Group)obj;
                        INode start = _lnkGroup.StartGroupNode;
                        DataOperations.Get(lnk.Destination, "ordered", out obj);
                        Moved ord = (Moved)obj;
                        string logicGrp = lnk.Traits[FlowLayoutTraits.LogicID].ToString();
                        string logNode = lnk.Destination.Traits[FlowLayoutTraits.LogicID].ToString();
                        if (firstLvlPstv.Contains(logNode) && _lnkGroup == gr && logicGrp != mainConnector && ord == Moved.No)
                            if (semiLvlRule.Count > 0)
                            {
                                if (semiLvlRule.Contains(logNode))
                                {
                                    outNodes.Add(lnk.Destination);
                                    lnk.Destination.RuntimeData.Add("SemiLevel", "Yes");

                                }
                            }
                            else
                                outNodes.Add(lnk.Destination);
                    }
                    catch
                    {
                    }
                }
                foreach (ILink lnk in node.InLinks)
                {
                    try
                    {
                        DataOperations.Get(lnk.Origin, "main_group", out obj);
                        Group _lnkGroup = (Group)obj;
                        INode start = _lnkGroup.StartGroupNode;
                        DataOperations.Get(lnk.Origin, "ordered", out obj);
                        Moved ord = (Moved)obj;
                        string logicGrp = lnk.Traits[FlowLayoutTraits.LogicID].ToString();
                        string logNode = lnk.Origin.Traits[FlowLayoutTraits.LogicID].ToString();
                        if (firstLvlPstv.Contains(logNode) && _lnkGroup == gr && logicGrp != mainConnector && ord == Moved.No)
                            if (semiLvlRule.Count > 0)
                            {
                                if (semiLvlRule.Contains(logNode))
                                {
                                    outNodes.Add(lnk.Origin);
                                    lnk.Origin.RuntimeData.Add("SemiLevel", "Yes");
                                }
                            }
                            else
                                outNodes.Add(lnk.Origin);
                    }
                    catch
                    {
                    }
                }
            }
            else
                foreach (ILink lnk in node.OutLinks)
                {
                    try
                    {
                        DataOperations.Get(lnk.Destination, "main_group", out obj);
                        Group _lnkGroup = (Group)obj;
                        INode start = _lnkGroup.StartGroupNode;
                        DataOperations.Get(lnk.Destination, "ordered", out obj);
                        Moved ord = (Moved)obj;
                        string logicGrp = lnk.Traits[FlowLayoutTraits.LogicID].ToString();
                        if ( _lnkGroup == gr && logicGrp != mainConnector && ord == Moved.No)
                            outNodes.Add(lnk.Destination);
                    }
                    catch
                    {
                    }

                }
            // Under node rules the group offsets are doubled while in-nodes are placed when
            // SEMILEVEL_INLINE is Yes, then set for out-nodes by SEMILEVEL_OUTLINE: halved back if
            // it is not Yes, doubled if it is Yes and not yet doubled. Example: an offset of 40
            // becomes 80 on a side flagged Yes.
            consString = "No";
            doubleApplied = false;
            temp_vertical = _fInfo.VerticalGroupOffset;
            temp_horizontal = _fInfo.HorizontalGroupOffset;
            if (_ruleType == PreferredRules.NodeRules)
            {
                if (_fInfo.FlowLayoutRules.GetLayoutRule("SEMILEVEL_INLINE", out obj))
                    consString = obj.ToString();
                if (consString == "Yes")
                {
                    _fInfo.VerticalGroupOffset = _fInfo.VerticalGroupOffset * 2;
                    _fInfo.HorizontalGroupOffset = _fInfo.HorizontalGroupOffset * 2;
                    consString = "NotSpecified";
                    doubleApplied = true;

                }
            }

            // In-nodes go on the -1 side, out-nodes on the 1 side.
            if (inNodes.Count > 0)
                OrderSubNodes(node, inNodes, PrvLvl, -1);

            if (_ruleType == PreferredRules.NodeRules)
            {
                if (_fInfo.FlowLayoutRules.GetLayoutRule("SEMILEVEL_OUTLINE", out obj))
                    consString = obj.ToString();
                if (consString != "Yes" && doubleApplied)
                {
                    _fInfo.VerticalGroupOffset = _fInfo.VerticalGroupOffset / 2;
                    _fInfo.HorizontalGroupOffset = _fInfo.HorizontalGroupOffset / 2;
                }
                else if (consString == "Yes" && !doubleApplied)
                {
                    _fInfo.VerticalGroupOffset = _fInfo.VerticalGroupOffset * 2;
                    _fInfo.HorizontalGroupOffset = _fInfo.HorizontalGroupOffset * 2;
                    doubleApplied = true;

                }
            }
            // Out-nodes are deduplicated here; OrderSubNodes deduplicates its own list as well.
            outNodes = ArrayListOperations.Unique(outNodes);
            if (outNodes.Count > 0)
                OrderSubNodes(node, outNodes, PrvLvl, 1);

            // Offsets are restored only under node rules, the only case in which they were
            // changed.
            if (_ruleType == PreferredRules.NodeRules)
            {
                _fInfo.VerticalGroupOffset = temp_vertical;
                _fInfo.HorizontalGroupOffset = temp_horizontal;
            }
        }
        /// <summary>
        /// Lays a chain of nodes in a line after strtOrdrNode along the flow. The gap after each
        /// node comes from a NodeDistance rule keyed by its type and the next node's type, else
        /// from the group offset. Example for RightToLeft: start left 500, gap 40, width 80: first
        /// node X 380, next anchor 340, second node X 260.
        /// </summary>
        private void OrderSubNodes(INode strtOrdrNode, ArrayList nonPrrtyNodes)
        {
            // temphd and tempv start at the group offsets and are replaced per pair when a
            // NodeDistance rule exists.
            float temphd = _fInfo.HorizontalGroupOffset;
            float tempv = _fInfo.VerticalGroupOffset;
            string nextLogic = "NotSpecified";
            string údNd = strtOrdrNode.Traits[FlowLayoutTraits.LogicID] as string;
            if (údNd == null)
                údNd = "NotSpecified";
            float transfer;

            if (mcOrnttn == SimpleOrientation.None || mcOrnttn == SimpleOrientation.RightToLeft)
                transfer = TakeCmmnNodeWidth(nonPrrtyNodes);
            else
                transfer = TakeCmmnNodeHeight(nonPrrtyNodes);



            float posXin_zero = strtOrdrNode.Center.X;
            float posYin_zero = strtOrdrNode.Center.Y;
            float posXin = posXin_zero;
            float posYin = posYin_zero;
            int signX = 0;
            int signY = 0;
            // Sign per orientation: LeftToRight +X, RightToLeft -X, TopToBottom +Y, any other -Y.
            if (mcOrnttn == SimpleOrientation.LeftToRight)
                signX = 1;
            else if (mcOrnttn == SimpleOrientation.RightToLeft)
                signX = -1;
            else if (mcOrnttn == SimpleOrientation.TopToBottom)
                signY = 1;
            else
                signY = -1;

            posYin_zero = 0 ;
            posXin_zero = 0 ;
             // The start node's edge facing the flow becomes the anchor.
             if (mcOrnttn == SimpleOrientation.LeftToRight)
                posXin_zero = strtOrdrNode.Bounds.Right;
             else if (mcOrnttn == SimpleOrientation.RightToLeft)
                 posXin_zero =  strtOrdrNode.Bounds.Left;
             else if (mcOrnttn == SimpleOrientation.TopToBottom)
                 posYin_zero = strtOrdrNode.Bounds.Bottom;
             else
                 posYin_zero = strtOrdrNode.Bounds.Top;
            
            float delta = 0;
            object strtLane = null;
            object crrLane = null;
            obj = strtOrdrNode.Traits[FlowLayoutTraits.Lane];
            if (obj != null)
                strtLane = obj;
            // Nothing is positioned for an empty chain.
            if (nonPrrtyNodes.Count > 0)
            {
                INode first = (INode)nonPrrtyNodes[0];
                if (first.Traits.Contains(FlowLayoutTraits.LogicID))
                    nextLogic = first.Traits[FlowLayoutTraits.LogicID] as string;
                // The gap before the first node uses the start node's type paired with the first
                // node's type.
                object _id = _fInfo.FlowLayoutRules.BuildKey(_fInfo.FlowLayoutRules.BuildKey(údNd, nextLogic), FlowLayoutTraits.NodeDistance);

                if (_fInfo.FlowLayoutRules.GetLayoutRule(_id, out obj))
                {
                    // The rule value must be a boxed decimal, since it is unboxed as decimal
                    // before the conversion to float.
                    temphd = (float)(decimal)(obj);
                    tempv = (float)(decimal)(obj);
                }
                if (mcOrnttn == SimpleOrientation.None || mcOrnttn == SimpleOrientation.RightToLeft)
                    delta = first.Bounds.Width;
                else
                    delta = first.Bounds.Height;
               
                if (mcOrnttn == SimpleOrientation.None || mcOrnttn == SimpleOrientation.RightToLeft)
                {
                    // For RightToLeft the first anchor sits one gap before the start node's left
                    // edge, and posYin_zero is 0 there, so the line's Y center is the start node's
                    // center.
                    posXin = posXin_zero + signX * temphd;
                    posYin = posYin_zero * tempv + strtOrdrNode.Center.Y;
                }
                else
                {
                    posXin = posXin_zero * temphd + strtOrdrNode.Center.X;                    
                    posYin = posYin_zero + signY * tempv;
                }              
            }
            // The last node pairs with itself for its gap key.
            for (int i = 0; i < nonPrrtyNodes.Count; i++)
            {
                INode node = (INode)nonPrrtyNodes[i];
                int j;
                if (i == nonPrrtyNodes.Count - 1)
                    j = i;
                else
                    j = i + 1;
                INode nextNode = (INode)nonPrrtyNodes[j];

                // Each node's type and the next node's type form the key for the gap after it.
                if (node.Traits.Contains(FlowLayoutTraits.LogicID))
                    údNd = node.Traits[FlowLayoutTraits.LogicID].ToString() ;
                if (nextNode.Traits.Contains(FlowLayoutTraits.LogicID))
                    nextLogic = nextNode.Traits[FlowLayoutTraits.LogicID].ToString();
                
                object _id = _fInfo.FlowLayoutRules.BuildKey(_fInfo.FlowLayoutRules.BuildKey(údNd, nextLogic), FlowLayoutTraits.NodeDistance);
                if (_fInfo.FlowLayoutRules.GetLayoutRule(_id, out  obj))
                {
                    string type = obj.GetType().ToString();
                    temphd = (float)(decimal)(obj);
                    tempv =(float) (decimal)(obj);
                }
                else
                {
                    // Without a pair rule the group offset is the gap.
                    temphd = _fInfo.HorizontalGroupOffset;
                    tempv = _fInfo.VerticalGroupOffset;
                }
                if (mcOrnttn == SimpleOrientation.None || mcOrnttn == SimpleOrientation.RightToLeft)
                {
                    float memposY = posYin - node.Bounds.Height / 2;

                    // A node whose lane differs from the start node's goes to that lane's top or
                    // left edge instead of the line; a node without Lane trait reuses the lane of
                    // the node before it.
                    obj = node.Traits[FlowLayoutTraits.Lane];
                    if (obj != null)
                        crrLane = obj;
                    if (crrLane is Lane && crrLane != strtLane)
                        memposY = ((Lane)crrLane).Bounds.Y;
                        
                    // For RightToLeft the subtracted term is the full width, so the node's right
                    // edge sits on the anchor; for None it is half the width, centering the node
                    // on it.
                    node.Bounds = new RectangleF(posXin - (1 - signX) * node.Bounds.Width / 2, memposY, node.Bounds.Width, node.Bounds.Height);
                    delta = node.Bounds.Width;
                    posXin += signX * temphd + signX * delta;
                    
                }
                else
                {
                    float memposX = posXin - node.Bounds.Width / 2;
                    obj = node.Traits[FlowLayoutTraits.Lane];
                    if (obj != null)
                        crrLane = obj;
                    if (crrLane is Lane && crrLane != strtLane)
                        memposX = ((Lane)crrLane).Bounds.X;
                    node.Bounds = new RectangleF(memposX, posYin - (1 - signY) * node.Bounds.Height / 2, node.Bounds.Width, node.Bounds.Height);
                  
                    delta = node.Bounds.Height;
                    posYin += signY * tempv + signY * delta;
                }
                // Flags the node placed so later passes skip it.
                DataOperations.Set(node, "ordered", Moved.Yes);

            }
        }
        /// <summary>
        /// It  differs from the standard one as it gives additional offset to the first node of the second level based on their connection
        /// </summary>
        private bool OrderSubNodes(INode strtOrdrNode, ArrayList nonPrrtyNodes, ArrayList PrevLevel, int sign)
        {
            // Places one level of nodes on one side of strtOrdrNode, centered on it across the
            // flow and one group offset away in the direction of sign. Returns false, leaving the
            // rest unplaced, as soon as a node's successor in the list lacks a Lane trait.
            nonPrrtyNodes = ArrayListOperations.Unique(nonPrrtyNodes);
            ArrayList prevCollection = new ArrayList();
            float occupdArea = 0;
            INode trnd = strtOrdrNode;
            float appendix = 0;
            // Semi-level nodes already placed on this side reserve room: their span together with
            // their placed neighbours is measured, doubled and added to the line length, and trnd
            // becomes the one with the smallest X center.
            if (sign == 1 && DataOperations.Get(strtOrdrNode, InternalKeys.SEMILEVEL_OUT, out obj))
                prevCollection = obj as ArrayList;

            if (sign == -1 && DataOperations.Get(strtOrdrNode, InternalKeys.SEMILEVEL_IN, out obj))
                prevCollection = obj as ArrayList;


            if (prevCollection.Count > 0)
            {
                ArrayList nwAlbls = new ArrayList();
                TakeNextLvlCnnctdNodes(prevCollection, nwAlbls, Moved.Yes);
                nwAlbls.AddRange(prevCollection);
                prevCollection.Sort(new XBoundsCenterComparer());
                trnd = (INode)prevCollection[0];
                occupdArea = Common.TakeOccpdArea(nwAlbls, mcOrnttn, out appendix);
                float addd = 1 + Math.Abs(strtOrdrNode.Center.X - (occupdArea / 2 + trnd.Bounds.X));
                occupdArea *= 2;
            }
            // transfer is the reserved room plus the line length, that is node sizes plus node
            // distances between them.
            float transfer = occupdArea;

            if (mcOrnttn == SimpleOrientation.None || mcOrnttn == SimpleOrientation.RightToLeft)
                transfer += TakeCmmnNodeWidth(nonPrrtyNodes);
            else
                transfer += TakeCmmnNodeHeight(nonPrrtyNodes);

            float posXin_zero = strtOrdrNode.Center.X;
            float posYin_zero = strtOrdrNode.Center.Y;

            int signX = 0;
            int signY = 0;
            float delta = 0;
            if (mcOrnttn == SimpleOrientation.LeftToRight)
                signX = 1;
            else if (mcOrnttn == SimpleOrientation.RightToLeft)
                signX = -1;
            else if (mcOrnttn == SimpleOrientation.TopToBottom)
                signY = 1;
            else
                signY = -1;
            if (nonPrrtyNodes.Count > 0)
            {
                INode first = (INode)nonPrrtyNodes[0];
                if (mcOrnttn == SimpleOrientation.None || mcOrnttn == SimpleOrientation.RightToLeft)
                    delta = first.Bounds.Width;
                else
                    delta = first.Bounds.Height;
            }
            object strtLane = null;
            object crrLane = null;
            object nextLane = null;
            obj = strtOrdrNode.Traits[FlowLayoutTraits.Lane];
            if (obj != null)
                strtLane = obj;
            bool vrtclGrpAlgnd = false;
            if (_fInfo.FlowLayoutRules.GetLayoutRule(FlowLayoutTraits.VerticalSubgroupsAlignment, out obj))
                vrtclGrpAlgnd = (bool)obj;

            // Horizontal flows: the line is centered on the start node, shifted back by transfer/2
            // with the orientation sign; with node rules and vertical alignment a start-type node
            // shifts it back by transfer plus an offset and an end-type node forward by one
            // offset. The line sits VerticalGroupOffset above or below the center. Example: center
            // Y 200, offset 80 give 120 or 280.
            if (mcOrnttn == SimpleOrientation.None || mcOrnttn == SimpleOrientation.RightToLeft)
            {
                if (strtNode_ls.Contains(strtOrdrNode.Traits[FlowLayoutTraits.LogicID].ToString()) && vrtclGrpAlgnd && _ruleType == PreferredRules.NodeRules)
                    posXin_zero = posXin_zero - signX * (transfer + _fInfo.HorizontalGroupOffset);
                else if (endNode_ls.Contains(strtOrdrNode.Traits[FlowLayoutTraits.LogicID].ToString()) && vrtclGrpAlgnd && _ruleType == PreferredRules.NodeRules)
                    posXin_zero = posXin_zero + signX * (_fInfo.HorizontalGroupOffset);

                else
                    posXin_zero = posXin_zero - signX * transfer / 2;
                posYin_zero = sign * _fInfo.VerticalGroupOffset + strtOrdrNode.Center.Y;
            }
            else
            {
                // Vertical flows mirror this with X and Y swapped.
                posXin_zero = sign * _fInfo.HorizontalGroupOffset + strtOrdrNode.Center.X;
                if (strtNode_ls.Contains(strtOrdrNode.Traits[FlowLayoutTraits.LogicID].ToString()) && vrtclGrpAlgnd && _ruleType == PreferredRules.NodeRules)
                    posYin_zero = posYin_zero - signY * (transfer + _fInfo.VerticalGroupOffset);
                else if (endNode_ls.Contains(strtOrdrNode.Traits[FlowLayoutTraits.LogicID].ToString()) && vrtclGrpAlgnd && _ruleType == PreferredRules.NodeRules)
                    posYin_zero = posYin_zero + signY * (_fInfo.VerticalGroupOffset);
                else
                    posYin_zero = posYin_zero - signY * transfer / 2;

            }
            // Anchors are rounded to two decimals.
            posXin_zero = (float)Math.Round(posXin_zero, 2);
            posYin_zero = (float)Math.Round(posYin_zero, 2);
            float posXin = posXin_zero;
            float posYin = posYin_zero;
            float dlX = 0f;
            float dlY = 0f;
            // Nodes are placed in list order.
            for (int i = 0; i < nonPrrtyNodes.Count; i++)
            {
                INode node_i = (INode)nonPrrtyNodes[i];
                obj = node_i.Traits[FlowLayoutTraits.Lane];
                if (obj != null)
                    crrLane = obj;
                float cnnctPos;
                if (mcOrnttn == SimpleOrientation.None || mcOrnttn == SimpleOrientation.RightToLeft)
                {
                    float dy = _fInfo.HorizontalNodeDistance;
                    int j;
                    if (i == nonPrrtyNodes.Count - 1)
                        j = i;
                    else
                        j = i + 1;
                    INode nextNode_i = (INode)nonPrrtyNodes[j];
                    // Every node's successor must carry a Lane trait; otherwise the current node
                    // is only flagged placed and the method stops.
                    if ((obj = nextNode_i.Traits[FlowLayoutTraits.Lane]) != null)
                        nextLane = obj;
                    else
                    {
                        DataOperations.Set(node_i , "ordered", Moved.Yes);
                        return false;
                    }
                    float memposY;
                    // A node in another lane than the start node is centered in that lane; when
                    // its row differs from the previous node's the gap dy turns negative.
                    if (crrLane is Lane && crrLane != strtLane)
                        memposY = ((Lane)crrLane).Bounds.Y + 0.5f * ((Lane)crrLane).Bounds.Height;
                    else
                        memposY = posYin;
                    if (memposY != dlY && dlY != 0)
                        dy = -_fInfo.HorizontalNodeDistance;
                    // A node linked to at least two nodes of the previous level is centered
                    // between them instead of taking the running position.
                    if (IsConnectToPrvsLevel(node_i, PrevLevel, mcOrnttn, out cnnctPos))
                        posXin = cnnctPos;
                    else
                        posXin = posXin_zero;
                    // RightToLeft puts the node's right edge on the anchor.
                    if (mcOrnttn == SimpleOrientation.RightToLeft)
                        posXin -= node_i.Bounds.Width;
                    // Half a width is added when the next node lies in another lane.
                    if (crrLane != nextLane)
                        posXin += node_i.Bounds.Width / 2;
                    // When semi-level room is reserved and the node would overlap that strip, it
                    // and all later nodes move past the strip by occupdArea.
                    if (trnd != strtOrdrNode)

                    {
                        RectangleF bounds0 = new RectangleF(appendix, memposY - node_i.Bounds.Height / 2, occupdArea, node_i.Bounds.Height);
                        RectangleF bounds1 = new RectangleF(posXin, memposY - node_i.Bounds.Height / 2, node_i.Bounds.Width, node_i.Bounds.Height);
                        bounds0.Intersect(bounds1);
                        if (bounds0.Width > 0)
                        {
                            posXin += occupdArea;
                            posXin_zero += occupdArea;
                        }

                    }
                    node_i.Bounds = new RectangleF(posXin, memposY - node_i.Bounds.Height / 2, node_i.Bounds.Width, node_i.Bounds.Height);

                    delta = node_i.Bounds.Width;
                    // The running position advances by the node's width plus dy, along the
                    // orientation sign.
                    posXin_zero += signX * dy + signX * delta;
                    dlY = memposY;

                }
                else
                {
                    float dx = _fInfo.VerticalNodeDistance;
                    int j;
                    if (i == nonPrrtyNodes.Count - 1)
                        j = i;
                    else
                        j = i + 1;
                    INode nextNode_i = (INode)nonPrrtyNodes[j];
                    if ((obj = nextNode_i.Traits[FlowLayoutTraits.Lane]) != null)
                        nextLane = obj;
                    else
                    {
                        DataOperations.Set(node_i , "ordered", Moved.Yes);
                        return false;
                    }
                    float memposX;
                    if (crrLane is Lane && crrLane != strtLane)
                        memposX = ((Lane)crrLane).Bounds.X + 0.5f * ((Lane)crrLane).Bounds.Width;
                    else
                        memposX = posXin;
                    if (memposX != dlX && dlX != 0)
                        dx = -_fInfo.VerticalNodeDistance;
                    if (IsConnectToPrvsLevel(node_i, PrevLevel, mcOrnttn, out cnnctPos))
                        posYin = cnnctPos;
                    else
                        posYin = posYin_zero;
                    // BottomToTop puts the node's bottom edge on the anchor.
                    if (mcOrnttn == SimpleOrientation.BottomToTop)
                        posYin -= node_i.Bounds.Height;
                    // In vertical flows a node already flagged placed keeps its bounds; horizontal
                    // flows overwrite them.
                    DataOperations.Get(node_i, "ordered", out obj);
                    if ((Moved)obj == Moved.No)
                        node_i.Bounds = new RectangleF(memposX - node_i.Bounds.Width / 2, posYin, node_i.Bounds.Width, node_i.Bounds.Height);

                    delta = node_i.Bounds.Height;
                    posYin_zero += signY * dx + signY * delta;
                    dlX = memposX;
                }
                DataOperations.Set(node_i, "ordered", Moved.Yes);
            }
           
            return true;
        }

        /// <summary>
        /// For LeftToRight only: a level node with a main-path in-neighbour moves left by three
        /// quarters of its width, one with a main-path out-neighbour moves right by the same
        /// amount, and with both the moves cancel. Example: width 80 gives 60.
        /// </summary>
        private void ReorderSubLevels(ArrayList InNodesLine, SimpleOrientation mcOrnttn)
        {
            foreach (INode node in InNodesLine)
            {
                if (mcOrnttn == SimpleOrientation.LeftToRight)
                {
                    
                    foreach (ILink lnk in node.InLinks)
                        if (CntrlFlowNode(lnk.Origin))
                        {
                            node.Bounds = new RectangleF(node.Bounds.X - (3 * node.Bounds.Width / 4), node.Bounds.Y, node.Bounds.Width, node.Bounds.Height);
                            break;
                        }
                    foreach (ILink lnk in node.OutLinks)
                        if (CntrlFlowNode(lnk.Destination))
                        {
                            node.Bounds = new RectangleF(node.Bounds.X + (3 * node.Bounds.Width / 4), node.Bounds.Y, node.Bounds.Width, node.Bounds.Height);
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Collects neighbours not in nonPrrtyNodes whose type is in the SemiLevel rule and returns
        /// whether any was found; every neighbour must carry a LogicID, since it is converted with
        /// ToString.
        /// </summary>
        private bool IsCnnectedSublevelNodes(INode node,  ArrayList nonPrrtyNodes, out ArrayList subNodes)
        {
            subNodes = new ArrayList();
            ArrayList semiLvlRule = new ArrayList();
            object obj;
            _fInfo.FlowLayoutRules.GetLayoutRule("SemiLevel", out obj);
            if (obj is ArrayList)
                semiLvlRule = (ArrayList)obj;

            foreach (ILink lnk in node.InLinks)
                if (!nonPrrtyNodes.Contains(lnk.Origin) && semiLvlRule.Contains(lnk.Origin.Traits[FlowLayoutTraits.LogicID].ToString()))
                    subNodes.Add(lnk.Origin);
            foreach (ILink lnk in node.OutLinks)
                if (!nonPrrtyNodes.Contains(lnk.Destination) && semiLvlRule.Contains(lnk.Destination.Traits[FlowLayoutTraits.LogicID].ToString()))
                    subNodes.Add(lnk.Destination);

            if (subNodes.Count > 0)
                return true;
            else
                return false;

        }
        /// <summary>
        /// Appends to allLinks each neighbour, in either direction, that is off the main path and
        /// whose ordered flag equals m, and returns the same list; a neighbour reached twice is
        /// added twice.
        /// </summary>
        private ArrayList TakeNextLvlCnnctdNodes(ArrayList NodesLine, ArrayList allLinks, Moved m)
        {
            ArrayList missingNds = new ArrayList();
            foreach (INode node in NodesLine)
            {
                foreach (ILink link in node.InLinks)
                {
                    try
                    {
                        DataOperations.Get(link.Origin, "ordered", out obj);
                        Moved ord = (Moved)obj;
                        if (!CntrlFlowNode(link.Origin) && ord == m)
                            allLinks.Add(link.Origin);
                    }
                    catch
                    {
                    }
                }
                foreach (ILink link in node.OutLinks)
                {
                    try
                    {
                        DataOperations.Get(link.Destination, "ordered", out obj);
                        Moved ord = (Moved)obj;
                        if (!CntrlFlowNode(link.Destination) && ord == m)
                            allLinks.Add(link.Destination);
                    }
                    catch
                    {
                    }

                }
            }

            return allLinks;
        }
        /// <summary>
        /// Collects into allLinks the neighbours in group gr that are joined by non-main links and
        /// whose flag equals m, expanding outward from NodesLine.
        /// </summary>
        private ArrayList TakeAllCnnctdNodes(Group gr, ArrayList NodesLine, ArrayList allLinks, Moved m)
        {
            bool isEnded = false;
            _fInfo.FlowLayoutRules.GetLayoutRule("MainGroupConnector", out obj);
            string mainCntrlPthLogicID = obj.ToString();
            ArrayList ln = new ArrayList();
            while (!isEnded)
            {
                int lvlWhlNCntd = 0;
                foreach (INode node in NodesLine)
                {

                    foreach (ILink link in node.InLinks)
                    {
                        try
                        {
                            DataOperations.Get(link.Origin, "main_group", out obj);
                            Group _lnkGroup = (Group)obj;
                            INode start = _lnkGroup.StartGroupNode;
                           DataOperations.Get(link.Origin, "ordered", out obj);
                            Moved ord = (Moved)obj;
                            string logicGrp = link.Traits[FlowLayoutTraits.LogicID].ToString();
                            if (_lnkGroup == gr && logicGrp != mainCntrlPthLogicID && ord == m)
                                allLinks.Add(link.Origin);
                        }
                        catch
                        {
                        }
                    }
                    foreach (ILink link in node.OutLinks)
                    {
                        try
                        {
                            DataOperations.Get(link.Destination, "main_group", out obj);
                            Group _lnkGroup = (Group)obj;
                            INode start = _lnkGroup.StartGroupNode;
                            DataOperations.Get(link.Destination, "ordered", out obj);
                            Moved ord = (Moved)obj;
                            string logicGrp = link.Traits[FlowLayoutTraits.LogicID].ToString();
                            if (_lnkGroup == gr && logicGrp != mainCntrlPthLogicID && ord == m)
                                allLinks.Add(link.Destination);
                        }
                        catch
                        {
                        }

                    }
                    if (allLinks.Count > 0)
                    {
                        lvlWhlNCntd++;
                        ln.AddRange(allLinks);
                    }
                }
                if (lvlWhlNCntd == 0)
                    isEnded = true;
                else
                    TakeAllCnnctdNodes(gr, ln, allLinks, m);
            }
            return allLinks;
        }

        /// <summary>
        /// True only when the node links to two or more nodes of the previous level; Pos is then
        /// their center point along the given orientation from Common.TakeCenterPoint. A single
        /// link gives false and Pos 0.
        /// </summary>
        private bool IsConnectToPrvsLevel(INode node, ArrayList PrevLevel, SimpleOrientation mcOrnttsn, 
            out float Pos)
        {
            bool inn = false;
            Pos = 0f;
            ArrayList conns = Common.GetAllLinkNodes(node);
            ArrayList intrsctn = Common.Intersection(conns, PrevLevel);
            if (intrsctn.Count > 1)
            {
                Pos = Common.TakeCenterPoint(intrsctn, mcOrnttsn);
                inn = true;
            }
            return inn;

        }
        /// <summary>
        /// Return inLink that connects node to destination
        /// </summary>
        private ILink TakeCrrntInLink(INode o, INode d)
        {
            // Falls back to d's first in-link when none comes from o, so d needs at least one
            // in-link.
            ILink lnk = d.InLinks[0];
            foreach (ILink itm in d.InLinks)
                if (itm.Origin == o)
                {
                    lnk = itm;
                    break;
                }
            return lnk;
        }
        /// <summary>
        /// Return outLink that connects node to destination
        /// </summary>
        private ILink TakeCrrntOutLink(INode o, INode d)
        {
            // Falls back to o's first out-link, so o needs at least one.
            ILink lnk = o.OutLinks[0];
            foreach (ILink itm in o.OutLinks)
                if (itm.Destination == d)
                {
                    lnk = itm;
                    break;
                }
            return lnk;

        }
        /// <summary>
        /// Sum of widths plus HorizontalNodeDistance between neighbours: n widths and n - 1 gaps.
        /// Example: three nodes 50 wide with a gap of 20 give 190; an empty list gives 0.
        /// </summary>
        private float TakeCmmnNodeWidth(ArrayList Nodes)
        {
            float w = 0;
            float hnver = 0;
            foreach (INode node in Nodes)
            {
                // hnver is 0 for the first node, so gaps are counted only between nodes.
                w += node.Bounds.Width + hnver;
                hnver = _fInfo.HorizontalNodeDistance;
            }
            return w;
        }
        /// <summary>
        /// Height counterpart of TakeCmmnNodeWidth, using VerticalNodeDistance.
        /// </summary>
        private float TakeCmmnNodeHeight(ArrayList Nodes)
        {
            float h = 0;
            float hnver = 0;
            foreach (INode node in Nodes)
            {
                h += node.Bounds.Height + hnver;
                hnver = _fInfo.VerticalNodeDistance;
            }
            return h;
        }
        #endregion

        #region Insert delete operations
        /// <summary>
        /// Re-lays the group affected by inserting InNode when predecessor is above 0, or by
        /// removing it otherwise, then shifts the groups after it by the change in group size when
        /// subgroups are not aligned. Rules and offsets are refreshed as in Arrange first.
        /// </summary>
        public bool InsertDeleteNode(int predecessor, INode InNode, object iNodeCnnct)
        {
            INode anotherNode = null;

            this.RuleManagment();
            
            bool vrtclGrpAlgnd = false;
            if (_fInfo.FlowLayoutRules.GetLayoutRule(FlowLayoutTraits.VerticalSubgroupsAlignment, out obj))
                vrtclGrpAlgnd = (bool)obj;
            if (_ruleType == PreferredRules.ConnectorRules)
                CorrectDistances("all");
            if (vrtclGrpAlgnd && _ruleType == PreferredRules.NodeRules)
            {
                if (mcOrnttn == SimpleOrientation.None || mcOrnttn == SimpleOrientation.RightToLeft)
                    CorrectDistances("vertical");
                else
                    CorrectDistances("horizontal");
            }
           
            // The anchor is iNodeCnnct when it is an INode, else InNode's first in-link origin,
            // else its first out-link destination; a node with no links and no anchor is refused.
            if (!(iNodeCnnct is INode))
                if (InNode.InLinks.Count > 0)
                {
                    ILink linr = InNode.InLinks[0];
                    anotherNode = linr.Origin;
                }
                else if (InNode.OutLinks.Count > 0)
                {
                    ILink linr = InNode.OutLinks[0];
                    anotherNode = linr.Destination;
                }
                else
                    return false;
            else if (iNodeCnnct is INode)                
                 anotherNode = (INode)iNodeCnnct;                 
            else
                return false;
            
            // Integer Lane traits are converted to Lane objects in place; an out-of-range index or
            // another type refuses the operation, possibly after earlier nodes were already
            // converted.
            foreach (INode node in _graph.Nodes)
            {
                obj = node.Traits[FlowLayoutTraits.Lane];
                if (obj != null)
                    if (!(obj is Lane))
                    {
                        if (obj is int && (int)obj < Lanes.Count)
                            node.Traits[FlowLayoutTraits.Lane] = _lanes[(int)obj];
                        else
                            return false;
                    }
             }

            Group nwGroup = new Group();
            INode tstter;
            // An insertion follows the anchor's group, a removal InNode's own group.
            if (predecessor > 0)
                tstter = anotherNode;
            else
                tstter = InNode;
            if (DataOperations.Get(tstter, "main_group", out obj))
            {
                if (obj is Group)
                    nwGroup = obj as Group;
            }
            else
            {
                // No group is recorded: the graph is regrouped from scratch, keeping InNode's
                // keys, and lanes are reassigned by intersection; without lanes the operation is
                // refused.
                foreach (INode node in iGraph.Nodes)
                    if (node != InNode)
                        RemoveInternalKeys(node);

                RuleManagment();

                if (_ruleType == PreferredRules.ConnectorRules)
                {
                    ArrayList possibleConnectorRules = new ArrayList();
                    if (_fInfo.FlowLayoutRules.GetLayoutRule("Possible_ConnectorRules", out obj))
                        possibleConnectorRules.AddRange((ArrayList)obj);
                    if (possibleConnectorRules.Count <= 0)
                        return false;
                    int cnt = 0;
                    foreach (string key in possibleConnectorRules)
                    {
                        if (_fInfo.FlowLayoutRules.GetLayoutRule(key, out obj))
                            cnt++;
                    }
                    if (cnt == 0)
                        return false;
                }

                Nodes.Clear();
                NodeCollection iGraphNodes = (NodeCollection)_graph.Nodes.Clone();
                foreach (INode node in iGraphNodes)
                {
                    string currentLogic = "";
                    if (node.Traits.Contains(FlowLayoutTraits.LogicID))
                        currentLogic = node.Traits[FlowLayoutTraits.LogicID].ToString();
                    // Here, unlike Arrange, an admitted LogicID suffices under any rule type.
                    if (PossibleNodeLogic.Contains(currentLogic) || _ruleType == PreferredRules.ConnectorRules)
                        _nodes.Add(node);
                }

                // The false argument makes grouping sort the nodes by position.
                SeparateGraphGroups(iGraph, false);

                ArrayList rstOfNodes = (ArrayList)Nodes.Clone();

                if (_lanes != null && _lanes.Count > 0)
                {
                    foreach (Lane l in _lanes)
                    {
                        foreach (INode node in rstOfNodes)
                            if (l.Bounds.IntersectsWith(node.Bounds))
                            {
                                node.Traits[FlowLayoutTraits.Lane] = l;
                                if (!l.LaneNodes.Contains(node))
                                    l.LaneNodes.Add(node);
                            }
                    }
                }
                else
                    return false;
                if (DataOperations.Get(tstter, "main_group", out obj))
                {
                    if (obj is Group)
                        nwGroup = obj as Group;
                    else
                        return false;
                }
            }
            // Insertion adds InNode to the group and records the group on it; removal takes it out
            // of the group's nodes and end nodes.
            if (predecessor > 0)
            {
                nwGroup.Nodes.Add(InNode);
                DataOperations.Set(InNode, "main_group", nwGroup);
            }
            else
            {
                nwGroup.Nodes.Remove(InNode);
                if (nwGroup.EndGroupNodes.Contains(InNode))
                    nwGroup.EndGroupNodes.Remove(InNode);
            }
            // The group and all groups chained from it are flagged unplaced so ArrangeSubGroup and
            // ArrangeLinkedGroups can move them again.
            ArrayList crrGrN = new ArrayList();

            crrGrN.AddRange(nwGroup.Nodes);
            // TakeAllLinkedGroups appends the chained groups' nodes to crrGrN.
            TakeAllLinkedGroups(nwGroup.EndGroupNodes, crrGrN);
            foreach (INode node in crrGrN)
                DataOperations.Set(node, "ordered", Moved.No);
            // Size before re-layout, compared with the size afterwards to shift the groups that
            // follow.
            float hWhdth = nwGroup.Bounds.Width;
            float vHght = nwGroup.Bounds.Height;

            // Copy of the group order before re-layout, used below to pick the groups that follow.
            ArrayList ordGrs = (ArrayList)GraphGroups.Clone();
            Group gr = nwGroup;
            // A group without start node, such as the empty Group left when no group was found,
            // ends the operation.
            if (gr.StartGroupNode == null)
                return false;
            // The group's node list is sorted by position in place.
            gr.Nodes.Sort(new NodeComparer(mcOrnttn));

            // Re-lays the group from its start node's current position, so the start node itself
            // stays.
            this.ArrangeSubGroup(gr, gr.StartGroupNode.Bounds.X, gr.StartGroupNode.Bounds.Y);

            ArrayList orderedNds = new ArrayList();
            orderedNds.AddRange(gr.Nodes);

            ArrayList rcrEnds = gr.EndGroupNodes;
            ArrayList orderedGraphGroups = new ArrayList();
            orderedGraphGroups = this.ArrangeLinkedGroups(gr, rcrEnds, mcOrnttn, orderedGraphGroups);
            // Same overlap resolution and spreading as in ArrangeGraphs.
            if (_ruleType == PreferredRules.NodeRules)
            {
                ArrayList allCnnctdNodes;
                ArrayList dt = new ArrayList();
                ArrayList cntrlFlowNds = OrderedControlFlowNodes(gr);
                foreach (INode node in cntrlFlowNds)
                {
                    ArrayList prvsNds = dt;
                    if (vrtclGrpAlgnd)
                    {
                        dt = Common.TakeAllCnnctd(node, groupBorderNode_ls);
                        allCnnctdNodes = Common.TakeAllCnnctd(node);
                        ArrayList endGrIntrSct = Common.Intersection(allCnnctdNodes, gr.EndGroupNodes);
                        allCnnctdNodes = TakeAllLinkedGroups(endGrIntrSct, allCnnctdNodes);
                        allCnnctdNodes = ArrayListOperations.Unique(allCnnctdNodes);
                    }
                    else
                    {
                        dt = Common.TakeAllCnnctd(node);
                        ArrayList endGrIntrSct = Common.Intersection(dt, gr.EndGroupNodes);
                        dt = TakeAllLinkedGroups(endGrIntrSct, dt);
                       dt= ArrayListOperations.Unique(dt);
                       allCnnctdNodes = dt;

                    }

                    RectangleF prevMax = Common.OccupiedArea(dt);

                    RectangleF currMax = Common.OccupiedArea(prvsNds);
                    float delta = 0;
                    if (mcOrnttn == SimpleOrientation.LeftToRight)
                    {
                        if (currMax.Width > 0 && currMax.Right > prevMax.X)
                        {
                            delta = Math.Abs(currMax.Right - prevMax.X) + _fInfo.HorizontalNodeDistance;
                            foreach (INode n in allCnnctdNodes)
                                n.Bounds = new RectangleF(n.Bounds.X + delta, n.Bounds.Y, n.Bounds.Width, n.Bounds.Height);

                        }
                    }
                    else if (mcOrnttn == SimpleOrientation.TopToBottom)
                    {
                        if (currMax.Height > 0 && currMax.Bottom > prevMax.Y)
                        {
                            delta = Math.Abs(currMax.Bottom - prevMax.Y) + _fInfo.VerticalGroupOffset;
                            foreach (INode n in allCnnctdNodes)
                                n.Bounds = new RectangleF(n.Bounds.X, n.Bounds.Y + delta, n.Bounds.Width, n.Bounds.Height);

                        }
                    }
                    else if (mcOrnttn == SimpleOrientation.RightToLeft)
                    {
                        if (currMax.Width > 0 && currMax.Left < prevMax.Right)
                        {
                            delta = Math.Abs(currMax.Left - prevMax.Right) + _fInfo.HorizontalNodeDistance;
                            foreach (INode n in allCnnctdNodes)
                                n.Bounds = new RectangleF(n.Bounds.X - delta, n.Bounds.Y, n.Bounds.Width, n.Bounds.Height);

                        }
                    }
                    else if (mcOrnttn == SimpleOrientation.BottomToTop)
                    {
                        if (currMax.Height > 0 && currMax.Top < prevMax.Bottom)
                        {
                            delta = Math.Abs(currMax.Top - prevMax.Bottom) + _fInfo.VerticalGroupOffset;
                            foreach (INode n in allCnnctdNodes)
                                n.Bounds = new RectangleF(n.Bounds.X, n.Bounds.Y - delta, n.Bounds.Width, n.Bounds.Height);

                        }
                    }
                }
                FlowLayout.EnlargeGraph enGraph = new FlowLayout.EnlargeGraph(mainConnector, mcOrnttn);
                float hDsplsmnt;
                if (mcOrnttn == SimpleOrientation.None || mcOrnttn == SimpleOrientation.RightToLeft)
                    hDsplsmnt = _fInfo.HorizontalNodeDistance;
                else
                    hDsplsmnt = _fInfo.VerticalNodeDistance;
                enGraph.Arrange("NotOrdered", gr.StartGroupNode, null, gr.Nodes, hDsplsmnt);
                if (vrtclGrpAlgnd)
                {
                    // Unlike ArrangeGraphs, every group whose start node is in this lane is
                    // stacked, not only this group's chain.
                    ArrayList crrGrN1 =(ArrayList) _graphGroups.Clone();
                    ArrayList ord = new ArrayList();
                    if (gr.StartGroupNode.Traits[FlowLayoutTraits.Lane] != null)
                    {
                        Lane lane = (Lane)gr.StartGroupNode.Traits[FlowLayoutTraits.Lane];
                        Group otherGr = new Group();
                        while (FindLaneProcess(crrGrN1, lane, out otherGr))
                        {
                            crrGrN1.Remove(otherGr);
                            ord.Add(otherGr);
                        }
                    }
                    if (mcOrnttn == SimpleOrientation.None || mcOrnttn == SimpleOrientation.RightToLeft)
                        ord.Sort(new GroupComparer(SimpleOrientation.TopToBottom));
                    else
                        ord.Sort(new GroupComparer(SimpleOrientation.LeftToRight));
                    float prvPos = 0f;
                    if (ord.Count > 0)
                    {
                        Group grpFr = ord[0] as Group;
                        string grpHdLgc = grpFr.StartGroupNode.Traits[FlowLayoutTraits.LogicID].ToString();
                        if (!endNode_ls.Contains(grpFr.StartGroupNode.Traits[FlowLayoutTraits.LogicID].ToString()))
                        {
                            ArrayList segNds = (ArrayList)grpFr.Nodes.Clone();
                            if (grpFr.StartGroupNode.Traits[FlowLayoutTraits.Lane] != null)
                            {
                                Lane lane = grpFr.StartGroupNode.Traits[FlowLayoutTraits.Lane] as Lane;
                                foreach (INode n in grpFr.Nodes)
                                    if (n.Traits[FlowLayoutTraits.Lane] != null && lane != (Lane)n.Traits[FlowLayoutTraits.Lane])
                                        segNds.Remove(n);
                            }
                            foreach (INode n in grpFr.EndGroupNodes)
                                segNds.Remove(n);
                            RectangleF occupiedArea = Common.OccupiedArea(segNds);
                            if (mcOrnttn == SimpleOrientation.None || mcOrnttn == SimpleOrientation.RightToLeft)
                                prvPos = occupiedArea.Bottom + _fInfo.VerticalGroupOffset;
                            else if (mcOrnttn == SimpleOrientation.TopToBottom || mcOrnttn == SimpleOrientation.BottomToTop)
                                prvPos = occupiedArea.Right + _fInfo.HorizontalGroupOffset;
                        }
                    }
                    for (int i = 1; i < ord.Count; i++)
                    {
                        Group group = ord[i] as Group;

                        ArrayList crrGrpNods = (ArrayList)group.Nodes.Clone();
                        if (group.StartGroupNode.Traits[FlowLayoutTraits.Lane] != null)
                        {
                            Lane lane = group.StartGroupNode.Traits[FlowLayoutTraits.Lane] as Lane;
                            foreach (INode n in group.Nodes)
                                if (n.Traits[FlowLayoutTraits.Lane] != null && lane != (Lane)n.Traits[FlowLayoutTraits.Lane])
                                    crrGrpNods.Remove(n);
                        }
                        if (!endNode_ls.Contains(group.StartGroupNode.Traits[FlowLayoutTraits.LogicID].ToString()) && prvPos != 0)
                        {
                            RectangleF prvMx = Common.OccupiedArea(crrGrpNods);
                            float delta = 0f;
                            if (mcOrnttn == SimpleOrientation.None || mcOrnttn == SimpleOrientation.RightToLeft)
                                delta = prvPos - prvMx.Y;
                            else if (mcOrnttn == SimpleOrientation.TopToBottom || mcOrnttn == SimpleOrientation.BottomToTop)
                                delta = prvPos - prvMx.X;


                            foreach (INode n in group.EndGroupNodes)
                                if (strtNode_ls.Contains(n.Traits[FlowLayoutTraits.LogicID].ToString()))
                                    crrGrpNods.Remove(n);
                            foreach (INode node in crrGrpNods)
                            {
                                string aNodeLogicID = node.Traits[FlowLayoutTraits.LogicID].ToString();
                                RectangleF bounds = node.Bounds;
                                if (mcOrnttn == SimpleOrientation.None || mcOrnttn == SimpleOrientation.RightToLeft)
                                    bounds.Offset(0, delta);
                                else if (mcOrnttn == SimpleOrientation.TopToBottom || mcOrnttn == SimpleOrientation.BottomToTop)
                                    bounds.Offset(delta, 0);
                                node.Bounds = bounds;
                            }
                        }
                        foreach (INode n in group.EndGroupNodes)
                            crrGrpNods.Remove(n);
                        RectangleF prvsMx = Common.OccupiedArea(crrGrpNods);
                        if (mcOrnttn == SimpleOrientation.None || mcOrnttn == SimpleOrientation.RightToLeft)
                            prvPos = prvsMx.Bottom + _fInfo.VerticalGroupOffset;
                        else if (mcOrnttn == SimpleOrientation.TopToBottom || mcOrnttn == SimpleOrientation.BottomToTop)
                            prvPos = prvsMx.Right + _fInfo.HorizontalGroupOffset;
                    }
                }
                enGraph.Arrange("Ordered", gr.StartGroupNode, null, gr.Nodes, hDsplsmnt);



            }

            // Chained groups re-placed here drop out of the copy, so they are not shifted again
            // below.
            foreach (Group links in orderedGraphGroups)
                if (ordGrs.Contains(links))
                {
                    orderedNds.AddRange(links.Nodes);
                    ordGrs.Remove(links);
                }

            // After an insertion, rows or columns of InNode's lane are pushed apart; a missing or
            // non-Lane trait returns false although the group has already been re-laid.
            if (predecessor > 0)
            {
                Lane crlne = new Lane();
                obj = InNode.Traits[FlowLayoutTraits.Lane];
                if (obj != null)
                {
                    if (obj is Lane)
                        crlne = (Lane)(obj);
                    else
                        return false;
                }
                else
                    return false;

                FlowLayout.EnlargeGraph enGraph = new FlowLayout.EnlargeGraph(crlne.LaneNodes, mainConnector, mcOrnttn);
                
                if (_ruleType == PreferredRules.NodeRules)
                {
                    if (mcOrnttn == SimpleOrientation.None || mcOrnttn == SimpleOrientation.RightToLeft)
                        enGraph.RearrangeInYDrctn(_fInfo.VerticalNodeDistance);
                    else
                        enGraph.RearrangeInXDrctn(_fInfo.HorizontalNodeDistance);
                }
                else
                {
                    enGraph.RearrangeInYDrctn(_fInfo.VerticalNodeDistance);
                    enGraph.RearrangeInXDrctn(_fInfo.HorizontalNodeDistance);
                }
            }
            // Growth of the group: positive after an insertion that enlarged it, negative after a
            // removal that shrank it.
            float dmvx = nwGroup.Bounds.Width - hWhdth;
            float dmvy = nwGroup.Bounds.Height - vHght;

            // Removals under node rules with vertical alignment re-sort the groups across the
            // flow; predecessor 0 does not.
            if (vrtclGrpAlgnd && _ruleType == PreferredRules.NodeRules && predecessor<0)
            {
                if (mcOrnttn == SimpleOrientation.None || mcOrnttn == SimpleOrientation.RightToLeft)
                    GraphGroups.Sort(new GroupComparer(SimpleOrientation.TopToBottom));

                else
                    GraphGroups.Sort(new GroupComparer(SimpleOrientation.LeftToRight));
            }
            // Groups after nwGroup in GraphGroups are collected from the copy taken before
            // re-layout.
            int crrWhlNdx = GraphGroups.IndexOf(nwGroup);
            ArrayList otherGroups = new ArrayList();
            if (!(crrWhlNdx < 0))
            {
                for (int i = (crrWhlNdx + 1); i < ordGrs.Count; i++)
                    otherGroups.Add(ordGrs[i]);
            }

            // Links are reset to straight lines; bends have to be recomputed with BendLinks.
            foreach (ILink link in _graph.Links)
            {
                ArrayList points = new ArrayList();
                points.Add(new PointF(link.Origin.Center.X, link.Origin.Center.Y));
                points.Add(new PointF(link.Destination.Center.X, link.Destination.Center.Y));
                link.SetPoints(points);
            }
            // Without vertical alignment later groups move by the growth; a group that grew 60
            // wide and 0 tall, for example, moves each later group 60 to the right.
            if (!vrtclGrpAlgnd)
            {
            MoveRestNodes(otherGroups, dmvx, dmvy);
            
            }
            return true;
        }

        /// <summary>
        /// Offsets every node of each group by the given amounts; a node listed in two groups moves
        /// twice.
        /// </summary>
        private void MoveRestNodes(ArrayList restGroups, float deltaX, float deltaY)
        {
            foreach (Group gr in restGroups)
            {
                foreach (INode node in gr.Nodes)
                {
                    RectangleF rct = node.Bounds;
                    rct.Offset(deltaX, deltaY);
                    node.Bounds = rct;
                }
            }
        }
        #endregion
        #region Control flow order
        /// <summary>
        /// Main-path nodes of a group in path order, starting at the group's start node; the local
        /// strtNode_ls hides the field of the same name, which stays untouched. An empty path
        /// yields just the start node.
        /// </summary>
        private ArrayList OrderedControlFlowNodes(Group prvsGr)
        {
            ArrayList StrtNdf = new ArrayList();
            int len = 0;
            INode curNode;
            ArrayList strtNode_ls = new ArrayList();
            foreach (INode node in prvsGr.Nodes)
                if (CntrlFlowNode(node,prvsGr))
                    StrtNdf.Add(node);
            len = StrtNdf.Count;
            strtNode_ls = new ArrayList();
            curNode = prvsGr.StartGroupNode;

            while (len > 0)
            {
                string match_str = curNode.Traits[FlowLayoutTraits.LogicID].ToString();
              INode cntrlFlow = TakeNextCntrlFlowNode(curNode, StrtNdf);
              if (cntrlFlow == curNode)
                  break;
              StrtNdf.Remove(cntrlFlow);
              len--;
              curNode = cntrlFlow;
              strtNode_ls.Add(cntrlFlow);
            }
            if(strtNode_ls.Count==0)
                strtNode_ls.Add( prvsGr.StartGroupNode);
            else if (!strtNode_ls.Contains(prvsGr.StartGroupNode))
                strtNode_ls.Insert(0, prvsGr.StartGroupNode);
            strtNode_ls = ArrayListOperations.Unique(strtNode_ls);

            return strtNode_ls;
            
        }
        #endregion

        /// <summary>
        /// Sets the lane's bounds to its nodes' bounding box plus LevelOffset on each side.
        /// Example: nodes spanning X 100 to 400 and Y 50 to 150 with LevelOffset 10 give (90, 40,
        /// 320, 120).
        /// </summary>
        private void EnlargeLane(Lane l)
        {   
            float max = 0;
            float maxV = 0;
            float min = 0;
            float minV = 0;
            if (l.LaneNodes.Count > 0)
            {
                maxV = (l.LaneNodes[0] as INode).Bounds.Bottom;
                max = (l.LaneNodes[0] as INode).Bounds.Right;
                minV = (l.LaneNodes[0] as INode).Bounds.Y;
                min = (l.LaneNodes[0] as INode).Bounds.X;
            }
            
            foreach (INode n in l.LaneNodes)
            {
                if (n.Bounds.Right > max)
                    max = n.Bounds.Right;
                if (n.Bounds.Bottom > maxV)
                    maxV = n.Bounds.Bottom;

                if (n.Bounds.Left < min)
                    min = n.Bounds.Left;
                if (n.Bounds.Top < minV)
                    minV = n.Bounds.Top;
            }
            RectangleF bounds = new RectangleF(min - _fInfo.LevelOffset, minV - _fInfo.LevelOffset, Math.Abs(max - min) + (2 * _fInfo.LevelOffset), Math.Abs(maxV - minV) + (2 * _fInfo.LevelOffset));
            l.Bounds = bounds;
        }

        #region Properties
        /// <summary>
        /// Admitted LogicIDs, rebuilt by RuleManagment.
        /// </summary>
        internal ArrayList PossibleNodeLogic
        {
            get { return _possibleNodeLogic; }
            set { _possibleNodeLogic = value; }
        }
        internal ArrayList GraphGroups
        {
            get { return _graphGroups; }
            set { _graphGroups = value; }
        }
        internal string nonLogic
        {
            get { return _nonLogic; }
            set { _nonLogic = value; }
        }

        /// <summary>
        /// Nodes of the current layout; Arrange and InsertDeleteNode clear and refill it.
        /// </summary>
        internal ArrayList Nodes
        {
            get { return _nodes; }
            set { _nodes = value; }
        }
        internal FlowLayoutInfo LayoutInfo
        {
            get { return _fInfo; }
            set { _fInfo = value; }
        }
        /// <summary>
        /// Same graph field that Arrange sets; read by CorrectDistances, InsertDeleteNode and the
        /// bending methods.
        /// </summary>
        public IGraph iGraph
        {
            get { return _graph; }
            set { _graph = value; }
        }
        /// <summary>
        /// Lanes have to be assigned here before Arrange for lane placement to happen; Arrange
        /// re-sorts this list in place.
        /// </summary>
        public ArrayList Lanes
        {
            get { return _lanes; }
            set { _lanes = value; }
        }
        internal ITensor TensorGraph
        {
            get { return _tensor; }
            set { _tensor = value; }
        }
        #endregion
        #region public operations

        #region LinkBending
        /// <summary>
        /// Bends every link after a layout. recreateGraph reloads the rule-derived fields first,
        /// and the orientation is reread when its rule exists. StandardLinkBend, true when absent,
        /// picks geometric bending; otherwise per-link rules are tried with geometric bending as
        /// fallback. Finally links meeting the same node side are spread apart.
        /// </summary>
        public void BendLinks(bool recreateGraph)
        {
            if (recreateGraph)
                this.RuleManagment();
            if (_fInfo.FlowLayoutRules.GetLayoutRule("MainConnectorOrientation", out obj))
            {
                if (obj is SimpleOrientation)
                    mcOrnttn = (SimpleOrientation)obj;
                else
                    mcOrnttn = SimpleOrientation.LeftToRight;                 
            }
            bool stndrdBnd = true;
            if (_fInfo.FlowLayoutRules.GetLayoutRule(FlowLayoutTraits.StandardLinkBend, out obj))
                stndrdBnd = (bool)obj;
            if (stndrdBnd)
                StandardBend(null, recreateGraph, iGraph.Links);
            else
                RuleManagedBend(recreateGraph);
          this.SeparateNodeSideLinks();
        }

        #region StandardManipulation
        /// <summary>
        /// Geometric bending for the given links. A new BendLinks is made when bl is null and its
        /// tensor kept in TensorGraph; the StandardCall rule tells it the call comes from here.
        /// </summary>
        private void StandardBend(BendLinks bl, bool recreateGraph, LinkCollection links)
        {
            if (bl == null)
            {
                bl = new BendLinks(iGraph, mainConnector, mcOrnttn);
                this.TensorGraph = bl._tensor;
                bl.flowRules = _fInfo.FlowLayoutRules;
            }
            bl.flowRules.AddLayoutRule("StandardCall", true);
            
            OrderDirection logOrientation = OrderDirection.NotSpecified;
            int nr = 0;
            foreach (ILink link in links)
            {
                nr++;
                RectangleF ls = new RectangleF(link.Destination.Bounds.X, link.Origin.Bounds.Y, link.Origin.Bounds.Width, link.Origin.Bounds.Height);
                RectangleF sl = new RectangleF(link.Origin.Bounds.X, link.Destination.Bounds.Y, link.Origin.Bounds.Width, link.Origin.Bounds.Height);
                ArrayList dlt = new ArrayList();
                dlt.Add(link.Origin.Center);
                dlt.Add(link.Destination.Center);
                float rtio = LineOperations.AngleFactor(dlt);

                if (link.RuntimeData.Contains("LinkAllPoints"))
                    bl.SetLinkProp(link, dlt);
                // logOrientation carries across links: it changes only when a link's LogicID has a
                // direction rule.
                if (link.Traits.Contains(FlowLayoutTraits.LogicID))
                    if (_fInfo.FlowLayoutRules.GetLayoutRule(link.Traits[FlowLayoutTraits.LogicID].ToString(), out obj))
                        logOrientation = (OrderDirection)obj;
                // Horizontal flows. Links touching a start-type node get special handling; all
                // others go straight to the near-alignment tests.
                if (mcOrnttn == SimpleOrientation.None || mcOrnttn == SimpleOrientation.RightToLeft)
                {
                    string strt = "NON";
                    string end = "NON";
                    obj = link.Origin.Traits[FlowLayoutTraits.LogicID];
                    if (obj != null)
                        strt = obj.ToString();
                    obj = link.Destination.Traits[FlowLayoutTraits.LogicID];
                    if (obj != null)
                        end = obj.ToString();
                    if (strtNode_ls.Contains(strt) || strtNode_ls.Contains(end))
                    {
                        INode minimum;
                        INode maximum;

                        // minimum is the end with the smaller X center.
                        if (link.Origin.Center.X < link.Destination.Center.X)
                        {
                            minimum = link.Origin;
                            maximum = link.Destination;
                        }
                        else
                        {
                            maximum = link.Origin;
                            minimum = link.Destination;
                        }
                        Group min;
                        Group max;
                        // The groups of the two ends are read so that min belongs to the
                        // start-type end; a failed cast sets both to null.
                        if (strtNode_ls.Contains(strt))
                        {
                            try
                            {
                                min = (Group)link.Origin.RuntimeData["main_group"];
                                max = (Group)link.Destination.RuntimeData["main_group"];
                            }
                            catch
                            {
                                max = null;
                                min = null;
                            }
                            
                        }
                        else
                        {
                            try
                            {
                                min = link.Destination.RuntimeData["main_group"] as Group;
                                max = link.Origin.RuntimeData["main_group"] as Group;
                            }
                            catch
                            {
                                min = null;
                                max = null;
                            }
                        }

                        LinkedToOtherProcessGroup linkedToOtherGroupA = LinkedToOtherProcessGroup.No;
                        LinkedToOtherProcessGroup linkedToOtherGroupB = LinkedToOtherProcessGroup.No;
                        if (DataOperations.Get(minimum, "linked_to_othr_grp", out obj))
                            linkedToOtherGroupB = (LinkedToOtherProcessGroup)obj;
                        if (DataOperations.Get(maximum, "linked_to_othr_grp", out obj))
                            linkedToOtherGroupA = (LinkedToOtherProcessGroup)obj;

                        // another holds when both ends share one group, neither end is its start
                        // node and their linked flags differ; the link then gets a Z bend from a
                        // start-type origin or a G bend toward a start-type destination.
                        bool another = false;
                        if (min != null && max != null &&
                            min.StartGroupNode != minimum &&
                            min.StartGroupNode != maximum &&
                            linkedToOtherGroupA != linkedToOtherGroupB &&
                            min == max)
                            another = true;
                        
                        if (another)
                        {
                            if (strtNode_ls.Contains(strt))
                                bl.Y_ZType_Bend(link, null);
                            else if (strtNode_ls.Contains(end))
                                bl.LD_GType_Bend(link, null);
                        }
                        else
                        {
                            // Nearly level ends, whose Y centers differ by less than half the
                            // smaller width, get a straight-add bend of a quarter of the vertical
                            // group offset; nearly stacked ends get the X counterpart; otherwise
                            // main-connector links bend X first and others Y first. Example:
                            // widths 80 and 60, centers Y 100 and 120, offset 80 give a bend of
                            // 20.
                            if (Math.Abs(link.Origin.Center.Y - link.Destination.Center.Y) < Math.Min(link.Origin.Bounds.Width, link.Destination.Bounds.Width) / 2)
                                bl.YStrtAddBend(link, _fInfo.VerticalGroupOffset / 4);
                            else if (Math.Abs(link.Origin.Center.X - link.Destination.Center.X) < Math.Min(link.Origin.Bounds.Height, link.Destination.Bounds.Height) / 2)
                                bl.XStrtAddBend(link, _fInfo.HorizontalGroupOffset / 4);
                            else
                            {
                                obj = link.Traits[FlowLayoutTraits.LogicID];
                                if (obj != null && obj.ToString() == mainConnector)
                                    bl.X_ZType_Bend(link, null, logOrientation);
                                else
                                    bl.Y_ZType_Bend(link, null, logOrientation);
                            }
                        }
                    }
                    else
                    {
                        if (Math.Abs(link.Origin.Center.Y - link.Destination.Center.Y) < Math.Min(link.Origin.Bounds.Width, link.Destination.Bounds.Width) / 2)
                            bl.YStrtAddBend(link, _fInfo.VerticalGroupOffset / 4);
                        else if (Math.Abs(link.Origin.Center.X - link.Destination.Center.X) < Math.Min(link.Origin.Bounds.Height, link.Destination.Bounds.Height) / 2)
                            bl.XStrtAddBend(link, _fInfo.HorizontalGroupOffset / 4);
                        else
                        {
                            obj = link.Traits[FlowLayoutTraits.LogicID];
                            if (obj != null && obj.ToString() == mainConnector)
                                bl.X_ZType_Bend(link, null, logOrientation);
                            else
                                bl.Y_ZType_Bend(link, null, logOrientation);
                        }
                    }
                }
                // Vertical flows mirror these rules: X alignment is tested first, main-connector
                // links bend Y first and others X first, and shared-group links get X Z bends or
                // RT G bends.
                if (mcOrnttn == SimpleOrientation.TopToBottom || mcOrnttn == SimpleOrientation.BottomToTop)
                {
                    string strt = "NON";
                    string end = "NON";
                    obj = link.Origin.Traits[FlowLayoutTraits.LogicID];
                    if (obj != null)
                        strt = obj.ToString();
                    obj = link.Destination.Traits[FlowLayoutTraits.LogicID];
                    if (obj != null)
                        end = obj.ToString();
                    if (strtNode_ls.Contains(strt) || strtNode_ls.Contains(end))
                    {
                        INode minimum;
                        INode maximum;

                        if (link.Origin.Center.X < link.Destination.Center.X)
                        {
                            minimum = link.Origin;
                            maximum = link.Destination;
                        }
                        else
                        {
                            maximum = link.Origin;
                            minimum = link.Destination;
                        }
                        Group min;
                        Group max;
                        if (strtNode_ls.Contains(strt))
                        {
                            try
                            {
                                min = (Group)link.Origin.RuntimeData["main_group"];
                                max = (Group)link.Destination.RuntimeData["main_group"];
                            }
                            catch
                            {
                                min = null;
                                max = null;
                            }
                        }
                        else
                        {
                            try
                            {
                                min = (Group)link.Destination.RuntimeData["main_group"];
                                max = (Group)link.Origin.RuntimeData["main_group"];
                            }
                            catch
                            {
                                max = null;
                                min = null;
                            }
                        }
                       
                        LinkedToOtherProcessGroup linkedToOtherGroupA = LinkedToOtherProcessGroup.No;
                        LinkedToOtherProcessGroup linkedToOtherGroupB = LinkedToOtherProcessGroup.No;
                        if (DataOperations.Get(minimum, "linked_to_othr_grp", out obj))
                            linkedToOtherGroupB = (LinkedToOtherProcessGroup)obj;
                        if (DataOperations.Get(maximum, "linked_to_othr_grp", out obj))
                            linkedToOtherGroupA = (LinkedToOtherProcessGroup)obj;

                        bool another = false;
                        if (min != null && max != null &&
                            min.StartGroupNode != minimum &&
                            min.StartGroupNode != maximum &&
                            linkedToOtherGroupA != linkedToOtherGroupB &&
                            min == max)
                            another = true;
                        
                        if (another)
                        {
                            if (strtNode_ls.Contains(strt))
                                bl.X_ZType_Bend(link, null);
                            else if (strtNode_ls.Contains(end))
                                bl.RT_GType_Bend(link, null);
                        }
                        else
                        {
                            if (Math.Abs(link.Origin.Center.X - link.Destination.Center.X) < Math.Min(link.Origin.Bounds.Height, link.Destination.Bounds.Height) / 2)
                                bl.XStrtAddBend(link, _fInfo.HorizontalGroupOffset / 4);
                            else if (Math.Abs(link.Origin.Center.Y - link.Destination.Center.Y) < Math.Min(link.Origin.Bounds.Width, link.Destination.Bounds.Width) / 2)
                                bl.YStrtAddBend(link, _fInfo.VerticalGroupOffset / 4);
                            else
                            {
                                obj = link.Traits[FlowLayoutTraits.LogicID];
                                if (obj != null && obj.ToString() == mainConnector)
                                    bl.Y_ZType_Bend(link, null, logOrientation);
                                else
                                    bl.X_ZType_Bend(link, null, logOrientation);
                            }
                        }
                    }                            
                    else
                    {
                        if (Math.Abs(link.Origin.Center.X - link.Destination.Center.X) < Math.Min(link.Origin.Bounds.Height, link.Destination.Bounds.Height) / 2)
                            bl.XStrtAddBend(link, _fInfo.HorizontalGroupOffset / 4);
                        else if (Math.Abs(link.Origin.Center.Y - link.Destination.Center.Y) < Math.Min(link.Origin.Bounds.Width, link.Destination.Bounds.Width) / 2)
                            bl.YStrtAddBend(link, _fInfo.VerticalGroupOffset / 4);
                        else
                        {
                            obj = link.Traits[FlowLayoutTraits.LogicID];
                            if (obj != null && obj.ToString() == mainConnector)
                                bl.Y_ZType_Bend(link, null, logOrientation);
                            else
                                bl.X_ZType_Bend(link, null, logOrientation);
                        }
                    }
                }
            }
        }
        #endregion
        #region Program Run Manupilation 
        /// <summary>
        /// Rule-driven bending. For each link with a LogicID a rule is looked up for each end, most
        /// specific key first: end type, link type, In or OutLink and the other end's type; then
        /// without the other end's type; then end type with link type. Links BendLinks cannot
        /// handle with the two rules, and links without LogicID, are bent geometrically.
        /// </summary>
        private void RuleManagedBend(bool recreateGraph)
        {
            BendLinks bl = new BendLinks(iGraph, mainConnector, mcOrnttn);
            this.TensorGraph = bl._tensor;
            bl.flowRules = _fInfo.FlowLayoutRules;
            bl.flowRules.AddLayoutRule("StandardCall", false);
            
            object matchRoot;
            object currentRuleCategory = null;
            object end = null;
            foreach (ILink link in iGraph.Links)
            {
                obj = link.Traits[FlowLayoutTraits.LogicID];
                if (obj != null)
                {
                    string logicalRelPthwayString = obj.ToString();
                    object strtRule = null;
                    object endRule = null;

                    obj = link.Origin.Traits[FlowLayoutTraits.LogicID];
                    if (obj != null)
                    {
                        string oTraitLogic = obj.ToString();
                        string eTraitLogic = "";
                        obj = link.Destination.Traits[FlowLayoutTraits.LogicID];
                        if (obj != null)
                            eTraitLogic = obj.ToString();

                        matchRoot = _fInfo.FlowLayoutRules.BuildKey(oTraitLogic, logicalRelPthwayString);
                        // A link counts as InLink for an end only when it is among that end's
                        // in-links.
                        if (link.Origin.InLinks.Contains(link))
                        {
                            currentRuleCategory = _fInfo.FlowLayoutRules.BuildKey(matchRoot, (FlowLayoutTraits.InLink));
                            if (eTraitLogic != "")
                                end = _fInfo.FlowLayoutRules.BuildKey(currentRuleCategory, eTraitLogic);
                        }
                        else
                        {
                            currentRuleCategory = _fInfo.FlowLayoutRules.BuildKey(matchRoot, (FlowLayoutTraits.OutLink));
                            if (eTraitLogic != "")
                                end = _fInfo.FlowLayoutRules.BuildKey(currentRuleCategory, eTraitLogic);
                        }

                        // The end-specific key is tried only when the other end has a LogicID.
                        if (end == null || !_fInfo.FlowLayoutRules.GetLayoutRule(end, out strtRule))
                            if (!_fInfo.FlowLayoutRules.GetLayoutRule(currentRuleCategory, out strtRule))
                                _fInfo.FlowLayoutRules.GetLayoutRule(matchRoot, out strtRule);
                    }

                    obj = link.Destination.Traits[FlowLayoutTraits.LogicID];
                    if (obj != null)
                    {
                        string oTraitLogic = obj.ToString();
                        string eTraitLogic = "";
                        obj = link.Origin.Traits[FlowLayoutTraits.LogicID];
                        if (obj != null)
                            eTraitLogic = obj.ToString();

                        matchRoot = _fInfo.FlowLayoutRules.BuildKey(oTraitLogic, logicalRelPthwayString);
                        if (link.Destination.InLinks.Contains(link))
                        {
                            currentRuleCategory = _fInfo.FlowLayoutRules.BuildKey(matchRoot, (FlowLayoutTraits.InLink));
                            if (eTraitLogic != "")
                                end = _fInfo.FlowLayoutRules.BuildKey(currentRuleCategory, eTraitLogic);
                        }
                        else
                        {
                            currentRuleCategory = _fInfo.FlowLayoutRules.BuildKey(matchRoot, (FlowLayoutTraits.OutLink));
                            if (eTraitLogic != "")
                                end = _fInfo.FlowLayoutRules.BuildKey(currentRuleCategory, eTraitLogic);
                        }

                        if (end == null || !_fInfo.FlowLayoutRules.GetLayoutRule(end, out endRule))
                            if (!_fInfo.FlowLayoutRules.GetLayoutRule(currentRuleCategory, out endRule))
                                _fInfo.FlowLayoutRules.GetLayoutRule(matchRoot, out endRule);
                    }
                       
                    // GetCurrentBendFnctn reports whether it could bend the link from the two
                    // rules found.
                    if (!bl.GetCurrentBendFnctn(link, strtRule, endRule))
                    {
                        LinkCollection lnks = new LinkCollection();
                        lnks.Add(link);
                        StandardBend(bl, recreateGraph, lnks); 
                    }
                }
              else
                {
                    LinkCollection lnks = new LinkCollection();
                        lnks.Add(link);
                        StandardBend(bl, recreateGraph, lnks); 
                }
            }
            
        }

        #endregion
        /// <summary>
        /// For each node, links whose end point lies on the node's left, right, top or bottom edge,
        /// within 0.002, are spread along that edge. The end point and its neighbouring point both
        /// take the new coordinate, keeping the last segment perpendicular to the edge; each link
        /// needs at least two points.
        /// </summary>
        private void SeparateNodeSideLinks()
        {
            BendLinks bl = new BendLinks(iGraph, mainConnector, mcOrnttn);
            int startLnkPos = 0;
            int destLnkPos = 1;
            foreach (INode nd in _nodes)
            {
                ArrayList connectCol = new ArrayList();

                connectCol.AddRange(nd.InLinks);
                connectCol.AddRange(nd.OutLinks);

                // Left edge: links whose point at this node has the node's left X.
                ArrayList source = new ArrayList();
                foreach (ILink link in connectCol)
                    if (link.Origin == nd && Math.Abs(link.Points[0].X - nd.Bounds.Left) <= 0.002 || link.Destination == nd && Math.Abs(link.Points[link.Points.Count - 1].X - nd.Bounds.Left) <= 0.002)
                        source.Add(link);
                foreach (ILink nLink in source)
                {
                    string lnkLogic = (string)nLink.Traits[FlowLayoutTraits.LogicID];
                    // For a link ending at the node the last two points are moved, for one leaving
                    // it the first two.
                    if (nLink.Destination == nd)
                    {
                        int lnkCnt = nLink.Points.Count;
                        startLnkPos = lnkCnt - 1;
                        destLnkPos = nLink.Points.Count - 2;
                    }
                    else
                    {
                        startLnkPos = 0;
                        destLnkPos = 1;
                    }

                    // BendLinks computes this link's Y from all links sharing the left edge.
                    float y_ = bl.LinkYPointCoordnte(nLink, nd, source);
                    nLink.Points[startLnkPos] = new PointF(nLink.Points[startLnkPos].X, y_);
                    nLink.Points[destLnkPos] = new PointF(nLink.Points[destLnkPos].X, y_);

                    ArrayList lnkPsn = new ArrayList();
                    lnkPsn.AddRange(nLink.Points);
                    nLink.SetPoints(lnkPsn);

                    bl.SetLinkProp(nLink, lnkPsn);

                }
                source = new ArrayList();
                foreach (ILink link in connectCol)
                    if (link.Origin == nd && Math.Abs(link.Points[0].X - nd.Bounds.Right) <= 0.002 || link.Destination == nd && Math.Abs(link.Points[link.Points.Count - 1].X - nd.Bounds.Right) <= 0.002)
                        source.Add(link);
                // Right edge, handled like the left edge.
                foreach (ILink nLink in source)
                {
                    string lnkLogic = (string)nLink.Traits[FlowLayoutTraits.LogicID];
                    if (nLink.Destination == nd)
                    {
                        startLnkPos = nLink.Points.Count - 1;
                        destLnkPos = nLink.Points.Count - 2;
                    }
                    else
                    {
                        startLnkPos = 0;
                        destLnkPos = 1;
                    }

                    float y_ = bl.LinkYPointCoordnte(nLink, nd, source);
                    nLink.Points[startLnkPos] = new PointF(nLink.Points[startLnkPos].X, y_);
                    nLink.Points[destLnkPos] = new PointF(nLink.Points[destLnkPos].X, y_);

                    ArrayList lnkPsn = new ArrayList();
                    lnkPsn.AddRange(nLink.Points);
                    nLink.SetPoints(lnkPsn);

                    bl.SetLinkProp(nLink, lnkPsn);

                }
                // Top edge: the X coordinate is spread instead.
                source = new ArrayList();
                foreach (ILink link in connectCol)
                    if (link.Origin == nd && Math.Abs(link.Points[0].Y - nd.Bounds.Top) <= 0.002 || link.Destination == nd && Math.Abs(link.Points[link.Points.Count - 1].Y - nd.Bounds.Top) <= 0.002)
                        source.Add(link);
                foreach (ILink nLink in source)
                {
                    string lnkLogic = (string)nLink.Traits[FlowLayoutTraits.LogicID];
                    if (nLink.Destination == nd)
                    {
                        startLnkPos = nLink.Points.Count - 1;
                        destLnkPos = nLink.Points.Count - 2;
                    }
                    else
                    {
                        startLnkPos = 0;
                        destLnkPos = 1;
                    }

                    float x_ = bl.LinkXPointCoordnte(nLink, nd, source);
                    nLink.Points[startLnkPos] = new PointF(x_, nLink.Points[startLnkPos].Y);
                    nLink.Points[destLnkPos] = new PointF(x_, nLink.Points[destLnkPos].Y);

                    ArrayList lnkPsn = new ArrayList();
                    lnkPsn.AddRange(nLink.Points);
                    nLink.SetPoints(lnkPsn);

                    bl.SetLinkProp(nLink, lnkPsn);

                }
                // Bottom edge, handled like the top edge.
                source = new ArrayList();
                foreach (ILink link in connectCol)
                    if (link.Origin == nd && Math.Abs(link.Points[0].Y - nd.Bounds.Bottom) <= 0.002 || link.Destination == nd && Math.Abs(link.Points[link.Points.Count - 1].Y - nd.Bounds.Bottom) <= 0.002)
                        source.Add(link);
                foreach (ILink nLink in source)
                {
                    string lnkLogic = (string)nLink.Traits[FlowLayoutTraits.LogicID];
                    if (nLink.Destination == nd)
                    {
                        startLnkPos = nLink.Points.Count - 1;
                        destLnkPos = nLink.Points.Count - 2;
                    }
                    else
                    {
                        startLnkPos = 0;
                        destLnkPos = 1;
                    }

                    float x_ = bl.LinkXPointCoordnte(nLink, nd, source);
                    nLink.Points[startLnkPos] = new PointF(x_, nLink.Points[startLnkPos].Y);
                    nLink.Points[destLnkPos] = new PointF(x_, nLink.Points[destLnkPos].Y);

                    ArrayList lnkPsn = new ArrayList();
                    lnkPsn.AddRange(nLink.Points);
                    nLink.SetPoints(lnkPsn);

                    bl.SetLinkProp(nLink, lnkPsn);

                }

            }
        }
        #endregion
        #endregion

        #region EnlargeGraph

        /// <summary>
        /// Resolves overlaps among nodes grouped into a tensor, rows of nodes sharing a Y center
        /// and columns sharing an X center. Arrange respaces the children of the most crowded line;
        /// the Rearrange methods push whole rows or columns apart.
        /// </summary>
        public class EnlargeGraph
        {
            private object obj;
            private ITensor _tensor;
            private string _cntrlFlow;
            private SimpleOrientation _ornttn;
            private ArrayList _nodes;


            /// <summary>
            /// Starts with an empty tensor; Arrange fills it from the nodes it receives.
            /// </summary>
            public EnlargeGraph(string ControlFlow, SimpleOrientation ornttn)
            {
                _tensor = new ITensor();
                _cntrlFlow = ControlFlow;
                _ornttn = ornttn;
                _nodes = new ArrayList();
            }
            /// <summary>
            /// Sorts the given list in place by Y center and builds the tensor from it; the list is
            /// kept for the Rearrange overloads that make room for a new batch.
            /// </summary>
            public EnlargeGraph(ArrayList Nodes, string ControlFlow, SimpleOrientation ornttn)
            {
                _tensor = new ITensor();
                Nodes.Sort(new YBoundsCenterComparer());
                _nodes = Nodes;
                FillGraphTensorCntrfd(Nodes);
                _cntrlFlow = ControlFlow;
                _ornttn = ornttn;
            }

            internal ITensor TensorGraph
            {
                get { return _tensor; }
                set { _tensor = value; }
            }

            /// <summary>
            /// Up to 10 rounds: find the line with the largest summed overlap, then respace the
            /// children of the line next to it on the side of the control-flow node's line, moving
            /// each shifted child's subtree and recentering its ancestors. Stops early once no line
            /// overlaps. Flag Ordered merges all children into one list, NotOrdered keeps one list
            /// per parent.
            /// </summary>
            internal void Arrange(string Flag, INode cntrolFlowNode, object newNode, ArrayList Nodes, float addtnlDsplsmnt)
            {
                
                FillGraphTensorCntrfd(Nodes);
                float[] MaxColumn = new float[1];
                INode nd, next;
                RectangleF ss;

                float maxC = 0;
                float temp = 0;
                INodeInfoArray nodeLine = new INodeInfoArray();
                INodeInfoArray cntrlFlowLine = new INodeInfoArray();
                int indMax = -1;
                // indMax is the index of the line holding cntrolFlowNode, or -1 when it is in
                // none.
                if ((_ornttn == SimpleOrientation.None || _ornttn == SimpleOrientation.RightToLeft) && _tensor.YNodeTensor.Count > 0)
                {
                    MaxColumn = new float[_tensor.YNodeTensor.Count];
                     if (_tensor.TakeCrrntYVctr(cntrolFlowNode, out cntrlFlowLine))
                            indMax = _tensor.YNodeTensor.IndexOf(cntrlFlowLine);
                }
                else if (_tensor.XNodeTensor.Count > 0)
                {
                    MaxColumn = new float[_tensor.XNodeTensor.Count];
                    if (_tensor.TakeCrrntXVctr(cntrolFlowNode, out cntrlFlowLine))
                            indMax = _tensor.XNodeTensor.IndexOf(cntrlFlowLine);

                }

                int cntr = 0;
                ArrayList normalOrnt;
                if (_ornttn == SimpleOrientation.None || _ornttn == SimpleOrientation.RightToLeft)
                    normalOrnt = _tensor.YNodeTensor;
                else
                    normalOrnt = _tensor.XNodeTensor;
                // cntr caps the work at 10 rounds even if overlaps remain.
                while (cntr < 10)
                {
                    cntr++;
                    // Overlap of a line is the sum of intersection widths between neighbours after
                    // sorting along the flow; pairs that do not intersect add 0.
                    for (int i = 0; i < normalOrnt.Count; i++)
                    {
                        nodeLine = (INodeInfoArray)((normalOrnt[i]));
                        temp = 0;

                        if (_ornttn == SimpleOrientation.LeftToRight)
                            nodeLine.NodeArray.Sort(new XBoundsCenterComparer());
                        else if (_ornttn == SimpleOrientation.TopToBottom)
                            nodeLine.NodeArray.Sort(new YBoundsCenterComparer());
                        else if (_ornttn == SimpleOrientation.RightToLeft)
                            nodeLine.NodeArray.Sort(new XBoundsCenterComparer(XBoundsCenterComparer.SortOrder.Descending));

                        else if (_ornttn == SimpleOrientation.BottomToTop)
                            nodeLine.NodeArray.Sort(new YBoundsCenterComparer(YBoundsCenterComparer.SortOrder.Descending));

                        for (int j = 1; j < nodeLine.NodeArray.Count; j++)
                        {
                            nd = (INode)nodeLine.NodeArray[j - 1];
                            next = (INode)nodeLine.NodeArray[j];
                            ss = new RectangleF(nd.Bounds.X, nd.Bounds.Y, nd.Bounds.Width, nd.Bounds.Height);
                            if (nd != next)
                            {
                                ss.Intersect(next.Bounds);
                                temp += ss.Width;
                            }
                        }
                        MaxColumn[i] = temp;

                    }
                    // ind is the first line with the largest overlap; when every line sums to 0
                    // the method returns.
                    int ind = 0;
                    maxC = 0;
                    for (int i = 0; i < MaxColumn.Length; i++)
                        if (MaxColumn[i] > maxC)
                        {
                            ind = i;
                            maxC = MaxColumn[i];
                        }
                    if (maxC == 0)
                        return;
                    // A line before the control-flow line takes the next line with sign 1, a line
                    // after it the previous line with sign -1; the control-flow line itself gives
                    // sign 0.
                    int sign = 0;
                    if (ind < indMax)
                    {
                        nodeLine = (INodeInfoArray)((normalOrnt[ind + 1]));
                        sign = 1;
                    }
                    else if (ind > indMax)
                    {
                        nodeLine = (INodeInfoArray)((normalOrnt[ind - 1]));

                        sign = -1;
                    }
                    else
                        nodeLine = (INodeInfoArray)((normalOrnt[ind]));

                    // The chosen line's nodes are sorted by NodeComparer before their children are
                    // read.
                    nodeLine.NodeArray.Sort(new FlowLayout.NodeComparer(_ornttn));

                    ArrayList chldNd01;
                    ArrayList chldNd02 = new ArrayList();
                    ArrayList omplt01 = new ArrayList();

                    for (int l = 0; l < nodeLine.NodeArray.Count; l++)
                    {
                        nd = (INode)nodeLine.NodeArray[l];
                        chldNd01 = new ArrayList();
                        // Children: LEVEL_NEXT when present, else for sign 1 the semi-level and
                        // level in-lists, for sign -1 the out-lists, and none for sign 0.
                        if (DataOperations.Get(nd,InternalKeys.LEVEL_NEXT, out obj))
                            chldNd01 = obj as ArrayList ;
                        else if (sign == 1)
                        {
                            if (DataOperations.Get(nd, InternalKeys.SEMILEVEL_IN, out obj))
                                chldNd01 = obj as ArrayList ;
                            if (DataOperations.Get(nd, InternalKeys.LEVEL_IN, out obj))
                                chldNd01.AddRange(obj as ArrayList);
                        }
                        else if (sign == -1)
                        {
                            if (DataOperations.Get(nd, InternalKeys.SEMILEVEL_OUT, out obj))
                                chldNd01 = obj as ArrayList;
                            if (DataOperations.Get(nd, InternalKeys.LEVEL_OUT, out obj))
                                chldNd01.AddRange(obj as ArrayList);
                        }
                        else 
                            chldNd01 = new ArrayList();
                        if (chldNd01.Count > 0)
                        {
                            if (Flag != "Ordered")
                                omplt01.Add(chldNd01);
                            else
                                omplt01.AddRange(chldNd01);
                        }
                    }
                    // Ordered wraps the merged children into a single list; NotOrdered keeps the
                    // list of lists.
                    if (omplt01.Count > 0)
                    {
                        if (Flag != "Ordered")
                            chldNd02 = omplt01;
                        else
                            chldNd02.Add(omplt01);
                    }
                    ArrayList crrCl01 = new ArrayList();
                    float tempor = 0f;
                    // With several lists, tempor starts at the trailing edge of the last node of
                    // the first list, which is not moved.
                    if (chldNd02.Count > 1)
                    {
                        crrCl01 = chldNd02[0] as ArrayList;
                        crrCl01.Sort(new FlowLayout.NodeComparer(_ornttn));
                        tempor = TakePosition(((INode)crrCl01[crrCl01.Count - 1]).Bounds);
                    }
                    // One list: siblings are walked in order and each one that starts before the
                    // previous one's trailing edge plus the gap is shifted. Example for
                    // TopToBottom: previous bottom 200, gap 20, sibling Y 190 give a shift of 30,
                    // to Y 220.
                    if (chldNd02.Count == 1)
                    {
                        crrCl01 = (ArrayList)chldNd02[0];
                        // A new node is first moved to the end of its own member block.
                        if (newNode is INode && crrCl01.Contains(newNode))
                            crrCl01 = ReorderNodes( cntrolFlowNode, (INode)newNode, -sign, crrCl01);

                        // tempor starts at the first sibling's trailing edge; the first sibling
                        // stays.
                        tempor = TakePosition(((INode)crrCl01[0]).Bounds);
                        for (int i = 1; i < crrCl01.Count; i++)
                        {
                            if (((INode)crrCl01[i]).Bounds.X < tempor + addtnlDsplsmnt && (_ornttn == SimpleOrientation.None || _ornttn == SimpleOrientation.RightToLeft)
                            || ((INode)crrCl01[i]).Bounds.Y < tempor + addtnlDsplsmnt && (_ornttn == SimpleOrientation.TopToBottom || _ornttn == SimpleOrientation.BottomToTop))
                            {
                                RectangleF rec = ((INode)crrCl01[i]).Bounds;
                                if (_ornttn == SimpleOrientation.LeftToRight)
                                {
                                    tempor += addtnlDsplsmnt - ((INode)crrCl01[i]).Bounds.X;
                                    rec.Offset(tempor, 0f);
                                }
                                else if (_ornttn == SimpleOrientation.TopToBottom)
                                {
                                        tempor+= addtnlDsplsmnt - ((INode)crrCl01[i]).Bounds.Y ;
 
                                    rec.Offset(0f, tempor);
                                }
                                if (_ornttn == SimpleOrientation.RightToLeft)
                                {
                                    tempor -= addtnlDsplsmnt - ((INode)crrCl01[i]).Bounds.X;
                                    rec.Offset(tempor, 0f);
                                }
                                else if (_ornttn == SimpleOrientation.BottomToTop)
                                {
                                    tempor -= addtnlDsplsmnt - ((INode)crrCl01[i]).Bounds.Y;
                                    rec.Offset(0f, tempor);
                                }
                                ((INode)crrCl01[i]).Bounds = rec;
                                // The sibling's subtree moves with it and its ancestors are
                                // recentered; NotOrdered uses the semi-level overload of
                                // ExtendMovment.
                                MoveAllCnnctdNodes((INode)crrCl01[i], tempor, -sign);
                                if (Flag != "Ordered")
                                {
                                    if (DataOperations.Get(crrCl01[0] as INode, InternalKeys.ROOT, out obj))
                                        ExtendMovment("SemiLevel", obj as INode, sign);
                                }
                                else
                                if (DataOperations.Get(crrCl01[0] as INode, InternalKeys.ROOT, out obj))
                                    ExtendMovment( obj as INode, sign);
                            }

                            // tempor moves to the trailing edge of the sibling just handled, moved
                            // or not.
                            tempor = TakePosition(((INode)crrCl01[i]).Bounds);
                        }


                    }
                    else
                    {
                        // Several lists: each later list moves as a block when its first node
                        // starts before the previous list's trailing edge plus the gap, and a new
                        // node is moved to the end of its list.
                        ArrayList ordrdLn = new ArrayList();
                        for (int i = 1; i < chldNd02.Count; i++)
                        {
                            crrCl01 = (ArrayList)chldNd02[i];
                            crrCl01.Sort(new FlowLayout.NodeComparer(_ornttn));
                            if (newNode is INode && crrCl01.Contains(newNode))
                            {
                                crrCl01.Remove(newNode);
                                crrCl01.Add(newNode);
                            }
                            if ((((INode)crrCl01[0]).Bounds.X < tempor + addtnlDsplsmnt && _ornttn == SimpleOrientation.None) || (((INode)crrCl01[0]).Bounds.Y < tempor + addtnlDsplsmnt && _ornttn == SimpleOrientation.TopToBottom))
                            {
                                if (_ornttn == SimpleOrientation.LeftToRight)
                                    tempor += addtnlDsplsmnt - ((INode)crrCl01[0]).Bounds.X;
                                else if (_ornttn == SimpleOrientation.TopToBottom)
                                    tempor += addtnlDsplsmnt - ((INode)crrCl01[0]).Bounds.Y;
                                if (_ornttn == SimpleOrientation.RightToLeft)
                                    tempor -= addtnlDsplsmnt - ((INode)crrCl01[0]).Bounds.X;
                                else if (_ornttn == SimpleOrientation.BottomToTop)
                                    tempor -= addtnlDsplsmnt - ((INode)crrCl01[0]).Bounds.Y;

                                foreach (INode n01 in crrCl01)
                                {
                                    RectangleF rect = n01.Bounds;
                                    if (_ornttn == SimpleOrientation.LeftToRight)
                                        rect.Offset(tempor, 0);

                                    else if (_ornttn == SimpleOrientation.TopToBottom)
                                        rect.Offset(0, tempor);
                                    n01.Bounds = rect;

                                    MoveAllCnnctdNodes(n01, tempor, -sign);
                                }
                                if (DataOperations.Get(crrCl01[0] as INode, InternalKeys.ROOT, out obj))
                                    ExtendMovment( obj as INode, sign);
                            }
                            tempor = TakePosition(((INode)crrCl01[crrCl01.Count - 1]).Bounds);
                        }
                    }
                }
            }
            /// <summary>
            /// Trailing edge along the flow; None falls through to the top edge.
            /// </summary>
            private float TakePosition(RectangleF rf)
            {
                if (_ornttn == SimpleOrientation.LeftToRight)
                    return rf.Right;
                else if (_ornttn == SimpleOrientation.TopToBottom)
                    return rf.Bottom;
                else if (_ornttn == SimpleOrientation.RightToLeft)
                    return rf.Left;
                else
                    return rf.Top;

            }
            /// <summary>
            /// Pushes apart overlapping rows: finds the first row whose bounds intersect the row
            /// before it, then moves that row and every later row down by the absolute difference
            /// between its top and the previous row's bottom plus dsplsmnt. Repeats until no
            /// overlap remains, for at most about 100 rounds. Example: previous bottom 100, gap 30,
            /// row top 90: moves down 40 to 130.
            /// </summary>
            internal void RearrangeInYDrctn(float dsplsmnt)
            {
                RectangleF reff = new RectangleF(0, 0, 0, 0);
                RectangleF curr;
                int swj = 0;
                float tempo = 0f;
                if (_tensor.YNodeTensor.Count > 0)
                {
                    // The first row never moves and serves as the reference.
                    reff = ((INodeInfoArray)(_tensor.YNodeTensor[0])).Bounds;
                    tempo = reff.Bottom + dsplsmnt;
                }
                bool toSlip = true;
                int count = 0;
                while (toSlip)
                {
                    count++;
                    toSlip = false;
                    for (int i = 1; i < _tensor.YNodeTensor.Count; i++)
                    {
                        curr = ((INodeInfoArray)(_tensor.YNodeTensor[i])).Bounds;
                        if (reff.IntersectsWith(curr))
                        {
                            swj = i;
                            tempo = reff.Bottom + dsplsmnt;
                            toSlip = true;
                            break;
                        }
                        reff = curr;
                    }
                    if (toSlip)
                    {
                        for (int j = swj; j < _tensor.YNodeTensor.Count; j++)
                        {
                            reff = ((INodeInfoArray)(_tensor.YNodeTensor[j])).Bounds;
                            float dltrel = Math.Abs(reff.Y - tempo);
                            RectangleF temp = reff;
                            temp.Offset(0f, dltrel);
                            reff = temp;
                            foreach (INode node in ((INodeInfoArray)(_tensor.YNodeTensor[j])).NodeArray)
                            {
                                temp = node.Bounds;
                                temp.Offset(0, dltrel);
                                node.Bounds = temp;
                            }
                            tempo = reff.Bottom + dsplsmnt;
                        }
                    }
                    // The round cap ends the method even if overlaps remain.
                    if (count > 100)
                        return;
                }
            }
            /// <summary>
            /// Column counterpart of RearrangeInYDrctn, moving columns to the right.
            /// </summary>
            internal void RearrangeInXDrctn(float dsplsmnt)
            {
                RectangleF reff = new RectangleF(0, 0, 0, 0);
                RectangleF curr;
                int swj = 0;
                float tempo = 0f;
                if (_tensor.XNodeTensor.Count > 0)
                {
                    reff = ((INodeInfoArray)(_tensor.XNodeTensor[0])).Bounds;
                    tempo = reff.Right + dsplsmnt;
                }
                bool toSlip = true;
                int count = 0;
                while (toSlip)
                {
                    count++;
                    toSlip = false;
                    for (int i = 1; i < _tensor.XNodeTensor.Count; i++)
                    {
                        curr = ((INodeInfoArray)(_tensor.XNodeTensor[i])).Bounds;
                        if (reff.IntersectsWith(curr))
                        {
                            swj = i;
                            tempo = reff.Right + dsplsmnt;
                            toSlip = true;
                            break;
                        }
                        reff = curr;
                    }
                    if (toSlip)
                    {
                        for (int j = swj; j < _tensor.XNodeTensor.Count; j++)
                        {
                            reff = ((INodeInfoArray)(_tensor.XNodeTensor[j])).Bounds;
                            float dltrel = Math.Abs(reff.X - tempo);
                            RectangleF temp = reff;
                            temp.Offset(dltrel, 0f);
                            reff = temp;
                            foreach (INode node in ((INodeInfoArray)(_tensor.XNodeTensor[j])).NodeArray)
                            {
                                temp = node.Bounds;
                                temp.Offset(dltrel, 0);
                                node.Bounds = temp;
                            }
                            tempo = reff.Right + dsplsmnt;
                        }
                    }
                    if (count > 100)
                        return;
                }
            }
            /// <summary>
            /// Makes room along X for a newly placed batch inIa among the nodes given to the
            /// constructor. A fresh tensor locates the first column touching the batch and its
            /// spacing slpdY to the column before it. Rightward shifts the earlier columns and the
            /// batch left; other directions shift the later columns and the batch right.
            /// </summary>
            internal void RearrangeInXDrctn(float dsplsmnt, INodeInfoArray inIa, OrderDirection nod)
            {
                RectangleF reff = new RectangleF(0, 0, 0, 0);
                RectangleF curr;
                int swj = 0;
                float tempo = 0f;
                if (_tensor.XNodeTensor.Count > 0)
                {
                    reff = ((INodeInfoArray)(_tensor.XNodeTensor[0])).Bounds;
                    tempo = reff.Bottom + dsplsmnt / inIa.NodeArray.Count;
                }
                bool toSlip = true;
                bool _chtr = false;
                // The fresh tensor is filled from a copy of the node list, so _nodes keeps its
                // order.
                ArrayList testingArray = (ArrayList)_nodes.Clone();
                ITensor tnst = new ITensor();
                tnst.FillGraphTensorCntrfd(testingArray);

                float slpdY = dsplsmnt;
                int sign2;
                for (int i = 0; i < tnst.XNodeTensor.Count; i++)
                {
                    toSlip = false;
                    curr = ((INodeInfoArray)(tnst.XNodeTensor[i])).Bounds;
                    PointF currC = (((INodeInfoArray)(tnst.XNodeTensor[i])).NodeArray[0] as INode).Center;
                    // slpdY stays dsplsmnt when the touching column is the first; otherwise it is
                    // the distance between the first nodes' X centers of this column and the one
                    // before.
                    if (curr.IntersectsWith(inIa.Bounds))
                    {
                        if (i > 0)
                        {
                            PointF befCnt = (((INodeInfoArray)(tnst.XNodeTensor[i - 1])).NodeArray[0] as INode).Center;
                            slpdY = Math.Abs(currC.X - befCnt.X);
                        }
                        swj = i;
                        if (nod == OrderDirection.Rightward)
                        {
                            _chtr = true;
                            tempo = currC.X - slpdY;
                        }
                        else if (nod == OrderDirection.Leftward)
                            tempo = currC.X + slpdY;
                        int llnn = ((INodeInfoArray)(tnst.XNodeTensor[i])).NodeArray.Count;
                        for (int j = 0; j < llnn; j++)
                        {
                            curr = (((INodeInfoArray)(tnst.XNodeTensor[i])).NodeArray[j] as INode).Bounds;
                            if (curr.IntersectsWith(inIa.Bounds))
                            {
                                toSlip = true;
                                break;
                            }
                        }
                    }
                    if (toSlip)
                        break;
                }

                sign2 = 1;
                if (toSlip)
                {
                    float dltrel;
                    if (_chtr)
                    {
                        sign2 = -1;
                        for (int j = 0; j < swj; j++)
                        {
                            PointF curCnt = (((INodeInfoArray)(tnst.XNodeTensor[j])).NodeArray[0] as INode).Center;
                            tempo = curCnt.X - slpdY;

                            for (int i = 0; i < ((INodeInfoArray)(tnst.XNodeTensor[j])).NodeArray.Count; i++)
                           { INode inNd = ((INodeInfoArray)(tnst.XNodeTensor[j])).NodeArray[i] as INode;
                           
                            // Each node is moved left by its center's distance to the target plus
                            // half its width.
                            dltrel =  -Math.Abs( inNd.Center.X  -tempo)-inNd.Bounds.Width / 2;
                            RectangleF rectN = inNd.Bounds;
                            rectN.Offset(dltrel, 0f);
                            inNd.Bounds = rectN;
                           }

                        }
                    }
                    else
                    {
                        for (int j = _tensor.XNodeTensor.Count - 1; j > swj; j--)
                        {
                            PointF curCnt = (((INodeInfoArray)(tnst.XNodeTensor[j])).NodeArray[0] as INode).Center;
                            tempo = curCnt.X - slpdY;

                            for (int i = 0; i < ((INodeInfoArray)(tnst.XNodeTensor[j])).NodeArray.Count; i++)
                            {
                                INode inNd = ((INodeInfoArray)(_tensor.XNodeTensor[j])).NodeArray[i] as INode;

                                dltrel = Math.Abs(inNd.Center.X - tempo)  +inNd.Bounds.Width / 2;
                                RectangleF rectN = inNd.Bounds;
                                rectN.Offset(dltrel, 0f);
                                inNd.Bounds = rectN;
                            }
                        }
                    }

                    // The batch moves by the same rule, left when sign2 is -1 and right otherwise.
                    for (int k = 0; k < inIa.NodeArray.Count; k++)
                    {
                        INode nd = inIa.NodeArray[k] as INode;
                        dltrel = sign2 * (Math.Abs(nd.Center.X - tempo) + nd.Bounds.Width / 2);
                        RectangleF temp = nd.Bounds;
                        temp.Offset(dltrel, 0f);
                        nd.Bounds = temp;
                    }
                }
            }

            /// <summary>
            /// Row counterpart of the batch overload: Downward shifts earlier rows and the batch
            /// toward smaller Y; other directions shift later rows and the batch toward larger Y.
            /// </summary>
            internal void RearrangeInYDrctn(float dsplsmnt, INodeInfoArray inIa, OrderDirection nod)
            {
                RectangleF reff = new RectangleF(0, 0, 0, 0);
                RectangleF curr;
                int swj = 0;
                float tempo = 0f;
                if (_tensor.YNodeTensor.Count > 0)
                {
                    reff = ((INodeInfoArray)(_tensor.YNodeTensor[0])).Bounds;
                    tempo = reff.Bottom + dsplsmnt / inIa.NodeArray.Count;
                }
                bool toSlip = true;
                bool _chtr = false;
                ArrayList testingArray = (ArrayList)_nodes.Clone();
                ITensor tnst = new ITensor();
                tnst.FillGraphTensorCntrfd(testingArray);

                float slpdY = dsplsmnt;
                int sign2;
                for (int i = 0; i < tnst.YNodeTensor.Count; i++)
                {
                    toSlip = false;
                    curr = ((INodeInfoArray)(tnst.YNodeTensor[i])).Bounds;
                    PointF currC = (((INodeInfoArray)(tnst.YNodeTensor[i])).NodeArray[0] as INode).Center;
                    if (curr.IntersectsWith(inIa.Bounds))
                    {
                        if(i>0)
                        {
                            PointF befCnt = (((INodeInfoArray)(tnst.YNodeTensor[i - 1])).NodeArray[0] as INode).Center;
                            slpdY = Math.Abs(currC.Y - befCnt.Y);
                        }
                        swj = i;
                        if (nod == OrderDirection.Downward)
                        {
                            _chtr = true;
                            tempo = currC.Y - slpdY;
                        }
                        else if (nod == OrderDirection.Upward)
                            tempo = currC.Y + slpdY;
                        int llnn = ((INodeInfoArray)(tnst.YNodeTensor[i])).NodeArray.Count;
                        ((INodeInfoArray)(tnst.YNodeTensor[i])).NodeArray.Sort(new YBoundsCenterComparer());
                        for (int j = 0; j < llnn; j++)
                        {
                            curr = (((INodeInfoArray)(tnst.YNodeTensor[i])).NodeArray[j] as INode).Bounds;
                            if (curr.IntersectsWith(inIa.Bounds))
                            {
                                string equ = (((INodeInfoArray)(tnst.YNodeTensor[i])).NodeArray[j] as INode).Traits[FlowLayoutTraits.LogicID].ToString();
                                toSlip = true;
                                break;
                            }
                        }
                    }
                    if (toSlip)
                        break;
                }

                sign2 = 1;
                if (toSlip)
                {
                    float dltrel;
                    if (_chtr)
                    {
                        sign2 = -1;
                        for (int j = 0; j < swj; j++)
                        {
                            PointF curCnt = (((INodeInfoArray)(tnst.YNodeTensor[j])).NodeArray[0] as INode).Center;
                            tempo = curCnt.Y - slpdY;

                            for (int i = 0; i < ((INodeInfoArray)(tnst.YNodeTensor[j])).NodeArray.Count; i++)
                            {
                                INode inNd = ((INodeInfoArray)(tnst.YNodeTensor[j])).NodeArray[i] as INode;

                                dltrel = -Math.Abs(inNd.Center.Y - tempo) - inNd.Bounds.Height / 2;
                                RectangleF rectN = inNd.Bounds;
                                rectN.Offset(0f, dltrel);
                                inNd.Bounds = rectN;
                            }

                        }
                    }
                    else
                    {
                        for (int j = _tensor.YNodeTensor.Count - 1; j > swj; j--)
                        {
                            PointF curCnt = (((INodeInfoArray)(tnst.YNodeTensor[j])).NodeArray[0] as INode).Center;
                            tempo = curCnt.Y - slpdY;

                            for (int i = 0; i < ((INodeInfoArray)(tnst.YNodeTensor[j])).NodeArray.Count; i++)
                            {
                                INode inNd = ((INodeInfoArray)(_tensor.YNodeTensor[j])).NodeArray[i] as INode;

                                dltrel = Math.Abs(inNd.Center.Y - tempo) + inNd.Bounds.Height / 2;
                                RectangleF rectN = inNd.Bounds;
                                rectN.Offset(0, dltrel);
                                inNd.Bounds = rectN;
                            }
                        }
                    }

                    for (int k = 0; k < inIa.NodeArray.Count; k++)
                    {
                        INode nd = inIa.NodeArray[k] as INode;
                        dltrel = sign2 * (Math.Abs(nd.Center.Y - tempo) + nd.Bounds.Height / 2);
                        RectangleF temp = nd.Bounds;
                        temp.Offset(0f, dltrel);
                        nd.Bounds = temp;
                    }
                }
            }

            /// <summary>
            /// If newNode is a member of root's level, moves it within test to the end of the
            /// member block, whose start is the entry of test with the same bounds as the member
            /// with the smallest X center. Example: a block at index 2 with 3 members puts newNode
            /// at index 4.
            /// </summary>
            private ArrayList ReorderNodes(INode root, INode newNode, int sign, ArrayList test)
            {
                ArrayList members = new ArrayList();
                if (DataOperations.Get(root, InternalKeys.LEVEL_NEXT, out obj))
                    members = obj as ArrayList;
                else if (sign == -1)
                {
                    if (DataOperations.Get(root, InternalKeys.SEMILEVEL_IN , out obj))
                        members = obj as ArrayList;
                    if (DataOperations.Get(root, InternalKeys.LEVEL_IN , out obj))
                        members.AddRange(obj as ArrayList);
                }
                else if (sign == 1)
                {
                    if (DataOperations.Get(root, InternalKeys.SEMILEVEL_OUT, out obj))
                        members = obj as ArrayList;
                    if (DataOperations.Get(root, InternalKeys.LEVEL_OUT, out obj))
                        members.AddRange(obj as ArrayList);
                }
                else
                    members = new ArrayList();
                // Nothing changes when newNode is not among root's members or the block start is
                // not found.
                if (members.Contains(newNode))
                {
                    members.Sort(new XBoundsCenterComparer());
                    INode frst = (INode)members[0];
                    foreach (INode nde in test)
                        if (nde.Bounds == frst.Bounds)
                        {
                            frst = nde;
                            break;
                        }
                    int ind = test.IndexOf(frst);
                    if (!(ind < 0))
                    {
                        test.Remove(newNode);
                        if (ind + members.Count-1 < test.Count)
                            test.Insert(ind + members.Count-1, newNode);
                        else
                            test.Add(newNode);
                    }

                }
                return test;
            }

            /// <summary>
            /// Recenters root over the span of its level members along the flow, moves its own
            /// level nodes if root is on the main path, then climbs to ROOT through the other
            /// overload. Here sign -1 reads the in-lists and 1 the out-lists. Example for
            /// LeftToRight: members spanning X 100 to 300 and root width 80 put root at X 160.
            /// </summary>
            private bool ExtendMovment(string str, object rootTmp, int sign)
            {
                INode root;
                if (rootTmp is INode)
                    root = (INode)rootTmp;

                else
                    return false;
                float delta = 0;
                float dltC = 0;
                ArrayList members = new ArrayList();
                if (DataOperations.Get(root, InternalKeys.LEVEL_NEXT, out obj))
                    members = obj as ArrayList;
                else if (sign == -1)
                {
                    if (DataOperations.Get(root, InternalKeys.SEMILEVEL_IN, out obj))
                        members = obj as ArrayList;
                    if (DataOperations.Get(root, InternalKeys.LEVEL_IN, out obj))
                        members.AddRange(obj as ArrayList);
                }
                else if (sign == 1)
                {
                    if (DataOperations.Get(root, InternalKeys.SEMILEVEL_OUT, out obj))
                        members = obj as ArrayList;
                    if (DataOperations.Get(root, InternalKeys.LEVEL_OUT, out obj))
                        members.AddRange(obj as ArrayList);
                }
                else
                    members = new ArrayList();
                if (members.Count > 0)
                {
                    float ldg;
                    RectangleF rct = root.Bounds;
                    if (_ornttn == SimpleOrientation.LeftToRight)
                    {
                        ldg = ((INode)members[0]).Bounds.X;
                        // The span runs from the first member's leading edge to the last member's
                        // far edge in stored order, so members must be in positional order.
                        delta = ((INode)members[members.Count - 1]).Bounds.Right - ((INode)members[0]).Bounds.X;
                        dltC = ldg + delta / 2 - root.Bounds.Width / 2 - root.Bounds.X;
                        rct.Offset(dltC, 0f);
                    }
                    else if (_ornttn == SimpleOrientation.TopToBottom)
                    {
                        ldg = ((INode)members[0]).Bounds.Y;
                        delta = ((INode)members[members.Count - 1]).Bounds.Bottom - ((INode)members[0]).Bounds.Y;
                        dltC = ldg + delta / 2 - root.Bounds.Height / 2 - root.Bounds.Y;
                        rct.Offset(0f, dltC);
                    }
                    if (_ornttn == SimpleOrientation.RightToLeft)
                    {
                        ldg = ((INode)members[0]).Bounds.X;
                        delta = ((INode)members[members.Count - 1]).Bounds.Right - ((INode)members[0]).Bounds.X;
                        dltC = ldg - delta / 2 - root.Bounds.Width / 2 - root.Bounds.X;
                        rct.Offset(dltC, 0f);
                    }
                    else if (_ornttn == SimpleOrientation.BottomToTop)
                    {
                        ldg = ((INode)members[0]).Bounds.Y;
                        delta = ((INode)members[members.Count - 1]).Bounds.Bottom - ((INode)members[0]).Bounds.Y;
                        dltC = ldg - delta / 2 - root.Bounds.Height / 2 - root.Bounds.Y;
                        rct.Offset(0f, dltC);
                    }
                    // Root moves only when it has members.
                    root.Bounds = rct;
                }
                // The move of root's level nodes runs even without members, in which case dltC is
                // 0 and nothing moves.
                if (Common.CntrlFlowNode(root, _cntrlFlow))
                    MoveAllCnnctdNodes(root, dltC, sign);

                if (DataOperations.Get(root, InternalKeys.ROOT, out obj))
                    ExtendMovment( obj as INode, sign);
                return true;
            }
            /// <summary>
            /// Same recentering, but sign 1 reads the in-lists and -1 the out-lists, and nothing
            /// moves or climbs when root has no members.
            /// </summary>
            private bool ExtendMovment(object rootTmp, int sign)
            {
                 INode root;
                if (rootTmp is INode)
                    root = (INode)rootTmp;

                else
                    return false;
                float delta = 0;
                float dltC = 0;
                ArrayList members = new ArrayList();
                if (DataOperations.Get(root, InternalKeys.LEVEL_NEXT, out obj))
                    members = obj as ArrayList;
                else if (sign == 1)
                {
                    if (DataOperations.Get(root, InternalKeys.SEMILEVEL_IN, out obj))
                        members = obj as ArrayList;
                    if (DataOperations.Get(root, InternalKeys.LEVEL_IN, out obj))
                        members.AddRange(obj as ArrayList);
                }
                else if (sign == -1)
                {
                    if (DataOperations.Get(root, InternalKeys.SEMILEVEL_OUT, out obj))
                        members = obj as ArrayList;
                    if (DataOperations.Get(root, InternalKeys.LEVEL_OUT, out obj))
                        members.AddRange(obj as ArrayList);
                }
                else
                    members = new ArrayList();
                if (members.Count > 0)
                {
                    float ldg;
                    RectangleF rct = root.Bounds;
                    if (_ornttn == SimpleOrientation.LeftToRight)
                    {
                        delta = ((INode)members[members.Count - 1]).Bounds.Right - ((INode)members[0]).Bounds.X;

                        ldg = ((INode)members[0]).Bounds.X;
                        dltC = ldg + delta / 2 - root.Bounds.Width / 2 - root.Bounds.X;
                        rct.Offset(dltC, 0f);
                    }
                    else if (_ornttn == SimpleOrientation.TopToBottom)
                    {
                        delta = ((INode)members[members.Count - 1]).Bounds.Bottom - ((INode)members[0]).Bounds.Y;

                        ldg = ((INode)members[0]).Bounds.Y;
                        dltC = ldg + delta / 2 - root.Bounds.Height / 2 - root.Bounds.Y;
                        rct.Offset(0f, dltC);
                    }
                    if (_ornttn == SimpleOrientation.RightToLeft)
                    {
                        delta = ((INode)members[members.Count - 1]).Bounds.Right - ((INode)members[0]).Bounds.X;

                        ldg = ((INode)members[0]).Bounds.X;
                        dltC = ldg - delta / 2 - root.Bounds.Width / 2 - root.Bounds.X;
                        rct.Offset(dltC, 0f);
                    }
                    else if (_ornttn == SimpleOrientation.BottomToTop)
                    {
                        delta = ((INode)members[members.Count - 1]).Bounds.Bottom - ((INode)members[0]).Bounds.Y;

                        ldg = ((INode)members[0]).Bounds.Y;
                        dltC = ldg - delta / 2 - root.Bounds.Height / 2 - root.Bounds.Y;
                        rct.Offset(0f, dltC);
                    }
                    root.Bounds = rct;
                    if (Common.CntrlFlowNode(root, _cntrlFlow))
                        MoveAllCnnctdNodes(root, dltC, sign);
                    if (DataOperations.Get(root, InternalKeys.ROOT, out obj))
                        ExtendMovment(obj as INode, sign);
                }
                return true;
            }

            /// <summary>
            /// Moves root's level nodes by pos, along X for None and RightToLeft and along Y
            /// otherwise, and recurses into their own levels.
            /// </summary>
            private void MoveAllCnnctdNodes(INode root, float pos, int sign)
            {
                ArrayList lvlln = new ArrayList();
                if (DataOperations.Get(root, InternalKeys.LEVEL_NEXT, out obj))
                    lvlln = obj as ArrayList;
                else if (sign == -1)
                {
                    if (DataOperations.Get(root, InternalKeys.SEMILEVEL_IN, out obj))
                        lvlln = obj as ArrayList;
                    if (DataOperations.Get(root, InternalKeys.LEVEL_IN, out obj))
                        lvlln.AddRange(obj as ArrayList);
                }
                else if (sign == 1)
                {
                    if (DataOperations.Get(root, InternalKeys.SEMILEVEL_OUT, out obj))
                        lvlln = obj as ArrayList;
                    if (DataOperations.Get(root, InternalKeys.LEVEL_OUT, out obj))
                        lvlln.AddRange(obj as ArrayList);
                }
                else
                    lvlln = new ArrayList();
                foreach (INode node in lvlln)
                {
                    RectangleF rec = node.Bounds;
                    if (_ornttn == SimpleOrientation.None || _ornttn == SimpleOrientation.RightToLeft)
                        rec.Offset(pos, 0);
                    else
                        rec.Offset(0, pos);
                    node.Bounds = rec;
                    // moved_distance records the last shift applied to the node.
                    DataOperations.Set(node, "moved_distance", pos);
              
                    MoveAllCnnctdNodes(node, pos, sign);
                }
            }
            /// <summary>
            /// Builds rows from nodes whose vertical extents overlap the first node of the row
            /// after sorting by Y center, then columns the same way along X, appending to the
            /// tensor.
            /// </summary>
            private void FillGraphTensor(ArrayList Nodes)
            {
                Nodes.Sort(new YBoundsCenterComparer());
                int i = 0;
                float cur;
                INode nd;
                INode next;
                while (i < Nodes.Count)
                {
                    nd = (INode)Nodes[i];
                    cur = (float)nd.Center.Y;

                    INodeInfoArray iNd = new INodeInfoArray();
                    for (int j = i; j < Nodes.Count; j++)
                    {
                        next = (INode)Nodes[j];
                        // The test rectangle borrows next's X, so only the vertical overlap
                        // decides.
                        RectangleF rt = new RectangleF(next.Bounds.X, nd.Bounds.Y, nd.Bounds.Width, nd.Bounds.Height);

                        if (rt.IntersectsWith(next.Bounds))
                        {
                            iNd.NodeArray.Add(next);
                            // i advances with each node taken, so the outer loop resumes at the
                            // first node not yet in a row.
                            i++;
                        }
                        else
                            break;
                    }
                    if (iNd.NodeArray.Count != 0)
                        _tensor.YNodeTensor.Add(iNd);
                }
                Nodes.Sort(new XBoundsCenterComparer());
                i = 0;
                while (i < Nodes.Count)
                {
                    nd = (INode)Nodes[i];
                    cur = (float)nd.Center.X;

                    INodeInfoArray iNd = new INodeInfoArray();
                    for (int j = i; j < Nodes.Count; j++)
                    {
                        next = (INode)Nodes[j];
                        RectangleF rt = new RectangleF(nd.Bounds.X, next.Bounds.Y, nd.Bounds.Width, nd.Bounds.Height);

                        if (rt.IntersectsWith(next.Bounds))
                        {
                            iNd.NodeArray.Add(next);
                            i++;
                        }
                        else
                            break;
                    }
                    if (iNd.NodeArray.Count != 0)
                        _tensor.XNodeTensor.Add(iNd);
                }
            }
            /// <summary>
            /// Builds rows of nodes whose Y center lies within 2 * Constants.E of the row's first
            /// node, then columns by X center, appending to the existing tensor.
            /// </summary>
            private void FillGraphTensorCntrfd(ArrayList Nodes)
            {
                Nodes.Sort(new YBoundsCenterComparer());
                int i = 0;
                float cur;
                INode nd;
                INode next;
                while (i < Nodes.Count)
                {
                    nd = (INode)Nodes[i];
                    cur = (float)nd.Center.Y;

                    INodeInfoArray iNd = new INodeInfoArray();
                    for (int j = i; j < Nodes.Count; j++)
                    {
                        next = (INode)Nodes[j];
                        RectangleF rt = new RectangleF(next.Bounds.X, nd.Bounds.Y, nd.Bounds.Width, nd.Bounds.Height);
                        if (Math.Abs(next.Center.Y - cur) <= 2 * Constants.E)
                        {
                            iNd.NodeArray.Add(next);
                            i++;
                        }
                        else
                            break;
                    }
                    if (iNd.NodeArray.Count != 0)
                        _tensor.YNodeTensor.Add(iNd);
                }
                Nodes.Sort(new XBoundsCenterComparer());
                i = 0;
                while (i < Nodes.Count)
                {
                    nd = (INode)Nodes[i];
                    cur = (float)nd.Center.X;

                    INodeInfoArray iNd = new INodeInfoArray();
                    for (int j = i; j < Nodes.Count; j++)
                    {
                        next = (INode)Nodes[j];
                        RectangleF rt = new RectangleF(nd.Bounds.X, next.Bounds.Y, nd.Bounds.Width, nd.Bounds.Height);
                        if (Math.Abs(next.Center.X - cur) <= 2 * Constants.E)
                        {
                            iNd.NodeArray.Add(next);
                            i++;
                        }
                        else
                            break;
                    }
                    if (iNd.NodeArray.Count != 0)
                        _tensor.XNodeTensor.Add(iNd);
                }
            }
        }
        #endregion

        #region comparers
        /// <summary>
        /// Orders groups by their start nodes' positions rounded to two decimals. LeftToRight:
        /// start nodes in different lanes compare by Y then X, in the same lane by X then Y.
        /// BottomToTop: Y descending, ties X ascending. TopToBottom: Y then X ascending. Any other
        /// order: X ascending, ties Y descending.
        /// </summary>
        [Access(AccessType.Internal)]
        internal class GroupComparer : IComparer
        {
            SimpleOrientation _sortOrder = SimpleOrientation.LeftToRight;



            /// <summary>
            /// Create instance of GroupComparer, uses X and Y bounds of the group start nodes
            /// </summary>
            public GroupComparer()
            {

            }

            /// <summary>
            /// Create instance of GroupComparer, uses X and Y bounds of the group start nodes
            /// </summary>
            /// <param name="sortOrder">Sort order of the comparer</param>
            public GroupComparer(SimpleOrientation sortOrder)
            {
                this._sortOrder = sortOrder;

            }
            #region IComparer Members

            /// <summary>
            /// Compare 2 groups, by X and Y coordinates of their start nodes
            /// </summary>
            /// <param name="x">First group</param>
            /// <param name="y">Second group</param>
            /// <returns>Result of the comparison</returns>
            public int Compare(object x, object y)
            {
                // The same reference compares equal, and null sorts first.
                if (x == y)
                    return 0;
                if (x == null)
                    return -1;
                if (y == null)
                    return 1;

                Group node = (Group)x;
                Group node1 = (Group)y;

                INode xN = node.StartGroupNode;
                INode yN = node1.StartGroupNode;


                Lane xL = new Lane();
                Lane yL = new Lane();
                // The Lane trait must hold a Lane object, as Arrange leaves it; a node without the
                // trait gets a fresh Lane, so it never shares a lane with another node.
                if (xN.Traits.Contains(FlowLayoutTraits.Lane))
                    xL = (Lane)xN.Traits[FlowLayoutTraits.Lane];
                if (yN.Traits.Contains(FlowLayoutTraits.Lane))
                    yL = (Lane)yN.Traits[FlowLayoutTraits.Lane];
                // Positions are rounded to two decimals before comparing, so nearly equal values
                // tie.
                float _x = (float)Math.Round(xN.Bounds.X, 2);
                float _x1 = (float)Math.Round(yN.Bounds.X, 2);
                float _y = (float)Math.Round(xN.Bounds.Y, 2);
                float _y1 = (float)Math.Round(yN.Bounds.Y, 2);

                if (_sortOrder == SimpleOrientation.LeftToRight)
                {
                    if (xL != yL)
                    {
                        if (_y == _y1)
                            return Comparer.Default.Compare(_x, _x1);
                        else
                            return Comparer.Default.Compare(_y, _y1);
                    }
                    else
                    {
                        if (_x == _x1)
                            return Comparer.Default.Compare(_y, _y1);
                        else
                            return Comparer.Default.Compare(_x, _x1);
                    }


                }
                else if (_sortOrder == SimpleOrientation.BottomToTop)
                {
                    if (_y == _y1)
                        return Comparer.Default.Compare(_x, _x1);
                    else
                        return Comparer.Default.Compare(_y1, _y);

                }
                else if (_sortOrder == SimpleOrientation.TopToBottom)
                {
                    if (_y == _y1)
                        return Comparer.Default.Compare(_x, _x1);
                    else
                        return Comparer.Default.Compare(_y, _y1);

                }
                else
                {
                    if (_x == _x1)
                        return Comparer.Default.Compare(_y1, _y);
                    else
                        return Comparer.Default.Compare(_x, _x1);
                }

            }
            #endregion

        }
        
        /// <summary>
        /// Orders nodes by rounded bounds. RightToLeft: X descending, ties Y ascending.
        /// BottomToTop: Y descending, ties X descending. TopToBottom: Y then X ascending.
        /// LeftToRight, None and the default: X then Y ascending.
        /// </summary>
        [Access(AccessType.Internal)]
        internal class NodeComparer : IComparer
        {
            SimpleOrientation _sortOrder = SimpleOrientation.LeftToRight;



            /// <summary>
            /// Create instance of NodeComparer, uses X and Y bounds
            /// </summary>
            public NodeComparer()
            {

            }

            /// <summary>
            /// Create instance of NodeComparer, uses X and Y bounds
            /// </summary>
            /// <param name="sortOrder">Sort order of the comparer</param>
            public NodeComparer(SimpleOrientation sortOrder)
            {
                this._sortOrder = sortOrder;

            }
            #region IComparer Members

            /// <summary>
            /// Compare 2 nodes, by X and Y coordinates
            /// </summary>
            /// <param name="x">First node</param>
            /// <param name="y">Second node</param>
            /// <returns>Result of the comparison</returns>
            public int Compare(object x, object y)
            {
                if (x == y)
                    return 0;
                if (x == null)
                    return -1;
                if (y == null)
                    return 1;

                INode node = (INode)x;
                INode node1 = (INode)y;

                // Rounding lets nearly equal coordinates tie: 10.004 and 10.001 both round to 10,
                // so Y decides.
                float _x = (float)Math.Round(node.Bounds.X, 2);
                float _x1 = (float)Math.Round(node1.Bounds.X, 2);
                float _y = (float)Math.Round(node.Bounds.Y, 2);
                float _y1 = (float)Math.Round(node1.Bounds.Y, 2);

                if (_sortOrder == SimpleOrientation.RightToLeft)
                {
                    if (_x == _x1)
                        return Comparer.Default.Compare(_y, _y1);
                    else
                        return Comparer.Default.Compare(_x1, _x);
                }
                else if (_sortOrder == SimpleOrientation.BottomToTop)
                {
                    if (_y == _y1)
                        return Comparer.Default.Compare(_x1, _x);
                    else
                        return Comparer.Default.Compare(_y1, _y);

                }
                else if (_sortOrder == SimpleOrientation.TopToBottom)
                {
                    if (_y == _y1)
                        return Comparer.Default.Compare(_x, _x1);
                    else
                        return Comparer.Default.Compare(_y, _y1);

                }
                else
                {
                    if (_x == _x1)
                        return Comparer.Default.Compare(_y, _y1);
                    else
                        return Comparer.Default.Compare(_x, _x1);
                }

            }
            #endregion

        }
                
        /// <summary>
        /// Orders lanes by rounded top-left corners: None and RightToLeft by Y, ties X; other
        /// orientations by X, ties Y descending.
        /// </summary>
        [Access(AccessType.Internal)]
        internal class LaneComparer : IComparer
        {
            SimpleOrientation _sortOrder = SimpleOrientation.LeftToRight;



            /// <summary>
            /// Create instance of LaneComparer, uses X and Y bounds
            /// </summary>
            public LaneComparer()
            {

            }

            /// <summary>
            /// Create instance of LaneComparer, uses X and Y bounds
            /// </summary>
            /// <param name="sortOrder">Sort order of the comparer</param>
            public LaneComparer(SimpleOrientation sortOrder)
            {
                this._sortOrder = sortOrder;

            }
            #region IComparer Members

            /// <summary>
            /// Compare 2 lanes, by X and Y coordinates
            /// </summary>
            /// <param name="x">First lane</param>
            /// <param name="y">Second lane</param>
            /// <returns>Result of the comparison</returns>
            public int Compare(object x, object y)
            {
                if (x == y)
                    return 0;
                if (x == null)
                    return -1;
                if (y == null)
                    return 1;

                Lane node = (Lane)x;
                Lane node1 = (Lane)y;
                RectangleF rect = node.Bounds;
                RectangleF rect1 = node1.Bounds;

                // Lane positions are rounded to two decimals, like the other comparers.
                float _x = (float)Math.Round(rect.X, 2);
                float _x1 = (float)Math.Round(rect1.X, 2);
                float _y = (float)Math.Round(rect.Y, 2);
                float _y1 = (float)Math.Round(rect1.Y, 2);

                if (_sortOrder == SimpleOrientation.None || _sortOrder == SimpleOrientation.RightToLeft)
                {
                    if (_y == _y1)
                        return Comparer.Default.Compare(_x, _x1);
                    else
                        return Comparer.Default.Compare(_y, _y1);


                }
                else
                {
                    if (_x == _x1)
                        return Comparer.Default.Compare(_y1, _y);
                    else
                        return Comparer.Default.Compare(_x, _x1);
                }

            }
            #endregion

        }

        /// <summary>
        /// Orders links by the rounded position of their far end as seen from a given node.
        /// </summary>
        [Access(AccessType.Internal)]
        internal class LinkComparer : IComparer
        {
            SimpleOrientation _sortOrder = SimpleOrientation.LeftToRight;
            INode _node;

            /// <summary>
            /// Create instance of LinkComparer, uses X and Y bounds of the linked nodes
            /// </summary>
            public LinkComparer(INode iNode)
            {
                this._sortOrder = SimpleOrientation.LeftToRight;
            }

            /// <summary>
            /// Create instance of LinkComparer, uses X and Y bounds of the linked nodes
            /// </summary>
            /// <param name="sortOrder">Sort order of the comparer</param>
            public LinkComparer(INode iNode, SimpleOrientation sortOrder)
            {
                this._sortOrder = sortOrder;
                this._node = iNode;
            }
            #region IComparer Members

            /// <summary>
            /// Compare 2 links, by X and Y coordinates of their other nodes
            /// </summary>
            /// <param name="x">First link</param>
            /// <param name="y">Second link</param>
            /// <returns>Result of the comparison</returns>
            public int Compare(object x, object y)
            {
                if (x == y)
                    return 0;
                if (x == null)
                    return -1;
                if (y == null)
                    return 1;

                ILink xLink = (ILink)x;
                ILink yLink = (ILink)y;

                // x's far end is its destination when x leaves _node, else its origin; y's far end
                // is its origin when y enters _node, else its destination.
                INode xN;
                if (xLink.Origin == this._node)
                    xN = xLink.Destination;
                else
                    xN = xLink.Origin;

                INode yN;
                if (yLink.Destination == this._node)
                    yN = yLink.Origin;
                else
                    yN = yLink.Destination;

                float _x = (float)Math.Round(xN.Bounds.X, 2);
                float _x1 = (float)Math.Round(yN.Bounds.X, 2);
                float _y = (float)Math.Round(xN.Bounds.Y, 2);
                float _y1 = (float)Math.Round(yN.Bounds.Y, 2);

                // RightToLeft: X descending, ties Y ascending. BottomToTop: Y descending, ties X
                // descending. TopToBottom: Y then X ascending. Otherwise X ascending, ties Y
                // descending.
                if (_sortOrder == SimpleOrientation.RightToLeft)
                {
                    if (_x == _x1)
                        return Comparer.Default.Compare(_y, _y1);
                    else
                        return Comparer.Default.Compare(_x1, _x);
                }
                else if (_sortOrder == SimpleOrientation.BottomToTop)
                {
                    if (_y == _y1)
                        return Comparer.Default.Compare(_x1, _x);
                    else
                        return Comparer.Default.Compare(_y1, _y);

                }
                else if (_sortOrder == SimpleOrientation.TopToBottom)
                {
                    if (_y == _y1)
                        return Comparer.Default.Compare(_x, _x1);
                    else
                        return Comparer.Default.Compare(_y, _y1);

                }
                else
                {
                    if (_x == _x1)
                        return Comparer.Default.Compare(_y1, _y);
                    else
                        return Comparer.Default.Compare(_x, _x1);
                }

            }
            #endregion

        }

        #endregion
    }
}
