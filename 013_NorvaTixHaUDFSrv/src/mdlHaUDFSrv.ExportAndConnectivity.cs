/*
 * Runs the utility-data ("UDF") jobs that read and write the project's UDF tables: customer
 * notification, listing closed valves, packing the tables, exporting a table to CSV and a
 * connectivity review of hydrants or valves against the pipe network. The connectivity review
 * chains private steps in a fixed order: it clears old results, runs a Near analysis that writes
 * NEAR_FID and NEAR_DIST onto the point layer, copies those values into the UDF table, then finds
 * each point's nearer pipe end node and counts the pipes linked to it. Each step returns false to
 * stop the chain, and errors are reported through CMsgSrv.SysMsg rather than thrown. XDBTable
 * handles are released with Reset once a method is done with them, including on early returns.
 */
using ArcGIS.Core.CIM;
using ArcGIS.Core.Data;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Framework;
using ArcGIS.Desktop.Framework.Dialogs;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.DataAccess;
using Obvebex.HaSrvReg;
using Obvebex.HaTools;
using ZentaRio.Common;
using ZentaRio.HaMapSrv;
using Microsoft.VisualBasic;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using static NorvaTix.HaUDFSrv.CHaUDFDBSrv;
using DialogResult = System.Windows.Forms.DialogResult;

namespace NorvaTix.HaUDFSrv
{
    public partial class mdlHaUDFSrv
    {
        /// <summary>
        /// Loads the UDF settings and shows the notification form modally, owned by the attribute
        /// browser form. It shows nothing if there are no settings or if the form's asynchronous
        /// Init returns false.
        /// </summary>
        public async static void NotifyCustomer()
        {
            CHaUDFInfo pUDFInfo = GetUDFInfo();
            if (pUDFInfo == null)
                return;
            frmNotification oFrm = new frmNotification();
            if (await oFrm.Init(pUDFInfo))
                oFrm.ShowDialog(CHaMapSrv.Instance.GetAttrBrowserForm());
        }

        /// <summary>
        /// Splits a comma-separated valve string into a list by taking the first token and then
        /// continuing with the text after it, until nothing is left. For example, "V1,V2" gives
        /// "V1" and then "V2". An empty string gives an empty list. sValves must not be null,
        /// because its Length is read first.
        /// </summary>
        static Obvebex.Common.HnStrList GetValveList(string sValves)
        {
            Obvebex.Common.HnStrList lstValve = new Obvebex.Common.HnStrList();
            if (sValves.Length < 1)
                return lstValve;

            // The loop ends only once AfterFirstToken has used up the whole string.
            CHaStrHandle oHandle = new CHaStrHandle();
            string sToken = "";
            string sValve = "";
            sValve = sValves;
            while (sValve.Length > 0)
            {
                sToken = oHandle.GetFirstToken(sValve, ",");
                lstValve.Add(sToken);
                sValve = oHandle.AfterFirstToken(sValve, ",");
            }
            return lstValve;
        }

        /// <summary>
        /// Builds a comma-joined string of the valve IDs in the close-valve table that
        /// lstOpenValve.Find does not match. It returns "" when the table cannot be opened or has
        /// no records.
        /// </summary>
        private static string GetClosedValves(Obvebex.Common.HnStrList lstOpenValve)
        {
            XDBTable oTable = OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoCloseVlv, -999, -999);
            if (oTable == null)
                return "";

            // RecTop positions on the first record. Without a first record, the do/while below
            // would read from an empty table.
            if (!oTable.RecTop(1))
            {
                oTable.Reset();
                oTable = null;
                return "";
            }
            string sValve = "";
            string sValves = "";
            HnField oField = new HnField();
            do
            {
                if (oTable.FetchField(1, oField, false))
                {
                    // Field 1 of the close-valve table holds the valve ID. Blank IDs are skipped
                    // after trimming.
                    sValve = CHaStrHandle.StrTrim(oField.Value);
                    if (sValve.Length > 0)
                    {
                        // A valve is kept only when Find returns 0 for it. For example, with table
                        // rows V1, V2 and V3, where Find returns 0 for V1 and V3 only, the result
                        // is "V1,V3".
                        if (lstOpenValve.Find(sValve, 1) == 0)
                        {
                            // Commas go only between entries, so the result never starts or ends
                            // with one.
                            if (sValves != "")
                                sValves += ",";
                            sValves += sValve;
                        }
                    }
                }
            }
            while (oTable.RecSkip(1, 1));

