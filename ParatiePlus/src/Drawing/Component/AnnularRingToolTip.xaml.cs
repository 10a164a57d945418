/*
 * Fills a tool tip for an annular ring with its Z coordinate, which is passed to
 * ToolTipUtil.SetValue together with the Z of a stored original ring.
 */
using Label = System.Windows.Controls.Label;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;

namespace ParatiePlus.Drawing.Component;

public partial class AnnularRingToolTip
{
    private AnnularRingTO _originalAnnularRingTO;

    public AnnularRingToolTip()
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

    public AnnularRingTO OriginalAnnularRingTO
    {
        set
        {
            // A null original is ignored, so any earlier original stays in place.
            if (value != null)
            {
                _originalAnnularRingTO = value;
            }
        }
    }

    public AnnularRingTO AnnularRingTO
    {
        set
        {
            // OriginalAnnularRingTO must be assigned first, because the stored original's Z is
            // read here.
            ToolTipUtil.SetValue(ZValue, value.Z, _originalAnnularRingTO.Z);            
        }
    }
}
