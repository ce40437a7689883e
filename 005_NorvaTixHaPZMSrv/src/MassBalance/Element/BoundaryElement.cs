/*
 * Defines the data for elements on a pressure zone's boundary: tanks, reservoirs, pumps and valves
 * at nodes, and pipes as links. It also defines small holders that pair a diagram ShapeNode with a
 * boundary element or a pressure zone. Each concrete subclass sets its Type in its constructor, so
 * Type tells the kind of element without a type check.
 */
using Obvebex.MindFusion.Diagramming;

namespace NorvaTix.HaPZMSrv.MassBalance.Element
{
    public abstract class BoundaryElement
    {
        /// <summary>
        /// BoundaryElement and NodeBoundaryElement never assign this, so it keeps the enum's
        /// default there; only the subclasses below set it.
        /// </summary>
        protected PZMElementType m_type;
        protected double m_elevation;
        
        public string ID { get; set; }

        public PZMElementType Type
        {
            get { return m_type; }
        }

        public PZMInOut OriginalInOut { get; set; }

        public PZMInOut InOut { get; set; }

        public string ZoneID { get; set; }

        public double Elevation { get; set; }

        public double Flow { get; set; }

        public string AdjacentZone { get; set; }

        public string Label { get; set; }
    }

    public class NodeBoundaryElement : BoundaryElement
    {
        protected double m_head;

        public string LinkID { get; set; }

        public double Head {
            get { return m_head; }
            set { m_head = value; }
        }
    }

    public class Tank : NodeBoundaryElement
    {
        public Tank()
        {
            m_type = PZMElementType.Tank;
        }

        public double MinimumLevel { get; set; }

        public double MaximumLevel { get; set; }

        public double InitialLevel { get; set; }
    }

    public class Reservior : NodeBoundaryElement
    {
        public Reservior()
        {
            m_type = PZMElementType.Reservior;
        }

        /// <summary>
        /// Reads and writes m_head, the same field as Head, so on a Reservior these two are one
        /// value; the base Elevation is a separate value, and a BoundaryElement-typed reference
        /// sees that one.
        /// </summary>
        public double Elevation {
            get { return m_head; }
            set { m_head = value; }
        }
    }

    public class Pump : NodeBoundaryElement
    {
        public Pump()
        {
            m_type = PZMElementType.Pump;
        }

        public string Status { get; set; }
    }

    public class Valve : NodeBoundaryElement
    {
        public Valve()
        {
            m_type = PZMElementType.Valve;
        }

        public string Status { get; set; }
    }

    public class Pipe : BoundaryElement
    {
        public Pipe()
        {
            m_type = PZMElementType.Pipe;
        }

        public string Status { get; set; }
    }

    public class BoundaryElementNode
    {
        /// <summary>
        /// MindFusion diagram shape paired with the element below.
        /// </summary>
        public ShapeNode Node { get; set; }

        public BoundaryElement Element { get; set; }
    }

    public class PressureZoneNode
    {
        public ShapeNode Node { get; set; }

        public PressureZone Zone { get; set; }

        public int Index { get; set; }
    }
}
