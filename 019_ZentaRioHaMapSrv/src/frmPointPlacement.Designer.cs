namespace ZentaRio.HaMapSrv
{
	[Microsoft.VisualBasic.CompilerServices.DesignerGenerated]
	public class frmPointPlacement : System.Windows.Forms.Form
	{
		public int m_nPointPlaceOption;
		public bool m_bOk;
		public System.Windows.Forms.ToolTip ToolTip1;
		public System.Windows.Forms.RadioButton optPlaceBottomRight;
		public System.Windows.Forms.RadioButton optPlaceBottom;
		public System.Windows.Forms.RadioButton optPlaceBottomLeft;
		public System.Windows.Forms.Button cmdOK;
		public System.Windows.Forms.Button cmdCancel;
		public System.Windows.Forms.RadioButton optPlaceCenterLeft;
		public System.Windows.Forms.RadioButton optPlaceCenterRight;
		public System.Windows.Forms.RadioButton optPlaceTopRight;
		public System.Windows.Forms.RadioButton optPlaceTop;
		public System.Windows.Forms.RadioButton optPlaceTopLeft;
		public System.Windows.Forms.Label lblPlace;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;


		public bool Init(short nPlaceOption)
		{
			System.Windows.Forms.RadioButton RadioButton = null;

			if (nPlaceOption < 0 || nPlaceOption > 7)
				nPlaceOption = 7; // Should never get here.

			switch (nPlaceOption)
			{
				case 0:
					RadioButton = optPlaceTopLeft;
					break;
				case 1:
					RadioButton = optPlaceTop;
					break;
				case 2:
					RadioButton = optPlaceTopRight;
					break;
				case 3:
					RadioButton = optPlaceCenterRight;
					break;
				case 4:
					RadioButton = optPlaceBottomRight;
					break;
				case 5:
					RadioButton = optPlaceBottom;
					break;
				case 6:
					RadioButton = optPlaceBottomLeft;
					break;
				case 7:
					RadioButton = optPlaceCenterLeft;
					break;
			}
			RadioButton.Checked = true;
			optPlace_CheckedChanged(RadioButton, new System.EventArgs());
			return true;
		}

		public void cmdCancel_Click(object eventSender, System.EventArgs eventArgs)
		{
			this.Close();
		}


		public void cmdOK_Click(object eventSender, System.EventArgs eventArgs)
		{

			m_bOk = true;
			this.Close();
		}


		public void optPlace_CheckedChanged(object eventSender, System.EventArgs eventArgs)
		{
			var RadioButton = (System.Windows.Forms.RadioButton)eventSender;
			if (RadioButton.Checked)
			{
				short nIndex = System.Convert.ToInt16(RadioButton.Tag);

				m_nPointPlaceOption = nIndex;
				switch (nIndex)
				{
					case 0:
						{
							lblPlace.Text = HaMapSrv.Properties.Resources.STR_PLACE_ON_TOP_LEFT;
							break;
						}
					case 1:
						{
							lblPlace.Text = HaMapSrv.Properties.Resources.STR_PLACE_ON_TOP_CENTER;
							break;
						}
					case 2:
						{
							lblPlace.Text = HaMapSrv.Properties.Resources.STR_PLACE_ON_TOP_RIGHT;
							break;
						}
					case 3:
						{
							lblPlace.Text = HaMapSrv.Properties.Resources.STR_PLACE_ON_CENTER_RIGHT;
							break;
						}
					case 4:
						{
							lblPlace.Text = HaMapSrv.Properties.Resources.STR_PLACE_ON_BOTTOM_RIGHT;
							break;
						}
					case 5:
						{
							lblPlace.Text = HaMapSrv.Properties.Resources.STR_PLACE_ON_BOTTOM_CENTER;
							break;
						}
					case 6:
						{
							lblPlace.Text = HaMapSrv.Properties.Resources.STR_PLACE_ON_BOTTOM_LEFT;
							break;
						}
					case 7:
						{
							lblPlace.Text = HaMapSrv.Properties.Resources.STR_PLACE_ON_CENTER_LEFT;
							break;
						}
				}
			}
		}

		[System.Diagnostics.DebuggerNonUserCode]
		public frmPointPlacement()
		{
			InitializeComponent();
		}

		[System.Diagnostics.DebuggerNonUserCode]
		protected override void Dispose(bool Disposing)
		{
			if (Disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(Disposing);
		}

		[System.Diagnostics.DebuggerStepThrough]
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmPointPlacement));
			this.ToolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.optPlaceBottomRight = new System.Windows.Forms.RadioButton();
			this.optPlaceBottom = new System.Windows.Forms.RadioButton();
			this.optPlaceBottomLeft = new System.Windows.Forms.RadioButton();
			this.cmdOK = new System.Windows.Forms.Button();
			this.cmdCancel = new System.Windows.Forms.Button();
			this.optPlaceCenterLeft = new System.Windows.Forms.RadioButton();
			this.optPlaceCenterRight = new System.Windows.Forms.RadioButton();
			this.optPlaceTopRight = new System.Windows.Forms.RadioButton();
			this.optPlaceTop = new System.Windows.Forms.RadioButton();
			this.optPlaceTopLeft = new System.Windows.Forms.RadioButton();
			this.lblPlace = new System.Windows.Forms.Label();
			this.SuspendLayout();
			//
			// optPlaceBottomRight
			//
			this.optPlaceBottomRight.BackColor = System.Drawing.SystemColors.Control;
			this.optPlaceBottomRight.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.optPlaceBottomRight, "optPlaceBottomRight");
			this.optPlaceBottomRight.Name = "optPlaceBottomRight";
			this.optPlaceBottomRight.TabStop = true;
			this.optPlaceBottomRight.Tag = 4;
			this.optPlaceBottomRight.UseVisualStyleBackColor = false;
			this.optPlaceBottomRight.CheckedChanged += new System.EventHandler(this.optPlace_CheckedChanged);
			//
			// optPlaceBottom
			//
			this.optPlaceBottom.BackColor = System.Drawing.SystemColors.Control;
			this.optPlaceBottom.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.optPlaceBottom, "optPlaceBottom");
			this.optPlaceBottom.Name = "optPlaceBottom";
			this.optPlaceBottom.Tag = 5;
			this.optPlaceBottom.UseVisualStyleBackColor = false;
			this.optPlaceBottom.CheckedChanged += new System.EventHandler(this.optPlace_CheckedChanged);
			//
			// optPlaceBottomLeft
			//
			this.optPlaceBottomLeft.BackColor = System.Drawing.SystemColors.Control;
			this.optPlaceBottomLeft.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.optPlaceBottomLeft, "optPlaceBottomLeft");
			this.optPlaceBottomLeft.Name = "optPlaceBottomLeft";
			this.optPlaceBottomLeft.TabStop = true;
			this.optPlaceBottomLeft.Tag = 6;
			this.optPlaceBottomLeft.UseVisualStyleBackColor = false;
			this.optPlaceBottomLeft.CheckedChanged += new System.EventHandler(this.optPlace_CheckedChanged);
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
			this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this.cmdCancel, "cmdCancel");
			this.cmdCancel.ForeColor = System.Drawing.SystemColors.ControlText;
			this.cmdCancel.Name = "cmdCancel";
			this.cmdCancel.UseVisualStyleBackColor = false;
			this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
			//
			// optPlaceCenterLeft
			//
			this.optPlaceCenterLeft.BackColor = System.Drawing.SystemColors.Control;
			this.optPlaceCenterLeft.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.optPlaceCenterLeft, "optPlaceCenterLeft");
			this.optPlaceCenterLeft.Name = "optPlaceCenterLeft";
			this.optPlaceCenterLeft.TabStop = true;
			this.optPlaceCenterLeft.Tag = 7;
			this.optPlaceCenterLeft.UseVisualStyleBackColor = false;
			this.optPlaceCenterLeft.CheckedChanged += new System.EventHandler(this.optPlace_CheckedChanged);
			//
			// optPlaceCenterRight
			//
			this.optPlaceCenterRight.BackColor = System.Drawing.SystemColors.Control;
			this.optPlaceCenterRight.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.optPlaceCenterRight, "optPlaceCenterRight");
			this.optPlaceCenterRight.Name = "optPlaceCenterRight";
			this.optPlaceCenterRight.TabStop = true;
			this.optPlaceCenterRight.Tag = 3;
			this.optPlaceCenterRight.UseVisualStyleBackColor = false;
			this.optPlaceCenterRight.CheckedChanged += new System.EventHandler(this.optPlace_CheckedChanged);
			//
			// optPlaceTopRight
			//
			this.optPlaceTopRight.BackColor = System.Drawing.SystemColors.Control;
			this.optPlaceTopRight.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.optPlaceTopRight, "optPlaceTopRight");
			this.optPlaceTopRight.Name = "optPlaceTopRight";
			this.optPlaceTopRight.TabStop = true;
			this.optPlaceTopRight.Tag = 2;
			this.optPlaceTopRight.UseVisualStyleBackColor = false;
			this.optPlaceTopRight.CheckedChanged += new System.EventHandler(this.optPlace_CheckedChanged);
			//
			// optPlaceTop
			//
			this.optPlaceTop.BackColor = System.Drawing.SystemColors.Control;
			this.optPlaceTop.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.optPlaceTop, "optPlaceTop");
			this.optPlaceTop.Name = "optPlaceTop";
			this.optPlaceTop.TabStop = true;
			this.optPlaceTop.Tag = 1;
			this.optPlaceTop.UseVisualStyleBackColor = false;
			this.optPlaceTop.CheckedChanged += new System.EventHandler(this.optPlace_CheckedChanged);
			//
			// optPlaceTopLeft
			//
			this.optPlaceTopLeft.BackColor = System.Drawing.SystemColors.Control;
			this.optPlaceTopLeft.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.optPlaceTopLeft, "optPlaceTopLeft");
			this.optPlaceTopLeft.Name = "optPlaceTopLeft";
			this.optPlaceTopLeft.TabStop = true;
			this.optPlaceTopLeft.Tag = 0;
			this.optPlaceTopLeft.UseVisualStyleBackColor = false;
			this.optPlaceTopLeft.CheckedChanged += new System.EventHandler(this.optPlace_CheckedChanged);
			//
			// lblPlace
			//
			this.lblPlace.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.lblPlace, "lblPlace");
			this.lblPlace.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblPlace.Name = "lblPlace";
			//
			// frmPointPlacement
			//
			this.AcceptButton = this.cmdOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.CancelButton = this.cmdCancel;
			this.Controls.Add(this.optPlaceBottomRight);
			this.Controls.Add(this.optPlaceBottom);
			this.Controls.Add(this.optPlaceBottomLeft);
			this.Controls.Add(this.cmdOK);
			this.Controls.Add(this.cmdCancel);
			this.Controls.Add(this.optPlaceCenterLeft);
			this.Controls.Add(this.optPlaceCenterRight);
			this.Controls.Add(this.optPlaceTopRight);
			this.Controls.Add(this.optPlaceTop);
			this.Controls.Add(this.optPlaceTopLeft);
			this.Controls.Add(this.lblPlace);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmPointPlacement";
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
		}
	}
}
