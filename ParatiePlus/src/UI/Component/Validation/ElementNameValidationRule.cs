/*
 * Accepts an element name that contains no equals sign and no comma, and rejects null, giving a
 * generic message.
 */
using System.Windows.Controls;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Reflection.Emit;

namespace ParatiePlus.UI.Component.Validation;
public class ElementNameValidationRule : ValidationRule
{
    /// <summary>
    /// Empty text matches because the character class may repeat zero times.
    /// </summary>
    private Regex _regex = new Regex("^[^=,]*$", RegexOptions.IgnoreCase);

    public override ValidationResult Validate(object value, CultureInfo cultureInfo)
    {
        if (value == null || !_regex.Match(value.ToString()).Success)
        {
            return new ValidationResult(false, "Wrong value");
        }
        return ValidationResult.ValidResult;
    }
}
