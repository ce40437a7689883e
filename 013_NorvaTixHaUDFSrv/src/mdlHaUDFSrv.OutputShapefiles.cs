/*
 * Writes the results of one zone and step of the UDF run into two shapefiles kept under the
 * project's ".OUT\UDF" folder, and draws or highlights those results on a map.
 * PopulateUDFOutputShapefile creates or opens the UDFLINK polyline and UDFNODE point shapefiles,
 * can first remove rows already stored for the same zone and step, and then fills them from the
 * output-link and fire-node tables returned by OpenUDFTable. Each write runs inside an
 * EditOperation on the QueuedTask thread, and the project's edits are saved once both passes are
 * done, or as soon as one fails. Rows are matched later by their ZONE and SEQ fields, which
 * DrawUDFElements and HighLightCriticalJunctions query again. Identifiers placed in SQL text pass
 * through EscapeSQLValue.
 */
using ArcGIS.Core.Data;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Core;
using ArcGIS.Desktop.Editing;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.DataAccess;
using Obvebex.HaTools;
using NorvaTix.HaUDFSrv.Properties;
using Microsoft.VisualBasic;

namespace NorvaTix.HaUDFSrv
{
    public partial class mdlHaUDFSrv
    {
        #region "Populate Shapefile" 
        /// <summary>
        /// Returns the result of saving the project's edits, or false at the first step that cannot
        /// go on, after showing a message. The order matters: both feature classes must be open
        /// before any deletion, and the node pass only runs once the link pass has succeeded. When
        /// either pass fails, the edits are still saved before returning false, so rows already
        /// written stay in the shapefiles.
        /// </summary>
        public static async System.Threading.Tasks.Task<bool> PopulateUDFOutputShapefile(Map pMap, string sZone, int nStep, string sPipeID, Geometry pPipe1, Geometry pPipe2, string sPipe2, Geometry pPipe3, Geometry pPipe4, string sHydrant1, string sHydrant2, Geometry pHydrant1, Geometry pHydrant2, double rTurnovers, double rDuration, bool bResetOldRec, double rMinVelocity, string sCriticalJctIDs, int nSeqStatus,  string sHighPressJctIDs, string sHighVelocityPipeIDs)
        {
            FeatureClass pLinkFeatureClass = null;
            FeatureClass pNodeFeatureClass = null;


            bool returnValue = false;
            returnValue = false;

            string sPrjKey = "";
            sPrjKey = CHaPrjSrv.GetPrjKey();
            CHaWinAPI oAPI = new CHaWinAPI();
            // If the UDF folder cannot be made, a message is shown but the method carries on; the
            // shapefile creation below then reports its own failure.
            if (oAPI.FileExists(sPrjKey + ".OUT\\UDF") == false)
            {
                if (oAPI.MakeDir(sPrjKey + ".OUT\\UDF\\") == false)
                {
                    CMsgSrv.SysMsg(Resources.STR_COUNT_NOT_CREATE_FOLDER + sPrjKey + ".OUT\\UDF'.", CHaMsgInfo.MsgType.OKOnly, CHaMsgInfo.MsgPlace.None, MsgBoxStyle.ApplicationModal, false, true, "");
                }
            }
            // Fetched at most once and shared by both creation steps below; it stays null when
            // both shapefiles already exist, since opening them needs no spatial reference.
            SpatialReference pSpatialRef = null;

            /* LINK */
            if (oAPI.FileExists(sPrjKey + ".OUT\\UDF\\UDFLINK.SHP") == false)
            {
                // A new shapefile is created from a template and then opened with a separate call,
                // because the creation routine only reports success or failure.
                pSpatialRef = await CHaMapExtent.GetPrjMapSpatialRef();
                if (await CreateUDFLinkShapefile(pSpatialRef, sPrjKey + ".OUT\\UDF", "UDFLINK") == false)
                {
                    CMsgSrv.SysMsg(Resources.STR_COULD_NOT_CREATE_RESULT_PIPE, CHaMsgInfo.MsgType.OKOnly, CHaMsgInfo.MsgPlace.None, MsgBoxStyle.ApplicationModal, false, true, "");
                    return returnValue;
                }
                pLinkFeatureClass = await CHaProGeoDBSrv.OpenShapefile(sPrjKey + ".OUT\\UDF", "UDFLINK");
            }
            else
            {
                pLinkFeatureClass = (FeatureClass)await CHaCommonMapUtl.GetITable(sPrjKey + ".OUT\\UDF", "UDFLINK", "Shapefile Feature Class", true);
                if (pLinkFeatureClass == null)
                {
                    CMsgSrv.SysMsg(Resources.STR_COULD_NOT_OPEN_RESULT_PIPE_SHAPEFILE, CHaMsgInfo.MsgType.OKOnly, CHaMsgInfo.MsgPlace.None, MsgBoxStyle.ApplicationModal, false, true, "");
                    return returnValue;
                }
            }

            /* NODE */
            if (oAPI.FileExists(sPrjKey + ".OUT\\UDF\\UDFNODE.SHP") == false)
            {
                // Only fetched here when the link shapefile already existed, so the project's
                // spatial reference was not looked up above.
                if (pSpatialRef == null)
                {
                    pSpatialRef = await CHaMapExtent.GetPrjMapSpatialRef();
                }

                if (await CreateUDFNodeShapefile(pSpatialRef, sPrjKey + ".OUT\\UDF", "UDFNODE") == false)
                {
                    CMsgSrv.SysMsg(Resources.STR_COULD_NOT_CREATE_RESULT_HYDRANT, CHaMsgInfo.MsgType.OKOnly, CHaMsgInfo.MsgPlace.None, MsgBoxStyle.ApplicationModal, false, true, "");
                    return returnValue;
                }
                pNodeFeatureClass = await CHaProGeoDBSrv.OpenShapefile(sPrjKey + ".OUT\\UDF", "UDFNODE");
            }
            else
            {
                pNodeFeatureClass = (FeatureClass)await CHaCommonMapUtl.GetITable(sPrjKey + ".OUT\\UDF", "UDFNODE", "Shapefile Feature Class", true);
                if (pNodeFeatureClass == null)
                {
                    CMsgSrv.SysMsg(Resources.STR_COULD_NOT_OPEN_RESULT_HYDRANT, CHaMsgInfo.MsgType.OKOnly, CHaMsgInfo.MsgPlace.None, MsgBoxStyle.ApplicationModal, false, true, "");
                    return returnValue;
                }
            }

            // Deleting runs before either populate pass so that rerunning the same zone and step
            // replaces its rows instead of adding duplicates. DeleteOldUDFFeatures has to run on
            // the QueuedTask thread, which is why it is wrapped here.
            if (bResetOldRec == true)
            {
                await QueuedTask.Run(() =>
                {
                    DeleteOldUDFFeatures(pLinkFeatureClass, sZone, nStep);
                    DeleteOldUDFFeatures(pNodeFeatureClass, sZone, nStep);
                });
            }

            // The link pass comes first; the node pass is reached only when it returns true.
            if (await PopulateUDFLinkResult(pMap, pLinkFeatureClass, sZone, nStep, sPipeID, pPipe1, pPipe2, sPipe2, pPipe3, pPipe4, rMinVelocity) == false)
            {
                CMsgSrv.SysMsg(Resources.STR_COULD_NOT_RETRIEVE_PIPE_RESULT, CHaMsgInfo.MsgType.OKOnly, CHaMsgInfo.MsgPlace.None, MsgBoxStyle.ApplicationModal, false, true, "");
                await Project.Current.SaveEditsAsync();
                return returnValue;
            }

            if (await PopulateUDFNodeResult(pMap, pNodeFeatureClass, sZone, nStep, sHydrant1, sHydrant2, pHydrant1, pHydrant2, rTurnovers, rDuration, sCriticalJctIDs, nSeqStatus, sHighPressJctIDs, sHighVelocityPipeIDs) == false)
            {
                CMsgSrv.SysMsg(Resources.STR_COULD_NOT_RETRIEVE_HYDRANT_RESULT, CHaMsgInfo.MsgType.OKOnly, CHaMsgInfo.MsgPlace.None, MsgBoxStyle.ApplicationModal, false, true, "");
                await Project.Current.SaveEditsAsync();
                return returnValue;
            }

            // The overall result is whatever the save reports, so the method can still return
            // false after both passes succeed.
            returnValue = await Project.Current.SaveEditsAsync();

            return returnValue;
        }

