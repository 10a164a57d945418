/*
 * Accepts only strictly positive numbers parsed in the current culture. Zero and negatives fail
 * with one message, and text that does not parse fails with another.
 */
using System.Windows.Controls;
using System.Globalization;
using System.Reflection.Emit;
using ParatiePlusLocalization;

namespace ParatiePlus.UI.Component.Validation;

class GreaterZeroValidationRule : ValidationRule
{
    public override ValidationResult Validate(object value, CultureInfo cultureInfo)
    {
        if (double.TryParse(value.ToString(), out double result))
        {
            // Zero itself fails because the test is less than or equal.
            if (result <= 0)
            {
                return new ValidationResult(false, "Value must be greater than 0");
            }
            return ValidationResult.ValidResult;
        }
        else
        {
            return new ValidationResult(false, "Wrong Value");
        }
    }
}
