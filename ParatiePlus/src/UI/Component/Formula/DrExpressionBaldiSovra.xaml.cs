using System.Windows;
using System.Windows.Controls;

namespace ParatiePlus.UI.Component.Formula;

/// <summary>
/// Interaction logic for DrExpressionBaldiSovra.xaml
/// </summary>
public partial class DrExpressionBaldiSovra : UserControl
{
    /// <summary>
    /// Formula display with layout in XAML.
    /// </summary>
    public DrExpressionBaldiSovra()
    {
        InitializeComponent();
    }
}
