/*
 * Checks that a numeric entry in a list lies between the same member of the items just before and
 * after it, so an edited quota keeps the list in order. Validate converts the candidate, finds
 * CurrentItem in ItemsSource, and reads each neighbour's value through GetMemberValue's dotted
 * path and TryConvertToDouble before comparing. ItemsSource, CurrentItem and MemberPath must be
 * set beforehand. If any of them is missing, or the item cannot be found in the list, the entry is
 * accepted.
 */
using System;
using System.Windows.Controls;
using System.Globalization;

namespace ParatiePlus.UI.Component.Validation;

public class QuotaValidationRule : ValidationRule
{
    public System.Collections.IList ItemsSource { get; set; }
    public object CurrentItem { get; set; }
    public string MemberPath { get; set; } // path to the quota property, e.g. "Quota"

    public override ValidationResult Validate(object value, CultureInfo cultureInfo)
    {
        try
        {
            var candidate = TryConvertToDouble(value);
            if (!candidate.HasValue)
            {
                // if candidate not numeric, let other rules handle it
                return ValidationResult.ValidResult;
            }

            if (ItemsSource == null || CurrentItem == null || string.IsNullOrEmpty(MemberPath))
            {
                return ValidationResult.ValidResult;
            }

            // IndexOf returns the first match, so if an item appears twice, the neighbours of its
            // first position are used.
            int index = ItemsSource.IndexOf(CurrentItem);
            if (index < 0)
            {
                return ValidationResult.ValidResult;
            }

            // Get side values
            double? left = null, right = null;
            if (index > 0)
            {
                left = TryGetMemberDouble(ItemsSource[index - 1], MemberPath);
            }
            if (index < ItemsSource.Count - 1)
            {
                right = TryGetMemberDouble(ItemsSource[index + 1], MemberPath);
            }

            // No other items with quota -> no constraint
            if (!left.HasValue && !right.HasValue)
            {
                return ValidationResult.ValidResult;
            }

            // If both neighbors exist: candidate must be >= min(left,right) AND <= max(left,right)
            if (left.HasValue && right.HasValue)
            {
                var minVal = Math.Min(left.Value, right.Value);
                var maxVal = Math.Max(left.Value, right.Value);
                // Both bounds widen by 1e-12 to absorb rounding, and the order of the two
                // neighbours does not matter. For example, with neighbours 10 and 5 the range is 5
                // to 10, so 7 passes and 11 fails.
                if (candidate.Value >= minVal - 1e-12 && candidate.Value <= maxVal + 1e-12)
                {
                    return ValidationResult.ValidResult;
                }
                var message = ParatiePlusLocalization.MpListEditorRes.MessageBox_WrongQuotaValue;
                return new ValidationResult(false, message);
            }

            // With only one neighbour, at the first or last position, there is no range to
            // check, so the value is accepted.
            return ValidationResult.ValidResult;
        }
        catch (Exception)
        {
            // on any unexpected error, do not block user
            return ValidationResult.ValidResult;
        }
    }

    /// <summary>
    /// Returns null for a null item, a path that does not resolve, or a member that is not numeric,
    /// so that side is left unconstrained.
    /// </summary>
    private double? TryGetMemberDouble(object item, string path)
    {
        if (item == null) return null;
        var value = GetMemberValue(item, path);
        return TryConvertToDouble(value);
    }

    /// <summary>
    /// Walks a dot-separated path case-insensitively, taking a public instance property when one
    /// exists and otherwise a public field. For example, "Quota.Value" reads Quota and then its
    /// Value. A null step or an unknown name gives null.
    /// </summary>
    private object GetMemberValue(object obj, string path)
    {
        var current = obj;
        var parts = path.Split('.');
        foreach (var part in parts)
        {
            if (current == null) return null;
            var t = current.GetType();
            var propertyInfo = t.GetProperty(part,
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.IgnoreCase);
            if (propertyInfo != null)
            {
                current = propertyInfo.GetValue(current);
            }
            else
            {
                var fieldInfo = t.GetField(part,
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.IgnoreCase);
                if (fieldInfo != null) current = fieldInfo.GetValue(current);
                else return null;
            }
        }
        return current;
    }

    /// <summary>
    /// Known numeric types convert directly. Otherwise a public Value property is followed
    /// recursively, unless it is null or refers back to the same object. Strings are parsed last.
    /// </summary>
    private double? TryConvertToDouble(object obj)
    {
        if (obj == null) return null;
        if (obj is double d) return d;
        if (obj is float f) return f;
        if (obj is int i) return i;
        if (obj is long l) return l;
        if (obj is decimal m) return (double)m;

        var pi = obj.GetType().GetProperty("Value", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
        if (pi != null)
        {
            var val = pi.GetValue(obj);
            if (val != null && val != obj) return TryConvertToDouble(val);
        }

        if (obj is string s)
        {
            // The invariant culture is tried first, so "1.5" reads as 1.5 even under a comma
            // culture. NumberStyles.Any also allows thousands separators, so "1,5" reads as 15
            // here.
            if (double.TryParse(s, NumberStyles.Any, CultureInfo.InvariantCulture, out var r3)) return r3;
            if (double.TryParse(s, NumberStyles.Any, CultureInfo.CurrentCulture, out var r4)) return r4;
        }

        return null;
    }
}
