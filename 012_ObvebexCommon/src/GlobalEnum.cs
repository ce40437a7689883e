/*
 * Holds the shared numeric codes exchanged between the model, map and add-in sides, nested inside
 * GlobalEnum: element types, data-set, ID and table numbers, dialog and message codes,
 * system-variable keys, units, flags and selection modes. Three static helpers map an
 * ApplicationType to its element-type range and to a display title. Many enums give one value
 * several names, so a value, not a name, identifies an entry. Parallel tables per product reuse
 * member names with different numbers, so the table must match the product. Start and Last markers
 * are inclusive; Ceiling markers are usually one past the last entry, except in InfoSWMMTableInfo
 * and InfoSWMMHx_EMDataIDType, where they equal it.
 */
using System;

namespace Obvebex.Common
{
    /// <summary>
    /// Can be instantiated but has no instance members, only static methods and nested types.
    /// Callers therefore reach everything through the type name, as in
    /// GlobalEnum.ElmType.ElmTypePipe, and there is no shared state to set up first.
    /// </summary>
    public class GlobalEnum
    {
        /// <summary>
        /// Returns the first element type number of the product's own element table, the lower
        /// bound that goes with GetLastElmType. The switch compares values, so an alias such as
        /// ApplicationType.EPANET (1) takes the GarsaLor case. Unknown, H2OMAPWater, ArcGIS and any
        /// other value without a case keep the initial 0. That is the same number the three handled
        /// products return, so in practice every product starts at 0.
        /// </summary>
        public static int GetStartElmType(GlobalEnum.ApplicationType nAppType)
        {
            // Initialised before the switch so that products without a case fall through to 0
            // without needing a default branch.
            int elmType = 0;
            // GarsaLor and InfoSewer both start at 0, while InfoSWMM starts at its rain gage
            // type, which is also 0. Nodes in InfoSWMM begin only at 1.
            switch (nAppType)
            {
                case GlobalEnum.ApplicationType.GarsaLor:
                    elmType = ElmType.ElmTypeStart;
                    break;
                case GlobalEnum.ApplicationType.InfoSWMM:
                    elmType = InfoSWMMElmType.ElmTypeStart;
                    break;
                case GlobalEnum.ApplicationType.InfoSewer:
                    elmType = InfoSewerElmType.ElmTypeStart;
                    break;
            }
            return elmType;
        }

        /// <summary>
        /// Returns the last element type number, inclusive, for the product. The range is
        /// [GetStartElmType, GetLastElmType]; for example, GarsaLor gives 0..5, which is six
        /// types, and InfoSWMM gives 0..10. Unsupported products return 0, so a loop over them runs
        /// once, for type 0.
        /// </summary>
        public static int GetLastElmType(GlobalEnum.ApplicationType nAppType)
        {
            int elmType = 0;
            // Each case reads the inclusive Last constant of one element table.
            // ElmType.ElmTypeLast is 5 and InfoSWMMElmType.ElmTypeLast is 10.
            // InfoSewerElmType.ElmTypeLast is 6, which gives seven InfoSewer types, 0..6. Aliases
            // resolve by value, so SEWER (equal to InfoSWMM, 2) takes the InfoSWMM case and
            // WasteWater (3) takes the InfoSewer case.
            switch (nAppType)
            {
                case GlobalEnum.ApplicationType.GarsaLor:
                    elmType = ElmType.ElmTypeLast;
                    break;
                case GlobalEnum.ApplicationType.InfoSWMM:
                    elmType = InfoSWMMElmType.ElmTypeLast;
                    break;
                case GlobalEnum.ApplicationType.InfoSewer:
                    elmType = InfoSewerElmType.ElmTypeLast;
                    break;
            }
            return elmType;
        }

        /// <summary>
        /// Maps a product to the title string shown for it. Aliases resolve by value, so WasteWater
        /// and INFOWORKS (both 3) return "InfoSewer" and SEWER (2) returns "InfoSWMM". Every value
        /// without a case keeps the default title assigned before the switch. That includes Unknown
        /// (-1), H2OMAPWater (4) and ArcGIS (5).
        /// </summary>
        public static string GetAppTypeTitle(GlobalEnum.ApplicationType nAppType)
        {
            string title = "ZentaRio";
            switch (nAppType)
            {
                case GlobalEnum.ApplicationType.GarsaLor:
                    title = "GarsaLor";
                    break;
                case GlobalEnum.ApplicationType.InfoSWMM:
                    title = "InfoSWMM";
                    break;
                case GlobalEnum.ApplicationType.InfoSewer:
                    title = "InfoSewer";
                    break;
            }
            return title;
        }

        /// <summary>
        /// Numbers the products and hosts. Most names after H2OMAPWater are aliases that reuse a
        /// product's number, so there are far fewer distinct values than names. Because several
        /// names share one value, Enum.ToString or Enum.GetName on such a value may return any of
        /// its names, so compare by value. The distinct numbers are -1, 1 to 7, 10, 12 and 13; 8, 9
        /// and 11 belong to no member.
        /// </summary>
        public enum ApplicationType
        {
            Unknown = -1,
            GarsaLor = 1,
            InfoSWMM = 2,
            InfoSewer = 3,
            H2OMAPWater = 4,
            // Names the model services use: the engine each product runs on, and other hosts
            EPANET = GarsaLor, WATER = GarsaLor, AQUASUITE = GarsaLor, SWMM = InfoSWMM, INFOSWMM = InfoSWMM, SEWER = InfoSWMM,
            /// <summary>
            /// ArcGIS, MapCalc and Delivery take their own numbers, 5 to 7. None of the three
            /// helpers has a case for them, so those helpers return the same results for them as
            /// for Unknown.
            /// </summary>
            WasteWater = InfoSewer, INFOWORKS = InfoSewer, ArcGIS = 5, MapCalc = 6, Delivery = 7,
            // Names the map service uses
            g_enumGarsaLor = GarsaLor, Legacy = GarsaLor, MappingMode = GarsaLor, VIEW_OutputDisplay = GarsaLor, HYDRA = GarsaLor,
            /// <summary>
            /// et_InfoWorks and InfoWorksCS point at INFOWORKS, which is itself InfoSewer, so both
            /// resolve to 3. An alias may chain through another alias because each initializer is a
            /// constant expression. WaterGEMS, DesignSrv and SOLVER are the only names on this line
            /// with numbers of their own.
            /// </summary>
            et_InfoWorks = INFOWORKS, InfoWorksCS = INFOWORKS, WaterGEMS = 10, ModelSrv = GarsaLor, DesignSrv = 12, SOLVER = 13,
            // Names the main add-in uses
            HYDROXYPRO_TYPE = GarsaLor, HYDROMODSWMM_TYPE = InfoSWMM, HYDROENGINE_TYPE = InfoSewer, GARSALOR = GarsaLor
        }
        /// <summary>
        /// Numbers five network element kinds. Junction, tank, pump and valve share their numbers
        /// with ElmType. Pipe is 2 here but 5 in ElmType, where 2 is the reservoir. A value from
        /// this enum therefore cannot index ElmType-ordered tables directly.
        /// </summary>
        public enum EMElementType
        {
            kElmJunction = 0,  
            kElmTank = 1,    
            kElmPipe = 2,
            kElmPump = 3,
            kElmValve = 4
        }
        /// <summary>
        /// kDataSetNone (-1) means no data set, and kDataSetCeiling (20) is one past the last real
        /// set. The valid range is therefore 0..19, and a loop stops before the ceiling. The first
        /// six sets run junction, tank, reservoir, pump, valve, pipe, the same numbers as ElmType,
        /// so kDataSetPipe and ElmType.ElmTypePipe are both 5.
        /// </summary>
        public enum EMDataSetType
        {
            kDataSetNone = -1,
            kDataSetJunction = 0,
            kDataSetTank = 1,
            kDataSetReservoir = 2,
            kDataSetPump = 3,
            kDataSetValve = 4,
            kDataSetPipe = 5,
            kDataSetControl = 6,
            kDataSetEnergy = 7,
            kDataSetFireflow = 8,
            kDataSetLogic = 9,
            kDataSetScada = 10,
            kDataSetPattern = 11,
            kDataSetCurve = 12,
            kDataSetQuality = 13,
            kDataSetSurge = 14,
            kDataSetLeakage = 15,
            kDataSetScenario = 16,
            kDataSetSelection = 17,
            kDataSetQuery = 18,
            kDataSetInformation = 19,
            kDataSetCeiling = 20
        }
        /// <summary>
        /// Members take implicit values counted from 0, so their order is the numbering:
        /// kSurgeSrvCheckLic is 0, kSurgeSrvEditSPD 16, kSurgeSrvShowElm 17 and kSurgeSrvRunTool
        /// 18. Inserting or removing a member anywhere before the end renumbers every member after
        /// it, including the map-service names further down.
        /// </summary>
        public enum EMSurgeMsgType
        {
            kSurgeSrvCheckLic,
            kSurgeSrvQueryLic,
            kSurgeSrvQueryStatus,
            kSurgeSrvQueryJctChange,
            kSurgeSrvQueryPumpChange,
            kSurgeSrvQueryAVChange,
            kSurgeSrvQueryPipe,
            kSurgeSrvQueryPump,
            kSurgeSrvQueryAV,
            kSurgeSrvQuerySPD,
            kSurgeSrvEditJctChange,
            kSurgeSrvEditPumpChange,
            kSurgeSrvEditAVChange,
            kSurgeSrvEditPipe,
            kSurgeSrvEditPump,
            kSurgeSrvEditAV,
            kSurgeSrvEditSPD, // Added in WSWMM 2014 SP1
            kSurgeSrvShowElm, /* Used to show surge element in map window. */
            kSurgeSrvRunTool,
            // Names the map service uses (positional after kSurgeSrvRunTool); the eligibility query is the licence check
            SURGE_JUNCTION_SCENARIO, SURGE_PROTECTIVE_DEVICE, SURGE_PUMP_SCENARIO, SURGE_PUMP_DATA_SENSITIVITY,
            SURGE_AV_DATA_SENSITIVITY, SURGE_AV_SCENARIO, SURGE_PIPE_DATA_SENSITIVITY, XXXX_GET_NODE_CAVITATION,
            /// <summary>
            /// XXXX_GET_RESERVIOR_OUTREVERSED is 27, MT_ID_JUNCTION 28 and MT_EXE_CalculatorDll 29.
            /// The MT_RUN names then run from MT_RUN_JHEDIT (30) to MT_RUN_DEVICE (36).
            /// </summary>
            XXXX_GET_RESERVIOR_OUTREVERSED, MT_ID_JUNCTION, MT_EXE_CalculatorDll, MT_RUN_JHEDIT, MT_RUN_PUMPEDIT,
            MT_RUN_AVEDIT, MT_RUN_WAVESPEED, MT_RUN_PUMPALL, MT_RUN_AVALL, MT_RUN_DEVICE,
            /// <summary>
            /// An explicit initializer only affects the members that follow it. This alias is the
            /// last member and reuses 0, so it renumbers nothing.
            /// </summary>
            Surge_SendMsg_IsSurgeEligible = kSurgeSrvCheckLic
        }
        /// <summary>
        /// Starts at 1, so 0 names no calculation. kHxSGCalcTypeCeiling (12) is one past
        /// kHxSGCalcTypeValveModulating, giving eleven kinds, 1..11.
        /// </summary>
        public enum EMHxSGCalcType
        {
            kHxSGCalcTypeWaveSpeed = 1,
            kHxSGCalcTypeResistance = 2,
            kHxSGCalcTypePumpInertia = 3,
            kHxSGCalcTypePumpSelectFile = 4,
            kHxSGCalcTypeEditUserPumpFile = 5,
            kHxSGCalcTypePumpFileCharacteristics = 6,
            kHxSGCalcTypeValveStroking = 7,
            kHxSGCalcTypeAirSlamPressure = 8,
            kHxSGCalcTypeBladderPrecharge = 9,
            kHxSGCalcTypeAVCurveGenerator = 10,
            kHxSGCalcTypeValveModulating = 11,
            kHxSGCalcTypeCeiling = 12
        }
        /// <summary>
        /// Only kSimStatusNone is negative. Failed is 0, so the enum's default value, 0, reads as
        /// failed rather than as none. The map-service names alias the first five values.
        /// kSimStatusWarning (4) has no alias, and SimTerminated (5) is a value only those names
        /// use.
        /// </summary>
        public enum SimPkgRunStatus
        {
            kSimStatusNone = -1,
            kSimStatusFailed = 0,
            kSimStatusScheduled = 1,
            kSimStatusRunning = 2,
            kSimStatusSucceeded = 3,
            kSimStatusWarning = 4,
            // Names the map service uses for a run of the engine
            Not_In_CustomView = kSimStatusNone, SimFailed = kSimStatusFailed, SimLoading = kSimStatusScheduled,
            SimRunning = kSimStatusRunning, SimFinished = kSimStatusSucceeded, SimTerminated = 5
        };
        /// <summary>
        /// kAddOnSrvCeiling takes the implicit value 6, one past kAddOnSrvLicIsPro. The numbers 0
        /// to 5 match EMNVMsgType member for member. EMVPPMsgType has no run-dialog entry, so its
        /// suite and pro codes are 3 and 4 rather than 4 and 5. Between these message sets,
        /// translate by name, not by number.
        /// </summary>
        public enum EMAddOnMsgType
        {
            kAddOnSrvNone = -1,
            kAddOnSrvCheckLic = 0,
            kAddOnSrvQueryLic = 1,
            kAddOnSrvQueryStatus = 2,
            kAddOnSrvRunDialog = 3, /* Show the Run Dialog ( 1:Initialized 2:Ended ) with corresponding msgParam */
            kAddOnSrvLicIsSuite = 4,
            kAddOnSrvLicIsPro = 5,
            kAddOnSrvCeiling
        }
        /// <summary>
        /// Carries only three codes, 0 to 2. They have the same numbers that the other message
        /// enums give their check-licence, query-licence and query-status entries.
        /// </summary>
        public enum EMSLMMsgType
        {
            kSLMSrvCheckLic = 0,
            kSLMSrvQueryLic = 1,
            kSLMSrvQueryStatus = 2
        }
        /// <summary>
        /// kUDFSrvLicIsSuite is 3 here, as in EMVPPMsgType. kUDFSrvCheckVer has an explicit 100,
        /// leaving 4..99 free. Members added before it keep it at 100.
        /// </summary>
        public enum EMUDFMsgType
        {
            kUDFSrvCheckLic = 0,
            kUDFSrvQueryLic = 1,
            kUDFSrvQueryStatus = 2,
            kUDFSrvLicIsSuite = 3,
            kUDFSrvCheckVer = 100,
        }
        /// <summary>
        /// The explicit -1 on kVPPMsgNone makes the following implicit members count from 0. Check
        /// licence is 0, query licence 1, query status 2, suite 3, pro 4 and ceiling 5.
        /// </summary>
        public enum EMVPPMsgType
        {
            kVPPMsgNone = -1,
            kVPPMsgCheckLic,
            kVPPMsgQueryLic,
            kVPPMsgQueryStatus,
            kVPPMsgLicIsSuite,
            kVPPMsgLicIsPro,
            kVPPMsgCeiling
        }
        /// <summary>
        /// Counts from -1 the same way as EMVPPMsgType. kNVSrvRunDialog sits at 3, which pushes
        /// suite to 4, pro to 5 and the ceiling to 6.
        /// </summary>
        public enum EMNVMsgType
        {
            kNVSrvNone = -1,
            kNVSrvCheckLic,
            kNVSrvQueryLic,
            kNVSrvQueryStatus,
            kNVSrvRunDialog,
            kNVSrvLicIsSuite,
            kNVSrvLicIsPro,
            kNVSrvCeiling
        }
        /// <summary>
        /// kDataChangeReasonModified and kDataChangeReasonSave share 2, so a receiver sees one
        /// value for both. A C# switch cannot hold a case for each, because duplicate case values
        /// do not compile.
        /// </summary>
        public enum EM_DataChangeReasonType
        {
            kDataChangeReasonInsert = 0,
            kDataChangeReasonDelete = 1,
            kDataChangeReasonModified = 2,
            kDataChangeReasonSave = 2,
            kDataChangeReasonDescriptionModified = 3,
            kDataChangeReasonEditInitiated = 4,
            kDataChangeReasonEditConcluded = 5,
            kDataChangeReasonFieldAliasModified = 6,
            kDataChangeReasonFieldStructureModified = 7
        }
        /// <summary>
        /// Default is 0, so a field that is never set selects DisplaySourceTypeDefault.
        /// </summary>
        public enum DisplaySourceType
        {
            DisplaySourceTypeDefault = 0,
            DisplaySourceTypeInput = 1,
            DisplaySourceTypeOutput = 2,
            DisplaySourceTypeQuerySet = 3
        }
        /// <summary>
        /// Two groups share this range. kFlowUnitUS (0) begins the US units CFS..AFD at 0..4, and
        /// kFlowUnitSI (5) begins the SI units LPS..CMS at 5..10. A unit u is in the US group when
        /// 0 &lt;= u &lt; kFlowUnitSI, and in the SI group when kFlowUnitSI &lt;= u &lt;
        /// kFlowUnitCeiling (11). For example, kMLD is 7, so it falls in the SI group.
        /// </summary>
        public enum FlowUnitType
        {
            kFlowUnitNone = -1,
            kFlowUnitUS = 0,
            kCFS = 0,
            kGPM = 1,
            kMGD = 2,
            kIMGD = 3,
            kAFD = 4,
            kFlowUnitSI = 5,
            kLPS = 5,
            kLPM = 6,
            kMLD = 7,
            kCMH = 8,
            kCMD = 9,
            kCMS = 10,
            kFlowUnitCeiling = 11,
            // Names the flushing tools use
            CFS = kCFS, GPM = kGPM, MGD = kMGD, IMGD = kIMGD, AFD = kAFD, LPS = kLPS, LPM = kLPM, MLD = kMLD, CMH = kCMH, CMD = kCMD,
            cfs = kCFS, gpm = kGPM, mgd = kMGD, imgd = kIMGD, afd = kAFD, lps = kLPS, lpm = kLPM, mld = kMLD, cmh = kCMH, cmd = kCMD,
            fuCFS = kCFS, fuGPM = kGPM, fuMGD = kMGD, fuIMGD = kIMGD, fuAFD = kAFD, fuLPS = kLPS, fuLPM = kLPM, fuMLD = kMLD, fuCMH = kCMH, fuCMD = kCMD,
            // The user's own unit in the gap analysis, numbered as its other unit tables
            kUser = 1000,
            // Names NetView uses: US gallons and imperial gallons, both labelled in US customary units
            US = kGPM, IS = kIMGD
        }
        // Codes the flushing tools use: pressure units of the run options, layer element types, pick network types
        public enum PressUnitType { PSI = 0, kPa = 1, Meter = 2 }
        /// <summary>
        /// JUNCTION and PIPE carry the same numbers as ElmType.ElmTypeJunction (0) and
        /// ElmType.ElmTypePipe (5), so values from the two can be compared directly.
        /// </summary>
        public static class EL_TYPE { public const int JUNCTION = 0; public const int PIPE = 5; }
        public enum GeoLayerType { GlPipeLayer = 32 }
        /// <summary>
        /// Run kinds sit between kRunCatBase (-1) and kRunCatBreak (7): standard is 0 and surge is
        /// 6. The map-service kinds 8 to 11 lie past that break, and kRunExtCriticality stands
        /// apart at 1000. A test "below kRunCatBreak" therefore excludes all of them.
        /// </summary>
        public enum Hx_EMOutputType
        {
            kRunCatBase = -1,
            kOutputStandard = 0,
            kOutputFireflow = 1,
            kOutputMultiFireflow = 2,
            kOutPutSCADA = 3,
            kOutputHydrantCurve = 4,
            kOutputSystemCurve = 5,
            kOutputSurge = 6,
            kRunCatBreak = 7,
            kRunExtCriticality = 1000,
            // Names the map service uses: output kinds that the engine reports for a run
            Em_Output_Hyd = kOutputStandard, hx_EM_SNAPSHOT = kOutputStandard, HX_SURGE = kOutputSurge, HX_OUT_END = kRunCatBreak,
            hx_EM_BUILD_LOG = 8, hx_RESERVOIR_CLOSURE = 9, hx_EM_WATER_QUALITY = 10, HX_LEAKAGE = 11
        }
        /// <summary>
        /// Codes below kOutRptGraphBase (1000) are reports; codes above it are graphs. Within each
        /// family, the element order junction, tank, reservoir, pump, valve, pipe repeats at a
        /// fixed offset. Snapshots are 0..5, summaries 6..11 and per-element fire-flow reports
        /// 14..19. A summary code is therefore the snapshot code plus 6: for a pump, 3 + 6 = 9,
        /// which is kOutRptSummPump.
        /// </summary>
        public enum Hx_EMRptType
        {
            kOutRptNone = -1,
            kOutRptSnapJunct = 0,
            kOutRptSnapTank = 1,
            kOutRptSnapReservoir = 2,
            kOutRptSnapPump = 3,
            kOutRptSnapValve = 4,
            kOutRptSnapPipe = 5,
            kOutRptSummJunct = 6,
            kOutRptSummTank = 7,
            kOutRptSummReservoir = 8,
            kOutRptSummPump = 9,
            kOutRptSummValve = 10,
            kOutRptSummPipe = 11,
            kOutRptFireFlow = 12,
            kOutRptFireFlowDesign = 13,
            kOutRptFireFlowJunct = 14,
            kOutRptFireFlowTank = 15,
            kOutRptFireFlowReservoir = 16,
            kOutRptFireFlowPump = 17,
            kOutRptFireFlowValve = 18,
            kOutRptFireFlowPipe = 19,
            kOutRptSimFire = 20,
            kOutRptElectUnit = 21,
            kOutRptElectDemand = 22,
            kOutRptElectSumm = 23,
            kOutRptElectUnitRange = 24,
            kOutRptElectDemandRange = 25,
            kOutRptSCADAPressure = 26,	/*	Parameters: IDLIST  ( [NodeID]ID) TIMELIST( [[Time]] True/False ) GROUP([nCase]) */
            kOutRptSCADANodeFlow = 27,	/*	Parameters: IDLIST ( [NodeID]ID ) TIMELIST( [[Time]] True/False ) GROUP([nCase])*/
            kOutRptSCADALinkFlow = 28,	/*	Parameters: IDLIST ( [LinkID]ID ) TIMELIST([[Time]] True/False) GROUP([nCase])  Optional Parameter:ACCUMULATE([nCase]):1*/
            kOutRptSCADAAlarm = 29,
            /// <summary>
            /// Surge reports follow the same pattern. Node, component, SPD, model valve and pipe
            /// sit at 30..34, and their summaries at 35..39, five higher each.
            /// </summary>
            kOutRptSurgeNode = 30,		/**Surge-NODE*/
            kOutRptSurgeComponent = 31,
            kOutRptSurgeSPD = 32,
            kOutRptSurgeModelValve = 33,
            kOutRptSurgePipe = 34,
            kOutRptSurgeSummSurgeNode = 35,	/**Surge-Summary-Surge Node*/
            kOutRptSurgeSummComponent = 36,	/**Surge-Summary-Surge Components*/
            kOutRptSurgeSummSPD = 37,
            kOutRptSurgeSummModelValve = 38,
            kOutRptSurgeSummPipe = 39,
            kOutRptMultiNodeTrace = 40,     /*added for multiple node tracing analysis*/
            // Element reports of the map service's attribute browser; the surge reports follow
            hx_EM_JUNCTION_REPORT = kOutRptSnapJunct, hx_EM_TANK_REPORT = kOutRptSnapTank, hx_EM_RESERVOIR_REPORT = kOutRptSnapReservoir,
            /// <summary>
            /// hx_CAVITATION_JUNCION_REPORT (42) to hx_POSITIVE_PRESS_PIPE_REPORT (46) pair with
            /// the hx_ graphs at 1042..1046; each graph is its report code plus 1000.
            /// hx_WQ_NODE_REPORT (41) has no graph at 1041.
            /// </summary>
            hx_EM_VALVE_REPORT = kOutRptSnapValve, hx_EM_PIPE_REPORT = kOutRptSnapPipe, hx_WQ_NODE_REPORT = 41,
            hx_CAVITATION_JUNCION_REPORT = 42, hx_POSITIVE_PRESS_JUNCION_REPORT = 43, hx_MIN_MAX_DIFF_JUNCION_REPORT = 44,
            hx_NEGATIVE_PRESS_JUNCION_REPORT = 45, hx_POSITIVE_PRESS_PIPE_REPORT = 46,

