using ParatiePlus.Drawing.Util;
using ParatiePlus.Drawing.ViewModel;
using System.Windows.Controls;

namespace ParatiePlus.Drawing.View;

/// <summary>
///     This class contains multiple finer layered 0 to 11 because of view complexity
///     0 - MainCanvas
///     1 - DesignSection
///     2 - Soil
///     3 - Water
///     4 - SoilInteraction
///     5 - Group
///     6 - Wall
///     7 - Strut
///     8 - Surcharges
///     9 - Results
///     10 - Extra Data
///     11 - Editing
/// </summary>
public partial class StageView : UserControl
{
    /// <summary>
    /// Canvases declared later in the markup draw on top, so editing and overlay layers cover the
    /// drawing layers below them.
    /// </summary>
    public StageView(
        ParatiePlusModel.Model.ModelObject.Stage stage,
        GeometryInfo geometryInfo,
        GraphicOptions customGraphicOptions = null,
        ParatiePlusModel.Model.ModelObject.DesignAssumption currentDesignAssumption = null
    )
    {
        // InitializeComponent must run first: it creates the view model from the markup and the
        // named canvases that Init receives through this view.
        InitializeComponent();
        (DataContext as StageViewModel).Init(this, stage, geometryInfo, customGraphicOptions, currentDesignAssumption);

    }

    /// <summary>
    /// Always asks the view model for a first-time add of elements.
    /// </summary>
    public void InitView()
    {
        var FirstAddElement = true;

        (DataContext as StageViewModel).InitView(FirstAddElement);
    }
}
