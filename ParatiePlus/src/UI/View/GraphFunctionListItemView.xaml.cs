using System.Windows.Controls;

namespace ParatiePlus.UI.View;

/// <summary>
/// Interaction logic for GraphFunctionListItemView.xaml
/// </summary>
public partial class GraphFunctionListItemView : UserControl
{
    /// <summary>
    /// Only the XAML is loaded here.
    /// </summary>
    public GraphFunctionListItemView()
    {
        InitializeComponent();
    }
}
