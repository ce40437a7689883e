/*
 * Shows a modal dialog that gathers settings for building Thiessen polygons: one of four boundary
 * methods, a buffer percentage, an output shapefile path and two flags. The caller runs Init with
 * a CHaAllocInfo before showing the form. Init resets the result flag, centres the form, defaults
 * to the convex option, then ReadData restores the saved settings and enables options to suit the
 * current map. OK validates the input, then SaveData copies the controls into the public fields
 * and back into the same CHaAllocInfo before m_bOk is set. Map and feature-class access runs
 * inside QueuedTask.Run.
 */
#pragma warning disable
using System;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using ZentaRio.Common;
using ZentaRio.HaMapSrv;
using Obvebex.Common;
using Obvebex.Common.Core;
using static Obvebex.Common.GlobalEnum;
using Obvebex.Common.Interfaces;
using Obvebex.HaTools;
using ArcGIS.Desktop.Mapping;
using ArcGIS.Core.Data;
using ArcGIS.Core.Geometry;
using ArcGIS.Core.Data.Search;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using NorvaTix.HaAllocSrv.Properties;


namespace NorvaTix.HaAllocSrv
{
    [Microsoft.VisualBasic.CompilerServices.DesignerGenerated]
    public partial class frmThiessen : System.Windows.Forms.Form
    {



        /// <summary>
        /// True only after OK passes validation and SaveData succeeds; InitData and Cancel set it
        /// to false, so the caller reads it after the form closes.
        /// </summary>
        public bool m_bOk = false;
        /// <summary>
        /// Set in SaveData from the checked radio button; the polygon-layer method is the fallback
        /// when none of the first three is checked.
        /// </summary>
        public CHaThiessenPolygon.ThieesenMethod m_nBoundryOpt;
        public double m_rPercentage;
        public string m_sFile;
        /// <summary>
        /// Set by cmdPickBoundry_Click and left null when the pick returns nothing; Init does not
        /// clear it.
        /// </summary>
        public Geometry m_pBoundry;
        /// <summary>
        /// Filled either by cmdSelectArea_Click (features intersecting the picked geometry) or by
        /// SaveData (all rows of the chosen polygon layer).
        /// </summary>
        public RowCursor m_pFeatureCursor;
        public bool m_bDomain;
        public bool m_bJntID;

        /// <summary>
        /// Supplied by Init; ReadData, SaveData and the F1 help handler all read it, so Init must
        /// run first.
        /// </summary>
        private CHaAllocInfo m_oAllocInfo;

        /// <summary>
        /// Only resets the result flag and always succeeds.
        /// </summary>
        private bool InitData()
        {
            this.m_bOk = false;

            return true;
        }

        private bool InitControl()
        {
            // BoundsSpecified.Location makes the zero width and height arguments ignored, so only
            // the position changes and the form is centred on the primary screen.
            SetBounds((Screen.PrimaryScreen.Bounds.Width - Width) / 2, (Screen.PrimaryScreen.Bounds.Height - Height) / 2, 0, 0, BoundsSpecified.Location);

            // Checking this raises optBoundry_CheckedChanged with Tag 0, which enables the
            // percentage box and disables the other inputs; ReadData may later pick a different
            // option.
            this.optBoundryConvex.Checked = true;

            // Default shown before ReadData overwrites it with the saved percentage.
            this.txtPercentage.Text = 2.ToString();

            return true;
        }

        /// <summary>
        /// true copies the form into fields and settings (SaveData); false loads settings into the
        /// form (ReadData).
        /// </summary>
        private async Task<bool> UpdateData(bool bSaveValidate)
        {
            bool functionReturnValue = false;
            if (bSaveValidate)
            {
                functionReturnValue = await SaveData();
            }

            else
            {
                functionReturnValue = await ReadData();
            }

            return functionReturnValue;

        }

