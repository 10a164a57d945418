/*
 * Hosts a graph whose GraphViewModel comes from XAML. The constructor passes this view to it via
 * setView, so DataContext must be that type after InitializeComponent.
 */
using CommunityToolkit.Mvvm.Messaging;
using CommunityToolkit.Mvvm.Messaging.Messages;

using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace ParatiePlus.UI.View;

/// <summary>
/// Interaction logic for GraphView.xaml
/// </summary>
public partial class GraphView
{
    public GraphView()
    {
        InitializeComponent();
        (this.DataContext as ParatiePlus.UI.ViewModel.GraphViewModel).setView(this);
    }
}
