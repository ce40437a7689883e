/*
 * Shows and edits hydrant attribute records from two tables: the UDF hydrant table on the first
 * tab's grid and the ISP hydrant table on the second, each reached through an FpSpreadWrap around
 * one of the designer's spreads. Init builds each grid's columns from its table's field info, then
 * ReadData fills the rows. Every grid change sets m_bDirty, and closing the form asks whether to
 * save. Toolbar buttons reach DoTask through their Tag strings to save, sort, delete, block-edit,
 * flash a hydrant, open help or append default records. SaveData replaces both tables' contents
 * with the grid rows, and AppendDefaultRecords adds records for hydrant features on the map, then
 * reloads the grids.
 */
#pragma warning disable IDE1006
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;

using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.Common.Core.Classes;
using Obvebex.HaTools;
using Obvebex.DataAccess;

using ZentaRio.Common;
using ZentaRio.HaMapSrv;
using NorvaTix.HaUDFPublisher;

using ArcGIS.Core.Data;
using ArcGIS.Desktop.Mapping;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Core;

namespace NorvaTix.HaUDFSrv
{
  public partial class frmHydrantAttribute : Form
  {
    /// <summary>
    /// Set by cell edits, row deletions and block edits; cleared by InitData and by a successful
    /// SaveData. FormClosing checks it to offer saving.
    /// </summary>
    private bool m_bDirty = false;
    /// <summary>
    /// Index 0 wraps fpSpread1 on tab page 0 and index 1 wraps fpSpread2 on tab page 1, so
    /// sstab.SelectedIndex picks the wrapper of the visible grid. It is null until InitControls
    /// runs.
    /// </summary>
    private List<FpSpreadWrap> spd = null;

    /// <summary>
    /// Runs InitData, InitControls and ReadData in that order and stops at the first that returns
    /// false, because ReadData needs the columns and m_fieldMapping that InitControls builds.
    /// Returns true only when all three succeed.
    /// </summary>
    public bool Init()
    {
      bool functionReturnValue = false;

      functionReturnValue = InitData();
      if (functionReturnValue)
      {
        functionReturnValue = InitControls();
      }
      if (functionReturnValue)
      {
        functionReturnValue = ReadData();
      }

      return functionReturnValue;
    }

    private bool InitData()
    {
      m_bDirty = false;

      return true;
    }

