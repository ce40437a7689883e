/*
 * Lets a user pick a UDF element on the active map, either by clicking through a selection tool,
 * by identifying features inside a search geometry, or by looking one up by ID, and then loads it
 * into the UDF document window. SelectUDFFeature tries the valve, hydrant and pipe layers in that
 * order and returns the first hit with its element type. GetUDFLayer and GetUDFFieldName choose
 * layers and ID fields from the CHaUDFInfo settings. ActivateUDFElm chains these steps, checks
 * selection-set membership, reads the element ID and passes it to conDocWinUDF.
 */
using ArcGIS.Core.Data;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Internal.Framework;
using ArcGIS.Desktop.Mapping;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.DataAccess;
using Obvebex.HaSrvReg;
using Obvebex.HaTools;
using ZentaRio.HaGUI;
using ZentaRio.HaMapSrv;
using NorvaTix.HaGUI;
using NorvaTix.HaUDFPublisher;
using NorvaTix.HaUDFSrv.Controls;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Data.Common;
using System.Drawing.Imaging;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Interop;

namespace NorvaTix.HaUDFSrv
{
    public partial class mdlHaUDFSrv
    {
        /// <summary>
        /// Returns the picked element's ID, optionally followed by ", " and its DESCRIPT value;
        /// every failure path returns an empty string. It shows sMsg as a prompt before handing
        /// control to the map selection tool.
        /// </summary>
        public static async Task<string> SelectUDFElement(nint nHwnd, string sLayer, string sIDField, CHaUDFDBSrv.UDFTableInfo nTableInfo, string sMsg, bool bIncludeDescript = false)
        {
            string selectUDFElement = "";
            if (sLayer.Length < 1)
                return selectUDFElement;

            Map activeSelectedMap1 = CHaMapSrv.Instance.GetAoFocusMap();
            if (activeSelectedMap1 == null)
                return selectUDFElement;

            int indexEx = 0;
            // The layer must resolve to an index in the focus map; a negative index means it is
            // absent, so the user is told and nothing is selected.
            indexEx = await CHaLayerSrv.GetLayerPathMapIndexEx(activeSelectedMap1, sLayer, 1);
            if (indexEx < 0)
            {
                CMsgSrv.SysMsg(sLayer + NorvaTix.HaUDFSrv.Properties.Resources.STR_DOES_NOT_EXISTS_OR_UDF_LAYER_IS_NOT_SET, (CHaMsgInfo.MsgType)8, CHaMsgInfo.MsgPlace.Both);
                selectUDFElement = "";
                return selectUDFElement;
            }
            CMsgSrv.SysMsg(sMsg, (CHaMsgInfo.MsgType)8, CHaMsgInfo.MsgPlace.Both);
            string ElmID = "";
            // Selection runs in single-element mode on the layer index found above, keyed on
            // sIDField; the chosen ID is then fetched separately with SelectGetElmID.
            if (!CHaMapSrv.Instance.SelectUDFFeatures(nHwnd, indexEx, GlobalEnum.HotSelMode.HotSelModeUDFSingle, true, sIDField))
            {
                selectUDFElement = "";
            }
            else
            {
                ElmID = CHaMapSrv.Instance.SelectGetElmID();
                if (ElmID.Length < 1)
                {
                    selectUDFElement = "";
                    return selectUDFElement;
                }
                XDBTable xdbTable = null;
                int nIndex = 0;
                HnField pFld = new HnField();
                string str = "";
                // The UDF table is opened only when a description is wanted, so plain ID lookups
                // avoid the table access.
                if (bIncludeDescript)
                {
                    xdbTable = OpenUDFTable(nTableInfo);
                    if (xdbTable != null)
                    {
                        if (xdbTable.RecSeek(ElmID))
                        {
                            nIndex = xdbTable.FindField("DESCRIPT");
                            if (nIndex > 0 && xdbTable.FetchField(nIndex, pFld, false))
                                str = CHaStrHandle.StrTrim(pFld.Value);
                        }
                        // Field and table are reset whether or not the seek succeeded, so the
                        // opened table is released on both paths.
                        pFld.Reset();
                        pFld = null;
                        xdbTable.Reset();
                        xdbTable = null;
                    }
                }
                // Example: ElmID "V12" with description "Main gate" gives "V12, Main gate"; an
                // empty or missing description gives just "V12".
                selectUDFElement = str.Length <= 0 ? ElmID : ElmID + ", " + str;
            }

            return selectUDFElement;
        }

