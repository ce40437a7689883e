/*
 * Edits one gateway link record that ties a GIS table or feature class to a model data type, and
 * edits that link's field-mapping rows. Init copies the data sources, fills the fixed controls,
 * then ReadData loads the record into the controls, opens the GIS table and shows the stored
 * mapping. Changing the data-type combo rebuilds the model-field grid, and the Add, Auto Map,
 * Remove and Clear buttons move GIS field names between lstGISFields and the grid's second column.
 * OK copies the grid into the per-type lists, then SaveData writes the controls back into m_oRec
 * and rewrites the mapping rows. m_pTable and the parallel m_oMapField/m_oGISField lists, indexed
 * by the data-type combo index, carry state between these steps.
 */
namespace ZentaRio.HaMapSrv.Forms
{
	using ArcGIS.Core.Data;
	using ArcGIS.Core.Events;
	using ArcGIS.Core.Geometry;
	using ArcGIS.Desktop.Catalog;
	using ArcGIS.Desktop.Core;
	using ArcGIS.Desktop.Mapping;
	using Obvebex.Common.Core;
	using Obvebex.DataAccess;
	using Obvebex.HaTools;
	using ZentaRio.HaMapSrv.Services;
	using ZentaRio.HaServices;
	using Microsoft.VisualBasic;
	using Microsoft.VisualBasic.CompilerServices;
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.Linq;
	using System.Threading.Tasks;
	using System.Windows.Forms;
	using static Obvebex.Common.CHaMsgInfo;
	using static ZentaRio.Common.HxDll;
	using Services;

    /// <summary>
    /// Modal dialog. The caller must assign m_oRec before awaiting Init, because ReadData reads it.
    /// After the form closes, the caller checks m_bOk to learn whether the record and its mapping
    /// rows were saved.
    /// </summary>
    [DesignerGeneratedAttribute()]
	public class frmGISGatewayAddFile : System.Windows.Forms.Form
	{

		/// <summary>
		/// Record being edited. Each field is looked up by name with FindField, and a result above
		/// 0 means the field exists. Item 1 is used as the layer ID that keys the field-mapping
		/// rows.
		/// </summary>
		public Obvebex.DataAccess.HnRecord m_oRec;
		/// <summary>
		/// Cleared by Init and by Close. It becomes true only after SaveData, including the mapping
		/// save, returns true in cmdOK_Click.
		/// </summary>
		public bool m_bOk;
		/// <summary>
		/// GIS table, opened from the stored record or picked in the item dialog. While it is null,
		/// the GIS field lists are not rebuilt and the stored mapping is not reapplied to the grid.
		/// </summary>
		private ArcGIS.Core.Data.Table m_pTable;
		/// <summary>
		/// When false, ResetGISFieldsEx casts m_pTable to a feature class and adds geometry
		/// pseudo-fields such as &lt;&lt;X&gt;&gt;. It is derived from the category text in
		/// ReadData and from the item type in cmdChooseFile_Click.
		/// </summary>
		private bool m_bIsTable;
		
		// Other grid object
		private Obvebex.Common.CHaExgDataSource[] m_oDataSource;
		
		/// <summary>
		/// Wraps cmbOutRelateID. It is set to null when its Init fails, and then InitControl
		/// returns false, so Init never reaches ReadData.
		/// </summary>
		private Obvebex.Common.Core.Classes.CHaDataCombo m_oDataCombo;

		/// <summary>
		/// Must cover every entry of cmbH2OMAPData: 6 fixed network entries plus the 29 data-source
		/// titles (indices 0..28) gives 35. Each combo index therefore has its own list slot.
		/// </summary>
		const int m_nInfoMaxMapType = 35; // Number of GarsaLor FieldMapping data types

		private Obvebex.Common.HnStrList[] m_oMapField = new Obvebex.Common.HnStrList[m_nInfoMaxMapType];
		private Obvebex.Common.HnStrList[] m_oGISField = new Obvebex.Common.HnStrList[m_nInfoMaxMapType];


        #region Upgraded ARC COM Variables

        /// <summary>
        /// Filled in InitControl in control-number order, so a button's list index equals the value
        /// stored in the record. For example, TYPE 2 corresponds to optUpdate[2].
        /// </summary>
        public System.Collections.Generic.List<RadioButton> optRelateType;
        public System.Collections.Generic.List<RadioButton> optTopology;
        public System.Collections.Generic.List<RadioButton> optUpdate;

        #endregion

		public System.Windows.Forms.ToolTip ToolTip1;
		public System.Windows.Forms.CheckBox chkBatchEx;
		public System.Windows.Forms.CheckBox chkUpdateGeo;
		public System.Windows.Forms.Panel Frame1;
		public System.Windows.Forms.CheckBox chkAssignNewIDs;
		public System.Windows.Forms.Panel Frame3;
		public System.Windows.Forms.ComboBox cmdUpdateDirection;
		public System.Windows.Forms.Label Label7;
		public System.Windows.Forms.Label Label3;
		public System.Windows.Forms.GroupBox Frame6;
		public System.Windows.Forms.TextBox txtFilter;
		public System.Windows.Forms.Button cmdChooseFile;
		public System.Windows.Forms.Label Label10;
		public System.Windows.Forms.Label lblGISDataSource;
		public System.Windows.Forms.Label Label2;
		public System.Windows.Forms.Label Label8;
		public System.Windows.Forms.Label lblGISDatabase;
		public System.Windows.Forms.GroupBox Frame4;
		public System.Windows.Forms.CheckBox chkActive;
		public System.Windows.Forms.CheckBox chkDomain;
		public System.Windows.Forms.ComboBox cmbOutRelateID;
		public System.Windows.Forms.Button cmdOutRelate;
		public System.Windows.Forms.ComboBox cmbH2OMAPData;
		public System.Windows.Forms.Label lblOutRelateID;
		public System.Windows.Forms.Label Label1;
		public System.Windows.Forms.GroupBox Frame2;
		public System.Windows.Forms.Button cmdClose;
		public System.Windows.Forms.Button cmdOK;
		public System.Windows.Forms.Label lblGISIDField;
		public System.Windows.Forms.ComboBox cmbGISIDField;
		public System.Windows.Forms.TabPage _ssTab_TabPage0;
		public System.Windows.Forms.Label lblH2OMAPDataTyp;
		public System.Windows.Forms.Label lblGISDataType;
		public System.Windows.Forms.RadioButton _optTopology_2;
		public System.Windows.Forms.RadioButton _optTopology_1;
		public System.Windows.Forms.Button cmdDistance;
		public System.Windows.Forms.TextBox txtDistance;
		public System.Windows.Forms.CheckBox chkUseClosest;
		public System.Windows.Forms.RadioButton _optTopology_0;
		public System.Windows.Forms.Label Label4;
		public System.Windows.Forms.Panel Picture1;
		public System.Windows.Forms.GroupBox Frame5;
		public System.Windows.Forms.TabPage _ssTab_TabPage1;
		public System.Windows.Forms.Label Label5;
		public System.Windows.Forms.Label Label6;
		public System.Windows.Forms.ListView lstFieldMapping;
		public System.Windows.Forms.Button cmdRemove;
		public System.Windows.Forms.Button cmdClear;
		public System.Windows.Forms.ListBox lstGISFields;
		public System.Windows.Forms.Button cmdAdd;
		public System.Windows.Forms.Button cmdAutoMap;
		public System.Windows.Forms.TabPage _ssTab_TabPage2;
		public System.Windows.Forms.TabControl ssTab;
		public System.Windows.Forms.RadioButton _optUpdate_1;
		public System.Windows.Forms.RadioButton _optUpdate_0;
		public System.Windows.Forms.RadioButton _optUpdate_2;
		public System.Windows.Forms.RadioButton _optRelateType_0;
		public System.Windows.Forms.RadioButton _optRelateType_1;
		private System.ComponentModel.IContainer components;
		public System.Windows.Forms.CheckBox chkProcessGUID;

		/// <summary>
		/// The steps must run in this order: list slots, then the data-source copy, then controls,
		/// then record data. ReadData needs the filled combos, and InitControl reads m_oDataSource.
		/// </summary>
		public async Task<bool> Init(Obvebex.Common.CHaExgDataSource[] oDataSource)
		{
			bool functionReturnValue = false;

			// Every slot is allocated up front because later code dereferences m_oMapField[index]
			// for any combo index without a null check, except in GetFieldMapping.
			for(int i = 0; i < m_nInfoMaxMapType; i++)
            {
				m_oMapField[i] = new Obvebex.Common.HnStrList();
				m_oGISField[i] = new Obvebex.Common.HnStrList();
			}
			
			m_bOk = false;
			
			// Copies the references into a new array owned by the form. InitControl reads entries
			// 0..28, so the caller must pass at least 29 sources.
			m_oDataSource = new Obvebex.Common.CHaExgDataSource[oDataSource.GetLength(0)];
			oDataSource.CopyTo(m_oDataSource, 0);
			
			// InitControl returns false only when the relate-ID combo cannot be initialised. In
			// that case ReadData is skipped and Init returns false.
			functionReturnValue = InitControl();
			
			if(functionReturnValue)
            {
				functionReturnValue = await ReadData();
			}
			
			return functionReturnValue;
		}

		private bool InitControl()
		{
			bool functionReturnValue = false;	
			
			// The buttons are grouped into lists so that handlers can use IndexOf and code can
			// address a button by the stored numeric value.
			optRelateType = new System.Collections.Generic.List<RadioButton>();
            optRelateType.Add(_optRelateType_0);
            optRelateType.Add(_optRelateType_1);

            optTopology = new System.Collections.Generic.List<RadioButton>();
			optTopology.Add(_optTopology_0);
			optTopology.Add(_optTopology_1);
			optTopology.Add(_optTopology_2);

            optUpdate = new System.Collections.Generic.List<RadioButton>();
            optUpdate.Add(_optUpdate_0);
            optUpdate.Add(_optUpdate_1);
            optUpdate.Add(_optUpdate_2);

			
			functionReturnValue = false;
			
			lstFieldMapping.Columns.Clear();
			// The model-field column takes two thirds of the list width and the GIS column one
			// third. For example, a width of 300 gives columns of 200 and 100.
			lstFieldMapping.Columns.Add("H2OMAPFields", Obvebex.Common.GlobalConst.APP_TITLE + " Fields", 2 * lstFieldMapping.Width / 3);
			lstFieldMapping.Columns.Add("GISFields", "GIS Fields", lstFieldMapping.Width / 3);
			
			// These are defaults only. ReadData overwrites each one whose record field exists.
			optRelateType[0].Checked = true;
			optTopology[0].Checked = true;
			
			txtDistance.Text = (5.ToString());
			chkUseClosest.CheckState = CheckState.Checked;

			cmbH2OMAPData.Items.Clear();
			cmbH2OMAPData.Items.Add("Junction Tables");
			cmbH2OMAPData.Items.Add("Tank Tables");
			cmbH2OMAPData.Items.Add("Reservoir Tables");
			cmbH2OMAPData.Items.Add("Pump Tables");
			cmbH2OMAPData.Items.Add("Valve Tables");
			cmbH2OMAPData.Items.Add("Pipe Tables");
			
			// Appends titles 0..28, which become combo indices 6..34. Combo index i is therefore
			// mapped back to m_oDataSource[i - 6] in the change handler.
			for(int i = 0; i <= 28; i++)
            {
				cmbH2OMAPData.Items.Add(m_oDataSource[i].m_sTitle);
			}
			
			// Layer/table Relate ID DataCombo box controller
			m_oDataCombo = new Obvebex.Common.Core.Classes.CHaDataCombo();
			if(!m_oDataCombo.Init(cmbOutRelateID, 83, true, false, true))
            {
				m_oDataCombo = null;
				return functionReturnValue;
			}
			
			// Update direction data
			cmdUpdateDirection.Items.Clear();
			// Each entry's position equals the UPDATEDR value stored in the record (0, 1 or 2).
			cmdUpdateDirection.Items.Add("0: Bi-Direction");
			cmdUpdateDirection.Items.Add("1: Load Only");
			cmdUpdateDirection.Items.Add("2: Save Only");
			
			// Get layer/table field list
			if(!(m_pTable == null))
            {
				IReadOnlyList<ArcGIS.Core.Data.Field> oFields = m_pTable.GetDefinition().GetFields();
				
				cmbGISIDField.Items.Clear();
				for(int i = 0; i <= oFields.Count - 1; i++)
                {
					Field oField = oFields[i];
					
					cmbGISIDField.Items.Add(oField.Name);
				}
			}
			
			functionReturnValue = true;
			
			return functionReturnValue;
		}
		
