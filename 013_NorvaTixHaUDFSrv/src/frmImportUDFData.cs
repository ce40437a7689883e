/*
 * Imports attribute data from an ArcGIS table or feature class into a pair of UDF and ISP database
 * tables for hydrants, valves or pipes, and in add-new mode also creates matching features in the
 * asset's UDF map layer. Init sets the asset type, and the Load handler fills lstFieldMapping with
 * "table->field" entries read from blank records of the two tables. cmdChooseFile opens the source
 * and fills the ID combo and the source field list. The Add, Auto Map, Remove and Clear buttons
 * move field names between lstGISFields and the second column of the mapping list, so a field in
 * use leaves the list. cmdImport turns the mapping into two parallel lists and walks the source
 * rows on the ArcGIS worker thread. It hands each row to UpdateGIS2DB, which routes values by
 * table prefix through SetDBFieldValue and writes the records.
 */
using ArcGIS.Core.Data;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Catalog;
using ArcGIS.Desktop.Core;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.DataAccess;
using Obvebex.HaTools;
using ZentaRio.HaMapSrv;
using NorvaTix.HaGUI;
using NorvaTix.HaUDFSrv.Properties;
using Microsoft.VisualBasic;
using System;
using System.Collections.Generic;
using System.Linq;
using static NorvaTix.HaUDFSrv.mdlHaUDFSrv;

namespace NorvaTix.HaUDFSrv
{
	internal class frmImportUDFData : System.Windows.Forms.Form
	{
		/// <summary>
		/// Asset type as an int from CHaUDFDBSrv.AssetType, set by Init. InitControls, the Load
		/// handler and cmdImport each switch on it, and a value outside the three cases leaves the
		/// caption suffix, the table choice and the target layer unset.
		/// </summary>
		int m_nDataType;
		/// <summary>
		/// Source chosen in cmdChooseFile. The field lists and the import loops read from it, and
		/// cmdImport does nothing while it is null.
		/// </summary>
		Table m_pTable = null;
		/// <summary>
		/// True when the chosen catalog item's Type contains "Table"; otherwise cmdImport casts
		/// m_pTable to FeatureClass to reach the shapes.
		/// </summary>
		bool m_bIsTable = false;

		public System.Windows.Forms.ToolTip ToolTip1;
		public System.Windows.Forms.RadioButton optUpdateModeAddNew;
		public System.Windows.Forms.RadioButton optUpdateModeUpdateExisting;
		public System.Windows.Forms.CheckBox chkUniqueIDs;
		public System.Windows.Forms.Panel Picture1;
		public System.Windows.Forms.GroupBox Frame1;
		public System.Windows.Forms.ListView lstFieldMapping;
		public System.Windows.Forms.Button cmdChooseFile;
		public System.Windows.Forms.Button cmdImport;
		public System.Windows.Forms.Button cmdClose;
		public System.Windows.Forms.ComboBox cmbGISIDField;
		public System.Windows.Forms.Button cmdRemove;
		public System.Windows.Forms.Button cmdClear;
		public System.Windows.Forms.ListBox lstGISFields;
		public System.Windows.Forms.Button cmdAdd;
		public System.Windows.Forms.Button cmdAutoMap;
		public System.Windows.Forms.Label lblPath;
		public System.Windows.Forms.Label lblDataSource;
		public System.Windows.Forms.Label Label3;
		public System.Windows.Forms.Label Label2;
		public System.Windows.Forms.Label Label5;
		public System.Windows.Forms.Label Label6;
		public System.Windows.Forms.Label Label1;
		private System.ComponentModel.IContainer components;

		public frmImportUDFData()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool Disposing)
		{
			if (Disposing && components != null)
				components.Dispose();
			base.Dispose(Disposing);
		}

		/// <summary>
		/// Stores the asset type and prepares the controls, returning false when InitControls
		/// cannot get the UDF info. The Load handler reads m_nDataType, so this needs to run before
		/// the form is first shown.
		/// </summary>
		public bool Init(int nDataType)
		{
			bool functionReturnValue = false;
			m_nDataType = nDataType;
			bool bOk = InitData();
			if (bOk)
				bOk = InitControls();
			functionReturnValue = bOk;
			return functionReturnValue;
		}

		bool InitData()
		{
			bool functionReturnValue = true;
			return functionReturnValue;
		}

		/// <summary>
		/// Builds the caption from the asset type and picks the default update mode. For hydrants
		/// with m_bJunctionHydrant set, adding new records is disabled and update mode is forced;
		/// every other listed case defaults to add-new.
		/// </summary>
		bool InitControls()
		{
			bool functionReturnValue = false;
			functionReturnValue = false;
			CHaUDFInfo oUDFInfo = mdlHaUDFSrv.GetUDFInfo();
			if (oUDFInfo == null)
				return functionReturnValue;
			Text = "Import UDF Data - ";
			optUpdateModeAddNew.Enabled = true;
			switch (m_nDataType)
            {
				case (int)CHaUDFDBSrv.AssetType.TypeHydrant:
					Text += "Hydrant";
					if (oUDFInfo.m_bJunctionHydrant)
					{
						optUpdateModeAddNew.Enabled = false;
						optUpdateModeUpdateExisting.Checked = true;
					}
					else
					{
						optUpdateModeAddNew.Checked = true;
					}
					break;
				case (int)CHaUDFDBSrv.AssetType.TypeValve:
					Text += "Valve";
					optUpdateModeAddNew.Checked = true;
					break;
				case (int)CHaUDFDBSrv.AssetType.TypePipe:
					Text += "Pipe";
					optUpdateModeAddNew.Checked = true;
					break;
			}
			functionReturnValue = true;
			return functionReturnValue;
		}

		bool ReadData()
		{
			bool functionReturnValue = true;
			return functionReturnValue;
		}

		/// <summary>
		/// Maps the selected source field onto the first selected mapping row. It does nothing when
		/// either list is empty or has no selection.
		/// </summary>
		public void cmdAdd_Click(object eventSender, EventArgs eventArgs)
		{
			if (lstGISFields.Items.Count < 1)
				return;
			if (lstGISFields.SelectedIndex < 0)
				return;
			if (lstFieldMapping.Items.Count < 1)
				return;
			if (lstFieldMapping.SelectedItems.Count == 0)
				return;
			AddFieldMapping(lstGISFields.SelectedItem.ToString(), lstFieldMapping.SelectedItems[0]);
		}

