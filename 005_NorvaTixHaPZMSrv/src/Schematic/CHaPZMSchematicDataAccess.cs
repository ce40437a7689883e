/*
 * Reads the pressure-zone data of a hydraulic network from database tables and turns records into
 * PressureZone, ConnectPipe and NetworkElement objects. One lazily created instance serves every
 * caller and keeps no other state between calls. Zone membership of junctions and pipes is found
 * by filtering on a zone field, whose name comes from the first zone record through
 * GetZoneIDField; tanks, reservoirs, pumps and valves are instead looked up in per-type tables
 * keyed by zone ID. ReadElement first queries a per-type table by ELMID and, for four element
 * types, falls back to attribute tables opened by number, where a start element supplies the zone
 * and a previous element sets the flow direction. Most methods open their own tables and call
 * Reset on records and tables before they return.
 */
using System;
using System.Collections.Generic;
using Obvebex.Common.Core;
using Obvebex.DataAccess;
using Obvebex.HaTools;
using ZentaRio.HaMapSrv;
using NorvaTix.HaPZMSrv.Schematic.Element;

namespace NorvaTix.HaPZMSrv.Schematic
{
    /// <summary>
    /// Main class for reading schematic data of the hydraulic network
    /// </summary>
    public class CHaPZMSchematicDataAccess
    {
        #region members
        /// <summary>
        /// Built on the first read of Instance and handed out again on every later read.
        /// </summary>
        private static CHaPZMSchematicDataAccess singleton;

        /// <summary>
        /// junction table type
        /// </summary>
        private const int JunctionTableType = 35;

        /// <summary>
        /// link table type
        /// </summary>
        private const int LinkTableType = 40;

        /// <summary>
        /// pipe table type holding the zone field
        /// </summary>
        private const int PipeTableType = 63;
        #endregion

        #region properties
        /// <summary>
        /// 本类的唯一实例
        /// </summary>
        public static CHaPZMSchematicDataAccess Instance
        {
            get
            {
                // Only the first access constructs the object; every later access returns the same
                // reference.
                if (singleton == null)
                {
                    singleton = new CHaPZMSchematicDataAccess();
                }
                return singleton;
            }
        }

        #endregion

        #region Public methods
        /// <summary>
        /// Get element ID belong to Zone ID
        /// </summary>
        /// <param name="zoneID">zone identify</param>
        /// <returns>zone element</returns>
        public IDictionary<string, IList<string>> GetZoneElementsID(string zoneID)
        {
            // Result maps each layer name to a list of element IDs, so every key exists even when
            // its list stays empty.
            IDictionary<string, IList<string>> zoneElements = new Dictionary<string, IList<string>>();
            // Indices 0 through 5 inclusive give six layer names. The lookups below index the
            // dictionary by "Junction", "Pipe", "Tank", "Reservoir", "Pump" and "Valve", so those
            // names must be among the six, or the indexer throws KeyNotFoundException.
            for (int i = 0; i <= 5; i++)
            {
                string elmTypeName = Obvebex.Common.Core.CHaModelBaseSrv.Instance.ElmType2LayerName(i);
                // Dictionary.Add throws ArgumentException if two indices return the same layer
                // name.
                zoneElements.Add(elmTypeName, new List<string>());
            }

            //测试junctions
            XDBTable juncTable = Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTableEx(JunctionTableType);
            // Junction membership is read from the zone field of the junction table itself, not
            // from a zone-specific table.
            if (juncTable != null)
            {
                HnRecSet recSet = new HnRecSet();

                // Each call to GetZoneIDField opens the zone table, reads its first record and
                // resets the table. When the record gives no name, the field name falls back to
                // "ZoneID".
                string zoneIDField = GetZoneIDField();
                int fieldIndex = juncTable.FindField(zoneIDField);

                // zoneID is placed between single quotes as given. For example, field "ZoneID" and
                // zone "Z1" give the filter ZoneID = 'Z1'.
                string sWhere = zoneIDField + " = '" + zoneID + "'";
                // If the junction table has no such field, no query runs and the Junction list
                // stays empty.
                if (fieldIndex >= 0)
                {
                    // The returned count is the number of matching records loaded into recSet;
                    // those records are read back by 1-based index in the loop.
                    int iCount = juncTable.Query(sWhere, "ID", recSet, 1, true);
                    // Column position of ID inside each fetched record, used to pull the element
                    // ID out of every row.
                    int iPos = juncTable.FindField("ID");
                    for (int i = 1; i <= iCount; i++)
                    {
                        // Trimming removes padding, so the IDs match IDs read elsewhere in this
                        // class, which are trimmed the same way.
                        string id = CHaStrHandle.StrTrim(recSet.Item(i).Item(iPos));
                        zoneElements["Junction"].Add(id);
                    }
                }
                // Both the record set and the table handle are released here, because the handle
                // is not used again in this method.
                recSet.Reset();
                juncTable.Reset();
            }


            //测试links
            XDBTable linkTable = Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTableEx(PipeTableType);
            if (linkTable != null)
            {
                HnRecSet recSet = new HnRecSet();

                // The field name is read a second time, which again opens the zone table for one
                // record.
                string zoneIDField = GetZoneIDField();
                int fieldIndex = linkTable.FindField(zoneIDField);

                string sWhere = zoneIDField + " = '" + zoneID + "'";
                // Without the zone field, the Pipe list stays empty, just as for junctions.
                if (fieldIndex >= 0)
                {
                    int iCount = linkTable.Query(sWhere, "ID", recSet, 1, true);
                    int iPos = linkTable.FindField("ID");
                    for (int i = 1; i <= iCount; i++)
                    {
                        string id = CHaStrHandle.StrTrim(recSet.Item(i).Item(iPos));
                        zoneElements["Pipe"].Add(id);
                    }
                }
                recSet.Reset();
                linkTable.Reset();
            }

            //测试tanks
            string tankTableName = mdlHaPZMSrv.GetPZMTable(mdlHaPZMSrv.PZMTable.kPZMTank);
            CHaWinAPI tool = new CHaWinAPI();
            // The table is opened only when its file exists; otherwise the Tank list stays empty.
            // The same CHaWinAPI object is reused for the three checks that follow.
            if (tool.FileExists(tankTableName))
            {
                XDBTable tankTable = Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTable(tankTableName);
                if (tankTable != null)
                {
                    HnRecSet recSet = new HnRecSet();
                    int iPos = tankTable.FindField("ELMID");
                    // The filter is on the ID column, which holds the zone here, so every row
                    // returned belongs to zoneID.
                    string sWhere = "ID = '" + zoneID + "'";
                    // The matching ELMID values are loaded, and iPos from the table's field list
                    // picks that column out of each row.
                    int iCount = tankTable.Query(sWhere, "ELMID", recSet, 1, true);
                    for (int i = 1; i <= iCount; i++)
                    {
                        string id = CHaStrHandle.StrTrim(recSet.Item(i).Item(iPos));
                        zoneElements["Tank"].Add(id);
                    }
                    recSet.Reset();
                    tankTable.Reset();
                }
            }


            //测试reservoirs
            string reservoirTableName = mdlHaPZMSrv.GetPZMTable(mdlHaPZMSrv.PZMTable.kPZMReservoir);
            // Reservoirs follow the same pattern as tanks: if the file is missing or cannot be
            // opened, the Reservoir list stays empty.
            if (tool.FileExists(reservoirTableName))
            {
                XDBTable reservoirTable = Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTable(reservoirTableName);
                if (reservoirTable != null)
                {
                    HnRecSet recSet = new HnRecSet();
                    int iPos = reservoirTable.FindField("ELMID");
                    string sWhere = "ID = '" + zoneID + "'";
                    int iCount = reservoirTable.Query(sWhere, "ELMID", recSet, 1, true);
                    for (int i = 1; i <= iCount; i++)
                    {
                        string id = CHaStrHandle.StrTrim(recSet.Item(i).Item(iPos));
                        zoneElements["Reservoir"].Add(id);
                    }
                    recSet.Reset();
                    reservoirTable.Reset();
                }
            }

            //测试pumps
            string pumpTableName = mdlHaPZMSrv.GetPZMTable(mdlHaPZMSrv.PZMTable.kPZMPump);
            // Pumps are read the same way, with their ELMID values added to the Pump list.
            if (tool.FileExists(pumpTableName))
            {
                XDBTable pumpTable = Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTable(pumpTableName);
                if (pumpTable != null)
                {
                    HnRecSet recSet = new HnRecSet();
                    int iPos = pumpTable.FindField("ELMID");
                    string sWhere = "ID = '" + zoneID + "'";
                    int iCount = pumpTable.Query(sWhere, "ELMID", recSet, 1, true);
                    for (int i = 1; i <= iCount; i++)
                    {
                        string id = CHaStrHandle.StrTrim(recSet.Item(i).Item(iPos));
                        zoneElements["Pump"].Add(id);
                    }
                    recSet.Reset();
                    pumpTable.Reset();
                }
            }

            //测试valves
            string valveTableName = mdlHaPZMSrv.GetPZMTable(mdlHaPZMSrv.PZMTable.kPZMValve);
            // Valves are read the same way, with their ELMID values added to the Valve list.
            if (tool.FileExists(valveTableName))
            {
                XDBTable valveTable = Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTable(valveTableName);
                if (valveTable != null)
                {
                    HnRecSet recSet = new HnRecSet();
                    int iPos = valveTable.FindField("ELMID");
                    string sWhere = "ID = '" + zoneID + "'";
                    int iCount = valveTable.Query(sWhere, "ELMID", recSet, 1, true);
                    for (int i = 1; i <= iCount; i++)
                    {
                        string id = CHaStrHandle.StrTrim(recSet.Item(i).Item(iPos));
                        zoneElements["Valve"].Add(id);
                    }
                    recSet.Reset();
                    valveTable.Reset();
                }
            }

            // The returned dictionary has one entry per layer name, and any list may be empty.
            return zoneElements;
        }