        /// <summary>
        /// Deletes every feature whose ZONE equals sZone and whose SEQ equals nStep, within one
        /// edit operation registered against the given class. It must be called on the QueuedTask
        /// thread, and a null class does nothing. For sZone "A'1" and nStep 4 the filter becomes
        /// ZONE='A''1' and SEQ=4.
        /// </summary>
        private static void DeleteOldUDFFeatures(FeatureClass pFeatureClass, string sZone, int nStep)
        {
            if (pFeatureClass == null)
            {
                return;
            }

            QueryFilter pQueryFilter = null;
            string sWhereClause = "";

            pQueryFilter = new QueryFilter();
            sWhereClause = "ZONE='" + EscapeSQLValue(sZone) + "' and SEQ=" + nStep.ToString();
            pQueryFilter.WhereClause = sWhereClause;

            EditOperation pEditOperation = new EditOperation();
            // The deletion runs inside the edit callback so that it is part of the operation that
            // Execute applies; Execute's result is not checked.
            pEditOperation.Callback(context =>
            {
                using (var cursor = pFeatureClass.Search(pQueryFilter, false))
                {
                    if (cursor == null)
                    {
                        return;
                    }

                    while (cursor.MoveNext())
                    {
                        using (var feature = cursor.Current)
                        {
                            if (feature != null)
                            {
                                feature.Delete();
                            }
                        }
                    }
                }
            }, pFeatureClass);
            pEditOperation.Execute();

        }
        #endregion

