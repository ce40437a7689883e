/*
 * Builds and queries a table of model element descriptions for EPANET, SWMM and a wastewater
 * model. It converts between element, ID and network type codes, and turns those codes into table
 * codes, titles, layer names and query filters. InitData fills the table through ElmProperties
 * according to the application type it receives. Most lookups then search that table with
 * FirstOrDefault, so they depend on InitData having run, and the first matching entry decides each
 * answer. Other methods switch on CHaBase.AppType over fixed code lists and never read the table.
 * Callers reach the class through the lazily created Instance, and its IHaModelSrv members forward
 * to CHaModelBaseSrv.
 */
using System.Collections.Generic;
using System.Linq;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Core;
using ArcGIS.Desktop.Framework;
using ArcGIS.Desktop.Mapping;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.Common.Interfaces;
using Obvebex.DataAccess;
using Obvebex.HaSrvReg;
using Obvebex.HaTools;
using ZentaRio.HaServices;
using ZentaRio.Tools.EpanetLegacy;
using ZentaRio.Tools.SwmmLegacy;


namespace ZentaRio.HaServices
{
    /// <summary>
    /// 模型数据建库的辅助类
    /// </summary>
    public class CHaModelSrv : CHaModelBaseSrv, IHaModelSrv
    {
        /// <summary>
        /// Application type passed to the latest InitData call; the lookup methods in this class
        /// branch on CHaBase.AppType instead of reading this field.
        /// </summary>
        private GlobalEnum.ApplicationType m_nAppType;
        /// <summary>
        /// Shared object handed out by Instance; it stays null until Instance is first read.
        /// </summary>
        private static CHaModelSrv singleton;

        // Element, layer and MOTYPE codes the map services use (MOTYPE 1 marks the domain).
        public const int MOJUNCTION_ELM_TYPE = GlobalEnum.ElmType.ElmTypeJunction;
        public const int MOPIPE_ELM_TYPE = GlobalEnum.ElmType.ElmTypePipe;
        /// <summary>
        /// These are static properties rather than const fields, so each read fetches the current
        /// CHaBase.NetworkType value.
        /// </summary>
        public static int MONODE_LYR_TYPE => CHaBase.NetworkType.NetworkTypeNode;
        public static int MOLINK_LYR_TYPE => CHaBase.NetworkType.NetworkTypeLink;
        public const int HG_FACILITY_DOMAIN_MODE = 1;
        public int CurrentMode { get; set; }
        /// <summary>
        /// Both nested classes give the pipe element type two more names, each equal to
        /// MOPIPE_ELM_TYPE.
        /// </summary>
        public static class Element_Type { public const int PIPE = GlobalEnum.ElmType.ElmTypePipe; }
        public static class ModelElement { public const int ElmPipe = GlobalEnum.ElmType.ElmTypePipe; }

        /// <summary>
        /// The constructor is public and does no setup; an object built with it is a different
        /// object from the one Instance returns.
        /// </summary>
        public CHaModelSrv()
        {

        }
        /// <summary>
        /// The first read creates the object, and every later read returns that same object.
        /// </summary>
        public static CHaModelSrv Instance
        {
            get
            {
                // If singleton has not been allocated, create it now....
                if (singleton == null)
                    singleton = new CHaModelSrv();

                // Return the instance.
                return singleton;
            }
        }

