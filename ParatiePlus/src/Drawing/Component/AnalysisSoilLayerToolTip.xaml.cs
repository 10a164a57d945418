/*
 * Fills a tool tip for an analysis soil layer with a title and the layer's elevation. The caller
 * sets OriginalAnalysisSoilLayerTO first and AnalysisSoilLayerTO second, because the second setter
 * reads the stored original.
 */
using Label = System.Windows.Controls.Label;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;

namespace ParatiePlus.Drawing.Component;

public partial class AnalysisSoilLayerToolTip
{
    /// <summary>
    /// Set only through OriginalAnalysisSoilLayerTO and read by the AnalysisSoilLayerTO setter.
    /// </summary>
    private AnalysisSoilLayerTO _originalAnalysisSoilLayerTO;

    public AnalysisSoilLayerToolTip()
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

    public AnalysisSoilLayerTO OriginalAnalysisSoilLayerTO
    {
        set
        {
            // A null original is ignored, so any earlier original stays in place.
            if (value != null)
            {
                _originalAnalysisSoilLayerTO = value;
            }
        }
    }

    public AnalysisSoilLayerTO AnalysisSoilLayerTO
    {
        set
        {
            // ToolTipUtil.SetValue receives both the current and the original elevation. If no
            // original was assigned before this point, the stored field is still null when it is
            // dereferenced here.
            ToolTipUtil.SetValue(QuoteValue, value.Elevation, _originalAnalysisSoilLayerTO.Elevation);
        }
    }
}
