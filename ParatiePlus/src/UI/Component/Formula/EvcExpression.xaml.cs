using System.Windows;
using System.Windows.Controls;

namespace ParatiePlus.UI.Component.Formula;

/// <summary>
/// Interaction logic for EvcExpression.xaml
/// </summary>
public partial class EvcExpression : UserControl
{
    /// <summary>
    /// Formula display defined in XAML.
    /// </summary>
    public EvcExpression()
    {
        InitializeComponent();
    }
}