		/// <summary>
		/// Parses the "name (category)" text of lblGISDatabase. For example, "Roads (Some Table)"
		/// gives the category "Some Table", whose last word "Table" marks a plain table. An empty
		/// label counts as not a table.
		/// </summary>
		private void CheckEnable()
		{
			Obvebex.HaTools.CHaStrHandle oStr = new Obvebex.HaTools.CHaStrHandle();
			string sCat = "";
			bool bIsTable = false;
			
			// Join the Dataset & Category
			sCat = lblGISDatabase.Text;
			if(sCat.Length > 0)
            {
				sCat = oStr.AfterFirstToken(lblGISDatabase.Text, "(");
				sCat = oStr.GetFirstToken(sCat, ")");
				bIsTable = oStr.LastToken(sCat, " ") == "Table";
			}
			
			// Combo indices 0..5 are the network element types. Update option 2 and relate type 1
			// are allowed only for those types, and only on a non-table source.
			optUpdate[2].Enabled = cmbH2OMAPData.SelectedIndex <= 5 && !bIsTable;
            optRelateType[1].Enabled = cmbH2OMAPData.SelectedIndex <= 5 && !bIsTable;
            // Relate type 0 is re-enabled here but is never disabled by this method.
            if(cmbH2OMAPData.SelectedIndex > 5 || bIsTable)
            {
                optRelateType[0].Enabled = true;
            }

            // Assigning new IDs and updating geometry apply only to the network element types at
            // indices 0..5.
            chkAssignNewIDs.Enabled = cmbH2OMAPData.SelectedIndex <= 5;
			chkUpdateGeo.Enabled = cmbH2OMAPData.SelectedIndex <= 5;
		}
		
		/// <summary>
		/// Single entry point for both directions: true validates and saves, false reloads the
		/// controls from m_oRec.
		/// </summary>
		private async Task<bool> UpdateData(bool bSaveValidate)
		{
			bool functionReturnValue = false;
			
			functionReturnValue = false;
			if(bSaveValidate)
            {
				functionReturnValue = SaveData();
			} else
            {
				functionReturnValue = await ReadData();
			} 
			
			return functionReturnValue;
		}
		
		/// <summary>
		/// Every record field is optional. A FindField result of 0 or less leaves the control at
		/// the default set in InitControl. Data type, direction and relate options are restored
		/// first, and the field mapping is applied at the end.
		/// </summary>
		private async Task<bool> ReadData()
		{
			// The connection data type
			Obvebex.HaTools.CHaControl oControl = new Obvebex.HaTools.CHaControl();
			Obvebex.HaTools.CHaStrHandle oStr = new Obvebex.HaTools.CHaStrHandle();
			int nFieldIndex = m_oRec.FindField("DATABASE", 1);
			if(nFieldIndex > 0)
            {
				lblGISDataSource.Text = Obvebex.HaTools.CHaStrHandle.StrTrim(m_oRec.Item(nFieldIndex).Value);
			}
			string sDtSet = "";
			string sCat = "";
			nFieldIndex = m_oRec.FindField("DATASET", 1);
			if(nFieldIndex > 0)
            {
				sDtSet = Obvebex.HaTools.CHaStrHandle.StrTrim(m_oRec.Item(nFieldIndex).Value);
			}
			nFieldIndex = m_oRec.FindField("CATEGORY", 1);
			if(nFieldIndex > 0)
            {
				sCat = Obvebex.HaTools.CHaStrHandle.StrTrim(m_oRec.Item(nFieldIndex).Value);
			}
			// The label is built only when both parts exist. CheckEnable and SaveData parse this
			// exact "dataset (category)" format back.
			if(sDtSet.Length > 0 && sCat.Length > 0)
            {
				lblGISDatabase.Text = sDtSet + " (" + sCat + ")";
			} 
			
			// Read GIS field
			m_pTable = await Obvebex.Common.Core.CHaCommonMapUtl.GetITable(lblGISDataSource.Text, sDtSet, sCat, true);
			if(!(m_pTable == null))
            {
				m_bIsTable = oStr.LastToken(sCat, " ") == "Table";
				
				// Refills the ID-field combo from the opened table so that IDFIELD can be selected
				// by name below.
				IReadOnlyList<ArcGIS.Core.Data.Field> oFields = await Obvebex.Common.Core.CHaLayerSrv.GetFields(m_pTable);
				cmbGISIDField.Items.Clear();
				for(int i = 0; i <= oFields.Count - 1; i++)
                {
					Field oField = oFields[i];
					cmbGISIDField.Items.Add(oField.Name);
				}
			}
			
			// H2OMAP Data type
			nFieldIndex = m_oRec.FindField("DATATYPE", 1);
			if(nFieldIndex > 0)
            {
				// Setting SelectedIndex raises cmbH2OMAPData_SelectedIndexChanged, which rebuilds
				// the grid for the type. ReadFieldMappingInfo runs afterwards and replaces
				// whatever the handler put in the per-type lists.
				cmbH2OMAPData.SelectedIndex = m_oRec.Item(nFieldIndex).ToInt32;
			}
			
			// H2OMAP Data direction
			nFieldIndex = m_oRec.FindField("UPDATEDR", 1);
			// The stored value is used directly as the index 0..2 of the direction combo.
			cmdUpdateDirection.SelectedIndex = m_oRec.Item(nFieldIndex).ToInt32;
			
			// Relation type
			nFieldIndex = m_oRec.FindField("RELATE", 1);
			if(nFieldIndex > 0)
            {
				// A stored 1 selects relate type 1; any other value selects type 0.
				if(m_oRec.Item(nFieldIndex).ToInt32 == 1)
                {
					optRelateType[1].Checked = true;
				} else
                {
                    optRelateType[0].Checked = true;
                } 
			}
			
			// GIS ID field
			string sFld = "";
			nFieldIndex = m_oRec.FindField("IDFIELD", 1);
			if(nFieldIndex > 0)
            {
				sFld = Obvebex.HaTools.CHaStrHandle.StrTrim(m_oRec.Item(nFieldIndex).Value);
			}
			oControl.SelectComboItem(cmbGISIDField, sFld);
			
			// Assign new IDs
			nFieldIndex = m_oRec.FindField("NEWID", 1);
			if(nFieldIndex > 0)
            {
				chkAssignNewIDs.CheckState = m_oRec.Item(nFieldIndex).ToBool ? CheckState.Checked : CheckState.Unchecked;
			} 
			
			// GIS update type
			optUpdate[1].Checked = true;
			nFieldIndex = m_oRec.FindField("TYPE", 1);
			if(nFieldIndex > 0)
            {
				if(m_oRec.Item(nFieldIndex).ToInt32 == 0)
                {
					optUpdate[0].Checked = true;
				} else if(m_oRec.Item(nFieldIndex).ToInt32 == 1)
                {
					optUpdate[1].Checked = true;
				} else if(m_oRec.Item(nFieldIndex).ToInt32 == 2)
                {
					optUpdate[2].Checked = true;
				} else
                {
                    optUpdate[1].Checked = true;
                } 
			}
			// update GIS data
			nFieldIndex = m_oRec.FindField("GEOMETRY", 1);
			if(nFieldIndex > 0)
            {
				chkUpdateGeo.CheckState = m_oRec.Item(nFieldIndex).ToBool ? CheckState.Checked : CheckState.Unchecked;
			} 
			
			// Relation topology type
			nFieldIndex = m_oRec.FindField("TOPOTYPE", 1);
			if(nFieldIndex > 0)
            {
				// The stored value is converted to Int16 and used as the button index, so it must
				// be 0, 1 or 2.
				optTopology[(int)System.Convert.ToInt16(m_oRec.Item(nFieldIndex).Value)].Checked = true;
			} 
			// Relation topology distance
			nFieldIndex = m_oRec.FindField("DISTANCE", 1);
			if(nFieldIndex > 0)
            {
				txtDistance.Text = System.Convert.ToString(m_oRec.Item(nFieldIndex).Value);
			} 
			// Filter
			nFieldIndex = m_oRec.FindField("FILTER", 1);
			if(nFieldIndex > 0)
            {
				txtFilter.Text = Obvebex.HaTools.CHaStrHandle.StrTrim(m_oRec.Item(nFieldIndex).Value);
			} 
			// Relate ID
			nFieldIndex = m_oRec.FindField("RELATEID", 1);
			if(nFieldIndex > 0)
            {
				m_oDataCombo.SelectItem(Obvebex.HaTools.CHaStrHandle.StrTrim(m_oRec.Item(nFieldIndex).Value));
			}
			
			// Batch import data
			nFieldIndex = m_oRec.FindField("BATCHEX", 1);
			if(nFieldIndex > 0)
            {
				chkBatchEx.CheckState = m_oRec.Item(nFieldIndex).ToBool ? CheckState.Checked : CheckState.Unchecked;
			} 
			
			// Check domain
			nFieldIndex = m_oRec.FindField("DOMAIN", 1);
			if(nFieldIndex > 0)
            {
				chkDomain.CheckState = m_oRec.Item(nFieldIndex).ToBool ? CheckState.Checked : CheckState.Unchecked;
			} 
			// Check active
			nFieldIndex = m_oRec.FindField("ACTIVE", 1);
			if(nFieldIndex > 0)
            {
				chkActive.CheckState = m_oRec.Item(nFieldIndex).ToBool ? CheckState.Checked : CheckState.Unchecked;
			}
			//FormatGUID
			chkProcessGUID.Checked = false;
            nFieldIndex = m_oRec.FindField("FMTGUID", 1);
			if(nFieldIndex > 0)
            {
				chkProcessGUID.CheckState = m_oRec.Item(nFieldIndex).ToBool ? CheckState.Checked : CheckState.Unchecked;
			}
			
			// Read field mapping information
			ReadFieldMappingInfo();
			await ResetGISFields();
			GetFieldMapping(cmbH2OMAPData.SelectedIndex);
			
			return true;
		}
		
		/// <summary>
		/// Loads this layer's stored mapping rows, ordered by SEQ, into the list slot of the
		/// currently selected data type. Column 3 of each row is the model key and column 4 is the
		/// GIS field. When no type is selected, nothing is stored but the method still returns
		/// true.
		/// </summary>
		private bool ReadFieldMappingInfo()
		{
			bool functionReturnValue = false;
			functionReturnValue = false;
			
			// This local hides the m_pTable field within the method, so the finally block resets
			// only the mapping table and leaves the GIS table untouched.
			XDBTable m_pTable = null;
			try
			{
				//-----------------------------------------------
				// Getting link field map table
				//-----------------------------------------------
				Obvebex.DataAccess.HnRecSet oRecSet = new Obvebex.DataAccess.HnRecSet();
				m_pTable = Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTableEx(Obvebex.Common.GlobalEnum.TableInfo.TableInfoGISFdata, -999, -999);
				if(m_pTable == null)
                {
					return false;
				}
				// Getting layer ID
				string sLayerID = "";
				// Item 1 of the record is the layer ID. An empty ID returns false before any query
				// runs.
				sLayerID = Obvebex.HaTools.CHaStrHandle.StrTrim(m_oRec.Item(1).Value);
				if(sLayerID.Length < 1)
                {
					return false;
				}
				// Search all field mapping records of the layer
				int nRecCount = m_pTable.Query("ID= '" + sLayerID.Replace("'", "''") + " '", "SEQ", oRecSet, 1);
				
				// Clear document object
				int nIndex = cmbH2OMAPData.SelectedIndex;
				
				if(nIndex > -1)
                {
					m_oMapField[nIndex].Reset();
					m_oGISField[nIndex].Reset();
					// Record-set rows are 1-based, so rows 1..nRecCount are copied in SEQ order.
					for(int i = 1; i <= nRecCount; i++)
                    {
						m_oMapField[nIndex].Add(Obvebex.HaTools.CHaStrHandle.StrTrim(oRecSet.Item(i).Item(3).Value), "");
						m_oGISField[nIndex].Add(Obvebex.HaTools.CHaStrHandle.StrTrim(oRecSet.Item(i).Item(4).Value), "");
					}
				}
				
				functionReturnValue = true;
				return functionReturnValue;
			}
            catch(Exception exp)
			{
				// The error is reported and the method falls through to return false.
				CMsgSrv.SysMsg("Read field mapping data: " + exp.ToString(), MsgType.MSG_ERROR, MsgPlace.PLACE_LOAD, MsgBoxStyle.Information);
			
			} finally
            {
				if(!(m_pTable == null))
                {
					m_pTable.Reset();
				}
				m_pTable = null;
			}
			
			return functionReturnValue;
		}
		