        /// <summary>
        /// Read a pressure zone
        /// </summary>
        /// <param name="zoneID">zone ID</param>
        /// <returns>
        /// Given zone pressure object. If not, return null.
        /// </returns>
        public PressureZone ReadZone(string zoneID)
        {
            // Stays null when the zone table cannot be opened or holds no record with the key
            // zoneID.
            PressureZone zone = null;

            XDBTable zoneTable = null;
            HnRecord rec = null;

            try
            {
                string zoneFileName = mdlHaPZMSrv.GetPZMTable(mdlHaPZMSrv.PZMTable.kPZMZone);
                zoneTable = Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTable(zoneFileName);
                if (zoneTable == null)
                {
                    return zone;
                }

                rec = new HnRecord();
                // SeekRecord with RECCONST_EQUAL requires an exact key match on zoneID; a partial
                // or near match gives a null result.
                if (!zoneTable.SeekRecord(zoneID, rec, DBConst.XDBRecAccept.RECCONST_EQUAL, true))
                {
                    return zone;
                }

                // Mapping is left to ReadZone(HnRecord). Boundary is not filled on this path,
                // unlike ReadZones, which sets it for every zone.
                zone = this.ReadZone(rec);
                return zone;
            }
            catch (Exception ex)
            {
                // Exceptions reach the caller, but only after the finally block below has released
                // the record and the table.
                throw ex;
            }
            finally
            {
                // The finally block also runs on the early null returns above, so the table is
                // reset on every path once it has been opened.
                if (rec != null)
                {
                    rec.Reset();
                }
                rec = null;
                if (zoneTable != null)
                {
                    zoneTable.Reset();
                }
                zoneTable = null;
            }
        }

        /// <summary>
        /// read line of zone table as pressure zone
        /// </summary>
        /// <param name="oZoneRec">zone record</param>
        /// <returns>
        /// Given zone pressure object. If not, return null.
        /// </returns>
        public PressureZone ReadZone(HnRecord oZoneRec)
        {
            // A null record gives a null zone rather than an exception.
            if (oZoneRec == null)
            {
                return null;
            }

            // Every field is read by a fixed 1-based column position in the zone record, and
            // column 1 holds the zone ID. Reordering the table's columns would silently shift
            // every property.
            PressureZone pZone = new PressureZone(CHaStrHandle.StrTrim(oZoneRec.Item(1).Value));
            pZone.MinElevation = oZoneRec.Item(11).ToDouble;
            pZone.MaxElevation = oZoneRec.Item(12).ToDouble;
            pZone.Description = CHaStrHandle.StrTrim(oZoneRec.Item(2).Value);
            pZone.LastRun = CHaStrHandle.StrTrim(oZoneRec.Item(4).Value);
            pZone.NegativeDemand = oZoneRec.Item(14).ToDouble;
            // PositiveDemand is the sum of columns 13 and 14, while NegativeDemand is column 14
            // alone. For example, column 13 = 50 and column 14 = 30 give PositiveDemand 80 and
            // NegativeDemand 30.
            pZone.PositiveDemand = oZoneRec.Item(13).ToDouble + oZoneRec.Item(14).ToDouble;
            pZone.PipeLength = oZoneRec.Item(15).ToDouble;
            pZone.Inflow = oZoneRec.Item(16).ToDouble;
            pZone.Outflow = oZoneRec.Item(17).ToDouble;
            pZone.TotalNodes = oZoneRec.Item(7).ToInt32;
            pZone.TotalLinks = oZoneRec.Item(8).ToInt32;
            pZone.OutTime = CHaStrHandle.StrTrim(oZoneRec.Item(22).Value);
            pZone.MaxPressure = oZoneRec.Item(19).ToDouble;
            pZone.MinPressure = oZoneRec.Item(18).ToDouble;
            pZone.StartNode = CHaStrHandle.StrTrim(oZoneRec.Item(3).Value);
            pZone.Color = oZoneRec.Item(26).ToInt32;
            pZone.NoElevationNodes = oZoneRec.Item(9).ToInt32;
            pZone.NoDemandNodes = oZoneRec.Item(10).ToInt32;

            // Labels for the area type code held in column 27. Code 0 selects "Active", code 1
            // "Domain", and so on.
            string[] aDemo = { "Active", "Domain", "Selection Set", "Query Set" };
            // A code outside 0 to 3 makes the array index below throw IndexOutOfRangeException.
            int iType = oZoneRec.Item(27).ToInt32;
            // Type 0, or a null column 28, uses the label alone. Any other type appends the
            // trimmed column 28. For example, type 2 with column 28 = "SET1" gives "Selection Set
            // SET1".
            if (oZoneRec.Item(28).Value == null || iType == 0)
            {
                pZone.AreaType = aDemo[iType];
            }
            else
            {
                pZone.AreaType = aDemo[iType] + " " + CHaStrHandle.StrTrim(oZoneRec.Item(28).Value);
            }

            return pZone;
        }

        /// <summary>
        /// Read all pressure zones 
        /// </summary>
        /// <returns>
        /// Given all pressure zones. If not, return null.
        /// </returns>
        public IDictionary<string, PressureZone> ReadZones()
        {
            // An empty table gives an empty dictionary, while a table that cannot be opened gives
            // null, so callers must handle both.
            IDictionary<string, PressureZone> retValue = new Dictionary<string, PressureZone>();

            string zoneFileName = mdlHaPZMSrv.GetPZMTable(mdlHaPZMSrv.PZMTable.kPZMZone);

            XDBTable zoneTable = null;
            HnRecord rec = null;

            try
            {
                zoneTable = Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTable(zoneFileName);
                if (zoneTable == null)
                {
                    // Returns null, not an empty dictionary, when the zone table cannot be opened.
                    return null;
                }

                rec = new HnRecord();
                // RecTop moves to the first record. When it returns false, the table has no
                // records and the empty dictionary is returned.
                if (zoneTable.RecTop())
                {
                    do
                    {
                        // A record that fails to fetch is skipped, but the loop still advances
                        // with RecSkip.
                        if (zoneTable.FetchRecord(rec))
                        {
                            string zoneID = CHaStrHandle.StrTrim(rec.Item(1).Value);
                            PressureZone zone = this.ReadZone(rec);
                            // Each zone costs one boundary lookup in CHaPZMSchematicTopology, so
                            // the time taken grows with the number of zones.
                            zone.Boundary = CHaPZMSchematicTopology.Instance.GetZoneBoundary(zoneID);
                            // Two records with the same trimmed zone ID make Add throw. That
                            // exception is rethrown, so the whole read fails instead of returning
                            // a partial set.
                            retValue.Add(zoneID, zone);
                        }
                    } while (zoneTable.RecSkip(1, 1));
                }

                return retValue;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (rec != null)
                {
                    rec.Reset();
                }
                rec = null;
                if (zoneTable != null)
                {
                    zoneTable.Reset();
                }
                zoneTable = null;
            }
        }

