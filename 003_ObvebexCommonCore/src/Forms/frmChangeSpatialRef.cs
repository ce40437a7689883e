/*
 * Lets the user pick how the project's spatial reference should change: choose a new coordinate
 * system, widen the existing XY domain by a percentage, or merge with another reference. The
 * option buttons share one handler that enables only the controls for the chosen mode. OK works
 * out the result for that mode and closes the form. The caller calls Init before showing the form,
 * then reads m_bOk and m_pNewSpatialRef after it closes.
 */
using System;
using System.Windows.Forms;
using Obvebex.Common.Interfaces;
using Obvebex.Common.ProUI;
using Obvebex.HaSrvReg;
using Obvebex.HaTools;
using ArcGIS.Desktop.Framework.Contracts;
using ArcGIS.Desktop.Core;
using ArcGIS.Core.Geometry;

namespace Obvebex.Common.Core.Forms
{
    /// <summary>
    /// Form for changing spatial reference.
    /// </summary>
    [Microsoft.VisualBasic.CompilerServices.DesignerGenerated]
    public partial class frmChangeSpatialRef : System.Windows.Forms.Form
    {
        /// <summary>
        /// Reference picked in the coordinate system dialog. Init sets it to the existing
        /// reference, so the first option can be accepted without opening the dialog.
        /// </summary>
        SpatialReference m_pSpecifySpatialRef;
        SpatialReference m_pBufferSpatialRef;
        SpatialReference m_pEPANETSpatialRef;
        SpatialReference m_pDatasetSpatialRef;
        /// <summary>
        /// The caller reads these after the form closes. m_pNewSpatialRef is only meaningful when
        /// m_bOk is true.
        /// </summary>
        public SpatialReference m_pExistingSpatialRef;
        public SpatialReference m_pNewSpatialRef;
        public bool m_bOk;

        public frmChangeSpatialRef()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initialize the form.
        /// </summary>
        /// <param name="pSpatialRefrence">Starting spatial reference.</param>
        /// <returns>Success.</returns>
        public bool Init(SpatialReference pSpatialRefrence)
        {
            // m_pSpecifySpatialRef must be set before the option is checked. Checking it can run
            // optMethod_CheckedChanged, which enables OK only when that field is not null.
            m_pExistingSpatialRef = pSpatialRefrence;
            m_pSpecifySpatialRef = pSpatialRefrence;
            // The default widening is 10 percent. OK turns it into the fraction 0.1.
            txtPercentage.Text = "10";
            optEditProjSP.Checked = true;
            m_bOk = false;
            // A null reference shows "N/A" instead of details.
            FillDetails(pSpatialRefrence);
            return true;
        }

        /// <summary>
        /// Cancel button click.
        /// </summary>
        public void cmdCancel_Click(Object eventSender, System.EventArgs eventArgs)
        {
            m_bOk = false;
            this.Close();
        }

        /// <summary>
        /// Use EPANET spatial reference button click.
        /// </summary>
        public void cmdEPANET_Click(Object eventSender, System.EventArgs eventArgs)
        {
        }

        /// <summary>
        /// Merge spatial reference button click.
        /// </summary>
        public void cmdMergeSpatRef_Click(Object eventSender, System.EventArgs eventArgs)
        {
        }

        /// <summary>
        /// New spatial reference button click.
        /// </summary>
        public void cmdNewSpatRef_Click(Object eventSender, System.EventArgs eventArgs)
        {
            var dialog = new CoordSysDialog();
            dialog.ShowDialog();
            m_pSpecifySpatialRef = dialog.SpatialReference;
            cmdOK.Enabled = m_pSpecifySpatialRef != null;
        }

        /// <summary>
        /// OK button click.
        /// </summary>
        public void cmdOK_Click(Object eventSender, System.EventArgs eventArgs)
        {
            // Anything other than Yes (No, Cancel or closing the box) returns without closing the
            // form, so the user can change the choice.
            if (System.Windows.MessageBox.Show("Changing project spatial reference will recreate the whole geodatabase.  Do you want to continue?", "Warning", System.Windows.MessageBoxButton.YesNoCancel) != System.Windows.MessageBoxResult.Yes)
            {
                return;
            }
            var clsHandle = new CHaStrHandle();
            if (optEditProjSP.Checked)
            {
                // If the chosen mode has no reference, the form still closes but m_bOk stays
                // false, and the caller treats it as cancelled.
                if (m_pSpecifySpatialRef != null)
                {
                    m_pNewSpatialRef = m_pSpecifySpatialRef;
                    m_bOk = true;
                }
            }
            else if (optExtendXYDomain.Checked)
            {
                // Invalid percentage text keeps the form open with focus on the text box.
                if (!IsInputValid())
                {
                    return;
                }
                // The text is converted and divided by 100, so "25" gives a factor of 0.25.
                m_pNewSpatialRef = BufferSpatialRef(m_pExistingSpatialRef, clsHandle.Str2Dbl(txtPercentage.Text) / 100);
                m_bOk = true;
            }
            else if (optMergeEPANet.Checked)
            {
                if (m_pEPANETSpatialRef != null)
                {
                    m_pNewSpatialRef = MergeSpatialRef(m_pExistingSpatialRef, m_pEPANETSpatialRef);
                    m_bOk = true;
                }
            }
            else if (optMergeDataset.Checked)
            {
                if (m_pDatasetSpatialRef != null)
                {
                    m_pNewSpatialRef = MergeSpatialRef(m_pExistingSpatialRef, m_pDatasetSpatialRef);
                    m_bOk = true;
                }
            }
            this.Close();
        }

