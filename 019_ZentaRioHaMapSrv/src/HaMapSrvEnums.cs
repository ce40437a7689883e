using static Obvebex.Common.GlobalEnum;

namespace ZentaRio.HaMapSrv
{
    /// <summary>
    /// Element types by the grid index of the attribute browser (as GlobalEnum.ElmType).
    /// </summary>
    public static class enumElementType
    {
        public const int Junction = ElmType.ElmTypeJunction;
        public const int Tank = ElmType.ElmTypeTank;
        public const int Reservoir = ElmType.ElmTypeReservoir;
        public const int Pump = ElmType.ElmTypePump;
        public const int Valve = ElmType.ElmTypeValve;
        public const int Pipe = ElmType.ElmTypePipe;
    }

    /// <summary>
    /// Selectable layers as network type bits; a filter is their sum.
    /// </summary>
    public static class enumSelectLayer
    {
        public const int Junction = NetworkType.NetworkTypeJunction;
        public const int Tank = NetworkType.NetworkTypeTank;
        public const int Reservoir = NetworkType.NetworkTypeReservoir;
        public const int Pump = NetworkType.NetworkTypePump;
        public const int Valve = NetworkType.NetworkTypeValve;
        public const int Pipe = NetworkType.NetworkTypePipe;
    }

    /// <summary>
    /// Network type bits of the elements (as GlobalEnum.NetworkType).
    /// </summary>
    public enum HaNetworkType
    {
        JUNCTION = NetworkType.NetworkTypeJunction,
        TANK = NetworkType.NetworkTypeTank,
        RESERVOIR = NetworkType.NetworkTypeReservoir,
        PUMP = NetworkType.NetworkTypePump,
        VALVE = NetworkType.NetworkTypeValve,
        NODE = NetworkType.NetworkTypeNode,
        PIPE = NetworkType.NetworkTypePipe,
    }

    /// <summary>
    /// Element type codes that the assistant's tools use.
    /// </summary>
    public enum HaItemType
    {
        HA_JUNC = 0,
        HA_TANK = 1,
        HA_RESV = 2,
        HA_PUMP = 3,
        HA_VALVE = 4,
        HA_PIPE = 5,
    }

    /// <summary>
    /// Label placements: around a node clockwise from upper left, and along a link.
    /// </summary>
    public enum QPlacement
    {
        LP_NODE_UPPER_LEFT = 0,
        LP_NODE_UPPER_CENTER = 1,
        LP_NODE_UPPER_RIGHT = 2,
        LP_NODE_RIGHT = 3,
        LP_NODE_LOWER_RIGHT = 4,
        LP_NODE_LOWER_CENTER = 5,
        LP_NODE_LOWER_LEFT = 6,
        LP_NODE_LEFT = 7,
        LP_LINK_MIDDLE = 0,
        LP_LINK_ABOVE = 1,
        LP_LINK_UNDER = 2,
    }

    /// <summary>
    /// Sources of the elevation extractor, as saved in the network builder settings.
    /// </summary>
    public enum en_ElevationExtractMethod
    {
        Raster = 0,
        Polyline = 1,
        Point = 2,
    }

    /// <summary>
    /// Columns of the class-break grid of the map display form.
    /// </summary>
    public static class SpreadFile
    {
        public enum ColumnFile
        {
            Color = 0,
            Size = 1,
            Break = 2,
            Label = 3,
        }
    }

    /// <summary>
    /// Layout of the attribute browser's section grids: a field and a value column, the ID and
    /// description rows on top.
    /// </summary>
    public static class SpdConstAttr
    {
        public enum SpdItemColumn
        {
            COLUMN_FIELD = 0,
            COLUMN_VALUE = 1,
            COLUMN_COUNT = 2,
        }

        public enum SpdItemRow
        {
            ROW_FIELD = 0,
            ROW_NAME = 1,
            ROW_COUNT = 2,
        }
    }
    /// <summary>
    /// Model tables by their table-info number (GlobalEnum.TableInfo).
    /// </summary>
    public enum XTableType
    {
        TABLE_PIPE = TableInfo.TableInfoPipe,
        TABLE_PIPEHYD = TableInfo.TableInfoPipeHyd,
        TABLE_PUMP = TableInfo.TableInfoPump,
        TABLE_VALVE = TableInfo.TableInfoValve,
        TABLE_NODESTATUS = TableInfo.TableInfoNdStatus,
        TABLE_LINKSTATUS = TableInfo.TableInfoLkStatus,
    }

    /// <summary>
    /// Model tables that the layer exporters read, by their table-info number.
    /// </summary>
    public enum XDBConst
    {
        xdbNode = TableInfo.TableInfoNode,
        xdbNodeStatus = TableInfo.TableInfoNdStatus,
        xdbPattern = TableInfo.TableInfoPattern,
        xdbPipe = TableInfo.TableInfoPipe,
        xdbPump = TableInfo.TableInfoPump,
        xdbReservoir = TableInfo.TableInfoRes,
        xdbTank = TableInfo.TableInfoTank,
        xdbValve = TableInfo.TableInfoValve,
        xdbValveHydraulic = TableInfo.TableInfoValveHyd,
    }

