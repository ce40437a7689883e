/*
 * Dock pane that embeds the shared WinForms schematic control conDocWinSchematic.Default through a
 * WindowsFormsHost. The view attaches and initializes the control each time it is constructed. The
 * ribbon button shows the pane, then loads the control's data and reports a failed load.
 */
using ArcGIS.Desktop.Framework;
using ArcGIS.Desktop.Core;
using ArcGIS.Desktop.Framework.Contracts;
using NorvaTix.HaGUI.Properties;
using Obvebex.Common.Core;
using Obvebex.Common;
using Obvebex.HaSrvReg;
using NorvaTix.HaPZMSrv.Controls;
using ArcGIS.Desktop.Framework.Controls;
using ArcGIS.Desktop.Framework.Dialogs;
using System.Windows.Forms.Integration;

namespace NorvaTix.HaGUI
{
    /// <summary>
    /// Interaction logic for DocWinSchematic.xaml
    /// </summary>
    public partial class DocWinSchematicView : System.Windows.Controls.UserControl
    {
        public DocWinSchematicView()
        {
            InitializeComponent();
            SetControl();
        }
        private void SetControl()
        {
            // Clearing first leaves the grid with a single host; Init runs on the shared instance
            // after it is attached to the host.
            myGrid.Children.Clear();
            WindowsFormsHost host = new System.Windows.Forms.Integration.WindowsFormsHost();
            host.Child = conDocWinSchematic.Default;
            conDocWinSchematic.Default.Init();
            
            // Add the interop host control to the Grid  
            // control's collection of child controls.  
            this.myGrid.Children.Add(host);
        }
    }
    internal class DocWinSchematicViewModel : DockPane
    {
        private const string _dockPaneID = "NorvaTix_HaGUI_DocWinSchematic";

        private string _heading = "System Schematic";

        protected DocWinSchematicViewModel()
        {
        }

        /// <summary>
        /// Show the DockPane.
        /// </summary>
        internal static void Show()
        {
            DockPane pane = FrameworkApplication.DockPaneManager.Find(_dockPaneID);
            if (pane == null)
                return;

            pane.Activate();
        }

        /// <summary>
        /// Text shown near the top of the DockPane.
        /// </summary>
        public string Heading
        {
            get { return _heading; }
            set
            {
                // The expression overload raises the change notification for Heading.
                SetProperty(ref _heading, value, () => Heading);
            }
        }
    }

    /// <summary>
    /// Button implementation to show the DockPane.
    /// </summary>
    internal class DocWinSchematic_ShowButton : Button
    {
        protected override void OnClick()
        {
            // If the pane is not registered, Show returns quietly, but the data load below still
            // runs.
            DocWinSchematicViewModel.Show();
            if (!conDocWinSchematic.Default.LoadData())
            {
                MessageBox.Show("Could not load PZM data.");
                return;
            }
        }
    }
}