        /// <summary>
        /// Identifies features under pSearchEnvelop layer by layer in a fixed order: valve, then
        /// hydrant/blowoff, then pipe, each only when nNetWorkType allows it. The first accepted
        /// feature wins and its element type replaces nReturnElmType. bFlash is not read here.
        /// </summary>
        public static async Task<Tuple<ArcGIS.Core.Data.Feature, UDFElmType>> SelectUDFFeature(
          mdlHaUDFSrv.UDFElmType nReturnElmType,
          mdlHaUDFSrv.UDFNetworkType nNetWorkType,
          ArcGIS.Core.Geometry.Geometry pSearchEnvelop,
          bool bFlash)
        {
            ArcGIS.Core.Data.Feature pElmFea = null;
            ArcGIS.Core.Data.Feature oSelectedFeature = null;
            Map pMap = CHaMapSrv.Instance.GetAoFocusMap();
            CHaUDFInfo pInfo = mdlHaUDFSrv.GetUDFInfo();
            if (pInfo == null)
                return new Tuple<ArcGIS.Core.Data.Feature, mdlHaUDFSrv.UDFElmType>(pElmFea, nReturnElmType);
            // All, Node and Valve network types check the valve layer; Hydrant and Blowoff do not.
            if (nNetWorkType == mdlHaUDFSrv.UDFNetworkType.UDFNetworkTypeAll || nNetWorkType == mdlHaUDFSrv.UDFNetworkType.UDFNetworkTypeNode || nNetWorkType == mdlHaUDFSrv.UDFNetworkType.UDFNetworkTypeValve)
            {
                Layer layer = await mdlHaUDFSrv.GetUDFLayer(pMap, mdlHaUDFSrv.UDFElmType.UDFTypeValve);
                oSelectedFeature = await CHaMapSelection.GetIdentifyFeature((BasicFeatureLayer)layer, pSearchEnvelop, MapView.Active);
                if (oSelectedFeature != null)
                {
                    // When valves come from junctions (option 1) and hydrants are also junctions,
                    // a junction hit counts as a valve only if its field 2 value is in the
                    // junction valve selection set; otherwise the search falls through to the
                    // hydrant layer, which is then the same junction layer.
                    if (pInfo.m_nValveOption == 1 && pInfo.m_bJunctionHydrant)
                    {
                        if (mdlHaUDFSrv.IsUDFNode(CHaStrHandle.StrTrim(oSelectedFeature[2]), pInfo.m_sJunctionValveSelSet, false))
                        {
                            pElmFea = oSelectedFeature;
                            nReturnElmType = mdlHaUDFSrv.UDFElmType.UDFTypeValve;
                            return new Tuple<ArcGIS.Core.Data.Feature, mdlHaUDFSrv.UDFElmType>(pElmFea, nReturnElmType);
                        }
                    }
                    else
                    {
                        pElmFea = oSelectedFeature;
                        nReturnElmType = mdlHaUDFSrv.UDFElmType.UDFTypeValve;
                        return new Tuple<ArcGIS.Core.Data.Feature, mdlHaUDFSrv.UDFElmType>(pElmFea, nReturnElmType);
                    }
                }
            }
            // Hydrants and blowoffs share one layer, so a hit here is always reported as
            // UDFTypeHydrant.
            if (nNetWorkType == mdlHaUDFSrv.UDFNetworkType.UDFNetworkTypeAll || nNetWorkType == mdlHaUDFSrv.UDFNetworkType.UDFNetworkTypeNode || nNetWorkType == mdlHaUDFSrv.UDFNetworkType.UDFNetworkTypeHydrant || nNetWorkType == mdlHaUDFSrv.UDFNetworkType.UDFNetworkTypeBlowoff)
            {
                Layer layer = await mdlHaUDFSrv.GetUDFLayer(pMap, mdlHaUDFSrv.UDFElmType.UDFTypeHydrant);
                oSelectedFeature = await CHaMapSelection.GetIdentifyFeature((BasicFeatureLayer)layer, pSearchEnvelop, MapView.Active);
                if (oSelectedFeature != null)
                {
                    pElmFea = oSelectedFeature;
                    nReturnElmType = mdlHaUDFSrv.UDFElmType.UDFTypeHydrant;
                    return new Tuple<ArcGIS.Core.Data.Feature, mdlHaUDFSrv.UDFElmType>(pElmFea, nReturnElmType);
                }
            }
            if (nNetWorkType == mdlHaUDFSrv.UDFNetworkType.UDFNetworkTypeAll || nNetWorkType == mdlHaUDFSrv.UDFNetworkType.UDFNetworkTypePipe)
            {
                Layer layer = await mdlHaUDFSrv.GetUDFLayer(pMap, mdlHaUDFSrv.UDFElmType.UDFTypePipe);
                oSelectedFeature = await CHaMapSelection.GetIdentifyFeature((BasicFeatureLayer)layer, pSearchEnvelop, MapView.Active);
                if (oSelectedFeature != null)
                {
                    pElmFea = oSelectedFeature;
                    nReturnElmType = mdlHaUDFSrv.UDFElmType.UDFTypePipe;
                    return new Tuple<ArcGIS.Core.Data.Feature, mdlHaUDFSrv.UDFElmType>(pElmFea, nReturnElmType);
                }
            }
            // If nothing was accepted, the last identify result is returned with the caller's
            // element type: null when the last searched layer found nothing, or a rejected valve
            // junction when only the valve search ran.
            pElmFea = oSelectedFeature;
            return new Tuple<ArcGIS.Core.Data.Feature, mdlHaUDFSrv.UDFElmType>(pElmFea, nReturnElmType);
        }

