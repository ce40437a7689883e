using System;
using System.Collections;
using System.Globalization;
using System.Windows.Data;

namespace ZentaRio.HaMapSrv.CriticalityAnalysis.Utils
{
    /// <summary>
    /// Takes the selected items list and a row item, and returns true when the row is selected.
    /// </summary>
    public class RowSelectionConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Any binding with fewer than two values gives false rather than throwing.
            if (values == null || values.Length < 2)
                return false;

            // A selection that is not an IList yields null and counts as not selected.
            var selectedItems = values[0] as IList;
            var rowItem = values[1];
            
            // Check for null values
            if (selectedItems == null || rowItem == null)
                return false;
                
            // Use the list's standard Contains method to check for reference equality
            return selectedItems.Contains(rowItem);
        }

        /// <summary>
        /// One-way only; two-way use throws.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    // Simple converter that checks if row's item is in a selected items collection
    public class RowSelectionSingleConverter : IValueConverter
    {
        /// <summary>
        /// The row item arrives as the converter parameter rather than as a bound value.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // value is the selectedItems collection, parameter is the row item
            if (value == null || parameter == null)
                return false;
                
            // IList.Contains uses the element's Equals method, so types that override Equals match
            // by value rather than by reference.
            var selectedItems = value as IList;
            var rowItem = parameter;
            
            if (selectedItems == null)
                return false;
                
            // Use the list's standard Contains method to check for reference equality
            return selectedItems.Contains(rowItem);
        }

        /// <summary>
        /// One-way only; two-way use throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
