/*
 * Edits the meter-to-junction mapping table in a three-column grid of Meter, Junction and Usage.
 * Init must be called before the form is shown: it stores the allocation info used for help, sets
 * up the grid, then loads every record from the table returned by CHaDMASrv.OpenDMATable. Toolbar
 * buttons carry a task name in Tag, which tBar_ButtonClick hands to DoTask for saving, sorting,
 * block editing, adding or deleting rows, zooming to a junction, or help. m_bDirty is shared by
 * these paths and by key presses in the grid, and it decides whether closing the form asks to
 * save. Saving checks every row, empties the table and rewrites it from the grid.
 */
#pragma warning disable CS0109

using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.Common.Core.Classes;
using Obvebex.DataAccess;
using Obvebex.HaTools;
using ZentaRio.Common;
using NorvaTix.HaAllocSrv;
using System;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
// End of VB project level imports

namespace NorvaTix.HaDMASrv
{
	internal class frmEditMapping : System.Windows.Forms.Form
	{
		/// <summary>
		/// Set by edits, row changes, block edits and any key pressed in the grid; cleared only by
		/// InitData and a completed SaveData.
		/// </summary>
		private bool m_bDirty;
		/// <summary>
		/// Supplies the help file path for LaunchHelp and the HelpProvider, so Init must set it
		/// before the form loads.
		/// </summary>
		private CHaAllocInfo m_oAllocInfo;
		public System.Windows.Forms.ToolTip ToolTip1;
		public System.Windows.Forms.ImageList imglist;
		public System.Windows.Forms.ToolStripButton _tBar_Button1;
		public System.Windows.Forms.ToolStripSeparator _tBar_Button2;
		public System.Windows.Forms.ToolStripButton _tBar_Button3;
		public System.Windows.Forms.ToolStripButton _tBar_Button4;
		public System.Windows.Forms.ToolStripSeparator _tBar_Button5;
		public System.Windows.Forms.ToolStripButton _tBar_Button6;
		public System.Windows.Forms.ToolStripSeparator _tBar_Button7;
		public System.Windows.Forms.ToolStripButton _tBar_Button8;
		public System.Windows.Forms.ToolStripButton _tBar_Button9;
		public System.Windows.Forms.ToolStripSeparator _tBar_Button10;
		public System.Windows.Forms.ToolStripButton _tBar_Button12;
		public System.Windows.Forms.ToolStripSeparator _tBar_Button14;
		public System.Windows.Forms.ToolStripButton _tBar_Button15;
		public System.Windows.Forms.ToolStrip tBar;
		private System.ComponentModel.IContainer components;
		private FarPoint.Win.Spread.FpSpread oSpd;
		private FarPoint.Win.Spread.SheetView spd_Sheet1;
		private System.Windows.Forms.HelpProvider helpProvider1;

		public frmEditMapping()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool Disposing)
		{
			if (Disposing && components != null)
			{
				components.Dispose();
			}

			base.Dispose(Disposing);
		}

		/// <summary>
		/// Each step runs only if the previous one returned true, so a grid setup failure skips
		/// loading; the result tells the caller whether the form is ready to show.
		/// </summary>
		public bool Init(CHaAllocInfo oAllocInfo)
		{
			bool result = false;
			m_oAllocInfo = oAllocInfo;
			result = InitData();
			if (result)
				result = InitControls();
			if (result)
				result = ReadData();
			return result;
		}

		private bool InitData()
		{
			m_bDirty = false;
			return true;
		}