        /// <summary>
        /// Read Network element
        /// </summary>
        /// <param name="typeNum">element type index</param>
        /// <param name="elemID">element id</param>
        /// <param name="lastElemID">last element id (for solving pump, vavle flow direction)</param>
        /// <param name="startElem">start element (for reading tank and reservoir direct from id)</param>
        /// <returns>
        /// Given element object. If not, return null.
        /// </returns>
        public NetworkElement ReadElement(int typeNum, string elemID, string lastElemID = "", NetworkElement startElem = null)
        {
            // Stays null for element types without a case below, and for a Pipe with no matching
            // row.
            NetworkElement pElem = null;

            // A space follows the element ID inside the closing quote. For example, elemID "P1"
            // gives the filter ELMID = 'P1 '. The connect-pipe queries below use the same spacing.
            string sWhere = "ELMID = '" + elemID + " '";

            // typeNum is cast to PZMElementType without a range check. Junction, None and any
            // value without a case fall through and return null.
            switch ((PZMElementType)typeNum)
            {
                case PZMElementType.Tank:
                    #region 储水库（Tanks）
                    string tankTableName = mdlHaPZMSrv.GetPZMTable(mdlHaPZMSrv.PZMTable.kPZMTank);

                    XDBTable tankTable = Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTable(tankTableName);
                    // If the per-type table cannot be opened, the method returns null at once and
                    // does not try the attribute-table fallback.
                    if (tankTable == null)
                    {
                        return null;
                    }

                    HnRecSet rS1 = new HnRecSet();
                    // Only the first matching row is used, even when several rows share the ELMID.
                    if (tankTable.Query(sWhere, "ID", rS1, 1, true) >= 1)
                    {
                        pElem = this.SetTank(rS1.Item(1));
                    }
                    rS1.Reset();
                    rS1 = null;
                    tankTable.Reset();
                    tankTable = null;

                    // The fallback reads the attribute tables directly and needs startElem for the
                    // zone; with a null startElem, it also yields null.
                    if (pElem == null)
                    {
                        pElem = this.SetTank(elemID, startElem);
                    }
                    #endregion
                    break;
                case PZMElementType.Reservior:

                    #region 水源（Reservoirs）
                    string reservoirTableName = mdlHaPZMSrv.GetPZMTable(mdlHaPZMSrv.PZMTable.kPZMReservoir);

                    XDBTable reservoirTable = Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTable(reservoirTableName);
                    if (reservoirTable == null)
                    {
                        return null;
                    }

                    HnRecSet rS2 = new HnRecSet();
                    // As for tanks, only the first matching row is used.
                    if (reservoirTable.Query(sWhere, "ID", rS2, 1, true) >= 1)
                    {
                        pElem = this.SetReservior(rS2.Item(1));
                    }
                    // The fallback here runs before the record set is reset. Tanks reset first,
                    // but the result is the same.
                    if (pElem == null)
                    {
                        pElem = this.SetReservior(elemID, startElem);
                    }
                    rS2.Reset();
                    rS2 = null;
                    reservoirTable.Reset();
                    reservoirTable = null;
                    #endregion
                    break;

                case PZMElementType.Pump:

                    #region 加压泵（Pumps）
                    string pumpTableName = mdlHaPZMSrv.GetPZMTable(mdlHaPZMSrv.PZMTable.kPZMPump);

                    XDBTable pumpTable = Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTable(pumpTableName);
                    if (pumpTable == null)
                    {
                        return null;
                    }

                    HnRecSet rS6 = new HnRecSet();
                    // The per-type pump row, when present, already holds the flow direction, so
                    // lastElemID is not needed.
                    if (pumpTable.Query(sWhere, "ID", rS6, 1, true) >= 1)
                    {
                        pElem = this.SetPump(rS6.Item(1));
                    }

                    // Without a row, direction is worked out from the link between this pump and
                    // lastElemID, so that argument matters only on this path.
                    if (pElem == null)
                    {
                        pElem = this.SetPump(elemID, lastElemID, startElem);
                    }
                    rS6.Reset();
                    rS6 = null;
                    pumpTable.Reset();
                    pumpTable = null;
                    #endregion
                    break;
                case PZMElementType.Valve:

                    #region 阀门（Valves）
                    string valveTableName = mdlHaPZMSrv.GetPZMTable(mdlHaPZMSrv.PZMTable.kPZMValve);

                    XDBTable valveTable = Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTable(valveTableName);
                    if (valveTable == null)
                    {
                        return null;
                    }

                    HnRecSet rS7 = new HnRecSet();
                    // Valves follow the pump logic, including the use of lastElemID in the
                    // fallback.
                    if (valveTable.Query(sWhere, "ID", rS7, 1, true) >= 1)
                    {
                        pElem = this.SetValve(rS7.Item(1));
                    }
                    if (pElem == null)
                    {
                        pElem = this.SetValve(elemID, lastElemID, startElem);
                    }
                    rS7.Reset();
                    rS7 = null;
                    valveTable.Reset();
                    valveTable = null;
                    #endregion
                    break;
                // Pipes have no fallback: a missing row gives a null result.
                case PZMElementType.Pipe:

                    #region 管道（Pipes）
                    string pipeTableName = mdlHaPZMSrv.GetPZMTable(mdlHaPZMSrv.PZMTable.kPZMPipe);

                    XDBTable pipeTable = Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTable(pipeTableName);
                    if (pipeTable == null)
                    {
                        return null;
                    }

                    HnRecSet rS8 = new HnRecSet();
                    if (pipeTable.Query(sWhere, "ID", rS8, 1, true) >= 1)
                    {
                        pElem = this.SetPipe(rS8.Item(1));
                    }
                    rS8.Reset();
                    rS8 = null;
                    pipeTable.Reset();
                    pipeTable = null;
                    #endregion
                    break;

            }
            return pElem;
        }

        /// <summary>
        /// Read pipes connect zone
        /// </summary>
        /// <param name="sPipeID">pipe id</param>
        /// <param name="oJuncTable">table of juncions</param>
        /// <param name="oLinkTable">table of links</param>
        /// <returns>
        /// Given connect pipe object. If not, return null.
        /// </returns>
        public ConnectPipe ReadConnectPipe(string sPipeID, XDBTable oJuncTable = null, XDBTable oLinkTable = null)
        {
            // Stays null whenever a table, field or record is missing, and also when any exception
            // is caught below.
            ConnectPipe connectPipe = null;

            // These flags record which tables this call opened, so the finally block resets only
            // those. Tables passed in by the caller are left open for the caller to reuse.
            bool opennedJuncTable = false;
            bool opennedLinkTable = false;

            try
            {
                //打开junction表
                if (oJuncTable == null)
                {
                    // A caller that checks many pipes can pass in open tables, which saves one
                    // open per call.
                    oJuncTable = Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTableEx(JunctionTableType);
                    opennedJuncTable = true;
                }
                if (oJuncTable == null)
                {
                    return connectPipe;
                }
                
                //打开link表
                if (oLinkTable == null)
                {
                    // There is no null check here. If the open fails, the SeekRecord call below
                    // throws, and the catch turns that into a null result.
                    oLinkTable = Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTableEx(LinkTableType);
                    opennedLinkTable = true;
                }

                //检查JUNCTION表是否有压力分区ID,根据压力分区ID寻找两个分区
                int iZoneField = oJuncTable.FindField(GetZoneIDField());
                // A position of 0 counts as missing here. GetZoneElementsID, by contrast, accepts
                // any position that is 0 or higher.
                if (iZoneField <= 0)
                {
                    return connectPipe;
                }

                HnRecord linkRec = new HnRecord();
                // The link record is found by exact key sPipeID. Columns 2 and 3 of that record
                // are then read as the two end IDs.
                if (!oLinkTable.SeekRecord(sPipeID, linkRec, DBConst.XDBRecAccept.RECCONST_EQUAL, true))
                {
                    return connectPipe;
                }

                //起点
                string fromId = CHaStrHandle.StrTrim(linkRec.Item(2));
                string toId = CHaStrHandle.StrTrim(linkRec.Item(3));

                HnRecord fromJuncRec = new HnRecord();
                // Both ends must be junction records. If either end is another kind of element,
                // its seek fails and the result is null.
                if (!oJuncTable.SeekRecord(fromId, fromJuncRec, DBConst.XDBRecAccept.RECCONST_EQUAL, true))
                {
                    return connectPipe;
                }

                // The zone of each end is read from the same field position found in the junction
                // table.
                string fromZoneID = CHaStrHandle.StrTrim(fromJuncRec.Item(iZoneField));
                //终点
                HnRecord toJuncRec = new HnRecord();
                if (!oJuncTable.SeekRecord(toId, toJuncRec, DBConst.XDBRecAccept.RECCONST_EQUAL, true))
                {
                    return connectPipe;
                }

                string toZoneID = CHaStrHandle.StrTrim(toJuncRec.Item(iZoneField));

                //读取管道Pipe
                Pipe pipe = this.ReadElement((int)PZMElementType.Pipe, sPipeID) as Pipe;

                // Both ends are treated as zones, which is why both zone flags are set below.
                connectPipe = new ConnectPipe();

                connectPipe.PipeID = sPipeID;
                connectPipe.IsFromElementZone = true;
                connectPipe.IsToElementZone = true;
                // Each ReadZone call opens the zone table again, so one connect pipe costs two
                // more table opens.
                connectPipe.FromElement = this.ReadZone(fromZoneID);
                connectPipe.ToElement = this.ReadZone(toZoneID);
                // If ReadElement found no pipe row, pipe is null here. The exception that follows
                // is caught, and the method returns null.
                connectPipe.Direction = pipe.InOut;
                return connectPipe;
            }
            catch (Exception)
            {
                // Unlike ReadZone and GetZoneByJunction, which rethrow, this method turns any
                // exception into a null result.
                return null;
            }
            finally
            {
                if (opennedJuncTable)
                {
                    if (oJuncTable != null)
                    {
                        oJuncTable.Reset();
                    }
                    oJuncTable = null;
                }
                if (opennedLinkTable)
                {
                    if (oLinkTable != null)
                    {
                        oLinkTable.Reset();
                    }
                    oLinkTable = null;
                }
            }
        }

