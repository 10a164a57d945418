using System.Windows.Controls;
using System.Globalization;
using System.Reflection.Emit;

namespace ParatiePlus.UI.Component.Validation;
/// <summary>
/// Accepts numbers from 0 to 1 inclusive, parsed in the current culture. For example, 1.2 fails
/// with a range message, and text that is not a number fails as a wrong value.
/// </summary>
internal class ZeroToOneValidationRule : ValidationRule
{
    public override ValidationResult Validate(object value, CultureInfo cultureInfo)
    {
        if (double.TryParse(value.ToString(), out double average))
        {
            if (average < 0 || average > 1)
            {
                return (new ValidationResult(false, "Value must be from 0 to 1"));
            }
            return ValidationResult.ValidResult;
        }
        else
        {
            return new ValidationResult(false, "Wrong Value");
        }
    }
}
