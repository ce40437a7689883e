/*
 * Dialog that builds a meter-to-junction mapping table from a point meter layer, taking each
 * meter's usage either from a meter field or from the polygon the meter falls in. Init keeps the
 * allocation settings object, opens two lookup tables, fills the layer combos and then ReadData
 * copies the saved settings into the controls. SaveData copies the controls back into the same
 * object. btnRun_Click validates and saves, runs the allocation in assign-only mode, then reads
 * every meter feature and writes one mapping record per unique usage and meter pair before opening
 * the edit dialog. The radio buttons in optDemandSource are indexed by method number 2 to 6, and
 * their shared handler switches which controls are enabled.
 */
using ArcGIS.Core.Data;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using DevExpress.Utils.DPI;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.DataAccess;
using Obvebex.HaTools;
using ZentaRio.HaMapSrv;
using ZentaRio.HaServiceController;
using NorvaTix.HaAllocSrv;
using Microsoft.VisualBasic;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace NorvaTix.HaDMASrv
{
    public partial class frmDemandMapping : Form
    {
        /// <summary>
        /// Allocation settings supplied to Init. ReadData reads it, SaveData and btnRun_Click write
        /// to it, and btnRun_Click also passes it to CHaAllocProcessing and frmEditMapping.
        /// </summary>
        private CHaAllocInfo m_oAllocInfo;
        /// <summary>
        /// Positions 0 and 1 are null, so a button's list index equals its method number (2 to 6).
        /// Any loop over the list must skip the nulls, as SaveData does.
        /// </summary>
        public List<RadioButton> optDemandSource;
        /// <summary>
        /// Two lookup tables opened by InitData and handed to the allocation in btnRun_Click.
        /// FormClosing resets them and nulls both slots.
        /// </summary>
        readonly XDBTable[] m_oTable = new XDBTable[2];

        public frmDemandMapping()
        {
            InitializeComponent();
            optDemandSource = new List<RadioButton> { null, null, _optDemandSource_2, _optDemandSource_3, _optDemandSource_4, _optDemandSource_5, _optDemandSource_6 };
            // Runs the resize logic once so the minimum width and the stretched group boxes apply
            // before the form is first shown.
            frmDemandMapping_Resize(this, null);
        }

        /// <summary>
        /// The order matters: controls are filled only if a table opened, and ReadData runs last
        /// because it selects items in the combos that InitControl fills. Returns false as soon as
        /// a step fails.
        /// </summary>
        public async Task<bool> Init(CHaAllocInfo oAllocInfo)
        {
            m_oAllocInfo = oAllocInfo;
            // Every call to Init forces this option to 2, whatever value it held before.
            m_oAllocInfo.m_nMeterAllocateOpt = 2;
            var rValue = InitData();
            if (rValue)
                rValue = await InitControl();
            if (rValue)
                rValue = await UpdateData(false);
            return rValue;
        }

        private bool InitData()
        {
            m_oTable[0] = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoLUCoeff, -999, -999);
            m_oTable[1] = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoLUCoeff2, -999, -999);
            // Succeeds when either table opened, so one slot may stay null. FormClosing checks
            // each slot separately for that reason.
            return m_oTable[0] != null || m_oTable[1] != null;
        }

        private async Task<bool> InitControl()
        {
            var rValue = true;

            // Setting SelectedIndex to 0 below raises SelectedIndexChanged, which loads that
            // layer's fields into cmbPolyJID or cmbUsagePolyFld.
            await CHaLayerSrv.PopulatePolyLyr(cmbPrimaryLayer, true);
            await CHaLayerSrv.PopulatePolyLyr(cmbUsagePolyLayer, true);

            if(cmbPrimaryLayer.Items.Count > 0)
                cmbPrimaryLayer.SelectedIndex = 0;

            if (cmbUsagePolyLayer.Items.Count > 0)
                cmbUsagePolyLayer.SelectedIndex = 0;

            // Only point layers are listed here. Nothing is selected yet; ReadData selects the
            // saved meter layer.
            await CHaCommonMapUtl.PopulateBackLyrCombo(cmbMeterLayer, ArcGIS.Core.CIM.esriGeometryType.esriGeometryPoint, false, true);
            return rValue;
        }

        /// <summary>
        /// True copies the controls into the settings object; false copies the settings into the
        /// controls. Init only uses false.
        /// </summary>
        private async Task<bool> UpdateData(bool bSaveValidate)
        {
            var rValue = false;
            if (bSaveValidate)
                rValue = SaveData();
            else
                rValue = await ReadData();
            return rValue;
        }

        /// <summary>
        /// Keeps the width at 500 or more, stretches frmMeter to the right edge leaving the same
        /// margin as Frame2 has on the left, and sizes the other boxes and combos from it. For
        /// example, with a client width of 600, frmMeter.Left 8 and Frame2.Left 8, frmMeter becomes
        /// 584 wide; if cmbPrimaryLayer.Left is 100, the combo becomes 584 - 100 - 16 = 468.
        /// </summary>
        private void frmDemandMapping_Resize(object sender, EventArgs e)
        {
            var oSysMatrix = new CHaSysMatrics();

            var nBorder = Frame2.Left;     //distance between base left to left of form 

            if (Width < 500)
                Width = 500;

            var nWidthPlus = frmMeter.Width;

            frmMeter.Width = ClientRectangle.Width - frmMeter.Left - nBorder;
            nWidthPlus = frmMeter.Width - nWidthPlus;
            FramePolygon.Width = frmMeter.Width;
            groupBox1.Width = FramePolygon.Width;
            cmbPrimaryLayer.Width = frmMeter.Width - cmbPrimaryLayer.Left - 2 * nBorder;
            cmbMeterLayer.Width = cmbPrimaryLayer.Width;
            cmbUsagePolyLayer.Width = cmbPrimaryLayer.Width;
            // The height is recomputed on every resize from the Close button's position, so it
            // always ends two button heights below that button's top, plus the caption.
            Height = cmdClose.Height * 2 + cmdClose.Top + SystemInformation.CaptionHeight;
        }

        /// <summary>
        /// Shared by all five method buttons. It fires for the button being cleared as well as the
        /// one being checked, so only the checked one is acted on.
        /// </summary>
        private void optDemandSource_CheckedChanged(object sender, EventArgs e)
        {
            var optDemandSourceItem = (RadioButton)sender;
            if (optDemandSourceItem.Checked)
            {
                // IndexOf returns the button's method number, 2 to 6, because of the two null
                // entries at the front of the list.
                var nIndex = optDemandSource.IndexOf(optDemandSourceItem);
                frmMeter.Enabled = (nIndex == 2 || nIndex == 3 || nIndex == 4 || nIndex == 5 || nIndex == 6);
                // The search distance can be edited only for method 4.
                txtDistance.Enabled = (nIndex == 4);
                lblMeterLayer.Enabled = (nIndex == 2 || nIndex == 3 || nIndex == 4 || nIndex == 5 || nIndex == 6);
                cmbMeterLayer.Enabled = (nIndex == 2 || nIndex == 3 || nIndex == 4 || nIndex == 5 || nIndex == 6);
                CheckLinakgeFld(nIndex);
                // Of the five buttons, only method 2 enables the polygon frame, which holds the
                // primary layer and its junction ID field.
                FramePolygon.Enabled = (nIndex == 0 || nIndex == 2);
                if ((nIndex == 3 || nIndex == 4))
                {
                    // Methods 3 and 4 allow the domain option only when a domain exists. The
                    // argument is true for method 3, whose text names junctions, and false for
                    // method 4, whose text names pipes.
                    chkDomain.Enabled = CHaFacilityDomainSrv.Instance.HasDomainEx(nIndex == 3);   //Junction
                    if (nIndex == 4)
                        chkDomain.Text = "Apply to Pipes in Domain";
                    else
                        chkDomain.Text = "Apply to Junctions in Domain";
                }
                else if (nIndex == 0)
                {
                    chkDomain.Enabled = CHaFacilityDomainSrv.Instance.HasDomainEx(true);
                }
                else
                {
                    chkDomain.Enabled = false;
                }
                // The image list holds seven images, 0 to 6, indexed by the same method number.
                imgMethod.Image = ImgLstMethod.Images[nIndex];
            }
        }

        /// <summary>
        /// Junction linkage controls are enabled for methods 2 to 6, and pipe linkage controls only
        /// for 4 and 6. IsInputValid requires a pipe field for the same two methods.
        /// </summary>
        private void CheckLinakgeFld(int Index)
        {
            lblJntFld.Enabled = (Index >= 2 && Index <= 6);
            cmbJntFld.Enabled = (Index >= 2 && Index <= 6);
            cmdNewJntField.Enabled = (Index >= 2 && Index <= 6);
            cmdPurgeJntIDs.Enabled = (Index >= 2 && Index <= 6);
            lblPipeFld.Enabled = (Index == 4 || Index == 6);
            cmbPipeFld.Enabled = (Index == 4 || Index == 6);
            cmdNewPipeField.Enabled = (Index == 4 || Index == 6);
            cmdPurgePipeIDs.Enabled = (Index == 4 || Index == 6);
        }

        private void frmDemandMapping_Load(object sender, EventArgs e)
        {
            // m_oAllocInfo is dereferenced here, so Init must run before the form is shown.
            helpProvider1.HelpNamespace = m_oAllocInfo.m_sHelpFile;
        }

        public void cmdNewJntField_Click(object eventSender, EventArgs eventArgs)
        {
                    // Works on the layer named in cmbMeterLayer. The junction handler passes true
                    // and the pipe handler passes false, each with its own field combo.
                    mdlHaAllocSrv.CreateNewLinkageFld(true, cmbMeterLayer.Text, cmbJntFld);
        }

        public void cmdNewPipeField_Click(object eventSender, EventArgs eventArgs)
        {
            mdlHaAllocSrv.CreateNewLinkageFld(false, cmbMeterLayer.Text, cmbPipeFld);
        }

        public void cmdPurgeJntIDs_Click(object eventSender, EventArgs eventArgs)
        {
                    // Same pattern as the field-creation handlers: true with the junction combo,
                    // false with the pipe combo.
                    mdlHaAllocSrv.PurgeFldIDs(true, cmbMeterLayer.Text, cmbJntFld);
        }

        public void cmdPurgePipeIDs_Click(object eventSender, EventArgs eventArgs)
        {
            mdlHaAllocSrv.PurgeFldIDs(false, cmbMeterLayer.Text, cmbPipeFld);
        }

        /// <summary>
        /// Asks the user to drag a line on the map and uses the line's extent as the search
        /// distance. A null or empty geometry leaves the text unchanged.
        /// </summary>
        public void cmdDistance_Click(object eventSender, EventArgs eventArgs)
        {
            var oWinApi = new CHaWinAPI();
            try
            {
                CMsgSrv.SysMsg("Please specify the distance by dragging...", CHaMsgInfo.MsgType.kCancelWarning, CHaMsgInfo.MsgPlace.kMsgWin, MsgBoxStyle.ApplicationModal);
                var oGeometry = CHaMapSelection.GetHotSelectObject(Obvebex.Common.GlobalEnum.HotSelMode.hsMode_Line, Handle);
                if (oGeometry != null)
                    if (oGeometry.IsEmpty == false)
                    {
                        // The distance is the mean of the extent's width and height. For example,
                        // an extent 30 wide and 10 high gives (30 + 10) / 2 = 20.
                        var dDistance = (oGeometry.Extent.Width + oGeometry.Extent.Height) / 2;
                        txtDistance.Text = dDistance.ToString();
                    }
            }
            catch (Exception exc)
            {
                CMsgSrv.SysMsg(exc.ToString(), CHaMsgInfo.MsgType.kCancelWarning, CHaMsgInfo.MsgPlace.kMsgWin, MsgBoxStyle.ApplicationModal);
                // On an error the form's window is re-enabled through its handle.
                oWinApi.EnableAWindow(Handle, true);
            }
        }

        /// <summary>
        /// Any exception is shown in a message, and the method still returns true.
        /// </summary>
        private async Task<bool> ReadData()
        {
            var oControl = new CHaControl();
            var rValue = true;
            try
            {

                // A saved method outside 2 to 6 falls back to method 2.
                if (m_oAllocInfo.m_nAllocateMethod >= 2 && m_oAllocInfo.m_nAllocateMethod <= 6)
                    optDemandSource[m_oAllocInfo.m_nAllocateMethod].Checked = true;
                else
                    optDemandSource[2].Checked = true;

                oControl.SelectComboItem(cmbMeterLayer, m_oAllocInfo.m_sMeterFile);
                // The meter layer must be selected before this call, because ResetMeterLayerFlds
                // reads cmbMeterLayer.SelectedItem to refill the ID, usage, junction and pipe
                // combos. Those combos are selected further down.
                await ResetMeterLayerFlds();
                oControl.SelectComboItem(cmbPrimaryLayer, m_oAllocInfo.m_sPrimaryFile);
                await ResetPrimaryLayerFlds();

                // A non-empty polygon usage layer means polygon usage mode. SaveData clears this
                // value in meter usage mode, so the test tells the two modes apart.
                if (m_oAllocInfo.m_sPolygonUsageLayer != "")
                {
                    radPolygonUsage.Checked = true;
                    radMeterUsage.Checked = false;
                    oControl.SelectComboItem(cmbUsagePolyLayer, m_oAllocInfo.m_sPolygonUsageLayer);
                    // The polygon field list is rebuilt for the selected layer before the saved
                    // field name is selected in it.
                    await ResetUsagePolyLayerFlds();
                    oControl.SelectComboItem(cmbUsagePolyFld, m_oAllocInfo.m_sPolygonUsageFld);
                }
                else
                {
                    radPolygonUsage.Checked = false;
                    radMeterUsage.Checked = true;
                    oControl.SelectComboItem(cmbUsageFld, m_oAllocInfo.m_sMeterUsageFld);
                }

                oControl.SelectComboItem(cmbMeterID, m_oAllocInfo.m_sMeterIDFld);
                oControl.SelectComboItem(cmbJntFld, m_oAllocInfo.m_sMeterJntFld);
                oControl.SelectComboItem(cmbPipeFld, m_oAllocInfo.m_sMeterPipeFld);

                // Only a true value checks the box; anything else leaves it unchecked.
                chkDomain.CheckState = (m_oAllocInfo.m_bDomain == true) ? CheckState.Checked : CheckState.Unchecked;
                txtDistance.Text = m_oAllocInfo.m_rMeterSearchDistance.ToString();
            }
            catch (Exception exc)
            {
                CMsgSrv.SysMsg(exc.ToString(), CHaMsgInfo.MsgType.kCancelWarning, CHaMsgInfo.MsgPlace.kMsgWin, MsgBoxStyle.ApplicationModal);
            }
            return rValue;
        }

        /// <summary>
        /// Copies the controls into m_oAllocInfo. Exceptions are caught and ignored, so any fields
        /// not yet written keep their earlier values.
        /// </summary>
        private bool SaveData()
        {
            var rValue = false;
            var nIndex = default(short);
            var oRecord = new HnRecord();
            var oStrHandle = new CHaStrHandle();
            var oControl = new CHaControl();

            try
            {
                rValue = false;
                // Method 2 is the default when no button is checked. Otherwise the loop stores the
                // first checked button's index and skips the null slots 0 and 1.
                m_oAllocInfo.m_nAllocateMethod = 2;
                for (nIndex = 0; nIndex <= 6; nIndex++)
                {
                    if (optDemandSource[nIndex] != null && optDemandSource[nIndex].Checked)
                    {
                        m_oAllocInfo.m_nAllocateMethod = nIndex;
                        break;
                    }
                }

                if (radMeterUsage.Checked == true)
                {
                    m_oAllocInfo.m_sMeterUsageFld = oControl.GetComboText(cmbUsageFld);
                    // Only the chosen usage mode keeps its settings. The other mode's fields are
                    // blanked, which ReadData relies on to restore the right radio button.
                    m_oAllocInfo.m_sPolygonUsageLayer = "";
                    m_oAllocInfo.m_sPolygonUsageFld = "";
                }
                else
                {
                    m_oAllocInfo.m_sMeterUsageFld = "";
                    m_oAllocInfo.m_sPolygonUsageLayer = cmbUsagePolyLayer.Text;
                    m_oAllocInfo.m_sPolygonUsageFld = cmbUsagePolyFld.Text;
                }

                m_oAllocInfo.m_sMeterIDFld = oControl.GetComboText(cmbMeterID);
                m_oAllocInfo.m_sMeterJntFld = oControl.GetComboText(cmbJntFld);
                m_oAllocInfo.m_sMeterPipeFld = oControl.GetComboText(cmbPipeFld);
                m_oAllocInfo.m_sMeterFile = oControl.GetComboText(cmbMeterLayer);
                m_oAllocInfo.m_sPrimaryFile = oControl.GetComboText(cmbPrimaryLayer);

                // A box that is checked but disabled still saves false. This happens for every
                // method except 3, or 4, when no domain exists.
                m_oAllocInfo.m_bDomain = (chkDomain.CheckState == CheckState.Checked) && chkDomain.Enabled;
                // The search distance text is converted with Str2Dbl.
                m_oAllocInfo.m_rMeterSearchDistance = oStrHandle.Str2Dbl(txtDistance.Text);
            }
            catch (Exception)
            {
            }

            return rValue;
        }

        /// <summary>
        /// Checks run in order, and the first failure shows a warning and returns false. Method 2
        /// needs a primary polygon layer and its junction ID field, and methods 4 and 6 need a pipe
        /// field. Every method needs a meter layer, a junction field and a meter ID field.
        /// </summary>
        private bool IsInputValid()
        {
            var rValue = false;
            if (optDemandSource[2].Checked)
            {
                if (cmbPrimaryLayer.Items.Count < 1 || cmbPrimaryLayer.SelectedIndex < 0)
                {
                    CMsgSrv.SysMsg("Primary layer has not been selected.", CHaMsgInfo.MsgType.kCancelWarningOk, CHaMsgInfo.MsgPlace.kMsgWinAndFile, MsgBoxStyle.ApplicationModal);
                    return rValue;
                }

                if (cmbPolyJID.Text == "")
                {
                    CMsgSrv.SysMsg("Invalid Polygon Junction field ID.", CHaMsgInfo.MsgType.kCancelWarningOk, CHaMsgInfo.MsgPlace.kMsgWinAndFile, MsgBoxStyle.ApplicationModal);
                    return rValue;
                }
            }


            if (optDemandSource[4].Checked || optDemandSource[6].Checked)
            {
                if (cmbPipeFld.Text == "")
                {
                    CMsgSrv.SysMsg("Invalid Meter Pipe field ID.", CHaMsgInfo.MsgType.kCancelWarningOk, CHaMsgInfo.MsgPlace.kMsgWinAndFile, MsgBoxStyle.ApplicationModal);
                    return rValue;
                }
            }

            if (cmbMeterLayer.Items.Count < 1 || cmbMeterLayer.SelectedIndex < 0)
            {
                CMsgSrv.SysMsg("Meter layer has not been selected.", CHaMsgInfo.MsgType.kCancelWarningOk, CHaMsgInfo.MsgPlace.kMsgWinAndFile, MsgBoxStyle.ApplicationModal);
                return rValue;
            }

            if (cmbJntFld.Text == "")
            {
                CMsgSrv.SysMsg("Invalid Meter Junction field ID.", CHaMsgInfo.MsgType.kCancelWarningOk, CHaMsgInfo.MsgPlace.kMsgWinAndFile, MsgBoxStyle.ApplicationModal);
                return rValue;
            }

            if (cmbMeterID.Text == "")
            {
                CMsgSrv.SysMsg("Invalid Meter field ID.", CHaMsgInfo.MsgType.kCancelWarningOk, CHaMsgInfo.MsgPlace.kMsgWinAndFile, MsgBoxStyle.ApplicationModal);
                return rValue;
            }

            // Passes if either usage combo has text. The next two checks then tie that text to the
            // selected usage mode.
            if (cmbUsageFld.Text == "" && cmbUsagePolyFld.Text == "")
            {
                CMsgSrv.SysMsg("Invalid Usage field.  Either select a Polygon Usage field or meter Usage field", CHaMsgInfo.MsgType.kCancelWarningOk, CHaMsgInfo.MsgPlace.kMsgWinAndFile, MsgBoxStyle.ApplicationModal);
                return rValue;
            }

            if (radMeterUsage.Checked == true && cmbUsageFld.Text == "")
            {
                CMsgSrv.SysMsg("Invalid meter usage field layer.", CHaMsgInfo.MsgType.kCancelWarningOk, CHaMsgInfo.MsgPlace.kMsgWinAndFile, MsgBoxStyle.ApplicationModal);
                return rValue;
            }

            // In polygon mode this fails only when a polygon field is chosen but the layer text is
            // empty.
            if (radPolygonUsage.Checked == true && cmbUsagePolyFld.Text != "" && cmbUsagePolyLayer.Text == "")
            {
                CMsgSrv.SysMsg("Invalid usage Polygon layer.", CHaMsgInfo.MsgType.kCancelWarningOk, CHaMsgInfo.MsgPlace.kMsgWinAndFile, MsgBoxStyle.ApplicationModal);
                return rValue;
            }

            rValue = true;
            return rValue;
        }

        private async void btnRun_Click(object sender, EventArgs e)
        {
            FeatureClass pFeatureMeterClass;
            QueryFilter pQueryFilter;
            Feature pFeatureMeter;
            string sMeterID;
            int nIDField;
            string sUsage;
            int nUsageField;
            int iPolyUsageField;
            Geometry pGeometry;
            FeatureLayer pUsageLayer;
            Feature pPolyFeature;
            string sJctID;
            int nJctField;
            Hashtable HashTable;
            HnRecord oMappingRec;

            if (IsInputValid() == false)
                return;

            RowCursor pFeatureMeterCursor = null;
            XDBTable oMappingTable = null;
            RowCursor pPolyFeatureCursor = null;

            try
            {
                // Saves first, so the allocation and the mapping below use the values now in the
                // controls.
                SaveData();
                // Runs the allocation in assign-only mode with demand distribution off and an
                // empty demand set. These two settings stay on m_oAllocInfo after the run.
                var oAlloc = new CHaAllocProcessing(m_oAllocInfo) { m_AssignOnly = true };
                m_oAllocInfo.m_bDistributeDemand = false;
                m_oAllocInfo.m_sDemandSet = "";
                oAlloc.m_oTable = m_oTable;
                oAlloc.m_sJntFld = cmbPolyJID.Text;
                oAlloc.m_sUsageFld = "";
                // The form is disabled during the async work. The finally block re-enables it,
                // including after the early returns.
                Enabled = false;
                await oAlloc.Allocate();
                var pMap = CHaMapSrv.Instance.GetAoFocusMap();

                // Layer type 1 is the same value ResetMeterLayerFlds uses for the meter layer. If
                // the layer is not found, the method returns without a message.
                var nLayerIndex = await CHaLayerSrv.GetLayerPathMapIndexEx(pMap, m_oAllocInfo.m_sMeterFile, 1);
                if (nLayerIndex < 0)
                {
                    return;
                }

                pQueryFilter = null;
                var pFLayer = (FeatureLayer)pMap.Layers[nLayerIndex];
                var sDefinitionFilter = "";
                // When the layer has a definition query, it becomes the search filter, so only the
                // meters that query lets through are mapped. Otherwise the filter stays null and
                // every row is read.
                if (Strings.Len(pFLayer.DefinitionQuery) > 0)
                {

                    sDefinitionFilter = pFLayer.DefinitionQuery;
                    pQueryFilter = new QueryFilter();
                    pQueryFilter.WhereClause = sDefinitionFilter;
                }

                var pTable = await CHaLayerSrv.GetFeatureClass(pFLayer);

                pFeatureMeterClass = pTable;

                pUsageLayer = null;
                iPolyUsageField = -1;
                if (radPolygonUsage.Checked == true)
                {
                    // Layer type 4 is the same value used for the polygon combos. A missing layer
                    // or field stops the run with a warning.
                    nLayerIndex = await CHaLayerSrv.GetLayerPathMapIndexEx(pMap, m_oAllocInfo.m_sPolygonUsageLayer, 4);
                    if (nLayerIndex < 0)
                    {
                        CMsgSrv.SysMsg("Usage Polygon layer not found.", CHaMsgInfo.MsgType.kCancelWarningOk, CHaMsgInfo.MsgPlace.kMsgWinAndFile, MsgBoxStyle.ApplicationModal);
                        return;
                    }

                    pUsageLayer = (FeatureLayer)pMap.Layers[nLayerIndex];
                    iPolyUsageField = await CHaLayerSrv.FindField(await CHaLayerSrv.GetFeatureClass(pUsageLayer), m_oAllocInfo.m_sPolygonUsageFld);
                    if (iPolyUsageField < 0)
                    {
                        CMsgSrv.SysMsg("Polygon usage field not found in layer.", CHaMsgInfo.MsgType.kCancelWarningOk, CHaMsgInfo.MsgPlace.kMsgWinAndFile, MsgBoxStyle.ApplicationModal);
                        return;
                    }
                }

                pFeatureMeter = null;
                // The cursor is opened and its first row read on the QueuedTask thread, where
                // ArcGIS Pro data access runs. An empty meter layer leaves pFeatureMeter null, and
                // the method then returns without a message.
                await QueuedTask.Run(new Action(() =>
                {
                    pFeatureMeterCursor = pFeatureMeterClass.Search(pQueryFilter, false);
                    pFeatureMeterCursor.MoveNext();
                    pFeatureMeter = (Feature)pFeatureMeterCursor.Current;
                }), TaskCreationOptions.None);

                if (pFeatureMeter == null)
                    return;

                // Field indexes are looked up once on the first meter and reused for every later
                // row of the same feature class.
                nIDField = await CHaLayerSrv.FindField(pFeatureMeter, cmbMeterID.Text);
                if (nIDField < 0)
                {
                    CMsgSrv.SysMsg("Invalid Meter ID field.", CHaMsgInfo.MsgType.kCancelWarning, CHaMsgInfo.MsgPlace.kMsgWin, MsgBoxStyle.ApplicationModal);
                    return;
                }

                // A missing junction field, or a missing usage field in meter mode, ends the run
                // silently.
                nJctField = await CHaLayerSrv.FindField(pFeatureMeter, cmbJntFld.Text);

                if (nJctField < 0)
                {
                    return;
                }

                nUsageField = -1;
                if (radMeterUsage.Checked == true)
                {
                    nUsageField = await CHaLayerSrv.FindField(pFeatureMeter, cmbUsageFld.Text);
                    if (nUsageField < 0)
                    {
                        return;
                    }
                }

                sUsage = "";
                oMappingRec = new HnRecord();
                oMappingTable = CHaDMASrv.Instance.OpenDMATable(CHaDMASrv.EMDMATableType.kDMATableMeterMapping);
                if (oMappingTable == null)
                    return;

                // Zap empties the mapping table, so each run replaces the previous mapping. The
                // blank record is then reused for every append.
                oMappingTable.Zap();
                oMappingTable.BlankRecord(oMappingRec);
                HashTable = new Hashtable();

                // For each meter, the usage comes from the meter field or from the first polygon
                // that intersects the meter's shape. A record is written only when the meter ID,
                // usage and junction ID are all non-empty.
                await QueuedTask.Run(async () =>
                {

                    while (pFeatureMeter is not null)
                    {
                        sMeterID = CHaStrHandle.Obj2Str(pFeatureMeter[nIDField]);
                        sUsage = "";
                        if (radMeterUsage.Checked == true)
                        {
                            sUsage = CHaStrHandle.Obj2Str(pFeatureMeter[nUsageField]);
                        }
                        else if (iPolyUsageField >= 0)
                        {
                            pGeometry = pFeatureMeter.GetShape();
                            // The result is limited to one feature. The cursor is disposed and
                            // nulled on each pass, so the finally block only disposes one left
                            // open by an exception.
                            pPolyFeatureCursor = await CHaMapSelection.SpatialSearchFeatures(pUsageLayer, pGeometry, "", SpatialRelationship.Intersects, 1);
                            if (pPolyFeatureCursor != null)
                            {
                                pPolyFeatureCursor.MoveNext();
                                pPolyFeature = (Feature)pPolyFeatureCursor.Current;
                                if (pPolyFeature != null)
                                {
                                    sUsage = CHaStrHandle.Obj2Str(pPolyFeature[iPolyUsageField]);
                                }

                                pPolyFeatureCursor.Dispose();
                                pPolyFeatureCursor = null;
                            }
                        }

                        sJctID = CHaStrHandle.Obj2Str(pFeatureMeter[nJctField]);
                        if (sMeterID != "" && sUsage != "" && sJctID != "")
                        {
                            // The key joins usage and meter ID, so one meter ID may appear under
                            // different usages. For example, M1 with usage R twice writes one
                            // record and warns on the second, while M1 with R and then C writes
                            // two records.
                            if (HashTable.ContainsKey($"{sUsage}___{sMeterID}"))
                            {
                                CMsgSrv.SysMsg($"Make sure the Meter ID field is unique. Meter {sMeterID} has multiple entries. Skipping repeated meter.", CHaMsgInfo.MsgType.kCancelWarning, CHaMsgInfo.MsgPlace.kMsgWin, MsgBoxStyle.ApplicationModal);
                            }
                            else
                            {
                                HashTable.Add($"{sUsage}___{sMeterID}", sJctID);

                                // Columns 1, 2 and 3 of the mapping record receive the meter ID,
                                // usage and junction ID.
                                oMappingRec.Item(1).Value = sMeterID;
                                oMappingRec.Item(2).Value = sUsage;
                                oMappingRec.Item(3).Value = sJctID;
                                oMappingTable.AppendRecord(oMappingRec);
                            }
                        }
                        // The loop ends when Current gives null after the last meter.
                        pFeatureMeterCursor.MoveNext();
                        pFeatureMeter = (Feature)pFeatureMeterCursor.Current;
                    }
                });

                // The success message is shown even when no record passed the non-empty checks.
                CMsgSrv.SysMsg("Meter assigned successfully.", CHaMsgInfo.MsgType.kInformation, CHaMsgInfo.MsgPlace.kMsgWin, MsgBoxStyle.ApplicationModal);
            }
            catch (Exception exc)
            {
                CMsgSrv.SysMsg(exc.ToString(), CHaMsgInfo.MsgType.kInformation, CHaMsgInfo.MsgPlace.kMsgWin, MsgBoxStyle.ApplicationModal);
            }
            finally
            {
                // Runs after the early returns as well, restoring the form and releasing the
                // cursors and the mapping table.
                Enabled = true;
                pFeatureMeterCursor?.Dispose();

                pPolyFeatureCursor?.Dispose();

                oMappingTable?.Reset();
            }

            // Reached after a completed run or a caught exception. An early return inside the try
            // block skips the edit dialog.
            var oForm = new frmEditMapping();
            if (!oForm.Init(m_oAllocInfo))
                return;
            oForm.ShowDialog();
        }

        /// <summary>
        /// Resets both lookup tables and clears their slots. Errors are only traced and do not
        /// cancel the closing.
        /// </summary>
        private void frmDemandMapping_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                if (m_oTable[0] != null) m_oTable[0].Reset();
                m_oTable[0] = null;
                if (m_oTable[1] != null) m_oTable[1].Reset();
                m_oTable[1] = null;
            }
            catch (Exception exc)
            {
                Trace.WriteLine(exc.ToString());
            }
        }

        /// <summary>
        /// If no meter layer is selected or the layer is not found, the combos keep their old
        /// items.
        /// </summary>
        private async Task ResetMeterLayerFlds()
        {

            var pMap = CHaMapSrv.Instance.GetAoFocusMap();
            if (pMap == null)
            {
                return;
            }

            var sLayerName = "";
            if (cmbMeterLayer.SelectedItem != null)
                sLayerName = cmbMeterLayer.SelectedItem.ToString();

            var nLayerIndex = await CHaLayerSrv.GetLayerPathMapIndexEx(pMap, sLayerName, 1);
            if (nLayerIndex < 0)
            {
                return;
            }

            var pOutFields = await CHaLayerSrv.GetFields(((FeatureLayer)pMap.Layers[nLayerIndex]));
            if (pOutFields != null)
            {
                // Usage and meter ID combos list every field, while junction and pipe combos list
                // only string fields. The pipe combo starts with an empty entry and is not
                // auto-selected, so its text stays empty until something is chosen.
                cmbMeterID.Items.Clear();
                cmbUsageFld.Items.Clear();
                cmbJntFld.Items.Clear();
                cmbPipeFld.Items.Clear();
                cmbPipeFld.Items.Add("");
                for (var i = 0; i <= (pOutFields.Count - 1); i++)
                {
                    cmbUsageFld.Items.Add(pOutFields[i].Name);
                    cmbMeterID.Items.Add(pOutFields[i].Name);
                    if (pOutFields[i].FieldType == FieldType.String)
                    {
                        cmbJntFld.Items.Add(pOutFields[i].Name);
                        cmbPipeFld.Items.Add(pOutFields[i].Name);
                    }
                }

                if (cmbUsageFld.Items.Count > 0) cmbUsageFld.SelectedIndex = 0;
                if (cmbMeterID.Items.Count > 0) cmbMeterID.SelectedIndex = 0;
                if (cmbJntFld.Items.Count > 0) cmbJntFld.SelectedIndex = 0;
            }
        }
        public async void cmbMeterLayer_SelectedIndexChanged(object eventSender, EventArgs eventArgs)
        {
            await ResetMeterLayerFlds();
        }

        /// <summary>
        /// Lists only the string fields of the primary polygon layer and selects the first one. An
        /// unresolved layer leaves cmbPolyJID as it was.
        /// </summary>
        private async Task ResetPrimaryLayerFlds()
        {


            var pMap = CHaMapSrv.Instance.GetAoFocusMap();
            if (pMap == null)
            {
                return;
            }

            var sLayerName = "";
            if (cmbPrimaryLayer.SelectedItem != null)
                sLayerName = cmbPrimaryLayer.SelectedItem.ToString();

            var nLayerIndex = await CHaLayerSrv.GetLayerPathMapIndexEx(pMap, sLayerName, 4);
            if (nLayerIndex < 0)
            {
                return;
            }

            var pOutFields = await CHaLayerSrv.GetFields(((FeatureLayer)pMap.Layers[nLayerIndex]));
            if (pOutFields != null)
            {
                cmbPolyJID.Items.Clear();
                for (var i = 0; i <= (pOutFields.Count - 1); i++)
                {
                    if (pOutFields[i].FieldType == FieldType.String)
                    {
                        cmbPolyJID.Items.Add(pOutFields[i].Name);
                    }
                }
                if (cmbPolyJID.Items.Count > 0) cmbPolyJID.SelectedIndex = 0;
            }
        }
        private async void cmbPrimaryLayer_SelectedIndexChanged(object sender, EventArgs e)
        {
            await ResetPrimaryLayerFlds();
        }

        private void cmbUsageFld_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Each usage radio handler sets the controls for its own mode without reading Checked, and
        /// both fire when the selection moves from one to the other.
        /// </summary>
        private void radPolygonUsage_CheckedChanged(object sender, EventArgs e)
        {
            cmbUsageFld.Enabled = false;
            cmbUsagePolyFld.Enabled = true;
            cmbUsagePolyLayer.Enabled = true;
        }

        private void radMeterUsage_CheckedChanged(object sender, EventArgs e)
        {
            cmbUsageFld.Enabled = true;
            cmbUsagePolyFld.Enabled = false;
            cmbUsagePolyLayer.Enabled = false;
        }

        /// <summary>
        /// Lists only the string fields of the usage polygon layer and selects the first one. An
        /// unresolved layer keeps the old list.
        /// </summary>
        private async Task ResetUsagePolyLayerFlds()
        {

            var pMap = CHaMapSrv.Instance.GetAoFocusMap();
            if (pMap == null)
            {
                return;
            }

            var sLayerName = "";
            if (cmbUsagePolyLayer.SelectedItem != null)
                sLayerName = cmbUsagePolyLayer.SelectedItem.ToString();

            var nLayerIndex = await CHaLayerSrv.GetLayerPathMapIndexEx(pMap, sLayerName, 4);
            if (nLayerIndex < 0)
            {
                return;
            }

            var pOutFields = await CHaLayerSrv.GetFields(((FeatureLayer)pMap.Layers[nLayerIndex]));
            if (pOutFields != null)
            {
                cmbUsagePolyFld.Items.Clear();
                for (var i = 0; i <= (pOutFields.Count - 1); i++)
                {
                    if (pOutFields[i].FieldType == FieldType.String)
                    {
                        cmbUsagePolyFld.Items.Add(pOutFields[i].Name);
                    }
                }

                if (cmbUsagePolyFld.Items.Count > 0) cmbUsagePolyFld.SelectedIndex = 0;
            }
        }
        private async void cmbUsagePolyLayer_SelectedIndexChanged(object sender, EventArgs e)
        {
            await ResetUsagePolyLayerFlds();
        }

        private void frmDemandMapping_KeyUp(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// Invalid input keeps the dialog open. Otherwise the controls are saved to m_oAllocInfo
        /// before the dialog closes.
        /// </summary>
        private void cmdClose_Click(object sender, EventArgs e)
        {
            if (IsInputValid() == false)
                return;
            SaveData();
            Close();
        }

    }
}
