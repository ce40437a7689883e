/*
 * A WinForms user control where the user picks a run in the cmbFlush combo box and steps through
 * that run's sequences with the scbSeq slider, redrawing the map for each step. Init fills the run
 * list through ResetActiveFlush, then sets the step range through ResetSlider. Both read tables
 * opened by mdlHaUDFSrv and lead into DisplayUDFSequence, which queries the step's status, sets
 * the status icon and draws the map. While m_bPopultingZones is true, combo-box change events are
 * ignored and DisplayUDFSequence stops before drawing, so refilling the lists does not trigger
 * redraws. The slider value and the cmbSeq index stay paired as index = value - 1.
 */
#pragma warning disable
using System;
using System.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using Obvebex.DataAccess;
using Obvebex.HaTools;
using ZentaRio.HaMapSrv;
using VB = Microsoft.VisualBasic;

namespace NorvaTix.HaUDFSrv.Controls
{
	public class conDocWin : System.Windows.Forms.UserControl
	{
		private static conDocWin defaultInstance;

		/// <summary>
		/// Creates the instance on first use and runs the Load handler on it by hand. Exceptions
		/// are swallowed, so a failed constructor leaves the property returning null. Any instance
		/// whose Load runs also replaces the stored instance.
		/// </summary>
		public static conDocWin Default
		{
			get
			{
				try
				{
					if ((defaultInstance == null))
					{
						defaultInstance = new conDocWin();
						defaultInstance.conDocWin_Load(null, null);
					}
				}
				catch (System.Exception)
				{
				}

				return defaultInstance;
			}
		}


		/// <summary>
		/// Set by Init and cleared by Reset. Its active zone is compared with the combo-box text
		/// when the selection changes.
		/// </summary>
		private CHaUDFInfo m_oUDFInfo = default(CHaUDFInfo);
		/// <summary>
		/// Re-entrancy guard, true while the lists or the slider are being refilled. Every method
		/// that sets it clears it again on both the success and the exception path.
		/// </summary>
		private bool m_bPopultingZones = false;
		public System.Windows.Forms.ToolTip ToolTip1;
		private System.ComponentModel.IContainer components = null;

		[System.Diagnostics.DebuggerNonUserCode()]
		public conDocWin()
		{
			InitializeComponent();
		}

		//Form overrides dispose to clean up the component list.
		[System.Diagnostics.DebuggerNonUserCode()]
		protected override void Dispose(bool Disposing)
		{
			if ((Disposing && components != null))
			{
				components.Dispose();
			}
			base.Dispose(Disposing);
		}
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.Button btnSeqManager;
		private System.Windows.Forms.Button btnStatus;
		public System.Windows.Forms.HScrollBar scbSeq;
		private System.Windows.Forms.ComboBox cmbSeq;
		private conDocWinUDF ctlAttribute;
		public System.Windows.Forms.ImageList imgLst;
		public System.Windows.Forms.ComboBox cmbFlush;
		private System.Windows.Forms.Button btnZoomSeq;
		private System.Windows.Forms.Button btnNotify;
		private System.Windows.Forms.Button btnZoneStat;
		private System.Windows.Forms.Button btnZoneManager;
		private System.Windows.Forms.ImageList imgLstIcons;
		private System.Windows.Forms.Panel pnlToolbarBottom;
		private System.Windows.Forms.Panel pnlToolbarTop;