            oTable.Reset();
            oTable = null;
            return sValves;
        }

        /// <summary>
        /// UDF files live in a "UDF" subfolder of the project database folder.
        /// </summary>
        static string GetUDFDBPath()
        {
            CHaXDBSrv oDBSrv = CHaXDBSrv.GetDBSrv();
            return oDBSrv.GetPrjDBPath() + "\\UDF";
        }

        public static void PublishToArcGISOnline()
        {

        }

        static bool CopyFeature(ArcGIS.Core.Data.Feature pInFeature, ArcGIS.Core.Data.Feature pOutFeature, string sOIDFld, string sShapeFLD)
        {
            return true;
        }

        /// <summary>
        /// Packs every UDF table whose enum value lies from TableInfoUDFPipe to TableInfoUDFSeq
        /// inclusive. This relies on the enum values in that range being consecutive.
        /// </summary>
        public static void PackUDFTables()
        {
            for(UDFTableInfo eTable = CHaUDFDBSrv.UDFTableInfo.TableInfoUDFPipe; eTable <= CHaUDFDBSrv.UDFTableInfo.TableInfoUDFSeq; eTable++)
            {
               XDBTable pTable = OpenUDFTable(eTable, -999, -999);
               // Tables that fail to open are skipped without a message. Each table that is packed
               // gets its own message box.
               if (pTable != null)
               {
                    pTable.Pack();
                    Obvebex.HaSrvReg.CHaBase.SysMsg("Table " + pTable.GetFileName() + " has been packed.", CHaMsgInfo.MsgType.InfoForUser, CHaMsgInfo.MsgPlace.MsgBox, MsgBoxStyle.ApplicationModal, false, true, "");
                }
               pTable = null;
            }
        }

        /// <summary>
        /// Makes sure the UDF and UDF\Output folders exist, then empties the Output folder and
        /// writes the sequence table to test.csv inside it.
        /// </summary>
        public static bool ExportUDFInfo(int fromSeq, int toSeq)
        {
            bool bResult = false;
            Obvebex.Common.Core.CHaXDBSrv oDBSrv = Obvebex.Common.Core.CHaXDBSrv.GetDBSrv();
            if (oDBSrv == null)
                return bResult;


            string str = "";
            str = oDBSrv.GetPrjDBPath() + "\\UDF\\";
            // CreateDirectory is only reached when the folder is missing, so any existing content
            // is left in place.
            if (!Directory.Exists(str))
            {
                Directory.CreateDirectory(str);
            }


            str += "Output";
            if (!Directory.Exists(str))
            {
                Directory.CreateDirectory(str);
            }

            DirectoryInfo oDir = new DirectoryInfo(str);
            // Every file already in Output is deleted, so each export starts with an empty folder.
            foreach (FileInfo f in oDir.GetFiles())
                f.Delete();

            string fileCSV = oDir.FullName + "\\test.csv";
            // The result of ExportToCSV is not checked, so the method returns true once the folder
            // work succeeds.
            ExportToCSV(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFSeq, fileCSV);
            bResult = true;

            return bResult;
        }

