/*
 * WPF view of the UDF dock pane: it places the shared WinForms control conDocWin.Default in a
 * WindowsFormsHost and makes that host the grid's only child.
 */
using System.Windows.Controls;
using NorvaTix.HaUDFSrv.Controls;
using WinFormHost = System.Windows.Forms.Integration.WindowsFormsHost;

namespace NorvaTix.HaUDFSrv
{
  /// <summary>
  /// Interaction logic for DocWinUDF.xaml
  /// </summary>
  public partial class DocWinUDFView : UserControl
  {
    public DocWinUDFView()
    {
      InitializeComponent();
      SetControl();
    }

    private void SetControl()
    {
      myGrid.Children.Clear();

      WinFormHost host = new WinFormHost();
      host.Child = conDocWin.Default;

      myGrid.Children.Add(host);
    }
  }
}
