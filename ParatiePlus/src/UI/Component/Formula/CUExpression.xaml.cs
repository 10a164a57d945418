using System.Windows;
using System.Windows.Controls;

namespace ParatiePlus.UI.Component.Formula;

/// <summary>
/// Interaction logic for CUExpression.xaml
/// </summary>
public partial class CUExpression : UserControl
{
    /// <summary>
    /// Formula display defined in XAML.
    /// </summary>
    public CUExpression()
    {
        InitializeComponent();
    }
}
