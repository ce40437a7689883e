/*
 * Handles cell navigation in the attribute grids and clicks on the browser's toolbars, and keeps
 * grid contents in step with the map and the model. The grids are held in spdEdit, which AddSpd
 * fills in a fixed order so that an element type number is also the index of its grid. AddSpd must
 * run before any method here indexes spdEdit. m_nSectionStartIndex holds, for each grid, the row
 * where each section begins, and most cell addresses here are offsets from those rows. Leaving a
 * cell in grid 5 checks the from and to node IDs in the two rows after its first section start,
 * JustLinkOnMap reshapes a link's stored polyline when those endpoints change, and the toolbar
 * handlers pass the clicked item to DoTask or DoSurgeTask.
 */
using Microsoft.VisualBasic;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.Common.Core.Classes;
using Obvebex.Common.Core.Forms;
using static Obvebex.Common.GlobalEnum;
using Obvebex.Common.Interfaces;
using Obvebex.Common.ProUI;
using Obvebex.DataAccess;
using static Obvebex.DataAccess.DBConst;
using Obvebex.HaTools;
using ZentaRio.Common;
using ZentaRio.HaLiveDataSrv;
using ZentaRio.HaMapSrv.Forms;
using ZentaRio.HaServices;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Core;
using ArcGIS.Desktop.Mapping;
using ArcGIS.Core.Data;
using ArcGIS.Desktop.Editing;
using System.Linq;
using static Obvebex.DataAccess.DBConst;
using ModelContextProtocol.Server;
using System.Diagnostics.Metrics;
using ArcGIS.Desktop.Internal.Mapping.Symbols;

namespace ZentaRio.HaMapSrv.Controls
{
    public partial class conAttributerBrowser : UserControl
    {
        #region "Form Events"

        #region "spdEdit"

