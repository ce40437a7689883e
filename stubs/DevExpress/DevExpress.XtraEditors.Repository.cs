// Stand-in of DevExpress for building and running Program: editor settings (repository items), shared by editors and grid columns.
using System.ComponentModel;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;

namespace DevExpress.XtraEditors.Repository
{
    /// <summary>Settings of an editor; a grid column given one edits its cells with that editor.</summary>
    public class RepositoryItem : Component, ISupportInitialize
    {
        internal event Action Changed;
        internal void OnChanged() => Changed?.Invoke();
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public bool ReadOnly { get; set; }
        public bool AutoHeight { get; set; } = true;
        public string Name { get; set; }
        protected bool Loading { get; private set; }
        public void BeginInit() => Loading = true;
        public void EndInit() { Loading = false; OnChanged(); }
    }

    public class RepositoryItemTextEdit : RepositoryItem
    {
        public int MaxLength { get; set; }
        public string NullText { get; set; }
        public MaskProperties Mask { get; } = new MaskProperties();
    }

    public class RepositoryItemButtonEdit : RepositoryItemTextEdit
    {
        readonly EditorButton defaultButton = new EditorButton();
        public RepositoryItemButtonEdit()
        {
            Buttons.Add(defaultButton);
            // The buttons a form's designer code adds while it initializes take the default button's place.
            Buttons.Changed += () => { if (Loading && Buttons.Count > 1 && Buttons.Contains(defaultButton)) Buttons.Remove(defaultButton); OnChanged(); };
        }
        public EditorButtonCollection Buttons { get; } = new EditorButtonCollection();
        public TextEditStyles TextEditStyle { get; set; }
        public event ButtonPressedEventHandler ButtonClick;
        internal void RaiseButtonClick(object sender, EditorButton b) => ButtonClick?.Invoke(sender, new ButtonPressedEventArgs(b));
    }

    public class RepositoryItemComboBox : RepositoryItemButtonEdit
    {
        public RepositoryItemComboBox() { Buttons.Clear(); Buttons.Add(new EditorButton(ButtonPredefines.Combo)); Items.Changed += OnChanged; }
        public ComboBoxItemCollection Items { get; } = new ComboBoxItemCollection();
    }

    public class RepositoryItemMemoEdit : RepositoryItemTextEdit
    {
        public ScrollBars ScrollBars { get; set; } = ScrollBars.Vertical;
    }

    /// <summary>A drop-down list of the rows of DataSource, showing DisplayMember, giving ValueMember.</summary>
    public class RepositoryItemLookUpEdit : RepositoryItemButtonEdit
    {
        object dataSource;
        public RepositoryItemLookUpEdit() { Buttons.Clear(); Buttons.Add(new EditorButton(ButtonPredefines.Combo)); }
        public object DataSource { get => dataSource; set { dataSource = value; OnChanged(); } }
        public string DisplayMember { get; set; }
        public string ValueMember { get; set; }
        public LookUpColumnInfoCollection Columns { get; } = new LookUpColumnInfoCollection();
        public event EventHandler EditValueChanged;
        internal void RaiseEditValueChanged(object sender) => EditValueChanged?.Invoke(sender, EventArgs.Empty);
    }

    public class CheckBoxOptions
    {
        public CheckBoxStyle Style { get; set; }
    }

    public class RepositoryItemCheckEdit : RepositoryItem
    {
        public string Caption { get; set; }
        public CheckBoxOptions CheckBoxOptions { get; } = new CheckBoxOptions();
        public int RadioGroupIndex { get; set; } = -1;
    }

    public class RepositoryItemPictureEdit : RepositoryItem
    {
        public PictureBoxSizeMode SizeMode { get; set; } = PictureBoxSizeMode.Zoom;
        public CameraMenuItemVisibility ShowCameraMenuItem { get; set; }
    }
}
