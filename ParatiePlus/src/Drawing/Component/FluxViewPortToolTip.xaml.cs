/*
 * Shows the X and Z coordinates of a viewport's minimum and maximum corners in four labels. Each
 * coordinate is compared with the matching corner of an original viewport. OriginalViewPortTO must
 * be assigned before ViewPortTO, whose setter dereferences MinPoint and MaxPoint on both objects.
 */
using ParatiePlus.TransferObject;
using System.Windows;
using System.Windows.Controls;
namespace ParatiePlus.Drawing.Component
{
  /// <summary>
  /// Logica di interazione per FluxViewPortToolTip.xaml
  /// </summary>
  public partial class FluxViewPortToolTip : Canvas
  {
    private ViewPortTO _originalViewPortTO;
    public FluxViewPortToolTip()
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
    public ViewPortTO OriginalViewPortTO
    {
      set
      {
        if (value != null)
        {
          _originalViewPortTO = value;
        }
      }
    }
    public ViewPortTO ViewPortTO
    {
      set
      {
        // Each coordinate is styled on its own, so moving only the max corner leaves MinX and MinZ
        // gray.
        ToolTipUtil.SetValue(MinX, value.MinPoint.X, _originalViewPortTO.MinPoint.X);
        ToolTipUtil.SetValue(MinZ, value.MinPoint.Z, _originalViewPortTO.MinPoint.Z);
        ToolTipUtil.SetValue(MaxX, value.MaxPoint.X, _originalViewPortTO.MaxPoint.X);
        ToolTipUtil.SetValue(MaxZ, value.MaxPoint.Z, _originalViewPortTO.MaxPoint.Z);
      }
    }
  }
}