		/// <summary>
		/// Pairs each mapping row with the source field whose name equals the text after "&gt;",
		/// ignoring case. For example, "UDFHydr-&gt;FLOW" takes a source field named "Flow".
		/// </summary>
		public void cmdAutoMap_Click(object eventSender, EventArgs eventArgs)
		{
			int nGISCount = lstGISFields.Items.Count;
			if (nGISCount < 1)
				return;
			int nMapCount = lstFieldMapping.Items.Count;
			if (nMapCount < 1)
				return;
			string sField = "";
			CHaStrHandle oStrHandle = new CHaStrHandle();
			for (int i = 0; i < nMapCount; i++)
			{
				sField = lstFieldMapping.Items[i].Text;
				sField = oStrHandle.AfterFirstToken(sField, ">");
				for (int j = 0; j <= nGISCount - 1; j++)
				{
					if (lstGISFields.Items[j].ToString().ToUpper() == sField.ToUpper())
					{
						AddFieldMapping(lstGISFields.Items[j].ToString(), lstFieldMapping.Items[i]);
						// AddFieldMapping removes the matched field from lstGISFields, so the
						// inner loop bound shrinks with it.
						nGISCount--;
						break;
					}
				}
			}
		}

		/// <summary>
		/// Lets the user pick one item through the ArcGIS Pro item dialog, shows its name and path,
		/// opens it into m_pTable and rebuilds the source field lists. Any exception is reported
		/// through CMsgSrv instead of escaping the async void handler.
		/// </summary>
		public async void cmdChooseFile_Click(object eventSender, EventArgs eventArgs)
		{
			try
			{
				if (CHaMapSrv.Instance.AoApp == null)
					return;
				OpenItemDialog dlg = new OpenItemDialog() { MultiSelect = false };
				dlg.Filter = "tables_all";
				dlg.ShowDialog();
				IList<Item> items = dlg.Items;
				if (items == null) return;
				List<Item> selectedItems = items.ToList();
				if (selectedItems.Count < 1)
					return;
				Item oItem = selectedItems[0];
				if (oItem == null)
					return;
				CHaStrHandle oStrHandle = new CHaStrHandle();
				string sCat = oItem.Type;
				object setLblDataSource = oItem.Name;
				((System.Windows.Forms.Control)lblDataSource).Text = (string)setLblDataSource;
				object setLblPath = oItem.Path;
				((System.Windows.Forms.Control)lblPath).Text = (string)setLblPath;
				string sTab = oItem.Name;
				string sPath = ((System.Windows.Forms.Control)lblPath).Text;
				m_pTable = await CHaCommonMapUtl.GetITable(sPath, sTab, sCat, false);
				// The item type decides how cmdImport reads the source: as plain table rows, or as
				// features with shapes.
				m_bIsTable = sCat.Contains("Table");
				ResetGISFields();
				return;
			}
			catch (Exception ex)
			{
				CMsgSrv.SysMsg(string.Concat("Add Data: " + ex.ToString()), CHaMsgInfo.MsgType.MES_ERR, CHaMsgInfo.MsgPlace.MSG_VBA, MsgBoxStyle.ApplicationModal, false, true, "");
			}
		}

		/// <summary>
		/// Refills the ID combo with every field except SHAPE, compared upper-cased. It reselects
		/// the previously chosen ID field by name when that field still exists, then rebuilds
		/// lstGISFields and undoes all mappings.
		/// </summary>
		async void ResetGISFields()
		{
			string sIDFld = "";
			if (m_pTable == null)
				return;
			sIDFld = ((System.Windows.Forms.ListControl)cmbGISIDField).Text;
			int i = 0;
			IReadOnlyList<Field> fields = await CHaLayerSrv.GetFields(m_pTable);
			cmbGISIDField.Items.Clear();
			for (i = 0; i <= fields.Count - 1; i++)
			{
				Field oFld = fields[i];
				if (Strings.UCase(oFld.Name) != "SHAPE")
				{
					cmbGISIDField.Items.Add(oFld.Name);
				}
			}
			new CHaControl().SelectComboItem(cmbGISIDField, sIDFld);
			ResetGISFieldsEx();
			cmdClear_Click(cmdClear, new EventArgs());
		}

		/// <summary>
		/// Rebuilds lstGISFields from the source fields, again skipping SHAPE. It restores the
		/// earlier selection by name or falls back to the first item.
		/// </summary>
		async void ResetGISFieldsEx()
		{
			string sSelectItem = "";
			if (((System.Windows.Forms.ListControl)lstGISFields).SelectedIndex > -1)
				sSelectItem = lstGISFields.SelectedItem.ToString();
			lstGISFields.Items.Clear();

			int i = 0;
			IReadOnlyList<Field> fields = await CHaLayerSrv.GetFields(m_pTable);
			for (i = 0; i <= fields.Count - 1; i++)
			{
				Field oFld = fields[i];
				if (Strings.UCase(oFld.Name) != "SHAPE")
				{
					lstGISFields.Items.Add(oFld.Name);
				}
			}
			short nItem = LocateGISField(sSelectItem);
			if (nItem > -1)
			{
				lstGISFields.SetSelected(nItem, true);
			}
			else
			{
				lstGISFields.SetSelected(0, true);
			}
		}

		/// <summary>
		/// Removes sItem from lstGISFields while keeping the selection near where it was. With A,
		/// B, C and B selected (index 1), removing B leaves C selected at index 1; if C is selected
		/// and removed, index 2 is past the end and the selection moves up to B.
		/// </summary>
		void DeleteGISField(ref string sItem)
		{
			short nIndex;
			int nCurIndex = ((System.Windows.Forms.ListControl)lstGISFields).SelectedIndex;
			nIndex = LocateGISField(sItem);
			if (nIndex > -1)
				lstGISFields.Items.RemoveAt(nIndex);
			if (lstGISFields.Items.Count < 1)
				return;
			if (nCurIndex >= lstGISFields.Items.Count)
				nCurIndex--;
			if (nCurIndex < 0)
				nCurIndex = 0;
			lstGISFields.SetSelected(nCurIndex, true);
		}

		/// <summary>
		/// Searches lstGISFields from the top for an exact, case-sensitive match and returns its
		/// index, or -1 when the name is absent.
		/// </summary>
		short LocateGISField(string sItem)
		{
			short functionReturnValue = 0;
			short i = 0;
			functionReturnValue = -1;
			for (i = 0; i <= lstGISFields.Items.Count - 1; i++)
			{
				if (lstGISFields.Items[i].ToString() == sItem)
				{
					functionReturnValue = i;
					return functionReturnValue;
				}
			}
			return functionReturnValue;
		}

		/// <summary>
		/// Undoes every mapping and returns each mapped source field to lstGISFields.
		/// ResetGISFields also calls it after the source changes, so no mapping keeps a field of
		/// the old source.
		/// </summary>
		public void cmdClear_Click(object eventSender, EventArgs eventArgs)
		{
			if (lstFieldMapping.Items.Count < 1)
				return;
			short i = 0;
			for (i = 0; i <= lstFieldMapping.Items.Count - 1; i++)
			{
				RemoveFieldMapping(lstFieldMapping.Items[i]);
			}
		}

