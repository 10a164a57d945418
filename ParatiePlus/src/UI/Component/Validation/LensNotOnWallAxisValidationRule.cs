/*
 * Rejects a lens position that is not a plain dot-decimal number, or that equals the X of an
 * enabled wall in the current design section. The text must first match the pattern. It is then
 * parsed with the invariant culture and compared exactly with the left and then the right wall
 * position, each only when that wall exists and is enabled.
 */
using System.Windows.Controls;
using System.Text.RegularExpressions;
using System.Globalization;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusLocalization;

namespace ParatiePlus.UI.Component.Validation;
internal class LensNotOnWallAxisValidationRule : ValidationRule
{
    /// <summary>
    /// Dot is the only decimal separator, and a sign and an exponent are allowed, so "-1.5e3"
    /// matches but "1,5" does not.
    /// </summary>
    private Regex _regex = new Regex("^[-+]?[0-9]*\\.?[0-9]+([eE][-+]?[0-9]+)?$", RegexOptions.IgnoreCase);

    public override ValidationResult Validate(object value, CultureInfo ultureInfo)
    {
        // Check if the value conforms the regex
        if (value == null || !_regex.Match(value.ToString()).Success)
        {
            return new ValidationResult(false, null);
        }

        DesignSection designSection = ServiceLocator.MainModelService.GetCurrentDesignSection();
        bool enabledLeft = designSection.WallLeft != null && designSection.WallLeft.IsEnabled;
        bool enabledRight = designSection.WallRight != null && designSection.WallRight.IsEnabled;
        double.TryParse(value.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out double item);

        if (enabledLeft)
        {
            // Equality is exact: with a wall at 2, the value 2.0000001 passes.
            if (item.Equals(designSection.WallLeft.X.Value.Value))
            {
                return new ValidationResult(false, ToolTipRes.Validation_LensOnWallAxis);
            }
        }

        if (enabledRight)
        {
            if (item.Equals(designSection.WallRight.X.Value.Value))
            {
                return new ValidationResult(false, ToolTipRes.Validation_LensOnWallAxis);
            }
        }

        return new ValidationResult(true, null);
    }
}
