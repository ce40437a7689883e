/*
 * Holds one graph node with its attached links and the scratch state each walk leaves on it:
 * Visited for the breadth and depth walks, Index, LowLink and TravelLink for loop detection, and
 * Distance and Excluded for the path search.
 */
using System;

namespace Obvebex.Common.Graph
{
    public class CHnSTNode
    {
        private string m_sID = null;

        /// <summary>
        /// Slots 1 to 10 are used; slot 0 stays null because links are written at TotalLink + 1.
        /// </summary>
        private CHnSTLink[] m_oLinks = new CHnSTLink[11];

        private bool m_bVisited = false;

        private Int32 m_nTotalLinks = 0;


        public CHnSTNode()
        {
        }

        public string ID
        {
            get { return m_sID; }
            set { m_sID = value; }
        }

        public bool Visited
        {
            get
            {
                return m_bVisited;
            }
            set
            {
                m_bVisited = value;
            }
        }

        public Int32 TotalLink
        {
            get { return m_nTotalLinks; }
            set { m_nTotalLinks = value; }
        }

        public CHnSTLink[] Links
        {
            get { return m_oLinks; }
            set { m_oLinks = value; }
        }
        public CHnSTLink TravelLink { get; set; }
        /// <summary>
        /// -1 marks a node StrongConnect has not reached yet.
        /// </summary>
        private int m_nIndex = -1;
        public int Index { get { return m_nIndex; } set { m_nIndex = value; } }
        private int m_nLowLink = -1;
        public int LowLink { get { return m_nLowLink; } set { m_nLowLink = value; } }

        private bool m_bInLoop = false;
        public bool InLoop { get { return m_bInLoop; } set { m_bInLoop = value; } }

        /// <summary>
        /// Serves as the unreached distance; GetShortestPath only ever lowers it, so it must still
        /// be 99999 when a search starts.
        /// </summary>
        private double m_rDistance = 99999;
        public double Distance { get { return m_rDistance; } set { m_rDistance = value; } }

        private bool m_bExcluded = false;
        public bool Excluded { get { return m_bExcluded; } set { m_bExcluded = value; } }
    }
}
