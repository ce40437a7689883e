/*
 * Lays out pressure zones in rows for a schematic and traces the chains of network elements that
 * join one zone to another, reading pressure-zone, pipe and junction records through CHaXDBSrv
 * tables. LocatePressureZones walks the zone adjacency graph breadth-first and uses
 * GetZoneBoundary and GetElementCoordinate to put each neighbour left or right of the zone it was
 * reached from, then packs the rows into consecutive positions. TraceConnections walks depth-first
 * from one element along pipe records, holding the current path in a map shared by all recursive
 * calls. It hands each path that ends outside the start zone, or at an element with one pipe, to
 * BuildConnection, which turns it into a ZoneConnection.
 */
using System.Collections.Generic;
using NorvaTix.HaPZMSrv.Schematic.Element;
using Obvebex.DataAccess;
using Obvebex.Common.Core;
using Obvebex.HaTools;
using System.Linq;
using System;

namespace NorvaTix.HaPZMSrv.Schematic
{
    /// <summary>
    /// Extent and mean of a zone's junction coordinates. Every property stays null when
    /// GetZoneBoundary cannot read the zone, and comparing a number against a null XMean gives
    /// false.
    /// </summary>
    public struct ZoneBoundary
    {
        public double? XMin { get; set; }
        public double? XMax { get; set; }
        public double? YMin { get; set; }
        public double? YMax { get; set; }
        public double? XMean { get; set; }
        public double? YMean { get; set; }
    }

    public class CHaPZMSchematicTopology
    {
        /// <summary>
        /// Table numbers passed to OpenTableEx for the pressure-zone, pipe and junction tables.
        /// TableNil fills the two remaining arguments of each open. In junction records, fields 2
        /// and 3 are read as X and Y; in pipe records, fields 2 and 3 are read as the two end node
        /// IDs.
        /// </summary>
        private const int TablePressureZones = 35;
        private const int TablePipes = 40;
        private const int TableJunctions = 51;
        private const int TableNil = -999;
        /// <summary>
        /// Every SeekRecord in this class asks for an equal-key match.
        /// </summary>
        private const DBConst.XDBRecAccept SeekAccept = DBConst.XDBRecAccept.RECCONST_EQUAL;

        private int _cellCount = 200;

        #region Property
        /// <summary>
        /// Created on first access and shared afterwards.
        /// </summary>
        private static CHaPZMSchematicTopology singleton;
        public static CHaPZMSchematicTopology Instance
        {
            get
            {
                if (singleton == null)
                {
                    singleton = new CHaPZMSchematicTopology();
                }
                return singleton;
            }
        }

        public int CellCount
        {
            get
            {
                return _cellCount;
            }

            set
            {
                _cellCount = value;
            }
        }
        #endregion

