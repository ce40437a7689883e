/*
 * Compares GIS features or table rows with the element records in the XDB database and lists the
 * differences in a FarPoint spreadsheet, in three modes. The add mode lists features that have no
 * database record and leaves only those features selected on the layer. The update mode uses
 * UpdateDifferenceSpd to list IDs found on both sides whose mapped values differ. The delete mode
 * lists database IDs that no longer appear in the GIS table. Each mode opens its element tables
 * from nElmType and builds its field lists with SetFieldMappingList. The update and delete modes
 * write flagged IDs into a CB table, which they clear first, and pass that table's path to
 * CHaMapSelection.CBTable2Selection to select the IDs on the map.
 */
using System;
using ArcGIS.Desktop.Mapping;
using ArcGIS.Core.Data;
using ArcGIS.Desktop.Editing;
using ArcGIS.Desktop.Core;
using ArcGIS.Core.CIM;
using ArcGIS.Core.Geometry;
using System.Drawing;
using System.Windows.Controls;
using ArcGIS.Desktop.Editing.Attributes;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using Microsoft.VisualBasic;
using System.Xml.Linq;
using ArcGIS.Desktop.Framework;
using Obvebex.Common.Core;
using Obvebex.Common;
using Obvebex.Common.Interfaces;
using Obvebex.DataAccess;

namespace ZentaRio.HaMapSrv;

using ZentaRio.HaMapSrv.Properties;

