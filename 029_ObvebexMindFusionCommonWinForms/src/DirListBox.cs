/*
 * Shows a directory path as a tree: the chain from the filesystem root down to the current Path,
 * with the current directory's immediate subdirectories under it, all expanded. Setting Path
 * rebuilds the tree through Populate and raises Change. Double-clicking a node sets Path to that
 * node's directory, so navigation runs through the same setter. A lazily built flat list of the
 * nodes, in depth-first order, backs DirListCount, DirListIndex and the DirList indexer. That list
 * is dropped whenever the tree is rebuilt or re-sorted, so the next read rebuilds it.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace Obvebex.MindFusion.Common.WinForms
{
    public class DirListBox : System.Windows.Forms.UserControl
    {
        private DirListProxy dirListProxy;
        /// <summary>
        /// Cached depth-first view of treeView's nodes; null means stale, and the next index-based
        /// read refills it.
        /// </summary>
        private List<System.Windows.Forms.TreeNode> flatList;
        private string path;
        /// <summary>
        /// Folder icons loaded from embedded PNG resources; they become ImageList entries 0
        /// (closed) and 1 (open), the indices that CreateNode and PopulateParents assign.
        /// </summary>
        private System.Drawing.Image closedFolderIcon;
        private System.Drawing.Image openFolderIcon;
        private System.Windows.Forms.TreeView treeView;

        public DirListBox()
        {
            this.InitializeComponent();
            // The starting directory is the process's current directory; this assignment already
            // fills the tree.
            this.Path = System.IO.Directory.GetCurrentDirectory();

            Assembly assembly = Assembly.GetExecutingAssembly();

            using (System.IO.Stream stream = assembly.GetManifestResourceStream("Obvebex.MindFusion.Common.WinForms.FolderClosed24.png"))
            {
                if (stream != null)
                    using (System.Drawing.Image image = System.Drawing.Image.FromStream(stream))
                        this.closedFolderIcon = new System.Drawing.Bitmap(image);
            }

            using (System.IO.Stream stream = assembly.GetManifestResourceStream("Obvebex.MindFusion.Common.WinForms.FolderOpen24.png"))
            {
                if (stream != null)
                    using (System.Drawing.Image image = System.Drawing.Image.FromStream(stream))
                        this.openFolderIcon = new System.Drawing.Bitmap(image);
            }

            // Order matters: the closed icon is added first so it gets index 0, and the open icon
            // gets index 1.
            this.treeView.ImageList = new System.Windows.Forms.ImageList();
            this.treeView.ImageList.Images.Add(this.closedFolderIcon);
            this.treeView.ImageList.Images.Add(this.openFolderIcon);
        }

        public string Path
        {
            get
            {
                return this.path;
            }
            set
            {
                // Normalizes the value so relative paths resolve against the current directory and
                // equivalent spellings compare equal; e.g. C:\work\..\work becomes C:\work and
                // does nothing if Path is already C:\work.
                string fullPath = System.IO.Path.GetFullPath(value);

                if (this.path != fullPath)
                {
                    this.path = fullPath;
                    this.Populate();

                    // Change fires only after the tree is rebuilt, and not at all when the
                    // normalized path equals the current one.
                    if (this.Change != null)
                        this.Change(this, System.EventArgs.Empty);
                }
            }
        }

        public bool Sorted
        {
            get
            {
                return this.treeView.Sorted;
            }
            set
            {
                this.treeView.Sorted = value;
                // Sorting reorders the nodes, so the cached flat order would no longer match the
                // tree.
                this.flatList = null;
            }
        }

        [Browsable(false)]
        public DirListProxy DirList
        {
            get
            {
                if (this.dirListProxy == null)
                    this.dirListProxy = new DirListProxy(this);

                return this.dirListProxy;
            }
        }

        [Browsable(false)]
        public int DirListCount
        {
            get
            {
                if (this.flatList == null)
                    this.flatList = DirListBox.ToList(this.treeView.Nodes);

                return this.flatList.Count;
            }
        }

        /// <summary>
        /// Position of the selected node in depth-first order, or -1 if nothing is selected;
        /// setting it selects the node at that position, and an index outside 0..DirListCount-1
        /// makes the list indexer throw.
        /// </summary>
        [Browsable(false)]
        public int DirListIndex
        {
            get
            {
                if (this.flatList == null)
                    this.flatList = DirListBox.ToList(this.treeView.Nodes);

                if (this.treeView.SelectedNode != null)
                    return this.flatList.IndexOf(this.treeView.SelectedNode);
                else
                    return -1;
            }
            set
            {
                if (this.flatList == null)
                    this.flatList = DirListBox.ToList(this.treeView.Nodes);

                this.treeView.SelectedNode = this.flatList[value];
            }
        }

        /// <summary>
        /// Returns the full path stored in the Tag of the node at the given flat position;
        /// DirListProxy reads entries through this.
        /// </summary>
        internal string GetListItem(int index)
        {
            if (this.flatList == null)
                this.flatList = DirListBox.ToList(this.treeView.Nodes);

            System.IO.DirectoryInfo dirInfo = DirInfo(this.flatList[index]);
            return dirInfo.FullName;
        }

        private static List<System.Windows.Forms.TreeNode> ToList(System.Windows.Forms.TreeNodeCollection nodes)
        {
            List<System.Windows.Forms.TreeNode> flatList = new List<System.Windows.Forms.TreeNode>();

            foreach (System.Windows.Forms.TreeNode treeNode in DirListBox.EnumNodes(nodes))
                flatList.Add(treeNode);

            return flatList;
        }

        /// <summary>
        /// Pre-order walk: each node is yielded before its children, recursively, so for Path
        /// C:\a\b with subfolders c and d the order is C:\, a, b, c, d.
        /// </summary>
        private static IEnumerable<System.Windows.Forms.TreeNode> EnumNodes(System.Windows.Forms.TreeNodeCollection nodes)
        {
            foreach (System.Windows.Forms.TreeNode node in nodes)
            {
                yield return node;

                foreach (System.Windows.Forms.TreeNode childNode in DirListBox.EnumNodes(node.Nodes))
                    yield return childNode;
            }
        }

        public bool FormattingEnabled { get; set; }

        public bool IntegralHeight { get; set; }

        public event System.EventHandler Change;

        /// <summary>
        /// The cache is cleared first so no index read can see nodes from the previous path. If the
        /// path does not exist, the tree stays empty and DirListIndex reports -1.
        /// </summary>
        private void Populate()
        {
            this.flatList = null;
            this.treeView.Nodes.Clear();

            if (System.IO.Directory.Exists(this.path))
            {
                System.IO.DirectoryInfo dirInfo = new System.IO.DirectoryInfo(this.path);
                System.Windows.Forms.TreeNode topNode = PopulateParents(dirInfo);
                this.PopulateChildren(dirInfo, topNode);
                // In the example above the selection is b, at flat index 2.
                this.treeView.SelectedNode = topNode;
            }

            // Expand glyphs are hidden in InitializeComponent, so everything is expanded to keep
            // every level visible.
            this.treeView.ExpandAll();
        }

        /// <summary>
        /// Builds the ancestor chain recursively: the parent's node is created and attached first,
        /// then this node is added under it, and the root directory (no Parent) becomes the single
        /// top-level node. Each node in the chain gets the open-folder icon; the returned node is
        /// the one for dirInfo itself.
        /// </summary>
        private System.Windows.Forms.TreeNode PopulateParents(System.IO.DirectoryInfo dirInfo)
        {
            System.Windows.Forms.TreeNode node = CreateNode(dirInfo);
            node.ImageIndex = 1;

            System.IO.DirectoryInfo parentInfo = dirInfo.Parent;

            if (parentInfo != null)
            {
                System.Windows.Forms.TreeNode parentNode = PopulateParents(parentInfo);
                parentNode.Nodes.Add(node);
            }
            else
            {
                this.treeView.Nodes.Add(node);
            }

            return node;
        }

        /// <summary>
        /// Adds only one level of subdirectories; these keep the closed icon from CreateNode and
        /// get no children until one of them becomes the Path.
        /// </summary>
        private void PopulateChildren(System.IO.DirectoryInfo dirInfo, System.Windows.Forms.TreeNode dirNode)
        {
            foreach (System.IO.DirectoryInfo childInfo in dirInfo.GetDirectories())
            {
                System.Windows.Forms.TreeNode childNode = CreateNode(childInfo);
                dirNode.Nodes.Add(childNode);
            }
        }

        private System.Windows.Forms.TreeNode CreateNode(System.IO.DirectoryInfo dirInfo)
        {
            System.Windows.Forms.TreeNode dirNode = new System.Windows.Forms.TreeNode();
            dirNode.Text = dirInfo.Name;
            // The DirectoryInfo in Tag is what DirInfo, GetListItem and the double-click handler
            // read back.
            dirNode.Tag = dirInfo;
            dirNode.ImageIndex = 0;

            return dirNode;
        }

        private System.IO.DirectoryInfo DirInfo(System.Windows.Forms.TreeNode node)
        {
            return (System.IO.DirectoryInfo)node.Tag;
        }

        /// <summary>
        /// Goes through the Path setter, so the tree is rebuilt around the clicked directory and
        /// Change is raised.
        /// </summary>
        private void OnNodeDoubleClick(object sender, System.Windows.Forms.TreeNodeMouseClickEventArgs e)
        {
            System.IO.DirectoryInfo dirInfo = this.DirInfo(e.Node);
            this.Path = dirInfo.FullName;
        }

        /// <summary>
        /// The appearance overrides forward the control's colors, font and background image to the
        /// inner tree, which fills the whole control.
        /// </summary>
        protected override void OnBackColorChanged(System.EventArgs e)
        {
            base.OnBackColorChanged(e);
            this.treeView.BackColor = this.BackColor;
        }

        protected override void OnForeColorChanged(System.EventArgs e)
        {
            base.OnForeColorChanged(e);
            this.treeView.ForeColor = this.ForeColor;
        }

        protected override void OnFontChanged(System.EventArgs e)
        {
            base.OnFontChanged(e);
            this.treeView.Font = this.Font;
        }

        protected override void OnBackgroundImageChanged(System.EventArgs e)
        {
            base.OnBackgroundImageChanged(e);
            this.treeView.BackgroundImage = this.BackgroundImage;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// The tree docks to fill the control and hides lines and expand glyphs, so it looks like
        /// an indented list; double-clicks are routed to OnNodeDoubleClick.
        /// </summary>
        private void InitializeComponent()
        {
            this.treeView = new System.Windows.Forms.TreeView();
            this.SuspendLayout();

            this.treeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeView.Location = new System.Drawing.Point(0, 0);
            this.treeView.Name = "treeView";
            this.treeView.ShowLines = false;
            this.treeView.ShowPlusMinus = false;
            this.treeView.ShowRootLines = false;
            this.treeView.Size = new System.Drawing.Size(256, 256);
            this.treeView.TabIndex = 0;
            this.treeView.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(OnNodeDoubleClick);

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(treeView);
            this.Name = "DirListBox";
            this.Size = new System.Drawing.Size(256, 256);

            this.ResumeLayout(false);
        }

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Lets callers read DirList[i] to get the full path of the i-th entry in flat order, e.g.
        /// DirList[2] is C:\a\b in the example above.
        /// </summary>
        public class DirListProxy
        {
            private readonly DirListBox dirList;

            public DirListProxy(DirListBox dirList)
            {
                this.dirList = dirList;
            }

            public string this[int index]
            {
                get
                {
                    return this.dirList.GetListItem(index);
                }
            }
        }
    }
}
