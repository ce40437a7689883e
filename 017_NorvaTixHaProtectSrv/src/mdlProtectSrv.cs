/*
 * Static helpers for the protector add-on: opening its dialog, looking up a description by ID,
 * clearing the map selection, locating selection-set files, building a buffered polygon from a
 * point file, drawing a coloured copy of a node or link shape, and loading a feature cursor into a
 * FarPoint spread sheet. Map and geometry work runs inside QueuedTask.Run, while the spread loader
 * hands its row and cell writes to the control's thread with Invoke. Several methods catch
 * exceptions, either logging them through CMsgSrv.SysMsg or returning a default value.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Forms;
using ArcGIS.Core.Data;
using ArcGIS.Core.Geometry;
using ArcGIS.Core.CIM;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.Common.Core.Classes;
using Obvebex.DataAccess;
using Obvebex.HaTools;
using ZentaRio.Common;
using ZentaRio.HaMapSrv;
using Microsoft.VisualBasic;

namespace NorvaTix.HaProtectSrv
{
    internal static class mdlProtectSrv
    {
        /// <summary>
        /// Calls Hx_ProtectTerminate and clears m_bUnloaded before building the form. If Init
        /// rejects oProtectInfo nothing is shown; otherwise the form runs modally, owned by the
        /// attribute browser form.
        /// </summary>
        public static void RunProtector(CHaProtectInfo oProtectInfo)
        {
            try
            {
                HxDll.Hx_ProtectTerminate();
                oProtectInfo.m_bUnloaded = false;
                var frmDetail = new frmAddOnProtector();
                // init here.
                if (!frmDetail.Init(oProtectInfo))
                    return; // if fail, return.

                frmDetail.ShowDialog(CHaMapSrv.Instance.GetAttrBrowserForm());
            }
            catch (Exception ex)
            {
                // The caught exception's message is shown to the user.
                Obvebex.Common.Core.CMsgSrv.SysMsg("Run Protector: " + ex.Message, CHaMsgInfo.MsgType.Critical, CHaMsgInfo.MsgPlace.Both
                        , MsgBoxStyle.ApplicationModal,false,true);
            }
        }

        /// <summary>
        /// Returns the text of field 2 of the record RecSeek finds for sID in the table opened from
        /// nTableInfo. An unopened table, no match or a failed fetch all give an empty string. The
        /// table is Reset on both the normal and the exception path.
        /// </summary>
        public static string GetDescriptionByID(string sID, int nTableInfo)
        {
            string sRetVal = "";
            XDBTable oTable = null;
            HnField hnField = new();

            try
            {
                oTable = CHaXDBSrv.Instance.OpenTableEx(nTableInfo);
                if (oTable != null)
                {
                    if (oTable.RecSeek(sID, 1))
                        if (oTable.FetchField(2, hnField))
                            sRetVal = hnField.ToString();
                }
            }
            catch (Exception ex)
            {
                CMsgSrv.SysMsg(ex.ToString(), CHaMsgInfo.MsgType.Critical, CHaMsgInfo.MsgPlace.Both
                    , MsgBoxStyle.ApplicationModal,false,true);
            }

            if (oTable != null)
                oTable.Reset();
            oTable = null;
            hnField = null;

            return sRetVal;
        }

        /// <summary>
        /// Clears the selection of every layer of the map service's focus map.
        /// </summary>
        public static void ClearAllSelecteFeatures(this Obvebex.Common.Interfaces.IHaMapSrv oMapSrv)
        {
            // The clear is queued and not awaited, so it may still be pending when this method
            // returns; without a focus map nothing happens.
            var pMap = oMapSrv.GetAoFocusMap();
            if (pMap != null)
                QueuedTask.Run(() => pMap.ClearSelection());
        }

        /// <summary>
        /// Example: with project DB path D:\Prj, set S1 and bIsNode true, the result is
        /// D:\Prj\Select\S1\ANODE; false gives D:\Prj\Select\S1\ALINK.
        /// </summary>
        public static string GetSelSetFilePath(bool bIsNode, string sSelSet)
        {
            return CHaPrjSrv.GetPrjDBPath() + "\\Select" + "\\" + sSelSet + "\\" + (bIsNode ? "ANODE" : "ALINK");
        }

        /// <summary>
        /// Takes the first two space-separated tokens of each non-empty line as X and Y, builds a
        /// polygon through the points in file order, and buffers it. Fewer than three points
        /// returns null.
        /// </summary>
        public static async Task<ArcGIS.Core.Geometry.Polygon> GetConvexHull(string sFile, double rBufferPercentage)
        {
            ArcGIS.Core.Geometry.Polygon geometry = null;
            List<MapPoint> mapPointList = new();
            var nFile = Microsoft.VisualBasic.FileSystem.FreeFile();
            FileSystem.FileOpen(nFile, sFile, OpenMode.Input);
            while (!FileSystem.EOF(nFile))
            {
                string sData = FileSystem.LineInput(nFile);
                if (sData.Length > 0)
                {
                    CHaStrHandle strHandle = new();
                    var sToken = strHandle.GetFirstToken(sData, " ");
                    var dX = strHandle.Str2Dbl(sToken);
                    sData = strHandle.AfterFirstToken(sData, " ");
                    sToken = strHandle.GetFirstToken(sData, " ");
                    var dY = strHandle.Str2Dbl(sToken);
                    var mp = MapPointBuilderEx.CreateMapPoint(dX, dY);
                    mapPointList.Add(mp);
                }
            }

            FileSystem.FileClose(nFile);
            ArcGIS.Core.Geometry.Polygon geo = null;

            if (mapPointList.Count >= 3)
            {
                await QueuedTask.Run(async () =>
                {
                    geo = PolygonBuilderEx.CreatePolygon(mapPointList);
                    // The buffer distance is rBufferPercentage percent of the mean of the extent's
                    // width and height: width 100, height 300 and 10 give 10 × 400 / 200 = 20.
                    geo = await CHaCommonMapUtl.GetBuffer(geo, rBufferPercentage * (geo.Extent.Width + geo.Extent.Height) / 200) as ArcGIS.Core.Geometry.Polygon;
                });

                geometry = geo;
            }

            return geometry;
        }

        /// <summary>
        /// Fetches the feature for sID, passing 31 for nodes and 32 otherwise, and adds its shape
        /// as an event geometry drawn with a copy of default symbol 0 recoloured to nColor. The
        /// result is true whenever no exception occurs, even if no feature was found; any exception
        /// gives false.
        /// </summary>
        public static async Task<bool> SetSourceColor(bool bIsNode, string sID, int nColor)
        {
            bool ret = false;
            try
            {
                var feature = await CHaMapSelection.GetFeatureByID(bIsNode ? 31 : 32, sID);
                if (feature != null)
                {
                    var pSym = await CHaRenderer.CopySymbol(CHaSrvRendererBase.Instance.DefaultSymbol(0)); 
                    pSym.SetColor(CHaRenderer.GetCIMColor2(nColor));

                    var geo = await CHaLayerSrv.GetShape(feature);
                    await CHaMapBaseSrv.Instance.AddEventGeometry(geo, pSym);
                }

                ret = true;
            }
            catch (Exception)
            {
            }

            return ret;
        }

        /// <summary>
        /// Column 0 is a locked check box, column 1 the distance to pRefernceGeometry (hidden when
        /// that is null), and columns 2 onward hold the fields after nStartField. Returns inside
        /// the queued lambda only leave the lambda, so the method returns false only for a null
        /// cursor and true otherwise.
        /// </summary>
        public static async Task<bool> ReadMoRcs2Spd(FpSpread fpSpd, RowCursor pFeatureCursor, bool bFeatureID
            , bool bLock
            , ArcGIS.Core.Geometry.Geometry pRefernceGeometry)
        {
            bool ret = false;
            if (pFeatureCursor == null)
                return ret;

            Feature pFeature = null;
            IReadOnlyList<ArcGIS.Core.Data.Field> pFields = null;

            await QueuedTask.Run(() =>
            {
                // This first MoveNext reaches the first row; an empty cursor leaves Current null,
                // and the lambda ends.
                pFeatureCursor.MoveNext();
                pFeature = pFeatureCursor.Current as Feature;
                if (pFeature != null)
                    pFields = pFeature.GetFields();

                if (pFeature == null)
                    return ret;
                var nFieldCount = pFields.Count;
                if (nFieldCount < 1)
                    return ret;

                // nStartField is the field whose name matches the feature's object ID text, or 1
                // when none matches; fields up to it are not shown.
                var nStartField = -1;
                var sFieldID = "";
                sFieldID = pFeature.GetObjectID().ToString();
                if (sFieldID.Length > 0)
                {
                    nStartField = pFeature.FindField(sFieldID);
                    if (nStartField < 0)
                        nStartField = 1;
                }
                else
                {
                    nStartField = 1;
                }

                // Stops when nStartField is not a valid field index.
                if (nFieldCount < nStartField + 1)
                    return ret;

                var sv = fpSpd.ActiveSheet;
                // Return and Tab move to the next row; Shift+Tab moves to the previous one.
                fpSpd.GetInputMap(InputMapMode.WhenAncestorOfFocused).Put(new Keystroke(Keys.Return, Keys.None),
                    SpreadActions.MoveToNextRow);
                fpSpd.GetInputMap(InputMapMode.WhenAncestorOfFocused).Put(new Keystroke(Keys.Tab, Keys.None),
                    SpreadActions.MoveToNextRow);
                fpSpd.GetInputMap(InputMapMode.WhenAncestorOfFocused).Put(new Keystroke(Keys.Tab, Keys.Shift),
                    SpreadActions.MoveToPreviousRow);

                DefaultSheetSelectionModel selectionModel = new DefaultSheetSelectionModel();
                fpSpd.ActiveSheet.Models.Selection = selectionModel;
                selectionModel.SelectionPolicy = SelectionPolicy.Single;
                fpSpd.EditModeReplace = true;
                fpSpd.EditModePermanent = false;
                fpSpd.ButtonDrawMode = ButtonDrawModes.CurrentCell;
                fpSpd.SuspendLayout();
                fpSpd.VerticalScrollBarPolicy = ScrollBarPolicy.Always;
                fpSpd.HorizontalScrollBarPolicy = ScrollBarPolicy.AsNeeded;

                var oNumCell = new NumberCellType();
                // Decimal places come from a system variable, and values are limited to
                // ±9.999999999E+09.
                oNumCell.DecimalPlaces = (short)HxDll.Hx_GetSysLong((int)GlobalEnum.EMSystemVarType.kSVDecimalPlace);
                oNumCell.MinimumValue = -9.999999999E+09;
                oNumCell.MaximumValue = 9.999999999E+09;
                fpSpd.ResumeLayout();

                TextCellType textCellType = new()
                {
                    Static = false
                };

                // Two fixed columns plus one per field after nStartField: with 6 fields and
                // nStartField 1, fields 2 to 5 fill columns 2 to 5 and ColumnCount is 6.
                sv.ColumnCount = nFieldCount - nStartField + 1;
                sv.SetColumnWidth(0, 40);

                var col = 0;
                sv.ColumnHeader.Columns[col].Label = " ";
                sv.Columns[col].BackColor = System.Drawing.ColorTranslator.FromOle(Microsoft.VisualBasic.Information.RGB(192, 192, 192));
                sv.Columns[col].CellType = new CheckBoxCellType();
                sv.Columns[col].HorizontalAlignment = CellHorizontalAlignment.Center;
                sv.Columns[col].Locked = true;

                col = 1;
                sv.ColumnHeader.Columns[col].Label = Properties.Resources.STR_DISTANCE;
                sv.Columns[col].CellType = oNumCell;
                sv.Columns[col].Locked = true;
                sv.SetColumnVisible(col, pRefernceGeometry != null);

                for (var i = nStartField + 1; i <= nFieldCount - 1; i++)
                {
                    col = 2 + i - nStartField - 1;
                    sv.ColumnHeader.Columns[col].Label = pFields[i].AliasName;
                    sv.Columns[col].Locked = bLock;
                    if (pFields[i].FieldType == FieldType.String)
                    {
                        sv.Columns[col].CellType = textCellType;
                    }
                    else if (pFields[i].FieldType == FieldType.Double)
                    {
                        oNumCell = new NumberCellType();
                        oNumCell.MinimumValue = -9.999999999E+09;
                        oNumCell.MaximumValue = 9.999999999E+09;
                        var nDecimalPlaces = pFields[i].Scale;
                        // Decimal places follow the field's Scale, capped at 14. Fields that are
                        // neither string nor double keep the default cell type.
                        if (nDecimalPlaces > 14)
                            oNumCell.DecimalPlaces = 14;
                        else
                            oNumCell.DecimalPlaces = (short)nDecimalPlaces;

                        sv.Columns[col].CellType = oNumCell;
                    }
                }

                sv.ColumnHeader.Rows[0].Height = sv.ColumnHeader.Rows[0].GetPreferredHeight();

                int i2 = 0;
                while (pFeature != null)
                {
                    // Rows are added 500 at a time whenever the index reaches the last row. Once
                    // the cursor is exhausted, RowCount is cut to the number of rows written.
                    if (i2 >= sv.RowCount - 1)
                    {
                        fpSpd.Invoke(new Action(() =>
                        {
                            sv.RowCount += 500;
                        }));
                    }

                    var iRow = i2;
                    // Distance and field values are read on the queued-task thread, and only the
                    // cell writes go through Invoke.
                    string sDistance = null;
                    if (pRefernceGeometry != null)
                    {
                        sDistance = CHaCommonMapUtl.GetDistance(pRefernceGeometry,
                            pFeature.GetShape()).ToString();
                    }

                    var sValues = new List<string>();
                    for (var i = nStartField + 1; i <= nFieldCount - 1; i++)
                    {
                        sValues.Add(CHaStrHandle.StrTrim(pFeature[i]));
                    }

                    fpSpd.Invoke(new Action(() =>
                    {
                        if (sDistance != null)
                            sv.Cells[iRow, 1].Text = sDistance;
                        for (var j = 0; j < sValues.Count; j++)
                            sv.Cells[iRow, 2 + j].Text = sValues[j];
                    }));

                    i2++;

                    pFeatureCursor.MoveNext();
                    pFeature = pFeatureCursor.Current as Feature;
                }

                fpSpd.Invoke(new Action(() =>
                {
                    sv.RowCount = i2;
                }));

                // With a reference geometry, the distance column is made active before SortSpread
                // is called with true.
                if (pRefernceGeometry != null)
                {
                    fpSpd.Invoke(new Action(() =>
                    {
                        fpSpd.ActiveSheet.SetActiveCell(0, 1);
                        FpSpreadWrap.SortSpread(fpSpd, true);
                    }));
                }

                return true;
            });

            ret = true;
            return ret;
        }
    }
}