		private bool InitControls()
		{
			bool InitControlsRet = false;
			try
			{
				// Enter and Tab both move to the next row, and Shift+Tab moves to the previous
				// one.
				oSpd.GetInputMap(FarPoint.Win.Spread.InputMapMode.WhenAncestorOfFocused).Put(new FarPoint.Win.Spread.Keystroke(Keys.Enter, Keys.None), FarPoint.Win.Spread.SpreadActions.MoveToNextRow);
				oSpd.GetInputMap(FarPoint.Win.Spread.InputMapMode.WhenAncestorOfFocused).Put(new FarPoint.Win.Spread.Keystroke(Keys.Tab, Keys.None), FarPoint.Win.Spread.SpreadActions.MoveToNextRow);
				oSpd.GetInputMap(FarPoint.Win.Spread.InputMapMode.WhenAncestorOfFocused).Put(new FarPoint.Win.Spread.Keystroke(Keys.Tab, Keys.Shift), FarPoint.Win.Spread.SpreadActions.MoveToPreviousRow);
				var oSel = new FarPoint.Win.Spread.Model.DefaultSheetSelectionModel();
				oSpd.ActiveSheet.Models.Selection = oSel;
				oSel.SelectionPolicy = FarPoint.Win.Spread.Model.SelectionPolicy.Range;
				// Typing into a cell replaces its contents rather than adding to them.
				oSpd.EditModeReplace = true;
				oSpd.EditModePermanent = false;
				oSpd.ButtonDrawMode = FarPoint.Win.Spread.ButtonDrawModes.CurrentCell;
				oSpd.SuspendLayout();
				// frmEditMapping_Resize overwrites this width at the end of this method.
				oSpd.ActiveSheet.SetColumnWidth(0, 96);
				int iCol = 0;
				int iRow = -1;
				FarPoint.Win.Spread.CellType.TextCellType oText;
				oText = new FarPoint.Win.Spread.CellType.TextCellType();
				oText.Static = false;
				oSpd.ActiveSheet.Columns[0].CellType = oText;
				oSpd.ActiveSheet.FrozenColumnCount = 0;
				oSpd.ActiveSheet.FrozenRowCount = 0;
				// Locked cells draw their text in gray (RGB 128, 128, 128).
				oSpd.ActiveSheet.LockForeColor = ColorTranslator.FromOle(Microsoft.VisualBasic.Information.RGB(128, 128, 128));
				iCol = 1; // colJct
				iRow = -1;
				oSpd.ActiveSheet.Columns[iCol].HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Left;
				oSpd.VerticalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.Always;
				oSpd.HorizontalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.Never;
				// Three columns and no rows; ReadData grows the row count as records arrive.
				oSpd.ActiveSheet.ColumnCount = 3;
				oSpd.ActiveSheet.RowCount = 0;
				// Two alternating styles give white rows and light cyan rows in turn.
				oSpd.ActiveSheet.AlternatingRows.Count = 2;
				oSpd.ActiveSheet.AlternatingRows[1].BackColor = Color.LightCyan;
				oSpd.ActiveSheet.AlternatingRows[1].ForeColor = Color.Black;
				oSpd.ActiveSheet.AlternatingRows[0].BackColor = Color.White;
				oSpd.ActiveSheet.AlternatingRows[0].ForeColor = Color.Black;
				oSpd.ActiveSheet.GrayAreaBackColor = Color.LightGray;
				oSpd.ActiveSheet.ColumnHeaderVisible = true;
				oSpd.ActiveSheet.RowHeaderVisible = true;
				oSpd.TextTipPolicy = FarPoint.Win.Spread.TextTipPolicy.Floating;
				oSpd.ResumeLayout();
				iRow = 0;
				iCol = 0; // meters
				oSpd.ActiveSheet.Columns[iCol].CellType = oText;
				oSpd.ActiveSheet.ColumnHeader.Cells[iRow, iCol].Text = "Meter";
				iCol = 1; // juncs
				oSpd.ActiveSheet.Columns[iCol].CellType = oText;
				oSpd.ActiveSheet.ColumnHeader.Cells[iRow, iCol].Text = "Junction";
				iCol = 2; // usage
				oSpd.ActiveSheet.Columns[iCol].CellType = oText;
				oSpd.ActiveSheet.ColumnHeader.Cells[iRow, iCol].Text = "Usage";
				// Called directly with nulls so that the columns get their proportional widths
				// before any resize event.
				frmEditMapping_Resize(null, null);
				InitControlsRet = true;
			}
			catch (Exception ex)
			{
				// Any setup error is reported here, and Init then stops before ReadData.
				CMsgSrv.SysMsg(ex.ToString(), CHaMsgInfo.MsgType.kAppErr, CHaMsgInfo.MsgPlace.kClient, Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal, false, true, "");
			}

			return InitControlsRet;
		}

