/*
 * Handles the UDF map view and the closed-pipe data built from valve operations. DrawUDFMap clears
 * and redraws the UDF map. Before drawing valves it can rebuild the closed-valve table with
 * GetUDFClosedValvesEx, which replays the valve sequence up to a given step. GetUDFClosePipes and
 * GetUDFClosePipes2 both read that closed-valve table and rewrite the pipe-status table, so the
 * valve table must be filled before either of them runs. Pipe geometry decides whether a closure
 * belongs to the real pipe or to a dummy pipe. Each method opens its tables itself and calls Reset
 * on every table it opened before it returns.
 */
using ArcGIS.Core.Data;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Catalog;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.Common.Interfaces;
using Obvebex.Common.ProUI;
using Obvebex.DataAccess;
using static Obvebex.DataAccess.DBConst;
using Obvebex.HaTools;
using ZentaRio.Common;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using static Obvebex.Common.CHaMsgInfo;
using static NorvaTix.HaGUI.CHaGuiMode;

namespace NorvaTix.HaUDFSrv
{
    public partial class mdlHaUDFSrv
    {
        /// <summary>
        /// Opens the unit-flush text report for the active flushing scenario in Notepad. If the
        /// file does not exist it returns without a message, and any exception is swallowed.
        /// </summary>
        private static void ShowUDFTextReport()
        {
            try
            {
                string s1prj = CHaPrjSrv.GetPrjKey();


                // Get current selected scenario
                string sScenarioID = "";
                // The scenario ID becomes a folder name in the report path, so the report followed
                // is the one for the scenario active in the unit-flush schedule group.
                sScenarioID = HxDll.ScnGetActiveDataSet((short)(HaGuiMode.eHaScnScheduleGroup.UNIT_FLUSH_SYSTEMS));

                string sFilename = "";
                // Example: project key "C:\Net\Town" and scenario "S1" give
                // "C:\Net\Town.OUT\SCENARIO\S1\~UnitFlush.rpt".
                sFilename = s1prj + ".OUT\\SCENARIO\\" + sScenarioID + "\\~UnitFlush.rpt";

                CHaWinAPI oAPI = new CHaWinAPI();
                if (!oAPI.FileExists(sFilename))
                {
                    return;
                }

                // The path is wrapped in double quotes so that a folder name with spaces reaches
                // Notepad as one argument.
                sFilename = "notepad \"" + sFilename + "\"";

                // Runs asynchronously (Wait = false, timeout -1), so control comes back at once
                // while Notepad stays open.
                Interaction.Shell(sFilename, AppWinStyle.NormalFocus, false, -1);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Redraws the UDF elements from nFromStep to nToStep, then draws open and closed valves
        /// and refreshes the map. It returns true whenever no exception is raised, including the
        /// case where element drawing fails and only the error message is shown; it returns false
        /// only from the catch block.
        /// </summary>
        public static async Task<bool> DrawUDFMap(ArcGIS.Desktop.Mapping.Map pMap, string sZone, int nFromStep, int nToStep, bool bResetValveStatus, bool bResetMap, bool bHighlightCurrent, string sZoneValves, HnStrList oOpenValveList = null, bool bForceResetSymbol = false)
        {
            bool returnValue = false;
            returnValue = false;
            try
            {
                // The caller's open-valve list is used unless bResetValveStatus replaces it below
                // with a freshly computed list.
                HnStrList oList = oOpenValveList;

                // Clearing event geometry and the selection before drawing keeps highlights from
                // an earlier step off the new map.
                if (bResetMap)
                {
                    CHaMapBaseSrv.Instance.ClearEventGeometry();
                    CHaMapSelection.ResetSelection(false);
                }

                // Read the UDF info
                CHaUDFInfo oUPFInfo = GetUDFInfo();

                // The flushed-pipes-only flag read from the UDF info controls what DrawUDFElements
                // highlights; valves are drawn only when this step succeeds.
                if (!(await DrawUDFElements(pMap, sZone, nFromStep, nToStep, bResetMap, bHighlightCurrent, bForceResetSymbol, oUPFInfo.m_bHighlightFlushedPipesOnly)))
                {
                    CMsgSrv.SysMsg(Properties.Resources.STR_COULD_NOT_REFRESH_OUTPUT_DATA, MsgType.smMsgError, MsgPlace.smMsgLnFile, MsgBoxStyle.ApplicationModal, false, true);
                }
                else
                {
                    // Retrieve closed valves
                    if (bResetValveStatus)
                    {
                        // A new list is built so that valves opened exactly at nToStep are
                        // gathered by GetUDFClosedValvesEx and drawn as open, with no entries left
                        // over from the caller's list.
                        oList = new HnStrList();
                        // Rebuilds the closed-valve table for nToStep before the valve drawing
                        // calls below, which come after it.
                        GetUDFClosedValvesEx(sZone, nToStep, sZoneValves, oList);
                    }

                    // Open valves are drawn first and the two closed-valve passes after them; the
                    // last pass uses the closing-valve highlight flag from the UDF info.
                    await DrawOpenValves2(pMap, false, oList, bForceResetSymbol);
                    await DrawCloseValves2(pMap, false, bForceResetSymbol);
                    await DrawCloseValves(pMap, false, oUPFInfo.m_bHighlightClosingValve);

                    // A single map refresh after every layer has been drawn.
                    await CHaCommonMapUtl.RefreshMapEx(false);
                }

                returnValue = true;
                return returnValue;
            }
            catch (Exception exc)
            {
                // Errors go to the message log and file with the full exception text; returnValue
                // is still false at this point.
                Obvebex.Common.Core.CMsgSrv.SysMsg("Draw UDF Map Error: " +
                        exc.ToString(), MsgType.smMsgError, MsgPlace.smMsgLnFile,
                        MsgBoxStyle.Information, false, true);
                return returnValue;
            }
        }

        /// <summary>
        /// Writes the fire-node row keyed by DUMMY_JUNCTION1, filling fields 1 to 13 in parameter
        /// order: the key, sPipeID, then rLen through rLatMinor. It returns true once the row has
        /// been written, false if the table cannot be opened or a blank record cannot be prepared.
        /// </summary>
        private static bool FillHydrantData(string sPipeID, double rLen, double rPress, double rFlowCoeff,
            double rHydElv, double rFitElv, double rChkPress, double rDuration, double rLatLen, double rLatDia, double rLatRough, double rLatMinor)
        {
            bool returnValue = false;
            returnValue = false;
            XDBTable oTable = null;
            // Shares the fire-node table with FillHydrant2Data; the two rows differ only in their
            // key.
            oTable = OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoFireNode);
            if (oTable == null)
                return returnValue;

            HnRecord oRec = new HnRecord();
            if (!oTable.SeekRecord(DUMMY_JUNCTION1, oRec))
            {
                oRec.Item(1).Value = DUMMY_JUNCTION1;
                oRec.Item(2).Value = sPipeID;
                oRec.Item(3).Value = rLen;
                oRec.Item(4).Value = rPress;
                oRec.Item(5).Value = rFlowCoeff;
                oRec.Item(6).Value = rHydElv;
                oRec.Item(7).Value = rFitElv;
                oRec.Item(8).Value = rChkPress;
                oRec.Item(9).Value = rDuration;
                oRec.Item(10).Value = rLatLen;
                oRec.Item(11).Value = rLatDia;
                oRec.Item(12).Value = rLatRough;
                oRec.Item(13).Value = rLatMinor;

                oTable.UpdateRecord(oRec, true, false, false);
            }
            else if (oTable.BlankRecord(oRec))
            {
                oRec.Item(1).Value = DUMMY_JUNCTION1;
                oRec.Item(2).Value = sPipeID;
                oRec.Item(3).Value = rLen;
                oRec.Item(4).Value = rPress;
                oRec.Item(5).Value = rFlowCoeff;
                oRec.Item(6).Value = rHydElv;
                oRec.Item(7).Value = rFitElv;
                oRec.Item(8).Value = rChkPress;
                oRec.Item(9).Value = rDuration;
                oRec.Item(10).Value = rLatLen;
                oRec.Item(11).Value = rLatDia;
                oRec.Item(12).Value = rLatRough;
                oRec.Item(13).Value = rLatMinor;

                CHaXDBSrv.Instance.InsertRecEx(DUMMY_JUNCTION1, oRec, oTable);
            }
            else
            {
                // The table is reset on this failure path as well as after a successful write, so
                // it is never left open.
                oTable.Reset();
                return returnValue;
            }

            returnValue = true;
            if (oTable != null)
                oTable.Reset();
            oTable = null;
            return returnValue;
        }

        /// <summary>
        /// Same as FillHydrantData but keyed by DUMMY_JUNCTION2, so two hydrant rows can sit side
        /// by side in the same fire-node table.
        /// </summary>
        private static bool FillHydrant2Data(string sPipeID, double rLen, double rPress, double rFlowCoeff,
            double rHydElv, double rFitElv, double rChkPress, double rDuration, double rLatLen, double rLatDia, double rLatRough, double rLatMinor)
        {
            bool returnValue = false;
            returnValue = false;
            XDBTable oTable = null;
            oTable = OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoFireNode);
            if (oTable == null)
                return returnValue;

            HnRecord oRec = new HnRecord();
            if (!oTable.SeekRecord(DUMMY_JUNCTION2, oRec))
            {
                oRec.Item(1).Value = DUMMY_JUNCTION2;
                oRec.Item(2).Value = sPipeID;
                oRec.Item(3).Value = rLen;
                oRec.Item(4).Value = rPress;
                oRec.Item(5).Value = rFlowCoeff;
                oRec.Item(6).Value = rHydElv;
                oRec.Item(7).Value = rFitElv;
                oRec.Item(8).Value = rChkPress;
                oRec.Item(9).Value = rDuration;
                oRec.Item(10).Value = rLatLen;
                oRec.Item(11).Value = rLatDia;
                oRec.Item(12).Value = rLatRough;
                oRec.Item(13).Value = rLatMinor;

                oTable.UpdateRecord(oRec, true, false, false);
            }
            else if (oTable.BlankRecord(oRec))
            {
                oRec.Item(1).Value = DUMMY_JUNCTION2;
                oRec.Item(2).Value = sPipeID;
                oRec.Item(3).Value = rLen;
                oRec.Item(4).Value = rPress;
                oRec.Item(5).Value = rFlowCoeff;
                oRec.Item(6).Value = rHydElv;
                oRec.Item(7).Value = rFitElv;
                oRec.Item(8).Value = rChkPress;
                oRec.Item(9).Value = rDuration;
                oRec.Item(10).Value = rLatLen;
                oRec.Item(11).Value = rLatDia;
                oRec.Item(12).Value = rLatRough;
                oRec.Item(13).Value = rLatMinor;
                CHaXDBSrv.Instance.InsertRecEx(DUMMY_JUNCTION2, oRec, oTable);
            }
            else
            {
                oTable.Reset();
                return returnValue;
            }

            returnValue = true;
            if (oTable != null)
                oTable.Reset();
            oTable = null;
            return returnValue;
        }

