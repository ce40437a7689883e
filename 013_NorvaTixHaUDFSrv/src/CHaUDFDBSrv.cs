/*
 * Builds and holds the schema descriptions of fifteen database tables: attribute tables for pipes,
 * hydrants and valves, their inspection tables, a run table, a sequence table, and several tables
 * that get only a name. Each description is an HnTableInfo stored in a 1016-slot array at the
 * index equal to its table code, 1001 to 1015. The codes of UDFTableInfo therefore index the array
 * directly, and slots 0 to 1000 stay null. Init must run before TableInfo is read, because until
 * then every slot is null. Reset resets each live entry and clears its slot, and Init can then
 * build them again.
 */
using Obvebex.DataAccess;
using ZentaRio.Common;
using NorvaTix.HaUDFSrv.Properties;

namespace NorvaTix.HaUDFSrv
{
    /// <summary>
    /// Table definitions of the UDF database.
    /// </summary>
    public class CHaUDFDBSrv
    {
        /// <summary>
        /// Codes of the fifteen tables, 1001 to 1015. Each value is also that table's slot in
        /// m_oTableInfo, so casting a value to int gives the argument TableInfo expects.
        /// </summary>
        public enum UDFTableInfo
        {
            /// <summary>
            /// Not a table. Passed to TableInfo, this value would be a negative array index and
            /// would throw IndexOutOfRangeException.
            /// </summary>
            TableInfoInvalid = -1,
            /// <summary>
            /// Init gives this table seven fields, and it is the only table given an m_nAssocTable
            /// value.
            /// </summary>
            TableInfoUDFPipe = 1001,
            TableInfoUDFHydr = 1002,
            TableInfoUDFValve = 1003,
            /// <summary>
            /// Codes 1004 to 1006 are the inspection tables. Each starts with ID, followed by
            /// INPCT_DATE and INPCT_TIME, which are stored as 20-character strings rather than date
            /// fields.
            /// </summary>
            TableInfoISPPipe = 1004,
            TableInfoISPHydr = 1005,
            TableInfoISPValve = 1006,
            /// <summary>
            /// Codes 1007 and 1008 get only a name in Init, with no field list and no counts.
            /// </summary>
            TableInfoSeqHydr = 1007,
            TableInfoSEQValve = 1008,
            /// <summary>
            /// Init builds the fifteen fields of this table after it has built table 1010.
            /// </summary>
            TableInfoUDFRun = 1009,
            /// <summary>
            /// The largest table: Init adds 44 fields to it with Add, which carries no per-field
            /// description.
            /// </summary>
            TableInfoUDFSeq = 1010,
            /// <summary>
            /// Codes 1011 to 1015 each get only a name in Init.
            /// </summary>
            TableInfoCloseVlv = 1011,
            TableInfoPiStatus = 1012,
            TableInfoOutNode = 1013,
            TableInfoOutLink = 1014,
            /// <summary>
            /// The highest code. m_oTableInfo has 1016 slots, which makes this value its last valid
            /// index.
            /// </summary>
            TableInfoFireNode = 1015
        }

        /// <summary>
        /// Kinds of asset data the import reads, in the order of the import buttons.
        /// </summary>
        public enum AssetType
        {
            /// <summary>
            /// These numbers are positions, not table codes; unlike UDFTableInfo values, they are
            /// never used to index m_oTableInfo.
            /// </summary>
            TypeHydrant = 0,
            TypeValve = 1,
            TypePipe = 2
        }

        /// <summary>
        /// Number of table slots that Init fills and Reset clears, counted from 1001, so both loops
        /// run from 1001 to TOTAL_TABLE + 1000 = 1015. Init also uses it as the field count of
        /// table 1009, which receives exactly fifteen fields.
        /// </summary>
        private const int TOTAL_TABLE = 15;
        /// <summary>
        /// Indexed by table code, so only slots 1001 to 1015 are ever set. The array reference is
        /// readonly, but its slots are replaced by Init and set to null by Reset.
        /// </summary>
        private readonly HnTableInfo[] m_oTableInfo = new HnTableInfo[1016];

        /// <summary>
        /// Returns the description stored for a table code, for example
        /// (int)UDFTableInfo.TableInfoUDFHydr, which is 1002. It returns null for codes 0 to 1000,
        /// before Init, and after Reset. A negative code, or one above 1015, throws
        /// IndexOutOfRangeException. Callers receive the stored object itself, so any change they
        /// make is seen by every later reader until the next Init.
        /// </summary>
        public HnTableInfo TableInfo(int nTableInfo)
        {
            return m_oTableInfo[nTableInfo];
        }

        /// <summary>
        /// Releases all table descriptions. Each non-null slot from 1001 to 1015 has its own Reset
        /// called and is then set to null, so TableInfo returns null for every code until Init runs
        /// again.
        /// </summary>
        public void Reset()
        {
            for (var i = 1001; i <= TOTAL_TABLE + 1000; i++)
            {
                // Skipping empty slots lets Reset run before Init, or twice in a row, without a
                // NullReferenceException.
                if (m_oTableInfo[i] == null)
                {
                    continue;
                }

                // The object is reset while the slot still holds it. A caller that kept the
                // reference from TableInfo is left holding this reset instance.
                m_oTableInfo[i].Reset();
                m_oTableInfo[i] = null;
            }
        }