            /// <summary>
            /// kOutRptGraphBase (1000) marks where graph codes begin. Dynamic element graphs
            /// 1001..1006 keep the element order, so each is its snapshot code plus 1001: pipe is 5
            /// + 1001 = 1006. The group graphs 1007..1012 add 1007 instead.
            /// </summary>
            kOutRptGraphBase = 1000,
            kOutRptDynJunct = 1001,
            kOutRptDynTank = 1002,
            kOutRptDynReservoir = 1003,
            kOutRptDynPump = 1004,
            kOutRptDynValve = 1005,
            kOutRptDynPipe = 1006,
            kOutGroupDynJunct = 1007,
            kOutGroupDynTank = 1008,
            kOutGroupDynReservoir = 1009,
            kOutGroupDynPump = 1010,
            kOutGroupDynValve = 1011,
            kOutGroupDynPipe = 1012,
            kOutRptHGL = 1013,
            kOutRptPumpCurve = 1014,
            kOutRptPumpSpeed = 1015,
            kOutRptElectDyn = 1016,
            kOutRptHydCurve = 1017,
            kOutRptSysCurve = 1018, /* Parameters: PIPELIST( [LinkID]ID ) TIMELIST( [[Time]] True/False ) GROUP([nCase]) Optional Parameter: NDID([NodeID]ID:-1)), NDID([NodeID]At pipeline Downstream End ID)  */
            kOutRptDynamicSystemLoad = 1019,
            kOutRptAveReaction = 1020,
            /// <summary>
            /// Surge graphs repeat the five-member surge order twice: single graphs at 1021..1025
            /// and group graphs at 1026..1030.
            /// </summary>
            kOutRptSurgeDynNode = 1021,
            kOutRptSurgeDynComponent = 1022,
            kOutRptSurgeDynSPD = 1023,
            kOutRptSurgeDynModelValve = 1024,
            kOutRptSurgeDynPipe = 1025,
            kOutRptSurgeGroupDynNode = 1026,
            kOutRptSurgeGroupDynComponent = 1027,
            kOutRptSurgeGroupDynSPD = 1028,
            kOutRptSurgeGroupDynModelValve = 1029,
            kOutRptSurgeGroupDynPipe = 1030,
            kOutRptSurgeProfile = 1031,
            kOutRptSurgePressureProfile = 1032,
            /// <summary>
            /// kOutRptCeiling (1033) is one past kOutRptSurgePressureProfile. A range test from
            /// kOutRptGraphBase to this ceiling accepts the hx_ graph aliases 1001..1006 but
            /// rejects 1042..1046.
            /// </summary>
            kOutRptCeiling = 1033,
            // Element graphs of the map service's attribute browser; the surge graphs lie past the ceiling
            hx_JUNCTION_GRAPH = kOutRptDynJunct, hx_TANK_GRAPH = kOutRptDynTank, hx_RESERVOIRE_GRAPH = kOutRptDynReservoir,
            hx_PUMP_GRAPH = kOutRptDynPump, hx_VALVE_GRAPH = kOutRptDynValve, hx_PIPE_GRAPH = kOutRptDynPipe,
            hx_CAVITATION_JUNCION_GRAPH = 1042, hx_POSITIVE_PRESS_JUNCION_GRAPH = 1043, hx_MIN_MAX_DIFF_JUNCION_GRAPH = 1044,
            hx_NEGATIVE_PRESS_JUNCION_GRAPH = 1045, hx_POSITIVE_PRESS_PIPE_GRAPH = 1046
        }

        /// <summary>
        /// Dialog codes are declared as int constants rather than as an enum. They therefore
        /// compare and pass as plain ints, and they can seed enum members, as in ListIndexes,
        /// without a cast. Codes are grouped by hundreds: 11..29, 101..113, 201..222, 301..308,
        /// 401..427 and 501..504, with 9999 apart. The comments inside label each group.
        /// </summary>
        public static class Hx_EMRunDialogType
        {
            /// <summary>
            /// -1 lies outside every group, so it can mean no dialog without clashing with a real
            /// code.
            /// </summary>
            public const int kRunDialogNone = -1;

            // Engine dialog
            // Open file for Engine
            public const int kRunDialogDomainMgr = 11;
            public const int kRunDialogRunMgr = 12;
            public const int kRunDialogScnMgr = 13;
            public const int kRunDialogAddReport = 14;
            public const int kRunDialogReportMgr = 15;
            public const int kRunDialogFacilityMgr = 16;
            public const int kRunDialogActiveScn = 17;
            public const int kRunDialogBatchSimulation = 18;
            public const int kRunDialogChangeIDs = 19;
            public const int kRunDialogDataSetMgr = 20;
            public const int kRunDialogUnitMgr = 21;
            public const int kRunDialogAbout = 22;
            public const int kRunDialogAddOnMgr = 23;
            public const int kRunDialogBulkEdit = 24;
            public const int kRunDialogPreferences = 25;
            public const int kRunDialogStoredGraphMgr = 26;
            public const int kRunDialogNewHGLPlot = 27;
            public const int kRunDialogUnusedDatasets = 28;
            public const int kRunDialogUserParticipation = 29;

            // Engine - InfoH2O database dialog
            // Open file for Engine - InfoH2O GIS database
            public const int kRunDialogPattern = 101;
            public const int kRunDialogCurve = 102;
            public const int kRunDialogQuery = 103;
            public const int kRunDialogQuerySet = 104;
            public const int kRunDialogRelate = 105;
            public const int kRunDialogSelSet = 106;
            public const int kRunDialogFieldSet = 107;
            public const int kRunDialogFieldMapping = 108;
            public const int kRunDialogRunTime = 109;
            public const int kRunDialogRunOption = 110;
            public const int kRunDialogRunReport = 111;
            public const int kRunDialogAnnotation = 112;
            public const int kRunDialogContour = 113;

            // Engine - UI3
            // 1. Open "This Project"
            public const int kRunDialogDBEditor = 201;
            public const int kRunDialogAnimationMgr = 202;
            public const int kRunDialogCustomizedReportMgr = 203;
            public const int kRunDialogQueryReportMgr = 204;
            public const int kRunDialogImportMgr = 205;
            public const int kRunDialogExportMgr = 206;
            public const int kRunDialogODBCMgr = 207;
            public const int kRunDialogPipeCosting = 208;
            public const int kRunDialogGenerateImport = 209;
            public const int kRunDialogGenerateExport = 210;
            public const int kRunDialogScnDiff = 211;
            public const int kRunDialogLogDataLink = 212;
            public const int kRunDialogInvertCalculator = 213;
            public const int kRunDialogLoopFinder = 214;
            public const int kRunDialogQuerySummary = 215;
            public const int kRunDialogFlowStepper = 216;
            public const int kRunDialogPlineConvert = 217;
            public const int kRunDialogNextID = 218;
            public const int kRunDialogCheckSeries = 219;
            public const int kRunDialogCheckDevices = 220;

