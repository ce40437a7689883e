using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using Obvebex.HaTools;
using System.Windows.Forms;


namespace ZentaRio.HaMapSrv.Controls
 {
    public partial class conCommandCenter : UserControl
	{
		
		[DebuggerNonUserCode()]
		public conCommandCenter()
        {

            // This call is required by the Windows Form Designer.
            InitializeComponent();

		}

		// UserControl overrides dispose to clean up the component list.
		[DebuggerNonUserCode()]
        protected override void Dispose(bool Disposing)
        {
            if (Disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(Disposing);
		}

        // NOTE: The following procedure is required by the Windows Form Designer
        // It can be modified using the Windows Form Designer.  
        // Do not modify it using the code editor.
        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(conCommandCenter));
            this.Tree = new System.Windows.Forms.TreeView();
            this.imgTree = new System.Windows.Forms.ImageList(this.components);
            this.tBar = new System.Windows.Forms.ToolStrip();
            this.imgTbar = new System.Windows.Forms.ImageList(this.components);
            this.New = new System.Windows.Forms.ToolStripButton();
            this.Clone = new System.Windows.Forms.ToolStripButton();
            this.Edit = new System.Windows.Forms.ToolStripButton();
            this.Description = new System.Windows.Forms.ToolStripButton();
            this.Delete = new System.Windows.Forms.ToolStripButton();
            this._tBar_Button6 = new System.Windows.Forms.ToolStripSeparator();
            this.btnRefresh = new System.Windows.Forms.ToolStripButton();
            this.popOperation = new System.Windows.Forms.ToolStripMenuItem();
            this.popRun = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tBar.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // Tree
            // 
            this.Tree.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.Tree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Tree.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.Tree.HideSelection = false;
            this.Tree.ImageIndex = 0;
            this.Tree.ImageList = this.imgTree;
            this.Tree.Indent = 15;
            this.Tree.Location = new System.Drawing.Point(0, 0);
            this.Tree.Name = "Tree";
            this.Tree.SelectedImageIndex = 0;
            this.Tree.Size = new System.Drawing.Size(417, 448);
            this.Tree.TabIndex = 0;
            this.Tree.BeforeCollapse += new System.Windows.Forms.TreeViewCancelEventHandler(this.Tree_BeforeCollapse);
            this.Tree.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.Tree_BeforeExpand);
            this.Tree.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.Tree_NodeClick);
            this.Tree.DoubleClick += new System.EventHandler(this.Tree_DoubleClick);
            this.Tree.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Tree_MouseDown);
            // 
            // imgTree
            // 
            this.imgTree.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
            this.imgTree.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgTree.ImageStream")));
            this.imgTree.TransparentColor = System.Drawing.Color.Teal;
            this.imgTree.Images.SetKeyName(0, "Box");
            this.imgTree.Images.SetKeyName(1, "Box2");
            this.imgTree.Images.SetKeyName(2, "Tool");
            this.imgTree.Images.SetKeyName(3, "Break");
            // 
            // tBar
            // 
            this.tBar.AutoSize = false;
            this.tBar.ImageList = this.imgTbar;
            this.tBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.New,
            this.Clone,
            this.Edit,
            this.Description,
            this.Delete,
            this._tBar_Button6,
            this.btnRefresh});
            this.tBar.Location = new System.Drawing.Point(0, 0);
            this.tBar.Name = "tBar";
            this.tBar.Padding = new System.Windows.Forms.Padding(0);
            this.tBar.Size = new System.Drawing.Size(417, 22);
            this.tBar.TabIndex = 1;
            this.tBar.Visible = false;
            this.tBar.MouseEnter += new System.EventHandler(this.tBar_MouseEnter);
            // 
            // imgTbar
            // 
            this.imgTbar.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.imgTbar.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgTbar.ImageStream")));
            this.imgTbar.TransparentColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(128)))), ((int)(((byte)(128)))));
            this.imgTbar.Images.SetKeyName(0, "");
            this.imgTbar.Images.SetKeyName(1, "");
            this.imgTbar.Images.SetKeyName(2, "");
            this.imgTbar.Images.SetKeyName(3, "");
            this.imgTbar.Images.SetKeyName(4, "");
            this.imgTbar.Images.SetKeyName(5, "");
            // 
            // New
            // 
            this.New.AutoSize = false;
            this.New.ImageIndex = 0;
            this.New.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.New.Name = "New";
            this.New.Size = new System.Drawing.Size(29, 27);
            this.New.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.New.ToolTipText = "New";
            this.New.Click += new System.EventHandler(this.tBar_ButtonClick);
            // 
            // Clone
            // 
            this.Clone.AutoSize = false;
            this.Clone.ImageIndex = 1;
            this.Clone.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.Clone.Name = "Clone";
            this.Clone.Size = new System.Drawing.Size(29, 27);
            this.Clone.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.Clone.ToolTipText = "Clone";
            this.Clone.Click += new System.EventHandler(this.tBar_ButtonClick);
            // 
            // Edit
            // 
            this.Edit.AutoSize = false;
            this.Edit.ImageIndex = 2;
            this.Edit.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.Edit.Name = "Edit";
            this.Edit.Size = new System.Drawing.Size(29, 27);
            this.Edit.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.Edit.ToolTipText = "Edit";
            this.Edit.Click += new System.EventHandler(this.tBar_ButtonClick);
            // 
            // Description
            // 
            this.Description.AutoSize = false;
            this.Description.ImageIndex = 3;
            this.Description.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.Description.Name = "Description";
            this.Description.Size = new System.Drawing.Size(29, 27);
            this.Description.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.Description.ToolTipText = "Description";
            this.Description.Click += new System.EventHandler(this.tBar_ButtonClick);
            // 
            // Delete
            // 
            this.Delete.AutoSize = false;
            this.Delete.ImageIndex = 4;
            this.Delete.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.Delete.Name = "Delete";
            this.Delete.Size = new System.Drawing.Size(29, 27);
            this.Delete.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.Delete.ToolTipText = "Delete";
            this.Delete.Click += new System.EventHandler(this.tBar_ButtonClick);
            // 
            // _tBar_Button6
            // 
            this._tBar_Button6.AutoSize = false;
            this._tBar_Button6.Name = "_tBar_Button6";
            this._tBar_Button6.Size = new System.Drawing.Size(29, 27);
            this._tBar_Button6.Click += new System.EventHandler(this.tBar_ButtonClick);
            // 
            // btnRefresh
            // 
            this.btnRefresh.AutoSize = false;
            this.btnRefresh.ImageIndex = 5;
            this.btnRefresh.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Size = new System.Drawing.Size(29, 27);
            this.btnRefresh.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnRefresh.ToolTipText = "Refresh";
            this.btnRefresh.Click += new System.EventHandler(this.tBar_ButtonClick);
            // 
            // popOperation
            // 
            this.popOperation.Name = "popOperation";
            this.popOperation.Size = new System.Drawing.Size(32, 19);
            this.popOperation.Text = "Operation";
            // 
            // popRun
            // 
            this.popRun.Name = "popRun";
            this.popRun.Size = new System.Drawing.Size(148, 48);
            this.popRun.Text = "&Run";
            this.popRun.Click += new System.EventHandler(this.popRun_Click);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.ImageScalingSize = new System.Drawing.Size(40, 40);
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.popRun});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(149, 52);
            // 
            // conCommandCenter
            // 
            this.Controls.Add(this.Tree);
            this.Controls.Add(this.tBar);
            this.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.Name = "conCommandCenter";
            this.Size = new System.Drawing.Size(417, 448);
            this.Resize += new System.EventHandler(this.conOperation_Resize);
            this.tBar.ResumeLayout(false);
            this.tBar.PerformLayout();
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