        /// <summary>
        /// Writes one UDF table to a CSV file. The first line is the field names and each record
        /// follows on its own line. It returns false if the table cannot be opened, has no records
        /// or has no table info, or if any exception occurs; in that case nothing is written.
        /// </summary>
        public static bool ExportToCSV(UDFTableInfo tableInfo, string csvFile)
        {
            bool bResult = false;
            XDBTable oTable = null;
            try
            {
                oTable = OpenUDFTable(tableInfo, -999, -999);
                if (oTable == null)
                    return bResult;

                // An early return here still passes through finally, which resets the open table.
                if (!oTable.RecTop(1))
                    return bResult;

                HnTableInfo hnInfo = GetUDFTableInfo(tableInfo);
                if (hnInfo == null)
                    return bResult;

                int nFields = hnInfo.FieldCount;
                StringBuilder buffer = new StringBuilder();
                // Field positions are 1-based, running from 1 to FieldCount.
                for (int i = 1; i <= nFields; i++)
                {
                    HnField oField = hnInfo.field(i, 1);
                    buffer.Append(oField.m_strName + ",");
                }
                // Drops the comma after the last field name. For fields A, B and C, the header
                // becomes "A,B,C".
                buffer.Remove(buffer.Length - 1, 1);
                buffer.Append("\r\n");

                do
                {
                    // Each value is wrapped in double quotes. The row starts with one quote, and
                    // every value is followed by "\",\"". For values a, b and c, the buffer holds
                    // "a","b","c"," before trimming.
                    buffer.Append("\"");
                    for (int i = 1; i <= nFields; i++)
                    {
                        HnField pField = new HnField();
                        if (oTable.FetchField(i, pField, false))
                        {
                            buffer.Append(CHaStrHandle.StrTrim(pField.Value) + "\",\"");
                        }
                        else
                        {
                            // A field that cannot be fetched still takes up its column, as an
                            // empty quoted value.
                            buffer.Append("\",\"");
                        }
                    }
                    // Removing the last two characters leaves the row ending in a closing quote:
                    // "a","b","c".
                    buffer.Remove(buffer.Length - 2, 2);
                    buffer.Append("\r\n");
                }
                while (oTable.RecSkip(1, 1));

                oTable.Reset();
                oTable = null;

                // The whole file is built in memory and written at once, which overwrites any
                // existing file at csvFile.
                File.WriteAllText(csvFile, buffer.ToString());
                bResult = true;
                return bResult;
            }
            catch (Exception e)
            {
                return bResult;
            }
            finally
            {
                if (oTable != null)
                    oTable.Reset();
                oTable = null;
            }
        }

        /// <summary>
        /// Runs the connectivity review for hydrants (bIsHydrant true) or valves. The point layer,
        /// ID field and search distance all come from the UDF settings, and the results are written
        /// into the matching UDF table. Each step's false result ends the review, and any exception
        /// is shown as an error and returns false.
        /// </summary>
        public async static Task<bool> ConnectivityReview(bool bIsHydrant)
        {
            FeatureLayer pPntFeatLayer;
            bool returnValue = false;

            CHaUDFInfo pUDFInfo = GetUDFInfo();
            if (pUDFInfo == null)
                return returnValue;

            // An active map view with a map is required, because both the point layer and the pipe
            // layer are looked up in the active map.
            if (MapView.Active == null || MapView.Active.Map == null)
                return returnValue;

            Map pMap = MapView.Active.Map;
            XDBTable poTable = null;
            string sLayerFullPath = string.Empty;
            string sUDFPntIDField = string.Empty;
            double rMaxDist = 0;
            HnTableInfo oTableInfo;
            try
            {
                //Get layer path and ID field
                if (bIsHydrant)
                {
                    // The UDF table, its table info, the layer name, the ID field and the search
                    // distance are chosen together. This keeps the hydrant and valve results from
                    // mixing.
                    poTable = OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFHydr, -999, -999);
                    oTableInfo = GetUDFTableInfo(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFHydr);
                    sLayerFullPath = pUDFInfo.m_sHydrantLayer;
                    sUDFPntIDField = pUDFInfo.m_sHydrantIDFld;
                    rMaxDist = pUDFInfo.m_rHydrantSearchDistance;
				}
                else
                {
                    poTable = OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFValve, -999, -999);
                    oTableInfo = GetUDFTableInfo(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFValve);
                    sLayerFullPath = pUDFInfo.m_sValveLayer;
                    sUDFPntIDField = pUDFInfo.m_sValveIDFld;
                    rMaxDist = pUDFInfo.m_rValveSearchDistance;
                }

                //Get feature point layer, featurecls
                Layer pLayer = await CHaLayerSrv.GetMapLayerByName(pMap, sLayerFullPath, esriGeometryType.esriGeometryPoint);
                // The layer is requested as a point layer. If no layer matches or it is not a
                // feature layer, the review stops before any table is changed.
                pPntFeatLayer = pLayer as FeatureLayer;
                if (pPntFeatLayer == null)
                    return returnValue;

                // clear previously field values
                returnValue = ClearPreviousResults(poTable);
                // Old distances, node IDs and pipe counts are cleared before the new search.
                // Points that find no pipe this time are therefore left empty rather than keeping
                // earlier values.
                if (!returnValue)
                    return returnValue;