        /// <summary>
        /// Rebuilds the element table for one application: EPANET, SWMM, or any other value, which
        /// gets the wastewater entries. Each entry ties an element type to a network type bit, a
        /// layer name, an ID type, a search order, four table codes and a layer index. The order of
        /// the Add calls matters: every lookup uses FirstOrDefault, so the earlier entry answers
        /// when several share a key. Returns true on every path.
        /// </summary>
        public bool InitData(GlobalEnum.ApplicationType nAppType)
        {
            // The old list is emptied before the field is pointed at a new one, so any other
            // holder of the old list reference sees it empty as well.
            if (m_lstElmProperty != null)
                m_lstElmProperty.Clear();
            m_nAppType = nAppType;
            m_lstElmProperty = new List<CHaElmProperty>()
                ;
            // EPANET element types run 0 to 5 with LayerIndex equal to ElmType: Junction to Valve
            // are 0 to 4 and Pipe is 5. IsNodeElm tests the same 0 to 4 range.
            if (nAppType == GlobalEnum.ApplicationType.EPANET)
            {
                //0
                CHaElmProperty elmPro = new CHaElmProperty()
                {
                    ElmType = 0,
                    NetworkType = CHaBase.NetworkType.NetworkTypeJunction,
                    LayerName = "Junction",
                    SubName = "Junction",
                    DataIDType = (int)EpaNetworkIDType.IDTypeJunction,
                    SearchOrder = 1,
                    GeoTableInfo = 51,
                    InfoTableInfo = 35,
                    HydTableInfo = 16,
                    OutTableInfo = 54,
                    NetworkSubType1 = 31,
                    NetworkSubType2 = 7,
                    LayerIndex = 0
                };
                // The EPANET node entries share GeoTableInfo 51 and NetworkSubType1 31. 31 is
                // 1|2|4|8|16, a mask that covers the Tank (2), Reservoir (4) and Valve (16)
                // network types set below.
                ElmProperties.Add(elmPro);
                //1
                elmPro = new CHaElmProperty() { ElmType = 1, NetworkType = 2, LayerName = "Tank", SubName = "Tank", DataIDType = (int)EpaNetworkIDType.IDTypeTank, SearchOrder = 2, GeoTableInfo = 51, InfoTableInfo = 101, HydTableInfo = 102, OutTableInfo = 55, NetworkSubType1 = 31, NetworkSubType2 = 7, NetworkSubType3 = 6, LayerIndex = 1 };
                // Tank and Reservoir add NetworkSubType3 6, which is 2|4, the bits of their own
                // two network types.
                ElmProperties.Add(elmPro);
                //2
                elmPro = new CHaElmProperty() { ElmType = 2, NetworkType = 4, LayerName = "Reservoir", SubName = "Reservoir", DataIDType = (int)EpaNetworkIDType.IDTypeReservoir, SearchOrder = 3, GeoTableInfo = 51, InfoTableInfo = 85, HydTableInfo = 86, OutTableInfo = 56, NetworkSubType1 = 31, NetworkSubType2 = 7, NetworkSubType3 = 6, LayerIndex = 2 };
                // Reservoir and Pump below both carry SearchOrder 3.
                ElmProperties.Add(elmPro);
                //3
                elmPro = new CHaElmProperty() { ElmType = 3, NetworkType = CHaBase.NetworkType.NetworkTypePump, LayerName = "Pump", SubName = "Pump", DataIDType = (int)EpaNetworkIDType.IDTypePump, SearchOrder = 3, GeoTableInfo = 51, InfoTableInfo = 74, HydTableInfo = 75, OutTableInfo = 58, NetworkSubType1 = 31, NetworkSubType2 = 24, LayerIndex = 3 };
                // Pump and Valve keep node geometry code 51 but use NetworkSubType2 24 (8|16),
                // where Junction, Tank and Reservoir use 7 (1|2|4).
                ElmProperties.Add(elmPro);
                //4
                elmPro = new CHaElmProperty() { ElmType = 4, NetworkType = 16, LayerName = "Valve", SubName = "Valve", DataIDType = (int)EpaNetworkIDType.IDTypeValve, SearchOrder = 4, GeoTableInfo = 51, InfoTableInfo = 106, HydTableInfo = 107, OutTableInfo = 59, NetworkSubType1 = 31, NetworkSubType2 = 24, LayerIndex = 4 };
                ElmProperties.Add(elmPro);
                //5
                elmPro = new CHaElmProperty() { ElmType = 5, NetworkType = 32, LayerName = "Pipe", SubName = "Pipe", DataIDType = (int)EpaNetworkIDType.IDTypePipe, SearchOrder = 5, GeoTableInfo = 40, InfoTableInfo = 63, HydTableInfo = 66, OutTableInfo = 57, NetworkSubType1 = 32, LayerIndex = 5 };
                // Pipe is the only EPANET entry with GeoTableInfo 40 and NetworkType 32. This
                // matches IsNodeNetworkType, which treats every EPANET network type except 32 as a
                // node.
                ElmProperties.Add(elmPro);

            }
            else if (nAppType == GlobalEnum.ApplicationType.SWMM)
            {
                // SWMM entries take ElmType and LayerIndex from SwmmElmType and DataIDType from
                // SwmmNetworkIDType, so their numbers follow those enums rather than the list
                // position. The rain gauge holds -1 in its geometry, hydraulic and output table
                // slots, and GetJoinTableInfo returns that -1 unchanged for categories 1 and 2.
                CHaElmProperty elmPro = new CHaElmProperty()
                {
                    ElmType = (int)SwmmElmType.Raingage,
                    NetworkType = 1024,
                    LayerName = "Raingage",
                    SubName = "Raingage",
                    DataIDType = (int)SwmmNetworkIDType.IDTypeRaingage,
                    SearchOrder = 1,
                    GeoTableInfo = -1,
                    InfoTableInfo = 145,
                    HydTableInfo = -1,
                    OutTableInfo = -1,
                    NetworkSubType1 = 1024,
                    LayerIndex = (int)SwmmElmType.Raingage
                };
                // Junction, Outfall, Divider and Storage below use network types 1, 4, 2 and 8
                // with GeoTableInfo 51. They share NetworkSubType3 15, which is 1|2|4|8, the union
                // of those four bits.
                ElmProperties.Add(elmPro);
                //1

                elmPro = new CHaElmProperty()
                {
                    ElmType = (int)SwmmElmType.Junction,
                    NetworkType = 1,
                    LayerName = "Junction",
                    SubName = "Junction",
                    DataIDType = (int)SwmmNetworkIDType.IDTypeJunction,
                    SearchOrder = 2,
                    GeoTableInfo = 51,
                    InfoTableInfo = 35,
                    HydTableInfo = 136,
                    OutTableInfo = 54,
                    NetworkSubType1 = 31,
                    NetworkSubType2 = 31,
                    NetworkSubType3 = 15,
                    LayerIndex = (int)SwmmElmType.Junction
                };
                ElmProperties.Add(elmPro);

                elmPro = new CHaElmProperty()
                {
                    ElmType = (int)SwmmElmType.Outfall,
                    NetworkType = 4,
                    LayerName = "Outfall",
                    SubName = "Outfall",
                    DataIDType = (int)SwmmNetworkIDType.IDTypeOutfall,
                    SearchOrder = 3,
                    GeoTableInfo = 51,
                    InfoTableInfo = 142,
                    HydTableInfo = 138,
                    OutTableInfo = 167,
                    NetworkSubType1 = 31,
                    NetworkSubType2 = 31,
                    NetworkSubType3 = 15,
                    LayerIndex = (int)SwmmElmType.Outfall
                };
                ElmProperties.Add(elmPro);

                elmPro = new CHaElmProperty()
                {
                    ElmType = (int)SwmmElmType.Divider,
                    NetworkType = 2,
                    LayerName = "Divider",
                    SubName = "Divider",
                    DataIDType = (int)SwmmNetworkIDType.IDTypeDivider,
                    SearchOrder = 4,
                    GeoTableInfo = 51,
                    InfoTableInfo = 129,
                    HydTableInfo = 128,
                    OutTableInfo = 168,
                    NetworkSubType1 = 31,
                    NetworkSubType2 = 31,
                    NetworkSubType3 = 15,
                    LayerIndex = (int)SwmmElmType.Divider
                };
                ElmProperties.Add(elmPro);

                //4
                elmPro = new CHaElmProperty()
                {
                    ElmType = (int)SwmmElmType.Storage,
                    NetworkType = 8,
                    LayerName = "Storage",
                    SubName = "Storage",
                    DataIDType = (int)SwmmNetworkIDType.IDTypeStorage,
                    SearchOrder = 5,
                    GeoTableInfo = 51,
                    InfoTableInfo = 147,
                    HydTableInfo = 148,
                    OutTableInfo = 169,
                    NetworkSubType1 = 31,
                    NetworkSubType2 = 31,
                    NetworkSubType3 = 15,
                    LayerIndex = (int)SwmmElmType.Storage
                };
                // The link entries Conduit, Pump, Orifice, Weir and Outlet use GeoTableInfo 40 and
                // network types 32, 64, 128, 256 and 512. Their NetworkSubType1 992 is
                // 32+64+128+256+512, the union of those five bits.
                ElmProperties.Add(elmPro);

                //6
                elmPro = new CHaElmProperty()
                {
                    ElmType = (int)SwmmElmType.Conduit,
                    NetworkType = 32,
                    LayerName = "Conduit",
                    SubName = "Conduit",
                    DataIDType = (int)SwmmNetworkIDType.IDTypeConduit,
                    SearchOrder = 6,
                    GeoTableInfo = 40,
                    InfoTableInfo = 125,
                    HydTableInfo = 126,
                    OutTableInfo = 171,
                    NetworkSubType1 = 992,
                    LayerIndex = (int)SwmmElmType.Conduit
                };
                // The SWMM Pump reuses the info, hydraulic and output codes 74, 75 and 58 of the
                // EPANET Pump entry.
                ElmProperties.Add(elmPro);

                //7
                elmPro = new CHaElmProperty()
                {
                    ElmType = (int)SwmmElmType.Pump,
                    NetworkType = 64,
                    LayerName = "Pump",
                    SubName = "Pump",
                    DataIDType = (int)SwmmNetworkIDType.IDTypePump,
                    SearchOrder = 7,
                    GeoTableInfo = 40,
                    InfoTableInfo = 74,
                    HydTableInfo = 75,
                    OutTableInfo = 58,
                    NetworkSubType1 = 992,
                    LayerIndex = (int)SwmmElmType.Pump
                };
                ElmProperties.Add(elmPro);

                //8
                elmPro = new CHaElmProperty()
                {
                    ElmType = (int)SwmmElmType.Orifice,
                    NetworkType = 128,
                    LayerName = "Orifice",
                    SubName = "Orifice",
                    DataIDType = (int)SwmmNetworkIDType.IDTypeOrifice,
                    SearchOrder = 8,
                    GeoTableInfo = 40,
                    InfoTableInfo = 141,
                    HydTableInfo = 140,
                    OutTableInfo = 172,
                    NetworkSubType1 = 992,
                    LayerIndex = (int)SwmmElmType.Orifice
                };
                ElmProperties.Add(elmPro);

                //9
                elmPro = new CHaElmProperty()
                {
                    ElmType = (int)SwmmElmType.Weir,
                    NetworkType = 256,
                    LayerName = "Weir",
                    SubName = "Weir",
                    DataIDType = (int)SwmmNetworkIDType.IDTypeWeir,
                    SearchOrder = 9,
                    GeoTableInfo = 40,
                    InfoTableInfo = 155,
                    HydTableInfo = 156,
                    OutTableInfo = 173,
                    NetworkSubType1 = 992,
                    LayerIndex = (int)SwmmElmType.Weir
                };
                ElmProperties.Add(elmPro);

                //10
                elmPro = new CHaElmProperty()
                {
                    ElmType = (int)SwmmElmType.Outlet,
                    NetworkType = 512,
                    LayerName = "Outlet",
                    SubName = "Outlet",
                    DataIDType = (int)SwmmNetworkIDType.IDTypeOutlet,
                    SearchOrder = 10,
                    GeoTableInfo = 40,
                    InfoTableInfo = 143,
                    HydTableInfo = 139,
                    OutTableInfo = 174,
                    NetworkSubType1 = 992,
                    LayerIndex = (int)SwmmElmType.Outlet
                };
                ElmProperties.Add(elmPro);
                // Subcatch is listed last but carries node geometry 51 and network type 16, the
                // fifth node bit. 1+2+4+8+16 gives the 31 stored in NetworkSubType1 for SWMM
                // nodes.
                elmPro = new CHaElmProperty()
                {
                    ElmType = (int)SwmmElmType.Subcatch,
                    NetworkType = 16,
                    LayerName = "Subcatch",
                    SubName = "Subcatch",
                    DataIDType = (int)SwmmNetworkIDType.IDTypeSubcatchment,
                    SearchOrder = 11,
                    GeoTableInfo = 51,
                    InfoTableInfo = 150,
                    HydTableInfo = 149,
                    OutTableInfo = 170,
                    NetworkSubType1 = 31,
                    NetworkSubType2 = 31,
                    LayerIndex = (int)SwmmElmType.Subcatch
                };
                ElmProperties.Add(elmPro);


            }
            else
            {
                //0
                CHaElmProperty elmPro = new CHaElmProperty()
                {
                    ElmType = 0,
                    NetworkType = 7,
                    LayerName = "Manhole",
                    SubName = "Manhole",
                    DataIDType = (int)CHaBase.WWNetworkIDType.IDTypeManhole,
                    SearchOrder = 1,
                    GeoTableInfo = 51,
                    InfoTableInfo = 194,
                    HydTableInfo = 195,
                    OutTableInfo = 197,
                    NetworkSubType1 = 15,
                    NetworkSubType2 = 7,
                    LayerIndex = 0
                };
                // Chamber and Outlet below share DataIDType IDTypeManhole with Manhole, whose
                // NetworkType 7 (1|2|4) also covers the Chamber bit 2 and the Outlet bit 4.
                // Because Manhole is added first, ID-type lookups such as IDType2ElmType and
                // IDType2NetworkType stop at the Manhole entry. Every wastewater entry has
                // SearchOrder 1.
                ElmProperties.Add(elmPro);

                //1
                elmPro = new CHaElmProperty()
                {
                    ElmType = (int)CHaBase.WWResultCategory.Chamber,
                    NetworkType = 2,
                    LayerName = "Chamber",
                    SubName = "Chamber",
                    DataIDType = (int)CHaBase.WWNetworkIDType.IDTypeManhole,
                    SearchOrder = 1,
                    GeoTableInfo = 51,
                    InfoTableInfo = 194,
                    HydTableInfo = 195,
                    OutTableInfo = 188,
                    NetworkSubType1 = 15,
                    NetworkSubType2 = 7,
                    LayerIndex = (int)CHaBase.WWResultCategory.Chamber
                };
                ElmProperties.Add(elmPro);

                //2
                elmPro = new CHaElmProperty()
                {
                    ElmType = (int)CHaBase.WWResultCategory.Outlet,
                    NetworkType = 4,
                    LayerName = "Outlet",
                    SubName = "Outlet",
                    DataIDType = (int)CHaBase.WWNetworkIDType.IDTypeManhole,
                    SearchOrder = 1,
                    GeoTableInfo = 51,
                    InfoTableInfo = 194,
                    HydTableInfo = 195,
                    OutTableInfo = 206,
                    NetworkSubType1 = 15,
                    NetworkSubType2 = 7,
                    LayerIndex = (int)CHaBase.WWResultCategory.Outlet
                };
                // Wetwell is the only wastewater node with an ID type of its own. This matches
                // IsNodeIDType, which accepts only IDTypeManhole and IDTypeWetwell for this
                // application.
                ElmProperties.Add(elmPro);

                //3
                elmPro = new CHaElmProperty()
                {
                    ElmType = (int)CHaBase.WWResultCategory.Wetwell,
                    NetworkType = 8,
                    LayerName = "Wetwell",
                    SubName = "Wetwell",
                    DataIDType = (int)CHaBase.WWNetworkIDType.IDTypeWetwell,
                    SearchOrder = 1,
                    GeoTableInfo = 51,
                    InfoTableInfo = 209,
                    HydTableInfo = 210,
                    OutTableInfo = 212,
                    NetworkSubType1 = 15,
                    NetworkSubType2 = 7,
                    LayerIndex = (int)CHaBase.WWResultCategory.Wetwell
                };
                // The node network types 7, 2, 4 and 8 all fall inside the mask 15 that
                // IsNodeNetworkType tests, while Pipe 48, Forcemain 32 and Pump 64 share no bits
                // with it. The link entries carry NetworkSubType1 112, which is 16+32+64.
                ElmProperties.Add(elmPro);

                //4
                elmPro = new CHaElmProperty()
                {
                    ElmType = (int)CHaBase.WWResultCategory.Pipe,
                    NetworkType = 48,
                    LayerName = "Pipe",
                    SubName = "Pipe",
                    DataIDType = (int)CHaBase.WWNetworkIDType.IDTypePipe,
                    SearchOrder = 1,
                    GeoTableInfo = 51,
                    InfoTableInfo = 63,
                    HydTableInfo = 66,
                    OutTableInfo = 57,
                    NetworkSubType1 = 112,
                    LayerIndex = (int)CHaBase.WWResultCategory.Pipe
                };
                ElmProperties.Add(elmPro);

                //4
                elmPro = new CHaElmProperty()
                {
                    ElmType = (int)CHaBase.WWResultCategory.Pipe,
                    NetworkType = 48,
                    LayerName = "Pipe",
                    SubName = "Pipe",
                    DataIDType = (int)CHaBase.WWNetworkIDType.IDTypePipe,
                    SearchOrder = 1,
                    GeoTableInfo = 51,
                    InfoTableInfo = 63,
                    HydTableInfo = 66,
                    OutTableInfo = 57,
                    NetworkSubType1 = 112,
                    LayerIndex = (int)CHaBase.WWResultCategory.Pipe
                };
                // Forcemain has the same ID type and info and hydraulic codes as Pipe, but output
                // code 190. A lookup by IDTypePipe stops at a Pipe entry before reaching it.
                ElmProperties.Add(elmPro);
                //5
                elmPro = new CHaElmProperty()
                {
                    ElmType = (int)CHaBase.WWResultCategory.Forcemain,
                    NetworkType = 32,
                    LayerName = "Forcemain",
                    SubName = "Forcemain",
                    DataIDType = (int)CHaBase.WWNetworkIDType.IDTypePipe,
                    SearchOrder = 1,
                    GeoTableInfo = 51,
                    InfoTableInfo = 63,
                    HydTableInfo = 66,
                    OutTableInfo = 190,
                    NetworkSubType1 = 112,
                    LayerIndex = (int)CHaBase.WWResultCategory.Forcemain
                };
                ElmProperties.Add(elmPro);

                //6
                elmPro = new CHaElmProperty()
                {
                    ElmType = (int)CHaBase.WWResultCategory.Pump,
                    NetworkType = 64,
                    LayerName = "Pump",
                    SubName = "Pump",
                    DataIDType = (int)CHaBase.WWNetworkIDType.IDTypePump,
                    SearchOrder = 1,
                    GeoTableInfo = 51,
                    InfoTableInfo = 74,
                    HydTableInfo = 75,
                    OutTableInfo = 58,
                    NetworkSubType1 = 112,
                    LayerIndex = (int)CHaBase.WWResultCategory.Pump
                };
                ElmProperties.Add(elmPro);
            }

            return true;
        }