            public const int kRunDialogEVMgr = 221;
            public const int kRunDialogMergeModel = 222;

            /// <summary>
            /// kRunDialogUI3Top takes 301, the first number of the 3xx block, and the dialogs after
            /// it count up from 302.
            /// </summary>
            public const int kRunDialogUI3Top = 301;
            public const int kRunDialogEPAImport = 302;
            public const int kRunDialogEPAExport = 303;
            public const int kRunDialogOutputUnitMgr = 304;
            public const int kRunDialogHydCalc = 305;
            public const int kRunDialogRules = 306;
            public const int kRunDialogScadaSystem = 307;
            public const int kRunDialogControlCenter = 308;

            // 2. edit menu - extend element data attribute
            public const int kRunDialogUI3ExtElmDataTop = 401;
            public const int kRunDialogEmitter = 402;
            public const int kRunDialogFireflow = 403;
            public const int kRunDialogPumpEnergy = 404;
            public const int kRunDialogPumpEfficiency = 405;
            public const int kRunDialogInitQuality = 406;
            public const int kRunDialogSrcQuality = 407;
            public const int kRunDialogPipeReaction = 408;
            public const int kRunDialogTankReaction = 409;
            public const int kRunDialogTankMixing = 410;
            public const int kRunDialogNodeStatus = 411;
            public const int kRunDialogLinkStatus = 412;
            public const int kRunDialogNodeControl = 413;
            public const int kRunDialogLinkControl = 414;
            public const int kRunDialogScadaTankCtrl = 415;
            public const int kRunDialogScadaResCtrl = 416;
            public const int kRunDialogScadaPumpCtrl = 417;
            public const int kRunDialogScadaValveCtrl = 418;
            public const int kRunDialogScadaPressure = 419;
            public const int kRunDialogScadaNodeFlow = 420;
            public const int kRunDialogScadaLinkFlow = 421;
            public const int kRunDialogSAPumpPattern = 422;
            public const int kRunDialogVSPControl = 423;
            public const int kRunDialogRemoteValveControl = 424;
            public const int kRunDialogPDD = 425;
            public const int kRunDialogJunctionLeakage = 426;
            public const int kRunDialogPipeLeakage = 427;

            // 3. edit menu - edit element data attribute
            public const int kRunDialogUI3EditValueTop = 501;
            public const int kRunDialogPipeRoughness = 502;
            public const int kRunDialogPipeMinorloss = 503;
            public const int kRunDialogUI3Ceiling = 504;

            // 4. stirring test dialogs
            public const int kRunDialogTest = 9999;
        }

        /// <summary>
        /// Keys are laid out in blocks of 1000. Each block opens with a base name and closes with a
        /// ceiling one past its last key. Application keys are bool 0..3, long 1000..1005 and
        /// string 3000..3022. Project keys are bool 5000..5021, long 6000..6004, double 7000..7010
        /// and string 8000..8012. For example, kSVDecimalPlace (6002) lies between kSVPrjLong and
        /// kSVPrjLongCeiling.
        /// </summary>
        public enum EMSystemVarType
        {
            /// <summary>
            /// kSVBase, kSVAppData, kSVAppBool and kSVAppAllowCacheDB all equal 0: the three
            /// markers share the number of the first real key.
            /// </summary>
            kSVBase = 0,
            // application variables
            kSVAppData = 0,
            kSVAppBool = 0,
            kSVAppAllowCacheDB = 0,
            kSVAppShowStartupDialog = 1,
            kSVAppAutoUpdateCheck = 2,
            kSVAppUseUserTemplate = 3,
            kSVAppBoolCeiling = 4,

            kSVAppLong = 1000,
            kSVAppAllowVirtualDB = 1000,
            kSVAppVersionMajor = 1001,
            kSVAppVersionMinor = 1002,
            kSVAppVersionPatch = 1003,
            kSVAppVersionBuild = 1004,
            kSVAppProductYear = 1005,
            kSVAppLongCeiling = 1006,

            /// <summary>
            /// The double and struct blocks are empty because each base equals its ceiling (2000
            /// and 4000, and later 9000). A half-open range over one of them runs no times.
            /// </summary>
            kSVAppDouble = 2000,
            kSVAppDoubleCeiling = 2000,

            kSVAppString = 3000,
            kSVAppName = 3000,
            kSVAppNameExport = 3001,
            kSVAppBuildNumber = 3002,
            kSVAppUser = 3003,
            kSVAppWorkDir = 3004,
            kSVAppHomeDir = 3005,
            kSVAppTextEditor = 3006,
            kSVAppRecentProject1 = 3007,
            kSVAppRecentProject2 = 3008,
            kSVAppRecentProject3 = 3009,
            kSVAppRecentProject4 = 3010,
            kSVAppUserTemplate = 3011,
            kSVAppDefaultTemplate = 3012,
            kSVAppTemplateDir = 3013,
            kSVAppTemplateHomeDir = 3014,
            kSVAppProjectIniTitle = 3015,
            kSVAppProjectDataTitle = 3016,
            kSVAppSystemIniTitle = 3017,
            kSVAppSystemDataTitle = 3018,
            kSVAppSystemAppIniFile = 3019,
            kSVAppSystemAppDataFile = 3020,
            kSVAppSystemUserIniFile = 3021,
            kSVAppSystemUserDataFile = 3022,
            kSVAppStringCeiling = 3023,

            kSVAppStruct = 4000,
            kSVAppStructCeiling = 4000,

            // project variables
            kSVPrjData = 5000,
            kSVPrjBool = 5000,
            kSVVirtualDB = 5000,  /*Reload Data after This VALUE Changed .xia File driven*/
            kSVUseVirtualDB = 5001,   /* Reload Data after This VALUE Changed .xia File driven*/
            kSVProjectDirty = 5002,
            kSVSCADAStart = 5003,   /* archived status data*/
            kSVSuggestID = 5004,
            kSVFullNetwork = 5005,	/* Whether Optimizing the data before erademarking zone data if not select the original data is used*/
            kSVConfirmDelete = 5006,	/* the dialog asking ConfirmDelete is shown, the user can choose delete or not when call DeleteElement in HxProject. */
            kSVSaveAsOutput = 5007,
            kSVOpenSingleReport = 5008,
            kSVAutoDemandReset = 5009,
            kSVAutoLinkNodeInclude = 5010,
            kSVAutoLength = 5011,
            kSVAutoRecSave = 5012,
            kSVAutoPack = 5013,
            kSVAutoRelateUpdate = 5014,
            kSVAutoOutputOpen = 5015,
            kSVAutoOutputRemember = 5016,
            kSVAutoLinkDeletion = 5017,
            kSVAutoCalibrateGraph = 5018,
            kSVAutoArea = 5019,
            kSVExportRunResults = 5020,
            kSVOptimizeRun = 5021,
            kSVPrjBoolCeiling = 5022,

            kSVPrjLong = 6000,
            kSVDataVersionMajor = 6000,
            kSVDataVersionMinor = 6001,
            kSVDecimalPlace = 6002,
            kSVRoughnessDecimal = 6003,
            kSVRememberOutputType = 6004,
            kSVPrjLongCeiling = 6005,

            kSVPrjDouble = 7000,
            kSVSymSizeJunction = 7000,
            kSVSymSizeTank = 7001,
            kSVSymSizeReservoir = 7002,
            kSVSymSizePump = 7003,
            kSVSymSizeValve = 7004,
            kSVSymSizeCV = 7005,
            kSVLengthScale = 7006,
            kSVNodeZoomInScale = 7007,
            kSVLinkZoomInScale = 7008,
            kSVAreaScale = 7009,
            kSVMinSearchDist = 7010,
            /// <summary>
            /// Spelled kPrjDoubleCeiling, without the SV, yet it closes the project-double block at
            /// 7011 like the other ceilings.
            /// </summary>
            kPrjDoubleCeiling = 7011,

            kSVPrjString = 8000,
            kSVProjectID = 8000,
            kSVProjectDir = 8001,
            kSVProjectKey = 8002,
            kSVProjectName = 8003,
            kSVProjectTitle = 8004,
            kSVProjectDBFolder = 8005,
            kSVProjectUser = 8006,
            kSVProjectEngineer = 8007,
            kSVProjectDescription = 8008,
            kSVProjectNotes = 8009,
            /// <summary>
            /// kSVTimeSet and kSVClimateSet share 8010, so the two names denote one key.
            /// </summary>
            kSVTimeSet = 8010,
            kSVClimateSet = 8010,
            kSVReportSet = 8011,
            kSVRunOptionSet = 8012,
            kSVPrjStringCeiling = 8013,

            kSVPrjStruct = 9000,
            kSVPrjStructCeiling = 9000,

            kSVModuleData = 10000,

            /// <summary>
            /// kSVModuleData (10000) and kSVCeiling (10001) end the table, so every key lies below
            /// kSVCeiling.
            /// </summary>
            kSVCeiling = 10001,
            // Names the flushing tools use
            SYSVAR_AUTO_PACK = kSVAutoPack, AttributeEditDataAutoSave = kSVAutoRecSave, DefaultNumberDecimalPlace = kSVDecimalPlace,
            FacilityAttributeQueryExtentSize = kSVNodeZoomInScale, PipeAttributeQueryExtentSize = kSVLinkZoomInScale,
            // Names the map service uses
            SV_B_UPDATEELM = kSVAutoRecSave, emSysLong_SysDecDigits = kSVDecimalPlace
        }
        /// <summary>
        /// Uses its own numbering, without base or ceiling markers: application from 1001, project
        /// from 2101, display from 2201 and behaviour from 2301. Names shared with EMSystemVarType
        /// carry different numbers; kSVDecimalPlace is 2310 here but 6002 there. Pick the enum by
        /// product before passing a key.
        /// </summary>
        public enum EMSystemVarTypeInfoSewer
        {
            // Application
            kSVAppName = 1001,
            kSVAppNameExport = 1002,
            kSVAppVersionMajor = 1003,
            kSVAppVersionMinor = 1004,
            kSVAppBuildNumber = 1005,
            kSVAppUser = 1006,
            kSVEngineVersionMajor = 1007,
            kSVEngineVersionMinor = 1008,
            kSVAllowCacheDB = 1009,
            kSVAllowVirtualDB = 1010,
            kSVWorkDir = 1011,
            kSVTextEditor = 1012,
            kSVRecentProject1 = 1013,
            kSVRecentProject2 = 1014,
            kSVRecentProject3 = 1015,
            kSVRecentProject4 = 1016,
            kSVAppHomeDir = 1017,
            kSVShowStartupDialog = 1018,
            kSVAppIsPro = 1019,
            kSVAppDBExt = 1020,
            kSVAppPrjExt = 1021,
            kSVAppID = 1022,
            kSVAppLicAppCode = 1023,
            kSVAppLicVerCode = 1024,
            kSVAppLicValid = 1025,
            kSVAppLicSuite = 1026,
            kSVAppLicDemo = 1027,
            kSVAppLicElmVersion = 1028,
            kSVAppLicNoElmVerLimit = 1029,
            kSVAppLicExpired = 1030,
            kSVAppLicExpiredWithGrace = 1031,
            kSVAppDBVersionMajor = 1032,
            kSVAppDBVersionMinor = 1033,
            kSVAppUseUserTemplate = 1034,
            kSVAppUserTemplate = 1035,
            kSVAppTemplateHomeDir = 1036,
            kSVAppTemplateDir = 1037,

            // Project
            kSVVirtualDB = 2101,	/* Reload Data after This VALUE Changed .xia File driven */
            kSVUseVirtualDB = 2102,	/* Reload Data after This VALUE Changed .xia File driven */
            kSVDataVersionMajor = 2103,
            kSVDataVersionMinor = 2104,
            kSVProjectID = 2105,
            kSVProjectDir = 2106,
            kSVProjectKey = 2107,
            kSVProjectName = 2108,
            kSVProjectTitle = 2109,
            kSVProjectDBFolder = 2110,
            kSVProjectDirty = 2111,
            kSVProjectUser = 2112,
            kSVProjectEngineer = 2113,
            kSVProjectDescription = 2114,
            kSVProjectNotes = 2115,
            kSVSCADAStart = 2116,	/* archived status data */
            kSVTimeSet = 2117,
            kSVReportSet = 2118,
            kSVRunOptionSet = 2119,
            kSVAutoDemandReset = 2120,
            kSVAutoLinkNodeInclude = 2121,	/*2122 old version has a bug: it should share with the SWMM, but SWMM uses 2121 too; fixed 2013-10-12*/
            kSVSuggestID = 2122,
            kSVFullNetwork = 2123,	/* Whether Optimizing the data before erademarking zone data if not select the original data is used*/
            kSVIsPro = 2124,
            kSVPrjLimited = 2125,
            kSVOptimizeRun = 2126,

            // Display
            kSVSymSizeJunction = 2201,
            kSVSymSizeTank = 2202,
            kSVSymSizeReservoir = 2203,
            kSVSymSizeCV = 2204,
            kSVSymSizePump = 2205,
            kSVSymSizeValve = 2206,

            // Behavior
            kSVAutoLength = 2301,
            kSVAutoRecSave = 2302,
            kSVAutoPack = 2303,
            kSVAutoRelateUpdate = 2304,
            kSVAutoOutputOpen = 2305,
            kSVAutoOutputRemember = 2306,
            kSVConfirmDelete = 2307,	/* the dialog asking ConfirmDelete is shown, the user can choose delete or not when call DeleteElement in HxProject. */
            kSVSaveAsOutput = 2308,
            kSVAutoLinkDeletion = 2309,

            /// <summary>
            /// kSVDecimalPlace through kSVDecimalPlaceRough continue the behaviour numbers from
            /// 2310 to 2316.
            /// </summary>
            kSVDecimalPlace = 2310,
            kSVLengthScale = 2311,
            kSVNodeZoomInScale = 2312,
            kSVLinkZoomInScale = 2313,
            kSVExportSimulationResult = 2314,
            kSVAbortRuleProcessing = 2315,
            kSVDecimalPlaceRough = 2316
        }

