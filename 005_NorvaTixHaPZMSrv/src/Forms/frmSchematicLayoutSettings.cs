/*
 * Edits a schematic rendering settings object through a fixed dialog. LoadData copies the object's
 * widths, sizes, label flags, shadow, scale and highlight choices into text boxes, check boxes and
 * radio buttons, and SaveData parses them back into the same object, creating one if none was
 * given. A caller sets Settings, calls Init, shows the form and reads Settings after OK closes it;
 * OK runs InputValified, then SaveData, and closes only when both succeed. Small vertical scroll
 * bars beside the numeric boxes step the text up or down within a cap, and check box and radio
 * handlers enable or disable the boxes that depend on them. An optional zone graph supplies
 * elevation bounds that prefill the custom scale range.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
#region HaSrvReg
using Obvebex.HaSrvReg;
#endregion  
#region HaMapSrv
using ZentaRio.HaMapSrv;
using NorvaTix.HaPZMSrv.Schematic;
using NorvaTix.HaPZMSrv.Schematic.Element;
#endregion
#region HaTools
using Obvebex.HaTools;
using Obvebex.MindFusion.Diagramming;
using Obvebex.Common;
using Obvebex.Common.Core;
using ZentaRio.Common;
#endregion

namespace NorvaTix.HaPZMSrv.Forms
{
	/// <summary>
	/// Dialog for the schematic layout and rendering settings.
	/// </summary>
	public class frmSchematicLayoutSettings : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txtZoneOutlineWidth;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox txtConnLineWidth;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox txtZoneWidth;
		private System.Windows.Forms.GroupBox grpLayout;
		private System.Windows.Forms.GroupBox grpLabels;
		private System.Windows.Forms.CheckBox chkTankLabel;
		private System.Windows.Forms.CheckBox chkPumpLabel;
		private System.Windows.Forms.CheckBox chkPipeLabel;
		private System.Windows.Forms.CheckBox chkZoneLabel;
		private System.Windows.Forms.CheckBox chkAutoSpacing;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox txtZoneSpacing;

        /// <summary>
        /// The object LoadData reads and SaveData writes in place. When set through Settings it is
        /// the caller's own reference, so a successful save changes that object. It stays null
        /// until Settings is set or SaveData creates one.
        /// </summary>
        private CHaPZMSchematicRenderingSettings _settings = null;
        /// <summary>
        /// Optional. It is read only when Custom Scale is picked while a scale box is empty, to
        /// derive a default tick, minimum and maximum from its elevation range; when it is null
        /// those boxes are left untouched.
        /// </summary>
        private NorvaTix.HaPZMSrv.Schematic.Element.ZoneGraph _graph = null;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.CheckBox chkValveLabel;
		private System.Windows.Forms.CheckBox chkReservoirLabel;
		private System.Windows.Forms.GroupBox grpSymbol;
		private System.Windows.Forms.GroupBox grpScale;
		private System.Windows.Forms.CheckBox chkSameSymbolSize;
		private System.Windows.Forms.TextBox txtSameSymbolSize;
		private System.Windows.Forms.Label lblTankSize;
		private System.Windows.Forms.TextBox txtTankSize;
		private System.Windows.Forms.Label lblReservoirSize;
		private System.Windows.Forms.TextBox txtReservoirSize;
		private System.Windows.Forms.Label lblPumpSize;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.TextBox txtPumpSize;
		private System.Windows.Forms.TextBox txtValveSize;
		private System.Windows.Forms.RadioButton rdoAutoScale;
		private System.Windows.Forms.RadioButton rdoCustomScale;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label lblMinScale;
		private System.Windows.Forms.Label lblMaxScale;
		private System.Windows.Forms.TextBox txtMinScale;
		private System.Windows.Forms.TextBox txtMaxScale;
		private System.Windows.Forms.Label lblTickInterval;
		private System.Windows.Forms.TextBox txtTickInterval;
		private System.Windows.Forms.CheckBox chkShowShadow;
		private System.Windows.Forms.VScrollBar vScrollSameSymbolSize;
		private System.Windows.Forms.VScrollBar vScrollTankSize;
		private System.Windows.Forms.VScrollBar vScrollPumpSize;
		private System.Windows.Forms.VScrollBar vScrollValveSize;
		private System.Windows.Forms.VScrollBar vScrollReservoirSize;
        private System.Windows.Forms.VScrollBar vScrollZoneOutlineWidth;
        private System.Windows.Forms.VScrollBar vScrollConnLineWidth;
        private System.Windows.Forms.VScrollBar vScrollZoneWidth;
        private System.Windows.Forms.VScrollBar vScrollZoneSpacing;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.RadioButton rdoMapSelection;
        private System.Windows.Forms.RadioButton rdoColorCode;		
        private System.ComponentModel.IContainer components = null;

		public frmSchematicLayoutSettings()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

        /// <summary>
        /// Runs designer setup first through this(), then keeps the graph for the scale defaults in
        /// rdoScale_CheckedChanged.
        /// </summary>
        public frmSchematicLayoutSettings(NorvaTix.HaPZMSrv.Schematic.Element.ZoneGraph graph)
			: this()
		{
            _graph = graph;
		}

        /// <summary>
        /// Must be set before Init for existing values to appear. After OK it holds the saved
        /// object, which SaveData creates if none was set.
        /// </summary>
        public CHaPZMSchematicRenderingSettings Settings
		{
			get
			{
				return this._settings;
			}
			set
			{
				this._settings = value;
			}
		}

		/// <summary>
		/// Call after setting Settings; with no settings the controls keep their designer defaults.
		/// Always returns true because LoadData does.
		/// </summary>
		public bool Init()
		{
			return this.LoadData();
		}
		
		/// <summary>
		/// Order matters here because assigning Checked raises CheckedChanged. chkSameSymbolSize
		/// starts checked, so only a saved false fires its handler and enables the per-type size
		/// boxes. chkAutoSpacing starts unchecked, so only a saved true disables the spacing box.
		/// </summary>
		public bool LoadData()
		{
			if(this._settings != null)
			{
				this.txtZoneWidth.Text = this._settings.ZoneWidth.ToString();
				this.txtZoneOutlineWidth.Text = this._settings.ZoneOutlineWidth.ToString();
				this.txtConnLineWidth.Text = this._settings.LinkWidth.ToString();
				this.txtZoneSpacing.Text = this._settings.ZoneSpace.ToString();
				this.chkSameSymbolSize.Checked = this._settings.IsSymbolSameSize;
				this.txtSameSymbolSize.Text = this._settings.SymbolSize.ToString();
				this.txtTankSize.Text = this._settings.TankSize.ToString();
				this.txtReservoirSize.Text = this._settings.ReservoirSize.ToString();
				this.txtPumpSize.Text = this._settings.PumpSize.ToString();
				this.txtValveSize.Text = this._settings.ValveSize.ToString();
				this.chkAutoSpacing.Checked = this._settings.AutoSpacing;
				// Each label box is checked only when its bit is set in LabelOpt; a LabelOpt
				// holding Zone and Pump checks just those two boxes.
				this.chkZoneLabel.Checked = (this._settings.LabelOpt & LabelOptions.LabelZone) == LabelOptions.LabelZone;
				this.chkTankLabel.Checked = (this._settings.LabelOpt & LabelOptions.LabelTanks) == LabelOptions.LabelTanks;
				this.chkPumpLabel.Checked = (this._settings.LabelOpt & LabelOptions.LabelPump) == LabelOptions.LabelPump;
				this.chkValveLabel.Checked = (this._settings.LabelOpt & LabelOptions.LabelValve) == LabelOptions.LabelValve;
				this.chkReservoirLabel.Checked = (this._settings.LabelOpt & LabelOptions.LabelReservoir) == LabelOptions.LabelReservoir;
				// Any style other than None shows as checked, and SaveData maps checked back to
				// OneLevel, so any other non-None style becomes OneLevel after a save.
				this.chkShowShadow.Checked = this._settings.ShadowStyle != ShadowsStyle.None;

                this.rdoAutoScale.Checked = (this._settings.ScaleOpt == ScaleOption.Automatic);
                // Checking rdoCustomScale fires rdoScale_CheckedChanged while the scale boxes may
                // still be empty, so with a graph present it fills elevation-based defaults; the
                // block below then overwrites them with the saved values.
                this.rdoCustomScale.Checked = (this._settings.ScaleOpt == ScaleOption.Custom);

				// In automatic mode the scale boxes stay empty, so a later switch to Custom Scale
				// computes fresh defaults from the graph.
				if(this.rdoCustomScale.Checked)
				{
					this.txtMaxScale.Text = CHaStrHandle.Obj2Str(this._settings.MaxScale);
					this.txtMinScale.Text = CHaStrHandle.Obj2Str(this._settings.MinScale);
					this.txtTickInterval.Text = CHaStrHandle.Obj2Str(this._settings.TickInterval);
				}

                this.rdoMapSelection.Checked = (this._settings.HighlightOpt == HighlightOption.MapSelection);
                this.rdoColorCode.Checked = (this._settings.HighlightOpt == HighlightOption.ColorCode);
			}

			return true;
		}

		/// <summary>
		/// Returns true after parsing every box into _settings. If any conversion or assignment
		/// throws, it shows an error message box and returns false, and fields assigned before the
		/// exception keep their new values. Sizes, widths and spacing pass through Math.Abs, so
		/// "-12" is stored as 12. All five symbol sizes are saved whatever the same-size choice;
		/// IsSymbolSameSize tells the reader which ones apply.
		/// </summary>
		public bool SaveData()
		{
			bool ret = false;

			try
			{
				if(this._settings == null)
				{
					this._settings = new CHaPZMSchematicRenderingSettings();
				}

				this._settings.ZoneWidth = Math.Abs(Convert.ToSingle(CHaStrHandle.Obj2Dbl(this.txtZoneWidth.Text)));
				this._settings.ZoneOutlineWidth = Math.Abs(Convert.ToSingle(CHaStrHandle.Obj2Dbl(this.txtZoneOutlineWidth.Text)));
				this._settings.LinkWidth = Math.Abs(Convert.ToSingle(CHaStrHandle.Obj2Dbl(this.txtConnLineWidth.Text)));
				this._settings.ZoneSpace = Math.Abs(Convert.ToSingle(CHaStrHandle.Obj2Dbl(this.txtZoneSpacing.Text)));	
				this._settings.AutoSpacing = this.chkAutoSpacing.Checked;
				this._settings.IsSymbolSameSize = this.chkSameSymbolSize.Checked;
				this._settings.SymbolSize = Math.Abs(Convert.ToSingle(CHaStrHandle.Obj2Dbl(this.txtSameSymbolSize.Text)));	
				this._settings.TankSize = Math.Abs(Convert.ToSingle(CHaStrHandle.Obj2Dbl(this.txtTankSize.Text)));	
				this._settings.ReservoirSize = Math.Abs(Convert.ToSingle(CHaStrHandle.Obj2Dbl(this.txtReservoirSize.Text)));	
				this._settings.PumpSize = Math.Abs(Convert.ToSingle(CHaStrHandle.Obj2Dbl(this.txtPumpSize.Text)));	
                this._settings.ValveSize = Math.Abs(Convert.ToSingle(CHaStrHandle.Obj2Dbl(this.txtValveSize.Text))); 
				this._settings.ShadowStyle = this.chkShowShadow.Checked ? ShadowsStyle.OneLevel : ShadowsStyle.None;

				// Starts from LabelNone, so the clearing branches leave the value unchanged and
				// each checked box adds its bit; with Tank and Valve checked the result is
				// LabelTanks | LabelValve.
				LabelOptions labelOpt = LabelOptions.LabelNone;
				if(this.chkZoneLabel.Checked)	
					labelOpt = labelOpt | LabelOptions.LabelZone;
				else	
					labelOpt = labelOpt & ~LabelOptions.LabelZone;

				if(this.chkTankLabel.Checked)	
					labelOpt = labelOpt | LabelOptions.LabelTanks;
				else	
					labelOpt = labelOpt & ~LabelOptions.LabelTanks;

				if(this.chkReservoirLabel.Checked)	
					labelOpt = labelOpt | LabelOptions.LabelReservoir;
				else	
					labelOpt = labelOpt & ~LabelOptions.LabelReservoir;

				if(this.chkPumpLabel.Checked)	
					labelOpt = labelOpt | LabelOptions.LabelPump;
				else	
					labelOpt = labelOpt & ~LabelOptions.LabelPump;
				
				if(this.chkValveLabel.Checked)	
					labelOpt = labelOpt | LabelOptions.LabelValve;
				else	
					labelOpt = labelOpt & ~LabelOptions.LabelValve;
				
				// The pipe box is hidden in the designer, but its state still goes into the flags.
				if(this.chkPipeLabel.Checked)	
					labelOpt = labelOpt | LabelOptions.LabelPipe;
				else	
					labelOpt = labelOpt & ~LabelOptions.LabelPipe;

				this._settings.LabelOpt = labelOpt;

				ScaleOption scaleOpt = ScaleOption.Automatic;
                if (this.rdoCustomScale.Checked)
					scaleOpt = ScaleOption.Custom;
				this._settings.ScaleOpt = scaleOpt;
				// Min and max skip Math.Abs, so a range below zero is kept; only the tick interval
				// is made positive. In automatic mode the earlier MinScale, MaxScale and
				// TickInterval are left as they were.
				if(this._settings.ScaleOpt == ScaleOption.Custom)
				{
					this._settings.MaxScale = Convert.ToSingle(CHaStrHandle.Obj2Dbl(this.txtMaxScale.Text));	
					this._settings.MinScale = Convert.ToSingle(CHaStrHandle.Obj2Dbl(this.txtMinScale.Text));	
					this._settings.TickInterval = Math.Abs(Convert.ToSingle(CHaStrHandle.Obj2Dbl(this.txtTickInterval.Text)));	
				}

                // Anything other than Map Selection, including neither button checked, is saved as
                // ColorCode.
                this._settings.HighlightOpt = this.rdoMapSelection.Checked
                    ? HighlightOption.MapSelection
                    : HighlightOption.ColorCode;

				ret = true;
			}
			catch(Exception)
			{
				CMsgSrv.SysMsg("Invalid Setting Parameters. Please Check Again.", CHaMsgInfo.MsgType.ErrMsg, CHaMsgInfo.MsgPlace.MsgBox, 
					Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal, false, true, "");

                return ret;
			}

			return ret;
		}

		/// <summary>
		/// OK is the AcceptButton, so Enter also lands here. A failed check or save leaves the
		/// dialog open, with focus on the bad box or an error message shown.
		/// </summary>
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			if(this.InputValified())
			{
				if(this.SaveData())
				{
					this.Close();
				}
			}
		}

		/// <summary>
		/// Only toggles editing. The spacing text is validated and saved either way, so even a
		/// disabled box must hold a number from 0 to 200.
		/// </summary>
		private void chkAutoSpacing_CheckedChanged(object sender, System.EventArgs e)
		{
			if(this.chkAutoSpacing.Checked)
			{
				this.txtZoneSpacing.Enabled = false;
				this.vScrollZoneSpacing.Enabled = false;
			}
			else
			{
				this.txtZoneSpacing.Enabled = true;
				this.vScrollZoneSpacing.Enabled = true;
			}
		}

		/// <summary>
		/// Lets the user edit either the shared size or the four per-type sizes, never both.
		/// Disabled boxes still go through InputValified and SaveData, so each must keep a valid
		/// value.
		/// </summary>
		private void chkSameSymbolSize_CheckedChanged(object sender, System.EventArgs e)
		{
			if(this.chkSameSymbolSize.Checked)
			{
				this.txtSameSymbolSize.Enabled = true;
				this.vScrollSameSymbolSize.Enabled = true;
				this.txtTankSize.Enabled = false;
				this.vScrollTankSize.Enabled = false;
				this.txtReservoirSize.Enabled = false;
				this.vScrollReservoirSize.Enabled = false;
				
				this.txtPumpSize.Enabled = false;
				this.vScrollPumpSize.Enabled = false;
				this.txtValveSize.Enabled = false;
				this.vScrollValveSize.Enabled = false;
			}
			else
			{
				this.txtSameSymbolSize.Enabled = false;
				this.vScrollSameSymbolSize.Enabled = false;
				this.txtTankSize.Enabled = true;
				this.vScrollTankSize.Enabled = true;
				this.txtReservoirSize.Enabled = true;
				this.vScrollReservoirSize.Enabled = true;
				
				this.txtPumpSize.Enabled = true;
				this.vScrollPumpSize.Enabled = true;
				this.txtValveSize.Enabled = true;
				this.vScrollValveSize.Enabled = true;
			}
		}

		/// <summary>
		/// Each radio change fires this twice, once for the button losing the check and once for
		/// the one gaining it; the early return keeps only the second. Only the two scale buttons
		/// are matched by Name, so the Map Selection and Color-Coded buttons wired here pass
		/// through both branches with no effect.
		/// </summary>
		private void rdoScale_CheckedChanged(object sender, System.EventArgs e)
		{
			RadioButton rdo = (RadioButton)sender;
			if(!rdo.Checked) return;

			if (rdo.Name == "rdoAutoScale")
			{
				this.txtMinScale.Enabled = false;
				this.txtMaxScale.Enabled = false;
				this.txtTickInterval.Enabled = false;
			}
			else if (rdo.Name == "rdoCustomScale")
			{
				this.txtMinScale.Enabled = true;
				this.txtMaxScale.Enabled = true;
				this.txtTickInterval.Enabled = true;

				if(this._graph != null)
				{
					// Defaults are computed only when at least one scale box is empty, so values
					// the user typed or LoadData restored are kept.
					if(this.txtTickInterval.Text == "" || this.txtMinScale.Text == "" || this.txtMaxScale.Text == "")
					{
						float tickInterval = 0;
						// Rounds the elevation span outward to multiples of 5 and picks a tick
						// from its size. For elevations 1023 to 1687, min is 1020 and the rounded
						// max is 1690, so diff is 670 and the tick is 50.
						float min = Convert.ToSingle(Math.Floor(this._graph.MinElevation/5d))*5;
						float diff = Convert.ToSingle(Math.Ceiling(this._graph.MaxElevation/5d))*5 - min;

						if(diff > 5000)
							tickInterval = 500;
						else if(diff > 1000 && diff <= 5000)
							tickInterval = 200;
						else if(diff > 500 && diff <= 1000)
							tickInterval = 50;
						else if(diff > 100 && diff <= 500)
							tickInterval = 20;
						else
							tickInterval = 5;

						// Max and min snap outward to the tick, so the range covers every
						// elevation: with tick 50, 1687 rounds up to 1700 and 1023 rounds down to
						// 1000.
						this.txtTickInterval.Text = CHaStrHandle.Obj2Str(tickInterval);
						this.txtMaxScale.Text = CHaStrHandle.Obj2Str(Math.Ceiling(this._graph.MaxElevation/tickInterval) * tickInterval);
						this.txtMinScale.Text = CHaStrHandle.Obj2Str(Math.Floor(this._graph.MinElevation/tickInterval) * tickInterval);
					}
				}
			}
		}

		/// <summary>
		/// Steps the shared symbol size by one per click. The upper arrow of a vertical bar lowers
		/// Value, so OldValue &gt; NewValue means the upper arrow, and the size rises. A result of
		/// 0 or less, or above 64, is dropped and the text stays; 64 stepping up gives 65 and is
		/// refused.
		/// </summary>
		private void vScrollSameSymbolSize_Scroll(object sender, System.Windows.Forms.ScrollEventArgs e)
		{
			if(e.OldValue == e.NewValue)
			{
				return;
			}

			bool bScrollDown = e.OldValue > e.NewValue;

			CHaStrHandle aStringHandle = new CHaStrHandle();
			double dblValue = 0;

			dblValue = aStringHandle.Str2Dbl(this.txtSameSymbolSize.Text);

			if(bScrollDown)
			{
				dblValue = dblValue + 1;
			}
			else
			{
				dblValue = dblValue - 1;
			}

			if(dblValue <= 0 || dblValue > 64)
			{
				return;
			}

			this.txtSameSymbolSize.Text = dblValue.ToString();
		}

		/// <summary>
		/// Same one-step change for the reservoir size, kept above 0 and at most 64.
		/// </summary>
		private void vScrollReservoirSize_Scroll(object sender, System.Windows.Forms.ScrollEventArgs e)
		{
			if(e.OldValue == e.NewValue)
			{
				return;
			}

			bool bScrollDown = e.OldValue > e.NewValue;

			CHaStrHandle aStringHandle = new CHaStrHandle();
			double dblValue = 0;

			dblValue = aStringHandle.Str2Dbl(this.txtReservoirSize.Text);

			if(bScrollDown)
			{
				dblValue = dblValue + 1;
			}
			else
			{
				dblValue = dblValue - 1;
			}

			if(dblValue <= 0 || dblValue > 64)
			{
				return;
			}

			this.txtReservoirSize.Text = dblValue.ToString();
		}

		/// <summary>
		/// Same one-step change for the valve size, kept above 0 and at most 64.
		/// </summary>
		private void vScrollValveSize_Scroll(object sender, System.Windows.Forms.ScrollEventArgs e)
		{
			if(e.OldValue == e.NewValue)
			{
				return;
			}

			bool bScrollDown = e.OldValue > e.NewValue;

			CHaStrHandle aStringHandle = new CHaStrHandle();
			double dblValue = 0;

			dblValue = aStringHandle.Str2Dbl(this.txtValveSize.Text);

			if(bScrollDown)
			{
				dblValue = dblValue + 1;
			}
			else
			{
				dblValue = dblValue - 1;
			}

			if(dblValue <= 0 || dblValue > 64)
			{
				return;
			}

			this.txtValveSize.Text = dblValue.ToString();
		}

		
		/// <summary>
		/// Same one-step change for the tank size, kept above 0 and at most 64.
		/// </summary>
		private void vScrollTankSize_Scroll(object sender, System.Windows.Forms.ScrollEventArgs e)
		{
			if(e.OldValue == e.NewValue)
			{
				return;
			}

			bool bScrollDown = e.OldValue > e.NewValue;

			CHaStrHandle aStringHandle = new CHaStrHandle();
			double dblValue = 0;

			dblValue = aStringHandle.Str2Dbl(this.txtTankSize.Text);

			if(bScrollDown)
			{
				dblValue = dblValue + 1;
			}
			else
			{
				dblValue = dblValue - 1;
			}

			if(dblValue <= 0 || dblValue > 64)
			{
				return;
			}

			this.txtTankSize.Text = dblValue.ToString();
		}

		/// <summary>
		/// Same one-step change for the pump size, but the lower test is &lt; 0, so a step down to
		/// exactly 0 is written to the box.
		/// </summary>
		private void vScrollPumpSize_Scroll(object sender, System.Windows.Forms.ScrollEventArgs e)
		{
			if(e.OldValue == e.NewValue)
			{
				return;
			}

			bool bScrollDown = e.OldValue > e.NewValue;

			CHaStrHandle aStringHandle = new CHaStrHandle();
			double dblValue = 0;

			dblValue = aStringHandle.Str2Dbl(this.txtPumpSize.Text);

			if(bScrollDown)
			{
				dblValue = dblValue + 1;
			}
			else
			{
				dblValue = dblValue - 1;
			}

			if(dblValue < 0 || dblValue > 64)
			{
				return;
			}

			this.txtPumpSize.Text = dblValue.ToString();
		}

        /// <summary>
        /// Steps the zone outline width by 0.1, kept above 0 and at most 10 to match
        /// InputValified's bound; 2 becomes 2.1 on the upper arrow.
        /// </summary>
        private void vScrollZoneOutlineWidth_Scroll(object sender, System.Windows.Forms.ScrollEventArgs e)
		{
			if(e.OldValue == e.NewValue)
			{
				return;
			}

			bool bScrollDown = e.OldValue > e.NewValue;

			CHaStrHandle aStringHandle = new CHaStrHandle();
			double dblValue = 0;

			dblValue = aStringHandle.Str2Dbl(this.txtZoneOutlineWidth.Text);

			if(bScrollDown)
			{
				dblValue = dblValue + .1;
			}
			else
			{
				dblValue = dblValue - .1;
			}

			if(dblValue <= 0 || dblValue > 10)
			{
				return;
			}

			this.txtZoneOutlineWidth.Text = dblValue.ToString();
		}

        /// <summary>
        /// Steps the connection line width by 0.1, kept above 0 and at most 10, as for the outline
        /// width.
        /// </summary>
        private void vScrollConnLineWidth_Scroll(object sender, System.Windows.Forms.ScrollEventArgs e)
		{
			if(e.OldValue == e.NewValue)
			{
				return;
			}

			bool bScrollDown = e.OldValue > e.NewValue;

			CHaStrHandle aStringHandle = new CHaStrHandle();
			double dblValue = 0;

			dblValue = aStringHandle.Str2Dbl(this.txtConnLineWidth.Text);

			if(bScrollDown)
			{
				dblValue = dblValue + .1;
			}
			else
			{
				dblValue = dblValue - .1;
			}

			if(dblValue <= 0 || dblValue > 10)
			{
				return;
			}

			this.txtConnLineWidth.Text = dblValue.ToString();
		}

        /// <summary>
        /// Steps the zone width by one, kept above 0 and at most 80, the bound InputValified
        /// checks.
        /// </summary>
        private void vScrollZoneWidth_Scroll(object sender, System.Windows.Forms.ScrollEventArgs e)
		{
			if(e.OldValue == e.NewValue)
			{
				return;
			}

			bool bScrollDown = e.OldValue > e.NewValue;

			CHaStrHandle aStringHandle = new CHaStrHandle();
			double dblValue = 0;

			dblValue = aStringHandle.Str2Dbl(this.txtZoneWidth.Text);

			if(bScrollDown)
			{
				dblValue = dblValue + 1;
			}
			else
			{
				dblValue = dblValue - 1;
			}

			if(dblValue <= 0 || dblValue > 80)
			{
				return;
			}

			this.txtZoneWidth.Text = dblValue.ToString();
		}

        /// <summary>
        /// Steps the zone spacing by one, kept above 0 and at most 200, the bound InputValified
        /// checks.
        /// </summary>
        private void vScrollZoneSpacing_Scroll(object sender, System.Windows.Forms.ScrollEventArgs e)
		{
			if(e.OldValue == e.NewValue)
			{
				return;
			}

			bool bScrollDown = e.OldValue > e.NewValue;

			CHaStrHandle aStringHandle = new CHaStrHandle();
			double dblValue = 0;

			dblValue = aStringHandle.Str2Dbl(this.txtZoneSpacing.Text);

			if(bScrollDown)
			{
				dblValue = dblValue + 1;
			}
			else
			{
				dblValue = dblValue - 1;
			}

			if(dblValue <= 0 || dblValue > 200)
			{
				return;
			}

			this.txtZoneSpacing.Text = dblValue.ToString();
		}
        
        /// <summary>
        /// Checks each numeric box against the range named in its message, in dialog order. It
        /// stops at the first failure and focuses that box. The bounds match the scroll caps: 80
        /// for zone width, 10 for both line widths, 200 for spacing and 64 for every symbol size.
        /// The scale boxes are not checked here.
        /// </summary>
        private bool InputValified()
		{
			// check the input of zone width
			if(!CHaEditingSrv.IsTextInputValid(this.txtZoneWidth.Text.Trim(), false, "Please enter a number between 0 to 80.", true, true, 0, 80))
			{
				this.txtZoneWidth.Focus();
				return false;
			}

			// check the input of zone outline width
			if(!CHaEditingSrv.IsTextInputValid(this.txtZoneOutlineWidth.Text.Trim(), false, "Please enter a number between 0 to 10.", true, true, 0, 10))
			{
				this.txtZoneOutlineWidth.Focus();
				return false;
			}

			// check the input of connect line width
			if(!CHaEditingSrv.IsTextInputValid(this.txtConnLineWidth.Text.Trim(), false, "Please enter a number between 0 to 10.", true, true, 0, 10))
			{
				this.txtConnLineWidth.Focus();
				return false;
			}

			// check the input of zone spacing
			if(!CHaEditingSrv.IsTextInputValid(this.txtZoneSpacing.Text.Trim(), false, "Please enter a number between 0 to 200.", true, true, 0, 200))
			{
				this.txtZoneSpacing.Focus();
				return false;
			}

			// check the input of symbol size
			if(!CHaEditingSrv.IsTextInputValid(this.txtSameSymbolSize.Text.Trim(), false, "Please enter a number between 0 to 64.", true, true, 0, 64))
			{
				this.txtSameSymbolSize.Focus();
				return false;
			}

			// check the input of tank symbol size
			if(!CHaEditingSrv.IsTextInputValid(this.txtTankSize.Text.Trim(), false, "Please enter a number between 0 to 64.", true, true, 0, 64))
			{
				this.txtTankSize.Focus();
				return false;
			}

			// check the input of valve symbol size
			if(!CHaEditingSrv.IsTextInputValid(this.txtValveSize.Text.Trim(), false, "Please enter a number between 0 to 64.", true, true, 0, 64))
			{
				this.txtValveSize.Focus();
				return false;
			}

			// check the input of reservoir symbol size
			if(!CHaEditingSrv.IsTextInputValid(this.txtReservoirSize.Text.Trim(), false, "Please enter a number between 0 to 64.", true, true, 0, 64))
			{
				this.txtReservoirSize.Focus();
				return false;
			}

            // check the input of pump symbol size
            if (!CHaEditingSrv.IsTextInputValid(this.txtPumpSize.Text.Trim(), false, "Please enter a number between 0 to 64.", true, true, 0, 64))
            {
                this.txtPumpSize.Focus();
                return false;
            }

			return true;
		}

		/// <summary>
		/// Only F1 is handled; any other key released on the form is ignored.
		/// </summary>
		private void frmSchematicLayoutSettings_KeyUp(object sender, System.Windows.Forms.KeyEventArgs eventArgs)
		{
            if (eventArgs.KeyCode == Keys.F1)
            {
                HxDll.Hx_RunHelp(this.Handle, 15, 5401);
            }
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The designer container is disposed only on explicit disposal; the base call runs in
			// both cases.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        /// <summary>
        /// Designer layout. Every step scroll bar starts at Value 500 of Maximum 1000 with
        /// LargeChange 1, so both arrows change the value and raise Scroll. The per-type size boxes
        /// start disabled to match the same-size box starting checked, and the pipe label box is
        /// hidden. Cancel is the CancelButton with DialogResult Cancel, so Esc closes the dialog
        /// without SaveData.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.txtZoneOutlineWidth = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.txtConnLineWidth = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.txtZoneWidth = new System.Windows.Forms.TextBox();
            this.grpLayout = new System.Windows.Forms.GroupBox();
            this.vScrollZoneSpacing = new System.Windows.Forms.VScrollBar();
            this.chkAutoSpacing = new System.Windows.Forms.CheckBox();
            this.vScrollZoneWidth = new System.Windows.Forms.VScrollBar();
            this.vScrollConnLineWidth = new System.Windows.Forms.VScrollBar();
            this.vScrollZoneOutlineWidth = new System.Windows.Forms.VScrollBar();
            this.txtZoneSpacing = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.grpLabels = new System.Windows.Forms.GroupBox();
            this.chkReservoirLabel = new System.Windows.Forms.CheckBox();
            this.chkZoneLabel = new System.Windows.Forms.CheckBox();
            this.chkValveLabel = new System.Windows.Forms.CheckBox();
            this.chkPipeLabel = new System.Windows.Forms.CheckBox();
            this.chkPumpLabel = new System.Windows.Forms.CheckBox();
            this.chkTankLabel = new System.Windows.Forms.CheckBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.grpSymbol = new System.Windows.Forms.GroupBox();
            this.vScrollPumpSize = new System.Windows.Forms.VScrollBar();
            this.vScrollTankSize = new System.Windows.Forms.VScrollBar();
            this.vScrollValveSize = new System.Windows.Forms.VScrollBar();
            this.vScrollReservoirSize = new System.Windows.Forms.VScrollBar();
            this.vScrollSameSymbolSize = new System.Windows.Forms.VScrollBar();
            this.chkShowShadow = new System.Windows.Forms.CheckBox();
            this.txtValveSize = new System.Windows.Forms.TextBox();
            this.txtPumpSize = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.lblPumpSize = new System.Windows.Forms.Label();
            this.txtReservoirSize = new System.Windows.Forms.TextBox();
            this.lblReservoirSize = new System.Windows.Forms.Label();
            this.lblTankSize = new System.Windows.Forms.Label();
            this.txtSameSymbolSize = new System.Windows.Forms.TextBox();
            this.chkSameSymbolSize = new System.Windows.Forms.CheckBox();
            this.txtTankSize = new System.Windows.Forms.TextBox();
            this.grpScale = new System.Windows.Forms.GroupBox();
            this.rdoCustomScale = new System.Windows.Forms.RadioButton();
            this.rdoAutoScale = new System.Windows.Forms.RadioButton();
            this.lblMaxScale = new System.Windows.Forms.Label();
            this.lblTickInterval = new System.Windows.Forms.Label();
            this.lblMinScale = new System.Windows.Forms.Label();
            this.txtMaxScale = new System.Windows.Forms.TextBox();
            this.txtTickInterval = new System.Windows.Forms.TextBox();
            this.txtMinScale = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label5 = new System.Windows.Forms.Label();
            this.rdoColorCode = new System.Windows.Forms.RadioButton();
            this.rdoMapSelection = new System.Windows.Forms.RadioButton();
            this.grpLayout.SuspendLayout();
            this.grpLabels.SuspendLayout();
            this.grpSymbol.SuspendLayout();
            this.grpScale.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(9, 34);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(227, 17);
            this.label1.TabIndex = 0;
            this.label1.Text = "Width of Pressure Zone Boundary:";
            // 
            // txtZoneOutlineWidth
            // 
            this.txtZoneOutlineWidth.Location = new System.Drawing.Point(257, 30);
            this.txtZoneOutlineWidth.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.txtZoneOutlineWidth.Name = "txtZoneOutlineWidth";
            this.txtZoneOutlineWidth.Size = new System.Drawing.Size(123, 22);
            this.txtZoneOutlineWidth.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(9, 68);
            this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(170, 17);
            this.label2.TabIndex = 0;
            this.label2.Text = "Width of Connection Line:";
            // 
            // txtConnLineWidth
            // 
            this.txtConnLineWidth.Location = new System.Drawing.Point(257, 63);
            this.txtConnLineWidth.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.txtConnLineWidth.Name = "txtConnLineWidth";
            this.txtConnLineWidth.Size = new System.Drawing.Size(123, 22);
            this.txtConnLineWidth.TabIndex = 1;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(9, 101);
            this.label3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(162, 17);
            this.label3.TabIndex = 2;
            this.label3.Text = "Width of Pressure Zone:";
            // 
            // txtZoneWidth
            // 
            this.txtZoneWidth.Location = new System.Drawing.Point(257, 96);
            this.txtZoneWidth.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.txtZoneWidth.Name = "txtZoneWidth";
            this.txtZoneWidth.Size = new System.Drawing.Size(123, 22);
            this.txtZoneWidth.TabIndex = 1;
            // 
            // grpLayout
            // 
            this.grpLayout.Controls.Add(this.vScrollZoneSpacing);
            this.grpLayout.Controls.Add(this.chkAutoSpacing);
            this.grpLayout.Controls.Add(this.vScrollZoneWidth);
            this.grpLayout.Controls.Add(this.vScrollConnLineWidth);
            this.grpLayout.Controls.Add(this.vScrollZoneOutlineWidth);
            this.grpLayout.Controls.Add(this.txtZoneSpacing);
            this.grpLayout.Controls.Add(this.txtZoneOutlineWidth);
            this.grpLayout.Controls.Add(this.label3);
            this.grpLayout.Controls.Add(this.label1);
            this.grpLayout.Controls.Add(this.txtConnLineWidth);
            this.grpLayout.Controls.Add(this.label4);
            this.grpLayout.Controls.Add(this.label2);
            this.grpLayout.Controls.Add(this.txtZoneWidth);
            this.grpLayout.Location = new System.Drawing.Point(16, 15);
            this.grpLayout.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.grpLayout.Name = "grpLayout";
            this.grpLayout.Padding = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.grpLayout.Size = new System.Drawing.Size(424, 202);
            this.grpLayout.TabIndex = 3;
            this.grpLayout.TabStop = false;
            this.grpLayout.Text = "Layout";
            // 
            // vScrollZoneSpacing
            // 
            this.vScrollZoneSpacing.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.vScrollZoneSpacing.LargeChange = 1;
            this.vScrollZoneSpacing.Location = new System.Drawing.Point(381, 166);
            this.vScrollZoneSpacing.Maximum = 1000;
            this.vScrollZoneSpacing.Name = "vScrollZoneSpacing";
            this.vScrollZoneSpacing.Size = new System.Drawing.Size(17, 22);
            this.vScrollZoneSpacing.TabIndex = 124;
            this.vScrollZoneSpacing.Value = 500;
            this.vScrollZoneSpacing.Scroll += new System.Windows.Forms.ScrollEventHandler(this.vScrollZoneSpacing_Scroll);
            // 
            // chkAutoSpacing
            // 
            this.chkAutoSpacing.AutoSize = true;
            this.chkAutoSpacing.Location = new System.Drawing.Point(9, 134);
            this.chkAutoSpacing.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.chkAutoSpacing.Name = "chkAutoSpacing";
            this.chkAutoSpacing.Size = new System.Drawing.Size(368, 21);
            this.chkAutoSpacing.TabIndex = 3;
            this.chkAutoSpacing.Text = "Automatically Calculate the Spacing of Pressure Zone";
            this.chkAutoSpacing.UseVisualStyleBackColor = true;
            this.chkAutoSpacing.CheckedChanged += new System.EventHandler(this.chkAutoSpacing_CheckedChanged);
            // 
            // vScrollZoneWidth
            // 
            this.vScrollZoneWidth.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.vScrollZoneWidth.LargeChange = 1;
            this.vScrollZoneWidth.Location = new System.Drawing.Point(381, 96);
            this.vScrollZoneWidth.Maximum = 1000;
            this.vScrollZoneWidth.Name = "vScrollZoneWidth";
            this.vScrollZoneWidth.Size = new System.Drawing.Size(17, 22);
            this.vScrollZoneWidth.TabIndex = 123;
            this.vScrollZoneWidth.Value = 500;
            this.vScrollZoneWidth.Scroll += new System.Windows.Forms.ScrollEventHandler(this.vScrollZoneWidth_Scroll);
            // 
            // vScrollConnLineWidth
            // 
            this.vScrollConnLineWidth.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.vScrollConnLineWidth.LargeChange = 1;
            this.vScrollConnLineWidth.Location = new System.Drawing.Point(381, 62);
            this.vScrollConnLineWidth.Maximum = 1000;
            this.vScrollConnLineWidth.Name = "vScrollConnLineWidth";
            this.vScrollConnLineWidth.Size = new System.Drawing.Size(17, 22);
            this.vScrollConnLineWidth.TabIndex = 123;
            this.vScrollConnLineWidth.Value = 500;
            this.vScrollConnLineWidth.Scroll += new System.Windows.Forms.ScrollEventHandler(this.vScrollConnLineWidth_Scroll);
            // 
            // vScrollZoneOutlineWidth
            // 
            this.vScrollZoneOutlineWidth.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.vScrollZoneOutlineWidth.LargeChange = 1;
            this.vScrollZoneOutlineWidth.Location = new System.Drawing.Point(381, 28);
            this.vScrollZoneOutlineWidth.Maximum = 1000;
            this.vScrollZoneOutlineWidth.Name = "vScrollZoneOutlineWidth";
            this.vScrollZoneOutlineWidth.Size = new System.Drawing.Size(17, 22);
            this.vScrollZoneOutlineWidth.TabIndex = 123;
            this.vScrollZoneOutlineWidth.Value = 500;
            this.vScrollZoneOutlineWidth.Scroll += new System.Windows.Forms.ScrollEventHandler(this.vScrollZoneOutlineWidth_Scroll);
            // 
            // txtZoneSpacing
            // 
            this.txtZoneSpacing.Location = new System.Drawing.Point(257, 167);
            this.txtZoneSpacing.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.txtZoneSpacing.Name = "txtZoneSpacing";
            this.txtZoneSpacing.Size = new System.Drawing.Size(123, 22);
            this.txtZoneSpacing.TabIndex = 1;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(41, 172);
            this.label4.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(177, 17);
            this.label4.TabIndex = 0;
            this.label4.Text = "Spacing of Pressure Zone:";
            // 
            // grpLabels
            // 
            this.grpLabels.Controls.Add(this.chkReservoirLabel);
            this.grpLabels.Controls.Add(this.chkZoneLabel);
            this.grpLabels.Controls.Add(this.chkValveLabel);
            this.grpLabels.Controls.Add(this.chkPipeLabel);
            this.grpLabels.Controls.Add(this.chkPumpLabel);
            this.grpLabels.Controls.Add(this.chkTankLabel);
            this.grpLabels.Location = new System.Drawing.Point(16, 223);
            this.grpLabels.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.grpLabels.Name = "grpLabels";
            this.grpLabels.Padding = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.grpLabels.Size = new System.Drawing.Size(424, 138);
            this.grpLabels.TabIndex = 4;
            this.grpLabels.TabStop = false;
            this.grpLabels.Text = "Label";
            // 
            // chkReservoirLabel
            // 
            this.chkReservoirLabel.AutoSize = true;
            this.chkReservoirLabel.Location = new System.Drawing.Point(13, 69);
            this.chkReservoirLabel.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.chkReservoirLabel.Name = "chkReservoirLabel";
            this.chkReservoirLabel.Size = new System.Drawing.Size(154, 21);
            this.chkReservoirLabel.TabIndex = 1;
            this.chkReservoirLabel.Text = "Label the Reservoir";
            this.chkReservoirLabel.UseVisualStyleBackColor = true;
            // 
            // chkZoneLabel
            // 
            this.chkZoneLabel.AutoSize = true;
            this.chkZoneLabel.Location = new System.Drawing.Point(13, 97);
            this.chkZoneLabel.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.chkZoneLabel.Name = "chkZoneLabel";
            this.chkZoneLabel.Size = new System.Drawing.Size(187, 21);
            this.chkZoneLabel.TabIndex = 1;
            this.chkZoneLabel.Text = "Label the Pressure Zone";
            this.chkZoneLabel.UseVisualStyleBackColor = true;
            // 
            // chkValveLabel
            // 
            this.chkValveLabel.AutoSize = true;
            this.chkValveLabel.Location = new System.Drawing.Point(213, 69);
            this.chkValveLabel.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.chkValveLabel.Name = "chkValveLabel";
            this.chkValveLabel.Size = new System.Drawing.Size(128, 21);
            this.chkValveLabel.TabIndex = 1;
            this.chkValveLabel.Text = "Label the Valve";
            this.chkValveLabel.UseVisualStyleBackColor = true;
            // 
            // chkPipeLabel
            // 
            this.chkPipeLabel.AutoSize = true;
            this.chkPipeLabel.Location = new System.Drawing.Point(213, 97);
            this.chkPipeLabel.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.chkPipeLabel.Name = "chkPipeLabel";
            this.chkPipeLabel.Size = new System.Drawing.Size(196, 21);
            this.chkPipeLabel.TabIndex = 1;
            this.chkPipeLabel.Text = "Label the Connection Pipe";
            this.chkPipeLabel.UseVisualStyleBackColor = true;
            this.chkPipeLabel.Visible = false;
            // 
            // chkPumpLabel
            // 
            this.chkPumpLabel.AutoSize = true;
            this.chkPumpLabel.Location = new System.Drawing.Point(213, 39);
            this.chkPumpLabel.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.chkPumpLabel.Name = "chkPumpLabel";
            this.chkPumpLabel.Size = new System.Drawing.Size(129, 21);
            this.chkPumpLabel.TabIndex = 0;
            this.chkPumpLabel.Text = "Label the Pump";
            this.chkPumpLabel.UseVisualStyleBackColor = true;
            // 
            // chkTankLabel
            // 
            this.chkTankLabel.AutoSize = true;
            this.chkTankLabel.Location = new System.Drawing.Point(13, 39);
            this.chkTankLabel.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.chkTankLabel.Name = "chkTankLabel";
            this.chkTankLabel.Size = new System.Drawing.Size(125, 21);
            this.chkTankLabel.TabIndex = 0;
            this.chkTankLabel.Text = "Label the Tank";
            this.chkTankLabel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(304, 494);
            this.btnOK.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(100, 28);
            this.btnOK.TabIndex = 5;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(452, 494);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(100, 28);
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // grpSymbol
            // 
            this.grpSymbol.Controls.Add(this.vScrollPumpSize);
            this.grpSymbol.Controls.Add(this.vScrollTankSize);
            this.grpSymbol.Controls.Add(this.vScrollValveSize);
            this.grpSymbol.Controls.Add(this.vScrollReservoirSize);
            this.grpSymbol.Controls.Add(this.vScrollSameSymbolSize);
            this.grpSymbol.Controls.Add(this.chkShowShadow);
            this.grpSymbol.Controls.Add(this.txtValveSize);
            this.grpSymbol.Controls.Add(this.txtPumpSize);
            this.grpSymbol.Controls.Add(this.label6);
            this.grpSymbol.Controls.Add(this.lblPumpSize);
            this.grpSymbol.Controls.Add(this.txtReservoirSize);
            this.grpSymbol.Controls.Add(this.lblReservoirSize);
            this.grpSymbol.Controls.Add(this.lblTankSize);
            this.grpSymbol.Controls.Add(this.txtSameSymbolSize);
            this.grpSymbol.Controls.Add(this.chkSameSymbolSize);
            this.grpSymbol.Controls.Add(this.txtTankSize);
            this.grpSymbol.Location = new System.Drawing.Point(448, 15);
            this.grpSymbol.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.grpSymbol.Name = "grpSymbol";
            this.grpSymbol.Padding = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.grpSymbol.Size = new System.Drawing.Size(392, 202);
            this.grpSymbol.TabIndex = 7;
            this.grpSymbol.TabStop = false;
            this.grpSymbol.Text = "Symbol";
            // 
            // vScrollPumpSize
            // 
            this.vScrollPumpSize.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.vScrollPumpSize.LargeChange = 1;
            this.vScrollPumpSize.Location = new System.Drawing.Point(155, 110);
            this.vScrollPumpSize.Maximum = 1000;
            this.vScrollPumpSize.Name = "vScrollPumpSize";
            this.vScrollPumpSize.Size = new System.Drawing.Size(17, 22);
            this.vScrollPumpSize.TabIndex = 123;
            this.vScrollPumpSize.Value = 500;
            this.vScrollPumpSize.Scroll += new System.Windows.Forms.ScrollEventHandler(this.vScrollPumpSize_Scroll);
            // 
            // vScrollTankSize
            // 
            this.vScrollTankSize.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.vScrollTankSize.LargeChange = 1;
            this.vScrollTankSize.Location = new System.Drawing.Point(155, 71);
            this.vScrollTankSize.Maximum = 1000;
            this.vScrollTankSize.Name = "vScrollTankSize";
            this.vScrollTankSize.Size = new System.Drawing.Size(17, 22);
            this.vScrollTankSize.TabIndex = 123;
            this.vScrollTankSize.Value = 500;
            this.vScrollTankSize.Scroll += new System.Windows.Forms.ScrollEventHandler(this.vScrollTankSize_Scroll);
            // 
            // vScrollValveSize
            // 
            this.vScrollValveSize.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.vScrollValveSize.LargeChange = 1;
            this.vScrollValveSize.Location = new System.Drawing.Point(360, 110);
            this.vScrollValveSize.Maximum = 1000;
            this.vScrollValveSize.Name = "vScrollValveSize";
            this.vScrollValveSize.Size = new System.Drawing.Size(17, 22);
            this.vScrollValveSize.TabIndex = 123;
            this.vScrollValveSize.Value = 500;
            this.vScrollValveSize.Scroll += new System.Windows.Forms.ScrollEventHandler(this.vScrollValveSize_Scroll);
            // 
            // vScrollReservoirSize
            // 
            this.vScrollReservoirSize.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.vScrollReservoirSize.LargeChange = 1;
            this.vScrollReservoirSize.Location = new System.Drawing.Point(360, 71);
            this.vScrollReservoirSize.Maximum = 1000;
            this.vScrollReservoirSize.Name = "vScrollReservoirSize";
            this.vScrollReservoirSize.Size = new System.Drawing.Size(17, 22);
            this.vScrollReservoirSize.TabIndex = 123;
            this.vScrollReservoirSize.Value = 500;
            this.vScrollReservoirSize.Scroll += new System.Windows.Forms.ScrollEventHandler(this.vScrollReservoirSize_Scroll);
            // 
            // vScrollSameSymbolSize
            // 
            this.vScrollSameSymbolSize.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.vScrollSameSymbolSize.LargeChange = 1;
            this.vScrollSameSymbolSize.Location = new System.Drawing.Point(360, 28);
            this.vScrollSameSymbolSize.Maximum = 1000;
            this.vScrollSameSymbolSize.Name = "vScrollSameSymbolSize";
            this.vScrollSameSymbolSize.Size = new System.Drawing.Size(17, 22);
            this.vScrollSameSymbolSize.TabIndex = 123;
            this.vScrollSameSymbolSize.Value = 500;
            this.vScrollSameSymbolSize.Scroll += new System.Windows.Forms.ScrollEventHandler(this.vScrollSameSymbolSize_Scroll);
            // 
            // chkShowShadow
            // 
            this.chkShowShadow.AutoSize = true;
            this.chkShowShadow.Location = new System.Drawing.Point(11, 151);
            this.chkShowShadow.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.chkShowShadow.Name = "chkShowShadow";
            this.chkShowShadow.Size = new System.Drawing.Size(191, 21);
            this.chkShowShadow.TabIndex = 3;
            this.chkShowShadow.Text = "Show Shadow of Symbols";
            this.chkShowShadow.UseVisualStyleBackColor = true;
            this.chkShowShadow.CheckedChanged += new System.EventHandler(this.chkAutoSpacing_CheckedChanged);
            // 
            // txtValveSize
            // 
            this.txtValveSize.Enabled = false;
            this.txtValveSize.Location = new System.Drawing.Point(293, 108);
            this.txtValveSize.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.txtValveSize.Name = "txtValveSize";
            this.txtValveSize.Size = new System.Drawing.Size(65, 22);
            this.txtValveSize.TabIndex = 10;
            // 
            // txtPumpSize
            // 
            this.txtPumpSize.Enabled = false;
            this.txtPumpSize.Location = new System.Drawing.Point(92, 108);
            this.txtPumpSize.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.txtPumpSize.Name = "txtPumpSize";
            this.txtPumpSize.Size = new System.Drawing.Size(61, 22);
            this.txtPumpSize.TabIndex = 9;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(185, 113);
            this.label6.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(78, 17);
            this.label6.TabIndex = 8;
            this.label6.Text = "Valve Size:";
            // 
            // lblPumpSize
            // 
            this.lblPumpSize.AutoSize = true;
            this.lblPumpSize.Location = new System.Drawing.Point(11, 113);
            this.lblPumpSize.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblPumpSize.Name = "lblPumpSize";
            this.lblPumpSize.Size = new System.Drawing.Size(79, 17);
            this.lblPumpSize.TabIndex = 8;
            this.lblPumpSize.Text = "Pump Size:";
            // 
            // txtReservoirSize
            // 
            this.txtReservoirSize.Enabled = false;
            this.txtReservoirSize.Location = new System.Drawing.Point(293, 70);
            this.txtReservoirSize.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.txtReservoirSize.Name = "txtReservoirSize";
            this.txtReservoirSize.Size = new System.Drawing.Size(65, 22);
            this.txtReservoirSize.TabIndex = 7;
            // 
            // lblReservoirSize
            // 
            this.lblReservoirSize.AutoSize = true;
            this.lblReservoirSize.Location = new System.Drawing.Point(185, 75);
            this.lblReservoirSize.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblReservoirSize.Name = "lblReservoirSize";
            this.lblReservoirSize.Size = new System.Drawing.Size(104, 17);
            this.lblReservoirSize.TabIndex = 6;
            this.lblReservoirSize.Text = "Reservoir Size:";
            // 
            // lblTankSize
            // 
            this.lblTankSize.AutoSize = true;
            this.lblTankSize.Location = new System.Drawing.Point(11, 75);
            this.lblTankSize.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblTankSize.Name = "lblTankSize";
            this.lblTankSize.Size = new System.Drawing.Size(75, 17);
            this.lblTankSize.TabIndex = 6;
            this.lblTankSize.Text = "Tank Size:";
            // 
            // txtSameSymbolSize
            // 
            this.txtSameSymbolSize.Location = new System.Drawing.Point(247, 30);
            this.txtSameSymbolSize.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.txtSameSymbolSize.Name = "txtSameSymbolSize";
            this.txtSameSymbolSize.Size = new System.Drawing.Size(112, 22);
            this.txtSameSymbolSize.TabIndex = 5;
            // 
            // chkSameSymbolSize
            // 
            this.chkSameSymbolSize.AutoSize = true;
            this.chkSameSymbolSize.Checked = true;
            this.chkSameSymbolSize.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkSameSymbolSize.Location = new System.Drawing.Point(11, 32);
            this.chkSameSymbolSize.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.chkSameSymbolSize.Name = "chkSameSymbolSize";
            this.chkSameSymbolSize.Size = new System.Drawing.Size(215, 21);
            this.chkSameSymbolSize.TabIndex = 4;
            this.chkSameSymbolSize.Text = "Make All Symbols Same Size:";
            this.chkSameSymbolSize.UseVisualStyleBackColor = true;
            this.chkSameSymbolSize.CheckedChanged += new System.EventHandler(this.chkSameSymbolSize_CheckedChanged);
            // 
            // txtTankSize
            // 
            this.txtTankSize.Enabled = false;
            this.txtTankSize.Location = new System.Drawing.Point(92, 70);
            this.txtTankSize.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.txtTankSize.Name = "txtTankSize";
            this.txtTankSize.Size = new System.Drawing.Size(61, 22);
            this.txtTankSize.TabIndex = 1;
            // 
            // grpScale
            // 
            this.grpScale.Controls.Add(this.rdoCustomScale);
            this.grpScale.Controls.Add(this.rdoAutoScale);
            this.grpScale.Controls.Add(this.lblMaxScale);
            this.grpScale.Controls.Add(this.lblTickInterval);
            this.grpScale.Controls.Add(this.lblMinScale);
            this.grpScale.Controls.Add(this.txtMaxScale);
            this.grpScale.Controls.Add(this.txtTickInterval);
            this.grpScale.Controls.Add(this.txtMinScale);
            this.grpScale.Controls.Add(this.label7);
            this.grpScale.Location = new System.Drawing.Point(448, 223);
            this.grpScale.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.grpScale.Name = "grpScale";
            this.grpScale.Padding = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.grpScale.Size = new System.Drawing.Size(392, 250);
            this.grpScale.TabIndex = 7;
            this.grpScale.TabStop = false;
            this.grpScale.Text = "Scale";
            // 
            // rdoCustomScale
            // 
            this.rdoCustomScale.AutoSize = true;
            this.rdoCustomScale.Location = new System.Drawing.Point(244, 52);
            this.rdoCustomScale.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.rdoCustomScale.Name = "rdoCustomScale";
            this.rdoCustomScale.Size = new System.Drawing.Size(115, 21);
            this.rdoCustomScale.TabIndex = 0;
            this.rdoCustomScale.TabStop = true;
            this.rdoCustomScale.Text = "Custom Scale";
            this.rdoCustomScale.UseVisualStyleBackColor = true;
            this.rdoCustomScale.CheckedChanged += new System.EventHandler(this.rdoScale_CheckedChanged);
            // 
            // rdoAutoScale
            // 
            this.rdoAutoScale.AutoSize = true;
            this.rdoAutoScale.Location = new System.Drawing.Point(16, 52);
            this.rdoAutoScale.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.rdoAutoScale.Name = "rdoAutoScale";
            this.rdoAutoScale.Size = new System.Drawing.Size(130, 21);
            this.rdoAutoScale.TabIndex = 0;
            this.rdoAutoScale.TabStop = true;
            this.rdoAutoScale.Text = "Automatic Scale";
            this.rdoAutoScale.UseVisualStyleBackColor = true;
            this.rdoAutoScale.CheckedChanged += new System.EventHandler(this.rdoScale_CheckedChanged);
            // 
            // lblMaxScale
            // 
            this.lblMaxScale.AutoSize = true;
            this.lblMaxScale.Location = new System.Drawing.Point(233, 128);
            this.lblMaxScale.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblMaxScale.Name = "lblMaxScale";
            this.lblMaxScale.Size = new System.Drawing.Size(70, 17);
            this.lblMaxScale.TabIndex = 0;
            this.lblMaxScale.Text = "Maximum:";
            // 
            // lblTickInterval
            // 
            this.lblTickInterval.AutoSize = true;
            this.lblTickInterval.Location = new System.Drawing.Point(44, 162);
            this.lblTickInterval.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblTickInterval.Name = "lblTickInterval";
            this.lblTickInterval.Size = new System.Drawing.Size(88, 17);
            this.lblTickInterval.TabIndex = 0;
            this.lblTickInterval.Text = "Tick Interval:";
            // 
            // lblMinScale
            // 
            this.lblMinScale.AutoSize = true;
            this.lblMinScale.Location = new System.Drawing.Point(44, 128);
            this.lblMinScale.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblMinScale.Name = "lblMinScale";
            this.lblMinScale.Size = new System.Drawing.Size(67, 17);
            this.lblMinScale.TabIndex = 0;
            this.lblMinScale.Text = "Minimum:";
            // 
            // txtMaxScale
            // 
            this.txtMaxScale.Location = new System.Drawing.Point(309, 124);
            this.txtMaxScale.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.txtMaxScale.Name = "txtMaxScale";
            this.txtMaxScale.Size = new System.Drawing.Size(65, 22);
            this.txtMaxScale.TabIndex = 7;
            // 
            // txtTickInterval
            // 
            this.txtTickInterval.Location = new System.Drawing.Point(140, 159);
            this.txtTickInterval.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.txtTickInterval.Name = "txtTickInterval";
            this.txtTickInterval.Size = new System.Drawing.Size(65, 22);
            this.txtTickInterval.TabIndex = 7;
            // 
            // txtMinScale
            // 
            this.txtMinScale.Location = new System.Drawing.Point(140, 124);
            this.txtMinScale.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.txtMinScale.Name = "txtMinScale";
            this.txtMinScale.Size = new System.Drawing.Size(65, 22);
            this.txtMinScale.TabIndex = 7;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(15, 94);
            this.label7.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(96, 17);
            this.label7.TabIndex = 0;
            this.label7.Text = "Scale Options";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.rdoColorCode);
            this.groupBox1.Controls.Add(this.rdoMapSelection);
            this.groupBox1.Location = new System.Drawing.Point(16, 368);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.groupBox1.Size = new System.Drawing.Size(424, 105);
            this.groupBox1.TabIndex = 8;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Map";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(9, 26);
            this.label5.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(182, 17);
            this.label5.TabIndex = 0;
            this.label5.Text = "Highlight Selected Zone as:";
            // 
            // rdoColorCode
            // 
            this.rdoColorCode.AutoSize = true;
            this.rdoColorCode.Location = new System.Drawing.Point(213, 58);
            this.rdoColorCode.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.rdoColorCode.Name = "rdoColorCode";
            this.rdoColorCode.Size = new System.Drawing.Size(163, 21);
            this.rdoColorCode.TabIndex = 0;
            this.rdoColorCode.TabStop = true;
            this.rdoColorCode.Text = "Color-Coded Network";
            this.rdoColorCode.UseVisualStyleBackColor = true;
            this.rdoColorCode.CheckedChanged += new System.EventHandler(this.rdoScale_CheckedChanged);
            // 
            // rdoMapSelection
            // 
            this.rdoMapSelection.AutoSize = true;
            this.rdoMapSelection.Location = new System.Drawing.Point(13, 58);
            this.rdoMapSelection.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.rdoMapSelection.Name = "rdoMapSelection";
            this.rdoMapSelection.Size = new System.Drawing.Size(118, 21);
            this.rdoMapSelection.TabIndex = 0;
            this.rdoMapSelection.TabStop = true;
            this.rdoMapSelection.Text = "Map Selection";
            this.rdoMapSelection.UseVisualStyleBackColor = true;
            this.rdoMapSelection.CheckedChanged += new System.EventHandler(this.rdoScale_CheckedChanged);
            // 
            // frmSchematicLayoutSettings
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(857, 534);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.grpScale);
            this.Controls.Add(this.grpSymbol);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.grpLabels);
            this.Controls.Add(this.grpLayout);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmSchematicLayoutSettings";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Schematic Layout Settings";
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.frmSchematicLayoutSettings_KeyUp);
            this.grpLayout.ResumeLayout(false);
            this.grpLayout.PerformLayout();
            this.grpLabels.ResumeLayout(false);
            this.grpLabels.PerformLayout();
            this.grpSymbol.ResumeLayout(false);
            this.grpSymbol.PerformLayout();
            this.grpScale.ResumeLayout(false);
            this.grpScale.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }
	}
}
