/*
 * Fills a tool tip for an analysis top line with a title, the soil name and elevation of a layer,
 * and a beta angle. The layer and beta setters write straight into their labels, while the setters
 * for the original layer and original beta only store the values in fields.
 */
using Label = System.Windows.Controls.Label;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;

namespace ParatiePlus.Drawing.Component;

public partial class AnalysisTopLineToolTip
{
    private double _originalBeta;
    private AnalysisSoilLayerTO _originalAnalysisSoilLayerTO;

    public AnalysisTopLineToolTip()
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
            AnalysisSoilLayerSoilValue.Content = value.SoilLayerTO.Soil.Name;
            // SoilLayerTO and its Soil must be non-null for the name lookup. The elevation text
            // comes from NumericUtils.PrintFormat.
            AnalysisSoilLayerElevValue.Content = NumericUtils.PrintFormat(value.Elevation);
        }
    }

    public double OriginalBeta
    {
        set
        {
            _originalBeta = value;
        }
    }

    public double Beta
    {
        set
        {
            // Beta is rounded to two decimals before display, so 12.3456 shows as 12.35. ToString
            // without arguments uses the current culture's decimal separator.
            BetaAngleValue.Content = Math.Round(value, 2).ToString();
        }
    }
}
