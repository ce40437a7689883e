using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
namespace ZentaRio.HaMapSrv;

	[global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
	public class frmReviewManager : System.Windows.Forms.Form
	{
		
		[DebuggerNonUserCode()]
		public frmReviewManager()
		{
			InitializeComponent();
		}
		
		
		[DebuggerNonUserCode()]
		protected override void Dispose(bool Disposing)
		{
			if (Disposing) {
				if ((components != null)) {
					components.Dispose();
				}
			}
			base.Dispose(Disposing);
		}
		
		
		public ToolTip ToolTip1;
		public Button cmdValidate;
		public Button cmdClose;
		public Button cmdOptions;
		public Panel picButton;
		public CheckBox chkAddDomain;
		public ToolStripButton _tbar_Button1;
		public ToolStripSeparator _tbar_Button2;
		public ToolStripButton _tbar_Button3;
		public ToolStripButton _tbar_Button4;
		public ToolStripButton CheckAll;
		public ToolStripButton UncheckAll;
		public ToolStripSeparator _tbar_Button7;
		public ToolStripButton ClearResult;
		public ToolStrip tbar;
		public ImageList imgList;
		private System.ComponentModel.IContainer components;
		private FarPoint.Win.Spread.FpSpread fpSpd;
		private FarPoint.Win.Spread.SheetView spd;
		public int ReviewType = -1;

		[DebuggerStepThrough()]
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmReviewManager));
			ToolTip1 = new ToolTip(components);
			picButton = new Panel();
			cmdValidate = new Button();
			cmdClose = new Button();
			cmdOptions = new Button();
			chkAddDomain = new CheckBox();
			tbar = new ToolStrip();
			imgList = new ImageList(components);
			_tbar_Button1 = new ToolStripButton();
			UncheckAll = new ToolStripButton();
			_tbar_Button2 = new ToolStripSeparator();
			_tbar_Button3 = new ToolStripButton();
			_tbar_Button4 = new ToolStripButton();
			CheckAll = new ToolStripButton();
			_tbar_Button7 = new ToolStripSeparator();
			ClearResult = new ToolStripButton();
			fpSpd = new FarPoint.Win.Spread.FpSpread((FarPoint.Win.Spread.LegacyBehaviors)29);
			spd = new FarPoint.Win.Spread.SheetView();
			picButton.SuspendLayout();
			tbar.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)fpSpd).BeginInit();
			((System.ComponentModel.ISupportInitialize)spd).BeginInit();
			SuspendLayout();
			//
			// picButton
			//
			picButton.BackColor = SystemColors.Control;
			picButton.Controls.Add(cmdValidate);
			picButton.Controls.Add(cmdClose);
			picButton.Controls.Add(cmdOptions);
			resources.ApplyResources(picButton, "picButton");
			picButton.ForeColor = SystemColors.WindowText;
			picButton.Name = "picButton";
			picButton.TabStop = true;
			//
			// cmdValidate
			//
			resources.ApplyResources(cmdValidate, "cmdValidate");
			cmdValidate.BackColor = SystemColors.Control;
			cmdValidate.ForeColor = SystemColors.ControlText;
			cmdValidate.Name = "cmdValidate";
			cmdValidate.UseVisualStyleBackColor = false;
			cmdValidate.Click += new EventHandler(cmdValidate_Click);
			//
			// cmdClose
			//
			resources.ApplyResources(cmdClose, "cmdClose");
			cmdClose.BackColor = SystemColors.Control;
			cmdClose.ForeColor = SystemColors.ControlText;
			cmdClose.Name = "cmdClose";
			cmdClose.UseVisualStyleBackColor = false;
			cmdClose.Click += new EventHandler(cmdClose_Click);
			//
			// cmdOptions
			//
			resources.ApplyResources(cmdOptions, "cmdOptions");
			cmdOptions.BackColor = SystemColors.Control;
			cmdOptions.ForeColor = SystemColors.ControlText;
			cmdOptions.Name = "cmdOptions";
			cmdOptions.UseVisualStyleBackColor = false;
			cmdOptions.Click += new EventHandler(cmdOptions_Click);
			//
			// chkAddDomain
			//
			resources.ApplyResources(chkAddDomain, "chkAddDomain");
			chkAddDomain.BackColor = SystemColors.Control;
			chkAddDomain.ForeColor = SystemColors.ControlText;
			chkAddDomain.Name = "chkAddDomain";
			chkAddDomain.UseVisualStyleBackColor = false;
			//
			// tbar
			//
			tbar.GripStyle = ToolStripGripStyle.Hidden;
			tbar.ImageList = imgList;
			tbar.Items.AddRange(new ToolStripItem[] {_tbar_Button1, UncheckAll, _tbar_Button2, _tbar_Button3, _tbar_Button4, CheckAll, _tbar_Button7, ClearResult});
			resources.ApplyResources(tbar, "tbar");
			tbar.Name = "tbar";
			//
			// imgList
			//
			imgList.ColorDepth = ColorDepth.Depth24Bit;
			imgList.ImageStream = (ImageListStreamer)resources.GetObject("imgList.ImageStream");
			imgList.TransparentColor = Color.FromArgb(0, 128, 128);
			imgList.Images.SetKeyName(0, "");
			imgList.Images.SetKeyName(1, "");
			imgList.Images.SetKeyName(2, "");
			imgList.Images.SetKeyName(3, "");
			imgList.Images.SetKeyName(4, "");
			imgList.Images.SetKeyName(5, "");
			//
			// _tbar_Button1
			//
			resources.ApplyResources(_tbar_Button1, "_tbar_Button1");
			_tbar_Button1.Name = "_tbar_Button1";
			_tbar_Button1.Click += new EventHandler(tBar_ButtonClick);
			//
			// UncheckAll
			//
			resources.ApplyResources(UncheckAll, "UncheckAll");
			UncheckAll.Name = "UncheckAll";
			UncheckAll.Click += new EventHandler(tBar_ButtonClick);
			//
			// _tbar_Button2
			//
			_tbar_Button2.Name = "_tbar_Button2";
			resources.ApplyResources(_tbar_Button2, "_tbar_Button2");
			_tbar_Button2.Click += new EventHandler(tBar_ButtonClick);
			//
			// _tbar_Button3
			//
			resources.ApplyResources(_tbar_Button3, "_tbar_Button3");
			_tbar_Button3.Name = "_tbar_Button3";
			_tbar_Button3.Click += new EventHandler(tBar_ButtonClick);
			//
			// _tbar_Button4
			//
			resources.ApplyResources(_tbar_Button4, "_tbar_Button4");
			_tbar_Button4.Name = "_tbar_Button4";
			_tbar_Button4.Click += new EventHandler(tBar_ButtonClick);
			//
			// CheckAll
			//
			resources.ApplyResources(CheckAll, "CheckAll");
			CheckAll.Name = "CheckAll";
			CheckAll.Click += new EventHandler(tBar_ButtonClick);
			//
			// _tbar_Button7
			//
			_tbar_Button7.Name = "_tbar_Button7";
			resources.ApplyResources(_tbar_Button7, "_tbar_Button7");
			_tbar_Button7.Click += new EventHandler(tBar_ButtonClick);
			//
			// ClearResult
			//
			resources.ApplyResources(ClearResult, "ClearResult");
			ClearResult.Name = "ClearResult";
			ClearResult.Click += new EventHandler(tBar_ButtonClick);
			//
			// fpSpd
			//
			resources.ApplyResources(fpSpd, "fpSpd");
			fpSpd.Name = "fpSpd";
			fpSpd.RowHeaderAutoWidthMax = -1;
			fpSpd.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] {spd});
			fpSpd.CellDoubleClick += new FarPoint.Win.Spread.CellClickEventHandler(fpSpd_CellDoubleClick);
			//
			// spd
			//
			spd.Reset();
			spd.SheetName = "Sheet1";
			spd.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
			spd.ColumnFooter.DefaultStyle.BackColor = Color.Empty;
			spd.ColumnFooter.DefaultStyle.ForeColor = Color.Empty;
			spd.ColumnFooter.DefaultStyle.Locked = false;
			spd.ColumnFooterSheetCornerStyle.BackColor = Color.Empty;
			spd.ColumnFooterSheetCornerStyle.ForeColor = Color.Empty;
			spd.ColumnFooterSheetCornerStyle.Locked = false;
			spd.ColumnHeader.DefaultStyle.BackColor = Color.Empty;
			spd.ColumnHeader.DefaultStyle.ForeColor = Color.Empty;
			spd.ColumnHeader.DefaultStyle.Locked = false;
			spd.DefaultStyle.BackColor = Color.Empty;
			spd.DefaultStyle.ForeColor = Color.Empty;
			spd.DefaultStyle.Locked = false;
			spd.FilterBar.DefaultStyle.BackColor = Color.Empty;
			spd.FilterBar.DefaultStyle.ForeColor = Color.Empty;
			spd.FilterBar.DefaultStyle.Locked = false;
			spd.FilterBarHeaderStyle.BackColor = Color.Empty;
			spd.FilterBarHeaderStyle.ForeColor = Color.Empty;
			spd.FilterBarHeaderStyle.Locked = false;
			spd.RowHeader.DefaultStyle.BackColor = Color.Empty;
			spd.RowHeader.DefaultStyle.ForeColor = Color.Empty;
			spd.RowHeader.DefaultStyle.Locked = false;
			spd.SheetCornerStyle.BackColor = Color.Empty;
			spd.SheetCornerStyle.ForeColor = Color.Empty;
			spd.SheetCornerStyle.Locked = false;
			spd.SheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			spd.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
			//
			// frmReviewManager
			//
			resources.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			BackColor = SystemColors.Control;
			Controls.Add(fpSpd);
			Controls.Add(picButton);
			Controls.Add(chkAddDomain);
			Controls.Add(tbar);
			KeyPreview = true;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "frmReviewManager";
			KeyUp += new KeyEventHandler(frmReviewManager_KeyUp);
			Resize += new EventHandler(frmReviewManager_Resize);
			picButton.ResumeLayout(false);
			tbar.ResumeLayout(false);
			tbar.PerformLayout();
			((System.ComponentModel.ISupportInitialize)fpSpd).EndInit();
			((System.ComponentModel.ISupportInitialize)spd).EndInit();
			ResumeLayout(false);
			PerformLayout();
		}

		public bool Init(int nReviewType, Obvebex.Common.Core.Classes.CHaMapSettings oMapSettings)
		{
			m_oMapSettings = oMapSettings; 

			ReviewType = nReviewType + 1;
			if (ReviewType > 1) // From Network Audit Tool
			{
				Text = "Network Audit Tool";
			}

			bool functionReturnValue = InitControls();
			if (functionReturnValue == true)
			{
				functionReturnValue = ReadData();
			}
			return functionReturnValue;

		}
		
		public bool InitControls()
		{
			int nCol;
			FarPoint.Win.Spread.SheetView _spd_Sheet1 = spd;

			fpSpd.GetInputMap(FarPoint.Win.Spread.InputMapMode.WhenAncestorOfFocused).Put(new FarPoint.Win.Spread.Keystroke(Keys.Enter, Keys.None), FarPoint.Win.Spread.SpreadActions.MoveToNextRow);
			fpSpd.GetInputMap(FarPoint.Win.Spread.InputMapMode.WhenAncestorOfFocused).Put(new FarPoint.Win.Spread.Keystroke(Keys.Tab, Keys.None), FarPoint.Win.Spread.SpreadActions.MoveToNextRow);
			fpSpd.GetInputMap(FarPoint.Win.Spread.InputMapMode.WhenAncestorOfFocused).Put(new FarPoint.Win.Spread.Keystroke(Keys.Tab, Keys.Shift), FarPoint.Win.Spread.SpreadActions.MoveToPreviousRow);

			FarPoint.Win.Spread.Model.DefaultSheetSelectionModel sel = new FarPoint.Win.Spread.Model.DefaultSheetSelectionModel();
			fpSpd.ActiveSheet.Models.Selection = sel;
			sel.SelectionPolicy = FarPoint.Win.Spread.Model.SelectionPolicy.Single;

			fpSpd.EditModeReplace = true;
			fpSpd.EditModePermanent = false;
			fpSpd.ButtonDrawMode = FarPoint.Win.Spread.ButtonDrawModes.CurrentCell;
			fpSpd.SuspendLayout();
			fpSpd.VerticalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.AsNeeded;
			fpSpd.HorizontalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.Never;
			fpSpd.ActiveSheet.GrayAreaBackColor = Color.LightGray;
			fpSpd.ResumeLayout();

			FarPoint.Win.Spread.CellType.TextCellType txt = new FarPoint.Win.Spread.CellType.TextCellType();
			txt.Static = false;
			FarPoint.Win.Spread.CellType.CheckBoxCellType chk = new FarPoint.Win.Spread.CellType.CheckBoxCellType();
			FarPoint.Win.Spread.CellType.NumberCellType num = new FarPoint.Win.Spread.CellType.NumberCellType();
			FarPoint.Win.Spread.CellType.NumberCellType xnum = new FarPoint.Win.Spread.CellType.NumberCellType();
			FarPoint.Win.Spread.CellType.CurrencyCellType cur = new FarPoint.Win.Spread.CellType.CurrencyCellType();
			num.DecimalPlaces = 2;
			num.MinimumValue = -9.999999999e+9d;
			num.MaximumValue = 9.999999999e+9d;
			xnum.DecimalPlaces = 0;
			xnum.MinimumValue = -9.999999999e+9d;
			xnum.MaximumValue = 9.999999999e+9d;
			cur.ShowSeparator = true;

			fpSpd.ActiveSheet.ColumnCount = 6;
			fpSpd.ActiveSheet.RowCount = 0;

			nCol = 0;
			_spd_Sheet1.ColumnHeader.Columns[nCol].Label = "Check Rule";
			_spd_Sheet1.Columns[nCol].BackColor = ColorTranslator.FromOle(Microsoft.VisualBasic.Information.RGB(192, 192, 192));
			_spd_Sheet1.Columns[0].CellType = chk;
			_spd_Sheet1.Columns[0].HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Center;

			nCol = 1;
			_spd_Sheet1.ColumnHeader.Columns[nCol].Label = "ID";
			_spd_Sheet1.Columns[nCol].BackColor = ColorTranslator.FromOle(Microsoft.VisualBasic.Information.RGB(192, 192, 192));
			_spd_Sheet1.Columns[1].Locked = true;

			nCol = 2;
			_spd_Sheet1.ColumnHeader.Columns[nCol].Label = "Warning Message";
			txt.MaxLength = 200;
			_spd_Sheet1.Columns[nCol].CellType = txt;

			nCol = 3;
			_spd_Sheet1.ColumnHeader.Columns[nCol].Label = "Warning Level";
			FarPoint.Win.Spread.CellType.ComboBoxCellType cbo = new FarPoint.Win.Spread.CellType.ComboBoxCellType();
			cbo.EditorValue = FarPoint.Win.Spread.CellType.EditorValue.Index;
			cbo.Items = new[] {"1", "2", "3"};
			_spd_Sheet1.Columns[nCol].CellType = cbo;

			nCol = 4;
			_spd_Sheet1.ColumnHeader.Columns[nCol].Label = "Valid Value Range";
			txt = new FarPoint.Win.Spread.CellType.TextCellType();
			txt.Static = true;
			_spd_Sheet1.Columns[nCol].CellType = txt;

			nCol = 5;
			_spd_Sheet1.ColumnHeader.Columns[nCol].Label = "PR Code";
			_spd_Sheet1.Columns[nCol].CellType = txt;
			_spd_Sheet1.SetColumnVisible(nCol, false);

			_spd_Sheet1.ColumnHeader.Rows[0].Height = _spd_Sheet1.ColumnHeader.Rows[0].GetPreferredHeight();

			bool functionReturnValue = true;
			frmReviewManager_Resize(null, null);
			return functionReturnValue;

		}
		
		public bool ReadData()
		{
			bool b = false;
			Obvebex.DataAccess.XDBTable oRuleTable = null;

			try
			{
				b = false;
				oRuleTable = Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTableEx(Obvebex.Common.GlobalEnum.TableInfo.TableInfoMRRule, -999, -999); //XDB_NETWORK_FORMAT
				if (oRuleTable == null)
					return b;
				if (!oRuleTable.RecTop(1)) // 1st+ rule record
					return b;
				int[] nCheckType = new int[2];
				Obvebex.DataAccess.HnRecord oRuleRecord = new Obvebex.DataAccess.HnRecord();
				int j;
				string sID;
				do
				{
				if (oRuleTable.FetchRecord(oRuleRecord, true) == true)
				{
					if (oRuleRecord.Item(4).ToInt32 == 1) //tExecutionType
						j = 0;
					else
						j = 1;
					nCheckType[j]++;
					if (j != 0)
						continue;
					int i = nCheckType[j] - 1;
					int nCol = 0;
					spd.RowCount = nCheckType[j];
					spd.Cells[i, nCol].Value = !(oRuleRecord.Item(3).ToBool);
					sID = Obvebex.HaTools.CHaStrHandle.StrTrim(oRuleRecord.Item(1).Value);

					nCol = 1;
					spd.Cells[i, nCol].Text = sID;

					nCol = 2;
					spd.Cells[i, nCol].Text = Obvebex.HaTools.CHaStrHandle.StrTrim(oRuleRecord.Item(2).Value);

					nCol = 3;
					spd.Cells[i, nCol].Value = (short)(Convert.ToInt16(oRuleRecord.Item(5).Value) - 1); // tWarningLevel

					nCol = 4;
					if (sID == "ER-004")
					{
						spd.Cells[i, nCol].Text = "depth * width <= Value";
					}
					else if (sID == "ER-006")
					{
						spd.Cells[i, nCol].Text = "Value <= " + oRuleRecord.Item(22).Value + " * depth";
					}
					else if (sID == "ER-012")
					{
						spd.Cells[i, nCol].Text = "nodal distance - " + oRuleRecord.Item(18).Value + " <= Value <= nodal distance + " + oRuleRecord.Item(22).Value;
					}
					else if (sID == "ER-013")
					{
						spd.Cells[i, nCol].Text = "nodal distance * " + oRuleRecord.Item(18).Value + " <= Value <= nodal distance * " + oRuleRecord.Item(22).Value;
					}
					else
					{
						spd.Cells[i, nCol].Text = mdlENReview.GetRangeStatement(oRuleRecord.Item(15).ToBool, oRuleRecord.Item(16).ToDouble, oRuleRecord.Item(17).ToBool, oRuleRecord.Item(18).ToDouble, oRuleRecord.Item(19).ToBool, oRuleRecord.Item(20).ToDouble, oRuleRecord.Item(21).ToBool, oRuleRecord.Item(22).ToDouble, IsPercentageRule(sID));
					}

					nCol = 5;
					spd.Cells[i, nCol].Value = Convert.ToString(oRuleRecord.Item(23).Value); //tLanguageCode
				}
				} while (oRuleTable.RecSkip(1, 1) == true);
				spd.RowCount = nCheckType[0];


				chkAddDomain.CheckState = (m_oMapSettings.m_bReviewAddDomain == true) ? CheckState.Checked : CheckState.Unchecked;

				b = true;
	
			}
			catch ( Exception e)
			{
				Obvebex.Common.Core.CMsgSrv.SysMsg ("Read Rule Information: " + e.ToString(), Obvebex.Common.CHaMsgInfo.MsgType.SysError, Obvebex.Common.CHaMsgInfo.MsgPlace.FileLine, Microsoft.VisualBasic.MsgBoxStyle.Information);
			}
			finally
			{
				if (oRuleTable != null)
					oRuleTable.Reset();
				oRuleTable = null;
			}

			return b;
		}
		
		private bool IsPercentageRule(string sID)
		{
			return (sID == "ER-1001") || (sID == "ER-1405") || (sID == "ER-1406") || (sID == "ER-2106");
		}

		private bool SaveData()
		{
			bool b = false;
				
			b = false;
			m_oMapSettings.m_bReviewAddDomain = chkAddDomain.CheckState == CheckState.Checked;

			// store user setting
			Obvebex.DataAccess.XDBTable oRuleTable = null;
			oRuleTable = Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTableEx(Obvebex.Common.GlobalEnum.TableInfo.TableInfoMRRule, -999, -999); // XDB_NETWORK_FORMAT
			if (oRuleTable == null)
				return b;

			Obvebex.DataAccess.HnRecord oRuleRecord = new Obvebex.DataAccess.HnRecord();
			int i;
			string sID, sFilter;
			int j;
			bool bExLower = false;
			bool bExUpper = false;
			bool bApplyTemperatureToEmitter = false;
			bool bApplyTemperatureToPipe = false;
			double lExLowerVal = 0;
			double rExLowerVal = 0;
			double sExLowerVal = 0;
			double rExUpperVal = 0;

			for (i = 0; i < spd.RowCount; i++)
			{
				j = 1;
				sID = Obvebex.HaTools.CHaStrHandle.StrTrim(spd.Cells[i, j].Text);
				if (oRuleTable.SeekRecord(sID, oRuleRecord, Obvebex.DataAccess.DBConst.XDBRecAccept.DBMarkEdit, true))
				//tModelRuleID
				{
					j = 0;
					oRuleRecord.Item(3).Value = (Convert.ToDouble(spd.Cells[i, j].Value) == 0); // tTurnOff
					j = 2;
					// tDescription
					oRuleRecord.Item(2).Value = spd.Cells[i, j].Text;
					j = 3;
					oRuleRecord.Item(5).Value = Convert.ToInt16(spd.Cells[i, j].Value) + 1; // tWarningLevel
					j = 4;
					//tFilter
					sFilter = spd.Cells[i, j].Text;
					sFilter = GetSpecialStatement(sID, ref sFilter);
					if (sFilter.Length > 0)
					{
						if (mdlENReview.SetRangeValue(sFilter, ref bExLower, ref lExLowerVal, ref bExUpper, ref rExUpperVal, ref bApplyTemperatureToEmitter, ref rExLowerVal, ref bApplyTemperatureToPipe, ref sExLowerVal))
						{
							oRuleRecord.Item(15).Value = bExLower; // "tExLower"
							oRuleRecord.Item(16).Value = lExLowerVal; // "tExLowerVal"
							oRuleRecord.Item(17).Value = bExUpper; // "tExUpper"
							oRuleRecord.Item(18).Value = rExUpperVal; // "tExUpperVal"
							oRuleRecord.Item(19).Value = bApplyTemperatureToEmitter; // "tEmitterTemper"
							oRuleRecord.Item(20).Value = rExLowerVal; // "tEmitterVal"
							oRuleRecord.Item(21).Value = bApplyTemperatureToPipe; // "tPipeTemper"
							oRuleRecord.Item(22).Value = sExLowerVal; // "tPipeVal"
						}
					}
					else
					{
						oRuleRecord.Item(15).Value = false; // "tExLower"
						oRuleRecord.Item(16).m_bBlank = true; // "tExLowerVal"
						oRuleRecord.Item(17).Value = false; // "tExUpper"
						oRuleRecord.Item(18).m_bBlank = true; // "tExUpperVal"
						oRuleRecord.Item(19).Value = false; // "tEmitterTemper"
						oRuleRecord.Item(20).m_bBlank = true; // "tEmitterVal"
						oRuleRecord.Item(21).Value = false; // "tPipeTemper"
						oRuleRecord.Item(22).m_bBlank = true; // "tPipeVal"
					}
					
					oRuleTable.UpdateRecord(oRuleRecord, true, false, false);

				}
			}

			oRuleTable.Reset();
			b = true;

			return b;

		}
		
		public void cmdClose_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			if (SaveData() == true)
				Close();
		}
		
		public void cmdOptions_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			frmReviewOptions oOption = new frmReviewOptions();
			if (oOption.Init(m_oMapSettings))
			{
				oOption.ShowDialog();
			}
		}
		
		public async void cmdValidate_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			if (SaveData() == false)
				return;

			// Validate to list any message from rule validation
			CHaMapSrv.Instance.AoApp.SetMouseCursor(2);

			if (m_oMapSettings.m_bReviewAutoClear == true)
				mdlENReview.ClearValidateMsg();
			
			short nCategoryIndex = 1;
			double rMin = 0, rMax = 0;
			int i, j, k;
			string sID, sFilter;
			short nWarningLevel;
			int nRuleID;
			string[] sRuleIDs = new string[201];

			for (i = 0; i < spd.RowCount; i++)
			{
				j = i;
				k = 0;
				if (Convert.ToDouble(spd.Cells[j, k].Value) == 1)
				{
					k = 5;
					nRuleID = Convert.ToInt32(spd.Cells[j, k].Value);
					k = 1;
					sID = spd.Cells[j, k].Text;
					if (sID == "ER-2001" || sID == "ER-1105" || sID == "ER-1106" || sID == "ER-2112")
					{
						k = 2;
						string sDescription = spd.Cells[j, k].Text;
						k = 3;
						nWarningLevel = (short)(Convert.ToInt16(spd.Cells[j, k].Value) + 1);
						k = 4;
						sFilter = spd.Cells[j, k].Text;
						sFilter = GetSpecialStatement(sID, ref sFilter);
						if (sFilter.Length > 0)
						{
							mdlENReview.GetRangeMinMax(ref sFilter, ref rMin, ref rMax);
						}
						if (sID == "ER-2001")
							await mdlENReview.LocateIdenticalPipes(sID, nWarningLevel, sDescription, chkAddDomain.CheckState == CheckState.Checked);
						else if (sID == "ER-1105")
							await mdlENReview.LocateProximityNodes(rMin, sID, nWarningLevel, sDescription, chkAddDomain.CheckState == CheckState.Checked);
						else if (sID == "ER-1106")
							await mdlENReview.LocateSplitJunctions(rMin, sID, nWarningLevel, sDescription, chkAddDomain.CheckState == CheckState.Checked);
						else if (sID == "ER-2112")
							await mdlENReview.LocateCrossingPipes(sID, nWarningLevel, sDescription, chkAddDomain.CheckState == CheckState.Checked);
					}
					else if (nRuleID >= 200 || nRuleID < 100)
					{
						ZentaRio.Common.HxDll.Hx_ProcessRule(nRuleID, sID, m_oMapSettings.m_nReviewWarningLevel, nCategoryIndex, m_oMapSettings.m_nReviewTotalRec, m_oMapSettings.m_bReviewAddDomain);
					}
					else
					{
						if (sRuleIDs[nRuleID] != null && sRuleIDs[nRuleID].Length > 0)
						{
							sRuleIDs[nRuleID] = sRuleIDs[nRuleID] + "," + sID;
						}
						else
						{
							sRuleIDs[nRuleID] = sID;
						}
					}
				}
			}
			for (i = 100; i <= 199; i++)
			{
				if (sRuleIDs[i] != null && sRuleIDs[i].Length > 0)
				{
					ZentaRio.Common.HxDll.Hx_ProcessRule(i, sRuleIDs[i], m_oMapSettings.m_nReviewWarningLevel, nCategoryIndex, m_oMapSettings.m_nReviewTotalRec, m_oMapSettings.m_bReviewAddDomain);
				}
			}
			if (chkAddDomain.CheckState == CheckState.Checked)
			{
				await Obvebex.Common.Core.CHaFacilityDomainSrv.Instance.RefreshDomain(true);
			}
			if (Obvebex.Common.Core.CHaFacilityDomainSrv.Instance.HasDomain() == true)
			{
				if (ArcGIS.Desktop.Framework.FrameworkApplication.State.Contains("GarsaLor_Project_HasDomain") == false)
				{
					ArcGIS.Desktop.Framework.FrameworkApplication.State.Activate("GarsaLor_Project_HasDomain");
				}
			}
		}
		
		public void frmReviewManager_Resize(System.Object eventSender, System.EventArgs eventArgs)
		{
			int W, H, S0, S1;
			Obvebex.HaTools.CHaSysMatrics sys = new Obvebex.HaTools.CHaSysMatrics();
			
			W = this.ClientRectangle.Width;
			H = this.ClientRectangle.Height;
			S0 = tbar.Left;
			S1 = tbar.Top;
			int tmpWidth = W - 2 * fpSpd.Left;
			if (tmpWidth < 20)
				tmpWidth = 20;
			int tmpHeight = H - fpSpd.Top - 4 * S1 - picButton.Height - tbar.Height;
			if (tmpHeight < 20)
				tmpHeight = 20;
			int ttmpWidth, ttmpHeight;
            fpSpd.SetBounds(fpSpd.Left, fpSpd.Top, tmpWidth, tmpHeight, BoundsSpecified.Width | BoundsSpecified.Height);
			ttmpWidth = tmpWidth;
			ttmpHeight = tmpHeight;
			fpSpd.Width = ttmpWidth;
			fpSpd.Height = ttmpHeight;
			// add column width so that the checked column has width
			int hDelta;
            hDelta = (int)(fpSpd.Width - fpSpd.VerticalScrollBar.Width * 1.2 - (fpSpd as FarPoint.Win.Spread.FpSpread).ActiveSheet.RowHeader.Columns[0].Width);
            if (hDelta > 11)
			{
				spd.SetColumnWidth(0, hDelta / 11);
				spd.SetColumnWidth(1, hDelta / 10);
				spd.SetColumnWidth(2, hDelta * 2 / 5);
				spd.SetColumnWidth(3, hDelta / 10);
				spd.SetColumnWidth(4, hDelta / 3);
			}

			chkAddDomain.Top = fpSpd.Top + fpSpd.Height + tbar.Height + 2 * S1 - picButton.Height + 2 * sys.nYBorder;
			picButton.Top = fpSpd.Top + fpSpd.Height + tbar.Height + 2 * S1 - picButton.Height + 2 * sys.nYBorder;
			picButton.Left = W - picButton.Width - 2 * S0 - fpSpd.Left;

		}
		
		private void frmReviewManager_FormClosed(System.Object eventSender, System.Windows.Forms.FormClosedEventArgs eventArgs)
		{
			m_oMapSettings = null;
		}

		private Obvebex.Common.Core.Classes.CHaMapSettings m_oMapSettings;
		
		private void fpSpd_CellDoubleClick(object sender, FarPoint.Win.Spread.CellClickEventArgs e)
		{
			FarPoint.Win.Spread.FpSpread oGrid = (FarPoint.Win.Spread.FpSpread)sender;

			if (!(e.Column == 4))
			{
				return;
			}
			if ((e.Row < 0))
			{
				return;
			}

			string sValue;
			string sFilter;
			string sID;
			double rMin = 0;
			double rMax = 0;

			sValue = oGrid.ActiveSheet.Cells[e.Row, e.Column].Text;
			if ((sValue.Length < 1))
			{
				return;
			}
			sID = oGrid.ActiveSheet.Cells[e.Row, 1].Text;
			switch (sID)
			{
				case "ER-004":
					// the format is fixed for ER-004
					return;
				case "ER-006":
				case "ER-012":
				case "ER-013":
					sValue = GetSpecialStatement(sID, ref sValue);

					frmReviewValueRange vr = new frmReviewValueRange();
					vr.m_sFilter = sValue;
					vr.m_bFix = true;
					if (vr.Init())
					{
						vr.ShowDialog();

						if (vr.m_bOk)
						{
							sFilter = vr.m_sFilter;
							if (mdlENReview.GetRangeMinMax(ref sFilter, ref rMin, ref rMax) == true)
							{
								if (sID == "ER-006")
								{
									oGrid.ActiveSheet.Cells[e.Row, e.Column].Text = "Value <= " + rMax + " * depth";
								}
								else if (sID == "ER-012")
								{
									oGrid.ActiveSheet.Cells[e.Row, e.Column].Text = "nodal distance - " + (rMin + " <= Value <= nodal distance + " + (rMax + ""));
								}
								else if (sID == "ER-013")
								{
									oGrid.ActiveSheet.Cells[e.Row, e.Column].Text = "nodal distance * " + (rMin + " <= Value <= nodal distance * " + (rMax + ""));
								}
							}
						}
					}

					break;
				default:
					frmReviewValueRange vr2 = new frmReviewValueRange();
					vr2.m_sFilter = sValue;
					vr2.m_bFix = false;
					vr2.m_bPercentRule = IsPercentageRule(sID);
					if (vr2.Init())
					{
						vr2.ShowDialog();

						if (vr2.m_bOk)
						{
							oGrid.ActiveSheet.Cells[e.Row, e.Column].Text = vr2.m_sFilter;
						}
					}

					break;
			}
		}
		
		private string GetSpecialStatement(string sID, ref string sFilter)
		{
			Obvebex.HaTools.CHaStrHandle str = new Obvebex.HaTools.CHaStrHandle();

			switch (sID)
			{
				case "ER-004":
					sFilter = "";
					break;
				case "ER-006":
				case "ER-012":
				case "ER-013":
					if (sID == "ER-006")
					{
						//Value <= FactorValue * depth
						sFilter = str.GetFirstToken(sFilter, "*");
					}
					else if (sID == "ER-012")
					{
						// nodal distance - 5 <= Value <= nodal distance + 5
						double lMinVal, lMaxVal;
						sFilter = str.AfterFirstToken(sFilter, "-");
						lMinVal = Convert.ToDouble(str.GetFirstToken(sFilter, "<"));
						lMaxVal = Convert.ToDouble(str.AfterFirstToken(sFilter, "+"));
						sFilter = lMinVal.ToString() + " <= Value <= " + lMaxVal;
					}
					else if (sID == "ER-013")
					{
						// nodal distance * 2 <= Value <= nodal distance * 3
						double lMinVal, lMaxVal;
						sFilter = str.AfterFirstToken(sFilter, "*");
						lMinVal = Convert.ToDouble(str.GetFirstToken(sFilter, "<"));
						lMaxVal = Convert.ToDouble(str.AfterFirstToken(sFilter, "*"));
						sFilter = lMinVal.ToString() + " <= Value <= " + lMaxVal;
					}
					break;
			}

			return sFilter;
		}

		public void tBar_ButtonClick(object eventSender, System.EventArgs eventArgs)
		{
			ToolStripItem btn = (ToolStripItem)eventSender;
			DoTask(btn.Name);
		}
		
		private void DoTask(string sTask)
		{
			switch (sTask)
			{
				case "CheckAll":
					SpreadCheckAll(1); // 1-checked
					break;
				case "UncheckAll":
					SpreadCheckAll(0);
					break;
				case "ClearResult":
					mdlENReview.ClearValidateMsg();
					break;
			}
		}
		
		private void SpreadCheckAll(int nValue)
		{
			int i;

			for (i = 0; i < spd.RowCount; i++)
			{
				spd.Cells[i, 0].Value = nValue;
			}
			return;
		}

		public void frmReviewManager_KeyUp(System.Object eventSender, System.Windows.Forms.KeyEventArgs eventArgs)
		{
			if (eventArgs.KeyCode == Keys.F1)
			{
				ZentaRio.Common.HxDll.Hx_RunHelp(Handle, 15, 689);
			}
		}
	}