        /// <summary>
        /// ID Type到HaObjTable.moInfoTableInfo的转换
        /// </summary>
        /// <param name="nIDType"></param>
        /// <param name="bGetDescript">控制返回网络表的附属表还是网络属性表</param>
        public int IDType2TableInfo(int nIDType, bool bGetDescript = false)
        {
            // Works from fixed codes per application and never consults the element table. For
            // element ID types, the flag picks between the two codes InitData stores as
            // InfoTableInfo (true) and GeoTableInfo (false). For example, an EPANET Junction gives
            // 35 or 51, and a Pipe gives 63 or 40. Other ID types ignore the flag. An ID type
            // without a case, or any application other than EPANET and SWMM, leaves the result at
            // 0.
            int nInfoTableInfo = 0;

            nInfoTableInfo = 0;
            // The branch depends on CHaBase.AppType, not on the type last passed to InitData, so
            // the result follows CHaBase.AppType even when the two differ.
            if (CHaBase.AppType == GlobalEnum.ApplicationType.EPANET)
            {
                switch (nIDType)
                {
                    case (int)EpaNetworkIDType.IDTypeJunction:
                        // EPANET Pump and Valve also get 51 with the flag off, because InitData
                        // gives them node geometry.
                        nInfoTableInfo = bGetDescript == true ? 35 : 51;
                        break;
                    case (int)EpaNetworkIDType.IDTypeTank:
                        nInfoTableInfo = bGetDescript == true ? 101 : 51;
                        break;
                    case (int)EpaNetworkIDType.IDTypeReservoir:
                        nInfoTableInfo = bGetDescript == true ? 85 : 51;
                        break;
                    case (int)EpaNetworkIDType.IDTypePipe:
                        nInfoTableInfo = bGetDescript == true ? 63 : 40;
                        break;
                    case (int)EpaNetworkIDType.IDTypePump:
                        nInfoTableInfo = bGetDescript == true ? 74 : 51;
                        break;
                    case (int)EpaNetworkIDType.IDTypeValve:
                        nInfoTableInfo = bGetDescript == true ? 106 : 51;
                        break;
                    case (int)EpaNetworkIDType.IDTypePattern:
                        // From here on, each ID type maps to a single code, whatever bGetDescript
                        // says.
                        nInfoTableInfo = 17;
                        break;
                    case (int)EpaNetworkIDType.IDTypeCurve:
                        nInfoTableInfo = 104;
                        break;
                    case (int)EpaNetworkIDType.IDTypeLabel:
                        nInfoTableInfo = 67;
                        break;
                    case (int)EpaNetworkIDType.IDTypeTransport:
                        nInfoTableInfo = 76;
                        break;
                    case (int)EpaNetworkIDType.IDTypeDemand:
                        nInfoTableInfo = 108;
                        break;
                    case (int)EpaNetworkIDType.IDTypeVariable:
                        nInfoTableInfo = 13;
                        break;
                    case (int)EpaNetworkIDType.IDTypeSimpleOptions:
                        nInfoTableInfo = 23;
                        break;
                    case (int)EpaNetworkIDType.IDTypeOptionSpec:
                        nInfoTableInfo = 29;
                        break;
                    case (int)EpaNetworkIDType.IDTypeTime:
                        nInfoTableInfo = 43;
                        break;
                    case (int)EpaNetworkIDType.IDTypeSelectionSet:
                        nInfoTableInfo = 98;
                        break;
                    case (int)EpaNetworkIDType.IDTypeQuerySet:
                        nInfoTableInfo = 77;
                        break;
                    case (int)EpaNetworkIDType.IDTypeSimulationOption:
                        nInfoTableInfo = 105;
                        break;
                    case (int)EpaNetworkIDType.IDTypeReport:
                        nInfoTableInfo = 84;
                        break;
                    case (int)EpaNetworkIDType.IDTypeGraph:
                        nInfoTableInfo = 89;
                        break;
                    case (int)EpaNetworkIDType.IDTypeTable:
                        nInfoTableInfo = 82;
                        break;
                    case (int)EpaNetworkIDType.IDTypeFileTable:
                        nInfoTableInfo = 83;
                        break;
                    case (int)EpaNetworkIDType.IDTypeDBQuery:
                        nInfoTableInfo = 61;
                        break;
                    case (int)EpaNetworkIDType.IDTypeCondition:
                        nInfoTableInfo = 14;
                        break;
                    case (int)EpaNetworkIDType.IDTypeResult:
                        nInfoTableInfo = 4;
                        break;
                    case (int)EpaNetworkIDType.IDTypeColor:
                        nInfoTableInfo = 24;
                        break;
                    case (int)EpaNetworkIDType.IDTypeBreak:
                        nInfoTableInfo = 30;
                        break;
                    case (int)EpaNetworkIDType.IDTypeHydBreak:
                        nInfoTableInfo = 31;
                        break;
                    case (int)EpaNetworkIDType.IDTypeSymbolRule:
                        nInfoTableInfo = 9;
                        break;
                    case (int)EpaNetworkIDType.IDTypeAnnotation:
                        nInfoTableInfo = 32;
                        break;
                    case (int)EpaNetworkIDType.IDTypeContourSetTitle:
                        nInfoTableInfo = 216;
                        break;
                    case (int)EpaNetworkIDType.IDTypeMapTheme:
                        nInfoTableInfo = 218;
                        break;
                    case (int)EpaNetworkIDType.IDTypeContours:
                        nInfoTableInfo = 217;
                        break;
                    default:
                        break;
                }
            }
            else if (CHaBase.AppType == GlobalEnum.ApplicationType.SWMM)
            {
                switch (nIDType)
                {
                    // Raingage ignores the flag and yields 145, the same value as its
                    // InfoTableInfo in InitData.
                    case (int)SwmmNetworkIDType.IDTypeRaingage:
                        nInfoTableInfo = 145;
                        break;
                    // SWMM node types pair their info code with 51, and link types from Conduit
                    // onward pair theirs with 40, the same split as GeoTableInfo in InitData.
                    case (int)SwmmNetworkIDType.IDTypeJunction:
                        nInfoTableInfo = bGetDescript == true ? 35 : 51;
                        break;
                    case (int)SwmmNetworkIDType.IDTypeOutfall:
                        nInfoTableInfo = bGetDescript == true ? 142 : 51;
                        break;
                    case (int)SwmmNetworkIDType.IDTypeDivider:
                        nInfoTableInfo = bGetDescript == true ? 129 : 51;
                        break;
                    case (int)SwmmNetworkIDType.IDTypeStorage:
                        nInfoTableInfo = bGetDescript == true ? 147 : 51;
                        break;
                    case (int)SwmmNetworkIDType.IDTypeSubcatchment:
                        nInfoTableInfo = bGetDescript == true ? 150 : 51;
                        break;
                    case (int)SwmmNetworkIDType.IDTypeConduit:
                        nInfoTableInfo = bGetDescript == true ? 125 : 40;
                        break;
                    case (int)SwmmNetworkIDType.IDTypePump:
                        nInfoTableInfo = bGetDescript == true ? 74 : 40;
                        break;
                    case (int)SwmmNetworkIDType.IDTypeOrifice:
                        nInfoTableInfo = bGetDescript == true ? 141 : 40;
                        break;
                    case (int)SwmmNetworkIDType.IDTypeWeir:
                        nInfoTableInfo = bGetDescript == true ? 155 : 40;
                        break;
                    case (int)SwmmNetworkIDType.IDTypeOutlet:
                        nInfoTableInfo = bGetDescript == true ? 143 : 40;
                        break;
                    // Soil and every case after it returns one fixed code per ID type, and this
                    // switch has no default case, so an unknown ID type leaves 0.
                    case (int)SwmmNetworkIDType.IDTypeSoil:
                        nInfoTableInfo = 159;
                        break;
                    case (int)SwmmNetworkIDType.IDTypeAquifer:
                        nInfoTableInfo = 123;
                        break;
                    case (int)SwmmNetworkIDType.IDTypeSnowpack:
                        nInfoTableInfo = 166;
                        break;
                    case (int)SwmmNetworkIDType.IDTypeLanduse:
                        nInfoTableInfo = 137;
                        break;
                    case (int)SwmmNetworkIDType.IDTypePollutant:
                        nInfoTableInfo = 144;
                        break;

                    case (int)SwmmNetworkIDType.IDTypeCurve:
                        nInfoTableInfo = 133;
                        break;
                    case (int)SwmmNetworkIDType.IDTypeUnitHydrograph:
                        nInfoTableInfo = 186;
                        break;

                    case (int)SwmmNetworkIDType.IDTypePattern:
                        nInfoTableInfo = 88;
                        break;
                    case (int)SwmmNetworkIDType.IDTypeDbQuery:
                        nInfoTableInfo = 61;
                        break;
                    case (int)SwmmNetworkIDType.IDTypeCondition:
                        nInfoTableInfo = 14;
                        break;
                    case (int)SwmmNetworkIDType.IDTypeOverlandOutput:
                        nInfoTableInfo = 152;
                        break;

                    case (int)SwmmNetworkIDType.IDTypeConduitOutput:
                        nInfoTableInfo = 153;
                        break;
                    case (int)SwmmNetworkIDType.IDTypeReport:
                        nInfoTableInfo = 84;
                        break;
                    case (int)SwmmNetworkIDType.IDTypeGraph:
                        nInfoTableInfo = 89;
                        break;
                    case (int)SwmmNetworkIDType.IDTypeFileTable:
                        nInfoTableInfo = 164;
                        break;
                    case (int)SwmmNetworkIDType.IDTypeTable:
                        nInfoTableInfo = 82;
                        break;
                    case (int)SwmmNetworkIDType.IDTypeQuerySet:
                        nInfoTableInfo = 77;
                        break;
                    case (int)SwmmNetworkIDType.IDTypeSimulationOption:
                        nInfoTableInfo = 83;
                        break;
                    case (int)SwmmNetworkIDType.IDTypeSelectionSet:
                        nInfoTableInfo = 32;
                        break;

                    case (int)SwmmNetworkIDType.IDTypeTimeseries:
                        nInfoTableInfo = 98;
                        break;
                    case (int)SwmmNetworkIDType.IDTypeAnnotation:
                        nInfoTableInfo = 4;
                        break;
                    case (int)SwmmNetworkIDType.IDTypeContourSetTitle:
                        nInfoTableInfo = 9;
                        break;
                }

            }

            return nInfoTableInfo;
        }