        private async Task<bool> ReadData()
        {
            bool functionReturnValue = false;
            // Disabled first so it stays off when there is no application and the method returns
            // early.
            optBoundryBackLayer.Enabled = false;

            IHaApplication pApp = CHaMapSrv.Instance.AoApp;

            // Returning false here makes Init report failure.
            if (pApp == null)
                return functionReturnValue;
            
            bool bPolygonLayer = false;
            // bPolygonLayer becomes true only when the selected layer is a feature layer whose
            // feature class has polygon geometry.
            await QueuedTask.Run(async () =>
            {
                Layer pLayer = pApp.SelectedLayer;
                if (pLayer != null)
                {
                    if (pLayer is FeatureLayer)
                    {
                        FeatureClass pFeatureClass = await CHaLayerSrv.GetFeatureClass((FeatureLayer)pLayer);
                        if (pFeatureClass != null)
                        {
                            bPolygonLayer = (pFeatureClass.GetDefinition().GetShapeType() == GeometryType.Polygon);
                            pFeatureClass.Dispose(); 
                        }
                    }
                   
                }
                
            });
            optBoundryBackLayer.Enabled = bPolygonLayer;
            cmbPolyLayer.Items.Clear();
            // The polygon-layer option is enabled only when this fills at least one item.
            await CHaLayerSrv.PopulatePolyLyr(cmbPolyLayer, true);

            this.optBoundryPolygonLayer.Enabled = (cmbPolyLayer.Items.Count > 0);

            // If the saved method's button is disabled, the convex default from InitControl
            // remains; for example a saved 2 with no polygon layer selected leaves convex checked.
            // Values outside 0–3 also map to convex.
            RadioButton pBoundRadioButton = GetBoundRadioButtonByIndex(m_oAllocInfo.m_nThiessenMethod);
            if (pBoundRadioButton.Enabled)
                pBoundRadioButton.Checked = true;

            txtPercentage.Text = m_oAllocInfo.m_rBufferPercentage.ToString();
            // The check state below is restored even when the box is disabled, which is why
            // SaveData requires Enabled as well for m_bDomain.
            chkApplyDomain.Enabled = CHaFacilityDomainSrv.Instance.HasDomainEx(true);

            chkApplyDomain.CheckState = m_oAllocInfo.m_bThiessenDomain ? CheckState.Checked : CheckState.Unchecked;
            chkJntID.CheckState = m_oAllocInfo.m_bJntID ? CheckState.Checked : CheckState.Unchecked;
            functionReturnValue = true;

            return functionReturnValue;
        }

        /// <summary>
        /// Without a focus map this returns false, and cmdOK_Click then leaves the dialog open.
        /// </summary>
        private async Task<bool> SaveData()
        {
            bool functionReturnValue = false;
            Map pMap = CHaMapSrv.Instance.GetAoFocusMap();
            if (pMap == null)
                return functionReturnValue;

            CHaStrHandle oStr = new CHaStrHandle();
            if (optBoundryConvex.Checked)
                this.m_nBoundryOpt = CHaThiessenPolygon.ThieesenMethod.ThieesenMethodBuffer;
            else if (optBoundryUserPolygon.Checked)
                this.m_nBoundryOpt = CHaThiessenPolygon.ThieesenMethod.ThieesenMethodDefine;
            else if (optBoundryBackLayer.Checked)
                this.m_nBoundryOpt = CHaThiessenPolygon.ThieesenMethod.ThieesenMethodSelectPolygon;
            else
            {
                // When no layer is selected in the combo, no cursor is opened here.
                this.m_nBoundryOpt = CHaThiessenPolygon.ThieesenMethod.ThieesenMethodSelectLayer;
                if (this.cmbPolyLayer.SelectedIndex > -1)
                {
                    string layerName = this.cmbPolyLayer.SelectedItem.ToString();
                    await QueuedTask.Run(async () =>
                    {
                        FeatureLayer? pFeatureLayer;
                        // Opens a cursor over every row of the named layer's feature class, since
                        // Search is called with no filter.
                        Layer pLayer = await CHaLayerSrv.GetMapLayerByName(pMap, layerName, ArcGIS.Core.CIM.esriGeometryType.esriGeometryNull);

                        pFeatureLayer = (FeatureLayer)pLayer;
                        if (pFeatureLayer != null)
                        {
                            FeatureClass pFeatureClass = await CHaLayerSrv.GetFeatureClass(pFeatureLayer);
                            this.m_pFeatureCursor = pFeatureClass.Search();
                        }
                        
                        

                    });
                    
                }
                   
            }


            // The returned flag needs the box enabled, but the stored setting keeps the plain
            // check state so the choice survives when no domain is available.
            this.m_bDomain = this.chkApplyDomain.Enabled && chkApplyDomain.CheckState == CheckState.Checked;
            this.m_bJntID = chkJntID.CheckState == CheckState.Checked;
            this.m_rPercentage = double.Parse(this.txtPercentage.Text);
            this.m_sFile = this.txtFile.Text.Trim();
            // This stored integer is what ReadData passes to GetBoundRadioButtonByIndex the next
            // time.
            this.m_oAllocInfo.m_nThiessenMethod = (int)this.m_nBoundryOpt;
            this.m_oAllocInfo.m_bThiessenDomain = (this.chkApplyDomain.CheckState == CheckState.Checked);
            this.m_oAllocInfo.m_bJntID = (this.chkJntID.CheckState == CheckState.Checked);
            this.m_oAllocInfo.m_rBufferPercentage = oStr.Str2Dbl(this.txtPercentage.Text);

            functionReturnValue = true;
            return functionReturnValue;
        }
        /// <summary>
        /// cmdCancel is also the form's CancelButton, so Esc reaches this too.
        /// </summary>
        public void cmdCancel_Click(System.Object eventSender, System.EventArgs eventArgs)
        {

            this.m_bOk = false;
            Close();
        }