        /// <summary>
        /// Convenience overload that rebuilds the closed-valve table without collecting the valves
        /// opened at nStep.
        /// </summary>
        public static bool GetUDFClosedValves(string sZone, int nStep, string sForceClosedValves = "")
        {
            return GetUDFClosedValvesEx(sZone, nStep, sForceClosedValves, null);
        }

        /// <summary>
        /// Rebuilds the closed-valve table for step nStep by replaying ordered valve operations
        /// from the sequence table. Operations at or before nStep are applied: code 1 closes a
        /// valve and code 0 reopens it. Example: V1 closed at step 2 and reopened at step 4 is
        /// still in the table for nStep 3, flagged 0, and is gone for nStep 4, where it is also
        /// added to oOpenValveList. The valves in sForceClosedValves are inserted afterwards. It
        /// returns false if a table cannot be opened or any exception occurs.
        /// </summary>
        public static bool GetUDFClosedValvesEx(string sZone, int nStep, string sForceClosedValves, HnStrList oOpenValveList)
        {
            bool returnValue = false;
            XDBTable oTableCloseVlv = null;
            XDBTable oTableValveIssue = null;
            try
            {
                returnValue = false;
                oTableValveIssue = OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoSEQValve);

                if (oTableValveIssue == null)
                    goto Exit_Function;

                HnRecSet oRecSet = new HnRecSet();
                string sQuery = "";
                sQuery = "ID='" + sZone + "_'";
                // The rows come back sorted by the ORDER field, which is what makes the open/close
                // replay below happen in sequence.
                oTableValveIssue.Query(sQuery, "ORDER", oRecSet, 1, true);

                oTableCloseVlv = OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoCloseVlv);
                if (oTableCloseVlv == null)
                    goto Exit_Function;