internal sealed partial class CHaDataExchange : CHaDataExchangeBase,Obvebex.Common.Interfaces.IHaDataExchange
{
    /// <summary>
    /// Lists features of pFeatureLayer matching sWhereClause whose trimmed ID has no record in the
    /// geo table, and selects only them on the layer. All work runs inside QueuedTask.Run, so every
    /// ArcGIS call happens on the worker thread that QueuedTask schedules onto. Returns true only
    /// after the selection symbol step finishes. A missing map, feature class or table, an empty
    /// selection, a header failure or an exception each give false.
    /// </summary>
    public async System.Threading.Tasks.Task<bool> ShowAddDifference(string sExchangeID, int nElmType, ArcGIS.Desktop.Mapping.FeatureLayer pFeatureLayer, string sWhereClause, string sIDField, bool bAddToSpread, FarPoint.Win.Spread.FpSpread spd)
    {
        // Stays false until the last statement of the try block, so every early return reports
        // failure.
        bool returnValue = false;
        RowCursor pFeatureCursor = null;
        XDBTable oTable = null;
        XDBTable oHydTable = null;//Open the Hyd Table
        XDBTable oInfoTable = null;//Open the info table
        // The lambda is async because it awaits GetFeatureClass, and the outer await unwraps its
        // Task<bool>.
        return await QueuedTask.Run<bool>(async () =>
        {
        try
        {
            object pMouseCursor;
            if (CHaMapSrv.Instance.GetAoFocusMap() == null)
            {
                return returnValue;
            }
            pMouseCursor = CHaMapSrv.Instance.AoApp.SetMouseCursor(2);
            FeatureClass pGISPipeFeatureClass = await Obvebex.Common.Core.CHaLayerSrv.GetFeatureClass(pFeatureLayer);
            if (pGISPipeFeatureClass == null)
            {
                return returnValue;
            }
            QueryFilter pQueryFilter = null;
            // An empty where clause leaves the filter null, so Select and Search below cover the
            // whole feature class. A null clause throws here and ends in the catch block.
            if (sWhereClause.Length > 0)
            {
                pQueryFilter = new QueryFilter();
                pQueryFilter.WhereClause = sWhereClause;
            }

            // Starts with every filtered feature, selected by ObjectID. The matched features are
            // removed in the loop below, so what remains are the features without a database
            // record.
            var gisSelection=(await CHaLayerSrv.GetFeatureClass(pFeatureLayer)).Select(pQueryFilter, SelectionType.ObjectID);

            // With nothing to compare, the exchange ID is appended to the message and the method
            // returns false.
            if (gisSelection.GetCount()< 1)
            {
                Obvebex.Common.Core.CMsgSrv.SysMsg(Resources.STR_THERE_ARE_NO_ELEMENTS_TO_IMPORT1 + sExchangeID, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.Dlg, MsgBoxStyle.Information, false, true);
                return returnValue;
            }
            // The command zooms to the layer's existing selection. gisSelection is applied to the
            // layer only further down, and a second zoom follows it.
            ZoomToSelection();
            //Open the corresponding table
            oTable = nElmType == (int)EPubNetElementType.PaUnit ? Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTableEx(Convert.ToInt32(EDBInputFile.EI_ABC_CADPA), -999, -999) : Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTableEx(Convert.ToInt32(EDBInputFile.EI_ABC_CADPU),-999,-999);
            // PaUnit element types use the CADPA table and every other type uses CADPU. The
            // RecSeek calls below search this table on key 1.
            if (oTable == null)
            {
                return false;
            }
            
            // The info and hyd tables come from GetJoinTableInfo for the same element type. If
            // either fails to open, the method returns false.
            oInfoTable = Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTableEx(Obvebex.Common.Core.CHaXDBSrv.Instance.GetJoinTableInfo((int)EHModuleJoinTable.Info_GeoInfo, nElmType),-999,-999);
            if (oInfoTable == null)
            {
                return false;
            }

            oHydTable = Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTableEx(Obvebex.Common.Core.CHaXDBSrv.Instance.GetJoinTableInfo((int)EHModuleJoinTable.Hyd_Info, nElmType),-999,-999);
            if (oHydTable == null)
            {
                return false;
            }

            // Blank records shaped like each table. They are passed by ref to
            // SetFieldMappingSpdHeader so it can build the spreadsheet columns.
            HnRecord oGeoRec = new HnRecord();
            HnRecord oInfoRec = new HnRecord();
            HnRecord oHydRec = new HnRecord();
            oTable.BlankRecord(oGeoRec);
            oInfoTable.BlankRecord(oInfoRec);
            oHydTable.BlankRecord(oHydRec);

            HnStrList oMapList = new HnStrList();
            HnStrList oGISList = new HnStrList();
            // Fills oMapList and oGISList for this exchange ID. oGISList holds GIS field names and
            // is read 1-based below.
            SetFieldMappingList(sExchangeID, oMapList, oGISList);
            //Avaiable columns format
            if (bAddToSpread && !SetFieldMappingSpdHeader(spd, oMapList, oGISList, ref oGeoRec, ref oInfoRec, ref oHydRec, false))
            {
                Obvebex.Common.Core.CMsgSrv.SysMsg(Resources.STR_UNABLE_TO_INITIALIZE_TABLE_FORMAT + sExchangeID, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.Dlg, MsgBoxStyle.Information, false, true);
                return returnValue;
            }

            //convert maplist to gis field index
            int nListCount = oGISList.Count;
            // Slot 0 stays unused so that slot i matches list item i and spreadsheet column i.
            // CopyArray with a null source yields a zeroed array, so for example 3 mapped fields
            // give a length-4 array with slots 1 to 3 filled.
            int[] nGISFieldIndex = null;
            if (nListCount > 0)
            {
                nGISFieldIndex = (int[])Microsoft.VisualBasic.CompilerServices.Utils.CopyArray(nGISFieldIndex, new int[nListCount + 1]);
                for (int i = 1; i <= nListCount; i++)
                {
                    // FindField returns -1 for a field the feature class lacks, and such columns
                    // are skipped when cells are written.
                    nGISFieldIndex[i] = Convert.ToInt32(pGISPipeFeatureClass.GetDefinition().FindField(oGISList.Item(i).Str));
                }
            }

            // When the ID field is missing (-1), the loop is skipped entirely. Nothing is then
            // removed from gisSelection, so every filtered feature stays selected and the sheet
            // ends with zero rows.
            int nIDFieldIndex = Convert.ToInt32(pGISPipeFeatureClass.GetDefinition().FindField(sIDField));
            int nCounter = 0;
            if (nIDFieldIndex > -1)
            {
                // Opened as a non-recycling cursor, so each Feature stays valid for the whole of
                // its using block.
                using (RowCursor pCursor = pGISPipeFeatureClass.Search(pQueryFilter, false))
                {
                while (pCursor.MoveNext())
                {
                    using (Feature pFeature = (Feature)pCursor.Current)
                    {
                        if (pFeature !=  null)
                        {
                            // A fresh buffer for each feature, so it holds at most the one
                            // ObjectID matched for that feature before the removal below.
                            int[] nID = new int[50001];
                            int n;
                            int nIDCount = 0;

                            // Convert.ToString turns a DBNull value into an empty string, so
                            // features with no ID skip both branches and only pass slot 0 to the
                            // removal.
                            string sID = Convert.ToString(pFeature[nIDFieldIndex]);
                            if (sID != null && Strings.Len(sID) > 0)
                            {
                                sID = Strings.Trim(sID);
                                // A hit on key 1 means a database record with this trimmed ID
                                // already exists, so the feature is not new.
                                if (oTable.RecSeek(sID, 1))//matched
                                {
                                    nID[nIDCount] = Convert.ToInt32( pFeature.GetObjectID());
                                    nIDCount++;
                                    if (nID.GetLength(0) <= nIDCount)
                                    {
                                        nID=(int[])Microsoft.VisualBasic.CompilerServices.Utils.CopyArray(nID, new int[nIDCount + 1000]);
                                    }
                                }
                                else //not matched, add it into table
                                {
                                    // nCounter is 1-based. Sheet row nCounter-1 gets the ID in
                                    // column 0 and the mapped GIS values in columns 1 to
                                    // nListCount. Rows are written whether or not bAddToSpread is
                                    // set; that flag only controls the header setup.
                                    nCounter++;
                                    FarPoint.Win.Spread.FpSpread sheet = spd;
                                    // Rows are added in blocks of 100 and trimmed to nCounter
                                    // after the loop. For example, with RowCount 100 the 101st
                                    // unmatched ID raises it to 200.
                                    if (nCounter > sheet.ActiveSheet.RowCount)
                                    {
                                        sheet.ActiveSheet.RowCount = sheet.ActiveSheet.RowCount + 100;
                                    }
                                    sheet.ActiveSheet.Cells[nCounter - 1, 0].Value = sID;

                                    for (int i = 1; i <= nListCount; i++)
                                    {
                                        if (nGISFieldIndex[i] > -1)
                                        {
                                            // A null attribute leaves the cell empty instead of
                                            // writing text.
                                            if (!Convert.IsDBNull(pFeature[nGISFieldIndex[i]]))
                                            {
                                                sheet.ActiveSheet.Cells[nCounter - 1, i].Value = Obvebex.HaTools.CHaStrHandle.StrTrim(pFeature[nGISFieldIndex[i]]);
                                            }
                                        }
                                    }
                                    // Locks the listed row so its values cannot be edited in the
                                    // grid.
                                    sheet.ActiveSheet.Rows[nCounter - 1].Locked = true;
                                }
                            }
                            //Selected feature match with the values in XDB.table
                            var nIDList = new System.Collections.Generic.List<long>();
                            // Copies nIDCount+1 entries, so slot 0 is always passed: it holds the
                            // ObjectID when the ID matched and 0 otherwise.
                            for (n = 0; n < nIDCount + 1; n++)
                            {
                                nIDList.Add(nID[n]);
                            }
                            System.Collections.Generic.IReadOnlyList<long> nIDArr= nIDList;
                            // Removing the matched ObjectIDs leaves gisSelection holding only the
                            // features without a database record.
                            gisSelection.Remove (nIDArr);
                        }
                    }
                }
                }
            }

            // Applies the reduced selection to the layer before the second zoom, so the view
            // frames only the listed features.
            pFeatureLayer.SetSelection(gisSelection);
            ZoomToSelection();
            //Display selected features not existing in DB to the grid control
            spd.ActiveSheet.RowCount = nCounter;

            // Widens each column to its preferred width but never makes a column narrower.
            for (int i = 0; i < spd.ActiveSheet.Columns.Count; i++)
            {
                spd.ActiveSheet.Columns[i].Width = Math.Max(spd.ActiveSheet.Columns[i].Width, spd.ActiveSheet.Columns[i].GetPreferredWidth());
            }
            //
            //Set the selection symbol
            //
            CIMBasicFeatureLayer basicLayer = pFeatureLayer.GetDefinition() as CIMBasicFeatureLayer;
           // With the selection symbol off, selected features are drawn in SelectionColor.
           basicLayer.UseSelectionSymbol = false;
            // ColorTranslator.FromOle reads the integer in OLE byte order, with red in the lowest
            // byte.
            System.Drawing.Color lColorRef = ColorTranslator.FromOle(0x0ffff00);
            CIMColor CIMRGBColorRef = ColorFactory.Instance.CreateColor(lColorRef);
            // Changes to the CIM definition only take effect once SetDefinition writes it back to
            // the layer on the next line.
            basicLayer.SelectionColor = CIMRGBColorRef;
            //apply the changes
            pFeatureLayer.SetDefinition(basicLayer);
            //
            returnValue = true;
        }
        catch (Exception Ex)
        {
            // The exception text is shown in a modal dialog and the method returns false.
            Obvebex.Common.Core.CMsgSrv.SysMsg(Ex.ToString(), CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.Dlg, MsgBoxStyle.ApplicationModal, false, true);
        }
        finally
        {
            // Every table that was opened is reset, whether the method finished or left early.
            // Tables that never opened are still null and are skipped.
            if (oTable != null)
            {
                oTable.Reset();
            }
            if (oInfoTable != null)
            {
                oInfoTable.Reset();
            }
            if (oHydTable != null)
            {
                oHydTable.Reset();
            }
            if (pFeatureCursor != null)
            {
                pFeatureCursor.Dispose();
            }
        }
        return returnValue;
        });
    }
    /// <summary>
    /// Zooms through a built-in ArcGIS Pro command called via ExecuteCommand, so it frames whatever
    /// the layer currently has selected. It does nothing when no host application is available.
    /// </summary>
    private void ZoomToSelection()
    {
        Obvebex.Common.Interfaces.IHaApplication pApp = CHaMapSrv.Instance.AoApp;
        if (pApp == null)
        {
            return;
        }
        pApp.ExecuteCommand("esri_mapping_zoomToLayerSelectionButton",-1);
    }
    /// <summary>
    /// For rows of pTable matching sWhereClause, compares each ID that exists in the geo, info and
    /// hyd tables. The comparison is done by UpdateDifferenceSpd, and only rows with a changed
    /// value are kept in spd. Each changed ID is written with the Updated flag into the CB table,
    /// which is cleared first and then turned into a map selection. Exceptions add a hint to check
    /// the where clause and give false.
    /// </summary>
    public async System.Threading.Tasks.Task<bool> ShowUpdateDifference(string sExchangeID, int nElmType, ArcGIS.Core.Data.Table pTable, string sWhereClause, string sIDField, bool bAddToSpread, FarPoint.Win.Spread.FpSpread spd)
    {
        bool returnValue = false;
        return await QueuedTask.Run<bool>(async () =>
        {
            // Sets the cursor inside the queued task, whereas ShowDeleteDifference sets it on the
            // calling thread.
            CHaMapSrv.Instance.AoApp.SetMouseCursor(2);

        XDBTable oCBTable = null;
        XDBTable oInfoTable = null;
        XDBTable oHydTable = null;
        XDBTable oTable = null;
        RowCursor pCursor = null;
        try
        {
            if (CHaMapSrv.Instance.GetAoFocusMap() == null)
            {
                return returnValue;
            }
            //Get selection set
            QueryFilter pQueryFilter = null;
            // As in ShowAddDifference, an empty clause makes the search cover the whole table.
            if (sWhereClause.Length > 0)
            {
                pQueryFilter = new QueryFilter();
                pQueryFilter.WhereClause = sWhereClause;
            }
            // Counts the spreadsheet rows in use. Rows that turn out unchanged are given back so
            // the next ID writes over them.
            int nCounter = 0;
            oTable = nElmType == (int)EPubNetElementType.PaUnit ? Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTableEx(Convert.ToInt32(EDBInputFile.EI_ABC_CADPA), -999,-999) : Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTableEx(Convert.ToInt32(EDBInputFile.EI_ABC_CADPU),-999,-999);
            if (oTable == null)
            {
                return false;
            }
            // The CB table is paired with oTable by element type: CADPA_CB for PaUnit, CADPU_CB
            // for all others.
            oCBTable = nElmType == (int)EPubNetElementType.PaUnit ? Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTableEx(Convert.ToInt32(EDBInputFile.EI_ABC_CADPA_CB),-999,-999) : Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTableEx(Convert.ToInt32(EDBInputFile.EI_ABC_CADPU_CB),-999,-999);
            if (oCBTable == null)
            {
                return false;
            }
            // Clearing the table first means it holds only the IDs flagged in this run.
            oCBTable.Zap(1, 0);//'Zap the database fist
            // A single record is reused for every append; only its OBJECTID and FLAG fields are
            // set before each one.
            HnRecord oCBRec = new HnRecord();
            oCBTable.BlankRecord(oCBRec);
            // This starting flag is replaced by MapObject_Updated before every append, so only the
            // Updated value reaches the table here.
            oCBRec.Item((int)ECADPACBFields.FI_CADPA_CB_FLAG).Value = 0x00FF0000;
            HnField oFld = new HnField();
            //
            //open the info datatable
            oInfoTable = Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTableEx(Obvebex.Common.Core.CHaXDBSrv.Instance.GetJoinTableInfo((int)EHModuleJoinTable.Info_GeoInfo, nElmType),-999,-999);
            if (oInfoTable == null)
            {
                return false;
            }
            //open the hyd datatable
            oHydTable = Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTableEx(Obvebex.Common.Core.CHaXDBSrv.Instance.GetJoinTableInfo((int)EHModuleJoinTable.Hyd_Info, nElmType),-999,-999);
            if (oHydTable == null)
            {
                return false;
            }
            HnRecord oGeoRec = new HnRecord();
            HnRecord oInfoRec = new HnRecord();
            HnRecord oHydRec = new HnRecord();
            oTable.BlankRecord(oGeoRec);
            oInfoTable.BlankRecord(oInfoRec);
            oHydTable.BlankRecord(oHydRec);

            //display difference in the spreadsheet
            HnStrList oMapList = new HnStrList();
            HnStrList oGISList = new HnStrList();
            SetFieldMappingList(sExchangeID, oMapList, oGISList);
            //Available columns format
            if (bAddToSpread && !SetFieldMappingSpdHeader(spd, oMapList, oGISList, ref oGeoRec, ref oInfoRec, ref oHydRec, true))
            {
                // A header failure reports the exchange ID and returns false before any row is
                // read.
                Obvebex.Common.Core.CMsgSrv.SysMsg(Resources.STR_UNABLE_TO_INITIALIZE_TABLE_FORMAT + sExchangeID, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.Dlg, MsgBoxStyle.Information, false, true);
                return returnValue;
            }

            //Get the GIDS Info
            int nIDFieldIndex = Convert.ToInt32(pTable.GetDefinition().FindField(sIDField));
            // Reset only when both joined records are found. Otherwise it keeps the previous row's
            // value into the lock check further down.
            bool bValueChanged = false;
            if (nIDFieldIndex > -1)
            {
                pCursor = pTable.Search(pQueryFilter, false);
                using (pCursor)
                {
                nCounter = 0;
                while (pCursor.MoveNext())
                {
                    using (Row row = pCursor.Current)
                    {
                        string sID = Convert.ToString(row[nIDFieldIndex]);
                        // Rows whose ID is empty or not in the geo table are not updates and are
                        // skipped without using a sheet row.
                        if (sID.Length > 0 && oTable.RecSeek(sID, 1))//Element ID not changed
                        {
                            // Reserves sheet row nCounter-1 before the comparison. If either
                            // joined seek fails, the count keeps this row unchanged.
                            nCounter += 1;
                            // RecSeek has positioned the geo table, so FetchRecord loads the
                            // matching record into oGeoRec for the comparison.
                            oTable.FetchRecord(oGeoRec, true);
                            if (oInfoTable.SeekRecord(sID, oInfoRec, DBConst.XDBRecAccept.ACP_ANY, true) && oHydTable.SeekRecord(sID, oHydRec, DBConst.XDBRecAccept.ACP_ANY, true))
                            {
                                //compare all the matched columns value
                                bValueChanged = false;
                                // Growth leaves spare rows. For example, with RowCount 100,
                                // reaching nCounter 100 raises it to 200.
                                if (nCounter >= spd.ActiveSheet.RowCount)
                                {
                                    spd.ActiveSheet.RowCount = nCounter + 100;
                                }
                                //geometry
                                
                                Tuple<bool,bool> valChanged = await UpdateDifferenceSpd(sID, row, oMapList, oGISList, oTable, oInfoTable, oHydTable, oGeoRec, oInfoRec, oHydRec, true, spd, nCounter - 1, true);
                                bool bContinue =  valChanged.Item1;
                                // When Item1 is false, neither branch runs and the reserved row
                                // stays counted.
                                if (bContinue == true)
                                {
                                    if (valChanged.Item2 ==  true)
                                    {
                                        // Adds the ID to the CB table flagged MapObject_Updated,
                                        // which is what CBTable2Selection later reads.
                                        oCBRec.Item((int)ECADPACBFields.FI_CADPA_CB_OBJECTID).Value = sID;
                                        oCBRec.Item((int)ECADPACBFields.FI_CADPA_CB_FLAG).Value = (int)EHMapObjectStatus.MapObject_Updated;
                                        oCBTable.AppendRecord(oCBRec, true, true);
                                        bValueChanged = true;
                                    }
                                    else
                                    {
                                        // An unchanged row is given back. For example, IDs A
                                        // (changed), B (unchanged) and C (changed) end in rows 0
                                        // and 1, because C overwrites B's row.
                                        nCounter -= 1;//update the number of rows
                                    }
                                }
                            }
                        }
                        if (bValueChanged == true)
                        {
                            // Locks the last kept row. Because the flag carries over, a following
                            // row whose joined seeks fail locks that same row again.
                            spd.ActiveSheet.Rows[nCounter - 1].Locked = true;
                        }
                    }
                }
                }
            }
            // Trims the spare rows added in blocks down to the rows actually kept.
            spd.ActiveSheet.RowCount = nCounter;

            int i;
            for (i = 0; i < spd.ActiveSheet.Columns.Count; i++)
            {
                spd.ActiveSheet.Columns[i].Width = Math.Max(spd.ActiveSheet.Columns[i].Width, spd.ActiveSheet.Columns[i].GetPreferredWidth());
            }

            // The CB table is reset and nulled before the selection step, so the finally block
            // does not reset it again.
            if (oCBTable != null)
            {
                //clean up
                oCBTable.Reset();
            }
            oCBTable = null;
            
            // The first argument is true for non-PaUnit types. The path passed is the same CB
            // table filled above, so the flagged IDs become the map selection.
            await CHaMapSelection.CBTable2Selection(nElmType != (int)EPubNetElementType.PaUnit, Obvebex.Common.Core.CHaXDBSrv.Instance.GetTablePath(Convert.ToInt32(nElmType == (int)EPubNetElementType.PaUnit ? EDBInputFile.EI_ABC_CADPA_CB : EDBInputFile.EI_ABC_CADPU_CB)), true);
            returnValue = true;
        }
        catch (Exception Ex)
        {
            // Shows the exception text and then a second dialog asking the user to check the where
            // clause; the method returns false.
            Obvebex.HaSrvReg.CHaBase.SysMsg(Ex.ToString(), CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.Dlg, MsgBoxStyle.ApplicationModal, false, true);
            Obvebex.HaSrvReg.CHaBase.SysMsg(Resources.STR_PLEASE_CHECK_YOUR_WHERE_CLAUSE_AND, CHaMsgInfo.MsgType.Error,CHaMsgInfo.MsgPlace.Dlg, MsgBoxStyle.ApplicationModal, false, true);
        }
        finally
        {
            if (oTable != null)
            {
                oTable.Reset();
            }
            if (oCBTable != null)
            {
                oCBTable.Reset();
            }
            if (oInfoTable != null)
            {
                oInfoTable.Reset();
            }
            if (oHydTable != null)
            {
                oHydTable.Reset();
            }
        }
        return returnValue;
        });
    }
    /// <summary>
    /// Lists IDs that exist in the geo-info join table but are missing from pTable rows matching
    /// sWhereClause. It first copies every database ID into the cleared CB table, then deletes each
    /// ID that pTable still holds. The survivors are shown in red in spd and selected through
    /// CBTable2Selection. Only the ArcGIS calls run in QueuedTask.Run blocks, and any exception is
    /// swallowed so the method returns false.
    /// </summary>
    public async System.Threading.Tasks.Task<bool> ShowDeleteDifference(string sExchangeID, int nElmType, ArcGIS.Core.Data.Table pTable, string sWhereClause, string sIDField, bool bAddToSpread, FarPoint.Win.Spread.FpSpread spd)
    {

        var returnValue = false;

        // Runs on the calling thread, before any queued work starts.
        CHaMapSrv.Instance.AoApp.SetMouseCursor(2);

        XDBTable oHydTable = null;
        XDBTable oInfoTable = null;
        XDBTable oCBTable = null;
        XDBTable oTable = null;
        RowCursor pCursor = null;
        // Shared by the database scan, the GIS scan and the grid fill; each pass overwrites it.
        string sID = null;
        try
        {
            if (CHaMapSrv.Instance.GetAoFocusMap() == null)
            {
                return returnValue;
            }
            //Get selection set
            QueryFilter pQueryFilter = null;
            if (sWhereClause.Length > 0)
            {
                pQueryFilter = new QueryFilter();
                pQueryFilter.WhereClause = sWhereClause;
            }
            // Stays -1 unless the queued FindField finds the ID field. At -1 the removal pass is
            // skipped and every database ID is listed as deleted.
            int nIDFieldIndex = -1;
            //open the cbTable datatable
            oTable = Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTableEx(Obvebex.Common.Core.CHaXDBSrv.Instance.GetJoinTableInfo((int)EHModuleJoinTable.Info_GeoInfo, nElmType),-999,-999);
            // This join table is the source of the database IDs; its OBJECTID field is read below.
            if (oTable == null)
            {
                return false;
            }
            oCBTable = nElmType == (int)EPubNetElementType.PaUnit ? Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTableEx(Convert.ToInt32(EDBInputFile.EI_ABC_CADPA_CB),-999,-999) : Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTableEx(Convert.ToInt32(EDBInputFile.EI_ABC_CADPU_CB),-999,-999);
            if (oCBTable == null)
            {
                return false;
            }
            // Clearing the table first makes it start from exactly the IDs copied in below.
            oCBTable.Zap(1, 0);//'Zap the database fist
            int i;
            HnRecord oCBRec = new HnRecord();
            oCBTable.BlankRecord(oCBRec);
            // Every appended record carries this flag; only OBJECTID changes from one append to
            // the next.
            oCBRec.Item ((int)ECADPACBFields.FI_CADPA_CB_FLAG).Value = 0x0FF;
            HnField oFld = new HnField();

            // The do-while runs only when RecTop finds a first record, so an empty table adds
            // nothing. RecSkip returns false after the last record, which ends the loop.
            if (oTable.RecTop(1))
            {
                do
                {
                    if (oTable.FetchField((int)ECADPA_USFields.FI_CADPA_US_OBJECTID, oFld, false))
                    {
                        // IDs are trimmed, and empty ones are not copied into the CB table.
                        sID = Strings.Trim(Convert.ToString(oFld.Value));
                        if (sID.Length > 0)
                        {
                            oCBRec.Item((int)ECADPACBFields.FI_CADPA_CB_OBJECTID).Value = sID;
                            oCBTable.AppendRecord(oCBRec, true, true);
                        }
                    }
                } while (oTable.RecSkip(1, 1));
            }
            //

            //open the info datatable
            oInfoTable = Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTableEx(Obvebex.Common.Core.CHaXDBSrv.Instance.GetJoinTableInfo((int)EHModuleJoinTable.Info_GeoInfo, nElmType),-999,-999);
            // Opens the same Info_GeoInfo join table that oTable already uses, as a second handle.
            if (oInfoTable == null)
            {
                return false;
            }
            //open the hyd datatable
            oHydTable = Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTableEx(Obvebex.Common.Core.CHaXDBSrv.Instance.GetJoinTableInfo((int)EHModuleJoinTable.Hyd_Info, nElmType),-999,-999);
            if (oHydTable == null)
            {
                return false;
            }

            HnRecord oGeoRec = new HnRecord();
            HnRecord oInfoRec = new HnRecord();
            HnRecord oHydRec = new HnRecord();
            oTable.BlankRecord(oGeoRec);
            oInfoTable.BlankRecord(oInfoRec);
            oHydTable.BlankRecord(oHydRec);

            //display difference in the spreadsheet
            HnStrList oMapList = new HnStrList();
            HnStrList oGISList = new HnStrList();
            SetFieldMappingList(sExchangeID, oMapList, oGISList);
            // Sets up spd as a single editable-looking ID column with alternating row colors.
            if (bAddToSpread)
            {
                // Tab moves to the next column and wraps to the next row; Shift+Tab moves back the
                // same way.
                spd.GetInputMap(FarPoint.Win.Spread.InputMapMode.WhenAncestorOfFocused).Put(new FarPoint.Win.Spread.Keystroke(System.Windows.Forms.Keys.Tab, System.Windows.Forms.Keys.None), FarPoint.Win.Spread.SpreadActions.MoveToNextColumnWrap);
                spd.GetInputMap(FarPoint.Win.Spread.InputMapMode.WhenAncestorOfFocused).Put(new FarPoint.Win.Spread.Keystroke(System.Windows.Forms.Keys.Tab, System.Windows.Forms.Keys.Shift), FarPoint.Win.Spread.SpreadActions.MoveToPreviousColumnWrap);
                spd.GetInputMap(FarPoint.Win.Spread.InputMapMode.WhenAncestorOfFocused).Put(new FarPoint.Win.Spread.Keystroke(System.Windows.Forms.Keys.Tab, System.Windows.Forms.Keys.Shift), FarPoint.Win.Spread.SpreadActions.MoveToPreviousColumnWrap);
                spd.EditModeReplace = true;
                spd.EditModePermanent = true;
                spd.ButtonDrawMode = FarPoint.Win.Spread.ButtonDrawModes.CurrentCell;
                spd.ActiveSheet.AlternatingRows.Count = 2;
                spd.ActiveSheet.AlternatingRows[1].BackColor = System.Drawing.Color.LightBlue;
                spd.ActiveSheet.AlternatingRows[1].ForeColor = System.Drawing.Color.Black;
                spd.ActiveSheet.AlternatingRows[0].BackColor = System.Drawing.Color.White;
                spd.ActiveSheet.AlternatingRows[0].ForeColor = System.Drawing.Color.Black;
                spd.ActiveSheet.GrayAreaBackColor = System.Drawing.Color.LightGray;
                // Two columns are frozen before ColumnCount is cut to 1 below.
                spd.ActiveSheet.FrozenColumnCount = 2;
                spd.ActiveSheet.ColumnHeader.Cells[0, 0].Text = "ID";
                spd.ActiveSheet.Columns[0].Locked = true;
                spd.ActiveSheet.ColumnCount = 1;
            }
            // FindField is an ArcGIS call, so it runs on the queued worker; the captured variable
            // carries the index back to this method.
            await QueuedTask.Run(() =>
            {
                //Get the GIDS Info for the cb table
                nIDFieldIndex = Convert.ToInt32(pTable.GetDefinition().FindField(sIDField));
            });
            if (nIDFieldIndex > -1)
            {
                await QueuedTask.Run(() =>
                {
                    // The cursor is not in a using block; the finally block disposes it. Each Row
                    // is disposed inside the loop.
                    pCursor = pTable.Search(pQueryFilter, false);
                    while (pCursor.MoveNext())
                    {
                        using (Row row = pCursor.Current)
                        {
                            sID = Convert.ToString(row [nIDFieldIndex]);
                            if (sID.Length > 0)
                            {
                                //element still exists, take it off the list
                                if (oCBTable.RecSeek(sID, 1))
                                {
                                    // Removes IDs that pTable still holds. The records that
                                    // survive are in the database but gone from the GIS table.
                                    oCBTable.DeleteRec((int)DBConst.XDBFileCommitAction.DBC_FullCommit);
                                }
                            }
                        }
                    }
                });
            }
            //fill in the grid
            i = 0;
            // Second pass over the surviving CB records, which fills the grid.
            if (oCBTable.RecTop(1))
            {
                do
                {
                    if (oCBTable.FetchField((int)ECADPACBFields.FI_CADPA_CB_OBJECTID, oFld, false))
                    {
                        sID = Strings.Trim(Convert.ToString(oFld.Value));
                        if (sID.Length > 0)
                        {
                            // Rows grow in blocks of 100. For example, i of 100 with RowCount 100
                            // raises it to 200.
                            if (i >= spd.ActiveSheet.RowCount)
                            {
                                spd.ActiveSheet.RowCount = i + 100;
                            }
                            FarPoint.Win.Spread.FpSpread sheet = spd;
                            sheet.ActiveSheet.Cells[i, 0].Value = sID;
                            // Red text marks the IDs that are no longer present in the GIS table.
                            sheet.ActiveSheet.Cells[i, 0].ForeColor = System.Drawing.Color.Red;
                            i += 1;
                        }
                    }
                } while (oCBTable.RecSkip(1, 1));
            }

            // Trims the sheet to the number of surviving IDs, which is zero when every database ID
            // was found.
            spd.ActiveSheet.RowCount = i;

            for (i = 0; i < spd.ActiveSheet.Columns.Count; i++)
            {
                spd.ActiveSheet.Columns[i].Width = Math.Max(spd.ActiveSheet.Columns[i].Width, spd.ActiveSheet.Columns[i].GetPreferredWidth());
            }

            // Reset and nulled before the selection step, so the finally block does not reset the
            // CB table again.
            if (oCBTable != null)
            {
                //clean up
                oCBTable.Reset();
            }
            oCBTable = null;
            //Open associated cb table
            
            await CHaMapSelection.CBTable2Selection(nElmType != (int)EPubNetElementType.PaUnit, Obvebex.Common.Core.CHaXDBSrv.Instance.GetTablePath(Convert.ToInt32(nElmType == (int)EPubNetElementType.PaUnit ? EDBInputFile.EI_ABC_CADPA_CB : EDBInputFile.EI_ABC_CADPU_CB)), true);
            // Reached only after the selection step. Any exception above lands in the empty catch,
            // and the method returns false without a message.
            returnValue = true;
        }
        catch (Exception)
        {
        }
        finally
        {
            if (oTable != null)
            {
                oTable.Reset();
            }
            if (oCBTable != null)
            {
                oCBTable.Reset();
            }
            if (oInfoTable != null)
            {
                oInfoTable.Reset();
            }
            if (oHydTable != null)
            {
                oHydTable.Reset();
            }
            // The cursor from the queued search is disposed here, even when an exception
            // interrupted the loop.
            if (pCursor != null)
            {
                pCursor.Dispose();
            }
        }
        return returnValue;
    }
}
