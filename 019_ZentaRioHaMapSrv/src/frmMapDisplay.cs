/*
 * Edits how a map display colours and sizes network elements by the value of one field, keeps the
 * edits in memory per element type, and writes them to a map display settings file. Init runs
 * InitControl, points m_RenderSetting and m_DataBag either at freshly loaded file contents (when
 * m_sID is set) or at the renderer's and the shared data service's own arrays, then calls ReadData
 * to fill the controls. Selecting an element type, data source or field repopulates the field
 * combo (ResetFields) and rebuilds the class-break grid (ReorderBreaker), which reads stored
 * breakers or computes new ones from table or geodatabase values. SaveData copies the grid and
 * options back into the data bag, the render setting and the renderer, and cmdSave_Click writes
 * them to disk. The m_bBeingInit and m_bResetField flags stop control events from rebuilding the
 * grid while the code itself is changing controls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows.Forms;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.Common.Core.Classes;
using Obvebex.DataAccess;
using Obvebex.HaTools;
using ZentaRio.Common;
using ZentaRio.HaServices;
using ZentaRio.HaMapSrv.Controls;

namespace ZentaRio.HaMapSrv
{
    [Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public partial class frmMapDisplay : System.Windows.Forms.Form
    {
        //
        // Map Display Form. This form must follow the approach: Read, Working, Write
        //

        // Members
        private CHaSrvRenderer m_Renderer;
        /// <summary>
        /// Label placement choices and vertical offset, loaded from the render setting by
        /// LoadSetting, changed by cmdPlacement_Click's dialogs and written back by SaveData; they
        /// live only here between those calls.
        /// </summary>
        private int m_nLinePlaceOption;
        private int m_nPointPlaceOption;
        private double m_nYOffSet;
        /// <summary>
        /// True while settings are being pushed into controls; optDataSource_CheckedChanged,
        /// optElmType_CheckedChanged, cmbField_SelectedIndexChanged and
        /// chkDomainOnly_CheckedChanged check it and return early, so loading a setting does not
        /// rebuild the grid or reload fields midway.
        /// </summary>
        private bool m_bBeingInit;
        /// <summary>
        /// True only while ResetFields clears and refills a field combo, so the combo's
        /// SelectedIndexChanged events during that refill do not rebuild the grid; the finally
        /// blocks clear it even after an exception.
        /// </summary>
        private bool m_bResetField;
        /// <summary>
        /// Text symbol for labels. ReadData takes it from the layer of the current element type or
        /// builds a default, and cmdTextSymbol_Click replaces it with the symbol chosen in the
        /// selector.
        /// </summary>
        private ArcGIS.Core.CIM.CIMSymbol? m_pTxtSym;
        private int SelectSourceType;

        /// <summary>
        /// Element type the caller wants selected once ReadData has loaded; -1 (the constructor's
        /// value) means keep the renderer's current element type.
        /// </summary>
        public int SelectElmType { get; set; }
        /// <summary>
        /// Identifier of the saved map display. Empty means no file yet: Init then edits the
        /// renderer's and data service's live arrays, and cmdSave_Click asks for a new identifier
        /// before writing.
        /// </summary>
        public string m_sID;
        /// <summary>
        /// One data bag per element type, indexed by the element type number (six slots, 0 to 5);
        /// each bag holds a CHaDataBreaker per field key with the class breaks, colours, sizes and
        /// labels.
        /// </summary>
        private CHaDataBag[] m_DataBag;
        /// <summary>
        /// Render options per element type, indexed like m_DataBag; a null slot is treated as
        /// default settings when read and created on first save.
        /// </summary>
        private CHaRenderSetting[] m_RenderSetting;
        /// <summary>
        /// Offset between radio button index and element type number: element type = radio index +
        /// m_StartElm. It is 1 for one application type and 0 otherwise.
        /// </summary>
        private int m_StartElm;
        /// <summary>
        /// Set to false after a successful save in cmdSave_Click.
        /// </summary>
        private bool m_bDirty;

        /// <summary>
        /// Designer controls are created first so later setup can address them; defaults leave no
        /// element type requested and no display identifier.
        /// </summary>
        public frmMapDisplay()
        {
            InitializeComponent();
            SelectElmType = -1;
            SelectSourceType = 0;
            m_sID = "";
            m_StartElm = 0;
            m_bDirty = false;
            // For this application type element numbers start at 1, so radio index 0 (junction)
            // maps to element type 1.
            if (Obvebex.HaSrvReg.CHaBase.AppType == GlobalEnum.ApplicationType.WaterGEMS)
                m_StartElm = 1;
        }

        /// <summary>
        /// Returns true only if the controls were set up and ReadData succeeded; any exception is
        /// reported in a message box and yields false. The renderer must be passed in because every
        /// later step reads and writes its fields.
        /// </summary>
        public async Task<bool> Init(CHaSrvRenderer oRenderer)
        {
            bool returnValue = false;
            try
            {
                this.m_Renderer = oRenderer;
                this.m_bResetField = false;

                {
                    var withBlock = this;
                    // InitControl fills the class combo and configures the grid columns; it must
                    // run before ReadData, which selects a class count by combo index and writes
                    // grid cells.
                    var setResult2 = withBlock.InitControl();
                    if (setResult2)
                    {
                        {
                            // A saved display is loaded from its own file into six fresh bags and
                            // a new settings array, so edits stay apart from the live renderer
                            // until saved.
                            if (m_sID != "")
                            {
                                this.m_DataBag = new CHaDataBag[6];
                                {
                                    for (int i = 0; i <= this.m_DataBag.GetUpperBound(0); i++)
                                        this.m_DataBag[i] = new CHaDataBag();
                                }
                                this.m_RenderSetting = new CHaRenderSetting[6];
                                // The file is <project database path>\MapDisp\<ID>.mds;
                                // cmdSave_Click writes to the same path, so a display saved with
                                // ID "A" reloads from MapDisp\A.mds.
                                var sStPath = CHaPrjSrv.GetPrjDBPath() + "\\MapDisp\\" + m_sID + ".mds";
                                this.m_Renderer.OpenMapDisplay(sStPath, this.m_RenderSetting, this.m_DataBag);
                                // The element type stored in the file replaces the renderer's
                                // current one, so the form opens on the element type the display
                                // was saved for.
                                this.m_Renderer.m_nElmType = this.m_Renderer.GetMapDisplayElementType(sStPath);
                            }
                            else
                            {
                                // Without an ID the form works on the same array objects the
                                // renderer and the data service hold, so SaveData changes them
                                // directly.
                                this.m_RenderSetting = oRenderer.m_RenderSetting;
                                this.m_DataBag = CHaXDBSrv.Instance.DataBags;
                            }
                        }

                        // Control values are read only after the settings source is chosen,
                        // because ReadData indexes m_RenderSetting and m_DataBag.
                        setResult2 = await this.ReadData();
                    }
                    returnValue = setResult2;
                }
            }
            catch(Exception ex)
            {
                CMsgSrv.SysMsg($"Initialize Map Display: {ex}", CHaMsgInfo.MsgType.RPT_SystemError, CHaMsgInfo.MsgPlace.MsgBox, Microsoft.VisualBasic.MsgBoxStyle.Information);
            }
            return returnValue;
        }

        /// <summary>
        /// Pushes the render setting of the current element type into the controls, rebuilds the
        /// field list and break grid, selects the requested element type and shows a text symbol
        /// preview; returns false if any step throws.
        /// </summary>
        private async Task<bool> ReadData()
        {
            bool returnValue = false;

            try
            {
                // Blocks the handlers fired by the radio and check changes below until the
                // settings are all in place.
                this.m_bBeingInit = true;

                // An element type outside 1 to 5 falls back to m_StartElm, keeping the index into
                // the six-slot arrays valid; for example 7 becomes 1 when m_StartElm is 1.
                if (this.m_Renderer.m_nElmType < 1 || this.m_Renderer.m_nElmType > 5)
                    this.m_Renderer.m_nElmType = this.m_StartElm;
                // A missing setting is replaced by a default one that is not stored back into the
                // array; SaveData creates the stored instance later.
                var oRenderSetting = this.m_RenderSetting[this.m_Renderer.m_nElmType];

                if (oRenderSetting == null)
                    oRenderSetting = new CHaRenderSetting();
                {
                    var withBlock = this;
                    // Radio index is element type minus m_StartElm, so with m_StartElm 1 element
                    // type 3 checks index 2. The CheckedChanged handler runs now but, with
                    // m_bBeingInit set, only fixes the tab pages, sets the same element type and
                    // updates the caption.
                    withBlock.GetElmTypeRadioButtonByIndex(this.m_Renderer.m_nElmType - this.m_StartElm).Checked = true;

                    // Sets data source, render method, colours, sizes, label options and class
                    // count from the setting before the field list is built, since ResetFields
                    // fills the combo that belongs to the selected data source.
                    withBlock.LoadSetting(oRenderSetting);

                    withBlock.chkDomainOnly.Checked = this.m_Renderer.m_bRenderDomainOnly;

                    withBlock.chkShowFlowDirection.CheckState = this.m_Renderer.m_bShowFlowDirection ? CheckState.Checked : CheckState.Unchecked;

                    // From here control events run fully; ResetFields protects its own combo
                    // refill with m_bResetField.
                    withBlock.m_bBeingInit = false;
                    // The stored source type is converted to short through its string form; a
                    // value outside the short range throws and is reported by the catch below. The
                    // stored field name is reselected in the combo if present.
                    withBlock.ResetFields(short.Parse(oRenderSetting.m_nSrcType.ToString()), oRenderSetting.m_sField);

                    int[]? nPresetsColor = null;
                    double[]? nPresetsSize = null;
                    // Collects colours and sizes of any stored breaker for the selected field, so
                    // the rebuild below keeps them instead of generating new ones.
                    SetDefaultSettings(out nPresetsColor, out nPresetsSize);

                    // false keeps a stored breaker when one exists; only a missing breaker, or the
                    // domain/inactive conditions inside ReorderBreaker, leads to new classes.
                    await ReorderBreaker(false, nPresetsColor, nPresetsSize);

                    // Get layer text symbol
                    var map = CHaMapSrv.Instance.GetAoFocusMap();
                    if (map != null)
                    {
                        // The layer matching the current element type in the focused map supplies
                        // the starting text symbol; with no focused map m_pTxtSym stays as it was
                        // and a default is built below.
                        var pFeatLayer = (ArcGIS.Desktop.Mapping.FeatureLayer)CHaModelSrv.Instance.GetLayerByElmType(map, this.m_Renderer.m_nElmType, "");
                        this.m_pTxtSym = await this.m_Renderer.GetLayerTextSymbolEx(pFeatLayer);
                    }

                    // Arrow size and selected tab come from the renderer, which SaveData updates,
                    // so they are remembered between openings of the form.
                    withBlock.txtArrowSize.Text = this.m_Renderer.m_rSymSizeArrow.ToString();
                    // A stored tab index that is not below TabCount, for example after flow
                    // direction mode left a single page, falls back to the first tab.
                    withBlock.ssTab.SelectedIndex = this.m_Renderer.m_nMapDisplayTab < withBlock.ssTab.TabCount ? m_Renderer.m_nMapDisplayTab : 0;
                    // Flow direction can be chosen only when an output is active (index not -1)
                    // and that output is not the EPS mode.
                    if (CHaOutputControl.Instance.GetActiveOutputIndex() != -1 && CHaOutputControl.Instance.GetActiveOutputIndex() != (int)DM_OPER_MODE.EPS)
                    {
                        withBlock.optElmTypeFlowDirection.Enabled = true;
                    }
                    else
                    {
                        withBlock.optElmTypeFlowDirection.Enabled = false;
                    }

                    // Finally, Set m_Renderer.m_nElmType
                    if (this.SelectElmType != -1)
                    {

                        // For this application type SelectElmType is an element type, shifted by
                        // m_StartElm to a radio index, and 0 is ignored; otherwise it is used as
                        // the radio index itself. Checking a different button now runs the full
                        // reload in optElmType_CheckedChanged, since m_bBeingInit is already
                        // false.
                        if (Obvebex.HaSrvReg.CHaBase.AppType == GlobalEnum.ApplicationType.WaterGEMS)
                        {
                            if (this.SelectElmType > 0)
                                GetElmTypeRadioButtonByIndex(this.SelectElmType - this.m_StartElm).Checked = true;
                        }
                        else
                        {
                            GetElmTypeRadioButtonByIndex(this.SelectElmType).Checked = true;
                        }
                    }

                    // The preview image is made on the ArcGIS queued worker thread, as symbol
                    // previews there require, and the bitmap is assigned to picPreview after the
                    // await returns to the form's thread.
                    if (m_pTxtSym != null)
                    {
                        var img = await ArcGIS.Desktop.Framework.Threading.Tasks
                            .QueuedTask.Run(() =>
                            {
                                ArcGIS.Desktop.Mapping.SymbolStyleItem ssi = new()
                                {
                                    Symbol = m_pTxtSym,
                                    PatchHeight = picPreview.Height,
                                    PatchWidth = picPreview.Width
                                };

                                return CHaRenderer.BitmapSourceToBitmap(ssi.PreviewImage as System.Windows.Media.Imaging.BitmapSource);
                            }
                            );

                        picPreview.Image = img;
                    }
                    else
                    {
                        // With no layer symbol a default text symbol is built and kept in
                        // m_pTxtSym, so cmdTextSymbol_Click and later saves have one to work with.
                        var img = await ArcGIS.Desktop.Framework.Threading.Tasks
                            .QueuedTask.Run(() =>
                            {
                                m_pTxtSym = ArcGIS.Desktop.Mapping.SymbolFactory.Instance.ConstructTextSymbol();
                                ArcGIS.Desktop.Mapping.SymbolStyleItem ssi = new()
                                {
                                    Symbol = m_pTxtSym,
                                    PatchHeight = picPreview.Height,
                                    PatchWidth = picPreview.Width
                                };

                                return CHaRenderer.BitmapSourceToBitmap(ssi.PreviewImage as System.Windows.Media.Imaging.BitmapSource);
                            });

                        picPreview.Image = img;
                    }

                    returnValue = true;
                }
            }
            catch (Exception ex)
            {
                CMsgSrv.SysMsg($"Read Data: {ex}", CHaMsgInfo.MsgType.RPT_SystemError, CHaMsgInfo.MsgPlace.MsgBox, Microsoft.VisualBasic.MsgBoxStyle.Information);
            }
            return returnValue;
        }

        /// <summary>
        /// Copies one CHaRenderSetting into the controls and placement fields. Callers set
        /// m_bBeingInit first so the radio checks here do not trigger field reloads or grid
        /// rebuilds.
        /// </summary>
        private void LoadSetting(CHaRenderSetting oSetting)
        {
            this.m_nLinePlaceOption = oSetting.m_nLinePlaceOption;
            this.m_nPointPlaceOption = oSetting.m_nPointPlaceOption;
            this.m_nYOffSet = oSetting.m_nYOffSet;
            {
                var withBlock = this;
                withBlock.GetRenderMethodRadioButtonByIndex((short)oSetting.m_nRendererMethod).Checked = true;
                // Colours are stored as OLE colour integers and converted for the picture boxes;
                // SaveData converts them back with ToOle.
                withBlock.picFrom.BackColor = System.Drawing.ColorTranslator.FromOle(oSetting.m_nFromColor);
                withBlock.picTo.BackColor = System.Drawing.ColorTranslator.FromOle(oSetting.m_nToColor);
                withBlock.txtFromSymSize.Text = oSetting.m_rFromSymSize.ToString();
                withBlock.txtToSymSize.Text = oSetting.m_rToSymSize.ToString();

                // Source type 0 checks the database button and 1 the output button; any other
                // value falls back to database in GetDataSourceRadioButtonByIndex.
                withBlock.GetDataSourceRadioButtonByIndex((short)oSetting.m_nSrcType).Checked = true;

                withBlock.m_nLinePlaceOption = oSetting.m_nLinePlaceOption;
                withBlock.m_nPointPlaceOption = oSetting.m_nPointPlaceOption;
                withBlock.m_nYOffSet = oSetting.m_nYOffSet;
                withBlock.chkShowLabel.CheckState = oSetting.m_bShowLabel ? CheckState.Checked : CheckState.Unchecked;

                // A class count below 2 is raised to 2 in the setting object itself, matching
                // ReorderBreaker, which needs at least two classes to build breaks.
                if (oSetting.m_nClass < 2)
                    oSetting.m_nClass = 2;
                // Combo item n-1 holds the text n, so a class count of 4 selects index 3; counts
                // above the 20 items leave the combo unchanged.
                if (oSetting.m_nClass > 0 && oSetting.m_nClass <= withBlock.cmbClasses.Items.Count)
                    withBlock.cmbClasses.SelectedIndex = oSetting.m_nClass - 1;
            }
        }

        /// <summary>
        /// Saves the grid of the element type that is currently selected.
        /// </summary>
        private bool SaveData()
        {
            return SaveData(m_Renderer.m_nElmType);
        }

        /// <summary>
        /// Writes the grid rows and form options for one element type into its data breaker, its
        /// CHaRenderSetting and the renderer. Returns true on success or when no field is selected,
        /// false when the bag, field key or rows are missing; exceptions are only traced.
        /// </summary>
        private bool SaveData(int elmType)
        {
            bool returnValue = false;

            try
            {
                returnValue = false;

                CHaDataBag pPanelSetting;

                // m_DataBag has six slots, so elmType must be 0 to 5.
                pPanelSetting = m_DataBag[elmType];
                if (pPanelSetting == null)
                    return returnValue;
                var pNameValue = GetActiveFieldInfo();
                // With no field selected the stored setting is replaced by a default one for this
                // element type, and the call counts as a success.
                if (pNameValue == null)
                {
                    m_RenderSetting[elmType] = new CHaRenderSetting();
                    m_RenderSetting[elmType].m_nElmType = elmType;
                    returnValue = true;
                    return returnValue;
                }

                // Combo items are NameValue(display text, NameValue(key, field type)); the inner
                // NameValue's string form is the key used in the bag and stored as m_sField.
                var sPanelKey = pNameValue.NamedValue.ToString();
                var sHeading = pNameValue.Name;
                if (sPanelKey.Length < 1)
                    return returnValue;
                var nDataType = (DBConst.XDBFieldType)((NameValue)pNameValue.NamedValue).NamedValue;

                // The breaker for this field is created on first save; if the bag refuses the new
                // key nothing is written.
                var pPanelSettingItem = (CHaDataBreaker)pPanelSetting.Item(sPanelKey);
                if (pPanelSettingItem == null)
                {
                    if (pPanelSetting.Add(sPanelKey, nDataType) == false)
                        return returnValue;
                    pPanelSettingItem = (CHaDataBreaker)pPanelSetting.Item(sPanelKey);
                }

                if (pPanelSettingItem == null)
                    return returnValue;

                int i, j;
                var oStrHandle = new CHaStrHandle();

                // Every grid row is saved, including the hidden domain and inactive rows, so the
                // stored break count equals the row count.
                i = this.spd.RowCount;
                if (i < 1)
                    return returnValue;
                pPanelSettingItem.name = sPanelKey;
                pPanelSettingItem.Heading = sHeading;
                pPanelSettingItem.DataType = (int)nDataType;

                // With 6 rows the breaker gets 6 slots and rows 0 to 5 fill them in order, so the
                // grid row order becomes the break order.
                pPanelSettingItem.SetBreakCount(i);
                for (j = 0; j <= i - 1; j++)
                {
                    pPanelSettingItem.Color[j] = System.Drawing.ColorTranslator.ToOle(this.spd.Cells[j, (int)SpreadFile.ColumnFile.Color].BackColor);
                    pPanelSettingItem.Size[j] = oStrHandle.Str2Dbl(this.spd.Cells[j, (int)SpreadFile.ColumnFile.Size].Text);

                    // Zero or negative sizes are stored as 1.
                    if (pPanelSettingItem.Size[j] <= 0d)
                        pPanelSettingItem.Size[j] = 1d;

                    // Number fields keep their breaks as doubles in Break; other field types keep
                    // the cell text in Break2.
                    if (nDataType == DBConst.XDBFieldType.XDB_Number)
                    {
                        ((object[])pPanelSettingItem.Break)[j] = oStrHandle.Str2Dbl(this.spd.Cells[j, (int)SpreadFile.ColumnFile.Break].Text);
                    }
                    else
                    {
                        ((object[])pPanelSettingItem.Break2)[j] = this.spd.Cells[j, (int)SpreadFile.ColumnFile.Break].Text;
                    }

                    // The label column text is stored unchanged, so the "Domain", "Active" and
                    // "Inactive" labels that ReorderBreaker looks for survive the save.
                    pPanelSettingItem.BreakLabel[j] = this.spd.Cells[j, (int)SpreadFile.ColumnFile.Label].Text;
                }

                // Unit, prefix and suffix come from the label tab and are shown again by
                // ReorderBreaker from the breaker.
                pPanelSettingItem.Unit = this.chkUnit.CheckState == CheckState.Checked;
                pPanelSettingItem.Prefix = this.txtPrefix.Text;

                var setting = m_RenderSetting[elmType];
                if (setting == null)
                {
                    setting = new CHaRenderSetting
                    {
                        m_nElmType = elmType
                    };

                    m_RenderSetting[elmType] = setting;
                }

                // The source type tested here is the one already stored for this element type; the
                // assignment to m_nSrcType further down replaces it. A database source takes the
                // typed suffix.
                if (m_RenderSetting[elmType].m_nSrcType == (int)CHaRenderSetting.SrcType.SRC_DATABASE)
                {
                    pPanelSettingItem.Surfix = this.txtSurfix.Text;
                }
                else
                {
                    // For an output source with the unit box checked, the suffix is read from the
                    // panel field tag list. cmbField1 item 0 is blank, so SelectedIndex 3 means
                    // field position 2 and requests -2; position 0 requests -10000, since negating
                    // 0 would give 0 again.
                    pPanelSettingItem.Surfix = pPanelSettingItem.Unit
                        ? Marshal.PtrToStringAnsi(HxDll.Hx_GetPanelDataFieldTag(this.m_Renderer.m_nElmType - this.m_StartElm, this.cmbField1.SelectedIndex - 1 == 0 ? -10000 : -(this.cmbField1.SelectedIndex - 1)))
                        : "";
                }

                // These values go into the render setting that SaveMapDisplay writes to the file.
                setting.m_nSrcType = this.optDataSourceOutput.Checked ? (int)CHaRenderSetting.SrcType.SRC_OUTPUT : (int)CHaRenderSetting.SrcType.SRC_DATABASE;
                setting.m_sField = sPanelKey;
                setting.m_nClass = this.cmbClasses.SelectedIndex + 1;
                setting.m_nRendererMethod = this.optRenderMethodSymbolSize.Checked ? (int)CHaRenderSetting.RendererMethod.RND_METHOD_SYMBOLSIZE : (int)CHaRenderSetting.RendererMethod.RND_METHOD_COLORS;
                setting.m_nFromColor = System.Drawing.ColorTranslator.ToOle(this.picFrom.BackColor);
                setting.m_nToColor = System.Drawing.ColorTranslator.ToOle(this.picTo.BackColor);
                setting.m_rFromSymSize = oStrHandle.Str2Dbl(this.txtFromSymSize.Text);
                setting.m_rToSymSize = oStrHandle.Str2Dbl(this.txtToSymSize.Text);
                setting.m_bShowLabel = this.chkShowLabel.CheckState == CheckState.Checked;
                setting.m_nLinePlaceOption = this.m_nLinePlaceOption;
                setting.m_nPointPlaceOption = this.m_nPointPlaceOption;
                setting.m_nYOffSet = this.m_nYOffSet;

                // Set Temporary Settings (Not Saved in the File MDS)
                // Define Render
                this.m_Renderer.m_nSrcType = this.optDataSourceOutput.Checked ? (int)CHaRenderSetting.SrcType.SRC_OUTPUT : (int)CHaRenderSetting.SrcType.SRC_DATABASE;
                // The same values are also copied onto the renderer; flow direction, tab index and
                // arrow size are kept only on the renderer.
                this.m_Renderer.m_sField = sPanelKey;
                this.m_Renderer.m_nClass = this.cmbClasses.SelectedIndex + 1;
                this.m_Renderer.m_nRendererMethod = this.optRenderMethodSymbolSize.Checked ? (int)CHaRenderSetting.RendererMethod.RND_METHOD_SYMBOLSIZE : (int)CHaRenderSetting.RendererMethod.RND_METHOD_COLORS;
                this.m_Renderer.m_nFromColor = System.Drawing.ColorTranslator.ToOle(this.picFrom.BackColor);
                this.m_Renderer.m_nToColor = System.Drawing.ColorTranslator.ToOle(this.picTo.BackColor);
                this.m_Renderer.m_rFromSymSize = oStrHandle.Str2Dbl(this.txtFromSymSize.Text);
                this.m_Renderer.m_rToSymSize = oStrHandle.Str2Dbl(this.txtToSymSize.Text);
                this.m_Renderer.m_bShowLabel = this.chkShowLabel.CheckState == CheckState.Checked;
                this.m_Renderer.m_bShowFlowDirection = this.chkShowFlowDirection.CheckState == CheckState.Checked;
                this.m_Renderer.m_nMapDisplayTab = this.ssTab.SelectedIndex;
                this.m_Renderer.m_rSymSizeArrow = oStrHandle.Str2Dbl(this.txtArrowSize.Text);
                returnValue = true;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex);
            }

            return returnValue;
        }

        /// <summary>
        /// One-time setup of the class combo and the break grid's keys, selection, columns and cell
        /// types; returns false and shows a message if any step throws.
        /// </summary>
        private bool InitControl()
        {
            bool returnValue = false;

            var oSysMetrics = new CHaSysMatrics();

            try
            {
                returnValue = false;

                {
                    var withBlock = this.cmbClasses;
                    System.Windows.Forms.ComboBox.ObjectCollection endVar = withBlock.Items;
                    int endVar2 = 20;
                    // Items "1" to "20" in order, so item index + 1 is the class count.
                    for (int i = 1; i <= endVar2; i++)
                        endVar.Add(i.ToString());
                }


                // Enter and Tab move to the next row and Shift+Tab to the previous row, so typing
                // a column of breaks or sizes stays in that column.
                this.fpSpd.GetInputMap(FarPoint.Win.Spread.InputMapMode.WhenAncestorOfFocused).Put(new FarPoint.Win.Spread.Keystroke(Keys.Enter, Keys.None), FarPoint.Win.Spread.SpreadActions.MoveToNextRow);
                this.fpSpd.GetInputMap(FarPoint.Win.Spread.InputMapMode.WhenAncestorOfFocused).Put(new FarPoint.Win.Spread.Keystroke(Keys.Tab, Keys.None), FarPoint.Win.Spread.SpreadActions.MoveToNextRow);
                this.fpSpd.GetInputMap(FarPoint.Win.Spread.InputMapMode.WhenAncestorOfFocused).Put(new FarPoint.Win.Spread.Keystroke(Keys.Tab, Keys.Shift), FarPoint.Win.Spread.SpreadActions.MoveToPreviousRow);

                // Allow only single selection
                {
                    // The selection model is replaced so only a single cell or row can be selected
                    // at a time.
                    var withBlock = new FarPoint.Win.Spread.Model.DefaultSheetSelectionModel();
                    this.fpSpd.ActiveSheet.Models.Selection = withBlock;
                    withBlock.SelectionPolicy = FarPoint.Win.Spread.Model.SelectionPolicy.Single;
                }
                // Typing into a cell replaces its content, and edit mode ends when the cell loses
                // focus.
                this.fpSpd.EditModeReplace = true;
                this.fpSpd.EditModePermanent = false;
                this.fpSpd.ButtonDrawMode = FarPoint.Win.Spread.ButtonDrawModes.CurrentCell;
                this.fpSpd.SuspendLayout();
                this.fpSpd.VerticalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.AsNeeded;
                this.fpSpd.HorizontalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.Never;
                this.fpSpd.ActiveSheet.GrayAreaBackColor = System.Drawing.Color.LightGray;
                // Header row height is set to its preferred height between SuspendLayout and
                // ResumeLayout, so the layout is redone once.
                this.fpSpd.ActiveSheet.ColumnHeader.Rows[0].Height = this.fpSpd.ActiveSheet.ColumnHeader.Rows[0].GetPreferredHeight();
                this.fpSpd.ResumeLayout();
                {
                    var withBlock = new FarPoint.Win.Spread.CellType.TextCellType();
                    withBlock.Static = false;
                    var pColorCell = new FarPoint.Win.Spread.CellType.CheckBoxCellType();
                    var pNumberCell = new FarPoint.Win.Spread.CellType.NumberCellType();
                    pNumberCell.DecimalPlaces = 2;
                    pNumberCell.MinimumValue = -9999999999.0d;
                    pNumberCell.MaximumValue = 9999999999.0d;

                    this.spd.ColumnCount = 4;
                    // Usable width is the grid width minus 1.2 scroll bar widths and the row
                    // header. With 600 pixels the columns get 100 (colour), 100 (size), 150
                    // (break) and 240 (label).
                    int i = (int)((this.fpSpd.Width - this.fpSpd.VerticalScrollBar.Width * 1.2d - this.fpSpd.ActiveSheet.RowHeader.Columns[0].Width));
                    this.spd.SetColumnWidth((int)SpreadFile.ColumnFile.Color, i / 6);
                    this.spd.SetColumnWidth((int)SpreadFile.ColumnFile.Size, i / 6);
                    this.spd.SetColumnWidth((int)SpreadFile.ColumnFile.Break, i / 4);
                    this.spd.SetColumnWidth((int)SpreadFile.ColumnFile.Label, i * 4 / 10);

                    int f = (int)SpreadFile.ColumnFile.Color;
                    this.spd.ColumnHeader.Columns[f].Label = Properties.Resources.IDS_Color;
                    f = (int)SpreadFile.ColumnFile.Size;
                    this.spd.ColumnHeader.Columns[f].Label = Properties.Resources.IDS_Size;
                    // The size cell type keeps two decimals but its minimum is raised to 0.01
                    // before it is assigned, so size cells accept 0.01 to 9999999999.
                    pNumberCell.MinimumValue = 0.01;
                    this.spd.Columns[f].CellType = pNumberCell;
                    f = (int)SpreadFile.ColumnFile.Break;
                    this.spd.ColumnHeader.Columns[f].Label = Properties.Resources.IDS_Break;
                    pNumberCell = new FarPoint.Win.Spread.CellType.NumberCellType();
                    // Break cells get a new number type whose decimal places come from the system
                    // decimal setting; ReorderBreaker later sets this column's cell type again per
                    // field type.
                    pNumberCell.DecimalPlaces = (short)HxDll.Hx_GetSysLong((int)SysParameter.LongDecimal);
                    this.spd.Columns[f].CellType = pNumberCell;

                    f = (int)SpreadFile.ColumnFile.Label;
                    this.spd.ColumnHeader.Columns[f].Label = Properties.Resources.IDS_Label;

                    f = (int)SpreadFile.ColumnFile.Color;
                    // Colour cells cannot be typed into; fpSpd_CellClick opens a colour dialog for
                    // column 0 instead.
                    this.spd.Columns[f].Locked = true;
                    // Four classes is the default until a loaded setting selects another count.
                    this.cmbClasses.Text = "4";

                    returnValue = true;
                }
            }
            catch (Exception ex)
            {
                CMsgSrv.SysMsg($"Map Display InitControl: {ex}", CHaMsgInfo.MsgType.RPT_SystemError, CHaMsgInfo.MsgPlace.MsgBox, Microsoft.VisualBasic.MsgBoxStyle.Information);
            }
            return returnValue;
        }

        /// <summary>
        /// The label options group is usable only while labels are switched on.
        /// </summary>
        public void chkShowLabel_CheckStateChanged(object eventSender, EventArgs eventArgs)
        {
            frmSomLabel.Enabled = chkShowLabel.CheckState == CheckState.Checked;
        }

        /// <summary>
        /// Both field combos share this handler; it always reads the combo of the selected data
        /// source, not the sender.
        /// </summary>
        public async void cmbField_SelectedIndexChanged(object eventSender, EventArgs eventArgs)
        {
            var aldCmb = (System.Windows.Forms.ComboBox)eventSender;
            try
            {
                // Ignored while settings are loading or while ResetFields refills a combo, so only
                // a user's choice rebuilds the grid.
                if (this.m_bBeingInit || this.m_bResetField) return;

                System.Windows.Forms.ComboBox pFieldCmb;
                if (this.optDataSourceOutput.Checked)
                {
                    pFieldCmb = cmbField1;
                }
                else
                {
                    pFieldCmb = cmbField0;
                }

                // Item 0 of each combo is the "" literal added by ResetFields; string literals are
                // interned, so the reference comparison matches that blank item. Choosing it
                // empties the grid.
                if (pFieldCmb.SelectedIndex < 0 || pFieldCmb.SelectedItem == (object)"")
                {
                    this.spd.RowCount = 0;
                    return;
                }

                // The inner NameValue carries the field key and the field type.
                var pFieldValue = (NameValue)((NameValue)pFieldCmb.SelectedItem).NamedValue;
                var sField = pFieldValue.ToString();
                var nFieldType = (DBConst.XDBFieldType)pFieldValue.NamedValue;
                if (sField.Length < 1)
                {
                    this.spd.RowCount = 0;
                    return;
                }

                // Classification by class count applies only to number fields; other types are
                // split into one class per distinct value.
                this.lblClasses.Enabled = nFieldType == DBConst.XDBFieldType.XDB_Number;
                this.cmbClasses.Enabled = nFieldType == DBConst.XDBFieldType.XDB_Number;
                this.cmdClassify.Enabled = nFieldType == DBConst.XDBFieldType.XDB_Number;

                int[]? nPresetsColor = null;
                double[]? nPresetsSize = null;
                // Presets from the newly selected field's stored breaker, if any, are handed to
                // the rebuild so its saved colours and sizes are kept.
                SetDefaultSettings(out nPresetsColor, out nPresetsSize);

                await ReorderBreaker(false, nPresetsColor, nPresetsSize);
            }
            catch (Exception ex)
            {
                CMsgSrv.SysMsg($"cmbField_Click: {ex}", CHaMsgInfo.MsgType.RPT_SystemError, CHaMsgInfo.MsgPlace.MsgBox, Microsoft.VisualBasic.MsgBoxStyle.Information);
            }
        }

        public async void cmdApply_Click(object eventSender, EventArgs eventArgs)
        {
        }

        /// <summary>
        /// Sets the Cancel result before closing so a caller using ShowDialog sees Cancel.
        /// </summary>
        public void cmdCancel_Click(object eventSender, EventArgs eventArgs)
        {
            this.DialogResult = DialogResult.Cancel;
            Close();
        }

        public async void cmdClassify_Click(object eventSender, EventArgs eventArgs)
        {
        }

        public async void cmdOK_Click(object eventSender, EventArgs eventArgs)
        {
        }

        /// <summary>
        /// Saves the current element type into memory, makes sure the display has an identifier,
        /// and then writes all element types to the .mds file.
        /// </summary>
        public async void cmdSave_Click(object eventSender, EventArgs eventArgs)
        {
            await Task.Run(() => cmdApplyAll_Click(null, null));
            var sFilePath = "";

            // Copies the grid of the current element type into m_DataBag and m_RenderSetting
            // before anything is written.
            SaveData();
            // A display without an identifier asks for one; if the dialog fails to start or is
            // cancelled, m_sID stays empty and nothing is written.
            if (this.m_sID == "")
            {
                var sIDForm = new Obvebex.Common.Core.Forms.frmIDSuggestion
                {
                    m_nIDType = (int)EnumIDSuggestType.enumID_MapDisplay,
                    m_nIDType2 = -1,
                    m_bGetDescription = false
                };

                if (sIDForm.Init() == true)
                {
                    sIDForm.ShowDialog();
                    if (sIDForm.m_bOK)
                    {
                        this.m_sID = sIDForm.m_sID;

                        var sDescript = sIDForm.m_sDescript;

                        var _with3 = CHaXDBSrv.Instance;
                        _with3.TableInfo(GlobalEnum.TableInfo.TableInfoMapDisplay);
                        // Adds a row for the new identifier to the map display table; the
                        // identifier is marked as used only when that insert succeeds.
                        if (_with3.InsertDefault(this.m_sID, 216, sDescript, "", "") == true)
                        {
                            CHaMapIDSuggest.IDConsumed((int)EnumIDSuggestType.enumID_MapDisplay, this.m_sID);
                        }

                        // Notify control for newly added id 
                        conDocWin.Default.OnDataChanged((int)EnumIDSuggestType.enumID_MapDisplay, -1, "");
                    }
                }
            }

            if (this.m_sID != "")
            {
                // Same path Init reads from, so the saved display reopens with the same
                // identifier; both all render settings and bags and the current element type are
                // written.
                sFilePath = CHaPrjSrv.GetPrjDBPath() + "\\MapDisp\\" + m_sID + ".mds";
                m_Renderer.SaveMapDisplay(sFilePath, this.m_RenderSetting, this.m_DataBag);
                m_Renderer.SaveMapDisplayState(sFilePath, m_Renderer.m_nElmType);
                CMsgSrv.SysMsg($"Map Display saved successfully.", CHaMsgInfo.MsgType.RPT_Completion, CHaMsgInfo.MsgPlace.MsgBox);
                m_bDirty = false;
            }
        }

        /// <summary>
        /// Loads breakers for all six element types from a chosen .mds file into the current bags,
        /// each under its layer name, then redraws the grid.
        /// </summary>
        public async void cmdOpen_Click(object eventSender, EventArgs eventArgs)
        {
            string sFile = "";
            var win32 = new CHaWinAPI();

            try
            {
                // Returns silently if the dialog is cancelled or the chosen file does not exist.
                if (CHaCommonMapUtl.GetFileName(ref sFile, CHaWinAPI.DlgOpenType.OpenType, "mds", "Map Display Settings", "", this.Handle) == false)
                    return;
                if (win32.FileExists(sFile) == false)
                    return;

                // Empty bag slots are skipped, so only element types with a bag receive data.
                for (int nElmType = 0; nElmType <= 5; nElmType++)
                {
                    var pPanelSetting = m_DataBag[nElmType];
                    if (pPanelSetting != null)
                    {
                        pPanelSetting.m_sName = CHaModelSrv.Instance.ElmType2LayerName(nElmType);
                        pPanelSetting.LoadData(sFile);
                    }
                }

                // false keeps the breakers just loaded instead of computing new ones.
                await ReorderBreaker(false);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex);
            }
        }

        /// <summary>
        /// Opens the line or point placement dialog with the current option and keeps the result
        /// only when the dialog ends with OK.
        /// </summary>
        public void cmdPlacement_Click(object eventSender, EventArgs eventArgs)
        {
            // Element types 5 and above use the line placement dialog, which also edits the
            // vertical offset; lower types use the point dialog.
            if (this.m_Renderer.m_nElmType >= 5)
            {
                var oLinePlacement = new frmLinePlacement();
                if (oLinePlacement.Init(System.Convert.ToInt16(this.m_nLinePlaceOption), this.m_nYOffSet))
                {
                    oLinePlacement.ShowDialog();
                    if (oLinePlacement.m_bOk)
                    {
                        this.m_nLinePlaceOption = oLinePlacement.m_nLinePlaceOption;
                        this.m_nYOffSet = oLinePlacement.m_rYOffset;
                    }
                }
            }
            else
            {
                var oPointPlacement = new frmPointPlacement();
                if (oPointPlacement.Init(System.Convert.ToInt16(this.m_nPointPlaceOption)))
                {
                    oPointPlacement.ShowDialog();
                    if (oPointPlacement.m_bOk)
                        this.m_nPointPlaceOption = oPointPlacement.m_nPointPlaceOption;
                }
            }
        }

        /// <summary>
        /// Replaces the colours of the class rows with a ramp from picFrom's colour to picTo's
        /// colour, leaving the trailing domain and inactive rows as they are.
        /// </summary>
        public async void cmdRampColor_Click(object eventSender, EventArgs eventArgs)
        {
            try
            {
                // Trailing reserved rows are excluded: 6 rows with inactive shown leave 4 class
                // rows, 5 rows without leave 4. Fewer than one class row means nothing to colour.
                var nRowIndex = m_Renderer.m_bShowInactive ? spd.RowCount - 2 : spd.RowCount - 1;
                if (nRowIndex < 1)
                    return;

                int[] nColor = new int[nRowIndex];

                // Ramp colours are computed as OLE integers and converted back for the cells.
                CHaRenderer.UtilRampColors(ref nColor, System.Drawing.ColorTranslator.ToOle(picFrom.BackColor), System.Drawing.ColorTranslator.ToOle(picTo.BackColor));
                int i, j = (int)SpreadFile.ColumnFile.Color;
                for (i = 0; i < nRowIndex; i++)
                {
                    spd.Cells[i, j].BackColor = System.Drawing.ColorTranslator.FromOle(nColor[i]);
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex);
            }
        }

        public void cmdReset_Click(object eventSender, EventArgs eventArgs)
        {
        }

        /// <summary>
        /// Rebuilds the grid with new breaks, discarding the stored breaker for the field.
        /// </summary>
        public async void cmdSetField_Click(object eventSender, EventArgs eventArgs)
        {
            await ReorderBreaker(true);
        }

        /// <summary>
        /// Fills the size column of the class rows with sizes spaced evenly from the "from" size to
        /// the "to" size.
        /// </summary>
        public void cmdSetSymSize_Click(object eventSender, EventArgs eventArgs)
        {
            // Only class rows get sizes; trailing domain and inactive rows keep theirs. A single
            // class row or none returns at once.
            var nRowIndex = m_Renderer.m_bShowInactive ? spd.RowCount - 2 : spd.RowCount - 1;
            if (nRowIndex < 1)
                return;

            var cHaStrHandle = new CHaStrHandle();
            var rFromSymSize = cHaStrHandle.Str2Dbl(this.txtFromSymSize.Text);
            var rToSymSize = cHaStrHandle.Str2Dbl(this.txtToSymSize.Text);

            // Both sizes must be positive and different, otherwise a message is shown and the grid
            // is unchanged.
            if (rFromSymSize <= 0 || rToSymSize <= 0 || rFromSymSize == rToSymSize)
            {
                CMsgSrv.SysMsg(Properties.Resources.STR_INVALID_SYMBOL_SIZES, CHaMsgInfo.MsgType.RPT_IncorrectInput, CHaMsgInfo.MsgPlace.MsgBoxAndLog);
                return;
            }

            int i;
            int j = (int)SpreadFile.ColumnFile.Size;
            for (i = 0; i < nRowIndex; i++)
            {
                if (i == 0)
                {
                    this.spd.Cells[i, j].Text = rFromSymSize.ToString();
                }
                else if (i == nRowIndex - 1)
                {
                    this.spd.Cells[i, j].Text = rToSymSize.ToString();
                }
                else
                {
                    // Sizes step evenly: with 4 class rows from 2 to 8, row 1 gets 2 + 1 × 6 / 3 =
                    // 4 and row 2 gets 6, between the first row's 2 and the last row's 8.
                    this.spd.Cells[i, j].Text = System.Convert.ToString(rFromSymSize + (i * (rToSymSize - rFromSymSize) / (nRowIndex - 1)));
                }
            }
        }

        /// <summary>
        /// Lets the user pick a new label text symbol and shows its preview; m_pTxtSym changes only
        /// when the selector returns OK.
        /// </summary>
        public async void cmdTextSymbol_Click(object eventSender, EventArgs eventArgs)
        {
            ArcGIS.Core.CIM.CIMSymbol? pSym = null;

            // Thread Safe
            await ArcGIS.Desktop.Framework.Threading.Tasks.QueuedTask.Run(() =>
            {
                // CIM symbol work runs on the ArcGIS queued worker thread; a default text symbol
                // is built if none exists yet.
                if (null == m_pTxtSym)
                    m_pTxtSym = ArcGIS.Desktop.Mapping.SymbolFactory.Instance.ConstructTextSymbol();

                // The selector gets a copy made through JSON, so changes made in it do not reach
                // m_pTxtSym unless OK is pressed.
                pSym = ArcGIS.Core.CIM.CIMTextSymbol.FromJson(m_pTxtSym.ToJson());
            });

            var frmSymSel = new frmSymbolSelector();
            // The dialog is shown only if the selector initialised with the symbol; otherwise
            // nothing changes.
            if (await frmSymSel.Init(pSym) && frmSymSel.ShowDialog(this) == DialogResult.OK)
            {
                var pDisplaySym = frmSymSel.Symbol;

                // GET Preview
                ArcGIS.Desktop.Mapping.SymbolStyleItem? si = null;
                System.Drawing.Bitmap bmp = null;
                // Thread Safe
                await ArcGIS.Desktop.Framework.Threading.Tasks.QueuedTask.Run(() =>
                {
                    si = new ArcGIS.Desktop.Mapping.SymbolStyleItem()
                    {
                        Symbol = pDisplaySym,
                        PatchHeight = picPreview.Height,
                        PatchWidth = picPreview.Width
                    };

                    // The preview image is made inside the QueuedTask and assigned on the UI thread.
                    bmp = CHaRenderer.BitmapSourceToBitmap(si.PreviewImage as System.Windows.Media.Imaging.BitmapSource);

                    // The chosen symbol replaces m_pTxtSym only after its preview image has been
                    // produced.
                    m_pTxtSym = pDisplaySym;
                });
                picPreview.Image = bmp;
            }
        }

        /// <summary>
        /// Drops the references to the renderer and text symbol held by the form.
        /// </summary>
        private void frmMapDisplay_FormClosed(object eventSender, FormClosedEventArgs eventArgs)
        {
            this.m_Renderer = null!;
            this.m_pTxtSym = null!;
        }

        /// <summary>
        /// Shows the field combo for the chosen data source, enables the matching label options,
        /// and reloads fields and breaks for that source.
        /// </summary>
        public async void optDataSource_CheckedChanged(object eventSender, EventArgs eventArgs)
        {
            var aldOpt = (System.Windows.Forms.RadioButton)eventSender;
            if (aldOpt.Checked == true)
            {
                // Tag 0 is the database source and 1 the output source; the handler also fires for
                // the button being unchecked, which is skipped above.
                var nIndex = Convert.ToInt16(aldOpt.Tag);

                this.cmbField0.Visible = false;
                this.cmbField1.Visible = false;

                var pFieldCmb = GetDataFieldComboBox(nIndex);
                pFieldCmb.Visible = true;

                // Unit labelling applies only to output fields and a typed suffix only to database
                // fields, matching how SaveData chooses the suffix.
                this.chkUnit.Enabled = nIndex == (int)CHaRenderSetting.SrcType.SRC_OUTPUT;
                this.lblSuffix.Enabled = nIndex == (int)CHaRenderSetting.SrcType.SRC_DATABASE;
                this.txtSurfix.Enabled = nIndex == (int)CHaRenderSetting.SrcType.SRC_DATABASE;

                // While settings load only visibility and enabling change; ReadData calls
                // ResetFields itself afterwards.
                if (this.m_bBeingInit)
                    return;

                // Passing an empty field keeps the combo's current selection if it exists in the
                // new list; then the breaks are rebuilt from scratch.
                ResetFields(nIndex, "");

                await ReorderBreaker(true);
            }
        }

        /// <summary>
        /// Chooses between the two ways of listing fields according to the renderer's map display
        /// type: 0 uses the join tables and output table, other values use join tables and
        /// geodatabase output fields.
        /// </summary>
        private bool ResetFields(short Index, string? sField)
        {
            if (m_Renderer.GetMapDisplayType() == 0)
            {
                return ResetFieldsOld(Index, sField);
            }
            else
            {
                return ResetFieldsNew(Index, sField);
            }
        }

        /// <summary>
        /// Fills the combo for the given source with a blank item and one item per field, then
        /// reselects sField (or the current selection) without case, falling back to the blank
        /// item. Returns false if the combo is missing, output fields cannot be read, or their
        /// count does not match.
        /// </summary>
        private bool ResetFieldsNew(short Index, string? sField)
        {
            bool returnValue = false;

            XDBTable pTable = null;

            var pRec = new HnRecord();
            var oStrHandle = new CHaStrHandle();

            try
            {
                int i;
                string sOutColName;

                returnValue = false;

                // Suppresses cmbField_SelectedIndexChanged while the combo is cleared and
                // refilled.
                this.m_bResetField = true;

                // Set Data Source
                var pFieldCmb = GetDataFieldComboBox(Index);


                if (pFieldCmb == null)
                    return returnValue; // Something bad happened


                // With no field given, the currently selected key is kept so it can be reselected
                // after the refill.
                if (sField == null || sField.Length < 1)
                {

                    if (pFieldCmb.SelectedItem != null)
                    {
                        if (pFieldCmb.SelectedItem != (object)"")
                            sField = ((NameValue)pFieldCmb.SelectedItem).NamedValue.ToString();
                    }
                }

                // The list is built from the selected radio button, not from Index, which only
                // chooses the combo.
                if (optDataSourceDatabase.Checked)
                {
                    pFieldCmb.Items.Clear();
                    // Database fields come from two join tables for the element type; fields of
                    // the first table are listed before those of the second.
                    var lJnTblFnodeId = CHaXDBSrv.Instance.GetJoinTableInfo((int)eJTAB_CATEGORY.INFO_JNTAB_NODE, m_Renderer.m_nElmType);
                    var lJnTblIdId = CHaXDBSrv.Instance.GetJoinTableInfo((int)eJTAB_CATEGORY.INFO_JNTAB_LINK2, m_Renderer.m_nElmType);
                    // The blank first item lets the user choose no field; GetActiveFieldInfo
                    // treats it as no selection.
                    pFieldCmb.Items.Add("");
                    var panelDataTableInfo = CHaXDBSrv.Instance.TableInfo(lJnTblFnodeId);
                    string unitTag = string.Empty;
                    if (panelDataTableInfo != null)
                    {
                        for (i = (int)eJOIN_FLD.JFLD_Name; i <= panelDataTableInfo.m_nTotalFields; i++)
                        {
                            panelDataTableInfo.field(i, 1);
                            unitTag = CHaCommonMapUtl.GetUnitTag(panelDataTableInfo.ItemEx(i).m_nUnitIndex, -1, false);
                            string sCombo1 = unitTag.Length > 0 ? panelDataTableInfo.field(i, 1).m_sTitle + " (" + unitTag + ")" : panelDataTableInfo.field(i, 1).m_sTitle;
                            // Item text is the field title, with the unit tag in parentheses when
                            // there is one; the value is "table.field" with the field type. For
                            // example a title "Elevation" with unit "m" shows "Elevation (m)".
                            pFieldCmb.Items.Add(new NameValue(sCombo1, new NameValue(panelDataTableInfo.m_sName + "." + panelDataTableInfo.field(i, 1).m_strName, panelDataTableInfo.field(i, 1).m_nType)));
                        }
                    }

                    panelDataTableInfo = CHaXDBSrv.Instance.TableInfo(lJnTblIdId);
                    if (panelDataTableInfo != null)
                    {
                        for (i = (int)eJOIN_FLD.JFLD_Name; i <= panelDataTableInfo.m_nTotalFields; i++)
                        {
                            panelDataTableInfo.field(i, 1);
                            unitTag = CHaCommonMapUtl.GetUnitTag(panelDataTableInfo.ItemEx(i).m_nUnitIndex, -1, false);
                            string sCombo1 = unitTag.Length > 0 ? panelDataTableInfo.field(i, 1).m_sTitle + " (" + unitTag + ")" : panelDataTableInfo.field(i, 1).m_sTitle;
                            pFieldCmb.Items.Add(new NameValue(sCombo1, new NameValue(panelDataTableInfo.m_sName + "." + panelDataTableInfo.field(i, 1).m_strName, panelDataTableInfo.field(i, 1).m_nType)));
                        }
                    }
                }
                else if (optDataSourceOutput.Checked && optDataSourceDatabase.Enabled)
                {
                    // Output fields come from the geodatabase sync service; entry 0 is skipped, so
                    // entry i + 1 pairs with panel field position i.
                    string[] sOutputFields = CHaMapSrv.Instance.SrvGeodatabaseSync.GetOutputFields(m_Renderer.m_nElmType);
                    pFieldCmb.Items.Clear();
                    pFieldCmb.Items.Add("");
                    if (sOutputFields == null)
                        return returnValue; // Something bad happened

                    int iPanelDataFieldCount = HxDll.Hx_GetPanelDataFieldCount(m_Renderer.m_nElmType - m_StartElm);
                    // The geodatabase list must hold exactly one more entry than the panel field
                    // count; otherwise the pairing would be off and the combo keeps only the blank
                    // item.
                    if ((iPanelDataFieldCount + 1) != sOutputFields.Length)
                    {
                        return returnValue; // Something bad happened
                    }

                    for (i = 0; i < iPanelDataFieldCount; i++)
                    {
                        // Title is the first comma-separated token of the panel tag; the unit tag
                        // is read with the negated position, with -10000 used for position 0 since
                        // -0 equals 0.
                        var sOutColTitle = Marshal.PtrToStringAnsi(HxDll.Hx_GetPanelDataFieldTag(m_Renderer.m_nElmType - m_StartElm, i));
                        var sOutColUnitTag = Marshal.PtrToStringAnsi(HxDll.Hx_GetPanelDataFieldTag(m_Renderer.m_nElmType - m_StartElm, i == 0 ? -10000 : -i));
                        sOutColName = sOutputFields[i + 1];
                        var sCombo1 = oStrHandle.GetFirstToken(sOutColTitle, ",");
                        if (sOutColTitle.Length > 0 && sOutColUnitTag.Length > 0) { sCombo1 = sCombo1 + " (" + sOutColUnitTag + ")"; }

                        if (sOutColName.Length > 0)
                        {
                            pFieldCmb.Items.Add(new NameValue(sCombo1, new NameValue(sOutColName, DBConst.XDBFieldType.XDB_Number)));
                        }
                    }
                }

                // Keys are compared case-insensitively, so a stored "junct.elev" reselects
                // "JUNCT.ELEV"; the blank item is skipped.
                if (pFieldCmb.Items.Count > 0)
                {
                    if ((sField != null))
                    {
                        for (i = 0; i <= pFieldCmb.Items.Count - 1; i++)
                        {
                            if (pFieldCmb.Items[i] != (object)"" && ((NameValue)pFieldCmb.Items[i]).NamedValue.ToString().ToUpper() == sField.ToUpper())
                            {
                                pFieldCmb.SelectedIndex = i;
                                break;
                            }
                        }
                    }

                    // No match selects the blank item.
                    if (pFieldCmb.SelectedIndex == -1)
                        pFieldCmb.SelectedIndex = 0;
                }

                // Cleared again in finally so an exception cannot leave field events blocked.
                m_bResetField = false;
                returnValue = true;
                return returnValue;
            }
            catch (Exception ex)
            {
                CMsgSrv.SysMsg("Reset Field: " + ex.ToString(), CHaMsgInfo.MsgType.RPT_SystemError, CHaMsgInfo.MsgPlace.MsgBox, Microsoft.VisualBasic.MsgBoxStyle.Information);
            }
            finally
            {
                if (pTable != null)
                    pTable.Reset();
                m_bResetField = false;
            }
            return returnValue;
        }

        /// <summary>
        /// Field lister for map display type 0: database fields from the join tables as in
        /// ResetFieldsNew, and output fields from the output table's record layout paired with
        /// panel field tags.
        /// </summary>
        private bool ResetFieldsOld(short Index, string? sField)
        {
            bool returnValue = false;

            XDBTable pTable = null;
            var pRec = new HnRecord();
            var oStrHandle = new CHaStrHandle();
            try
            {
                int i, j;
                HnTableInfo pTableInfo;
                int pJoinTableInfo;


                returnValue = false;

                this.m_bResetField = true;

                // Set Data Source
                var pFieldCmb = GetDataFieldComboBox(Index);


                if (pFieldCmb == null)
                    return returnValue; // Something bad happened

                if (sField == null || sField.Length < 1)
                {

                    if (pFieldCmb.SelectedItem != null)
                    {
                        if (pFieldCmb.SelectedItem != (object)"")
                            sField = ((NameValue)pFieldCmb.SelectedItem).NamedValue.ToString();
                    }
                }

                if (this.optDataSourceDatabase.Checked)
                {
                    pFieldCmb.Items.Clear();

                    pJoinTableInfo = -1;

                    var pLinkFnodeJoinTable_Id = CHaXDBSrv.Instance.GetJoinTableInfo((int)eJTAB_CATEGORY.INFO_JNTAB_NODE, m_Renderer.m_nElmType);
                    var pLinkIdJoinTable_Id = CHaXDBSrv.Instance.GetJoinTableInfo((int)eJTAB_CATEGORY.INFO_JNTAB_LINK2, m_Renderer.m_nElmType);

                    pFieldCmb.Items.Add("");

                    pJoinTableInfo = pLinkFnodeJoinTable_Id;
                    // For Join Table Link-Related
                    pTableInfo = CHaXDBSrv.Instance.TableInfo(pJoinTableInfo);
                    string sUnitTag = String.Empty;
                    if (pTableInfo != null)
                    {
                        for (i = (int)eJOIN_FLD.JFLD_Name; i <= pTableInfo.m_nTotalFields; i++)
                        {
                            {
                                var withBlock2 = pTableInfo;
                                withBlock2.field(i, 1);
                                sUnitTag = CHaCommonMapUtl.GetUnitTag(withBlock2.ItemEx(i).m_nUnitIndex, -1, false);
                                var sField2 = sUnitTag?.Length > 0 ? withBlock2.field(i, 1).m_sTitle + " (" + sUnitTag + ")" : withBlock2.field(i, 1).m_sTitle;
                                pFieldCmb.Items.Add(new NameValue(sField2, new NameValue(withBlock2.m_sName + "." + withBlock2.field(i, 1).m_strName, withBlock2.field(i, 1).m_nType)));
                            }
                        }
                    }

                    pJoinTableInfo = pLinkIdJoinTable_Id;
                    // For Join Table Link-Related
                    pTableInfo = CHaXDBSrv.Instance.TableInfo(pJoinTableInfo);
                    if (pTableInfo != null)
                    {
                        for (i = (int)eJOIN_FLD.JFLD_Name; i <= pTableInfo.m_nTotalFields; i++)
                        {
                            {
                                var withBlock2 = pTableInfo;
                                withBlock2.field(i, 1);
                                sUnitTag = CHaCommonMapUtl.GetUnitTag(withBlock2.ItemEx(i).m_nUnitIndex, -1, false);
                                var sField2 = sUnitTag?.Length > 0 ? withBlock2.field(i, 1).m_sTitle + " (" + sUnitTag + ")" : withBlock2.field(i, 1).m_sTitle;
                                pFieldCmb.Items.Add(new NameValue(sField2, new NameValue(withBlock2.m_sName + "." + withBlock2.field(i, 1).m_strName, withBlock2.field(i, 1).m_nType)));
                            }
                        }
                    }
                }
                else if (this.optDataSourceOutput.Checked && this.optDataSourceDatabase.Enabled)
                {
                    pFieldCmb.Items.Clear();
                    pFieldCmb.Items.Add("");
                    // The output table for the element type must exist as a .DBF file; if not, a
                    // message is shown and the combo keeps only the blank item.
                    pJoinTableInfo = CHaXDBSrv.Instance.GetJoinTableInfo((int)eJTAB_CATEGORY.INFO_OUTPUT, m_Renderer.m_nElmType);
                    CHaXDBSrv.Instance.TableInfo(pJoinTableInfo);
                    if (File.Exists(CHaXDBSrv.Instance.GetTablePath(pJoinTableInfo) + ".DBF") == false)
                    {
                        CMsgSrv.SysMsg("Output table not available.", CHaMsgInfo.MsgType.RPT_SystemError, CHaMsgInfo.MsgPlace.MsgBox);
                    }
                    else
                    {
                        // A blank record supplies the field names and types; the table is released
                        // at once because only the layout is needed.
                        pTable = CHaXDBSrv.Instance.OpenTableEx(pJoinTableInfo, -999, -999);
                        // Prepare Tank Field Information
                        if (pTable != null && pTable.BlankRecord(pRec))
                        {
                            pTable.Reset();
                            pTable = null!;
                            // Output columns before position j are skipped: from the fourth record
                            // field for element type 5, from the third otherwise.
                            j = m_Renderer.m_nElmType == 5 ? 3 : 2;
                            var iPanelDataFieldCount = HxDll.Hx_GetPanelDataFieldCount(m_Renderer.m_nElmType - m_StartElm);
                            for (i = j; i <= pRec.Count; i++)
                            {
                                // Only as many columns as there are panel fields are listed;
                                // column i pairs with panel field i - j.
                                if (i - j <= iPanelDataFieldCount - 1)
                                {
                                    var sOutColTitle = Marshal.PtrToStringAnsi(HxDll.Hx_GetPanelDataFieldTag(m_Renderer.m_nElmType - m_StartElm, i - j));
                                    // Unit tag lookup uses the negated position j - i, with -10000
                                    // for position 0.
                                    var sOutColUnitTag = Marshal.PtrToStringAnsi(HxDll.Hx_GetPanelDataFieldTag(m_Renderer.m_nElmType - m_StartElm, i - j == 0 ? -10000 : j - i));
                                    sOutColTitle = oStrHandle.GetFirstToken(sOutColTitle, ",");
                                    if (sOutColTitle.Length > 0 && sOutColUnitTag.Length > 0)
                                    {
                                        sOutColTitle = sOutColTitle + " (" + sOutColUnitTag + ")";
                                    }

                                    if (sOutColTitle.Length > 0)
                                    {
                                        pFieldCmb.Items.Add(new NameValue(sOutColTitle, new NameValue(pRec.Item(i).m_strName, pRec.Item(i).m_nType)));
                                    }
                                    else
                                    {
                                        // Without a title the raw column name is shown.
                                        pFieldCmb.Items.Add(new NameValue(pRec.Item(i).m_strName, new NameValue(pRec.Item(i).m_strName, pRec.Item(i).m_nType)));
                                    }
                                }
                            }
                        }
                    }
                }

                if (pFieldCmb.Items.Count > 0)
                {
                    if ((sField != null))
                    {
                        for (i = 0; i <= pFieldCmb.Items.Count - 1; i++)
                        {
                            if (pFieldCmb.Items[i] != (object)"" && ((NameValue)pFieldCmb.Items[i]).NamedValue.ToString().ToUpper() == sField.ToUpper())
                            {
                                pFieldCmb.SelectedIndex = i;
                                break;
                            }
                        }
                    }

                    if (pFieldCmb.SelectedIndex == -1)
                        pFieldCmb.SelectedIndex = 0;
                }

                m_bResetField = false;
                returnValue = true;
                return returnValue;
            }
            catch (Exception ex)
            {
                CMsgSrv.SysMsg("Reset Field: " + ex.ToString(), CHaMsgInfo.MsgType.RPT_SystemError, CHaMsgInfo.MsgPlace.MsgBox, Microsoft.VisualBasic.MsgBoxStyle.Information);
            }
            finally
            {
                if (pTable != null)
                    pTable.Reset();
                m_bResetField = false;
            }
            return returnValue;
        }

        /// <summary>
        /// Switches the form to another element type: updates tab pages, renderer element type and
        /// caption, then loads that type's settings, fields, symbol preview and breaks.
        /// </summary>
        public async void optElmType_CheckedChanged(object eventSender, EventArgs eventArgs)
        {
            var oElmTypeOption = (System.Windows.Forms.RadioButton)eventSender;
            if (oElmTypeOption.Checked)
            {
                // Tags 0 to 5 are element types in radio order; the flow direction button's tag is
                // "6", which Convert.ToInt16 parses from the string.
                short nIndex = System.Convert.ToInt16(oElmTypeOption.Tag);

                // If flow direction is selected, show only the flow direction tab
                if (nIndex == 6)
                {
                    // Flow direction shows only the arrow tab and returns before touching the
                    // renderer's element type or settings.
                    if (ssTab.TabPages.Contains(_ssTab_TabPage0))
                        ssTab.TabPages.Remove(_ssTab_TabPage0);
                    if (ssTab.TabPages.Contains(_ssTab_TabPage1))
                        ssTab.TabPages.Remove(_ssTab_TabPage1);
                    if (!ssTab.TabPages.Contains(_ssTab_TabPage2))
                        ssTab.TabPages.Add(_ssTab_TabPage2);
                    return;
                }
                else
                {
                    // Page 1 is inserted at 0 and then page 0 at 0, giving the order 0, 1; the
                    // arrow tab is removed.
                    if (!ssTab.TabPages.Contains(_ssTab_TabPage1))
                        ssTab.TabPages.Insert(0, _ssTab_TabPage1);
                    if (!ssTab.TabPages.Contains(_ssTab_TabPage0))
                        ssTab.TabPages.Insert(0, _ssTab_TabPage0);
                    if (ssTab.TabPages.Contains(_ssTab_TabPage2))
                        ssTab.TabPages.Remove(_ssTab_TabPage2);
                }


                // Apply to m_Renderer
                this.m_Renderer.m_nElmType = nIndex + m_StartElm;

                // change text of from page
                string sCaptionString = m_sID;
                if (sCaptionString != "") { sCaptionString = "(" + sCaptionString + ")"; }
                // An ID "A" gives the caption "Map Display (A) - " plus the element type name;
                // without an ID the parentheses are omitted.
                this.Text = "Map Display " + sCaptionString + " - " + CHaModelSrv.Instance.GetStringElmType(nIndex + m_StartElm);

                // reload setting data
                if (m_bBeingInit)
                    return;

                // Settings of the newly chosen element type; a missing one is shown as defaults.
                var oRenderSetting = m_RenderSetting[nIndex + m_StartElm];
                if (oRenderSetting == null)
                    oRenderSetting = new CHaRenderSetting();

                // Set around LoadSetting so its radio changes do not trigger a second field reload
                // from optDataSource_CheckedChanged.
                m_bBeingInit = true;
                LoadSetting(oRenderSetting);
                m_bBeingInit = false;

                // The source type comes from the radio button LoadSetting just checked, and the
                // stored field is reselected.
                ResetFields((short)(this.optDataSourceOutput.Checked ? (int)CHaRenderSetting.SrcType.SRC_OUTPUT : (int)CHaRenderSetting.SrcType.SRC_DATABASE), oRenderSetting.m_sField);

                // set symbol
                var pSym = await GetSymbolByRow(-1);
                // Row -1 returns the element type's default symbol, previewed in picSymbol.
                if (null != pSym)
                {
                    ArcGIS.Desktop.Mapping.SymbolStyleItem? si = null;
                    System.Drawing.Bitmap bmp = null;
                    await ArcGIS.Desktop.Framework.Threading.Tasks.QueuedTask.Run(() =>
                    {
                        si = new ArcGIS.Desktop.Mapping.SymbolStyleItem()
                        {
                            Symbol = pSym,
                            PatchHeight = picSymbol.Height,
                            PatchWidth = picSymbol.Width
                        };

                        bmp = CHaRenderer.BitmapSourceToBitmap(si.PreviewImage as System.Windows.Media.Imaging.BitmapSource);
                    });
                    picSymbol.Image = bmp;
                }

                int[]? nPresetsColorresu = null;
                double[]? nPresetsSizeresu = null;
                // Presets come from the stored breaker for the reselected field of the new element
                // type, so its saved colours and sizes carry into the rebuild.
                SetDefaultSettings(out nPresetsColorresu, out nPresetsSizeresu);

                // renew renderer settings
                await ReorderBreaker(false, nPresetsColorresu, nPresetsSizeresu);
            }
        }

        
        /// <summary>
        /// Equal-interval breaks for a number field of a table file: scans all records for the
        /// minimum and maximum and returns nBreakCount upper bounds. Returns null if nBreakCount is
        /// below 1, the table cannot be opened, or an exception occurs.
        /// </summary>
        private double[]? GetTableBreakArrayNew(string sTable, string sField, int nBreakCount, int nClassifyType)
        {
            double[]? rBreaks = null;

            // nClassifyType is not read; equal intervals are always used.
            if (nBreakCount < 1)
                return rBreaks;

            XDBTable pTable = default;
            try
            {
                {
                    var withBlock = CHaXDBSrv.Instance;
                    pTable = withBlock.OpenTable(sTable, -999, -999);
                }

                if (pTable == null)
                    return rBreaks;

                // Start values make the first fetched value become both minimum and maximum.
                var min = double.MaxValue;
                var max = double.MinValue;


                int iFieldIndex;
                var pField = new HnField();

                // Records are visited from the first to the last accepted record; records whose
                // field cannot be fetched are skipped.
                if (pTable.RecTop(DBConst.XDBRecAccept.XDB_USERDELETED) == true)
                {
                    {
                        do
                        {
                            iFieldIndex = pTable.FindField(sField);
                            if (pTable.FetchField(iFieldIndex, pField, false) == true)
                            {
                                var value = pField.ToDouble;

                                if (value < min)
                                    min = value;

                                if (max < value)
                                    max = value;
                            }
                        }
                        while (pTable.RecSkip(1, (int)DBConst.XDBRecAccept.XDB_USERDELETED) == true);
                    }
                }

                // Breaks are upper bounds and the last equals the maximum: minimum 10, maximum 50
                // and 4 breaks give 20, 30, 40, 50.
                rBreaks = new double[nBreakCount];
                for (int i = 1; i <= nBreakCount; i++)
                    rBreaks[i - 1] = min + i * (max - min) / nBreakCount;
            }
            catch (Exception ex)
            {
                CMsgSrv.SysMsg($"GetBreakerArray: {ex}", CHaMsgInfo.MsgType.RPT_SystemError, CHaMsgInfo.MsgPlace.MsgBox, Microsoft.VisualBasic.MsgBoxStyle.Information);
            }
            finally
            {
                if (pTable != null)
                    pTable.Reset();
                pTable = null!;
            }

            return rBreaks;
        }

        /// <summary>
        /// Same equal-interval scan as GetTableBreakArrayNew, returning the breaks through rBreaks
        /// and success as the return value; bDoModal and nClassifyType are not read.
        /// </summary>
        private bool GetTableBreakArrayOld(string sTable, string sField, ref double[] rBreaks, int nBreakCount, int nClassifyType, bool bDoModal)
        {
            if (nBreakCount < 1)
                return false;

            bool returnValue = false;

            XDBTable pTable = default;
            try
            {
                {
                    var withBlock = CHaXDBSrv.Instance;
                    pTable = withBlock.OpenTable(sTable, -999, -999);
                }

                if (pTable == null)
                    return returnValue;

                var min = double.MaxValue;
                var max = double.MinValue;

                int iFieldIndex;
                var pField = new HnField();

                if (pTable.RecTop(DBConst.XDBRecAccept.XDB_USERDELETED))
                {
                    do
                    {
                        iFieldIndex = pTable.FindField(sField);
                        if (pTable.FetchField(iFieldIndex, pField, false) == true)
                        {
                            var value = pField.ToDouble;

                            if (value < min)
                                min = value;

                            if (max < value)
                                max = value;
                        }
                    }
                    while (pTable.RecSkip(1, (int)DBConst.XDBRecAccept.XDB_USERDELETED));
                }
                // rBreaks is replaced only after a successful scan; on failure the caller's array
                // stays as it was.
                rBreaks = new double[nBreakCount];

                for (var i = 1; i <= nBreakCount; i++)
                    rBreaks[i - 1] = min + i * (max - min) / nBreakCount;
                returnValue = true;
            }
            catch (Exception ex)
            {
                CMsgSrv.SysMsg($"GetBreakerArray: {ex}", CHaMsgInfo.MsgType.RPT_SystemError, CHaMsgInfo.MsgPlace.MsgBox, Microsoft.VisualBasic.MsgBoxStyle.Information);
            }
            finally
            {
                if (pTable != null)
                    pTable.Reset();
                pTable = null!;
            }

            return returnValue;
        }

        /// <summary>
        /// Equal-interval breaks from a file geodatabase table, with minimum and maximum taken from
        /// the table's statistics instead of a record scan. Returns null on any failure.
        /// </summary>
        private async Task<double[]?> GetTableBreakArrayNew2(string sGDBPath, string sTable, string sField, int nBreakCount, int nClassifyType)
        {
            double[]? rBreaks = null;

            string sGDBLocation = Path.GetDirectoryName(sGDBPath);
            string sGDBName = Path.GetFileName(sGDBPath);

            double min = 0.0, max = 0.0;
            bool isBreakValid = false;

            // Geodatabase access runs on the ArcGIS queued worker thread; the lambda reports
            // whether min and max were read.
            isBreakValid = await ArcGIS.Desktop.Framework.Threading.Tasks
                .QueuedTask.Run(async () =>
                {
                    try
                    {
                        using var gdb = await CHaProGeoDBSrv.GetFileGeodatabase(sGDBLocation, sGDBName);
                        using var table = gdb.OpenDataset<ArcGIS.Core.Data.Table>(sTable);
                        using var tableDef = table.GetDefinition();

                        // The field is matched by name without case; if none matches, First throws
                        // and the catch returns false.
                        var fields = tableDef.GetFields().First(f => f.Name.ToUpper().Equals(sField.ToUpper()));

                        ArcGIS.Core.Data.StatisticsDescription statisticsDescriptions
                            = new(fields, new List<ArcGIS.Core.Data.StatisticsFunction>() {
                                ArcGIS.Core.Data.StatisticsFunction.Max,
                                ArcGIS.Core.Data.StatisticsFunction.Min
                            });

                        ArcGIS.Core.Data.TableStatisticsDescription tableStatisticsDescriptions
                            = new(new List<ArcGIS.Core.Data.StatisticsDescription>() { statisticsDescriptions });

                        // One statistics request returns both Max and Min for the field.
                        var tableStats = table.CalculateStatistics(tableStatisticsDescriptions);

                        var result = tableStats.First();

                        min = result.StatisticsResults.First().Min;
                        max = result.StatisticsResults.First().Max;
                    }
                    catch (Exception)
                    {
                        return isBreakValid;
                    }

                    return true;
                });

            // No breaks are returned when the statistics could not be read.
            if (!isBreakValid)
            {
                return rBreaks;
            }

            // Same formula as the table version: minimum 0, maximum 100 and 4 breaks give 25, 50,
            // 75, 100.
            rBreaks = new double[nBreakCount];

            for (int i = 1; i <= nBreakCount; i++)
                rBreaks[i - 1] = min + i * (max - min) / nBreakCount;

            return rBreaks;
        }

        /// <summary>
        /// Picks where the values come from: category 2 reads the active scenario's output
        /// geodatabase, any other category reads the project join table for the element type.
        /// Returns null when no source is found or on error.
        /// </summary>
        private async Task<double[]?> GetBreakArrayNew(int nCatogory, int nElmType, string sField, int nBreakCount)
        {
            double[]? rBreaks = null;
            try
            {
                // The output geodatabase is <project key>.OUT\SCENARIO\<scenario>\<scenario>.gdb
                // of the active output scenario.
                if (nCatogory == 2) // output
                {
                    var activeScenarioName = HxDll.ScnGetActiveDataSet((int) eSCN_FILES.SF_OUT);
                    var gdbLocation = CHaPrjSrv.GetPrjKey() + ".OUT\\SCENARIO\\" + activeScenarioName;
                    int iOutputIndex = CHaOutputControl.Instance.GetActiveOutputIndex();
                    int iTimeIndex = CHaOutputControl.Instance.GetActiveTimeIndex();
                    // The table name joins the element table name with the active output and time
                    // indexes; table "T", output 1 and time 0 give "T_1_0".
                    var joinTableName= $"{CHaModelBaseSrv.Instance.ElmProperties[nElmType].TableName(3)}_{iOutputIndex}_{iTimeIndex}";

                    bool bOK = true;
                    using (var gdb = await CHaProGeoDBSrv.GetFileGeodatabase(gdbLocation, activeScenarioName))
                    {
                        // If that table does not exist yet, the element type is synchronised into
                        // the geodatabase first; breaks are computed only when that succeeds or
                        // the table already existed.
                        if (!await CHaProGeoDBSrv.IsTableExists($"{gdbLocation}\\{activeScenarioName}.gdb", joinTableName))
                        {
                            var pGeoDBSync = new CHaGeoDBSyncSrv();
                            bOK = await CHaMapSrv.Instance.SrvGeodatabaseSync.SynchronizeDataParallel(new List<int> { nElmType }, null);
                        }
                    }
                    if (bOK)
                        rBreaks = await GetTableBreakArrayNew2(gdbLocation+"\\"+activeScenarioName, joinTableName, sField, nBreakCount, (int)DM_CLASSIFY_TYPE.BYEQINTERVAL);
                }
                else
                {
                    // A negative join table handle means no table for this category and element
                    // type.
                    int pJoinTableInfo = CHaXDBSrv.Instance.GetJoinTableInfo(nCatogory, nElmType);
                    if (pJoinTableInfo < 0)
                        return rBreaks;

                    string sJoinTable = CHaXDBSrv.Instance.GetTableNameByTableInfo(pJoinTableInfo);
                    string sTable = CHaPrjSrv.GetPrjDBPath() + "\\" + sJoinTable;

                    rBreaks = GetTableBreakArrayNew(sTable, sField, nBreakCount, (int)DM_CLASSIFY_TYPE.BYEQINTERVAL);
                }
            }
            catch (Exception ex)
            {
                CMsgSrv.SysMsg($"GetBreakerArray: {ex}", CHaMsgInfo.MsgType.RPT_SystemError, CHaMsgInfo.MsgPlace.MsgBox, Microsoft.VisualBasic.MsgBoxStyle.Information);
            }

            return rBreaks;
        }

        /// <summary>
        /// Older break lookup: always reads the project join table for the category and element
        /// type, even for outputs, and fills rBreaks through GetTableBreakArrayOld.
        /// </summary>
        private bool GetBreakArrayOld(int nCatogory, int nElmType, string sFiled, ref double[] rBreaks, int nBreakCount, bool bDoModal)
        {
            bool returnValue = false;

            returnValue = false;

            try
            {
                int pJoinTableInfo = CHaXDBSrv.Instance.GetJoinTableInfo(nCatogory, nElmType);
                if (pJoinTableInfo < 0)
                    return returnValue;

                string sJoinTable = CHaXDBSrv.Instance.GetTableNameByTableInfo(pJoinTableInfo);
                string sTable = CHaPrjSrv.GetPrjDBPath() + "\\" + sJoinTable;

                returnValue = GetTableBreakArrayOld(sTable, sFiled, ref rBreaks, nBreakCount, (int)DM_CLASSIFY_TYPE.BYEQINTERVAL, bDoModal);
            }
            catch (Exception ex)
            {
                CMsgSrv.SysMsg($"GetBreakerArray: {ex}", CHaMsgInfo.MsgType.RPT_SystemError, CHaMsgInfo.MsgPlace.MsgBox, Microsoft.VisualBasic.MsgBoxStyle.Information);
            }

            return returnValue;
        }

        /// <summary>
        /// Rebuild without presets, so stored colours and sizes are kept or generated ones used.
        /// </summary>
        public async Task ReorderBreaker(bool bResetOldBreaker)
        {
            await ReorderBreaker(bResetOldBreaker, null, null);
        }

        /// <summary>
        /// Dispatches by map display type like ResetFields; the older builder is not awaited.
        /// </summary>
        public async Task ReorderBreaker(bool bResetOldBreaker, int[]? nPresetsColor = null, double[]? nPresetsSize = null)
        {
            if (m_Renderer.GetMapDisplayType() == 0)
            {
                ReorderBreakerOld(bResetOldBreaker, false, nPresetsColor, nPresetsSize);
            }
            else
            {
                await ReorderBreakerNew(bResetOldBreaker, nPresetsColor, nPresetsSize);
            }
        }

        /// <summary>
        /// Fills the break grid for the selected field of the current element type. It reuses the
        /// stored breaker unless there is none, a reset is asked for, or the stored reserved rows
        /// no longer match the renderer's inactive and domain-only flags; then it builds breaks
        /// from distinct values or equal intervals and assigns colours and sizes.
        /// </summary>
        public async Task ReorderBreakerNew(bool bResetOldBreaker, int[]? nPresetsColor = null, double[]? nPresetsSize = null)
        {
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

            double[]? rBreaks = null;
            var oStrHandle = new CHaStrHandle();

            try
            {
                // The form is disabled during the awaits below so no other handler can change the
                // controls; finally enables it again.
                this.Enabled = false;

                int nMaxBreakCount;

                // No bag or no selected field empties nothing except for the no-field case, which
                // clears the grid.
                var pPanelSetting = m_DataBag[this.m_Renderer.m_nElmType];
                if (pPanelSetting == null)
                    return;
                var pNameValue = GetActiveFieldInfo();
                if (pNameValue == null)
                {
                    this.spd.RowCount = 0;
                    return;
                }

                var nDataType = (DBConst.XDBFieldType)((NameValue)pNameValue.NamedValue).NamedValue;
                var sField = pNameValue.NamedValue.ToString();
                if (sField.Length < 1)
                    return;
                int nCatogory;
                // Output source gives the output category; otherwise a key containing "HYD" or
                // "DEMAND" anywhere, table name included, gives the external data category, and
                // all else the field category. IndexOf + 1 > 0 is true when the text is found.
                if (optDataSourceOutput.Checked)
                {
                    nCatogory = (int)DM_CLASSIFY_FIELDTYPE.BYOUTPUTS;
                }
                else if (sField.IndexOf("HYD") + 1 > 0 || sField.IndexOf("DEMAND") + 1 > 0)
                {
                    nCatogory = (int)DM_CLASSIFY_FIELDTYPE.BYEXTDATAS;
                }
                else
                {
                    nCatogory = (int)DM_CLASSIFY_FIELDTYPE.BYFIELDS;
                }

                var pPanelSettingItem = (CHaDataBreaker)pPanelSetting.Item(sField);
                // Database keys are "table.field"; the part after the first "." is kept so the
                // field is found by name in its table.
                if (this.optDataSourceDatabase.Checked)
                {
                    sField = oStrHandle.AfterFirstToken(sField, ".");
                }

                int[] nColor = new int[1];
                int nColorIndex;
                int i;

                // No stored breaker for this key means the grid must be built from scratch.
                var bDoRefresh = pPanelSettingItem == null;
                var bInactive = false;
                var bActive = false;
                if (bDoRefresh == false)
                {
                    // These two checks are case-sensitive and look only for the exact labels that
                    // SetAdditionalRenderLabel and GetUniqueValues write.
                    if (pPanelSettingItem.BreakLabel != null && pPanelSettingItem.BreakLabel.Count(l => l != null && "Inactive".Equals(l)) > 0)
                    {
                        bInactive = true;
                    }

                    if (pPanelSettingItem.BreakLabel != null && pPanelSettingItem.BreakLabel.Count(l => l != null && "Active".Equals(l)) > 0)
                    {
                        bActive = true;
                    }
                }

                if (bDoRefresh == false)
                {
                    // Reserved rows found by label, ignoring case and spaces, get the renderer's
                    // sentinel break values again, so later comparisons with DOMAIN_BREAK and
                    // INACTIVE_BREAK find them.
                    for (var index = 0; index < pPanelSettingItem.GetBreakCount(); index++)
                    {
                        if (pPanelSettingItem.BreakLabel[index].Trim().ToUpper().Equals("DOMAIN"))
                        {
                            ((object[])pPanelSettingItem.Break)[index] = this.m_Renderer.DOMAIN_BREAK;
                            ((object[])pPanelSettingItem.Break2)[index] = this.m_Renderer.DOMAIN_BREAK;
                        }

                        if (pPanelSettingItem.BreakLabel[index].Trim().ToUpper().Equals("ACTIVE"))
                        {
                            ((object[])pPanelSettingItem.Break)[index] = this.m_Renderer.ACTIVE_BREAK;
                            ((object[])pPanelSettingItem.Break2)[index] = this.m_Renderer.ACTIVE_BREAK;
                        }

                        if (pPanelSettingItem.BreakLabel[index].Trim().ToUpper().Equals("INACTIVE"))
                        {
                            ((object[])pPanelSettingItem.Break)[index] = this.m_Renderer.INACTIVE_BREAK;
                            ((object[])pPanelSettingItem.Break2)[index] = this.m_Renderer.INACTIVE_BREAK;
                        }
                    }
                }

                // Rebuild when there is no breaker, a reset is asked for, inactive rows are stored
                // but inactive is not shown, or domain-only rendering is on and no "Active" row
                // exists.
                if (bDoRefresh == true || bResetOldBreaker == true || (this.m_Renderer.m_bShowInactive == false && bInactive == true) || (this.m_Renderer.m_bRenderDomainOnly == true && bActive == false))
                {
                    // One more break than classes: "4" classes gives 5. Fewer than 2 classes
                    // returns with the grid unchanged, and more than 50 classes is capped at 51.
                    nMaxBreakCount = oStrHandle.Str2Lng(this.cmbClasses.Text) + 1;
                    if (nMaxBreakCount < 3)
                        return;
                    if (nMaxBreakCount > 51)
                        nMaxBreakCount = 51;

                    // On refresh or reset the stored breaker is left in the bag and a new one is
                    // built; SaveData later writes the grid into the bag's breaker.
                    if (bDoRefresh == true || bResetOldBreaker == true)
                        pPanelSettingItem = new CHaDataBreaker();

                    if (pPanelSettingItem == null)
                        return;

                    // Fields that are not numbers get one class per distinct value instead of
                    // intervals.
                    if (nDataType != DBConst.XDBFieldType.XDB_Number)
                    {
                        // A failed value read empties the grid; on success colours and sizes are
                        // set only for a refresh or reset.
                        if (this.GetUniqueValues(nCatogory, this.m_Renderer.m_nElmType, sField, nDataType, pPanelSettingItem))
                        {
                            if ((bDoRefresh == true || bResetOldBreaker == true) && pPanelSettingItem.GetBreakCount() > 0)
                            {
                                var rDefSize = this.m_Renderer.GetDefaultSymbolSize(this.m_Renderer.m_nElmType);
                                if (pPanelSettingItem.BreakLabel.Count(l => l != null && (l.ToUpper() == "ACTIVE" || l.ToUpper() == "DOMAIN" || l.ToUpper() == "INACTIVE")) > 0)
                                {
                                    // Class count excludes the reserved rows: 3 values plus domain
                                    // and inactive rows give 5 breaks and 3 classes.
                                    nMaxBreakCount = m_Renderer.m_bShowInactive ? pPanelSettingItem.GetBreakCount() - 2 : pPanelSettingItem.GetBreakCount() - 1;
                                }
                                else
                                {
                                    nMaxBreakCount = pPanelSettingItem.GetBreakCount();
                                }

                                // Presets are used only when their length equals the class count;
                                // otherwise they are dropped.
                                if (nPresetsColor != null && nPresetsColor.Length != nMaxBreakCount)
                                    nPresetsColor = null;

                                if (nPresetsSize != null && nPresetsSize.Length != nMaxBreakCount)
                                    nPresetsSize = null;

                                if (nPresetsColor == null)
                                {
                                    nColor = new int[nMaxBreakCount];
                                    // Without preset colours each class gets a generated colour.
                                    CHaRenderer.UtilRndColors(ref nColor, 0);
                                }

                                for (i = 0; i <= nMaxBreakCount - 1; i++)
                                {
                                    pPanelSettingItem.Size[i] = nPresetsSize != null ? nPresetsSize[i] : rDefSize;
                                    pPanelSettingItem.Color[i] = nPresetsColor != null ? nPresetsColor[i] : nColor[i];
                                }

                                // Gives the trailing domain and inactive rows their fixed sizes
                                // and colours.
                                SetAdditionalRenderClassBreak( pPanelSettingItem);
                            }
                        }
                        else
                        {
                            this.spd.RowCount = 0;
                            return;
                        }
                    }
                    else
                    {
                        // number data
                        rBreaks = await this.GetBreakArrayNew(nCatogory, this.m_Renderer.m_nElmType, sField, nMaxBreakCount - 1);

                        // Number fields ask for one break fewer than nMaxBreakCount; 4 breaks give
                        // 5 rows, or 6 when inactive rows are shown. No breaks returns with the
                        // grid unchanged.
                        if (rBreaks != null && rBreaks.Length != 0)
                        {
                            if (this.m_Renderer.m_bShowInactive)
                            {
                                nMaxBreakCount = rBreaks.Length + 2;
                            }
                            else
                            {
                                nMaxBreakCount = rBreaks.Length + 1;
                            }

                            // Breaks fill the first slots, then the domain sentinel and, if shown,
                            // the inactive sentinel take the last one or two.
                            pPanelSettingItem.SetBreakCount(nMaxBreakCount);
                            for (i = 0; i < rBreaks.Length; i++)
                                ((object[])pPanelSettingItem.Break)[i] = rBreaks[i];
                            if (this.m_Renderer.m_bShowInactive == true)
                            {
                                ((object[])pPanelSettingItem.Break)[pPanelSettingItem.GetBreakCount() - 2] = this.m_Renderer.DOMAIN_BREAK;
                                ((object[])pPanelSettingItem.Break)[pPanelSettingItem.GetBreakCount() - 1] = this.m_Renderer.INACTIVE_BREAK;
                            }
                            else
                            {
                                ((object[])pPanelSettingItem.Break)[pPanelSettingItem.GetBreakCount() - 1] = this.m_Renderer.DOMAIN_BREAK;
                            }
                        }
                        else
                        {
                            return;
                        }

                        // Colour rendering: preset colours whose length matches the break count
                        // are used; otherwise a new breaker gets a ramp from picFrom to picTo and
                        // a reused one gets pastel generated colours.
                        if (this.optRenderMethodColors.Checked)
                        {
                            int[] nColors;
                            if (nPresetsColor != null && nPresetsColor.Length != rBreaks.Length)
                                nPresetsColor = null;

                            if (nPresetsSize != null && nPresetsSize.Length != rBreaks.Length)
                                nPresetsSize = null;

                            if (null == nPresetsColor)
                            {
                                nColors = new int[rBreaks.Length];
                                // The ramp from the two colour boxes applies only when no breaker
                                // was stored.
                                if (bDoRefresh == true)
                                {
                                    CHaRenderer.UtilRampColors(ref nColors, System.Drawing.ColorTranslator.ToOle(picFrom.BackColor), System.Drawing.ColorTranslator.ToOle(picTo.BackColor));
                                }
                                else
                                {
                                    CHaRenderer.UtilRndColors(ref nColors, (int)CHaRenderer.DM_COLORRAMP.IDs_RampPastel);
                                }
                            }
                            else
                            {
                                nColors = nPresetsColor;
                            }

                            var rDefSize = this.m_Renderer.GetDefaultSymbolSize(this.m_Renderer.m_nElmType);
                            for (i = 0; i < rBreaks.Length; i++)
                            {
                                if (bDoRefresh == true)
                                {
                                    pPanelSettingItem.Color[i] = nColors[i];
                                }
                                else
                                {
                                    pPanelSettingItem.Color[i] = i >= (int)CHaRenderer.DM_COLORRAMP.IDs_RampPastel || nPresetsColor != null ? nColors[i] : pPanelSettingItem.Color[i];
                                }

                                pPanelSettingItem.Size[i] = nPresetsSize != null ? nPresetsSize[i] : rDefSize;
                            }

                            SetAdditionalRenderClassBreak( pPanelSettingItem);
                        }
                        else
                        {
                            if (nPresetsColor != null && nPresetsColor.Length != rBreaks.Length)
                                nPresetsColor = null;

                            if (nPresetsSize != null && nPresetsSize.Length != rBreaks.Length)
                                nPresetsSize = null;

                            // Symbol size rendering: every class gets preset or default colour,
                            // and sizes are presets or are spaced from the "from" to the "to"
                            // size.
                            nColorIndex = this.m_Renderer.GetDefaultSymbolColor(this.m_Renderer.m_nElmType);
                            var rFromSymSize = oStrHandle.Str2Dbl(this.txtFromSymSize.Text);
                            var rToSymSize = oStrHandle.Str2Dbl(this.txtToSymSize.Text);
                            for (i = 0; i < rBreaks.Length; i++)
                            {
                                pPanelSettingItem.Color[i] = nPresetsColor != null ? nPresetsColor[i] : nColorIndex;

                                if (nPresetsSize != null)
                                {
                                    pPanelSettingItem.Size[i] = nPresetsSize[i];
                                }
                                else
                                {
                                    if (i == 0)
                                    {
                                        pPanelSettingItem.Size[i] = rFromSymSize;
                                    }
                                    else if (i == rBreaks.Length - 1)
                                    {
                                        pPanelSettingItem.Size[i] = rToSymSize;
                                    }
                                    else
                                    {
                                        // 4 breaks from size 2 to 8 give 2, 4, 6, 8.
                                        pPanelSettingItem.Size[i] = rFromSymSize + i * (rToSymSize - rFromSymSize) / (rBreaks.Length - 1);
                                    }
                                }
                            }

                            SetAdditionalRenderClassBreak( pPanelSettingItem);
                        }

                        // Set Additional Items, Domain/Inactive
                        int nDecimal = HxDll.Hx_GetSysLong((int)SysParameter.LongDecimal);
                        // The unit for the labels is the text between the first "(" and ")" of the
                        // display name, so "Pressure (psi)" gives "psi".
                        var sName = pNameValue.Name;
                        var sUnit = string.Empty;
                        if (sName.IndexOf('(') != -1 && sName.IndexOf(')') != -1)
                            sUnit = sName.Substring(sName.IndexOf('(') + 1, sName.IndexOf(')') - sName.IndexOf('(') - 1);

                        // Labels for the classes are computed from the breaks and the trailing
                        // rows are labelled "Domain" or "Active" and "Inactive".
                        SetAdditionalRenderLabel( pPanelSettingItem, nDecimal, sUnit);
                    }
                }

                if (pPanelSettingItem == null)
                    return;
                // The grid shows every break of the breaker, including reserved rows, which are
                // hidden below.
                this.spd.RowCount = pPanelSettingItem.GetBreakCount();
                var C = (int)SpreadFile.ColumnFile.Break;
                // Breaks of number fields can be edited with the system decimal places; integer
                // and text breaks are locked because they come from the distinct values.
                if (nDataType == DBConst.XDBFieldType.XDB_Number)
                {
                    int row = 0;
                    this.spd.ColumnHeader.Columns[C].Label = Properties.Resources.IDS_Break;
                    {
                        var withBlock = new FarPoint.Win.Spread.CellType.NumberCellType();
                        withBlock.DecimalPlaces = (short)HxDll.Hx_GetSysLong((int)SysParameter.LongDecimal);
                        withBlock.MinimumValue = -999999.0d;
                        withBlock.MaximumValue = 9.9999999999e10;
                        this.spd.Columns[C].CellType = withBlock;
                        this.spd.Columns[C].Locked = false;
                    }
                }
                else if (nDataType == DBConst.XDBFieldType.XDB_Int)
                {
                    int row = 0;
                    this.spd.ColumnHeader.Columns[C].Label = Properties.Resources.IDS_Break;
                    {
                        var withBlock = new FarPoint.Win.Spread.CellType.NumberCellType();
                        withBlock.DecimalPlaces = 0;
                        withBlock.MinimumValue = -999999.0d;
                        withBlock.MaximumValue = 9.9999999999e10;
                        this.spd.Columns[C].CellType = withBlock;
                        this.spd.Columns[C].Locked = true;
                    }
                }
                else
                {
                    int row = 0;
                    this.spd.ColumnHeader.Columns[C].Label = Properties.Resources.IDS_Break;
                    {
                        var withBlock = new FarPoint.Win.Spread.CellType.TextCellType();
                        withBlock.Static = false;
                        this.spd.Columns[C].CellType = withBlock;
                        this.spd.Columns[C].Locked = true;
                    }
                }

                {
                    int row, col;
                    // Every grid row mirrors one break: colour, size, the break from Break2 and
                    // its label.
                    for (var i2 = 0; i2 <= pPanelSettingItem.GetBreakCount() - 1; i2++)
                    {
                        row = i2;
                        col = (int)SpreadFile.ColumnFile.Color;
                        this.spd.Cells[row, col].BackColor = System.Drawing.ColorTranslator.FromOle(pPanelSettingItem.Color[i2]);


                        col = (int)SpreadFile.ColumnFile.Size;
                        this.spd.Cells[row, col].Text = pPanelSettingItem.Size[i2].ToString();

                        col = (int)SpreadFile.ColumnFile.Break;
                        this.spd.Cells[row, col].Text = ((object[])pPanelSettingItem.Break2)[i2].ToString();

                        col = (int)SpreadFile.ColumnFile.Label;
                        this.spd.Cells[row, col].Text = pPanelSettingItem.BreakLabel[i2];


                        // Hide domain and inactive rows
                        if (((object[])pPanelSettingItem.Break2)[i2].ToString().Equals(this.m_Renderer.DOMAIN_BREAK.ToString()) || ((object[])pPanelSettingItem.Break2)[i2].ToString().Equals(this.m_Renderer.INACTIVE_BREAK.ToString()))
                        {
                            // Rows whose break equals the domain or inactive sentinel are hidden
                            // but still saved by SaveData.
                            this.spd.SetRowVisible(row, false);
                        }
                        else
                        {
                            this.spd.SetRowVisible(row, true);
                        }
                    }


                    if (this.spd.RowCount > 0)
                    {
                        // The class combo is set to the number of class rows: 6 rows with inactive
                        // shown give "4".
                        this.cmbClasses.Text = m_Renderer.m_bShowInactive ? Convert.ToString(this.spd.RowCount - 2) : Convert.ToString(this.spd.RowCount - 1);
                    }

                }

                // Unit, prefix and suffix stored with the breaker are shown on the label tab.
                this.chkUnit.CheckState = pPanelSettingItem.Unit ? CheckState.Checked : CheckState.Unchecked;
                this.txtPrefix.Text = pPanelSettingItem.Prefix;
                this.txtSurfix.Text = pPanelSettingItem.Surfix;
            }
            catch (Exception)
            {
                // Any failure while building empties the grid instead of leaving partial rows.
                this.spd.RowCount = 0;
            }
            finally
            {
                // Refreshes the symbol preview for the active row, or row 0; column -1 keeps the
                // colour dialog of fpSpd_CellClick from opening.
                this.fpSpd_CellClick(this.fpSpd, new FarPoint.Win.Spread.CellClickEventArgs(null, this.spd.ActiveRow is null ? 0 : this.spd.ActiveRow.Index, -1, 0, 0, System.Windows.Forms.MouseButtons.None, false, false));
                this.Enabled = true;
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            }
        }

        /// <summary>
        /// Older grid builder for map display type 0; same steps as ReorderBreakerNew, but number
        /// breaks come from GetBreakArrayOld's synchronous table scan and the form is not disabled.
        /// </summary>
        public async void ReorderBreakerOld(bool bResetOldBreaker, bool bDoModal, int[]? nPresetsColor = null, double[]? nPresetsSize = null)
        {
            try
            {
                // bDoModal only controls whether the application mouse cursor is changed here.
                if (!bDoModal)
                    CHaMapSrv.Instance.AoApp.SetMouseCursor(2);

                double[]? rBreaks = new double[1];
                var oStrHandle = new CHaStrHandle();

                int nMaxBreakCount;

                var pPanelSetting = m_DataBag[this.m_Renderer.m_nElmType];
                if (pPanelSetting == null)
                    return;
                var pNameValue = GetActiveFieldInfo();
                if (pNameValue == null)
                {
                    this.spd.RowCount = 0;
                    return;
                }

                var nDataType = (DBConst.XDBFieldType)((NameValue)pNameValue.NamedValue).NamedValue;
                var sField = pNameValue.NamedValue.ToString();
                if (sField.Length < 1)
                    return;
                int nCatogory;
                if (this.optDataSourceOutput.Checked)
                {
                    nCatogory = (int)DM_CLASSIFY_FIELDTYPE.BYOUTPUTS;
                }
                else if (sField.IndexOf("HYD") + 1 > 0 || sField.IndexOf("DEMAND") + 1 > 0)
                {
                    nCatogory = (int)DM_CLASSIFY_FIELDTYPE.BYEXTDATAS;
                }
                else
                {
                    nCatogory = (int)DM_CLASSIFY_FIELDTYPE.BYFIELDS;
                }

                var pPanelSettingItem = (CHaDataBreaker)pPanelSetting.Item(sField);
                if (this.optDataSourceDatabase.Checked)
                {
                    sField = oStrHandle.AfterFirstToken(sField, ".");
                }

                int[] nColor = new int[1];
                int nColorIndex;
                int i;

                var bDoRefresh = pPanelSettingItem == null;
                var bInactive = false;
                var bActive = false;
                if (bDoRefresh == false)
                {
                    if (pPanelSettingItem.BreakLabel != null)
                    {
                        if (pPanelSettingItem.BreakLabel.Count(l => l != null && l.Equals("Inactive")) > 0)
                        {
                            bInactive = true;
                        }
                    }

                    if (pPanelSettingItem.BreakLabel != null)
                    {
                        if (pPanelSettingItem.BreakLabel.Count(l => l != null && l.Equals("Active")) > 0)
                        {
                            bActive = true;
                        }
                    }

                    for (i = 0; i < pPanelSettingItem.GetBreakCount(); i++)
                    {
                        if (pPanelSettingItem.BreakLabel[i].Trim().ToUpper().Equals("DOMAIN"))
                        {
                            ((object[])pPanelSettingItem.Break)[i] = m_Renderer.DOMAIN_BREAK;
                            ((object[])pPanelSettingItem.Break2)[i] = m_Renderer.DOMAIN_BREAK;
                        }

                        if (pPanelSettingItem.BreakLabel[i].Trim().ToUpper().Equals("ACTIVE"))
                        {
                            ((object[])pPanelSettingItem.Break)[i] = m_Renderer.ACTIVE_BREAK;
                            ((object[])pPanelSettingItem.Break2)[i] = m_Renderer.ACTIVE_BREAK;
                        }

                        if (pPanelSettingItem.BreakLabel[i].Trim().ToUpper().Equals("INACTIVE"))
                        {
                            ((object[])pPanelSettingItem.Break)[i] = m_Renderer.INACTIVE_BREAK;
                            ((object[])pPanelSettingItem.Break2)[i] = m_Renderer.INACTIVE_BREAK;
                        }
                    }
                }

                if (bDoRefresh == true || bResetOldBreaker == true || (this.m_Renderer.m_bShowInactive == false && bInactive == true) || (this.m_Renderer.m_bRenderDomainOnly == true && bActive == false))
                {
                    nMaxBreakCount = oStrHandle.Str2Lng(this.cmbClasses.Text) + 1;
                    if (nMaxBreakCount < 3)
                        return;
                    if (nMaxBreakCount > 51)
                        nMaxBreakCount = 51;

                    if (bDoRefresh == true || bResetOldBreaker == true)
                        pPanelSettingItem = new CHaDataBreaker();

                    if (pPanelSettingItem == null)
                        return;

                    if (nDataType != DBConst.XDBFieldType.XDB_Number)
                    {
                        if (this.GetUniqueValues(nCatogory, this.m_Renderer.m_nElmType, sField, nDataType, pPanelSettingItem))
                        {
                            if ((bDoRefresh == true || bResetOldBreaker == true) && pPanelSettingItem.GetBreakCount() > 0)
                            {
                                var rDefSize = this.m_Renderer.GetDefaultSymbolSize(this.m_Renderer.m_nElmType);
                                if (pPanelSettingItem.BreakLabel.Count(l => l != null && (l.ToUpper() == "ACTIVE" || l.ToUpper() == "DOMAIN" || l.ToUpper() == "INACTIVE")) > 0)
                                {
                                    nMaxBreakCount = m_Renderer.m_bShowInactive
                                        ? pPanelSettingItem.GetBreakCount() - 2
                                        : pPanelSettingItem.GetBreakCount() - 1;
                                }
                                else
                                {
                                    nMaxBreakCount = pPanelSettingItem.GetBreakCount();
                                }

                                if (nPresetsColor != null && nPresetsColor.Length != nMaxBreakCount)
                                    nPresetsColor = null;

                                if (nPresetsSize != null && nPresetsSize.Length != nMaxBreakCount)
                                    nPresetsSize = null;

                                if (nPresetsColor == null)
                                {
                                    nColor = new int[nMaxBreakCount];
                                    CHaRenderer.UtilRndColors(ref nColor, 0);
                                }

                                for (i = 0; i <= nMaxBreakCount - 1; i++)
                                {
                                    pPanelSettingItem.Size[i] = nPresetsSize != null ? nPresetsSize[i] : rDefSize;
                                    pPanelSettingItem.Color[i] = nPresetsColor != null ? nPresetsColor[i] : nColor[i];
                                }

                                this.SetAdditionalRenderClassBreak( pPanelSettingItem);
                            }
                        }
                        else
                        {
                            this.spd.RowCount = 0;
                            return;
                        }
                    }
                    else
                    {
                        // A failed break lookup returns with the grid unchanged; a success
                        // replaces the breaks like the newer builder.
                        if (this.GetBreakArrayOld(nCatogory, this.m_Renderer.m_nElmType, sField, ref rBreaks, nMaxBreakCount - 1, bDoModal))
                        {
                            if (rBreaks == null)
                                return;

                            if (m_Renderer.m_bShowInactive)
                            {
                                nMaxBreakCount = rBreaks.Length + 2;
                            }
                            else
                            {
                                nMaxBreakCount = rBreaks.Length + 1;
                            }
                            pPanelSettingItem.SetBreakCount(nMaxBreakCount);

                            for (i = 0; i < rBreaks.Length; i++)
                                ((object[])pPanelSettingItem.Break)[i] = rBreaks[i];

                            if (this.m_Renderer.m_bShowInactive == true)
                            {
                                ((object[])pPanelSettingItem.Break)[pPanelSettingItem.GetBreakCount() - 2] = m_Renderer.DOMAIN_BREAK;
                                ((object[])pPanelSettingItem.Break)[pPanelSettingItem.GetBreakCount() - 1] = m_Renderer.INACTIVE_BREAK;
                            }
                            else
                            {
                                ((object[])pPanelSettingItem.Break)[pPanelSettingItem.GetBreakCount() - 1] = m_Renderer.DOMAIN_BREAK;
                            }
                        }
                        else
                        {
                            return;
                        }

                        if (this.optRenderMethodColors.Checked)
                        {
                            int[] nColors;

                            if (nPresetsColor != null && nPresetsColor.Length != rBreaks.Length)
                                nPresetsColor = null;

                            if (nPresetsSize != null && nPresetsSize.Length != rBreaks.Length)
                                nPresetsSize = null;

                            if (nPresetsColor == null)
                            {
                                nColors = new int[rBreaks.Length];
                                if (bDoRefresh == true)
                                {
                                    CHaRenderer.UtilRampColors(ref nColors, System.Drawing.ColorTranslator.ToOle(picFrom.BackColor), System.Drawing.ColorTranslator.ToOle(picTo.BackColor));
                                }
                                else
                                {
                                    CHaRenderer.UtilRndColors(ref nColors, (int)CHaRenderer.DM_COLORRAMP.IDs_RampPastel);
                                }
                            }
                            else
                            {
                                nColors = nPresetsColor;
                            }

                            var rDefSize = this.m_Renderer.GetDefaultSymbolSize(this.m_Renderer.m_nElmType);
                            for (i = 0; i < rBreaks.Length; i++)
                            {
                                if (bDoRefresh == true)
                                {
                                    pPanelSettingItem.Color[i] = nColors[i];
                                }
                                else
                                {
                                    pPanelSettingItem.Color[i] = i >= (int)CHaRenderer.DM_COLORRAMP.IDs_RampPastel || nPresetsColor != null ? nColors[i] : pPanelSettingItem.Color[i];
                                }

                                pPanelSettingItem.Size[i] = nPresetsSize != null ? nPresetsSize[i] : rDefSize;
                            }

                            this.SetAdditionalRenderClassBreak( pPanelSettingItem);
                        }
                        else
                        {
                            if (nPresetsColor != null && nPresetsColor.Length != rBreaks.Length)
                                nPresetsColor = null;
                            if (nPresetsSize != null && nPresetsSize.Length != rBreaks.Length)
                                nPresetsSize = null;

                            nColorIndex = this.m_Renderer.GetDefaultSymbolColor(this.m_Renderer.m_nElmType);
                            var rFromSymSize = oStrHandle.Str2Dbl(this.txtFromSymSize.Text);
                            var rToSymSize = oStrHandle.Str2Dbl(this.txtToSymSize.Text);
                            for (i = 0; i < rBreaks.Length; i++)
                            {
                                pPanelSettingItem.Color[i] = nPresetsColor != null ? nPresetsColor[i] : nColorIndex;

                                if (nPresetsSize != null)
                                {
                                    pPanelSettingItem.Size[i] = nPresetsSize[i];
                                }
                                else
                                {
                                    if (i == 0)
                                    {
                                        pPanelSettingItem.Size[i] = rFromSymSize;
                                    }
                                    else if (i == rBreaks.Length - 1)
                                    {
                                        pPanelSettingItem.Size[i] = rToSymSize;
                                    }
                                    else
                                    {
                                        pPanelSettingItem.Size[i] = rFromSymSize + i * (rToSymSize - rFromSymSize) / (rBreaks.Length - 1);
                                    }
                                }
                            }

                            this.SetAdditionalRenderClassBreak( pPanelSettingItem);
                        }

                        // Set Additional Items, Domain/Inactive
                        int nDecimal = HxDll.Hx_GetSysLong((int)SysParameter.LongDecimal);
                        var sName = pNameValue.Name;
                        var sUnit = string.Empty;
                        if (sName.IndexOf('(') != -1 && sName.IndexOf(')') != -1)
                            sUnit = sName.Substring(sName.IndexOf('(') + 1, sName.IndexOf(')') - sName.IndexOf('(') - 1);

                        this.SetAdditionalRenderLabel( pPanelSettingItem, nDecimal, sUnit);
                    }
                }

                if (pPanelSettingItem == null)
                    return;

                // From here the grid is filled exactly as in ReorderBreakerNew.
                this.spd.RowCount = pPanelSettingItem.GetBreakCount();
                var nBreakerColumn = (int)SpreadFile.ColumnFile.Break;



                if (nDataType == DBConst.XDBFieldType.XDB_Number)
                {
                    int row = 0;
                    this.spd.ColumnHeader.Columns[nBreakerColumn].Label = Properties.Resources.IDS_Break;
                    {
                        var withBlock = new FarPoint.Win.Spread.CellType.NumberCellType();
                        withBlock.DecimalPlaces = (short)HxDll.Hx_GetSysLong((int)SysParameter.LongDecimal);
                        withBlock.MinimumValue = -999999.0d;
                        withBlock.MaximumValue = 9.9999999999e10;
                        this.spd.Columns[nBreakerColumn].CellType = withBlock;
                        this.spd.Columns[nBreakerColumn].Locked = false;
                    }
                }
                else if (nDataType == DBConst.XDBFieldType.XDB_Int)
                {
                    int row = 0;
                    this.spd.ColumnHeader.Columns[nBreakerColumn].Label = Properties.Resources.IDS_Break;
                    {
                        var withBlock = new FarPoint.Win.Spread.CellType.NumberCellType();
                        withBlock.DecimalPlaces = 0;
                        withBlock.MinimumValue = -999999.0d;
                        withBlock.MaximumValue = 9.9999999999e10;
                        this.spd.Columns[nBreakerColumn].CellType = withBlock;
                        this.spd.Columns[nBreakerColumn].Locked = true;
                    }
                }
                else
                {
                    int row = 0;
                    this.spd.ColumnHeader.Columns[nBreakerColumn].Label = Properties.Resources.IDS_Break;
                    {
                        var withBlock = new FarPoint.Win.Spread.CellType.TextCellType();
                        withBlock.Static = false;
                        this.spd.Columns[nBreakerColumn].CellType = withBlock;
                        this.spd.Columns[nBreakerColumn].Locked = true;
                    }
                }

                {
                    int row, col;
                    for (i = 0; i <= pPanelSettingItem.GetBreakCount() - 1; i++)
                    {
                        row = i;
                        col = (int)SpreadFile.ColumnFile.Color;
                        this.spd.Cells[row, col].BackColor = System.Drawing.ColorTranslator.FromOle(pPanelSettingItem.Color[i]);

                        col = (int)SpreadFile.ColumnFile.Size;
                        this.spd.Cells[row, col].Text = pPanelSettingItem.Size[i].ToString();

                        col = (int)SpreadFile.ColumnFile.Break;
                        this.spd.Cells[row, col].Text = ((object[])pPanelSettingItem.Break2)[i].ToString();

                        col = (int)SpreadFile.ColumnFile.Label;
                        this.spd.Cells[row, col].Text = pPanelSettingItem.BreakLabel[i];

                        if (((object[])pPanelSettingItem.Break2)[i].ToString().Equals(m_Renderer.DOMAIN_BREAK.ToString()) || ((object[])pPanelSettingItem.Break2)[i].ToString().Equals(m_Renderer.INACTIVE_BREAK.ToString()))
                        {
                            this.spd.SetRowVisible(row, false);
                        }
                        else
                        {
                            this.spd.SetRowVisible(row, true);
                        }
                    }


                    if (this.spd.RowCount > 0)
                    {
                        this.cmbClasses.Text = m_Renderer.m_bShowInactive ? Convert.ToString(this.spd.RowCount - 2) : Convert.ToString(this.spd.RowCount - 1);
                    }

                }

                this.chkUnit.CheckState = pPanelSettingItem.Unit ? CheckState.Checked : CheckState.Unchecked;
                this.txtPrefix.Text = pPanelSettingItem.Prefix;
                this.txtSurfix.Text = pPanelSettingItem.Surfix;
            }
            catch (Exception)
            {
                this.spd.RowCount = 0;
            }
            finally
            {
                this.fpSpd_CellClick(this.fpSpd, new FarPoint.Win.Spread.CellClickEventArgs(null, this.spd.ActiveRow is null ? 0 : this.spd.ActiveRow.Index, -1, 0, 0, System.Windows.Forms.MouseButtons.None, false, false));
            }
        }

        /// <summary>
        /// Fills pDataBreaker with one break per distinct value of a field, followed by a domain
        /// row and, when inactive rows are shown, an inactive row. Returns false if the table,
        /// field or records are missing or on error.
        /// </summary>
        private bool GetUniqueValues(int nCatogory, int nElmType, string sFiled, DBConst.XDBFieldType nDataType, CHaDataBreaker pDataBreaker)
        {
            bool returnValue = false;

            XDBTable pTable = null!;

            try
            {
                returnValue = false;

                // Boolean fields need no table: breaks 0 "No" and 1 "Yes", then the domain row
                // labelled "Active" under domain-only rendering or "Domain", then "Inactive" if
                // shown.
                if (nDataType == DBConst.XDBFieldType.XDB_Bool)
                {
                    var nCount = m_Renderer.m_bShowInactive ? 4 : 3;
                    pDataBreaker.SetBreakCount(nCount);
                    ((object[])pDataBreaker.Break2)[0] = 0;
                    pDataBreaker.BreakLabel[0] = "No";
                    ((object[])pDataBreaker.Break2)[1] = 1;
                    pDataBreaker.BreakLabel[1] = "Yes";
                    ((object[])pDataBreaker.Break2)[2] = m_Renderer.DOMAIN_BREAK;
                    if (m_Renderer.m_bRenderDomainOnly)
                    {
                        pDataBreaker.BreakLabel[2] = "Active";
                    }
                    else
                    {
                        pDataBreaker.BreakLabel[2] = "Domain";
                    }
                    if (m_Renderer.m_bShowInactive)
                    {
                        ((object[])pDataBreaker.Break2)[3] = m_Renderer.INACTIVE_BREAK;
                        pDataBreaker.BreakLabel[3] = "Inactive";
                    }
                }
                else
                {
                    // Values are read from the join table for the category and element type.
                    int pJoinTableInfo = CHaXDBSrv.Instance.GetJoinTableInfo(nCatogory, nElmType);
                    if (pJoinTableInfo < 0)
                        return returnValue;

                    pTable = CHaXDBSrv.Instance.OpenTableEx(pJoinTableInfo, -999, -999);
                    if (pTable == null)
                        return returnValue;

                    int nFieldIndex = pTable.FindField(sFiled);
                    // Field indexes below 1 are treated as field not found.
                    if (nFieldIndex < 1)
                        return returnValue;

                    int nCount = pTable.RecCount(1);
                    if (nCount < 1)
                        return returnValue;

                    // No first record means no values.
                    if (pTable.RecTop(1) == false)
                        return returnValue;

                    // Sized to the record count so even all-distinct values fit.
                    var pFieldValues = new string[nCount - 1 + 1];
                    short nUniqueCount = 0;
                    var pField = new HnField();

                    do
                    {
                        if (pTable.FetchField(nFieldIndex, pField, false))
                        {
                            var bIsFound = false;
                            var sValue = CHaStrHandle.StrTrim(pField.Value);
                            // Values are trimmed and empty ones skipped; each new value is
                            // compared with all earlier ones, so the order of first appearance is
                            // kept.
                            if (sValue.Length > 0)
                            {
                                if (nUniqueCount > 0)
                                {
                                    var i = 0;
                                    for (i = 0; i <= nUniqueCount - 1; i++)
                                    {
                                        if (sValue == pFieldValues[i])
                                        {
                                            bIsFound = true;
                                            break;
                                        }
                                    }

                                    if (bIsFound == false)
                                    {
                                        pFieldValues[nUniqueCount] = sValue;
                                        nUniqueCount = (short)(nUniqueCount + 1);
                                    }
                                }
                                else
                                {
                                    pFieldValues[nUniqueCount] = sValue;
                                    nUniqueCount = (short)(nUniqueCount + 1);
                                }
                            }
                        }
                    }
                    while (pTable.RecSkip(1, 1));
                    // Values "A", "B" and "C" with inactive shown give 5 breaks: A, B, C, domain,
                    // inactive. Domain and inactive breaks are stored as text, like the values.
                    var nBreakCount = m_Renderer.m_bShowInactive ? nUniqueCount + 2 : nUniqueCount + 1;

                    pDataBreaker.SetBreakCount(nBreakCount);
                    if (nUniqueCount > 0)
                    {
                        var i = 0;
                        for (i = 0; i <= nUniqueCount - 1; i++)
                        {
                            ((object[])pDataBreaker.Break2)[i] = pFieldValues[i];
                            pDataBreaker.BreakLabel[i] = pFieldValues[i];
                        }
                    }
                    ((object[])pDataBreaker.Break2)[nUniqueCount] = m_Renderer.DOMAIN_BREAK.ToString();
                    // The domain row's label follows the domain-only flag, which ReorderBreaker
                    // later checks for "Active".
                    if (m_Renderer.m_bRenderDomainOnly)
                    {
                        pDataBreaker.BreakLabel[nUniqueCount] = "Active";
                    }
                    else
                    {
                        pDataBreaker.BreakLabel[nUniqueCount] = "Domain";
                    }
                    if (m_Renderer.m_bShowInactive)
                    {
                        ((object[])pDataBreaker.Break2)[nUniqueCount + 1] = m_Renderer.INACTIVE_BREAK.ToString();
                        pDataBreaker.BreakLabel[nUniqueCount + 1] = "Inactive";
                    }
                }

                returnValue = true;
            }
            catch (Exception ex)
            {
                CMsgSrv.SysMsg("Get Unique Values: " + ex.ToString(), CHaMsgInfo.MsgType.RPT_SystemError, CHaMsgInfo.MsgPlace.MsgBox, Microsoft.VisualBasic.MsgBoxStyle.Information);
            }
            finally
            {
                if (pTable != null)
                    pTable.Reset();
                pTable = null!;
            }

            return returnValue;
        }

        /// <summary>
        /// Enables the colour ramp controls for colour rendering and the size range controls for
        /// symbol size rendering; tag 0 is colours, 1 symbol size.
        /// </summary>
        public void optRenderMethod_CheckedChanged(object eventSender, EventArgs eventArgs)
        {
            var alpOptionChk = (System.Windows.Forms.RadioButton)eventSender;
            if (alpOptionChk.Checked == true)
            {
                var nIndex = Convert.ToInt16(alpOptionChk.Tag);
                this.lblFromColor.Enabled = nIndex == (int)CHaRenderSetting.RendererMethod.RND_METHOD_COLORS;
                this.picFrom.Enabled = nIndex == (int)CHaRenderSetting.RendererMethod.RND_METHOD_COLORS;
                this.lblToColor.Enabled = nIndex == (int)CHaRenderSetting.RendererMethod.RND_METHOD_COLORS;
                this.picTo.Enabled = nIndex == (int)CHaRenderSetting.RendererMethod.RND_METHOD_COLORS;
                this.cmdRampColor.Enabled = nIndex == (int)CHaRenderSetting.RendererMethod.RND_METHOD_COLORS;

                this.lblFromSize.Enabled = nIndex == (int)CHaRenderSetting.RendererMethod.RND_METHOD_SYMBOLSIZE;
                this.txtFromSymSize.Enabled = nIndex == (int)CHaRenderSetting.RendererMethod.RND_METHOD_SYMBOLSIZE;
                this.lblToSize.Enabled = nIndex == (int)CHaRenderSetting.RendererMethod.RND_METHOD_SYMBOLSIZE;
                this.txtToSymSize.Enabled = nIndex == (int)CHaRenderSetting.RendererMethod.RND_METHOD_SYMBOLSIZE;
                this.cmdSetSymSize.Enabled = nIndex == (int)CHaRenderSetting.RendererMethod.RND_METHOD_SYMBOLSIZE;
            }
        }

        /// <summary>
        /// Opens a colour dialog starting from the current "from" colour and applies the returned
        /// ARGB value.
        /// </summary>
        public void picFrom_Click(object eventSender, EventArgs eventArgs)
        {
            var aldRndColor = new System.Windows.Forms.ColorDialog();
            this.picFrom.BackColor = System.Drawing.Color.FromArgb(CHaColor.GetCommDlgColor(aldRndColor, this.picFrom.BackColor.ToArgb(), true));
        }

        public void picPreview_Paint(object eventSender, PaintEventArgs eventArgs)
        {
        }

        public void picSymbol_Paint(object eventSender, PaintEventArgs eventArgs)
        {
        }

        public void picTo_Click(object eventSender, EventArgs eventArgs)
        {
            var aldRndColor = new System.Windows.Forms.ColorDialog();
            this.picTo.BackColor = System.Drawing.Color.FromArgb(CHaColor.GetCommDlgColor(aldRndColor, this.picTo.BackColor.ToArgb(), true));
        }

        /// <summary>
        /// Row click handler: for column 0 it lets the user pick the row's colour, then previews
        /// the row's symbol in picSymbol.
        /// </summary>
        private async void fpSpd_CellClick(object sender, FarPoint.Win.Spread.CellClickEventArgs e)
        {
            if (this.spd.RowCount == 0)
                return;

            // Colour cells are locked, so clicking column 0 is the way to change a class colour.
            if (e.Column == 0)
            {
                var alpColorDlg = new System.Windows.Forms.ColorDialog();
                this.spd.Cells[e.Row, 0].BackColor = System.Drawing.Color.FromArgb(CHaColor.GetCommDlgColor(alpColorDlg, this.spd.Cells[e.Row, 0].BackColor.ToArgb(), true));
            }

            // The preview uses the row's colour and size, so it reflects a colour just picked.
            var pSym = await GetSymbolByRow(e.Row);
            if (pSym != null)
            {
                ArcGIS.Desktop.Mapping.SymbolStyleItem? si = null;
                System.Drawing.Bitmap bmp = null;
                await ArcGIS.Desktop.Framework.Threading.Tasks.QueuedTask.Run(() =>
                {
                    si = new ArcGIS.Desktop.Mapping.SymbolStyleItem()
                    {
                        Symbol = pSym,
                        PatchHeight = picSymbol.Height,
                        PatchWidth = picSymbol.Width
                    };

                    bmp = CHaRenderer.BitmapSourceToBitmap(si.PreviewImage as System.Windows.Media.Imaging.BitmapSource);
                });
                picSymbol.Image = bmp;
            }
        }

        /// <summary>
        /// Builds a symbol for one grid row from the element type's default symbol; a row outside
        /// the grid returns the default unchanged, and any exception returns null.
        /// </summary>
        private async Task<ArcGIS.Core.CIM.CIMSymbol?> GetSymbolByRow(int nRow)
        {
            ArcGIS.Core.CIM.CIMSymbol? returnValue = null;

            try
            {
                {
                    var pSym = this.m_Renderer.DefaultSymbol(this.m_Renderer.m_nElmType);
                    if (pSym == null)
                        return returnValue;

                    // ReorderBreaker and optElmType_CheckedChanged pass -1 or an out-of-range row
                    // to get the plain default symbol.
                    if (nRow < 0 || nRow >= this.spd.RowCount)
                        return pSym;

                    var oStrHandle = new CHaStrHandle();
                    // Column 0 gives the colour and column 1 the width.
                    var nColor = System.Drawing.ColorTranslator.ToOle(this.spd.Cells[nRow, 0].BackColor);
                    var rWidth = oStrHandle.Str2Dbl(this.spd.Cells[nRow, 1].Text);
                    pSym = await CHaRenderer.SetSymbol(pSym, rWidth, nColor);
                    returnValue = pSym;
                }
            }
            catch
            {
            }

            return returnValue;
        }

        /// <summary>
        /// Labels the class rows from their breaks and names the trailing rows. Class labels cover
        /// rows 0 to count-3 with inactive shown, or 0 to count-2 without.
        /// </summary>
        private void SetAdditionalRenderLabel(CHaDataBreaker pDataBreaker, int nDecimal, string sUnit)
        {
            if (m_Renderer.m_bShowInactive)
            {
                // With 6 breaks and inactive shown, rows 0 to 3 get computed labels, row 4
                // "Domain" or "Active", row 5 "Inactive".
                pDataBreaker.ComputeBreakLabels(nDecimal, 0, pDataBreaker.GetBreakCount() - 3, false, sUnit);
                if (m_Renderer.m_bRenderDomainOnly)
                {
                    pDataBreaker.BreakLabel[pDataBreaker.GetBreakCount() - 2] = "Active";
                }
                else
                {
                    pDataBreaker.BreakLabel[pDataBreaker.GetBreakCount() - 2] = "Domain";
                }
                pDataBreaker.BreakLabel[pDataBreaker.GetBreakCount() - 1] = "Inactive";
            }
            else
            {
                pDataBreaker.ComputeBreakLabels(nDecimal, 0, pDataBreaker.GetBreakCount() - 2, true, sUnit);
                if (m_Renderer.m_bRenderDomainOnly)
                {
                    pDataBreaker.BreakLabel[pDataBreaker.GetBreakCount() - 1] = "Active";
                }
                else
                {
                    pDataBreaker.BreakLabel[pDataBreaker.GetBreakCount() - 1] = "Domain";
                }
            }
        }

        /// <summary>
        /// Gives the trailing reserved rows the default symbol size; the domain row gets the
        /// default colour under domain-only rendering or the domain colour otherwise, and the
        /// inactive row gets the inactive colour.
        /// </summary>
        private void SetAdditionalRenderClassBreak(CHaDataBreaker pDataBreaker)
        {
            if (m_Renderer.m_bShowInactive)
            {
                pDataBreaker.Size[pDataBreaker.GetBreakCount() - 2] = m_Renderer.GetDefaultSymbolSize(m_Renderer.m_nElmType);
                if (m_Renderer.m_bRenderDomainOnly)
                {
                    pDataBreaker.Color[pDataBreaker.GetBreakCount() - 2] = m_Renderer.GetDefaultSymbolColor(m_Renderer.m_nElmType);
                }
                else
                {
                    pDataBreaker.Color[pDataBreaker.GetBreakCount() - 2] = m_Renderer.m_nDomainColor;
                }
                pDataBreaker.Size[pDataBreaker.GetBreakCount() - 1] = m_Renderer.GetDefaultSymbolSize(m_Renderer.m_nElmType);
                pDataBreaker.Color[pDataBreaker.GetBreakCount() - 1] = m_Renderer.m_nInactiveColor;
            }
            else
            {
                pDataBreaker.Size[pDataBreaker.GetBreakCount() - 1] = m_Renderer.GetDefaultSymbolSize(m_Renderer.m_nElmType);
                if (m_Renderer.m_bRenderDomainOnly)
                {
                    pDataBreaker.Color[pDataBreaker.GetBreakCount() - 1] = m_Renderer.GetDefaultSymbolColor(m_Renderer.m_nElmType);
                }
                else
                {
                    pDataBreaker.Color[pDataBreaker.GetBreakCount() - 1] = m_Renderer.m_nDomainColor;
                }
            }
        }

        /// <summary>
        /// Copies colours and sizes of the class rows of the stored breaker for the selected field
        /// into arrays used as presets; both stay null when there is no field, no breaker, or the
        /// class count is outside 1 to 50.
        /// </summary>
        private void SetDefaultSettings(out int[] nPresetsColor, out double[] nPresetsSize)
        {
            nPresetsColor = null!;
            nPresetsSize = null!;

            var nameValue = GetActiveFieldInfo();
            if (nameValue == null)
                return;

            var panelKey = nameValue.NamedValue.ToString();

            if (panelKey.Length < 1)
                return;

            var panelSetting = (CHaDataBreaker)m_DataBag[m_Renderer.m_nElmType].Item(panelKey);
            if (panelSetting == null)
                return;

            int iItemCount = 0;
            // Reserved rows are left out: 6 breaks with reserved labels and inactive shown give 4
            // presets, 5 breaks without inactive give 4.
            if (panelSetting.BreakLabel.Count(l => l != null && (l.ToUpper() == "ACTIVE" || l.ToUpper() == "DOMAIN" || l.ToUpper() == "INACTIVE")) > 0)
            {
                iItemCount = m_Renderer.m_bShowInactive
                        ? panelSetting.GetBreakCount() - 2
                        : panelSetting.GetBreakCount() - 1;
            }
            else
            {
                iItemCount = panelSetting.GetBreakCount();
            }
            
            // More than 50 classes exceeds what ReorderBreaker builds, so no presets are returned.
            if (iItemCount < 1 || iItemCount > 50)
                return;

            nPresetsColor = new int[iItemCount];
            nPresetsSize = new double[iItemCount];
            for (int iIndex = 0; iIndex < iItemCount; iIndex++)
            {
                nPresetsSize[iIndex] = panelSetting.Size[iIndex];
                nPresetsColor[iIndex] = panelSetting.Color[iIndex];
            }
        }

        /// <summary>
        /// Returns the selected item of the field combo for the current data source, or null when
        /// nothing or the blank item is selected.
        /// </summary>
        private NameValue? GetActiveFieldInfo()
        {
            System.Windows.Forms.ComboBox pFieldCmb;
            if (this.optDataSourceOutput.Checked)
            {
                pFieldCmb = cmbField1;
            }
            else
            {
                pFieldCmb = cmbField0;
            }

            // The blank item is the interned "" literal, so this reference comparison finds it.
            if (pFieldCmb.SelectedIndex < 0 || pFieldCmb.SelectedItem == (object)"") return null;

            return (NameValue)pFieldCmb.SelectedItem;
        }

        /// <summary>
        /// F1 opens help; the form sees keys first because KeyPreview is set.
        /// </summary>
        public void frmMapDisplay_KeyUp(object eventSender, KeyEventArgs eventArgs)
        {
            var KeyCode = eventArgs.KeyCode;
            if (KeyCode == Keys.F1)
            {
                HxDll.Hx_RunHelp(Handle, (int)HelpId.Helpid_Editor, 102);
            }
        }

        /// <summary>
        /// After a break is edited in a number field, the grid is sorted and the class labels are
        /// rewritten from the new breaks.
        /// </summary>
        private void fpSpd_Change(object sender, FarPoint.Win.Spread.ChangeEventArgs e)
        {
            // Only the break column affects labels.
            if (e.Column != (int)SpreadFile.ColumnFile.Break)
                return;
            System.Windows.Forms.ComboBox pFieldCmb;
            if (this.optDataSourceOutput.Checked)
            {
                pFieldCmb = cmbField1;
            }
            else
            {
                pFieldCmb = cmbField0;
            }

            if (pFieldCmb.SelectedIndex < 0 || pFieldCmb.SelectedItem == (object)"")
                return;

            var pFieldValue = (NameValue)((NameValue)pFieldCmb.SelectedItem).NamedValue;
            var sField = pFieldValue.ToString();
            var nFieldType = (DBConst.XDBFieldType)pFieldValue.NamedValue;
            // Text and integer breaks are locked, so only number fields are relabelled.
            if (nFieldType != DBConst.XDBFieldType.XDB_Number)
                return;

            var oStrHandle = new CHaStrHandle();
            var nLongDecimal = HxDll.Hx_GetSysLong((int)SysParameter.LongDecimal);
            var oMaths = new CHaMaths();

            if (e.Column == (int)SpreadFile.ColumnFile.Break && e.Row >= 0)
            {
                int C = e.Column;
                int R = e.Row;
                // Rows are sorted first so each break is compared with the one below it in the
                // grid.
                FpSpreadWrap.SortSpread(fpSpd, true);

                double dPriorValue, dCurrentValue;
                // Reserved rows at the end are excluded from relabelling.
                int i, rowEnd = m_Renderer.m_bShowInactive ? spd.RowCount - 2 : spd.RowCount - 1;
                for (i = 0; i < rowEnd; i++)
                {
                    C = (int)SpreadFile.ColumnFile.Break;
                    R = i;
                    dCurrentValue = oStrHandle.Str2Dbl(spd.Cells[R, C].Text);
                    if (R == 0)
                    {
                        C = (int)SpreadFile.ColumnFile.Label;
                        // The first class reads "less than" its break: break 25 gives "less than
                        // 25".
                        spd.Cells[R, C].Text = "less than " + oMaths.ToDecimal(dCurrentValue, nLongDecimal);
                    }
                    else
                    {
                        R = i - 1;
                        dPriorValue = oStrHandle.Str2Dbl(spd.Cells[R, C].Text);
                        R = i;
                        C = (int)SpreadFile.ColumnFile.Label;
                        if (R == rowEnd)
                        {
                            spd.Cells[R, C].Text = "greater than " + oMaths.ToDecimal(dPriorValue, nLongDecimal);
                        }
                        else if (dPriorValue <= dCurrentValue)
                        {
                            if (dPriorValue < dCurrentValue)
                            {
                                // Later classes read "previous ~ current": breaks 25 and 50 give
                                // "25 ~ 50"; a break smaller than the one before keeps its old
                                // label.
                                spd.Cells[R, C].Text = oMaths.ToDecimal(dPriorValue, nLongDecimal) + " ~ " + oMaths.ToDecimal(dCurrentValue, nLongDecimal);
                            }
                            else
                            {
                                // Equal breaks give a label with just the value.
                                spd.Cells[R, C].Text = oMaths.ToDecimal(dCurrentValue, nLongDecimal);
                            }
                        }
                    }
                }
            }
        }

        private void ssTab_SelectedIndexChanged(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Opens on the first tab and sets the label options' enabled state from the label check
        /// box.
        /// </summary>
        private void frmMapDisplay_Load(object sender, System.EventArgs e)
        {
            ssTab.SelectedIndex = 0;
            chkShowLabel_CheckStateChanged(null, null);
        }

        /// <summary>
        /// Resets the focused map to the default render; nothing happens without an application
        /// object.
        /// </summary>
        private async void btnReset_Click(object sender, EventArgs e)
        {
          if (CHaMapSrv.Instance.AoApp == null) return;

          var renderer = CHaMapSrv.Instance;
          if (renderer == null) return;
          await renderer.RendResetDefaultRender(CHaMapSrv.Instance.AoApp.FocusMap, false);
        }

        private async void cmdApplyAll_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Toggles domain-only rendering on the renderer and rebuilds the grid, ignoring changes
        /// made while loading.
        /// </summary>
        private async void chkDomainOnly_CheckedChanged(object sender, EventArgs e)
        {
            if (m_bBeingInit)
                return;
            // The flag is written to the renderer at once, because the rebuild and the reserved
            // labels read it from there.
            m_Renderer.m_bRenderDomainOnly = chkDomainOnly.Checked;

            int[]? nPresetsColor = null;
            double[]? nPresetsSize = null;
            SetDefaultSettings(out nPresetsColor, out nPresetsSize);

            // true forces new breaks so the domain row is relabelled "Active" or "Domain"; presets
            // keep the class colours and sizes when their counts still match.
            await ReorderBreaker(true, nPresetsColor, nPresetsSize);
        }

        /// <summary>
        /// Maps radio index 0 to 5 to the element type buttons in tag order.
        /// </summary>
        private RadioButton GetElmTypeRadioButtonByIndex(int index)
        {
            RadioButton uiRadioButton;

            switch (index)
            {
                case 0: uiRadioButton = optElmTypeJunction; break;
                case 1: uiRadioButton = optElmTypeTank; break;
                case 2: uiRadioButton = optElmTypeReservoir; break;
                case 3: uiRadioButton = optElmTypePump; break;
                case 4: uiRadioButton = optElmTypeValve; break;
                case 5: uiRadioButton = optElmTypePipe; break;
                // Any other index, 6 included, returns the junction button.
                default: uiRadioButton = optElmTypeJunction; break;
            }
            return uiRadioButton;
        }

        /// <summary>
        /// Index 0 returns the database button and 1 the output button; other values return the
        /// database button.
        /// </summary>
        private RadioButton GetDataSourceRadioButtonByIndex(int index)
        {
            RadioButton uiRadioButton;

            switch (index)
            {
                case 0: uiRadioButton = optDataSourceDatabase; break;
                case 1: uiRadioButton = optDataSourceOutput; break;
                default: uiRadioButton = optDataSourceDatabase; break;
            }
            return uiRadioButton;
        }

        /// <summary>
        /// Index 0 returns the colours button and 1 the symbol size button; other values return the
        /// colours button.
        /// </summary>
        private RadioButton GetRenderMethodRadioButtonByIndex(int index)
        {
            RadioButton uiRadioButton;
            switch (index)
            {
                case 0: uiRadioButton = optRenderMethodColors; break;
                case 1: uiRadioButton = optRenderMethodSymbolSize; break;
                default: uiRadioButton = optRenderMethodColors; break;
            }
            return uiRadioButton;
        }

        /// <summary>
        /// Index 0 returns the database field combo and 1 the output field combo; other values
        /// return the database combo.
        /// </summary>
        private System.Windows.Forms.ComboBox GetDataFieldComboBox(int index)
        {
            System.Windows.Forms.ComboBox uiComboBox;
            switch (index)
            {
                case 0: uiComboBox = cmbField0; break;
                case 1: uiComboBox = cmbField1; break;
                default: uiComboBox = cmbField0; break;
            }
            return uiComboBox;
        }
    }
}
