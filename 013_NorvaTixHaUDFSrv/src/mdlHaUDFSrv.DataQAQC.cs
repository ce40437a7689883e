/*
 * Runs a data check over the hydrant and valve UDF data and reports each problem it finds through
 * CMsgSrv.SysMsg. Setup problems show one message and end the run. QAQCUDF first validates the
 * settings from GetUDFInfo. Hydrants come either from a selection set's ANODE table or from a map
 * layer with an ID field, and valves come from a layer (option 0) or from a selection set (options
 * 1 and 2). It then compares the pipe layer's spatial reference with each chosen layer, opens the
 * UDF hydrant and valve tables through OpenUDFTable, and looks up every selected or layer ID in
 * them. Last, it scans the whole valve table for HX_PIPECNT of 3 or more and the whole hydrant
 * table for HX_DIST2ND below a threshold, listing at most ten IDs per message, while the finally
 * block releases every cursor and table opened along the way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using ArcGIS.Core.Data;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Catalog;
using ArcGIS.Desktop.Core;
using ArcGIS.Desktop.Editing.Attributes;
using ArcGIS.Desktop.Framework;
using ArcGIS.Desktop.Framework.Contracts;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Layouts;
using ArcGIS.Desktop.Mapping;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.Common.Interfaces;
using Obvebex.DataAccess;
using Obvebex.HaSrvReg;
using Obvebex.HaTools;
using ZentaRio.Common;
using ZentaRio.HaMapSrv;
using ZentaRio.HaServices;
using NorvaTix.HaGUI;
using NorvaTix.HaUDFPublisher;
using Microsoft.VisualBasic;
using static Obvebex.DataAccess.DBConst;

namespace NorvaTix.HaUDFSrv
{
    public partial class mdlHaUDFSrv
    {
        /// <summary>
        /// Returns nothing to the caller. Each finding, and each reason for stopping early, is
        /// shown as a message instead. The method is async only because the layer index lookups are
        /// awaited.
        /// </summary>
        public static async Task QAQCUDF()
        {  
            // The four XDB tables are declared outside the try block so that the finally block can
            // reset them on every exit path, including early returns and exceptions.
            XDBTable pValveTable = default;
            XDBTable pHydSelTable = default;
            XDBTable pValveSelTable = default;
            XDBTable pHydrantTable = default;
            CHaUDFInfo pUDFInfo;
            int nHydrantLayerIndex = 0;
            int nValveLayerIndex = 0;
            Map pMap;
            FeatureLayer pNetLayer;
            string sNetSpatialRef;
            string sHydLayerSpatialRef;
            FeatureClass pHydFeatClass = null;
            int nFldHydID;
            RowCursor pHydratFeatureCursor = null;
            Feature pFt;
            string sValveLayerSpatialRef;
            FeatureClass pValveFeatClass = null;
            int nValveIDFld;
            RowCursor pValvFeatureCursor = null;
            Feature pValvFt;
            // lpFld and pRcd are reusable buffers. lpFld receives field 1 of the current
            // selection-set row, and pRcd is filled by every SeekRecord hit, first for hydrants
            // and then for valves.
            HnField lpFld = new HnField();
            HnRecord pRcd = new HnRecord();
            string sTemp;
            int nFld;
            int nFldHXPID;

            CHaWinAPI pAPI;

            try
            {
                CHaMapBaseSrv oMapSrv = CHaMapSrv.Instance;
                oMapSrv.AoApp.SetMouseCursor(2);
                // With no focus map the method returns without any message.
                pMap = (Map)oMapSrv.GetAoFocusMap();
                if (pMap==null)
                { return; }
                // A null settings object also ends the run silently, because every later step
                // reads its fields.
                pUDFInfo = GetUDFInfo();
                if (pUDFInfo == null) 
                { return; }
                //Double check to see if User selected hydrant layers in set UDF dialog
                nHydrantLayerIndex = -1;
                // An index of -1 means "no layer in use". The later layer-reading blocks run only
                // when an index is above -1, so the selection-set options skip them.
                nValveLayerIndex = -1;
                //Check for valid names in hydrant select/layer combos
                if (pUDFInfo.m_bJunctionHydrant)
                {
                    // The junction hydrant option needs a selection set ID, because the ID becomes
                    // a folder name in the path built below.
                    if (pUDFInfo.m_sHydrantSelSetID.Length < 1)
                    {
                        _ =CMsgSrv.SysMsg(NorvaTix.HaUDFSrv.Properties.Resources.STR_HYDRANT_SELECTION_SET_WAS_NOT,
                            CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.FromMsgFct, MsgBoxStyle.ApplicationModal, false);
                        return;
                    }

                    pAPI = new CHaWinAPI();
                    // The path is the project database path plus "\Select\", the set ID and
                    // "\ANODE.DBF". The file is checked before OpenTable so that a missing set
                    // gets its own message. OpenTable is then given the same path without the
                    // extension.
                    if (pAPI.FileExists(CHaPrjSrv.GetPrjDBPath() + "\\Select\\" + pUDFInfo.m_sHydrantSelSetID + "\\ANODE.DBF")==false)
                    {
                        _=CMsgSrv.SysMsg(NorvaTix.HaUDFSrv.Properties.Resources.STR_COULD_NOT_FIND_HYDRANT_SELECTION_SET  + pUDFInfo.m_sHydrantSelSetID + NorvaTix.HaUDFSrv.Properties.Resources.STR_IN_DATABASE,
                            CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.FromMsgFct, MsgBoxStyle.ApplicationModal, false);
                        return;}
                    pHydSelTable = CHaXDBSrv.Instance.OpenTable(CHaPrjSrv.GetPrjDBPath() + "\\Select\\" + pUDFInfo.m_sHydrantSelSetID + "\\ANODE",-999,-999);
                    if (pHydSelTable==null)
                    {
                        _= CMsgSrv.SysMsg(NorvaTix.HaUDFSrv.Properties.Resources.STR_COULD_NOT_OPEN_HYDRANT_SELECTION_SET,
                            CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.FromMsgFct, MsgBoxStyle.ApplicationModal, false);
                        return;
                    }
                    // RecTop(1) tests for an empty set and also leaves the table on its first row.
                    // The hydrant loop further down starts from that row, so nothing may move this
                    // table between here and there.
                    if (pHydSelTable.RecTop(1)==false)
                    {
                        _=CMsgSrv.SysMsg(NorvaTix.HaUDFSrv.Properties.Resources.STR_HYDRANT_SELECTION_SET_IS_EMPTY,
                            CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.FromMsgFct, MsgBoxStyle.ApplicationModal, false);
                        return;}
                }
                else //Must be hydrant layer
                {
                    // The hydrant layer option needs both a layer path and an ID field name. The
                    // ID field name is resolved with FindField once the layer is read.
                    if (pUDFInfo.m_sHydrantLayer.Length<1)
                    {
                        _= CMsgSrv.SysMsg(NorvaTix.HaUDFSrv.Properties.Resources.STR_HYDRANT_LAYER_WAS_NOT_SPECIFIED,
                            CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.FromMsgFct, MsgBoxStyle.ApplicationModal, false);
                        return;
                    }
                    // A negative result means the layer path is not in the map. A non-negative
                    // result is used directly as an index into pMap.Layers below.
                    nHydrantLayerIndex = await CHaLayerSrv.GetLayerPathMapIndexEx(pMap, pUDFInfo.m_sHydrantLayer, 1);
                    if (nHydrantLayerIndex < 0)
                    {
                        _= CMsgSrv.SysMsg(NorvaTix.HaUDFSrv.Properties.Resources.STR_COULD_NOT_LOCATE_HYDRANT_LAYER1  + pUDFInfo.m_sHydrantLayer + NorvaTix.HaUDFSrv.Properties.Resources.STR_PLEASE_SELECT_HYDRANT_LAYER_IN_SET_UDF,
                            CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.FromMsgFct, MsgBoxStyle.ApplicationModal, false);
                        return;
                    }
                    if (pUDFInfo.m_sHydrantIDFld.Length<1)
                    {
                        _= CMsgSrv.SysMsg(NorvaTix.HaUDFSrv.Properties.Resources.STR_HYDRANT_ID_FIELD_WAS_NOT_SPECIFIED,
                            CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.FromMsgFct, MsgBoxStyle.ApplicationModal, false);
                        return;}
                }
                //Check for valid names in Valve select/layer combos
                switch (pUDFInfo.m_nValveOption)
                {
                    case 0: //Valve layer
                        if (pUDFInfo.m_sValveLayer.Length<1)
                        {
                            _=CMsgSrv.SysMsg(NorvaTix.HaUDFSrv.Properties.Resources.STR_VALVE_LAYER_WAS_NOT_SPECIFIED_PLEASE,
                                CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.FromMsgFct, MsgBoxStyle.ApplicationModal, false);
                            return;
                        }
                        nValveLayerIndex = await CHaLayerSrv.GetLayerPathMapIndexEx(pMap, pUDFInfo.m_sValveLayer, 1);
                        if (nValveLayerIndex < 0)
                        {
                            _=CMsgSrv.SysMsg(NorvaTix.HaUDFSrv.Properties.Resources.STR_COULD_NOT_LOCATE_VALVE_LAYER + pUDFInfo.m_sValveLayer + NorvaTix.HaUDFSrv.Properties.Resources.STR_PLEASE_SELECT_VALVE_LAYER_IN_SET_UDF,
                                CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.FromMsgFct, MsgBoxStyle.ApplicationModal, false);
                            return;
                        }
                        if (pUDFInfo.m_sValveIDFld.Length<1)
                        {
                            _=CMsgSrv.SysMsg("Valve ID Field was not specified.  Please specify a Valve ID Field in Set UDF Layer dialog.",
                                CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.FromMsgFct, MsgBoxStyle.ApplicationModal, false);
                            return;
                        }
                        break;
                    // Mirrors the hydrant selection-set checks using the junction valve set. A
                    // missing name is raised as a Warning from the GUI place, not as an Error.
                    case 1: //Junction valves with status from Selection Set
                        if (pUDFInfo.m_sJunctionValveSelSet.Length<1)
                        {
                            _=CMsgSrv.SysMsg(NorvaTix.HaUDFSrv.Properties.Resources.STR_VALVE_SELECTION_SET_WAS_NOT_SPECIFIED1,
                                CHaMsgInfo.MsgType.Warning, CHaMsgInfo.MsgPlace.FromGUI, MsgBoxStyle.ApplicationModal, false);
                            return;
                        }

                        pAPI = new CHaWinAPI();
                        if (pAPI.FileExists(CHaPrjSrv.GetPrjDBPath() + "\\Select\\" + pUDFInfo.m_sJunctionValveSelSet + "\\ANODE.DBF") == false)
                        {
                            _ = CMsgSrv.SysMsg(NorvaTix.HaUDFSrv.Properties.Resources.STR_COULD_NOT_FIND_VALVE_SELECTION_SET + pUDFInfo.m_sJunctionValveSelSet + NorvaTix.HaUDFSrv.Properties.Resources.STR_IN_DATABASE,
                                CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.FromMsgFct, MsgBoxStyle.ApplicationModal, false);
                            return;
                        }
                        pValveSelTable = CHaXDBSrv.Instance.OpenTable(CHaPrjSrv.GetPrjDBPath() + "\\Select\\" + pUDFInfo.m_sJunctionValveSelSet + "\\ANODE", -999, -999);
                        if (pValveSelTable == null)
                        {
                            _=CMsgSrv.SysMsg(NorvaTix.HaUDFSrv.Properties.Resources.STR_COULD_NOT_OPEN_VALVE_SELECTION_SET,
                                CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.FromMsgFct, MsgBoxStyle.ApplicationModal, false);
                            return;
                        }
                        if (pValveSelTable.RecTop(1) == false)
                        {
                            _=CMsgSrv.SysMsg(NorvaTix.HaUDFSrv.Properties.Resources.STR_VALVE_SELECTION_SET_IS_EMPTY,
                                CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.FromMsgFct, MsgBoxStyle.ApplicationModal, false);
                            return;
                        }
                        break;
                    // Same sequence as case 1, but reading the control valve selection set. Both
                    // cases store their table in pValveSelTable, so the later valve loop handles
                    // them alike.
                    case 2:
                        if (pUDFInfo.m_sControlValveSelSet.Length < 1)
                        {
                            _=CMsgSrv.SysMsg(NorvaTix.HaUDFSrv.Properties.Resources.STR_VALVE_SELECTION_SET_WAS_NOT_SPECIFIED1,
                                CHaMsgInfo.MsgType.Warning, CHaMsgInfo.MsgPlace.FromGUI, MsgBoxStyle.ApplicationModal, false);
                            return ;
                        }
                        pAPI = new CHaWinAPI();
                        if (pAPI.FileExists(CHaPrjSrv.GetPrjDBPath() + "\\Select\\" + pUDFInfo.m_sControlValveSelSet + "\\ANODE.DBF") == false)
                        {
                            _=CMsgSrv.SysMsg(NorvaTix.HaUDFSrv.Properties.Resources.STR_COULD_NOT_FIND_VALVE_SELECTION_SET + pUDFInfo.m_sControlValveSelSet + NorvaTix.HaUDFSrv.Properties.Resources.STR_IN_DATABASE,
                                CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.FromMsgFct, MsgBoxStyle.ApplicationModal, false);
                            return;
                        }
                        pValveSelTable = CHaXDBSrv.Instance.OpenTable(CHaPrjSrv.GetPrjDBPath() + "\\Select\\" + pUDFInfo.m_sControlValveSelSet + "\\ANODE", -999, -999);
                        if (pValveSelTable == null)
                        {
                            _=CMsgSrv.SysMsg(NorvaTix.HaUDFSrv.Properties.Resources.STR_COULD_NOT_OPEN_VALVE_SELECTION_SET,
                                CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.FromMsgFct, MsgBoxStyle.ApplicationModal, false);
                            return;
                        }
                        if (pValveSelTable.RecTop(1) == false)
                        {
                            _= CMsgSrv.SysMsg(NorvaTix.HaUDFSrv.Properties.Resources.STR_VALVE_SELECTION_SET_IS_EMPTY,
                                CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.FromMsgFct, MsgBoxStyle.ApplicationModal, false);
                            return; }
                        break;
                }
                // The pipe layer found by element type supplies the reference spatial reference.
                // If none is found, the method returns without a message.
                pNetLayer = (FeatureLayer)CHaModelSrv.Instance.GetLayerByElmType(pMap, CHaModelSrv.ModelElement.ElmPipe, ""); 
                if (pNetLayer == null) 
                { return; }
                SpatialReference sr = pNetLayer.GetSpatialReference();
                sNetSpatialRef="";
                // Only the spatial reference names are compared. An empty name becomes "UNKNOWN",
                // so two unnamed references count as matching.
                sNetSpatialRef = sr.Name;
                if (sNetSpatialRef.Length<1)
                { sNetSpatialRef = "UNKNOWN"; }

                sHydLayerSpatialRef = "";
                pHydFeatClass = null;
                nFldHydID=0;
                nFldHydID = -1;
                pFt = null;
                // Runs only in the hydrant layer mode. In selection-set mode pFt stays null and
                // pHydratFeatureCursor is never created.
                if (nHydrantLayerIndex>-1)
                {
                    FeatureLayer pHydLayer = (FeatureLayer)pMap.Layers[nHydrantLayerIndex];
                    sHydLayerSpatialRef = pHydLayer.GetSpatialReference().Name;
                    if (sHydLayerSpatialRef.Length < 1)
                    { sHydLayerSpatialRef = "UNKNOWN"; }
                    // The comparison ignores case by upper-casing both names. A mismatch is
                    // reported, but the run goes on with the layer as it is.
                    if (sNetSpatialRef.ToUpper() != sHydLayerSpatialRef.ToUpper())
                    {
                        _ = CMsgSrv.SysMsg(NorvaTix.HaUDFSrv.Properties.Resources.STR_HYDRANT_LAYER_HAS_DIFFERENT_SPATIAL,
                            CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.FromMsgFct, MsgBoxStyle.ApplicationModal, false);
                    }
                    pHydFeatClass = pHydLayer.GetFeatureClass();
                    // FindField returns -1 when the name is not in the feature class definition.
                    // The index is checked before being used to read each feature.
                    nFldHydID = (int) pHydFeatClass.GetDefinition().FindField(pUDFInfo.m_sHydrantIDFld);
                    if (nFldHydID < 0)
                    {
                        _=CMsgSrv.SysMsg(NorvaTix.HaUDFSrv.Properties.Resources.STR_COULD_NOT_LOCATE_HYDRANT_ID_FIELD1 + pUDFInfo.m_sHydrantIDFld + "'.",
                            CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.FromMsgFct, MsgBoxStyle.ApplicationModal, false);
                        return;
                    }
                    // A null filter returns every row. Passing false asks for a non-recycling
                    // cursor, so each feature read is its own object.
                    pHydratFeatureCursor = pHydFeatClass.Search((QueryFilter)null, false);
                    pHydratFeatureCursor.MoveNext();
                    // The first feature fetched here serves two purposes. It confirms the layer is
                    // not empty, and it is the starting feature of the hydrant loop below, so that
                    // feature is not skipped.
                    pFt = (Feature)pHydratFeatureCursor.Current;
                    if (pFt == null)
                    {
                        _=CMsgSrv.SysMsg(NorvaTix.HaUDFSrv.Properties.Resources.STR_HYDRANT_LAYER_IS_EMPTY, 
                            CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.FromMsgFct, MsgBoxStyle.ApplicationModal, false);
                        return;
                    }
                }
                sValveLayerSpatialRef = "";
                pValveFeatClass = null;
                nValveIDFld=0;
                nValveIDFld = -1;
                pValvFt = null;
                // Same steps as the hydrant layer block, done for the valve layer. They run only
                // in valve option 0, the only case that sets nValveLayerIndex.
                if (nValveLayerIndex>-1)
                {
                    FeatureLayer pValveLayer = (FeatureLayer)pMap.Layers[nValveLayerIndex];
                    sValveLayerSpatialRef = pValveLayer.GetSpatialReference().Name;
                    if (sValveLayerSpatialRef.Length < 1)
                    { sValveLayerSpatialRef = "UNKNOWN"; }
                    if (sNetSpatialRef.ToUpper() != sValveLayerSpatialRef.ToUpper())
                    {
                        _ = CMsgSrv.SysMsg(NorvaTix.HaUDFSrv.Properties.Resources.STR_VALVE_LAYER_HAS_DIFFERENT_SPATIAL,
                            CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.FromMsgFct,MsgBoxStyle.ApplicationModal, false);
                    }
                    pValveFeatClass = pValveLayer.GetFeatureClass();
                    nValveIDFld = (int) pValveFeatClass.GetDefinition().FindField(pUDFInfo.m_sValveIDFld);
                    if (nValveIDFld < 0)
                    {
                        _=CMsgSrv.SysMsg(NorvaTix.HaUDFSrv.Properties.Resources.STR_COULD_NOT_LOCATE_VALVE_ID_FIELD + pUDFInfo.m_sValveIDFld + "'.",
                            CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.FromMsgFct, MsgBoxStyle.ApplicationModal, false);
                        return;
                    }
                    
                    pValvFeatureCursor = pValveFeatClass.Search((QueryFilter)null, false);
                    pValvFeatureCursor.MoveNext();
                    // As with hydrants, this first valve feature is both the emptiness check and
                    // the first iteration of the valve layer loop.
                    pValvFt = (Feature)pValvFeatureCursor.Current;
                    if (pValvFt == null)
                    {
                        _=CMsgSrv.SysMsg(NorvaTix.HaUDFSrv.Properties.Resources.STR_VALVE_LAYER_IS_EMPTY,
                            CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.FromMsgFct, MsgBoxStyle.ApplicationModal, false);
                        return;
                    }
                }
                // The UDF hydrant table is the lookup target for every hydrant ID. If it cannot be
                // opened, the method returns without a message of its own here.
                pHydrantTable = OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFHydr, -999, -999);
                if (pHydrantTable == null) 
                { return; }
                // An empty hydrant table ends the run, because every ID lookup would fail.
                if (pHydrantTable.RecTop(1)==false)
                {
                    _=CMsgSrv.SysMsg(NorvaTix.HaUDFSrv.Properties.Resources.STR_HYDRANT_TABLE_IS_EMPTY_PLEASE_IMPORT,
                        CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.FromMsgFct, MsgBoxStyle.ApplicationModal, false);
                    return;
                }
                // Selection-set mode walks the rows of pHydSelTable from the row positioned
                // earlier until RecSkip reports no further row.
                if (pUDFInfo.m_bJunctionHydrant)
                {
                    do
                    {
                        // Field 1 of each selection row is taken as the hydrant ID. If it cannot
                        // be fetched, the row is skipped without a message.
                        if (pHydSelTable.FetchField(1,lpFld, false))
                        {
                            sTemp = CHaStrHandle.StrTrim(lpFld.Value);
                            // SeekRecord looks up the trimmed ID and, on success, fills pRcd. A
                            // failed lookup is reported as missing UDF data for that hydrant.
                            if (pHydrantTable.SeekRecord(sTemp, pRcd) == true)
                            {
                                // Columns are read by position. Column 6 is flagged when its
                                // trimmed text is empty, and columns 7, 9 and 10 are flagged when
                                // their numeric value is zero or less.
                                if (CHaStrHandle.StrTrim(pRcd.Item(6).Value).Length<1)
                                { _=CMsgSrv.SysMsg(NorvaTix.HaUDFSrv.Properties.Resources.STR_HYDRANT1 + sTemp + NorvaTix.HaUDFSrv.Properties.Resources.STR_HAS_NO_CONNECTING_PIPE,
                                    CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.FromMsgFct , MsgBoxStyle.ApplicationModal, false); }
                                if (pRcd.Item(7).ToDouble <= 0)
                                { _=CMsgSrv.SysMsg(NorvaTix.HaUDFSrv.Properties.Resources.STR_HYDRANT2 + sTemp + NorvaTix.HaUDFSrv.Properties.Resources.STR_FLOW_COEFFICIENT_IS_INVALID,
                                    CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.FromMsgFct , MsgBoxStyle.ApplicationModal, false); }
                                // Column 8 is flagged only when it holds a value that equals
                                // exactly 0. A blank column 8 passes, while 0 entered as a value
                                // is reported.
                                if (pRcd.Item(8).m_bBlank==false && pRcd.Item(8).ToDouble == 0)
                                { _=CMsgSrv.SysMsg(NorvaTix.HaUDFSrv.Properties.Resources.STR_HYDRANT2 + sTemp + NorvaTix.HaUDFSrv.Properties.Resources.STR_ELEVATION_IS,
                                    CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.FromMsgFct , MsgBoxStyle.ApplicationModal, false); }
                                if (pRcd.Item(9).ToDouble <= 0)
                                { _=CMsgSrv.SysMsg(NorvaTix.HaUDFSrv.Properties.Resources.STR_HYDRANT2 + sTemp + NorvaTix.HaUDFSrv.Properties.Resources.STR_LATERAL_LENGTH_IS_INVALID,
                                    CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.FromMsgFct, MsgBoxStyle.ApplicationModal, false); }
                                if (pRcd.Item(10).ToDouble <= 0)
                                { _=CMsgSrv.SysMsg(NorvaTix.HaUDFSrv.Properties.Resources.STR_HYDRANT2 + sTemp + NorvaTix.HaUDFSrv.Properties.Resources.STR_LATERAL_DIAMETER_IS_INVALID,
                                    CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.FromMsgFct, MsgBoxStyle.ApplicationModal, false); }
                            }
                            else
                            { _=CMsgSrv.SysMsg(NorvaTix.HaUDFSrv.Properties.Resources.STR_HYDRANT2 + sTemp + NorvaTix.HaUDFSrv.Properties.Resources.STR_UDF_DATA_IS_EMPTY,
                                CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.FromMsgFct, MsgBoxStyle.ApplicationModal, false); }
                        }
                    } while (pHydSelTable.RecSkip(1, 1)==true);
                }
                else
                {
                    // Layer mode visits every feature of the hydrant layer, starting with the one
                    // read during setup, and stops when the cursor's Current is null.
                    while (pFt != null)
                    {
                        // DBNull is tested before trimming. Both a null ID and an ID that trims to
                        // empty produce the same "ID is empty" message with the feature's object
                        // ID.
                        if (Information.IsDBNull(pFt[nFldHydID]))
                        {
                            _=CMsgSrv.SysMsg(NorvaTix.HaUDFSrv.Properties.Resources.STR_INVALID_HYDRANT_RECORD_OBJECT_ID  + pFt.GetObjectID().ToString() + NorvaTix.HaUDFSrv.Properties.Resources.STR_ID_IS_EMPTY,
                                CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.FromMsgFct, MsgBoxStyle.ApplicationModal, false);
                        }
                        else
                        {
                            sTemp = CHaStrHandle.StrTrim(pFt[nFldHydID]);
                            if (sTemp.Length<1)
                            { _=CMsgSrv.SysMsg(NorvaTix.HaUDFSrv.Properties.Resources.STR_INVALID_HYDRANT_RECORD_OBJECT_ID + pFt.GetObjectID().ToString() + NorvaTix.HaUDFSrv.Properties.Resources.STR_ID_IS_EMPTY,
                                    CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.FromMsgFct, MsgBoxStyle.ApplicationModal, false); }
                            else
                            {
                                // A found record gets the same per-column checks as in
                                // selection-set mode, so both modes judge a hydrant's UDF row
                                // alike.
                                if (pHydrantTable.SeekRecord(sTemp, pRcd) == true)
                                {
                                    if (CHaStrHandle.StrTrim(pRcd.Item(6).Value).Length < 1)
                                    {
                                        _ = CMsgSrv.SysMsg(NorvaTix.HaUDFSrv.Properties.Resources.STR_HYDRANT1 + sTemp + NorvaTix.HaUDFSrv.Properties.Resources.STR_HAS_NO_CONNECTING_PIPE, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.FromMsgFct, MsgBoxStyle.ApplicationModal, false);
                                    }
                                    if (pRcd.Item(7).ToDouble <= 0)
                                    {
                                        _ = CMsgSrv.SysMsg(NorvaTix.HaUDFSrv.Properties.Resources.STR_HYDRANT2 + sTemp + NorvaTix.HaUDFSrv.Properties.Resources.STR_FLOW_COEFFICIENT_IS_INVALID, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.FromMsgFct, MsgBoxStyle.ApplicationModal, false);
                                    }
                                    if (pRcd.Item(8).m_bBlank == false && pRcd.Item(8).ToDouble == 0)
                                    {
                                        _ = CMsgSrv.SysMsg(NorvaTix.HaUDFSrv.Properties.Resources.STR_HYDRANT2 + sTemp + NorvaTix.HaUDFSrv.Properties.Resources.STR_ELEVATION_IS, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.FromMsgFct, MsgBoxStyle.ApplicationModal, false);
                                    }
                                    if (pRcd.Item(9).ToDouble <= 0)
                                    {
                                        _ = CMsgSrv.SysMsg(NorvaTix.HaUDFSrv.Properties.Resources.STR_HYDRANT2 + sTemp + NorvaTix.HaUDFSrv.Properties.Resources.STR_LATERAL_LENGTH_IS_INVALID, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.FromMsgFct, MsgBoxStyle.ApplicationModal, false);
                                    }
                                    if (pRcd.Item(10).ToDouble <= 0)
                                    {
                                        _ = CMsgSrv.SysMsg(NorvaTix.HaUDFSrv.Properties.Resources.STR_HYDRANT2 + sTemp + NorvaTix.HaUDFSrv.Properties.Resources.STR_LATERAL_DIAMETER_IS_INVALID, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.FromMsgFct, MsgBoxStyle.ApplicationModal, false);
                                    }
                                }
                                else
                                {
                                    _ = CMsgSrv.SysMsg(NorvaTix.HaUDFSrv.Properties.Resources.STR_HYDRANT2 + sTemp + NorvaTix.HaUDFSrv.Properties.Resources.STR_UDF_DATA_IS_EMPTY, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.FromMsgFct, MsgBoxStyle.ApplicationModal, false);
                                }
                            }
                        }
                        // The cursor advances after the checks. The next Current is read back into
                        // pFt, which ends the loop once it becomes null.
                        pHydratFeatureCursor.MoveNext();
                        pFt = (Feature)pHydratFeatureCursor.Current;
                    }
                }
                // The shared record buffer is reset before the valve lookups reuse it.
                pRcd.Reset();

                // The valve UDF table is opened only after all hydrant checks. An empty table
                // stops the run before any valve is checked.
                pValveTable = OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFValve, -999, -999);
                if (pValveTable == null) 
                { return; }
                if (pValveTable.RecTop(1)==false)
                {
                    _=CMsgSrv.SysMsg(NorvaTix.HaUDFSrv.Properties.Resources.STR_VALVE_TABLE_IS_EMPTY_PLEASE_IMPORT,
                        CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.FromMsgFct, MsgBoxStyle.ApplicationModal, false);
                    return;
                }
                // Options 1 and 2 both read pValveSelTable, which is still on the first row set by
                // its RecTop check during setup.
                if (pUDFInfo.m_nValveOption == 1 || pUDFInfo.m_nValveOption == 2)
                {
                    do
                    {
                        // For valves, only column 6 of the found record is checked. A valve with
                        // no UDF row is reported as missing data.
                        if (pValveSelTable.FetchField(1,lpFld, false))
                        {
                            sTemp = CHaStrHandle.StrTrim(lpFld.Value);
                            if (pValveTable.SeekRecord(sTemp, pRcd)==true)
                            {
                                if (CHaStrHandle.StrTrim(pRcd.Item(6).Value).Length < 1)
                                { _=CMsgSrv.SysMsg("Valve '" + sTemp + NorvaTix.HaUDFSrv.Properties.Resources.STR_HAS_NO_CONNECTING_PIPE,
                                    CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.FromMsgFct, MsgBoxStyle.ApplicationModal, false); }
                            }
                            else
                            { _=CMsgSrv.SysMsg("Valve " + sTemp + NorvaTix.HaUDFSrv.Properties.Resources.STR_UDF_DATA_IS_EMPTY,
                                CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.FromMsgFct, MsgBoxStyle.ApplicationModal, false); }
                        }
                    } while (pValveSelTable.RecSkip(1, 1)==true);
                }
                else
                {
                    // Runs for option 0 and for any unknown option. In the unknown case pValvFt is
                    // null, so the loop body never runs.
                    while (pValvFt != null)
                    {
                        if (Information.IsDBNull(pValvFt[nValveIDFld]))
                        {
                            _=CMsgSrv.SysMsg(NorvaTix.HaUDFSrv.Properties.Resources.STR_INVALID_VALVE_RECORD_OBJECT_ID +  pValvFt.GetObjectID().ToString() + NorvaTix.HaUDFSrv.Properties.Resources.STR_ID_IS_EMPTY,
                                CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.FromMsgFct, MsgBoxStyle.ApplicationModal, false);
                        }
                        else
                        {
                            // Trimming lets a whitespace-only ID fall into the same empty-ID
                            // report as a null ID.
                            sTemp = CHaStrHandle.StrTrim(pValvFt[nValveIDFld]);
                            if (sTemp.Length<1)
                            { _=CMsgSrv.SysMsg(NorvaTix.HaUDFSrv.Properties.Resources.STR_INVALID_VALVE_RECORD_OBJECT_ID + pValvFt.GetObjectID().ToString() + NorvaTix.HaUDFSrv.Properties.Resources.STR_ID_IS_EMPTY,
                                    CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.FromMsgFct, MsgBoxStyle.ApplicationModal, false); }
                            else
                            {
                                if (pValveTable.SeekRecord(sTemp, pRcd) == true)
                                {
                                    if (CHaStrHandle.StrTrim(pRcd.Item(6).Value).Length < 1)
                                    {
                                        _ = CMsgSrv.SysMsg("Valve '" + sTemp + NorvaTix.HaUDFSrv.Properties.Resources.STR_HAS_NO_CONNECTING_PIPE, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.FromMsgFct, MsgBoxStyle.ApplicationModal, false);
                                    }
                                }
                                else
                                {
                                    _ = CMsgSrv.SysMsg("Valve " + sTemp + NorvaTix.HaUDFSrv.Properties.Resources.STR_UDF_DATA_IS_EMPTY, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.FromMsgFct, MsgBoxStyle.ApplicationModal, false);
                                }
                            }
                        }
                        pValvFeatureCursor.MoveNext();
                        pValvFt = (Feature)pValvFeatureCursor.Current;
                    }
                }

                //Check valve pipe count
                nFld = pValveTable.FindField("ID");
                // The result of FindField is used as a record column index for every row below.
                nFldHXPID = pValveTable.FindField("HX_PIPECNT");
                // RecTop moves the table back to its first row, because the earlier SeekRecord
                // calls may have left it anywhere. It also skips the scan when the table is empty.
                if (pValveTable.RecTop(1)==true)
                {
                    int nFoundPo = 0;
                    // aFoundPo keeps every flagged ID in table order, and nFoundPo tracks how many
                    // have been added.
                    System.Collections.Generic.IList<string> aFoundPo = new System.Collections.Generic.List<string>();
                    HnRecord pRcd1 = new HnRecord();
                    do
                    {
                        // A row is flagged when its pipe count is 3 or more. For example, a count
                        // of 2 passes while 3 or 7 is flagged; a row whose fetch fails or whose
                        // count is null is passed over.
                        if (pValveTable.FetchRecord(pRcd1,true) && pRcd1.Item(nFldHXPID).Value != null && pRcd1.Item(nFldHXPID).ToInt32 >= 3)
                        {
                            // A flagged row without an ID value is neither listed nor counted, so
                            // the total counts only rows that have an ID.
                            if (pRcd1.Item(nFld) != null && pRcd1.Item(nFld).Value != null)
                            {
                                aFoundPo.Add(CHaStrHandle.StrTrim(pRcd1.Item(nFld).Value));
                                nFoundPo += 1;
                            }
                        }
                    } while (pValveTable.RecSkip(1, 1)==true);
                    System.Text.StringBuilder strIDs = new System.Text.StringBuilder();
                    // All flagged valves go into one message, not one message each. For 12 found,
                    // the text is "12 invalid valve connection: " followed by the first ten IDs
                    // joined by commas, then "...".
                    if (nFoundPo>0)
                    {
                        strIDs.Append(nFoundPo.ToString() + " invalid valve connection: ");
                        // Up to ten IDs are listed in full. Beyond ten, Take(10) keeps the first
                        // ten in table order and the total still shows the full count.
                        if (nFoundPo<=10)
                        { strIDs.Append(string.Join(",",aFoundPo)); }
                        else
                        { 
                            strIDs.Append(string.Join(",",aFoundPo.Take(10))).Append("..."); 
                        }
                        _=CMsgSrv.SysMsg(strIDs.ToString(),CHaMsgInfo.MsgType.Error,CHaMsgInfo.MsgPlace.FromMsgFct , MsgBoxStyle.ApplicationModal,false);
                    }
                }
                // Check hydrant max dist
                nFld = pHydrantTable.FindField("ID");
                // The same column variables are reused for the hydrant table, now pointing at ID
                // and HX_DIST2ND.
                nFldHXPID = pHydrantTable.FindField("HX_DIST2ND");
                // RecTop again rewinds the hydrant table, which the earlier lookups may have
                // moved, before it is scanned in full.
                if (pHydrantTable.RecTop(1)==true)
                {
                    // The threshold is the minimum search distance setting, and a stored value of
                    // exactly 0 is replaced by 1. Any hydrant whose HX_DIST2ND is below this
                    // threshold is reported. For example, with a setting of 0, a hydrant with
                    // HX_DIST2ND of 0.4 is listed and one with 1.0 is not.
                    double hx_hydMax=ZentaRio.Common.HxDll.Hx_GetSysDouble((int)GlobalEnum.EMSystemVarType.kSVMinSearchDist) == 0 ?1:ZentaRio.Common.HxDll.Hx_GetSysDouble((int)GlobalEnum.EMSystemVarType.kSVMinSearchDist);
                    int nFoundPo = 0;
                    System.Collections.Generic.IList<string> aFoundPo = new System.Collections.Generic.List<string>();
                    HnRecord pRcd1 = new HnRecord();
                    do
                    {
                        // A row counts only when its fetch succeeds and its HX_DIST2ND value is
                        // not null, so hydrants with no stored distance are never listed.
                        if (pHydrantTable.FetchRecord(pRcd1,true) && pRcd1.Item(nFldHXPID).Value != null && pRcd1.Item(nFldHXPID).ToDouble < hx_hydMax)
                        {
                            if (pRcd1.Item(nFld) != null && pRcd1.Item(nFld).Value != null)
                            {
                                aFoundPo.Add(CHaStrHandle.StrTrim(pRcd1.Item(nFld).Value));
                                nFoundPo += 1;
                            }
                        }
                    } while (pHydrantTable.RecSkip(1, 1)==true);
                    System.Text.StringBuilder strIDs = new System.Text.StringBuilder();
                    if (nFoundPo>0)
                    {
                        // Formatting matches the valve report: total count, then at most ten IDs,
                        // with "..." when more than ten were found.
                        strIDs.Append(nFoundPo.ToString() + " possibly invalid hydrant location: ");
                        if (nFoundPo<=10)
                        { strIDs.Append(string.Join(",",aFoundPo)); }
                        else
                        { 
                            strIDs.Append(string.Join(",",aFoundPo.Take(10))).Append("...");
                        }
                        _=CMsgSrv.SysMsg(strIDs.ToString(),CHaMsgInfo.MsgType.Error,CHaMsgInfo.MsgPlace.FromMsgFct , MsgBoxStyle.ApplicationModal,false);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception is shown as its message and the method returns. The finally block
                // still releases the cursors and tables.
                _ = CMsgSrv.SysMsg(ex.Message,
                    CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.FromMsgFct, MsgBoxStyle.ApplicationModal, false);
                return;
            }
            finally
            {
                // Each feature cursor exists only if its layer was read, so each is checked for
                // null before it is disposed through CoreObjectsBase.
                if (pHydratFeatureCursor != null)
                {
                    ((ArcGIS.Core.CoreObjectsBase)pHydratFeatureCursor).Dispose();
                    pHydratFeatureCursor = null;
                }
                if (pValvFeatureCursor != null)
                {
                    ((ArcGIS.Core.CoreObjectsBase)pValvFeatureCursor).Dispose();
                    pValvFeatureCursor = null;
                }
                // Each XDB table is reset only if it was opened, then set to null. Tables never
                // opened for the chosen options stay null and are skipped.
                if (pValveTable!= null)
                { 
                    pValveTable.Reset();
                }
                pValveTable = null;
                if (pValveSelTable != null)
                {
                    pValveSelTable.Reset();
                }
                    pValveSelTable = null;
                if (pHydSelTable != null)
                {
                    pHydSelTable.Reset();
                }
                    pHydSelTable = null;
                if (pHydrantTable != null)
                {
                    pHydrantTable.Reset();
                }
                    pHydrantTable = null;
            }
        }
    }
}
