/*
 * Static helpers behind the UDF commands. They open the print designer on the project settings
 * file and export one map image per sequence, switching the document window's sequence first. They
 * also render symbol previews to PNG, turn ID lists into label lists by querying features, and
 * read note text files. Hydrant lateral lengths are computed from each hydrant's nearest point on
 * its linked pipe. Map layers are found, added or removed by their source path. Several methods
 * swallow exceptions, then log whatever the VB Err object holds, so on failure they return their
 * defaults rather than throw.
 */
using ZentaRio.Common;
using ZentaRio.HaGUI;
using ZentaRio.HaMapSrv;
using ZentaRio.HaServiceController;
using ZentaRio.HaServices;
using NorvaTix.HaGUI;
using NorvaTix.HaUDFPublisher;
using NorvaTix.HaUDFSrv;
using NorvaTix.HaUDFSrv.Controls;
using ArcGIS.Core.CIM;
using ArcGIS.Core.Data;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Catalog;
using ArcGIS.Desktop.Core;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.Common.Interfaces;
using Obvebex.DataAccess;
using Obvebex.HaSrvReg;
using Obvebex.HaTools;
using GrapeCity.Spreadsheet;
using Microsoft.VisualBasic;
using System;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms.VisualStyles;
using FileSystem = Microsoft.VisualBasic.FileSystem;
using System.ComponentModel.Design;



namespace NorvaTix.HaUDFSrv
{
	public partial class mdlHaUDFSrv
	{
        /// <summary>
        /// Points the designer at Project.ini in the project database folder before running it; the
        /// designer's outcome is not inspected, so the method returns true in every case that does
        /// not throw.
        /// </summary>
        public static bool DesignFieldJournal()
        {
            CHnPrintSrv pPrintSrv = new();
            var sIni = CHaPrjSrv.GetPrjDBPath() + @"\Project.ini";
            pPrintSrv.m_sIniFile = sIni;
            pPrintSrv.RunDesigner();
            return true;
        }

        /// <summary>
        /// Returns the path of a GIF of the active map view drawn for one sequence, named after the
        /// active flush and sequence index, so flush "F1" with sequence 3 becomes "F1_3.gif" under
        /// the project's UDF\Map folder. Sequence switching, redraw and export all run inside one
        /// QueuedTask so they happen in order on the map thread.
        /// </summary>
        private static async Task<string> OPrintSrv_OnChangeSequence(object sender, int seqIdx, bool isLandscape, UDFReportTemplate template)
        {
            CHaWinAPI pWinAPI = new();
            string folder = CHaPrjSrv.GetPrjKey() + ".IWDB" + @"\UDF\Map";
            if (!pWinAPI.FileExists(folder))
            {
                System.IO.Directory.CreateDirectory(folder);
            }
            string sActiveFlush = conDocWin.Default.GetActiveFlush();
            var sSeqMapFile = folder + @"\" + sActiveFlush + "_" + seqIdx + ".gif";
            // An image left by an earlier export of the same flush and sequence is removed before
            // the new export writes to that name.
            if (pWinAPI.FileExists(sSeqMapFile))
            {
                File.Delete(sSeqMapFile);
            }

            return await QueuedTask.Run(async () =>
            {
                // The view size is read before UpdateSequence, which zooms the view, so the
                // exported size follows the view as it was when the handler was called.
                double mapWidth = MapView.Active.GetViewSize().Width;
                double mapHeight = MapView.Active.GetViewSize().Height;
                await UpdateSequence(seqIdx);

                await MapView.Active.RedrawAsync(true);
                var gifExportFormat = new GIFFormat();
                gifExportFormat.ColorMode = GIFColorMode.TruecolorWithDithering;
                gifExportFormat.Resolution = 300;
                // Scales screen pixels at 96 dpi to a 300 dpi export: a view 800 pixels wide gives
                // 800 * 300 / 96 = 2500 pixels.
                gifExportFormat.Width = mapWidth * 300 / 96;
                // For a portrait page on the two-page template the height is taken from the width,
                // giving a square image: an 800 by 600 view exports at 2500 by 2500 instead of
                // 2500 by 1875.
                if (!isLandscape && template == UDFReportTemplate.TwoPages)
                {
                    gifExportFormat.Height = mapWidth * 300 / 96;
                }
                else
                {
                    gifExportFormat.Height = mapHeight * 300 / 96;
                }
                gifExportFormat.OutputFileName = sSeqMapFile;
                MapView.Active.Export(gifExportFormat);
                return sSeqMapFile;
            });
        }

