/*
 * Stores an undirected graph in fixed-size, 1-based node and link arrays and runs walks over it: a
 * breadth-first visit, a step-by-step depth walk, loop detection, a dead-end trim into a new
 * instance, and a distance search traced back from the end node. Nodes are added first, by ID or
 * with a Hashtable index, then links by node ID or index, each attached to both its nodes. The
 * walks keep their state in fields of the nodes and links, and only GetShortestPath clears any of
 * it (Visited, afterwards).
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Collections;

namespace Obvebex.Common.Graph
{
    public class CHnSpanningTree
    {
        // constant number for the maximum count of links for each node
        // 每個節點最大的link個數
        private const long MAX_ST_NODELINK_COUNT = 10;

        // constant number for the maximum count for nodes
        // 最大的節點個數
        private const long MAX_ST_NODE_COUNT = 400000;

        // constant number for the maximum count for links
        // 最大的link個數
        private const long MAX_ST_LINK_COUNT = 300000;

        /// <summary>
        /// Both arrays are used from index 1 up to the matching total; slot 0 stays null, hence the
        /// + 1 in their sizes.
        /// </summary>
        private CHnSTNode[] m_oNodes = new CHnSTNode[MAX_ST_NODE_COUNT + 1];
        private CHnSTLink[] m_oLinks = new CHnSTLink[MAX_ST_LINK_COUNT + 1];

        /// <summary>
        /// When true, GetDFNextNode marks each node it starts from as Visited; when false it marks
        /// none, so repeated calls can return nodes already passed.
        /// </summary>
        private bool m_bOutputNode;
        private int m_nTotalNodes;
        private int m_nTotalLinks;

        /// <summary>
        /// Link ID chosen by the latest GetDFNextNode call, or an empty string when that call found
        /// no step.
        /// </summary>
        private string m_sCurrentLinkID = null;

        public CHnSpanningTree()
        {
        }

        public bool ReportNodeID
        {
            get { return m_bOutputNode; }
            set { m_bOutputNode = value; }
        }

        public int TotalNodeCount
        {
            get { return m_nTotalNodes; }
        }

        public int TotalLinkCount
        {
            get { return m_nTotalLinks; }
        }

        /// <summary>
        /// Returns the internal array itself; only entries 1 to TotalNodeCount are set.
        /// </summary>
        public CHnSTNode[] STNode
        {
            get { return m_oNodes; }
        }

        public CHnSTLink[] STLink
        {
            get { return m_oLinks; }
        }

        /// <summary>
        /// Linear scan of entries 1 to m_nTotalNodes comparing IDs, so each lookup costs time in
        /// proportion to the node count; null when nothing matches.
        /// </summary>
        private CHnSTNode FindNode(string sID)
        {
            CHnSTNode oNode = null;

            int index = 0;
            for (index = 1; index <= m_nTotalNodes; index++)
            {
                if (m_oNodes[index].ID == sID)
                {
                    oNode = m_oNodes[index];
                    return oNode;
                }
            }

            return oNode;
        }

        /// <summary>
        /// Same scan as FindNode but yields the 1-based index, or -1 when the ID is absent.
        /// </summary>
        private Int32 FindNode2(string sID)
        {
            Int32 nIndex = 0;

            nIndex = -1;

            int index = 0;
            for (index = 1; index <= m_nTotalNodes; index++)
            {
                if (m_oNodes[index].ID == sID)
                {
                    nIndex = index;
                    return nIndex;
                }
            }

            return nIndex;
        }

        private CHnSTLink FindLink(ref string sID)
        {
            CHnSTLink oLink = null;

            int index = 0;
            for (index = 1; index <= m_nTotalLinks; index++)
            {
                if (m_oLinks[index].ID == sID)
                {
                    oLink = m_oLinks[index];
                    return oLink;
                }
            }

            return oLink;
        }

        /// <summary>
        /// Writes at Links[TotalLink + 1], so a node's links fill slots 1 to 10; once
        /// MAX_ST_NODELINK_COUNT links are held it returns false and changes nothing.
        /// </summary>
        private bool AddNodeLink(CHnSTNode oNode, CHnSTLink oLink)
        {
            bool bReturn = false;

            bReturn = false;

            if (oNode.TotalLink >= MAX_ST_NODELINK_COUNT)
            {
                return bReturn;
            }

            oNode.Links[oNode.TotalLink + 1] = oLink;
            oNode.TotalLink = oNode.TotalLink + 1;

            bReturn = true;

            return bReturn;
        }

        /// <summary>
        /// Returns false when the table is full or the ID already exists; otherwise the node goes
        /// to slot m_nTotalNodes + 1.
        /// </summary>
        public bool AddNode(string sID)
        {
            bool bReturn = false;

            bReturn = false;

            if (m_nTotalNodes >= MAX_ST_NODE_COUNT)
            {
                return bReturn;
            }

            if (FindNode(sID) != null)
            {
                return bReturn;
            }

            m_oNodes[m_nTotalNodes + 1] = new CHnSTNode();
            m_oNodes[m_nTotalNodes + 1].ID = sID;
            m_oNodes[m_nTotalNodes + 1].Visited = false;
            m_oNodes[m_nTotalNodes + 1].TotalLink = 0;

            m_nTotalNodes++;

            bReturn = true;

            return bReturn;
        }
        /// <summary>
        /// Returns the index of an existing node with this ID, otherwise appends it and returns its
        /// new index (1 for the first node); the full-table test comes before the lookup, so a full
        /// table returns -1 even for a known ID.
        /// </summary>
        public Int32 AddNode2(string sID)
        {
            Int32 nReturn = 0;

            nReturn = -1;

            if (m_nTotalNodes >= MAX_ST_NODE_COUNT)
            {
                return nReturn;
            }
            Int32 nFindIndex = 0;

            nFindIndex = FindNode2(sID);

            if (nFindIndex > -1)
            {
                nReturn = nFindIndex;
                return nReturn;
            }

            m_oNodes[m_nTotalNodes + 1] = new CHnSTNode();
            m_oNodes[m_nTotalNodes + 1].ID = sID;
            m_oNodes[m_nTotalNodes + 1].Visited = false;
            m_oNodes[m_nTotalNodes + 1].TotalLink = 0;

            m_nTotalNodes++;

            nReturn = m_nTotalNodes;

            return nReturn;
        }
        /// <summary>
        /// Does the work of AddNode2 but looks IDs up in a Hashtable of ID to index; the same table
        /// must be passed on every call for one instance, as only it records which IDs exist.
        /// </summary>
        public Int32 AddHashNode(ref Hashtable oHashTable, string sID)
        {
            Int32 nReturn = 0;

            nReturn = -1;

            if (m_nTotalNodes >= MAX_ST_NODE_COUNT)
            {
                return nReturn;
            }
            Int32 nFindIndex = 0;

            nFindIndex = FindHashNode(oHashTable, sID);

            if (nFindIndex > -1)
            {
                nReturn = nFindIndex;
                return nReturn;
            }
            oHashTable.Add(sID, m_nTotalNodes + 1);
            m_oNodes[m_nTotalNodes + 1] = new CHnSTNode();
            m_oNodes[m_nTotalNodes + 1].ID = sID;
            m_oNodes[m_nTotalNodes + 1].Visited = false;
            m_oNodes[m_nTotalNodes + 1].TotalLink = 0;

            m_nTotalNodes++;

            nReturn = m_nTotalNodes;

            return nReturn;
        }

        /// <summary>
        /// A missing key leaves nFindIndex at 0, which fails the &gt; 0 test and yields -1; stored
        /// indices start at 1, so every present ID passes.
        /// </summary>
        private Int32 FindHashNode(Hashtable oHashTable, string sID)
        {
            Int32 nReturn = 0;

            nReturn = -1;

            Int32 nFindIndex = 0;
            if (oHashTable.ContainsKey(sID))
            {
                nFindIndex = (Int32)oHashTable[sID];
            }

            if (nFindIndex > 0)
            {
                 nReturn = nFindIndex;
            }

            return nReturn;
        }

        /// <summary>
        /// Links two node indices as returned by AddNode2 or AddHashNode; they must name existing
        /// nodes, and values below 1 return false. Length stays 0.
        /// </summary>
        public bool AddLink2(string sID,
                             Int32 nFromNodeIndex,
                             Int32 nToNodeIndex,
                             Int32 nObjectID)
        {
            bool bReturn = false;

            bReturn = false;
            if (nFromNodeIndex < 1)
            {
                return bReturn;
            }

            if (nToNodeIndex < 1)
            {
                return bReturn;
            }
            if (m_nTotalLinks >= MAX_ST_LINK_COUNT)
            {
                return bReturn;
            }
            m_oLinks[m_nTotalLinks + 1] = new CHnSTLink();
            CHnSTLink oLink;
            oLink = m_oLinks[m_nTotalLinks + 1];
            oLink.ID = sID;
            oLink.Node1 = m_oNodes[nFromNodeIndex];
            oLink.Node2 = m_oNodes[nToNodeIndex];
            oLink.m_nObjectID = nObjectID;

            // The link goes on both ends, so a link with equal indices takes two slots on that
            // node; m_nTotalLinks rises only after both succeed.
            if (!AddNodeLink(m_oNodes[nFromNodeIndex], oLink)) { return bReturn; }
            if (!AddNodeLink(m_oNodes[nToNodeIndex], oLink)) { return bReturn; }

            m_nTotalLinks++;

            bReturn = true;

            return bReturn;
        }
        /// <summary>
        /// Same as AddLink2 but also stores rLength, the value GetShortestPath and GetShortestNode
        /// add up.
        /// </summary>
        public bool AddLink3(string sID,
                     Int32 nFromNodeIndex,
                     Int32 nToNodeIndex,
                     Int32 nObjectID,
                     double rLength)
        {
            bool bReturn = false;

            bReturn = false;
            if (nFromNodeIndex < 1)
            {
                return bReturn;
            }

            if (nToNodeIndex < 1)
            {
                return bReturn;
            }
            if (m_nTotalLinks >= MAX_ST_LINK_COUNT)
            {
                return bReturn;
            }
            m_oLinks[m_nTotalLinks + 1] = new CHnSTLink();
            CHnSTLink oLink;
            oLink = m_oLinks[m_nTotalLinks + 1];
            oLink.ID = sID;
            oLink.Node1 = m_oNodes[nFromNodeIndex];
            oLink.Node2 = m_oNodes[nToNodeIndex];
            oLink.m_nObjectID = nObjectID;
            oLink.Length = rLength;

            if (!AddNodeLink(m_oNodes[nFromNodeIndex], oLink)) { return bReturn; }
            if (!AddNodeLink(m_oNodes[nToNodeIndex], oLink)) { return bReturn; }

            m_nTotalLinks++;

            bReturn = true;

            return bReturn;
        }
        /// <summary>
        /// Looks both ends up by ID and returns false if either is missing; the link gets no object
        /// ID or length.
        /// </summary>
        public bool AddLink(ref string sID,
            ref string sFromNodeID, ref string sToNodeID)
        {
            bool bReturn = false;

            bReturn = false;
            if (m_nTotalLinks >= MAX_ST_LINK_COUNT)
            {
                return bReturn;
            }
            CHnSTNode oFromNode = null;
            CHnSTNode oToNode = null;

            oFromNode = FindNode(sFromNodeID);
            if (oFromNode == null)
            {
                return bReturn;
            }

            oToNode = FindNode(sToNodeID);
            if (oToNode == null)
            {
                return bReturn;
            }

            m_oLinks[m_nTotalLinks + 1] = new CHnSTLink();

            CHnSTLink oLink = null;
            oLink = m_oLinks[m_nTotalLinks + 1];

            oLink.ID = sID;
            oLink.Node1 = oFromNode;
            oLink.Node2 = oToNode;

            if (!AddNodeLink(oFromNode, oLink)) { return bReturn; }
            if (!AddNodeLink(oToNode, oLink)) { return bReturn; }

            m_nTotalLinks++;

            bReturn = true;

            return bReturn;
        }

        /// <summary>
        /// Breadth-first walk from the given node that marks the nodes it reaches as Visited;
        /// returns false only for an unknown start ID. Flags are not cleared first, so nodes
        /// already Visited are neither queued nor expanded.
        /// </summary>
        public bool BF_Visit(ref string sNodeID)
        {
            bool bReturn = false;

            bReturn = false;

            int index = 0;
            int ptr = 0;
            bool bExistQue = false;
            int nCurPos = 0;
            int nFilledPos = 0;
            CHnSTNode oCurNode = null;
            CHnSTNode oNextNode = null;
            CHnSTLink oNextLink = null;

            // New work arrays sized to the table limits on every call; links[i] holds the link
            // through which nodes[i] was queued.
            CHnSTLink[] links = new CHnSTLink[MAX_ST_LINK_COUNT + 1];
            CHnSTNode[] nodes = new CHnSTNode[MAX_ST_NODE_COUNT + 1];

            oCurNode = FindNode(sNodeID);

            if (oCurNode == null)
            {
                return bReturn;
            }

            // The queue runs from nCurPos (next node to expand) to nFilledPos - 1 (last queued),
            // both starting at index 1.
            nFilledPos = 1;
            nodes[nFilledPos] = oCurNode;
            nFilledPos++;

            oCurNode.Visited = true;
            nCurPos = 1;

            while (nCurPos < nFilledPos)
            {
                oCurNode = nodes[nCurPos];
                oNextLink = links[nCurPos];
                nCurPos++;
                oCurNode.Visited = true;

                for (index = 1; index <= oCurNode.TotalLink; index++)
                {
                    oNextLink = oCurNode.Links[index];

                    if (oNextLink != null)
                    {
                        if (oNextLink.Node1.ID == oCurNode.ID)
                        {
                            oNextNode = oNextLink.Node2;
                        }
                        else
                        {
                            oNextNode = oNextLink.Node1;
                        }

                        if (!oNextNode.Visited)
                        {
                            bExistQue = false;
                            // Scans only the unexpanded part of the queue, so a node reached by
                            // two links is queued once; expanded nodes are caught by Visited
                            // instead.
                            for (ptr = nFilledPos - 1; ptr >= nCurPos; ptr--)
                            {
                                if (nodes[ptr].ID == oNextNode.ID)
                                {
                                    bExistQue = true;
                                    break;
                                }
                            }
                        }

                        if (!bExistQue & !oNextNode.Visited)
                        {
                            links[nFilledPos] = oNextLink;
                            nodes[nFilledPos] = oNextNode;
                            nFilledPos++;
                        }
                    }
                }
            }

            bReturn = true;

            return bReturn;
        }

        /// <summary>
        /// Steps through GetDFNextNode until it returns null and always returns true; since nodes
        /// are marked Visited only when ReportNodeID is true, with it false a walk can return to
        /// nodes it has passed.
        /// </summary>
        public bool DF_Visit(string sNodeID)
        {
            CHnSTNode oNextNode = null;
            string nextID = null;

            oNextNode = GetDFNextNode(sNodeID);

            while (oNextNode != null)
            {
                nextID = oNextNode.ID;
                oNextNode = GetDFNextNode(nextID);
            }

            return true;
        }

        /// <summary>
        /// Returns null for an unknown or already Visited node; otherwise scans all links and
        /// returns the far end of the last link whose far end is not Visited, recording that link's
        /// ID. With links A-B and A-C both leading to unvisited nodes, it returns C and sets
        /// Visited on both links.
        /// </summary>
        public CHnSTNode GetDFNextNode(string sID)
        {
            CHnSTNode oReturnNode = null;
            m_sCurrentLinkID = "";

            int index = 0;
            CHnSTLink oLink = null;
            CHnSTNode oCurNode = null;
            CHnSTNode oNextNode = null;

            oCurNode = FindNode(sID);

            if (oCurNode == null)
            {
                return oReturnNode;
            }

            if (oCurNode.Visited)
            {
                return oReturnNode;
            }

            if (m_bOutputNode)
            {
                oCurNode.Visited = true;
            }

            for (index = 1; index <= oCurNode.TotalLink; index++)
            {
                oLink = oCurNode.Links[index];

                // A null slot within 1 to TotalLink ends the scan with null, even if an earlier
                // link had given a candidate.
                if (oLink == null)
                {
                    return oReturnNode;
                }

                if (oLink.Node1.ID == oCurNode.ID)
                {
                    oNextNode = oLink.Node2;
                }
                else
                {
                    oNextNode = oLink.Node1;
                }

                if (!oNextNode.Visited)
                {
                    oReturnNode = oNextNode;
                    m_sCurrentLinkID = oLink.ID;
                    oLink.Visited = true;
                }
            }

            return oReturnNode;
        }

        public string GetDFNextNodeID(string sNodeID)
        {
            string sReturnID = null;

            CHnSTNode oNodeFound = null;
            oNodeFound = GetDFNextNode(sNodeID);
            if (oNodeFound != null)
            {
                sReturnID = oNodeFound.ID;
            }

            return sReturnID;
        }
        public string GetCurrentLinkID()
        {
            return m_sCurrentLinkID;
        }

        /// <summary>
        /// Copies into a new instance each link with at least one end holding two or more links,
        /// and sets bDeadEndClear false if any link is dropped; this instance is unchanged. The
        /// copy keeps link and object IDs but not lengths, and holds only nodes that kept links.
        /// </summary>
        public CHnSpanningTree TrimDeadEnd(ref bool bDeadEndClear)
        {
            CHnSpanningTree oNetWork = new CHnSpanningTree();

            int nIndex = 0;
            int nRTN1 = 0;
            int nRTN2 = 0;
            bDeadEndClear = true;

            Hashtable oHashTable = new Hashtable();

            for (nIndex = 1; nIndex < m_nTotalLinks + 1; nIndex++)
            {
                // Dropped only when both ends have fewer than two links: a lone link A-B goes, but
                // in the chain A-B-C both links stay because B has two.
                if ((m_oLinks[nIndex].Node1.TotalLink < 2) && (m_oLinks[nIndex].Node2.TotalLink < 2))
                {
                    bDeadEndClear = false;
                }
                else
                {
                    // The Hashtable maps IDs to indices in the new instance, so an end shared by
                    // several kept links is added once.
                    nRTN1 = oNetWork.AddHashNode(ref oHashTable, m_oLinks[nIndex].Node1.ID);
                    nRTN2 = oNetWork.AddHashNode(ref oHashTable, m_oLinks[nIndex].Node2.ID);

                    oNetWork.AddLink2(m_oLinks[nIndex].ID, nRTN1, nRTN2, m_oLinks[nIndex].m_nObjectID);
                }
            }

            return oNetWork;
        }

        /// <summary>
        /// Runs StrongConnect from each node not yet indexed, then returns IDs of InLoop links
        /// joining two InLoop nodes. Each such link is found from both ends, so its ID appears
        /// twice. Index values stay on the nodes, so a second call on the same instance returns an
        /// empty list.
        /// </summary>
        public List<string> GetLoopLinks()
        {
            List<CHnSTNode> WaitList = new List<CHnSTNode>();
            int nIndex = 0;

            List<CHnSTNode> v_StackNode = new List<CHnSTNode>();

            for (int i = 1; i < m_nTotalNodes + 1; i++)
            {
                if (m_oNodes[i].Index == -1)
                {
                    StrongConnect(m_oNodes[i], null, v_StackNode, ref nIndex, WaitList, 0);
                }
            }

            List<string> sLinkIDList = new List<string>();
            Int64 nTotalNode = WaitList.Count;

            for (int i = 0; i < nTotalNode; i++)
            {
                CHnSTNode oNode = WaitList[i];
                for (int j = 1; j <= oNode.TotalLink; j++)
                {
                    CHnSTLink oLink = oNode.Links[j];
                    if (oLink.InLoop)
                    {
                        if (oLink.Node1.ID == oNode.ID)
                        {
                            if (oLink.Node2.InLoop)
                            {
                                sLinkIDList.Add(oLink.ID);
                            }
                        }
                        else
                        {
                            if (oLink.Node1.InLoop)
                            {
                                sLinkIDList.Add(oLink.ID);
                            }
                        }
                    }
                }
            }

            return sLinkIDList;
        }

        /// <summary>
        /// Depth-first visit that numbers nodes in Index and LowLink and keeps the path from the
        /// root on oNodeStack. When a link closes a cycle with that path, the link, the nodes back
        /// to where it lands and their TravelLinks are marked InLoop, and newly marked nodes go
        /// into oList.
        /// </summary>
        public void StrongConnect(CHnSTNode oNode, CHnSTLink oPrevLink, List<CHnSTNode> oNodeStack, ref int nIndex, List<CHnSTNode> oList, int Level)
        {
            oNode.Index = nIndex;
            oNode.LowLink = nIndex;
            nIndex++;

            oNode.TravelLink = oPrevLink;
            oNodeStack.Add(oNode);

            for (int i = 1; i <= oNode.TotalLink; i++)
            {
                CHnSTLink Link = oNode.Links[i];
                // Skipping only the link used to arrive stops the way back to the parent counting
                // as a loop; a parallel link between the same two nodes is a different object and
                // does count.
                if ((Link != null) && (Link != oPrevLink))
                {
                    CHnSTNode V;
                    if (Link.Node2.ID != oNode.ID)
                    {
                        V = Link.Node2;
                    }
                    else
                    {
                        V = Link.Node1;
                    }

                    if (V.Index == -1)
                    {
                        StrongConnect(V, Link, oNodeStack, ref nIndex, oList, Level + 1);
                        oNode.LowLink = System.Math.Min(oNode.LowLink, V.LowLink);
                    }
                    else if (oNodeStack.Contains(V))
                    {
                        // The neighbour is indexed and still on the path stack, so this link
                        // closes a cycle with the path from it down to oNode.
                        Link.InLoop = true;
                        oNode.LowLink = System.Math.Min(oNode.LowLink, V.Index);
                        // Example: stack A, B, C and link C-A found from C: C and B are marked
                        // along with their TravelLinks B-C and A-B, then A is marked and the loop
                        // breaks before A's own TravelLink.
                        for (int j = oNodeStack.Count - 1; j >= 0; j--)
                        {
                            CHnSTNode oW = oNodeStack[j];
                            if (!oW.InLoop)
                            {
                                oW.InLoop = true;
                                oList.Add(oW);
                            }
                            if (oW == V)
                            {
                                break;
                            }
                            oW.TravelLink.InLoop = true;
                        }
                    }
                }
            }
            // Pops down to and including oNode; as the stack holds only the current path, this
            // removes just oNode and leaves its ancestors.
            if (oNodeStack.Count > 0)
            {
                for (int i = oNodeStack.Count - 1; i >= 0; i--)
                {
                    CHnSTNode oW = oNodeStack[i];
                    oNodeStack.RemoveAt(i);
                    if (oW == oNode)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Spreads distances breadth-first from the start, lowering each neighbour's Distance to
        /// the current Distance plus the link Length, then walks back from the end with
        /// GetClosestNode and returns the link IDs in order from end toward start. Null if either
        /// ID is unknown. Visited and Distance are not reset first; only Visited is cleared
        /// afterwards.
        /// </summary>
        public List<string> GetShortestPath(string sStartingNode, string sEndingNode)
        {
            CHnSTNode oNode = FindNode(sStartingNode);
            if (oNode == null)
            {
                return null;
            }

            int index = 0;
            int ptr = 0;
            bool bExistQue = false;
            int nCurPos = 0;
            int nFilledPos = 0;
            CHnSTNode oNextNode = null;
            CHnSTLink oNextLink = null;

            CHnSTLink[] Links = new CHnSTLink[MAX_ST_LINK_COUNT + 1];
            CHnSTNode[] Nodes = new CHnSTNode[MAX_ST_NODE_COUNT + 1];

            nFilledPos = 1;
            Nodes[nFilledPos] = oNode;
            nFilledPos++;

            oNode.Visited = true;
            oNode.Excluded = true;
            oNode.Distance = 0;
            nCurPos = 1;

            while (nCurPos < nFilledPos)
            {
                oNode = Nodes[nCurPos];
                oNextLink = Links[nCurPos];
                nCurPos++;
                oNode.Visited = true;

                // nMinDis and oStepNode track the neighbour with the smallest Distance, 0 meaning
                // none yet and ties going to the later link.
                double nMinDis = 0;
                CHnSTNode oStepNode = oNode;

                for (index = 1; index <= oNode.TotalLink; index++)
                {
                    oNextLink = oNode.Links[index];

                    if (oNextLink != null)
                    {
                        if (oNextLink.Node1.ID == oNode.ID)
                        {
                            oNextNode = oNextLink.Node2;
                        }
                        else
                        {
                            oNextNode = oNextLink.Node1;
                        }

                        // Example: S-A length 2, A-E length 3, S-E length 10; from S, A gets 2 and
                        // E gets 10, then expanding A lowers E to 5.
                        if (oNextNode.Distance > oNode.Distance + oNextLink.Length)
                        {
                            oNextNode.Distance = oNode.Distance + oNextLink.Length;
                        }
                        if (nMinDis == 0)
                        {
                            nMinDis = oNextNode.Distance;
                        }
                        if (oNextNode.Distance <= nMinDis)
                        {
                            nMinDis = oNextNode.Distance;
                            oStepNode = oNextNode;
                        }

                        if (!oNextNode.Visited)
                        {
                            bExistQue = false;
                            for (ptr = nFilledPos - 1; ptr >= nCurPos; ptr--)
                            {
                                if (Nodes[ptr].ID == oNextNode.ID)
                                {
                                    bExistQue = true;
                                    break;
                                }
                            }
                        }

                        if (!bExistQue & !oNextNode.Visited)
                        {
                            Links[nFilledPos] = oNextLink;
                            Nodes[nFilledPos] = oNextNode;
                            nFilledPos++;
                        }
                    }
                }
                // Marks the last-scanned neighbour Excluded when it is also the nearest, and marks
                // the end node when it was scanned last.
                if ((oStepNode != null) && (oNextNode != null) && (oStepNode.ID == oNextNode.ID))
                {
                    oStepNode.Excluded = true;
                }
                if (oNextNode.ID == sEndingNode)
                {
                    oNextNode.Excluded = true;
                }

            }

            List<string> LinkList = new List<string>();

            // Clears Visited on every node; Distance values stay for the walk back and for any
            // later call.
            for (int i = 1; i < m_nTotalNodes + 1; i++)
            {
                m_oNodes[i].Visited = false;
            }


            oNode = FindNode(sEndingNode);
            if (oNode == null)
            {
                return null;
            }
            // The end node keeps its distance, so each step back goes to a nearer node.
            oNode.Visited = true;
            bool bArrived = false;

            // Stops at the start, when no neighbour is returned, or after 100 steps, so a longer
            // route comes back cut short.
            for (int j = 0; (oNode != null) && (bArrived == false) && (j < 100); j++)
            {
                string LinkID = "";
                oNode = GetClosestNode(oNode, sStartingNode, ref LinkID);
                if (oNode != null)
                {
                    if (oNode.ID == sStartingNode)
                    {
                        bArrived = true;
                    }
                    if (!string.IsNullOrEmpty(LinkID))
                    {
                        LinkList.Add(LinkID);
                    }
                }
            }
            return LinkList;

        }


        /// <summary>
        /// Returns the neighbour through the first link straight to the start node, else the
        /// neighbour with the smallest Distance (ties to the later link), passing out that link's
        /// ID. In the example above, E's links are A-E then S-E: A is picked first, then S-E
        /// reaches the start, so the path is S-E of length 10.
        /// </summary>
        private CHnSTNode GetClosestNode(CHnSTNode oCurrentNode, string sStartingNode, ref string sLinkID)
        {
            CHnSTNode oClosetNode = null;
            CHnSTLink oStepLink = null;
            CHnSTNode oNextNode = null;
            double nMinDis = 0;
            for (int i = 1; i < oCurrentNode.TotalLink + 1; i++)
            {
                if (oCurrentNode.Links[i].Node1.ID == oCurrentNode.ID)
                {
                    oNextNode = oCurrentNode.Links[i].Node2;
                }
                else
                {
                    oNextNode = oCurrentNode.Links[i].Node1;
                }

                if (oNextNode.ID == sStartingNode)
                {
                    oClosetNode = oNextNode;
                    oStepLink = oCurrentNode.Links[i];
                    break;
                }
                if (nMinDis == 0)
                {
                    nMinDis = oNextNode.Distance;
                }
                if (nMinDis >= oNextNode.Distance)
                {
                    nMinDis = oNextNode.Distance;
                    oClosetNode = oNextNode;
                    oStepLink = oCurrentNode.Links[i];
                }
            }
            if (oStepLink != null)
            {
                sLinkID = oStepLink.ID;
            }
            return oClosetNode;
        }

        /// <summary>
        /// Over links not yet Visited, sets each far end's Distance to the current Distance plus
        /// Length, overwriting lower values, and returns the end node at once if reached, else the
        /// far end with the smallest sum; marks it and its link Visited, or returns null. Example:
        /// Distance 4 with lengths 3 and 1 gives 7 and 5, returning the one at 5.
        /// </summary>
        private CHnSTNode GetShortestNode(CHnSTNode oCurrentNode, string sEndingNode)
        {

            double nCurDis = oCurrentNode.Distance;
            double nMinDis = 0;
            double nCumDis = 0;
            CHnSTNode oStepNode = null;
            CHnSTLink oStepLink = null;
            for (int i = 1; i < oCurrentNode.TotalLink + 1; i++)
            {
                if (oCurrentNode.Links[i].Visited == false)
                {
                    nCumDis = nCurDis + oCurrentNode.Links[i].Length;
                    if (oCurrentNode.Links[i].Node1.ID == oCurrentNode.ID)
                    {
                        oCurrentNode.Links[i].Node2.Distance = nCumDis;
                        if (oCurrentNode.Links[i].Node2.ID == sEndingNode)
                        {
                            oStepNode = oCurrentNode.Links[i].Node2;
                            oStepLink = oCurrentNode.Links[i];
                            break;
                        }
                    }
                    else
                    {
                        oCurrentNode.Links[i].Node1.Distance = nCumDis;
                        if (oCurrentNode.Links[i].Node1.ID == sEndingNode)
                        {
                            oStepNode = oCurrentNode.Links[i].Node1;
                            oStepLink = oCurrentNode.Links[i];
                            break;
                        }
                    }
                    // 0 means no candidate yet; the strict < keeps the earlier link on ties.
                    if ((nMinDis == 0) || (nCumDis < nMinDis))
                    {
                        nMinDis = nCumDis;
                        if (oCurrentNode.Links[i].Node1.ID == oCurrentNode.ID)
                        {
                            oStepNode = oCurrentNode.Links[i].Node2;
                        }
                        else
                        {
                            oStepNode = oCurrentNode.Links[i].Node1;
                        }
                        oStepLink = oCurrentNode.Links[i];
                    }
                }
            }

            if (oStepNode != null)
            {
                oStepNode.Visited = true;
                oStepLink.Visited = true;
                return oStepNode;
            }
            else
            {
                return null;
            }
        }
    }
}