        /// <summary>
        /// get connect pipes of zone and element
        /// </summary>
        /// <param name="zone">pressure zone</param>
        /// <param name="element">schema element</param>
        /// <returns>
        /// Connect pipes 
        /// </returns>
        public IList<ConnectPipe> ReadConnectPipe(PressureZone zone, NetworkElement element)
        {
            // Null signals a missing table, a missing field or an exception. An empty list means
            // the tables are present but no link joins the element to the zone.
            IList<ConnectPipe> pipes = null;

            XDBTable junctions = null;
            XDBTable links = null;

            try
            {
                junctions = Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTableEx(JunctionTableType);
                if (junctions == null)
                {
                    return pipes;
                }
                links = Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTableEx(LinkTableType);
                if (links == null)
                {
                    return pipes;
                }

                string sZoneField = this.GetZoneIDField(); 

                // Without a zone field on junctions, no zone test is possible, so null is
                // returned.
                if (junctions.FindField(sZoneField) <= 0)
                {
                    return pipes;
                }
                // The FROM and TO column positions are needed to pick the far end of each link
                // below.
                int iFromField = links.FindField("FROM");
                if (iFromField <= 0)
                {
                    return pipes;
                }
                int iToField = links.FindField("TO");
                if (iToField <= 0)
                {
                    return pipes;
                }

                HnRecSet res1 = new HnRecSet();

                //取得连接element的管道组
                string sWhere = "TO= '" + element.ID + " ' .or. FROM= '" + element.ID + " '";

                // The query loads every link that has the element at either end.
                int count = links.Query(sWhere, "ID", res1, 1, true);

                pipes = new List<ConnectPipe>();
                for (int i = 1; i <= count; i++)
                {
                    // Column 1 of a link record holds the link ID.
                    string linkID = CHaStrHandle.StrTrim(res1.Item(i).Item(1));
                    // The far end is TO when FROM equals the element, and FROM otherwise. For
                    // example, a link with FROM = J7 and TO = T1, checked against element T1,
                    // gives J7.
                    string toID = CHaStrHandle.StrTrim(res1.Item(i).Item(iFromField)) == element.ID ? CHaStrHandle.StrTrim(res1.Item(i).Item(iToField)) : CHaStrHandle.StrTrim(res1.Item(i).Item(iFromField));

                    //取得分区junctions测试
                    sWhere = "ID= '" + toID + " ' .and. " + sZoneField + " = '" + zone.ZoneID + " '";

                    HnRecSet jun = new HnRecSet();
                    // A link is kept only when its far end is a junction whose zone field equals
                    // zone.ZoneID. Links whose far end is not a junction never match.
                    if (junctions.Query(sWhere, "ID", jun, 1, true) > 0)
                    {
                        
                        ConnectPipe pipe = new ConnectPipe();
                        // The zone is on the From side and the element on the To side, so only
                        // IsFromElementZone is set.
                        pipe.IsFromElementZone = true;
                        pipe.PipeID = linkID;
                        pipe.FromElement = zone;
                        pipe.ToElement = element;
                        // Every pipe in the list takes the element's InOut, not a direction
                        // computed for each link.
                        pipe.Direction = element.InOut;
                        pipes.Add(pipe);

                    }
                }

                return pipes;
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                if (junctions != null)
                {
                    junctions.Reset();
                }
                junctions = null;
                if (links != null)
                {
                    links.Reset();
                }
                links = null;
            }
        }

        /// <summary>
        /// get connect pipes of zone and element
        /// </summary>
        /// <param name="element">schema element</param>
        /// <param name="zone">pressure zone</param>
        /// <returns>
        /// Connect pipes 
        /// </returns>
        public IList<ConnectPipe> ReadConnectPipe(NetworkElement element, PressureZone zone)
        {
            // Same search as the overload above, with the roles swapped: the element is on the
            // From side, the zone is on the To side, and IsToElementZone is set.
            IList<ConnectPipe> pipes = null;

            XDBTable junctions = null;
            XDBTable links = null;

            try
            {
                // junctions and links are always null on entry to this block, so both tables are
                // always opened by this call.
                if (junctions == null)
                {
                    junctions = Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTableEx(JunctionTableType);
                }
                if (junctions == null)
                {
                    return pipes;
                }

                if (links == null)
                {
                    links = Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTableEx(LinkTableType);
                }
                if (links == null)
                {
                    return pipes;
                }

                string sZoneField = this.GetZoneIDField();

                if (junctions.FindField(sZoneField) <= 0)
                {
                    return pipes;
                }
                int iFromField = links.FindField("FROM");
                if (iFromField <= 0)
                {
                    return pipes;
                }
                int iToField = links.FindField("TO");
                if (iToField <= 0)
                {
                    return pipes;
                }

                HnRecSet res1 = new HnRecSet();

                //取得连接element的管道组
                string sWhere = "TO= '" + element.ID + " ' .or. FROM= '" + element.ID + " '";

                int count = links.Query(sWhere, "ID", res1, 1, true);

                // The far-end junction test below matches the other overload, so both return the
                // same links for the same element and zone.
                pipes = new List<ConnectPipe>();
                for (int i = 1; i <= count; i++)
                {
                    string linkID = CHaStrHandle.StrTrim(res1.Item(i).Item(1));
                    string toID = CHaStrHandle.StrTrim(res1.Item(i).Item(iFromField)) == element.ID ? CHaStrHandle.StrTrim(res1.Item(i).Item(iToField)) : CHaStrHandle.StrTrim(res1.Item(i).Item(iFromField));


                    //取得分区junctions测试
                    sWhere = "ID= '" + toID + " ' .and. " + sZoneField + " = '" + zone.ZoneID + " '";

                    HnRecSet jun = new HnRecSet();

                    if (junctions.Query(sWhere, "ID", jun, 1, true) > 0)
                    {
                        ConnectPipe pipe = new ConnectPipe();
                        // Only IsToElementZone is set, marking the To side as the zone.
                        pipe.IsToElementZone = true;
                        pipe.PipeID = linkID;
                        pipe.FromElement = element;
                        pipe.ToElement = zone;
                        pipe.Direction = element.InOut;
                        pipes.Add(pipe);
                    }
                }

                return pipes;
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                if (junctions != null)
                {
                    junctions.Reset();
                }
                junctions = null;
                if (links != null)
                {
                    links.Reset();
                }
                links = null;
            }
        }

