#pragma warning disable CA1416
namespace NorvaTix.HaUDFSrv
{
	partial class frmUDFRunManager : System.Windows.Forms.Form
	{

		//Form overrides dispose to clean up the component list.
		[System.Diagnostics.DebuggerNonUserCode]
		protected override void Dispose(bool Disposing)
		{
			if (Disposing)
			{
				if (!(components == null))
				{
					components.Dispose();
				}
			}
			base.Dispose(Disposing);
		}

		//NOTE: The following procedure is required by the Windows Form Designer
		//It can be modified using the Windows Form Designer.
		//Do not modify it using the code editor.
		[System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent()
		{
            components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmUDFRunManager));
            ToolTip1 = new System.Windows.Forms.ToolTip(components);
            Frame2 = new System.Windows.Forms.GroupBox();
            cmdUp = new System.Windows.Forms.Button();
            cmdDown = new System.Windows.Forms.Button();
            lstView = new System.Windows.Forms.ListView();
            frmZone = new System.Windows.Forms.GroupBox();
            txtMaxValPressure = new System.Windows.Forms.TextBox();
            label16 = new System.Windows.Forms.Label();
            txtMaxAllowedValocity = new System.Windows.Forms.TextBox();
            label15 = new System.Windows.Forms.Label();
            cmdReset = new System.Windows.Forms.Button();
            txtMinShearStress = new System.Windows.Forms.TextBox();
            cmdAddValve = new System.Windows.Forms.Button();
            txtZoneValves = new System.Windows.Forms.TextBox();
            cmdHighlight = new System.Windows.Forms.Button();
            picHighlightColor = new System.Windows.Forms.PictureBox();
            cmdSelSet = new System.Windows.Forms.Button();
            cmbSelSet = new System.Windows.Forms.ComboBox();
            txtMinValPressure = new System.Windows.Forms.TextBox();
            Command1 = new System.Windows.Forms.Button();
            txtLocation = new System.Windows.Forms.TextBox();
            txtDate = new System.Windows.Forms.TextBox();
            txtTime = new System.Windows.Forms.TextBox();
            txtMinAllowedFlow = new System.Windows.Forms.TextBox();
            txtMinAllowedValocity = new System.Windows.Forms.TextBox();
            txtMaxAllowedVolume = new System.Windows.Forms.TextBox();
            txtMaxAllowedLength = new System.Windows.Forms.TextBox();
            txtMinResPressure = new System.Windows.Forms.TextBox();
            Combo1 = new System.Windows.Forms.ComboBox();
            Label14 = new System.Windows.Forms.Label();
            Label13 = new System.Windows.Forms.Label();
            Label12 = new System.Windows.Forms.Label();
            Label11 = new System.Windows.Forms.Label();
            Label10 = new System.Windows.Forms.Label();
            Label9 = new System.Windows.Forms.Label();
            Label2 = new System.Windows.Forms.Label();
            Label1 = new System.Windows.Forms.Label();
            Label3 = new System.Windows.Forms.Label();
            Label4 = new System.Windows.Forms.Label();
            Label5 = new System.Windows.Forms.Label();
            Label6 = new System.Windows.Forms.Label();
            Label7 = new System.Windows.Forms.Label();
            Label8 = new System.Windows.Forms.Label();
            tBar = new System.Windows.Forms.ToolStrip();
            imgNetwork = new System.Windows.Forms.ImageList(components);
            _tBar_Button1 = new System.Windows.Forms.ToolStripButton();
            toolStripButton1 = new System.Windows.Forms.ToolStripButton();
            toolStripButton2 = new System.Windows.Forms.ToolStripButton();
            toolStripButton3 = new System.Windows.Forms.ToolStripButton();
            _tBar_Button2 = new System.Windows.Forms.ToolStripButton();
            _tBar_Button3 = new System.Windows.Forms.ToolStripButton();
            _tBar_Button4 = new System.Windows.Forms.ToolStripButton();
            _tBar_Button5 = new System.Windows.Forms.ToolStripButton();
            _tBar_Button6 = new System.Windows.Forms.ToolStripSeparator();
            _tBar_Button7 = new System.Windows.Forms.ToolStripButton();
            _tBar_Button8 = new System.Windows.Forms.ToolStripButton();
            cmmDlgOpen = new System.Windows.Forms.OpenFileDialog();
            cmmDlgSave = new System.Windows.Forms.SaveFileDialog();
            cmmDlgFont = new System.Windows.Forms.FontDialog();
            cmmDlgColor = new System.Windows.Forms.ColorDialog();
            cmmDlgPrint = new System.Windows.Forms.PrintDialog();
            Frame2.SuspendLayout();
            frmZone.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)picHighlightColor).BeginInit();
            tBar.SuspendLayout();
            SuspendLayout();
            // 
            // Frame2
            // 
            Frame2.BackColor = System.Drawing.SystemColors.Control;
            Frame2.Controls.Add(cmdUp);
            Frame2.Controls.Add(cmdDown);
            Frame2.Controls.Add(lstView);
            Frame2.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(Frame2, "Frame2");
            Frame2.ForeColor = System.Drawing.SystemColors.ControlText;
            Frame2.Name = "Frame2";
            Frame2.TabStop = false;
            // 
            // cmdUp
            // 
            cmdUp.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(cmdUp, "cmdUp");
            cmdUp.ForeColor = System.Drawing.SystemColors.ControlText;
            cmdUp.Name = "cmdUp";
            cmdUp.UseVisualStyleBackColor = false;
            cmdUp.Click += new System.EventHandler(cmdUp_Click);
            // 
            // cmdDown
            // 
            cmdDown.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(cmdDown, "cmdDown");
            cmdDown.ForeColor = System.Drawing.SystemColors.ControlText;
            cmdDown.Name = "cmdDown";
            cmdDown.UseVisualStyleBackColor = false;
            cmdDown.Click += new System.EventHandler(cmdDown_Click);
            // 
            // lstView
            // 
            lstView.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(lstView, "lstView");
            lstView.ForeColor = System.Drawing.SystemColors.WindowText;
            lstView.FullRowSelect = true;
            lstView.Name = "lstView";
            lstView.UseCompatibleStateImageBehavior = false;
            lstView.View = System.Windows.Forms.View.Details;
            lstView.SelectedIndexChanged += new System.EventHandler(lstView_DoubleClick);
            lstView.DoubleClick += new System.EventHandler(lstView_DoubleClick);
            // 
            // frmZone
            // 
            frmZone.BackColor = System.Drawing.SystemColors.Control;
            frmZone.Controls.Add(txtMaxValPressure);
            frmZone.Controls.Add(label16);
            frmZone.Controls.Add(txtMaxAllowedValocity);
            frmZone.Controls.Add(label15);
            frmZone.Controls.Add(cmdReset);
            frmZone.Controls.Add(txtMinShearStress);
            frmZone.Controls.Add(cmdAddValve);
            frmZone.Controls.Add(txtZoneValves);
            frmZone.Controls.Add(cmdHighlight);
            frmZone.Controls.Add(picHighlightColor);
            frmZone.Controls.Add(cmdSelSet);
            frmZone.Controls.Add(cmbSelSet);
            frmZone.Controls.Add(txtMinValPressure);
            frmZone.Controls.Add(Command1);
            frmZone.Controls.Add(txtLocation);
            frmZone.Controls.Add(txtDate);
            frmZone.Controls.Add(txtTime);
            frmZone.Controls.Add(txtMinAllowedFlow);
            frmZone.Controls.Add(txtMinAllowedValocity);
            frmZone.Controls.Add(txtMaxAllowedVolume);
            frmZone.Controls.Add(txtMaxAllowedLength);
            frmZone.Controls.Add(txtMinResPressure);
            frmZone.Controls.Add(Combo1);
            frmZone.Controls.Add(Label14);
            frmZone.Controls.Add(Label13);
            frmZone.Controls.Add(Label12);
            frmZone.Controls.Add(Label11);
            frmZone.Controls.Add(Label10);
            frmZone.Controls.Add(Label9);
            frmZone.Controls.Add(Label2);
            frmZone.Controls.Add(Label1);
            frmZone.Controls.Add(Label3);
            frmZone.Controls.Add(Label4);
            frmZone.Controls.Add(Label5);
            frmZone.Controls.Add(Label6);
            frmZone.Controls.Add(Label7);
            frmZone.Controls.Add(Label8);
            frmZone.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(frmZone, "frmZone");
            frmZone.ForeColor = System.Drawing.SystemColors.ControlText;
            frmZone.Name = "frmZone";
            frmZone.TabStop = false;
            // 
            // txtMaxValPressure
            // 
            txtMaxValPressure.AcceptsReturn = true;
            txtMaxValPressure.BackColor = System.Drawing.SystemColors.Window;
            txtMaxValPressure.Cursor = System.Windows.Forms.Cursors.IBeam;
            resources.ApplyResources(txtMaxValPressure, "txtMaxValPressure");
            txtMaxValPressure.ForeColor = System.Drawing.SystemColors.WindowText;
            txtMaxValPressure.Name = "txtMaxValPressure";
            // 
            // label16
            // 
            label16.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(label16, "label16");
            label16.ForeColor = System.Drawing.SystemColors.ControlText;
            label16.Name = "label16";
            // 
            // txtMaxAllowedValocity
            // 
            txtMaxAllowedValocity.AcceptsReturn = true;
            txtMaxAllowedValocity.BackColor = System.Drawing.SystemColors.Window;
            txtMaxAllowedValocity.Cursor = System.Windows.Forms.Cursors.IBeam;
            resources.ApplyResources(txtMaxAllowedValocity, "txtMaxAllowedValocity");
            txtMaxAllowedValocity.ForeColor = System.Drawing.SystemColors.WindowText;
            txtMaxAllowedValocity.Name = "txtMaxAllowedValocity";
            // 
            // label15
            // 
            label15.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(label15, "label15");
            label15.ForeColor = System.Drawing.SystemColors.ControlText;
            label15.Name = "label15";
            // 
            // cmdReset
            // 
            resources.ApplyResources(cmdReset, "cmdReset");
            cmdReset.Name = "cmdReset";
            cmdReset.UseVisualStyleBackColor = true;
            cmdReset.Click += new System.EventHandler(cmdResetMap_Click);
            // 
            // txtMinShearStress
            // 
            txtMinShearStress.AcceptsReturn = true;
            txtMinShearStress.BackColor = System.Drawing.SystemColors.Window;
            txtMinShearStress.Cursor = System.Windows.Forms.Cursors.IBeam;
            resources.ApplyResources(txtMinShearStress, "txtMinShearStress");
            txtMinShearStress.ForeColor = System.Drawing.SystemColors.WindowText;
            txtMinShearStress.Name = "txtMinShearStress";
            // 
            // cmdAddValve
            // 
            cmdAddValve.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(cmdAddValve, "cmdAddValve");
            cmdAddValve.ForeColor = System.Drawing.SystemColors.ControlText;
            cmdAddValve.Name = "cmdAddValve";
            cmdAddValve.UseVisualStyleBackColor = false;
            cmdAddValve.Click += new System.EventHandler(cmdAddValve_Click);
            // 
            // txtZoneValves
            // 
            txtZoneValves.AcceptsReturn = true;
            txtZoneValves.BackColor = System.Drawing.SystemColors.Window;
            txtZoneValves.Cursor = System.Windows.Forms.Cursors.IBeam;
            resources.ApplyResources(txtZoneValves, "txtZoneValves");
            txtZoneValves.ForeColor = System.Drawing.SystemColors.WindowText;
            txtZoneValves.Name = "txtZoneValves";
            // 
            // cmdHighlight
            // 
            cmdHighlight.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(cmdHighlight, "cmdHighlight");
            cmdHighlight.ForeColor = System.Drawing.SystemColors.ControlText;
            cmdHighlight.Name = "cmdHighlight";
            cmdHighlight.UseVisualStyleBackColor = false;
            cmdHighlight.Click += new System.EventHandler(cmdHighlight_Click);
            // 
            // picHighlightColor
            // 
            picHighlightColor.BackColor = System.Drawing.Color.FromArgb(255, 192, 128);
            picHighlightColor.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(picHighlightColor, "picHighlightColor");
            picHighlightColor.ForeColor = System.Drawing.SystemColors.ControlText;
            picHighlightColor.Name = "picHighlightColor";
            picHighlightColor.TabStop = false;
            picHighlightColor.Click += new System.EventHandler(picHighlightColor_Click);
            // 
            // cmdSelSet
            // 
            cmdSelSet.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(cmdSelSet, "cmdSelSet");
            cmdSelSet.ForeColor = System.Drawing.SystemColors.ControlText;
            cmdSelSet.Name = "cmdSelSet";
            cmdSelSet.UseVisualStyleBackColor = false;
            cmdSelSet.Click += new System.EventHandler(cmdSelSet_Click);
            // 
            // cmbSelSet
            // 
            cmbSelSet.BackColor = System.Drawing.SystemColors.Window;
            cmbSelSet.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(cmbSelSet, "cmbSelSet");
            cmbSelSet.ForeColor = System.Drawing.SystemColors.WindowText;
            cmbSelSet.Name = "cmbSelSet";
            // 
            // txtMinValPressure
            // 
            txtMinValPressure.AcceptsReturn = true;
            txtMinValPressure.BackColor = System.Drawing.SystemColors.Window;
            txtMinValPressure.Cursor = System.Windows.Forms.Cursors.IBeam;
            resources.ApplyResources(txtMinValPressure, "txtMinValPressure");
            txtMinValPressure.ForeColor = System.Drawing.SystemColors.WindowText;
            txtMinValPressure.Name = "txtMinValPressure";
            // 
            // Command1
            // 
            Command1.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(Command1, "Command1");
            Command1.ForeColor = System.Drawing.SystemColors.ControlText;
            Command1.Name = "Command1";
            Command1.UseVisualStyleBackColor = false;
            // 
            // txtLocation
            // 
            txtLocation.AcceptsReturn = true;
            txtLocation.BackColor = System.Drawing.SystemColors.Window;
            txtLocation.Cursor = System.Windows.Forms.Cursors.IBeam;
            resources.ApplyResources(txtLocation, "txtLocation");
            txtLocation.ForeColor = System.Drawing.SystemColors.WindowText;
            txtLocation.Name = "txtLocation";
            // 
            // txtDate
            // 
            txtDate.AcceptsReturn = true;
            txtDate.BackColor = System.Drawing.SystemColors.Window;
            txtDate.Cursor = System.Windows.Forms.Cursors.IBeam;
            resources.ApplyResources(txtDate, "txtDate");
            txtDate.ForeColor = System.Drawing.SystemColors.WindowText;
            txtDate.Name = "txtDate";
            // 
            // txtTime
            // 
            txtTime.AcceptsReturn = true;
            txtTime.BackColor = System.Drawing.SystemColors.Window;
            txtTime.Cursor = System.Windows.Forms.Cursors.IBeam;
            resources.ApplyResources(txtTime, "txtTime");
            txtTime.ForeColor = System.Drawing.SystemColors.WindowText;
            txtTime.Name = "txtTime";
            // 
            // txtMinAllowedFlow
            // 
            txtMinAllowedFlow.AcceptsReturn = true;
            txtMinAllowedFlow.BackColor = System.Drawing.SystemColors.Window;
            txtMinAllowedFlow.Cursor = System.Windows.Forms.Cursors.IBeam;
            resources.ApplyResources(txtMinAllowedFlow, "txtMinAllowedFlow");
            txtMinAllowedFlow.ForeColor = System.Drawing.SystemColors.WindowText;
            txtMinAllowedFlow.Name = "txtMinAllowedFlow";
            // 
            // txtMinAllowedValocity
            // 
            txtMinAllowedValocity.AcceptsReturn = true;
            txtMinAllowedValocity.BackColor = System.Drawing.SystemColors.Window;
            txtMinAllowedValocity.Cursor = System.Windows.Forms.Cursors.IBeam;
            resources.ApplyResources(txtMinAllowedValocity, "txtMinAllowedValocity");
            txtMinAllowedValocity.ForeColor = System.Drawing.SystemColors.WindowText;
            txtMinAllowedValocity.Name = "txtMinAllowedValocity";
            // 
            // txtMaxAllowedVolume
            // 
            txtMaxAllowedVolume.AcceptsReturn = true;
            txtMaxAllowedVolume.BackColor = System.Drawing.SystemColors.Window;
            txtMaxAllowedVolume.Cursor = System.Windows.Forms.Cursors.IBeam;
            resources.ApplyResources(txtMaxAllowedVolume, "txtMaxAllowedVolume");
            txtMaxAllowedVolume.ForeColor = System.Drawing.SystemColors.WindowText;
            txtMaxAllowedVolume.Name = "txtMaxAllowedVolume";
            // 
            // txtMaxAllowedLength
            // 
            txtMaxAllowedLength.AcceptsReturn = true;
            txtMaxAllowedLength.BackColor = System.Drawing.SystemColors.Window;
            txtMaxAllowedLength.Cursor = System.Windows.Forms.Cursors.IBeam;
            resources.ApplyResources(txtMaxAllowedLength, "txtMaxAllowedLength");
            txtMaxAllowedLength.ForeColor = System.Drawing.SystemColors.WindowText;
            txtMaxAllowedLength.Name = "txtMaxAllowedLength";
            // 
            // txtMinResPressure
            // 
            txtMinResPressure.AcceptsReturn = true;
            txtMinResPressure.BackColor = System.Drawing.SystemColors.Window;
            txtMinResPressure.Cursor = System.Windows.Forms.Cursors.IBeam;
            resources.ApplyResources(txtMinResPressure, "txtMinResPressure");
            txtMinResPressure.ForeColor = System.Drawing.SystemColors.WindowText;
            txtMinResPressure.Name = "txtMinResPressure";
            // 
            // Combo1
            // 
            Combo1.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(Combo1, "Combo1");
            Combo1.ForeColor = System.Drawing.SystemColors.WindowText;
            Combo1.Name = "Combo1";
            // 
            // Label14
            // 
            Label14.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(Label14, "Label14");
            Label14.ForeColor = System.Drawing.SystemColors.ControlText;
            Label14.Name = "Label14";
            // 
            // Label13
            // 
            Label13.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(Label13, "Label13");
            Label13.ForeColor = System.Drawing.SystemColors.ControlText;
            Label13.Name = "Label13";
            // 
            // Label12
            // 
            Label12.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(Label12, "Label12");
            Label12.ForeColor = System.Drawing.SystemColors.ControlText;
            Label12.Name = "Label12";
            // 
            // Label11
            // 
            Label11.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(Label11, "Label11");
            Label11.ForeColor = System.Drawing.SystemColors.ControlText;
            Label11.Name = "Label11";
            // 
            // Label10
            // 
            Label10.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(Label10, "Label10");
            Label10.ForeColor = System.Drawing.SystemColors.ControlText;
            Label10.Name = "Label10";
            // 
            // Label9
            // 
            Label9.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(Label9, "Label9");
            Label9.ForeColor = System.Drawing.SystemColors.ControlText;
            Label9.Name = "Label9";
            // 
            // Label2
            // 
            Label2.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(Label2, "Label2");
            Label2.ForeColor = System.Drawing.SystemColors.ControlText;
            Label2.Name = "Label2";
            // 
            // Label1
            // 
            Label1.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(Label1, "Label1");
            Label1.ForeColor = System.Drawing.SystemColors.ControlText;
            Label1.Name = "Label1";
            // 
            // Label3
            // 
            Label3.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(Label3, "Label3");
            Label3.ForeColor = System.Drawing.SystemColors.ControlText;
            Label3.Name = "Label3";
            // 
            // Label4
            // 
            Label4.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(Label4, "Label4");
            Label4.ForeColor = System.Drawing.SystemColors.ControlText;
            Label4.Name = "Label4";
            // 
            // Label5
            // 
            Label5.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(Label5, "Label5");
            Label5.ForeColor = System.Drawing.SystemColors.ControlText;
            Label5.Name = "Label5";
            // 
            // Label6
            // 
            Label6.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(Label6, "Label6");
            Label6.ForeColor = System.Drawing.SystemColors.ControlText;
            Label6.Name = "Label6";
            // 
            // Label7
            // 
            Label7.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(Label7, "Label7");
            Label7.ForeColor = System.Drawing.SystemColors.ControlText;
            Label7.Name = "Label7";
            // 
            // Label8
            // 
            Label8.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(Label8, "Label8");
            Label8.ForeColor = System.Drawing.SystemColors.ControlText;
            Label8.Name = "Label8";
            // 
            // tBar
            // 
            tBar.CanOverflow = false;
            tBar.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            tBar.ImageList = imgNetwork;
            tBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            _tBar_Button1,
            toolStripButton1,
            toolStripButton2,
            toolStripButton3,
            _tBar_Button2,
            _tBar_Button3,
            _tBar_Button4,
            _tBar_Button5,
            _tBar_Button6,
            _tBar_Button7,
            _tBar_Button8});
            resources.ApplyResources(tBar, "tBar");
            tBar.Name = "tBar";
            // 
            // imgNetwork
            // 
            imgNetwork.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
            imgNetwork.ImageStream = (System.Windows.Forms.ImageListStreamer)resources.GetObject("imgNetwork.ImageStream");
            imgNetwork.TransparentColor = System.Drawing.Color.FromArgb(0, 128, 128);
            imgNetwork.Images.SetKeyName(0, "");
            imgNetwork.Images.SetKeyName(1, "");
            imgNetwork.Images.SetKeyName(2, "");
            imgNetwork.Images.SetKeyName(3, "");
            imgNetwork.Images.SetKeyName(4, "");
            imgNetwork.Images.SetKeyName(5, "");
            imgNetwork.Images.SetKeyName(6, "");
            imgNetwork.Images.SetKeyName(7, "");
            imgNetwork.Images.SetKeyName(8, "Insert.bmp");
            // 
            // _tBar_Button1
            // 
            resources.ApplyResources(_tBar_Button1, "_tBar_Button1");
            _tBar_Button1.Name = "_tBar_Button1";
            _tBar_Button1.Padding = new System.Windows.Forms.Padding(8);
            _tBar_Button1.Tag = "New";
            _tBar_Button1.Click += new System.EventHandler(tBar_ButtonClick);
            // 
            // toolStripButton1
            // 
            toolStripButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(toolStripButton1, "toolStripButton1");
            toolStripButton1.Name = "toolStripButton1";
            toolStripButton1.Padding = new System.Windows.Forms.Padding(8);
            toolStripButton1.Tag = "Insert";
            toolStripButton1.Click += new System.EventHandler(tBar_ButtonClick);
            // 
            // toolStripButton2
            // 
            toolStripButton2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(toolStripButton2, "toolStripButton2");
            toolStripButton2.Name = "toolStripButton2";
            toolStripButton2.Padding = new System.Windows.Forms.Padding(8);
            toolStripButton2.Tag = "AutoCreate";
            toolStripButton2.Click += new System.EventHandler(tBar_ButtonClick);
            // 
            // toolStripButton3
            // 
            toolStripButton3.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(toolStripButton3, "toolStripButton3");
            toolStripButton3.Name = "toolStripButton3";
            toolStripButton3.Padding = new System.Windows.Forms.Padding(8);
            toolStripButton3.Tag = "ChangeID";
            toolStripButton3.Click += new System.EventHandler(tBar_ButtonClick);
            // 
            // _tBar_Button2
            // 
            resources.ApplyResources(_tBar_Button2, "_tBar_Button2");
            _tBar_Button2.Name = "_tBar_Button2";
            _tBar_Button2.Padding = new System.Windows.Forms.Padding(8);
            _tBar_Button2.Tag = "Description";
            _tBar_Button2.Click += new System.EventHandler(tBar_ButtonClick);
            // 
            // _tBar_Button3
            // 
            resources.ApplyResources(_tBar_Button3, "_tBar_Button3");
            _tBar_Button3.Name = "_tBar_Button3";
            _tBar_Button3.Padding = new System.Windows.Forms.Padding(8);
            _tBar_Button3.Tag = "Delete";
            _tBar_Button3.Click += new System.EventHandler(tBar_ButtonClick);
            // 
            // _tBar_Button4
            // 
            resources.ApplyResources(_tBar_Button4, "_tBar_Button4");
            _tBar_Button4.Name = "_tBar_Button4";
            _tBar_Button4.Padding = new System.Windows.Forms.Padding(8);
            _tBar_Button4.Tag = "Save";
            _tBar_Button4.Click += new System.EventHandler(tBar_ButtonClick);
            // 
            // _tBar_Button5
            // 
            resources.ApplyResources(_tBar_Button5, "_tBar_Button5");
            _tBar_Button5.Name = "_tBar_Button5";
            _tBar_Button5.Padding = new System.Windows.Forms.Padding(8);
            _tBar_Button5.Tag = "SaveDefault";
            _tBar_Button5.Click += new System.EventHandler(tBar_ButtonClick);
            // 
            // _tBar_Button6
            // 
            _tBar_Button6.Name = "_tBar_Button6";
            resources.ApplyResources(_tBar_Button6, "_tBar_Button6");
            _tBar_Button6.Click += new System.EventHandler(tBar_ButtonClick);
            // 
            // _tBar_Button7
            // 
            resources.ApplyResources(_tBar_Button7, "_tBar_Button7");
            _tBar_Button7.Name = "_tBar_Button7";
            _tBar_Button7.Padding = new System.Windows.Forms.Padding(8);
            _tBar_Button7.Tag = "OK";
            _tBar_Button7.Click += new System.EventHandler(tBar_ButtonClick);
            // 
            // _tBar_Button8
            // 
            resources.ApplyResources(_tBar_Button8, "_tBar_Button8");
            _tBar_Button8.Name = "_tBar_Button8";
            _tBar_Button8.Padding = new System.Windows.Forms.Padding(8);
            _tBar_Button8.Tag = "Cancel";
            _tBar_Button8.Click += new System.EventHandler(tBar_ButtonClick);
            // 
            // frmUDFRunManager
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.SystemColors.Control;
            Controls.Add(tBar);
            Controls.Add(Frame2);
            Controls.Add(frmZone);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            KeyPreview = true;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "frmUDFRunManager";
            ShowInTaskbar = false;
            KeyUp += new System.Windows.Forms.KeyEventHandler(frmUDFRunManager_KeyUp);
            Frame2.ResumeLayout(false);
            frmZone.ResumeLayout(false);
            frmZone.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)picHighlightColor).EndInit();
            tBar.ResumeLayout(false);
            tBar.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
		}
		public System.Windows.Forms.ToolTip ToolTip1;
		public System.Windows.Forms.Button cmdUp;
		public System.Windows.Forms.Button cmdDown;
		public System.Windows.Forms.ListView lstView;
		public System.Windows.Forms.GroupBox Frame2;
		public System.Windows.Forms.TextBox txtMinShearStress;
		public System.Windows.Forms.Button cmdAddValve;
		public System.Windows.Forms.TextBox txtZoneValves;
		public System.Windows.Forms.Button cmdHighlight;
		public System.Windows.Forms.PictureBox picHighlightColor;
		public System.Windows.Forms.Button cmdSelSet;
		public System.Windows.Forms.ComboBox cmbSelSet;
		public System.Windows.Forms.TextBox txtMinValPressure;
		public System.Windows.Forms.Button Command1;
		public System.Windows.Forms.TextBox txtLocation;
		public System.Windows.Forms.TextBox txtDate;
		public System.Windows.Forms.TextBox txtTime;
		public System.Windows.Forms.TextBox txtMinAllowedFlow;
		public System.Windows.Forms.TextBox txtMinAllowedValocity;
		public System.Windows.Forms.TextBox txtMaxAllowedVolume;
		public System.Windows.Forms.TextBox txtMaxAllowedLength;
		public System.Windows.Forms.TextBox txtMinResPressure;
		public System.Windows.Forms.ComboBox Combo1;
		public System.Windows.Forms.Label Label14;
		public System.Windows.Forms.Label Label13;
		public System.Windows.Forms.Label Label12;
		public System.Windows.Forms.Label Label11;
		public System.Windows.Forms.Label Label10;
		public System.Windows.Forms.Label Label9;
		public System.Windows.Forms.Label Label2;
		public System.Windows.Forms.Label Label1;
		public System.Windows.Forms.Label Label3;
		public System.Windows.Forms.Label Label4;
		public System.Windows.Forms.Label Label5;
		public System.Windows.Forms.Label Label6;
		public System.Windows.Forms.Label Label7;
		public System.Windows.Forms.Label Label8;
		public System.Windows.Forms.GroupBox frmZone;
		public System.Windows.Forms.ToolStripButton _tBar_Button1;
		public System.Windows.Forms.ToolStripButton _tBar_Button2;
		public System.Windows.Forms.ToolStripButton _tBar_Button3;
		public System.Windows.Forms.ToolStripButton _tBar_Button4;
		public System.Windows.Forms.ToolStripButton _tBar_Button5;
		public System.Windows.Forms.ToolStripSeparator _tBar_Button6;
		public System.Windows.Forms.ToolStripButton _tBar_Button7;
		public System.Windows.Forms.ToolStripButton _tBar_Button8;
		public System.Windows.Forms.ToolStrip tBar;
		public System.Windows.Forms.ImageList imgNetwork;
		public System.Windows.Forms.OpenFileDialog cmmDlgOpen;
		public System.Windows.Forms.SaveFileDialog cmmDlgSave;
		public System.Windows.Forms.FontDialog cmmDlgFont;
		public System.Windows.Forms.ColorDialog cmmDlgColor;
		public System.Windows.Forms.PrintDialog cmmDlgPrint;
		private System.Windows.Forms.Button cmdReset;
		private System.Windows.Forms.ToolStripButton toolStripButton1;
		private System.Windows.Forms.ToolStripButton toolStripButton2;
		private System.Windows.Forms.ToolStripButton toolStripButton3;
		public System.Windows.Forms.TextBox txtMaxValPressure;
		public System.Windows.Forms.Label label16;
		public System.Windows.Forms.TextBox txtMaxAllowedValocity;
		public System.Windows.Forms.Label label15;
	}
}
#pragma warning restore CA1416
