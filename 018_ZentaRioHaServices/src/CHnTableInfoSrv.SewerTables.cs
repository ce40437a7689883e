/*
 * Fills the sewer-model entries of the shared m_oTableInfo collection, indexed by
 * GlobalEnum.TableInfo values, with table names and, for four tables, full column layouts.
 * InitInfoSewerTableInfo handles the manhole, manhole loading, wet well and wet well modeling
 * tables in full. For each of those it sets counts, flags and titles, then appends column
 * definitions through HnTableInfo.Add in the order the columns appear. Every other sewer entry
 * touched here only receives its m_sName. One CHaDataType instance supplies the tag strings for
 * the integer type columns that use body lookups.
 */
using System;

using Obvebex.Common;
using Obvebex.Common.Interfaces;
using Obvebex.DataAccess;
using Obvebex.HaSrvReg;
using ZentaRio.HaServices.Classes;

namespace ZentaRio.HaServices
{
    public partial class CHnTableInfoSrv : CHaSrv, IHnTableInfoSrv
    {
        #region Sewer model

        /// <summary>
        /// Returns true unconditionally, with no failure path, so a caller checking the result
        /// always sees success.
        /// </summary>
        private bool InitInfoSewerTableInfo()
        {
            // Created once and reused for every type-tag lookup below, including the ten calls
            // made inside the MHHYD loop.
            CHaDataType oDataType = new CHaDataType();

            #region different table arrangement

            // Only m_sName changes on these entries, so their counts, flags and columns stay at
            // whatever values they already held.
            m_oTableInfo[GlobalEnum.TableInfo.TableInfoChambOut].m_sName = "CHAMBOUT";
            m_oTableInfo[GlobalEnum.TableInfo.TableInfoDiscgHGL].m_sName = "DISCGHGL";
            m_oTableInfo[GlobalEnum.TableInfo.TableInfoForceOut].m_sName = "FORCEOUT";
            m_oTableInfo[GlobalEnum.TableInfo.TableInfoHLNode].m_sName = "HLNODE";
            m_oTableInfo[GlobalEnum.TableInfo.TableInfoHLLink].m_sName = "HLLINK";

            #endregion

            #region MANHOLE

            HnTableInfo tbl_Manhole = m_oTableInfo[GlobalEnum.TableInfo.TableInfoManhole];
            // The eight Add calls below match this total: ID, DESCRIPT, TYPE, ELEVATION, YR_INST,
            // YR_RETIRE, ZONE and PHASE.
            tbl_Manhole.m_nTotalFields = 8;
            tbl_Manhole.m_nReservedFields = 7;
            tbl_Manhole.m_nIDType = 0;
            tbl_Manhole.m_nAssocTable = 51;
            tbl_Manhole.m_bUniqueID = true;
            tbl_Manhole.m_bFieldEdTable = true;
            // Matches DESCRIPT's position as the second column added to this table.
            tbl_Manhole.m_nDescriptField = 2;
            tbl_Manhole.m_sName = "MANHOLE";
            tbl_Manhole.m_sTitle = "Manhole Information";

            // Columns are appended in call order. Text columns here pass 20 or 60 followed by 0,
            // float columns pass 20 and 9, and integer columns pass 4 and 0.
            tbl_Manhole.Add("ID", "ID", DBConst.XDBFieldType.DB_ASCIINOCASE, 20, 0, "", -1, false, "", -1, 0);
            tbl_Manhole.Add("DESCRIPT", "Description", DBConst.XDBFieldType.DB_ASCIINOCASE, 60, 0, "New Manhole", -1, false, "", -1, 0);

            // The only manhole column with a lookup: the boolean is true, the tag comes from
            // GetManholeTypeTag(-1, 9, true), the flag is FLD_LOOKUP_BODY, and Convert.ToString(0)
            // makes the default "0".
            tbl_Manhole.Add("TYPE", "Type", DBConst.XDBFieldType.DB_INTEGER, 4, 0, Convert.ToString(0), -1, true, oDataType.GetManholeTypeTag(-1, 9, true), -1, DBConst.DBFieldLookUpFlag.FLD_LOOKUP_BODY);
            tbl_Manhole.Add("ELEVATION", "Elevation", DBConst.XDBFieldType.DB_FLOAT, 20, 9, "", -1, false, "", -1, 0);
            tbl_Manhole.Add("YR_INST", "Installation Year", DBConst.XDBFieldType.DB_INTEGER, 4, 0, "", -1, false, "", -1, 0);
            tbl_Manhole.Add("YR_RETIRE", "Retirement Year", DBConst.XDBFieldType.DB_INTEGER, 4, 0, "", -1, false, "", -1, 0);
            tbl_Manhole.Add("ZONE", "Zone", DBConst.XDBFieldType.DB_ASCIINOCASE, 20, 0, "", -1, false, "", -1, 0);
            tbl_Manhole.Add("PHASE", "Phase", DBConst.XDBFieldType.DB_INTEGER, 4, 0, "", -1, false, "", -1, 0);

            #endregion

            #region MHHYD


            // Unlike MANHOLE, this table sets no m_nIDType, m_bFieldEdTable or m_nDescriptField,
            // so those keep their existing values.
            HnTableInfo tbl_MHHyd = m_oTableInfo[GlobalEnum.TableInfo.TableInfoMhHyd];


            // The count of 58 follows from the Add calls: 4 leading columns, 40 from the loop (10
            // passes of 4), then 2 subbasin, 2 channel, 2 graph and 8 parameter columns, so 4 + 40
            // + 2 + 2 + 2 + 8 = 58. Each extra loop pass adds 4 to this count.
            tbl_MHHyd.m_nTotalFields = 58;
            tbl_MHHyd.m_nReservedFields = 58;
            tbl_MHHyd.m_bUniqueID = true;
            tbl_MHHyd.m_nAssocTable = 194;
            tbl_MHHyd.m_sName = "MHHYD";
            tbl_MHHyd.m_sTitle = "Manhole Loading";


            tbl_MHHyd.Add("ID", "ID", DBConst.XDBFieldType.DB_ASCIINOCASE, 20, 0, "", -1, false, "", -1, 0);
            tbl_MHHyd.Add("DIAMETER", "Diameter", DBConst.XDBFieldType.DB_FLOAT, 20, 9, "", -1, false, "", -1, 0);
            tbl_MHHyd.Add("RIM_ELEV", "Rim Elevation", DBConst.XDBFieldType.DB_FLOAT, 20, 9, "", -1, false, "", -1, 0);
            tbl_MHHyd.Add("HEADLOSS", "Headloss Coef.", DBConst.XDBFieldType.DB_FLOAT, 20, 9, "", -1, false, "", -1, 0);

            // Columns are interleaved per index rather than grouped by kind: LOAD1, TYPE1,
            // PATTERN1, COVERAGE1, then LOAD2, and so on up to COVERAGE10. For example, i = 3
            // yields LOAD3, TYPE3, PATTERN3 and COVERAGE3, with titles Load3 through Coverage3.
            for (int i = 1; i <= 10; i++)
            {
                tbl_MHHyd.Add("LOAD" + i.ToString(), "Load" + i.ToString(), DBConst.XDBFieldType.DB_FLOAT, 20, 9, "", -1, false, "", -1, 0);
                // GetLoadTypeTag is called again on every pass with the same arguments.
                tbl_MHHyd.Add("TYPE" + i.ToString(), "Type" + i.ToString(), DBConst.XDBFieldType.DB_INTEGER, 4, 0, "", -1, true, oDataType.GetLoadTypeTag(-1, 9, true), -1, DBConst.DBFieldLookUpFlag.FLD_LOOKUP_BODY);
                // PATTERN columns use FLD_LOOKUP_GIS instead of a body lookup, and their boolean
                // stays false with an empty tag.
                tbl_MHHyd.Add("PATTERN" + i.ToString(), "Pattern" + i.ToString(), DBConst.XDBFieldType.DB_ASCIINOCASE, 20, 0, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.FLD_LOOKUP_GIS);
                // COVERAGE is a float column but passes 0 where the other float columns pass 9.
                tbl_MHHyd.Add("COVERAGE" + i.ToString(), "Coverage" + i.ToString(), DBConst.XDBFieldType.DB_FLOAT, 20, 0, "", -1, false, "", -1, 0);
            }
            tbl_MHHyd.Add("SWS_AREA", "Subbasin Area", DBConst.XDBFieldType.DB_FLOAT, 20, 9, "", -1, false, "", -1, 0);
            tbl_MHHyd.Add("SWS_RUNOFF", "Runoff Coefficient", DBConst.XDBFieldType.DB_FLOAT, 20, 9, "", -1, false, "", -1, 0);

            tbl_MHHyd.Add("SWS_SLOPE", "Channel Slope", DBConst.XDBFieldType.DB_FLOAT, 20, 9, "", -1, false, "", -1, 0);
            tbl_MHHyd.Add("SWS_LEN", "Channel Length", DBConst.XDBFieldType.DB_FLOAT, 20, 9, "", -1, false, "", -1, 0);
            // The two graph columns use different lookup sources: HYETOGRAPH uses FLD_LOOKUP_EI,
            // and HYDROGRAPH uses FLD_LOOKUP_COLLECTION.
            tbl_MHHyd.Add("HYETOGRAPH", "Hyetograph", DBConst.XDBFieldType.DB_ASCIINOCASE, 20, 0, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.FLD_LOOKUP_EI);
            tbl_MHHyd.Add("HYDROGRAPH", "Hydrograph", DBConst.XDBFieldType.DB_ASCIINOCASE, 20, 0, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.FLD_LOOKUP_COLLECTION);

            // These are the only MHHYD columns with non-empty defaults, given as strings from
            // "0.75" down to "0.0001". SWS_TOC, which closes the group, has no default.
            tbl_MHHyd.Add("SWS_PERIMP", "% Imperv.", DBConst.XDBFieldType.DB_FLOAT, 20, 9, "0.75", -1, false, "", -1, 0);
            tbl_MHHyd.Add("SWS_PERV", "Perv. Retention", DBConst.XDBFieldType.DB_FLOAT, 20, 9, "0.01", -1, false, "", -1, 0);
            tbl_MHHyd.Add("SWS_IMPERV", "Imperv. Retention", DBConst.XDBFieldType.DB_FLOAT, 20, 9, "0.01", -1, false, "", -1, 0);
            tbl_MHHyd.Add("SWS_INFIL1", "Ini. Infiltration", DBConst.XDBFieldType.DB_FLOAT, 20, 9, "3.0", -1, false, "", -1, 0);
            tbl_MHHyd.Add("SWS_INFIL2", "Final Infiltration", DBConst.XDBFieldType.DB_FLOAT, 20, 9, "0.1", -1, false, "", -1, 0);
            tbl_MHHyd.Add("SWS_DECAY", "Decay Constant", DBConst.XDBFieldType.DB_FLOAT, 20, 9, "0.001", -1, false, "", -1, 0);
            tbl_MHHyd.Add("SWS_REGEN", "Regen. Constant", DBConst.XDBFieldType.DB_FLOAT, 20, 9, "0.0001", -1, false, "", -1, 0);
            tbl_MHHyd.Add("SWS_TOC", "Time of Concentration", DBConst.XDBFieldType.DB_FLOAT, 20, 9, "", -1, false, "", -1, 0);
            #endregion

            #region different table oder

            // These entries are name-only as well. TableInfoWWell is named "WWELL" here and again
            // below when its full layout is set.
            m_oTableInfo[GlobalEnum.TableInfo.TableInfoMhOffset].m_sName = "MHOFFSET";
            m_oTableInfo[GlobalEnum.TableInfo.TableInfoMhOut].m_sName = "MHOUT";
            m_oTableInfo[GlobalEnum.TableInfo.TableInfoMhSet].m_sName = "MHSET";
            m_oTableInfo[GlobalEnum.TableInfo.TableInfoMhShp].m_sName = "MHSHP";
            m_oTableInfo[GlobalEnum.TableInfo.TableInfoMhType].m_sName = "MHTYPE";
            m_oTableInfo[GlobalEnum.TableInfo.TableInfoNdSource].m_sName = "NDSOURCE";
            m_oTableInfo[GlobalEnum.TableInfo.TableInfoOputMh].m_sName = "OPUTMH";
            m_oTableInfo[GlobalEnum.TableInfo.TableInfoOputWell].m_sName = "OPUTWELL";
            m_oTableInfo[GlobalEnum.TableInfo.TableInfoOputPipe].m_sName = "OPUTPIPE";
            m_oTableInfo[GlobalEnum.TableInfo.TableInfoOputPump].m_sName = "OPUTPUMP";
            m_oTableInfo[GlobalEnum.TableInfo.TableInfoOutLeOut].m_sName = "OUTLEOUT";
            m_oTableInfo[GlobalEnum.TableInfo.TableInfoPiIISet].m_sName = "PIIISET";
            m_oTableInfo[GlobalEnum.TableInfo.TableInfoPipeII].m_sName = "PIPEII";
            m_oTableInfo[GlobalEnum.TableInfo.TableInfoWWell].m_sName = "WWELL";
            m_oTableInfo[GlobalEnum.TableInfo.TableInfoWWellHyd].m_sName = "WWELLHYD";

            #endregion

            #region WWELL
            HnTableInfo tbl_WWell = m_oTableInfo[GlobalEnum.TableInfo.TableInfoWWell];
            // Seven Add calls follow: ID, DESCRIPT, YR_INST, YR_RETIRE, ZONE, PHASE and COST_ID.
            // There is no TYPE column here, since the wet well TYPE column is defined in WWELLHYD.
            tbl_WWell.m_nTotalFields = 7;
            tbl_WWell.m_nReservedFields = 7;
            // Every setting matches MANHOLE, including m_nAssocTable 51 and m_nDescriptField 2,
            // except m_nIDType, which is 1 here and 0 there.
            tbl_WWell.m_nIDType = 1;
            tbl_WWell.m_nAssocTable = 51;
            tbl_WWell.m_bUniqueID = true;
            tbl_WWell.m_bFieldEdTable = true;
            tbl_WWell.m_nDescriptField = 2;
            tbl_WWell.m_sName = "WWELL";
            tbl_WWell.m_sTitle = "Wet Well Information";

            tbl_WWell.Add("ID", "ID", DBConst.XDBFieldType.DB_ASCIINOCASE, 20, 0, "", -1, false, "", -1, 0);
            tbl_WWell.Add("DESCRIPT", "Description", DBConst.XDBFieldType.DB_ASCIINOCASE, 60, 0, "New Wet Well", -1, false, "", -1, 0);

            tbl_WWell.Add("YR_INST", "Installation Year", DBConst.XDBFieldType.DB_INTEGER, 4, 0, "", -1, false, "", -1, 0);
            tbl_WWell.Add("YR_RETIRE", "Retirement Year", DBConst.XDBFieldType.DB_INTEGER, 4, 0, "", -1, false, "", -1, 0);
            tbl_WWell.Add("ZONE", "Zone", DBConst.XDBFieldType.DB_ASCIINOCASE, 20, 0, "", -1, false, "", -1, 0);
            tbl_WWell.Add("PHASE", "Phase", DBConst.XDBFieldType.DB_INTEGER, 4, 0, "", -1, false, "", -1, 0);

            tbl_WWell.Add("COST_ID", "Cost ID", DBConst.XDBFieldType.DB_ASCIINOCASE, 20, 0, "", -1, false, "", -1, 0);

            #endregion

            #region WWELLHYD

            // Like MHHYD, this table sets only the counts, uniqueness, association, name and
            // title, and the other flags keep their existing values.
            HnTableInfo tbl_WWellHyd = m_oTableInfo[GlobalEnum.TableInfo.TableInfoWWellHyd];

            // Nine columns follow: ID, TYPE, BTM_ELEV, HEADLOSS, the three level columns, DIAMETER
            // and CURVE.
            tbl_WWellHyd.m_nTotalFields = 9;
            tbl_WWellHyd.m_nReservedFields = 9;
            tbl_WWellHyd.m_bUniqueID = true;
            tbl_WWellHyd.m_nAssocTable = 209;
            tbl_WWellHyd.m_sName = "WWELLHYD";
            tbl_WWellHyd.m_sTitle = "Wet Well Modeling";

            tbl_WWellHyd.Add("ID", "ID", DBConst.XDBFieldType.DB_ASCIINOCASE, 20, 0, "", -1, false, "", -1, 0);
            // Follows the same lookup pattern as the manhole TYPE column, but takes its tag from
            // GetWetWellTypeTag and has an empty default.
            tbl_WWellHyd.Add("TYPE", "Type", DBConst.XDBFieldType.DB_INTEGER, 4, 0, "", -1, true, oDataType.GetWetWellTypeTag(-1, 9, true), -1, DBConst.DBFieldLookUpFlag.FLD_LOOKUP_BODY);
            tbl_WWellHyd.Add("BTM_ELEV", "Bottom Elevation", DBConst.XDBFieldType.DB_FLOAT, 20, 9, "", -1, false, "", -1, 0);
            tbl_WWellHyd.Add("HEADLOSS", "Headloss Coef.", DBConst.XDBFieldType.DB_FLOAT, 20, 9, "", -1, false, "", -1, 0);

            tbl_WWellHyd.Add("MIN_LEVEL", "Minimum Level", DBConst.XDBFieldType.DB_FLOAT, 20, 9, "", -1, false, "", -1, 0);
            tbl_WWellHyd.Add("MAX_LEVEL", "Maximum Level", DBConst.XDBFieldType.DB_FLOAT, 20, 9, "", -1, false, "", -1, 0);
            tbl_WWellHyd.Add("INIT_LEVEL", "Initial Level", DBConst.XDBFieldType.DB_FLOAT, 20, 9, "", -1, false, "", -1, 0);

            // The only WWELLHYD column with a default, where Convert.ToString(0) gives "0".
            tbl_WWellHyd.Add("DIAMETER", "Diameter", DBConst.XDBFieldType.DB_FLOAT, 20, 9, Convert.ToString(0), -1, false, "", -1, 0);
            // CURVE uses FLD_LOOKUP_EI, the same source as HYETOGRAPH.
            tbl_WWellHyd.Add("CURVE", "Curve", DBConst.XDBFieldType.DB_ASCIINOCASE, 20, 0, "", -1, false, "", -1, DBConst.DBFieldLookUpFlag.FLD_LOOKUP_EI);

            #endregion

            #region different table order

            // These last entries also receive only a name and no columns.
            m_oTableInfo[GlobalEnum.TableInfo.TableInfoWWellSet].m_sName = "WWELLSET";
            m_oTableInfo[GlobalEnum.TableInfo.TableInfoWWellOut].m_sName = "WWELLOUT";
            m_oTableInfo[GlobalEnum.TableInfo.TableInfoPipeWQ].m_sName = "PIPEWQ";
            m_oTableInfo[GlobalEnum.TableInfo.TableInfoNCPIXSEC].m_sName = "NCPIXSEC";
            m_oTableInfo[GlobalEnum.TableInfo.TableInfoNCPIDGN].m_sName = "NCPIDGN";

            #endregion

            return true;
        }

        #endregion
    }
}
