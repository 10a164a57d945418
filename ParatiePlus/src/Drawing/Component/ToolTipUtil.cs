/*
 * Shared static helpers for the tooltips. SetValue writes a physical quantity's text into a label,
 * then styles the label to show whether the value differs from an original quantity.
 */
using ParatiePlus.Util;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
namespace ParatiePlus.Drawing.Component
{
  public abstract class ToolTipUtil
  {
    public static void SetValue(Label label, PhysicalBase actualPhysical, PhysicalBase originalPhysical)
    {
      label.Content = FromPhysicalToString(actualPhysical);
      ModificationColors(originalPhysical, actualPhysical, label);
    }
    /// <summary>
    /// A null quantity or a null value yields an empty string.
    /// </summary>
    public static string FromPhysicalToString(PhysicalBase physical)
    {
      if (physical != null)
      {
        if (physical.Value != null)
        {
          return NumericUtils.PrintFormat(physical);
        }
      }
      return "";
    }
    public static void ModificationColors(PhysicalBase originalPhysical, PhysicalBase actualPhysical, Label label)
    {
      // The label is gray with normal weight when either side is missing or the two values are
      // equal. Only two present, unequal values, such as 2.0 against 2.5, give bold black text.
      if (originalPhysical == null || originalPhysical.Value == null || actualPhysical == null || actualPhysical.Value == null || originalPhysical.Value.Value == actualPhysical.Value.Value)
      {
        label.Foreground = Brushes.Gray;
        label.FontWeight = FontWeights.Normal;
      }
      else
      {
        label.Foreground = Brushes.Black;
        label.FontWeight = FontWeights.Bold;
      }
    }
  }
}