        /// <summary>
        /// Resolves the map layer for an element type, or returns null when UDF info is missing,
        /// the layer cannot be found, or the type is not handled.
        /// </summary>
        public static async Task<ArcGIS.Desktop.Mapping.Layer> GetUDFLayer(
          ArcGIS.Desktop.Mapping.Map pMap,
          mdlHaUDFSrv.UDFElmType nElmType)
        {
            ArcGIS.Desktop.Mapping.Layer udfLayer = null;
            CHaUDFInfo pInfo = mdlHaUDFSrv.GetUDFInfo();
            if (pInfo == null)
                return udfLayer;
            int nIndex = 0;
            CHaWinAPI pWinAPI = new CHaWinAPI();
            switch (nElmType)
            {
                case mdlHaUDFSrv.UDFElmType.UDFTypeValve:
                    // A Map.mdb in the project database folder takes precedence; otherwise the
                    // same layer names are looked up under Map.gdb.
                    if (pWinAPI.FileExists(CHaPrjSrv.GetPrjDBPath() + "\\Map\\Map.mdb"))
                    {
                        // Valve option 1 uses the Junction layer, option 2 the Valve layer, and
                        // any other value the configured m_sValveLayer path.
                        nIndex = pInfo.m_nValveOption != 1
                          ? (pInfo.m_nValveOption != 2
                                ? await mdlHaUDFSrv.GetUDFValveLayerPathMapIndex(pMap, pInfo.m_sValveLayer)
                                : await mdlHaUDFSrv.GetUDFValveLayerPathMapIndex(pMap, CHaPrjSrv.GetPrjDBPath() + "\\Map\\Map.mdb\\Valve")
                            )
                          : await mdlHaUDFSrv.GetUDFValveLayerPathMapIndex(pMap, CHaPrjSrv.GetPrjDBPath() + "\\Map\\Map.mdb\\Junction");
                    }
                    else
                    {
                        nIndex = pInfo.m_nValveOption != 1
                          ? (pInfo.m_nValveOption != 2
                                ? await mdlHaUDFSrv.GetUDFValveLayerPathMapIndex(pMap, pInfo.m_sValveLayer)
                                : await mdlHaUDFSrv.GetUDFValveLayerPathMapIndex(pMap, CHaPrjSrv.GetPrjDBPath() + "\\Map\\Map.gdb\\Valve")
                            )
                          : await mdlHaUDFSrv.GetUDFValveLayerPathMapIndex(pMap, CHaPrjSrv.GetPrjDBPath() + "\\Map\\Map.gdb\\Junction");
                    }
                    if (nIndex >= 0)
                        udfLayer = pMap.Layers[nIndex];
                    break;
                case mdlHaUDFSrv.UDFElmType.UDFTypeHydrant:
                case mdlHaUDFSrv.UDFElmType.UDFTypeBlowoff:
                    // With junction hydrants, hydrants and blowoffs use the model's junction layer
                    // instead of the configured hydrant layer path.
                    if (pInfo.m_bJunctionHydrant)
                    {
                        udfLayer = ZentaRio.HaServices.CHaModelSrv.Instance.GetLayerByElmType(pMap, GlobalEnum.EL_TYPE.JUNCTION, "");
                        break;
                    }
                    nIndex = await CHaLayerSrv.GetLayerPathMapIndexEx(pMap, pInfo.m_sHydrantLayer, 1);
                    if (nIndex >= 0)
                        udfLayer = pMap.Layers[nIndex];
                    break;
                case mdlHaUDFSrv.UDFElmType.UDFTypePipe:
                    udfLayer = ZentaRio.HaServices.CHaModelSrv.Instance.GetLayerByElmType(pMap, GlobalEnum.EL_TYPE.PIPE, "");
                    break;
            }
            return udfLayer;
        }

