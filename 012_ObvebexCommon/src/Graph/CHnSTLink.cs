/*
 * Holds one undirected edge of the graph that CHnSpanningTree builds: its two end nodes, an ID, an
 * object number, a Length added up as step cost in distance sums, and the Visited and InLoop flags
 * that the walks set.
 */
using System;


namespace Obvebex.Common.Graph
{
    public class CHnSTLink
    {
        private string m_sID = null;

        private CHnSTNode m_oNode1 = null;
        private CHnSTNode m_oNode2 = null;
        private double m_rLength = 0;

        public Int32 m_nObjectID = 0;

        private bool m_bVisited;

        public CHnSTLink()
        {
        }

        public string ID
        {
            get { return m_sID; }
            set { m_sID = value; }
        }

        public bool InLoop
        {
            get;set;
        }

        /// <summary>
        /// Node1 and Node2 keep the order the add methods were given; every walk takes whichever
        /// end differs from the current node.
        /// </summary>
        public CHnSTNode Node1
        {
            get { return m_oNode1; }
            set { m_oNode1 = value; }
        }

        public CHnSTNode Node2
        {
            get { return m_oNode2; }
            set { m_oNode2 = value; }
        }

        public double Length
        {
            get { return m_rLength; }
            set { m_rLength = value; }
        }

        public bool Visited
        {
            get { return m_bVisited; }
            set { m_bVisited = value; }
        }
    }
}