        /*
         * InfoSWMM is quite different from Water table ID.
         * Thus each product should define their own.
         */
        public static class Hx_EMDataIDType
        {
            /// <summary>
            /// Element IDs 0..5 follow the ElmType order. The matching data-set IDs 6..11 are each
            /// element ID plus 6, so kIDPumpSet is kIDPump (3) + 6 = 9. kIDNone (-1) means no ID,
            /// and kIDCeiling (50) is one past kIDCustomTheme.
            /// </summary>
            public const int kIDNone = -1;
            public const int kIDJunction = 0;
            public const int kIDTank = 1;
            public const int kIDReservoir = 2;
            public const int kIDPump = 3;
            public const int kIDValve = 4;
            public const int kIDPipe = 5;
            public const int kIDJunctionSet = 6;
            public const int kIDTankSet = 7;
            public const int kIDReservoirSet = 8;
            public const int kIDPumpSet = 9;
            public const int kIDValveSet = 10;
            public const int kIDPipeSet = 11;
            public const int kIDControlSet = 12;
            public const int kIDEnergySet = 13;
            public const int kIDFireflowSet = 14;
            public const int kIDLogicSet = 15;
            public const int kIDScadaSet = 16;
            public const int kIDPatternSet = 17;
            public const int kIDCurveSet = 18;
            public const int kIDQualitySet = 19;
            public const int kIDScenarioSet = 20;
            public const int kIDSelectionSet = 21;
            public const int kIDQuerySet = 22;
            public const int kIDRunTime = 23;
            public const int kIDRunReport = 24;
            public const int kIDRunOption = 25;
            public const int kIDQuery = 26;
            public const int kIDRelate = 27;
            public const int kIDPattern = 28;
            public const int kIDCurve = 29;
            public const int kIDExchange = 30;
            public const int kIDAnnotation = 31;
            public const int kIDContour = 32;	/* InfoLDB, GarsaLor, OpenNet*/
            public const int kIDEPARule = 33;
            public const int kIDFieldSet = 34; // InfoSWMM addition.
            public const int kIDFieldMapping = 35; // InfoSWMM addition.
            public const int kIDXngSet = 36;
            public const int kIDXng = 37;
            public const int kIDMRRule = 38;
            public const int kIDMapDisplay = 39;
            /// <summary>
            /// The theme IDs 42..47 follow the element order at an offset of 42, so kIDPipeTheme is
            /// 5 + 42 = 47.
            /// </summary>
            public const int kIDSurgeSet = 40;
            public const int kIDMapTheme = 41;
            public const int kIDJunctionTheme = 42;
            public const int kIDTankTheme = 43;
            public const int kIDReservoirTheme = 44;
            public const int kIDPumpTheme = 45;
            public const int kIDValveTheme = 46;
            public const int kIDPipeTheme = 47;
            public const int kIDLeakageSet = 48;
            public const int kIDCustomTheme = 49;

            public const int kIDCeiling = 50;
        }

        /* Element Data Type to identify Node and Link */
        public static class ElmType
        {
            /// <summary>
            /// Start and Last constants are inclusive bounds. Nodes run from ElmTypeNodeStart (0)
            /// to ElmTypeNodeLast (4), and links from ElmTypeLinkStart (5) to ElmTypeLinkLast (5),
            /// so a link loop must use &lt;= to reach the single pipe type. ElmTypeNone (-1) lies
            /// outside both ranges. Pump and valve count as nodes here, and ElmTypeNodePointLast
            /// equals ElmTypeNodeLast.
            /// </summary>
            public const int ElmTypeNone = -1;
            public const int ElmTypeStart = 0;
            // Node
            public const int ElmTypeNodeStart = 0;
            public const int ElmTypeJunction = 0;
            public const int ElmTypeTank = 1;
            public const int ElmTypeReservoir = 2;
            public const int ElmTypePump = 3;
            public const int ElmTypeValve = 4;
            public const int ElmTypeNodePointLast = 4;
            public const int ElmTypeNodeLast = 4;
            // Link
            public const int ElmTypeLinkStart = 5;
            public const int ElmTypePipe = 5;
            public const int ElmTypeLinkLast = 5;

            public const int ElmTypeLast = 5;
        }

        /// <summary>
        /// Implicit values 0..4 in declared order: time 0, node level 1, link flow 2, pattern 3 and
        /// clock time 4. Moving a member renumbers every member after it.
        /// </summary>
        public enum ControlMethodType
        {
            kCtrlByTime = 0,
            kCtrlByNodeLevel,
            kCtrlByLinkFlow,
            kCtrlByPattern,
            kCtrlByClockTime
        }
        /// <summary>
        /// Implicit values 0..6 in declared order, ending with kFacToolReset at 6.
        /// </summary>
        public enum FacilityToolTypes
        {
            kFacToolAddSS = 0,
            kFacToolRemoveSS,
            kFacToolInitAll,
            kFacToolAddLinkNode,
            kFacToolSave,
            kFacToolRestore,
            kFacToolReset
        }

        /// <summary>
        /// Uses the same numbers as ElmType, junction 0 to pipe 5, with an inclusive
        /// LayerIndexLast. Each ElmType constant therefore equals the LayerIndex constant of the
        /// same element name.
        /// </summary>
        public static class LayerIndex
        {
            public const int LayerIndexStart = 0;
            public const int LayerIndexJunction = 0;
            public const int LayerIndexTank = 1;
            public const int LayerIndexReservoir = 2;
            public const int LayerIndexPump = 3;
            public const int LayerIndexValve = 4;
            public const int LayerIndexPipe = 5;
            public const int LayerIndexLast = 5;
        }

        /// <summary>
        /// Two undefined slots split the list. HwSymTypeNodeUndefined (0) comes before the node
        /// symbols 1..3, and HwSymTypeLinkUndefined (4) before symbols 5..8. Pump and valve sit
        /// among those later symbols (7 and 8), unlike ElmType, where they are nodes 3 and 4.
        /// </summary>
        public enum HwSymType
        {
            HwSymTypeNodeUndefined = 0,
            HwSymTypeJunction = 1,
            HwSymTypeTank = 2,
            HwSymTypeReservoir = 3,
            HwSymTypeLinkUndefined = 4,
            HwSymTypePipe = 5,
            HwSymTypeCV = 6,
            HwSymTypePump = 7,
            HwSymTypeValve = 8,
        }

        /// <summary>
        /// Link symbols match HwSymType by number, pipe 5 through valve 8. Node symbols are one
        /// higher: junction is 2 here and 1 in HwSymType, because indices 0 and 1 hold the node-add
        /// and link-add symbols.
        /// </summary>
        public enum TrackLyrSymIdx
        {
            TrackLyrSymIdxNodeAdd = 0,
            TrackLyrSymIdxLinkAdd = 1,
            TrackLyrSymIdxJunction = 2,
            TrackLyrSymIdxTank = 3,
            TrackLyrSymIdxReservoir = 4,
            TrackLyrSymIdxPipe = 5,
            TrackLyrSymIdxCV = 6,
            TrackLyrSymIdxPump = 7,
            TrackLyrSymIdxValve = 8
        }

        /* Me Element convention (MoNode/MoLink/MoNetwork) */
        public static class MoElmType
        {
            /* @ values: Follow the conventions, the same as Water Distribution */
            public const int MoElmTypeNodeUndefined = 0;
            /// <summary>
            /// MoElmTypeNodeUndefined and MoElmTypeLinkUndefined are both 0, so 0 alone does not
            /// tell a node from a link. Pipe is 4, pump 5, valve 6 and CV 7, though CV is declared
            /// before pump. Each domain variant adds 100; for example, MoElmTypeDomainPump is 5 +
            /// 100 = 105.
            /// </summary>
            public const int MoElmTypeLinkUndefined = 0;
            public const int MoElmTypeJunction = 1;
            public const int MoElmTypeTank = 2;
            public const int MoElmTypeReservoir = 3;
            public const int MoElmTypePipe = 4;
            public const int MoElmTypeCV = 7;
            public const int MoElmTypePump = 5;
            public const int MoElmTypeValve = 6;
            public const int MoElmTypeDomainJunction = 101;
            public const int MoElmTypeDomainTank = 102;
            public const int MoElmTypeDomainReservoir = 103;
            public const int MoElmTypeDomainPipe = 104;
            public const int MoElmTypeDomainCV = 107;
            public const int MoElmTypeDomainPump = 105;
            public const int MoElmTypeDomainValve = 106;
        }

        /* Me Element convention (MoNode/MoLink/MoNetwork) */
        public static class InfoSewerElmType
        {
            /// <summary>
            /// Nodes run 0..3 (manhole, chamber, outlet, wet well) with an inclusive
            /// ElmTypeNodeLast, and links run 4..6. ElmTypePipe and ElmTypeGravityMain share 4.
            /// There is no link-start name, so the first link is ElmTypeNodeLast + 1.
            /// </summary>
            public const int ElmTypeManhole = 0;
            public const int ElmTypeStart = 0;
            public const int ElmTypeNodeStart = 0;
            public const int ElmTypeChamber = 1;
            public const int ElmTypeOutlet = 2;
            public const int ElmTypeWetWell = 3;
            public const int ElmTypeNodeLast = 3;
            public const int ElmTypePipe = 4;
            public const int ElmTypeGravityMain = 4;
            public const int ElmTypeForceMain = 5;
            public const int ElmTypePump = 6;
            public const int ElmTypeLast = 6;
        }
        /* Me Element convention (MoNode/MoLink/MoNetwork) */
        public static class InfoSWMMElmType
        {
            /// <summary>
            /// A loop starting from ElmTypeStart includes the rain gage, while a node loop starts
            /// at ElmTypeNodeStart. ElmTypeNodePointLast (4) stops before the subcatchment (5),
            /// which ElmTypeNodeLast still counts as a node. Links run 6..10, and ElmTypePipe and
            /// ElmTypeConduit are both 6.
            /// </summary>
            public const int ElmTypeNone = -1;
            public const int ElmTypeStart = 0;
            public const int ElmTypeRaingage = 0;
            public const int ElmTypeNodeStart = 1;
            public const int ElmTypeJunction = 1;
            public const int ElmTypeDivider = 2;
            public const int ElmTypeOutfall = 3;
            public const int ElmTypeStorage = 4;
            public const int ElmTypeNodePointLast = 4;
            public const int ElmTypeSubcatch = 5;
            public const int ElmTypeNodeLast = 5;
            public const int ElmTypeLinkStart = 6;
            public const int ElmTypePipe = 6;
            public const int ElmTypeConduit = 6;
            public const int ElmTypePump = 7;
            public const int ElmTypeOrifice = 8;
            public const int ElmTypeWeir = 9;
            public const int ElmTypeOutlet = 10;
            public const int ElmTypeLinkLast = 10;
            public const int ElmTypeLast = 10;
        }

        /// <summary>
        /// Reuses many dialog names of Hx_EMRunDialogType with different numbers. For example,
        /// kRunDialogQuery is 104 here and 103 there, and 24 is kRunDialogGroupEdit here but
        /// kRunDialogBulkEdit there. A code is meaningful only with the class that belongs to the
        /// product receiving it.
        /// </summary>
        public static class Hx_EMRunDialogTypeInfoSWMM
        {
            public const int kRunDialogDomainMgr = 11;
            public const int kRunDialogRunMgr = 12;
            public const int kRunDialogScnMgr = 13;
            public const int kRunDialogAddReport = 14;
            public const int kRunDialogReportMgr = 15;
            public const int kRunDialogFacilityMgr = 16;
            public const int kRunDialogActiveScn = 17;
            public const int kRunDialogBatchSimulation = 18;
            public const int kRunDialogChangeIDs = 19;
            public const int kRunDialogDataSetMgr = 20;
            public const int kRunDialogUnitMgr = 21;
            public const int kRunDialogAbout = 22;
            public const int kRunDialogAddOnMgr = 23;
            public const int kRunDialogGroupEdit = 24;
            public const int kRunDialogPreferences = 25;
            public const int kRunDialogNewHGLPlot = 26;

            // File Database
            public const int kRunDialogPattern = 101;
            public const int kRunDialogCurve = 102;
            public const int kRunDialogTimeSeries = 103;
            public const int kRunDialogQuery = 104;
            public const int kRunDialogQuerySet = 105;
            public const int kRunDialogRelate = 106;
            public const int kRunDialogSelSet = 107;
            public const int kRunDialogFieldSet = 108;
            public const int kRunDialogFieldMapping = 109;
            /// <summary>
            /// kRunDialogRunTime and kRunDialogRunClimate share 110, so the two names cannot be
            /// told apart by value.
            /// </summary>
            public const int kRunDialogRunTime = 110;
            public const int kRunDialogRunClimate = 110;
            public const int kRunDialogRunOption = 111;
            public const int kRunDialogRunReport = 112;

            //UI_File
            public const int kRunDialogDBEditor = 201;
            public const int kRunDialogAnimationMgr = 202;
            public const int kRunDialogCustomizedReportMgr = 203;
            public const int kRunDialogQueryReportMgr = 204;
            public const int kRunDialogImportMgr = 205;
            public const int kRunDialogExportMgr = 206;
            public const int kRunDialogODBCMgr = 207;
            public const int kRunDialogGenerateImport = 208;
            public const int kRunDialogGenerateExport = 209;
            public const int kRunDialogScnDiff = 210;
            public const int kRunDialogQuerySummary = 211;
            public const int kRunDialogNextID = 212;
            public const int kRunDialogLinkStatus = 213;
            public const int kRunDialogLinkControl = 214;
            public const int kRunDialogInvertCalculator = 215;
            public const int kRunDialogNodeInvertInferor = 216;
            public const int kRunDialogNodeInvertCalculator = 217;

            public const int kRunDialogUI3Top = 301;
            public const int kRunDialogSWMMImport = 302;
            public const int kRunDialogSWMMExport = 303;
            public const int kRunDialogOutputUnitMgr = 304;
            /// <summary>
            /// kRunDialogPumpRate equals kRunDialogUI3Top (301), so the two names are one value.
            /// kRunDialogPumpEfficiency continues at 305.
            /// </summary>
            public const int kRunDialogPumpRate = 301;
            public const int kRunDialogPumpEfficiency = 305;
            public const int kRunDialogHECRASImport = 306;
            public const int kRunDialogHECRASExport = 307;
            public const int kRunDialogUI3Ceiling = 308;

            //UI_Value
            public const int kRunDialogUI4Top = 401;
            public const int kRunDialogRule = 402;
            public const int kRunDialogAquifer = 403;
            public const int kRunDialogPollutant = 404;
            public const int kRunDialogSoil = 405;
            public const int kRunDialogHydrograph = 406;
            public const int kRunDialogTransect = 407;
            public const int kRunDialogSnowPack = 408;
            public const int kRunDialogLanduse = 409;
            public const int kRunDialogLIDControl = 410;
            public const int kRunDialogLIDUsage = 411;
            public const int kRunDialogJunctionInlet = 412;
            public const int kRunDialogUI4Ceiling = 413;

            // Test
            public const int kRunDialogTest = 9999;
        }
        /// <summary>
        /// Follows the same grouping with its own numbers. After kRunDialogBatchSimulation (18),
        /// kRunDialogOutputChannel takes 19, so kRunDialogChangeIDs is 20 here against 19 in
        /// Hx_EMRunDialogType. This class has no kRunDialogNone and no 3xx or 4xx block.
        /// </summary>
        public static class Hx_EMRunDialogTypeInfoSewer
        {
            public const int kRunDialogDomainMgr = 11;
            public const int kRunDialogRunMgr = 12;
            public const int kRunDialogScnMgr = 13;
            public const int kRunDialogAddReport = 14;
            public const int kRunDialogReportMgr = 15;
            public const int kRunDialogFacilityMgr = 16;
            public const int kRunDialogActiveScn = 17;
            public const int kRunDialogBatchSimulation = 18;
            public const int kRunDialogOutputChannel = 19;
            public const int kRunDialogChangeIDs = 20;
            public const int kRunDialogDataSetMgr = 21;
            public const int kRunDialogAbout = 22;
            public const int kRunDialogOutputUnitMgr = 23;
            public const int kRunDialogEditSCADASystem = 24;
            public const int kRunDialogEditRules = 25;
            public const int kRunDialogEPAImport = 26;
            public const int kRunDialogEPAExport = 27;
            public const int kRunDialogAddOnMgr = 28;
            public const int kRunDialogHydraulicCalculator = 29;

