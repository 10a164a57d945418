/*
 * Fills a contour legend with a title, the slope stability method name and ten numeric labels
 * taken from a list. Each number is formatted to three significant digits in the current culture.
 * TwoDecimals then pads the result so that short values keep a decimal part.
 */
using ParatiePlus.TransferObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Controls;
namespace ParatiePlus.Drawing.Component
{
  /// <summary>
  /// Logica di interazione per FoSContourLegendToolTip.xaml
  /// </summary>
  public partial class FoSContourLegendToolTip : Canvas
  {
    public FoSContourLegendToolTip()
    {
      InitializeComponent();
    }
    public string Title
    {
      set
      {
        TextTitle.Content = value;
        TextTitle.Visibility = System.Windows.Visibility.Visible;
      }
    }
    public SlopeStabilityAnalysisPropertyTO SlopeStabilityAnalysisPropertyTO
    {
      set
      {
        // A null property object leaves the previous method text unchanged.
        if (value != null)
        {
          Method.Content = value.SlopeStabilityMethod.ToString();
        }
      }
    }
    public List<PhysicalPure> PropertyTO
    {
      set
      {
        // A list whose count is not exactly ten is ignored, and the labels keep their old text.
        // Each entry must hold a value, because Value.Value is read directly.
        if (value.Count == 10)
        {
          Value1.Content = TwoDecimals(value[0].Value.Value.ToString("G3", CultureInfo.CurrentCulture));
          Value2.Content = TwoDecimals(value[1].Value.Value.ToString("G3", CultureInfo.CurrentCulture));
          Value3.Content = TwoDecimals(value[2].Value.Value.ToString("G3", CultureInfo.CurrentCulture));
          Value4.Content = TwoDecimals(value[3].Value.Value.ToString("G3", CultureInfo.CurrentCulture));
          Value5.Content = TwoDecimals(value[4].Value.Value.ToString("G3", CultureInfo.CurrentCulture));
          Value6.Content = TwoDecimals(value[5].Value.Value.ToString("G3", CultureInfo.CurrentCulture));
          Value7.Content = TwoDecimals(value[6].Value.Value.ToString("G3", CultureInfo.CurrentCulture));
          Value8.Content = TwoDecimals(value[7].Value.Value.ToString("G3", CultureInfo.CurrentCulture));
          Value9.Content = TwoDecimals(value[8].Value.Value.ToString("G3", CultureInfo.CurrentCulture));
          Value10.Content = TwoDecimals(value[9].Value.Value.ToString("G3", CultureInfo.CurrentCulture));
        }
      }
    }
    /// <summary>
    /// Text that contains "." or "," and is at most three characters long gets a trailing zero, so
    /// "1.5" becomes "1.50", while "0.25" and "-1.5" are left as they are. Text with no separator,
    /// such as "2", gets the current culture's decimal separator and a "0" appended, giving "2.0".
    /// </summary>
    public string TwoDecimals(string value)
    {
      if (value.Contains(".") || value.Contains(","))
      {
        if (value.Length <= 3)
        {
          value += "0";
        }
      }
      else
      {
        string separator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
        value = value + separator + "0";
      }
      return value;
    }
  }
}