        /// <summary>
        /// Returns one of the three table codes stored for an element type: category 0 gives the
        /// network property code, 1 the hydraulic code, and any other value the output code.
        /// </summary>
        public int GetJoinTableInfo(int nCatogery, int nElmType)
        {
            // Takes the first entry with this element type; an unknown type gives -1 for every
            // category.
            CHaElmProperty elmPro = ElmProperties.FirstOrDefault(m => m.ElmType == nElmType);
            if (elmPro == null)
                return -1;

            int nRet = -1;

            /// <summary>
            /// 0:网络属性
            /// 1:水力数据
            /// 2:结果数据
            /// </summary>
            if (nCatogery == 0)
            {
                nRet = elmPro.InfoTableInfo;
            }
            else if (nCatogery == 1)
            {
                nRet = elmPro.HydTableInfo;
            }
            else
            {
                // Any category other than 0 or 1, including negative values, falls through to the
                // output code. For a SWMM rain gauge, categories 1 and above give -1.
                nRet = elmPro.OutTableInfo;
            }

            return nRet;
        }

        /// <summary>
        /// Resolves an element type's output table code to a table name through CHaXDBSrv.
        /// </summary>
        public string GetStringOutputTable(int nElmType)
        {
            // Returns an empty string without calling CHaXDBSrv when no entry has this element
            // type.
            CHaElmProperty elmPro = ElmProperties.FirstOrDefault(m => m.ElmType == nElmType);
            if (elmPro == null)
                return "";
            return Obvebex.Common.Core.CHaXDBSrv.Instance.GetTableNameByTableInfo(elmPro.OutTableInfo);
        }
        /// <summary>
        /// Maps a layer name to a network type code, first through the element table and then
        /// through two generic names.
        /// </summary>
        public int GetNetworkType(string sType)
        {
            int nNetworkType = 0;

            nNetworkType = -1;
            // The layer name must match exactly, including case. "Pipe" gives 32 under EPANET,
            // while "pipe" matches no entry and ends at -1.
            CHaElmProperty elmPro = ElmProperties.FirstOrDefault(e => e.LayerName == sType);
            if (elmPro == null)
            {
                // Only "Node" and "Link" are recognised outside the table; every other string
                // returns -1. A table entry named "Node" or "Link" would be found before this
                // switch.
                switch (sType)
                {
                    case "Node":
                        nNetworkType = CHaBase.NetworkType.NetworkTypeNode;
                        break;
                    case "Link":
                        nNetworkType = CHaBase.NetworkType.NetworkTypeLink;
                        break;

                    default:
                        return -1;
                }
                return nNetworkType;
            }

            return elmPro.NetworkType;
        }


