/*
 * Rejects a bound value unless it is a string with visible characters.
 */
using System.Globalization;
using System.Windows.Controls;

namespace ZentaRio.HaLiveDataSrv.Utils;

public class NotNullValidationRule : ValidationRule
{
    public override ValidationResult Validate(object value, CultureInfo cultureInfo)
    {
        string message = "value cannot be null";
        // null and non-string values fail with the same message as empty or whitespace text.
        if (value is not string)
        {
            return new ValidationResult(false, message);
        }
        if (string.IsNullOrWhiteSpace((string)value))
        {
            return new ValidationResult(false, message);
        }
        return ValidationResult.ValidResult;
    }
}
