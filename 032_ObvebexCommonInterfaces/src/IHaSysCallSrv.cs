/*
 * Gathers many system-level calls behind one interface. These cover application and project setup,
 * data-bag settings, database table edits, output handles and tags, scenario switching, ID
 * suggestions, progress meters, undo and redo, units, file and folder utilities, network tracing,
 * dialogs and help. Many members report success as bool. Several members named for keys, tags,
 * folders and file names return nint rather than string. Parameters mix GlobalEnum values with raw
 * int codes, and window handles appear as both int and nint, so callers often convert at the call
 * site.
 */
using System.Text;

namespace Obvebex.Common.Interfaces {

    public interface IHaSysCallSrv {
        /// <summary>
        /// Takes a plain int code, while Hx_GetSysBool and Hx_GetSysDouble take
        /// GlobalEnum.EMSystemVarType. A caller holding the enum must cast it to int here and for
        /// Hx_GetSysLong.
        /// </summary>
        string GetSysStr(int nVarEMType);
        /// <summary>
        /// Availability and eligibility come back through two ref byte parameters, separate from
        /// the bool result.
        /// </summary>
        bool Hx_AddOnQuery(string szAddOnName, ref byte bAvailable, ref byte bElligible);
        int Hx_AppFindPrjID(string szKey);
        /// <summary>
        /// The project folder and key come back as nint, yet Hx_AppSetPrjIDKey accepts the key as a
        /// string.
        /// </summary>
        nint Hx_AppGetPrjIDFolder(int nPrjID);
        nint Hx_AppGetPrjIDKey(int nPrjID);
        bool Hx_AppInit(GlobalEnum.ApplicationType nAppType, nint hWndApp, nint hWndAppFrame);
        int Hx_AppNewPrjID(string szKey);
        void Hx_AppReset(GlobalEnum.ApplicationType nAppType);
        bool Hx_AppSetPrjIDKey(int nPrjID, string szKey);
        bool Hx_AppShowAbout(int hWndParent, string szModuleTitle);
        bool Hx_CB2MO(string szCBTable, string szMOTable, bool bAppendOnly);
        void Hx_DataBagDropGroup(int nDataBagType, string sGroup);
        int Hx_DataBagFindGroupIndex(int nDataBagType, string sGroup);
        /// <summary>
        /// The bool, double and int getters each return the type of their default argument.
        /// Hx_DataBagGetString takes a string default but returns nint.
        /// </summary>
        bool Hx_DataBagGetBool(int nDataBagType, string sGroup, string sKey, bool bDefault);
        double Hx_DataBagGetDouble(int nDataBagType, string sGroup, string sKey, double rDefault);
        int Hx_DataBagGetLong(int nDataBagType, string sGroup, string sKey, int nDefault);
        nint Hx_DataBagGetString(int nDataBagType, string sGroup, string sKey, string sDefault);
        bool Hx_DataBagSaveBool(int nDataBagType, string sGroup, string sKey, bool b);
        /// <summary>
        /// Accepts any object, unlike the typed save methods beside it that fix the value type.
        /// </summary>
        bool Hx_DataBagSaveData(int nDataBagType, string sGroup, string sKey, object s);
        bool Hx_DataBagSaveDouble(int nDataBagType, string sGroup, string sKey, double d);
        bool Hx_DataBagSaveLong(int nDataBagType, string sGroup, string sKey, int l);
        bool Hx_DataBagSaveString(int nDataBagType, string sGroup, string sKey, string s);
        bool Hx_DBApplyQuerySet(string sQyrSetId, bool bUseActive);
        bool Hx_DBChangeID(int nElmType, string sOldID, string sNewID);
        void Hx_DBClean(int nIndex);
        void Hx_DBClear();
        bool Hx_DBCopyFieldByID(string sFromTable, string sFromFieldTitle, string sToTable, int nToFieldIdx);
        bool Hx_DBEditElmTable(int nWndHandle, int nNetworkType, bool bUseActive, int nScopeOption, string sNodeSelection, string sLinkSelection);
        bool Hx_DBEditField(string sTableTitle, int hWnd, bool bViewOnly);
        /// <summary>
        /// Maximum, minimum and average come back through ref doubles, so the caller must pass
        /// variables that are already assigned.
        /// </summary>
        bool Hx_DBFieldStatistics(string sFillTable, string sFieldTitle, ref double nMax, ref double nMin, ref double nAverage);
        bool Hx_DBFillAnnoElmData(int nElmType, string sFieldTitle, string sFillTable, int nDecimal, string sPrefix, string sSurfix);
        bool Hx_DBFillPanelElmData(int nElmType, string sFieldTitle, string sFillTable, int nDecimal, string sPrefix, string sSurfix);
        bool Hx_DBModifyTable(string szTableName, string szNewTableName, string szAddFieldDps, string szRmvFieldDps);
        bool Hx_DBNewRecord(int nIDType, string sID, string sDEscription);
        void Hx_DBPack(int nIndex);
        void Hx_DBReindex(int nIndex);
        int Hx_DBRelate2Tabfile(int nElmType, string szMasterTable, string szOutputTable, string szTabFile);
        void Hx_DBResetError();
        bool Hx_EditDataSet(int hWnd, int nDataSetType, string sID);
        /// <summary>
        /// The element type and ID are passed by ref, so the chosen values can come back in the
        /// caller's own variables.
        /// </summary>
        bool Hx_FindElmID(int nAllowElmType, ref int nDefaultElmType, ref string vaId, bool bAllowLocate, int hWnd);
        bool Hx_GetSysBool(GlobalEnum.EMSystemVarType nVarEMType);
        double Hx_GetSysDouble(GlobalEnum.EMSystemVarType nVarEMType);
        int Hx_GetSysLong(int nVarEMType);
        void Hx_IDConsumed(int nIDType, string sID);
        /// <summary>
        /// One overload returns the ID header through a ref string, and the other through a
        /// caller-supplied StringBuilder. Both return the next number and increment through ref
        /// ints.
        /// </summary>
        bool Hx_IDGetSuggestion(int nIDType, ref string vaIDHdr, ref int nNext, ref int nInc);
        bool Hx_IDGetSuggestion(int nIDType, StringBuilder vaIDHdr, ref int nNext, ref int nInc);
        void Hx_IDSetSuggestion(int nIDType, string sIDHdr, int nNext, int nInc);
        nint Hx_IDSuggest(int nIDType);
        int Hx_ListDeletedIDs(bool bIsNode);
        int Hx_ListNodeLinks(string szID);
        int Hx_ListOrphanLinks();
        int Hx_ListOrphanNodes();
        bool Hx_LoadDlls(GlobalEnum.ApplicationType nAppType, nint hWndApp, int nAppID, int nAppVer, bool bShowSplash, bool bDebug);
        /// <summary>
        /// Takes a task range (minimum, maximum, current) and a separate meter range with a step,
        /// all as int.
        /// </summary>
        bool Hx_MeterInit(int hWnd, string sMsg, int nTaskMin, int nTaskMax, int nTaskCurrent, int nMeterMin, int nMeterMax, int nMeterStep);
        void Hx_MeterReset();
        void Hx_MeterSetMsg(string sMsg);
        int Hx_MeterSetPos(int nPos, bool bOffSet);
        /// <summary>
        /// These output members take the handle as int, while most others use nint. Passing a value
        /// from Hx_OutputGetHandle therefore needs an explicit conversion, since nint does not
        /// convert to int implicitly.
        /// </summary>
        nint Hx_OutputAllTimeTags(int nOutputHndl);
        bool Hx_OutputCheckRptType(int nOutputHndl, int nReportType);
        bool Hx_OutputCompareStampCode(nint nOutputHndl, int nStampCode1, int nStampCode2);
        int Hx_OutputCount();
        nint Hx_OutputFileName(nint nOutputHndl);
        int Hx_OutputFindHandle( string szTag);
        int Hx_OutputFindIndex(string szTag);
        int Hx_OutputFindIndexFromHandle(int nOutputHndl);
        nint Hx_OutputGetHandle(int nIndex);
        bool Hx_OutputGetStampCode(nint nOutputHndl, ref int nStampCode1, ref int nStampCode2);
        bool Hx_OutputIsEPS(nint nOutputHndl);
        bool Hx_OutputIsValid(nint nOuptutHndl);
        int Hx_OutputTimeCount(nint nOutputHndl);
        bool Hx_OutputSupportPanelData(nint nOutputHndl);
        nint Hx_OutputTag(int nIndex);
        nint Hx_OutputTags(int nOutputType, bool bValidOnly);
        nint Hx_OutputTimeTag(int nOutputHndl, int nIndex);
        int Hx_OutputType(nint nOutputHndl);
        int Hx_PrjCheckVersionEx(bool bShowError);
        bool Hx_PrjInit(string szPrjName, bool bNewPrj, string szTemplateName);
        void Hx_PrjReset( string sPrjKey);
        bool Hx_PrjSave(string szNewPrjName);
        bool Hx_ProcessRule(int nRPCode, string sRuleIDs, int nWarningLevel, int nApplyCategory, int nMaxWarnings, bool bAppendDomain);
        bool Hx_RunContour(string sShapeFile, string sGridDataFile, string sLevelDataFile, string sPrefix, string sSuffix, int nAutoLevels, int nDecimal, int nBSplineOrder, int nResolution, double rTolerance);
        void Hx_RunHelp(nint hWnd, int nCommand, int nData);
        bool Hx_RunHelpEx(nint hWndParent, string sHelpFile, int nCommand, int nData);
        bool Hx_SaveContourTableData(string sNodeTable, ref double rMin, ref double rMax, ref double rAvg);
        bool Hx_ScnSwitchDataSet(int nDataSetType, bool bInherited, string sNewDataSetId);
        /// <summary>
        /// Parameter defaults in an interface apply when calling through this type. For example,
        /// Hx_ScnSwitchScn("A") passes bApplyFacility true, bNoReactivate true and bUseCache false.
        /// </summary>
        bool Hx_ScnSwitchScn(string sNewScn, bool bApplyFacility = true, bool bNoReactivate = true, bool bUseCache = false);
        /// <summary>
        /// The selected ID comes back by writing into the StringBuilder the caller supplies, so the
        /// caller must create it first.
        /// </summary>
        bool Hx_SelectDataSet(int hWnd, int nDataSetType, StringBuilder vaId);
        /// <summary>
        /// MulticastDelegate accepts any delegate type, so the compiler does not check the
        /// callback's signature against nType.
        /// </summary>
        bool Hx_SetCallBack(int nType, System.MulticastDelegate callback);
        bool Hx_SetContourData(int nFieldIndex, int nTimeIndex);
        bool Hx_SetOutputSourceByIndex(int nIndex);
        /// <summary>
        /// Every call carries a string, an int, a double and a bool together, so callers supply all
        /// four whatever the variable's type.
        /// </summary>
        bool Hx_SetSysVar(GlobalEnum.EMSystemVarType nVarEMType, string Str1, int lval, double rval, bool bval);
        void Hx_TransClear();
        /// <summary>
        /// The undo and redo tags come back as nint. Hx_TransUndoable and Hx_TransRedoable let a
        /// caller check before calling Hx_TransUndo or Hx_TransRedo.
        /// </summary>
        nint Hx_TransGetRedoTag();
        nint Hx_TransGetUndoTag();
        bool Hx_TransRedo();
        bool Hx_TransRedoable();
        bool Hx_TransUndo();
        bool Hx_TransUndoable();
        int Hx_UnitCatFindUnitIndex(int nUnitCat, string sUnitTitle, bool bLongForm);
        double Hx_UnitCatGetUnitScale(int nUnitCat, int nUnitIdx, int nRefUnitIdx);
        nint Hx_UnitCatGetUnitTag(int nUnitCat, int nUnitIdx, bool bLongForm);
        /// <summary>
        /// vaFileName is passed by ref, so it can carry an initial name in and the chosen name out.
        /// </summary>
        bool Hx_UtilAskFilename(int nAction, ref string vaFileName, string szDialogTitle, string szDefaultExt, string szTypeFilter, int nFilterIndex, nint hWndParent);
        bool Hx_UtilCopyDir(string sSrcFolder, string sDestFolder, bool bShowPrg, string sTitle, int nOption);
        bool Hx_UtilDeleteDir(string sDestFolder, bool bShowPrg, string sTitle, int nOption);
        nint Hx_UtilGetNetTypeTag(int nNetworkType);
        int Hx_UtilGetOEMColor(int nOemColorCode);
        nint Hx_UtilGetSubDirs(string sParentDir, string sPatn);
        bool Hx_UtilKillDBFTable(string sDBFTable);
        int  Hx_UtilSendSrvMsg(string sServiceName, nint nData1, nint nData2);
        /// <summary>
        /// Flags for parallel display and network tracing are bytes rather than bools, so callers
        /// pass numeric values.
        /// </summary>
        int Hx_UtilShowParallel(byte bInsertDomain);
        bool Hx_UtilTraceNetwork(string sNodeSourceID, byte bNodeOnly);
        bool Hx_UtilTraceNetworkEx(string sNodeSourceID, byte bNodeOnly, byte bIncludeUpstream, byte bIncDownstream);
        void Hx_UtilZoomDomain();
 
