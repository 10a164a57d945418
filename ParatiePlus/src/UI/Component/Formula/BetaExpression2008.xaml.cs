using System.Windows.Controls;
using System.Windows;

namespace ParatiePlus.UI.Component.Formula;

/// <summary>
/// Interaction logic for BetaExpression2008.xaml
/// </summary>
public partial class BetaExpression2008 : UserControl
{
    /// <summary>
    /// Formula display; the layout lives in XAML.
    /// </summary>
    public BetaExpression2008()
    {
        InitializeComponent();
    }
}