        /// <summary>
        /// Gives a second, detail table code for four ID types and 0 for every other ID type.
        /// </summary>
        public int IDType2DetailTableInfo(int nIDType)
        {
            int nDetailInfo = 0;

            // The cases use EpaNetworkIDType values with no application check. Under SWMM, an ID
            // type whose number equals one of these four values also gets the detail code.
            switch (nIDType)
            {
                case (int)EpaNetworkIDType.IDTypeCondition:
                    nDetailInfo = 15;
                    break;
                case (int)EpaNetworkIDType.IDTypeQuerySet:
                    nDetailInfo = 78;
                    break;
                case (int)EpaNetworkIDType.IDTypeReport:
                    nDetailInfo = 87;
                    break;
                case (int)EpaNetworkIDType.IDTypeDBQuery:
                    nDetailInfo = 60;
                    break;
                default:
                    break;
            }

            return nDetailInfo;
        }

        /// <summary>
        /// Finds the network type of the first entry with this ID type.
        /// </summary>
        public int IDType2NetworkType(int nIDType)
        {
            int nNetworkType = CHaBase.NetworkType.NetworkNone;

            // The NetworkNone start value is replaced at once, so an ID type with no entry yields
            // NetworkTypeJunction rather than a failure value. Under wastewater, IDTypeManhole
            // gives 7 from the Manhole entry, which is listed first.
            nNetworkType = CHaBase.NetworkType.NetworkTypeJunction;
            CHaElmProperty elmPro = ElmProperties.FirstOrDefault(e => e.DataIDType == nIDType);
            if (elmPro == null)
                return nNetworkType;

            return elmPro.NetworkType;
        }
        /// <summary>
        /// Reverse of IDType2NetworkType, with -1 when no entry matches.
        /// </summary>
        public int NetworkType2IDType(int nNetworkType)
        {
            int nIDType = -1;
            // Compares for equality only. A combined mask such as 31 matches no entry and gives
            // -1, while the wastewater value 48 maps to IDTypePipe.
            CHaElmProperty elmPro = ElmProperties.FirstOrDefault(e => e.NetworkType == nNetworkType);

            if (elmPro == null)
                return nIDType;
            return elmPro.DataIDType;
        }