        /// <summary>
        /// Returns a row position for every zone reached from the adjacency map. Zones are tried in
        /// descending order of neighbour count, so the best-connected zone that is not yet placed
        /// becomes the root of each breadth-first component. Each component's rows are packed into
        /// consecutive integers that start after all rows given to earlier components.
        /// </summary>
        public IDictionary<string,int> LocatePressureZones(ZoneGraph graph)
        {
            try
            {
                IDictionary<string, int> positionRows = new Dictionary<string, int>();

                IList<string> addedZones = new List<string>();

                IDictionary<string, IList<string>> adjacentZoneMap = graph.GetAdjacentZoneMap();
                // Reordering makes the outer loop start each component from its zone with the most
                // neighbours.
                adjacentZoneMap = adjacentZoneMap.OrderByDescending(p => p.Value.Count()).ToDictionary(p => p.Key, v => v.Value);

                // Running offset: the number of rows already handed out to earlier components, so
                // components are stacked without sharing rows.
                int reservoirCount = 0;

                foreach(var zoneID in adjacentZoneMap.Keys)
                {
                    // A zone reached by an earlier component's search has already been placed.
                    if (addedZones.Contains(zoneID)) continue;

                    Queue<string> searchZoneQueue = new Queue<string>();
                    searchZoneQueue.Enqueue(zoneID);

                    // Rows relative to the component root at 0. They may go negative and are
                    // renumbered after the search.
                    IDictionary<string, int> zoneRows = new Dictionary<string, int>();

                    zoneRows.Add(zoneID, 0);
                    addedZones.Add(zoneID);

                    while (searchZoneQueue.Count > 0)
                    {
                        string searchZoneID = searchZoneQueue.Dequeue();
                        PressureZone curZone = graph.GetZone(searchZoneID);
                        // The mean X of the zone's junctions is the dividing line that decides
                        // which side each neighbour goes to.
                        ZoneBoundary boundary = GetZoneBoundary(searchZoneID);

                        // leftCount counts down and rightCount counts up. After the inner loop
                        // they equal minus the number of neighbours put left and plus the number
                        // put right.
                        int leftCount = 0;
                        int rightCount = 0;

                        IDictionary<string, int> subZoneRows = new Dictionary<string, int>();
                        subZoneRows.Add(searchZoneID, zoneRows[searchZoneID]);
                        foreach (var adjZoneID in adjacentZoneMap[searchZoneID])
                        {
                            // A neighbour that is already placed gets no row here. A neighbour the
                            // graph cannot return, or one with no connection, is also skipped but
                            // stays unplaced, so another zone or the outer loop can still place
                            // it.
                            if (addedZones.Contains(adjZoneID)) continue;
                            PressureZone adjZone = graph.GetZone(adjZoneID);
                            if (adjZone == null) continue;
                            IList<ZoneConnection> conns = graph.GetZoneConnections(searchZoneID, adjZone.ZoneID);
                            if (conns.Count == 0) continue;
                            // Only the first element of the first connection decides the side. A
                            // pipe is located by the midpoint of its end junctions; any other
                            // element is located by its own junction record.
                            NetworkElement conn = conns[0].ConnectElements[0];
                            Tuple<double, double> connCoord = null;
                            
                            if(conn is Pipe)
                            {
                                connCoord = GetElementCoordinate(conn.ID, true);
                            }
                            else
                            {
                                connCoord = GetElementCoordinate(conn.ID);
                            }

                            // Example: with a zone mean X of 100, a connection at X 120 goes right
                            // with offset +1 and the next one to the right gets +2, while one at X
                            // 80 goes left with offset -1. A null XMean sends every neighbour
                            // left.
                            if (connCoord.Item1 > boundary.XMean)
                            {
                                subZoneRows.Add(adjZone.ZoneID, ++rightCount);
                            }
                            else
                            {
                                subZoneRows.Add(adjZone.ZoneID, --leftCount);
                            }

                            addedZones.Add(adjZone.ZoneID);
                            searchZoneQueue.Enqueue(adjZone.ZoneID);
                        }

                        // Make room for the new neighbours. Every zone below the current one moves
                        // down by the number placed left, and every zone above moves up by the
                        // number placed right. Example: the root is at 0 with children at -1, 1
                        // and 2. When the zone at 1 adds one right neighbour, the zone at 2 moves
                        // to 3 and the new one takes row 2.
                        for(int i=0; i < zoneRows.Count(); i++)
                        {
                            var zoneRow = zoneRows.ElementAt(i);
                            var key = zoneRow.Key;
                            if (zoneRows[key] < zoneRows[searchZoneID])
                            {
                                zoneRows[key] += leftCount;
                            }
                            else if(zoneRows[key] > zoneRows[searchZoneID])
                            {
                                zoneRows[key] += rightCount;
                            }
                        }

                        // The current zone is in subZoneRows too, but it is skipped because it is
                        // already present. Each neighbour lands at the current row plus its
                        // offset.
                        foreach(var insertKey in subZoneRows.Keys)
                        {
                            if (!zoneRows.ContainsKey(insertKey))
                            {
                                zoneRows.Add(insertKey, zoneRows[searchZoneID] + subZoneRows[insertKey]);
                            }
                        }
                    }

                    // Sort by relative row, then number positions consecutively from the running
                    // offset. Example: a three-zone component placed after four earlier rows gets
                    // positions 4, 5 and 6.
                    zoneRows = zoneRows.OrderBy(p => p.Value).ToDictionary(p => p.Key, v => v.Value);

                    for(int i=0; i < zoneRows.Count(); i++)
                    {
                        KeyValuePair<string, int> paires = zoneRows.ElementAt(i);
                        string key = paires.Key;
                        if (!positionRows.ContainsKey(key))
                        {
                            positionRows.Add(key, reservoirCount + i);
                        }
                    }

                    reservoirCount += zoneRows.Count;
                }


                return positionRows;
            }
            catch (System.Exception)
            {
                // Any exception, such as one raised when a connection element has no coordinate
                // record, makes the whole result null instead of a partial map.
                return null;
            }
        }

