/*
 * Colours a numeric quality value against the view model's FairMin and FairMax band.
 */
using ZentaRio.HaLiveDataSrv.ViewModels;
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace ZentaRio.HaLiveDataSrv.Utils;

public class QualityCategoryConverter : IMultiValueConverter
{
    public object Convert(object[] value, Type targetType, object parameter, CultureInfo culture)
    {
        // Both casts are unchecked, so a non-double value or a missing model throws.
        double data = (double)value[0];
        CHaWindowGapAnalysisQualityViewModel model = (CHaWindowGapAnalysisQualityViewModel)value[1];
        // Example with FairMin 5 and FairMax 10: 5 gives Green, 7 gives Gold, and 12 gives Red.
        if (data <= model.FairMin)
            return new SolidColorBrush(Colors.Green);
        if (data > model.FairMin && data <= model.FairMax)
            return new SolidColorBrush(Colors.Gold);
        return new SolidColorBrush(Colors.Red);
    }

    public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