        /// <summary>
        /// Option button checked changed.
        /// </summary>
        public void optMethod_CheckedChanged(Object eventSender, System.EventArgs eventArgs)
        {
            // Each option's Tag matches its mode: 0 new reference, 1 extend XY domain, 2 EPANET
            // merge, 3 dataset merge. Only the button becoming checked does anything, so the
            // matching uncheck event changes nothing.
            var RadioButton = (System.Windows.Forms.RadioButton)eventSender;
            if (RadioButton.Checked)
            {
                short Index = Convert.ToInt16(RadioButton.Tag);
                // Only the control that belongs to the selected mode stays enabled.
                cmdNewSpatRef.Enabled = Index == 0;
                txtPercentage.Enabled = Index == 1;
                cmdEPANET.Enabled = Index == 2;
                cmdMergeSpatRef.Enabled = Index == 3;
                switch (Index)
                {
                    // OK is enabled only when the selected mode has what it needs. The extend mode
                    // needs only the percentage, which is checked when OK is clicked.
                    case 0: {cmdOK.Enabled = m_pSpecifySpatialRef != null;
                        break;}
                    case 1: {cmdOK.Enabled = true;
                        break;}
                    case 2: {cmdOK.Enabled = m_pEPANETSpatialRef != null;
                        break;}
                    case 3: {cmdOK.Enabled = m_pDatasetSpatialRef != null;
                        break;}
                    default: return;
                }
            }
        }

        /// <summary>
        /// Validate input for extend XY domain.
        /// </summary>
        /// <returns>True if valid, false otherwise.</returns>
        private bool IsInputValid()
        {
            bool isInputValid = false;
            // The percentage is only checked for the extend mode. For any other mode the input
            // counts as valid.
            if (optExtendXYDomain.Checked)
            {
                if (!CHaEditingSrv.IsTextInputValid(txtPercentage.Text.Trim(), false, "invalid percetage!", true, false))
                {
                    txtPercentage.Focus();
                    return isInputValid;
                }
            }
            isInputValid = true;
            return isInputValid;
        }

        /// <summary>
        /// Merge two spatial references. Placeholder.
        /// </summary>
        private SpatialReference MergeSpatialRef(SpatialReference pSpatialRef1, SpatialReference pSpatialRef2)
        {
            return null;
        }

        /// <summary>
        /// Buffer spatial reference. Placeholder.
        /// </summary>
        private SpatialReference BufferSpatialRef(SpatialReference pSpatialRef, double rPercentage)
        {
            return null;
        }

        /// <summary>
        /// Handle key up events.
        /// </summary>
        public void frmChangeSpatialRef_KeyUp(Object eventSender, System.Windows.Forms.KeyEventArgs eventArgs)
        {
            // KeyPreview is on, so the form sees F1 even when a child control has focus. F1 finds
            // the system-call service in the service manager and opens help for this window.
            switch (eventArgs.KeyCode)
            {
                case System.Windows.Forms.Keys.F1:
                    ((Obvebex.Common.Interfaces.IHaSysCallSrv)Obvebex.HaSrvReg.CHaSrvMgr.Instance.GetSrv(typeof(Obvebex.Common.Interfaces.IHaSysCallSrv))).Hx_RunHelp(this.Handle, 15, 702);
                    break;
            }
        }

        /// <summary>
        /// Check if beyond extent. Placeholder.
        /// </summary>
        private bool IsBeyondExtent(SpatialReference pSpatialRef1, SpatialReference pSpatialRef2)
        {
            return false;
        }

        /// <summary>
        /// Edit spatial reference button click.
        /// </summary>
        private void cmdEditSpatialReference_Click(Object sender, EventArgs e)
        {
            // The dialog's result replaces the current choice even if it is null, so OK is enabled
            // again only when a reference came back. Unlike the new-reference button, this one
            // also refreshes the details box.
            var dialog = new CoordSysDialog();
            dialog.ShowDialog();
            m_pSpecifySpatialRef = dialog.SpatialReference;
            FillDetails(m_pSpecifySpatialRef);
            cmdOK.Enabled = m_pSpecifySpatialRef != null;
        }

        /// <summary>
        /// Fill the details text box with spatial reference info.
        /// </summary>
        private void FillDetails(SpatialReference pSpatialRef)
        {
            try
            {
                // A null reference shows "N/A" and skips the property reads below.
                if (pSpatialRef == null)
                {
                    txtDetail.Text = "N/A";
                    return;
                }
                string sName = pSpatialRef.Name;
                if (sName.ToUpper() == "UNKNOWN" || sName.Length < 1)
                {
                    txtDetail.Text = "Unknown Coordinate System";
                }
                // The text is built with CRLF line breaks so the multiline box shows one item per
                // line.
                string sDetail = "Name: " + sName;
                var spatialReference = pSpatialRef;
                sDetail += "\r\nWell-Known ID: " + spatialReference.Wkid.ToString();
                sDetail += "\r\nWell Known Text: " + spatialReference.Wkt;
                sDetail += "\r\nName: " + spatialReference.Name;
                sDetail += "\r\nUnit: " + spatialReference.Unit.Name;
                txtDetail.Text = sDetail;
            }
            catch (Exception excep)
            {
                // Any error while reading the reference's properties is reported through the
                // message service, not thrown to the click handler.
                CMsgSrv.SysMsg("Get Spatial Reference: " + excep.ToString(), CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.File, Microsoft.VisualBasic.MsgBoxStyle.Information, false, true, "");
            }
        }
    }
}