            // File Database
            public const int kRunDialogPattern = 101;
            public const int kRunDialogCurve = 102;
            public const int kRunDialogQuery = 103;
            public const int kRunDialogQuerySet = 104;
            public const int kRunDialogRelate = 105;
            public const int kRunDialogSelSet = 106;
            public const int kRunDialogFieldSet = 107;
            public const int kRunDialogFieldMapping = 108;
            public const int kRunDialogRunTime = 109;
            public const int kRunDialogRunOption = 110;
            public const int kRunDialogRunReport = 111;
            public const int kRunDialogHydrograph = 112;
            public const int kRunDialogCheckSeries = 113;

            //UI_File
            public const int kRunDialogDBEditor = 201;
            public const int kRunDialogAnimationMgr = 202;
            public const int kRunDialogCustomizedReportMgr = 203;
            public const int kRunDialogQueryReportMgr = 204;
            public const int kRunDialogImportMgr = 205;
            public const int kRunDialogExportMgr = 206;
            public const int kRunDialogODBCMgr = 207;
            public const int kRunDialogPipeCosting = 208;
            public const int kRunDialogGenerateImport = 209;
            public const int kRunDialogGenerateExport = 210;
            public const int kRunDialogScnDiff = 211;
            public const int kRunDialogLogDataLink = 212;
            public const int kRunDialogInvertCalculator = 213;
            public const int kRunDialogLoopFinder = 214;
            public const int kRunDialogQuerySummary = 215;
            public const int kRunDialogInvertTranslator = 216;
            public const int kRunDialogConnectionCalculator = 217;

            // Test
            public const int kRunDialogTest = 9999;
        }

        /// <summary>
        /// Starts at 1, so 0 is no selection kind. Enlarge and reduce alternate, for the domain (1,
        /// 2) and for the facility (3, 4).
        /// </summary>
        public enum EditSelectType
        {
            EditSelectTypeEnlargeDomain = 1,
            EditSelectTypeReduceDomain = 2,
            EditSelectTypeEnlargeFacility = 3,
            EditSelectTypeReduceFacility = 4
        }
        /// <summary>
        /// Carries the same five numbers as EMElementType, with pipe at 2. A value cast between the
        /// two keeps the same element name.
        /// </summary>
        public enum Hx_NetworkElementType
        {
            kHxElmJunction = 0,
            kHxElmTank = 1,
            kHxElmPipe = 2,
            kHxElmPump = 3,
            kHxElmValve = 4
        }
        /// <summary>
        /// Generic node (0) and link (1) come before the specific kinds 2..6, so the element
        /// numbers differ from ElmType: pipe is 4 here and 5 there.
        /// </summary>
        public enum DBAnnoType
        {
            DBAnnoTypeNode = 0,
            DBAnnoTypeLink = 1,
            DBAnnoTypeJunction = 2,
            DBAnnoTypeTank = 3,
            DBAnnoTypePipe = 4,
            DBAnnoTypePump = 5,
            DBAnnoTypeValve = 6
        }
        /// <summary>
        /// Follows the block layout of EMSystemVarType with its own contents. The application long
        /// block ends at 1002 with ceiling 1003. Project bools run to 5022 with ceiling 5023, and
        /// the project double block runs to 7013. Shared names can differ: kSVLengthScale is 7009
        /// here and 7006 in EMSystemVarType. The last member is kSVModuleData, with no overall
        /// ceiling after it.
        /// </summary>
        public enum InfoSWMMEMSystemVarType
        {
            kSVBase = 0,
            kSVAppData = 0,
            kSVAppBool = 0,
            kSVAppAllowCacheDB = 0,
            kSVAppShowStartupDialog = 1,
            kSVAppAutoUpdateCheck = 2,
            kSVAppUseUserTemplate = 3,
            kSVAppBoolCeiling = 4,

            kSVAppLong = 1000,
            kSVAppAllowVirtualDB = 1000,
            kSVAppVersionMajor = 1001,
            kSVAppVersionMinor = 1002,
            kSVAppLongCeiling = 1003,

            kSVAppDouble = 2000,
            kSVAppDoubleCeiling = 2000,

            kSVAppString = 3000,
            kSVAppName = 3000,
            kSVAppNameExport = 3001,
            kSVAppBuildNumber = 3002,
            kSVAppUser = 3003,
            kSVAppWorkDir = 3004,
            kSVAppHomeDir = 3005,
            kSVAppTextEditor = 3006,
            kSVAppRecentProject1 = 3007,
            kSVAppRecentProject2 = 3008,
            kSVAppRecentProject3 = 3009,
            kSVAppRecentProject4 = 3010,
            kSVAppUserTemplate = 3011,
            kSVAppDefaultTemplate = 3012,
            kSVAppTemplateDir = 3013,
            kSVAppTemplateHomeDir = 3014,
            kSVAppProjectIniTitle = 3015,
            kSVAppProjectDataTitle = 3016,
            kSVAppSystemIniTitle = 3017,
            kSVAppSystemDataTitle = 3018,
            kSVAppSystemAppIniFile = 3019,
            kSVAppSystemAppDataFile = 3020,
            kSVAppSystemUserIniFile = 3021,
            kSVAppSystemUserDataFile = 3022,
            kSVAppStringCeiling = 3023,

            kSVAppStruct = 4000,
            kSVAppStructCeiling = 4000,

            // @project variable
            kSVPrjData = 5000,
            kSVPrjBool = 5000,
            kSVVirtualDB = 5000,	/*@ Reload Data after This VALUE Changed .xia File driven */
            kSVUseVirtualDB = 5001,	/*@ Reload Data after This VALUE Changed .xia File driven */
            kSVProjectDirty = 5002,
            kSVSCADAStart = 5003,
            kSVSuggestID = 5004,
            kSVFullNetwork = 5005,	/*@ 'Whether Optimizing the data before erademarking zone data if not select the original data is used ';*/
            kSVConfirmDelete = 5006,	/*@ the dialog asking ConfirmDelete is shown, the user can choose delete or not when call DeleteElement in HxProject. */
            kSVSaveAsOutput = 5007,
            kSVOpenSingleReport = 5008,
            kSVAutoDemandReset = 5009,
            kSVAutoLinkNodeInclude = 5010,
            kSVAutoLength = 5011,
            kSVAutoRecSave = 5012,
            kSVAutoPack = 5013,
            kSVAutoRelateUpdate = 5014,
            kSVAutoOutputOpen = 5015,
            kSVAutoOutputRemember = 5016,
            kSVAutoLinkDeletion = 5017,
            kSVAutoCalibrateGraph = 5018,
            kSVAutoArea = 5019, // @added for Subcatchment Area Calculation
            kSVSewerInterface = 5020,
            kSVStoreAbsConduitInvert = 5021,
            kSVStoreAbsJunctionRim = 5022,
            kSVPrjBoolCeiling = 5023,

            kSVPrjLong = 6000,
            kSVDataVersionMajor = 6000, /*kSVPrjLong*/
            kSVDataVersionMinor = 6001,
            kSVDecimalPlace = 6002,
            kSVRoughnessDecimal = 6003,
            kSVPrjLongCeiling = 6004,

            kSVPrjDouble = 7000,
            kSVSymSizeJunction = 7000,
            kSVSymSizeDivider = 7001,
            kSVSymSizeOutfall = 7002,
            kSVSymSizeStorage = 7003,
            kSVSymSizeSubcatchment = 7004,
            kSVSymSizePump = 7005,
            kSVSymSizeOrifice = 7006,
            kSVSymSizeWeir = 7007,
            kSVSymSizeOutlet = 7008,
            kSVLengthScale = 7009,
            kSVNodeZoomInScale = 7010,
            kSVLinkZoomInScale = 7011,
            kSVAreaScale = 7012,
            kSVMinSearchDist = 7013,
            kPrjDoubleCeiling = 7014,

            kSVPrjString = 8000,
            kSVProjectID = 8000,
            kSVProjectDir = 8001,
            kSVProjectKey = 8002,
            kSVProjectName = 8003,
            kSVProjectTitle = 8004,
            kSVProjectDBFolder = 8005,
            kSVProjectUser = 8006,
            kSVProjectEngineer = 8007,
            kSVProjectDescription = 8008,
            kSVProjectNotes = 8009,
            /// <summary>
            /// kSVTimeSet and kSVClimateSet share 8010 here as well, so the two names denote one
            /// key.
            /// </summary>
            kSVTimeSet = 8010,
            kSVClimateSet = 8010,
            kSVReportSet = 8011,
            kSVRunOptionSet = 8012,
            kSVPrjStringCeiling = 8013,

            kSVPrjStruct = 9000,
            kSVPrjStructCeiling = 9000,

            kSVModuleData = 10000,
        }
        /*
         * Me Element convention (MoNode/MoLink/MoNetwork)
         */
        public static class InfoSWMMMoElmType
        {
            /// <summary>
            /// Every member has the same number as the same-named member of MoElmType. That
            /// includes the shared 0 for undefined nodes and links, and the +100 domain variants.
            /// </summary>
            public const int MoElmTypeNodeUndefined = 0;
            public const int MoElmTypeLinkUndefined = 0;
            public const int MoElmTypeJunction = 1;
            public const int MoElmTypeTank = 2;
            public const int MoElmTypeReservoir = 3;
            public const int MoElmTypePipe = 4;
            public const int MoElmTypeCV = 7;
            public const int MoElmTypePump = 5;
            public const int MoElmTypeValve = 6;
            public const int MoElmTypeDomainJunction = 101;
            public const int MoElmTypeDomainTank = 102;
            public const int MoElmTypeDomainReservoir = 103;
            public const int MoElmTypeDomainPipe = 104;
            public const int MoElmTypeDomainCV = 107;
            public const int MoElmTypeDomainPump = 105;
            public const int MoElmTypeDomainValve = 106;
        }

        /// <summary>
        /// kUnitCatGroupTop (2) and kUnitCatGroupBottom (19) share their numbers with
        /// kUnitCatElevation and kUnitCatPercent. kUnitCatCeiling (34) is one past kUnitCarPerYear,
        /// giving 34 categories, 0..33. Each per-time entry is seven above its time unit: second 20
        /// pairs with per second 27, and year 26 with per year 33.
        /// </summary>
        public enum GarsaLorEMUnitCatType // need to update the array below when change!
        {
            kUnitCatNone = -1,
            kUnitCatFlow = 0,
            kUnitCatPressure = 1,
            kUnitCatGroupTop = 2,
            kUnitCatElevation = 2,
            kUnitCatHead = 3,
            kUnitCatVelocity = 4,
            kUnitCatLength = 5,
            kUnitCatPipeDiameter = 6,
            kUnitCatVolume = 7,
            kUnitCatTankDiameter = 8,
            kUnitCatPumpPowerRating = 9,
            kUnitCatPumpEnergyCharge = 10,
            kUnitCatPumpDemandCharge = 11,
            kUnitCatEmitter = 12,
            kUnitCatViscosity = 13,
            kUnitCatDiffusivity = 14,
            kUnitCatWQAge = 15,
            kUnitCatWQMassFlow = 16,
            kUnitCatWQ1BulkReaction = 17,
            kUntiCatWQ1WallReaction = 18,
            kUnitCatGroupBottom = 19,
            kUnitCatPercent = 19,
            kUnitCatSecond = 20,
            kUnitCatMinute = 21,
            kUnitCatHour = 22,
            kUnitCarDay = 23,
            kUnitCarWeek = 24,
            kUnitCarMonth = 25,
            kUnitCarYear = 26,

            kUnitCatPerSecond = 27,
            kUnitCatPerMinute = 28,
            kUnitCatPerHour = 29,
            kUnitCarPerDay = 30,
            kUnitCarPerWeek = 31,
            kUnitCarPerMonth = 32,
            kUnitCarPerYear = 33,

            kUnitCatCeiling = 34
        }

        /// <summary>
        /// A separate table of 44 categories, 0..43, with kUnitCatCeiling (44) one past
        /// kUnitCatPercentage. Names shared with GarsaLorEMUnitCatType have different numbers:
        /// kUnitCatHead is 5 here and 3 there. The time units here run from year (36) down to
        /// second (42).
        /// </summary>
        public enum InfoSWMMEMUnitCatType
        {
            kUnitCatNone = -1,
            kUnitCatFlow = 0,
            kUnitCatFlowVolume = 1,
            kUnitCatFlowDepth = 2,
            kUnitCatSnowDepth = 3,
            kUnitCatHeight = 4,
            kUnitCatHead = 5,
            kUnitCatElevation = 6,
            kUnitCatConduitDimension = 7,
            kUnitCatPollutantConcentration = 8,
            kUnitCatInfiltrationRate = 9,
            kUnitCatUnitInfiltrationVolume = 10,
            kUnitCatRainfallIntensityLoss = 11,
            kUnitCatRainfallDepth = 12,
            kUnitCatTemperature = 13,
            kUnitCatEvaporation = 14,
            kUnitCatWatershedArea = 15,
            kUnitCatPondedArea = 16,
            kUnitCatStorageArea = 17,
            kUnitCatUnitDepressionStorage = 18,
            kUnitCatSoilConductivity = 19,
            kUnitCatPercolationRate = 20,
            kUnitCatSnowMeltCoefficient = 21,

            kUnitCatStation = 22,
            kUnitCatTimeToPeak = 23,
            kUnitCatWindSpeed = 24,
            kUnitCatSubcatchmentWidth = 25,
            kUnitCatSoilSuction = 26,
            kUnitCatPollutantAreaBuildup = 27,
            kUnitCatPollutantCurbBuildup = 28,
            kUnitCatInfiltrationDecay = 29,
            kUnitCatPollutantDecay = 30,
            kUnitCatVelocity = 31,
            kUnitCatOutLength = 32,
            kUnitCatOutMassVolume = 33,
            kUnitCatOutPollutantMass = 34,
            kUnitCatOutStorageVolume = 35,

            kUnitCatYear = 36,
            kUnitCatMonth = 37,
            kUnitCatWeek = 38,
            kUnitCatDay = 39,
            kUnitCatHour = 40,
            kUnitCatMinute = 41,
            kUnitCatSecond = 42,

            kUnitCatPercentage = 43,

            kUnitCatCeiling = 44
        }