        /// <summary>
        /// Places one zone and only its direct neighbours. Neighbours alternate left and right in
        /// list order (-1, +1, -2, +2, ...) around the zone at 0, and the sorted order is then
        /// renumbered from 0. Example: neighbours A, B and C get -1, +1 and -2, so the result is C
        /// 0, A 1, zone 2, B 3. The zone must be a key of the adjacency map, and a neighbour ID
        /// that repeats, or equals the zone's own ID, makes Add throw.
        /// </summary>
        public IDictionary<string, int> LocatePressureZones2(ZoneGraph graph, PressureZone zone)
        {
            IDictionary<string, int> positionRows = new Dictionary<string, int>();
            IList<string> adjacentZones = graph.GetAdjacentZoneMap()[zone.ZoneID];

            positionRows.Add(zone.ZoneID, 0);

            int left = 0;
            int right = 0;
            bool isleft = true;


            foreach (var zoneID in adjacentZones)
            {
                if (isleft)
                {
                    positionRows.Add(zoneID, --left);
                    isleft = false;
                }
                else
                {
                    positionRows.Add(zoneID, ++right);
                    isleft = true;
                }
            }

            positionRows = positionRows.OrderBy(p => p.Value).ToDictionary(p => p.Key, v => v.Value);

            for (int i = 0; i < positionRows.Count; i++)
            {
                var zoneID = positionRows.ElementAt(i).Key;
                positionRows[zoneID] = i;
            }

            return positionRows;
        }

        /// <summary>
        /// Returns (X, Y) from the junction record with this ID. For a pipe, it returns the
        /// midpoint of the junctions named in the pipe record. Returns null when a table cannot be
        /// opened or the element record is not found.
        /// </summary>
        public Tuple<double, double> GetElementCoordinate(string elemID, bool isPipe = false)
        {
            XDBTable junctionXDBTable = CHaXDBSrv.Instance.OpenTableEx(TableJunctions, TableNil, TableNil);
            if (junctionXDBTable == null)
            {
                return null;
            }

            Tuple<double, double> coordinate = null;

            if (isPipe)
            {
                XDBTable pipeXDBTable = CHaXDBSrv.Instance.OpenTableEx(TablePipes, TableNil, TableNil);
                if (pipeXDBTable == null)
                {
                    return null;
                }

                HnRecord pipeRec = new HnRecord();
                double x = 0,y = 0;

                if (pipeXDBTable.SeekRecord(elemID, pipeRec, SeekAccept, true))
                {
                    string fromNode = CHaStrHandle.StrTrim(pipeRec.Item(2));
                    string toNode = CHaStrHandle.StrTrim(pipeRec.Item(3));

                    HnRecord fromNodeRec = new HnRecord();
                    HnRecord toNodeRec = new HnRecord();

                    // Both end junctions must be found. Otherwise x and y keep their zero start
                    // values and the pipe is reported at (0, 0). Example: ends at (10, 20) and
                    // (30, 40) give (20, 30).
                    if (junctionXDBTable.SeekRecord(fromNode, fromNodeRec, SeekAccept, true) && junctionXDBTable.SeekRecord(toNode, toNodeRec, SeekAccept, true))
                    {
                        x = (fromNodeRec.Item(2).ToDouble + toNodeRec.Item(2).ToDouble) / 2;
                        y = (fromNodeRec.Item(3).ToDouble + toNodeRec.Item(3).ToDouble) / 2;
                    }

                    coordinate = new Tuple<double, double>(x, y);
                }
                pipeXDBTable.Reset();
                junctionXDBTable.Reset();
                return coordinate;
            }

            HnRecord junRec = new HnRecord();
            if (junctionXDBTable.SeekRecord(elemID, junRec, SeekAccept, true))
            {
                coordinate = new Tuple<double, double>(junRec.Item(2).ToDouble, junRec.Item(3).ToDouble);
            }
            junctionXDBTable.Reset();
            return coordinate;
        }