        /// <summary>
        /// get connect pipes of between two elements
        /// </summary>
        /// <param name="fromElement">start element</param>
        /// <param name="toElement">end element</param>
        /// <returns>
        /// Connect pipes 
        /// </returns>
        public ConnectPipe ReadConnectPipe(NetworkElement fromElement, NetworkElement toElement)
        {
            // Stays null unless exactly one link joins the two elements.
            ConnectPipe pipe = null;

            XDBTable links = null;
            HnRecSet recSet = null;
            try
            {
                links = Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTableEx(LinkTableType);
                if (links == null)
                {
                    return pipe;
                }

                recSet = new HnRecSet();

                //取得连接element的管道组
                string sWhere = "(FROM= '" + fromElement.ID + " ' .and. TO= '" + toElement.ID + " ') .or. (FROM= '" + toElement.ID + " ' .and. TO= '" + fromElement.ID + " ')";

                // The filter matches a link in either orientation between the two elements.
                int count = links.Query(sWhere, "ID", recSet, 1, true);
                // Zero links, or more than one, give null, so parallel links between the same pair
                // of elements are not resolved.
                if (count != 1)
                {
                    return pipe;
                }

                pipe = new ConnectPipe();
                // The link ID is taken from column 1 of the only matching record.
                pipe.PipeID = CHaStrHandle.StrTrim(recSet.Item(1).Item(1));
                pipe.IsFromElementZone = true;
                pipe.IsToElementZone = true;
                pipe.FromElement = fromElement;
                pipe.ToElement = toElement;
                // Direction is taken from fromElement, whatever the stored orientation of the
                // link.
                pipe.Direction = fromElement.InOut;
                
                return pipe;
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                if (recSet != null)
                {
                    recSet.Reset();
                }
                recSet = null;
                if (links != null)
                {
                    links.Reset();
                }
                links = null;
            }
        }

        /// <summary>
        /// Get zone by junction ID;
        /// </summary>
        /// <param name="juncID">jucntion id</param>
        /// <returns>Zone include junction</returns>
        public PressureZone GetZoneByJunction(string juncID)
        {
            // Stays null when the junction table cannot be opened, the junction is not found, the
            // zone field is missing, or the zone record does not exist.
            PressureZone zone = null;

            XDBTable junctions = null;
            HnRecord rec = null;
            try
            {
                junctions = Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTableEx(JunctionTableType);
                if (junctions == null)
                {
                    return zone;
                }
                rec = new HnRecord();
                // The junction must match juncID exactly, using the table's seek key.
                if (!junctions.SeekRecord(juncID, rec, DBConst.XDBRecAccept.RECCONST_EQUAL, true))
                {
                    return zone;
                }
                int iPos = junctions.FindField(GetZoneIDField());
                // Only -1 is treated as missing here, while the ReadConnectPipe overloads also
                // reject position 0.
                if (iPos == -1)
                {
                    return zone;
                }
                string zoneID = CHaStrHandle.StrTrim(rec.Item(iPos).Value);
                // ReadZone(string) reopens the zone table and returns null when no zone has this
                // ID.
                zone = this.ReadZone(zoneID);
                return zone;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (rec != null)
                {
                    rec.Reset();
                }
                rec = null;
                if (junctions != null)
                {
                    junctions.Reset();
                }
                junctions = null;
            }
        }

        /// <summary>
        /// Get element type by id
        /// </summary>
        /// <param name="id">id</param>
        /// <returns>element type</returns>
        public PZMElementType GetElementType(string id)
        {
            // Tables are checked in a fixed order: junction, tank, reservoir, pump, valve, then
            // pipe. The first one whose RecSeek finds the ID decides the type, so an ID present in
            // several tables resolves to the earliest. With no match, the result is None.
            PZMElementType res = PZMElementType.None;

            //junctions
            XDBTable juncTable = null;
            XDBTable tankTable = null;
            XDBTable pumpTable = null;
            XDBTable reservoirTable = null;
            XDBTable valveTable = null;
            XDBTable pipeTable = null;
            try
            {
                juncTable = Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTableEx(JunctionTableType);
                // The junction test uses the schematic junction table, while the remaining tests
                // use the per-type PZM tables named by GetPZMTable.
                if (juncTable != null && juncTable.RecSeek(id, 1))
                {
                    res = PZMElementType.Junction;
                    return res;
                }

                //tanks
                string tankTableName = mdlHaPZMSrv.GetPZMTable(mdlHaPZMSrv.PZMTable.kPZMTank);
                tankTable = Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTable(tankTableName);
                if (tankTable != null && tankTable.RecSeek(id, 1))
                {
                    res = PZMElementType.Tank;
                    return res;
                }

                //reservoirtable
                string reservoirTableName = mdlHaPZMSrv.GetPZMTable(mdlHaPZMSrv.PZMTable.kPZMReservoir);
                reservoirTable = Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTable(reservoirTableName);
                if (reservoirTable != null && reservoirTable.RecSeek(id, 1))
                {
                    res = PZMElementType.Reservior;
                    return res;
                }

                //pumptable
                string pumpTableName = mdlHaPZMSrv.GetPZMTable(mdlHaPZMSrv.PZMTable.kPZMPump);
                pumpTable = Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTable(pumpTableName);
                if (pumpTable != null && pumpTable.RecSeek(id, 1))
                {
                    res = PZMElementType.Pump;
                    return res;
                }

                //valvetable
                string valveTableName = mdlHaPZMSrv.GetPZMTable(mdlHaPZMSrv.PZMTable.kPZMValve);
                valveTable = Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTable(valveTableName);
                if (valveTable != null && valveTable.RecSeek(id, 1))
                {
                    res = PZMElementType.Valve;
                    return res;
                }

                //pipetable
                string pipeTableName = mdlHaPZMSrv.GetPZMTable(mdlHaPZMSrv.PZMTable.kPZMPipe);
                pipeTable = Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTable(pipeTableName);
                // Pipes are identified through the PZM pipe table, not the link table. A link with
                // no PZM pipe row therefore reports None.
                if (pipeTable != null && pipeTable.RecSeek(id, 1))
                {
                    res = PZMElementType.Pipe;
                    return res;
                }

                return res;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // The finally block resets every table that was opened, whichever return was
                // taken. Tables never reached are still null and are skipped.
                if (juncTable != null)
                {
                    juncTable.Reset();
                }
                juncTable = null;

                //tanks
                if (tankTable != null)
                {
                    tankTable.Reset();
                }
                tankTable = null;

                if (pumpTable != null)
                {
                    pumpTable.Reset();
                }
                pumpTable = null;

                //reservoirtable
                if (reservoirTable != null)
                {
                    reservoirTable.Reset();
                }
                reservoirTable = null;


                if (valveTable != null)
                {
                    valveTable.Reset();
                }
                valveTable = null;

                if (pipeTable != null)
                {
                    pipeTable.Reset();
                }
                pipeTable = null;

            }
        }

        #endregion

        #region 辅助方法
        /// <summary>
        /// Covert HnRecord to Tank element
        /// </summary>
        /// <param name="oRec">HnRecord</param>
        /// <returns>Tank element</returns>
        public Tank SetTank(HnRecord oRec)
        {
            // Columns 1 to 10 are read by fixed position: zone ID, element ID, direction code,
            // link ID, then elevation, levels, flow and head.
            Tank tank = new Tank();
            tank.ZoneID = CHaStrHandle.StrTrim(oRec.Item(1).Value);
            tank.ID = CHaStrHandle.StrTrim(oRec.Item(2).Value);
            // Column 3 is cast to PZMInOut without a range check. OriginalInOut and InOut start
            // equal, so later changes to InOut can be compared with the recorded value.
            tank.OriginalInOut = (PZMInOut)oRec.Item(3).ToInt32;
            tank.InOut = (PZMInOut)oRec.Item(3).ToInt32;
            tank.LinkID = CHaStrHandle.StrTrim(oRec.Item(4).Value);
            tank.Elevation = oRec.Item(5).ToDouble;
            tank.MinimumLevel = oRec.Item(6).ToDouble;
            tank.MaximumLevel = oRec.Item(7).ToDouble;
            tank.InitialLevel = oRec.Item(8).ToDouble;
            tank.Flow = oRec.Item(9).ToDouble;
            tank.Head = oRec.Item(10).ToDouble;
            // For example, ID "T1" with Flow 12.5 gives "Tank: T1 Q=12.5". The number follows the
            // current culture's formatting.
            tank.Label = "Tank: " + tank.ID + " Q=" + tank.Flow.ToString();
            return tank;
        }

