/*
 * A gap analysis window bound to a view model built from the given sensors and connection mode;
 * the parameterless constructor only loads the XAML. Its zoom handler shows each axis scroll bar
 * only while that axis is zoomed into part of its whole range.
 */
using DevExpress.Xpf.Charts;
using ZentaRio.HaLiveDataSrv.Models;
using ZentaRio.HaLiveDataSrv.Utils;
using ZentaRio.HaLiveDataSrv.ViewModels;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace ZentaRio.HaLiveDataSrv.Views;
/// <summary>
/// Interaction logic for CHaWindowGapAnalysis.xaml
/// </summary>
public partial class CHaWindowGapAnalysis : Window
{
    
    public CHaWindowGapAnalysis()
    {
        InitializeComponent();
    }

    public CHaWindowGapAnalysis(IList<CHaLiveDataSensorInfo> sensors, LiveDataConnectionMode connMode)
        : this()
    {
        DataContext = new CHaWindowGapAnalysisViewModel(sensors, connMode);
    }

    private void XYDiagram2D_Zoom(object sender, XYDiagram2DZoomEventArgs e)
    {
        // Each axis is checked separately, so zooming only along x shows the x bar and leaves the
        // y bar hidden.
        var chart = (DevExpress.Xpf.Charts.XYDiagram2D)sender;
        // x-axis
        if (e.AxisX.ActualWholeRange.ActualMaxValueInternal == e.NewXRange.Max
            && e.AxisX.ActualWholeRange.ActualMinValueInternal == e.NewXRange.Min)
        {
            // Both ends of the new range match the whole range, as when fully zoomed out, so there
            // is nothing to scroll.
            chart.DefaultPane.AxisXScrollBarOptions.Visible = false;
        }
        else
        {
            chart.DefaultPane.AxisXScrollBarOptions.Visible = true;
        }

        // y-axis
        if (e.AxisY.ActualWholeRange.ActualMaxValueInternal == e.NewYRange.Max
            && e.AxisY.ActualWholeRange.ActualMinValueInternal == e.NewYRange.Min)
        {
            chart.DefaultPane.AxisYScrollBarOptions.Visible = false;
        }
        else
        {
            chart.DefaultPane.AxisYScrollBarOptions.Visible = true;
        }
    }
}