		/// <summary>
		/// Returns false only when the table cannot be opened; an empty table returns true and
		/// leaves the grid with zero rows.
		/// </summary>
		private bool ReadData()
		{
			bool ReadDataRet = false;
			XDBTable oDBTable;
			oDBTable = CHaDMASrv.Instance.OpenDMATable(CHaDMASrv.EMDMATableType.kDMATableMeterMapping, -999, -999);
			if (oDBTable == null)
			{
				return ReadDataRet;
			}
			if (oDBTable.RecTop(1) == false)
			{
				return true;
			}
			HnRecord oRec = new HnRecord();
			int i = 0;
			i = 0;
			var oH = new CHaStrHandle();
			do
			{
				// Record fields map as 1 to Meter, 3 to Junction and 2 to Usage; SaveData writes
				// them back with the same mapping.
				if (oDBTable.FetchRecord(oRec, true))
				{
					// Rows are added 500 at a time and trimmed after the loop: 1203 records grow
					// the sheet to 500, 1000, then 1500 rows, and the count is then set to 1203.
					if (i >= oSpd.ActiveSheet.RowCount)
					{
						oSpd.ActiveSheet.RowCount = oSpd.ActiveSheet.RowCount + 500;
					}
					int j;
					int sheetRow = i;
					j = 0;
					oSpd.ActiveSheet.Cells[sheetRow, j].Text = oRec.Item(1).ToString();
					j = 1;
					oSpd.ActiveSheet.Cells[sheetRow, j].Text = oRec.Item(3).ToString();
					j = 2;
					oSpd.ActiveSheet.Cells[sheetRow, j].Text = oRec.Item(2).ToString();
					i += 1;
				}
			}
			while (oDBTable.RecSkip(1, 1));
			oSpd.ActiveSheet.RowCount = i;
			ReadDataRet = true;
			if (oDBTable is object)
			{
				// Releases the table once loading has finished.
				oDBTable.Reset();
				oDBTable = null;
			}

			return ReadDataRet;
		}

		/// <summary>
		/// A null task becomes an empty string and, like any unknown name, matches no case and does
		/// nothing.
		/// </summary>
		private void DoTask(string sTask)
		{
			switch (sTask ?? "")
			{
				case "Save":
					{
						SaveData();

						break;
					}

				case "Ascending":
					{
						Obvebex.Common.Core.Classes.FpSpreadWrap.SortSpread(oSpd, true);

						break;
					}

				case "Descending":
					{
						Obvebex.Common.Core.Classes.FpSpreadWrap.SortSpread(oSpd, false);

						break;
					}

				case "BlockEditing":
					{
						BlockEditing();

						break;
					}

				case "ZoomJunction":
					{
						ZoomJunction();

						break;
					}

				case "AddRow":
					{
						// With no active row, the new row goes at the end; otherwise it is
						// inserted at the active row's index, pushing that row down.
						if (oSpd.ActiveSheet.ActiveRow is null)
						{
							oSpd.ActiveSheet.RowCount += 1;
						}
						else
						{
							oSpd.ActiveSheet.Rows.Add(oSpd.ActiveSheet.ActiveRow.Index, 1);
						}

						m_bDirty = true;

						break;
					}

				case "DeleteRow":
					{
						DeleteRow();
						m_bDirty = true;

						break;
					}

				case "Help":
					{
						LaunchHelp();

						break;
					}
			}
		}

		private void LaunchHelp()
		{
			HxDll.Hx_RunHelpEx(this.Handle, m_oAllocInfo.m_sHelpFile, 15, 2002);
		}

