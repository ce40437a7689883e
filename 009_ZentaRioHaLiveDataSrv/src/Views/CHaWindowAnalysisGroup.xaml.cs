/*
 * A dialog that creates or renames one analysis group and can delete an existing one. The window
 * is its own data context, so the XAML binds to Oname, CanSave and DeleteVisibility, and
 * Window_Loaded sets the title and copies in the current name. Saving builds a fresh CHaGroup and
 * writes it through Service with Dbid. On success it stores that group in Group and sets
 * DialogResult to true. Deleting asks for confirmation, calls Service.DeleteObject, and on success
 * clears Group. The caller reads Group afterwards to learn the outcome: a group after a save, null
 * after a delete.
 */
using ArcGIS.Desktop.Framework.Controls;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ZentaRio.HaLiveDataSrv.Models.Datastore;
using ZentaRio.HaLiveDataSrv.Services.Info360;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace ZentaRio.HaLiveDataSrv.Views
{
    /// <summary>
    /// Interaction logic for CHaWindowAnalysisGroup.xaml
    /// </summary>
    public partial class CHaWindowAnalysisGroup : Window, INotifyPropertyChanged
    {
        protected string _Oname = string.Empty;

        protected CHaInfo360ResultSrv Service { get; } = new CHaInfo360ResultSrv();

        public CHaWindowAnalysisGroup(string dbid, CHaGroup group = null)
        {
            // The data context, Dbid and Group are all set before InitializeComponent.
            // DeleteVisibility never raises a change notice, so its bindings must find Group
            // already assigned.
            DataContext = this;
            this.Dbid = dbid;
            this.Group = group;
            InitializeComponent();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public string Oname
        {
            get { return _Oname; }
            set
            {
                _Oname = value;
                OnPropertyChanged(nameof(Oname));
                // CanSave is derived from Oname, so it is announced too; without this, a bound
                // save button would not re-enable as the user types.
                OnPropertyChanged(nameof(CanSave));
            }
        }

        public bool CanSave
        {
            // An empty or whitespace-only name such as "  " gives false.
            get { return !string.IsNullOrWhiteSpace(Oname); }
        }

        public Visibility DeleteVisibility
        {
            get
            {
                // A new group has nothing on the server to delete yet, so the delete control is
                // hidden.
                return Group == null ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        protected string Dbid { get; }
        public CHaGroup Group { get; set; }

        #region Function
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if(Group == null)
            {
                Title = "New Analysis Group";
            }
            else
            {
                Title = "Edit Analysis Group";
                // A null stored name becomes "", which leaves CanSave false until a name is typed.
                Oname = Group.Oname ?? "";
            }
        }

        private async void Button_Click(object sender, RoutedEventArgs e)
        {
            using (var dialog = new ProgressDialog("Saving Analysis Group...", false))
            {
                dialog.Show();

                // A new object is sent instead of editing Group, so Group is left untouched if the
                // write fails.
                var group = new CHaGroup();
                if (Group == null)
                {
                    // A new group gets an upper-case GUID string as its Ouid, no Oid, and Create
                    // set to true. An edit reuses the existing Oid and Ouid with Create false.
                    group.Ouid = Guid.NewGuid().ToString().ToUpper();
                    group.Oname = Oname;
                    group.Parentoid = 0;
                    group.Create = true;
                }
                else
                {
                    group.Oid = Group.Oid;
                    group.Ouid = Group.Ouid;
                    group.Oname = Oname;
                    group.Parentoid = 0;
                    group.Create = false;
                }

                var result = await Service.WriteObjects(new CHaTreeObject[] { group }, Dbid);
                dialog.Hide();
                // This brings the window back to the front after the progress dialog hides, before
                // the message box or close.
                this.Activate();
                if (result)
                {
                    Group = group;
                    this.DialogResult = true;
                }
                else
                {
                    MessageBox.Show(this, "Failed to save analysis group.");
                }
            }
        }

        private async void Button_Click_Delete(object sender, RoutedEventArgs e)
        {
            if (Group?.Oid == null)
            {
                return;
            }

            if (MessageBox.Show(this, "Are you sure you want to delete this analysis group?", "Delete Analysis Group", MessageBoxButton.YesNo, MessageBoxImage.Warning) != MessageBoxResult.Yes)
            {
                return;
            }

            using (var dialog = new ProgressDialog("Deleting Analysis Group...", false))
            {
                dialog.Show();

                // Oid is non-null here because of the guard at the top of the method.
                var result = await Service.DeleteObject(Group.Oid.Value, Dbid);
                dialog.Hide();
                this.Activate();
                if (result)
                {
                    // A null Group tells the caller the group was deleted rather than saved.
                    Group = null;
                    this.DialogResult = true;
                }
                else
                {
                    MessageBox.Show(this, "Failed to delete analysis group.");
                }
            }
        }
        #endregion Function
    }
}
