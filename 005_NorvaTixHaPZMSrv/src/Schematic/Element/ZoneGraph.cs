/*
 * Builds and queries a graph of pressure zones and the connections leaving each one.
 * BuildPressureZoneGraph must run first: it loads the zones and their elevation range, then walks
 * the adjacency table row by row, either making one connection per listed end zone or tracing
 * connections from the row's element, and files each under the row's start zone ID. The lookups
 * read the two maps it fills, and GetAdjacentZoneMap folds the directed connections into a two-way
 * neighbour list.
 */
using Obvebex.Common.Core;
using Obvebex.DataAccess;
using Obvebex.HaTools;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace NorvaTix.HaPZMSrv.Schematic.Element
{
    public class ZoneGraph
    {
        /// <summary>
        /// Zone ID to zone; replaced whole by the zones the data access reads on each build.
        /// </summary>
        private IDictionary<string, PressureZone> _zoneMap;
        /// <summary>
        /// Start zone ID to the connections leaving it; every loaded zone gets a list, empty if no
        /// row adds to it.
        /// </summary>
        private IDictionary<string, IList<ZoneConnection>> _zoneConnectionMap;
        /// <summary>
        /// Start at the opposite extremes so the first Math.Max or Math.Min takes the real value;
        /// with no zones and no traced connections they keep these sentinels.
        /// </summary>
        private double _top = double.MinValue;
        private double _bottom = double.MaxValue;

        public ZoneGraph()
        {
            _zoneMap = new Dictionary<string, PressureZone>();
            _zoneConnectionMap = new Dictionary<string, IList<ZoneConnection>>();
        }

        ~ZoneGraph()
        {
            _zoneMap.Clear();
            _zoneConnectionMap.Clear();
        }

        public IList<PressureZone> Zones
        {
            // ToList hands the caller a new list on each call, so changing it does not touch the
            // map.
            get { return _zoneMap.Values.ToList<PressureZone>(); }
        }

        public IList<ZoneConnection> ZoneConnections { get; set; }

        public int ZoneCount
        {
            get { return _zoneMap.Count; }
        }

        public double MaxElevation 
        {
            get { return _top; }
        }

        public double MinElevation
        {
            get { return _bottom; }
        }

        public bool Initialized { get; set; }

        public bool BuildPressureZoneGraph()
        {
            // State is reset before reading, so a build that fails or returns early leaves
            // Initialized false.
            Initialized = false;
            _zoneConnectionMap.Clear();
            _top = double.MinValue;
            _bottom = double.MaxValue;
            XDBTable pzmAdjTable = null;
            HnRecord pzmAdjRec = null;

            try
            {
                // Open Pressure Zone dataset.
                _zoneMap = CHaPZMSchematicDataAccess.Instance.ReadZones();
                if (_zoneMap == null)
                {
                    return false;
                }

                foreach (string key in _zoneMap.Keys)
                {
                    PressureZone zone = _zoneMap[key];
                    _top = Math.Max(_top, zone.MaxElevation);
                    _bottom = Math.Min(_bottom, zone.MinElevation);
                    _zoneConnectionMap.Add(zone.ZoneID, new List<ZoneConnection>());
                }

                // Access PZM adjacent table.
                string pzmAdjFile = mdlHaPZMSrv.GetPZMTable(mdlHaPZMSrv.PZMTable.kPZMAdj);
                pzmAdjTable = CHaXDBSrv.Instance.OpenTable(pzmAdjFile, -999, -999);
                if (pzmAdjTable == null)
                {
                    return false;
                }

                pzmAdjRec = new HnRecord();
                // The do-while fetches the current record once RecTop returns true and goes on
                // while RecSkip returns true; if RecTop returns false no row is read and the build
                // still succeeds with no connections.
                if (pzmAdjTable.RecTop() == true)
                {
                    do
                    {
                        // Columns used: 1 start zone ID, 2 element ID, 3 element type, 4
                        // comma-separated end zone IDs or blank.
                        if (pzmAdjTable.FetchRecord(pzmAdjRec))
                        {
                            // Cast PressureZone Object.
                            string zoneID = CHaStrHandle.StrTrim(pzmAdjRec.Item(1).Value);

                            // Cast NetworkElement Object.
                            int type = pzmAdjRec.Item(3).ToInt32;
                            string elemID = CHaStrHandle.StrTrim(pzmAdjRec.Item(2).Value);

                            // Extract the element from its map according to both of its type and ID.
                            NetworkElement element = 
                                CHaPZMSchematicDataAccess.Instance.ReadElement(type, elemID);

                            // Loop in all the adjacent zone ids.
                            if (element != null)
                            {
                                // Listed end zones give one connection per ID holding only this
                                // element: start Z1, element P7 and "Z2,Z3" give Z1_P7_Z2 and
                                // Z1_P7_Z3. Pieces are not trimmed, and an ID missing from the
                                // zone map throws KeyNotFoundException, caught below as a failed
                                // build.
                                if (CHaStrHandle.StrTrim(pzmAdjRec.Item(4).Value) != "")
                                {
                                    string[] values = CHaStrHandle.StrTrim(pzmAdjRec.Item(4).Value).Split(',');
                                    foreach (string endZoneId in values)
                                    {
                                        // Construct ZoneConnection Object.
                                        ZoneConnection zoneConnection = new ZoneConnection();
                                        zoneConnection.StartZone = _zoneMap[zoneID];
                                        zoneConnection.EndZone = _zoneMap[endZoneId];
                                        zoneConnection.ConnectElements = new List<NetworkElement>();
                                        zoneConnection.ConnectElements.Add(element);

                                        // Set connection unique identifier
                                        zoneConnection.ID = ConstructConnectionID(zoneConnection);

                                        // Add to start zone collection.
                                        _zoneConnectionMap[zoneID].Add(zoneConnection);
                                    }
                                }
                                else
                                {
                                    // With no listed end zones the connections are traced from the
                                    // element, and their elements' elevations also widen the
                                    // range, so MaxElevation and MinElevation can go past the
                                    // zones' own extents.
                                    IList<ZoneConnection> rets = 
                                        CHaPZMSchematicTopology.Instance.TraceConnections(element);
                                    // Each traced connection is filed under this row's zone ID,
                                    // while its ID is built from its own StartZone.
                                    foreach (ZoneConnection conn in rets)
                                    {
                                        _top = Math.Max(_top, conn.ConnectElements.Max(x => x.Elevation));
                                        _bottom = Math.Min(_bottom, conn.ConnectElements.Min(x => x.Elevation));

                                        // Set connection unique identifier
                                        conn.ID = ConstructConnectionID(conn);

                                        // Add to start zone collection.
                                        _zoneConnectionMap[zoneID].Add(conn);
                                    }
                                }
                            }
                        }
                    }
                    while (pzmAdjTable.RecSkip() == true);
                }
                Initialized = true;
                return true;
            }
            catch (Exception)
            {
                // Any exception ends the build as false with Initialized still false; entries
                // already added to the maps stay.
                return false;
            }
            finally
            {
                if (pzmAdjRec != null)
                {
                    pzmAdjRec.Reset();
                }
                pzmAdjRec = null;
                if (pzmAdjTable != null)
                {
                    pzmAdjTable.Reset();
                }
                pzmAdjTable = null;
            }
        }

        /// <summary>
        /// A connection A to B lists B under A and A under B, so the result is two-way; a later B
        /// to A connection is skipped because A is already under B, and connections with no end
        /// zone add nothing.
        /// </summary>
        public IDictionary<string, IList<string>> GetAdjacentZoneMap()
        {
            IDictionary<string, IList<string>> adjMap = new Dictionary<string, IList<string>>();
            foreach (string startID in _zoneConnectionMap.Keys)
            {
                if (!adjMap.ContainsKey(startID))
                {
                    adjMap.Add(startID, new List<string>());
                }
                foreach (ZoneConnection conn in _zoneConnectionMap[startID])
                {
                    if (conn.EndZone != null && !adjMap[startID].Contains(conn.EndZone.ZoneID))
                    {
                        adjMap[startID].Add(conn.EndZone.ZoneID);

                        if (!adjMap.ContainsKey(conn.EndZone.ZoneID))
                        {
                            adjMap.Add(conn.EndZone.ZoneID, new List<string>());
                        }
                        adjMap[conn.EndZone.ZoneID].Add(startID);
                    }
                }
            }

            return adjMap;
        }

        public PressureZone GetZone(string id)
        {
            if (_zoneMap.ContainsKey(id))
            {
                return _zoneMap[id];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the stored list itself, so a caller's changes alter the graph; an unknown ID
        /// gets a new empty list.
        /// </summary>
        public IList<ZoneConnection> GetZoneConnections(string startZoneId)
        {
            IList<ZoneConnection> connections = new List<ZoneConnection>();
            if (_zoneConnectionMap.ContainsKey(startZoneId))
            {
                return _zoneConnectionMap[startZoneId];
            }

            return connections;
        }

        /// <summary>
        /// Filters the start zone's connections by end zone ID; connections with no end zone never
        /// match.
        /// </summary>
        public IList<ZoneConnection> GetZoneConnections(string startZoneId, string endZoneId)
        {
            IList<ZoneConnection> connections = new List<ZoneConnection>();
            if (_zoneConnectionMap.ContainsKey(startZoneId))
            {
                // Loop through all of zone start-ID collection
                foreach (ZoneConnection conn in _zoneConnectionMap[startZoneId])
                {
                    if (conn.EndZone != null && conn.EndZone.ZoneID == endZoneId)
                    {
                        connections.Add(conn);
                    }
                }
                return connections;
            }

            return connections;
        }

        /// <summary>
        /// Joins start zone ID, element IDs and end zone ID with underscores, then drops a trailing
        /// underscore left when there is no end zone: start Z1, elements P7 and V3, end Z2 give
        /// Z1_P7_V3_Z2, and without the end zone Z1_P7_V3.
        /// </summary>
        private string ConstructConnectionID(ZoneConnection conn)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(conn.StartZone.ZoneID + "_");
            foreach (NetworkElement element in conn.ConnectElements)
            {
                sb.Append(element.ID + "_");
            }
            if (conn.EndZone != null)
            {
                sb.Append(conn.EndZone.ZoneID);
            }

            string id = sb.ToString();
            if (id[id.Length - 1] == '_')
            {
                return id.Substring(0, id.Length - 1);
            }
            else
            {
                return id;
            }
        }
    }
}
