/*
 * Shows a fixed support's Z in one label, formatted and styled by ToolTipUtil against an original
 * support. OriginalFixedSupportTO has to be set first, since the FixedSupportTO setter reads the
 * original's Z directly.
 */
using ParatiePlus.TransferObject;
using System.Windows;
using System.Windows.Controls;
namespace ParatiePlus.Drawing.Component
{
  /// <summary>
  /// Logica di interazione per FixedSupportToolTip.xaml
  /// </summary>
  public partial class FixedSupportToolTip : Canvas
  {
    private FixedSupportTO _originalFixedSupportTO;
    public FixedSupportToolTip()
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
    public FixedSupportTO OriginalFixedSupportTO
    {
      set
      {
        if (value != null)
        {
          _originalFixedSupportTO = value;
        }
      }
    }
    public FixedSupportTO FixedSupportTO
    {
      set
      {
        ToolTipUtil.SetValue(ZValue, value.Z, _originalFixedSupportTO.Z);
      }
    }
  }
}