		/// <summary>
		/// Rejects an empty data source. Otherwise it writes every field that exists in m_oRec from
		/// the controls. It returns the result of SaveFieldMappingInfo, so the dialog closes only
		/// if the mapping rows were also written.
		/// </summary>
		private bool SaveData()
		{
			int nFieldIndex;
			
			Obvebex.HaTools.CHaStrHandle oStr = new Obvebex.HaTools.CHaStrHandle();
			
			string sDtSet;
			string sCat;
			
			if(lblGISDataSource.Text.Trim() == "")
            {
				System.Windows.Forms.MessageBox.Show("Invalid data source. ");
				return false;
			}
			
			// Data source
			nFieldIndex = m_oRec.FindField("DATABASE", 1);
			if(nFieldIndex > 0)
            {
				m_oRec.Item(nFieldIndex).Value = lblGISDataSource.Text;
			}
			// Splits the label built by ReadData or the chooser. The dataset is the text before
			// "(" and the category is the text between "(" and ")".
			sDtSet = oStr.GetFirstToken(lblGISDatabase.Text, "(");
			sCat = oStr.AfterFirstToken(lblGISDatabase.Text, "(");
			sCat = oStr.GetFirstToken(sCat, ")");
			// Dataset
			nFieldIndex = m_oRec.FindField("DATASET", 1);
			if(nFieldIndex > 0)
            {
				m_oRec.Item(nFieldIndex).Value = sDtSet;
			}
			// Category
			nFieldIndex = m_oRec.FindField("CATEGORY", 1);
			if(nFieldIndex > 0)
            {
				m_oRec.Item(nFieldIndex).Value = sCat;
			}
			
			// H2OMAP Data type
			nFieldIndex = m_oRec.FindField("DATATYPE", 1);
			if(nFieldIndex > 0)
            {
				// The combo index is stored as is, and ReadData assigns it straight back to
				// SelectedIndex.
				m_oRec.Item(nFieldIndex).Value = cmbH2OMAPData.SelectedIndex;
			}
			// H2OMAP Data direction
			nFieldIndex = m_oRec.FindField("UPDATEDR", 1);
			m_oRec.Item(nFieldIndex).Value = cmdUpdateDirection.SelectedIndex;
			// Relation type
			nFieldIndex = m_oRec.FindField("RELATE", 1);
			if(nFieldIndex > 0)
            {
				// The inverse of ReadData: relate type 1 stores 1, and anything else stores 0.
				m_oRec.Item(nFieldIndex).Value = optRelateType[1].Checked ? 1 : 0;
			} 
			// GIS ID field
			nFieldIndex = m_oRec.FindField("IDFIELD", 1);
			if(nFieldIndex > 0)
            {
				m_oRec.Item(nFieldIndex).Value = cmbGISIDField.Text;
			} 
			
			// Assign new IDs
			nFieldIndex = m_oRec.FindField("NEWID", 1);
			if(nFieldIndex > 0)
            {
				// Check boxes are stored as booleans, and ReadData reads them back with ToBool.
				m_oRec.Item(nFieldIndex).Value = chkAssignNewIDs.CheckState == CheckState.Checked;
			} 
			// GIS update type
			nFieldIndex = m_oRec.FindField("TYPE", 1);
			if(nFieldIndex > 0)
            {
				// Mirrors ReadData: stores 0, 1 or 2, and stores 1 when no button is checked.
				if(optUpdate[0].Checked)
                {
					m_oRec.Item(nFieldIndex).Value = 0;
				} else if(optUpdate[1].Checked)
                {
					m_oRec.Item(nFieldIndex).Value = 1;
				} else if(optUpdate[2].Checked)
                {
					m_oRec.Item(nFieldIndex).Value = 2;
				} else
                {
                    m_oRec.Item(nFieldIndex).Value = 1;
                } 
			}
			// update GIS data
			nFieldIndex = m_oRec.FindField("GEOMETRY", 1);
			if(nFieldIndex > 0)
            {
				m_oRec.Item(nFieldIndex).Value = chkUpdateGeo.CheckState == CheckState.Checked;
			} 
			// Relation topology type
			nFieldIndex = m_oRec.FindField("TOPOTYPE", 1);
			if(nFieldIndex > 0)
            {
				// If no topology button is checked, the stored value is left unchanged.
				if(optTopology[0].Checked)
                {
					m_oRec.Item(nFieldIndex).Value = 0;
				} else if(optTopology[1].Checked)
                {
					m_oRec.Item(nFieldIndex).Value = 1;
				} else if(optTopology[2].Checked)
                {
					m_oRec.Item(nFieldIndex).Value = 2;
				}
			}
			// Relation topology distance
			nFieldIndex = m_oRec.FindField("DISTANCE", 1);
			if(nFieldIndex > 0)
            {
				// The distance text is converted with Str2Dbl before storing, so the record holds
				// a number rather than the typed text.
				m_oRec.Item(nFieldIndex).Value = oStr.Str2Dbl(txtDistance.Text);
			} 
			
			// Filter
			nFieldIndex = m_oRec.FindField("FILTER", 1);
			if(nFieldIndex > 0)
            {
				m_oRec.Item(nFieldIndex).Value = txtFilter.Text.Trim();
			} 
			// Relate ID
			nFieldIndex = m_oRec.FindField("RELATEID", 1);
			if(nFieldIndex > 0)
            {
				// Only the text before the first comma of the relate combo is stored, which is the
				// same token the change handler uses as the relate table name.
				m_oRec.Item(nFieldIndex).Value = oStr.GetFirstToken(cmbOutRelateID.Text, ",");
			} 
			
			// Batch import data
			nFieldIndex = m_oRec.FindField("BATCHEX", 1);
			if(nFieldIndex > 0)
            {
				m_oRec.Item(nFieldIndex).Value = chkBatchEx.CheckState == CheckState.Checked;
			} 
			
			// Check Domain
			nFieldIndex = m_oRec.FindField("DOMAIN", 1);
			if(nFieldIndex > 0)
            {
				m_oRec.Item(nFieldIndex).Value = chkDomain.CheckState == CheckState.Checked;
			} 
			// Check Active
			nFieldIndex = m_oRec.FindField("ACTIVE", 1);
			if(nFieldIndex > 0)
            {
				m_oRec.Item(nFieldIndex).Value = chkActive.CheckState == CheckState.Checked;
			}
			//FormatGUID
			nFieldIndex = m_oRec.FindField("FMTGUID", 1);
			if(nFieldIndex > 0)
            {
				m_oRec.Item(nFieldIndex).Value = chkProcessGUID.CheckState == CheckState.Checked;
			}
			
			return SaveFieldMappingInfo();
		}
		
		/// <summary>
		/// Rewrites this layer's mapping rows to match the selected type's lists. Existing rows are
		/// overwritten in place, extra pairs are appended, and surplus rows are removed. For
		/// example, 5 stored rows and 3 pairs overwrite rows 1..3 and delete rows 5 and 4. With 2
		/// stored rows and 4 pairs, rows 1..2 are overwritten and rows 3..4 are appended.
		/// </summary>
		private bool SaveFieldMappingInfo()
		{
			bool functionReturnValue = false;
			functionReturnValue = false;
			
			XDBTable m_pTable = null;
			
			try
			{
				//-----------------------------------------------
				// Getting garsalor mapping data command table
				//-----------------------------------------------
				Obvebex.DataAccess.HnRecSet oRecSet = new Obvebex.DataAccess.HnRecSet();
				m_pTable = Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTableEx(Obvebex.Common.GlobalEnum.TableInfo.TableInfoGISFdata, -999, -999);
				if(m_pTable == null)
                {
					return false;
				}
				// Getting layer ID
				string sLayerID = "";
				sLayerID = Obvebex.HaTools.CHaStrHandle.StrTrim(m_oRec.Item(1).Value);
				if(sLayerID.Length < 1)
                {
					return false;
				}
				Obvebex.HaTools.CHaStrHandle oStr = new Obvebex.HaTools.CHaStrHandle();
				
				// Loads the rows currently stored under the layer ID, so that their count decides
				// which rows are overwritten and which are added.
				int nRecCount = m_pTable.SeekRecSet(sLayerID, oRecSet, 1);
				// Clear document object
				int nIndex = cmbH2OMAPData.SelectedIndex;
				int nFieldCount;
				if(nIndex > -1)
                {
					nFieldCount = m_oMapField[nIndex].Count;
					// Rows are written only when both lists have entries. The removal step below
					// still runs, so an empty mapping (nFieldCount 0) deletes every stored row for
					// the layer.
					if(m_oMapField[nIndex].Count > 0 && m_oGISField[nIndex].Count > 0)
                    {
						//-----------------------------------------------
						// Write field mapping data to table
						//-----------------------------------------------
						Obvebex.DataAccess.HnRecord oRec = new Obvebex.DataAccess.HnRecord();
						// The blank record is filled with the next SEQ values for each pair beyond
						// the stored rows and then added to the set.
						m_pTable.BlankRecord(oRec);
						for(int i = 1; i <= nFieldCount; i++)
                        {
							if(nRecCount >= i)
                            {
								oRecSet.Item(i).Item(1).Value = sLayerID;
								oRecSet.Item(i).Item(2).Value = i;
								// Only the grid text before the first space is stored. For
								// example, "Junction->ELEV (Elevation: ft)" is stored as
								// "Junction->ELEV". GetMappingListItem matches rows by this same
								// first token, so the two formats must stay in step.
								oRecSet.Item(i).Item(3).Value = oStr.GetFirstToken(m_oMapField[nIndex].Item(i).Str, " ");
								oRecSet.Item(i).Item(4).Value = m_oGISField[nIndex].Item(i).Str;
							} else
                            {
								oRec.Item(1).Value = sLayerID;
								oRec.Item(2).Value = i;
								oRec.Item(3).Value = oStr.GetFirstToken(m_oMapField[nIndex].Item(i).Str, " ");
								oRec.Item(4).Value = m_oGISField[nIndex].Item(i).Str;
								
								oRecSet.Add(oRec, true);
							}
						}
					}
					
					if(nRecCount > nFieldCount)
                    {
						// Rows are removed from the highest index down so that the remaining lower
						// indices stay valid while deleting.
						for(int i = nRecCount; i >= nFieldCount + 1; i--)
                        {
							oRecSet.Remove(i);
						}
					}
					
					// The set is written back only when a data type is selected; otherwise the
					// method returns false.
					functionReturnValue = m_pTable.UpdateRecSetEx(sLayerID, oRecSet, true, false, true);
				}
				
				return functionReturnValue;
			}
            catch(Exception exp)
			{
				CMsgSrv.SysMsg("Save field mapping data: " + exp.ToString(), MsgType.MSG_ERROR, MsgPlace.PLACE_LOAD, MsgBoxStyle.Information);
			
			} finally
            {
				if(!(m_pTable == null))
                {
					m_pTable.Reset();
				}
				m_pTable = null;
			}
			return functionReturnValue;
		}
		