    private bool InitControls()
    {
      bool functionReturnValue = false;

      HnTableInfo pTableInfo = null;
      HnTableInfo pTableInfoISP = null;

      try
      {

        functionReturnValue = false;

        spd = new List<FpSpreadWrap>();

        spd.Add(new FpSpreadWrap(fpSpread1));
        spd.Add(new FpSpreadWrap(fpSpread2));

        CHaSysMatrics sysMat = new CHaSysMatrics();

        double nWidth = 0;
        int nDigits = 0;

        // Decimal places used for every float column, read from a system setting.
        nDigits = HxDll.Hx_GetSysLong((int)GlobalEnum.EMSystemVarType.DefaultNumberDecimalPlace);

        // Both tables' field info must be present before any column is built; if either is
        // missing, the method returns false with both grids unbuilt.
        pTableInfo = mdlHaUDFSrv.GetUDFTableInfo(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFHydr);
        if (pTableInfo == null)
        {
          return functionReturnValue;
        }

        pTableInfoISP = mdlHaUDFSrv.GetUDFTableInfo(CHaUDFDBSrv.UDFTableInfo.TableInfoISPHydr);
        if (pTableInfoISP == null)
        {
          return functionReturnValue;
        }

        for (short iSheet = 0; iSheet <= 1; iSheet++)
        {

          FpSpreadWrap pFp = spd[iSheet];

          pFp.Init(false);
          pFp.SetAlternateColor();

          // Keeps the check-box column and the Hydrant ID column in view while the grid scrolls
          // sideways.
          pFp.ColsFrozen = 2;

          pFp.Col = 1;

          // Header text goes in row 0, then Row moves to -1 before the column's cell type, colour
          // and lock are set. Every column below follows the same pattern.
          pFp.Row = 0;
          pFp.Text = " ";
          pFp.Row = -1;

          pFp.BackColor = ColorTranslator.FromOle(Microsoft.VisualBasic.Information.RGB(192, 192, 192));
          pFp.CellType = FpSpreadWrap.CellTypeCheckBox;
          pFp.TypeCheckCenter = true;
          pFp.Lock = true;

          pFp.Row = 0;
          // Column 2 is read-only static text holding the hydrant ID. ReadData fills it from
          // record field 1, SaveData writes it back to field 1, and ZoomElmemnt reads it.
          pFp.Col = 2;
          pFp.Row = 0;
          pFp.Text = "Hydrant ID";
          pFp.Row = -1;

          pFp.CellType = FpSpreadWrap.CellTypeStaticText;
          pFp.BackColor = ColorTranslator.FromOle(Microsoft.VisualBasic.Information.RGB(192, 192, 192));

          HnTableInfo pTableInfoInUse = null;

          if (iSheet == 0)
          {
            pTableInfoInUse = pTableInfo;
          }
          else
          {
            pTableInfoInUse = pTableInfoISP;
          }

          // Field 1 is the ID already shown in column 2, so the loop starts at field 2 and places
          // field n in column n + 1. For example, a table with 10 fields fills columns 3 to 11.
          for (short iFld = 2; iFld <= pTableInfoInUse.m_nTotalFields; iFld++)
          {

            HnField pField = pTableInfoInUse.field(iFld);

            // Only sheet 0's table fills this map, and ReadData places sheet 0's values through
            // it; sheet 1 places field n in column n + 1. A name already in the map keeps its
            // first column.
            if (iSheet == 0 && !m_fieldMapping.ContainsKey(pField.m_strName))
            {
              m_fieldMapping[pField.m_strName] = 1 + iFld;
            }

            pFp.Col = 1 + iFld;

            pFp.Row = 0;
            pFp.Text = pField.m_sTitle;
            pFp.Row = -1;

            // Logical fields get a Yes/No combo. ReadData selects index 0 for true, and SaveData
            // stores true only when index 0 is selected.
            if (pField.m_nType == DBConst.XDBFieldType.XDB_LOGICAL)
            {
              pFp.CellType = FpSpreadWrap.CellTypeComboBox;
              pFp.TypeComboBoxList = "Yes" + "\t" + "No";
            }
            else if (pField.m_nType == DBConst.XDBFieldType.XDB_FLOAT)
            {
              pFp.CellType = FpSpreadWrap.CellTypeFloat;
              pFp.TypeFloatDecimalPlaces = Convert.ToInt16(nDigits);
            }
            else if (pField.m_nType == DBConst.XDBFieldType.XDB_CHARACTER)
            {
              // Character fields become combo boxes when the extended field info flags them, using
              // its tag list; otherwise they are plain edit cells.
              if (pTableInfoInUse.ItemEx(iFld).m_bComboType)
              {
                pFp.CellType = FpSpreadWrap.CellTypeComboBox;
                pFp.TypeComboBoxList = pTableInfoInUse.ItemEx(iFld).m_sComboTypeTags;
              }
              else
              {
                pFp.CellType = FpSpreadWrap.CellTypeEdit;
              }
            }
            else if (pField.m_nType == DBConst.XDBFieldType.XDB_NUMERIC)
            {
              pFp.CellType = FpSpreadWrap.CellTypeInteger;
            }

          }

          // Col still holds the last column set in the loop, so MaxCols becomes m_nTotalFields +
          // 1. With fewer than two fields the loop never runs and MaxCols stays 2.
          pFp.MaxCols = pFp.Col;

          // change to lock the junction field when the hydrant 
          // is created at the place of the a junction node
          CHaUDFInfo pInfo = mdlHaUDFSrv.GetUDFInfo();

          // These columns are indexed directly on the underlying sheet, so index 12 needs at least
          // 13 columns. With fewer columns the lock state is left as it was.
          if (pInfo != null && pFp.fpspd.ActiveSheet.Columns.Count >= 13)
          {
            if (pInfo.m_bJunctionHydrant)
            {
              pFp.fpspd.ActiveSheet.Columns[6].Locked = true;
              pFp.fpspd.ActiveSheet.Columns[8].Locked = true;
              pFp.fpspd.ActiveSheet.Columns[9].Locked = true;
              pFp.fpspd.ActiveSheet.Columns[10].Locked = true;
              pFp.fpspd.ActiveSheet.Columns[11].Locked = true;
              pFp.fpspd.ActiveSheet.Columns[12].Locked = true;
            }
            else
            {
              pFp.fpspd.ActiveSheet.Columns[6].Locked = false;
              pFp.fpspd.ActiveSheet.Columns[8].Locked = false;
              pFp.fpspd.ActiveSheet.Columns[9].Locked = false;
              pFp.fpspd.ActiveSheet.Columns[10].Locked = false;
              pFp.fpspd.ActiveSheet.Columns[11].Locked = false;
              pFp.fpspd.ActiveSheet.Columns[12].Locked = false;
            }

          }

          // Column 1 takes a thirtieth of the grid's inner width and each later column an eighth,
          // so past eight such columns the grid is wider than its view.
          nWidth = pFp.InnerWidth();
          pFp.set_ColWidth(1, nWidth / 30f);
          for (int i = 2; i <= pFp.MaxCols; i++)
          {
            pFp.set_ColWidth(i, nWidth / 8f);
          }

          pFp.set_RowHeight(0, pFp.fpspd.ActiveSheet.ColumnHeader.Rows[0].GetPreferredHeight());

        }

        return true;

      }
      catch (Exception ex)
      {
        // Any exception is shown in a message box, and the method returns false.
        CMsgSrv.SysMsg(ex.ToString(), CHaMsgInfo.MsgType.MSG_ERROR, CHaMsgInfo.MsgPlace.MSGBOX, Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal, false, true, "");
      }

      return functionReturnValue;
    }