        /// <summary>
        /// Queries the pressure-zone table for rows whose zone-ID field matches, reads each row's
        /// field 1 as a junction ID, and accumulates that junction's coordinates. Returns an
        /// all-null boundary when a table or the field is missing, or when no rows match.
        /// </summary>
        public ZoneBoundary GetZoneBoundary(string zoneID)
        {
            double totalX = 0, totalY = 0;
            double xmax = double.MinValue, xmin = double.MaxValue, ymax = double.MinValue, ymin = double.MaxValue;
            ZoneBoundary zoneBoundary = new ZoneBoundary();

            XDBTable pressureZoneXDBTable = CHaXDBSrv.Instance.OpenTableEx(TablePressureZones, TableNil, TableNil);
            if (pressureZoneXDBTable == null)
            {
                return zoneBoundary;
            }

            // The zone-ID column name comes from the data-access layer. If the table has no such
            // field, the empty boundary is returned without querying.
            string zoneIDField = CHaPZMSchematicDataAccess.Instance.GetZoneIDField();

            if (pressureZoneXDBTable.FindField(zoneIDField) < 0)
            {
                pressureZoneXDBTable.Reset();
                return zoneBoundary;
            }

            HnRecSet zoneJuncsRecSet = new HnRecSet();
            string zoneWhereStr = zoneIDField + " = '" + zoneID + " '";
            // Query fills the record set ordered by ID and returns the row count. The set is read
            // below with indexes that start at 1.
            int num = pressureZoneXDBTable.Query(zoneWhereStr, "ID", zoneJuncsRecSet, 1, true);
            if (num == 0)
            {
                zoneJuncsRecSet.Reset();
                zoneJuncsRecSet = null;
                pressureZoneXDBTable.Reset();
                pressureZoneXDBTable = null;
                return zoneBoundary;
            }

            XDBTable junctionXDBTable = CHaXDBSrv.Instance.OpenTableEx(TableJunctions, TableNil, TableNil);
            if (junctionXDBTable == null)
            {
                return zoneBoundary;
            }

            // A row whose junction is not found adds nothing to the totals or the extremes, but it
            // still counts in num.
            for (int i = 1; i <= num; i++)
            {
                HnRecord zoneJuncsRec = zoneJuncsRecSet.Item(i);
                string nodeID = CHaStrHandle.StrTrim(zoneJuncsRec.Item(1).Value);
                var junctionRec = new HnRecord();
                if (junctionXDBTable.SeekRecord(nodeID, junctionRec, SeekAccept, true))
                {
                    double x = junctionRec.Item(2).ToDouble;
                    double y = junctionRec.Item(3).ToDouble;
                    totalX += x;
                    totalY += y;
                    xmax = Math.Max(xmax, x);
                    ymax = Math.Max(ymax, y);
                    xmin = Math.Min(xmin, x);
                    ymin = Math.Min(ymin, y);
                }
                zoneJuncsRec.Reset();
                junctionRec.Reset();
            }

            zoneBoundary.XMax = xmax;
            zoneBoundary.XMin = xmin;
            zoneBoundary.YMax = ymax;
            zoneBoundary.YMin = ymin;
            // The mean divides by the number of zone rows, not by the number of junctions found.
            // Example: junctions at X 10 and 30 plus one missing junction give an XMean of 40/3,
            // about 13.3. If no junction is found, XMax and XMin keep their double.MinValue and
            // double.MaxValue start values.
            zoneBoundary.XMean = totalX / num;
            zoneBoundary.YMean = totalY / num;


            if (zoneJuncsRecSet != null)
            {
                zoneJuncsRecSet.Reset();
            }
            zoneJuncsRecSet = null;
            if (pressureZoneXDBTable != null)
            {
                pressureZoneXDBTable.Reset();
            }
            pressureZoneXDBTable = null;
            if (junctionXDBTable != null)
            {
                junctionXDBTable.Reset();
            }
            junctionXDBTable = null;

            return zoneBoundary;
        }