		public void chkAssignNewIDs_CheckStateChanged(System.Object eventSender, System.EventArgs eventArgs)
		{
			
			// When new IDs are assigned, the GIS ID field is not used, so its label and combo are
			// disabled.
			lblGISIDField.Enabled = chkAssignNewIDs.CheckState == CheckState.Unchecked;
			cmbGISIDField.Enabled = chkAssignNewIDs.CheckState == CheckState.Unchecked;
		}
		
		public void cmbGISIDField_TextChanged(System.Object eventSender, System.EventArgs eventArgs)
		{
		}
		
		/// <summary>
		/// Rebuilds the model-field grid for the selected data type and then reapplies the stored
		/// mapping. An empty combo or no selection does nothing.
		/// </summary>
		public void cmbH2OMAPData_SelectedIndexChanged(System.Object eventSender, System.EventArgs eventArgs)
		{
			if(cmbH2OMAPData.Items.Count < 1)
            {
				return;
			}
			
			if(cmbH2OMAPData.SelectedIndex < 0)
            {
				return;
			}
			// Before the grid rows are replaced, every mapped GIS name is first returned to
			// lstGISFields.
			cmdClear_Click(cmdClear, new System.EventArgs());
			
			XDBTable oTable = null;

			try
			{
				Obvebex.HaTools.CHaWinAPI oWinAPI = new Obvebex.HaTools.CHaWinAPI();
				Obvebex.HaTools.CHaStrHandle oStr = new Obvebex.HaTools.CHaStrHandle();
				int nMapType;
				int[] nTable = new int[4];
				int nTableIndex;
				int nFieldIndex;
				int nFieldCount;
				Obvebex.DataAccess.HnRecord oRec;
				Obvebex.DataAccess.HnTableInfo oInfoTable;
				string sTable;
				Obvebex.DataAccess.HnFieldInfoEx oInfoField;
				
				// Skip separator item
				if(cmbH2OMAPData.GetItemText(cmbH2OMAPData.Items[cmbH2OMAPData.SelectedIndex]) == "-----------------")
                {
					cmbH2OMAPData.SelectedIndex = cmbH2OMAPData.SelectedIndex + 1;
				}
				
				CheckEnable();
				
				if(!(m_pTable == null))
                {
					// Using new GarsaLor layer mapping data structure
					SetFieldMapping();
				}
				
				// Initial variable data
				nMapType = cmbH2OMAPData.SelectedIndex;
				// The first table depends on whether the type is a node element. The other three
				// come from GetJoinTableInfo with selectors 0, 1 and 2, and a value of 0 or less
				// skips that table below.
				if(CHaModelSrv.Instance.IsNodeElm(nMapType))
                {
					nTable[0] = 51;
				} else
                {
					nTable[0] = 40;
				}
				nTable[1] = CHaXDBSrv.Instance.GetJoinTableInfo(0, nMapType); // Geo
				nTable[2] = CHaXDBSrv.Instance.GetJoinTableInfo(1, nMapType); // Pattern
				nTable[3] = CHaXDBSrv.Instance.GetJoinTableInfo(2, nMapType); // Curve
				
				oRec = new Obvebex.DataAccess.HnRecord();
				
				lblOutRelateID.Enabled = false;
				cmbOutRelateID.Enabled = false;
				cmdOutRelate.Enabled = false;
				sTable = "";
				
				lstFieldMapping.Items.Clear();
				
				// Indices 0..5 list fields from up to four network tables. Higher indices go to
				// m_oDataSource[index - 6], chosen by the source's title.
				if(cmbH2OMAPData.SelectedIndex <= 5)
                {
					for(nTableIndex = 0; nTableIndex <= 3; nTableIndex++)
                    {
						if(nTable[nTableIndex] > 0)
                        {
							// No Pattern table and Curve table
							if(nTableIndex == 3 && !oWinAPI.FileExists(CHaXDBSrv.Instance.GetTablePath(nTable[nTableIndex]) + ".DBF"))
                            {
								break;
							}
							
							// Get garsaLor input mapping table data
							oInfoTable = Obvebex.Common.Core.CHaXDBSrv.Instance.TableInfo(nTable[nTableIndex]);
							oTable = Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTableEx(nTable[nTableIndex], -999, -999);
							if(!(oTable == null) && oTable.BlankRecord(oRec))
                            {
								nFieldCount = oRec.Count;
								
								// Field 1 is skipped. Reserved fields also show their title, and a
								// unit tag when the unit index is above -1. Each row begins
								// "Table->FIELD" followed by a space, which makes the first-space
								// token the mapping key.
								for(nFieldIndex = 2; nFieldIndex <= nFieldCount; nFieldIndex++)
                                {
									//for attributes to be mapped which have units (HEAD, DEMAND etc)
									if(nFieldIndex <= oInfoTable.m_nReservedFields)
                                    {
										oInfoField = oInfoTable.ItemEx(nFieldIndex);
										if(oInfoField.m_nUnitIndex > -1)
                                        {
											//append unit description to field map
											lstFieldMapping.Items.Add(oInfoTable.m_sName + "->" + oRec.Item(nFieldIndex).m_strName + " (" + oInfoTable.field(nFieldIndex, 1).m_sTitle + ": " + Obvebex.Common.Core.CHaCommonMapUtl.GetUnitTag(oInfoField.m_nUnitIndex, -1, false) + ")");
										} else
                                        {
											lstFieldMapping.Items.Add(oInfoTable.m_sName + "->" + oRec.Item(nFieldIndex).m_strName + " (" + oInfoTable.field(nFieldIndex, 1).m_sTitle + ")");
										}
									} else
                                    {
										lstFieldMapping.Items.Add(oInfoTable.m_sName + "->" + oRec.Item(nFieldIndex).m_strName);
									}
								}
							} 
							if(!(oTable == null))
                            {
								oTable.Reset();
							}
							oTable = null;
						} 
					}
				} else if(m_oDataSource[cmbH2OMAPData.SelectedIndex - 5 - 1].m_sTitle == "Output Relate")
                {
					lblOutRelateID.Enabled = true;
					cmbOutRelateID.Enabled = true;
					cmdOutRelate.Enabled = true;
					
					// Output relation table data
					if(cmbOutRelateID.Items.Count > 0)
                    {
						// The relate table name is the text before the first comma of the selected
						// relate item. With nothing selected, no fields are listed.
						if(cmbOutRelateID.SelectedIndex > -1)
                        {
							sTable = oStr.GetFirstToken(cmbOutRelateID.GetItemText(cmbOutRelateID.Items[cmbOutRelateID.SelectedIndex]), ",");
						}
					}
					if(sTable.Length > 0)
                    {
						// The relate table is opened from the Relate folder under the project
						// database path.
						oTable = Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTable(Obvebex.Common.Core.CHaPrjSrv.GetPrjDBPath() + "\\Relate\\" + sTable, -999, -999);
						if(!(oTable == null) && oTable.BlankRecord(oRec))
                        {
							nFieldCount = oRec.Count;
							for(nFieldIndex = 2; nFieldIndex <= nFieldCount; nFieldIndex++)
                            {
								lstFieldMapping.Items.Add(sTable + "->" + oRec.Item(nFieldIndex).m_strName);
							}
						}
					}
				} else if(m_oDataSource[cmbH2OMAPData.SelectedIndex - 5 - 1].m_sTitle == "Customer Point")
                {
					int nCount = CHaSrvCriticalityAnalysis.dictInputFieldsCP.Count;
					foreach (var kvp in CHaSrvCriticalityAnalysis.dictInputFieldsCP)
                    {
						// The ID key is not offered as a mappable field.
						if (kvp.Key != "ID")
							lstFieldMapping.Items.Add("CustomerPoint->" + kvp.Key);
					}
				} else if (m_oDataSource[cmbH2OMAPData.SelectedIndex - 5 - 1].m_sTitle == "System Valve")
				{
					int nCount = CHaSrvCriticalityAnalysis.dictInputFieldsSV.Count;
					foreach (var kvp in CHaSrvCriticalityAnalysis.dictInputFieldsSV)
					{
						if (kvp.Key != "ID")
							lstFieldMapping.Items.Add("SystemValve->" + kvp.Key);
					}
				} else
                {
					// Output data table
					oInfoTable = Obvebex.Common.Core.CHaXDBSrv.Instance.TableInfo(m_oDataSource[cmbH2OMAPData.SelectedIndex - 6].m_nTableInfo);
					oTable = Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTableEx(m_oDataSource[cmbH2OMAPData.SelectedIndex - 6].m_nTableInfo, -999, -999);
					if(!(oTable == null) && !(oInfoTable == null) && oTable.BlankRecord(oRec))
                    {
						nFieldCount = oRec.Count;
						for(nFieldIndex = 2; nFieldIndex <= nFieldCount; nFieldIndex++)
                        {
							lstFieldMapping.Items.Add(oInfoTable.m_sName + "->" + oRec.Item(nFieldIndex).m_strName);
						}
					}
				}
				
				// Get GIS field data
				if(m_pTable == null)
                {
					return;
				}
				GetFieldMapping(cmbH2OMAPData.SelectedIndex);
				lblH2OMAPDataTyp.Text = "GarsaLor Data Spatial Type: ";
				
				// The relate controls are enabled only for the last combo entry. With 35 items,
				// that is index 34.
				cmbOutRelateID.Enabled = cmbH2OMAPData.SelectedIndex == (cmbH2OMAPData.Items.Count - 1);
				cmdOutRelate.Enabled = cmbH2OMAPData.SelectedIndex == (cmbH2OMAPData.Items.Count - 1);
				
				return;
				
			} catch
            {
                return;
            } finally
            {
				if(!(oTable == null))
                {
					oTable.Reset();
				}
				oTable = null;
			}
			
		}

		public void cmbOutRelateID_SelectedIndexChanged(object eventSender, System.EventArgs eventArgs)
		{
			// Only output relate talbe item
			if(cmbH2OMAPData.Text == "Output Relate")
            {
				cmbH2OMAPData_SelectedIndexChanged(cmbH2OMAPData, new System.EventArgs());
			}
		}
		
		/// <summary>
		/// Requires both a selected GIS field and a selected grid row, and maps the GIS field onto
		/// the first selected row.
		/// </summary>
		public void cmdAdd_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			if(lstGISFields.Items.Count < 1)
            {
				return;
			}
			
			if(lstGISFields.SelectedIndex < 0)
            {
				return;
			}
			
			if(lstFieldMapping.Items.Count < 1)
            {
				return;
			}
			
			if(lstFieldMapping.SelectedItems.Count == 0)
            {
				return;
			}
			
			AddFieldMapping(lstGISFields.GetItemText(lstGISFields.Items[lstGISFields.SelectedIndex]), lstFieldMapping.SelectedItems[0]);
		}
		
		/// <summary>
		/// Matches each grid row to a GIS field of the same name, ignoring case. For example,
		/// "Pipe-&gt;DIAMETER (Diameter: in)" has the first token "Pipe-&gt;DIAMETER", whose field
		/// part "DIAMETER" matches a GIS field named "Diameter".
		/// </summary>
		public void cmdAutoMap_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			int nGISFldCount = lstGISFields.Items.Count;
			if(nGISFldCount < 1)
            {
				return;
			}
			int nFldMapCount = lstFieldMapping.Items.Count;
			if(nFldMapCount < 1)
            {
				return;
			}
			
