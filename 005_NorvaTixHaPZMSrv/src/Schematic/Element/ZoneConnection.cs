/*
 * Describes a link between a start and an end pressure zone through the network elements and pipes
 * that join them. Each GetPipe overload only forwards its arguments to the shared schematic
 * data-access instance and reads none of this object's own fields.
 */
using Obvebex.Common.Core;
using System.Collections.Generic;

namespace NorvaTix.HaPZMSrv.Schematic.Element
{
    public class ZoneConnection
    {
        public string ID { get; set; }

        public PressureZone StartZone { get; set; }

        public PressureZone EndZone { get; set; }

        public List<NetworkElement> ConnectElements { get; set; }
        
        public List<ConnectPipe> ConnectPipes { get; set; }

        public ConnectPipe GetPipe(NetworkElement fromElement, NetworkElement toElement)
        {
            return CHaPZMSchematicDataAccess.Instance.ReadConnectPipe(fromElement, toElement);
        }

        /// <summary>
        /// The data access returns a list here; with one or more matches only the first, in the
        /// order returned, is used, and a null or empty list yields null.
        /// </summary>
        public ConnectPipe GetPipe(PressureZone fromZone, NetworkElement toElement)
        {
            IList<ConnectPipe> pipes = CHaPZMSchematicDataAccess.Instance.ReadConnectPipe(fromZone, toElement);
            if (pipes != null && pipes.Count >= 1)
            {
                return pipes[0];
            }

            return null;
        }

        public ConnectPipe GetPipe(NetworkElement fromElement, PressureZone toZone)
        {
            IList<ConnectPipe> pipes = CHaPZMSchematicDataAccess.Instance.ReadConnectPipe(fromElement, toZone);
            if (pipes != null && pipes.Count >= 1)
            {
                return pipes[0];
            }

            return null;
        }

        public ConnectPipe GetPipe(string pipeID)
        {
            return CHaPZMSchematicDataAccess.Instance.ReadConnectPipe(pipeID);
        }
    }
}
