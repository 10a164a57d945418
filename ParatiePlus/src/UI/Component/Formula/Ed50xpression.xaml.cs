using System.Windows;
using System.Windows.Controls;

namespace ParatiePlus.UI.Component.Formula;

/// <summary>
/// Interaction logic for Ed50Expression.xaml
/// </summary>
public partial class Ed50xpression : UserControl
{
    /// <summary>
    /// Formula display defined in XAML.
    /// </summary>
    public Ed50xpression()
    {
        InitializeComponent();
    }
}
