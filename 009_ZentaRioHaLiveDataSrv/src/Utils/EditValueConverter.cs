/*
 * Extracts the EditValue of the BarEditItem that raised a routed event. Any other source gives
 * null.
 */
using DevExpress.Mvvm.UI;
using DevExpress.Xpf.Bars;
using System.Windows;

namespace ZentaRio.HaLiveDataSrv.Utils;

public class EditValueConverter : EventArgsConverterBase<RoutedEventArgs>
{
    protected override object Convert(object sender, RoutedEventArgs args)
    {
        var be = args.Source as BarEditItem;
        if (be != null)
            return be.EditValue;
        return null;
    }
}