        /// <summary>
        /// The app (0) and project (1) bags lie between kDataBagNone (-1) and kDataBagCeiling (2).
        /// </summary>
        public enum InfoSWMMEMDataBagType
        {
            kDataBagNone = -1,
            kDataBagApp = 0,
            kDataBagPrj = 1,
            kDataBagCeiling = 2
        }
        /// <summary>
        /// Bit flags, combined by OR and tested by AND. Each single kind has one bit: normal
        /// manhole 0x1, chamber 0x2, outlet 0x4, wet well 0x8, gravity 0x10, force main 0x20 and
        /// pump 0x40. The other names are unions: 0x3 is manhole plus chamber, NetworkTypePipe 0x30
        /// is gravity plus force main, and NetworkTypeLink 0x70 adds the pump. For example,
        /// NetworkTypePipe &amp; NetworkTypeForcemain gives 0x20, so a pipe mask matches a force
        /// main.
        /// </summary>
        public static class InfoSewerNetworkType
        {
            public const int NetworkNone = 0x00000000;
            public const int NetworkTypeNormalManhole = 0x00000001;
            public const int NetworkTypeChamber = 0x00000002;
            public const int NetworkTypeJunctionManhole = 0x00000003;
            public const int NetworkTypeOutlet = 0x00000004;
            public const int NetworkTypeManhole = 0x00000007;
            public const int NetworkSystemNode = 0x00000007;
            public const int NetworkTypeWetWell = 0x00000008;
            public const int NetworkTypeNode = 0x0000000F;
            public const int NetworkTypeConveyNode = 0x0000000F;
            public const int NetworkTypeGravity = 0x00000010;
            public const int NetworkTypeForcemain = 0x00000020;
            public const int NetworkTypePipe = 0x00000030;
            public const int NetworkTypePump = 0x00000040;
            public const int NetworkTypeLink = 0x00000070;
            /// <summary>
            /// NetworkTypeSystem and NetworkTypeAll both equal 0x7F, every defined bit. NetworkNone
            /// (0) matches nothing under an AND test.
            /// </summary>
            public const int NetworkTypeSystem = 0x0000007F;
            public const int NetworkTypeAll = 0x0000007F;
        }
        /// <summary>
        /// Uses the same flag scheme. The four node bits 0x1..0x8 form NetworkTypeConveyNode 0xF,
        /// and the subcatchment bit 0x10 extends that to NetworkTypeNode 0x1F. The link bits are
        /// conduit 0x20, pump 0x40, orifice 0x80, weir 0x100 and outlet 0x200.
        /// </summary>
        public static class InfoSWMMNetworkType
        {
            public const int NetworkNone = 0x00000000;
            public const int NetworkTypeJunction = 0x00000001;
            public const int NetworkTypeDivider = 0x00000002;
            public const int NetworkTypeOutfall = 0x00000004;
            public const int NetworkTypeStorage = 0x00000008;
            public const int NetworkTypeConveyNode = 0x0000000f;
            public const int NetworkTypeNetworkNode = 0x0000000f;
            public const int NetworkTypeSubcatch = 0x00000010;
            public const int NetworkTypeNode = 0x0000001f;
            public const int NetworkSystemNode = 0x0000001f;
            public const int NetworkTypeConduit = 0x00000020;
            public const int NetworkTypePipe = 0x00000020;
            public const int NetworkTypePump = 0x00000040;
            public const int NetworkTypeOrifice = 0x00000080;
            public const int NetworkTypeWeir = 0x00000100;
            public const int NetworkTypeOutlet = 0x00000200;
            /// <summary>
            /// 0x3C0 is pump, orifice, weir and outlet together. NetworkTypeLink 0x3E0 adds the
            /// conduit. NetworkTypeNetwork 0x3EF is the links plus the four node bits, leaving out
            /// the subcatchment bit 0x10. NetworkTypeSystem 0x3FF includes that bit, and only
            /// NetworkTypeAll 0x7FF also takes the rain gage bit 0x400.
            /// </summary>
            public const int NetworkTypeControlLink = 0x000003c0;
            public const int NetworkTypeLink = 0x000003e0;
            public const int NetworkTypeNetwork = 0x000003ef;
            public const int NetworkTypeSystem = 0x000003ff;
            public const int NetworkTypeRaingage = 0x00000400;
            public const int NetworkTypeAll = 0x000007ff;
        }
        /// <summary>
        /// Implicit values count from 0 after kDialogNone (-1). kDialogInfoBoard is 0 and
        /// kDialogPumpCurve is 23. kDialogAddOn n is therefore 23 + n, so kDialogAddOn10 is 33 and
        /// kDialogCeiling is 34. Any insertion renumbers every later entry.
        /// </summary>
        public enum Hx_ModelessDialogBoxType
        {
            kDialogNone = -1,
            kDialogInfoBoard,
            kDialogMsgBoard,
            kDialogHCC,
            kDialogBrowser,
            kDialogOutReportMgr,
            kDialogManualRun,
            kDialogScenarioMgr,
            kDialogDataSetMgr,
            kDialogIDBrowser,
            kDialogPatnCurveDlg,
            kDialogDBEditor,
            kDialogQueryReport,
            kDialogCustomReport,
            kDialogAnimationMgr,
            kDialogAppFrame,
            kDialogMapWindow,
            kDialogReactionGraph,
            kDialogReportPreview,
            kDialogGraphPreview,
            kDialogFrequencyGraph,
            kDialogPrintMap,
            kDialogPrintPreview,
            kDialogPipeProfile,
            kDialogPumpCurve,
            kDialogAddOn1,
            kDialogAddOn2,
            kDialogAddOn3,
            kDialogAddOn4,
            kDialogAddOn5,
            kDialogAddOn6,
            kDialogAddOn7,
            kDialogAddOn8,
            kDialogAddOn9,
            kDialogAddOn10,

            kDialogCeiling
        }
        /// <summary>
        /// The allocator names map one to one onto the three layer roles, so ePrimaryPoly is 0 and
        /// eIntersectionPoly is 2.
        /// </summary>
        public enum PolygonLayerType
        {
            kPrimary = 0,
            kSecondary = 1,
            kIntersected = 2,
            // Names the allocator uses
            ePrimaryPoly = kPrimary, eSecondaryPoly = kSecondary, eIntersectionPoly = kIntersected
        }
        public enum PumpType
        {
            kPumpTypeCPI = 0,
            kPumpTypeDPC = 1,
            kPumpTypeE3PC = 2,
            kPumpTypeMPC = 3
        }
        /// <summary>
        /// kRendererNone (-1) stays outside the renderer kinds 0..5.
        /// </summary>
        public enum RendererType
        {
            kRendererNone = -1,
            kRendererSingle = 0,
            kRendererValue = 1,
            kRendererClass = 2,
            kRendererLabelRenderer = 3,
            kRendererLabelPlacer = 4,
            kRendererZRenderer = 5
        }
        public enum ReservoirType
        {
            kReservoirTypeFHR = 0,
            kReservoirTypeVHR = 1
        }
        /// <summary>
        /// Starts at 1, so 0 is no shape.
        /// </summary>
        public enum SelectShape
        {
            SelectShapePoint = 1,
            SelectShapeRectangle = 2,
            SelectShapePolygon = 3,
            SelectShapeLine = 4,
            SelectShapeCircle = 5
        }
        /// <summary>
        /// kDataSetNull and kDataSetNone are both -1. Each implicit member is its predecessor plus
        /// one, so kDataSetJunction becomes 0. kDataSetPipe aliases kDataSetConduit (5), so the
        /// next member, kDataSetPump, is 6. Counting on gives kDataSetTimeSeries 31,
        /// kDataSetScenario 34, kDataSetSelection 35 and kDataSetCeiling 36.
        /// </summary>
        public enum InfoSWMMEMDataSetType
        {
            kDataSetNull = -1,
            kDataSetNone = kDataSetNull,
            kDataSetJunction,
            kDataSetDivider,
            kDataSetOutfall,
            kDataSetStorage,
            kDataSetSubcat,
            kDataSetConduit,
            kDataSetPipe = kDataSetConduit,
            kDataSetPump,
            kDataSetOrifice,
            kDataSetWeir,
            kDataSetOutlet,
            kDataSetRaingage,
            kDataSetTreatment,
            kDataSetInflow,
            kDataSetDWF,
            kDataSetRDII,
            kDataSetWQ,
            // individual subcatchment data sets
            kDataSetSubcatWQLoad,
            kDataSetSubcatGWater,
            kDataSetSubcatCover,
            kDataSetSubcatInfilt,
            // for FIRE_LINE table
            kDataSetStatus,
            kDataSetControl,
            //Adding the extra tables for users
            kDataSetSoil,
            kDataSetAquifer,
            kDataSetSnowPack,
            kDataSetLanduse,
            kDataSetPollutant,
            kDataSetHydrograph,
            kDataSetRule,
            kDataSetPattern,
            kDataSetCurve,
            kDataSetTimeSeries,
            /// <summary>
            /// Up to kDataSetTimeSeries (31), these numbers equal the set IDs of
            /// InfoSWMMHx_EMDataIDType member for member. The LID entries here come before scenario
            /// and selection, so kDataSetScenario is 34 while kIDScenarioSet is 32.
            /// </summary>
            kDataSetLIDControl,
            kDataSetLIDUsage,
            kDataSetScenario,
            kDataSetSelection,
            kDataSetCeiling
        }
        /// <summary>
        /// Gravity is 0 and force 1, the same numbers as LinkOutputType's gravity and force
        /// entries.
        /// </summary>
        public enum SewerPipeType
        {
            PipeTypeGravity = 0,
            PipeTypeForce
        }
        public enum PipeElmType
        {
            PipeTypePipe = 0,
            PipeTypeCV = 1
        }
        /// <summary>
        /// Selection modes 1..21 have no zero member, and aliases for other callers follow them.
        /// eHotSelByPolygon takes HotSelModeBackLayer (9), not HotSelModePolygon (7) as HotPolygon
        /// does, so the two names are different modes.
        /// </summary>
        public enum HotSelMode
        {
            HotSelModeSingle = 1,
            HotSelModeMulti = 2,
            HotSelModePoint = 3,
            HotSelModeVector = 4,
            HotSelModeLine = 5,
            HotSelModeRect = 6,
            HotSelModePolygon = 7,
            HotSelModePan = 8,
            HotSelModeBackLayer = 9,
            HotSelModeBackPolyLayer = 10,
            HotSelModeBackSingle = 11,
            HotSelModeBackSinglePoly = 12,
            HotSelModeBackMulti = 13,
            HotSelModeBackMultiPoly = 14,
            HotSelModeRectOrPoint = 15,
            HotSelModeCircle = 16,
            HotSelModeUDFSingle = 17,
            HotSelModeUDFMulti = 18,
            HotSelModeSDResultPoint = 19,
            HotSelModeSDResultLine = 20,
            HotSelModeSDResultPolygon = 21,
            // Names the flushing tools use
            esriHotSelApoint = HotSelModePoint, hsmBBox = HotSelModeRect, Polygon = HotSelModePolygon, RADIUS_HOT_SELECT = HotSelModeCircle,
            // Names the map service uses
            ModeSingle = HotSelModeSingle, HS_SelectNew = HotSelModeMulti, HOT_MULTI_SEL = HotSelModeMulti, HolMode_Add = HotSelModeMulti,
            /// <summary>
            /// Rectangle and FIXED_ENV map to HotSelModeRect (6), and valtype_SelPoint maps to
            /// HotSelModePoint (3).
            /// </summary>
            Rectangle = HotSelModeRect, FIXED_ENV = HotSelModeRect, valtype_SelPoint = HotSelModePoint,
            // Names the add-ons use (allocator, protector, demand mapping)
            HSM_POINT = HotSelModePoint, HG_MAP_POINT = HotSelModePoint, RECTANGLE_SEL = HotSelModeRect, hsMode_Line = HotSelModeLine,
            HotPolygon = HotSelModePolygon, eHotSelByPolygon = HotSelModeBackLayer, MODE_GET_POLYGON = HotSelModePolygon, HG_MAP_POLYZONE = HotSelModePolygon,
            /// <summary>
            /// HotFeature and R_FEATURE both select HotSelModeBackSingle (11).
            /// </summary>
            HotFeature = HotSelModeBackSingle, R_FEATURE = HotSelModeBackSingle
        }
        /// <summary>
        /// Repeats HotSelMode's 21 base modes with the same names and numbers but without the alias
        /// names, so a value cast between the two enums keeps its meaning.
        /// </summary>
        public enum InfoSWMMHotSelMode
        {
            HotSelModeSingle = 1,
            HotSelModeMulti = 2,
            HotSelModePoint = 3,
            HotSelModeVector = 4,
            HotSelModeLine = 5,
            HotSelModeRect = 6,
            HotSelModePolygon = 7,
            HotSelModePan = 8,
            HotSelModeBackLayer = 9,
            HotSelModeBackPolyLayer = 10,
            HotSelModeBackSingle = 11,
            HotSelModeBackSinglePoly = 12,
            HotSelModeBackMulti = 13,
            HotSelModeBackMultiPoly = 14,
            HotSelModeRectOrPoint = 15,
            HotSelModeCircle = 16,
            HotSelModeUDFSingle = 17,
            HotSelModeUDFMulti = 18,
            HotSelModeSDResultPoint = 19, /*Added for completion of Spatially Distributed Demand Allocation results */
            HotSelModeSDResultLine = 20, /*Added for completion of Spatially Distributed Demand Allocation results */
            HotSelModeSDResultPolygon = 21  /*Added for completion of Spatially Distributed Demand Allocation results */
        }

