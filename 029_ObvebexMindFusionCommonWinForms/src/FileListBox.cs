/*
 * Lists the files of one directory in a single-column details ListView, filtered by a wildcard
 * Pattern and, unless Hidden is true, skipping hidden files. Changing Path, Pattern or Hidden to a
 * new value refills the list through Populate. Selecting an item records its file name in FileName
 * and then passes SelectedIndexChanged on to listeners.
 */
using System;
using System.ComponentModel;

namespace Obvebex.MindFusion.Common.WinForms
{
    public class FileListBox : System.Windows.Forms.UserControl
    {
        private string path;
        private string fileName;
        private bool hidden;
        /// <summary>
        /// Initialized before the constructor body runs, so the first Populate, triggered by
        /// setting Path, already filters with "*.*".
        /// </summary>
        private string pattern = "*.*";
        private System.Windows.Forms.ListView listView;
        private System.Windows.Forms.ColumnHeader columnHeader;
        private System.ComponentModel.IContainer components = null;

        public FileListBox()
        {
            this.InitializeComponent();
            this.Path = System.IO.Directory.GetCurrentDirectory();
        }

        public string Path
        {
            get
            {
                return this.path;
            }
            set
            {
                // Normalized so that a relative or differently spelled path naming the current
                // directory does not trigger a refill.
                string fullPath = System.IO.Path.GetFullPath(value);

                if (this.path != fullPath)
                {
                    this.path = fullPath;
                    this.Populate();
                }
            }
        }

        /// <summary>
        /// Holds the bare file name, not the full path; the selection handler sets it, and the
        /// setter does not check the value against the list.
        /// </summary>
        public string FileName
        {
            get
            {
                return this.fileName;
            }
            set
            {
                this.fileName = value;
            }
        }

        public bool FormattingEnabled { get; set; }

        /// <summary>
        /// When false, files with the Hidden attribute are left out; changing it refills the list.
        /// </summary>
        public bool Hidden
        {
            get
            {
                return this.hidden;
            }
            set
            {
                if (this.hidden != value)
                {
                    this.hidden = value;
                    this.Populate();
                }
            }
        }

        public string Pattern
        {
            get
            {
                return this.pattern;
            }
            set
            {
                if (this.pattern != value)
                {
                    this.pattern = value;
                    this.Populate();
                }
            }
        }

        public event EventHandler SelectedIndexChanged;

        /// <summary>
        /// A missing directory leaves the list empty rather than throwing. The pattern goes to
        /// DirectoryInfo.GetFiles, so "*.txt" keeps a.txt and skips b.log.
        /// </summary>
        private void Populate()
        {
            this.listView.Items.Clear();

            if (System.IO.Directory.Exists(this.path))
            {
                System.IO.DirectoryInfo dirInfo = new System.IO.DirectoryInfo(this.path);

                foreach (System.IO.FileInfo fileInfo in dirInfo.GetFiles(this.Pattern))
                {
                    // Bitwise test because Attributes is a flag set; a file can be hidden and
                    // read-only at the same time.
                    if ((fileInfo.Attributes & System.IO.FileAttributes.Hidden) != 0 && !this.Hidden)
                    {
                        continue;
                    }

                    this.listView.Items.Add(CreateItem(fileInfo));
                }
            }
        }

        private System.Windows.Forms.ListViewItem CreateItem(System.IO.FileInfo fileInfo)
        {
            System.Windows.Forms.ListViewItem item = new System.Windows.Forms.ListViewItem();
            item.Text = fileInfo.Name;
            item.Tag = fileInfo;

            return item;
        }

        private System.IO.FileInfo FileInfo(System.Windows.Forms.ListViewItem item)
        {
            return (System.IO.FileInfo)item.Tag;
        }

        /// <summary>
        /// With MultiSelect off there is at most one selected item. When the selection is cleared,
        /// FileName keeps its previous value, but the event is still passed on.
        /// </summary>
        private void OnSelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.listView.SelectedItems.Count > 0)
                this.FileName = FileInfo(this.listView.SelectedItems[0]).Name;

            if (this.SelectedIndexChanged != null)
                this.SelectedIndexChanged(this, e);
        }

        /// <summary>
        /// The single column spans the control width minus a vertical scrollbar, so names fill the
        /// row; a 256-pixel control with a 17-pixel scrollbar gives a 239-pixel column.
        /// </summary>
        private void OnSizeChanged(object sender, EventArgs e)
        {
            this.listView.Columns[0].Width = this.Size.Width - System.Windows.Forms.SystemInformation.VerticalScrollBarWidth;
        }

        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);
            this.listView.BackColor = this.BackColor;
        }

        protected override void OnForeColorChanged(EventArgs e)
        {
            base.OnForeColorChanged(e);
            this.listView.ForeColor = this.ForeColor;
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            this.listView.Font = this.Font;
        }

        protected override void OnBackgroundImageChanged(EventArgs e)
        {
            base.OnBackgroundImageChanged(e);
            this.listView.BackgroundImage = this.BackgroundImage;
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
        /// The header is hidden and full-row select is on, so the details view reads as a plain
        /// list; selection and resize events are wired here.
        /// </summary>
        private void InitializeComponent()
        {
            this.listView = new System.Windows.Forms.ListView();
            this.columnHeader = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();

            this.listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader});
            this.listView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView.FullRowSelect = true;
            this.listView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.listView.LabelWrap = false;
            this.listView.Location = new System.Drawing.Point(0, 0);
            this.listView.MultiSelect = false;
            this.listView.Name = "listView";
            this.listView.Size = new System.Drawing.Size(256, 256);
            this.listView.TabIndex = 0;
            this.listView.UseCompatibleStateImageBehavior = false;
            this.listView.View = System.Windows.Forms.View.Details;
            this.listView.SelectedIndexChanged += new System.EventHandler(OnSelectedIndexChanged);
            this.listView.SizeChanged += new System.EventHandler(OnSizeChanged);

            this.columnHeader.Text = "";

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.listView);
            this.Name = "FileListBox";
            this.Size = new System.Drawing.Size(256, 256);

            this.ResumeLayout(false);
        }
    }
}
