/*
 * Fills the shared m_oTableInfo array with the schema for the storm-water model tables. Each slot
 * is found by casting a HaConst.HaTableID member to int, and each slot may receive a stored name,
 * a title, field counts, an associated table and field definitions. Feature tables (CONDUIT,
 * DIVIDER, ORIFICE, OUTFALL, OUTLET, RAINGAGE, STORAGE, SUBCATCH, WEIR) get a common block of
 * identity columns through Add. The modeling tables (CONHYD, DIVHYD, JCTHYD, OFALLHYD, STORHYD,
 * SUBHYD, WEIRHYD) get their parameters through Add3 and point at their feature table through
 * m_nAssocTable. Every other listed table, the result tables included, only gets its stored name.
 * The single method builds all of this in straight-line code from one CHaDataType helper and
 * always returns true.
 */
using System;
using Microsoft.VisualBasic;
using ArcGIS.Desktop.Internal.Mapping.Locate;
using Obvebex.Common;
using Obvebex.Common.Interfaces;
using Obvebex.DataAccess;
using Obvebex.HaSrvReg;
using Obvebex.HaTools;
using ZentaRio.HaServices.Classes;
using ZentaRio.Common;

namespace ZentaRio.HaServices
{
    /// <summary>
    /// Represents the SWMM table information service for managing database table structures and metadata.
    /// This service defines the field layouts, data types, and relationships for the SWMM model tables.
    /// </summary>
    /// <remarks>
    /// This service manages the table information for SWMM (Storm Water Management Model) entities including:
    /// - Model inputs parameter tables (CONDUIT, CONHYD, JCTHYD, etc.)
    /// - Hydrological property tables for different network elements
    /// - Table relationships and field definitions
    /// </remarks>
    public partial class CHnTableInfoSrv : CHaSrv, IHnTableInfoSrv
    {
        #region "Method interface C++ imported"
        /// <summary>
        /// Initializes the table information structures for the SWMM database tables.
        /// Defines field schemas, data types, default values, and table relationships.
        /// </summary>
        /// <returns>True if table information was successfully initialized, otherwise false</returns>
        /// <remarks>
        /// This method performs the setup of the SWMM table schemas by:
        /// 1. Setting up feature information tables (CONDUIT, DIVIDER, ORIFICE, OUTFALL, etc.)
        /// 2. Setting up hydraulic modeling tables (CONHYD, DIVHYD, JCTHYD, OFALLHYD, etc.)
        /// 3. Naming the other supporting and result tables (AQUIFER, TIMEDATA, CONOUT, etc.)
        /// 4. Defining field properties including:
        ///    - Field names and display names
        ///    - Data types and lengths
        ///    - Default values
        ///    - Lookup lists for domain fields
        /// </remarks>
        private bool InitInfoSWMMTableInfo()
        {
            // Only source of the lookup-list strings used by the coded choice fields below: pipe
            // shape, divider, outfall and weir type, rain format, data source and unit, storage
            // shape, route-to and infiltration model. One instance is created and reused for all
            // of them.
            Classes.CHaDataType oDataType = new();

            // Tables set up this way only have m_sName assigned. Their title, field counts,
            // association and field list are left as they were before this method ran.
            m_oTableInfo[(int)HaConst.HaTableID.Aquifer].m_sName = "AQUIFER";

            m_oTableInfo[(int)HaConst.HaTableID.BuildUp].m_sName = "BUILDUP";
            // CONDUIT is the first of the feature tables that share one layout: seven identity
            // columns, unique IDs, field editing on, and an m_nIDType tying the table to its
            // feature class. For this table m_nTotalFields and m_nReservedFields both equal the
            // seven Add calls that follow. Every fully defined table in this method keeps that
            // equality, so adding or removing a field leaves the counts out of step unless both
            // are changed.
            HnTableInfo xCond = m_oTableInfo[(int)HaConst.HaTableID.Conduit];
            xCond.m_sName = "CONDUIT";
            xCond.m_sTitle = "Conduit Information";
            xCond.m_nTotalFields = 7;
            xCond.m_nReservedFields = 7;
            xCond.m_nIDType = (int)HaConst.HaFeatureType.Conduit; // FeatureClass ID
            // Conduit, Divider, Orifice, Outfall, Outlet and Weir all use the literal 40 here.
            // Storage and Subcatch use 51. The modeling tables use HaTableID members instead.
            xCond.m_nAssocTable = 40;
            xCond.m_bUniqueID = true;
            xCond.m_bFieldEdTable = true;
            // The description column is chosen through this table's own keyword enum, not by
            // position. DESCRIPT, added below, is the column that carries the per-table default
            // text "New Conduit".
            xCond.m_nDescriptField = (int)HaConst.ConduitTableKwd.FLD_DESCRIP;
            // Add takes the field type as an int cast of XDBFieldType, while Add3 takes the enum
            // directly. The integer columns YR_INST, YR_RETIRE and PHASE pass only three arguments
            // and rely on Add's own defaults for length, decimals and default value.
            xCond.Add("ID", "ID", (int)DBConst.XDBFieldType.type_string, 20, 0, "");
            xCond.Add("DESCRIPT", Resource.STR_Description, (int)DBConst.XDBFieldType.type_string, 60, 0, "New Conduit");
            xCond.Add("TAG", "Tag", (int)DBConst.XDBFieldType.type_string, 60, 0, "");
            xCond.Add("YR_INST", Resource.STR_Installation_Year, (int)DBConst.XDBFieldType.type_integer);
            xCond.Add("YR_RETIRE", Resource.STR_Retirement_Year, (int)DBConst.XDBFieldType.type_integer);
            xCond.Add("ZONE", Resource.STR_Zone, (int)DBConst.XDBFieldType.type_string, 32, 0, "");
            xCond.Add("PHASE", Resource.STR_Phase, (int)DBConst.XDBFieldType.type_integer);

            // CONHYD holds the hydraulic parameters for conduits and is tied to the CONDUIT table
            // through m_nAssocTable. It has 25 Add3 calls, from ID to SPLS_RATE, matching the 25
            // set in both count fields. The ID column is string 20, the same width as the feature
            // table's ID.
            HnTableInfo xCondH = m_oTableInfo[(int)HaConst.HaTableID.ConduitType];
            xCondH.m_nTotalFields = 25;
            xCondH.m_nReservedFields = 25;
            xCondH.m_bUniqueID = true;
            xCondH.m_nAssocTable = (int)HaConst.HaTableID.Conduit; //table is associated with conduit
            xCondH.m_sName = "CONHYD";
            xCondH.m_sTitle = "Conduit Modeling";
            // In the Add3 calls, the fifth argument is 9 for double fields and 0 for string, int
            // and bool fields. Fields that stop after the length or the default leave every later
            // parameter to Add3's defaults.
            xCondH.Add3("ID", "ID", DBConst.XDBFieldType.type_string, 20);
            // This is the only default built with Convert.ToString, which yields "100". The other
            // defaults in this method are string literals, and "" where no default is wanted.
            // LENGTH, the offsets and GEOM1 to GEOM4 all pass 7 as the last argument.
            xCondH.Add3("LENGTH", Resource.STR_Length, DBConst.XDBFieldType.type_double, 20, 9, System.Convert.ToString(100), -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "", 7);
            xCondH.Add3("MANNING", "Manning's N", DBConst.XDBFieldType.type_double, 20, 9, "0.01");
            xCondH.Add3("UP_DATA", "Upstream Offset", DBConst.XDBFieldType.type_double, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "", 7);
            xCondH.Add3("DN_DATA", "Downstream Offset", DBConst.XDBFieldType.type_double, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "", 7);
            // INIT_FLOW and MAX_FLOW pass 0 as the last argument. Fields such as ENTRY_LOSS stop
            // at the empty description and leave that parameter to Add3's default.
            xCondH.Add3("INIT_FLOW", "Init. Flow", DBConst.XDBFieldType.type_double, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "", 0);
            xCondH.Add3("ENTRY_LOSS", "Entry Loss Coeff.", DBConst.XDBFieldType.type_double, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "");
            xCondH.Add3("EXIT_LOSS", "Exit Loss Coeff.", DBConst.XDBFieldType.type_double, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "");
            xCondH.Add3("AVG_LOSS", "Avg. Loss Coeff.", DBConst.XDBFieldType.type_double, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "");
            // Bool fields are declared with length 1. FLAP_GATE here, and FORCE_MAIN, USE_INFIL
            // and OPEN_TOP further on, default to "". The outfall's FLAG_GATE defaults to "FALSE".
            xCondH.Add3("FLAP_GATE", "Flap Gate", DBConst.XDBFieldType.type_bool, 1, 0, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "");
            // This is the pattern for a coded choice field: an int of length 4 with default "0",
            // the flag after the default index set to true, the list string from CHaDataType, and
            // cfg_rtInList. Changing any one of these without the others leaves the field half
            // configured.
            xCondH.Add3("SHAPE_TYPE", "Shape", DBConst.XDBFieldType.type_int, 4, 0, "0", -1, true, oDataType.GetPipeShapeTypeTag(), -1, DBConst.DBFieldLookUpFlag.cfg_rtInList);
            xCondH.Add3("GEOM1", "Max. Depth", DBConst.XDBFieldType.type_double, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "", 7);
            xCondH.Add3("GEOM2", "Parameter 2", DBConst.XDBFieldType.type_double, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "", 7);
            xCondH.Add3("GEOM3", "Parameter 3", DBConst.XDBFieldType.type_double, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "", 7);
            xCondH.Add3("GEOM4", "Parameter 4", DBConst.XDBFieldType.type_double, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "", 7);
            // BARREL_CNT is an int of length 11 with default "1". It has no list, so any whole
            // number can be stored.
            xCondH.Add3("BARREL_CNT", "Number of Barrels", DBConst.XDBFieldType.type_int, 11, 0, "1", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "");
            // TRANSECT is a string whose lookup is chosen by a dedicated flag. The in-list boolean
            // stays false and the list string stays empty. SHP_CURVE uses the same approach with
            // the shape flag.
            xCondH.Add3("TRANSECT", "Transect", DBConst.XDBFieldType.type_string, 32, 0, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.DBFieldLookUpFlagTransect, "");
            xCondH.Add3("MAX_FLOW", "Max. Flow", DBConst.XDBFieldType.type_double, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "", 0);
            xCondH.Add3("SHP_CURVE", "Shape Curve", DBConst.XDBFieldType.type_string, 20, 0, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.DBFieldLookUpFlagShape, "");
            xCondH.Add3("FORCE_MAIN", "Forcemain", DBConst.XDBFieldType.type_bool, 1, 0, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "");
            xCondH.Add3("ROUGHNESS", "Roughness", DBConst.XDBFieldType.type_double, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "");
            // The last four CONHYD fields end after the default value, so their lookup flag and
            // remaining parameters come from Add3's defaults rather than an explicit cfg_rtNone.
            xCondH.Add3("CLVT_TYPE", "Culvert Code", DBConst.XDBFieldType.type_int, 2, 0, "");
            xCondH.Add3("V_ROUGH_TH", "Vertical Roughness Threshold", DBConst.XDBFieldType.type_double, 20, 9, "");
            xCondH.Add3("V_ROUGH", "Vertical Roughness", DBConst.XDBFieldType.type_double, 20, 9, "");
            xCondH.Add3("SPLS_RATE", "Seepage Loss Rate", DBConst.XDBFieldType.type_double, 20, 9, "");

            // COVERAGE only gets its stored name and no field layout.
            m_oTableInfo[(int)HaConst.HaTableID.Coverage].m_sName = "COVERAGE";

            // DIVHYD is tied to the DIVIDER feature table through its HaTableID member. It is
            // filled in before DIVIDER itself, because each slot is set up on its own. Its 13 Add3
            // calls match the 13 in both counts.
            HnTableInfo xDiv = m_oTableInfo[(int)HaConst.HaTableID.DividerType];
            xDiv.m_nTotalFields = 13;
            xDiv.m_nReservedFields = 13;
            xDiv.m_bUniqueID = true;
            xDiv.m_nAssocTable = (int)HaConst.HaTableID.Divider; // table is associated with divider
            xDiv.m_sName = "DIVHYD";
            xDiv.m_sTitle = "Divider Modeling";
            xDiv.Add3("ID", "ID", DBConst.XDBFieldType.type_string, 20, 0, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone);
            // The divider TYPE choice list comes from GetDividerTypeTag and defaults to "0".
            xDiv.Add3("TYPE", "Type", DBConst.XDBFieldType.type_int, 4, 0, "0", -1, true, oDataType.GetDividerTypeTag(), -1, DBConst.DBFieldLookUpFlag.cfg_rtInList);
            // Invert elevations pass 6 as the last argument here, as they do in JCTHYD, OFALLHYD
            // and STORHYD. The depth fields pass 2 and the ponded areas pass 16.
            xDiv.Add3("INV_ELEV", "Invert El.", DBConst.XDBFieldType.type_double, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "", 6);
            // DIV_LINK is a plain 20-character string with no lookup flag, unlike the curve
            // fields, which name a lookup flag.
            xDiv.Add3("DIV_LINK", "Diverted Link", DBConst.XDBFieldType.type_string, 20, 0, "");
            xDiv.Add3("DEPTH_RIM", "Max. Depth", DBConst.XDBFieldType.type_double, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "", 2);
            xDiv.Add3("INIT_DEPTH", "Initial Depth", DBConst.XDBFieldType.type_double, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "", 2);
            xDiv.Add3("SUR_DEPTH", "Surcharge Depth", DBConst.XDBFieldType.type_double, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "", 2);
            xDiv.Add3("POND_AREA", "Ponded Area", DBConst.XDBFieldType.type_double, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "", 16);
            xDiv.Add3("CUTOFF_FLW", "Cutoff Flow", DBConst.XDBFieldType.type_double, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "", 0);
            // FLOW_CURVE's lookup is selected by DBFieldLookupFlagDivisionCurve, and its list
            // string stays empty.
            xDiv.Add3("FLOW_CURVE", "Curve Name", DBConst.XDBFieldType.type_string, 20, 0, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.DBFieldLookupFlagDivisionCurve, "");
            xDiv.Add3("MIN_FLOW", "Min. Flow", DBConst.XDBFieldType.type_double, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "", 0);
            xDiv.Add3("MAX_HEAD", "Weir Max. Depth", DBConst.XDBFieldType.type_double, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "", 2);
            // CD stops after its default, so its remaining Add3 parameters take their defaults.
            xDiv.Add3("CD", "Coefficient", DBConst.XDBFieldType.type_double, 20, 9, "");

            // DIVIDER repeats the seven identity columns laid out for CONDUIT. Only the keyword
            // enum, the feature type and the default description "New Divider" differ.
            HnTableInfo xDivider = m_oTableInfo[(int)HaConst.HaTableID.Divider];
            xDivider.m_sName = "DIVIDER";
            xDivider.m_sTitle = "Divider Information";
            xDivider.m_nTotalFields = 7;
            xDivider.m_nReservedFields = 7;
            xDivider.m_nIDType = (int)HaConst.HaFeatureType.Divider; // FeatureClass ID
            xDivider.m_nAssocTable = 40;
            xDivider.m_bUniqueID = true;
            xDivider.m_bFieldEdTable = true;
            xDivider.m_nDescriptField = (int)HaConst.DividerTableKwd.FLD_DESCRIP;
            xDivider.Add("ID", "ID", (int)DBConst.XDBFieldType.type_string, 20, 0, "");
            xDivider.Add("DESCRIPT", Resource.STR_Description, (int)DBConst.XDBFieldType.type_string, 60, 0, "New Divider");
            xDivider.Add("TAG", "Tag", (int)DBConst.XDBFieldType.type_string, 60, 0, "");
            xDivider.Add("YR_INST", Resource.STR_Installation_Year, (int)DBConst.XDBFieldType.type_integer);
            xDivider.Add("YR_RETIRE", Resource.STR_Retirement_Year, (int)DBConst.XDBFieldType.type_integer);
            xDivider.Add("ZONE", Resource.STR_Zone, (int)DBConst.XDBFieldType.type_string, 32, 0, "");
            xDivider.Add("PHASE", Resource.STR_Phase, (int)DBConst.XDBFieldType.type_integer);

            // DWF, GDWATER, HYDRADATA, HYDROGRH, INFILTRA and INFLOW are name-only slots. The
            // stored names are abbreviations that do not always follow the enum member, such as
            // GwDwater giving "GDWATER".
            m_oTableInfo[(int)HaConst.HaTableID.Dwf].m_sName = "DWF";

            m_oTableInfo[(int)HaConst.HaTableID.GwDwater].m_sName = "GDWATER";

            m_oTableInfo[(int)HaConst.HaTableID.HydraData].m_sName = "HYDRADATA";

            m_oTableInfo[(int)HaConst.HaTableID.HydroGrh].m_sName = "HYDROGRH";

            m_oTableInfo[(int)HaConst.HaTableID.Infiltration].m_sName = "INFILTRA";

            m_oTableInfo[(int)HaConst.HaTableID.Inflow].m_sName = "INFLOW";

            // JCTHYD holds junction parameters and links to the Jction slot. Its 8 Add3 calls
            // match the counts. It is the only modeling table whose fields pass description texts
            // such as "Elevation of invert".
            HnTableInfo xJction = m_oTableInfo[(int)HaConst.HaTableID.JctionType];
            xJction.m_nTotalFields = 8;
            xJction.m_nReservedFields = 8;
            xJction.m_bUniqueID = true;
            xJction.m_nAssocTable = (int)HaConst.HaTableID.Jction;
            xJction.m_sName = "JCTHYD";
            xJction.m_sTitle = "Junction Modeling";
            xJction.Add3("ID", "ID", DBConst.XDBFieldType.type_string, 20, 0, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "");
            xJction.Add3("INV_ELEV", "Invert El.", DBConst.XDBFieldType.type_double, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "Elevation of invert", 6);
            xJction.Add3("DEPTH_RIM", "Maximum Depth", DBConst.XDBFieldType.type_double, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "Maximum water depth", 2);
            xJction.Add3("INIT_DEPTH", "Initial Depth", DBConst.XDBFieldType.type_double, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "Initial water depth", 2);
            // This field is named SURG_DEPTH, while the divider's matching field is SUR_DEPTH.
            // Code that reads fields by name must use each table's own spelling.
            xJction.Add3("SURG_DEPTH", "Surcharge Depth", DBConst.XDBFieldType.type_double, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "Additional depth before flooding", 2);
            xJction.Add3("POND_AREA", "Ponded Area", DBConst.XDBFieldType.type_double, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "Area of ponded water when flooded", 16);
            // This choice list is built inline rather than taken from CHaDataType. Strings.Chr(9)
            // is a tab, so the string is "0: None<tab>1: 2D<tab>2: Inlet": three entries, each
            // prefixed with its code. Unlike the other in-list fields, its default is "" rather
            // than "0".
            xJction.Add3("FLOOD_TYPE", "Flood Type", DBConst.XDBFieldType.type_int, 4, 0, "", -1, true, "0: None" + System.Convert.ToString(Strings.Chr(9)) + "1: 2D" + System.Convert.ToString(Strings.Chr(9)) + "2: Inlet", -1, DBConst.DBFieldLookUpFlag.cfg_rtInList, "");
            xJction.Add3("SD_COEFF", "Flood Discharge Coefficient", DBConst.XDBFieldType.type_double, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "");

            m_oTableInfo[(int)HaConst.HaTableID.Landuse].m_sName = "LANDUSE";

            // OFALLHYD holds outfall parameters and links to the Ofall slot, the same slot that
            // becomes OUTFALL below. Its 8 Add3 calls match the counts.
            HnTableInfo xHyAll = m_oTableInfo[(int)HaConst.HaTableID.OfallType];
            xHyAll.m_nTotalFields = 8;
            xHyAll.m_nReservedFields = 8;
            xHyAll.m_bUniqueID = true;
            xHyAll.m_nAssocTable = (int)HaConst.HaTableID.Ofall; //table is associated with Outfall
            xHyAll.m_sName = "OFALLHYD";
            xHyAll.m_sTitle = "Outfall Modeling";
            xHyAll.Add3("ID", "ID", DBConst.XDBFieldType.type_string, 20, 0, "");
            xHyAll.Add3("TYPE", "Type", DBConst.XDBFieldType.type_int, 4, 0, "0", -1, true, oDataType.GetOutfallTypeTag(), -1, DBConst.DBFieldLookUpFlag.cfg_rtInList);
            xHyAll.Add3("INV_ELEV", "Invert El.", DBConst.XDBFieldType.type_double, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "", 6);
            xHyAll.Add3("FIXEDSTAGE", "Fixed Stage", DBConst.XDBFieldType.type_double, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "", 2);
            // TIDALCURVE, STAGESERIE and STAGECURVE are string fields whose lookup comes from
            // three different flags: tidal curve, time series and rating curve. None of them has a
            // fixed list.
            xHyAll.Add3("TIDALCURVE", "Tidal Curve", DBConst.XDBFieldType.type_string, 20, 0, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.DBFieldLookupFlagTidalCurve, "");
            xHyAll.Add3("STAGESERIE", "Time Series", DBConst.XDBFieldType.type_string, 20, 0, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.DBFieldLookUpFlagTimeSeries, "");
            // FLAG_GATE stops at its default "FALSE", so its lookup flag comes from Add3's
            // default.
            xHyAll.Add3("FLAG_GATE", "Tide Gate", DBConst.XDBFieldType.type_bool, 1, 0, "FALSE");
            xHyAll.Add3("STAGECURVE", "Stage Curve", DBConst.XDBFieldType.type_string, 20, 0, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.DBFieldLookupFlagRatingCurve, "");

            // OLETHYD and ORIFHYD only get names here. Unlike CONHYD or WEIRHYD, no fields are
            // added to them in this method.
            m_oTableInfo[(int)HaConst.HaTableID.OletType].m_sName = "OLETHYD";

            m_oTableInfo[(int)HaConst.HaTableID.OrifType].m_sName = "ORIFHYD";

            // ORIFICE follows the shared feature-table layout with seven identity columns,
            // association 40 and the default description "New Orifice".
            HnTableInfo xOrifice = m_oTableInfo[(int)HaConst.HaTableID.Orifice];
            xOrifice.m_sName = "ORIFICE";
            xOrifice.m_sTitle = "Orifice Information";
            xOrifice.m_nTotalFields = 7;
            xOrifice.m_nReservedFields = 7;
            xOrifice.m_nIDType = (int)HaConst.HaFeatureType.Orifice; // FeatureClass ID
            xOrifice.m_nAssocTable = 40;
            xOrifice.m_bUniqueID = true;
            xOrifice.m_bFieldEdTable = true;
            xOrifice.m_nDescriptField = (int)HaConst.OrificeTableKwd.FLD_DESCRIP;
            xOrifice.Add("ID", "ID", (int)DBConst.XDBFieldType.type_string, 20, 0, "");
            xOrifice.Add("DESCRIPT", Resource.STR_Description, (int)DBConst.XDBFieldType.type_string, 60, 0, "New Orifice");
            xOrifice.Add("TAG", "Tag", (int)DBConst.XDBFieldType.type_string, 60, 0, "");
            xOrifice.Add("YR_INST", Resource.STR_Installation_Year, (int)DBConst.XDBFieldType.type_integer);
            xOrifice.Add("YR_RETIRE", Resource.STR_Retirement_Year, (int)DBConst.XDBFieldType.type_integer);
            xOrifice.Add("ZONE", Resource.STR_Zone, (int)DBConst.XDBFieldType.type_string, 32, 0, "");
            xOrifice.Add("PHASE", Resource.STR_Phase, (int)DBConst.XDBFieldType.type_integer);

            // OUTFALL fills the Ofall slot. Its feature type is the member spelled ofall, and its
            // default description is "New Outfall".
            HnTableInfo xOutfall = m_oTableInfo[(int)HaConst.HaTableID.Ofall];
            xOutfall.m_sName = "OUTFALL";
            xOutfall.m_sTitle = "Outfall Information";
            xOutfall.m_nTotalFields = 7;
            xOutfall.m_nReservedFields = 7;
            xOutfall.m_nIDType = (int)HaConst.HaFeatureType.ofall; // FeatureClass ID
            xOutfall.m_nAssocTable = 40;
            xOutfall.m_bUniqueID = true;
            xOutfall.m_bFieldEdTable = true;
            xOutfall.m_nDescriptField = (int)HaConst.OfallTableKwd.FLD_DESCRIP;
            xOutfall.Add("ID", "ID", (int)DBConst.XDBFieldType.type_string, 20, 0, "");
            xOutfall.Add("DESCRIPT", Resource.STR_Description, (int)DBConst.XDBFieldType.type_string, 60, 0, "New Outfall");
            xOutfall.Add("TAG", "Tag", (int)DBConst.XDBFieldType.type_string, 60, 0, "");
            xOutfall.Add("YR_INST", Resource.STR_Installation_Year, (int)DBConst.XDBFieldType.type_integer);
            xOutfall.Add("YR_RETIRE", Resource.STR_Retirement_Year, (int)DBConst.XDBFieldType.type_integer);
            xOutfall.Add("ZONE", Resource.STR_Zone, (int)DBConst.XDBFieldType.type_string, 32, 0, "");
            xOutfall.Add("PHASE", Resource.STR_Phase, (int)DBConst.XDBFieldType.type_integer);

            // OUTLET uses the same seven identity columns, OutLetTableKwd for its description
            // field and "New Outlet" as the default description.
            HnTableInfo xOulet = m_oTableInfo[(int)HaConst.HaTableID.Outlet];
            xOulet.m_sName = "OUTLET";
            xOulet.m_sTitle = "Outfall Information";
            xOulet.m_nTotalFields = 7;
            xOulet.m_nReservedFields = 7;
            xOulet.m_nIDType = (int)HaConst.HaFeatureType.Outlet; // FeatureClass ID
            xOulet.m_nAssocTable = 40;
            xOulet.m_bUniqueID = true;
            xOulet.m_bFieldEdTable = true;
            xOulet.m_nDescriptField = (int)HaConst.OutLetTableKwd.FLD_DESCRIP;
            xOulet.Add("ID", "ID", (int)DBConst.XDBFieldType.type_string, 20, 0, "");
            xOulet.Add("DESCRIPT", Resource.STR_Description, (int)DBConst.XDBFieldType.type_string, 60, 0, "New Outlet");
            xOulet.Add("TAG", "Tag", (int)DBConst.XDBFieldType.type_string, 60, 0, "");
            xOulet.Add("YR_INST", Resource.STR_Installation_Year, (int)DBConst.XDBFieldType.type_integer);
            xOulet.Add("YR_RETIRE", Resource.STR_Retirement_Year, (int)DBConst.XDBFieldType.type_integer);
            xOulet.Add("ZONE", Resource.STR_Zone, (int)DBConst.XDBFieldType.type_string, 32, 0, "");
            xOulet.Add("PHASE", Resource.STR_Phase, (int)DBConst.XDBFieldType.type_integer);

            m_oTableInfo[(int)HaConst.HaTableID.Pollutnt].m_sName = "POLLUTNT";

            // RAINGAGE is the one feature table that holds its model data itself. It has seven
            // identity columns plus ten parameter fields, 17 in all, matching both counts. Its
            // m_nAssocTable points back at its own Raingage slot.
            HnTableInfo xRGage = m_oTableInfo[(int)HaConst.HaTableID.Raingage];
            xRGage.m_sName = "RAINGAGE";
            xRGage.m_sTitle = "Raingage Information";
            xRGage.m_nTotalFields = 17;
            xRGage.m_nReservedFields = 17;
            xRGage.m_nIDType = (int)HaConst.HaFeatureType.raingage; // FeatureClass ID
            xRGage.m_nAssocTable = (int)HaConst.HaTableID.Raingage;
            xRGage.m_bUniqueID = true;
            xRGage.m_bFieldEdTable = true;
            xRGage.m_nDescriptField = (int)HaConst.RainGageTableKwd.FLD_DESCRIP;
            xRGage.Add("ID", "ID", (int)DBConst.XDBFieldType.type_string, 20, 0, "");
            xRGage.Add("DESCRIPT", Resource.STR_Description, (int)DBConst.XDBFieldType.type_string, 60, 0, "New Raingage");
            xRGage.Add("TAG", "Tag", (int)DBConst.XDBFieldType.type_string, 60, 0, "");
            xRGage.Add("YR_INST", Resource.STR_Installation_Year, (int)DBConst.XDBFieldType.type_integer);
            xRGage.Add("YR_RETIRE", Resource.STR_Retirement_Year, (int)DBConst.XDBFieldType.type_integer);
            xRGage.Add("ZONE", Resource.STR_Zone, (int)DBConst.XDBFieldType.type_string, 32, 0, "");
            xRGage.Add("PHASE", Resource.STR_Phase, (int)DBConst.XDBFieldType.type_integer);

            // Calls to Add3 follow the Add calls on the same table object, so fields are appended
            // after the identity columns. Each one carries a description text.
            xRGage.Add3("X", "X Coordinate", DBConst.XDBFieldType.type_double, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "Map x coordinate");
            xRGage.Add3("Y", "Y Coordinate", DBConst.XDBFieldType.type_double, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "Map y coordinate");
            // The field name is spelled FROMAT, and the list comes from GetRainFormateTag.
            // Name-based lookups must use this spelling.
            xRGage.Add3("FROMAT", "Data Format", DBConst.XDBFieldType.type_int, 4, 0, "0", -1, true, oDataType.GetRainFormateTag(), -1, DBConst.DBFieldLookUpFlag.cfg_rtInList, "Format of rainfall data");
            // INTERVAL is kept as a 20-character string, not a number, and has no lookup.
            xRGage.Add3("INTERVAL", "Time Interval", DBConst.XDBFieldType.type_string, 20, 0, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "Rainfall measurement interval");
            // SCF defaults to "1". Most other double fields in this method default to "".
            xRGage.Add3("SCF", "Snow Catch Factor", DBConst.XDBFieldType.type_double, 20, 9, "1", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "Snow catch correction factor");
            // DATA_TYPE and UNIT are coded choice fields defaulting to "0". Their lists come from
            // GetRainDataSource and GetRainUnit.
            xRGage.Add3("DATA_TYPE", "Data Source", DBConst.XDBFieldType.type_int, 4, 0, "0", -1, true, oDataType.GetRainDataSource(), -1, DBConst.DBFieldLookUpFlag.cfg_rtInList, "Source of rainfall data");
            // FILENAME is the widest field in this method, at 254 characters.
            xRGage.Add3("FILENAME", "File Name", DBConst.XDBFieldType.type_string, 254, 0, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "Name of rainfall data file");
            xRGage.Add3("STATION", "Station No.", DBConst.XDBFieldType.type_string, 32, 0, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "Station ID");
            xRGage.Add3("UNIT", "Rain Units", DBConst.XDBFieldType.type_int, 4, 0, "0", -1, true, oDataType.GetRainUnit(), -1, DBConst.DBFieldLookUpFlag.cfg_rtInList, "Units of rainfall data");
            // TIMESERIES is a string whose lookup comes from the time-series flag, the same one
            // OFALLHYD's STAGESERIE uses.
            xRGage.Add3("TIMESERIES", "Time Series", DBConst.XDBFieldType.type_string, 20, 0, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.DBFieldLookUpFlagTimeSeries, "ID of rainfall time series");

            // RDII only gets its stored name.
            m_oTableInfo[(int)HaConst.HaTableID.Rdii].m_sName = "RDII";

            // STORAGE follows the feature-table layout with "New Storage" as the default
            // description. Like SUBCATCH, its association is 51 rather than 40.
            HnTableInfo xStory = m_oTableInfo[(int)HaConst.HaTableID.Storage];
            xStory.m_sName = "STORAGE";
            xStory.m_sTitle = "Storage Information";
            xStory.m_nTotalFields = 7;
            xStory.m_nReservedFields = 7;
            xStory.m_nIDType = (int)HaConst.HaFeatureType.Storage; // FeatureClass ID
            xStory.m_nAssocTable = 51;
            xStory.m_bUniqueID = true;
            xStory.m_bFieldEdTable = true;
            xStory.m_nDescriptField = (int)HaConst.StorageTableKwd.FLD_DESCRIP;
            xStory.Add("ID", "ID", (int)DBConst.XDBFieldType.type_string, 20, 0, "");
            xStory.Add("DESCRIPT", Resource.STR_Description, (int)DBConst.XDBFieldType.type_string, 60, 0, "New Storage");
            xStory.Add("TAG", "Tag", (int)DBConst.XDBFieldType.type_string, 60, 0, "");
            xStory.Add("YR_INST", Resource.STR_Installation_Year, (int)DBConst.XDBFieldType.type_integer);
            xStory.Add("YR_RETIRE", Resource.STR_Retirement_Year, (int)DBConst.XDBFieldType.type_integer);
            xStory.Add("ZONE", Resource.STR_Zone, (int)DBConst.XDBFieldType.type_string, 32, 0, "");
            xStory.Add("PHASE", Resource.STR_Phase, (int)DBConst.XDBFieldType.type_integer);

            // STORHYD holds storage parameters and is tied to STORAGE. Its 16 Add3 calls match the
            // counts.
            HnTableInfo xStoryH = m_oTableInfo[(int)HaConst.HaTableID.StorHyd];
            xStoryH.m_nTotalFields = 16;
            xStoryH.m_nReservedFields = 16;
            xStoryH.m_bUniqueID = true;
            xStoryH.m_nAssocTable = (int)HaConst.HaTableID.Storage; //table is associated with Storage
            xStoryH.m_sName = "STORHYD";
            xStoryH.m_sTitle = "Storage Modeling";
            // This ID call passes only name, display name, type and length, so decimals, default
            // and everything after come from Add3's defaults.
            xStoryH.Add3("ID", "ID", DBConst.XDBFieldType.type_string, 20);
            xStoryH.Add3("INV_ELEV", "Invert El.", DBConst.XDBFieldType.type_double, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "", 6);
            xStoryH.Add3("MAX_DEPTH", "Maximum Depth", DBConst.XDBFieldType.type_double, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "", 2);
            xStoryH.Add3("INIT_DEPTH", "Init. Depth", DBConst.XDBFieldType.type_double, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "", 2);
            // The int SHAPE_TYPE is shown as "Shape Curve" and picks a code from
            // GetStorageShapeCurveTag. The separate CURVE string below names the curve through the
            // storage-curve lookup flag.
            xStoryH.Add3("SHAPE_TYPE", "Shape Curve", DBConst.XDBFieldType.type_int, 4, 0, "0", -1, true, oDataType.GetStorageShapeCurveTag(), -1, DBConst.DBFieldLookUpFlag.cfg_rtInList, "");
            xStoryH.Add3("CURVE", "Curve", DBConst.XDBFieldType.type_string, 20, 0, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.DBFieldLookupFlagStorageCurve, "");
            // COEFF, EXPONENT and CONSTANT are plain doubles with no default and no last argument.
            xStoryH.Add3("COEFF", "Coefficient", DBConst.XDBFieldType.type_double, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "");
            xStoryH.Add3("EXPONENT", "Exponent", DBConst.XDBFieldType.type_double, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "");
            xStoryH.Add3("CONSTANT", "Constant", DBConst.XDBFieldType.type_double, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "");
            xStoryH.Add3("POND_AREA", "Ponded Area", DBConst.XDBFieldType.type_double, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "", 16);
            xStoryH.Add3("EVAP_FACTR", "Evap. Factor", DBConst.XDBFieldType.type_double, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "");
            // USE_INFIL is a bool defaulting to "". The three GA_ fields after it are plain
            // doubles.
            xStoryH.Add3("USE_INFIL", "Infiltration", DBConst.XDBFieldType.type_bool, 1, 0, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "");
            xStoryH.Add3("GA_SUCTION", "Suction Head", DBConst.XDBFieldType.type_double, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "");
            xStoryH.Add3("GA_CONDUCT", "Conductivity", DBConst.XDBFieldType.type_double, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "");
            xStoryH.Add3("GA_INITDEF", "Initial Deficit", DBConst.XDBFieldType.type_double, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "");
            xStoryH.Add3("SPLS_RATE", "Seepage Loss Rate", DBConst.XDBFieldType.type_double, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "");

            // SUBHYD holds subcatchment parameters and is tied to the Subcatch slot filled just
            // below. Its 31 Add3 calls match the counts.
            HnTableInfo xSubcH = m_oTableInfo[(int)HaConst.HaTableID.Subhyd];
            xSubcH.m_nTotalFields = 31;
            xSubcH.m_nReservedFields = 31;
            xSubcH.m_bUniqueID = true;
            xSubcH.m_nAssocTable = (int)HaConst.HaTableID.Subcatch;
            xSubcH.m_sName = "SUBHYD";
            xSubcH.m_sTitle = "Subcatchment Modeling";
            xSubcH.Add3("ID", "ID", DBConst.XDBFieldType.type_string, 20, 0, "");
            // RAINGAGE uses the raingage lookup flag. OUTLET, on the next line, is a plain string
            // with cfg_rtNone, so it has no lookup.
            xSubcH.Add3("RAINGAGE", "Raingage", DBConst.XDBFieldType.type_string, 20, 0, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.DBFieldLookUpFlagRaingage, "");
            xSubcH.Add3("OUTLET", "Outlet", DBConst.XDBFieldType.type_string, 20, 0, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "");
            // AREA passes 15 and WIDTH 25. LENGTH and CNTR_DIST also pass 25, and IMPERV_S and
            // PERV_S pass 18.
            xSubcH.Add3("AREA", "Area", DBConst.XDBFieldType.type_double, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "", 15);
            xSubcH.Add3("IMPERV", "% Imperv", DBConst.XDBFieldType.type_double, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "");
            xSubcH.Add3("WIDTH", "Width", DBConst.XDBFieldType.type_double, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "", 25);
            xSubcH.Add3("SLOPE", "% Slope", DBConst.XDBFieldType.type_double, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "");
            xSubcH.Add3("CURB_LEN", "Curb Length ", DBConst.XDBFieldType.type_double, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "");
            // SNOWPACK is a 32-character string looked up through the snow-pack flag.
            xSubcH.Add3("SNOWPACK", "Snow Pack", DBConst.XDBFieldType.type_string, 32, 0, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.DBFieldLookUpFlagSnowPack, "");
            xSubcH.Add3("IMPERV_N", "N-Imperv", DBConst.XDBFieldType.type_double, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "");
            xSubcH.Add3("PERV_N", "N_Perv", DBConst.XDBFieldType.type_double, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "");
            xSubcH.Add3("IMPERV_S", "Dstore-Imperv", DBConst.XDBFieldType.type_double, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "", 18);
            xSubcH.Add3("PERV_S", "Dstore-Perv", DBConst.XDBFieldType.type_double, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "", 18);
            xSubcH.Add3("PCT_ZERO", "% Zero-Imperv", DBConst.XDBFieldType.type_double, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "");
            // ROUTE_TO is a coded choice from GetSubcatchRouteToType, defaulting to "0".
            xSubcH.Add3("ROUTE_TO", "Route To", DBConst.XDBFieldType.type_int, 4, 0, "0", -1, true, oDataType.GetSubcatchRouteToType(), -1, DBConst.DBFieldLookUpFlag.cfg_rtInList, "");
            xSubcH.Add3("PCT_ROUTED", "% Routed", DBConst.XDBFieldType.type_double, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "");
            xSubcH.Add3("LENGTH", "Length", DBConst.XDBFieldType.type_double, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "", 25);
            xSubcH.Add3("CNTR_DIST", "Centroid Distance", DBConst.XDBFieldType.type_double, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "", 25);
            xSubcH.Add3("NRCS_CN", "Curve Number", DBConst.XDBFieldType.type_double, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "");
            // The DCIA list starts with a tab. The string is "<tab>1: Level 1<tab>2: Level
            // 2<tab>3: Level 3", so splitting on tabs gives four entries, the first of them empty.
            // The default is "0".
            xSubcH.Add3("DCIA_LEVEL", "DCIA Level", DBConst.XDBFieldType.type_int, 4, 0, "0", -1, true, System.Convert.ToString(Strings.Chr(9)) + "1: Level 1" + System.Convert.ToString(Strings.Chr(9)) + "2: Level 2" + System.Convert.ToString(Strings.Chr(9)) + "3: Level 3", -1, DBConst.DBFieldLookUpFlag.cfg_rtInList, "");
            xSubcH.Add3("CIA_RATIO", "CIA Fraction", DBConst.XDBFieldType.type_double, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "");
            xSubcH.Add3("RPA_RATIO", "RPA Fraction", DBConst.XDBFieldType.type_double, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "");
            // TC passes 41, WQCV 12, WQCV_TIME 40 and DEP_STOR 12 as the last argument.
            xSubcH.Add3("TC", "Time of Concentration", DBConst.XDBFieldType.type_double, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "", 41);
            xSubcH.Add3("WQCV", "WQCV", DBConst.XDBFieldType.type_double, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "", 12);
            xSubcH.Add3("WQCV_TIME", "D Time", DBConst.XDBFieldType.type_double, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "", 40);
            xSubcH.Add3("RNFF_COEFF", "Runoff Coefficient", DBConst.XDBFieldType.type_double, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "");
            xSubcH.Add3("STOR_COEFF", "Storage Coefficient", DBConst.XDBFieldType.type_double, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "");
            xSubcH.Add3("EMPI_COEFF", "Empirical Coefficient", DBConst.XDBFieldType.type_double, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "");
            xSubcH.Add3("CNVY_FCTR", "Conveyance Factor", DBConst.XDBFieldType.type_double, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "");
            // INFIL_MDL is a coded choice from GetSubcatchInfiltrationModel, defaulting to "0".
            xSubcH.Add3("INFIL_MDL", "Infiltration Model", DBConst.XDBFieldType.type_int, 4, 0, "0", -1, true, oDataType.GetSubcatchInfiltrationModel(), -1, DBConst.DBFieldLookUpFlag.cfg_rtInList, "");
            // DEP_STOR is one of the few double fields with a non-empty default, "0".
            xSubcH.Add3("DEP_STOR", "Depression Storage", DBConst.XDBFieldType.type_double, 20, 9, "0", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "", 12);

            // SUBCATCH has five identity columns instead of seven, because YR_INST and YR_RETIRE
            // are left out. Its counts are 5 to match.
            HnTableInfo xSubc = m_oTableInfo[(int)HaConst.HaTableID.Subcatch];
            xSubc.m_sName = "SUBCATCH";
            xSubc.m_sTitle = "Subcatchment Information";
            xSubc.m_nTotalFields = 5;
            xSubc.m_nReservedFields = 5;
            xSubc.m_nIDType = (int)HaConst.HaFeatureType.Subcatch; // FeatureClass ID
            xSubc.m_nAssocTable = 51;
            xSubc.m_bUniqueID = true;
            xSubc.m_bFieldEdTable = true;
            xSubc.m_nDescriptField = (int)HaConst.SubcatchTableKwd.FLD_DESCRIP;
            xSubc.Add("ID", "ID", (int)DBConst.XDBFieldType.type_string, 20, 0, "");
            xSubc.Add("DESCRIPT", Resource.STR_Description, (int)DBConst.XDBFieldType.type_string, 60, 0, "New Subcatchment");
            xSubc.Add("TAG", "Tag", (int)DBConst.XDBFieldType.type_string, 60, 0, "");
            xSubc.Add("ZONE", Resource.STR_Zone, (int)DBConst.XDBFieldType.type_string, 32, 0, "");
            xSubc.Add("PHASE", Resource.STR_Phase, (int)DBConst.XDBFieldType.type_integer);

            // TIMEDATA, TIMESERI, TRANSECT and WASHOFF only get stored names. "TIMESERI" is
            // shortened from the enum member TimeSeries.
            m_oTableInfo[(int)HaConst.HaTableID.Timedata].m_sName = "TIMEDATA";

            m_oTableInfo[(int)HaConst.HaTableID.TimeSeries].m_sName = "TIMESERI";

            m_oTableInfo[(int)HaConst.HaTableID.Transect].m_sName = "TRANSECT";

            m_oTableInfo[(int)HaConst.HaTableID.Washoff].m_sName = "WASHOFF";

            // WEIR follows the seven-column feature-table layout with association 40 and "New
            // Weir" as the default description. Its description field comes from the enum spelled
            // WierTableKwd.
            HnTableInfo xWeir = m_oTableInfo[(int)HaConst.HaTableID.Weir];
            xWeir.m_sName = "WEIR";
            xWeir.m_sTitle = "Weir Information";
            xWeir.m_nTotalFields = 7;
            xWeir.m_nReservedFields = 7;
            xWeir.m_nIDType = (int)HaConst.HaFeatureType.Weir; // FeatureClass ID
            xWeir.m_nAssocTable = 40;
            xWeir.m_bUniqueID = true;
            xWeir.m_bFieldEdTable = true;
            xWeir.m_nDescriptField = (int)HaConst.WierTableKwd.FLD_DESCRIP;
            xWeir.Add("ID", "ID", (int)DBConst.XDBFieldType.type_string, 20, 0, "");
            xWeir.Add("DESCRIPT", Resource.STR_Description, (int)DBConst.XDBFieldType.type_string, 60, 0, "New Weir");
            xWeir.Add("TAG", "Tag", (int)DBConst.XDBFieldType.type_string, 60, 0, "");
            xWeir.Add("YR_INST", Resource.STR_Installation_Year, (int)DBConst.XDBFieldType.type_integer);
            xWeir.Add("YR_RETIRE", Resource.STR_Retirement_Year, (int)DBConst.XDBFieldType.type_integer);
            xWeir.Add("ZONE", Resource.STR_Zone, (int)DBConst.XDBFieldType.type_string, 32, 0, "");
            xWeir.Add("PHASE", Resource.STR_Phase, (int)DBConst.XDBFieldType.type_integer);

            // WEIRHYD holds weir parameters and links to the Weir slot. Its 11 Add3 calls match
            // the counts.
            HnTableInfo xWeirH = m_oTableInfo[(int)HaConst.HaTableID.WeirHyd];
            xWeirH.m_nTotalFields = 11;
            xWeirH.m_nReservedFields = 11;
            xWeirH.m_bUniqueID = true;
            xWeirH.m_nAssocTable = (int)HaConst.HaTableID.Weir; //table is associated with weir
            xWeirH.m_sName = "WEIRHYD";
            xWeirH.m_sTitle = "Weir Modeling";
            xWeirH.Add3("ID", "ID", DBConst.XDBFieldType.type_string, 20, 0, "");
            // The weir TYPE list comes from GetWeirTypeTag and defaults to "0".
            xWeirH.Add3("TYPE", "Type", DBConst.XDBFieldType.type_int, 4, 0, "0", -1, true, oDataType.GetWeirTypeTag(), -1, DBConst.DBFieldLookUpFlag.cfg_rtInList);
            // Height is the only mixed-case field name in this method. It and LENGTH both default
            // to "1". Height and CREST_HEIG pass 4 as the last argument.
            xWeirH.Add3("Height", "Height", DBConst.XDBFieldType.type_double, 20, 9, "1", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "", 4);
            xWeirH.Add3("LENGTH", "Length", DBConst.XDBFieldType.type_double, 20, 9, "1", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "", 7);
            xWeirH.Add3("SIDE_SLOPE", "Side Slope", DBConst.XDBFieldType.type_double, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "");
            xWeirH.Add3("CREST_HEIG", "Crest Height", DBConst.XDBFieldType.type_double, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "", 4);
            // CD and CD_TRAPEZD pass 0 as the last argument, like CONHYD's flow fields.
            xWeirH.Add3("CD", "Discharge Coeff.", DBConst.XDBFieldType.type_double, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "", 0);
            xWeirH.Add3("FLAP_GATE", "Flap Gate", DBConst.XDBFieldType.type_bool, 1, 0, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "");
            // END_CONTR is an int with default "0" but no list. Its in-list flag is false, so any
            // integer is accepted.
            xWeirH.Add3("END_CONTR", "End Contractions ", DBConst.XDBFieldType.type_int, 11, 0, "0", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "");
            xWeirH.Add3("CD_TRAPEZD", "End Coeff.", DBConst.XDBFieldType.type_double, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "", 0);
            // OPEN_TOP closes the table, making it field 11 of 11.
            xWeirH.Add3("OPEN_TOP", "Open Top", DBConst.XDBFieldType.type_bool, 1, 0, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.cfg_rtNone, "");

            // XSECTION only gets its stored name.
            m_oTableInfo[(int)HaConst.HaTableID.XSection].m_sName = "XSECTION";

            //----------- Result Table

            m_oTableInfo[(int)HaConst.HaTableID.Loading].m_sName = "LOADING";

            // From here to the end, each slot only receives its stored m_sName, and nothing else
            // about these tables is set in this method.
            m_oTableInfo[(int)HaConst.HaTableID.Soil].m_sName = "SOIL";

            // NODECAL and LINKCAL split the same kind of table by node and by link.
            m_oTableInfo[(int)HaConst.HaTableID.NodeCal].m_sName = "NODECAL";

            m_oTableInfo[(int)HaConst.HaTableID.LinkCal].m_sName = "LINKCAL";

            // The LinkCtrl member is stored under the shorter name "LKCTRL".
            m_oTableInfo[(int)HaConst.HaTableID.LinkCtrl].m_sName = "LKCTRL";

            m_oTableInfo[(int)HaConst.HaTableID.LkStatus].m_sName = "LKSTATUS";

            // CLIMATE, TREATMNT and SNOWPACK are named next to the result tables but, like every
            // slot in this part, receive nothing beyond the name.
            m_oTableInfo[(int)HaConst.HaTableID.Climate].m_sName = "CLIMATE";

            m_oTableInfo[(int)HaConst.HaTableID.Treatmnt].m_sName = "TREATMNT";

            m_oTableInfo[(int)HaConst.HaTableID.Snowpack].m_sName = "SNOWPACK";

            // The *OUT names pair each element kind with its own slot: outfall, divider, storage,
            // subcatchment, conduit, orifice, weir and outlet.
            m_oTableInfo[(int)HaConst.HaTableID.OfallResult].m_sName = "OFALLOUT";

            m_oTableInfo[(int)HaConst.HaTableID.DivResult].m_sName = "DIVOUT";

            m_oTableInfo[(int)HaConst.HaTableID.StorResult].m_sName = "STOROUT";

            // SubResult is stored as "SUBOUT" and ConResult as "CONOUT". Each name is shortened
            // from its member rather than derived from it.
            m_oTableInfo[(int)HaConst.HaTableID.SubResult].m_sName = "SUBOUT";

            m_oTableInfo[(int)HaConst.HaTableID.ConResult].m_sName = "CONOUT";

            m_oTableInfo[(int)HaConst.HaTableID.OriResult].m_sName = "ORIOUT";

            m_oTableInfo[(int)HaConst.HaTableID.WeirResult].m_sName = "WEIROUT";

            m_oTableInfo[(int)HaConst.HaTableID.OletResult].m_sName = "OLETOUT";

            // POLYGON and TRANDATA are name-only slots.
            m_oTableInfo[(int)HaConst.HaTableID.Polygon].m_sName = "POLYGON";

            m_oTableInfo[(int)HaConst.HaTableID.TranData].m_sName = "TRANDATA";

            // The stored names for the rule slots differ from their members: RuLActT maps to
            // "RULKACTT" and BulkActt to "BULKACTF". Code that finds a table by name must use
            // these strings.
            m_oTableInfo[(int)HaConst.HaTableID.RuLogic].m_sName = "RULOGIC";

            m_oTableInfo[(int)HaConst.HaTableID.RuLActT].m_sName = "RULKACTT";

            m_oTableInfo[(int)HaConst.HaTableID.BulkActt].m_sName = "BULKACTF";

            // DWFSET, CONQUAL and FDMDATA only get stored names.
            m_oTableInfo[(int)HaConst.HaTableID.DwfSet].m_sName = "DWFSET";

            m_oTableInfo[(int)HaConst.HaTableID.ConQual].m_sName = "CONQUAL";

            m_oTableInfo[(int)HaConst.HaTableID.Fdmdata].m_sName = "FDMDATA";

            // JctNote is stored as "NODENOTE" and CondNote as "LINKNOTE", so these names follow
            // node and link rather than the member names.
            m_oTableInfo[(int)HaConst.HaTableID.JctNote].m_sName = "NODENOTE";

            m_oTableInfo[(int)HaConst.HaTableID.CondNote].m_sName = "LINKNOTE";

            // SubLIDArea maps to "SUBLID", and LIDCtrl to "LIDCTRL".
            m_oTableInfo[(int)HaConst.HaTableID.SubLIDArea].m_sName = "SUBLID";

            m_oTableInfo[(int)HaConst.HaTableID.LIDCtrl].m_sName = "LIDCTRL";

            // The Inlet slot is stored as "INLETHYD", but unlike the other *HYD tables it gets no
            // fields here.
            m_oTableInfo[(int)HaConst.HaTableID.Inlet].m_sName = "INLETHYD";

            // No step above can report a failure, so the method returns true in every case, and
            // its result says nothing about which slots were filled.
            return true;
        }
        #endregion
    }
}
