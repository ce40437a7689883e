/*
 * Collects the choice of spatial reference and geodatabase kind for a new project. The caller runs
 * Init with the map's spatial reference, shows the form, and after it closes reads m_bOk,
 * m_pSpatialRef, m_nOption, m_sEPANETFile and m_bFileGeoDB. Each radio button carries a Tag from 0
 * to 3, and opt_CheckedChanged uses it to pick one of four cached references. That reference
 * decides whether OK and the related buttons are enabled, and FillDetails shows its properties.
 * cmdEdit fills the slot for tag 2 from a coordinate-system dialog. OK copies the selected slot
 * into the public result fields.
 */
using ArcGIS.Core.Geometry;
using System;
using System.IO;
using System.Linq;
using Microsoft.VisualBasic;
using Obvebex.Common.ProUI;
using Obvebex.HaSrvReg;
using Obvebex.Common.Interfaces;
using Obvebex.HaTools;
using Obvebex.Common;

namespace Obvebex.Common.Core
{
    public partial class frmSpatialReference
    {
        #region Convert From VB6

        /// <summary>
        /// These four slots are indexed by radio Tag: 0 default, 1 map, 2 created, 3 external. Both
        /// opt_CheckedChanged and cmdOK_Click read them in that same order.
        /// </summary>
        SpatialReference m_pDefaultSpatialRef;
        SpatialReference m_pMapSpatialRef;
        SpatialReference m_pCreateSpatialRef;
        SpatialReference m_pEPANETSpatialRef;

        public SpatialReference m_pSpatialRef; // The Reference passed back to project
        /// <summary>
        /// Set by cmdOK_Click to the Tag value of the checked radio button, so it matches the
        /// switch in opt_CheckedChanged.
        /// </summary>
        public int m_nOption;   // Option selected 
        // 0 ... ArcGIS Default
        // 1 ... Same as active Data Frame
        // 2 ... Create New And Edit
        // 3 ... From External Project File

        public string m_sEPANETFile; // Path to selected external project
        public bool m_bOk;   // 当用户选择 OK 的时候，则为真
        public bool m_bFileGeoDB; // 当用户选择使用 FileGeodatabase时候，则为真

        /// <summary>
        /// Initialize form
        /// </summary>
        /// <param name="pMapSpatialRefrence"></param>
        /// <returns></returns>
        public bool Init(SpatialReference pMapSpatialRefrence)
        {
            // These texts replace the ones set in InitializeComponent, so the title and captions
            // come from here.
            this.Text = "Create New " + GlobalConst.APP_TITLE + " Project";
            this.optExtractFromExisted.Text = "Extract from an external project";
            this.chkImportDB.Text = "Import external project Data";

            // Map Spatial Reference
            m_pMapSpatialRef = pMapSpatialRefrence;

            // Option 1 can only be chosen when the caller passed a map reference.
            if (m_pMapSpatialRef != null)
                this.optSameAsActive.Enabled = true;
            else
                this.optSameAsActive.Enabled = false;

            // The designer leaves every radio unchecked, so this change raises CheckedChanged.
            // opt_CheckedChanged then sets up the OK, edit and detail controls for tag 0.
            this.optArcGISDefault.Checked = true;
            m_nOption = 0;
            // 0 ... ArcGIS Default
            // 1 ... Same as active Data Frame
            // 2 ... Create New And Edit
            // 3 ... From External Project File

            m_sEPANETFile = "";
            // Path to Exteral Project

            // GeoDB 类型选择
            this.cmbGeoDBType.Items.Clear();
            // The item order matters: cmdOK_Click treats index 1 as File GeoDatabase and any other
            // index as not.
            this.cmbGeoDBType.Items.Add("Personal GeoDatabase");
            this.cmbGeoDBType.Items.Add("File GeoDatabase");
            this.cmbGeoDBType.SelectedIndex = 0;

            m_bFileGeoDB = false;
            return true;
        }

        /// <summary>
        /// Cancel
        /// </summary>
        public void cmdCancel_Click(System.Object eventSender, System.EventArgs eventArgs)
        {
            // Cancel all selection
            m_bOk = false;

            this.Close();
        }

