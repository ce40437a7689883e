/*
 * Lets the user pick or create an analysis group and save a pending simulation under it, with
 * every server call going through CHaInfo360ResultSrv. All state lives in the view model passed to
 * the constructor, which the ViewModel property reads back from DataContext. Loading the window
 * and accepting the group dialog both run RefreshGroups. The OK button writes the simulation and
 * closes the window with a true result. Closing it any other way asks whether to run without
 * publishing.
 */
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ZentaRio.HaLiveDataSrv.Services.Info360;
using ZentaRio.HaLiveDataSrv.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace ZentaRio.HaLiveDataSrv.Views
{
    /// <summary>
    /// Interaction logic for CHaWindowInfo360Result.xaml
    /// </summary>
    public partial class CHaWindowInfo360Result : Window
    {
        protected CHaInfo360ResultSrv Service { get; } = new CHaInfo360ResultSrv();

        public CHaWindowInfo360Result(CHaWindowInfo360ResultViewModel viewModel)
        {
            // This has to come first, because the ViewModel property casts DataContext and is read
            // on the next line to get Parent.
            DataContext = viewModel;
            // A nonzero Parent is used as a native window handle and set as the owner through
            // WindowInteropHelper; otherwise the application's main WPF window owns this one.
            if (ViewModel.Parent != 0)
            {
                var wih = new WindowInteropHelper(this);
                wih.Owner = new System.IntPtr(ViewModel.Parent);
            }
            else
            {
                Owner = System.Windows.Application.Current.MainWindow;
            }

            InitializeComponent();
        }

        public CHaWindowInfo360ResultViewModel ViewModel
        {
            get
            {
                return (CHaWindowInfo360ResultViewModel)DataContext;
            }
        }

        protected string Dbid
        {
            get
            {
                // Gives an empty string, not null, when no database is loaded; RefreshGroups
                // checks for a blank value to decide whether to fetch one.
                return ViewModel.Database?.Dbid ?? "";
            }
        }

        private async void Window_Loaded(object sender, RoutedEventArgs e)
        {
            await RefreshGroups(ViewModel.Group);
        }

        private async void Button_Click(object sender, RoutedEventArgs e)
        {
            // A button with no Tag passes the selected group to the dialog, and a tagged button
            // passes null.
            var group = (sender as Control)?.Tag is null ? ViewModel.Group : null;
            var analysisWindow = new CHaWindowAnalysisGroup(Dbid, group) { Owner = this };

            if (analysisWindow.ShowDialog() == true)
            {
                await RefreshGroups(analysisWindow.Group);
            }
        }

        /// <summary>
        /// Rebuilds Groups and selects again by Oid: a null group or Oid selects the first group,
        /// but an Oid missing from the new list leaves Group null.
        /// </summary>
        protected async Task RefreshGroups(Models.Datastore.CHaGroup group = null)
        {
            var progress = new ProgressDialog("Loading Analysis Groups...");
            using var dialog = progress;
            dialog.Show();

            if (string.IsNullOrWhiteSpace(Dbid))
            {
                // Dbid is computed from Database, so the list call below uses the id that was just
                // fetched.
                ViewModel.Database = await Service.GetDatabase();
            }

            var groups = await Service.ListGroups(Dbid);

            dialog.Hide();
            Activate();

            // On a null list the existing groups and selection are left as they are.
            if (groups is null)
            {
                MessageBox.Show(this, "Failed to load analysis groups");
                return;
            }

            ViewModel.Groups = new(groups);
            ViewModel.Group = group?.Oid is null ? ViewModel.Groups.FirstOrDefault() : ViewModel.Groups.FirstOrDefault(x => group.Oid == x.Oid);
        }

        private async void Button_Click_OK(object sender, RoutedEventArgs e)
        {
            if (ViewModel.Group is null || ViewModel.Simulation is null)
            {
                return;
            }

            var progress = new ProgressDialog("Saving Simulation...");
            using var dialog = progress;
            dialog.Show();

            // Create the simulation pending results
            ViewModel.Simulation.Ouid = System.Guid.NewGuid().ToString().ToUpper();
            ViewModel.Simulation.Parentoid = ViewModel.Group.Oid;
            ViewModel.Simulation.Create = true;

            var result = await Service.WriteObjects(new[] { ViewModel.Simulation }, Dbid);

            dialog.Hide();
            Activate();

            if (result)
            {
                // Setting DialogResult closes the dialog; Window_Closing then returns early
                // because the result is true.
                DialogResult = true;
            }
            else
            {
                MessageBox.Show(this, "Failed to save simulation");
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (DialogResult == true)
            {
                return;
            }

            // Yes closes with a true result and No with false; Cancel, or dismissing the box,
            // cancels the close and keeps the window open.
            var result = MessageBox.Show(this, "Would you like to Run the simulation without publishing the results?", "Cancel publishing", MessageBoxButton.YesNoCancel);
            switch (result)
            {
                case MessageBoxResult.Yes:
                    DialogResult = true;
                    break;
                case MessageBoxResult.No:
                    DialogResult = false;
                    break;
                default:
                    e.Cancel = true;
                    break;
            }
        }
    }
}