        /// <summary>
        /// Writes a PNG preview of the symbol to iconPath, creating the folder and replacing any
        /// existing file; any exception, including one from rendering or file access, makes it
        /// return false.
        /// </summary>
        private static bool GenerateSymbolIcon(string iconPath, CIMSymbol pSym)
        {
            try
            {
                var dir = new DirectoryInfo(System.IO.Path.GetDirectoryName(iconPath));
                if (dir.Exists == false)
                    System.IO.Directory.CreateDirectory(dir.FullName);
                if (File.Exists(iconPath))
                    File.Delete(iconPath);

                // Width and height both come from the symbol size, rounded by Convert.ToInt32
                // (halves go to the even integer), so a size of 10 gives a 10 by 10 patch.
                int w = Convert.ToInt32(pSym.GetSize());
                int h = Convert.ToInt32(pSym.GetSize());

                // Line symbols get a patch 15 times wider than tall so the line is visible, e.g.
                // size 10 gives 150 by 10.
                if (pSym is CIMLineSymbol)
                {
                    w = h * 15; //patch width multiplied by 15
                }

                System.Windows.Media.Imaging.BitmapSource bmSource;

                var symStyleItem = new SymbolStyleItem() { Symbol = pSym, PatchHeight = h, PatchWidth = w };
                bmSource = symStyleItem.PreviewImage as System.Windows.Media.Imaging.BitmapSource;

                System.Windows.Media.Imaging.PngBitmapEncoder pngEncoder = new();
                // FileMode.Create truncates an existing file; the using declaration closes the
                // stream when the method returns, after Save has written the frame.
                using var filestream = new FileStream(iconPath, FileMode.Create);
                pngEncoder.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(bmSource));
                pngEncoder.Save(filestream);
                return true;

            }
            catch (Exception)
            {
                return false;
            }
        }


        /// <summary>
        /// Moves the sequence scroll bar to seq when seq lies in its inclusive range, refreshes the
        /// sequence, then zooms to the active sequence; an out-of-range seq leaves the current
        /// sequence selected but still zooms to it.
        /// </summary>
        private static async Task UpdateSequence(int seq)
        {
            if (conDocWin.Default.InvokeRequired)
            {
                // Invoke returns as soon as the async lambda reaches its first await, so this
                // event is what tells the caller the refresh has finished; it is set even when seq
                // is out of range so the wait below always ends.
                AutoResetEvent oAutoReset = new AutoResetEvent(false);
                conDocWin.Default.Invoke(new System.Action(async () =>
                {
                    // The non-short-circuit & evaluates both bounds; the result is the same as &&.
                    if (conDocWin.Default.scbSeq.Maximum >= seq & conDocWin.Default.scbSeq.Minimum <= seq)
                    {

                        conDocWin.Default.scbSeq.Value = seq;
                        await conDocWin.Default.RefreshSequence();
                    }
                    oAutoReset.Set();
                }));
                // The blocking WaitOne runs on a thread-pool thread, so the calling thread is not
                // held while the UI thread completes the refresh.
                await Task.Run(()=>
                {
                    return oAutoReset.WaitOne();
                });
                await conDocWin.Default.ZoomActiveSequence();
            }
            else
            {
                if (conDocWin.Default.scbSeq.Maximum >= seq & conDocWin.Default.scbSeq.Minimum <= seq)
                {
                    conDocWin.Default.scbSeq.Value = seq;
                    await conDocWin.Default.RefreshSequence();
                }
                await conDocWin.Default.ZoomActiveSequence();
            }
        }