        /// <summary>
        /// Identifies the element under pSearchEnvelop, checks it against the configured selection
        /// sets, and if it passes loads it into the UDF document window. Returns true only when the
        /// element was handed to the window.
        /// </summary>
        public static async Task<bool> ActivateUDFElm(int nNetWorkType, ArcGIS.Core.Geometry.Geometry pSearchEnvelop)
        {
            bool result = false;

            CHaUDFInfo pInfo = GetUDFInfo();
            if (pInfo == null)
            {
                return result;
            }
            // UDFTypeValve is only the starting type; SelectUDFFeature replaces it with the type
            // of the layer that produced the hit.
            var selectUDFFeatureItem = await SelectUDFFeature(mdlHaUDFSrv.UDFElmType.UDFTypeValve, (mdlHaUDFSrv.UDFNetworkType)nNetWorkType, pSearchEnvelop, true);
            ArcGIS.Core.Data.Feature pElmFea = selectUDFFeatureItem.Item1;
            UDFElmType pElmType = selectUDFFeatureItem.Item2;

            if (pElmFea == null)
            {
                return result;

            }
            // Junction-based hydrants must belong to the hydrant selection set; an unset set is
            // reported to the user, while a junction outside the set is rejected silently.
            if (pElmType == UDFElmType.UDFTypeHydrant || pElmType == UDFElmType.UDFTypeBlowoff)
            {
                if (pInfo.m_bJunctionHydrant)
                {
                    if (pInfo.m_sHydrantSelSetID.Length < 1)
                    {
                        CMsgSrv.SysMsg(NorvaTix.HaUDFSrv.Properties.Resources.STR_HYDRANT_SELECTION_SET_WAS_NOT, (CHaMsgInfo.MsgType)8, CHaMsgInfo.MsgPlace.Both);
                        return result;
                    }
                    if (!mdlHaUDFSrv.IsUDFNode(CHaStrHandle.StrTrim(pElmFea[2]), pInfo.m_sHydrantSelSetID, true))
                    {
                        return result;
                    }
                }
            }
            // Valve option 1 checks the junction valve set and option 2 the control valve set;
            // other options accept any valve feature without a set check.
            if (pElmType == UDFElmType.UDFTypeValve)
            {
                if (pInfo.m_nValveOption == 1)
                {
                    if (pInfo.m_sJunctionValveSelSet.Length < 1)
                    {
                        CMsgSrv.SysMsg(NorvaTix.HaUDFSrv.Properties.Resources.STR_VALVE_SELECTION_SET_WAS_NOT_SPECIFIED, (CHaMsgInfo.MsgType)8, CHaMsgInfo.MsgPlace.Both);
                        return result;
                    }
                    if (!mdlHaUDFSrv.IsUDFNode(CHaStrHandle.StrTrim(pElmFea[2]), pInfo.m_sJunctionValveSelSet, true))
                    {
                        return result;
                    }
                }
                else if (pInfo.m_nValveOption == 2)
                {
                    if (pInfo.m_sControlValveSelSet.Length < 1)
                    {
                        CMsgSrv.SysMsg(NorvaTix.HaUDFSrv.Properties.Resources.STR_VALVE_SELECTION_SET_WAS_NOT_SPECIFIED, (CHaMsgInfo.MsgType)8, CHaMsgInfo.MsgPlace.Both);
                        return result;
                    }
                    if (!mdlHaUDFSrv.IsUDFNode(CHaStrHandle.StrTrim(pElmFea[2]), pInfo.m_sControlValveSelSet, true))
                    {
                        return result;
                    }
                }
            }
            string sID = "";
            string sIDFld = "";
            int nIndex = 0;
            // Junction-based elements and pipes read their ID from field position 2 under the name
            // MOID; configured layers look up their own ID field by name.
            switch (pElmType)
            {
                case UDFElmType.UDFTypeValve:
                    if (pInfo.m_nValveOption == 1 || pInfo.m_nValveOption == 2)
                    {
                        sIDFld = "MOID";
                        nIndex = 2;
                    }
                    else
                    {
                        sIDFld = pInfo.m_sValveIDFld;
                        nIndex = ((ArcGIS.Core.Data.Row)pElmFea).FindField(sIDFld);
                    }
                    break;
                case mdlHaUDFSrv.UDFElmType.UDFTypeHydrant:
                case mdlHaUDFSrv.UDFElmType.UDFTypeBlowoff:
                    if (pInfo.m_bJunctionHydrant)
                    {
                        sIDFld = "MOID";
                        nIndex = 2;
                    }
                    else
                    {
                        sIDFld = pInfo.m_sHydrantIDFld;
                        nIndex = ((ArcGIS.Core.Data.Row)pElmFea).FindField(sIDFld);
                    }
                    break;
                case mdlHaUDFSrv.UDFElmType.UDFTypePipe:
                    sIDFld = "MOID";
                    nIndex = 2;
                    break;
            }
            // FindField returns -1 when the configured ID field is missing from the feature, so
            // the element cannot be identified and nothing is loaded.
            if (nIndex < 0)
            {
                return result;

            }
            sID = CHaStrHandle.StrTrim(pElmFea[nIndex]);
            // The window work runs through the form's Invoke; pending edits are updated and saved
            // before ReadElm loads the new element by type and ID.
            conDocWinUDF.Default.Invoke(new Action(() =>
            {
                  conDocWinUDF.Default.UpdateForm();
                  conDocWinUDF.Default.SaveChange();
                  conDocWinUDF.Default.ReadElm(pElmType, sID);
            }));
            return true;
        }