		/// <summary>
		/// Clears the source field from the second column of a mapping row and puts that field back
		/// into lstGISFields unless it is already there. Rows with no second column, or an empty
		/// one, are left untouched.
		/// </summary>
		void RemoveFieldMapping(System.Windows.Forms.ListViewItem oMapItem)
		{
			if (oMapItem == null)
				return;
			if (oMapItem.SubItems.Count <= 1 || Strings.Len(oMapItem.SubItems[1].Text) < 1)
				return;
			object setSubItems = oMapItem.SubItems[1].Text;
			if (LocateGISField((string)setSubItems) < 0)
				lstGISFields.Items.Add(oMapItem.SubItems[1].Text);
			if (oMapItem.SubItems.Count > 1)
			{
				object setSubItems1 = "";
				((System.Windows.Forms.ListViewItem.ListViewSubItem)oMapItem.SubItems[1]).Text = (string)setSubItems1;
			}
			else
			{
				oMapItem.SubItems.Insert(1, new System.Windows.Forms.ListViewItem.ListViewSubItem(null, ""));
			}
		}

		/// <summary>
		/// Writes sItem into the row's second column. The row's old mapping is undone first so its
		/// field returns to lstGISFields, and sItem is then removed from the list, so a field
		/// picked from the list sits on one row only.
		/// </summary>
		void AddFieldMapping(string sItem, System.Windows.Forms.ListViewItem oMapItem)
		{
			if (oMapItem == null)
				return;
			if (Strings.Len(sItem) < 1)
				return;
			RemoveFieldMapping(oMapItem);
			if (oMapItem.SubItems.Count > 1)
			{
				oMapItem.SubItems[1].Text = sItem;
			}
			else
			{
				oMapItem.SubItems.Insert(1, new System.Windows.Forms.ListViewItem.ListViewSubItem(null, sItem));
			}
			DeleteGISField(ref sItem);
		}

		public void cmdClose_Click(object eventSender, EventArgs eventArgs)
		{
			Close();
		}