			// Get same field names & same data type (hope)
			Obvebex.HaTools.CHaStrHandle oStr = new Obvebex.HaTools.CHaStrHandle();
			string sFieldName;
			int J;
			for(int I = 0; I <= nFldMapCount - 1; I++)
            {
				sFieldName = oStr.GetFirstToken(lstFieldMapping.Items[I].Text, " ");
				sFieldName = oStr.AfterFirstToken(sFieldName, ">");
				for(J = 0; J <= nGISFldCount - 1; J++)
                {
					if(lstGISFields.GetItemText(lstGISFields.Items[J]).ToUpper() == sFieldName.ToUpper())
                    {
						AddFieldMapping(lstGISFields.GetItemText(lstGISFields.Items[J]), lstFieldMapping.Items[I]);
						// AddFieldMapping removes the matched name from lstGISFields. The list
						// shrinks by one, and this count is reduced to keep the inner loop's bound
						// within range.
						nGISFldCount--;
						break;
					}
				}
			}
		}

        /// <summary>
        /// An async void event handler; any exception from the awaited calls is caught and reported
        /// in this handler.
        /// </summary>
        public async void cmdChooseFile_Click(System.Object eventSender, EventArgs eventArgs)
		{
			try
			{
				// Runs against the previous source label before the new item is chosen.
				CheckEnable();

				if (CHaMapSrv.Instance.AoApp == null)
					return;

				var openDialog = new OpenItemDialog()
				{
					MultiSelect = false,
				};
				openDialog.Filter = "tables_all";

				System.Nullable<bool> dlgResult = openDialog.ShowDialog();

				// The dialog result is not checked; an empty or null item list ends the handler
				// instead.
				var oItems = openDialog.Items;
				if (oItems == null)
					return;

				var oPList = oItems.ToList();

				if (oPList.Count < 1)
					return;

				Item oItem = oPList[0];
				if (oItem == null)
					return;

				Obvebex.HaTools.CHaStrHandle oStr = new Obvebex.HaTools.CHaStrHandle();
				string sCat = oItem.Type;

				//for feature services, this logic needs to be different
				if (oItem.Type.Contains("portal_url_featureservice"))
				{
					lblGISDataSource.Text = oStr.BeforeLastToken(oItem.Path, "/");
					lblGISDatabase.Text = oStr.LastToken(oItem.Path, "/") + " (" + oItem.Type + ")";
					m_pTable = await Obvebex.Common.Core.CHaCommonMapUtl.GetITable(lblGISDataSource.Text, oStr.LastToken(oItem.Path, "/"), sCat, false);
				}
				else
				{
					lblGISDataSource.Text = oItem.Path;
					lblGISDatabase.Text = oItem.Name + " (" + oItem.Type + ")";
					m_pTable = await Obvebex.Common.Core.CHaCommonMapUtl.GetITable(lblGISDataSource.Text, oItem.Name, sCat, false);
				}
				// This is a looser test than ReadData's: "Table" anywhere in the item type marks a
				// plain table.
				m_bIsTable = sCat.Contains("Table");
				// The order matters. Fields are rebuilt first, then the grid for the current type,
				// and then the tab state is refreshed through the last relate button. That handler
				// acts only if the button is checked.
				await ResetGISFields();
				cmbH2OMAPData_SelectedIndexChanged(cmbH2OMAPData, new System.EventArgs());
				optRelateType_CheckedChanged(optRelateType.Last(), new System.EventArgs());
			}
            catch(Exception exp)
			{
				CMsgSrv.SysMsg(ZentaRio.HaMapSrv.Properties.Resources.STR_ADD_DATA + exp.ToString(), MsgType.MSG_ERROR, MsgPlace.PLACE_LOAD, MsgBoxStyle.Information);
			}
		}

		public void cmdClear_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			
			if(lstFieldMapping.Items.Count < 1)
            {
				return;
			}
			
			// Rows are not removed. Each row only has its GIS column blanked and its name returned
			// to the available list.
			for(int I = 0; I < lstFieldMapping.Items.Count; I++)
            {
				RemoveFieldMapping(lstFieldMapping.Items[I]);
			}
		}
		
		/// <summary>
		/// Rows with no GIS name are left alone. A GIS name is re-added to lstGISFields only if it
		/// is not already there, so clearing twice adds no duplicates.
		/// </summary>
		private void RemoveFieldMapping(ListViewItem oMapItem)
		{
			if(oMapItem == null)
            {
				return;
			}
			if(oMapItem.SubItems.Count <= 1 || Strings.Len(oMapItem.SubItems[1].Text) < 1)
            {
				return;
			}
			
			if(LocateGISField(oMapItem.SubItems[1].Text) < 0)
            {
				lstGISFields.Items.Add(oMapItem.SubItems[1].Text);
			}
			if(oMapItem.SubItems.Count > 1)
            {
				oMapItem.SubItems[1].Text = "";
			} else
            {
				oMapItem.SubItems.Insert(1, new ListViewItem.ListViewSubItem(null, ""));
			}
		}
		
		/// <summary>
		/// Frees any GIS field already on the row before assigning the new one, then removes the
		/// new name from the available list. An empty name or a null row does nothing.
		/// </summary>
		private void AddFieldMapping(string sItem, ListViewItem oMapItem)
		{
			if(oMapItem == null)
            {
				return;
			}
			if(sItem.Length < 1)
            {
				return;
			}
			RemoveFieldMapping(oMapItem);
			
			if(oMapItem.SubItems.Count > 1)
            {
				oMapItem.SubItems[1].Text = sItem;
			} else
            {
				oMapItem.SubItems.Insert(1, new ListViewItem.ListViewSubItem(null, sItem));
			}
			
			DeleteGISField(sItem);
		}
		
		public void cmdClose_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			m_bOk = false;
			Close();
		}
		
		public void cmdOK_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			// The grid is copied into the selected type's lists before saving, because
			// SaveFieldMappingInfo writes from those lists, not from the grid.
			SetFieldMapping();
			
			// If saving fails, the dialog stays open with m_bOk false.
			if(SaveData())
            {
				m_bOk = true;
				Close();
			} 
		}
		
		/// <summary>
		/// Expects a relate item to be selected; with none, Items[-1] throws. The current ID seeds
		/// a 100-character buffer. When the selector returns true, the buffer's text becomes the ID
		/// that the combo reselects on refresh.
		/// </summary>
		public void cmdOutRelate_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			// Get the select address
            string sTemp = (new Obvebex.HaTools.CHaStrHandle().GetFirstToken(cmbOutRelateID.GetItemText(cmbOutRelateID.Items[cmbOutRelateID.SelectedIndex]).Trim(), ","));
			//last ID
            System.Text.StringBuilder addStyle = (new System.Text.StringBuilder(100));
			addStyle.Append(sTemp);

            // Get ID, keep old value if not select
			if(Hx_RunSelectID(Handle, 105, false, addStyle))
            {
                sTemp = addStyle.ToString();
			}
			m_oDataCombo.Refresh(true, sTemp, false, true);
		}
		
		public void cmdRemove_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			if(lstFieldMapping.Items.Count < 1)
            {
				return;
			}
			
			if(lstFieldMapping.SelectedItems.Count == 0)
            {
				return;
			}
			
			// Unmaps only the first selected row.
			RemoveFieldMapping(lstFieldMapping.SelectedItems[0]);
		}
		
		public void cmdUpdateDirection_SelectedIndexChanged(System.Object eventSender, System.EventArgs eventArgs)
		{
			// Domain checking is disabled only when update option 2 and direction 2 are both
			// chosen. optUpdate_CheckedChanged applies the same rule.
			chkDomain.Enabled = !(optUpdate[2].Checked && cmdUpdateDirection.SelectedIndex == 2);
		}


		/// <summary>
		/// Releases the GIS table and clears both lists. Entries 0..28 are nulled only in the
		/// form's own copy made in Init, not in the caller's array.
		/// </summary>
		private void frmGISGatewayAddFile_FormClosed(Object eventSender, FormClosedEventArgs eventArgs)
		{
			m_pTable = null;
			lstGISFields.Items.Clear();
			lstFieldMapping.Items.Clear();

			for(int I = 0; I <= 28; I++)
            {
				m_oDataSource[I] = null;
			}
		}
		
		/// <summary>
		/// When bAdd is false, removes the "&lt;&lt;...&gt;&gt;" pseudo-fields from lstGISFields,
		/// walking backwards so removal doesn't shift unvisited indices. It also blanks the GIS
		/// column of grid rows whose first column starts with "&lt;&lt;". When bAdd is true, it
		/// does nothing.
		/// </summary>
		private void ResetPredefineField(bool bAdd)
		{
			if(!bAdd)
            {
				for(int I = lstGISFields.Items.Count - 1; I >= 0; I--)
                {
					if(Microsoft.VisualBasic.CompilerServices.StringType.StrLike(lstGISFields.GetItemText(lstGISFields.Items[I]), "<<*", Microsoft.VisualBasic.CompareMethod.Binary))
                    {
						lstGISFields.Items.RemoveAt(I);
					}
				}
				for(int I = 0; I < lstFieldMapping.Items.Count; I++)
                {
					if(Microsoft.VisualBasic.CompilerServices.StringType.StrLike(lstFieldMapping.Items[I].SubItems[0].Text, "<<*", Microsoft.VisualBasic.CompareMethod.Binary))
                    {
						if(lstFieldMapping.Items[I].SubItems.Count > 1)
                        {
							lstFieldMapping.Items[I].SubItems[1].Text = "";
						} else
                        {
							lstFieldMapping.Items[I].SubItems.Insert(1, new ListViewItem.ListViewSubItem(null, ""));
						}
					}
				}
			}
		}
		
		/// <summary>
		/// For each stored pair, finds the grid row whose first token equals the stored key, writes
		/// the GIS name into column 1 and removes that name from lstGISFields. Pairs without a
		/// matching row are skipped. Either list being empty returns early.
		/// </summary>
		private void GetFieldMapping(int nMapDataType)
		{
			if(m_oMapField[nMapDataType] == null)
            {
				return;
			}
			if(m_oMapField[nMapDataType].Count < 1)
            {
				return;
			}
			if(m_oGISField[nMapDataType] == null)
            {
				return;
			}
			if(m_oGISField[nMapDataType].Count < 1)
            {
				return;
			}
			
			for(int I = 1; I <= m_oMapField[nMapDataType].Count; I++)
            {
				//get item listed in field mapping list
				ListViewItem oListItem = GetMappingListItem(m_oMapField[nMapDataType].Item(I).Str);
				
				//does this list item exist and does it have GIS field name value?
				if(!(oListItem == null))
                {

					//if the listed item has any subitem, SET IT, ELSE CREATE IT AND SET IT.
					if(oListItem.SubItems.Count > 1)
                    {
						oListItem.SubItems[1].Text = m_oGISField[nMapDataType].Item(I).Str;
					} else
                    {
						oListItem.SubItems.Insert(1, new ListViewItem.ListViewSubItem(null, m_oGISField[nMapDataType].Item(I).Str));
					} // Get field mapping value
					
					// Remove GIS field
					DeleteGISField(oListItem.SubItems[1].Text);
				}
			}
		}
		
		/// <summary>
		/// A linear search by the text before the first space. It returns the first match, or null
		/// when no row matches.
		/// </summary>
		private ListViewItem GetMappingListItem(string sListItem)
		{
			ListViewItem oMapItem;
			int I;
			
			// Locate list item
			oMapItem = null;
			for(I = 0; I < lstFieldMapping.Items.Count; I++)
            {
				if(new Obvebex.HaTools.CHaStrHandle().GetFirstToken(lstFieldMapping.Items[I].Text, " ") == sListItem)
                {
					oMapItem = lstFieldMapping.Items[I];
					break;
				} 
			}
			
			return oMapItem;
		}
		
		//-----------------------------------------------------
		// Remove item from GIS feature class definition list
		//-----------------------------------------------------
		private void DeleteGISField(string sItem)
		{
			// Removes a name from lstGISFields while keeping the selection near its old position.
			// For example, with 5 items and index 4 selected, removal leaves 4 items and selects
			// index 3. An empty list ends with no selection.
			int I;
			int nSelect;
			
			// Backup seleect item
			nSelect = lstGISFields.SelectedIndex;
			
			// Locate item
			I = LocateGISField(sItem);
			
			// Remove item
			if(I > -1)
            {
				lstGISFields.Items.RemoveAt(I);
			} 
			
			// reset select
			if(lstGISFields.Items.Count < 1)
            {
				return;
			}
			
			if(nSelect >= lstGISFields.Items.Count)
            {
				nSelect--;
			}
			if(nSelect < 0)
            {
				nSelect = 0;
			}
			
			lstGISFields.SetSelected(nSelect, true);
		}
		
		private int LocateGISField(string sItem)
		{
			// An exact, case-sensitive text comparison. It returns the first matching index, or
			// -1.
			int functionReturnValue = 0;
			int I;
			
			functionReturnValue = -1;
			
			for(I = 0; I <= lstGISFields.Items.Count - 1; I++)
            {
				if(lstGISFields.GetItemText(lstGISFields.Items[I]) == sItem)
                {
					functionReturnValue = I;
					return functionReturnValue; // Got index
				}
			} return functionReturnValue;
		}


        //-----------------------------------------------------
        // Set field mapping for save
        //-----------------------------------------------------
        private void SetFieldMapping()
		{
			// Copies every grid row that has a non-empty GIS column into the selected type's
			// lists, replacing the slot's earlier contents. The full row text is stored, and
			// SaveFieldMappingInfo later cuts it to the first token.
			int I;
			
			string sGISField;
			
			int nIndex = cmbH2OMAPData.SelectedIndex;
			
			// is select a valid index?
			if(nIndex < 0)
            {
                return;
			} 
			
			// Clear document object
			m_oMapField[nIndex].Reset();
			m_oGISField[nIndex].Reset();
			
			// Set document object
			for(I = 0; I < lstFieldMapping.Items.Count; I++)
            {
				if(lstFieldMapping.Items[I].SubItems.Count > 1)
                {
					sGISField = lstFieldMapping.Items[I].SubItems[1].Text;
					if(sGISField.Length > 0)
                    {
						m_oMapField[nIndex].Add(lstFieldMapping.Items[I].Text, "");
						m_oGISField[nIndex].Add(sGISField, "");
					}
				}
			}
		}
		
		//-------------------------------------------
		// Reset GIS field by feature class
		//-------------------------------------------
		private async Task ResetGISFields()
		{
			// Rebuilds the ID-field combo and reselects the same field name, then rebuilds the
			// available GIS fields. Finally it clears the grid's GIS column, and each cleared name
			// is re-added only if it is not already listed.
			if(m_pTable == null)
            {
				return;
			}
			// Get ID field as selection
			string sIDFld = cmbGISIDField.Text;
			
			int I;
			
			// Set ID field
			IReadOnlyList<ArcGIS.Core.Data.Field> oFields = await CHaLayerSrv.GetFields(m_pTable);
			cmbGISIDField.Items.Clear();
			for(I = 0; I <= oFields.Count - 1; I++)
            {
				Field oField = oFields[I];
				cmbGISIDField.Items.Add(oField.Name);
			}
			new Obvebex.HaTools.CHaControl().SelectComboItem(cmbGISIDField, sIDFld);
			
			// Set GIS shape field
			await ResetGISFieldsEx();
			
			cmdClear_Click(cmdClear, new System.EventArgs());
		}
		
		private async Task ResetGISFieldsEx()
		{
			// Lists geometry pseudo-fields first, but only for feature classes: <<X>> and <<Y>>
			// for points, <<Length>> for polylines, and <<Central X>>, <<Central Y>> and <<Area>>
			// for polygons. The table's own field names follow. It then reselects the previously
			// selected name, or the first item.
			int nLocatePos;
			int I;
			string sSelectItem = "";
			
			// Get select item
			if(cmbGISIDField.SelectedIndex > -1)
            {
				cmbGISIDField.GetItemText(cmbGISIDField.Items[cmbGISIDField.SelectedIndex]);
			} 
			if(lstGISFields.SelectedIndex > -1)
            {
				sSelectItem = lstGISFields.GetItemText(lstGISFields.Items[lstGISFields.SelectedIndex]);
			}
			lstGISFields.Items.Clear();
			
			if(!m_bIsTable)
            {
				GeometryType eGeoType = await CHaLayerSrv.GetShapeType((ArcGIS.Core.Data.FeatureClass)m_pTable);
				if(eGeoType == GeometryType.Point)
                {
					lstGISFields.Items.Add("<<X>>");
					lstGISFields.Items.Add("<<Y>>");
				} else if(eGeoType == GeometryType.Polyline)
                {
					lstGISFields.Items.Add("<<Length>>");
				} else if(eGeoType == GeometryType.Polygon)
                {
					lstGISFields.Items.Add("<<Central X>>");
					lstGISFields.Items.Add("<<Central Y>>");
					lstGISFields.Items.Add("<<Area>>");
				}
			}
			
			IReadOnlyList<ArcGIS.Core.Data.Field> oFields = await CHaLayerSrv.GetFields(m_pTable);
			for(I = 0; I <= oFields.Count - 1; I++)
            {
				Field oField = oFields[I];

                lstGISFields.Items.Add(oField.Name);
			}
			
			nLocatePos = LocateGISField(sSelectItem);
			if(nLocatePos > -1)
            {
				lstGISFields.SetSelected(nLocatePos, true);
			} else
            {
				lstGISFields.SetSelected(0, true);
			}
		}
		
		public void frmGISGatewayAddFile_KeyUp(System.Object eventSender, System.Windows.Forms.KeyEventArgs eventArgs)
		{
			
			if(eventArgs.KeyCode == Keys.F1)
            {
				// F1 opens context help for this dialog.
				Hx_RunHelp(Handle, 15, 105);
			}
		}

        /// <summary>
        /// Relate type 0 enables tab 0, disables tab 1 and enables all three update options. Type 1
        /// does the reverse and leaves only update option 1 enabled. If a disabled tab is showing,
        /// it switches to the enabled one, and tab 2 is never touched.
        /// </summary>
        public void optRelateType_CheckedChanged(System.Object eventSender, EventArgs eventArgs)
		{
			RadioButton oButton = (RadioButton)eventSender;

            if (oButton.Checked)
			{
                int nIndex = optRelateType.IndexOf(oButton);

                ssTab.TabPages[0].Enabled = nIndex == 0;
				ssTab.TabPages[1].Enabled = nIndex == 1;

				if(nIndex == 0)
				{
					if(ssTab.SelectedIndex == 1)
					{
						ssTab.SelectedIndex = 0;
					}

                    optUpdate[0].Enabled = true;
                    optUpdate[1].Enabled = true;
					optUpdate[2].Enabled = true;
				}
                else if(nIndex == 1)
				{
                    if(ssTab.SelectedIndex == 0)
					{
						ssTab.SelectedIndex = 1;
					}
						
					optUpdate[0].Enabled = false;
					optUpdate[1].Enabled = true;
					optUpdate[2].Enabled = false;
				}
			}
		}
		
		public void optTopology_CheckedChanged(System.Object eventSender, System.EventArgs eventArgs)
		{
			RadioButton oButton = (RadioButton)eventSender;
			
			if(oButton.Checked)
            {
                // Get index in control array
                optTopology.IndexOf(oButton);

                // The distance can be edited only when topology option 2 is checked.
                txtDistance.Enabled = optTopology[2].Checked;
			}
		}
		
		public void optUpdate_CheckedChanged(System.Object eventSender, System.EventArgs eventArgs)
		{
			RadioButton oButton = (RadioButton)eventSender;
			
			if(oButton.Checked)
            {
                optUpdate.IndexOf(oButton);
                // Reapplies the domain rule whenever a different update option becomes checked.
                chkDomain.Enabled = !(optUpdate[2].Checked && cmdUpdateDirection.SelectedIndex == 2);
            }
		}
		
		private void lblGISDataSource_Click(System.Object sender, System.EventArgs e)
		{
			
		}

		[System.Diagnostics.DebuggerNonUserCode()]
		public frmGISGatewayAddFile()
		{
			// Builds the controls only. The option lists and combo contents are filled later by
			// Init.
			InitializeComponent();
		}

		[System.Diagnostics.DebuggerNonUserCode()]
		protected override void Dispose(bool Disposing)
		{
			// Disposes the designer's component container, which holds the tooltip.
			if(Disposing && components != null)
            {
				components.Dispose();
			}
			base.Dispose(Disposing);
		}

		/// <summary>
		/// Designer layout. Besides placing controls, it wires every event handler and groups the
		/// option buttons into the panels that make them mutually exclusive.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmGISGatewayAddFile));
			this.ToolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.cmdRemove = new System.Windows.Forms.Button();
			this.cmdClear = new System.Windows.Forms.Button();
			this.cmdAdd = new System.Windows.Forms.Button();
			this.cmdAutoMap = new System.Windows.Forms.Button();
			this.Frame6 = new System.Windows.Forms.GroupBox();
			this.chkProcessGUID = new System.Windows.Forms.CheckBox();
			this.chkBatchEx = new System.Windows.Forms.CheckBox();
			this.chkUpdateGeo = new System.Windows.Forms.CheckBox();
			this.Frame1 = new System.Windows.Forms.Panel();
			this._optUpdate_1 = new System.Windows.Forms.RadioButton();
			this._optUpdate_0 = new System.Windows.Forms.RadioButton();
			this._optUpdate_2 = new System.Windows.Forms.RadioButton();
			this.chkAssignNewIDs = new System.Windows.Forms.CheckBox();
			this.Frame3 = new System.Windows.Forms.Panel();
			this._optRelateType_0 = new System.Windows.Forms.RadioButton();
			this._optRelateType_1 = new System.Windows.Forms.RadioButton();
			this.cmdUpdateDirection = new System.Windows.Forms.ComboBox();
			this.Label7 = new System.Windows.Forms.Label();
			this.Label3 = new System.Windows.Forms.Label();
			this.Frame4 = new System.Windows.Forms.GroupBox();
			this.txtFilter = new System.Windows.Forms.TextBox();
			this.cmdChooseFile = new System.Windows.Forms.Button();
			this.Label10 = new System.Windows.Forms.Label();
			this.lblGISDataSource = new System.Windows.Forms.Label();
			this.Label2 = new System.Windows.Forms.Label();
			this.Label8 = new System.Windows.Forms.Label();
			this.lblGISDatabase = new System.Windows.Forms.Label();
			this.Frame2 = new System.Windows.Forms.GroupBox();
			this.chkActive = new System.Windows.Forms.CheckBox();
			this.chkDomain = new System.Windows.Forms.CheckBox();
			this.cmbOutRelateID = new System.Windows.Forms.ComboBox();
			this.cmdOutRelate = new System.Windows.Forms.Button();
			this.cmbH2OMAPData = new System.Windows.Forms.ComboBox();
			this.lblOutRelateID = new System.Windows.Forms.Label();
			this.Label1 = new System.Windows.Forms.Label();
			this.cmdClose = new System.Windows.Forms.Button();
			this.cmdOK = new System.Windows.Forms.Button();
			this.ssTab = new System.Windows.Forms.TabControl();
			this._ssTab_TabPage0 = new System.Windows.Forms.TabPage();
			this.lblGISIDField = new System.Windows.Forms.Label();
			this.cmbGISIDField = new System.Windows.Forms.ComboBox();
			this._ssTab_TabPage1 = new System.Windows.Forms.TabPage();
			this.lblH2OMAPDataTyp = new System.Windows.Forms.Label();
			this.lblGISDataType = new System.Windows.Forms.Label();
			this.Frame5 = new System.Windows.Forms.GroupBox();
			this.Picture1 = new System.Windows.Forms.Panel();
			this._optTopology_2 = new System.Windows.Forms.RadioButton();
			this._optTopology_1 = new System.Windows.Forms.RadioButton();
			this.cmdDistance = new System.Windows.Forms.Button();
			this.txtDistance = new System.Windows.Forms.TextBox();
			this.chkUseClosest = new System.Windows.Forms.CheckBox();
			this._optTopology_0 = new System.Windows.Forms.RadioButton();
			this.Label4 = new System.Windows.Forms.Label();
			this._ssTab_TabPage2 = new System.Windows.Forms.TabPage();
			this.Label5 = new System.Windows.Forms.Label();
			this.Label6 = new System.Windows.Forms.Label();
			this.lstFieldMapping = new System.Windows.Forms.ListView();
			this.lstGISFields = new System.Windows.Forms.ListBox();
			this.Frame6.SuspendLayout();
			this.Frame1.SuspendLayout();
			this.Frame3.SuspendLayout();
			this.Frame4.SuspendLayout();
			this.Frame2.SuspendLayout();
			this.ssTab.SuspendLayout();
			this._ssTab_TabPage0.SuspendLayout();
			this._ssTab_TabPage1.SuspendLayout();
			this.Frame5.SuspendLayout();
			this.Picture1.SuspendLayout();
			this._ssTab_TabPage2.SuspendLayout();
			this.SuspendLayout();
			//
			// cmdRemove
			//
			this.cmdRemove.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.cmdRemove, "cmdRemove");
			this.cmdRemove.ForeColor = System.Drawing.SystemColors.ControlText;
			this.cmdRemove.Name = "cmdRemove";
			this.ToolTip1.SetToolTip(this.cmdRemove, resources.GetString("cmdRemove.ToolTip"));
			this.cmdRemove.UseVisualStyleBackColor = false;
			this.cmdRemove.Click += new System.EventHandler(this.cmdRemove_Click);
			//
			// cmdClear
			//
			this.cmdClear.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.cmdClear, "cmdClear");
			this.cmdClear.ForeColor = System.Drawing.SystemColors.ControlText;
			this.cmdClear.Name = "cmdClear";
			this.ToolTip1.SetToolTip(this.cmdClear, resources.GetString("cmdClear.ToolTip"));
			this.cmdClear.UseVisualStyleBackColor = false;
			this.cmdClear.Click += new System.EventHandler(this.cmdClear_Click);
			//
			// cmdAdd
			//
			this.cmdAdd.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.cmdAdd, "cmdAdd");
			this.cmdAdd.ForeColor = System.Drawing.SystemColors.ControlText;
			this.cmdAdd.Name = "cmdAdd";
			this.ToolTip1.SetToolTip(this.cmdAdd, resources.GetString("cmdAdd.ToolTip"));
			this.cmdAdd.UseVisualStyleBackColor = false;
			this.cmdAdd.Click += new System.EventHandler(this.cmdAdd_Click);
			//
			// cmdAutoMap
			//
			this.cmdAutoMap.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.cmdAutoMap, "cmdAutoMap");
			this.cmdAutoMap.ForeColor = System.Drawing.SystemColors.ControlText;
			this.cmdAutoMap.Name = "cmdAutoMap";
			this.ToolTip1.SetToolTip(this.cmdAutoMap, resources.GetString("cmdAutoMap.ToolTip"));
			this.cmdAutoMap.UseVisualStyleBackColor = false;
			this.cmdAutoMap.Click += new System.EventHandler(this.cmdAutoMap_Click);
			//
			// Frame6
			//
			this.Frame6.BackColor = System.Drawing.SystemColors.Control;
			this.Frame6.Controls.Add(this.chkProcessGUID);
			this.Frame6.Controls.Add(this.chkBatchEx);
			this.Frame6.Controls.Add(this.chkUpdateGeo);
			this.Frame6.Controls.Add(this.Frame1);
			this.Frame6.Controls.Add(this.chkAssignNewIDs);
			this.Frame6.Controls.Add(this.Frame3);
			this.Frame6.Controls.Add(this.cmdUpdateDirection);
			this.Frame6.Controls.Add(this.Label7);
			this.Frame6.Controls.Add(this.Label3);
			this.Frame6.FlatStyle = System.Windows.Forms.FlatStyle.System;
			resources.ApplyResources(this.Frame6, "Frame6");
			this.Frame6.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Frame6.Name = "Frame6";
			this.Frame6.TabStop = false;
			//
			// chkProcessGUID
			//
			this.chkProcessGUID.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.chkProcessGUID, "chkProcessGUID");
			this.chkProcessGUID.ForeColor = System.Drawing.SystemColors.ControlText;
			this.chkProcessGUID.Name = "chkProcessGUID";
			this.chkProcessGUID.UseVisualStyleBackColor = false;
			//
			// chkBatchEx
			//
			this.chkBatchEx.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.chkBatchEx, "chkBatchEx");
			this.chkBatchEx.ForeColor = System.Drawing.SystemColors.ControlText;
			this.chkBatchEx.Name = "chkBatchEx";
			this.chkBatchEx.UseVisualStyleBackColor = false;
			//
			// chkUpdateGeo
			//
			this.chkUpdateGeo.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.chkUpdateGeo, "chkUpdateGeo");
			this.chkUpdateGeo.ForeColor = System.Drawing.SystemColors.ControlText;
			this.chkUpdateGeo.Name = "chkUpdateGeo";
			this.chkUpdateGeo.UseVisualStyleBackColor = false;
			//
			// Frame1
			//
			this.Frame1.BackColor = System.Drawing.SystemColors.Control;
			this.Frame1.Controls.Add(this._optUpdate_1);
			this.Frame1.Controls.Add(this._optUpdate_0);
			this.Frame1.Controls.Add(this._optUpdate_2);
			resources.ApplyResources(this.Frame1, "Frame1");
			this.Frame1.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Frame1.Name = "Frame1";
			//
			// _optUpdate_1
			//
			this._optUpdate_1.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this._optUpdate_1, "_optUpdate_1");
			this._optUpdate_1.ForeColor = System.Drawing.SystemColors.ControlText;
			this._optUpdate_1.Name = "_optUpdate_1";
			this._optUpdate_1.TabStop = true;
			this._optUpdate_1.UseVisualStyleBackColor = false;
			this._optUpdate_1.CheckedChanged += new System.EventHandler(this.optUpdate_CheckedChanged);
			//
			// _optUpdate_0
			//
			this._optUpdate_0.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this._optUpdate_0, "_optUpdate_0");
			this._optUpdate_0.ForeColor = System.Drawing.SystemColors.ControlText;
			this._optUpdate_0.Name = "_optUpdate_0";
			this._optUpdate_0.TabStop = true;
			this._optUpdate_0.UseVisualStyleBackColor = false;
			this._optUpdate_0.CheckedChanged += new System.EventHandler(this.optUpdate_CheckedChanged);
			//
			// _optUpdate_2
			//
			this._optUpdate_2.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this._optUpdate_2, "_optUpdate_2");
			this._optUpdate_2.ForeColor = System.Drawing.SystemColors.ControlText;
			this._optUpdate_2.Name = "_optUpdate_2";
			this._optUpdate_2.TabStop = true;
			this._optUpdate_2.UseVisualStyleBackColor = false;
			this._optUpdate_2.CheckedChanged += new System.EventHandler(this.optUpdate_CheckedChanged);
			//
			// chkAssignNewIDs
			//
			this.chkAssignNewIDs.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.chkAssignNewIDs, "chkAssignNewIDs");
			this.chkAssignNewIDs.ForeColor = System.Drawing.SystemColors.ControlText;
			this.chkAssignNewIDs.Name = "chkAssignNewIDs";
			this.chkAssignNewIDs.UseVisualStyleBackColor = false;
			this.chkAssignNewIDs.CheckStateChanged += new System.EventHandler(this.chkAssignNewIDs_CheckStateChanged);
			//
			// Frame3
			//
			this.Frame3.BackColor = System.Drawing.SystemColors.Control;
			this.Frame3.Controls.Add(this._optRelateType_0);
			this.Frame3.Controls.Add(this._optRelateType_1);
			resources.ApplyResources(this.Frame3, "Frame3");
			this.Frame3.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Frame3.Name = "Frame3";
			//
			// _optRelateType_0
			//
			this._optRelateType_0.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this._optRelateType_0, "_optRelateType_0");
			this._optRelateType_0.ForeColor = System.Drawing.SystemColors.ControlText;
			this._optRelateType_0.Name = "_optRelateType_0";
			this._optRelateType_0.TabStop = true;
			this._optRelateType_0.UseVisualStyleBackColor = false;
			this._optRelateType_0.CheckedChanged += new System.EventHandler(this.optRelateType_CheckedChanged);
			//
			// _optRelateType_1
			//
			this._optRelateType_1.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this._optRelateType_1, "_optRelateType_1");
			this._optRelateType_1.ForeColor = System.Drawing.SystemColors.ControlText;
			this._optRelateType_1.Name = "_optRelateType_1";
			this._optRelateType_1.TabStop = true;
			this._optRelateType_1.UseVisualStyleBackColor = false;
			this._optRelateType_1.CheckedChanged += new System.EventHandler(this.optRelateType_CheckedChanged);
			//
			// cmdUpdateDirection
			//
			this.cmdUpdateDirection.BackColor = System.Drawing.SystemColors.Window;
			this.cmdUpdateDirection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.cmdUpdateDirection, "cmdUpdateDirection");
			this.cmdUpdateDirection.ForeColor = System.Drawing.SystemColors.WindowText;
			this.cmdUpdateDirection.Name = "cmdUpdateDirection";
			this.cmdUpdateDirection.SelectedIndexChanged += new System.EventHandler(this.cmdUpdateDirection_SelectedIndexChanged);
			//
			// Label7
			//
			this.Label7.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.Label7, "Label7");
			this.Label7.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Label7.Name = "Label7";
			//
			// Label3
			//
			this.Label3.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.Label3, "Label3");
			this.Label3.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Label3.Name = "Label3";
			//
			// Frame4
			//
			this.Frame4.BackColor = System.Drawing.SystemColors.Control;
			this.Frame4.Controls.Add(this.txtFilter);
			this.Frame4.Controls.Add(this.cmdChooseFile);
			this.Frame4.Controls.Add(this.Label10);
			this.Frame4.Controls.Add(this.lblGISDataSource);
			this.Frame4.Controls.Add(this.Label2);
			this.Frame4.Controls.Add(this.Label8);
			this.Frame4.Controls.Add(this.lblGISDatabase);
			this.Frame4.FlatStyle = System.Windows.Forms.FlatStyle.System;
			resources.ApplyResources(this.Frame4, "Frame4");
			this.Frame4.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Frame4.Name = "Frame4";
			this.Frame4.TabStop = false;
			//
			// txtFilter
			//
			this.txtFilter.AcceptsReturn = true;
			this.txtFilter.BackColor = System.Drawing.SystemColors.Window;
			this.txtFilter.Cursor = System.Windows.Forms.Cursors.IBeam;
			resources.ApplyResources(this.txtFilter, "txtFilter");
			this.txtFilter.ForeColor = System.Drawing.SystemColors.WindowText;
			this.txtFilter.Name = "txtFilter";
			//
			// cmdChooseFile
			//
			this.cmdChooseFile.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.cmdChooseFile, "cmdChooseFile");
			this.cmdChooseFile.ForeColor = System.Drawing.SystemColors.ControlText;
			this.cmdChooseFile.Name = "cmdChooseFile";
			this.cmdChooseFile.UseVisualStyleBackColor = false;
			this.cmdChooseFile.Click += new System.EventHandler(this.cmdChooseFile_Click);
			//
			// Label10
			//
			this.Label10.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.Label10, "Label10");
			this.Label10.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Label10.Name = "Label10";
			//
			// lblGISDataSource
			//
			this.lblGISDataSource.BackColor = System.Drawing.SystemColors.Control;
			this.lblGISDataSource.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			resources.ApplyResources(this.lblGISDataSource, "lblGISDataSource");
			this.lblGISDataSource.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblGISDataSource.Name = "lblGISDataSource";
			this.lblGISDataSource.Click += new System.EventHandler(this.lblGISDataSource_Click);
			//
			// Label2
			//
			this.Label2.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.Label2, "Label2");
			this.Label2.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Label2.Name = "Label2";
			//
			// Label8
			//
			this.Label8.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.Label8, "Label8");
			this.Label8.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Label8.Name = "Label8";
			//
			// lblGISDatabase
			//
			this.lblGISDatabase.BackColor = System.Drawing.SystemColors.Control;
			this.lblGISDatabase.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			resources.ApplyResources(this.lblGISDatabase, "lblGISDatabase");
			this.lblGISDatabase.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblGISDatabase.Name = "lblGISDatabase";
			//
			// Frame2
			//
			this.Frame2.BackColor = System.Drawing.SystemColors.Control;
			this.Frame2.Controls.Add(this.chkActive);
			this.Frame2.Controls.Add(this.chkDomain);
			this.Frame2.Controls.Add(this.cmbOutRelateID);
			this.Frame2.Controls.Add(this.cmdOutRelate);
			this.Frame2.Controls.Add(this.cmbH2OMAPData);
			this.Frame2.Controls.Add(this.lblOutRelateID);
			this.Frame2.Controls.Add(this.Label1);
			this.Frame2.FlatStyle = System.Windows.Forms.FlatStyle.System;
			resources.ApplyResources(this.Frame2, "Frame2");
			this.Frame2.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Frame2.Name = "Frame2";
			this.Frame2.TabStop = false;
			//
			// chkActive
			//
			this.chkActive.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.chkActive, "chkActive");
			this.chkActive.ForeColor = System.Drawing.SystemColors.ControlText;
			this.chkActive.Name = "chkActive";
			this.chkActive.UseVisualStyleBackColor = false;
			//
			// chkDomain
			//
			this.chkDomain.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.chkDomain, "chkDomain");
			this.chkDomain.ForeColor = System.Drawing.SystemColors.ControlText;
			this.chkDomain.Name = "chkDomain";
			this.chkDomain.UseVisualStyleBackColor = false;
			//
			// cmbOutRelateID
			//
			this.cmbOutRelateID.BackColor = System.Drawing.SystemColors.Window;
			this.cmbOutRelateID.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.cmbOutRelateID, "cmbOutRelateID");
			this.cmbOutRelateID.ForeColor = System.Drawing.SystemColors.WindowText;
			this.cmbOutRelateID.Name = "cmbOutRelateID";
			this.cmbOutRelateID.SelectedIndexChanged += new System.EventHandler(this.cmbOutRelateID_SelectedIndexChanged);
			//
			// cmdOutRelate
			//
			this.cmdOutRelate.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.cmdOutRelate, "cmdOutRelate");
			this.cmdOutRelate.ForeColor = System.Drawing.SystemColors.ControlText;
			this.cmdOutRelate.Name = "cmdOutRelate";
			this.cmdOutRelate.UseVisualStyleBackColor = false;
			this.cmdOutRelate.Click += new System.EventHandler(this.cmdOutRelate_Click);
			//
			// cmbH2OMAPData
			//
			this.cmbH2OMAPData.BackColor = System.Drawing.SystemColors.Window;
			this.cmbH2OMAPData.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.cmbH2OMAPData, "cmbH2OMAPData");
			this.cmbH2OMAPData.ForeColor = System.Drawing.SystemColors.WindowText;
			this.cmbH2OMAPData.Name = "cmbH2OMAPData";
			this.cmbH2OMAPData.SelectedIndexChanged += new System.EventHandler(this.cmbH2OMAPData_SelectedIndexChanged);
			//
			// lblOutRelateID
			//
			this.lblOutRelateID.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.lblOutRelateID, "lblOutRelateID");
			this.lblOutRelateID.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblOutRelateID.Name = "lblOutRelateID";
			//
			// Label1
			//
			this.Label1.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.Label1, "Label1");
			this.Label1.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Label1.Name = "Label1";
			//
			// cmdClose
			//
			this.cmdClose.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.cmdClose, "cmdClose");
			this.cmdClose.ForeColor = System.Drawing.SystemColors.ControlText;
			this.cmdClose.Name = "cmdClose";
			this.cmdClose.UseVisualStyleBackColor = false;
			this.cmdClose.Click += new System.EventHandler(this.cmdClose_Click);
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
			// ssTab
			//
			this.ssTab.Controls.Add(this._ssTab_TabPage0);
			this.ssTab.Controls.Add(this._ssTab_TabPage1);
			this.ssTab.Controls.Add(this._ssTab_TabPage2);
			resources.ApplyResources(this.ssTab, "ssTab");
			this.ssTab.Name = "ssTab";
			this.ssTab.SelectedIndex = 0;
			//
			// _ssTab_TabPage0
			//
			this._ssTab_TabPage0.Controls.Add(this.lblGISIDField);
			this._ssTab_TabPage0.Controls.Add(this.cmbGISIDField);
			resources.ApplyResources(this._ssTab_TabPage0, "_ssTab_TabPage0");
			this._ssTab_TabPage0.Name = "_ssTab_TabPage0";
			//
			// lblGISIDField
			//
			this.lblGISIDField.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.lblGISIDField, "lblGISIDField");
			this.lblGISIDField.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblGISIDField.Name = "lblGISIDField";
			//
			// cmbGISIDField
			//
			this.cmbGISIDField.BackColor = System.Drawing.SystemColors.Window;
			this.cmbGISIDField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.cmbGISIDField, "cmbGISIDField");
			this.cmbGISIDField.ForeColor = System.Drawing.SystemColors.WindowText;
			this.cmbGISIDField.Name = "cmbGISIDField";
			this.cmbGISIDField.Sorted = true;
			this.cmbGISIDField.TextChanged += new System.EventHandler(this.cmbGISIDField_TextChanged);
			//
			// _ssTab_TabPage1
			//
			this._ssTab_TabPage1.Controls.Add(this.lblH2OMAPDataTyp);
			this._ssTab_TabPage1.Controls.Add(this.lblGISDataType);
			this._ssTab_TabPage1.Controls.Add(this.Frame5);
			resources.ApplyResources(this._ssTab_TabPage1, "_ssTab_TabPage1");
			this._ssTab_TabPage1.Name = "_ssTab_TabPage1";
			//
			// lblH2OMAPDataTyp
			//
			this.lblH2OMAPDataTyp.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.lblH2OMAPDataTyp, "lblH2OMAPDataTyp");
			this.lblH2OMAPDataTyp.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblH2OMAPDataTyp.Name = "lblH2OMAPDataTyp";
			//
			// lblGISDataType
			//
			this.lblGISDataType.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.lblGISDataType, "lblGISDataType");
			this.lblGISDataType.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblGISDataType.Name = "lblGISDataType";
			//
			// Frame5
			//
			this.Frame5.BackColor = System.Drawing.SystemColors.Control;
			this.Frame5.Controls.Add(this.Picture1);
			this.Frame5.FlatStyle = System.Windows.Forms.FlatStyle.System;
			resources.ApplyResources(this.Frame5, "Frame5");
			this.Frame5.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Frame5.Name = "Frame5";
			this.Frame5.TabStop = false;
			//
			// Picture1
			//
			this.Picture1.BackColor = System.Drawing.SystemColors.Control;
			this.Picture1.Controls.Add(this._optTopology_2);
			this.Picture1.Controls.Add(this._optTopology_1);
			this.Picture1.Controls.Add(this.cmdDistance);
			this.Picture1.Controls.Add(this.txtDistance);
			this.Picture1.Controls.Add(this.chkUseClosest);
			this.Picture1.Controls.Add(this._optTopology_0);
			this.Picture1.Controls.Add(this.Label4);
			resources.ApplyResources(this.Picture1, "Picture1");
			this.Picture1.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Picture1.Name = "Picture1";
			this.Picture1.TabStop = true;
			//
			// _optTopology_2
			//
			this._optTopology_2.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this._optTopology_2, "_optTopology_2");
			this._optTopology_2.ForeColor = System.Drawing.SystemColors.ControlText;
			this._optTopology_2.Name = "_optTopology_2";
			this._optTopology_2.TabStop = true;
			this._optTopology_2.UseVisualStyleBackColor = false;
			this._optTopology_2.CheckedChanged += new System.EventHandler(this.optTopology_CheckedChanged);
			//
			// _optTopology_1
			//
			this._optTopology_1.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this._optTopology_1, "_optTopology_1");
			this._optTopology_1.ForeColor = System.Drawing.SystemColors.ControlText;
			this._optTopology_1.Name = "_optTopology_1";
			this._optTopology_1.TabStop = true;
			this._optTopology_1.UseVisualStyleBackColor = false;
			this._optTopology_1.CheckedChanged += new System.EventHandler(this.optTopology_CheckedChanged);
			//
			// cmdDistance
			//
			this.cmdDistance.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.cmdDistance, "cmdDistance");
			this.cmdDistance.ForeColor = System.Drawing.SystemColors.ControlText;
			this.cmdDistance.Name = "cmdDistance";
			this.cmdDistance.UseVisualStyleBackColor = false;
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
			// chkUseClosest
			//
			this.chkUseClosest.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.chkUseClosest, "chkUseClosest");
			this.chkUseClosest.ForeColor = System.Drawing.SystemColors.ControlText;
			this.chkUseClosest.Name = "chkUseClosest";
			this.chkUseClosest.UseVisualStyleBackColor = false;
			//
			// _optTopology_0
			//
			this._optTopology_0.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this._optTopology_0, "_optTopology_0");
			this._optTopology_0.ForeColor = System.Drawing.SystemColors.ControlText;
			this._optTopology_0.Name = "_optTopology_0";
			this._optTopology_0.TabStop = true;
			this._optTopology_0.UseVisualStyleBackColor = false;
			this._optTopology_0.CheckedChanged += new System.EventHandler(this.optTopology_CheckedChanged);
			//
			// Label4
			//
			this.Label4.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.Label4, "Label4");
			this.Label4.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Label4.Name = "Label4";
			//
			// _ssTab_TabPage2
			//
			this._ssTab_TabPage2.Controls.Add(this.Label5);
			this._ssTab_TabPage2.Controls.Add(this.Label6);
			this._ssTab_TabPage2.Controls.Add(this.lstFieldMapping);
			this._ssTab_TabPage2.Controls.Add(this.cmdRemove);
			this._ssTab_TabPage2.Controls.Add(this.cmdClear);
			this._ssTab_TabPage2.Controls.Add(this.lstGISFields);
			this._ssTab_TabPage2.Controls.Add(this.cmdAdd);
			this._ssTab_TabPage2.Controls.Add(this.cmdAutoMap);
			resources.ApplyResources(this._ssTab_TabPage2, "_ssTab_TabPage2");
			this._ssTab_TabPage2.Name = "_ssTab_TabPage2";
			//
			// Label5
			//
			this.Label5.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.Label5, "Label5");
			this.Label5.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Label5.Name = "Label5";
			//
			// Label6
			//
			this.Label6.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.Label6, "Label6");
			this.Label6.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Label6.Name = "Label6";
			//
			// lstFieldMapping
			//
			this.lstFieldMapping.BackColor = System.Drawing.SystemColors.Window;
			resources.ApplyResources(this.lstFieldMapping, "lstFieldMapping");
			this.lstFieldMapping.ForeColor = System.Drawing.SystemColors.WindowText;
			this.lstFieldMapping.FullRowSelect = true;
			this.lstFieldMapping.Name = "lstFieldMapping";
			this.lstFieldMapping.UseCompatibleStateImageBehavior = false;
			this.lstFieldMapping.View = System.Windows.Forms.View.Details;
			//
			// lstGISFields
			//
			this.lstGISFields.BackColor = System.Drawing.SystemColors.Window;
			resources.ApplyResources(this.lstGISFields, "lstGISFields");
			this.lstGISFields.ForeColor = System.Drawing.SystemColors.WindowText;
			this.lstGISFields.Name = "lstGISFields";
			this.lstGISFields.Sorted = true;
			//
			// frmGISGatewayAddFile
			//
			this.AcceptButton = this.cmdOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Controls.Add(this.Frame6);
			this.Controls.Add(this.Frame4);
			this.Controls.Add(this.Frame2);
			this.Controls.Add(this.cmdClose);
			this.Controls.Add(this.cmdOK);
			this.Controls.Add(this.ssTab);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmGISGatewayAddFile";
			this.ShowInTaskbar = false;
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.frmGISGatewayAddFile_KeyUp);
			this.Frame6.ResumeLayout(false);
			this.Frame1.ResumeLayout(false);
			this.Frame3.ResumeLayout(false);
			this.Frame4.ResumeLayout(false);
			this.Frame4.PerformLayout();
			this.Frame2.ResumeLayout(false);
			this.ssTab.ResumeLayout(false);
			this._ssTab_TabPage0.ResumeLayout(false);
			this._ssTab_TabPage1.ResumeLayout(false);
			this.Frame5.ResumeLayout(false);
			this.Picture1.ResumeLayout(false);
			this.Picture1.PerformLayout();
			this._ssTab_TabPage2.ResumeLayout(false);
			this.ResumeLayout(false);
		}
    }
}
