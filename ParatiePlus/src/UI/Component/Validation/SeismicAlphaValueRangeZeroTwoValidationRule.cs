/*
 * Accepts numbers from 0 to 2, parsed in the current culture. For example, 2.5 or -0.1 fail with a
 * range message, and text that does not parse fails with a separate one.
 */
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Globalization;
using System.Windows.Controls;

namespace ParatiePlus.UI.Component.Validation;

public class SeismicAlphaValueRangeZeroTwoValidationRule : ValidationRule
{
    public double Txt_Alpha { get; set; }

    public override ValidationResult Validate(object value, CultureInfo cultureInfo)
    {

        if (double.TryParse(value.ToString(), out double val))
        {
            // Both ends are inclusive, so 0 and 2 pass.
            if ((val < 0 || val > 2))
            {
                return (new ValidationResult(false, "The alpha value must be in [0..2]"));
            }
            return ValidationResult.ValidResult;
        }
        else
        {
            return new ValidationResult(false, "Wrong Value");
        }
    }
}