        public enum LinkInputType
        {
            LinkInputTypeLink = 0,
            LinkInputTypePipe,
            LinkInputTypePump,
            LinkInputTypeValve
        }
        /// <summary>
        /// Gravity 0, force 1 and pump 2 equal InfoSewerElmType's link numbers 4, 5 and 6 minus 4.
        /// </summary>
        public enum LinkOutputType
        {
            LinkOutputTypeGravity = 0,
            LinkOutputTypeForce,
            LinkOutputTypePump
        }
        /// <summary>
        /// Undefined is -1, so the symbols count from pipe 0 up to the reversed arrow at 5.
        /// </summary>
        public enum LinkSymType
        {
            LinkSymTypeUndefined = -1,
            LinkSymTypePipe = 0,
            LinkSymTypeCV,
            LinkSymTypePump,
            LinkSymTypeValve,
            LinkSymTypePosArrow,
            LinkSymTypeRevArrow
        }
        /// <summary>
        /// Normal 0, chamber 1 and outlet 2 equal InfoSewerElmType's manhole, chamber and outlet
        /// numbers.
        /// </summary>
        public enum MhType
        {
            MhTypeNormal = 0,
            MhTypeChamber = 1,
            MhTypeOutlet = 2
        }
        public enum NodeInputType
        {
            NodeInputTypeNode = 0,
            NodeInputTypeJunction,
            NodeInputTypeTank
        }
        /// <summary>
        /// Loading 0, chamber 1, outlet 2 and wet well 3 line up with InfoSewerElmType's node
        /// numbers 0..3.
        /// </summary>
        public enum NodeOutputType
        {
            NodeOutputTypeLoading = 0,
            NodeOutputTypeChamber,
            NodeOutputTypeOutlet,
            NodeOutputTypeWetWell
        }
        /// <summary>
        /// Its seven members count 0..6 in the same order, and with the same numbers, as
        /// InfoSewerElmType, from load manhole 0 to pump 6.
        /// </summary>
        public enum InfoSWMMDataElmType
        {
            DataElmTypeLoadManhole = 0,
            DataElmTypeChamber,
            DataElmTypeOutlet,
            DataElmTypeWetWell,
            DataElmTypePipe,
            DataElmTypeForceMain,
            DataElmTypePump
        }
        /// <summary>
        /// Table numbers run 1..110, with TableInfoNone (0) for no table. TableInfoCeiling equals
        /// TableInfoLIDCTRL (110), the last real table, so a loop here needs &lt;= the ceiling.
        /// TableInfo.TableInfoCeiling (219), by contrast, is one past its last table. Three pairs
        /// share numbers: conduit and pipe are 9, their hydraulic tables 10, and junction
        /// hydraulics and demand 29.
        /// </summary>
        public static class InfoSWMMTableInfo
        {
            public const int TableInfoNone = 0;
            public const int TableInfoALink = 1;
            public const int TableInfoAnno = 2;
            public const int TableInfoAnnoData = 3;
            public const int TableInfoANode = 4;
            public const int TableInfoAquifer = 5;
            public const int TableInfoBuildup = 6;
            public const int TableInfoCBLink = 7;
            public const int TableInfoCBNode = 8;
            public const int TableInfoConduit = 9;
            public const int TableInfoPipe = 9;
            public const int TableInfoConHyd = 10;
            public const int TableInfoPipeHyd = 10;
            public const int TableInfoContour = 11;
            public const int TableInfoCoverage = 12;
            public const int TableInfoCtrData = 13;
            public const int TableInfoCurve = 14;
            public const int TableInfoCuvData = 15;
            public const int TableInfoDivHyd = 16;
            public const int TableInfoDivider = 17;
            public const int TableInfoDMLink = 18;
            public const int TableInfoDMNode = 19;
            public const int TableInfoDWF = 20;
            public const int TableInfoGDWater = 21;
            public const int TableInfoGISFdata = 22;
            public const int TableInfoGISGate = 23;
            public const int TableInfoGrid = 24;
            public const int TableInfoHydraData = 25;
            public const int TableInfoHydrogrh = 26;
            public const int TableInfoInfiltra = 27;
            public const int TableInfoInflow = 28;
            public const int TableInfoJctHyd = 29;
            public const int TableInfoDemand = 29;
            public const int TableInfoJunction = 30;
            public const int TableInfoLanduse = 31;
            public const int TableInfoLevel = 32;
            public const int TableInfoLink = 33;
            public const int TableInfoLkHLinks = 34;
            public const int TableInfoLUCoeff = 35;
            public const int TableInfoNameView = 36;
            public const int TableInfoNdHLinks = 37;
            public const int TableInfoNode = 38;
            public const int TableInfoOFHyd = 39;
            public const int TableInfoOLHyd = 40;
            public const int TableInfoOrifHyd = 41;
            public const int TableInfoOrifice = 42;
            public const int TableInfoOutfall = 43;
            public const int TableInfoOutlet = 44;
            public const int TableInfoPatnData = 45;
            public const int TableInfoPattern = 46;
            public const int TableInfoPolyReg = 47;
            public const int TableInfoPollutnt = 48;
            public const int TableInfoPump = 49;
            public const int TableInfoPumpHyd = 50;
            public const int TableInfoQrySet = 51;
            public const int TableInfoQuery = 52;
            public const int TableInfoQSetData = 53;
            public const int TableInfoRaingage = 54;
            public const int TableInfoRDII = 55;
            public const int TableInfoRelate = 56;
            public const int TableInfoReport = 57;
            public const int TableInfoRptData = 58;
            public const int TableInfoRunOpt = 59;
            public const int TableInfoScenario = 60;
            public const int TableInfoSelSet = 61;
            public const int TableInfoStorage = 62;
            public const int TableInfoStorHyd = 63;
            public const int TableInfoSubHyd = 64;
            public const int TableInfoSubcatch = 65;
            public const int TableInfoTimeData = 66;
            public const int TableInfoTimeSeri = 67;
            public const int TableInfoTransect = 68;
            public const int TableInfoVertex = 69;
            public const int TableInfoWashoff = 70;
            public const int TableInfoWeir = 71;
            public const int TableInfoWeirHyd = 72;
            public const int TableInfoXngLink = 73;
            public const int TableInfoXngNode = 74;
            public const int TableInfoXSection = 75;
            /// <summary>
            /// Names shared with TableInfo carry different numbers: TableInfoLoading is 76 here and
            /// 158 there, and TableInfoConduit is 9 here and 125 there.
            /// </summary>
            public const int TableInfoLoading = 76;
            public const int TableInfoSoil = 77;
            public const int TableInfoNodeCal = 78;
            public const int TableInfoLinkCal = 79;
            public const int TableInfoLinkCtrL = 80;
            public const int TableInfoLKStatus = 81;
            public const int TableInfoClimate = 82;
            public const int TableInfoTreatmnt = 83;
            public const int TableInfoSnowPack = 84;
            public const int TableInfoJctOut = 85;
            public const int TableInfoOFallOut = 86;
            public const int TableInfoDivOut = 87;
            public const int TableInfoStorOut = 88;
            public const int TableInfoSubOut = 89;
            public const int TableInfoConOut = 90;
            public const int TableInfoPumpOut = 91;
            public const int TableInfoOriOut = 92;
            public const int TableInfoWeirOut = 93;
            public const int TableInfoOLetOut = 94;
            public const int TableInfoPolygon = 95;
            public const int TableInfoRule = 96;
            public const int TableInfoTranData = 97;
            public const int TableInfoRULogic = 98;
            public const int TableInfoRULKACTT = 99;
            public const int TableInfoRULKACTF = 100;
            public const int TableInfoDWFSet = 101;
            public const int TableInfoConQual = 102;
            public const int TableInfoMRRule = 103;
            public const int TableInfoMRWarn = 104;
            public const int TableInfoFldMap = 105;
            public const int TableInfoFDMData = 106;
            public const int TableInfoNodeNote = 107;
            public const int TableInfoLinkNote = 108;
            public const int TableInfoSUBLID = 109;
            public const int TableInfoLIDCTRL = 110;

            public const int TableInfoCeiling = TableInfoLIDCTRL;
        }

        /* HBE ID */
        public static class InfoSewerHx_EMDataIDType
        {
            /// <summary>
            /// Element IDs manhole 0, wet well 1, pipe 2 and pump 3 are followed by their sets at
            /// 4..7, each the element ID plus 4; for example, kIDPumpSet is 3 + 4 = 7. kIDCeiling
            /// (33) is one past kIDXng.
            /// </summary>
            public const int kIDNone = -1;
            public const int kIDManhole = 0;
            public const int kIDWetwell = 1;
            public const int kIDPipe = 2;
            public const int kIDPump = 3;
            public const int kIDManholeSet = 4; //?? DataSet
            public const int kIDWetWellSet = 5; //?? DataSet
            public const int kIDPipeSet = 6;  //?? DataSet
            public const int kIDPumpSet = 7;  //?? DataSet
            public const int kIDControlSet = 8;
            public const int kIDXLoadSet = 9;
            public const int kIDPipeSplitSet = 10;
            public const int kIDPipeDesignSet = 11; //saving InfoSewer picking information
            public const int kIDOperationSet = 12;
            public const int kIDScenarioSet = 13;  //?? DataSet
            public const int kIDSelectionSet = 14;  //?? DataSet
            public const int kIDQuerySet = 15; //?? DataSet
            public const int kIDTime = 16;
            public const int kIDReport = 17;
            public const int kIDRunOption = 18;
            public const int kIDQuery = 19;
            public const int kIDRelate = 20;
            public const int kIDPattern = 21;
            public const int kIDCurve = 22;
            public const int kIDExchange = 23;
            public const int kIDMaterial = 24;
            public const int kIDZone = 25;
            public const int kIDAnnotation = 26;
            public const int kIDFieldSet = 27;
            public const int kIDFieldMapping = 28;
            public const int kIDContour = 29;
            public const int kIDPipeIISet = 30;
            public const int kIDHydrograph = 31; // infosewer
            public const int kIDXng = 32; // Crossing in InfoSewerSDP
            public const int kIDCeiling = 33;
        }

        public static class InfoSWMMHx_EMDataIDType
        {
            /// <summary>
            /// Set IDs come first (0..33) and element IDs after (34 on). Element ID = set ID + 34
            /// holds from junction to conduit; for example, subcatch is 4 + 34 = 38. It fails after
            /// that: kIDPumpSet is 6 while kIDPump is 43, because the elements list orifice, weir
            /// and outlet before the pump.
            /// </summary>
            public const int kIDNone = -1;
            public const int kIDJunctionSet = 0; // DataSet
            public const int kIDDividerSet = 1; // DataSet
            public const int kIDOutfallSet = 2; // DataSet
            public const int kIDStorageSet = 3; // DataSet
            public const int kIDSubcatSet = 4; // DataSet
            public const int kIDConduitSet = 5; // DataSet
            public const int kIDPipeSet = 5; // DataSet
            public const int kIDPumpSet = 6; // DataSet
            public const int kIDOrificeSet = 7; // DataSet
            public const int kIDWeirSet = 8; // DataSet
            public const int kIDOutletSet = 9; // DataSet
            public const int kIDRaingageSet = 10; // DataSet
            public const int kIDTreatmentSet = 11; // DataSet
            public const int kIDInflowSet = 12; // DataSet
            public const int kIDDWFSet = 13; // DataSet
            public const int kIDRDIISet = 14; // DataSet
            public const int kIDWQSet = 15; // DataSet
            public const int kIDSubcatWQLoadSet = 16; // Subcat json byte  // DataSet
            public const int kIDSubcatGWaterSet = 17; // Subcat json byte                 DataSet
            public const int kIDSubcatCoverSet = 18; // Subcat json byte                        DataSet
            public const int kIDSubcatInfiltSet = 19; // Subcat json byte  // DataSet
            public const int kIDStatusSet = 20; // DataSet
            public const int kIDControlSet = 21; // DataSet
            public const int kIDSoilSet = 22; // DataSet
            public const int kIDAquiferSet = 23; // DataSet
            public const int kIDSnowPackSet = 24; // DataSet
            public const int kIDLanduseSet = 25; // DataSet
            public const int kIDPollutantSet = 26; // DataSet
            public const int kIDHydrographSet = 27; // DataSet
            public const int kIDRuleSet = 28; // DataSet
            public const int kIDPatternSet = 29; // DataSet
            public const int kIDCurveSet = 30; // DataSet
            public const int kIDTimeSeriesSet = 31; // DataSet
            public const int kIDScenarioSet = 32; // DataSet
            public const int kIDSelectionSet = 33; // DataSet
            public const int kIDJunction = 34; // Element
            public const int kIDDivider = 35; // Element
            public const int kIDOutfall = 36; // Element
            public const int kIDStorage = 37; // Element
            public const int kIDSubcatch = 38; // Element
            public const int kIDConduit = 39; // Element
            public const int kIDPipe = 39; // Element
            public const int kIDOrifice = 40; // Element
            public const int kIDWeir = 41; // Element
            public const int kIDOutlet = 42; // Element
            public const int kIDPump = 43; // Element
            public const int kIDRaingage = 44; // Element
            public const int kIDSoil = 45; // Element
            public const int kIDAquifer = 46;
            public const int kIDSnowPack = 47;
            public const int kIDLanduse = 48;
            public const int kIDPollutant = 49; // Element
            public const int kIDHydrograph = 50; // Element
            public const int kIDRule = 51; // Element
            public const int kIDPattern = 52; // Element
            public const int kIDCurve = 53; // Element
            public const int kIDTimeSeries = 54; // Element
            public const int kIDTransect = 55; // Element
            public const int kIDRunClimate = 56;
            public const int kIDReport = 57;
            public const int kIDRunOption = 58;
            public const int kIDQuery = 59;
            public const int kIDQuerySet = 60; // DataSet
            public const int kIDRelate = 61;
            public const int kIDExchange = 62;
            public const int kIDFieldSet = 63;
            public const int kIDFieldMapping = 64;
            public const int kIDContour = 65;
            public const int kIDAnnotation = 66;
            public const int kIDMRRule = 67;
            public const int kIDLIDControlSet = 68; // DataSet
            public const int kIDLIDUsageSet = 69; // DataSet
            public const int kIDLIDControl = 70; // Element

            /// <summary>
            /// Equals kIDLIDControl (70), the last real ID, so this ceiling is inclusive. In
            /// Hx_EMDataIDType and InfoSewerHx_EMDataIDType, kIDCeiling is one past the last ID.
            /// </summary>
            public const int Ceiling = kIDLIDControl;
        }

        /// <summary>
        /// Layer indices equal InfoSWMMElmType numbers only for the rain gage through storage
        /// (0..4). Conduit is layer 5 but element type 6, and the subcatchment is layer 10 but
        /// element type 5, so element types must be translated before they are used as layer
        /// indices.
        /// </summary>
        public static class InfoSWMMLayerIndex
        {
            public const int LayerIndexStart = 0;
            public const int LayerIndexRaingage = 0;
            public const int LayerIndexJunction = 1;
            public const int LayerIndexDivider = 2;
            public const int LayerIndexOutfall = 3;
            public const int LayerIndexStorage = 4;
            public const int LayerIndexConduit = 5;
            public const int LayerIndexPump = 6;
            public const int LayerIndexOrifice = 7;
            public const int LayerIndexWeir = 8;
            public const int LayerIndexOutlet = 9;
            public const int LayerIndexSubcatch = 10;
            public const int LayerIndexLast = 10;
        }

        /// <summary>
        /// Tank is 0 and reservoir 1 here, whereas ElmType has tank 1 and reservoir 2.
        /// </summary>
        public enum TankElmType
        {
            TankTypeTank = 0,
            TankTypeReservoir = 1
        }
        public enum TankType
        {
            kTankTypeCT = 0,
            kTanktypeVAT = 1
        }
        /// <summary>
        /// A single numbering across all products. Entries 1..122 come first, then the blocks the
        /// inner comments label: 123..186, 187..215 and 216..218. TableInfoCeiling (219) is one
        /// past the last of these. Names also found in InfoSWMMTableInfo carry different numbers
        /// here, so a table number is meaningful only with the class it came from.
        /// </summary>
        public static class TableInfo
        {
            public const int TableInfoNone = 0;
            public const int TableInfoActGroup = 1;
            public const int TableInfoAction = 2;
            public const int TableInfoALink = 3;
            public const int TableInfoAnno = 4;
            public const int TableInfoAnnoData = 5;
            public const int TableInfoANode = 6;
            public const int TableInfoCBLink = 7;
            public const int TableInfoCBNode = 8;
            public const int TableInfoContour = 9;
            public const int TableInfoControl = 10;
            public const int TableInfoCosting = 11;
            public const int TableInfoCtrData = 12;
            public const int TableInfoCtrlSet = 13;
            public const int TableInfoCurve = 14;
            public const int TableInfoCuvData = 15;
            public const int TableInfoDemand = 16;
            public const int TableInfoDmdSet = 17;
            public const int TableInfoDMLink = 18;
            public const int TableInfoDMNode = 19;
            public const int TableInfoEmitter = 20;
            public const int TableInfoEnergy = 21;
            public const int TableInfoEngData = 22;
            public const int TableInfoEngSet = 23;
            public const int TableInfoERule = 24;
            public const int TableInfoEruData = 25;
            public const int TableInfoFdmData = 26;
            public const int TableInfoFdsData = 27;
            public const int TableInfoFFlow = 28;
            public const int TableInfoFFSet = 29;
            public const int TableInfoFldMap = 30;
            public const int TableInfoFldSet = 31;
            public const int TableInfoGISGate = 32;
            public const int TableInfoGISFdata = 33;
            public const int TableInfoGrid = 34;
            public const int TableInfoJunction = 35;
            public const int TableInfoImpLink = 36;
            public const int TableInfoImpNode = 37;
            public const int TableInfoLevel = 38;
            public const int TableInfoLkHLinks = 39;
            public const int TableInfoLink = 40;
            public const int TableInfoLinkQual = 41;
            public const int TableInfoLogic = 42;
            public const int TableInfoLogicSet = 43;
            public const int TableInfoLUCoeff = 44;
            public const int TableInfoMapssLk = 45;
            public const int TableInfoMapssNd = 46;
            public const int TableInfoMixing = 47;
            public const int TableInfoMoLink = 48;
            public const int TableInfoMoNode = 49;
            public const int TableInfoNdHLinks = 50;
            public const int TableInfoNode = 51;
            public const int TableInfoNodeQual = 52;
            public const int TableInfoOperSet = 53;
            public const int TableInfoJctOut = 54;
            public const int TableInfoTankOut = 55;
            public const int TableInfoResOut = 56;
            public const int TableInfoPipeOut = 57;
            public const int TableInfoPumpOut = 58;
            public const int TableInfoValveOut = 59;
            public const int TableInfoPatnData = 60;
            public const int TableInfoPattern = 61;
            public const int TableInfoPidgnSet = 62;
            public const int TableInfoPipe = 63;
            public const int TableInfoPipeCnSt = 64;
            public const int TableInfoPipeDgn = 65;
            public const int TableInfoPipeHyd = 66;
            public const int TableInfoPipeSet = 67;
            public const int TableInfoPipeShp = 68;
            public const int TableInfoPipeSplt = 69;
            public const int TableInfoPiSptSet = 70;
            public const int TableInfoPolyReg = 71;
            public const int TableInfoPremise = 72;
            public const int TableInfoPressDem = 73;
            public const int TableInfoPump = 74;
            public const int TableInfoPumpHyd = 75;
            public const int TableInfoPumpSet = 76;
            public const int TableInfoQrySet = 77;
            public const int TableInfoQSetData = 78;
            public const int TableInfoQsssLk = 79;
            public const int TableInfoQsssNd = 80;
            public const int TableInfoQualSet = 81;
            public const int TableInfoQuery = 82;
            public const int TableInfoRelate = 83;
            public const int TableInfoReport = 84;
            public const int TableInfoRes = 85;
            public const int TableInfoResHyd = 86;
            public const int TableInfoRptData = 87;
            public const int TableInfoRule = 88;
            public const int TableInfoRunOpt = 89;
            public const int TableInfoSCADASys = 90;
            public const int TableInfoScenario = 91;
            public const int TableInfoSDALink = 92;
            public const int TableInfoSDANode = 93;
            public const int TableInfoSDAPump = 94;
            public const int TableInfoSDASet = 95;
            public const int TableInfoSDATank = 96;
            public const int TableInfoSDAValve = 97;
            public const int TableInfoSelSet = 98;
            public const int TableInfoSource = 99;
            public const int TableInfoStatus = 100;
            public const int TableInfoTank = 101;
            public const int TableInfoTankHyd = 102;
            public const int TableInfoTankQual = 103;
            public const int TableInfoTankSet = 104;
            public const int TableInfoTime = 105;
            public const int TableInfoValve = 106;
            public const int TableInfoValveHyd = 107;
            public const int TableInfoValveSet = 108;
            public const int TableInfoVertex = 109;
            public const int TableInfoXLoad = 110;
            public const int TableInfoXLoadSet = 111;
            public const int TableInfoXngLink = 112;
            public const int TableInfoXngNode = 113;
            public const int TableInfoNameView = 114;
            /// <summary>
            /// C# names are case-sensitive, so names that differ only in case are distinct members.
            /// TableInfoLkStatus (118) and TableInfoLKStatus (163) hold separate numbers, as do
            /// TableInfoLkCtrl (115) and TableInfoLinkCtrL (162).
            /// </summary>
            public const int TableInfoLkCtrl = 115;
            public const int TableInfoNdCtrl = 116;
            public const int TableInfoNdStatus = 117;
            public const int TableInfoLkStatus = 118;
            public const int TableInfoProtectorMsg = 119;
            public const int TableInfoMRRule = 120;
            public const int TableInfoMRWarn = 121;
            /// <summary>
            /// TableInfoLUCoeff2 (122) sits beside TableInfoLUCoeff (44) and is the last entry
            /// before the 123 block.
            /// </summary>
            public const int TableInfoLUCoeff2 = 122;

