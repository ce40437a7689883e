/*
 * Dock pane that hosts an assistant panel created by CHaADPDesktop on a native window handle. The
 * view model keeps that handle and the returned PanelId. The static Initialize and Uninitialize
 * queue creation or destruction on the UI dispatcher, and only when the pane already exists. A
 * ribbon button shows the pane.
 */
using System.Windows;
using ArcGIS.Desktop.Framework.Contracts;
using ArcGIS.Desktop.Framework;
using NorvaTix.HaGUI.Properties;
using ZentaRio.HaMapSrv;

namespace NorvaTix.HaGUI
{
    /// <summary>
    /// DocWinAssistant.xaml 的交互逻辑
    /// </summary>
    public partial class DocWinAssistantView : System.Windows.Controls.UserControl
    {
        public DocWinAssistantView()
        {
            InitializeComponent();
        }
    }
    internal class DocWinAssistantViewModel : DockPane
    {
        const string _dockPaneID = "NorvaTix_HaGUI_DocWinAssistant";

        private string _heading = "Autodesk Assistant"; // 设置一个默认标题

        protected DocWinAssistantViewModel() { }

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
                SetProperty(ref _heading, value);
            }
        }
        /// <summary>
        /// Native window the panel is created on; while it is IntPtr.Zero no panel is created. An
        /// empty PanelId means no panel exists.
        /// </summary>
        public nint Handle { get; set; } = IntPtr.Zero;
        public string PanelId { get; set; } = string.Empty;

		public void CreateAssistant()
		{
			// Creates at most one panel, and only when none exists, the project is ready and a
			// handle is set. Otherwise nothing happens, and a later call can retry.
			if (string.IsNullOrWhiteSpace(PanelId))
			{
				if (mdlHaGUI.g_oSrv?.PrjReady == true && IntPtr.Zero != Handle)
				{
					PanelId = CHaADPDesktop.CreateAssistant(Handle);
				}
			}
		}

		public void DestroyAssistant()
		{
			// Clearing the ID makes a repeat call do nothing and lets CreateAssistant run again.
			if (!string.IsNullOrWhiteSpace(PanelId))
			{
				CHaADPDesktop.DestroyAssistant(PanelId);
				PanelId = string.Empty;
			}
		}

		public static void Initialize()
        {
            if (FrameworkApplication.DockPaneManager.IsDockPaneCreated(_dockPaneID))
            {
                if (FrameworkApplication.DockPaneManager.Find(_dockPaneID) is DocWinAssistantViewModel pVM)
                {
                    // Queued at Background priority and not awaited, so creation happens after
                    // pending higher-priority UI work.
                    System.Windows.Application.Current.Dispatcher.InvokeAsync(pVM.CreateAssistant, System.Windows.Threading.DispatcherPriority.Background);
                }
            }
        }

        public static void Uninitialize()
        {
            if (FrameworkApplication.DockPaneManager.IsDockPaneCreated(_dockPaneID))
            {
                if (FrameworkApplication.DockPaneManager.Find(_dockPaneID) is DocWinAssistantViewModel pVM)
                {
                    System.Windows.Application.Current.Dispatcher.InvokeAsync(pVM.DestroyAssistant, System.Windows.Threading.DispatcherPriority.Background);
                }
            }
        }
	}
	/// <summary>
	/// Button implementation to show the DockPane.
	/// </summary>
	internal class DocWinAssistant_ShowButton : Button
    {
        protected override void OnClick()
        {
            DocWinAssistantViewModel.Show();
		}
    }
}
