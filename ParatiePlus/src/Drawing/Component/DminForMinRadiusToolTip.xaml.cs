/*
 * Displays the DminForMinRadiusGrid value of a slope stability analysis property object in one
 * label. The label turns bold black when the value differs from a stored original. The original
 * must be assigned before SlopeStabilityAnalysisPropertyTO, whose setter reads it directly. Stage
 * is only stored and returned; nothing in this class reads it.
 */
using ParatiePlus.TransferObject;
using ParatiePlusModel.Model.ModelObject;
using System.Windows;
using System.Windows.Controls;
namespace ParatiePlus.Drawing.Component
{
  /// <summary>
  /// Logica di interazione per DminForMinRadiusToolTip.xaml
  /// </summary>
  public partial class DminForMinRadiusToolTip : Canvas
  {
    private ParatiePlusModel.Model.ModelObject.Stage _stage;
    private SlopeStabilityAnalysisPropertyTO _originalSlopeStabilityAnalysisPropertyTO;
    public DminForMinRadiusToolTip()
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
    public ParatiePlusModel.Model.ModelObject.Stage Stage
    {
      get
      {
        return _stage;
      }
      set
      {
        _stage = value;
      }
    }
    public SlopeStabilityAnalysisPropertyTO OriginalSlopeStabilityAnalysisPropertyTO
    {
      set
      {
        // Null is ignored, so an earlier original stays in use for later comparisons.
        if (value != null)
        {
          _originalSlopeStabilityAnalysisPropertyTO = value;
        }
      }
    }
    public SlopeStabilityAnalysisPropertyTO SlopeStabilityAnalysisPropertyTO
    {
      set
      {
        ToolTipUtil.SetValue(QuoteValue, value.DminForMinRadiusGrid, _originalSlopeStabilityAnalysisPropertyTO.DminForMinRadiusGrid);
      }
    }
  }
}