        /// <summary>
        /// Finds the element type of the first entry with this ID type.
        /// </summary>
        public int IDType2ElmType(int nIDType)
        {
            int nElmType = 0;

            // A miss returns 0, which is also the EPANET Junction and wastewater Manhole element
            // type, so a miss cannot be told apart from those two. Under wastewater, IDTypeManhole
            // gives 0 because Manhole comes before Chamber and Outlet.
            nElmType = 0;
            CHaElmProperty elmPro = ElmProperties.FirstOrDefault(e => e.DataIDType == nIDType);
            if (elmPro == null)
                return nElmType;

            return elmPro.ElmType;
        }
        /// <summary>
        /// Finds the ID type of the first entry with this element type; a miss gives -1.
        /// </summary>
        public int ElmType2IDType(int nElmType)
        {
            int nIDType = -1;
            CHaElmProperty elmPro = ElmProperties.FirstOrDefault(e => e.ElmType == nElmType);

            if (elmPro == null)
                return nIDType;
            return elmPro.DataIDType;
        }
        /// <summary>
        /// Chains two table lookups instead of reading the entry's own NetworkType.
        /// </summary>
        public int ElmType2NetworkType(int nElmType)
        {
            // Under wastewater, Chamber's ID type IDTypeManhole leads back to the Manhole entry,
            // so this gives 7 where Chamber's own entry holds 2. An unknown element type becomes
            // ID -1, which ends in NetworkTypeJunction unless some entry has DataIDType -1.
            return IDType2NetworkType(ElmType2IDType(nElmType));
        }