        /// <summary>
        /// Covert element Tank element
        /// </summary>
        /// <param name="id">tank id</param>
        /// <param name="startElem">initiate the NetworkElement</param>
        /// <returns>Tank element</returns>
        public Tank SetTank(string id, NetworkElement startElem)
        {
            // Stays null when startElem is null, when an attribute table cannot be opened, or when
            // either table lacks the ID.
            Tank tank = null;
            // startElem supplies only the zone ID, because the attribute tables used here hold no
            // zone.
            if (startElem == null)
            {
                return tank;
            }

            // Numbered attribute table types are opened through OpenTableEx, in the same way as
            // the class constants.
            int junctionType = 55;
            XDBTable juncAtt = Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTableEx(junctionType);
            if (juncAtt == null)
            {
                return tank;
            }

            int tankType = 102;
            XDBTable tankAtt = Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTableEx(tankType);
            if (tankAtt == null)
            {
                return tank;
            }

            HnRecord rec1 = new HnRecord();
            HnRecord rec2 = new HnRecord();
            // Both tables must hold a record keyed by id. Because of &&, the second seek runs only
            // when the first succeeds.
            if (juncAtt.SeekRecord(id, rec1, DBConst.XDBRecAccept.RECCONST_EQUAL, true)
                && tankAtt.SeekRecord(id, rec2, DBConst.XDBRecAccept.RECCONST_EQUAL, true))
            {

                tank = new Tank();
                tank.ZoneID = startElem.ZoneID;
                tank.ID = id;
                // Elevation, flow and head come from columns 2, 3 and 4 of the first record. The
                // levels come from columns 4, 5 and 6 of the second.
                tank.Elevation = rec1.Item(2).ToDouble;
                tank.MinimumLevel = rec2.Item(4).ToDouble;
                tank.MaximumLevel = rec2.Item(5).ToDouble;
                tank.InitialLevel = rec2.Item(6).ToDouble;
                tank.Flow = rec1.Item(3).ToDouble;
                tank.Head = rec1.Item(4).ToDouble;
                tank.Label = "Tank: " + tank.ID + " Q=" + tank.Flow.ToString();
                // Direction follows the sign of the flow: positive gives In, negative gives Out,
                // and zero gives None. For example, Flow -3.2 gives Out.
                if (tank.Flow > 0)
                {
                    tank.OriginalInOut = PZMInOut.In;
                    tank.InOut = PZMInOut.In;
                }
                else if (tank.Flow < 0)
                {
                    tank.OriginalInOut = PZMInOut.Out;
                    tank.InOut = PZMInOut.Out;
                }
                else
                {
                    tank.OriginalInOut = PZMInOut.None;
                    tank.InOut = PZMInOut.None;
                }
                // No link is read on this path, so LinkID is left empty.
                tank.LinkID = string.Empty;
            }

            // On the path that reaches this point, both records and both tables are reset before
            // returning.
            if (rec1 != null)
            {
                rec1.Reset();
            }
            rec1 = null;
            if (rec2 != null)
            {
                rec2.Reset();
            }
            rec2 = null;
            if (juncAtt != null)
            {
                juncAtt.Reset();
            }
            juncAtt = null;
            if (tankAtt != null)
            {
                tankAtt.Reset();
            }
            tankAtt = null;

            return tank;
        }

        /// <summary>
        /// Convert HnRecord to reservior element
        /// </summary>
        /// <param name="oRec">HnRecord</param>
        /// <returns>Reservior element</returns>
        public Reservior SetReservior(HnRecord oRec)
        {
            // Columns 1 to 6 hold zone ID, element ID, direction code, link ID, flow and head,
            // read by fixed position.
            Reservior reservior = new Reservior();
            reservior.ZoneID = CHaStrHandle.StrTrim(oRec.Item(1).Value);
            reservior.ID = CHaStrHandle.StrTrim(oRec.Item(2).Value);
            reservior.OriginalInOut = (PZMInOut)oRec.Item(3).ToInt32;
            reservior.InOut = (PZMInOut)oRec.Item(3).ToInt32;
            reservior.LinkID = CHaStrHandle.StrTrim(oRec.Item(4).Value);
            reservior.Flow = oRec.Item(5).ToDouble;
            reservior.Head = oRec.Item(6).ToDouble;
            // A reservoir has no separate elevation column, so Elevation takes the head value.
            reservior.Elevation = reservior.Head;
            // For example, ID "R1" with Flow 40 gives "Resevior: R1 Q=40".
            reservior.Label = "Resevior: " + reservior.ID + " Q=" + reservior.Flow.ToString();
            return reservior;
        }

        /// <summary>
        /// Convert element Reservior 
        /// </summary>
        /// <param name="id">reservior id</param>
        /// <param name="startElem">initiate the NetworkElement</param>
        /// <returns>Reservior element</returns>
        public Reservior SetReservior(string id, NetworkElement startElem)
        {
            // Stays null under the same conditions as the tank fallback: a null startElem, a table
            // that cannot be opened, or an ID missing from either table.
            Reservior reservior = null;
            if (startElem == null)
            {
                return reservior;
            }

            int reservoirType = 56;
            XDBTable reservoirAtt = Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTableEx(reservoirType);
            if (reservoirAtt == null)
            {
                return reservior;
            }

            int fixeHeadType = 86;
            XDBTable fixeHeadAtt = Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTableEx(fixeHeadType);
            if (fixeHeadAtt == null)
            {
                return reservior;
            }

            HnRecord rec1 = new HnRecord();
            HnRecord rec2 = new HnRecord();
            // The ID must be present in both the reservoir table and the fixed-head table.
            if (reservoirAtt.SeekRecord(id, rec1, DBConst.XDBRecAccept.RECCONST_EQUAL, true)
                && fixeHeadAtt.SeekRecord(id, rec2, DBConst.XDBRecAccept.RECCONST_EQUAL, true))
            {
                reservior = new Reservior();
                reservior.ID = id;
                reservior.ZoneID = startElem.ZoneID;
                // Head comes from column 3 of the fixed-head record, and flow from column 2 of the
                // reservoir record.
                reservior.Head = rec2.Item(3).ToDouble;
                reservior.Elevation = reservior.Head;
                reservior.Flow = rec1.Item(2).ToDouble;
                reservior.Label = "Resevior: " + reservior.ID + " Q=" + reservior.Flow.ToString();
                // The same sign rule as for tanks applies: positive flow gives In, negative gives
                // Out, and zero gives None.
                if (reservior.Flow > 0)
                {
                    reservior.OriginalInOut = PZMInOut.In;
                    reservior.InOut = PZMInOut.In;
                }
                else if (reservior.Flow < 0)
                {
                    reservior.OriginalInOut = PZMInOut.Out;
                    reservior.InOut = PZMInOut.Out;
                }
                else
                {
                    reservior.OriginalInOut = PZMInOut.None;
                    reservior.InOut = PZMInOut.None;
                }
                reservior.LinkID = string.Empty;
            }

            if (rec1 != null)
            {
                rec1.Reset();
            }
            rec1 = null;
            if (rec2 != null)
            {
                rec2.Reset();
            }
            rec2 = null;
            if (reservoirAtt !=null)
            {
                reservoirAtt.Reset();
            }
            reservoirAtt = null;
            if (fixeHeadAtt !=null)
            {
                fixeHeadAtt.Reset();
            }
            fixeHeadAtt = null;

            return reservior;
        }

