/*
 * Lets the user edit the settings held in a CHaAllocInfo object on a form that holds two
 * usage-type grids, then writes those settings back to the object and to two tables. Init is the
 * entry point and must run before any handler, because it fills m_oAllocInfo, opens the tables in
 * InitData, builds the spd and optDemandSource lists in InitControl, and copies stored values into
 * the controls through ReadData. SaveData runs the other way, and ReadUsageData and SaveData map
 * grid columns to record items in the same way. The selected index of cmbAllocationBasis, 0 or 1,
 * picks the grid in spd and the slot in m_oTable that toolbar actions, import, export and usage
 * checks work on. The form, the allocation run and the report dialog share the table array.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using ArcGIS.Core.Data;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.Common.Core.Classes;
using Obvebex.HaTools;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using ZentaRio.HaMapSrv;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Obvebex.DataAccess;

namespace NorvaTix.HaAllocSrv;

public partial class frmAddOnAllocate
{
    /// <summary>
    /// Opens the two coefficient tables into m_oTable slots 0 and 1, which pair with grids spd[0]
    /// and spd[1].
    /// </summary>
    private bool InitData()
    {
        m_oTable[0] = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoLUCoeff);
        m_oTable[1] = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoLUCoeff2);
        // Setup fails only when neither table opens. With just one table open, setup goes on, but
        // SaveData writes rows only when both slots are filled.
        if (m_oTable[0] == null && m_oTable[1] == null)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Builds the control lists and gives both grids the same five columns, which differ only in
    /// column 2. It then fills the fixed combos and awaits the layer combos. Any exception is
    /// swallowed and the method returns false.
    /// </summary>
    private async Task<bool> InitControl()
    {
        bool returnValue = false;

        //Make this a List<FarPoint.Win.Spread.FpSpread> for ease of iteration
        spd = new List<FarPoint.Win.Spread.FpSpread>();
        // The list position is the allocation basis: 0 is the demand-field grid and 1 is the
        // pattern grid. cmbAllocationBasis indexes and m_oTable slots use the same numbers.
        spd.Add(this.spd1);
        spd.Add(this.spd2);

        this.spd1.Width = this.Frame1.Width - this.Frame1.Left;
        this.spd2.Width = this.Frame1.Width - this.Frame1.Left;

        // The order of this list sets the number each radio button stands for. IndexOf in
        // optDemandSource_CheckedChanged, the loop in SaveData and m_nAllocateMethod all depend on
        // this order, not on the order the designer adds the buttons to Frame2.
        this.optDemandSource = new List<RadioButton>();
        this.optDemandSource.Add(this._optDemandSource_0);
        this.optDemandSource.Add(this._optDemandSource_1);
        this.optDemandSource.Add(this._optDemandSource_2);
        this.optDemandSource.Add(this._optDemandSource_3);
        this.optDemandSource.Add(this._optDemandSource_4);
        this.optDemandSource.Add(this._optDemandSource_5);
        this.optDemandSource.Add(this._optDemandSource_6);

        try
        {
            returnValue = false;

            CHaSysMatrics oSysMatrics = new CHaSysMatrics();
            // The toolbar is made taller by twice the vertical border size reported by
            // CHaSysMatrics.
            this.tbar.Height = (int)((this.tbar.Height) + 2 * oSysMatrics.nYBorder);

            // The usage summary is enabled only when m_nLastMethod is zero or more.
            // cmdAllocateDmd_Click applies the same rule again after an allocation.
            this.tbar.Items["UsageCalculate"].Enabled = this.m_oAllocInfo.m_nLastMethod >= 0;

            //Spreadsheet related
            for (short r = 0; r <= 1; r++)
            {
                // This local shadows the spd list field inside the loop body.
                FarPoint.Win.Spread.FpSpread spd = this.spd[(int)r];
                // Return and Tab move down to the next row instead of across, and Shift+Tab moves
                // up.
                spd.GetInputMap(FarPoint.Win.Spread.InputMapMode.WhenAncestorOfFocused).Put(
                    new FarPoint.Win.Spread.Keystroke(Keys.Return, Keys.None), FarPoint.Win.Spread.SpreadActions.MoveToNextRow);
                spd.GetInputMap(FarPoint.Win.Spread.InputMapMode.WhenAncestorOfFocused).Put(
                    new FarPoint.Win.Spread.Keystroke(Keys.Tab, Keys.None), FarPoint.Win.Spread.SpreadActions.MoveToNextRow);
                spd.GetInputMap(FarPoint.Win.Spread.InputMapMode.WhenAncestorOfFocused).Put(
                    new FarPoint.Win.Spread.Keystroke(Keys.Tab, Keys.Shift), FarPoint.Win.Spread.SpreadActions.MoveToPreviousRow);
                // A multi-range selection model is needed because DeleteRow and BlockEditing read
                // selection ranges through GetSelection(0).
                FarPoint.Win.Spread.Model.DefaultSheetSelectionModel oCellSelection =
                    new FarPoint.Win.Spread.Model.DefaultSheetSelectionModel();
                spd.ActiveSheet.Models.Selection = oCellSelection;
                oCellSelection.SelectionPolicy = FarPoint.Win.Spread.Model.SelectionPolicy.MultiRange;

                //Spreadsheet related
                spd.EditModeReplace = true;
                spd.EditModePermanent = false;
                spd.ButtonDrawMode = FarPoint.Win.Spread.ButtonDrawModes.CurrentCell;
                spd.SuspendLayout();
                spd.VerticalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.Always;
                spd.HorizontalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.AsNeeded;
                spd.ActiveSheet.GrayAreaBackColor = System.Drawing.Color.LightGray;
                spd.ResumeLayout();

                //Prepare ComboBoxCellTypes columns
                FarPoint.Win.Spread.CellType.TextCellType oTextType = new FarPoint.Win.Spread.CellType.TextCellType();
                oTextType.Static = false;

                FarPoint.Win.Spread.CellType.CheckBoxCellType oCheckType = new FarPoint.Win.Spread.CellType.CheckBoxCellType();

                FarPoint.Win.Spread.CellType.NumberCellType oNumberType = new FarPoint.Win.Spread.CellType.NumberCellType();
                // The duty column shows as many decimal places as the system variable read here.
                // Both number types accept values from -9.999999999e9 to 9.999999999e9.
                oNumberType.DecimalPlaces = (short)ZentaRio.Common.HxDll.Hx_GetSysLong((int)GlobalEnum.EMSystemVarType.kSVDecimalPlace);
                oNumberType.MinimumValue = -9.999999999e+9;
                oNumberType.MaximumValue = 9.999999999e+9;

                FarPoint.Win.Spread.CellType.NumberCellType oNumberType0 = new FarPoint.Win.Spread.CellType.NumberCellType();
                oNumberType0.DecimalPlaces = 0;
                oNumberType0.MinimumValue = -9.999999999e+9;
                oNumberType0.MaximumValue = 9.999999999e+9;

                FarPoint.Win.Spread.CellType.CurrencyCellType oCurrencyType = new FarPoint.Win.Spread.CellType.CurrencyCellType();
                oCurrencyType.ShowSeparator = true;



                // Column layout: 0 usage type, 1 water duty, 2 demand field or pattern, 3
                // description, 4 area demand. SaveData stores these columns in record items 1, 3,
                // 4, 2 and 5.
                int iCol = 0;
                spd.ActiveSheet.ColumnHeader.Columns[iCol].Label = NorvaTix.HaAllocSrv.Properties.Resources.STR_USAGE_TYPE;
                spd.ActiveSheet.Columns[iCol].CellType = oTextType;

                iCol = 1;
                spd.ActiveSheet.ColumnHeader.Columns[iCol].Label = NorvaTix.HaAllocSrv.Properties.Resources.STR_WATER_DUTY;
                spd.ActiveSheet.Columns[iCol].CellType = oNumberType;

                iCol = 2;
                // Only the demand-field grid gets a fixed list in column 2. It holds the same
                // Demand1 to Demand10 names that fill cmbDefaultDmdFld0.
                if ((short)r == 0)
                {
                    spd.ActiveSheet.ColumnHeader.Columns[iCol].Label = "Demand Field";

                    FarPoint.Win.Spread.CellType.ComboBoxCellType oComboType2 = new FarPoint.Win.Spread.CellType.ComboBoxCellType();
                    oComboType2.EditorValue = FarPoint.Win.Spread.CellType.EditorValue.String;

                    // Builds a tab-joined string and then splits it. The loop runs for 2 through
                    // 10, so the split gives ten items, "Demand1" to "Demand10".
                    string sItem = "Demand1";
                    for (short rr = 2; rr <= 10; rr++)
                    {
                        sItem = sItem + "\t" + "Demand" + rr.ToString();

                    }

                    oComboType2.Items = sItem.Split('\t');
                    spd.ActiveSheet.Columns[iCol].CellType = oComboType2;
                }
                else
                {
                    spd.ActiveSheet.ColumnHeader.Columns[iCol].Label = "Pattern";

                    // Because the list starts with a tab, item 0 of the pattern combo is an empty
                    // entry, and the pattern table's entries follow it. ReadUsageData and
                    // EditPatternCurve fall back to index 0, which shows that blank entry.
                    string sItem = "";

                    sItem = sItem + "\t" +
                            CHaEditingSrv.GetTableComboStr(GlobalEnum.TableInfo.TableInfoPattern);
                    FarPoint.Win.Spread.CellType.ComboBoxCellType oComboType2 = new FarPoint.Win.Spread.CellType.ComboBoxCellType();
                    oComboType2.Items = sItem.Split('\t');
                    oComboType2.EditorValue = FarPoint.Win.Spread.CellType.EditorValue.String;
                    spd.ActiveSheet.Columns[iCol].CellType = oComboType2;
                }

                iCol = 3;
                spd.ActiveSheet.ColumnHeader.Columns[iCol].Label = NorvaTix.HaAllocSrv.Properties.Resources.STR_DESCRIPTION;
                spd.ActiveSheet.Columns[iCol].CellType = oTextType;

                iCol = 4;
                spd.ActiveSheet.ColumnHeader.Columns[iCol].Label = NorvaTix.HaAllocSrv.Properties.Resources.STR_AREA_DEMAND;
                spd.ActiveSheet.Columns[iCol].CellType = oNumberType;
                // Column 4 is hidden but is still loaded, saved, exported and imported like the
                // other columns.
                spd.ActiveSheet.SetColumnVisible(iCol, false);
                spd.ActiveSheet.ColumnHeader.Rows[0].Height =
                    spd.ActiveSheet.ColumnHeader.Rows[0].GetPreferredHeight();
                spd.ActiveSheet.RowHeader.Columns[0].Width = spd.ActiveSheet.RowHeader.Columns[0].GetPreferredWidth();

                spd.ActiveSheet.ColumnCount = 5;
                // The usable width is the grid width minus 1.2 scroll-bar widths and the row
                // header. For example, with a width of 600, a scroll bar of 20 and a header of 40,
                // the usable width is 536. Columns 0 to 2 then get 107 each and column 3 gets 214,
                // and hidden column 4 gets no width.
                int spdWidth = (int)(spd.Width - spd.VerticalScrollBar.Width * 1.2 -
                                     spd.ActiveSheet.RowHeader.Columns[0].Width);
                spd.ActiveSheet.SetColumnWidth(0, spdWidth / 5);
                spd.ActiveSheet.SetColumnWidth(1, spdWidth / 5);
                spd.ActiveSheet.SetColumnWidth(2, spdWidth / 5);
                spd.ActiveSheet.SetColumnWidth(3, spdWidth * 2 / 5);
            }

            //Handle cmbDefaultDmdFld0 (ComboBox)
            this.cmbDefaultDmdFld0.Items.Clear();
            // These names match column 2 of the demand grid, so a default and a row value can name
            // the same field.
            for (short i = 1; i <= 10; i++)
                this.cmbDefaultDmdFld0.Items.Add("Demand" + i.ToString());

            //Handle cmbDefaultDmdFld1 --> combo
            CHaDataCombo oCmbWrap = new CHaDataCombo();
            // CHaDataCombo fills the default pattern combo. EditPatternCurve makes the same call
            // again to refresh the list after patterns are edited.
            oCmbWrap.Init(cmbDefaultDmdFld1,
                61, false, true, true);

            //PopulatePolygonCombo
            await PopulatePolygonCombo();

            //PopulateMeterCombo
            await mdlHaAllocSrv.PopulateMeterLyr(this.cmbMeterLayer);
            
            
            await mdlHaAllocSrv.PopulateLateralLyr(this.cmbLateralLayer);

            // Chooses the main button's caption. If an active layer name is set or a meter layer
            // is selected, the button reads "Allocate Demand" and CheckUT is enabled; otherwise it
            // shows the save caption and CheckUT is disabled. A null m_sActiveLyr throws here, and
            // the catch turns that into a false result.
            if (this.m_sActiveLyr.Length > 0 || this.cmbMeterLayer.SelectedIndex >= 0)
            {
                this.cmdAllocateDmd.Text = "Allocate Demand";
                this.tbar.Items["CheckUT"].Enabled = true;
            }
            else
            {
                this.cmdAllocateDmd.Text = NorvaTix.HaAllocSrv.Properties.Resources.STR_SAVE;
                this.tbar.Items["CheckUT"].Enabled = false;
            }

            // The item order sets the values stored in m_nMeterAllocateOpt, 0 to 3. Index 2 is the
            // default.
            this.cmbMeterAssign.Items.Clear();
            this.cmbMeterAssign.Items.Add("Evenly Divided");
            this.cmbMeterAssign.Items.Add("Distance-Weighted");
            this.cmbMeterAssign.Items.Add("Closest Junction");
            this.cmbMeterAssign.Items.Add("Furthest Junction");
            this.cmbMeterAssign.SelectedIndex = 2;

            // Checking option 0 fires optDemandSource_CheckedChanged. That handler sets which
            // controls are enabled and rebuilds the build-out field lists.
            this.optDemandSource[0].Checked = true;

            //Handle default option states
            this.cmbAllocationBasis.Items.Clear();
            // Index 0 is the demand-field basis and index 1 the pattern basis. Setting index 0
            // fires the handler that shows grid 0 and its default combo.
            this.cmbAllocationBasis.Items.Add("Demand Field");
            this.cmbAllocationBasis.Items.Add("Demand Pattern");
            this.cmbAllocationBasis.SelectedIndex = 0;

            returnValue = true;
        }
        catch
        {
        }

        return returnValue;
    }

    /// <summary>
    /// True saves the controls into the stored settings; false loads the settings into the
    /// controls.
    /// </summary>
    private async Task<bool> UpdateData(bool bSaveValidate)
    {
        bool returnValue = false;

        if (bSaveValidate)
        {
            returnValue = this.SaveData();
        }
        else
        {
            returnValue = await this.ReadData();
        }

        return returnValue;
    }

    /// <summary>
    /// Copies m_oAllocInfo into the controls. While it restores layer selections, the layer
    /// handlers are detached, so the field lists are rebuilt once, explicitly, and not on every
    /// selection change.
    /// </summary>
    private async Task<bool> ReadData()
    {
        CHaControl oControl = new CHaControl();

        bool returnValue = false;

        try
        {
            this.txtDefaultDuty.Text = "" + (this.m_oAllocInfo.m_rDefaultDuty);
            // The first item is selected as a fallback, then replaced by the stored field when
            // FindTextInCombo finds it.
            int i = oControl.FindTextInCombo(this.cmbDefaultDmdFld0, this.m_oAllocInfo.m_sDefaultDmdFld);
            if (this.cmbDefaultDmdFld0.Items.Count > 0)
            {
                this.cmbDefaultDmdFld0.SelectedIndex = 0;
            }

            if (i >= 0)
            {
                this.cmbDefaultDmdFld0.SelectedIndex = i;
            }

            i = oControl.FindTextInCombo(this.cmbDefaultDmdFld1, this.m_oAllocInfo.m_sDefaultPtnFld);
            if (this.cmbDefaultDmdFld1.Items.Count > 0)
            {
                this.cmbDefaultDmdFld1.SelectedIndex = 0;
            }

            if (i > 0)
            {
                this.cmbDefaultDmdFld1.SelectedIndex = i;
            }

            // Only values 0 to 6 select a radio button, one per entry in optDemandSource. Any
            // other value leaves option 0 checked from InitControl.
            if (this.m_oAllocInfo.m_nAllocateMethod >= 0 && this.m_oAllocInfo.m_nAllocateMethod <= 6)
            {
                this.optDemandSource[(short)this.m_oAllocInfo.m_nAllocateMethod].Checked = true;
            }

            // Detaching keeps SelectComboItem from starting an awaited field refresh for each
            // layer it restores.
            this.cmbMeterLayer.SelectedIndexChanged -= this.cmbMeterLayer_SelectedIndexChanged;
            this.cmbLateralLayer.SelectedIndexChanged -= this.cmbMeterLayer_SelectedIndexChanged;
            
            this.cmbSecondaryLayer.SelectedIndexChanged -= this.cmbSecondaryLayer_SelectedIndexChanged;
            this.cmbIntersectedLayer.SelectedIndexChanged -= this.cmbIntersectedLayer_SelectedIndexChanged;

            oControl.SelectComboItem(this.cmbMeterLayer, this.m_oAllocInfo.m_sMeterFile, 0);
            oControl.SelectComboItem(this.cmbLateralLayer, this.m_oAllocInfo.m_sLateralFile, 0);
            
            oControl.SelectComboItem(this.cmbSecondaryLayer, this.m_oAllocInfo.m_sSecondaryFile, 0);
            oControl.SelectComboItem(this.cmbIntersectedLayer, this.m_oAllocInfo.m_sIntersectedFile, 0);


            // Rebuilds the field lists from the restored layer selections. This must happen before
            // the field combos are restored, because these calls clear the lists.
            await PopulateMeterComboField();
            await PopulateBuildComboField();


            // Field selections are restored only now, once their lists hold the restored layer's
            // fields.
            oControl.SelectComboItem(this.cmbDmdFld, this.m_oAllocInfo.m_sMeterDemandFld, 0);
            oControl.SelectComboItem(this.cmbUsageFld, this.m_oAllocInfo.m_sMeterUsageFld, 0);
            oControl.SelectComboItem(this.cmbJntFld, this.m_oAllocInfo.m_sMeterJntFld, 0);
            oControl.SelectComboItem(this.cmbPipeFld, this.m_oAllocInfo.m_sMeterPipeFld, 0);
            oControl.SelectComboItem(this.cmbPrimaryLayer, this.m_oAllocInfo.m_sPrimaryFile, 0);
            oControl.SelectComboItem(this.cmbBuildoutFld, this.m_oAllocInfo.m_sBuildoutFld, 0);
            oControl.SelectComboItem(this.cmbPopulation, this.m_oAllocInfo.m_sPopulationFld, 0);

            // Handlers are reattached so that later user changes refresh the field lists again.
            this.cmbMeterLayer.SelectedIndexChanged += this.cmbMeterLayer_SelectedIndexChanged;
            this.cmbLateralLayer.SelectedIndexChanged += this.cmbMeterLayer_SelectedIndexChanged;

            this.cmbSecondaryLayer.SelectedIndexChanged += this.cmbSecondaryLayer_SelectedIndexChanged;
            this.cmbIntersectedLayer.SelectedIndexChanged += this.cmbIntersectedLayer_SelectedIndexChanged;

            this.chkDomain.CheckState = (this.m_oAllocInfo.m_bDomain) ? CheckState.Checked : CheckState.Unchecked;
            this.chkNodeDomain.CheckState = (this.m_oAllocInfo.m_bNodeDomain) ? CheckState.Checked : CheckState.Unchecked;

            // Both stored indexes must fall inside their combos: -1 to 3 for meter assignment and
            // -1 to 1 for basis. A value outside that range throws, and the catch makes ReadData
            // return false.
            this.cmbMeterAssign.SelectedIndex = this.m_oAllocInfo.m_nMeterAllocateOpt;
            this.cmbAllocationBasis.SelectedIndex = this.m_oAllocInfo.m_nAllocateBasis;

            // The stored assignment method is not read back. The local option is checked each
            // time, and the spatial option is hidden in optDemandSource_CheckedChanged, so
            // SaveData writes 1.
            this.optMeterPipeAssignmentLocal.Checked = true;

            this.txtDistance.Text = "" + (this.m_oAllocInfo.m_rMeterSearchDistance);

            chkConsiderLateral.Checked = this.m_oAllocInfo.m_bConsiderLateral;
            this.txtLateralDistance.Text = "" + m_oAllocInfo.m_rMeterLateralSearchDistance;
            
            // The grids are filled last, and whether that succeeds is ReadData's result.
            returnValue = this.ReadUsageData();
        }
        catch
        {
        }

        // When the VB Err object holds a nonzero number, its description is shown on the main
        // message bar.
        if (Information.Err().Number != 0)
        {
            CMsgSrv.SysMsg(Information.Err().Description, CHaMsgInfo.MsgType.Error,
                CHaMsgInfo.MsgPlace.MainMsgBar, Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal);
        }

        return returnValue;
    }

    // Populate combo for primary and secondary allocation polygons
    private async Task PopulatePolygonCombo()
    {
        // Walks the polygon registry table. Item 1 holds a layer path and item 2 a type: 0 goes to
        // the primary combo, 1 to secondary and 2 to intersected. Paths not found in the focus map
        // are skipped.
        Map pMap = CHaMapSrv.Instance.GetAoFocusMap();
        if (pMap == null)
        {
            return;
        }

        XDBTable rTable = null;
        HnRecord rRec = new HnRecord();
        string sFile;
        int nMapIndex;

        try
        {
            rTable = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoPolyReg);
            // RecTop is called only on a table that opened, so a missing registry just leaves the
            // three combos empty.
            bool bTemp = (rTable is not null);
            if (bTemp)
            {
                bTemp = rTable.RecTop(1);
            }

            if (bTemp)
            {
                do
                {
                    if (rTable.FetchRecord(rRec, true))
                    {
                        sFile = CHaStrHandle.StrTrim(rRec.Item(1).Value);
                        if (sFile.Length > 0)
                        {
                            nMapIndex = await CHaLayerSrv.GetLayerPathMapIndexEx(pMap, sFile, 4);
                            if (nMapIndex >= 0)
                            {
                                // Rows with a type other than 0, 1 or 2 are read but added to no
                                // combo.
                                if (rRec.Item(2).ToInt32 == 0)
                                {
                                    this.cmbPrimaryLayer.Items.Add(sFile);
                                }
                                else if (rRec.Item(2).ToInt32 == 1)
                                {
                                    this.cmbSecondaryLayer.Items.Add(sFile);
                                }
                                else if (rRec.Item(2).ToInt32 == 2)
                                {
                                    this.cmbIntersectedLayer.Items.Add(sFile);
                                }
                            }
                        }
                    }
                } while (rTable.RecSkip(1, 1));
            }


            // Each non-empty combo selects its first layer. Handlers are attached during
            // InitControl, so selecting a secondary or intersected layer also starts a build-out
            // field refresh.
            if (this.cmbPrimaryLayer.Items.Count > 0)
            {
                this.cmbPrimaryLayer.SelectedIndex = 0;
            }

            if (this.cmbSecondaryLayer.Items.Count > 0)
            {
                this.cmbSecondaryLayer.SelectedIndex = 0;
            }

            if (this.cmbIntersectedLayer.Items.Count > 0)
            {
                this.cmbIntersectedLayer.SelectedIndex = 0;
            }
        }
        catch
        {
        }

        // The registry table is reset after the walk even when an exception stopped it.
        if (rTable != null)
        {
            rTable.Reset();
        }
    }

    /// <summary>
    /// Copies every control value into m_oAllocInfo, then rewrites both coefficient tables from the
    /// grids. Its caller cmdClose_Click ignores the result.
    /// </summary>
    private bool SaveData()
    {
        bool returnValue = false;

        HnRecord rTableRec = new HnRecord();
        bool blank = false;
        CHaStrHandle oStrHandle = new CHaStrHandle();

        CHaControl oControl = new CHaControl();

        try
        {
            returnValue = false;

            this.m_oAllocInfo.m_rDefaultDuty = oStrHandle.Str2Dbl(this.txtDefaultDuty.Text);

            // With no selection the default demand field is stored as "DEMAND1", and the default
            // pattern field below as an empty string.
            if (this.cmbDefaultDmdFld0.SelectedIndex > -1)
            {
                this.m_oAllocInfo.m_sDefaultDmdFld = cmbDefaultDmdFld0.SelectedItem == null
                    ? ""
                    : this.cmbDefaultDmdFld0.SelectedItem.ToString();
            }
            else
            {
                m_oAllocInfo.m_sDefaultDmdFld = "DEMAND1";
            }

            if (this.cmbDefaultDmdFld1.SelectedIndex > -1)
            {
                this.m_oAllocInfo.m_sDefaultPtnFld = cmbDefaultDmdFld1.SelectedItem == null
                    ? ""
                    : this.cmbDefaultDmdFld1.SelectedItem.ToString();
            }
            else
            {
                m_oAllocInfo.m_sDefaultPtnFld = "";
            }

            this.m_oAllocInfo.m_rScaleFactor = oStrHandle.Str2Dbl(this.txtScalingFactor.Text);

            // The first checked option sets the method, and 0 is kept when none is checked.
            this.m_oAllocInfo.m_nAllocateMethod = 0;
            for (short m = 0; m <= 6; m++)
            {
                if (this.optDemandSource[m].Checked)
                {
                    this.m_oAllocInfo.m_nAllocateMethod = m;
                    break;
                }
            }

            this.m_oAllocInfo.m_sMeterDemandFld = oControl.GetComboText(this.cmbDmdFld);
            this.m_oAllocInfo.m_sMeterUsageFld = oControl.GetComboText(this.cmbUsageFld);
            this.m_oAllocInfo.m_sMeterJntFld = oControl.GetComboText(this.cmbJntFld);
            this.m_oAllocInfo.m_sMeterPipeFld = oControl.GetComboText(this.cmbPipeFld);

            this.m_oAllocInfo.m_sMeterFile = oControl.GetComboText(this.cmbMeterLayer);

            this.m_oAllocInfo.m_sLateralFile = oControl.GetComboText(this.cmbLateralLayer);

            this.m_oAllocInfo.m_sPrimaryFile = oControl.GetComboText(this.cmbPrimaryLayer);
            this.m_oAllocInfo.m_sSecondaryFile = oControl.GetComboText(this.cmbSecondaryLayer);
            this.m_oAllocInfo.m_sIntersectedFile = oControl.GetComboText(this.cmbIntersectedLayer);

            // A domain flag is true only when its box is both ticked and enabled. A ticked box
            // that the chosen method disabled saves false.
            this.m_oAllocInfo.m_bDomain = (this.chkDomain.CheckState == CheckState.Checked && this.chkDomain.Enabled);
            this.m_oAllocInfo.m_bNodeDomain =
                (this.chkNodeDomain.CheckState == CheckState.Checked && this.chkNodeDomain.Enabled);

            this.m_oAllocInfo.m_nMeterAllocateOpt = this.cmbMeterAssign.SelectedIndex;
            this.m_oAllocInfo.m_sBuildoutFld = oControl.GetComboText(this.cmbBuildoutFld);
            this.m_oAllocInfo.m_sPopulationFld = oControl.GetComboText(this.cmbPopulation);

            this.m_oAllocInfo.m_nAllocateBasis = this.cmbAllocationBasis.SelectedIndex;
            // 1 stands for local and 0 for spatial, matching the Tag values the designer gives the
            // two buttons.
            if (this.optMeterPipeAssignmentLocal.Checked)
            {
                this.m_oAllocInfo.m_nMeterAssignmentMethod = 1;
            }
            else
            {
                this.m_oAllocInfo.m_nMeterAssignmentMethod = 0;
            }

            this.m_oAllocInfo.m_rMeterSearchDistance = oStrHandle.Str2Dbl(this.txtDistance.Text);
            this.m_oAllocInfo.m_bConsiderLateral = this.chkConsiderLateral.CheckState == CheckState.Checked;
            this.m_oAllocInfo.m_rMeterLateralSearchDistance = oStrHandle.Str2Dbl(this.txtLateralDistance.Text);

            // Both tables are emptied and rebuilt, so rows removed from a grid disappear from its
            // table and nothing is merged. A single blank record from table 0 serves as the buffer
            // for both tables, and its items are overwritten for each row.
            if (this.m_oTable[0] != null && this.m_oTable[1] != null)
            {
                this.m_oTable[0].Zap();
                this.m_oTable[1].Zap();
                blank = this.m_oTable[0].BlankRecord(rTableRec);
                if (blank)
                {
                    for (int t = 0; t <= 1; t++)
                    {
                        // Grid t goes to table t. For the pattern grid, column 2's Text is the
                        // combo's display text, so the pattern name is stored, not its index.
                        for (short r = 0; r < spd[t].ActiveSheet.RowCount; r++)
                        {
                            // Rows whose usage type is blank after trimming are skipped, so only
                            // rows with a usage type are appended.
                            string sType = CHaStrHandle.StrTrim(spd[t].ActiveSheet.Cells[r, 0].Text);
                            if (sType.Length > 0)
                            {
                                rTableRec.Item(1).Value = sType;
                                rTableRec.Item(3).Value = spd[t].ActiveSheet.Cells[r, 1].Text;
                                rTableRec.Item(4).Value = spd[t].ActiveSheet.Cells[r, 2].Text;
                                rTableRec.Item(2).Value = spd[t].ActiveSheet.Cells[r, 3].Text;
                                rTableRec.Item(5).Value = spd[t].ActiveSheet.Cells[r, 4].Text;

                                blank = this.m_oTable[t].AppendRecord(rTableRec, true, true);
                            }
                        }
                    }
                }
            }

            // The result is the outcome of the last append, or of BlankRecord when no row had a
            // usage type. It is false if either table is missing.
            returnValue = blank;
        }
        catch
        {
        }

        rTableRec = null;
        return returnValue;
    }
}

partial class frmAddOnAllocate
{
    /// <summary>
    /// Shows the grid, label and default combo that match the chosen basis. An index other than 0
    /// or 1 hides both sets.
    /// </summary>
    public void cmbAllocationBasis_SelectedIndexChanged(Object eventSender, EventArgs eventArgs)
    {
        this.spd[0].Visible = this.cmbAllocationBasis.SelectedIndex == 0;
        this.spd[1].Visible = this.cmbAllocationBasis.SelectedIndex == 1;
        this.lblDefaultDmdFld0.Visible = this.cmbAllocationBasis.SelectedIndex == 0;
        this.lblDefaultDmdFld1.Visible = this.cmbAllocationBasis.SelectedIndex == 1;
        this.cmbDefaultDmdFld0.Visible = this.cmbAllocationBasis.SelectedIndex == 0;
        this.cmbDefaultDmdFld1.Visible = this.cmbAllocationBasis.SelectedIndex == 1;
    }

    /// <summary>
    /// A new intersected layer changes the numeric fields offered for build-out and population.
    /// </summary>
    public async void cmbIntersectedLayer_SelectedIndexChanged(Object eventSender, EventArgs eventArgs)
    {
        await PopulateBuildComboField();
    }

    /// <summary>
    /// Rebuilds the build-out lists only for methods 0 and 1, which read those fields from a
    /// polygon layer. For other methods the lists are left as they are.
    /// </summary>
    private async Task PopulateBuildComboField()
    {
        int nMethod = 0;

        if (this.optDemandSource[0].Checked)
        {
            nMethod = 0;
            await ResetCmbBuildoutFld(nMethod);
        }
        else if (this.optDemandSource[1].Checked)
        {
            nMethod = 1;
            await ResetCmbBuildoutFld(nMethod);
        }
    }


    /// <summary>
    /// Reapplies the linkage-field enabling for the checked method. The enabled state depends only
    /// on the method, not on the assignment value chosen.
    /// </summary>
    public void cmbMeterAssign_SelectedIndexChanged(Object eventSender, EventArgs eventArgs)
    {
        for (short i = 0; i <= 6; i++)
        {
            if (this.optDemandSource[i].Checked)
            {
                CheckLinakgeFld(i);
                break;
            }
        }
    }

    /// <summary>
    /// Wired to both the meter and lateral combos. It always reads cmbMeterLayer for the tooltip
    /// and the field refresh.
    /// </summary>
    public async void cmbMeterLayer_SelectedIndexChanged(Object eventSender, EventArgs eventArgs)
    {
        ToolTip1.SetToolTip(this.cmbMeterLayer, this.cmbMeterLayer.Text);
        await PopulateMeterComboField();
    }

    /// <summary>
    /// Lists the meter layer's fields. Every field is offered for demand and usage, but only string
    /// fields for the junction and pipe ID links. For example, fields OBJECTID (integer), ACCT
    /// (string) and USE (double) give demand [OBJECTID, ACCT, USE], usage ["", OBJECTID, ACCT, USE]
    /// and junction/pipe ["", ACCT].
    /// </summary>
    private async Task PopulateMeterComboField()
    {
        string sFile = "";

        Map pMap = CHaMapSrv.Instance.GetAoFocusMap();
        if (pMap == null)
        {
            return;
        }

        if (cmbMeterLayer.SelectedItem != null)
            sFile = cmbMeterLayer.SelectedItem.ToString();

        int nMapIndex = -1;
        // With nothing selected the path is empty. When the layer is not found, the method returns
        // and the previous field lists stay.
        nMapIndex = await CHaLayerSrv.GetLayerPathMapIndexEx(pMap, sFile, 1);
        if (nMapIndex < 0)
            return;


        var pFields = await CHaLayerSrv.GetFields((FeatureLayer)pMap.Layers[nMapIndex]);

        // A layer with no fields also leaves the previous lists untouched.
        if (pFields.Count > 0)
        {
            this.cmbDmdFld.Items.Clear();
            this.cmbUsageFld.Items.Clear();
            this.cmbJntFld.Items.Clear();
            this.cmbPipeFld.Items.Clear();

            // Usage, junction and pipe lists start with a blank entry so "no field" can be chosen;
            // the demand list has none.
            this.cmbUsageFld.Items.Add("");
            this.cmbJntFld.Items.Add("");
            this.cmbPipeFld.Items.Add("");


            for (int i = 0; i <= pFields.Count - 1; i++)
            {
                this.cmbDmdFld.Items.Add(pFields[i].Name);
                this.cmbUsageFld.Items.Add(pFields[i].Name);
                if (pFields[i].FieldType == FieldType.String)
                {
                    this.cmbJntFld.Items.Add(pFields[i].Name);
                    this.cmbPipeFld.Items.Add(pFields[i].Name);
                }
            }

            // Demand selects its first real field and usage selects its blank entry. The junction
            // and pipe combos are left with no selection.
            if (this.cmbDmdFld.Items.Count > 0)
            {
                this.cmbDmdFld.SelectedIndex = 0;
            }

            if (this.cmbUsageFld.Items.Count > 0)
            {
                this.cmbUsageFld.SelectedIndex = 0;
            }
        }
    }

    public void cmbPrimaryLayer_SelectedIndexChanged(Object eventSender, EventArgs eventArgs)
    {
        ToolTip1.SetToolTip(this.cmbPrimaryLayer, this.cmbPrimaryLayer.Text);
    }

    /// <summary>
    /// Build-out fields come from the secondary layer when method 0 is checked.
    /// </summary>
    public async void cmbSecondaryLayer_SelectedIndexChanged(Object eventSender, EventArgs eventArgs)
    {
        await PopulateBuildComboField();
        ToolTip1.SetToolTip(this.cmbSecondaryLayer, this.cmbSecondaryLayer.Text);
    }

    public async void cmdAllocateDmd_Click(Object eventSender, EventArgs eventArgs)
    {
        // Validation runs before SaveData, which matters because SaveData reads text that is no
        // number as 0.
        if (!IsInputValid())
        {
            return;
        }

        try
        {
            // Settings are saved first so that the processing object, which gets m_oAllocInfo and
            // the same table array, sees the current edits. SaveData's result is not checked.
            this.SaveData();

            CHaAllocProcessing oAllocProcessing = new CHaAllocProcessing(this.m_oAllocInfo);
            oAllocProcessing.m_oTable = this.m_oTable;
            oAllocProcessing.m_sJntFld = GetJntIDFld();
            oAllocProcessing.m_sUsageFld = GetUsageFld();
            // The form is disabled during the awaited run so that no control can change the shared
            // settings or tables.
            this.Enabled = false;

            await oAllocProcessing.Allocate();
        }
        finally
        {
            // The finally block re-enables the form, refreshes the summary button from the updated
            // m_nLastMethod and offers the report, even when Allocate throws.
            this.Enabled = true;
            this.tbar.Items["UsageCalculate"].Enabled = this.m_oAllocInfo.m_nLastMethod >= 0;
            UsageCalculator();
        }
    }

    /// <summary>
    /// Does nothing until an allocation has set m_nLastMethod. The report gets the table chosen by
    /// the stored m_nAllocateBasis, which is why callers run SaveData first to bring that index up
    /// to date with the combo.
    /// </summary>
    private void UsageCalculator()
    {
        if (m_oAllocInfo.m_nLastMethod < 0)
        {
            return;
        }

        var oDmdReport = new frmAddOnAllocateReport();
        oDmdReport.m_oTable = m_oTable[m_oAllocInfo.m_nAllocateBasis];
        bool bTemp = oDmdReport.Init(this.m_oAllocInfo);

        //Modal layer 2 (title bar first time is present)
        if (bTemp)
        {
            oDmdReport.ShowDialog(this);
            // The grids are reloaded from the tables after the modal dialog closes.
            ReadUsageData();
        }
    }

    private void AppendRow()
    {
        // Appends one empty row to the end of the grid for the chosen basis.
        if (cmbAllocationBasis.SelectedIndex == 0)
        {
            spd[0].ActiveSheet.RowCount = spd[0].ActiveSheet.RowCount + 1;
        }
        else
        {
            spd[1].ActiveSheet.RowCount = spd[1].ActiveSheet.RowCount + 1;
        }
    }

    public void cmdClose_Click(Object eventSender, EventArgs eventArgs)
    {
        // Settings and grid rows are saved before Close, which leads to FormClosed releasing the
        // tables. Closing goes ahead even if saving fails.
        this.SaveData();
        Close();
    }

    /// <summary>
    /// Public entry point. It stores the settings object and runs InitData, InitControl and
    /// ReadData in that order, stopping at the first failure. On failure, or when an exception is
    /// logged, it returns false.
    /// </summary>
    public async Task<bool> Init(CHaAllocInfo oAllocInfo)
    {
        bool returnVal = false;

        try
        {
            returnVal = false;
            this.m_oAllocInfo = oAllocInfo;

            bool bInit = this.InitData();
            if (bInit)
            {
                bInit = await this.InitControl();
            }

            if (bInit)
            {
                bInit = await this.UpdateData(false);
            }

            // On failure both tables are reset and cleared, so a later FormClosed finds null
            // slots.
            if (!bInit)
            {
                if (m_oTable[0] != null)
                    m_oTable[0].Reset();
                this.m_oTable[0] = null;
                if (m_oTable[1] != null)
                    m_oTable[1].Reset();
                this.m_oTable[1] = null;
            }

            returnVal = bInit;
        }
        catch (Exception e)
        {
            Trace.WriteLine(e.ToString());
        }

        return returnVal;
    }

    /// <summary>
    /// Checks the two number boxes first and moves focus to the one that fails. It then checks the
    /// layers each method needs: method 0 needs primary and secondary, 1 needs intersected, 2 needs
    /// primary plus meter layer and demand field, and 3 to 6 need a meter layer and demand field.
    /// </summary>
    private bool IsInputValid()
    {
        bool returnValue = false;

        if (!CHaEditingSrv.IsTextInputValid(txtDefaultDuty.Text, false, NorvaTix.HaAllocSrv.Properties.Resources.STR_INVALID_WATER_DUTY, true,
                false, 0, null))
        {
            this.txtDefaultDuty.Focus();
            return returnValue;
        }

        if (!CHaEditingSrv.IsTextInputValid(txtScalingFactor.Text, false, NorvaTix.HaAllocSrv.Properties.Resources.STR_INVALID_SCALING_FACTOR, true,
                false, 0, null))
        {
            this.txtScalingFactor.Focus();
            return returnValue;
        }

        if (this.optDemandSource[0].Checked)
        {
            if (this.cmbPrimaryLayer.Items.Count < 1 || this.cmbPrimaryLayer.SelectedIndex < 0)
            {
                CMsgSrv.SysMsg(NorvaTix.HaAllocSrv.Properties.Resources.STR_NO_PRIMARY_LAYER_HAS_BEEN_SELECTED, CHaMsgInfo.MsgType.Warning,
                    CHaMsgInfo.MsgPlace.MsgBox, Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal);
                return returnValue;
            }

            if (this.cmbSecondaryLayer.Items.Count < 1 || this.cmbSecondaryLayer.SelectedIndex < 0)
            {
                CMsgSrv.SysMsg(NorvaTix.HaAllocSrv.Properties.Resources.STR_NO_SECONDARY_LAYER_HAS_BEEN_SELECTED, CHaMsgInfo.MsgType.Warning,
                    CHaMsgInfo.MsgPlace.MsgBox, Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal);
                return returnValue;
            }
        }
        else if (this.optDemandSource[1].Checked)
        {
            if (this.cmbIntersectedLayer.Items.Count < 1 || this.cmbIntersectedLayer.SelectedIndex < 0)
            {
                CMsgSrv.SysMsg(NorvaTix.HaAllocSrv.Properties.Resources.STR_NO_INTERSECTED_LAYER_HAS_BEEN, CHaMsgInfo.MsgType.Warning,
                    CHaMsgInfo.MsgPlace.MsgBox, Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal);
                return returnValue;
            }
        }
        else
        {
            if (this.optDemandSource[2].Checked)
            {
                if (this.cmbPrimaryLayer.Items.Count < 1 || this.cmbPrimaryLayer.SelectedIndex < 0)
                {
                    CMsgSrv.SysMsg(NorvaTix.HaAllocSrv.Properties.Resources.STR_NO_PRIMARY_LAYER_HAS_BEEN_SELECTED, CHaMsgInfo.MsgType.Warning,
                        CHaMsgInfo.MsgPlace.MsgBox, Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal);
                    return returnValue;
                }
            }

            if (this.cmbMeterLayer.Items.Count < 1 || this.cmbMeterLayer.SelectedIndex < 0)
            {
                CMsgSrv.SysMsg(NorvaTix.HaAllocSrv.Properties.Resources.STR_NO_METER_LAYER_HAS_BEEN_SELECTED, CHaMsgInfo.MsgType.Warning,
                    CHaMsgInfo.MsgPlace.MsgBox, Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal);
                return returnValue;
            }

            if (this.cmbDmdFld.Items.Count < 1 || this.cmbDmdFld.SelectedIndex < 0)
            {
                CMsgSrv.SysMsg(NorvaTix.HaAllocSrv.Properties.Resources.STR_NO_METER_LAYER_HAS_BEEN_SELECTED, CHaMsgInfo.MsgType.Warning,
                    CHaMsgInfo.MsgPlace.MsgBox, Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal);
                return returnValue;
            }
        }

        returnValue = true;
        return returnValue;
    }

    /// <summary>
    /// Scans every feature of the method's source layer and appends to the current basis's table
    /// each non-blank usage value not yet present, then reloads the grids. The secondary polygon
    /// layer serves method 0, the intersected layer method 1, and the meter layer all others.
    /// </summary>
    private async Task ChkUsageType()
    {
        string rRetValue;

        string sUsageFld = GetUsageFld();

        // With no usage field resolved by GetUsageFld there is nothing to read, and the table is
        // left unchanged.
        if (sUsageFld.Length < 1)
        {
            return;
        }

        Map pMap = CHaMapSrv.Instance.GetAoFocusMap();
        if (pMap == null)
        {
            return;
        }

        HnRecord oRec = new HnRecord();
        int nTotal = 0;

        RowCursor pFeatureCursor = null;
        Feature pFeature = null;

        var nMouse = System.Windows.Forms.Cursor.Current;
        FeatureClass pFeatureClass;

        try
        {
            int nMapIndex;
            if (this.optDemandSource[0].Checked)
            {
                nMapIndex = await CHaLayerSrv.GetLayerPathMapIndexEx(pMap, this.cmbSecondaryLayer.Text, 4);
            }
            else if (this.optDemandSource[1].Checked)
            {
                nMapIndex = await CHaLayerSrv.GetLayerPathMapIndexEx(pMap, this.cmbIntersectedLayer.Text, 4);
            }
            else
            {
                nMapIndex = await CHaLayerSrv.GetLayerPathMapIndexEx(pMap, this.cmbMeterLayer.Text, 1);
            }

            if (nMapIndex < 0)
            {
                return;
            }

            pFeatureClass = await CHaLayerSrv.GetFeatureClass((FeatureLayer)pMap.Layers[nMapIndex]);
            var rowCursor = await CHaLayerSrv.TableSearch(pFeatureClass, null, false);

            pFeatureCursor = rowCursor;
            nMouse = System.Windows.Forms.Cursor.Current;
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            this.Enabled = false;

            int nUsageFldIndex = -1;
            // The cursor is read inside QueuedTask.Run, which also fetches the first feature and
            // finds the usage field's position.
            await QueuedTask.Run(() =>
            {
                pFeatureCursor.MoveNext();
                pFeature = (Feature)pFeatureCursor.Current;
                if (pFeature == null)
                    return;
                nUsageFldIndex = pFeature.FindField(sUsageFld);
                if (nUsageFldIndex == -1)
                    return;
            });

            // The feature count sets the progress bar's range and decides whether the scan runs at
            // all.
            int nRecordCount = await CHaLayerSrv.GetCount(pFeatureClass, null);

            nTotal = nRecordCount;


            // A blank record is taken from the table for the chosen basis to act as the append
            // template. If it cannot be created, the method returns, and the finally block still
            // restores the form.
            if (this.cmbAllocationBasis.SelectedIndex == 0)
            {
                if (!this.m_oTable[0].BlankRecord(oRec))
                {
                    return;
                }
            }
            else
            {
                if (!this.m_oTable[1].BlankRecord(oRec))
                {
                    return;
                }
            }

            // Grid edits are saved first so that RecSeek checks against them and the reload at the
            // end does not discard them.
            this.SaveData();

            int nCount = 0;
            if (nTotal > 0)
            {
                CHaProgressBarSrv.Instance.InitProBar(NorvaTix.HaAllocSrv.Properties.Resources.STR_CHECKING_USAGE_TYPE, 0, nTotal, 0, 0,
                    100, null, 1);
                while (pFeature != null)
                {
                    // Blank values are skipped. When RecSeek does not find the value, a record
                    // with only item 1 set is appended. For example, with RES already stored,
                    // features RES, COM and blank append only COM. ReadUsageData later fills the
                    // new row's blank duty with the default.
                    rRetValue = CHaStrHandle.StrTrim(pFeature[nUsageFldIndex]);
                    if (rRetValue.Length > 0)
                    {
                        if (this.cmbAllocationBasis.SelectedIndex == 0)
                        {
                            if (!this.m_oTable[0].RecSeek(rRetValue, 1))
                            {
                                oRec.Item(1).Value = rRetValue;
                                m_oTable[0].AppendRecord(oRec, true, true);
                            }
                        }
                        else
                        {
                            if (!m_oTable[1].RecSeek(rRetValue, 1))
                            {
                                oRec.Item(1).Value = rRetValue;
                                m_oTable[1].AppendRecord(oRec, true, true);
                            }
                        }
                    }

                    // Moves the cursor on QueuedTask. The loop ends when Current comes back null.
                    await QueuedTask.Run(() =>
                    {
                        pFeatureCursor.MoveNext();
                        pFeature = (Feature)pFeatureCursor.Current;
                    });

                    nCount = nCount + 1;

                    CHaProgressBarSrv.Instance.StepProBar(nCount);
                }
            }

            this.ReadUsageData();
        }
        catch
        {
        }
        finally
        {
            // Always disposes the cursor, ends the progress bar if one was started, re-enables the
            // form and restores the cursor shape.
            if (pFeatureCursor != null)
                pFeatureCursor.Dispose();
            oRec = null;

            if (nTotal > 0)
            {
                CHaProgressBarSrv.Instance.ResetProBar();
            }

            this.Enabled = true;
            System.Windows.Forms.Cursor.Current = nMouse;
        }
    }

    /// <summary>
    /// Works on the grid for the chosen basis. With a block selected, it removes the first range's
    /// rows; a RowCount of -1 marks a range covering all rows, so every row is removed. Otherwise
    /// only the active row goes.
    /// </summary>
    private void DeleteRow()
    {
        FarPoint.Win.Spread.FpSpread t = this.spd[this.cmbAllocationBasis.SelectedIndex];
        if (t.ActiveSheet.IsBlockSelected)
        {
            FarPoint.Win.Spread.Model.CellRange oCellRange = t.ActiveSheet.GetSelection(0);
            if (oCellRange is not null && oCellRange.RowCount >= 1)
            {
                t.ActiveSheet.Rows.Remove(oCellRange.Row, oCellRange.RowCount);
            }
            else if (oCellRange is not null && oCellRange.RowCount == -1)
            {
                t.ActiveSheet.RowCount = 0;
            }
        }
        else if (t.ActiveSheet.ActiveRow is not null)
        {
            t.ActiveSheet.Rows.Remove(t.ActiveSheet.ActiveRow.Index, 1);
        }
    }

    private void SaveUsage()
    {
        ExportUsageFile();
    }

    private void LoadUsage()
    {
        ImportUsageFile();
    }

    /// <summary>
    /// Inserts an empty row above the active row, or appends one when no row is active.
    /// </summary>
    private void InsertRow()
    {
        FarPoint.Win.Spread.FpSpread t = this.spd[this.cmbAllocationBasis.SelectedIndex];
        if (t.ActiveSheet.ActiveRow is null)
        {
            t.ActiveSheet.RowCount++;
        }
        else
        {
            t.ActiveSheet.Rows.Add(t.ActiveSheet.ActiveRow.Index, 1);
        }
    }

    /// <summary>
    /// Asks again until the text passes validation. Empty input cancels with a message. The number
    /// becomes the grid's row count, so "25" gives exactly 25 rows and rows past that are dropped.
    /// </summary>
    private void SetSpdRow()
    {
        CHaStrHandle oStrHandle = new CHaStrHandle();
        string sRetVal;
        do
        {
            sRetVal = Interaction.InputBox(NorvaTix.HaAllocSrv.Properties.Resources.STR_PLEASE_SPECIFY_AN_INTEGER_NUMBER,
                NorvaTix.HaAllocSrv.Properties.Resources.STR_SET_ROW, " ");
            if (sRetVal.Length < 1)
            {
                CMsgSrv.SysMsg("*Cancel*", CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.MainMsgBar,
                    Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal);
                return;
            }
        } while (!CHaEditingSrv.IsTextInputValid(sRetVal.Trim(), false, NorvaTix.HaAllocSrv.Properties.Resources.STR_INVALID_ROW_NUMBER, true,
                     false, 0, null));

        if (cmbAllocationBasis.SelectedIndex == 0)
        {
            spd[0].ActiveSheet.RowCount = oStrHandle.Str2Lng(sRetVal);
        }
        else
        {
            spd[1].ActiveSheet.RowCount = oStrHandle.Str2Lng(sRetVal);
        }
    }

    /// <summary>
    /// Shared by both distance buttons. The user drags a rectangle, and the distance is the mean of
    /// its width and height; a 200 by 100 box gives 150. The sender's Name decides which text box
    /// receives the value.
    /// </summary>
    public void cmdDistance_Click(Object eventSender, EventArgs eventArgs)
    {
        ArcGIS.Core.Geometry.Geometry pGeo;
        double rDistance;

        CHaWinAPI oWinAPI = new CHaWinAPI();
        try
        {
            CMsgSrv.SysMsg(NorvaTix.HaAllocSrv.Properties.Resources.STR_PLEASE_SPECIFY_THE_DISTANCE_BY, CHaMsgInfo.MsgType.Error,
                CHaMsgInfo.MsgPlace.MainMsgBar, Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal);

            pGeo = CHaMapSelection.GetHotSelectObject(GlobalEnum.HotSelMode.RECTANGLE_SEL, base.Handle);

            if (pGeo != null && !pGeo.IsEmpty)
            {
                rDistance = (pGeo.Extent.Width + pGeo.Extent.Height) / 2;
                Control oCtl = (Control)eventSender;
                if (oCtl.Name.Equals("cmdDistance"))
                {
                    this.txtDistance.Text = rDistance.ToString();
                }
                else if (oCtl.Name.Equals("cmdLatreralDistance"))
                {
                    this.txtLateralDistance.Text = rDistance.ToString();
                }
            }
        }
        catch (Exception e)
        {
            CMsgSrv.SysMsg(e.ToString(), CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.MainMsgBar,
                Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal);
            // After an error the window is enabled again through the Windows API.
            oWinAPI.EnableAWindow(base.Handle, true);
        }
    }

    public void cmdNewJntField_Click(Object eventSender, EventArgs eventArgs)
    {
        // True selects the junction linkage field. The pipe version below passes false with the
        // pipe combo.
        mdlHaAllocSrv.CreateNewLinkageFld(true, this.cmbMeterLayer.Text, this.cmbJntFld);
    }

    public void cmdNewPipeField_Click(Object eventSender, EventArgs eventArgs)
    {
        mdlHaAllocSrv.CreateNewLinkageFld(false, this.cmbMeterLayer.Text, this.cmbPipeFld);
    }

    public void cmdOptions_Click(Object eventSender, EventArgs eventArgs)
    {
        frmAddAllocatorOptions oOptDlg = new frmAddAllocatorOptions();
        bool bTemp = oOptDlg.Init(this.m_oAllocInfo);

        //MODAL for 3rd window - help does not work.
        if (bTemp)
        {
            oOptDlg.ShowDialog(this);
        }

        // The settings are marked dirty even when Init failed and no dialog was shown.
        this.m_oAllocInfo.m_bDirty = true;
    }

    public void cmdPurgeJntIDs_Click(Object eventSender, EventArgs eventArgs)
    {
        // True works on junction IDs and false, in the pipe handler, on pipe IDs, both on the
        // chosen meter layer.
        mdlHaAllocSrv.PurgeFldIDs(true, this.cmbMeterLayer.Text, this.cmbJntFld);
    }

    public void cmdPurgePipeIDs_Click(Object eventSender, EventArgs eventArgs)
    {
        mdlHaAllocSrv.PurgeFldIDs(false, this.cmbMeterLayer.Text, this.cmbPipeFld);
    }

    /// <summary>
    /// Resets both tables and clears their slots so that nothing keeps them open after the form
    /// closes.
    /// </summary>
    private void frmAddOnAllocate_FormClosed(Object eventSender, FormClosedEventArgs eventArgs)
    {
        try
        {
            if (this.m_oTable[0] != null)
                m_oTable[0].Reset();
            this.m_oTable[0] = null;
            if (this.m_oTable[1] != null)
                m_oTable[1].Reset();
            this.m_oTable[1] = null;
        }
        catch (Exception e)
        {
            Trace.WriteLine(e.ToString());
        }
    }

    private bool IsFieldValid(string sField)
    {
        return true;
    }

    /// <summary>
    /// Fires for both the button losing and the button gaining the check, and acts only on the
    /// checked one. By method: the meter frame serves 2 to 6, primary 0 and 2, secondary 0,
    /// intersected 1, build-out and population 0 and 1, pipe assignment 4, node domain and meter
    /// assignment 4 and 6.
    /// </summary>
    public async void optDemandSource_CheckedChanged(Object eventSender, EventArgs eventArgs)
    {
        RadioButton t = (RadioButton)eventSender;
        if (t.Checked)
        {
            // IndexOf needs the list that InitControl builds before it first checks a button.
            int nIndex = optDemandSource.IndexOf(t);

            this.frmMeter.Enabled = (nIndex == 2 || nIndex == 3 || nIndex == 4 || nIndex == 5 || nIndex == 6);

            this.lblDmdFld.Enabled = (nIndex == 2 || nIndex == 3 || nIndex == 4 || nIndex == 5 || nIndex == 6);
            this.cmbDmdFld.Enabled = (nIndex == 2 || nIndex == 3 || nIndex == 4 || nIndex == 5 || nIndex == 6);

            this.lblUsageFld.Enabled = (nIndex == 2 || nIndex == 3 || nIndex == 4 || nIndex == 5 || nIndex == 6);
            this.cmbUsageFld.Enabled = (nIndex == 2 || nIndex == 3 || nIndex == 4 || nIndex == 5 || nIndex == 6);

            this.lblMeterLayer.Enabled = (nIndex == 2 || nIndex == 3 || nIndex == 4 || nIndex == 5 || nIndex == 6);
            this.cmbMeterLayer.Enabled = (nIndex == 2 || nIndex == 3 || nIndex == 4 || nIndex == 5 || nIndex == 6);

            CheckLinakgeFld(nIndex);

            //Polygon layer combo box
            this.lblPrimaryLayer.Enabled = (nIndex == 0 || nIndex == 2);
            this.cmbPrimaryLayer.Enabled = (nIndex == 0 || nIndex == 2);

            this.lblSecondaryLayer.Enabled = (nIndex == 0);
            this.cmbSecondaryLayer.Enabled = (nIndex == 0);

            this.lblIntersectedLayer.Enabled = (nIndex == 1);
            this.cmbIntersectedLayer.Enabled = (nIndex == 1);

            //Build-out field combobox setting
            this.lblBuildoutFld.Enabled = (nIndex == 0 || nIndex == 1);
            this.cmbBuildoutFld.Enabled = (nIndex == 0 || nIndex == 1);

            this.lblPopulation.Enabled = (nIndex == 0 || nIndex == 1);
            this.cmbPopulation.Enabled = (nIndex == 0 || nIndex == 1);

            //Meter-Pipe assignment frame
            this.frmMeterPipeAssignment.Enabled = (nIndex == 4);
            this.optMeterPipeAssignmentSpatial.Enabled = (nIndex == 4);
            // The spatial option is always hidden, so only the local option can be seen.
            this.optMeterPipeAssignmentSpatial.Visible = false;

            this.optMeterPipeAssignmentLocal.Enabled = (nIndex == 4);
            this.lblSearchDistance.Enabled = (nIndex == 4);
            this.txtDistance.Enabled = (nIndex == 4);
            this.cmdDistance.Enabled = (nIndex == 4);
            this.chkConsiderLateral.Enabled =  (nIndex == 4);
            // Lateral controls need both method 4 and a ticked lateral box.
            // chkConsiderLateral_CheckedChanged looks only at the box.
            this.cmbLateralLayer.Enabled = chkConsiderLateral.Enabled && chkConsiderLateral.Checked;
            this.txtLateralDistance.Enabled = chkConsiderLateral.Enabled && chkConsiderLateral.Checked;
            this.cmdLatreralDistance.Enabled = chkConsiderLateral.Enabled && chkConsiderLateral.Checked;

            //Domain
            if (nIndex == 3 || nIndex == 4)
            {
                // HasDomainEx gets true for method 3 and false for method 4, and the box caption
                // switches between junctions and pipes to match.
                this.chkDomain.Enabled =
                    CHaFacilityDomainSrv.Instance.HasDomainEx(nIndex ==
                                                              3);
                if (nIndex == 4)
                {
                    this.chkDomain.Text = NorvaTix.HaAllocSrv.Properties.Resources.STR_APPLY_TO_PIPES_IN_DOMAIN;
                }
                else
                {
                    this.chkDomain.Text = NorvaTix.HaAllocSrv.Properties.Resources.STR_APPLY_TO_JUNCTIONS_IN_DOMAIN;
                }
            }
            else if (nIndex == 0)
            {
                this.chkDomain.Enabled = CHaFacilityDomainSrv.Instance.HasDomainEx(true);
            }
            else
            {
                this.chkDomain.Enabled = false;
            }

            if (nIndex == 4 || nIndex == 6)
            {
                this.chkNodeDomain.Enabled = CHaFacilityDomainSrv.Instance.HasDomainEx(true);
            }
            else
            {
                this.chkNodeDomain.Enabled = false;
            }

            this.lblMeterAssign.Enabled = nIndex == 4 || nIndex == 6;
            this.cmbMeterAssign.Enabled = nIndex == 4 || nIndex == 6;

            //Image
            this.imgMethod.Image = ImgLstMethod.Images[nIndex];
            // The lists are rebuilt only for methods 0 and 1; for others the call returns at once.
            await this.ResetCmbBuildoutFld(nIndex + 1 - 1);
        }
    }

    /// <summary>
    /// Fills build-out and population with the numeric fields of the secondary layer (method 0) or
    /// the intersected layer (method 1). For example, fields POP (integer), NAME (string) and AREA
    /// (double) give ["", POP, AREA], with the blank entry selected.
    /// </summary>
    private async Task ResetCmbBuildoutFld(int nMethod)
    {
        if (nMethod != 0 && nMethod != 1)
        {
            return;
        }

        // For methods 0 and 1 the lists are cleared before the checks, so an early return leaves
        // them empty.
        this.cmbBuildoutFld.Items.Clear();
        this.cmbPopulation.Items.Clear();

        string sFile;
        if (nMethod == 0)
        {
            if (this.cmbSecondaryLayer.SelectedIndex < 0)
            {
                return;
            }

            sFile = ((this.cmbSecondaryLayer.SelectedItem == null) ? "" : this.cmbSecondaryLayer.SelectedItem.ToString());
        }
        else
        {
            if (this.cmbIntersectedLayer.SelectedIndex < 0)
            {
                return;
            }

            sFile = ((this.cmbIntersectedLayer.SelectedItem == null)
                ? ""
                : this.cmbIntersectedLayer.SelectedItem.ToString());
        }

        if (sFile.Length < 1)
        {
            return;
        }

        Map pMap = CHaMapSrv.Instance.GetAoFocusMap();
        if (pMap == null)
        {
            return;
        }

        int nMapIndex = await CHaLayerSrv.GetLayerPathMapIndexEx(pMap, sFile, 4);
        if (nMapIndex < 0)
        {
            return;
        }

        FeatureClass pFeatureClass = null;
        FeatureClassDefinition pDefinition = null;
        System.Collections.Generic.IReadOnlyList<ArcGIS.Core.Data.Field> pFields = null;

        // The feature class and its field definitions are read inside QueuedTask.Run, and the
        // combos are filled after it returns.
        await QueuedTask.Run(async () =>
        {
            var pFeatureLayer = (FeatureLayer)pMap.Layers[nMapIndex];
            pFeatureClass = await CHaLayerSrv.GetFeatureClass(pFeatureLayer);

            pDefinition = pFeatureClass.GetDefinition();
            pFields = pDefinition.GetFields();
        });

        if (pFields != null)
        {
            ArcGIS.Core.Data.FieldType eType;
            this.cmbBuildoutFld.Items.Add("");
            this.cmbPopulation.Items.Add("");

            for (int i = 0; i <= pFields.Count - 1; i++)
            {
                eType = pFields[i].FieldType;

                if (eType == FieldType.Double || eType == FieldType.Single || eType == FieldType.Integer ||
                    eType == FieldType.SmallInteger)
                {
                    this.cmbBuildoutFld.Items.Add(pFields[i].Name);
                    this.cmbPopulation.Items.Add(pFields[i].Name);
                }
            }

            if (this.cmbBuildoutFld.Items.Count > 0)
            {
                this.cmbBuildoutFld.SelectedIndex = 0;
            }

            if (this.cmbPopulation.Items.Count > 0)
            {
                this.cmbPopulation.SelectedIndex = 0;
            }
        }
    }

    /// <summary>
    /// Enables the junction ID controls for methods 2, 3 and 5 and the pipe ID controls for 4 and
    /// 6. Methods 0 and 1 disable both.
    /// </summary>
    private void CheckLinakgeFld(int Index)
    {
        this.lblJntFld.Enabled = (Index == 2 || Index == 3 || Index == 5);
        this.cmbJntFld.Enabled = (Index == 2 || Index == 3 || Index == 5);
        this.cmdNewJntField.Enabled = (Index == 2 || Index == 3 || Index == 5);
        this.cmdPurgeJntIDs.Enabled = (Index == 2 || Index == 3 || Index == 5);

        this.lblPipeFld.Enabled = (Index == 4 || Index == 6);
        this.cmbPipeFld.Enabled = (Index == 4 || Index == 6);
        this.cmdNewPipeField.Enabled = (Index == 4 || Index == 6);
        this.cmdPurgePipeIDs.Enabled = (Index == 4 || Index == 6);
    }

    /// <summary>
    /// Writes each row of the grid for the chosen basis as one line of tab-joined cell texts,
    /// including empty rows and hidden column 4. For example, a row RES, 1.5, Demand2, Homes, blank
    /// becomes "RES\t1.5\tDemand2\tHomes\t".
    /// </summary>
    private void ExportUsageFile()
    {
        int hFile;
        string filename, filter;
        string sFilename = "";

        try
        {
            filter = "Usage Type File(*.wdf) |*.wdf";

            // Returns without writing when no file name is chosen. Errors while writing are only
            // traced.
            if (!ZentaRio.Common.HxDll.Hx_UtilAskFilename(2, ref sFilename, NorvaTix.HaAllocSrv.Properties.Resources.STR_SELECT_USAGE_DATA_FILE, "wdf",
                    filter, 1, this.Handle))
            {
                return;
            }

            filename = sFilename;

            hFile = Microsoft.VisualBasic.FileSystem.FreeFile();
            Microsoft.VisualBasic.FileSystem.FileOpen(hFile, filename, Microsoft.VisualBasic.OpenMode.Output,
                Microsoft.VisualBasic.OpenAccess.Default, Microsoft.VisualBasic.OpenShare.Default, -1);

            for (int i = 0; i < this.spd[this.cmbAllocationBasis.SelectedIndex].ActiveSheet.RowCount; i++)
            {
                string sContent;
                int k;

                FarPoint.Win.Spread.FpSpread oSpread = this.spd[this.cmbAllocationBasis.SelectedIndex];
                sContent = oSpread.ActiveSheet.Cells[i, 0].Text;
                for (k = 1; k < oSpread.ActiveSheet.ColumnCount; k++)
                {
                    sContent = sContent + "\t" + oSpread.ActiveSheet.Cells[i, k].Text;
                }

                Microsoft.VisualBasic.FileSystem.PrintLine(hFile, sContent);
            }

            Microsoft.VisualBasic.FileSystem.FileClose(hFile);
        }
        catch (Exception ex)
        {
            Trace.WriteLine(ex.ToString());
        }
    }

    /// <summary>
    /// Reads a file laid out by ExportUsageFile into the grid for the chosen basis, one non-empty
    /// line per row. The tab tokens fill the columns left to right, so "RES\t2\tDemand1\tHomes\t0"
    /// fills all five cells.
    /// </summary>
    private void ImportUsageFile()
    {
        int hFile;
        string filename, filter;
        string sFilename = "";

        string sType = "";

        filter = "Usage Type File(*.wdf) |*.wdf";
        if (!ZentaRio.Common.HxDll.Hx_UtilAskFilename(1, ref sFilename, NorvaTix.HaAllocSrv.Properties.Resources.STR_SELECT_USAGE_DATA_FILE, "wdf",
                filter, 1, this.Handle))
        {
            return;
        }

        filename = sFilename;

        int nRow;
        CHaStrHandle oStrHandle = new CHaStrHandle();
        FarPoint.Win.Spread.FpSpread oSpread;

        if (this.cmbAllocationBasis.SelectedIndex == 0)
        {
            oSpread = this.spd[0];
        }
        else
        {
            oSpread = this.spd[1];
        }

        // The grid is first opened up to 500 rows, then cut back to the number of rows read. Blank
        // lines add no row.
        oSpread.ActiveSheet.RowCount = 500;
        nRow = 0;

        hFile = Microsoft.VisualBasic.FileSystem.FreeFile();
        Microsoft.VisualBasic.FileSystem.FileOpen(hFile, filename, Microsoft.VisualBasic.OpenMode.Input,
            Microsoft.VisualBasic.OpenAccess.Default, Microsoft.VisualBasic.OpenShare.Default, -1);

        while (!Microsoft.VisualBasic.FileSystem.EOF(hFile))
        {
            sType = Microsoft.VisualBasic.FileSystem.LineInput(hFile);
            if (sType.Length > 0)
            {
                for (int i = 0; i < oSpread.ActiveSheet.ColumnCount; i++)
                {
                    oSpread.ActiveSheet.Cells[nRow, i].Text = oStrHandle.GetFirstToken(sType, "\t");
                    sType = oStrHandle.AfterFirstToken(sType, "\t");
                }

                nRow = nRow + 1;
            }
        }

        Microsoft.VisualBasic.FileSystem.FileClose(hFile);

        oSpread.ActiveSheet.RowCount = nRow;
    }

    /// <summary>
    /// Method 1 looks up the junction field registered for the intersected layer; every other
    /// method uses the primary layer.
    /// </summary>
    private string GetJntIDFld()
    {
        string sJntFld;

        if (this.optDemandSource[1].Checked)
        {
            sJntFld =
                mdlHaAllocSrv.GetRegPolyJntFld(this.cmbIntersectedLayer.SelectedItem == null
                    ? ""
                    : this.cmbIntersectedLayer.SelectedItem.ToString());
        }
        else
        {
            sJntFld =
                mdlHaAllocSrv.GetRegPolyJntFld(cmbPrimaryLayer.SelectedItem == null
                    ? ""
                    : this.cmbPrimaryLayer.SelectedItem.ToString());
        }

        return sJntFld;
    }

    /// <summary>
    /// Returns an empty string when the relevant combo has no items. Methods 0 and 1 take the
    /// registered field of their polygon layer, and the others use the selected meter usage field.
    /// </summary>
    private string GetUsageFld()
    {
        string sUsageFld = "";

        if (this.optDemandSource[0].Checked)
        {
            if (this.cmbSecondaryLayer.Items.Count > 0)
            {
                sUsageFld =
                    mdlHaAllocSrv.GetRegPolyUsageFld(cmbSecondaryLayer.SelectedItem == null
                        ? ""
                        : this.cmbSecondaryLayer.SelectedItem.ToString());
            }
        }
        else if (this.optDemandSource[1].Checked)
        {
            if (this.cmbIntersectedLayer.Items.Count > 0)
            {
                sUsageFld = mdlHaAllocSrv.GetRegPolyUsageFld(cmbIntersectedLayer.SelectedItem == null
                    ? ""
                    : this.cmbIntersectedLayer.SelectedItem.ToString());
            }
        }
        else
        {
            if (this.cmbUsageFld.Items.Count > 0)
            {
                sUsageFld = this.cmbUsageFld.SelectedItem == null ? "" : this.cmbUsageFld.SelectedItem.ToString();
            }
        }

        return sUsageFld;
    }

    public void ssTab_SelectedIndexChanged(Object eventSender, EventArgs eventArgs)
    {
    }

    public async void tBar_ButtonClick(Object eventSender, EventArgs eventArgs)
    {
        // Dispatches by item Name. The separators are wired too, but their names match no case and
        // do nothing.
        ToolStripItem oTbtn = (ToolStripItem)eventSender;
        await DoTask(oTbtn.Name);
    }

    /// <summary>
    /// Case labels must match the Name values the designer gives the toolbar items; any other name
    /// is ignored.
    /// </summary>
    private async Task DoTask(string sTask)
    {
        switch (sTask)
        {
            case "Append":
            {
                AppendRow();
                break;
            }
            case "Insert":
            {
                InsertRow();
                break;
            }
            case "SetRow":
            {
                SetSpdRow();
                break;
            }
            case "Delete":
            {
                DeleteRow();
                break;
            }
            case "BlockEdit":
            {
                this.BlockEditing();
                break;
            }
            case "Ascending":
            {
                //Ascending
                FpSpreadWrap.SortSpread(this.spd[this.cmbAllocationBasis.SelectedIndex], true);
                break;
            }
            case "Descending":
            {
                //Descending
                FpSpreadWrap.SortSpread(this.spd[this.cmbAllocationBasis.SelectedIndex], false);
                break;
            }
            case "LoadButton":
            {
                LoadUsage();
                break;
            }
            case "Save":
            {
                SaveUsage();
                break;
            }
            case "CheckUT":
            {
                await ChkUsageType();
                break;
            }
            case "UsageCalculate":
            {
                //Usage Summary
                this.SaveData();
                this.UsageCalculator();
                break;
            }
            case "EditPattern":
            {
                EditPatternCurve();
                break;
            }
        }
    }

    /// <summary>
    /// Opens the pattern selector. If the pattern grid's active cell is in column 2, that cell's
    /// first comma token seeds the dialog and later receives the choice. The pattern column's list
    /// is rebuilt afterwards, and the default pattern combo is refreshed with its previous choice
    /// restored.
    /// </summary>
    public void EditPatternCurve()
    {
        string sStartID = "";

        System.Text.StringBuilder pStr = new System.Text.StringBuilder(100);

        CHaStrHandle oStrHandle = new CHaStrHandle();

        bool newID = false;

        FarPoint.Win.Spread.FpSpread oSpread = this.spd[1];

        if (oSpread.ActiveSheet.ActiveColumnIndex == 2 && oSpread.ActiveSheet.ActiveRowIndex >= 0)
        {
            sStartID = oStrHandle.GetFirstToken(CHaStrHandle.StrTrim(oSpread.ActiveSheet.ActiveCell.Text), ",");
            newID = true;
        }

        pStr = pStr.Append(sStartID);

        // The default pattern's first token is kept so it can be selected again after the combo is
        // refreshed below.
        string selectid = oStrHandle.GetFirstToken(this.cmbDefaultDmdFld1.Text, ",");
        bool bResult =
            ZentaRio.Common.HxDll.Hx_RunSelectID(this.Handle, 101, false, pStr);

        // The list is rebuilt whether or not the dialog succeeded, so the column offers the
        // pattern table's current entries.
        string types = "\t" + CHaEditingSrv.GetTableComboStr(GlobalEnum.TableInfo.TableInfoPattern);
        FarPoint.Win.Spread.FpSpread oSpread0 = this.spd[1];
        FarPoint.Win.Spread.CellType.ComboBoxCellType oComboType =
            new FarPoint.Win.Spread.CellType.ComboBoxCellType();
        oComboType.Items = types.Split('\t');
        oComboType.EditorValue = FarPoint.Win.Spread.CellType.EditorValue.String;
        oSpread0.ActiveSheet.Columns[2].CellType = oComboType;
        if (bResult)
        {
            sStartID = pStr.ToString();
            if (newID)
            {
                oSpread = this.spd[1];
                if (sStartID.Length > 0)
                {
                    // The cell starts at 0, the blank entry. A match on first comma tokens,
                    // ignoring case, replaces it with that item's index.
                    oSpread.ActiveSheet.ActiveCell.Value = 0;
                    FarPoint.Win.Spread.CellType.ComboBoxCellType oCell =
                        (FarPoint.Win.Spread.CellType.ComboBoxCellType)oSpread.ActiveSheet.Columns[oSpread.ActiveSheet.ActiveColumnIndex]
                            .CellType;
                    if (sStartID.Length > 0 && oCell.Items.Length > 0)
                    {
                        for (short i = 0; i < oCell.Items.Length; i++)
                        {
                            if (sStartID.ToUpper() == oStrHandle.GetFirstToken(oCell.Items[i], ",")
                                    .ToUpper())
                            {
                                oSpread.ActiveSheet.ActiveCell.Value = i;
                                break;
                            }
                        }
                    }
                }
            }
        }

        CHaDataCombo oCmbWrap = new CHaDataCombo();
        oCmbWrap.Init(cmbDefaultDmdFld1, 61, false, true, true);

        CHaControl oControlWrap = new CHaControl();
        oControlWrap.SelectComboItem(cmbDefaultDmdFld1, selectid, 0);
    }

    /// <summary>
    /// Runs only when a block is selected. It passes the first range's starting column and its row
    /// span; rows 3 to 7 give Row 3 and RowCount 5, so the end is 3+5-1=7.
    /// </summary>
    private void BlockEditing()
    {
        int index = this.cmbAllocationBasis.SelectedIndex;
        FarPoint.Win.Spread.FpSpread oSpread = this.spd[index];

        if (oSpread.ActiveSheet.IsBlockSelected)
        {
            FarPoint.Win.Spread.Model.CellRange oCellRange = oSpread.ActiveSheet.GetSelection(0);
            if (oCellRange is not null && oCellRange.RowCount >= 1)
            {
                FpSpreadWrap.BlockEdit(oSpread, oCellRange.Column, oCellRange.Row,
                    oCellRange.Row + oCellRange.RowCount - 1, false);
            }
        }
    }

    /// <summary>
    /// Resets the scaling text, then refills each grid from its table. Records whose item 1 is
    /// blank are skipped, and each grid is then trimmed to the rows it received. A null table
    /// throws and the catch returns false, possibly leaving grids partly filled.
    /// </summary>
    private bool ReadUsageData()
    {
        bool returnValue = false;
        int nRow;
        HnRecord oRec = new HnRecord();

        CHaStrHandle oStrHandle = new CHaStrHandle();

        returnValue = false;

        try
        {
            nRow = 0;
            this.txtScalingFactor.Text = m_oAllocInfo.m_rScaleFactor.ToString();
            for (int t = 0; t <= 1; t++)
            {
                nRow = 0;
                if (this.m_oTable[t].RecTop(1))
                {
                    do
                    {
                        if (this.m_oTable[t].FetchRecord(oRec, true))
                        {
                            if (CHaStrHandle.StrTrim(oRec.Item(1).Value).Length > 0)
                            {
                                nRow = nRow + 1;
                                FarPoint.Win.Spread.FpSpread oSpread = this.spd[t];
                                // A grid grows 500 rows at a time. On the first record, nRow 1 and
                                // RowCount 0 give 0 < 2, so 500 rows are added.
                                if (oSpread.ActiveSheet.RowCount < nRow + 1)
                                    oSpread.ActiveSheet.RowCount =
                                        oSpread.ActiveSheet.RowCount + 500;

                                oSpread.ActiveSheet.Cells[nRow - 1, 0].Text = CHaStrHandle.StrTrim(oRec.Item(1).Value);
                                // A blank duty shows the default duty when that is above zero,
                                // otherwise "1". With a default of "0", the cell shows 1.
                                if (oRec.Item(3).m_bBlank)
                                {
                                    oSpread.ActiveSheet.Cells[nRow - 1, 1].Text =
                                        (oStrHandle.Str2Dbl(this.txtDefaultDuty.Text) > 0)
                                            ? this.txtDefaultDuty.Text
                                            : 1.ToString();
                                }
                                else
                                {
                                    oSpread.ActiveSheet.Cells[nRow - 1, 1].Text =
                                        CHaStrHandle.StrTrim(oRec.Item(3).Value);
                                }

                                //: curve
                                string sType = CHaStrHandle.StrTrim(oRec.Item(4).Value);
                                // Column 2 holds a combo index. The stored name is matched against
                                // the items ignoring case, and index 0 is used when nothing
                                // matches.
                                oSpread.ActiveSheet.Cells[nRow - 1, 2].Value = 0;
                                FarPoint.Win.Spread.CellType.ComboBoxCellType oComboType =
                                    (FarPoint.Win.Spread.CellType.ComboBoxCellType)oSpread.ActiveSheet.Columns[2].CellType;
                                if (sType.Length > 0 && oComboType.Items.Length > 0)
                                {
                                    for (short i = 0; i < oComboType.Items.Length; i++)
                                    {
                                        if (sType.ToUpper() == oComboType.Items[i].ToUpper())
                                        {
                                            oSpread.ActiveSheet.Cells[nRow - 1, 2].Value = i;
                                            break;
                                        }
                                    }
                                }

                                oSpread.ActiveSheet.Cells[nRow - 1, 3].Text = CHaStrHandle.StrTrim(oRec.Item(2).Value);
                                oSpread.ActiveSheet.Cells[nRow - 1, 4].Text = Convert.ToString(oRec.Item(5).Value);
                            }
                        }
                    } while (this.m_oTable[t].RecSkip(1));
                }

                // Trims any leftover rows so the grid holds exactly the records read.
                this.spd[t].ActiveSheet.RowCount = nRow;
            }

            returnValue = true;
        }
        catch (Exception e)
        {
            Trace.WriteLine(e.ToString());
        }

        return returnValue;
    }

    public void frmAddOnAllocate_KeyUp(object eventSender, KeyEventArgs eventArgs)
    {
        // The form's KeyPreview lets F1 reach this handler from any child control, and each tab
        // opens its own help topic.
        if ((eventArgs.KeyCode == Keys.F1))
        {
            if (this.ssTab.SelectedIndex == 0)
            {
                ZentaRio.Common.HxDll.Hx_RunHelp(this.Handle, 15, 5400);
            }
            else
            {
                ZentaRio.Common.HxDll.Hx_RunHelp(this.Handle, 15, 5401);
            }
        }
    }

    /// <summary>
    /// Moving up lowers the bar's Value, so OldValue &gt; NewValue adds one. Each Scroll event
    /// changes the factor by exactly 1: "1.5" moving up becomes "2.5". Text that is not a number
    /// starts from the same Str2Dbl reading.
    /// </summary>
    private void vScrollScalingFactor_Scroll(object sender, ScrollEventArgs e)
    {
        if (e.OldValue == e.NewValue)
        {
            return;
        }

        bool increment = e.OldValue > e.NewValue;

        double gf = new CHaStrHandle().Str2Dbl(this.txtScalingFactor.Text);

        if (increment)
        {
            gf++;
        }
        else
        {
            gf--;
        }

        this.txtScalingFactor.Text = gf.ToString();
    }

    /// <summary>
    /// The lateral controls follow only the box here. Switching methods also requires method 4
    /// before they are enabled.
    /// </summary>
    private void chkConsiderLateral_CheckedChanged(object sender, EventArgs e)
    {
        cmbLateralLayer.Enabled = chkConsiderLateral.Checked;
        txtLateralDistance.Enabled = chkConsiderLateral.Checked;
        cmdLatreralDistance.Enabled = chkConsiderLateral.Checked;
    }
}
