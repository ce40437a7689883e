/*
 * Loads rows from an external GIS table or feature class into the model's database tables and map
 * layer, driven by one exchange record whose fields choose delete, add or update mode, a filter,
 * domain and active restrictions, ID formatting and spatial matching. Delete is handed to
 * GIS2H2OMAPDelete. Add copies the source into a temporary feature class, normalizes its IDs with
 * Python field calculations, appends it into the map feature class keyed by MOID, and then stamps
 * the code fields in an edit operation. Update looks up each GIS ID in three model tables (plus a
 * vertex table for links) and calls UpdateGIS2DB, either row by row, by spatially matching map
 * features, or inside an edit operation that can also re-append geometry. Updated IDs go into a
 * selection-set table, the processed count is added to counts, and the model data is refreshed;
 * the finally block resets every opened table and disposes the cursors.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Threading;
using ArcGIS.Core.Data;
using ArcGIS.Core.Data.Exceptions;
using ArcGIS.Core.Data.DDL;
using ArcGIS.Desktop.Core;
using ArcGIS.Desktop.Editing;
using ArcGIS.Desktop.Mapping;
using Obvebex;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.Common.Interfaces;
using Obvebex.DataAccess;
using Obvebex.HaTools;
using ZentaRio.HaServices;
using Microsoft.VisualBasic;
using HnTable = Obvebex.DataAccess.XDBTable;
using GeodatabaseType = ArcGIS.Core.Data.GeodatabaseType;

namespace ZentaRio.HaMapSrv
{
    internal sealed partial class CHaDataExchange : CHaDataExchangeBase, IHaDataExchange
    {
        // code fields of the model's map layers, by MapField
        private enum MapField { MOType, SelCode, DspCode, UDFType }
        /// <summary>
        /// Indexed with (int)MapField values, so the order of these names must match the order of
        /// the MapField members, e.g. MapField.DspCode is 2 and selects "DSPCODE".
        /// </summary>
        private static readonly string[] MapFld = { "MOTYPE", "SELCODE", "DSPCODE", "UDFTYPE" };

        #region Update GIS to GarsaLor

        /// <summary>
        /// Returns true only when the chosen mode ends with bOk set; early exits, failed tool runs
        /// and caught exceptions return false. bTable says pTable is a plain table rather than a
        /// feature class, sID keys both the log text and the field mapping, counts receives the
        /// number of processed source rows, and bClearSS empties the selection-set table before IDs
        /// are inserted.
        /// </summary>
        private async Task<bool> GIS2H2OMAP (string sID, bool bTable, Table pTable, HnRecord oExgRec,
				bool bUpdateLog, string sLogfile, string sUpdateSelSet, string sNewSelSet,
				IList<int> counts, bool bClearSS = false)
        {
            // Stays false until the end, so every early return in the body reports failure.
            bool returnValue = false;

            // Resources start as null so that the finally block can reset or dispose only those
            // that were actually opened before an exit or exception.
            HnTable oGeoTable = null;
            HnTable oInfoTable = null;
            HnTable oHydTable = null;
            HnTable oVertexTable = null;
            HnTable oDMTable = null;
            HnTable oActTable = null;
            RowCursor pMapFeatureCursor = null;
            RowBuffer pMapFeatureBuffer = null;
            Feature pMapFeature = null;
            RowCursor pFeatureCursor = null;
            Feature pFeature = null;
            HnTable oSSTable = null; //manages Selection Set tables

            try
            {
                returnValue = false;

                bool bAddNew = false;
                int f;

                bool bDelete = false;

                // FindField results above zero are treated as found; any other result leaves the
                // default. TYPE 0 means add, TYPE 2 means delete, and any other value (for example
                // 1) leaves both flags false and selects update.
                f = oExgRec.FindField ("TYPE", 1);
                if (f > 0)
                {
                    bAddNew = oExgRec.Item (f).ToInt32 == 0;
                    bDelete = oExgRec.Item (f).ToInt32 == 2;
                }

                // Add needs a feature class because it casts pTable and compares shape types, so
                // an add request on a plain table returns false without doing anything.
                if (bAddNew && bTable) return returnValue;

                string sFilter = "";
                f = oExgRec.FindField ("FILTER", 1);
                // The trimmed filter becomes the where clause for counting, searching and
                // exporting; an empty string means every source row.
                if (f > 0) sFilter = CHaStrHandle.StrTrim (oExgRec.Item (f).Value);

                bool bDomain = false;
                bool bActive = false;
                bool bFormatGUID = false;

                f = oExgRec.FindField ("DOMAIN", 1);
                // DOMAIN, ACTIVE and FMTGUID all default to false when the field is missing from
                // the exchange record.
                if (f > 0) bDomain = oExgRec.Item (f).ToBool;

                f = oExgRec.FindField ("ACTIVE", 1);
                if (f > 0) bActive = oExgRec.Item (f).ToBool;

                f = oExgRec.FindField ("FMTGUID", 1);
                if (f > 0) bFormatGUID = oExgRec.Item (f).ToBool;

                f = oExgRec.FindField ("DATATYPE", 1);
                // DATATYPE selects the model tables, the map layer and the selection-set
                // subfolder; 5 is handled as the link case throughout (ALINK path, and nDataType
                // != 5 passed to UpdateGIS2DB).
                int nDataType = oExgRec.Item (f).ToInt32;
                bool bIsNode = true;
                // bIsNode decides which domain and active tables are opened and whether the vertex
                // table and its record are needed.
                bIsNode = CHaModelSrv.Instance.IsNodeElm (nDataType);

                CHaWinAPI oAPI = new CHaWinAPI ();

                if (bUpdateLog)
                    oAPI.LogMsg (Properties.Resources.STR_LOADING_DATA_ON_CLUSTER + sID + "'...", sLogfile);

                // Delete
                if (bDelete)
                {
                    // Delete returns at once, so it adds nothing to counts, opens no selection set
                    // and does not refresh the model data.
                    returnValue = await GIS2H2OMAPDelete (sID, bTable, pTable, oExgRec, sFilter, bDomain, bActive,
                        bUpdateLog, sLogfile);
                    return returnValue;
                }

                // Selection set
                if (bAddNew)
                {
                    // The selection set lives under the project database's Select folder, e.g. set
                    // "S1" with data type 5 opens ...\Select\S1\ALINK, any other type
                    // ...\Select\S1\ANODE; add uses the new-set name, update the update-set name,
                    // and an empty name leaves oSSTable null.
                    if (sNewSelSet.Length > 0)
                        oSSTable = CHaXDBSrv.Instance.OpenTable (CHaPrjSrv.GetPrjDBPath () + @"\Select\" + sNewSelSet +
                                                                 (nDataType == 5 ? @"\ALINK" : @"\ANODE"), -999, -999);
                }
                else if (sUpdateSelSet.Length > 0)
                {
                    oSSTable = CHaXDBSrv.Instance.OpenTable (CHaPrjSrv.GetPrjDBPath () + @"\Select\" + sUpdateSelSet +
                                                             (nDataType == 5 ? @"\ALINK" : @"\ANODE"), -999, -999);
                }

                HnRecord oSSRec = new HnRecord ();
                if (oSSTable != null)
                {
                    // Clearing happens once, before any row is processed, so the set ends up
                    // holding only IDs updated by this run.
                    if (bClearSS) oSSTable.Zap (1, 0);
                    // oSSRec is a blank template of the selection-set layout that InsertRecEx
                    // reuses for every updated ID.
                    oSSTable.BlankRecord (oSSRec);
                }

                // Domain
                if (bDomain)
                {
                    // The domain table is chosen by node or link type; if it cannot be opened, the
                    // domain restriction is dropped instead of failing the load.
                    oDMTable = CHaXDBSrv.Instance.OpenTableEx (!bIsNode ? 18 : 19, -999, -999);
                    if (oDMTable == null)
                        bDomain = false;
                }

                bool bSpatialRelate = false;
                f = oExgRec.FindField ("RELATE", 1);
                if (f > 0) bSpatialRelate = oExgRec.Item (f).ToInt32 == 1;

                // Spatial matching forces the update path even when TYPE asked for add; the table
                // check above and the selection-set choice have already used the original add
                // flag.
                if (bSpatialRelate) bAddNew = false;

                int nTopoType = 0;
                f = oExgRec.FindField ("TOPOTYPE", 1);
                // nTopoType and rDist are passed to GetSpatialTopologyRcs; a topology type of 2
                // additionally selects the closest matching feature instead of the first one.
                if (f > 0) nTopoType = oExgRec.Item (f).ToInt32;

                double rDist = 0;
                f = oExgRec.FindField ("DISTANCE", 1);
                if (f > 0) rDist = oExgRec.Item (f).ToDouble;

                //Get Map Layer
                Map pMap = CHaMapSrv.Instance.GetAoFocusMap ();
                // The focus map's layer for this data type supplies the map feature class that add
                // appends into and that spatial matching and geometry update read from.
                FeatureLayer pMapFeatureLayer = (FeatureLayer) ((CHaModelBaseSrv) CHaModelSrv.Instance).GetLayerByElmType (pMap, nDataType, "");
                FeatureClass pMapFeatureClass = await CHaLayerSrv.GetFeatureClass (pMapFeatureLayer);

                f = oExgRec.FindField ("GEOMETRY", 1);
                // GEOMETRY is read without a found check and decides whether UpdateGIS2DB receives
                // geometry and whether the geometry re-append runs.
                bool bUpdateGeo = oExgRec.Item (f).ToBool;

                bool bResult;

                if (!oAPI.FileExists (CHaPrjSrv.GetPrjDBPath () + @"\Map\Map.gdb"))
                {
                    bool bRelocate = !bAddNew & bUpdateGeo;
                }

                int nTable1 = 0;
                int nTable2 = 0;
                int nTable3 = 0;

                int nIDType = -1;

                HnRecord oGeoRec = new HnRecord ();
                HnRecord oInfoRec = new HnRecord ();
                HnRecord oHydRec = new HnRecord ();
                HnRecord oVertexRec = new HnRecord ();

                // Each data type picks three table numbers opened below as the geometry, info and
                // hydraulic tables; types 0 to 4 share the first one and type 5 uses its own set.
                // A data type outside 0 to 5 leaves all three at 0.
                switch (nDataType)
                {
                    case 0:
                        nTable1 = 51;
                        nTable2 = 35;
                        nTable3 = 16;
                        nIDType = 0;
                        break;

                    case 1:
                        nTable1 = 51;
                        nTable2 = 101;
                        nTable3 = 102;
                        nIDType = 1;
                        break;

                    case 2:
                        nTable1 = 51;
                        nTable2 = 85;
                        nTable3 = 86;
                        nIDType = 2;
                        break;

                    case 3:
                        nTable1 = 51;
                        nTable2 = 74;
                        nTable3 = 75;
                        nIDType = 3;
                        break;

                    case 4:
                        nTable1 = 51;
                        nTable2 = 106;
                        nTable3 = 107;
                        nIDType = 4;
                        break;

                    case 5:
                        nTable1 = 40;
                        nTable2 = 63;
                        nTable3 = 66;
                        nIDType = 5;
                        break;
                }

                //Open Tables
                oGeoTable = CHaXDBSrv.Instance.OpenTableEx (nTable1, -999, -999);
                // Each open runs only if the previous ones succeeded, so the first failure stops
                // the chain and the check after the blank records returns false.
                bool bOk = oGeoTable != null;
                if (bOk)
                {
                    oInfoTable = CHaXDBSrv.Instance.OpenTableEx (nTable2, -999, -999);
                    bOk = oInfoTable != null;
                }

                if (bOk)
                {
                    oHydTable = CHaXDBSrv.Instance.OpenTableEx (nTable3, -999, -999);
                    bOk = oHydTable != null;
                }

                if (bOk && !bIsNode)
                {
                    // Only links need the vertex table, so it is opened and checked only when
                    // bIsNode is false.
                    oVertexTable = CHaXDBSrv.Instance.OpenTableEx (109, -999, -999);
                    bOk = oVertexTable != null;
                }

                // BlankRecord shapes each record buffer after its table's layout; SeekRecord later
                // loads found rows into these same buffers, which UpdateGIS2DB then receives by
                // ref.
                if (bOk) bOk = oGeoTable.BlankRecord (oGeoRec);
                if (bOk) bOk = oInfoTable.BlankRecord (oInfoRec);
                if (bOk) bOk = oHydTable.BlankRecord (oHydRec);
                if (bOk && !bIsNode) bOk = oVertexTable.BlankRecord (oVertexRec);
                if (!bOk) return returnValue;

                HnStrList oMapList = new HnStrList ();
                HnStrList oGISList = new HnStrList ();

                // Fills the paired model and GIS field-name lists for this exchange ID; a negative
                // result aborts with false before any data is touched.
                int i = SetFieldMappingList (sID, oMapList, oGISList);
                if (i < 0) return returnValue;

                //Process Data
                FeatureClass pFeatureClass = null;
                // For a plain table pFeatureClass stays null, which is why every feature-class
                // branch below is reached only when bTable is false.
                if (!bTable)
                    pFeatureClass = (FeatureClass) pTable;

                string sGISIDField = "";

                f = oExgRec.FindField ("IDFIELD", 1);
                if (f > 0) sGISIDField = CHaStrHandle.StrTrim (oExgRec.Item (f).Value);

                f = oExgRec.FindField ("NEWID", 1);
                // When NEWID is set, add skips the export and append steps and only runs the
                // MOTYPE fill and the code-field stamping on the map feature class.
                bool bNewID = oExgRec.Item (f).ToBool;

                int nGISFld = 0;

                int nTotal = 0;
                int nCount = 0;

                bool bIsFullNetwork = CHaFacilityDomainSrv.Instance.IsFullNetwork ();
                // In a full network every element counts as active, so the active restriction is
                // switched off.
                if (bActive)
                {
                    if (bIsFullNetwork)
                    {
                        bActive = false;
                    }
                }

                // The active table is opened for active filtering and for add unless the network
                // is full; failing to open it drops the active restriction.
                if (bActive || bAddNew)
                {
                    if (!bIsFullNetwork)
                    {
                        oActTable = CHaXDBSrv.Instance.OpenTableEx (!bIsNode ? 3 : 6, -999, -999);

                        if (oActTable == null)
                            bActive = false;
                    }
                }

                HnRecord oRecActElm = new HnRecord ();

                bool bUpdated = false;

                QueryFilter pQueryFilter = null;

                // Add
                if (bAddNew)
                {
                    // get the feature definition
                    FeatureClassDefinition pMapFeatureClassDef = await CHaLayerSrv.GetFeatureClassDefinition (pMapFeatureClass);
                    // The source and map classes must share a shape type, e.g. a line source
                    // cannot be added to a point layer; a mismatch returns false.
                    if (pMapFeatureClassDef.GetShapeType () != pFeatureClass.GetDefinition ().GetShapeType ())
                    {
                        return returnValue;
                    }

                    // A file-system datastore, or a geodatabase of local-file or remote-database
                    // type, counts as local; any other datastore leaves isLocalFile false and
                    // skips the geoprocessing steps.
                    var isLocalFile = false;
                    using (var datastore = pFeatureClass.GetDatastore ())
                    {
                        switch (datastore)
                        {
                            case FileSystemDatastore _:
                                isLocalFile = true;
                                break;
                            case Geodatabase gdb:
                                isLocalFile = gdb.GetGeodatabaseType () == GeodatabaseType.LocalFile
                                              || gdb.GetGeodatabaseType () == GeodatabaseType.RemoteDatabase;
                                break;
                        }
                    }

                    // The export, ID normalization and append run only for local sources when new
                    // IDs are not requested.
                    if (isLocalFile && !bNewID)
                    {
                        int? idStart = 0; 
                        int? idEnd = 0; 
                        // Geoprocessing tools take catalog paths, so both classes are addressed by
                        // their local path strings.
                        string inputFeatureClass = pTable.GetPath ().LocalPath;
                        string outputFeatureClass = pMapFeatureClass.GetPath ().LocalPath;

                        using (FeatureClassDefinition gisFeatureClassDef = pFeatureClass.GetDefinition ())
                        using (Datastore gisDatastore = pFeatureClass.GetDatastore ())
                        using (Geodatabase mapGeodatabase = pMapFeatureClass.GetDatastore () as Geodatabase)
                        {
                            Field moidField = CHaProGeoDBSrv.GetField (pMapFeatureClass.GetDatastore () as Geodatabase,
                                pMapFeatureClass.GetName (), "MOID");

                            IEnumerable<Field> gisFields = gisFeatureClassDef.GetFields ();

                            Field gisidField = gisFields.FirstOrDefault (x => x.Name == sGISIDField);

                            // The temporary class sits in the map geodatabase as "temp_" plus the
                            // map class name, e.g. temp_Junctions for a class named Junctions; the
                            // update path's geometry re-append uses the same name.
                            string baseName = "temp_" + pMapFeatureClass.GetName ();
                            string tempFeatureClass = mapGeodatabase.GetPath ().LocalPath + "\\" + baseName;

                            // delete existing temp featureclass
                            bool bDone = CHaFeatureTblSrv.FeatureClassExists (mapGeodatabase, baseName);
                            if (bDone)
                            {
                                await CHaProGeoDBSrv.DeleteFeatureClass (tempFeatureClass);
                            }

                            // export a copy of the gis layer with a text version of the GIS ID that is 38 characters long
                            string def = $"{sGISIDField} \"{sGISIDField}\" true true false 38 TEXT 0 0" +
                                         $",First,#,{inputFeatureClass},{sGISIDField},-1,-1";

                            // Copies the filtered source rows into the temporary class, mapping
                            // the ID field to a 38-character text field so that a braced GUID
                            // string fits before it is reformatted.
                            bResult = await CHaProGeoDBSrv.ExportFeature (inputFeatureClass, tempFeatureClass,
                                sFilter, def, "");
                            bOk = bResult;

                            if (bOk)
                            {
                                // With FMTGUID, a 38-character ID loses its braces and hyphens and
                                // is uppercased, leaving 32 characters; any other length keeps its
                                // first 32 characters, uppercased.
                                if (bFormatGUID)
                                {
                                    // Make the ID a consistent format
                                    string codeBlock = "def reformat_id(id):\r\n" +
                                                       "  if len(id) == 38:\r\n" +
                                                       "    return id.replace('{','').replace('}', '').replace('-','').upper()\r\n" +
                                                       "  else:\r\n" +
                                                       "    return id[0:32].upper()";

                                    bResult = await CHaProGeoDBSrv.CalculateField (tempFeatureClass,
                                        sGISIDField, "reformat_id(!" + sGISIDField + "!)", "PYTHON3",
                                        codeBlock, "TEXT");
                                    bOk = bResult;
                                }
                                else
                                {
                                    // Without FMTGUID, IDs longer than 32 characters are cut to
                                    // their first 32 and all IDs are uppercased, e.g. "ab12"
                                    // becomes "AB12".
                                    string codeBlock = "def truncate_id(id):\r\n" +
                                               "  if len(id) > 32:\r\n" +
                                               "    return id[0:32].upper()\r\n" +
                                               "  else:\r\n" +
                                               "    return id.upper()";

                                    bResult = await CHaProGeoDBSrv.CalculateField (tempFeatureClass,
                                        sGISIDField, "truncate_id(!" + sGISIDField + "!)", "PYTHON3", codeBlock,
                                        "TEXT");
                                    bOk = bResult;
                                }
                            }

                            // From here on the append reads from the temporary copy; if the export
                            // or calculation failed, bOk is false and the append is skipped.
                            inputFeatureClass = tempFeatureClass;

                            // Saving commits the temporary class before the append tool reads it;
                            // a failed save also turns bOk false.
                            bResult = await Project.Current.SaveEditsAsync ();
                            bOk &= bResult;
                        }


                        // append the fields that matter to the ZentaRio map feature into the output map
                        if (bOk)
                        {
                            // Only MOID receives a source field (the GIS ID from the temporary
                            // copy); the four code fields and LDMTYPE have no source, so appended
                            // rows arrive with those fields empty, which the MOTYPE fill and the
                            // edit callback below then set.
                            string append =
                                $"MOID \"MOID\" true true false 32 Text 0 0,First,#,{inputFeatureClass},{sGISIDField},{idStart},{idEnd};" +
                                $"MOTYPE \"MOTYPE\" true true false 4 Long 0 0,First,#;" +
                                $"SELCODE \"SELCODE\" true true false 4 Long 0 0,First,#;" +
                                $"DSPCODE \"DSPCODE\" true true false 4 Long 0 0,First,#;" +
                                $"UDFTYPE \"UDFTYPE\" true true false 4 Long 0 0,First,#;" +
                                $"LDMTYPE \"LDMTYPE\" true true false 4 Long 0 0,First,#";

                            bResult = await CHaProGeoDBSrv.Append(inputFeatureClass, outputFeatureClass,
                                append, "", "", "");
                            bOk = bResult;
                        }

                        // eliminate duplicates, using MOID as the key field
                        if (bOk)
                        {
                            bResult = await CHaProGeoDBSrv.DeleteIdentical(pMapFeatureClass.GetPath ().LocalPath,
                                    new List<string> { "MOID" });
                            bOk = bResult;
                        }

                        // A failed export, ID copy, append or dedupe ends the add with false.
                        if (!bOk) return returnValue;
                    }


                    // sets the MOTYPE
                    string sSQLScript = string.Format ($"UPDATE {pMapFeatureClass.GetName ()} SET MOTYPE = " +
											$"{GlobalConst.TYPE_ACTIVE (GlobalEnum.ApplicationType.GarsaLor)} WHERE " +
											$"MOTYPE IS NULL");
                    // Fills MOTYPE with the active type constant only on rows where it is still
                    // null, such as rows just appended.
                    CHaGeoDBSyncBaseSrv.Instance.ExecuteStatement (pMapFeatureClass, sSQLScript);

                    EditOperation oOp = new EditOperation ();
                    // The callback walks every feature of the map class, not only the appended
                    // ones, sets all four code fields and stores each feature; the cursor is
                    // disposed after the loop.
                    oOp.Callback (context =>
                    {
                        RowCursor pVertexCursor = pMapFeatureClass.Search (null, false);

                        while (pVertexCursor.MoveNext ())
                            if (pVertexCursor.Current is Feature pMapFeat)
                            {
                                pMapFeat[MapFld[(int)MapField.MOType]] = bIsNode
                                    ? GlobalConst.TYPE_NODE
                                    : GlobalConst.TYPE_LINK;
                                pMapFeat[MapFld[(int)MapField.SelCode]] = GlobalConst.TYPE_SELECTED;
                                pMapFeat[MapFld[(int)MapField.DspCode]] = GlobalConst.TYPE_DISPLAYED;
                                pMapFeat[MapFld[(int)MapField.UDFType]] = GlobalConst.TYPE_MODEL;

                                pMapFeat.Store ();
                            }

                        pVertexCursor.Dispose ();
                    }, pMapFeatureClass);

                    try
                    {
                        // A false result shows the operation's error message; edits are saved to
                        // disk only after a successful run.
                        bResult = await oOp.ExecuteAsync ();
                        bOk = bResult;
                        if (bOk)
                        {
                            // flush writing back to disk
                            bResult = await Project.Current.SaveEditsAsync ();
                            bOk = bResult;
                        }
                        else
                        {
                            CMsgSrv.SysMsg (oOp.ErrorMessage, CHaMsgInfo.MsgType.E, CHaMsgInfo.MsgPlace.M,
                                MsgBoxStyle.ApplicationModal, false, true, "");
                        }
                    }
                    catch (GeodatabaseException gdbExc)
                    {
                        CMsgSrv.SysMsg (gdbExc.Message, CHaMsgInfo.MsgType.E, CHaMsgInfo.MsgPlace.M,
                            MsgBoxStyle.ApplicationModal, false, true, "");
                    }
                    finally
                    {
                        // The map class definition obtained for the shape check is disposed here
                        // once the add has run.
                        if (pMapFeatureClassDef != null) pMapFeatureClassDef.Dispose ();
                    }
                }
                else
                {
                    // Update
                    if (sFilter.Length > 0)
                    {
                        // A query filter is built only for non-empty filter text; a null filter
                        // means every row.
                        pQueryFilter = new QueryFilter ();
                        pQueryFilter.WhereClause = sFilter;
                    }

                    // Table
                    if (bTable)
                    {
                        // The count sizes the progress bar; with zero rows the loop is skipped and
                        // bOk keeps its true value from opening the tables.
                        if (sFilter.Length > 0)
                            nTotal = (int) pTable.GetCount (pQueryFilter);
                        else
                            nTotal = (int) pTable.GetCount ();

                        if (nTotal > 0)
                        {
                            if (sFilter.Length == 0) pQueryFilter = null;

                            using (RowCursor pRowCursor = pTable.Search (pQueryFilter, false))
                            {
                                CHaProgressBarSrv.Instance.InitProBar (Properties.Resources.STR_LOAD_GIS_DATA_TO_ZENTARIO, 0, nTotal, 0, 0);
                                while (pRowCursor.MoveNext ())
                                {
                                    using (Row pRow = pRowCursor.Current)
                                    {
                                        // The ID field is looked up on each row; a row without it
                                        // is skipped before the counter and the progress bar move.
                                        nGISFld = pRow.FindField (sGISIDField);
                                        if (nGISFld < 0)
                                            continue;

                                        string sElmID = Convert.ToString (pRow[nGISFld]);
                                        // ProcessElmID's result must be non-empty for the row to
                                        // be used.
                                        sElmID = ProcessElmID (sElmID, bFormatGUID, bUpdateLog, sLogfile, oAPI, nCount);

                                        bOk = sElmID.Length > 0;
                                        // Domain membership and then active membership are checked
                                        // by seeking the ID, and only while the previous checks
                                        // still hold.
                                        if (bDomain && bOk) bOk = oDMTable.RecSeek (sElmID);
                                        if (bActive && bOk) bOk = oActTable.RecSeek (sElmID);

                                        if (bOk)
                                        {
                                            bUpdated = false;
                                            // The ID must exist in all three model tables; with &&
                                            // a failed seek stops the later seeks, so those
                                            // buffers keep their earlier contents.
                                            if (oGeoTable.SeekRecord (sElmID, oGeoRec,
                                                    DBConst.XDBRecAccept.DBRecExist_ExitForSuccess, true) &&
                                                oInfoTable.SeekRecord (sElmID, oInfoRec,
                                                    DBConst.XDBRecAccept.DBRecExist_ExitForSuccess, true) &&
                                                oHydTable.SeekRecord (sElmID, oHydRec,
                                                    DBConst.XDBRecAccept.DBRecExist_ExitForSuccess, true))
                                            {
                                                //Update object from gis to garsalor;

                                                UpdateGIS2DB (ref sElmID, nDataType != 5, false, false, true,
                                                    pRow, oMapList, oGISList, ref oGeoTable, ref oInfoTable,
                                                    ref oHydTable, ref oVertexTable, ref oGeoRec, ref oInfoRec,
                                                    ref oHydRec, ref oVertexRec, out bUpdated);

                                                // UpdateGIS2DB reports through its out flag whether
                                                // anything changed; only changed IDs are logged and
                                                // added to the selection set. This branch passes the
                                                // row with geometry off and the last flag on, unlike
                                                // the feature-class branches.
                                                if (bUpdated)
                                                {
                                                    if (bUpdateLog)
                                                        oAPI.LogMsg (@"Updated Record: " + sElmID, sLogfile);

                                                    if (oSSTable != null)
                                                        CHaXDBSrv.Instance.InsertRecEx (sElmID, oSSRec, oSSTable);
                                                }
                                            }
                                        }

                                        // The counter includes rows rejected by the ID, domain,
                                        // active or seek checks, so counts reports rows read, not
                                        // rows updated.
                                        nCount++;
                                        CHaProgressBarSrv.Instance.StepProBar (nCount, false);
                                    }
                                }
                            }

                            // bOk was reused as a per-row flag inside the loop, so it is set true
                            // here and a finished table pass counts as success.
                            bOk = true;
                        }
                    }
                    //Feature Class
                    else
                    {
                        if (sFilter.Length > 0)
                            nTotal = (int) pFeatureClass.GetCount (pQueryFilter);
                        else
                            nTotal = (int) pFeatureClass.GetCount ();

                        // Spatial matching loops over the map features, so the progress total
                        // becomes the map feature count, e.g. 500 source rows and 120 map features
                        // give a bar of 120.
                        if (nTotal > 0 & bSpatialRelate)
                            nTotal = (int) pMapFeatureClass.GetCount ();

                        if (nTotal > 0)
                        {
                            CHaProgressBarSrv.Instance.InitProBar (Properties.Resources.STR_LOAD_GIS_DATA_TO_ZENTARIO, 0, nTotal, 0, 0);
                            if (bSpatialRelate)
                            {
                                // Walks every map-layer feature; the loop ends once the cursor's
                                // current item is no longer a Feature.
                                if (pMapFeatureCursor != null) pMapFeatureCursor.Dispose ();
                                pMapFeatureCursor = pMapFeatureClass.Search (null, false);
                                pMapFeatureCursor.MoveNext ();
                                pMapFeature = pMapFeatureCursor.Current as Feature;

                                while (pMapFeature != null)
                                {
                                    // The element ID is read from the map feature's field at
                                    // position 2, not by name.
                                    string sElmID = Convert.ToString (pMapFeature[2]);
                                    sElmID = ProcessElmID (sElmID, bFormatGUID, bUpdateLog, sLogfile, oAPI, nCount);

                                    bOk = sElmID.Length > 0;
                                    if (bDomain && bOk) bOk = oDMTable.RecSeek (sElmID);
                                    if (bActive && bOk) bOk = oActTable.RecSeek (sElmID);

                                    if (bOk)
                                    {
                                        if (pFeatureCursor != null) pFeatureCursor.Dispose ();
                                        // Asks for source features related to this map feature's
                                        // shape by topology type, distance and filter; the
                                        // previous cursor is disposed first so only one stays
                                        // open.
                                        pFeatureCursor = await GetSpatialTopologyRcs (pFeatureClass,
                                            pMapFeature.GetShape (), nTopoType, rDist, sFilter);
                                        // The type test also works as a null check, so a null
                                        // cursor leaves no matching feature.
                                        if (pFeatureCursor is RowCursor)
                                        {
                                            // For topology type 2 the closest feature to the map
                                            // shape is taken; otherwise the first feature the
                                            // cursor yields is used.
                                            if (nTopoType == 2)
                                                pFeature =
                                                    CHaMapSelection.GetClosestFeature (pFeatureCursor,
                                                        pMapFeature.GetShape ());
                                            else
                                            {
                                                pFeatureCursor.MoveNext ();
                                                pFeature = pFeatureCursor.Current as Feature;
                                            }
                                        }
                                        else
                                            pFeature = null;

                                        // A map feature with no matching source feature is skipped
                                        // without touching the model tables.
                                        bOk = pFeature != null;
                                    }
                                    if (bOk)
                                    {
                                        bUpdated = false;
                                        // The match's attributes are written into the IDs found in
                                        // all three tables, with geometry included when bUpdateGeo
                                        // is set.
                                        if (oGeoTable.SeekRecord (sElmID, oGeoRec,
                                                DBConst.XDBRecAccept.DBRecExist_ExitForSuccess, true) &&
                                            oInfoTable.SeekRecord (sElmID, oInfoRec,
                                                DBConst.XDBRecAccept.DBRecExist_ExitForSuccess, true) &&
                                            oHydTable.SeekRecord (sElmID, oHydRec,
                                                DBConst.XDBRecAccept.DBRecExist_ExitForSuccess, true))
                                        {
                                            //Update object from gis to garsalor;

                                            UpdateGIS2DB (ref sElmID, nDataType != 5, false, bUpdateGeo, false,
                                                pFeature, oMapList, oGISList, ref oGeoTable, ref oInfoTable, ref oHydTable,
                                                ref oVertexTable, ref oGeoRec, ref oInfoRec, ref oHydRec, ref oVertexRec,
                                                out bUpdated);

                                            if (bUpdated)
                                            {
                                                if (bUpdateLog)
                                                    oAPI.LogMsg (@"Updated Record: " + sElmID, sLogfile);

                                                if (oSSTable != null)
                                                    CHaXDBSrv.Instance.InsertRecEx (sElmID, oSSRec, oSSTable);
                                            }
                                        }
                                    }

                                    // The next map feature is fetched before counting, so the
                                    // current feature counts whether or not it was updated.
                                    pMapFeatureCursor.MoveNext ();
                                    pMapFeature = pMapFeatureCursor.Current as Feature;

                                    nCount++;
                                    CHaProgressBarSrv.Instance.StepProBar (nCount, false);
                                }
                            }
                            else
                            {
                                // Same local-source rule as in the add path; it decides whether
                                // the geometry re-append can run.
                                bool isLocalFile = false;
                                using (var datastore = pFeatureClass.GetDatastore ())
                                {
                                    switch (datastore)
                                    {
                                        case FileSystemDatastore _:
                                            isLocalFile = true;
                                            break;
                                        case Geodatabase gdb:
                                            isLocalFile = gdb.GetGeodatabaseType () == GeodatabaseType.LocalFile
                                                          || gdb.GetGeodatabaseType () == GeodatabaseType.RemoteDatabase;
                                            break;
                                    }
                                }

                                // The cursor is shared with the edit callback below, which
                                // continues from the feature read here.
                                pFeatureCursor = pFeatureClass.Search (sFilter.Length > 0 ? pQueryFilter : null, false);
                                // The first feature is read to find the id field index and to
                                // confirm there is data. The callback starts from it.
                                pFeatureCursor.MoveNext ();

                                pFeature = pFeatureCursor.Current as Feature;
                                if (pFeature != null)
                                {
                                    // The ID field index is taken from the first feature and
                                    // reused for every feature of the same class.
                                    nGISFld = pFeature.FindField (sGISIDField);

                                    // These lists collect IDs during the callback and later narrow
                                    // the filter used by the geometry re-append.
                                    List<string> moidList = new List<string> ();
                                    List<string> domainIDList = new List<string> ();
                                    List<string> inactiveIDList = new List<string> ();

                                    EditOperation oOp = new EditOperation ();
                                    // A do-while is needed because the cursor already points at
                                    // the first feature; a while on MoveNext would skip it.
                                    oOp.Callback (context =>
                                    {
                                        do
                                        {
                                            if (pFeatureCursor.Current is Feature pVertexFeat)
                                            {
                                                // Counting happens before any check, so every source
                                                // feature counts toward counts.
                                                nCount++;
                                                CHaProgressBarSrv.Instance.StepProBar (nCount, false);

                                                string sElmID = Convert.ToString (pVertexFeat[nGISFld]);
                                                sElmID = ProcessElmID (sElmID, bFormatGUID, bUpdateLog, sLogfile, oAPI,
                                                    nCount);

                                                // Same ID, domain and active checks as in the other
                                                // update branches.
                                                bool validID = sElmID.Length > 0;
                                                if (bDomain && validID) validID = oDMTable.RecSeek (sElmID);
                                                if (bActive && validID) validID = oActTable.RecSeek (sElmID);

                                                bUpdated = false;
                                                if (validID)
                                                {
                                                    // With &= all three seeks always run, even when an
                                                    // earlier one fails, unlike the && chains elsewhere.
                                                    validID = oGeoTable.SeekRecord (sElmID, oGeoRec,
                                                        DBConst.XDBRecAccept.DBRecExist_ExitForSuccess, true);
                                                    validID &= oInfoTable.SeekRecord (sElmID, oInfoRec,
                                                        DBConst.XDBRecAccept.DBRecExist_ExitForSuccess, true);
                                                    validID &= oHydTable.SeekRecord (sElmID, oHydRec,
                                                        DBConst.XDBRecAccept.DBRecExist_ExitForSuccess, true);

                                                    if (validID)
                                                    {
                                                        //Update object from gis to garsalor;

                                                        UpdateGIS2DB (ref sElmID, nDataType != 5, false, bUpdateGeo, false,
                                                            pVertexFeat, oMapList, oGISList, ref oGeoTable, ref oInfoTable,
                                                            ref oHydTable,
                                                            ref oVertexTable, ref oGeoRec, ref oInfoRec, ref oHydRec,
                                                            ref oVertexRec,
                                                            out bUpdated);

                                                        if (bUpdated)
                                                        {
                                                            if (bUpdateLog)
                                                                oAPI.LogMsg (@"Updated Record: " + sElmID, sLogfile);

                                                            if (oSSTable != null)
                                                                CHaXDBSrv.Instance.InsertRecEx (sElmID,
                                                                    oSSRec,
                                                                    oSSTable);
                                                        }
                                                    }
                                                }

                                                // When geometry is updated from a local source, an
                                                // ID that UpdateGIS2DB did not change, including one
                                                // rejected above, is collected into moidList.
                                                if (bUpdateGeo && isLocalFile)
                                                {
                                                    if (!bUpdated)
                                                    {
                                                        moidList.Add (sElmID);
                                                    }
                                                    else
                                                    {
                                                        if (bDomain && !validID)
                                                            domainIDList.Add (sElmID);

                                                        if (bActive && !validID)
                                                            inactiveIDList.Add (sElmID);
                                                    }
                                                }
                                            }
                                        } while (pFeatureCursor.MoveNext ());
                                    }, pMapFeatureClass);

                                    try
                                    {
                                        // A false result shows the edit operation's error; a
                                        // geodatabase exception is shown and also clears bOk, and
                                        // the check below then returns false before any filter or
                                        // geometry work.
                                        bResult = await oOp.ExecuteAsync ();

                                        bOk = bResult;
                                        if (bOk)
                                        {
                                            // flush writing back to disk
                                            await Project.Current.SaveEditsAsync ();
                                        }
                                        else
                                        {
                                            CMsgSrv.SysMsg (oOp.ErrorMessage, CHaMsgInfo.MsgType.E, CHaMsgInfo.MsgPlace.M,
                                                MsgBoxStyle.ApplicationModal, false, true, "");
                                        }
                                    }
                                    catch (GeodatabaseException gdbExc)
                                    {
                                        CMsgSrv.SysMsg (gdbExc.Message, CHaMsgInfo.MsgType.E, CHaMsgInfo.MsgPlace.M,
                                            MsgBoxStyle.ApplicationModal, false, true, "");
                                        bOk = false;
                                    }

                                    if (!bOk)
                                        return returnValue;

                                    if (moidList.Count > 0)
                                    {
                                        // Builds a quoted, comma-separated SQL list with single
                                        // quotes doubled, e.g. A1 and O'B become 'A1','O''B'; the
                                        // trailing comma is removed afterwards.
                                        StringBuilder moidIn = new StringBuilder ();
                                        foreach (string elementMOID in moidList)
                                        {
                                            moidIn.Append ("'" + elementMOID.Replace ("'", "''") + "',");
                                        }

                                        if (moidIn.Length > 0)
                                        {
                                            moidIn.Remove (moidIn.Length - 1, 1);

                                            if (sFilter.Length > 0)
                                            {
                                                // An existing filter is narrowed with AND, e.g.
                                                // "ZONE = 3" becomes "ZONE = 3 AND <id field> IN
                                                // ('A1','B2')"; without one the IN clause becomes
                                                // the whole filter.
                                                sFilter += $" AND {sGISIDField} IN ({moidIn.ToString ()})";
                                            }
                                            else
                                            {
                                                sFilter = sGISIDField + " IN (" +
                                                          moidIn.ToString () +
                                                          ")";
                                            }
                                        }
                                    }

                                    if (domainIDList.Count > 0)
                                    {
                                        // Same quoted-list construction as above, used to keep
                                        // only the listed IDs.
                                        StringBuilder moidDomainIn = new StringBuilder ();
                                        foreach (string elementDomainMOID in domainIDList)
                                        {
                                            moidDomainIn.Append ("'" + elementDomainMOID.Replace ("'", "''") + "',");
                                        }

                                        if (moidDomainIn.Length > 0)
                                        {
                                            moidDomainIn.Remove (moidDomainIn.Length - 1, 1);

                                            if (sFilter.Length > 0)
                                            {
                                                sFilter += $" AND {sGISIDField} IN ({moidDomainIn.ToString ()})";
                                            }
                                            else
                                            {
                                                sFilter = sGISIDField + " IN (" +
                                                          moidDomainIn.ToString () +
                                                          ")";
                                            }
                                        }
                                    }

                                    if (inactiveIDList.Count > 0)
                                    {
                                        StringBuilder moidInactiveIn = new StringBuilder ();
                                        foreach (string elementInactiveMOID in inactiveIDList)
                                        {
                                            moidInactiveIn.Append ("'" + elementInactiveMOID.Replace ("'", "''") + "',");
                                        }

                                        if (moidInactiveIn.Length > 0)
                                        {
                                            moidInactiveIn.Remove (moidInactiveIn.Length - 1, 1);

                                            if (sFilter.Length > 0)
                                            {
                                                // This list excludes its IDs with NOT IN instead of
                                                // selecting them.
                                                sFilter += $" AND {sGISIDField} NOT IN ({moidInactiveIn.ToString ()})";
                                            }
                                            else
                                            {
                                                sFilter = sGISIDField + " NOT IN (" +
                                                          moidInactiveIn.ToString () +
                                                          ")";
                                            }
                                        }
                                    }

                                    // Re-appends geometry: the filtered source is exported to the
                                    // temporary class, its IDs are optionally reformatted, MOID is
                                    // widened if needed, the copy is appended into the map class,
                                    // and MOID is then normalized.
                                    if (bUpdateGeo & isLocalFile)
                                    {
                                        // Despite their names, fcOutput holds the source path used
                                        // as export input, and fcInput holds the map class that
                                        // receives the append.
                                        string fcOutput = pTable.GetPath ().LocalPath;
                                        string fcInput = pMapFeatureClass.GetPath ().LocalPath;

                                        using (FeatureClassDefinition gisFeatureClassDef = pFeatureClass.GetDefinition ())
                                        using (Datastore gisDatastore = pFeatureClass.GetDatastore ())
                                        using (Geodatabase mapGeodatabase = pMapFeatureClass.GetDatastore () as Geodatabase)
                                        {
                                            Field moidField = CHaProGeoDBSrv.GetField (pMapFeatureClass.GetDatastore () as Geodatabase,
                                                pMapFeatureClass.GetName (), "MOID");

                                            IEnumerable<Field> gisFields = gisFeatureClassDef.GetFields ();
                                            Field gisidField = gisFields.FirstOrDefault (x => x.Name == sGISIDField);

                                            string suffix = "temp_" + pMapFeatureClass.GetName ();

                                            // Any leftover temporary class is deleted so the
                                            // export can create it again.
                                            bResult = CHaFeatureTblSrv.FeatureClassExists (mapGeodatabase, suffix);
                                            if (bResult)
                                            {
                                                await CHaProGeoDBSrv.DeleteFeatureClass (mapGeodatabase.GetPath ().LocalPath + "\\" + suffix);
                                            }

                                            // Unlike the add path, the exported ID keeps the
                                            // source field's own length instead of a fixed 38.
                                            string def =
                                                $"{sGISIDField} \"{sGISIDField}\" true true false {gisidField.Length} TEXT 0 0" +
                                                $",First,#,{fcOutput},{sGISIDField},-1,-1";

                                            string output = mapGeodatabase.GetPath ().LocalPath + "\\" + suffix;

                                            if (bOk)
                                            {
                                                // The export uses the filter extended with the
                                                // collected ID lists.
                                                bResult = await CHaProGeoDBSrv.ExportFeature (fcOutput, output, sFilter, def, "");
                                                bOk = bResult;
                                            }

                                            if (bOk & bFormatGUID)
                                            {
                                                // Braces and hyphens are removed and the text
                                                // uppercased for every ID, with no length test,
                                                // unlike the add path's function.
                                                bResult = await CHaProGeoDBSrv.CalculateField (
                                                    output,
                                                    sGISIDField,
                                                    "!" + sGISIDField + "!.replace('{','').replace('}','').replace('-','').upper()",
                                                    "PYTHON3", null, "TEXT");
                                                bOk = bResult;
                                            }

                                            // The temporary copy becomes the append source.
                                            fcOutput = output;

                                            // widen the MOID field to hold formatted IDs
                                            if (bOk && bFormatGUID && moidField.Length <= 32)
                                            {
                                                // The field description copies MOID's current
                                                // definition and changes only its length to 38.
                                                FieldDescription fld = new FieldDescription (moidField) { Length = 38 };
                                                bOk = CHaProGeoDBSrv.ModifyField (pMapFeatureClass.GetDatastore () as Geodatabase,
                                                    pMapFeatureClass, fld, "MOID");
                                            }

                                            // append the fields that matter to the ZentaRio map feature into the output map
                                            string update =
                                                $"MOID \"MOID\" true true false 38 Text 0" +
                                                $" 0,First,#,{fcOutput},{sGISIDField},0,32;" +
                                                $"MOTYPE \"MOTYPE\" true true false 4 Long 0 0,First,#;" +
                                                $"SELCODE \"SELCODE\" true true false 4 Long 0 0,First,#;" +
                                                $"DSPCODE \"DSPCODE\" true true false 4 Long 0 0,First,#;" +
                                                $"UDFTYPE \"UDFTYPE\" true true false 4 Long 0 0,First,#;" +
                                                $"LDMTYPE \"LDMTYPE\" true true false 4 Long 0 0,First,#";

                                            // The mapping takes MOID from characters 0 to 32 of
                                            // the GIS ID, and the GIS ID field and MOID are passed
                                            // as the fourth and fifth arguments, where the add
                                            // path passes empty strings.
                                            bResult = await CHaProGeoDBSrv.Append (
                                                fcOutput,
                                                fcInput,
                                                update,
                                                sGISIDField, 
                                                "MOID",
                                                ""
                                            );
                                            bOk = bResult;

                                            // After the append, MOID is normalized over the whole
                                            // map class: stripped and uppercased with FMTGUID,
                                            // otherwise cut to 32 characters and uppercased.
                                            if (bOk)
                                            {
                                                if (bFormatGUID)
                                                {
                                                    bResult = await CHaProGeoDBSrv.CalculateField (pMapFeatureClass.GetPath ().LocalPath, "MOID",
                                                        "!MOID!.replace('{','').replace('}','').replace('-','').upper()",
                                                        "PYTHON3", null, "TEXT");
                                                    bOk = bResult;
                                                }
                                                else
                                                {
                                                    string codeBlock = "def truncate_id(id):\r\n" +
                                                                    "  if len(id) > 32:\r\n" +
                                                                    "    return id[0:32].upper()\r\n" +
                                                                    "  else:\r\n" +
                                                                    "    return id.upper()";

                                                    bResult = await CHaProGeoDBSrv.CalculateField (pMapFeatureClass.GetPath ().LocalPath, "MOID", "truncate_id(!MOID!)",
                                                        "PYTHON3", codeBlock, "TEXT");
                                                    bOk = bResult;
                                                }
                                            }
                                        }
                                    }

                                    // Rows brought in by the append may have no MOTYPE, so the
                                    // null ones get the active type constant, as in the add path.
                                    string sSQLScript = string.Format ($"UPDATE {pMapFeatureClass.GetName ()} SET MOTYPE = " +
											$"{GlobalConst.TYPE_ACTIVE (GlobalEnum.ApplicationType.GarsaLor)} WHERE " +
											$"MOTYPE IS NULL");
                                    CHaGeoDBSyncBaseSrv.Instance.ExecuteStatement (pMapFeatureClass, sSQLScript);

                                    // flush writing back to disk
                                    bResult = await Project.Current.SaveEditsAsync ();
                                    // A failed save turns the overall result false.
                                    bOk &= bResult;
                                }
                            }
                        }
                    }
                }

                // Every mode that reaches here adds its count; the add path leaves nCount at 0,
                // and early returns add nothing.
                counts.Add (nCount);

                if (bOk)
                {
                    // Only the processed data type is refreshed, and only after success.
                    await CHaMapSrv.Instance.RefreshModelData (new List<int> { nDataType });
                }

                returnValue = bOk;
            }
            catch (Exception e)
            {
                // Any unexpected exception is shown with its full text and the load reports false.
                CMsgSrv.SysMsg (Properties.Resources.STR_UPDATE_GIS_TO_GARSALOR1 + e.ToString (),
                               CHaMsgInfo.MsgType.E, CHaMsgInfo.MsgPlace.M, MsgBoxStyle.Information, false, true, "");

                returnValue = false;
            }
            finally
            {
                // Runs on every exit, including early returns and delete, so the progress bar is
                // cleared and all opened tables and cursors are released.
                CHaProgressBarSrv.Instance.ResetProBar();

                if (oGeoTable != null) oGeoTable.Reset();
                oGeoTable = null;

                if (oInfoTable != null) oInfoTable.Reset();
                oInfoTable = null;

                if (oHydTable != null) oHydTable.Reset();
                oHydTable = null;

                if (oDMTable != null) oDMTable.Reset();
                oDMTable = null;

                if (oActTable != null) oActTable.Reset();
                oActTable = null;

                if (oSSTable != null) oSSTable.Reset();

                if (oVertexTable != null) oVertexTable.Reset();

                if (pFeatureCursor != null) pFeatureCursor.Dispose();
                pFeatureCursor = null;

                if (pMapFeatureCursor != null) pMapFeatureCursor.Dispose();
                pMapFeatureCursor = null;
            }

            return returnValue;
        }

        #endregion   // Update GIS to GarsaLor
    }
}