        void Hx_WindowPosApply(int hWnd, int nDialogEMType);
        void Hx_WindowPosSave(int hWnd, int nDialogEMType);
        /// <summary>
        /// These helpers turn an int, bool or byte result into a bool through overloads, which
        /// helps with members that report success in byte or int form.
        /// </summary>
        bool HxfLongToBool(int nRc);
        bool IsHxfBool(bool byRc);
        bool IsHxfBool(byte byRc);

        string ScnGetActiveDataSet(int nDataSetType);

        bool Hx_RecallElm(int nNetworkType, string szID, bool bAutoAssoc);
        bool Hx_DeleteElm(int nNetworkType, string szID, bool bAutoAssoc);
        bool Hx_RunSelectID(nint hWnd, int nDialogType, bool bNewRec, StringBuilder vaId);
        void Hx_DeleteSS(string szNodeFile, string szLinkFile, bool bDeleteNode, bool bDeleteLink, bool bAutoAssoc);
        int Hx_DBFindTableIndex(string szTitle, bool bUseTypeTag);
        bool Hx_DBSyncActive(int nTable, string szFields, string szIDs, string szApplySets, string szSkipSets);
        bool Hx_RunDialog(nint hWnd, int nDialogType, int nReason, string sID, string sAllowSubtypes);
        nint Hx_GetPanelTimeDataTag(int nIndex);
        int Hx_GetPanelTimeCount();

        bool Hx_SavePanelDataDbTableOutput(int nElmType, string sTable, int nTimeIndex, int nDecimal, bool bFlowDirection);

        int GetScenDataSetEnum();

        bool Hx_GetPanelDataDbTableOutHeader(int nElmType, int nIndex, StringBuilder vaHeader);

        string Hx_SDGetFile(int nTDType);
    }
}