		/// <summary>
		/// Runs the import. In add-new mode, each source feature whose ID RecSeek does not find in
		/// the UDF table gets UDF and ISP records and, when those writes succeed, a new feature in
		/// the UDF layer with the same shape and ID. In update mode, each row with a usable ID has
		/// its records loaded or blanked, overwritten with the mapped values and written back.
		/// </summary>
		public async void cmdImport_Click(object eventSender, EventArgs eventArgs)
		{
			if (m_pTable == null)
				return;
			string sGISIDField = "";
			// The ID field is required in both modes; without it nothing happens.
			sGISIDField = ((System.Windows.Forms.Control)cmbGISIDField).Text.Trim();
			if (sGISIDField.Length < 1)
				return;

			bool bAddNew = false; // optUpdateMode(0).Value
			bAddNew = optUpdateModeAddNew.Checked;

			HnStrList oMapList = new HnStrList(); // List for Field mapping pairs
			HnStrList oGISList = new HnStrList(); // List for GIS field corresponding to data fields
			int i = 0;
			// Add-new can run with no mappings, because UpdateGIS2DB writes both records in that
			// mode even when no value is mapped. Update mode needs at least one pair.
			i = SetFieldMappingList(oMapList, oGISList);
			if (!bAddNew && i < 1)
				return;
			Map pMap = CHaMapSrv.Instance.GetAoFocusMap();
			if (pMap == null) return;
			FeatureLayer fLayer = null;
			FeatureClass oMapFeatureClass = null;
			string sElmType = "";

			switch (m_nDataType)
			{
				case (int)CHaUDFDBSrv.AssetType.TypeHydrant:
					fLayer = (FeatureLayer)await mdlHaUDFSrv.GetUDFLayer(pMap, mdlHaUDFSrv.UDFElmType.UDFTypeHydrant);
					sElmType = "Hydrant";
					break;
				case (int)CHaUDFDBSrv.AssetType.TypeValve:
					fLayer = (FeatureLayer)await mdlHaUDFSrv.GetUDFLayer(pMap, mdlHaUDFSrv.UDFElmType.UDFTypeValve);
					sElmType = "Valve";
					break;
				case (int)CHaUDFDBSrv.AssetType.TypePipe:
					fLayer = (FeatureLayer)await mdlHaUDFSrv.GetUDFLayer(pMap, mdlHaUDFSrv.UDFElmType.UDFTypePipe);
					sElmType = "Pipe";
					break;
			}
			// An asset type outside the three cases, or a missing UDF layer, ends the import here.
			if (fLayer == null) { return; }
			FeatureClass fClass = await CHaLayerSrv.GetFeatureClass(fLayer);
			oMapFeatureClass = fClass;
			XDBTable oTableSelSet = null;
			CHaUDFDBSrv.UDFTableInfo nTableInfo, oISPTableInfo;
			XDBTable oUDFTable = null;
			XDBTable oISPTable = null;
			HnRecord oUDFRec = new HnRecord();
			HnRecord oISPRec = new HnRecord();
			RowCursor oMapFeatureCursor = null;
			RowCursor oFeatureCursor = null;
			RowCursor oCursor = null;
			
			nTableInfo = 0; // KEEP IT, AVOIDS COMPILER MAY UNASIGNED
			oISPTableInfo = 0;
			switch (m_nDataType)
			{
				case (int)CHaUDFDBSrv.AssetType.TypeHydrant:
					nTableInfo = CHaUDFDBSrv.UDFTableInfo.TableInfoUDFHydr;
					oISPTableInfo = CHaUDFDBSrv.UDFTableInfo.TableInfoISPHydr;
					break;
				case (int)CHaUDFDBSrv.AssetType.TypeValve:
					nTableInfo = CHaUDFDBSrv.UDFTableInfo.TableInfoUDFValve;
					oISPTableInfo = CHaUDFDBSrv.UDFTableInfo.TableInfoISPValve;
					break;
				case (int)CHaUDFDBSrv.AssetType.TypePipe:
					nTableInfo = CHaUDFDBSrv.UDFTableInfo.TableInfoUDFPipe;
					oISPTableInfo = CHaUDFDBSrv.UDFTableInfo.TableInfoISPPipe;
					break;
			}
			try
			{
				bool bOk = false;
				bOk = false;
				// Both tables and both blank record templates must be ready before any row is
				// read. A failure at any step returns before a cursor is opened, and the finally
				// block still resets whatever was opened.
				oUDFTable = OpenUDFTable(nTableInfo);
				bOk = oUDFTable != null;
				if (bOk) {
					oISPTable = OpenUDFTable(oISPTableInfo);
					bOk = oISPTable != null;
				}
				if (bOk) {
					bOk = oUDFTable.BlankRecord(oUDFRec);
				}
				if (bOk) {
					bOk = oISPTable.BlankRecord(oISPRec); 
				}
				if (!bOk)
					return;

				if (m_nDataType == (int)CHaUDFDBSrv.AssetType.TypeHydrant || m_nDataType == (int)CHaUDFDBSrv.AssetType.TypeValve)
				{
					// Set on the UDF template once, before any row is read; in update mode
					// SeekRecord or BlankRecord later replaces the template for each row.
					oUDFRec.Item(5).Value = true;
				}
				FeatureClass pFeatureClass = null;
				if (!m_bIsTable)
					pFeatureClass = (FeatureClass)m_pTable;
				string sElmID = "";
				bool bNewID = false;
				int nGISFld = 0;
				int nTotal = 0;
				int nCount = 0;
				CHaUDFInfo oUDFInfo = mdlHaUDFSrv.GetUDFInfo();
				if (oUDFInfo == null) return;
				// With junction hydrants, the ANODE table of the hydrant selection set under the
				// project's SELECT folder limits the update to the IDs it contains. The import
				// stops if that table cannot be opened.
				if (oUDFInfo.m_bJunctionHydrant && m_nDataType == (int)CHaUDFDBSrv.AssetType.TypeHydrant) {
					oTableSelSet = CHaXDBSrv.Instance.OpenTable(CHaPrjSrv.GetPrjDBPath() + "\\SELECT\\" + oUDFInfo.m_sHydrantSelSetID + "\\ANODE", -999, -999);
					if (oTableSelSet == null) return;
				}
				if (bAddNew) {
					GeometryType mapType = await CHaLayerSrv.GetShapeType(oMapFeatureClass);
					GeometryType fcType = await CHaLayerSrv.GetShapeType(pFeatureClass);
					// New map features take the source shapes as they are, so the source and
					// target geometry types must match; for example, a polyline source cannot feed
					// a point layer.
					if (mapType != fcType) { 
						return;
					}
					// The cursor, the row buffer and feature creation all run inside
					// QueuedTask.Run, the ArcGIS Pro worker thread that these geodatabase calls
					// require.
					await QueuedTask.Run(() =>
					{
						// One row buffer is reused for every created feature; each row overwrites
						// its shape and ID before CreateRow.
						RowBuffer oMapFeature = oMapFeatureClass.CreateRowBuffer();
						string sMapShapeFldName = oMapFeatureClass.GetDefinition().GetShapeField();
						nTotal = (int)pFeatureClass.GetCount();
						if (nTotal > 0)
						{
							CHaProgressBarSrv.Instance.InitProBar(Resources.STR_LOAD_GIS_DATA_TO_UDF, 0, nTotal, 0, 0);
							oFeatureCursor = pFeatureClass.Search(null, false);
							oFeatureCursor.MoveNext();
							Feature oFeature = (Feature)oFeatureCursor.Current;
							if (oFeature != null)
							{
								if (!(bNewID))
								{
									nGISFld = oFeature.FindField(sGISIDField);
								}
								while (oFeature != null)
								{
									if (!(bNewID))
									{
										sElmID = CHaStrHandle.StrTrim(oFeature[nGISFld]);
									}
									if (sElmID.Length > 0)
									{
										Geometry shape = oFeature.GetShape();
										if (shape != null)
										{
											// Only IDs that RecSeek does not find in the UDF table
											// are added. A found ID is reported with the feature's
											// ObjectID and skipped.
											if (!oUDFTable.RecSeek(sElmID, 1))
											{
												if (UpdateGIS2DB(sElmID, m_nDataType, true, false, oFeature, oMapList, oGISList, ref oUDFTable, ref oISPTable, ref oUDFRec, ref oISPRec))
												{
													oMapFeature[sMapShapeFldName] = shape;
													// The ID goes into the target feature class by field
													// position 2, not by name.
													oMapFeature[2] = sElmID;
													oMapFeatureClass.CreateRow(oMapFeature);
												}
											}
											else
											{
												CMsgSrv.SysMsg(Resources.STR_INVALID_RECORD_OBJECT_ID + oFeature.GetObjectID().ToString() + "): " + sElmType + " ID '" + sElmID + Resources.STR_IS_ALREADY_IN_DATABASE, CHaMsgInfo.MsgType.MES_ERR, CHaMsgInfo.MsgPlace.MSG_VBA);
											}
										}
										else
										{
											CMsgSrv.SysMsg(Resources.STR_INVALID_RECORD_OBJECT_ID + oFeature.GetObjectID().ToString() + "): " + sElmType + Resources.STR_ID_IS_EMPTY1,CHaMsgInfo.MsgType.MES_ERR, CHaMsgInfo.MsgPlace.MSG_VBA);
										}
									}
									oFeatureCursor.MoveNext();
									oFeature = (Feature)oFeatureCursor.Current;
									// The bar is stepped for every source feature, skipped ones
									// included, so it reaches nTotal.
									CHaProgressBarSrv.Instance.StepProBar(++nCount);
								}
							}
						}
					});
				}
				else
				{
					// Update mode reads plain tables as rows and feature classes as features, and
					// both loops apply the same ID checks.
					if (m_bIsTable)
					{
						nTotal = await CHaLayerSrv.GetCount(m_pTable);
						if (nTotal > 0)
						{
							await QueuedTask.Run(() =>
							{
								oCursor = m_pTable.Search(null, false);
								CHaProgressBarSrv.Instance.InitProBar(Resources.STR_LOAD_GIS_DATA_TO_GARSALOR, 0, nTotal, 0, 0);
								oCursor.MoveNext();
								Row oRow = oCursor.Current;
								if (oRow != null)
								{
									nGISFld = oRow.FindField(sGISIDField);
									while (oRow != null)
									{
										sElmID = CHaStrHandle.StrTrim(oRow[nGISFld]);
										// An empty trimmed ID skips the row. With junction
										// hydrants, the ID must also be found in the selection set
										// table.
										bOk = sElmID.Length > 0;
										if (bOk && oUDFInfo.m_bJunctionHydrant && m_nDataType == (int)CHaUDFDBSrv.AssetType.TypeHydrant)
										{
											bOk = oTableSelSet.RecSeek(sElmID, 1);
										}
										if (bOk)
										{
											// Each row starts from the stored record for its ID
											// or, when SeekRecord fails, from a blank one, so
											// values from the previous row are not carried over.
											if (!(oUDFTable.SeekRecord(sElmID, oUDFRec, DBConst.XDBRecAccept.RA_COMPLETE, true))) // Refresh Record
											{
												oUDFTable.BlankRecord(oUDFRec);
											}
											if (!(oISPTable.SeekRecord(sElmID, oISPRec, DBConst.XDBRecAccept.RA_COMPLETE, true))) // Refresh Record
											{
												oISPTable.BlankRecord(oISPRec);
											}
											// bTable is true here, so UpdateGIS2DB does not cast
											// the row to Feature.
											UpdateGIS2DB(sElmID, m_nDataType, false, true, oRow, oMapList, oGISList, ref oUDFTable, ref oISPTable, ref oUDFRec, ref oISPRec);
										}
										oCursor.MoveNext();
										oRow = oCursor.Current;
										CHaProgressBarSrv.Instance.StepProBar(++nCount);
									}
								}
							});
						}
					}
					else
					{
						nTotal = await CHaLayerSrv.GetCount(pFeatureClass);
						if (nTotal > 0)
						{
							CHaProgressBarSrv.Instance.InitProBar(Resources.STR_LOAD_GIS_DATA_TO_GARSALOR, 0, nTotal, 0, 0);
							await QueuedTask.Run(() =>
							{
								oFeatureCursor = pFeatureClass.Search(null, false);
								oFeatureCursor.MoveNext();
								Feature oFeature = (Feature)oFeatureCursor.Current; // check null
								if (oFeature != null)
								{
									nGISFld = oFeature.FindField(sGISIDField);
									while (oFeature != null)
									{
										sElmID = CHaStrHandle.StrTrim(oFeature[nGISFld]);
										// As in the table branch, rows with an empty ID or, with
										// junction hydrants, an ID outside the selection set are skipped.
										bOk = sElmID.Length > 0;
										if (bOk && oUDFInfo.m_bJunctionHydrant && m_nDataType == (int)CHaUDFDBSrv.AssetType.TypeHydrant)
										{
											bOk = oTableSelSet.RecSeek(sElmID, 1);
										}
										if (bOk)
										{
											if (!(oUDFTable.SeekRecord(sElmID, oUDFRec, DBConst.XDBRecAccept.RA_COMPLETE, true))) // Refresh Record
											{
												oUDFTable.BlankRecord(oUDFRec);
											}
											if (!(oISPTable.SeekRecord(sElmID, oISPRec, DBConst.XDBRecAccept.RA_COMPLETE, true))) // Refresh Record
											{
												oISPTable.BlankRecord(oISPRec);
											}
											UpdateGIS2DB(sElmID, m_nDataType, false, false, oFeature, oMapList, oGISList, ref oUDFTable, ref oISPTable, ref oUDFRec, ref oISPRec);
										}
										oFeatureCursor.MoveNext();
										oFeature = (Feature)oFeatureCursor.Current;
										CHaProgressBarSrv.Instance.StepProBar(++nCount);
									}
								}
							});
						}
					}					
				}
			}
			catch (Exception ex)
			{
				CMsgSrv.SysMsg("Update GIS to GarsaLor: " + ex.ToString(), CHaMsgInfo.MsgType.MES_ERR, CHaMsgInfo.MsgPlace.MSG_VBA, MsgBoxStyle.ApplicationModal, false, true, "");
			}
			finally
			{
				if (oFeatureCursor != null)
					oFeatureCursor.Dispose();
				if (oMapFeatureCursor != null)
					oMapFeatureCursor.Dispose();
				if (oCursor != null)
					oCursor.Dispose();
				CHaProgressBarSrv.Instance.ResetProBar();
				if (oUDFTable != null)
					oUDFTable.Reset();
				oUDFTable = null;
				if (oISPTable != null)
					oISPTable.Reset();
				oISPTable = null;
				if (oTableSelSet != null)
					oTableSelSet.Reset();
				oTableSelSet = null;
			}
		}

