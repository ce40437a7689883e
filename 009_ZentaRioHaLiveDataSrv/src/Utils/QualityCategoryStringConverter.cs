/*
 * Labels a numeric quality value Good, Fair or Poor, using the same FairMin and FairMax thresholds
 * as the brush converter.
 */
using ZentaRio.HaLiveDataSrv.ViewModels;
using System;
using System.Globalization;
using System.Windows.Data;

namespace ZentaRio.HaLiveDataSrv.Utils;

public class QualityCategoryStringConverter : IMultiValueConverter
{
    public object Convert(object[] value, Type targetType, object parameter, CultureInfo culture)
    {
        double data = (double)value[0];
        CHaWindowGapAnalysisQualityViewModel model = (CHaWindowGapAnalysisQualityViewModel)value[1];
        // Values at or below FairMin count as Good, up to FairMax as Fair, and above it as Poor.
        if (data <= model.FairMin)
            return "Good";
        if (data > model.FairMin && data <= model.FairMax)
            return "Fair";
        return "Poor";
    }

    public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
