/*
 * Loads every pressure zone from the zone table and the links between zones from the adjacency
 * table. It then exposes the zones by ID, as a list, and as an adjacency map. The constructor runs
 * InitialGraph at once, so the database service must be reachable when a graph is created. Top and
 * Bottom hold the highest maximum and lowest minimum elevation across the loaded zones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Obvebex.DataAccess;
using Obvebex.Common.Core;
using Obvebex.HaTools;
using static NorvaTix.HaPZMSrv.mdlHaPZMSrv;

namespace NorvaTix.HaPZMSrv.MassBalance.Element
{

    public class PressureZoneGraph
    {
        private IDictionary<string, PressureZone> _zoneMap;

        private IDictionary<PressureZone, IList<PressureZone>> _adjZoneMap;

        /// <summary>
        /// Starts at int.MinValue so that the first zone's maximum replaces it; if there are no
        /// zone records, Top stays at this value and Bottom at int.MaxValue.
        /// </summary>
        private double _top = int.MinValue;

        private double _bottom = int.MaxValue;

        public PressureZoneGraph()
        {
            Zones = new List<PressureZone>();
            InitialGraph();
        }

        public IList<PressureZone> Zones { get; set; }

        public IDictionary<PressureZone, IList<PressureZone>> AdjacentZones
        {
            get { return _adjZoneMap; }
        }

        public PressureZone GetZone(string zoneID)
        {
            // Throws KeyNotFoundException for an ID that was not loaded from the zone table.
            return _zoneMap[zoneID];
        }

        public double Top
        {
            get { return _top; }
        }

        public double Bottom
        {
            get { return _bottom; }
        }

        public void InitialGraph()
        {
            // The maps are replaced, but Zones, _top and _bottom are not reset, so each further
            // call adds to them.
            _zoneMap = new Dictionary<string, PressureZone>();
            _adjZoneMap = new Dictionary<PressureZone, IList<PressureZone>>();
            XDBTable hZoneTable = null, hAdjTable = null;
            HnRecord hZoneRec = null, hAdjRec = null;
            var tableName = GetPZMTable(PZMTable.kPZMZone);
            hZoneTable = CHaXDBSrv.Instance.OpenTable(tableName);
            // If either table fails to open, the method returns early, leaves the maps as filled
            // so far, and skips the Reset calls at the end.
            if (hZoneTable == null)
            {
                return;
            }

            hZoneRec = new HnRecord();
            if (hZoneTable.RecTop(1))
            {
                do
                {
                    if (hZoneTable.FetchRecord(hZoneRec, true))
                    {
                        var zone = new PressureZone(CHaStrHandle.StrTrim(hZoneRec.Item(1).Value));
                        zone.MinElevation = hZoneRec.Item(11).ToDouble;
                        zone.MaxElevation = hZoneRec.Item(12).ToDouble;
                        _top = Math.Max(_top, zone.MaxElevation);
                        _bottom = Math.Min(_bottom, zone.MinElevation);
                        // Dictionary.Add throws on a repeated zone ID, which stops the load. For
                        // zones spanning 10 to 50 and 40 to 120, Top becomes 120 and Bottom
                        // becomes 10.
                        _zoneMap.Add(zone.ZoneID, zone);
                        Zones.Add(zone);
                    }
                } while (hZoneTable.RecSkip(1, 1));
            }
            tableName = GetPZMTable(PZMTable.kPZMAdj);
            hAdjTable = CHaXDBSrv.Instance.OpenTable(tableName);
            if (hAdjTable == null)
            {
                return;
            }

            hAdjRec = new HnRecord();
            if (hAdjTable.RecTop(1))
            {
                do
                {
                    if (hAdjTable.FetchRecord(hAdjRec, true))
                    {
                        var zoneID = CHaStrHandle.StrTrim(hAdjRec.Item(1).Value);
                        // This indexer throws if a row names a zone missing from the zone table,
                        // while an unknown neighbour in column 4 is simply skipped.
                        var zone = _zoneMap[zoneID];
                        if (!_adjZoneMap.ContainsKey(zone))
                        {
                            _adjZoneMap.Add(zone, new List<PressureZone>());
                        }
                        if (hAdjRec.Item(4).Value != null)
                        {
                            PressureZone adjZone = null;
                            zoneID = CHaStrHandle.StrTrim(hAdjRec.Item(4).Value);
                            if (_zoneMap.ContainsKey(zoneID))
                            {
                                adjZone = _zoneMap[zoneID];
                                if (!_adjZoneMap[zone].Contains(adjZone))
                                {
                                    _adjZoneMap[zone].Add(adjZone);
                                }
                            }
                        }
                    }

                } while (hAdjTable.RecSkip(1, 1));
            }

            // Rebuilds the map by inserting zones in descending order of neighbour count, so a
            // zone with three neighbours is added before a zone with one; a zone with no valid
            // neighbours keeps an empty list.
            _adjZoneMap = _adjZoneMap.OrderByDescending(p => p.Value.Count)
                .ToDictionary(p => p.Key, v => v.Value);

            hZoneRec.Reset();
            hAdjRec.Reset();
            hZoneTable.Reset();
            hAdjTable.Reset();

        }
    }
}