        /// <summary>
        /// Returns every ZoneConnection found by a depth-first walk from startElement. The
        /// dictionary holds the elements on the current path and is shared by all recursive calls.
        /// </summary>
        public IList<ZoneConnection> TraceConnections(NetworkElement startElement)
        {
            IList<ZoneConnection> connsList = new List<ZoneConnection>();

            string startZoneID = startElement.ZoneID;
            IDictionary<string, Tuple<PZMElementType, string>> curConnElemMap = new Dictionary<string, Tuple<PZMElementType, string>>();
            TraceConnectionDFS(connsList, curConnElemMap, startElement, startElement.ID);

            return connsList;
        }

        /// <summary>
        /// Visits the element at curID. Depending on what it finds, it records a connection, stops,
        /// or recurses into the far end of every pipe touching the element.
        /// </summary>
        private void TraceConnectionDFS(IList<ZoneConnection> connsList, IDictionary<string, Tuple<PZMElementType, string>> curConnElemMap, NetworkElement startElement, string curID)
        {
            NetworkElement curElem = null;
            // ReadElement is tried with the codes 1 to 5 until one returns an element;
            // BuildConnection fills this same argument with an element type code. The ID of the
            // newest path entry is passed as the parent.
            for (int tryTime = 1; tryTime <= 5; tryTime++)
            {
                string parentJuncID = string.Empty;
                if (curConnElemMap.Count > 0)
                {
                    parentJuncID = curConnElemMap.ElementAt(curConnElemMap.Count - 1).Value.Item2;
                }
                curElem = CHaPZMSchematicDataAccess.Instance.ReadElement(tryTime, curID, parentJuncID, startElement);
                if (curElem != null) break;
            }
                
            PressureZone startZone = CHaPZMSchematicDataAccess.Instance.ReadZone(startElement.ZoneID);
            PressureZone endZone = CHaPZMSchematicDataAccess.Instance.GetZoneByJunction(curID);
            // No known element sits at curID, so the path ends here. It counts as a connection
            // only if the junction belongs to no zone, or to a zone other than the start
            // element's.
            if (curElem == null)
            {
                bool isExportZone = false;
                if (endZone != null)
                {
                    if (endZone.ZoneID != startElement.ZoneID)
                    {
                        isExportZone = true;
                    }
                }
                else
                {
                    isExportZone = true;
                }

                if (isExportZone)
                {
                    BuildConnection(connsList, curConnElemMap, startElement, startZone, endZone);
                }
                return;
            }

            // The key combines type and ID, so the same ID under two element types gives two
            // separate path entries. An element already on the path stops this branch, which keeps
            // the walk from going round cycles.
            string id = curElem.Type.ToString() + "_" + curID;
            if (curConnElemMap.ContainsKey(id)) return;
            Tuple<PZMElementType, string> curTypeID = new Tuple<PZMElementType, string>(curElem.Type, curID);
            curConnElemMap.Add(id, curTypeID);

            IList<string> childJuncIDs = new List<string>();
            // Finds every pipe record with this element at either end. The other end of each pipe
            // becomes a child to visit.
            string whereStr = "FROM= '" + curElem.ID + " ' .or. TO= '" + curElem.ID + " '";

            XDBTable pipeXDBTable = CHaXDBSrv.Instance.OpenTableEx(TablePipes, TableNil, TableNil);
            if (pipeXDBTable == null) return;

            HnRecSet pipeRecs = new HnRecSet();
            int num = pipeXDBTable.Query(whereStr, "ID", pipeRecs, 1, true);
            for (int i = 1; i <= num; i++)
            {
                HnRecord pipeRec = pipeRecs.Item(i);
                string childJuncID = CHaStrHandle.StrTrim(pipeRec.Item(2).Value) == curElem.ID ? CHaStrHandle.StrTrim(pipeRec.Item(3).Value) : CHaStrHandle.StrTrim(pipeRec.Item(2).Value);
                childJuncIDs.Add(childJuncID);
            }
            pipeRecs.Reset();
            pipeRecs = null;
            pipeXDBTable.Reset();
            pipeXDBTable = null;
            
            // An element touched by exactly one pipe ends the path and is recorded, with endZone
            // being whatever GetZoneByJunction returned for curID. An element with no pipes
            // records nothing and has no children.
            if (num == 1)
            {
                BuildConnection(connsList, curConnElemMap, startElement, startZone, endZone);
            }
            else
            {
                // With two or more pipes, each far end is visited in query order.
                for (int i = 1; i <= num; i++)
                {
                    string childJuncID = childJuncIDs[i-1];
                    TraceConnectionDFS(connsList, curConnElemMap, startElement,childJuncID);
                }
            }
           
            // Backtracking: removing the entry lets other branches pass through this element
            // again, and it leaves the caller's element as the newest path entry.
            curConnElemMap.Remove(id);
        }


