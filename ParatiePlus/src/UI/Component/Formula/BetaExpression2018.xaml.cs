/*
 * Code-behind for a user control whose constructor only loads its XAML-defined content through
 * InitializeComponent.
 */
using System.Windows.Controls;
using System.Windows;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModel;

namespace ParatiePlus.UI.Component.Formula;

/// <summary>
/// Interaction logic for BetaExpression2018.xaml
/// </summary>
public partial class BetaExpression2018 : UserControl
{
    public BetaExpression2018()
    {
        InitializeComponent();
    }
}
