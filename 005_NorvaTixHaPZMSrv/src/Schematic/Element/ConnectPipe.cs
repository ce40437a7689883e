/*
 * Describes a pipe link where each end may be a pressure zone or a network element, and derives a
 * text ConnectionID from both ends. Setting FromElement or ToElement records which kind that end
 * is, then rebuilds the ID once both ends are present.
 */
using System;
using System.Text;
using System.Linq;

namespace NorvaTix.HaPZMSrv.Schematic.Element
{
    public class ConnectPipe
    {
        /// <summary>
        /// The ends are stored as object because either may be a PressureZone or a NetworkElement.
        /// The two flags tell SetConnectionID which cast to use.
        /// </summary>
        private object m_fromElem, m_toElem;
        private bool m_bFromIsZone, m_bToIsZone;
        private string m_connID = string.Empty;

        public string PipeID { get; set; }
        /// <summary>
        /// Empty until both ends have been set, and recomputed on every later end assignment.
        /// </summary>
        public string ConnectionID
        {
            get
            {
                return m_connID;
            }
        }
        public bool IsFromElementZone
        {
            get
            {
                return m_bFromIsZone;
            }
            set
            {
                m_bFromIsZone = value;
            }
        }
        public bool IsToElementZone
        {
            get
            {
                return m_bToIsZone;
            }
            set
            {
                m_bToIsZone = value;
            }
        }
        public object FromElement {
            get
            {
                return m_fromElem;
            }
            set
            {
                SetFromElement(value);
                SetConnectionID();
            }
        }
        public object ToElement
        {
            get
            {
                return m_toElem;
            }
            set
            {
                SetToElement(value);
                SetConnectionID();
            }
        }
        public PZMInOut Direction { get; set; }

        /// <summary>
        /// A value of any other type, including null, is ignored, and the previous end and flag
        /// stay as they were.
        /// </summary>
        private void SetFromElement(object elem)
        {
            string elemID = string.Empty;
            if (elem is PressureZone)
            {
                elemID = ((PressureZone)elem).ZoneID;
                m_bFromIsZone = true;
            }
            else if (elem is NetworkElement)
            {
                elemID = ((NetworkElement)elem).ID;
                m_bFromIsZone = false;
            }
            else
            {
                return;
            }
            m_fromElem = elem;
        }

        private void SetToElement(object elem)
        {
            string elemID = string.Empty;
            if (elem is PressureZone)
            {
                elemID = ((PressureZone)elem).ZoneID;
                m_bToIsZone = true;
            }
            else if (elem is NetworkElement)
            {
                elemID = ((NetworkElement)elem).ID;
                m_bToIsZone = false;
            }
            else
            {
                return;
            }
            m_toElem = elem;
        }

        /// <summary>
        /// Example: an end at zone Z1 and an end at a Pump with ID P7 give (Zone)Z1_(Pump)P7. An
        /// element end puts its Type name inside the parentheses.
        /// </summary>
        private void SetConnectionID()
        {
            if (m_fromElem == null || m_toElem == null)
            {
                return;
            }

            StringBuilder sb = new StringBuilder();
            if (m_bFromIsZone)
            {
                sb.Append("(Zone)" + ((PressureZone)m_fromElem).ZoneID + "_");
            }
            else
            {
                sb.Append("(" + ((NetworkElement)m_fromElem).Type.ToString() + ")" + ((NetworkElement)m_fromElem).ID + "_");
            }

            if (m_bToIsZone)
            {
                sb.Append("(Zone)" + ((PressureZone)m_toElem).ZoneID);
            }
            else
            {
                sb.Append("(" + ((NetworkElement)m_toElem).Type.ToString() + ")" + ((NetworkElement)m_toElem).ID);
            }

            m_connID = sb.ToString();
        }
    }
}
