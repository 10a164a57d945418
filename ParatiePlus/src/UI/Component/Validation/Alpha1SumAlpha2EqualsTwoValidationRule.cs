/*
 * Rejects an input unless its number, parsed in the current culture, plus Txt_Alpha equals 2. For
 * example, with Txt_Alpha at 0.5 only 1.5 passes.
 */
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Globalization;
using System.Windows.Controls;

namespace ParatiePlus.UI.Component.Validation;

public class Alpha1SumAlpha2EqualsTwoValidationRule : ValidationRule
{
    public double Txt_Alpha { get; set; }
    public PhysicalPure OtherAlpha { get; set; }

    public override ValidationResult Validate(object value, CultureInfo cultureInfo)
    {

        if (double.TryParse(value.ToString(), out double sum))
        {
            // The test is exact equality with no tolerance, so a sum that rounding leaves just off
            // 2 fails.
            if ((sum + Txt_Alpha != 2))
            {
                return (new ValidationResult(false, "The sum of alphas must be 2"));
            }
            return ValidationResult.ValidResult;
        }
        else
        {
            return new ValidationResult(false, "Wrong Value");
        }
    }
}