        /// <summary>
        /// Copies each record of the output-link table into a new UDFLINK feature, taking its shape
        /// either from the supplied pipe pieces or from the pipe layer. Returns true only when the
        /// table has a first record and the pipe layer is found; if the layer is missing, nothing
        /// is written and false is returned. It must be awaited outside the QueuedTask thread,
        /// since it starts its own QueuedTask.
        /// </summary>
        private static async System.Threading.Tasks.Task<bool> PopulateUDFLinkResult(Map pMap, FeatureClass pFeatureClasss, string sZone, int nStep, string sPipeID, Geometry pPipe1, Geometry pPipe2, string sPipe2, Geometry pPipe3, Geometry pPipe4, double rMinVelocity)
        {
            bool returnValue = false;
            returnValue = false;

            FeatureLayer pPipeFeatureLayer;
            RowCursor pFeatureCursor = null;
            XDBTable oTable = null;
            HnRecord oRec = null;

            oTable = OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoOutLink);
            if (oTable == null)
            {
                return returnValue;
            }

            // An empty table makes RecTop false, so false is returned and the caller shows its
            // pipe-result message.
            if (oTable.RecTop() == true)
            {
                oRec = new HnRecord();

                pPipeFeatureLayer = (FeatureLayer)await GetUDFLayer(pMap, UDFElmType.UDFTypePipe);

                if (pPipeFeatureLayer is not null)
                {
                    await QueuedTask.Run(() =>
                   {
                       int nShapeFld;
                       Feature pPipeFeature;
                       FeatureClass pPipeFeatureClass = null;

                       // The pipe layer's feature class is used only for the MOID lookup of
                       // ordinary pipes, further down.
                       pPipeFeatureClass = pPipeFeatureLayer.GetFeatureClass();

                       // One buffer is reused for every row and passed to CreateRow each time. A
                       // field left unwritten for a record therefore keeps the value from the
                       // previous record; for example, field 11 is only written when the class has
                       // more than 11 fields.
                       RowBuffer pFeature = pFeatureClasss.CreateRowBuffer();
                       // The shape field is looked up by name, while every other attribute is
                       // written by fixed position, so the template's field order must match those
                       // indexes.
                       nShapeFld = pFeature.FindField(pFeatureClasss.GetDefinition().GetShapeField());

                       string sID = "";
                       bool bOk = false;
                       double rVelocity = 0;


                       EditOperation pEditOperation = new EditOperation();
                       pEditOperation.Callback(context =>
                       {
                           // FetchRecord reads the current record and RecSkip(1) moves to the next
                           // one; the loop ends when RecSkip returns false. A record that cannot
                           // be fetched is skipped without stopping the loop.
                           do
                           {
                               if (oTable.FetchRecord(oRec) == true)
                               {
                                   sID = CHaStrHandle.StrTrim(oRec.Item(1).Value);
                                   // Records with a blank ID or a velocity that is not above zero
                                   // are skipped without writing anything.
                                   bOk = sID.Length > 0;

                                   if (bOk == true)
                                   {
                                       rVelocity = oRec.Item(3).ToDouble;
                                       bOk = rVelocity > 0;
                                   }

                                   if (bOk == true)
                                   {
                                       // The branches are tested in this order, so if sPipeID also
                                       // equals sPipe2 or a dummy ID, this first branch handles
                                       // the record. Field 3 holds the piece number: 0 for the
                                       // first piece, 1 for the second, and 2 in one dummy-pipe
                                       // case below. Field 2 holds the ID the piece is reported
                                       // under.
                                       if (sID == sPipeID)
                                       {
                                           if (pPipe1 != null)
                                           {
                                               // For the supplied pieces, a velocity below 0.1
                                               // drops the record even though it passed the earlier
                                               // greater-than-zero test. Ordinary pipes further
                                               // down only need a velocity above zero.
                                               if (rVelocity < 0.1)
                                               {
                                                   bOk = false;
                                               }
                                               else
                                               {
                                                   pFeature[nShapeFld] = pPipe1;
                                                   pFeature[3] = 0;
                                                   pFeature[2] = sPipeID;
                                               }
                                           }
                                           else
                                           {
                                               bOk = false;
                                           }
                                       }
                                       else if (sID == DUMMY_PIPE1)
                                       {
                                           // Both arms of this test write the same values: pPipe2
                                           // as piece 1 under sPipeID.
                                           if (sPipeID == sPipe2)
                                           {
                                               if (pPipe2 != null)
                                               {
                                                   if (rVelocity < 0.1)
                                                   {
                                                       bOk = false;
                                                   }
                                                   else
                                                   {
                                                       pFeature[nShapeFld] = pPipe2;
                                                       pFeature[3] = 1;
                                                       pFeature[2] = sPipeID;
                                                   }
                                               }
                                               else
                                               {
                                                   bOk = false;
                                               }
                                           }
                                           else
                                           {
                                               if (pPipe2 != null)
                                               {
                                                   if (rVelocity < 0.1)
                                                   {
                                                       bOk = false;
                                                   }
                                                   else
                                                   {
                                                       pFeature[nShapeFld] = pPipe2;
                                                       pFeature[3] = 1;
                                                       pFeature[2] = sPipeID;
                                                   }
                                               }
                                               else
                                               {
                                                   bOk = false;
                                               }
                                           }
                                       }
                                       else if (sID == sPipe2)
                                       {
                                           // pPipe3 takes precedence and is written as piece 0;
                                           // pPipe4 is used as piece 1 only when pPipe3 is null.
                                           if (pPipe3 != null)
                                           {
                                               if (rVelocity < 0.1)
                                               {
                                                   bOk = false;
                                               }
                                               else
                                               {
                                                   pFeature[nShapeFld] = pPipe3;
                                                   pFeature[3] = 0;
                                                   pFeature[2] = sPipe2;
                                               }
                                           }
                                           else if (pPipe4 != null)
                                           {
                                               if (rVelocity < 0.1)
                                               {
                                                   bOk = false;
                                               }
                                               else
                                               {
                                                   pFeature[nShapeFld] = pPipe4;
                                                   pFeature[3] = 1;
                                                   pFeature[2] = sPipe2;
                                               }
                                           }
                                           else
                                           {
                                               bOk = false;
                                           }
                                       }
                                       else if (sID == DUMMY_PIPE2)
                                       {
                                           // In this arm sPipeID already equals sPipe2, so the
                                           // inner test below always writes piece number 2.
                                           if (sPipeID == sPipe2)
                                           {
                                               if (pPipe3 != null)
                                               {
                                                   if (rVelocity < 0.1)
                                                   {
                                                       bOk = false;
                                                   }
                                                   else
                                                   {
                                                       pFeature[nShapeFld] = pPipe3;
                                                       if (sPipeID == sPipe2)
                                                       {
                                                           pFeature[3] = 2;
                                                       }
                                                       else
                                                       {
                                                           pFeature[3] = 1;
                                                       }
                                                       pFeature[2] = sPipe2;
                                                   }
                                               }
                                               else
                                               {
                                                   bOk = false;
                                               }
                                           }
                                           else
                                           {
                                               // Here sPipeID differs from sPipe2, so the inner
                                               // test below always writes piece number 1.
                                               if (pPipe4 != null)
                                               {
                                                   if (rVelocity < 0.1)
                                                   {
                                                       bOk = false;
                                                   }
                                                   else
                                                   {
                                                       pFeature[nShapeFld] = pPipe4;

                                                       if (sPipeID == sPipe2)
                                                       {
                                                           pFeature[3] = 2;
                                                       }
                                                       else
                                                       {
                                                           pFeature[3] = 1;
                                                       }

                                                       pFeature[2] = sPipe2;
                                                   }
                                               }
                                               else
                                               {
                                                   bOk = false;
                                               }
                                           }
                                       }
                                       else
                                       {
                                           // Any other ID is looked up in the pipe layer by its
                                           // MOID, and only the first matching feature is used.
                                           // When no feature is found, bOk stays false and the
                                           // record is skipped.
                                           QueryFilter pQueryFilter = new QueryFilter();
                                           pQueryFilter.WhereClause = "MOID='" + EscapeSQLValue(sID) + "'";

                                           using (RowCursor cursor = pPipeFeatureClass.Search(pQueryFilter, false))
                                           {
                                               bOk = false;
                                               if (cursor != null)
                                               {
                                                   cursor.MoveNext();
                                                   pPipeFeature = (Feature)cursor.Current;
                                                   if (pPipeFeature != null)
                                                   {
                                                       pFeature[nShapeFld] = pPipeFeature.GetShape();
                                                       pFeature[3] = 0;
                                                       bOk = true;
                                                   }
                                               }
                                           }

                                           if (bOk == true)
                                           {
                                               pFeature[2] = sID;
                                           }
                                       }
                                   }

                                   // The attributes shared by every written row are set here: zone
                                   // and step, a 1 or 0 flag for whether the velocity reaches
                                   // rMinVelocity, and table items 2, 3 and 4. For example, with
                                   // rMinVelocity 2.5, a velocity of 3.0 writes 1 and a velocity
                                   // of 1.2 writes 0.
                                   if (bOk == true)
                                   {
                                       pFeature[4] = sZone;
                                       pFeature[5] = nStep;
                                       pFeature[7] = (rVelocity >= rMinVelocity) ? 1 : 0;
                                       pFeature[8] = oRec.Item(2).Value;
                                       pFeature[9] = rVelocity;
                                       pFeature[10] = oRec.Item(4).Value;
                                        // Field 11 is only written when the shapefile has that
                                        // column, so an older layout with 11 fields still works.
                                        if (pFeature.GetFields().Count > 11)
                                        {
                                            pFeature[11] = oRec.Item(5).Value;
                                        }

                                       pFeatureClasss.CreateRow(pFeature);
                                   }
                               }
                           } while (oTable.RecSkip(1));


                        }, pFeatureClasss);
                        // The Execute result is not checked; the method reports success as soon as
                        // the operation has run.
                        pEditOperation.Execute();
                    });
                    returnValue = true;
                }
            }

