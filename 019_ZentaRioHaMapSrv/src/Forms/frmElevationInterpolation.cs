/*
 * Dialog that edits how elevations are taken for the network model and, for the raster source,
 * writes sampled raster values into the model tables. Init stores the caller's
 * CHaNetworkBuilderInfo, fills the raster-layer list and loads the saved method, source and field
 * into the controls. SaveData copies the controls back into that same object, both on Calculate
 * and on Close. With the raster option checked, Calculate runs Extracte, which hands
 * ExtractElevation to QueuedTask.Run. That method sends each node layer through ExtractEx, which
 * writes the pixel value under each node into ELEVATION, and can send the pipe layer through
 * ExtractLen, which writes a length measured on a line rebuilt with raster heights at its
 * vertices.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ArcGIS.Core.Data;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.DataAccess;
using Obvebex.HaTools;
using ZentaRio.Common;
using ZentaRio.HaServices;
using ZentaRio.HaMapSrv.Properties;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Convert = System.Convert;
using Directory = System.IO.Directory;
using File = System.IO.File;
using Raster = ArcGIS.Core.Data.Raster.Raster;

namespace ZentaRio.HaMapSrv.Forms
{
    [DesignerGenerated]
    public partial class frmElevationInterpolation : Form
    {
        private ArcGIS.Core.Data.Dataset m_pInputRaster;
        /// <summary>
        /// Raster layer name compared with cmbRasterLayer.Text in SaveData; when they match,
        /// m_sRasterPath is saved as the source instead of the combo text.
        /// </summary>
        private string m_sRasterLayer;
        private string m_sRasterPath;

        // license
        private bool m_bSpatialLic;

        /// <summary>
        /// Settings object owned by the caller and passed to Init; ReadData fills the controls from
        /// it, SaveData writes the controls back into it, and the FormClosed handler drops the
        /// reference.
        /// </summary>
        private CHaNetworkBuilderInfo m_oNetBuilderInfo;

        public ToolTip ToolTip1;
        public Button cmdInput;
        public CheckBox chkSkipNode;
        public CheckBox chkPipeLength;
        public TextBox txtCellSize;
        public ComboBox cmbElevationFldRaster;
        public ComboBox cmbElevationFldPoint;
        public TextBox txtSourcePoint;
        public TextBox txtSourcePolyline;
        public TextBox txtSourceRaster;
        public ComboBox cmbRasterLayer;
        public RadioButton optMethodRaster;
        public RadioButton optMethodPolyline;
        public RadioButton optMethodPoint;
        public Panel Picture1;
        public ImageList ImgLstMethod;
        public PictureBox imgMethod;
        public GroupBox Frame1;
        public CheckBox chkDomain;
        public ComboBox cmbElevationFldPolyline;
        public Button cmdClose;
        public Button cmdCalculate;
        public ComboBox cmbPointLayer;
        public ComboBox cmbPolylineLayer;
        public Label lblCellSize;
        public Label Label1;
        public Label lblSourceField;
        private IContainer components;

        private bool InitData()
        {
            // Does the initial setup that applies to all data.
            m_sRasterLayer = ""; // no raster layer is initially set for this

            // license
            m_bSpatialLic = false;

            return true;
        }

        private bool InitControl()
        {
            // Does the initial setup that applies to all interface controls.

            bool b = false;

            try
            {
                b = false;

                // Center this form on the screen.
                SetBounds((Screen.PrimaryScreen.Bounds.Width - Width) / 2, (Screen.PrimaryScreen.Bounds.Height - Height) / 2, 0, 0, BoundsSpecified.X | BoundsSpecified.Y);

                // The license result is kept so that optMethod_CheckedChanged can later enable or
                // disable the cell-size controls.
                m_bSpatialLic = CHaMapSrv.Instance.SetSpatialLicense();
                // The raster list must be filled before ReadData runs, or ReadData has no item to
                // select for a saved raster layer name.
                CHaCommonMapUtl.PopulateRasterLyrCombo(cmbRasterLayer);

                // domain
                chkDomain.Enabled = CHaFacilityDomainSrv.Instance.HasDomainEx(true);

                b = true;
            }
            catch (Exception ex)
            {
                // A failure here makes the method return false, so Init stops before ReadData.
                Trace.WriteLine(ex.ToString());
            }

            return b;
        }

        private bool UpdateData(bool bSaveValidate)
        {

            // Copies data to and from controls as described by the bSaveValidate parameter.  If bSaveValidate is
            // true, this method copies data from the controls.  If it is false, it copies data to the controls.

            bool b = false;
            // Dispatches to SaveData or ReadData and passes back their result.
            b = false;

            if (bSaveValidate)
            {
                b = SaveData();
            }
            else
            {
                b = ReadData();
            }

            return b;
        }

        private bool ReadData()
        {
            // PURPOSE: display the existing elevation extraction
            bool b = false;    // validation flag
            try
            {
                b = false;

                var pHelper = new CHaControl();
                RadioButton oOptionMethod = null; // init val
                ComboBox oCmbSource = null; // layer combo box
                // The saved method picks the radio button and layer combo to use; any other value
                // leaves both null, so no radio is checked and no layer is selected.
                switch (m_oNetBuilderInfo.m_nElevationExtractMethod)
                {
                    case (int)en_ElevationExtractMethod.Raster:
                        {
                            oOptionMethod = optMethodRaster;
                            oCmbSource = cmbRasterLayer;
                            break;
                        }

                    case (int)en_ElevationExtractMethod.Polyline:
                        {
                            oOptionMethod = optMethodPolyline;
                            oCmbSource = cmbPolylineLayer;
                            break;
                        }

                    case (int)en_ElevationExtractMethod.Point:
                        {
                            oOptionMethod = optMethodPoint;
                            oCmbSource = cmbPointLayer;
                            break;
                        }
                }

                if (oOptionMethod != null)
                {
                    // Setting Checked raises optMethod_CheckedChanged, which shows the controls
                    // that belong to this method and hides the rest.
                    oOptionMethod.Checked = true;
                }

                // Nothing is selected when the saved source is null or empty.
                if (m_oNetBuilderInfo.m_sElevationSource is { Length: > 0 })
                {
                    if (m_oNetBuilderInfo.m_nElevationExtractMethod == (int)en_ElevationExtractMethod.Raster)
                    {
                        // raster
                        // only display the raster layer name, not the path in the combo box
                        if (m_oNetBuilderInfo.m_sElevationSource.IndexOf(":") + 1 < 1 && m_oNetBuilderInfo.m_sElevationSource.IndexOf(@"\\") + 1 < 1)
                        {
                            pHelper.SelectComboItem(oCmbSource, m_oNetBuilderInfo.m_sElevationSource, 0);
                        }
                    }
                    else
                    {
                        // point / line
                        if (m_oNetBuilderInfo.m_nElevationExtractMethod == (int)en_ElevationExtractMethod.Polyline)
                        {
                            // For the point and line methods the saved field is selected in the
                            // method's own field combo before the layer is selected.
                            pHelper.SelectComboItem(cmbElevationFldPolyline, m_oNetBuilderInfo.m_sElevationField, 0);
                        }
                        else
                        {
                            pHelper.SelectComboItem(cmbElevationFldPoint, m_oNetBuilderInfo.m_sElevationField, 0);
                        }
                        pHelper.SelectComboItem(oCmbSource, m_oNetBuilderInfo.m_sElevationSource, 0);
                    }
                }

                b = true;
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.ToString());
            }

            return b;
        }

        private bool SaveData()
        {
            // Copy the data from the controls.
            if (optMethodPolyline.Checked)
            {
                // line
                m_oNetBuilderInfo.m_nElevationExtractMethod = (int)en_ElevationExtractMethod.Polyline;
                m_oNetBuilderInfo.m_sElevationSource = cmbPolylineLayer.Text;
                m_oNetBuilderInfo.m_sElevationField = cmbElevationFldPolyline.Text;
            }
            else if (optMethodPoint.Checked)
            {
                // point
                m_oNetBuilderInfo.m_nElevationExtractMethod = (int)en_ElevationExtractMethod.Point;
                m_oNetBuilderInfo.m_sElevationSource = cmbPointLayer.Text;
                m_oNetBuilderInfo.m_sElevationField = cmbElevationFldPoint.Text;
            }
            else
            {
                // raster
                m_oNetBuilderInfo.m_nElevationExtractMethod = (int)en_ElevationExtractMethod.Raster;
                m_oNetBuilderInfo.m_sElevationField = "";
                // A matching m_sRasterLayer means the saved source becomes m_sRasterPath;
                // otherwise the layer name shown in the combo is stored.
                if (m_sRasterLayer == cmbRasterLayer.Text)
                {
                    m_oNetBuilderInfo.m_sElevationSource = m_sRasterPath;
                }
                else
                {
                    m_oNetBuilderInfo.m_sElevationSource = cmbRasterLayer.Text;
                }
            }
            // No validation is done here, so callers that test the result always go on.
            return true;
        }

        public void cmbElevationFld_TextChanged(object eventSender, EventArgs eventArgs)
        {
            // Convert.ToInt16 reads the Tag of the combo that raised the event, whether it holds a
            // number or a numeric string, and matches it against the method values to pick the
            // combo whose selection is tested.
            var Index = Convert.ToInt16(((ComboBox)eventSender).Tag);
            ComboBox oCmb = null;
            switch (Index)
            {
                case (int)en_ElevationExtractMethod.Raster:
                    {
                        oCmb = cmbElevationFldRaster;
                        break;
                    }

                case (int)en_ElevationExtractMethod.Polyline:
                    {
                        oCmb = cmbElevationFldPolyline;
                        break;
                    }

                case (int)en_ElevationExtractMethod.Point:
                    {
                        oCmb = cmbElevationFldPoint;
                        break;
                    }
            }

            // Calculate stays enabled only while the chosen field combo has an item selected.
            cmdCalculate.Enabled = cmdCalculate.Enabled = oCmb.SelectedIndex >= 0;
        }

        private void Interpolate()
        {
        }

        private bool InterpolateEx(Map pMap, FeatureClass pFeatureClass, int nGISElvFld, FeatureClass pNodeFeatureClass, int nElmType, int nTotal, bool bDomain)
        {
            return false;
        }

        public async void Extracte()
        {
            // With pipe length unchecked and node elevations skipped, ExtractElevation would write
            // nothing, so the user is warned on the console and nothing runs.
            if (chkPipeLength.CheckState == CheckState.Unchecked && chkSkipNode.CheckState == CheckState.Checked)
            {
                CMsgSrv.SysMsg(Resources.STR_NO_ELEVATION_DATA_WILL_BE_UPDATED + Resources.STR_PLEASE_TURN_OFF_SKIP_NODE_ELEVATION, Obvebex.Common.CHaMsgInfo.MsgType.mWarning, Obvebex.Common.CHaMsgInfo.MsgPlace.mConsoleWindow, MsgBoxStyle.ApplicationModal, false, true, "");
                return;
            }

            var pMap = CHaMapSrv.Instance.GetAoFocusMap();
            if (pMap is null)
            {
                return;
            }

            // The raster is found later by this layer name, so an empty name ends the run before
            // any work is queued.
            string sLayer = cmbRasterLayer.Text;
            if (sLayer.Length < 1)
            {
                return;
            }

            // ArcGIS Pro reads geodatabase and raster data on its QueuedTask thread, so the whole
            // extraction runs there and this method resumes after it ends.
            await QueuedTask.Run(() => ExtractElevation(pMap, sLayer));

            // The finished message is shown whatever ExtractElevation returned.
            CMsgSrv.SysMsg(Resources.STR_ELEV_EXTRACTION_FINISHED, Obvebex.Common.CHaMsgInfo.MsgType.mInformation, Obvebex.Common.CHaMsgInfo.MsgPlace.mPromptWindow, MsgBoxStyle.ApplicationModal, false, true, "");
        }

        /// <summary>
        /// Samples the raster layer sLayer at every node of each node layer (unless skip-node is on) and,
        /// when asked, measures the pipes along it.
        /// </summary>
        private bool ExtractElevation(Map pMap, string sLayer)
        {
            // Takes the first raster layer in the flattened layer list whose name equals sLayer
            // exactly; with no match there is nothing to sample and false is returned.
            var pRaster = pMap.GetLayersAsFlattenedList().OfType<ArcGIS.Desktop.Mapping.RasterLayer>().FirstOrDefault(l => l.Name == sLayer)?.GetRaster();
            if (pRaster is null)
            {
                return false;
            }

            bool bOK = false;
            if (chkSkipNode.CheckState != CheckState.Checked)
            {
                // Element types 0 to 4 are tried in turn; types with no feature layer in the map
                // are skipped, and the result is true if any ExtractEx call returned true.
                for (int nElmType = 0; nElmType <= 4; nElmType++)
                {
                    var pNodeLayer = CHaModelSrv.Instance.GetLayerByElmType(pMap, nElmType) as FeatureLayer;
                    if (pNodeLayer is not null)
                    {
                        bOK |= ExtractEx(pRaster, pNodeLayer.GetFeatureClass(), nElmType, chkDomain.Checked);
                    }
                }
            }

            // Pipe lengths run only when the box is checked and the map holds a feature layer for
            // the pipe element type.
            if (chkPipeLength.CheckState == CheckState.Checked && CHaModelSrv.Instance.GetLayerByElmType(pMap, CHaModelSrv.MOPIPE_ELM_TYPE) is FeatureLayer pPipeLayer)
            {
                bOK |= ExtractLen(pRaster, pPipeLayer.GetFeatureClass(), CHaModelSrv.MOPIPE_ELM_TYPE, chkDomain.Checked);
            }
            return bOK;
        }

        private bool ExtractEx(Raster pRaster, FeatureClass pNodeFeatureClass, int nElmType, bool bDomain)
        {
            XDBTable pTable = null;
            XDBTable pDomainTable = null;
            RowCursor pCursor = null;
            try
            {
                int nTotal = 0;
                // The first feature is fetched before the loop, so an empty feature class returns
                // false before any table is opened.
                pCursor = pNodeFeatureClass.Search(null, false);
                if (!pCursor.MoveNext())
                {
                    return false;
                }

                var pFeature = (Feature)pCursor.Current;
                if (pFeature is null)
                {
                    return false;
                }

                var pHnField = new HnField();
                int nElevFld;
                int nDSNo = 0;
                // Each handled element type maps to a table number for OpenTableEx; type 2 returns
                // false here without opening a table.
                switch (nElmType)
                {
                    case 0:
                        {
                            nDSNo = 35;
                            break;
                        }

                    case 1:
                        {
                            nDSNo = 102;
                            break;
                        }

                    case 2:
                        {
                            return false;
                        }

                    case 3:
                        {
                            nDSNo = 75;
                            break;
                        }

                    case 4:
                        {
                            nDSNo = 107;
                            break;
                        }
                }

                pTable = CHaXDBSrv.Instance.OpenTableEx(nDSNo, -999, -999);
                if (pTable is null)
                {
                    return false;
                }

                // The record count of the opened table sets the progress bar maximum, while nCount
                // steps once per feature read.
                nTotal = pTable.RecCount(1);
                nElevFld = pTable.FindField("ELEVATION");
                // A field index below 1, not only a negative one, is treated as a missing
                // ELEVATION field.
                if (nElevFld < 1)
                {
                    return false;
                }

                if (bDomain)
                {
                    // With domain filtering on, a node is only updated if its id is also found in
                    // the node domain table.
                    pDomainTable = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoDMNode, -999, -999);
                    if (pDomainTable is null)
                    {
                        return false;
                    }
                }

                string sId = "";
                bool bOK = false;
                MapPoint oPt = null;
                CHaProgressBarSrv.Instance.InitProBar(Resources.STR_CALCULATING_ELEVATION, 0, nTotal, 0, 0, 100, null, 1);
                int nCount = 0;
                while (pFeature is not null)
                {
                    // The loop starts on the feature fetched before it; after each step MoveNext
                    // advances the cursor and Current is reread here, and the loop leaves through
                    // the break once MoveNext returns false.
                    pFeature = (Feature)pCursor.Current;
                    // Field 2 of the feature holds the id used to find the node's row; a null id
                    // skips the feature.
                    bOK = !Convert.IsDBNull(pFeature[2]);
                    if (bOK)
                    {
                        sId = Convert.ToString(pFeature[2]);
                        if (bDomain)
                        {
                            bOK = pDomainTable.RecSeek(sId, 1);
                        }
                    }

                    if (bOK)
                    {
                        // The shape must be a non-empty point, since its X and Y are what the
                        // raster is sampled at.
                        oPt = (MapPoint)pFeature.GetShape();
                        bOK = oPt is not null;
                        if (bOK)
                        {
                            bOK = !oPt.IsEmpty;
                        }
                    }

                    if (bOK)
                    {
                        // RecSeek places the table on the node's row and FetchField loads its
                        // ELEVATION into pHnField, which is then reused to carry the new value
                        // back.
                        bOK = pTable.RecSeek(sId, 1);
                        if (bOK)
                        {
                            bOK = pTable.FetchField(nElevFld, pHnField, false);
                        }
                    }

                    if (bOK)
                    {
                        double fElev = 0d;
                        // MapToPixel turns map X and Y into a pixel column (Item1) and row
                        // (Item2); only pixels inside the raster are read, so for a raster 100
                        // wide a column of 100 is outside and the node's stored elevation is left
                        // as it was.
                        var pPixel = pRaster.MapToPixel(oPt.X, oPt.Y);
                        if (pPixel.Item1 >= 0 && pPixel.Item1 < pRaster.GetWidth() && pPixel.Item2 >= 0 && pPixel.Item2 < pRaster.GetHeight())
                        {
                            // The value is read from band 0 and written to the node's ELEVATION
                            // field.
                            fElev = Convert.ToDouble(pRaster.GetPixelValue(0, pPixel.Item1, pPixel.Item2));
                            pHnField.Value = fElev;
                            bOK = pTable.UpdateField(nElevFld, pHnField);
                        }
                    }

                    // Every feature advances the progress bar, whether it was updated or skipped.
                    nCount++;
                    CHaProgressBarSrv.Instance.StepProBar(nCount, false);
                    if (!pCursor.MoveNext())
                    {
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception is shown in the prompt window and ends the layer with false.
                CMsgSrv.SysMsg(ex.ToString(), Obvebex.Common.CHaMsgInfo.MsgType.mError, Obvebex.Common.CHaMsgInfo.MsgPlace.mPromptWindow, MsgBoxStyle.Information, false, true, "");
                return false;
            }
            finally
            {
                // Runs on every exit, including the early returns: the progress bar is reset and
                // both tables have Reset called.
                CHaProgressBarSrv.Instance.ResetProBar();
                if (pTable is not null)
                {
                    pTable.Reset();
                }
                pTable = null;
                if (pDomainTable is not null)
                {
                    pDomainTable.Reset();
                }
                pDomainTable = null;
            }

            // True means the layer was walked; it does not mean that any row was updated.
            return true;
        }

        private bool ExtractLen(Raster pRaster, FeatureClass pNodeFeatureClass, int nElmType, bool bDomain)
        {
            XDBTable pTable = null;
            XDBTable pDomainTable = null;
            RowCursor pCursor = null;
            try
            {
                pCursor = pNodeFeatureClass.Search(null, false);
                if (!pCursor.MoveNext())
                {
                    return false;
                }

                var pFeature = (Feature)pCursor.Current;
                var pHnField = new HnField();
                int nLenFld;
                // Pipe lengths go into the LENGTH field of a fixed table number; the domain check
                // uses the link domain table.
                int nDSNo = 66;
                pTable = CHaXDBSrv.Instance.OpenTableEx(nDSNo, -999, -999);
                if (pTable is null)
                {
                    return false;
                }

                int nTotal = 0;
                nTotal = pTable.RecCount(1);
                pCursor = pNodeFeatureClass.Search(null, false);
                nLenFld = pTable.FindField("LENGTH");
                // As in ExtractEx, a field index below 1 is treated as a missing LENGTH field.
                if (nLenFld < 1)
                {
                    return false;
                }

                if (bDomain)
                {
                    pDomainTable = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoDMLink, -999, -999);
                    if (pDomainTable is null)
                    {
                        return false;
                    }
                }

                CHaProgressBarSrv.Instance.InitProBar(Resources.STR_CALCULATING_PIPE_LENGTH, 0, nTotal, 0, 0, 100, null, 1);
                string sId;
                bool bOK;
                int nCount = 0;
                ReadOnlyPointCollection pPoints;
                Polyline pLine = null;
                int I;
                while (pFeature is not null)
                {
                    // Field 2 of the pipe feature is the id used for the domain check and to find
                    // the pipe's row.
                    sId = Convert.ToString(pFeature[2]);
                    bOK = true;
                    if (bDomain)
                    {
                        bOK = pDomainTable.RecSeek(sId, 1);
                    }

                    if (bOK)
                    {
                        // The shape is taken as a polyline; a null shape skips the pipe.
                        pLine = (Polyline)pFeature.GetShape();
                        bOK = pLine is not null;
                    }

                    if (bOK)
                    {
                        // RecSeek places the table on the pipe's row and FetchField loads its
                        // LENGTH into pHnField before it is overwritten.
                        bOK = pTable.RecSeek(sId, 1);
                        if (bOK)
                        {
                            bOK = pTable.FetchField(nLenFld, pHnField, false);
                        }
                    }

                    if (bOK)
                    {
                        // Each vertex is sampled on band 0; vertices outside the raster are
                        // dropped, so a four-vertex pipe with one vertex off the raster is
                        // measured along the three that remain.
                        pPoints = pLine.Points;
                        var oZPoints = new List<MapPoint>();
                        for (I = 0; I <= pPoints.Count - 1; I++)
                        {
                            MapPoint oPt = pPoints[I];
                            double fElev = 0d;
                            var pPixel = pRaster.MapToPixel(oPt.X, oPt.Y);
                            if (pPixel.Item1 >= 0 && pPixel.Item1 < pRaster.GetWidth() && pPixel.Item2 >= 0 && pPixel.Item2 < pRaster.GetHeight())
                            {
                                fElev = Convert.ToDouble(pRaster.GetPixelValue(0, pPixel.Item1, pPixel.Item2));
                                oZPoints.Add(MapPointBuilderEx.CreateMapPoint(oPt.X, oPt.Y, fElev));
                            }
                        }

                        // If fewer than two vertices hit the raster, there is no line to measure and the stored length is left as it was.
                        if (oZPoints.Count > 1)
                        {
                            Polyline pZLine = PolylineBuilderEx.CreatePolyline(oZPoints);
                            // The new length is what CHaGeometry.GetZLineLen returns for the line
                            // rebuilt from vertices that carry the raster value as Z.
                            pHnField.Value = CHaGeometry.GetZLineLen(pZLine);
                            bOK = pTable.UpdateField(nLenFld, pHnField);
                        }
                    }

                    nCount++;
                    CHaProgressBarSrv.Instance.StepProBar(nCount, false);
                    if (!pCursor.MoveNext())
                    {
                        break;
                    }
                    // Current is read only after MoveNext has succeeded, so the loop ends through
                    // the break above.
                    pFeature = (Feature)pCursor.Current;
                }
            }
            catch
            {
                // Exceptions here end the pipe layer with false and show no message, unlike
                // ExtractEx.
                return false;
            }
            finally
            {
                // Runs on every exit: the progress bar is reset and both tables have Reset called.
                CHaProgressBarSrv.Instance.ResetProBar();
                if (pTable is not null)
                {
                    pTable.Reset();
                }
                pTable = null;
                if (pDomainTable is not null)
                {
                    pDomainTable.Reset();
                }
                pDomainTable = null;
            }

            return true;
        }

        public void cmbLayer_SelectedIndexChanged(object eventSender, EventArgs eventArgs)
        {
            // Wired to all three layer combos, but whichever one raises it, the raster combo's
            // text is shown in the raster source box with a Raster: prefix, or cleared when empty.
            if (!string.IsNullOrEmpty(cmbRasterLayer.Text))
            {

                txtSourceRaster.Text = "Raster: " + cmbRasterLayer.Text;
            }
            else
            {
                txtSourceRaster.Text = "";
            }
        }

        public void cmdCalculate_Click(object eventSender, EventArgs eventArgs)
        {
            // The settings are saved first so that m_oNetBuilderInfo holds what the user chose
            // even when no extraction runs.
            if (!SaveData())
            {
                return;
            }
            CHaMapSrv.Instance.AoApp.SetMouseCursor(2);
            // Only the raster method runs an extraction; for the polyline and point methods the
            // click ends once the settings are saved.
            switch (optMethodRaster.Checked)
            {
                case true:
                    {
                        // Extracte is async void and is not awaited, so this handler returns while
                        // the extraction is still queued.
                        Extracte(); // by Raster
                        break;
                    }
            }
        }
        // cmdCalculate
        public void cmdClose_Click(object eventSender, EventArgs eventArgs)
        {
            // The close button saves the current settings before it closes the form.
            if (SaveData())
            {
                Close();
            }
        }

        public bool Init(CHaNetworkBuilderInfo oNetBuilderInfo)
        {
            bool b;
            // Order matters: the settings object must be stored before ReadData reads it, and each
            // later step runs only if the one before it returned true.
            m_oNetBuilderInfo = oNetBuilderInfo;
            b = InitData();

            if (b)
            {
                b = InitControl();
            }

            if (b)
            {
                b = ReadData();
            }
            return b;
        }

        private bool IsInputValid()
        {
            return true;
        }
        // IsInputValid
        public void cmdInput_Click(object eventSender, EventArgs eventArgs)
        {
        }
        // cmdInput_Click

        private void frmElevationInterpolation_FormClosed(object eventSender, FormClosedEventArgs eventArgs)
        {
            // Drops the reference to the caller's settings object once the form has closed.
            m_oNetBuilderInfo = null;
        }

        public void optMethod_CheckedChanged(object eventSender, EventArgs eventArgs)
        {
            // Runs for the radio that was unchecked as well as the one that was checked; only the
            // checked one changes the controls.
            var Button = (RadioButton)eventSender;
            if (Button.Checked)
            {
                ComboBox cmbLayer = null;
                ComboBox cmbElevationFld = null;
                TextBox txtSource = null;
                // The Tag gives the method index: 0 for raster, and "1" and "2" for polyline and
                // point. Convert.ToInt16 accepts both the number and the strings.
                var Index = Convert.ToInt16(Button.Tag);
                switch (Index)
                {
                    case (int)en_ElevationExtractMethod.Raster:
                        {
                            cmbLayer = cmbRasterLayer;
                            cmbElevationFld = cmbElevationFldRaster;
                            txtSource = txtSourceRaster;
                            break;
                        }

                    case (int)en_ElevationExtractMethod.Polyline:
                        {
                            cmbLayer = cmbPolylineLayer;
                            cmbElevationFld = cmbElevationFldPolyline;
                            txtSource = txtSourcePolyline;
                            break;
                        }

                    case (int)en_ElevationExtractMethod.Point:
                        {
                            cmbLayer = cmbPointLayer;
                            cmbElevationFld = cmbElevationFldPoint;
                            txtSource = txtSourcePoint;
                            break;
                        }
                }

                try
                {
                    // All layer, source and field controls are hidden first, then only the three
                    // that belong to the chosen method are shown; an unmatched Index leaves them
                    // null and the exception is caught below.
                    cmbRasterLayer.Visible = false;
                    cmbPolylineLayer.Visible = false;
                    cmbPointLayer.Visible = false;
                    txtSourceRaster.Visible = false;
                    txtSourcePolyline.Visible = false;
                    txtSourcePoint.Visible = false;
                    cmbElevationFldRaster.Visible = false;
                    cmbElevationFldPolyline.Visible = false;
                    cmbElevationFldPoint.Visible = false;
                    cmbLayer.Visible = true;
                    txtSource.Visible = true;
                    cmbElevationFld.Visible = true;

                    // the control is always disabled
                    cmbElevationFldRaster.Enabled = false;

                    // The cell-size box and label need both a polyline or point method and the
                    // spatial license.
                    lblSourceField.Enabled = Index == (int)en_ElevationExtractMethod.Polyline || Index == (int)en_ElevationExtractMethod.Point;
                    txtCellSize.Enabled = (Index == (int)en_ElevationExtractMethod.Polyline || Index == (int)en_ElevationExtractMethod.Point) && m_bSpatialLic;
                    lblCellSize.Enabled = (Index == (int)en_ElevationExtractMethod.Polyline || Index == (int)en_ElevationExtractMethod.Point) && m_bSpatialLic;
                    // Index also selects the method picture in ImgLstMethod, which holds three
                    // images.
                    imgMethod.Image = ImgLstMethod.Images[Index];
                    // Pipe length, skip node and the input button apply only to the raster method.
                    chkPipeLength.Enabled = Index == (int)en_ElevationExtractMethod.Raster;
                    chkSkipNode.Enabled = Index == (int)en_ElevationExtractMethod.Raster;
                    cmdInput.Enabled = Index == (int)en_ElevationExtractMethod.Raster;
                    cmdInput.Visible = Index == (int)en_ElevationExtractMethod.Raster;
                }
                catch (Exception eX)
                {
                    Trace.WriteLine(eX.ToString());
                }
            }
        }
        // optMethod_CheckedChanged

        private string GetUniqueFileName(string sDir, string sPrefix, string sSuffix)
        {
            // Returns the next unique filename with the given prefix, suffix and directory
            var sTmpFName = "";
            int iNextNumber;
            bool bOK = false;
            // check on the specific directory
            iNextNumber = 1;
            // A trailing backslash is removed so that the joined path does not get a doubled
            // separator.
            string sDirectory = sDir;
            if (Strings.Right(sDir, 1) == @"\")
            {
                sDirectory = Strings.Left(sDir, sDir.Length - 1);
            }

            while (!bOK)
            {
                // Conversion.Str puts a leading space before a positive number, which Right
                // removes; with prefix elev and suffix .tif the names tried are elev1.tif,
                // elev2.tif and so on.
                sTmpFName = sPrefix + Strings.Right(Conversion.Str(iNextNumber), Conversion.Str(iNextNumber).Length - 1) + sSuffix;
                // check both directory and file
                if (Directory.Exists(sDirectory + @"\" + sTmpFName) || File.Exists(sDirectory + @"\" + sTmpFName))
                {
                    iNextNumber++;
                }
                else
                {
                    sTmpFName = sPrefix + Strings.Right(Conversion.Str(iNextNumber), Conversion.Str(iNextNumber).Length - 1) + sSuffix;
                    return sTmpFName;
                }
            }


            return sTmpFName;
        }
        // GetUniqueFileName

        public void frmElevationInterpolation_KeyUp(object eventSender, KeyEventArgs eventArgs)
        {
            // KeyPreview is on, so F1 opens the help topic from whichever control has focus.
            if (eventArgs.KeyCode == Keys.F1)
            {
                HxDll.Hx_RunHelp(Handle, 15, 688);
            }
        }

        [DebuggerNonUserCode]
        public frmElevationInterpolation()
        {
            InitializeComponent();
        }

        [DebuggerNonUserCode]
        protected override void Dispose(bool Disposing)
        {
            if (Disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(Disposing);
        }

        /// <summary>
        /// Builds and wires the controls; the radio Tags set here give optMethod_CheckedChanged its
        /// method index, and most layout comes from the form's resources.
        /// </summary>
        [DebuggerStepThrough]
        private void InitializeComponent()
        {
            components = new Container();
            var resources = new ComponentResourceManager(typeof(frmElevationInterpolation));
            ToolTip1 = new ToolTip(components);
            cmdInput = new Button();
            chkSkipNode = new CheckBox();
            chkPipeLength = new CheckBox();
            txtCellSize = new TextBox();
            cmbElevationFldRaster = new ComboBox();
            cmbElevationFldPoint = new ComboBox();
            txtSourcePoint = new TextBox();
            txtSourcePolyline = new TextBox();
            txtSourceRaster = new TextBox();
            cmbRasterLayer = new ComboBox();
            Frame1 = new GroupBox();
            Picture1 = new Panel();
            optMethodRaster = new RadioButton();
            optMethodPolyline = new RadioButton();
            optMethodPoint = new RadioButton();
            imgMethod = new PictureBox();
            ImgLstMethod = new ImageList(components);
            chkDomain = new CheckBox();
            cmbElevationFldPolyline = new ComboBox();
            cmdClose = new Button();
            cmdCalculate = new Button();
            cmbPointLayer = new ComboBox();
            cmbPolylineLayer = new ComboBox();
            lblCellSize = new Label();
            Label1 = new Label();
            lblSourceField = new Label();
            Frame1.SuspendLayout();
            Picture1.SuspendLayout();
            ((ISupportInitialize)imgMethod).BeginInit();
            SuspendLayout();

            cmdInput.BackColor = SystemColors.Control;
            resources.ApplyResources(cmdInput, "cmdInput");
            cmdInput.ForeColor = SystemColors.ControlText;
            cmdInput.Name = "cmdInput";
            cmdInput.UseVisualStyleBackColor = false;
            cmdInput.Click += new EventHandler(cmdInput_Click);

            chkSkipNode.BackColor = SystemColors.Control;
            resources.ApplyResources(chkSkipNode, "chkSkipNode");
            chkSkipNode.ForeColor = SystemColors.ControlText;
            chkSkipNode.Name = "chkSkipNode";
            chkSkipNode.UseVisualStyleBackColor = false;

            chkPipeLength.BackColor = SystemColors.Control;
            resources.ApplyResources(chkPipeLength, "chkPipeLength");
            chkPipeLength.ForeColor = SystemColors.ControlText;
            chkPipeLength.Name = "chkPipeLength";
            chkPipeLength.UseVisualStyleBackColor = false;

            txtCellSize.AcceptsReturn = true;
            txtCellSize.BackColor = SystemColors.Window;
            txtCellSize.Cursor = Cursors.IBeam;
            resources.ApplyResources(txtCellSize, "txtCellSize");
            txtCellSize.ForeColor = SystemColors.WindowText;
            txtCellSize.Name = "txtCellSize";

            cmbElevationFldRaster.BackColor = SystemColors.Window;
            cmbElevationFldRaster.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbElevationFldRaster.ForeColor = SystemColors.WindowText;
            resources.ApplyResources(cmbElevationFldRaster, "cmbElevationFldRaster");
            cmbElevationFldRaster.Name = "cmbElevationFldRaster";
            cmbElevationFldRaster.TextChanged += new EventHandler(cmbElevationFld_TextChanged);

            cmbElevationFldPoint.BackColor = SystemColors.Window;
            cmbElevationFldPoint.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbElevationFldPoint.ForeColor = SystemColors.WindowText;
            resources.ApplyResources(cmbElevationFldPoint, "cmbElevationFldPoint");
            cmbElevationFldPoint.Name = "cmbElevationFldPoint";
            cmbElevationFldPoint.TextChanged += new EventHandler(cmbElevationFld_TextChanged);

            txtSourcePoint.AcceptsReturn = true;
            txtSourcePoint.BackColor = SystemColors.Window;
            txtSourcePoint.Cursor = Cursors.IBeam;
            txtSourcePoint.ForeColor = SystemColors.WindowText;
            resources.ApplyResources(txtSourcePoint, "txtSourcePoint");
            txtSourcePoint.Name = "txtSourcePoint";

            txtSourcePolyline.AcceptsReturn = true;
            txtSourcePolyline.BackColor = SystemColors.Window;
            txtSourcePolyline.Cursor = Cursors.IBeam;
            txtSourcePolyline.ForeColor = SystemColors.WindowText;
            resources.ApplyResources(txtSourcePolyline, "txtSourcePolyline");
            txtSourcePolyline.Name = "txtSourcePolyline";

            txtSourceRaster.AcceptsReturn = true;
            txtSourceRaster.BackColor = SystemColors.Window;
            txtSourceRaster.Cursor = Cursors.IBeam;
            txtSourceRaster.ForeColor = SystemColors.WindowText;
            resources.ApplyResources(txtSourceRaster, "txtSourceRaster");
            txtSourceRaster.Name = "txtSourceRaster";

            cmbRasterLayer.BackColor = SystemColors.Window;
            cmbRasterLayer.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbRasterLayer.ForeColor = SystemColors.WindowText;
            resources.ApplyResources(cmbRasterLayer, "cmbRasterLayer");
            cmbRasterLayer.Name = "cmbRasterLayer";
            cmbRasterLayer.SelectedIndexChanged += new EventHandler(cmbLayer_SelectedIndexChanged);

            Frame1.BackColor = SystemColors.Control;
            Frame1.Controls.Add(Picture1);
            Frame1.Controls.Add(imgMethod);
            Frame1.FlatStyle = FlatStyle.System;
            resources.ApplyResources(Frame1, "Frame1");
            Frame1.ForeColor = SystemColors.ControlText;
            Frame1.Name = "Frame1";
            Frame1.TabStop = false;

            Picture1.BackColor = SystemColors.Control;
            Picture1.Controls.Add(optMethodRaster);
            Picture1.Controls.Add(optMethodPolyline);
            Picture1.Controls.Add(optMethodPoint);
            resources.ApplyResources(Picture1, "Picture1");
            Picture1.ForeColor = SystemColors.ControlText;
            Picture1.Name = "Picture1";
            Picture1.TabStop = true;

            optMethodRaster.BackColor = SystemColors.Control;
            optMethodRaster.ForeColor = SystemColors.ControlText;
            resources.ApplyResources(optMethodRaster, "optMethodRaster");
            optMethodRaster.Name = "optMethodRaster";
            optMethodRaster.TabStop = true;
            optMethodRaster.Tag = 0;
            optMethodRaster.UseVisualStyleBackColor = false;
            optMethodRaster.CheckedChanged += new EventHandler(optMethod_CheckedChanged);

            optMethodPolyline.BackColor = SystemColors.Control;
            optMethodPolyline.ForeColor = SystemColors.ControlText;
            resources.ApplyResources(optMethodPolyline, "optMethodPolyline");
            optMethodPolyline.Name = "optMethodPolyline";
            optMethodPolyline.TabStop = true;
            optMethodPolyline.Tag = "1";
            optMethodPolyline.UseVisualStyleBackColor = false;
            optMethodPolyline.CheckedChanged += new EventHandler(optMethod_CheckedChanged);

            optMethodPoint.BackColor = SystemColors.Control;
            optMethodPoint.ForeColor = SystemColors.ControlText;
            resources.ApplyResources(optMethodPoint, "optMethodPoint");
            optMethodPoint.Name = "optMethodPoint";
            optMethodPoint.TabStop = true;
            optMethodPoint.Tag = "2";
            optMethodPoint.UseVisualStyleBackColor = false;
            optMethodPoint.CheckedChanged += new EventHandler(optMethod_CheckedChanged);

            resources.ApplyResources(imgMethod, "imgMethod");
            imgMethod.Name = "imgMethod";
            imgMethod.TabStop = false;

            ImgLstMethod.ColorDepth = ColorDepth.Depth24Bit;
            ImgLstMethod.ImageStream = (ImageListStreamer)resources.GetObject("ImgLstMethod.ImageStream");
            ImgLstMethod.TransparentColor = Color.FromArgb(192, 192, 192);
            ImgLstMethod.Images.SetKeyName(0, "");
            ImgLstMethod.Images.SetKeyName(1, "");
            ImgLstMethod.Images.SetKeyName(2, "");

            chkDomain.BackColor = SystemColors.Control;
            resources.ApplyResources(chkDomain, "chkDomain");
            chkDomain.ForeColor = SystemColors.ControlText;
            chkDomain.Name = "chkDomain";
            chkDomain.UseVisualStyleBackColor = false;

            cmbElevationFldPolyline.BackColor = SystemColors.Window;
            cmbElevationFldPolyline.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbElevationFldPolyline.ForeColor = SystemColors.WindowText;
            resources.ApplyResources(cmbElevationFldPolyline, "cmbElevationFldPolyline");
            cmbElevationFldPolyline.Name = "cmbElevationFldPolyline";
            cmbElevationFldPolyline.TextChanged += new EventHandler(cmbElevationFld_TextChanged);

            cmdClose.BackColor = SystemColors.Control;
            cmdClose.DialogResult = DialogResult.Cancel;
            resources.ApplyResources(cmdClose, "cmdClose");
            cmdClose.ForeColor = SystemColors.ControlText;
            cmdClose.Name = "cmdClose";
            cmdClose.UseVisualStyleBackColor = false;
            cmdClose.Click += new EventHandler(cmdClose_Click);

            cmdCalculate.BackColor = SystemColors.Control;
            resources.ApplyResources(cmdCalculate, "cmdCalculate");
            cmdCalculate.ForeColor = SystemColors.ControlText;
            cmdCalculate.Name = "cmdCalculate";
            cmdCalculate.UseVisualStyleBackColor = false;
            cmdCalculate.Click += new EventHandler(cmdCalculate_Click);

            cmbPointLayer.BackColor = SystemColors.Window;
            cmbPointLayer.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbPointLayer.ForeColor = SystemColors.WindowText;
            resources.ApplyResources(cmbPointLayer, "cmbPointLayer");
            cmbPointLayer.Name = "cmbPointLayer";
            cmbPointLayer.SelectedIndexChanged += new EventHandler(cmbLayer_SelectedIndexChanged);

            cmbPolylineLayer.BackColor = SystemColors.Window;
            cmbPolylineLayer.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbPolylineLayer.ForeColor = SystemColors.WindowText;
            resources.ApplyResources(cmbPolylineLayer, "cmbPolylineLayer");
            cmbPolylineLayer.Name = "cmbPolylineLayer";
            cmbPolylineLayer.SelectedIndexChanged += new EventHandler(cmbLayer_SelectedIndexChanged);

            lblCellSize.BackColor = SystemColors.Control;
            resources.ApplyResources(lblCellSize, "lblCellSize");
            lblCellSize.ForeColor = SystemColors.ControlText;
            lblCellSize.Name = "lblCellSize";

            Label1.BackColor = SystemColors.Control;
            resources.ApplyResources(Label1, "Label1");
            Label1.ForeColor = SystemColors.ControlText;
            Label1.Name = "Label1";

            lblSourceField.BackColor = SystemColors.Control;
            resources.ApplyResources(lblSourceField, "lblSourceField");
            lblSourceField.ForeColor = SystemColors.ControlText;
            lblSourceField.Name = "lblSourceField";

            AcceptButton = cmdCalculate;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = SystemColors.Control;
            CancelButton = cmdClose;
            Controls.Add(chkSkipNode);
            Controls.Add(chkPipeLength);
            Controls.Add(txtCellSize);
            Controls.Add(cmbElevationFldRaster);
            Controls.Add(cmbElevationFldPoint);
            Controls.Add(txtSourcePoint);
            Controls.Add(txtSourcePolyline);
            Controls.Add(txtSourceRaster);
            Controls.Add(cmbRasterLayer);
            Controls.Add(Frame1);
            Controls.Add(chkDomain);
            Controls.Add(cmbElevationFldPolyline);
            Controls.Add(cmdClose);
            Controls.Add(cmdCalculate);
            Controls.Add(cmbPointLayer);
            Controls.Add(cmbPolylineLayer);
            Controls.Add(lblCellSize);
            Controls.Add(Label1);
            Controls.Add(lblSourceField);
            Controls.Add(cmdInput);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            KeyPreview = true;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "frmElevationInterpolation";
            ShowInTaskbar = false;
            KeyUp += new KeyEventHandler(frmElevationInterpolation_KeyUp);
            Frame1.ResumeLayout(false);
            Picture1.ResumeLayout(false);
            ((ISupportInitialize)imgMethod).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Holds three map points, each with a double value, plus a predicted double with its flag
        /// and a flag for whether the closest-points lookup succeeded.
        /// </summary>
        private struct ClosestPoints
        {
            public MapPoint oPt1;
            public MapPoint oPt2;
            public MapPoint oPt3;
            public double rE1;
            public double rE2;
            public double rE3;
            public bool bPredicted;
            public double rPredictE;
            public bool bGetClosestPtsOK;
        }
    }
}