            // InfoSWMM
            public const int TableInfoAquifer = 123;
            public const int TableInfoBuildup = 124;
            public const int TableInfoConduit = 125;
            public const int TableInfoConHyd = 126;
            public const int TableInfoCoverage = 127;
            public const int TableInfoDivHyd = 128;
            public const int TableInfoDivider = 129;
            public const int TableInfoDWF = 130;
            public const int TableInfoGDWater = 131;
            public const int TableInfoHydraData = 132;
            public const int TableInfoHydrogrh = 133;
            public const int TableInfoInfiltra = 134;
            public const int TableInfoInflow = 135;
            public const int TableInfoJctHyd = 136;
            public const int TableInfoLanduse = 137;
            public const int TableInfoOFHyd = 138;
            public const int TableInfoOLHyd = 139;
            public const int TableInfoOrifHyd = 140;
            public const int TableInfoOrifice = 141;
            public const int TableInfoOutfall = 142;
            public const int TableInfoOutlet = 143;
            public const int TableInfoPollutnt = 144;
            public const int TableInfoRaingage = 145;
            public const int TableInfoRDII = 146;
            public const int TableInfoStorage = 147;
            public const int TableInfoStorHyd = 148;
            public const int TableInfoSubHyd = 149;
            public const int TableInfoSubcatch = 150;
            public const int TableInfoTimeData = 151;
            public const int TableInfoTimeSeri = 152;
            public const int TableInfoTransect = 153;
            public const int TableInfoWashoff = 154;
            public const int TableInfoWeir = 155;
            public const int TableInfoWeirHyd = 156;
            public const int TableInfoXSection = 157;

            public const int TableInfoLoading = 158;
            public const int TableInfoSoil = 159;
            public const int TableInfoNodeCal = 160;
            public const int TableInfoLinkCal = 161;
            public const int TableInfoLinkCtrL = 162;
            public const int TableInfoLKStatus = 163;
            public const int TableInfoClimate = 164;
            public const int TableInfoTreatmnt = 165;
            public const int TableInfoSnowPack = 166;

            public const int TableInfoOFallOut = 167;
            public const int TableInfoDivOut = 168;
            public const int TableInfoStorOut = 169;
            public const int TableInfoSubOut = 170;
            public const int TableInfoConOut = 171;
            public const int TableInfoOriOut = 172;
            public const int TableInfoWeirOut = 173;
            public const int TableInfoOLetOut = 174;
            public const int TableInfoPolygon = 175;
            public const int TableInfoTranData = 176;

            public const int TableInfoRULogic = 177;
            public const int TableInfoRULKACTT = 178;
            public const int TableInfoRULKACTF = 179;
            public const int TableInfoDWFSet = 180;
            public const int TableInfoConQual = 181;
            public const int TableInfoFDMData = 182;
            public const int TableInfoNodeNote = 183;
            public const int TableInfoLinkNote = 184;
            public const int TableInfoSUBLID = 185;
            public const int TableInfoLIDCTRL = 186;

            /* InfoSewer */
            public const int TableInfoInletHyd = 187;
            public const int TableInfoChambOut = 188;
            public const int TableInfoDiscgHGL = 189;
            public const int TableInfoForceOut = 190;
            public const int TableInfoHLNode = 191;
            public const int TableInfoHLLink = 192;
            public const int TableInfoManCover = 193;
            public const int TableInfoManhole = 194;
            public const int TableInfoMhHyd = 195;
            public const int TableInfoMhOffset = 196;
            public const int TableInfoMhOut = 197;
            public const int TableInfoMhSet = 198;
            public const int TableInfoMhShp = 199;
            public const int TableInfoMhType = 200;
            public const int TableInfoNdSource = 201;
            public const int TableInfoOputMh = 202;
            public const int TableInfoOputWell = 203;
            public const int TableInfoOputPipe = 204;
            public const int TableInfoOputPump = 205;
            public const int TableInfoOutLeOut = 206;
            public const int TableInfoPiIISet = 207;
            public const int TableInfoPipeII = 208;
            public const int TableInfoWWell = 209;
            public const int TableInfoWWellHyd = 210;
            public const int TableInfoWWellSet = 211;
            public const int TableInfoWWellOut = 212;
            public const int TableInfoPipeWQ = 213;
            public const int TableInfoNCPIXSEC = 214;
            public const int TableInfoNCPIDGN = 215;

            /* WDT EXT begin*/
            public const int TableInfoMapDisplay = 216;
            public const int TableInfoSurgeSet = 217;
            public const int TableInfoLeakageSet = 218;

            public const int TableInfoCeiling = 219;
            // Closed-element status layers of the map service (past the ceiling: map-only tables)
            public const int TABLE_MODELSTATUSPIPE = 220, TABLE_MODELSTATUSPMP = 221, TABLE_MODELSTATUSVLV = 222;
            /* WDT EXT end*/
        }
        /// <summary>
        /// Explicit values 0..7 with no none member, so the enum's default value, 0, is
        /// kValveTypePRV.
        /// </summary>
        public enum ValveType
        {
            kValveTypePRV = 0,
            kValveTypePSV = 1,
            kValveTypePBV = 2,
            kValveTypeFCV = 3,
            kValveTypeTCV = 4,
            kValveTypeUDV = 5,
            kValveTypeFV = 6,
            kValveTypeVBV = 7,
        }
        /// <summary>
        /// Water network flags, combined by OR and tested by AND. Junction is 0x1, tank 0x2,
        /// reservoir 0x4, pump 0x8, valve 0x10 and pipe 0x20. NetworkTypeDmdNode shares bit 0x1
        /// with the junction, and NetworkTypeCylTank shares 0x2 with the tank.
        /// </summary>
        public static class NetworkType
        {
            public const int NetworkNone = 0x00000000;
            public const int NetworkTypeJunction = 0x00000001;
            public const int NetworkTypeDmdNode = 0x00000001;
            public const int NetworkTypeCylTank = 0x00000002;
            public const int NetworkTypeTank = 0x00000002;
            public const int NetworkTypeReservoir = 0x00000004;
            /// <summary>
            /// 0x06 has the bits 0x02 and 0x04, the NetworkTypeTank and NetworkTypeReservoir flags.
            /// </summary>
            public const int NetworkTypeStorageNode = 0x00000006; /* !! = CYLTANK|TANK*/
            public const int NetworkSystemNode = 0x00000007; /* !! = DMDNODE|TANK|RESV*/
            public const int NetworkTypePump = 0x00000008;
            public const int NetworkTypeValve = 0x00000010;
            public const int NetworkTypeControlNode = 0x00000018; /* !! = PUMP|VALVE*/
            public const int NetworkTypeNode = 0x0000001F; /* !! = DMDNODE|TANK|RESV|PUMP|VALVE*/
            public const int NetworkTypeConveyNode = 0x0000001F; /* !! = DMDNODE|TANK|RESV|PUMP|VALVE*/
            public const int NetworkTypePipe = 0x00000020;
            public const int NetworkTypeLink = 0x00000020; /* !! = PIPE*/
            /// <summary>
            /// Only the junction bit 0x1 is left out, so NetworkTypeNetwork &amp;
            /// NetworkTypeJunction gives 0. NetworkTypeNetwork &amp; NetworkTypePipe gives 0x20.
            /// </summary>
            public const int NetworkTypeNetwork = 0x0000003E; /* !! = TANK|RESV|PUMP|VALVE|PIPE*/
            public const int NetworkTypeSystem = 0x0000003F; /* !! = DMDNODE|TANK|RESV|PUMP|VALVE|PIPE*/
            public const int NetworkTypeAll = 0x0000003F; /* !! = DMDNODE|TANK|RESV|PUMP|VALVE|PIPE*/
        }
        /// <summary>Element types in the order of the element properties: junction .. pipe.</summary>
        public enum ElementType { junction = 0, tank = 1, reservoir = 2, pump = 3, valve = 4, pipe = 5 }
        /// <summary>Join-table categories: 0 network attributes, 1 hydraulic data, 2 results.</summary>
        public static class Hx_EMTableType { public const int TableNode = 0; public const int TableJunc = 1; public const int TableOut = 2; }
        /// <summary>Data categories of joined tables: 0 the _h hydraulic input, 1 the survey (base) input, 3 calculated.</summary>
        public enum InputDataCategory { HYDRAULIC_INPUT_QUE = 0, SURVEY_INPUT = 1, CALCULATED_FIELD = 3 }
        /// <summary>Table set of an element: 0 geo, 1 info, 2 hydraulic, 3 current output.</summary>
        public enum ListRecType { REC_GEO = 0, REC_INFO = 1, REC_HYD = 2, REC_OUT_CUR = 3 }
        /// <summary>
        /// The only member is 1, so the enum's default value, 0, matches no name.
        /// </summary>
        public enum eMSXCmdType { MSX_CMD_SHOW_MSX_MODELER_FROM_ARCMAP = 1 }
        public enum eMSXModelerType { MSX_MODELER_TYPE_MODELER = 0 }
        /// <summary>Engine menu dialogs the map service's commands open (Hx_RunDialog codes).</summary>
        public enum ListIndexes
        {
            /// <summary>
            /// Values come from Hx_EMRunDialogType, so NV_MENU_DOMAIN_LIST is 11 and
            /// NV_MENU_SETUP_CONTROL is kRunDialogNodeControl (413). The InfoSewer dialog table
            /// numbers some of the same names differently; for example, kRunDialogChangeIDs is 19
            /// here but 20 there.
            /// </summary>
            NV_MENU_DOMAIN_LIST = Hx_EMRunDialogType.kRunDialogDomainMgr, NV_MENU_RUN_BATCH_SIMULATION = Hx_EMRunDialogType.kRunDialogBatchSimulation,
            NV_MENU_RENAME = Hx_EMRunDialogType.kRunDialogChangeIDs, NV_MENU_ADDONS = Hx_EMRunDialogType.kRunDialogAddOnMgr,
            NV_MENU_IMPORT_EVERYTHING = Hx_EMRunDialogType.kRunDialogImportMgr, NV_MENU_EXPORT_EVERYTHING = Hx_EMRunDialogType.kRunDialogExportMgr,
            NV_MENU_IMPORT_EXPORT_ODBC = Hx_EMRunDialogType.kRunDialogODBCMgr, NV_MENU_INPUT_GENERATOR_SCRIPT = Hx_EMRunDialogType.kRunDialogGenerateImport,
            NV_MENU_EXPORT_GENERATOR_SCRIPT = Hx_EMRunDialogType.kRunDialogGenerateExport, NV_MENU_EPANETEXPORT = Hx_EMRunDialogType.kRunDialogEPAExport,
            NV_MENU_SETUP_CONTROL = Hx_EMRunDialogType.kRunDialogNodeControl,
            /// <summary>
            /// NV_MENU_SPLIT_PIPE starts a new run at 601, and each later name adds one, ending
            /// with NV_MENU_PARAMETER_MANAGER at 612. None of 601..612 equals a Hx_EMRunDialogType
            /// code.
            /// </summary>
            NV_MENU_SPLIT_PIPE = 601, NV_MENU_FIX_ORPHAN_NODE, NV_MENU_EDIT_REDRAW_FACILITY, NV_MENU_NODE_TO_REPLACE, NV_MENU_PASSWORD,
            NV_MENU_IMPORT_SCRIPT, NV_MENU_ELEVATION_INTERPOLATION, NV_MENU_CHANGE_PIPENO, NV_MENU_CLIPBOARD_SUPPORT,
            NV_MENU_FORCE_FULL_NETWORK, NV_MENU_PARTITION_LIST, NV_MENU_PARAMETER_MANAGER
        }
        /// <summary>
        /// Reasons 0..4 come first. The map-service names alias them: XnOpenItem, XngForceFull and
        /// AddingNew are all 0. XngReasonTypeChange (4) has no alias.
        /// </summary>
        public enum XngReason
        {
            XngReasonCombine = 0,
            XngReasonAddNew = 1,
            XngReasonUpdate = 2,
            XngReasonDeleted = 3,
			XngReasonTypeChange = 4,
            // Names the map service uses: open/force-full combine the add and update passes
            XnOpenItem = XngReasonCombine, XngForceFull = XngReasonCombine, AddingNew = XngReasonCombine, Letev = XngReasonAddNew,
            XnAddNewItem = XngReasonAddNew, NndeInf = XngReasonUpdate, XnUpdateItem = XngReasonUpdate, XnDeleteItem = XngReasonDeleted,
            /// <summary>
            /// XnRenameItem (5) through kManualUpdate (9) lie past XngReasonTypeChange, and only
            /// these names use those values.
            /// </summary>
            XnRenameItem = 5, TplgyChng = 6, SpngChng = 7, kAutoUpdate = 8, kManualUpdate = 9
        }
    }
}