        /// <summary>
        /// m_bOk is set and the form closes only when validation and SaveData both succeed;
        /// otherwise the dialog stays open for correction.
        /// </summary>
        public async void cmdOK_Click(System.Object eventSender, System.EventArgs eventArgs)
        {

            if (IsInputValid())
            {
                if (await UpdateData(true))
                {
                    this.m_bOk = true;
                    Close();
                }

            }

        }

        /// <summary>
        /// Runs InitData, InitControl and ReadData in that order and stops at the first step that
        /// returns false.
        /// </summary>
        public async Task<bool> Init(CHaAllocInfo oAllocInfo)
        {
            this.m_oAllocInfo = oAllocInfo;

            bool functionReturnValue = InitData();
            if (functionReturnValue)
                functionReturnValue = InitControl();
            if (functionReturnValue)
                functionReturnValue = await UpdateData(false);

            return functionReturnValue;

        }

        /// <summary>
        /// Checks the percentage text first, then that a shapefile path was given; each failure
        /// moves focus to the offending box and returns false.
        /// </summary>
        private bool IsInputValid()
        {
            bool functionReturnValue = false;

            if (!CHaEditingSrv.IsTextInputValid(this.txtPercentage.Text.Trim(), false, Resources.STR_INVALID_PERCETAGE))
            {
                this.txtPercentage.Focus();
                return functionReturnValue;
            }

            if (this.txtFile.Text.Trim().Length < 1)
            {
                CMsgSrv.SysMsg(Resources.STR_PLEASE_SPECIFY_SHAPEFILE);
                this.txtFile.Focus();
                return functionReturnValue;
            }

            functionReturnValue = true;
            return functionReturnValue;

        }
        /// <summary>
        /// When a polygon is picked, it is drawn as an event geometry and the map refreshed so the
        /// boundary is visible.
        /// </summary>
        public async void cmdPickBoundry_Click(System.Object eventSender, System.EventArgs eventArgs)
        {
            m_pBoundry = CHaMapSelection.GetHotSelectObject(HotSelMode.HotPolygon, this.Handle);

            if (m_pBoundry != null)
            {
                await CHaMapBaseSrv.Instance.AddEventGeometry(m_pBoundry);
                CHaCommonMapUtl.RefreshMap();
            }
        }