    /// <summary>
    /// Fills each grid from its table, one row per record whose trimmed field 1 is non-empty;
    /// records with an empty ID are skipped. Returns true only when both tables open.
    /// </summary>
    private bool ReadData()
    {
      bool functionReturnValue = false;
      functionReturnValue = false;

      XDBTable pUDFTable = null;
      XDBTable pISPTable = null;
      XDBTable pTable = null;

      pUDFTable = mdlHaUDFSrv.OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFHydr, -999, -999);

      if (pUDFTable != null)
      {

        pUDFTable.RecTop(1);

        pISPTable = mdlHaUDFSrv.OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoISPHydr, -999, -999);

        if (pISPTable != null)
        {

          pISPTable.RecTop(1);

          HnRecord pRec = new HnRecord();

          int nRows = 0;
          for (short iSheet = 0; iSheet <= 1; iSheet++)
          {

            nRows = 0;

            // Rows grow in blocks of 500 as records arrive, so the 501st record raises MaxRows to
            // 1000. After the loop, MaxRows is cut to the number of rows read, and an empty table
            // leaves zero rows.
            spd[iSheet].MaxRows = 500;

            if (iSheet == 0)
            {
              pTable = pUDFTable;
            }
            else
            {
              pTable = pISPTable;
              // One record object serves both tables, so it is reset before the second table is
              // read.
              pRec.Reset();
            }

            // A do-while, so FetchRecord runs once before RecSkip reports whether another record
            // follows.
            do
            {

              if (pTable.FetchRecord(pRec, true))
              {
                FpSpreadWrap pFp = spd[iSheet];
                string sValue = CHaStrHandle.StrTrim(pRec.Item(1).Value);

                if (sValue.Length > 0)
                {

                  nRows += 1;
                  if (nRows > spd[iSheet].MaxRows)
                  {
                    spd[iSheet].MaxRows = spd[iSheet].MaxRows + 500;
                  }

                  pFp.Row = nRows;
                  pFp.Col = 2;
                  pFp.Value = sValue;

                  // Sheet 0 places each field by name through m_fieldMapping and drops any name
                  // not in it. Sheet 1 places field n at column n + 1 by position.
                  for (short iFld = 2; iFld <= pRec.Count; iFld++)
                  {
                    if (iSheet == 1 || m_fieldMapping.ContainsKey(pRec.Item(iFld).m_strName))
                    {
                      pFp.Col = iSheet == 1 ? 1 + iFld : m_fieldMapping[pRec.Item(iFld).m_strName];
                      DBConst.XDBFieldType nType = pRec.Item(iFld).m_nType;

                      // set value to a column of a sheet
                      if (nType == DBConst.XDBFieldType.XDB_CHARACTER)
                      {
                        pFp.Value = CHaStrHandle.StrTrim(pRec.Item(iFld).Value);
                      }
                      else if (nType == DBConst.XDBFieldType.XDB_LOGICAL)
                      {
                        // Index 0 is Yes and index 1 is No, matching the combo list built in
                        // InitControls.
                        pFp.TypeComboBoxCurSel = (short)(pRec.Item(iFld).ToBool ? 0 : 1);
                      }
                      else
                      {
                        pFp.Value = pRec.Item(iFld).ToString();
                      }

                    }
                  }
                }

              }
            }
            while (pTable.RecSkip(1, 1));

            spd[iSheet].MaxRows = nRows;

          }

          functionReturnValue = true;
        }
      }

