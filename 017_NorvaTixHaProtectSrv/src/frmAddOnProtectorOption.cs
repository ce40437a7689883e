/*
 * Dialog that edits the notification options held in a CHaProtectInfo: the map layer to notify on,
 * how affected features are selected, and the CityWatch mail settings. The caller runs Init first,
 * which lists feature layers from the focus map and restores saved values. Init also waits for the
 * layer-change handler to fill the field combos, and only then picks saved fields from them.
 * Changing the notify layer reloads the field lists from that layer's schema, and the radio
 * buttons and CityWatch check box enable or grey out the controls they govern. OK validates input,
 * writes it back into the same CHaProtectInfo and closes with DialogResult.OK.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.IO;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using ArcGIS.Desktop.Mapping;
using ArcGIS.Core.Data;
using Obvebex.HaTools;
using Obvebex.Common;
using Obvebex.Common.Core;
using ZentaRio.Common;
using ZentaRio.HaMapSrv;
using ZentaRio.HaServices;
using Resources = NorvaTix.HaProtectSrv.Properties.Resources;

namespace NorvaTix.HaProtectSrv
{
	internal class frmAddOnProtectorOption : global::System.Windows.Forms.Form
	{
		/// <summary>
		/// Settings object given to Init. Init reads it to fill the controls, and cmdOK_Click
		/// writes the edited values back into the same instance.
		/// </summary>
		private CHaProtectInfo m_oProtectInfo;
		/// <summary>
		/// One-based VB Collection of full layer paths, filled in step with cmbNotifyLayer. Item n
		/// here belongs to combo index n-1, because the combo may show a shortened path.
		/// </summary>
		private global::Microsoft.VisualBasic.Collection m_colNotifyLayer = new global::Microsoft.VisualBasic.Collection();
		/// <summary>
		/// Completes when the latest run of cmbNotifyLayer_SelectedIndexChanged has finished
		/// filling the field combos. It starts completed so an await is harmless when the handler
		/// never ran.
		/// </summary>
		private Task m_oFillFieldsTask = Task.CompletedTask;

		public System.Windows.Forms.ToolTip ToolTip1;
		public System.Windows.Forms.ComboBox cmbNotifyLayer;
		public System.Windows.Forms.TextBox txtLayer;
		public System.Windows.Forms.ComboBox cboEmailField;
		public System.Windows.Forms.ComboBox cboNameField;
		public System.Windows.Forms.ComboBox cboPhoneField;
		public System.Windows.Forms.ComboBox cboFaxField;
		public System.Windows.Forms.ComboBox cboPagerField;
		public System.Windows.Forms.Label Label3;
		public System.Windows.Forms.Label Label2;
		public System.Windows.Forms.Label Label7;
		public System.Windows.Forms.Label Label9;
		public System.Windows.Forms.Label Label10;
		public System.Windows.Forms.GroupBox Frame3;
		public System.Windows.Forms.Panel Picture2;
		public System.Windows.Forms.TextBox txtSecurityCode;
		public System.Windows.Forms.TextBox txtMailBoxUserClass;
		public System.Windows.Forms.TextBox txtPort;
		public System.Windows.Forms.TextBox txtServer;
		public System.Windows.Forms.Button btnCustomMDBPath;
		public System.Windows.Forms.TextBox txtCustomMDBPath;
		public System.Windows.Forms.TextBox txtSenderMailBox;
		public System.Windows.Forms.TextBox txtListNumber;
		public System.Windows.Forms.Label Label6;
		public System.Windows.Forms.Label Label13;
		public System.Windows.Forms.Label Label12;
		public System.Windows.Forms.Label Label11;
		public System.Windows.Forms.Label Label8;
		public System.Windows.Forms.Label Label5;
		public System.Windows.Forms.Label Label4;
		public System.Windows.Forms.GroupBox Frame2;
		public System.Windows.Forms.ComboBox cmbType;
		public System.Windows.Forms.ComboBox cmdAssociatedIDFld;
		public System.Windows.Forms.RadioButton optSelectMethodField;
		public System.Windows.Forms.Button cmdDistance;
		public System.Windows.Forms.TextBox txtPercentage;
		public System.Windows.Forms.TextBox txtDistance;
		public System.Windows.Forms.RadioButton optSelectMethodBuffer;
		public System.Windows.Forms.RadioButton optSelectMethodConvex;
		public System.Windows.Forms.Label Label14;
		public System.Windows.Forms.Panel Picture1;
		public System.Windows.Forms.GroupBox Frame1;
		public System.Windows.Forms.CheckBox chkUseCityWatch;
		public System.Windows.Forms.Button cmdOK;
		public System.Windows.Forms.Button cmdCancel;
		public System.Windows.Forms.Label Label1;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.CheckBox chkAutoZoom;

		/// <summary>
		/// Builds the designer controls only. The dialog holds no settings until Init is awaited.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode()]
		public frmAddOnProtectorOption()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Disposes the designer component container, which owns ToolTip1, then the form itself.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode()]
		protected override void Dispose(bool Disposing)
		{
			if (Disposing && components != null)
			{
				components.Dispose();
			}

			base.Dispose(Disposing);
		}

		/// <summary>
		/// Returns false without filling anything when there is no focus map or the project
		/// database path is empty. It also returns false, after showing a message, when any step
		/// throws; it returns true once all controls are loaded.
		/// </summary>
		public async global::System.Threading.Tasks.Task<bool> Init(CHaProtectInfo oProtectInfo)
		{
			bool returnValue = false;

			try
			{
				m_oProtectInfo = oProtectInfo;
				ArcGIS.Desktop.Mapping.Map pMap = CHaMapSrv.Instance.GetAoFocusMap();
				if (pMap is null)
				{
					return returnValue;
				}
				var oStr = new CHaStrHandle();
				int nLyrCount = pMap.Layers.Count;

				// The project map database is Map.gdb under the project's Map folder, or Map.mdb
				// when no such .gdb exists. It is upper-cased so the comparison with layer paths
				// below ignores case.
				string sMapPath = CHaPrjSrv.GetPrjDBPath();
				if (sMapPath.Length < 1)
					return returnValue;
				string sPrjPath = sMapPath;
				sMapPath = (sPrjPath + @"\Map\Map.gdb").ToUpper();
				var oWinApi = new CHaWinAPI();
				if (!oWinApi.FileExists(sMapPath))
				{
					sMapPath = (sPrjPath + @"\Map\Map.mdb").ToUpper();
				}

				int i = 0;
				while (i <= nLyrCount - 1)
				{
					ArcGIS.Desktop.Mapping.Layer pLayer = pMap.Layers[i];
					if (pLayer != null)
					{
						if (pLayer is FeatureLayer)
						{
							var pFtLyr = (FeatureLayer)pLayer;

							// Layers whose data path equals the project map database are skipped,
							// so only layers from other sources are offered as notify layers.
							if (sMapPath != CHaModelSrv.Instance.GetFeatureLayerFilePath(pFtLyr).ToUpper())
							{
								string sPath = await CHaModelSrv.Instance.GetFeatureLayerFileName(pFtLyr, false);
								{
									if (sPath.Length > 0)
									{
										// Long paths are shortened for display only. A path split
										// into six pieces p0..p5 shows as p0\p1\p2\...\p5, while
										// the collection keeps the full path for lookups.
										var arr = oStr.Tokenize(sPath, @"\", false);
										if (arr.Count >= 5)
										{
											arr[3] = "...";
											string sCenPath = $@"{arr[0]}\{arr[1]}\{arr[2]}\...\{arr[arr.Count - 1]}";
											cmbNotifyLayer.Items.Add(sCenPath);
										}
										else
										{
											cmbNotifyLayer.Items.Add(sPath);
										}

										// Added only for non-empty paths, exactly when the combo
										// gets an item, so the two lists stay aligned.
										m_colNotifyLayer.Add(sPath, null, null, null);
									}
								}
							}
						}
					}

					checked { i += 1; }

				}

				int nIndex = 0;
				var oCtrl = new CHaControl();
				if (cmbNotifyLayer.Items.Count > 0)
				{
					if (m_oProtectInfo.m_sNotifyLayer.Length > 0)
					{
						// Matches the saved layer against the full paths, ignoring case. A hit at
						// collection position i selects combo index i-1; with no hit, the first
						// layer is selected.
						i = 1;
						while (i <= m_colNotifyLayer.Count)
						{
							if (m_oProtectInfo.m_sNotifyLayer.ToUpper() == Strings.UCase(Conversions.ToString(m_colNotifyLayer[i])))
							{
								nIndex = i - 1;
								break;
							}

							checked { i += 1; }
						}
					}
					else
					{
						if (nIndex < 0)
							nIndex = 0;
					}

					// Setting SelectedIndex raises SelectedIndexChanged synchronously. The handler
					// replaces m_oFillFieldsTask before its first await, so the await below waits
					// until the field combos hold the chosen layer's fields.
					cmbNotifyLayer.SelectedIndex = nIndex;
					await m_oFillFieldsTask;
				}

				// Checking the button raises optSelectMethod_CheckedChanged, which enables the
				// inputs for that method. A stored method outside 0..2 falls back to the convex
				// option.
				GetSelectMethodRadioButtonByIndex(m_oProtectInfo.m_nNotifyMethod).Checked = true;
				txtDistance.Text = m_oProtectInfo.m_rNotifyDistance.ToString();
				txtPercentage.Text = m_oProtectInfo.m_rNotifyBufferPercentage.ToString();
				// This and the five CityWatch field lookups fall back to the first item when the
				// saved name is not in the list. They set a selection only when the combo has
				// items, since SelectedIndex 0 on an empty combo would throw.
				nIndex = oCtrl.FindTextInCombo(cmdAssociatedIDFld, m_oProtectInfo.m_sNotifyAssociatedFld);
				if (nIndex < 0)
					nIndex = 0;
				if (cmdAssociatedIDFld.Items.Count > 0)
				{
					cmdAssociatedIDFld.SelectedIndex = nIndex;
				}

				cmbType.Items.Clear();
				cmbType.Items.Add("Node");
				cmbType.Items.Add("Pipe");
				cmbType.SelectedIndex = 1;
				// Index 0 is Node and 1 is Pipe, the same mapping cmdOK_Click uses when it stores
				// m_bNotifyAssociatedNode.
				cmbType.SelectedIndex = !m_oProtectInfo.m_bNotifyAssociatedNode ? 1 : 0;
				chkAutoZoom.Checked = m_oProtectInfo.m_bAutoZoom;
				chkUseCityWatch.CheckState = m_oProtectInfo.m_bUseCityWatch ? CheckState.Checked : CheckState.Unchecked;
				nIndex = oCtrl.FindTextInCombo(cboNameField, m_oProtectInfo.m_sCWNameField);
				if (nIndex < 0)
					nIndex = 0;
				if (cboNameField.Items.Count > 0)
				{
					cboNameField.SelectedIndex = nIndex;
				}

				nIndex = oCtrl.FindTextInCombo(cboEmailField, m_oProtectInfo.m_sCWEmailField);
				if (nIndex < 0)
					nIndex = 0;
				if (cboEmailField.Items.Count > 0)
				{
					cboEmailField.SelectedIndex = nIndex;
				}

				nIndex = oCtrl.FindTextInCombo(cboPhoneField, m_oProtectInfo.m_sCWPhoneField);
				if (nIndex < 0)
					nIndex = 0;
				if (cboPhoneField.Items.Count > 0)
				{
					cboPhoneField.SelectedIndex = nIndex;
				}

				nIndex = oCtrl.FindTextInCombo(cboFaxField, m_oProtectInfo.m_sCWFaxField);
				if (nIndex < 0)
					nIndex = 0;
				if (cboFaxField.Items.Count > 0)
				{
					cboFaxField.SelectedIndex = nIndex;
				}

				nIndex = oCtrl.FindTextInCombo(cboPagerField, m_oProtectInfo.m_sCWPagerField);
				if (nIndex < 0)
					nIndex = 0;
				if (cboPagerField.Items.Count > 0)
				{
					cboPagerField.SelectedIndex = nIndex;
				}

				txtCustomMDBPath.Text = m_oProtectInfo.m_sCWCustomeMDBPath;
				txtListNumber.Text = m_oProtectInfo.m_sCWListNumber;
				txtSenderMailBox.Text = m_oProtectInfo.m_sCWSenderMailBox;
				txtMailBoxUserClass.Text = m_oProtectInfo.m_sCWUserClass;
				txtSecurityCode.Text = m_oProtectInfo.m_sCWSecurityCode;
				txtPort.Text = m_oProtectInfo.m_sCWPort;
				txtServer.Text = m_oProtectInfo.m_sCWServer;
				// Called directly because assigning CheckState raises the event only when the
				// state changes. This makes the CityWatch controls' enabled state match the loaded
				// value in every case.
				chkUseCityWatch_CheckStateChanged(chkUseCityWatch, new EventArgs());
				returnValue = true;
				return returnValue;
			}
			catch (Exception ex)
			{
				CMsgSrv.SysMsg(Resources.STR_COOULD_NOT_INITIALIZE_DIALOG + ex.Message, CHaMsgInfo.MsgType.CATCH, CHaMsgInfo.MsgPlace.DLL, MsgBoxStyle.ApplicationModal, false, true, "");
			}

			if (Information.Err().Number != 0)
			{
				CMsgSrv.SysMsg(Resources.STR_COOULD_NOT_INITIALIZE_DIALOG + Information.Err().Description, CHaMsgInfo.MsgType.CATCH, CHaMsgInfo.MsgPlace.DLL, MsgBoxStyle.ApplicationModal, false, true, "");
			}

			return returnValue;
		}

		/// <summary>
		/// Asks for an XML file through HxDll.Hx_UtilAskFilename. The chosen name is copied into
		/// the text box only when that call reports success; otherwise the current text is kept.
		/// </summary>
		public void btnCustomMDBPath_Click(object eventSender, EventArgs eventArgs)
		{
			string strFilename = "";
			string filter = "Xml File (*.xml)|*.xml|";
			if (HxDll.IsHxfBool(HxDll.Hx_UtilAskFilename(1, ref strFilename, Resources.STR_SPECIFY_CITYWATCH_CUSTOM_XML_PATH, "xml", filter, 1, Handle)))
				txtCustomMDBPath.Text = strFilename;
		}

		/// <summary>
		/// Only CheckState.Checked enables the CityWatch controls; Unchecked and Indeterminate both
		/// disable them.
		/// </summary>
		public void chkUseCityWatch_CheckStateChanged(object eventSender, EventArgs eventArgs)
		{
			bool bEnable = false;
			if (chkUseCityWatch.CheckState == CheckState.Checked)
				bEnable = true;
			cboNameField.Enabled = bEnable;
			cboEmailField.Enabled = bEnable;
			cboPhoneField.Enabled = bEnable;
			cboFaxField.Enabled = bEnable;
			cboPagerField.Enabled = bEnable;
			txtCustomMDBPath.Enabled = bEnable;
			btnCustomMDBPath.Enabled = bEnable;
			txtListNumber.Enabled = bEnable;
			txtSenderMailBox.Enabled = bEnable;
			txtServer.Enabled = bEnable;
			txtPort.Enabled = bEnable;
			txtMailBoxUserClass.Enabled = bEnable;
			txtSecurityCode.Enabled = bEnable;
		}

		/// <summary>
		/// Reloads the field combos from the selected notify layer and reports missing or
		/// non-feature layers to the user.
		/// </summary>
		public async void cmbNotifyLayer_SelectedIndexChanged(object eventSender, EventArgs eventArgs)
		{
			checked
			{
				// Published before any await so Init can wait on it. The finally block completes
				// it on every path, including the early returns and exceptions, so Init cannot
				// hang.
				var oDone = new TaskCompletionSource<bool>();
				m_oFillFieldsTask = oDone.Task;
				try
				{
					if (cmbNotifyLayer.Items.Count < 1)
						return;
					if (cmbNotifyLayer.SelectedIndex < 0)
						return;
					ArcGIS.Desktop.Mapping.Map pMap = CHaMapSrv.Instance.GetAoFocusMap();
					if (pMap is null)
					{
						return;
					}

					// The full path is taken from the collection, one-based, hence SelectedIndex +
					// 1. It becomes the tooltip and the read-only txtLayer, and txtLayer's text is
					// what the layer lookup and cmdOK_Click use.
					if (cmbNotifyLayer.Items.Count > 0 && m_colNotifyLayer.Count == cmbNotifyLayer.Items.Count)
					{
						ToolTip1.SetToolTip(cmbNotifyLayer, Conversions.ToString(m_colNotifyLayer[cmbNotifyLayer.SelectedIndex + 1]));
						txtLayer.Text = ToolTip1.GetToolTip(cmbNotifyLayer);
					}

					ArcGIS.Desktop.Mapping.Layer pLayer;
					string sNotifyLayer = txtLayer.Text;
					pLayer = await CHaLayerSrv.GetMapLayerByName(pMap, sNotifyLayer, ArcGIS.Core.CIM.esriGeometryType.esriGeometryNull);
					if (pLayer is null)
					{
						CMsgSrv.SysMsg(Resources.STR_CAN_NOT_FIND_LAYER + cmbNotifyLayer.Text + @"'", CHaMsgInfo.MsgType.NOTIFY, CHaMsgInfo.MsgPlace.USR, MsgBoxStyle.ApplicationModal, false, true, "");
						return;
					}

					if (pLayer is not FeatureLayer)
					{
						CMsgSrv.SysMsg(Resources.STR_CAN_NOT_NOTIFY_ON_LAYER + cmbNotifyLayer.Text + @"'", CHaMsgInfo.MsgType.NOTIFY, CHaMsgInfo.MsgPlace.USR, MsgBoxStyle.ApplicationModal, false, true, "");
						return;
					}

					System.Collections.Generic.IReadOnlyList<Field> pFields = await CHaLayerSrv.GetFields((FeatureLayer)pLayer);
					if (pFields != null)
					{
						// All six field combos are rebuilt. The five CityWatch combos get a
						// leading blank entry so a field can be left unset; the associated-ID
						// combo gets none.
						cboEmailField.Items.Clear();
						cboNameField.Items.Clear();
						cboPhoneField.Items.Clear();
						cboFaxField.Items.Clear();
						cboPagerField.Items.Clear();
						cmdAssociatedIDFld.Items.Clear();
						cboEmailField.Items.Add("");
						cboNameField.Items.Add("");
						cboPhoneField.Items.Add("");
						cboFaxField.Items.Add("");
						cboPagerField.Items.Add("");
						int i = 0;
						while (i <= pFields.Count - 1)
						{
							// String fields go into every combo, while Integer and Single fields
							// go only into phone, fax and pager. For fields NAME (String), TEL
							// (Integer) and AREA (Double), email, name and ID list NAME, phone,
							// fax and pager list NAME and TEL, and AREA is left out.
							if (pFields[i].FieldType == FieldType.String || pFields[i].FieldType == FieldType.Integer || pFields[i].FieldType == FieldType.Single)
							{
								if (pFields[i].FieldType == FieldType.String)
								{
									cboEmailField.Items.Add(pFields[i].Name);
									cboNameField.Items.Add(pFields[i].Name);
									cmdAssociatedIDFld.Items.Add(pFields[i].Name);
								}

								cboPhoneField.Items.Add(pFields[i].Name);
								cboFaxField.Items.Add(pFields[i].Name);
								cboPagerField.Items.Add(pFields[i].Name);
							}

							i += 1;
						}
					}
				}
				catch (Exception ex)
				{
					CMsgSrv.SysMsg("Fill Combo Data: " + ex.Message, CHaMsgInfo.MsgType.CATCH, CHaMsgInfo.MsgPlace.DLL, MsgBoxStyle.ApplicationModal, false, true, "");
				}
				finally
				{
					oDone.TrySetResult(true);
				}

				if (Information.Err().Number != 0)
				{
					CMsgSrv.SysMsg("Fill Combo Data: " + Information.Err().Description, CHaMsgInfo.MsgType.CATCH, CHaMsgInfo.MsgPlace.DLL, MsgBoxStyle.ApplicationModal, false, true, "");
				}
			}
		}

		public void cmdCancel_Click(object eventSender, EventArgs eventArgs)
		{
			checked
			{
				Close();
			}
		}

		private void frmAddOnProtectorOption_FormClosed(object eventSender, FormClosedEventArgs eventArgs)
		{
			m_colNotifyLayer = null;
		}

		/// <summary>
		/// Lets the user draw a polygon on the map and turns it into a distance. The distance is
		/// the mean of its extent width and height, so a 100 by 50 extent gives 75.
		/// </summary>
		public void cmdDistance_Click(object eventSender, EventArgs eventArgs)
		{
			ArcGIS.Core.Geometry.Geometry m_pTmpPolygon;
			double dWidthHeightAverage;
			var oWinApi = new CHaWinAPI();
			try
			{
				CMsgSrv.SysMsg(Resources.STR_PLEASE_SPECIFY_THE_DISTANCE_BY, CHaMsgInfo.MsgType.CATCH, CHaMsgInfo.MsgPlace.DLL, MsgBoxStyle.ApplicationModal, false, true, "");
				m_pTmpPolygon = CHaMapSelection.GetHotSelectObject(GlobalEnum.HotSelMode.MODE_GET_POLYGON, Handle);

				// A null or empty polygon leaves the distance text unchanged.
				if (m_pTmpPolygon != null && !m_pTmpPolygon.IsEmpty)
				{
					dWidthHeightAverage = (m_pTmpPolygon.Extent.Width + m_pTmpPolygon.Extent.Height) / 2.0d;
					txtDistance.Text = dWidthHeightAverage.ToString();
				}
			}
			catch
			{
				// Re-enables this window after a failure during the map interaction.
				oWinApi.EnableAWindow(Handle, true);
				if (Information.Err().Number != 0)
				{
					CMsgSrv.SysMsg("Get Polygon: " + Information.Err().Description, CHaMsgInfo.MsgType.CATCH, CHaMsgInfo.MsgPlace.DLL, MsgBoxStyle.ApplicationModal, false, true, "");
				}
			}
		}

		/// <summary>
		/// Distance and percentage must pass validation before anything is stored. After that the
		/// general notify settings are written into m_oProtectInfo before the CityWatch checks, so
		/// those values are already stored even when a later check keeps the dialog open.
		/// </summary>
		public async void cmdOK_Click(object eventSender, EventArgs eventArgs)
		{
			if (!CHaEditingSrv.IsTextInputValid(txtDistance.Text.Trim(), false, Resources.STR_INVALID_DISTANCE, true, false, 0, null))
			{
				return;
			}

			if (!CHaEditingSrv.IsTextInputValid(txtPercentage.Text.Trim(), false, Resources.STR_INVALID_PERCENTAGE, true, false, 0, null))
			{
				return;
			}

			m_oProtectInfo.m_sNotifyLayer = txtLayer.Text;
			m_oProtectInfo.m_rNotifyDistance = double.Parse(txtDistance.Text);
			m_oProtectInfo.m_rNotifyBufferPercentage = double.Parse(txtPercentage.Text);
			// Method codes are 1 for buffer, 2 for field and 0 otherwise, matching
			// GetSelectMethodRadioButtonByIndex and the radio Tag values.
			if (optSelectMethodBuffer.Checked)
			{
				{
					m_oProtectInfo.m_nNotifyMethod = 1;
				}
			}
			else if (optSelectMethodField.Checked)
			{
				{
					m_oProtectInfo.m_nNotifyMethod = 2;
				}
			}
			else
			{
				{
					m_oProtectInfo.m_nNotifyMethod = 0;
				}
			}

			m_oProtectInfo.m_sNotifyAssociatedFld = cmdAssociatedIDFld.Text;
			m_oProtectInfo.m_bNotifyAssociatedNode = cmbType.SelectedIndex == 0;
			m_oProtectInfo.m_bAutoZoom = chkAutoZoom.Checked;
			m_oProtectInfo.m_bUseCityWatch = chkUseCityWatch.CheckState == CheckState.Checked;
			// CityWatch values are checked and stored only when the box is checked; otherwise the
			// saved CityWatch settings in m_oProtectInfo stay as they were.
			if (chkUseCityWatch.CheckState == CheckState.Checked)
			{
				if (txtCustomMDBPath.Text.Trim() == "")
				{
					CMsgSrv.SysMsg(Resources.STR_PLEASE_SPECIFY_THE_CUSTOM, CHaMsgInfo.MsgType.NOTIFY, CHaMsgInfo.MsgPlace.USR, MsgBoxStyle.ApplicationModal, false, true, "");
					return;
				}

				if (txtSenderMailBox.Text.Trim() == "")
				{
					CMsgSrv.SysMsg(Resources.STR_PLEASE_SPECIFY_THE_SENDER_MAIL_BOX, CHaMsgInfo.MsgType.NOTIFY, CHaMsgInfo.MsgPlace.USR, MsgBoxStyle.ApplicationModal, false, true, "");
					return;
				}

				if (txtListNumber.Text.Trim() == "")
				{
					CMsgSrv.SysMsg(Resources.STR_PLEASE_SPECIFY_THE_NOTIFICATION_LIST, CHaMsgInfo.MsgType.NOTIFY, CHaMsgInfo.MsgPlace.USR, MsgBoxStyle.ApplicationModal, false, true, "");
					return;
				}

				if (cboNameField.Text.Trim() == "")
				{
					CMsgSrv.SysMsg(Resources.STR_PLEASE_SPECIFY_THE_NAME_FIELD, CHaMsgInfo.MsgType.NOTIFY, CHaMsgInfo.MsgPlace.USR, MsgBoxStyle.ApplicationModal, false, true, "");
					return;
				}

				if (txtServer.Text.Trim() == "" || txtPort.Text.Trim() == "")
				{
					CMsgSrv.SysMsg(Resources.STR_PLEASE_SPECIFY_THE_SERVER_NAME_AND, CHaMsgInfo.MsgType.NOTIFY, CHaMsgInfo.MsgPlace.USR, MsgBoxStyle.ApplicationModal, false, true, "");
					return;
				}

				// The user class and security code must be non-blank and numeric by VB's
				// Information.IsNumeric rules.
				if (txtMailBoxUserClass.Text.Trim() == "" || !Information.IsNumeric(txtMailBoxUserClass.Text.Trim()))
				{
					CMsgSrv.SysMsg(Resources.STR_PLEASE_SPECIFY_THE_MAILBOX_USER_CLASS, CHaMsgInfo.MsgType.NOTIFY, CHaMsgInfo.MsgPlace.USR, MsgBoxStyle.ApplicationModal, false, true, "");
					return;
				}

				if (txtSecurityCode.Text.Trim() == "" || !Information.IsNumeric(txtSecurityCode.Text.Trim()))
				{
					CMsgSrv.SysMsg(Resources.STR_PLEASE_SPECIFY_THE_MAILBOX_SECURITY, CHaMsgInfo.MsgType.NOTIFY, CHaMsgInfo.MsgPlace.USR, MsgBoxStyle.ApplicationModal, false, true, "");
					return;
				}

				if (cmbNotifyLayer.Items.Count < 1)
					return;
				if (cmbNotifyLayer.SelectedIndex < 0)
					return;
				ArcGIS.Desktop.Mapping.Map pMap = CHaMapSrv.Instance.GetAoFocusMap();
				if (pMap is null)
				{
					return;
				}

				ArcGIS.Desktop.Mapping.Layer pLayer;
				string sNotifyLayer = txtLayer.Text;
				// The notify layer is looked up again so OK is refused when the chosen layer is no
				// longer in the map or is not a feature layer.
				pLayer = await CHaLayerSrv.GetMapLayerByName(pMap, sNotifyLayer, ArcGIS.Core.CIM.esriGeometryType.esriGeometryNull);
				if (pLayer is null)
				{
					CMsgSrv.SysMsg(Resources.STR_CAN_NOT_FIND_LAYER + cmbNotifyLayer.Text + @"'", CHaMsgInfo.MsgType.NOTIFY, CHaMsgInfo.MsgPlace.USR, MsgBoxStyle.ApplicationModal, false, true, "");
					return;
				}

				if (pLayer is not FeatureLayer)
				{
					CMsgSrv.SysMsg(Resources.STR_CAN_NOT_NOTIFY_ON_LAYER + cmbNotifyLayer.Text + @"'", CHaMsgInfo.MsgType.NOTIFY, CHaMsgInfo.MsgPlace.USR, MsgBoxStyle.ApplicationModal, false, true, "");
					return;
				}

				m_oProtectInfo.m_sCWCustomeMDBPath = txtCustomMDBPath.Text;
				m_oProtectInfo.m_sCWEmailField = cboEmailField.Text;
				m_oProtectInfo.m_sCWNameField = cboNameField.Text;
				m_oProtectInfo.m_sCWPhoneField = cboPhoneField.Text;
				m_oProtectInfo.m_sCWFaxField = cboFaxField.Text;
				m_oProtectInfo.m_sCWPagerField = cboPagerField.Text;
				m_oProtectInfo.m_sCWSenderMailBox = txtSenderMailBox.Text;
				m_oProtectInfo.m_sCWListNumber = txtListNumber.Text;
				m_oProtectInfo.m_sCWServer = txtServer.Text;
				m_oProtectInfo.m_sCWPort = txtPort.Text;
				m_oProtectInfo.m_sCWUserClass = txtMailBoxUserClass.Text;
				m_oProtectInfo.m_sCWSecurityCode = txtSecurityCode.Text;
			}

			// DialogResult is set to OK only here, after every check has passed, so a caller that
			// tests for OK sees it only on success.
			DialogResult = System.Windows.Forms.DialogResult.OK;
			Close();
		}

		/// <summary>
		/// Shared by all three method radio buttons. It acts only for the button becoming checked,
		/// reading its Tag: 0 enables percentage, 1 enables distance and its pick button, 2 enables
		/// the associated-ID field.
		/// </summary>
		public void optSelectMethod_CheckedChanged(object eventSender, EventArgs eventArgs)
		{
			var Index = (System.Windows.Forms.RadioButton)eventSender;
			if (Index.Checked)
			{
				short TmpIndex = Conversions.ToShort(Index.Tag);
				txtPercentage.Enabled = TmpIndex == 0;
				txtDistance.Enabled = TmpIndex == 1;
				cmdDistance.Enabled = TmpIndex == 1;
				// The enabled box gets a white background and the disabled one grey, converted
				// from a VB RGB value to a Color.
				txtPercentage.BackColor = System.Drawing.ColorTranslator.FromOle(TmpIndex == 0 ? Information.RGB(255, 255, 255) : Information.RGB(192, 192, 192));
				txtDistance.BackColor = System.Drawing.ColorTranslator.FromOle(TmpIndex == 1 ? Information.RGB(255, 255, 255) : Information.RGB(192, 192, 192));
				cmdAssociatedIDFld.Enabled = TmpIndex == 2;
			}
		}

		/// <summary>
		/// Maps a stored method code to its radio button; 0, 1 and 2 map directly and any other
		/// value yields the convex button.
		/// </summary>
		private System.Windows.Forms.RadioButton GetSelectMethodRadioButtonByIndex(int index)
		{
			System.Windows.Forms.RadioButton returnValue;

			returnValue = index switch
			{
				0 => optSelectMethodConvex,
				1 => optSelectMethodBuffer,
				2 => optSelectMethodField,
				_ => optSelectMethodConvex
			};
			return returnValue;
		}

		/// <summary>
		/// Designer layout. Besides placing controls it wires the event handlers and sets the radio
		/// Tags to 0, 1 and 2, which optSelectMethod_CheckedChanged reads as method codes.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAddOnProtectorOption));
			this.ToolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.cmbNotifyLayer = new System.Windows.Forms.ComboBox();
			this.txtLayer = new System.Windows.Forms.TextBox();
			this.Frame2 = new System.Windows.Forms.GroupBox();
			this.Picture2 = new System.Windows.Forms.Panel();
			this.Frame3 = new System.Windows.Forms.GroupBox();
			this.cboEmailField = new System.Windows.Forms.ComboBox();
			this.cboNameField = new System.Windows.Forms.ComboBox();
			this.cboPhoneField = new System.Windows.Forms.ComboBox();
			this.cboFaxField = new System.Windows.Forms.ComboBox();
			this.cboPagerField = new System.Windows.Forms.ComboBox();
			this.Label3 = new System.Windows.Forms.Label();
			this.Label2 = new System.Windows.Forms.Label();
			this.Label7 = new System.Windows.Forms.Label();
			this.Label9 = new System.Windows.Forms.Label();
			this.Label10 = new System.Windows.Forms.Label();
			this.txtSecurityCode = new System.Windows.Forms.TextBox();
			this.txtMailBoxUserClass = new System.Windows.Forms.TextBox();
			this.txtPort = new System.Windows.Forms.TextBox();
			this.txtServer = new System.Windows.Forms.TextBox();
			this.btnCustomMDBPath = new System.Windows.Forms.Button();
			this.txtCustomMDBPath = new System.Windows.Forms.TextBox();
			this.txtSenderMailBox = new System.Windows.Forms.TextBox();
			this.txtListNumber = new System.Windows.Forms.TextBox();
			this.Label6 = new System.Windows.Forms.Label();
			this.Label13 = new System.Windows.Forms.Label();
			this.Label12 = new System.Windows.Forms.Label();
			this.Label11 = new System.Windows.Forms.Label();
			this.Label8 = new System.Windows.Forms.Label();
			this.Label5 = new System.Windows.Forms.Label();
			this.Label4 = new System.Windows.Forms.Label();
			this.Frame1 = new System.Windows.Forms.GroupBox();
			this.Picture1 = new System.Windows.Forms.Panel();
			this.cmbType = new System.Windows.Forms.ComboBox();
			this.cmdAssociatedIDFld = new System.Windows.Forms.ComboBox();
			this.optSelectMethodField = new System.Windows.Forms.RadioButton();
			this.cmdDistance = new System.Windows.Forms.Button();
			this.txtPercentage = new System.Windows.Forms.TextBox();
			this.txtDistance = new System.Windows.Forms.TextBox();
			this.optSelectMethodBuffer = new System.Windows.Forms.RadioButton();
			this.optSelectMethodConvex = new System.Windows.Forms.RadioButton();
			this.Label14 = new System.Windows.Forms.Label();
			this.chkUseCityWatch = new System.Windows.Forms.CheckBox();
			this.cmdOK = new System.Windows.Forms.Button();
			this.cmdCancel = new System.Windows.Forms.Button();
			this.Label1 = new System.Windows.Forms.Label();
			this.chkAutoZoom = new System.Windows.Forms.CheckBox();
			this.Frame2.SuspendLayout();
			this.Picture2.SuspendLayout();
			this.Frame3.SuspendLayout();
			this.Frame1.SuspendLayout();
			this.Picture1.SuspendLayout();
			this.SuspendLayout();
			// 
			// cmbNotifyLayer
			// 
			this.cmbNotifyLayer.BackColor = System.Drawing.SystemColors.Window;
			this.cmbNotifyLayer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.cmbNotifyLayer, "cmbNotifyLayer");
			this.cmbNotifyLayer.ForeColor = System.Drawing.SystemColors.WindowText;
			this.cmbNotifyLayer.Name = "cmbNotifyLayer";
			this.cmbNotifyLayer.SelectedIndexChanged += new System.EventHandler(this.cmbNotifyLayer_SelectedIndexChanged);
			// 
			// txtLayer
			// 
			this.txtLayer.AcceptsReturn = true;
			this.txtLayer.BackColor = System.Drawing.SystemColors.InactiveBorder;
			this.txtLayer.Cursor = System.Windows.Forms.Cursors.IBeam;
			resources.ApplyResources(this.txtLayer, "txtLayer");
			this.txtLayer.ForeColor = System.Drawing.SystemColors.WindowText;
			this.txtLayer.Name = "txtLayer";
			this.txtLayer.ReadOnly = true;
			// 
			// Frame2
			// 
			this.Frame2.BackColor = System.Drawing.SystemColors.Control;
			this.Frame2.Controls.Add(this.Picture2);
			this.Frame2.Controls.Add(this.txtSecurityCode);
			this.Frame2.Controls.Add(this.txtMailBoxUserClass);
			this.Frame2.Controls.Add(this.txtPort);
			this.Frame2.Controls.Add(this.txtServer);
			this.Frame2.Controls.Add(this.btnCustomMDBPath);
			this.Frame2.Controls.Add(this.txtCustomMDBPath);
			this.Frame2.Controls.Add(this.txtSenderMailBox);
			this.Frame2.Controls.Add(this.txtListNumber);
			this.Frame2.Controls.Add(this.Label6);
			this.Frame2.Controls.Add(this.Label13);
			this.Frame2.Controls.Add(this.Label12);
			this.Frame2.Controls.Add(this.Label11);
			this.Frame2.Controls.Add(this.Label8);
			this.Frame2.Controls.Add(this.Label5);
			this.Frame2.Controls.Add(this.Label4);
			this.Frame2.FlatStyle = System.Windows.Forms.FlatStyle.System;
			resources.ApplyResources(this.Frame2, "Frame2");
			this.Frame2.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Frame2.Name = "Frame2";
			this.Frame2.TabStop = false;
			// 
			// Picture2
			// 
			this.Picture2.BackColor = System.Drawing.SystemColors.Control;
			this.Picture2.Controls.Add(this.Frame3);
			resources.ApplyResources(this.Picture2, "Picture2");
			this.Picture2.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Picture2.Name = "Picture2";
			this.Picture2.TabStop = true;
			// 
			// Frame3
			// 
			this.Frame3.BackColor = System.Drawing.SystemColors.Control;
			this.Frame3.Controls.Add(this.cboEmailField);
			this.Frame3.Controls.Add(this.cboNameField);
			this.Frame3.Controls.Add(this.cboPhoneField);
			this.Frame3.Controls.Add(this.cboFaxField);
			this.Frame3.Controls.Add(this.cboPagerField);
			this.Frame3.Controls.Add(this.Label3);
			this.Frame3.Controls.Add(this.Label2);
			this.Frame3.Controls.Add(this.Label7);
			this.Frame3.Controls.Add(this.Label9);
			this.Frame3.Controls.Add(this.Label10);
			this.Frame3.FlatStyle = System.Windows.Forms.FlatStyle.System;
			resources.ApplyResources(this.Frame3, "Frame3");
			this.Frame3.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Frame3.Name = "Frame3";
			this.Frame3.TabStop = false;
			// 
			// cboEmailField
			// 
			this.cboEmailField.BackColor = System.Drawing.SystemColors.Window;
			this.cboEmailField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.cboEmailField, "cboEmailField");
			this.cboEmailField.ForeColor = System.Drawing.SystemColors.WindowText;
			this.cboEmailField.Name = "cboEmailField";
			// 
			// cboNameField
			// 
			this.cboNameField.BackColor = System.Drawing.SystemColors.Window;
			this.cboNameField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.cboNameField, "cboNameField");
			this.cboNameField.ForeColor = System.Drawing.SystemColors.WindowText;
			this.cboNameField.Name = "cboNameField";
			// 
			// cboPhoneField
			// 
			this.cboPhoneField.BackColor = System.Drawing.SystemColors.Window;
			this.cboPhoneField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.cboPhoneField, "cboPhoneField");
			this.cboPhoneField.ForeColor = System.Drawing.SystemColors.WindowText;
			this.cboPhoneField.Name = "cboPhoneField";
			// 
			// cboFaxField
			// 
			this.cboFaxField.BackColor = System.Drawing.SystemColors.Window;
			this.cboFaxField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.cboFaxField, "cboFaxField");
			this.cboFaxField.ForeColor = System.Drawing.SystemColors.WindowText;
			this.cboFaxField.Name = "cboFaxField";
			// 
			// cboPagerField
			// 
			this.cboPagerField.BackColor = System.Drawing.SystemColors.Window;
			this.cboPagerField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.cboPagerField, "cboPagerField");
			this.cboPagerField.ForeColor = System.Drawing.SystemColors.WindowText;
			this.cboPagerField.Name = "cboPagerField";
			// 
			// Label3
			// 
			this.Label3.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.Label3, "Label3");
			this.Label3.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Label3.Name = "Label3";
			// 
			// Label2
			// 
			this.Label2.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.Label2, "Label2");
			this.Label2.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Label2.Name = "Label2";
			// 
			// Label7
			// 
			this.Label7.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.Label7, "Label7");
			this.Label7.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Label7.Name = "Label7";
			// 
			// Label9
			// 
			this.Label9.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.Label9, "Label9");
			this.Label9.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Label9.Name = "Label9";
			// 
			// Label10
			// 
			this.Label10.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.Label10, "Label10");
			this.Label10.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Label10.Name = "Label10";
			// 
			// txtSecurityCode
			// 
			this.txtSecurityCode.AcceptsReturn = true;
			this.txtSecurityCode.BackColor = System.Drawing.SystemColors.Window;
			this.txtSecurityCode.Cursor = System.Windows.Forms.Cursors.IBeam;
			resources.ApplyResources(this.txtSecurityCode, "txtSecurityCode");
			this.txtSecurityCode.ForeColor = System.Drawing.SystemColors.WindowText;
			this.txtSecurityCode.Name = "txtSecurityCode";
			// 
			// txtMailBoxUserClass
			// 
			this.txtMailBoxUserClass.AcceptsReturn = true;
			this.txtMailBoxUserClass.BackColor = System.Drawing.SystemColors.Window;
			this.txtMailBoxUserClass.Cursor = System.Windows.Forms.Cursors.IBeam;
			resources.ApplyResources(this.txtMailBoxUserClass, "txtMailBoxUserClass");
			this.txtMailBoxUserClass.ForeColor = System.Drawing.SystemColors.WindowText;
			this.txtMailBoxUserClass.Name = "txtMailBoxUserClass";
			// 
			// txtPort
			// 
			this.txtPort.AcceptsReturn = true;
			this.txtPort.BackColor = System.Drawing.SystemColors.Window;
			this.txtPort.Cursor = System.Windows.Forms.Cursors.IBeam;
			resources.ApplyResources(this.txtPort, "txtPort");
			this.txtPort.ForeColor = System.Drawing.SystemColors.WindowText;
			this.txtPort.Name = "txtPort";
			// 
			// txtServer
			// 
			this.txtServer.AcceptsReturn = true;
			this.txtServer.BackColor = System.Drawing.SystemColors.Window;
			this.txtServer.Cursor = System.Windows.Forms.Cursors.IBeam;
			resources.ApplyResources(this.txtServer, "txtServer");
			this.txtServer.ForeColor = System.Drawing.SystemColors.WindowText;
			this.txtServer.Name = "txtServer";
			// 
			// btnCustomMDBPath
			// 
			this.btnCustomMDBPath.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.btnCustomMDBPath, "btnCustomMDBPath");
			this.btnCustomMDBPath.ForeColor = System.Drawing.SystemColors.ControlText;
			this.btnCustomMDBPath.Name = "btnCustomMDBPath";
			this.btnCustomMDBPath.UseVisualStyleBackColor = false;
			this.btnCustomMDBPath.Click += new System.EventHandler(this.btnCustomMDBPath_Click);
			// 
			// txtCustomMDBPath
			// 
			this.txtCustomMDBPath.AcceptsReturn = true;
			this.txtCustomMDBPath.BackColor = System.Drawing.SystemColors.Window;
			this.txtCustomMDBPath.Cursor = System.Windows.Forms.Cursors.IBeam;
			resources.ApplyResources(this.txtCustomMDBPath, "txtCustomMDBPath");
			this.txtCustomMDBPath.ForeColor = System.Drawing.SystemColors.WindowText;
			this.txtCustomMDBPath.Name = "txtCustomMDBPath";
			// 
			// txtSenderMailBox
			// 
			this.txtSenderMailBox.AcceptsReturn = true;
			this.txtSenderMailBox.BackColor = System.Drawing.SystemColors.Window;
			this.txtSenderMailBox.Cursor = System.Windows.Forms.Cursors.IBeam;
			resources.ApplyResources(this.txtSenderMailBox, "txtSenderMailBox");
			this.txtSenderMailBox.ForeColor = System.Drawing.SystemColors.WindowText;
			this.txtSenderMailBox.Name = "txtSenderMailBox";
			// 
			// txtListNumber
			// 
			this.txtListNumber.AcceptsReturn = true;
			this.txtListNumber.BackColor = System.Drawing.SystemColors.Window;
			this.txtListNumber.Cursor = System.Windows.Forms.Cursors.IBeam;
			resources.ApplyResources(this.txtListNumber, "txtListNumber");
			this.txtListNumber.ForeColor = System.Drawing.SystemColors.WindowText;
			this.txtListNumber.Name = "txtListNumber";
			// 
			// Label6
			// 
			this.Label6.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.Label6, "Label6");
			this.Label6.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Label6.Name = "Label6";
			// 
			// Label13
			// 
			this.Label13.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.Label13, "Label13");
			this.Label13.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Label13.Name = "Label13";
			// 
			// Label12
			// 
			this.Label12.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.Label12, "Label12");
			this.Label12.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Label12.Name = "Label12";
			// 
			// Label11
			// 
			this.Label11.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.Label11, "Label11");
			this.Label11.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Label11.Name = "Label11";
			// 
			// Label8
			// 
			this.Label8.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.Label8, "Label8");
			this.Label8.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Label8.Name = "Label8";
			// 
			// Label5
			// 
			this.Label5.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.Label5, "Label5");
			this.Label5.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Label5.Name = "Label5";
			// 
			// Label4
			// 
			this.Label4.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.Label4, "Label4");
			this.Label4.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Label4.Name = "Label4";
			// 
			// Frame1
			// 
			this.Frame1.BackColor = System.Drawing.SystemColors.Control;
			this.Frame1.Controls.Add(this.Picture1);
			this.Frame1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			resources.ApplyResources(this.Frame1, "Frame1");
			this.Frame1.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Frame1.Name = "Frame1";
			this.Frame1.TabStop = false;
			// 
			// Picture1
			// 
			this.Picture1.BackColor = System.Drawing.SystemColors.Control;
			this.Picture1.Controls.Add(this.cmbType);
			this.Picture1.Controls.Add(this.cmdAssociatedIDFld);
			this.Picture1.Controls.Add(this.optSelectMethodField);
			this.Picture1.Controls.Add(this.cmdDistance);
			this.Picture1.Controls.Add(this.txtPercentage);
			this.Picture1.Controls.Add(this.txtDistance);
			this.Picture1.Controls.Add(this.optSelectMethodBuffer);
			this.Picture1.Controls.Add(this.optSelectMethodConvex);
			this.Picture1.Controls.Add(this.Label14);
			resources.ApplyResources(this.Picture1, "Picture1");
			this.Picture1.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Picture1.Name = "Picture1";
			this.Picture1.TabStop = true;
			// 
			// cmbType
			// 
			this.cmbType.BackColor = System.Drawing.SystemColors.Window;
			this.cmbType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.cmbType, "cmbType");
			this.cmbType.ForeColor = System.Drawing.SystemColors.WindowText;
			this.cmbType.Name = "cmbType";
			// 
			// cmdAssociatedIDFld
			// 
			this.cmdAssociatedIDFld.BackColor = System.Drawing.SystemColors.Window;
			this.cmdAssociatedIDFld.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.cmdAssociatedIDFld, "cmdAssociatedIDFld");
			this.cmdAssociatedIDFld.ForeColor = System.Drawing.SystemColors.WindowText;
			this.cmdAssociatedIDFld.Name = "cmdAssociatedIDFld";
			// 
			// optSelectMethodField
			// 
			this.optSelectMethodField.BackColor = System.Drawing.SystemColors.Control;
			this.optSelectMethodField.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.optSelectMethodField, "optSelectMethodField");
			this.optSelectMethodField.Name = "optSelectMethodField";
			this.optSelectMethodField.TabStop = true;
			this.optSelectMethodField.Tag = 2;
			this.optSelectMethodField.UseVisualStyleBackColor = false;
			this.optSelectMethodField.CheckedChanged += new System.EventHandler(this.optSelectMethod_CheckedChanged);
			// 
			// cmdDistance
			// 
			this.cmdDistance.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.cmdDistance, "cmdDistance");
			this.cmdDistance.ForeColor = System.Drawing.SystemColors.ControlText;
			this.cmdDistance.Name = "cmdDistance";
			this.cmdDistance.UseVisualStyleBackColor = false;
			this.cmdDistance.Click += new System.EventHandler(this.cmdDistance_Click);
			// 
			// txtPercentage
			// 
			this.txtPercentage.AcceptsReturn = true;
			this.txtPercentage.BackColor = System.Drawing.SystemColors.Window;
			this.txtPercentage.Cursor = System.Windows.Forms.Cursors.IBeam;
			resources.ApplyResources(this.txtPercentage, "txtPercentage");
			this.txtPercentage.ForeColor = System.Drawing.SystemColors.WindowText;
			this.txtPercentage.Name = "txtPercentage";
			// 
			// txtDistance
			// 
			this.txtDistance.AcceptsReturn = true;
			this.txtDistance.BackColor = System.Drawing.SystemColors.Window;
			this.txtDistance.Cursor = System.Windows.Forms.Cursors.IBeam;
			resources.ApplyResources(this.txtDistance, "txtDistance");
			this.txtDistance.ForeColor = System.Drawing.SystemColors.WindowText;
			this.txtDistance.Name = "txtDistance";
			// 
			// optSelectMethodBuffer
			// 
			this.optSelectMethodBuffer.BackColor = System.Drawing.SystemColors.Control;
			this.optSelectMethodBuffer.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.optSelectMethodBuffer, "optSelectMethodBuffer");
			this.optSelectMethodBuffer.Name = "optSelectMethodBuffer";
			this.optSelectMethodBuffer.TabStop = true;
			this.optSelectMethodBuffer.Tag = 1;
			this.optSelectMethodBuffer.UseVisualStyleBackColor = false;
			this.optSelectMethodBuffer.CheckedChanged += new System.EventHandler(this.optSelectMethod_CheckedChanged);
			// 
			// optSelectMethodConvex
			// 
			this.optSelectMethodConvex.BackColor = System.Drawing.SystemColors.Control;
			this.optSelectMethodConvex.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.optSelectMethodConvex, "optSelectMethodConvex");
			this.optSelectMethodConvex.Name = "optSelectMethodConvex";
			this.optSelectMethodConvex.TabStop = true;
			this.optSelectMethodConvex.Tag = 0;
			this.optSelectMethodConvex.UseVisualStyleBackColor = false;
			this.optSelectMethodConvex.CheckedChanged += new System.EventHandler(this.optSelectMethod_CheckedChanged);
			// 
			// Label14
			// 
			this.Label14.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.Label14, "Label14");
			this.Label14.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Label14.Name = "Label14";
			// 
			// chkUseCityWatch
			// 
			this.chkUseCityWatch.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.chkUseCityWatch, "chkUseCityWatch");
			this.chkUseCityWatch.ForeColor = System.Drawing.SystemColors.ControlText;
			this.chkUseCityWatch.Name = "chkUseCityWatch";
			this.chkUseCityWatch.UseVisualStyleBackColor = false;
			this.chkUseCityWatch.CheckStateChanged += new System.EventHandler(this.chkUseCityWatch_CheckStateChanged);
			// 
			// cmdOK
			// 
			this.cmdOK.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.cmdOK, "cmdOK");
			this.cmdOK.ForeColor = System.Drawing.SystemColors.ControlText;
			this.cmdOK.Name = "cmdOK";
			this.cmdOK.UseVisualStyleBackColor = false;
			this.cmdOK.Click += new System.EventHandler(this.cmdOK_Click);
			// 
			// cmdCancel
			// 
			this.cmdCancel.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.cmdCancel, "cmdCancel");
			this.cmdCancel.ForeColor = System.Drawing.SystemColors.ControlText;
			this.cmdCancel.Name = "cmdCancel";
			this.cmdCancel.UseVisualStyleBackColor = false;
			this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
			// 
			// Label1
			// 
			this.Label1.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.Label1, "Label1");
			this.Label1.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Label1.Name = "Label1";
			// 
			// chkAutoZoom
			// 
			resources.ApplyResources(this.chkAutoZoom, "chkAutoZoom");
			this.chkAutoZoom.Name = "chkAutoZoom";
			this.chkAutoZoom.UseVisualStyleBackColor = true;
			// 
			// frmAddOnProtectorOption
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Controls.Add(this.chkAutoZoom);
			this.Controls.Add(this.cmbNotifyLayer);
			this.Controls.Add(this.txtLayer);
			this.Controls.Add(this.Frame2);
			this.Controls.Add(this.Frame1);
			this.Controls.Add(this.chkUseCityWatch);
			this.Controls.Add(this.cmdOK);
			this.Controls.Add(this.cmdCancel);
			this.Controls.Add(this.Label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmAddOnProtectorOption";
			this.ShowInTaskbar = false;
			this.Frame2.ResumeLayout(false);
			this.Frame2.PerformLayout();
			this.Picture2.ResumeLayout(false);
			this.Frame3.ResumeLayout(false);
			this.Frame1.ResumeLayout(false);
			this.Picture1.ResumeLayout(false);
			this.Picture1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

	}
}
