using System.Windows;
using System.Windows.Controls;

namespace ParatiePlus.UI.Component.Formula;

/// <summary>
/// Interaction logic for CCExpression.xaml
/// </summary>
public partial class CCExpression : UserControl
{
    /// <summary>
    /// Formula display defined in XAML.
    /// </summary>
    public CCExpression()
    {
        InitializeComponent();
    }
}