    /// <summary>
    /// Categories of an element's joined tables (CHaXDBSrv.GetJoinTableInfo).
    /// </summary>
    public enum EHModuleJoinTable
    {
        Info_GeoInfo = 0,
        Hyd_Info = 1,
    }

    /// <summary>
    /// Data bags of the engine: 1 is the application's.
    /// </summary>
    public enum DataBagID
    {
        AppDataBagID = 1,
    }

    /// <summary>
    /// System variables read by the map display.
    /// </summary>
    public enum SysParameter
    {
        LongDecimal = EMSystemVarType.kSVDecimalPlace,
    }

    /// <summary>
    /// Data-change events the map service passes on to the command center after an import
    /// (above the command center's own ID types).
    /// </summary>
    public enum HnCallBackType
    {
        CB_WATERQUALITY_ADD_SCENARIO = 101,
        CB_REFRESH_TANK_AUTOSIZE = 102,
        CB_REFRESH_TANK_VOLUME = 103,
        CB_REFRESH_VALVE_ESTIMATION = 104,
        CB_REFRESH_PIPE_COAGULANT = 105,
    }

    /// <summary>Service messages of the command controller: a new project asks the services for the licence state again.</summary>
    public static class ConstCmdMsg
    {
        public const int MSG_CODE_MONITOR_NEW_PROJECT = (int)Obvebex.HaSrvReg.CmdMsg.CMD_LICENSE_INFO;
    }

    /// <summary>The engine's help folder (a system string) and the help command that opens a topic.</summary>
    public static class faceUIModule
    {
        public enum eSysStrIndex { kHaHelpDir = EMSystemVarType.kSVAppHomeDir }
        public enum HelpCmd { kHelpCtxTopic = 1 }
    }

    /// <summary>Node and link element types of the network layers.</summary>
    public enum HnNodeType { HnNTJunction = 0, HnNTTank = 1, HnNTReservoir = 2 }
    public enum HnLinkType { HnLTPump = 3, HnLTValve = 4, HnLTPipe = 5 }

    /// <summary>STATUS values of the node status table: 0 closed, 1 open.</summary>
    public enum StatusType { NODE_CLOSED_ = 0, NODE_OPENED_ = 1 }

    /// <summary>Messages to the engine's extension packages: the scenario settings query before a scenario switch.</summary>
    public static class CHaMsgCmd
    {
        public const int HX_SPX_SCN_QUERY_SCEN_SETTINGS = 3006;
    }

    /// <summary>Annotation data sources: 0 the database values, 1 simulation results, 2 predictions.</summary>
    public static class CHaMapStruct
    {
        public static class HA_MAP_ANNOTATION
        {
            public enum DATA_SOURCE { SCADA = 0, REAL = 1, PREDICTION = 2 }
        }
    }

    /// <summary>MOTYPE codes of the model's map features: domain features carry 1.</summary>
    public static class CHaModelStruct
    {
        public enum ElmMOType { MO_PIPE_GEO = 1 }
    }

    /// <summary>Table-info numbers of the attribute editor's tables: the selection (CB) and the domain (facility) tables.</summary>
    public enum CHaTable
    {
        HAT_Pipe = TableInfo.TableInfoCBLink,
        HAT_PointNode = TableInfo.TableInfoCBNode,
        HAT_FacLnk = TableInfo.TableInfoDMLink,
        HAT_FAC = TableInfo.TableInfoDMNode,
    }

    /// <summary>Outputs of the engine by index (Hx_EMOutputType).</summary>
    public enum EOutputType { E_SCADAOUTPUT = Hx_EMOutputType.kOutPutSCADA }

    /// <summary>Element layers uploaded to the online map: junction .. pipe, the last one ends the legend.</summary>
    public enum EHaLayer { E_LEGENDLAYER = 5 }

    /// <summary>Hydraulic element types: the link library element is the pipe.</summary>
    public static class ObveBexDef
    {
        public enum Hydraulic_Elements { ObvebexLIBLINK = 5 }
    }

    /// <summary>Data set index of the active scenario (ScnGetActiveDataSet).</summary>
    public enum DSIdx { IN_CURRENT_SCENARIO = 16 }
    public enum OutputType { jOModelInput = 16 }

    /// <summary>The valve criticality customers are notified along the pipes a closure cuts off: the VCM pipe table and the pipe layer.</summary>
    public static class ViewCurveEnum
    {
        public enum TableType { valtype_VCMCustomer = (int)Obvebex.DataAccess.DBConst.HnTableType.HnPipeVCM }
        public enum ModelElmType { valtype_VCMCustomer = 5 }
    }

    /// <summary>Element tables by element type (junction .. pipe).</summary>
    public enum EnumDbTableIndex { JUNCTION = 0, TANK = 1, RESERVOIR = 2, PUMP = 3, VALVE = 4, PIPE = 5 }
}
