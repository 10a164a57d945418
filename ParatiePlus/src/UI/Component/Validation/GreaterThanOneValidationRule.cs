/*
 * Accepts numbers of 2 or more, parsed in the current culture. For example, 1.5 fails with the
 * message " < 2", and text that does not parse fails as a wrong value.
 */
using System.Windows.Controls;
using System.Globalization;
using System.Reflection.Emit;

namespace ParatiePlus.UI.Component.Validation;

class GreaterThanOneValidationRule : ValidationRule
{
    public override ValidationResult Validate(object value, CultureInfo cultureInfo)
    {
        if (double.TryParse(value.ToString(), out double average))
        {
            // The bound is inclusive, so exactly 2 passes.
            if (average < 2)
            {
                return (new ValidationResult(false, " < 2"));
            }
            return ValidationResult.ValidResult;
        }
        else
        {
            return new ValidationResult(false, "Wrong Value");
        }
    }
}