		/// <summary>
		/// Fills two parallel lists from the mapping rows that have a source field. For a row
		/// "UDFPipe-&gt;DIAM" mapped to "DIAMETER", oMapList gets "UDFPipe-&gt;DIAM" and oGISList
		/// gets "DIAMETER" at the same position. Returns the number of pairs, or 0 when either list
		/// is null.
		/// </summary>
		int SetFieldMappingList(HnStrList oMapList, HnStrList oGISList)
		{
			int functionReturnValue = 0;
			if (oMapList == null)
				return functionReturnValue;
			if (oGISList == null)
				return functionReturnValue;
			int i = 0;
			string sGISFld = "";

            CHaStrHandle oStrHandle = new CHaStrHandle();
			for (i = 0; i < lstFieldMapping.Items.Count; i++)
			{
				if (lstFieldMapping.Items[i].SubItems.Count > 0 && lstFieldMapping.Items[i].SubItems.Count > 1)
				{
					sGISFld = lstFieldMapping.Items[i].SubItems[1].Text;
					if (sGISFld.Length > 0)
					{
						oMapList.Add(lstFieldMapping.Items[i].Text);
						oGISList.Add(sGISFld);
					}
				}
			}
			functionReturnValue = oMapList.Count;
			return functionReturnValue;
		}
		/// <summary>
		/// Undoes the mapping of the first selected row and returns its source field to
		/// lstGISFields.
		/// </summary>
		public void cmdRemove_Click(object eventSender, EventArgs eventArgs)
		{
			if (lstFieldMapping.Items.Count < 1)
				return;
			if (lstFieldMapping.SelectedItems.Count == 0)
				return;
			RemoveFieldMapping(lstFieldMapping.SelectedItems[0]);
		}

		/// <summary>
		/// Builds two mapping columns, two thirds of the width for the UDF field and one third for
		/// the data field. It then lists each offered field of the asset's UDF and ISP tables as
		/// "tableName-&gt;fieldName".
		/// </summary>
		public void frmImportUDFData_Load(object eventSender, EventArgs eventArgs)
        {
            lstFieldMapping.Columns.Clear();
			lstFieldMapping.Columns.Add("", "UDF Fields", 2 * lstFieldMapping.Width / 3);
			lstFieldMapping.Columns.Add("", "Data Fields", lstFieldMapping.Width / 3);
			// Index 0 is not used; slots 1 and 2 hold the UDF and ISP table info read by the loop
			// below.
			CHaUDFDBSrv.UDFTableInfo []UDFTableInfo = new CHaUDFDBSrv.UDFTableInfo[3];
			switch (m_nDataType)
            {
				case (int)CHaUDFDBSrv.AssetType.TypeHydrant:
					UDFTableInfo[1] = CHaUDFDBSrv.UDFTableInfo.TableInfoUDFHydr;
					UDFTableInfo[2] = CHaUDFDBSrv.UDFTableInfo.TableInfoISPHydr;
					break;
				case (int)CHaUDFDBSrv.AssetType.TypeValve:
					UDFTableInfo[1] = CHaUDFDBSrv.UDFTableInfo.TableInfoUDFValve;
					UDFTableInfo[2] = CHaUDFDBSrv.UDFTableInfo.TableInfoISPValve;
					break;
				case (int)CHaUDFDBSrv.AssetType.TypePipe:
					UDFTableInfo[1] = CHaUDFDBSrv.UDFTableInfo.TableInfoUDFPipe;
					UDFTableInfo[2] = CHaUDFDBSrv.UDFTableInfo.TableInfoISPPipe;
					break;
			}
			XDBTable oTable = null;
			HnRecord oRec = new HnRecord();
			int i = 0;
			int j = 0;
            lstFieldMapping.Items.Clear();
			for (i = 1; i <= 2; i++)
			{
				if ((int)UDFTableInfo[i] > -1)
				{
					HnTableInfo tableInfo = mdlHaUDFSrv.GetUDFTableInfo(UDFTableInfo[i]);
					oTable = mdlHaUDFSrv.OpenUDFTable(UDFTableInfo[i]);
					if (oTable!=null && oTable.BlankRecord(oRec)) {
						// Record items are read from 2 to Count, so the record's first field is
						// never offered, and INST_DIST is left out after trimming.
						for (j=2; j<=oRec.Count; j++) {
							if (CHaStrHandle.StrTrim(oRec.Item(j).m_strName) != "INST_DIST") {
								lstFieldMapping.Items.Add(tableInfo.m_sName + (object)"->" + oRec.Item(j).m_strName);
							}
						}
					}
					// The table is opened only to read its field list and is reset right away.
					if(oTable!=null)
					    oTable.Reset();
					oTable = null;
				}
			}
		}

