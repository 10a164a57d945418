/*
 * Accepts zero and negative numbers parsed in the current culture. Positives fail with a localized
 * tooltip message, while null or unparsable input fails with no error content.
 */
using System.Windows.Controls;
using ParatiePlusLocalization;
using System.Globalization;

namespace ParatiePlus.UI.Component.Validation;

internal class NotPositiveValidationRule : ValidationRule
{
    public override ValidationResult Validate(object value, CultureInfo cultureInfo)
    {
        if (value != null)
        {
            // Output will contain the parsed result
            if (double.TryParse(value.ToString(), out double output))
            {
                // Guard statement: the input must be less or equal than 0
                if (output > 0)
                {
                    // Zero passes, since only values above 0 reach this rejection.
                    return new ValidationResult(false, ToolTipRes.Validation_NotPositiveValue);
                }

                return ValidationResult.ValidResult;

            }

            return new ValidationResult(false, null);
        }

        return new ValidationResult(false, null);
    }
}