        /// <summary>
        /// Creates all fifteen table descriptions and then configures them; nothing here returns
        /// false. Slots are overwritten with new objects without calling Reset on any existing
        /// ones, so call Reset first if the old objects must be reset. Table 1010 is configured
        /// before 1009.
        /// </summary>
        public bool Init()
        {
            // Every slot from 1001 to 1015 gets an object first, so the name-only tables near the
            // end can be indexed without a null check.
            for (var i = 1001; i <= TOTAL_TABLE + 1000; i++)
            {
                m_oTableInfo[i] = new HnTableInfo();
            }

            // 1001 - UDFPIPE
            var udfPipe = m_oTableInfo[1001];
            // m_nTotalFields and m_nReservedFields are both set to the number of field calls that
            // follow, seven here. Every table built with fields below keeps these two values equal
            // to its own field count.
            udfPipe.m_nTotalFields = 7;
            udfPipe.m_nReservedFields = 7;
            // Only table 1001 sets m_nAssocTable. Its value, 40, lies outside this class's table
            // codes, which start at 1001.
            udfPipe.m_nAssocTable = 40;
            // m_bUniqueID is set to true on every table that is given fields. The name-only tables
            // keep whatever a new HnTableInfo holds.
            udfPipe.m_bUniqueID = true;
            // m_nDescriptField is set to 2 only on the three attribute tables, 1001 to 1003. The
            // inspection, run and sequence tables leave it at its default.
            udfPipe.m_nDescriptField = 2;
            udfPipe.m_sName = "UDFPIPE";
            udfPipe.m_sTitle = Properties.Resources.STR_PIPE_UDF_INFORMATION;
            // Add3 takes, in order: field name, caption, field type, width, decimals, default
            // value as text, -1, a flag, a tab-separated code list, 0 or -1, a lookup flag,
            // description text and a final -1. Here ID is a 32-character string with no default
            // and no code list.
            udfPipe.Add3("ID", "ID", DBConst.XDBFieldType.ftString, 32, 0, "", -1, false, "", -1,
                         DBConst.DBFieldLookUpFlag.lfNone, Properties.Resources.STR_PIPE_ID, -1);
            udfPipe.Add3("TAG", "Tag", DBConst.XDBFieldType.ftString, 32, 0, "", -1, false, "", -1,
                         DBConst.DBFieldLookUpFlag.lfNone, Properties.Resources.STR_CATEGORY_OR_CLASSIFICATION, -1);
            udfPipe.Add3("STREET", Properties.Resources.STR_STREET, DBConst.XDBFieldType.ftString, 60, 0, "", -1,
                         false, "", -1, DBConst.DBFieldLookUpFlag.lfNone, Properties.Resources.STR_STREET_NAME, -1);
            // Coded integer fields pass true for the flag, a tab-separated list of "code: label"
            // entries, 0 in the next position, and lfUser. Here 0 means Public and 1 means
            // Private, and the default text "0" selects Public. The description is a literal, not
            // a resource.
            udfPipe.Add3("OWNER", Properties.Resources.STR_OWNER, DBConst.XDBFieldType.ftInteger, 4, 0,
                         0.ToString(), -1, true, "0: Public\t1: Private",
                         0, DBConst.DBFieldLookUpFlag.lfUser, "Pipe's ownership", -1);
            // Boolean fields use width 1 and zero decimals.
            udfPipe.Add3("LINED", Properties.Resources.STR_LINED, DBConst.XDBFieldType.ftBoolean, 1, 0, "", -1, false, "", -1,
                         DBConst.DBFieldLookUpFlag.lfNone, Properties.Resources.STR_SELECT_YES_IF_THE_PIPE_IS_LINED, -1);
            // Every double field in these tables uses width 20 with 9 decimals.
            udfPipe.Add3("AGE", Properties.Resources.STR_AGE, DBConst.XDBFieldType.ftDouble, 20, 9, "", -1,
                         false, "", -1, DBConst.DBFieldLookUpFlag.lfNone, Properties.Resources.STR_PIPE_AGE, -1);
            udfPipe.Add3("MATERIAL", Properties.Resources.STR_MATERIAL, DBConst.XDBFieldType.ftString, 32, 0, "", -1, false, "", -1,
                         DBConst.DBFieldLookUpFlag.lfNone, Properties.Resources.STR_MATERIAL_THE_PIPE_IS_MADE_OF, -1);

            // 1002 - UDFHYDR
            var udfHydr = m_oTableInfo[1002];
            // Twenty-eight fields, matching the Add3 calls from ID down to HX_PIPECNT.
            udfHydr.m_nTotalFields = 28;
            udfHydr.m_nReservedFields = 28;
            udfHydr.m_bUniqueID = true;
            udfHydr.m_nDescriptField = 2;
            udfHydr.m_sName = "UDFHYDR";
            udfHydr.m_sTitle = Properties.Resources.STR_HYDRANT_INFORMATION;
            // Unlike the pipe table, the hydrant and valve tables put DESCRIPT second, directly
            // after ID.
            udfHydr.Add3("ID", "ID", DBConst.XDBFieldType.ftString, 32, 0, "", -1, false, "", -1,
                         DBConst.DBFieldLookUpFlag.lfNone, Properties.Resources.STR_PIPE_ID, -1);
            udfHydr.Add3("DESCRIPT", Properties.Resources.STR_DESCRIPTION, DBConst.XDBFieldType.ftString, 60, 0, "", -1, false, "", -1,
                         DBConst.DBFieldLookUpFlag.lfNone, Properties.Resources.STR_THE_PIPE_DESCRIPTION, -1);
            udfHydr.Add3("TAG", "Tag", DBConst.XDBFieldType.ftString, 32, 0, "", -1, false, "", -1,
                         DBConst.DBFieldLookUpFlag.lfNone, Properties.Resources.STR_CATEGORY_OR_CLASSIFICATION, -1);
            // TYPE is coded 0 for Hydrant and 1 for Blowoff, but unlike OWNER it has no default
            // text.
            udfHydr.Add3("TYPE", Properties.Resources.STR_TYPE, DBConst.XDBFieldType.ftInteger, 4, 0, "", -1, true,
                         "0: Hydrant\t1: Blowoff", 0, DBConst.DBFieldLookUpFlag.lfUser,
                         Properties.Resources.STR_SELECT_UDF_EMITTER_AS_HYDRANT_OR, -1);
            // true.ToString() produces the text "True", whereas the valve table's UDF_AVA uses the
            // literal "true".
            udfHydr.Add3("UDF_AVA", Properties.Resources.STR_CAN_BE_FLUSHED, DBConst.XDBFieldType.ftBoolean, 1, 0, true.ToString(), -1, false, "", -1,
                         DBConst.DBFieldLookUpFlag.lfNone, Properties.Resources.STR_SELECT_YES_IF_THE_HYDRANT_BLOWOFF_IS, -1);
            udfHydr.Add3("PIPE_ID", Properties.Resources.STR_PIPE_ID1, DBConst.XDBFieldType.ftString, 32, 0, "", -1, false, "", -1,
                         DBConst.DBFieldLookUpFlag.lfNone, Properties.Resources.STR_HOST_PIPE_ID, -1);
            // Defaults written as 168.0.ToString() are formatted with the current culture. 168.0
            // becomes "168", and a value such as 0.2 becomes "0,2" wherever the comma is the
            // decimal separator.
            udfHydr.Add3("FLOW_COEFF", Properties.Resources.STR_EMITTER_COEFFICIENT, DBConst.XDBFieldType.ftDouble, 20, 9,
                         168.0.ToString(), -1,
                         false, "", -1, DBConst.DBFieldLookUpFlag.lfNone, Properties.Resources.STR_EMITTER_COEFFICENT_OF_THE_NOZZLE_TO_BE, -1);
            // ELEVATION has no default, and its description is a literal.
            udfHydr.Add3("ELEVATION", Properties.Resources.STR_ELEVATION, DBConst.XDBFieldType.ftDouble, 20, 9, "", -1, false, "", -1,
                         DBConst.DBFieldLookUpFlag.lfNone, "Hydrant Elevation", -1);
            // The default 15 is written as literal text, while the neighbouring lateral defaults
            // 6, 120 and 0 are formatted from doubles.
            udfHydr.Add3("LAT_LEN", Properties.Resources.STR_LATERAL_LENGTH, DBConst.XDBFieldType.ftDouble, 20, 9,
                         "15", -1,
                         false, "", -1, DBConst.DBFieldLookUpFlag.lfNone, Properties.Resources.STR_THE_LENGTH_OF_THE_HYDRANT_LATERAL, -1);
            udfHydr.Add3("LAT_DIA", Properties.Resources.STR_LATERAL_DIAMETER, DBConst.XDBFieldType.ftDouble, 20, 9, 6.0.ToString(), -1,
                         false, "", -1, DBConst.DBFieldLookUpFlag.lfNone, Properties.Resources.STR_THE_DIAMETER_OF_THE_HYDRANT_LATERAL, -1);
            udfHydr.Add3("LAT_ROUGH", Properties.Resources.STR_LATERAL_ROUGHNESS, DBConst.XDBFieldType.ftDouble, 20, 9, 120.0.ToString(), -1,
                         false, "", -1, DBConst.DBFieldLookUpFlag.lfNone, Properties.Resources.STR_THE_ROUGHNESS_OF_THE_HYDRANT_LATERAL, -1);
            udfHydr.Add3("LAT_MINOR", Properties.Resources.STR_LATERAL_MINOR_LOSS, DBConst.XDBFieldType.ftDouble, 20, 9, 0.0.ToString(), -1,
                         false, "", -1, DBConst.DBFieldLookUpFlag.lfNone, Properties.Resources.STR_THE_MINOR_LOSS_OF_THE_HYDRANT_LATERAL, -1);
            // INST_DIST has no default, and its description reuses its caption resource.
            udfHydr.Add3("INST_DIST", Properties.Resources.STR_INSTALLATION_DISTANCE, DBConst.XDBFieldType.ftDouble, 20, 9,
                         "", -1,
                         false, "", -1, DBConst.DBFieldLookUpFlag.lfNone, Properties.Resources.STR_INSTALLATION_DISTANCE, -1);
            udfHydr.Add3("STREET", Properties.Resources.STR_STREET, DBConst.XDBFieldType.ftString, 60, 0, "", -1, false, "", -1,
                         DBConst.DBFieldLookUpFlag.lfNone, Properties.Resources.STR_STREET_NAME, -1);
            udfHydr.Add3("OWNER", Properties.Resources.STR_OWNER, DBConst.XDBFieldType.ftInteger, 4, 0,
                         0.ToString(), -1, true, "0: Public\t1: Private",
                         0, DBConst.DBFieldLookUpFlag.lfUser, Properties.Resources.STR_HYDRANT_OWNERSHIP, -1);
            udfHydr.Add3("MAKE", Properties.Resources.STR_MAKE, DBConst.XDBFieldType.ftString, 32, 0, "", -1, false, "", -1,
                         DBConst.DBFieldLookUpFlag.lfNone, Properties.Resources.STR_HYDRANT_MAKE, -1);
            udfHydr.Add3("MODEL", Properties.Resources.STR_MODEL, DBConst.XDBFieldType.ftString, 32, 0, "", -1, false, "", -1,
                         DBConst.DBFieldLookUpFlag.lfNone, Properties.Resources.STR_HYDRANT_MODEL, -1);
            udfHydr.Add3("COLOR", Properties.Resources.STR_COLOR, DBConst.XDBFieldType.ftString, 20, 0,
                         "Yellow", -1, false, "", -1,
                         DBConst.DBFieldLookUpFlag.lfNone, Properties.Resources.STR_HYDRANT_COLOR, -1);
            // Count fields use integer width 11, while the coded OWNER and TYPE fields use width
            // 4.
            udfHydr.Add3("TWO_NOZ", Properties.Resources.STR_NO_OF_IN_NOZZLE1, DBConst.XDBFieldType.ftInteger, 11, 0, "", -1, false, "", -1,
                         DBConst.DBFieldLookUpFlag.lfNone, Properties.Resources.STR_SPECIFY_HOW_MANY_INCH_NOZZLE_THE1, -1);
            udfHydr.Add3("FOUR_NOZ", Properties.Resources.STR_NO_OF_IN_NOZZLE, DBConst.XDBFieldType.ftInteger, 11, 0, "", -1, false, "", -1,
                         DBConst.DBFieldLookUpFlag.lfNone, Properties.Resources.STR_SPECIFY_HOW_MANY_INCH_NOZZLE_THE, -1);
            udfHydr.Add3("NOZ_SIZE", Properties.Resources.STR_NOZZLE_SIZE, DBConst.XDBFieldType.ftDouble, 20, 9, "", -1, false, "", -1,
                         DBConst.DBFieldLookUpFlag.lfNone, "Size of nozzle", -1);
            udfHydr.Add3("NOZ_COUNT", Properties.Resources.STR_NO_OF_NOZZLE, DBConst.XDBFieldType.ftInteger, 11, 0, "", -1, false, "", -1,
                         DBConst.DBFieldLookUpFlag.lfNone, Properties.Resources.STR_SPECIFY_HOW_MANY_NOZZLE_THIS_HYDRANT, -1);
            udfHydr.Add3("ISO_VALVE", Properties.Resources.STR_ISOLATION_VALVE, DBConst.XDBFieldType.ftBoolean, 1, 0, "", -1, false, "", -1,
                         DBConst.DBFieldLookUpFlag.lfNone, Properties.Resources.STR_SELECT_YES_IF_THERE_IS_AN_ISOLATION, -1);
            // Default 0.2, formatted with the current culture; the description is empty.
            udfHydr.Add3("STRESS", Properties.Resources.STR_SHEAR_STRESS, DBConst.XDBFieldType.ftDouble, 20, 9, 0.2.ToString(), -1,
                         false, "", -1, DBConst.DBFieldLookUpFlag.lfNone, "", -1);
            // These four HX_ fields match the valve table's last four. Both distances default to
            // the text of (-1.0).ToString(), and the node ID and pipe count have no default.
            udfHydr.Add3("HX_DIST2PI", Properties.Resources.STR_DIST_TO_PIPE, DBConst.XDBFieldType.ftDouble, 20, 9, (-1.0).ToString(), -1,
                         false, "", -1, DBConst.DBFieldLookUpFlag.lfNone, Properties.Resources.STR_DIST_TO_PIPE, -1);
            udfHydr.Add3("HX_NEARND", Properties.Resources.STR_NEAR_NODE_ID, DBConst.XDBFieldType.ftString, 32, 0, "", -1, false, "", -1,
                         DBConst.DBFieldLookUpFlag.lfNone, Properties.Resources.STR_NEAR_NODE_ID, -1);
            udfHydr.Add3("HX_DIST2ND", Properties.Resources.STR_DIST_TO_NODE, DBConst.XDBFieldType.ftDouble, 20, 9, (-1.0).ToString(), -1,
                         false, "", -1, DBConst.DBFieldLookUpFlag.lfNone, Properties.Resources.STR_DIST_TO_NODE, -1);
            udfHydr.Add3("HX_PIPECNT", Properties.Resources.STR_PIPE_CONNECTED_COUNT, DBConst.XDBFieldType.ftInteger, 11, 0, "", -1, false, "", -1,
                         DBConst.DBFieldLookUpFlag.lfNone, Properties.Resources.STR_PIPE_CONNECTED_COUNT, -1);

            // 1003 - UDFVALVE
            var udfValve = m_oTableInfo[1003];
            // Eighteen fields, matching the Add3 calls from ID down to HX_PIPECNT.
            udfValve.m_nTotalFields = 18;
            udfValve.m_nReservedFields = 18;
            udfValve.m_bUniqueID = true;
            udfValve.m_nDescriptField = 2;
            udfValve.m_sName = "UDFVALVE";
            udfValve.m_sTitle = Properties.Resources.STR_UDF_VALVE_INFORMATION;
            udfValve.Add3("ID", "ID", DBConst.XDBFieldType.ftString, 32, 0, "", -1, false, "", -1,
                         DBConst.DBFieldLookUpFlag.lfNone, Properties.Resources.STR_VALVE_ID, -1);
            udfValve.Add3("DESCRIPT", Properties.Resources.STR_DESCRIPTION, DBConst.XDBFieldType.ftString, 60, 0, "", -1, false, "", -1,
                         DBConst.DBFieldLookUpFlag.lfNone, Properties.Resources.STR_THE_VALVE_DESCRIPTION, -1);
            udfValve.Add3("TAG", "Tag", DBConst.XDBFieldType.ftString, 32, 0, "", -1, false, "", -1,
                         DBConst.DBFieldLookUpFlag.lfNone, Properties.Resources.STR_CATEGORY_OR_CLASSIFICATION, -1);
            // STATUS has a code list, 0 for Open and 1 for Closed, but no default text.
            udfValve.Add3("STATUS", Properties.Resources.STR_STATUS, DBConst.XDBFieldType.ftInteger, 4, 0, "", -1, true, "0: Open\t1: Closed", 0,
                         DBConst.DBFieldLookUpFlag.lfUser, Properties.Resources.STR_SELECT_VALVE_STATUS_WHETHER_IT_IS_OPEN, -1);
            udfValve.Add3("UDF_AVA", Properties.Resources.STR_AVAILABLE_FOR_UDF, DBConst.XDBFieldType.ftBoolean, 1, 0, "true", -1, false, "", -1,
                         DBConst.DBFieldLookUpFlag.lfNone, Properties.Resources.STR_SELECT_YES_IF_THE_VALVE_IS_AVAILABLE, -1);
            udfValve.Add3("PIPE_ID", Properties.Resources.STR_PIPE_ID1, DBConst.XDBFieldType.ftString, 32, 0, "", -1, false, "", -1,
                         DBConst.DBFieldLookUpFlag.lfNone, Properties.Resources.STR_HOST_PIPE_ID, -1);
            udfValve.Add3("INST_DIST", Properties.Resources.STR_INSTALLATION_DISTANCE, DBConst.XDBFieldType.ftDouble, 20, 9, "", -1, false, "", -1,
                         DBConst.DBFieldLookUpFlag.lfNone, Properties.Resources.STR_INSTALLATION_DISTANCE, -1);
            udfValve.Add3("STREET", Properties.Resources.STR_STREET, DBConst.XDBFieldType.ftString, 60, 0, "", -1, false, "", -1,
                         DBConst.DBFieldLookUpFlag.lfNone, Properties.Resources.STR_STREET_NAME, -1);
            udfValve.Add3("OWNER", Properties.Resources.STR_OWNER, DBConst.XDBFieldType.ftInteger, 4, 0, 0.ToString(), -1, true,
                         "0: Public\t1: Private",
                         0, DBConst.DBFieldLookUpFlag.lfUser, Properties.Resources.STR_VALVE_OWNERSHIP, -1);
            udfValve.Add3("MAKE", Properties.Resources.STR_MAKE, DBConst.XDBFieldType.ftString, 32, 0, "", -1, false, "", -1,
                         DBConst.DBFieldLookUpFlag.lfNone, Properties.Resources.STR_VALVE_MAKE, -1);
            udfValve.Add3("MODEL", Properties.Resources.STR_MODEL, DBConst.XDBFieldType.ftString, 32, 0, "", -1, false, "", -1,
                         DBConst.DBFieldLookUpFlag.lfNone, Properties.Resources.STR_VALVE_MODEL, -1);
            udfValve.Add3("DEPTH", Properties.Resources.STR_DEPTH, DBConst.XDBFieldType.ftDouble, 20, 9, "", -1, false, "", -1,
                         DBConst.DBFieldLookUpFlag.lfNone, Properties.Resources.STR_VALVE_DEPTH, -1);
            // TURNS defaults to "1". DIRECTION, below, is coded 0 for Clockwise and 1 for
            // Counter-Clockwise, with no default.
            udfValve.Add3("TURNS", Properties.Resources.STR_TURNS, DBConst.XDBFieldType.ftInteger, 11, 0, 1.ToString(), -1, false, "", -1,
                         DBConst.DBFieldLookUpFlag.lfNone, Properties.Resources.STR_NUMBER_OF_TURNS, -1);
            udfValve.Add3("DIRECTION", Properties.Resources.STR_OPEN_DIRECTION, DBConst.XDBFieldType.ftInteger, 11, 0,
                         "", -1, true, "0: Clockwise\t1: Counter-Clockwise", 0,
                         DBConst.DBFieldLookUpFlag.lfUser, Properties.Resources.STR_SPECIFY_OPEN_DIRECTION_OF_VALVE, -1);
            udfValve.Add3("HX_DIST2PI", Properties.Resources.STR_DIST_TO_PIPE, DBConst.XDBFieldType.ftDouble, 20, 9, (-1.0).ToString(), -1,
                         false, "", -1, DBConst.DBFieldLookUpFlag.lfNone, Properties.Resources.STR_DIST_TO_PIPE, -1);
            udfValve.Add3("HX_NEARND", Properties.Resources.STR_NEAR_NODE_ID, DBConst.XDBFieldType.ftString, 32, 0, "", -1, false, "", -1,
                         DBConst.DBFieldLookUpFlag.lfNone, Properties.Resources.STR_NEAR_NODE_ID, -1);
            udfValve.Add3("HX_DIST2ND", Properties.Resources.STR_DIST_TO_NODE, DBConst.XDBFieldType.ftDouble, 20, 9, (-1.0).ToString(), -1,
                         false, "", -1, DBConst.DBFieldLookUpFlag.lfNone, Properties.Resources.STR_DIST_TO_NODE, -1);
            udfValve.Add3("HX_PIPECNT", Properties.Resources.STR_PIPE_CONNECTED_COUNT, DBConst.XDBFieldType.ftInteger, 11, 0, "", -1, false, "", -1,
                         DBConst.DBFieldLookUpFlag.lfNone, Properties.Resources.STR_PIPE_CONNECTED_COUNT, -1);

            // 1004 - ISPPIPE
            var ispPipe = m_oTableInfo[1004];
            // The inspection tables set neither m_nDescriptField nor m_nAssocTable.
            ispPipe.m_nTotalFields = 5;
            ispPipe.m_nReservedFields = 5;
            ispPipe.m_bUniqueID = true;
            ispPipe.m_sName = "ISPPIPE";
            ispPipe.m_sTitle = Properties.Resources.STR_PIPE_INSPECTION;
            ispPipe.Add3("ID", "ID", DBConst.XDBFieldType.ftString, 32, 0, "", -1, false, "", -1,
                         DBConst.DBFieldLookUpFlag.lfNone, Properties.Resources.STR_PIPE_ID, -1);
            ispPipe.Add3("INPCT_DATE", Properties.Resources.STR_INSPECTION_DATE, DBConst.XDBFieldType.ftString, 20, 0, "", -1,
                         false, "", -1, DBConst.DBFieldLookUpFlag.lfNone, Properties.Resources.STR_PIPE_INSPECTION_DATE, -1);
            ispPipe.Add3("INPCT_TIME", Properties.Resources.STR_INSPECTION_TIME, DBConst.XDBFieldType.ftString, 20, 0, "", -1,
                         false, "", -1, DBConst.DBFieldLookUpFlag.lfNone, Properties.Resources.STR_PIPE_INSPECTION_TIME, -1);
            // Coded from 0 (Good) to 4 (Must be Rehab/Replaced) with no default text. Its width is
            // 11, not the width 4 used for coded fields in the attribute tables.
            ispPipe.Add3("STATUS", Properties.Resources.STR_RELIABILITY_STATUS, DBConst.XDBFieldType.ftInteger, 11, 0,
                         "", -1, true,
                         "0: Good\t1: Water Quality Concerns\t2: Leakage Concerns\t3: Hydraulic Concerns\t4: Must be Rehab/Replaced",
                         0, DBConst.DBFieldLookUpFlag.lfUser, Properties.Resources.STR_PIPE_REALIABILITY_STATUS, -1);
            // OBSERV allows 254 characters, the widest string width in these tables, shared only
            // with PIPES and DB_LOC.
            ispPipe.Add3("OBSERV", Properties.Resources.STR_OBSERVATION, DBConst.XDBFieldType.ftString, 254, 0, "", -1, false, "", -1,
                         DBConst.DBFieldLookUpFlag.lfNone, Properties.Resources.STR_OBERVATION_OR_COMMENTS, -1);

            // 1005 - ISPHYDR
            var ispHydr = m_oTableInfo[1005];
            ispHydr.m_nTotalFields = 7;
            ispHydr.m_nReservedFields = 7;
            ispHydr.m_bUniqueID = true;
            ispHydr.m_sName = "ISPHYDR";
            ispHydr.m_sTitle = Properties.Resources.STR_HYDRANT_INSPECTION;
            ispHydr.Add3("ID", "ID", DBConst.XDBFieldType.ftString, 32, 0, "", -1, false, "", -1,
                         DBConst.DBFieldLookUpFlag.lfNone, Properties.Resources.STR_HYDRANT_ID, -1);
            ispHydr.Add3("INPCT_DATE", Properties.Resources.STR_INSPECTION_DATE, DBConst.XDBFieldType.ftString, 20, 0, "", -1,
                         false, "", -1, DBConst.DBFieldLookUpFlag.lfNone, Properties.Resources.STR_HYDRANT_INSPECTION_DATE, -1);
            ispHydr.Add3("INPCT_TIME", Properties.Resources.STR_INSPECTION_TIME, DBConst.XDBFieldType.ftString, 20, 0, "", -1,
                         false, "", -1, DBConst.DBFieldLookUpFlag.lfNone, Properties.Resources.STR_HYDRANT_INSPECTION_TIME, -1);
            // OP_STATUS, ACC_STATUS and ISO_V_STAT each default to "0", the first entry of their
            // list. ACC_STATUS ends with Not Found, while the other two end with Inoperable.
            ispHydr.Add3("OP_STATUS", Properties.Resources.STR_OPERATION_STATUS, DBConst.XDBFieldType.ftInteger, 11, 0,
                         0.ToString(), -1, true,
                         "0: Easy\t1: Fair\t2: Difficult\t3: Need Repair\t4: Inoperable", 0,
                         DBConst.DBFieldLookUpFlag.lfUser, Properties.Resources.STR_HYDRANT_OPERATION_STATUS, -1);
            ispHydr.Add3("ACC_STATUS", Properties.Resources.STR_ACCESS_STATUS, DBConst.XDBFieldType.ftInteger, 11, 0,
                         0.ToString(), -1, true,
                         "0: Easy\t1: Fair\t2: Difficult\t3: Need Repair\t4: Not Found", 0,
                         DBConst.DBFieldLookUpFlag.lfUser, Properties.Resources.STR_HYDRANT_ACCESS_STATUS, -1);
            ispHydr.Add3("ISO_V_STAT", Properties.Resources.STR_ISOLATION_VALVE_STATUS1, DBConst.XDBFieldType.ftInteger, 11, 0,
                         0.ToString(), -1, true,
                         "0: Easy\t1: Fair\t2: Difficult\t3: Need Repair\t4: Inoperable", 0,
                         DBConst.DBFieldLookUpFlag.lfUser, Properties.Resources.STR_ISOLATION_VALVE_STATUS, -1);
            ispHydr.Add3("OBSERV", Properties.Resources.STR_OBSERVATION, DBConst.XDBFieldType.ftString, 254, 0, "", -1, false, "", -1,
                         DBConst.DBFieldLookUpFlag.lfNone, Properties.Resources.STR_OBERVATION_OR_COMMENTS, -1);

            // 1006 - ISPVALVE
            var ispValve = m_oTableInfo[1006];
            ispValve.m_nTotalFields = 6;
            ispValve.m_nReservedFields = 6;
            ispValve.m_bUniqueID = true;
            ispValve.m_sName = "ISPVALVE";
            ispValve.m_sTitle = Properties.Resources.STR_VALVE_INSPECTION;
            ispValve.Add3("ID", "ID", DBConst.XDBFieldType.ftString, 32, 0, "", -1, false, "", -1,
                         DBConst.DBFieldLookUpFlag.lfNone, Properties.Resources.STR_VALVE_ID, -1);
            ispValve.Add3("INPCT_DATE", Properties.Resources.STR_INSPECTION_DATE, DBConst.XDBFieldType.ftString, 20, 0, "", -1,
                         false, "", -1, DBConst.DBFieldLookUpFlag.lfNone, Properties.Resources.STR_VALVE_INSPECTION_DATE, -1);
            ispValve.Add3("INPCT_TIME", Properties.Resources.STR_INSPECTION_TIME, DBConst.XDBFieldType.ftString, 20, 0, "", -1,
                         false, "", -1, DBConst.DBFieldLookUpFlag.lfNone, Properties.Resources.STR_VALVE_INSPECTION_TIME, -1);
            // Same code lists as the hydrant inspection table, but here OP_STATUS and ACC_STATUS
            // have no default text.
            ispValve.Add3("OP_STATUS", Properties.Resources.STR_OPERATION_STATUS, DBConst.XDBFieldType.ftInteger, 11, 0,
                         "", -1, true,
                         "0: Easy\t1: Fair\t2: Difficult\t3: Need Repair\t4: Inoperable",
                         0, DBConst.DBFieldLookUpFlag.lfUser, Properties.Resources.STR_VALVE_OPERATION_STATUS, -1);
            ispValve.Add3("ACC_STATUS", Properties.Resources.STR_ACCESS_STATUS, DBConst.XDBFieldType.ftInteger, 11, 0,
                         "", -1, true,
                         "0: Easy\t1: Fair\t2: Difficult\t3: Need Repair\t4: Not Found", 0,
                         DBConst.DBFieldLookUpFlag.lfUser, Properties.Resources.STR_VALVE_ACCESS_STATUS, -1);
            ispValve.Add3("OBSERV", Properties.Resources.STR_OBSERVATION, DBConst.XDBFieldType.ftString, 254, 0, "", -1, false, "", -1,
                         DBConst.DBFieldLookUpFlag.lfNone, Properties.Resources.STR_OBERVATION_OR_COMMENTS, -1);

            // 1010 - UDFSEQ
            var udfSeq = m_oTableInfo[1010];
            // Forty-four fields, matching the Add calls from ID down to SHOW_PREV.
            udfSeq.m_nTotalFields = 44;
            udfSeq.m_nReservedFields = 44;
            udfSeq.m_bUniqueID = true;
            udfSeq.m_sName = "UDFSEQ";
            udfSeq.m_sTitle = Properties.Resources.STR_SEQUENCE;
            // Add takes the same first eleven arguments as Add3 but no description text and no
            // trailing -1. No field in this table uses a code list or lfUser.
            udfSeq.Add("ID", "ID", DBConst.XDBFieldType.ftString, 32, 0, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.lfNone);
            udfSeq.Add("DESCRIPT", Properties.Resources.STR_DESCRIPTION, DBConst.XDBFieldType.ftString, 60, 0, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.lfNone);
            udfSeq.Add("TAG", "Tag", DBConst.XDBFieldType.ftString, 60, 0, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.lfNone);
            udfSeq.Add("RUN", Properties.Resources.STR_RUN, DBConst.XDBFieldType.ftString, 32, 0, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.lfNone);
            udfSeq.Add("SEQ", Properties.Resources.STR_SEQUENCE, DBConst.XDBFieldType.ftInteger, 11, 0, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.lfNone);
            udfSeq.Add("OPERATOR", Properties.Resources.STR_OPERATOR, DBConst.XDBFieldType.ftString, 32, 0, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.lfNone);
            udfSeq.Add("DATE", Properties.Resources.STR_DATE, DBConst.XDBFieldType.ftString, 20, 0, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.lfNone);
            udfSeq.Add("START_TIME", Properties.Resources.STR_START_TIME, DBConst.XDBFieldType.ftString, 20, 0, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.lfNone);
            // DURATION is a string defaulting to "30", MIN_TIME below is a string defaulting to
            // "0", and LENGTH is a double defaulting to "3".
            udfSeq.Add("DURATION", Properties.Resources.STR_DURATION, DBConst.XDBFieldType.ftString, 20, 0, "30", -1, false, "", -1, DBConst.DBFieldLookUpFlag.lfNone);
            udfSeq.Add("LENGTH", Properties.Resources.STR_LENGTH, DBConst.XDBFieldType.ftDouble, 20, 9, "3", -1, false, "", -1, DBConst.DBFieldLookUpFlag.lfNone);
            udfSeq.Add("MIN_TIME", Properties.Resources.STR_MINIMUM_TIME, DBConst.XDBFieldType.ftString, 20, 0, "0", -1, false, "", -1, DBConst.DBFieldLookUpFlag.lfNone);
            udfSeq.Add("MIM_VOLUME", Properties.Resources.STR_MINIMUM_VOLUME, DBConst.XDBFieldType.ftDouble, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.lfNone);
            udfSeq.Add("MIN_DIA", Properties.Resources.STR_MINIMUM_DIAMETER, DBConst.XDBFieldType.ftDouble, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.lfNone);
            // MAX_DIA uses the STR_MINIMUM_DIAMETER caption, so it shows the same caption as
            // MIN_DIA.
            udfSeq.Add("MAX_DIA", Properties.Resources.STR_MINIMUM_DIAMETER, DBConst.XDBFieldType.ftDouble, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.lfNone);
            udfSeq.Add("MIN_VELOC", Properties.Resources.STR_MINIMUM_VELOCITY, DBConst.XDBFieldType.ftDouble, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.lfNone);
            udfSeq.Add("MIN_MEAS_V", Properties.Resources.STR_MINIMUM_MEASUREMENT_VELOCITY, DBConst.XDBFieldType.ftDouble, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.lfNone);
            udfSeq.Add("MAX_MEAS_V", Properties.Resources.STR_MAXIMUM_MEASUREMENT_VELOCITY, DBConst.XDBFieldType.ftDouble, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.lfNone);
            // Each sequence row holds up to three hydrant IDs, HYDRANT1 to HYDRANT3, each a
            // 32-character string.
            udfSeq.Add("HYDRANT1", Properties.Resources.STR_HYDRANT, DBConst.XDBFieldType.ftString, 32, 0, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.lfNone);
            udfSeq.Add("HYDRANT2", Properties.Resources.STR_OPTIONAL_HYDRANT1, DBConst.XDBFieldType.ftString, 32, 0, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.lfNone);
            udfSeq.Add("HYDRANT3", Properties.Resources.STR_OPTIONAL_HYDRANT, DBConst.XDBFieldType.ftString, 32, 0, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.lfNone);
            // The NTU_ and DIS_ before and after values are doubles, while WQ_BEFORE and WQ_AFTER
            // further down are 20-character strings.
            udfSeq.Add("NTU_BEFORE", Properties.Resources.STR_INITIAL_NTU, DBConst.XDBFieldType.ftDouble, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.lfNone);
            udfSeq.Add("NTU_AFTER", Properties.Resources.STR_FINAL_NTU, DBConst.XDBFieldType.ftDouble, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.lfNone);
            udfSeq.Add("DIS_NAME", Properties.Resources.STR_DIS_NAME, DBConst.XDBFieldType.ftString, 32, 0, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.lfNone);
            udfSeq.Add("DIS_BEFORE", Properties.Resources.STR_INITIAL_DIS, DBConst.XDBFieldType.ftDouble, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.lfNone);
            udfSeq.Add("DIS_AFTER", Properties.Resources.STR_FINAL_DIS, DBConst.XDBFieldType.ftDouble, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.lfNone);
            udfSeq.Add("WQ_NAME", Properties.Resources.STR_WATER_QUALITY_NAME, DBConst.XDBFieldType.ftString, 32, 0, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.lfNone);
            udfSeq.Add("WQ_BEFORE", Properties.Resources.STR_INITIAL_WATER_QUALITY_VALUE, DBConst.XDBFieldType.ftString, 20, 0, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.lfNone);
            udfSeq.Add("WQ_AFTER", Properties.Resources.STR_FINAL_QUALITY_NAME_VALUE, DBConst.XDBFieldType.ftString, 20, 0, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.lfNone);
            // PIPES holds the target pipes in a single 254-character string.
            udfSeq.Add("PIPES", Properties.Resources.STR_TARGET_PIPES, DBConst.XDBFieldType.ftString, 254, 0, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.lfNone);
            // The M_ fields are doubles with no defaults.
            udfSeq.Add("M_PRESS", Properties.Resources.STR_MEASUREMENT_PRESSURE, DBConst.XDBFieldType.ftDouble, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.lfNone);
            udfSeq.Add("M_R_PRESS", Properties.Resources.STR_MEASUREMENT_RES_PRESSURE, DBConst.XDBFieldType.ftDouble, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.lfNone);
            udfSeq.Add("M_FLOW", Properties.Resources.STR_MEASUREMENT_FLOW, DBConst.XDBFieldType.ftDouble, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.lfNone);
            udfSeq.Add("M_A_FLOW", Properties.Resources.STR_MEASUREMENT_AVAILABLE_PRESSURE, DBConst.XDBFieldType.ftDouble, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.lfNone);
            udfSeq.Add("M_F_LEN", Properties.Resources.STR_MEASUREMENT_FLUSH_LENGTH, DBConst.XDBFieldType.ftDouble, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.lfNone);
            udfSeq.Add("M_F_VOL", Properties.Resources.STR_MEASUREMENT_FLUSH_VOLUME, DBConst.XDBFieldType.ftDouble, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.lfNone);
            udfSeq.Add("M_MIN_TIME", Properties.Resources.STR_MEASUREMENT_MIN_TIME, DBConst.XDBFieldType.ftDouble, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.lfNone);
            // EMIT_MULT and EMIT_MULT2 share one literal caption, and both default to "1".
            udfSeq.Add("EMIT_MULT", "Emitter Coefficient Multiplier", DBConst.XDBFieldType.ftDouble, 20, 9, "1", -1, false, "", -1, DBConst.DBFieldLookUpFlag.lfNone);
            udfSeq.Add("EMIT_MULT2", "Emitter Coefficient Multiplier", DBConst.XDBFieldType.ftDouble, 20, 9, "1", -1, false, "", -1, DBConst.DBFieldLookUpFlag.lfNone);
            // ZOOMOPT and the four X and Y bounds that follow have no default.
            udfSeq.Add("ZOOMOPT", "Zoom Option", DBConst.XDBFieldType.ftInteger, 11, 0, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.lfNone);
            udfSeq.Add("X_MAX", "Max X", DBConst.XDBFieldType.ftDouble, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.lfNone);
            udfSeq.Add("X_MIN", "Min X", DBConst.XDBFieldType.ftDouble, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.lfNone);
            udfSeq.Add("Y_MAX", "Max Y", DBConst.XDBFieldType.ftDouble, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.lfNone);
            udfSeq.Add("Y_MIN", "Min Y", DBConst.XDBFieldType.ftDouble, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.lfNone);
            // SHOW_PREV is a plain integer with no code list.
            udfSeq.Add("SHOW_PREV", "Show previously closed valves", DBConst.XDBFieldType.ftInteger, 11, 0, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.lfNone);

            // 1009 - UDFRUN
            var udfRun = m_oTableInfo[1009];
            // TOTAL_TABLE is 15, which equals the number of fields added to this table below.
            udfRun.m_nTotalFields = TOTAL_TABLE;
            udfRun.m_nReservedFields = TOTAL_TABLE;
            udfRun.m_bUniqueID = true;
            udfRun.m_sName = "UDFRUN";
            udfRun.m_sTitle = Properties.Resources.STR_UDF_ZONE_PROPERTIES;
            // Built with Add, like the sequence table, so these fields carry no description.
            udfRun.Add("ID", "ID", DBConst.XDBFieldType.ftString, 32, 0, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.lfNone);
            udfRun.Add("DESCRIPT", Properties.Resources.STR_DESCRIPTION, DBConst.XDBFieldType.ftString, 60, 0, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.lfNone);
            udfRun.Add("DB_LOC", Properties.Resources.STR_DB_LOCATION, DBConst.XDBFieldType.ftString, 254, 0, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.lfNone);
            udfRun.Add("DATE", Properties.Resources.STR_DATE, DBConst.XDBFieldType.ftString, 20, 0, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.lfNone);
            udfRun.Add("TIME", Properties.Resources.STR_TIME, DBConst.XDBFieldType.ftString, 20, 0, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.lfNone);
            udfRun.Add("MAX_HYDR", Properties.Resources.STR_MAX_ALLOWED_HYDRANT_NUMBER, DBConst.XDBFieldType.ftInteger, 11, 0, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.lfNone);
            udfRun.Add("MIN_FLOW", Properties.Resources.STR_MIN_ALLOWED_FLOW, DBConst.XDBFieldType.ftDouble, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.lfNone);
            // MIN_VELOC defaults to 3, and MIN_PRESS and CHK_PRESS default to 20. Each default is
            // formatted from a double using the current culture.
            udfRun.Add("MIN_VELOC", Properties.Resources.STR_MIN_ALLOWED_VELOCITY, DBConst.XDBFieldType.ftDouble, 20, 9, 3.0.ToString(), -1, false, "", -1, DBConst.DBFieldLookUpFlag.lfNone);
            udfRun.Add("MAX_VOLUME", Properties.Resources.STR_MAX_ALLOWED_FLUSH_VOLUME, DBConst.XDBFieldType.ftDouble, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.lfNone);
            udfRun.Add("MAX_LENGTH", Properties.Resources.STR_MAX_ALLOWED_FLUSH_LENGTH, DBConst.XDBFieldType.ftDouble, 20, 9, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.lfNone);
            // MIN_PRESS is captioned with the STR_MAX_ALLOWED_PRESSURE resource.
            udfRun.Add("MIN_PRESS", Properties.Resources.STR_MAX_ALLOWED_PRESSURE, DBConst.XDBFieldType.ftDouble, 20, 9, 20.0.ToString(), -1, false, "", -1, DBConst.DBFieldLookUpFlag.lfNone);
            // STATUS is a width-4 integer with no code list and no default.
            udfRun.Add("STATUS", Properties.Resources.STR_FLUSH_RUN_STATUS, DBConst.XDBFieldType.ftInteger, 4, 0, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.lfNone);
            udfRun.Add("CHK_PRESS", Properties.Resources.STR_MIN_VALIDATION_PRESSURE, DBConst.XDBFieldType.ftDouble, 20, 9, 20.0.ToString(), -1, false, "", -1, DBConst.DBFieldLookUpFlag.lfNone);
            udfRun.Add("JCT_SELSET", Properties.Resources.STR_ZONE_SELECT_SET, DBConst.XDBFieldType.ftString, 20, 0, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.lfNone);
            // COLOR defaults to the integer 65535 written as text.
            udfRun.Add("COLOR", Properties.Resources.STR_ZONE_COLOR, DBConst.XDBFieldType.ftInteger, 11, 0, 65535.ToString(), -1, false, "", -1, DBConst.DBFieldLookUpFlag.lfNone);

            // Names of the remaining tables.
            m_oTableInfo[1007].m_sName = "SEQHYDR";
            m_oTableInfo[1008].m_sName = "SEQVALVE";
            // Table 1009 was already named UDFRUN above, so this assignment writes the same text
            // again.
            m_oTableInfo[1009].m_sName = "UDFRUN";
            m_oTableInfo[1011].m_sName = "CLOSEVLV";
            m_oTableInfo[1012].m_sName = "PISTATUS";
            m_oTableInfo[1013].m_sName = "OUTNODE";
            m_oTableInfo[1014].m_sName = "OUTLINK";
            m_oTableInfo[1015].m_sName = "FIRENODE";

            // Init reaches this line in every case, since nothing in it produces a false result.
            return true;
        }
    }
}
