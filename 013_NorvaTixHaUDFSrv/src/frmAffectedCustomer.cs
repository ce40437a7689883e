/*
 * Shows the features of an ArcGIS row cursor in a spreadsheet grid, one row per feature and one
 * column per attribute field. Init hands the cursor to ReadMoRcs2Spd, which uses the first
 * feature's fields to lay out a checkbox column, a distance column and one column for each field
 * after the object-ID index. It then reads every feature's values into string arrays inside
 * QueuedTask.Run and writes them to the grid afterwards. With a reference geometry, the distance
 * column is shown and the grid is sorted on it. Escape and the close button close the form, and F1
 * opens help.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Obvebex;
using Microsoft.VisualBasic;
using Obvebex.Common.Core;
using Obvebex.Common.Core.Classes;
using Obvebex.Common.Interfaces;
using Obvebex.HaTools;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using System.Threading.Tasks;

using ArcGIS.Core.Data;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Catalog;
using ArcGIS.Desktop.Core.Events;
using ArcGIS.Desktop.Framework.Events;
using ArcGIS.Desktop.Mapping;
using ArcGIS.Desktop.Mapping.Events;
using ArcGIS.Desktop.Internal.Mapping;
using ZentaRio.Common;

namespace NorvaTix.HaUDFSrv
{
	internal class frmAffectedCustomer : System.Windows.Forms.Form
	{

		/// <summary>
		/// Created anew on each ReadMoRcs2Spd call; its Row and Col act as a cursor, so each
		/// property set applies to the cell or column last selected.
		/// </summary>
		private FpSpreadWrap spdWrap = null;

		public System.Windows.Forms.ToolTip ToolTip1;
		public System.Windows.Forms.Button cmdClose;
		private System.ComponentModel.IContainer components;
		private FarPoint.Win.Spread.FpSpread fpspd;
		private FarPoint.Win.Spread.SheetView fpspd_Sheet1;

		[DebuggerNonUserCode]
		public frmAffectedCustomer()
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

		[DebuggerStepThrough]
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAffectedCustomer));
			FarPoint.Win.Spread.FlatScrollBarRenderer flatScrollBarRenderer1 = new FarPoint.Win.Spread.FlatScrollBarRenderer();
			FarPoint.Win.Spread.FlatScrollBarRenderer flatScrollBarRenderer2 = new FarPoint.Win.Spread.FlatScrollBarRenderer();
			ToolTip1 = new System.Windows.Forms.ToolTip(components);
			cmdClose = new System.Windows.Forms.Button();
			fpspd = new FarPoint.Win.Spread.FpSpread((FarPoint.Win.Spread.LegacyBehaviors)29);
			fpspd_Sheet1 = new FarPoint.Win.Spread.SheetView();
			((System.ComponentModel.ISupportInitialize)fpspd).BeginInit();
			((System.ComponentModel.ISupportInitialize)fpspd_Sheet1).BeginInit();
			SuspendLayout();
			// 
			// cmdClose
			// 
			cmdClose.BackColor = SystemColors.Control;
			cmdClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(cmdClose, "cmdClose");
			cmdClose.ForeColor = SystemColors.ControlText;
			cmdClose.Name = "cmdClose";
			cmdClose.UseVisualStyleBackColor = false;
			cmdClose.Click += new System.EventHandler(cmdClose_Click);
			// 
			// fpspd
			// 
			resources.ApplyResources(fpspd, "fpspd");
			fpspd.HorizontalScrollBar.Buttons = new FarPoint.Win.Spread.FpScrollBarButtonCollection("BackwardLineButton,ThumbTrack,ForwardLineButton");
			fpspd.HorizontalScrollBar.Name = "";
			flatScrollBarRenderer1.ArrowColor = Color.FromArgb(121, 121, 121);
			flatScrollBarRenderer1.BackColor = Color.FromArgb(255, 255, 255);
			flatScrollBarRenderer1.BorderActiveColor = Color.FromArgb(171, 171, 171);
			flatScrollBarRenderer1.BorderColor = Color.FromArgb(171, 171, 171);
			flatScrollBarRenderer1.TrackBarBackColor = Color.FromArgb(219, 219, 219);
			fpspd.HorizontalScrollBar.Renderer = flatScrollBarRenderer1;
			fpspd.Name = "fpspd";
			fpspd.RowHeaderAutoWidthMax = -1;
			fpspd.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] { fpspd_Sheet1 });
			fpspd.SpreadScaleMode = FarPoint.Win.Spread.ScaleMode.Normal;
			fpspd.VerticalScrollBar.Buttons = new FarPoint.Win.Spread.FpScrollBarButtonCollection("BackwardLineButton,ThumbTrack,ForwardLineButton");
			fpspd.VerticalScrollBar.Name = "";
			flatScrollBarRenderer2.ArrowColor = Color.FromArgb(121, 121, 121);
			flatScrollBarRenderer2.BackColor = Color.FromArgb(255, 255, 255);
			flatScrollBarRenderer2.BorderActiveColor = Color.FromArgb(171, 171, 171);
			flatScrollBarRenderer2.BorderColor = Color.FromArgb(171, 171, 171);
			flatScrollBarRenderer2.TrackBarBackColor = Color.FromArgb(219, 219, 219);
			fpspd.VerticalScrollBar.Renderer = flatScrollBarRenderer2;
			// 
			// fpspd_Sheet1
			// 
			fpspd_Sheet1.Reset();
			fpspd_Sheet1.SheetName = "Sheet1";
			fpspd_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
			fpspd_Sheet1.ColumnFooter.DefaultStyle.BackColor = Color.Empty;
			fpspd_Sheet1.ColumnFooter.DefaultStyle.ForeColor = Color.Empty;
			fpspd_Sheet1.ColumnFooter.DefaultStyle.Locked = false;
			fpspd_Sheet1.ColumnFooterSheetCornerStyle.BackColor = Color.Empty;
			fpspd_Sheet1.ColumnFooterSheetCornerStyle.ForeColor = Color.Empty;
			fpspd_Sheet1.ColumnFooterSheetCornerStyle.Locked = false;
			fpspd_Sheet1.ColumnHeader.DefaultStyle.BackColor = Color.Empty;
			fpspd_Sheet1.ColumnHeader.DefaultStyle.ForeColor = Color.Empty;
			fpspd_Sheet1.ColumnHeader.DefaultStyle.Locked = false;
			fpspd_Sheet1.DefaultStyle.BackColor = Color.Empty;
			fpspd_Sheet1.DefaultStyle.ForeColor = Color.Empty;
			fpspd_Sheet1.DefaultStyle.Locked = false;
			fpspd_Sheet1.FilterBar.DefaultStyle.BackColor = Color.Empty;
			fpspd_Sheet1.FilterBar.DefaultStyle.ForeColor = Color.Empty;
			fpspd_Sheet1.FilterBar.DefaultStyle.Locked = false;
			fpspd_Sheet1.FilterBarHeaderStyle.BackColor = Color.Empty;
			fpspd_Sheet1.FilterBarHeaderStyle.ForeColor = Color.Empty;
			fpspd_Sheet1.FilterBarHeaderStyle.Locked = false;
			fpspd_Sheet1.RowHeader.DefaultStyle.BackColor = Color.Empty;
			fpspd_Sheet1.RowHeader.DefaultStyle.ForeColor = Color.Empty;
			fpspd_Sheet1.RowHeader.DefaultStyle.Locked = false;
			fpspd_Sheet1.Rows.Default.Height = 33F;
			fpspd_Sheet1.SheetCornerStyle.BackColor = Color.Empty;
			fpspd_Sheet1.SheetCornerStyle.ForeColor = Color.Empty;
			fpspd_Sheet1.SheetCornerStyle.Locked = false;
			fpspd_Sheet1.SheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			fpspd_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
			// 
			// frmAffectedCustomer
			// 
			resources.ApplyResources(this, "$this");
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			BackColor = SystemColors.Control;
			CancelButton = cmdClose;
			Controls.Add(fpspd);
			Controls.Add(cmdClose);
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			KeyPreview = true;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "frmAffectedCustomer";
			ShowInTaskbar = false;
			KeyUp += new System.Windows.Forms.KeyEventHandler(frmAffectedCustomer_KeyUp);
			((System.ComponentModel.ISupportInitialize)fpspd).EndInit();
			((System.ComponentModel.ISupportInitialize)fpspd_Sheet1).EndInit();
			ResumeLayout(false);
		}

		/// <summary>
		/// Always passes no reference geometry and no locking, so through this entry the distance
		/// column stays hidden and data columns stay editable.
		/// </summary>
		public async Task<bool> Init(ArcGIS.Core.Data.RowCursor pFeatureCursor)
		{
			return await ReadMoRcs2Spd(fpspd, pFeatureCursor, false, false, null);
		}

		private async Task<bool> ReadMoRcs2Spd(FarPoint.Win.Spread.FpSpread spd, ArcGIS.Core.Data.RowCursor pFeatureCursor, bool bFeatureID, bool bLock, ArcGIS.Core.Geometry.Geometry pRefernceGeometry)
		{
			int nOIDFld = 0;
			int i = 0, j = 0;
			int nFieldCount = 0;
			bool result = false;
			string tBuf = "";

			if (pFeatureCursor == null)
			{
				return result;
			}

			Row pFeatureRow = await CHaLayerSrv.GetFirstRow(pFeatureCursor);
			ArcGIS.Core.Data.Feature pFeature = pFeatureRow as ArcGIS.Core.Data.Feature;
			if (pFeature == null)
			{
				return result;
			}

			nFieldCount = await CHaLayerSrv.GetFieldCount(pFeature);
			if (nFieldCount < 1)
			{
				return result;
			}
			// Only fields with an index above nOIDFld are shown; when the lookup yields nothing or
			// a negative index, nOIDFld falls back to 1.
			nOIDFld = 0;
			tBuf = Convert.ToString(await CHaLayerSrv.GetObjectID(pFeature));
			if (tBuf.Length > 0)
			{
				nOIDFld = await CHaLayerSrv.FindField(pFeature, tBuf);
				if (nOIDFld < 0)
				{
					nOIDFld = 1;
				}
			}
			else
			{
				nOIDFld = 1;
			}

			// Requires at least nOIDFld + 1 fields, otherwise returns false before the grid is
			// touched.
			if (nFieldCount < nOIDFld + 1)
			{
				return result;
			}

			IReadOnlyList<Field> pFields = await CHaLayerSrv.GetFields(pFeature);

			spdWrap = new FpSpreadWrap(fpspd);
			spdWrap.Init(false);
			spdWrap.set_ColWidth(1, 20.0d);
			// Column 1 is the checkbox, column 2 the distance, and field i goes to column 2 + i -
			// nOIDFld; for example, 10 fields with nOIDFld 1 put fields 2..9 in columns 3..10, so
			// MaxCols is 10.
			spdWrap.MaxCols = nFieldCount - nOIDFld + 1;
			spdWrap.set_ColWidth(-1, spdWrap.InnerWidth() / 8d);
			spdWrap.Col = 1;
			spdWrap.Row = 0;
			spdWrap.Text = " ";
			// Row 0 is the header; Row -1 makes the following style settings apply to the whole
			// column.
			spdWrap.Row = -1;
			spdWrap.BackColor = (Color)ColorTranslator.FromOle(Information.RGB(192, 192, 192));
			spdWrap.CellType = FpSpreadWrap.CellTypeCheckBox;
			spdWrap.TypeCheckCenter = true;
			spdWrap.Lock = true;

			spdWrap.Row = 0;
			spdWrap.Col = 2;
			spdWrap.Row = 0;
			spdWrap.Text = "Distance";
			spdWrap.Row = -1;
			spdWrap.CellType = FpSpreadWrap.CellTypeFloat;
			spdWrap.TypeFloatDecimalPlaces = Convert.ToInt16(ZentaRio.Common.HxDll.Hx_GetSysLong((int)Obvebex.Common.GlobalEnum.EMSystemVarType.DefaultNumberDecimalPlace));
			spdWrap.Lock = true;
			spdWrap.ColHidden = pRefernceGeometry == null;

			for (i = nOIDFld + 1; i <= nFieldCount - 1; i++)
			{
				spdWrap.Col = 2 + i - nOIDFld;
				spdWrap.Row = 0;
				spdWrap.Text = pFields[i].AliasName;
				spdWrap.Row = -1;
				spdWrap.Lock = bLock;
				if (pFields[i].FieldType == ArcGIS.Core.Data.FieldType.Double)
				{
					spdWrap.CellType = FpSpreadWrap.CellTypeFloat;
					j = pFields[i].Scale;
					// Decimal places shown are capped at 14, whatever scale the field declares.
					if (j > 14)
					{
						spdWrap.TypeFloatDecimalPlaces = 14;
					}
					else
					{
						spdWrap.TypeFloatDecimalPlaces = Convert.ToInt16(j);
					}
				}
				else
				{
					spdWrap.CellType = FpSpreadWrap.CellTypeStaticText;
				}
			}

			i = 1;
			List<string[]> rowTexts = new List<string[]>();
			// Feature values are read inside QueuedTask.Run and written to the grid only after it
			// returns; rowText[0] holds the distance and rowText[k] holds field k, so indices
			// 1..nOIDFld stay empty.
			await ArcGIS.Desktop.Framework.Threading.Tasks.QueuedTask.Run(() =>
			{
				// The first feature was already fetched above; the loop ends once Current is no
				// longer a Feature.
				while (pFeature != null)
				{
					string[] rowText = new string[nFieldCount + 1];
					if (pRefernceGeometry != null)
					{
						rowText[0] = CHaCommonMapUtl.GetDistance(pRefernceGeometry, pFeature.GetShape(), false).ToString();
					}
					for (int k = nOIDFld + 1; k <= nFieldCount - 1; k++)
					{
						rowText[k] = CHaStrHandle.StrTrim(pFeature[k]);
					}
					rowTexts.Add(rowText);

					pFeatureCursor.MoveNext();
					pFeature = pFeatureCursor.Current as Feature;
				}
			});

			foreach (string[] rowText in rowTexts)
			{
				// The grid grows 500 rows at a time while filling. The MaxRows assignment after
				// this loop trims it back to the rows actually filled.
				if (i >= spdWrap.MaxRows)
				{
					spdWrap.MaxRows = spdWrap.MaxRows + 500;
				}

				spdWrap.Row = i;
				if (pRefernceGeometry != null)
				{
					spdWrap.Col = 2;
					spdWrap.Text = rowText[0];
				}
				for (j = nOIDFld + 1; j <= nFieldCount - 1; j++)
				{
					spdWrap.Col = 2 + j - nOIDFld;
					spdWrap.Text = rowText[j];
				}

				i += 1;
			}

			// i ends one past the last filled row; three features leave i at 4 and MaxRows at 3.
			spdWrap.MaxRows = i - 1;
			spdWrap.SetColumnHeaderPreferredHeight();
			if (pRefernceGeometry != null)
			{
				spdWrap.ActiveCol = 2;
				spdWrap.ActiveRow = 1;
				// Column 2 is made active before sorting, so the sort works on the distance
				// column.
				FpSpreadWrap.SortSpread(fpspd, true);
			}
			result = true;
			return result;
		}

		public void cmdClose_Click(Object eventSender, EventArgs eventArgs)
		{
			Close();
		}
		public void frmAffectedCustomer_KeyUp(Object eventSender, KeyEventArgs eventArgs)
		{
			KeyEventArgs KeyCode = eventArgs;
			var x = KeyCode;
			if (x.KeyCode == Keys.F1)
			{
				// KeyPreview lets the form receive F1 even when the grid has focus.
				HxDll.Hx_RunHelpEx(Handle, mdlHaUDFSrv.GetUDFHelpFile(), 15, 123);
			}
		}
	}
}