		/// <summary>
		/// Takes the Junction text from the active cell's row, whatever column is active; an empty
		/// grid, no active cell or a blank junction does nothing, and any exception is ignored.
		/// </summary>
		private void ZoomJunction()
		{
			try
			{
				if (oSpd.ActiveSheet.Rows.Count == 0 || oSpd.ActiveSheet.ActiveCell is null)
				{
					return;
				}

				string lc;
				lc = oSpd.ActiveSheet.Cells[oSpd.ActiveSheet.ActiveCell.Row.Index, 1/* colJunction */].Text;
				if (lc.Length < 1)
				{
					return;
				}

				CHaActElm.ActivateElm(1, lc, true, true, true);
			}
			catch
			{
			}
		}

		/// <summary>
		/// Returns true and shows the success message only after every row has been written; an
		/// unopened table or a failed check returns false with no message, and the table is Reset
		/// on every exit from the try.
		/// </summary>
		private bool SaveData()
		{
			bool SaveDataRet = false;
			XDBTable oDBTable = null;
			try
			{
				oDBTable = CHaDMASrv.Instance.OpenDMATable(CHaDMASrv.EMDMATableType.kDMATableMeterMapping, -999, -999);
				if (oDBTable is null)
				{
					return SaveDataRet;
				}

				// Meter and junction are required; the first row missing one stops the save before
				// the table is touched and leaves m_bDirty set.
				int chkRow = 0;
				while (chkRow < oSpd.ActiveSheet.RowCount)
				{
					if (oSpd.ActiveSheet.Cells[chkRow, 0/* colMeter */].Text.Trim() == "")
					{
						MessageBox.Show("Invalid Meter ID");
						oSpd.ActiveSheet.SetActiveCell(chkRow, 0);
						return false;
					}

					if (oSpd.ActiveSheet.Cells[chkRow, 1/* colJunction */].Text.Trim() == "")
					{
						MessageBox.Show("Invalid Junction ID");
						oSpd.ActiveSheet.SetActiveCell(chkRow, 0);
						return false;
					}

					chkRow += 1;
				}

				// Zap the table
				oDBTable.Zap(1, 0);
				oDBTable.Pack();
				int i = 0;
				// One blanked record is reused for every row, and all three of its fields are
				// overwritten before each append.
				var oRec = new HnRecord();
				oDBTable.BlankRecord(oRec);
				i = 0;
				int sheetRow;
				while (i < oSpd.ActiveSheet.RowCount)
				{
					sheetRow = i;
					// A blank usage is written as "Default", and the grid cell is updated to
					// match.
					if (oSpd.ActiveSheet.Cells[sheetRow, 2/* colUsage */].Text.Trim() == "")
					{
						oSpd.ActiveSheet.Cells[sheetRow, 2].Text = "Default";
					}

					oRec.Item(1).Value = oSpd.ActiveSheet.Cells[sheetRow, 0].Text;
					oRec.Item(2).Value = oSpd.ActiveSheet.Cells[sheetRow, 2].Text;
					oRec.Item(3).Value = oSpd.ActiveSheet.Cells[sheetRow, 1].Text;
					oDBTable.AppendRecord(oRec, true, true);
					i += 1;
				}

				m_bDirty = false;
				SaveDataRet = true;
			}
			finally
			{
				if (oDBTable is object)
				{
					oDBTable.Reset();
				}
			}

			MessageBox.Show("Saved successfully.", GlobalConst.APP_TITLE);
			return SaveDataRet;
		}

		/// <summary>
		/// Separators have no Tag, so clicks on them are ignored.
		/// </summary>
		public void tBar_ButtonClick(object eventSender, System.EventArgs eventArgs)
		{
			var Item = ((ToolStripItem)eventSender);
			var item_Tag = Item.Tag;
			if (item_Tag is not null)
			{
				DoTask(item_Tag.ToString());
			}
		}

		/// <summary>
		/// Works only on a block selection of at least one row; the form is hidden while
		/// FpSpreadWrap.BlockEdit runs over the selected rows in the selection's first column, and
		/// it is shown again afterwards. The form becomes dirty only if BlockEdit returns true.
		/// </summary>
		private void BlockEditing()
		{
			if (oSpd.ActiveSheet.IsBlockSelected)
			{
				FarPoint.Win.Spread.Model.CellRange oRange;
				oRange = oSpd.ActiveSheet.GetSelection(0);
				if (oRange is not null && oRange.RowCount >= 1)
				{
					this.Hide();
					if (FpSpreadWrap.BlockEdit(oSpd, oRange.Column, oRange.Row, oRange.Row + oRange.RowCount - 1, false) == true)
					{
						m_bDirty = true;
					}

					this.Show();
				}
			}
		}