        /// <summary>
        /// Returns the layer name of the first entry with this element type, or "Element" when none
        /// matches.
        /// </summary>
        public string GetElmTypeText(int nElmType)
        {
            string sTitle = "Element";

            CHaElmProperty elmPro = ElmProperties.FirstOrDefault(e => e.ElmType == nElmType);
            if (elmPro == null)
                return sTitle;
            return elmPro.LayerName;
        }

        /// <summary>
        /// Reverse of GetElmTypeText that ignores letter case.
        /// </summary>
        public int GetElmTypeFromLayerName(string layerName)
        {
            // Both sides are upper-cased, so "pipe" finds the "Pipe" entry. A null layerName
            // throws NullReferenceException, and a miss returns 0, which is also a valid element
            // type in EPANET and wastewater.
            CHaElmProperty elmPro = ElmProperties.FirstOrDefault(e => e.LayerName.ToUpper() == layerName.ToUpper());
            if (elmPro == null)
                return 0;
            return elmPro.ElmType;
        }

        /// <summary>
        /// Gives a display title per ID type from a fixed list for EPANET and SWMM, independent of
        /// the element table.
        /// </summary>
        public string GetIDTypeTitle(int nIDType)
        {
            // ID types without a case, and applications other than EPANET and SWMM, get an empty
            // string.
            string sTitle = "";
            if (CHaBase.AppType == GlobalEnum.ApplicationType.EPANET)
            {
                switch (nIDType)
                {
                    case (int)EpaNetworkIDType.IDTypeJunction:
                        sTitle = "Junction";
                        break;
                    case (int)EpaNetworkIDType.IDTypeTank:
                        sTitle = "Tank";
                        break;
                    case (int)EpaNetworkIDType.IDTypeReservoir:
                        sTitle = "Reservoir";
                        break;
                    case (int)EpaNetworkIDType.IDTypePipe:
                        sTitle = "Pipe";
                        break;
                    case (int)EpaNetworkIDType.IDTypePump:
                        sTitle = "Pump";
                        break;
                    case (int)EpaNetworkIDType.IDTypeValve:
                        sTitle = "Valve";
                        break;
                    case (int)EpaNetworkIDType.IDTypeResult:
                        sTitle = "Annotation";
                        break;
                    case (int)EpaNetworkIDType.IDTypeSymbolRule:
                        sTitle = "Contour";
                        break;
                    case (int)EpaNetworkIDType.IDTypeCondition:
                        sTitle = "Curve";
                        break;
                    case (int)EpaNetworkIDType.IDTypeTable:
                        sTitle = "DB Query";
                        break;
                    case (int)EpaNetworkIDType.IDTypeFileTable:
                        sTitle = "Output Relate";
                        break;
                    case (int)EpaNetworkIDType.IDTypeDBQuery:
                        sTitle = "Pattern";
                        break;
                    case (int)EpaNetworkIDType.IDTypeQuerySet:
                        sTitle = "Query Set";
                        break;
                    case (int)EpaNetworkIDType.IDTypeReport:
                        sTitle = "Report";
                        break;
                    case (int)EpaNetworkIDType.IDTypeSelectionSet:
                        sTitle = "Selection Set";
                        break;
                    case (int)EpaNetworkIDType.IDTypeGraph:
                        sTitle = "Simulation Option";
                        break;
                    case (int)EpaNetworkIDType.IDTypeSimulationOption:
                        sTitle = "Simulation Time";
                        break;
                    case (int)EpaNetworkIDType.IDTypeContourSetTitle:
                        sTitle = "Map Theme";
                        break;

                    default:
                        break;
                }
            }
            else if (CHaBase.AppType == GlobalEnum.ApplicationType.SWMM)
            {
                // These titles come from this switch, not from LayerName, so the SWMM subcatchment
                // title is "Subcatchment" while its layer name is "Subcatch".
                switch (nIDType)
                {
                    case (int)SwmmNetworkIDType.IDTypeRaingage:
                        sTitle = "Raingage";
                        break;
                    case (int)SwmmNetworkIDType.IDTypeJunction:
                        sTitle = "Junction";
                        break;
                    case (int)SwmmNetworkIDType.IDTypeOutfall:
                        sTitle = "Outfall";
                        break;
                    case (int)SwmmNetworkIDType.IDTypeDivider:
                        sTitle = "Divider";
                        break;
                    case (int)SwmmNetworkIDType.IDTypeStorage:
                        sTitle = "Storage";
                        break;
                    case (int)SwmmNetworkIDType.IDTypeSubcatchment:
                        sTitle = "Subcatchment";
                        break;
                    case (int)SwmmNetworkIDType.IDTypeConduit:
                        sTitle = "Conduit";
                        break;
                    case (int)SwmmNetworkIDType.IDTypePump:
                        sTitle = "Pump";
                        break;
                    case (int)SwmmNetworkIDType.IDTypeOrifice:
                        sTitle = "Orifice";
                        break;
                    case (int)SwmmNetworkIDType.IDTypeWeir:
                        sTitle = "Weir";
                        break;
                    case (int)SwmmNetworkIDType.IDTypeOutlet:
                        sTitle = "Outlet";
                        break;
                    case (int)SwmmNetworkIDType.IDTypeAnnotation:
                        sTitle = "Annotation";
                        break;
                    case (int)SwmmNetworkIDType.IDTypeContourSetTitle:
                        sTitle = "Contour";
                        break;
                    case (int)SwmmNetworkIDType.IDTypeSoil:
                        sTitle = "Soil";
                        break;
                    case (int)SwmmNetworkIDType.IDTypeAquifer:
                        sTitle = "Aquifer";
                        break;
                    case (int)SwmmNetworkIDType.IDTypeSnowpack:
                        sTitle = "Snow Pack";
                        break;
                    case (int)SwmmNetworkIDType.IDTypeLanduse:
                        sTitle = "Landuse";
                        break;
                    case (int)SwmmNetworkIDType.IDTypePollutant:
                        sTitle = "Pollutant";
                        break;

                    case (int)SwmmNetworkIDType.IDTypeCondition:
                        sTitle = "Curve";
                        break;
                    case (int)SwmmNetworkIDType.IDTypeTable:
                        sTitle = "DB Query";
                        break;
                    case (int)SwmmNetworkIDType.IDTypeSimulationOption:
                        sTitle = "Output Relate";
                        break;
                    case (int)SwmmNetworkIDType.IDTypeDbQuery:
                        sTitle = "Pattern";
                        break;
                    case (int)SwmmNetworkIDType.IDTypeQuerySet:
                        sTitle = "Query Set";
                        break;
                    case (int)SwmmNetworkIDType.IDTypeReport:
                        sTitle = "Report";
                        break;
                    case (int)SwmmNetworkIDType.IDTypeTimeseries:
                        sTitle = "Selection Set";
                        break;
                    case (int)SwmmNetworkIDType.IDTypeGraph:
                        sTitle = "Simulation Option";
                        break;
                    case (int)SwmmNetworkIDType.IDTypeOverlandOutput:
                        sTitle = "Time Series";
                        break;
                    case (int)SwmmNetworkIDType.IDTypeCurve:
                        sTitle = "Unit Hydrograph";
                        break;
                    default:
                        break;
                }


            }
            return sTitle;
        }