        /// <summary>
        /// 新的交互式坐标系统定义
        /// </summary>
        public void cmdEdit_Click(System.Object eventSender, System.EventArgs eventArgs)
        {
            // Use the New Spatial Reference Definition Dialog Box

             Obvebex.Common.ProUI.CoordSysDialog frm = new Obvebex.Common.ProUI.CoordSysDialog();  

            // ShowDialog blocks until the dialog closes, so SpatialReference is read only after
            // the user has finished with it.
            frm.ShowDialog();

            // Retrieve the spatial reference
            m_pCreateSpatialRef = frm.SpatialReference;

            // Only Enable OK button when spatial reference is defined
            if (m_pCreateSpatialRef != null)
            {
                // OK and cmdEditSpatialReference are kept enabled together, the same rule
                // opt_CheckedChanged applies, and only when a reference exists.
                this.cmdOK.Enabled = true;
                this.cmdEditSpatialReference.Enabled = true;
            }
            else
            {
                this.cmdOK.Enabled = false;
                this.cmdEditSpatialReference.Enabled = false;
            }
            // Update details
            FillDetails(m_pCreateSpatialRef);
        }

        /// <summary>
        /// 编辑坐标系统
        /// </summary>
        public void cmdEditSpatialReference_Click(System.Object eventSender, System.EventArgs eventArgs)
        {
        }

        /// <summary>
        /// Create from sample external spatial reference
        /// </summary>
        public void cmdEPANET_Click(System.Object eventSender, System.EventArgs eventArgs)
        {
        }

        /// <summary>
        /// OK executed
        /// </summary>
        public void cmdOK_Click(System.Object eventSender, System.EventArgs eventArgs)
        {
            // Initialize variables
            m_nOption = 0;

            // Check which one the user has selected and point to that spatial reference
            if (optArcGISDefault.Checked == true)
            {
                // ArcGIS Default
                m_pSpatialRef = m_pDefaultSpatialRef;
                // Each branch stores the same number as the checked button's Tag. For example,
                // optCreateNew has Tag 2, so m_nOption becomes 2.
                m_nOption = 0;
            }
            else if (optSameAsActive.Checked == true)
            {
                // Same as Map
                m_pSpatialRef = m_pMapSpatialRef;
                m_nOption = 1;
            }
            else if (optCreateNew.Checked == true)
            {
                // Created New
                m_pSpatialRef = m_pCreateSpatialRef;
                m_nOption = 2;
            }
            else
            {
                // From External Project File
                m_pSpatialRef = m_pEPANETSpatialRef;
                m_nOption = 3;
                // With external import unchecked, the path is cleared, so the caller receives an
                // empty m_sEPANETFile instead of the selected file.
                if (chkImportDB.CheckState == System.Windows.Forms.CheckState.Unchecked)
                {
                    m_sEPANETFile = "";
                }
            }

            // GeodatabaseType
            if (this.cmbGeoDBType.SelectedIndex == 1)
                m_bFileGeoDB = true;
            else
                m_bFileGeoDB = false;

            // m_bOk is set before Close so it is already true when the caller checks it after the
            // form closes.
            m_bOk = true;
            this.Close();
        }

        /// <summary>
        /// On Form Closing
        /// </summary>
        private void frmSptatialReference_FormClosed(System.Object eventSender, System.Windows.Forms.FormClosedEventArgs eventArgs)
        {
            // Dereference
             m_pDefaultSpatialRef = null;
             // m_pEPANETSpatialRef and the public m_pSpatialRef are not cleared here, so the
             // result stays readable after closing.
             m_pMapSpatialRef = null;
             m_pCreateSpatialRef = null;
        }

