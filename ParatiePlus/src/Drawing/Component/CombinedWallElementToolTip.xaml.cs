/*
 * Shows a combined wall element's Z and ZMin in labels, styled by comparison with a stored
 * original element. OriginalCombinedWallElementTO must be assigned before CombinedWallElementTO,
 * because that setter reads the original's fields to decide which labels are marked as changed.
 */
using ParatiePlus.TransferObject;
using System.Windows;
using System.Windows.Controls;
namespace ParatiePlus.Drawing.Component
{
  /// <summary>
  /// Logica di interazione per CombinedWallElementToolTip.xaml
  /// </summary>
  public partial class CombinedWallElementToolTip : Canvas
  {
    private CombinedWallElementTO _originalCombinedWallElementTO;
    public CombinedWallElementToolTip()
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
    public CombinedWallElementTO OriginalCombinedWallElementTO
    {
      set
      {
        // Null is ignored, keeping any earlier original.
        if (value != null)
        {
          _originalCombinedWallElementTO = value;
        }
      }
    }
    public CombinedWallElementTO CombinedWallElementTO
    {
      set
      {
        ToolTipUtil.SetValue(ZMaxValue, value.Z, _originalCombinedWallElementTO.Z);
        ToolTipUtil.SetValue(ZMinValue, value.ZMin, _originalCombinedWallElementTO.ZMin);
      }
    }
  }
}
