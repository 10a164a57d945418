using System.Windows;
using System.Windows.Controls;

namespace ParatiePlus.UI.Component.Formula;

/// <summary>
/// Interaction logic for CnExpression05.xaml
/// </summary>
public partial class CnExpression05 : UserControl
{
    /// <summary>
    /// Formula display with layout in XAML.
    /// </summary>
    public CnExpression05()
    {
        InitializeComponent();
    }
}
