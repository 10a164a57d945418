/*
 * Checks a number against MinValue and MaxValue. When given a binding expression over slab stage
 * data, it first tightens those limits so that X1 stays at or below X2. GetBoundValue resolves the
 * value: a plain value passes through unchanged, while a BindingExpression is traced to its data
 * item, or to that item's Data property. The X1 or X2 found there is returned after the opposite
 * bound and the error message are set. The limits and the message stay on the instance between
 * calls.
 */
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;

namespace ParatiePlus.UI.Component.Validation;

internal class ValueLimitsValidationRule : ValidationRule
{
    public double MinValue { get; set; }
    public double MaxValue { get; set; }
    /// <summary>
    /// Stays empty until a slab binding sets it, so an out-of-range plain value fails with an empty
    /// message.
    /// </summary>
    private string formattedMessage = string.Empty;

    public override ValidationResult Validate(object value, CultureInfo cultureInfo)
    {
        object boundValue = GetBoundValue(value);
        if (boundValue == null)
        {
            return new ValidationResult(false, null);
        }

        if (double.TryParse(boundValue.ToString(), out double val))
        {
            if (val < MinValue || val > MaxValue)
            {
                    return new ValidationResult(false, formattedMessage);
            }
        }
        else
        {
            return new ValidationResult(false, SlabPropertyRes.OnlyNumbersAllowed);
        }

        return ValidationResult.ValidResult;
    }

    private object GetBoundValue(object value)
    {
        if(value is BindingExpression be)
        {
            object dataItem = be.DataItem;
            string parentBindingPath = be.ParentBinding.Path.Path;

            // Get the "Data" property from the dataItem object.
            string dataPropertyName = "Data"; // The name of the property you want to retrieve
            object dataObject = dataItem.GetType().GetProperty(dataPropertyName)?.GetValue(dataItem);


            if ((dataObject as SlabStageDependentData ?? dataItem as SlabStageDependentData) is SlabStageDependentData ssdd)
            {
                // Any path containing "X1" is treated as X1, and every other path as X2. A missing
                // value reads as 0. For example, with X2 at 0.6, MaxValue becomes 0.6, so an X1 of
                // 0.7 fails.
                if (parentBindingPath.Contains("X1"))
                {
                    MaxValue = ssdd.X2.Value.GetValueOrDefault();
                    formattedMessage = string.Format(SlabPropertyRes.LessOrEqual, "X1/L", "X2/L");
                    return ssdd.X1.Value.GetValueOrDefault();
                }
                else
                {
                    MinValue = ssdd.X1.Value.GetValueOrDefault();
                    formattedMessage = string.Format(SlabPropertyRes.BiggerOrEqual, "X2/L", "X1/L");
                    return ssdd.X2.Value.GetValueOrDefault();
                }
            }

            return null;
        }
        else
        {
            return value;
        }

    }
}