            if (pFeatureCursor != null)
            {
                pFeatureCursor.Dispose();
            }

            if (oTable != null)
            {
                // Reset is called on the table on every path that opened it, after the rows are
                // written.
                oTable.Reset();
            }
            oTable = null;

            return returnValue;

        }


        /// <summary>
        /// Writes UDFNODE point features for the records of the fire-node table whose ID is
        /// DUMMY_JUNCTION1 or DUMMY_JUNCTION2, placing them at pHydrant1 and pHydrant2 under the
        /// names sHydrant1 and sHydrant2. Records for any other junction are skipped. Returns true
        /// once the table has a first record, whether or not any row was written. Unlike the link
        /// pass, rows are created directly on the QueuedTask thread without an EditOperation.
        /// </summary>
        private static async System.Threading.Tasks.Task<bool> PopulateUDFNodeResult(Map pMap, FeatureClass pFeatureClasss, string sZone, int nStep, string sHydrant1, string sHydrant2, Geometry pHydrant1, Geometry pHydrant2, double rTurnovers, double rDuration, string sCriticalJctIDs, int nSeqStatus, string sHighPressJctIDs, string sHighVelocityPipeIDs)
        {
            bool returnValue = false;
            returnValue = false;

            RowCursor pFeatureCursor = null;
            XDBTable  oTable = null;
            HnRecord oRec = null;

            oTable = OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoFireNode);
            if (oTable == null)
            {
                return returnValue;
            }

