/*
 * Accepts zero and positive numbers parsed in the current culture. Negatives fail with a localized
 * tooltip message, while null or unparsable input fails with no error content.
 */
using System.Windows.Controls;
using System.Globalization;
using ParatiePlusLocalization;

namespace ParatiePlus.UI.Component.Validation;

internal class NotNegativeValidationRule : ValidationRule
{
    public override ValidationResult Validate(object value, CultureInfo cultureInfo)
    {
        if (value != null)
        {
            // Output will contain the parsed result
            if (double.TryParse(value.ToString(), out double output))
            {
                // Guard statement: the input must be grather or equal than 0
                if (output < 0)
                {
                    return new ValidationResult(false, ToolTipRes.Validation_NotNegativeValue);
                }

                return ValidationResult.ValidResult;

            }

            // Text that is not a number gets no message, so only the invalid state is shown.
            return new ValidationResult(false, null);
        }

        return new ValidationResult(false, null);
    }

}
