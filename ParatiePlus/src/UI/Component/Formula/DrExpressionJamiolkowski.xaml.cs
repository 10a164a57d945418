using System.Windows;
using System.Windows.Controls;

namespace ParatiePlus.UI.Component.Formula;

/// <summary>
/// Interaction logic for DrExpressionJamiolkowski.xaml
/// </summary>
public partial class DrExpressionJamiolkowski : UserControl
{
    /// <summary>
    /// Formula display; the content comes from XAML.
    /// </summary>
    public DrExpressionJamiolkowski()
    {
        InitializeComponent();
    }
}
