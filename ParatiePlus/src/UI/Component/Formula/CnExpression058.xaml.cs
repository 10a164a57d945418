using System.Windows;
using System.Windows.Controls;

namespace ParatiePlus.UI.Component.Formula;

/// <summary>
/// Interaction logic for CnExpression058.xaml
/// </summary>
public partial class CnExpression058 : UserControl
{
    /// <summary>
    /// Formula display with layout in XAML.
    /// </summary>
    public CnExpression058()
    {
        InitializeComponent();
    }
}
