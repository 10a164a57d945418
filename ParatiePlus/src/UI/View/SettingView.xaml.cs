/*
 * Window that links itself to its SettingViewModel and initialises it on construction. Destroy
 * undoes this by unregistering the view model's events and clearing the links in both directions.
 */
using ParatiePlus.UI.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace ParatiePlus.UI.View;

/// <summary>
/// Interaction logic for SettingView.xaml
/// </summary>
public partial class SettingView : Window
{
    public SettingView()
    {
        InitializeComponent();
        (DataContext as SettingViewModel).View = this;
        (DataContext as SettingViewModel).Init();
    }

    public void Destroy()
    {
        (DataContext as SettingViewModel).EventsUnregistration();
        (DataContext as SettingViewModel).View = null;
        this.DataContext = null;
    }
}