      if (pUDFTable != null)
        pUDFTable.Reset();
      pUDFTable = null;

      if (pISPTable != null)
        pISPTable.Reset();
      pISPTable = null;

      if (pTable != null)
        pTable.Reset();
      pTable = null;

      return functionReturnValue;
    }

    /// <summary>
    /// Runs the toolbar action named by sTask on the grid of the selected tab; any other name does
    /// nothing. Sorting leaves m_bDirty alone, while a delete that reports success sets it.
    /// </summary>
    private void DoTask(string sTask)
    {
      short nIndex = (short)sstab.SelectedIndex;

      switch (sTask)
      {

        case "Save":
          SaveData();
          break;
        case "Ascending":
          FpSpreadWrap.SortSpread(spd[nIndex].fpspd, true);
          break;
        case "Descending":
          FpSpreadWrap.SortSpread(spd[nIndex].fpspd, false);
          break;
        case "Delete":
          if (FpSpreadWrap.DeleteRows(spd[nIndex].fpspd))
          {
            m_bDirty = true;
          }
          break;
        case "BlockEditing":
          BlockEditing();
          break;
        case "ZoomElm":
          ZoomElmemnt();
          break;
        case "Help":
          LaunchHelp();
          break;
        case "AppendDefault":
          AppendDefaultRecords();
          break;
      }

    }

    /// <summary>
    /// Opens help only when UDF settings are loaded.
    /// </summary>
    private void LaunchHelp()
    {
      if (mdlHaUDFSrv.GetUDFInfo() != null)
      {
        HxDll.Hx_RunHelpEx(Handle, mdlHaUDFSrv.GetUDFHelpFile(), 15, 124);
      }
    }

    /// <summary>
    /// Flashes the hydrant whose ID is in column 2 of the active row, passing true where the
    /// cell-click handler passes false. An empty ID or any exception ends the method quietly.
    /// </summary>
    private void ZoomElmemnt()
    {
      string sElm = "";

      try
      {
        FpSpreadWrap pFp = spd[sstab.SelectedIndex];
        pFp.Row = pFp.ActiveRow;
        pFp.Col = 2;
        sElm = pFp.Text;

        if (sElm.Length < 1)
        {
          return;
        }

        mdlHaUDFSrv.FlashUDFElement(mdlHaUDFSrv.UDFElmType.UDFTypeHydrant, sElm, true);

      }
      catch (Exception) { }
    }

    /// <summary>
    /// Replaces each table's contents with its grid: the table is zapped, then every grid row from
    /// 1 to MaxRows is appended, so rows removed from the grid are gone from the table. If either
    /// table fails to open, nothing is written and false is returned.
    /// </summary>
    private bool SaveData()
    {
      bool functionReturnValue = false;
      functionReturnValue = false;

      XDBTable pTable = null;
      XDBTable pUDFTable = null;
      XDBTable pISPTable = null;

      try
      {
        pUDFTable = mdlHaUDFSrv.OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFHydr, -999, -999);

        if (pUDFTable == null)
        {
          return false;
        }

        pISPTable = mdlHaUDFSrv.OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoISPHydr, -999, -999);

        if (pISPTable == null)
        {
          return false;
        }

        int i = 0;
        int j = 0;

        HnRecord pRec = new HnRecord();

        for (short iSheet = 0; iSheet <= 1; iSheet++)
        {

          if (iSheet == 0)
          {
            pTable = pUDFTable;
          }
          else
          {
            pTable = pISPTable;
          }
          pTable.Zap(1, 0);
          // pRec is blanked against each table just before that table's rows are copied into it.
          pTable.BlankRecord(pRec);

          for (i = 1; i <= spd[iSheet].MaxRows; i++)
          {

            FpSpreadWrap pp = spd[iSheet];
            pp.Row = i;
            pp.Col = 2;

            string sType = CHaStrHandle.StrTrim(pp.Value);
            for (j = 2; j <= pp.MaxCols; j++)
            {
              pp.Col = j;

              if (pRec.Item(j - 1).m_nType == DBConst.XDBFieldType.XDB_LOGICAL)
              {
                // A Yes/No combo saves as true only for selection 0, which is Yes.
                pRec.Item(j - 1).Value = pp.TypeComboBoxCurSel == 0;
              }
              else
              {
                // Columns map to fields by position here: wrapper column j goes to record field j
                // - 1, so column 2 (Hydrant ID) is field 1 and column 3 is field 2. Column order
                // must therefore match the table's field order, unlike ReadData, which goes
                // through m_fieldMapping on sheet 0.
                pRec.Item(j - 1).Value = pp.Value;
              }
            }
            pTable.AppendRecord(pRec, true, true);

            // Reset the col flag
            pp.Col = 1;
            pp.Value = "0";

          }

        }

        // Cleared only after both tables are rewritten; on an exception the flag stays set and the
        // error is shown.
        m_bDirty = false;

        functionReturnValue = true;// Flag for successful save operation

      }
      catch (Exception ex)
      {

        CMsgSrv.SysMsg(ex.ToString(), CHaMsgInfo.MsgType.MSG_ERROR, CHaMsgInfo.MsgPlace.MSGBOX, Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal, false, true, "");

      }
      finally
      {

        if (pUDFTable != null)
          pUDFTable.Reset();

        if (pISPTable != null)
          pISPTable.Reset();

      }

      return functionReturnValue;
    }

    public void cmdClose_Click(System.Object eventSender, System.EventArgs eventArgs)
    {
      Close();
    }
    private void frmHydrantAttribute_FormClosing(System.Object eventSender, System.Windows.Forms.FormClosingEventArgs eventArgs)
    {
      // Starts from the incoming Cancel value, so choosing No keeps any cancel already requested.
      bool Cancel = eventArgs.Cancel;
      CloseReason UnloadMode = eventArgs.CloseReason;

      // Cancel, or a failed save after Yes, keeps the form open; No closes without saving.
      if (m_bDirty)
      {
        switch (Microsoft.VisualBasic.Interaction.MsgBox(Properties.Resources.STR_HYDRANT_DATA_HAS_BEEN_CHANGED_DO_YOU, Microsoft.VisualBasic.MsgBoxStyle.YesNoCancel, Properties.Resources.STR_CONFIRMATION))
        {
          case Microsoft.VisualBasic.MsgBoxResult.No:
            break;
          case Microsoft.VisualBasic.MsgBoxResult.Yes:
            Cancel = !SaveData();
            break;
          case Microsoft.VisualBasic.MsgBoxResult.Cancel:
            Cancel = true;
            break;
        }
      }

      eventArgs.Cancel = Cancel;

    }

    /// <summary>
    /// Any edit in either grid marks the form dirty and puts 1 into sheet column 0 of the edited
    /// row.
    /// </summary>
    private void spd_Change(object sender, FarPoint.Win.Spread.ChangeEventArgs e)
    {
      m_bDirty = true;
      FpSpread pp = (FpSpread)sender;
      pp.ActiveSheet.Cells[e.Row, 0].Value = 1;
    }

    /// <summary>
    /// Flashes the element named by the clicked cell's text, whatever its column. Empty grids and
    /// empty cells are ignored.
    /// </summary>
    private void spd_ClickEvent(object sender, CellClickEventArgs e)
    {

      string sElm = "";

      FpSpread pp = (FpSpread)sender;

      if (pp.ActiveSheet.Rows.Count == 0)
      {
        return;
      }

      sElm = pp.ActiveSheet.Cells[e.Row, e.Column].Text;

      if (sElm.Length < 1)
      {
        return;
      }

      mdlHaUDFSrv.FlashUDFElement(mdlHaUDFSrv.UDFElmType.UDFTypeHydrant, sElm, false);
    }

    /// <summary>
    /// Every toolbar item is wired here, but only items with a Tag reach DoTask. Separators and the
    /// two buttons without a Tag do nothing.
    /// </summary>
    public void tBar_ButtonClick(System.Object eventSender, System.EventArgs eventArgs)
    {
      ToolStripItem pButton = (ToolStripItem)eventSender;

      if (pButton.Tag != null)
      {
        DoTask(pButton.Tag.ToString());
      }
    }

    /// <summary>
    /// Block-edits the first selected range of the visible grid and marks the form dirty if
    /// BlockEdit reports a change. A RowCount of -1 is widened to every row; otherwise, for
    /// example, Row 4 with RowCount 3 edits rows 4 to 6.
    /// </summary>
    private void BlockEditing()
    {
      FpSpread pFp = spd[sstab.SelectedIndex].fpspd;
      if (pFp.ActiveSheet.IsBlockSelected)
      {
        FarPoint.Win.Spread.Model.CellRange o = pFp.ActiveSheet.GetSelection(0);
        if (o != null)
        {
          if (o.RowCount >= 1 | o.RowCount == -1)
          {
            int r = o.Row;
            int c = o.RowCount;
            if (o.RowCount == -1)
            {
              r = 0;
              c = pFp.ActiveSheet.RowCount;
            }
            if (FpSpreadWrap.BlockEdit(pFp, o.Column, r, r + (c - 1), true))
            {
              m_bDirty = true;
            }
          }
        }
      }
    }

    public void frmHydrantAttribute_Resize(System.Object eventSender, System.EventArgs eventArgs)
    {
    }

    /// <summary>
    /// KeyPreview is on, so F1 reaches the form even while a grid has focus.
    /// </summary>
    public void frmHydrantAttribute_KeyUp(System.Object eventSender, System.Windows.Forms.KeyEventArgs eventArgs)
    {
      if (eventArgs.KeyCode == Keys.F1)
      {
        HxDll.Hx_RunHelp(Handle, 15, 5004);
      }
    }

    /// <summary>
    /// Maps a UDF field name to its grid column on sheet 0; for example, the table's third field
    /// maps to column 4. It is never cleared, so the first InitControls call fixes each entry.
    /// </summary>
    private IDictionary<string, int> m_fieldMapping = new Dictionary<string, int>();

    /// <summary>
    /// Makes sure every hydrant feature with a usable ID has a record in both tables. Missing IDs
    /// get a record of default values, deleted records are recalled, and live ones are left
    /// unchanged. The grids are saved first, and a failed save stops the method; ReadData reloads
    /// the grids at the end.
    /// </summary>
    private async void AppendDefaultRecords()
    {
      if (!CHaEditingSrv.GetComfirmed(Properties.Resources.STR_ABOUT_TO_INSERT_DEFAULT_RECORDS_FOR1))
      {
        return;
      }

      if (!SaveData())
      {
        return;
      }

      CHaUDFInfo pInfo = mdlHaUDFSrv.GetUDFInfo();

      if (pInfo == null)
      {
        return;
      }

      Map pMap = CHaMapSrv.Instance.GetAoFocusMap();
      if (pMap == null)
      {
        return;
      }

      Layer pLayer = await mdlHaUDFSrv.GetUDFLayer(pMap, mdlHaUDFSrv.UDFElmType.UDFTypeHydrant);

      // A null layer casts to null and ends the method here.
      FeatureLayer pFeatureLayer = (FeatureLayer)pLayer;
      if (pFeatureLayer == null)
      {
        return;
      }

      XDBTable pTableISP = null;
      XDBTable pTable = null;
      XDBTable pTableSelSet = null;
      RowCursor pFeatureCursor = null;
      FeatureClass pFeatureClass = null;
      Feature pFeature = null;

      try
      {

        // ArcGIS Pro data access runs inside QueuedTask.Run. The cursor covers every feature of
        // the class, and it stays open for the loop below until the finally block disposes of it.
        await QueuedTask.Run(() =>
        {
          pFeatureClass = pFeatureLayer.GetFeatureClass();
          pFeatureCursor = pFeatureClass.Search(null, false);
          pFeatureCursor.MoveNext();
          pFeature = (ArcGIS.Core.Data.Feature)pFeatureCursor.Current;
        });


        // A layer with no features shows a message, and nothing is added.
        if (pFeature == null)
        {
          CMsgSrv.SysMsg(Properties.Resources.STR_NO_HYDRANT_EXISTS_IN_THE_LAYER, CHaMsgInfo.MsgType.MSG_INFORM, CHaMsgInfo.MsgPlace.INFORM_FORM, Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal, false, true, "");

          return;
        }

        // For junction hydrants, only IDs also found in the hydrant selection-set table are
        // accepted.
        if (pInfo.m_bJunctionHydrant)
        {
          pTableSelSet = CHaXDBSrv.Instance.OpenTable(CHaPrjSrv.GetPrjDBPath() + "\\SELECT\\" + pInfo.m_sHydrantSelSetID + "\\ANODE", -999, -999);
          if (pTableSelSet == null) { return; }
        }

        string sFieldName = "";
        int nUDFFld = 0;

        if (pInfo.m_bJunctionHydrant)
        {
          // Junction hydrants take their ID from feature field 2. Otherwise the field named in the
          // UDF settings is looked up, and an empty name or a field that is not found stops the
          // method.
          nUDFFld = 2;
        }
        else
        {
          sFieldName = pInfo.m_sHydrantIDFld;
          if (sFieldName.Length < 1)
          {
            CMsgSrv.SysMsg(Properties.Resources.STR_HYDRANT_ID_ASSOCIATED_FIELD_IS_EMPTY, CHaMsgInfo.MsgType.MSG_INFORM, CHaMsgInfo.MsgPlace.INFORM_FORM, Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal, false, true, "");
            return;
          }

          nUDFFld = await CHaLayerSrv.FindField(pFeature, sFieldName);
          if (nUDFFld < 0)
          {
            return;
          }

        }

        string sNodeID = "";

        pTable = mdlHaUDFSrv.OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFHydr, -999, -999);
        if (pTable == null)
        {
          return;
        }

        pTableISP = mdlHaUDFSrv.OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoISPHydr, -999, -999);
        if (pTableISP == null)
        {
          return;
        }

        HnTableInfo pTableInfoUDF = mdlHaUDFSrv.GetUDFTableInfo(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFHydr);
        HnTableInfo pTableInfoISP = mdlHaUDFSrv.GetUDFTableInfo(CHaUDFDBSrv.UDFTableInfo.TableInfoISPHydr);

        HnRecord pRec = new HnRecord();
        HnRecord pRecIsp = new HnRecord();

        pTable.BlankRecord(pRec);
        pTableISP.BlankRecord(pRecIsp);

        bool bOk = false;

        // Defaults are filled once into reusable records; only field 1 changes for each appended
        // record.
        if (pTableInfoUDF != null)
        {
          pTableInfoUDF.FillDefaultValues(pRec);
        }

        if (pTableInfoISP != null)
        {
          pTableInfoISP.FillDefaultValues(pRecIsp);
        }

        await QueuedTask.Run(() =>
        {
          // One pass per feature until the cursor's Current is null; an empty trimmed ID is
          // skipped.
          while (pFeature != null)
          {
            sNodeID = CHaStrHandle.StrTrim(pFeature[nUDFFld]);
            bOk = sNodeID.Length > 0;

            if (bOk && pInfo.m_bJunctionHydrant)
            {
              bOk = pTableSelSet.RecSeek(sNodeID, 1);
            }

            if (bOk)
            {

              // The XDB_ALL seek also finds deleted records, so an existing ID is recalled instead
              // of appended again.
              if (pTable.RecSeek(sNodeID, DBConst.XDBRecAccept.XDB_ALL))
              {
                if (pTable.IsRecDeleted())
                {
                  pTable.RecallRec();
                }
              }
              else
              {
                pRec.Item(1).Value = sNodeID;
                pTable.AppendRecord(pRec, true, true);
              }

              if (pTableISP.RecSeek(sNodeID, DBConst.XDBRecAccept.XDB_ALL))
              {
                if (pTableISP.IsRecDeleted())
                {
                  pTableISP.RecallRec();
                }
              }
              else
              {
                pRecIsp.Item(1).Value = sNodeID;
                pTableISP.AppendRecord(pRecIsp, true, true);
              }
            }

            pFeatureCursor.MoveNext();
            pFeature = (ArcGIS.Core.Data.Feature)pFeatureCursor.Current;
          }

        });

        // The tables are reset before ReadData opens them again for the reload.
        if (pTable != null)
          pTable.Reset();
        pTable = null;

        if (pTableSelSet != null)
          pTableSelSet.Reset();
        pTableSelSet = null;

        if (pTableISP != null)
          pTableISP.Reset();
        pTableISP = null;

        ReadData();

      }
      catch (Exception ex)
      {

        CMsgSrv.SysMsg(ex.ToString(), CHaMsgInfo.MsgType.MSG_ERROR, CHaMsgInfo.MsgPlace.MSGBOX, Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal, false, true, "");

      }
      finally
      {

        // Also runs on the early returns inside the try: it disposes of the cursor and resets any
        // table still held.
        if (pFeatureCursor != null) pFeatureCursor.Dispose();

        if (pTable != null)
          pTable.Reset();
        pTable = null;

        if (pTableSelSet != null)
          pTableSelSet.Reset();
        pTableSelSet = null;

        if (pTableISP != null)
          pTableISP.Reset();
        pTableISP = null;

      }

    }
  }


}
