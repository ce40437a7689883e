/*
 * Picks a chart series template for each item: the line template for a correlation series whose
 * IsLine is true, and the point template otherwise.
 */
using ZentaRio.HaLiveDataSrv.Models.GapAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace ZentaRio.HaLiveDataSrv.Views;
internal class ComparisonCorrelationGraphSelector : DataTemplateSelector
{
    public DataTemplate LineSeriesTemplate { get; set; }
    public DataTemplate PointSeriesTemplate { get; set; }

    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
        if (item is not CHaComparasionCorrelationSeries series)
        {
            // Any item that is not a CHaComparasionCorrelationSeries gets no template from this
            // selector.
            return null;
        }

        return series.IsLine ? LineSeriesTemplate : PointSeriesTemplate;
    }
}