        /// <summary>
        /// Runs when focus leaves a cell in any grid. For grid 5, column 1, on the two endpoint
        /// rows, it checks the typed node ID and compares it with the other endpoint; a failed
        /// check writes m_sFirstText back into one of those cells. Then, unless the move was
        /// cancelled, it moves focus off column 0 on ordinary rows and off section start rows in
        /// column 1.
        /// </summary>
        private void spdEdit_LeaveCell(object sender, FarPoint.Win.Spread.LeaveCellEventArgs e)
        {
            int nIndex, nColumn;
            int nElmType = 0;
            int nRow;
            int nNewRow = 0;

            nColumn = e.Column;
            nRow = e.Row;
            // The grid is found by locating the sender in spdEdit, so one handler serves every
            // grid and nIndex equals the element type used elsewhere.
            nIndex = spdEdit.IndexOf(((FarPoint.Win.Spread.FpSpread)sender));

            int NewColumn = e.NewColumn;
            int NewRow = e.NewRow;

            if (nIndex == 5 && nColumn == 1)
            {
                // The from ID is in row start+1 and the to ID is in row start+2 of section 0. With
                // a section start of 0, these are rows 1 and 2.
                if ((nRow == m_nSectionStartIndex[nIndex, 0] + 1 || nRow == m_nSectionStartIndex[nIndex, 0] + 2))
                {
                    string sFromX;
                    string sToY;
                    var spdPipe = spdEdit[nIndex];
                    nElmType = nColumn;
                    nNewRow = nRow;
                    // Both endpoints are read, even though only one was edited, so that they can
                    // be compared with each other.
                    sFromX = CHaStrHandle.StrTrim(spdPipe.ActiveSheet.Cells[m_nSectionStartIndex[nIndex, 0] + 1, nElmType].Text);
                    sToY = CHaStrHandle.StrTrim(spdPipe.ActiveSheet.Cells[m_nSectionStartIndex[nIndex, 0] + 2, nElmType].Text);
                    if (nRow == m_nSectionStartIndex[nIndex, 0] + 1)
                    {
                        // When the lookup fails, the user is told whether the ID is unknown or
                        // blank, and the edited cell is reset.
                        if (!CHaMapIDSuggest.IsIDExisting(sFromX, true, false, DBConst.XDBRecAccept.XDBFullAccept))
                        {
                            if (sFromX.Length > 0)
                            {
                                CMsgSrv.SysMsg(Properties.Resources.STR_NODE + sFromX + Properties.Resources.STR_DOES_NOT_EXIST, CHaMsgInfo.MsgType.Err, CHaMsgInfo.MsgPlace.Map_Attributer, MsgBoxStyle.Information, false, true);
                            }
                            else
                            {
                                CMsgSrv.SysMsg(Properties.Resources.STR_START_NODE_IS_EMPTY, CHaMsgInfo.MsgType.Err, CHaMsgInfo.MsgPlace.Map_Attributer, MsgBoxStyle.Information, false, true);
                            }
                            // nNewRow still equals nRow here, so the cell that was just left is
                            // the one restored.
                            spdPipe.ActiveSheet.Cells[nNewRow, nElmType].Text = m_sFirstText;
                        }
                        else if (sFromX.ToUpper() == sToY.ToUpper())
                        {
                            // When the from ID equals the to ID, ignoring case, the to cell
                            // (start+2) is reset rather than the from cell that was just edited.
                            nNewRow = m_nSectionStartIndex[nIndex, 0] + 2;
                            spdPipe.ActiveSheet.Cells[nNewRow, nElmType].Text = m_sFirstText;
                        }
                    }
                    else if (!CHaMapIDSuggest.IsIDExisting(sToY, true, false, DBConst.XDBRecAccept.XDBFullAccept))
                    {
                        // This mirrors the from-row check for the to row, with its own message for
                        // a blank value.
                        if (sToY.Length > 0)
                        {
                            CMsgSrv.SysMsg(Properties.Resources.STR_NODE + sToY + Properties.Resources.STR_DOES_NOT_EXIST, CHaMsgInfo.MsgType.Err, CHaMsgInfo.MsgPlace.Map_Attributer, MsgBoxStyle.Information, false, true);
                        }
                        else
                        {
                            CMsgSrv.SysMsg(Properties.Resources.STR_END_NODE_IS_EMPTY, CHaMsgInfo.MsgType.Err, CHaMsgInfo.MsgPlace.Map_Attributer, MsgBoxStyle.Information, false, true);
                        }
                        // nNewRow equals nRow (start+2) here, so the to cell is restored.
                        spdPipe.ActiveSheet.Cells[nNewRow, nElmType].Text = m_sFirstText;
                    }
                    else if (sFromX.ToUpper() == sToY.ToUpper())
                    {
                        nNewRow = m_nSectionStartIndex[nIndex, 0] + 1;
                        spdPipe.ActiveSheet.Cells[nNewRow, nElmType].Text = m_sFirstText;
                    }
                }
            }

            // A cancelled move is left as it is, so no focus redirect happens.
            if (!(e.Cancel))
            {
                bool bIsChanged;
                bIsChanged = false;

                //leave right
                if (NewColumn == 0 && !(IsCtrlRow(nIndex, NewRow)))//from column 0 to column 1
                {
                    // Focus landing in column 0 on a row that is not a section start keeps the row
                    // and is moved to column 1.
                    nNewRow = NewRow;
                    nColumn = 1;
                    NewColumn = 1;
                    bIsChanged = true;
                }
                //leave left
                if (NewColumn == 1 && IsCtrlRow(nIndex, NewRow) && NewRow != 2) //from column 1 to column 0
                {
                    // Focus landing in column 1 on a section start row (other than row 2) skips
                    // one row in the direction of travel. From row 4 to start row 5 it goes to row
                    // 6. From row 6 to row 5 it goes to row 4. If the row does not change, it goes
                    // to the next row.
                    nNewRow = nRow <= NewRow ? NewRow + 1 : NewRow - 1;
                    nColumn = 1;
                    bIsChanged = true;
                }
                if (bIsChanged)
                {
                    // The two rules above cannot both fire, because the first needs a row that is
                    // not a section start and the second needs a section start row. So at most one
                    // redirect is applied.
                    spdEdit[nIndex].ActiveSheet.SetActiveCell(nNewRow, nColumn);
                }
            }
        }
        #endregion

        private void spdEdit_RightClick(short Index, short ClickType, int Col, int Row, int MouseX, int MouseY)
        {
        }

