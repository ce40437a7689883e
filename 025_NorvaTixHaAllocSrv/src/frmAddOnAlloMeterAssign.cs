/*
 * Lets the user link meter features to junctions or pipes on the focus map and draw those links as
 * temporary lines. Init copies settings from a CHaAllocInfo into the combo boxes and check box,
 * and cmdClose_Click writes them back through SaveData before closing. The assign handlers take an
 * ID picked on the map, write it into the chosen field of each meter found under a second pick,
 * and then redraw. The select handlers only read: they find meters by their stored ID, or find the
 * asset for picked meters. Every handler sends its cursor to DrawMeterAssignment, which adds one
 * line per meter as event geometry; cmdSetMap_Click clears it.
 */
using ArcGIS.Core.CIM;
using ArcGIS.Core.Data;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.HaTools;
using ZentaRio.Common;
using ZentaRio.HaMapSrv;
using ZentaRio.HaServices;
using NorvaTix.HaAllocSrv;
using NorvaTix.HaAllocSrv.Properties;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace NorvaTix.HaAllocSrv
{
    public partial class frmAddOnAlloMeterAssign : Form
	{

        #region Fields
        /// <summary>
        /// Must be set by the caller before Init; while it is null, ReadData returns false and
        /// every map handler returns at once.
        /// </summary>
        public FeatureLayer m_pMeterLayer;
        /// <summary>
        /// Passed to ExcuteBackHotSelect so that meter picks are made against this layer.
        /// </summary>
        public int m_nMeterLayer;
		/// <summary>
		/// Shared settings object: ReadData fills the controls from it, SaveData writes them back,
		/// and the F1 handler reads its help file from it.
		/// </summary>
		private CHaAllocInfo m_oAllocInfo;
		private List<IDisposable> m_pGraphicList;
		#endregion
		#region Methods
		/// <summary>
		/// Always succeeds and changes no state; Init still checks its result before going on.
		/// </summary>
		private bool InitData()
		{
			return true;
		}

		/// <summary>
		/// Always succeeds; Init calls it between InitData and UpdateData.
		/// </summary>
		private bool InitControl()
		{
			return true;
		}

		/// <summary>
		/// Picks the direction: true copies the controls into m_oAllocInfo with SaveData, which
		/// runs at once; false loads the controls with ReadData, which is awaited.
		/// </summary>
		private async Task<bool> UpdateData(bool bSaveValidate)
		{
			bool bRes = false;

			if (bSaveValidate == true)
			{
				bRes = SaveData();
			}
			else
			{
				bRes = await ReadData();
			}

			return bRes;
		}

		/// <summary>
		/// Returns false with the controls untouched when no meter layer is set; otherwise fills
		/// them and returns true.
		/// </summary>
		private async Task<bool> ReadData()
		{
			bool result = false;
			if (m_pMeterLayer == null)
			{
				return result;
			}

			// Shows the layer's file name in the read-only text box; SaveData later saves this
			// text, trimmed, as m_sMeterFile.
			txtFileName.Text = await ZentaRio.HaServices.CHaModelSrv.Instance.GetFeatureLayerFileName(m_pMeterLayer, false);

			// Get fields
			IReadOnlyList<Field> fields = await CHaLayerSrv.GetFields(m_pMeterLayer);

            // Both lists are rebuilt on each read, so calling Init again leaves no duplicate
            // names.
            cmbJntFld.Items.Clear();
            cmbPipeFld.Items.Clear();
			// The empty first entry lets the user pick no field; the handlers treat empty combo
			// text as unset and show an error.
			cmbJntFld.Items.Add("");
			cmbPipeFld.Items.Add("");
			// Starts at index 1, so the field at index 0 is never offered. With 5 fields the lists
			// get "" and fields 1 to 4.
			for (int i = 1; i <= fields.Count - 1; i++)
			{
				cmbJntFld.Items.Add(fields[i].Name);
				cmbPipeFld.Items.Add(fields[i].Name);
			}

			CHaControl oControl = new CHaControl();
			// Selects the saved field names; the third argument 0 is passed whenever a name is
			// looked up, presumably as the fallback index, which is the empty entry.
			oControl.SelectComboItem(cmbJntFld, m_oAllocInfo.m_sMeterJntFld, 0);
			oControl.SelectComboItem(cmbPipeFld, m_oAllocInfo.m_sMeterPipeFld, 0);
			chkAutoRedraw.CheckState = (m_oAllocInfo.m_bMeterAssignRedraw == true) ? CheckState.Checked : CheckState.Unchecked;

			result = true;
			return result;
		}

		/// <summary>
		/// Always returns true and does no checks; empty combo text is stored as it is.
		/// </summary>
		private bool SaveData()
		{
			CHaControl oControl = new CHaControl();

			m_oAllocInfo.m_sMeterFile = CHaStrHandle.StrTrim(txtFileName.Text);
			m_oAllocInfo.m_sMeterJntFld = oControl.GetComboText(cmbJntFld);
			m_oAllocInfo.m_sMeterPipeFld = oControl.GetComboText(cmbPipeFld);
			m_oAllocInfo.m_bMeterAssignRedraw = (chkAutoRedraw.CheckState == CheckState.Checked);
			return true;
		}

		/// <summary>
		/// Order matters: m_oAllocInfo must be set before UpdateData(false) reads it. The later
		/// steps run only if the earlier ones return true.
		/// </summary>
		public async Task<bool> Init(CHaAllocInfo oAllocInfo)
		{
			m_oAllocInfo = oAllocInfo;
			bool result = InitData();
			if (result == true)
			{
				result = InitControl();
			}

			if (result == true)
			{
				result = await UpdateData(false);
			}

			return result;
		}

        /// <summary>
        /// Writes a junction ID into meter features. The user picks a junction, then meters; each
        /// meter found inside the meter pick gets the junction ID in the chosen field, and the new
        /// links are drawn.
        /// </summary>
        public async void cmdAssignJnt_Click(Object eventSender, System.EventArgs eventArgs)
		{
            Obvebex.Common.Core.CHaMapBaseSrv oMapSrv = ZentaRio.HaMapSrv.CHaMapSrv.Instance;
            Map pMap = oMapSrv.GetAoFocusMap();
			if (pMap == null)
			{
				return;
			}

			CHaControl oControl = new CHaControl();
			if (m_pMeterLayer == null)
			{
				return;
			}

			string sJntFld = oControl.GetComboText(cmbJntFld);
			// An empty field name stops the handler before any map interaction.
			if (sJntFld.Length < 1)
			{
				CMsgSrv.SysMsg(Resources.STR_PLEASE_SELECT_JUNCTION_ID_FIELD, CHaMsgInfo.MsgType.MSG_ERROR, CHaMsgInfo.MsgPlace.WM_MSG_DLD, MsgBoxStyle.ApplicationModal, false);
				return;
			}

			CMsgSrv.SysMsg(Resources.STR_PLEASE_SELECT_DESIRED_JUNCTION, CHaMsgInfo.MsgType.MSG_INFORM, CHaMsgInfo.MsgPlace.WM_MSG_BOX, MsgBoxStyle.ApplicationModal, false);
			// Type 1 is also used by cmdSelectJunction to pick a junction; the returned ID is
			// empty when nothing was picked.
			short dwSelType = 1;
            string sJntID = CHaMapSelection.GetHotSelectID(dwSelType, Handle);
            if (sJntID.Length < 1)
            {
                return;
            }

			CMsgSrv.SysMsg("Junction '" + sJntID + Resources.STR_SELECTED, CHaMsgInfo.MsgType.MSG_INFORM, CHaMsgInfo.MsgPlace.WM_MSG_BOX, MsgBoxStyle.ApplicationModal, false);
			CMsgSrv.SysMsg(Resources.STR_PLEASE_SELECT_DESIRED_METER, CHaMsgInfo.MsgType.MSG_INFORM, CHaMsgInfo.MsgPlace.WM_MSG_BOX, MsgBoxStyle.ApplicationModal, false);

			// Select meter
            GlobalEnum.HotSelMode dwMode = GlobalEnum.HotSelMode.HSM_POINT;
            // Starts a point pick on the meter layer; SelectGetObject2 then returns the picked
            // geometry, or null if there is none.
            if (!CHaMapSelection.ExcuteBackHotSelect(Handle, m_nMeterLayer, dwMode))
            {
                return;
            }

            Geometry pGeometry = oMapSrv.SelectGetObject2();
            if (pGeometry == null)
            {
                return;
            }

			RowCursor pFeatureCursor = null;

            await CHaLayerSrv.GetFeatureClass(m_pMeterLayer);
            // Finds meters within the picked geometry; this search passes true as its last
            // argument, while the redraw search below passes false.
            pFeatureCursor = await CHaMapSelection.SpatialSearchFeatures(m_pMeterLayer, pGeometry, "", SpatialRelationship.Contains, 3, true);
            if (pFeatureCursor == null)
            {
                return;
            }

            // Feature reads and edits run on the QueuedTask thread, as ArcGIS Pro requires. The
            // loop stops at once if the cursor is empty or the field is not found, or sits at
            // index 0.
            await QueuedTask.Run(() =>
            {
                pFeatureCursor.MoveNext();
                var feature = pFeatureCursor.Current as Feature;
                if (feature == null) return;
                int nJntFldIndex = feature.FindField(sJntFld);
                if (nJntFldIndex <= 0) return;
                while (feature != null)
                {
                    // The junction ID is written as a string and each feature is stored before the
                    // cursor moves on.
                    feature[nJntFldIndex] = sJntID;
                    feature.Store();
                    pFeatureCursor.MoveNext();
                    feature = pFeatureCursor.Current as Feature;
                }
            });
            if (pFeatureCursor != null) pFeatureCursor.Dispose();

            // A fresh cursor is needed because the write loop used up the first one.
            pFeatureCursor = await CHaMapSelection.SpatialSearchFeatures(m_pMeterLayer, pGeometry, "", SpatialRelationship.Contains, 3, false);

            // Passing the junction point as pGeometry makes DrawMeterAssignment draw every meter
            // to this one junction, without reading the linkage field; bReset true clears earlier
            // lines first.
            var pJuntGeometry = await CHaMapSelection.GetShapeByID(true, sJntID);
            await DrawMeterAssignment(pMap, true, true, pFeatureCursor, pJuntGeometry);
            if (pFeatureCursor != null) pFeatureCursor.Dispose();
		}

        /// <summary>
        /// Same flow as cmdAssignJnt for pipes: the picked pipe ID goes into the chosen pipe field
        /// of each meter found under the meter pick, and lines are drawn to the pipe's midpoint.
        /// </summary>
        public async void cmdAssignPipe_Click(Object eventSender, System.EventArgs eventArgs)
		{
            Obvebex.Common.Core.CHaMapBaseSrv oMapSrv = ZentaRio.HaMapSrv.CHaMapSrv.Instance;
            Map pMap = oMapSrv.GetAoFocusMap();
            if (pMap == null)
			{
				return;
			}

			CHaControl oControl = new CHaControl();

			if (m_pMeterLayer == null)
			{
				return;
			}

			string sPipeFld = oControl.GetComboText(cmbPipeFld);
			if (sPipeFld.Length < 1)
			{
				CMsgSrv.SysMsg(Resources.STR_PLEASE_SELECT_PIPE_ID_FIELD, CHaMsgInfo.MsgType.MSG_ERROR, CHaMsgInfo.MsgPlace.WM_MSG_DLD, MsgBoxStyle.ApplicationModal, false);
				return;
			}

			CMsgSrv.SysMsg(Resources.STR_PLEASE_SELECT_DESIRED_PIPE, CHaMsgInfo.MsgType.MSG_INFORM, CHaMsgInfo.MsgPlace.WM_MSG_BOX, MsgBoxStyle.ApplicationModal, false);
			// Type 32 is also used by cmdSelectPipe to pick a pipe.
			short dwSelType = 32;
			string sPipeID = CHaMapSelection.GetHotSelectID(dwSelType, Handle);
            if (sPipeID.Length < 1)
            {
                return;
            }

			CMsgSrv.SysMsg(Resources.STR_PIPE + sPipeID + Resources.STR_SELECTED, CHaMsgInfo.MsgType.MSG_INFORM, CHaMsgInfo.MsgPlace.WM_MSG_BOX, MsgBoxStyle.ApplicationModal, false);
			CMsgSrv.SysMsg(Resources.STR_PLEASE_SELECT_DESIRED_METER, CHaMsgInfo.MsgType.MSG_INFORM, CHaMsgInfo.MsgPlace.WM_MSG_BOX, MsgBoxStyle.ApplicationModal, false);

			// Select meter
			GlobalEnum.HotSelMode dwMode = GlobalEnum.HotSelMode.HSM_POINT;
            if (!CHaMapSelection.ExcuteBackHotSelect(Handle, m_nMeterLayer, dwMode))
            {
                return;
            }

			Geometry pGeometry = oMapSrv.SelectGetObject2();
            if (pGeometry == null)
            {
                return;
            }

            await CHaLayerSrv.GetFeatureClass(m_pMeterLayer);
			RowCursor pFeatureCursor = await CHaMapSelection.SpatialSearchFeatures(m_pMeterLayer, pGeometry, "", SpatialRelationship.Contains, 3, false);
			if (pFeatureCursor == null)
			{
				return;
			}

            // Exits quietly if no meter is found or the pipe field is missing, or sits at index 0,
            // so nothing is stored.
            await QueuedTask.Run(() =>
            {
                pFeatureCursor.MoveNext();
                var pFeature = pFeatureCursor.Current as Feature;
                if (pFeature == null) return;
                int nPipeFldIndex = pFeature.FindField(sPipeFld);
                if (nPipeFldIndex <= 0) return;
                while (pFeature != null)
                {
                    pFeature[nPipeFldIndex] = sPipeID;
                    pFeature.Store();
                    pFeatureCursor.MoveNext();
                    pFeature = pFeatureCursor.Current as Feature;
                }
            });
            // A new search is made for drawing, since the write loop used up the previous cursor.
            pFeatureCursor = await CHaMapSelection.SpatialSearchFeatures(m_pMeterLayer, pGeometry, "", SpatialRelationship.Contains, 3, false);
            var pPipeGeometry = await CHaMapSelection.GetShapeByID(false, sPipeID);
            await DrawMeterAssignment(pMap, false, true, pFeatureCursor, pPipeGeometry);
            if (pFeatureCursor != null) pFeatureCursor.Dispose();

			// This confirmation appears even when the write loop stored nothing.
			CMsgSrv.SysMsg(Resources.STR_PIPE + sPipeID + Resources.STR_HAS_BEEN_ASSIGNED_TO_THE_SELECTED, CHaMsgInfo.MsgType.MSG_INFORM, CHaMsgInfo.MsgPlace.WM_MSG_BOX, MsgBoxStyle.ApplicationModal, false);
		}

		/// <summary>
		/// Saves the controls into m_oAllocInfo before closing; the FormClosed handler then asks
		/// whether to reset the map.
		/// </summary>
		public void cmdClose_Click(Object eventSender, System.EventArgs eventArgs)
		{
			SaveData();
			Close();
		}

		/// <summary>
		/// Shows the pipe links of picked meters: each meter's stored pipe ID is looked up in
		/// DrawMeterAssignment, and a line is drawn to that pipe's midpoint.
		/// </summary>
		public async void cmdPipeSelMeter_Click(Object eventSender, System.EventArgs eventArgs)
		{
			Map pMap = ZentaRio.HaMapSrv.CHaMapSrv.Instance.GetAoFocusMap();
			if (pMap == null)
			{
				return;
			}

            Obvebex.HaTools.CHaControl oControl = new CHaControl();
			if (m_pMeterLayer == null)
			{
				return;
			}

			if (oControl.GetComboText(cmbPipeFld).Length < 1)
			{
                CMsgSrv.SysMsg(Resources.STR_PLEASE_SELECT_PIPE_ID_FIELD, CHaMsgInfo.MsgType.MSG_ERROR, CHaMsgInfo.MsgPlace.WM_MSG_DLD, MsgBoxStyle.ApplicationModal, false);
				return;
			}

            CMsgSrv.SysMsg(Resources.STR_PLEASE_SELECT_DESIRED_METER, CHaMsgInfo.MsgType.MSG_INFORM, CHaMsgInfo.MsgPlace.WM_MSG_BOX, MsgBoxStyle.ApplicationModal, false);
			GlobalEnum.HotSelMode dwMode = GlobalEnum.HotSelMode.HSM_POINT;
            if (!CHaMapSelection.ExcuteBackHotSelect(Handle, m_nMeterLayer, dwMode))
            {
                return;
            }

            Geometry pGeometry = ZentaRio.HaMapSrv.CHaMapSrv.Instance.SelectGetObject2();
            if (pGeometry == null)
            {
                return;
            }

			// Clears the current selection before the meter search, so earlier picks do not carry
			// over.
			CHaMapSelection.ResetSelection(false);
            RowCursor pFeatureCursor = await CHaMapSelection.SpatialSearchFeatures(m_pMeterLayer, pGeometry, "", SpatialRelationship.Contains, 3, false);
            if (pFeatureCursor == null)
            {
                return;
            }

			bool bRedraw = chkAutoRedraw.CheckState == CheckState.Checked;
            // No pGeometry is passed, so DrawMeterAssignment reads each meter's pipe field; lines
            // are cleared first only if Auto Redraw is checked.
            await DrawMeterAssignment(pMap, false, bRedraw, pFeatureCursor);
            if (pFeatureCursor != null) pFeatureCursor.Dispose();
		}

        /// <summary>
        /// Junction version of cmdPipeSelMeter: each picked meter is drawn to the junction whose ID
        /// is stored in its junction field.
        /// </summary>
        public async void cmdJntSelMeter_Click(Object eventSender, System.EventArgs eventArgs)
		{
            Map pMap = ZentaRio.HaMapSrv.CHaMapSrv.Instance.GetAoFocusMap();
			if (pMap == null)
			{
				return;
			}

            Obvebex.HaTools.CHaControl oControl = new CHaControl();
			if (m_pMeterLayer == null)
			{
				return;
			}

            if (oControl.GetComboText(cmbJntFld).Length < 1)
            {
                CMsgSrv.SysMsg(Resources.STR_PLEASE_SELECT_JUNCTION_ID_FIELD, CHaMsgInfo.MsgType.MSG_ERROR, CHaMsgInfo.MsgPlace.WM_MSG_DLD, MsgBoxStyle.ApplicationModal, false);
                return;
            }

			CHaMapSelection.ResetSelection(false);
			CMsgSrv.SysMsg(Resources.STR_PLEASE_SELECT_DESIRED_METER, CHaMsgInfo.MsgType.MSG_INFORM, CHaMsgInfo.MsgPlace.WM_MSG_BOX, MsgBoxStyle.ApplicationModal, false);
			GlobalEnum.HotSelMode dwMode = GlobalEnum.HotSelMode.HSM_POINT;
            if (!CHaMapSelection.ExcuteBackHotSelect(Handle, m_nMeterLayer, dwMode))
            {
                return;
            }

            Geometry pGeometry = ZentaRio.HaMapSrv.CHaMapSrv.Instance.SelectGetObject2();
            if (pGeometry == null)
            {
                return;
            }

            // A null result is handled in DrawMeterAssignment, which returns before drawing.
            RowCursor pFeatureCursor = await CHaMapSelection.SpatialSearchFeatures(m_pMeterLayer, pGeometry, "", SpatialRelationship.Contains, 3, false);

			bool bRedraw = chkAutoRedraw.CheckState == CheckState.Checked;
            await DrawMeterAssignment(pMap, true, bRedraw, pFeatureCursor);
            if (pFeatureCursor != null) pFeatureCursor.Dispose();
		}

        /// <summary>
        /// Reverse lookup: the user picks a junction, and every meter whose junction field holds
        /// its ID is found by attribute query and drawn to that junction.
        /// </summary>
        public async void cmdSelectJunction_Click(Object eventSender, System.EventArgs eventArgs)
        {
            Map pMap = ZentaRio.HaMapSrv.CHaMapSrv.Instance.GetAoFocusMap();
            if (pMap == null)
            {
                return;
            }

            string sJntFld;
            Obvebex.HaTools.CHaControl oControl = new CHaControl();
            if (m_pMeterLayer == null)
            {
                return;
            }

            sJntFld = oControl.GetComboText(cmbJntFld);
            if (sJntFld.Length < 1)
            {
                CMsgSrv.SysMsg(Resources.STR_PLEASE_SELECT_JUNCTION_ID_FIELD, CHaMsgInfo.MsgType.MSG_ERROR, CHaMsgInfo.MsgPlace.WM_MSG_DLD, MsgBoxStyle.ApplicationModal, false);
                return;
            }

            CMsgSrv.SysMsg(Resources.STR_PLEASE_SELECT_DESIRED_JUNCTION1, CHaMsgInfo.MsgType.MSG_INFORM, CHaMsgInfo.MsgPlace.WM_MSG_BOX, MsgBoxStyle.ApplicationModal, false);

            short dwSelType = 1;
            string sJntID = CHaMapSelection.GetHotSelectID(dwSelType, Handle);
            if (sJntID.Length < 0)
            {
                return;
            }

            CMsgSrv.SysMsg("Junction '" + sJntID + Resources.STR_SELECTED, CHaMsgInfo.MsgType.MSG_INFORM, CHaMsgInfo.MsgPlace.WM_MSG_BOX, MsgBoxStyle.ApplicationModal, false);
            CHaMapSelection.ResetSelection(false);

            var pFeatClass = await CHaLayerSrv.GetFeatureClass(m_pMeterLayer);
            string sWhere;
            // The where clause depends on the field type. For string field NODE, ID J'1 gives
            // NODE= 'J''1' with the quote doubled. For a numeric field, 12 gives NODE= 12, and a
            // non-numeric ID such as A5 gives NODE= NULL.
            if (await mdlHaAllocSrv.IsStringFld(pFeatClass, sJntFld))
            {
                sWhere = sJntFld + "= '" + sJntID.Replace("'", "''") + "'";
            }
            else
            {
                sWhere = sJntFld + "= " + (double.TryParse(sJntID, NumberStyles.Float, CultureInfo.InvariantCulture, out _) ? sJntID : "NULL");
            }

            RowCursor pFeatureCursor = await CHaMapSelection.SearchFeatures(m_pMeterLayer, sWhere);
            var pJuntGeometry = await CHaMapSelection.GetShapeByID(true, sJntID);
            // The junction point is passed as pGeometry, so all found meters are linked to this
            // one point.
            await DrawMeterAssignment(pMap, true, (chkAutoRedraw.CheckState == CheckState.Checked), pFeatureCursor, pJuntGeometry);
            if (pFeatureCursor != null) pFeatureCursor.Dispose();
        }

        /// <summary>
        /// Pipe version of cmdSelectJunction. It is wrapped in try/finally so the cursor is
        /// disposed on every exit path, and any exception is shown to the user.
        /// </summary>
        public async void cmdSelectPipe_Click(Object eventSender, System.EventArgs eventArgs)
		{
			RowCursor pFeatureCursor = null;
			try
			{
                Map pMap = ZentaRio.HaMapSrv.CHaMapSrv.Instance.GetAoFocusMap();
				if (pMap == null)
				{
					return;
				}
				
                Obvebex.HaTools.CHaControl oControl = new CHaControl();
				if (m_pMeterLayer == null)
				{
					return;
				}

                string sPipeFld = oControl.GetComboText(cmbPipeFld);
                if (sPipeFld.Length < 1)
                {
                    CMsgSrv.SysMsg(Resources.STR_PLEASE_SELECT_PIPE_ID_FIELD, CHaMsgInfo.MsgType.MSG_ERROR, CHaMsgInfo.MsgPlace.WM_MSG_DLD, MsgBoxStyle.ApplicationModal, false);
                    return;
                }

                CMsgSrv.SysMsg(Resources.STR_PLEASE_SELECT_DESIRED_PIPE, CHaMsgInfo.MsgType.MSG_INFORM, CHaMsgInfo.MsgPlace.WM_MSG_BOX, MsgBoxStyle.ApplicationModal, false);
                short dwSelType = 32;
                string sPipeID = CHaMapSelection.GetHotSelectID(dwSelType, Handle);
                if (sPipeID.Length < 0)
                {
                    return;
                }

                CMsgSrv.SysMsg(Resources.STR_PIPE + sPipeID + Resources.STR_SELECTED, CHaMsgInfo.MsgType.MSG_INFORM, CHaMsgInfo.MsgPlace.WM_MSG_BOX, MsgBoxStyle.ApplicationModal, false);
                CHaMapSelection.ResetSelection(false);

                var pFeatClass = await CHaLayerSrv.GetFeatureClass(m_pMeterLayer);
                // If no feature class comes back, the cursor stays null and nothing is drawn.
                if (pFeatClass != null)
                {
                    string sWhere;
                    if (await mdlHaAllocSrv.IsStringFld(pFeatClass, sPipeFld))
                    {
                        sWhere = sPipeFld + "= '" + sPipeID.Replace("'", "''") + "'";
                    }
                    else
                    {
                        // The same type rule as in cmdSelectJunction: 12 gives FLD=12, and text
                        // that does not parse gives FLD=NULL.
                        sWhere = sPipeFld + "=" + (double.TryParse(sPipeID, NumberStyles.Float, CultureInfo.InvariantCulture, out _) ? sPipeID : "NULL");
                    }

                    pFeatureCursor = await CHaMapSelection.SearchFeatures(m_pMeterLayer, sWhere);
                }

                Geometry pGeometry = null;

                // The pipe shape is fetched inside QueuedTask.Run; lines are drawn only when a
                // shape comes back.
                await QueuedTask.Run(async () =>
                {
                    pGeometry = await CHaMapSelection.GetShapeByID(false, sPipeID);
                });

                if (pGeometry != null)
                {
                    await DrawMeterAssignment(pMap, false, (chkAutoRedraw.CheckState == CheckState.Checked), pFeatureCursor, pGeometry);
                }
			}
			catch (System.Exception excep)
			{
                CMsgSrv.SysMsg(Resources.STR_SELECT_PIPE + excep.ToString(), CHaMsgInfo.MsgType.MSG_INFORM, CHaMsgInfo.MsgPlace.WM_MSG_BOX, MsgBoxStyle.ApplicationModal, false);
			}
            finally
            {
                if (pFeatureCursor != null) pFeatureCursor.Dispose();
                pFeatureCursor = null;
            }
		}

		/// <summary>
		/// Removes every line added as event geometry and clears the map selection; the FormClosed
		/// handler also uses it.
		/// </summary>
		public void cmdSetMap_Click(Object eventSender, System.EventArgs eventArgs)
		{
            CHaMapBaseSrv.Instance.ClearEventGeometry();
			CHaMapSelection.ResetSelection(false);
		}

        /// <summary>
        /// Adds one line per meter on the cursor, from an anchor point to the meter's point. With
        /// pGeometry given, every meter uses that anchor: a junction point, or a pipe's midpoint
        /// when bJunction is false. Without it, each meter's anchor is looked up from the ID in its
        /// junction or pipe field. bReset clears earlier lines, but only once the cursor has at
        /// least one feature.
        /// </summary>
        private async Task DrawMeterAssignment(Map pMap, bool bJunction, bool bReset, RowCursor pMeterFeatureCursor, Geometry pGeometry = null)
        {
            string sLinkageFld, sObjID;
            MapPoint oPt2;
            Polyline pPolyline;
            if (pMeterFeatureCursor == null)
            {
                return;
            }

            Feature pFeature = null;
            bool bValid = true;
            // Reads the first feature on the QueuedTask thread; an empty cursor returns before
            // anything is cleared.
            await QueuedTask.Run(() =>
            {
                pMeterFeatureCursor.MoveNext();
                pFeature = pMeterFeatureCursor.Current as Feature;
                if (pFeature == null)
                    bValid = false;
            });
            if (bValid == false) return;

			// Reset
            if (bReset)
            {
                CHaMapBaseSrv.Instance.ClearEventGeometry();
            }

			short nLinkageFldIndex = -1;
            MapPoint oPt1 = null;
            Obvebex.HaTools.CHaControl oControl = new CHaControl();
            if (pGeometry == null)
            {
                // Chooses the junction or pipe field from the combo boxes; an empty name or a
                // field at index 0 or below draws nothing.
                sLinkageFld = (bJunction == true) ? oControl.GetComboText(cmbJntFld) : oControl.GetComboText(cmbPipeFld);
                if (sLinkageFld.Length < 1)
                {
                    return;
                }

                short nres = await QueuedTask.Run<short>(() =>
                {
                    return (short)pFeature.FindField(sLinkageFld);
                });
                nLinkageFldIndex = nres;

                if (nLinkageFldIndex <= 0)
                {
                    return;
                }
            }
            else
            {
                if (bJunction == true)
                {
                    oPt1 = (MapPoint)pGeometry;
                }
                else
                {
                    // A pipe anchor is the midpoint of its polyline, so pGeometry must be a
                    // Polyline when bJunction is false, and a MapPoint otherwise.
                    oPt1 = CHaGeometry.GetLineMidPoint((Polyline)pGeometry);
                }
            }

            // Builds the red line symbol; the lines below are added only through AddEventGeometry.
            var pLine = await CreateLineSymbol();

            await QueuedTask.Run(async () =>
            {
                while (pFeature != null)
                {
                    if (pGeometry == null)
                    {
                        // A null, DBNull or empty linkage value sets oPt1 to null, so that meter
                        // is skipped and a previous meter's anchor is never reused.
                        if (pFeature[nLinkageFldIndex] != null && !(pFeature[nLinkageFldIndex] is System.DBNull))
                        {
                            // The linkage value is converted to text, so numeric ID fields are
                            // handled as well.
                            sObjID = Convert.ToString(pFeature[nLinkageFldIndex], CultureInfo.InvariantCulture);
                            if (sObjID.Length > 0)
                            {
                                if (bJunction == true)
                                {
                                    // Example: a meter whose field holds J7 is linked to the point
                                    // returned by GetShapeByID(true, "J7").
                                    var pShape = await CHaMapSelection.GetShapeByID(true, sObjID);
                                    oPt1 = (MapPoint)pShape;
                                }
                                else
                                {
                                    var pShape = await CHaMapSelection.GetShapeByID(false, sObjID);
                                    oPt1 = CHaGeometry.GetLineMidPoint((Polyline)pShape);
                                }
                            }
                            else
                            {
                                oPt1 = null;
                            }
                        }
                        else
                        {
                            oPt1 = null;
                        }
                    }

                    if (oPt1 != null)
                    {
                        // The meter point is projected into the anchor's spatial reference, so
                        // both ends of the two-point polyline share one reference.
                        oPt2 = (MapPoint)pFeature.GetShape();
                        oPt2 = (MapPoint)CHaGeometry.Project(oPt2, oPt1.SpatialReference);
                        pPolyline = PolylineBuilderEx.CreatePolyline(new List<MapPoint> { oPt1, oPt2 }, oPt1.SpatialReference);
                        await CHaMapBaseSrv.Instance.AddEventGeometry(pPolyline);
                    }

                    // Moves on to the next meter, or ends the loop once the cursor is finished.
                    if (pMeterFeatureCursor.MoveNext())
                    {
                        pFeature = pMeterFeatureCursor.Current as Feature;
                    }
                    else
                    {
                        pFeature = null;
                    }
                }
            });
        }

        /// <summary>
        /// Builds a red line symbol: a 1.0 wide stroke, plus 3.0 circle markers on the vertices and
        /// end points, angled to the line. The marker layer comes before the stroke in
        /// SymbolLayers.
        /// </summary>
        private Task<CIMLineSymbol> CreateLineSymbol()
        {
            return QueuedTask.Run(() =>
            {
                CIMStroke stroke = SymbolFactory.Instance.ConstructStroke(ColorFactory.Instance.RedRGB, 1.0);
                CIMMarker marker = SymbolFactory.Instance.ConstructMarker(ColorFactory.Instance.RedRGB, 3.0, SimpleMarkerStyle.Circle);
                marker.MarkerPlacement = new CIMMarkerPlacementOnVertices { AngleToLine = true, PlaceOnEndPoints = true, Offset = 0 };

                CIMLineSymbol unselectedLineSymbol = new CIMLineSymbol
                {
                    SymbolLayers = new CIMSymbolLayer[] { marker, stroke }
                };

                return unselectedLineSymbol;
            });
		}
		#endregion

		/// <summary>
		/// After the user answers Yes, the map is reset through cmdSetMap_Click. DoEvents then
		/// processes pending messages before EnableApplication is called with a zero handle.
		/// </summary>
		private void frmAddOnAlloMeterAssign_FormClosed(Object eventSender, System.Windows.Forms.FormClosedEventArgs eventArgs)
		{
            if (CMsgSrv.SysMsg(Resources.STR_RESET_MAP_BEFORE_EXIT, CHaMsgInfo.MsgType.MSG_QUERY, CHaMsgInfo.MsgPlace.WM_MSG_DLD, MsgBoxStyle.YesNo, false) == MsgBoxResult.Yes)
			{
                cmdSetMap_Click(cmdSetMap, new EventArgs());
			}

			Application.DoEvents();
			CHaMapBaseSrv.Instance.EnableApplication(IntPtr.Zero);
		}
		
		/// <summary>
		/// KeyPreview is set on the form, so F1 is caught here even when a child control has focus.
		/// </summary>
		public void frmAddOnAlloMeterAssign_KeyUp(Object eventSender, System.Windows.Forms.KeyEventArgs eventArgs)
		{
			int KeyCode = (int)eventArgs.KeyCode;

			if (KeyCode == (int)Keys.F1)
			{
				// Opens m_oAllocInfo.m_sHelpFile; this needs Init to have run, since m_oAllocInfo
				// is set only there.
				HxDll.Hx_RunHelpEx(Handle, m_oAllocInfo.m_sHelpFile, 15, 1807);
			}
		}
	}
}