                // layer fc                
                ArcGIS.Core.Data.FeatureClass pUDFPntFeatCls = await QueuedTask.Run<ArcGIS.Core.Data.FeatureClass>(
                    async() =>
                    {
                        // The feature class is read on the QueuedTask thread, as ArcGIS Pro data
                        // access requires.
                        ArcGIS.Core.Data.FeatureClass oFeatCls = await CHaLayerSrv.GetFeatureClass(pPntFeatLayer);
                        if (oFeatCls == null)
                            return null;

                        // For a shapefile source, ".shp" is added to the captured sLayerFullPath.
                        // The path is then passed to the Near analysis after this await, so the
                        // change is in place before it is used.
                        if (oFeatCls.GetDatastore() is FileSystemDatastore)
                        {
                            if (!sLayerFullPath.EndsWith(".shp"))
                                sLayerFullPath = sLayerFullPath + ".shp";
                        }
                        return oFeatCls;
                    });

                // pipe fc
                ArcGIS.Core.Data.FeatureClass pPipeFeatCls = null;
                // The pipe layer is found by its model element type, not by a name from the
                // settings.
                FeatureLayer pPipeFeatLayer = CHaModelBaseSrv.Instance.GetLayerByElmType(pMap, CHaModelBaseSrv.glBasePipeElm, "") as FeatureLayer;
                pPipeFeatCls = await CHaLayerSrv.GetFeatureClass(pPipeFeatLayer);
             

                //Find nearest pipe and save into table
                returnValue = await FindNearestPipes(pMap, pUDFPntFeatCls, pPipeFeatCls, sLayerFullPath, rMaxDist);
                // Near writes NEAR_FID and NEAR_DIST onto the point feature class. The next two
                // steps read those fields, so they must run after it.
                if (!returnValue)
                    return returnValue;

                //Update pipe distance and nearest pipe fields
                returnValue = await UpdateConnectivityFields(pUDFPntFeatCls, pPipeFeatCls, poTable, oTableInfo, sUDFPntIDField);
                if (!returnValue)
                    return returnValue;

                //Calculate Nearest Connected node distance
                returnValue = await CalculateConnectedNodeDistance(pUDFPntFeatCls, pPipeFeatCls, sUDFPntIDField, poTable, rMaxDist);