        #endregion
        /// <summary>
        /// Returns true when nRow equals any of the first five section start rows recorded for grid
        /// nIndex. The navigation code treats these rows differently from data rows.
        /// </summary>
        private bool IsCtrlRow(int nIndex, int nRow)
        {
            bool IsCtrlRow = false;

            IsCtrlRow = false;

            // Indices 0 to 4 are read, so each grid's entry in m_nSectionStartIndex must hold at
            // least five section starts.
            for (int i = 0; i <= 4; i++)
            {
                if (nRow == m_nSectionStartIndex[nIndex, i])
                {
                    IsCtrlRow = true;
                    break;
                }
            }
            return IsCtrlRow;
        }

        /// <summary>
        /// Writes a new length into grid 5's length row. The write happens only when grid 5 is the
        /// active element type and its shown ID matches sID, ignoring case; otherwise the call does
        /// nothing.
        /// </summary>
        public void UpdatePipeLen(string sID, double rLen)
        {
            int nElmType = GetActiveElmType();
            if (nElmType != 5)
            {
                return;
            }
            if (GetActiveElmID(nElmType).ToUpper() != sID.ToUpper())
            {
                return;
            }
            // ToString uses the current culture, so the decimal separator follows the user's
            // settings.
            spdEdit[5].ActiveSheet.Cells[m_nRowPipeLength, 1].Text = rLen.ToString();
        }

        /// <summary>
        /// Writes the from and to values into column 1 of the two rows after section 0's start in
        /// grid nElmType. For grid 5 these are the same cells that spdEdit_LeaveCell checks. No
        /// checking is done here.
        /// </summary>
        public void RefreshGeoData(int nElmType, string vaFromX, string vaToY)
        {
            FarPoint.Win.Spread.FpSpread spdPipe;
            int nRow;

            spdPipe = spdEdit[nElmType];
            nRow = m_nSectionStartIndex[nElmType, 0] + 1;
            spdPipe.ActiveSheet.Cells[nRow, 1].Text = vaFromX;
            nRow = m_nSectionStartIndex[nElmType, 0] + 2;
            spdPipe.ActiveSheet.Cells[nRow, 1].Text = vaToY;
        }

