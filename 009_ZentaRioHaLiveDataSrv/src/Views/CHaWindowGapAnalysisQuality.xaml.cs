/*
 * A quality window bound to the view model it receives, or to a new default view model when it
 * receives null.
 */
using ZentaRio.HaLiveDataSrv.ViewModels;
using System.Windows;
using System.Windows.Controls;


namespace ZentaRio.HaLiveDataSrv.Views;
/// <summary>
/// Interaction logic for CHaWindowGapAnalysisQuality.xaml
/// </summary>
public partial class CHaWindowGapAnalysisQuality : Window
{
    public CHaWindowGapAnalysisQuality(CHaWindowGapAnalysisQualityViewModel viewModel)
    {
        InitializeComponent();
        // A caller may pass null and still get a working window.
        if (viewModel != null)
        {
            DataContext = viewModel;
        }
        else
        {
            DataContext = new CHaWindowGapAnalysisQualityViewModel();
        }
    }
}
