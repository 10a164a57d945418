using System.Windows.Controls;

namespace ParatiePlus.UI.View;

/// <summary>
/// Interaction logic for GraphCurveView.xaml
/// </summary>
public partial class GraphCurveView : UserControl
{
    /// <summary>
    /// Only the XAML is loaded here.
    /// </summary>
    public GraphCurveView()
    {
        InitializeComponent();
    }
}