        /// <summary>
        /// Moves or reverses the stored polyline of the link whose MOID is sOldID so that its ends
        /// match new endpoint nodes. It returns true when nothing changed or when
        /// UpdateSingleLinkVertex reports success, and false on each early exit. It first rejects
        /// equal endpoints, then finds the feature in the layer for element type 5. It then stores
        /// the new shape, updates the database vertex, refreshes the map, updates the active
        /// element's shape and zooms to it.
        /// </summary>
        private async System.Threading.Tasks.Task<bool> JustLinkOnMap(string sOldFrom, string sNewFrom, string sOldTo, string sNewTo,string sOldID)
        {
            bool returnValue = false;
            RowCursor? pFeautureCursor = null;
            try
            {
                returnValue = false;
                // These comparisons are case-sensitive, unlike the checks in spdEdit_LeaveCell.
                if (sNewFrom == sNewTo)
                {
                    CMsgSrv.SysMsg("Incorrect geometry data.", CHaMsgInfo.MsgType.Err, CHaMsgInfo.MsgPlace.Map_Attributer, MsgBoxStyle.Information, false, true);
                    return returnValue;
                }
                // Unchanged endpoints count as success and the map is not touched.
                if(sOldFrom == sNewFrom && sOldTo == sNewTo)
                {
                    returnValue = true;
                    return returnValue;
                }
                // An empty sOldID falls back to the ID shown in grid 5; if that is also empty, the
                // method returns false.
                if (sOldID.Length < 1)
                {
                    sOldID = GetActiveElmID(5);
                }
                if(sOldID.Length <1)
                {
                    return returnValue;
                }
                var map = CHaMapSrv.Instance.GetAoFocusMap();
                if (map == null)
                {
                    return returnValue;
                }
                // Single quotes are doubled so the ID is a valid SQL string literal. For example,
                // A'1 becomes 'A''1'.
                pFeautureCursor = await CHaMapSelection.SearchFeatures(
                    await CHaLayerSrv.GetFeatureClass(
                        (FeatureLayer)CHaModelSrv.Instance.GetLayerByElmType(map, 5)),
                    "MOID='" + sOldID.Replace("'", "''") + "'", "", true);//use moid instead of pipeid

                if (pFeautureCursor ==null)
                {
                    return returnValue;
                }
                // Only the first matching row is used.
                var pFeature = (Feature)(await CHaLayerSrv.GetFirstRow(pFeautureCursor));
                if (pFeature == null)
                {
                    return returnValue;
                }
                var pPolyline = (Polyline)await CHaLayerSrv.GetShape(pFeature);
                if(pPolyline == null)
                {
                    return returnValue;
                }
                // A plain swap of the two endpoints reverses the vertex order, which keeps the
                // interior vertices and only flips the direction.
                if (sNewFrom == sOldTo && sNewTo == sOldFrom)
                {
                    pPolyline = (Polyline)GeometryEngine.Instance.ReverseOrientation(pPolyline); 
                }
                else
                {
                    // Otherwise the end vertices are replaced. nSegCount is the number of
                    // vertices, so with 4 points the last index is 3. An endpoint whose feature or
                    // shape is not found keeps its old position.
                    var pPoints = pPolyline.Points.ToList();
                    int nSegCount = pPolyline.Points.Count();
                    // An empty polyline has no ends to move, so the method returns false.
                    if (nSegCount < 1)
                    {
                        return returnValue;
                    }

                    if (sNewFrom != sOldFrom)
                    {
                        var pJnPointFeature = await CHaMapSelection.GetFeatureByID(31, sNewFrom);
                        if (pJnPointFeature != null)
                        {
                            var pNewPoint = (MapPoint)pJnPointFeature.GetShape();
                            if (pNewPoint != null)
                            {
                                pPoints[0] = pNewPoint;
                            }
                        }
                    }
                    if (sNewTo != sOldTo)
                    {
                        var pJnPointFeature = await CHaMapSelection.GetFeatureByID(31, sNewTo);
                        if (pJnPointFeature != null)
                        {
                            var pNewPoint = (MapPoint)pJnPointFeature.GetShape();
                            if (pNewPoint != null)
                            {
                                pPoints[nSegCount-1] = pNewPoint;
                            }
                        }
                    }
                    var points = pPoints as IEnumerable<MapPoint>;
                    // The polyline is rebuilt from the edited point list.
                    pPolyline = PolylineBuilderEx.CreatePolyline(points);
                }

                if(pPolyline != null)
                {
                    // The shape is stored on the feature first. The database vertex update then
                    // sets the result, the feature is disposed, the map is redrawn, and the active
                    // element's cached shape is replaced so it matches what was stored.
                    pFeature.SetShape(pPolyline);
                    pFeature.Store();
                    returnValue = CHaMapDBUtl.Instance.UpdateSingleLinkVertex(sOldID, pPolyline);
                    pFeature.Dispose();
                    await CHaCommonMapUtl.RefreshMap(0, null, null, true);
                    //Update the shape in the active element
                    var oActElm = CHaMapBaseSrv.Instance.ActiveElement;
                    if (oActElm != null)
                    {
                        oActElm.m_oShape = pPolyline;
                    }
                    CHaZoom.ZoomToActiveElm(true, false);
                }
            }
            catch (Exception ex)
            {
                CMsgSrv.SysMsg(ex.ToString(), CHaMsgInfo.MsgType.Exception, CHaMsgInfo.MsgPlace.Map_Attributer, MsgBoxStyle.Information, false, true);
            }
            finally
            {
                // The cursor is disposed on every path, including early returns.
                if (pFeautureCursor != null)
                {
                    pFeautureCursor.Dispose();
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Reloads combo item lists from a lookup table into fixed rows. A flag value of 3 reads
        /// table 61 and updates grid 0 at section 1 start +2, +4 … +20 and grid 2 at start +3. Any
        /// other value reads table 14 and updates grid 1 at +8, grid 3 at +10 and +11, and grid 4
        /// at +6.
        /// </summary>
        public bool UpdateComboData(DBFieldLookUpFlag nLookupFalg)
        {
            bool returnValue = false;

            try
            {
                returnValue = false;
                int i;

                //Gets them from the lookup table
                string msCombo;
                // The leading tab makes the first item empty after the split. For example,
                // "\tA\tB" splits into "", "A" and "B", so each combo offers a blank first entry.
                msCombo = "\t" + CHaEditingSrv.GetTableComboStr(((int)nLookupFalg == 3 ? 61 : 14), 9);
                if ((int)nLookupFalg == 3)
                {
                    // i from 1 to 10 gives offsets 2, 4 … 20, which is every second row of that
                    // section.
                    for (i = 1; i <= 10; i++)
                    {
                        UpdateComboDataEx(spdEdit[0], msCombo, m_nSectionStartIndex[0, 1] + 2 * i);
                    }
                    UpdateComboDataEx(spdEdit[2], msCombo, m_nSectionStartIndex[2, 1] + 3);
                }
                else
                {
                    UpdateComboDataEx(spdEdit[1], msCombo, m_nSectionStartIndex[1, 1] + 8);
                    UpdateComboDataEx(spdEdit[3], msCombo, m_nSectionStartIndex[3, 1] + 10);
                    UpdateComboDataEx(spdEdit[3], msCombo, m_nSectionStartIndex[3, 1] + 11);
                    UpdateComboDataEx(spdEdit[4], msCombo, m_nSectionStartIndex[4, 1] + 6);
                }
                returnValue = true;
            }
            catch (Exception ex)
            {
                CMsgSrv.SysMsg(ex.ToString(), CHaMsgInfo.MsgType.Exception, CHaMsgInfo.MsgPlace.Map_Attributer, MsgBoxStyle.Information, false, true);
            }
            return returnValue;
        }
        /// <summary>
        /// Replaces the item list of the combo cell in column 1 of nRow and keeps the current
        /// choice where possible. The first comma token of the old text is compared, ignoring case,
        /// with the first token of each new item, and the first match is selected. For example, old
        /// text "A,x" with items "", "B,y", "A,z" selects "A,z".
        /// </summary>
        private bool UpdateComboDataEx(FarPoint.Win.Spread.FpSpread spd, string sComboList, int nRow)
        {
            bool returnValue = false;

            String sDefaultValue;
            short i;
            CHaStrHandle oStrHandle = new CHaStrHandle();
            CHaStrHandle oStrHandle2 = new CHaStrHandle();

            try
            {
                returnValue = false;

                var oSpread = spd;
                sDefaultValue = oStrHandle.GetFirstToken(oSpread.ActiveSheet.Cells[nRow, 1].Text, ",");

                // Any cell type other than a combo makes this cast throw, and the catch below
                // reports it.
                var cmCell = (ComboBoxCellType)oSpread.ActiveSheet.Cells[nRow, 1].CellType;

                //set the valuelist of the combobox
                if (sComboList == null)
                {
                    // A null list leaves the combo as it was and still counts as success.
                    return true;
                }

                string[] aCombo = sComboList.Split('\t');
                cmCell.Items = aCombo;

                // The cell text is reset to the first item, so it stays there when no item matches
                // the old choice.
                oSpread.ActiveSheet.Cells[nRow, 1].Text = aCombo[0];
                if (sDefaultValue.Length > 0)
                {
                    for (i = 0; i <= aCombo.GetLength(0) - 1; i++)
                    {
                        if (sDefaultValue.ToUpper() == Strings.UCase(oStrHandle.GetFirstToken(aCombo[i], ",")))
                        {
                            oSpread.ActiveSheet.Cells[nRow, 1].Text = aCombo[i];
                            break;

                        }
                    }
                }
                returnValue = true;
            }
            catch (Exception ex)
            {
                CMsgSrv.SysMsg(ex.ToString(), CHaMsgInfo.MsgType.Exception, CHaMsgInfo.MsgPlace.Map_Attributer, MsgBoxStyle.Information, false, true);
            }
            return returnValue;
        }

        public void ChangeID(bool bIsNode, string sOldID, string sNewID)
        {
        }


        public void SetReportGraphStatus(bool bIsNode)
        {
        }
        /// <summary>
        /// Chooses a report (bIsReport true) or a graph for the active element, based on the active
        /// output's type and the element type, and shows it for the element's ID. Nothing is shown
        /// when there is no active element, no output handle, or no matching case, in which case
        /// nReportIndex stays -1.
        /// </summary>
        private void GetReportGraph(bool bIsReport)
        {
            int nIndex = GetActiveElmType();
            if (nIndex < 0)
            {
                return;
            }

            string sID = GetActiveElmID(nIndex);
            IntPtr pOutput = HxDll.Hx_OutputGetHandle(CHaOutputControl.Instance.GetActiveOutputIndex());
            if (pOutput == IntPtr.Zero)
            {
                return;
            }

            // The output type selects the mapping. Four output types share the same mapping by
            // element type.
            Hx_EMOutputType nOutType = (Hx_EMOutputType)HxDll.Hx_OutputType(pOutput);
            int nReportIndex = -1;

            switch (nOutType)
            {
                case Hx_EMOutputType.hx_EM_SNAPSHOT:
                case Hx_EMOutputType.hx_EM_BUILD_LOG:
                case Hx_EMOutputType.hx_RESERVOIR_CLOSURE:
                case Hx_EMOutputType.HX_SURGE:
                    switch (nIndex)
                    {
                        case 0: //Junction
                            nReportIndex = (int)(bIsReport ? Hx_EMRptType.hx_EM_JUNCTION_REPORT : Hx_EMRptType.hx_JUNCTION_GRAPH);
                            break;
                        case 1: //Pipe
                            nReportIndex = (int)(bIsReport ? Hx_EMRptType.hx_EM_PIPE_REPORT : Hx_EMRptType.hx_PIPE_GRAPH);
                            break;
                        case 2: //Pump
                            nReportIndex = (int)(bIsReport ? Hx_EMRptType.hx_EM_JUNCTION_REPORT : Hx_EMRptType.hx_PUMP_GRAPH);
                            break;
                        case 3: //Tank
                            nReportIndex = (int)(bIsReport ? Hx_EMRptType.hx_EM_TANK_REPORT : Hx_EMRptType.hx_TANK_GRAPH);
                            break;
                        case 4: //Reservoir
                            nReportIndex = (int)(bIsReport ? Hx_EMRptType.hx_EM_RESERVOIR_REPORT : Hx_EMRptType.hx_RESERVOIRE_GRAPH);
                            break;
                        case 5: //Pipe
                            nReportIndex = (int)(bIsReport ? Hx_EMRptType.hx_EM_PIPE_REPORT : Hx_EMRptType.hx_PIPE_GRAPH);
                            break;
                    }
                    break;

                // This output type gives a result only for element type 0 when a report is
                // requested; a graph request leaves -1.
                case Hx_EMOutputType.hx_EM_WATER_QUALITY:
                    if (nIndex == 0)
                    {
                        nReportIndex = bIsReport ? (int)Hx_EMRptType.hx_WQ_NODE_REPORT : -1;
                    }
                    break;

                case Hx_EMOutputType.HX_LEAKAGE:
                    switch (nIndex)
                    {
                        case 0: //Junction
                            // For type 0, a query on the element's ID chooses between two report
                            // families.
                            if (HxDll.IsHxfBool(HxDll.Hx_SurgeSendMsg(EMSurgeMsgType.XXXX_GET_NODE_CAVITATION, 0, sID)))
                            {
                                nReportIndex = (int)(bIsReport ? Hx_EMRptType.hx_CAVITATION_JUNCION_REPORT : Hx_EMRptType.hx_CAVITATION_JUNCION_GRAPH);
                            }
                            else
                            {
                                nReportIndex = (int)(bIsReport ? Hx_EMRptType.hx_POSITIVE_PRESS_JUNCION_REPORT : Hx_EMRptType.hx_POSITIVE_PRESS_JUNCION_GRAPH);
                            }
                            break;
                        case 1:
                        case 2:
                            nReportIndex = (int)(bIsReport ? Hx_EMRptType.hx_POSITIVE_PRESS_JUNCION_REPORT : Hx_EMRptType.hx_POSITIVE_PRESS_JUNCION_GRAPH);
                            break;
                        case 3: //Tank
                            nReportIndex = (int)(bIsReport ? Hx_EMRptType.hx_MIN_MAX_DIFF_JUNCION_REPORT : Hx_EMRptType.hx_MIN_MAX_DIFF_JUNCION_GRAPH);
                            break;
                        case 4: //Reservoir
                            // For type 4, a query on the element's ID also chooses between two
                            // report families.
                            if (HxDll.IsHxfBool(HxDll.Hx_SurgeSendMsg(EMSurgeMsgType.XXXX_GET_RESERVIOR_OUTREVERSED, 0, sID)))
                            {
                                nReportIndex = (int)(bIsReport ? Hx_EMRptType.hx_MIN_MAX_DIFF_JUNCION_REPORT : Hx_EMRptType.hx_MIN_MAX_DIFF_JUNCION_GRAPH);
                            }
                            else
                            {
                                nReportIndex = (int)(bIsReport ? Hx_EMRptType.hx_NEGATIVE_PRESS_JUNCION_REPORT : Hx_EMRptType.hx_NEGATIVE_PRESS_JUNCION_GRAPH);
                            }
                            break;
                        case 5: //Pipe
                            nReportIndex = (int)(bIsReport ? Hx_EMRptType.hx_POSITIVE_PRESS_PIPE_REPORT : Hx_EMRptType.hx_POSITIVE_PRESS_PIPE_GRAPH);
                            break;
                    }
                    break;
            }

            // The active time index is passed only for reports; graphs get 0.
            if (nReportIndex > -1)
            {
                HxDll.Hx_ShowReport(CHaOutputControl.Instance.GetActiveOutputIndex(), nReportIndex, false,
                    bIsReport ? CHaOutputControl.Instance.GetActiveTimeIndex() : 0, sID, true);
            }
        }
        /// <summary>
        /// Reruns the resize handler only after AddSpd has set m_bHasSpd, so layout does not reach
        /// grids before the list exists.
        /// </summary>
        private void Form_Resize()
        {
            if (m_bHasSpd)
            {
                conAttributerBrowser_Resize(null, null);
            }
        }

        /// <summary>
        /// Rebuilds spdEdit from spd0 to spd10, so list position N is grid spdN. Each element-type
        /// index used in this file depends on this order. Each call replaces the previous list.
        /// </summary>
        public void AddSpd()
        {
            spdEdit = new List<FpSpread>();

            //Add each FpSpread in order of activation
            spdEdit.Add(spd0);
            spdEdit.Add(spd1);
            spdEdit.Add(spd2);
            spdEdit.Add(spd3);
            spdEdit.Add(spd4);
            spdEdit.Add(spd5);
            spdEdit.Add(spd6);
            spdEdit.Add(spd7);
            spdEdit.Add(spd8);
            spdEdit.Add(spd9);
            spdEdit.Add(spd10);

            m_bHasSpd = true;
        }

       /// <summary>
       /// Passes the clicked item to DoSurgeTask. Because the handler is async void, the control
       /// that raised the event cannot await it.
       /// </summary>
       public async void tbarSurge_ButtonClick(object eventSender, System.EventArgs eventArgs)
        {
            var eventArgsT = (ToolStripItem)eventSender;
            await DoSurgeTask(eventArgsT);
        }

        public async void tbarSurge_ButtonMenuClick(object eventSender, System.EventArgs eventArgs)
        {
            // Separators and senders that are not tool strip items are ignored.
            if (!(eventSender is ToolStripItem) || (eventSender is ToolStripSeparator))
            {
                return;
            }

            var eventArgsT = (ToolStripMenuItem)eventSender;

            await DoSurgeTask(eventArgsT);
        }

        /// <summary>
        /// The edit and view toolbars both call DoTask, so DoTask has to tell them apart from the
        /// item alone.
        /// </summary>
        public async void tbrEdit_ButtonClick(object eventSender, System.EventArgs eventArgs)
        {
            if (!(eventSender is ToolStripItem) || (eventSender is ToolStripSeparator))
            {
                return;
            }

            var eventArgsT = (ToolStripItem)eventSender;

            await DoTask(eventArgsT);
        }

        public async void tbrEdit_ButtonMenuClick(object eventSender, System.EventArgs eventArgs)
        {
            if (eventSender is ToolStripSeparator || !(eventSender is ToolStripItem))
            {
                return;
            }

            var eventArgsT = (ToolStripMenuItem)eventSender;

            await DoTask(eventArgsT);
        }

        public async void tbrView_ButtonClick(object eventSender, System.EventArgs eventArgs)
        {
            if (eventSender is ToolStripSeparator || !(eventSender is ToolStripItem))
            {
                return;
            }

            var eventArgsT = (ToolStripItem)eventSender;

            await DoTask(eventArgsT);
        }

        /// <summary>
        /// Returns the trimmed text of row 0, column 1 of grid nSpdIndex, the cell where
        /// ChangeElmID writes the element ID. It returns an empty string when the grid is hidden,
        /// the cell is blank, or an exception occurs.
        /// </summary>
        private string GetActiveSpdID(int nSpdIndex)
        {
            string GetActiveSpdID = "";
            string sID = "";

            //failure doesn not matter
            try
            {
                if (!(spdEdit[nSpdIndex].Visible))
                {
                    return GetActiveSpdID;
                }

                sID = CHaStrHandle.StrTrim(spdEdit[nSpdIndex].ActiveSheet.Cells[0, 1].Text);
                if (sID.Length < 1)
                {
                    return GetActiveSpdID;
                }
            }
            catch (Exception ex)
            {
            }

            // This line is reached on success or after an exception is swallowed; after an
            // exception, sID is still empty.
            GetActiveSpdID = sID;
            return GetActiveSpdID;
        }

        /// <summary>
        /// Asks for a new ID in a modal dialog and passes the old and new IDs, with the network
        /// type for nElmType, to Hx_DBChangeID. On success it writes the new ID into row 0, column
        /// 1, clears the history box text and removes the old ID from the history. The first
        /// argument of RemoveHistoryItem is true for every type except 5.
        /// </summary>
        private void ChangeElmID(int nElmType, string sOldID)
        {
            try
            {
                string sNewID;

                var frmId = new frmGetID();
                frmId.Text = "Change ID";
                frmId.lblID.Text = "New ID:";
                // ShowDialog blocks until the dialog closes, so m_bOk and m_sID are read
                // afterwards.
                frmId.ShowDialog();

                if (frmId.m_bOk == true)
                {
                    sNewID = frmId.m_sID;
                    if (sNewID.Length > 0 && HxDll.IsHxfBool(HxDll.Hx_DBChangeID(CHaModelSrv.Instance.ElmType2NetworkType(nElmType), sOldID, sNewID)))
                    {
                        spdEdit[nElmType].ActiveSheet.Cells[0, 1].Text = sNewID;
                        cmbHistory.Text = "";
                        RemoveHistoryItem(nElmType != 5, sOldID);
                    }
                }

            }
            catch (Exception ex)
            {
                CMsgSrv.SysMsg(ex.ToString(), CHaMsgInfo.MsgType.Exception, CHaMsgInfo.MsgPlace.Map_Attributer, MsgBoxStyle.Information, false, true);
            }
        }

        /// <summary>
        /// Opens frmRecall modally for the active element type. No dialog opens when there is no
        /// active element (a negative type) or when Init returns false.
        /// </summary>
        private void Recall()
        {
            int nActType = GetActiveElmType();
            if (nActType < 0)
            {
                return;
            }
            frmRecall frm = new frmRecall();
            if (frm.Init(nActType))
            {
                frm.ShowDialog();
            }
        }


        /// <summary>
        /// Asks the application object to refresh a command of CmdSubTools with the argument 11. It
        /// does nothing when AoApp is null.
        /// </summary>
        private void RefreshUndoBotton()
        {
            var oApp = CHaMapSrv.Instance.AoApp;
            if (oApp == null) { return; }
            oApp.RefreshCommand("ZentaRio.HaGUI.CmdSubTools", 11);
        }
    }
}
