/*
 * Multi-value converter that returns true only when every item in a source collection is among the
 * selected items. It can drive an all-selected check box.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace ZentaRio.HaMapSrv.CriticalityAnalysis.Utils
{
    public class AllItemsSelectedConverter : IMultiValueConverter
    {
        public object Convert(object[] values, System.Type targetType, object parameter, CultureInfo culture)
        {
            // Binding order matters: values[0] must be the selected items as an IList and
            // values[1] the full item source.
            if (values == null || values.Length < 2)
                return false;

            var selectedItems = values[0] as IList;
            var itemsSource = values[1] as IEnumerable;
            if (selectedItems == null || itemsSource == null)
                return false;

            var items = itemsSource.Cast<object>().ToList();
            // An empty source gives false, not true, so the check box stays off when there are no
            // items.
            if (items.Count == 0)
                return false;

            // IList.Contains compares items by equality. With source {A,B} and selection {A,B,C}
            // the result is true; with selection {A} it is false.
            return items.All(item => selectedItems.Contains(item));
        }

        public object[] ConvertBack(object value, System.Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }
    }
}
