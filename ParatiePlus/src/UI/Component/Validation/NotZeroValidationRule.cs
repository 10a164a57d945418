/*
 * Rejects a value that parses to exactly zero in the current culture, with separate messages for
 * zero and for text that is not a number. Entries such as "-0" or "0.0" also count as zero.
 */
using System.Windows.Controls;
using System.Globalization;
using System.Reflection.Emit;

namespace ParatiePlus.UI.Component.Validation;
internal class NotZeroValidationRule : ValidationRule
{
    public override ValidationResult Validate(object value, CultureInfo cultureInfo)
    {
        if (double.TryParse(value.ToString(), out double average))
        {
            if (average == 0)
            {
                return (new ValidationResult(false, "Value must be different than 0"));
            }
            return ValidationResult.ValidResult;
        }
        else
        {
            return new ValidationResult(false, "Wrong Value");
        }
    }
}
