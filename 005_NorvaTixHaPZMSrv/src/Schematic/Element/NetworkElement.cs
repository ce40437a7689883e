/*
 * Model classes for the network elements a schematic connects: an abstract base, a node base that
 * adds head and link ID, and the concrete Tank, Reservior, Pump, Valve and Pipe. Each concrete
 * constructor fixes Type, which has no setter, so an element's type cannot change after
 * construction.
 */
using System;

namespace NorvaTix.HaPZMSrv.Schematic.Element
{
    public abstract class NetworkElement
    {
        /// <summary>
        /// Set only by subclass constructors and exposed read-only through Type.
        /// </summary>
        protected PZMElementType m_type;
        protected double m_elevation;

        public string ID { get; set; }
        public PZMElementType Type
        {
            get
            {
                return m_type;
            }
        }
        public PZMInOut OriginalInOut { get; set; }
        public PZMInOut InOut { get; set; }
        public string ZoneID { get; set; }
        public double Elevation { get; set; }
        public double Flow { get; set; }
        public string AdjacentZone { get; set; }
        public string Label { get; set; }
        protected NetworkElement()
        {
        }
    }

    /// <summary>
    /// Base for the element kinds modelled as nodes. Pipe derives from NetworkElement directly, so
    /// it has no Head or LinkID.
    /// </summary>
    public class NodeNetworkElement: NetworkElement
    {
        protected double m_head;
        public string LinkID { get; set; }
        public double Head
        {
            get
            {
                return m_head;
            }
            set
            {
                m_head = value;
            }
        }
    }

    public class Tank : NodeNetworkElement
    {
        public Tank()
        {
            m_type = PZMElementType.Tank;
        }
        public double MinimumLevel { get; set; }
        public double MaximumLevel { get; set; }
        public double InitialLevel { get; set; }
    }

    public class Reservior : NodeNetworkElement
    {
        public Reservior()
        {
            m_type = PZMElementType.Reservior;
        }
    }

    public class Pump : NodeNetworkElement
    {
        public Pump()
        {
            m_type = PZMElementType.Pump;
        }
        public string Status { get; set; }
    }

    public class Valve : NodeNetworkElement
    {
        public Valve()
        {
            m_type = PZMElementType.Valve;
        }
        public string Status { get; set; }
    }

    public class Pipe : NetworkElement
    {
        public Pipe()
        {
            m_type = PZMElementType.Pipe;
        }
        public string Status { get; set; }
    }
}
