/*
 * Runs one numbered step of a zone's UDF sequence from start to finish. It reads the step's
 * record, keyed by zone and step, and loads one or two hydrants with their host pipes, or with
 * their single connecting links in junction mode. It then derives lengths and elevations for
 * FillHydrantData and FillHydrant2Data and prepares valves and target pipes for the HxDll engine.
 * Hx_UnitFlushRun must come after Hx_UnitFlushInit and before Hx_UnitFlushTerminate, and this
 * method makes the init and terminate calls only when bInitUDF is set. After the run it writes the
 * PRE_CLOSEV field back into the same sequence record, fills the output shapefile and can redraw
 * the map. Five table handles are shared across the method and released either part-way through or
 * in the finally block.
 */
#pragma warning disable CS0653

using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Forms;

using ArcGIS.Core.Data;
using ArcGIS.Core.Geometry;
using ArcGIS.Core.CIM;
using ArcGIS.Desktop.Editing;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;

using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.DataAccess;
using Obvebex.HaTools;

using ZentaRio.Common;

namespace NorvaTix.HaUDFSrv;

public partial class mdlHaUDFSrv
{
    /// <summary>
    /// Run a single UDF sequence.
    /// </summary>
    public static async System.Threading.Tasks.Task<bool> RunSequence(
        string sZone,
        int nStep,
        bool bInitUDF,
        double rMinVelocity,
        double rMinPress,
        double rChkPress,
        string sSelSetID,
        CHaMsgInfo.MsgPlace nMsgPlace,
        bool bDrawGraph,
        bool bTextReport,
        double rMaxPress = 0,
        double rMaxVelocity = 0)
    {
        // The result stays false until the last statement of the try block. Every early return
        // before that point, and the catch block, therefore report failure to the caller.
        bool functionReturnValue = false;
        // The table handles are declared outside the try so the finally block can reset any of
        // them still held, whichever path leaves the method.
        XDBTable oTableJunction = null;
        XDBTable oTablePipeHyd = null;
        XDBTable oTableLink = null;
        XDBTable oTableUDFHydr = null;
        XDBTable oTable = null;

        try
        {
            functionReturnValue = false;

            // Without a focus map no geometry can be fetched or drawn, so the step ends with false
            // before any table is opened.
            Map? pMap = ZentaRio.HaMapSrv.CHaMapSrv.Instance.GetAoFocusMap();
            if (pMap is null)
                return functionReturnValue;

            // The returned settings drive three choices below: junction or split mode, which valve
            // search is used, and whether the dechlorination minor loss is added. A null result
            // stops the step.
            CHaUDFInfo? oUDFInfo = GetUDFInfo();
            if (oUDFInfo is null)
                return functionReturnValue;

            bool bJunctionHydrant = oUDFInfo.m_bJunctionHydrant;

            // This sequence table stays open for the whole method, because the record sought here
            // is fetched again and updated after the engine run.
            oTable = OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFSeq);
            if (oTable is null)
                return functionReturnValue;

            // pHandle is used only to parse MIN_TIME. oRec is a single record buffer reused for
            // every seek that follows, which is why each later seek first calls oRec.Reset().
            var pHandle = new CHaStrHandle();
            HnRecord oRec = new HnRecord();
            // The sequence key is the zone and step joined by an underscore, so zone "Z1" step 3
            // seeks "Z1_3".
            if (!oTable.SeekRecord(sZone + "_" + nStep.ToString(), oRec, DBConst.XDBRecAccept.DBREC_ACCEPT_TRUE))
            {
                // The step number is appended to the resource text, so the message names the step
                // that could not be found.
                CMsgSrv.SysMsg(
                    Properties.Resources.STR_COULD_NOT_FIND_SEQUENCE_INFORMATION + nStep + ".",
                    CHaMsgInfo.MsgType.HA_MSGINFO_ERROR, nMsgPlace,
                    Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal);
                return functionReturnValue;
            }

            // FindField is treated as returning a positive index when the field exists. Every
            // optional field is read only when i > 0, so a missing field keeps the default set
            // just before it.
            int i = 0;
            double rDuration = 0;
            // Duration defaults to 0 when the field is absent. It is passed to both hydrant-fill
            // calls and to the output writer.
            i = oRec.FindField("DURATION");
            if (i > 0)
                rDuration = oRec.Item(i).ToDouble;

            // TurnOver
            double rTurnOver = 0;
            // Turnover stays 0 when MIN_TIME is 1; otherwise it is taken from the step's LENGTH
            // field.
            rTurnOver = 0;
            // MIN_TIME is text that is trimmed and then parsed, so a value such as " 1 " still
            // counts as 1 and keeps turnover at 0.
            int nMinTime = 0;
            i = oRec.FindField("MIN_TIME");
            if (i > 0)
                nMinTime = pHandle.Str2Lng(CHaStrHandle.StrTrim(oRec.Item(i).Value));
            if (nMinTime != 1)
            {
                i = oRec.FindField("LENGTH");
                if (i > 0)
                    rTurnOver = oRec.Item(i).ToDouble;
            }

            // Closed Valves
            string sZoneValves = "";
            // The zone's valve string is used twice: to build the pre-run closed-valve list, and
            // as the last argument to DrawUDFMap.
            sZoneValves = GetZoneValves(sZone);

            // Hydrant
            string sHydrant1 = "";
            string sHydrant2 = "";
            // HYDRANT1 is required. An empty or missing value ends the step with an error that
            // names the step.
            i = oRec.FindField("HYDRANT1");
            if (i > 0)
                sHydrant1 = CHaStrHandle.StrTrim(oRec.Item(i).Value);
            if (sHydrant1.Length < 1)
            {
                CMsgSrv.SysMsg(
                    Properties.Resources.STR_THE_PRIMARY_HYDRANT_IS_EMPTY_AT + nStep + ".",
                    CHaMsgInfo.MsgType.HA_MSGINFO_ERROR, nMsgPlace,
                    Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal);
                return functionReturnValue;
            }

            // Multiplier
            double rEmitMult = 1.0;
            // EMIT_MULT scales the primary hydrant's flow coefficient. It defaults to 1.0 when the
            // field is missing.
            i = oRec.FindField("EMIT_MULT");
            if (i > 0)
                rEmitMult = oRec.Item(i).ToDouble;
            // A zero, negative or blank multiplier falls back to 1.0, so the hydrant's flow
            // coefficient is never scaled to zero.
            if (rEmitMult <= 0)
                rEmitMult = 1.0;

            // HYDRANT2 is optional. When it stays empty the step runs with one hydrant, and every
            // later secondary block is skipped by its Length test.
            i = oRec.FindField("HYDRANT2");
            if (i > 0)
                sHydrant2 = CHaStrHandle.StrTrim(oRec.Item(i).Value);

            // Both hydrants must differ. This cannot fire for a single-hydrant step because the
            // primary hydrant was already checked to be non-empty.
            if (sHydrant1 == sHydrant2)
            {
                CMsgSrv.SysMsg(
                    Properties.Resources.STR_THE_PRIMARY_HYDRANT_AND_THE_SECONDARY + nStep + ".",
                    CHaMsgInfo.MsgType.HA_MSGINFO_ERROR, nMsgPlace,
                    Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal);
                return functionReturnValue;
            }

            // The secondary multiplier follows the same rule as the primary: missing, zero or
            // negative values all become 1.0.
            double rEmit2Mult = 1.0;
            i = oRec.FindField("EMIT_MULT2");
            if (i > 0)
                rEmit2Mult = oRec.Item(i).ToDouble;
            if (rEmit2Mult <= 0)
                rEmit2Mult = 1.0;

            // The start time is kept as trimmed text and passed unchanged as the first argument of
            // Hx_UnitFlushRun.
            string sTime = "";
            i = oRec.FindField("START_TIME");
            if (i > 0)
                sTime = CHaStrHandle.StrTrim(oRec.Item(i).Value);

            // The combined pipe list goes to GetTargetPipes together with the host pipe IDs.
            string sTargetPipes = "";
            i = oRec.FindField("PIPES");
            if (i > 0)
                sTargetPipes = CHaStrHandle.StrTrim(oRec.Item(i).Value);

            // PIPES2 is appended directly with no separator, so the two fields are read as one
            // continuous list.
            i = oRec.FindField("PIPES2");
            if (i > 0)
                sTargetPipes = sTargetPipes + CHaStrHandle.StrTrim(oRec.Item(i).Value);

            // Hydrant data
            oTableUDFHydr = OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFHydr);
            // These four opens return false without a message of their own. The finally block then
            // resets whichever tables did open.
            if (oTableUDFHydr is null)
                return false;

