/*
 * Supplies the map display UI with two WPF binding converters, a group of static helpers in
 * MapDisplayUtil and an integer range validation rule. None of these types keeps state between
 * calls. The color helpers convert between hex strings and OLE color integers. The break helpers
 * fill caller-supplied arrays in place with ramped sizes or class labels. The ArcGIS helpers read
 * styles from the current Pro project inside QueuedTask.Run. GetGraduateColorsByRamp instead calls
 * renderer methods directly, so it needs an active map view and must itself be called from the
 * ArcGIS Pro main CIM thread.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using ArcGIS.Core.CIM;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.DataAccess;
using Obvebex.HaTools;
using Color = System.Drawing.Color;
using Microsoft.VisualBasic;
using ArcGIS.Desktop.Core;

namespace ZentaRio.HaMapSrv.MapDisplay.UI.Utils
{
    /// <summary>
    /// Picks visibility from two bound values: values[0] is a type code and values[1] names the
    /// element asking. Code 0 shows only "Suffix"; any other code shows only "ShowUnit". Any other
    /// name, or a null code, gives Collapsed.
    /// </summary>
    public class LabelVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (values[0] == null)
                {
                    return System.Windows.Visibility.Collapsed;
                }

                // The code is parsed from its string form, so a boxed int and a numeric string
                // both work. Text that is not an integer goes to the FormatException handler.
                var type = int.Parse(values[0]!.ToString()!);
                var param = values[1].ToString();

                // Example: values {"0", "Suffix"} gives Visible, while {"0", "ShowUnit"} gives
                // Collapsed.
                if (type == 0)
                {
                    switch (param)
                    {
                        case "ShowUnit":
                            return System.Windows.Visibility.Collapsed;
                        case "Suffix":
                            return System.Windows.Visibility.Visible;
                        default:
                            return System.Windows.Visibility.Collapsed;
                    }
                }
                else
                {
                    // Example: values {"3", "ShowUnit"} gives Visible, while {"3", "Suffix"} gives
                    // Collapsed.
                    switch (param)
                    {
                        case "ShowUnit":
                            return System.Windows.Visibility.Visible;
                        case "Suffix":
                            return System.Windows.Visibility.Collapsed;
                        default:
                            return System.Windows.Visibility.Collapsed;
                    }
                }
            }
            catch (FormatException)
            {
                // A type code that does not parse as an integer hides the element rather than
                // breaking the binding.
                return System.Windows.Visibility.Collapsed;
            }
        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Formats numeric text with group separators and no decimals, and passes non-numeric text
    /// through unchanged.
    /// </summary>
    public class NumberFormatterConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
                if (value == null)
                {
                    return string.Empty;
                }

                // Try to parse the value as a number
                var str = value.ToString();
                // "--" and empty text are returned as they are, so placeholder values are never
                // parsed.
                if (string.IsNullOrEmpty(str) || str == "--")
                {
                    return str;
                }

                // Whole numbers are tried as long first; for example "1234567" becomes "1,234,567"
                // under an en-US culture. When the binding gives no culture, the current culture
                // is used.
                if (long.TryParse(str, out var longValue))
                {
                    return longValue.ToString("N0", culture ?? CultureInfo.CurrentCulture);
                }
                else if (double.TryParse(str, out var doubleValue))
                {
                    // Text such as "2.0" fails the long parse but is a whole double, so it is cast
                    // to long and shown as "2".
                    var intCheck = Math.Floor(doubleValue);
                    if (doubleValue == intCheck)
                    {
                        var intValue = (long)doubleValue;
                        return intValue.ToString("N0", culture ?? CultureInfo.CurrentCulture);
                    }
                    else
                    {
                        // Fractional values are rounded by the N0 format; for example 1234.56
                        // becomes "1,235".
                        return doubleValue.ToString("N0", culture ?? CultureInfo.CurrentCulture);
                    }
                }

                return str;
            }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return string.Empty;
            }
           
            // Only comma characters are removed, so "1,234,567" goes back as "1234567". The result
            // stays a string; the binding target converts it further.
            return value.ToString()?.Replace(",", string.Empty) ?? string.Empty;
        }
    }

    public class MapDisplayUtil
    {
        /// <summary>
        /// Parses with the WPF ColorConverter, so "#AARRGGBB", "#RRGGBB" and named colors are
        /// accepted. The result is an OLE (BGR) integer with the alpha channel dropped.
        /// </summary>
        public static int HexToOleColor(string hexStr)
        {
            try
            {
                Color? oleColor = null;
                var clr = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(hexStr);
                oleColor = Color.FromArgb(clr.A, clr.R, clr.G, clr.B);
                // Example: "#FF0000" has R=255, G=0, B=0 and packs to 255 (0x0000FF), because red
                // sits in the low byte.
                var color = ColorTranslator.ToOle(oleColor.Value);
                return color;
            }
            catch (FormatException e)
            {
                CMsgSrv.SysMsg("Color transfer error! " + e.Message, CHaMsgInfo.MsgType.Critical,
                    CHaMsgInfo.MsgPlace.SysMsg, MsgBoxStyle.ApplicationModal, false, true);
                // After reporting the error, 0 is returned, which reads back as black.
                return 0;
            }
        }

        /// <summary>
        /// Reverses HexToOleColor and returns "#AARRGGBB". Alpha lost in the forward conversion
        /// comes back as FF, so "#80FF0000" round-trips to "#FFFF0000".
        /// </summary>
        public static string OleToHexColor(int oleNum)
        {
            try
            {
                var clr = ColorTranslator.FromOle(oleNum);
                // Example: OLE 255 gives A=255, R=255, G=0, B=0, formatted as "#FFFF0000".
                return $"#{clr.A:X2}{clr.R:X2}{clr.G:X2}{clr.B:X2}";
            }
            catch (Exception e)
            {
                CMsgSrv.SysMsg("Color transfer error! " + e.Message, CHaMsgInfo.MsgType.Critical,
                    CHaMsgInfo.MsgPlace.SysMsg, MsgBoxStyle.ApplicationModal, false, true);
                return "#ff000000";
            }
        }

        /// <summary>
        /// Overwrites every entry with evenly spaced sizes from fromSize to toSize. Only the array
        /// length matters, not its current contents.
        /// </summary>
        public static void RampSizes(ref double[] sizes, double fromSize, double toSize)
        {
            if (sizes == null || sizes.Length == 0)
            {
                return;
            }

            for (var i = 0; i < sizes.Length; i++)
            {
                // Example: 5 entries from 2 to 10 give 2, 4, 6, 8, 10. A single entry takes
                // fromSize, which avoids the 0/0 division that would produce NaN.
                sizes[i] = sizes.Length == 1 ? fromSize : fromSize + i * (toSize - fromSize) / (sizes.Length - 1);
            }
        }

        /// <summary>
        /// Fills labels in place from class break values. The first label reads "less than b0", the
        /// last reads "greater than" the second-to-last break it uses, and middle labels read
        /// "b[i-1] ~ b[i]". A non-blank surfix is appended after a space.
        /// </summary>
        public static void ComputeBreakLabels(ref string[] labels,
            object[] breakValues,
            DBConst.XDBFieldType dataFormat,
            int decimalNum,
            string surfix)
        {
            // There must be at least as many break values as labels; otherwise labels are left
            // untouched. When both arrays have the same length, the last break value is never
            // read.
            if (labels == null || labels.Length == 0 || labels.Length > breakValues.Length)
            {
                return;
            }

            switch (dataFormat)
            {
                case DBConst.XDBFieldType.FLOAT:
                    var mathsTool = new CHaMaths();
                    var numberOfDigitsLeft = 0;
                    // The digit count passed to FmtRoundNum comes from the first break's
                    // CHaMaths.Log10 minus 2, and all labels share it. A first break of 0 skips
                    // the logarithm and uses 0.
                    if (Convert.ToDouble(breakValues[0]) == 0)
                    {
                        numberOfDigitsLeft = 0;
                    }
                    else
                    {
                        _ = Convert.ToDouble(breakValues[0]);
                        numberOfDigitsLeft = mathsTool.Log10(Convert.ToDouble(breakValues[0])) - 2;
                    }

                    // With labels sized 3 and breaks {10, 20, 30}, the labels become "less than
                    // 10", "10 ~ 20" and "greater than 20", each rounded by FmtRoundNum.
                    for (var i = 0; i < labels.Length; i++)
                    {
                        if (i == 0)
                        {
                            labels[i] = "less than " +
                                        mathsTool.FmtRoundNum(Convert.ToDouble(breakValues[i]), (short)numberOfDigitsLeft,
                                            decimalNum) + (!string.IsNullOrWhiteSpace(surfix) ? " " + surfix : "");
                        }
                        else if (i == labels.Length - 1)
                        {
                            labels[i] = "greater than " + mathsTool.FmtRoundNum(Convert.ToDouble(breakValues[i - 1]),
                                (short)numberOfDigitsLeft, decimalNum) + (!string.IsNullOrWhiteSpace(surfix) ? " " + surfix : "");
                        }
                        else
                        {
                            labels[i] = mathsTool.FmtRoundNum(Convert.ToDouble(breakValues[i - 1]),
                                    (short)numberOfDigitsLeft, decimalNum) +
                                " ~ " + mathsTool.FmtRoundNum(Convert.ToDouble(breakValues[i]),
                                    (short)numberOfDigitsLeft, decimalNum) + (!string.IsNullOrWhiteSpace(surfix) ? " " + surfix : "");
                        }
                    }

                    break;
                case DBConst.XDBFieldType.INT:
                    // Example: breaks {10, 20, 30}, three labels and surfix "m" give "less than 10
                    // m", "10 ~ 20 m" and "greater than 20 m". Convert.ToInt32 rounds non-integer
                    // breaks.
                    for (var i = 0; i < labels.Length; i++)
                    {
                        if (i == 0)
                        {
                            var value = Convert.ToInt32(breakValues[i]);
                            labels[i] = "less than " + value + (!string.IsNullOrWhiteSpace(surfix) ? " " + surfix : "");
                        }
                        else if (i == labels.Length - 1)
                        {
                            var value = Convert.ToInt32(breakValues[i - 1]);
                            labels[i] = "greater than " + value + (!string.IsNullOrWhiteSpace(surfix) ? " " + surfix : "");
                        }
                        else
                        {
                            var value1 = Convert.ToInt32(breakValues[i - 1]);
                            var value2 = Convert.ToInt32(breakValues[i]);
                            labels[i] = value1 + " ~ " + value2 + (!string.IsNullOrWhiteSpace(surfix) ? " " + surfix : "");
                        }
                    }

                    break;
                // Incoming values are ignored; the first two breaks and labels are overwritten
                // with 0/"No" and 1/"Yes". Formats not handled by this switch leave labels
                // unchanged.
                case DBConst.XDBFieldType.BOOLEAN:
                    breakValues[0] = 0;
                    labels[0] = "No";
                    breakValues[1] = 1;
                    labels[1] = "Yes";
                    break;
            }
        }

        /// <summary>
        /// Returns ramps from the "ArcGIS Colors" project style. The list holds up to five
        /// random-HSV ramps followed by the first five ramps of any kind, and is empty when the
        /// style or its ramps are missing.
        /// </summary>
        public static async Task<IList<ColorRampStyleItem>> GetColorRamps()
        {
            return await QueuedTask.Run(() =>
            {
                StyleProjectItem style = null;
                try
                {
                    var rampList = new List<ColorRampStyleItem>();

                    style = Project.Current.GetItems<StyleProjectItem>()
                        ?.FirstOrDefault(s => s.Name == "ArcGIS Colors");
                    if (style == null)
                    {
                        return rampList;
                    }

                    var colors = ArcGIS.Desktop.Mapping.StyleHelper.SearchColorRamps(style, "*");
                    if (colors == null || colors.Count <= 0)
                    {
                        return rampList;
                    }

                    // Random-HSV ramps are added before the general ones. A random-HSV ramp that
                    // is also among the first five appears twice in the list.
                    rampList.AddRange(colors?.Where(r => r.ColorRamp is CIMRandomHSVColorRamp).Take(5).ToList());

                    rampList.AddRange(colors.Take(5).ToList());

                    return rampList;
                }
                finally
                {
                    // Dispose Style now that we're done with it
                    style?.Dispose();
                }
            });
        }

        public static async Task<ColorRampStyleItem> GetColorRamp(string name)
        {
            // An empty name returns null without queuing any work. The style is disposed in the
            // finally block on every path inside the queued task.
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }

            StyleProjectItem style = null;

            return await QueuedTask.Run(() =>
            {
                try
                {
                    style = Project.Current.GetItems<StyleProjectItem>()
                        .FirstOrDefault(s => s.Name == "ArcGIS Colors");
                    if (style == null)
                    {
                        return null;
                    }

                    // The name is used as the lookup key within the "ArcGIS Colors" style. A
                    // missing item, or an item that is not a color ramp, gives null.
                    var colorRampItem = ArcGIS.Desktop.Mapping.StyleHelper.LookupItem(style, StyleItemType.ColorRamp,
                        name);

                    if (colorRampItem == null)
                    {
                        return null;
                    }

                    return colorRampItem as ColorRampStyleItem;
                }
                finally
                {
                    // Dispose Style now that we're done with it
                    style?.Dispose();
                }
            });
        }

        /// <summary>
        /// Collects symbols of the requested type from every style in the project. The result is
        /// null only when the project returns no style collection; otherwise it is a list, which
        /// may be empty.
        /// </summary>
        public static async Task<IList<SymbolStyleItem>> GetSymbolStyleItems(StyleItemType styleItemType)
        {
            return await QueuedTask.Run(() =>
            {
                var styleProjItems = Project.Current.GetItems<StyleProjectItem>();
                if (styleProjItems == null)
                {
                    return null;
                }

                var symbolItems = new List<SymbolStyleItem>();

                foreach (var sp in styleProjItems)
                {
                    // Matches are copied into the list before each style is disposed.
                    symbolItems.AddRange(ArcGIS.Desktop.Mapping.StyleHelper.SearchSymbols(sp, styleItemType, "*"));
                    // Dispose Style now that we're done with it
                    sp?.Dispose();
                }

                return symbolItems;
            });
        }

        /// <summary>
        /// Builds a graduated-colors renderer on the theme layer for this element type and applies
        /// it to the map. The returned breaks come from the applied renderer. Invalid arguments
        /// return null, while an unavailable layer or renderer returns an empty list.
        /// </summary>
        public static IList<CIMClassBreak> GetGraduateColorsByRamp(CIMColorRamp colorRamp,
            int elemType, string field,
            int breakCount, ClassificationMethod method = ClassificationMethod.Quantile)
        {
            if (colorRamp == null)
            {
                return null;
            }

            // Only element types 0 through 5 are accepted.
            if (elemType is < 0 or > 5)
            {
                return null;
            }

            if (string.IsNullOrEmpty(field))
            {
                return null;
            }

            if (breakCount <= 0)
            {
                return null;
            }

            IList<CIMClassBreak> breaks = new List<CIMClassBreak>();

            var encodeTool = new CHaStrHandle();

            var drawingDefn = new GraduatedColorsRendererDefinition
            {
                ClassificationField = field,
                ClassificationMethod = method,
                BreakCount = breakCount,
                ColorRamp = colorRamp
            };

            // Retrieve Layers
            var groupLayerForTheme = CHaLayerSrv.GetGroupLayer(MapView.Active.Map, "Map Theme", 0, null);
            var layerTitle = CHaModelBaseSrv.Instance.GetStringElmType(elemType) + " Display";
            // The layer is looked up under the "Map Theme" group by title, for example "<element
            // type string> Display". Element type 5 expects polyline geometry and all others
            // expect point.
            var layer = CHaLayerSrv.GetFeatureLayerByLayerTitle(MapView.Active.Map, layerTitle, groupLayerForTheme,
                elemType == 5 ? esriGeometryType.esriGeometryPolyline : esriGeometryType.esriGeometryPoint);

            if (layer == null)
            {
                return breaks;
            }

            // Breaks are read only after the renderer is actually set, so the returned list always
            // matches what the layer draws.
            if (layer.CanCreateRenderer(drawingDefn))
            {
                if (layer.CreateRenderer(drawingDefn) is CIMClassBreaksRenderer renderer)
                {
                    if (layer.CanSetRenderer(renderer))
                    {
                        layer.SetRenderer(renderer);
                        // Retrieve the breaks
                        breaks = renderer.Breaks.ToList();
                    }
                }
            }
        
            return breaks;
        }
    }

    /// <summary>
    /// Accepts an integer within the inclusive range Min to Max. Both bounds default to 0, so they
    /// need setting; with Min=1 and Max=10, "11" fails with "value should between 1 and 10.".
    /// </summary>
    public class IntegerValidationRule : ValidationRule
    {
        public int Max { get; set; }
        public int Min { get; set; }
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            if (value == null)
            {
                return new ValidationResult(false, "value cannot be empty.");
            }

            var nTest = 0;

            if (!int.TryParse(value.ToString(), out nTest))
            {
                return new ValidationResult(false, "value should be an integer.");
            }
            else if (nTest < Min || nTest > Max)
            {
                // Null is rejected before parsing, and text that is not an integer is reported
                // before any range check.
                return new ValidationResult(false, $"value should between {Min} and {Max}.");
            }

            return ValidationResult.ValidResult;
        }
    }
}