		/// <summary>
		/// Copies the mapped values of one source row into the UDF and ISP records and writes them
		/// under sID. The upper-cased text before the first "-" of each pair picks the record:
		/// UDFHYDR, UDFVALVE and UDFPIPE go to oUDFRec, ISPHYDR, ISPVALVE and ISPPIPE go to
		/// oISPRec, and any other prefix is ignored. Returns true when every write it attempts
		/// succeeds; an exception leaves it false.
		/// </summary>
		bool UpdateGIS2DB(string sID, int nDataType, bool bAddNew, bool bTable, ArcGIS.Core.Data.Row oRow,
			HnStrList oMapList, HnStrList oGISList, ref XDBTable oUDFTable, ref XDBTable oISPTable, ref HnRecord oUDFRec, ref HnRecord oISPRec)
		{
			bool functionReturnValue = false;
			Geometry oGeom = null;
			bool bUDFValue = false;
			bool bISPValue = false;
			string sTable = ""; // Table part of the mapping pair, like UDFPIPE
			string sFldName = ""; // Field part of the mapping pair
			string sFldMap = ""; // Mapping Field Pair, Like UDFPipe->ID, ISPHydr -> cFlow
			string sDataFld = ""; // GIS Data Field Name
			bool bOk = false;
			try
			{
				functionReturnValue = false;
				if (!bTable)
					oGeom = ((ArcGIS.Core.Data.Feature)oRow).GetShape();
				if (bAddNew && oGeom == null)
					CMsgSrv.SysMsg("Geometry of record '" + sID + Resources.STR_IS_EMPTY, CHaMsgInfo.MsgType.MES_ERR, CHaMsgInfo.MsgPlace.MSG_VBA);
				short i = 0;
				int n = oMapList.Count;
				object vaItemValue = "";
				CHaStrHandle oStrHandle = new CHaStrHandle();
				int nFld = 0;
				if (n > 0)
				{
					// Both string lists are read from index 1 to Count, in step with each other.
					for (i = 1; i <= n; i++)
					{
						sFldMap = oMapList.Item(i).Str;
						sTable = Strings.UCase(oStrHandle.GetFirstToken(sFldMap, "-"));
						sFldName = oStrHandle.AfterFirstToken(sFldMap, ">");
						sDataFld = oGISList.Item(i).Str;
						vaItemValue = "";
						nFld = oRow.FindField(sDataFld);
						// A mapped source field missing from this row leaves the value empty,
						// which SetDBFieldValue stores as a blank field.
						if (nFld >= 0)
							vaItemValue = oRow[nFld];
						if (sTable == "UDFHYDR" || sTable == "UDFVALVE" || sTable == "UDFPIPE")
						{
							bUDFValue = true;
							SetDBFieldValue(oUDFRec, sFldName, vaItemValue);
						}
						else if (sTable == "ISPHYDR" || sTable == "ISPVALVE" || sTable == "ISPPIPE")
						{
							bISPValue = true;
							SetDBFieldValue(oISPRec, sFldName, vaItemValue);
						}
					}
				}
				bOk = true;
				// In add-new mode both records are written even without mapped values. The ISP
				// write is skipped once the UDF write has failed.
				if (bUDFValue || bAddNew)
					bOk = CHaXDBSrv.Instance.InsertRecEx(sID, oUDFRec, oUDFTable);
				if (bISPValue || bAddNew)
				{
					if (bOk)
						bOk = CHaXDBSrv.Instance.InsertRecEx(sID, oISPRec, oISPTable);
				}
				functionReturnValue = bOk;
			}
			catch
			{
			}
			if (Information.Err().Number != 0)
				CMsgSrv.SysMsg("Update GIS Data to DB: " + Information.Err().Description, CHaMsgInfo.MsgType.MES_ERR, CHaMsgInfo.MsgPlace.MSG_VBA);
			return functionReturnValue;
		}

		/// <summary>
		/// Copies the mapped values of one row into a single record, using the text after "-&gt;"
		/// in each pair as the target field. Returns false only when there are no pairs, and source
		/// fields missing from the row are skipped.
		/// </summary>
		bool UpdateGIS2DBEx(string sID, ArcGIS.Core.Data.Row oRow, HnStrList oMapList, HnStrList oGISList, ref HnRecord oRec)
		{
			bool functionReturnValue = false;
			int n = 0;
            CHaStrHandle oStrHandle = new CHaStrHandle();
			int nFld = 0;
			n = oMapList.Count;
			if (n < 1)
				return functionReturnValue;
			short i = 0;
			string sFldTmp = "";
			string sFldMap = "";
			string sDataFld = "";
			for (i = 1; i <= n; i++)
			{
				sDataFld = oMapList.Item(i).Str;
				sFldTmp = oStrHandle.AfterFirstToken(sDataFld, "->");
				sFldMap = oGISList.Item(i).Str;
				nFld = oRow.FindField(sFldMap);
				if (nFld >= 0)
				{
					object vaItemValue = oRow[nFld];
					SetDBFieldValue(oRec, sFldTmp, vaItemValue);
				}
			}
			functionReturnValue = true;
			if (Information.Err().Number != 0)
				CMsgSrv.SysMsg("Update GIS Data to DB: " + Information.Err().Description, CHaMsgInfo.MsgType.MES_ERR, CHaMsgInfo.MsgPlace.MSG_VBA);
			return functionReturnValue;
		}

