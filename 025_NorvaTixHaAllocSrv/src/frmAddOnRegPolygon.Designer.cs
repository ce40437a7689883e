using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace NorvaTix.HaAllocSrv
{
	public partial class frmAddOnRegPolygon
	{
		public ToolTip ToolTip1;
		public Button cmdClose;
		public Button cmdClearAll;
		public TextBox txtActivePolyLayer;
		public Button cmdActivate;
		public Button cmdAdd;
		public Button cmdDelete;
		public ListView lstView;
		public Label Label4;
		private IContainer components;

		protected override void Dispose(bool Disposing)
		{
			if (Disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(Disposing);
		}

		private void InitializeComponent()
		{
			this.components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(frmAddOnRegPolygon));
			this.ToolTip1 = new ToolTip(this.components);
			this.cmdClose = new Button();
			this.cmdClearAll = new Button();
			this.txtActivePolyLayer = new TextBox();
			this.cmdActivate = new Button();
			this.cmdAdd = new Button();
			this.cmdDelete = new Button();
			this.lstView = new ListView();
			this.Label4 = new Label();
			this.SuspendLayout();
			// 
			// cmdClose
			// 
			this.cmdClose.BackColor = SystemColors.Control;
			this.cmdClose.Cursor = Cursors.Default;
			this.cmdClose.DialogResult = DialogResult.Cancel;
			resources.ApplyResources(this.cmdClose, "cmdClose");
			this.cmdClose.ForeColor = SystemColors.ControlText;
			this.cmdClose.Name = "cmdClose";
			this.cmdClose.UseVisualStyleBackColor = false;
			this.cmdClose.Click += new System.EventHandler(this.cmdClose_Click);
			// 
			// cmdClearAll
			// 
			this.cmdClearAll.BackColor = SystemColors.Control;
			this.cmdClearAll.Cursor = Cursors.Default;
			resources.ApplyResources(this.cmdClearAll, "cmdClearAll");
			this.cmdClearAll.ForeColor = SystemColors.ControlText;
			this.cmdClearAll.Name = "cmdClearAll";
			this.cmdClearAll.UseVisualStyleBackColor = false;
			this.cmdClearAll.Click += new System.EventHandler(this.cmdClearAll_Click);
			// 
			// txtActivePolyLayer
			// 
			this.txtActivePolyLayer.AcceptsReturn = true;
			this.txtActivePolyLayer.BackColor = SystemColors.InactiveBorder;
			this.txtActivePolyLayer.Cursor = Cursors.IBeam;
			resources.ApplyResources(this.txtActivePolyLayer, "txtActivePolyLayer");
			this.txtActivePolyLayer.ForeColor = SystemColors.WindowText;
			this.txtActivePolyLayer.Name = "txtActivePolyLayer";
			this.txtActivePolyLayer.ReadOnly = true;
			this.txtActivePolyLayer.TabStop = false;
			// 
			// cmdActivate
			// 
			this.cmdActivate.BackColor = SystemColors.Control;
			this.cmdActivate.Cursor = Cursors.Default;
			resources.ApplyResources(this.cmdActivate, "cmdActivate");
			this.cmdActivate.ForeColor = SystemColors.ControlText;
			this.cmdActivate.Name = "cmdActivate";
			this.cmdActivate.UseVisualStyleBackColor = false;
			this.cmdActivate.Click += new System.EventHandler(this.cmdActivate_Click);
			// 
			// cmdAdd
			// 
			this.cmdAdd.BackColor = SystemColors.Control;
			this.cmdAdd.Cursor = Cursors.Default;
			resources.ApplyResources(this.cmdAdd, "cmdAdd");
			this.cmdAdd.ForeColor = SystemColors.ControlText;
			this.cmdAdd.Name = "cmdAdd";
			this.cmdAdd.UseVisualStyleBackColor = false;
			this.cmdAdd.Click += new System.EventHandler(this.cmdAdd_Click);
			// 
			// cmdDelete
			// 
			this.cmdDelete.BackColor = SystemColors.Control;
			this.cmdDelete.Cursor = Cursors.Default;
			resources.ApplyResources(this.cmdDelete, "cmdDelete");
			this.cmdDelete.ForeColor = SystemColors.ControlText;
			this.cmdDelete.Name = "cmdDelete";
			this.cmdDelete.UseVisualStyleBackColor = false;
			this.cmdDelete.Click += new System.EventHandler(this.cmdDelete_Click);
			// 
			// lstView
			// 
			this.lstView.BackColor = SystemColors.Window;
			resources.ApplyResources(this.lstView, "lstView");
			this.lstView.ForeColor = SystemColors.WindowText;
			this.lstView.FullRowSelect = true;
			this.lstView.HideSelection = false;
			this.lstView.Name = "lstView";
			this.lstView.UseCompatibleStateImageBehavior = false;
			this.lstView.View = View.Details;
			// 
			// Label4
			// 
			this.Label4.BackColor = SystemColors.Control;
			this.Label4.Cursor = Cursors.Default;
			resources.ApplyResources(this.Label4, "Label4");
			this.Label4.ForeColor = SystemColors.ControlText;
			this.Label4.Name = "Label4";
			// 
			// frmAddOnRegPolygon
			// 
			this.AcceptButton = this.cmdAdd;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = SystemColors.Control;
			this.CancelButton = this.cmdClose;
			this.Controls.Add(this.cmdClose);
			this.Controls.Add(this.cmdClearAll);
			this.Controls.Add(this.txtActivePolyLayer);
			this.Controls.Add(this.cmdActivate);
			this.Controls.Add(this.cmdAdd);
			this.Controls.Add(this.cmdDelete);
			this.Controls.Add(this.lstView);
			this.Controls.Add(this.Label4);
			this.Cursor = Cursors.Default;
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmAddOnRegPolygon";
			this.ShowInTaskbar = false;
			this.FormClosed += new FormClosedEventHandler(this.frmAddOnRegPolygon_FormClosed);
			this.KeyUp += new KeyEventHandler(this.frmAddOnRegPolygon_KeyUp);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