        /// <summary>
        /// Requires the selected layer to be a feature layer, prompts the user, runs a hot
        /// selection, then searches that layer for features intersecting the returned geometry. On
        /// an early return or any exception, m_pFeatureCursor keeps its previous value.
        /// </summary>
        public async void cmdSelectArea_Click(System.Object eventSender, System.EventArgs eventArgs)
        {
            IHaApplication pApp;
            Geometry pGeometry;
            
            try
            {
                pApp = CHaMapSrv.Instance.AoApp;
                if (pApp == null)
                    return;
                Layer pLayer = pApp.SelectedLayer;
                if (!(pLayer is FeatureLayer))
                    return;
                FeatureLayer? pFeatureLayer = null;
                FeatureClass? pFeatureClass = null;

                await QueuedTask.Run(() =>
                {
                    pFeatureLayer = (FeatureLayer)pLayer;
                    pFeatureClass = pFeatureLayer.GetFeatureClass();
                }); 
                
                CMsgSrv.SysMsg(Resources.STR_PLEASE_SELECT_DESIRED_POLYGON1, CHaMsgInfo.MsgType.PromptMsg);

                if (!CHaMapSelection.ExcuteBackHotSelect(this.Handle, -1, HotSelMode.HotFeature, false))
                    return;
                pGeometry = CHaMapSrv.Instance.SelectGetObject2();

                if (pGeometry == null)
                    return;



                this.m_pFeatureCursor = await CHaMapSelection.SpatialSearchFeaturesEx(pFeatureClass, pGeometry, ArcGIS.Core.Data.SpatialRelationship.Intersects, false, "", false, (int)CHaMapSelection.SearchPart.OwnerPart);

            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// The text box changes only when the file dialog result passes IsHxfBool.
        /// </summary>
        public void cmdShapefile_Click(System.Object eventSender, System.EventArgs eventArgs)
        {
            try
            {
                string sFile = "";
                string sFilter = "";
                sFilter = "Shapefile(*.shp)|*.shp|";
                if (HxDll.IsHxfBool(HxDll.Hx_UtilAskFilename(2, ref sFile, Resources.STR_SPECIFY_SHAPEFILE, "shp", sFilter, 1, this.Handle)))
                {
                    this.txtFile.Text = sFile;
                }

            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Passes a zero handle to re-enable the application when the dialog closes, by OK, Cancel
        /// or otherwise.
        /// </summary>
        private void frmThiessen_FormClosed(System.Object eventSender, System.Windows.Forms.FormClosedEventArgs eventArgs)
        {
            //Enable MapControl
            CHaMapBaseSrv.Instance.EnableApplication(System.IntPtr.Zero);
        }

        /// <summary>
        /// Shared by all four option buttons; it fires for both unchecking and checking, so only
        /// the newly checked button acts. Its Tag 0–3 enables the percentage box, pick button,
        /// select-area button or layer combo respectively, and the percentage box turns white only
        /// for the convex option.
        /// </summary>
        public void optBoundry_CheckedChanged(System.Object eventSender, System.EventArgs eventArgs)
        {
            RadioButton oOpt = (RadioButton)eventSender;
            if (oOpt.Checked)
            {
                short nIndex = Convert.ToInt16(oOpt.Tag);

                this.txtPercentage.Enabled = (nIndex == 0);
                this.txtPercentage.BackColor = ColorTranslator.FromOle(optBoundryConvex.Checked ? Information.RGB(255, 255, 255) : Information.RGB(192, 192, 192));

                this.cmdPickBoundry.Enabled = (nIndex == 1);
                this.cmdSelectArea.Enabled = (nIndex == 2);
                this.cmbPolyLayer.Enabled = (nIndex == 3);

            }
        }

        /// <summary>
        /// KeyPreview is on, so F1 is caught here even when a child control has focus.
        /// </summary>
        public void frmThiessen_KeyUp(System.Object eventSender, System.Windows.Forms.KeyEventArgs eventArgs)
        {
            if (eventArgs.KeyCode == Keys.F1)
                HxDll.Hx_RunHelpEx(this.Handle, m_oAllocInfo.m_sHelpFile, 15, 1808);
        }

        /// <summary>
        /// Puts the full layer name in a tooltip, so it can be read on hover.
        /// </summary>
        private void cmbPolyLayer_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.ToolTip1.SetToolTip(cmbPolyLayer, cmbPolyLayer.Text);
        }

        /// <summary>
        /// Maps 0–3 to the option buttons in the same order as their Tag values; any other index
        /// gives the convex option.
        /// </summary>
        private RadioButton GetBoundRadioButtonByIndex(int index)
        {
            RadioButton pBoundRadioButton = null;
            switch (index)
            {
                case 0:
                    pBoundRadioButton = this.optBoundryConvex;
                    break;
                case 1:
                    pBoundRadioButton = this.optBoundryUserPolygon;
                    break;
                case 2:
                    pBoundRadioButton = this.optBoundryBackLayer;
                    break;
                case 3:
                    pBoundRadioButton = this.optBoundryPolygonLayer; 
                    break;
                default:
                    pBoundRadioButton = this.optBoundryConvex;
                    break;


            }
            return pBoundRadioButton;
        }
    }
}