        /// <summary>
        /// Turns a comma-separated ID list into the matching features' values from the label field,
        /// joined by ", ". The input list is returned unchanged when it holds no tokens, when the
        /// search yields no cursor or no rows, or on an exception.
        /// </summary>
        private static async Task<string> GetLabelingIDs(FeatureClass pFeatureClass, string sIDField, int nLabelIDFieldIndex, string sIDList)
        {
            string returnValue = "";
            try
            {
                returnValue = sIDList;

                var pRowCursor = default(RowCursor);
                // get the cursor to do search
                string sSearch;
                string sIDs;
                string sToken;
                CHaStrHandle pStrHandle = new();
                sSearch = "";
                sIDs = "";
                sIDs = sIDList;
                // Consumes the list one token at a time; empty tokens such as the middle of "A,,B"
                // add nothing to the query.
                while (sIDs.Length > 0)
                {
                    sToken = pStrHandle.GetFirstToken(sIDs, ",");
                    if (sToken.Length > 0)
                    {
                        if (sSearch.Length > 0)
                        {
                            // Builds an OR of equality tests with single quotes doubled, so
                            // "A,B'C" on field ID becomes ID='A' or ID='B''C'.
                            sSearch = sSearch + " or " + sIDField + "='" + sToken.Replace("'", "''") + "'";
                        }
                        else
                        {
                            sSearch = sIDField + "='" + sToken.Replace("'", "''") + "'";
                        }
                    }
                    sIDs = pStrHandle.AfterFirstToken(sIDs, ",");
                }
                if (sSearch.Length < 1)
                {
                    return returnValue;
                }
                pRowCursor = await CHaMapSelection.SearchFeatures(pFeatureClass, sSearch, "", true);
                if (pRowCursor == null)
                {
                    return returnValue;
                }
                // The loop stops when Current is null after MoveNext, so it relies on the cursor
                // reporting no current row once exhausted.
                pRowCursor.MoveNext();
                var pFeature = (Feature)pRowCursor.Current;
                string sOutList = "";
                while (pFeature != null)
                {
                    sToken = Obvebex.HaTools.CHaStrHandle.StrTrim(pFeature[nLabelIDFieldIndex]);
                    if (sOutList.Length > 0)
                    {
                        sOutList = sOutList + ", " + sToken;
                    }
                    else
                    {
                        sOutList = sToken;
                    }
                    pRowCursor.MoveNext();
                    pFeature = (Feature)pRowCursor.Current;
                }

                pRowCursor.Dispose();
                if (sOutList.Length > 0)
                {
                    returnValue = sOutList;
                }

            }
            catch
            {

            }
            // Only logs to the file log; the value returned is not affected by what is found here.
            if (Information.Err().Number != 0)
            {
                CMsgSrv.SysMsg(Information.Err().Description, CHaMsgInfo.MsgType.LogOnly, CHaMsgInfo.MsgPlace.FileLog, MsgBoxStyle.ApplicationModal, false, true);
            }

            return returnValue;
        }


        /// <summary>
        /// Returns the text of UDF\&lt;sID&gt;.txt under the project database folder with its lines
        /// joined by CRLF and no trailing line break, so lines "a" and "b" give "a\r\nb"; a missing
        /// file or any exception gives an empty string.
        /// </summary>
        public static string GetNoteText(string sID)
        {
            string returnValue = "";
            try
            {
                returnValue = "";
                string sFilename;
                sFilename = CHaPrjSrv.GetPrjDBPath() + @"\UDF\" + sID + ".txt";
                CHaWinAPI pWinAPI = new();
                if (!pWinAPI.FileExists(sFilename))
                {
                    return returnValue;
                }
                int nFileNum;
                // FreeFile supplies an unused VB file number that FileOpen, EOF, LineInput and
                // FileClose then share.
                nFileNum = FileSystem.FreeFile();
                string sLine;
                string sNote;
                FileSystem.FileOpen(nFileNum, sFilename, OpenMode.Input);
                sNote = "";
                while (!FileSystem.EOF(nFileNum))
                {
                    sLine = FileSystem.LineInput(nFileNum);
                    if (sNote.Length > 0)
                    {
                        sNote = sNote + "\r\n" + sLine;
                    }
                    else
                    {
                        sNote = sLine;
                    }
                }
                FileSystem.FileClose(nFileNum);
                returnValue = sNote;
            }
            catch
            {
            }
            return returnValue;
        }