        /// <summary>
        /// Convert record to pump element
        /// </summary>
        /// <param name="oRec">HnRecord</param>
        /// <returns>Pump element</returns>
        public Pump SetPump(HnRecord oRec)
        {
            // Columns 1 to 8 are read by fixed position, ending with a status text in column 8.
            Pump pump = new Pump();
            pump.ZoneID = CHaStrHandle.StrTrim(oRec.Item(1).Value);
            pump.ID = CHaStrHandle.StrTrim(oRec.Item(2).Value);
            pump.OriginalInOut = (PZMInOut)oRec.Item(3).ToInt32;
            pump.InOut = (PZMInOut)oRec.Item(3).ToInt32;
            pump.LinkID = CHaStrHandle.StrTrim(oRec.Item(4).Value);
            pump.Elevation = oRec.Item(5).ToDouble;
            pump.Flow = oRec.Item(6).ToDouble;
            pump.Head = oRec.Item(7).ToDouble;
            pump.Status = CHaStrHandle.StrTrim(oRec.Item(8).Value);
            pump.Label = "Pump";
            // A status of CLOSED, in any letter case, sets InOut to None. OriginalInOut keeps the
            // recorded direction, so the two can differ.
            if (pump.Status.ToUpper() == "CLOSED")
            {
                pump.InOut = PZMInOut.None;
            }
            // For example, ID "PU1", status "Open" and Flow 15 give "Pump (Open): PU1 Q=15". An
            // empty status gives "Pump: PU1 Q=15".
            if (pump.Status != "")
            {
                pump.Label = pump.Label + " (" + pump.Status + ")";
            }
            pump.Label = pump.Label + ": " + pump.ID + " Q=" + pump.Flow.ToString();
            return pump;
        }

        /// <summary>
        /// Convert id to pump element
        /// </summary>
        /// <param name="id">pump id</param>
        /// <param name="lastElemID">last element id</param>
        /// <param name="startElem">initiate element</param>
        /// <returns>Pump element</returns>
        public Pump SetPump(string id, string lastElemID, NetworkElement startElem)
        {
            // Stays null for a null startElem, a table that cannot be opened, or an ID missing
            // from either attribute table. Once the pump is built, it is returned even if later
            // steps fail.
            XDBTable linkSchemaAtt = null;
            Pump pump = null;
            if (startElem == null)
            {
                return pump;
            }

            int pumpType = 58;
            XDBTable pumpAtt = Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTableEx(pumpType);
            if (pumpAtt == null)
            {
                return pump;
            }

            int junctionType = 75;
            XDBTable juncAtt = Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTableEx(junctionType);
            if (juncAtt == null)
            {
                return pump;
            }

            XDBTable statusRecAtt = null;

            HnRecord rec1 = new HnRecord();
            HnRecord rec2 = new HnRecord();

            int iPos = -1;
            // The pump needs a record in both the pump table and the second attribute table, both
            // keyed by id.
            if (pumpAtt.SeekRecord(id, rec1, DBConst.XDBRecAccept.RECCONST_EQUAL, true)
                && juncAtt.SeekRecord(id, rec2, DBConst.XDBRecAccept.RECCONST_EQUAL, true))
            {
                pump = new Pump();
                pump.ZoneID = startElem.ZoneID;
                pump.ID = id;
                pump.Elevation = rec2.Item(3).ToDouble;
                // FLOW is looked up by name in the pump record. When the column is absent, Flow
                // keeps the value the Pump constructor gave it.
                iPos = rec1.FindField("FLOW", 1);
                if (iPos != -1)
                {
                    pump.Flow = rec1.Item(iPos).ToDouble;
                }
                // Head takes the flow value, because this path reads no separate head.
                pump.Head = pump.Flow;
                pump.Status = string.Empty;

                // The filter finds a link between the pump and the previous element in either
                // orientation. An empty lastElemID matches no link, which leaves the direction
                // None.
                string sWhere = "(FROM= '" + id + " ' .and. TO= '" + lastElemID + " ') .or. (FROM= '" + lastElemID + " ' .and. TO= '" + id + " ')";

                linkSchemaAtt = Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTableEx(LinkTableType);
                if (linkSchemaAtt == null)
                {
                    // If the link table cannot be opened, the pump is returned with both direction
                    // fields left at their defaults.
                    return pump;
                }
                HnRecSet linkRecSet = new HnRecSet();
                int linkCount = linkSchemaAtt.Query(sWhere, "ID", linkRecSet, 1, true);
                bool forWard = false;
                // The pump counts as forward when the first link's TO (column 3) is the pump and
                // its FROM (column 2) is lastElemID. For example, a link FROM = J4 TO = PU1, with
                // lastElemID J4, is forward.
                if (linkCount >= 1 && id == CHaStrHandle.StrTrim(linkRecSet.Item(1).Item(3).Value) && lastElemID == CHaStrHandle.StrTrim(linkRecSet.Item(1).Item(2).Value))
                {
                    forWard = true;
                }
                // Column 1 of the first matching link gives the link ID used for the status
                // lookup.
                string linkID = linkCount >= 1 ? CHaStrHandle.StrTrim(linkRecSet.Item(1).Item(1).Value) : string.Empty;

                int linkStatus = 57;
                statusRecAtt = Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTableEx(linkStatus);

                HnRecord rec3 = new HnRecord();
                int value = 0;

                // value comes from column 2 of the status record for that link. It stays 0 when
                // there is no link or no status row, and 0 leads to None below.
                if (linkCount >= 1 && statusRecAtt.SeekRecord(linkID, rec3, DBConst.XDBRecAccept.RECCONST_EQUAL, true))
                {
                    value = rec3.Item(2).ToInt32;
                }

                // In the forward case, -1 gives Out, 1 gives In, and any other value gives None.
                // In the backward case, -1 and 1 swap. For example, value 1 on a backward link
                // gives Out.
                if (forWard)
                {
                    if (value == -1)
                    {
                        pump.InOut = PZMInOut.Out;
                        pump.OriginalInOut = PZMInOut.Out;
                    }
                    else if (value == 1)
                    {
                        pump.InOut = PZMInOut.In;
                        pump.OriginalInOut = PZMInOut.In;
                    }
                    else
                    {
                        pump.InOut = PZMInOut.None;
                        pump.OriginalInOut = PZMInOut.None;
                    }
                }
                else
                {
                    if (value == -1)
                    {
                        pump.InOut = PZMInOut.In;
                        pump.OriginalInOut = PZMInOut.In;
                    }
                    else if (value == 1)
                    {
                        pump.InOut = PZMInOut.Out;
                        pump.OriginalInOut = PZMInOut.Out;
                    }
                    else
                    {
                        pump.InOut = PZMInOut.None;
                        pump.OriginalInOut = PZMInOut.None;
                    }
                }
                // LinkID is left empty even when a link was found; that link's ID is used only for
                // the status lookup.
                pump.LinkID = string.Empty;
            }

            // Records and all four tables are released here on the normal path; resetting a table
            // that was never opened is skipped by the null checks.
            if (rec1 != null)
            {
                rec1.Reset();
            }
            rec1 = null;
            if (rec2 != null)
            {
                rec2.Reset();
            }
            rec2 = null;
            if (pumpAtt !=null)
            {
                pumpAtt.Reset();
            }
            pumpAtt = null;
            if (juncAtt !=null)
            {
                juncAtt.Reset();
            }
            juncAtt = null;
            if (statusRecAtt != null)
            {
                statusRecAtt.Reset();

            }
            statusRecAtt = null;
            if (linkSchemaAtt != null)
            {
                linkSchemaAtt.Reset();
            }
            linkSchemaAtt = null;

            return pump;
        }

        /// <summary>
        /// Convert reord to valve element
        /// </summary>
        /// <param name="oRec">HnRecord</param>
        /// <returns>Valve element</returns>
        public Valve SetValve(HnRecord oRec)
        {
            // Same column layout as the pump record: zone, ID, direction code, link ID, elevation,
            // flow, head and status.
            Valve valve = new Valve();
            valve.ZoneID = CHaStrHandle.StrTrim(oRec.Item(1).Value);
            valve.ID = CHaStrHandle.StrTrim(oRec.Item(2).Value);
            valve.OriginalInOut = (PZMInOut)oRec.Item(3).ToInt32;
            valve.InOut = (PZMInOut)oRec.Item(3).ToInt32;
            valve.LinkID = CHaStrHandle.StrTrim(oRec.Item(4).Value);
            valve.Elevation = oRec.Item(5).ToDouble;
            valve.Flow = oRec.Item(6).ToDouble;
            valve.Head = oRec.Item(7).ToDouble;
            valve.Status = CHaStrHandle.StrTrim(oRec.Item(8).Value);
            valve.Label = "Valve";
            // CLOSED, in any letter case, sets InOut to None and keeps OriginalInOut unchanged.
            if (valve.Status.ToUpper() == "CLOSED")
            {
                valve.InOut = PZMInOut.None;
            }
            if (valve.Status != "")
            {
                valve.Label = valve.Label + " (" + valve.Status + ")";
            }
            // For example, ID "V2", status "" and Flow 0 give "Valve: V2 Q=0".
            valve.Label = valve.Label + ": " + valve.ID + " Q=" + valve.Flow.ToString();
            return valve;
        }