                HnRecord oRec = new HnRecord();

                // The blank record gives the field layout used for every insert into the
                // closed-valve table, so it is prepared before the table is emptied.
                if (!oTableCloseVlv.BlankRecord(oRec))
                    goto Exit_Function;

                // The table is emptied each time, so its content always reflects only this replay
                // and never an earlier step.
                oTableCloseVlv.Zap(1, 0);

                HnField oFld = new HnField();
                string sVlvID = "";

                int nStepIssue = 0;

                int nRecCount = oRecSet.Count;
                for (int i = 1; i <= nRecCount; i++)
                {
                    HnRecord oRecIssue = oRecSet.Item(i);
                    // Only rows whose first field is the zone prefix followed by a number are
                    // replayed; with zone "z1", the ID "Z1_12" leaves "12", which is numeric. The
                    // comparison ignores case.
                    if (Information.IsNumeric(oRecIssue.Item(1).ToString().ToUpper().Replace(sZone.ToUpper() + "_", "")))
                    {
                        // Field 2 is reset for each row so that the "closed at this step" flag
                        // from an earlier row does not carry over.
                        oRec.Item(2).Value = 0;
                        nStepIssue = oRecIssue.Item(5).ToInt32;

                        // Field 5 holds the step of the operation; later steps are ignored for
                        // this state.
                        if (nStepIssue <= nStep)
                        {
                            sVlvID = CHaStrHandle.StrTrim(oRecIssue.Item(3).Value);
                            // Valve already closed: only an open operation (field 4 = 0) changes
                            // it, by deleting the row; a repeated close changes nothing.
                            if (oTableCloseVlv.RecSeek(sVlvID, 1))
                            {
                                // Close or delete from the table
                                if (oRecIssue.Item(4).ToInt32 == 0)  // Open Valve
                                {
                                    oTableCloseVlv.DeleteRec(1);
                                }
                            }
                            else
                            {
                                // Close or ignore
                                if (oRecIssue.Item(4).ToInt32 == 1)  // Close Valve
                                {
                                    // Field 2 becomes 1 only for valves closed exactly at nStep,
                                    // marking them as newly closed; older closures keep 0.
                                    if (nStepIssue == nStep)
                                        oRec.Item(2).Value = 1;
                                    CHaXDBSrv.Instance.InsertRecEx(sVlvID, oRec, oTableCloseVlv);
                                }
                            }

                            // Valves opened exactly at nStep are reported to the caller, whether
                            // or not they were in the table before.
                            if (nStepIssue == nStep && oOpenValveList != null)
                            {

                                if (oRecIssue.Item(4).ToInt32 == 0) // Open Valve
                                {
                                    oOpenValveList.Add(sVlvID);
                                }
                            }
                        }
                    }
                }

