using System;
using System.Drawing;
using System.Windows.Forms;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.DataAccess;
using ZentaRio.HaServices;
using Microsoft.VisualBasic;

namespace ZentaRio.HaMapSrv
{
	internal class frmVCMNotification : System.Windows.Forms.Form
	{

		private static string m_sNotificationLayer = "";
		private static string m_sConnectionLayer = "";
		private static double m_rNotificationDistance = 1;
		public System.Windows.Forms.ToolTip ToolTip1;
		public System.Windows.Forms.TextBox txtDistance;
		public System.Windows.Forms.Button cmdDistance;
		public System.Windows.Forms.ComboBox cmbNotifyLayer;
		public System.Windows.Forms.Button cmdClose;
		public System.Windows.Forms.Button cmdNotify;
		public System.Windows.Forms.Label Label2;
		public System.Windows.Forms.Label Label1;

		#region "Windows Form Designer generated code "
		[System.Diagnostics.DebuggerNonUserCode()]
		public frmVCMNotification()
		{
			InitializeComponent();
		}

		//Form overrides dispose to clean up the component list.
		[System.Diagnostics.DebuggerNonUserCode()]
		protected override void Dispose(bool Disposing)
		{
			if (Disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(Disposing);
		}

		//Required by the Windows Form Designer
		private System.ComponentModel.IContainer components;
		public System.Windows.Forms.ComboBox cmbConnectionLayer;
		public System.Windows.Forms.Label label3;
		//NOTE: The following procedure is required by the Windows Form Designer
		//It can be modified using the Windows Form Designer.
		//Do not modify it using the code editor.
		[System.Diagnostics.DebuggerStepThrough()]private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmVCMNotification));
			this.ToolTip1 = new System.Windows.Forms.ToolTip(components);
			this.txtDistance = new System.Windows.Forms.TextBox();
			this.cmdDistance = new System.Windows.Forms.Button();
			this.cmbNotifyLayer = new System.Windows.Forms.ComboBox();
			this.cmdClose = new System.Windows.Forms.Button();
			this.cmdNotify = new System.Windows.Forms.Button();
			this.Label2 = new System.Windows.Forms.Label();
			this.Label1 = new System.Windows.Forms.Label();
			this.cmbConnectionLayer = new System.Windows.Forms.ComboBox();
			label3 = new System.Windows.Forms.Label();
			this.SuspendLayout();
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
			// cmdDistance
			// 
			this.cmdDistance.BackColor = System.Drawing.SystemColors.Control;
			this.cmdDistance.Cursor = System.Windows.Forms.Cursors.Default;
			resources.ApplyResources(this.cmdDistance, "cmdDistance");
			this.cmdDistance.ForeColor = System.Drawing.SystemColors.ControlText;
			this.cmdDistance.Name = "cmdDistance";
			this.cmdDistance.UseVisualStyleBackColor = false;
			this.cmdDistance.Click += new System.EventHandler(this.cmdDistance_Click);
			// 
			// cmbNotifyLayer
			// 
			this.cmbNotifyLayer.BackColor = System.Drawing.SystemColors.Window;
			this.cmbNotifyLayer.Cursor = System.Windows.Forms.Cursors.Default;
			this.cmbNotifyLayer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.cmbNotifyLayer, "cmbNotifyLayer");
			this.cmbNotifyLayer.ForeColor = System.Drawing.SystemColors.WindowText;
			this.cmbNotifyLayer.Name = "cmbNotifyLayer";
			// 
			// cmdClose
			// 
			this.cmdClose.BackColor = System.Drawing.SystemColors.Control;
			this.cmdClose.Cursor = System.Windows.Forms.Cursors.Default;
			resources.ApplyResources(this.cmdClose, "cmdClose");
			this.cmdClose.ForeColor = System.Drawing.SystemColors.ControlText;
			this.cmdClose.Name = "cmdClose";
			this.cmdClose.UseVisualStyleBackColor = false;
			this.cmdClose.Click += new System.EventHandler(this.cmdClose_Click);
			// 
			// cmdNotify
			// 
			this.cmdNotify.BackColor = System.Drawing.SystemColors.Control;
			this.cmdNotify.Cursor = System.Windows.Forms.Cursors.Default;
			resources.ApplyResources(this.cmdNotify, "cmdNotify");
			this.cmdNotify.ForeColor = System.Drawing.SystemColors.ControlText;
			this.cmdNotify.Name = "cmdNotify";
			this.cmdNotify.UseVisualStyleBackColor = false;
			this.cmdNotify.Click += new System.EventHandler(this.cmdNotify_Click);
			// 
			// Label2
			// 
			this.Label2.BackColor = System.Drawing.SystemColors.Control;
			this.Label2.Cursor = System.Windows.Forms.Cursors.Default;
			resources.ApplyResources(this.Label2, "Label2");
			this.Label2.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Label2.Name = "Label2";
			// 
			// Label1
			// 
			this.Label1.BackColor = System.Drawing.SystemColors.Control;
			this.Label1.Cursor = System.Windows.Forms.Cursors.Default;
			resources.ApplyResources(this.Label1, "Label1");
			this.Label1.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Label1.Name = "Label1";
			// 
			// cmbConnectionLayer
			// 
			this.cmbConnectionLayer.BackColor = System.Drawing.SystemColors.Window;
			this.cmbConnectionLayer.Cursor = System.Windows.Forms.Cursors.Default;
			this.cmbConnectionLayer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.cmbConnectionLayer, "cmbConnectionLayer");
			this.cmbConnectionLayer.ForeColor = System.Drawing.SystemColors.WindowText;
			this.cmbConnectionLayer.Name = "cmbConnectionLayer";
			// 
			// label3
			// 
			this.label3.BackColor = System.Drawing.SystemColors.Control;
			this.label3.Cursor = System.Windows.Forms.Cursors.Default;
			resources.ApplyResources(this.label3, "label3");
			this.label3.ForeColor = System.Drawing.SystemColors.ControlText;
			this.label3.Name = "label3";
			// 
			// frmVCMNotification
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Controls.Add(this.cmbConnectionLayer);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.txtDistance);
			this.Controls.Add(this.cmdDistance);
			this.Controls.Add(this.cmbNotifyLayer);
			this.Controls.Add(this.cmdClose);
			this.Controls.Add(this.cmdNotify);
			this.Controls.Add(this.Label2);
			this.Controls.Add(this.Label1);
			this.Cursor = System.Windows.Forms.Cursors.Default;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmVCMNotification";
			this.ShowInTaskbar = false;
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.frmNotification_KeyUp);
			this.Resize += new System.EventHandler(this.frmNotification_Resize);

			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		public async System.Threading.Tasks.Task<bool> Init()
		{
			bool functionReturnValue = false;
			functionReturnValue = await InitControls();
			if (functionReturnValue)
			{
				functionReturnValue = ReadData();
			}
			return functionReturnValue;
		}

		public async System.Threading.Tasks.Task<bool> InitControls()
		{
			cmbNotifyLayer.Items.Clear();
			cmbNotifyLayer.Items.Add("<Select a notification layer>");

			await PopulateBackLyrCombo(cmbNotifyLayer, -1, false);

			cmbConnectionLayer.Items.Add("<Select a line layer>");
			await CHaCommonMapUtl.PopulateBackLyrCombo(cmbConnectionLayer, ArcGIS.Core.CIM.esriGeometryType.esriGeometryPolyline, false, false);

			txtDistance.Text = "500";
			return true;
		}

		public bool ReadData()
		{
			Obvebex.HaTools.CHaControl oCO = new Obvebex.HaTools.CHaControl();

			oCO.SelectComboItem(cmbNotifyLayer, m_sNotificationLayer);
			oCO.SelectComboItem(cmbConnectionLayer, m_sConnectionLayer);
			txtDistance.Text = m_rNotificationDistance.ToString();

			return true;
		}

		public bool SaveData()
		{
			Obvebex.HaTools.CHaStrHandle oStr = new Obvebex.HaTools.CHaStrHandle();

			m_sNotificationLayer = cmbNotifyLayer.Text;
			m_sConnectionLayer = cmbConnectionLayer.Text;
			m_rNotificationDistance = oStr.Str2Dbl(txtDistance.Text);

			return true;
		}

		private async System.Threading.Tasks.Task PopulateBackLyrCombo(System.Windows.Forms.ComboBox oCmbo, int nShapeType, bool bOnlyLayerName)
		{
			var pMap = CHaMapSrv.Instance.GetAoFocusMap();
			if (pMap == null) return;
			int nLyrCount = 0;
			nLyrCount = pMap.Layers.Count;
			if (nLyrCount < 1) return;

			string sMapPath = "";
			sMapPath = CHaPrjSrv.GetPrjDBPath();
			if (sMapPath.Length < 1) return;
			if (new Obvebex.HaTools.CHaWinAPI().FileExists(sMapPath + "\\Map\\Map.gdb"))
			{
				sMapPath = Strings.UCase(sMapPath + "\\Map\\Map.gdb");
			}
			else
			{
				sMapPath = Strings.UCase(sMapPath + "\\Map\\Map.mdb");
			}

			int i = 0;
			string sLyrName = "";
			for (i = 0; i <= nLyrCount - 1; i++)
			{
				var pLayer = pMap.Layers[i];
				if (pLayer == null) continue;
				if (pLayer is ArcGIS.Desktop.Mapping.FeatureLayer)
				{
					var pFeatureLayer = (ArcGIS.Desktop.Mapping.FeatureLayer)pLayer;

					var pFCls = await CHaLayerSrv.GetFeatureClass(pFeatureLayer);
					if (pFCls != null)
					{
						var pFCIn = await CHaLayerSrv.GetFeatureClassDefinition(pFCls);
						if (nShapeType > 0)
						{
							if ((int)pFCIn.GetShapeType() == nShapeType && sMapPath != CHaModelSrv.Instance.GetFeatureLayerFilePath(pFeatureLayer).ToUpper())
							{
								if (bOnlyLayerName)
								{
									sLyrName = pFeatureLayer.Name;
								}
								else
								{
									sLyrName = await CHaModelSrv.Instance.GetFeatureLayerFileName(pFeatureLayer);
								}
								if (sLyrName.Length > 0)
								{
									oCmbo.Items.Add(sLyrName);
								}
							}
						}
						else
						{
							if (sMapPath != CHaModelSrv.Instance.GetFeatureLayerFilePath(pFeatureLayer).ToUpper())
							{
								if (bOnlyLayerName)
								{
									sLyrName = pFeatureLayer.Name;
								}
								else
								{
									sLyrName = await CHaModelSrv.Instance.GetFeatureLayerFileName(pFeatureLayer);
								}
								if (sLyrName.Length > 0)
								{
									oCmbo.Items.Add(sLyrName);
								}
							}
						}
					}
				}
			}

			if (oCmbo.Items.Count > 0)
			{
				oCmbo.SelectedIndex = 0;
			}
		}

		public void cmdClose_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			if (SaveData())
			{
				Close();
			}
		}

		public void cmdDistance_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			ArcGIS.Core.Geometry.Geometry pSelGeo = null;
			double rDist = 0;
			Obvebex.HaTools.CHaWinAPI oAPI = new Obvebex.HaTools.CHaWinAPI();
			try
			{
				CMsgSrv.SysMsg(Properties.Resources.STR_PLEASE_SPECIFY_THE_DISTANCE_BY, CHaMsgInfo.MsgType.Abort, CHaMsgInfo.MsgPlace.WinFormed, MsgBoxStyle.ApplicationModal, false, true);

				pSelGeo = CHaMapSelection.GetHotSelectObject(Obvebex.Common.GlobalEnum.HotSelMode.valtype_SelPoint, Handle);

				if (pSelGeo != null)
				{
					if (pSelGeo.IsEmpty == false)
					{
						rDist = (pSelGeo.Extent.Width + pSelGeo.Extent.Height) / 2;
						txtDistance.Text = rDist.ToString();
					}
				}
			}
			catch (Exception ex)
			{
				CMsgSrv.SysMsg(ex.ToString(), CHaMsgInfo.MsgType.Abort, CHaMsgInfo.MsgPlace.WinFormed, MsgBoxStyle.ApplicationModal, false, true);
				oAPI.EnableAWindow(Handle, true);
			}
		}

		public async void cmdNotify_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			ArcGIS.Desktop.Mapping.FeatureLayer pFeatureLayer = null;
			ArcGIS.Core.Geometry.Geometry pSelGeo = null;
			if (!SaveData())
			{
				return;
			}
			string sLayer = "";
			Obvebex.HaTools.CHaStrHandle oStr = new Obvebex.HaTools.CHaStrHandle();
			ArcGIS.Core.Data.RowCursor pFeatureCursor = null;
			try
			{
				sLayer = cmbNotifyLayer.Text.Trim();
				if (sLayer.Length < 1 || cmbNotifyLayer.SelectedIndex == 0)
				{
					CMsgSrv.SysMsg(Properties.Resources.STR_PLEASE_SELECT_NOTIFICATION_LAYER, CHaMsgInfo.MsgType.Warning, CHaMsgInfo.MsgPlace.LogFile | CHaMsgInfo.MsgPlace.WinFormed, MsgBoxStyle.ApplicationModal, false, true);
					return;
				}

				var pMap = CHaMapSrv.Instance.GetAoFocusMap();
				if (pMap == null) return;
				var pLayer = await CHaLayerSrv.GetMapLayerByName(pMap, sLayer, ArcGIS.Core.CIM.esriGeometryType.esriGeometryNull);
				if (pLayer == null)
				{
					CMsgSrv.SysMsg(Properties.Resources.STR_COULD_NOT_FIND_LAYER1 + sLayer + "'", CHaMsgInfo.MsgType.Warning, CHaMsgInfo.MsgPlace.LogFile | CHaMsgInfo.MsgPlace.WinFormed, MsgBoxStyle.ApplicationModal, false, true);
					return;
				}

				if (!(pLayer is ArcGIS.Desktop.Mapping.FeatureLayer))
				{
					CMsgSrv.SysMsg(Properties.Resources.STR_COULD_NOT_NOTIFY_ON_LAYER + sLayer + "'", CHaMsgInfo.MsgType.Warning, CHaMsgInfo.MsgPlace.LogFile | CHaMsgInfo.MsgPlace.WinFormed, MsgBoxStyle.ApplicationModal, false, true);
					return;
				}
				pFeatureLayer = (ArcGIS.Desktop.Mapping.FeatureLayer)pLayer;

				CHaMapSrv.Instance.AoApp.SetMouseCursor(2);

				pSelGeo = await GetNotifyBuffer(pMap, m_rNotificationDistance);
				if (m_sConnectionLayer.Length > 0 && cmbConnectionLayer.SelectedIndex > 0)
				{
					pSelGeo = await GetConnectionBuffer(pMap, pSelGeo, m_rNotificationDistance);
				}

				if (pSelGeo == null)
				{
					CMsgSrv.SysMsg(Properties.Resources.STR_UNABLE_TO_FIND_ANY_ENTRY_TO_NOTIFY, CHaMsgInfo.MsgType.Warning, CHaMsgInfo.MsgPlace.LogFile | CHaMsgInfo.MsgPlace.WinFormed, MsgBoxStyle.ApplicationModal, false, true);
					return;
				}
				await CHaMapSrv.Instance.AddEventGeometry(pSelGeo);

				await ArcGIS.Desktop.Framework.Threading.Tasks.QueuedTask.Run(async () =>
				{
					var pFeatureClass = await CHaLayerSrv.GetFeatureClass(pFeatureLayer);
					var pSpatialFilter = new ArcGIS.Core.Data.SpatialQueryFilter();
					pSpatialFilter.FilterGeometry = pSelGeo;
					pSpatialFilter.SpatialRelationship = ArcGIS.Core.Data.SpatialRelationship.Intersects;
					pFeatureLayer.GetSelection().Select(pSpatialFilter, ArcGIS.Core.Data.SelectionOption.OnlyOne);
					pFeatureCursor = pFeatureClass.Search(pSpatialFilter, false);
				});
				if (pFeatureCursor == null)
				{
					CMsgSrv.SysMsg(Properties.Resources.STR_UNABLE_TO_FIND_ANY_CUSTOMER_TO_NOTIFY, CHaMsgInfo.MsgType.Warning, CHaMsgInfo.MsgPlace.LogFile | CHaMsgInfo.MsgPlace.WinFormed, MsgBoxStyle.ApplicationModal, false, true);
					return;
				}

				var frm = new frmVCMAffectedCustomer();
				if (await frm.Init(pFeatureCursor))
				{
					frm.ShowDialog(CHaMapSrv.Instance.GetAttrBrowserForm());
				}
				return;
			}
			catch (Exception ex)
			{
				CMsgSrv.SysMsg(ex.ToString(), CHaMsgInfo.MsgType.Abort, CHaMsgInfo.MsgPlace.WinFormed, MsgBoxStyle.ApplicationModal, false, true);
				return;
			}
			finally
			{
				pFeatureCursor?.Dispose();
            }
		}

		private async System.Threading.Tasks.Task<ArcGIS.Core.Geometry.Geometry> GetNotifyBuffer(ArcGIS.Desktop.Mapping.Map pMap, double rDistance)
		{
			ArcGIS.Core.Geometry.Geometry returnValue = null;

			string sPrjKey = CHaPrjSrv.GetPrjKey();
			Obvebex.HaTools.CHaWinAPI oAPI = new Obvebex.HaTools.CHaWinAPI();
			Obvebex.HaTools.CHaStrHandle oStr = new Obvebex.HaTools.CHaStrHandle();
			ArcGIS.Core.Data.RowCursor pFeatureCursor = null;
			ArcGIS.Core.Data.RowCursor pGISFeatureCursor = null;
			Obvebex.DataAccess.XDBTable oTable = null;
			try
			{
				string sPath = CHaXDBSrv.Instance.GetTablePath(Convert.ToInt32(ViewCurveEnum.TableType.valtype_VCMCustomer));
				oTable = CHaXDBSrv.Instance.OpenTable(sPath, -999, -999);
				if (oTable == null)
				{
					return returnValue;
				}

				ArcGIS.Core.Geometry.Polygon pBufferPoly = null;
                var pFeatureClass = await CHaModelSrv.Instance.GetFeatureClassByElmType(pMap, (int)ViewCurveEnum.ModelElmType.valtype_VCMCustomer);
				var pGeoList = new System.Collections.Generic.List<ArcGIS.Core.Geometry.Geometry>();
				await ArcGIS.Desktop.Framework.Threading.Tasks.QueuedTask.Run(() =>
				{
					pFeatureCursor = pFeatureClass.Search(null, false);
					pFeatureCursor.MoveNext();
					var pFeature = (ArcGIS.Core.Data.Feature)pFeatureCursor.Current;
					while (pFeature != null)
					{
						string sID = (string)pFeature[2];
						if (oTable.RecSeek(sID, 1))
						{
							var pGeo = pFeature.GetShape();
							if (pGeo != null)
							{
								pGeoList.Add(pGeo);
							}
						}
						pFeatureCursor.MoveNext();
						pFeature = (ArcGIS.Core.Data.Feature)pFeatureCursor.Current;
					}
					pFeatureCursor?.Dispose();
					pFeatureCursor = null;
				});
			
				if (oAPI.FileExists(CHaPrjSrv.GetPrjDBPath() + "\\Module\\VCM\\VCMPIPE.SHP") == false)
				{
					CMsgSrv.SysMsg("VCM Pipe layer does not exists: " + CHaPrjSrv.GetPrjDBPath() + "\\Module\\VCM\\VCMPIPE.SHP", CHaMsgInfo.MsgType.Warning, CHaMsgInfo.MsgPlace.LogFile | CHaMsgInfo.MsgPlace.WinFormed, MsgBoxStyle.ApplicationModal, false, true);
					return returnValue;
				}
				var pGISFeatureClass = (ArcGIS.Core.Data.FeatureClass)await CHaCommonMapUtl.GetITable(CHaPrjSrv.GetPrjDBPath() + "\\Module\\VCM", "VCMPIPE", "Shapefile Feature Class");
				if (pGISFeatureClass == null)
				{
					CMsgSrv.SysMsg(Properties.Resources.STR_COULD_NOT_ACCESS + CHaPrjSrv.GetPrjDBPath() + "\\Module\\VCM\\VCMPIPE.SHP", CHaMsgInfo.MsgType.Warning, CHaMsgInfo.MsgPlace.LogFile | CHaMsgInfo.MsgPlace.WinFormed, MsgBoxStyle.ApplicationModal, false, true);
					return returnValue;
				}

				var oFld = new Obvebex.DataAccess.HnField();
				string sIDFld = "SP_P_ID";
				if (oTable.RecTop(1))
				{
					await ArcGIS.Desktop.Framework.Threading.Tasks.QueuedTask.Run(async () =>
					{
						do
						{
							if (oTable.FetchField(2, oFld, false))
							{
								int nElmType = Convert.ToInt32(oFld.Value);
								if (nElmType > 0)
								{
									oTable.FetchField(1, oFld, false);
									string sID = Obvebex.HaTools.CHaStrHandle.StrTrim(oFld.Value);

									pGISFeatureCursor = await CHaMapSelection.SearchFeatures(pGISFeatureClass, sIDFld + "='" + (sID ?? "").Replace("'", "''") + "'");
									if (pGISFeatureCursor != null)
									{
										pGISFeatureCursor.MoveNext();
										var pFeature = (ArcGIS.Core.Data.Feature)pGISFeatureCursor.Current;
										if (pFeature != null)
										{
											var pGeo = pFeature.GetShape();
											if (pGeo != null)
											{
												pGeoList.Add(pGeo);
											}
										}
										pGISFeatureCursor?.Dispose();
										pGISFeatureCursor = null;
									}
								}
							}
						} while (oTable.RecSkip(1, 1));
					});
				}
				
				if (pGeoList.Count > 0)
				{
					await ArcGIS.Desktop.Framework.Threading.Tasks.QueuedTask.Run(() =>
					{
						pBufferPoly = (ArcGIS.Core.Geometry.Polygon)ArcGIS.Core.Geometry.GeometryEngine.Instance.Buffer(pGeoList, rDistance);
					});
				}
				return pBufferPoly;
			}
			catch (Exception ex)
			{
				CMsgSrv.SysMsg("Get Notification Buffer: " + ex.ToString(), CHaMsgInfo.MsgType.Abort, CHaMsgInfo.MsgPlace.WinFormed, MsgBoxStyle.ApplicationModal, false, true);
			}
			finally
			{
				pFeatureCursor?.Dispose();
				pGISFeatureCursor?.Dispose();
				if (oTable != null)
				{
					oTable.Reset();
				}
			}
			return returnValue;
		}

		private async System.Threading.Tasks.Task<ArcGIS.Core.Geometry.Geometry> GetConnectionBuffer(ArcGIS.Desktop.Mapping.Map pMap, ArcGIS.Core.Geometry.Geometry pSelGeo, double rDistance)
		{
            ArcGIS.Core.Geometry.Geometry returnValue = null;

			if (rDistance == 0)
			{
				rDistance = 1;
			}
			string sPrjKey = CHaPrjSrv.GetPrjKey();
			Obvebex.HaTools.CHaWinAPI oAPI = new Obvebex.HaTools.CHaWinAPI();
			Obvebex.HaTools.CHaStrHandle oStr = new Obvebex.HaTools.CHaStrHandle();
			ArcGIS.Core.Data.RowCursor pFeatureCursor = null;
			try
			{
				ArcGIS.Desktop.Mapping.FeatureLayer pFeatureLayer = null;

				var pLayer = await CHaLayerSrv.GetMapLayerByName(pMap, m_sConnectionLayer, ArcGIS.Core.CIM.esriGeometryType.esriGeometryNull);
				if (pLayer == null)
				{
					CMsgSrv.SysMsg(Properties.Resources.STR_COULD_NOT_FIND_LAYER1 + m_sConnectionLayer + "'", CHaMsgInfo.MsgType.Warning, CHaMsgInfo.MsgPlace.LogFile | CHaMsgInfo.MsgPlace.WinFormed, MsgBoxStyle.ApplicationModal, false, true);
					return default;
				}
				else
				{
					if (!(pLayer is ArcGIS.Desktop.Mapping.FeatureLayer))
					{
						CMsgSrv.SysMsg(Properties.Resources.STR_COULD_NOT_NOTIFY_ON_LAYER + m_sConnectionLayer + "'", CHaMsgInfo.MsgType.Warning, CHaMsgInfo.MsgPlace.LogFile | CHaMsgInfo.MsgPlace.WinFormed, MsgBoxStyle.ApplicationModal, false, true);
						return default;
					}
					pFeatureLayer = (ArcGIS.Desktop.Mapping.FeatureLayer)pLayer;
				}

				var pSpatialFilter = new ArcGIS.Core.Data.SpatialQueryFilter();
				pSpatialFilter.FilterGeometry = pSelGeo;
				pSpatialFilter.SpatialRelationship = ArcGIS.Core.Data.SpatialRelationship.Intersects;
				var pFeatureClass = await CHaLayerSrv.GetFeatureClass(pFeatureLayer);
				pFeatureCursor = pFeatureClass.Search(pSpatialFilter, false);
				if (pFeatureCursor == null)
				{
					CMsgSrv.SysMsg(Properties.Resources.STR_UNABLE_TO_FIND_ANY_CONNECTION_TO, CHaMsgInfo.MsgType.Warning, CHaMsgInfo.MsgPlace.LogFile | CHaMsgInfo.MsgPlace.WinFormed, MsgBoxStyle.ApplicationModal, false, true);
					return default;
				}
				ArcGIS.Core.Geometry.Polygon pBufferPoly = null;
				pFeatureCursor.MoveNext();
				var pFeature = (ArcGIS.Core.Data.Feature)pFeatureCursor.Current;

				ArcGIS.Core.Geometry.Geometry pConGeo = null;
				System.Collections.Generic.List<ArcGIS.Core.Geometry.Geometry> pGeoList = new System.Collections.Generic.List<ArcGIS.Core.Geometry.Geometry>();
				while (pFeature != null)
				{
					pConGeo = pFeature.GetShape();
					if (pConGeo != null)
                    {
						pGeoList.Add(pConGeo);
                    }
					pFeatureCursor.MoveNext();
					pFeature = (ArcGIS.Core.Data.Feature)pFeatureCursor.Current;
				}
				pFeatureCursor?.Dispose();
				pFeatureCursor = null;
				if (pGeoList.Count > 0)
				{
					pBufferPoly = (ArcGIS.Core.Geometry.Polygon)ArcGIS.Core.Geometry.GeometryEngine.Instance.Buffer(pGeoList, rDistance);
				}
				return pBufferPoly;
			}
			catch (Exception ex)
			{
				CMsgSrv.SysMsg("Get Connection Buffer: " + ex.ToString(), CHaMsgInfo.MsgType.Abort, CHaMsgInfo.MsgPlace.WinFormed, MsgBoxStyle.ApplicationModal, false, true);
			}
			finally
			{
				pFeatureCursor?.Dispose();
			}
			return returnValue;
		}

		public void frmNotification_KeyUp(System.Object eventSender, System.Windows.Forms.KeyEventArgs eventArgs)
		{
		}

		private void frmNotification_Resize(object sender, System.EventArgs e)
		{
			cmbNotifyLayer.Width = ClientSize.Width - cmbNotifyLayer.Left - 2 * Margin.Right;
		}

	}
}
