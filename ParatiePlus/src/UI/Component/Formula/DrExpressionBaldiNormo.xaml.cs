using System.Windows;
using System.Windows.Controls;

namespace ParatiePlus.UI.Component.Formula;

/// <summary>
/// Interaction logic for DrExpressionBaldiNormo.xaml
/// </summary>
public partial class DrExpressionBaldiNormo : UserControl
{
    /// <summary>
    /// Formula display with layout in XAML.
    /// </summary>
    public DrExpressionBaldiNormo()
    {
        InitializeComponent();
    }
}
