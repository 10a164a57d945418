/*
 * Checks only that the text has a numeric shape, with an optional sign, fraction and exponent. It
 * never parses the value or checks a range.
 */
using System.Windows.Controls;
using System.Text.RegularExpressions;
using System.Globalization;
using ParatiePlusLocalization;

namespace ParatiePlus.UI.Component.Validation;
internal class PhysicalBaseValidationRule : ValidationRule
{
    /// <summary>
    /// The separator is fixed per instance from the current culture: a comma when that culture uses
    /// one, otherwise a literal dot. Every part is optional, so empty text passes.
    /// </summary>
    private Regex _regex = new Regex(@"^[-+]?[0-9]*" +
        (CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ","
            ? CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator
            : @"\.") + @"?([0-9]+)?([eE][-+]?[0-9]+)?$", RegexOptions.IgnoreCase);


    public override ValidationResult Validate(object value, CultureInfo ultureInfo)
    {
        // Check if the value conforms the regex
        var checkMatch = value != null && _regex.Match(value.ToString()).Success;
        if (value == null || !checkMatch)
        {
            return new ValidationResult(false, SlabPropertyRes.OnlyNumbersAllowed);
        }

        return new ValidationResult(true, null);
    }
}