            if (oTable.RecTop() == true)
            {
                oRec = new HnRecord();

                await QueuedTask.Run(() =>
                {
                    int nShapeFld;

                    // This buffer is likewise reused for each row, so a field that is not written
                    // keeps the value from the previous row.
                    RowBuffer pFeature = pFeatureClasss.CreateRowBuffer();
                    nShapeFld = pFeature.FindField(pFeatureClasss.GetDefinition().GetShapeField());

                    XDBTable pSEQValveTable = null;
                    int nValveFld = 0;
                    int nStatusFld = 0;
                    string sValveID = "";

                    pSEQValveTable = OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoSEQValve);
                    // If the SEQ valve table cannot be opened, both field indexes fall back to 0,
                    // and the valve lists below are skipped.
                    nValveFld = pSEQValveTable?.FindField("VALVE_ID") ?? 0;
                    nStatusFld = pSEQValveTable?.FindField("STATUS") ?? 0;

                    int nSeqValveRec = 0;
                    string sClosedV = "";
                    string sOpenedV = "";
                    HnRecSet pSEQValveRecSet = new HnRecSet();
                    HnRecord pSEQvalveRec;

                    // The valve lists are built only when the shapefile has the extra valve
                    // columns. Each valve with status 0 goes into the closed list and every other
                    // status into the opened list, joined with ", ". For example, V1 with status
                    // 0, V2 with 1 and V3 with 0 give "V1, V3" and "V2".
                    if (pFeature.GetFields().Count > 16 && pSEQValveTable != null)
                    {
                        nSeqValveRec = pSEQValveTable.Query("ID='" + sZone + "_" + nStep.ToString() + " '", "SEQ", pSEQValveRecSet, 1, true);
                        sClosedV = "";
                        sOpenedV = "";
                        // The record set is indexed from 1 up to the count that Query returned; a
                        // count of 0 leaves both lists empty.
                        for (int i = 1; i <= nSeqValveRec; i++)
                        {
                            pSEQvalveRec = pSEQValveRecSet.Item(i);
                            sValveID = CHaStrHandle.StrTrim(pSEQvalveRec.Item(nValveFld).Value);
                            if (sValveID.Length > 0)
                            {
                                if (pSEQvalveRec.Item(nStatusFld).ToInt32 == 0)
                                {
                                    if (sClosedV.Length > 0)
                                    {
                                        sClosedV = sClosedV + ", " + sValveID;
                                    }
                                    else
                                    {
                                        sClosedV = sValveID;
                                    }
                                }
                                else
                                {
                                    if (sOpenedV.Length > 0)
                                    {
                                        sOpenedV = sOpenedV + ", " + sValveID;
                                    }
                                    else
                                    {
                                        sOpenedV = sValveID;
                                    }
                                }
                            }
                        }
                    }

                    string sJctID = "";
                    bool bOk = false;

                    do
                    {
                        if (oTable.FetchRecord(oRec) == true)
                        {
                            sJctID = CHaStrHandle.StrTrim(oRec.Item(1).Value);
                            bOk = sJctID.Length > 0;
                            if (bOk == true)
                            {
                                // The hydrant geometry is read as a MapPoint. When the shapefile
                                // has Z, the point's Z is kept if the geometry has Z and is set to
                                // 0.0 otherwise; a class without Z gets a 2D point. The point
                                // keeps the hydrant's own spatial reference.
                                if (sJctID == DUMMY_JUNCTION1)
                                {
                                    MapPoint pPoint = pHydrant1 as MapPoint;
                                    if (pFeatureClasss.GetDefinition().HasZ())
                                    {
                                        pFeature[nShapeFld] = MapPointBuilderEx.CreateMapPoint(pPoint.X, pPoint.Y, pHydrant1.HasZ ? pPoint.Z : 0.0, pHydrant1.SpatialReference);
                                    }
                                    else
                                    {
                                        pFeature[nShapeFld] = MapPointBuilderEx.CreateMapPoint(pPoint.X, pPoint.Y, pHydrant1.SpatialReference);
                                    }
                                    pFeature[2] = sHydrant1;
                                }
                                else if (sJctID == DUMMY_JUNCTION2)
                                {
                                    // The second hydrant is optional; when it is null, its
                                    // dummy-junction record is skipped.
                                    if (pHydrant2 != null)
                                    {
                                        MapPoint pPoint = pHydrant2 as MapPoint;
                                        if (pFeatureClasss.GetDefinition().HasZ())
                                        {
                                            pFeature[nShapeFld] = MapPointBuilderEx.CreateMapPoint(pPoint.X, pPoint.Y, pHydrant2.HasZ ? pPoint.Z : 0.0, pHydrant2.SpatialReference);
                                        }
                                        else
                                        {
                                            pFeature[nShapeFld] = MapPointBuilderEx.CreateMapPoint(pPoint.X, pPoint.Y, pHydrant2.SpatialReference);
                                        }
                                        pFeature[2] = sHydrant2;
                                    }
                                    else
                                    {
                                        bOk = false;
                                    }
                                }
                                else
                                {
                                    bOk = false;
                                }
                            }

                            if (bOk == true)
                            {
                                pFeature[3] = sZone;
                                pFeature[4] = nStep;
                                // Fields 6 to 12 take table items 14 to 20 in order, so fields 11
                                // and 12 hold the same values that the volume and duration figures
                                // below are computed from.
                                pFeature[5] = nSeqStatus;
                                pFeature[6] = oRec.Item(14).Value;
                                pFeature[7] = oRec.Item(15).Value;
                                pFeature[8] = oRec.Item(16).Value;
                                pFeature[9] = oRec.Item(17).Value;
                                pFeature[10] = oRec.Item(18).Value;
                                pFeature[11] = oRec.Item(19).Value;
                                pFeature[12] = oRec.Item(20).Value;

                                // With turnovers, fields 13 and 14 are items 19 and 20 scaled by
                                // rTurnovers; for example, 500 and 10 with 3 turnovers give 1500
                                // and 30. Without turnovers, field 14 is rDuration and field 13 is
                                // item 19 scaled by rDuration over item 20, so 500 with item 20 of
                                // 10 and a duration of 20 gives 1000. An item 20 that converts to
                                // 0 makes field 13 zero, which avoids dividing by it.
                                if (rTurnovers > 0)
                                {
                                    pFeature[13] = oRec.Item(19).ToDouble * rTurnovers;
                                    pFeature[14] = oRec.Item(20).ToDouble * rTurnovers;
                                }
                                else
                                {
                                    if (oRec.Item(20).ToInt32 == 0)
                                    {
                                        pFeature[13] = 0;
                                    }
                                    else
                                    {
                                        pFeature[13] = oRec.Item(19).ToDouble * (rDuration / oRec.Item(20).ToDouble);
                                    }
                                    pFeature[14] = rDuration;
                                }

                                // Field 15 holds the critical junction ID text;
                                // HighLightCriticalJunctions later reads it back from this same
                                // position.
                                pFeature[15] = sCriticalJctIDs;
                                // The valve columns (16 and 17) and the high-pressure and
                                // high-velocity columns (18 and 19) are written only when the
                                // shapefile is wide enough to have them.
                                if (pFeature.GetFields().Count > 16)
                                {
                                    pFeature[16] = sClosedV;
                                    pFeature[17] = sOpenedV;
                                }
                                if (pFeature.GetFields().Count > 18)
                                {
                                    pFeature[18] = sHighPressJctIDs;
                                    pFeature[19] = sHighVelocityPipeIDs;
                                }

                                pFeatureClasss.CreateRow(pFeature);
                            }
                        }
                    } while (oTable.RecSkip(1));
                });
                returnValue = true;
            }

            if (pFeatureCursor != null)
            {
                pFeatureCursor.Dispose();
            }

            if (oTable != null)
            {
                oTable.Reset();
            }
            oTable = null;
            return returnValue;
        }

        /// <summary>
        /// Creates an empty polyline shapefile from the UDFLINK.shp template in the application's
        /// template folder. If no spatial reference is given, the active map's is used. Any
        /// exception, including the one thrown when no map view is active, is caught and returns
        /// false.
        /// </summary>
        private static async System.Threading.Tasks.Task<bool> CreateUDFLinkShapefile(SpatialReference pSpatialRef, string sShapeFilePath, string sShapeFileName)
        {
            CHaWinAPI oAPI = new CHaWinAPI();
            try
            {
                oAPI.MakeDir(sShapeFilePath + "\\");

                string sGeoType = "POLYLINE";

                /* Spatial Reference */
                Map pMap = MapView.Active.Map;
                if (pSpatialRef == null)
                {
                    pSpatialRef = await ZentaRio.HaMapSrv.CHaMapSrv.Instance.GetActiveMapSpatialReference(pMap);
                }

                string sxmlFile = Obvebex.HaSrvReg.CHaBase.SysCallSrv.GetSysStr((int)GlobalEnum.EMSystemVarType.kSVAppTemplateHomeDir) + "\\UDFLINK.shp";

                return await CHaProGeoDBSrv.CreateFeatureClass(sShapeFilePath, sShapeFileName, sGeoType, sxmlFile, pSpatialRef);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Same as CreateUDFLinkShapefile, but for point geometry and the UDFNODE.shp template.
        /// </summary>
        private static async System.Threading.Tasks.Task<bool> CreateUDFNodeShapefile(SpatialReference pSpatialRef, string sShapeFilePath, string sShapeFileName)
        {
            CHaWinAPI oAPI = new CHaWinAPI();
            try
            {
                oAPI.MakeDir(sShapeFilePath + "\\");

                string sGeoType = "POINT";

                /* Spatial Reference */
                Map pMap = MapView.Active.Map;
                if (pSpatialRef == null)
                {
                    pSpatialRef = await ZentaRio.HaMapSrv.CHaMapSrv.Instance.GetActiveMapSpatialReference(pMap);
                }

                string sxmlFile = Obvebex.HaSrvReg.CHaBase.SysCallSrv.GetSysStr((int)GlobalEnum.EMSystemVarType.kSVAppTemplateHomeDir) + "\\UDFNODE.shp";
                return await CHaProGeoDBSrv.CreateFeatureClass(sShapeFilePath, sShapeFileName, sGeoType, sxmlFile, pSpatialRef);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Same as CreateUDFLinkShapefile, but using the LATERAL.shp template.
        /// </summary>
        private static async System.Threading.Tasks.Task<bool> CreateUDFLateralShapefile(SpatialReference pSpatialRef, string sShapeFilePath, string sShapeFileName)
        {
            CHaWinAPI oAPI = new CHaWinAPI();
            try
            {
                oAPI.MakeDir(sShapeFilePath + "\\");

                string sGeoType = "POLYLINE";

                /* Spatial Reference */
                Map pMap = MapView.Active.Map;
                if (pSpatialRef == null)
                {
                    pSpatialRef = await ZentaRio.HaMapSrv.CHaMapSrv.Instance.GetActiveMapSpatialReference(pMap);
                }

                string sxmlFile = Obvebex.HaSrvReg.CHaBase.SysCallSrv.GetSysStr((int)GlobalEnum.EMSystemVarType.kSVAppTemplateHomeDir) + "\\LATERAL.shp";
                return await CHaProGeoDBSrv.CreateFeatureClass(sShapeFilePath, sShapeFileName, sGeoType, sxmlFile, pSpatialRef);
            }
            catch
            {
                return false;
            }
        }

        #region Draw Results
        /// <summary>
        /// Returns false, without drawing anything, when the map is null, UDFLINK.SHP is missing,
        /// or the start step comes after the end step. Links are drawn across the whole step range,
        /// while nodes are drawn only for nEndStep. A missing UDFNODE.SHP also returns false, but
        /// only after the links have already been drawn.
        /// </summary>
        public static async System.Threading.Tasks.Task<bool> DrawUDFElements(Map pMap, string sZone, int nStartStep, int nEndStep, bool bReset, bool bHightLightCurrent, bool bForceResetSymbol, bool bHighlightFlushedPipeOnly)
        {
            bool returnValue = false;
            returnValue = false;

            if (pMap == null)
            {
                return returnValue;
            }

            string sPrjKey = "";
            sPrjKey = CHaPrjSrv.GetPrjKey();
            CHaWinAPI oAPI = new CHaWinAPI();

            if (oAPI.FileExists(sPrjKey + ".OUT\\UDF\\UDFLINK.SHP") == false)
            {
                return returnValue;
            }

            string sVelocityUnit = "";
            string sPressureUnit = "";

            // These defaults are passed by reference, and GetUDFOutputUnit may replace them before
            // they are used as display units.
            sVelocityUnit = "ft/s";
            sPressureUnit = "psi";
            GetUDFOutputUnit(ref sVelocityUnit, ref sPressureUnit);

            if (nStartStep > nEndStep)
            {
                return returnValue;
            }

            await DrawUDFLinkElements2(pMap, sZone, nStartStep, nEndStep, bHightLightCurrent, sVelocityUnit, bForceResetSymbol, bHighlightFlushedPipeOnly);

            if (oAPI.FileExists(sPrjKey + ".OUT\\UDF\\UDFNODE.SHP") == false)
            {
                return returnValue;
            }

            await DrawUDFNodeElements2(pMap, sZone, nEndStep, sPressureUnit, bForceResetSymbol);

            returnValue = true;

            return returnValue;
        }

        /// <summary>
        /// Returns true and does not use its arguments.
        /// </summary>
        private static bool DisplayUDFLinkElements(string sZone, int nStartStep, int nEndStep, bool bReset, bool bHightLightCurrent)
        {
            return true;
        }
        #endregion
        /// <summary>
        /// Reads the critical junction ID text stored in field 15 of each feature matching the zone
        /// and sequence, and passes every non-blank value to SelectCriticalElments. A null class or
        /// a null cursor returns without doing anything.
        /// </summary>
        private static async System.Threading.Tasks.Task HighLightCriticalJunctions(FeatureClass pFeatureClass, string sZone, int nSeq)
        {
            if (pFeatureClass == null)
            {
                return;
            }

            string sWhereClause = "";
            sWhereClause = "ZONE='" + EscapeSQLValue(sZone) + "' and SEQ=" + nSeq.ToString();
            RowCursor pFeatureCursor = null;
            RowCursor pRowsCursor = await CHaMapSelection.SearchFeatures(pFeatureClass, sWhereClause, "", true);
            pFeatureCursor = pRowsCursor;


            if (pFeatureCursor == null)
            {
                return;
            }

            // Features are read until Current returns null, so the loop ends once MoveNext has
            // passed the last match. The cursor is disposed after the QueuedTask returns.
            await QueuedTask.Run(async () =>
            {
                Feature pFeature;

                pFeatureCursor.MoveNext();
                pFeature = (Feature)pFeatureCursor.Current;
                if (pFeature == null)
                {
                    return;
                }

                string sID = "";

                while (pFeature != null)
                {
                    sID = CHaStrHandle.StrTrim(pFeature[15]);
                    if (sID.Length > 0)
                    {
                        await SelectCriticalElments(true, sID, 65535);
                    }

                    pFeatureCursor.MoveNext();
                    pFeature = (Feature)pFeatureCursor.Current;
                }

            });

            if (pFeatureCursor != null)
            {
                pFeatureCursor.Dispose();
            }
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal; a null value
        /// becomes an empty string. For example, O'Brien becomes O''Brien.
        /// </summary>
        private static string EscapeSQLValue(string sValue)
        {
            return (sValue ?? "").Replace("'", "''");
        }


    }
}
