/*
 * Shows a geogrid's start and end points, angle and free length, comparing each with an original
 * geogrid. Point elevations are not read from the object; they are looked up on the current
 * stage's top line at each X, for both the new and the original values. OriginalGeogridTO must be
 * set first, because the GeogridTO setter reads it throughout.
 */
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModelAnalyzer;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Windows;
using System.Windows.Controls;
namespace ParatiePlus.Drawing.Component
{
  /// <summary>
  /// Logica di interazione per GeogridToolTip.xaml
  /// </summary>
  public partial class GeogridToolTip : Canvas
  {
    private GeogridTO _originalGeogridTO;
    public GeogridToolTip()
    {
      InitializeComponent();
    }
    public string Title
    {
      set
      {
        TextTitle.Content = value;
        TextTitle.Visibility = Visibility.Visible;
      }
    }
    public GeogridTO OriginalGeogridTO
    {
      set
      {
        if (value != null)
        {
          _originalGeogridTO = value;
        }
      }
    }
    public GeogridTO GeogridTO
    {
      set
      {
        ToolTipUtil.SetValue(StartPointXValue, value.X, _originalGeogridTO.X);
        // The Z shown is the top-line elevation at X, so a changed X marks this label as changed
        // whenever the two elevations differ.
        ToolTipUtil.SetValue(StartPointZValue, ModelAnalyzer.GetTopLineElevationOnX((double)value.X, ServiceLocator.ApplicationService.CurrentStage).Z, ModelAnalyzer.GetTopLineElevationOnX((double)_originalGeogridTO.X, ServiceLocator.ApplicationService.CurrentStage).Z);
        // The original's Single flag, not the new object's, decides whether the end point row is
        // hidden or filled.
        if (_originalGeogridTO.Single)
        {
          EndPointLabel.Visibility = Visibility.Hidden;
          EndPointSeparator.Visibility = Visibility.Hidden;
          EndPointXValue.Visibility = Visibility.Hidden;
          EndPointZValue.Visibility = Visibility.Hidden;
        }
        else
        {
          ToolTipUtil.SetValue(EndPointXValue, value.X2, _originalGeogridTO.X2);
          ToolTipUtil.SetValue(EndPointZValue, ModelAnalyzer.GetTopLineElevationOnX((double)value.X2, ServiceLocator.ApplicationService.CurrentStage).Z, ModelAnalyzer.GetTopLineElevationOnX((double)_originalGeogridTO.X2, ServiceLocator.ApplicationService.CurrentStage).Z);
        }
        ToolTipUtil.SetValue(AngleText, value.Angle, _originalGeogridTO.Angle);
        ToolTipUtil.SetValue(FreeLengthText, value.Length, _originalGeogridTO.Length);
      }
    }
  }
}
