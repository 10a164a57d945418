/*
 * Validates a wall's X position against the other wall and the design section range, with
 * WallToValidate, OtherWall and DesignSection set beforehand. A left wall must stay below the
 * other wall's X and at or above XMin. A right wall must stay above the other wall's X and at or
 * below XMax. Without another wall, either side must lie within XMin to XMax inclusive. No wall,
 * or a wall with neither placement, fails as a wrong value.
 */
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System.Globalization;
using System.Windows.Controls;

namespace ParatiePlus.UI.Component.Validation;

public class WallPositionValidationRule : ValidationRule
{
    public Wall WallToValidate { get; set; }
    public Wall OtherWall { get; set; }
    public DesignSection DesignSection { get; set; }

    public override ValidationResult Validate(object value, CultureInfo ultureInfo)
    {

        if (double.TryParse(value.ToString(), out double val))
        {
            // The value has already been parsed in the current culture before any wall test.
            if (WallToValidate != null && WallToValidate.WallPlacement == WallPlacementEnum.LEFT)
            {
                if (OtherWall != null)
                {
                    // For example, with the right wall at 10 and XMin at 0, 9.9 passes, 10 fails
                    // for reaching the other wall, and -1 fails the section limit.
                    if (val >= OtherWall.X.Value.Value)
                    {
                        return new ValidationResult(false, "Position must be smaller than right wall");
                    }
                    else if (val < DesignSection.XMin.Value.Value)
                    {
                        return (new ValidationResult(false, "Position must be in design section limit"));
                    }
                    return ValidationResult.ValidResult;
                }
                else
                {
                    if (val > DesignSection.XMax.Value.Value || val < DesignSection.XMin.Value.Value)
                    {
                        return (new ValidationResult(false, "Position must be in design section limit"));
                    }
                    return ValidationResult.ValidResult;
                }
            }
            else if (WallToValidate != null && WallToValidate.WallPlacement == WallPlacementEnum.RIGHT)
            {
                if (OtherWall != null)
                {
                    // Equal positions fail here too, so the two walls can never share an X.
                    if (val <= OtherWall.X.Value.Value)
                    {
                        return new ValidationResult(false, "Position must be greater than left wall");
                    }
                    else if (val > DesignSection.XMax.Value.Value)
                    {
                        return (new ValidationResult(false, "Position must be in design section limit"));
                    }
                    return ValidationResult.ValidResult;
                }
                else
                {
                    if (val > DesignSection.XMax.Value.Value || val < DesignSection.XMin.Value.Value)
                    {
                        return (new ValidationResult(false, "Position must be in design section limit"));
                    }
                    return ValidationResult.ValidResult;
                }
            }
            return new ValidationResult(false, "Wrong Value");
        }
        else
        {
            return new ValidationResult(false, "Wrong Value");
        }
    }
}