		/// <summary>
		/// With a block selection, removes its rows, and a selection whose RowCount is -1 clears
		/// every row; without one, removes the active row. DoTask marks the form dirty even when
		/// nothing is removed.
		/// </summary>
		private void DeleteRow()
		{
			if (oSpd.ActiveSheet.IsBlockSelected)
			{
				FarPoint.Win.Spread.Model.CellRange oRange;
				oRange = oSpd.ActiveSheet.GetSelection(0);
				if (oRange is not null && oRange.RowCount >= 1)
				{
					oSpd.ActiveSheet.Rows.Remove(oRange.Row, oRange.RowCount);
				}
				else if (oRange is not null && oRange.RowCount == -1)
				{
					oSpd.ActiveSheet.RowCount = 0;
				}
			}
			else if (oSpd.ActiveSheet.ActiveRow is not null)
			{
				oSpd.ActiveSheet.Rows.Remove(oSpd.ActiveSheet.ActiveRow.Index, 1);
			}
		}

		/// <summary>
		/// Fills the client area below the toolbar and gives each of the three columns a third of
		/// the grid width less 20 pixels: a 600-pixel grid gets three 180-pixel columns.
		/// </summary>
		public void frmEditMapping_Resize(object eventSender, System.EventArgs eventArgs)
		{
			int iW;
			int iH;
			var oSM = new CHaSysMatrics();
			iW = this.ClientRectangle.Width;
			iH = this.ClientRectangle.Height - tBar.Height;
			oSpd.Width = iW;
			oSpd.Height = iH;
			oSpd.ActiveSheet.SetColumnWidth(0, oSpd.Width / 3 - 20);
			oSpd.ActiveSheet.SetColumnWidth(1, oSpd.Width / 3 - 20);
			oSpd.ActiveSheet.SetColumnWidth(2, oSpd.Width / 3 - 20);
		}