        /// <summary>
        /// Finds a feature by ID on the layer for the given element type, using the non-alias ID
        /// field from GetUDFFieldName; returns null when the map, layer or field name is
        /// unavailable.
        /// </summary>
        public static async Task<ArcGIS.Core.Data.Feature> SelectUDFElmentByID(
          mdlHaUDFSrv.UDFElmType nElmType,
          string sID)
        {
            ArcGIS.Core.Data.Feature pElmFea = null;
            Map pMap = CHaMapSrv.Instance.GetAoFocusMap();
            if (pMap == null)
                return pElmFea;
            FeatureLayer aoLayer = (FeatureLayer)await mdlHaUDFSrv.GetUDFLayer(pMap, nElmType);
            if (aoLayer == null)
                return pElmFea;
            ArcGIS.Core.Data.FeatureClass pFeatureClass = aoLayer.GetFeatureClass();
            string sIDFld = mdlHaUDFSrv.GetUDFFieldName(nElmType, false);
            if (sIDFld.Length < 1)
                return pElmFea;
            ArcGIS.Core.Data.RowCursor pCursor = null;

            // Single quotes in the ID are doubled for the where clause, e.g. A'1 becomes
            // MOID='A''1'; a null ID is searched as an empty string.
            pCursor = await CHaMapSelection.SearchFeatures(pFeatureClass, sIDFld + "='" + (sID ?? "").Replace("'", "''") + "'");
            if (pCursor == null)
                return pElmFea;
            // Only the first matching row is taken; the cursor is disposed once the feature has
            // been read.
            pCursor.MoveNext();
            pElmFea = pCursor.Current as ArcGIS.Core.Data.Feature;
            if (pCursor != null)
                pCursor.Dispose();
            return pElmFea;
        }