        /// <summary>
        /// Turns the current path into a ZoneConnection. Each entry is reread in path order, using
        /// its type code and the previous entry's ID as parent, and pipes are collected between
        /// consecutive elements and at both zone ends.
        /// </summary>
        private void BuildConnection(IList<ZoneConnection> connsList, IDictionary<string, Tuple<PZMElementType, string>> curConnElemMap, NetworkElement startElement, PressureZone startZone, PressureZone endZone)
        {
            ZoneConnection connection = new ZoneConnection();
            connection.StartZone = startZone;
            connection.EndZone = endZone;
            connection.ConnectElements = new List<NetworkElement>();
            connection.ConnectPipes = new List<ConnectPipe>();

            NetworkElement lastElem = null;
            for (int i = 0; i < curConnElemMap.Count; i++)
            {
                var type = curConnElemMap.ElementAt(i).Value.Item1;
                var id = curConnElemMap.ElementAt(i).Value.Item2;

                string parentJuncID = string.Empty;
                if (curConnElemMap.Count > 0 && i > 0)
                    parentJuncID = curConnElemMap.ElementAt(i - 1).Value.Item2;

                NetworkElement curElem = CHaPZMSchematicDataAccess.Instance.ReadElement((int)type, id, parentJuncID, startElement);
                connection.ConnectElements.Add(curElem);

                // A pipe between two path members is read only when the earlier member is not
                // itself a pipe.
                if (lastElem != null && lastElem.Type != PZMElementType.Pipe)
                {
                    connection.ConnectPipes.Add(CHaPZMSchematicDataAccess.Instance.ReadConnectPipe(lastElem, curElem));
                }

                // For a non-pipe element, the first path member also gets the pipes linking it to
                // the start zone. The last member gets the pipes linking it to the end zone, but
                // only when an end zone exists.
                if (curElem.Type != PZMElementType.Pipe)
                {
                    if (i == 0)
                    {
                        foreach (var pipe in CHaPZMSchematicDataAccess.Instance.ReadConnectPipe(startZone, curElem))
                        {
                            connection.ConnectPipes.Add(pipe);
                        }
                    }

                    if (i == curConnElemMap.Count - 1 && endZone != null)
                    {
                        foreach (var pipe in CHaPZMSchematicDataAccess.Instance.ReadConnectPipe(curElem, endZone))
                        {
                            connection.ConnectPipes.Add(pipe);
                        }
                    }
                }
                lastElem = curElem;
            }
            connsList.Add(connection);
        }
    }
}
