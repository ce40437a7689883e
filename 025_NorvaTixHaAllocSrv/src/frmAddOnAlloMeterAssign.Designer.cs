using System;
using System.ComponentModel;
using System.Diagnostics;
using Microsoft.VisualBasic.CompilerServices;
namespace NorvaTix.HaAllocSrv
{
	[global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public partial class frmAddOnAlloMeterAssign : System.Windows.Forms.Form
	{

		private static frmAddOnAlloMeterAssign defaultInstance;

        static void defaultInstance_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
        {
            defaultInstance = null;
        }

		public static frmAddOnAlloMeterAssign Default
		{
			get
			{
				if (defaultInstance == null)
				{
					defaultInstance = new frmAddOnAlloMeterAssign();
                    defaultInstance.FormClosed += new System.Windows.Forms.FormClosedEventHandler(defaultInstance_FormClosed);
				}
				
				return defaultInstance;
			}
		}
		
		[DebuggerNonUserCode()]
		public frmAddOnAlloMeterAssign() : base()
		{
			InitializeComponent();
		}
		
		//Form overrides dispose to clean up the component list.
		[DebuggerNonUserCode()]
		protected override void Dispose(bool Disposing)
		{
			if (Disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(Disposing);
		}
		
		//Required by the Windows Form Designer
		private System.ComponentModel.IContainer components;
        public System.Windows.Forms.ToolTip ToolTip1;
		public System.Windows.Forms.CheckBox chkAutoRedraw;
		public System.Windows.Forms.Button cmdSetMap;
		public System.Windows.Forms.GroupBox Frame2;
		public System.Windows.Forms.Button cmdAssignPipe;
		public System.Windows.Forms.ComboBox cmbPipeFld;
		public System.Windows.Forms.Button cmdPipeSelMeter;
		public System.Windows.Forms.Button cmdSelectPipe;
		public System.Windows.Forms.Label lblPipeFld;
		public System.Windows.Forms.GroupBox Frame1;
		public System.Windows.Forms.Button cmdSelectJunction;
		public System.Windows.Forms.Button cmdJntSelMeter;
		public System.Windows.Forms.Button cmdAssignJnt;
		public System.Windows.Forms.ComboBox cmbJntFld;
		public System.Windows.Forms.Label lblJntFld;
		public System.Windows.Forms.Button cmdClose;
		public System.Windows.Forms.TextBox txtFileName;
		public System.Windows.Forms.Label Label3;
        //NOTE: The following procedure is required by the Windows Form Designer
		//It can be modified using the Windows Form Designer.  
		//Do not modify it using the code editor.
		[DebuggerStepThrough()]
		private void InitializeComponent()
		{
			components = new  System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAddOnAlloMeterAssign));
            this.ToolTip1 = new System.Windows.Forms.ToolTip(components);
            this.chkAutoRedraw = new System.Windows.Forms.CheckBox();
            this.cmdSetMap = new System.Windows.Forms.Button();
            this.Frame2 = new System.Windows.Forms.GroupBox();
            this.cmdAssignPipe = new System.Windows.Forms.Button();
            this.cmbPipeFld = new System.Windows.Forms.ComboBox();
            this.cmdPipeSelMeter = new System.Windows.Forms.Button();
            this.cmdSelectPipe = new System.Windows.Forms.Button();
            this.lblPipeFld = new System.Windows.Forms.Label();
            this.Frame1 = new System.Windows.Forms.GroupBox();
            this.cmdSelectJunction = new System.Windows.Forms.Button();
            this.cmdJntSelMeter = new System.Windows.Forms.Button();
            this.cmdAssignJnt = new System.Windows.Forms.Button();
            this.cmbJntFld = new System.Windows.Forms.ComboBox();
            this.lblJntFld = new System.Windows.Forms.Label();
            this.cmdClose = new System.Windows.Forms.Button();
            this.txtFileName = new System.Windows.Forms.TextBox();
            this.Label3 = new System.Windows.Forms.Label();
            this.Frame2.SuspendLayout();
            this.Frame1.SuspendLayout();
            this.SuspendLayout();
            // 
            // chkAutoRedraw
            // 
            this.chkAutoRedraw.BackColor = System.Drawing.SystemColors.Control;
            this.chkAutoRedraw.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.chkAutoRedraw, "chkAutoRedraw");
            this.chkAutoRedraw.ForeColor = System.Drawing.SystemColors.ControlText;
            this.chkAutoRedraw.Name = "chkAutoRedraw";
            this.chkAutoRedraw.UseVisualStyleBackColor = false;
            // 
            // cmdSetMap
            // 
            this.cmdSetMap.BackColor = System.Drawing.SystemColors.Control;
            this.cmdSetMap.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.cmdSetMap, "cmdSetMap");
            this.cmdSetMap.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdSetMap.Name = "cmdSetMap";
            this.cmdSetMap.UseVisualStyleBackColor = false;
            this.cmdSetMap.Click += new System.EventHandler(this.cmdSetMap_Click);
            // 
            // Frame2
            // 
            this.Frame2.BackColor = System.Drawing.SystemColors.Control;
            this.Frame2.Controls.Add(this.cmdAssignPipe);
            this.Frame2.Controls.Add(this.cmbPipeFld);
            this.Frame2.Controls.Add(this.cmdPipeSelMeter);
            this.Frame2.Controls.Add(this.cmdSelectPipe);
            this.Frame2.Controls.Add(this.lblPipeFld);
            this.Frame2.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(this.Frame2, "Frame2");
            this.Frame2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Frame2.Name = "Frame2";
            this.Frame2.TabStop = false;
            // 
            // cmdAssignPipe
            // 
            this.cmdAssignPipe.BackColor = System.Drawing.SystemColors.Control;
            this.cmdAssignPipe.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.cmdAssignPipe, "cmdAssignPipe");
            this.cmdAssignPipe.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdAssignPipe.Name = "cmdAssignPipe";
            this.cmdAssignPipe.UseVisualStyleBackColor = false;
            this.cmdAssignPipe.Click += new System.EventHandler(this.cmdAssignPipe_Click);
            // 
            // cmbPipeFld
            // 
            this.cmbPipeFld.BackColor = System.Drawing.SystemColors.Window;
            this.cmbPipeFld.Cursor = System.Windows.Forms.Cursors.Default;
            this.cmbPipeFld.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cmbPipeFld, "cmbPipeFld");
            this.cmbPipeFld.ForeColor = System.Drawing.SystemColors.WindowText;
            this.cmbPipeFld.Name = "cmbPipeFld";
            // 
            // cmdPipeSelMeter
            // 
            this.cmdPipeSelMeter.BackColor = System.Drawing.SystemColors.Control;
            this.cmdPipeSelMeter.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.cmdPipeSelMeter, "cmdPipeSelMeter");
            this.cmdPipeSelMeter.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdPipeSelMeter.Name = "cmdPipeSelMeter";
            this.cmdPipeSelMeter.UseVisualStyleBackColor = false;
            this.cmdPipeSelMeter.Click += new System.EventHandler(this.cmdPipeSelMeter_Click);
            // 
            // cmdSelectPipe
            // 
            this.cmdSelectPipe.BackColor = System.Drawing.SystemColors.Control;
            this.cmdSelectPipe.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.cmdSelectPipe, "cmdSelectPipe");
            this.cmdSelectPipe.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdSelectPipe.Name = "cmdSelectPipe";
            this.cmdSelectPipe.UseVisualStyleBackColor = false;
            this.cmdSelectPipe.Click += new System.EventHandler(this.cmdSelectPipe_Click);
            // 
            // lblPipeFld
            // 
            this.lblPipeFld.BackColor = System.Drawing.SystemColors.Control;
            this.lblPipeFld.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.lblPipeFld, "lblPipeFld");
            this.lblPipeFld.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblPipeFld.Name = "lblPipeFld";
            // 
            // Frame1
            // 
            this.Frame1.BackColor = System.Drawing.SystemColors.Control;
            this.Frame1.Controls.Add(this.cmdSelectJunction);
            this.Frame1.Controls.Add(this.cmdJntSelMeter);
            this.Frame1.Controls.Add(this.cmdAssignJnt);
            this.Frame1.Controls.Add(this.cmbJntFld);
            this.Frame1.Controls.Add(this.lblJntFld);
            this.Frame1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(this.Frame1, "Frame1");
            this.Frame1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Frame1.Name = "Frame1";
            this.Frame1.TabStop = false;
            // 
            // cmdSelectJunction
            // 
            this.cmdSelectJunction.BackColor = System.Drawing.SystemColors.Control;
            this.cmdSelectJunction.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.cmdSelectJunction, "cmdSelectJunction");
            this.cmdSelectJunction.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdSelectJunction.Name = "cmdSelectJunction";
            this.cmdSelectJunction.UseVisualStyleBackColor = false;
            this.cmdSelectJunction.Click += new System.EventHandler(this.cmdSelectJunction_Click);
            // 
            // cmdJntSelMeter
            // 
            this.cmdJntSelMeter.BackColor = System.Drawing.SystemColors.Control;
            this.cmdJntSelMeter.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.cmdJntSelMeter, "cmdJntSelMeter");
            this.cmdJntSelMeter.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdJntSelMeter.Name = "cmdJntSelMeter";
            this.cmdJntSelMeter.UseVisualStyleBackColor = false;
            this.cmdJntSelMeter.Click += new System.EventHandler(this.cmdJntSelMeter_Click);
            // 
            // cmdAssignJnt
            // 
            this.cmdAssignJnt.BackColor = System.Drawing.SystemColors.Control;
            this.cmdAssignJnt.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.cmdAssignJnt, "cmdAssignJnt");
            this.cmdAssignJnt.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdAssignJnt.Name = "cmdAssignJnt";
            this.cmdAssignJnt.UseVisualStyleBackColor = false;
            this.cmdAssignJnt.Click += new System.EventHandler(this.cmdAssignJnt_Click);
            // 
            // cmbJntFld
            // 
            this.cmbJntFld.BackColor = System.Drawing.SystemColors.Window;
            this.cmbJntFld.Cursor = System.Windows.Forms.Cursors.Default;
            this.cmbJntFld.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cmbJntFld, "cmbJntFld");
            this.cmbJntFld.ForeColor = System.Drawing.SystemColors.WindowText;
            this.cmbJntFld.Name = "cmbJntFld";
            // 
            // lblJntFld
            // 
            this.lblJntFld.BackColor = System.Drawing.SystemColors.Control;
            this.lblJntFld.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.lblJntFld, "lblJntFld");
            this.lblJntFld.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblJntFld.Name = "lblJntFld";
            // 
            // cmdClose
            // 
            this.cmdClose.BackColor = System.Drawing.SystemColors.Control;
            this.cmdClose.Cursor = System.Windows.Forms.Cursors.Default;
            this.cmdClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.cmdClose, "cmdClose");
            this.cmdClose.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdClose.Name = "cmdClose";
            this.cmdClose.UseVisualStyleBackColor = false;
            this.cmdClose.Click += new System.EventHandler(this.cmdClose_Click);
            // 
            // txtFileName
            // 
            this.txtFileName.AcceptsReturn = true;
            this.txtFileName.BackColor = System.Drawing.SystemColors.InactiveBorder;
            this.txtFileName.Cursor = System.Windows.Forms.Cursors.IBeam;
            resources.ApplyResources(this.txtFileName, "txtFileName");
            this.txtFileName.ForeColor = System.Drawing.SystemColors.WindowText;
            this.txtFileName.Name = "txtFileName";
            this.txtFileName.ReadOnly = true;
            // 
            // Label3
            // 
            this.Label3.BackColor = System.Drawing.SystemColors.Control;
            this.Label3.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.Label3, "Label3");
            this.Label3.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Label3.Name = "Label3";
            // 
            // frmAddOnAlloMeterAssign
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.CancelButton = this.cmdClose;
            this.Controls.Add(this.chkAutoRedraw);
            this.Controls.Add(this.cmdSetMap);
            this.Controls.Add(this.Frame2);
            this.Controls.Add(this.Frame1);
            this.Controls.Add(this.cmdClose);
            this.Controls.Add(this.txtFileName);
            this.Controls.Add(this.Label3);
            this.Cursor = System.Windows.Forms.Cursors.Default;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmAddOnAlloMeterAssign";
            this.ShowInTaskbar = false;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmAddOnAlloMeterAssign_FormClosed);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.frmAddOnAlloMeterAssign_KeyUp);
            this.Frame2.ResumeLayout(false);
            this.Frame1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
	}
}