                CHaStrHandle oStrTmp = new CHaStrHandle();
                string sTmp = "";

                // The forced valves are a comma-separated list; empty tokens such as the middle
                // one in "V1,,V2" are skipped. Each valve is inserted with the record as it was
                // left by the replay above.
                if (sForceClosedValves.Length > 0)
                {
                    sTmp = sForceClosedValves;
                    while (sTmp.Length > 0)
                    {
                        sVlvID = oStrTmp.GetFirstToken(sTmp, ",");
                        if (sVlvID.Length > 0)
                        {
                            CHaXDBSrv.Instance.InsertRecEx(sVlvID, oRec, oTableCloseVlv);
                        }
                        sTmp = oStrTmp.AfterFirstToken(sTmp, ",");
                    }
                }
                returnValue = true;
            }
            catch { }

        // Both the normal path and the early exits arrive here, so every table opened is reset.
        Exit_Function:
            if (oTableCloseVlv != null)
                oTableCloseVlv.Reset();
            oTableCloseVlv = null;

            if (oTableValveIssue != null)
                oTableValveIssue.Reset();
            oTableValveIssue = null;

            return returnValue;
        }

        /// <summary>
        /// Rewrites the pipe-status table from the closed-valve table. For each UDF valve that is
        /// closed it records the pipe named in its PIPE_ID field. When that pipe is sPipeID or
        /// sPipe2, the pipe that has been split, the valve's distance to the part geometries
        /// decides whether the real pipe or DUMMY_PIPE1/DUMMY_PIPE2 is recorded. It returns true
        /// when the pass finishes or when no valve is closed. It returns false when a table or the
        /// PIPE_ID field is missing, or when a closed valve lies on an inactive pipe.
        /// </summary>
        public static async Task<bool> GetUDFClosePipes(ArcGIS.Desktop.Mapping.Map pMap, string sPipeID, Geometry pPipe1, Geometry pPipe2,
                string sPipe2, Geometry pPipe3, Geometry pPipe4)
        {
            bool returnValue = false;
            returnValue = false;

            XDBTable oTableALink = null;
            XDBTable oTableInfoCloseVlv = null;
            XDBTable oTable = null;
            XDBTable oTableUDFValve = null;

            try
            {
                oTable = OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoPiStatus);
                if (oTable == null)
                    return false;

                HnRecord oRec = new HnRecord();
                if (!oTable.BlankRecord(oRec))
                    return false;

                // The pipe-status table is emptied before anything else is checked, so even the
                // no-closed-valves case leaves it empty.
                oTable.Zap(1, 0);

                oTableInfoCloseVlv = OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoCloseVlv);
                if (oTableInfoCloseVlv == null)
                {
                    if (oTable != null)
                        oTable.Reset();
                    return returnValue;
                }

                // With no closed valves there is nothing to record; an empty status table counts
                // as success.
                if (oTableInfoCloseVlv.RecCount(1) == 0)
                {
                    returnValue = true;
                    if (oTableInfoCloseVlv != null)
                        oTableInfoCloseVlv.Reset();
                    oTableInfoCloseVlv = null;
                    return returnValue;
                }

                oTableUDFValve = OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFValve);
                if (oTableUDFValve == null)
                    return false;

                int nPipeIDFld = 0;
                nPipeIDFld = oTableUDFValve.FindField("PIPE_ID");
                if (nPipeIDFld < 1)
                    return false;

                // In a full-network file every pipe counts as active, so the active-link table is
                // opened only for a partial network.
                bool bIsFullNetwork = false;
                bIsFullNetwork = CHaFacilityDomainSrv.Instance.IsFullNetwork();

                // Only check active status if it is not full network file
                if (!bIsFullNetwork)
                {
                    oTableALink = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoALink);
                    if (oTableALink == null)
                        return returnValue;
                }

                HnField oFld = new HnField();
                string sPipeIDThisValve = "";
                string sValveID = "";

                // Fill in closed pipes
                oRec.Item(2).Value = 0;
                if (oTableUDFValve.RecTop(1))
                {
                    do
                    {
                        if (oTableUDFValve.FetchField(1, oFld, false))
                        {
                            sValveID = CHaStrHandle.StrTrim(oFld.Value);
                            if (oTableInfoCloseVlv.RecSeek(sValveID, 1))
                            {
                                if (oTableUDFValve.FetchField(nPipeIDFld, oFld, false))
                                {
                                    sPipeIDThisValve = CHaStrHandle.StrTrim(oFld.Value);

                                    if (sPipeIDThisValve.Length > 0)
                                    {
                                        // The first closed valve found on an inactive pipe stops
                                        // the whole pass with false; the finally block still
                                        // resets all tables.
                                        if (!IsActivePipeEx(sPipeIDThisValve, bIsFullNetwork, oTableALink))
                                            return returnValue;


                                        if (sPipeIDThisValve == sPipeID)
                                        {
                                            // The valve's map geometry is needed for the distance
                                            // tests; a valve without geometry on the split pipe
                                            // records nothing.
                                            Geometry pValveGeo = await GetUDFGeometryByID(pMap, UDFElmType.UDFTypeValve, sValveID);
                                            if (pValveGeo != null)
                                            {
                                                if (pPipe1 == null)
                                                { // No pipe1, always closed by dummy pipe 1
                                                    // Without pPipe1 the closure is always given to
                                                    // DUMMY_PIPE1.
                                                    CHaXDBSrv.Instance.InsertRecEx(DUMMY_PIPE1, oRec, oTable);
                                                }
                                                else if (pPipe2 == null)
                                                { // No pipe2, always closed by pipe1
                                                    // With pPipe1 but no pPipe2, the real pipe ID takes
                                                    // the closure.
                                                    CHaXDBSrv.Instance.InsertRecEx(sPipeID, oRec, oTable);
                                                }
                                                else
                                                {   // Calculate the distance from valveid to pipe1 and pipe2 geo, whoever is
                                                    // closest to the pipe1 goes to the closepipe
                                                    if (CHaCommonMapUtl.GetDistance(pValveGeo, pPipe1) <= CHaCommonMapUtl.GetDistance(pValveGeo, pPipe2))
                                                    {
                                                        if (pPipe3 != null)
                                                        {
                                                            // When a third part exists the nearer of pPipe1 and
                                                            // pPipe3 decides, with ties going to pPipe1: sPipeID
                                                            // if pPipe1 is nearer, otherwise DUMMY_PIPE2.
                                                            if (CHaCommonMapUtl.GetDistance(pValveGeo, pPipe1) <= CHaCommonMapUtl.GetDistance(pValveGeo, pPipe3))
                                                            {
                                                                CHaXDBSrv.Instance.InsertRecEx(sPipeID, oRec, oTable);
                                                            }
                                                            else
                                                            {
                                                                CHaXDBSrv.Instance.InsertRecEx(DUMMY_PIPE2, oRec, oTable);
                                                            }
                                                        }
                                                        else
                                                        {
                                                            CHaXDBSrv.Instance.InsertRecEx(sPipeID, oRec, oTable);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        if (pPipe3 != null)
                                                        {
                                                            // pPipe2 was the nearer part, so it is now compared
                                                            // with pPipe3; DUMMY_PIPE1 wins ties.
                                                            if (CHaCommonMapUtl.GetDistance(pValveGeo, pPipe2) <= CHaCommonMapUtl.GetDistance(pValveGeo, pPipe3))
                                                            {
                                                                CHaXDBSrv.Instance.InsertRecEx(DUMMY_PIPE1, oRec, oTable);
                                                            }
                                                            else
                                                            {
                                                                CHaXDBSrv.Instance.InsertRecEx(DUMMY_PIPE2, oRec, oTable);
                                                            }
                                                        }
                                                        else
                                                        {
                                                            CHaXDBSrv.Instance.InsertRecEx(DUMMY_PIPE1, oRec, oTable);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        else if (sPipeIDThisValve == sPipe2)
                                        {
                                            Geometry pValveGeo = await GetUDFGeometryByID(pMap, UDFElmType.UDFTypeValve, sValveID);
                                            if (pValveGeo != null)
                                            {
                                                // For the second pipe, pPipe3 and pPipe4 are its
                                                // parts: without pPipe3 the real sPipe2 is used, and
                                                // without pPipe4 DUMMY_PIPE2 is used.
                                                if (pPipe3 == null)
                                                {
                                                    CHaXDBSrv.Instance.InsertRecEx(sPipe2, oRec, oTable);
                                                }
                                                else if (pPipe4 == null)
                                                {
                                                    CHaXDBSrv.Instance.InsertRecEx(DUMMY_PIPE2, oRec, oTable);
                                                }
                                                else
                                                {
                                                    // Ties go to pPipe3, which maps to sPipe2; a valve
                                                    // nearer pPipe4 is recorded on DUMMY_PIPE2.
                                                    if (CHaCommonMapUtl.GetDistance(pValveGeo, pPipe3) <= CHaCommonMapUtl.GetDistance(pValveGeo, pPipe4))
                                                    {
                                                        CHaXDBSrv.Instance.InsertRecEx(sPipe2, oRec, oTable);
                                                    }
                                                    else
                                                    {
                                                        CHaXDBSrv.Instance.InsertRecEx(DUMMY_PIPE2, oRec, oTable);
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // A valve on any other pipe closes that pipe directly,
                                            // with no geometry test.
                                            CHaXDBSrv.Instance.InsertRecEx(sPipeIDThisValve, oRec, oTable);
                                        }
                                    }
                                }
                            }
                        }
                    } while (oTableUDFValve.RecSkip(1, 1));
                }

                returnValue = true;
            }
            finally
            {
                // Runs on every return path, including the early false returns inside try, so no
                // table stays open.
                if (oTableALink != null)
                    oTableALink.Reset();
                oTableALink = null;

                if (oTableInfoCloseVlv != null)
                    oTableInfoCloseVlv.Reset();
                oTableInfoCloseVlv = null;

                if (oTable != null)
                    oTable.Reset();
                oTable = null;

                if (oTableUDFValve != null)
                    oTableUDFValve.Reset();
                oTableUDFValve = null;
            }

            return returnValue;
        }

        /// <summary>
        /// Checks one pipe against the active-link table and opens and resets that table itself. It
        /// returns true when the table cannot be opened.
        /// </summary>
        private static bool IsActivePipe(ref string sPipeID)
        {
            bool returnValue = false;
            returnValue = true;

            // Check if it is full network
            bool bIsFullNetwork = false;
            bIsFullNetwork = CHaFacilityDomainSrv.Instance.IsFullNetwork();

            // Only check active status if it is not full network file
            XDBTable oTableALink = null;
            if (!bIsFullNetwork)
            {
                oTableALink = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoALink);
                if (oTableALink == null)
                    return returnValue;
            }

            returnValue = IsActivePipeEx(sPipeID, bIsFullNetwork, oTableALink);

            if (oTableALink != null)
                oTableALink.Reset();
            oTableALink = null;

            return returnValue;
        }

        /// <summary>
        /// Returns true at once for a full network; otherwise the pipe must be found by key 1 in
        /// oTableALink, which therefore must be open when bIsFullNetwork is false. A pipe that is
        /// not found gives a warning on both the log and the screen and returns false.
        /// </summary>
        private static bool IsActivePipeEx(string sPipeID, bool bIsFullNetwork, XDBTable oTableALink)
        {
            bool returnValue = false;
            returnValue = true;

            // Only check active status if it is not full network file
            if (bIsFullNetwork)
                return returnValue;

            returnValue = oTableALink.RecSeek(sPipeID, 1);
            if (!returnValue)
            {
                Obvebex.Common.Core.CMsgSrv.SysMsg(Properties.Resources.STR_PIPE +
                    sPipeID + Properties.Resources.STR_IS_INACTIVE, MsgType.smMsgWarning, MsgPlace.smMsgLnBoth, MsgBoxStyle.ApplicationModal, false, true);
            }
            return returnValue;
        }

        /// <summary>
        /// Rewrites the pipe-status table using network links rather than valve records. Any link
        /// other than sPipeID and sPipe2 is recorded as closed when its FROM node or its TO node is
        /// a key in the closed-valve table. The geometry parameters take no part in this. Return
        /// values follow the same rules as GetUDFClosePipes.
        /// </summary>
        public static bool GetUDFClosePipes2(ArcGIS.Desktop.Mapping.Map pMap, string sPipeID, Geometry pPipe1, Geometry pPipe2, string sPipe2)
        {
            bool returnValue = false;
            returnValue = false;

            XDBTable oTablePI = null;
            XDBTable oTableInfoCloseVlv = null;
            XDBTable oTablePiStatus = null;
            XDBTable oTableALink = null;

            try
            {
                oTablePiStatus = OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoPiStatus);
                if (oTablePiStatus == null)
                    return false;

                HnRecord oRec = new HnRecord();
                if (!oTablePiStatus.BlankRecord(oRec))
                    return false;

                // Emptied before any other check, so a run with no closed valves leaves an empty
                // status table and returns true.
                oTablePiStatus.Zap(1, 0);

                oTableInfoCloseVlv = OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoCloseVlv);
                if (oTableInfoCloseVlv == null)
                {
                    if (oTablePiStatus != null)
                        oTablePiStatus.Reset();
                    return returnValue;
                }

                if (oTableInfoCloseVlv.RecCount(1) == 0)
                {
                    returnValue = true;
                    if (oTableInfoCloseVlv != null)
                        oTableInfoCloseVlv.Reset();
                    oTableInfoCloseVlv = null;
                    return returnValue;
                }

                oTablePI = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoLink);
                if (oTablePI == null)
                    return false;

                int nFromFld = 0;
                nFromFld = oTablePI.FindField("FROM");
                if (nFromFld < 1)
                    return false;

                int nToFld = 0;
                nToFld = oTablePI.FindField("TO");
                if (nToFld < 1)
                    return false;

                bool bIsFullNetwork = false;
                bIsFullNetwork = CHaFacilityDomainSrv.Instance.IsFullNetwork();

                // Only check active status if it is not full network file
                if (!bIsFullNetwork)
                {
                    oTableALink = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoALink);
                    if (oTableALink == null)
                        return returnValue;
                }

                HnField oFld = new HnField();
                string sPipeIDThisValve = "";
                string sFromNode = "";
                string sToNode = "";

                // Fill in closed pipes
                oRec.Item(2).Value = 0;
                if (oTablePI.RecTop(1))
                {
                    do
                    {
                        if (oTablePI.FetchField(1, oFld, false))
                        {
                            sPipeIDThisValve = CHaStrHandle.StrTrim(oFld.Value);
                            // The two split pipes are left out here; only the other links are
                            // checked.
                            if ((sPipeIDThisValve != sPipeID) && (sPipeIDThisValve != sPipe2))
                            {
                                oTablePI.FetchField(nFromFld, oFld, false);
                                sFromNode = CHaStrHandle.StrTrim(oFld.Value);
                                // The FROM node is checked first; TO is read only when FROM is not
                                // closed, so each link is inserted at most once in a pass.
                                if (oTableInfoCloseVlv.RecSeek(sFromNode, 1))
                                {
                                    // An inactive link with a closed end stops the pass with false
                                    // after the warning from IsActivePipeEx.
                                    if (!IsActivePipeEx(sPipeIDThisValve, bIsFullNetwork, oTableALink))
                                        return returnValue;

                                    CHaXDBSrv.Instance.InsertRecEx(sPipeIDThisValve, oRec, oTablePiStatus);
                                }
                                else
                                {
                                    oTablePI.FetchField(nToFld, oFld, false);
                                    sToNode = CHaStrHandle.StrTrim(oFld.Value);
                                    if (oTableInfoCloseVlv.RecSeek(sToNode, 1))
                                    {
                                        if (!IsActivePipeEx(sPipeIDThisValve, bIsFullNetwork, oTableALink))
                                            return returnValue;

                                        CHaXDBSrv.Instance.InsertRecEx(sPipeIDThisValve, oRec, oTablePiStatus);
                                    }
                                }
                            }
                        }
                    } while (oTablePI.RecSkip(1, 1));
                }

                returnValue = true;
            }
            finally
            {
                if (oTableALink != null)
                    oTableALink.Reset();
                oTableALink = null;

                if (oTableInfoCloseVlv != null)
                    oTableInfoCloseVlv.Reset();
                oTableInfoCloseVlv = null;

                if (oTablePiStatus != null)
                    oTablePiStatus.Reset();
                oTablePiStatus = null;

                if (oTablePI != null)
                    oTablePI.Reset();
                oTablePI = null;
            }

            return returnValue;
        }

        /// <summary>
        /// Returns sPipeID or sDummyPipeID, whichever part of the split pipe lies nearer the valve,
        /// with sPipeID winning ties. It returns an empty string when the map, the hydrant or valve
        /// geometry is missing, or when the split does not succeed.
        /// </summary>
        private static async Task<string> GetUDFSplitPipeID(ArcGIS.Desktop.Mapping.Map pMap, string sHydrantID, string sValveID, string sPipeID, string sDummyPipeID)
        {
            SplitPipeState e = new SplitPipeState();
            string returnValue = "";
            if (pMap == null)
                return returnValue;

            // hydrant geo
            e.pHydrantGeo = await GetUDFGeometryByID(pMap, UDFElmType.UDFTypeHydrant, sHydrantID);
            if (e.pHydrantGeo == null)
                return returnValue;

            // valve geo
            Geometry pValveGeo = await GetUDFGeometryByID(pMap, UDFElmType.UDFTypeValve, sValveID);
            if (pValveGeo == null)
                return returnValue;

            // pipe geo
            e.pPipeLine = await GetUDFGeometryByID(pMap, UDFElmType.UDFTypePipe, sPipeID);

            // split the pipe
            e.pPipe1 = null;
            // The output fields of the state object are cleared before the split, so a failed
            // split cannot leave values from an earlier run.
            e.pPipe2 = null;
            e.bSplitOK = false;

            // The split runs inside QueuedTask.Run, because ArcGIS Pro geometry and data work has
            // to happen on its worker thread; the results are read back from e afterwards.
            await QueuedTask.Run(e.SplitPipe);

            if (!e.bSplitOK)
                return returnValue;

            // Example: the valve is 2 from pPipe1 and 7 from pPipe2, so sPipeID is returned; at 7
            // and 2, sDummyPipeID is returned.
            if (CHaCommonMapUtl.GetDistance(e.pPipe1, pValveGeo) <= CHaCommonMapUtl.GetDistance(e.pPipe2, pValveGeo))
            {
                returnValue = sPipeID;
            }
            else
            {
                returnValue = sDummyPipeID;
            }
            return returnValue;
        }


        /// <summary>
        /// Finds the first feature on the UDF layer for nElmType whose ID field equals sID and
        /// returns its shape. It returns null when the layer, the cursor or the feature is missing,
        /// or on any exception.
        /// </summary>
        public static async Task<Geometry> GetUDFGeometryByID(ArcGIS.Desktop.Mapping.Map pMap, UDFElmType nElmType, string sID)
        {
            try
            {
                FeatureLayer pFeatLayer = await GetUDFLayer(pMap, nElmType) as FeatureLayer;
                if (pFeatLayer == null)
                    return null;

                FeatureClass pFeatureClass = await CHaLayerSrv.GetFeatureClass(pFeatLayer);

                string strWhere = "";
                strWhere = GetUDFFieldName(nElmType);
                // Single quotes in the ID are doubled for the SQL literal; for example, O'Neil
                // becomes 'O''Neil'. A null ID gives an empty literal.
                strWhere = strWhere + "='" + sID?.Replace("'", "''") + "'";

                RowCursor pFeatureCursor;
                pFeatureCursor = await CHaMapSelection.SearchFeatures(pFeatureClass, strWhere, "");
                if (pFeatureCursor == null)
                    return null;

                Row pRow;
                pRow = await CHaLayerSrv.GetFirstRow(pFeatureCursor);
                // Only the first matching row is used; any other rows with the same ID are
                // ignored.
                Feature pFeature = (Feature)pRow;
                if (pFeature == null)
                {
                    return null;
                }

                Geometry pReturnGeometry = null;

                // GetShape is called inside QueuedTask.Run, because ArcGIS Pro feature objects
                // must be read on its worker thread.
                await QueuedTask.Run(() =>
                {
                    pReturnGeometry = pFeature.GetShape();
                });

                if (pFeatureCursor != null)
                    pFeatureCursor.Dispose();

                return pReturnGeometry;
            }
            catch { }
            return null;
        }
        /// <summary>
        /// Rewrites the output-link table from the comma-separated sTargetPipes, then adds each
        /// non-empty ID among sPipeID, sDumyPipe1, sPipe2 and sDumyPipe2. It returns false only
        /// when the table cannot be opened or a blank record cannot be made.
        /// </summary>
        public static bool GetTargetPipes(string sTargetPipes, string sPipeID, string sDumyPipe1, string sPipe2, string sDumyPipe2)
        {
            bool returnValue = false;
            returnValue = false;

            XDBTable oTable = null;
            oTable = OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoOutLink);
            if (oTable == null)
                return returnValue;

            // The table is emptied first, so the rows always reflect only this call.
            oTable.Zap(1, 0);
            HnRecord oRec = new HnRecord();
            if (!oTable.BlankRecord(oRec))
            {
                oTable.Reset();
                return returnValue;
            }
            string sTmp = "";
            string sLink = "";
            CHaStrHandle oStrTmp = new CHaStrHandle();

            sTmp = sTargetPipes;
            while (sTmp.Length > 0)
            {
                // Example: "P1,,P2" appends P1 and P2 in field 1; the empty token between them is
                // skipped.
                sLink = oStrTmp.GetFirstToken(sTmp, ",");
                if (sLink.Length > 0)
                {
                    oRec.Item(1).Value = sLink;
                    oTable.AppendRecord(oRec, true, true);
                }
                sTmp = oStrTmp.AfterFirstToken(sTmp, ",");
            }

            // The four named IDs go through InsertRecEx keyed by their own ID, unlike the plain
            // appends used for the list above.
            if (sPipeID.Length > 0)
            {
                oRec.Item(1).Value = sPipeID;
                CHaXDBSrv.Instance.InsertRecEx(sPipeID, oRec, oTable);
            }


            if (sDumyPipe1.Length > 0)
            {
                oRec.Item(1).Value = sDumyPipe1;
                CHaXDBSrv.Instance.InsertRecEx(sDumyPipe1, oRec, oTable);
            }

            if (sPipe2.Length > 0)
            {
                oRec.Item(1).Value = sPipe2;
                CHaXDBSrv.Instance.InsertRecEx(sPipe2, oRec, oTable);
            }

            if (sDumyPipe2.Length > 0)
            {
                oRec.Item(1).Value = sDumyPipe2;
                CHaXDBSrv.Instance.InsertRecEx(sDumyPipe2, oRec, oTable);
            }

            if (oTable != null)
                oTable.Reset();
            oTable = null;
            returnValue = true;

            return returnValue;
        }
    }
}