                // The final step's result is the result of the whole review.
                return returnValue;
            }
            catch (Exception e)
            {
                CMsgSrv.SysMsg("Connectivity review process failed: " + "\r\n" + e.Message, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.Default, MsgBoxStyle.ApplicationModal, false, true, "");
                return returnValue;
            }
            finally
            {
                // Runs on every exit path, including early returns and exceptions, so the UDF
                // table is always reset.
                if (poTable != null)
                    poTable.Reset();
                poTable = null;
            }
        }

        /// <summary>
        /// Calls the Near analysis with the point layer path as input and the project's Map.gdb
        /// Pipe class as the near features. It limits the search to rMaxDist in the map's unit. The
        /// two feature classes are only checked for null here; they are not passed to Near.
        /// </summary>
        private static async Task<bool> FindNearestPipes(Map pMap, ArcGIS.Core.Data.FeatureClass pUDFPntFeatCls, ArcGIS.Core.Data.FeatureClass pPipeFeatCls, string sLayerFullPath, double rMaxDist)
        {
            bool returnValue = false;
            try
            {
                if (pUDFPntFeatCls == null || pPipeFeatCls == null)
                    return returnValue;

                string inFClassPath = CHaPrjSrv.GetPrjDBPath() + @"\Map\Map.gdb\Pipe";
                string unitName = CHaMapExtent.GetMapUnit();
                // Each output field maps the name produced by Near to the field name used on the
                // point class. Both keep the same names, NEAR_FID and NEAR_DIST, which the later
                // steps query.
                IDictionary<string, string> outputFields = new Dictionary<string, string>() { { "NEAR_FID", "NEAR_FID" }, { "NEAR_DIST", "NEAR_DIST" } };
                returnValue = await CHaSpatialAnalysis.Near(sLayerFullPath, inFClassPath, rMaxDist, unitName, outputFields);

                return returnValue;
            }
            catch (Exception e)
            {
                CMsgSrv.SysMsg("Failed to find nearest pipes : " + "\r\n" + e.Message, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.Default, MsgBoxStyle.ApplicationModal, false, true, "");
                return returnValue;
            }
        }

        /// <summary>
        /// Copies each matched point's near distance and nearest pipe MOID into HX_DIST2PI and
        /// PIPE_ID of the UDF table. It updates the record found for the point's ID, or appends a
        /// new one if none is found.
        /// </summary>
        private static async Task<bool> UpdateConnectivityFields(ArcGIS.Core.Data.FeatureClass pUDFPntFeatCls, ArcGIS.Core.Data.FeatureClass pPipeFeatCls,
                                                                XDBTable oTable, HnTableInfo oTableInfo, string sIDField)
        {
            bool returnValue = false;
            try
            {
                // udf Info
                CHaUDFInfo pUDFInfo = GetUDFInfo();
                if (pUDFInfo == null)
                    return returnValue;

                // The pipe layer must still be present in the active map as a feature layer;
                // otherwise nothing is written.
                if (!(CHaModelBaseSrv.Instance.GetLayerByElmType(MapView.Active.Map, CHaModelBaseSrv.glBasePipeElm, "") is FeatureLayer))
                    return false;

                IList<NearElemMapping> nearMappings = new List<NearElemMapping>();
                // All feature reads happen in one QueuedTask, which gathers the matches into
                // nearMappings. The table writes happen afterwards, outside it.
                await QueuedTask.Run(() =>
                {
                    // where clause
                    QueryFilter oQryFilter = new QueryFilter();
                    // The filter skips points that Near left unmatched, since -1 marks a point
                    // with no pipe within the search distance.
                    oQryFilter.WhereClause = "NEAR_FID <> -1";

                    RowCursor pRowCursor = pUDFPntFeatCls.Search(oQryFilter, false);
                    while (pRowCursor.MoveNext())
                    {
                        ArcGIS.Core.Data.Feature pFeature = pRowCursor.Current as ArcGIS.Core.Data.Feature;

                        // find fields in udf table
                        if (pFeature[sIDField] != null)
                        {
                            // Points whose ID field is null are skipped and get no record.
                            string udfElemID = pFeature[sIDField].ToString();
                            double nearDist = Convert.ToDouble(pFeature["NEAR_DIST"]);
                            long objID = Convert.ToInt64(pFeature["NEAR_FID"]);

                            //with InfoPipes, using 'Where NEAR_FID <> -1' doesnt work.
                            //So, Use query filter for loading exact pipe object.
                            QueryFilter pQryFilter = new QueryFilter();
                            // NEAR_FID holds the object ID of the nearest pipe, so the pipe is
                            // loaded by that ID. A point whose pipe is not found adds no mapping.
                            pQryFilter.ObjectIDs = new List<long>() { objID };
                            RowCursor pendRowCursor = pPipeFeatCls.Search(pQryFilter, true);

                            // modelpipe info from near table
                            if (pendRowCursor.MoveNext())
                            {
                                ArcGIS.Core.Data.Feature pPipeFeature = pendRowCursor.Current as ArcGIS.Core.Data.Feature;
                                nearMappings.Add(new NearElemMapping()
                                {
                                    UDFElemID = udfElemID,
                                    Distance = nearDist,
                                    ModelElemInfo = new ModelElementInfo
                                    {
                                        ObjectID = objID,
                                        MOID = pPipeFeature["MOID"].ToString()
                                    }
                                });
                            }
                        }
                    }

                    if (pRowCursor != null)
                        pRowCursor.Dispose();
                    pRowCursor = null;
                });

                // target table field index
                int nDist2PipeFldIdx = oTable.FindField("HX_DIST2PI");
                // Both target fields must exist in the UDF table; otherwise the method returns
                // false without writing anything.
                int nNearPipeIDFldIdx = oTable.FindField(@"PIPE_ID");
                if (nDist2PipeFldIdx < 0 || nNearPipeIDFldIdx < 0)
                    return false;

                // update or append recotds
                HnRecord udfRecord = new HnRecord();
                // One blank record, filled with default values, serves as the template for every
                // appended record.
                if (!oTable.BlankRecord(udfRecord))
                    return false;

                // fill default field values
                oTableInfo.FillDefaultValues(udfRecord);
                // Only the ID, distance and pipe ID of the template are overwritten on each
                // append. The other fields keep the defaults set once above.
                foreach (NearElemMapping map in nearMappings)
                {
                    HnRecord oRecord = new HnRecord();
                    // Looks up the UDF record by the point's ID. If it is found, only the two
                    // connectivity fields are changed and the rest of the record stays as it was.
                    if (oTable.SeekRecord(map.UDFElemID, oRecord))
                    {
                        // A record marked as deleted is restored before it is updated, so a
                        // matched point is never left as a deleted row.
                        if (oTable.IsRecDeleted())
                            oTable.RecallRec();

                        oRecord.Item(nDist2PipeFldIdx).Value = map.Distance;
                        oRecord.Item(nNearPipeIDFldIdx).Value = map.ModelElemInfo.MOID;
                        oTable.UpdateRecord(oRecord, true);
                    }
                    else
                    {
                        // Field 1 of the UDF table takes the element ID in new records, as it does
                        // for the close-valve table above.
                        udfRecord.Item(1).Value = map.UDFElemID;
                        udfRecord.Item(nDist2PipeFldIdx).Value = map.Distance;
                        udfRecord.Item(nNearPipeIDFldIdx).Value = map.ModelElemInfo.MOID;
                        oTable.AppendRecord(udfRecord);
                    }
                }

                returnValue = true;
                return returnValue;
            }
            catch (Exception e)
            {
                CMsgSrv.SysMsg("Failed to update connectivity fields: " + "\r\n" + e.Message, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.Default, MsgBoxStyle.ApplicationModal, false, true, "");
                return returnValue;
            }
        }

        /// <summary>
        /// Sets the pipe distance, nearest node ID, node distance and pipe count fields to null in
        /// every record. It returns true even when the table has no records.
        /// </summary>
        private static bool ClearPreviousResults(XDBTable oTable)
        {
            bool returnValue = false;
            try
            {
                // All four field indexes are looked up once, before looping over the records.
                int nDist2PipeFldIdx = oTable.FindField("HX_DIST2PI");
                int nNearNodeIDIdx = oTable.FindField("HX_NEARND");
                int nNearNodeDistIdx = oTable.FindField("HX_DIST2ND");
                int nPipeCntIdx = oTable.FindField("HX_PIPECNT");
                if (oTable == null)
                    return returnValue;

                HnRecord oRecord = new HnRecord();
                // The loop moves from the first record through each following record, updating
                // them in place.
                if (oTable.RecTop(1))
                {
                    do
                    {
                        if (oTable.FetchRecord(oRecord, true))
                        {
                            oRecord.Item(nDist2PipeFldIdx).Value = null;
                            oRecord.Item(nNearNodeIDIdx).Value = null;
                            oRecord.Item(nNearNodeDistIdx).Value = null;
                            oRecord.Item(nPipeCntIdx).Value = null;
                            oTable.UpdateRecord(oRecord, true);
                        }
                    }
                    while (oTable.RecSkip(1, 1));
                }
                // An empty table reaches this point without any updates and still counts as
                // success.
                returnValue = true;
                return returnValue;
            }
            catch (Exception e)
            {
                CMsgSrv.SysMsg("Unable to update hydrant/valve table: " + "\r\n" + e.Message, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.Default, MsgBoxStyle.ApplicationModal, false, true, "");
                return returnValue;
            }
        }

        /// <summary>
        /// For each point close enough to its nearest pipe, picks the pipe end nearer to the point
        /// and reads that end's node ID from the link table. It then stores the node ID, the
        /// distance to the node and the number of pipes linked to that node.
        /// </summary>
        private static async Task<bool> CalculateConnectedNodeDistance(ArcGIS.Core.Data.FeatureClass pPntFeatCls, ArcGIS.Core.Data.FeatureClass pPipeFeatCls, string sIDField, XDBTable oTable, double rMaxDist)
        {
            bool returnValue = false;
            XDBTable oLinkTable = null;
            try
            {
                int nDist2PipeFldIdx = oTable.FindField("HX_DIST2PI");
                int nNearNodeIDIdx = oTable.FindField("HX_NEARND");
                int nNearNodeDistIdx = oTable.FindField("HX_DIST2ND");
                int nPipeCntIdx = oTable.FindField("HX_PIPECNT");

                // All four result fields must exist; otherwise nothing is read or written.
                if (nDist2PipeFldIdx < 0 || nNearNodeIDIdx < 0 || nNearNodeDistIdx < 0 || nPipeCntIdx < 0)
                    return returnValue;

                // udf Info
                CHaUDFInfo pUDFInfo = GetUDFInfo();
                if (pUDFInfo == null)
                    return returnValue;

                // deal node
                double rMinConnDist = HxDll.Hx_GetSysDouble((int)GlobalEnum.EMSystemVarType.kSVMinSearchDist) == 0 ? 1.0 : HxDll.Hx_GetSysDouble((int)GlobalEnum.EMSystemVarType.kSVMinSearchDist);
                // The system minimum search distance falls back to 1.0 when it is 0, and it is
                // capped at the search distance. For example, with a system value of 0 and
                // rMaxDist 0.5, the value becomes 1.0 and is then lowered to 0.5, with a message.
                if (rMinConnDist > rMaxDist)
                {
                    rMinConnDist = rMaxDist;
                    CMsgSrv.SysMsg("Minimum connectivity distance is greater than search distance. The value is changed equal to search distance temporarily. ", 
                        CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.MsgBox, MsgBoxStyle.Information, false, true, "GarsaLor Pro");
                }

                // End points are projected to the map's spatial reference, and distances are
                // measured in it.
                SpatialReference pSP = ArcGIS.Desktop.Mapping.MapView.Active.Map.SpatialReference;

                // where clause
                QueryFilter pQryFilter = new QueryFilter();
                // NEAR_FID and NEAR_DIST are the fields the Near step wrote onto the point class;
                // -1 marks a point with no pipe inside the search distance. rMinConnDist is
                // formatted with the invariant culture, so the decimal separator is always a
                // point.
                pQryFilter.WhereClause = "NEAR_FID <> -1 AND NEAR_DIST < " + rMinConnDist.ToString(System.Globalization.CultureInfo.InvariantCulture);
                IList<NearElemMapping> nearMappings = new List<NearElemMapping>();

                // node link table
                oLinkTable = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoLink, -999, -999);
                // The link table supplies the FROM and TO nodes of each pipe. Without it, no node
                // can be found.
                if (oLinkTable == null)
                    return returnValue;

                // The point and pipe features are read on the QueuedTask thread. The table updates
                // below run after that work has finished.
                returnValue = await QueuedTask.Run<bool>(
                    async () => 
                    {                        
                        RowCursor pFeatureCursor = pPntFeatCls.Search(pQryFilter, false);
                        while (pFeatureCursor.MoveNext())
                        {
                            ArcGIS.Core.Data.Feature pFeature = pFeatureCursor.Current as ArcGIS.Core.Data.Feature;

                            // The ID is read as a raw value and only turned into a string when a
                            // mapping is added.
                            var udfElemID = pFeature[sIDField];

                            // distance from pnt to near pipe
                            double nearDist = Convert.ToDouble(pFeature["NEAR_DIST"]);
                            // NEAR_FID is the pipe's object ID and NEAR_DIST the point-to-pipe
                            // distance written by the Near step.
                            long objID = Convert.ToInt64(pFeature["NEAR_FID"]);

                            //with InfoPipes, using 'Where NEAR_FID <> -1' doesnt work.
                            //So, Use query filter for loading exact pipe object.
                            QueryFilter pQryFilter = new QueryFilter();
                            // This filter, local to the loop, loads only the one pipe with that
                            // object ID.
                            pQryFilter.ObjectIDs = new List<long>() { objID };
                            // The pipe's end nearer to the point is its connected node, named by
                            // the pipe's FROM or TO in the link table.
                            RowCursor pendRowCursor = pPipeFeatCls.Search(pQryFilter, false);
                            // RecSeek positions the link table on the pipe's MOID, so the FROM or
                            // TO field fetched below belongs to that pipe.
                            if (pendRowCursor.MoveNext() && oLinkTable.RecSeek(pendRowCursor.Current["MOID"].ToString()))
                            {
                                Polyline pPipeLine = (pendRowCursor.Current as ArcGIS.Core.Data.Feature).GetShape() as Polyline;
                                MapPoint inPoint = pFeature.GetShape() as MapPoint;
                                // Ties go to the FROM end. For example, with a point at (0,0) and
                                // a pipe from (0.3,0) to (10,0), the distances are 0.3 and 10, so
                                // bFrom is true.
                                bool bFrom = GetLength(inPoint, pPipeLine.Points[0], pSP) <= GetLength(inPoint, pPipeLine.Points[pPipeLine.PointCount - 1], pSP);
                                // The first or last vertex is taken as the pipe's FROM or TO end.
                                MapPoint outPoint = pPipeLine.Points[bFrom ? 0 : pPipeLine.PointCount - 1];
                                Geometry outGeometry = await GeometryEngine.Instance.ProjectAsync(outPoint, pSP);

                                // distance
                                double rDistance = GetLength(inPoint, outGeometry as MapPoint, pSP);
                                // The lower bound of 0.0001 drops a node that lies on the input
                                // point itself.
                                if (rDistance < rMinConnDist && rDistance > 0.0001)
                                {
                                    // Continuing the example, a distance of 0.3 is under a minimum
                                    // of 1.0, so the node named in the link table's FROM field is
                                    // recorded for this point.
                                    HnField oNodeFld = new HnField();
                                    oLinkTable.FetchField(oLinkTable.FindField(bFrom ? "FROM" : "TO"), oNodeFld);
                                    nearMappings.Add(new NearElemMapping()
                                    {
                                        UDFElemID = udfElemID.ToString(),
                                        Distance = rDistance,
                                        ModelElemInfo = new ModelElementInfo
                                        {
                                            ObjectID = objID,
                                            MOID = CHaStrHandle.StrTrim(oNodeFld.Value)
                                        }
                                    });
                                }
                            }
                        }
                        // The lambda returns true once the cursor is used up, so the only failure
                        // here comes from an exception.
                        return true;
                    });

                // update or append records
                foreach (NearElemMapping map in nearMappings)
                {
                    // Unlike the pipe step, points without an existing UDF record are not appended
                    // here.
                    HnRecord udfRecord = new HnRecord();
                    if (oTable.SeekRecord(map.UDFElemID, udfRecord))
                    {
                        // A deleted record is recalled before its node fields are written.
                        if (oTable.IsRecDeleted())
                            oTable.RecallRec();

                        udfRecord.Item(nNearNodeIDIdx).Value = map.ModelElemInfo.MOID;
                        udfRecord.Item(nNearNodeDistIdx).Value = map.Distance;

                        // find link records
                        string pipeQuery = string.Format("{0} = '{1} ' .or. {2} = '{1} '", "FROM", map.ModelElemInfo.MOID, "TO");
                        // The query matches link rows whose FROM or TO equals the node ID followed
                        // by one space. The number of rows returned becomes the pipe count.
                        HnRecSet oLinkRecSet = new HnRecSet();
                        int nPipeCnt = oLinkTable.Query(pipeQuery, "ID", oLinkRecSet);
                        // For example, a node that ends two pipes matches two link rows, so
                        // HX_PIPECNT becomes 2.
                        udfRecord.Item(nPipeCntIdx).Value = nPipeCnt;

                        // update udf info about nearest connected node and count of deadend pipe connected.
                        oTable.UpdateRecord(udfRecord, true);
                    }
                }

                // This is reached after every mapping has been handled. Records that could not be
                // found are skipped silently.
                returnValue = true;
                return returnValue;
            }
            catch (Exception e)
            {
                CMsgSrv.SysMsg("Unable to calculate connectivity nodes: " + "\r\n" + e.Message, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.Default, MsgBoxStyle.ApplicationModal, false, true, "");
                return returnValue;
            }
            finally
            {
                // The link table is reset on every exit path, just as the UDF table is in
                // ConnectivityReview.
                if (oLinkTable != null)
                    oLinkTable.Reset();
                oLinkTable = null;
            }
        }

        private static async Task GetLabelSettings(ArcGIS.Desktop.Mapping.FeatureLayer featureLayer, IDictionary<string, object> labelSettings)
        {
            // A null layer or null dictionary leaves labelSettings unchanged.
            if (featureLayer == null || labelSettings == null) return;
            await QueuedTask.Run(() =>
            {
                // Only the first label class in the layer's CIM definition is read.
                var labelClass = ((featureLayer.GetDefinition() as CIMFeatureLayer).LabelClasses as System.Collections.IList).Cast<CIMLabelClass>().ToList().FirstOrDefault() as CIMLabelClass;
                // Both the Maplex and the standard placement properties are stored under fixed
                // keys. A caller gets both, whichever placement engine the layer uses.
                labelSettings["MaplexLabelPlacementProperties"] = labelClass.MaplexLabelPlacementProperties;
                labelSettings["StandardLabelPlacementProperties"] = labelClass.StandardLabelPlacementProperties;
            });
        }
    }
}
