/*
 * Dock pane view model for the UDF browser, with its heading and burger menu. Show looks the pane
 * up by its ID and activates it, and does nothing if none is found. The ribbon show button and
 * CHaUDFSrv.AddOnCmd command 1 both open the pane through Show.
 */
using System.Windows.Controls;
using ArcGIS.Desktop.Framework;
using ArcGIS.Desktop.Framework.Contracts;
using ArcGIS.Desktop.Framework.Dialogs;

namespace NorvaTix.HaUDFSrv
{
  internal class DocWinUDFViewModel : DockPane
  {
    private const string _dockPaneID = "NorvaTix_HaUDFSrv_DocWinUDF";
    private const string _menuID = "NorvaTix_HaUDFSrv_DocWinUDF_Menu";

    protected DocWinUDFViewModel() { }

    internal static void Show()
    {
      DockPane pane = FrameworkApplication.DockPaneManager.Find(_dockPaneID);
      if (pane == null)
        return;

      pane.Activate();
    }

    private string _heading = "UDF Browser";
    public string Heading
    {
      get { return _heading; }
      // SetProperty stores the new heading and raises the change notification for Heading.
      set { SetProperty(ref _heading, value, () => Heading); }
    }

    public string BurgerButtonTooltip
    {
      get { return "Options"; }
    }

    public ContextMenu BurgerButtonMenu
    {
      get
      {
        return FrameworkApplication.CreateContextMenu(_menuID);
      }
    }
  }

  internal class DocWinUDF_ShowButton : ArcGIS.Desktop.Framework.Contracts.Button
  {
    protected override void OnClick()
    {
      DocWinUDFViewModel.Show();
    }
  }

  internal class DocWinUDF_MenuButton : ArcGIS.Desktop.Framework.Contracts.Button
  {
    protected override void OnClick()
    {
    }
  }

}