		/// <summary>
		/// Stores vaValue in the named field, converted to the field's type: yes/no through
		/// Convert.ToBoolean, double through Str2Dbl, long integer through Str2Lng, and anything
		/// else as text. A null or empty value marks the field blank, and a field that FindField
		/// does not return above 0 is left alone.
		/// </summary>
		void SetDBFieldValue(HnRecord oRec, string sField, object vaValue)
		{
			if (oRec == null)
				return;
			int nFld = 0;
			try
			{
                CHaStrHandle oStrHandle = new CHaStrHandle();
				nFld = oRec.FindField(sField, 1);
				if (nFld > 0)
				{
					if ((string.Empty + vaValue).Length > 0)
					{
						if ((DBConst.XDBFieldType)oRec.Item(nFld).m_nType == DBConst.XDBFieldType.A_YESNO)
						{
							oRec.Item(nFld).Value = Convert.ToBoolean(vaValue);
						}
						else if ((DBConst.XDBFieldType)oRec.Item(nFld).m_nType == DBConst.XDBFieldType.A_DOUBLE)
						{
							oRec.Item(nFld).Value = oStrHandle.Str2Dbl(string.Empty + vaValue);
						}
						else if ((DBConst.XDBFieldType)oRec.Item(nFld).m_nType == DBConst.XDBFieldType.A_LONGINT)
						{
							oRec.Item(nFld).Value = oStrHandle.Str2Lng(string.Empty + vaValue);
						}
						else
						{
							oRec.Item(nFld).Value = string.Empty + vaValue;
						}
					}
					else
					{
						oRec.Item(nFld).m_bBlank = true;
						oRec.Item(nFld).Value = "";
					}
				}
			}
			catch (Exception)
			{
				// A failed conversion stores an empty value instead. For example,
				// Convert.ToBoolean throws on "abc" for a yes/no field.
				if (nFld > 0)
					oRec.Item(nFld).Value = "";
			}
		}

		private void frmImportUDFData_FormClosed(object eventSender, System.Windows.Forms.FormClosedEventArgs eventArgs)
		{
			// Empties both lists when the form closes.
			lstGISFields.Items.Clear();
			lstFieldMapping.Items.Clear();
		}

		/// <summary>
		/// Shared by both mode buttons, and only the newly checked one acts. chkUniqueIDs is
		/// enabled only while add-new is selected.
		/// </summary>
		public void optUpdateMode_CheckedChanged(object eventSender, EventArgs eventArgs)
		{
			System.Windows.Forms.RadioButton option = (System.Windows.Forms.RadioButton)eventSender;
			if (option.Checked)
			{
				int nMode = Convert.ToInt16(option.Tag);
				if (optUpdateModeAddNew.Checked)
				    chkUniqueIDs.Enabled = true;
				else
					chkUniqueIDs.Enabled = false;
			}
		}

		/// <summary>
		/// F1 calls Hx_RunHelp with this form's handle. KeyPreview, set in InitializeComponent,
		/// lets the form receive the key while a child control has focus.
		/// </summary>
		public void frmImportUDFData_KeyUp(object eventSender, System.Windows.Forms.KeyEventArgs eventArgs)
		{
			short KeyCode = (short)eventArgs.KeyCode;
			if (KeyCode == (short)System.Windows.Forms.Keys.F1)
			    ZentaRio.Common.HxDll.Hx_RunHelp(Handle, 15, 5003);
		}