        /// <summary>
        /// Chooses the ID field name for an element type; with bAliasFld set, a non-empty labeling
        /// field replaces the ID field on configured hydrant and valve layers. Unknown types or
        /// missing UDF info give an empty string.
        /// </summary>
        public static string GetUDFFieldName(mdlHaUDFSrv.UDFElmType nElmType, bool bAliasFld = false)
        {
            string udfFieldName = "";
            CHaUDFInfo pInfo = mdlHaUDFSrv.GetUDFInfo();
            if (pInfo == null)
                return udfFieldName;
            string str;
            switch (nElmType)
            {
                case mdlHaUDFSrv.UDFElmType.UDFTypeHydrant:
                case mdlHaUDFSrv.UDFElmType.UDFTypeBlowoff:
                    str = !pInfo.m_bJunctionHydrant 
                      ? (!bAliasFld || pInfo.m_sHydrantIDLabelingFld.Length <= 0 
                            ? pInfo.m_sHydrantIDFld 
                            : pInfo.m_sHydrantIDLabelingFld
                        ) 
                      : "MOID";
                    break;
                case mdlHaUDFSrv.UDFElmType.UDFTypeValve:
                    // Any valve option other than 0 uses MOID here, while ActivateUDFElm uses MOID
                    // only for options 1 and 2.
                    str = pInfo.m_nValveOption != 0 ? "MOID" : (!bAliasFld || pInfo.m_sValveIDLabelingFld.Length <= 0 ? pInfo.m_sValveIDFld : pInfo.m_sValveIDLabelingFld);
                    break;
                case mdlHaUDFSrv.UDFElmType.UDFTypePipe:
                    str = "MOID";
                    break;
                default:
                    str = "";
                    break;
            }
            udfFieldName = str;
            return udfFieldName;
        }

        /// <summary>
        /// Shows the import dialog modally, owned by the attribute browser form, only when the
        /// dialog accepts nDataType in Init.
        /// </summary>
        public static void ImportUDFData(int nDataType)
        {
            frmImportUDFData f = new frmImportUDFData();
            if (f.Init(nDataType))
            {
                f.ShowDialog((System.Windows.Forms.IWin32Window)ZentaRio.HaMapSrv.CHaMapSrv.Instance.GetAttrBrowserForm());
            }
        }
    }
}