        /// <summary>
        /// Convert id to valve element
        /// </summary>
        /// <param name="id">valve id</param>
        /// <param name="lastElemID">last element id</param>
        /// <param name="startElem">initiate element</param>
        /// <returns>Valve element</returns>
        public Valve SetValve(string id, string lastElemID, NetworkElement startElem)
        {
            // Follows the pump fallback step for step, using the valve attribute table and a
            // different numbered second table.
            XDBTable linkSchemaAtt = null;
            Valve valve = null;
            if (startElem == null)
            {
                return valve;
            }

            int valveType = 59;
            XDBTable valveAtt = Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTableEx(valveType);
            if (valveAtt == null)
            {
                return valve;
            }

            int junctionType = 107;
            XDBTable juncAtt = Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTableEx(junctionType);
            if (juncAtt == null)
            {
                return valve;
            }

            XDBTable statusRecAtt=null;

            HnRecord rec1 = new HnRecord();
            HnRecord rec2 = new HnRecord();
            
            int iPos = -1;
            if (valveAtt.SeekRecord(id, rec1, DBConst.XDBRecAccept.RECCONST_EQUAL, true)
                && juncAtt.SeekRecord(id, rec2, DBConst.XDBRecAccept.RECCONST_EQUAL, true))
            {
                valve = new Valve();
                valve.ZoneID = startElem.ZoneID;
                valve.ID = id;
                valve.Elevation = rec2.Item(3).ToDouble;
                // As for pumps, Flow is set only when a FLOW column exists in the valve record.
                iPos = rec1.FindField("FLOW", 1);
                if (iPos != -1)
                {
                    valve.Flow = rec1.Item(iPos).ToDouble;
                }
                valve.Head = valve.Flow;
                valve.Status = string.Empty;

                string sWhere = "(FROM= '" + id + " ' .and. TO= '" + lastElemID + " ') .or. (FROM= '" + lastElemID + " ' .and. TO= '" + id + " ')";

                linkSchemaAtt = Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTableEx(LinkTableType);
                if (linkSchemaAtt == null)
                {
                    return valve;
                }
                HnRecSet res1 = new HnRecSet();
                int linkCount = linkSchemaAtt.Query(sWhere, "ID", res1, 1, true);
                bool forWard = false;
                // Forward means the walk runs from lastElemID into the valve, that is, the first
                // link's FROM is lastElemID and its TO is the valve.
                if (linkCount >= 1 && id == CHaStrHandle.StrTrim(res1.Item(1).Item(3).Value) && lastElemID == CHaStrHandle.StrTrim(res1.Item(1).Item(2).Value))
                {
                    forWard = true;
                }
                string linkID = linkCount >= 1 ? CHaStrHandle.StrTrim(res1.Item(1).Item(1).Value) : string.Empty;

                int linkStatus = 57;
                statusRecAtt = Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTableEx(linkStatus);

                HnRecord rec3 = new HnRecord();
                int value = 0;

                if (linkCount >= 1 && statusRecAtt.SeekRecord(linkID, rec3, DBConst.XDBRecAccept.RECCONST_EQUAL, true))
                {
                    value = rec3.Item(2).ToInt32;
                }

                // The same status mapping as for pumps: in the forward case, -1 gives Out and 1
                // gives In; in the backward case, they swap; any other value gives None.
                if (forWard)
                {
                    if (value == -1)
                    {
                        valve.InOut = PZMInOut.Out;
                        valve.OriginalInOut = PZMInOut.Out;
                    }
                    else if (value == 1)
                    {
                        valve.InOut = PZMInOut.In;
                        valve.OriginalInOut = PZMInOut.In;
                    }
                    else {
                        valve.InOut = PZMInOut.None;
                        valve.OriginalInOut = PZMInOut.None;
                    }
                }
                else {
                    if (value == -1)
                    {
                        valve.InOut = PZMInOut.In;
                        valve.OriginalInOut = PZMInOut.In;
                    }
                    else if (value == 1)
                    {
                        valve.InOut = PZMInOut.Out;
                        valve.OriginalInOut = PZMInOut.Out;
                    }
                    else
                    {
                        valve.InOut = PZMInOut.None;
                        valve.OriginalInOut = PZMInOut.None;
                    }
                }
                valve.LinkID = string.Empty;
            }

            // Releases the two records and the four tables that may have been opened on this path.
            if (rec1 != null)
            {
                rec1.Reset();
            }
            rec1 = null;
            if (rec2 != null)
            {
                rec2.Reset();
            }
            rec2 = null;
            if (valveAtt != null)
            {
                valveAtt.Reset();
            }
            valveAtt = null;
            if (juncAtt !=null)
            {
                juncAtt.Reset();
            }
            juncAtt = null;
            if (statusRecAtt !=null)
            {
                statusRecAtt.Reset();

            }
            statusRecAtt = null;
            if (linkSchemaAtt != null)
            {
                linkSchemaAtt.Reset();
            }
            linkSchemaAtt = null;

            return valve;
        }

        /// <summary>
        /// Convert HnRecord to pipe element
        /// </summary>
        /// <param name="oRec">HnRecord</param>
        /// <returns>Pipe element</returns>
        public Pipe SetPipe(HnRecord oRec)
        {
            // Columns 1 to 6 hold zone ID, element ID, direction code, elevation, flow and status,
            // read by fixed position.
            Pipe pipe = new Pipe();
            pipe.ZoneID = CHaStrHandle.StrTrim(oRec.Item(1).Value);
            pipe.ID = CHaStrHandle.StrTrim(oRec.Item(2).Value);
            pipe.OriginalInOut = (PZMInOut)oRec.Item(3).ToInt32;
            pipe.InOut = (PZMInOut)oRec.Item(3).ToInt32;
            pipe.Elevation = oRec.Item(4).ToDouble;
            pipe.Flow = oRec.Item(5).ToDouble;
            // An empty status is treated as "Closed", which then sets InOut to None below. For
            // example, ID "P9" with an empty status and Flow 0 gives "Pipe (Closed): P9 Q=0".
            pipe.Status = CHaStrHandle.StrTrim(oRec.Item(6).Value) == "" ? "Closed" : CHaStrHandle.StrTrim(oRec.Item(6).Value);
            if (pipe.Status.ToUpper() == "CLOSED")
            {
                pipe.InOut = PZMInOut.None;
            }
            pipe.Label = "Pipe (" + pipe.Status + "): " + pipe.ID + " Q=" + pipe.Flow.ToString();
            return pipe;
        }

        /// <summary>
        /// Get zone filed name
        /// </summary>
        /// <returns>filed name</returns>
        public string GetZoneIDField()
        {
            // Returns the empty string, not the "ZoneID" fallback, when the zone table cannot be
            // opened.
            string zoneIDField = string.Empty;
            XDBTable zoneTable = null;
            HnRecord rec = null;
            try
            {
                string zoneFileName = mdlHaPZMSrv.GetPZMTable(mdlHaPZMSrv.PZMTable.kPZMZone);
                zoneTable = Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTable(zoneFileName);
                if (zoneTable == null)
                {
                    return zoneIDField;
                }

                rec = new HnRecord();
                // Only the first zone record is examined, so every record is assumed to name the
                // same field.
                if (zoneTable.RecTop())
                {
                    if (zoneTable.FetchRecord(rec))
                    {
                        // The ZONE_FLD column holds the name of the field that junction and pipe
                        // tables use to store zone IDs.
                        int iPos = zoneTable.FindField("ZONE_FLD");
                        zoneIDField = CHaStrHandle.StrTrim(rec.Item(iPos).Value);
                    }
                }

                // A blank or whitespace name falls back to "ZoneID". The fallback also applies
                // when the table has no records.
                if (string.IsNullOrWhiteSpace(zoneIDField))
                {
                    zoneIDField = "ZoneID";
                }

                return zoneIDField;
            }
            catch (Exception ex)
            {
                // Exceptions propagate to the caller, which for GetZoneElementsID and the
                // connect-pipe methods means this lookup can end their work.
                throw ex;
            }
            finally
            {
                if (rec != null)
                {
                    rec.Reset();
                }
                rec = null;
                if (zoneTable != null)
                {
                    zoneTable.Reset();
                }
                zoneTable = null;
            }
        }
        #endregion
    }
}