		//NOTE: The following procedure is required by the Component Designer
		//It can be modified using the Component Designer.
		//Do not modify it using the code editor.
		[System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(conDocWin));
			this.ToolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.btnSeqManager = new System.Windows.Forms.Button();
			this.imgLstIcons = new System.Windows.Forms.ImageList(this.components);
			this.btnZoneManager = new System.Windows.Forms.Button();
			this.btnZoneStat = new System.Windows.Forms.Button();
			this.btnNotify = new System.Windows.Forms.Button();
			this.btnZoomSeq = new System.Windows.Forms.Button();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.panel1 = new System.Windows.Forms.Panel();
			this.pnlToolbarBottom = new System.Windows.Forms.Panel();
			this.scbSeq = new System.Windows.Forms.HScrollBar();
			this.btnStatus = new System.Windows.Forms.Button();
			this.cmbSeq = new System.Windows.Forms.ComboBox();
			this.pnlToolbarTop = new System.Windows.Forms.Panel();
			this.cmbFlush = new System.Windows.Forms.ComboBox();
			this.ctlAttribute = new NorvaTix.HaUDFSrv.Controls.conDocWinUDF();
			this.imgLst = new System.Windows.Forms.ImageList(this.components);
			this.panel1.SuspendLayout();
			this.pnlToolbarBottom.SuspendLayout();
			this.pnlToolbarTop.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnSeqManager
			// 
			resources.ApplyResources(this.btnSeqManager, "btnSeqManager");
			this.btnSeqManager.FlatAppearance.BorderColor = System.Drawing.SystemColors.ActiveBorder;
			this.btnSeqManager.FlatAppearance.BorderSize = 0;
			this.btnSeqManager.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.ButtonHighlight;
			this.btnSeqManager.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.ButtonHighlight;
			this.btnSeqManager.ImageList = this.imgLstIcons;
			this.btnSeqManager.Name = "btnSeqManager";
			this.ToolTip1.SetToolTip(this.btnSeqManager, resources.GetString("btnSeqManager.ToolTip"));
			this.btnSeqManager.UseVisualStyleBackColor = true;
			this.btnSeqManager.Click += new System.EventHandler(this.btnSeqManager_Click);
			// 
			// imgLstIcons
			// 
			this.imgLstIcons.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imgLstIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgLstIcons.ImageStream")));
			this.imgLstIcons.TransparentColor = System.Drawing.Color.Transparent;
			this.imgLstIcons.Images.SetKeyName(0, "Notify16.png");
			this.imgLstIcons.Images.SetKeyName(1, "SeqManager16.png");
			this.imgLstIcons.Images.SetKeyName(2, "ZoneManager216.png");
			this.imgLstIcons.Images.SetKeyName(3, "ZoneStat16.png");
			this.imgLstIcons.Images.SetKeyName(4, "ZoomSeq16.png");
			// 
			// btnZoneManager
			// 
			resources.ApplyResources(this.btnZoneManager, "btnZoneManager");
			this.btnZoneManager.FlatAppearance.BorderColor = System.Drawing.SystemColors.ActiveBorder;
			this.btnZoneManager.FlatAppearance.BorderSize = 0;
			this.btnZoneManager.ImageList = this.imgLstIcons;
			this.btnZoneManager.Name = "btnZoneManager";
			this.ToolTip1.SetToolTip(this.btnZoneManager, resources.GetString("btnZoneManager.ToolTip"));
			this.btnZoneManager.UseVisualStyleBackColor = true;
			this.btnZoneManager.Click += new System.EventHandler(this.btnZoneManager_Click);
			// 
			// btnZoneStat
			// 
			resources.ApplyResources(this.btnZoneStat, "btnZoneStat");
			this.btnZoneStat.FlatAppearance.BorderColor = System.Drawing.SystemColors.ActiveBorder;
			this.btnZoneStat.FlatAppearance.BorderSize = 0;
			this.btnZoneStat.ImageList = this.imgLstIcons;
			this.btnZoneStat.Name = "btnZoneStat";
			this.ToolTip1.SetToolTip(this.btnZoneStat, resources.GetString("btnZoneStat.ToolTip"));
			this.btnZoneStat.UseVisualStyleBackColor = true;
			this.btnZoneStat.Click += new System.EventHandler(this.btnZoneStat_Click);
			// 
			// btnNotify
			// 
			resources.ApplyResources(this.btnNotify, "btnNotify");
			this.btnNotify.FlatAppearance.BorderColor = System.Drawing.SystemColors.ActiveBorder;
			this.btnNotify.FlatAppearance.BorderSize = 0;
			this.btnNotify.ImageList = this.imgLstIcons;
			this.btnNotify.Name = "btnNotify";
			this.ToolTip1.SetToolTip(this.btnNotify, resources.GetString("btnNotify.ToolTip"));
			this.btnNotify.UseVisualStyleBackColor = true;
			this.btnNotify.Click += new System.EventHandler(this.btnNotify_Click);
			// 
			// btnZoomSeq
			// 
			resources.ApplyResources(this.btnZoomSeq, "btnZoomSeq");
			this.btnZoomSeq.FlatAppearance.BorderSize = 0;
			this.btnZoomSeq.ImageList = this.imgLstIcons;
			this.btnZoomSeq.Name = "btnZoomSeq";
			this.ToolTip1.SetToolTip(this.btnZoomSeq, resources.GetString("btnZoomSeq.ToolTip"));
			this.btnZoomSeq.UseVisualStyleBackColor = true;
			this.btnZoomSeq.Click += new System.EventHandler(this.btnZoomSeq_Click);
			// 
			// imageList1
			// 
			this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Teal;
			this.imageList1.Images.SetKeyName(0, "Scenario");
			this.imageList1.Images.SetKeyName(1, "Run");
			this.imageList1.Images.SetKeyName(2, "OutputStatus");
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.pnlToolbarBottom);
			this.panel1.Controls.Add(this.pnlToolbarTop);
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Name = "panel1";
			// 
			// pnlToolbarBottom
			// 
			this.pnlToolbarBottom.Controls.Add(this.scbSeq);
			this.pnlToolbarBottom.Controls.Add(this.btnStatus);
			this.pnlToolbarBottom.Controls.Add(this.btnZoomSeq);
			this.pnlToolbarBottom.Controls.Add(this.cmbSeq);
			this.pnlToolbarBottom.Controls.Add(this.btnSeqManager);
			resources.ApplyResources(this.pnlToolbarBottom, "pnlToolbarBottom");
			this.pnlToolbarBottom.Name = "pnlToolbarBottom";
			// 
			// scbSeq
			// 
			this.scbSeq.Cursor = System.Windows.Forms.Cursors.SizeWE;
			resources.ApplyResources(this.scbSeq, "scbSeq");
			this.scbSeq.LargeChange = 1;
			this.scbSeq.Maximum = 10;
			this.scbSeq.Name = "scbSeq";
			this.scbSeq.Scroll += new System.Windows.Forms.ScrollEventHandler(this.scbSeq_Scroll);
			// 
			// btnStatus
			// 
			resources.ApplyResources(this.btnStatus, "btnStatus");
			this.btnStatus.FlatAppearance.BorderSize = 0;
			this.btnStatus.Name = "btnStatus";
			this.btnStatus.UseVisualStyleBackColor = true;
			// 
			// cmbSeq
			// 
			resources.ApplyResources(this.cmbSeq, "cmbSeq");
			this.cmbSeq.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbSeq.FormattingEnabled = true;
			this.cmbSeq.Name = "cmbSeq";
			this.cmbSeq.SelectedIndexChanged += new System.EventHandler(this.cmbSeq_SelectedIndexChanged);
			// 
			// pnlToolbarTop
			// 
			this.pnlToolbarTop.Controls.Add(this.cmbFlush);
			this.pnlToolbarTop.Controls.Add(this.btnZoneStat);
			this.pnlToolbarTop.Controls.Add(this.btnNotify);
			this.pnlToolbarTop.Controls.Add(this.btnZoneManager);
			resources.ApplyResources(this.pnlToolbarTop, "pnlToolbarTop");
			this.pnlToolbarTop.Name = "pnlToolbarTop";
			// 
			// cmbFlush
			// 
			resources.ApplyResources(this.cmbFlush, "cmbFlush");
			this.cmbFlush.FormattingEnabled = true;
			this.cmbFlush.Name = "cmbFlush";
			this.cmbFlush.SelectedIndexChanged += new System.EventHandler(this.cmbFlush_SelectedIndexChanged);
			this.cmbFlush.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.cmbFlush_PreviewKeyDown);
			// 
			// ctlAttribute
			// 
			resources.ApplyResources(this.ctlAttribute, "ctlAttribute");
			this.ctlAttribute.Name = "ctlAttribute";
			// 
			// imgLst
			// 
			this.imgLst.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imgLst.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgLst.ImageStream")));
			this.imgLst.TransparentColor = System.Drawing.Color.Teal;
			this.imgLst.Images.SetKeyName(0, "Status 16.png");
			this.imgLst.Images.SetKeyName(1, "Status-Yellow 16.png");
			this.imgLst.Images.SetKeyName(2, "Status-Red 16.png");
			this.imgLst.Images.SetKeyName(3, "Status-Gray 16.png");
			// 
			// conDocWin
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Controls.Add(this.ctlAttribute);
			this.Controls.Add(this.panel1);
			this.Name = "conDocWin";
			this.Load += new System.EventHandler(this.conDocWin_Load);
			this.Resize += new System.EventHandler(this.conDocWin_Resize);
			this.panel1.ResumeLayout(false);
			this.pnlToolbarBottom.ResumeLayout(false);
			this.pnlToolbarBottom.PerformLayout();
			this.pnlToolbarTop.ResumeLayout(false);
			this.pnlToolbarTop.PerformLayout();
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Disables the toolbar controls. UpdateForm turns them back on.
		/// </summary>
		public void ResetForm()
		{

			this.btnZoneManager.Enabled = false;
			this.btnSeqManager.Enabled = false;
			this.btnNotify.Enabled = false;
			this.btnZoneStat.Enabled = false;
			this.btnZoomSeq.Enabled = false;
			this.cmbFlush.Enabled = false;
		}

		public void conDocWin_Load(System.Object eventSender, System.EventArgs eventArgs)
		{

		
			// Icon size scales with screen DPI using integer division: at 120 DPI, 32 * 120 / 240
			// gives 16 pixels; at 96 DPI, 3072 / 240 truncates to 12.
			this.imgLstIcons.Resize(new System.Drawing.Size(32 * this.Dpi() / 240, 32 * this.Dpi() / 240));
			this.imgLst.Resize(new System.Drawing.Size(32 * this.Dpi() / 240, 32 * this.Dpi() / 240));
		
			// Registers whichever instance loaded as the one Default returns.
			defaultInstance = this;
		}

		// Control.DeviceDpi (.NET 4.7) is missing from Mono's WinForms.
		private int Dpi() { using (var g = CreateGraphics()) return (int)g.DpiX; }

		/// <summary>
		/// Stretches cmbFlush and scbSeq to fill the width, leaving room for the two buttons to the
		/// right of each plus a 10 px margin, with the width clamped at 0. For example, a width of
		/// 300, a left edge of 4 and two 24 px buttons give 300-4-24-24-10 = 238, so the buttons
		/// land at 244 and 270.
		/// </summary>
		public void conDocWin_Resize(System.Object eventSender, System.EventArgs eventArgs)
		{
			CHaSysMatrics oSysMatrix = new CHaSysMatrics();
			int nWidth = 0;
			nWidth = this.ClientRectangle.Width - this.cmbFlush.Left - this.btnZoneStat.Width - this.btnNotify.Width - 10;
			if (nWidth < 0)
			{
				nWidth = 0;
			}
			this.cmbFlush.Width = nWidth;
			this.btnZoneStat.Left = this.cmbFlush.Left + this.cmbFlush.Width + 2;
			this.btnNotify.Left = this.btnZoneStat.Left + this.btnZoneStat.Width + 2;

			nWidth = this.ClientRectangle.Width - this.scbSeq.Left - this.btnStatus.Width - this.btnZoomSeq.Width - 10;
			if (nWidth < 0)
			{
				nWidth = 0;
			}
			this.scbSeq.Width = nWidth;
			this.btnStatus.Left = this.scbSeq.Left + this.scbSeq.Width + 2;
			this.btnZoomSeq.Left = this.btnStatus.Left + this.btnStatus.Width + 2;
		}
		/// <summary>
		/// Returns the result of the attribute control's UpdateForm and re-enables the toolbar
		/// whatever that result is.
		/// </summary>
		public bool UpdateForm(bool bLoad = false)
		{
			bool returnValue = false;
			returnValue = this.ctlAttribute.UpdateForm();

			this.btnZoneManager.Enabled = true;
			this.btnSeqManager.Enabled = true;
			this.btnNotify.Enabled = true;
			this.btnZoneStat.Enabled = true;
			this.btnZoomSeq.Enabled = true;
			this.cmbFlush.Enabled = true;

			return returnValue;
		}
		/// <summary>
		/// The order matters. The run list must be filled first, because ResetSlider reads the
		/// selected run. The flag is held true around ResetSlider so its refresh updates only the
		/// status icon and does not draw the map. Returns false if any step throws.
		/// </summary>
		public bool Init(CHaUDFInfo oUDFInfo)
		{
			bool returnValue = false;
			try
			{
				returnValue = false;

				m_bPopultingZones = false;
				this.m_oUDFInfo = oUDFInfo;
				this.ResetActiveFlush(this.m_oUDFInfo.m_sActiveZone, this.m_oUDFInfo.m_nActiveSequence);
				this.m_bPopultingZones = true;

				this.ResetSlider(this.m_oUDFInfo.m_nActiveSequence, true);
				this.m_bPopultingZones = false;
				returnValue = true;
			}
			catch
			{

			}
			this.m_bPopultingZones = false;

			return returnValue;
		}
		/// <summary>
		/// With m_oUDFInfo null, later selection changes skip the run-change comparison.
		/// </summary>
		public void Reset()
		{
			
				this.cmbFlush.Items.Clear();
				this.m_oUDFInfo = null;
			
		}

		/// <summary>
		/// Does nothing while there is no focus map. A null sActiveFlush throws at Trim, the
		/// exception is caught, and the list is left empty.
		/// </summary>
		public void ResetActiveFlush(string sActiveFlush, int nActiveSeq)
		{
			if (ZentaRio.HaMapSrv.CHaMapSrv.Instance.GetAoFocusMap() == null)
			{
				return;
			}
			this.m_bPopultingZones = true;
			XDBTable rsZones = null;
			HnField flds = new HnField();
			int nIdx = 0;
			string sFlush = "";
			string sBatch = "";
			CHaStrHandle oStr = new CHaStrHandle();
			HnRecSet oRecSet = new HnRecSet();
			int nRowCount = 0;

			try
			{
				this.cmbFlush.Items.Clear();
				sActiveFlush = sActiveFlush.Trim();
				if (sActiveFlush.Length < 1)
				{
					sActiveFlush = this.GetActiveFlush();
				}
				rsZones = mdlHaUDFSrv.OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFRun, -999, -999);
				if (rsZones != null)
				{
					// Rows come back 1-based and ordered by ZONE_SEQ, and the returned count
					// drives the loop below.
					nRowCount = rsZones.Query("ID<>' '", "ZONE_SEQ", oRecSet, 1, true);
				}

				if (rsZones != null)
				{
					for (nIdx = 1; nIdx <= nRowCount; nIdx++)
					{
						// Column 1 holds the run and column 2 a batch, joined as "A, 7", or just
						// "A" when the batch is empty. Rows with an empty first column are
						// skipped.
						sFlush = oRecSet.Item(nIdx).Item(1).ToString();
						if (sFlush.Length > 0)
						{
							sBatch = oRecSet.Item(nIdx).Item(2).ToString();
							if (sBatch.Length > 0)
							{
								sFlush = sFlush + ", " + sBatch;
							}
							this.cmbFlush.Items.Add(sFlush);

						}
					}
				}
				if (rsZones != null)
				{
					rsZones.Reset();
				}
				rsZones = null;
				if (this.cmbFlush.Items.Count > 0)
				{
					// Falls back to the first run, then the loop overrides it with a
					// case-insensitive match on the first comma token. For example, "a" selects
					// "A, 7". These index changes fire SelectedIndexChanged, which returns at once
					// because the flag is set.
					this.cmbFlush.SelectedIndex = 0;
				}
				if (sActiveFlush.Length > 0)
				{
					for (nIdx = 0; nIdx <= this.cmbFlush.Items.Count - 1; nIdx++)
					{
						if (sActiveFlush.ToUpper() == VB.Strings.UCase(oStr.GetFirstToken(this.cmbFlush.Items[nIdx].ToString(), ",")))
						{
							this.cmbFlush.SelectedIndex = nIdx;
							break;
						}
					}
				}
				// Writes the run actually selected back to the shared UDF info, so a requested run
				// that is not in the list is replaced.
				CHaUDFInfo pUDFInfo = mdlHaUDFSrv.GetUDFInfo();
				if (pUDFInfo != null)
				{
					pUDFInfo.m_sActiveZone = oStr.GetFirstToken(this.cmbFlush.Text, ",");
				}
				// The slider is moved only when nActiveSeq lies within 1..Maximum; otherwise it
				// keeps its value.
				if (nActiveSeq > 0 & nActiveSeq <= this.scbSeq.Maximum)
				{
					this.scbSeq.Value = nActiveSeq;
				}
				this.m_bPopultingZones = false;
			}
			catch
			{

			}
			// Repeated after the catch so an exception still clears the flag and releases the
			// table.
			this.m_bPopultingZones = false;
			if (rsZones != null)
			{
				rsZones.Reset();
			}
			rsZones = null;

		}
		/// <summary>
		/// When called off the UI thread, reads the combo box through Invoke. Returns the text
		/// before the first comma, or an empty string when nothing is selected.
		/// </summary>
		public string GetActiveFlush()
		{
			string returnValue = "";

			CHaStrHandle oStr = new CHaStrHandle();

			if (this.cmbFlush.InvokeRequired)
			{
				this.cmbFlush.Invoke((Action)delegate ()
				{
					if (this.cmbFlush.Items.Count > 0 & this.cmbFlush.SelectedIndex >= 0)
					{
						returnValue = oStr.GetFirstToken(this.cmbFlush.Text, ",");
					}
				});

			}
			else
			{
				if (this.cmbFlush.Items.Count > 0 & this.cmbFlush.SelectedIndex >= 0)
				{
					returnValue = oStr.GetFirstToken(this.cmbFlush.Text, ",");
				}
			}
			return returnValue;
		}
		/// <summary>
		/// Skipped during refills and when the list is empty. It reloads the slider for the new
		/// run, keeping the current step number when it is still in range, and redraws.
		/// </summary>
		public void cmbFlush_SelectedIndexChanged(System.Object eventSender, System.EventArgs eventArgs)
		{
			if (this.m_bPopultingZones)
			{
				return;
			}
			if (this.cmbFlush.Items.Count < 1)
			{
				return;
			}
			string sActiveZone = "";
			CHaStrHandle oStr = new CHaStrHandle();
			sActiveZone = oStr.GetFirstToken(this.cmbFlush.Text, ",");

			if (this.m_oUDFInfo != null)
			{

				if (this.m_oUDFInfo.m_sActiveZone != sActiveZone)
				{
					this.ResetSeqManager(sActiveZone);

				}
			}

			if (sActiveZone.Length < 1)
			{
				return;
			}
			this.ResetSlider(this.scbSeq.Value, true);
		}

		private void ResetSeqManager(string sActiveZone)
		{
		}
		private void frmControls_FormClosed(System.Object eventSender, System.Windows.Forms.FormClosedEventArgs eventArgs)
		{
			this.m_oUDFInfo = null;
		}

		/// <summary>
		/// Any exception is swallowed and leaves the lists as far as they got.
		/// </summary>
		public void ResetSlider(int nActiveSeq, bool bRefreshSeq)
		{
			try
			{
				string sActiveZone = "";
				sActiveZone = this.GetActiveFlush();
				if (sActiveZone.Length < 1)
				{
					return;
				}
				XDBTable rsUdfSeq = null;

				rsUdfSeq = mdlHaUDFSrv.OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFSeq, -999, -999);
				if (rsUdfSeq == null)
				{
					return;
				}
				HnRecSet oRecSet = new HnRecSet();
				int nRows = 0;
				nRows = rsUdfSeq.Query("RUN='" + sActiveZone.Replace("'", "''") + " '", "SEQ", oRecSet, 1, true);
				this.cmbSeq.Items.Clear();

				// A run with exactly one step gets the slider range 1..1 and a single "Seq" entry;
				// StepSeq, MoveFirst, FastForward and ZoomActiveSequence all return early when
				// Maximum is below 2.
				if (nRows > 0)
				{
					// For example, 5 rows with nActiveSeq 3 give a range of 1..5, value 3 and
					// cmbSeq index 2. The index change fires cmbSeq_SelectedIndexChanged, which
					// does nothing because the slider already matches.
					this.scbSeq.Maximum = nRows;
					this.scbSeq.Minimum = 1;
					for (int nSeq = 1; nSeq <= nRows; nSeq++)
					{
						this.cmbSeq.Items.Add("Seq " + nSeq.ToString());
					}
					if (nActiveSeq <= nRows & nActiveSeq >= 1)
					{
						this.scbSeq.Value = nActiveSeq;
						this.cmbSeq.SelectedIndex = nActiveSeq - 1;
					}
				}
				else
				{
					// With no steps, the range 0..1 and the disabled slider make
					// DisplayUDFSequence take its map-clearing path.
					this.scbSeq.Minimum = 0;
					this.scbSeq.Maximum = 1;
				}
				this.scbSeq.Enabled = (nRows > 0);
				if (rsUdfSeq != null)
				{
					rsUdfSeq.Reset();
				}
				rsUdfSeq = null;
				// The returned task is not awaited, so drawing can still be in progress when this
				// method returns.
				if (bRefreshSeq)
				{
					this.scbSeq_ClickEvent(this.scbSeq, new System.EventArgs());
				}

			}
			catch
			{
			}
		}
		/// <summary>
		/// Moves one step within the range. The redraw runs even when the slider is already at the
		/// end.
		/// </summary>
		public void StepSeq(bool bForward)
		{
			if (this.scbSeq.Maximum < 2)
			{
				return;
			}
			if (bForward)
			{
				if (this.scbSeq.Value + 1 <= this.scbSeq.Maximum)
				{
					this.scbSeq.Value++;
				}
			}
			else
			{
				if (this.scbSeq.Value - 1 >= this.scbSeq.Minimum)
				{
					this.scbSeq.Value--;
				}
			}
			this.scbSeq_ClickEvent(this.scbSeq, new System.EventArgs());
		}

		public void MoveFirst()
		{
			if (this.scbSeq.Maximum < 2)
			{
				return;
			}

			this.scbSeq.Value = 1;
			this.scbSeq_ClickEvent(this.scbSeq, new System.EventArgs());
		}
		/// <summary>
		/// Unlike StepSeq and MoveFirst, returns the redraw task so callers can await it.
		/// </summary>
		public Task RefreshSequence()
		{
			return this.scbSeq_ClickEvent(this.scbSeq, new System.EventArgs());
		}
		/// <summary>
		/// Steps from the current value to Maximum, redrawing each step and pumping messages so the
		/// map repaints. The stepping delay, 100 ms without UDF info, falls only between steps. For
		/// example, value 3 and Maximum 5 draw step 4, sleep, then draw step 5 and return.
		/// </summary>
		public void FastForward()
		{
			if (this.scbSeq.Maximum < 2)
			{
				return;
			}
			if (this.scbSeq.Value >= this.scbSeq.Maximum)
			{
				return;
			}
			CHaWinAPI oAPI = new CHaWinAPI();
			CHaUDFInfo pUDFInfo = mdlHaUDFSrv.GetUDFInfo();
			int nDelay = 0;
			nDelay = 100;
			if (pUDFInfo != null)
			{
				nDelay = pUDFInfo.m_nSteppingDelay;
			}
			CHaMapSrv.Instance.AoApp.SetMouseCursor(2);
			int i = 0;
			for (i = this.scbSeq.Value; i <= this.scbSeq.Maximum - 1; i++)
			{
				this.scbSeq.Value++;
				this.scbSeq_ClickEvent(this.scbSeq, new System.EventArgs());
				System.Windows.Forms.Application.DoEvents();
				if (i < this.scbSeq.Maximum - 1)
				{
					oAPI.GoToSleep(nDelay);
				}
				if (this.scbSeq.Value >= this.scbSeq.Maximum)
				{
					return;
				}

			}
		}

		/// <summary>
		/// Zooms to the current step of the selected run. Runs with fewer than two steps are
		/// ignored.
		/// </summary>
		public async Task ZoomActiveSequence()
		{
			if (this.scbSeq.Maximum < 2)
			{
				return;
			}

			string sActiveZone = "";
			sActiveZone = this.GetActiveFlush();
			if (sActiveZone.Length < 1)
			{
				return;
			}
			await mdlHaUDFSrv.ZoomSequence(sActiveZone, this.scbSeq.Value);

		}
		public Task scbSeq_ClickEvent(System.Object eventSender, System.EventArgs eventArgs)
		{
			return this.DisplayUDFSequence(false);
		}
		/// <summary>
		/// Syncs the combo box to the slider, queries the step status, then draws the map and
		/// records the active step.
		/// </summary>
		public async Task DisplayUDFSequence(bool bForceResetSymbol)
		{
			// Both conditions must hold, so this clear path is reached only when the slider is
			// disabled and its Maximum is at most 1.
			if (this.scbSeq.Maximum <= 1 & !this.scbSeq.Enabled)
			{
				if (this.m_bPopultingZones)
				{
					return;
				}
				mdlHaUDFSrv.ClearUDFMap(true, false);

				return;
			}
			if (this.cmbSeq.Items.Count < 1)
			{
				return;
			}
			this.cmbSeq.SelectedIndex = this.scbSeq.Value - 1;
			string sZone = "";
			sZone = this.GetActiveFlush();
			if (sZone.Length < 1)
			{
				return;
			}

			int nSeq = 0;
			nSeq = this.scbSeq.Value;


			Map pMap = CHaMapSrv.Instance.GetAoFocusMap();
			if (pMap == null)
			{
				return;
			}
			CHaUDFInfo pUDFInfo = mdlHaUDFSrv.GetUDFInfo();

			int nStatus = 0;
			if (pUDFInfo != null)
			{
				nStatus = await mdlHaUDFSrv.QuerySeqStatus(pMap, sZone, nSeq, true);
				// Without UDF info, nStatus stays 0 and the success icon is shown.
				pUDFInfo.m_nActiveSeqStatus = nStatus > 0;
			}
			// Status values 0, 1 and 2 pick the first three icons. Any other value leaves the icon
			// and tooltip unchanged.
			switch (nStatus)
			{
				case 0:
					this.btnStatus.Image = new System.Drawing.Bitmap(this.imgLst.Images[0]);
					this.ToolTip1.SetToolTip(this.btnStatus, "Success");
					break;
				case 1:
					this.btnStatus.Image = new System.Drawing.Bitmap(this.imgLst.Images[1]);
					this.ToolTip1.SetToolTip(this.btnStatus, "Warning");
					break;
				case 2:
					this.btnStatus.Image = new System.Drawing.Bitmap(this.imgLst.Images[2]);
					this.ToolTip1.SetToolTip(this.btnStatus, "Error");
					break;
			}
			// During Init only the status icon is refreshed; the map is not drawn.
			if (this.m_bPopultingZones)
			{
				return;
			}
			string sValves = "";
			sValves = mdlHaUDFSrv.GetZoneValves(sZone);
			await mdlHaUDFSrv.DrawUDFMap(pMap, sZone, 1, nSeq, true, true, true, sValves, null, bForceResetSymbol);
			if (pUDFInfo != null)
			{
				pUDFInfo.m_nActiveSequence = this.scbSeq.Value;
			}
		}

		private void btnZoneManager_Click(System.Object sender, System.EventArgs e)
		{
			mdlHaUDFSrv.UDFRunManager();
		}
		/// <summary>
		/// Redraws only when the scroll ends, not at every value passed while dragging.
		/// </summary>
		private async void scbSeq_Scroll(System.Object sender, System.Windows.Forms.ScrollEventArgs e)
		{
			if (e.Type == System.Windows.Forms.ScrollEventType.EndScroll)
			{
				await this.DisplayUDFSequence(false);
			}
		}

		/// <summary>
		/// Out-of-range indexes are ignored. Redrawing only when the slider differs avoids a second
		/// draw when DisplayUDFSequence sets this index itself.
		/// </summary>
		private async void cmbSeq_SelectedIndexChanged(System.Object sender, System.EventArgs e)
		{
			if (this.scbSeq.Maximum < 1)
			{
				return;
			}
			if (this.cmbSeq.SelectedIndex < 0)
			{
				return;
			}
			if (this.cmbSeq.SelectedIndex > this.scbSeq.Maximum - 1)
			{
				return;
			}
			if (this.scbSeq.Value != this.cmbSeq.SelectedIndex + 1)
			{
				this.scbSeq.Value = this.cmbSeq.SelectedIndex + 1;
				await this.DisplayUDFSequence(false);
			}
		}

		async void btnSeqManager_Click(System.Object sender, System.EventArgs e)
		{
			await mdlHaUDFSrv.UDFRunSequence();
		}

		async void btnZoomSeq_Click(System.Object sender, System.EventArgs e)
		{
			await Default.ZoomActiveSequence();
		}

		private async void btnZoneStat_Click(System.Object sender, System.EventArgs e)
		{
			await mdlHaUDFSrv.ZoneStatistics();
		}

		private void btnNotify_Click(System.Object sender, System.EventArgs e)
		{
			mdlHaUDFSrv.NotifyCustomer();
		}

		/// <summary>
		/// Marks every key as an input key, so keys such as the arrows go to the combo box instead
		/// of moving focus.
		/// </summary>
		private void cmbFlush_PreviewKeyDown(System.Object sender, System.Windows.Forms.PreviewKeyDownEventArgs e)
		{
			e.IsInputKey = true;
		}

		private bool InitRun = true;
	}

}