        /// <summary>
        /// Builds an attribute filter on MOTYPE, optionally qualified with an element's layer name.
        /// </summary>
        public string GetActiveQueryFilter(int iElmType = -1)
        {
            // With the default -1, or any element type not in the table, the bare condition is
            // returned. Otherwise it is prefixed with the layer name and a dot, so EPANET element
            // 5 gives "Pipe.MOTYPE<>2".
            string strActiveFilter = "MOTYPE<>2";

            CHaElmProperty elmPro = ElmProperties.FirstOrDefault(e => e.ElmType == iElmType);
            if (elmPro == null)
                return strActiveFilter;
            return elmPro.LayerName + "." + strActiveFilter;
        }
        /// <summary>
        /// Builds the filter with the same shape as GetActiveQueryFilter, but selects MOTYPE 1, the
        /// value of HG_FACILITY_DOMAIN_MODE.
        /// </summary>
        public string GetDomainQueryFilter(int iElmType = -1)
        {
            // An unknown or default element type returns the bare condition; EPANET element 0
            // gives "Junction.MOTYPE=1".
            string strFilter = "MOTYPE=1";

            CHaElmProperty elmPro = ElmProperties.FirstOrDefault(e => e.ElmType == iElmType);
            if (elmPro == null)
                return strFilter;
            return elmPro.LayerName + "." + strFilter;
        }
        /// <summary>
        /// Tests node status from fixed element type ranges per application rather than from the
        /// table; an application not named here returns false.
        /// </summary>
        public bool IsNodeElm(int nElmType)
        {
            if (CHaBase.AppType == GlobalEnum.ApplicationType.EPANET)
            {
                // The EPANET range 0 to 4 covers Junction, Tank, Reservoir, Pump and Valve as
                // InitData numbers them; Pipe 5 falls outside.
                if ((nElmType >= 0) && (nElmType <= 4))
                {
                    return true;
                }
            }
            else if (CHaBase.AppType == GlobalEnum.ApplicationType.SWMM)
            {
                if ((nElmType >= 1) && (nElmType <= 5))
                {
                    return true;
                }
            }
            else if (CHaBase.AppType == GlobalEnum.ApplicationType.WasteWater)
            {
                // The wastewater range is 0 to 3 inclusive; Manhole is element type 0 in InitData.
                if ((nElmType >= 0) && (nElmType <= 3))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Decides node status from the ID type with fixed checks per application.
        /// </summary>
        public bool IsNodeIDType(int nIDType)
        {
            bool bNode = false;

            if (CHaBase.AppType == GlobalEnum.ApplicationType.EPANET)
            {
                // Any EPANET ID type other than Pipe counts as a node, including Pump, Valve and
                // non-element types such as IDTypePattern.
                if (nIDType != (int)EpaNetworkIDType.IDTypePipe)
                    bNode = true;
            }
            else if (CHaBase.AppType == GlobalEnum.ApplicationType.SWMM)
            {
                // Subcatchments count as nodes along with the four SWMM node types; rain gauges
                // and every link type do not.
                if ((nIDType == (int)SwmmNetworkIDType.IDTypeJunction) || (nIDType == (int)SwmmNetworkIDType.IDTypeOutfall) || (nIDType == (int)SwmmNetworkIDType.IDTypeDivider) || (nIDType == (int)SwmmNetworkIDType.IDTypeStorage) || (nIDType == (int)SwmmNetworkIDType.IDTypeSubcatchment))
                    bNode = true;
            }
            else
            {
                // Unlike IsNodeElm, this branch covers every application other than EPANET and
                // SWMM.
                if ((nIDType == (int)CHaBase.WWNetworkIDType.IDTypeManhole) || (nIDType == (int)CHaBase.WWNetworkIDType.IDTypeWetwell))
                    bNode = true;
            }

            return bNode;
        }


        /// <summary>
        /// Decides node status from a network type code with fixed checks per application.
        /// </summary>
        public bool IsNodeNetworkType(int nNetworkType)
        {
            bool bNode = false;

            if (CHaBase.AppType == GlobalEnum.ApplicationType.EPANET)
            {
                // Every value except 32, the EPANET Pipe network type, is a node.
                if (nNetworkType != 32)
                    bNode = true;
            }
            else if (CHaBase.AppType == GlobalEnum.ApplicationType.SWMM)
            {
                // Accepts the five single node bits and their full union 31, but not partial
                // combinations such as 3 (1|2).
                if ((nNetworkType == 1) || (nNetworkType == 4) || (nNetworkType == 2) || (nNetworkType == 8) || (nNetworkType == 16) || (nNetworkType == 31))
                    bNode = true;
            }
            else
            {
                // Tests the low four bits. Manhole gives 7 & 15 = 7 and Wetwell gives 8 & 15 = 8,
                // so both are nodes. Pipe gives 48 & 15 = 0 and Pump gives 64 & 15 = 0, so neither
                // is.
                if ((nNetworkType & 15) > 0)
                    bNode = true;
            }

            return bNode;
        }



        #region IHaModelSrv Members

        /// <summary>
        /// These explicit implementations are reachable only through an IHaModelSrv reference. Each
        /// forwards its arguments unchanged to the CHaModelBaseSrv method of the same name.
        /// </summary>
        int IHaModelSrv.ElmType2LayerIndex(int nElmType)
        {
            return base.ElmType2LayerIndex(nElmType);
        }

        string IHaModelSrv.ElmType2LayerName(int nElmType)
        {
            return base.ElmType2LayerName(nElmType);
        }
        Layer IHaModelSrv.GetLayerByElmType(Map pMap, int nElmType, string sDBPath = "")
        {
            return base.GetLayerByElmType(pMap, nElmType, sDBPath);
        }
        Layer IHaModelSrv.GetLayer(Map pMap, int nIDType)
        {
            return base.GetLayer(pMap, nIDType);
        }

        int IHaModelSrv.LayerName2IDType(string sLayerName)
        {
            return base.LayerName2IDType(sLayerName);
        }
        #endregion
    }
}
