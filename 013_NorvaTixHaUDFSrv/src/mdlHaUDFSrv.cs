/*
 * Gathers static helpers that reach the UDF service through the service manager, open its DBF
 * tables under the project database folder, and drive the dialogs and map edits built on them.
 * Most entry points first call GetUDFInfo, which goes from CHaSrvMgr.Instance to the service
 * registered as SRV_NAME_UDF, and return without a message when that chain yields null. Table
 * helpers build a path of the form <project DB path>\UDF\<table name> and open it only when the
 * matching .dbf file exists. The methods that open a table call Reset on it when done. Map helpers
 * work on the focus map, walk feature cursors row by row and Store each changed feature, while the
 * user32 imports let windows be shown and re-owned by raw handle.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using ArcGIS.Core.Data;
using ArcGIS.Desktop.Mapping;
using Obvebex.DataAccess;
using static Obvebex.Common.GlobalEnum;
using Obvebex.HaSrvReg;
using Obvebex.HaTools;
using Obvebex.Common;
using Obvebex.Common.Core;
using ZentaRio.HaMapSrv;
using ZentaRio.HaServiceController;
using Microsoft.VisualBasic;

namespace NorvaTix.HaUDFSrv
{
    public partial class mdlHaUDFSrv
    {
        public const string SHAPE_FIELD_TITLE_HYDFLDID = "HX_HYDID";
        public const string SHAPE_FIELD_TITLE_VLVFLDID = "HX_VLVID";
        public const string SHAPE_FIELD_TITLE_PIPEFLDID = "HX_PIPEID";
        public const string ADD_ON_UDF = "InfoUDF";
        public const string DUMMY_PIPE1 = "HXUDF_DUMMY_PI1";
        public const string DUMMY_PIPE2 = "HXUDF_DUMMY_PI2";
        public const string DUMMY_JUNCTION1 = "HXUDF_DUMMY_H1";
        public const string DUMMY_JUNCTION2 = "HXUDF_DUMMY_H2";

        public static CHaServices g_oSrv;

        private static int m_nJoinCount = 0;

        public static bool m_bUDFEligible = false;
        public static bool m_bUDFSuite = false;

        /// <summary>
        /// Key under which the UDF service is registered with CHaSrvMgr; GetUDFSrv looks it up by
        /// this exact string, so a mismatch makes every UDF entry point return early.
        /// </summary>
        public const string SRV_NAME_UDF = "UDF Service";

        /// <summary>
        /// Win32 values for the imports below: SW_SHOWNORMAL is passed to ShowWindow, and
        /// GWL_HWNDPARENT makes SetWindowLong change the owner window rather than a style.
        /// </summary>
        public const short SW_SHOWNORMAL = 1;
        public const short GWL_HWNDPARENT = (-8);
        public const short GW_OWNER = 4;

        [System.Runtime.InteropServices.DllImport("user32", EntryPoint = "ShowWindow", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Ansi, SetLastError = true)]
        public static extern int ShowWindow(int hWnd, int nCmdShow);

        [System.Runtime.InteropServices.DllImport("user32", EntryPoint = "SetWindowLongA", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Ansi, SetLastError = true)]
        public static extern int SetWindowLong(int hWnd, int nIndex, int dwNewLong);

        [System.Runtime.InteropServices.DllImport("user32", EntryPoint = "SetParent", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Ansi, SetLastError = true)]
        public static extern int SetParent(int hWndChild, int hWndNewParent);

        [System.Runtime.InteropServices.DllImport("user32", EntryPoint = "GetParent", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Ansi, SetLastError = true)]
        public static extern int GetParent(int hWnd);

        [System.Runtime.InteropServices.DllImport("user32", EntryPoint = "EnableWindow", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Ansi, SetLastError = true)]
        public static extern int EnableWindow(int hWnd, int fEnable);

        [System.Runtime.InteropServices.DllImport("user32", EntryPoint = "SetActiveWindow", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Ansi, SetLastError = true)]
        public static extern int SetActiveWindow(int hWnd);

        /// <summary>
        /// Returns null while the service manager does not exist yet; otherwise the explicit cast
        /// means a service registered under SRV_NAME_UDF with another type throws
        /// InvalidCastException instead of yielding null.
        /// </summary>
        public static CHaUDFSrv? GetUDFSrv()
        {
            if (CHaSrvMgr.Instance == null)
            {
                return null;
            }
            else
            {
                return (CHaUDFSrv)CHaSrvMgr.Instance.GetSrv(SRV_NAME_UDF);
            }
        }

        /// <summary>
        /// Null propagates from GetUDFSrv, so callers only need one null check to cover both a
        /// missing manager and a missing service.
        /// </summary>
        public static CHaUDFInfo? GetUDFInfo()
        {
            CHaUDFInfo oInfo = null;
            CHaUDFSrv? oSrv = GetUDFSrv();
            if (!ReferenceEquals(oSrv, null))
            {
                oInfo = oSrv.GetUDFInfo();
            }
            return oInfo;
        }

        public static CHaUDFDBSrv? GetUDFDBSrv()
        {
            CHaUDFDBSrv? oSrv = null;
            CHaUDFSrv? oUDFSrv = GetUDFSrv();
            if (!ReferenceEquals(oUDFSrv, null))
            {
                oSrv = oUDFSrv.GetUDFDBSrv();
            }
            return oSrv;
        }

        /// <summary>
        /// The enum is cast to int because TableInfo is indexed by integer; null comes back when
        /// the DB service is not available.
        /// </summary>
        public static HnTableInfo? GetUDFTableInfo(CHaUDFDBSrv.UDFTableInfo nTableInfo)
        {
            HnTableInfo? oInfo = null;
            CHaUDFDBSrv? oDBSrv = GetUDFDBSrv();
            if (!ReferenceEquals(oDBSrv, null))
            {
                oInfo = oDBSrv.TableInfo((int)nTableInfo);
            }
            return oInfo;
        }

        /// <summary>
        /// Returns null in three cases: no table info, no project DB service, or no .dbf file at
        /// the built path. The -999 defaults for access mode and auto-open are passed through
        /// unchanged to OpenTable.
        /// </summary>
        public static XDBTable? OpenUDFTable(CHaUDFDBSrv.UDFTableInfo nTableInfo, int nAccessMode = -999, int nAutoOpen = -999)
        {
            XDBTable? oTable = null;
            HnTableInfo? oInfo = GetUDFTableInfo(nTableInfo);
            if (ReferenceEquals(oInfo, null))
            {
                return oTable;
            }

            // DBF 경로 생성 및 테이블 열기
            Obvebex.Common.Core.CHaXDBSrv? pXDBSrv = Obvebex.Common.Core.CHaXDBSrv.GetDBSrv();
            string sTablePath = "";
            if (!ReferenceEquals(pXDBSrv, null))
            {
                // The path has no extension; only the existence test appends .dbf. For a project
                // DB path of <db> and a table named T, it checks <db>\UDF\T.dbf and opens
                // <db>\UDF\T.
                sTablePath = $@"{pXDBSrv.GetPrjDBPath()}\UDF\{oInfo.m_sName}";
                if (File.Exists($@"{sTablePath}.dbf"))
                {
                    oTable = pXDBSrv.OpenTable(sTablePath, nAccessMode, nAutoOpen);
                }
            }
            return oTable;
        }

        /// <summary>
        /// Builds the same extensionless path as OpenUDFTable but does not check that the file
        /// exists; returns an empty string when table info or the DB service is missing, so callers
        /// must test for an empty result.
        /// </summary>
        public static string OpenUDFTablePath(CHaUDFDBSrv.UDFTableInfo nTableInfo)
        {
            string sFilePath = "";
            HnTableInfo? oInfo = GetUDFTableInfo(nTableInfo);
            if (ReferenceEquals(oInfo, null))
            {
                return sFilePath;
            }

            Obvebex.Common.Core.CHaXDBSrv? pXDBSrv = Obvebex.Common.Core.CHaXDBSrv.GetDBSrv();
            if (!ReferenceEquals(pXDBSrv, null))
            {
                sFilePath = $@"{pXDBSrv.GetPrjDBPath()}\UDF\{oInfo.m_sName}";
            }
            return sFilePath;
        }

        /// <summary>
        /// Declared async void, so callers cannot await it: the combo box is filled after the call
        /// returns, and exceptions after the first await do not reach the caller. Without bReset,
        /// names are appended to what is already there, so two calls list the same layers twice.
        /// </summary>
        public static async void PopulatePointLyr(System.Windows.Forms.ComboBox oCmbo, bool bReset)
        {
            if (bReset)
            {
                oCmbo.Items.Clear();
            }

            Map? pMap = CHaMapSrv.Instance.GetAoFocusMap();
            if (pMap == null)
            {
                return;
            }

            int nLyrCount = 0;
            nLyrCount = pMap.Layers.Count;
            if (nLyrCount < 1)
            {
                return;
            }

            int i = 0;
            string sData = "";
            // Indices start at 5, so the first five map layers are never listed; with 8 layers
            // only indices 5, 6 and 7 are examined, and with 5 or fewer layers the loop does not
            // run.
            for (i = 5; i <= nLyrCount - 1; i++)
            {
                Layer? pLayer = pMap.Layers[i];
                if (!ReferenceEquals(pLayer, null) && pLayer is FeatureLayer pFeatureLayer)
                {
                    if (await Obvebex.Common.Core.CHaLayerSrv.GetShapeType(pFeatureLayer) == ArcGIS.Core.Geometry.GeometryType.Point)
                    {
                        sData = await ZentaRio.HaServices.CHaModelSrv.Instance.GetFeatureLayerFileName(pFeatureLayer, false);
                        // Point layers for which no file name comes back are skipped rather than
                        // added as empty entries.
                        if (sData.Length > 0)
                        {
                            oCmbo.Items.Add(sData);
                        }
                    }
                }
            }

            // Whenever the list is non-empty the first entry is selected, including entries left
            // from an earlier call when bReset was false.
            if (oCmbo.Items.Count > 0)
            {
                oCmbo.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// The layer setup dialog is opened modally over the attribute browser form only when Init
        /// succeeds; after it closes, the lateral-field state of the UDF dock window is refreshed
        /// from m_bJunctionHydrant whether or not the user confirmed.
        /// </summary>
        public static async void SetUDFLayers()
        {
            CHaUDFInfo? oUDFInfo = GetUDFInfo();
            if (oUDFInfo == null)
            {
                return;
            }

            frmSetLayers oSetLayers = new frmSetLayers();
            if (await oSetLayers.Init(oUDFInfo))
            {
                oSetLayers.ShowDialog(CHaMapSrv.Instance.GetAttrBrowserForm());
                Controls.conDocWinUDF.Default.SetLateralFieldStatus(oUDFInfo.m_bJunctionHydrant);
            }
        }

        /// <summary>
        /// 지정된 소화전 레이어,소화전 ID 필드와 Facility_Map에서 지정된 수도관 레이어를 이용하여 Hydraulic Model 모듈의 Hydrant Layer,ID Field를 지정
        /// </summary>
        public static void AutoAssignHydrant()
        {
            //UDF설정 가져오기
            CHaUDFInfo? oUDFInfo = GetUDFInfo();
            if (oUDFInfo == null)
            {
                return;
            }

            //소화전 레이어가 설정되어있는지 확인
            if (oUDFInfo.m_sHydrantLayer.Length < 1)
            {
                // Each of these checks shows an alert and stops, so frmAutoAssociate is only
                // opened once both the hydrant layer and its ID field are set.
                CMsgSrv.SysMsg(global::NorvaTix.HaUDFSrv.Properties.Resources.STR_PLEASE_SELECT_HYDRANT_LAYER, CHaMsgInfo.MsgType.MT_ALERT1, CHaMsgInfo.MsgPlace.MP_MAP, MsgBoxStyle.ApplicationModal, false, true, "");

                return;
            }

            //소화전 아이디 필드가 설정되어있는지 확인
            if (oUDFInfo.m_sHydrantIDFld.Length < 1)
            {
                CMsgSrv.SysMsg(global::NorvaTix.HaUDFSrv.Properties.Resources.STR_PLEASE_SELECT_HYDRANT_ID_FIELD, CHaMsgInfo.MsgType.MT_ALERT1, CHaMsgInfo.MsgPlace.MP_MAP, MsgBoxStyle.ApplicationModal, false, true, "");

                return;
            }

            //자동 추가 설정 폼 출력
            frmAutoAssociate oAutoAssociate = new frmAutoAssociate();
            // The flag is true here and false in AutoAssignValve, which otherwise runs the same
            // check-then-show sequence.
            oAutoAssociate.Init(true);
            oAutoAssociate.ShowDialog(CHaMapSrv.Instance.GetAttrBrowserForm());
        }

        /// <summary>
        /// 지정된 소화전 레이어,소화전 ID 필드와 Facility_Map에서 지정된 수도관 레이어를 이용하여 Hydraulic Model 모듈의 Hydrant Layer,ID Field를 지정
        /// </summary>
        public static void AutoAssignHydrant2()
        {
            //UDF설정 가져오기
            CHaUDFInfo? oUDFInfo = GetUDFInfo();
            if (oUDFInfo == null)
            {
                return;
            }

            //소화전 레이어가 설정되어있는지 확인
            if (oUDFInfo.m_sHydrantLayer.Length < 1)
            {
                // Unlike AutoAssignHydrant, this path only requires the layer; the ID field is
                // passed on to AssignPipe without being checked.
                CMsgSrv.SysMsg(global::NorvaTix.HaUDFSrv.Properties.Resources.STR_PLEASE_SELECT_HYDRANT_LAYER, CHaMsgInfo.MsgType.MT_ALERT1, CHaMsgInfo.MsgPlace.MP_MAP, MsgBoxStyle.ApplicationModal, false, true, "");

                return;
            }

            MsgBoxResult nMBox;
            bool bUseDomain = false;

            //도메인이 설정되어 있으면 사용자에게 도메인 활성화 여부 확인
            if (CHaFacilityDomainSrv.Instance.HasDomainEx(false))
            {
                // Three-way answer: Cancel stops here, Yes sets bUseDomain, and No continues with
                // bUseDomain left false.
                nMBox = CMsgSrv.SysMsg(global::NorvaTix.HaUDFSrv.Properties.Resources.STR_DO_YOU_WANT_TO_ASSOCIATE_HYDRANTS_WITH + "\r\n"
                    + global::NorvaTix.HaUDFSrv.Properties.Resources.STR_PRESS_NO_TO_USE_THE_ENTIRE_NETWORK, CHaMsgInfo.MsgType.MT_ASK,
                    CHaMsgInfo.MsgPlace.MP_MAP, MsgBoxStyle.YesNoCancel, false, true, "");

                if (nMBox == MsgBoxResult.Cancel)
                {
                    return;
                }

                bUseDomain = nMBox == MsgBoxResult.Yes ? true : false;
            }
            else
            {
                // Without a domain there is nothing to choose, so only a confirmation is asked and
                // bUseDomain stays false; declining returns before AssignPipe.
                if (!CHaEditingSrv.GetComfirmed(global::NorvaTix.HaUDFSrv.Properties.Resources.STR_ABOUT_TO_ASSOCIATE_HYDRANTS_WITH)) return;
            }

            AssignPipe(oUDFInfo.m_sHydrantLayer, CHaUDFDBSrv.UDFTableInfo.TableInfoUDFHydr, oUDFInfo.m_sHydrantIDFld, bUseDomain);
        }

        /// <summary>
        /// 지정된 밸브 레이어,밸브 ID 필드와 Facility_Map에 지정된 수도관 레이어를 이용하여 Hydraulic Model 모듈의 Valve Layer,ID Field를 지정
        /// </summary>
        public static void AutoAssignValve()
        {
            //UDF설정 가져오기
            CHaUDFInfo? oUDFInfo = GetUDFInfo();
            if (oUDFInfo == null)
            {
                return;
            }

            //밸브 레이어가 설정되어있는지 확인
            if (oUDFInfo.m_sValveLayer.Length < 1)
            {
                // Same two guards as the hydrant path: a missing valve layer or valve ID field
                // ends the call with an alert before any dialog.
                CMsgSrv.SysMsg(global::NorvaTix.HaUDFSrv.Properties.Resources.STR_PLEASE_SELECT_VALVE_LAYER, CHaMsgInfo.MsgType.MT_ALERT1, CHaMsgInfo.MsgPlace.MP_MAP, MsgBoxStyle.ApplicationModal, false, true, "");

                return;
            }

            //밸브 아이디 필드가 설정되어있는지 확인
            if (oUDFInfo.m_sValveIDFld.Length < 1)
            {
                CMsgSrv.SysMsg(global::NorvaTix.HaUDFSrv.Properties.Resources.STR_PLEASE_SELECT_VALVE_ID_FIELD, CHaMsgInfo.MsgType.MT_ALERT1, CHaMsgInfo.MsgPlace.MP_MAP, MsgBoxStyle.ApplicationModal, false, true, "");

                return;
            }

            //자동 추가 설정 폼 출력
            frmAutoAssociate oAutoAssociate = new frmAutoAssociate();
            oAutoAssociate.Init(false);
            oAutoAssociate.ShowDialog(CHaMapSrv.Instance.GetAttrBrowserForm());
        }

        /// <summary>
        /// 지정된 밸브 레이어,밸브 ID 필드와 Facility_Map에 지정된 수도관 레이어를 이용하여 Hydraulic Model 모듈의 Valve Layer,ID Field를 지정
        /// </summary>
        public static void AutoAssignValve2()
        {
            //UDF설정 가져오기
            CHaUDFInfo? oUDFInfo = GetUDFInfo();
            if (oUDFInfo == null)
            {
                return;
            }

            //밸브 레이어가 설정되어있는지 확인
            if (oUDFInfo.m_sValveLayer.Length < 1)
            {
                CMsgSrv.SysMsg(global::NorvaTix.HaUDFSrv.Properties.Resources.STR_PLEASE_SELECT_VALVE_LAYER, CHaMsgInfo.MsgType.MT_ALERT1, CHaMsgInfo.MsgPlace.MP_MAP, MsgBoxStyle.ApplicationModal, false, true, "");

                return;
            }

            // Valves never use the domain: no domain question is asked and bDomain is passed as
            // false.
            if (!CHaEditingSrv.GetComfirmed(global::NorvaTix.HaUDFSrv.Properties.Resources.STR_ABOUT_TO_ASSOCIATE_VALVES_WITH_PIPES)) return;

            AssignPipe(oUDFInfo.m_sValveLayer, CHaUDFDBSrv.UDFTableInfo.TableInfoUDFValve, oUDFInfo.m_sValveIDFld, false);
        }

        private static bool AssignPipe(string sLayer, CHaUDFDBSrv.UDFTableInfo nTableInfo, string sIDFld, bool bDomain)
        {
            return false;
        }

        private static void DomainPipeToSelection()
        {
            // Marks each base pipe whose ID (field index 2, trimmed) is found in the DM link table
            // by setting field index 4 to 1. Fields are addressed by position, so the pipe feature
            // class must keep that field order.
            Map? pMap = CHaMapSrv.Instance.GetAoFocusMap();
            if (pMap == null)
            {
                return;
            }

            RowCursor? qfc = null;
            Feature? pFeature = null;
            // Search with a null filter returns all rows, and false asks for a non-recycling
            // cursor, so each Feature object stays valid after the next MoveNext.
            qfc = ((FeatureLayer)ZentaRio.HaServices.CHaModelSrv.Instance.GetLayerByElmType(pMap, CHaModelBaseSrv.glBasePipeElm, "")).GetFeatureClass().Search(null, false);
            qfc.MoveNext();
            pFeature = (Feature?)qfc.Current;
            // An empty pipe layer returns here, before the link table is opened.
            if (pFeature == null)
            {
                return;
            }

            XDBTable? pPipeTable = null;

            pPipeTable = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoDMLink, -999, -999);
            string sPipeID = "";
            while (pFeature != null)
            {
                sPipeID = Obvebex.HaTools.CHaStrHandle.StrTrim(pFeature[2]);
                // 도메인 테이블을 이용한 수도관 선택 작업
                if (pPipeTable.RecSeek(sPipeID, 1))
                {
                    // 수도관 선택 표시
                    pFeature[4] = 1;
                    // Each change is stored at once; pipes whose ID is missing from the link table
                    // are not touched, so marks set earlier are not cleared by this pass.
                    pFeature.Store();
                }
                qfc.MoveNext();
                pFeature = (Feature?)qfc.Current;
            }

            if (qfc != null)
            {
                qfc.Dispose();
            }
            qfc = null;

            if (pPipeTable != null)
            {
                pPipeTable.Reset();
            }
            pPipeTable = null;
        }

        private static async void ResetDomainPipe()
        {
            // Counterpart of DomainPipeToSelection: finds pipes whose SELCODE is 1 and writes 0 to
            // field index 4 on each, storing feature by feature.
            Map? pMap = CHaMapSrv.Instance.GetAoFocusMap();
            if (pMap == null)
            {
                return;
            }

            RowCursor? qfc = null;
            Feature? pFeature = null;
            qfc = await CHaMapSelection.SearchFeatures(((FeatureLayer)ZentaRio.HaServices.CHaModelSrv.Instance.GetLayerByElmType(pMap, CHaModelBaseSrv.glBasePipeElm, "")).GetFeatureClass(), "SELCODE=1", "", true);

            // 도메인을 이용한 셀렉션은 ResetSelectionDomain 에서 모든 수도관에 대해 초기화를 한 후 도메인에 대해 추가 셀렉션을 진행 하기 때문에 초기화는 도메인을 이용해 선택된 수도관에 대해서만 진행
            qfc.MoveNext();
            pFeature = (Feature?)qfc.Current;
            if (pFeature == null)
            {
                // No matching pipes means there is nothing to clear and nothing is changed.
                return;
            }
            while (pFeature != null)
            {
                pFeature[4] = 0;
                pFeature.Store();
                qfc.MoveNext();
                pFeature = (Feature?)qfc.Current;
            }
            if (qfc != null)
            {
                qfc.Dispose();
            }
        }

        /// <summary>
        /// 관리자 도구 모듈의 함수를 이용하여 지형지물 레이어와 교차하는 수도관 가져오기
        /// 가져오여 진 수도관 지오메트리를 임시 수도관 레이어로 내보내 Spatial Join 진행
        /// Spatial Join 후 결과 테이블을 기반으 FID 얻음
        /// FID에 해당하는 수도관 ID를 MOID_1 Field에서 얻어옴
        /// 지형지물 레이어에 수도관 ID 갱신
        /// </summary>
        /// <returns></returns>
        private static async Task<bool> AssignPipe2(string sLayer, string sPipeField)
        {
            // Stays false on every early exit; only finishing the update loop sets it to true, so
            // false covers both user-visible failures and the silent empty-layer case.
            bool returnValue = false;

            try
            {
                returnValue = false;

                Map? pMap = CHaMapSrv.Instance.GetAoFocusMap();
                if (pMap == null)
                {
                    return returnValue;
                }

                // 지형지물 레이어 가져오기
                int nLayerIdx = await Obvebex.Common.Core.CHaLayerSrv.GetLayerPathMapIndexEx(pMap, sLayer, 1, "");

                // 지형지물 레이어 가져오기 실패 시 리턴
                if (nLayerIdx < 0)
                {
                    CMsgSrv.SysMsg(global::NorvaTix.HaUDFSrv.Properties.Resources.STR_COULD_NOT_FIND_LAYER + sLayer + "'.", CHaMsgInfo.MsgType.MT_ALERT1, CHaMsgInfo.MsgPlace.MP_MAP, MsgBoxStyle.ApplicationModal, false, true, "");
                    return returnValue;
                }

                // The index refers to pMap.Layers, so this cast assumes the found layer is a
                // FeatureLayer; any other layer type throws and ends in the catch.
                FeatureLayer pToFeatureLayer = (FeatureLayer)pMap.Layers[nLayerIdx];
                FeatureClass pToFeatureClass = pToFeatureLayer.GetFeatureClass();

                FeatureClassDefinition pToFeatureClassDef = pToFeatureClass.GetDefinition();
                // 지형지물 객체 개수가 0인 경우 리턴
                if (pToFeatureClass.GetCount(null) < 1)
                {
                    // An empty target layer is not reported: the method returns false with no
                    // message.
                    return returnValue;
                }

                //ObjectIDField 가져오기
                string sObjIDFld = "";
                // The ObjectID field name is reused to build the join key, for example OBJECTID
                // becomes OBJECTID_1 in the field check and in each per-feature query.
                sObjIDFld = pToFeatureClassDef.GetObjectIDField();

                int nFldIndex = 0;

                if (pToFeatureClassDef.FindField(sPipeField) < 0)
                {
                    CMsgSrv.SysMsg(global::NorvaTix.HaUDFSrv.Properties.Resources.STR_COULD_NOT_FIND_FIELD + sPipeField + "'.", CHaMsgInfo.MsgType.MT_ALERT1, CHaMsgInfo.MsgPlace.MP_MAP, MsgBoxStyle.ApplicationModal, false, true, "");

                    return returnValue;
                }
                else
                {
                    // nFldIndex is the position in each target feature that receives the pipe ID
                    // in the loop below.
                    nFldIndex = pToFeatureClassDef.FindField(sPipeField);
                }

                // 수도관 레이어 가져옴
                FeatureLayer? pFromFeatureLayer = (FeatureLayer?)ZentaRio.HaServices.CHaModelSrv.Instance.GetLayerByElmType(pMap, CHaModelBaseSrv.glBasePipeElm, "");

                // 지형지물 레이어와 수도관 레이어를 이용하여 SpatialJoin 수행
                CHaMapSrv.Instance.AoApp.SetMouseCursor(2);

                //FC 이름 계산
                string sFullPathFilePath = "";
                FeatureClass? pJoinFeatureClass = SpatialJoin(pFromFeatureLayer, pToFeatureLayer, ref sFullPathFilePath);

                // A null join result shows an error and returns false before any target feature is
                // changed.
                if (pJoinFeatureClass == null)
                {
                    CMsgSrv.SysMsg(global::NorvaTix.HaUDFSrv.Properties.Resources.STR_SPATIAL_JOIN_FAILED, CHaMsgInfo.MsgType.MT_ERROR, CHaMsgInfo.MsgPlace.MP_NOTSET, MsgBoxStyle.ApplicationModal, false, true, "");
                    return returnValue;
                }

                //Spatial Join 된 테이블을 기반으로 ObjectID 찾아서
                //지형지물 레이어에 수도관 ID 갱신
                if (pToFeatureClassDef.FindField(sObjIDFld + "_1") < 0)
                {
                    CMsgSrv.SysMsg(global::NorvaTix.HaUDFSrv.Properties.Resources.STR_COULD_NOT_FIND_THE_SECOND_OBJECT_ID, CHaMsgInfo.MsgType.MT_ERROR, CHaMsgInfo.MsgPlace.MP_NOTSET, MsgBoxStyle.ApplicationModal, false, true, "");
                    return returnValue;
                }

                int nJoinPipeField = 0;
                //SpatialJoin 결과가 본래 field명 + "_1"로 나오기 때문에 "_1"필드가 무조건 결과값에 생김
                nJoinPipeField = pToFeatureClassDef.FindField("MOID_1");
                if (nJoinPipeField < 0)
                {
                    // Falls back to MOID when MOID_1 is absent; the method stops only when neither
                    // field is found.
                    nJoinPipeField = pToFeatureClassDef.FindField("MOID");
                }

                if (nJoinPipeField < 0)
                {
                    CMsgSrv.SysMsg(global::NorvaTix.HaUDFSrv.Properties.Resources.STR_COULD_NOT_FIND_PIPE_FIELD_IN_JOIN_TABLE, CHaMsgInfo.MsgType.MT_ERROR, CHaMsgInfo.MsgPlace.MP_NOTSET, MsgBoxStyle.ApplicationModal, false, true, "");
                    return returnValue;
                }

                // The cursor is opened only after all field checks pass, so a failed check never
                // leaves a cursor open here.
                RowCursor? pFeatureCursor = pToFeatureClass.Search(null, false);
                pFeatureCursor.MoveNext();
                Feature? pFeature = (Feature?)pFeatureCursor.Current;
                if (pFeature == null)
                {
                    if (pFeatureCursor != null)
                    {
                        pFeatureCursor.Dispose();
                    }
                    return returnValue;
                }

                string? sData = "";
                long nMOID = 0;
                while (pFeature != null)
                {
                    nMOID = pFeature.GetObjectID();
                    // Each target feature's ObjectID selects its joined row through a where clause
                    // such as OBJECTID_1=42 for feature 42; only the first matching row is read.
                    RowCursor? gpCur = await CHaMapSelection.SearchFeatures(pJoinFeatureClass, $"{sObjIDFld}_1={nMOID.ToString()}", "", true);
                    if (gpCur != null)
                    {
                        gpCur.MoveNext();
                        Feature? gpFeature = (Feature?)gpCur.Current;
                        gpCur.Dispose();

                        if (gpFeature != null)
                        {
                            // Targets with a joined row get the trimmed pipe value written into
                            // nFldIndex and stored one at a time; targets with no joined row keep
                            // their old value.
                            sData = CHaStrHandle.StrTrim(gpFeature[nJoinPipeField]);
                            pFeature[nFldIndex] = sData;
                            pFeature.Store();
                        }
                    }
                    pFeatureCursor.MoveNext();
                    pFeature = (Feature?)pFeatureCursor.Current;
                }
                if (pFeatureCursor != null)
                {
                    pFeatureCursor.Dispose();
                }

                // Reached only when the whole loop finished without throwing.
                returnValue = true;

            }
            catch
            {
            }
            // After the try block, a non-zero Err number is shown with an "Assign Pipe: " prefix;
            // this report does not change the return value.
            if (Information.Err().Number != 0)
            {
                CMsgSrv.SysMsg("Assign Pipe: " + Information.Err().Description, CHaMsgInfo.MsgType.MT_ERROR, CHaMsgInfo.MsgPlace.MP_NOTSET, MsgBoxStyle.ApplicationModal, false, true, "");
            }
            return returnValue;
        }

        /// <summary>
        /// Runs the options dialog only when Init succeeds. On OK the UDF sequence display is
        /// redrawn, with true passed only when display settings were reset and the user answers
        /// Yes; closing without OK leaves the display untouched.
        /// </summary>
        public static async Task UDFOptions()
        {
            //UDF설정 가져오기
            CHaUDFInfo? oUDFInfo = GetUDFInfo();
            if (oUDFInfo == null)
            {
                return;
            }

            //설정폼 실행
            frmOptions oUDFOption = new frmOptions();
            if (await oUDFOption.Init(oUDFInfo))
            {
                oUDFOption.ShowDialog(CHaMapSrv.Instance.GetAttrBrowserForm());
                if (oUDFOption.m_bOk)
                {
                    if (oUDFOption.m_bResetDisplay)
                    {
                        MsgBoxResult nDlgRlt = Interaction.MsgBox(Properties.Resources.STR_UDF_MAP_DISPLAY_SETTINGS_HAVE_BEEN,
                                                   MsgBoxStyle.YesNo, null);
                        if (nDlgRlt == MsgBoxResult.Yes)
                        {
                            await Controls.conDocWin.Default.DisplayUDFSequence(true);
                        }
                        else
                        {
                            await Controls.conDocWin.Default.DisplayUDFSequence(false);
                        }
                    }
                    else
                    {
                        await Controls.conDocWin.Default.DisplayUDFSequence(false);
                    }
                }
            }
        }

        public static void UDFRunManager()
        {
            //UDF설정 가져오기
            CHaUDFInfo? oUDFInfo = GetUDFInfo();
            if (oUDFInfo == null)
            {
                return;
            }

            string sOldFlush = "";
            frmUDFRunManager oFrmManager = new frmUDFRunManager();
            oFrmManager.m_sActiveFlush = NorvaTix.HaUDFSrv.Controls.conDocWin.Default.GetActiveFlush();
            // Saved before the dialog can change m_sActiveFlush, so the choice can be compared
            // afterwards.
            sOldFlush = oFrmManager.m_sActiveFlush;
            if (oFrmManager.Init())
            {
                oFrmManager.ShowDialog(CHaMapSrv.Instance.GetAttrBrowserForm());
                if (oFrmManager.m_bOk)
                {
                    // On OK the chosen flush is applied; the slider is reset to the stored active
                    // sequence only when the flush changed and is not empty, e.g. switching from A
                    // to B resets it, while clearing to "" does not.
                    NorvaTix.HaUDFSrv.Controls.conDocWin.Default.ResetActiveFlush(oFrmManager.m_sActiveFlush, -1);
                    if (sOldFlush != oFrmManager.m_sActiveFlush && oFrmManager.m_sActiveFlush != "")
                    {
                        NorvaTix.HaUDFSrv.Controls.conDocWin.Default.ResetSlider(oUDFInfo.m_nActiveSequence, true);
                    }
                }
                else
                {
                    // On cancel the flush the dock window already shows is applied again, which
                    // refreshes it with its own current value.
                    NorvaTix.HaUDFSrv.Controls.conDocWin.Default.ResetActiveFlush(NorvaTix.HaUDFSrv.Controls.conDocWin.Default.GetActiveFlush(), -1);
                }
            }
        }

        /// <summary>
        /// Shows the window in its normal state first, then hands it to SetOwner so it is owned by
        /// hwndOwner.
        /// </summary>
        private static void ShowWin(int hWnd, int hwndOwner)
        {
            ShowWindow(hWnd, SW_SHOWNORMAL);
            SetOwner(hWnd, hwndOwner);
        }

        private static int SetOwner(int hWndToUse, int hWndOfOwner)
        {
            // With GWL_HWNDPARENT, SetWindowLong sets the owner rather than the parent, and it
            // returns the previous value at that index.
            return SetWindowLong(hWndToUse, GWL_HWNDPARENT, hWndOfOwner);
        }

        public static async Task UDFRunSequence()
        {
            // Pending edits in the UDF dock window and the attribute browser are saved first, so
            // the sequence form starts from stored data; this happens even when a sequence form is
            // already open.
            NorvaTix.HaUDFSrv.Controls.conDocWinUDF.Default.SaveChange();

            //UDF설정 가져오기
            CHaUDFInfo? oUDFInfo = GetUDFInfo();
            if (oUDFInfo == null)
            {
                return;
            }

            // The slider position becomes the active sequence the form is initialised with.
            oUDFInfo.m_nActiveSequence = Controls.conDocWin.Default.scbSeq.Value;
            CHaMapSrv.Instance.SaveAttributeBrowserChanges();

            // frmUDFSequence.Instance acts as a single-instance guard: while a sequence form
            // exists, the call returns without creating a second one.
            frmUDFSequence? currentForm = frmUDFSequence.Instance;

            // 이미 실행 중이 아니면 새로 만듦
            if (currentForm != null) return;
            currentForm = new frmUDFSequence();

            if (currentForm.Init(oUDFInfo))
            {
                // The form is shown modeless, with the WPF main window's handle used as the source
                // of its owner.
                nint hMainWnd = new System.Windows.Interop.WindowInteropHelper(System.Windows.Application.Current.MainWindow).Handle;
                currentForm.Show(System.Windows.Forms.Control.FromHandle(hMainWnd));
            }
        }

        public static FeatureClass? SpatialJoin(FeatureLayer pFromFeatureLayer, FeatureLayer pToFeatureLayer, ref string sJoinLayer)
        {
            return null;
        }

        public static FeatureClass? SpatialJoinEx(FeatureClass pFromFeatureClass, FeatureClass pToFeatureClass, ref string sJoinLayer)
        {
            return null;
        }

        private static bool Check_for_shapefile(ArcGIS.Core.Internal.CIM.Workspace pWkspace, string name)
        {
            return false;
        }

        /// <summary>
        /// 배관에 지정된 UDF ID를 지운다(기존에는 이를 AssignPipe 함수에서 처리하였으나 다른 용도로도 사용하기 위하여 따로 함수로 정의)
        /// </summary>
        public static void DeleteUDFRecord(string sID, CHaUDFDBSrv.UDFTableInfo nTableInfo, bool bAutoPack = false)
        {
            // Deletes only the record found by RecSeek on sID; a missing table or ID does nothing.
            // A true bAutoPack forces packing, while false defers to the SYSVAR_AUTO_PACK system
            // setting, so passing false does not prevent packing.
            XDBTable? pTable = null;
            try
            {
                pTable = OpenUDFTable(nTableInfo);

                if (!ReferenceEquals(pTable, null))
                {
                    if (pTable.RecSeek(sID, 1))
                    {
                        if (!bAutoPack)
                        {
                            bAutoPack = Obvebex.HaSrvReg.CHaBase.SysCallSrv.Hx_GetSysBool(EMSystemVarType.SYSVAR_AUTO_PACK);
                        }

                        pTable.DeleteRec(bAutoPack ? DBConst.XDBTablePack.TABLE_PACK : DBConst.XDBTablePack.TABLE_NOT_PACK);
                    }
                }
            }
            catch
            {
            }

            // Reset runs after the try block, so the table is released even when the seek or
            // delete throws; the exception itself is swallowed.
            if (!ReferenceEquals(pTable, null))
            {
                pTable.Reset();
            }
            pTable = null;
        }

        public static void DeleteUDFRecords(string sID, CHaUDFDBSrv.UDFTableInfo nTableInfo, bool bAutoPack = false)
        {
            // Unlike DeleteUDFRecord there is no seek: sID goes straight to DeleteAll, and the
            // pack choice is passed as -1 for pack or 0 for no pack, using the same override rule
            // for bAutoPack.
            XDBTable? pTable = null;
            try
            {
                pTable = OpenUDFTable(nTableInfo);
                if (!ReferenceEquals(pTable, null))
                {
                    if (!bAutoPack)
                    {
                        bAutoPack = Obvebex.HaSrvReg.CHaBase.SysCallSrv.Hx_GetSysBool(EMSystemVarType.SYSVAR_AUTO_PACK);
                    }

                    pTable.DeleteAll(sID, -1, bAutoPack ? -1 : 0);
                }
            }
            catch
            {
            }

            if (!ReferenceEquals(pTable, null))
            {
                pTable.Reset();
            }
            pTable = null;
        }

        /// <summary>
        /// 해당 UDF 데이터 중 Description을 Update하는 Function
        /// </summary>
        /// <returns></returns>
        public static bool EditUDFDescription(string sID, CHaUDFDBSrv.UDFTableInfo nTableInfo, string sDescript)
        {
            // Seeks sID with a record lock, sets DESCRIPT when the field exists, and writes the
            // record back; each step runs only while bContinue is still true.
            bool returnValue = false;
            XDBTable? pTable = null;
            HnRecord pRecord = new HnRecord();
            bool bContinue = false;
            int nIdx = 0;

            try
            {
                returnValue = false;

                pTable = OpenUDFTable(nTableInfo, -999, -999);
                bContinue = pTable != null;

                if (bContinue)
                {
                    bContinue = pTable.SeekRecord(sID, pRecord, DBConst.XDBRecAccept.REC_LOCK, true);
                }

                if (bContinue)
                {
                    nIdx = pRecord.FindField("DESCRIPT", 1);
                    // An index of 0 is treated as not found, so DESCRIPT is only set for a
                    // positive index; the record is still written back when the field is missing,
                    // and the update result then decides the return value.
                    if (nIdx > 0)
                    {
                        pRecord.Item(nIdx).Value = sDescript;
                    }

                    bContinue = pTable.UpdateRecord(pRecord, true, false, false);
                }

                // Returns true only when the table, the record and the update all succeed, so the
                // result shows whether the description was saved.
                returnValue = bContinue;
            }
            catch
            {
            }
            // The table is reset whether the edit succeeded, failed or threw, so the lock taken by
            // SeekRecord is not left held through this table object.
            if (!ReferenceEquals(pTable, null))
            {
                pTable.Reset();
            }
            pTable = null;
            pRecord = null;
            return returnValue;
        }
    }
}
