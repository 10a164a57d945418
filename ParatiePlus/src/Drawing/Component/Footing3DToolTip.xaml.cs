/*
 * Shows a 3D footing's X, Y and Z in three labels, each styled by ToolTipUtil against the matching
 * coordinate of an original footing. OriginalFooting3DTO must be set before Footing3DTO, whose
 * setter reads the original.
 */
using ParatiePlus.TransferObject;
using System.Windows;
using System.Windows.Controls;
namespace ParatiePlus.Drawing.Component
{
  /// <summary>
  /// Logica di interazione per Footing3DToolTip.xaml
  /// </summary>
  public partial class Footing3DToolTip : Canvas
  {
    private Footing3DTO _originalFooting3DTO;
    public Footing3DToolTip()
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
    public Footing3DTO OriginalFooting3DTO
    {
      set
      {
        // Null is ignored, keeping any earlier original.
        if (value != null)
        {
          _originalFooting3DTO = value;
        }
      }
    }
    public Footing3DTO Footing3DTO
    {
      set
      {
        ToolTipUtil.SetValue(XValue, value.X, _originalFooting3DTO.X);
        ToolTipUtil.SetValue(YValue, value.Y, _originalFooting3DTO.Y);
        ToolTipUtil.SetValue(ZValue, value.Z, _originalFooting3DTO.Z);
      }
    }
  }
}