		/// <summary>
		/// Only a dirty form asks. Yes saves, and the form stays open if SaveData returns false; No
		/// closes without saving; Cancel keeps the form open.
		/// </summary>
		private void frmEditMapping_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			if (m_bDirty)
			{
				DialogResult result = MessageBox.Show("Do you want to save before closing?", GlobalConst.APP_TITLE, MessageBoxButtons.YesNoCancel);
				if (result == DialogResult.Yes)
				{
					if (!SaveData())
					{
						e.Cancel = true;
						return;
					}
				}
				else if (result == DialogResult.Cancel)
				{
					e.Cancel = true;
				}
			}
		}

		/// <summary>
		/// Any key, navigation keys included, marks the form dirty.
		/// </summary>
		private void oSpd_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			m_bDirty = true;
		}

		/// <summary>
		/// Reads m_oAllocInfo, so Init must run before the form is shown.
		/// </summary>
		private void frmEditMapping_Load(object sender, System.EventArgs e)
		{
			helpProvider1.HelpNamespace = m_oAllocInfo.m_sHelpFile;
		}

		/// <summary>
		/// Builds the toolbar, the grid and the help provider. Each toolbar button carries a task
		/// name in Tag, and all buttons route their clicks to tBar_ButtonClick. The form is TopMost
		/// and previews keys.
		/// </summary>
		[DebuggerStepThrough()]
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(frmEditMapping));
			ToolTip1 = new System.Windows.Forms.ToolTip(components);
			imglist = new System.Windows.Forms.ImageList(components);
			tBar = new System.Windows.Forms.ToolStrip();
			_tBar_Button1 = new System.Windows.Forms.ToolStripButton();
			_tBar_Button2 = new System.Windows.Forms.ToolStripSeparator();
			_tBar_Button3 = new System.Windows.Forms.ToolStripButton();
			_tBar_Button4 = new System.Windows.Forms.ToolStripButton();
			_tBar_Button5 = new System.Windows.Forms.ToolStripSeparator();
			_tBar_Button6 = new System.Windows.Forms.ToolStripButton();
			_tBar_Button7 = new System.Windows.Forms.ToolStripSeparator();
			_tBar_Button8 = new System.Windows.Forms.ToolStripButton();
			_tBar_Button9 = new System.Windows.Forms.ToolStripButton();
			_tBar_Button10 = new System.Windows.Forms.ToolStripSeparator();
			_tBar_Button12 = new System.Windows.Forms.ToolStripButton();
			_tBar_Button14 = new System.Windows.Forms.ToolStripSeparator();
			_tBar_Button15 = new System.Windows.Forms.ToolStripButton();
			oSpd = new FarPoint.Win.Spread.FpSpread();
			spd_Sheet1 = new FarPoint.Win.Spread.SheetView();
			helpProvider1 = new System.Windows.Forms.HelpProvider();
			tBar.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)oSpd).BeginInit();
			((System.ComponentModel.ISupportInitialize)spd_Sheet1).BeginInit();
			SuspendLayout();
			// 
			// imglist
			// 
			imglist.ImageStream = (ImageListStreamer)resources.GetObject("imglist.ImageStream");
			imglist.TransparentColor = Color.FromArgb(0, 128, 128);
			imglist.Images.SetKeyName(0, "");
			imglist.Images.SetKeyName(1, "");
			imglist.Images.SetKeyName(2, "");
			imglist.Images.SetKeyName(3, "");
			imglist.Images.SetKeyName(4, "");
			imglist.Images.SetKeyName(5, "");
			imglist.Images.SetKeyName(6, "");
			imglist.Images.SetKeyName(7, "");
			imglist.Images.SetKeyName(8, "");
			imglist.Images.SetKeyName(9, "");
			imglist.Images.SetKeyName(10, "");
			imglist.Images.SetKeyName(11, "");
			imglist.Images.SetKeyName(12, "");
			imglist.Images.SetKeyName(13, "");
			// 
			// tBar
			// 
			tBar.ImageList = imglist;
			tBar.ImageScalingSize = new Size(20, 20);
			tBar.Items.AddRange(new ToolStripItem[] { _tBar_Button1, _tBar_Button2, _tBar_Button3, _tBar_Button4, _tBar_Button5, _tBar_Button6, _tBar_Button7, _tBar_Button8, _tBar_Button9, _tBar_Button10, _tBar_Button12, _tBar_Button14, _tBar_Button15 });
			resources.ApplyResources(tBar, "tBar");
			tBar.Name = "tBar";
			// 
			// _tBar_Button1
			// 
			resources.ApplyResources(_tBar_Button1, "_tBar_Button1");
			_tBar_Button1.Name = "_tBar_Button1";
			_tBar_Button1.Tag = "Save";
			_tBar_Button1.Click += new EventHandler(tBar_ButtonClick);
			// 
			// _tBar_Button2
			// 
			resources.ApplyResources(_tBar_Button2, "_tBar_Button2");
			_tBar_Button2.Name = "_tBar_Button2";
			_tBar_Button2.Click += new EventHandler(tBar_ButtonClick);
			// 
			// _tBar_Button3
			// 
			resources.ApplyResources(_tBar_Button3, "_tBar_Button3");
			_tBar_Button3.Name = "_tBar_Button3";
			_tBar_Button3.Tag = "Ascending";
			_tBar_Button3.Click += new EventHandler(tBar_ButtonClick);
			// 
			// _tBar_Button4
			// 
			resources.ApplyResources(_tBar_Button4, "_tBar_Button4");
			_tBar_Button4.Name = "_tBar_Button4";
			_tBar_Button4.Tag = "Descending";
			_tBar_Button4.Click += new EventHandler(tBar_ButtonClick);
			// 
			// _tBar_Button5
			// 
			resources.ApplyResources(_tBar_Button5, "_tBar_Button5");
			_tBar_Button5.Name = "_tBar_Button5";
			_tBar_Button5.Click += new EventHandler(tBar_ButtonClick);
			// 
			// _tBar_Button6
			// 
			resources.ApplyResources(_tBar_Button6, "_tBar_Button6");
			_tBar_Button6.Name = "_tBar_Button6";
			_tBar_Button6.Tag = "BlockEditing";
			_tBar_Button6.Click += new EventHandler(tBar_ButtonClick);
			// 
			// _tBar_Button7
			// 
			resources.ApplyResources(_tBar_Button7, "_tBar_Button7");
			_tBar_Button7.Name = "_tBar_Button7";
			_tBar_Button7.Click += new EventHandler(tBar_ButtonClick);
			// 
			// _tBar_Button8
			// 
			resources.ApplyResources(_tBar_Button8, "_tBar_Button8");
			_tBar_Button8.Name = "_tBar_Button8";
			_tBar_Button8.Tag = "AddRow";
			_tBar_Button8.Click += new EventHandler(tBar_ButtonClick);
			// 
			// _tBar_Button9
			// 
			resources.ApplyResources(_tBar_Button9, "_tBar_Button9");
			_tBar_Button9.Name = "_tBar_Button9";
			_tBar_Button9.Tag = "DeleteRow";
			_tBar_Button9.Click += new EventHandler(tBar_ButtonClick);
			// 
			// _tBar_Button10
			// 
			resources.ApplyResources(_tBar_Button10, "_tBar_Button10");
			_tBar_Button10.Name = "_tBar_Button10";
			_tBar_Button10.Click += new EventHandler(tBar_ButtonClick);
			// 
			// _tBar_Button12
			// 
			resources.ApplyResources(_tBar_Button12, "_tBar_Button12");
			_tBar_Button12.Name = "_tBar_Button12";
			_tBar_Button12.Tag = "ZoomJunction";
			_tBar_Button12.Click += new EventHandler(tBar_ButtonClick);
			// 
			// _tBar_Button14
			// 
			resources.ApplyResources(_tBar_Button14, "_tBar_Button14");
			_tBar_Button14.Name = "_tBar_Button14";
			_tBar_Button14.Click += new EventHandler(tBar_ButtonClick);
			// 
			// _tBar_Button15
			// 
			resources.ApplyResources(_tBar_Button15, "_tBar_Button15");
			_tBar_Button15.Name = "_tBar_Button15";
			_tBar_Button15.Tag = "Help";
			_tBar_Button15.Click += new EventHandler(tBar_ButtonClick);
			// 
			// oSpd
			// 
			resources.ApplyResources(oSpd, "oSpd");
			oSpd.Name = "oSpd";
			oSpd.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] { spd_Sheet1 });
			oSpd.KeyDown += new KeyEventHandler(oSpd_KeyDown);
			// 
			// spd_Sheet1
			// 
			spd_Sheet1.Reset();
			spd_Sheet1.SheetName = "Sheet1";
			// 
			// frmEditMapping
			// 
			resources.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			BackColor = SystemColors.Control;
			Controls.Add(oSpd);
			Controls.Add(tBar);
			Cursor = Cursors.Default;
			helpProvider1.SetHelpKeyword(this, resources.GetString("$this.HelpKeyword"));
			helpProvider1.SetHelpNavigator(this, (HelpNavigator)resources.GetObject("$this.HelpNavigator"));
			KeyPreview = true;
			Name = "frmEditMapping";
			helpProvider1.SetShowHelp(this, (bool)resources.GetObject("$this.ShowHelp"));
			TopMost = true;
			FormClosing += new FormClosingEventHandler(frmEditMapping_FormClosing);
			Load += new EventHandler(frmEditMapping_Load);
			Resize += new EventHandler(frmEditMapping_Resize);
			tBar.ResumeLayout(false);
			tBar.PerformLayout();
			((System.ComponentModel.ISupportInitialize)oSpd).EndInit();
			((System.ComponentModel.ISupportInitialize)spd_Sheet1).EndInit();
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
