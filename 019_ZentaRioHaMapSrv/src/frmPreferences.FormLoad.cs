/*
 * Fills the preferences dialog with the current application, map, native-library and renderer
 * settings. Form_Load takes the search tolerance and selection method from the ArcGIS application
 * and the selection shape from CHaMapSrv. It renders text-symbol previews for the junction and
 * pipe layers, builds a 4-column, 50-row ID-suggestion grid from HxDll, shows symbol sizes and
 * default-symbol previews from m_oRenderer, and loads the stored ArcGIS Online service entry.
 * Along the way it stores the node and pipe text symbols, the default symbols and the online info
 * in form fields for use by other members.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Obvebex.Common.Core;
using Obvebex.Common.Core.Classes;
using ZentaRio.Common;
using ZentaRio.HaLiveDataSrv;

using ArcGIS.Core.CIM;
using ArcGIS.Desktop.Mapping;

namespace ZentaRio.HaMapSrv
{
    public partial class frmPreferences : System.Windows.Forms.Form
    {
        /// <summary>
        /// Async because the layer text-symbol lookups are awaited, so callers must await it before
        /// relying on m_pNodeTxtSym or m_pPipeTxtSym. It only ever returns true; an exception
        /// outside the default-symbol loop propagates to the awaiting caller instead.
        /// </summary>
        public async Task<bool> Form_Load()
        {
            // Either value may be null; each section below is guarded separately, while the ID
            // grid, symbol sizes and online info are filled regardless.
            var pApp = CHaMapSrv.Instance.AoApp;
            var pMap = CHaMapSrv.Instance.GetAoFocusMap();
            bool bValue, returnValue = false;
            if (pApp is not null)
            {
                txtSelectTolerance.Text = pApp.SearchTolerancePixels.ToString();
            }

            // The selection method is read from the static SelectionEnvironment rather than from
            // pApp, but only when an application object is present.
            if (pApp is not null)
            {
                // Contains maps to the window option; any other selection method maps to the
                // crossing option.
                if (SelectionEnvironment.SelectionMethod == SelectionMethod.Contains)
                    optSelWindow.Checked = true;
                else
                    optSelCrossing.Checked = true;
            }

            // A SelectShape of 1 chooses the polygon option; every other value, including 0,
            // chooses the rectangle option.
            if (CHaMapSrv.Instance.SelectShape == 1)
                optPoly.Checked = true;
            else
                optSelRect.Checked = true;

            // =============================================================
            if (pMap is not null)
            {
                //改变组件样式
                FeatureLayer pNodeLyr, pPipeLyr;
                // An explicit cast, so a layer of another type throws InvalidCastException here
                // instead of yielding null.
                pNodeLyr = (ArcGIS.Desktop.Mapping.FeatureLayer)((CHaModelBaseSrv)ZentaRio.HaServices.CHaModelSrv.Instance).GetLayerByElmType(pMap, (Int32)CHaConstData.ELEMENT_TYPE.JUNCTION, "");

                // ========== 节点 ==============
                m_pNodeTxtSym = await m_oRenderer.GetLayerTextSymbolEx(pNodeLyr);
                // The preview patch is sized to the picture box so the rendered bitmap matches its
                // dimensions; the symbol itself is kept in m_pNodeTxtSym.
                SymbolStyleItem pNodeTextStyle = new SymbolStyleItem { Symbol = m_pNodeTxtSym };
                pNodeTextStyle.PatchHeight = picNodePreview.Height;
                pNodeTextStyle.PatchWidth = picNodePreview.Width;
                // PreviewImage is a WPF image, so it is converted to a System.Drawing bitmap for
                // the WinForms PictureBox; the `as` cast gives null if it is not a BitmapSource.
                picNodePreview.Image = CHaRenderer.BitmapSourceToBitmap(pNodeTextStyle.PreviewImage as System.Windows.Media.Imaging.BitmapSource);

                // ========== 管线 ==============
                pPipeLyr = (ArcGIS.Desktop.Mapping.FeatureLayer)((CHaModelBaseSrv)ZentaRio.HaServices.CHaModelSrv.Instance).GetLayerByElmType(pMap, (Int32)CHaConstData.ELEMENT_TYPE.PIPE, "");
                // Same sequence as for junctions, applied to the pipe layer and stored in
                // m_pPipeTxtSym.
                m_pPipeTxtSym = await m_oRenderer.GetLayerTextSymbolEx(pPipeLyr);
                SymbolStyleItem pPipeTextStyle = new SymbolStyleItem { Symbol = m_pPipeTxtSym };
                pPipeTextStyle.PatchHeight = picPipePreview.Height;
                pPipeTextStyle.PatchWidth = picPipePreview.Width;
                picPipePreview.Image = CHaRenderer.BitmapSourceToBitmap(pPipeTextStyle.PreviewImage as System.Windows.Media.Imaging.BitmapSource);

            }

            // These act as output buffers for Hx_IDGetSuggestion and are reused across all 50
            // calls in the loop below.
            var sb = new StringBuilder("");
            int i = 0;
            int val_Increment = 0;
            int val_Next = 0;

            // The ID suggestion system flag holds whether ID suggestion is switched on.
            bValue = HxDll.Hx_GetSysBool((int)Obvebex.Common.GlobalEnum.EMSystemVarType.kSVSuggestID);
            chkIdSuggestion.CheckState = bValue ? CheckState.Checked : CheckState.Unchecked;

            // While the grid or any child has focus, Enter and Tab move down a row and Shift+Tab
            // moves up, so keyboard entry walks down the element list instead of across the
            // columns.
            spdIdSuggestion.GetInputMap(FarPoint.Win.Spread.InputMapMode.WhenAncestorOfFocused).Put(new FarPoint.Win.Spread.Keystroke(Keys.Enter, Keys.None), FarPoint.Win.Spread.SpreadActions.MoveToNextRow);
            spdIdSuggestion.GetInputMap(FarPoint.Win.Spread.InputMapMode.WhenAncestorOfFocused).Put(new FarPoint.Win.Spread.Keystroke(Keys.Tab, Keys.None), FarPoint.Win.Spread.SpreadActions.MoveToNextRow);
            spdIdSuggestion.GetInputMap(FarPoint.Win.Spread.InputMapMode.WhenAncestorOfFocused).Put(new FarPoint.Win.Spread.Keystroke(Keys.Tab, Keys.Shift), FarPoint.Win.Spread.SpreadActions.MoveToPreviousRow);

            // A new selection model set to Single policy lets the user select only one cell or
            // range at a time.
            var selectionModel1 = new FarPoint.Win.Spread.Model.DefaultSheetSelectionModel();
            spdIdSuggestion.ActiveSheet.Models.Selection = selectionModel1;
            selectionModel1.SelectionPolicy = FarPoint.Win.Spread.Model.SelectionPolicy.Single;

            // Typing replaces the cell's content, and cells leave edit mode when focus moves on.
            spdIdSuggestion.EditModeReplace = true;
            spdIdSuggestion.EditModePermanent = false;
            spdIdSuggestion.ButtonDrawMode = FarPoint.Win.Spread.ButtonDrawModes.CurrentCell;

            // Layout is suspended so that changing both scrollbar policies triggers a single
            // relayout.
            spdIdSuggestion.SuspendLayout();

            spdIdSuggestion.VerticalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.Always;
            spdIdSuggestion.HorizontalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.Always;
            spdIdSuggestion.ResumeLayout();

            // The 50 rows must match the 50 row labels and the loop bound of 50; changing one
            // requires changing all three.
            spdIdSuggestion.ActiveSheet.ColumnCount = 4;
            spdIdSuggestion.ActiveSheet.RowCount = 50;

            // Integer-only numeric cells; for the Next column the allowed range is -30000 to
            // 999999.
            var inType = new FarPoint.Win.Spread.CellType.NumberCellType();
            inType.DecimalPlaces = 0;
            inType.MinimumValue = -30000.0;
            inType.MaximumValue = 999999.0;

            int col = 0;
            int row = 0;

            col = 0;
            spdIdSuggestion.ActiveSheet.ColumnHeader.Columns[col].Label = "ID Prefix";

            col = 1;
            spdIdSuggestion.ActiveSheet.ColumnHeader.Columns[col].Label = "Next";

            spdIdSuggestion.ActiveSheet.Columns[col].CellType = inType;

            col = 2;
            spdIdSuggestion.ActiveSheet.ColumnHeader.Columns[col].Label = "Increment";

            // Cloned so the Increment column gets its own cell type with a minimum of 1 (range 1
            // to 999999) without raising the Next column's minimum of -30000.
            inType = (FarPoint.Win.Spread.CellType.NumberCellType)inType.Clone();
            inType.MinimumValue = 1.0;
            spdIdSuggestion.ActiveSheet.Columns[col].CellType = inType;

            col = 3;
            spdIdSuggestion.ActiveSheet.ColumnHeader.Columns[col].Label = "Description";

            spdIdSuggestion.ActiveSheet.RowHeader.Columns[0].Width = 100.0f;

            // Width left after the scrollbar (padded by 20%) and the 100-pixel row header.
            // Example: an 800-pixel grid with a 17-pixel scrollbar gives 800 - 20.4 - 100 = 679.6,
            // truncated to 679, so the columns get 169, 84, 113 and 339 through integer division.
            int pWidthLeft = (int)(spdIdSuggestion.Width - spdIdSuggestion.VerticalScrollBar.Width * 1.2 - spdIdSuggestion.ActiveSheet.RowHeader.Columns[0].Width);
            spdIdSuggestion.ActiveSheet.SetColumnWidth(0, pWidthLeft / 4);
            spdIdSuggestion.ActiveSheet.SetColumnWidth(1, pWidthLeft / 8);
            spdIdSuggestion.ActiveSheet.SetColumnWidth(2, pWidthLeft / 6);
            spdIdSuggestion.ActiveSheet.SetColumnWidth(3, pWidthLeft / 2);

            // Header height follows the labels just set, so it must come after them.
            spdIdSuggestion.ActiveSheet.ColumnHeader.Rows[0].Height = spdIdSuggestion.ActiveSheet.ColumnHeader.Rows[0].GetPreferredHeight();

            col = 0;
            // Rows are numbered from 1 here, hence row - 1 for the zero-based header index; grid
            // row i later shows suggestion index i, so reordering these labels without changing
            // that mapping would put data under the wrong label.
            row = 1;
            spdIdSuggestion.ActiveSheet.RowHeader.Rows[row - 1].Label = "Junction";

            row = 2;
            spdIdSuggestion.ActiveSheet.RowHeader.Rows[row - 1].Label = "Tank";

            row = 3;
            spdIdSuggestion.ActiveSheet.RowHeader.Rows[row - 1].Label = "Reservoir";

            row = 4;
            spdIdSuggestion.ActiveSheet.RowHeader.Rows[row - 1].Label = "Pump";

            row = 5;
            spdIdSuggestion.ActiveSheet.RowHeader.Rows[row - 1].Label = "Valve";

            row = 6;
            spdIdSuggestion.ActiveSheet.RowHeader.Rows[row - 1].Label = "Pipe";

            row = 7;
            spdIdSuggestion.ActiveSheet.RowHeader.Rows[row - 1].Label = "Demand Set";

            row = 8;
            spdIdSuggestion.ActiveSheet.RowHeader.Rows[row - 1].Label = "Tank Set";

            row = 9;
            spdIdSuggestion.ActiveSheet.RowHeader.Rows[row - 1].Label = "Reservoir Set";

            row = 10;
            spdIdSuggestion.ActiveSheet.RowHeader.Rows[row - 1].Label = "Pump Set";

            row = 11;
            spdIdSuggestion.ActiveSheet.RowHeader.Rows[row - 1].Label = "Valve Set";

            row = 12;
            spdIdSuggestion.ActiveSheet.RowHeader.Rows[row - 1].Label = "Pipe Set";

            row = 13;
            spdIdSuggestion.ActiveSheet.RowHeader.Rows[row - 1].Label = "Control Set";

            row = 14;
            spdIdSuggestion.ActiveSheet.RowHeader.Rows[row - 1].Label = "Energy Set";

            row = 15;
            spdIdSuggestion.ActiveSheet.RowHeader.Rows[row - 1].Label = "Fireflow Set";

            row = 16;
            spdIdSuggestion.ActiveSheet.RowHeader.Rows[row - 1].Label = "Logical Set";

            row = 17;
            spdIdSuggestion.ActiveSheet.RowHeader.Rows[row - 1].Label = "SCADA Set";

            row = 18;
            spdIdSuggestion.ActiveSheet.RowHeader.Rows[row - 1].Label = "Pattern Set";

            row = 19;
            spdIdSuggestion.ActiveSheet.RowHeader.Rows[row - 1].Label = "Curve Set";

            row = 20;
            spdIdSuggestion.ActiveSheet.RowHeader.Rows[row - 1].Label = "Quality Set";

            row = 21;
            spdIdSuggestion.ActiveSheet.RowHeader.Rows[row - 1].Label = "Scenario Set";

            row = 22;
            spdIdSuggestion.ActiveSheet.RowHeader.Rows[row - 1].Label = "Selection Set";

            row = 23;
            spdIdSuggestion.ActiveSheet.RowHeader.Rows[row - 1].Label = "Query Set";

            row = 24;
            spdIdSuggestion.ActiveSheet.RowHeader.Rows[row - 1].Label = "Time";

            row = 25;
            spdIdSuggestion.ActiveSheet.RowHeader.Rows[row - 1].Label = "Report";

            row = 26;
            spdIdSuggestion.ActiveSheet.RowHeader.Rows[row - 1].Label = "Run Option";

            row = 27;
            spdIdSuggestion.ActiveSheet.RowHeader.Rows[row - 1].Label = "Query";

            row = 28;
            spdIdSuggestion.ActiveSheet.RowHeader.Rows[row - 1].Label = "Relate";

            row = 29;
            spdIdSuggestion.ActiveSheet.RowHeader.Rows[row - 1].Label = "Pattern";

            row = 30;
            spdIdSuggestion.ActiveSheet.RowHeader.Rows[row - 1].Label = "Curve";

            row = 31;
            spdIdSuggestion.ActiveSheet.RowHeader.Rows[row - 1].Label = "Exchange";

            row = 32;
            spdIdSuggestion.ActiveSheet.RowHeader.Rows[row - 1].Label = "Annotation";

            row = 33;
            spdIdSuggestion.ActiveSheet.RowHeader.Rows[row - 1].Label = "Contour";

            row = 34;
            spdIdSuggestion.ActiveSheet.RowHeader.Rows[row - 1].Label = "EPA Rule";

            row = 35;
            spdIdSuggestion.ActiveSheet.RowHeader.Rows[row - 1].Label = "Field Set";

            row = 36;
            spdIdSuggestion.ActiveSheet.RowHeader.Rows[row - 1].Label = "Field Mapping";

            row = 37;
            spdIdSuggestion.ActiveSheet.RowHeader.Rows[row - 1].Label = "GIS Gateway";

            row = 38;
            spdIdSuggestion.ActiveSheet.RowHeader.Rows[row - 1].Label = "GIS Exchange";

            row = 39;
            spdIdSuggestion.ActiveSheet.RowHeader.Rows[row - 1].Label = "Engineering Review Rule";

            row = 40;
            spdIdSuggestion.ActiveSheet.RowHeader.Rows[row - 1].Label = "Map Display";

            row = 41;
            spdIdSuggestion.ActiveSheet.RowHeader.Rows[row - 1].Label = "Surge Set";

            row = 42;
            spdIdSuggestion.ActiveSheet.RowHeader.Rows[row - 1].Label = "Map Theme";

            row = 43;
            spdIdSuggestion.ActiveSheet.RowHeader.Rows[row - 1].Label = "Junction Sub Theme";

            row = 44;
            spdIdSuggestion.ActiveSheet.RowHeader.Rows[row - 1].Label = "Tank Sub Theme";

            row = 45;
            spdIdSuggestion.ActiveSheet.RowHeader.Rows[row - 1].Label = "Reservoir Sub Theme";

            row = 46;
            spdIdSuggestion.ActiveSheet.RowHeader.Rows[row - 1].Label = "Pump Sub Theme";

            row = 47;
            spdIdSuggestion.ActiveSheet.RowHeader.Rows[row - 1].Label = "Valve Sub Theme";

            row = 48;
            spdIdSuggestion.ActiveSheet.RowHeader.Rows[row - 1].Label = "Pipe Sub Theme";

            row = 49;
            spdIdSuggestion.ActiveSheet.RowHeader.Rows[row - 1].Label = "Leakage Set";

            row = 50;
            spdIdSuggestion.ActiveSheet.RowHeader.Rows[row - 1].Label = "Custom Sub Theme";

            // Each index from 0 to 49 is queried; a row is filled only when IsHxfBool reports
            // success for the native call, and failing rows stay blank.
            for (i = 0; i < 50; i++)
            {
                row = i;

                if (HxDll.IsHxfBool(HxDll.Hx_IDGetSuggestion(i, sb, ref val_Next, ref val_Increment)))
                {
                    col = 0;
                    // The prefix arrives in the StringBuilder, while Next and Increment arrive
                    // through the ref integers.
                    var value_Sb = sb.ToString();
                    spdIdSuggestion.ActiveSheet.Cells[row, col].Text = value_Sb;

                    col = 1;
                    spdIdSuggestion.ActiveSheet.Cells[row, col].Text = val_Next.ToString();

                    col = 2;
                    spdIdSuggestion.ActiveSheet.Cells[row, col].Text = val_Increment.ToString();

                    col = 3;
                    // The description comes from CHaMapIDSuggest for the same index, not from the
                    // native call.
                    spdIdSuggestion.ActiveSheet.Cells[row, col].Text = CHaMapIDSuggest.GetDescription(i);
                }
            }

            // The row header is refitted to its longest label after all labels are set; the column
            // widths above were computed with the earlier 100-pixel header and are not
            // recalculated.
            spdIdSuggestion.ActiveSheet.RowHeader.Columns[0].Width = spdIdSuggestion.ActiveSheet.RowHeader.Columns[0].GetPreferredWidth();

            // Text boxes 0 to 6 receive the junction, tank, reservoir, pump, valve, pipe and arrow
            // sizes in that order.
            lstSymSize[0].Text = m_oRenderer.m_rSymSizeJunction.ToString();
            lstSymSize[1].Text = m_oRenderer.m_rSymSizeTank.ToString();
            lstSymSize[2].Text = m_oRenderer.m_rSymSizeReservoir.ToString();
            lstSymSize[3].Text = m_oRenderer.m_rSymSizePump.ToString();
            lstSymSize[4].Text = m_oRenderer.m_rSymSizeValve.ToString();
            lstSymSize[5].Text = m_oRenderer.m_rSymSizePipe.ToString();
            lstSymSize[6].Text = m_oRenderer.m_rSymSizeArrow.ToString();
            chkOutline.CheckState = m_oRenderer.m_bJctSymOutline ? CheckState. Checked : CheckState.Unchecked;
            int index;

            // Six default symbols, indices 0 through 5 inclusive.
            for (index = 0; index <= 5; index++)
            {
                try
                {
                    // The stored symbol and the previewed symbol come from two separate
                    // DefaultSymbol calls for the same index.
                    m_pDefaultSymbol[index] = m_oRenderer.DefaultSymbol(index);
                    var tempSymbol = m_oRenderer.DefaultSymbol(index);
                    // The picture box is looked up by index, so index i's preview lands in box i.
                    var pic =  GetDefaultSymbolPictureBoxByIndex(index);

                    var tempSymbolItem = new SymbolStyleItem { Symbol = tempSymbol };
                    tempSymbolItem.PatchHeight = pic.Height;
                    tempSymbolItem.PatchWidth = pic.Width;

                    pic.Image = CHaRenderer.BitmapSourceToBitmap(tempSymbolItem.PreviewImage as System.Windows.Media.Imaging.BitmapSource);
                }
                catch (Exception ex)
                {
                    // A failure for one index is reported as a warning and the loop moves on;
                    // later previews still render, and fields already set for that index are kept.
                    CMsgSrv.SysMsg(ex.ToString(), Obvebex.Common.CHaMsgInfo.MsgType.Warning, (Obvebex.Common.CHaMsgInfo.MsgPlace)3, MsgBoxStyle.ApplicationModal, false, true, "");
                }
            }

            //检查是否存在JSON
            m_pArcGISOnlineInfo = CHaArcGISOnline.ReadArcGISOnlineInfo();
            // With no stored info, the service list and the auto-update box keep whatever they
            // already held.
            if (m_pArcGISOnlineInfo != null)
            {
                lv_services.Items.Clear();
                // A service row is added only when both the name and the URL are non-empty;
                // otherwise the list stays cleared.
                if (!string.IsNullOrEmpty(m_pArcGISOnlineInfo.m_sArcGISOnlineServiceName) &&
                    !string.IsNullOrEmpty(m_pArcGISOnlineInfo.m_sArcGISOnlineURL))
                {
                    var pItem = new ListViewItem(m_pArcGISOnlineInfo.m_sArcGISOnlineServiceName);
                    pItem.SubItems.AddRange(new string[] { m_pArcGISOnlineInfo.m_sArcGISOnlineURL });
                    // The URL goes into the second column as a sub-item of the service-name item,
                    // which then becomes the list's only item at index 0 and is selected.
                    lv_services.Items.Add(pItem);

                    //选中第一个
                    lv_services.Items[0].Selected = true;
                }

                // Applied whenever info exists, even if the name or URL was missing and no row was
                // added.
                chkAutoUpdateAGO.Checked = m_pArcGISOnlineInfo.m_bArcGISOnlineAutoUpdate;
            }

            //设置初始界面
            sstab.SelectedIndex = SelectTabIndex;

            //默认显示
            chkShowUnactive_CheckedChanged(null, null);
            // Runs after the show-inactive handler has been invoked with null sender and
            // arguments.
            UpdateSelectAllButtonText();

            // No step sets false, so reaching this point always yields true.
            returnValue = true;
            return returnValue;
        }
    }
}