        /// <summary>
        /// Checked change for radio button
        /// </summary>
        public void opt_CheckedChanged(System.Object eventSender, System.EventArgs eventArgs)
        {
            // Initialize variables
            System.Windows.Forms.RadioButton Var = (System.Windows.Forms.RadioButton)eventSender;
            // CheckedChanged fires for the button losing its check as well as the one gaining it.
            // Only the newly checked button updates the controls.
            if (Var.Checked == true)
            {
                // The designer stores the option number in Tag. For example, optSameAsActive has
                // Tag 1, which selects m_pMapSpatialRef below.
                short Index = Convert.ToInt16(Var.Tag);
                SpatialReference pSpatialRef = null;

                switch (Index)
                {
                    case 0:
                        pSpatialRef = m_pDefaultSpatialRef;
                        break;
                    case 1:
                        pSpatialRef = m_pMapSpatialRef;
                        break;
                    case 2:
                        pSpatialRef = m_pCreateSpatialRef;
                        break;
                    case 3:
                        pSpatialRef = m_pEPANETSpatialRef;
                        break;
                }

                // OK is allowed only when the chosen slot holds a reference. Choosing tag 1 with a
                // null map reference leaves OK disabled.
                if (pSpatialRef != null)
                    cmdOK.Enabled = true;
                else
                    cmdOK.Enabled = false;

                cmdEditSpatialReference.Enabled = cmdOK.Enabled;

                // Only the option that owns a "..." button can use it: cmdEdit for tag 2,
                // cmdEPANET for tag 3.
                cmdEdit.Enabled = (Index == 2);
                cmdEPANET.Enabled = (Index == 3);

                // The import checkbox is shown only for tag 3, and is enabled only when that
                // option has a reference.
                chkImportDB.Visible = (Index == 3);
                chkImportDB.Enabled = cmdOK.Enabled;

                FillDetails(pSpatialRef);
            }
        }

        /// <summary>
        /// Fill In the details
        /// </summary>
        private void FillDetails(SpatialReference pSpatialRef)
        {
            // Initialize variables
            try
            {
                // A missing reference shows "N/A" and skips building the property text.
                if (pSpatialRef == null)
                {
                    txtDetail.Text = "N/A";
                    return;
                }

                string sName = pSpatialRef.Name;

                // The name is compared without regard to case, so "Unknown" and "UNKNOWN" both
                // match, as does an empty name.
                if ((sName.ToUpper() == "UNKNOWN") || (sName.Length < 1))
                {
                    txtDetail.Text = "Unknown Coordinate System";
                }

                // The text is built line by line with CRLF. A reference with WKID 4326 adds the
                // line "Well-Known ID: 4326".
                string sText = "Name: " + sName;
                SpatialReference pCS = pSpatialRef;

                sText = sText + "\r\nWell-Known ID: " + pCS.Wkid.ToString();
                sText = sText + "\r\nWell Known Text: " + pCS.Wkt;

                sText = sText + "\r\nName: " + pCS.Name;
                sText = sText + "\r\nUnit: " + pCS.Unit.Name;
                txtDetail.Text = sText;

            }
            catch (Exception ex)
            {
                // Any exception raised while reading the reference's properties is reported
                // through CMsgSrv and not rethrown, and txtDetail keeps its previous text.
                CMsgSrv.SysMsg("Get Spatial Reference: " + ex.ToString(), CHaMsgInfo.MsgType.JH_ERR_10034, CHaMsgInfo.MsgPlace.MB_tbBase_SQL_GeoDB, Microsoft.VisualBasic.MsgBoxStyle.Information);
            }
        }

        /// <summary>
        /// Handle
        /// </summary>
        public void frmSptatialReference_KeyUp(System.Object eventSender, System.Windows.Forms.KeyEventArgs eventArgs)
        {
            // The designer sets KeyPreview to true, so F1 reaches this handler even when a child
            // control has focus.
            if (eventArgs.KeyCode == System.Windows.Forms.Keys.F1)
            {
                // The help service is looked up by interface type from the CHaSrvMgr singleton and
                // is given this form's window handle.
                IHaSysCallSrv pCShelp = (IHaSysCallSrv)CHaSrvMgr.Instance.GetSrv(typeof(IHaSysCallSrv));
                pCShelp.Hx_RunHelp(this.Handle, 15, 106);
            }
        }
        #endregion
    }
}