        /// <summary>
        /// Declared async void, so callers cannot await it or see its exceptions; a missing UDF
        /// info or a failed form Init ends it before any dialog opens, and the dialog is owned by
        /// the attribute browser form.
        /// </summary>
        public static async void InterpolateHydrantElevation()
        {
            CHaUDFInfo pUDFInfo;
            pUDFInfo = GetUDFInfo();
            if (pUDFInfo == null)
            {
                return;
            }
            var oForm = new frmInterperateHydrantElevation();
            if (!await oForm.Init(pUDFInfo))
                return;
            oForm.ShowDialog(CHaMapSrv.Instance.GetAttrBrowserForm());
        }

        /// <summary>
        /// Walks every hydrant feature, looks up its row in the hydrant UDF table by the hydrant ID
        /// field, and, when that row names a pipe, stores in LAT_LEN the straight-line length from
        /// the hydrant to the nearest point on the pipe whose MOID matches. A completion message
        /// follows the walk; any exception is only logged.
        /// </summary>
        public static async void CalculateHydrantLateral()
        {

            Obvebex.DataAccess.XDBTable oTable = null;
            RowCursor pPipeFeatureCursor = null;
            RowCursor pHydrantFeatureCursor = null;
            try
            {
                var pMap = CHaMapSrv.Instance.GetAoFocusMap();
                if (pMap == null)
                {
                    return;
                }

                Layer oHydrantLayer = await GetUDFLayer(pMap, UDFElmType.UDFTypeHydrant);
                FeatureLayer pHydrantFeatureLayer = (FeatureLayer)oHydrantLayer;
                if (pHydrantFeatureLayer == null)
                {
                    CMsgSrv.SysMsg(Properties.Resources.STR_COULD_NOT_LOCATE_HYDRANT_LAYER, CHaMsgInfo.MsgType.MessageBox, CHaMsgInfo.MsgPlace.Status, MsgBoxStyle.ApplicationModal, false);
                    return;
                }
                Feature pHydrantFeature = null;

                // Only the first hydrant is fetched here; the cursor stays open and is advanced by
                // the loop further down, and an empty layer ends the command early.
                await QueuedTask.Run(() =>
                {
                    var pHydrantFeatureClass = pHydrantFeatureLayer.GetFeatureClass();
                    pHydrantFeatureCursor = pHydrantFeatureClass.Search(null, false);
                    pHydrantFeatureCursor.MoveNext();
                    pHydrantFeature = (Feature)pHydrantFeatureCursor.Current;
                });

                if (pHydrantFeature == null)
                {
                    return;
                }

                string sFldName = GetUDFFieldName(UDFElmType.UDFTypeHydrant, false);
                if (sFldName.Length < 1)
                {
                    return;
                }

                //Find Layer
                int nFldIndex = 0;
                nFldIndex = await CHaLayerSrv.FindField(pHydrantFeature, sFldName);
                // An index below 1 counts as not found, so a field at index 0 is treated the same
                // as a missing field.
                if (nFldIndex < 1)
                {
                    return;
                }
                CHaMapSrv.Instance.AoApp.SetMouseCursor((int)CHaMapGlobalConstant.frmMapCursor.crArrwHour);

                //Pipe Layer
                var oPipeLayer = await CHaLayerSrv.GetFeatureClass((FeatureLayer)CHaModelSrv.Instance.GetLayerByElmType(pMap, (int)CHaMapGlobalConstant.HaModelLayerType.Pipe, ""));

                FeatureClass pPipeFeatureClass = oPipeLayer;

                //Lateral Table
                oTable = OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFHydr, -999, -999);
                if (oTable == null)
                {
                    return;
                }

                int nPipeIndex = 0;
                int nLenIndex = 0;
                int nDiIndex = 0;
                int nRoughIndex = 0;
                int nMinrIndex = 0;
                nPipeIndex = oTable.FindField("PIPE_ID");
                nLenIndex = oTable.FindField("LAT_LEN");
                nDiIndex = oTable.FindField("LAT_DIA");
                nRoughIndex = oTable.FindField("LAT_ROUGH");
                nMinrIndex = oTable.FindField("LAT_MINOR");

                Obvebex.DataAccess.HnField oFld = new Obvebex.DataAccess.HnField();
                string sHydrantID = "";
                string sPipeID = "";

                await QueuedTask.Run(async () =>
                {
                    while (pHydrantFeature != null)
                    {
                        if (Information.IsDBNull(pHydrantFeature[nFldIndex]))
                        {
                            sHydrantID = "";
                        }
                        else
                        {
                            sHydrantID = CHaStrHandle.StrTrim(pHydrantFeature[nFldIndex]);
                        }
                        if (sHydrantID.Length > 0)
                        {
                            // Hydrants with an empty or null ID, no table row, or no pipe ID keep
                            // their stored lateral length unchanged.
                            if (oTable.RecSeek(sHydrantID, 1))
                            {
                                if (oTable.FetchField(nPipeIndex, oFld, false))
                                {
                                    sPipeID = CHaStrHandle.StrTrim(oFld.Value);
                                    if (sPipeID.Length > 0)
                                    {
                                        //Get pipe
                                        pPipeFeatureCursor = await CHaMapSelection.SearchFeatures(pPipeFeatureClass, "MOID='" + sPipeID.Replace("'", "''") + "'");
                                        if (pPipeFeatureCursor != null)
                                        {
                                            pPipeFeatureCursor.MoveNext();
                                            var pPipeFeature = (Feature)pPipeFeatureCursor.Current;
                                            if (pPipeFeature != null)
                                            {
                                                MapPoint pHydrantPt = (MapPoint)pHydrantFeature.GetShape();
                                                Polyline pPipeLine = (Polyline)pPipeFeature.GetShape();

                                                // The hydrant is projected into the pipe's spatial
                                                // reference so the nearest point and the length are
                                                // measured in one coordinate system.
                                                pHydrantPt = (MapPoint)CHaGeometry.Project(pHydrantPt, pPipeLine.SpatialReference);
                                                // With a pipe along the x axis and a hydrant at (0,
                                                // 5), the nearest point is (0, 0) and the two-point
                                                // line built below has length 5 in the pipe's units.
                                                MapPoint pProjectPt = GeometryEngine.Instance.NearestPoint(pPipeLine, pHydrantPt).Point;
                                                if (pProjectPt != null)
                                                {
                                                    MapPoint[] pPts = { pHydrantPt, pProjectPt };
                                                    Polyline pPolyline = PolylineBuilderEx.CreatePolyline(pPts);
                                                    // The current LAT_LEN value is fetched into oFld
                                                    // before its value is replaced and written back.
                                                    oTable.FetchField(nLenIndex, oFld, false);
                                                    oFld.Value = CHaGeometry.GetLineLen(pPolyline);
                                                    oTable.UpdateField(nLenIndex, oFld);
                                                }
                                            }
                                            pPipeFeatureCursor.Dispose();
                                        }
                                    }
                                }
                            }
                        }
                        // The cursor advances whether or not this hydrant matched, so every
                        // hydrant in the layer is visited once.
                        pHydrantFeatureCursor.MoveNext();
                        pHydrantFeature = (Feature)pHydrantFeatureCursor.Current;
                    }
                });
                CMsgSrv.SysMsg(Properties.Resources.STR_LENGTH_OF_HYDRANT_LATERALS_HAS_BEEN, CHaMsgInfo.MsgType.DialogPopup, CHaMsgInfo.MsgPlace.Status, MsgBoxStyle.ApplicationModal, false);
            }
            catch (Exception ex)
            {
                CMsgSrv.SysMsg(ex.Message, CHaMsgInfo.MsgType.LogOnly, CHaMsgInfo.MsgPlace.FileLog, MsgBoxStyle.ApplicationModal, false, true);
            }
            finally
            {
                // Runs on every exit after the try starts, including the early returns, resetting
                // the table and disposing the hydrant cursor.
                if (oTable != null) oTable.Reset();
                oTable = null;
                if (pHydrantFeatureCursor != null) pHydrantFeatureCursor.Dispose();
            }
            if (Information.Err().Number != 0)
            {
                CMsgSrv.SysMsg(Information.Err().Description, CHaMsgInfo.MsgType.LogOnly, CHaMsgInfo.MsgPlace.FileLog, MsgBoxStyle.ApplicationModal, false, true);
            }
        }

        /// <summary>
        /// Ends without showing anything when UDF info is missing or the form's Init reports
        /// failure; otherwise shows the form modally over the attribute browser.
        /// </summary>
        public static async Task ZoneStatistics()
        {
            CHaUDFInfo pUDFInfo;
            pUDFInfo = GetUDFInfo();
            if (pUDFInfo == null)
            {

                return;
            }
            var oForm = new frmZoneStatistics();
            if (!await oForm.Init())
                return;
            oForm.ShowDialog(CHaMapSrv.Instance.GetAttrBrowserForm());
        }

        /// <summary>
        /// Falls back to 255 only when no map service instance exists; otherwise the map service's
        /// point highlighting colour is returned.
        /// </summary>
        private static int GetPointHighlightColor()
        {
            int returnValue = 0;
            returnValue = 255;
            var oMapSrv = CHaMapSrv.Instance;
            if (oMapSrv != null)
            {
                returnValue = oMapSrv.PointHighlightingColor;
            }
            return returnValue;
        }

        /// <summary>
        /// Joins folder and layer name with a backslash and passes the geometry type on as an
        /// integer to the layer service lookup.
        /// </summary>
        public static async Task<int> GetLayerPathMapIndex(Map pMap, string sPath, string sLayerName, esriGeometryType nGeoType, string sLayerTitle)
        {
            return await CHaLayerSrv.GetLayerPathMapIndexEx(pMap, sPath + @"\" + sLayerName, (int)nGeoType, sLayerTitle);
        }

        /// <summary>
        /// Returns the index in pMap.Layers of the first point feature layer whose source file
        /// matches sFullFilename, or -1 when the name is empty, nothing matches or an exception
        /// occurs. Matching ignores case and slash direction, and layers whose name contains "UDF
        /// OPERATION VALVE" are always skipped.
        /// </summary>
        public static async Task<int> GetUDFValveLayerPathMapIndex(Map pMap, string sFullFilename)
        {
            int returnValue = 0;
            try
            {
                int nLayerCount = 0;
                string sLayerFullFilename = "";
                if (sFullFilename.Length < 1)
                {
                    returnValue = -1;
                    return returnValue;
                }
                returnValue = -1;

                for (nLayerCount = 0; nLayerCount <= pMap.Layers.Count - 1; nLayerCount++)
                {
                    Layer pLayer;
                    pLayer = pMap.Layers[nLayerCount];
                    if (pLayer != null)
                    {
                        if (pLayer is FeatureLayer)
                        {
                            sLayerFullFilename = await CHaModelSrv.Instance.GetFeatureLayerFileName((FeatureLayer)pLayer, false);
                            // Blanking the file name disqualifies the layer without leaving the
                            // loop, since an empty name cannot equal the non-empty target.
                            if (((BasicFeatureLayer)(FeatureLayer)pLayer).ShapeType != esriGeometryType.esriGeometryPoint) sLayerFullFilename = "";
                            // IndexOf plus 1 is above 0 exactly when the upper-cased name contains
                            // the text.
                            if (Strings.UCase(pLayer.Name).IndexOf("UDF OPERATION VALVE") + 1 > 0) sLayerFullFilename = "";
                            // The separators of either path may lean either way (a path the project keeps, one the host gives).
                            if (sLayerFullFilename.Replace('/', '\\').ToUpper() == sFullFilename.Replace('/', '\\').ToUpper())
                            {
                                returnValue = nLayerCount;
                                break;
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            if (Information.Err().Number != 0)
            {
                CMsgSrv.SysMsg(Properties.Resources.STR_COULD_NOT_GET_MAP_INDEX_FOR_LAYER + sFullFilename + "'. " + Information.Err().Description, CHaMsgInfo.MsgType.LogOnly, CHaMsgInfo.MsgPlace.FileLog, MsgBoxStyle.ApplicationModal, false, true);
            }
            return returnValue;
        }

        /// <summary>
        /// Looks up the layer's index by full path with no title and returns the layer at that
        /// index of pMap.Layers, or null when the lookup gives a negative index.
        /// </summary>
        public static async Task<Layer> GetMapLayerByName(Map pMap, string sFullFilename, ArcGIS.Core.Geometry.GeometryType nGeoType)
        {
            Layer returnValue = null;

            //Get layer
            int pLayerPos = 0;
            pLayerPos = await CHaLayerSrv.GetLayerPathMapIndexEx(pMap, sFullFilename, (int)nGeoType, "");
            if (pLayerPos >= 0)
            {
                returnValue = pMap.Layers[pLayerPos];

            }
            return returnValue;
        }

        /// <summary>
        /// Removes the first feature layer whose source file equals sPath\sLayerName ignoring case;
        /// the loop stops right after removal, so the shifted indexes are never read. Being async
        /// void, callers cannot await its completion.
        /// </summary>
        public static async void DeleteLayerFromMap(Map pMap, string sPath, string sLayerName)
        {
            int i = 0;
            for (i = 0; i <= pMap.Layers.Count - 1; i++)
            {
                var pLayer = pMap.Layers[i];
                if (pLayer is FeatureLayer)
                {
                    if (((await CHaModelSrv.Instance.GetFeatureLayerFileName((FeatureLayer)pLayer, false)).ToUpper() == Strings.UCase(sPath + @"\" + sLayerName)))
                    {
                        pMap.RemoveLayer(pLayer);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Adds the file as a shapefile layer at nMapIndex, outside any group layer, with the given
        /// title.
        /// </summary>
        public static async Task<bool> AddShapeFile(Map pMap, string sPath, string sFileName, int nMapIndex, string sLayerTitle)
        {
            return await CHaLayerSrv.AddFeatureLayer((int)CHaMapGlobalConstant.LayerType.ShapeFile, pMap, sPath, sFileName, nMapIndex, (short)0, (GroupLayer)null, sLayerTitle);
        }

        /// <summary>
        /// Adds a feature class from a geodatabase path at nMapIndex, outside any group layer and
        /// with an empty title.
        /// </summary>
        public static async Task<bool> AddGeoDBLayer(Map pMap, string sPath, string sLayerName, int nMapIndex)
        {
            return await CHaLayerSrv.AddFeatureLayer((int)CHaMapGlobalConstant.LayerType.FeatureClass, pMap, sPath, sLayerName, nMapIndex, (short)0, (GroupLayer)null, "");
        }

        /// <summary>
        /// Opens the UDF help file through the help DLL with a zero window handle; nothing happens
        /// when UDF info is missing.
        /// </summary>
        public static void LaunchHelp()
        {
            CHaUDFInfo pUDFInfo;
            pUDFInfo = GetUDFInfo();
            if (pUDFInfo == null)
            {
                return;
            }
            HxDll.Hx_RunHelpEx((IntPtr)0, pUDFInfo.m_sHelpFile, 1, 0);
        }
    }
}