		/// <summary>
		/// Builds the controls and wires each button, mode option and form event to its handler.
		/// lstGISFields is sorted, so fields returned by RemoveFieldMapping land in alphabetical
		/// order. cmdImport is the AcceptButton and cmdClose the CancelButton.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmImportUDFData));
			ToolTip1 = new System.Windows.Forms.ToolTip(components);
			cmdRemove = new System.Windows.Forms.Button();
			cmdClear = new System.Windows.Forms.Button();
			cmdAdd = new System.Windows.Forms.Button();
			cmdAutoMap = new System.Windows.Forms.Button();
			Frame1 = new System.Windows.Forms.GroupBox();
			Picture1 = new System.Windows.Forms.Panel();
			optUpdateModeAddNew = new System.Windows.Forms.RadioButton();
			optUpdateModeUpdateExisting = new System.Windows.Forms.RadioButton();
			chkUniqueIDs = new System.Windows.Forms.CheckBox();
			lstFieldMapping = new System.Windows.Forms.ListView();
			cmdChooseFile = new System.Windows.Forms.Button();
			cmdImport = new System.Windows.Forms.Button();
			cmdClose = new System.Windows.Forms.Button();
			cmbGISIDField = new System.Windows.Forms.ComboBox();
			lstGISFields = new System.Windows.Forms.ListBox();
			lblPath = new System.Windows.Forms.Label();
			lblDataSource = new System.Windows.Forms.Label();
			Label3 = new System.Windows.Forms.Label();
			Label2 = new System.Windows.Forms.Label();
			Label5 = new System.Windows.Forms.Label();
			Label6 = new System.Windows.Forms.Label();
			Label1 = new System.Windows.Forms.Label();
			Frame1.SuspendLayout();
			Picture1.SuspendLayout();
			SuspendLayout();
			// cmdRemove
			cmdRemove.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(cmdRemove, "cmdRemove");
			cmdRemove.ForeColor = System.Drawing.SystemColors.ControlText;
			cmdRemove.Name = "cmdRemove";
			ToolTip1.SetToolTip(cmdRemove, resources.GetString("cmdRemove.ToolTip"));
			cmdRemove.UseVisualStyleBackColor = false;
			cmdRemove.Click += new EventHandler(cmdRemove_Click);
			// cmdClear
			cmdClear.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(cmdClear, "cmdClear");
			cmdClear.ForeColor = System.Drawing.SystemColors.ControlText;
			cmdClear.Name = "cmdClear";
			ToolTip1.SetToolTip(cmdClear, resources.GetString("cmdClear.ToolTip"));
			cmdClear.UseVisualStyleBackColor = false;
			cmdClear.Click += new EventHandler(cmdClear_Click);
			// cmdAdd
			cmdAdd.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(cmdAdd, "cmdAdd");
			cmdAdd.ForeColor = System.Drawing.SystemColors.ControlText;
			cmdAdd.Name = "cmdAdd";
			ToolTip1.SetToolTip(cmdAdd, resources.GetString("cmdAdd.ToolTip"));
			cmdAdd.UseVisualStyleBackColor = false;
			cmdAdd.Click += new EventHandler(cmdAdd_Click);
			// cmdAutoMap
			cmdAutoMap.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(cmdAutoMap, "cmdAutoMap");
			cmdAutoMap.ForeColor = System.Drawing.SystemColors.ControlText;
			cmdAutoMap.Name = "cmdAutoMap";
			ToolTip1.SetToolTip(cmdAutoMap, resources.GetString("cmdAutoMap.ToolTip"));
			cmdAutoMap.UseVisualStyleBackColor = false;
			cmdAutoMap.Click += new EventHandler(cmdAutoMap_Click);
			// Frame1
			Frame1.BackColor = System.Drawing.SystemColors.Control;
			Frame1.Controls.Add(Picture1);
			Frame1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			resources.ApplyResources(Frame1, "Frame1");
			Frame1.ForeColor = System.Drawing.SystemColors.ControlText;
			Frame1.Name = "Frame1";
			Frame1.TabStop = false;
			// Picture1
			Picture1.BackColor = System.Drawing.SystemColors.Control;
			Picture1.Controls.Add(optUpdateModeAddNew);
			Picture1.Controls.Add(optUpdateModeUpdateExisting);
			Picture1.Controls.Add(chkUniqueIDs);
			resources.ApplyResources(Picture1, "Picture1");
			Picture1.ForeColor = System.Drawing.SystemColors.ControlText;
			Picture1.Name = "Picture1";
			Picture1.TabStop = true;
			// optUpdateModeAddNew
			optUpdateModeAddNew.BackColor = System.Drawing.SystemColors.Control;
			optUpdateModeAddNew.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(optUpdateModeAddNew, "optUpdateModeAddNew");
			optUpdateModeAddNew.Name = "optUpdateModeAddNew";
			optUpdateModeAddNew.TabStop = true;
			optUpdateModeAddNew.Tag = 0;
			optUpdateModeAddNew.UseVisualStyleBackColor = false;
			optUpdateModeAddNew.CheckedChanged += new EventHandler(optUpdateMode_CheckedChanged);
			// optUpdateModeUpdateExisting
			optUpdateModeUpdateExisting.BackColor = System.Drawing.SystemColors.Control;
			optUpdateModeUpdateExisting.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(optUpdateModeUpdateExisting, "optUpdateModeUpdateExisting");
			optUpdateModeUpdateExisting.Name = "optUpdateModeUpdateExisting";
			optUpdateModeUpdateExisting.TabStop = true;
			optUpdateModeUpdateExisting.Tag = 1;
			optUpdateModeUpdateExisting.UseVisualStyleBackColor = false;
			optUpdateModeUpdateExisting.CheckedChanged += new EventHandler(optUpdateMode_CheckedChanged);
			// chkUniqueIDs
			chkUniqueIDs.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(chkUniqueIDs, "chkUniqueIDs");
			chkUniqueIDs.ForeColor = System.Drawing.SystemColors.ControlText;
			chkUniqueIDs.Name = "chkUniqueIDs";
			chkUniqueIDs.UseVisualStyleBackColor = false;
			// lstFieldMapping
			lstFieldMapping.BackColor = System.Drawing.SystemColors.Window;
			resources.ApplyResources(lstFieldMapping, "lstFieldMapping");
			lstFieldMapping.ForeColor = System.Drawing.SystemColors.WindowText;
			lstFieldMapping.FullRowSelect = true;
			lstFieldMapping.LabelEdit = true;
			lstFieldMapping.Name = "lstFieldMapping";
			lstFieldMapping.UseCompatibleStateImageBehavior = false;
			lstFieldMapping.View = System.Windows.Forms.View.Details;
			// cmdChooseFile
			cmdChooseFile.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(cmdChooseFile, "cmdChooseFile");
			cmdChooseFile.ForeColor = System.Drawing.SystemColors.ControlText;
			cmdChooseFile.Name = "cmdChooseFile";
			cmdChooseFile.UseVisualStyleBackColor = false;
			cmdChooseFile.Click += new EventHandler(cmdChooseFile_Click);
			// cmdImport
			cmdImport.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(cmdImport, "cmdImport");
			cmdImport.ForeColor = System.Drawing.SystemColors.ControlText;
			cmdImport.Name = "cmdImport";
			cmdImport.UseVisualStyleBackColor = false;
			cmdImport.Click += new EventHandler(cmdImport_Click);
			// cmdClose
			cmdClose.BackColor = System.Drawing.SystemColors.Control;
			cmdClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(cmdClose, "cmdClose");
			cmdClose.ForeColor = System.Drawing.SystemColors.ControlText;
			cmdClose.Name = "cmdClose";
			cmdClose.UseVisualStyleBackColor = false;
			cmdClose.Click += new EventHandler(cmdClose_Click);
			// cmbGISIDField
			cmbGISIDField.BackColor = System.Drawing.SystemColors.Window;
			cmbGISIDField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(cmbGISIDField, "cmbGISIDField");
			cmbGISIDField.ForeColor = System.Drawing.SystemColors.WindowText;
			cmbGISIDField.Name = "cmbGISIDField";
			// lstGISFields
			lstGISFields.BackColor = System.Drawing.SystemColors.Window;
			resources.ApplyResources(lstGISFields, "lstGISFields");
			lstGISFields.ForeColor = System.Drawing.SystemColors.WindowText;
			lstGISFields.Name = "lstGISFields";
			lstGISFields.Sorted = true;
			// lblPath
			lblPath.BackColor = System.Drawing.SystemColors.Control;
			lblPath.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			resources.ApplyResources(lblPath, "lblPath");
			lblPath.ForeColor = System.Drawing.SystemColors.ControlText;
			lblPath.Name = "lblPath";
			// lblDataSource
			lblDataSource.BackColor = System.Drawing.SystemColors.Control;
			lblDataSource.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			resources.ApplyResources(lblDataSource, "lblDataSource");
			lblDataSource.ForeColor = System.Drawing.SystemColors.ControlText;
			lblDataSource.Name = "lblDataSource";
			// Label3
			Label3.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(Label3, "Label3");
			Label3.ForeColor = System.Drawing.SystemColors.ControlText;
			Label3.Name = "Label3";
			// Label2
			Label2.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(Label2, "Label2");
			Label2.ForeColor = System.Drawing.SystemColors.ControlText;
			Label2.Name = "Label2";
			// Label5
			Label5.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(Label5, "Label5");
			Label5.ForeColor = System.Drawing.SystemColors.ControlText;
			Label5.Name = "Label5";
			// Label6
			Label6.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(Label6, "Label6");
			Label6.ForeColor = System.Drawing.SystemColors.ControlText;
			Label6.Name = "Label6";
			// Label1
			Label1.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(Label1, "Label1");
			Label1.ForeColor = System.Drawing.SystemColors.ControlText;
			Label1.Name = "Label1";
			// frmImportUDFData
			AcceptButton = cmdImport;
			resources.ApplyResources(this, "$this");
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			BackColor = System.Drawing.SystemColors.Control;
			CancelButton = cmdClose;
			Controls.Add(Frame1);
			Controls.Add(lstFieldMapping);
			Controls.Add(cmdChooseFile);
			Controls.Add(cmdImport);
			Controls.Add(cmdClose);
			Controls.Add(cmbGISIDField);
			Controls.Add(cmdRemove);
			Controls.Add(cmdClear);
			Controls.Add(lstGISFields);
			Controls.Add(cmdAdd);
			Controls.Add(cmdAutoMap);
			Controls.Add(lblPath);
			Controls.Add(lblDataSource);
			Controls.Add(Label3);
			Controls.Add(Label2);
			Controls.Add(Label5);
			Controls.Add(Label6);
			Controls.Add(Label1);
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			KeyPreview = true;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "frmImportUDFData";
			ShowInTaskbar = false;
			Load += new EventHandler(frmImportUDFData_Load);
			KeyUp += new System.Windows.Forms.KeyEventHandler(frmImportUDFData_KeyUp);
			Frame1.ResumeLayout(false);
			Picture1.ResumeLayout(false);
			ResumeLayout(false);
		}
	}
}