            // The link table gives the host pipe's FROM and TO node IDs in split mode. In junction
            // mode it is queried for the one link attached to the hydrant node.
            oTableLink = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoLink);
            if (oTableLink is null)
                return false;

            // The junction table supplies node elevations: host-pipe end elevations in split mode,
            // and the hydrant node's own elevation in junction mode.
            oTableJunction = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoJunction);
            if (oTableJunction is null)
                return false;

            // The pipe hydraulic table supplies the modelled LENGTH in both modes, and ROUGHNESS
            // and DIAMETER in junction mode.
            oTablePipeHyd = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoPipeHyd);
            if (oTablePipeHyd is null)
                return false;

            if (oTableUDFHydr is null)
            {
                CMsgSrv.SysMsg(
                    Properties.Resources.STR_COULD_NOT_OPEN_TABLE_UDFHYDR,
                    CHaMsgInfo.MsgType.HA_MSGINFO_ERROR, nMsgPlace,
                    Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal);
                return false;
            }

            // oRec still holds the sequence record, so it is reset before the hydrant record is
            // sought into it.
            oRec.Reset();
            if (!oTableUDFHydr.SeekRecord(sHydrant1, oRec, DBConst.XDBRecAccept.DBREC_ACCEPT_TRUE))
            {
                CMsgSrv.SysMsg(
                    Properties.Resources.STR_COULD_NOT_LOCATE_HYDRANT_BLOWOFF + sHydrant1 + Properties.Resources.STR_RECORD,
                    CHaMsgInfo.MsgType.HA_MSGINFO_ERROR, nMsgPlace,
                    Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal);
                return false;
            }

            // Host Pipe
            string sPipeID = "";
            // These values come from the primary hydrant record. In junction mode the lateral
            // values are replaced further down by the link's own data and a fixed lateral length.
            double rFlowCoeff = 0;
            double rHydrantElv = 0;
            double rLatLen = 0;
            double rLatDia = 0;
            double rLatRough = 0;
            double rLatMinor = 0;
            bool bBlankElv = false;
            double rElv1;
            double rElv2;
            HnRecSet oSet = new HnRecSet();
            string sFromID = "";
            string sToID = "";

            // FLOW_COEFF is read in both modes before the branch, so the scaling below applies
            // whether the hydrant splits a pipe or sits on a node.
            i = oRec.FindField("FLOW_COEFF");
            if (i > 0)
                rFlowCoeff = oRec.Item(i).ToDouble;
            // The multiplier scales the coefficient before it goes to the engine, e.g. a
            // coefficient of 50 with a multiplier of 1.5 gives 75.
            rFlowCoeff = rFlowCoeff * rEmitMult;

            // In non-junction mode the hydrant sits on a host pipe and is modelled by splitting
            // it. In junction mode the hydrant is a model node, and its single connected link
            // serves as the lateral.
            if (!bJunctionHydrant)
            {
                // In split mode the hydrant record must name the pipe it sits on. Without it no
                // split or elevation interpolation is possible.
                i = oRec.FindField("PIPE_ID");
                if (i > 0)
                    sPipeID = CHaStrHandle.StrTrim(oRec.Item(i).Value);

                if (sPipeID.Length < 1)
                {
                    CMsgSrv.SysMsg(
                        Properties.Resources.STR_COULD_NOT_LOCATE_HYDRANT_BLOWOFF + sHydrant1 + Properties.Resources.STR_HOST_PIPE,
                        CHaMsgInfo.MsgType.HA_MSGINFO_ERROR, nMsgPlace,
                        Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal);
                    return functionReturnValue;
                }

                bBlankElv = false;
                // ELEVATION is read only in split mode. In junction mode the elevation comes from
                // the junction table instead.
                i = oRec.FindField("ELEVATION");
                if (i > 0)
                {
                    // A blank elevation is remembered rather than read as 0, so it can later be
                    // replaced with the elevation interpolated along the host pipe.
                    if (oRec.Item(i).m_bBlank)
                        bBlankElv = true;
                    else
                        rHydrantElv = oRec.Item(i).ToDouble;
                }

                // The lateral's length, diameter, roughness and minor loss are passed to
                // FillHydrantData; missing fields stay 0.
                i = oRec.FindField("LAT_LEN");
                if (i > 0)
                    rLatLen = oRec.Item(i).ToDouble;

                i = oRec.FindField("LAT_DIA");
                if (i > 0)
                    rLatDia = oRec.Item(i).ToDouble;

                i = oRec.FindField("LAT_ROUGH");
                if (i > 0)
                    rLatRough = oRec.Item(i).ToDouble;

                i = oRec.FindField("LAT_MINOR");
                if (i > 0)
                    rLatMinor = oRec.Item(i).ToDouble;

                // The hydrant fields are already copied into locals, so oRec can be reset and
                // reused for the host pipe's link record.
                oRec.Reset();
                if (!oTableLink.SeekRecord(sPipeID, oRec, DBConst.XDBRecAccept.DBREC_ACCEPT_TRUE))
                {
                    CMsgSrv.SysMsg(
                        Properties.Resources.STR_COULD_NOT_LOCATE_PIPE + sPipeID + Properties.Resources.STR_IN_GEOMETRY_TABLE,
                        CHaMsgInfo.MsgType.HA_MSGINFO_CRITICAL, CHaMsgInfo.MsgPlace.HA_MSGPLACE_BOTH,
                        Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal);
                    return false;
                }

                // The host pipe's end node IDs are kept for the junction-table elevation lookups
                // in the split branch.
                i = oRec.FindField("FROM");
                if (i > 0)
                    sFromID = CHaStrHandle.StrTrim(oRec.Item(i).Value);

                i = oRec.FindField("TO");
                if (i > 0)
                    sToID = CHaStrHandle.StrTrim(oRec.Item(i).Value);
            }
            else
            {
                // The query must return exactly one link. Zero links means an orphan node and more
                // than one means the node is not a dead end; both cases stop the step.
                int rcNode = oTableLink.Query("FROM= '" + sHydrant1 + " ' .or. TO= '" + sHydrant1 + " '", "ID", oSet, 1, true);
                if (rcNode < 1)
                {
                    CMsgSrv.SysMsg(
                        Properties.Resources.STR_HYDRANT_BLOWOFF + sHydrant1 + Properties.Resources.STR_IS_AN_OPHAN_NODE_IN_THE_MODEL,
                        CHaMsgInfo.MsgType.HA_MSGINFO_ERROR, nMsgPlace,
                        Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal);
                    return functionReturnValue;
                }
                if (rcNode > 1)
                {
                    CMsgSrv.SysMsg(
                        Properties.Resources.STR_HYDRANT_BLOWOFF + sHydrant1 + Properties.Resources.STR_IS_NOT_DEAD_END_JUNCTION_IN_THE_MODEL,
                        CHaMsgInfo.MsgType.HA_MSGINFO_ERROR, nMsgPlace,
                        Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal);
                    return functionReturnValue;
                }

                // Item(1) is the single record the query returned, and it replaces the oRec buffer
                // from here on.
                oRec = oSet.Item(1);
                // The first field of the returned record holds the link ID, because the query
                // selected only "ID".
                sPipeID = CHaStrHandle.StrTrim(oRec.Item(1).Value);
                if (sPipeID.Length < 1)
                {
                    CMsgSrv.SysMsg(
                        Properties.Resources.STR_COULD_NOT_LOCATE_LATERAL_FOR_HYDRANT + sHydrant1 + "'.",
                        CHaMsgInfo.MsgType.HA_MSGINFO_ERROR, nMsgPlace,
                        Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal);
                    return functionReturnValue;
                }

                // The FROM value read here decides the direction check in the junction branch
                // below, where the hydrant being the FROM node assigns the link to the second
                // piece.
                i = oRec.FindField("FROM");
                if (i > 0)
                    sFromID = CHaStrHandle.StrTrim(oRec.Item(i).Value);

                i = oRec.FindField("TO");
                if (i > 0)
                    sToID = CHaStrHandle.StrTrim(oRec.Item(i).Value);
            }

            // Runs for both modes. It takes the ID by ref, so it may change sPipeID before that ID
            // is used in the geometry and table lookups below.
            if (!IsActivePipe(ref sPipeID))
                return functionReturnValue;

            // Hydrant 2
            string sPipe2 = "";
            // The secondary values keep these defaults unless HYDRANT2 is set. The endpoint pair
            // starts as a copy of the primary pair.
            double rFlowCoeff2 = 0;
            double rHydrantElv2 = 0;
            double rLatLen2 = 0;
            double rLatDia2 = 0;
            double rLatRough2 = 0;
            double rLatMinor2 = 0;
            bool bBlankElv2 = false;
            string sFromID2 = sFromID;
            string sToID2 = sToID;

            // With no secondary hydrant, sPipe2 stays empty and pHydrant2Geo stays null, and both
            // are passed on in that state to the valve search, the target pipes and the output.
            if (sHydrant2.Length > 0)
            {
                oRec.Reset();
                // A missing secondary hydrant record stops the step in both modes.
                var bRecSeek2 = oTableUDFHydr.SeekRecord(sHydrant2, oRec, DBConst.XDBRecAccept.DBREC_ACCEPT_TRUE);
                if (!bRecSeek2)
                {
                    CMsgSrv.SysMsg(
                        Properties.Resources.STR_COULD_NOT_LOCATE_HYDRANT_BLOWOFF + sHydrant2 + Properties.Resources.STR_RECORD,
                        CHaMsgInfo.MsgType.HA_MSGINFO_ERROR, nMsgPlace,
                        Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal);
                    return functionReturnValue;
                }

                // The secondary coefficient is scaled by its own multiplier, e.g. a coefficient of
                // 40 with EMIT_MULT2 of 2 gives 80.
                i = oRec.FindField("FLOW_COEFF");
                if (i > 0)
                    rFlowCoeff2 = oRec.Item(i).ToDouble;
                rFlowCoeff2 = rFlowCoeff2 * rEmit2Mult;

                if (!bJunctionHydrant)
                {
                    // Same split-mode reads as for the primary hydrant, stored in the secondary
                    // variables.
                    i = oRec.FindField("PIPE_ID");
                    if (i > 0)
                        sPipe2 = CHaStrHandle.StrTrim(oRec.Item(i).Value);

                    if (sPipe2.Length < 1)
                    {
                        CMsgSrv.SysMsg(
                            Properties.Resources.STR_COULD_NOT_LOCATE_HYDRANT_BLOWOFF + sHydrant2 + Properties.Resources.STR_HOST_PIPE,
                            CHaMsgInfo.MsgType.HA_MSGINFO_ERROR, nMsgPlace,
                            Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal);
                        return functionReturnValue;
                    }

                    bBlankElv2 = false;
                    i = oRec.FindField("ELEVATION");
                    if (i > 0)
                    {
                        // A blank secondary elevation is flagged in the same way, so it can later
                        // take the value interpolated along the secondary host pipe.
                        if (oRec.Item(i).m_bBlank)
                            bBlankElv2 = true;
                        else
                            rHydrantElv2 = oRec.Item(i).ToDouble;
                    }

                    i = oRec.FindField("LAT_LEN");
                    if (i > 0)
                        rLatLen2 = oRec.Item(i).ToDouble;

                    i = oRec.FindField("LAT_DIA");
                    if (i > 0)
                        rLatDia2 = oRec.Item(i).ToDouble;

                    i = oRec.FindField("LAT_ROUGH");
                    if (i > 0)
                        rLatRough2 = oRec.Item(i).ToDouble;

                    i = oRec.FindField("LAT_MINOR");
                    if (i > 0)
                        rLatMinor2 = oRec.Item(i).ToDouble;

                    oRec.Reset();
                    // When both hydrants share one host pipe, the primary pipe's endpoints serve
                    // the secondary hydrant too. Otherwise the secondary pipe's endpoints are read
                    // into their own pair, so the primary pair stays intact.
                    if (sPipeID != sPipe2)
                    {
                        if (!oTableLink.SeekRecord(sPipe2, oRec, DBConst.XDBRecAccept.DBREC_ACCEPT_TRUE))
                        {
                            CMsgSrv.SysMsg(
                                Properties.Resources.STR_COULD_NOT_LOCATE_PIPE + sPipe2 + Properties.Resources.STR_IN_GEOMETRY_TABLE,
                                CHaMsgInfo.MsgType.HA_MSGINFO_CRITICAL, CHaMsgInfo.MsgPlace.HA_MSGPLACE_BOTH,
                                Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal);
                            return false;
                        }

                        i = oRec.FindField("FROM");
                        if (i > 0)
                            sFromID2 = CHaStrHandle.StrTrim(oRec.Item(i).Value);

                        i = oRec.FindField("TO");
                        if (i > 0)
                            sToID2 = CHaStrHandle.StrTrim(oRec.Item(i).Value);
                    }
                }
                else
                {
                    // Both buffers still hold the primary hydrant's query result, so they are
                    // reset before the secondary query fills them.
                    oRec.Reset();
                    oSet.Reset();
                    // The same exactly-one-link rule applies to the secondary hydrant node: no
                    // link and several links each stop the step.
                    int rcNode = oTableLink.Query("FROM= '" + sHydrant2 + " ' .or. TO= '" + sHydrant2 + " '", "ID", oSet, 1, true);
                    if (rcNode < 1)
                    {
                        CMsgSrv.SysMsg(
                            Properties.Resources.STR_HYDRANT_BLOWOFF + sHydrant2 + Properties.Resources.STR_IS_AN_OPHAN_NODE_IN_THE_MODEL,
                            CHaMsgInfo.MsgType.HA_MSGINFO_ERROR, nMsgPlace,
                            Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal);
                        return functionReturnValue;
                    }
                    if (rcNode > 1)
                    {
                        CMsgSrv.SysMsg(
                            Properties.Resources.STR_HYDRANT_BLOWOFF + sHydrant2 + Properties.Resources.STR_IS_NOT_DEAD_END_JUNCTION_IN_THE_MODEL,
                            CHaMsgInfo.MsgType.HA_MSGINFO_ERROR, nMsgPlace,
                            Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal);
                        return functionReturnValue;
                    }

                    oRec = oSet.Item(1);
                    // As for the primary hydrant, the first field of the returned record is taken
                    // as the link ID.
                    sPipe2 = CHaStrHandle.StrTrim(oRec.Item(1).Value);
                    if (sPipe2.Length < 1)
                    {
                        CMsgSrv.SysMsg(
                            Properties.Resources.STR_COULD_NOT_LOCATE_LATERAL_FOR_HYDRANT + sHydrant2 + "'.",
                            CHaMsgInfo.MsgType.HA_MSGINFO_ERROR, nMsgPlace,
                            Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal);
                        return functionReturnValue;
                    }

                    // sFromID2 feeds the junction-mode direction check for the secondary link.
                    i = oRec.FindField("FROM");
                    if (i > 0)
                        sFromID2 = CHaStrHandle.StrTrim(oRec.Item(i).Value);
                }

                // The secondary ID also passes through IsActivePipe by ref before it is used for
                // geometry and table lookups.
                if (!IsActivePipe(ref sPipe2))
                    return functionReturnValue;
            }

            // The hydrant table is released here once both hydrants are read, and nulled so the
            // finally block does not reset it a second time.
            if (oTableUDFHydr is not null)
                oTableUDFHydr.Reset();
            // Nulling the handle after the reset is what makes the finally block skip this table.
            oTableUDFHydr = null;

            // Get Host Pipes
            ArcGIS.Core.Geometry.Polyline? pPipeLine = null;
            ArcGIS.Core.Geometry.Polyline? pPipeLine2 = null;

            // The host pipe is fetched by the ID that IsActivePipe may have changed. Anything
            // other than a Polyline stops the step.
            Geometry pGeo = await GetUDFGeometryByID(pMap, UDFElmType.UDFTypePipe, sPipeID);
            pPipeLine = pGeo as ArcGIS.Core.Geometry.Polyline;
            if (pPipeLine is null)
            {
                CMsgSrv.SysMsg(
                    Properties.Resources.STR_COULD_NOT_LOCATE_HOST_PIPE + sPipeID + Properties.Resources.STR_AT_SEQUENCE + nStep + ".",
                    CHaMsgInfo.MsgType.HA_MSGINFO_ERROR, nMsgPlace,
                    Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal);
                return functionReturnValue;
            }

            // Set Hydrant Pointer
            pGeo = await GetUDFGeometryByID(pMap, UDFElmType.UDFTypeHydrant, sHydrant1);
            // The hydrant must come back as a MapPoint, because the split calls cut the host
            // polyline at this point.
            ArcGIS.Core.Geometry.MapPoint? pHydrant1Geo = pGeo as ArcGIS.Core.Geometry.MapPoint;
            if (pHydrant1Geo is null)
            {
                CMsgSrv.SysMsg(
                    Properties.Resources.STR_COULD_NOT_LOCATE_HYDRANT_BLOWOFF1 + sHydrant1 + Properties.Resources.STR_AT_SEQUENCE + nStep + ".",
                    CHaMsgInfo.MsgType.HA_MSGINFO_ERROR, nMsgPlace,
                    Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal);
                return functionReturnValue;
            }

            // Stays null for a single-hydrant step. The output writer receives it as null in that
            // case.
            ArcGIS.Core.Geometry.MapPoint? pHydrant2Geo = null;
            if (sHydrant2.Length > 0)
            {
                pGeo = await GetUDFGeometryByID(pMap, UDFElmType.UDFTypeHydrant, sHydrant2);
                pHydrant2Geo = pGeo as ArcGIS.Core.Geometry.MapPoint;
                if (pHydrant2Geo is null)
                {
                    CMsgSrv.SysMsg(
                        Properties.Resources.STR_COULD_NOT_LOCATE_HYDRANT_BLOWOFF1 + sHydrant2 + Properties.Resources.STR_AT_SEQUENCE + nStep + ".",
                        CHaMsgInfo.MsgType.HA_MSGINFO_ERROR, nMsgPlace,
                        Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal);
                    return functionReturnValue;
                }

                // When both hydrants share a host pipe, the same polyline is reused so both splits
                // work on one geometry.
                if (sPipeID == sPipe2)
                {
                    pPipeLine2 = pPipeLine;
                }
                else
                {
                    // A separate secondary host pipe gets its own geometry, which must also be a
                    // Polyline.
                    pGeo = await GetUDFGeometryByID(pMap, UDFElmType.UDFTypePipe, sPipe2);
                    pPipeLine2 = pGeo as ArcGIS.Core.Geometry.Polyline;
                    if (pPipeLine2 is null)
                    {
                        CMsgSrv.SysMsg(
                            Properties.Resources.STR_COULD_NOT_LOCATE_HOST_PIPE + sPipe2 + Properties.Resources.STR_AT_SEQUENCE + nStep + ".",
                            CHaMsgInfo.MsgType.HA_MSGINFO_ERROR, nMsgPlace,
                            Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal);
                        return functionReturnValue;
                    }
                }
            }

            // Only needed in spliting hydrant case
            ArcGIS.Core.Geometry.Polyline? pPipe1 = null;
            // pPipe1 to pPipe4 are the final pieces passed to the valve search and the output
            // writer. In junction mode they hold the whole link or null instead of split pieces.
            ArcGIS.Core.Geometry.Polyline? pPipe2 = null;
            ArcGIS.Core.Geometry.Polyline? pPipe3 = null;
            ArcGIS.Core.Geometry.Polyline? pPipe4 = null;

            // pSeg1 to pSeg4 are ref buffers filled by the split calls and then copied into the
            // named pieces.
            ArcGIS.Core.Geometry.Polyline? pSeg1 = null;
            ArcGIS.Core.Geometry.Polyline? pSeg2 = null;
            ArcGIS.Core.Geometry.Polyline? pSeg3 = null;
            ArcGIS.Core.Geometry.Polyline? pSeg4 = null;

            // The end elevations start at 0, so an end node with no junction record or no
            // elevation contributes 0 to the interpolation.
            double rElv = 0;
            rElv1 = 0;
            rElv2 = 0;
            // oFld is the field buffer that FetchField fills for each elevation lookup.
            HnField oFld = new HnField();

            double rLen;
            rLen = 0;

            double rRatio;
            rRatio = 0;

            if (!bJunctionHydrant)
            {
                // Split Pipe1
                bool bSplitOK = false;
                // The split runs on the ArcGIS Pro main CIM thread through QueuedTask, as the SDK
                // requires for geometry and geodatabase work.
                await ArcGIS.Desktop.Framework.Threading.Tasks.QueuedTask.Run(() =>
                {
                    // The ref arguments let the lambda write the two pieces and the outcome flag
                    // back into the method's locals once the queued task finishes.
                    SplitPipeWithHydrant(pPipeLine, pHydrant1Geo, ref pSeg1, ref pSeg2, ref bSplitOK);
                });

                if (!bSplitOK)
                {
                    CMsgSrv.SysMsg(
                        Properties.Resources.STR_COULD_NOT_SPLIT_PIPE + sPipeID + "'.",
                        CHaMsgInfo.MsgType.HA_MSGINFO_CRITICAL, CHaMsgInfo.MsgPlace.HA_MSGPLACE_BOTH,
                        Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal);
                    return functionReturnValue;
                }

                // pPipe2 is the piece whose drawn length sets the ratio used for both the modelled
                // length and the elevation.
                pPipe1 = pSeg1;
                pPipe2 = pSeg2;

                // One empty side is allowed, for a hydrant at a pipe end. Both sides empty means
                // the split produced nothing usable.
                if (pPipe1 is null && pPipe2 is null)
                {
                    CMsgSrv.SysMsg(
                        Properties.Resources.STR_COULD_NOT_SPLIT_PIPE + sPipeID + "'.",
                        CHaMsgInfo.MsgType.HA_MSGINFO_CRITICAL, CHaMsgInfo.MsgPlace.HA_MSGPLACE_BOTH,
                        Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal);
                    return functionReturnValue;
                }

                // Set elevations
                i = oTableJunction.FindField("ELEVATION");
                if (i > 0)
                {
                    if (oTableJunction.RecSeek(sFromID, 1))
                    {
                        if (oTableJunction.FetchField(i, oFld, false))
                            rElv1 = oFld.ToDouble;
                    }
                    if (oTableJunction.RecSeek(sToID, 1))
                    {
                        if (oTableJunction.FetchField(i, oFld, false))
                            rElv2 = oFld.ToDouble;
                    }
                }

                // The host pipe's record in the hydraulic table is needed for its modelled LENGTH.
                // A missing record stops the step.
                oRec.Reset();
                if (!oTablePipeHyd.SeekRecord(sPipeID, oRec, DBConst.XDBRecAccept.DBREC_ACCEPT_TRUE))
                {
                    CMsgSrv.SysMsg(
                        Properties.Resources.STR_COULD_NOT_LOCATE_PIPE + sPipeID + Properties.Resources.STR_IN_MODELING_TABLE,
                        CHaMsgInfo.MsgType.HA_MSGINFO_CRITICAL, CHaMsgInfo.MsgPlace.HA_MSGPLACE_BOTH,
                        Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal);
                    return functionReturnValue;
                }

                // Get Elevation
                rLen = CHaGeometry.GetLineLen(pPipeLine);
                if (rLen != 0)
                    rRatio = CHaGeometry.GetLineLen(pPipe2) / rLen;

                // The clamp keeps the ratio strictly between 0 and 1. A hydrant exactly at an end,
                // which gives a ratio of 0 or 1, becomes 0.0001 or 0.9999, so neither side is
                // given zero length.
                if (rRatio <= 0)
                    rRatio = 0.0001;
                if (rRatio >= 1)
                    rRatio = 0.9999;

                i = oRec.FindField("LENGTH");
                // The model LENGTH field, not the drawn length, is scaled. For example, drawn 200,
                // piece 50 and LENGTH 400 give a ratio of 0.25 and a length of 100.
                if (i > 0)
                    rLen = oRec.Item(i).ToDouble * rRatio;

                // The modelled length is floored at 1.0, so a hydrant very near the pipe end still
                // gives a pipe of at least unit length.
                if (rLen < 1.0)
                    rLen = 1.0;

                // The elevation is interpolated linearly from the end-node elevations. With FROM
                // 100, TO 80 and a ratio of 0.25: 80 + 20 × 0.25 = 85.
                rElv = rElv2 + ((rElv1 - rElv2) * rRatio);

                // Only a blank hydrant elevation is replaced. An explicit value, even 0, is kept
                // while the connection elevation still uses the interpolated value.
                if (bBlankElv)
                    rHydrantElv = rElv;

                // When a dechlorination device is configured, its minor loss is added to the
                // lateral's own minor loss.
                if (!FillHydrantData(sPipeID, rLen, rMinPress, rFlowCoeff, rHydrantElv, rElv, rChkPress, rDuration, rLatLen, rLatDia, rLatRough,
                    oUDFInfo.m_bDechloDevice ? rLatMinor + oUDFInfo.m_rDechloMinorLoss : rLatMinor))
                {
                    CMsgSrv.SysMsg(
                        Properties.Resources.STR_COULD_NOT_POPULATE_HYDRANT + nStep + ".",
                        CHaMsgInfo.MsgType.HA_MSGINFO_CRITICAL, CHaMsgInfo.MsgPlace.HA_MSGPLACE_BOTH,
                        Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal);
                    return false;
                }

                // Split Pipe2
                ArcGIS.Core.Geometry.Polyline? pPipeLine43 = null;
                ArcGIS.Core.Geometry.Polyline? pPipeLine56 = null;
                ArcGIS.Core.Geometry.Polyline? pPipeLine78 = null;
                ArcGIS.Core.Geometry.Polyline? pPipeLine87 = null;

                if (sHydrant2.Length > 0)
                {
                    bool bSplitOK2 = false;
                    await ArcGIS.Desktop.Framework.Threading.Tasks.QueuedTask.Run(() =>
                    {
                        // The secondary split returns four pieces, so the second hydrant can be
                        // placed on a pipe that may already be split by the first.
                        SplitLineWithHydrant(pPipeLine, pPipeLine2, pHydrant1Geo, pHydrant2Geo, sPipeID, sPipe2, ref pSeg1, ref pSeg2, ref pSeg3, ref pSeg4, ref bSplitOK2);
                    });

                    // A failed secondary split names the secondary hydrant in the message rather
                    // than the pipe.
                    if (!bSplitOK2)
                    {
                        CMsgSrv.SysMsg(
                            Properties.Resources.STR_COULD_NOT_SPLIT_PIPE + sHydrant2 + "'.",
                            CHaMsgInfo.MsgType.HA_MSGINFO_CRITICAL, CHaMsgInfo.MsgPlace.HA_MSGPLACE_BOTH,
                            Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal);
                        return functionReturnValue;
                    }

                    // The segment buffers from the first split are overwritten here. Its pieces
                    // stay in pPipe1 and pPipe2 until the mapping below.
                    pPipeLine43 = pSeg1;
                    pPipeLine56 = pSeg2;
                    pPipeLine78 = pSeg3;
                    pPipeLine87 = pSeg4;

                    // As with the primary split, only the case where both of the first two pieces
                    // are empty is rejected.
                    if (pPipeLine43 is null && pPipeLine56 is null)
                    {
                        CMsgSrv.SysMsg(
                            Properties.Resources.STR_COULD_NOT_SPLIT_PIPE + sHydrant2 + "'.",
                            CHaMsgInfo.MsgType.HA_MSGINFO_CRITICAL, CHaMsgInfo.MsgPlace.HA_MSGPLACE_BOTH,
                            Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal);
                        return functionReturnValue;
                    }

                    // The secondary endpoints overwrite the end elevations. If a seek or fetch
                    // fails, the value from the primary lookup stays in place.
                    i = oTableJunction.FindField("ELEVATION");
                    if (i > 0)
                    {
                        if (oTableJunction.RecSeek(sFromID2, 1))
                        {
                            if (oTableJunction.FetchField(i, oFld, false))
                                rElv1 = oFld.ToDouble;
                        }
                        if (oTableJunction.RecSeek(sToID2, 1))
                        {
                            if (oTableJunction.FetchField(i, oFld, false))
                                rElv2 = oFld.ToDouble;
                        }
                    }

                    oRec.Reset();
                    // The secondary host pipe's modelled LENGTH comes from its own hydraulic
                    // record, which must exist.
                    if (!oTablePipeHyd.SeekRecord(sPipe2, oRec, DBConst.XDBRecAccept.DBREC_ACCEPT_TRUE))
                    {
                        CMsgSrv.SysMsg(
                            Properties.Resources.STR_COULD_NOT_LOCATE_PIPE + sPipe2 + Properties.Resources.STR_IN_MODELING_TABLE,
                            CHaMsgInfo.MsgType.HA_MSGINFO_CRITICAL, CHaMsgInfo.MsgPlace.HA_MSGPLACE_BOTH,
                            Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal);
                        return functionReturnValue;
                    }

                    // The drawn length of the secondary host pipe. For a shared pipe it is the
                    // same polyline as the primary.
                    rLen = CHaGeometry.GetLineLen(pPipeLine2);

                    // With a shared host pipe, the ratio depends on which side of the first split
                    // the second hydrant lies. Whichever first-split piece is nearer to it decides
                    // the formula.
                    if (sPipeID == sPipe2)
                    {
                        if (CHaCommonMapUtl.GetDistance(pHydrant2Geo, pPipe1) < CHaCommonMapUtl.GetDistance(pHydrant2Geo, pPipe2))
                        {
                            // Example: a shared pipe drawn at 200 with pieces 43 and 56 measuring
                            // 30 and 50 gives a ratio of (30 + 50) / 200 = 0.4.
                            if (rLen != 0)
                                rRatio = (CHaGeometry.GetLineLen(pPipeLine43) +
                                          CHaGeometry.GetLineLen(pPipeLine56)) / rLen;
                        }
                        else
                        {
                            if (rLen != 0)
                                rRatio = CHaGeometry.GetLineLen(pPipeLine78) / rLen;
                        }
                    }
                    else
                    {
                        // For a separate host pipe only piece 78 counts, e.g. 60 over a drawn
                        // length of 240 gives 0.25.
                        if (rLen != 0)
                            rRatio = CHaGeometry.GetLineLen(pPipeLine78) / rLen;
                    }

                    // With a shared pipe the pieces replace pPipe1..pPipe3. With separate pipes,
                    // pPipe1 and pPipe2 stay from the first split and the second pipe's pieces go
                    // to pPipe3 and pPipe4.
                    if (sPipeID == sPipe2)
                    {
                        pPipe1 = pPipeLine43;
                        pPipe2 = pPipeLine56;
                        pPipe3 = pPipeLine78;
                    }
                    else
                    {
                        pPipe3 = pPipeLine78;
                        pPipe4 = pPipeLine87;
                    }

                    // The same clamp as for the primary hydrant keeps the secondary ratio inside
                    // 0.0001 to 0.9999.
                    if (rRatio <= 0)
                        rRatio = 0.0001;
                    if (rRatio >= 1)
                        rRatio = 0.9999;

                    // Unlike the primary hydrant, this length has no 1.0 floor.
                    i = oRec.FindField("LENGTH");
                    if (i > 0)
                        rLen = oRec.Item(i).ToDouble * rRatio;

                    // Interpolated between the secondary pipe's end elevations with the secondary
                    // ratio, e.g. FROM 90, TO 70 and a ratio of 0.4 give 70 + 20 × 0.4 = 78.
                    rElv = rElv2 + ((rElv1 - rElv2) * rRatio);

                    if (bBlankElv2)
                        rHydrantElv2 = rElv;

                    // The secondary hydrant gets its own scaled coefficient, lateral values and
                    // the same optional dechlorination loss as the primary.
                    if (!FillHydrant2Data(sPipe2, rLen, rMinPress, rFlowCoeff2, rHydrantElv2, rElv, rChkPress, rDuration, rLatLen2, rLatDia2, rLatRough2,
                        oUDFInfo.m_bDechloDevice ? rLatMinor2 + oUDFInfo.m_rDechloMinorLoss : rLatMinor2))
                    {
                        CMsgSrv.SysMsg(
                            Properties.Resources.STR_COULD_NOT_POPULATE_THE_SECONDARY + nStep + ".",
                            CHaMsgInfo.MsgType.HA_MSGINFO_CRITICAL, CHaMsgInfo.MsgPlace.HA_MSGPLACE_BOTH,
                            Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal);
                        return false;
                    }
                }
            }
            else
            {
                // In junction mode the elevation is read from the hydrant's own junction record.
                // If the seek or fetch fails, it stays at 0.
                i = oTableJunction.FindField("ELEVATION");
                if (i > 0)
                {
                    if (oTableJunction.RecSeek(sHydrant1, 1))
                    {
                        if (oTableJunction.FetchField(i, oFld, false))
                            rHydrantElv = oFld.ToDouble;
                    }
                }
                // In junction mode the hydrant sits on its node, so the node elevation serves as
                // both the hydrant elevation and the connection elevation.
                rElv = rHydrantElv;

                oRec.Reset();
                // The connecting link's hydraulic record supplies the pipe length and the
                // lateral's roughness and diameter.
                if (!oTablePipeHyd.SeekRecord(sPipeID, oRec, DBConst.XDBRecAccept.DBREC_ACCEPT_TRUE))
                {
                    CMsgSrv.SysMsg(
                        Properties.Resources.STR_COULD_NOT_LOCATE_PIPE + sPipeID + Properties.Resources.STR_IN_MODELING_TABLE,
                        CHaMsgInfo.MsgType.HA_MSGINFO_CRITICAL, CHaMsgInfo.MsgPlace.HA_MSGPLACE_BOTH,
                        Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal);
                    return functionReturnValue;
                }

                // Set variables
                i = oRec.FindField("LENGTH");
                if (i > 0)
                    rLen = oRec.Item(i).ToDouble;

                i = oRec.FindField("ROUGHNESS");
                if (i > 0)
                    rLatRough = oRec.Item(i).ToDouble;

                i = oRec.FindField("DIAMETER");
                if (i > 0)
                    rLatDia = oRec.Item(i).ToDouble;

                // The lateral gets a length of 0.0001 and no minor loss of its own. Only the
                // dechlorination loss can still be added in the fill call.
                rLatLen = 0.0001;
                rLatMinor = 0;

                // Check direction
                if (sFromID == sHydrant1)
                {
                    // A hydrant at the FROM end puts the whole link in the second piece at 0.9999
                    // of its length. Otherwise it goes in the first piece at 0.0001. For LENGTH
                    // 120 these give 119.988 and 0.012.
                    pPipe1 = null;
                    pPipe2 = pPipeLine;
                    rLen = rLen * 0.9999;
                }
                else
                {
                    pPipe1 = pPipeLine;
                    pPipe2 = null;
                    rLen = rLen * 0.0001;
                }

                if (!FillHydrantData(sPipeID, rLen, rMinPress, rFlowCoeff, rHydrantElv, rElv, rChkPress, rDuration, rLatLen, rLatDia, rLatRough,
                    oUDFInfo.m_bDechloDevice ? rLatMinor + oUDFInfo.m_rDechloMinorLoss : rLatMinor))
                {
                    CMsgSrv.SysMsg(
                        Properties.Resources.STR_COULD_NOT_POPULATE_HYDRANT + nStep + ".",
                        CHaMsgInfo.MsgType.HA_MSGINFO_CRITICAL, CHaMsgInfo.MsgPlace.HA_MSGPLACE_BOTH,
                        Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal);
                    return false;
                }

                // Hydrant2
                if (sHydrant2.Length > 0)
                {
                    // rHydrantElv is reused for the secondary node. The primary value has already
                    // been passed to FillHydrantData above.
                    i = oTableJunction.FindField("ELEVATION");
                    if (i > 0)
                    {
                        if (oTableJunction.RecSeek(sHydrant2, 1))
                        {
                            if (oTableJunction.FetchField(i, oFld, false))
                                rHydrantElv = oFld.ToDouble;
                        }
                    }
                    rElv = rHydrantElv;

                    // The secondary link must have its own hydraulic record, and its values
                    // replace the primary link's in the shared locals.
                    oRec.Reset();
                    if (!oTablePipeHyd.SeekRecord(sPipe2, oRec, DBConst.XDBRecAccept.DBREC_ACCEPT_TRUE))
                    {
                        CMsgSrv.SysMsg(
                            Properties.Resources.STR_COULD_NOT_LOCATE_PIPE + sPipe2 + Properties.Resources.STR_IN_MODELING_TABLE,
                            CHaMsgInfo.MsgType.HA_MSGINFO_CRITICAL, CHaMsgInfo.MsgPlace.HA_MSGPLACE_BOTH,
                            Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal);
                        return functionReturnValue;
                    }

                    // Set variables
                    i = oRec.FindField("LENGTH");
                    if (i > 0)
                        rLen = oRec.Item(i).ToDouble;

                    i = oRec.FindField("ROUGHNESS");
                    if (i > 0)
                        rLatRough = oRec.Item(i).ToDouble;

                    i = oRec.FindField("DIAMETER");
                    if (i > 0)
                        rLatDia = oRec.Item(i).ToDouble;

                    rLatLen = 0.0001;
                    rLatMinor = 0;

                    // Check direction
                    if (sFromID2 == sHydrant2)
                    {
                        // The same direction rule applies to the secondary link, placing it in
                        // pPipe4 or pPipe3 with the matching length factor.
                        pPipe3 = null;
                        pPipe4 = pPipeLine2;
                        rLen = rLen * 0.9999;
                    }
                    else
                    {
                        pPipe3 = pPipeLine2;
                        pPipe4 = null;
                        rLen = rLen * 0.0001;
                    }

                    // Called with the reused elevation, lateral and length variables, which now
                    // hold the secondary link's values.
                    if (!FillHydrant2Data(sPipe2, rLen, rMinPress, rFlowCoeff2, rHydrantElv, rElv, rChkPress, rDuration, rLatLen, rLatDia, rLatRough,
                        oUDFInfo.m_bDechloDevice ? rLatMinor + oUDFInfo.m_rDechloMinorLoss : rLatMinor))
                    {
                        CMsgSrv.SysMsg(
                            Properties.Resources.STR_COULD_NOT_POPULATE_THE_SECONDARY + nStep + ".",
                            CHaMsgInfo.MsgType.HA_MSGINFO_CRITICAL, CHaMsgInfo.MsgPlace.HA_MSGPLACE_BOTH,
                            Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal);
                        return false;
                    }
                }
            }

            // The model tables are released before the engine run and nulled so the finally block
            // skips them.
            if (oTableLink is not null)
                oTableLink.Reset();
            // Nulling each handle after its reset keeps the finally block from resetting the same
            // table again.
            oTableLink = null;

            if (oTableJunction is not null)
                oTableJunction.Reset();
            oTableJunction = null;

            if (oTablePipeHyd is not null)
                oTablePipeHyd.Reset();
            oTablePipeHyd = null;

            // Get Pre-UDF Closed Valve List
            var oOpenValveList = new HnStrList();
            // The list filled here is kept until after the engine run, when GetClosedValves turns
            // it into the PRE_CLOSEV text.
            if (!GetUDFClosedValvesEx(sZone, nStep, sZoneValves, oOpenValveList))
            {
                CMsgSrv.SysMsg(
                    Properties.Resources.STR_COULD_NOT_GET_VALVE_STATUS + nStep + ".",
                    CHaMsgInfo.MsgType.HA_MSGINFO_ERROR, nMsgPlace,
                    Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal);
                return false;
            }

            // Get Boundary Valves
            bool bGetValve;
            // Valve option 0 uses the search that also takes the secondary pieces pPipe3 and
            // pPipe4. Any other option uses the simpler search without them.
            if (oUDFInfo.m_nValveOption == 0)
                bGetValve = await GetUDFClosePipes(pMap, sPipeID, pPipe1, pPipe2, sPipe2, pPipe3, pPipe4);
            else
                bGetValve = GetUDFClosePipes2(pMap, sPipeID, pPipe1, pPipe2, sPipe2);

            // A failure in either valve search stops the step before the engine is initialised or
            // run.
            if (!bGetValve)
            {
                CMsgSrv.SysMsg(
                    Properties.Resources.STR_COULD_NOT_GET_VALVE_ASSOCIATED_PIPE + nStep + ".",
                    CHaMsgInfo.MsgType.HA_MSGINFO_ERROR, nMsgPlace,
                    Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal);
                return false;
            }

            // Get Target Pipes
            if (!GetTargetPipes(sTargetPipes, sPipeID, DUMMY_PIPE1, sPipe2, DUMMY_PIPE2))
            {
                CMsgSrv.SysMsg(
                    Properties.Resources.STR_COULD_NOT_GET_TARGET_PIPE_INFORMATION + nStep + ".",
                    CHaMsgInfo.MsgType.HA_MSGINFO_ERROR, nMsgPlace,
                    Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal);
                return false;
            }

            // pErrMsg receives the engine's error text. The three larger buffers are filled by the
            // run and later handed to the output writer as strings.
            var pErrMsg = new System.Text.StringBuilder(255);
            var pErrMsg2 = new System.Text.StringBuilder(2000);
            var pErrMsg3 = new System.Text.StringBuilder(2000);
            var pErrMsg4 = new System.Text.StringBuilder(2000);
            string sErrMsg2 = "";
            string sErrMsg3 = "";
            string sErrMsg4 = "";
            int nRetVal = 0;
            int ret = 0;

            // The engine is initialised only when the caller asks. The matching terminate calls
            // below are also made only in that case, so a caller running several steps can share
            // one session.
            if (bInitUDF)
            {
                // The four string arguments are passed as they stand. A false result reports the
                // failure, adds the engine's own message when one is available, and stops the
                // step.
                if (!HxDll.IsHxfBool(HxDll.Hx_UnitFlushInit("HXUDF_DUMMY_H", "HXUDF_DUMMY_FIT", "HXUDF_DUMMY_PI", "HXUDF_DUMMY_LAT")))
                {
                    CMsgSrv.SysMsg(
                        Properties.Resources.STR_COULD_NOT_INITIALIZE_ENGINE_AT + nStep + ".",
                        CHaMsgInfo.MsgType.HA_MSGINFO_CRITICAL, CHaMsgInfo.MsgPlace.HA_MSGPLACE_BOTH,
                        Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal);

                    // The detail message is shown only when the engine reports that it could
                    // supply one.
                    if (HxDll.IsHxfBool(HxDll.Hx_UnitFlushGetErrorMessage(pErrMsg)))
                    {
                        CMsgSrv.SysMsg(pErrMsg.ToString(),
                                   CHaMsgInfo.MsgType.HA_MSGINFO_CRITICAL, CHaMsgInfo.MsgPlace.HA_MSGPLACE_BOTH,
                                   Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal);
                    }
                    return false;
                }
            }

            // Tells the engine how many hydrants flow in this step: 1 or 2.
            nRetVal = 1;
            if (sHydrant2.Length > 0)
            {
                nRetVal = 2;
            }

            // The run receives the start time, hydrant count, pressure limits, the optional
            // maximums (0 when not given), the paths of four UDF tables, the selection set and the
            // three output buffers.
            ret = HxDll.Hx_UnitFlushRun(sTime, nRetVal, rMinPress, rChkPress, rMaxPress, rMaxVelocity,
                             OpenUDFTablePath(CHaUDFDBSrv.UDFTableInfo.TableInfoPiStatus),
                             OpenUDFTablePath(CHaUDFDBSrv.UDFTableInfo.TableInfoFireNode),
                             OpenUDFTablePath(CHaUDFDBSrv.UDFTableInfo.TableInfoOutLink),
                             OpenUDFTablePath(CHaUDFDBSrv.UDFTableInfo.TableInfoOutNode),
                             sSelSetID, pErrMsg2, pErrMsg3, pErrMsg4);

            // Any non-zero return logs the engine's message, but only 2 stops the step. Other
            // codes continue and are passed to the output writer as ret.
            if (ret != 0)
            {
                if (HxDll.IsHxfBool(HxDll.Hx_UnitFlushGetErrorMessage(pErrMsg)))
                {
                    CMsgSrv.SysMsg(pErrMsg.ToString(),
                               CHaMsgInfo.MsgType.HA_MSGINFO_CRITICAL, CHaMsgInfo.MsgPlace.HA_MSGPLACE_BOTH,
                               Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal);
                }

                // Code 2 ends the step. It terminates the engine only if this call initialised it,
                // shows the text report if requested, and returns false.
                if (ret == 2)
                {
                    CMsgSrv.SysMsg(
                        Properties.Resources.STR_COULD_NOT_RUN_SEQUENCE + nStep + ".",
                        CHaMsgInfo.MsgType.HA_MSGINFO_CRITICAL, CHaMsgInfo.MsgPlace.HA_MSGPLACE_BOTH,
                        Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal);

                    if (bInitUDF)
                    {
                        HxDll.Hx_UnitFlushTerminate();
                    }
                    if (bTextReport)
                    {
                        ShowUDFTextReport();
                    }
                    return false;
                }
            }

            // Get Post-UDF Close Valve List
            if (GetUDFClosedValvesEx(sZone, nStep - 1, "", null))
            {
                // Update 'PRE_CLOSEV'
                oRec.Reset();
                // Fetches the current sequence record, the one sought at the start, so it can be
                // updated in place.
                if (!oTable.FetchRecord(oRec, true))
                {
                    CMsgSrv.SysMsg(
                        Properties.Resources.STR_COULD_NOT_FIND_SEQUENCE_INFORMATION + nStep + ".",
                        CHaMsgInfo.MsgType.HA_MSGINFO_ERROR, nMsgPlace,
                        Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal);
                    return functionReturnValue;
                }

                // PRE_CLOSEV receives the text built from the valve list gathered before the run.
                i = oRec.FindField("PRE_CLOSEV");
                if (i > 0)
                    oRec.Item(i).Value = GetClosedValves(oOpenValveList);

                // The sequence table is still open at this point, so the updated record is written
                // back to it.
                oTable.UpdateRecord(oRec);
            }
            else
            {
                // Failing to get the post-run valve list is logged but does not stop the step.
                // PRE_CLOSEV is then left unchanged.
                CMsgSrv.SysMsg(
                    Properties.Resources.STR_COULD_NOT_LOCATE_VALVES_REMAINING,
                    CHaMsgInfo.MsgType.HA_MSGINFO_ERROR, CHaMsgInfo.MsgPlace.HA_MSGPLACE_LOG | CHaMsgInfo.MsgPlace.HA_MSGPLACE_BOTH,
                    Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal);
            }

            // The engine's output buffers are converted only after the run, since the run fills
            // them.
            sErrMsg2 = pErrMsg2.ToString();
            sErrMsg3 = pErrMsg3.ToString();
            sErrMsg4 = pErrMsg4.ToString();

            // The output writer receives every piece, both hydrants and their points, the
            // turnover, the duration, the minimum velocity, the engine's return code and its three
            // output texts.
            if (!await PopulateUDFOutputShapefile(
                pMap, sZone, nStep,
                sPipeID, pPipe1, pPipe2,
                sPipe2, pPipe3, pPipe4,
                sHydrant1, sHydrant2,
                pHydrant1Geo, pHydrant2Geo,
                rTurnOver, rDuration, true, rMinVelocity,
                sErrMsg2, ret, sErrMsg3, sErrMsg4))
            {
                CMsgSrv.SysMsg(
                    Properties.Resources.STR_COULD_NOT_POPULATE_OUTPUT_DATA_AT + nStep + ".",
                    CHaMsgInfo.MsgType.HA_MSGINFO_CRITICAL, CHaMsgInfo.MsgPlace.HA_MSGPLACE_BOTH,
                    Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal);
            }
            else
            {
                // The map is drawn only when the output write succeeded and drawing was requested.
                if (bDrawGraph)
                {
                    // The map is redrawn for this zone and step, with the zone valve string
                    // gathered at the start.
                    await DrawUDFMap(pMap, sZone, 1, nStep, true, true, true, sZoneValves);
                }
            }

            // Terminate is paired with the init above, so a caller that initialised the engine
            // itself keeps its session open.
            if (bInitUDF)
            {
                HxDll.Hx_UnitFlushTerminate();
            }

            // Reached even when the output write failed, so true means the engine run finished
            // rather than that every output exists.
            functionReturnValue = true;
        }
        catch (Exception exc)
        {
            // The full exception text is logged. The result is still false, because true is set
            // only as the last step of the try block.
            CMsgSrv.SysMsg("Run Sequence: " + exc.ToString(),
                    CHaMsgInfo.MsgType.HA_MSGINFO_CRITICAL, CHaMsgInfo.MsgPlace.HA_MSGPLACE_BOTH,
                    Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal);
        }
        finally
        {
            // Every table still held is reset on all paths, including exceptions and early
            // returns. Tables released earlier were set to null, so they are skipped here.
            if (oTable is not null) { oTable.Reset(); }
            oTable = null;
            if (oTableUDFHydr is not null) { oTableUDFHydr.Reset(); }
            oTableUDFHydr = null;
            if (oTableLink is not null) { oTableLink.Reset(); }
            oTableLink = null;
            if (oTableJunction is not null) { oTableJunction.Reset(); }
            oTableJunction = null;
            if (oTablePipeHyd is not null) { oTablePipeHyd.Reset(); }
            oTablePipeHyd = null;
        }

        // True only when the try block reached its last statement, false for every early return or
        // exception.
        return functionReturnValue;
    }
}
